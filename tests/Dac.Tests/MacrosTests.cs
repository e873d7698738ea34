using Borland.Vcl;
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

        [Fact]
        public void AsString_of_a_blank_macro_value_is_empty()
        {
            var macros = new TMacros(null);
            macros.Scan("select * from &tbl");
            macros.MacroByName("tbl").Value = "  ";
            Assert.Equal("", macros.MacroByName("tbl").AsString);
        }

        [Fact]
        public void MacroByName_of_a_macro_the_data_set_lacks_raises_a_message_that_names_it()
        {
            var dataSet = new TCustomDADataSet(null);

            var error = Assert.Throws<EDatabaseError>(() => dataSet.Macros.MacroByName("nope"));

            Assert.Equal("Macro 'nope' not found", error.Message);
        }
    }
}
