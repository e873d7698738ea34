using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Framework.Tests
{
    public class DevExpressPiecesTests
    {
        // A view's filter (part 011's ViewFilter) holds one entry per filtered column; the
        // variables and session views clear it through ActiveFilter.Clear().
        [Fact]
        public void ActiveFilterJoinsColumnFiltersAndClearDropsThem()
        {
            GridView view = new GridView();
            GridColumn name = view.Columns.AddField("Name");
            GridColumn value = view.Columns.AddField("Value");
            name.FilterInfo = new ColumnFilterInfo("[Name] = 'a'");
            value.FilterInfo = new ColumnFilterInfo("[Value] > 2");
            name.FilterInfo = new ColumnFilterInfo("[Name] = 'b'");

            Assert.Equal("[Name] = 'b' AND [Value] > 2", view.ActiveFilter.Expression);
            view.ActiveFilter.Clear();
            Assert.Equal(0, view.ActiveFilter.Count);
            Assert.Same(ColumnFilterInfo.Empty, name.FilterInfo);
        }
    }
}
