/*
 * Declares one control on a command bar: its caption, position, shortcut and state, the ICommand
 * it runs and the bar that holds it.
 */
using System;

namespace JallaRel.DbTools
{
	public interface ICommandBarControl
	{
		string Caption { get; set; }

        ICommand Command { get;}

		bool Enabled { get; set; }

		int Position { get; set; }

		IShortcutTableEntry Shortcut { get; set; }

		string ToolTip { get; set; }

		CommandBarControlType Type { get; }

		bool Visible { get;set; }

		/// <summary>The bar that holds the control.</summary>
		ICommandBar ParentBar { get; }
	}
}
