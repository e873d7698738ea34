namespace JallaRel.DbTools
{
	/// <summary>Defines the properties exposed by an IOsUDB intelligent source code document.</summary>
	public interface IDocumentContext
	{
		/// <summary>Gets a string containing the full path to the file loaded by this document.</summary>
		string Document { get; }

		/// <summary>Gets the type of the provider that this document implements.</summary>
		System.Guid Provider { get; }

		/// <summary>Gets part of the script document with valid SQL source.</summary>
		System.Drawing.Rectangle SourceRange { get; }

		/// <summary>Gets the statement in the source document the document context belongs to.</summary>
		System.Drawing.Rectangle StatementRange { get; }
	}
}
