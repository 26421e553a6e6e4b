using System;
using System.Configuration;
using MySqlRequester;
using Xunit;

// The tests share one database and count its rows: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
    /// <summary>
    /// The test cluster's two databases, for the rows a test stores before it reads them back.
    /// </summary>
    internal static class Db
    {
        public static readonly MySqlEngine Server = Open("QuaratraServer");
        public static readonly MySqlEngine Crm = Open("QuaratraCrm");

        public static T Add<T>(this MySqlEngine engine, T row) where T : ISqlTable
        {
            engine.Insert(row);
            return row;
        }

        public static string Unique(string text)
        {
            // Eight hex digits of a fresh GUID keep names distinct across tests and runs on the
            // shared database, so a test finds its own rows by name.
            return text + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static MySqlEngine Open(string name)
        {
            var engine = new MySqlEngine(ConfigurationManager.ConnectionStrings[name].ConnectionString);
            // Errors the engine reports become exceptions, so a failed query fails the test.
            engine.GetError += (sender, message) => throw new InvalidOperationException(message);
            return engine;
        }
    }
}
