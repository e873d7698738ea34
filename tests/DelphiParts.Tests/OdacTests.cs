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
    }
}
