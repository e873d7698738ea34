using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented
	/// by objects being used as document hosts within the IOsUDB
	/// user interface.
	/// </summary>
	public interface IDocumentWindow : IWindow
	{
		/// <summary>Gets a reference to the IDocument object to which this IDocumentWindow object is bound.</summary>
		IDocument Document { get; }

		/// <summary>Gets the index of the visible view in the document window. This property can also be used to set the specified view active.</summary>
		IDocumentView ActiveView { get; set; }

		/// <summary>Gets a reference to the top-level node in the IOsUDB document hierarchy.</summary>
		IHierarchy Hierarchy { get; }

		/// <summary>Gets a reference to the INode object representing the IDocument's location in the IOsUDB document hierarchy.</summary>
		INode Item { get; }

		/// <summary>Called by the IOsUDB engine when a new view is created.</summary>
		/// <param name="view">The view that is being created.</param>
		void OnViewOpen(IDocumentView view);

		/// <summary>Closes the specified IDocumentView as part of the IDocumentWindow.</summary>
		/// <param name="view">The view to close.</param>
		void CloseView(IDocumentView view);

		/// <summary>Called by the IOsUDB engine when the state of the document has changed.</summary>
		void OnDocumentStateChanged();

		/// <summary>Called by the IOsUDB engine when the view is closing as a result of IDocumentService::CloseDocument.</summary>
		void OnDocumentClosed();
	}
}
