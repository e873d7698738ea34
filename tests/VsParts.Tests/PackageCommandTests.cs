using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using Xunit;

namespace VsParts.Tests
{
    /// <summary>
    /// The package's command target (DbToolsPackage as IOleCommandTarget, as Visual Studio calls it) runs the commands set
    /// up by ShellCommandSetup, CommandRegistrar and StoredCodeCommandBar, by the ids VsCommandRegistrar maps.
    /// </summary>
    public class PackageCommandTests
    {
        static int Exec(uint id)
        {
            Guid cmdSet = GuidList.guidDbToolsCmdSet;
            return ((IOleCommandTarget)VsHost.Package).Exec(ref cmdSet, id, 0, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>The frame the shell creates for a tool window (docked, with its caption) when the package asks for it.</summary>
        static Mock<IVsWindowFrame> ToolWindowFrame(string windowId, string caption)
        {
            var frame = new Mock<IVsWindowFrame> { DefaultValue = DefaultValue.Mock };
            object docked = (int)VSFRAMEMODE.VSFM_Dock;
            object text = caption;
            frame.Setup(f => f.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out docked)).Returns(VSConstants.S_OK);
            frame.Setup(f => f.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out text)).Returns(VSConstants.S_OK);
            var uiShell = Mock.Get((IVsUIShell)VsHost.Site.Services[typeof(SVsUIShell).GUID]);
            Guid window = new Guid(windowId);
            IVsWindowFrame created = frame.Object;
            uiShell.Setup(u => u.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref window, out created)).Returns(VSConstants.S_OK);
            return frame;
        }

