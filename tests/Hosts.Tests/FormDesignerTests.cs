using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// 028's form designer service, as the Visual Studio package registers it (here without the IDE's DTE).
    /// </summary>
    public class FormDesignerTests
    {
        [Fact]
        public void PackagesFormDesignerServiceReportsAComponentRemovedFromARegisteredDesigner()
        {
            VsFormDesignerService service = new VsFormDesignerService(null);
            ServiceManager.RemoveService(typeof(IFormDesignerService));
            ServiceManager.AddService(typeof(IFormDesignerService), service);
            Mock<IComponentChangeService> changes = new Mock<IComponentChangeService>();
            Mock<IDesignerHost> host = new Mock<IDesignerHost>();
            host.Setup(h => h.GetService(typeof(IComponentChangeService))).Returns(changes.Object);
            service.RegisterFormDesigner(host.Object);
            IComponent removed = null;
            service.ComponentDeleted += delegate (object sender, ComponentEventArgs e) { removed = e.Component; };

            Component component = new Component();
            changes.Raise(c => c.ComponentRemoved += null, new ComponentEventArgs(component));

            Assert.Same(component, removed);
        }
    }
}
