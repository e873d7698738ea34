using System;

namespace JallaRel.DbTools
{
	#region CommandBarType Enum

	/// <summary>
	/// Specifies the type of command bar
	/// </summary>
	public enum CommandBarType
	{
		/// <summary>
		/// Menu is 0, so it is the default for an uninitialized field.
		/// </summary>
		Menu,	// Command bar is for a menu.
		Popup,	// Command bar is for a popup menu.
		ToolBar,	// Command bar is for a toolbar.
		// Kinds of the shell's command bars over XtraBars: the main menu bar, a context menu, a
		// drop-down list of a list command, and a bar of no kind of its own.
		MenuBar,
		PopupMenu,
		ListBox,
		Bar,
		Toolbar = ToolBar,
		// The names the debugger's and text editor's set-up (DebuggerUI, TextEditorUI) give a toolbar and a submenu.
		DockingWindow = ToolBar,
		Docking = ToolBar,
		SubMenu = Menu
	}
	#endregion
}
