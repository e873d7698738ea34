using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL module's SQL documents in the shell, behind the module's trial check (the module is handed out as
    /// ExplorerTests.Providers does, and its document factories registered as its start does after the check).
    /// </summary>
    public partial class DocumentTests : IDisposable
    {
        private readonly object shellProviders;
        private readonly IDataConnection connection;

        /// <summary>The shell loads the module for its provider, setting up its UI (the handlers of the documents'
        /// commands) on the way; the load then stops at the module's trial check, and the tests go on behind it.</summary>
        static DocumentTests()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
        }

        public DocumentTests()
        {
            Shell.Start();
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, MySqlProviderModule.Instance.Guid, "sql"));
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            support.ExecuteNonQuery("DROP TABLE IF EXISTS document_rows; CREATE TABLE document_rows (id INT, name VARCHAR(10)); " +
                "INSERT INTO document_rows VALUES (1, 'one'), (2, 'two')");
            connection = ServiceManager.Connections.AddConnection(support);
        }

        public void Dispose()
        {
            ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS document_rows");
            ServiceManager.Connections.RemoveConnection(connection);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        static DataGridView Grid(Control control)
        {
            return control as DataGridView ?? control.Controls.Cast<Control>().Select(Grid).FirstOrDefault(grid => grid != null);
        }

        /// <summary>Retrieve Data on a table's node opens a data document whose data view shows the table's rows.</summary>
        [Fact]
        public void RetrieveDataShowsTheRowsOfATableInTheDataView()
        {
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode tables = Children(tree, null).Single(f => f.Text == "Tables");
            INode table = Children(tree, tables).Single(n => n.Text == "document_rows");
            ArrayList items = new ArrayList();
            table.GetContextMenuItems(items);
            items.Cast<MenuItem>().Single(item => item.Text == "Retrieve Data").PerformClick();

            ISqlDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<ISqlDocument>().Single();
            DataGridView grid = Grid(document.Views["Data"].Control);
            Assert.Equal(new[] { "one", "two" }, grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow)
                .Select(row => row.Cells[1].Value).ToArray());
        }

        /// <summary>The shell's Execute command runs the active SQL editor's text on its connection.</summary>
        [Fact]
        public void SqlEditorExecutesItsTextOnTheConnection()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            document.Sql = "UPDATE document_rows SET name = 'three' WHERE id = 2";
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Execute", "Document"));
            for (DateTime end = DateTime.Now.AddSeconds(20); !document.AsyncSqlOperation.IsDone && DateTime.Now < end; )
                Application.DoEvents();
            IDbCommandWrapper count = connection.ConnectionSupport.CreateCommand("SELECT COUNT(*) FROM document_rows WHERE name = 'three'");
            count.Connection = connection.ConnectionSupport.LockIDbConnection();
            try { Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar())); }
            finally { connection.ConnectionSupport.UnlockIDbConnection(count.Connection); }
            // The editor shown meanwhile paints and follows the mouse without failing (a failure there ends the shell).
            Assert.False(Shell.Start().IsDisposed);
        }

        /// <summary>The SQL editor's parser colours its text (a keyword, a name, a string, a comment) and outlines its
        /// statements, a routine's body with its blocks.</summary>
        [Fact]
        public void SqlEditorColoursItsTextAndOutlinesARoutine()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            ITextEditor editor = (ITextEditor)document.Views["Text"].Control;
            editor.Text = "SELECT name FROM document_rows WHERE name = 'one'; -- rows\nCREATE PROCEDURE p()\nBEGIN\n  IF 1 THEN SELECT 1; END IF;\nEND;";
            VelneNo.Syntax.ISyntaxStrings lines = ((VelneNo.Editor.TextSource)editor.Source).Lines;
            Assert.Equal(new[] { 7, 1, 3, 4 }, new[] { 0, 7, 45, 52 }.Select(x => lines.GetLexStyle(new System.Drawing.Point(x, 0))));
            VelneNo.Syntax.ISyntaxNode root = ((VelneNo.Syntax.Parser)editor.Parser).SyntaxTree.Root;
            Assert.Equal(new[] { "SELECT", "/**/", "p" }, root.Childs.Select(n => n.Name));
            VelneNo.Syntax.ISyntaxNode block = root.Childs[2].Childs.Single();
            Assert.Equal("BEGIN", block.Name);
            Assert.Equal("THEN", block.Childs.Single(n => n.Name == "IF").Childs.Single().Name);
        }

        /// <summary>The SQL parser keeps a routine's parameter type when a clause follows the type (a character set).</summary>
        [Fact]
        public void SqlParserKeepsAParametersTypeBeforeItsCharacterSet()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            ITextEditor editor = (ITextEditor)document.Views["Text"].Control;
            editor.Text = "CREATE PROCEDURE p(IN a VARCHAR(20) CHARSET utf8, IN b INT)\nBEGIN\n  SELECT a;\nEND;";
            VelneNo.Syntax.ISyntaxNode root = ((VelneNo.Syntax.Parser)editor.Parser).SyntaxTree.Root;
            JallaRel.DbTools.IntelliSense.CodeCompletion routine = (JallaRel.DbTools.IntelliSense.CodeCompletion)
                ((SqlSyntaxNode)root.Childs.Single(n => n.Name == "p")).Completion;
            VelneNo.Syntax.IParameterMember[] parameters = routine.Overload ? routine.Parameters
                : ((JallaRel.DbTools.IntelliSense.CodeCompletion)routine.Members.Cast<object>().First()).Parameters;
            Assert.Equal(new[] { "VARCHAR(20)", "INT" }, parameters.Cast<JallaRel.DbTools.IntelliSense.DbParameterMember>().Select(p => p.DataType));
        }

        /// <summary>The shell's Execution Plan command shows the SQL editor's Plan view with the server's plan of the editor's
        /// statement: a UNION's rows under their select types.</summary>
        [Fact]
        public void ExecutionPlanShowsTheSelectTypesOfAUnion()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            document.Sql = "SELECT id FROM document_rows UNION SELECT id + 1 FROM document_rows";
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ExecutionPlan", "Document"));
            Assert.Same(document.Views["Plan"], document.Window.ActiveView);
            TreeView tree = (TreeView)typeof(ExecutionPlanControl).GetField("treeView", System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic).GetValue(document.Views["Plan"].Control);
            Assert.Equal(new[] { "PRIMARY SELECT from \"document_rows\"", "UNION SELECT from \"document_rows\"", "UNION RESULT SELECT from \"<union1,2>\"" },
                tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text));
        }

        static VelneNo.Editor.SyntaxEdit Edit(Control control)
        {
            return control as VelneNo.Editor.SyntaxEdit ?? control.Controls.Cast<Control>().Select(Edit).FirstOrDefault(edit => edit != null);
        }

        /// <summary>Completion in the SQL editor: Ctrl+Space after FROM lists the connection's tables; the dot typed after a
        /// table's alias opens the list of the table's columns by itself.</summary>
        [Fact]
        public void SqlEditorCompletesTablesAfterFromAndColumnsAfterAnAlias()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            VelneNo.Editor.SyntaxEdit edit = Edit(document.Views["Text"].Control);
            edit.Text = "select * from ";
            edit.Position = new System.Drawing.Point(14, 0);
            ListBox list = ((VelneNo.Editor.CodeCompletionBox)edit.CodeCompletionBox).ListBox;
            // The connection's provider loads the server's objects in the background; Ctrl+Space is pressed again until then.
            for (DateTime end = DateTime.Now.AddSeconds(20); !list.Items.Contains("document_rows") && DateTime.Now < end; Application.DoEvents())
                edit.CompleteWord();
            Assert.Contains("document_rows", list.Items.Cast<string>());
            ((VelneNo.Editor.CodeCompletionBox)edit.CodeCompletionBox).Close(false, true);
            // The load goes on (routines, functions) on the connection that a column lookup uses too, so the lookup
            // comes once it has ended, as the status bar's Ready tells a user.
            for (DateTime end = DateTime.Now.AddSeconds(20); ServiceManager.AsyncOperationService.IsRunning("UpdateCache") && DateTime.Now < end; Application.DoEvents()) { }

            edit.Text = "select t from document_rows t";
            edit.Position = new System.Drawing.Point(8, 0);
            TextBoxBase box = edit.Controls.OfType<TextBoxBase>().Single();
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(box, new object[] { Message.Create(box.Handle, 0x102 /* WM_CHAR */, (IntPtr)'.', IntPtr.Zero) });
            for (DateTime end = DateTime.Now.AddSeconds(5); !list.Items.Contains("id") && DateTime.Now < end; Application.DoEvents()) { }
            Assert.Equal(new[] { "id", "name" }, list.Items.Cast<string>().OrderBy(x => x));
        }

        /// <summary>The completion list matches whole names: removing or merging a name that only starts a listed name
        /// leaves that entry alone and adds the new one, and a name is found as the start of the list's last entry.</summary>
        [Fact]
        public void CompletionListTellsAWholeNameFromItsStart()
        {
            JallaRel.DbTools.IntelliSense.CompletionProvider.NameConverter = MySqlNameConverter.Instance;
            var list = new JallaRel.DbTools.IntelliSense.DbListMemberCollection(false, false);
            list.Add(new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "table1", 0x4000L, null));
            list.Add(new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "zeta", 0x4000L, null));
            list.Sort();
            list.Remove(new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "tab", 0x4000L, null));
            list.Remove((object)new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "tab", 0x4000L, null));
            Assert.Equal(new[] { "table1", "zeta" }, list.Cast<object>().Select(item => item.ToString()));

            var other = new JallaRel.DbTools.IntelliSense.DbListMemberCollection(false, false);
            other.Add(new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "tab", 0x4000L, null));
            other.Add(new JallaRel.DbTools.IntelliSense.CodeCompletion(null, "ZETA", 0x4000L, null));
            list.Merge(other, 0x4000L);
            Assert.Equal(new[] { "tab", "table1", "zeta" }, list.Cast<object>().Select(item => item.ToString()));

            list.RemoveAt(0);
            Assert.Equal(1, list.IndexOf((object)"zet"));
        }

        /// <summary>An empty completion list finds no member for a typed word.</summary>
        [Fact]
        public void EmptyCompletionListFindsNoMember()
        {
            bool singular;
            Assert.Equal(-1, new JallaRel.DbTools.IntelliSense.SqlListMembers().FindMember("sel", out singular));
            Assert.False(singular);
        }

        /// <summary>A completion lookup's reader (a table's columns, a routine's parameters) keeps its connection locked until
        /// it is closed: a command the next locker runs meanwhile goes to another connection, and the rows still read.</summary>
        [Fact]
        public void CompletionLookupKeepsItsConnectionUntilItsReaderCloses()
        {
            IDataConnectionSupport support = connection.ConnectionSupport;
            var provider = new CompletionLookup();
            provider.AddConnection(support);
            System.Data.IDataReader reader = provider.Run("SELECT id FROM document_rows ORDER BY id");
            System.Data.IDbConnection other = support.LockIDbConnection();
            try
            {
                System.Data.IDbCommand command = support.CreateCommand("SELECT 3");
                command.Connection = other;
                Assert.Equal(3, Convert.ToInt32(command.ExecuteScalar()));
                Assert.True(reader.Read());
                Assert.Equal(1, Convert.ToInt32(reader.GetValue(0)));
                Assert.True(reader.Read());
                Assert.Equal(2, Convert.ToInt32(reader.GetValue(0)));
            }
            finally
            {
                support.UnlockIDbConnection(other, false);
                reader.Close();
                provider.RemoveConnection(support);
            }
        }

        class CompletionLookup : JallaRel.DbTools.IntelliSense.MySql.MySqlCompletionProvider
        {
            public System.Data.IDataReader Run(string sql) { return ExecuteReader(sql); }
        }
    }
}
