using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Projects.MySql;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.ProjectWizard;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The MySQL project wizard, driven page by page as the wizard form does, against the MariaDB test server.</summary>
    public class ProjectWizardTests
    {
        /// <summary>The shell's message boxes answered Yes (the deploy asks before it runs); an error shown is kept.</summary>
        internal class Answers : IMessageService
        {
            public string Error;
            public string DefaultCaption { get; set; }
            public bool AskQuestion(IWin32Window owner, string question) { return true; }
            public bool AskQuestion(IWin32Window owner, string question, string caption) { return true; }
            public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args) { return true; }
            public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args) { return true; }
            public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) { Error = message; return 0; }
            public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) { Error = message; return 0; }
            public void ShowError(IWin32Window owner, Exception ex) { Error = ex.Message; }
            public void ShowError(IWin32Window owner, string message) { Error = message; }
            public void ShowError(IWin32Window owner, string format, params object[] args) { Error = format; }
            public void ShowMessage(IWin32Window owner, string message) { }
            public void ShowMessage(IWin32Window owner, string message, string caption) { }
            public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args) { }
            public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args) { }
            public void ShowWarning(IWin32Window owner, string message) { Error = message; }
            public void ShowWarning(IWin32Window owner, string format, params object[] args) { Error = format; }
        }

        /// <summary>A MariaDB connection support, with the provider module handed out as ExplorerTests does (undone by Restore).</summary>
        private static IDataConnectionSupport MariaDb()
        {
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            IDataConnectionSupport support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + ExplorerTests.Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + ExplorerTests.Env("MYSQL_PORT", "3306") +
                ";User Id=" + ExplorerTests.Env("MYSQL_USER", "test") + ";Password=" + ExplorerTests.Env("MYSQL_PASSWORD", "test") +
                ";Database=" + ExplorerTests.Env("MYSQL_DATABASE", "test") + ";";
            return support;
        }

        private static object shellProviders;

        private static void Restore()
        {
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        /// <summary>
        /// Deploy runs a project's scripts on its connection in the deploy order kept in the project file, not in the
        /// order of its tree: the script that fills a table sorts first, the one that makes it is deployed first.
        /// </summary>
        [Fact]
        public void DeployRunsTheScriptsInTheSavedOrder()
        {
            Shell.Start();
            IProjectService projects = ServiceManager.Projects;
            Guid provider = MySqlProviderModule.Instance.Guid;
            projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Deploy.mydev");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a_fill.sql"), "INSERT INTO dep_t VALUES (7)");
            File.WriteAllText(Path.Combine(folder, "b_make.sql"), "CREATE TABLE dep_t (id INT)");
            IDataConnectionSupport support = MariaDb();
            support.ExecuteNonQuery("DROP TABLE IF EXISTS dep_t");
            IDataConnection connection = ServiceManager.Connections.AddConnection(support);
            object shellMessages = ServiceManager.GetService(typeof(IMessageService));
            Answers answers = new Answers();
            try
            {
                ProjectHierarchy project = (ProjectHierarchy)projects.CreateProject(provider);
                projects.OpenProject(project);
                INode fill = project.AddFileItem(project.GetChild(null, 0), Path.Combine(folder, "a_fill.sql"), false, false);
                INode make = project.AddFileItem(project.GetChild(null, 0), Path.Combine(folder, "b_make.sql"), false, false);
                project.Connection = connection;
                project.DeployOrder = new System.Collections.ArrayList { make, fill };
                SaveOptions options = SaveOptions.ForceProjectSave;
                Assert.True(projects.SaveProject(project, ref options, ref path));
                Assert.True(projects.RemoveProject(project));

                projects.OpenProject(path);
                ProjectHierarchy reopened = (ProjectHierarchy)projects.CurrentProject;
                ServiceManager.RemoveService(typeof(IMessageService));
                ServiceManager.AddService(typeof(IMessageService), answers);
                reopened.Deploy();
                for (DateTime end = DateTime.Now.AddSeconds(20); reopened.IsDeploying && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                    Application.DoEvents();
                Assert.False(reopened.IsDeploying);
                Assert.Null(answers.Error);
                using (System.Data.IDataReader reader = QueryHelper.ExecuteReader(support, "SELECT id FROM dep_t"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(7, Convert.ToInt32(reader.GetValue(0)));
                }
                Assert.True(projects.RemoveProject(reopened));
            }
            finally
            {
                ServiceManager.RemoveService(typeof(IMessageService));
                ServiceManager.AddService(typeof(IMessageService), shellMessages);
                support.ExecuteNonQuery("DROP TABLE IF EXISTS dep_t");
                ServiceManager.Connections.RemoveConnection(connection);
                Restore();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A new project importing a table: the name page with Import ticked, the connection and database, the table
        /// ticked on the objects page; Execute writes its script between the pre- and post-deployment scripts and the
        /// project file, which opens again with the three files in that deploy order.
        /// </summary>
        [Fact]
        public void WizardWritesAnImportingProjectThatReopens()
        {
            Shell.Start();
            IProjectService projects = ServiceManager.Projects;
            projects.RegisterProjectFactory(new MySqlProjectFactory(MySqlProviderModule.Instance.Guid));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Shop", "Shop.mydev");
            IDataConnectionSupport support = MariaDb();
            support.ExecuteNonQuery("DROP TABLE IF EXISTS proj_t; CREATE TABLE proj_t (id INT PRIMARY KEY)");
            IDataConnection connection = ServiceManager.Connections.AddConnection(support);
            try
            {
                using (MySqlProjectWizard wizard = new MySqlProjectWizard(path))
                {
                    IWizardPage page = wizard.GetNextPage(null);
                    ((Control)page).Controls.OfType<CheckBox>().Single().Checked = true;
                    wizard.ImportConnection = connection;
                    wizard.ImportDatabase = support.Database;
                    page = wizard.GetNextPage(page);
                    Assert.IsType<ProjectImportPage>(page);
                    page = wizard.GetNextPage(page);
                    ObjectSelectControl objects = ((Control)page).Controls.OfType<ObjectSelectControl>().Single();
                    TreeView tree = objects.Controls.OfType<TreeView>().Single();
                    for (DateTime end = DateTime.Now.AddSeconds(20); !objects.HasNodes && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                        Application.DoEvents();
                    TreeNode tables = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Tables");
                    tables.Expand();
                    tables.Nodes.Cast<TreeNode>().Single(n => n.Text == "proj_t").Checked = true;
                    Assert.True(page.CanContinue);
                    page = wizard.GetNextPage(page);
                    Assert.IsType<ProjectOptionsPage>(page);
                    Assert.IsType<ProjectProgressPage>(wizard.GetNextPage(page));
                    wizard.Execute();
                    wizard.Project.OnClose(); // the wizard's own copy of the project stops following the shell's documents
                    Assert.True(wizard.Succeeded);
                }
                string script = support.Database + ".proj_t.table.sql";
                Assert.Contains("proj_t", File.ReadAllText(Path.Combine(folder, "Shop", script)));

                projects.OpenProject(path);
                ProjectHierarchy reopened = (ProjectHierarchy)projects.CurrentProject;
                Assert.Equal("Shop", reopened.Name);
                Assert.Equal(new[] { "PreDeployment.sql", script, "PostDeployment.sql" },
                    reopened.DeployOrder.Cast<INode>().Select(f => f.Text));
                Assert.True(projects.RemoveProject(reopened));
            }
            finally
            {
                support.ExecuteNonQuery("DROP TABLE IF EXISTS proj_t");
                ServiceManager.Connections.RemoveConnection(connection);
                Restore();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
