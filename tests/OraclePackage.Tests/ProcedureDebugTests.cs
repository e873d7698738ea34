using System;
using System.Collections;
using System.Linq;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // Step Into on a procedure's explorer node starts a session of the Oracle debug engine on that procedure.
    public class ProcedureDebugTests
    {
        [Fact]
        public void StepIntoStartsAnOracleDebugSessionOnTheProcedure()
        {
            foreach (var service in typeof(ServiceManager).GetProperties().Select(p => p.PropertyType).Where(t => t.IsInterface).Distinct())
            {
                ServiceManager.RemoveService(service);
                ServiceManager.AddService(service, ((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
            }
            var debugger = new Mock<IDebuggerService>();
            ServiceManager.RemoveService(typeof(IDebuggerService));
            ServiceManager.AddService(typeof(IDebuggerService), debugger.Object);
            var support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock };
            var procedure = new OracleProcedure("P", "HR", false, support.Object) { Status = "VALID" };
            var items = new ArrayList();
            new OracleProcedureNode(procedure).GetContextMenuItems(items);

            items.Cast<ContextMenuItem>().Single(i => i.Text == "Debug step into").PerformClick();

            debugger.Verify(d => d.StartDebugSession(It.Is<DebugTarget>(t => t.TargetData == procedure &&
                t.TargetType == DebugTargetType.ExistingObject && t.DebugEngineId == new Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F"))));
        }
    }
}
