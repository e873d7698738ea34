using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class ScriptTests
    {
        // A client family's script gives the parser of its SQL dialect; the generic parser stands in for one.
        class DialectScript : TDAScript
        {
            public DialectScript() : base(null) { }
            protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass() => TParser.ParserClass2.Instance;
        }

        [Fact]
        public void A_script_is_split_into_its_statements_at_the_delimiter_and_quoted_delimiters_stay_inside()
        {
            var script = new DialectScript();
            script.SQL.Text = "insert into t values ('a;b');\r\nupdate t set x = 1;\r\ndelete from t";
            TDAStatements statements = script.Statements;
            Assert.Equal(3, statements.Count);
            Assert.Equal("insert into t values ('a;b')", statements[0].SQL.Trim());
            Assert.Equal("update t set x = 1", statements[1].SQL.Trim());
            Assert.Equal("delete from t", statements[2].SQL.Trim());
        }
    }
}
