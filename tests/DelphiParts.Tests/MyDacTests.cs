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
    }
}
