using System;
using System.Linq;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using Xunit;

namespace DelphiParts.Tests
{
    /// <summary>
    /// The InterBase DAC's session layer beneath TIBCConnection's trial check, on the Firebird server of
    /// .ci/servers/firebird.sh, through IBCCall's binding of the client library (libfbclient).
    /// </summary>
    public class IbDacServerTests
    {
        static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;

        static TGDSConnection Connect(string password = null)
        {
            var conn = new TGDSConnection();
            conn.SetDatabase(Env("FB_HOST", "127.0.0.1") + "/" + Env("FB_PORT", "3050") + ":" + Env("FB_DATABASE", "test"));
            conn.SetUsername(Env("FB_USER", "test"));
            conn.SetPassword(password ?? Env("FB_PASSWORD", "test"));
            conn.Connect("");
            return conn;
        }

        /// <summary>Runs a job in a started transaction of a new session; what the job leaves open is rolled back.</summary>
        static void Session(Action<TGDSConnection, TGDSTransaction> job)
        {
            var conn = Connect();
            var tr = new TGDSTransaction();
            try
            {
                tr.AddConnection(conn);
                tr.StartTransaction();
                job(conn, tr);
            }
            finally
            {
                if (tr.GetInTransaction()) tr.Rollback();
                conn.Disconnect();
            }
        }

        /// <summary>Runs a statement in the transaction, its parameters in order (null: NULL).</summary>
        static void Exec(TGDSConnection conn, TGDSTransaction tr, string sql, params object[] values)
        {
            var cmd = new TGDSCommand();
            cmd.SetConnection(conn);
            cmd.SetTransaction(tr);
            cmd.SetSQL(sql);
            foreach (object v in values)
            {
                var p = cmd.AddParam();
                p.SetDataType(v is string ? MemData.dtString : v is int ? MemData.dtInteger : v is TIBCBlob ? MemData.dtBlob : v is TIBCArray ? MemData.dtArray : MemData.dtUnknown);
                if (v is string text) p.SetSize(text.Length);
                if (v is JallaRel.Dac.TSharedObject obj) p.SetObject(obj);
                else if (v == null) p.SetNull(true); else p.SetValue(v);
            }
            cmd.Execute();
            cmd.Free();
        }

        /// <summary>Reads the rows of a select, field by field (DBNull for NULL).</summary>
        static System.Collections.Generic.List<object[]> Select(TGDSConnection conn, TGDSTransaction tr, string sql)
        {
            var rs = new TGDSRecordSet();
            var rows = new System.Collections.Generic.List<object[]>();
            try
            {
                rs.SetConnection(conn);
                rs.SetTransaction(tr);
                rs.SetSQL(sql);
                rs.Open();
                IntPtr buf = IntPtr.Zero;
                rs.AllocRecBuf(ref buf);
                for (rs.GetNextRecord(buf); !rs.Eof; rs.GetNextRecord(buf))
                {
                    var row = new object[rs.Fields.Count];
                    for (int i = 0; i < row.Length; i++)
                    {
                        object v = null;
                        if (rs.GetNull((ushort)(i + 1), buf)) v = DBNull.Value; else rs.GetFieldAsVariant((ushort)(i + 1), buf, ref v);
                        row[i] = v;
                    }
                    rows.Add(row);
                }
                rs.FreeRecBuf(buf);
            }
            finally { rs.Free(); }
            return rows;
        }

        // TGDSConnection logs in and reads the server's facts (database dialect, server kind and version).
        [Fact]
        public void ConnectionLogsIn()
        {
            var conn = Connect();
            try
            {
                object dialect = null;
                conn.GetProp(56 /* prSQLDialect */, ref dialect);
                Assert.Equal(3, Convert.ToInt32(dialect));
                Assert.True(conn.IsFBServer());
                Assert.Equal(3, conn.GetMajorServerVersion());
            }
            finally { conn.Disconnect(); }
        }

