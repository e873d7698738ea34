namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by a class
	/// used by the text editor to fill the code completion
	/// drop-down list.
	/// </summary>
	public interface ICodeCompletionList
	{
		/// <summary>
		/// Gets a boolean value indicating whether a prefix match is
		/// available after doing a search using the
		/// <see cref="ICodeCompletionList.FindMember" /> method.
		/// </summary>
		bool MaxMatch { get; }

		/// <summary>
		/// Position the cursor in the item that best matches
		/// the specified search criteria.
		/// </summary>
		/// <param name="text">String containing the search criteria.</param>
		/// <param name="singular">Indicates if the search matched a single member rather than a collection node.</param>
		/// <returns>A zero-based index for the retrieved member.</returns>
		int FindMember(string text, out bool singular);

		/// <summary>
		/// Inserts the completion text associated with the active code completion
		/// item into the text being edited.
		/// </summary>
		/// <param name="index">Index to the completion item to be committed.</param>
		/// <returns>True if full string match exists; otherwise, false.</returns>
		bool GetFullMatch(int index);
	}
}
