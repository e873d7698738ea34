using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class AdapterTests
    {
        [Fact]
        public void FillsAndUpdatesThroughCommandBuilder()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS ad_people");
                Server.Run(connection, "CREATE TABLE ad_people (id INT PRIMARY KEY, name VARCHAR(20))");
                Server.Run(connection, "INSERT INTO ad_people VALUES (1, 'ann'), (2, 'bob')");
                MySqlDataAdapter adapter = new MySqlDataAdapter("SELECT id, name FROM ad_people ORDER BY id", connection);
                MySqlCommandBuilder builder = new MySqlCommandBuilder(adapter);
                DataSet data = new DataSet();
                adapter.Fill(data);
                DataTable table = data.Tables[0];
                Assert.Equal(2, table.Rows.Count);
                table.Rows[0]["name"] = "anne";
                table.Rows[1].Delete();
                table.Rows.Add(3, "cid");
                adapter.Update(data);
                Assert.Equal("anne,cid", Convert.ToString(new MySqlCommand("SELECT GROUP_CONCAT(name ORDER BY id) FROM ad_people", connection).ExecuteScalar()));
            }
        }
    }
}
