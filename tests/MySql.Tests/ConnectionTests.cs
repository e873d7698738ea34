using System;
using System.Data;
using System.IO;
using System.Linq;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class ConnectionTests
    {
        static string Scalar(MySqlConnection connection, string sql)
        {
            MySqlCommand command = new MySqlCommand(sql, connection);
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                Assert.True(reader.Read());
                return reader.GetString(1);
            }
        }

        [Fact]
        public void RunsEmbeddedServer()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dataDir);
            using (MySqlConnection connection = new MySqlConnection("Embedded=true;Pooling=false;Server Parameters=--datadir=" + dataDir))
            {
                connection.Open();
                Server.Run(connection, "CREATE DATABASE emb");
                Server.Run(connection, "CREATE TABLE emb.t (id INT, name VARCHAR(20))");
                Server.Run(connection, "INSERT INTO emb.t VALUES (1, 'one')");
                Assert.Equal("one", new MySqlCommand("SELECT name FROM emb.t WHERE id = 1", connection).ExecuteScalar());
            }
            Directory.Delete(dataDir, true);
        }

        [Fact]
        public void CompressesWhenAsked()
        {
            using (MySqlConnection connection = Server.Open("Compress=true;Pooling=false"))
                Assert.Equal("ON", Scalar(connection, "SHOW SESSION STATUS LIKE 'Compression'"));
        }

        [Fact]
        public void UsesTls()
        {
            using (MySqlConnection connection = Server.Open("SSL Cipher List=ALL;Pooling=false"))
                Assert.NotEqual("", Scalar(connection, "SHOW SESSION STATUS LIKE 'Ssl_cipher'"));
        }

        [Fact]
        public void TunnelsThroughSsh()
        {
            string ssh = "SSH Host=127.0.0.1;SSH Port=" + (Environment.GetEnvironmentVariable("SSH_PORT") ?? "2222") +
                ";SSH User=" + (Environment.GetEnvironmentVariable("SSH_USER") ?? "sshtest") +
                ";SSH Password=" + (Environment.GetEnvironmentVariable("SSH_PASSWORD") ?? "sshtest") + ";Pooling=false";
            using (MySqlConnection connection = Server.Open(ssh))
            {
                string peer = (string)new MySqlCommand("SELECT HOST FROM information_schema.PROCESSLIST WHERE ID = CONNECTION_ID()", connection).ExecuteScalar();
                // The client socket the server sees (its port) belongs to sshd's session, which runs as the SSH user, not to this process's user.
                string port = ":" + int.Parse(peer.Substring(peer.LastIndexOf(':') + 1)).ToString("X4");
                string[] socket = File.ReadAllLines("/proc/net/tcp").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .Single(f => f[1].EndsWith(port));
                string self = File.ReadAllLines("/proc/self/status").Single(l => l.StartsWith("Uid:")).Split('\t')[1];
                Assert.NotEqual(self, socket[7]);
            }
        }

        [Fact]
        public void ReusesPooledSessions()
        {
            string pooled = "Pooling=true;Connection Lifetime=60;Min Pool Size=0";
            long first;
            using (MySqlConnection connection = Server.Open(pooled))
                first = Convert.ToInt64(new MySqlCommand("SELECT CONNECTION_ID()", connection).ExecuteScalar());
            using (MySqlConnection connection = Server.Open(pooled))
                Assert.Equal(first, Convert.ToInt64(new MySqlCommand("SELECT CONNECTION_ID()", connection).ExecuteScalar()));
            MySqlConnection.ClearAllPools();
        }
    }
}

namespace MySql.Tests
{
    public class ConnectionRuleTests
    {
        [Fact]
        public void ClosedConnectionReportsNoLiveDriver()
        {
            MySqlConnection connection = new MySqlConnection(Server.ConnectionString("Pooling=false"));
            Assert.False(connection.IsDriverAlive());
            connection.Open();
            Assert.True(connection.IsDriverAlive());
            connection.Close();
            Assert.False(connection.IsDriverAlive());
        }

        [Fact]
        public void TakingTheSessionIntoAClosedConnectionFailsAndKeepsTheSource()
        {
            using (MySqlConnection source = Server.Open("Pooling=false"))
            {
                MySqlConnection target = new MySqlConnection(Server.ConnectionString("Pooling=false"));
                Assert.Throws<InvalidOperationException>(() => target.TakeSessionFrom(source));
                Assert.Equal(ConnectionState.Open, source.State);
            }
        }

        [Fact]
        public void HidesThePasswordOnceOpenUnlessPersisted()
        {
            using (MySqlConnection connection = Server.Open("Pooling=false"))
            {
                Assert.DoesNotContain("password=", connection.ConnectionString.ToLowerInvariant());
                using (MySqlConnection copy = (MySqlConnection)connection.Clone())
                    copy.Open();
            }
            using (MySqlConnection connection = Server.Open("Persist Security Info=true;Pooling=false"))
                Assert.Contains("password=" + Server.Password, connection.ConnectionString);
        }

        [Fact]
        public void HidesTheProxyPasswordOnceOpen()
        {
            using (MySqlConnection connection = Server.Open("Proxy Password=proxysecret;Pooling=false"))
                Assert.DoesNotContain("proxysecret", connection.ConnectionString);
        }

        [Fact]
        public void EmptyStringSaysHostNotSet()
        {
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => new MySqlConnection("").Open());
            Assert.Equal("Host not set", e.Message);
        }

        [Fact]
        public void PassesServerNotesToInfoMessage()
        {
            using (MySqlConnection connection = Server.Open())
            {
                string message = null;
                connection.InfoMessage += delegate(object sender, MySqlInfoMessageEventArgs e) { message = e.Message; };
                Server.Run(connection, "DROP TABLE IF EXISTS con_no_such_table");
                Assert.Contains("con_no_such_table", message);
            }
        }
    }
}
