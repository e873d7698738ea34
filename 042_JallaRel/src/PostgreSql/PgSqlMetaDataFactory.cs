/*
 * Serves schema metadata for a PostgreSQL connection as DataTables, on top of the shared
 * DbMetaDataFactory base, which receives an embedded XML resource stream. GetSchema lowercases the
 * requested collection name and sends it to one builder per collection. A few builders return
 * tables made entirely in memory. Most fill a table from a single system-catalog query, and
 * ExecuteQuery replaces that query's {n} placeholders with either a quoted caller restriction or a
 * per-position SQL default. ForeignKeyColumns, IndexColumns and Arguments instead walk a reader
 * and run follow-up queries to turn column numbers or type oids into names.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Reflection;
using JallaRel.Common;
using System.IO;
using System.Text;

namespace JallaRel.PostgreSql
{
    #region PgSqlMetaDataFactory

    /// <summary>
    /// The builders keep no state of their own; every query runs on the connection handed to
    /// GetSchema. Several builders cast that connection, or its commands, to PgSqlConnection,
    /// PgSqlCommand or PgSqlDataReader, so it must be this provider's connection. As with any
    /// ADO.NET command execution, it must already be open.
    /// </summary>
    class PgSqlMetaDataFactory : JallaRel.Common.DbMetaDataFactory
    {
        #region Constructors
        /// <summary>
        /// name and profile go straight to the base constructor together with the embedded metadata
        /// stream. GetMetaDataStream runs before the base constructor does, which is why it is
        /// static and reads nothing from the instance.
        /// </summary>
        public PgSqlMetaDataFactory(string name, string profile)
            : base(GetMetaDataStream(), name, profile)
        {
        }

        /// <summary>
        /// Looks the resource up by its full manifest name. GetManifestResourceStream returns null
        /// when no resource with that exact name is embedded, and that null would then be passed
        /// unchanged to the base constructor.
        /// </summary>
        private static Stream GetMetaDataStream()
        {
            Stream metaDataXmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("JallaRel.PostgreSql.MetaData.xml");
            return metaDataXmlStream;
        }
        #endregion

        #region Other

        /// <summary>
        /// Turns a collection name plus an optional restrictions array into a filled DataTable.
        /// Each collection's restriction positions are the ones listed by GetRestrictions. Position
        /// i of the array ends up in that collection's SQL placeholder for the same position.
        /// </summary>
        public override DataTable GetSchema(DbConnection connection, DbConnectionInternal connectionInternal, string collection, string[] restrictions)
        {

            // When Utils.IsEmpty reports the name as empty, the caller gets the collection list,
            // the same table that "MetaDataCollections" returns.
            if (Utils.IsEmpty(collection))
                return GetMetaDataCollections(connection, restrictions);
            // Matching goes through ToLower, so "Tables", "TABLES" and "tables" all reach
            // GetTables. The case labels below are therefore written in lower case.
            switch (collection.ToLower())
            {
                case "compositetypeattributes": return GetCompositeAttributes(connection, restrictions);
                case "metadatacollections": return GetMetaDataCollections(connection, restrictions);
                case "reservedwords": return GetReservedWords(connection, restrictions);
                case "users": return GetUsers(connection, restrictions);
                case "userprivileges": return GetUserPrivileges(connection, restrictions);
                case "groups": return GetGroups(connection, restrictions);
                // DataSourceInformation ignores restrictions. DataTypes below also ignores the
                // connection, because it is read from an embedded resource.
                case "datasourceinformation": return GetDataSourceInformation(connection);
                case "databases": return GetDataBases(connection, restrictions);
                case "schemas": return GetSchemas(connection, restrictions);
                case "tables": return GetTables(connection, restrictions);
                case "columns": return GetColumns(connection, restrictions);
                case "uniquekeys": return GetUniqueKeys(connection, restrictions);
                case "primarykeys": return GetPrimaryKeys(connection, restrictions);
                case "foreignkeys": return GetForeignKeys(connection, restrictions);
                case "foreignkeycolumns": return GetForeignKeyColumns(connection, restrictions);
                case "views": return GetViews(connection, restrictions);
                case "indexes": return GetIndexes(connection, restrictions);
                case "indexcolumns": return GetIndexColumns(connection, restrictions);
                case "procedures": return GetProcedures(connection, restrictions);
                case "functions": return GetFunctions(connection, restrictions);
                case "aggregatefunctions": return GetAggregateFunctions(connection, restrictions);
                case "arguments": return GetArguments(connection, restrictions);
                case "sequences": return GetSequences(connection, restrictions);
                case "triggers": return GetTriggers(connection, restrictions);
                case "datatypes": return GetDataTypes();
                case "types": return GetTypes(connection, restrictions);
                case "nestedtables": return GetNestedTables(connection, restrictions);
                case "operators": return GetOperators(connection, restrictions);
                case "operatorclasses": return GetOperatorClasses(connection, restrictions);
                // "conversions" is accepted as a name, but GetConversions throws
                // NotSupportedException, so this collection never yields a table.
                case "conversions": return GetConversions(connection, restrictions);
                case "casts": return GetCasts(connection, restrictions);
                case "domains": return GetDomains(connection, restrictions);
                case "languages": return GetLanguages(connection, restrictions);
                case "rules": return GetRules(connection, restrictions);
                // Restrictions is built in memory and takes neither the connection nor any
                // restrictions.
                case "restrictions": return GetRestrictions();
                default:
                    // Any other name ends in an ArgumentException. Its text is the
                    // RequestedCollectionNotDefined message with the requested name filled in.
                    throw new ArgumentException(ErrorMessages.GetString("RequestedCollectionNotDefined", collection));
            }
        }

        /// <summary>
        /// Describes, for each collection, the name of each restriction, the SQL text used when
        /// that restriction is left null, and its zero-based position. The position is both the
        /// index in the caller's array and, for example in Tables, the placeholder the value lands
        /// in. SchemaName 0 goes to {0} (nspname), TableName 1 to {1} (relname), and UserName 2 to
        /// {2} (owner name).
        /// </summary>
        private DataTable GetRestrictions()
        {
            DataTable restrictions = new DataTable("Restrictions");

            restrictions.Columns.Add("CollectionName", typeof(string));
            restrictions.Columns.Add("RestrictionName", typeof(string));
            restrictions.Columns.Add("RestrictionDefault", typeof(string));
            // RestrictionNumber is the only int column; the other three hold text.
            restrictions.Columns.Add("RestrictionNumber", typeof(int));

            // '%' is written here with its quotes because defaults are pasted into SQL verbatim.
            // An omitted restriction therefore becomes LIKE '%', which matches every non-null
            // value.
            restrictions.Rows.Add(new object[] { "CompositeTypeAttributes", "TypeName", "'%'", 0 });
            // current_schema() is pasted without quotes, so it runs as an SQL call. Leaving a
            // schema restriction out therefore narrows results to the session's current schema,
            // not to all schemas.
            restrictions.Rows.Add(new object[] { "CompositeTypeAttributes", "Schema", "current_schema()", 1 });
            restrictions.Rows.Add(new object[] { "CompositeTypeAttributes", "TypeOid", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "CompositeTypeAttributes", "AttributeName", "'%'", 3 });

            restrictions.Rows.Add(new object[] { "Users", "UserName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "UserPrivileges", "UserName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Groups", "GroupName", "'%'", 0 });

            // In Databases, position 0 is the owner and position 2 the database name. GetDataBases
            // uses the same mapping, {0} for the owner and {2} for the name.
            restrictions.Rows.Add(new object[] { "Databases", "UserName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Databases", "Encoding", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Databases", "DatabaseName", "'%'", 2 });

            restrictions.Rows.Add(new object[] { "Schemas", "SchemaName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Schemas", "UserName", "'%'", 1 });

            restrictions.Rows.Add(new object[] { "Tables", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Tables", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Tables", "UserName", "'%'", 2 });

            restrictions.Rows.Add(new object[] { "Columns", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Columns", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Columns", "ColumnName", "'%'", 2 });

            restrictions.Rows.Add(new object[] { "UniqueKeys", "KeyName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "UniqueKeys", "SchemaName", "current_schema()", 1 });
            restrictions.Rows.Add(new object[] { "UniqueKeys", "TableName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "UniqueKeys", "Oid", "'%'", 3 });

            restrictions.Rows.Add(new object[] { "PrimaryKeys", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "PrimaryKeys", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "PrimaryKeys", "KeyName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "PrimaryKeys", "Oid", "'%'", 3 });

            restrictions.Rows.Add(new object[] { "ForeignKeys", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "ForeignKeys", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "ForeignKeys", "KeyName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "ForeignKeys", "Oid", "'%'", 3 });

            restrictions.Rows.Add(new object[] { "ForeignKeyColumns", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "ForeignKeyColumns", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "ForeignKeyColumns", "KeyName", "'%'", 2 });

            restrictions.Rows.Add(new object[] { "Views", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Views", "ViewName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Views", "UserName", "'%'", 2 });

            restrictions.Rows.Add(new object[] { "Indexes", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Indexes", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Indexes", "Index", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Indexes", "Oid", "'%'", 3 });

            restrictions.Rows.Add(new object[] { "IndexColumns", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "IndexColumns", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "IndexColumns", "Index", "'%'", 2 });

            // In GetFunctions, position 7 is tested with = instead of LIKE. When it is left out,
            // it becomes pr.oid, which equals itself on every row.
            restrictions.Rows.Add(new object[] { "Functions", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Functions", "FunctionName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Functions", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Functions", "LanguageName", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "Functions", "ArgumentName", "'%'", 4 });
            restrictions.Rows.Add(new object[] { "Functions", "ReturnTypeOid", "'%'", 5 });
            restrictions.Rows.Add(new object[] { "Functions", "ReturnType", "'%'", 6 });
            restrictions.Rows.Add(new object[] { "Functions", "FunctionOid", "'%'", 7 });

            restrictions.Rows.Add(new object[] { "AggregateFunctions", "FunctionName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "AggregateFunctions", "UserName", "'%'", 1 });

            restrictions.Rows.Add(new object[] { "Arguments", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Arguments", "FunctionName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Arguments", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Arguments", "Type", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "Arguments", "FunctionOid", "'%'", 4 });

            restrictions.Rows.Add(new object[] { "Sequences", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Sequences", "SequenceName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Sequences", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Sequences", "Oid", "'%'", 3 });

            // Triggers put the function name first and the schema second, matching {0} proname and
            // {1} nspname in GetTriggers.
            restrictions.Rows.Add(new object[] { "Triggers", "FunctionName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Triggers", "SchemaName", "current_schema()", 1 });
            restrictions.Rows.Add(new object[] { "Triggers", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Triggers", "Language", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "Triggers", "ArgumentCount", "'%'", 4 });
            restrictions.Rows.Add(new object[] { "Triggers", "Oid", "'%'", 5 });

            restrictions.Rows.Add(new object[] { "Types", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Types", "TypeName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Types", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Types", "TypeOfTypeRecord", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "Types", "Oid", "'%'", 4 });

            restrictions.Rows.Add(new object[] { "NestedTables", "NestedTableName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "NestedTables", "SchemaName", "current_schema()", 1 });
            restrictions.Rows.Add(new object[] { "NestedTables", "ParentTable", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "NestedTables", "ParentSchema", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "NestedTables", "NestedCount", "'%'", 4 });
            restrictions.Rows.Add(new object[] { "NestedTables", "Oid", "'%'", 5 });

            restrictions.Rows.Add(new object[] { "Operators", "OperatorName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Operators", "Oid", "'%'", 1 });

            restrictions.Rows.Add(new object[] { "OperatorClasses", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "OperatorClasses", "UserName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "OperatorClasses", "InTypeName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "OperatorClasses", "KeyTypeName", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "OperatorClasses", "AccessMethod", "'%'", 4 });
            restrictions.Rows.Add(new object[] { "OperatorClasses", "Oid", "'%'", 5 });

            restrictions.Rows.Add(new object[] { "Сasts", "SourceType", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Сasts", "TargetType", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Сasts", "SchemaName", "current_schema()", 2 });

            restrictions.Rows.Add(new object[] { "Domains", "SchemaName", "current_schema()", 0 });
            restrictions.Rows.Add(new object[] { "Domains", "DomainName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Domains", "UserName", "'%'", 2 });
            restrictions.Rows.Add(new object[] { "Domains", "BaseTypeOid", "'%'", 3 });
            restrictions.Rows.Add(new object[] { "Domains", "BaseType", "'%'", 4 });
            restrictions.Rows.Add(new object[] { "Domains", "TypeLength", "'%'", 5 });
            restrictions.Rows.Add(new object[] { "Domains", "TypeMode", "'%'", 6 });
            restrictions.Rows.Add(new object[] { "Domains", "DimensionNumber", "'%'", 7 });
            restrictions.Rows.Add(new object[] { "Domains", "TypeOid", "'%'", 8 });

            restrictions.Rows.Add(new object[] { "Languages", "LanguageName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Languages", "Oid", "'%'", 1 });

            restrictions.Rows.Add(new object[] { "Rules", "RuleName", "'%'", 0 });
            restrictions.Rows.Add(new object[] { "Rules", "TableName", "'%'", 1 });
            restrictions.Rows.Add(new object[] { "Rules", "SchemaName", "current_schema()", 2 });
            restrictions.Rows.Add(new object[] { "Rules", "Oid", "'%'", 3 });

            return restrictions;
        }

        /// <summary>
        /// Returns a fixed list of collection names with the number of restrictions each accepts.
        /// The connection and restrictions parameters are not read. NumberOfIdentifierParts is 0 on
        /// every row.
        /// </summary>
        private DataTable GetMetaDataCollections(DbConnection connection, string[] restrictions)
        {
            DataTable collections = new DataTable("MetaDataCollections");

            collections.Columns.Add("CollectionName", typeof(string));
            collections.Columns.Add("NumberOfRestrictions", typeof(int));
            collections.Columns.Add("NumberOfIdentifierParts", typeof(int));

            collections.Rows.Add(new object[] { "MetaDataCollections", 0, 0 });
            collections.Rows.Add(new object[] { "ReservedWords", 0, 0 });

            // The counts line up with GetRestrictions. For instance, Functions reports 8 because
            // its restrictions run from position 0 to position 7 there, and Domains reports 9 for
            // positions 0 to 8.
            collections.Rows.Add(new object[] { "AggregateFunctions", 2, 0 });
            collections.Rows.Add(new object[] { "Arguments", 5, 0 });
            collections.Rows.Add(new object[] { "Casts", 3, 0 });
            collections.Rows.Add(new object[] { "CompositeTypeAttributes", 4, 0 });
            collections.Rows.Add(new object[] { "Columns", 3, 0 });
            collections.Rows.Add(new object[] { "DataSourceInformation", 0, 0 });
            collections.Rows.Add(new object[] { "Databases", 3, 0 });
            collections.Rows.Add(new object[] { "Domains", 9, 0 });
            collections.Rows.Add(new object[] { "ForeignKeys", 4, 0 });
            collections.Rows.Add(new object[] { "ForeignKeyColumns", 3, 0 });
            collections.Rows.Add(new object[] { "Functions", 8, 0 });
            collections.Rows.Add(new object[] { "Groups", 1, 0 });
            collections.Rows.Add(new object[] { "Indexes", 4, 0 });
            collections.Rows.Add(new object[] { "Indexcolumns", 3, 0 });
            collections.Rows.Add(new object[] { "Languages", 2, 0 });
            collections.Rows.Add(new object[] { "NestedTables", 6, 0 });
            collections.Rows.Add(new object[] { "Operators", 2, 0 });
            collections.Rows.Add(new object[] { "OperatorClasses", 6, 0 });
            collections.Rows.Add(new object[] { "PrimaryKeys", 4, 0 });
            collections.Rows.Add(new object[] { "Rules", 4, 0 });
            collections.Rows.Add(new object[] { "Schemas", 2, 0 });
            collections.Rows.Add(new object[] { "Sequences", 4, 0 });
            collections.Rows.Add(new object[] { "Tables", 3, 0 });
            collections.Rows.Add(new object[] { "Triggers", 6, 0 });
            collections.Rows.Add(new object[] { "Types", 5, 0 });
            collections.Rows.Add(new object[] { "Users", 1, 0 });
            collections.Rows.Add(new object[] { "UserPrivileges", 1, 0 });
            collections.Rows.Add(new object[] { "UniqueKeys", 4, 0 });
            collections.Rows.Add(new object[] { "Views", 3, 0 });
            collections.Rows.Add(new object[] { "Restrictions", 0, 0 });

            return collections;
        }

        /// <summary>
        /// Produces one row per key of PgSqlUtils.SQL92_KEYWORDSHash, in whatever order those keys
        /// enumerate. Restrictions are ignored, and no query is sent.
        /// </summary>
        private DataTable GetReservedWords(DbConnection connection, string[] restrictions)
        {
            DataTable reservedWords = new DataTable("ReservedWords");
            reservedWords.Columns.Add("Name", typeof(String));

            foreach (string reservedWord in PgSqlUtils.SQL92_KEYWORDSHash.Keys)
            {
                reservedWords.Rows.Add(new object[] { reservedWord });
            }

            return reservedWords;
        }

        /// <summary>
        /// Chooses between two queries that return the same four columns. If the login may read
        /// pg_shadow, Password holds passwd from pg_shadow. Otherwise the rows come from pg_user
        /// and Password is NULL. Restriction 0 is a LIKE pattern on the user name and defaults to
        /// '%'.
        /// </summary>
        private DataTable GetUsers(DbConnection connection, string[] restrictions)
        {
            PgSqlCommand command = (PgSqlCommand)connection.CreateCommand();
            // has_table_privilege returns a boolean, which ExecuteScalar hands back boxed.
            // Convert.ToBoolean turns it into the flag that picks the query.
            command.CommandText = "SELECT has_table_privilege('pg_shadow', 'SELECT')";
            bool USER_ALLOWED_TO_PG_SHADOW = Convert.ToBoolean(command.ExecuteScalar());
            if (USER_ALLOWED_TO_PG_SHADOW)
               return ExecuteQuery(connection, "Users",
                     "select usename as Name,-- User name\r\n" +
                     "          usesysid as Id,--int4 User id (arbitrary number used to reference this user) \r\n" +
                     "          valuntil as ExpiredTime,\r\n" +
                     "          passwd as Password\r\n" +
                     "          from pg_shadow where usename::varchar like {0} ORDER BY 1",
                  restrictions, new string[] { "'%'" });
            else
               return ExecuteQuery(connection, "Users",
                     "select\r\n" +
                     "          usename as Name,-- User name\r\n" +
                     "          usesysid as Id,--int4 User id (arbitrary number used to reference this user) \r\n" +
                     "          valuntil as ExpiredTime,\r\n" +
                     "          NULL as Password\r\n" +
                     "          from pg_user where usename::varchar like {0} ORDER BY 1",
                  restrictions, new string[] { "'%'" });
        }

        /// <summary>
        /// One row per pg_user entry, carrying its create-database, superuser and catalog-update
        /// flags. Restriction 0 filters the user name with LIKE and defaults to '%'.
        /// </summary>
        private DataTable GetUserPrivileges(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "UserPrivileges",
                  "select\r\n" +
                  "          usename as Name,\r\n" +
                  "          usecreatedb as AllowCreateDatabases,-- bool User may create databases \r\n" +
                  "          usesuper as IsSuperUser, --bool User is a superuser \r\n" +
                  "          usecatupd as AllowUpdateCatalogs -- bool User may update system catalogs. (Even a superuser may not do this unless this column is true.)  \r\n" +
                  "          from pg_user WHERE usename::varchar Like {0} ORDER BY 1",
               restrictions, new string[] { "'%'" });
        }

        /// <summary>
        /// Reads pg_group. Members is the grolist array of member ids, returned as stored and not
        /// resolved to user names.
        /// </summary>
        private DataTable GetGroups(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "Groups",
                  "select \r\n" +
                  "          groname as Name,\r\n" +
                  "          grosysId as Id, \r\n" +
                  "          grolist as Members \r\n" +
                  "        from pg_group where groname::varchar like {0} ORDER BY 1",
               restrictions, new string[] { "'%'" });
        }

        /// <summary>
        /// The DataTypes table gets both its columns and its rows from the embedded
        /// PgSqlDataTypes.xml through DataTable.ReadXml. The table name DataTypes is set before the
        /// read.
        /// </summary>
        private DataTable GetDataTypes()
        {
            DataTable dataTypes = new DataTable("DataTypes");

            dataTypes.ReadXml(GetDataTypesStream());

            return dataTypes;
        }

        /// <summary>
        /// Opens a new resource stream on each call, using the full manifest name of the XML
        /// resource.
        /// </summary>
        private Stream GetDataTypesStream()
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("JallaRel.PostgreSql.PgSqlDataTypes.xml");
        }

        /// <summary>
        /// Builds the single-row DataSourceInformation table that describes SQL syntax for this
        /// server. Only the two version cells depend on the connection: ServerVersion as reported,
        /// and the normalized form taken from the inner PgSqlConnection.
        /// </summary>
        private DataTable GetDataSourceInformation(DbConnection connection)
        {
            DataTable dataSourceInformation = new DataTable("DataSourceInformation");

            dataSourceInformation.Columns.Add("CompositeIdentifierSeparatorPattern", typeof(string));
            dataSourceInformation.Columns.Add("DataSourceProductName", typeof(string));
            dataSourceInformation.Columns.Add("DataSourceProductVersion", typeof(string));
            dataSourceInformation.Columns.Add("DataSourceProductVersionNormalized", typeof(string));
            dataSourceInformation.Columns.Add("GroupByBehavior", typeof(GroupByBehavior));
            dataSourceInformation.Columns.Add("IdentifierPattern", typeof(string));
            dataSourceInformation.Columns.Add("IdentifierCase", typeof(IdentifierCase));
            dataSourceInformation.Columns.Add("OrderByColumnsInSelect", typeof(bool));
            dataSourceInformation.Columns.Add("ParameterMarkerFormat", typeof(string));
            dataSourceInformation.Columns.Add("ParameterMarkerPattern", typeof(string));
            dataSourceInformation.Columns.Add("ParameterNameMaxLength", typeof(int));
            dataSourceInformation.Columns.Add("ParameterNamePattern", typeof(string));
            dataSourceInformation.Columns.Add("QuotedIdentifierPattern", typeof(string));
            dataSourceInformation.Columns.Add("QuotedIdentifierCase", typeof(IdentifierCase));
            dataSourceInformation.Columns.Add("StatementSeparatorPattern", typeof(string));
            dataSourceInformation.Columns.Add("StringLiteralPattern", typeof(string));
            dataSourceInformation.Columns.Add("SupportedJoinOperators", typeof(SupportedJoinOperators));

            // The row is first added with every cell null, then each cell is set by column name,
            // so the assignments below can come in any order.
            object[] columns = new Object[dataSourceInformation.Columns.Count];

            DataRow row = dataSourceInformation.Rows.Add(columns);

            // In C# "\\." is the regex \. , a literal dot, so a composite name such as
            // schema.table splits at the dot.
            row["CompositeIdentifierSeparatorPattern"] = "\\.";
            row["DataSourceProductName"] = "PostgreSQL Server";
            row["DataSourceProductVersion"] = connection.ServerVersion;
            row["DataSourceProductVersionNormalized"] = ((PgSqlConnection)connection).GetInnerConnection().ServerVersionNormalized;
            // Unrelated means the GROUP BY columns are independent of the non-aggregated columns
            // in the select list.
            row["GroupByBehavior"] = GroupByBehavior.Unrelated;
            row["IdentifierPattern"] = "(^\\`\\p{Lo}\\p{Lu}\\p{Ll}_@#][\\p{Lo}\\p{Lu}\\p{Ll}\\p{Nd}@$#_]*$)|(^\\`[^\\`\\0]|\\`\\`+\\`$)|(^\\\" + [^\\\"\\0]|\\\"\\\"+\\\"$)";
            row["IdentifierCase"] = IdentifierCase.Sensitive;
            row["OrderByColumnsInSelect"] = false;
            // ParameterMarkerFormat is a format string, so a parameter named id appears in command
            // text as :id.
            row["ParameterMarkerFormat"] = ":{0}";
            row["ParameterMarkerPattern"] = @"@[\p{Lo}\p{Lu}\p{Ll}\p{Lm}_@#][\p{Lo}\p{Lu}\p{Ll}\p{Lm}\p{Nd}\uff3f_@#\$]*(?=\s+|$)";
            row["ParameterNameMaxLength"] = "128";
            row["ParameterNamePattern"] = @"^[\p{Lo}\p{Lu}\p{Ll}\p{Lm}_@#][\p{Lo}\p{Lu}\p{Ll}\p{Lm}\p{Nd}\uff3f_@#\$]*(?=\s+|$)";
            // The capture accepts "" as an escaped double quote, so an identifier body such as
            // a""b is matched whole.
            row["QuotedIdentifierPattern"] = "(([^\"]|\"\")*)";
            row["QuotedIdentifierCase"] = IdentifierCase.Sensitive;
            row["StatementSeparatorPattern"] = ";";
            // Matches a single-quoted literal in which '' stands for one quote, so 'it''s' is
            // taken as one literal.
            row["StringLiteralPattern"] = "'(([^']|'')*)'";
            // The four join kinds are combined as flags into one SupportedJoinOperators value.
            row["SupportedJoinOperators"] = (SupportedJoinOperators.Inner | SupportedJoinOperators.LeftOuter |
                SupportedJoinOperators.RightOuter | SupportedJoinOperators.FullOuter);

            return dataSourceInformation;
        }

        /// <summary>
        /// Returns one row per database, with its owner, encoding name, oid, connection flag,
        /// config, ACL, last system oid, whether the login may create in it, and its comment.
        /// </summary>
        private DataTable GetDataBases(DbConnection connection, String[] restrictions)
        {
            // The placeholders do not follow SELECT order. {2} is the database name and {0} the
            // owner from pg_get_userbyid. {1} is matched against the numeric encoding cast to
            // varchar, not against the encoding name shown in the output. pg_description is
            // outer-joined, so databases without a comment still appear, with a null description.
            return ExecuteQuery(connection, "DataBases",
                     "SELECT \r\n" +
                     "          datname as Name, \r\n" +
                     "          pg_get_userbyid(datdba) AS Definer,\r\n" +
                     "          pg_encoding_to_char(encoding) AS encoding, \r\n" +
                     "          db.oid as OID,\r\n" +
                     "          datallowconn as AllowConnections,\r\n" +
                     "          datconfig as Config, \r\n" +
                     "          datacl as ACL,\r\n" +
                     "          datlastsysoid as LastOID,\r\n" +
                     "          has_database_privilege(db.oid, 'CREATE') as cancreate,\r\n" +
                     "          description\r\n" +
                     "        FROM pg_database db LEFT OUTER JOIN pg_description des ON des.objoid = db.oid  \r\n" +
                     "        WHERE datname::varchar like {2} \r\n" +
                     "          AND  pg_get_userbyid(datdba)::varchar like {0} \r\n" +
                     "          AND encoding::varchar like {1} ORDER BY 1",
                  restrictions, new string[] { "'%'", "'%'", "'%'" });
        }


        /// <summary>
        /// Lists relations of relkind r or s, leaving out the pg_-prefixed schemas and
        /// information_schema. In SQL, 'pg\_%' makes the underscore literal, because a bare _ in
        /// LIKE matches any single character. The current database name is written into the query
        /// as a literal first column, so every row carries it.
        /// </summary>
        private DataTable GetTables(DbConnection connection, String[] restrictions)
        {
            // The primary-key constraint is outer-joined on contype 'p'. A table without one still
            // appears, with null Constraint and ColumnConstrainsIndexes. Placeholders: {0} schema
            // (default current_schema()), {1} table name, {2} owner name.
            return ExecuteQuery(connection, "Tables",
                  "SELECT '" + connection.Database + "' as Database, \r\n" +
                  "            ns.nspname as Schema,\r\n" +
                  "            relname as Name,\r\n" +
                  "            CASE WHEN ns.nspname Like 'pg_catalog' then 'Catalog' When ns.nspname Like 'information_schema' then 'Information' \r\n" +
                  "             ELSE 'User' END as TableType,\r\n" +
                  "            pg_get_userbyid(relowner) AS definer,\r\n" +
                  "            rel.oid as Oid,\r\n" +
                  "            relacl as ACL,\r\n" +
                  "            relhasoids as HasOids,\r\n" +
                  "            relhassubclass as HasSubtables,\r\n" +
                  "            reltuples as RowNumber, \r\n" +
                  "            description as Comment, \r\n" +
                  "            relnatts as ColumnNumber,\r\n" +
                  "            reltriggers as TriggersNumber,\r\n" +
                  "            conname as Constraint,\r\n" +
                  "            conkey as ColumnConstrainsIndexes\r\n" +
                  "          FROM pg_class rel\r\n" +
                  "            INNER JOIN pg_namespace ns ON relnamespace = ns.oid\r\n" +
                  "            LEFT OUTER JOIN pg_description des ON des.objoid=rel.oid AND des.objsubid=0\r\n" +
                  "            LEFT OUTER JOIN pg_constraint c ON c.conrelid=rel.oid AND c.contype='p'\r\n" +
                  "          WHERE ((relkind = 'r') OR (relkind = 's') )  \r\n" +
                  "            AND NOT ns.nspname LIKE 'pg\\_temp\\_%%'\r\n" +
                  "            AND NOT ns.nspname like 'pg\\_%'\r\n" +
                  "            AND NOT ns.nspname like 'information_schema'\r\n" +
                  "            AND ns.nspname::varchar like {0} \r\n" +
                  "            AND relname::varchar like {1} \r\n" +
                  "            AND pg_get_userbyid(relowner)::varchar like {2}\r\n" +
                  "          ORDER BY relname",
                restrictions, new string[] { "current_schema()", "'%'", "'%'" });
        }

        /// <summary>
        /// One row per live user column: attnum &gt; 0 leaves out system columns, and attisdropped
        /// leaves out dropped ones. Rows are ordered by attnum. Precision comes from atttypmod
        /// minus 4, except for bit and interval, which keep the raw value. For example, varchar(20)
        /// stores 24 and yields 20, bit(8) stores 8 and yields 8, and an unconstrained type stores
        /// -1 and yields -1.
        /// </summary>
        private DataTable GetColumns(DbConnection connection, string[] restrictions)
        {
            // Nullable is the text 'true' when attnotnull is false. IsUnique is 'true' only when a
            // unique or primary constraint covers exactly this column (conkey = ARRAY[attnum]), so
            // a column that is only part of a multi-column key reads 'false'. sername and
            // serschema name a sequence of relkind S that depends on this column, and are null
            // when there is none. isdup is true when pg_type holds the type name more than once.
            return ExecuteQuery(connection, "Columns",
                  "SELECT \r\n" +
                  "          na.nspname as Schema, \r\n" +
                  "          cl.relname as Table,\r\n" +
                  "          att.attname AS Name,\r\n" +
                  "          att.attlen as Length,\r\n" +
                  "          CASE WHEN ty.typname Like 'bit' or ty.typname Like 'interval' and att.atttypmod > 0 THEN att.atttypmod \r\n" +
                  "               WHEN att.atttypmod > 0 THEN att.atttypmod - 4 ELSE att.atttypmod END as Precision,\r\n" +
                  "          att.attnum as Position,\r\n" +
                  "          CASE WHEN att.attnotnull = 'f' THEN 'true' ELSE 'false' END as Nullable,\r\n" +
                  "--          att.attnotnull as IsNotNull,\r\n" +
                  "          CASE WHEN EXISTS (SELECT 1 FROM pg_constraint uc WHERE uc.conrelid = att.attrelid AND uc.contype IN ('u', 'p') AND uc.conkey = ARRAY[att.attnum]) THEN 'true' ELSE 'false' END as IsUnique,\r\n" +
                  "          0 as Scale,\r\n" +
                  "          att.atthasdef as HasDefaultValue,\r\n" +
                  "          att.attisdropped as IsDropped,\r\n" +
                  "          att.attinhcount as ancestorCount,\r\n" +
                  "          att.attndims as Dimension,\r\n" +
                  "          CASE WHEN attndims > 0 THEN true ELSE false END AS isarray, \r\n" +
                  "          CASE WHEN ty.typname = 'bpchar' THEN 'char' \r\n" +
                  "               WHEN ty.typname = '_bpchar' THEN '_char' ELSE ty.typname END as TypeName,\r\n" +
                  "          tn.nspname as TypeSchema, \r\n" +
                  "          et.typname as elementaltypename,\r\n" +
                  "          description as Commment, \r\n" +
                  "          cs.relname AS sername, \r\n" +
                  "          ns.nspname AS serschema,\r\n" +
                  "          def.adsrc as DefaultValue,\r\n" +
                  "          (SELECT count(1) FROM pg_type t2 WHERE t2.typname=ty.typname) > 1 AS isdup\r\n" +
                  "            FROM pg_attribute att\r\n" +
                  "            JOIN pg_type ty ON ty.oid=atttypid\r\n" +
                  "            JOIN pg_namespace tn ON tn.oid=ty.typnamespace\r\n" +
                  "            JOIN pg_class cl ON cl.oid=attrelid\r\n" +
                  "            JOIN pg_namespace na ON na.oid=cl.relnamespace\r\n" +
                  "            LEFT OUTER JOIN pg_type et ON et.oid=ty.typelem\r\n" +
                  "            LEFT OUTER JOIN pg_attrdef def ON adrelid=attrelid AND adnum=attnum\r\n" +
                  "            LEFT OUTER JOIN pg_description des ON des.objoid=attrelid AND des.objsubid=attnum\r\n" +
                  "            LEFT OUTER JOIN (pg_depend JOIN pg_class cs ON objid=cs.oid AND cs.relkind='S') ON refobjid=attrelid AND refobjsubid=attnum\r\n" +
                  "            LEFT OUTER JOIN pg_namespace ns ON ns.oid=cs.relnamespace\r\n" +
                  "          WHERE attnum > 0 \r\n" +
                  "           AND attisdropped IS FALSE\r\n" +
                  "           AND cl.relname like {1} \r\n" +
                  "           AND na.nspname like {0} \r\n" +
                  "           AND att.attname like {2}\r\n" +
                  "          ORDER BY attnum",
                restrictions, new string[] { "current_schema()", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists attributes of composite types. t is the composite type, att are the columns of the
        /// relation behind it (t.typrelid), and childType is each attribute's own type.
        /// ColumnLength uses the same typmod arithmetic as Precision in GetColumns. Placeholders:
        /// {0} type name, {1} schema (default current_schema()), {2} type oid as text, {3}
        /// attribute name.
        /// </summary>
        private DataTable GetCompositeAttributes(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "CompositeTypeAttributes",
                  "SELECT\r\n" +
                  "          att.attname AS Name,\r\n" +
                  "          childType.typname,\r\n" +
                  "          childType.oid,\r\n" +
                  "          att.attlen as TypeLength,\r\n" +
                  "          CASE WHEN t.typname Like 'bit' or t.typname Like 'interval' and att.atttypmod > 0 then att.atttypmod When att.atttypmod > 0 then att.atttypmod - 4 else att.atttypmod end as ColumnLength,\r\n" +
                  "          att.attnum as ColumnPosition,\r\n" +
                  "          att.attndims as Dimension,\r\n" +
                  "          CASE WHEN attndims > 0 THEN true ELSE false END AS isarray, \r\n" +
                  "          CASE WHEN childType.typtype Like 'b' Then 'base' When childType.typtype Like 'c' Then 'composite' When childType.typtype Like 'd' Then 'domain' Else 'pseudo-type' end as TypeType,\r\n" +
                  "          n.nspname as Schema\r\n" +
                  "          FROM pg_type childType inner join pg_attribute att on childType.oid=att.atttypid \r\n" +
                  "          inner join pg_type t on att.attrelid=t.typrelid  LEFT OUTER JOIN pg_description des ON des.objoid=t.oid, pg_namespace n \r\n" +
                  "          WHERE t.typnamespace = n.oid and att.attnum > -1 and\r\n" +
                  "                t.typname like {0} and\r\n" +
                  "                n.nspname  like {1} and\r\n" +
                  "                t.oid::varchar like {2} and\r\n" +
                  "                att.attname  like {3}\r\n" +
                  "                order by ColumnPosition \r\n",
                restrictions, new string[] { "'%'", "current_schema()", "'%'", "'%'" });
        }


        /// <summary>
        /// The SQL is built in pieces because two fragments depend on the server version. The rest
        /// is fixed text with the placeholders {0} schema, {1} table, {2} index name and {3} index
        /// oid as text.
        /// </summary>
        private DataTable GetIndexes(DbConnection connection, string[] restrictions)
        {
            string innerCMD = "";
            innerCMD = "SELECT\r\n" +
                "            n.nspname as Schema,\r\n" +
                "            tab.relname as Table,\r\n" +
                "            cls.relname as IndexName,\r\n" +
                "            cls.oid as oid,\r\n" +
                "            indkey as Columns,\r\n" +
                "            indisclustered as IsClustered,\r\n" +
                "            indisunique as IsUnique,\r\n" +
                "            indisprimary as IsPrimary,";

            // Normalized versions are compared as strings. Anything that sorts after "08.00", such
            // as "08.01", reads indnatts. "08.00" and earlier use relnatts of the index relation
            // instead.
            if (PgSqlTypeConverter.GetNormalizedServerVersion(connection.ServerVersion).CompareTo("08.00") > 0)
                innerCMD += " indnatts as ColumnCount,";
            else
                innerCMD += " cls.relnatts as ColumnCount,";

            innerCMD += " indclass as ClassOperators,\r\n" +
                "            CASE contype WHEN 'p' THEN desp.description ELSE des.description END AS description,";

            // Servers after 08.00 get the three-argument pg_get_expr with pretty-printing switched
            // on; older ones get the two-argument form. The expression is the partial-index
            // predicate, which is null for an index without one.
            if (PgSqlTypeConverter.GetNormalizedServerVersion(connection.ServerVersion).CompareTo("08.00") > 0)
                innerCMD += " pg_get_expr(indpred, indrelid, true) as indconstraint";
            else
                innerCMD += " pg_get_expr(indpred, indrelid) as indconstraint";

            // Rows survive conname IS NULL only when the constraint reached through pg_depend and
            // the outer join is absent. Results are ordered by index name.
            innerCMD += " FROM pg_index idx\r\n" +
                "            JOIN pg_class cls ON cls.oid=indexrelid\r\n" +
                "            JOIN pg_class tab ON tab.oid=indrelid\r\n" +
                "            JOIN pg_namespace n ON n.oid=tab.relnamespace\r\n" +
                "            LEFT JOIN pg_depend dep ON (dep.classid = tab.tableoid AND dep.objid = tab.oid AND dep.refobjsubid = '0')\r\n" +
                "            LEFT OUTER JOIN pg_constraint con ON (con.tableoid = dep.refclassid AND con.oid = dep.refobjid)\r\n" +
                "            LEFT OUTER JOIN pg_description des ON des.objoid=tab.oid\r\n" +
                "            LEFT OUTER JOIN pg_description desp ON (desp.objoid=con.oid AND desp.objsubid = 0)\r\n" +
                "          WHERE conname IS NULL\r\n" +
                "            AND cls.oid::varchar like {3}\r\n" +
                "            AND cls.relname like {2}\r\n" +
                "            AND n.nspname like {0}\r\n" +
                "            AND tab.relname like {1}\r\n" +
                "          ORDER BY cls.relname";

            return ExecuteQuery(connection, "Indexes", innerCMD,
                 restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Returns only the column layout. No query runs and no rows are added, whatever
        /// restrictions are passed.
        /// </summary>
        private DataTable GetProcedures(DbConnection connection, string[] restrictions)
        {
            DataTable procedures = new DataTable("Procedures");

            procedures.Columns.Add("Database", typeof(string));
            procedures.Columns.Add("name", typeof(string));
            procedures.Columns.Add("Schema", typeof(string));
            procedures.Columns.Add("Definer", typeof(string));
            procedures.Columns.Add("Language", typeof(string));
            procedures.Columns.Add("ArgumentCount", typeof(int));
            procedures.Columns.Add("ReturnTypeOid", typeof(int));
            procedures.Columns.Add("OID", typeof(int));
            procedures.Columns.Add("ArgumentTypes", typeof(string));
            procedures.Columns.Add("Body", typeof(string));
            procedures.Columns.Add("BinInf", typeof(string));
            procedures.Columns.Add("ACL", typeof(string));
            procedures.Columns.Add("IssecurityDefiner", typeof(string));
            procedures.Columns.Add("IsStrict", typeof(bool));
            procedures.Columns.Add("IsReturnSet", typeof(bool));
            procedures.Columns.Add("Volatile", typeof(bool));
            procedures.Columns.Add("Comment", typeof(string));

            return procedures;
        }

        /// <summary>
        /// Lists non-aggregate functions outside the pg_-prefixed schemas and information_schema
        /// whose return type is not trigger; GetTriggers selects exactly those trigger functions.
        /// The database name is written into the query as a literal column, as in GetTables.
        /// </summary>
        private DataTable GetFunctions(DbConnection connection, string[] restrictions)
        {
            // {7} is compared with = instead of LIKE. Its default pr.oid makes the test pr.oid =
            // pr.oid, which holds on every row, while a supplied value becomes a quoted literal
            // such as pr.oid = '16384'. {4} (argument count) and {5} (return type oid) are cast to
            // varchar so that LIKE can apply to them.
            return ExecuteQuery(connection, "Functions",
                  "SELECT '" + connection.Database + "' as Database, pr.proname as name,\r\n" +
                  "                      TYPNS.nspname AS Schema, \r\n" +
                  "                      pg_get_userbyid(proowner) as Definer,\r\n" +
                  "                      lanname as Language,\r\n" +
                  "                      pronargs as ArgumentCount,\r\n" +
                  "                      prorettype as ReturnTypeOid,\r\n" +
                  "                      TYP.typname as ReturnType, \r\n" +
                  "                      pr.oid as OID,\r\n" +
                  "                      proargtypes as ArgumentTypes,\r\n" +
                  "                      prosrc as Body,\r\n" +
                  "                      probin as BinInf,\r\n" +
                  "                      proacl as ACL,\r\n" +
                  "                      prosecdef as IssecurityDefiner,\r\n" +
                  "                      proisstrict as IsStrict,\r\n" +
                  "                      proretset as IsReturnSet,\r\n" +
                  "                      provolatile as Volatile,\r\n" +
                  "                      description as Comment\r\n" +
                  "                    FROM pg_proc pr\r\n" +
                  "                      JOIN pg_namespace TYPNS ON TYPNS.oid = pr.pronamespace\r\n" +
                  "                      JOIN pg_language LNG ON LNG.oid = prolang\r\n" +
                  "                      LEFT OUTER JOIN pg_description des ON des.objoid = pr.oid\r\n" +
                  "                      LEFT OUTER JOIN pg_type TYP ON TYP.oid = prorettype\r\n" +
                  "                    WHERE proisagg = FALSE \r\n" +
                  "                     AND NOT TYPNS.nspname LIKE 'pg\\_temp\\_%%'\r\n" +
                  "                     AND NOT TYPNS.nspname like 'pg\\_%'\r\n" +
                  "                     AND NOT TYPNS.nspname like 'information_schema'\r\n" +
                  "                      AND typname <> 'trigger'\r\n" +
                  "                      AND TYPNS.nspname like {0} \r\n" +
                  "                      AND pr.proname  like {1} \r\n" +
                  "                      AND pg_get_userbyid(proowner)::varchar like {2} \r\n" +
                  "                      AND pr.oid = {7} \r\n" +
                  "                      AND lanname::varchar  like {3} \r\n" +
                  "                      AND pronargs::varchar like {4} \r\n" +
                  "                      AND prorettype::varchar like {5} \r\n" +
                  "                      AND TYP.typname like {6}\r\n" +
                  "                    ORDER BY proname, schema, OID;",
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'", "'%'", "'%'", "'%'", "pr.oid" });
        }

        /// <summary>
        /// One row per aggregate, with its transition and final functions and its input, transition
        /// and result types. For each type, an array type (typlen -1 with a non-zero typelem) is
        /// shown as its element name plus '[]', for example int4[]. Placeholders: {0} aggregate
        /// name, {1} owner name.
        /// </summary>
        private DataTable GetAggregateFunctions(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "Aggreagate",
                  "SELECT \r\n" +
                  "        proname AS Function, \r\n" +
                  "        pg_get_userbyid(proowner) AS Definer, \r\n" +
                  "        aggfnoid::oid as OID, \r\n" +
                  "        aggtransfn as TransitionFunction,\r\n" +
                  "        aggfinalfn as FinalFunction, \r\n" +
                  "        proargtypes[0] AS BaseTypeOID, \r\n" +
                  "        CASE WHEN (ti.typlen = -1 AND ti.typelem != 0) THEN \r\n" +
                  "        (SELECT at.typname FROM pg_type at WHERE at.oid = ti.typelem) || '[]'  ELSE ti.typname END as inputTypeName,\r\n" +
                  "        aggtranstype as TransitionTypeOID ,\r\n" +
                  "        CASE WHEN (tt.typlen = -1 AND tt.typelem != 0) THEN (SELECT at.typname FROM pg_type at WHERE at.oid = tt.typelem) || '[]' \r\n" +
                  "        ELSE tt.typname END as transname, prorettype AS aggfinaltype, \r\n" +
                  "        CASE WHEN (tf.typlen = -1 AND tf.typelem != 0) THEN (SELECT at.typname FROM pg_type at WHERE at.oid = tf.typelem) || '[]' ELSE tf.typname END as FinalTypeName,\r\n" +
                  "        agginitval as InitValues, \r\n" +
                  "        description as Comment\r\n" +
                  "        FROM pg_aggregate ag JOIN pg_proc pr ON pr.oid = ag.aggfnoid\r\n" +
                  "        JOIN pg_type ti on ti.oid=proargtypes[0]\r\n" +
                  "        JOIN pg_type tt on tt.oid=aggtranstype\r\n" +
                  "        JOIN pg_type tf on tf.oid=prorettype\r\n" +
                  "        LEFT OUTER JOIN pg_description des ON des.objoid=aggfnoid::oid\r\n" +
                  "        WHERE \r\n" +
                  "        proname like {0} and\r\n" +
                  "        pg_get_userbyid(proowner)::varchar like {1}\r\n" +
                  "        ORDER BY Function, Definer",
               restrictions, new string[] { "'%'", "'%'" });
        }

        /// <summary>
        /// nsptyp ranks pg_temp_ schemas as 1, other pg_ schemas as 0 and everything else as 2.
        /// Ordering by it puts system schemas first and user schemas last, each group sorted by
        /// name. information_schema is left out. Placeholders: {0} schema name, {1} owner, both
        /// defaulting to '%'.
        /// </summary>
        private DataTable GetSchemas(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "Schemas",
                  "\r\n" +
                  "        SELECT \r\n" +
                  "          CASE \r\n" +
                  "          WHEN nspname LIKE 'pg\\_temp\\_%%' THEN 1\r\n" +
                  "          WHEN nspname like 'pg\\_%' THEN 0\r\n" +
                  "          ELSE 2  END AS nsptyp,\r\n" +
                  "          nsp.nspname as Name,\r\n" +
                  "          pg_get_userbyid(nspowner) AS Definer, \r\n" +
                  "          nsp.oid as OID,\r\n" +
                  "          nspacl as ACL, \r\n" +
                  "          has_schema_privilege(nsp.oid, 'CREATE') as cancreate,\r\n" +
                  "          description as Comment\r\n" +
                  "        FROM pg_namespace nsp\r\n" +
                  "        LEFT OUTER JOIN pg_description des ON des.objoid=nsp.oid\r\n" +
                  "        WHERE (\r\n" +
                  "          nsp.nspname LIKE {0} \r\n" +
                  "          AND nsp.nspname NOT IN ('information_schema') \r\n" +
                  "          AND  pg_get_userbyid(nspowner)::varchar  like {1}) \r\n" +
                  "        ORDER BY 1, nspname;",
                restrictions, new string[] { "'%'", "'%'" });
        }

        /// <summary>
        /// Lists unique constraints (contype u). Unlike the primary-key query, the constraint name
        /// comes first: {0} key name, {1} schema (default current_schema()), {2} table, {3}
        /// constraint oid as text.
        /// </summary>
        private DataTable GetUniqueKeys(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "UniqueKeys",
                  "select \r\n" +
                  "        conname as Name,\r\n" +
                  "        nspname as Schema,\r\n" +
                  "        relname as Table, \r\n" +
                  "        pg_constraint.oid as oid,\r\n" +
                  "        conkey as ColumnIndexes\r\n" +
                  "\r\n" +
                  "        from pg_constraint \r\n" +
                  "        inner join pg_namespace on connamespace= pg_namespace.oid\r\n" +
                  "        inner join pg_class on conrelid = pg_class.oid\r\n" +
                  "\r\n" +
                  "        where contype = 'u' and \r\n" +
                  "        conname like {0} and\r\n" +
                  "        nspname like {1} and\r\n" +
                  "        relname like {2} and \r\n" +
                  "        pg_constraint.oid::varchar like {3} order by 1 \r\n",
               restrictions, new string[] { "'%'", "current_schema()", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists primary-key constraints (contype p). Placeholders: {0} schema (default
        /// current_schema()), {1} table, {2} constraint name, {3} constraint oid as text.
        /// ColumnIndexes is conkey, the key's column numbers in key order.
        /// </summary>
        private DataTable GetPrimaryKeys(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "PrimaryKeys",
                  "SELECT\r\n" +
                  "          conname as Name,\r\n" +
                  "          nspname as Schema,\r\n" +
                  "          relname as Table, \r\n" +
                  "          pg_constraint.oid as oid,\r\n" +
                  "          conkey as ColumnIndexes\r\n" +
                  "\r\n" +
                  "        FROM pg_constraint \r\n" +
                  "          INNER JOIN pg_namespace ON connamespace = pg_namespace.oid\r\n" +
                  "          INNER JOIN pg_class ON conrelid = pg_class.oid\r\n" +
                  "\r\n" +
                  "        WHERE contype = 'p' \r\n" +
                  "          AND conname like {2} \r\n" +
                  "          AND nspname like {0} \r\n" +
                  "          AND relname like {1} \r\n" +
                  "          AND pg_constraint.oid::varchar like {3} \r\n" +
                  "        ORDER BY 1 ", restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Each foreign key (a) is paired with the primary key (b) of the table it references,
        /// found through confrelid. A foreign key whose referenced table has no primary key yields
        /// no row. Placeholders: {0} schema, {1} table, {2} key name, {3} key oid as text.
        /// </summary>
        private DataTable GetForeignKeys(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "ForeignKeys",
                  "SELECT\r\n" +
                  "          a.conname as Name,\r\n" +
                  "          ns.nspname as Schema,\r\n" +
                  "          mycl.relname as Table, \r\n" +
                  "          b.conname as ReferencedKey,\r\n" +
                  "          frns.nspname as ReferencedSchema,\r\n" +
                  "          frcl.relname as ReferencedTable,\r\n" +
                  "          a.oid as Oid,\r\n" +
                  "          a.conkey as ColumnIndexes,\r\n" +
                  "          a.confkey as ForeignColumnIndexes,\r\n" +
                  "          a.confupdtype as UpdateActionCode,\r\n" +
                  "          a.confdeltype as DeleteActionCode, \r\n" +
                  "          a.confmatchtype as ForeignKeyMatchType,\r\n" +
                  "          a.condeferrable as IsDeferrable,\r\n" +
                  "          a.condeferred as Iscondeferred \r\n" +
                  "          FROM pg_constraint a\r\n" +
                  "          inner join pg_constraint b on a.confrelid = b.conrelid\r\n" +
                  "          INNER JOIN pg_namespace ns ON a.connamespace= ns.oid\r\n" +
                  "          INNER JOIN pg_class mycl ON a.conrelid = mycl.oid\r\n" +
                  "          LEFT OUTER JOIN pg_class frcl ON a.confrelid = frcl.oid \r\n" +
                  "          INNER JOIN pg_namespace frns ON frcl.relnamespace= frns.oid\r\n" +
                  "        WHERE a.contype = 'f' \r\n" +
                  "          AND b.contype = 'p'\r\n" +
                  "          AND a.oid::varchar like {3} \r\n" +
                  "          AND a.conname like {2} \r\n" +
                  "          AND ns.nspname like {0} \r\n" +
                  "          AND mycl.relname like {1} \r\n" +
                  "        ORDER BY 1",
               restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Expands each foreign key into one row per column pair, giving the local column name, the
        /// referenced column name and a zero-based position. The outer reader lists the
        /// constraints. For each constraint, two follow-up readers run on the same connection while
        /// the outer reader stays open.
        /// </summary>
        private DataTable GetForeignKeyColumns(DbConnection connection, string[] restrictions)
        {
            // Position is Int16, and the loop below fills it as a short counter.
            DataTable foreignKeyColumns = new DataTable("IndexColumns");
            foreignKeyColumns.Columns.Add("Schema", typeof(String));
            foreignKeyColumns.Columns.Add("Table", typeof(String));
            foreignKeyColumns.Columns.Add("ForeignKey", typeof(String));
            foreignKeyColumns.Columns.Add("Name", typeof(String));
            foreignKeyColumns.Columns.Add("RefColumn", typeof(String));
            foreignKeyColumns.Columns.Add("Position", typeof(Int16));

            // Placeholders: {0} schema (default current_schema()), {1} table, {2} constraint name.
            // This ExecuteReader overload keeps the default for both null and empty restrictions.
            using (IDataReader rdr = ExecuteReader(connection,
                  "SELECT\r\n" +
                  "          nspname as Schema,\r\n" +
                  "          cl.relname as Table, \r\n" +
                  "          clr.relname as RefTableName, \r\n" +
                  "          conname as Name,\r\n" +
                  "          conkey as ColumnIndexes,\r\n" +
                  "          confkey as ColumnRefIndexes,\r\n" +
                  "          conrelid as RelOid,\r\n" +
                  "          confrelid as RefRelOid\r\n" +
                  "        FROM pg_constraint\r\n" +
                  "          INNER JOIN pg_namespace ON connamespace = pg_namespace.oid\r\n" +
                  "          INNER JOIN pg_class cl ON conrelid = cl.oid\r\n" +
                  "          INNER JOIN pg_class clr ON confrelid = clr.oid\r\n" +
                  "        WHERE contype = 'f' \r\n" +
                  "          AND conname like {2} \r\n" +
                  "          AND nspname like {0}\r\n" +
                  "          AND cl.relname like {1}\r\n" +
                  "        order by 1 ", restrictions, new string[] { "current_schema()", "'%'", "'%'" }))
            {
                while (rdr.Read())
                {
                    // The conkey text comes as a brace list. Dropping the first and last
                    // characters and wrapping the rest in parentheses makes an SQL IN list, so
                    // "{3,1}" becomes "(3,1)". confkey is handled the same way on the next lines.
                    string keyAttributes = rdr.GetString(4);
                    keyAttributes = string.Format("({0})", keyAttributes.Substring(1, keyAttributes.Length - 2));
                    string refkeyAttributes = rdr.GetString(5);
                    refkeyAttributes = string.Format("({0})", refkeyAttributes.Substring(1, refkeyAttributes.Length - 2));

                    // Looks up the local column names. attrelid is the constrained table (RelOid),
                    // and attnum must be in the key list. keypos is the 1-based offset of ,n,
                    // inside ,list, so ordering by it restores key order. For the list 3,1 the
                    // search text is ,3,1, : attnum 3 is found at 1 and attnum 1 at 3, so 3 comes
                    // first.
                    IDataReader rdrKeys = ExecuteReader(connection, string.Format(
                          "SELECT DISTINCT attname AS Name, attnum, position(',' || attnum::text || ',' in ',{2},') AS keypos\r\n" +
                          "              FROM pg_attribute JOIN pg_class  ON oid = attrelid\r\n" +
                          "              WHERE attnum > 0\r\n" +
                          "                AND attisdropped IS FALSE\r\n" +
                          "                AND attrelid = {0}\r\n" +
                          "                AND attnum in {1}\r\n" +
                          "              ORDER BY keypos",
                          Convert.ToString(rdr.GetValue(6)), keyAttributes, keyAttributes.Trim('(', ')')));

                    // The same lookup on the referenced table (RefRelOid) using confkey, so the
                    // referenced names come out in the referenced key's own order.
                    IDataReader rdrKeys_2 = ExecuteReader(connection, string.Format(
                          "SELECT DISTINCT attname AS Name, attnum, position(',' || attnum::text || ',' in ',{2},') AS keypos\r\n" +
                          "              FROM pg_attribute JOIN pg_class  ON oid = attrelid\r\n" +
                          "              WHERE attnum > 0\r\n" +
                          "                AND attisdropped IS FALSE\r\n" +
                          "                AND attrelid = {0}\r\n" +
                          "                AND attnum in {1}\r\n" +
                          "              ORDER BY keypos",
                          Convert.ToString(rdr.GetValue(7)), refkeyAttributes, refkeyAttributes.Trim('(', ')')));

                    try
                    {
                        Int16 position = 0;
                        // Local and referenced columns are paired by reading both readers in step.
                        // Each query is ordered by the column's place in the key, so the pairs
                        // follow key order, and the loop stops when the shorter list ends. Position is
                        // zero-based.
                        while (rdrKeys.Read() && rdrKeys_2.Read())
                        {
                            DataRow dr = foreignKeyColumns.NewRow();
                            dr["Schema"] = rdr.GetString(0);
                            dr["Table"] = rdr.GetString(1);
                            dr["ForeignKey"] = rdr.GetString(3);
                            dr["Name"] = rdrKeys.GetString(0);
                            dr["RefColumn"] = rdrKeys_2.GetString(0);
                            dr["Position"] = position;

                            foreignKeyColumns.Rows.Add(dr);
                            position++;
                        }
                    }
                    finally
                    {
                        // Both inner readers are closed even when building a row throws, and
                        // before the outer reader moves on to the next constraint.
                        rdrKeys.Close();
                        rdrKeys_2.Close();
                    }
                }
            }
            return foreignKeyColumns;
        }

        /// <summary>
        /// Lists relations of relkind v, leaving out the pg_-prefixed schemas and
        /// information_schema. The database name is again a literal column. Placeholders: {0}
        /// schema (default current_schema()), {1} view name, {2} owner name.
        /// </summary>
        private DataTable GetViews(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Views",
                  "SELECT '" + connection.Database + "' as Database, relname as Name,\r\n" +
                  "            ns.nspname as Schema,\r\n" +
                  "            pg_get_userbyid(relowner) AS definer,\r\n" +
                  "            rel.oid as Oid,\r\n" +
                  "            relacl as ACL,\r\n" +
                  "            relhasoids as HasOids,\r\n" +
                  "            relhassubclass as HasSubtables,\r\n" +
                  "            reltuples as RowNumber, \r\n" +
                  "            description as Comment, \r\n" +
                  "            relnatts as ColumnNumber,\r\n" +
                  "            reltriggers as TriggersNumber,\r\n" +
                  "            conname as Constraint,\r\n" +
                  "            conkey as ColumnConstrainsIndexes\r\n" +
                  "          FROM pg_class rel\r\n" +
                  "            inner join pg_namespace ns on relnamespace = ns.oid\r\n" +
                  "            LEFT OUTER JOIN pg_description des ON des.objoid=rel.oid AND des.objsubid=0\r\n" +
                  "            LEFT OUTER JOIN pg_constraint c ON c.conrelid=rel.oid AND c.contype='p'\r\n" +
                  "          WHERE relkind = 'v'  \r\n" +
                  "            AND NOT ns.nspname LIKE 'pg\\_temp\\_%%'\r\n" +
                  "            AND NOT ns.nspname like 'pg\\_%'\r\n" +
                  "            AND NOT ns.nspname like 'information_schema'\r\n" +
                  "            and ns.nspname like {0} \r\n" +
                  "            and relname like {1} \r\n" +
                  "            and pg_get_userbyid(relowner)::varchar like {2}\r\n" +
                  "            ORDER BY relname",
                restrictions, new string[] { "current_schema()", "'%'", "'%'" });
        }

        /// <summary>
        /// One row per pg_inherits link. mycl is the child table and c the parent. NestedCount is
        /// inhseqno, the parent's place in the child's parent list when there is more than one
        /// parent. Placeholders: {0} child name, {1} child schema (default current_schema()), {2}
        /// parent name, {3} parent schema, {4} inhseqno as text, {5} child oid as text.
        /// </summary>
        private DataTable GetNestedTables(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "NestedTables",
                  "SELECT \r\n" +
                  "          mycl.relname as name,\r\n" +
                  "          myns.nspname as Schema,\r\n" +
                  "          c.relname as ParentTable,\r\n" +
                  "          n.nspname as ParentSchema,\r\n" +
                  "          mycl.oid as oid,\r\n" +
                  "          inhseqno as NestedCount\r\n" +
                  "            FROM pg_inherits i\r\n" +
                  "            JOIN pg_class c ON c.oid = i.inhparent\r\n" +
                  "            JOIN pg_namespace n ON n.oid=c.relnamespace\r\n" +
                  "                    join pg_class mycl on inhrelid = mycl.oid\r\n" +
                  "            JOIN pg_namespace myns ON myns.oid= mycl.relnamespace\r\n" +
                  "         where  mycl.relname like {0} and\r\n" +
                  "          myns.nspname like {1} and\r\n" +
                  "          c.relname like {2} and\r\n" +
                  "          n.nspname like {3} and\r\n" +
                  "          inhseqno::varchar like {4}  and \r\n" +
                  "          mycl.oid::varchar like {5}  \r\n" +
                  "          ORDER BY inhseqno\r\n" +
                  "  ",
                  restrictions, new string[] { "'%'", "current_schema()", "'%'", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists rewrite rules with their table, schema, table kind and event. ev_type '1' to '3'
        /// map to SELECT, UPDATE and INSERT, and any other value reads as DELETE. Placeholders: {0}
        /// rule name, {1} table, {2} schema (default current_schema()), {3} rule oid as text.
        /// </summary>
        private DataTable GetRules(DbConnection connection, String[] restrictions)
        {
            // The definition column depends on the connection. With ProtocolVersion.Ver30 it is
            // pg_get_ruledef with pretty-printing; otherwise it is null, so the column exists
            // either way.
            string queryString = "SELECT \r\n" +
                  "          rulename as Name, \r\n" +
                  "          cl.relname as Table, \r\n" +
                  "          nspname as Schema,\r\n" +
                  "          rw.oid as Oid,\r\n" +
                  "          case when relkind='r' then 'ordinary table'\r\n" +
                  "          when relkind='i' then 'index'\r\n" +
                  "          when relkind='S' then 'sequence'\r\n" +
                  "          when relkind='v' then 'view'\r\n" +
                  "          when relkind='c' then 'composite type'\r\n" +
                  "          when relkind='s' then 'special'\r\n" +
                  "          else 'TOAST table' end as tableType,\r\n" +
              (((PgSqlConnection)connection).ProtocolVersion == ProtocolVersion.Ver30 ?
                  " pg_get_ruledef(rw.oid, true) AS definition, " :
                  " null AS definition, ") +
                  "\r\n" +
                  "          is_instead as IsInstead,\r\n" +
                  "          case when ev_type=1::char then 'SELECT'\r\n" +
                  "          when ev_type=2::char then 'UPDATE'\r\n" +
                  "          when ev_type=3::char then 'INSERT'\r\n" +
                  "          else 'DELETE' end  as EventType, \r\n" +
                  "          ev_action as ActionQueryTree, \r\n" +
                  "          ev_qual as ExpressionTree,\r\n" +
                  "          description as Comment\r\n" +
                  "          FROM pg_rewrite rw\r\n" +
                  "          JOIN pg_class cl ON cl.oid=rw.ev_class\r\n" +
                  "          JOIN pg_namespace nsp ON nsp.oid=cl.relnamespace\r\n" +
                  "          LEFT OUTER JOIN pg_description des ON des.objoid=rw.oid\r\n" +
                  "          where rw.oid::varchar like {3} and\r\n" +
                  "          rulename like {0} and\r\n" +
                  "          cl.relname like {1} and\r\n" +
                  "          nspname like {2}\r\n" +
                  "          ORDER BY rulename";

            return ExecuteQuery(connection, "Rules",
                  queryString,
                restrictions, new string[] { "'%'", "'%'", "current_schema()", "'%'" });
        }

        /// <summary>
        /// Lists sequences (relkind S). The schema is reached through a pg_depend row of type 'n'
        /// whose referenced object is the namespace, not through relnamespace. Placeholders: {0}
        /// schema (default current_schema()), {1} name, {2} owner, {3} oid as text.
        /// </summary>
        private DataTable GetSequences(DbConnection connection, string[] restrictions)
        {
            return ExecuteQuery(connection, "Sequences",
                  "SELECT\r\n" +
                  "            ns.nspname as Schema,\r\n" +
                  "            relname as Name,\r\n" +
                  "            cl.oid as OID,\r\n" +
                  "            pg_get_userbyid(relowner) AS Definer,\r\n" +
                  "            relacl as ACL,\r\n" +
                  "            description as Comment\r\n" +
                  "          FROM pg_class cl\r\n" +
                  "            JOIN pg_depend dep on dep.objid = cl.oid\r\n" +
                  "            JOIN pg_namespace ns ON ns.oid=dep.refobjid\t\r\n" +
                  "            LEFT OUTER JOIN pg_description des ON des.objoid=cl.oid\r\n" +
                  "          WHERE relkind = 'S' \r\n" +
                  "            and dep.deptype = 'n' \r\n" +
                  "            and ns.nspname like {0}\r\n" +
                  "            and relname like {1}\r\n" +
                  "            and cl.oid::varchar like {3} \r\n" +
                  "            and pg_get_userbyid(relowner)::varchar like {2}\r\n" +
                  "          ORDER BY relname",
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists functions whose return type is named trigger. Here Schema is the namespace of that
        /// return type (TYP.typnamespace), not pronamespace as in GetFunctions. Placeholders: {0}
        /// function name, {1} schema (default current_schema()), {2} owner, {3} language, {4}
        /// argument count as text, {5} oid as text.
        /// </summary>
        private DataTable GetTriggers(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Triggers",
                  "SELECT \r\n" +
                  "                      pr.proname as name,\r\n" +
                  "                      TYPNS.nspname AS Schema, \r\n" +
                  "                      pg_get_userbyid(proowner) as Definer,\r\n" +
                  "                      lanname as Language,\r\n" +
                  "                      pronargs as ArgumentCount,\r\n" +
                  "                      pr.oid as OID,\r\n" +
                  "                      proargtypes as ArgumentTypes,\r\n" +
                  "                      --proargnames as Arguments,\r\n" +
                  "                      prosrc as Body,\r\n" +
                  "                      probin as BinInf,\r\n" +
                  "                      proacl as ACL,\r\n" +
                  "                      prosecdef as IssecurityDefiner,\r\n" +
                  "                      proisstrict as IsStrict,\r\n" +
                  "                      proretset as IsReturnSet,\r\n" +
                  "                      provolatile as Volatile,\r\n" +
                  "                      description as Comment\r\n" +
                  "                      FROM pg_proc pr\r\n" +
                  "                      JOIN pg_type TYP ON TYP.oid=prorettype\r\n" +
                  "                      JOIN pg_namespace TYPNS ON TYPNS.oid=TYP.typnamespace\r\n" +
                  "                      JOIN pg_language LNG ON LNG.oid=prolang\r\n" +
                  "                      LEFT OUTER JOIN pg_description des ON des.objoid=pr.oid\r\n" +
                  "                      WHERE proisagg = FALSE   AND typname = 'trigger' and\r\n" +
                  "                      pr.oid::varchar like {5} and\r\n" +
                  "                      pr.proname  like {0} and\r\n" +
                  "                      TYPNS.nspname like {1} and\r\n" +
                  "                      pg_get_userbyid(proowner)::varchar like {2} and\r\n" +
                  "                      lanname::varchar like {3} and\r\n" +
                  "                      pronargs::varchar like {4} \r\n" +
                  "                      ORDER BY proname, schema;",
                restrictions, new string[] { "'%'", "current_schema()", "'%'", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists pg_type entries with typtype, typalign and typstorage codes spelled out as words;
        /// a typtype outside b, d, c and p yields a null Type. The {3} restriction is matched
        /// against the raw one-letter typtype code, not against the word shown. Placeholders: {0}
        /// schema (default current_schema()), {1} name, {2} owner, {4} oid as text.
        /// </summary>
        private DataTable GetTypes(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Types",
                  "SELECT \r\n" +
                  "            typname as name,\r\n" +
                  "            n.nspname as Schema,\r\n" +
                  "            pg_get_userbyid(typowner) as Definer,\r\n" +
                  "            typlen as Length,\r\n" +
                  "            t.oid as oid,\r\n" +
                  "            typbyval as IsReferenceType,\r\n" +
                  "            case when typtype = 'b' then 'base'\r\n" +
                  "              when typtype = 'd' then 'domain'\r\n" +
                  "              when typtype = 'c' then 'composite'\r\n" +
                  "              when typtype = 'p' then 'pseudo'\r\n" +
                  "            end as Type,\r\n" +
                  "            case when typalign = 'c' then 'char' \r\n" +
                  "              when typalign = 's' then 'short' \r\n" +
                  "              when typalign = 'i' then 'int' \r\n" +
                  "              else 'double'\r\n" +
                  "            end as alignment,\r\n" +
                  "            case when typstorage = 'p' then 'plain' \r\n" +
                  "              when typstorage = 'e' then 'secondary' \r\n" +
                  "              when typstorage = 'm' then 'compressed inline' \r\n" +
                  "              else 'secondary or compressed inline'\r\n" +
                  "            end as ValueStorage,\r\n" +
                  "            typdefault as DefaultValue,\r\n" +
                  "            description as comment\r\n" +
                  "          FROM pg_type t  LEFT OUTER JOIN pg_description des ON des.objoid = t.oid, pg_namespace n \r\n" +
                  "          WHERE t.typnamespace = n.oid \r\n" +
                  "            and t.oid::varchar like {4} \r\n" +
                  "            and typname like {1} \r\n" +
                  "            and n.nspname like {0} \r\n" +
                  "            and pg_get_userbyid(typowner)::varchar like {2} \r\n" +
                  "            and typtype::varchar like {3}\r\n" +
                  "          ORDER BY name\r\n        ",
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists operators with their operand, result, commutator and negator names and their
        /// implementation functions. Every referenced item except the result type is outer-joined,
        /// so an operator with no left operand still appears with a null lefttype.
        /// </summary>
        private DataTable GetOperators(DbConnection connection, String[] restrictions)
        {
            string operatorCMD = "";
            // Servers whose normalized version sorts at or after "08.03" get the shorter query.
            // The older query also joins the four sort and comparison operator columns of
            // pg_operator and returns their names.
            if (string.Compare(((PgSqlConnection)connection).InnerConnection.ServerVersionNormalized, "08.03") >= 0)
                operatorCMD = "SELECT \r\n" +
                        "                        op.oprname as Name,\r\n" +
                        "                        op.oid as OID,\r\n" +
                        "                        pg_get_userbyid(op.oprowner) as Definer,\r\n" +
                        "                        case when op.oprkind = 'b' then 'both'\r\n" +
                        "                        when op.oprkind = 'l' then 'left'\r\n" +
                        "                        else 'right'\r\n" +
                        "                        end as Kind,\r\n" +
                        "                        op.oprcanhash as IsSupportHasJoin,\r\n" +
                        "                        op.oprleft as LeftTypeOID,\r\n" +
                        "                        op.oprright as RightTypeOID,\r\n" +
                        "                        lt.typname as lefttype, \r\n" +
                        "                        rt.typname as righttype, \r\n" +
                        "                        et.typname as resulttype,\r\n" +
                        "                        co.oprname as commonoperator,\r\n" +
                        "                        ne.oprname as negativegoperator,\r\n" +
                        "                        op.oprcode as operFunction, \r\n" +
                        "                        op.oprjoin as joinFunction, \r\n" +
                        "                        op.oprrest as restrFunction, \r\n" +
                        "                        description as comment\r\n" +
                        "                        FROM pg_operator op\r\n" +
                        "                        LEFT OUTER JOIN pg_type lt ON lt.oid=op.oprleft\r\n" +
                        "                        LEFT OUTER JOIN pg_type rt ON rt.oid=op.oprright\r\n" +
                        "                        JOIN pg_type et on et.oid=op.oprresult\r\n" +
                        "                        LEFT OUTER JOIN pg_operator co ON co.oid=op.oprcom\r\n" +
                        "                        LEFT OUTER JOIN pg_operator ne ON ne.oid=op.oprnegate\r\n" +
                        "                        LEFT OUTER JOIN pg_description des ON des.objoid=op.oid\r\n" +
                        "                      WHERE \r\n" +
                        "                      op.oid::varchar like {1} and\r\n" +
                        "                      op.oprname like {0}\r\n" +
                        "                      ORDER BY op.oprname";
            else
                operatorCMD = "SELECT \r\n" +
                        "                        op.oprname as Name,\r\n" +
                        "                        op.oid as OID,\r\n" +
                        "                        pg_get_userbyid(op.oprowner) as Definer,\r\n" +
                        "                        case when op.oprkind = 'b' then 'both'\r\n" +
                        "                        when op.oprkind = 'l' then 'left'\r\n" +
                        "                        else 'right'\r\n" +
                        "                        end as Kind,\r\n" +
                        "                        op.oprcanhash as IsSupportHasJoin,\r\n" +
                        "                        op.oprleft as LeftTypeOID,\r\n" +
                        "                        op.oprright as RightTypeOID,\r\n" +
                        "                        lt.typname as lefttype, \r\n" +
                        "                        rt.typname as righttype, \r\n" +
                        "                        et.typname as resulttype,\r\n" +
                        "                        co.oprname as commonoperator,\r\n" +
                        "                        ne.oprname as negativegoperator,\r\n" +
                        "                        lso.oprname as leftsortoperator,\r\n" +
                        "                        rso.oprname as rightsortoperator,\r\n" +
                        "                        lco.oprname as lscmpoperator, \r\n" +
                        "                        gco.oprname as gtcmpoperator,\r\n" +
                        "                        op.oprcode as operFunction, \r\n" +
                        "                        op.oprjoin as joinFunction, \r\n" +
                        "                        op.oprrest as restrFunction, \r\n" +
                        "                        description as comment\r\n" +
                        "                        FROM pg_operator op\r\n" +
                        "                        LEFT OUTER JOIN pg_type lt ON lt.oid=op.oprleft\r\n" +
                        "                        LEFT OUTER JOIN pg_type rt ON rt.oid=op.oprright\r\n" +
                        "                        JOIN pg_type et on et.oid=op.oprresult\r\n" +
                        "                        LEFT OUTER JOIN pg_operator co ON co.oid=op.oprcom\r\n" +
                        "                        LEFT OUTER JOIN pg_operator ne ON ne.oid=op.oprnegate\r\n" +
                        "                        LEFT OUTER JOIN pg_operator lso ON lso.oid=op.oprlsortop\r\n" +
                        "                        LEFT OUTER JOIN pg_operator rso ON rso.oid=op.oprrsortop\r\n" +
                        "                        LEFT OUTER JOIN pg_operator lco ON lco.oid=op.oprltcmpop\r\n" +
                        "                        LEFT OUTER JOIN pg_operator gco ON gco.oid=op.oprgtcmpop\r\n" +
                        "                        LEFT OUTER JOIN pg_description des ON des.objoid=op.oid\r\n" +
                        "                      WHERE \r\n" +
                        "                      op.oid::varchar like {1} and\r\n" +
                        "                      op.oprname like {0}\r\n" +
                        "                      ORDER BY op.oprname";

            // Both queries take the same placeholders: {0} operator name, {1} operator oid as
            // text, both defaulting to '%'.
            return ExecuteQuery(connection, "Operators",
                  operatorCMD,
                restrictions, new string[] { "'%'", "'%'" });
        }

        /// <summary>
        /// Lists operator classes with their schema, owner, input and key type names, access method
        /// and default flag. The column that links an operator class to its access method is chosen
        /// by server version and inserted into the SQL as an identifier.
        /// </summary>
        private DataTable GetOperatorClasses(DbConnection connection, String[] restrictions)
        {
            string acccmName = "";
            // Servers sorting at or after "08.03" link through opcmethod; older ones through
            // opcamid.
            if (string.Compare(((PgSqlConnection)connection).InnerConnection.ServerVersionNormalized, "08.03") >= 0)
                acccmName = "opcmethod";
            else
                acccmName = "opcamid";

            // The column name travels as the seventh default, so {6} renders as am.oid=opcmethod
            // or am.oid=opcamid without quotes. Positions 0 to 5 are the restrictions: schema
            // (default current_schema()), owner, input type, key type, access method, oid as text.
            return ExecuteQuery(connection, "OperatorClasses",
                  "SELECT \r\n" +
                  "                      ns.nspname as Schema,\r\n" +
                  "                      pg_get_userbyid(op.opcowner) as Definer,\r\n" +
                  "                      it.typname as intypename,\r\n" +
                  "                      dt.typname as keytypename,\r\n" +
                  "                      op.oid as OID,\r\n" +
                  "                      amname as AccessMethod,\r\n" +
                  "                      op.opcdefault as IsDefault\r\n" +
                  "                      FROM pg_namespace ns,\r\n" +
                  "                      pg_opclass op\r\n" +
                  "                      JOIN pg_am am ON am.oid={6}\r\n" +
                  "                      JOIN pg_type it ON it.oid=opcintype\r\n" +
                  "                      LEFT OUTER JOIN pg_type dt ON dt.oid=opckeytype\r\n" +
                  "                      where  ns.oid = opcnamespace and\r\n" +
                  "                      op.oid::varchar like {5} and\r\n" +
                  "                      ns.nspname like {0} and\r\n" +
                  "                      pg_get_userbyid(op.opcowner)::varchar like {1} and\r\n" +
                  "                      it.typname  like {2} and\r\n" +
                  "                      dt.typname  like {3} and\r\n" +
                  "                      amname  like {4}\r\n" +
                  "                      ORDER BY opcname;\r\n",
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'", "'%'", "'%'", acccmName });
        }

        /// <summary>
        /// Lists domains (typtype d). b is the base type, or the element type when the domain has
        /// array dimensions. The schema comes from a pg_depend row that points at a namespace.
        /// domisdup and baseisdup flag names that occur more than once in pg_type. Placeholders:
        /// {0} schema, then name, owner, base oid, base name, length, typmod, dimensions and oid as
        /// text at {1} to {8}.
        /// </summary>
        private DataTable GetDomains(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Domains",
                  "SELECT \r\n" +
                  "            d.typname as Name,\r\n" +
                  "            pg_get_userbyid(d.typowner) as Definer,\r\n" +
                  "            d.typbasetype as TypeOid, \r\n" +
                  "            b.typname as basetype,\r\n" +
                  "            d.typlen as TypeLength,\r\n" +
                  "            d.typtypmod as TypeMod, \r\n" +
                  "            d.typndims as DimentionsNumber, \r\n" +
                  "            bn.nspname as schema,\r\n" +
                  "            d.oid as OID,\r\n" +
                  "\r\n" +
                  "            d.typdefault as defaultValue,\r\n" +
                  "            description as Comment,\r\n" +
                  "            d.typnotnull as typenotnull,\r\n" +
                  "            d.typdelim as Delimiter, \r\n" +
                  "             \r\n" +
                  "            (SELECT COUNT(1) FROM pg_type t2 WHERE t2.typname=d.typname) > 1 AS domisdup,\r\n" +
                  "            (SELECT COUNT(1) FROM pg_type t3 WHERE t3.typname=b.typname) > 1 AS baseisdup\r\n" +
                  "          FROM pg_type d\r\n" +
                  "            JOIN pg_type b ON b.oid = CASE WHEN d.typndims>0 then d.typelem ELSE d.typbasetype END\r\n" +
                  "            JOIN pg_depend dep ON dep.objid = d.oid\r\n" +
                  "            JOIN pg_namespace bn ON bn.oid=dep.refobjid\r\n" +
                  "            LEFT OUTER JOIN pg_description des ON des.objoid=d.oid\r\n" +
                  "          WHERE d.typtype = 'd' \r\n" +
                  "            and d.oid::varchar like {8} \r\n" +
                  "            and d.typname::varchar like {1} \r\n" +
                  "            and pg_get_userbyid(d.typowner)::varchar like {2} \r\n" +
                  "            and d.typbasetype::varchar like {3} \r\n" +
                  "            and b.typname::varchar like {4} \r\n" +
                  "            and d.typlen::varchar like {5} \r\n" +
                  "            and d.typtypmod::varchar like {6} \r\n" +
                  "            and d.typndims::varchar like {7} \r\n" +
                  "            and bn.nspname::varchar like {0}\r\n" +
                  "          ORDER BY d.typname",
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'", "'%'", "'%'", "'%'", "'%'", "'%'" });
        }

        /// <summary>
        /// Lists casts with source and target type names, the cast function's name and schema,
        /// castcontext and the comment. The schema filter {2} (default current_schema()) tests the
        /// namespace of the cast function. {0} and {1} match the source and target type names.
        /// </summary>
        private DataTable GetCasts(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Casts",
                  "SELECT \r\n" +
                  "                                            st.typname AS SourceType, \r\n" +
                  "                                            tt.typname AS TargetType, \r\n" +
                  "                                            ca.oid as oid, \r\n" +
                  "                                            proname as Function,\r\n" +
                  "                                            ca.castcontext,\r\n" +
                  "                                            nspname as NameSpace, \r\n" +
                  "                                            description as Comment\r\n" +
                  "                                            FROM pg_cast ca\r\n" +
                  "                                            JOIN pg_type st ON st.oid=castsource\r\n" +
                  "                                            JOIN pg_type tt ON tt.oid=casttarget\r\n" +
                  "                                            LEFT JOIN pg_proc pr ON pr.oid=castfunc\r\n" +
                  "                                            LEFT JOIN pg_namespace na ON na.oid=pr.pronamespace\r\n" +
                  "                                            LEFT OUTER JOIN pg_description des ON des.objoid=ca.oid AND des.objsubid=0\r\n" +
                  "                                            where nspname  like {2} and st.typname like {0} and tt.typname like {1}\r\n" +
                  "                                            ORDER BY st.typname, tt.typname",
                restrictions, new string[] { "'%'", "'%'", "current_schema()" });
        }

        /// <summary>
        /// Lists procedural languages only (lanispl), with the trusted flag, ACL, handler function
        /// name and validator name. The handler is inner-joined, and the validator and comment are
        /// outer-joined. Placeholders: {0} language name, {1} oid as text.
        /// </summary>
        private DataTable GetLanguages(DbConnection connection, String[] restrictions)
        {
            return ExecuteQuery(connection, "Languages",
                  "SELECT \r\n" +
                  "                    lan.lanname as Name, \r\n" +
                  "                    lan.oid as OID, \r\n" +
                  "                    lanpltrusted as IsTrusted,\r\n" +
                  "                    lanacl as ACL, \r\n" +
                  "                    hp.proname as Handler, \r\n" +
                  "                    vp.proname as lanval, \r\n" +
                  "                    description as Comment\r\n" +
                  "                    FROM pg_language lan\r\n" +
                  "                    JOIN pg_proc hp on hp.oid=lanplcallfoid\r\n" +
                  "                    LEFT OUTER JOIN pg_proc vp on vp.oid=lanvalidator\r\n" +
                  "                    LEFT OUTER JOIN pg_description des ON des.objoid=lan.oid AND des.objsubid=0\r\n" +
                  "                    WHERE lanispl IS TRUE\r\n" +
                  "                    and lanname like {0} and lan.oid::varchar like {1}\r\n" +
                  "                    ORDER BY lanname",
                restrictions, new string[] { "'%'", "'%'" });
        }

        /// <summary>
        /// The conversions collection is named in GetSchema, but asking for it throws
        /// NotSupportedException.
        /// </summary>
        private DataTable GetConversions(DbConnection connection, String[] restrictions)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expands each index into one row per indexed table column, with its type name, length,
        /// precision, nullability and comment. The outer reader lists the indexes. For each index a
        /// second reader, opened on the same connection while the outer one is still open, fetches
        /// the columns whose attnum is in the index key.
        /// </summary>
        private DataTable GetIndexColumns(DbConnection connection, string[] restrictions)
        {
            DataTable indexColumns = new DataTable("IndexColumns");
            indexColumns.Columns.Add("Schema", typeof(String));
            indexColumns.Columns.Add("Table", typeof(String));
            indexColumns.Columns.Add("Index", typeof(String));
            indexColumns.Columns.Add("Name", typeof(String));
            indexColumns.Columns.Add("Position", typeof(Int16));
            indexColumns.Columns.Add("Typename", typeof(String));
            indexColumns.Columns.Add("Length", typeof(Int64));
            indexColumns.Columns.Add("Precision", typeof(Int32));
            indexColumns.Columns.Add("Nullable", typeof(Boolean));
            indexColumns.Columns.Add("Comment", typeof(String));

            // Placeholders: {0} schema (default current_schema()), {1} table name, {2} index name.
            // A null or empty restriction keeps its default.
            using (IDataReader rdr = ExecuteReader(connection,
                  "Select \r\n" +
                  "            n.nspname as Schema,\r\n" +
                  "            tab.relname as tablename,\r\n" +
                  "            cls.relname as IndexName,\r\n" +
                  "            idx.indkey as Columns,\r\n" +
                  "            idx.indrelid as TableOid\r\n" +
                  "          from pg_index idx\r\n" +
                  "            JOIN pg_class cls ON cls.oid=indexrelid\r\n" +
                  "            JOIN pg_class tab ON tab.oid=indrelid\r\n" +
                  "            JOIN pg_namespace n ON n.oid=tab.relnamespace\r\n" +
                  "          WHERE cls.relname like {2}\r\n" +
                  "            AND n.nspname like {0}\r\n" +
                  "            AND tab.relname like {1}\r\n" +
                  "          ORDER BY cls.relname",
                restrictions, new string[] { "current_schema()", "'%'", "'%'" }))
            {
                while (rdr.Read())
                {
                    // indkey is read as a short array and formatted as an SQL IN list, so the
                    // column numbers 1 and 3 become "(1,3)".
                    string keyAttributes = GetColumnAttributes((short[])rdr.GetValue(3));

                    // attrelid is the indexed table (TableOid). The typmod arithmetic and the
                    // bpchar renaming match GetColumns. The query has no ORDER BY, so rows follow
                    // whatever order the server returns after DISTINCT.
                    IDataReader rdrKeys = ExecuteReader(connection, string.Format(
                          "SELECT DISTINCT\r\n" +
                          "                att.attname AS Name,\r\n" +
                          "                CASE WHEN ty.typname = 'bpchar' THEN 'char' \r\n" +
                          "                  WHEN ty.typname = '_bpchar' THEN '_char' ELSE ty.typname END as TypeName,\r\n" +
                          "                att.attlen as Length,\r\n" +
                          "                CASE WHEN ty.typname Like 'bit' or ty.typname Like 'interval' and att.atttypmod > 0 THEN att.atttypmod \r\n" +
                          "                  WHEN att.atttypmod > 0 THEN att.atttypmod - 4 ELSE att.atttypmod END as Precision,\r\n" +
                          "                CASE WHEN att.attnotnull = 'f' THEN 'true' ELSE 'false' END as Nullable,\r\n" +
                          "                att.attnum as Position,\r\n" +
                          "                description as Commment\r\n" +
                          "              FROM pg_attribute att\r\n" +
                          "                JOIN pg_type ty ON ty.oid=atttypid\r\n" +
                          "                JOIN pg_class cl ON cl.oid=attrelid\r\n" +
                          "                LEFT OUTER JOIN pg_description des ON des.objoid=attrelid AND des.objsubid=attnum\r\n" +
                          "              WHERE attnum > 0 \r\n" +
                          "               AND attisdropped IS FALSE\r\n" +
                          "               AND att.attrelid = {0}\r\n" +
                          "               AND att.attnum in {1}",
                          Convert.ToString(rdr.GetValue(4)), keyAttributes));

                    try
                    {
                        while (rdrKeys.Read())
                        {
                            DataRow dr = indexColumns.NewRow();
                            dr["Schema"] = rdr.GetString(0);
                            dr["Table"] = rdr.GetString(1);
                            dr["Index"] = rdr.GetString(2);
                            dr["Name"] = rdrKeys.GetString(0);
                            dr["Typename"] = rdrKeys.GetString(1);
                            dr["Length"] = rdrKeys.GetInt64(2);
                            dr["Precision"] = rdrKeys.GetInt32(3);
                            dr["Nullable"] = rdrKeys.GetBoolean(4);
                            // Position is the column's number in the table (attnum), not its place
                            // within the index.
                            dr["Position"] = rdrKeys.GetInt16(5);
                            dr["Comment"] = rdrKeys.GetString(6);

                            indexColumns.Rows.Add(dr);
                        }
                    }
                    finally
                    {
                        // The inner reader is disposed even when a row fails, before the outer
                        // reader advances.
                        if (rdrKeys != null)
                            rdrKeys.Dispose();
                    }
                }
            }

            return indexColumns;
        }

        /// <summary>
        /// Lists one row per argument of a single function overload. The function is chosen by
        /// restriction 1 through PgSqlTypeConverter.GetProcOriginName and a 1-based overload
        /// number. Type oids are gathered first and then resolved to names and lengths in one
        /// pg_type query.
        /// </summary>
        private DataTable GetArguments(DbConnection connection, String[] restrictions)
        {
            DataTable methodou = new DataTable("Arguments");
            methodou.Columns.Add("Schema", typeof(String));
            methodou.Columns.Add("Routine", typeof(String));
            methodou.Columns.Add("FunctionOID", typeof(int));
            methodou.Columns.Add("Name", typeof(String));
            methodou.Columns.Add("DataTypeOID", typeof(int));
            methodou.Columns.Add("DataType", typeof(String));
            methodou.Columns.Add("Length", typeof(Int64));
            methodou.Columns.Add("Precision", typeof(byte));
            methodou.Columns.Add("Scale", typeof(int));
            methodou.Columns.Add("Direction", typeof(String));

            int iMethodKind = 0;
            // Without at least a function-name restriction at index 1, the empty table comes back
            // without any query.
            if (restrictions == null || restrictions.Length < 2)
                return methodou;

            // Restriction 1 is replaced in the caller's array by the name GetProcOriginName
            // returns, and iMethodKind receives the number it reports. That rewritten name is what
            // {1} matches below.
            restrictions[1] = PgSqlTypeConverter.GetProcOriginName(restrictions[1], out iMethodKind);
            // A reported 0 is treated as 1, so the first matching overload is taken.
            if (iMethodKind == 0)
                iMethodKind = 1;

            // Maps each argument type oid (int) to a TypeInfo, so every distinct type is looked up
            // once however many arguments use it.
            Hashtable types = new Hashtable();

            string queryString = "";
            bool serverVersionLess08 = false;
            // Servers after "08.00" also read proallargtypes, proargmodes and proargnames, which
            // give OUT and INOUT arguments and names. serverVersionLess08 records which query ran,
            // so the reads below skip columns 5 to 7 when they are absent.
            if (PgSqlTypeConverter.GetNormalizedServerVersion(connection.ServerVersion).CompareTo("08.00") > 0)
                queryString = "SELECT pr.proname as name,\r\n" +
                  "            TYPNS.nspname AS Schema, \r\n" +
                  "            TYP.typname as ReturnType, \r\n" +
                  "            proargtypes as InParams,\r\n" +
                  "            pr.oid as FunctionOID,\r\n" +
                  "            proallargtypes as OutParams,\r\n" +
                  "            proargmodes as ArgumentModes,\r\n" +
                  "            proargnames as ArgumentNames\r\n" +
                  "          FROM pg_proc pr\r\n" +
                  "            JOIN pg_namespace TYPNS ON TYPNS.oid = pr.pronamespace\r\n" +
                  "            LEFT OUTER JOIN pg_type TYP ON TYP.oid = prorettype\r\n" +
                  "          WHERE proisagg = FALSE \r\n" +
                  "            AND typname <> 'trigger'\r\n" +
                  "            AND TYPNS.nspname like {0} \r\n" +
                  "            AND pr.proname  like {1} \r\n" +
                  "            AND pg_get_userbyid(proowner)::varchar like {2} \r\n" +
                  "            AND TYP.typname like {3}\r\n" +
                  "            AND pr.oid = {4} \r\n" +
                  "          ORDER BY proname, FunctionOID;";
            else
            {
                queryString = "SELECT pr.proname as name,\r\n" +
                  "            TYPNS.nspname AS Schema, \r\n" +
                  "            TYP.typname as ReturnType, \r\n" +
                  "            proargtypes as InParams,\r\n" +
                  "            pr.oid as FunctionOID\r\n" +
                  "          FROM pg_proc pr\r\n" +
                  "            JOIN pg_namespace TYPNS ON TYPNS.oid = pr.pronamespace\r\n" +
                  "            LEFT OUTER JOIN pg_type TYP ON TYP.oid = prorettype\r\n" +
                  "          WHERE proisagg = FALSE \r\n" +
                  "            AND typname <> 'trigger'\r\n" +
                  "            AND TYPNS.nspname like {0} \r\n" +
                  "            AND pr.proname  like {1} \r\n" +
                  "            AND pg_get_userbyid(proowner)::varchar like {2} \r\n" +
                  "            AND TYP.typname like {3}\r\n" +
                  "            AND pr.oid = {4} \r\n" +
                  "          ORDER BY proname, FunctionOID;";

                serverVersionLess08 = true;
            }
                

            // Receives the argument names from proargnames; it stays null on older servers or when
            // no names are returned.
            string[] Out = null;
            using (IDataReader rdr = ExecuteReader(connection, queryString,
                restrictions, new string[] { "current_schema()", "'%'", "'%'", "'%'", "pr.oid" }))
            {
                int[] inTags = null;
                int[] outTags = null;
                string outModeArray = "";
                // Reads one row per pass and acts only on the last pass, so iMethodKind picks the
                // Nth overload in proname, FunctionOID order. With 2 and rows A then B, A is read
                // and skipped and B is used. If fewer rows exist, Read fails on the last pass and
                // nothing is added.
                for(int iCounter = 0 ; iCounter < iMethodKind ; iCounter++)
                    if(rdr.Read() && iCounter == iMethodKind - 1)
                    {
                        // proargtypes holds only the input argument types; proallargtypes, read
                        // next on newer servers, holds every argument's type.
                        inTags = ((PgSqlDataReader)rdr).GetValues(3);
                        if(!serverVersionLess08)
                            outTags = ((PgSqlDataReader)rdr).GetValues(5);

                        if (inTags != null || outTags != null)
                        {
                            if(!serverVersionLess08)
                            {
                                // proargmodes arrives as brace text such as {i,o}, and proargnames
                                // as text such as {a,b}.
                                outModeArray = rdr.GetString(6);
                                string methodArgumentNames = rdr.GetString(7);
                                if (methodArgumentNames != null)
                                    Out = methodArgumentNames.TrimEnd('}').TrimStart('{').Split(',');
                            }

                            // With no modes, every argument is IN and its type comes from inTags
                            // in order.
                            if (Utils.IsEmpty(outModeArray))
                                for (int j = 0; j < inTags.Length; j++)
                                {
                                    SetMethodArguments(methodou, rdr, j + 1, inTags[j], "IN");
                                    if (!types.Contains(inTags[j]))
                                        types[inTags[j]] = new TypeInfo(inTags[j]);
                                }
                            else
                            {
                                // Drops the surrounding braces before splitting, so "{i,o,b}"
                                // becomes "i,o,b" and then three modes.
                                outModeArray = outModeArray.Substring(1, outModeArray.Length - 2);

                                string[] ParamModes = outModeArray.Split(',');

                                for (int j = 0; j < ParamModes.Length; j++)
                                {
                                    string Mode = ParamModes[j];

                                    // The one-letter modes map to the directions written into the
                                    // table: i is IN, b is INOUT, o is OUT. Any other letter
                                    // aborts the whole call with an exception.
                                    if (Mode == "i")
                                        Mode = "IN";
                                    else if (Mode == "b")
                                        Mode = "INOUT";
                                    else if (Mode == "o")
                                        Mode = "OUT";
                                    else
                                        throw new Exception("Unknown parameter direction.");
                                    
                                    // outTags is indexed in step with the modes, so the j-th mode
                                    // and the j-th type in proallargtypes describe the same
                                    // argument.
                                    int Tag = outTags[j];

                                    SetMethodArguments(methodou, rdr, j , Tag, Mode );
                                    if (!types.Contains(Tag))
                                        types[Tag] = new TypeInfo(Tag);
                                }
                            }
                        }
                    }
            }

            // An overload with no arguments, or no matched overload at all, returns the
            // still-empty table here, before any names or types are applied.
            if (types.Count == 0)
                return methodou;

            // Names are applied by position only when their count equals the row count. For
            // example, {a,b} on two rows gives a and b, while {a,b} on three rows leaves every
            // Name unset.
            if (Out != null && methodou.Rows.Count == Out.Length)
                for (int k = 0; k < Out.Length; k++)
                    methodou.Rows[k]["Name"] = Out[k];

            // Builds an SQL IN list from the collected oids, for example "(23,25)". The comma is
            // added only once something follows the opening parenthesis.
            StringBuilder sb = new StringBuilder(50);
            sb.Append("(");
            IDictionaryEnumerator denom = types.GetEnumerator();
            while (denom.MoveNext())
            {
                if (sb.Length > 1)
                    sb.Append(",");
                sb.Append(denom.Key);
            }
            sb.Append(")");

            // Fetches the name and length of every collected type in one round trip.
            using (IDataReader rdr = ExecuteReader(connection, "SELECT\r\n" +
                  "            oid,\r\n" +
                  "            typname as TypeName, \r\n" +
                  "            typlen as TypeLength\r\n" +
                  "          FROM pg_type pgt\r\n" +
                  "          WHERE pgt.oid in " + sb
                ))
            {
                while (rdr.Read())
                {
                    // The oid comes back boxed and is converted to int so that it matches the int
                    // keys stored in types.
                    int parId = Convert.ToInt32(rdr.GetValue(0));
                    if (types.Contains(parId))
                    {
                        TypeInfo mp = (TypeInfo)types[parId];
                        mp.TypeName = rdr.GetString(1);
                        mp.TypeLength = rdr.GetInt64(2);
                    }
                }
            }

            // Copies each type's name and length onto every argument row that uses it. A type oid
            // that pg_type did not return leaves DataType and Length at the TypeInfo's unset
            // values.
            for (int i = 0; i < methodou.Rows.Count; i++)
            {
                int typeOid = (int)methodou.Rows[i]["DataTypeOID"];
                TypeInfo mp = (TypeInfo)types[typeOid];
                methodou.Rows[i]["DataType"] = mp.TypeName;
                methodou.Rows[i]["Length"] = mp.TypeLength;
            }

            return methodou;
        }

        /// <summary>
        /// Adds one argument row, taking schema, routine name and function oid from the current
        /// reader row. Precision and Scale are fixed at 0, and DataType and Length are filled in
        /// later by GetArguments.
        /// </summary>
        private void SetMethodArguments(DataTable methodou, IDataReader rdr, int pos, int tag, string direction)
        {
            DataRow dr = methodou.NewRow();
            dr["Schema"] = rdr.GetString(1);
            dr["Routine"] = rdr.GetString(0);
            dr["FunctionOID"] = rdr.GetInt32(4);
            dr["DataTypeOID"] = tag;
            dr["Precision"] = 0;
            dr["Scale"] = 0;
            dr["Direction"] = direction;
            methodou.Rows.Add(dr);
        }
        #endregion

        #region Private

        /// <summary>
        /// Fills a DataTable named tableName from sql, whose {n} placeholders receive either
        /// defaults[n] or a caller restriction. The sql text and the defaults array must agree on
        /// how many placeholders there are. Each restriction at position i replaces defaults[i], so
        /// the restriction array is indexed against defaults position by position.
        /// </summary>
        private DataTable ExecuteQuery(DbConnection connection, string tableName, string sql,
            string[] restrictions, string[] defaults)
        {
            // realrestrictions is the defaults array itself, so substitutions overwrite it. Every
            // caller builds a new defaults array per call.
            object[] realrestrictions = defaults;
            if (restrictions != null)
            {
                int i = 0;
                foreach (string restriction in restrictions)
                {
                    // A null restriction keeps the default. Any other value, including an empty
                    // string, replaces it, so "" becomes '' and matches only empty text.
                    if(restriction != null)
                    {
                        // A supplied value is wrapped in single quotes after
                        // PgSqlTypeConverter.FormatSql, unless the default at that position is
                        // "PgSql" or "user". None of the defaults passed in this class is either
                        // string.
                        if(defaults[i] != "PgSql" && defaults[i] != "user")
                            realrestrictions[i] = "'" + PgSqlTypeConverter.FormatSql(restriction) + "'";
                        else
                            realrestrictions[i] = PgSqlTypeConverter.FormatSql(restriction);
                    }
                    i++;
                }
            }
            // Because realrestrictions is typed object[], string.Format takes it as its whole
            // argument array, so {0}, {1} and so on index its elements.
            PgSqlDataAdapter adapter = new PgSqlDataAdapter(string.Format(sql, realrestrictions), (PgSqlConnection)connection);
            DataTable result = new DataTable(tableName);
            adapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Same substitution as ExecuteQuery, but it returns an open reader that the caller must
        /// dispose, and it keeps the default for empty as well as null restrictions.
        /// </summary>
        private static IDataReader ExecuteReader(DbConnection connection, string sql, String[] restrictions, String[] defaults)
        {
            object[] realrestrictions = defaults;
            if (restrictions != null)
            {
                // Stops at the shorter of the two arrays, so restrictions beyond the number of
                // defaults are ignored.
                for(int i = 0; i < restrictions.Length && i < realrestrictions.Length ; i++)
                {
                    string restriction = restrictions[i];
                    if (restriction != null && restriction != "")
                        realrestrictions[i] = "'" + PgSqlTypeConverter.FormatSql(restriction) + "'";
                }
            }

            // The reader is returned to the caller, and the command is not kept anywhere in this
            // class.
            DbCommand command = connection.CreateCommand();
            command.CommandText = string.Format(sql, realrestrictions);
            return command.ExecuteReader();
        }

        /// <summary>
        /// Runs sql exactly as given, with no placeholder substitution; callers build any values
        /// into the text first.
        /// </summary>
        private static IDataReader ExecuteReader(DbConnection connection, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }

        /// <summary>
        /// Formats column numbers as an SQL IN list; for example [1, 3] becomes "(1,3)". A null or
        /// empty array gives null.
        /// </summary>
        private static string GetColumnAttributes(short[] arr)
        {
            if (arr == null || arr.Length == 0)
                return null;

            StringBuilder sb = new StringBuilder(50);
            sb.Append("(");
            foreach (int i in arr)
            {
                if (sb.Length > 1)
                    sb.Append(",");
                sb.Append(((int)i));
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Skips the first 20 bytes and reads the rest as six-byte groups. From each group it keeps
        /// bytes 4 and 5 as a big-endian 16-bit value. A 32-byte array gives two entries, from
        /// bytes 24–25 and 30–31, and the bytes 0x00, 0x05 give 5. An array of 20 bytes or fewer
        /// gives null.
        /// </summary>
        private static short[] GetColumnAttributes(byte[] arr)
        {
            short[] attr = null;
            if (arr != null && arr.Length > 20)
            {
                // The entry count is (length − 20) / 6, which presumes whole six-byte groups after
                // the first 20 bytes.
                attr = new short[(arr.Length - 20) / 6];
                int at = 20;
                int i = 0;
                while (at < arr.Length)
                {
                    attr[i] = (short)(arr[at + 4] * 256 + arr[at + 5]);
                    at += 6;
                    i++;
                }
            }
            return attr;
        }

        /// <summary>
        /// Per-type holder for GetArguments. It is created with only the oid while arguments are
        /// collected. TypeName and TypeLength are then set from pg_type and copied onto every
        /// argument row with that oid.
        /// </summary>
        private class TypeInfo
        {
            private int oid;

            public int Oid
            {
                get { return oid; }
            }

            private String typeName;

            public String TypeName
            {
                get { return typeName; }
                set { typeName = value; }
            }

            private Int64 typeLength;

            public Int64 TypeLength
            {
                get { return typeLength; }
                set { typeLength = value; }
            }

            /// <summary>
            /// Only the oid is fixed at construction. The name stays null and the length 0 until
            /// the pg_type lookup fills them.
            /// </summary>
            public TypeInfo(int oid)
            {
                this.oid = oid;
            }
        }
        #endregion

    }
    #endregion
}
