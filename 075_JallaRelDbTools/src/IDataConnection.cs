using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods other objects need to implement
	/// in order to provide data connection management services to the IOsUDB
	/// engine.
	/// </summary>
	public interface IDataConnection : INode
	{
		/// <summary>Opens the current data connection.</summary>
		/// <exception cref="System.Data.OleDb.OleDbException">
		/// Connection string may be invalid or server may be unreachable.
		/// </exception>
		void Open();

		/// <summary>Closes the current data connection.</summary>
		/// <exception cref="System.Data.OleDb.OleDbException">
		/// Server may be unreachable or abnormal condition preventing the connection
		/// to be closed.
		/// </exception>
		void Close();

		/// <summary>Loads configuration options from the registry.</summary>
		/// <param name="key">RegistryKey object containing the data connection information.</param>
		void LoadOptions(RegistryKey key);

		/// <summary>Saves configuration options into the specified registry key.</summary>
		/// <param name="key">RegistryKey object in which the connection will be saved.</param>
		void SaveOptions(RegistryKey key);

		/// <summary>
		/// Gets or sets a string containing the user-defined name of the
		/// data connection object.
		/// </summary>
		string Name { get; set; }

		/// <summary>Gets the unique identifier of the engine that supports this connection.</summary>
		Guid Provider { get; }

		/// <summary>Gets a reference to the object that supports this connection object.</summary>
		IDataConnectionSupport ConnectionSupport { get; }

		/// <summary>
		/// Gets or sets the connection string known to be saved in the registry
		/// for this IDataConnection object.
		/// </summary>
		string DisplayConnectionString { get; set; }

		/// <summary>Gets or sets a boolean value determining if the current password must be saved.</summary>
		bool SavePassword { get; set; }

		/// <summary>Gets a boolean value indicating whether the current data connection is open or not.</summary>
		bool IsOpen { get; }

		/// <summary>Gets a boolean value indicating whether this connection is currently running in a transaction or not.</summary>
		bool InTransaction { get; }

		/// <summary>
		/// Gets a boolean value indicating if this connection currently has a valid connection string, and that
		/// it has been properly verified.
		/// </summary>
		bool IsValid { get; set; }

		/// <summary>Gets or sets a boolean determining whether system objects will be filtered out.</summary>
		bool ShowAllObjects { get; set; }

		/// <summary>Gets or sets a boolean indicating whether to group objects by type or not.</summary>
		bool GroupObjects { get; set; }
	}
}
