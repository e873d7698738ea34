using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented
	/// by the object controlling a document to be editable by the
	/// IOsUDB document window interface.
	/// </summary>
	public interface IDocument
	{
		/// <summary>
		/// Gets or sets a string containing the current document's name.
		/// </summary>
		string Name { get; set; }

		/// <summary>Gets or sets a string containing the full path to the file loaded by this document.</summary>
		string FileName { get; set; }

		/// <summary>Gets the index of the icon associated with this document.</summary>
		int ImageId { get; }

		/// <summary>Gets or sets a reference to the top-most node in the document item hierarchy; it must be a root node.</summary>
		INode Item { get; set; }

		/// <summary>Gets a reference the IHierarchy interface that owns this document.</summary>
		IHierarchy Hierarchy { get; set; }

		/// <summary>Gets the collection containing all views for this document.</summary>
		IDocumentViewCollection Views { get; }

		/// <summary>Gets the name of the first view to be activated.</summary>
		string InitialView { get; }

		/// <summary>Gets or sets a reference to the window associated with this document.</summary>
		IDocumentWindow Window { get; set; }

		/// <summary>Gets a boolean value that indicates whether the document is newly created.</summary>
		bool IsNew { get; }

		/// <summary>
		/// Gets or sets a boolean value that indicates whether the document is read-only.
		/// </summary>
		bool ReadOnly { get; set; }

		/// <summary>
		/// Gets or sets a boolean value that indicates whether the document is dirty.
		/// </summary>
		bool Modified { get; }

		/// <summary>Gets a boolean value that indicates whether an undo operation is available.</summary>
		bool CanUndo { get; }
		/// <summary>The document's undo manager (null: the document undoes by itself, Undo and Redo).</summary>
		object UndoManager { get; }

		/// <summary>Gets a boolean value that indicates whether a redo operation is available.</summary>
		bool CanRedo { get; }

		/// <summary>Gets or sets a boolean value that indicates whether the document is virtual.</summary>
		bool Virtual { get; set; }

		/// <summary>Called by the IOsUDB engine when the document is activated in the document window interface.</summary>
		void OnActivate();

		/// <summary>Called by the IOsUDB engine when the document's active view is changing.</summary>
		/// <param name="view">The view that is about to be made active.</param>
		/// <param name="cancel">True to cancel the operation; otherwise, false.</param>
		void OnActiveViewChanging(IDocumentView view, ref bool cancel);

		/// <summary>Called by the IOsUDB engine when the active view is changing.</summary>
		/// <param name="view">The view that will be made active.</param>
		void OnActiveViewChanged(IDocumentView view);

		/// <summary>Called by the IOsUDB engine when the document is about to move to an inactive state.</summary>
		void OnClose();

		/// <summary>Called by the IOsUDB engine before the document is about to be closed.</summary>
		/// <param name="saveOptions">How the document is saved before it closes; may be changed (NoSave for an unmodified document).</param>
		void OnClosing(ref SaveOptions saveOptions);

		/// <summary>Called by the IOsUDB engine to open the specified view.</summary>
		/// <param name="view">The view to be opened.</param>
		void OpenView(IDocumentView view);

		/// <summary>
		/// Loads a document into the editor using the path specified
		/// in the fileName parameter.
		/// </summary>
		/// <param name="fileName">The full path of the document to be loaded.</param>
		void Load(string fileName);

		/// <summary>Undoes the last undo operation.</summary>
		void Redo();

		/// <summary>Reverses the last editing action.</summary>
		void Undo();

		/// <summary>Gets a string representing the document as a moniker, with information beyond the file path.</summary>
		string Moniker { get; }

		/// <summary>Returns a control containing a list of entities to easily navigate the current document.</summary>
		/// <returns>A valid Windows Control object, or null if the specified document type doesn't support it.</returns>
		Control GetOutline();
	}
}
