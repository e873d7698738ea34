using System;
using System.Data;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class CommandTests
    {
        [Fact]
        public void ReaderReturnsRowsInTheirTypes()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                PgSqlCommand command = new PgSqlCommand(
                    "select i, 'n' || i as name, i * 1.5::numeric(6,2) as price, date '2024-02-29' + i as day, i % 2 = 0 as even " +
                    "from generate_series(1, 3) i order by i", connection);
                using (PgSqlDataReader reader = command.ExecuteReader())
                {
                    Assert.Equal(5, reader.FieldCount);
                    Assert.Equal(typeof(int), reader.GetFieldType(0));
                    Assert.True(reader.Read());
                    Assert.Equal(1, reader.GetInt32(0));
                    Assert.Equal("n1", reader.GetString(1));
                    Assert.Equal(1.50m, reader.GetDecimal(2));
                    Assert.Equal(new DateTime(2024, 3, 1), reader.GetDateTime(3));
                    Assert.False(reader.GetBoolean(4));
                    Assert.True(reader.Read());
                    Assert.True(reader.Read());
                    Assert.Equal("n3", reader["name"]);
                    Assert.False(reader.Read());
                }
            }
        }

        [Fact]
        public void NamedParametersGoInAndComeBack()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists cm_items");
                Server.Run(connection, "create table cm_items (id int, name text, price numeric(10,3), at timestamp, data bytea, note varchar(10))");
                PgSqlCommand insert = new PgSqlCommand("insert into cm_items values (:id, :name, :price, :at, :data, :note)", connection);
                insert.Parameters.AddWithValue("id", 7);
                insert.Parameters.AddWithValue("name", "it's");
                insert.Parameters.AddWithValue("price", -1234.567m);
                insert.Parameters.AddWithValue("at", new DateTime(2023, 5, 6, 7, 8, 9));
                insert.Parameters.AddWithValue("data", new byte[] { 0, 1, 255 });
                insert.Parameters.AddWithValue("note", DBNull.Value);
                Assert.Equal(1, insert.ExecuteNonQuery());

                PgSqlCommand select = new PgSqlCommand("select name, price, at, data, note, id::text from cm_items where id = :id and name = :name", connection);
                select.Parameters.AddWithValue("id", 7);
                select.Parameters.AddWithValue(":name", "it's");
                using (PgSqlDataReader reader = select.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("it's", reader.GetString(0));
                    Assert.Equal(-1234.567m, reader.GetDecimal(1));
                    Assert.Equal(new DateTime(2023, 5, 6, 7, 8, 9), reader.GetDateTime(2));
                    Assert.Equal(new byte[] { 0, 1, 255 }, (byte[])reader.GetValue(3));
                    Assert.True(reader.IsDBNull(4));
                    Assert.Equal("7", reader.GetString(5));
                }
            }
        }

        [Fact]
        public void NullAndEmptyStayApartInWideRows()
        {
            // Rows of more than two columns are kept in the compact layout, where a NULL has length -1
            // and an empty text length 0.
            using (PgSqlConnection connection = Server.Open())
            using (PgSqlDataReader reader = new PgSqlCommand("select 'a', ''::text, null::text", connection).ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.False(reader.IsDBNull(1));
                Assert.Equal("", reader.GetString(1));
                Assert.True(reader.IsDBNull(2));
            }
        }

        [Fact]
        public void ServerErrorLeavesTheSessionUsable()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                PgSqlException error = Assert.Throws<PgSqlException>(() => new PgSqlCommand("select * from no_such_table", connection).ExecuteReader());
                Assert.Equal("42P01", error.Code);
                Assert.Equal(Severity.Error, error.Error.Severity);
                Assert.Equal(2, Convert.ToInt32(new PgSqlCommand("select 1 + 1", connection).ExecuteScalar()));
            }
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists cm_tx");
                Server.Run(connection, "create table cm_tx (id int)");
                PgSqlTransaction transaction = connection.BeginTransaction();
                Server.Run(connection, "insert into cm_tx values (1)");
                transaction.Rollback();
                Assert.Equal(0L, new PgSqlCommand("select count(*) from cm_tx", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void NoticesAndNotificationsReachTheConnection()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                string notice = null, channel = null, payload = null;
                connection.InfoMessage += (s, e) => notice = e.Errors[0].Message;
                connection.Notification += (s, e) => { channel = e.Condition; payload = e.AdditionalMessage; };
                Server.Run(connection, "do $$ begin raise notice 'hello %', 42; end $$");
                Assert.Equal("hello 42", notice);
                Server.Run(connection, "listen cm_channel");
                Server.Run(connection, "notify cm_channel, 'ping'");
                Assert.Equal("cm_channel", channel);
                Assert.Equal("ping", payload);
            }
        }
    }
}
