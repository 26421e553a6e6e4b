/*
 * Row shape for user_truck: one link from a user to a TruckId, each tagged with its column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("user_truck")]
    public class UserTruck : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("user_id")]
        public int UserId { get; set; }

        [SqlNames("truck_id")]
        public int TruckId { get; set; }
    }
}
