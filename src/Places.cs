/*
 * Row shape for places: a named point with decimal Latitude and Longitude, each property tagged
 * with its column; the place editors work on copies of it.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("places")]
    public class Places : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("name")]
        public string Name { get; set; }

        [SqlNames("latitude")]
        public decimal Latitude { get; set; }

        [SqlNames("longitude")]
        public decimal Longitude { get; set; }
    }
}
