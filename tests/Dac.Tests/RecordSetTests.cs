using System.Collections.Generic;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using Xunit;

namespace Dac.Tests
{
    public class RecordSetTests
    {
        static string Env(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;

        // MyDAC's record set on the test server (MariaDB), with its session on the direct client as the components set it up:
        // told to fetch two rows at a time, it holds the first batch after Open and fetches the rest while the cursor walks.
        [Fact]
        public void Record_set_executes_its_command_and_fetches_rows_in_batches_while_the_cursor_walks()
        {
            var conn = new TMySQLConnection();
            conn.SetProp(1010, new TMySQLAPIDirect());
            conn.SetProp(1011, (int)TMyProtocol.mpSSL);
            conn.SetProp(1000, Env("MYSQL_DATABASE", "test"));
            conn.SetProp(1002, int.Parse(Env("MYSQL_PORT", "3306")));
            conn.SetServer(Env("MYSQL_HOST", "127.0.0.1"));
            conn.SetUsername(Env("MYSQL_USER", "test"));
            conn.SetPassword(Env("MYSQL_PASSWORD", "test"));
            conn.Connect("");
            var rs = new TMySQLRecordset();
            try
            {
                rs.SetConnection(conn);
                rs.SetProp(CRAccess.prFetchRows, 2);
                rs.SetProp(CRAccess.prFetchAll, false);
                rs.SetSQL("select 1 as id union all select 2 union all select 3 union all select 4 union all select 5");
                rs.Open();
                Assert.Equal(2, rs.RecordCount);

                var ids = new List<int>();
                nint buf = default;
                rs.AllocRecBuf(ref buf);
                rs.SetToBegin();
                for (rs.GetNextRecord(buf); !rs.Eof; rs.GetNextRecord(buf))
                {
                    object v = null;
                    rs.GetFieldAsVariant(1, buf, ref v);
                    ids.Add(System.Convert.ToInt32(v));
                }
                rs.FreeRecBuf(buf);
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ids);
                Assert.Equal(5, rs.RecordCount);
            }
            finally { rs.Close(); conn.Disconnect(); }
        }
    }
}
