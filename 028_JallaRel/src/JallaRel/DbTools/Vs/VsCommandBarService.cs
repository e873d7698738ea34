/*
 * Manages command bars for the Visual Studio shell. Bars are created as VsCommandBar objects tied
 * to the package, and refreshing commands asks the shell to re-query command state. The
 * constructor subscribes to shell broadcast messages and keeps the cookie until Unload
 * unsubscribes; while subscribed, a change in application activation hides any open popup.
 */
using System;
namespace JallaRel.DbTools.Vs
{
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Oe = Microsoft.VisualStudio.OLE.Interop;
    using Cm = System.ComponentModel;

    /// <summary>
    /// Provides the dynamic command bars used by the development environment.
    /// </summary>
    internal class VsCommandBarService : IdeCommandBarService, IVsBroadcastMessageEvents
    {
        // window message sent on application activation changes
        private const uint WM_ACTIVATEAPP = 0x001C;

        // internal fields
        private DbToolsPackage _package;
        /// <summary>
        /// Nonzero while subscribed to shell broadcasts; Unload resets it to zero so that a second
        /// Unload skips the unsubscribe.
        /// </summary>
        private uint _cookie;
        private object _syncRoot = new object();

        #region Constructor
        public VsCommandBarService(DbToolsPackage package)
        {
            if (package == null)
                throw new ArgumentNullException("package");

            _package = package;

            // listen to shell events
            IVsShell vsShell = (IVsShell)(package.GetVsService(typeof(SVsShell).GUID));
            // The shell passes each broadcast to this instance's OnBroadcastMessage until
            // UnadviseBroadcastMessages is called with the cookie returned here.
            vsShell.AdviseBroadcastMessages(this, out _cookie);
        }
        #endregion
    
        #region Command Bar Registration
        public override ICommandBar Add(CommandBarType type, string name, string displayName)
        {
            ICommandBar commandBar = new VsCommandBar(type, name, displayName, _package);
            if (commandBar != null)
                List.Add(commandBar);
            return commandBar;
        }
        public override ICommandBar Add(
            CommandBarType type, string parentName, string name, string displayName, int position)
        {
            // The parent name and position are not used; this overload and the command-based one
            // create a top-level bar the same way the three-argument Add does.
            return Add(type, name, displayName);
        }
        public override ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position)
        {
            // The command's name and text become the bar's name and display name.
            return Add(type, command.Name, command.Text);
        }
        public override void Remove(ICommandBar commandBar)
        {
            // Only asks the bar to delete itself; the bar is not taken out of List here.
            commandBar.Delete();
        }
        #endregion
        
        #region Event Registration
        public override void OnCommandStateChanged(ICommand command)
        {
            UpdateCommands();
        }
        #endregion

        #region Refresh dynamic command bars
        public override void UpdateCommands()
        {
            lock (_syncRoot)
            {
                IVsUIShell vsUIShell = (IVsUIShell)_package.GetVsService(
                    typeof(SVsUIShell), typeof(IVsUIShell));
                // Passing 0 asks the shell to refresh command state on its next update rather than
                // immediately. The lock keeps concurrent callers from overlapping.
                vsUIShell.UpdateCommandUI(0);
            }
        }
        #endregion

        #region Disconnection
        public override void Unload()
        {
            // remove shell listener
            if (_cookie != 0)
            {
                // Looked up through the global service provider. If the shell service is gone, the
                // cookie is still cleared.
                IVsShell vsShell = (IVsShell)Package.GetGlobalService(typeof(SVsShell));
                if (vsShell != null)
                    vsShell.UnadviseBroadcastMessages(_cookie);
                _cookie = 0;
            }

            // unload base
            base.Unload();
        }
        #endregion

        #region IVsBroacastMessageEvents
        public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
        {
            // when shell activation changes - hide popups
            if (msg == WM_ACTIVATEAPP)
                HidePopup();
            // S_OK is returned for every message, whether or not it was handled.
            return VSConstants.S_OK;
        }
        #endregion
    }
}
