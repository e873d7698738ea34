using JallaRel.MyDac;
using Xunit;

namespace DelphiParts.Tests
{
    public class MyDacTests
    {
        // A server syntax error (code 0x428) carries the line of the fault at the end of its message.
        [Fact]
        public void SyntaxErrorTakesLineNumberFromMessage()
        {
            var e = new EMyError(0x428, "You have an error in your SQL syntax near 'FORM t' at line 12");
            Assert.Equal(12, e.LineNumber);
            Assert.Equal(0, new EMyError(1045, "Access denied for user 'test' at line 3").LineNumber);
        }

        // MySQL's lexing: `...` quotes a name, a backslash escapes a quote inside a string, '#' starts a comment to the line end.
        [Fact]
        public void ParserReadsMySqlQuotesEscapesAndHashComments()
        {
            var p = new TMyParser("select `a b`, 'it\\'s' from t # note\nwhere");
            var codes = new System.Collections.Generic.List<int>();
            var lexems = new System.Collections.Generic.List<string>();
            int code;
            while ((code = p.GetNext(out string lexem)) != JallaRel.Dac.Units.CRParser.lcEnd) { codes.Add(code); lexems.Add(lexem); }
            Assert.Equal(new int[] { JallaRel.MyDac.Units.MyParser.lxSELECT, JallaRel.Dac.Units.CRParser.lcIdent, JallaRel.Dac.Units.CRParser.lcSymbol,
                JallaRel.Dac.Units.CRParser.lcString, JallaRel.MyDac.Units.MyParser.lxFROM, JallaRel.Dac.Units.CRParser.lcIdent,
                JallaRel.MyDac.Units.MyParser.lxWHERE }, codes);
            Assert.Equal("`a b`", lexems[1]);
            Assert.Equal("it\\'s", lexems[3]);
        }

        static string Env(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;

        // The direct (managed) client: TLS handshake, login and a select read row by row, NULL told apart from text.
        [Fact]
        public void DirectClientSelectsOverTls()
        {
            var api = new TMySQLAPIDirect();
            object my = api.mysql_init(null);
            api.mysql_ssl_set(my, null, null, null, null, null);
            Assert.NotNull(api.mysql_real_connect(my, Env("MYSQL_HOST", "127.0.0.1"), Env("MYSQL_USER", "test"),
                Env("MYSQL_PASSWORD", "test"), Env("MYSQL_DATABASE", "test"), uint.Parse(Env("MYSQL_PORT", "3306")), null, 0));
            try
            {
                string sql = "select concat('a', 'b') as x, null as y";
                Assert.Equal(0, api.mysql_real_query(my, sql, (uint)sql.Length));
                object result = api.mysql_use_result(my);
                var row = (TMySqlBinds)api.mysql_fetch_row(result);
                Assert.Equal("ab", System.Text.Encoding.ASCII.GetString(row.Buffer, row.Binds[0].Offset, row.Binds[0].Length));
                Assert.True(row.Binds[1].IsNull);
                Assert.Null(api.mysql_fetch_row(result));
                api.mysql_free_result(result);
                sql = "SHOW SESSION STATUS LIKE 'Ssl_cipher'";
                Assert.Equal(0, api.mysql_real_query(my, sql, (uint)sql.Length));
                result = api.mysql_use_result(my);
                Assert.NotEqual(0, ((TMySqlBinds)api.mysql_fetch_row(result)).Binds[1].Length);
                api.mysql_free_result(result);
            }
            finally { api.mysql_close(my); }
        }

        // A session on the direct (managed) client over TLS, set up by the properties the components give it.
        static TMySQLConnection Connect()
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
            return conn;
        }

