using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by a colection cache
	/// viewer associated with the IOsUDB services.
	/// </summary>
	public interface IDbObjectCollectionViewer
	{
		/// <summary>
		/// Returns the currently selected object, if any, on the
		/// viewer's tree.
		/// </summary>
		object SelectedObject { get; }

		/// <summary>
		/// Reloads objects from an already existing collection, emptying the view previously.
		/// </summary>
		/// <param name="dbObjectCollection">
		/// An already existing IDbObjectCollection containing the IDbObjects to reload the cache with.
		/// </param>
		void Reload(IDbObjectCollection dbObjectCollection);

		/// <summary>Fired when an item has been selected; particularly useful for multiple selection scenarios.</summary>
		event EventHandler ObjectSelected;

		/// <summary>
		/// Raised when the selection of the viewer has been changed to a different
		/// value by the user.
		/// </summary>
		event EventHandler SelectionChanged;
	}
}
