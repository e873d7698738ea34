/*
 * Answers schema-collection requests for a MySQL connection by building ADO.NET DataTables.
 * GetSchema maps a lower-cased collection name to a number through a Hashtable kept in
 * CollectionIndexCache, then calls one builder per collection; some collections are refused when
 * the parsed server version is below a threshold. Most builders run SHOW statements or queries
 * against the mysql and information_schema databases. They do so through ReadDataRecords, which
 * returns a reader, or PopulateDataTable, which returns a filled table, and both put caller
 * restrictions into numbered placeholders with a default for each slot. ParseColumnRow splits
 * column type strings into a name, sizes and flags, and foreign keys are recovered by lexing SHOW
 * CREATE TABLE output. Several builders swallow exceptions and return whatever rows they had built
 * so far.
 */
namespace JallaRel.MySql
{
	using System;
	using System.IO;
	using System.Data;
	using System.Data.SqlTypes;
	using System.Collections;

	using JallaRel.Common;
	// 002's names for the connection, its command and driver, and the type helper.
	using DbConnection = global::ConnectionBase;
	using DbCommand = global::CommandBuilder;
	using DbConnectionInternal = global::ConnectionDriver;
	using TypeMapper = global::MySqlTypeHelper;
	using CollectionIndexCache = global::SchemaCache;

	/// <summary>
	/// Holds no state besides the parsed server version; everything else is built fresh on each
	/// GetSchema call or shared through the static collection map.
	/// </summary>
	internal class ServerMetaDataFactory : JallaRel.Common.DbMetaDataFactory
	{
		/// <summary>
		/// Opens the manifest resource "JallaRel.MySql.MetaData.xml" from the executing assembly.
		/// It is static because it is evaluated as a base-constructor argument, before the instance
		/// exists.
		/// </summary>
		private static Stream getMetaDataColletionsStream()
		{
			Stream metadataStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("JallaRel.MySql.MetaData.xml");
			return metadataStream;
		}
	
		/// <summary>
		/// The version string goes both to the base class and to TypeMapper.ParseServerVersion,
		/// whose integer result is kept in mysqlVersion for every later query choice and collection
		/// gate.
		/// </summary>
		public ServerMetaDataFactory(string version, string environment) : base(getMetaDataColletionsStream(), version, environment)
		{
			mysqlVersion = TypeMapper.ParseServerVersion(version);
		}

		#region Schema API support

