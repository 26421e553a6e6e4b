// Stand-in for the MySqlRequester library (not served by any package registry): the calls that
// Manager makes, written from those calls and run as real SQL on PostgreSQL through Npgsql.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace MySqlRequester
{
    public class MySqlEngine
    {
        private readonly string _connectionString;

        public MySqlEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public event EventHandler<string> GetError;

        public SqlQuery OpenQuery(Type table)
        {
            return new SqlQuery(table);
        }

        public List<T> Select<T>()
        {
            return Select<T>(OpenQuery(typeof(T)));
        }

        public List<T> Select<T>(SqlQuery query)
        {
            var columns = query.Fields.Count > 0 ? query.Fields : query.Columns.Values.ToList();
            var sql = $"SELECT {string.Join(", ", columns)} FROM {query.Table}{query.Where()}{query.Tail()}";
            var list = new List<T>();
            Execute(sql, null, command =>
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(Read<T>(reader));
                }
            });
            return list;
        }

        public int Count(SqlQuery query)
        {
            var count = 0;
            Execute($"SELECT COUNT(*) FROM {query.Table}{query.Where()}", null,
                command => count = Convert.ToInt32(command.ExecuteScalar()));
            return count;
        }

        public int Delete(SqlQuery query)
        {
            var count = 0;
            Execute($"DELETE FROM {query.Table}{query.Where()}", null, command => count = command.ExecuteNonQuery());
            return count;
        }

        public void Insert(ISqlTable row)
        {
            var query = OpenQuery(row.GetType());
            var columns = query.Columns.Where(c => c.Key != nameof(ISqlTable.Id)).ToList();
            var sql = $"INSERT INTO {query.Table} ({string.Join(", ", columns.Select(c => c.Value))}) " +
                      $"VALUES ({string.Join(", ", columns.Select(c => "@" + c.Key))}) RETURNING {query.Columns[nameof(ISqlTable.Id)]}";
            Execute(sql, row, command => row.Id = Convert.ToInt32(command.ExecuteScalar()));
        }

        public void Update(ISqlTable row)
        {
            var query = OpenQuery(row.GetType());
            var sets = query.Columns.Where(c => c.Key != nameof(ISqlTable.Id)).Select(c => $"{c.Value} = @{c.Key}");
            var sql = $"UPDATE {query.Table} SET {string.Join(", ", sets)} WHERE {query.Columns[nameof(ISqlTable.Id)]} = @Id";
            Execute(sql, row, command => command.ExecuteNonQuery());
        }

        private void Execute(string sql, ISqlTable row, Action<NpgsqlCommand> action)
        {
            try
            {
                using (var connection = new NpgsqlConnection(_connectionString))
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    if (row != null)
                    {
                        foreach (var property in SqlQuery.Mapped(row.GetType()))
                            command.Parameters.AddWithValue(property.Name, property.GetValue(row) ?? DBNull.Value);
                    }

                    connection.Open();
                    action(command);
                }
            }
            catch (DbException e)
            {
                GetError?.Invoke(this, e.Message);
            }
        }

        private static T Read<T>(DbDataReader reader)
        {
            if (typeof(T) == typeof(string) || typeof(T).IsPrimitive)
                return reader.IsDBNull(0) ? default : (T) Convert.ChangeType(reader.GetValue(0), typeof(T));

            var row = Activator.CreateInstance<T>();
            var properties = SqlQuery.Mapped(typeof(T)).ToDictionary(SqlQuery.ColumnName);
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i) || !properties.TryGetValue(reader.GetName(i), out var property))
                    continue;
                var value = reader.GetValue(i);
                property.SetValue(row, property.PropertyType.IsInstanceOfType(value)
                    ? value
                    : Convert.ChangeType(value, property.PropertyType));
            }

            return row;
        }
    }
}
