using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by a provider-specific data
	/// connection property editor dialog.
	/// </summary>
	public interface IDataConnectionEditor
	{
	    #region Properties

	    /// <summary>Gets the connection string built by the user.</summary>
	    object ConnectionString { get; }

	    /// <summary>Checks whether the connection parameters stored by this dialog can be committed.</summary>
	    bool IsConnectionStringUsable { get; }

	    #endregion Properties

	    /// <summary>Loads the specified data connection options.</summary>
	    /// <param name="connection">The data connection whose settings are to be modified.</param>
	    void LoadProperties(IDataConnection connection);

	    // Raises the ConnectionStringChanged event if the connection string is changed.
	    void OnConnectionStringChanged();

	    /// <summary>Save the connection properties into the connection.</summary>
	    void SaveProperties(IDataConnection connection);

	    #region Events

	    /// <summary>Fired when the connection string changes.</summary>
	    event EventHandler Change;

	    #endregion Events
	}
}
