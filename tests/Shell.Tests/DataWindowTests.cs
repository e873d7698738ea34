using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    public class DataWindowTests
    {
        /// <summary>
        /// View > Data Window brings up the data view (028's) in its tool window, with the shell's data toolbar and menu;
        /// the data view asks for the explorer's window, which opens on the current connection (not open yet; the
        /// MySQL module is handed out as ExplorerTests.Providers does).
        /// </summary>
        [Fact]
        public void DataWindowCommandShowsTheDataView()
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";User Id=test;Database=test;";
            IDataConnection connection = ServiceManager.Connections.AddConnection(support);
            try
            {
                ServiceManager.Commands.InvokeCommand("DataWindow", "Standard");
                Control view = ((IToolWindow)ServiceManager.DataView.Window).HostedControl;

                Assert.IsAssignableFrom<IDataView>(view);
                Assert.False(((IDataView)view).IsRefreshing);
                Assert.True(ServiceManager.CommandBars["DataMenu"].Controls.Count > 0);
            }
            finally
            {
                // The window is closed again, as the user would, so later tests find the data view as the shell starts it.
                ServiceManager.DataView.Window.Close();
                ServiceManager.Connections.RemoveConnection(connection);
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }
    }
}
