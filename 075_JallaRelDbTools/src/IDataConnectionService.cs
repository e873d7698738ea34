using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods offered by an object that
	/// implements the data connection management service for a given
	/// IOsUDB module.
	/// </summary>
	[System.Runtime.InteropServices.Guid("54A9B287-F9C9-4760-BCC2-8DC2C608B167")]
	public interface IDataConnectionService : IService, ICollection, IHierarchy
	{
		IDataConnection this[int index] { get; }

		/// <summary>
		/// Read-only here; changes to it are announced through CurrentConnectionChanged.
		/// </summary>
		IDataConnection CurrentConnection { get; }

		/// <summary>
		/// Builds and registers an IDataConnection around the given support object, and returns it.
		/// </summary>
		IDataConnection AddConnection(IDataConnectionSupport connectionSupport);

		IDataConnection PromptAndAddConnection();
		/// <summary>The same, with the provider chosen first (Guid.Empty: none).</summary>
		IDataConnection PromptAndAddConnection(Guid provider);

		void ModifyConnection(IDataConnection connection);

		void RemoveConnection(IDataConnection connection);

		/// <summary>Saves current connections into the registry.</summary>
		void SaveConnections();

		/// <summary>Occurs when the current connection has changed.</summary>
		event EventHandler CurrentConnectionChanged;
	}
}
