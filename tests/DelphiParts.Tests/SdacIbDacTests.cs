using System.Collections.Generic;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Units;
using Xunit;

namespace DelphiParts.Tests
{
    public class SdacIbDacTests
    {
        static List<string> Lexems(JallaRel.Dac.TParser parser, List<int> codes)
        {
            var list = new List<string>();
            string lexem;
            int code;
            while ((code = parser.GetNext(out lexem)) != CRParser.lcEnd)
            {
                list.Add(lexem);
                codes.Add(code);
            }
            return list;
        }

        // The InterBase parser reads names with '$' and '#' as one identifier, keywords by their own codes,
        // double quotes as a quoted identifier, and only /* */ as a comment ("--" is two symbols).
        [Fact]
        public void InterBaseParserSplitsStatement()
        {
            var codes = new List<int>();
            var lexems = Lexems(new TIBCParser("select rdb$db_key, \"a b\" from t#1 /* c */ where x = 'it''s' -- n"), codes);
            Assert.Equal(new[] { "SELECT", "RDB$DB_KEY", ",", "\"a b\"", "FROM", "T#1", "WHERE", "X", "=", "it's", "-", "-", "N" }, lexems);
            Assert.Equal(IBCParser.lxSELECT, codes[0]);
            Assert.Equal(CRParser.lcIdent, codes[1]);
            Assert.Equal(IBCParser.lxWHERE, codes[6]);
            Assert.Equal(CRParser.lcString, codes[9]);
        }

        // A query adds a condition to its SQL before the ORDER BY clause, with the InterBase parser.
        [Fact]
        public void InterBaseQueryAddsWhereBeforeOrderBy()
        {
            var query = new TIBCQuery(null);
            Assert.Equal("SELECT * FROM T \r\nWHERE B = :B ORDER BY A", query.SQLAddWhere("SELECT * FROM T ORDER BY A", "B = :B"));
        }

        // A query with no connection yet takes SQL through its record set's command and finds the macro in it.
        [Fact]
        public void InterBaseQueryWithoutConnectionScansMacro()
        {
            var query = new TIBCQuery(null);
            query.SQL.Text = "select * from t where &cond";
            Assert.Equal(1, query.Macros.Count);
            Assert.Equal("cond", query.Macros[0].Name);
        }

        // A query takes its parameters from the ':name' marks of its SQL, as InterBase params.
        [Fact]
        public void InterBaseQueryTakesParametersFromItsSQL()
        {
            var query = new TIBCQuery(null);
            query.SQL.Text = "select * from t where a = :p and b = :q";
            Assert.Equal(2, query.Params.Count);
            Assert.Equal("P", query.Params[0].Name);
            Assert.Equal("Q", query.Params[1].Name);
            Assert.IsType<TIBCParam>(query.Params[1]);
        }

        // A parameter's binary blob data is kept byte for byte, every byte value from 0 to 255.
        [Fact]
        public void InterBaseParamKeepsBinaryBlobData()
        {
            var query = new TIBCQuery(null);
            query.SQL.Text = "insert into t values (:b)";
            var param = (TIBCParam)query.Params[0];
            byte[] data = new byte[256];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)i;
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
            try { param.SetBlobData(handle.AddrOfPinnedObject(), data.Length); }
            finally { handle.Free(); }
            var blob = param.AsBlobRef;
            byte[] read = new byte[blob.Size];
            handle = System.Runtime.InteropServices.GCHandle.Alloc(read, System.Runtime.InteropServices.GCHandleType.Pinned);
            try { blob.Read(0, (uint)read.Length, handle.AddrOfPinnedObject()); }
            finally { handle.Free(); }
            Assert.Equal(data, read);
        }

        // A native parameter gives back the text it was set to, ANSI and wide.
        [Fact]
        public void InterBaseParamDescGivesBackItsText()
        {
            var p = new TIBCParamDesc();
            p.SetDataType(MemData.dtString);
            p.SetSize(10);
            p.SetAsString("hello");
            Assert.Equal("hello", p.GetAsString());
            var w = new TIBCParamDesc();
            w.SetDataType(MemData.dtWideString);
            w.SetSize(20);
            w.SetAsWideString("hello");
            Assert.Equal("hello", w.GetAsWideString());
        }

        // A scaled integer read from the server (NUMERIC) keeps its sign when it has no more digits than its scale.
        [Fact]
        public void InterBaseScaledNegativeValueBecomesBcd()
        {
            Assert.Equal("-0.05", Borland.Vcl.Units.FMTBcd.BcdToStr(IBCClasses.DBDecimalToBcd(-5, 2)).Replace(',', '.'));
            Assert.Equal("-1.23", Borland.Vcl.Units.FMTBcd.BcdToStr(IBCClasses.DBDecimalToBcd(-123, 2)).Replace(',', '.'));
        }

        // A script is split into its statements with the InterBase parser.
        [Fact]
        public void InterBaseScriptSplitsIntoStatements()
        {
            var script = new TIBCScript(null);
            script.SQL.Text = "create table t (a int);\ninsert into t values (:x);\n";
            var statements = script.Statements;
            Assert.Equal(2, statements.Count);
            Assert.Equal("create table t (a int)", statements[0].SQL.Trim());
            Assert.Equal("insert into t values (:x)", statements[1].SQL.Trim());
        }
    }
}
