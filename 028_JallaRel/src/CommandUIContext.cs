/*
 * Binds a named command bar context to a Visual Studio command UI context through the shell's
 * selection monitor service. Assigning Id turns its Guid into a cookie, and Activate, Deactivate,
 * IsActive and GetCookie all work on that cookie. Id must therefore be set before any of them is
 * used.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Vs;

//**************************************************************************
internal sealed class CommandUIContext : CommandBarContext
{
    private IVsMonitorSelection m_monitorSelection;
    private uint m_uiCookie;

    public CommandUIContext(string name, CommandBarContextCollection parent, 
		DbToolsPackage pPackage) : base(name, parent)
    {
        m_monitorSelection = pPackage.GetVsService(
			typeof(SVsShellMonitorSelection), 
			typeof(IVsMonitorSelection)) as IVsMonitorSelection;
	}
    //**********************************************************************
    public override string Id
    {
        set
        {
            // The base setter stores the value first, and the Guid is then parsed from what the
            // getter returns. A string that is not a valid Guid makes the Guid constructor throw
            // here.
            base.Id = value;

            Guid guid = new Guid(this.Id);
            m_monitorSelection.GetCmdUIContextCookie(ref guid, out m_uiCookie);
        }
    }
    //**********************************************************************
    protected override void Activate()
    {
        m_monitorSelection.SetCmdUIContext(m_uiCookie, 1);
    }
    //**********************************************************************
    protected override void Deactivate()
    {
        m_monitorSelection.SetCmdUIContext(m_uiCookie, 0);
    }
    //**********************************************************************
    public override bool IsActive
    {
        get
        {
            int pfActive;
            m_monitorSelection.IsCmdUIContextActive(m_uiCookie, out pfActive);
            // The shell reports activity as an int, and any nonzero value counts as active.
            if (pfActive == 0)
                return false;

            return true;
        }
    }
    //**********************************************************************
    internal uint GetCookie()
    {
        return this.m_uiCookie;
    }
}
