using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The Compile command of a package body's explorer node recompiles the body through its package.
    public class CompileNodeTests
    {
        [Fact]
        public void CompileCommandAltersThePackageBody()
        {
            // Every IDE service is a bare mock.
            foreach (var service in typeof(ServiceManager).GetProperties().Select(p => p.PropertyType).Where(t => t.IsInterface).Distinct())
            {
                ServiceManager.RemoveService(service);
                ServiceManager.AddService(service, ((Mock)System.Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
            }
            var support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            var node = new OraclePackageBodyNode(new OraclePackageBody("PKG", "HR", support.Object));
            var items = new ArrayList();
            node.GetContextMenuItems(items);

            var compile = items.Cast<ContextMenuItem>().Last(i => i.Text == "Compile");
            ((ContextMenuItem)compile.MenuItems[0]).PerformClick();

            support.Verify(s => s.ExecuteNonQuery("ALTER PACKAGE HR.PKG COMPILE BODY"));
        }
    }
}
