using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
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
            // The IDE services the command reports through are mocks. The table's redescribe afterwards
            // needs a server (the mocked connection answers no row), so it ends in an error message.
            foreach (var service in new System.Type[] { typeof(IWaitService), typeof(IOutputService), typeof(IMessageService) })
            {
                ServiceManager.RemoveService(service);
                ServiceManager.AddService(service, ((Mock)System.Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
            }
            var explorer = new Mock<IExplorerService>();
            explorer.Setup(e => e.Window.HostedControl).Returns((System.Windows.Forms.Control)null);
            ServiceManager.RemoveService(typeof(IExplorerService));
            ServiceManager.AddService(typeof(IExplorerService), explorer.Object);
            var support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            support.Setup(s => s.Factory.CreateObject("SchemaObjectNameConverter")).Returns(OracleNameConverter.Instance);
            var constraint = new OracleCheckConstraint("CK_QTY", new OracleTable("ORDERS", "HR", support.Object));

            OracleCheckConstraintNode.EnableDisableConstraint(new OracleCheckConstraintNode(constraint), "altered");

            support.Verify(s => s.ExecuteNonQuery("ALTER TABLE HR.ORDERS DISABLE CONSTRAINT CK_QTY"));
            Assert.False(constraint.Enabled);
        }
    }
}