        // The session the components drive: a TMySQLConnection logs in over TLS, a TMySQLCommand writes its
        // parameter into the SQL text (quote escaped), and the rows a statement touched come back.
        [Fact]
        public void ConnectionRunsCommandWithParameter()
        {
            var conn = Connect();
            try
            {
                Assert.True(conn.IsServer41);
                var cmd = new TMySQLCommand();
                cmd.SetConnection(conn);
                cmd.SetSQL("create temporary table mydac_t (s varchar(20))");
                cmd.Execute();
                var p = cmd.AddParam();
                p.SetDataType(JallaRel.Dac.Units.MemData.dtString);
                p.SetValue("it's");
                foreach (string sql in new[] { "insert into mydac_t values (?)", "delete from mydac_t where s = ?" })
                {
                    cmd.SetSQL(sql);
                    cmd.Execute();
                    object rows = null;
                    Assert.True(cmd.GetProp(JallaRel.Dac.Units.CRAccess.prRowsProcessed, ref rows));
                    Assert.Equal(1, rows);
                }
            }
            finally { conn.Disconnect(); }
        }

        // A statement whose text has letters that take more than one byte is sent whole, run directly and
        // prepared, and its text comes back as it was written.
        [Fact]
        public void CommandSendsNonAsciiText()
        {
            var conn = Connect();
            var rs = new TMySQLRecordset();
            try
            {
                var cmd = new TMySQLCommand();
                cmd.SetConnection(conn);
                cmd.SetSQL("create or replace table mydac_n (s varchar(20))");
                cmd.Execute();
                cmd.SetSQL("insert into mydac_n values ('Grüße')");
                cmd.Execute();
                cmd.Prepare();
                cmd.Execute();
                rs.SetConnection(conn);
                rs.SetSQL("select s from mydac_n");
                rs.Open();
                System.IntPtr buf = System.IntPtr.Zero;
                rs.AllocRecBuf(ref buf);
                object text = null;
                for (int i = 0; i < 2; i++)
                {
                    rs.GetNextRecord(buf);
                    rs.GetFieldAsVariant(1, buf, ref text);
                    Assert.Equal("Grüße", text);
                }
                rs.FreeRecBuf(buf);
            }
            finally { rs.Close(); conn.Disconnect(); }
        }

        // The record set: a select over the session opens, its columns get MySQL field descriptions, and the
        // rows it fetches read back by field, NULL included.
        [Fact]
        public void RecordsetFetchesRows()
        {
            var conn = Connect();
            var rs = new TMySQLRecordset();
            try
            {
                rs.SetConnection(conn);
                rs.SetSQL("select 1 as n, 'ab' as s union all select 2, null");
                rs.Open();
                Assert.IsType<TMySQLFieldDesc>(rs.FieldByName("s"));
                System.IntPtr buf = System.IntPtr.Zero;
                rs.AllocRecBuf(ref buf);
                object n = null, text = null;
                rs.GetNextRecord(buf);
                rs.GetFieldAsVariant(1, buf, ref n);
                rs.GetFieldAsVariant(2, buf, ref text);
                Assert.Equal("1 ab", System.Convert.ToString(n) + " " + text);
                rs.GetNextRecord(buf);
                rs.GetFieldAsVariant(1, buf, ref n);
                Assert.Equal(2, System.Convert.ToInt32(n));
                Assert.True(rs.GetNull(2, buf));
                rs.FreeRecBuf(buf);
                Assert.Equal(2, rs.RecordCount);
            }
            finally { rs.Close(); conn.Disconnect(); }
        }

        // The pool: a connection handed back is handed out again for the same parameters, still logged in.
        [Fact]
        public void PoolHandsOutReturnedConnectionAgain()
        {
            var p = new TMyConnectionParameters { Direct = true, Protocol = TMyProtocol.mpSSL, Database = Env("MYSQL_DATABASE", "test"),
                Port = int.Parse(Env("MYSQL_PORT", "3306")), ConnectionTimeout = 15, Charset = "" };
            p.Server = Env("MYSQL_HOST", "127.0.0.1"); p.Username = Env("MYSQL_USER", "test"); p.Password = Env("MYSQL_PASSWORD", "test");
            var first = (TMySQLConnection)TMyConnectionPoolManager.GetConnection(p);
            Assert.NotEqual("", first.ServerVer);
            first.ReturnToPool();
            var second = TMyConnectionPoolManager.GetConnection(p);
            Assert.Same(first, second);
            second.Disconnect();
        }
    }
}
