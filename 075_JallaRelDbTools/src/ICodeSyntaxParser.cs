using System;
using System.IO;
using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// This interface defines all operations, properties and events
	/// a code parser must implement in order to participate in
	/// language services provided by the integrated scripting environment.
	/// This includes syntax colorization, code sense completion helpers
	/// and navigation bar population services provided by the text
	/// editor control.
	/// </summary>
	public interface ICodeSyntaxParser : ICloneable
	{
		/// <summary>
		/// Completion provider the parser consults for the document it is parsing. Database-wide
		/// metadata sits in CompletionRepository, whose own CodeCompletionProvider is settable on
		/// its own, so callers should not assume the two are the same object. Compare them, or read
		/// each one where it is needed, rather than caching one in place of the other.
		/// </summary>
		IDbCompletionProvider LocalCompletionProvider { get; }

		/// <summary>
		/// Provides access to the general database metadata
		/// repository, containing all available information
		/// about the database we're parsing against.
		/// </summary>
		IDbCompletionRepository CompletionRepository { get; }

		/// <summary>
		/// Gets or sets the current database against which the code
		/// is being parsed.
		/// </summary>
		string DefaultDatabase { get; set; }

		/// <summary>
		/// Gets or sets the Moniker for the document that is currently
		/// being parsed.
		/// </summary>
		string DocumentMoniker { get; set; }

		/// <summary>
		/// Event raised when a parser has completed a lexical analysis pass
		/// over a document's contents.
		/// </summary>
		event EventHandler TextReparsed;

		/// <summary>
		/// Gets a collection used by the editor control to retrieve information
		/// used to provide outlining services for the source code.
		/// Typically, the content of this collection will consist of either
		/// strings containing text to be outlined, or Region structures
		/// with specific range-blocks to be outlined. Note that the parser
		/// must include the text of nested collapsible regions in the collection
		/// in some specific order (root nodes first) so the editor can
		/// process them in a general fashion.
		/// </summary>
		System.Collections.ICollection Contours { get; }

		/// <summary>
		/// Returns the GUID of language which governs the area of text
		/// specified by the Point structure passed in the call. This
		/// method is typically called by the editor control and other
		/// debugging service providers that need to identify the
		/// language context of the source document.
		/// </summary>
		Guid GetLanguageId(Point position);

		/// <summary>
		/// Returns a compiled (macro-expanded) form of the source
		/// buffer. Most SQL compilers require more than just
		/// syntactic parsing to produce an object that can be
		/// executed, because they usually include ? placeholders
		/// for parameter values that shouldn't be included directly
		/// into SQL text for security reasons.
		/// </summary>
		string GetCompiledSource(string source, bool debugInfo);

		/// <summary>
		/// Returns a text snippet to be displayed in a tooltip window
		/// in the context of the editor for assistance purposes.
		/// </summary>
		string GetTipText(Point textPos, out Point startPos, out Point endPos);

		/// <summary>
		/// Returns the style index associated to a lexical token.
		/// </summary>
		int GetTokenStyle(int token);

		/// <summary>
		/// Checks whether a place in the source text corresponds to
		/// a valid breakpoint (e.g. no comments or blanks).
		/// </summary>
		bool IsBreakpointValid(Point position, System.Guid engineId,
			ref Rectangle textSpan);

		/// <summary>
		/// Allows the parser to test whether a token corresponds to a
		/// language keyword or not.
		/// </summary>
		bool IsKeyword(int token);

		/// <summary>
		/// Creates a copy of the ICodeSyntaxParser's content buffer (source),
		/// without its lined objects. Stops parsing in the event of a syntax
		/// error.
		///</summary>
		/// <param name="snippetCode">Actual code under the cursor.</param>
		/// <param name="baseCode">Base code lining the snippet, if any.</param>
		///
		/// <returns>Content buffer with syntax errors, if any.</returns>
		string ReparseSnippet(StringReader snippetCode, StringReader baseCode);

		/// <summary>
		/// Returns a new navigation bar object that the editor uses
		/// to populate its navigation dropdowns.
		/// </summary>
		ICodeNavigationBar CreateNavigationBar();

		/// <summary>
		/// Allows the code parser to identify tokens used to open ags in
		/// regions and code-completion dropdowns. Some parser require the
		/// client application to respect a LIFO technique for determining
		/// when the code-completion dropdown must be opened, and can
		/// return a value different than one of the standard trigger chars
		/// in everycase.
		/// </summary>
		char GetCompletionTrigger(string line, int pos);

		/// <summary>
		/// Looks for an object within the parse tree/cache, whose definition maps
		/// to a particular source code position passed as parameter. The boolean
		/// argument tells the parser to return the top-level object corresponding
		/// to that position instead of returning the lower-level one.
		/// </summary>
		object FindNode(Point position, bool topLevel);

		/// <summary>
		/// Allows the parser to return information about the character
		/// required to open identifiers whose names contain spaces
		/// or other non-standard character codes (double quotes, brackets
		/// or back ticks). This information is used by the editor UI
		/// to assist in the generation of autocompletion tables.
		/// </summary>
		char IdentifierQuote { get; }

		/// <summary>
		/// Returns a string containing characters (other than alphanumeric
		/// ones) that can be contained in a valid identifier. This information
		/// is required by the editor control to auto completion engine,
		/// which must keep track of this exceptions while determining
		/// when the memberlist must be updated upon backspace operations.
		/// </summary>
		string IdentifierAllows { get; }

	}
}
