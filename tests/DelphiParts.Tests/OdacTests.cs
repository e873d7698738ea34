using System;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;
using Xunit;

namespace DelphiParts.Tests
{
    public class OdacTests
    {
        // The Oracle parser reads a stored-code header as the session does when it looks up compilation errors:
        // keywords by the OraParser codes, names with '$' as one identifier.
        [Fact]
        public void ParserReadsStoredCodeHeader()
        {
            var p = new TOraParser("create or replace package body pkg$1 as");
            Assert.Equal(OraParser.lxCREATE, p.GetNext(out _));
            Assert.Equal(OraParser.lxOR, p.GetNext(out _));
            Assert.Equal(OraParser.lxREPLACE, p.GetNext(out _));
            Assert.Equal(OraParser.lxPACKAGE, p.GetNext(out _));
            Assert.Equal(OraParser.lxBODY, p.GetNext(out _));
            Assert.Equal(TOraParser.ltIDENT, p.GetNext(out string name));
            Assert.Equal("PKG$1", name);
            Assert.Equal(TOraParser.ltAS, p.GetNext(out _));
        }

        // A query takes its parameters from the SQL (names as Oracle keeps them), none from inside a string literal.
        [Fact]
        public void QueryParsesParameters()
        {
            var q = new TOraQuery(null);
            q.SQL.Text = "select * from emp where deptno = :dept and ename <> ':x' and mgr = :dept";
            Assert.NotEqual(0, q.Params.Count);
            for (int i = 0; i < q.Params.Count; i++)
                Assert.Equal("DEPT", q.Params[i].Name);
        }

        // A macro's value stands in for &name in the SQL that is run.
        [Fact]
        public void QueryExpandsMacros()
        {
            var q = new TOraQuery(null);
            q.SQL.Text = "select * from &tbl";
            q.get_Macros().MacroByName("tbl").Value = "emp";
            Assert.Equal("select * from emp", q.FinalSQL.Trim());
        }

        // A table (a smart query) builds its SELECT from TableName and OrderFields when its key is given.
        [Fact]
        public void TableGeneratesItsSelect()
        {
            var t = new TOraTable(null);
            t.TableName = "emp";
            t.KeyFields = "EMPNO";
            t.OrderFields = "ename;job";
            t.PrepareSQL();
            Assert.Equal("SELECT T.*\r\nFROM EMP T\r\nORDER BY ename,job", t.SQL.Text.Trim());
        }

        // With QuoteNames a table's unquoted name is folded to upper case before it is quoted, as the server folds it.
        [Fact]
        public void TableQuotesItsFoldedName()
        {
            var t = new TOraTable(null);
            t.Options.QuoteNames = true;
            t.TableName = "emp";
            t.KeyFields = "EMPNO";
            t.PrepareSQL();
            Assert.Contains("FROM \"EMP\"", t.SQL.Text);
        }

        // A script splits at ';', except in a PL/SQL unit, which runs to the '/' on its own line.
        [Fact]
        public void ScriptKeepsPlSqlBlocksWhole()
        {
            var s = new TOraScript(null);
            s.SQL.Text = "insert into t values (1);\ncreate or replace procedure p as\nbegin\n  null;\nend;\n/\nselect 1 from dual;";
            var st = s.Statements;
            Assert.Equal(3, st.Count);
            Assert.Equal("create or replace procedure p as\r\nbegin\r\n  null;\r\nend;", st[1].SQL.Trim());
        }

        // The session takes its login and options, and connecting stops at loading the OCI client (none here).
        [Fact]
        public void SessionConnectStopsAtClientLoad()
        {
            var s = new TOraSession(null);
            s.Username = "scott";
            s.Password = "tiger";
            s.Server = "127.0.0.1:1521/xe";
            s.LoginPrompt = false;
            var e = Assert.ThrowsAny<Exception>(() => s.Connect());
            Assert.Contains("OCI client library", e.Message);
            Assert.False(s.Connected);
        }

        // Removing a session from a transaction drops that session's branch qualifier; the others keep theirs.
        [Fact]
        public void RemovedSessionTakesItsBranchQualifierAlong()
        {
            var t = new TOraTransaction(null);
            var Sessions = new[] { new TOraSession(null), new TOraSession(null), new TOraSession(null) };
            for (int i = 0; i < Sessions.Length; i++)
                t.AddSession(Sessions[i], new byte[] { (byte)(i + 1) });
            t.RemoveSession(Sessions[0]);
            Assert.Equal(new byte[] { 2 }, t.get_BranchQualifiers(0));
            Assert.Equal(new byte[] { 3 }, t.get_BranchQualifiers(1));
        }

        // A described column takes the type it is fetched as: NUMBER without decimals an integer of 4 or 8 bytes by its
        // digits, other numbers (also NUMBER with no precision) a double keeping their scale, TIMESTAMP a date, CHAR fixed text.
        [Fact]
        public void DescribedColumnTakesItsFieldType()
        {
            TOCIFieldDesc Column(int Type, int Size, int Precision, int Scale) { var f = new TOCIFieldDesc(); f.SetOCIType(Type, Size, Precision, Scale); return f; }
            Assert.Equal(MemData.dtInteger, Column(2, 22, 9, 0).DataType);
            Assert.Equal(MemData.dtLargeint, Column(2, 22, 10, 0).DataType);
            var Money = Column(2, 22, 12, 2);
            Assert.Equal(MemData.dtFloat, Money.DataType);
            Assert.Equal(2, Money.Scale);
            Assert.Equal(MemData.dtFloat, Column(2, 22, 0, -127).DataType);
            Assert.Equal(MemData.dtDateTime, Column(180, 11, 0, 6).DataType);
            var Code = Column(96, 3, 0, 0);
            Assert.Equal(MemData.dtString, Code.DataType);
            Assert.True(Code.Fixed);
            Assert.Equal(4, Code.Size);
        }
    }
}
