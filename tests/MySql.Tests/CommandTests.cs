using System;
using System.Data;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class CommandTests
    {
        [Fact]
        public void CallsStoredProcedureWithOutParameter()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP PROCEDURE IF EXISTS cmd_double");
                Server.Run(connection, "CREATE PROCEDURE cmd_double(IN a INT, OUT b INT, OUT c SMALLINT)\nBEGIN\n  SET b = a * 2;\n  SET c = 1000;\nEND");
                MySqlCommand call = new MySqlCommand("cmd_double", connection);
                call.CommandType = CommandType.StoredProcedure;
                call.Parameters.Add("a", 21);
                MySqlParameter b = call.Parameters.Add("b", MySqlType.Int);
                b.Direction = ParameterDirection.Output;
                // A SmallInt beyond a byte's range.
                MySqlParameter c = call.Parameters.Add("c", MySqlType.SmallInt);
                c.Direction = ParameterDirection.Output;
                call.ExecuteNonQuery();
                Assert.Equal(42, b.Value);
                Assert.Equal((short)1000, c.Value);
            }
        }

        [Fact]
        public void RunsPreparedStatementAgain()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS cmd_prep");
                Server.Run(connection, "CREATE TABLE cmd_prep (id INT, name VARCHAR(10))");
                MySqlCommand insert = new MySqlCommand("INSERT INTO cmd_prep VALUES (:id, :name)", connection);
                insert.Parameters.Add("id", MySqlType.Int);
                insert.Parameters.Add("name", MySqlType.VarChar);
                insert.Prepare();
                for (int i = 1; i <= 3; i++)
                {
                    insert.Parameters["id"].Value = i;
                    insert.Parameters["name"].Value = "n" + i;
                    insert.ExecuteNonQuery();
                }
                MySqlCommand select = new MySqlCommand("SELECT name FROM cmd_prep WHERE id = :id", connection);
                select.Parameters.Add("id", 3);
                select.Prepare();
                Assert.Equal("n3", select.ExecuteScalar());
            }
        }

        [Fact]
        public void CommitsAndRollsBack()
        {
            using (MySqlConnection connection = Server.Open())
            {
                Server.Run(connection, "DROP TABLE IF EXISTS cmd_tx");
                Server.Run(connection, "CREATE TABLE cmd_tx (id INT) ENGINE=InnoDB");
                ConnectionTransaction kept = connection.BeginTransaction();
                Server.Run(connection, "INSERT INTO cmd_tx VALUES (1)");
                kept.Commit();
                ConnectionTransaction dropped = connection.BeginTransaction();
                Server.Run(connection, "INSERT INTO cmd_tx VALUES (2)");
                dropped.Rollback();
                Assert.Equal(1L, Convert.ToInt64(new MySqlCommand("SELECT COUNT(*) FROM cmd_tx", connection).ExecuteScalar()));
            }
        }

        [Fact]
        public void CancelStopsTheRunningQueryFromASecondSession()
        {
            using (MySqlConnection connection = Server.Open("Pooling=false"))
            {
                MySqlCommand sleep = new MySqlCommand("SELECT SLEEP(30)", connection);
                Exception failure = null;
                System.Threading.Thread canceller = new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.Sleep(1000);
                    try { sleep.Cancel(); } catch (Exception e) { failure = e; }
                });
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                canceller.Start();
                try { sleep.ExecuteScalar(); } catch (MySqlException) { }
                canceller.Join();
                Assert.Null(failure);
                Assert.InRange(watch.Elapsed.TotalSeconds, 0.5, 15);
            }
        }
    }
}
