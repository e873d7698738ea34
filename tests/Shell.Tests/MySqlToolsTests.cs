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
    public class MySqlToolsTests
    {
        private static IDataConnectionSupport Connect()
        {
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + ExplorerTests.Env("MYSQL_PORT", "3306") +
                ";User Id=" + ExplorerTests.Env("MYSQL_USER", "test") + ";Password=" + ExplorerTests.Env("MYSQL_PASSWORD", "test") +
                ";Database=" + ExplorerTests.Env("MYSQL_DATABASE", "test") + ";";
            support.Open();
            return support;
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        /// <summary>
        /// The module's server health window lists the server's global variables in their categories, the ones it
        /// may set marked editable.
        /// </summary>
        [Fact]
        public void ServerHealthListsTheGlobalVariables()
        {
            Shell.Start();
            IDataConnectionSupport support = Connect();
            Control health = null;
            ExceptionHandler shellHandler = ServiceManager.HandleExceptionDelegate;
            ServiceManager.HandleExceptionDelegate = (sender, e) => { throw new Exception("Shown to the user", e); };
            try
            {
                health = (Control)MySqlProviderModule.Instance.CreateToolWindowControl("{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}");
                health.CreateControl();
                ((IConnectable)health).ConnectionSupport = support;

                DataTable variables = (DataTable)All(health).OfType<CustomGridControl>().Single().DataSource;
                DataRow row = variables.Select("Variable_Name = 'max_connections'").Single();
                Assert.Equal("Network", row["Type"]);
                Assert.Equal(true, row["Editable"]);
            }
            finally
            {
                ServiceManager.HandleExceptionDelegate = shellHandler;
                if (health != null)
                    health.Dispose();
                support.Dispose();
            }
        }
    }
}
