/*
 * Implements a PostgreSQL ADO.NET connection component on top of DbConnectionBase, which owns the
 * connection string, state, pooling and the inner connection context. Most property setters close
 * the connection and rewrite one connection-string key through SetField, so the new value takes
 * effect on the next Open. Open first checks licensing, then opens the base connection, reaches
 * the live PgSqlConnectionContext through GetInnerConnection and applies the stored autocommit
 * flag with SetAutoCommit. Commit and Rollback send plain SQL through short-lived commands and
 * report failures to the context and to Error handlers. Events live in the component's Events list
 * under static keys and are raised by the internal On* methods.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	[Designer("JallaRel.PostgreSql.Design.PgSqlConnectionDesigner, JallaRel.PostgreSql.Design")]
	[ResourceDescription("PgSqlConnection_Description")]
	[LicenseProvider(typeof(JallaRelLicenseProvider))]
	[TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
	[DesignerSerializer("JallaRel.PostgreSql.Design.PgSqlConnectionSerializer, JallaRel.PostgreSql.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	public class PgSqlConnection : DbConnectionBase, IDbConnection, ICloneable
	{
		/// <summary>
		/// Desired autocommit mode for this instance; it outlives any one open session and starts
		/// as true for every new instance, including clones.
		/// </summary>
		private bool			_autoCommit = true;  

    /// <summary>
    /// Identity-only keys into the component's EventHandlerList; their values are never read.
    /// </summary>
    static readonly object InfoMessageEvent = new object();
    static readonly object NotificationEvent = new object();
    static readonly object ErrorEvent = new object();

		static PgSqlConnection()
		{
			// Runs once per process, before the first instance or static member of this type is
			// used.
			LicenseCheck.Initialize();
		}

		#region Constructors

		public PgSqlConnection() : base(ConnectionFactories.Default)
		{
			// Only at design time does the constructor ask LicenseManager to validate the type;
			// the runtime license check happens in Open.
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				LicenseManager.IsValid(typeof(PgSqlConnection));
		}

		/// <summary>
		/// Chaining to the parameterless constructor makes the factory and design-time check run
		/// before the connection string is assigned.
		/// </summary>
		public PgSqlConnection(string connectionString) : this()
		{
			ConnectionString = connectionString;
		}

		#endregion

		#region Private properties

		/// <summary>
		/// Throws InvalidOperationException when the inner connection is not a
		/// PgSqlConnectionContext, so callers can use the result without a null check.
		/// </summary>
		internal PgSqlConnectionContext GetInnerConnection()
		{
			lock (this)
			{
				PgSqlConnectionContext conn;
				
				conn = InnerConnection as PgSqlConnectionContext;

				if (conn == null)
					throw new InvalidOperationException(ErrorMessages.GetString("ConnMustOpen"));

				return conn;
			}
		}

		#endregion

		#region Specific Methods
		/// <summary>
		/// Opens a connection with specific property settings.
		/// </summary>
		public override void Open()
		{
			// Calling Open on an already open connection does nothing; the license checks run only
			// on an actual open.
			if (State != ConnectionState.Open)
			{
				License license = JallaRelLicenseProvider.GetInstance().GetLicense(LicenseManager.CurrentContext, typeof(PgSqlConnection), this, false);
				// With no license at all, Open fails with a PgSqlException before the base
				// connection is opened.
				if (license == null)
				{
					byte[] message = new byte[] {236, 234, 44, 83, 224, 143, 74, 233, 194, 156, 230, 139, 26, 193, 161, 119, 0, 184, 241, 45, 195, 128, 98, 19, 94, 4, 253, 121, 37, 224, 78, 162, 80, 30, 133, 72, 136, 96, 118, 250, 216, 106, 33, 86, 98, 6, 157, 224, 249, 58, 105, 186, 23, 113, 239, 79, 55, 192, 88, 62, 205, 182, 28, 190, 36, 80, 50, 160, 23, 180, 206, 19, 149, 20, 168, 154, 26, 101, 45, 134, 134, 54, 87, 162, 243, 92, 124, 247, 88, 132, 45, 33, 188, 32, 225, 67, 131, 165, 60, 202, 0, 9, 182, 248, 41, 190, 129, 225, 217, 246, 244, 90, 82, 89, 194, 240, 197, 245, 108, 219};
					throw new PgSqlException(string.Format(ByteStringDecoder.Decode(message), "PostgreSQLDirect .NET"));
				}
				ProductLicense productLicense = license as ProductLicense;
				// A ProductLicense can be returned yet still carry an error message; that message
				// becomes the exception text and the connection stays closed.
				if (productLicense != null && productLicense.GetErrorMessage() != null)
					throw new PgSqlException(productLicense.GetErrorMessage());
				// The license is needed only for these checks and is disposed once they pass.
				license.Dispose();
				license = null;

				try
				{
					base.Open();
					// GetInnerConnection succeeds here only because base.Open has just installed
					// the live context.
					PgSqlConnectionContext conn = GetInnerConnection( );
					// LoadData is called on the context only when pooling is off.
					if (!conn.ConnectionOptions.Pooling)
						conn.LoadData();

          // Applied on every open because the server session starts with its own default, while
          // the wanted mode is kept in _autoCommit.
          SetAutoCommit();
				}
				catch(PgSqlException ex)
				{
					// Only PgSqlException failures reach Error event handlers; the original
					// exception is then rethrown with its stack intact.
					OnError(this, ex.Error);
					
					throw;
				}
			}
		}

		public static void ClearAllPools()
		{
			// Both pool methods act on the same default factory that every instance is built with.
			ConnectionFactories.Default.ClearAllPools();
		}

    public static void ClearPool(PgSqlConnection connection)
    {
			ConnectionFactories.Default.ClearPool(connection);
    }

		/// <summary>
		/// Servers whose normalized version string compares at or above "07.03" get the flag set by
		/// the context; older ones emulate it with transactions. The comparison is on strings, so
		/// "07.04" takes the first branch and "07.02" the second, relying on the zero-padded form.
		/// </summary>
		private void SetAutoCommit()
		{
			PgSqlConnectionContext connection = GetInnerConnection();

			try
			{
				if (connection.ServerVersionNormalized.CompareTo("07.03") >= 0)
				{
					connection.SetAutoCommit(_autoCommit);
				}
				else
				{
					if (_autoCommit)
					{
						// Emulating autocommit on: commit any open transaction, so later
						// statements run on their own.
						if (Transaction != null)
							Commit();
					}
					else
					{
						// Emulating autocommit off: keep a transaction open so statements are
						// grouped until an explicit Commit or Rollback.
						if (Transaction == null)
							BeginTransaction();
					}
				}
			}
			catch (Exception exception)
			{
				// The context is told about the failure before it propagates to the caller.
				GetInnerConnection().OnExceptionCaught(exception);
				throw exception;
			}
		}

    public PgSqlTransaction BeginTransaction() 
    {
			// Unspecified leaves the isolation level to the server default.
			return BeginTransaction(IsolationLevel.Unspecified);
    }

    public PgSqlTransaction BeginTransaction(IsolationLevel il) 
    {
			// The base creates the transaction object; the cast gives callers the
			// PostgreSQL-specific type.
			return (PgSqlTransaction)base.BeginTransaction(il);
		}

    public void Commit()
    {
			// Fails early when the connection is not open, before the monitor records the call.
			Utils.CheckConnectionOpen(this);

			PgSqlMonitor.WriteMethodEnter(PgSqlMonitor.PgSqlConnectionCommit, this);

			// Commit is sent as a plain SQL statement on a fresh command rather than through a
			// transaction object.
			PgSqlCommand cmd = new PgSqlCommand("COMMIT", this);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// On failure the exception is logged to the monitor, reported to the context and,
				// when it is a PgSqlException, raised as an Error event, and then rethrown.
				PgSqlMonitor.WriteException(ex, GetInnerConnection());
				GetInnerConnection().OnExceptionCaught(ex);
				PgSqlException odbcEx = ex as PgSqlException;
				if (odbcEx != null)
					OnError(this, odbcEx.Error);
				throw;
			}
			finally
			{
				// The command is disposed on both success and failure.
				cmd.Dispose();
			}

			// The exit record is written only when COMMIT succeeded; a failure leaves just the
			// enter and exception records.
			PgSqlMonitor.WriteMethodExit(PgSqlMonitor.PgSqlConnectionCommit, this);

    }

    public void Rollback()
    {
			// Mirrors Commit step for step, sending ROLLBACK instead.
			Utils.CheckConnectionOpen(this);

			PgSqlMonitor.WriteMethodEnter(PgSqlMonitor.PgSqlConnectionRollback, this);

			PgSqlCommand cmd = new PgSqlCommand("ROLLBACK", this);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				PgSqlMonitor.WriteException(ex, GetInnerConnection());
				GetInnerConnection().OnExceptionCaught(ex);
				PgSqlException odbcEx = ex as PgSqlException;
				if (odbcEx != null)
					OnError(this, odbcEx.Error);
				throw;
			}
			finally
			{
				cmd.Dispose();
			}

			PgSqlMonitor.WriteMethodExit(PgSqlMonitor.PgSqlConnectionRollback, this);
    }

    IDbCommand IDbConnection.CreateCommand()
    {
      // The explicit interface member forwards to the typed overload, so both paths create the
      // same PgSqlCommand.
      return CreateCommand();
    }

    public PgSqlCommand CreateCommand() 
    {
      // The command starts with no text; callers set it before executing.
      return new PgSqlCommand(null, this);
    }

    /// <summary>
    /// The clone shares only the connection string: it starts closed with autocommit true, whatever
    /// this instance holds.
    /// </summary>
    public object Clone()
    {
      PgSqlConnection conn = new PgSqlConnection();
      conn.ConnectionString = this.ConnectionString;

      return conn;
    }

		#endregion

		#region Helper functions
		
		/// <summary>
		/// Rebuilds the connection string with one key changed. The current Password is written
		/// into the builder first, so the rebuilt string still carries it.
		/// </summary>
		private void SetField(string field, object val)
		{
			PgSqlConnectionStringBuilder builder =
				new PgSqlConnectionStringBuilder(ConnectionString);
			builder["Password"] = this.Password;
			builder[field] = val;
			ConnectionString = builder.ConnectionString;
		}

		#endregion
		#region Properties
		protected override DbProviderFactory DbProviderFactory 
		{
			// Every instance returns the same factory instance, which the base uses to create
			// provider objects.
			get {return PgSqlDirectFactory.Instance;}
		}

		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Security")]
		[ResourceDescription("DbConnection_User")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string UserId
		{
			get 
			{
				// Before options exist, each property getter returns its own default: an empty
				// string here, 5432 for Port, 15 for the timeout and false for Unicode.
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return "";
				else
					return options.UserId;
			}
			set 
			{
				// A real change closes an open connection before rewriting the key; assigning the
				// current value leaves the connection untouched.
				if (UserId != value)
				{
					Close();
					SetField("User Id", value);
				}
			}
		}

		[DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Security")]
    [ResourceDescription("DbConnection_Password")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PasswordPropertyText(true)]
    public string Password
    {
      get 
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return "";
				else
					return options.Password;
			}
      set 
			{
        if (Password != value)
        {
          Close();
          SetField("Password", value);
        }
      }
    }

		[DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("JallaRel.PostgreSql.Design.PgSqlConnectionHostEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Source")]
    [ResourceDescription("DbConnectionString_Host")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string Host
    {
      get
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return "";
				else
					return options.Host;
			}
      set
      {
        if (Host != value)
        {
          Close();
          SetField("Host", value);
        }
      }
    }

		[Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ResourceDescription("DbConnection_DataSource")]
		public override string DataSource
		{
			// DataSource reports the Host value and has no setter.
			get {return Host;}
		}

		[DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(false)]
    [Editor("JallaRel.PostgreSql.Design.PgSqlConnectionDatabaseEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Source")]
		[Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ResourceDescription("DbConnectionString_Database")]
		public string Database
		{
			// Both accessors go through DatabaseInternal, which chooses between the live database
			// name and the configured one.
			get {return DatabaseInternal;}
			set {DatabaseInternal = value;}
		}

		[DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(false)]
    [Editor("JallaRel.PostgreSql.Design.PgSqlConnectionSchemaEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Source")]
		[Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ResourceDescription("DbConnectionString_InitialSchema")]
    public string Schema
    {
      get
      {
				// While open outside the designer, the schema is read from the server with
				// current_schema(), so it reflects changes made during the session; otherwise it
				// is the configured Initial Schema.
				if (!DesignMode && State != ConnectionState.Closed)
				{
					PgSqlCommand cmd = new PgSqlCommand("select current_schema()", this);
					return (string)cmd.ExecuteScalar();
				}
				else
				{
					PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
					if (options == null)
						return "";
					else
						return options.Schema;
				}
      }
      set
      {
        if (Schema != value)
        {
					if (!DesignMode && State != ConnectionState.Closed)
					{
						// On an open connection the schema is changed by setting search_path with
						// set_config; false makes it last for the session rather than only the
						// current transaction. The value goes in as a parameter, and the
						// connection string is left unchanged.
						PgSqlCommand cmd = new PgSqlCommand("select set_config('search_path', :search_path, false)", this);
						DbParameter parameter = cmd.CreateParameter();
						parameter.ParameterName = "search_path";
						parameter.Value = value;
						cmd.Parameters.Add(parameter);
            cmd.ExecuteNonQuery();
					}
					else
					{
						// When closed or in the designer, the change is stored as the Initial
						// Schema key instead.
						Close();
						SetField("Initial Schema", value);
					}
        }
      }
    }

		protected override string DatabaseInternal
		{
			get
			{
				// An open context reports the database it is using now; without one, the
				// configured Database key is returned.
				PgSqlConnectionContext connection = InnerConnection as PgSqlConnectionContext;
				if (connection != null)
					return connection.DatabaseNameCurrent;
				else
				{
					PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
					if (options == null)
						return "";
					else
						return options.Database;
				}
			}
			set
			{
				if (Database != value)
				{
					// Only an Open connection is reconnected: it is closed, rewritten and
					// reopened, so the switch takes effect at once. In any other state only the
					// key is rewritten.
					if (State == ConnectionState.Open)
					{
						Close();
						SetField("Database", value);
						Open();
					}
					else
						SetField("Database", value);
				}
			}
		}

		[DefaultValue(5432)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Source")]
    [ResourceDescription("DbConnectionString_Port")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Port
		{
      get 
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return 5432;
				else
					return options.Port;
			}
      set 
			{
				if (Port != value)
				{
					Close();

					// The default port is stored by removing the key rather than writing it. For
					// example, going from 5433 back to 5432 drops "Port" from the string, while
					// 5433 would be written as "Port=5433".
					if (value == 5432)
					{
						PgSqlConnectionStringBuilder builder =
							new PgSqlConnectionStringBuilder(ConnectionString);

						// The password is carried into the builder here for the same reason as in
						// SetField.
						builder["Password"] = Password;
						builder.Remove("Port");
						ConnectionString = builder.ConnectionString;
					}
					else
						SetField("Port", value);
				}
			}
		}
		
		[DefaultValue(15)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[ResourceDescription("DbConnection_ConnectionTimeout")]
		[Category("Initialization")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int ConnectionTimeout
		{
			get 
			{
				return base.ConnectionTimeout;
			}
			set 
			{
				// Unlike the other keys, the timeout is rewritten without closing the connection,
				// so it applies from the next open.
				if (ConnectionTimeout != value)
					SetField("Connection Timeout", value);
			}
		}

		protected override int ConnectionTimeoutInternal
		{
			get
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				// Without options the timeout is 15, matching the DefaultValue on
				// ConnectionTimeout.
				if (options == null)
					return 15;
				else
					return options.ConnectionTimeout;
			}
		}

		[Browsable(true)]
    [Category("Source")]
    [ResourceDescription("DbConnectionString_ServerVersion")]
    public string ServerVersion
    {
      // Re-exposed only so it can carry its own designer attributes; the value comes from the
      // base.
      get {return base.ServerVersion;}
    }

		[DefaultValue(true)]
		[ResourceDescription("DbConnectionString_AutoCommit")]
		[Browsable(false)]
		[Obsolete("Only for PostgreSQL 7.3", false)]
		public bool AutoCommit
		{
			get
			{
				// The public property forwards to InternalAutoCommit, so assigning it while open
				// changes the server session too.
				return InternalAutoCommit;
			}
			set
			{
				InternalAutoCommit = value;
			}
		}

		internal bool InternalAutoCommit
		{
			get
			{
				return _autoCommit;
			}
			set
			{
				// When the connection is open, the flag is stored and the server side is updated
				// at once. When it is closed, the flag is stored and applied by Open.
				if (_autoCommit != value)
				{
					_autoCommit = value;

					if (State == ConnectionState.Open)
						SetAutoCommit();
				}
			}
		}

		[DefaultValue(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Initialization")]
    [ResourceDescription("DbConnectionString_Unicode")]
    public bool Unicode
    {
      get 
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return false;
				else
					return options.Unicode;
			}
      set 
			{
        if (Unicode != value)
        {
          ConnectionState state = State;
          // The connection is closed only when it is not already closed, before the Unicode key is
          // rewritten.
          if (state != ConnectionState.Closed)
            Close();

          SetField("Unicode", value);

          if (value)
          {
            if (string.Compare(Charset, "UNICODE", true) != 0 && string.Compare(Charset, "UTF8", true) != 0)
							Charset = "";
          }
          else
          {
            if (string.Compare(Charset, "UNICODE", true) == 0 || string.Compare(Charset, "UTF8", true) == 0)
              Charset = "";
          }
        }
      }
    }

		[DefaultValue("")]
    [MergableProperty(false)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("JallaRel.PostgreSql.Design.PgSqlConnectionCharSetEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Initialization")]
    [ResourceDescription("DbConnectionString_CharSet")]
    public string Charset
    {
      get
			{
				PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
				if (options == null)
					return "";
				else
					return options.Charset;
			}
      set
      {
        if (Charset != value)
        {
          Close();
          SetField("Character Set", value);

          // The check ignores case, so "utf8" or "Unicode" also switches Unicode on.
          if (value.ToUpper() == "UNICODE" || value.ToUpper() == "UTF8")
            Unicode = true;
          else if (Unicode)
            Unicode = false;
        }
      }
    }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ProtocolVersion ProtocolVersion
		{
			get
			{
				// While a context exists, it reports the protocol actually in use; otherwise the
				// configured Protocol is returned, or Undefined without options.
				PgSqlConnectionContext connection = InnerConnection as PgSqlConnectionContext;
				if (connection != null)
					return connection.ProtocolVersion;
				else
				{
					PgSqlConnectionOptions options = ConnectionOptions as PgSqlConnectionOptions;
					if (options == null)
						return ProtocolVersion.Undefined;
					else
						return options.Protocol;
				}
			}
		}

		internal bool ForceProtocol20
		{
			get
			{
				// ProtocolVersion is treated as a flags value: protocol 2.0 is forced whenever the
				// Ver30 bit is clear.
				return ((this.ProtocolVersion & ProtocolVersion.Ver30) == 0);
			}
		}

		[DefaultValue("")]
		[Editor("JallaRel.PostgreSql.Design.PgSqlConnectionStringEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Category("Data")]
		[ResourceDescription("DbConnectionString_ConnectionString")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public override string ConnectionString
		{
			get{return base.ConnectionString;}
			// Pass-through override, present so the property can carry the connection-string
			// editor and its other attributes.
			set{base.ConnectionString = value;}
		}

    [DefaultValue(System.Data.ConnectionState.Closed)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("JallaRel.Common.Design.ConnectionStateEditor, JallaRel.PostgreSql.Design","System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Initialization")]
    [ResourceDescription("DbConnection_State")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
    public new ConnectionState State
    {
      get{return base.State;}
      // Assigning State writes the base ConnectionStateInternal; reading goes through the base
      // State.
      set{base.ConnectionStateInternal = value;}
    }

    #endregion

    #region Events

    [ResourceDescription("PgSqlConnection_InfoMessage")]
    public event PgSqlInfoMessageEventHandler InfoMessage
    {
      // Handlers are stored in the component's shared EventHandlerList, keyed by the static
      // objects declared above.
      add { Events.AddHandler(InfoMessageEvent, value); }
      remove { Events.RemoveHandler(InfoMessageEvent, value); }
    }

    [ResourceDescription("PgSqlConnection_Notification")]
    public event PgSqlNotificationEventHandler Notification
    {
      add { Events.AddHandler(NotificationEvent, value); }
      remove { Events.RemoveHandler(NotificationEvent, value); }
    }

    [ResourceDescription("PgSqlConnection_Error")]
    public event PgSqlErrorEventHandler Error
    {
      add { Events.AddHandler(ErrorEvent, value); }
      remove { Events.RemoveHandler(ErrorEvent, value); }
    }

    internal void OnNotification (int processId, string condition, string additionalInformation)
    {
      // Raising the event does nothing when there are no subscribers.
      PgSqlNotificationEventHandler handler = (PgSqlNotificationEventHandler)Events[NotificationEvent];
      if (handler != null)
				handler (this, new PgSqlNotificationEventArgs(processId, condition, additionalInformation));
    }

    internal void OnInfoMessage (PgSqlErrorCollection errors)
    {
      PgSqlInfoMessageEventHandler handler = (PgSqlInfoMessageEventHandler)Events[InfoMessageEvent];
      if (handler != null)
        handler (this, new PgSqlInfoMessageEventArgs(errors));
    }

    /// <summary>
    /// The sender is passed in rather than assumed; every call in this class passes the connection
    /// itself.
    /// </summary>
    internal void OnError (object sender, PgSqlError error)
    {
      PgSqlErrorEventHandler handler = (PgSqlErrorEventHandler)Events[ErrorEvent];
      if (handler != null)
        handler (sender, new PgSqlErrorEventArgs(error));
    }
    #endregion

    #region ChangeDatabase

    public override void ChangeDatabase(string databaseName)
    {
      // Routed through the Database setter, so an open connection is closed and reopened on the
      // new database.
      Database = databaseName;
    }

		#endregion

		#region Internal Members
		
		/// <summary>
		/// Typed view of the base DbTransaction; SetAutoCommit checks it to decide whether to
		/// commit or to begin a transaction.
		/// </summary>
		internal PgSqlTransaction Transaction
    {
      get {return (PgSqlTransaction)base.DbTransaction;}
      set {base.DbTransaction = value;}
		}

		#endregion
	}
}
