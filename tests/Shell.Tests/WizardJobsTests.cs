using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.TableMaintenance;
using JallaRel.DbTools.Wizards.Ddl;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The MySQL provider's wizards, driven page by page as the wizard form does, against the MariaDB test server.</summary>
    public class WizardJobsTests
    {
        /// <summary>Runs a job on a MariaDB connection added to the shell, with the provider module handed out as ExplorerTests does.</summary>
        internal static void WithConnection(string setUp, string cleanUp, Action<IDataConnection> job)
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            IDataConnection connection = null;
            try
            {
                IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
                support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + ExplorerTests.Env("MYSQL_PORT", "3306") +
                    ";User Id=" + ExplorerTests.Env("MYSQL_USER", "test") + ";Password=" + ExplorerTests.Env("MYSQL_PASSWORD", "test") +
                    ";Database=" + ExplorerTests.Env("MYSQL_DATABASE", "test") + ";";
                support.ExecuteNonQuery(setUp);
                connection = ServiceManager.Connections.AddConnection(support);
                job(connection);
            }
            finally
            {
                if (connection != null)
                {
                    connection.ConnectionSupport.ExecuteNonQuery(cleanUp);
                    ServiceManager.Connections.RemoveConnection(connection);
                }
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }

        /// <summary>Waits, pumping the UI thread, until the page lets the wizard go on (its tree loads in the background).</summary>
        private static void WaitFor(IWizardPage page)
        {
            for (DateTime end = DateTime.Now.AddSeconds(20); !page.CanContinue && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
            Assert.True(page.CanContinue);
        }

        internal static INode Node(IDataConnection connection, string folder, string name)
        {
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode[] folders = ExplorerTests.Children(tree, null);
            return ExplorerTests.Children(tree, folders.Single(f => f.Text == folder)).Single(n => n.Text == name);
        }

        /// <summary>
        /// Maintenance of a table chosen in the explorer: the tables page ticks it, Check with the extended mode runs
        /// CHECK TABLE on it and the server's verdict reaches the output window (its General pane, the shell's
        /// output service with the panes the installer's part registers from OutputPanes.txt).
        /// </summary>
        [Fact]
        public void MaintenanceChecksTheChosenTable()
        {
            WithConnection("DROP TABLE IF EXISTS maint_t; CREATE TABLE maint_t (id INT PRIMARY KEY); INSERT INTO maint_t VALUES (1)",
                "DROP TABLE IF EXISTS maint_t", connection =>
            {
                using (TableMaintenanceWizard wizard = new TableMaintenanceWizard(Node(connection, "Tables", "maint_t"), connection.ConnectionSupport))
                {
                    IWizardPage tables = wizard.GetNextPage(null);
                    WaitFor(tables);
                    tables.SaveState(wizard);
                    Assert.Equal("maint_t", ((INode)Assert.Single(wizard.Nodes)).Text);
                    wizard.Operation = MaintenanceOperation.Check;
                    wizard.CheckMode = CheckMode.Extended;
                    wizard.Execute();
                }
                // View output shows the window on the General pane, which ends with the verdict.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Output", "Standard"));
                Assert.True(ServiceManager.Output.Window.Visible);
                Assert.Equal("General", ServiceManager.Output.ActivePane);
                Assert.EndsWith("maint_t\tcheck\tstatus\tOK" + Environment.NewLine,
                    ((IToolWindow)ServiceManager.Output.Window).HostedControl.Controls.OfType<TextBox>().Single().Text);
            });
        }
            /// <summary>
        /// The DDL wizard's generator (the object the wizard runs when it finishes), on a table chosen in the explorer:
        /// its script, run after the table is dropped, makes the table again with its columns and key.
        /// </summary>
        [Fact]
        public void DdlScriptRecreatesTheTable()
        {
            WithConnection("DROP TABLE IF EXISTS ddl_t; CREATE TABLE ddl_t (id INT PRIMARY KEY, name VARCHAR(20))",
                "DROP TABLE IF EXISTS ddl_t", connection =>
            {
                IDataConnectionSupport support = connection.ConnectionSupport;
                IDbObject table = (IDbObject)Node(connection, "Tables", "ddl_t").NodeObject;
                MySqlDdlGenerator generator = new MySqlDdlGenerator();
                generator.ConnectionSupport = support;
                generator.AnalyseDependencies = true;
                generator.AddObjectInfo(table.Owner, table.ObjectType, new[] { table });
                generator.SchemaType = support.SchemaType;
                string script = generator.GenerateDDL().Script;
                // The script comes formatted: the module's formatter puts the server's lower-case type names in upper case.
                Assert.Contains("VARCHAR(20)", script);
                support.ExecuteNonQuery("DROP TABLE ddl_t");
                support.ExecuteNonQuery(script);
                using (System.Data.IDataReader reader = QueryHelper.ExecuteReader(support, "SHOW CREATE TABLE ddl_t"))
                {
                    Assert.True(reader.Read());
                    Assert.Matches("`name` varchar\\(20\\)[^,]*,\\s*PRIMARY KEY \\(`id`\\)", reader.GetString(1));
                }
            });
        }
    }
}
