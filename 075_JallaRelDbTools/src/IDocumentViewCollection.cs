using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods exposed by a collection of
	/// IDocumentView objects.
	/// </summary>
	public interface IDocumentViewCollection : ICollection
	{
		IDocumentView this[int index] { get; }

		/// <summary>
		/// Looks a view up by IDocumentView.Name, the same kind of name that IDocument.InitialView
		/// returns.
		/// </summary>
		IDocumentView this[string name] { get; }
	}
}
