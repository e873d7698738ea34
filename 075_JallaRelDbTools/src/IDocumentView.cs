using System.Windows.Forms;
using JallaRel.DbTools;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties of an object used for hosting a view
	/// in an IOsUDB document window.
	/// </summary>
	public interface IDocumentView
	{
		/// <summary>
		/// Gets a string containing the caption to be displayed in the document window's
		/// tab control's tab.
		/// </summary>
		string Caption { get; }

		/// <summary>Gets the command bar context associated with this view.</summary>
		/// <summary>The name of the command bar context of the view.</summary>
		string CommandBarContext { get; }

		/// <summary>Gets the name of the keyboard shortcut context associated with this view.</summary>
		string ShortcutContext { get; }

		/// <summary>Gets the name of the view.</summary>
		string Name { get; }

		/// <summary>Gets the index of the 32x32 image associated with this view.</summary>
		int ImageId { get; }

		/// <summary>Gets the index of the 16x16 image associated with this view.</summary>
		int SmallIconId { get; }

		/// <summary>Gets a reference to the Windows Control that implements this view.</summary>
		Control Control { get; }

		/// <summary>Gets or sets a boolean value indicating that the document window tab control's tab is visible.</summary>
		bool Visible { get; set;}
	}
}