        // A wrong password ends in EIBCError with the server's code (isc_login).
        [Fact]
        public void WrongPasswordEndsInServerError()
        {
            var e = Assert.Throws<EIBCError>(() => Connect("not-" + Env("FB_PASSWORD", "test")));
            Assert.Equal(335544472, e.ErrorNumber);
            Assert.Contains("password", e.Message);
        }

        // TGDSCommand runs DDL and an INSERT whose parameters are a string with a quote and non-ASCII letters (its size
        // counts characters, its bytes are more), an integer and NULL.
        [Fact]
        public void CommandRunsDdlAndInsertWithParameters()
        {
            Session((conn, tr) =>
            {
                Exec(conn, tr, "recreate table ibc_cmd (s varchar(20), n integer, z integer)");
                tr.Commit();
                tr.StartTransaction();
                Exec(conn, tr, "insert into ibc_cmd (s, n, z) values (?, ?, ?)", "it's Großglockner", 7, null);
                var rows = Select(conn, tr, "select s from ibc_cmd where n = 7 and z is null");
                Assert.Equal("it's Großglockner", rows[0][0]);
            });
        }

        // A prepared SELECT's plan comes back from the server through the command's prPlan, which the dataset's Plan reads.
        [Fact]
        public void PreparedSelectGivesItsPlan()
        {
            Session((conn, tr) =>
            {
                var cmd = new TGDSCommand();
                cmd.SetConnection(conn);
                cmd.SetTransaction(tr);
                cmd.SetSQL("select * from rdb$database");
                cmd.Prepare();
                object plan = null;
                cmd.GetProp(JallaRel.IbDac.Units.IBCClasses.prPlan, ref plan);
                cmd.Free();
                Assert.Equal("PLAN (RDB$DATABASE NATURAL)", plan);
            });
        }

        // TGDSRecordSet fetches the rows of a select back by field, NULL included.
        [Fact]
        public void RecordSetFetchesRowsByField()
        {
            Session((conn, tr) =>
            {
                var rows = Select(conn, tr, "select 'ab' as s, 1 as n from rdb$database union all select null, 2 from rdb$database");
                Assert.Equal(2, rows.Count);
                Assert.Equal("ab 1", rows[0][0] + " " + rows[0][1]);
                Assert.Equal(DBNull.Value, rows[1][0]);
                Assert.Equal(2, Convert.ToInt32(rows[1][1]));
            });
        }

        // A BLOB parameter (TIBCBlob) is written in segments before the INSERT, and the fetch reads it back whole.
        [Fact]
        public void BlobIsWrittenAndReadBack()
        {
            Session((conn, tr) =>
            {
                Exec(conn, tr, "recreate table ibc_blob (b blob sub_type 0)");
                tr.Commit();
                tr.StartTransaction();
                var text = new System.Text.StringBuilder();
                for (int i = 0; text.Length < 40000; i++) text.Append(i).Append(' ');
                var blob = new TIBCBlob(IntPtr.Zero, IntPtr.Zero);
                blob.AsString = text.ToString();
                Exec(conn, tr, "insert into ibc_blob values (?)", blob);
                var rows = Select(conn, tr, "select b from ibc_blob");
                var read = (string)rows[0][0];
                Assert.Equal(text.Length, read.Length);
                Assert.True(read == text.ToString(), "the blob read back differs from the one written");
            });
        }

        // An array column (TIBCArray): the array an INSERT's parameter wrote is read back by the fetch, item by item.
        [Fact]
        public void ArrayColumnIsRead()
        {
            Session((conn, tr) =>
            {
                Exec(conn, tr, "recreate table ibc_arr (a integer [1:3])");
                tr.Commit();
                tr.StartTransaction();
                var arr = new TIBCArray(conn.GetDatabaseHandle(), tr.GetTransactionHandle(), "IBC_ARR", "A");
                arr.Cached = true;
                arr.GetArrayInfo();
                for (int i = 1; i <= 3; i++)
                    arr.SetItemAsInteger(new[] { i }, i * 10);
                Exec(conn, tr, "insert into ibc_arr values (?)", arr);
                var items = (Array)Select(conn, tr, "select a from ibc_arr")[0][0];
                Assert.Equal("10 20 30", string.Join(" ", items.Cast<object>()));
            });
        }

