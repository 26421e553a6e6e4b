/*
 * Maps one row of the accreditation_trailer table onto properties, each tagged with its column
 * name through SqlNames. It has no copy constructor or value equality, so two instances compare by
 * reference. IsDeleted is bound to the status column.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("accreditation_trailer")]
    public class AccreditationTrailer : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("plate")]
        public string Plate { get; set; }

        [SqlNames("confirm")]
        public bool Confirm { get; set; }

        [SqlNames("tonnage")]
        public int Tonnage { get; set; }

        [SqlNames("vehicle_certificate")]
        public string Certificate { get; set; }

        [SqlNames("identification_document")]
        public int Document { get; set; }

        [SqlNames("document_number")]
        public string DocNumber { get; set; }

        [SqlNames("created_at")]
        public DateTime CreateDate { get; set; }

        [SqlNames("updated_at")]
        public DateTime UpdateDate { get; set; }

        [SqlNames("status")]
        public bool IsDeleted { get; set; }

        [SqlNames("wait")]
        public bool IsWait { get; set; }
    }
}
