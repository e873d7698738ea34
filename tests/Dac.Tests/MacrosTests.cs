using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class MacrosTests
    {
        [Fact]
        public void Scan_finds_the_macros_of_a_statement_and_Expand_puts_their_values_in()
        {
            var macros = new TMacros(null);
            macros.Scan("select * from &tbl where id = 1");
            Assert.Equal(1, macros.Count);
            macros.MacroByName("tbl").Value = "emp";
            string sql = "select * from &tbl where id = 1";
            macros.Expand(ref sql);
            Assert.Equal("select * from emp where id = 1", sql);
        }
    }
}
