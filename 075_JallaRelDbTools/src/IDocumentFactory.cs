using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by an object managing the
	/// creation of documents of a given type.
	/// </summary>
	public interface IDocumentFactory
	{
		/// <summary>
		/// Creates a document to be shown in the DocumentWindow interface
		/// either from the queue or directly. This method must be
		/// implemented by the factory, and may be treated as the
		/// provider's main entry point.
		/// </summary>
		/// <param name="moniker">Filename, URL or path to the document to be activated.</param>
		/// <param name="view">Name of the view to be activated; the factory may change it to the view it opens.</param>
		/// <param name="createNew">Whether to open a new document or activate a previously opened one.</param>
		/// <param name="hierarchy">The hierarchy that groups these documents.</param>
		/// <param name="item">The item in the hierarchy associated with this document.</param>
		/// <returns>An instance of the newly created IDocument.</returns>
		IDocument CreateDocument(string moniker, ref string view, bool createNew, IHierarchy hierarchy, INode item);
	}
}
