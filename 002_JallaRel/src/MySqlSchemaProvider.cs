/// <summary>
/// Serves named schema collections for a MySQL connection as DataTables. GetDataTable lower-cases
/// the collection name, maps it through a lazily built name-to-number table and dispatches to one
/// builder per collection, refusing some collections when the parsed server version is below a
/// threshold. Builders either run SHOW statements or SELECTs through ExecuteQuery and copy reader
/// rows into hand-built columns, or let FillTable fill a table straight from a query. Both helpers
/// splice the caller's restriction array into string.Format placeholders, with per-position
/// defaults, so restriction order must match each query's placeholder numbers. Column type strings
/// are split into type name, sizes and flags by the shared ParseDataType. Many builders swallow
/// every exception and return whatever rows were already added.
/// </summary>
internal class MySqlSchemaProvider : DataTableProvider
{
    /// <summary>
    /// Integer parsed from the version string in the constructor; GetDataTable, GetUsers, GetTables
    /// and GetIndexes compare it against fixed thresholds (32399, 40100, 50000, 50002) to pick
    /// queries or reject collections.
    /// </summary>
    private readonly int serverVersion;

    /// <summary>
    /// Opens the embedded metadata resource that the constructor hands to the base class;
    /// GetManifestResourceStream returns null when no resource of that name is embedded in the
    /// executing assembly.
    /// </summary>
    private static System.IO.Stream GetMetaDataStream()
    {
        System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("JallaRel.MySql.MetaData.xml");
        return stream;
    }

    /// <summary>
    /// The base constructor receives the metadata stream, version and data source name before the
    /// body runs, so serverVersion is only set after the base class has finished its own setup.
    /// </summary>
    public MySqlSchemaProvider(string version, string dataSourceName)
        : base(GetMetaDataStream(), version, dataSourceName)
    {
        serverVersion = MySqlTypeHelper.ParseVersionNumber(version);
    }

