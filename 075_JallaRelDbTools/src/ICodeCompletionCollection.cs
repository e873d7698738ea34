using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods required by a collection of
	/// code-completion elements.
	/// </summary>
	public interface ICodeCompletionCollection : ICollection
	{
		/// <summary>
		/// Gets the code completion object at the specified
		/// position in the collection.
		/// </summary>
		ICodeCompletion this[int index] { get; }

		/// <summary>
		/// Adds a new code-completion element to the collection.
		/// </summary>
		void Add(ICodeCompletion completion);

		/// <summary>
		/// Copies the contents of the specified collection to
		/// the current collection.
		/// </summary>
		/// <param name="completions">Collection to be copied.</param>
		void AddRange(ICodeCompletionCollection completions);

		/// <summary>
		/// Removes the specified code-completion element
		/// from the collection.
		/// </summary>
		/// <param name="completion">
		/// Element to be removed from the collection.
		/// </param>
		void Remove(ICodeCompletion completion);
	}
}
