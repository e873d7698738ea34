using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the basic set of properties and operations that are callable
	/// directly from COM-aware languages.
	/// </summary>
	[Guid("7FB8EF3F-AB68-48d1-9DD5-F85C05DF4A90"),
	ComVisible(true),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDbToolsService
	{
		/// <summary>
		/// Shows a new scripting window in the IOsUDB application.
		/// </summary>
		/// <exception cref="System.Data.OleDb.OleDbException">
		/// Path to scripting form could not be obtained or file not found.
		/// </exception>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void CreateSqlEditor([MarshalAs(UnmanagedType.Interface)] out ISqlEditor editor);

		/// <summary>It is invoked by the designer designerName when it's being closed (discarded, stored, etc.).</summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void DesignerClosing([MarshalAs(UnmanagedType.BStr)] string designerName);

		/// <summary>Edits a database object using its autoderived UI editor.</summary>
		/// <param name="connectionString">String containing a valid connection string that references the database containing the object.</param>
		/// <param name="objectType">String containing the name of the database provider.</param>
		/// <param name="fullName">String containing the fully-qualified name of the database object to be edited.</param>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EditDatabaseObject([MarshalAs(UnmanagedType.BStr)] string connectionString,
			[MarshalAs(UnmanagedType.BStr)] string objectType,
			[MarshalAs(UnmanagedType.BStr)] string fullName);

		/// <summary>Loads the specified ISqlSource object onto an IOsUDB editor window.</summary>
		/// <param name="sqlSource">ISqlSource object to be loaded in the editor window.</param>
		/// <param name="asQuery">Whether the script shall be loaded as a query (displaying include files) or as the editable source text.</param>
		/// <param name="notifier">ISqlSourceNotifier object associated to the editor window, used to track changes to the editor window outside the IOsUDB environment.</param>
		/// <exception cref="System.Data.OleDb.OleDbException">
		/// Path to scripting form could not be obtained or file not found.
		/// </exception>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EditSql([MarshalAs(UnmanagedType.Interface)] ISqlSource sqlSource,
			[MarshalAs(UnmanagedType.Bool)] bool asQuery,
			[MarshalAs(UnmanagedType.Interface)] out ISqlSourceNotifier notifier);

		/// <summary>Executes the specified script in a new IOsUDB editor window.</summary>
		/// <param name="source">ISqlSource object to be loaded in the editor window.</param>
		/// <param name="debug">Determines whether the code shall be submitted as an ordinary batch of SQL statements or otherwise.</param>
		/// <exception cref="System.Data.OleDb.OleDbException">Path to editor form could not be obtained or file not found.</exception>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void ExecuteSql([MarshalAs(UnmanagedType.Interface)] ISqlSource source,
			[MarshalAs(UnmanagedType.Bool)] bool debug);

		/// <summary>
		/// Delegates a given database object as an IDbExplorer object in order to select it as a
		/// current connection IDbObject element.
		/// </summary>
		/// <param name="connectionString">String containing a valid connection string that references the database containing the object.</param>
		/// <param name="objectType">String containing the name of the database provider.</param>
		/// <param name="fullName">String containing the fully-qualified name of the database object to be edited.</param>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void FindInDatabaseExplorer([MarshalAs(UnmanagedType.BStr)] string connectionString,
			[MarshalAs(UnmanagedType.BStr)] string objectType,
			[MarshalAs(UnmanagedType.BStr)] string fullName);

		/// <summary>Returns available connection information from the registry as an array of PropertyObject objects.</summary>
		/// <returns>Array of PropertyObject objects containing the information.</returns>
		/// <exception cref="System.Data.OleDb.OleDbException">Path to scripting form could not be obtained or file not found.</exception>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		ConnectionInfo[] GetConnections();

		/// <summary>Loads the specified ISqlSource in the IOsUDB scripting window for edition.</summary>
		/// <param name="source">ISqlSource object to be loaded in the scripting window.</param>
		/// <param name="asDocument">Determines whether the content of the source will be loaded as a new untitled document (true) or in read-only buffer mode (false).</param>
		/// <exception cref="System.Data.OleDb.OleDbException">Path to scripting form could not be obtained or file not found.</exception>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void RetrieveData([MarshalAs(UnmanagedType.Interface)] ISqlSource source,
			[MarshalAs(UnmanagedType.Bool)] bool asDocument);
	}
}
