using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The base of a provider's connection support: its connections (aib), object cache, tree node factory and
	/// transaction; the provider overrides the connection, command and object creation.
	/// </summary>
	public abstract class DataConnectionSupport : IDataConnectionSupport
	{
		protected readonly ConnectionHolder aib;
		readonly Guid provider;
		IDatabaseProviderObjectFactory factory;
		IDataConnection dataConnection;
		string connectionString = string.Empty;
		SchemaType schemaType = SchemaType.ObjectBrowser;
		IDbObjectManager dbObjectManager;
		IHierarchy hierarchy;
		Security.SecurityHierarchy securityHierarchy;
		DbObjectNodeFactory nodeFactory;
		object completionProvider;
		IDbConnection transactionConnection;
		IDbTransaction transaction;

		protected DataConnectionSupport(Guid provider)
		{
			this.provider = provider;
			factory = (IDatabaseProviderObjectFactory)ServiceManager.Providers[provider].CreateObject("Factory");
			aib = new ConnectionHolder(this);
			dbObjectManager = new DbObjectManager(this);
		}

		public string Name { get { return GetDefaultName(); } }
		public Guid Provider { get { return provider; } }
		[Browsable(false)]
		public IDatabaseProviderObjectFactory Factory { get { return factory; } }
		[Browsable(false)]
		public IDataConnection DataConnection { get { return dataConnection; } set { dataConnection = value; } }
		public string ConnectionString { get { return connectionString; } set { connectionString = value; } }
		public bool IsOpen { get { return aib.IsOpen; } }
		public bool InTransaction { get { return transaction != null; } }
		public bool PromptForPassword { get; set; }
		/// <summary>The seconds a command of the connection may run (0: no limit), kept with the connection.</summary>
		[Persistent]
		public int ExecutionTimeout { get; set; }
		public SchemaType SchemaType { get { return schemaType; } set { schemaType = value; } }
		[Browsable(false)]
		public IDbObjectManager DbObjectManager { get { return dbObjectManager; } }

		public string ServerVersion
		{
			get
			{
				// Every provider's connection has it, under the ADO.NET name, but no interface declares it.
				IDbConnection connection = aib.GetNonExclusiveConnection();
				return IsOpen ? (string)connection.GetType().GetProperty("ServerVersion").GetValue(connection, null) : string.Empty;
			}
		}

		/// <summary>The version as major * 10000 + minor * 100 + release (5.0.13 is 50013).</summary>
		public virtual int ServerVersionNumber
		{
			get
			{
				string[] parts = ServerVersion.Split('-')[0].Split('.');
				int number = 0;
				for (int i = 0; i < 3; i++)
					number = number * 100 + (i < parts.Length ? int.Parse(parts[i]) : 0);
				return number;
			}
		}

		/// <summary>The connection's current database; while it is closed, the one its connection string names.</summary>
		public string Database
		{
			get
			{
				if (IsOpen)
					return aib.GetNonExclusiveConnection().Database;
				System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
				builder.ConnectionString = ConnectionString;
				object database;
				return builder.TryGetValue("Database", out database) ? Convert.ToString(database) : string.Empty;
			}
		}

		[Browsable(false)]
		public IHierarchy Hierarchy
		{
			get
			{
				if (hierarchy == null)
					hierarchy = CreateHierarchy();
				return hierarchy;
			}
		}

		/// <summary>The security manager's tree of the connection's users (the provider creates it).</summary>
		[Browsable(false)]
		internal Security.SecurityHierarchy SecurityHierarchy
		{
			get
			{
				if (securityHierarchy == null)
					securityHierarchy = CreateSecurityHierarchy();
				return securityHierarchy;
			}
		}

		/// <summary>The connection's completion provider: a reference that, while the connection is open, joins the
		/// provider (CreateCompletionProvider's) serving the same login, which loads the server's objects.</summary>
		[Browsable(false)]
		public IDbCompletionProvider CompletionProvider
		{
			get
			{
				if (completionProvider == null)
				{
					completionProvider = new IntelliSense.CompletionProviderReference(this);
					UpdateCompletionProvider();
				}
				return completionProvider as IDbCompletionProvider;
			}
		}

		void UpdateCompletionProvider()
		{
			IntelliSense.CompletionProviderReference reference = completionProvider as IntelliSense.CompletionProviderReference;
			if (reference == null)
				return;
			if (IsOpen)
			{
				reference.UpdateProvider();
				reference.CurrentDatabase = Database;
				reference.StartCacheUpdate();
			}
			else
				reference.ReleaseProvider();
		}

		[Browsable(false)]
		public DbObjectNodeFactory DbObjectNodeFactory
		{
			get
			{
				if (nodeFactory == null)
					nodeFactory = CreateObjectNodeFactory();
				return nodeFactory;
			}
		}

		public event EventHandler StateChange;

		/// <summary>
		/// The shell's connection of that name (and provider), else a new one made by the provider from the connection
		/// string and added to the shell's connections (a saved query file names the connection it ran on).
		/// </summary>
		public static IDataConnection GetConnection(Guid provider, string connectionString, string connectionName)
		{
			for (int i = 0; i < ServiceManager.Connections.Count; i++)
				if (ServiceManager.Connections[i].Provider == provider && ServiceManager.Connections[i].Name == connectionName)
					return ServiceManager.Connections[i];
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[provider].CreateObject("DataConnectionSupport");
			support.ConnectionString = connectionString;
			return ServiceManager.Connections.AddConnection(support);
		}

		public bool IsNameAutoGenerated(string connectionName)
		{
			return connectionName == GetDefaultName();
		}

		public void Open()
		{
			if (IsOpen)
				return;
			InternalOpen();
			OnConnectionStateChange();
		}

		/// <summary>Opens the connection itself; a provider wraps it to translate its errors.</summary>
		public virtual void InternalOpen()
		{
			aib.Open();
		}

		public void Close()
		{
			if (transaction != null)
				Rollback();
			aib.Close();
			ClearHierarchy();
			OnConnectionStateChange();
		}

		/// <summary>Closes from a connection's own error event, one caller at a time.</summary>
		protected void SyncClose()
		{
			lock (this)
				Close();
		}

		protected virtual void OnConnectionStateChange()
		{
			UpdateCompletionProvider();
			if (StateChange != null)
				StateChange(this, EventArgs.Empty);
		}

		public void BeginTransaction()
		{
			Open();
			transactionConnection = aib.LockConnection();
			transaction = transactionConnection.BeginTransaction();
		}

		public void Commit()
		{
			EndTransaction(true);
		}

		public void Rollback()
		{
			EndTransaction(false);
		}

		void EndTransaction(bool commit)
		{
			if (transaction == null)
				return;
			try
			{
				if (commit)
					transaction.Commit();
				else
					transaction.Rollback();
			}
			finally
			{
				transaction = null;
				aib.UnlockConnection(transactionConnection, false);
				transactionConnection = null;
			}
		}

		/// <summary>A connection of its own, open; inside a transaction, the transaction's.</summary>
		public IDbConnection LockIDbConnection()
		{
			Open();
			return transactionConnection ?? aib.LockConnection();
		}

		public void UnlockIDbConnection(IDbConnection connection, bool fatalError)
		{
			if (connection != transactionConnection)
				aib.UnlockConnection(connection, fatalError);
		}

		public void UnlockIDbConnection(IDbConnection connection)
		{
			UnlockIDbConnection(connection, false);
		}

		public virtual IDbObject FindDatabase(string name, IAsyncOperation asyncOperation)
		{
			return CreateObjectByType(name, false, false, "Database");
		}

		/// <summary>Sets a command up for this connection: its timeout; inside a transaction it runs on it.</summary>
		protected IDbCommandWrapper TuneCommand(IDbCommandWrapper command)
		{
			command.CommandTimeout = ExecutionTimeout;
			if (transaction != null)
			{
				command.Connection = transactionConnection;
				command.Transaction = transaction;
			}
			return command;
		}

		/// <summary>A row whose values do not fit the table is skipped and the fill goes on.</summary>
		protected void ProcessTableFillError(object sender, FillErrorEventArgs e)
		{
			e.Continue = true;
		}

		/// <summary>The explorer tree of the connection's objects.</summary>
		protected virtual IHierarchy CreateHierarchy()
		{
			return new DataConnectionHierarchy(this);
		}

		protected virtual void ClearHierarchy()
		{
		}

		internal virtual Security.SecurityHierarchy CreateSecurityHierarchy()
		{
			return null;
		}

		protected virtual DbObjectNodeFactory CreateObjectNodeFactory()
		{
			return null;
		}

		public virtual object CreateCompletionProvider()
		{
			return null;
		}

		public virtual object GetProperty(string propertyName)
		{
			// The connection string's Unicode option: how the objects' stored texts (routine bodies) are decoded.
			if (propertyName == "Unicode")
			{
				System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
				builder.ConnectionString = ConnectionString;
				object value;
				return builder.TryGetValue("Unicode", out value) && Convert.ToBoolean(value);
			}
			return null;
		}

		public virtual object GetProperty(string propertyName, params object[] args)
		{
			return null;
		}

		/// <summary>
		/// Asks to confirm dropping the object; documents of objects that the object owns (a database's tables)
		/// are closed without saving after a second question. False when the user declines either.
		/// </summary>
		internal static bool Confirm(DbObject dbObject, string message, string dependentMessage)
		{
			if (!ServiceManager.Messages.AskQuestionFormatted(null, message, dbObject.Name))
				return false;
			ArrayList openedDocuments = new ArrayList();
			foreach (IDocument doc in ServiceManager.Documents)
			{
				IDbObjectDocument dbDoc = doc as IDbObjectDocument;
				if (dbDoc != null && dbDoc.DbObject != null && dbDoc.DbObject.ConnectionSupport == dbObject.ConnectionSupport &&
					dbDoc.DbObject.Owner == dbObject.Name)
					openedDocuments.Add(doc);
			}
			if (openedDocuments.Count == 0)
				return true;
			return ServiceManager.Messages.AskQuestionFormatted(null, dependentMessage, dbObject.Name) &&
				ServiceManager.Documents.CloseDocuments(openedDocuments, SaveChanges.No);
		}

		public virtual void ExecuteNonQuery(string commandText)
		{
			IDbConnection connection = LockIDbConnection();
			bool fatal = false;
			try
			{
				IDbCommandWrapper command = CreateCommand(commandText);
				command.Connection = connection;
				command.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				fatal = IsFatalError(e);
				throw;
			}
			finally
			{
				UnlockIDbConnection(connection, fatal);
			}
		}

		/// <summary>The data set of results, of the kind the data view (028) reads; a provider may give its own.</summary>
		public virtual DataSet CreateDataSet()
		{
			return new JallaRel.Common.DbDataSet();
		}

		/// <summary>The name the connection gets when the user gives none: database.server.</summary>
		public virtual string GetDefaultName()
		{
			System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
			builder.ConnectionString = ConnectionString;
			object source = "localhost";
			if (!builder.TryGetValue("Host", out source) && !builder.TryGetValue("Server", out source))
				builder.TryGetValue("Data Source", out source);
			string database = Database;
			return string.IsNullOrEmpty(database) ? Convert.ToString(source) : database + "." + source;
		}

		/// <summary>Two connection strings reach the same server as the same login when they are alike.</summary>
		public virtual bool LoginEquivalentTo(string connectionString)
		{
			return string.Equals(ConnectionString, connectionString, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Checks that the server still answers on a connection of its own.</summary>
		public virtual void Ping()
		{
			IDbConnection connection = LockIDbConnection();
			UnlockIDbConnection(connection, connection.State != ConnectionState.Open);
		}

		public virtual IDbDataTableWrapper CreateDataTable()
		{
			throw new NotSupportedException("CreateDataTable");
		}

		public virtual IDbObject CreateObjectByType(string fullName, bool describe, bool throwError, params string[] types)
		{
			throw new NotSupportedException("CreateObjectByType");
		}

		public virtual void CreateDatabaseObject()
		{
			throw new NotSupportedException("CreateDatabaseObject");
		}

		/// <summary>The provider's schema export wizard on the current connection and its database.</summary>
		public void ExportSchema()
		{
			ExportSchema(null);
		}

		/// <summary>The provider's schema export wizard on the given database (null: the current connection's).</summary>
		public void ExportSchema(DbObject database)
		{
			Wizards.SchemaExport.SchemaExportWizard wizard = (Wizards.SchemaExport.SchemaExportWizard)Factory.CreateObject("SchemaExportWizard");
			wizard.SetDbObject(database);
			Wizards.WizardForm.Execute(wizard);
		}

		/// <summary>The provider's schema import wizard on the current connection and its database.</summary>
		public void ImportSchema()
		{
			ImportSchema(null);
		}

		/// <summary>The provider's schema import wizard into the given database (null: the current connection's).</summary>
		public void ImportSchema(DbObject database)
		{
			Wizards.SchemaExport.SchemaImportWizard wizard = (Wizards.SchemaExport.SchemaImportWizard)Factory.CreateObject("SchemaImportWizard");
			wizard.SetDbObject(database);
			Wizards.WizardForm.Execute(wizard);
		}

		public abstract IDbConnection CreateIDbConnection();
		public abstract IDbCommandWrapper CreateCommand(string commandText);
		public abstract IDbDataAdapterWrapper CreateDataAdapter();
		public abstract IDbCommandBuilderWrapper CreateCommandBuilder();
		public abstract object CreateScript(string scriptText);
		public abstract bool IsFatalError(Exception e);
		public abstract string[] GetDatabaseNames(bool forceUpdate);
		public abstract bool IsSupported(string optionName);
		public abstract IDbObject DescribeDatabaseObject(string name, bool throwError, params string[] types);
		public abstract void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation);
		public abstract void ClearChildren();

		public void Dispose()
		{
			Close();
		}
	}
}
