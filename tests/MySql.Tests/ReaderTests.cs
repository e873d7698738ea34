using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void SchemaTableReadsTheServerFlags()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS rd_flags");
                Server.Run(connection, "CREATE TABLE rd_flags (id INT AUTO_INCREMENT PRIMARY KEY, code INT NOT NULL, note VARCHAR(5) NULL)");
                using (MySqlDataReader reader = new MySqlCommand("SELECT id, code, note FROM rd_flags", connection).ExecuteReader())
                {
                    DataTable schema = reader.GetSchemaTable();
                    Assert.True((bool)schema.Rows[0]["IsKey"]);
                    Assert.True((bool)schema.Rows[0]["IsAutoIncrement"]);
                    Assert.False((bool)schema.Rows[1]["IsKey"]);
                    Assert.False((bool)schema.Rows[1]["AllowDBNull"]);
                    Assert.True((bool)schema.Rows[2]["AllowDBNull"]);
                }
            }
        }
    }
}

namespace MySql.Tests
{
    public class ServerTypeTests
    {
        [Fact]
        public void ReadsTheServerTypes()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS rd_types");
                Server.Run(connection, "CREATE TABLE rd_types (t TINYINT, s SMALLINT, b BIGINT UNSIGNED, f FLOAT, d DOUBLE, " +
                    "dt DATE, tm TIME, y YEAR, tx TEXT, lb LONGBLOB, n INT NULL)");
                Server.Run(connection, "INSERT INTO rd_types VALUES (-5, 300, 18446744073709551615, 1.5, 2.25, '2021-02-03', '10:11:12', 2024, 'long text', REPEAT('x', 70000), NULL)");
                using (MySqlDataReader reader = new MySqlCommand("SELECT * FROM rd_types", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal((short)-5, reader.GetValue(0));
                    Assert.Equal((short)300, reader.GetValue(1));
                    Assert.Equal(18446744073709551615m, reader.GetValue(2));
                    Assert.Equal(1.5f, reader.GetValue(3));
                    Assert.Equal(2.25, reader.GetValue(4));
                    Assert.Equal(new DateTime(2021, 2, 3), reader.GetValue(5));
                    Assert.Equal(new TimeSpan(10, 11, 12), reader.GetValue(6));
                    Assert.Equal((short)2024, reader.GetValue(7));
                    Assert.Equal("long text", reader.GetValue(8));
                    Assert.Equal(70000, ((byte[])reader.GetValue(9)).Length);
                    Assert.True(reader.IsDBNull(10));
                }
            }
        }
    }
}

namespace MySql.Tests
{
    public class ReaderRuleTests
    {
        [Fact]
        public void ReadsLongTimesAndUnsignedFlaggedStrings()
        {
            using (MySqlConnection connection = Server.Open())
            {
                using (MySqlDataReader reader = new MySqlCommand("SELECT CAST('-838:59:59' AS TIME), b'101'", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(-(new TimeSpan(838, 59, 59)), reader.GetTimeSpan(0));
                    Assert.Equal(new byte[] { 5 }, reader.GetBytes(1));
                }
                Assert.Equal(1L, Convert.ToInt64(new MySqlCommand("SELECT 1", connection).ExecuteScalar()));
            }
        }

        [Fact]
        public void ReadsDecimalsOfTwentyEightDigits()
        {
            using (MySqlConnection connection = Server.Open())
            using (MySqlDataReader reader = new MySqlCommand("SELECT CAST('5000000000123456789012345678' AS DECIMAL(28,0)), CAST('1234567.5' AS DECIMAL(8,1))", connection).ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal(5000000000123456789012345678m, reader.GetDecimal(0));
                Assert.Equal(1234567.5m, reader.GetDecimal(1));
            }
        }
    }
}
