using System;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>The texts that 009's and 028's windows read through ServicesRes.</summary>
    public class WindowTextsTests
    {
        /// <summary>The error list service's window builds its table with the column names ServicesRes gives.</summary>
        [Fact]
        public void ErrorListWindowOpensWithItsNamedColumns()
        {
            DataViewTests.StartServices();
            ServiceManager.RemoveService(typeof(IImageRepository));
            ServiceManager.AddService(typeof(IImageRepository), new Mock<IImageRepository>().Object);
            ControlCreatorCallback create = null;
            Mock.Get(ServiceManager.Windows).Setup(w => w.CreateToolWindow(It.IsAny<ControlCreatorCallback>(), It.IsAny<string>(),
                It.IsAny<Image>(), It.IsAny<string>())).Callback((ControlCreatorCallback c, string s, Image i, string id) => create = c);
            GlobalsService globals = new GlobalsService();
            string productKey = @"Software\HostsTests\" + Guid.NewGuid().ToString("N") + @"\";
            globals[ConfigRes.ProductKey] = productKey;
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), globals);
            ServiceManager.RemoveService(typeof(IErrorListService));
            ServiceManager.AddService(typeof(IErrorListService), new ErrorListService());

            using (var window = create())
            {
                DataTable errors = (DataTable)((GridControl)window.Controls.Find("gridControl", true)[0]).DataSource;
                Assert.Equal(new[] { "Category", "Description", "Location", "Line", "Column", "Error" },
                    errors.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            }
            Registry.CurrentUser.DeleteSubKeyTree(productKey.TrimEnd('\\'), false);
        }
    }
}
