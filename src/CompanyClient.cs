/*
 * Row shape for companies: a company's name, legal address, Inn and Ogrn, all strings, keyed by Id
 * and each tagged with its column name.
 */
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("companies")]
    public class CompanyClient : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("name")]
        public string Name { get; set; }

        [SqlNames("legal_address")]
        public string LegalAddress { get; set; }

        [SqlNames("inn")]
        public string Inn { get; set; }

        [SqlNames("ogrn")]
        public string Ogrn { get; set; }
    }
}
