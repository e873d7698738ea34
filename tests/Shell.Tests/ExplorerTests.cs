using System;
using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    public class ExplorerTests
    {
        /// <summary>
        /// The provider list as the shell gives it, except that the MySQL module is handed out as it stands:
        /// loading it through the shell ends at its trial check.
        /// </summary>
        internal class Providers : ArrayList, IDatabaseProviderService, IDatabaseProvider
        {
            public IDatabaseProvider this[object index] { get { return this; } }
            public Guid Guid { get { return MySqlProviderModule.Instance.Guid; } }
            public Guid ModuleId { get { return Guid; } }
            public string DisplayName { get { return "MySQL"; } }
            public object CreateObject(string objectType)
            {
                return objectType == "Factory" ? MySqlProviderModule.Instance : MySqlProviderModule.Instance.CreateObject(objectType);
            }
        }

        internal static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>The children of a node as the explorer gets them: loaded in the background, handed over on the UI thread.</summary>
        internal static INode[] Children(IHierarchy tree, INode node)
        {
            IList children = null;
            for (DateTime end = DateTime.Now.AddSeconds(20); children == null && DateTime.Now < end; )
            {
                // The explorer's window may be loading another node of the tree ("Hierarchy is busy").
                try { children = tree.GetChildren(node); }
                catch (InvalidOperationException) { }
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.NotNull(children);
            return children.Cast<INode>().ToArray();
        }

        /// <summary>
        /// A MariaDB connection added to the shell's connections: its explorer tree (the module's hierarchy and
        /// node factory) shows the database's folders, and the Tables folder the table made for the test.
        /// </summary>
        [Fact]
        public void ExplorerShowsTheTablesOfAMariaDbConnection()
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            IDataConnection connection = null;
            try
            {
                IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
                support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                    Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
                support.ExecuteNonQuery("DROP TABLE IF EXISTS explorer_listed; CREATE TABLE explorer_listed (id INT)");
                support.ExecuteNonQuery("DROP PROCEDURE IF EXISTS explorer_proc; CREATE PROCEDURE explorer_proc() SELECT 1");
                connection = ServiceManager.Connections.AddConnection(support);

                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode[] folders = Children(tree, null);
                // A routine's stored text is decoded as the connection's Unicode option says.
                Assert.Contains("explorer_proc", Children(tree, folders.Single(f => f.Text == "Procedures")).Select(n => n.Text));
                INode table = Children(tree, folders.Single(f => f.Text == "Tables")).Single(n => n.Text == "explorer_listed");
                Assert.Equal("MySqlTableNode", table.GetType().Name);

                // A connection that a worker opens (a SQL run, the debugger) reports its change on the shell's thread.
                int handlerThread = 0;
                NodeEventHandler changed = delegate { handlerThread = System.Threading.Thread.CurrentThread.ManagedThreadId; };
                connection.ConnectionSupport.Close();
                ServiceManager.Connections.NodeChanged += changed;
                System.Threading.Tasks.Task.Run(() => connection.ConnectionSupport.Open()).Wait();
                for (DateTime end = DateTime.Now.AddSeconds(5); handlerThread == 0 && DateTime.Now < end; )
                    System.Windows.Forms.Application.DoEvents();
                ServiceManager.Connections.NodeChanged -= changed;
                Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, handlerThread);
            }
            finally
            {
                if (connection != null)
                {
                    connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS explorer_listed; DROP PROCEDURE IF EXISTS explorer_proc");
                    ServiceManager.Connections.RemoveConnection(connection);
                }
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }

        /// <summary>A table renamed to a name that sorts after its siblings moves behind them in the Tables folder.</summary>
        [Fact]
        public void ARenamedTableKeepsTheTablesSorted()
        {
            Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            IDataConnection connection = null;
            try
            {
                IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
                support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                    Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
                support.ExecuteNonQuery("DROP TABLE IF EXISTS rename_a, rename_b, rename_c, rename_d; " +
                    "CREATE TABLE rename_a (id INT); CREATE TABLE rename_b (id INT); CREATE TABLE rename_c (id INT)");
                connection = ServiceManager.Connections.AddConnection(support);

                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode tables = Children(tree, null).Single(f => f.Text == "Tables");
                INode table = Children(tree, tables).Single(n => n.Text == "rename_a");
                ((JallaRel.DbTools.DbObjects.DbObject)table.NodeObject).Rename("rename_d");

                string[] names = Children(tree, tables).Select(n => n.Text).Where(n => n.StartsWith("rename_")).ToArray();
                Assert.Equal(new[] { "rename_b", "rename_c", "rename_d" }, names);
            }
            finally
            {
                if (connection != null)
                {
                    connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS rename_a, rename_b, rename_c, rename_d");
                    ServiceManager.Connections.RemoveConnection(connection);
                }
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            }
        }
    }
}
