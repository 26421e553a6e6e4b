/*
 * Maps one row of the clients table, with each property tagged by its column name; status and
 * legal form are integer codes and the contract is a bool flag.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("clients")]
    public class ClientQuaratra : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("status_id")]
        public int Status { get; set; }

        [SqlNames("legal_form")]
        public int LegalForm { get; set; }

        [SqlNames("contract")]
        public bool Contract { get; set; }

        [SqlNames("phone")]
        public string Phone { get; set; }

        [SqlNames("date_create")]
        public DateTime DateCreate { get; set; }
    }
}
