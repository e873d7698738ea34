using System;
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

        /// <summary>Find Object (id 293): the shell is asked for the Find Object window's frame, which is shown on the find form.</summary>
        [Fact]
        public void FindObjectOpensItsWindow()
        {
            var frame = new Mock<IVsWindowFrame> { DefaultValue = DefaultValue.Mock };
            object docked = (int)VSFRAMEMODE.VSFM_Dock;
            object caption = "Find Object";
            frame.Setup(f => f.GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, out docked)).Returns(VSConstants.S_OK);
            frame.Setup(f => f.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out caption)).Returns(VSConstants.S_OK);
            var uiShell = Mock.Get((IVsUIShell)VsHost.Site.Services[typeof(SVsUIShell).GUID]);
            Guid findObject = new Guid(ConfigRes.FindObjectWindowId);
            IVsWindowFrame created = frame.Object;
            uiShell.Setup(u => u.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref findObject, out created)).Returns(VSConstants.S_OK);

            Assert.Equal(VSConstants.S_OK, Exec(293));

            frame.Verify(f => f.Show(), Times.Once());
            Assert.IsType<FindObjectForm>(((IToolWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId)).HostedControl);
        }
    }
}
