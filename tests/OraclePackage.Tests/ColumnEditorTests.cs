using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The table column form of the Oracle object editors: a new column type is applied to the other fields.
    public class ColumnEditorTests
    {
        static T Field<T>(object form, string name)
        {
            return (T)typeof(DbColumnEditorForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void ChangingToALobTypeDropsTheDefaultValue()
        {
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            var table = new OracleTable("ORDERS", "HR", support.Object) { IsNotCreated = true };
            var column = new OracleColumn("NOTE", table) { IsNotCreated = true };
            column.DataType.Name = "VARCHAR2";
            column.DefaultValue = "'none'";

            using (var form = new OracleColumnTableEditorForm())
            {
                form.Initialize(column);
                // As when the dialog has loaded: from now on a change is the user's.
                typeof(DbObjectEditorForm).GetField("loading", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, false);
                var defaultValue = Field<Control>(form, "edDefaultValue");
                Assert.Equal("'none'", defaultValue.Text);

                Field<ComboBox>(form, "cbColumnType").Text = "BLOB";

                Assert.False(defaultValue.Enabled);
                Assert.Equal("", defaultValue.Text);
            }
        }

        [Fact]
        public void ChoosingASchemaListsItsObjectTypes()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IWaitService), new Mock<IWaitService>().Object);
            ServiceManager.AddService(typeof(IMessageService), new Mock<IMessageService>().Object);
            var reader = new Mock<IDataReader>();
            reader.SetupSequence(r => r.Read()).Returns(true).Returns(false);
            reader.Setup(r => r.GetString(0)).Returns("T_ADDR");
            var command = new Mock<IDbCommandWrapper>();
            command.Setup(c => c.ExecuteReader(It.IsAny<CommandBehavior>())).Returns(reader.Object);
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            support.Setup(s => s.GetDatabaseNames(false)).Returns(new[] { "HR" });
            support.Setup(s => s.CreateCommand(It.IsAny<string>())).Returns(command.Object);
            var table = new OracleTable("ORDERS", "HR", support.Object) { IsNotCreated = true };
            var column = new OracleColumn("ADDR", table) { IsNotCreated = true };
            column.DataType.Name = "VARCHAR2";

            using (var form = new OracleColumnTableEditorForm())
            {
                form.Initialize(column);
                typeof(DbObjectEditorForm).GetField("loading", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, false);
                ((CheckBox)form.Controls.Find("chkAdt", true)[0]).Checked = true;
                ((ComboBox)form.Controls.Find("cbSchema", true)[0]).SelectedItem = "HR";

                Assert.Equal(new object[] { "T_ADDR" }, Field<ComboBox>(form, "cbColumnType").Items.Cast<object>());
            }
        }
    }
}
