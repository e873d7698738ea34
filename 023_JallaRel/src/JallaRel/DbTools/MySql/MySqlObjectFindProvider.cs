/*
 * Searches a MySQL server for database objects by name, by DDL source text, or by table and view
 * data. SearchOperation picks the mode from operation.SearchMode and the object kinds from the
 * FindTypes bits. Name mode sends catalog queries to LookForInfo, which works out what each row is
 * by comparing the query text it was given, then calls AddResult. Source mode hands matching
 * objects to ddlGenerator through LookForDdlSourceStatement before FullTextSearch runs. Data mode
 * collects matching tables and views with GetTablesArrayList and passes each one to LookForData.
 * Capability checks choose between information_schema queries and SHOW statements, and
 * operation.CancelRequested is checked between steps and rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// MySQL find provider used through the single Instance property; all search state (operation,
	/// FindTypes, OwnerObjects, patterns) comes from the DbObjectFindProvider base.
	/// </summary>
	internal class MySqlObjectFindProvider : DbObjectFindProvider
	{
		#region Singleton

		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		/// <value>The singleton instance of this class.</value>
		public static MySqlObjectFindProvider Instance
		{
			// Creates the instance on first access; every later call returns that same object.
			get
			{
				if (_instance == null)
					_instance = new MySqlObjectFindProvider();

				return _instance;
			}
		}

		/// <summary>
		/// Backing field for Instance; stays null until Instance is first read.
		/// </summary>
		private static MySqlObjectFindProvider _instance;

		#endregion

		/// <summary>
		/// Builds the flag set by OR-ing ten FindObjectType values together, starting from an empty
		/// (zero) mask.
		/// </summary>
		public override FindObjectType GetSearchObjectTypes()
		{
			FindObjectType objectTypes = 0;
			objectTypes |= FindObjectType.Table | FindObjectType.View | FindObjectType.Procedure | FindObjectType.Function;
			objectTypes |= FindObjectType.Trigger | FindObjectType.Index | FindObjectType.Constraint | FindObjectType.Column | FindObjectType.Udf | FindObjectType.Event;
			return objectTypes;
		}

		/// <summary>
		/// Opens the connection before asking it for database names, so the name lookup runs on an
		/// open connection.
		/// </summary>
		public override string[] GetAvailableDatabases()
		{

			ConnectionSupport.Open();

			return ((DataConnectionSupport)ConnectionSupport).GetDatabaseNames(false);
		}

		/// <summary>
		/// Quotes each database name with DoubleStringQuote into a new array, leaving the caller's
		/// array unchanged, and lets the base class build the filter clause from the quoted names.
		/// An empty input produces an empty array for the base call.
		/// </summary>
		protected override string GetSchemaSearchString(string owner, string[] dataBases)
		{
			string[] transformedDataBases = new string[dataBases.Length];
			for (int i = 0; i < dataBases.Length; i++ )
			{
				transformedDataBases[i] = MySqlNameConverter.Instance.DoubleStringQuote(dataBases[i]);
			}
			return base.GetSchemaSearchString(owner, transformedDataBases);
		}

		/// <summary>
		/// Removes a leading "CREATE " from procedure and function DDL, matched in any case because
		/// the check runs on an upper-cased copy. Example: "create procedure p()" becomes
		/// "procedure p()". Every other type, and any text not starting with that prefix, is
		/// returned unchanged.
		/// </summary>
		protected override string GetCorrectedFirstDdlString(string str, string type)
		{
			if (type == "Procedure" || type == "Function")
			{
				string toRemove = @"CREATE ";
				if (str.ToUpper().IndexOf(toRemove, 0) == 0)
				{
					return str.Remove(0, toRemove.Length);
				}
			}
			return str;
		}

		protected override void SearchOperation()
		{
			// Runs the base search first; dataSearchPatternConverted is read only after that call.
			base.SearchOperation();

			// Builds the data filter template; {0} is left in place for a column name. Example:
			// with MatchCase on and a converted pattern of abc%, the result is "{0} LIKE binary
			// 'abc%'".
			string dataMaskConverted = @"{0} LIKE ";
			if (FindOptions.MatchCase)
				dataMaskConverted += "binary ";
			dataMaskConverted += @"'" + dataSearchPatternConverted + @"'";
			ResultsControl.DataMaskConverted = dataMaskConverted;

			// columns and index
			if (operation.SearchMode != SR.FindObjectForm_ObjectType_Data)
			{
				// Columns, indexes and constraints are found with per-table queries, so the tables
				// and views of each owner are listed first.
				if (MiscUtils.GetBit((int)FindObjectType.Column, FindTypes) || MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) || MiscUtils.GetBit((int)FindObjectType.Constraint, FindTypes))
				{
					foreach (string owner in this.OwnerObjects)
					{
						if (operation.CancelRequested)
							return;

						// Asks for both tables and views, so the columns and indexes of views are
						// searched too.
						ArrayList tables = GetTablesArrayList(owner, true, true);
						foreach (string[] arr in tables)
						{
							if (operation.CancelRequested)
								return;
							// Builds the owner.table reference for the SHOW statements: the owner
							// is validated and then quoted, and the table name is only validated.
							string q = MySqlNameConverter.Instance.Validate(arr[0], ValidateOptions.None);
							q = MySqlNameConverter.Instance.DoubleStringQuote(q, true);
							string arrStr = String.Format("{0}.{1}", q, MySqlNameConverter.Instance.Validate(arr[1], ValidateOptions.None));
							if (MiscUtils.GetBit((int)FindObjectType.Column, FindTypes))
							{
								if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
								{
									// Column lookup runs only in name mode; LookForInfo recognises
									// this exact query text and reports each matching field as a
									// Column.
									LookForInfo(arr, arrStr, "SHOW FULL COLUMNS FROM {0}");
								}
							}
							
							if (operation.CancelRequested)
								return;

							if (MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) || MiscUtils.GetBit((int)FindObjectType.Constraint, FindTypes))
							{
								// look for indexes
								if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
								{
									// SHOW INDEX serves both index and constraint searches,
									// because primary keys come back as rows whose key name is
									// PRIMARY.
									LookForInfo(arr, arrStr, "SHOW INDEX FROM {0}");
								}
							}
						}
					}
				}
			}

			if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
			{
				// tables and views
				foreach (string owner in this.OwnerObjects)
				{
					if (operation.CancelRequested)
						return;
					
					if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) || (MiscUtils.GetBit((int)FindObjectType.View, FindTypes)))
					{
						string query = string.Empty;
						string ownerConv = string.Empty;
						if (ConnectionSupport.IsSupported("SupportsInformationSchema"))
						{
							// The outer check makes at least one of the two bits set, so equal
							// bits mean both are wanted. The combined query then returns an
							// object_type column that LookForInfo uses to tell tables from views.
							if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) == MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
							{
								query = @"SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = '{0}' ORDER BY t.table_name";
							}
							else if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
							{
								// Table-only query; LookForInfo matches this text exactly, so any
								// edit must be made in both places.
								query = @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name";
							}
							else
							{
								// View-only query; like the other catalog queries, its text must
								// stay identical to the copy compared in LookForInfo.
								query = @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name";
							}

							// The owner goes inside a quoted string literal, so it is passed
							// through DoubleStringQuote rather than Validate.
							ownerConv = MySqlNameConverter.Instance.DoubleStringQuote(owner);
						}
						else
						{
							// show table status
							query = @"SHOW TABLE STATUS FROM {0}";
							// SHOW TABLE STATUS takes the schema as an identifier, so here the
							// owner is only validated.
							ownerConv = MySqlNameConverter.Instance.Validate(owner, ValidateOptions.None);
						}

						// The owner is wrapped as ownerTable[0] so that results are reported under
						// that schema.
						LookForInfo(new string[1] { owner }, ownerConv, query);
					}

					if (operation.CancelRequested)
						return;
					
					// foreign keys
					if (MiscUtils.GetBit((int)FindObjectType.Constraint, FindTypes) && ((MySqlDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 50030)
					{
						// Foreign keys are read from key_column_usage, and only when
						// ServerVersionNumber is at least 50030. Rows with a non-null
						// REFERENCED_TABLE_SCHEMA are the ones that reference another table.
						LookForInfo(new string[1] { owner }, MySqlNameConverter.Instance.DoubleStringQuote(owner), "SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null");
					}

					if (ConnectionSupport.IsSupported("SupportsStoredProcs"))
					{
						if (MiscUtils.GetBit((int)FindObjectType.Procedure, FindTypes))
						{
							// Procedure, function, trigger and event lookups are all inside the
							// SupportsStoredProcs check, so none of them runs on a server without
							// that capability.
							LookForInfo(new string[1] { owner }, MySqlNameConverter.Instance.DoubleStringQuote(owner), "SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name");
						}
						
						if (operation.CancelRequested)
							return;

						// functions
						if (MiscUtils.GetBit((int)FindObjectType.Function, FindTypes))
						{
							LookForInfo(new string[1] { owner }, MySqlNameConverter.Instance.DoubleStringQuote(owner), "SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name");
						}

						if (operation.CancelRequested)
							return;

						// triggers
						if (ConnectionSupport.IsSupported("SupportsTriggers"))
						{
							if (MiscUtils.GetBit((int)FindObjectType.Trigger, FindTypes))
							{
								// Compares schema names in lower case on both sides, so the owner
								// matches whatever its stored case.
								LookForInfo(new string[1] { owner }, MySqlNameConverter.Instance.DoubleStringQuote(owner), @"SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name");
							}
						}
						
						if (operation.CancelRequested)
							return;
						// events
						if (ConnectionSupport.IsSupported("SupportsEvents"))
						{
							if (MiscUtils.GetBit((int)FindObjectType.Event, FindTypes))
							{
								LookForInfo(new string[1] { owner }, MySqlNameConverter.Instance.DoubleStringQuote(owner), @"SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name");
							}
						}
					}
				}

				if (MiscUtils.GetBit((int)FindObjectType.Udf, FindTypes))
				{
					// UDFs are not tied to a schema, so they are queried once after the owner
					// loop, with an empty owner and empty format argument.
					LookForInfo(new string[1] { string.Empty }, string.Empty, @"SELECT name FROM mysql.func ORDER BY name");
				}
			}

			if (operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
			{
				// Filter clause on the mysql.proc db column, used for the function and procedure
				// source searches.
				string ownerString = GetSchemaSearchString("db", OwnerObjects);

				if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
				{
					foreach (string owner in this.OwnerObjects)
					{
						// Tables are listed per schema, so the owner name is passed directly
						// rather than as a filter clause.
						LookForDdlSourceStatement(owner, objectSearchPattern, dataSearchPattern, "Table");
					}
				}
				
				if (ConnectionSupport.IsSupported("SupportsStoredProcs"))
				{
					if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
					{
						foreach (string owner in this.OwnerObjects)
						{
							LookForDdlSourceStatement(owner, objectSearchPattern, dataSearchPattern, "View");
						}
					}
					if (ConnectionSupport.IsSupported("SupportsEvents"))
					{
						if (MiscUtils.GetBit((int)FindObjectType.Event, FindTypes))
						{
							// Events use their own schema column, Event_Schema, to build the
							// filter clause.
							LookForDdlSourceStatement(GetSchemaSearchString("Event_Schema", OwnerObjects), objectSearchPattern, dataSearchPattern, "Event");
						}
					}
					if (MiscUtils.GetBit((int)FindObjectType.Function, FindTypes))
					{
						LookForDdlSourceStatement(ownerString, objectSearchPattern, dataSearchPattern, "Function");
					}
					if (MiscUtils.GetBit((int)FindObjectType.Procedure, FindTypes))
					{
						LookForDdlSourceStatement(ownerString, objectSearchPattern, dataSearchPattern, "Procedure");
					}
					if (MiscUtils.GetBit((int)FindObjectType.Trigger, FindTypes) && ConnectionSupport.IsSupported("SupportsTriggers"))
					{
						// Reuses ownerString with the TRIGGER_SCHEMA column; this has to stay
						// after the function and procedure calls, which need the db-based clause.
						ownerString = GetSchemaSearchString("TRIGGER_SCHEMA", OwnerObjects);
						LookForDdlSourceStatement(ownerString, objectSearchPattern, dataSearchPattern, "Trigger");
					}
				}
			}

			if (operation.SearchMode == SR.FindObjectForm_ObjectType_Data)
			{
				if ((MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) || (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))))
				{
					// Data search covers only tables and views; the other kinds are ignored in
					// this mode.
					this.FindDataOperation();
				}
			}
		}

		/// <summary>
		/// Returns string[2] entries of {owner, validated name}, filtered to tables, views or both.
		/// If neither is wanted it returns an empty list without querying.
		/// </summary>
		private ArrayList GetTablesArrayList(string owner, bool addTables, bool addViews)
		{
			bool modernMode = ConnectionSupport.IsSupported("SupportsInformationSchema");
			ArrayList tables = new ArrayList();
			if (!addTables && !addViews)
				return tables;

			IDataReader reader = null;
			if (modernMode)
			{
				// Equal flags here mean both are true, because the case where both are false has
				// already returned.
				if (addTables == addViews)
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, operation.Command, String.Format(@"SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = '{0}' ORDER BY t.table_name", MySqlNameConverter.Instance.DoubleStringQuote(owner)));
				}
				else
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, operation.Command, String.Format(addTables ? @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name" : @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name", MySqlNameConverter.Instance.DoubleStringQuote(owner), String.Empty, "''"));
				}
			}
			else
			{
				// show table status
				string query = "SHOW TABLE STATUS FROM {0}";
				// Old path: the owner is validated and then quoted before it goes into SHOW TABLE
				// STATUS.
				string objectName = MySqlNameConverter.Instance.Validate(owner, ValidateOptions.None);
				objectName = MySqlNameConverter.Instance.DoubleStringQuote(objectName, true);
				reader = QueryHelper.ExecuteReader(ConnectionSupport, operation.Command, String.Format(query, objectName));
			}

			try
			{
				bool isTable;
				while (reader.Read())
				{
					// Only the old path with exactly one kind wanted needs filtering per row; the
					// information_schema queries already filter, and when both kinds are wanted
					// every row is kept.
					if (addTables != addViews && !modernMode)
					{
						isTable = MySqlDatabase.IsTable(ConnectionSupport, reader);
						if ((addTables && !isTable) || (addViews && isTable))
						{
							continue;
						}
					}

					if (modernMode)
					{
						// information_schema rows are read by the TABLE_NAME column name, while
						// SHOW TABLE STATUS has the name in column 0.
						tables.Add(new string[2] { owner, MySqlNameConverter.Instance.Validate(reader.GetString(reader.GetOrdinal("TABLE_NAME"))) });
					}
					else
					{
						tables.Add(new string[2] { owner, MySqlNameConverter.Instance.Validate(reader.GetString(0)) });
					}
					
					// On cancel the loop stops and the rows collected so far are still returned.
					if (operation.CancelRequested)
						break;
				}
			}
			finally
			{
				// Closes the reader whether the loop ends normally, breaks or throws.
				if (reader != null)
					reader.Close();
			}
			return tables;
		}

		/// <summary>
		/// Runs baseCmdText with arrStr filled in, then decides what each row is by comparing
		/// baseCmdText with the known query strings. Because of that, the callers' query texts must
		/// match these literals character for character. ownerTable[0] is the owner, and
		/// ownerTable[1] is the table for per-table queries.
		/// </summary>
		private void LookForInfo(string[] ownerTable, string arrStr, string baseCmdText)
		{
			IDataReader reader = null;
			try
			{
				try
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, operation.Command, String.Format(baseCmdText, arrStr));
				}
				catch (Exception ex)
				{
					// Fatal connection errors are rethrown. Any other query failure ends this
					// lookup quietly, with no results, so the wider search carries on.
					if (ConnectionSupport.IsFatalError(ex))
						throw;
					return;
				}
				if (operation.CancelRequested)
					return;

				string filterString;
				bool filter = false;
				while (reader.Read())
				{
					if (operation.CancelRequested)
						return;

					if (baseCmdText == "SHOW INDEX FROM {0}")
					{
						// SHOW INDEX puts the key name in column 2 and Non_unique in column 1; a
						// value of "0" marks a unique key.
						filterString = reader.GetString(2);
						filter = reader.GetValue(1).ToString() == "0";
					}
					else if (baseCmdText == @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name"
						|| baseCmdText == @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name"
						|| baseCmdText == @"SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = '{0}' ORDER BY t.table_name")
					{
						// The information_schema table queries are read by column name.
						filterString = reader.GetString(reader.GetOrdinal("TABLE_NAME"));
					}
					else
					{
						// Every other query has its name in column 0: the table for SHOW TABLE
						// STATUS, the field for SHOW FULL COLUMNS, and the constraint for the
						// foreign-key query.
						filterString = reader.GetString(0);
					}

					// Shows each name as it is checked; the second call, with true, marks a match.
					operation.StatusBarText(ownerTable[0], filterString, false);

					// Name matching uses dataSearchPattern and ignores case unless MatchCase is
					// set.
					if (IsMatch(filterString, dataSearchPattern, !FindOptions.MatchCase))
					{
						operation.StatusBarText(ownerTable[0], filterString, true);

						if (baseCmdText == @"SHOW TABLE STATUS FROM {0}")
						{
							// SHOW TABLE STATUS returns tables and views together, so
							// MySqlDatabase.IsTable sorts each row before the matching type flag
							// is checked.
							if (MySqlDatabase.IsTable(ConnectionSupport, reader))
							{
								if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
									AddResult(ownerTable[0], null, filterString, "Table", 0, "");
							}
							else
							{
								if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
									AddResult(ownerTable[0], null, filterString, "View", 0, "");
							}
						}

						if (baseCmdText == @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name" && MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
							AddResult(ownerTable[0], null, filterString, "Table", 0, "");

						if (baseCmdText == @"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name" && MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
							AddResult(ownerTable[0], null, filterString, "View", 0, "");

						if (baseCmdText == @"SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = '{0}' ORDER BY t.table_name")
						{
							// The combined query maps every non-view type to TABLE, so any other
							// object_type value is reported as a View.
							if (reader.GetString(reader.GetOrdinal("object_type")) == "TABLE")
							{
								if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
									AddResult(ownerTable[0], null, filterString, "Table", 0, "");
							}
							else
							{
								if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
									AddResult(ownerTable[0], null, filterString, "View", 0, "");
							}
						}

						if (baseCmdText == @"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name")
							AddResult(ownerTable[0], null, filterString, "Procedure", 0, "");

						if (baseCmdText == @"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name")
							AddResult(ownerTable[0], null, filterString, "Function", 0, "");

						if (baseCmdText == @"SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name")
							AddResult(ownerTable[0], null, filterString, "Trigger", 0, "");

						if (baseCmdText == @"SELECT name FROM mysql.func ORDER BY name")
							AddResult(ownerTable[0], null, filterString, "Udf", 0, "");

						if (baseCmdText == @"SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name")
							AddResult(ownerTable[0], null, filterString, "Event", 0, "");

						if (baseCmdText == @"SHOW FULL COLUMNS FROM {0}")
							AddResult(ownerTable[0], ownerTable[1], MySqlNameConverter.Instance.Validate(filterString), "Column", 0, "");

						if (baseCmdText == @"SHOW INDEX FROM {0}")
						{
							// Non-primary keys count as indexes, labelled UniqueKey when
							// Non_unique was 0. PRIMARY is reported only as a constraint. SHOW
							// INDEX returns one row per key column, so a multi-column key reaches
							// this point once for each column.
							if (MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) && filterString != "PRIMARY")
								AddResult(ownerTable[0], ownerTable[1], MySqlNameConverter.Instance.Validate(filterString), filter ? "UniqueKey" : "Index", 0, "");

							if (MiscUtils.GetBit((int)FindObjectType.Constraint, FindTypes) && filterString == "PRIMARY")
								AddResult(ownerTable[0], ownerTable[1], MySqlNameConverter.Instance.Validate(filterString), "Primary", 0, "");
						}

						if (baseCmdText == @"SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null")
						{
							// Column 1 (TABLE_NAME) gives the table that owns the foreign key;
							// key_column_usage also has one row per key column.
							AddResult(ownerTable[0], MySqlNameConverter.Instance.Validate(reader.GetString(1)), MySqlNameConverter.Instance.Validate(filterString), "ForeignKey", 0, "");
						}

						if (operation.CancelRequested)
							return;
					}
				
				}
			}
			finally
			{
				// Closes the reader unless it is already closed; the early returns above also pass
				// through here.
				if (reader != null && !reader.IsClosed)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Collects objects whose names match objectPattern into ddlGenerator, then runs
		/// FullTextSearch over them. addObject is a schema name for Table and View, a ready-made
		/// WHERE condition for Trigger, Procedure, Function and Event, and a table reference for
		/// Column and Index.
		/// </summary>
		private void LookForDdlSourceStatement(string addObject, string objectPattern, string dataPattern, string type)
		{
			if (operation.CancelRequested)
				return;

			IDataReader reader = null;
			string query = null;
			string filterString;
			string[] internalFilterStrings = new string[1];
			string schemaObjectName = string.Empty;

			bool modernMode = ConnectionSupport.IsSupported("SupportsInformationSchema");

			switch (type)
			{
				case "Trigger":
					{
						// An empty filter leaves out the WHERE keyword, so triggers in every
						// schema are read.
						string principalFilter = (addObject != string.Empty) ? @" WHERE  " + addObject : "";
						query = String.Format(@"SELECT TRIGGER_SCHEMA, TRIGGER_NAME FROM information_schema.triggers {0}", principalFilter);
						break;
					}
				case "Procedure":
					{
						// The filter is appended with AND because the query already has a WHERE on
						// type.
						string secondaryFilter = (addObject != string.Empty) ? @" AND " + addObject : "";
						query = String.Format(@"SELECT db, name FROM mysql.proc WHERE type = 'PROCEDURE' {0}", secondaryFilter);
						break;
					}
				case "Function":
					{
						string secondaryFilter = (addObject != string.Empty) ? @" AND " + addObject : "";
						query = String.Format(@"SELECT db, name FROM mysql.proc WHERE type = 'FUNCTION' {0}", secondaryFilter);
						break;
					}
				case "Event":
					{
						string locationFilter = (addObject != string.Empty) ? @" Where " + addObject : "";
						query = String.Format(@"SELECT Event_schema, Event_name FROM information_schema.events {0} ORDER BY event_name", locationFilter);
						break;
					}
				case "Table":
				case "View":
					{
						if (modernMode)
						{
							if (type == "Table")
							{
								// The extra format arguments have no placeholders in the text, so
								// only {0}, the quoted schema, is filled.
								query = String.Format(@"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name", MySqlNameConverter.Instance.DoubleStringQuote(addObject), String.Empty, "'Y'");
							}
							else
							{
								query = String.Format(@"SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name", MySqlNameConverter.Instance.DoubleStringQuote(addObject), String.Empty, "'N'");
							}
						}
						else
						{
							// Old path: SHOW TABLE STATUS lists tables and views together; the
							// read loop separates them.
							query = String.Format(@"SHOW TABLE STATUS FROM {0}", MySqlNameConverter.Instance.Validate(addObject, ValidateOptions.None));
						}
						break;
					}
				case "Column":
					{
						query = String.Format(@"SHOW FULL COLUMNS FROM {0}", addObject);
						break;
					}
				case "Primary":
				case "Index":
					{
						query = String.Format(@"SHOW INDEX FROM {0}", addObject);
						break;
					}
				default:
					// Any unknown type throws before a query is run.
					throw new Exception("Undefined type");
			}

			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, operation.Command, query);
				if (operation.CancelRequested)
					return;
				while (reader.Read())
				{
					if (operation.CancelRequested)
						return;

					// Per-schema and per-table kinds leave schemaObjectName empty, so addObject is
					// recorded as the owner.
					if (type == "Table" || type == "View" || type == "Primary" || type == "Index" || type == "Column")
					{
						// SHOW INDEX has the key name in column 2; the other queries in this
						// branch have the name in column 0.
						if (type == "Index" || type == "Primary")
							internalFilterStrings[0] = reader.GetString(2);
						else
							internalFilterStrings[0] = reader.GetString(0);

						if (type == "Table" || type == "View")
						{
							if (!modernMode)
							{
								// Old path only: IsTable drops rows of the kind that was not asked
								// for.
								bool isTable = MySqlDatabase.IsTable(ConnectionSupport, reader);
								if (type == "Table" && !isTable)
									continue;
								if (type == "View" && isTable)
									continue;
							}
						}
						else if (type == "Index" || type == "Primary")
						{
							// Keeps PRIMARY rows only for the Primary type and all other keys only
							// for Index.
							if (internalFilterStrings[0] == "PRIMARY")
							{
								if (type == "Index")
									continue;
							}
							else
							{
								if (type == "Primary")
									continue;
							}
						}
					}
					else
					{
						if (type == "Column")
							schemaObjectName = addObject;
						else
							schemaObjectName = reader.GetString(0);

						internalFilterStrings[0] = reader.GetString(type == "Column" ? 0 : 1);
					}

					// Matching here always ignores case, whatever the MatchCase option is set to.
					if (Regex.Match(internalFilterStrings[0], objectPattern, RegexOptions.IgnoreCase).Success)
						ddlGenerator.AddObjectInfo(((schemaObjectName == string.Empty) ? addObject : schemaObjectName), type, internalFilterStrings);
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}

			// Runs after every row has been read; the early returns on cancel leave the method
			// before it is reached.
			FullTextSearch();
		}

		/// <summary>
		/// Works in two passes: it first collects {owner, name, kind} entries for every owner, then
		/// searches the data of each entry and checks for cancellation between tables.
		/// </summary>
		private void FindDataOperation()
		{
			ArrayList tables = new ArrayList();
			foreach (string owner in this.OwnerObjects)
			{
				if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
				{
					// Tables and views are fetched in separate calls so that each entry is
					// labelled with its own kind.
					this.AddMatchingTables(tables, owner, true, false);
				}

				if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
				{
					this.AddMatchingTables(tables, owner, false, true);
				}
			}

			for (int i = 0; i < tables.Count; i++)
			{
				if (operation.CancelRequested)
					return;

				string[] results = (String[])tables[i];

				LookForData(results[0], results[1], results[2]);
			}
		}

		/// <summary>
		/// Appends {owner, name, "Table" or "View"} for each object whose name matches
		/// objectSearchPattern, ignoring case. The kind comes from addTables, so callers ask for
		/// one kind per call. On cancel it returns, keeping what has been appended so far.
		/// </summary>
		private void AddMatchingTables(ArrayList tables, string owner, bool addTables, bool addViews)
		{
			foreach (string[] table in GetTablesArrayList(owner, addTables, addViews))
			{
				if (operation.CancelRequested)
					return;

				if (IsMatch(table[1], objectSearchPattern, true))
				{
					tables.Add(new string[3] { owner, table[1], addTables ? "Table" : "View" });
				}
			}
		}
	}
}