        // A slice of an array column: read without the cache from a start above the low bound (the buffer holds
        // the slice alone), and read from the cached whole array where it is narrower than the array.
        [Fact]
        public void ArraySliceIsRead()
        {
            Session((conn, tr) =>
            {
                Exec(conn, tr, "recreate table ibc_arr2 (a integer [1:5], b integer [1:2, 1:3])");
                tr.Commit();
                tr.StartTransaction();
                var a = new TIBCArray(conn.GetDatabaseHandle(), tr.GetTransactionHandle(), "IBC_ARR2", "A");
                a.Cached = true;
                a.GetArrayInfo();
                for (int i = 1; i <= 5; i++)
                    a.SetItemAsInteger(new[] { i }, i * 10);
                var b = new TIBCArray(conn.GetDatabaseHandle(), tr.GetTransactionHandle(), "IBC_ARR2", "B");
                b.Cached = true;
                b.GetArrayInfo();
                for (int i = 1; i <= 2; i++)
                    for (int j = 1; j <= 3; j++)
                        b.SetItemAsInteger(new[] { i, j }, i * 10 + j);
                Exec(conn, tr, "insert into ibc_arr2 values (?, ?)", a, b);
                var u = new TIBCArray(conn.GetDatabaseHandle(), tr.GetTransactionHandle(), "IBC_ARR2", "A");
                u.GetArrayInfo();
                var rs = new TGDSRecordSet();
                try
                {
                    rs.SetConnection(conn);
                    rs.SetTransaction(tr);
                    rs.SetSQL("select a from ibc_arr2");
                    rs.Open();
                    IntPtr buf = IntPtr.Zero;
                    rs.AllocRecBuf(ref buf);
                    rs.GetNextRecord(buf);
                    // The field holds its array object; the stored array's id is taken from it.
                    var stored = (TIBCArray)System.Runtime.InteropServices.GCHandle.FromIntPtr(
                        System.Runtime.InteropServices.Marshal.ReadIntPtr(buf + rs.Fields[0].Offset)).Target;
                    u.ArrayID = stored.ArrayID;
                    rs.FreeRecBuf(buf);
                }
                finally { rs.Free(); }
                Assert.Equal("20 30 40", string.Join(" ", ((Array)u.GetItemsSlice(2, 4)).Cast<object>()));
                Assert.Equal("12 13 22 23", string.Join(" ", ((Array)b.GetItemsSlice(1, 2, 2, 3)).Cast<object>()));
            });
        }

        // A component connection logged in beneath its trial check, through its native connection.
        static TIBCConnection LoggedIn(out JallaRel.IbDac.TGDSConnection native)
        {
            var ibc = new TIBCConnection(null);
            ibc.Database = Env("FB_HOST", "127.0.0.1") + "/" + Env("FB_PORT", "3050") + ":" + Env("FB_DATABASE", "test");
            Assert.NotNull(ibc.DatabaseInfo);
            native = TIBCUtils.GetIConnection(TIBCUtils.MetaTIBCUtils.Instance, ibc);
            native.SetUsername(Env("FB_USER", "test"));
            native.SetPassword(Env("FB_PASSWORD", "test"));
            native.Connect("");
            return ibc;
        }

