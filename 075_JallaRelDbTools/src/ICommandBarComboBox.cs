using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods and properties required for implementing a
	/// ComboBox to a command bar.
	/// </summary>
	public interface ICommandBarComboBox : ICommandBarControl
	{
		/// <summary>Gets or sets the item at the specified position.</summary>
		string this [int index] { get; set; }

		/// <summary>Gets or sets caption visibility.</summary>
		bool CaptionVisible { get; set; }

		/// <summary>Gets the number of items in the ComboBox.</summary>
		int ItemCount { get; }

		/// <summary>Gets or sets current selection.</summary>
		int SelectedIndex { get; set; }

		/// <summary>Gets or sets the inputbox's current text.</summary>
		string Text { get; set; }

		/// <summary>Gets or sets the inputbox's width.</summary>
		int Width { get; set; }

		/// <summary>
		/// Adds an item to the drop-down part of the ComboBox.
		/// </summary>
		/// <param name="item">String to add to the control.</param>
		/// <returns>Zero-based index of the added item.</returns>
		int AddItem(string item);

		/// <summary>
		/// Removes all items in the cached collection.
		/// </summary>
		void ClearItems();

		/// <summary>
		/// Removes the item at the specified position in the cached
		/// collection.
		/// </summary>
		/// <param name="index">Zero-based index to the item that must be removed.</param>
		void RemoveItem(int index);

		/// <summary>Occurs when the selection of a text change.</summary>
		event EventHandler Change;
	}
}
