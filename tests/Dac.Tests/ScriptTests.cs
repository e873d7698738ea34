using JallaRel.Dac;
using JallaRel.IbDac;
using Xunit;

namespace Dac.Tests
{
    public class ScriptTests
    {
        // IbDac's script (its InterBase parser): a delimiter inside a quoted string stays in its statement.
        [Fact]
        public void A_script_is_split_into_its_statements_at_the_delimiter_and_quoted_delimiters_stay_inside()
        {
            var script = new TIBCScript(null);
            script.SQL.Text = "insert into t values ('a;b');\r\ndelete from t";
            TDAStatements statements = script.Statements;
            Assert.Equal(2, statements.Count);
            Assert.Equal("insert into t values ('a;b')", statements[0].SQL.Trim());
            Assert.Equal("delete from t", statements[1].SQL.Trim());
        }
    }
}
