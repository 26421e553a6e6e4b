/*
 * Row shape for user_trailer: one link from a user to a TrailerId, each property tagged with its
 * column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("user_trailer")]
    public class UserTrailer : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("user_id")]
        public int UserId { get; set; }

        [SqlNames("trailer_id")]
        public int TrailerId { get; set; }
    }
}
