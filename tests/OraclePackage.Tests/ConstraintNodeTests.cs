using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The explorer's constraint nodes: the Disable command of an enabled constraint alters its table.
    public class ConstraintNodeTests
    {
        [Fact]
        public void DisableCommandAltersTheOwningTable()
        {
            // The IDE services the command reports through (wait cursor, output, messages) are mocks.
            var messages = new Mock<IMessageService>();
            foreach (var service in new System.Type[] { typeof(IWaitService), typeof(IOutputService), typeof(IMessageService), typeof(IGlobalsService) })
            {
                ServiceManager.RemoveService(service);
                var mock = service == typeof(IMessageService) ? messages
                    : (Mock)System.Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service));
                mock.DefaultValue = service == typeof(IGlobalsService) ? DefaultValue.Empty : DefaultValue.Mock;
                ServiceManager.AddService(service, mock.Object);
            }
            var explorer = new Mock<IExplorerService>();
            explorer.Setup(e => e.Window.HostedControl).Returns((System.Windows.Forms.Control)null);
            ServiceManager.RemoveService(typeof(IExplorerService));
            ServiceManager.AddService(typeof(IExplorerService), explorer.Object);
            messages.Setup(m => m.ShowError(It.IsAny<System.Windows.Forms.IWin32Window>(), It.IsAny<System.Exception>())).Callback<System.Windows.Forms.IWin32Window, System.Exception>((w, ex) => System.IO.File.WriteAllText("/tmp/c2/ex.txt", ex.ToString()));
            var support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            var table = new OracleTable("ORDERS", "HR", support.Object);
            var constraint = new OracleCheckConstraint("CK_QTY", table);
            var node = new OracleCheckConstraintNode(constraint);
            node.ParentHierarchy = new Mock<HierarchyBase>(new System.Windows.Forms.ImageList(), false) { CallBase = true }.Object;

            OracleCheckConstraintNode.EnableDisableConstraint(node, "altered");

            support.Verify(s => s.ExecuteNonQuery("ALTER TABLE HR.ORDERS DISABLE CONSTRAINT CK_QTY"));
            Assert.False(constraint.Enabled);
            Assert.Empty(messages.Invocations);
        }
    }
}
