using System;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class LoaderTests
    {
        [Fact]
        public void LoaderCopiesRowsIntoTheTable()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists ld_items");
                Server.Run(connection, "create table ld_items (id int, note text)");
                PgSqlLoader loader = new PgSqlLoader("ld_items", connection);
                loader.Open();
                loader.SetValue(0, 1);
                loader.SetValue(1, "tab\there");
                loader.NextRow();
                loader.SetValue(0, 2);
                loader.SetValue(1, null);
                loader.NextRow();
                loader.Close();
                Assert.Equal("1:tab\there|2:-", new PgSqlCommand(
                    "select string_agg(id || ':' || coalesce(note, '-'), '|' order by id) from ld_items", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void LoaderCloseReportsTheServersRefusalOfTheRows()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists ld_keys");
                Server.Run(connection, "create table ld_keys (id int primary key)");
                PgSqlLoader loader = new PgSqlLoader("ld_keys", connection);
                loader.Open();
                loader.SetValue(0, 1);
                loader.NextRow();
                loader.SetValue(0, 1);
                loader.NextRow();
                Assert.Throws<PgSqlException>(() => loader.Close());
            }
        }
    }
}
