/*
 * Row shape for image_storage: raw image bytes in Content for a client, with an integer Type, each
 * property tagged with its column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("image_storage")]
    public class ImageStorage : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("client_id")]
        public int ClientId { get; set; }

        [SqlNames("type")]
        public int Type { get; set; }

        [SqlNames("content")]
        public byte[] Content { get; set; }
    }
}
