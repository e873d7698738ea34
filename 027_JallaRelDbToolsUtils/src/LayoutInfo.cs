using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// What RegUtils saves and restores of a window.
	/// </summary>
	[Flags]
	public enum LayoutInfo
	{
		None = 0,
		Position = 1,
		Size = 2,
		/// <summary>Whether the window is maximized.</summary>
		WindowState = 4,
		Maximized = Position | Size | WindowState,
		LI_INCLUDES_FORMPOSSIZESTATE = Position | Size | WindowState,
		/// <summary>A fixed-size dialog with its buttons in a footer: only its position is kept.</summary>
		Footer = Position,
		/// <summary>Older names: a resizable dialog whose place (left edge) and size (bottom) are kept.</summary>
		FixedLeft = Position,
		FixedBottom = Size,
		/// <summary>The name the MySQL service connection dialog gives the position.</summary>
		Location = Position,
		/// <summary>The name the project's connection dialog gives a dialog whose place and size are kept.</summary>
		Options = Position | Size,
		/// <summary>The names the parameter dialogs give: a resizable dialog (its state kept too, as its twin's
		/// BoundsSize | WindowState says), and a value editor whose place and size are kept.</summary>
		AutoSize = Position | Size | WindowState,
		BOTH = Position | Size,
		/// <summary>The duplicate dialogs' names: a dialog of fixed height whose place is kept, and a resizable
		/// one whose place and state are kept but not its size.</summary>
		WithoutVertFlags = Position,
		WithoutFormSize = Position | WindowState,
		/// <summary>The connection editor's name: a dialog centred on its owner whose size is kept, not its place.</summary>
		CenterOwner = Size
	}
}
