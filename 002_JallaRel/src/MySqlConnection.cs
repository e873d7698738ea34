using System;
using System.Data;
using System.ComponentModel;
using JallaRel.MySql;

/// <summary>
/// Represents an open connection to a MySql database.
/// </summary>
[
System.ComponentModel.DesignerAttribute("JallaRel.MySql.Design.MySqlConnectionDesigner, JallaRel.MySql.Design")
]
public partial class MySqlConnection : MySqlConnectionBase, IDbConnection, ICloneable 
{
  private string connectionName;
  private bool usingUnicode;
  private SshOptions sshConnectionInfo;
  private SslOptions sslConnectionInfo;

  /// <summary>
  /// Constructs a new MySqlConnection object and initializes it with the <paramref>connectionString</paramref>
  /// </summary>
  /// <param name="connectionString">A string containing the necesary information to connect to a MySql server.</param>
  public MySqlConnection(string connectionString)
    : this()
  {
    ConnectionString = connectionString;
  }

  /// <summary> 
  /// Constructor for internal members.
  /// </summary>
  internal MySqlConnection(MySqlConnection connection)
    : base(connection) 
    { 
    	// The copy starts with an empty name instead of taking the source connection's name.
    	connectionName = ""; 
    }

  protected override void Dispose2(bool disposing) 
  {
    base.Dispose2(disposing);
  }

  /// <summary>
  /// Returns the connection driver; the connection must be open.
  /// </summary>
  internal ConnectionDriver GetOpenDriver() 
  {
    ConnectionDriver impl = this.Impl as ConnectionDriver;
    if (impl == null) throw new InvalidOperationException(ResourceText.GetString("ConnMustOpen"));
    return impl;
  }

  /// <summary>
  /// Begins a database transaction.
  /// </summary>
  public ConnectionTransaction BeginTransaction()
  {
    return BeginTransaction(IsolationLevel.Unspecified);
  }

  /// <summary>
  /// Begins a database transaction with the given isolation level.
  /// </summary>
  public new ConnectionTransaction BeginTransaction(IsolationLevel iso)
  {
    return (ConnectionTransaction)base.BeginTransaction(iso);
  }
    
  /// <summary>
  /// Commits the current transaction.
  /// </summary>
  public void CommitTransaction()
  {
    ArgumentChecker.IsNotNull(this);
    CommandLogger.TraceCommit(CommandEvent.ApiCall, this);
    MySqlCommand cmd = new MySqlCommand("COMMIT", this);
    try
    {
      cmd.ExecuteNonQuery();
    }
    catch (Exception ex)
    {
      // GetOpenDriver throws if the connection is not open, and that exception then replaces the
      // original one.
      ConnectionDriver cImpl = GetOpenDriver();
      cImpl.AddWarning(ex);
      CommandLogger.TraceError(ex, cImpl);
      throw;
    }
    finally
    {
      ((IDisposable)cmd).Dispose(); 
    }
    // The return trace is written only after a successful COMMIT; a failure is rethrown without
    // it.
    CommandLogger.TraceCommit(CommandEvent.ApiReturn, this);
  }

  /// <summary>
  /// Rolls back the current transaction.
  /// </summary>
  public void RollbackTransaction()
  {
    ArgumentChecker.IsNotNull(this);
    CommandLogger.TraceRollback(CommandEvent.ApiCall, this);
    MySqlCommand cmd = new MySqlCommand("ROLLBACK", this);
    try
    {
      cmd.ExecuteNonQuery();
    }
    catch (Exception ex)
    {
      ConnectionDriver cImpl = GetOpenDriver();
      cImpl.AddWarning(ex);
      CommandLogger.TraceError(ex, cImpl);
      throw;
    }
    finally
    {
      ((IDisposable)cmd).Dispose(); 
    }
    // The return trace is written only after a successful ROLLBACK; a failure is rethrown without
    // it.
    CommandLogger.TraceRollback(CommandEvent.ApiReturn, this);
  }

  /// <summary>
  /// Constructs a new MySqlCommand object associated with this connection.
  /// </summary>
  /// <returns>Returns a new instance of MySqlCommand.</returns>
  public new MySqlCommand CreateCommand()
  {
    return new MySqlCommand(null, this);
  }

	// Ends the use of the driver's current session
	internal void ResetSession()
	{
		// On a closed connection there is no session to end, so nothing is done.
		ConnectionDriver driver = Impl as ConnectionDriver;
		if (driver != null)
		{
			driver.EndUsingConnection();
		}
	}

  // ICloneable
  public object Clone()
  {
    return new MySqlConnection(this);
  }

