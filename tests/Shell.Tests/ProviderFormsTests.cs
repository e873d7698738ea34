using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Projects.MySql;
using JallaRel.DbTools.Utils;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL module's SQL history, project forms and dynamic help in the shell, on the test server, behind the
    /// module's trial check (set up as DocumentTests does).
    /// </summary>
    public class ProviderFormsTests : IDisposable
    {
        private readonly object shellProviders;
        private readonly IDataConnection connection;

        static ProviderFormsTests()
        {
            Shell.Start();
            Shell.PastTrialForm(() => ServiceManager.Providers[MySqlProviderModule.Instance.Guid].CreateObject("Factory"));
        }

        public ProviderFormsTests()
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
            connection = ServiceManager.Connections.AddConnection(support);
        }

        public void Dispose()
        {
            ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
            ServiceManager.Connections.RemoveConnection(connection);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        /// <summary>Runs the call that shows a dialog; once the dialog is shown, the given user's steps run on it.</summary>
        private static void OnDialog(string formName, Action<Form> steps, Action show)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formName && f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    steps(form);
                }
            };
            timer.Start();
            try { show(); }
            finally { timer.Dispose(); }
        }

        private static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>The SQL document's History command lists the statements run, newest first; Edit puts the chosen one back.</summary>
        [Fact]
        public void HistoryPutsAnEarlierStatementBackInTheEditor()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            foreach (string sql in new[] { "SELECT 1", "SELECT 2" })
            {
                document.Sql = sql;
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Execute", "Document"));
                for (DateTime end = DateTime.Now.AddSeconds(20); !document.AsyncSqlOperation.IsDone && DateTime.Now < end; )
                    Application.DoEvents();
                // Completed, which puts the statement in the history, is posted to this thread before IsDone turns true.
                Application.DoEvents();
            }
            string[] listed = null;
            OnDialog("SqlHistoryForm", form =>
            {
                ListView list = Field<ListView>(form, "lvHistory");
                listed = list.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToArray();
                list.Items[1].Selected = true;
                Field<Button>(form, "btEdit").PerformClick();
            }, () => Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("History", "Document")));
            Assert.Equal(new[] { "SELECT 2", "SELECT 1" }, listed);
            Assert.Equal("SELECT 1", document.Sql);
        }

        /// <summary>
        /// A MySQL project's Deploy Order dialog: a script moved up comes first, an unchecked one is left out of the
        /// deploy; its connection prompt links the project to the chosen connection.
        /// </summary>
        [Fact]
        public void ProjectDeployOrderAndConnectionAreSetInTheirDialogs()
        {
            IProjectService projects = ServiceManager.Projects;
            Guid provider = MySqlProviderModule.Instance.Guid;
            projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.sql"), "select 1");
            File.WriteAllText(Path.Combine(folder, "b.sql"), "select 2");
            IProject project = projects.CreateProject(provider);
            try
            {
                projects.OpenProject(project);
                project.AddFileItem(project.GetChild(null, 0), Path.Combine(folder, "a.sql"), false, false);
                project.AddFileItem(project.GetChild(null, 0), Path.Combine(folder, "b.sql"), false, false);
                ProjectHierarchy hierarchy = (ProjectHierarchy)project;
                OnDialog("DeployOrderForm", form =>
                {
                    ListView list = Field<ListView>(form, "lvFiles");
                    list.Items[1].Selected = true;
                    Field<Button>(form, "btMoveUp").PerformClick();
                    list.Items[1].Checked = false;
                    Field<Button>(form, "btOk").PerformClick();
                }, hierarchy.ChangeDeployOrder);
                Assert.Equal(new[] { "b.sql", "a.sql" }, hierarchy.DeployOrder.Cast<ProjectFile>().Select(file => file.Name).ToArray());
                Assert.Equal(new[] { true, false }, hierarchy.DeployOrder.Cast<ProjectFile>().Select(file => file.Deployable).ToArray());

                OnDialog("ProjectConnectionForm", form =>
                {
                    Field<ListBox>(form, "lbxSelection").SelectedItem = connection;
                    Field<Button>(form, "btOk").PerformClick();
                }, hierarchy.PromptAndSetConnection);
                Assert.Same(connection, hierarchy.Connection);
            }
            finally
            {
                projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The module's dynamic help copies the server's help tables into its cache file and answers a keyword's topics
        /// with their descriptions (the help window's control is made by the module's load, which ends at its trial check).
        /// </summary>
        [Fact]
        public void DynamicHelpAnswersFromTheServersHelpTables()
        {
            // The folder of the settings, which the shell's start sets (and makes), as the IDE hosts do.
            string cache = Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], "DynamicHelp.xml");
            File.Delete(cache);
            connection.ConnectionSupport.Open();
            IDatabaseHelpService help = (IDatabaseHelpService)MySqlProviderModule.Instance.CreateObject("DynamicHelpService");
            help.UpdateHelp(connection.ConnectionSupport);
            Assert.True(File.Exists(cache));
            HelpTopic topic = help.GetHelpTopics("select", null).Cast<HelpTopic>().Single(t => t.Name == "SELECT");
            // The description shown in the editor's hint ends before its first empty line.
            Assert.Equal("Syntax\n------", help.GetShortDescription(topic));
            Assert.Equal("Data Manipulation", topic.Category);
        }
    }
}
