using System;
using System.ComponentModel;

using JallaRel.Sdac.Units;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;

namespace JallaRel.Sdac
{
    /// <summary>
    /// This component used to read SQL Server system information from the database.
    /// </summary>
    [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
    public partial class TMSMetadata : TCustomMSDataSet
    {
        protected internal TMSObjectType FObjectType;
        protected internal string FDatabaseName;
        protected internal string FSchemaName;
        protected internal string FTableName;
        protected internal string FStoredProcName;
        protected internal string FColumnName;
        protected internal string FIndexName;
        protected internal string FConstraintName;
        protected internal string FLinkedServer;
        protected internal string FAssemblyName;
        protected internal int FAssemblyID;
        protected internal int FReferencedAssemblyID;
        protected internal string FUDTName;
        protected internal string FSchemaCollectionName;
        protected internal string FTargetNamespaceURI;
        protected internal string FStatisticsName;

        /// <summary>
        /// Every filter setter closes the dataset before storing the value. This keeps an open
        /// result from showing rows that no longer match the filters, and the new value is only
        /// applied when the dataset is opened again.
        /// </summary>
        protected internal void SetDatabaseName(string Value)
        {
            Active = false;
            FDatabaseName = Value;
        }

        protected internal void SetSchemaName(string Value)
        {
            Active = false;
            FSchemaName = Value;
        }

        /// <summary>
        /// Changing the object type changes the shape of the result, so the field definitions are
        /// marked stale as well as the dataset being closed; the next open rebuilds them for the
        /// new rowset.
        /// </summary>
        protected internal void SetObjectType(TMSObjectType Value)
        {
            Active = false;
            FieldDefs.Updated = false;
            FObjectType = Value;
        }

        protected internal void SetTableName(string Value)
        {
            Active = false;
            FTableName = Value;
        }

        protected internal void SetStoredProcName(string Value)
        {
            Active = false;
            FStoredProcName = Value;
        }

        protected internal void SetColumnName(string Value)
        {
            Active = false;
            FColumnName = Value;
        }

        protected internal void SetIndexName(string Value)
        {
            Active = false;
            FIndexName = Value;
        }

        protected internal void SetConstraintName(string Value)
        {
            Active = false;
            FConstraintName = Value;
        }

        protected internal void SetLinkedServer(string Value)
        {
            Active = false;
            FLinkedServer = Value;
        }

        protected internal void SetAssemblyName(string Value)
        {
            Active = false;
            FAssemblyName = Value;
        }

        protected internal void SetAssemblyID(int Value)
        {
            Active = false;
            FAssemblyID = Value;
        }

        protected internal void SetReferencedAssemblyID(int Value)
        {
            Active = false;
            FReferencedAssemblyID = Value;
        }

        protected internal void SetUDTName(string Value)
        {
            Active = false;
            FUDTName = Value;
        }

        protected internal void SetSchemaCollectionName(string Value)
        {
            Active = false;
            FSchemaCollectionName = Value;
        }

        protected internal void SetTargetNamespaceURI(string Value)
        {
            Active = false;
            FTargetNamespaceURI = Value;
        }

        protected internal void SetStatisticsName(string Value)
        {
            Active = false;
            FStatisticsName = Value;
        }

        /// <summary>
        /// Builds the OLE DB schema rowset request for the current ObjectType. It picks the schema
        /// GUID and fills the restriction array positionally from the filter properties, where a
        /// null slot places no restriction on that column.
        /// </summary>
        protected internal IRowset RequestIRowset()
        {
            System.Guid pGuidSchema = default;
            object[] Restrictions = default;
            // The connection is opened before the schema rowset is requested and always released
            // in the finally block, including when GetSchemaRowset throws, so the two calls stay
            // balanced.
            BeginConnection(true);
            try
            {
                switch (ObjectType)
                {
                    case TMSObjectType.otDatabases:
                    { object[] Operator = Restrictions, tmp = new object[1]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 1)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_CATALOGS;
                    Restrictions[0] = (DatabaseName);
                    break;
                    case TMSObjectType.otColumnPrivileges:
                    { object[] Operator = Restrictions, tmp = new object[6]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 6)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_COLUMN_PRIVILEGES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (TableName);
                    Restrictions[3] = (ColumnName);
                    break;
                    case TMSObjectType.otColumns:
                    { object[] Operator = Restrictions, tmp = new object[4]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 4)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_COLUMNS;
                    // For the compact provider the catalog and schema slots are left null, so
                    // DatabaseName and SchemaName have no effect there even when set.
                    if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    {
                        Restrictions[0] = (DatabaseName);
                        Restrictions[1] = (SchemaName);
                    }

                    Restrictions[2] = (TableName);
                    Restrictions[3] = (ColumnName);
                    break;
                    case TMSObjectType.otForeignKeys:
                    { object[] Operator = Restrictions, tmp = new object[6]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 6)); } Restrictions = tmp; }
                    // Foreign key restrictions begin with three primary-key slots (catalog,
                    // schema, table) that stay null here, so DatabaseName, SchemaName and
                    // TableName are matched against the foreign key side only, at slots 3 to 5.
                    Restrictions[3] = (DatabaseName);
                    Restrictions[4] = (SchemaName);
                    Restrictions[5] = (TableName);
                    pGuidSchema = OLEDBC.DBSCHEMA_FOREIGN_KEYS;
                    break;
                    case TMSObjectType.otPrimaryKeys:
                    // The compact provider does not take this path for primary keys; it reads key
                    // column usage instead, where slot 2 is the constraint name and slot 5 the
                    // table name, and catalog and schema are never set.
                    if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    {
                        { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                        Restrictions[0] = (DatabaseName);
                        Restrictions[1] = (SchemaName);
                        Restrictions[2] = (TableName);
                        pGuidSchema = OLEDBC.DBSCHEMA_PRIMARY_KEYS;
                    }

                    else
                    {
                        { object[] Operator = Restrictions, tmp = new object[7]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 7)); } Restrictions = tmp; }
                        // ConstraintName is used as a primary key filter only for the compact
                        // provider; the non-compact branch ignores it.
                        Restrictions[2] = (ConstraintName);
                        Restrictions[5] = (TableName);
                        pGuidSchema = OLEDBC.DBSCHEMA_KEY_COLUMN_USAGE;
                    }
                    break;
                    case TMSObjectType.otIndexes:
                    { object[] Operator = Restrictions, tmp = new object[5]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 5)); } Restrictions = tmp; }
                    // As with columns, the compact provider skips the catalog and schema
                    // restrictions; IndexName and TableName still apply.
                    if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    {
                        Restrictions[0] = (DatabaseName);
                        Restrictions[1] = (SchemaName);
                    }

                    Restrictions[2] = (IndexName);
                    Restrictions[4] = (TableName);
                    pGuidSchema = OLEDBC.DBSCHEMA_INDEXES;
                    break;
                    case TMSObjectType.otServerTypes:
                    { object[] Operator = Restrictions, tmp = new object[0]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 0)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_PROVIDER_TYPES;
                    break;
                    case TMSObjectType.otSchemata:
                    { object[] Operator = Restrictions, tmp = new object[2]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 2)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_SCHEMATA;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    break;
                    case TMSObjectType.otStatistics:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_STATISTICS;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (TableName);
                    break;
                    case TMSObjectType.otStoredProcs:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_PROCEDURES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (StoredProcName);
                    break;
                    case TMSObjectType.otStoredProcParams:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_PROCEDURE_PARAMETERS;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (StoredProcName);
                    break;
                    case TMSObjectType.otAliases:
                    case TMSObjectType.otTables:
                    case TMSObjectType.otSynonyms:
                    case TMSObjectType.otSystemTables:
                    case TMSObjectType.otViews:
                    case TMSObjectType.otGlobalTempTables:
                    case TMSObjectType.otLocalTempTables:
                    case TMSObjectType.otSystemViews:
                    case TMSObjectType.otAliasesInfo:
                    case TMSObjectType.otTablesInfo:
                    case TMSObjectType.otSynonymsInfo:
                    case TMSObjectType.otSystemTablesInfo:
                    case TMSObjectType.otViewsInfo:
                    case TMSObjectType.otGlobalTempTablesInfo:
                    case TMSObjectType.otLocalTempTablesInfo:
                    case TMSObjectType.otExternalTablesInfo:
                    case TMSObjectType.otSystemViewsInfo:
                    { object[] Operator = Restrictions, tmp = new object[4]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 4)); } Restrictions = tmp; }
                    // Relies on otAliases through otSystemViews being a contiguous range in
                    // TMSObjectType declaration order; every other member of this case group is an
                    // Info type and gets DBSCHEMA_TABLES_INFO. Reordering or inserting enum
                    // members between these two bounds silently changes which schema rowset is
                    // requested.
                    if (ObjectType >= TMSObjectType.otAliases && ObjectType <= TMSObjectType.otSystemViews)
                        pGuidSchema = OLEDBC.DBSCHEMA_TABLES;
                    else
                        pGuidSchema = OLEDBC.DBSCHEMA_TABLES_INFO;
                    // The compact provider ignores DatabaseName and SchemaName for all table
                    // types; only TableName and the derived table type filter the rows.
                    if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    {
                        Restrictions[0] = (DatabaseName);
                        Restrictions[1] = (SchemaName);
                    }

                    Restrictions[2] = (TableName);
                    // The table type string comes from the same ObjectType, so each plain type and
                    // its Info counterpart filter on the same type name, for example otViews and
                    // otViewsInfo both pass "VIEW".
                    Restrictions[3] = (GetTableType(this));
                    break;
                    case TMSObjectType.otTableConstraints:
                    { object[] Operator = Restrictions, tmp = new object[6]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 6)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_TABLE_CONSTRAINTS;
                    // For the compact provider only ConstraintName and TableName are applied.
                    if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    {
                        Restrictions[0] = (DatabaseName);
                        Restrictions[1] = (SchemaName);
                    }

                    Restrictions[2] = (ConstraintName);
                    Restrictions[5] = (TableName);
                    break;
                    case TMSObjectType.otTablePrivileges:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_TABLE_PRIVILEGES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (TableName);
                    break;
                    case TMSObjectType.otLinkedServers:
                    { object[] Operator = Restrictions, tmp = new object[1]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 1)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_LINKEDSERVERS;
                    Restrictions[0] = (LinkedServer);
                    break;
                    case TMSObjectType.otAssemblies:
                    { object[] Operator = Restrictions, tmp = new object[4]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 4)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_SQL_ASSEMBLIES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (AssemblyName);
                    // Zero stands for "no restriction": the slot stays null instead of filtering
                    // on assembly ID zero.
                    if (AssemblyID != 0)
                        Restrictions[3] = (AssemblyID);
                    break;
                    case TMSObjectType.otAssemblyDependencies:
                    { object[] Operator = Restrictions, tmp = new object[4]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 4)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_SQL_ASSEMBLY_DEPENDENCIES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    // Each ID is checked on its own, so either ID can restrict the dependencies
                    // without the other; zero in either slot leaves that filter empty.
                    if (AssemblyID != 0)
                        Restrictions[2] = (AssemblyID);
                    if (ReferencedAssemblyID != 0)
                        Restrictions[3] = (ReferencedAssemblyID);
                    break;
                    case TMSObjectType.otUserTypes:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_SQL_USER_TYPES;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (UDTName);
                    break;
                    case TMSObjectType.otXMLCollections:
                    { object[] Operator = Restrictions, tmp = new object[4]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 4)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_XML_COLLECTIONS;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (SchemaCollectionName);
                    Restrictions[3] = (TargetNamespaceURI);
                    break;
                    case TMSObjectType.otCheckConstraints:
                    { object[] Operator = Restrictions, tmp = new object[3]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 3)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_CHECK_CONSTRAINTS;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (ConstraintName);
                    break;
                    case TMSObjectType.otCheckConstraintsByTable:
                    { object[] Operator = Restrictions, tmp = new object[6]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 6)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_CHECK_CONSTRAINTS_BY_TABLE;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (TableName);
                    // DatabaseName and SchemaName are written twice, once for the table and once
                    // for the constraint, so both must match; there is no way to give the
                    // constraint a different catalog or schema from the table.
                    Restrictions[3] = (DatabaseName);
                    Restrictions[4] = (SchemaName);
                    Restrictions[5] = (ConstraintName);
                    break;
                    case TMSObjectType.otTableStatistics:
                    { object[] Operator = Restrictions, tmp = new object[7]; if (Operator != null) { Array.Copy(Operator, tmp, Math.Min(Operator.Length, 7)); } Restrictions = tmp; }
                    pGuidSchema = OLEDBC.DBSCHEMA_TABLE_STATISTICS;
                    Restrictions[0] = (DatabaseName);
                    Restrictions[1] = (SchemaName);
                    Restrictions[2] = (TableName);
                    // As with check constraints by table, the statistic shares the table's catalog
                    // and schema, so slots 3 and 4 repeat slots 0 and 1.
                    Restrictions[3] = (DatabaseName);
                    Restrictions[4] = (SchemaName);
                    Restrictions[5] = (StatisticsName);
                    break;
                }

                return FIRecordSet.GetSchemaRowset(pGuidSchema, Restrictions);
            }

            finally
            {
                EndConnection();
            }
        }

        /// <summary>
        /// The rowset is fetched and attached before the base call, because the base execute and
        /// open logic works on the rowset already held by FIRecordSet.
        /// </summary>
        protected override void InternalExecute()
        {
            var s = RequestIRowset();
            FIRecordSet.SetIRowset(s, false);
            base.InternalExecute();
        }

        /// <summary>
        /// Opening follows the same order as execution: a fresh schema rowset is requested each
        /// time the cursor opens, so changed filters take effect on the next open.
        /// </summary>
        protected override void OpenCursor(bool InfoQuery)
        {
            var s = RequestIRowset();
            FIRecordSet.SetIRowset(s, false);
            base.OpenCursor(InfoQuery);
        }

        /// <summary>
        /// The component only reads metadata, so it is created read-only.
        /// </summary>
        public TMSMetadata(System.ComponentModel.Component Owner) : base(Owner)
        {
            Debug = false;
            ReadOnly = true;
        }

        /// <summary>
        /// Used to specify a type of the requested data.
        /// </summary>
        /// <remarks>
        /// <para>Use the <b>ObjectType</b> property to define what information about SQL Server objects is required. This property accepts a constant of the TMSObjectType enumerated type.</para>
        /// <para>The objects file has following values:</para>
        /// <para><i>Some ObjectType values do not work with SQL SERVER CE databases.</i></para>
        /// <list type="table"><item><term>otAliases</term> <description>Each row in the rowset describes an alias</description></item><item><term>otTables</term> <description>Each row in the rowset describes a user table</description></item><item><term>otSynonyms</term> <description>Each row in the rowset describes a synonym.</description></item><item><term>otSystemTables</term> <description>Each row in the rowset describes an system table</description></item><item><term>otViews</term> <description>Each row in the rowset describes an view</description></item><item><term>otGlobalTempTables</term> <description>Each row in the rowset describes a global temporary table.</description></item><item><term>otLocalTempTables</term> <description>Each row in the rowset describes a local temporary table.</description></item><item><term>otSystemViews</term> <description>Each row in the rowset describes a system view</description></item><item><term>otColumnPrivileges</term> <description>Each row in the rowset describes privileges on a column.</description></item><item><term>otColumns</term> <description>Each row in the rowset describes a column</description></item><item><term>otForeignKeys</term> <description>Each row in the rowset describes a foreign key for a particular table</description></item><item><term>otPrimaryKeys</term> <description>Each row in the rowset describes a primary key for a particular table.</description></item><item><term>otIndexes</term> <description>Each row in the rowset describes an index.</description></item><item><term>otServerTypes</term> <description>Each row in the rowset describes a datatype that is supported by the provider</description></item><item><term>otSchemata</term> <description>Each row in the rowset describes a schemas owned by a given user</description></item><item><term>otStatistics</term> <description>Each row in the rowset describes a statistic on a single table</description></item><item><term>otStoredProcs</term> <description>Each row in the rowset describes a stored procedure</description></item><item><term>otStoredProcParams</term> <description>Each row in the rowset describes a parameter of a stored procedure</description></item><item><term>otTableConstraints</term> <description>Each row in the rowset describes a table constraint</description></item><item><term>otTablePrivileges</term> <description>Each row in the rowset describes a table-level privilege</description></item><item><term>otLinkedServers</term> <description>Each row in the rowset describes a linked server</description></item><item><term>otAssemblies</term> <description>Each row in the rowset describes an assembly</description></item><item><term>otAssemblyDependencies</term> <description>Each row in the rowset describes a versioned dependency between assemblies</description></item><item><term>otUserTypes</term> <description>Each row in the rowset describes a common language runtime user-defined type</description></item><item><term>otXMLCollections</term> <description>Each row in the rowset describes a schema collection</description></item><item><term>otCheckConstraints</term> <description>Each row in the rowset describes a check constraint</description></item><item><term>otCheckConstraintsByTable</term> <description>Each row in the rowset describes a check constraint for a table</description></item><item><term>otTableStatistics</term> <description>Each row in the rowset describes a statistic on a single table</description></item></list>
        /// </remarks>
        [DefaultValue((short)0)]
        [Browsable(true)]
        public TMSObjectType ObjectType
        {
            get
            {
                return FObjectType;
            }

            set
            {
                SetObjectType(value);
            }
        }

        /// <summary>
        /// Used to specify a catalog for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>DatabaseName</b> property to specify a catalog <i>(database)</i> to get information about objects of the database. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string DatabaseName
        {
            get
            {
                return FDatabaseName;
            }

            set
            {
                SetDatabaseName(value);
            }
        }

        /// <summary>
        /// Used to specify a schema for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>SchemaName</b> property to specify a schema to get information about objects of the schema. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string SchemaName
        {
            get
            {
                return FSchemaName;
            }

            set
            {
                SetSchemaName(value);
            }
        }

        /// <summary>
        /// Used to specify an object of the database for the requested information.
        /// </summary>
        /// <remarks>
        /// Use the <b>TableName</b> property to specify a user <i>table</i> or a system <i>table</i>, a <i>view</i>, a <i>synonym</i>, an <i>alias</i>, a temporary <i>table</i> or a global temporary <i>table</i>. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string TableName
        {
            get
            {
                return FTableName;
            }

            set
            {
                SetTableName(value);
            }
        }

        /// <summary>
        /// Used to specify a stored procedure for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>StoredProcName</b> property to specify a stored procedure to get information about a stored procedure. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string StoredProcName
        {
            get
            {
                return FStoredProcName;
            }

            set
            {
                SetStoredProcName(value);
            }
        }

        /// <summary>
        /// Used to specify a table column for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>ColumnName</b> property to point out that only information about the columns with the given ColumnName should be fetched. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string ColumnName
        {
            get
            {
                return FColumnName;
            }

            set
            {
                SetColumnName(value);
            }
        }

        /// <summary>
        /// Used to specify an index of specified table for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>IndexName</b> property to specify an index to get information about the index. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string IndexName
        {
            get
            {
                return FIndexName;
            }

            set
            {
                SetIndexName(value);
            }
        }

        /// <summary>
        /// Used to specify a constraint of specified table for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>ConstraintName</b> property to get the constraint information about a table. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string ConstraintName
        {
            get
            {
                return FConstraintName;
            }

            set
            {
                SetConstraintName(value);
            }
        }

        /// <summary>
        /// Used to specify a linked server for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>LinkedServer</b> property to specify a linked server to get information. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string LinkedServer
        {
            get
            {
                return FLinkedServer;
            }

            set
            {
                SetLinkedServer(value);
            }
        }

        /// <summary>
        /// Used to specify an assembly of the database for the requested information.
        /// </summary>
        /// <remarks>
        /// Use the <b>AssemblyName</b> property to specify an assembly to get information about the assembly. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string AssemblyName
        {
            get
            {
                return FAssemblyName;
            }

            set
            {
                SetAssemblyName(value);
            }
        }

        /// <summary>
        /// Used to specify an assembly for the requested data by assembly ID.
        /// </summary>
        /// <remarks>
        /// Use the <b>AssemblyID</b> property to specify an assembly ID to get information about the assembly. Zero means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        [DefaultValue(0)]
        public int AssemblyID
        {
            get
            {
                return FAssemblyID;
            }

            set
            {
                SetAssemblyID(value);
            }
        }

        /// <summary>
        /// Used to specify a referenced assembly for the requested data by assembly ID.
        /// </summary>
        /// <remarks>
        /// Use the <b>ReferencedAssemblyID</b> property to specify a referenced assembly ID to get information about the assembly. Zero means that no restrictions are applied.
        /// </remarks>
        [DefaultValue(0)]
        [Browsable(true)]
        public int ReferencedAssemblyID
        {
            get
            {
                return FReferencedAssemblyID;
            }

            set
            {
                SetReferencedAssemblyID(value);
            }
        }

        /// <summary>
        /// Used to specify a CLR user-defined type for the requested information.
        /// </summary>
        /// <remarks>
        /// Use the <b>UDTName</b> property to specify a type to get information about the type. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string UDTName
        {
            get
            {
                return FUDTName;
            }

            set
            {
                SetUDTName(value);
            }
        }

        /// <summary>
        /// Used to specify a schema collection for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>SchemaCollectionName</b> property to specify a schema collection to get information about the schema collection. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string SchemaCollectionName
        {
            get
            {
                return FSchemaCollectionName;
            }

            set
            {
                SetSchemaCollectionName(value);
            }
        }

        /// <summary>
        /// Used to specify the target namespace URI for the requested information.
        /// </summary>
        /// <remarks>
        /// Use the <b>TargetNamespaceURI</b> property to specify the the target namespace URI to get information about the schema collection. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string TargetNamespaceURI
        {
            get
            {
                return FTargetNamespaceURI;
            }

            set
            {
                SetTargetNamespaceURI(value);
            }
        }

        /// <summary>
        /// Used to specify a statistic on a single table for the requested data.
        /// </summary>
        /// <remarks>
        /// Use the <b>StatisticsName</b> property to specify a statistic on a single table to get information about the statistic on a single table. An empty string means that no restrictions are applied.
        /// </remarks>
        [Browsable(true)]
        public string StatisticsName
        {
            get
            {
                return FStatisticsName;
            }

            set
            {
                SetStatisticsName(value);
            }
        }

        /// <summary>
        /// This property defines the state of the TMSMetadata object, e.g opened or closed.
        /// </summary>
        /// <remarks>
        /// Use the Active property to open or close the TMSMetadata object.
        /// </remarks>
        [DefaultValue((short)0)]
        [Browsable(true)]
        public bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                base.Active = value;
            }
        }

        /// <summary>
        /// Specifies the TMSConnection object to be used to connect to a data store.
        /// </summary>
        /// <remarks>
        /// To specify the TMSConnection object to be used use the Connection property.
        /// </remarks>
        [Browsable(true)]
        public TCustomMSConnection Connection
        {
            get
            {
                return base.Connection;
            }

            set
            {
                base.Connection = value;
            }
        }

        /// <summary>
        /// Maps an ObjectType to the table type name used as the fourth restriction of the tables
        /// rowsets. Any ObjectType outside the listed cases returns null, which leaves that
        /// restriction empty; otExternalTablesInfo is the only Info type with no plain counterpart.
        /// </summary>
        private static string GetTableType(TMSMetadata Self)
        {
            string result = default;
            switch (Self.ObjectType)
            {
                case TMSObjectType.otAliases:
                case TMSObjectType.otAliasesInfo:
                result = "ALIAS";
                break;
                case TMSObjectType.otTables:
                case TMSObjectType.otTablesInfo:
                result = "TABLE";
                break;
                case TMSObjectType.otSynonyms:
                case TMSObjectType.otSynonymsInfo:
                result = "SYNONYM";
                break;
                case TMSObjectType.otSystemTables:
                case TMSObjectType.otSystemTablesInfo:
                result = "SYSTEM TABLE";
                break;
                case TMSObjectType.otViews:
                case TMSObjectType.otViewsInfo:
                result = "VIEW";
                break;
                case TMSObjectType.otGlobalTempTables:
                case TMSObjectType.otGlobalTempTablesInfo:
                result = "GLOBAL TEMPORARY";
                break;
                case TMSObjectType.otLocalTempTables:
                case TMSObjectType.otLocalTempTablesInfo:
                result = "LOCAL TEMPORARY";
                break;
                case TMSObjectType.otSystemViews:
                case TMSObjectType.otSystemViewsInfo:
                result = "SYSTEM VIEW";
                break;
                case TMSObjectType.otExternalTablesInfo:
                result = "EXTERNAL TABLE";
                break;
            }

            return result;
        }
    }
}
