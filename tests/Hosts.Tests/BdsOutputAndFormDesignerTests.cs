using System;
using System.Reflection;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Utils;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The Borland host's output and form designer services as Connect registers them, with the IDE played by mocks
    /// (its add-in services, message view and module services).
    /// </summary>
    public class BdsOutputAndFormDesignerTests
    {
        // An output pane the host adds is a message group of the IDE's message view, made at its first output; a
        // module's output to it (as the query helper logs its SQL) lands there line by line and shows it; the form
        // designer service adds an assembly to the active project's references.
        [Fact]
        public void OutputReachesTheMessageViewAndTheFormDesignerAddsReferences()
        {
            FieldInfo commandTargets = typeof(JallaRel.DbTools.Utils.CommandTargetHelper).GetField("fDefault", BindingFlags.Static | BindingFlags.NonPublic);
            commandTargets.SetValue(null, null);
            ServiceManager.RemoveAllServices();
            var windows = new Mock<IBdsWindowsService> { DefaultValue = DefaultValue.Mock };
            var bds = new Mock<IBdsServices> { DefaultValue = DefaultValue.Mock };
            bds.SetupGet(b => b.BdsWindowsService).Returns(windows.Object);
            var group = new Mock<IOTAMessageGroup>();
            var messages = new Mock<IOTAMessageService>();
            messages.Setup(m => m.AddMessageGroup(It.IsAny<string>())).Returns(group.Object);
            var references = new Mock<IOTAReferences>();
            var dotNetProject = new Mock<IOTADotNetProject>();
            dotNetProject.SetupGet(p => p.References).Returns(references.Object);
            var project = new Mock<IOTAProject>();
            project.Setup(p => p.GetService(typeof(IOTADotNetProject))).Returns(dotNetProject.Object);
            var modules = new Mock<IOTAModuleServices>();
            modules.SetupGet(m => m.ActiveProject).Returns(project.Object);
            var ui = new Mock<IOTAUIService>();
            Form main = new Form();
            main.Show();
            ui.Setup(u => u.GetDialogOwnerWindow()).Returns(main);
            BorlandIDE.Services.AddService(typeof(IOTAMessageService), messages.Object);
            BorlandIDE.Services.AddService(typeof(IOTAModuleServices), modules.Object);
            BorlandIDE.Services.AddService(typeof(IOTAUIService), ui.Object);
            try
            {
                Connect connect = new Connect();
                connect.StartInitialize(bds.Object);
                connect.EndInitialize();

                ((BdsOutputService)ServiceManager.Output).AddPane(ConfigRes.PaneSQLLog, "SQL Log", 0, false);
                messages.Verify(m => m.AddMessageGroup(It.IsAny<string>()), Times.Never());
                ServiceManager.Output.OutputString(ConfigRes.PaneSQLLog, "line one\r\nline two");
                messages.Verify(m => m.AddMessageGroup(SR.OutputPaneNamePrefix + "SQL Log"));
                IntPtr lineRef;
                messages.Verify(m => m.AddToolMessage("", "line one", "", 0, 0, IntPtr.Zero, out lineRef, group.Object));
                messages.Verify(m => m.AddToolMessage("", "line two", "", 0, 0, IntPtr.Zero, out lineRef, group.Object));
                messages.Verify(m => m.ShowMessageView(group.Object));

                Assembly assembly = typeof(Connect).Assembly;
                Assert.True(ServiceManager.FormDesigner.AddReference(assembly));
                references.Verify(r => r.AddReference(assembly.Location));

                connect.FinalizeConnection();
                messages.Verify(m => m.RemoveMessageGroup(group.Object));
            }
            finally
            {
                BorlandIDE.Services.RemoveService(typeof(IOTAMessageService));
                BorlandIDE.Services.RemoveService(typeof(IOTAModuleServices));
                BorlandIDE.Services.RemoveService(typeof(IOTAUIService));
                commandTargets.SetValue(null, null);
                ServiceManager.MainWindow = null;
                main.Dispose();
            }
        }

        // The window service finds the output service's window by the output window's id, not by the outline's.
        [Fact]
        public void OutputWindowIsFoundByTheOutputWindowId()
        {
            ServiceManager.RemoveAllServices();
            ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
            ServiceManager.Globals[ConfigRes.MarshalControl] = null;
            ServiceManager.AddService(typeof(IWindowService), new BdsWindowService(VisualStyle.Office2003, new Mock<IBdsWindowsService>().Object));
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
            BorlandIDE.Services.AddService(typeof(IOTAMessageService), new Mock<IOTAMessageService>().Object);
            try
            {
                BdsOutputService output = new BdsOutputService();
                output.Initialize();

                Assert.Same(output.Window, ServiceManager.Windows.FindToolWindow(ConfigRes.OutputWindowId));
                Assert.Null(ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId));
            }
            finally
            {
                BorlandIDE.Services.RemoveService(typeof(IOTAMessageService));
                ServiceManager.RemoveAllServices();
            }
        }
    }
}
