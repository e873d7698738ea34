using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL module's object documents in the shell, behind the module's trial check (the module is handed out as
    /// ExplorerTests.Providers does, and its object document factory registered as its start does after the check).
    /// </summary>
    public class ObjectDocumentTests : IDisposable
    {
        private readonly object shellProviders;
        private readonly IDataConnection connection;

        public ObjectDocumentTests()
        {
            Shell.Start();
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, MySqlProviderModule.Instance.Guid, ""));
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            support.ExecuteNonQuery("DROP TABLE IF EXISTS object_rows; CREATE TABLE object_rows (id INT, name VARCHAR(10))");
            connection = ServiceManager.Connections.AddConnection(support);
        }

        public void Dispose()
        {
            ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS object_rows");
            ServiceManager.Connections.RemoveConnection(connection);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        /// <summary>Edit Table on a table's node opens its object document on the table editor; a change made there
        /// and saved with the shell's Save command alters the table on the server.</summary>
        [Fact]
        public void EditTableSavesAChangeToTheServer()
        {
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode tables = Children(tree, null).Single(f => f.Text == "Tables");
            INode table = Children(tree, tables).Single(n => n.Text == "object_rows");
            ArrayList items = new ArrayList();
            table.GetContextMenuItems(items);
            items.Cast<MenuItem>().Single(item => item.Text == "Edit Table").PerformClick();

            IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
            DbObjectEditor editor = (DbObjectEditor)document.Views["Design"].Control;
            ((DbColumn)((DbTable)editor.LocalObject).Columns["name"]).Length = 40;
            editor.OnDbObjectChanged();
            Assert.True(document.Modified);
            ServiceManager.Documents.ActiveDocument = document;
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard"));

            Assert.False(document.Modified);
            IDbCommandWrapper length = connection.ConnectionSupport.CreateCommand("SELECT CHARACTER_MAXIMUM_LENGTH FROM " +
                "information_schema.columns WHERE table_schema = DATABASE() AND table_name = 'object_rows' AND column_name = 'name'");
            length.Connection = connection.ConnectionSupport.LockIDbConnection();
            try { Assert.Equal(40, Convert.ToInt32(length.ExecuteScalar())); }
            finally { connection.ConnectionSupport.UnlockIDbConnection(length.Connection); }
        }

        /// <summary>In the Database Explorer window the connection opens on its objects (its nested hierarchy), and
        /// New Table of the Tables folder's menu (as the tree builds it on a right click) opens a new table's document.</summary>
        [Fact]
        public void NewTableOfTheExplorersTablesFolderOpensANewTableDocument()
        {
            HierarchyControl explorer = (HierarchyControl)ServiceManager.Explorer.HierarchyWindow;
            Crownwood.DotNetMagic.Controls.Node tables = null;
            explorer.ExpandNode((INode)connection);
            for (DateTime end = DateTime.Now.AddSeconds(20); tables == null && DateTime.Now < end; Application.DoEvents())
                tables = explorer.Nodes.Cast<Crownwood.DotNetMagic.Controls.Node>().Single(n => n.Tag == connection).Nodes
                    .Cast<Crownwood.DotNetMagic.Controls.Node>().FirstOrDefault(n => n.Text == "Tables");
            INode folder = (INode)tables.Tag;
            folder.ParentHierarchy.GetContextMenuItems(folder).Cast<MenuItem>().Single(item => item.Text == "New Table").PerformClick();

            IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
            Assert.True(((DbObject)document.DbObject).IsNotCreated);
            Assert.True(document.Modified);
        }
    }
}
