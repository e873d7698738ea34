/*
 * Answers schema requests for a MySQL connection by choosing a loader from the collection name.
 * The collection list and reserved words are built in memory. Every other collection gives
 * GetMetaData a SQL template plus one default per restriction slot. GetMetaData lays the caller's
 * restrictions over those defaults, quotes them, formats the SQL and fills a DataTable through a
 * MySqlDataAdapter. Functions and procedures are served only when the normalized server version
 * compares at or above "05.00".
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using JallaRel.Common;

namespace JallaRel.MySql
{
	public class MySqlMetaDataFactory : DbMetaDataFactory
	{
		public override DataTable GetSchema(JallaRel.Common.DbConnection connection, 
			JallaRel.Common.DbConnectionInternal internalConnection, 
			string collectionName, string[] restrictions)
		{
			// An empty name gives the same result as asking for "MetaDataCollections".
			if (Utils.IsEmpty(collectionName))
			{
				return GetMetaDataCollections(connection, restrictions);
			}
			// Lower-casing lets "Tables", "TABLES" and "tables" reach the same case; the UDFs
			// collection is therefore matched as "udfs".
			string lowerCollectionName = collectionName.ToLower();
			switch (lowerCollectionName)
			{
				case "metadatacollections" : return GetMetaDataCollections(connection, restrictions);
				case "reservedwords" : return GetReservedWords(connection, restrictions);
				case "users" : return GetUsers(connection, restrictions);
				case "tables" : return GetTables(connection, restrictions);
				case "columns" : return GetColumns(connection, restrictions);
				case "indexes" : return GetIndexes(connection, restrictions);
				case "udfs" : return GetUserDefinedFunctions(connection, restrictions);
				case "functions": 
					// The version is compared as a string, so this relies on its parts sharing the
					// "05.00" layout: "04.01" sorts below and throws, while "05.00" or "05.01"
					// passes.
					if (string.Compare(internalConnection.ServerVersionNormalized,"05.00") >= 0)
					{
						return WorkGetFunctions(connection, restrictions);
					}
					else
					{
						throw new ArgumentException(CLStrings.GetString("RequestedCollectionNotDefined", collectionName));  
					}
				case "procedures": 
					if (string.Compare(internalConnection.ServerVersionNormalized,"05.00") >= 0)
					{
						return WorkGetProcedures(connection, restrictions);
					}
					else
					{
						throw new ArgumentException(CLStrings.GetString("RequestedCollectionNotDefined", collectionName));  
					}
			}
			throw new ArgumentException(CLStrings.GetString("RequestedCollectionNotDefined", collectionName));
		}

		/// <summary>
		/// GetManifestResourceStream returns null when the assembly holds no resource of that name,
		/// and the caller then owns the returned stream.
		/// </summary>
		private static Stream GetMetaDataXmlStream()
		{
			Stream s = Assembly.GetExecutingAssembly().
				GetManifestResourceStream("JallaRel.MySql.MetaData.xml");
			return s;
		}

		/// <summary>
		/// Each NumberOfRestrictions value equals the number of defaults that the matching loader
		/// passes to GetMetaData. Users and UDFs take 1, Columns takes 3, and the others take 2.
		/// </summary>
		private DataTable GetMetaDataCollections(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			DataTable metaDataCollectionsTable = new DataTable("MetaDataCollections");
			metaDataCollectionsTable.Columns.Add("CollectionName", typeof(string));
			metaDataCollectionsTable.Columns.Add("NumberOfRestrictions", typeof(int));
			metaDataCollectionsTable.Columns.Add("NumberOfIdentifierParts", typeof(int));

			metaDataCollectionsTable.Rows.Add(new object[] {"MetaDataCollections", 0, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"ReservedWords", 0, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Users", 1, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Tables", 2, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Columns", 3, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Indexes", 2, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"UDFs", 1, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Functions", 2, 0});
			metaDataCollectionsTable.Rows.Add(new object[] {"Procedures", 2, 0});

			return metaDataCollectionsTable;
		}

		private DataTable GetReservedWords(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			DataTable reservedWordsTable = new DataTable("ReservedWords");
			reservedWordsTable.Columns.Add("Name", typeof(string));

			foreach (string reservedWord in MySqlSQLNet.ReservedKeyWords.Keys)
				reservedWordsTable.Rows.Add(new object[] { reservedWord });

			return reservedWordsTable;
		}

		private DataTable GetUsers(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			// Without a restriction the default "User" yields WHERE User=User, which compares the
			// column with itself rather than filtering by a name.
			return GetMetaData(connection, "Users",
				"SELECT User AS Name, Null AS ID, Null AS CreateDate " +
				"FROM mysql.User " +
				"WHERE User={0} ORDER BY 1",
				restrictions,
				"User");
		}
		
		private DataTable GetTables(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			// The default "MySql" is inserted unquoted. A caller's value for this slot is quoted
			// as an identifier, and one for the LIKE slot is quoted as a string.
			return GetMetaData(connection, "Tables",
				"SHOW TABLES FROM {0} LIKE {1}",
				restrictions,
				"MySql", "'%'");
		}

		private DataTable GetColumns(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			// The default arguments run {0}=database, {1}=table, {2}=pattern. Restrictions
			// {"shop","orders",null} therefore give SHOW COLUMNS FROM `orders` FROM `shop` LIKE
			// '%'.
			return GetMetaData(connection, "Columns",
				"SHOW COLUMNS FROM {1} FROM {0} LIKE {2}",
				restrictions,
				"MySql", "user", "'%'");
		}

		private DataTable GetIndexes(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			return GetMetaData(connection, "Indexes",
				"SHOW INDEX FROM {1} FROM {0}",
				restrictions,
				"MySql", "user");
		}

		private DataTable GetUserDefinedFunctions(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			// With no restriction this reads WHERE Name = Name, so only rows whose Name is not
			// NULL come back.
			return GetMetaData(connection, "UDFs",
				"SELECT * FROM mysql.func WHERE Name = {0}",
				restrictions,
				"Name");
		}

		private DataTable WorkGetFunctions(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			return GetMetaData(connection, "Functions",
				"SELECT db, name, language, sql_data_access, is_deterministic, " +
				"security_type, param_list, returns, body, definer, created, modified, " +
				"sql_mode, comment " +
				"FROM mysql.proc " +
				"WHERE db = {0} and name = {1} AND type = 'FUNCTION'",
				restrictions,
				"db","name");
		}

		private DataTable WorkGetProcedures(JallaRel.Common.DbConnection connection, string[] restrictions)
		{
			return GetMetaData(connection, "Procedures",
				"SELECT db, name, language, sql_data_access, is_deterministic, " +
				"security_type, param_list, returns, body, definer, created, modified, " +
				"sql_mode, comment " +
				"FROM mysql.proc " +
				"WHERE db = {0} and name = {1} AND type = 'PROCEDURE'",
				restrictions,
				"db","name");
		}

		private DataTable GetMetaData(
			JallaRel.Common.DbConnection connection,
			string tableName, string baseQuery, 
			string[] restrictions, params string[] defaultRestrictions)
		{
			// Restrictions fill the defaults position by position, so restrictions[0] maps to {0}.
			// Passing more restrictions than the collection has defaults runs past
			// defaultRestrictions. A null entry keeps the default for its slot.
			object[] finalRestrictions = (string[])defaultRestrictions.Clone();
			if (restrictions!=null)
			{
				int i=0;
				foreach (string restriction in restrictions)
				{
					if (restriction == null)
						finalRestrictions[i] = defaultRestrictions[i];
					else if (defaultRestrictions[i] != "MySql" && defaultRestrictions[i] != "user")
						finalRestrictions[i] = QuoteValue(restriction);
					else
						finalRestrictions[i] = QuoteIdentifier(restriction);
				    i++; 
				}
			}

			// The cast means the connection must really be a MySqlConnection, or an
			// InvalidCastException is thrown before any query runs.
			MySqlDataAdapter adapter = new MySqlDataAdapter(
				string.Format(baseQuery, finalRestrictions), (MySqlConnection)connection);
			
			DataTable table = new DataTable(tableName);
			// The table's columns come from whatever the statement returns, so the shape differs
			// between collections.
			adapter.Fill(table);
			return table;
		}

		private static string QuoteValue(string value)
		{
			if (value == null)
				return "''";
			// Backslashes are doubled first and then single quotes, so O'Brien\x becomes
			// 'O''Brien\\x'.
			return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
		}

		private static string QuoteIdentifier(string name)
		{
			if (name == null)
				return string.Empty;
			// An embedded backtick is doubled, so a`b becomes `a``b`.
			return "`" + name.Replace("`", "``") + "`";
		}
	}
}
