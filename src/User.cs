/*
 * Row shape for users: a user's company, user name, full name and email. Binding has no column tag
 * and starts as an empty list, so a new User never holds a null Binding.
 */
using System.Collections.Generic;
using MySqlRequester;

namespace Manager.Model.SqlTables {
    [SqlNames("users")]
    public class User : ISqlTable {
        [SqlNames("id")]
        public int Id { get; set; }

        [SqlNames("company_id")]
        public int CompanyId { get; set; }

        [SqlNames("username")]
        public string UserName { get; set; }

        [SqlNames("full_name")]
        public string FullName { get; set; }

        [SqlNames("email")]
        public string Email { get; set; }

        public List<int> Binding { get; set; } = new List<int>();
    }
}
