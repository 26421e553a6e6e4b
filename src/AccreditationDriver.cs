/*
 * Holds one driver row of an accreditation, with table and column names in SqlNames attributes,
 * and gives it value equality over every column. Name, surname and middle name are stored raw but
 * read back trimmed and never null, and both phones read back as "" instead of null. Equality,
 * hashing and the copy constructor all go through these getters, so they all see the normalized
 * values. A driver can serve as a set or dictionary key as long as it is not changed while stored
 * there.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("accreditation_driver")]
    public class AccreditationDriver : IEquatable<AccreditationDriver>, ISqlTable {
        /// <summary>
        /// The backing fields keep exactly what was assigned, including null and outer spaces; only
        /// the getters normalize.
        /// </summary>
        private string _phone2, _phone1, _name, _surname, _middleName;

        public AccreditationDriver() {
        }

        /// <summary>
        /// Copies every column through the getters, so the copy stores trimmed names and "" where
        /// the source held null; a source name " Ann " is stored as "Ann". DocNumber is copied as
        /// is and may stay null. A null driver throws NullReferenceException.
        /// </summary>
        public AccreditationDriver(AccreditationDriver driver) {
            Id = driver.Id;
            Name = driver.Name;
            Surname = driver.Surname;
            MiddleName = driver.MiddleName;
            Confirm = driver.Confirm;
            Document = driver.Document;
            DocNumber = driver.DocNumber;
            Phone1 = driver.Phone1;
            Phone2 = driver.Phone2;
            CreateDate = driver.CreateDate;
            UpdateDate = driver.UpdateDate;
            IsDeleted = driver.IsDeleted;
            IsWait = driver.IsWait;
            AccrId = driver.AccrId;
        }

        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("name")]
        public string Name {
            // Null reads as "", and " Ann " reads as "Ann".
            get => _name?.Trim() ?? "";
            set => _name = value;
        }

        [SqlNames("surname")]
        public string Surname {
            get => _surname?.Trim() ?? "";
            set => _surname = value;
        }

        [SqlNames("middle_name")]
        public string MiddleName {
            get => _middleName?.Trim() ?? "";
            set => _middleName = value;
        }

        [SqlNames("confirm")]
        public bool Confirm { get; set; }

        [SqlNames("identification_document")]
        public int Document { get; set; }

        [SqlNames("document_number")]
        public string DocNumber { get; set; }

        [SqlNames("phone1")]
        public string Phone1 {
            // Null reads as "", but unlike the name fields the value is not trimmed.
            get => _phone1 ?? "";
            set => _phone1 = value;
        }

        [SqlNames("phone2")]
        public string Phone2 {
            get => _phone2 ?? "";
            set => _phone2 = value;
        }

        [SqlNames("created_at")]
        public DateTime CreateDate { get; set; }

        [SqlNames("updated_at")]
        public DateTime UpdateDate { get; set; }

        [SqlNames("status")]
        public bool IsDeleted { get; set; }

        [SqlNames("wait")]
        public bool IsWait { get; set; }

        [SqlNames("accreditation_id")]
        public int AccrId { get; set; }

        public bool Equals(AccreditationDriver other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares getter values, so names that differ only in outer spaces, or null against
            // "", count as equal.
            return Id == other.Id && string.Equals(Name, other.Name) && string.Equals(Surname, other.Surname) &&
                   string.Equals(MiddleName, other.MiddleName) && Confirm == other.Confirm &&
                   Document == other.Document && string.Equals(DocNumber, other.DocNumber) &&
                   string.Equals(Phone1, other.Phone1) && string.Equals(Phone2, other.Phone2) &&
                   CreateDate.Equals(other.CreateDate) && UpdateDate.Equals(other.UpdateDate) &&
                   IsDeleted == other.IsDeleted && IsWait == other.IsWait && AccrId == other.AccrId;
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so an instance of a derived type never equals
            // a base instance.
            return obj.GetType() == GetType() && Equals((AccreditationDriver) obj);
        }

        public override int GetHashCode() {
            unchecked {
                // Folds in each field by multiplying the running value by 397 and XOR-ing;
                // unchecked lets the products wrap on overflow instead of throwing. The same
                // getter values as in Equals are used, so equal drivers always hash alike.
                var hashCode = Id;
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Surname != null ? Surname.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MiddleName != null ? MiddleName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Confirm.GetHashCode();
                hashCode = (hashCode * 397) ^ Document;
                hashCode = (hashCode * 397) ^ (DocNumber != null ? DocNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Phone1 != null ? Phone1.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Phone2 != null ? Phone2.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ CreateDate.GetHashCode();
                hashCode = (hashCode * 397) ^ UpdateDate.GetHashCode();
                hashCode = (hashCode * 397) ^ IsDeleted.GetHashCode();
                hashCode = (hashCode * 397) ^ IsWait.GetHashCode();
                hashCode = (hashCode * 397) ^ AccrId;
                return hashCode;
            }
        }
    }
}
