using System;

namespace JallaRel.DbTools
{
	#region CommandBarControlType Enum

	/// <summary>
	/// Specifies the type of command bar control
	/// </summary>
	public enum CommandBarControlType
	{
		/// <summary>
		/// Button is 0, so it is the default for an uninitialized field.
		/// </summary>
		Button,		// Control is a button (usually used on toolbars).
		ComboBox,	// Control is a combo box.
		DropDown,	// Control is a drop down list box.
		MruEdit,	// Control is MRU (Most Recently Used) drop down combobox.
		/// <summary>
		/// Popup here is a control kind; CommandBarType has its own Popup member.
		/// </summary>
		Popup,	// Control is a sub-menu (using a popup command bar).
		// Kinds of the shell's controls over XtraBars.
		MenuItem,
		SplitMenu,
		DropDownCombo,
		MRUDropDownCombo,
		EditableCombo,
		ListCombo,
		ListBox,
		// A control that begins a group (a separator before it).
		Separator,
		MruCombo = MruEdit,
		cbcMenuItem = MenuItem
	}
	#endregion
}
