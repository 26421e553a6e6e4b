/*
 * Row shape for client_comments: a comment's text tied to a client through ClientId, with its
 * creation time, each property tagged with its column name.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("client_comments")]
    public class ClientQuaratraComment : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("client_id")]
        public int ClientId { get; set; }

        [SqlNames("text")]
        public string Text { get; set; }

        [SqlNames("date_create")]
        public DateTime DateCreate { get; set; }
    }
}
