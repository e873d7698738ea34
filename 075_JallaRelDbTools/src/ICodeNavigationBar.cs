using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented
	/// by a code navigation bar object.
	/// </summary>
	public interface ICodeNavigationBar : IDisposable
	{
		/// <summary>
		/// Gets the imagelist that can be used to associate icons to
		/// the navigation bar for display purposes.
		/// </summary>
		ImageList ImageList { get; }

		/// <summary>
		/// Gets the code parser associated with the navigation bar.
		/// The navigation bar objects queries the parser to
		/// retrieve parsed information that is used to populated
		/// their navigation dropdowns.
		/// </summary>
		ICodeSyntaxParser Parser { get; }

		/// <summary>
		/// Event received by the editor control whenever the navigation
		/// bar needs its' dropdowns to be synchronized with the current
		/// cursor position.
		/// </summary>
		event EventHandler SynchRequired;

		/// <summary>
		/// Synchronizes all navigation bar dropdowns, in response
		/// to a query by the editor control.
		/// </summary>
		/// <param name="posInText">Current position in the document being edited.</param>
		void Synchronize(Point posInText);

		/// <summary>
		/// Returns the total number of items in the specified dropdown.
		/// </summary>
		/// <param name="combo">Identifies the navigation bar dropdown.</param>
		/// <returns>Number of items in the dropdown</returns>
		int GetItemsNumber(int combo);

		/// <summary>
		/// Returns the index of the selected item in the specified dropdown.
		/// </summary>
		/// <param name="combo">Identifies the navigation bar dropdown.</param>
		/// <returns></returns>
		int GetSelectedIndex(int combo);

		/// <summary>
		/// Returns the text displayed for the item specified in the designated
		/// dropdown.
		/// </summary>
		/// <param name="combo">Identifies the navigation bar dropdown.</param>
		/// <param name="item">Zero-based index to an item within the specified dropdown.</param>
		/// <returns>String containing the contents of the requested item.</returns>
		string GetItemText(int combo, int item);

		/// <summary>
		/// Returns the image index of the icon associated to the specified
		/// navigation bar item.
		/// </summary>
		/// <param name="combo">Identifies the navigation bar dropdown.</param>
		/// <param name="item">Zero-based index to an item within the specified dropdown.</param>
		/// <returns>Integer containing the image index associated to the icon, or -1 if not applicable.</returns>
		int GetItemImageIndex(int combo, int item);

		/// <summary>
		/// Gets a reference to the span of text identified by the specified
		/// navigation bar item.
		/// </summary>
		/// <param name="combo">Identifies the navigation bar dropdown.</param>
		/// <param name="item">Zero-based index to an item within the specified dropdown.</param>
		/// <returns>Rectangle structure (treated as a text span) used to identify the code item.</returns>
		Rectangle GetItemTextSpan(int combo, int item);
	}
}
