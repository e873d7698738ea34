using System;
using System.IO;
using JallaRel.MyDac;
using Xunit;

namespace DelphiParts.Tests
{
    public class MyDacEmbeddedTests
    {
        // The embedded route: the session loads the embedded server library (MariaDB's here), starts the server on
        // the data directory its parameters name, and a command and a record set work on it as on a remote server.
        [Fact]
        public void SessionRunsOnEmbeddedServer()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dataDir);
            var api = JallaRel.MyDac.Units.MySqlApi.MyAPIEmbedded;
            api.Params.Text = "# data files\n--datadir=" + dataDir;
            var conn = new TMySQLConnection();
            conn.SetProp(1010, api);
            conn.SetProp(1000, "");
            conn.Connect("");
            var rs = new TMySQLRecordset();
            try
            {
                Assert.EndsWith("-embedded", conn.ServerVer);
                var cmd = new TMySQLCommand();
                cmd.SetConnection(conn);
                foreach (string sql in new[] { "create database emb", "create table emb.t (a int, s varchar(10))", "insert into emb.t values (1, 'one')" })
                {
                    cmd.SetSQL(sql);
                    cmd.Execute();
                }
                rs.SetConnection(conn);
                rs.SetSQL("select s from emb.t where a = 1");
                rs.Open();
                IntPtr buf = IntPtr.Zero;
                rs.AllocRecBuf(ref buf);
                object value = null;
                rs.GetNextRecord(buf);
                rs.GetFieldAsVariant(1, buf, ref value);
                rs.FreeRecBuf(buf);
                Assert.Equal("one", value);
            }
            finally { rs.Close(); conn.Disconnect(); }
        }
    }
}
