using System;
using System.Data;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class SchemaTests
    {
        [Fact]
        public void GetSchemaReadsKeysAndIndexColumnsOfATable()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists sc_orders");
                Server.Run(connection, "create table sc_orders (id int primary key, code text, total numeric(8,2))");
                Server.Run(connection, "create unique index sc_orders_code_total on sc_orders (code, total)");
                Assert.Equal(1, connection.GetSchema("PrimaryKeys", new string[] { "public", "sc_orders" }).Rows.Count);
                Assert.Equal(3, connection.GetSchema("IndexColumns", new string[] { "public", "sc_orders" }).Rows.Count);
                Assert.Throws<ArgumentException>(() => connection.GetSchema("NoSuchCollection"));
            }
        }

        [Fact]
        public void ForeignKeyColumnsArePairedInKeyOrder()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists sc_lines, sc_heads");
                Server.Run(connection, "create table sc_heads (a int, b int, primary key (a, b))");
                Server.Run(connection, "create table sc_lines (x int, y int, foreign key (y, x) references sc_heads (a, b))");
                DataTable columns = connection.GetSchema("ForeignKeyColumns", new string[] { "public", "sc_lines" });
                Assert.Equal(2, columns.Rows.Count);
                Assert.Equal("y-a", columns.Rows[0]["Name"] + "-" + columns.Rows[0]["RefColumn"]);
                Assert.Equal("x-b", columns.Rows[1]["Name"] + "-" + columns.Rows[1]["RefColumn"]);
            }
        }
    }
}
