using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class CoreTests
    {
        [Fact]
        public void OpensAndClosesOverTcp()
        {
            MySqlConnection connection = Server.Open("Pooling=false");
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.StartsWith("10.", connection.ServerVersion);
            connection.Close();
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void ReadsRowsWithParameters()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS core_items");
                Server.Run(connection, "CREATE TABLE core_items (id INT PRIMARY KEY, name VARCHAR(20), price DECIMAL(8,2), made DATETIME, data BLOB)");
                MySqlCommand insert = new MySqlCommand("INSERT INTO core_items VALUES (:id, :name, :price, :made, :data)", connection);
                insert.Parameters.Add("id", 1);
                insert.Parameters.Add("name", "it's");
                insert.Parameters.Add("price", 12.5m);
                insert.Parameters.Add("made", new DateTime(2020, 5, 6, 7, 8, 9));
                insert.Parameters.Add("data", new byte[] { 0, 1, 2, 255 });
                Assert.Equal(1, insert.ExecuteNonQuery());

                MySqlCommand select = new MySqlCommand("SELECT id, name, price, made, data FROM core_items WHERE id = :id", connection);
                select.Parameters.Add("id", 1);
                using (MySqlDataReader reader = select.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(1, reader.GetInt32(0));
                    Assert.Equal("it's", reader.GetString(1));
                    Assert.Equal(12.5m, reader.GetDecimal(2));
                    Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), reader.GetDateTime(3));
                    Assert.Equal(new byte[] { 0, 1, 2, 255 }, (byte[])reader.GetValue(4));
                    Assert.False(reader.Read());
                }
            }
        }
    }
}
