/*
 * Ties a command context to a shell command UI context. The constructor fetches
 * IVsMonitorSelection from the package, RegisterUiContext stores a cookie, and the other overrides
 * switch or query the UI context through that cookie.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;


internal class ShellCommandContext
    : CommandContext
{
    private IVsMonitorSelection shellMonitor;
    private uint uiCookie;

    public ShellCommandContext(string name, ContextHost host, JallaRel.DbTools.Vs.DbToolsPackage package)
        :base(name, host)
    {
        // If the service object does not implement IVsMonitorSelection, the as cast leaves
        // shellMonitor null, and each later override then throws NullReferenceException.
        shellMonitor = package.a(typeof(SVsShellMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
    }
    public override void RegisterUiContext(string id)
    {
        base.RegisterUiContext(id);
        System.Guid contextGuid = new System.Guid(this.h());
        // Enable, Disable and IsUiContextActive all pass uiCookie, so this must run first. The
        // HRESULTs from these shell calls are discarded.
        shellMonitor.GetCmdUIContextCookie(ref contextGuid, out uiCookie);
    }
	public override void EnableUiContext ()
	{
        shellMonitor.SetCmdUIContext(uiCookie, 1);
	}
	public override void DisableUiContext ()
	{
        shellMonitor.SetCmdUIContext(uiCookie, 0);
	}
    public override bool IsUiContextActive()
    {
        int active;
        shellMonitor.IsCmdUIContextActive(uiCookie, out active);
        // Any nonzero value counts as active.
        if (active == 0)
        {
            return false;
        }
        return true;
    }
}