    /// <summary>
    /// Tells whether the driver of this connection is alive.
    /// </summary>
    /// <returns>True if the driver is alive, false otherwise.</returns>
    public bool IsDriverAlive()
    {
        // A closed connection has no driver, so it reports false.
        ConnectionDriver cImpl = Impl as ConnectionDriver;
        return cImpl != null && cImpl.IsAlive();
    }

    /// <summary>Asks the server whether this connection's session is still alive (as IsDriverAlive).</summary>
    public bool Ping()
    {
        return IsDriverAlive();
    }

    void SetUsingCharset()
    {
      // Unicode is used only when it is requested and the server version string does not sort
      // before "04.01"; the comparison is textual, so "04.00" is below it and "05.00" is not.
      bool useUnicode = Unicode && !(string.Compare(GetOpenDriver().DBVersion, "04.01") < 0);
      if (useUnicode)
      {
        MySqlCommand command = new MySqlCommand("SET NAMES UTF8", this);
        try
        {
          command.ExecuteNonQuery();
          // The flag is set only after SET NAMES succeeds; if the command throws, usingUnicode
          // keeps its old value.
          usingUnicode = useUnicode;
        }
        finally
        {
          ((IDisposable)command).Dispose();
        }        
      }
      else
      {
        usingUnicode = useUnicode;
      }
    }

    /// <summary>
    /// Opens a database connection with the settings specified by the ConnectionString property.
    /// </summary>
    public override void Open2()
    {
      // The base open and the charset setup run only when the connection is not already open, so
      // an open connection is not re-initialised.
      if (State != System.Data.ConnectionState.Open)
      {
        base.Open();
        SetUsingCharset();
      }

      // Re-registers the server message callback on the new driver when handlers were added before
      // opening.
      if (Events[EventMessage] != null)
      {
        GetOpenDriver().GetSession().AddMessageCallback(
          new ConnectionHandle.DriverEventCallback(OnInfoMessage));
      }
    }

    /// <summary>
    /// Clears all connection pools.
    /// </summary>
    public static void ClearAllPools()
    {
      ConnectionPoolManager.Instance.ClearAll();
    }

    /// <summary>
    /// Clears the connection pool of the given connection.
    /// </summary>
    /// <param name="connection">The connection whose pool is cleared.</param>
    public static void ClearPool(MySqlConnection connection)
    {
      ConnectionPoolManager.Instance.Clear(connection);
    }

    internal ConnectionHandle DriverEventSource
    {
      get { return GetOpenDriver().GetSession(); }
    }

    /// <summary>
    /// Builds a new options object, copied from the current one or started from an empty string,
    /// and assigns it back so the connection string setter runs.
    /// </summary>
    private void SetOption(string key, object val)
    {
        MySqlConnectionOptions cs;
        if (ConnectionStringObject == null)
        {
            cs = new MySqlConnectionOptions("");
        }
        else
        {
            cs = new MySqlConnectionOptions((MySqlConnectionOptions)ConnectionStringObject);
        }
        cs.SetOption(key, val);
        ConnectionStringObject = cs;
    }

    /// <summary>
    /// Takes over the session of another connection and closes that connection. When either
    /// connection is not open the hand-off throws and the source is left as it was.
    /// </summary>
    /// <param name="source">MySqlConnection source.</param>
    public void TakeSessionFrom(MySqlConnection source)
    {
        ConnectionDriver c = source.GetOpenDriver();
        GetOpenDriver().Clone(c);
        c.CloneSent();
        c.CloneAck();
        source.Close();
    }

    /// <summary>
    /// Gets or sets the login user name.
    /// </summary>
    public string UserId
    {
      get 
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return "";
        return cs.UserId(); 
      }

