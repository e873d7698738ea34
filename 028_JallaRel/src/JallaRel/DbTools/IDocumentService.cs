/*
 * Declares the contract for the document collection: creating, closing, saving and finding
 * documents, registering document factories, indexed access, and the events raised as documents
 * are activated, deactivated, changed, saved and closed. Derived services implement the
 * SaveChanges and prompt forms, while the abstract base adds SaveOptions overloads on top of them.
 * Add and Remove return ints; in the base class Remove gives 0 when the document is found and -1
 * otherwise.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{

	/// <summary>
	/// The real categories use 0 to 2, and Invalid is -1, outside that range.
	/// </summary>
	public enum DocumentCategory
	{
		 DataDocument = 0,
		 SchemaDocument = 1,
 		 TextDocument = 2,
		 Invalid = -1
	}

	//-------------------------------------------------------------------------
	internal delegate void DocumentSavedEventHandler(object sender, DocumentSavedEventArgs e);

	//-------------------------------------------------------------------------
	internal interface IDocumentService : ICollection
	{
		//---------------------------------------------------------------------
		void Unload();

		//---------------------------------------------------------------------
		IDocument CreateDocument(string moniker, Guid provider,
			 string view, bool createNew, IHierarchy hierarchy, INode item);

		//---------------------------------------------------------------------
		bool CloseDocument(IDocument document, SaveChanges saveChanges);

		//---------------------------------------------------------------------
		bool CloseDocuments(IList documents, SaveChanges saveChanges);

		//---------------------------------------------------------------------
		int Add(IDocument document);

		//---------------------------------------------------------------------
		int Remove(IDocument document);

		//---------------------------------------------------------------------
		IDocument FindDocument(string moniker);

		//---------------------------------------------------------------------
		bool SaveDocument(IDocument document, bool prompt, string newFileName);

		//---------------------------------------------------------------------
		bool SaveDocuments(IList documents);

		//---------------------------------------------------------------------
		void RegisterDocumentFactory(IDocumentFactory factory);

		#region Document related events
		//---------------------------------------------------------------------
		IDocument this[int index] { get; }

		//---------------------------------------------------------------------
		event EventHandler ActiveDocumentChanged;

		//---------------------------------------------------------------------
		event DocumentEventHandler DocumentActivated;

		//---------------------------------------------------------------------
		event DocumentEventHandler DocumentClosing;

		//---------------------------------------------------------------------
		event DocumentEventHandler DocumentClosed;

		//---------------------------------------------------------------------
		event DocumentEventHandler DocumentDeactivated;

		//---------------------------------------------------------------------
		event DocumentSavedEventHandler DocumentSaved;

		//---------------------------------------------------------------------
		event DocumentEventHandler DocumentChanged;
		#endregion
	}
}
