/*
 * Row shape for cultures: an Id and a Name, each tagged with its column.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("cultures")]
    public class Cultures : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("name")]
        public string Name { get; set; }
    }
}
