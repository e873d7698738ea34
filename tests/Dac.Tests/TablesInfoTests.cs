using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class TablesInfoTests
    {
        [Fact]
        public void Tables_info_finds_a_query_table_by_name_or_alias_after_normalizing_quoted_names()
        {
            var tables = new TCRTablesInfo(TCRTableInfo.TCRTableInfoClass.Instance);
            tables.BeginUpdate();
            TCRTableInfo dept = tables.Add();
            dept.TableName = "\"dept\"";
            dept.TableAlias = "d";
            TCRTableInfo emp = tables.Add();
            emp.TableName = "emp";
            emp.TableAlias = "e";
            tables.EndUpdate();
            tables.Normalize();

            Assert.Same(dept, tables.FindByName("dept"));
            Assert.Equal(1, tables.IndexByAlias("E"));
            Assert.Null(tables.FindByName("salgrade"));
            tables.Free();
        }

        [Fact]
        public void NormalizeName_quotes_each_part_of_a_dotted_name_with_the_quote_characters_given()
        {
            Assert.Equal("dbo.[my table]", TCRTableInfo.TCRTableInfoClass.Instance.NormalizeName("dbo.my table", '[', ']'));
        }
    }
}
