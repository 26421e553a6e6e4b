/*
 * Row shape for images: raw bytes in Content tied to a record through the Model string and
 * ModelId, each property tagged with its column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("images")]
    public class ImagesRepository : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("model")]
        public string Model { get; set; }

        [SqlNames("model_id")]
        public int ModelId { get; set; }

        [SqlNames("content")]
        public byte[] Content { get; set; }
    }
}
