/*
 * Connects command bars to the Visual Studio shell and passes shell broadcast messages back into
 * the command bar list. The constructor subscribes to shell broadcasts and keeps the token, and
 * Unload must run to unsubscribe. Add overloads create CommandBar objects bound to the package and
 * put them in the inherited List. Command refreshes all go through one shell UI update call, which
 * is serialized by a private lock. A WM_ACTIVATEAPP broadcast is turned into the base AppActivated
 * call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal class CommandBarManager : CommandBarList2, IVsBroadcastMessageEvents
{
	private const uint WM_ACTIVATEAPP = 0x001C;

	public CommandBarManager(DbToolsPackage package)
	{
		// The lock object is created before the package is checked, so it already exists even when
		// the constructor throws.
		this.syncObj = new object();
		
		if (package == null)
		{
			throw new ArgumentNullException("package");
		}

		_package = package;

		IVsShell vsShell = (IVsShell)package.GetService(typeof(SVsShell).GUID);
		// The shell stores this object as a listener until UnadviseBroadcastMessages is called
		// with _adviseToken in Unload.
		vsShell.AdviseBroadcastMessages(this, out _adviseToken);
	}
	
	#region Methods
	
	public override ICommandBar Add(CommandBarType type, string name, string text)
	{
		ICommandBar cmdBar = new CommandBar(type, name, text, _package);
		if (cmdBar != null)
		{
			List.Add(cmdBar);
		}

		return cmdBar;
	}

	public override ICommandBar Add(CommandBarType type, string name, string text, string clsid, int flags)
	{
		return Add(type, text, clsid);
	}

	public override ICommandBar Add(ICommand cmd, CommandBarType type, string parentMenuName, int flags)
	{
		return Add(type, cmd.Name, cmd.Text);
	}

	public override void Remove(ICommandBar cmdBar)
	{
		cmdBar.Delete();
	}
	
	public override void RefreshCommand(ICommand cmd)
	{
		// Every command refresh asks the shell to update all command UI.
		this.UpdateCommandUI2();
	}
	
	public override void UpdateCommandUI2()
	{
		// The lock makes sure only one thread calls UpdateCommandUI at a time.
		lock (syncObj)
		{
			((IVsUIShell)_package.GetService(typeof(SVsUIShell), typeof(IVsUIShell))).UpdateCommandUI(0);
		}
	}

	public override void Unload()
	{
		// A zero token means there is no subscription, so Unload can run more than once.
		if (_adviseToken != 0)
		{
			IVsShell vsShell = (IVsShell)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsShell));
			if (vsShell != null)
			{
				vsShell.UnadviseBroadcastMessages(_adviseToken);
			}
			
			_adviseToken = 0;
		}
		
		base.Unload();
	}
	
	#endregion

	#region IVsBroadcastMessageEvents Members

	public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
	{
		if (msg == WM_ACTIVATEAPP)
		{
			AppActivated();
		}
		// Returns 0 (S_OK) for every message, including ones it ignores.
		return 0;
	}

	#endregion
	
	#region Fields
	
	private DbToolsPackage _package;
	private uint _adviseToken;
	private object syncObj;
	
	#endregion
}