		/// <summary>
		/// An empty name yields the MetaDataCollections table. Any other name is lowered with the
		/// invariant culture, so "Tables" and "TABLES" both resolve to 3. Names not in the map
		/// raise ArgumentException with the RequestedCollectionNotDefined message, and so do
		/// version-gated collections on older servers. Restrictions are passed unchanged to the
		/// chosen builder.
		/// </summary>
		public override System.Data.DataTable GetSchema(DbConnection connection, DbConnectionInternal internalConnection, string collectionName, string[] restrictions)
		{
			// The name-to-number map is built on first use and stored in the static
			// CollectionIndexCache.collectionIds, so later calls from any instance reuse it. The
			// numbers here must match the case labels of the switch below.
			if (CollectionIndexCache.collectionIds == null)
			{
				// Capacity 44 with a load factor of 0.5 for the 21 entries added below.
				Hashtable hashtable = new Hashtable(44, 0.5f);

				hashtable.Add("metadatacollections", 0);
				hashtable.Add("reservedwords", 1);
				hashtable.Add("users", 2);
				hashtable.Add("tables", 3);
				hashtable.Add("columns", 4);
				hashtable.Add("indexes", 5);
				hashtable.Add("udfs", 6);
				hashtable.Add("views", 7);
				hashtable.Add("primarykeys", 8);
				hashtable.Add("uniquekeys", 9);
				hashtable.Add("userprivileges", 10);
				hashtable.Add("arguments", 11);
				hashtable.Add("indexcolumns", 12);
				hashtable.Add("foreignkeys", 13);
				hashtable.Add("foreignkeycolumns", 14);
				hashtable.Add("databases", 15);
				hashtable.Add("viewcolumns", 16);
				hashtable.Add("functions", 17);
				hashtable.Add("procedures", 18);
				hashtable.Add("triggers", 19);
				hashtable.Add("restrictions", 20);

				CollectionIndexCache.collectionIds = hashtable;
			}
			
			if (Utils.IsEmpty(collectionName))
				return MetaDataCollections(connection, restrictions);

			string lowerName = Utils.ToLowerInvariant(collectionName);
			// A Hashtable indexer returns null for a missing key, so an unknown name leaves
			// collectionId null and falls through to the exception after the switch.
			object collectionId = lowerName == null ? null : CollectionIndexCache.collectionIds[lowerName];

			if (collectionId != null)
			{
				switch((int)collectionId)
				{
					case 0:
						return MetaDataCollections(connection, restrictions);
					case 1:
						return ReservedWords();
					case 2:
						return Users(connection, restrictions);
					case 3:
						return Tables(connection, restrictions);
					case 4:
						return Columns("Columns", connection, restrictions);
					case 5:
						return Indexes(connection, restrictions);
					case 6:
						return UDFs(connection, restrictions);
					case 7:
						// Views, Arguments, ViewColumns, Functions and Procedures all require a
						// mysqlVersion of at least 50000. An older server gets the same message as
						// an unknown name.
						if (mysqlVersion >= 50000)
							return Views(connection, restrictions);
						else
							throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 8:
						return PrimaryKeys(connection, restrictions);
					case 9:
						return UniqueKeys(connection, restrictions);
					case 10:
						return UserPrivileges(connection, restrictions);
					case 11:
						if (mysqlVersion >= 50000)
							return Arguments(connection, restrictions);
						else
							throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 12:
						return IndexColumns(connection, restrictions);
					case 13:
						return ForeignKeys(connection, restrictions, false);
					case 14:
						return ForeignKeyColumns(connection, restrictions);
					case 15:
						return Databases(connection, restrictions);
					case 16:
						if (mysqlVersion >= 50000)
							return Columns("ViewColumns", connection, restrictions);
						else
							throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 17:
						if (mysqlVersion >= 50000)
							return Functions(connection, restrictions);
						else
							throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 18:
						if (mysqlVersion >= 50000)
							return Procedures(connection, restrictions);
						else
							throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 19:
						// Triggers uses its own, higher threshold of 50002.
						if (mysqlVersion >= 50002)
							return Triggers(connection, restrictions);
						throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
					case 20:
						return Restrictions();
					default:
						throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
				}
			}

			throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collectionName));
		}

		/// <summary>
		/// Static list of the collection names with the number of restriction slots each one
		/// accepts; NumberOfIdentifierParts is 0 in every row. Neither argument is read.
		/// </summary>
		private static DataTable MetaDataCollections(DbConnection connection, string[] restrictions)
		{
			DataTable metaCollectionsTable = new DataTable("MetaDataCollections");
			metaCollectionsTable.Columns.Add("CollectionName", typeof(string));
			metaCollectionsTable.Columns.Add("NumberOfRestrictions", typeof(int));
			metaCollectionsTable.Columns.Add("NumberOfIdentifierParts", typeof(int));
			
			metaCollectionsTable.Rows.Add(new object[] { "MetaDataCollections", 0, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "ReservedWords", 0, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Restrictions", 0, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Databases", 1, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Users", 1, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Tables", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Columns", 3, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Indexes", 3, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "UDFs", 1, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Functions", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Procedures", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Triggers", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Views", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "PrimaryKeys", 3, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "UniqueKeys", 3, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "UserPrivileges", 1, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "Arguments", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "IndexColumns", 4, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "ForeignKeys", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "ForeignKeyColumns", 2, 0 });
			metaCollectionsTable.Rows.Add(new object[] { "ViewColumns", 3, 0 });

			return metaCollectionsTable;
		}
		
		/// <summary>
		/// One row per key of MySqlKeywords.reservedWords; no query is run.
		/// </summary>
		private static DataTable ReservedWords()
		{
			DataTable wordTable = new DataTable("ReservedWords");
			wordTable.Columns.Add("Name", typeof(string));

			foreach (string keyword in MySqlKeywords.reservedWords.Keys)
				wordTable.Rows.Add(new object[] { keyword });

			return wordTable;
		}
		
		/// <summary>
		/// When mysqlVersion is above 32399, the query also selects the per-user limit columns. The
		/// single restriction fills {0}. Its default slot is neither "MySql" nor "user", so
		/// PopulateDataTable unquotes a supplied name, escapes it and wraps it in single quotes.
		/// </summary>
		private DataTable Users(DbConnection connection, string[] restrictions)
		{
			string query;

			if (mysqlVersion > 32399)
				query = "select `user` as `Name`, `host` as `Host`, `max_questions` as `MaxQuestions`, `max_updates` as `MaxUpdates`, `max_connections` as `MaxConnections` from `mysql`.`user` where `user` = {0} order by 1";
			else
				query = "select `user` as `Name`, `host` as `Host` from `mysql`.`user` where `user` = {0} order by 1";

			return PopulateDataTable(connection, "Users", query, restrictions, "User");
		}

		/// <summary>
		/// Restriction 0 is the database (default MySql) and restriction 1 is a LIKE pattern on the
		/// table name (default '%'). Rows come from SHOW TABLE STATUS, and those whose engine
		/// column is NULL are skipped. Any exception, including a failed query, is swallowed and
		/// the partly filled table is returned.
		/// </summary>
		private DataTable Tables(DbConnection connection, string[] restrictions)
		{
			DataTable tablesTable = new DataTable("Tables");
			tablesTable.Columns.Add("Database", typeof(string));
			tablesTable.Columns.Add("Name", typeof(string));
			tablesTable.Columns.Add("Type", typeof(string));
			tablesTable.Columns.Add("Created", typeof(DateTime));
			tablesTable.Columns.Add("Modified", typeof(string));
			tablesTable.Columns.Add("AutoIncrementSeed", typeof(long));
			tablesTable.Columns.Add("RowFormat", typeof(string));
			tablesTable.Columns.Add("Rows", typeof(long));
			tablesTable.Columns.Add("AvgRowLength", typeof(long));
			tablesTable.Columns.Add("DataLength", typeof(long));
			tablesTable.Columns.Add("MaxDataLength", typeof(long));
			tablesTable.Columns.Add("IndexLength", typeof(long));
			tablesTable.Columns.Add("DataFree", typeof(long));
			tablesTable.Columns.Add("CheckType", typeof(string));
			tablesTable.Columns.Add("CreateOptions", typeof(string));
			tablesTable.Columns.Add("Comment", typeof(string));
			tablesTable.Columns.Add("Collation", typeof(string));
			// A template of nulls passed to Rows.Add. DataRowCollection.Add copies the values, so
			// one array serves every row.
			object[] rowValues = new object[17];

			try
			{
				IDataReader reader = ReadDataRecords(connection, "SHOW TABLE STATUS FROM {0} LIKE {1}", restrictions, "MySql", "'%'");

				try
				{
					int engineColumn;

					// Servers below 40100 report the storage engine in a column named Type instead
					// of Engine. The ordinal is looked up once, before the loop.
					if (mysqlVersion < 40100)
						engineColumn = reader.GetOrdinal("Type");
					else
						engineColumn = reader.GetOrdinal("Engine");
					
					while (reader.Read())
					{
						if (reader[engineColumn] != DBNull.Value)
						{
							DataRow newRow = tablesTable.Rows.Add(rowValues);
							
							// Database is echoed from the restriction rather than read from the
							// server, and defaults to MySql when no restriction was given.
							newRow["Database"] = restrictions == null || restrictions.Length == 0 ? "MySql" : restrictions[0];
							newRow["Name"] = reader["Name"];
							newRow["Type"] = reader[engineColumn];
							newRow["Created"] = reader["Create_time"];
							newRow["Modified"] = reader["Update_time"];
							newRow["AutoIncrementSeed"] = reader["Auto_increment"];
							newRow["RowFormat"] = reader["Row_format"];
							newRow["Rows"] = reader["Rows"];
							newRow["AvgRowLength"] = reader["Avg_row_length"];
							newRow["DataLength"] = reader["Data_length"];
							newRow["MaxDataLength"] = reader.GetInt64(reader.GetOrdinal("Max_data_length"));
							newRow["IndexLength"] = reader["Index_length"];
							newRow["DataFree"] = reader["Data_free"];
							newRow["CheckType"] = null;
							newRow["CreateOptions"] = reader["Create_options"];
							newRow["Comment"] = reader["Comment"];

							// Collation is read inside its own try, so a reader without that
							// column leaves the cell null instead of ending the whole listing.
							try
							{
								newRow["Collation"] = reader["Collation"];
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return tablesTable;
		}

		/// <summary>
		/// Takes one restriction, a LIKE pattern on database names that defaults to '%'. There is
		/// no catch here, so a failing SHOW DATABASES reaches the caller, unlike most other
		/// builders.
		/// </summary>
		private DataTable Databases(DbConnection connection, string[] restrictions)
		{
			DataTable databasesTable = new DataTable("Databases");
			databasesTable.Columns.Add("Name", typeof(string));
			object[] rowValues = new object[1];

			IDataReader reader = ReadDataRecords(connection, "SHOW DATABASES LIKE {0}", restrictions, "'%'");

			try
			{
				while (reader.Read())
				{
					rowValues[0] = reader[0];
					databasesTable.Rows.Add(rowValues);
				}
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}
			
			return databasesTable;
		}

		/// <summary>
		/// Serves both Columns and ViewColumns; collectionName only names the result table.
		/// Restrictions are the database (default MySql), the table (default user) and a LIKE
		/// pattern on the column name (default '%'), filling {0}, {1} and {2} of SHOW COLUMNS.
		/// Position counts from 0 in reader order. Errors are swallowed and the rows built so far
		/// are returned.
		/// </summary>
		private DataTable Columns(string collectionName, DbConnection connection, string[] restrictions)
		{
			DataTable columnsTable = new DataTable(collectionName);
			int position = 0;
			columnsTable.Columns.Add("Database", typeof(string));
			columnsTable.Columns.Add("Table", typeof(string));
			columnsTable.Columns.Add("Name", typeof(string));
			columnsTable.Columns.Add("Position", typeof(long));
			columnsTable.Columns.Add("DataType", typeof(string));
			columnsTable.Columns.Add("Length", typeof(long));
			columnsTable.Columns.Add("Precision", typeof(long));
			columnsTable.Columns.Add("Scale", typeof(long));
			columnsTable.Columns.Add("DefaultValue", typeof(string));
			columnsTable.Columns.Add("Nullable", typeof(bool));
			columnsTable.Columns.Add("IsUnique", typeof(bool));
			columnsTable.Columns.Add("IsUnsigned", typeof(bool));
			object[] rowValues = new object[11];

			try
			{
				IDataReader reader = ReadDataRecords(connection, "SHOW COLUMNS FROM {1} FROM {0} LIKE {2}", restrictions, "MySql", "user", "'%'");

				try
				{
					int precision, scale, length;
					bool isUnsigned, isUnique, isNullable;
					string datatype;

					while (reader.Read())
					{
						DataRow newRow = columnsTable.Rows.Add(rowValues);
						// Here ParseColumnRow supplies only the type name, the sizes and the
						// unsigned flag; nullability and uniqueness come from the Null and Key
						// columns. For a Type of "varchar(45)", the row gets DataType varchar,
						// Length 45, Precision 0 and Scale 0.
						ParseColumnRow((string) reader["Type"], out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);

						newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
						newRow["Table"] = restrictions == null || restrictions.Length < 2 ? "user" : restrictions[1];
						newRow["Name"] = reader["Field"];
						newRow["Position"] = position++;
						newRow["DataType"] = datatype;
						newRow["Length"] = length;
						newRow["Precision"] = precision;
						newRow["Scale"] = scale;
						newRow["DefaultValue"] = reader["Default"];
						newRow["Nullable"] = (string) reader["Null"] == "YES";
						// A column counts as unique when its Key is PRI or UNI; any other Key
						// value, such as MUL, gives false.
						newRow["IsUnique"] = (string) reader["Key"] == "PRI" || (string) reader["Key"] == "UNI";
						newRow["IsUnsigned"] = isUnsigned;
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return columnsTable;
		}

		/// <summary>
		/// Restriction 0 is a database LIKE pattern and restriction 1 is a routine-name pattern.
		/// Each routine with a non-empty returns text gets one result row (IsResult true, empty
		/// Name and Direction). Every parameter parsed from param_list then gets its own row. There
		/// is no catch, so query or parse failures reach the caller.
		/// </summary>
		private DataTable Arguments(DbConnection connection, string[] origRestrictions)
		{
			DataTable argumentsTable = new DataTable("Arguments");
			argumentsTable.Columns.Add("Database", typeof(string));
			argumentsTable.Columns.Add("Routine", typeof(string));
			argumentsTable.Columns.Add("Name", typeof(string));
			argumentsTable.Columns.Add("DataType", typeof(string));
			argumentsTable.Columns.Add("Length", typeof(long));
			argumentsTable.Columns.Add("Precision", typeof(long));
			argumentsTable.Columns.Add("Scale", typeof(long));
			argumentsTable.Columns.Add("IsUnsigned", typeof(bool));
			argumentsTable.Columns.Add("Direction", typeof(string));
			argumentsTable.Columns.Add("IsResult", typeof(bool));
			object[] rowValues = new object[1];

			// Filter origRestrictions[1]
			string[] restrictions = origRestrictions == null ? null : (string[]) origRestrictions.Clone();
			// The restrictions array was cloned just above before restriction 1 is rewritten, so
			// the caller's array is left unchanged.
			RoutineKind origRestrictionType;
			string filterType;

			// When a routine restriction is present, TypeMapper.GetRoutineKind classifies it. For
			// any kind other than All, the name is unescaped, and for Procedure or Function a
			// lower(type) condition is added to the WHERE clause. In every other case no type
			// condition is added.
			if (restrictions != null && restrictions.Length >= 2 && restrictions[1] != null)
			{
				origRestrictionType = TypeMapper.GetRoutineKind(restrictions[1]);
				if (origRestrictionType != RoutineKind.All)
					restrictions[1] = TypeMapper.UnescapeRoutineName(restrictions[1]);

				switch (origRestrictionType)
				{
					case RoutineKind.Procedure:
						filterType = " and lower(type) = 'procedure'";
						break;
					case RoutineKind.Function:
						filterType = " and lower(type) = 'function'";
						break;
					default:
						filterType = String.Empty;
						break;
				}
			}
			else
				filterType = String.Empty;
			
			// filterType is appended after the format placeholders and contains no braces, so
			// string.Format leaves it as is. Both pattern slots default to '%'.
			IDataReader reader = ReadDataRecords(connection, "select `db`, `name`, `returns`, `param_list` from `mysql`.`proc` where `db` like {0} and `name` like {1} " + filterType, restrictions, "'%'", "'%'");
			int precision, scale, length;
			string datatype;
			bool isUnsigned, isUnique, isNullable;
			DataRow newRow;

			try
			{
				while (reader.Read())
				{
					// First we get the return type of the function (if it is a function)
					string result = reader.GetString(reader.GetOrdinal("returns"));
					// An empty returns value yields no result row; only parameter rows follow.
					if (result != null && result.Length > 0)
					{
						ParseColumnRow(result, out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);
						newRow = argumentsTable.Rows.Add(rowValues);

						newRow["Database"] = reader["db"];
						newRow["Routine"] = reader["name"];
						newRow["Name"] = string.Empty;
						newRow["DataType"] = datatype;
						newRow["Length"] = length;
						newRow["Precision"] = precision;
						newRow["Scale"] = scale;
						newRow["IsUnsigned"] = isUnsigned;
						newRow["Direction"] = string.Empty;
						newRow["IsResult"] = true;
					}

					byte[] bytes = (byte[]) reader["param_list"];
					// The param_list bytes are decoded with the system default encoding,
					// lowercased invariantly, stripped of tabs and trimmed. This lets the
					// direction prefixes below be matched in lower case with single spaces.
					string fieldList = Utils.ToLowerInvariant(System.Text.Encoding.Default.GetString(bytes, 0, bytes.Length)).Replace('\t', ' ').Trim();

					if (fieldList != string.Empty)
					{
						int pos = 0, brk, offset;
						string fieldDefinition, argumentName;

						// Each top-level comma ends one parameter, while commas inside
						// parentheses, such as decimal(10,2), do not. The last parameter has no
						// trailing comma and is handled after the loop with the same steps. For
						// "in a int, out `b c` varchar(10)", the loop emits a (in, int) and the
						// tail step emits "b c" (out, varchar, length 10).
						while ((brk = FindSeparatorComma(fieldList, pos)) != -1)
						{
							newRow = argumentsTable.Rows.Add(rowValues);
							fieldDefinition = fieldList.Substring(pos, brk - pos).Trim();
							offset = 0;
							newRow["Direction"] = "in";
							// A leading "out ", "inout " or "in " sets Direction and moves the
							// offset past the prefix. Without a prefix, Direction stays "in" and
							// the name starts at 0.
							if (fieldDefinition.IndexOf("out ") == 0)
							{
								newRow["Direction"] = "out";
								offset += 4;
							}
							else if (fieldDefinition.IndexOf("inout ") == 0)
							{
								newRow["Direction"] = "inout";
								offset += 6;
							}
							else if (fieldDefinition.IndexOf("in ") == 0)
								offset += 3;

							// A name starting with a backtick ends at the matching backtick, and
							// the opening backtick is skipped; otherwise the name ends at the next
							// space. For "in a int", offset is 3 and the next space is at 4, so
							// the name is "a" and "int" is parsed as its type.
							int endpos = fieldDefinition[offset] == '`' ? fieldDefinition.IndexOf("`", offset + 1) : fieldDefinition.Replace('\t', ' ').IndexOf(" ", offset + 1);
							if (fieldDefinition[offset] == '`')
								offset++;

							argumentName = fieldDefinition.Substring(offset, endpos - offset);

							// Everything after the name's end character is the type definition
							// passed to ParseColumnRow.
							fieldDefinition = fieldDefinition.Substring(endpos + 1, fieldDefinition.Length - endpos - 1);

							ParseColumnRow(fieldDefinition, out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);

							newRow["Database"] = reader["db"];
							newRow["Routine"] = reader["name"];
							newRow["Name"] = argumentName;
							newRow["DataType"] = datatype;
							newRow["Length"] = length;
							newRow["Precision"] = precision;
							newRow["Scale"] = scale;
							newRow["IsUnsigned"] = isUnsigned;
							newRow["IsResult"] = false;

							// Scanning resumes just after the comma, so the next parameter may
							// begin with a space that Trim removes.
							pos = brk + 1;
						}

						offset = 0;
						newRow = argumentsTable.Rows.Add(rowValues);
						// Steps over one space after the last comma before the tail is cut out and
						// trimmed.
						if (fieldList[pos] == ' ')
							pos++;
						fieldDefinition = fieldList.Substring(pos, fieldList.Length - pos).Trim();
						newRow["Direction"] = "in";
						if (fieldDefinition.IndexOf("out ") == 0)
						{
							newRow["Direction"] = "out";
							offset += 4;
						}
						else if (fieldDefinition.IndexOf("inout ") == 0)
						{
							newRow["Direction"] = "inout";
							offset += 6;
						}
						else if (fieldDefinition.IndexOf("in ") == 0)
							offset += 3;

						// The same name extraction as inside the loop, applied to the final
						// parameter.
						int endpos2 = fieldDefinition[offset] == '`' ? fieldDefinition.IndexOf("`", offset + 1) : fieldDefinition.Replace('\t', ' ').IndexOf(" ", offset + 1);
						if (fieldDefinition[offset] == '`')
							offset++;

						argumentName = fieldDefinition.Substring(offset, endpos2 - offset);

						fieldDefinition = fieldDefinition.Substring(endpos2 + 1, fieldDefinition.Length - endpos2 - 1);

						ParseColumnRow(fieldDefinition, out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);

						newRow["Database"] = reader["db"];
						newRow["Routine"] = reader["name"];
						newRow["Name"] = argumentName;
						newRow["DataType"] = datatype;
						newRow["Length"] = length;
						newRow["Precision"] = precision;
						newRow["Scale"] = scale;
						newRow["IsUnsigned"] = isUnsigned;
						newRow["IsResult"] = false;
					}
				}
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return argumentsTable;
		}

		/// <summary>
		/// Returns the index of the first comma at or after startPos that lies outside parentheses
		/// and outside backtick or double-quote quoting, or -1 if there is none. A quote character
		/// opens quoting only when none is open, and closes only its own kind. An unmatched closing
		/// parenthesis outside quotes throws ApplicationException. For "a decimal(10,2), b int"
		/// from 0, the comma at 12 is nested, so 15 is returned.
		/// </summary>
		private static int FindSeparatorComma(string source, int startPos)
		{
			int parenthesisNesting = 0;
			char quoteChar = (char) 0;

			for (int i = startPos; i < source.Length; i++)
				switch (source[i])
				{
					// '*' and '+' leave the state unchanged, as does any character not listed.
					case '*':
					case '+':
						break;
					case '(':
						if (quoteChar == (char) 0)
							parenthesisNesting++;
						break;
					case ')':
						if (quoteChar == (char) 0)
							parenthesisNesting--;
						if (parenthesisNesting < 0)
							throw new ApplicationException("Too much closing brackets.");
						break;
					case '`':
						if (quoteChar == (char) 0)
							quoteChar = '`';
						else if (quoteChar == '`')
							quoteChar = (char) 0;
						break;
					case '"':
						if (quoteChar == (char) 0)
							quoteChar = '"';
						else if (quoteChar == '"')
							quoteChar = (char) 0;
						break;
					case ',':
						if (parenthesisNesting == 0 && quoteChar == (char) 0)
							return i;
						break;
				}

			return -1;
		}

		/// <summary>
		/// SHOW INDEX returns a row for each column of each index, and nameMap keeps only the first
		/// row seen for each Key_name, so each index appears once. Restrictions are the database
		/// (default MySql), the table (default user) and an index-name pattern. From mysqlVersion
		/// 50000 the pattern is also applied by a WHERE clause. The check in the loop compares
		/// names case-insensitively and treats a lone "%" as match-all. Errors are swallowed.
		/// </summary>
		private DataTable Indexes(DbConnection connection, string[] restrictions)
		{
			DataTable indexesTable = new DataTable("Indexes");
			indexesTable.Columns.Add("Database", typeof(string));
			indexesTable.Columns.Add("Index", typeof(string));
			indexesTable.Columns.Add("Table", typeof(string));
			indexesTable.Columns.Add("IsUnique", typeof(bool));
			indexesTable.Columns.Add("IsPrimary", typeof(bool));
			indexesTable.Columns.Add("Collation", typeof(string));
			indexesTable.Columns.Add("Cardinality", typeof(long));
			indexesTable.Columns.Add("SubPart", typeof(object));
			indexesTable.Columns.Add("Packed", typeof(object));
			indexesTable.Columns.Add("Nullable", typeof(bool));
			indexesTable.Columns.Add("Comment", typeof(string));
			object[] rowValues = new object[10];
			Hashtable nameMap = new Hashtable();

			try
			{
				string sql = mysqlVersion >= 50000 ? "SHOW INDEX FROM {1} FROM {0} WHERE Key_name LIKE {2}" : "SHOW INDEX FROM {1} FROM {0}";
				string keyName = null;
				if (restrictions != null && restrictions.Length > 2)
					keyName = restrictions[2];

				IDataReader reader = ReadDataRecords(connection, sql, restrictions, "MySql", "user", "'%'");

				try
				{
					while (reader.Read())
					{
						if (nameMap[reader["Key_name"]] == null
							&& (keyName == null
								|| string.Compare(reader["Key_name"].ToString(), keyName, true) == 0
								|| keyName == "%"))
						{
							nameMap.Add(reader["Key_name"], 1);
							DataRow newRow = indexesTable.Rows.Add(rowValues);

							newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
							newRow["Index"] = reader["Key_name"];
							newRow["Table"] = reader["Table"];
							// A non_unique value of 1 means duplicates are allowed, so IsUnique is
							// its negation. Convert.ToInt64 accepts whichever integer type the
							// reader returns.
							newRow["IsUnique"] = !(Convert.ToInt64(reader["non_unique"]) == 1);
							newRow["IsPrimary"] = (string) reader["key_name"] == "PRIMARY";
							newRow["Collation"] = reader["Collation"];
							newRow["Cardinality"] = reader["Cardinality"];
							newRow["SubPart"] = reader["Sub_part"];
							newRow["Packed"] = reader["Sub_part"];
							// The Null column is read only when mysqlVersion is above 32399;
							// otherwise Nullable stays null.
							if (mysqlVersion > 32399)
								newRow["Nullable"] = (string) reader["Null"] == "YES";
							newRow["Comment"] = reader["Comment"];
						}
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return indexesTable;
		}

		/// <summary>
		/// Emits one row per pair of a table column and an index containing it. A first pass over
		/// SHOW INDEX maps each Column_name to the list of Key_name values it appears in. A second
		/// pass over SHOW COLUMNS supplies the type details and writes a row for each listed index
		/// that matches the key restriction (null, "%" or a case-insensitively equal name).
		/// Position increases across all emitted rows rather than restarting per index. Errors are
		/// swallowed. ForeignKeys calls this method to match referenced columns to an index.
		/// </summary>
		private DataTable IndexColumns(DbConnection connection, string[] restrictions)
		{
			DataTable indexColumnsTable = new DataTable("IndexColumns");
			indexColumnsTable.Columns.Add("Database", typeof(string));
			indexColumnsTable.Columns.Add("Table", typeof(string));
			indexColumnsTable.Columns.Add("Name", typeof(string));
			indexColumnsTable.Columns.Add("Index", typeof(string));
			indexColumnsTable.Columns.Add("Position", typeof(long));
			indexColumnsTable.Columns.Add("DataType", typeof(string));
			indexColumnsTable.Columns.Add("Length", typeof(long));
			indexColumnsTable.Columns.Add("Precision", typeof(long));
			indexColumnsTable.Columns.Add("Scale", typeof(long));
			indexColumnsTable.Columns.Add("DefaultValue", typeof(string));
			indexColumnsTable.Columns.Add("Nullable", typeof(bool));
			indexColumnsTable.Columns.Add("IsUnique", typeof(bool));
			indexColumnsTable.Columns.Add("IsPrimary", typeof(bool));
			indexColumnsTable.Columns.Add("IsUnsigned", typeof(bool));
			object[] rowValues = new object[11];
			int position = 0;
			int precision, scale, length;
			bool isUnsigned, isUnique, isNullable;
			string datatype;
			Hashtable columnMap = new Hashtable();

			try
			{
				string sql = mysqlVersion >= 50000 ? "SHOW INDEX FROM {1} FROM {0} WHERE Key_name LIKE {2}" : "SHOW INDEX FROM {1} FROM {0}";

				IDataReader reader = ReadDataRecords(connection, sql, restrictions, "MySql", "user", "'%'");

				try
				{
					while (reader.Read())
					{
						// A column belonging to two indexes, for example PRIMARY and a unique
						// index, collects both names in its list and later yields two rows.
						if (columnMap[reader["Column_name"]] == null)
						{
							ArrayList indexes = new ArrayList();
							indexes.Add(reader["Key_name"]);
							columnMap.Add(reader["Column_name"], indexes);
						}
						else
							((ArrayList) columnMap[reader["Column_name"]]).Add(reader["Key_name"]);
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}

				string keyName = null;
				
				if (restrictions != null && restrictions.Length > 2)
					keyName = restrictions[2];

				// SHOW COLUMNS uses {0}, {1} and {3} and skips {2}. Four defaults are passed so
				// that restriction 3, the column pattern, lands in slot 3 while restriction 2
				// keeps its own unused slot.
				IDataReader columnReader = ReadDataRecords(connection, "SHOW COLUMNS FROM {1} FROM {0} LIKE {3}", restrictions, "MySql", "user", "'%'", "'%'");

				try
				{
					while (columnReader.Read())
					{
						if (columnMap[columnReader["Field"]] != null)
						{
							ArrayList indexes = (ArrayList) columnMap[columnReader["Field"]];

							foreach (string key in indexes)
								if (keyName == null || string.Compare(key, keyName, true) == 0 || keyName == "%")
								{
									DataRow newRow = indexColumnsTable.Rows.Add(rowValues);

									ParseColumnRow((string) columnReader["Type"], out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);

									newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
									newRow["Table"] = restrictions == null || restrictions.Length < 2 ? "user" : restrictions[1];
									newRow["Name"] = columnReader["Field"];
									newRow["Index"] = key;
									newRow["Position"] = position++;
									newRow["DataType"] = datatype;
									newRow["Length"] = length;
									newRow["Precision"] = precision;
									newRow["Scale"] = scale;
									newRow["DefaultValue"] = columnReader["Default"];
									newRow["Nullable"] = (string) columnReader["Null"] == "YES";
									newRow["IsUnique"] = (string) columnReader["Key"] == "PRI" || (string) columnReader["Key"] == "UNI";
									newRow["IsPrimary"] = (string) columnReader["Key"] == "PRI";
									newRow["IsUnsigned"] = isUnsigned;
								}
						}
					}
				}
				finally
				{
					if (columnReader != null)
						columnReader.Dispose();
				}
			}
			catch
			{
			}

			return indexColumnsTable;
		}

		/// <summary>
		/// Emits one row per column of every key whose Non_unique is not 1, primary keys included,
		/// so a two-column unique key yields two rows. Restrictions are the database, the table and
		/// a column-name LIKE pattern. Errors are swallowed.
		/// </summary>
		private DataTable UniqueKeys(DbConnection connection, string[] restrictions)
		{
			DataTable uniqueKeysTable = new DataTable("UniqueKeys");
			uniqueKeysTable.Columns.Add("Database", typeof(string));
			uniqueKeysTable.Columns.Add("Table", typeof(string));
			uniqueKeysTable.Columns.Add("Name", typeof(string));
			object[] rowValues = new object[3];

			try
			{
				IDataReader reader = ReadDataRecords(connection, "SHOW KEYS FROM {1} FROM {0} WHERE Column_name LIKE {2}", restrictions, "MySql", "user", "'%'");

				try
				{
					while (reader.Read())
					{
						if (Convert.ToInt64(reader["Non_unique"]) != 1)
						{
							DataRow newRow = uniqueKeysTable.Rows.Add(rowValues);

							newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
							newRow["Name"] = reader["Column_name"];
							newRow["Table"] = reader["Table"];
						}
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return uniqueKeysTable;
		}

		private DataTable PrimaryKeys(DbConnection connection, string[] restrictions)
		{
			DataTable primaryKeysTable = new DataTable("PrimaryKeys");
			primaryKeysTable.Columns.Add("Database", typeof(string));
			primaryKeysTable.Columns.Add("Table", typeof(string));
			primaryKeysTable.Columns.Add("Name", typeof(string));
			object[] rowValues = new object[3];
			// Below 41000, the WHERE clause follows "-- ", so the server reads it as a comment.
			// The column pattern is still formatted in but has no effect.
			string localSql = mysqlVersion >= 41000 ? "SHOW KEYS FROM {1} FROM {0} WHERE Column_name LIKE {2}" : "SHOW KEYS FROM {1} FROM {0} -- WHERE Column_name LIKE {2}";	// Not present in the server, let's cheat

			try
			{
				IDataReader reader = ReadDataRecords(connection, localSql, restrictions, "MySql", "user", "'%'");

				try
				{
					while (reader.Read())
					{
						// Any key whose name contains PRIMARY is taken as the primary key, and
						// each of its columns becomes one row.
						if (((string) reader["Key_name"]).IndexOf("PRIMARY") != -1)
						{
							DataRow newRow = primaryKeysTable.Rows.Add(rowValues);

							newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
							newRow["Name"] = reader["Column_name"];
							newRow["Table"] = reader["Table"];
						}
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return primaryKeysTable;
		}

		/// <summary>
		/// Recovers foreign keys by lexing the CREATE TABLE text of one table. Restriction 0 is the
		/// database and restriction 1 the table; a null database falls back to connection.Database,
		/// and null restrictions default to MySql and user. With includeColumns false there is one
		/// row per constraint carrying ReferencedKey. With includeColumns true there is one row per
		/// referencing column, carrying Column_name and a Position counted from 0. There is no
		/// catch here.
		/// </summary>
		private DataTable ForeignKeys(DbConnection connection, string[] restrictions, bool includeColumns)
		{
			DataTable foreignKeysTable = new DataTable("ForeignKeys");
			foreignKeysTable.Columns.Add("Database", typeof(string));
			foreignKeysTable.Columns.Add("Table", typeof(string));
			foreignKeysTable.Columns.Add("Name", typeof(string));
			foreignKeysTable.Columns.Add("ReferencedDatabase", typeof(string));
			foreignKeysTable.Columns.Add("ReferencedTable", typeof(string));

			if (includeColumns)
			{
				foreignKeysTable.Columns.Add("Column_name", typeof(string));
				foreignKeysTable.Columns.Add("Position", typeof(long));
			}
			else
				foreignKeysTable.Columns.Add("ReferencedKey", typeof(string));

			string createTable = "";

			if (restrictions == null)
				restrictions = new string[] { "MySql", "user" };

			// Both identifiers pass through TypeMapper.QuoteIdentifier. The command needs the
			// connection cast to MySqlConnection, so any other connection type fails at the cast.
			IDbCommand command = new MySqlCommand(string.Format("SHOW CREATE TABLE {0}.{1}", TypeMapper.QuoteIdentifier(restrictions[0] == null ? connection.Database : restrictions[0]), TypeMapper.QuoteIdentifier(restrictions[1])), (MySqlConnection) connection);
			IDataReader creationSQLReader = command.ExecuteReader();
			
			try
			{
				// Column 1 of SHOW CREATE TABLE holds the statement text. With no row, createTable
				// stays empty and no constraint is found.
				if (creationSQLReader.Read())
					createTable = creationSQLReader.GetString(1);
			}
			finally
			{
				if (creationSQLReader != null)
					((IDisposable)creationSQLReader).Dispose();
			}

			// Each pass cuts createTable down so it starts at the current " CONSTRAINT ", then
			// lexes from there using MySqlKeywords as statements and reserved words.
			int startConstraint = createTable.IndexOf(" CONSTRAINT ", 0);

			while (startConstraint != -1)
			{
				createTable = createTable.Substring(startConstraint, createTable.Length - startConstraint);
				
				Lexer lexer = new Lexer(createTable, MySqlKeywords.statements, MySqlKeywords.reservedWords, LexerBehavior.Basic | LexerBehavior.QuestionMark);
				Token t;

				object[] rowValues = new object[5];
				DataRow newRow = null;

				// Get the constraint name, after the CONSTRAINT that starts the text
				lexer.GetNextToken();
				// The first call above consumed the CONSTRAINT token itself, so this token is the
				// constraint name.
				t = lexer.GetNextToken();

				int currentToken = 0, previousToken = 0;
				// name stays true until the constraint name has created its row, and becomes true
				// again after an INDEX statement token. The defining flags track whether words are
				// inside the referencing column list, inside the referenced column list, or after
				// it.
				bool name = true, definingReferenceColumns = false, definingReferencingColumns = false, definingOptions = false;
				ArrayList referencedColumns = new System.Collections.ArrayList();

				while (t.Type != TokenType.EOF)
				{
					if (t.Type == TokenType.Word)
					{
						string val = t.Value.ToString();
						if (name)
						{
							val = TypeMapper.Unquote(val);
							newRow = foreignKeysTable.Rows.Add(rowValues);
							newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
							newRow["Table"] = restrictions == null || restrictions.Length < 2 ? "user" : restrictions[1];
							newRow["Name"] = val;

							if (includeColumns)
								newRow["Position"] = 0;

							name = false;
						}

						// With includeColumns, each word read while the last two statement tokens
						// were FOREIGN and KEY is a referencing column. The first one fills the
						// constraint's row. Each later one copies that row, raises Position by one
						// and becomes the current row, so (a, b) yields Positions 0 and 1.
						if (includeColumns && newRow != null && previousToken == (int) MySqlToken.FOREIGN && currentToken == (int) MySqlToken.KEY)
						{
							if (definingReferencingColumns)
							{
								DataRow anotherRow = foreignKeysTable.NewRow();

								for (int i = 0; i < anotherRow.ItemArray.Length; i++)
									anotherRow[i] = newRow[i];

								anotherRow["Position"] = (long) anotherRow["Position"] + 1;
								foreignKeysTable.Rows.Add(anotherRow);
								newRow = anotherRow;
							}

							newRow["Column_name"] = val;
							definingReferencingColumns = true;
						}

						// After REFERENCES, the first word is the referenced table, and later
						// words inside the parentheses are collected as referenced columns.
						if (newRow != null && currentToken == (int) MySqlToken.REFERENCES)
						{
							if (definingReferenceColumns || definingOptions)
							{
								definingOptions = true;
						
								referencedColumns.Add(val);
							}
							else
							{
								newRow["ReferencedTable"] = val;

								// For a multi-column key, the earlier rows of this constraint were
								// added before REFERENCES was seen. The table name is therefore
								// copied backwards until a row that already holds a non-empty
								// ReferencedTable, which belongs to the previous constraint.
								if (includeColumns && (long) newRow["Position"] > 0)
									for (int i = foreignKeysTable.Rows.Count - 2; i >= 0; i--)
									{
										if (!foreignKeysTable.Rows[i].IsNull("ReferencedTable") && ((string) foreignKeysTable.Rows[i]["ReferencedTable"]) != string.Empty)
											break;

										foreignKeysTable.Rows[i]["ReferencedTable"] = newRow["ReferencedTable"];
									}

								Token next = lexer.PeekNextToken();
								// A following DOT means the word just read was the database. The
								// next two tokens are the dot and the real table name.
								if (next.Id == (int) MySqlToken.DOT)
								{
									next = lexer.GetNextToken();
									next = lexer.GetNextToken();
									newRow["ReferencedDatabase"] = newRow["ReferencedTable"];
									newRow["ReferencedTable"] = next.Value.ToString();
								}
							}
						}
					}
					else if (t.Type == TokenType.Statement)
					{
						// A second CONSTRAINT ends this pass, and the outer loop picks it up from
						// the remaining text.
						if (t.Id == (int) MySqlToken.CONSTRAINT)
							break;

						previousToken = currentToken;
						currentToken = t.Id;
						name = currentToken == (int) MySqlToken.INDEX;
					}
					else if (t.Type == TokenType.UserDefined)
					{
						// Set only by an opening parenthesis and cleared by any other symbol
						// token.
						definingReferenceColumns = t.Value.ToString() == "(";

						if (definingReferencingColumns && t.Value.ToString() == ")")
							definingReferencingColumns = false;

						// A closing parenthesis after the referenced columns ends the constraint.
						// With includeColumns, nothing more is needed. Otherwise ReferencedKey is
						// chosen by counting, per index of the referenced table, how many
						// referenced columns it contains. The first index met whose count equals
						// the number of referenced columns wins, else PRIMARY is used. For columns
						// (a, b) and an index ix covering both, ix gets a count of 2 and is
						// chosen.
						if (definingOptions && t.Value.ToString() == ")")
						{
							if (includeColumns)
								break;

							string primary = "PRIMARY", index;
							string[] restriction = new string[] { restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0], (string) newRow["ReferencedTable"] };
							DataTable indexes = IndexColumns(connection, restriction);
							ArrayList keys = new System.Collections.ArrayList(), columns = new System.Collections.ArrayList();

							if (indexes.Rows.Count > 0)
							{
								foreach (string column in referencedColumns)
									foreach (DataRow constraintColumn in indexes.Rows)
										if ((string) constraintColumn["Name"] == column)
										{
											index = (string) constraintColumn["Index"];
											int pos = -1;

											for (int i = 0; i < keys.Count; i++)
												if ((string) keys[i] == index)
												{
													pos = i;
													break;
												}

											if (pos == -1)
											{
												keys.Add(index);
												columns.Add(0);
												pos = keys.Count - 1;
											}

											columns[pos] = (int) columns[pos] + 1;
										}

								for (int i = 0; i < columns.Count; i++)
								{
									int count = (int) columns[i];

									if (count == referencedColumns.Count)
									{
										primary = (string) keys[i];
										break;
									}
								}
							}

							newRow["ReferencedKey"] = primary;

							break;
						}
					}

					t = lexer.GetNextToken();
				}

				// The search starts at position 1 because createTable now begins with the
				// constraint just handled, at position 0.
				startConstraint = createTable.IndexOf(" CONSTRAINT ", 1);
			}

			return foreignKeysTable;
		}

		/// <summary>
		/// Lists the columns of each foreign key with full type details. All table columns are read
		/// first through ParseForeignKeyColumnRow, then ForeignKeys is called with includeColumns
		/// true. For every key row (only the one named by restriction 2, when given), the matching
		/// column row is copied into a second table with the key's name and Position. Errors are
		/// swallowed and the rows built so far are returned.
		/// </summary>
		private DataTable ForeignKeyColumns(DbConnection connection, string[] restrictions)
		{
			DataTable foreignKeyColumnsTable = new DataTable("ForeignKeyColumns");
			foreignKeyColumnsTable.Columns.Add("Database", typeof(string));
			foreignKeyColumnsTable.Columns.Add("Table", typeof(string));
			foreignKeyColumnsTable.Columns.Add("ForeignKey", typeof(string));
			foreignKeyColumnsTable.Columns.Add("Name", typeof(string));
			foreignKeyColumnsTable.Columns.Add("Position", typeof(long));
			foreignKeyColumnsTable.Columns.Add("DataType", typeof(string));
			foreignKeyColumnsTable.Columns.Add("Length", typeof(long));
			foreignKeyColumnsTable.Columns.Add("Precision", typeof(long));
			foreignKeyColumnsTable.Columns.Add("Scale", typeof(long));
			foreignKeyColumnsTable.Columns.Add("DefaultValue", typeof(string));
			foreignKeyColumnsTable.Columns.Add("Nullable", typeof(bool));
			foreignKeyColumnsTable.Columns.Add("IsUnique", typeof(bool));
			foreignKeyColumnsTable.Columns.Add("IsUnsigned", typeof(bool));
			// Clone copies only the schema, giving an empty output table with the same columns.
			DataTable foreignKeyColumnsTable2 = foreignKeyColumnsTable.Clone();

			try
			{
				IDataReader reader = ReadDataRecords(connection, "SHOW COLUMNS FROM {1} FROM {0}", restrictions, "MySql", "user", "'%'");

				try
				{
					while (reader.Read())
						ParseForeignKeyColumnRow(foreignKeyColumnsTable, reader, restrictions);
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}

				DataTable foreignKeysTable = ForeignKeys(connection, restrictions, true);
				// Restriction 2 is compared exactly against the constraint name, with no pattern
				// matching.
				string fk = restrictions.Length < 3 ? null : restrictions[2];
				
				foreach (DataRow foreignKey in foreignKeysTable.Rows)
					if (fk == null || fk == (string) foreignKey["Name"])
						foreach (DataRow anotherRow in foreignKeyColumnsTable.Rows)
							if ((string) anotherRow["Name"] == (string) foreignKey["Column_name"])
							{
								DataRow newRow = foreignKeyColumnsTable2.NewRow();

								for (int i = 0; i < anotherRow.ItemArray.Length; i++)
									newRow[i] = anotherRow[i];

								newRow["ForeignKey"] = foreignKey["Name"];
								newRow["Position"] = foreignKey["Position"];
								foreignKeyColumnsTable2.Rows.Add(newRow);
							}
			}
			catch
			{
			}

			return foreignKeyColumnsTable2;
		}

		/// <summary>
		/// Adds one row for the reader's current SHOW COLUMNS record. position is a local starting
		/// at 0, so every row added here has Position 0; ForeignKeyColumns overwrites it with the
		/// key position when copying.
		/// </summary>
		private void ParseForeignKeyColumnRow(DataTable foreignKeyColumnsTable, IDataReader reader, string[] restrictions)
		{
			int position = 0;
			int precision, scale, length;
			bool isUnsigned, isUnique, isNullable;
			string datatype;

			DataRow newRow = foreignKeyColumnsTable.NewRow();

			ParseColumnRow((string) reader["Type"], out datatype, out precision, out scale, out length, out isUnsigned, out isUnique, out isNullable);

			newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
			newRow["Table"] = restrictions == null || restrictions.Length < 2 ? "user" : restrictions[1];
			newRow["Name"] = reader["Field"];
			newRow["Position"] = position++;
			newRow["DataType"] = datatype;
			newRow["Length"] = length;
			newRow["Precision"] = precision;
			newRow["Scale"] = scale;
			newRow["DefaultValue"] = reader["Default"];
			newRow["Nullable"] = (string) reader["Null"] == "YES";
			newRow["IsUnique"] = (string) reader["Key"] == "PRI" || (string) reader["Key"] == "UNI";
			newRow["IsUnsigned"] = isUnsigned;

			foreignKeyColumnsTable.Rows.Add(newRow);
		}

		/// <summary>
		/// Lists views from SHOW TABLE STATUS (database default MySql, name pattern default '%').
		/// It keeps rows whose second column is null or empty and takes column 0 as the name.
		/// Errors are swallowed.
		/// </summary>
		private DataTable Views(DbConnection connection, string[] restrictions)
		{
			DataTable viewsTable = new DataTable("Views");
			viewsTable.Columns.Add("Database", typeof(string));
			viewsTable.Columns.Add("Name", typeof(string));
			viewsTable.Columns.Add("Created", typeof(DateTime));
			object[] rowValues = new object[2];

			try
			{
				IDataReader reader = ReadDataRecords(connection, "SHOW TABLE STATUS FROM {0} LIKE {1}", restrictions, "MySql", "'%'");

				try
				{
					while (reader.Read())
					{
						// Only rows whose second column (the engine) is empty are taken as views; the
						// server gives a view's engine as NULL.
						if (reader.IsDBNull(1) || reader.GetString(1).Length == 0)
						{
							DataRow newRow = viewsTable.Rows.Add(rowValues);

							newRow["Database"] = restrictions == null || restrictions.Length < 1 ? "MySql" : restrictions[0];
							newRow["Name"] = reader.GetString(0);
							newRow["Created"] = reader["Create_time"];
						}
					}
				}
				finally
				{
					if (reader != null)
						reader.Dispose();
				}
			}
			catch
			{
			}

			return viewsTable;
		}

		/// <summary>
		/// Takes a single name LIKE pattern, defaulting to '%', and reads from mysql.func through
		/// PopulateDataTable.
		/// </summary>
		private DataTable UDFs(DbConnection connection, string[] restrictions)
		{
			return PopulateDataTable(connection, "UDFs", "SELECT `name` as `Name`, `ret` as `Ret`, `dl` as `Dl`, `type` as `Type` FROM mysql.func WHERE Name LIKE {0}", restrictions, "'%'");
		}

		/// <summary>
		/// Reads FUNCTION rows from mysql.proc, then copies them into a clone whose Body column is
		/// typed string. The byte body is decoded as UTF-8 when the connection's Unicode flag is
		/// set, and with the system default encoding otherwise. The column type can be changed only
		/// because the clone has no rows yet.
		/// </summary>
		private DataTable Functions(DbConnection connection, string[] restrictions)
		{
			DataTable origTable = PopulateDataTable(connection, "Functions", "SELECT `db` as `Database`, name as `Name`,`created` as `Created`, `modified` as `Modified`, `language` as `Language`,`sql_data_access` as `SqlDataAccess`, `is_deterministic` as `IsDeterministic`,`security_type` as `SecurityType`, `body` as `Body`, `definer` as `Definer`,`sql_mode` as `SqlMode`, `comment` as `Comment` FROM `mysql`.`proc` WHERE `db` like {0} and `name` like {1} AND `type` = 'FUNCTION'", restrictions, "'%'", "'%'");
			DataTable targetTable = origTable.Clone();

			targetTable.Rows.Clear();
			targetTable.Columns["Body"].DataType = typeof(string);

			int bodyOrdinal = targetTable.Columns.IndexOf("Body");
			foreach (DataRow row in origTable.Rows)
			{
				object[] items = row.ItemArray;

				if (items[bodyOrdinal] != null)
				{
					byte[] oldValue = (byte[]) items[bodyOrdinal];

					items[bodyOrdinal] = ((MySqlConnection) connection).Unicode ? System.Text.Encoding.UTF8.GetString(oldValue, 0, oldValue.Length) : System.Text.Encoding.Default.GetString(oldValue, 0, oldValue.Length);
				}
				targetTable.Rows.Add(items);
			}

			return targetTable;
		}

		/// <summary>
		/// Works like Functions, for PROCEDURE rows of mysql.proc.
		/// </summary>
		private DataTable Procedures(DbConnection connection, string[] restrictions)
		{
			DataTable origTable = PopulateDataTable(connection, "Procedures", "SELECT `db` as `Database`, name as `Name`,`created` as `Created`, `modified` as `Modified`, `language` as `Language`,`sql_data_access` as `SqlDataAccess`, `is_deterministic` as `IsDeterministic`,`security_type` as `SecurityType`, `body` as `Body`, `definer` as `Definer`,`sql_mode` as `SqlMode`, `comment` as `Comment` FROM `mysql`.`proc` WHERE `db` like {0} and `name` like {1} AND `type` = 'PROCEDURE'", restrictions, "'%'", "'%'");
			DataTable targetTable = origTable.Clone();

			targetTable.Rows.Clear();
			targetTable.Columns["Body"].DataType = typeof(string);

			int bodyOrdinal = targetTable.Columns.IndexOf("Body");
			foreach (DataRow row in origTable.Rows)
			{
				object[] items = row.ItemArray;

				if (items[bodyOrdinal] != null)
				{
					byte[] oldValue = (byte[]) items[bodyOrdinal];

					items[bodyOrdinal] = ((MySqlConnection) connection).Unicode ? System.Text.Encoding.UTF8.GetString(oldValue, 0, oldValue.Length) : System.Text.Encoding.Default.GetString(oldValue, 0, oldValue.Length);
				}
				targetTable.Rows.Add(items);
			}

			return targetTable;
		}

		private DataTable Triggers(DbConnection connection, string[] restrictions)
		{
			// Reads information_schema.TRIGGERS with database and name LIKE patterns, both
			// defaulting to '%'.
			return PopulateDataTable(connection, "Triggers", "select\r\n  `TRIGGER_SCHEMA` as `Database`,\r\n  `TRIGGER_NAME` as `Name`,\r\n  `EVENT_OBJECT_SCHEMA` as `TableDatabase`,\r\n  `EVENT_OBJECT_TABLE` as `Table`,\r\n  `EVENT_MANIPULATION` as `Event`,\r\n  `ACTION_TIMING` as `Timing`,\r\n  `ACTION_STATEMENT` as `Body`,\r\n  `SQL_MODE` as `SqlMode`\r\nfrom information_schema.`TRIGGERS`\r\nwhere `TRIGGER_SCHEMA` like {0} and `TRIGGER_NAME` like {1}", restrictions, "'%'", "'%'");
		}

		/// <summary>
		/// Restriction 0 names the account for SHOW GRANTS and defaults to 'root'. Each returned
		/// grant statement becomes one row. There is no catch.
		/// </summary>
		private DataTable UserPrivileges(DbConnection connection, string[] restrictions)
		{
			DataTable privilegesTable = new DataTable("UserPrivileges");
			privilegesTable.Columns.Add("User", typeof(string));
			privilegesTable.Columns.Add("Granted", typeof(string));
			object[] rowValues = new object[2];

			IDataReader reader = ReadDataRecords(connection, "SHOW GRANTS FOR {0}", restrictions, "'root'");

			try
			{
				while (reader.Read())
				{
					DataRow newRow = privilegesTable.Rows.Add(rowValues);

					newRow["User"] = restrictions == null || restrictions.Length < 1 ? "root" : restrictions[0];
					newRow["Granted"] = reader[0];
				}
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return privilegesTable;
		}

		/// <summary>
		/// Static description of the restriction slots for each collection: the slot name, its
		/// default text and its zero-based RestrictionNumber, which is the index in the
		/// restrictions array that callers fill.
		/// </summary>
		private DataTable Restrictions()
		{
			DataTable restrictionsTable = new DataTable("Restrictions");
			restrictionsTable.Columns.Add("CollectionName", typeof(string));
			restrictionsTable.Columns.Add("RestrictionName", typeof(string));
			restrictionsTable.Columns.Add("RestrictionDefault", typeof(string));
			restrictionsTable.Columns.Add("RestrictionNumber", typeof(int));

			restrictionsTable.Rows.Add(new object[] { "Databases", "NamePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Users", "UserName", "'root'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Tables", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "Tables", "NamePattern", "'%'", 1 });
			restrictionsTable.Rows.Add(new object[] { "Columns", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "Columns", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "Columns", "NamePattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "Indexes", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "Indexes", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "Indexes", "KeyPattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "UDFs", "NamePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Functions", "DatabasePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Functions", "NamePattern", "'%'", 1 });
			restrictionsTable.Rows.Add(new object[] { "Procedures", "DatabasePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Procedures", "NamePattern", "'%'", 1 });
			restrictionsTable.Rows.Add(new object[] { "Views", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "Views", "NamePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "PrimaryKeys", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "PrimaryKeys", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "PrimaryKeys", "NamePattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "UniqueKeys", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "UniqueKeys", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "UniqueKeys", "NamePattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "UserPrivileges", "NamePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Arguments", "DatabasePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Arguments", "RoutinePattern", "'%'", 1 });
			restrictionsTable.Rows.Add(new object[] { "IndexColumns", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "IndexColumns", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "IndexColumns", "KeyPattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "IndexColumns", "ColumnPattern", "'%'", 3 });
			restrictionsTable.Rows.Add(new object[] { "ForeignKeys", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "ForeignKeys", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "ForeignKeyColumns", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "ForeignKeyColumns", "TableName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "ViewColumns", "DatabaseName", "MySql", 0 });
			restrictionsTable.Rows.Add(new object[] { "ViewColumns", "ViewName", "user", 1 });
			restrictionsTable.Rows.Add(new object[] { "ViewColumns", "NamePattern", "'%'", 2 });
			restrictionsTable.Rows.Add(new object[] { "Triggers", "DatabasePattern", "'%'", 0 });
			restrictionsTable.Rows.Add(new object[] { "Triggers", "NamePattern", "'%'", 1 });

			return restrictionsTable;
		}

		/// <summary>
		/// Formats query with one value per placeholder and fills a DataTable named tableName
		/// through MySqlDataAdapter. The params array holds the defaults, and a caller value
		/// replaces its default only when non-null. Slots whose default is "MySql" or "user" are
		/// identifier slots and take the QuoteIdentifier form from SanitizeRestrictions as is.
		/// Other slots are unquoted, escaped and wrapped in single quotes. Caller values beyond the
		/// number of defaults are ignored.
		/// </summary>
		private static DataTable PopulateDataTable(DbConnection connection, string tableName, string query, string[] origRestrictions, params string[] restrictions)
		{
			// values is the same array as restrictions, so replacements overwrite the defaults in
			// place; each slot's default is compared before that slot is overwritten.
			object[] values = restrictions;

			if (origRestrictions != null)
			{
				origRestrictions = SanitizeRestrictions(origRestrictions);

				for (int i = 0; i < origRestrictions.Length && i < values.Length; i++)
				{
					string aValue = origRestrictions[i];

					if (aValue == null)
						values[i] = restrictions[i];
					else
					{
						if (restrictions[i] != "MySql" && restrictions[i] != "user")
						{
							aValue = TypeMapper.Unquote(aValue);
							TypeMapper.EscapeString(ref aValue);
								
							values[i] = "'" + aValue + "'";
						}
						else
							values[i] = aValue;
					}
				}
			}

			MySqlDataAdapter dataAdapter = new MySqlDataAdapter(string.Format(query, values), (MySqlConnection) connection);
			DataTable dataTable = new DataTable(tableName);

			dataAdapter.Fill(dataTable);

			return dataTable;
		}

		/// <summary>
		/// Does the same substitution as PopulateDataTable, but runs the text through a command
		/// created on the connection and returns the open reader. Identifier slots are passed once
		/// more through QuoteIdentifier, and null caller values keep their defaults. The caller
		/// owns the reader and must dispose it.
		/// </summary>
		private static IDataReader ReadDataRecords(DbConnection connection, string sql, string[] origRestrictions, params string[] restrictions)
		{
			object[] values = restrictions;

			if (origRestrictions != null)
			{
				origRestrictions = SanitizeRestrictions(origRestrictions);

				for (int i = 0; i < origRestrictions.Length && i < values.Length; i++)
				{
					string aValue = origRestrictions[i];

					if (aValue != null)
					{
						if (restrictions[i] != "MySql" && restrictions[i] != "user")
						{
							aValue = TypeMapper.Unquote(aValue);
							TypeMapper.EscapeString(ref aValue);
								
							values[i] = "'" + aValue + "'";
						}
						else
							values[i] = TypeMapper.QuoteIdentifier(aValue);
					}
				}
			}

			DbCommand command = connection.CreateCommand();

			command.CommandText = string.Format(sql, values);

			return command.ExecuteReader();
		}

		#endregion

		#region Utility functions

		/// <summary>
		/// Gets a DataType name from a MySQL column definition
		/// </summary>
		/// <param name="definition">A MySQL column type</param>
		/// <param name="precision">If it has a precision specifier, this parameter is who receives its value</param>
		/// <param name="scale">If it has a scale, this parameter is who receives its value</param>
		/// <param name="length">If it has a character length specifier, this parameter is who receives its value</param>
		/// <param name="isUnsigned">Tells if it is an unsigned data type</param>
		private static void ParseColumnRow(string definition, out string datatype, out int precision, out int scale, out int length, out bool isUnsigned, out bool isUnique, out bool isNullable)
		{
			datatype = string.Empty;
			precision = scale = length = 0;
			isUnsigned = isUnique = isNullable = false;

			bool firstParentheses = false;
			// Null or empty input returns with the defaults set above: an empty name, zero sizes
			// and false flags.
			if (definition == null || definition.Length == 0)
				return;
			Lexer lexer = new Lexer(definition, CommonKeywords.dataTypes, CommonKeywords.keywords, LexerBehavior.Basic | LexerBehavior.QuestionMark);

			lexer.DecimalSeparator = null;	// Disables decimal point parsing as 0x2E

			Token t = lexer.GetNextToken();

			while (t.Type != TokenType.EOF)
			{
				// Words are appended to the type name until the first parenthesis or the unsigned
				// flag. So "double precision" keeps a two-word name, while "int(11) unsigned"
				// gives just int.
				if (!firstParentheses && !isUnsigned && !isUnique && !isNullable)
				{
					if (datatype != string.Empty)
						datatype += " ";
					datatype += Utils.ToLowerInvariant(t.ToString());
				}

				t = lexer.GetNextToken();

				// Only the first parenthesis is parsed. Numeric types read a precision and an
				// optional scale; enum and set skip their value lists; every other type reads a
				// length. For "decimal(10,2)", precision is 10, the comma is not a closing
				// parenthesis, and the token after it gives a scale of 2.
				if (t.Id == (int) MySqlToken.OPEN_PARENTHESIS && !firstParentheses)
				{
					firstParentheses = true;

					if (IsNumericDataType(datatype))
					{
						precision = Convert.ToInt32(lexer.GetNextToken().Value);
						t = lexer.GetNextToken();

						if (t.Id != (int) MySqlToken.CLOSE_PARENTHESIS)
						{
							scale = Convert.ToInt32(lexer.GetNextToken().Value);
							t = lexer.GetNextToken();
						}
					}
					else if ((datatype != "enum") && (datatype != "set"))
					{
						length = Convert.ToInt32(lexer.GetNextToken().Value);
						t = lexer.GetNextToken();
					}
				}

				// The token value must equal "UNSIGNED" exactly, case included, to set isUnsigned.
				if (t.Type == TokenType.Word)
				{
					if (t.Value.ToString() == "UNSIGNED")
						isUnsigned = true;
					else if (t.Value.ToString() == "ZEROFILL")
						isUnique = true;
					else if (t.Value.ToString() == "BINARY")
						isNullable = true;
				}
			}
		}

		/// <summary>
		/// The types listed here carry a precision and scale in parentheses. The names must be
		/// lower case, as ParseColumnRow produces them.
		/// </summary>
		private static bool IsNumericDataType(string datatype)
		{
			switch (datatype)
			{
				case "tinyint":
				case "smallint":
				case "int":
				case "year":
				case "bigint":
				case "double":
				case "float":
				case "decimal":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns a new array of the same length, with each non-null entry passed through
		/// TypeMapper.QuoteIdentifier and nulls kept; the caller's array is left untouched.
		/// </summary>
		private static string[] SanitizeRestrictions(string[] origRestrictions)
		{
			string[] restrictions = new string[origRestrictions.Length];

			for (int i = 0; i < restrictions.Length; i++)
				restrictions[i] = origRestrictions[i] == null ? null : TypeMapper.QuoteIdentifier(origRestrictions[i]);

			return restrictions;
		}

		#endregion

		/// <summary>
		/// The integer from TypeMapper.ParseServerVersion, fixed at construction and compared
		/// against thresholds such as 40100 and 50000 to pick statements and gate collections.
		/// </summary>
		private readonly int mysqlVersion;
	}
}
