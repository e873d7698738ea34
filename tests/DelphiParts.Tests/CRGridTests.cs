using JallaRel.Vcl;
using Xunit;

namespace DelphiParts.Tests
{
    public class CRGridTests
    {
        [Fact]
        public void Grid_makes_its_own_columns_and_shares_the_width_among_them_as_they_join()
        {
            var grid = new TCRDBGrid(null);
            var columns = (TCRDBGridColumns)grid.Columns;
            columns.Add().Width = 128;
            columns.Add();
            columns.Add();

            Assert.IsType<TCRColumnTitle>(columns[0].Title);
            Assert.Equal(0.5, columns[0].TableSpacePercent, 3);
            Assert.Equal(0.25, columns[2].TableSpacePercent, 3);
        }
    }
}
