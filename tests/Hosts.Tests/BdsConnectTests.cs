using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Utils;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// Plays the Borland IDE: its add-in services (IBdsServices and the window, menu, tool bar and help services)
    /// and the ToolsAPI services are mocks; the add-in's COM entry Connect is driven as the IDE drives it.
    /// </summary>
    public class BdsConnectTests
    {
        [Fact]
        public void ConnectBringsUpItsWindowsAndMenusOpensASqlFileAndUnloads()
        {
            // A host process loads the text editor module once: the commands its other tests' loads registered go.
            FieldInfo commandTargets = typeof(JallaRel.DbTools.Utils.CommandTargetHelper).GetField("fDefault", BindingFlags.Static | BindingFlags.NonPublic);
            commandTargets.SetValue(null, null);
            ServiceManager.RemoveAllServices();
            var windows = new Mock<IBdsWindowsService> { DefaultValue = DefaultValue.Mock };
            var dockable = new Mock<IBdsDockableWindow> { DefaultValue = DefaultValue.Mock };
            windows.Setup(w => w.CreateDockableWindow(It.IsAny<string>())).Returns(dockable.Object);
            Control hosted = null;
            var frame = new Mock<IBdsDocumentWindow>();
            frame.Setup(f => f.HostControl(It.IsAny<IWin32Window>())).Callback<IWin32Window>(c => hosted = (Control)c);
            windows.Setup(w => w.CreateDocumentWindow(It.IsAny<string>(), It.IsAny<int>(), It.IsAny<int>())).Returns(frame.Object);
            var editMenu = new Mock<IBdsMenuItem>();
            editMenu.SetupProperty(m => m.Visible, true);
            var menus = new Mock<IBdsMenuBarService> { DefaultValue = DefaultValue.Mock };
            menus.Setup(m => m.GetMenuItem("EditMenu")).Returns(editMenu.Object);
            var toolBars = new Mock<IBdsToolBarService> { DefaultValue = DefaultValue.Mock };
            var bds = new Mock<IBdsServices> { DefaultValue = DefaultValue.Mock };
            bds.SetupGet(b => b.BdsWindowsService).Returns(windows.Object);
            bds.SetupGet(b => b.BdsMenuBarService).Returns(menus.Object);
            bds.SetupGet(b => b.BdsToolBarService).Returns(toolBars.Object);

            var editor = new Mock<IOTAEditor>();
            IOTAEditor editorOut = editor.Object;
            var module = new Mock<IOTAModule>();
            module.Setup(m => m.GetCurrentEditor(out editorOut));
            ICreatorBase creator = null;
            var modules = new Mock<IOTAModuleServices>();
            modules.Setup(m => m.CreateModule(It.IsAny<ICreatorBase>())).Callback<ICreatorBase>(c => creator = c).Returns(module.Object);
            var ui = new Mock<IOTAUIService>();
            Form main = new Form();
            ui.Setup(u => u.GetDialogOwnerWindow()).Returns(main);
            BorlandIDE.Services.AddService(typeof(IOTAModuleServices), modules.Object);
            BorlandIDE.Services.AddService(typeof(IOTAUIService), ui.Object);
            BorlandIDE.Services.AddService(typeof(IOTAMessageService), new Mock<IOTAMessageService>().Object);
            // The MySQL provider as its installer registers it for this IDE; its module stops at the trial check.
            string providerKey = ConfigRes.ToolsProductRootKey + @"DatabaseProviders\BDS7\{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(providerKey))
            {
                key.SetValue("Assembly", "JallaRel.DbTools.MySql");
                key.SetValue("ClassName", "JallaRel.DbTools.MySql.MySqlProviderModule");
                key.SetValue("DisplayName", "MySQL");
                key.SetValue("CommandGroup", "MySQLDatabase");
            }
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form.GetType().Name == "TrialForm")
                        ((Button)form.GetType().GetField("btClose", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
            };
            closer.Start();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");
            File.WriteAllText(file, "select 1");
            try
            {
                Connect connect = new Connect();
                connect.StartInitialize(bds.Object);
                connect.EndInitialize();

                Assert.Equal("MySQL", ServiceManager.Providers[0].DisplayName);
                windows.Verify(w => w.CreateDockableWindow("Code Templates"));
                toolBars.Verify(t => t.LoadToolBarsPositions());
                Assert.Same(main, ServiceManager.MainWindow);

                // The add-in's project service (ProjectManager2) is of the older generation and stays out: a plain
                // stand-in with no projects.
                ServiceManager.AddService(typeof(IProjectService), new Mock<IProjectService>().Object);
                IDocument document = ServiceManager.Documents.CreateDocument(file, Guid.Empty, "Text", false, null, null);
                IDocumentWindow window = ServiceManager.Windows.CreateDocumentWindow(document);
                Assert.Same(window, document.Window);
                Assert.IsType<TextModuleCreator>(creator);
                Assert.IsType<DocumentHostControl>(hosted);
                Assert.Equal("select 1", ((ITextEditor)document.Views[0].Control).Text);

                // The document window's activation hides the IDE's own edit menu; leaving it shows it again.
                ((BdsWindowService)ServiceManager.Windows).SetActiveWindow(window);
                Assert.False(editMenu.Object.Visible);
                connect.DocumentDeactivated();
                Assert.True(editMenu.Object.Visible);

                connect.FinalizeConnection();
                Assert.False(ServiceManager.IsServiceLoaded(typeof(IWindowService)));
                Assert.Null(Connect.GetService(Guid.NewGuid()));
            }
            finally
            {
                closer.Dispose();
                Registry.LocalMachine.DeleteSubKeyTree(providerKey);
                BorlandIDE.Services.RemoveService(typeof(IOTAModuleServices));
                BorlandIDE.Services.RemoveService(typeof(IOTAUIService));
                BorlandIDE.Services.RemoveService(typeof(IOTAMessageService));
                commandTargets.SetValue(null, null);
                ServiceManager.MainWindow = null;
                main.Dispose();
                File.Delete(file);
            }
        }

        /// <summary>
        /// A button put before another rebuilds the IDE's tool bar: each button, and the separator between their
        /// groups, stands on it once.
        /// </summary>
        [Fact]
        public void ToolBarRebuiltForAnInsertedButtonShowsEachButtonOnce()
        {
            ServiceManager.RemoveAllServices();
            var shown = new System.Collections.Generic.List<string>();
            var bar = new Mock<IBdsToolBar>();
            bar.Setup(b => b.AddControl(It.IsAny<int>())).Returns(() => { shown.Add("button"); return new Mock<IBdsToolBarButton>().Object; });
            bar.Setup(b => b.AddSeparator()).Callback(() => shown.Add("|"));
            bar.Setup(b => b.Clear()).Callback(() => shown.Clear());
            var toolBars = new Mock<IBdsToolBarService> { DefaultValue = DefaultValue.Mock };
            toolBars.Setup(t => t.AddToolBar(It.IsAny<string>(), It.IsAny<string>())).Returns(bar.Object);
            var bds = new Mock<IBdsServices> { DefaultValue = DefaultValue.Mock };
            bds.SetupGet(b => b.BdsToolBarService).Returns(toolBars.Object);
            ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
            ServiceManager.Globals[BdsConfigRes.BdsServices] = bds.Object;
            ServiceManager.Globals[ConfigRes.BarManager] = new DevExpress.XtraBars.BarManager();
            var commandBars = new BdsCommandBarService();
            ServiceManager.AddService(typeof(ICommandBarService), commandBars);
            commandBars.Initialize();
            ICommandBar toolBar = commandBars.Add(CommandBarType.Toolbar, "Sql", "SQL");

            toolBar.AddControl(null, CommandBarControlType.Button, 200);
            toolBar.AddControl(null, CommandBarControlType.Button, 100);

            Assert.Equal(new[] { "button", "|", "button" }, shown);
            ServiceManager.RemoveAllServices();
        }

        // A popup's commands stand in the order of their positions, whatever the order they were added in.
        [Fact]
        public void PopupMenuKeepsItsCommandsInPositionOrder()
        {
            var popup = new PopupCommandBar(new DevExpress.XtraBars.BarManager(), "Context");

            popup.AddControl(new Command("B", "G", "C", "B", "B", -1, true, true), CommandBarControlType.Button, 200);
            popup.AddControl(new Command("A", "G", "C", "A", "A", -1, true, true), CommandBarControlType.Button, 100);
            popup.AddControl(new Command("C", "G", "C", "C", "C", -1, true, true), CommandBarControlType.Button, 300);

            Assert.Equal(new[] { "A", "B", "C" }, popup.PopupMenu.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Select(l => l.Item.Name));
        }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// An exception in one of the add-in's own handlers (EndInitialize: the IDE's UI service fails to give its main
        /// window) ends in 011's error report form, whose report holds the exception's message; the form's Don't Send
        /// button closes it.
        /// </summary>
        [Fact]
        public void EndInitializeErrorOpensTheErrorReport()
        {
            FieldInfo commandTargets = typeof(JallaRel.DbTools.Utils.CommandTargetHelper).GetField("fDefault", BindingFlags.Static | BindingFlags.NonPublic);
            commandTargets.SetValue(null, null);
            ServiceManager.RemoveAllServices();
            var bds = new Mock<IBdsServices> { DefaultValue = DefaultValue.Mock };
            var ui = new Mock<IOTAUIService>();
            ui.Setup(u => u.GetDialogOwnerWindow()).Throws(new InvalidOperationException("The IDE's main window can't be had"));
            BorlandIDE.Services.AddService(typeof(IOTAUIService), ui.Object);
            string report = null;
            var closer = new Timer { Interval = 200 };
            closer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ErrorReportForm");
                if (form == null)
                    return;
                // Clicked at each tick until the form has gone: a click before the dialog is shown is lost.
                report = ((TextBox)Field(Field(form, "frmContents"), "edReportText")).Text;
                ((Button)Field(form, "btDontSend")).PerformClick();
            };
            closer.Start();
            try
            {
                Connect connect = new Connect();
                connect.StartInitialize(bds.Object);
                connect.EndInitialize();
                connect.FinalizeConnection();
            }
            finally
            {
                closer.Dispose();
                BorlandIDE.Services.RemoveService(typeof(IOTAUIService));
                commandTargets.SetValue(null, null);
                ServiceManager.MainWindow = null;
            }
            Assert.Contains("Message: The IDE's main window can't be had", report);
        }
    }
}