        // An event posted on the server reaches TIBCAlerter's event calls (isc_event_block, isc_que_events, the callback
        // and isc_event_counts) with its count; the component's connection is logged in beneath its trial check.
        [Fact]
        public void PostedEventReachesAlerter()
        {
            var ibc = LoggedIn(out var native);
            var alerter = new TIBCAlerter(null) { Connection = ibc };
            alerter.Events.Add("IBC_EVT");
            var fired = new System.Threading.ManualResetEventSlim();
            string name = null;
            alerter.OnEvent = (sender, eventName, count) => { name = eventName + " " + count; fired.Set(); };
            try
            {
                alerter.Active = true;
                // The first notification only gives the counts so far; an event posted before it is counted in them.
                for (int i = 0; i < 10 && !fired.IsSet; i++)
                {
                    Session((conn, tr) =>
                    {
                        Exec(conn, tr, "execute block as begin post_event 'IBC_EVT'; end");
                        tr.Commit();
                    });
                    fired.Wait(1000);
                }
                Assert.Equal("IBC_EVT 1", name);
            }
            finally
            {
                alerter.Active = false;
                native.Disconnect();
            }
        }

        // The pool: a connection handed back is handed out again for the same parameters, still logged in.
        [Fact]
        public void PoolHandsOutReturnedConnectionAgain()
        {
            var p = new TIBCConnectionParameters { Database = Env("FB_HOST", "127.0.0.1") + "/" + Env("FB_PORT", "3050") + ":" + Env("FB_DATABASE", "test"),
                Charset = "", SQLDialect = 3, Role = "" };
            p.Username = Env("FB_USER", "test"); p.Password = Env("FB_PASSWORD", "test");
            var first = (TGDSConnection)TIBCConnectionPoolManager.GetConnection(p);
            Assert.True(first.GetConnected());
            first.ReturnToPool();
            var second = TIBCConnectionPoolManager.GetConnection(p);
            Assert.Same(first, second);
            Assert.True(second.CheckIsValid());
            second.Disconnect();
        }

        // An insert of only the set fields, none being set (a closed query's fields all read null), takes the table's
        // default values, with DML refresh and without; the server runs the statement.
        [Fact]
        public void InsertWithNoSetFieldTakesDefaultValues()
        {
            var ibc = LoggedIn(out var native);
            try
            {
                Session((conn, tr) =>
                {
                    Exec(conn, tr, "recreate table ibc_def (n integer default 5)");
                    tr.Commit();
                    tr.StartTransaction();
                    foreach (bool refresh in new[] { true, false })
                    {
                        var query = new TIBCQuery(null) { Connection = ibc, DMLRefresh = refresh };
                        JallaRel.Dac.TCRTablesInfo tables = query.TablesInfo;
                        tables.BeginUpdate();
                        JallaRel.Dac.TCRTableInfo table = tables.Add();
                        table.TableName = "IBC_DEF";
                        tables.EndUpdate();
                        var n = new JallaRel.Dac.TCRFieldDesc { Name = "N", ActualName = "N", TableInfo = table, DataType = MemData.dtInteger };
                        string sql = new TIBCSQLGenerator(query).GenerateSQLforUpdTable(table, new JallaRel.Dac.TKeyAndDataFields { DataFieldDescs = new[] { n } },
                            JallaRel.Dac.TStatementType.stInsert, true, null);
                        Exec(conn, tr, sql);
                    }
                    Assert.Equal(new object[] { 5, 5 }, Select(conn, tr, "select n from ibc_def").Select(r => (object)Convert.ToInt32(r[0])));
                });
            }
            finally { native.Disconnect(); }
        }

        // A TGDSTransaction's rollback undoes the row it wrote; a commit keeps it.
        [Fact]
        public void TransactionRollbackUndoesCommitKeeps()
        {
            Session((conn, tr) =>
            {
                Exec(conn, tr, "recreate table ibc_tr (n integer)");
                tr.Commit();
                tr.StartTransaction();
                Exec(conn, tr, "insert into ibc_tr values (?)", 1);
                tr.Rollback();
                tr.StartTransaction();
                Exec(conn, tr, "insert into ibc_tr values (?)", 2);
                tr.Commit();
                tr.StartTransaction();
                var rows = Select(conn, tr, "select n from ibc_tr");
                Assert.Single(rows);
                Assert.Equal(2, Convert.ToInt32(rows[0][0]));
            });
        }
    }
}
