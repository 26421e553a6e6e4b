/*
 * Row shape for user_current_work: a user's current truck with an integer Status and StepId, each
 * property tagged with its column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("user_current_work")]
    public class UserCurrentWork : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("user_id")]
        public int UserId { get; set; }

        [SqlNames("truck_id")]
        public int TruckId { get; set; }

        [SqlNames("status")]
        public int Status { get; set; }

        [SqlNames("step_id")]
        public int StepId { get; set; }
    }
}
