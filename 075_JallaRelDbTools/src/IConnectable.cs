namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that an object must implement
	/// in order to enable it to participate in the IOsUDB's connectiion-sharing
	/// mechanisms.
	/// </summary>
	public interface IConnectable
	{
	    /// <summary>Gets a boolean which indicates if the connection used this object can be changed or not.</summary>
	    bool AllowChangeConnection { get; }

	    /// <summary>
	    /// If set, the client object will try to open the connection it references
	    /// by the time SetClientConnection event is raised.
	    /// </summary>
	    bool ConnectOnActivate { get; set; }

	    /// <summary>
	    /// Gets or sets a reference to the IDataConnection object that this client
	    /// is supposed to use for its task as the current IDataConnectionSupport.
	    /// </summary>
	    IDataConnectionSupport ConnectionSupport { get; set; }

	    /// <summary>Gets the unique identifier associated with this provider.</summary>
	    System.Guid Provider { get; }

	    /// <summary>
	    /// Method invokqed by IOsUDB in order to notify messages connection
	    /// support is changing or being deleted and client object must be aware
	    /// of this change to stop using the connection.
	    /// </summary>
	    /// <param name="deleting">Boolean value indicating if connection support is being deleted.</param>
	    void OnConnectionChanging(bool deleting);

	    /// <summary>Method invoqued on the object before it enters its OnClosing processing state.</summary>
	    void OnClosing();
	}
}
