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

        [Fact]
        public void ReadsForeignKeysFromTheCreateText()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS sch_child, sch_parent");
                Server.Run(connection, "CREATE TABLE sch_parent (id INT PRIMARY KEY) ENGINE=InnoDB");
                Server.Run(connection, "CREATE TABLE sch_child (id INT, pid INT, CONSTRAINT fk_sch_child FOREIGN KEY (pid) REFERENCES sch_parent (id)) ENGINE=InnoDB");
                DataTable keys = connection.GetSchema("ForeignKeys", new string[] { Server.Database, "sch_child" });
                Assert.Equal(1, keys.Rows.Count);
                Assert.Equal("fk_sch_child", keys.Rows[0]["Name"]);
                Assert.Equal("sch_parent", keys.Rows[0]["ReferencedTable"]);
                Assert.Equal("PRIMARY", keys.Rows[0]["ReferencedKey"]);
                DataTable columns = connection.GetSchema("ForeignKeyColumns", new string[] { Server.Database, "sch_child" });
                Assert.Equal("fk_sch_child", columns.Rows[0]["ForeignKey"]);
                Assert.Equal("pid", columns.Rows[0]["Name"]);
            }
        }

        [Fact]
        public void ListsRoutineArgumentsNamedLikeADirection()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP PROCEDURE IF EXISTS sch_args");
                Server.Run(connection, "CREATE PROCEDURE sch_args(inventory INT, OUT outcome INT UNSIGNED) SET outcome = inventory");
                DataTable arguments = connection.GetSchema("Arguments", new string[] { Server.Database, "sch_args" });
                Assert.Equal(new object[] { "inventory", "in", false, "outcome", "out", true },
                    new object[] { arguments.Rows[0]["Name"], arguments.Rows[0]["Direction"], arguments.Rows[0]["IsUnsigned"],
                        arguments.Rows[1]["Name"], arguments.Rows[1]["Direction"], arguments.Rows[1]["IsUnsigned"] });
            }
        }
    }
}
