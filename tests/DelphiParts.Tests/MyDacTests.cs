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
    }
}
