using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects.MySql;
using Xunit;

namespace Shell.Tests
{
    public class ProjectTests : IDisposable
    {
        private readonly object shellProviders;

        static ProjectTests()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
        }

        /// <summary>A project creates the module's syntax parser: the module is handed out as ExplorerTests does.</summary>
        public ProjectTests()
        {
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
        }

        public void Dispose()
        {
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        /// <summary>
        /// A MySQL project made by the shell's project service (053) with the factory the MySQL module registers
        /// (behind its trial check), given a script, saved to its project file, closed and opened again from it.
        /// </summary>
        [Fact]
        public void MySqlProjectIsCreatedSavedAndReopened()
        {
            Shell.Start();
            IProjectService projects = ServiceManager.Projects;
            Guid provider = MySqlProviderModule.Instance.Guid;
            projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Sales.mydev");
            string script = Path.Combine(folder, "tables.sql");
            Directory.CreateDirectory(folder);
            File.WriteAllText(script, "create table t (id int)");
            try
            {
                IProject project = projects.CreateProject(provider);
                projects.OpenProject(project);
                Assert.True(project.IsNew);
                project.AddFileItem(project.GetChild(null, 0), script, false, false);

                SaveOptions options = SaveOptions.ForceProjectSave;
                Assert.True(projects.SaveProject(project, ref options, ref path));
                Assert.False(project.IsNew);
                Assert.True(projects.RemoveProject(project));

                projects.OpenProject(path);
                IProject reopened = projects.CurrentProject;
                Assert.NotSame(project, reopened);
                Assert.Equal("Sales", reopened.Name);
                Assert.False(reopened.IsNew);
                Assert.NotNull(reopened.GetItemByMoniker(script, false));
                Assert.True(projects.RemoveProject(reopened));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A MySQL project's background parser parses its scripts: each script's object (a table, a procedure) is the
        /// project's object info for its file, and the refresh of the project tree after the parse keeps its nodes.
        /// </summary>
        [Fact]
        public void BackgroundParserListsTheScriptsObjects()
        {
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string table = Path.Combine(folder, "parts.sql"), procedure = Path.Combine(folder, "list.sql");
            Directory.CreateDirectory(folder);
            File.WriteAllText(table, "CREATE TABLE parts (id INT)");
            File.WriteAllText(procedure, "CREATE PROCEDURE list_parts() SELECT id FROM parts");
            ProjectHierarchy project = (ProjectHierarchy)ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(project);
            bool reparsed = false;
            project.Reparsed += delegate { reparsed = true; };
            try
            {
                project.AddFileItem(project.GetChild(null, 0), table, false, false);
                project.AddFileItem(project.GetChild(null, 0), procedure, false, false);
                for (DateTime end = DateTime.Now.AddSeconds(20); (!reparsed || project.GetObjectInfos(procedure) == null) && DateTime.Now < end; Application.DoEvents()) { }

                Assert.Equal("parts", project.GetObjectInfos(table).Name);
                Assert.Equal(CompletionType.Table, project.GetObjectInfos(table).Type);
                Assert.Equal("list_parts", project.GetObjectInfos(procedure).Name);
                Assert.Equal(CompletionType.Procedure, project.GetObjectInfos(procedure).Type);
                project.StartRefresh(null);
                Assert.Equal(new[] { "list.sql", "parts.sql" }, project.GetChildren(project.GetChild(null, 0)).Cast<INode>().Select(node => node.Text));
            }
            finally
            {
                ServiceManager.Projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A modified project whose file changed on disk: closing the conflict box (Save As, Discard, Overwrite, Ignore)
        /// without a choice ignores the change and leaves the file on disk as it is.
        /// </summary>
        [Fact]
        public void ClosingTheDiskConflictBoxKeepsTheChangedFile()
        {
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Sales.mydev");
            Directory.CreateDirectory(folder);
            IProject project = ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(project);
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += delegate { Application.OpenForms.Cast<Form>().Where(form => form.Modal && form.Text == ServiceManager.Messages.DefaultCaption).ToList().ForEach(form => form.Close()); };
            try
            {
                SaveOptions options = SaveOptions.ForceProjectSave;
                Assert.True(ServiceManager.Projects.SaveProject(project, ref options, ref path));
                string changed = File.ReadAllText(path) + "<!-- changed -->";
                File.WriteAllText(path, changed);
                project.Modified = true;
                closer.Start();
                ServiceManager.Projects.GetType().GetMethod("OnProjectChangedOnDisk", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(ServiceManager.Projects, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Changed, folder, "Sales.mydev") });
                Assert.Equal(changed, File.ReadAllText(path));
            }
            finally
            {
                closer.Dispose();
                ServiceManager.Projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Removing an open, edited script from its project (as Move to Project does) keeps it on disk with its edits.
        /// </summary>
        [Fact]
        public void RemovingAnEditedOpenScriptSavesItsEdits()
        {
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, provider, "sql"));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string script = Path.Combine(folder, "tables.sql");
            Directory.CreateDirectory(folder);
            File.WriteAllText(script, "create table t (id int)");
            IProject project = ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(project);
            try
            {
                project.AddFileItem(project.GetChild(null, 0), script, false, false);
                ProjectFile file = (ProjectFile)project.GetItemByMoniker(script, false);
                file.OnDoubleClick();
                ((ISqlDocument)ServiceManager.Documents.FindDocument(script)).Sql = "create table u (id int)";
                ((IHierarchy)project).DeleteNode(file);
                Assert.Equal("create table u (id int)", File.ReadAllText(script));
            }
            finally
            {
                ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
                ServiceManager.Projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// With two projects open there is no current project: the configuration combo is off.
        /// </summary>
        [Fact]
        public void ConfigurationComboIsOffWithTwoProjects()
        {
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            IProject first = ServiceManager.Projects.CreateProject(provider), second = ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(first);
            ServiceManager.Projects.OpenProject(second);
            try
            {
                ServiceManager.Commands.UpdateCommand("ProjectCfgCombo", "Project");
                Assert.False(ServiceManager.Commands.FindCommand("ProjectCfgCombo", "Project").Enabled);
            }
            finally
            {
                ServiceManager.Projects.RemoveProject(second);
                ServiceManager.Projects.RemoveProject(first);
            }
        }

        /// <summary>
        /// The module's parser collects the alias of an UPDATE's table written with AS, as it does one written without it.
        /// </summary>
        [Fact]
        public void ParserCollectsATableAliasWrittenWithAs()
        {
            SqlSyntaxParser parser = (SqlSyntaxParser)MySqlProviderModule.Instance.CreateObject("SyntaxParser");
            foreach (string sql in new[] { "UPDATE parts p SET id = 1", "UPDATE parts AS p SET id = 1" })
            {
                parser.SetCompletionProvider(parser.CreateCompletionProvider(), "aliases.sql");
                parser.Strings = new VelneNo.Syntax.StringList(sql);
                parser.ReparseText();
                SqlSyntaxNode statement = (SqlSyntaxNode)parser.SyntaxTree.Root.ChildList[0];
                typeof(SqlSyntaxParser).GetMethod("ReparseStatement", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(parser, new object[] { statement });
                Assert.NotNull(statement.LocalCompletions);
                Assert.NotNull(statement.LocalCompletions[0x10L]);
                CodeCompletion alias = Assert.Single(((System.Collections.IEnumerable)statement.LocalCompletions[0x10L]).Cast<CodeCompletion>());
                Assert.Equal("p", alias.Name);
            }
        }
    }
}
