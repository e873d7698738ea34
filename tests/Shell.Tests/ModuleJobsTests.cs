using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL module's commands on a MariaDB connection of the shell, behind the module's trial check (the module is
    /// handed out as ExplorerTests.Providers does, its UI set up by the shell's load that stops at the check).
    /// </summary>
    public partial class ModuleJobsTests : IDisposable
    {
        private readonly object shellProviders, shellMessages;
        private readonly IDataConnection connection;
        private readonly ProjectWizardTests.Answers answers = new ProjectWizardTests.Answers();

        static ModuleJobsTests()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
        }

        public ModuleJobsTests()
        {
            Shell.Start();
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            shellMessages = ServiceManager.GetService(typeof(IMessageService));
            ServiceManager.RemoveService(typeof(IMessageService));
            ServiceManager.AddService(typeof(IMessageService), answers);
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            foreach (string extension in new[] { "", "sql" })
                ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, MySqlProviderModule.Instance.Guid, extension));
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = ConnectionString;
            support.ExecuteNonQuery("DROP PROCEDURE IF EXISTS jobs_proc; CREATE PROCEDURE jobs_proc() SELECT 1");
            connection = ServiceManager.Connections.AddConnection(support);
        }

        public void Dispose()
        {
            ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
            connection.ConnectionSupport.ExecuteNonQuery("DROP PROCEDURE IF EXISTS jobs_proc");
            ServiceManager.Connections.RemoveConnection(connection);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
            ServiceManager.RemoveService(typeof(IMessageService));
            ServiceManager.AddService(typeof(IMessageService), shellMessages);
        }

        private static string ConnectionString
        {
            get
            {
                return "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                    Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            }
        }

        /// <summary>Runs a job that shows a modal form of that type; once it shows, act works on it (and closes it).</summary>
        internal static void WhileShown(string formType, Action<Form> act, Action job)
        {
            Exception failed = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType);
                if (form == null)
                    return;
                timer.Stop();
                try { act(form); }
                catch (Exception e) { failed = e; form.Close(); }
            };
            timer.Start();
            try { job(); }
            finally { timer.Dispose(); }
            if (failed != null)
                throw new Exception("On the form", failed);
        }

        internal static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>The nodes of a tree down to that depth.</summary>
        private static System.Collections.Generic.IEnumerable<INode> Find(IHierarchy tree, INode node, int depth)
        {
            return depth == 0 ? new INode[0] : Children(tree, node).SelectMany(child => new[] { child }.Concat(Find(tree, child, depth - 1)));
        }

        private object Scalar(string sql)
        {
            IDbCommandWrapper command = connection.ConnectionSupport.CreateCommand(sql);
            command.Connection = connection.ConnectionSupport.LockIDbConnection();
            try { return command.ExecuteScalar(); }
            finally { connection.ConnectionSupport.UnlockIDbConnection(command.Connection); }
        }

        /// <summary>The Compile command of a routine's object document (as a host's Compile command runs it on the active
        /// document) saves the routine again from its text, with the session's sql_mode cleared for the save and put back.</summary>
        [Fact]
        public void CompileOfARoutineSavesItAgain()
        {
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode procedures = Children(tree, null).Single(f => f.Text == "Procedures");
            Children(tree, procedures).Single(n => n.Text == "jobs_proc").OnDoubleClick();
            IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
            // The connection's background load of its objects (for completion) holds a session of its pool while it
            // runs: once it is done, the statements below take one session, the one the mode is set on.
            object sessions = typeof(DataConnectionSupport).GetField("aib", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(connection.ConnectionSupport);
            IList locked = (IList)sessions.GetType().GetField("locked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sessions);
            for (int i = 0; i < 200 && locked.Count > 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
            connection.ConnectionSupport.ExecuteNonQuery("SET SESSION sql_mode = 'ANSI_QUOTES'");

            document.Compile(false, true);

            Assert.Equal("", Scalar("SELECT sql_mode FROM information_schema.routines WHERE routine_schema = DATABASE() AND routine_name = 'jobs_proc'"));
            Assert.Equal("ANSI_QUOTES", Scalar("SELECT @@SESSION.sql_mode"));
        }

        /// <summary>The module's Help > About command (run by the module's command target, as the shell does for a loaded
        /// module) shows the about box with the module's product information.</summary>
        [Fact]
        public void AboutCommandShowsTheProductInformation()
        {
            string shown = null;
            ICommand about = ServiceManager.Commands.FindCommand("MySQLAbout", MySqlProviderModule.Instance.Info.CommandGroup);
            WhileShown("AboutForm", form => { shown = Field<Label>(form, "lbName").Text; form.Close(); },
                () => Assert.Equal(CommandStatus.Handled, ((ICommandTarget)MySqlProviderModule.Instance).InvokeCommand(about, null)));
            Assert.Equal("MyDeveloper Tools", shown);
        }

        /// <summary>Tools > Options > Environment > Help, the page the module registers: made by the module as the options
        /// dialog asks it once the module is loaded, it shows the dynamic help option.</summary>
        [Fact]
        public void OptionsHelpPageShowsTheDynamicHelpOption()
        {
            using (Control page = (Control)((IOptionProvider)MySqlProviderModule.Instance).CreateOptionPage("DynamicHelp"))
            {
                ((IOptionPage)page).LoadToControls();
                CheckBox enabled = (CheckBox)OptionsTests.Find(page, "cbDynamicHelpEnabled");
                Assert.Equal("Enable dynamic help", enabled.Text);
                Assert.Equal(ServiceManager.Options.GetValue("DynamicHelpEnabled"), enabled.Checked);
            }
        }

        /// <summary>The connection's object summary (the shell's Summary window, when not showing all objects) asks the
        /// module for the connection's database by name.</summary>
        [Fact]
        public void FindDatabaseGivesTheConnectionsDatabase()
        {
            IDbObject database = connection.ConnectionSupport.FindDatabase(connection.ConnectionSupport.Database, null);
            Assert.Equal("MySqlDatabase", database.GetType().Name);
            Assert.Equal(Env("MYSQL_DATABASE", "test"), database.Name);
        }

        /// <summary>Ping finds the connection's session alive; once the server has ended it, Ping reports the connection
        /// lost.</summary>
        [Fact]
        public void PingReportsALostConnection()
        {
            IDataConnectionSupport support = connection.ConnectionSupport;
            support.Ping();
            object id = Scalar("SELECT CONNECTION_ID()");
            IDataConnectionSupport other = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            other.ConnectionString = ConnectionString;
            other.ExecuteNonQuery("KILL " + Convert.ToInt64(id));
            other.Dispose();

            DbToolsException lost = Assert.Throws<DbToolsException>(() => support.Ping());
            Assert.Equal("The connection to the server was lost.", lost.Message);
        }

        /// <summary>A statement failing on a session the server has ended (a fatal error) closes the connection.</summary>
        [Fact]
        public void FatalErrorClosesTheConnection()
        {
            IDataConnectionSupport support = connection.ConnectionSupport;
            object id = Scalar("SELECT CONNECTION_ID()");
            IDataConnectionSupport other = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            other.ConnectionString = ConnectionString;
            other.ExecuteNonQuery("KILL " + Convert.ToInt64(id));
            other.Dispose();

            Assert.ThrowsAny<Exception>(() => support.ExecuteNonQuery("SELECT 1"));
            Assert.False(support.IsOpen);
        }

        /// <summary>The module's connect prompt, given a connection whose password is wrong, connects with the password typed
        /// in.</summary>
        [Fact]
        public void ConnectPromptConnectsWithTheGivenLogin()
        {
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = ConnectionString.Replace("Password=", "Password=wrong");
            IDataConnection prompted = ServiceManager.Connections.AddConnection(support);
            try
            {
                IDataConnectionPromptDialog prompt = (IDataConnectionPromptDialog)MySqlProviderModule.Instance.CreateObject("DataConnectionPromptDialog");
                DialogResult result = DialogResult.None;
                WhileShown("MySqlConnectForm", form =>
                {
                    Field<TextBox>(form, "edPassword").Text = Env("MYSQL_PASSWORD", "test");
                    Field<Button>(form, "btConnect").PerformClick();
                }, () => result = prompt.ShowDialog(support));
                Assert.Equal(DialogResult.OK, result);
                Assert.True(support.IsOpen);
            }
            finally { ServiceManager.Connections.RemoveConnection(prompted); }
        }

        /// <summary>A host reuses a connection whose login is equivalent: the same user, server, port and database, whatever
        /// the other settings; another database is another login.</summary>
        [Fact]
        public void LoginEquivalentToComparesTheLogin()
        {
            Assert.True(connection.ConnectionSupport.LoginEquivalentTo("Pooling=false;" + ConnectionString.ToLowerInvariant()));
            Assert.False(connection.ConnectionSupport.LoginEquivalentTo(ConnectionString.Replace("Database=", "Database=other")));
        }

        /// <summary>Find Object from a database's node in the explorer (of a server connection): a search by part of a
        /// table's name lists the table in the results window, and opening the result (Go to Object) selects the table's
        /// node in the Database Explorer.</summary>
        [Fact]
        public void FindObjectListsATableByPartOfItsNameAndSelectsIt()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_found_table; CREATE TABLE jobs_found_table (id INT)");
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = ConnectionString.Replace("Database=" + Env("MYSQL_DATABASE", "test") + ";", "");
            IDataConnection server = ServiceManager.Connections.AddConnection(support);
            try
            {
                IHierarchy tree = ((INode)server).GetNestedHierarchy();
                JallaRel.DbTools.Controls.HierarchyControl explorer = (JallaRel.DbTools.Controls.HierarchyControl)ServiceManager.Explorer.HierarchyWindow;
                explorer.ExpandNode((INode)server);
                for (DateTime end = DateTime.Now.AddSeconds(20); tree.HierarchyWindow == null && DateTime.Now < end; Application.DoEvents()) { }
                ArrayList items = new ArrayList();
                Children(tree, null).Single(n => n.Text == Env("MYSQL_DATABASE", "test")).GetContextMenuItems(items);
                items.Cast<MenuItem>().Single(item => item.Text == "Find Object").PerformClick();

                Control form = ServiceManager.Windows.FindToolWindow(JallaRel.DbTools.Utils.ConfigRes.FindObjectWindowId).HostedControl;
                Field<DevExpress.XtraEditors.MRUEdit>(form, "FindWhatBox").EditValue = "found_t";
                Field<Button>(form, "StartButton").PerformClick();
                IFindObjectResultsControl results = (IFindObjectResultsControl)ServiceManager.Windows.FindToolWindow(JallaRel.DbTools.Utils.ConfigRes.FindObjectResultsWindowId).HostedControl;
                for (DateTime end = DateTime.Now.AddSeconds(20); Field<Button>(form, "StartButton").Text != "Start" && DateTime.Now < end; Application.DoEvents()) { }

                Assert.Null(answers.Error);
                IFindObjectResult found = Enumerable.Range(0, results.ResultCount).Select(i => results[i]).Single();
                Assert.Equal("jobs_found_table", found.Name);
                found.Navigate();
                Assert.Null(answers.Error);
                Assert.Equal("jobs_found_table", tree.HierarchyWindow.SelectedNodes.Cast<INode>().Single().Text);
            }
            finally
            {
                ServiceManager.Connections.RemoveConnection(server);
                connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_found_table");
            }
        }

        /// <summary>A table linked into a MySQL project: its item's Find in Database Explorer finds the table through the
        /// module and selects its node in the explorer.</summary>
        [Fact]
        public void FindInDatabaseExplorerSelectsTheLinkedTable()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_table; CREATE TABLE jobs_table (id INT)");
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new JallaRel.DbTools.Projects.MySql.MySqlProjectFactory(provider));
            IProject project = ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(project);
            try
            {
                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode table = Children(tree, Children(tree, null).Single(f => f.Text == "Tables")).Single(n => n.Text == "jobs_table");
                ((JallaRel.DbTools.Projects.ProjectHierarchy)project).AddDbObjectLink(table.NodeObject);
                INode item = Find((IHierarchy)project, null, 3).Single(n => n.GetType().Name == "ObjectItem");
                // The connection is open in the Database Explorer window.
                JallaRel.DbTools.Controls.HierarchyControl explorer = (JallaRel.DbTools.Controls.HierarchyControl)ServiceManager.Explorer.HierarchyWindow;
                explorer.ExpandNode((INode)connection);
                for (DateTime end = DateTime.Now.AddSeconds(20); tree.HierarchyWindow == null && DateTime.Now < end; Application.DoEvents()) { }
                ArrayList items = new ArrayList();
                item.GetContextMenuItems(items);
                ((MenuItem)items[0]).PerformClick();

                Assert.Null(answers.Error);
                Assert.Equal("jobs_table", table.ParentHierarchy.HierarchyWindow.SelectedNodes.Single().Text);
            }
            finally
            {
                ServiceManager.Projects.RemoveProject(project);
                connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_table");
            }
        }

        /// <summary>The shell's New Object command on the current (MySQL) connection opens the module's New Object form,
        /// its types shown with the shell's images; a table named there opens as a new table's document, and Save creates it.</summary>
        [Fact]
        public void NewObjectCreatesATable()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_new");
            ServiceManager.Connections.GetType().GetMethod("SetCurrentConnection").Invoke(ServiceManager.Connections, new object[] { connection });
            try
            {
                WhileShown("NewMySqlObjectForm", form =>
                {
                    // The name box opens once the form's timer has loaded the default names.
                    for (DateTime end = DateTime.Now.AddSeconds(20); !Field<TextBox>(form, "edName").Enabled && DateTime.Now < end; Application.DoEvents()) { }
                    Assert.True(Field<TextBox>(form, "edName").Enabled);
                    Field<TextBox>(form, "edName").Text = "jobs_new";
                    Field<Button>(form, "btCreate").PerformClick();
                }, () => ServiceManager.Commands.InvokeCommand("NewObject", "Standard"));
                Assert.Null(answers.Error);
                IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
                // Its one column, as typed into the Design view.
                JallaRel.DbTools.DbObjects.DbObjectEditor editor = (JallaRel.DbTools.DbObjects.DbObjectEditor)document.Views["Design"].Control;
                JallaRel.DbTools.DbObjects.DbTable table = (JallaRel.DbTools.DbObjects.DbTable)editor.LocalObject;
                table.Columns.Add(new JallaRel.DbTools.DbObjects.MySql.MySqlColumn("id", table) { DataType = (JallaRel.DbTools.DbObjects.MySql.MySqlColumnType)"int" });
                editor.OnDbObjectChanged();
                ServiceManager.Documents.ActiveDocument = document;
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard"));
                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = 'jobs_new'")));
            }
            finally { connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS jobs_new"); }
        }

        /// <summary>Runs Duplicate from the context menu of table dup_src's node in the Database Explorer.</summary>
        private void DuplicateTable(Action<Form> onForm, Action<Form> onDdl)
        {
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode table = Children(tree, Children(tree, null).Single(f => f.Text == "Tables")).Single(n => n.Text == "dup_src");
            ArrayList items = new ArrayList();
            table.GetContextMenuItems(items);
            MenuItem duplicate = items.OfType<MenuItem>().Single(i => i.Text == "Duplicate");
            WhileShown("DuplicateDdlForm", onDdl, () => WhileShown("DuplicateObjectForm", onForm, duplicate.PerformClick));
        }

        /// <summary>DDL Wizard on a table's node in the Database Explorer: Generate on its objects page runs the progress
        /// page, which closes the wizard when done, and the table's DDL is in a new SQL document.</summary>
        [Fact]
        public void DdlWizardWritesATablesDdlToADocument()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS ddl_wiz; CREATE TABLE ddl_wiz (id INT PRIMARY KEY, name VARCHAR(20))");
            try
            {
                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode table = Children(tree, Children(tree, null).Single(f => f.Text == "Tables")).Single(n => n.Text == "ddl_wiz");
                ArrayList items = new ArrayList();
                table.GetContextMenuItems(items);
                string[] pages = new string[2];
                WhileShown("WizardForm", form =>
                {
                    pages[0] = Field<Control>(form, "m_currentPage").GetType().Name;
                    Field<Button>(form, "btNext").PerformClick();
                    pages[1] = Field<Control>(form, "m_currentPage").GetType().Name;
                }, items.OfType<MenuItem>().Single(i => i.Text == "DDL Wizard...").PerformClick);
                Assert.Null(answers.Error);
                Assert.Equal(new[] { "DdlObjectPage", "DdlProgressPage" }, pages);
                IDocument document = ServiceManager.Documents.Cast<IDocument>().Single();
                Assert.Matches(@"^CREATE TABLE `\w+`\.`ddl_wiz` \(\s+id INT\(11\),\s+name VARCHAR\(20\) DEFAULT NULL,\s+PRIMARY KEY \(id\)\s+\)",
                    ((ITextEditor)document.Views["Text"].Control).Text);
            }
            finally { connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS ddl_wiz"); }
        }

        /// <summary>Duplicate on a table's node in the Database Explorer asks the copy's name, shows its DDL, and OK there
        /// creates the copy on the server with the table's data.</summary>
        [Fact]
        public void DuplicateCreatesACopyOfATable()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS dup_src, dup_copy; CREATE TABLE dup_src (id INT); INSERT INTO dup_src VALUES (7)");
            try
            {
                DuplicateTable(form =>
                {
                    Field<TextBox>(form, "edName").Text = "dup_copy";
                    Field<CheckBox>(form, "chkCopyData").Checked = true;
                    Field<Button>(form, "btOk").PerformClick();
                }, form => Field<Button>(form, "btOk").PerformClick());
                Assert.Null(answers.Error);
                Assert.Equal(7, Convert.ToInt32(Scalar("SELECT id FROM dup_copy")));
            }
            finally { connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS dup_src, dup_copy"); }
        }

        /// <summary>A copy named as an existing table is refused: the error is shown and the dialog stays open.</summary>
        [Fact]
        public void DuplicateRefusesAnExistingName()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS dup_src, dup_copy; CREATE TABLE dup_src (id INT); CREATE TABLE dup_copy (id INT)");
            bool open = false;
            try
            {
                DuplicateTable(form =>
                {
                    Field<TextBox>(form, "edName").Text = "dup_copy";
                    Field<Button>(form, "btOk").PerformClick();
                    open = form.DialogResult == DialogResult.None;
                    form.Close();
                }, form => form.Close());
                Assert.True(open);
                Assert.EndsWith("already exists.", answers.Error);
            }
            finally { connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS dup_src, dup_copy"); }
        }
    }
}
