/*
 * Builds the IBC product menu for the IDE. The constructor passes the menu's captions and names to
 * the shared product-menu base and wires the About handler. AddItems then lets the base create the
 * menu and, only on success, fills its submenu in a fixed order: optional monitor launcher,
 * wizards, FAQ and help, web links, then About. The remaining methods are click handlers that open
 * web pages, launch the monitor executable or show the About box.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCMenu")]
	public partial class TIBCMenu : TDAProductMenu
	{
		internal void HomePageItemClick(object Sender, System.EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example");
		}
		internal void IbDacPageItemClick(object Sender, System.EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/ibdac");
		}
		internal void AboutItemClick(object Sender, System.EventArgs E)
		{
			JallaRel.IbDac.Design.Units.IBCAbout.ShowAbout();
		}
		internal void DBMonitorItemClick(object Sender, System.EventArgs E)
		{
			// Opens the executable path returned by WhereMonitor through the shell, shown
			// normally, with empty parameters and working directory.
			Borland.Vcl.Units.ShellAPI.ShellExecute(System.IntPtr.Zero, "open", DBMonitorClient.WhereMonitor(), "", "", Borland.Vcl.Units.Windows.SW_SHOW);
		}
		internal void DBMonitorPageItemClick(object Sender, System.EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/dbmonitor/dbmon.exe");
		}
		public TIBCMenu() : base(JallaRel.IbDac.Design.Units.IBCMenu.sCRMenuName, JallaRel.IbDac.Design.Units.IBCMenu.sAboutItemCaption, JallaRel.IbDac.Design.Units.IBCMenu.sAboutItemName, JallaRel.IbDac.Design.Units.IBCMenu.sInterBaseMenu, JallaRel.IbDac.Design.Units.IBCMenu.sIBDACMenu)
		{
			// Assigned here so that AddAbout, which AddItems calls last, has a handler to attach.
			this.FAboutClickEvent = new TDAMenuClickEvent(this.AboutItemClick);
		}
		public override System.Boolean AddItems([THandle] System.IntPtr Instance)
		{
			System.Boolean result = false;
			TDAMenu vMenu = null;
			// When the base fails to build the menu, nothing is added and false is returned.
			result = base.AddItems(Instance);
			if (result)
			{
				vMenu = this.SubMenu;
				// The launcher item appears only when a monitor is found; the web page link for
				// the monitor is added either way.
				if (DBMonitorClient.HasMonitor())
				{
					vMenu.Add(JallaRel.IbDac.Design.Units.IBCMenu.sDBMonitorItemCaption, JallaRel.IbDac.Design.Units.IBCMenu.sDBMonitorItemName, new TDAMenuClickEvent(this.DBMonitorItemClick), -1);
				}
				vMenu.AddWizards();
				vMenu.AddSeparator();
				vMenu.AddFAQ(JallaRel.IbDac.Design.Units.IBCMenu.sFAQCaption, JallaRel.IbDac.Design.Units.IBCMenu.sFAQName, "IbDac");
				vMenu.AddHelp(JallaRel.IbDac.Design.Units.IBCMenu.sHelpItemCaption, JallaRel.IbDac.Design.Units.IBCMenu.sHelpItemName, "IbDac");
				vMenu.AddSeparator();
				vMenu.Add(JallaRel.IbDac.Design.Units.IBCMenu.sHomePageCaption, JallaRel.IbDac.Design.Units.IBCMenu.sHomePageName, new TDAMenuClickEvent(this.HomePageItemClick), -1);
				vMenu.Add(JallaRel.IbDac.Design.Units.IBCMenu.sIbDacPageCaption, JallaRel.IbDac.Design.Units.IBCMenu.sIbDacPageName, new TDAMenuClickEvent(this.IbDacPageItemClick), -1);
				vMenu.Add(JallaRel.IbDac.Design.Units.IBCMenu.sDBMonitorPageCaption, JallaRel.IbDac.Design.Units.IBCMenu.sDBMonitorPageName, new TDAMenuClickEvent(this.DBMonitorPageItemClick), -1);
				vMenu.AddSeparator();
				this.AddAbout();
			}
			return result;
		}
			static TIBCMenu()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCMenu).TypeHandle);
		}
	} 
} 
