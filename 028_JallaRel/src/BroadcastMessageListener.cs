/*
 * Collects the package's command bars and keeps the shell's command UI current, while also
 * listening to shell broadcast messages so a popup can be hidden. The constructor registers with
 * the shell and keeps the returned cookie; Unload must run to unregister it before the base class
 * unloads. Every Add overload ends in the three-argument one, which builds a CommandBarImpl tied
 * to the package and stores it in List.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal class BroadcastMessageListener : MouseCloseCommandBars, IVsBroadcastMessageEvents
{
    DbToolsPackage fPackage;
    private uint fCookie;
    private object fLock = new object();

    public BroadcastMessageListener(DbToolsPackage package)
    {
        if (package == null)
            throw new ArgumentNullException("package");
        fPackage = package;

        IVsShell global = (IVsShell)package.GetVsService(typeof(SVsShell).GUID);
        // The cookie is the only handle for undoing this registration in Unload.
        global.AdviseBroadcastMessages(this, out fCookie);
    }

    public override ICommandBar Add(CommandBarType type, string name, string displayName)
    {
        ICommandBar commandBar = new CommandBarImpl(type, name, displayName, fPackage);
        if (commandBar != null)
        {
            List.Add(commandBar);
        }
        return commandBar;
    }

    public override ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position)
    {
        // parentName and position are not passed on, so the bar is built exactly as by the
        // three-argument overload; the command overload below likewise uses only the command's
        // Name and Text.
        return Add(type, name, displayName);
    }

    public override ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position)
    {
        return Add(type, command.Name, command.Text);
    }

    public override void Remove(ICommandBar commandBar)
    {
        commandBar.Delete();
    }

    public override void OnCommandStateChanged(ICommand command)
    {
        UpdateCommands();
    }

    public override void UpdateCommands()
    {
        bool lockWasTaken = false;
        object o = fLock;
        try
        {
            // The ref flag form means Exit in finally runs only when Enter actually took the lock,
            // even if Enter itself throws.
            Monitor.Enter(o, ref lockWasTaken);
            IVsUIShell shell = (IVsUIShell)fPackage.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell));
            shell.UpdateCommandUI(0);
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(o);
            }
        }
    }

    public override void Unload()
    {
        if (fCookie != 0)
        {
            IVsShell global = (IVsShell)Package.GetGlobalService(typeof(SVsShell));
            if (global != null)
            {
                global.UnadviseBroadcastMessages(fCookie);
            }
            // Resetting the cookie makes a second Unload skip the unregister call.
            fCookie = 0;
        }
        base.Unload();
    }

    #region IVsBroadcastMessageEvents Members

    public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
    {
        // Any message id other than 0x1c is ignored, and 0 is returned in every case.
        if (msg == 0x1c)
            HidePopup();
        return 0;
    }

    #endregion
}