      set 
      {
        // Setting an equal value is a no-op; a real change closes the connection so the new user
        // applies on the next open.
        if (UserId != value)
        {
          Close();
          SetOption("User Id", value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the login user name.
    /// </summary>
    public string User
    {
        get { return UserId; }

        set { UserId = value; }
    }

    /// <summary>
    /// Gets or sets the login password.
    /// </summary>
    public string Password
    {
      get 
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return "";
        return cs.Password();
      }

      set 
      {
        if (Password != value)
        {
          Close();
          SetOption("Password", value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the server.
    /// </summary>
    public string Host
    {
      get 
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return "";
        return cs.Host(); 
      }

      set 
      {
        if (Host != value)
        {
          Close();
          SetOption("Host", value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the connection; defaults to the site name.
    /// </summary>
    public string ConnectionName
    {
      get
      {
        // An empty stored name falls back to the site name, or to an empty string when there is no
        // site.
        if (ArgumentChecker.IsEmpty(connectionName))
        {
          if (this.Site != null)
          {
            return this.Site.Name;
          }
          return "";
        }
        
        return connectionName;
      }

      set
      {
        // Assignments are ignored while the component is sited; a null value is stored as an empty
        // string.
        if(this.Site == null)
        {
          if(value == null)
          {
            connectionName = string.Empty;
            return;
          }
          connectionName = value;
        }
      }
    }

    public bool Embedded
    {
      get
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return false;
        return cs.Embedded();
      }

      set
      {
        if (Embedded != value)
        {
          Close();
          SetOption("Embedded", value);
        }
      }
    }

    public bool Direct
    {
      get
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        // Without an options object, Direct defaults to true, unlike the other flags, which
        // default to false.
        if (cs == null) return true;
        return cs.Direct();
      }

      set
      {
        if (Direct != value)
        {
          Close();
          SetOption("Direct", value);
        }
      }
    }

    public bool Compress 
    { 
      get 
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return false;
        return cs.Compress();
      } 
      set
      { 
        if (Compress != value) 
        {
          Close();
          SetOption("Compress", value); 
        }
      }
    }

    public MySqlProtocol Protocol
    {
      get
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return MySqlProtocol.Tcp;
        return cs.Protocol();

      }

      set
      {
        if (Protocol != value)
        {
          Close();
          SetOption("Protocol", value);
        }
      }
    }

	  public int Port
	  {
		  get
		  {
			  MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
			  // Without an options object, the port defaults to 3306.
			  if (cs == null) return 3306;
			  return cs.Port();

		  }

		  set
		  {
			  if (Port != value)
			  {
				  Close();
				  SetOption("Port", value);
			  }
		  }
	  }

    public bool Unicode
    {
      get 
      {
        MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
        if (cs == null) return false;
        return cs.Unicode();
      }

      set
      {
        if (Unicode != value)
        {
          Close();
          SetOption("Unicode", value);
        }
      }
    }

    public string ServerVersion
    {
      get 
      {
        // Proxy drivers, and drivers without a session, report the fixed version "4.1".
        if (!(Impl is ProxyDriver) && GetOpenDriver().GetSession() != null)
        {
          return GetOpenDriver().GetSession().DBVersion();
        }
        return "4.1";
      }
    }

    public string ServerInfo
    {
        get { return GetOpenDriver().ServerInfo; }
    }

    /// <summary>
    /// Gets the server status of this connection.
    /// </summary>
    public string ServerStatus
    {
        get
        {
            // An empty string is returned unless the connection is open.
            if (State == System.Data.ConnectionState.Open)
            {
                return GetOpenDriver().ServerStatus;
            }

            return "";
        }
    }

  /// <summary>
  /// Raises the info message event.
  /// </summary>
  internal void OnInfoMessage(string message)
  {
    MySqlInfoMessageEventArgs args = new MySqlInfoMessageEventArgs();
    args.Code = 0;
    args.Message = message;
    ((MySqlInfoMessageEventHandler)Events[EventMessage]).Invoke(this, args);
  }

  /// <summary>
  /// Occurs when the server sends warnings or notes with a statement's result.
  /// </summary>
  public event MySqlInfoMessageEventHandler InfoMessage
  {
    add { AddInfoMessageHandler(value); }
    remove { RemoveInfoMessageHandler(value); }
  }

  /// <summary>
  /// Occurs when a statement on this connection fails with a server or client error; the error code
  /// tells whether the session is lost.
  /// </summary>
  public event MySqlErrorEventHandler FatalError
  {
    add { Events.AddHandler(EventFatalError, value); }
    remove { Events.RemoveHandler(EventFatalError, value); }
  }

  internal void OnFatalError(int errorCode)
  {
    MySqlErrorEventHandler handler = (MySqlErrorEventHandler)Events[EventFatalError];
    if (handler != null)
      handler(this, new MySqlErrorEventArgs(errorCode));
  }

  /// <summary>
  /// Adds a handler for messages sent from the server.
  /// </summary>
  public void AddInfoMessageHandler(MySqlInfoMessageEventHandler value)
  {
    Events.AddHandler(EventMessage, value);
    // With no driver yet, only the handler is stored; Open2 registers the callback later.
    if (Impl is ConnectionDriver)
    {
      GetOpenDriver().GetSession().AddMessageCallback(
        new ConnectionHandle.DriverEventCallback(OnInfoMessage));
    }
  }

  /// <summary>
  /// Removes a handler for messages sent from the server.
  /// </summary>
  public void RemoveInfoMessageHandler(MySqlInfoMessageEventHandler value)
  {
    Events.RemoveHandler(EventMessage, value);
    // The driver callback is removed only once the last handler is gone.
    if (Events[EventMessage] == null && Impl is ConnectionDriver)
    {
      GetOpenDriver().GetSession().RemoveMessageCallback(
        new ConnectionHandle.DriverEventCallback(OnInfoMessage));
    }
  }

    public override string ServerDescription
    {
      get
      {
        return base.ServerDescription;
      }
    }
  
    /// <summary>
    /// Sets the connection string of this instance.
    /// </summary>
    public override string ConnectionString 
    {
      set 
      {
        base.ConnectionString = value;
        // Drops the cached SSH and SSL objects so they are rebuilt from the new string on next
        // read.
        sshConnectionInfo = null;
        sslConnectionInfo = null;
      }
    }
    
  #region Properties required to implement IDbConnection

  /// <summary>
  /// Gets or sets the time to wait while trying to establish a connection before
  /// terminating the attempt and generating an error.
  /// </summary>
  int IDbConnection.ConnectionTimeout 
  {
    get 
    { 
      return base.ConnectionTimeout;
    }
  }

    /// <summary>
    /// Sets the time to wait while trying to establish a connection before
    /// terminating the attempt and generating an error.
    /// </summary>
    public void SetConnectionTimeout(int value)
    {
      // Unlike the other setters, this does not close the connection; the new timeout goes only
      // into the connection string.
      if (ConnectionTimeout != value)
      {
        SetOption("Connection Timeout", value);
      }
    }

  /// <summary>
  /// Gets the time to wait while trying to establish a connection before
  /// terminating the attempt and generating an error.
  /// </summary>
  protected override int ConnectTimeout
  {
    get 
    {
      MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);

      // Without an options object, the timeout defaults to 15.
      if (cs == null) 
        return 15;

      return cs.ConnectionTimeout();
    }
  }

  /// <summary>
  /// Gets or sets the server used by this connection
  /// </summary>
  protected internal override string DataSource
  {
    get { return Host; }
    set { Host = value; }
  }

  /// <summary>
  /// Gets or sets the name of the current database or the database to be used after a connection is opened.
  /// </summary>
  protected internal override string Database 
  {
    get 
    {
      // While a driver exists, its current database takes priority over the connection string
      // value.
      ConnectionDriver cImpl = (Impl as ConnectionDriver);
      if (cImpl != null) return cImpl.DataBase;
      
      MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
      if (cs == null) return "";

      return cs.Database();
    }

    set
    {
      if (CurrentDatabase != value)
      {
        // An open connection is closed, given the new database, and reopened; a closed one only
        // stores it.
        if (State == System.Data.ConnectionState.Open)
        {
          Close();
          SetOption("Database", value);          
          Open();
          return;
        }
        SetOption("Database", value);
      }
    }
  }

  string IDbConnection.Database 
  {
      get { return Database; }
  }

  /// <summary>
  /// Sets the current database of this connection.
  /// </summary>
  public void SetDatabase(string value)
  {
      Database = value;
  }

  /// <summary>
  /// Gets the character set.
  /// </summary>
  public string Charset 
  {
    get 
    {
      return base.Charset;      
    }
  }

  /// <summary>
  /// Gets the current state of the connection.
  /// </summary>
  System.Data.ConnectionState IDbConnection.State 
  {
    get 
    { 
      return base.State; 
    }
  }

  /// <summary>
  /// Sets the current state of this connection.
  /// </summary>
  public void SetState(ConnectionState state)
  {
    base.State = state;
  }

    /// <summary>
    /// Gets or sets the SSH options for the connection object.
    /// </summary>
    public SshOptions SshOptions
    {
        get
        {
            if (sshConnectionInfo == null)
            {
                MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
                if (cs == null)
                {
                    sshConnectionInfo = new SshOptions();
                }
                else
                {
                    sshConnectionInfo = new SshOptions(cs.SshHost(),
                                                              cs.SshPort(),
                                                              cs.SshUser(),
                                                              cs.SshPassword());
                }
                // The lazily built object reports its edits back, so changing one SSH property
                // updates the connection string.
                sshConnectionInfo.OnChange(new SshOptionsChangedHandler(OnSubObjectPropertyChanged));
            }
            return sshConnectionInfo;
        }

        set
        {
            // A reassigned object is detached from the old handler and attached to the new one, so
            // only the current object can rewrite the connection string.
            if (sshConnectionInfo != value)
            {
                if (sshConnectionInfo != null)
                {
                    sshConnectionInfo.ResetChangeDelegate(new SshOptionsChangedHandler(OnSubObjectPropertyChanged));
                }
                if (value != null)
                {
                    value.OnChange(new SshOptionsChangedHandler(OnSubObjectPropertyChanged));
                }
                sshConnectionInfo = value;
                OnSshConnectionInfoChanged();
            }
        }
    }

    private void OnSshConnectionInfoChanged()
    {
        // Closes first so the new SSH settings apply on the next open rather than to a live
        // session.
        Close();
        SshOptions ci = sshConnectionInfo;
        SetOption("SSH Host", ci == null ? string.Empty : ci.Host);
        SetOption("SSH User", ci == null ? string.Empty : ci.User);
        // With no SSH options, the port falls back to 22 while the text values become empty
        // strings.
        SetOption("SSH Port", ci == null ? 22 : ci.Port);
        SetOption("SSH Password", ci == null ? string.Empty : ci.Password);
        // SetOption assigns ConnectionStringObject, and the ConnectionString setter shown here
        // clears the cached SSH and SSL objects; restoring the field keeps the caller's object and
        // its change handler in place.
        sshConnectionInfo = ci;
    }

    private void OnSubObjectPropertyChanged(string name, object val)
    {
        Close();
        SshOptions ci = sshConnectionInfo;
        SetOption(name, val);
        // Restores the cached object after SetOption, so a sub-property edit keeps the same
        // SshOptions instance that raised it.
        sshConnectionInfo = ci;
    }

    private void ResetSshOptions()
    {
        // Clearing the field first makes OnSshConnectionInfoChanged write the empty defaults.
        sshConnectionInfo = null;
        OnSshConnectionInfoChanged();
    }
    
    private bool ShouldSerializeSshOptions()
    {
        return sshConnectionInfo != null && sshConnectionInfo.Enabled;
    }

    /// <summary>
    /// Gets or sets the SSL options for the connection object.
    /// </summary>
    public SslOptions SslOptions
    {
        get
        {
            if (sslConnectionInfo == null)
            {
                MySqlConnectionOptions cs = (MySqlConnectionStringObject as MySqlConnectionOptions);
                if (cs == null)
                {
                    sslConnectionInfo = new SslOptions();
                }
                else
                {
                    sslConnectionInfo = new SslOptions(cs.SslCipherList(),
                                                                 cs.SslCaCert(),
                                                                 cs.SslCert(),
                                                                 cs.SslKey());
                }
                // The lazily built object reports its edits back, so changing one SSL property
                // updates the connection string.
                sslConnectionInfo.OnChange(new SslOptionsChangedHandler(OnSslSubObjectPropertyChanged));
            }
            return sslConnectionInfo;
        }

        set
        {
            if (sslConnectionInfo != value)
            {
                if (sslConnectionInfo != null)
                {
                    sslConnectionInfo.ResetChangeDelegate(new SslOptionsChangedHandler(OnSslSubObjectPropertyChanged));
                }
                if (value != null)
                {
                    value.OnChange(new SslOptionsChangedHandler(OnSslSubObjectPropertyChanged));
                }
                sslConnectionInfo = value;
                OnSslConnectionInfoChanged();
            }
        }
    }

    private void OnSslConnectionInfoChanged()
    {
        Close();
        SslOptions ci = sslConnectionInfo;
        SetOption("SSL Cipher List", ci == null ? string.Empty : ci.CipherList);
        SetOption("SSL CA Cert", ci == null ? string.Empty : ci.CACert);
        SetOption("SSL Cert", ci == null ? string.Empty : ci.Cert);
        SetOption("SSL Key", ci == null ? string.Empty : ci.Key);
        // As in the SSH case, keeps the assigned object, which may be null, after the options are
        // written back.
        sslConnectionInfo = ci;
    }

    private void OnSslSubObjectPropertyChanged(string name, object val)
    {
        Close();
        SslOptions ci = sslConnectionInfo;
        SetOption(name, val);
        // Restores the cached object after SetOption, so a sub-property edit keeps the same
        // SslOptions instance that raised it.
        sslConnectionInfo = ci;
    }

    private void ResetSslOptions()
    {
        // Clearing the field first makes OnSslConnectionInfoChanged write empty values for all
        // four SSL keys.
        sslConnectionInfo = null;
        OnSslConnectionInfoChanged();
    }

    private bool ShouldSerializeSslOptions()
    {
        return sslConnectionInfo != null && sslConnectionInfo.Enabled;
    }

  #endregion

  /// <summary>
  /// The key under which info message handlers are stored in Events.
  /// </summary>
  static object EventMessage = new object();
  static object EventFatalError = new object();
}
