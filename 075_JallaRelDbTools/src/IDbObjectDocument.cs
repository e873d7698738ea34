using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented in
	/// order to provide support for database tables handling within
	/// the IOsUDB document hierarchy.
	/// This interface provides information about the underlying database objects
	/// that a given document provides support for editing, as well as to
	/// provide SQL entry and execution services within integrated IOsUDB
	/// environment.
	/// </summary>
	public interface IDbObjectDocument : IDocument, IConnectable
	{
		/// <summary>
		/// Gets a reference to the IDbObject object used as a base for generating
		/// DDL and SQL statements for the document.
		/// </summary>
		IDbObject DbObject { get; }

		/// <summary>Gets a reference to the dbObject hierarchy instance which owns this document.</summary>
		IHierarchy DbObjectHierarchy { get; }

		/// <summary>Gets or sets a boolean determining whether the document will remain open if the active view is changed.</summary>
		bool IsPinned { get; set;}

		/// <summary>Gets a boolean value indicating whether the document is being re-described or not.</summary>
		bool IsReloading { get; }

		/// <summary>
		/// Initializes the IDbObjectDocument with an instance of an IDatabaseProvider
		/// and IDbObject implementer. This method is invoked by the hierarchy or
		/// the IDocumentService as part of their automatic document creation
		/// services.
		/// </summary>
		/// <param name="dbObjectHierarchy">
		/// IHierarchy instance which creates this document via its Load() method.
		/// </param>
		/// <param name="dbObject">
		/// An IDbObject representation of the database object to be manipulated.
		/// </param>
		void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject);

		/// <summary>Compiles the current stored procedure, package or package body.</summary>
		/// <param name="debug">Indicates if the procedure or package must be built with debugging information or not.</param>
		void Compile(bool debug, bool showMessage);
	}
}
