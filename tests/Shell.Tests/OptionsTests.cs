using System;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Shell.Tests
{
    public class OptionsTests
    {
        internal static Control Find(Control parent, string name)
        {
            foreach (Control control in parent.Controls)
            {
                Control found = control.Name == name ? control : Find(control, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static TreeNode FindNode(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Text == text ? node : FindNode(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Tools > Options > Environment > Documents: "stop on error" changed and OK pressed; after
        /// a restart of the options service (which reads the registry) the option has the new value.
        /// </summary>
        [Fact]
        public void OptionChangedInToolsOptionsIsKeptAfterRestart()
        {
            Shell.Start();
            Assembly shell = Assembly.Load("054_SytaTor");
            bool value;
            using (Form dialog = (Form)Activator.CreateInstance(shell.GetType("OptionsDialog")))
            {
                dialog.Show();
                TreeView tree = (TreeView)Find(dialog, "treeView");
                TreeNode environment = FindNode(tree.Nodes, "Environment");
                tree.SelectedNode = FindNode(environment.Nodes, "Documents");
                Application.DoEvents();
                CheckBox stopOnError = (CheckBox)Find(dialog, "chkStopOnError");
                value = !stopOnError.Checked;
                stopOnError.Checked = value;
                ((Button)Find(dialog, "btOK")).PerformClick();
                // Closed as the modal dialog closes on OK: it leaves its modal mode, so the main window is enabled again.
                dialog.Close();
            }
            object options = ServiceManager.Options;
            ServiceManager.RemoveService(typeof(IOptionService));
            ServiceManager.AddService(typeof(IOptionService), Activator.CreateInstance(shell.GetType("OptionsProvider"), true));
            Assert.Equal(value, ServiceManager.Options.GetValue("Document", "StopOnError"));
            // The shell's own service, with the pages its modules registered, goes back for the tests that follow.
            ServiceManager.RemoveService(typeof(IOptionService));
            ServiceManager.AddService(typeof(IOptionService), options);
        }

        /// <summary>Environment > Help, the page of the MySQL module, whose load stopped at its trial check: the dialog
        /// stays open and shows the failure text in the page's place.</summary>
        [Fact]
        public void PageOfAModuleStoppedAtItsTrialCheckShowsTheFailureText()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
            using (Form dialog = (Form)Activator.CreateInstance(Assembly.Load("054_SytaTor").GetType("OptionsDialog")))
            {
                dialog.Show();
                TreeView tree = (TreeView)Find(dialog, "treeView");
                tree.SelectedNode = FindNode(FindNode(tree.Nodes, "Environment").Nodes, "Help");
                Label failure = ModuleJobsTests.Field<Label>(dialog, "lbFailureMessage");
                Assert.True(failure.Visible);
                Assert.Same(Find(dialog, "pageArea"), failure.Parent);
                dialog.Close();
            }
        }
    }
}
