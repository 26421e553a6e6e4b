/*
 * Row shape for client_steps: an integer Step held for a client through ClientId, with the time of
 * its update, each property tagged with its column.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("client_steps")]
    public class ClientQuaratraSteps : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("client_id")]
        public int ClientId { get; set; }

        [SqlNames("step")]
        public int Step { get; set; }

        [SqlNames("date_update")]
        public DateTime DateUpdate { get; set; }
    }
}
