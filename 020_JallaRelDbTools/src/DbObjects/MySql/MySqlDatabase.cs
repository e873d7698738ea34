/*
 * Represents one MySQL database as a schema node that holds seven child collections and builds the
 * DDL to create, alter, rename or drop it. Each collection gets a Load method as its loader; that
 * method formats a catalog query, runs it through GetSchemaInfo and passes the reader to
 * InternalCreateSchemaObjects. That call returns here through CreateSchemaObjects to a
 * Create...Objects method, which turns each row into a cached object and marks it out of date.
 * Server feature flags pick the queries and the child nodes. The isDescribed flag ties DoDescribe,
 * GetObjectState and CopyTo together.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

using JallaRel.DbTools.DbObjects;



namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Acts as a container node: CreateChildren supplies the child collections, while the
	/// database's own charset and collation are read lazily by DoDescribe.
	/// </summary>
	public class MySqlDatabase : DbObject, IContainerObject
	{
		/// <summary>
		/// Each collection below is created once in the constructor and keeps this database's name
		/// as the owner of the objects it loads.
		/// </summary>
		private DbObjectCollection tables;
		private DbObjectCollection views;
		private DbObjectCollection procedures;
		private DbObjectCollection functions;
		private DbObjectCollection triggers;
		private DbObjectCollection udfs;
		private DbObjectCollection events;
		
		/// <summary>
		/// Group names returned by GetSchemaInfoGroups; each must match a case label in both
		/// GetObjectsQuery and CreateSchemaObjects, or that group gets a null query or a
		/// NotImplementedException. The same array instance is returned to every caller, so
		/// changing it affects all databases.
		/// </summary>
		private static string[] schemaInfoGroups  
			= new string[] { "Table", "View", "Procedure", "Function", "Trigger", "Event", "Udf" };

		/// <summary>
		/// Charset and collation start empty; GetAlterDdlText treats empty as "no clause" when it
		/// builds CREATE DATABASE.
		/// </summary>
		private string charset = "";
		private string collation = "";
		/// <summary>
		/// Set only after DoDescribe reads the schemata row; cleared by GetObjectState when the
		/// database is not confirmed to exist, so the next DoDescribe queries again.
		/// </summary>
		private bool isDescribed = false;

		private delegate void CreateTablesDelegate(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation);

		public MySqlDatabase(string name, IDataConnectionSupport connectionSupport) : base(name, "", connectionSupport)
		{
			ObjectType = "Database";
	
			// One comparer instance is shared by all seven collections; it keys objects by full
			// name.
			IComparer keyComparer = new DbObjectFullNameComparer();
			// Each collection gets the matching Load method as its loader and a type name that
			// matches its schemaInfoGroups entry.
			tables = new DbObjectCollection(GlossaryRes.Tables, new CreateObjectsDelegate(LoadTables), keyComparer, true);
			tables.DbObjectTypeName = "Table";
			views = new DbObjectCollection(GlossaryRes.Views, new CreateObjectsDelegate(LoadViews), keyComparer, true);
			views.DbObjectTypeName = "View";
			procedures = new DbObjectCollection(GlossaryRes.Procedures, new CreateObjectsDelegate(LoadProcedures), keyComparer, true);
			procedures.DbObjectTypeName = "Procedure";
			functions = new DbObjectCollection(GlossaryRes.Functions, new CreateObjectsDelegate(LoadFunctions), keyComparer, true);
			functions.DbObjectTypeName = "Function";
			triggers = new DbObjectCollection(GlossaryRes.Triggers, new CreateObjectsDelegate(LoadTriggers), keyComparer, true);
			triggers.DbObjectTypeName = "Trigger";
			udfs = new DbObjectCollection(GlossaryRes.Udfs, new CreateObjectsDelegate(LoadUdfs), keyComparer, true);
			udfs.DbObjectTypeName = "Udf";
			events = new DbObjectCollection(GlossaryRes.Events, new CreateObjectsDelegate(LoadEvents), keyComparer, true);
			events.DbObjectTypeName = "Event";
		}

		#region Properties

		[Browsable(true)]
		public string Charset
		{
			get { return charset; }
			set { charset = value; }
		}

		[Browsable(true)]
		public string Collation
		{
			get { return collation; }
			set { collation = value; }
		}

		///<summary>
		/// The connection object.
		///</summary>
		[Browsable(false)]
		new public IDataConnectionSupport ConnectionSupport
		{
			get { return base.ConnectionSupport; }
			set { base.ConnectionSupport = value; }
		}

		/// <summary>
		/// Tables in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Tables
		{
			get { return tables; }
		}

		/// <summary>
		/// Views in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Views
		{
			get { return views; }
		}

		/// <summary>
		/// Stored procedures in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Procedures
		{
			get { return procedures; }
		}

		/// <summary>
		/// Stored functions in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Functions
		{
			get { return functions; }
		}

		/// <summary>
		/// Triggers in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Triggers
		{
			get { return triggers; }
		}


		/// <summary>
		/// User defined functions.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Udfs
		{
			get { return udfs; }
		}

		/// <summary>
		/// Events in the database.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Events
		{
			get { return events; }
		}

		/// <summary>
		/// Owner of the database.
		/// </summary>
		[Browsable(false)]
		public override string Owner
		{
			get { return base.Owner; }
		}

		/// <summary>
		/// Full name of the database.
		/// </summary>
		[Browsable(false)]
		public override string FullName
		{
			// Runs the name through the converter with the Owner option; this form is used in
			// every DDL statement and as the cache key.
			get { return MySqlNameConverter.Instance.Validate(Name, ValidateOptions.Owner); }
		}

		/// <summary>
		/// Returns true if this database supports rename.
		/// </summary>
		[Browsable(false)]
		public override bool CanRename
		{
			// Depends only on the connection's feature flag, not on this database's state.
			get { return ConnectionSupport.IsSupported("SupportsRenameDatabase"); }
		}

		#endregion

		#region GetDdlText, GetAlterText, GetDropText overrides
		public override string GetPath(SchemaType schemaType)
		{
			return Name;
		}

		/// <summary>
		/// Decides the table/view split for SHOW-style rows. When stored procedures are
		/// unsupported, every row counts as a table. Otherwise a null Create_options value marks a
		/// view. For example, a row with Create_options DBNull returns false.
		/// </summary>
		public static bool IsTable(IDataConnectionSupport connectionSupport, IDataReader reader)
		{
			return (!connectionSupport.IsSupported("SupportsStoredProcs") || !(Convert.IsDBNull(reader.GetValue(reader.GetOrdinal("Create_options")))));
		}

		/// <summary>
		/// Expects the columns of an information_schema.schemata row. DEFAULT_COLLATION_NAME is
		/// read only when the server flags that column, otherwise Collation is reset to empty so
		/// later CREATE DDL omits COLLATE.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);
			Name = reader.GetString(reader.GetOrdinal("SCHEMA_NAME"));
			Charset = reader.GetString(reader.GetOrdinal("DEFAULT_CHARACTER_SET_NAME"));

			if( ConnectionSupport.IsSupported("SupportsDefaultCollationColumn") )
				Collation = reader.GetString(reader.GetOrdinal("DEFAULT_COLLATION_NAME"));
			else
				Collation = string.Empty;
		}

		/// <summary>
		/// The result stays Unknown unless the query returns at least one row. If the query throws,
		/// state is still Unknown, so the finally block clears isDescribed before the exception
		/// propagates.
		/// </summary>
		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState state = DbObjectState.Unknown;
			try
			{
				string sql = string.Empty;
				// Without information_schema the check falls back to SHOW DATABASES LIKE. That
				// pattern match differs from the case-insensitive equality used by the first
				// query.
				if(ConnectionSupport.IsSupported("SupportsInformationSchema"))
				{
					sql = string.Format(
						"SELECT * FROM information_schema.schemata WHERE LOWER(schema_name) = LOWER('{0}') ORDER BY schema_name", 
						MySqlNameConverter.Instance.DoubleStringQuote(Name));
				}
				else
				{
					sql = string.Format("SHOW DATABASES LIKE '{0}'", MySqlNameConverter.Instance.DoubleStringQuote(Name));
				}
				
				reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
				if(reader.Read())
					state = DbObjectState.Exists;
			}
			finally
			{
				if(reader != null)
					reader.Close();
				
				if(state != DbObjectState.Exists)
					isDescribed = false;
			}
			return state;
		}

		/// <summary>
		/// CREATE is built as an alter against no original, so every non-empty property is emitted.
		/// </summary>
		public override string GetDdlText(IOptionGroup options)
		{
			return GetAlterDdlText(null, options);
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			// The cast throws InvalidCastException if the original is not a MySqlDatabase.
			return GetAlterDdlText((MySqlDatabase)originalObject, options);
		}

		public override string GetRenameText(string newName)
		{
			return "RENAME DATABASE " 
				+ FullName + " TO "
				+ MySqlNameConverter.Instance.Validate(newName, ValidateOptions.Owner) + ";";
		}

		public override string GetDropText(IOptionGroup options)
		{
			return "DROP DATABASE " + FullName + ";";
		}

		#endregion

		public override string[] GetSchemaInfoGroups()
		{
			return schemaInfoGroups;
		}

		#region GetObjectQuery and CreateSchemaObjects overrides
		/// <summary>
		/// The criteria array filters by object name; a null array is what the Load methods pass to
		/// list every object.
		/// </summary>
		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			// only called when the database is enumerated alone

			switch(groupName)
			{
				case "Table":
					return GetTablesQuery(criteria);

				case "View":
					return GetViewsQuery(criteria);

				case "Procedure":
					return GetProceduresQuery(criteria);

				case "Function":
					return GetFunctionsQuery(criteria);

				case "Trigger":
					return GetTriggersQuery(criteria);

				case "Event":
					return GetEventsQuery(criteria);

				case "Udf":
					return GetUdfsQuery(criteria);

				default:
					return null;
			}

		}

		#region query generation methods

		/// <summary>
		/// The SQL text depends on the server version and takes three placeholders: the database
		/// name, and the two strings produced by AnalyzeCriteria.
		/// </summary>
		private string GetTablesQuery(object[] criteria)
		{
			bool supportsInformationSchema = ConnectionSupport.IsSupported("SupportsInformationSchema");

			string sql = MySqlMetaDataSql.GetTablesSqlText(ConnectionSupport.ServerVersionNumber);
			string analyzedCriteria;
			// AnalyzeCriteria returns one string through its result and another through the out
			// parameter; the query templates test the result against '' to skip the name filter
			// and put the out string inside IN (...).
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				supportsInformationSchema ? MySqlNameConverter.Instance.DoubleStringQuote(Name): FullName, 
				buggyCriteria, 
				analyzedCriteria);
		}

		private string GetViewsQuery(object[] criteria)
		{
			bool supportsInformationSchema = ConnectionSupport.IsSupported("SupportsInformationSchema");

			string sql = MySqlMetaDataSql.GetViewsSqlText(ConnectionSupport.ServerVersionNumber);
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				supportsInformationSchema ? MySqlNameConverter.Instance.DoubleStringQuote(Name) : FullName, 
				buggyCriteria, 
				analyzedCriteria);
		}

		private string GetProceduresQuery(object[] criteria)
		{
			// Both procedures and functions are read from mysql.proc. LOWER on both sides makes
			// the database match case-insensitive. CreateProcedureObjects reads the name by column
			// position, so this SELECT * relies on mysql.proc's column order.
			string sql = @"SELECT * FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') AND ('{1}' = '' OR name IN ({2})) ORDER BY name";
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				MySqlNameConverter.Instance.DoubleStringQuote(Name),
				buggyCriteria,
				analyzedCriteria);
		}

		private string GetFunctionsQuery(object[] criteria)
		{
			string sql = @"SELECT * FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') AND ('{1}' = '' OR name IN ({2})) ORDER BY name";
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				MySqlNameConverter.Instance.DoubleStringQuote(Name),
				buggyCriteria,
				analyzedCriteria);
		}

		private string GetTriggersQuery(object[] criteria)
		{
			string sql = @"SELECT * FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND ('{1}' = '' OR trigger_name IN ({2})) ORDER BY trigger_name";
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				MySqlNameConverter.Instance.DoubleStringQuote(Name),
				buggyCriteria,
				analyzedCriteria);
		}
		
		private string GetEventsQuery(object[] criteria)
		{
			string sql = @"SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') AND ('{1}' = '' OR event_name IN ({2})) ORDER BY event_name";
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				MySqlNameConverter.Instance.DoubleStringQuote(Name),
				buggyCriteria,
				analyzedCriteria);
		}
		
		private string GetUdfsQuery(object[] criteria)
		{
			// mysql.func has no database column, so this query has no filter on this database and
			// every database lists the same UDFs.
			string sql = @"SELECT * FROM mysql.func WHERE '{0}' = '' OR name IN ({1}) ORDER BY name";
			string analyzedCriteria;
			string buggyCriteria = AnalyzeCriteria(criteria, out analyzedCriteria, MySqlNameConverter.Instance);
			return string.Format(
				sql,
				buggyCriteria,
				analyzedCriteria);
		}
		#endregion

		/// <summary>
		/// Dispatches one query result to the builder for its group; tables and views share one
		/// builder, with the isTable flag selecting which rows are kept.
		/// </summary>
		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			switch(groupName)
			{
				case "Table":
					CreateTableOrViewObjects(reader, list, asyncOperation, true, isReaderComplex);
					break;
				case "View":
					CreateTableOrViewObjects(reader, list, asyncOperation, false, isReaderComplex);
					break;
				case "Procedure":
					CreateProcedureObjects(reader, list, asyncOperation);
					break;
				case "Function":
					CreateFunctionObjects(reader, list, asyncOperation);
					break;
				case "Trigger":
					CreateTriggerObjects(reader, list, asyncOperation);
					break;
				case "Event":
					CreateEventObjects(reader, list, asyncOperation);
					break;
				case "Udf":
					CreateUdfObjects(reader, list, asyncOperation);
					break;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// The Load methods pass null criteria, so each query lists every object of its group in
		/// this database.
		/// </summary>
		private void LoadTables(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetTablesQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Table", reader, list, asyncOperation, false);
		}

		private void LoadViews(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetViewsQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("View", reader, list, asyncOperation, false);

		}

		#region methods for schema enumeration
		/// <summary>
		/// Uses do/while, so the current row is handled before Read is called; the reader must
		/// already be on its first row when this method is entered. A throwaway object exists only
		/// to compute the FullName used as the cache key for each row.
		/// </summary>
		private void CreateTableOrViewObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isTable, bool isReaderComplex)
		{
			DbObject dbObject = null;
			if(isTable)
				dbObject = new MySqlTable(string.Empty, Name, ConnectionSupport);
			else
				dbObject = new MySqlView(string.Empty, Name, ConnectionSupport);

			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
 
			do
			{
				// Cancellation is checked once per row and surfaces as OperationAbortedException,
				// leaving the objects already added in the list.
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				bool isView = !isTable;
				if(ConnectionSupport.IsSupported("SupportsInformationSchema"))
					dbObject.Name = reader.GetString(reader.GetOrdinal("TABLE_NAME"));
				else
				{
					dbObject.Name = reader.GetString(reader.GetOrdinal("Name"));
					// On servers without information_schema, one row set mixes tables and views,
					// so IsTable decides per row. For example, in the View pass a row with
					// non-null Create_options is a table and is skipped.
					isView = !IsTable(ConnectionSupport, reader);
				}
			
				if(isTable && !isView)
				{
					//include tables only
					MySqlTable table = (MySqlTable)objectManager.GetObject(dbObject.FullName, typeof(MySqlTable), dbObject.Name, Name, ConnectionSupport);
					// A cached table may already exist; resetting its describe state and clearing
					// its column, index, constraint and trigger lists makes it reload them on the
					// next describe, not reuse stale ones.
					table.ResetDescribe();
					table.InitializeFromReader(reader);

					((MySqlTable)table).Columns.Clear();
					((MySqlTable)table).Indexes.Clear();
					((MySqlTable)table).Constraints.Clear();
					((MySqlTable)table).Triggers.Clear();
					// Marking the entry out of date tells the object manager its cached details no
					// longer match the server.
					objectManager.SetObjectCacheState(table, CacheItemState.OutOfDate);
					list.Add(table);
				}
				else if(!isTable)
				{
					//include views only
					if(isView)
					{
						MySqlView view = (MySqlView)objectManager.GetObject(dbObject.FullName, typeof(MySqlView), dbObject.Name, Name, ConnectionSupport);
						view.ResetDescribe();
						view.InitializeFromReader(reader, isReaderComplex);

						view.Columns.Clear();
						objectManager.SetObjectCacheState(view, CacheItemState.OutOfDate);
						list.Add(view);
					}
				}
			} 
			while(reader.Read());
		}

		private void LoadProcedures(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetProceduresQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Procedure", reader, list, asyncOperation, false);
		}

		private void CreateProcedureObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			MySqlProcedure dbObject = new MySqlProcedure(string.Empty, Name, false, ConnectionSupport);

			do
			{
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Column 1 of a mysql.proc row holds the routine name.
				dbObject.Name = reader.GetString(1);
				// The false flag matches the one used when the scratch procedure was built and in
				// NewProcedure.
				MySqlProcedure p = (MySqlProcedure)objectManager.GetObject(dbObject.FullName, typeof(MySqlProcedure), dbObject.Name, Name, false, ConnectionSupport);
				p.InitializeFromReader(reader);
				objectManager.SetObjectCacheState(p, CacheItemState.OutOfDate);
				list.Add(p);
			}
			while(reader.Read());
		}

		private void LoadFunctions(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetFunctionsQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Function", reader, list, asyncOperation, false);
		}

		private void CreateFunctionObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			MySqlFunction dbObject = new MySqlFunction(string.Empty, Name, ConnectionSupport);

			do
			{
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Like procedures, the name comes from position 1 of the mysql.proc row.
				dbObject.Name = reader.GetString(1);
				MySqlFunction func = (MySqlFunction)objectManager.GetObject(dbObject.FullName, typeof(MySqlFunction), dbObject.Name, Name, ConnectionSupport);
				func.InitializeFromReader(reader);
				objectManager.SetObjectCacheState(func, CacheItemState.OutOfDate);
				list.Add(func);
			}
			while(reader.Read());
		}

		private void LoadTriggers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetTriggersQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Trigger", reader, list, asyncOperation, false);
		}

		private void CreateTriggerObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			MySqlTrigger dbObject = new MySqlTrigger(string.Empty, string.Empty, Name, ConnectionSupport);

			do
			{
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				dbObject.Name = reader.GetString(reader.GetOrdinal("TRIGGER_NAME"));
				// The scratch trigger's TableName is passed as it stands; the cached trigger's own
				// fields come from InitializeFromReader on the next line.
				MySqlTrigger trigger = (MySqlTrigger)objectManager.GetObject(dbObject.FullName, typeof(MySqlTrigger), dbObject.Name, dbObject.TableName, Name, ConnectionSupport);
				trigger.InitializeFromReader(reader);
				objectManager.SetObjectCacheState(trigger, CacheItemState.OutOfDate);
				list.Add(trigger);
			}
			while(reader.Read());
		}

		private void LoadEvents(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetEventsQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Event", reader, list, asyncOperation, false);
		}

		private void CreateEventObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			MySqlEvent dbObject = new MySqlEvent(string.Empty, Name, ConnectionSupport);

			do
			{
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Events are read by column name from information_schema.events, unlike procedures
				// and UDFs.
				dbObject.Name = reader.GetString(reader.GetOrdinal("EVENT_NAME"));
				MySqlEvent evt = (MySqlEvent)objectManager.GetObject(dbObject.FullName, typeof(MySqlEvent), dbObject.Name, Name, ConnectionSupport);
				evt.InitializeFromReader(reader);
				objectManager.SetObjectCacheState(evt, CacheItemState.OutOfDate);
				list.Add(evt);
			}
			while(reader.Read());
		}

		private void LoadUdfs(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetUdfsQuery(null), command, asyncOperation);
			InternalCreateSchemaObjects("Udf", reader, list, asyncOperation, false);
		}

		private void CreateUdfObjects(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager objectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			MySqlUdf dbObject = new MySqlUdf(string.Empty, ConnectionSupport);
			do
			{
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Column 0 of a mysql.func row holds the UDF name; UDFs take no database owner.
				dbObject.Name = reader.GetString(0);
				MySqlUdf udf = (MySqlUdf)objectManager.GetObject(dbObject.FullName, typeof(MySqlUdf), dbObject.Name, ConnectionSupport);
				udf.InitializeFromReader(reader);
				objectManager.SetObjectCacheState(udf, CacheItemState.OutOfDate);
				list.Add(udf);
			}
			while(reader.Read());
		}
		#endregion
		#endregion

		#region New methods
		/// <summary>
		/// Objects made by the New... methods are flagged IsNotCreated and are not added to this
		/// database's collections.
		/// </summary>
		public MySqlTable NewTable(string tableName)
		{
			MySqlTable table 
				= new MySqlTable(tableName, Name, ConnectionSupport);
			table.IsNotCreated = true;
			return table;
		}

		public MySqlProcedure NewProcedure(string procedureName)
		{
			MySqlProcedure procedure = new MySqlProcedure(procedureName, Name, false, ConnectionSupport);
			procedure.IsNotCreated = true;
			return procedure;
		}

		public MySqlFunction NewFunction(string functionName)
		{
			MySqlFunction function = new MySqlFunction(functionName, Name, ConnectionSupport);
			function.IsNotCreated = true;
			return function;
		}

		public MySqlView NewView(string viewName)
		{
			MySqlView view = new MySqlView(viewName, Name, ConnectionSupport);
			view.IsNotCreated = true;
			return view;
		}

		public MySqlTrigger NewTrigger(string triggerName)
		{
			MySqlTrigger trigger 
				= new MySqlTrigger(triggerName, "", Name, ConnectionSupport);
			trigger.IsNotCreated = true;
			return trigger;
		}

		/// <summary>
		/// Static, so it takes the connection from the current connection service instead of from
		/// any database instance.
		/// </summary>
		public static MySqlUdf NewUdf(string udfName)
		{
			MySqlUdf udf = new MySqlUdf(udfName, ServiceManager.Connections.CurrentConnection.ConnectionSupport);
			udf.IsNotCreated = true;
			return udf;
		}

		public MySqlEvent NewEvent(string eventName)
		{
			MySqlEvent evt = new MySqlEvent(eventName, Name, ConnectionSupport);
			// Only events get Owner set here, in addition to passing the database name to the
			// constructor.
			evt.Owner = Name;
			evt.IsNotCreated = true;
			return evt;
		}
		#endregion

		#region Clone and CopyTo overrides

		/// <summary>
		/// The clone builds fresh, empty child collections through the constructor; CopyTo copies
		/// only the scalar state.
		/// </summary>
		public override object Clone()
		{
			MySqlDatabase newDb 
				= new MySqlDatabase(Name, ConnectionSupport);
			CopyTo(newDb);
			return newDb;
		}

		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			MySqlDatabase newDb = (MySqlDatabase)o;

			newDb.Name = Name;
			newDb.collation = this.collation;
			newDb.charset = this.charset;
			// Copying isDescribed means a clone of a described database will not query the server
			// again unless forced.
			newDb.isDescribed = this.isDescribed;
		}

		#endregion

		protected override void DoDescribe(bool force)
		{
			// Returns early when already described, unless a refresh is forced.
			if (!force && isDescribed)
				return;

			// Without information_schema nothing is read and isDescribed stays false, so charset
			// and collation keep whatever values they already had.
			if (!ConnectionSupport.IsSupported("SupportsInformationSchema"))
				return;

			// The wait indicator is started before the query and stopped in the finally block, so
			// it stops even if the query throws or the database is missing.
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				string sql = string.Format(
					"SELECT * FROM information_schema.schemata WHERE LOWER(schema_name) = LOWER('{0}') ORDER BY schema_name", 
					MySqlNameConverter.Instance.DoubleStringQuote(Name));

				reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
				if(reader.Read())
				{
					InitializeFromReader(reader);
				}
				else
					throw new NotExistedException(Name);
					
				isDescribed = true;
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.OutOfDate);
			}
			finally
			{
				if(reader != null)
					reader.Close();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// A null original means CREATE. Example: a new database with Charset utf8 and empty
		/// Collation yields "CREATE DATABASE &lt;FullName&gt;", a newline, a tab, "CHARACTER SET
		/// utf8" and ";".
		/// </summary>
		private string GetAlterDdlText(MySqlDatabase originalDatabase, IOptionGroup options)
		{
			bool isCreate = (originalDatabase == null);
			StringBuilder sb = new StringBuilder();

			int startPoint = 0;

			if (isCreate)
				sb.Insert(0, "CREATE DATABASE " + FullName);
			else 
			{
				string databaseName = originalDatabase.FullName;
				// A rename is emitted first as its own statement, and startPoint marks where the
				// following ALTER must begin.
				if (FullName != databaseName)
				{
					sb.Append(
						"RENAME DATABASE " 
						+ databaseName + " TO "
						+ FullName + ";");
					startPoint = sb.Length;
				}
			}		
			
			if((isCreate && Charset != string.Empty) || (!isCreate && Charset != originalDatabase.Charset))
				sb.Append(Environment.NewLine + "\tCHARACTER SET " + Charset);
			
			if((isCreate && Collation != string.Empty) || (!isCreate && Collation != originalDatabase.Collation))
				sb.Append(Environment.NewLine + "\tCOLLATE " + Collation);

			// ALTER is added only if some clause followed the rename. Example: renaming a to b
			// with a charset change gives "RENAME DATABASE a TO b;", then "ALTER DATABASE b" with
			// the CHARACTER SET clause and ";". With no rename and no change, the result is an
			// empty string.
			if(!isCreate && sb.Length > startPoint)
				sb.Insert(startPoint > 0 ? startPoint : 0, 
					Environment.NewLine + "ALTER DATABASE " + FullName).Append(";");

			if(isCreate)
				sb.Append(";");

			return sb.ToString();		
		}
	
		#region IContainerObject Members
		/// <summary>
		/// Adds the collections as child nodes in a fixed display order. Tables and UDFs are always
		/// added; views, procedures and functions only when stored procedures are supported;
		/// triggers and events only under their own feature flags.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			list.Add(tables); // tables
			if(ConnectionSupport.IsSupported("SupportsStoredProcs"))
			{
				list.Add(views);	// views
				list.Add(procedures);	// procedures
				list.Add(functions);	// functions
			}
			if(ConnectionSupport.IsSupported("SupportsTriggers"))
				list.Add(triggers);	// triggers
			if(ConnectionSupport.IsSupported("SupportsEvents"))
				list.Add(events);
			list.Add(udfs);	// udfs
		}

		public void ClearChildren() 
		{
		}

		#endregion
	}
}
