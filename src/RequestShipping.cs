/*
 * Row shape for requests: a shipping request's Status, load and unload places, culture and
 * dispatcher as integers, plus its creation time. The property DateCreate reads the created_at
 * column, so its name differs from the column's.
 */
using System;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("requests")]
    public class RequestShipping : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("status")]
        public int Status { get; set; }

        [SqlNames("place_load")]
        public int PlaceLoad { get; set; }

        [SqlNames("place_unload")]
        public int PlaceUnload { get; set; }

        [SqlNames("culture_id")]
        public int CultureId { get; set; }

        [SqlNames("dispatcher_id")]
        public int DispatcherId { get; set; }

        [SqlNames("created_at")]
        public DateTime DateCreate { get; set; }
    }
}
