using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class SchemaTests
    {
        [Fact]
        public void ListsTablesAndColumns()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS sch_thing");
                Server.Run(connection, "CREATE TABLE sch_thing (id INT PRIMARY KEY, label VARCHAR(30))");
                DataTable tables = connection.GetSchema("Tables", new string[] { Server.Database, "sch_thing" });
                Assert.Equal(1, tables.Rows.Count);
                DataTable columns = connection.GetSchema("Columns", new string[] { Server.Database, "sch_thing" });
                Assert.Equal(2, columns.Rows.Count);
            }
        }
    }
}
