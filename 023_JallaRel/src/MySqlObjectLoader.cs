/*
 * Searches a MySQL server's schema objects by name or by definition text, or searches table data,
 * and reports matches through the shared search state in LParam. LoadChildren picks a branch by
 * search mode. Name search runs one catalog query per database and object type through
 * RetrieveData, which identifies each query by its exact SQL text to decide which column holds the
 * name and what item type to add. Definition search goes through RetrieveDefinition, which first
 * saves candidate objects and then scans their definitions line by line with a regex. Data search
 * collects matching tables and views with GetTablesAndViews and passes them to the base
 * SearchTableData. The SQL literals in LoadChildren must stay character-for-character identical to
 * the ones compared in RetrieveData, or rows are read from the wrong column and never reach
 * AddItem.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

class MySqlObjectLoader : ObjectLoaderBase
{
    /// <summary>
    /// Shared instance, created the first time Instance is read and returned on every later read.
    /// </summary>
    private static MySqlObjectLoader instance;

    // Methods
    public MySqlObjectLoader()
    {
    }

    /// <summary>
    /// The constructor is public, so other instances can still exist beside this shared one.
    /// </summary>
    public static MySqlObjectLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MySqlObjectLoader();
            }
            return instance;
        }
    }

    /// <summary>
    /// The value starts at zero and ORs in ten flags, so every object type this loader handles is
    /// offered for search.
    /// </summary>
    public override FindObjectType GetSearchObjectTypes()
    {
        FindObjectType objectType = 0;
        objectType |= FindObjectType.Tables;
        objectType |= FindObjectType.Views;
        objectType |= FindObjectType.Columns;
        objectType |= FindObjectType.Procedures;
        objectType |= FindObjectType.Functions;
        objectType |= FindObjectType.Triggers;
        objectType |= FindObjectType.PrimaryKeys;
        objectType |= FindObjectType.Indexes;
        objectType |= FindObjectType.Udfs;
        objectType |= FindObjectType.Jobs;
        return objectType;
    }
    /// <summary>
    /// The connection is opened before the names are requested, and it must be a
    /// DataConnectionSupport or the cast throws.
    /// </summary>
    public override string[] GetAvailableDatabases()
    {
        Connection.Open();
        return ((DataConnectionSupport)Connection).GetDatabaseNames(false);
    }
    /// <summary>
    /// Each name is escaped into a new array, so the caller's array, such as Databases, is left
    /// unchanged before the base class formats it.
    /// </summary>
    protected override string FormatWithQuotedNames(string sql, string[] paramNames)
    {
        string[] tmpNames = new string[paramNames.Length];

        for (int i = 0; i < paramNames.Length; i++)
        {
            tmpNames[i] = IdentifierQuoter.Instance.Escape(paramNames[i]);
        }

        return base.FormatWithQuotedNames(sql, tmpNames);
    }
    /// <summary>
    /// Only definitions that start with "CREATE PROCEDURE " or "CREATE FUNCTION " (compared
    /// upper-cased) lose the leading "CREATE ", so "create function f()" becomes "function f()".
    /// Other definitions, such as tables or triggers, come back unchanged.
    /// </summary>
    protected override string StripCreatePrefix(string def)
    {
        if (def.ToUpper().IndexOf("CREATE PROCEDURE ", 0) == 0 || def.ToUpper().IndexOf("CREATE FUNCTION ", 0) == 0)
            return def.Remove(0, "CREATE ".Length);
        return def;
    }

    protected override void LoadChildren()
    {
        base.LoadChildren();
        // Search database objects by name mask

        string sqlStoredProc = "{0} LIKE ";
        // The LIKE template keeps {0} as a column placeholder. With MatchCase and LikeMask "ab%"
        // it becomes "{0} LIKE binary 'ab%'", which makes MySQL compare case-sensitively. LikeMask
        // is inserted between quotes as it is.
        if (ActiveQueryUtils.MatchCase)
        {
            sqlStoredProc += "binary ";
        }
        sqlStoredProc += "'" + LikeMask + "'";

        // The template is only stored on LParam here, and nothing else in this method reads it.
        LParam.DataMaskConverted = sqlStoredProc;

        // The column, index and key pass is skipped in data mode. Its RetrieveData calls also need
        // SearchInNames, so in definition mode this pass only lists tables.
        if (LParam.SearchMode != UiStrings.SearchInData)
        {
            if ((SchemaChecker.IsObjectTypeSelected(FindObjectType.Columns, searchObjectTypes))
                ||
                (SchemaChecker.IsObjectTypeSelected(FindObjectType.Indexes, searchObjectTypes))
                ||
                (SchemaChecker.IsObjectTypeSelected(FindObjectType.PrimaryKeys, searchObjectTypes))
                )
            {
                // Columns, Indexes, Primary and Unique Keys

                foreach (string dbName in Databases)
                {
                    if (LParam.IsSearchCanceled)
                        return;

                    // Each entry is {database, validated table name}, and tables and views are
                    // both included.
                    ArrayList _Tables = this.GetTablesAndViews(dbName, true, true);

                    foreach (string[] _TableName in _Tables)
                    {
                        if (LParam.IsSearchCanceled)
                            return;

                        // The database part is run through Validate and then Quote, while the
                        // table part only gets Validate. The two are joined with a dot to fill {0}
                        // in the SHOW statements.
                        string sDbNameValidated = IdentifierQuoter.Instance.Validate(_TableName[0], ValidateOptions.QuoteIfNeeded | ValidateOptions.SingleName);
                        sDbNameValidated = IdentifierQuoter.Instance.Quote(sDbNameValidated, true);
                        string owner = String.Format("{0}.{1}", sDbNameValidated, IdentifierQuoter.Instance.Validate(_TableName[1], ValidateOptions.QuoteIfNeeded | ValidateOptions.SingleName));

                        if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Columns, searchObjectTypes)
                            &&
                            LParam.SearchMode == UiStrings.SearchInNames)
                        {
                            // The whole {database, table} pair goes in as ADbNameItem, so
                            // RetrieveData can record the table as the owner of each column it
                            // adds.
                            this.RetrieveData(_TableName, owner, "SHOW FULL COLUMNS FROM {0}");
                        }

                        if (LParam.IsSearchCanceled)
                            return;

                        if ((SchemaChecker.IsObjectTypeSelected(FindObjectType.Indexes, searchObjectTypes))
                            ||
                            (SchemaChecker.IsObjectTypeSelected(FindObjectType.PrimaryKeys, searchObjectTypes))
                            )
                        {
                            if (LParam.SearchMode == UiStrings.SearchInNames)
                            {
                                // A single SHOW INDEX query serves both indexes and primary keys.
                                // RetrieveData separates the rows by key name and by which flags
                                // are selected.
                                this.RetrieveData(_TableName, owner, "SHOW INDEX FROM {0}");
                            }
                        }

                    }


                }
            }
        }

        if (LParam.SearchMode == UiStrings.SearchInNames)
        {
            string sql;
            foreach (string sDbName in Databases)
            {
                if (LParam.IsSearchCanceled)
                    return;

                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes)
                    ||
                    SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
                {
                    sql = String.Empty;
                    string TableDbName = String.Empty;

                    if (Connection.IsSupported("SupportsInformationSchema"))
                    {
                        // Equal flags here means both are selected, because the enclosing check
                        // needs at least one. That case uses the plain tables query, and a single
                        // selected type uses the join with information_schema.views.
                        if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes) ==
                            SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
                        {
                            sql = @"SELECT * FROM information_schema.tables WHERE table_schema = '{0}' ORDER BY table_name";
                        }
                        else
                        {
                            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes))
                            {
                                // The "v.table_name IS NULL" condition drops views from the
                                // result. The views-only query keeps every row, and RetrieveData
                                // filters them with GetIsTable.
                                sql = @"SELECT t.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND v.table_name IS NULL ORDER BY t.table_name";
                            }
                            else
                            {
                                sql = @"SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name";
                            }
                        }
                        // The name is escaped for use inside the quoted string literal. The SHOW
                        // branch needs an identifier instead, so it uses Validate.
                        TableDbName = IdentifierQuoter.Instance.Escape(sDbName);

                    }
                    else
                    {
                        sql = @"SHOW TABLE STATUS FROM {0}";
                        TableDbName = IdentifierQuoter.Instance.Validate(sDbName, ValidateOptions.QuoteIfNeeded | ValidateOptions.SingleName);
                    }

                    // The one-element array is enough here, because RetrieveData reads only index
                    // 0 for these queries.
                    this.RetrieveData(new string[] { sDbName }, TableDbName, sql);
                }

                if (LParam.IsSearchCanceled)
                    return;

                // The key_column_usage query runs only when the server version number is at least
                // 50030. It returns constraints that reference another table, and these are added
                // as ForeignKey items under their table.
                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.PrimaryKeys, searchObjectTypes)
                    &&
                    ((MySqlDataConnectionSupport)Connection).ServerVersionNumber >= 50030)
                {
                    this.RetrieveData(new string[] { sDbName }, IdentifierQuoter.Instance.Escape(sDbName),
                        @"SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null"
);
                }

                // Procedures, functions, triggers and events all require stored-procedure support,
                // and triggers and events each need their own feature as well.
                if (Connection.IsSupported("SupportsStoredProcs"))
                {
                    if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Procedures, searchObjectTypes))
                    {
                        this.RetrieveData(new string[] { sDbName }, IdentifierQuoter.Instance.Escape(sDbName),
                            @"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name");
                    }

                    if (LParam.IsSearchCanceled)
                        return;

                    if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Functions, searchObjectTypes))
                    {
                        this.RetrieveData(new string[] { sDbName }, IdentifierQuoter.Instance.Escape(sDbName),
                            @"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name");
                    }

                    if (LParam.IsSearchCanceled)
                        return;

                    if (Connection.IsSupported("SupportsTriggers")
                        &&
                        SchemaChecker.IsObjectTypeSelected(FindObjectType.Triggers, searchObjectTypes))
                    {
                        this.RetrieveData(new string[] { sDbName }, IdentifierQuoter.Instance.Escape(sDbName),
                            @"SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name");
                    }

                    if (LParam.IsSearchCanceled)
                        return;

                    if (Connection.IsSupported("SupportsEvents")
                        &&
                        SchemaChecker.IsObjectTypeSelected(FindObjectType.Jobs, searchObjectTypes))
                    {
                        this.RetrieveData(new string[] { sDbName }, IdentifierQuoter.Instance.Escape(sDbName),
                            @"SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name"
);
                    }
                }
            }

            // UDFs are queried once, after the database loop. They take an empty database name,
            // and the query has no {0} for String.Format to fill.
            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Udfs, searchObjectTypes))
            {
                this.RetrieveData(new string[] { String.Empty }, String.Empty,
                    @"SELECT name FROM mysql.func ORDER BY name");
            }
        }
        else if (LParam.SearchMode == UiStrings.SearchInDefinitions)
        {
            // The result is built from the base formatting and is appended after WHERE or AND
            // inside RetrieveDefinition's queries.
            string dbFilter = this.FormatWithQuotedNames("db", Databases);

            // Tables and views take one call per database, because RetrieveDefinition puts a
            // single schema name into their query. Functions, procedures, triggers and jobs take
            // one call with a filter covering all databases.
            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes))
            {
                foreach (string sDbName in Databases)
                {
                    this.RetrieveDefinition(sDbName, NameMask, Mask, "Table");
                }
            }

            // Views, unlike tables, are searched in definition mode only when stored procedures
            // are supported.
            if (Connection.IsSupported("SupportsStoredProcs"))
            {
                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
                {
                    foreach (string sDbName in Databases)
                    {
                        this.RetrieveDefinition(sDbName, NameMask, Mask, "View");
                    }
                }

                if (Connection.IsSupported("SupportsEvents")
                    &&
                    SchemaChecker.IsObjectTypeSelected(FindObjectType.Jobs, searchObjectTypes))
                {
                    this.RetrieveDefinition(this.FormatWithQuotedNames("Event_Schema", Databases), NameMask, Mask, "Job");
                }

                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Functions, searchObjectTypes))
                {
                    this.RetrieveDefinition(dbFilter, NameMask, Mask, "Function");
                }

                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Procedures, searchObjectTypes))
                {
                    this.RetrieveDefinition(dbFilter, NameMask, Mask, "Procedure");
                }

                if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Triggers, searchObjectTypes)
                    &&
                    Connection.IsSupported("SupportsTriggers"))
                {
                    // The filter is rebuilt on TRIGGER_SCHEMA, because the triggers catalog has no
                    // db column. The value reassigned here isn't used again afterwards.
                    dbFilter = this.FormatWithQuotedNames("TRIGGER_SCHEMA", Databases);
                    this.RetrieveDefinition(dbFilter, NameMask, Mask, "Trigger");
                }
            }
        }
        else if (LParam.SearchMode == UiStrings.SearchInData)
        {
            // In data mode only tables and views are searched, and all other selected types are
            // ignored.
            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes)
                ||
                SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
            {
                this.SearchData();
            }
        }


    }
    /// <summary>
    /// Returns an ArrayList of string[2] {dbName, validated name}, filtered row by row through
    /// GetIsTable against the two flags. If the search is cancelled, it returns the rows gathered
    /// so far.
    /// </summary>
    private ArrayList GetTablesAndViews(string dbName, bool tables, bool views)
    {
        ArrayList result = new ArrayList();

        // With neither flag set, no query runs and the list is empty.
        if (!tables && !views)
            return result;

        IDataReader reader = null;

        if (Connection.IsSupported("SupportsInformationSchema"))
        {
            // Both flags are true here, because the both-false case has already returned.
            if (tables == views)
            {
                reader = DataReaderFactory.ExecuteReader(Connection, this.LParam.DataCommand,
                    String.Format(@"SELECT * FROM information_schema.tables WHERE table_schema = '{0}' ORDER BY table_name",
                    IdentifierQuoter.Instance.Escape(dbName)));
            }
            else
            {
                reader = DataReaderFactory.ExecuteReader(Connection, this.LParam.DataCommand,
                    String.Format(
                    tables ?
                    @"SELECT t.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND v.table_name IS NULL ORDER BY t.table_name"
                    :
                    @"SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name",
                    IdentifierQuoter.Instance.Escape(dbName))
                    );
            }


        }
        else
        {
            string TableDbName = IdentifierQuoter.Instance.Validate(dbName, ValidateOptions.QuoteIfNeeded | ValidateOptions.SingleName);
            TableDbName = IdentifierQuoter.Instance.Quote(TableDbName, true);

            reader = DataReaderFactory.ExecuteReader(Connection, this.LParam.DataCommand,
                String.Format(@"SHOW TABLE STATUS FROM {0}", TableDbName));
        }


        try
        {
            while (reader.Read())
            {
                // The same check is used on the SHOW TABLE STATUS rows and on the
                // information_schema rows.
                bool isTable = MySqlDatabase.GetIsTable(Connection, reader);

                // For example, with tables=true and views=false, a view row gives isTable false
                // and is skipped.
                if ((tables == true && isTable == true) || (views == true && isTable == false))
                {
                    if (Connection.IsSupported("SupportsInformationSchema"))
                    {
                        // information_schema rows are read by column name, while SHOW TABLE STATUS
                        // puts the name in column 0.
                        result.Add(new string[] { dbName, IdentifierQuoter.Instance.Validate(reader.GetString(reader.GetOrdinal("TABLE_NAME"))) });
                    }
                    else
                    {
                        result.Add(new string[] { dbName, IdentifierQuoter.Instance.Validate(reader.GetString(0)) });
                    }
                }

                if (LParam.IsSearchCanceled)
                    break;
            }
        }
        finally
        {
            // The reader is closed whether the loop ends normally, breaks on cancel or throws. If
            // ExecuteReader itself throws, the exception passes straight to the caller.
            if (reader != null)
                reader.Close();
        }

        return result;
    }

    /// <summary>
    /// Formats ASql with ASecondLevelItem and runs it, then reads each row's name from a column
    /// chosen by comparing ASql with known literals. Every row is recorded as a candidate, and rows
    /// whose name passes MatchMask become items whose type also depends on ASql. ADbNameItem[0] is
    /// the database, and for column and index queries ADbNameItem[1] is the table.
    /// </summary>
    private void RetrieveData(string[] ADbNameItem, string ASecondLevelItem, string ASql)
    {
        IDataReader reader = null;
        string sName = null;

        bool bPrimary = false;

        try
        {
            try
            {
                // Any brace in ASql other than {0} would make String.Format throw here.
                reader = DataReaderFactory.ExecuteReader(Connection, this.LParam.DataCommand, String.Format(ASql, ASecondLevelItem));
            }
            catch (Exception e)
            {
                // Non-fatal errors, such as missing rights, end this query silently with no items.
                // Fatal ones are rethrown with "throw;", which keeps the stack trace.
                if (Connection.IsFatalError(e))
                {
                    throw;
                }
                //no rights to see definition
                return;
            }

            if (LParam.IsSearchCanceled)
                return;

            while (reader.Read())
            {
                if (LParam.IsSearchCanceled)
                    return;

                if (ASql == "SHOW INDEX FROM {0}"
                    ||
                    ASql == @"SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name"
                    )
                {
                    // In SHOW INDEX output, column 2 is Key_name. In the information_schema.events
                    // SELECT *, column 2 is EVENT_NAME.
                    sName = reader.GetString(2);

                    if (ASql == "SHOW INDEX FROM {0}")
                    {
                        // SHOW INDEX column 1 is Non_unique, so "0" marks a unique key and later
                        // selects the "UniqueKey" label. The flag keeps its value until the next
                        // index row sets it again.
                        bPrimary = reader.GetValue(1).ToString() == "0";
                    }
                }
                else if (
                    ASql == @"SELECT t.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND v.table_name IS NULL ORDER BY t.table_name"
                    ||
                    ASql == @"SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name"
                    ||
                    ASql == @"SELECT * FROM information_schema.tables WHERE table_schema = '{0}' ORDER BY table_name")
                {
                    // The name is read by column name, because the join's SELECT * also returns
                    // the columns of the views table.
                    sName = reader.GetString(reader.GetOrdinal("TABLE_NAME"));
                }
                else
                {
                    // The other queries put the name first: Name, Field, name, trigger_name or
                    // CONSTRAINT_NAME.
                    sName = reader.GetString(0);
                }


                // Every row is recorded with false, and a row that matches is recorded a second
                // time with true.
                LParam.PreRetrievAdd(ADbNameItem[0], sName, false);
                if (this.MatchMask(sName, Mask, !ActiveQueryUtils.MatchCase))
                {
                    LParam.PreRetrievAdd(ADbNameItem[0], sName, true);

                    if (ASql == "SHOW TABLE STATUS FROM {0}"
                        ||
                        ASql == @"SELECT t.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND v.table_name IS NULL ORDER BY t.table_name"
                        ||
                        ASql == @"SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name"
                        ||
                        ASql == @"SELECT * FROM information_schema.tables WHERE table_schema = '{0}' ORDER BY table_name"
                        )
                    {
                        // GetIsTable and the Tables and Views flags decide the label. For example,
                        // in the views-only query a table row has GetIsTable true, but Tables
                        // isn't selected, so no item is added.
                        if (MySqlDatabase.GetIsTable(Connection, reader))
                        {
                            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes))
                            {
                                this.AddItem(ADbNameItem[0], null, sName, "Table");
                            }
                        }
                        else
                        {
                            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
                            {
                                this.AddItem(ADbNameItem[0], null, sName, "View");
                            }
                        }
                    }
                    else if (ASql == @"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name")
                    {
                        this.AddItem(ADbNameItem[0], null, sName, "Procedure");
                    }
                    else if (ASql == @"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name")
                    {
                        this.AddItem(ADbNameItem[0], null, sName, "Function");
                    }
                    else if (ASql == @"SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name")
                    {
                        this.AddItem(ADbNameItem[0], null, sName, "Trigger");
                    }
                    else if (ASql == @"SELECT name FROM mysql.func ORDER BY name")
                    {
                        this.AddItem(ADbNameItem[0], null, sName, "Udf");
                    }
                    else if (ASql == @"SELECT * FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name")
                    {
                        this.AddItem(ADbNameItem[0], null, sName, "Job");
                    }
                    else if (ASql == "SHOW FULL COLUMNS FROM {0}")
                    {
                        // Columns are added under their table, ADbNameItem[1], with the column
                        // name validated.
                        this.AddItem(ADbNameItem[0], ADbNameItem[1], IdentifierQuoter.Instance.Validate(sName), "Column");
                    }
                    else if (ASql == "SHOW INDEX FROM {0}")
                    {
                        // The key named "PRIMARY" goes only to PrimaryKeys, and every other key
                        // goes to Indexes as "UniqueKey" or "Index".
                        if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Indexes, searchObjectTypes) && sName != "PRIMARY")
                        {
                            this.AddItem(ADbNameItem[0], ADbNameItem[1], IdentifierQuoter.Instance.Validate(sName), bPrimary ? "UniqueKey" : "Index");
                        }

                        if (SchemaChecker.IsObjectTypeSelected(FindObjectType.PrimaryKeys, searchObjectTypes) && sName == "PRIMARY")
                        {
                            this.AddItem(ADbNameItem[0], ADbNameItem[1], IdentifierQuoter.Instance.Validate(sName), "Primary");
                        }
                    }
                    else if (ASql == @"SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null")
                    {
                        // Column 1 of the key_column_usage row is TABLE_NAME, which becomes the
                        // foreign key's owner.
                        this.AddItem(ADbNameItem[0], IdentifierQuoter.Instance.Validate(reader.GetString(1)), IdentifierQuoter.Instance.Validate(sName), "ForeignKey");
                    }


                    if (LParam.IsSearchCanceled)
                        return;
                }
            }
        }
        finally
        {
            // The reader is closed only if it is still open, including after a cancel or a return
            // caused by an error.
            if (reader != null && !reader.IsClosed)
                reader.Close();
        }
    }

    /// <summary>
    /// Works in two phases. First it lists objects of the given type, keeps those whose name
    /// matches the owner argument used as a case-insensitive regex (callers pass NameMask), and
    /// saves them with SaveObject. Then it reads back the saved definitions, splits each one into
    /// lines, and adds one item for every match of the Mask regex together with the line number.
    /// For Table, View, Column and Index, database is a schema or table name. For the other types
    /// it is a filter expression, and it may be empty.
    /// </summary>
    private void RetrieveDefinition(string database, string owner, string name, string type)
    {
        if (this.LParam.IsSearchCanceled)
            return;
        IDataReader reader = null;

        string sSql = null;

        string[] Line = new string[1];
        string Object = string.Empty;

        ScriptReader aDefinition = null;
        char[] cDelimiters = { '\n' };
        char[] cRemoveCRLN = { '\n', '\r', '\0' };

        bool bIsIn_Information_Schema = this.Connection.IsSupported("SupportsInformationSchema");

        switch (type)
        {
            case "Trigger":
                // An empty filter leaves out the WHERE clause, so triggers in every schema are
                // listed.
                sSql = String.Format(@"SELECT TRIGGER_SCHEMA, TRIGGER_NAME FROM information_schema.triggers {0}",
                    (database != String.Empty) ? " WHERE  " + database : "");
                break;
            case ("Procedure"):
                sSql = String.Format("SELECT db, name FROM mysql.proc WHERE type = 'PROCEDURE' {0}",
                    (database != String.Empty) ? " AND " + database : ""
                    );
                break;
            case ("Function"):
                sSql = String.Format("SELECT db, name FROM mysql.proc WHERE type = 'FUNCTION' {0}",
                    (database != String.Empty) ? " AND " + database : ""
                    );
                break;
            case ("Job"):
                sSql = string.Format(
                    "SELECT Event_schema, Event_name FROM information_schema.events {0} ORDER BY event_name",
                    (database != String.Empty) ? " Where " + database : ""
                    );
                break;
            case ("Table"):
            case ("View"):
                if (bIsIn_Information_Schema)
                {
                    if (type == "Table")
                    {
                        sSql = String.Format(@"SELECT t.* FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') AND v.table_name IS NULL ORDER BY t.table_name",
                            IdentifierQuoter.Instance.Escape(database));
                    }
                    else
                    {
                        sSql = String.Format(@"SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) WHERE LOWER(t.table_schema) = LOWER('{0}') ORDER BY t.table_name",
                            IdentifierQuoter.Instance.Escape(database));
                    }
                }
                else
                {
                    // Without information_schema, the name is checked as an identifier for the
                    // SHOW statement instead of being escaped into a literal.
                    sSql = String.Format("SHOW TABLE STATUS FROM {0}",
                        IdentifierQuoter.Instance.Validate(database, ValidateOptions.QuoteIfNeeded | ValidateOptions.SingleName));
                }
                break;
            case "Column":
                sSql = String.Format("SHOW FULL COLUMNS FROM {0}", database);
                break;
            case "Primary":
            case "Index":
                sSql = String.Format("SHOW INDEX FROM {0}", database);
                break;
            default:
                // An unknown type throws before any query runs.
                throw new Exception("Undefined type");
        }

        try
        {
            reader = DataReaderFactory.ExecuteReader(Connection, this.LParam.DataCommand, sSql);
            if (this.LParam.IsSearchCanceled)
                return;

            while (reader.Read())
            {
                if (this.LParam.IsSearchCanceled)
                    return;

                if (type == "Table"
                    ||
                    type == "View"
                    ||
                    type == "Primary"
                    ||
                    type == "Index"
                    ||
                    type == "Column")
                {
                    // Column 2 holds Key_name for SHOW INDEX and TABLE_NAME for
                    // information_schema.tables. Column 0 holds the name for SHOW TABLE STATUS and
                    // SHOW FULL COLUMNS.
                    if (type == "Index"
                        ||
                        type == "Primary"
                        ||
                        ((type == "Table" || type == "View") && bIsIn_Information_Schema)
                        )
                    {
                        Line[0] = reader.GetString(2);
                    }
                    else
                    {
                        Line[0] = reader.GetString(0);
                    }

                    // The View query also returns tables, and in the SHOW path both kinds come
                    // back, so rows of the wrong kind are skipped here.
                    if (type == "Table" || type == "View")
                    {
                        if (MySqlDatabase.GetIsTable(Connection, reader))
                        {
                            if (type == "View")
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (type == "Table")
                            {
                                continue;
                            }
                        }
                    }
                    // A "Primary" search keeps only the key named "PRIMARY", and an "Index" search
                    // keeps every other key.
                    if (type == "Index"
                        ||
                        type == "Primary")
                    {
                        if (Line[0] == "PRIMARY")
                        {
                            if (type == "Index")
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (type == "Primary")
                            {
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    // Trigger, Procedure, Function and Job rows carry the schema in column 0 and
                    // the name in column 1, and Object takes the schema.
                    if (type == "Column")
                    {
                        Object = database;
                    }
                    else
                    {
                        Object = reader.GetString(0);
                    }
                    Line[0] = reader.GetString((type == "Column") ? 0 : 1);
                }

                // This name filter always ignores case, whatever MatchCase says. An empty Object
                // falls back to database, the schema for tables and views.
                if (Regex.Match(Line[0], owner, RegexOptions.IgnoreCase).Success)
                {
                    this.LParam.SaveObject(Object == string.Empty ? database : Object, type, Line);
                }
            }
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }


        // Position is the 1-based line number within the current definition, and it starts again
        // for each definition.
        int Position = 0;

        aDefinition = this.LParam.DefinitionGet();

        for (int i = 0; i < aDefinition.Count; i++)
        {
            Position = 0;

            RegexOptions options = RegexOptions.None;
            if (!ActiveQueryUtils.MatchCase)
            {
                options |= RegexOptions.IgnoreCase;
            }
            // Splitting on '\n' alone leaves '\r' at the end of each line, which the Trim with
            // cRemoveCRLN removes before matching.
            string[] _aDefinition = aDefinition[i].Split(cDelimiters);

            for (int j = 0; j < _aDefinition.Length; j++)
            {
                if (j == 0)
                {
                    // Only the first line loses its CREATE prefix, so "CREATE PROCEDURE p" is
                    // matched as "PROCEDURE p".
                    _aDefinition[0] = this.StripCreatePrefix(_aDefinition[0]);
                }

                Position++;

                Match m = Regex.Match(_aDefinition[j].Trim(cRemoveCRLN), Mask, options);
                // Each scanned line is recorded with whether Mask matched it, using the current
                // values of Object and Line[0].
                this.LParam.PreRetrievAdd(Object, Line[0], m.Success);

                if (this.LParam.IsSearchCanceled)
                    return;

                // Each regex match on a line adds one item. For example, Mask "a" on the line "a,
                // a" adds two items with the same Position and line text.
                while (m.Success)
                {
                    // The method's own type variable, along with Object and Line[0], is reset and
                    // then filled for this definition by GetResultingObject.
                    Object = type = Line[0] = String.Empty;

                    aDefinition.GetResultingObject(i, out Object, out type, out Line[0]);
                    this.AddItem(Object, null, Line[0], type, Position, _aDefinition[j].Trim(cRemoveCRLN));
                    m = m.NextMatch();

                    if (this.LParam.IsSearchCanceled)
                        return;
                }
            }
        }
        // This call is not reached when the search is cancelled, because every cancel check above
        // returns first.
        this.LParam.DefinitionSaved();
    }

    /// <summary>
    /// All matching tables and views across the databases are collected first, and their data is
    /// searched afterwards. Within each database, tables come before views in the list, and
    /// cancellation stops between objects.
    /// </summary>
    private void SearchData()
    {
        ArrayList items = new ArrayList();

        foreach (string dbName in Databases)
        {
            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Tables, searchObjectTypes))
            {
                this.CollectMatchingTables(items, dbName, true, false);
            }
            if (SchemaChecker.IsObjectTypeSelected(FindObjectType.Views, searchObjectTypes))
            {
                this.CollectMatchingTables(items, dbName, false, true);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (LParam.IsSearchCanceled)
                return;

            string[] item = (string[])items[i];
            // item holds {database, object name, "Table" or "View"}.
            base.SearchTableData(item[0], item[1], item[2]);
        }
    }

    /// <summary>
    /// Callers set exactly one of tables and views, and the tables flag alone chooses the "Table"
    /// or "View" label. Names are checked against NameMask with true as MatchMask's third argument.
    /// </summary>
    private void CollectMatchingTables(ArrayList items, string dbName, bool tables, bool views)
    {
        foreach (string[] _TableName in this.GetTablesAndViews(dbName, tables, views))
        {
            if (LParam.IsSearchCanceled)
                return;

            if (this.MatchMask(_TableName[1], NameMask, true))
            {
                items.Add(new string[] { dbName, _TableName[1], tables ? "Table" : "View" });
            }
        }
    }
}
