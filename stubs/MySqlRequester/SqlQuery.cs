// Stand-in for the MySqlRequester library: a query over one table. Conditions name the table's C#
// properties; they become its [SqlNames] columns everywhere but inside quoted literals. The
// Or-conditions are grouped and And-ed with the And-conditions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MySqlRequester
{
    public class SqlQuery : IDisposable
    {
        private static readonly Regex Tokens = new Regex(@"'(?:[^']|'')*'|[A-Za-z_][A-Za-z0-9_]*");
        private readonly List<string> _order = new List<string>();
        private int _skip;
        private int _take;

        public SqlQuery(Type table)
        {
            Table = Quote(table.GetCustomAttribute<SqlNamesAttribute>()?.Name ?? table.Name);
            Columns = Mapped(table).ToDictionary(p => p.Name, p => Quote(ColumnName(p)));
        }

        public string Table { get; }

        public Dictionary<string, string> Columns { get; }

        public List<string> CondOr { get; } = new List<string>();

        public List<string> CondAnd { get; } = new List<string>();

        public List<string> Fields { get; } = new List<string>();

        public void Or(string condition)
        {
            CondOr.Add(Translate(condition));
        }

        public void And(string condition)
        {
            CondAnd.Add(Translate(condition));
        }

        public void Field(string name)
        {
            Fields.Add(Translate(name));
        }

        public void OrderByDescending(string name)
        {
            _order.Add(Translate(name) + " DESC");
        }

        public void Skip(int count)
        {
            _skip = count;
        }

        public void Take(int count)
        {
            _take = count;
        }

        public string Where()
        {
            var conditions = new List<string>(CondAnd);
            if (CondOr.Count > 0)
                conditions.Insert(0, "(" + string.Join(" OR ", CondOr) + ")");
            return conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions);
        }

        public string Tail()
        {
            var tail = _order.Count > 0 ? " ORDER BY " + string.Join(", ", _order) : "";
            if (_take > 0)
                tail += " LIMIT " + _take;
            return _skip > 0 ? tail + " OFFSET " + _skip : tail;
        }

        public void Dispose()
        {
        }

        public static IEnumerable<PropertyInfo> Mapped(Type table)
        {
            return table.GetProperties().Where(p => p.GetCustomAttribute<SqlNamesAttribute>() != null);
        }

        public static string ColumnName(PropertyInfo property)
        {
            return property.GetCustomAttribute<SqlNamesAttribute>().Name;
        }

        private string Translate(string condition)
        {
            return Tokens.Replace(condition, m => Columns.TryGetValue(m.Value, out var column) ? column : m.Value);
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
