using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Represents an Oracle table.
	/// </summary>
	public class OracleTable : DbTable, IOraclePartitionedObject
	{
        /// <summary>
        /// The special value of the IncludeColumn property which means that 
        /// no INCLUDING column is specified for the overflow segment.
        /// </summary>
		protected internal const string UnspecifiedIncludeValue = "NS";

		/// <summary>
		/// The minimum server version that supports the LOGGING and MONITORING options.
		/// </summary>
		private int minCacheMonitoringVersion = 81741;
		/// <summary>
		/// The minimum server version that supports the COMPRESS and ROWDEPENDENCIES options.
		/// </summary>
		private int minCompressVersion = 92060;
		/// <summary>
		/// The server version starting from which the MONITORING option is no longer used.
		/// </summary>
		private int minMonitoringRemovedVersion = 101020;

		private string nologging = string.Empty;
		private string noMonitoring = string.Empty;
		private string cache = string.Empty;
		private string compression = string.Empty;
		private string dependencies = string.Empty;
		private string degree = string.Empty;
		private string instances = string.Empty;

		/// <summary>
		/// The object type used in ALTER commands and in the object state query.
		/// </summary>
		protected string TypeForExistsCommand = "TABLE";

		/// <summary>
		/// The collection of the CluColumns.
		/// </summary>
		private DbColumnCollection _cluColumns;
		private long _objectId = 0;
		private DateTime _created;
		private DateTime _modified;
		private string _backedup;
		private string _clstr;
		private OracleStorageOptions _storageOptions;
		private TableMode _tableMode = TableMode.NORMAL;
		private bool _useOverflow = false;
		private bool _mapping = false;
		private decimal _threshold = new decimal(50);
        private string _includeColumn = UnspecifiedIncludeValue;
		private string _clusterOwner = string.Empty;

		private bool _iotOptionsFilled = false;
		private OraclePartitionClause _partition = null;
		private bool _partitioned = false;
		private bool _storageInfoPartitionedFilled = false;

		private const string ClusteredColumnsSqlDba =
			"SELECT clu.clu_column_id, clu.cluster_name, clu.clu_column_name, t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" +
			"FROM sys.all_tab_columns t, \r\n" +
			"    (SELECT col.table_name, col.column_name \r\n" +
			"     FROM sys.all_cons_columns col, \r\n" +
			"         (SELECT table_name, constraint_name FROM sys.all_constraints \r\n" +
			"          WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n" +
			"     WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col, \r\n" +
			"     (SELECT distinct clu.*, ut.column_id AS clu_column_id \r\n" +
			"      FROM dba_clu_columns clu, dba_tab_columns ut \r\n" +
			"      WHERE clu.owner = '{0}' AND ut.owner = '{0}' AND clu.cluster_name = ut.table_name AND clu.clu_column_name = ut.column_name) clu \r\n" +
			"WHERE t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) AND t.table_name = constr_col.table_name(+) AND \r\n" +
			" t.table_name = clu.table_name(+) AND t.column_name = clu.tab_column_name (+) AND t.column_name = constr_col.Column_name (+) \r\n" +
			"ORDER BY t.table_name, t.column_id";

        /// <summary>
        /// Creates OracleTable.
        /// </summary>
        /// <param name="tableName">A string value that specifies the name of the table.</param>
        /// <param name="schema">A string value that specifies the schema, the table belongs to.</param>
        /// <param name="connectionSupport">An IDataConnectionSupport value specifies the object used to work with database connections.</param>
		public OracleTable(string tableName, string schema, IDataConnectionSupport connectionSupport) : 
			base(tableName, schema, connectionSupport)
		{
			_cluColumns = new DbColumnCollection(this, null);
            _storageOptions = new OracleStorageOptions(this, false);
		}
      
        /// <summary>
        /// Creates OracleTable.
        /// </summary>
        /// <param name="reader">An IDataReader value specifies reader used to determine the object properties.</param>
        /// <param name="connectionSupport">An IDataConnectionSupport value specifies the object used to work with database connections.</param>
		public OracleTable(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
            InitializeFromReader(reader);
		}

		#region General properties

		/// <summary>
		/// Gets a bool value that specifies whether the object can be renamed or not.
		/// </summary>
		public override bool CanRename
		{
			// Tables from the User schema type cannot be renamed; others need ALTER TABLE RENAME
			// support or must belong to the connected user.
			get { return SchemaType != SchemaType.AllObjects && 
					  (ConnectionSupport.IsSupported("SupportsAlterTableRename") || ConnectionSupport.Database == Owner); }
		}

		/// <summary>
		/// Gets the collection of columns that form the primary key of the associated cluster.
		/// </summary>
		[Browsable(false)]
		public DbColumnCollection CluColumns
		{
			get { return _cluColumns; }
		}

		/// <summary>
		/// Gets or sets the creation date of the table.
		/// </summary>
		[ReadOnly(true)]
		public DateTime Created
		{
			get { return _created;}
			set { _created = value; }
		}

		/// <summary>
		/// Gets the object identifier of the table.
		/// </summary>
		[Browsable(false)]
		public long ObjectId
		{
			get { return _objectId; }
		}

		/// <summary>
		/// Gets a string value that specifies the validity status of the table.
		/// </summary>
		[ReadOnly(true)]
        [Browsable(true)]
        public override string Status
		{
            get { return base.Status; }
		}

		/// <summary>
		/// Gets or sets a string value that specifies whether the table has been copied to backed 
		/// up files or not. The default value is an empty string.
		/// </summary>
		[ReadOnly(true)]
		public virtual string BackedUp
		{
			get { return _backedup; }
			set { _backedup = value; }
		}

		/// <summary>
		/// Gets or sets a string value that specifies the name of the cluster in which the 
		/// current table is contained.
		/// </summary>
		[ReadOnly(true)]
		public virtual string ClusterName
		{
			get { return _clstr; }
			set { _clstr = value; }
		}

		/// <summary>
		/// Gets an OracleStorageOptions value that specifies storage options for the table.
		/// </summary>
		[Browsable(false)]
		public OracleStorageOptions StorageOptions
		{
			get { return _storageOptions; }
		}

		/// <summary>
		/// Gets or sets the last modified date of the table.
		/// </summary>
		[ReadOnly(true)]
		public DateTime Modified
		{
			get { return _modified; }
			set { _modified = value; }
		}

		#endregion General properties

		#region Storage properties

		/// <summary>
		/// Gets or sets a TableMode specifies the storage mode used for the table. The default is TableMode.NORMAL.
		/// </summary>
		[Browsable(false)]
		public virtual TableMode TableMode
		{
			get { return _tableMode; }
			set { _tableMode = value; }
		}

		/// <summary>
		/// Gets a bool value that specifies whether the table is created as an index organized table or not.
		/// </summary>
		[ReadOnly(true)]
		public virtual bool IndexOrganized
		{
			get { return _tableMode == TableMode.IOT; }
		}

		/// <summary>
		/// Gets or sets a bool value that specifies whether an overflow data segment is created or not.
		/// </summary>
		[Browsable(false)]
		public bool UseOverflow
		{
			get { return _useOverflow; }
			set { _useOverflow = value; }
		}

		/// <summary>
		/// Gets or sets a bool value that specifies whether a mapping table is created or not. 
		/// </summary>
		[Browsable(false)]
		public bool Mapping
		{
			get { return _mapping; }
			set { _mapping = value; }
		}
		
		/// <summary>
		/// Gets or sets a decimal value that specifies a threshold value for IOT. The default is 50.
		/// </summary>
		[Browsable(false)]
		public decimal Threshold
		{
			get { return _threshold; }
			set 
			{
				// 50 is the highest allowed value; lower values are not checked here.
				if (value > 50)
					throw new ArgumentException(CommonRes.CommonRes.InvalidPercentPctthreshold);
				_threshold = value; 
			}
		}

		/// <summary>
		/// Gets or sets a string value that specifies the INCLUDING attribute for an overflow IOT data segment. 
		/// The default is UnspecifiedIncludeValue.
		/// </summary>
		[Browsable(false)]
		public string IncludeColumn
		{
			get { return _includeColumn; }
			set { _includeColumn = value; }
		}

		/// <summary>
		/// Gets or sets a string value that specifies the schema of the cluster. The default value is the name of the schema the cluster created in.
		/// </summary>
		[Browsable(false)]
		public string ClusterOwner
		{
			get 
			{
				// An empty cluster owner falls back to the table owner, and that value is then
				// kept.
				if (MiscUtils.IsEmpty(_clusterOwner))
					_clusterOwner = Owner;

				return _clusterOwner; 
			}
			set { _clusterOwner = value; }
		}

		/// <summary>
		/// Gets an OraclePartitionClause value specifies partition clause used in OracleTable.
		/// </summary>
		[Browsable(false)]
		public OraclePartitionClause PartitionClause
		{
			get 
			{ 
				if (_partition == null)
				{
					_partition = new OraclePartitionClause(this);
					// A clause created lazily for a table not yet created is marked not created
					// too.
					if (IsNotCreated)
						_partition.IsNotCreated = true;
				}
				return _partition;  
			}
			set { _partition = value; }
		}

		/// <summary>
		/// Gets or sets a bool value that indicates whether the object has been added to the list 
		/// of objects to embed into the schema when re-created.
		/// </summary>
		[Browsable(false)]
		public override bool IsNotCreated
		{
			set 
			{ 
				// Only a real change is passed on, and only to a partition clause that already
				// exists.
				if (IsNotCreated != value) 
				{
					base.IsNotCreated = value;
					if (_partition != null)
						PartitionClause.IsNotCreated = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a bool value that specifies whether the table is partitioned or not.
		/// </summary>
		[ReadOnly(true)]
		public virtual bool Partitioned
		{
			get { return _partitioned; }
			set { _partitioned = value; }
		}

		#endregion Storage properties

		/// <summary>
		/// Gets the object that describes dependencies of the table.
		/// </summary>
		public override DbDependency DependencyObject
		{
			get
			{
				if (dependencyObject == null)
					dependencyObject = new OracleTableDependency(Name, Owner, ObjectType, ObjectId, ConnectionSupport, null);
				return dependencyObject;
			}
		}

		/// <summary>
		/// Returns a cloned copy of the current OracleTable.
		/// </summary>
		/// <returns>A cloned copy of the current OracleTable.</returns>
		public override object Clone()
		{
			OracleTable table = new OracleTable(Name, Owner, ConnectionSupport);
			CopyTo(table);
			return table;
		}

		/// <summary>
		/// Copies the state of the current OracleTable to the specified OracleTable instance.
		/// </summary>
		/// <param name="o">An OracleTable instance to which the current OracleTable should be copied. This should be a valid OracleTable object.</param>
		/// <exception cref="System.ArgumentNullException">The o parameter is DBnull.</exception>
		/// <exception cref="System.ArgumentException">The o parameter is not an OracleTable object.</exception>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo (o);
			OracleTable table = (OracleTable)o;
			table._objectId   = _objectId;
			CopyToPartialStorage(table);
		}

		/// <summary>
		/// Creates a copy of an existing table object taking ownership and name as parameters.
		/// </summary>
		/// <param name="owner">The table owner.</param>
		/// <param name="name">The table name.</param>
		/// <returns>A created copy of an existing table object.</returns>
		public override DbObject Duplicate(string owner, string name)
		{
			OracleTable tableDuplicate = (OracleTable)base.Duplicate(owner, name);

			OracleNameConverter nc = OracleNameConverter.Instance;

            DbIndex index;
            // Indexes backing constraints are removed, since the copied constraints create them; i
            // is stepped back after each removal so no item is skipped.
            for (int i = 0; i < tableDuplicate.Indexes.Count;i++)
            {
                index = tableDuplicate.Indexes[i];
                if (IsIndexConstraint(index.Name))
                {
                    tableDuplicate.Indexes.Remove(index);
                    i--;
                }
                else
                    index.Name = nc.Validate(nc.ClearQuotes(index.Name) + "_COPY", ValidateOptions.PreserveComplexIdentifiers);
            }

            DbObject constraint;
            for (int i = 0; i < tableDuplicate.Constraints.Count;i++)
            {
                constraint = tableDuplicate.Constraints[i];
                if (constraint is OracleUniqueKey && ((OracleUniqueKey)constraint).IsHidden)
                {
                    tableDuplicate.Constraints.Remove(constraint);
                    i--;
                }
                else if (NameIsUsingPrefixWithDefaultSuffix(constraint))
                {
                    string objectType = constraint.ObjectType;
                    if (objectType == "UniqueKey" && ((DbUniqueKey)constraint).IsPrimary)
                        objectType = "Primary";

                    constraint.Name = tableDuplicate.GetDefaultConstraintName(objectType);
                }
                else
                    constraint.Name = nc.Validate(nc.ClearQuotes(constraint.Name) + "_COPY", ValidateOptions.PreserveComplexIdentifiers);
            }

			// Triggers are not copied.
			tableDuplicate.Triggers.Clear();

			return tableDuplicate;
		}

		/// <summary>
		/// Renames the table.
		/// </summary>
		/// <param name="newName">The new table name.</param>
		public override void Rename(string newName)
		{
			base.Rename(newName);
			Modified = DateTime.Now;
		}

		/// <summary>
		/// Creates and initializes the object of the type defined by the SubType property.
		/// </summary>
		/// <returns>An instance of DbColumn object that has default settings.</returns>
		public override DbColumn CreateColumn()
		{
			OracleColumn column = new OracleColumn(DbObjectCollection.GetDefaultObjectName(Columns, "COLUMN"), this);
			column.DataType = (OracleColumnType)"VARCHAR2";
			column.Length = 20;			
			return column;
		}

        /// <summary>
        /// Creates a new DbIndex object that is the member of this collection.
        /// </summary>
        /// <returns>An instance of the new DbIndex object.</returns>
        public override DbIndex CreateIndex()
        {
            return CreateIndex(DbObjectCollection.GetDefaultObjectName(Indexes, "INDEX_" + Name.ToUpper()));
        }

        /// <summary>
        /// Creates a new OracleTrigger object that is the member of this collection.
        /// </summary>
        /// <param name="triggerName">A string value that specifies the name of the object to create.</param>
        /// <returns>An instance of the new OracleTrigger object.</returns>
        public OracleTrigger CreateTrigger(string triggerName)
        {
            OracleTrigger result = new OracleTrigger(triggerName, Owner, ConnectionSupport);
            result.TableName = Name;
            result.IsNotCreated = true;

            return result;
        }

        /// <summary>
        /// Gets the default constraint name.
        /// </summary>
        /// <param name="type">The type of the constraint.</param>
        /// <returns>A string value represents the default name of the constraint.</returns>
        public string GetDefaultConstraintName(string type)
        {
            string result = type;
            switch (type)
            {
                case "ForeignKey":
                    result = "FK";
                    break;
                case "Primary":
                    result = "PK";
                    break;
                case "UniqueKey":
                    result = "KEY";
                    break;
            }
            result += "_" + Name;

            return DbObjectCollection.GetDefaultObjectName(Constraints, result.ToUpper());
        }

        /// <summary>
        /// Creates and initializes a constraint by type using default constraint name. You can add the object to the collection using Add method afterward.
        /// </summary>
        /// <param name="type">A string value specifying the type of constraint to create.</param>
        /// <returns>The object of the constraint.</returns>
        public override DbObject CreateConstraint(string type)
        {
            return CreateConstraint(type, GetDefaultConstraintName(type));
        }

        /// <summary>
        /// Copies the state of the current DbTable to the specified DbTable instance.
        /// </summary>
        /// <param name="o">A DbTable instance to which the current DbTable should be copied. This should be a valid DbTable object.</param>
        /// <exception cref="ArgumentNullException">The o parameter is DBnull.</exception>
        /// <exception cref="ArgumentException">The o parameter is not an DbTable object.</exception>
        protected override void CopyToGeneral(DbObject o)
        {
            base.CopyToGeneral(o);
            OracleTable table = (OracleTable)o;
            table.BackedUp = _backedup;
            table._created = _created;
            table._modified = _modified;
            table.nologging = nologging;
            table.noMonitoring = noMonitoring;
            table.cache = cache;
            table.compression = compression;
            table.degree = degree;
            table.dependencies = dependencies;
            table.instances = instances;
            table.TableMode = TableMode;
            table.Partitioned = _partitioned;

            table.CluColumns.Clear();
            DbColumn dbColTable;
            foreach (OracleColumn cluCol in CluColumns)
            {
                // Cluster columns are mapped by name to the target's own columns, so columns must
                // be copied first; a missing name adds null.
                dbColTable = table.Columns[cluCol.Name];
                table.CluColumns.Add(dbColTable);
            }

            if (TableMode == TableMode.CLUSTERED)
            {
                table.ClusterName = _clstr;
                table.ClusterOwner = ClusterOwner;
            }
        }

        /// <summary>
        /// Determines whether the constraint name starts with a default prefix followed by the table name.
        /// </summary>
        private bool NameIsUsingPrefixWithDefaultSuffix(DbObject constraint)
        {
            return constraint.Name.StartsWith("PK_" + Name) || constraint.Name.StartsWith("FK_" + Name) || constraint.Name.StartsWith("KEY_" + Name);
        }

        private void CopyToPartitionClause(OracleTable table)
        {
            if (_partitioned)
            {
                PartitionClause.CopyTo(table.PartitionClause, table);
                return;
            }
            // A target that was partitioned but whose source is not has its clause cleared.
            if (table._partition != null)
                table.PartitionClause.Clear();
        }

        private void CopyToIotProperties(OracleTable table)
        {
            // The target's mode decides, so CopyToGeneral must run first to set TableMode.
            if (table.IndexOrganized)
            {
                table._iotOptionsFilled = _iotOptionsFilled;
                table._storageInfoPartitionedFilled = _storageInfoPartitionedFilled;
                table.Threshold = Threshold;
                table.Mapping = Mapping;
                table.UseOverflow = UseOverflow;
                table.IncludeColumn = IncludeColumn;
                return;
            }
            // For a non-IOT the filled flags are reset so IOT options are never used from stale
            // data.
            table._iotOptionsFilled = false;
            table._storageInfoPartitionedFilled = false;
        }

        private void CopyToPartialStorage(OracleTable table)
        {
            CopyToPartitionClause(table);
            CopyToIotProperties(table);
            _storageOptions.CopyTo(table.StorageOptions);
        }

        /// <summary>
        /// Creates a new index of the table with the specified name.
        /// </summary>
        protected override DbIndex CreateIndex(string indexName)
        {
            return new OracleIndex(indexName, this);
        }

        /// <summary>
        /// Creates a new constraint of the specified type with the specified name.
        /// </summary>
        protected override DbObject CreateConstraint(string type, string constraintName)
        {
            switch (type)
            {
                case "ForeignKey":
                    return new OracleForeignKey(constraintName, this);
                case "Primary":
                case "UniqueKey":
                    return new OracleUniqueKey(constraintName, type == "Primary", this);
            }
            return new OracleCheckConstraint(constraintName, this);
        }

        #region Reading children

        protected override void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader = base.GetSchemaInfo(GetColumnsSql(schemaType, new object[] { this }), command, asyncOperation);
            InternalCreateSchemaObjects("Column", reader, list, asyncOperation, false);
            // Fresh columns have no comments yet; clearing the flag makes comments be read again.
            columnCommentsFilled = false;
        }

        protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            ReadColumns(list, reader, asyncOperation, true);
        }

        /// <summary>
        /// Reads the columns of the table and the columns of its cluster key from the reader.
        /// </summary>
        protected void ReadColumns(IList list, IDataReader reader, IAsyncOperation asyncOperation, bool updateIndexes)
        {
            if (reader == null)
                return;

            OracleColumn column;
            // table_name is optional: a reader for one table may lack it, and then every row is
            // taken as this table's column.
            int tableNameIndex = OracleColumn.GetIndex(reader, "table_name");
            SortedList cluColumnIndexes = new SortedList();
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                // Rows are ordered by table name, so the first row of another table ends this
                // table's columns and is left current for the next table.
                if (tableNameIndex > -1 && reader.GetString(tableNameIndex) != Name)
                    break;

                column = new OracleColumn(reader, this);
                list.Add(column);

                // Cluster key columns are collected only for clustered, non-object tables; the
                // cluster column queries are the only ones that return clu_column_id.
                if (!(this is OracleObjectTable) && _tableMode == TableMode.CLUSTERED)
                {
                    int cluColumnIdIndex = OracleColumn.GetIndex(reader, "clu_column_id");
                    if (cluColumnIdIndex >= 0)
                    {
                        string cluColumnId = reader.GetString(cluColumnIdIndex);
                        if (!MiscUtils.IsEmpty(cluColumnId))
                            cluColumnIndexes.Add(cluColumnId, reader.GetInt32(reader.GetOrdinal("column_id")) - 1);
                    }
                }
            }
            while (reader.Read());

            // Cleared even when nothing was found, so a table that is no longer clustered drops
            // its old cluster key.
            _cluColumns.Clear();
            if (cluColumnIndexes.Count != 0)
            {
                for (int i = 0; i < cluColumnIndexes.Count; i++)
                    _cluColumns.Add((DbColumn)list[(int)cluColumnIndexes.GetByIndex(i)]);
            }

            if (updateIndexes)
                UpdateIndexColumns();
        }

        protected override void CreateConstraints(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            // Columns are loaded first because the constraints read below refer to them.
            Columns.CreateChildren(null, command, false, schemaType, asyncOperation);
            IDataReader reader = base.GetSchemaInfo(GetConstraintsSql(schemaType, 
                new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), command, asyncOperation);
            InternalCreateSchemaObjects("Constraint", reader, list, asyncOperation, false);
        }

        protected override void InternalCreateConstraints(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            // Reset before reading so a table whose primary key was dropped on the server does not
            // keep the old one.
            PrimaryKey = null;
            int tableNameIndex = reader.GetOrdinal("table_name");
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                if (reader.GetString(tableNameIndex) != Name)
                    return;

                IOracleConstraint constraint;
                // 'C' and '?' become check constraints, 'R' a foreign key; every other type,
                // including 'P' and 'U', becomes a unique key, and only 'P' becomes the primary
                // key.
                char constraintType = reader.GetChar(reader.GetOrdinal("constraint_type"));
                switch (constraintType)
                {
                    case '?':
                    case 'C':
                        constraint = new OracleCheckConstraint(reader, this);
                        break;
                    case 'R':
                        constraint = new OracleForeignKey(reader, this);
                        break;
                    default:
                        constraint = new OracleUniqueKey(reader, constraintType == 'P', this);
                        if (constraintType == 'P')
                            PrimaryKey = (DbUniqueKey)constraint;
                        break;
                }
                list.Add(constraint);
            }
            while (reader.Read());
        }

        protected override void CreateTriggers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader reader = base.GetSchemaInfo(GetTriggersSql(schemaType, 
                new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), command, asyncOperation);
            InternalCreateSchemaObjects("Trigger", reader, list, asyncOperation, false);
        }

        protected override void InternalCreateTriggers(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            DbObjectManager manager = (DbObjectManager)ConnectionSupport.DbObjectManager;
            OracleTrigger template = new OracleTrigger("", Owner, ConnectionSupport);
            int tableNameIndex = reader.GetOrdinal("table_name");
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                if (reader.GetString(tableNameIndex) != Name)
                    return;

                // The template is filled from the row only to build the cache key; the cached
                // trigger is refreshed and marked modified only when it differs from the row.
                template.InitializeFromReader(reader);
                OracleTrigger trigger = (OracleTrigger)manager.GetObject(template.FullName, template.GetType(), 
                    new object[] { reader, ConnectionSupport });
                if (!template.Equals(trigger))
                {
                    trigger.InitializeFromReader(reader);
                    manager.SetObjectCacheState(trigger, CacheItemState.NoneOrModified);
                }
                list.Add(trigger);
            }
            while (reader.Read());
        }

        protected override void CreateIndexes(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            // Columns are loaded first because the indexes read below refer to them.
            Columns.CreateChildren(null, command, false, schemaType, asyncOperation);
            IDataReader reader = base.GetSchemaInfo(GetIndexesSql(schemaType, 
                new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }), command, asyncOperation);
            InternalCreateSchemaObjects("Index", reader, list, asyncOperation, false);
        }

        protected override void InternalCreateIndexes(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            int tableNameIndex = reader.GetOrdinal("table_name");
            int tableTypeIndex = reader.GetOrdinal("table_type");
            // A materialized view's indexes are listed with table_type TABLE, not with its own
            // object type.
            string tableType = this is OracleMaterializedView ? "TABLE" : TypeForExistsCommand;
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                if (reader.GetString(tableNameIndex) != Name)
                    return;
                // A row of another object type ends the loop as well, treating it as the end of
                // this object's indexes.
                if (reader.GetString(tableTypeIndex) != tableType)
                    return;

                OracleIndex index = new OracleIndex(reader, this);
                list.Add(index);
            }
            while (reader.Read());
        }

        private void CreateIOTableOptsProperties(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            bool initialized = false;
            int tableNameIndex = reader.GetOrdinal("table_name");
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                if (reader.GetString(tableNameIndex) != Name)
                    return;

                if (!initialized)
                {
                    // The first row resets the flags and fills the threshold, the INCLUDING column
                    // and storage; later rows only set the flags, so a table with an overflow
                    // segment and a mapping table ends with both set.
                    _useOverflow = _mapping = false;
                    // For a partitioned IOT, storage comes from the per-partition storage query
                    // instead, so it is not overwritten from this reader.
                    if (!Partitioned)
                        _storageOptions.InitializeFromReader(reader);
                    _threshold = reader.GetInt32(reader.GetOrdinal("PCT_THRESHOLD"));
                    // INCLUDE_COLUMN is a 1-based column position; 0 or less means none. For
                    // example, 3 selects Columns[2]. Columns must already be read, which
                    // DescribeIotProperties makes more likely by describing constraints first.
                    int includeColumn = reader.GetInt32(reader.GetOrdinal("INCLUDE_COLUMN"));
                    if (includeColumn > 0)
                        _includeColumn = Columns[includeColumn - 1].Name;
                    else
                        _includeColumn = UnspecifiedIncludeValue;
                    initialized = true;
                }

                string iotType = reader.GetString(reader.GetOrdinal("IOT_TYPE"));
                if (!MiscUtils.IsEmpty(iotType))
                {
                    // Any non-empty IOT_TYPE other than IOT_OVERFLOW sets the mapping flag.
                    if (iotType == "IOT_OVERFLOW")
                        _useOverflow = true;
                    else
                        _mapping = true;
                }
            }
            while (reader.Read());
            // Set only after the loop runs to the end of the reader; an early return on a foreign
            // table name leaves the flag unset.
            _iotOptionsFilled = true;
        }

        private void CreateIOTPartStorageProperties(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            if (asyncOperation != null && asyncOperation.CancelRequested)
                throw new OperationAbortedException();

            int tableNameIndex = reader.GetOrdinal("table_name");
            // At most one row is consumed here. The reader is advanced only when the row belongs
            // to this table, so a row for another table stays current for its owner.
            if (reader.GetString(tableNameIndex) == Name)
            {
                _storageOptions.InitializeFromReader(reader);
                _storageInfoPartitionedFilled = true;
                reader.Read();
            }
        }

        protected override void InternalCreateComments(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                if (reader.GetString(0) != Name)
                    break;

                OracleCommentsHelper.InitializeCommentFromReader(this, reader);
            }
            while (reader.Read());
        }

        #endregion Reading children

        #region Metadata queries

        protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
        {
            bool hasClustered = false;
            // Only the table instances in the criteria are checked; a clustered table among them
            // switches to the query that also returns cluster key columns.
            if (criteria != null && criteria.Length > 0 && criteria[0] is OracleTable)
            {
                foreach (OracleTable table in criteria)
                {
                    if (table.TableMode == TableMode.CLUSTERED)
                    {
                        hasClustered = true;
                        break;
                    }
                }
            }

            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            string sql = "";
            // Any connect mode other than Default counts as privileged and may read the dba_
            // catalog views.
            bool privileged = (JallaRel.Oracle.OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != JallaRel.Oracle.OracleConnectMode.Default;

            // The user_ views are used when describing the current schema or when the owner is the
            // connected user.
            if (schemaType == SchemaType.CurrentUser || ConnectionSupport.Database == Owner)
            {
                if (hasClustered)
                {
                    if (privileged)
                    {
                        sql = string.Format(ClusteredColumnsSqlDba, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
                    }
                    else
                    {
                        // The user_ views see only the current user's clusters; for a single table
                        // whose cluster belongs to another owner, sql stays empty and the plain
                        // column query below is used, so no cluster key is read.
                        bool singleTable = criteria.Length == 1 && criteria[0] is OracleTable;
                        if (!singleTable || (criteria[0] as OracleTable).ClusterOwner == Owner)
                        {
                            sql = string.Format(
                                "SELECT clu.clu_column_id, clu.cluster_name, clu.clu_column_name, t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" +
                                "FROM sys.user_tab_columns t, \r\n" +
                                "    (SELECT col.table_name, col.column_name \r\n" +
                                "     FROM sys.user_cons_columns col, \r\n" +
                                "         (SELECT table_name, constraint_name FROM sys.user_constraints \r\n" +
                                "          WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n" +
                                "     WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col, \r\n" +
                                "     (SELECT distinct clu.*, ut.column_id AS clu_column_id \r\n" +
                                "      FROM user_clu_columns clu, user_tab_columns ut \r\n" +
                                "      WHERE clu.cluster_name = ut.table_name AND clu.clu_column_name = ut.column_name) clu \r\n" +
                                "WHERE ('{0}' IS NULL OR t.table_name IN ({1})) AND t.table_name = constr_col.table_name(+) AND \r\n" +
                                "    t.table_name = clu.table_name(+) AND t.column_name = clu.tab_column_name (+) AND t.column_name = constr_col.Column_name (+) \r\n" +
                                "ORDER BY t.table_name, t.column_id", filter, names);
                        }
                    }
                }
                // Also reached when the clustered branch left sql empty.
                if (sql == "")
                {
                    sql = string.Format(
                        "SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" +
                        "FROM sys.user_tab_columns t, \r\n" +
                        "    (SELECT col.table_name, col.column_name \r\n" +
                        "     FROM sys.user_cons_columns col, \r\n" +
                        "        (SELECT table_name, constraint_name FROM sys.user_constraints \r\n" +
                        "         WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n" +
                        "     WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\n" +
                        "WHERE ('{0}' IS NULL OR t.table_name IN ({1})) AND \r\n" +
                        "  t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\n" +
                        "ORDER BY t.table_name, column_id", filter, names);
                }
            }
            else if (hasClustered && privileged)
            {
                sql = string.Format(ClusteredColumnsSqlDba, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
            }
            else
            {
                sql = string.Format(
                    "SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\n" +
                    "FROM sys.all_tab_columns t, \r\n" +
                    "    (SELECT col.table_name, col.column_name \r\n" +
                    "     FROM sys.all_cons_columns col, \r\n" +
                    "        (SELECT table_name, constraint_name FROM sys.all_constraints \r\n" +
                    "         WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n" +
                    "     WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\n" +
                    "WHERE t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) AND \r\n" +
                    "   t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\n" +
                    "ORDER BY t.table_name, column_id", OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
            }
            return sql;
        }

        protected override string GetConstraintsSql(SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            if (schemaType == SchemaType.CurrentUser)
            {
                return string.Format(
                    "SELECT a.*, b.table_name as r_table \r\n" +
                    "FROM sys.user_constraints a, sys.user_constraints b \r\n" +
                    "WHERE ('{0}' IS NULL OR a.table_name IN ({1})) AND a.r_constraint_name = b.constraint_name (+) \r\n" +
                    "ORDER BY a.table_name, a.constraint_name", filter, names);
            }
            return string.Format(
                "SELECT a.*, b.table_name as r_table \r\n" +
                "FROM sys.all_constraints a, sys.all_constraints b \r\n" +
                "WHERE a.owner = '{0}' AND ('{1}' IS NULL OR a.table_name IN ({2})) \r\n" +
                "AND a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+) \r\n" +
                "ORDER BY a.table_name, a.constraint_name", OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
        }

        protected override string GetIndexesSql(SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            string sql;
            if ((JallaRel.Oracle.OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != JallaRel.Oracle.OracleConnectMode.Default)
            {
                if (schemaType == SchemaType.CurrentUser)
                    sql = string.Format(OracleMetaDataSql.TableIndexesUser, filter, names);
                else
                    sql = string.Format(OracleMetaDataSql.TableIndexesDba, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
            }
            else if (schemaType == SchemaType.CurrentUser)
                sql = string.Format(OracleMetaDataSql.TableIndexesUser, filter, names);
            else
                sql = string.Format(OracleMetaDataSql.TableIndexesAll, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
            return sql;
        }

        protected override string GetTriggersSql(SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            bool privileged = ConnectionSupport != null && 
                (JallaRel.Oracle.OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != JallaRel.Oracle.OracleConnectMode.Default;
            string sql = "";
            switch (schemaType)
            {
                case SchemaType.CurrentUser:
                    sql = string.Format(
                        "SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\n" +
                        "FROM sys.user_objects o, sys.user_triggers t \r\n" +
                        "WHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.table_name IN ({1})) \r\n" +
                        "AND o.object_name = t.trigger_name \r\n" +
                        "ORDER BY t.table_name, t.trigger_name", filter, names);
                    break;
                case SchemaType.CustomUser:
                    sql = string.Format(privileged
                        ? "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\n" +
                          "FROM sys.all_objects o, sys.dba_triggers t \r\n" +
                          "WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\n" +
                          "AND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\n" +
                          "ORDER BY t.table_name, t.trigger_name"
                        : "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\n" +
                          "FROM sys.all_objects o, sys.all_triggers t \r\n" +
                          "WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\n" +
                          "AND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\n" +
                          "ORDER BY t.table_name, t.trigger_name",
                        OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
                    break;
                case SchemaType.AllObjects:
                    sql = string.Format(privileged
                        ? "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\n" +
                          "FROM sys.all_objects o, sys.dba_triggers t \r\n" +
                          "WHERE o.object_type = 'TRIGGER' AND o.owner ='{0}' AND o.owner = t.owner \r\n" +
                          "AND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\n" +
                          "ORDER BY t.table_name, t.trigger_name"
                        : "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\n" +
                          "FROM sys.all_objects o, sys.all_triggers t \r\n" +
                          "WHERE o.object_type = 'TRIGGER' AND o.owner ='{0}' AND o.owner = t.owner \r\n" +
                          "AND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\n" +
                          "ORDER BY t.table_name, t.trigger_name",
                        OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
                    break;
            }
            return sql;
        }

        private string GetIOTableOptsQuery(SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            if (schemaType == SchemaType.CurrentUser)
                return string.Format(OracleMetaDataSql.IOTableOptsUser, filter, names);
            return string.Format(OracleMetaDataSql.IOTableOptsAll, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
        }

        private string GetIOTPartStorageQuery(SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            if (schemaType == SchemaType.CurrentUser)
                return string.Format(OracleMetaDataSql.IOTPartStorageUser, filter, names);
            return string.Format(OracleMetaDataSql.IOTPartStorageCustom, OracleNameConverter.Instance.DoubleStringQuote(Owner), filter, names);
        }

        private string GetObjectsCommentQuery(string groupName, SchemaType schemaType, object[] criteria)
        {
            string names = "";
            string filter = DbObject.AnalyzeCriteria(criteria, out names, OracleNameConverter.Instance);
            return OracleCommentsHelper.GetObjectsQuery(this, schemaType, filter, names);
        }

        #endregion Metadata queries

        /// <summary>
        /// Creates the primary key of the table on the specified column.
        /// </summary>
        public override void CreatePrimaryKey(DbColumn column)
        {
            // The name is PK_ plus the table name, not unique-checked; the key goes first among
            // constraints.
            string keyName = OracleNameConverter.Instance.Validate("PK_" + Name, ValidateOptions.PreserveComplexIdentifiers);
            PrimaryKey = new OracleUniqueKey(keyName, true, this);
            PrimaryKey.IsNotCreated = true;
            PrimaryKey.Columns.Add(column);
            Constraints.Insert(0, PrimaryKey);
        }

        /// <summary>
        /// Deletes the primary key of the table together with its index.
        /// </summary>
        public override void DeletePrimaryKey()
        {
            // The key's index is dropped by the key's name before the key itself.
            DeleteIndex(PrimaryKey.Name);
            base.DeletePrimaryKey();
        }

        /// <summary>
        /// Determines whether the table has been changed on the server since it was described.
        /// </summary>
        public override DbObjectState GetObjectState()
        {
            IDataReader reader = null;
            DbObjectState state = DbObjectState.None;
            try
            {
                reader = QueryHelper.ExecuteReader(ConnectionSupport, GetObjectStateQuery());
                while (reader.Read())
                {
                    object value = reader.GetValue(reader.GetOrdinal("last_ddl_time"));
                    DateTime lastDdlTime = value == DBNull.Value ? DateTime.MinValue : (DateTime)value;
                    // A missing DDL time or any difference from Modified counts as changed; with
                    // no rows state stays None.
                    if (lastDdlTime == DateTime.MinValue || !lastDdlTime.Equals(Modified))
                        state = DbObjectState.Changed;
                    else
                        state = DbObjectState.Actual;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                // Anything other than Actual, including a failed query, clears the described state
                // so the next access reads again.
                if (state != DbObjectState.Actual)
                    ResetDescribe();
            }
            return state;
        }

        /// <summary>
        /// Resets the described state of the table.
        /// </summary>
        public override void ResetDescribe()
        {
            base.ResetDescribe();
            _iotOptionsFilled = false;
            _storageInfoPartitionedFilled = false;
            // Only an existing clause is reset; the getter would create a new one.
            if (_partition != null)
                PartitionClause.Filled = false;
        }

        /// <summary>
        /// Returns the query that reads the last DDL time and the status of the table.
        /// </summary>
        protected virtual string GetObjectStateQuery()
        {
            return string.Format(
                "SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\n" +
                "WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
                OracleNameConverter.Instance.DoubleStringQuote(Owner), TypeForExistsCommand, 
                OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower()));
        }

        /// <summary>
        /// Returns the query that reads the general properties of the table by its name.
        /// </summary>
        protected virtual string GetCurrentObjectByNameSqlText()
        {
            string sql = OracleMetaDataSql.GetTableByNameSqlText(ConnectionSupport.ServerVersionNumber, SchemaType);
            if (SchemaType == SchemaType.CurrentUser)
                return string.Format(sql, OracleNameConverter.Instance.DoubleStringQuote(Name));
            return string.Format(sql, OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name));
        }

        protected override void GetOptions()
        {
            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(ConnectionSupport, GetCurrentObjectByNameSqlText());
                // No row means the table is gone; reader is closed in finally if an exception left
                // it open.
                if (reader != null && reader.Read())
                {
                    InitializeFromReader(reader);
                    reader.Close();
                }
                else
                    throw new NotExistedException(Name);
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
        }

        /// <summary>
        /// Initializes the table properties from the reader.
        /// </summary>
        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);
            bool isCluster = this is OracleCluster;
            // Columns 0 to 5 are read by position, so every table query must return name, owner,
            // object id, status, created and last DDL time in this order.
            Name = reader.GetString(0);
            Owner = reader.GetString(1);
            _objectId = reader.GetInt64(2);
            Status = reader.GetString(3);
            object value = reader.GetValue(4);
            // A NULL date becomes DateTime.MinValue, which GetObjectState treats as changed.
            Created = value == DBNull.Value ? DateTime.MinValue : (DateTime)value;
            value = reader.GetValue(5);
            Modified = value == DBNull.Value ? DateTime.MinValue : (DateTime)value;
            // Reset before the cluster and IOT checks so a table whose mode changed on the server
            // is not left in its old mode.
            _tableMode = TableMode.NORMAL;

            if (isCluster)
            {
                _backedup = _clstr = _clusterOwner = string.Empty;
                _partitioned = false;
            }
            else
            {
                value = reader.GetValue(reader.GetOrdinal("backed_up"));
                BackedUp = value == DBNull.Value ? string.Empty : value.ToString();
                value = reader.GetValue(reader.GetOrdinal("cluster_name"));
                ClusterName = value == DBNull.Value ? string.Empty : value.ToString();
                if (ConnectionSupport.IsSupported("SupportsClusterOwner"))
                    value = reader.GetValue(reader.GetOrdinal("cluster_owner"));
                else
                    value = string.Empty;
                ClusterOwner = value == DBNull.Value ? string.Empty : value.ToString();

                // Options missing from the reader, or from older servers, are kept as empty
                // strings, which GetAdditionalOptionText treats as not set and writes no clause
                // for.
                if (ConnectionSupport.ServerVersionNumber >= minCacheMonitoringVersion)
                {
                    int loggingIndex = OracleColumn.GetIndex(reader, "logging");
                    if (loggingIndex >= 0)
                    {
                        value = reader.GetValue(loggingIndex);
                        nologging = value == DBNull.Value ? string.Empty : value.ToString();
                    }
                    else
                        nologging = string.Empty;

                    // MONITORING is read only up to minMonitoringRemovedVersion; from then on
                    // noMonitoring keeps its previous value.
                    if (ConnectionSupport.ServerVersionNumber < minMonitoringRemovedVersion)
                    {
                        int monitoringIndex = OracleColumn.GetIndex(reader, "monitoring");
                        if (monitoringIndex >= 0)
                        {
                            value = reader.GetValue(monitoringIndex);
                            noMonitoring = value == DBNull.Value ? string.Empty : value.ToString();
                        }
                        else
                            noMonitoring = string.Empty;
                    }
                }

                if (ConnectionSupport.ServerVersionNumber >= minCompressVersion)
                {
                    int compressionIndex = OracleColumn.GetIndex(reader, "compression");
                    if (compressionIndex >= 0)
                    {
                        value = reader.GetValue(compressionIndex);
                        compression = value == DBNull.Value ? string.Empty : value.ToString();
                    }
                    else
                        compression = string.Empty;
                }

                // A cluster name takes priority: a clustered table is never marked as IOT.
                if (!MiscUtils.IsEmpty(ClusterName))
                    _tableMode = TableMode.CLUSTERED;
                else if (ConnectionSupport.IsSupported("SupportsIot"))
                {
                    string iotType = reader.GetString(reader.GetOrdinal("IOT_TYPE"));
                    if (iotType != null && iotType == "IOT")
                        _tableMode = TableMode.IOT;
                }
                int temporaryIndex = OracleColumn.GetIndex(reader, "TEMPORARY");
                if (_tableMode == TableMode.NORMAL && temporaryIndex >= 0 && reader.GetValue(temporaryIndex).ToString() == "Y")
                    _tableMode = TableMode.Temporary;

                if (ConnectionSupport.IsSupported("SupportsPartitioning") && !isCluster)
                {
                    int partitionedIndex = OracleColumn.GetIndex(reader, "PARTITIONED");
                    if (partitionedIndex > -1)
                        _partitioned = reader.GetString(partitionedIndex) == "YES";
                }
                else
                    _partitioned = false;
            }

            value = reader.GetValue(reader.GetOrdinal("cache"));
            cache = value == DBNull.Value ? string.Empty : value.ToString().Trim();
            value = reader.GetValue(reader.GetOrdinal("degree"));
            degree = value == DBNull.Value ? string.Empty : value.ToString().Trim();
            value = reader.GetValue(reader.GetOrdinal("instances"));
            instances = value == DBNull.Value ? string.Empty : value.ToString().Trim();
            if (ConnectionSupport.ServerVersionNumber >= minCompressVersion)
            {
                value = reader.GetValue(reader.GetOrdinal("dependencies"));
                dependencies = value == DBNull.Value ? string.Empty : value.ToString();
            }

            // IOT storage is read with the IOT options, so only defaults are set here.
            if (IndexOrganized)
            {
                _storageOptions.UpdateDefaults(false);
                return;
            }
            // Partitioned tables get storage from the partition clause, so the reader's storage
            // columns are skipped.
            if (!_partitioned)
                _storageOptions.InitializeFromReader(reader);
        }

        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
                return Modified.Equals(((OracleTable)obj).Modified);
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region DDL

        /// <summary>
        /// Returns the DROP TABLE command for the table.
        /// </summary>
        public override string GetDropText(IOptionGroup options)
        {
            // With no options the defaults are CASCADE CONSTRAINTS and the schema prefix, and no
            // PURGE; PURGE also needs server 101000 or later.
            bool cascade = options == null || (bool)options.GetValue("IncludeCascadeConstraints");
            bool purge = ConnectionSupport.ServerVersionNumber >= 101000 && options != null && (bool)options.GetValue("IncludePurge");
            string tableName;
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
                tableName = FullName;
            else
                tableName = OracleNameConverter.Instance.Validate(Name, ValidateOptions.PreserveComplexIdentifiers);

            return "DROP TABLE " + tableName + (cascade ? " CASCADE CONSTRAINTS" : string.Empty) + (purge ? " PURGE" : string.Empty) + ";";
        }

        private void AppendAlterHeader(StringBuilder sql, DbTable table, IOptionGroup options)
        {
            // Each command after the first is separated by a blank line.
            if (sql.Length > 0)
                sql.Append(Environment.NewLine + Environment.NewLine);
            sql.AppendFormat("ALTER {0} ", TypeForExistsCommand);
            string tableName = table.FullName;
            if (options != null && !(bool)options.GetValue("UseSchemaNamePrefix"))
                tableName = OracleNameConverter.Instance.Validate(table.Name, ValidateOptions.PreserveComplexIdentifiers);
            sql.Append(tableName + " ");
        }

        /// <summary>
        /// Returns the commands that turn the original table into the current one.
        /// </summary>
        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            OracleTable original = (OracleTable)originalObject;
            StringBuilder sql = new StringBuilder(1024);
            SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

            if (!OracleNameConverter.Instance.IsEqual(Name, original.Name))
            {
                // The rename is written against the original name because the table still has it
                // on the server; every later command uses the new name.
                AppendAlterHeader(sql, original, options);
                sql.Append("\r\n  RENAME TO ");
                sql.Append(OracleNameConverter.Instance.Validate(Name, ValidateOptions.PreserveComplexIdentifiers));
                sql.Append(";");
            }

            if (_tableMode != TableMode.CLUSTERED)
            {
                // For an IOT, storage is compared only if its source was read: the partition
                // storage for partitioned IOTs, the IOT options otherwise. This avoids altering to
                // defaults never loaded.
                bool storageDescribed = true;
                if (IndexOrganized)
                {
                    if (Partitioned)
                        storageDescribed = _storageInfoPartitionedFilled;
                    else
                        storageDescribed = _iotOptionsFilled;
                }
                if (storageDescribed)
                {
                    string storage = GetAdvancedAlterOptions(original) + _storageOptions.GetAlterText(original.StorageOptions);
                    if (storage != string.Empty)
                    {
                        AppendAlterHeader(sql, this, options);
                        sql.Append(storage);
                        sql.Append(";");
                    }
                }
            }

            if (_partitioned)
            {
                string partition = _partition.GetAlterText(original._partition, options);
                if (partition != string.Empty)
                {
                    if (sql.Length > 0)
                        sql.Append(Environment.NewLine).Append(Environment.NewLine);
                    sql.Append(partition);
                }
            }

            Hashtable renamedColumns = GetColumnsAlter(original, sql, options);

            // Constraint and index commands for a materialized view are written as ALTER TABLE;
            // its type is switched back right after.
            if (this is OracleMaterializedView)
                TypeForExistsCommand = "TABLE";
            string constraints = GetConstraintsAndIndexesAlter(original, options);
            if (this is OracleMaterializedView)
                TypeForExistsCommand = "MATERIALIZED VIEW";
            if (constraints.Length > 0)
            {
                if (sql.Length > 0)
                    sql.Append(Environment.NewLine).Append(Environment.NewLine);
                sql.Append(constraints);
            }

            // Original columns that are neither renamed nor present now are dropped after adds,
            // modifies and constraint changes are written.
            if (renamedColumns != null)
            {
                for (int i = 0; i < original.Columns.Count; i++)
                {
                    if (!renamedColumns.ContainsKey(original.Columns[i].Name) && Columns.IndexOf(original.Columns[i].Name) == -1)
                    {
                        AppendAlterHeader(sql, this, options);
                        sql.Append("\r\n  DROP COLUMN ");
                        sql.Append(nameConverter.Validate(original.Columns[i].Name, ValidateOptions.PreserveComplexIdentifiers));
                        sql.Append(";");
                    }
                }
            }

            // IOT options are compared only when they were read, so unread defaults do not produce
            // an ALTER.
            if (IndexOrganized && _iotOptionsFilled)
            {
                string iotOptions = string.Empty;
                if (_threshold != original.Threshold)
                    iotOptions += string.Format("{0}PCTTHRESHOLD {1}", Environment.NewLine, _threshold);
                // An INCLUDING column that was cleared or left unspecified writes nothing; it is
                // never removed.
                if (_includeColumn != original.IncludeColumn && _includeColumn != UnspecifiedIncludeValue && _includeColumn != string.Empty)
                    iotOptions += string.Format("{0}INCLUDING {1}", Environment.NewLine, 
                        OracleNameConverter.Instance.Validate(_includeColumn, ValidateOptions.PreserveComplexIdentifiers));
                if (iotOptions != null && iotOptions != string.Empty)
                {
                    AppendAlterHeader(sql, this, options);
                    sql.Append(iotOptions);
                    sql.Append(";");
                }
                if (_mapping != original._mapping)
                {
                    AppendAlterHeader(sql, this, options);
                    if (_mapping)
                        sql.Append("MOVE MAPPING TABLE");
                    else
                        sql.Append("MOVE NOMAPPING");
                    sql.Append(";");
                }
            }

            string additional = GetAdditionalOptionText(original);
            if (additional != string.Empty)
            {
                AppendAlterHeader(sql, this, options);
                sql.Append(additional);
                sql.Append(";");
            }

            AppendCommentsAlter(original, sql, options);
            return sql.ToString();
        }

        private Hashtable GetColumnsAlter(OracleTable originalTable, StringBuilder sql, IOptionGroup options)
        {
            // A materialized view gets no column commands; null also skips the DROP COLUMN step.
            if (this is OracleMaterializedView)
                return null;

            Hashtable renamedColumns = new Hashtable();
            int originalIndex;
            string addedColumns = "";
            string modifiedColumns = "";
            for (int i = 0; i < Columns.Count; i++)
            {
                originalIndex = originalTable.Columns.IndexOf(Columns[i].Name);
                // A column not found by name and not new may have been renamed; its old name is
                // looked up so it is renamed instead of dropped and added.
                if (originalIndex == -1 && !Columns[i].IsNotCreated)
                {
                    originalIndex = originalTable.Columns.IndexOf(Columns[i].OldName);
                    if (originalIndex != -1)
                        renamedColumns.Add(Columns[i].OldName, Columns[i]);
                }

                if (originalIndex == -1)
                {
                    if (addedColumns != "")
                        addedColumns += ", ";
                    // All new columns go into one ADD and all changes into one MODIFY, written
                    // after any RENAME COLUMN commands.
                    addedColumns += Columns[i].GetDdlText(options);
                }
                else
                {
                    if (renamedColumns.ContainsValue(Columns[i]))
                    {
                        AppendAlterHeader(sql, this, options);
                        sql.Append("\r\n  RENAME COLUMN " + OracleNameConverter.Instance.Validate(originalTable.Columns[originalIndex].Name, ValidateOptions.PreserveComplexIdentifiers));
                        sql.Append(" TO " + OracleNameConverter.Instance.Validate(Columns[i].Name, ValidateOptions.PreserveComplexIdentifiers));
                        sql.Append(";");
                    }
                    string columnAlter = Columns[i].GetAlterText(originalTable.Columns[originalIndex]);
                    if (columnAlter != string.Empty)
                    {
                        if (modifiedColumns != "")
                            modifiedColumns += ", ";
                        modifiedColumns += columnAlter;
                    }
                }
            }

            if (addedColumns != "")
            {
                AppendAlterHeader(sql, this, options);
                sql.Append("\r\n ADD (" + addedColumns + ")");
                sql.Append(";");
            }
            if (modifiedColumns != "")
            {
                AppendAlterHeader(sql, this, options);
                sql.Append("\r\n MODIFY (" + modifiedColumns + ")");
                sql.Append(";");
            }
            return renamedColumns;
        }

        /// <summary>
        /// Returns the commands that turn the original constraint into the new one.
        /// </summary>
        public string GetConstraintAlterText(IOracleConstraint newConstraint, IOracleConstraint originalConstraint, IOptionGroup options)
        {
            StringBuilder sql = new StringBuilder();
            if (originalConstraint == null)
            {
                AppendAlterHeader(sql, this, options);
                sql.Append("\r\n  ADD " + newConstraint.GetDdlText(options));
                sql.Append(";");
            }
            else
            {
                if (newConstraint.Name != originalConstraint.Name)
                {
                    AppendAlterHeader(sql, this, options);
                    sql.Append("\r\n RENAME CONSTRAINT " + OracleNameConverter.Instance.Validate(originalConstraint.Name, ValidateOptions.PreserveComplexIdentifiers));
                    sql.Append(" TO " + OracleNameConverter.Instance.Validate(newConstraint.Name, ValidateOptions.PreserveComplexIdentifiers));
                    sql.Append(";");
                }

                string state = "";
                if (newConstraint.Deferrable != originalConstraint.Deferrable)
                    state = state + "\r\n " + newConstraint.Deferrable;
                if (newConstraint.Deferred != originalConstraint.Deferred)
                    state = state + "\r\n INITIALLY " + newConstraint.Deferred;
                if (newConstraint.Rely != originalConstraint.Rely)
                {
                    if (newConstraint.Rely)
                        state += "\r\n RELY";
                    else
                        state += "\r\n NORELY";
                }
                if (newConstraint.Enabled != originalConstraint.Enabled)
                {
                    if (newConstraint.Enabled)
                        state += "\r\n ENABLE";
                    else
                        state += "\r\n DISABLE";
                }
                if (newConstraint.Validated != originalConstraint.Validated)
                {
                    if (newConstraint.Validated)
                        state += "\r\n VALIDATE";
                    else
                        state += "\r\n NOVALIDATE";
                }

                if (state != "")
                {
                    AppendAlterHeader(sql, this, options);
                    sql.Append("\r\n  MODIFY CONSTRAINT ");
                    sql.Append(OracleNameConverter.Instance.Validate(newConstraint.Name, ValidateOptions.PreserveComplexIdentifiers));
                    sql.Append(state);
                    sql.Append(";");
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// Returns the commands that turn the constraints of the original table into the current ones.
        /// </summary>
        protected string GetConstraintsAlter(DbTable originalTable, IList droppedConstraints, IOptionGroup options)
        {
            // With constraints not loaded there is nothing to compare against, so nothing is
            // written.
            if (!Constraints.Filled)
                return string.Empty;

            StringBuilder sql = new StringBuilder();
            IOracleConstraint constraint;
            if (originalTable != null)
            {
                for (int i = 0; i < originalTable.Constraints.Count; i++)
                {
                    constraint = (IOracleConstraint)originalTable.Constraints[i];
                    if (Constraints.IndexOf(constraint.Name) != -1)
                        continue;

                    // Unique keys whose first column has a data type owner are skipped and not
                    // dropped.
                    if (constraint is OracleUniqueKey && ((OracleUniqueKey)constraint).Columns.Count > 0)
                    {
                        OracleColumn firstColumn = (OracleColumn)((OracleUniqueKey)constraint).Columns[0];
                        if (!MiscUtils.IsEmpty(firstColumn.DataTypeOwner))
                            continue;
                    }

                    // System-named NOT NULL checks are not dropped here; the column nullability
                    // change covers them.
                    if (!IsConstraintNotNull(constraint) || constraint.Generated != "GENERATED NAME")
                    {
                        AppendAlterHeader(sql, this, options);
                        sql.Append("\r\n DROP ");
                        // Dropped names are recorded so the index step does not also drop the
                        // index that went with the constraint.
                        droppedConstraints.Add(constraint.Name);
                        // Unique keys and the primary key are dropped by their columns or as
                        // PRIMARY KEY, not by name, so a renamed key is still found.
                        if (constraint is OracleUniqueKey)
                        {
                            if (!((OracleUniqueKey)constraint).IsPrimary)
                            {
                                sql.Append("UNIQUE (");
                                string columnNames = "";
                                foreach (DbColumn column in ((OracleUniqueKey)constraint).Columns)
                                {
                                    if (columnNames != "")
                                        columnNames += ", ";
                                    columnNames += column.Name;
                                }
                                sql.Append(columnNames + ")");
                            }
                            else
                                sql.Append("PRIMARY KEY ");
                        }
                        else
                        {
                            sql.Append("CONSTRAINT ");
                            sql.Append(originalTable.Constraints[i].Name);
                        }
                        sql.Append(";");
                    }
                }
            }

            for (int i = 0; i < Constraints.Count; i++)
            {
                int originalIndex = originalTable == null ? -1 : originalTable.Constraints.IndexOf(Constraints[i].Name);
                if (originalIndex == -1)
                {
                    // A materialized view never gets new constraints added.
                    if (!(this is OracleMaterializedView))
                    {
                        AppendAlterHeader(sql, this, options);
                        sql.Append("\r\n  ADD ");
                        sql.Append(Constraints[i].GetDdlText(options));
                        sql.Append(";");
                    }
                }
                else
                {
                    constraint = (IOracleConstraint)originalTable.Constraints[originalIndex];
                    string constraintAlter = GetConstraintAlterText((IOracleConstraint)Constraints[i], constraint, options);
                    if (constraintAlter != "")
                        sql.Append(constraintAlter);
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// Returns the commands that turn the constraints and indexes of the original table into the current ones.
        /// </summary>
        protected string GetConstraintsAndIndexesAlter(OracleTable originalTable, IOptionGroup options)
        {
            StringBuilder sql = new StringBuilder();
            IList droppedConstraints = new ArrayList();
            sql.Append(GetConstraintsAlter(originalTable, droppedConstraints, options));

            if (Indexes.Filled)
            {
                string indexes = string.Empty;
                DbIndex originalIndex;
                for (int i = 0; i < originalTable.Indexes.Count; i++)
                {
                    originalIndex = originalTable.Indexes[i];
                    // An index is dropped only if it is gone and its constraint was not dropped in
                    // the step above.
                    if (Indexes.IndexOf(originalIndex.Name) == -1 && droppedConstraints.IndexOf(originalIndex.Name) == -1)
                    {
                        if (indexes != string.Empty)
                            indexes = indexes + Environment.NewLine + Environment.NewLine;
                        indexes = indexes + "DROP INDEX " + originalIndex.FullName + ";";
                    }
                }

                for (int i = 0; i < Indexes.Count; i++)
                {
                    // Indexes are matched by name; a renamed index is dropped and created again.
                    int index = originalTable.Indexes.IndexOf(Indexes[i].Name);
                    if (index == -1)
                    {
                        if (indexes != string.Empty)
                            indexes = indexes + Environment.NewLine + Environment.NewLine;
                        indexes += Indexes[i].GetDdlText(options);
                    }
                    else
                    {
                        originalIndex = originalTable.Indexes[index];
                        string indexAlter = ((OracleIndex)Indexes[i]).GetAlterText((OracleIndex)originalIndex);
                        if (indexAlter != string.Empty)
                        {
                            if (indexes != string.Empty)
                                indexes = indexes + Environment.NewLine + Environment.NewLine;
                            indexes += indexAlter;
                        }
                    }
                }

                if (indexes != string.Empty)
                {
                    if (sql.Length > 0)
                        sql.Append(Environment.NewLine + Environment.NewLine);
                    sql.Append(indexes);
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// Returns the advanced options of the ALTER command.
        /// </summary>
        protected virtual string GetAdvancedAlterOptions(OracleTable originalTable)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the LOGGING, MONITORING, CACHE, PARALLEL, COMPRESS and ROWDEPENDENCIES options 
        /// that differ from the original table, or all set options if there is no original table.
        /// </summary>
        protected string GetAdditionalOptionText(OracleTable originalTable)
        {
            bool isNew = originalTable == null;
            StringBuilder text = new StringBuilder();
            bool isTable = ObjectType == "Table" || ObjectType == "Object Table";
            bool isMaterializedView = ObjectType == "Materialized View";
            bool isCluster = ObjectType == "Cluster";
            bool isNormal = TableMode == TableMode.NORMAL;
            bool isNormalOrIot = isNormal || TableMode == TableMode.IOT;

            bool applicable = ConnectionSupport.ServerVersionNumber >= minCacheMonitoringVersion && (isTable || isMaterializedView) && isNormalOrIot;
            if (applicable && (isNew || nologging != originalTable.nologging))
            {
                if (nologging == "YES")
                    text.Append(Environment.NewLine + "LOGGING");
                else if (nologging == "NO")
                    text.Append(Environment.NewLine + "NOLOGGING");
            }

            applicable = ConnectionSupport.ServerVersionNumber >= minCacheMonitoringVersion && 
                ConnectionSupport.ServerVersionNumber < minMonitoringRemovedVersion && isTable;
            if (applicable && (isNew || noMonitoring != originalTable.noMonitoring))
            {
                if (noMonitoring == "YES")
                    text.Append(Environment.NewLine + "MONITORING");
                else if (noMonitoring == "NO")
                    text.Append(Environment.NewLine + "NOMONITORING");
            }

            // && binds before ||, so this means normal tables or views, or any cluster.
            applicable = (isTable || isMaterializedView) && isNormal || isCluster;
            if (applicable && (isNew || cache != originalTable.cache))
            {
                if (cache == "Y")
                    text.Append(Environment.NewLine + "CACHE");
                else if (cache == "N" && !isNew)
                    text.Append(Environment.NewLine + "NOCACHE");
            }

            applicable = (isTable || isMaterializedView) && isNormalOrIot || isCluster;
            if (applicable && (isNew || degree != originalTable.degree || instances != originalTable.instances))
            {
                // Empty or 1 for both values means serial. For example degree 4 and instances
                // empty gives PARALLEL (DEGREE 4 INSTANCES ).
                bool noParallel = (degree == string.Empty || degree == "1") && (instances == string.Empty || instances == "1");
                if (noParallel)
                {
                    if (!isNew)
                        text.Append(Environment.NewLine + "NOPARALLEL");
                }
                else
                    text.AppendFormat(Environment.NewLine + "PARALLEL (DEGREE {0} INSTANCES {1})", degree, instances);
            }

            if (ConnectionSupport.ServerVersionNumber >= minCompressVersion)
            {
                applicable = (isTable || isMaterializedView) && isNormal;
                if (applicable && (isNew || compression != originalTable.compression))
                {
                    if (compression == "ENABLED")
                        text.Append(Environment.NewLine + "COMPRESS");
                    else if (compression == "DISABLED" && !isNew)
                        text.Append(Environment.NewLine + "NOCOMPRESS");
                }

                applicable = isTable && isNormalOrIot || isCluster;
                // ROWDEPENDENCIES is written only for a new table, since it cannot be changed by
                // ALTER.
                if (applicable && isNew && dependencies == "ENABLED")
                    text.Append(Environment.NewLine + "ROWDEPENDENCIES");
            }
            return text.ToString();
        }

        private void AppendCommentsAlter(IDbTable originalTable, StringBuilder sql, IOptionGroup options)
        {
            if (!commentsSupported)
                return;

            string comments = OracleCommentsHelper.GetCommentsAlter(originalTable, this, options);
            if (comments != string.Empty)
            {
                if (sql.Length > 0)
                    sql.Append(Environment.NewLine + Environment.NewLine);
                sql.Append(comments).Append(";");
            }
        }

        /// <summary>
        /// Appends the advanced options to the CREATE TABLE command.
        /// </summary>
        protected virtual void GetAdvancedOptions(StringBuilder ddl)
        {
        }

        /// <summary>
        /// Appends the storage or the cluster clause to the CREATE TABLE command.
        /// </summary>
        protected void GetStorageOptions(StringBuilder ddl, IOptionGroup options)
        {
            // A clustered table with no cluster name falls back to the ordinary storage clause.
            if (_tableMode != TableMode.CLUSTERED || MiscUtils.IsEmpty(ClusterName))
            {
                ddl.AppendFormat(_storageOptions.GetDdlText(options));
                if (_tableMode == TableMode.IOT && _useOverflow)
                    ddl.AppendFormat("{0}OVERFLOW", Environment.NewLine);
            }
            else if (CluColumns.Filled)
            {
                string clusterName = OracleNameConverter.Instance.Validate(ClusterName, ValidateOptions.PreserveComplexIdentifiers);
                if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
                    clusterName = OracleNameConverter.Instance.Validate(ClusterOwner, ValidateOptions.PreserveComplexIdentifiers) + "." + clusterName;

                ddl.AppendFormat("{0}CLUSTER {1} (", Environment.NewLine, clusterName);
                bool first = true;
                foreach (OracleColumn column in CluColumns)
                {
                    if (first)
                        first = false;
                    else
                        ddl.Append(',');
                    ddl.AppendFormat("{0}  {1}", Environment.NewLine, 
                        column.IsVirtual ? string.Empty : OracleNameConverter.Instance.Validate(column.Name, ValidateOptions.PreserveComplexIdentifiers));
                }
                ddl.AppendFormat("{0})", Environment.NewLine);
            }
        }

        /// <summary>
        /// Appends the index-organized table clause to the CREATE TABLE command.
        /// </summary>
        protected void GetIotProperties(StringBuilder ddl)
        {
            // An IOT needs a primary key: an existing IOT without one writes no ORGANIZATION
            // INDEX, a new table writes it anyway.
            if (!IndexOrganized || PrimaryKey == null && !IsNotCreated)
                return;

            ddl.AppendFormat("{0}ORGANIZATION INDEX", Environment.NewLine);
            // 50 is the default threshold, so it is written only when different.
            if (_threshold != 50)
                ddl.AppendFormat("{0}PCTTHRESHOLD {1}", Environment.NewLine, _threshold);
            if (_mapping)
                ddl.AppendFormat("{0}MAPPING TABLE", Environment.NewLine);
            // INCLUDING only applies with an overflow segment.
            if (_useOverflow && _includeColumn != UnspecifiedIncludeValue && _includeColumn != string.Empty)
                ddl.AppendFormat("{0}INCLUDING {1}", Environment.NewLine, 
                    OracleNameConverter.Instance.Validate(_includeColumn, ValidateOptions.PreserveComplexIdentifiers));
        }

        /// <summary>
        /// Appends the CREATE INDEX commands of the indexes that do not belong to constraints.
        /// </summary>
        protected virtual void GetIndexes(StringBuilder ddl, IOptionGroup options)
        {
            if (options != null && !(bool)options.GetValue("IncludeIndexes"))
                return;

            string indexDdl;
            foreach (OracleIndex index in Indexes)
            {
                // Indexes that back unique keys or the primary key are created by those
                // constraints.
                if (IsIndexConstraint(index.Name))
                    continue;

                indexDdl = index.GetDdlText(options);
                if (!MiscUtils.IsEmpty(indexDdl))
                    ddl.AppendFormat("{0}{0}{1}", Environment.NewLine, indexDdl);
            }
        }

        /// <summary>
        /// Appends the COMMENT commands of the table.
        /// </summary>
        protected void GetCommentsDdl(StringBuilder ddl, IOptionGroup options)
        {
            if (!commentsSupported)
                return;

            string comments = OracleCommentsHelper.GetCommentsDdl(this, GenerateComment.Smart, null, options);
            if (!MiscUtils.IsEmpty(comments))
            {
                if (ddl.Length > 0)
                    ddl.Append(Environment.NewLine + Environment.NewLine);
                ddl.Append(comments).Append(";");
            }
        }

        /// <summary>
        /// Returns the constraint clauses of the CREATE TABLE command.
        /// </summary>
        protected string GetConstraintsDdl(bool notEmptyDdl, IOptionGroup options)
        {
            if (Constraints.Count == 0 || options != null && !(bool)options.GetValue("IncludeConstraints"))
                return "";

            StringBuilder ddl = new StringBuilder(256);
            for (int i = 0; i < Constraints.Count; i++)
            {
                IOracleConstraint constraint = (IOracleConstraint)Constraints[i];
                OracleUniqueKey uniqueKey = constraint as OracleUniqueKey;
                // Hidden unique keys and NOT NULL checks are left out; NOT NULL is written with
                // its column.
                if ((uniqueKey == null || !uniqueKey.IsHidden) && !IsConstraintNotNull(constraint))
                {
                    if (notEmptyDdl)
                        ddl.Append(",");
                    ddl.AppendFormat("{0}  ", Environment.NewLine);
                    ddl.Append(constraint.GetDdlText(options));
                    notEmptyDdl = true;
                }
            }

            // A primary key not in the constraint list is added at the end, always with a leading
            // comma.
            if (PrimaryKey != null && Constraints.IndexOf(PrimaryKey) == -1)
            {
                ddl.AppendFormat(",{0}  ", Environment.NewLine);
                ddl.Append(PrimaryKey.GetDdlText(options));
            }
            return ddl.ToString();
        }

        /// <summary>
        /// Returns the beginning of the CREATE TABLE command.
        /// </summary>
        protected virtual string GetCreateTableText(IOptionGroup options)
        {
            bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
            return string.Format("CREATE TABLE {0} ", 
                useSchemaPrefix ? FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.PreserveComplexIdentifiers));
        }

        /// <summary>
        /// Returns the CREATE TABLE command with the indexes and comments of the table.
        /// </summary>
        public override string GetDdlText(IOptionGroup options)
        {
            StringBuilder ddl = new StringBuilder(256);
            StringBuilder body = new StringBuilder();
            ddl.Append(GetCreateTableText(options));

            bool notEmptyBody = false;
            if (Columns.Count > 0)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    string columnDdl = Columns[i].GetDdlText(options);
                    if (columnDdl == string.Empty)
                        continue;

                    if (body.Length > 0)
                        body.Append(",");
                    body.AppendFormat("{0}  ", Environment.NewLine);
                    body.Append(columnDdl);
                    notEmptyBody = true;
                }
            }

            string constraints = GetConstraintsDdl(notEmptyBody, options);
            if (constraints != "")
            {
                body.Append(constraints);
                notEmptyBody = true;
            }

            if (notEmptyBody)
            {
                ddl.Append("(");
                ddl.Append(body);
                ddl.Append(")");
            }

            // Clause order follows CREATE TABLE: IOT clause, advanced, storage or cluster,
            // options, partitioning, then the semicolon, then separate index and comment commands.
            if (this is OracleObjectTable && ((OracleObjectTable)this).IdIsPrimaryKey)
                ddl.Append(Environment.NewLine + "OBJECT IDENTIFIER IS PRIMARY KEY");

            GetIotProperties(ddl);
            GetAdvancedOptions(ddl);
            GetStorageOptions(ddl, options);
            ddl.Append(GetAdditionalOptionText(null));
            if (_partitioned)
                ddl.Append(PartitionClause.GetDdlText(options));
            ddl.Append(";");

            GetIndexes(ddl, options);
            GetCommentsDdl(ddl, options);
            return ddl.ToString();
        }

        #endregion DDL

        /// <summary>
        /// Determines whether the given object is an index constraint or not.
        /// </summary>
        protected bool IsIndexConstraint(string indName)
        {
            foreach (IOracleConstraint c in Constraints)
                if (c is OracleUniqueKey && (c as OracleUniqueKey).IndexName == indName)
                    return true;

            return false;
        }

		#region Alter

		/// <summary>
		/// Determines if the given CheckConstraint object is not null.
		/// </summary>
		/// <param name="c">The IOracleConstraint object to check.</param>
		/// <returns>True if the ioracleConstraint is a CheckConstraint and it is not null; otherwise false.</returns>
		public bool IsConstraintNotNull(IOracleConstraint c)
		{
			return (c is OracleCheckConstraint && ((OracleCheckConstraint)c).IsConstraintNotNull());
		}

		/// <summary>
		/// Deletes a constraint to the table.
		/// </summary>
		/// <param name="constraint">The constraint to delete.</param>
		/// <exception cref="System.ArgumentNullException">An item is DBnull.</exception>
		/// <exception cref="System.ArgumentException">An item is not the appropriate type.</exception>
		public override void DeleteConstraint(DbObject constraint)
		{
			base.DeleteConstraint(constraint);
			OracleCheckConstraint oc = constraint as OracleCheckConstraint;
			// Dropping a system-named NOT NULL check makes its column nullable again.
			if (oc != null && oc.Generated == "GENERATED NAME")
			{
				string columnName = oc.GetColumnNameFromCondition();
				if (columnName != String.Empty)
				{
					DbColumn column = Columns[columnName];
					if (column != null)
						column.Nullable = true;
				}
			
			}
		}

		/// <summary>
		/// Returns a command to rename the current table. 
		/// If the server supports ALTER TABLE RENAME, the returned text has the ALTER TABLE RENAME command, 
		/// else the returned text is the RENAME command.
		/// </summary>
		/// <returns>A string objetc that contains the alter string command.</returns>
		public override string GetRenameText(string newName)
		{
			if (ConnectionSupport.IsSupported("SupportsAlterTableRename"))
			{
                return string.Format("ALTER TABLE {0} RENAME TO {1};", 
                    FullName, 
                    OracleNameConverter.Instance.Validate(newName, ValidateOptions.PreserveComplexIdentifiers));
			}

			// Without ALTER TABLE RENAME the plain RENAME form takes only unqualified names.
			return string.Format(OracleMetaDataSql.RenameObject,
                OracleNameConverter.Instance.Validate(Name, ValidateOptions.PreserveComplexIdentifiers), 
                OracleNameConverter.Instance.Validate(newName, ValidateOptions.PreserveComplexIdentifiers));
		}

		#endregion Alter

		#region Describe Methods

		/// <summary>
		/// Describes the table.
		/// </summary>
		/// <param name="force">true if describe process should be forced; otherwise, false.</param>
		/// <exception cref="System.UnauthorizedAccessException">Insufficient privileges.</exception>
		/// <exception cref="System.ArgumentException">A problem determined the table properties.</exception>
		protected override void DoDescribe(bool force)
		{
            ServiceManager.Wait.Start();
            try
            {
                DescribeGeneral(force);
                DescribeIndexes(force);
                DescribeConstraints(force);
                DescribeStorage(force);
                DescribeAdvancedOptions(force);

                // Describes command can change object state
                ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.NoneOrModified);
            }
            catch (JallaRel.Oracle.OracleException ex)
            {
                // A fatal error closes the connection before the exception is passed on.
                if (ConnectionSupport.IsFatalError(ex) && ConnectionSupport.IsOpen)
                    ConnectionSupport.Close();
                throw;
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
		}

		/// <summary>
		/// Describes the table using another existing table as an example.
		/// </summary>
		/// <param name="dbObject">An already existing DbObject instance with correctly described atttributes.</param>
        public override void DescribeAs(IDbObject dbObject)
		{
			OracleTable table = (OracleTable)dbObject;

			// Copying General Tab
			if (table.generalFilled)
				DescribeGeneral(true);

			// Copying Indexes Tab
			if (table.Indexes.Filled)
				DescribeIndexes(true);

			// Constraints (ALL) Tab
			if (table.Constraints.Filled)
				DescribeConstraints(true);

			// If table is index organized
			if (table._iotOptionsFilled)
				DescribeIotProperties(true);

			// Partition Clause tab
            if (table._partition != null && table.PartitionClause.Filled)
				DescribePartitionClause(true);
				
			// Storage tab
			if (table._storageInfoPartitionedFilled)
				_storageInfoPartition(true);
		}

        /// <summary>
        /// Gets a group of SELECT queries that can retrieve details on objects of the particular type. 
        /// If an operation succeds, this particular object properties are changed.
        /// </summary>
        /// <param name="groupName">An identifier of the group of metadata SQL commands</param>
        /// <param name="schemaType">A schema type that identifies user or database metadata become available.</param>
        /// <param name="criteria">A set of additional options. An array of objects can contain information on schema name, 
        /// system name, link, object name etc.</param>
        /// <returns>A SchemaInfo object that contains group of SELECT queries that can retrieve details on objects of the particular type.</returns>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{
				case "Template" :
				case "PartitionInfo" :
				case "PartitionColumn" :
				case "SubPartitionColumn" :
				case "Partition" :
					return PartitionClause.GetSchemaInfo(groupName, schemaType, criteria);
				case "IndexOrganizationInfo" :
				case "IndexOrganizationStorage" :
					// Servers without IOT support get no reader for the IOT groups.
					if(!ConnectionSupport.IsSupported("SupportsIot"))
						return null;
					break; 
			}

			return base.GetSchemaInfo(groupName, schemaType, criteria); 
		}

        /// <summary>
        /// Creates the objects specified using reader and place them into the passed list.
        /// </summary>
        /// <param name="reader">An IDataReader value specifies reader used to determine the object properties.</param>
        /// <param name="groupName">An identifier of the group of objects to create. Determines the reader structure and the type of objects created.</param>
        /// <param name="list">A list of objects which will be filled with objects created.</param>
		public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
		{
			switch (groupName)
			{
				case "Template" :
				case "PartitionInfo" :
				case "PartitionColumn" :
				case "SubPartitionColumn" :
				case "Partition" :
					// Partition groups are ignored for non-partitioned tables.
					if (!Partitioned)
						return;
					else
					{
						PartitionClause.CreateSchemaObjects(reader, groupName, list);
						return;
					}

				case "IndexOrganizationInfo" :
					if (!IndexOrganized)
						return;
					break;
				case "IndexOrganizationStorage" :
					// Partition storage of an IOT is read only when it is both index-organized and
					// partitioned.
					if (!IndexOrganized || !Partitioned)
						return;
					break;
			}
			base.CreateSchemaObjects(reader, groupName, list);
		}

		/// <summary>
		/// Returns the list of supported groups of metadata information.
		/// </summary>
		public override string[] GetSchemaInfoGroups()
		{
			return supportedSchemaInfoGroups;
		}

		/// <summary>
		/// Generates a SELECT query depending on the value of a group of metadata information. 
		/// Used only by the background.
		/// </summary>
		/// <param name="groupName">An identifier of group of metadata SQL commands.</param>
		/// <param name="schemaType">A schema type that identifies user or database metadata become available.</param>
        /// <param name="criteria">A set of additional criteria. An array of objects can contain information on schema name, 
        /// system name, link, object name etc.</param>
		/// <returns>A string based on the value of GroupName property.</returns>
		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			if (groupName == "IndexOrganizationInfo")
				return GetIOTableOptsQuery(schemaType, criteria);
			if (groupName == "IndexOrganizationStorage")
				return GetIOTPartStorageQuery(schemaType, criteria);
			if (groupName == "Comment")
				return GetObjectsCommentQuery(groupName, schemaType, criteria);
			
			return base.GetObjectsQuery(groupName, schemaType, criteria);
		}

		/// <summary>
		/// Creates objects using SQL objects reader and adds them to the ObjectsList collection.
		/// Used only by background.
		/// </summary>
		/// <param name="groupName">Identifier of group of metadata SQL commands.</param>
		/// <param name="reader">SQL objects reader.</param>
		/// <param name="list">Collection of objects to create the objects in.</param>
		/// <param name="refreshObjectCollection">true if the object collection should be refreshed; otherwise false.</param>
		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if (groupName == "IndexOrganizationInfo")
				CreateIOTableOptsProperties(reader, list, asyncOperation);
			else if (groupName == "IndexOrganizationStorage")
				CreateIOTPartStorageProperties(reader, list, asyncOperation);
			else
				base.CreateSchemaObjects(groupName, reader, list, asyncOperation, isReaderComplex, refreshObjectCollection);
		}

		/// <summary>
		/// Retrieves the comments of the table.
		/// </summary>
		protected override void GetComments()
		{
			OracleCommentsHelper.DescribeComments(this, true, true);
		}

		#region Storage properties

		private void _storageInfoPartition(bool force)
		{
			if (!IndexOrganized || !Partitioned)
				return;

			if (!force && _storageInfoPartitionedFilled)
				return;

			ServiceManager.Wait.Start();
			// describing is raised during the read and lowered in finally, even when the query
			// fails.
			this.describing++;
			try
			{
				IDataReader myReader = base.GetSchemaInfo(GetIOTPartStorageQuery(SchemaType, 
					new string[] {OracleNameConverter.Instance.DoubleStringQuote(Name)}), null, null);
                InternalCreateSchemaObjects("IndexOrganizationStorage", myReader, null, null, false);
			}
			finally
			{
				this.describing--;
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Queries the storage information for the table: index-organized table options, 
		/// the partition clause and the storage of partitioned index-organized tables.
		/// </summary>
		/// <param name="force">True if describe process should be forced; otherwise, false.</param>
		protected void DescribeStorage(bool force)
		{
			DescribeIotProperties(force);
			DescribePartitionClause(force);
			_storageInfoPartition(force);
		}

		/// <summary>
		/// Queries the index-organized table options for the table.
		/// </summary>
		/// <param name="force">True if describe process should be forced; otherwise, false.</param>
		protected void DescribeIotProperties(bool force)
		{
			// && binds before ||: a non-IOT table is always skipped; otherwise it returns when
			// filled and not forced.
			if (!force && _iotOptionsFilled || !IndexOrganized)
				return;

			// Constraints are read first so the IOT options have the primary key and its columns.
			DescribeConstraints(force);

			ServiceManager.Wait.Start();
			this.describing++;
			try
			{
				IDataReader myReader = base.GetSchemaInfo(GetIOTableOptsQuery(SchemaType, 
					new string[] {OracleNameConverter.Instance.DoubleStringQuote(Name)}), null, null);
                InternalCreateSchemaObjects("IndexOrganizationInfo", myReader, null, null, false);
			}
			finally
			{
				this.describing--;
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Queries the partition clause of a partitioned table.
		/// </summary>
		/// <param name="force">True if describe process should be forced; otherwise, false.</param>
		protected void DescribePartitionClause(bool force)
		{
			if (!_partitioned)
				return;

			ServiceManager.Wait.Start();
			this.describing++;
			try
			{
				PartitionClause.Describe(force);
			}
			finally
			{
				this.describing--;
				ServiceManager.Wait.Stop();
			}	
		}

		/// <summary>
		/// Partially describes the specified properties for the current DbObject. Derived classes must 
		/// replace this method replacing the implementation based on the specific object and their behavior.
		/// </summary>
		/// <param name="force">True if describe process should be forced; otherwise, false.</param>
		/// <param name="data">An array of the string with the names of specific data the current DbObject
		/// should be described partially from a given DbObject.</param>
		/// <exception cref="System.UnauthorizedAccessException">Insufficient privileges.</exception>
		protected override void DoPartialDescribe(bool force, params string[] data)
		{
			base.DoPartialDescribe (force, data);
			foreach (string item in data)
			{
				switch (item)
				{
					case "PartitionClause":
						DescribePartitionClause(force);
						break;
					case "Storage":
						DescribeStorage(force);
						break;
					case "IotProperties":
						DescribeIotProperties(force);
						break;
				}
			}
		}

		/// <summary>
		/// Partially copies the specified properties of the current DbObject to the specified DbObject. 
		/// Derived classes must replace this method replacing the implementation based on the specific object and their behavior.
		/// </summary>
		/// <param name="dbObject">A DbObject instance to which the state should be copied. This should be a valid DbObject object.</param>
		/// <param name="data">An array of the string with the names of data the current DbObject should be copied partially from a given DbObject.</param>
		/// <exception cref="System.ArgumentNullException">The dbObject parameter is DBnull.</exception>
		/// <exception cref="System.ArgumentException">The dbObject parameter is not an DbObject object.</exception>
		public override void PartialCopyTo(DbObject dbObject, params string[] data)
		{
			base.PartialCopyTo (dbObject, data);
			OracleTable table = dbObject as OracleTable;
			foreach (string item in data)
			{
				switch (item)
				{
					case "PartitionClause":
					case "Storage":
					case "IotProperties":
						// All three names copy the same storage state; repeating the copy gives
						// the same result.
						CopyToPartialStorage(table);
						break;
				}
			}
		}

		/// <summary>
		/// Describes an advanced options for the table.
		/// </summary>
		/// <param name="force">True if describe process should be forced; otherwise, false.</param>
		protected virtual void DescribeAdvancedOptions(bool force)
		{
		}

		#endregion Storage properties

		#endregion Describe Methods

        #region IDependentObject

        public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            base.CreateChildren(list, command, force, schemaType, asyncOperation);

            list.Add(Triggers);
            list.Add(DependencyObject.Dependencies);
            list.Add(DependencyObject.Dependents);
        }

        #endregion IDependentObject

        #region IOraclePartitionedObject

        IList IOraclePartitionedObject.Columns
        {
            // The partition clause sees the table's columns through this interface.
            get { return Columns; }
        }

        #endregion IOraclePartitionedObject

        /// <summary>
        /// List of supported groups of metadata information. Used only by background.
        /// </summary>
        internal static string[] supportedSchemaInfoGroups = new string[] {
      "Column", "Constraint", "Index", "PartitionInfo", "PartitionColumn", "SubPartitionColumn", 
	  "Template", "Partition", "IndexOrganizationInfo", "IndexOrganizationStorage", "Trigger", "Comment" };
	}
}
