/*
 * Row shape for client_contracts: a contract number and its date, tied to a client through
 * ClientId, each property tagged with its column name.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("client_contracts")]
    public class ClientQuaratraContract : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("client_id")]
        public int ClientId { get; set; }

        [SqlNames("number")]
        public string Number { get; set; }

        [SqlNames("date")]
        public DateTime Date { get; set; }
    }
}
