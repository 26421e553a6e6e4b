/*
 * Holds one truck row of an accreditation, with its table and column names in SqlNames attributes,
 * and gives it a field-by-field copy constructor and value equality. No getter normalizes
 * anything, so strings keep null and spaces as assigned, and equality compares them as stored.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("accreditation_truck")]
    public class AccreditationTruck : IEquatable<AccreditationTruck>, ISqlTable {
        public AccreditationTruck() {
        }

        /// <summary>
        /// Copies all twenty columns one by one; the strings are shared, which is harmless because
        /// strings are immutable. A null truck throws NullReferenceException. A new column has to
        /// be added here, in Equals and in GetHashCode to keep copies and comparisons complete.
        /// </summary>
        public AccreditationTruck(AccreditationTruck truck) {
            Id = truck.Id;
            Plate = truck.Plate;
            Confirm = truck.Confirm;
            Brand = truck.Brand;
            Tonnage = truck.Tonnage;
            City = truck.City;
            Track = truck.Track;
            Laden = truck.Laden;
            Empty = truck.Empty;
            TrailerType = truck.TrailerType;
            Certificate = truck.Certificate;
            DeviceId = truck.DeviceId;
            Glonass = truck.Glonass;
            Document = truck.Document;
            DocNumber = truck.DocNumber;
            CreateDate = truck.CreateDate;
            UpdateDate = truck.UpdateDate;
            IsDeleted = truck.IsDeleted;
            IsWait = truck.IsWait;
            AccrId = truck.AccrId;
        }

        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("plate")]
        public string Plate { get; set; }

        [SqlNames("confirm")]
        public bool Confirm { get; set; }

        [SqlNames("brand")]
        public string Brand { get; set; }

        [SqlNames("tonnage")]
        public int Tonnage { get; set; }

        /// <summary>
        /// City, Track, Laden, Empty and TrailerType are plain int columns; this class gives their
        /// values no meaning.
        /// </summary>
        [SqlNames("city")]
        public int City { get; set; }

        [SqlNames("track")]
        public int Track { get; set; }

        [SqlNames("laden")]
        public int Laden { get; set; }

        [SqlNames("empty")]
        public int Empty { get; set; }

        [SqlNames("trailer_type")]
        public int TrailerType { get; set; }

        [SqlNames("vehicle_certificate")]
        public string Certificate { get; set; }

        [SqlNames("device_id")]
        public int DeviceId { get; set; }

        [SqlNames("glonass")]
        public bool Glonass { get; set; }

        [SqlNames("identification_document")]
        public int Document { get; set; }

        [SqlNames("document_number")]
        public string DocNumber { get; set; }

        [SqlNames("created_at")]
        public DateTime CreateDate { get; set; }

        [SqlNames("updated_at")]
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// IsDeleted is bound to the status column, not to a column of its own name.
        /// </summary>
        [SqlNames("status")]
        public bool IsDeleted { get; set; }

        [SqlNames("wait")]
        public bool IsWait { get; set; }

        [SqlNames("accreditation_id")]
        public int AccrId { get; set; }

        public bool Equals(AccreditationTruck other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Every column takes part, so two trucks that differ only in UpdateDate are not equal.
            // string.Equals is case-sensitive and treats two nulls as equal.
            return Id == other.Id && string.Equals(Plate, other.Plate) && Confirm == other.Confirm &&
                   string.Equals(Brand, other.Brand) && Tonnage == other.Tonnage && City == other.City &&
                   Track == other.Track && Laden == other.Laden && Empty == other.Empty &&
                   TrailerType == other.TrailerType && string.Equals(Certificate, other.Certificate) &&
                   DeviceId == other.DeviceId && Glonass == other.Glonass && Document == other.Document &&
                   string.Equals(DocNumber, other.DocNumber) && CreateDate.Equals(other.CreateDate) &&
                   UpdateDate.Equals(other.UpdateDate) && IsDeleted == other.IsDeleted && IsWait == other.IsWait &&
                   AccrId == other.AccrId;
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type before the typed Equals runs, so a derived
            // instance never equals a base one.
            return obj.GetType() == GetType() && Equals((AccreditationTruck) obj);
        }

        public override int GetHashCode() {
            unchecked {
                // Mixes each field in by multiplying the running value by 397 and XOR-ing,
                // wrapping on overflow under unchecked. AccrId is compared in Equals but not mixed
                // in here. Equal trucks still get equal hashes, and trucks that differ only in
                // AccrId share one.
                var hashCode = Id;
                hashCode = (hashCode * 397) ^ (Plate != null ? Plate.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Confirm.GetHashCode();
                hashCode = (hashCode * 397) ^ (Brand != null ? Brand.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Tonnage;
                hashCode = (hashCode * 397) ^ City;
                hashCode = (hashCode * 397) ^ Track;
                hashCode = (hashCode * 397) ^ Laden;
                hashCode = (hashCode * 397) ^ Empty;
                hashCode = (hashCode * 397) ^ TrailerType;
                hashCode = (hashCode * 397) ^ (Certificate != null ? Certificate.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ DeviceId;
                hashCode = (hashCode * 397) ^ Glonass.GetHashCode();
                hashCode = (hashCode * 397) ^ Document;
                hashCode = (hashCode * 397) ^ (DocNumber != null ? DocNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ CreateDate.GetHashCode();
                hashCode = (hashCode * 397) ^ UpdateDate.GetHashCode();
                hashCode = (hashCode * 397) ^ IsDeleted.GetHashCode();
                hashCode = (hashCode * 397) ^ IsWait.GetHashCode();
                return hashCode;
            }
        }
    }
}
