using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Shell.Tests
{
    public class DataWindowTests
    {
        /// <summary>
        /// View > Data Window brings up the data view (028's) in its tool window, with the shell's data toolbar and menu.
        /// </summary>
        [Fact]
        public void DataWindowCommandShowsTheDataView()
        {
            Shell.Start();
            ServiceManager.Commands.InvokeCommand("DataWindow", "Standard");
            Control view = ((IToolWindow)ServiceManager.DataView.Window).HostedControl;

            Assert.IsAssignableFrom<IDataView>(view);
            Assert.False(((IDataView)view).IsRefreshing);
            Assert.True(ServiceManager.CommandBars["DataMenu"].Controls.Count > 0);
        }
    }
}
