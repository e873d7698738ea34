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
		/// <summary>Closes the documents, saving them as the options say; false when the user cancels.</summary>
		bool CloseDocuments(IList documents, SaveOptions options);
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

		/// <summary>Saves the document as the options say (SaveAs: with a file dialog; Force: even if unmodified).</summary>
		bool SaveDocument(IDocument document, SaveOptions options, string newFileName);
		
		bool SaveDocuments(IList documents);
		bool SaveDocuments(IList documents, SaveOptions options);
		/// <summary>The same as the other CreateDocument, with the view before the provider.</summary>
		IDocument CreateDocument(string moniker, string view, Guid provider, bool createNew,
			IHierarchy hierarchy, INode item);
		void OnDocumentChanged(DocumentEventArgs e);
		/// <summary>Tells the service that the document changed (saved: by being saved).</summary>
		void NotifyDocumentChanged(IDocument document, bool saved);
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
