using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Hosts.Tests
{
    public class TreeViewControlTests
    {
        class EditTree : TreeViewControl
        {
            public void Escape()
            {
                Message m = Message.Create(Handle, 0x100, (IntPtr)0x1B, IntPtr.Zero);
                ProcessKeyPreview(ref m);
            }
        }

        // A tree with a BeforeNodeLabelEdit listener but no AfterNodeLabelEdit one hides its edit box on Escape.
        [Fact]
        public void EditBoxHidesOnEscapeWithoutAfterNodeLabelEditHandler()
        {
            using (var form = new Form())
            {
                var tree = new EditTree { Dock = DockStyle.Fill, LabelEdit = true };
                form.Controls.Add(tree);
                TreeNode node = tree.Nodes.Add("node");
                tree.BeforeNodeLabelEdit += delegate { };
                form.Show();
                node.BeginEdit();
                Assert.True(tree.Controls[0].Visible);
                tree.Escape();
                Assert.False(tree.Controls[0].Visible);
            }
        }
    }
}
