using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class UpdateSQLTests
    {
        // An update object serves one dataset: linking it to another unlinks the first, from either side.
        [Fact]
        public void Update_object_moves_between_datasets()
        {
            var first = new TCustomDADataSet(null);
            var second = new TCustomDADataSet(null);
            var update = new TCustomDAUpdateSQL(null);
            first.UpdateObject = update;
            Assert.Same(first, update.DataSet);
            update.DataSet = second;
            Assert.Null(first.UpdateObject);
            Assert.Same(update, second.UpdateObject);
        }
    }
}
