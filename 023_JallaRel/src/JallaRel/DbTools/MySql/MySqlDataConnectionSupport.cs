using System;
using System.Data;
using System.ComponentModel;
using System.Data.Common;
using System.Collections;
using System.Windows.Forms;

using JallaRel.XUtils;

using JallaRel.Common;
using JallaRel.MySql;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Wizards.TableMaintenance;
using JallaRel.DbTools.Utils;
using JallaRel.Data;
using JallaRel.DbTools.PropertyPages;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.IntelliSense.MySql;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlDataConnectionSupport : DataConnectionSupport
	{
		const int CR_TCP_CONNECTION = 2003;
		const int CR_UNKNOWN_HOST = 2007;
		const int CR_SERVER_GONE_ERROR = 2006;
		const int CR_CONNECTION_ERROR = 2013;
		const int ER_NET_PACKETS_OUT_OF_ORDER = 1156;
		const int ER_NET_UNCOMPRESS_ERROR = 1157;
		const int ER_CONNECTION_ERROR = 2046;
		const int ER_SERVER_SHUTDOWN = 1053;

		private DbObjectCollection databases;		
		ArrayList cons = new ArrayList();

		string[] databasesNames = null;

		int serverVersionNumber = 0;

		MySqlServerInformation serverInfo = null;

		MySqlInfoMessageEventHandler MySqlInfoMessage;

		public MySqlDataConnectionSupport(IDatabaseProviderObjectFactory factory): base(factory.Guid)
		{
			serverInfo = new MySqlServerInformation(this);
			databases = new DbObjectCollection("Databases", new CreateObjectsDelegate(CreateDbObjects), null, true);
		}

		[Browsable(false)]
		internal DbObjectCollection Databases
		{
			get { return databases; }
		}

		[Browsable(false)]
		public string ClientVersion
		{
			get
			{
				// The connection is fetched before IsOpen is checked, so the cast runs even when
				// an empty string is returned.
				MySqlConnection conn = (MySqlConnection)aib.GetNonExclusiveConnection();
				if (!IsOpen)
					return string.Empty;
				return conn.ClientVersion;
			}
		}

		[Browsable(false)]
		public override int ServerVersionNumber
		{
			get
			{
				// Zero means the number has not been computed yet. OnConnectionStateChange resets
				// it to zero so a reconnect reads the version again.
				if (serverVersionNumber == 0)
					serverVersionNumber = MySqlServerInformation.GetServerVersionNumber(ServerVersion);
				return serverVersionNumber;
			}
		}

		internal MySqlServerInformation ServerInfo
		{
			get
			{
				if (serverInfo == null)
					serverInfo = new MySqlServerInformation(this);
				return serverInfo;
			}
		}

		public override void InternalOpen()
		{
			try
			{
				base.InternalOpen();
			}
			catch (DllNotFoundException ex)
			{
				MySqlConnectionStringBuilder builder  = new MySqlConnectionStringBuilder(ConnectionString);
				// Only for embedded connections is a missing native DLL turned into a
				// DbToolsException with the same message. Otherwise the original exception is
				// rethrown unchanged.
				if (builder.Embedded)
					throw new DbToolsException(ex.Message); 
				else
					throw;
			}
		}

		public void Maintenance(INode chosen)
		{
			try
			{
				IWizard wizard = new TableMaintenanceWizard(chosen, this);
				WizardForm.Execute(wizard);
			}
			catch (Exception x)
			{
				ServiceManager.Messages.ShowError(null, x);				
			}
		}

#if PROVIDER_PARTS
		public void Flush()
		{
			MySqlFlushDialog dlg = new MySqlFlushDialog();
			dlg.ShowDialog();
		}
#endif

		protected override IHierarchy CreateHierarchy()
		{
			DataConnectionHierarchy h = (DataConnectionHierarchy)base.CreateHierarchy();

			h.ObjectFullNameComparer = new MySqlDatabaseNameComparer();
			return h;
		}

		protected override void ClearHierarchy()
		{
			if (databases != null && databases.Count > 0)
				databases.Clear();
		}

		public override string[] GetDatabaseNames(bool forceUpdate)
		{

			if (IsOpen)
			{
				// The cached list is reused unless forceUpdate is set. Connection close,
				// CreateChildren and database create/delete keep it up to date.
				if (!forceUpdate && databasesNames != null)
					return databasesNames;

				databasesNames = null;
				ArrayList lstDatabases = new ArrayList();

				ServiceManager.Wait.Start();
				IDataReader reader = null;
				try
				{
					reader = QueryHelper.ExecuteReader(this, "SHOW DATABASES");
					if (reader != null)
						while (reader.Read())
							lstDatabases.Add(reader.GetString(0));
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
						reader.Close();
					ServiceManager.Wait.Stop();
				}
				// A closed connection gets an empty array and nothing is cached.
				databasesNames = new string[lstDatabases.Count];
				lstDatabases.CopyTo(databasesNames);
				return databasesNames;
			}
			
			return new string[] {};
		}

		private void Script_Error(object sender, ScriptErrorEventArgs e)
		{
			e.Ignore = false;
		}

#if PROVIDER_PARTS
		public override DataSet CreateDataSet()
		{
			return new MySqlDataSet();
		}
#endif

		public override IDbDataTableWrapper CreateDataTable()
		{
			MySqlDataTable dataTable = new MySqlDataTableWrapper();
			dataTable.FetchAll = false;
			dataTable.ExtendedProperties["ConnectionSupport"] = this;
			dataTable.ReturnProviderSpecificTypes = true;
#if PROVIDER_PARTS
			dataTable.Quoted = true;
#endif
			dataTable.RowUpdated += new MySqlRowUpdatedEventHandler(MySqlDataConnectionSupport.MySqlDataTable_RowUpdated);
			dataTable.RowUpdating += new MySqlRowUpdatingEventHandler(MySqlDataConnectionSupport.MySqlDataTable_RowUpdating);
			dataTable.FillError += new FillErrorEventHandler(ProcessTableFillError);
			return (IDbDataTableWrapper)dataTable;
		}

		internal override SecurityHierarchy CreateSecurityHierarchy()
		{
			return new MySqlSecurityHierarchy(this);
		}

		public void CreateDatabase()
		{
			ServiceManager.Wait.Start();
			try
			{
				//Get Default database name
				string dbName = NewObjectForm.GetDefaultObjectName(
					"SHOW DATABASES", this, "", "database");
				
				MySqlDatabase db = new MySqlDatabase(dbName, this); 
				db.IsNotCreated = true;

				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)Factory.CreateObject("ObjectEditorFactory");

				IDbObjectEditorForm dlg = factory.CreateEditorForm("Database", null);
				dlg.Initialize(db);
				if (dlg.ShowDialog() != DialogResult.OK)
					return;
				// Only this branch adds the new database to the hierarchy and writes the output
				// message. The Checker test inside it can never be true, so the output window is
				// never activated from here.
				if (SchemaType != SchemaType.Checker)
				{	
					db.Describe(false);
					DbObjectManager.AddObject(db);
					INode node = ((HierarchyBase)Hierarchy).AddObject(db);
					ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
					ServiceManager.Output.OutputString("General", string.Format(SR.DatabaseCreated, db.Name));
					if (SchemaType == SchemaType.Checker)
						ServiceManager.Output.Window.Activate();
				}
				// Add new dbName to the existing databasesNames
				if (databasesNames != null)
				{
					IComparer comparer = new MySqlDatabaseNameComparer(false);
					ArrayList lstNames = new ArrayList(databasesNames);
					bool inserted = false;
					for (int i = 0; i < lstNames.Count; i++)
					{
						// Inserts before the first name that sorts after the new one, so a sorted
						// cached list stays sorted. If no name sorts after it, the new name is
						// appended at the end.
						if (comparer.Compare(lstNames[i], db.Name) > 0)
						{
							lstNames.Insert(i, db.Name);
							inserted = true;
							break;
						}
					}
					if (!inserted)
						lstNames.Add(db.Name);
					databasesNames = new string[lstNames.Count];
					lstNames.CopyTo(databasesNames);
				}		
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public override string GetDefaultName()
		{
			MySqlConnection l_connection = (MySqlConnection)aib.GetNonExclusiveConnection();
			string newName = ((IDbConnection)l_connection).Database;
			if (newName != "")
				newName += ".";
			if (l_connection.Host != "")
				newName += l_connection.Host;
			else
				newName += "localhost";
			return newName;
		}

		public event MySqlInfoMessageEventHandler InfoMessage
		{
			add { MySqlInfoMessage += value; }
			remove {  MySqlInfoMessage -= value; }
		}

		public override IDbObject CreateObjectByType(string fullName, bool describe, bool throwError, params string[] types)
		{
			IDbObject dbObject = null;
			ServiceManager.Wait.Start();
			try
			{		
			 
				Exception ex = null;

				MySqlNameConverter nc = MySqlNameConverter.Instance;
				
				MySqlDatabase db = null;
				string [] arNames;
				char delim;
				// Types are tried in order and the loop stops at the first one that gives a
				// non-null object. The Column lookup uses this to fall back from "Table" to
				// "View".
				foreach (string objType in types) 
				{
					delim = '.';
					// Actually we must always pass a single object type here
					// However, we can only guess whether last two names have
					// appeared as database.user - for user objects
					// or table.column - for column (or other table object types)
					if (objType == "User")
					{
						// Process mysql user names normally
						delim = '@';
						// Expects exactly one '@' in the name, as in user@host. With no '@' the
						// access to arNames[1] throws IndexOutOfRangeException, and anything after
						// a second '@' is ignored.
						arNames = fullName.Split(delim);
						arNames[0] = nc.ClearStringQuotes(arNames[0]);
						arNames[1] = nc.ClearStringQuotes(arNames[1]);
						fullName = "'" + nc.DoubleStringQuote(arNames[0]) + "'" + delim + "'" + nc.DoubleStringQuote(arNames[1]) + "'";
					}
					else if (objType == "Database")
					{
						arNames = ParseFullName(fullName, objType, ref db);
						fullName = nc.Validate(arNames[0], ValidateOptions.ParseTableName);
					}
					else
					{
						arNames = ParseFullName(fullName, objType, ref db);
						if (db == null)
							db = GetDatabase(arNames[0]);
						fullName = "";
						if (arNames[0] != "")
							fullName = nc.Validate(arNames[0], ValidateOptions.ParseTableName) + delim;
						fullName = fullName + nc.Validate(arNames[1], ValidateOptions.ParseTableName);
					}

					switch (objType)
					{
						case "Database":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlDatabase), new object[2] {arNames[0], this});
							if (describe)
							{
								try
								{
									DescribeObject(dbObject);
									// Resets ex on success, so an error from an earlier type in
									// the list is not rethrown once a later type has been
									// described.
									ex = null;
								}
								catch (Exception ex1)
								{
									Tracer.WriteException(ex1);
									dbObject = null;
									ex = ex1;
								}
							}
							break;
						case "Table":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlTable), new object[3] {arNames[1], arNames[0], this});
							if (describe)
							{
								try
								{
									DescribeObject(dbObject);
									ex = null;
								}
								catch (Exception ex1)
								{
									Tracer.WriteException(ex1);
									dbObject = null;
									ex = ex1;
								}
							}
							break;
						case "View":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlView), new object[3] {arNames[1], arNames[0], this});
							if (describe)
							{
								try
								{
									DescribeObject(dbObject);
									ex = null;
								}
								catch (Exception ex1)
								{
									Tracer.WriteException(ex1);
									dbObject = null;
									ex = ex1;
								}
							}
							break;
						case "Procedure":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlProcedure), new object[4] {arNames[1], arNames[0], false, this});
							if (describe)
							{
								try
								{
									DescribeObject(dbObject);
									ex = null;
								}
								catch (Exception ex1)
								{
									Tracer.WriteException(ex1);
									dbObject = null;
									ex = ex1;
								}
							}
							break;
						case "Function":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlFunction), new object[3] {arNames[1], arNames[0], this});
							if (describe)
							{
								try
								{
									DescribeObject(dbObject);
									ex = null;
								}
								catch (Exception ex1)
								{
									Tracer.WriteException(ex1);
									dbObject = null;
									ex = ex1;
								}
							}
							break;
						// Udf, Trigger, Event and User have no try/catch here, so a Describe
						// failure propagates straight to the caller even when throwError is false.
						case "Udf":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlUdf), new object[2] {arNames[1], this});
							if (describe)
								DescribeObject(dbObject);
							break;
						case "Trigger":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlTrigger), 
								new object[4] {arNames[1], string.Empty, arNames[0], this});
							if (describe)
								DescribeObject(dbObject);
							break;
						case "Event":
							dbObject = DbObjectManager.GetObject(fullName, typeof(MySqlEvent), 
								new object[3] {arNames[1], arNames[0], this});
							if (describe)
								DescribeObject(dbObject);
							break;
						case "User":
							dbObject = SecurityHierarchy.SecurityObject.GetObject(fullName, typeof(MySqlUser), new object[3] {arNames[0], arNames[1], this});
							if (describe)
								DescribeObject(dbObject);
							break;
						case "Index":
						{
							// The same fullName is passed on as a table lookup, and ParseFullName
							// lets three-part names through for these types. arNames[2] then picks
							// the child object out of the described table.
							dbObject = CreateObjectByType(fullName, true, true, "Table");
							if (dbObject != null)
								dbObject = ((DbTable)dbObject).Indexes[arNames[2]];
							break;
						}
						case "Column":
						{
							dbObject = CreateObjectByType(fullName, true, true, "Table", "View");
							if (dbObject != null)
								dbObject = ((IDbTable)dbObject).Columns[arNames[2]];
							break;
						}
						case "UniqueKey":
						case "Primary":
						case "CheckConstraint":
						case "ForeignKey":
						{
							dbObject = CreateObjectByType(fullName, true, true, "Table");
							if (dbObject != null)
								dbObject = ((DbTable)dbObject).Constraints[((DbTable)dbObject).Constraints.IndexOf(arNames[2])];
							break;
						}
						default:
							throw new DbToolsException("Unknown object type name.");
					}
					if (dbObject != null)
						break;
				}
				if (throwError)
				{
					if (ex != null)
						throw(ex);
					else if (dbObject == null)
						throw(new NotExistedException(fullName));
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
			return dbObject;
		}

		private void DescribeObject(IDbObject dbObject)
		{
			CacheItemState state = DbObjectManager.GetObjectCacheState(dbObject);
			if (state == CacheItemState.None || state == CacheItemState.Checked)
				(dbObject as DbObject).CheckObjectValid();

			dbObject.Describe(false);
		}

		public override IDbObject DescribeDatabaseObject(string name, bool throwError, params string[] types)
		{			
			IDbObject dbObject = null;
			try
			{
				dbObject = CreateObjectByType(name, true, throwError, types);
				if (dbObject == null)
					throw (new Exception(string.Format(ErrorsRes.ObjectNotExists, name))); 
			}
			catch (Exception)
			{
				if (throwError)
					throw;
				dbObject = null;
			}
			return dbObject;
		}

		private string[] ParseFullName(string fullName, string objectType, ref MySqlDatabase db)
		{
			if (fullName == null || fullName == "")
				throw (new NotExistedException("Unknown"));

			MySqlNameConverter nc = MySqlNameConverter.Instance;
			fullName = nc.Validate(fullName, true);
			string[] arNames = nc.Split(fullName);
			if (objectType == "Database")
				return new string [1] {arNames[0]};			

			switch (arNames.Length)
			{
				case 1:
					// A bare name is taken to belong to the connection's current Database. A
					// two-part name must name an existing database, and a three-part name is
					// accepted only for column, index and constraint types.
					return (new string[2] {Database, arNames[0]});
				case 2:
					db = GetDatabase(arNames[0]);
					if (db == null)
						throw (new NotExistedException(fullName));
					return arNames;
				case 3:
					db = GetDatabase(arNames[0]);
					if (db == null)
						throw (new NotExistedException(fullName));
					switch (objectType)
					{
						case "Column":
						case "Index":					 
						case "UniqueKey":
						case "Primary":						
						case "CheckConstraint":					 
						case "ForeignKey":
							return arNames;
					}
					throw (new NotExistedException(fullName));
			}
			throw (new NotExistedException(fullName));
		}

		public override void ExecuteNonQuery(string commandText)
		{
			bool isFatalError = false;
			MySqlScript script = null;
			try
			{
				Open();
				script = new MySqlScript(commandText, (MySqlConnection)aib.LockConnection());
				script.Error += new ScriptErrorEventHandler(Script_Error);
				script.Execute();
			}
			catch (Exception e)
			{
				// Worked out before rethrowing so the finally block can tell the pool to throw
				// away a broken connection rather than reuse it.
				isFatalError = IsFatalError(e);
				throw;
			}
			finally
			{
				// The connection was only locked if the script was built. If Open or
				// LockConnection throws, there is nothing to unlock.
				if (script != null && script.Connection != null)
					aib.UnlockConnection(script.Connection, isFatalError);
			}
		}

		public override IDbCommandWrapper CreateCommand(string commandText)
		{
			return TuneCommand(new MySqlCommandWrapper(commandText, null));
		}

		public override IDbDataAdapterWrapper CreateDataAdapter()
		{
			return new MySqlDataAdapterWrapper();
		}

		public override object CreateScript(string scriptText)
		{
			return new MySqlScript(scriptText, (MySqlConnection)null);
		}

		public override IDbCommandBuilderWrapper CreateCommandBuilder()
		{
			MySqlCommandBuilderWrapper builder = new MySqlCommandBuilderWrapper();
			builder.Quoted = true;
			return builder;
		}