        /// <summary>Find Object (id 293): the shell is asked for the Find Object window's frame, which is shown on the find form.</summary>
        [Fact]
        public void FindObjectOpensItsWindow()
        {
            var frame = ToolWindowFrame(ConfigRes.FindObjectWindowId, "Find Object");

            Assert.Equal(VSConstants.S_OK, Exec(293));

            frame.Verify(f => f.Show(), Times.Once());
            Assert.IsType<FindObjectForm>(((IToolWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId)).HostedControl);
        }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// An exception in a command's handler (Data Window, id 290: the host's frame fails to show) ends in 011's error
        /// report form, whose report holds the exception's message; the form's Don't Send button closes it.
        /// </summary>
        [Fact]
        public void CommandErrorOpensTheErrorReport()
        {
            ToolWindowFrame(ConfigRes.DataWindowId, "Data Window").Setup(f => f.Show()).Throws(new InvalidOperationException("The frame can't be shown"));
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
                Assert.Equal(VSConstants.S_OK, Exec(290));
            }
            finally
            {
                closer.Dispose();
            }
            Assert.Contains("Message: The frame can't be shown", report);
        }

        /// <summary>
        /// A toolbar combo box (VsComboBox) keeps its selected item when an item before it is removed and when its text is
        /// set to that item again.
        /// </summary>
        [Fact]
        public void ComboBoxKeepsItsSelectedItem()
        {
            Assert.NotNull(VsHost.Package);
            ICommandBar bar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, "ComboTestBar", "Combo test bar");
            ICommand command = ServiceManager.Commands.AddCommand("ComboTestCommand", ConfigRes.GroupStandard, ConfigRes.CategoryDocument, string.Empty, string.Empty, -1, true, false);
            var combo = (ICommandBarComboBox)bar.AddControl(command, CommandBarControlType.ComboBox, -1);
            combo.AddItem("first");
            combo.AddItem("second");
            combo.AddItem("third");
            combo.Text = "third";

            combo.RemoveItem(0);
            Assert.Equal("third", combo.Text);
            Assert.Equal(1, combo.SelectedIndex);

            combo.Text = "third";
            Assert.Equal(1, combo.SelectedIndex);
        }

        /// <summary>
        /// Next document view (id 562) and previous document view (id 563) step the active document's views in opposite
        /// directions: from the first of three views, next shows the second and previous the third.
        /// </summary>
        [Fact]
        public void NextAndPreviousDocumentViewStepOppositeWays()
        {
            Assert.NotNull(VsHost.Package);
            var views = Enumerable.Range(0, 3).Select(i => Mock.Of<IDocumentView>(v => v.Visible)).ToArray();
            var viewCollection = new Mock<IDocumentViewCollection>();
            viewCollection.As<System.Collections.ICollection>().Setup(c => c.Count).Returns(views.Length);
            viewCollection.Setup(c => c[It.IsAny<int>()]).Returns((int i) => views[i]);
            var window = new Mock<IDocumentWindow>();
            window.SetupProperty(w => w.ActiveView, views[0]);
            window.Setup(w => w.Document).Returns(Mock.Of<IDocument>(d => d.Views == viewCollection.Object));
            PropertyInfo activeWindow = ServiceManager.Windows.GetType().GetProperty("ActiveWindow");
            activeWindow.SetValue(ServiceManager.Windows, window.Object);
            try
            {
                Assert.Equal(VSConstants.S_OK, Exec(562));
                Assert.Same(views[1], window.Object.ActiveView);

                window.Object.ActiveView = views[0];
                Assert.Equal(VSConstants.S_OK, Exec(563));
                Assert.Same(views[2], window.Object.ActiveView);
            }
            finally
            {
                activeWindow.SetValue(ServiceManager.Windows, null);
            }
        }

        /// <summary>A context menu's Popup handlers run before the shell shows the menu, which returns only once it has closed.</summary>
        [Fact]
        public void ContextMenuPopupRunsBeforeTheMenuShows()
        {
            var uiShell = Mock.Get((IVsUIShell)VsHost.Site.Services[typeof(SVsUIShell).GUID]);
            var bar = new VsCommandBar(CommandBarType.PopupMenu, "Popup", "Popup", VsHost.Package);
            bool prepared = false, preparedWhenShown = false;
            bar.Popup += delegate { prepared = true; };
            uiShell.Setup(u => u.ShowContextMenu(0, ref It.Ref<Guid>.IsAny, 1, It.IsAny<POINTS[]>(), It.IsAny<IOleCommandTarget>()))
                .Callback(() => preparedWhenShown = prepared).Returns(VSConstants.S_OK);

            bar.ShowPopup(new System.Drawing.Point(10, 10), null);

            Assert.True(preparedWhenShown);
        }

        /// <summary>A line marker taken out of a text editor's marker list by the marker itself is reported to the editor's listeners once.</summary>
        [Fact]
        public void RemovedTextMarkerIsReportedOnce()
        {
            ITextEditor editor = new VsTextEditor(true, VsTextEditor.EditorType.Sql);
            var markers = (VsTextMarkerCollection)editor.TextMarkers;
            var marker = new VsTextMarker(markers);
            markers.Add(marker);
            int deleted = 0;
            editor.TextMarkerDeleted += delegate { deleted++; };

            markers.Remove(marker);

            Assert.Empty(markers);
            Assert.Equal(1, deleted);
        }

        /// <summary>A pane whose tool window the shell's window service doesn't know.</summary>
        [System.Runtime.InteropServices.Guid("5b8e2f40-7c1d-4e8a-9f36-2d1c0a4b7e91")]
        public class StrayPane : VsToolWindowPane
        {
            public void Start()
            {
                Initialize();
            }
        }

        /// <summary>A pane without its tool window reports every command group as unknown, so the shell asks the next target.</summary>
        [Fact]
        public void PaneWithoutItsToolWindowLeavesCommandsToTheNextTarget()
        {
            Assert.NotNull(VsHost.Package);
            var pane = new StrayPane();
            pane.Start();
            Guid cmdSet = GuidList.guidDbToolsCmdSet;
            OLECMD[] commands = { new OLECMD { cmdID = 293 } };

            Assert.Equal(unchecked((int)0x80040104), pane.QueryStatus(ref cmdSet, 1, commands, IntPtr.Zero));
            Assert.Equal(unchecked((int)0x80040104), pane.Exec(ref cmdSet, 293, 0, IntPtr.Zero, IntPtr.Zero));
        }
    }
}
