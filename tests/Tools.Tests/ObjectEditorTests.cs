using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace Tools.Tests
{
    public class ObjectEditorTests
    {
        [Fact]
        public void EditorAppliesAChangeToTheObjectAndDropsAReloadedOne()
        {
            ServiceManager.RemoveAllServices();
            var connection = new Mock<IDataConnectionSupport>();
            connection.Setup(c => c.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            // The Oracle model's trigger, which renames by script.
            var trigger = new OracleTrigger("AUDIT_BI", "APP", connection.Object);
            var editor = new DbObjectEditor();
            editor.CreateControl();
            editor.Initialize(trigger, new Mock<IDbObjectDocument>().Object);
            int changes = 0;
            editor.DbObjectChanged += (s, e) => changes++;
            TextBox name = editor.Controls.Find("edName", true).OfType<TextBox>().Single();

            // Typing a name changes only the working copy until the change is applied.
            name.Text = "ORDERS_BI";
            Assert.Equal(1, changes);
            Assert.Equal("AUDIT_BI", trigger.Name);
            Assert.True(editor.ApplyChanges());
            connection.Verify(c => c.ExecuteNonQuery("ALTER TRIGGER APP.AUDIT_BI RENAME TO ORDERS_BI;\r\n\r\n"));
            Assert.Equal("ORDERS_BI", trigger.Name);

            // A change given up (the document reloads its object) never reaches the database.
            name.Text = "OTHER_BI";
            editor.Reload(trigger);
            Assert.Equal("ORDERS_BI", name.Text);
            Assert.False(editor.ApplyChanges());
            connection.Verify(c => c.ExecuteNonQuery(It.IsAny<string>()), Times.Once());
        }
    }
}
