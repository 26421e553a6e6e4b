/*
 * Row shape for client_requisites: one client's full and short names, Inn, the head's name and
 * phone, and Plate. All of these are strings, tied to the client through ClientId, with each
 * property tagged with its column name.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("client_requisites")]
    public class ClientQuaratraRequisites : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("client_id")]
        public int ClientId { get; set; }

        [SqlNames("full_name")]
        public string FullName { get; set; }

        [SqlNames("short_name")]
        public string ShortName { get; set; }

        [SqlNames("inn")]
        public string Inn { get; set; }

        [SqlNames("heads_name")]
        public string HeadsName { get; set; }

        [SqlNames("heads_phone")]
        public string HeadsPhone { get; set; }

        [SqlNames("plate")]
        public string Plate { get; set; }
    }
}
