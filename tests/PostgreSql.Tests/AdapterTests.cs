using System;
using System.Data;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class AdapterTests
    {
        [Fact]
        public void FillsAndUpdatesThroughCommandBuilder()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists ad_people");
                Server.Run(connection, "create table ad_people (id int primary key, name varchar(20), born date)");
                Server.Run(connection, "insert into ad_people values (1, 'ann', '1990-01-02'), (2, 'bob', null)");
                PgSqlDataAdapter adapter = new PgSqlDataAdapter("select id, name, born from ad_people order by id", connection);
                PgSqlCommandBuilder builder = new PgSqlCommandBuilder(adapter);
                DataTable table = new DataTable();
                adapter.Fill(table);
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal(new DateTime(1990, 1, 2), table.Rows[0]["born"]);
                Assert.Equal(DBNull.Value, table.Rows[1]["born"]);
                table.Rows[0]["name"] = "anne";
                table.Rows[1].Delete();
                table.Rows.Add(3, "cid", DBNull.Value);
                adapter.Update(table);
                Assert.Equal("anne,cid", new PgSqlCommand("select string_agg(name, ',' order by id) from ad_people", connection).ExecuteScalar());
            }
        }
    }
}