    /// <summary>
    /// Entry point for every collection request: an empty name yields the list of collections, a
    /// known name (in any letter case) goes to its builder, and an unknown name or a version-gated
    /// name on an older server raises ArgumentException with the RequestedCollectionNotDefined
    /// text.
    /// </summary>
    public override System.Data.DataTable GetDataTable(ConnectionBase connection, CollectionRequest request, string collectionName, string[] restrictions)
    {
        // The name table lives on SchemaCache and is built only when that slot is still null, so
        // later calls reuse it; keys are lower case because the lookup below lower-cases the
        // requested name.
        if (SchemaCache.CollectionIndexes == null)
        {
            // Initial capacity 42 with load factor 0.5 leaves room for the 20 entries without the
            // table having to grow.
            System.Collections.Hashtable indexes = new System.Collections.Hashtable(42, 0.5f);
            indexes.Add("metadatacollections", 0);
            indexes.Add("reservedwords", 1);
            indexes.Add("users", 2);
            indexes.Add("tables", 3);
            indexes.Add("columns", 4);
            indexes.Add("indexes", 5);
            indexes.Add("udfs", 6);
            indexes.Add("views", 7);
            indexes.Add("primarykeys", 8);
            indexes.Add("uniquekeys", 9);
            indexes.Add("userprivileges", 10);
            indexes.Add("arguments", 11);
            indexes.Add("indexcolumns", 12);
            indexes.Add("foreignkeys", 13);
            indexes.Add("foreignkeycolumns", 14);
            indexes.Add("databases", 15);
            indexes.Add("viewcolumns", 16);
            indexes.Add("functions", 17);
            indexes.Add("procedures", 18);
            indexes.Add("triggers", 19);
            SchemaCache.CollectionIndexes = indexes;
        }

        // A null or empty name is treated the same as asking for "MetaDataCollections".
        if (ArgumentChecker.IsNullOrEmpty(collectionName))
            return GetMetaDataCollections(connection, restrictions);

        // Lower-casing makes the lookup case-insensitive, e.g. "ViewColumns" becomes "viewcolumns"
        // and finds 16.
        string lowerName = collectionName.ToLower();
        object index = lowerName;
        // The Hashtable indexer returns null for a missing key, so an unknown name skips the
        // switch and reaches the throw after it.
        if (index != null && (index = SchemaCache.CollectionIndexes[index]) != null)
        {
            switch ((int)index)
            {
                case 0: return GetMetaDataCollections(connection, restrictions);
                case 1: return GetReservedWords(connection, restrictions);
                case 2: return GetUsers(connection, restrictions);
                case 3: return GetTables(connection, restrictions);
                case 4: return GetColumns("Columns", connection, restrictions);
                case 5: return GetIndexes(connection, restrictions);
                case 6: return GetUdfs(connection, restrictions);
                // Views, Arguments, ViewColumns, Functions and Procedures need serverVersion of at
                // least 50000; below that the request fails exactly as an unknown name would.
                case 7:
                    if (serverVersion >= 50000)
                    {
                        return GetViews(connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
                case 8: return GetPrimaryKeys(connection, restrictions);
                case 9: return GetUniqueKeys(connection, restrictions);
                case 10: return GetUserPrivileges(connection, restrictions);
                case 11:
                    if (serverVersion >= 50000)
                    {
                        return GetArguments(connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
                case 12: return GetIndexColumns(connection, restrictions);
                case 13: return GetForeignKeys(connection, restrictions);
                case 14: return GetForeignKeyColumns(connection, restrictions);
                case 15: return GetDatabases(connection, restrictions);
                case 16:
                    if (serverVersion >= 50000)
                    {
                        return GetColumns("ViewColumns", connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
                case 17:
                    if (serverVersion >= 50000)
                    {
                        return GetFunctions(connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
                case 18:
                    if (serverVersion >= 50000)
                    {
                        return GetProcedures(connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
                // Triggers use a higher threshold, 50002, than the other version-gated
                // collections.
                case 19:
                    if (serverVersion >= 50002)
                    {
                        return GetTriggers(connection, restrictions);
                    }
                    throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
            }
        }
        // Reached for any name not in the table; the message carries the name as the caller passed
        // it, not the lower-cased form.
        throw new System.ArgumentException(ResourceText.GetString("RequestedCollectionNotDefined", collectionName));
    }

    /// <summary>
    /// Builds a fixed, server-independent table with one row per listed collection, giving how many
    /// restriction values each accepts; NumberOfIdentifierParts is 0 on every row.
    /// </summary>
    private static System.Data.DataTable GetMetaDataCollections(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("MetaDataCollections");
        table.Columns.Add("CollectionName", typeof(string));
        table.Columns.Add("NumberOfRestrictions", typeof(int));
        table.Columns.Add("NumberOfIdentifierParts", typeof(int));
        table.Rows.Add(new object[3] { "MetaDataCollections", 0, 0 });
        table.Rows.Add(new object[3] { "ReservedWords", 0, 0 });
        table.Rows.Add(new object[3] { "Databases", 1, 0 });
        table.Rows.Add(new object[3] { "Users", 1, 0 });
        table.Rows.Add(new object[3] { "Tables", 2, 0 });
        table.Rows.Add(new object[3] { "Columns", 3, 0 });
        table.Rows.Add(new object[3] { "Indexes", 2, 0 });
        table.Rows.Add(new object[3] { "UDFs", 1, 0 });
        table.Rows.Add(new object[3] { "Functions", 2, 0 });
        table.Rows.Add(new object[3] { "Procedures", 2, 0 });
        table.Rows.Add(new object[3] { "Views", 2, 0 });
        table.Rows.Add(new object[3] { "PrimaryKeys", 2, 0 });
        table.Rows.Add(new object[3] { "UniqueKeys", 2, 0 });
        table.Rows.Add(new object[3] { "UserPrivileges", 1, 0 });
        table.Rows.Add(new object[3] { "Arguments", 2, 0 });
        table.Rows.Add(new object[3] { "IndexColumns", 3, 0 });
        table.Rows.Add(new object[3] { "ForeignKeys", 2, 0 });
        table.Rows.Add(new object[3] { "ForeignKeyColumns", 2, 0 });
        table.Rows.Add(new object[3] { "ViewColumns", 3, 0 });
        return table;
    }

    /// <summary>
    /// One single-column row per key of DialectSettings.ReservedWords; no server round trip is
    /// made.
    /// </summary>
    private static System.Data.DataTable GetReservedWords(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("ReservedWords");
        table.Columns.Add("Name", typeof(string));
        foreach (string word in DialectSettings.ReservedWords.Keys)
        {
            table.Rows.Add(new object[1] { word });
        }
        return table;
    }

    /// <summary>
    /// Reads accounts from the mysql.user table through FillTable; the single restriction slot
    /// filters on the user name.
    /// </summary>
    private System.Data.DataTable GetUsers(ConnectionBase connection, string[] restrictions)
    {
        string query;
        // Servers above 32399 also return the three per-account limit columns; older ones get only
        // Name and Host, so the result's column set depends on the version.
        if (serverVersion > 32399)
        {
            query = "select `user` as `Name`, `host` as `Host`, `max_questions` as `MaxQuestions`, `max_updates` as `MaxUpdates`, `max_connections` as `MaxConnections` from `mysql`.`user` where `user` = {0} order by 1";
        }
        else
        {
            query = "select `user` as `Name`, `host` as `Host` from `mysql`.`user` where `user` = {0} order by 1";
        }
        // The default "User" is neither "MySql" nor "user", so a given restriction is turned into
        // an escaped string literal, e.g. restrictions {"bob"} produce "where `user` = 'bob'";
        // with no restrictions the bare text User is formatted in instead.
        return FillTable(connection, "Users", query, restrictions, new string[1] { "User" });
    }

    /// <summary>
    /// Runs SHOW TABLE STATUS and copies each row into a fixed 16-column schema; restriction 0
    /// names the database and restriction 1 the LIKE pattern.
    /// </summary>
    private System.Data.DataTable GetTables(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("Tables");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Type", typeof(string));
        table.Columns.Add("Created", typeof(System.DateTime));
        table.Columns.Add("Modified", typeof(string));
        table.Columns.Add("AutoIncrementSeed", typeof(long));
        table.Columns.Add("RowFormat", typeof(string));
        table.Columns.Add("Rows", typeof(long));
        table.Columns.Add("AvgRowLength", typeof(long));
        table.Columns.Add("DataLength", typeof(long));
        table.Columns.Add("MaxDataLength", typeof(long));
        table.Columns.Add("IndexLength", typeof(long));
        table.Columns.Add("DataFree", typeof(long));
        table.Columns.Add("CheckType", typeof(string));
        table.Columns.Add("CreateOptions", typeof(string));
        table.Columns.Add("Comment", typeof(string));
        // Shared all-null template; Rows.Add copies it into each new row, which is then filled
        // column by column.
        object[] values = new object[16];
        try
        {
            // Slot 0 defaults to "MySql" and is therefore formatted as an identifier, slot 1 is a
            // string literal, e.g. restrictions {"shop"} give "SHOW TABLE STATUS FROM <quoted
            // shop> LIKE '%'".
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW TABLE STATUS FROM {0} LIKE {1}", restrictions, new string[2] { "MySql", "'%'" });
            try
            {
                // The storage-engine column is read by ordinal, looked up once under "Type" for
                // servers below 40100 and under "Engine" otherwise.
                int typeOrdinal = (serverVersion < 40100) ? reader.GetOrdinal("Type") : reader.GetOrdinal("Engine");
                while (reader.Read())
                {
                    // Rows whose engine value is DBNull are left out; GetViews keeps the rows this
                    // check rejects.
                    if (reader[typeOrdinal] != System.DBNull.Value)
                    {
                        // The row joins the table before its values are set, so if a later
                        // assignment throws, a partly filled row stays in the table and the empty
                        // catch below hides the error.
                        System.Data.DataRow row = table.Rows.Add(values);
                        // The Database column echoes the raw restriction, falling back to "MySql"
                        // when no restrictions are given.
                        row["Database"] = ((restrictions == null || restrictions.Length == 0) ? "MySql" : restrictions[0]);
                        row["Name"] = reader["Name"];
                        row["Type"] = reader[typeOrdinal];
                        row["Created"] = reader["Create_time"];
                        row["Modified"] = reader["Update_time"];
                        row["AutoIncrementSeed"] = reader["Auto_increment"];
                        row["RowFormat"] = reader["Row_format"];
                        row["Rows"] = reader["Rows"];
                        row["AvgRowLength"] = reader["Avg_row_length"];
                        row["DataLength"] = reader["Data_length"];
                        row["MaxDataLength"] = reader["Max_data_length"];
                        row["IndexLength"] = reader["Index_length"];
                        row["DataFree"] = reader["Data_free"];
                        row["CheckType"] = null;
                        row["CreateOptions"] = reader["Create_options"];
                        row["Comment"] = reader["Comment"];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        // Any exception, including a failed query, ends the read silently and the table is
        // returned with the rows gathered so far, possibly none.
        return table;
    }

    /// <summary>
    /// Lists database names from SHOW DATABASES, one row per name from column 0; unlike GetTables,
    /// query errors propagate to the caller.
    /// </summary>
    private System.Data.DataTable GetDatabases(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("Tables");
        table.Columns.Add("Name", typeof(string));
        // The default "'%'" is a string literal, so a restriction replaces it with an escaped,
        // single-quoted LIKE pattern.
        System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW DATABASES LIKE {0}", restrictions, new string[1] { "'%'" });
        try
        {
            while (reader.Read())
            {
                table.Rows.Add(new object[1] { reader[0] });
            }
        }
        finally
        {
            if (reader != null)
            {
                reader.Dispose();
            }
        }
        return table;
    }

    /// <summary>
    /// Builds one row per column of a single table from SHOW COLUMNS; tableName only names the
    /// returned DataTable, letting "Columns" and "ViewColumns" share this code.
    /// </summary>
    private System.Data.DataTable GetColumns(string tableName, ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable(tableName);
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Position", typeof(long));
        table.Columns.Add("DataType", typeof(string));
        table.Columns.Add("Length", typeof(long));
        table.Columns.Add("Precision", typeof(long));
        table.Columns.Add("Scale", typeof(long));
        table.Columns.Add("DefaultValue", typeof(string));
        table.Columns.Add("Nullable", typeof(bool));
        table.Columns.Add("IsUnique", typeof(bool));
        table.Columns.Add("IsUnsigned", typeof(bool));
        object[] values = new object[11];
        int position = 0;
        try
        {
            // Placeholders are reordered in the text: {1} is the table (restriction 1, default
            // "user") and {0} the database (restriction 0, default "MySql"), both formatted as
            // identifiers, while {2} is a LIKE literal, e.g. {"shop","orders"} gives "SHOW COLUMNS
            // FROM <orders> FROM <shop> LIKE '%'".
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW COLUMNS FROM {1} FROM {0} LIKE {2}", restrictions, new string[3] { "MySql", "user", "'%'" });
            try
            {
                while (reader.Read())
                {
                    // Values for the row are assigned after it is added, from a template array
                    // that holds no data.
                    System.Data.DataRow row = table.Rows.Add(values);
                    string dataType;
                    int precision;
                    int scale;
                    int length;
                    bool isUnsigned;
                    bool isZeroFill;
                    bool isBinary;
                    // The server's type text is split into name, precision, scale, length and
                    // modifier flags; only IsUnsigned of the flags reaches the table.
                    ParseDataType((string)reader["Type"], out dataType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);
                    row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                    row["Table"] = ((restrictions == null || restrictions.Length < 2) ? "user" : restrictions[1]);
                    row["Name"] = reader["Field"];
                    // Positions count from 0 in the order the server lists the columns.
                    row["Position"] = position++;
                    row["DataType"] = dataType;
                    row["Length"] = length;
                    row["Precision"] = precision;
                    row["Scale"] = scale;
                    row["DefaultValue"] = reader["Default"];
                    // Nullable is true only for the exact text "YES"; IsUnique is true for key
                    // text "PRI" or "UNI", and "MUL" or empty counts as not unique.
                    row["Nullable"] = ((string)reader["Null"] == "YES");
                    row["IsUnique"] = (((string)reader["Key"] == "PRI") || ((string)reader["Key"] == "UNI"));
                    row["IsUnsigned"] = isUnsigned;
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Lists stored routine parameters by reading the raw param_list of each row in mysql.proc and
    /// splitting it by hand; no catch is present, so query or parse errors reach the caller.
    /// </summary>
    private System.Data.DataTable GetArguments(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("Arguments");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Routine", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("DataType", typeof(string));
        table.Columns.Add("Length", typeof(long));
        table.Columns.Add("Precision", typeof(long));
        table.Columns.Add("Scale", typeof(long));
        table.Columns.Add("IsUnsigned", typeof(bool));
        table.Columns.Add("Direction", typeof(string));
        object[] values = new object[1];
        // Both slots are LIKE literals: restriction 0 filters the database, restriction 1 the
        // routine name, each defaulting to '%'.
        System.Data.IDataReader reader = ExecuteQuery(connection, "select `db`, `name`, `param_list` from `mysql`.`proc` where `db` like {0} and `name` like {1}", restrictions, new string[2] { "'%'", "'%'" });
        try
        {
            while (reader.Read())
            {
                // param_list arrives as bytes and is decoded with the platform default encoding,
                // then lower-cased so the direction prefixes below can be matched in lower case.
                byte[] paramBytes = (byte[])reader["param_list"];
                string paramList = System.Text.Encoding.Default.GetString(paramBytes, 0, paramBytes.Length).ToLower();
                // A routine with an empty parameter list contributes no rows.
                if (!(paramList == string.Empty))
                {
                    int start = 0;
                    int separator;
                    int offset;
                    int nameEnd;
                    string definition;
                    string paramName;
                    string dataType;
                    int precision;
                    int scale;
                    int length;
                    bool isUnsigned;
                    bool isZeroFill;
                    bool isBinary;
                    System.Data.DataRow row;
                    // Every parameter except the last is followed by ", "; this loop handles those
                    // and the block after it handles the final one, e.g. "in a int, out b char(5)"
                    // yields "in a int" here and "out b char(5)" after the loop.
                    while ((separator = paramList.IndexOf(", ", start)) != -1)
                    {
                        row = table.Rows.Add(values);
                        definition = paramList.Substring(start, separator - start).Trim();
                        offset = 0;
                        row["Direction"] = "in";
                        // A leading "out ", "inout " or "in " sets the direction and the offset
                        // past it; with no prefix the direction stays "in" and the name starts at
                        // 0, e.g. "in a int" gives offset 3.
                        if (definition.IndexOf("out ") == 0)
                        {
                            row["Direction"] = "out";
                            offset += 4;
                        }
                        else if (definition.IndexOf("inout ") == 0)
                        {
                            row["Direction"] = "inout";
                            offset += 6;
                        }
                        else if (definition.IndexOf("in ") == 0)
                        {
                            offset += 3;
                        }
                        // The name ends at the closing backtick when it starts with one, otherwise
                        // at the next space; the rest after that character is the type, e.g. "in a
                        // int" gives name "a" and type text "int".
                        nameEnd = (definition[offset] == '`') ? definition.IndexOf("`", offset + 1) : definition.IndexOf(" ", offset + 1);
                        paramName = definition.Substring(offset, nameEnd - offset);
                        definition = definition.Substring(nameEnd + 1, definition.Length - nameEnd - 1);
                        ParseDataType(definition, out dataType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);
                        row["Database"] = reader["db"];
                        row["Routine"] = reader["name"];
                        row["Name"] = paramName;
                        row["DataType"] = dataType;
                        row["Length"] = length;
                        row["Precision"] = precision;
                        row["Scale"] = scale;
                        row["IsUnsigned"] = isUnsigned;
                        // start lands on the space after the comma; Trim in the next pass and the
                        // space check after the loop remove it.
                        start = separator + 1;
                    }
                    offset = 0;
                    row = table.Rows.Add(values);
                    // Skips the single space left after the last ", " so the prefix checks see
                    // "out b char(5)" rather than " out b char(5)".
                    if (paramList[start] == ' ')
                    {
                        start++;
                    }
                    definition = paramList.Substring(start, paramList.Length - start);
                    row["Direction"] = "in";
                    if (definition.IndexOf("out ") == 0)
                    {
                        row["Direction"] = "out";
                        offset += 4;
                    }
                    else if (definition.IndexOf("inout ") == 0)
                    {
                        row["Direction"] = "inout";
                        offset += 6;
                    }
                    else if (definition.IndexOf("in ") == 0)
                    {
                        offset += 3;
                    }
                    nameEnd = (definition[offset] == '`') ? definition.IndexOf("`", offset + 1) : definition.IndexOf(" ", offset + 1);
                    paramName = definition.Substring(offset, nameEnd - offset);
                    definition = definition.Substring(nameEnd + 1, definition.Length - nameEnd - 1);
                    ParseDataType(definition, out dataType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);
                    row["Database"] = reader["db"];
                    row["Routine"] = reader["name"];
                    row["Name"] = paramName;
                    row["DataType"] = dataType;
                    row["Length"] = length;
                    row["Precision"] = precision;
                    row["Scale"] = scale;
                    row["IsUnsigned"] = isUnsigned;
                }
            }
        }
        finally
        {
            if (reader != null)
            {
                reader.Dispose();
            }
        }
        return table;
    }

    /// <summary>
    /// Produces one row per index of a table from SHOW INDEX, which reports one row per indexed
    /// column; errors are swallowed like the other reader builders.
    /// </summary>
    private System.Data.DataTable GetIndexes(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("Indexes");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Index", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("IsUnique", typeof(bool));
        table.Columns.Add("IsPrimary", typeof(bool));
        table.Columns.Add("Collation", typeof(string));
        table.Columns.Add("Cardinality", typeof(long));
        table.Columns.Add("SubPart", typeof(object));
        table.Columns.Add("Packed", typeof(object));
        table.Columns.Add("Nullable", typeof(bool));
        table.Columns.Add("Comment", typeof(string));
        object[] values = new object[10];
        // Remembers each Key_name already emitted so that a multi-column index produces only one
        // row, using the values from its first reported column.
        System.Collections.Hashtable seenKeys = new System.Collections.Hashtable();
        try
        {
            // {1} is the table and {0} the database, both as identifiers; the third default has no
            // placeholder in this query.
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW INDEX FROM {1} FROM {0}", restrictions, new string[3] { "MySql", "user", "'%'" });
            try
            {
                while (reader.Read())
                {
                    if (seenKeys[reader["Key_name"]] == null)
                    {
                        seenKeys.Add(reader["Key_name"], 1);
                        System.Data.DataRow row = table.Rows.Add(values);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Index"] = reader["Key_name"];
                        row["Table"] = reader["Table"];
                        // Non_unique is converted with Convert.ToInt64, so any numeric type the
                        // reader returns works; 0 gives IsUnique true.
                        row["IsUnique"] = (global::System.Convert.ToInt64(reader["non_unique"]) != 1);
                        row["IsPrimary"] = ((string)reader["key_name"] == "PRIMARY");
                        row["Collation"] = reader["Collation"];
                        row["Cardinality"] = reader["Cardinality"];
                        row["SubPart"] = reader["Sub_part"];
                        row["Packed"] = reader["Sub_part"];
                        // Nullable is filled only above version 32399; on older servers the column
                        // stays DBNull.
                        if (serverVersion > 32399)
                        {
                            row["Nullable"] = ((string)reader["Null"] == "YES");
                        }
                        row["Comment"] = reader["Comment"];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Joins two SHOW results to list which columns belong to which index: first a map from column
    /// name to its index names, then one row per (column, index) pair in SHOW COLUMNS order.
    /// </summary>
    private System.Data.DataTable GetIndexColumns(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("IndexColumns");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Index", typeof(string));
        table.Columns.Add("Position", typeof(long));
        table.Columns.Add("DataType", typeof(string));
        table.Columns.Add("Length", typeof(long));
        table.Columns.Add("Precision", typeof(long));
        table.Columns.Add("Scale", typeof(long));
        table.Columns.Add("DefaultValue", typeof(string));
        table.Columns.Add("Nullable", typeof(bool));
        table.Columns.Add("IsUnique", typeof(bool));
        table.Columns.Add("IsPrimary", typeof(bool));
        table.Columns.Add("IsUnsigned", typeof(bool));
        object[] values = new object[11];
        int position = 0;
        // Key is column name, value an ArrayList of Key_name values in the order SHOW INDEX
        // reports them.
        System.Collections.Hashtable columnIndexes = new System.Collections.Hashtable();
        try
        {
            System.Data.IDataReader indexReader = ExecuteQuery(connection, "SHOW INDEX FROM {1} FROM {0}", restrictions, new string[3] { "MySql", "user", "'%'" });
            try
            {
                // A column that belongs to several indexes appends each index name to its existing
                // list instead of adding a second key.
                while (indexReader.Read())
                {
                    if (columnIndexes[indexReader["Column_name"]] == null)
                    {
                        System.Collections.ArrayList keyNames = new System.Collections.ArrayList();
                        keyNames.Add(indexReader["Key_name"]);
                        columnIndexes.Add(indexReader["Column_name"], keyNames);
                    }
                    else
                    {
                        ((System.Collections.ArrayList)columnIndexes[indexReader["Column_name"]]).Add(indexReader["Key_name"]);
                    }
                }
            }
            finally
            {
                if (indexReader != null)
                {
                    indexReader.Dispose();
                }
            }
            // Restriction 2 names one index; when present, only pairs with exactly that index name
            // are kept, compared against the raw restriction text.
            string indexFilter = null;
            if (restrictions != null && restrictions.Length > 2)
            {
                indexFilter = restrictions[2];
            }
            // The LIKE pattern comes from placeholder {3}, so the column-name filter is
            // restriction 3, not restriction 2, which serves as the index filter above.
            System.Data.IDataReader columnReader = ExecuteQuery(connection, "SHOW COLUMNS FROM {1} FROM {0} LIKE {3}", restrictions, new string[4] { "MySql", "user", "'%'", "'%'" });
            try
            {
                while (columnReader.Read())
                {
                    // Columns that appear in no index are skipped entirely.
                    if (columnIndexes[columnReader["Field"]] == null)
                    {
                        continue;
                    }
                    System.Collections.ArrayList keyNames = (System.Collections.ArrayList)columnIndexes[columnReader["Field"]];
                    // A column in several indexes yields one row per index, e.g. email in
                    // idx_email and uniq_email gives two rows differing only in Index and
                    // Position.
                    foreach (string indexName in keyNames)
                    {
                        if (indexFilter != null && !(indexName == indexFilter))
                        {
                            continue;
                        }
                        System.Data.DataRow row = table.Rows.Add(values);
                        string dataType;
                        int precision;
                        int scale;
                        int length;
                        bool isUnsigned;
                        bool isZeroFill;
                        bool isBinary;
                        ParseDataType((string)columnReader["Type"], out dataType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Table"] = ((restrictions == null || restrictions.Length < 2) ? "user" : restrictions[1]);
                        row["Name"] = columnReader["Field"];
                        row["Index"] = indexName;
                        // Position counts every emitted row from 0, across columns and indexes,
                        // not per index.
                        row["Position"] = position++;
                        row["DataType"] = dataType;
                        row["Length"] = length;
                        row["Precision"] = precision;
                        row["Scale"] = scale;
                        row["DefaultValue"] = columnReader["Default"];
                        row["Nullable"] = ((string)columnReader["Null"] == "YES");
                        row["IsUnique"] = (((string)columnReader["Key"] == "PRI") || ((string)columnReader["Key"] == "UNI"));
                        row["IsPrimary"] = ((string)columnReader["Key"] == "PRI");
                        row["IsUnsigned"] = isUnsigned;
                    }
                }
            }
            finally
            {
                if (columnReader != null)
                {
                    columnReader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Lists the columns of unique keys from SHOW KEYS; each column of a multi-column key gets its
    /// own row, named after the column.
    /// </summary>
    private System.Data.DataTable GetUniqueKeys(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("UniqueKeys");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("Name", typeof(string));
        object[] values = new object[3];
        try
        {
            // {1} is the table and {0} the database, both formatted as identifiers.
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW KEYS FROM {1} FROM {0}", restrictions, new string[3] { "MySql", "user", "'%'" });
            try
            {
                while (reader.Read())
                {
                    // The unboxing cast requires Non_unique to come back as a long; a different
                    // type throws and the empty catch returns the rows so far.
                    if ((long)reader["Non_unique"] != 1)
                    {
                        System.Data.DataRow row = table.Rows.Add(values);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Name"] = reader["Column_name"];
                        row["Table"] = reader["Table"];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Lists primary key columns from SHOW KEYS, one row per column, using the column name as Name.
    /// </summary>
    private System.Data.DataTable GetPrimaryKeys(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("PrimaryKeys");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("Name", typeof(string));
        object[] values = new object[3];
        try
        {
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW KEYS FROM {1} FROM {0}", restrictions, new string[2] { "MySql", "user" });
            try
            {
                while (reader.Read())
                {
                    // Any key whose name contains "PRIMARY" as a case-sensitive substring is
                    // accepted.
                    if (((string)reader["Key_name"]).IndexOf("PRIMARY") != -1)
                    {
                        System.Data.DataRow row = table.Rows.Add(values);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Name"] = reader["Column_name"];
                        row["Table"] = reader["Table"];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Reads the table's CREATE statement and walks its tokens from the first " CONSTRAINT " onward
    /// to fill constraint name, referenced table and, in one case, the referenced key.
    /// </summary>
    private System.Data.DataTable GetForeignKeys(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("ForeignKeys");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("ReferencedTable", typeof(string));
        table.Columns.Add("ReferencedKey", typeof(string));
        string createTable = "";
        // restrictions must be non-null with at least two entries, and entry 1 must name the
        // table; a null entry 0 falls back to the connection's current database; both names are
        // quoted as identifiers.
        using (System.Data.IDataReader dataReader = new MySqlCommand(string.Format("SHOW CREATE TABLE {0}.{1}", MySqlTypeHelper.QuoteIdentifier((restrictions[0] != null) ? restrictions[0] : connection.Database), MySqlTypeHelper.QuoteIdentifier(restrictions[1])), (MySqlConnection)connection).ExecuteReader())
        {
            if (dataReader.Read())
            {
                // Column 1 of SHOW CREATE TABLE holds the statement text; if no row comes back the
                // text stays empty and the table is returned without rows.
                createTable = dataReader.GetString(1);
            }
        }
        string constraintWord = " CONSTRAINT ";
        // Tokenizing starts at the first " CONSTRAINT " so column definitions before it are never
        // examined; text without it yields an empty table.
        int constraintStart = createTable.IndexOf(constraintWord);
        if (constraintStart != -1)
        {
            createTable = createTable.Substring(constraintStart, createTable.Length - constraintStart);
            Tokenizer tokenizer = new Tokenizer(createTable, DialectSettings.Delimiters, DialectSettings.ReservedWords, ParseOptions.SkipWhitespace | ParseOptions.SkipComments);
            object[] values = new object[5];
            System.Data.DataRow row = null;
            Token token = tokenizer.Next();
            string word = string.Empty;
            int lastKeyword = 0;
            // expectName starts true so the first identifier opens a row; afterwards it is reset
            // after every keyword to whether the last recorded keyword id is 28.
            bool expectName = true;
            bool afterParenthesis = false;
            while (token.Kind != TokenKind.EndOfText)
            {
                // An identifier can both open a new row and, in the same step, be checked as a
                // referenced name.
                if (token.Kind == TokenKind.Identifier)
                {
                    word = token.Value.ToString();
                    // Each new row takes its Name from the unquoted identifier and the Database
                    // and Table columns from the restrictions.
                    if (expectName)
                    {
                        word = MySqlTypeHelper.UnquoteIdentifier(word);
                        row = table.Rows.Add(values);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Table"] = ((restrictions == null || restrictions.Length < 2) ? "user" : restrictions[1]);
                        row["Name"] = word;
                        expectName = false;
                    }
                    // Identifiers that follow keyword id 131 fill ReferencedTable, unless the
                    // preceding symbol was "(".
                    if (row != null && lastKeyword == 131)
                    {
                        // With a "(" just before, ReferencedKey is set to "PRIMARY" and the break
                        // leaves the token loop, so no tokens after this point are read.
                        if (afterParenthesis)
                        {
                            row["ReferencedKey"] = "PRIMARY";
                            break;
                        }
                        row["ReferencedTable"] = word;
                    }
                }
                else if (token.Kind == TokenKind.Keyword)
                {
                    // Keyword id 224 ends the walk; keyword id 87 is ignored for lastKeyword, so
                    // it does not disturb the pairing of 131 or 28 with the identifier after it.
                    if (token.Column == 224)
                    {
                        break;
                    }
                    if (token.Column != 87)
                    {
                        lastKeyword = token.Column;
                    }
                    expectName = lastKeyword == 28;
                }
                else if (token.Kind == TokenKind.Symbol)
                {
                    // Only the most recent symbol counts: any symbol other than "(" clears the
                    // flag.
                    afterParenthesis = token.Value.ToString() == "(";
                }
                token = tokenizer.Next();
            }
        }
        return table;
    }

    /// <summary>
    /// Lists columns marked "MUL" in SHOW COLUMNS (and rows read right after them) and then names
    /// each one's index from SHOW INDEXES as its ForeignKey.
    /// </summary>
    private System.Data.DataTable GetForeignKeyColumns(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("ForeignKeyColumns");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Table", typeof(string));
        table.Columns.Add("ForeignKey", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Position", typeof(long));
        table.Columns.Add("DataType", typeof(string));
        table.Columns.Add("Length", typeof(long));
        table.Columns.Add("Precision", typeof(long));
        table.Columns.Add("Scale", typeof(long));
        table.Columns.Add("DefaultValue", typeof(string));
        table.Columns.Add("Nullable", typeof(bool));
        table.Columns.Add("IsUnique", typeof(bool));
        table.Columns.Add("IsUnsigned", typeof(bool));
        try
        {
            // {1} is the table and {0} the database; the third default has no placeholder here.
            System.Data.IDataReader columnReader = ExecuteQuery(connection, "SHOW COLUMNS FROM {1} FROM {0}", restrictions, new string[3] { "MySql", "user", "'%'" });
            try
            {
                while (columnReader.Read())
                {
                    // A column whose Key text lacks "MUL" is passed over by the outer loop.
                    if (((string)columnReader["Key"]).IndexOf("MUL") == -1)
                    {
                        continue;
                    }
                    // After a MUL column, the inner loop keeps reading and adds rows while their
                    // Key text lacks "MUL", stopping at the next MUL row or the end of the reader.
                    AddColumnRow(table, columnReader, restrictions);
                    while (columnReader.Read() && !(((string)columnReader["Key"]).IndexOf("MUL") != -1))
                    {
                        AddColumnRow(table, columnReader, restrictions);
                    }
                }
            }
            finally
            {
                if (columnReader != null)
                {
                    columnReader.Dispose();
                }
            }
            // The index pass runs only after the column reader is disposed, since both come from
            // the same connection.
            System.Data.IDataReader indexReader = ExecuteQuery(connection, "SHOW INDEXES FROM {1} FROM {0}", restrictions, new string[3] { "MySql", "user", "%" });
            try
            {
                while (indexReader.Read())
                {
                    // Every index row is matched against every collected column by name; when a
                    // column appears in several index rows, the last one read decides ForeignKey.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        if ((string)row["Name"] == (string)indexReader["Column_name"])
                        {
                            row["ForeignKey"] = indexReader["Key_name"];
                        }
                    }
                }
            }
            finally
            {
                if (indexReader != null)
                {
                    indexReader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Builds a column row for GetForeignKeyColumns from the reader's current row; ForeignKey is
    /// left empty here and set later by the index pass.
    /// </summary>
    private void AddColumnRow(System.Data.DataTable table, System.Data.IDataReader reader, string[] restrictions)
    {
        int position = 0;
        // Unlike the other builders, the row is filled before it joins the table, so a failed cast
        // leaves nothing partial behind.
        System.Data.DataRow row = table.NewRow();
        string dataType;
        int precision;
        int scale;
        int length;
        bool isUnsigned;
        bool isZeroFill;
        bool isBinary;
        ParseDataType((string)reader["Type"], out dataType, out precision, out scale, out length, out isUnsigned, out isZeroFill, out isBinary);
        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
        row["Table"] = ((restrictions == null || restrictions.Length < 2) ? "user" : restrictions[1]);
        row["Name"] = reader["Field"];
        row["Position"] = position++;
        row["DataType"] = dataType;
        row["Length"] = length;
        row["Precision"] = precision;
        row["Scale"] = scale;
        row["DefaultValue"] = reader["Default"];
        row["Nullable"] = ((string)reader["Null"] == "YES");
        row["IsUnique"] = (((string)reader["Key"] == "PRI") || ((string)reader["Key"] == "UNI"));
        row["IsUnsigned"] = isUnsigned;
        table.Rows.Add(row);
    }

    /// <summary>
    /// Lists names from SHOW TABLE STATUS whose column 1 is null or empty, the complement of the
    /// rows GetTables keeps, with their creation time.
    /// </summary>
    private System.Data.DataTable GetViews(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("Views");
        table.Columns.Add("Database", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Created", typeof(System.DateTime));
        object[] values = new object[2];
        try
        {
            System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW TABLE STATUS FROM {0} LIKE {1}", restrictions, new string[2] { "MySql", "'%'" });
            try
            {
                while (reader.Read())
                {
                    // Columns are read by ordinal here: 0 is the name and 1 the value tested for
                    // null or empty.
                    if (reader.IsDBNull(1) || reader.GetString(1).Length == 0)
                    {
                        System.Data.DataRow row = table.Rows.Add(values);
                        row["Database"] = ((restrictions == null || restrictions.Length < 1) ? "MySql" : restrictions[0]);
                        row["Name"] = reader.GetString(0);
                        row["Created"] = reader["Create_time"];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
        catch
        {
        }
        return table;
    }

    /// <summary>
    /// Reads user-defined functions from mysql.func via FillTable; restriction 0 filters by exact
    /// name.
    /// </summary>
    private System.Data.DataTable GetUdfs(ConnectionBase connection, string[] restrictions)
    {
        string query = "SELECT `name` as `Name`, `ret` as `Ret`, `dl` as `Dl`, `type` as `Type` FROM mysql.func WHERE Name = {0}";
        // When no restriction is given, the default text Name is formatted into the WHERE clause
        // unquoted.
        return FillTable(connection, "UDFs", query, restrictions, new string[1] { "Name" });
    }

    /// <summary>
    /// Lists stored functions from mysql.proc via FillTable and then turns each Body value from
    /// bytes into text.
    /// </summary>
    private System.Data.DataTable GetFunctions(ConnectionBase connection, string[] restrictions)
    {
        string query = "SELECT `db` as `Database`, name as `Name`,`created` as `Created`, `modified` as `Modified`, `language` as `Language`,`sql_data_access` as `SqlDataAccess`, `is_deterministic` as `IsDeterministic`,`security_type` as `SecurityType`, `body` as `Body`, `definer` as `Definer`,`sql_mode` as `SqlMode`, `comment` as `Comment` FROM `mysql`.`proc` WHERE `db` like {0} and `name` like {1} AND `type` = 'FUNCTION'";
        // Both slots are LIKE literals, e.g. restrictions {"shop", null} give "`db` like 'shop'
        // and `name` like '%'".
        System.Data.DataTable dataTable = FillTable(connection, "Functions", query, restrictions, new string[2] { "'%'", "'%'" });
        foreach (System.Data.DataRow row in dataTable.Rows)
        {
            if (row["Body"] != null)
            {
                byte[] body = (byte[])row["Body"];
                // The connection's UseUTF8 setting picks UTF-8; otherwise the platform default
                // encoding decodes the body.
                row["Body"] = ((!((MySqlConnection)connection).UseUTF8) ? System.Text.Encoding.Default.GetString(body, 0, body.Length) : System.Text.Encoding.UTF8.GetString(body, 0, body.Length));
            }
        }
        return dataTable;
    }

    /// <summary>
    /// Same as GetFunctions but keeps rows whose type is 'PROCEDURE'; Body is decoded the same way.
    /// </summary>
    private System.Data.DataTable GetProcedures(ConnectionBase connection, string[] restrictions)
    {
        string query = "SELECT `db` as `Database`, name as `Name`,`created` as `Created`, `modified` as `Modified`, `language` as `Language`,`sql_data_access` as `SqlDataAccess`, `is_deterministic` as `IsDeterministic`,`security_type` as `SecurityType`, `body` as `Body`, `definer` as `Definer`,`sql_mode` as `SqlMode`, `comment` as `Comment` FROM `mysql`.`proc` WHERE `db` like {0} and `name` like {1} AND `type` = 'PROCEDURE'";
        System.Data.DataTable dataTable = FillTable(connection, "Procedures", query, restrictions, new string[2] { "'%'", "'%'" });
        foreach (System.Data.DataRow row in dataTable.Rows)
        {
            if (row["Body"] != null)
            {
                byte[] body = (byte[])row["Body"];
                row["Body"] = ((!((MySqlConnection)connection).UseUTF8) ? System.Text.Encoding.Default.GetString(body, 0, body.Length) : System.Text.Encoding.UTF8.GetString(body, 0, body.Length));
            }
        }
        return dataTable;
    }

    /// <summary>
    /// Reads triggers from information_schema.TRIGGERS through FillTable, with LIKE filters on
    /// trigger schema (restriction 0) and trigger name (restriction 1).
    /// </summary>
    private System.Data.DataTable GetTriggers(ConnectionBase connection, string[] restrictions)
    {
        string query = "select\r\n  `TRIGGER_SCHEMA` as `Database`,\r\n  `TRIGGER_NAME` as `Name`,\r\n  `EVENT_OBJECT_SCHEMA` as `TableDatabase`,\r\n  `EVENT_OBJECT_TABLE` as `Table`,\r\n  `EVENT_MANIPULATION` as `Event`,\r\n  `ACTION_TIMING` as `Timing`,\r\n  `ACTION_STATEMENT` as `Body`,\r\n  `SQL_MODE` as `SqlMode`\r\nfrom information_schema.`TRIGGERS`\r\nwhere `TRIGGER_SCHEMA` like {0} and `TRIGGER_NAME` like {1}";
        return FillTable(connection, "Triggers", query, restrictions, new string[2] { "'%'", "'%'" });
    }

    /// <summary>
    /// Runs SHOW GRANTS and stores each grant statement from column 0 as one row; no catch is
    /// present, so query failures propagate.
    /// </summary>
    private System.Data.DataTable GetUserPrivileges(ConnectionBase connection, string[] restrictions)
    {
        System.Data.DataTable table = new System.Data.DataTable("UserPrivileges");
        table.Columns.Add("User", typeof(string));
        table.Columns.Add("Granted", typeof(string));
        object[] values = new object[2];
        // The account is a string literal, defaulting to 'root'; a restriction replaces it with
        // its escaped, single-quoted form.
        System.Data.IDataReader reader = ExecuteQuery(connection, "SHOW GRANTS FOR {0}", restrictions, new string[1] { "'root'" });
        try
        {
            while (reader.Read())
            {
                System.Data.DataRow row = table.Rows.Add(values);
                // User echoes the raw restriction, or "root" when none is given.
                row["User"] = ((restrictions == null || restrictions.Length < 1) ? "root" : restrictions[0]);
                row["Granted"] = reader[0];
            }
        }
        finally
        {
            if (reader != null)
            {
                reader.Dispose();
            }
        }
        return table;
    }

    /// <summary>
    /// Formats restrictions into query, runs it through a MySqlDataAdapter and returns a table
    /// named tableName whose columns come from the query's own aliases.
    /// </summary>
    private static System.Data.DataTable FillTable(ConnectionBase connection, string tableName, string query, string[] restrictions, string[] defaults)
    {
        // arguments is the defaults array itself, so every slot the loop does not overwrite keeps
        // its default; defaults[i] is read before arguments[i] is written at the same index.
        object[] arguments = defaults;
        if (restrictions != null)
        {
            // QuoteAll returns a new array, so the caller's restrictions stay unchanged; surplus
            // restrictions beyond the defaults are ignored.
            restrictions = QuoteAll(restrictions);
            for (int i = 0; i < restrictions.Length && i < arguments.Length; i++)
            {
                string value = restrictions[i];
                if (value != null)
                {
                    // A default of "MySql" or "user" marks an identifier slot and keeps the quoted
                    // name; any other default marks a literal slot, where the name is unquoted,
                    // escaped and wrapped in single quotes.
                    if (defaults[i] != "MySql" && defaults[i] != "user")
                    {
                        value = MySqlTypeHelper.UnquoteIdentifier(value);
                        MySqlTypeHelper.EscapeString(ref value);
                        arguments[i] = "'" + value + "'";
                    }
                    else
                    {
                        arguments[i] = value;
                    }
                }
                else
                {
                    // A null restriction leaves that slot at its default.
                    arguments[i] = defaults[i];
                }
            }
        }
        // Requires connection to be a MySqlConnection; the cast throws otherwise.
        DataAdapterBase adapter = new JallaRel.MySql.MySqlDataAdapter(string.Format(query, arguments), (MySqlConnection)connection);
        System.Data.DataTable dataTable = new System.Data.DataTable(tableName);
        adapter.Fill(dataTable);
        return dataTable;
    }

    /// <summary>
    /// Same restriction handling as FillTable, but returns an open data reader that the caller must
    /// dispose.
    /// </summary>
    private static System.Data.IDataReader ExecuteQuery(ConnectionBase connection, string query, string[] restrictions, string[] defaults)
    {
        object[] arguments = defaults;
        if (restrictions != null)
        {
            restrictions = QuoteAll(restrictions);
            for (int i = 0; i < restrictions.Length && i < arguments.Length; i++)
            {
                if (restrictions[i] != null)
                {
                    string value = restrictions[i];
                    // Literal slots are unquoted, escaped and single-quoted; identifier slots
                    // ("MySql" or "user" defaults) pass through QuoteIdentifier.
                    if (defaults[i] != "MySql" && defaults[i] != "user")
                    {
                        value = MySqlTypeHelper.UnquoteIdentifier(value);
                        MySqlTypeHelper.EscapeString(ref value);
                        arguments[i] = "'" + value + "'";
                    }
                    else
                    {
                        // Null restrictions are skipped, so those slots keep the default text from
                        // the defaults array.
                        arguments[i] = MySqlTypeHelper.QuoteIdentifier(value);
                    }
                }
            }
        }
        // Runs the formatted text as a command created by the connection itself.
        CommandBuilder command = connection.CreateCommand();
        command.CommandText = string.Format(query, arguments);
        return command.ExecuteReader();
    }

    /// <summary>
    /// Splits a column type such as the SHOW COLUMNS Type text into a lower-case type name, numeric
    /// precision and scale or character length, and unsigned, zerofill and binary flags.
    /// </summary>
    private static void ParseDataType(string definition, out string dataType, out int precision, out int scale, out int length, out bool isUnsigned, out bool isZeroFill, out bool isBinary)
    {
        dataType = string.Empty;
        precision = 0;
        scale = 0;
        length = 0;
        isUnsigned = false;
        isZeroFill = false;
        isBinary = false;
        // All outputs keep their zero or empty values for a null or empty definition.
        if (definition == null || definition.Length == 0)
        {
            return;
        }

        Tokenizer tokenizer = new Tokenizer(definition, DefinitionParser.Delimiters, DefinitionParser.Keywords, ParseOptions.SkipWhitespace | ParseOptions.SkipComments);
        Token token = tokenizer.Next();
        // The first token is always the type name, lower-cased so IsNumericType and the enum/set
        // check can compare in lower case.
        dataType = token.ToString().ToLower();
        token = tokenizer.Next();
        if (token.Kind != TokenKind.EndOfText)
        {
            // Sizes are read only when the second token has id 1008; otherwise parsing moves
            // straight to the modifier words.
            if (token.Column == 1008)
            {
                // For numeric types the following value is precision; if the token after it is not
                // id 1007, the token following that supplies scale.
                if (IsNumericType(dataType))
                {
                    precision = global::System.Convert.ToInt32(tokenizer.Next().Value);
                    token = tokenizer.Next();
                    if (token.Column != 1007)
                    {
                        scale = global::System.Convert.ToInt32(tokenizer.Next().Value);
                        token = tokenizer.Next();
                    }
                }
                else if (dataType != "enum" && dataType != "set")
                {
                    // For non-numeric types other than enum and set the following value is length;
                    // enum and set keep length 0 and their member list is scanned only for
                    // modifier words.
                    length = global::System.Convert.ToInt32(tokenizer.Next().Value);
                    token = tokenizer.Next();
                }
            }
            // The modifier words are compared against uppercase text without regard to the case
            // in which the definition carries them.
            while (token.Kind != TokenKind.EndOfText)
            {
                if (token.Kind == TokenKind.Identifier)
                {
                    if (token.Value.ToString().ToUpperInvariant() == "UNSIGNED")
                    {
                        isUnsigned = true;
                    }
                    else if (token.Value.ToString().ToUpperInvariant() == "ZEROFILL")
                    {
                        isZeroFill = true;
                    }
                    else if (token.Value.ToString().ToUpperInvariant() == "BINARY")
                    {
                        isBinary = true;
                    }
                }
                token = tokenizer.Next();
            }
        }
    }

    /// <summary>
    /// Only these eight lower-case names get precision and scale; every other type, "varchar" for
    /// instance, gets length instead.
    /// </summary>
    private static bool IsNumericType(string dataType)
    {
        return dataType == "tinyint" || dataType == "smallint" || dataType == "int" || dataType == "year" || dataType == "bigint" || dataType == "double" || dataType == "float" || dataType == "decimal";
    }

    /// <summary>
    /// Returns a same-length copy with each non-null entry passed through QuoteIdentifier and nulls
    /// kept as null.
    /// </summary>
    private static string[] QuoteAll(string[] names)
    {
        string[] quoted = new string[names.Length];
        for (int i = 0; i < quoted.Length; i++)
        {
            quoted[i] = ((names[i] == null) ? null : MySqlTypeHelper.QuoteIdentifier(names[i]));
        }
        return quoted;
    }
}
