using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The MySQL module's server tool windows, on the test server, behind the module's trial check.</summary>
    public class MySqlToolsTests : IDisposable
    {
        private readonly object shellProviders;
        private readonly ExceptionHandler shellHandler;
        private readonly IDataConnectionSupport support;
        private Control window;

        public MySqlToolsTests()
        {
            Shell.Start();
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            // An error the window would show the user fails the test instead.
            shellHandler = ServiceManager.HandleExceptionDelegate;
            ServiceManager.HandleExceptionDelegate = (sender, e) => { throw new Exception("Shown to the user", e); };
            support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + ExplorerTests.Env("MYSQL_PORT", "3306") +
                ";User Id=" + ExplorerTests.Env("MYSQL_USER", "test") + ";Password=" + ExplorerTests.Env("MYSQL_PASSWORD", "test") +
                ";Database=" + ExplorerTests.Env("MYSQL_DATABASE", "test") + ";";
            support.Open();
        }

        public void Dispose()
        {
            if (window != null)
                window.Dispose();
            support.Dispose();
            ServiceManager.HandleExceptionDelegate = shellHandler;
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        /// <summary>The rows the module's tool window of that id shows once it is given the connection.</summary>
        private DataTable Rows(string windowId)
        {
            window = (Control)MySqlProviderModule.Instance.CreateToolWindowControl(windowId);
            window.CreateControl();
            ((IConnectable)window).ConnectOnActivate = true;
            ((IConnectable)window).ConnectionSupport = support;
            return (DataTable)All(window).OfType<CustomGridControl>().Single().DataSource;
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        /// <summary>
        /// The server health window lists the server's global variables in their categories, the ones it may set
        /// marked editable.
        /// </summary>
        [Fact]
        public void ServerHealthListsTheGlobalVariables()
        {
            DataRow row = Rows("{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}").Select("Variable_Name = 'max_connections'").Single();
            Assert.Equal("Network", row["Type"]);
            Assert.Equal(true, row["Editable"]);
        }

        /// <summary>
        /// The server health window opened on the current connection, closed, shows the variables once the
        /// connection is opened again with another login.
        /// </summary>
        [Fact]
        public void ServerHealthOnTheCurrentConnectionReloadsAtALogin()
        {
            support.Close();
            IDataConnection connection = ServiceManager.Connections.AddConnection(support);
            try
            {
                ServiceManager.Connections.GetType().GetMethod("SetCurrentConnection").Invoke(ServiceManager.Connections, new object[] { connection });
                window = (Control)MySqlProviderModule.Instance.CreateToolWindowControl("{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}");
                support.ConnectionString = support.ConnectionString.Replace("Database=" + ExplorerTests.Env("MYSQL_DATABASE", "test"), "Database=information_schema");
                support.Open();
                Assert.NotEqual(0, (All(window).OfType<CustomGridControl>().Single().DataSource as DataTable)?.Rows.Count ?? 0);
            }
            finally { ServiceManager.Connections.RemoveConnection(connection); }
        }

        /// <summary>The session manager lists the server's sessions with their statements: its own runs the list.</summary>
        [Fact]
        public void SessionManagerListsTheSessions()
        {
            DataTable sessions = Rows("{8C83D246-9831-48ea-8E08-4DEC47EB33F5}");
            Assert.Contains(sessions.Rows.Cast<DataRow>(), row => "SHOW FULL PROCESSLIST".Equals(row["Info"]));
        }

        /// <summary>
        /// Cancel stops the executor's running statement: the module's executor kills the query of its session from
        /// another one.
        /// </summary>
        [Fact]
        public void ExecutorCancelStopsTheRunningStatement()
        {
            IAsyncSqlOperation executor = (IAsyncSqlOperation)MySqlProviderModule.Instance.CreateObject("SqlExecutor");
            executor.ConnectionSupport = support;
            executor.Sql = "SELECT SLEEP(30)";
            System.Threading.Thread canceller = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000); executor.Cancel(); });
            DateTime start = DateTime.Now;
            canceller.Start();
            try { executor.Invoke(); }
            catch (Exception) { }
            TimeSpan ran = DateTime.Now - start;
            canceller.Join();
            Assert.InRange(ran, TimeSpan.FromSeconds(1.5), TimeSpan.FromSeconds(15));
        }
    }
}