#if SYNTAX_PARSER
		public override object CreateCompletionProvider()
		{
			MySqlCompletionProvider completionProvider = new MySqlCompletionProvider();
			completionProvider.Rules = MySqlCompletionHelper.Rules;
			return completionProvider;
		}
#endif

		public override void Ping()
		{
			bool isFatalError = false;
			MySqlConnection con = (MySqlConnection)aib.LockConnection();
			try
			{
				if (!con.Ping())
					isFatalError = true;
			}
			catch (InvalidOperationException)
			{
				// Ping reports a lost connection as DbToolsException instead of the raw error. The
				// finally block throws it after the connection has been unlocked as fatal.
				isFatalError = true; // Command out of sync, this means connection is already lost
			}
			catch (Exception ex)
			{
				// Any other exception rethrows. If it is fatal, though, the finally block replaces
				// it with the ConnectionWasLost exception.
				isFatalError = isFatalError || IsFatalError(ex);
				throw;
			}
			finally
			{
				aib.UnlockConnection(con, isFatalError);
				if (isFatalError)
					throw new DbToolsException(MySqlSR.ConnectionWasLost);
			}
		}

		public override bool IsFatalError(Exception e)
		{
			if (e is MySqlException)
				return IsFatalCode(((MySqlException)e).Code);
			return false;
		}

		/// <summary>
		/// The client (2xxx) and server codes listed here mean the session cannot be used any more.
		/// Connection_FatalError closes on these same codes.
		/// </summary>
		private bool IsFatalCode(int errorCode)
		{
			switch (errorCode)
			{
				case CR_CONNECTION_ERROR:
				case ER_CONNECTION_ERROR:
				case CR_TCP_CONNECTION:
				case CR_UNKNOWN_HOST:
				case CR_SERVER_GONE_ERROR:
				case ER_NET_PACKETS_OUT_OF_ORDER:
				case ER_NET_UNCOMPRESS_ERROR:
				case ER_SERVER_SHUTDOWN:
					return true;
			}
			return false;
		}

		protected override DbObjectNodeFactory CreateObjectNodeFactory()
		{
			return new MySqlObjectNodeFactory(this);
		} 

		public override IDbConnection CreateIDbConnection()
		{
			lock (this)
			{
				MySqlConnection result = new MySqlConnection();
				result.ConnectionString = ConnectionString;
				result.InfoMessage += new MySqlInfoMessageEventHandler(Connection_InfoMessage);
				result.StateChange += new StateChangeEventHandler(this.Connection_StateChange);
				return result;
			}
		}

		public override bool IsSupported(string optionName)
		{	
			switch (optionName)
			{
				// Versions are compared as numbers such as 50013 for 5.0.13, which is the kind of
				// value ServerVersionNumber caches.
				case "SupportsStoredProcs":
					return ServerVersionNumber >= 50000;
				case "SupportsTriggers":
					return ServerVersionNumber >= 50013;
				case "SupportsEvents":
					return ServerVersionNumber >= 50111;
				case "SupportsInformationSchema":
					return ServerVersionNumber >= 50004;
				case "SupportsDefaultCollationColumn":
					return ServerVersionNumber >= 50006;
				case "SupportsRenameDatabase":
					return ServerVersionNumber >= 50107;
				case "SupportsViewDefiner":
					return (ServerVersionNumber >= 50014);
				case "SupportsViewDefinerClause":
					return (ServerVersionNumber >= 50102);
				case "SupportsProcedureDefinerClause":
					// Groups as (>= 50020 and < 50100) or >= 50108, because && binds tighter than
					// ||. Versions 50100 through 50107 report no support, so reordering the
					// operands would change the result.
					return (ServerVersionNumber >= 50020) && (ServerVersionNumber < 50100) || (ServerVersionNumber >= 50108);
				case "GroupByObjectsSupported":
					return false;
				case "SupportsColumnComments":
					return (ServerVersionNumber >= 40100);
				default:
					// Unlisted option names throw instead of returning false, so every name a
					// caller passes must have a case here.
					throw new ArgumentException();
			}
		}

		public override object GetProperty(string propertyName)
		{
			switch (propertyName)
			{
				case "DefaultTableStorage":
					return ServerInfo.DefaultTableStorage;

				case "LowerCaseTableNames":
					return ServerInfo.LowerCaseTableNames;

				case "SystemPrivileges":					
					return ((MySqlSecurity)SecurityHierarchy.SecurityObject).SystemPrivileges;

				case "DatabasePrivileges":					
					return ((MySqlSecurity)SecurityHierarchy.SecurityObject).DatabasePrivileges;

				case "CanShowCurrentSchema":					
					return !MiscUtils.IsEmpty(Database); 

				case "Charsets":					
					return ServerInfo.GetCharsets();	

				case "DefaultCharset":
					return ServerInfo.DefaultCharset;

				case "StorageEngines":
					return ServerInfo.StorageEngines;

				default:					
					return base.GetProperty(propertyName);
			}
		}

		public override object GetProperty(string propertyName, params object[] args)
		{
			switch (propertyName)
			{
				case "CharsetByCollation":
					return ServerInfo.GetCharset((string)args[0]);
				case "ResolveCharsetName":
					return ServerInfo.ResolveName((string)args[0]);
				case "Collations":
					return ServerInfo.GetCollations((string)args[0]);
			}
			return null;
		}

		internal MySqlDatabase GetDatabase(string databaseName)
		{
			Open();

			// Looks in the loaded children first. Otherwise it reloads the list and matches names
			// without regard to case.
			int p = Databases.IndexOf(databaseName);
			if (p > -1)
				return (Databases[p] as MySqlDatabase);

			ArrayList list = new ArrayList();
			try
			{
				Databases.CreateChildren(list, null, true, SchemaType, null);
				foreach (MySqlDatabase md in list)
					if (String.Compare(md.Name, databaseName, true) == 0)
						return md;
			}
			finally
			{
				list.Clear();
			}		
			return null;
		}

		public MySqlDatabase NewDatabase(string databaseName)
		{
			MySqlDatabase database = new MySqlDatabase(databaseName, this);	
		
			if (SchemaType == SchemaType.ObjectBrowser)
			{
				databases.Add(database);
				INode node = (Hierarchy as HierarchyBase).AddObject(database);
				Hierarchy.HierarchyWindow.SelectNode(node, true);
			}
			return database;
		}

		private void CreateDbObjects(IList list, IDbCommandWrapper command, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(this, command, IsSupported("SupportsInformationSchema") ? 
					"SELECT * FROM information_schema.schemata" : "SHOW DATABASES");
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				if (reader != null)
				{

					DbObjectManager manager = (DbObjectManager)DbObjectManager;
					// One scratch object is reused on every row just to build FullName. The cached
					// instance returned by GetObject is what goes into the list, so mysqlDatabase
					// must not be confused with this scratch object.
					MySqlDatabase database = new MySqlDatabase(string.Empty, this);
					while (reader.Read())
					{
						if (asyncOperation != null && asyncOperation.CancelRequested)
							throw new OperationAbortedException();

						if (IsSupported("SupportsInformationSchema"))
							database.Name = reader.GetString(reader.GetOrdinal("SCHEMA_NAME"));
						else
							database.Name = reader.GetString(0);
						MySqlDatabase mysqlDatabase = (MySqlDatabase)manager.GetObject(
							database.FullName, typeof(MySqlDatabase), new object[2] {database.Name, this});
						if (IsSupported("SupportsInformationSchema"))					
							mysqlDatabase.InitializeFromReader(reader);
						manager.SetObjectCacheState(mysqlDatabase, CacheItemState.Checked);
						list.Add(mysqlDatabase);
					}
				}
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
		}

		protected override void OnConnectionStateChange()
		{			
			if (IsOpen)
			{
				// Reset before ServerInfo.Refresh and the base handler run, so anything that reads
				// ServerVersionNumber in between sees the newly connected server.
				serverVersionNumber = 0;
				ServerInfo.Refresh();
			}			
			
			base.OnConnectionStateChange();

#if PROVIDER_PARTS
			if (IsOpen)
				((MySqlCompletionProvider)((CompletionProviderReference)CompletionProvider).Reference).ServerInformation = serverInfo;
#endif
		}

		public void OnDatabaseDelete(DbObject dbObject)
		{
			if (Database == dbObject.Name)
			{
				MySqlConnectionStringBuilder builder = Factory.CreateObject(
					"ConnectionString") as MySqlConnectionStringBuilder;
				builder.ConnectionString = dbObject.ConnectionSupport.ConnectionString;
				builder.Database = "";
				DataConnection.DisplayConnectionString = builder.ToString();
			}
			if (databasesNames != null)
			{
				IComparer comparer = new MySqlDatabaseNameComparer(false);
				// Every cached name that does not match the deleted database is kept, whether
				// the deleted name matched one cached entry, several or none.
				ArrayList lstNewNames = new ArrayList();
				for (int i = 0; i < databasesNames.Length; i++)
					if (comparer.Compare(databasesNames[i], dbObject.Name) != 0)
						lstNewNames.Add(databasesNames[i]);
				string[] newNames = new string[lstNewNames.Count];
				lstNewNames.CopyTo(newNames);
				databasesNames = newNames;
			}
		}

		public override bool LoginEquivalentTo(string connectionString)
		{
			MySqlConnectionStringBuilder thisBuilder = new MySqlConnectionStringBuilder(connectionString);
			MySqlConnectionStringBuilder theirBuilder = new MySqlConnectionStringBuilder(ConnectionString);

			return 
				JallaRel.Common.Utils.Compare(theirBuilder.UserId, thisBuilder.UserId, false) &&
				JallaRel.Common.Utils.Compare(theirBuilder.Host, thisBuilder.Host, true) && 
				theirBuilder.Port == thisBuilder.Port &&
				JallaRel.Common.Utils.Compare(theirBuilder.Database, thisBuilder.Database, true) &&
				theirBuilder.Embedded == thisBuilder.Embedded;
		}

		private void Connection_InfoMessage(object sender, MySqlInfoMessageEventArgs e)
		{			
			if (MySqlInfoMessage != null)
				MySqlInfoMessage(sender, e);
		}
		
		private void Connection_StateChange(object sender, StateChangeEventArgs e)
		{	
			lock (this)
			{
				if (e.CurrentState == ConnectionState.Open)
				{
					try
					{	
						MySqlConnection con = (MySqlConnection)sender;
						cons.Add(con);
						int connectionVersion = MySqlServerInformation.GetServerVersionNumber(
							con.ServerVersion);
						// Raises net_write_timeout on each connection that opens. Servers from
						// 40300 up get the SESSION form, and servers below 40021 are left as they
						// are.
						if (connectionVersion >= 40021)
						{
							string com;
							if (connectionVersion >= 40300)
								com = "SET SESSION net_write_timeout = 72000";
							else
								com = "SET net_write_timeout = 72000";
							MySqlCommand command = new MySqlCommand(com, con);
							command.ExecuteNonQuery();
						}

						con.FatalError += new MySqlErrorEventHandler(Connection_FatalError);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
						// A failure here is recorded on aib instead of being thrown out of the
						// event handler.
						aib.ConnectError = ex;
					}
				}
				else
				{
					// On any state other than Open, the cached database names are dropped and the
					// connection is removed from the tracked list.
					databasesNames = null;
					int p = cons.IndexOf(sender);
					if (p >= 0)
						cons.RemoveAt(p);
				}
			}
		}

		void Connection_FatalError(object sender, MySqlErrorEventArgs e)
		{
			if (IsFatalCode(e.ErrorCode))
				SyncClose();
		}

		private static void MySqlDataTable_RowUpdated(object sender, MySqlRowUpdatedEventArgs e)
		{
			// Without cached updates, a connection is locked for each row in RowUpdating and
			// released here once the row is done. The two handlers must stay paired.
			MySqlDataTable dbTable = (MySqlDataTable)e.Row.Table;
			if (!dbTable.CachedUpdates)
			{            
				IDataConnectionSupport dcs = dbTable.ExtendedProperties["ConnectionSupport"]
					as IDataConnectionSupport;
				if (dcs != null)
				{
					dcs.UnlockIDbConnection(dbTable.SelectCommand.Connection as IDbConnection, false);
					dbTable.SelectCommand.Connection = null;
				}
			}
		}

		private static void MySqlDataTable_RowUpdating(object sender, MySqlRowUpdatingEventArgs e)
		{
			MySqlDataTable dbTable = (MySqlDataTable)e.Row.Table;
			if (!dbTable.CachedUpdates)
			{            
				IDataConnectionSupport dcs = dbTable.ExtendedProperties["ConnectionSupport"]
					as IDataConnectionSupport;
				if (dcs != null)
					dbTable.SelectCommand.Connection = (MySqlConnection)dcs.LockIDbConnection();
				else
				{
					dbTable.SelectCommand.Connection = null;
					throw new DbToolsException(SR.NoConnection);
				}
			}
		}

		public override void CreateDatabaseObject()
		{
			NewMySqlObjectForm.CreateObject(this, "", null);
		}

		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			this.databasesNames = null;
			if (schemaType == SchemaType.ObjectBrowser)
			{
				databases.CreateChildren(list, command, force, schemaType, asyncOperation);
				return;
			}
			DbObjectCollection nodes = new DbObjectCollection("", null);
			nodes.StoreReferences = true;
			try
			{
				databases.CreateChildren(nodes, command, force, schemaType, asyncOperation);
				MySqlDatabase database = null;
				int idb = 0;
				// When no current database is set, idb stays 0, so the first database listed is
				// used.
				if (Database != string.Empty)
					idb = nodes.IndexOf(Database);	
				if (idb > -1)
					database = nodes[idb] as MySqlDatabase;
				else // Some weird case of database being deleted while connection is open
					database = new MySqlDatabase(Database, this);
				database.CreateChildren(list, command, force, schemaType, asyncOperation);
			}
			finally
			{
				nodes.Clear();
			}
		}
		
		public override void ClearChildren()
		{
			databases.ClearChildren();
		}
	}
}
