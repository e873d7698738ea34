using System;
using System.ComponentModel;
using System.Data;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void OpenStopsAtTheLicenceCheck()
        {
            PgSqlConnection connection = new PgSqlConnection(Server.ConnectionString());
            Assert.Throws<PgSqlException>(() => connection.Open());
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Throws<LicenseException>(() => PgSqlDirectFactory.Instance.CreateConnection());
        }

        [Fact]
        public void WrongPasswordReportsTheServerError()
        {
            PgSqlConnection connection = new PgSqlConnection(Server.ConnectionString(";Pooling=false;Password=wrong"));
            Assert.Equal("28P01", Assert.Throws<PgSqlException>(() => connection.OpenSession()).Code);
        }

        [Fact]
        public void LowerCaseUnicodeCharsetIsKept()
        {
            PgSqlConnection connection = new PgSqlConnection("Host=127.0.0.1");
            connection.Charset = "utf8";
            Assert.Equal("utf8", connection.Charset);
            Assert.True(connection.Unicode);
        }

        [Fact]
        public void PooledSessionIsReusedUntilThePoolIsCleared()
        {
            int first, second;
            using (PgSqlConnection connection = Server.Open(";Initial Schema=pg_catalog"))
            {
                first = connection.GetInnerConnection().ProcessId;
                Assert.Equal("pg_catalog", connection.Schema);
            }
            using (PgSqlConnection connection = Server.Open(";Initial Schema=pg_catalog"))
            {
                second = connection.GetInnerConnection().ProcessId;
                PgSqlConnection.ClearPool(connection);
            }
            Assert.Equal(first, second);
            using (PgSqlConnection connection = Server.Open(";Initial Schema=pg_catalog"))
                Assert.NotEqual(first, connection.GetInnerConnection().ProcessId);
        }

        [Fact]
        public void ServerTypesReadInTheFormatTheTypeMapperChooses()
        {
            // name and varchar are asked as text, int2 and float4 in binary; an oid the mapper does not
            // know (inet[]) is read as text.
            using (PgSqlConnection connection = Server.Open())
            using (PgSqlDataReader reader = new PgSqlCommand(
                "select 'abc'::name, 'v'::varchar, 12::int2, 1.5::float4, array['10.0.0.1'::inet]", connection).ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal("abc", reader.GetValue(0));
                Assert.Equal("v", reader.GetValue(1));
                Assert.Equal((short)12, reader.GetValue(2));
                Assert.Equal(1.5f, reader.GetValue(3));
                Assert.Equal("{10.0.0.1}", reader.GetValue(4));
            }
        }
    }
}
