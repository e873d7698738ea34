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
    }
}
