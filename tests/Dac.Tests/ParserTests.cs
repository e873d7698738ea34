using JallaRel.Dac;
using JallaRel.Dac.Units;
using Xunit;

namespace Dac.Tests
{
    public class ParserTests
    {
        [Fact]
        public void Parser_splits_sql_into_keywords_identifiers_strings_and_symbols_and_finds_the_parameters()
        {
            const string sql = "SELECT name FROM emp -- all\r\nWHERE id = :id AND note = 'it''s'";
            var p = new TParser(sql) { QuotedString = false };
            Assert.Equal(p.LexemCodeSelect(), p.GetNext(out string s));
            Assert.Equal("SELECT", s);
            Assert.Equal(CRParser.lcIdent, p.GetNext(out s));
            Assert.Equal("NAME", s);
            Assert.Equal(p.LexemCodeWhere(), p.ToLexem(p.LexemCodeWhere()));
            Assert.Equal(1, p.CurrLine());

            Assert.True(p.ToLexem(":"));
            Assert.Equal(CRParser.lcIdent, p.GetNext(out s));
            Assert.Equal("ID", s);
            Assert.Equal(sql.IndexOf(":id") + 1, p.PrevPos());
            Assert.False(p.ToLexem(":"));

            p.ToBegin();
            int code;
            do code = p.GetNext(out s); while (code != CRParser.lcString && code != 0);
            Assert.Equal("it's", s);
        }
    }
}
