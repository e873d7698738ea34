using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by an object exposing the service
	/// that IOsUDB defines for handling the IOsUDB document hierarchy. The document
	/// hierarchy is exposed in the editor UI as the list of open
	/// documents.
	/// </summary>
	[System.Runtime.InteropServices.Guid("57188934-23D9-464F-8D70-AC1B4F58617B")]
	public interface IDocumentService : IService, ICollection
	{
		IDocument this[int index] { get; }

		IDocument ActiveDocument { get; set; }

		/// <summary>
		/// saveChanges decides what happens to modified documents before they close; the list
		/// overload applies the same choice to all of them.
		/// </summary>
		bool CloseDocument(IDocument document, SaveChanges saveChanges);
		bool CloseDocuments(IList documents, SaveChanges saveChanges);
		/// <summary>
		/// Takes the same arguments as IDocumentFactory.CreateDocument, plus the provider id that
		/// matches IDocumentFactory.Provider on a registered factory.
		/// </summary>
		IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew,
			IHierarchy hierarchy, INode item);
		/// <summary>
		/// A document can only be created for a provider once a factory with that Provider is
		/// registered.
		/// </summary>
		void RegisterDocumentFactory(IDocumentFactory factory);
		
		/// <overloads>Saves the currently active document with the specified name, or the file name if not specified.</overloads>
		/// <summary>
		/// Saves the currently active document with the specified name, or the file name if not specified.
		/// </summary>
		/// <param name="document">Document to be saved.</param>
		/// <param name="prompt">Indicates if FileDialog must be shown to prompt for new file name or not.</param>
		/// <param name="newFileName">Destination file name; if null, prompt will be shown to get one.</param>
		bool SaveDocument(IDocument document, bool prompt, string newFileName);
		
		bool SaveDocuments(IList documents);
		void OnDocumentChanged(DocumentEventArgs e);
		/// <summary>
		/// Looks up a document by the moniker it was created with.
		/// </summary>
		IDocument FindDocument(string moniker);
		
		/// <summary>Raised when the active IDocument in the application changes.</summary>
		event EventHandler ActiveDocumentChanged;
		event DocumentEventHandler DocumentActivated;
		event DocumentEventHandler DocumentClosing;
		event DocumentEventHandler DocumentClosed;
		event DocumentEventHandler DocumentDeactivated;
		event DocumentSavedEventHandler DocumentSaved;
		event DocumentEventHandler DocumentChanged;
	}
}
