using System;
using System.Collections;
using System.Collections.Generic;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Parser;
using Moq;

namespace QueryBuilder.Tests
{
    /// <summary>The columns of a test table, looked up by position or (case-insensitive) name.</summary>
    internal class Columns : ArrayList, IDbColumnCollection
    {
        public bool Virtual { get { return false; } }
        public string ItemType { get { return "Column"; } }
        public string Name { get { return "Columns"; } }
        public int Add(IDbObject dbObject) { return base.Add(dbObject); }
        public int IndexOf(IDbObject dbObject) { return base.IndexOf(dbObject); }
        public IDbColumn this[string columnName] { get { int i = IndexOf(columnName); return i < 0 ? null : (IDbColumn)base[i]; } }
        IDbColumn IDbColumnCollection.this[int index] { get { return (IDbColumn)base[index]; } }
        public int IndexOf(string columnName)
        {
            for (int i = 0; i < Count; i++)
                if (string.Compare(((IDbColumn)base[i]).Name, columnName, true) == 0) return i;
            return -1;
        }
        public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation) { }
        public void ClearChildren() { }
    }

    /// <summary>
    /// A database of two tables, customers(id, name, city) and orders(id, customer_id, total), as the
    /// connection describes them to the parser and the diagram.
    /// </summary>
    internal static class Schema
    {
        public static readonly Mock<IDataConnectionSupport> Connection = new Mock<IDataConnectionSupport>();
        public static readonly Dictionary<string, IDbTable> Tables = new Dictionary<string, IDbTable>(StringComparer.OrdinalIgnoreCase);

        static Schema()
        {
            Tables["customers"] = Table("customers", "id", "name", "city");
            Tables["orders"] = Table("orders", "id", "customer_id", "total");
            Connection.Setup(c => c.DescribeDatabaseObject(It.IsAny<string>(), false, It.IsAny<string[]>()))
                .Returns((string name, bool throwError, string[] types) =>
                {
                    IDbTable table;
                    return Tables.TryGetValue(name.Substring(name.LastIndexOf('.') + 1), out table) ? table : null;
                });
            Connection.Setup(c => c.Factory).Returns(MySqlProviderModule.Instance);
        }

        /// <summary>The MySQL module's parser on this database, as an SQL document makes it (CreateObject("SelectParser")).</summary>
        public static SqlParser Parser()
        {
            SqlParser parser = (SqlParser)MySqlProviderModule.Instance.CreateObject("SelectParser");
            parser.ConnectionSupport = Connection.Object;
            return parser;
        }

        internal static IDbTable Table(string name, params string[] columnNames)
        {
            var table = new Mock<IDbTable>();
            var columns = new Columns();
            foreach (string columnName in columnNames)
            {
                var column = new Mock<IDbColumn>();
                column.SetupGet(c => c.Name).Returns(columnName);
                column.SetupGet(c => c.OwnerObject).Returns(() => table.Object);
                columns.Add(column.Object);
            }
            table.SetupProperty(t => t.Name, name);
            table.SetupGet(t => t.FullName).Returns("test." + name);
            table.SetupGet(t => t.Columns).Returns(columns);
            table.SetupGet(t => t.ConnectionSupport).Returns(() => Connection.Object);
            return table.Object;
        }
    }
}
