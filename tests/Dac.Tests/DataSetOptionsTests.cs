using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class DataSetOptionsTests
    {
        class CountingDataSet : TCustomDADataSet
        {
            public int Assembled;
            public CountingDataSet() : base(null) { }
            protected override void AssembleSQL() => Assembled++;
        }

        // Local master-detail drops the master-detail condition from the query; switching it off again rebuilds the SQL.
        [Fact]
        public void Switching_local_master_detail_off_rebuilds_the_SQL()
        {
            var dataSet = new CountingDataSet();
            dataSet.Options.LocalMasterDetail = true;
            dataSet.Assembled = 0;
            dataSet.Options.LocalMasterDetail = false;
            Assert.Equal(1, dataSet.Assembled);
        }
    }
}
