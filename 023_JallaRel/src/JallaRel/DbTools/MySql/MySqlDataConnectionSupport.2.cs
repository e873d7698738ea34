/*
 * Adds the MySQL-specific part of a data connection: it opens and pings pooled connections, lists
 * databases and resolves object names to cached schema objects, and answers feature and property
 * queries from the server version. Each new connection from CreateIDbConnection reports its state
 * changes to HandleStateChange, which keeps the _connections list, tunes the session and clears
 * the cached database names when a connection stops being open. GetObject and FindObject turn a
 * user-typed name into parts through GetNames and load objects through DbObjectManager, checking
 * them with EnsureObjectIsUpToDate. Lookups that find a database go through FindDatabase, which
 * reads the _databases collection and falls back to querying the server.
 */
using System;
using System.Collections;
using System.Data;
using JallaRel.DbTools;
using System.Windows.Forms;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.MySql;
using JallaRel.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JallaRel.DbTools.MySql 
{
	internal partial class MySqlDataConnectionSupport : DataConnectionSupport
	{
		/// <summary>
		/// Database objects cached for this connection; FindDatabase, AddDatabase, CreateChildren
		/// and ClearChildren all work on this one collection.
		/// </summary>
		[Browsable(false)]
		internal DbObjectCollection Databases {
			get { return _databases; }
		}			
		
		/// <summary>
		/// Computed once from ServerVersion and cached; zero means "not yet computed", and
		/// ResetServerInfo sets it back to zero so the next read parses the version again.
		/// </summary>
		public override int ServerVersionNumber {
			get {
				if (_serverVersionNumber == 0)
					_serverVersionNumber = ServerInformation.GetVersionNumber(ServerVersion);
				return _serverVersionNumber;
			}
		}
		
		/// <summary>
		/// Created on first use and then reused; ResetServerInfo re-initializes it instead of
		/// replacing it.
		/// </summary>
		internal ServerInformation ServerInfo
		{
			get {
				if (_serverInfo == null)
					_serverInfo = new ServerInformation(this);
					
				return _serverInfo;
			}
		}
		
		/// <summary>
		/// A missing native library on an embedded connection is rethrown as an
		/// ApplicationException with the same message; for any other connection the original
		/// exception is rethrown unchanged.
		/// </summary>
		public override void Open2()
		{
			try
			{
				base.Open();
			}
			catch (DllNotFoundException exc)
			{
				MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(ConnectionString);
				if (builder.Embedded)
					throw new ApplicationException(exc.Message);
				else
					throw;
			}
		}

		/// <summary>
		/// Failures are shown to the user through the message service and are not passed on to the
		/// caller.
		/// </summary>
		public void RunNodeAction(INode node)
		{
			try
			{
				DocumentWindow handler = new NodeActionHandler(node, this);
				ActionRunner.ExecuteOperation(handler);
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowError(null, exc);
			}
		}

		public void ShowServerSettings()
		{
			ServerSettingsDialog dialog = new ServerSettingsDialog();
			dialog.ShowDialog();
		}
		
		/// <summary>
		/// Gives the root node a NodeNameComparer so that child nodes are ordered by that comparer.
		/// </summary>
		protected override IHierarchy CreateHierarchy()
		{
			ConnectionSourceNode hierarchy = (ConnectionSourceNode)base.CreateHierarchy();
			hierarchy.Comparer = new NodeNameComparer();
			return hierarchy;
		}
		
		/// <summary>
		/// Does nothing when the collection is null or already empty.
		/// </summary>
		protected override void ClearDatabases()
		{
			if (_databases != null && _databases.Count > 0)
				_databases.Clear();
		}
		
		/// <summary>
		/// Results are cached in _databaseNames; a second call returns the same array unless
		/// forceRefresh is true. When the connection is closed an empty array is returned and the
		/// cache is left as it is. HandleStateChange also clears the cache whenever a connection
		/// leaves the Open state.
		/// </summary>
		public override string[] GetDatabaseNames(bool forceRefresh)
		{
			if (IsOpen) {
				if (! forceRefresh && _databaseNames != null)
					return _databaseNames;
				
				// Cleared before the query so that a failed query leaves no stale list behind.
				_databaseNames = null;
				ArrayList databases = new ArrayList();
				ServiceManager.Wait.Start();
				try {
					IDataReader reader = null;
					try {
						reader = DataReaderFactory.ExecuteQuery(this, "SHOW DATABASES");
						if (reader != null) {
							while (reader.Read())
								databases.Add(reader.GetString(0));
						}
					}
					finally {
						if (reader != null && ! reader.IsClosed)
							reader.Close();
					}
				}
				finally {
					// Stop runs even if the query throws, so every Start in this method is paired
					// with a Stop.
					ServiceManager.Wait.Stop();
				}
				
				_databaseNames = new string[databases.Count];
				databases.CopyTo(_databaseNames);
				return _databaseNames;
			}
			else {
				return new string[0];
			}
		}

		/// <summary>
		/// Setting Ignore to false makes any script error stop the script instead of being skipped.
		/// </summary>
		private void HandleScriptError(object sender, ScriptErrorEventArgs e)
		{
			e.Ignore = false;
		}

		public override DataSet CreateDataSet()
		{
			return new MySqlDataSet();
		}

		/// <summary>
		/// The table keeps a reference to this object under "ConnectionSupport"; the static
		/// row-update handlers read it back to lock and unlock a connection around each update.
		/// </summary>
		public override IDbDataTableWrapper CreateDataTable()
		{
			ConnectionDataTable table = new MySqlDataTable();
			table.FetchAll = false;
			table.ExtendedProperties["ConnectionSupport"] = this;
			table.Quoted = true;
			table.UpdatingConnection += HandleMySqlDataTableUpdatingConnection;
			table.UpdatedConnection += new RowUpdateHandler(HandleMySqlDataTableUpdatedConnection);
			table.FillError += new FillErrorEventHandler(HandleTableFillError);
			return table;
		}

		protected override DbSecurity CreateDbSecurity()
		{
			return new MySqlDbSecurity(this);
		}

		/// <summary>
		/// The wait indicator is stopped in the finally block, so cancelling the dialog also ends
		/// it. The proposed name comes from DatabaseNameFetcher, and the new database is only
		/// registered and selected in the explorer when SchemaType is not None.
		/// </summary>
		public void CreateDatabase()
		{
			ServiceManager.Wait.Start();
			try
			{
				string databaseName = DatabaseNameFetcher.ExecuteScalar("SHOW DATABASES", this, "", "database");
				MySqlDatabase db = new MySqlDatabase(databaseName, (IDataConnectionSupport)this);
				// Marks the object as not yet present on the server while the dialog edits it.
				db.IsNotCreated = true;

				DatabaseDialog selectDialog = new DatabaseDialog();
				selectDialog.Initialize(db);
				if (selectDialog.ShowDialog() != DialogResult.OK)
					return;

				if (this.SchemaType != SchemaType.None)
				{
					db.Describe(false);
					DbObjectManager.AddObject(db);

					INode node = ((HierarchyAdapter)Hierarchy).GetNodeByObject(db);
					ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
					ServiceManager.Output.OutputString("General", 
						string.Format(UiStrings.DbObjectCreatedSuccessfully(), db.Name));

					if (this.SchemaType == SchemaType.Development)
						ServiceManager.Output.Window.Activate();
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		
		/// <summary>
		/// Builds "database.host", using "localhost" when the host is empty. For example database
		/// "shop" with host "" gives "shop.localhost", and an empty database with host "db1" gives
		/// just "db1".
		/// </summary>
		public override string GetDefaultName()
		{
			DbConnectionAdapter connection = (DbConnectionAdapter)ConnectionPool.GetConnection();
			string name = connection.Database;
			if (name != "")
				name += ".";
			if (connection.Host != "")
				name += connection.Host;
			else 
				name += "localhost";
			return name;
		}

		/// <summary>
		/// Backing delegate for InfoMessage; HandleInfoMessage forwards every connection's info
		/// messages to it.
		/// </summary>
		private InfoMessageHandler _infoMessageHandler;
		public event InfoMessageHandler InfoMessage {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _infoMessageHandler = (InfoMessageHandler) System.Delegate.Combine (_infoMessageHandler, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _infoMessageHandler = (InfoMessageHandler) System.Delegate.Remove (_infoMessageHandler, value); }
		}

		/// <summary>
		/// Tries each entry of objectTypes in order and stops at the first one that yields an
		/// object. For Database, Table, View, Procedure and Function a load failure under forceLoad
		/// is logged and kept, so a later type can still succeed; for the other types the failure
		/// propagates at once. With throwOnError, the kept exception or a NotExistedException is
		/// thrown when nothing was found.
		/// </summary>
		public override IDbObject GetObject (string objName, bool forceLoad, bool throwOnError, params string[] objectTypes)
		{
			IDbObject obj = null;
			ServiceManager.Wait.Start();
			try
			{
				Exception exception = null;
				IdentifierQuoter converter = IdentifierQuoter.Instance;
				MySqlDatabase db = null;
				// objName is overwritten on each pass, so a later type in objectTypes parses the
				// name as rebuilt by the earlier pass.
				foreach (string objectType in objectTypes)
				{
					char separator = '.';
					string[] names;
					// A user name is split on '@' and rebuilt as 'user'@'host', each part stripped
					// of quotes and non-object content; a name without '@' has only one part.
					if (objectType == "User")
					{
						separator = '@';
						names = objName.Split(separator);
						names[0] = converter.RemoveQuotes(names[0]);
						names[1] = converter.RemoveQuotes(names[1]);
						objName = "'" + converter.RemoveNonObjectContent(names[0]) + "'" + separator + "'" + 
							converter.RemoveNonObjectContent(names[1]) + "'";
					}
					else if (objectType == "Database")
					{
						names = GetNames(objName, objectType, ref db);
						objName = converter.Validate(names[0], ValidateOptions.CheckFirstCharacter | ValidateOptions.RemoveHostContent | ValidateOptions.RemoveNonObjectContent );
					}
					else
					{
						// For schema objects, names holds database and object (and for sub-objects
						// a third part); db is set here only if GetNames resolved a database.
						names = GetNames(objName, objectType, ref db);
						if (db == null)
							db = FindDatabase(names[0]);
						// Rebuilds the validated qualified name, e.g. parts "shop" and "orders"
						// become "shop" + '.' + "orders"; an empty database part yields just the
						// object name.
						objName = "";
						if (names[0] != "")
							objName += converter.Validate(names[0], ValidateOptions.CheckFirstCharacter | ValidateOptions.RemoveHostContent | ValidateOptions.RemoveNonObjectContent ) + separator;
						objName += converter.Validate(names[1], ValidateOptions.CheckFirstCharacter | ValidateOptions.RemoveHostContent | ValidateOptions.RemoveNonObjectContent );
					}

					switch(objectType)
					{
						case "Database":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlDatabase), names[0], this);
							if (forceLoad)
							{
								try {
									EnsureObjectIsUpToDate(obj);
									// Cleared on success so that an error from an earlier type
									// does not get thrown for an object that did load.
									exception = null;
								}
								catch (Exception exc) {
									ErrorLog.Handle(exc);
									obj = null;
									exception = exc;
								}
							}
							break;
						case "Table":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlTable), names[1], names[0], this);
							if (forceLoad)
							{
								try {
									EnsureObjectIsUpToDate(obj);
									exception = null;
								}
								catch (Exception exc) {
									ErrorLog.Handle(exc);
									obj = null;
									exception = exc;
								}
							}
							break;
						case "View":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlView), names[1], names[0], this);
							if (forceLoad)
							{
								try {
									EnsureObjectIsUpToDate(obj);
									exception = null;
								}
								catch (Exception exc) {
									ErrorLog.Handle(exc);
									obj = null;
									exception = exc;
								}
							}
							break;
						case "Procedure":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlProcedure), names[1], names[0], false, this);
							if (forceLoad)
							{
								try {
									EnsureObjectIsUpToDate(obj);
									exception = null;
								}
								catch (Exception exc) {
									ErrorLog.Handle(exc);
									obj = null;
									exception = exc;
								}
							}
							break;
						case "Function":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlFunction), names[1], names[0], this);
							if (forceLoad)
							{
								try {
									EnsureObjectIsUpToDate(obj);
									exception = null;
								}
								catch (Exception exc) {
									ErrorLog.Handle(exc);
									obj = null;
									exception = exc;
								}
							}
							break;
						case "Udf":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlUdf), names[1], this);
							if (forceLoad)
								EnsureObjectIsUpToDate(obj);
							break;
						case "Trigger":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlTrigger), names[1], string.Empty, names[0], this);
							if (forceLoad)
								EnsureObjectIsUpToDate(obj);
							break;
						case "Job":
							obj = DbObjectManager.GetObject(objName, typeof(MySqlEvent), names[1], names[0], this);
							if (forceLoad)
								EnsureObjectIsUpToDate(obj);
							break;
						case "User":
							obj = DbSecurity.GetObject(objName, typeof(MySqlUser), names[0], names[1], this);
							if (forceLoad)
								EnsureObjectIsUpToDate(obj);
							break;
						// Sub-objects load their parent table with throwOnError true, so a missing
						// parent throws here; the third name part then picks the index, column or
						// constraint.
						case "Index":
							obj = GetObject(objName, true, true, "Table");
							if (obj != null)
								obj = ((DbTable)obj).Indexes[names[2]];
							break;
						case "Column":
							// Columns may belong to either a table or a view, so both parent types
							// are tried.
							obj = GetObject(objName, true, true, "Table", "View");
							if (obj != null)
								obj = ((IDbTable)obj).Columns[names[2]];
							break;
						case "UniqueKey":
						case "Primary":
						case "CheckConstraint":
						case "ForeignKey":
							obj = GetObject(objName, true, true, "Table");
							if (obj != null)
							obj = ((DbTable)obj).Constraints[((DbTable)obj).Constraints.IndexOf(names[2])];
							break;
						default:
							throw new ApplicationException("Unknown object type name.");
					}
					if (obj != null)
						break;
				}
			
				if (throwOnError) {
					if (exception != null)
						throw exception;
					if (obj == null)
						throw new NotExistedException(objName);
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
			return obj;
		}

		/// <summary>
		/// Objects whose cache state is Refreshed or Created are first checked with
		/// CheckObjectValid; every object is then described again through Describe(false).
		/// </summary>
		private void EnsureObjectIsUpToDate(IDbObject obj)
		{
			CacheItemState state = DbObjectManager.GetObjectCacheState(obj);
			if (state == CacheItemState.Refreshed || state == CacheItemState.Created)
				(obj as DbObject).CheckObjectValid();
			obj.Describe(false);
		}

		/// <summary>
		/// Calls GetObject with forceLoad set. A null result is turned into an exception so it
		/// takes the same path as a load failure: rethrown when throwOnError is true, otherwise
		/// swallowed and null returned.
		/// </summary>
		public override IDbObject FindObject (string objName, bool throwOnError, params string[] objectTypes)
		{
			IDbObject obj = null;
			try {
				obj = GetObject(objName, true, throwOnError, objectTypes);
				if (obj == null)
					throw new Exception(string.Format(UiStrings.InvalidDbObjectName(), objName));
			}
			catch {
				if (throwOnError)
					throw;
				obj = null;
			}
			return obj;
		}

		/// <summary>
		/// Splits a validated name into parts. A Database type keeps only the first part; a single
		/// part is prefixed with the current Database, so "orders" with Database "shop" gives
		/// {"shop", "orders"}. Two parts need a known database, which is passed back through db.
		/// Three parts are accepted only for columns, indexes and constraints, and any other shape
		/// throws ArgumentException.
		/// </summary>
		private string[] GetNames(string name, string objectType, ref MySqlDatabase db)
		{
			if (name == null || name == "")
				throw new ArgumentException(string.Format(UiStrings.InvalidDbObjectName(), name));

			IdentifierQuoter converter = IdentifierQuoter.Instance;
			name = converter.Validate(name, true);
			string[] names = converter.Split(name);
			if (objectType == "Database")
				return new string[] { names[0] };
			else if (names.Length == 1)
				return new string[] { Database, names[0] };
			else if (names.Length > 1) {
				db = FindDatabase(names[0]);
				if (db == null)
					throw new ArgumentException(string.Format(UiStrings.InvalidDbObjectName(), name));
				else if (names.Length == 2)
					return names;
				else if (names.Length == 3) {
					if (objectType == "Column" || objectType == "Index" || objectType == "UniqueKey" || objectType == "Primary" || objectType == "CheckConstraint" || objectType == "ForeignKey")
						return names;
				}
				throw new ArgumentException(string.Format(UiStrings.InvalidDbObjectName(), name));
			}
			else
				throw new ArgumentException(string.Format(UiStrings.InvalidDbObjectName(), name));
		}

		/// <summary>
		/// The pooled connection is locked for the script and unlocked in finally, telling the pool
		/// whether the failure was judged fatal by IsFatalError.
		/// </summary>
		public override void ExecuteScript(string scriptText)
		{
			bool fatalError = false;
			MySqlScript script = null;
			try {
				// Open runs first so that the pool has a connection to lock.
				Open();
				script = new MySqlScript(scriptText, (DbConnectionAdapter)ConnectionPool.Lock());
				script.Error += new ScriptErrorEventHandler(HandleScriptError);
				script.Execute();
			}
			catch (Exception exc) {
				fatalError = this.IsFatalError(exc);
				throw;
			}
			finally {
				if (script != null && script.Connection != null)
					ConnectionPool.Unlock(script.Connection, fatalError);
			}
		}

		public override IDbCommandWrapper CreateCommand (string cmdText)
		{
			return PrepareCommand(new MySqlCommandWrapper(cmdText, null));
		}
		
		public override IDbDataAdapterWrapper CreateDataAdapter()
		{
			return new MySqlDataAdapterWrapper();
		}
		
		public override object CreateScript(string text)
		{
			return new MySqlScript(text, null);
		}

		public override IDbCommandBuilderWrapper CreateCommandBuilder()
		{
			MySqlCommandBuilderWrapper res = new MySqlCommandBuilderWrapper();
			res.Quoted = true;
			return res;
		}

		public override object CreateObjectFactory()
		{
			MySqlTypeProvider res = new MySqlTypeProvider(this);
			((IObjectBinding)res).Options = DefaultSettings.CreateForDataComparison(); 
			return res;
		}

		/// <summary>
		/// The returned user always has host "%"; the connection is locked only to read the user
		/// name and is released without an error flag.
		/// </summary>
		public override DbUser GetCurrentUser()
		{
			DbConnectionAdapter conn = (DbConnectionAdapter)LockIDbConnection();
			try {
				return new MySqlUser(conn.UserName, "%", this);
			}
			finally {
				UnlockIDbConnection(conn, false);
			}
		}

		/// <summary>
		/// A false ping counts as an error and so does any exception IsFatalError marks as fatal;
		/// the flag goes to Unlock so the pool knows how the connection ended.
		/// </summary>
		public override void Ping()
		{
			bool error = false;
			DbConnectionAdapter conn = (DbConnectionAdapter)ConnectionPool.Lock();
			try {
				if (! conn.Ping()) {
					error = true;
					throw new ApplicationException(ErrorMessages.ConnectionIsNotAlive());
				}
			}
			catch (Exception exc) {
				error = error || IsFatalError(exc);
				throw;
			}
			finally {
				ConnectionPool.Unlock(conn, error);
			}
		}

		/// <summary>
		/// Only MySqlException numbers listed in IsCommunicationError count as fatal; any other
		/// exception type gives false.
		/// </summary>
		public override bool IsFatalError2(Exception exc)
		{
			return (exc is MySqlException) && IsCommunicationError(((MySqlException)exc).Number);
		}

		/// <summary>
		/// The listed server error numbers are treated as a lost connection;
		/// Connection_MySqlErrorHandler closes the connection for the same set.
		/// </summary>
		private bool IsCommunicationError(int number)
		{
			switch (number) {
				case 2003:
				case 2006:
				case 2007:
				case 2013:
				case 2046:
				case 1156:
				case 1157:
				case 1053:
					return true;
			}
			return false;
		}

		protected override IDbSessionContext CreateSessionContext ()
		{
			return new DbSessionContext (this);
		}

		/// <summary>
		/// Each new connection gets this object's InfoMessage and StateChange handlers, so
		/// HandleStateChange tracks it once it opens.
		/// </summary>
		public override IDbConnection CreateIDbConnection()
		{
			lock (this)
			{
				DbConnectionAdapter conn = new DbConnectionAdapter();
				conn.ConnectionString = ConnectionString;
				conn.InfoMessage += new InfoMessageHandler (HandleInfoMessage);
				conn.StateChange += new StateChangeEventHandler(HandleStateChange);

				return conn;
			}
		}

		/// <summary>
		/// Each feature is answered by comparing ServerVersionNumber with a fixed threshold;
		/// GroupByObjectsSupported is always false and an unknown feature name throws
		/// ArgumentException.
		/// </summary>
		public override bool IsSupported(string feature)
		{
			switch (feature)
			{
				case "SupportsStoredProcs":
					return this.ServerVersionNumber >= 50000;
				case "SupportsTriggers":
					return this.ServerVersionNumber >= 50013;
				case "SupportsEvents":
					return this.ServerVersionNumber >= 50111;
				case "SupportsInformationSchema":
					return this.ServerVersionNumber >= 50004;
				case "SupportsDefaultCollationColumn":
					return this.ServerVersionNumber >= 50006;
				case "SupportsRenameDatabase":
					return this.ServerVersionNumber >= 50107;
				case "SupportsViewDefiner":
					return this.ServerVersionNumber >= 50014;
				case "SupportsViewDefinerClause":
					return this.ServerVersionNumber >= 50102;
				case "GroupByObjectsSupported":
					return false;
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Names not listed return null. CanShowCurrentSchema is true when SchemaChecker does not
		/// find the current Database name quoted.
		/// </summary>
		public override object GetProperty(string name)
		{
			object result = null;
			switch (name) 
			{
				case "DefaultTableStorage":
					result = this.ServerInfo.DefaultTableStorage;
					break;
				case "LowerCaseTableNames":
					result = this.ServerInfo.LowerCaseTableNames;
					break;
				case "SystemPrivileges":
					result = ((MySqlDbSecurity)DbSecurity).ActiveUserSystemPrivileges;
					break;
				case "DatabasePrivileges":
					result = ((MySqlDbSecurity)DbSecurity).ActiveUserDatabasePrivileges;
					break;
				case "CanShowCurrentSchema":
					result = ! SchemaChecker.IsQuoted(Database);
					break;
			}
			return result;
		}

		/// <summary>
		/// Only CharsetByCollation is handled, reading the collation from parameters[0]; any other
		/// name returns null.
		/// </summary>
		public override object GetProperty(string name, params object[] parameters)
		{
			switch (name)
			{
				case "CharsetByCollation":
					return ServerInfo.GetCharsetForCollation((string)parameters[0]);
			}
			return null;
		}

		/// <summary>
		/// Opens the connection, then looks in the cached _databases collection first. Otherwise it
		/// loads the server's database list and compares names without regard to case; a database
		/// found this way is returned without being added to _databases by this method. Returns
		/// null when no name matches.
		/// </summary>
		internal MySqlDatabase FindDatabase(string name)
		{
			Open();
			int index = _databases.IndexOf(name);
			if (index > -1)
				return _databases[index] as MySqlDatabase;
			ArrayList children = new ArrayList();
			try
			{
				_databases.CreateChildren(children, null, true, this.SchemaType, null);
				foreach (MySqlDatabase db in children)
				{
					if (string.Compare(db.Name, name, true) == 0)
						return db;
				}
				return null;
			}
			finally
			{
				// The temporary list is emptied in finally so it holds no references once the
				// method returns.
				children.Clear();
			}
		}

		/// <summary>
		/// Always returns a new database object, but only in Development mode is it added to the
		/// collection and selected in the explorer.
		/// </summary>
		public MySqlDatabase AddDatabase(string name)
		{
			MySqlDatabase database = new MySqlDatabase(name, this);
			if (this.SchemaType == SchemaType.Development)
			{
				_databases.Add(database);
				INode node = (this.Hierarchy as HierarchyAdapter).GetNodeByObject(database);
				Hierarchy.HierarchyWindow.SelectNode(node, true);
			}
			return database;
		}

		/// <summary>
		/// Reads information_schema.schemata when the server supports it, otherwise SHOW DATABASES.
		/// A cancel request is checked before the first row and before each row, throwing
		/// OperationAbortedException.
		/// </summary>
		private void CreateChildren(IList list, IDbCommandWrapper cmd, SchemaType schemaType, IAsyncOperation operation)
		{
			IDataReader reader = null;
			try
			{
				reader = DataReaderFactory.ExecuteQuery(this, cmd, IsSupported("SupportsInformationSchema") ? "SELECT * FROM information_schema.schemata" : "SHOW DATABASES");
				if (operation != null && operation.CancelRequested)
					throw new OperationAbortedException();
				if (reader != null)
				{
					DbObjectManager manager = (DbObjectManager) DbObjectManager;
					// One template object is reused only to compute FullName for each row; the
					// cached object itself comes from the manager.
					MySqlDatabase templateDb = new MySqlDatabase(string.Empty, this);
					while (reader.Read())
					{
						if (operation != null && operation.CancelRequested)
							throw new OperationAbortedException();
						if (IsSupported("SupportsInformationSchema"))
							templateDb.Name = reader.GetString(reader.GetOrdinal("SCHEMA_NAME"));
						else
							templateDb.Name = reader.GetString(0);
						MySqlDatabase database = (MySqlDatabase) manager.GetObject(templateDb.FullName, typeof(MySqlDatabase), templateDb.Name, this);
						if (IsSupported ("SupportsInformationSchema"))
							database.InitializeFromReader(reader);
						// Marking the object Refreshed makes EnsureObjectIsUpToDate call
						// CheckObjectValid on its next forced load.
						manager.SetObjectCacheState(database, CacheItemState.Refreshed);
						list.Add(database);
					}
				}
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
		}

		/// <summary>
		/// Server details are reset only while connected; the version number goes back to zero so
		/// it is recomputed.
		/// </summary>
		protected override void ResetServerInfo()
		{
			if (IsOpen)
			{
				_serverVersionNumber = 0;
				ServerInfo.ReInitialize();
			}
			base.ResetServerInfo();
		}

		/// <summary>
		/// Two connection strings count as the same login when user id, host, port, database and
		/// the embedded flag all match; user id is compared with the flag false and host and
		/// database with true.
		/// </summary>
		public override bool LoginEquivalentTo(string connectionString)
		{
			MySqlConnectionStringBuilder csb1 = new MySqlConnectionStringBuilder(connectionString);
			MySqlConnectionStringBuilder csb2 = new MySqlConnectionStringBuilder(this.ConnectionString);
			return (JallaRel.Common.Utils.Compare(csb2.UserId, csb1.UserId, false) &&
				JallaRel.Common.Utils.Compare(csb2.Host, csb1.Host, true) &&
				csb2.Port == csb1.Port &&
				JallaRel.Common.Utils.Compare(csb2.Database, csb1.Database, true) &&
				csb2.Embedded == csb1.Embedded);
		}

		private void HandleInfoMessage(object sender, InfoMessageArgs e)
		{
			if (_infoMessageHandler != null)
				_infoMessageHandler(sender, e);
		}

		/// <summary>
		/// Runs under the same lock as CreateIDbConnection. When a connection opens it is tracked,
		/// given a longer net_write_timeout if the version number is at least 40021 (with the
		/// SESSION keyword from 40300 on), and given the error handler. A failure here is logged
		/// and stored as the pool's ConnectError rather than thrown.
		/// </summary>
		private void HandleStateChange(object sender, StateChangeEventArgs e)
		{
			lock (this)
			{
				if (e.CurrentState == ConnectionState.Open)
				{
					try
					{
						DbConnectionAdapter conn = (DbConnectionAdapter)sender;
						_connections.Add(conn);
						int number = ServerInformation.GetVersionNumber(conn.ServerVersion);
						if (number >= 40021)
						{
							string text = "SET " + (number >= 40300 ? "SESSION " : string.Empty) + "net_write_timeout = 72000";
							CommandWrapper cmd = new CommandWrapper(text, conn);
							cmd.ExecuteNonQuery();
						}
						conn.MySqlErrorHandler = new ConnectionClosedHandler(Connection_MySqlErrorHandler);
					}
					catch (Exception exc)
					{
						ErrorLog.Handle(exc);
						ConnectionPool.ConnectError = exc;
					}
				}
				else
				{
					// Any state other than Open drops the cached database names and stops tracking
					// the connection.
					_databaseNames = null;
					int index = _connections.IndexOf(sender);
					if (index >= 0)
						_connections.RemoveAt(index);
				}
			}
		}

		private void Connection_MySqlErrorHandler (object sender, ErrorEventArgs e)
		{
			if (IsCommunicationError(e.Number))
				Close();
		}

		/// <summary>
		/// Paired with the updating handler: after a row update without cached updates, the
		/// connection locked for the select command is unlocked and detached.
		/// </summary>
		private static void HandleMySqlDataTableUpdatedConnection(object sender, RowUpdatedArgs e)
		{
			ConnectionDataTable table = (ConnectionDataTable)e.Row.Table;
			if (!table.CachedUpdates)
			{
				IDataConnectionSupport cs = table.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				if (cs != null)
				{
					cs.UnlockIDbConnection(table.SelectCommand.Connection, false);
					table.SelectCommand.Connection = null;
				}
			}
		}

		/// <summary>
		/// Before a row update without cached updates, locks a connection through the stored
		/// connection support; if none is stored, the command is left without a connection and the
		/// update fails.
		/// </summary>
		private static void HandleMySqlDataTableUpdatingConnection(object sender, RowUpdatingArgs e)
		{
			ConnectionDataTable table = (ConnectionDataTable)e.Row.Table;
			if (!table.CachedUpdates)
			{
				IDataConnectionSupport cs = table.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				if (cs != null)
					table.SelectCommand.Connection = (DbConnectionAdapter)cs.LockIDbConnection();
				else
				{
					table.SelectCommand.Connection = null;
					throw new ApplicationException(UiStrings.CouldNotLockIDbConnection());
				}
			}
		}		
		
		public override void RefreshSchema()
		{
			SchemaRefresher.Initialize(this, "", null);
		}

		/// <summary>
		/// Development mode returns the full database list. Otherwise the list is loaded into a
		/// temporary collection and only the current database's children are returned; with an
		/// empty Database the first database in the list is used, and an unknown name gets a new
		/// database object.
		/// </summary>
		public override void CreateChildren(IList list, IDbCommandWrapper cmd, bool forceLoad, SchemaType schemaType, IAsyncOperation operation)
		{
			if (schemaType == SchemaType.Development)
			{
				_databases.CreateChildren(list, cmd, forceLoad, schemaType, operation);
			}
			else
			{
				DbObjectCollection databases = new DbObjectCollection("", null);
				databases.StoreReferences = true;
				try
				{
					_databases.CreateChildren(databases, cmd, forceLoad, schemaType, operation);
					MySqlDatabase db = null;
					int dbIndex = 0;
					if (Database != string.Empty)
						dbIndex = databases.IndexOf(Database);
					if (dbIndex > -1)
						db = databases[dbIndex] as MySqlDatabase;
					else
						db = new MySqlDatabase(Database, this);
					db.CreateChildren(list, cmd, forceLoad, schemaType, operation);
				}
				finally
				{
					// The temporary collection is emptied in finally so it keeps no references
					// after the call.
					databases.Clear();
				}
			}
		}
		
		public override void ClearChildren()
		{
			_databases.ClearChildren();
		}
	}
}
