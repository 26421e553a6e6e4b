/*
 * Row shape for user_driver: one link from a user to a DriverId, each property tagged with its
 * column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("user_driver")]
    public class UserDriver : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("user_id")]
        public int UserId { get; set; }

        [SqlNames("driver_id")]
        public int DriverId { get; set; }
    }
}
