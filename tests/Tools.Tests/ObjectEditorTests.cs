using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using Moq;
using Xunit;

namespace Tools.Tests
{
    public class ObjectEditorTests
    {
        /// <summary>
        /// A model object that renames by script: the object the editor is given.
        /// </summary>
        class Sequence : DbObject
        {
            public Sequence(string name, IDataConnectionSupport connection) : base(name, "app", connection) { }
            public override bool CanRename { get { return true; } }
            public override object Clone()
            {
                Sequence copy = new Sequence(Name, ConnectionSupport);
                CopyTo(copy);
                return copy;
            }
            public override string GetDdlText(IOptionGroup options) { return "CREATE SEQUENCE " + Name; }
            public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
            {
                return originalObject.Name == Name ? string.Empty : "RENAME " + originalObject.Name + " TO " + Name;
            }
        }

        [Fact]
        public void EditorAppliesAChangeToTheObjectAndDropsAReloadedOne()
        {
            ServiceManager.RemoveAllServices();
            var connection = new Mock<IDataConnectionSupport>();
            var sequence = new Sequence("seq", connection.Object);
            var editor = new DbObjectEditor();
            editor.CreateControl();
            editor.Initialize(sequence, new Mock<IDbObjectDocument>().Object);
            int changes = 0;
            editor.DbObjectChanged += (s, e) => changes++;
            TextBox name = editor.Controls.Find("edName", true).OfType<TextBox>().Single();

            // Typing a name changes only the working copy until the change is applied.
            name.Text = "orders_seq";
            Assert.Equal(1, changes);
            Assert.Equal("seq", sequence.Name);
            Assert.True(editor.ApplyChanges());
            connection.Verify(c => c.ExecuteNonQuery("RENAME seq TO orders_seq"));
            Assert.Equal("orders_seq", sequence.Name);

            // A change given up (the document reloads its object) never reaches the database.
            name.Text = "other_seq";
            editor.Reload(sequence);
            Assert.Equal("orders_seq", name.Text);
            Assert.False(editor.ApplyChanges());
            connection.Verify(c => c.ExecuteNonQuery(It.IsAny<string>()), Times.Once());
        }
    }
}
