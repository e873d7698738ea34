using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class SQLGeneratorTests
    {
        [Fact]
        public void The_updater_builds_a_DELETE_for_the_updating_table_with_a_positional_parameter_for_the_old_key_value()
        {
            var dataSet = new TCustomDADataSet(null);
            var generator = new TDASQLGenerator((TDADataSetService)dataSet.DataSetService) { DesignMode = true };
            var tables = new TCRTablesInfo(TCRTableInfo.TCRTableInfoClass.Instance);
            tables.BeginUpdate();
            TCRTableInfo emp = tables.Add();
            emp.TableName = "emp";
            tables.EndUpdate();
            var id = new TCRFieldDesc { Name = "id", ActualName = "id", TableInfo = emp };
            var keys = new TKeyAndDataFields { KeyFieldDescs = new[] { id } };
            var parameters = new TDAParams();

            string sql = generator.GenerateSQLforUpdTable(emp, keys, TStatementType.stDelete, false, parameters);

            Assert.Equal("DELETE FROM emp\r\nWHERE\r\n  id = ?", sql.Trim());
            Assert.Equal("Old_id", parameters[0].Name);
        }
    }
}
