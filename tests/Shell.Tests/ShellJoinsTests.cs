using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL module's SQL editor, Find Object results, Add New Item and text results in the shell, behind the module's
    /// trial check (the module handed out as ExplorerTests.Providers does, its SQL documents registered as its start does).
    /// </summary>
    public partial class ModuleJobsTests
    {
        private static string Server
        {
            get
            {
                return "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                    Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";";
            }
        }

        /// <summary>The SQL editor shows its navigation bar: its objects list holds the text's routine.</summary>
        [Fact]
        public void SqlEditorShowsItsNavigationBar()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            IDocument shown = (IDocument)document;
            ITextEditor editor = (ITextEditor)shown.Views["Text"].Control;
            editor.Text = "CREATE PROCEDURE nav_p()\nBEGIN\n  SELECT 1;\nEND;";

            Panel bar = Field<Panel>(editor, "pnlCombo");
            Assert.True(bar != null && bar.Visible);
            DevExpress.XtraEditors.ImageComboBoxEdit objects = Field<DevExpress.XtraEditors.ImageComboBoxEdit>(editor, "cbObjects");
            // The bar is filled once the parser has parsed the text.
            for (DateTime end = DateTime.Now.AddSeconds(10); objects.Properties.Items.Count == 0 && DateTime.Now < end; Application.DoEvents()) { }
            Assert.Contains(objects.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>(), item => item.Description.Contains("nav_p"));
        }

        /// <summary>Find Object on a table of a MariaDB database: the result's Edit opens the table's object document,
        /// its Drop asks and drops the table.</summary>
        [Fact]
        public void FindObjectResultEditsAndDropsATable()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS joins_found_t; CREATE TABLE joins_found_t (id INT)");
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = Server;
            IDataConnection server = ServiceManager.Connections.AddConnection(support);
            try
            {
                IHierarchy tree = ((INode)server).GetNestedHierarchy();
                ((JallaRel.DbTools.Controls.HierarchyControl)ServiceManager.Explorer.HierarchyWindow).ExpandNode((INode)server);
                for (DateTime end = DateTime.Now.AddSeconds(20); tree.HierarchyWindow == null && DateTime.Now < end; Application.DoEvents()) { }
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                Children(tree, null).Single(n => n.Text == Env("MYSQL_DATABASE", "test")).GetContextMenuItems(items);
                items.Cast<MenuItem>().Single(item => item.Text == "Find Object").PerformClick();
                Control form = ServiceManager.Windows.FindToolWindow(JallaRel.DbTools.Utils.ConfigRes.FindObjectWindowId).HostedControl;
                Field<DevExpress.XtraEditors.MRUEdit>(form, "FindWhatBox").EditValue = "joins_found";
                Field<Button>(form, "StartButton").PerformClick();
                for (DateTime end = DateTime.Now.AddSeconds(20); Field<Button>(form, "StartButton").Text != "Start" && DateTime.Now < end; Application.DoEvents()) { }
                IFindObjectResultsControl results = (IFindObjectResultsControl)ServiceManager.Windows.FindToolWindow(JallaRel.DbTools.Utils.ConfigRes.FindObjectResultsWindowId).HostedControl;
                IFindObjectResult found = Enumerable.Range(0, results.ResultCount).Select(i => results[i]).Single();

                found.Edit();
                Assert.Null(answers.Error);
                IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
                Assert.Equal("joins_found_t", document.DbObject.Name);
                ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);

                Assert.True(found.Drop());
                Assert.Null(answers.Error);
                Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = 'joins_found_t'")));
            }
            finally
            {
                ServiceManager.Connections.RemoveConnection(server);
                connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS joins_found_t");
            }
        }

        /// <summary>With the "text data view" option on (Environment > Output), a SQL editor's query sends its rows as text to
        /// the output window's Text Result pane.</summary>
        [Fact]
        public void TextModeWritesTheRowsToTheTextResultPane()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS joins_text_t; CREATE TABLE joins_text_t (id INT, name VARCHAR(10)); " +
                "INSERT INTO joins_text_t VALUES (1, 'first'), (2, 'second')");
            ServiceManager.Options.SetValue("Document", "TextDataViewMode", true);
            try
            {
                ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
                ServiceManager.Documents.ActiveDocument = document;
                document.Sql = "SELECT id, name FROM joins_text_t ORDER BY id";
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Execute", "Document"));
                for (DateTime end = DateTime.Now.AddSeconds(20); !document.AsyncSqlOperation.IsDone && DateTime.Now < end; )
                    Application.DoEvents();
                for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end; )
                    Application.DoEvents();

                Assert.Equal("Text Result", ServiceManager.Output.ActivePane);
                string[] lines = ((IToolWindow)ServiceManager.Output.Window).HostedControl.Controls.OfType<TextBox>().Single().Text.Split('\n').Select(line => line.TrimEnd()).ToArray();
                Assert.Contains(lines, line => line.StartsWith("id") && line.Contains("name"));
                Assert.Contains("1           first", lines);
                Assert.Contains("2           second", lines);
            }
            finally
            {
                ServiceManager.Options.SetValue("Document", "TextDataViewMode", false);
                connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS joins_text_t");
            }
        }

        /// <summary>The text results print a Boolean column's value in the width kept for True/False.</summary>
        [Fact]
        public void TextResultsPrintABooleanColumnsValue()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("flag", typeof(bool));
            table.Rows.Add(true);
            using (var reader = new System.Data.DataTableReader(table))
            {
                var formatter = new DataFormatter(reader);
                formatter.FormatHeader();
                Assert.True(reader.Read());
                Assert.Equal("True", formatter.FormatRecord().Trim());
            }
        }

            /// <summary>Project > Add New File on a saved MySQL project: the Add New Item dialog offers a new SQL file, which lands
        /// in the project's folder and opens.</summary>
        [Fact]
        public void AddNewItemAddsASqlFileToTheProjectAndOpensIt()
        {
            IProjectService projects = ServiceManager.Projects;
            projects.RegisterProjectFactory(new JallaRel.DbTools.Projects.MySql.MySqlProjectFactory(MySqlProviderModule.Instance.Guid));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Items.mydev");
            Directory.CreateDirectory(folder);
            IProject project = projects.CreateProject(MySqlProviderModule.Instance.Guid);
            projects.OpenProject(project);
            try
            {
                SaveOptions options = SaveOptions.ForceProjectSave;
                Assert.True(projects.SaveProject(project, ref options, ref path));
                // The project's folder is selected in the Project Explorer.
                project.HierarchyWindow.SelectNode(project.GetChild(null, 0), false);
                string name = null;
                WhileShown("AddNewFileForm", form => { name = Field<TextBox>(form, "edName").Text; Field<Button>(form, "btOK").PerformClick(); },
                    () => Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("AddNewFile", "Project")));

                Assert.Null(answers.Error);
                Assert.Equal("Sql1.sql", name);
                Assert.Contains(project.GetChildren(project.GetChild(null, 0)).Cast<INode>(), node => node.Text == name);
                IDocument document = ServiceManager.Documents.FindDocument(name);
                Assert.Same(document.Window, ServiceManager.Windows.ActiveDocumentWindow);
            }
            finally
            {
                ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
                projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }
    }
}
