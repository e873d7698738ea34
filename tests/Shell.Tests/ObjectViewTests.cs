using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Projects.MySql;
using Xunit;
using Node = Crownwood.DotNetMagic.Controls.Node;
using NodeCollection = Crownwood.DotNetMagic.Controls.NodeCollection;

namespace Shell.Tests
{
    public class ObjectViewTests : IDisposable
    {
        private readonly object shellProviders;

        static ObjectViewTests()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
        }

        /// <summary>A project creates the module's syntax parser: the module is handed out as ExplorerTests does.</summary>
        public ObjectViewTests()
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

        private static string[] Texts(NodeCollection nodes)
        {
            return nodes.Cast<Node>().Select(node => node.Text).ToArray();
        }

        /// <summary>
        /// The View menu's Object View of a MySQL project (the shell's window on the project's ObjectViewHierarchy): empty
        /// while the project has no scripts; once a script holding a table and a procedure is parsed, its objects in the
        /// order the nodes rank their kinds (the table, with its columns in order, before the procedure, though "list_parts" comes
        /// first by name); the search box's pattern leaves the objects it matches.
        /// </summary>
        [Fact]
        public void ObjectViewShowsTheProjectsObjects()
        {
            Guid provider = MySqlProviderModule.Instance.Guid;
            ServiceManager.Projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string script = Path.Combine(folder, "objects.sql");
            Directory.CreateDirectory(folder);
            File.WriteAllText(script, "CREATE TABLE parts (id INT, name VARCHAR(20), price DECIMAL(8,2));\nCREATE PROCEDURE list_parts() SELECT id FROM parts;\n");
            ProjectHierarchy project = (ProjectHierarchy)ServiceManager.Projects.CreateProject(provider);
            ServiceManager.Projects.OpenProject(project);
            bool reparsed = false;
            project.Reparsed += delegate { reparsed = true; };
            try
            {
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ObjectView", "Project"));
                Control view = ServiceManager.Windows.FindToolWindow(JallaRel.DbTools.Utils.ConfigRes.ObjectViewWindowId).HostedControl;
                HierarchyControl tree = view.Controls.OfType<HierarchyControl>().Single();
                Node root = tree.Nodes.Cast<Node>().Single();
                Assert.Equal(project.Name, root.Text);
                root.Expand();
                Assert.Empty(root.Nodes);

                project.AddFileItem(project.GetChild(null, 0), script, false, false);
                for (DateTime end = DateTime.Now.AddSeconds(20); (!reparsed || root.Nodes.Count < 2) && DateTime.Now < end; Application.DoEvents()) { }
                Assert.Equal(new[] { "parts", "list_parts" }, Texts(root.Nodes));
                root.Nodes[0].Expand();
                Assert.Equal(new[] { "id", "name", "price" }, Texts(root.Nodes[0].Nodes));

                object search = view.GetType().GetField("cbSearch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                search.GetType().GetProperty("EditValue").SetValue(search, "list");
                Assert.Equal(new[] { "list_parts" }, Texts(tree.Nodes));
            }
            finally
            {
                ServiceManager.Projects.RemoveProject(project);
                Directory.Delete(folder, true);
            }
        }
    }
}
