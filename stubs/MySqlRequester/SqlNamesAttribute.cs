// Stand-in for the MySqlRequester library: the table or column name of a class or property.
using System;

namespace MySqlRequester
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class SqlNamesAttribute : Attribute
    {
        public SqlNamesAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
