using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The Oracle options page: it shows the provider stored in the "OracleOptions" group and stores the one chosen.
    public class OptionsTests
    {
        [Fact]
        public void ProviderPageStoresTheChosenProviderInTheOracleOptions()
        {
            var group = new OracleOptionGroup(Guid.Empty, "OracleOptions", "Oracle");
            var options = new Mock<IOptionService>();
            options.Setup(o => o.GetOptionGroup("OracleOptions")).Returns(group);
            ServiceManager.RemoveService(typeof(IOptionService));
            ServiceManager.AddService(typeof(IOptionService), options.Object);

            using (var page = new OracleProviderOptionsPage())
            {
                page.LoadToControls();
                var providers = (ComboBox)page.Controls.Find("cbCurrentProvider", false)[0];
                Assert.Equal(OracleOptionGroup.OraDirect, providers.SelectedItem);

                providers.SelectedItem = OracleOptionGroup.OracleDataProvider;
                page.ApplyChanges();
            }

            Assert.Equal(OracleOptionGroup.OracleDataProvider, group.CurrentProvider);
        }
    }
}
