using JallaRel.MyDac;
using Xunit;

namespace DelphiParts.Tests
{
    public class DacScriptTests
    {
        // A two-character delimiter set by DELIMITER arrives as two '/' lexemes; the statement list (rebuilt from the
        // statements' positions) keeps neither of them, as the executed text does.
        [Fact]
        public void StatementEndedByTwoCharacterDelimiterKeepsNoneOfIt()
        {
            var script = new TMyScript(null);
            script.SQL.Text = "DELIMITER //\nselect 1//\nselect 2//";
            var statements = script.Statements;
            Assert.Equal("select 1", statements[1].SQL.Trim());
            Assert.Equal("select 2", statements[2].SQL.Trim());
        }
    }
}
