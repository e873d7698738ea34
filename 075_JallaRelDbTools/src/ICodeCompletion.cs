namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods required for providing
	/// code-completion information to a text editor.
	/// </summary>
	public interface ICodeCompletion
	{
		/// <summary>
		/// Gets a string containing the data type of the code
		/// completion element.
		/// </summary>
		string DataType { get; set; }

		/// <summary>
		/// Gets a string containing the fully-qualified name of the
		/// code completion element.
		/// </summary>
		string FullName { get; }

		/// <summary>
		/// Gets or sets the child members of the code completion
		/// element.
		/// </summary>
		ICodeCompletionCollection Members { get; set; }

		/// <summary>
		/// Gets or sets the parse node containing optional navigation
		/// information.
		/// </summary>
		object SyntaxNode { get; set; }

		/// <summary>
		/// Gets a string containing the parent name of the
		/// completion.
		/// </summary>
		string Parent { get; }

		/// <summary>
		/// Gets a bit flag denoting the type of the
		/// code completion element.
		/// </summary>
		long Type { get; }

		/// <summary>
		/// Gets a boolean value indicating if the code completion 
		/// element is unsigned.
		/// </summary>
		bool Unsigned { get; }

		/// <summary>
		/// Navigates to the spot in the source code where the
		/// code completion element is defined. You can use
		/// the <see cref="ICodeCompletion.SyntaxNode"/> property to
		/// get positioning information for the element in the source
		/// code.
		/// </summary>
		/// <param name="editor">Editor in which the datatype is defined.</param>
		void Navigate(ITextEditor editor);
	}
}
