namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that a class must implement in order to
	/// serve as a clipboard-user object.
	/// </summary>
	public interface IClipboardUser
	{
		/// <summary>Gets whether the Copy operation is available or not.</summary>
		bool CanCopy { get; }

		/// <summary>Gets whether the Cut operation is available or not.</summary>
		bool CanCut { get; }

		/// <summary>Gets whether the Paste operation is available or not.</summary>
		bool CanPaste { get; }

		/// <summary>Copies the current selection to the clipboard.</summary>
		void Copy();

		/// <summary>Removes the current selection to the clipboard.</summary>
		void Cut();

		/// <summary>Inserts the current contents of the clipboard.</summary>
		void Paste();
	}
}
