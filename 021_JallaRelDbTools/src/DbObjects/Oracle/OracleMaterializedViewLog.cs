using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;

using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    /// <summary>
    /// Describes an Oracle materialized view log object
    /// </summary>
    public class OracleMaterializedViewLog : DbObject, IOraclePartitionedObject
    {
        private long objectId = 0;
        private string status = "VALID";

        private DateTime created;
        private DateTime modified;

        private bool partitioned = false;

        private bool withPrimaryKey = true;
        private bool withRowId = false;
        private bool withObjectId = false;
        private bool withSequence = false;
        private bool filterColumns = false;

        private bool includeNewValues = false;
        private string master = string.Empty;

        private OraclePartitionClause partitionClause = null;
        private OracleStorageOptions storage = null;

        private ArrayList columns = new ArrayList();

        private bool isQueryTextFilled = false;

        private string[] schemaInfoGroups = new string[]
        {
            "Column",
            "PartitionInfo",
            "PartitionColumn",
            "SubPartitionColumn",
            "Template",
            "Partition"
        };

        /// <summary>
        /// Initializes a new instance of the OracleMaterializedViewLog class
        /// </summary>
        /// <param name="name">Name of the materialized view log</param>
        /// <param name="owner">Owner of the materialized view log</param>
        /// <param name="connectionSupport">Data connection support for database operation</param>
        public OracleMaterializedViewLog(string name, string owner,
            IDataConnectionSupport connectionSupport)
            : base(name, owner, connectionSupport)
        {
            ObjectType = "Materialized View Log";

            // only for the dependent options, other properties will be initialized
            // when the object is described
            storage = new OracleStorageOptions(this, false);
        }

        /// <summary>
        /// Initializes a new instance of the OracleMaterializedView log from a IDataReader object.
        /// This constructor is used in the object cache execution.
        /// </summary>
        /// <param name="reader">A IDataReader object which contains the necessary data to initialize the object</param>
        /// <param name="connectionSupport">Data connection support for database operation</param>
        public OracleMaterializedViewLog(IDataReader reader,
            IDataConnectionSupport connectionSupport)
            : this("", "", connectionSupport)
        {
            InitializeFromReader(reader);
        }

        /// <summary>
        /// Gets or sets the name of the materialized view log
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Gets the full name of the materialized view log
        /// </summary>
        public override string FullName
        {
            get { return base.FullName; }
        }

        /// <summary>
        /// Gets the uniquely identifier of the materialized view log recorded in dictionary
        /// </summary>
        [Browsable(false)]
        public long ObjectId
        {
            get { return objectId; }
        }

        /// <summary>
        /// Gets the date the materialized view log is created
        /// </summary>
        [ReadOnly(true)]
        public DateTime Created
        {
          get { return created; }
          set { created = value; }
        }

        /// <summary>
        /// Gets the status of the materialized view log
        /// </summary>
        [ReadOnly(true)]
        public string Status
        {
          get { return status; }
          set { status = value; }
        }

        /// <summary>
        /// Gets the date the materialized view log was last modified
        /// </summary>
        [ReadOnly(true)]
        public DateTime Modified
        {
          get { return modified; }
          set { modified = value; }
        }

        /// <summary>
        /// Gets whether or not the materialized view log is partitioned. 
        /// </summary>
        [ReadOnly(true)]
        public virtual bool Partitioned
        {
            get { return partitioned; }
            set { partitioned = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the log includes data of the master table's primary key 
        /// as an object identifier for updatable rows
        /// </summary>
        [ReadOnly(true)]
        public bool WithPrimaryKey
        {
            get { return withPrimaryKey; }
            set { withPrimaryKey = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the log includes rowids of all the rows changed at the master table
        /// </summary>
        [ReadOnly(true)]
        public bool WithRowId
        {
            get { return withRowId; }
            set { withRowId = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the log includes the master table's object identifier 
        /// for rows updated on the master table
        /// </summary>
        [ReadOnly(true)]
        public bool WithObjectId
        {
            get { return withObjectId; }
            set { withObjectId = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the log includes a sequence number to provide ordering between 
        /// rows changed on the master
        /// </summary>
        [ReadOnly(true)]
        public bool WithSequence
        {
            get { return withSequence; }
            set { withSequence = value; }
        }

        /// <summary>
        /// Gets whether or not the materialized view log includes supplemental columns of additional column information
        /// </summary>
        [ReadOnly(true)]
        public bool FilterColumns
        {
            get { return filterColumns; }
        }

        /// <summary>
        /// Gets or sets whether or not the log records new values in master table rows
        /// </summary>
        [ReadOnly(true)]
        public bool IncludeNewValues
        {
            get { return includeNewValues; }
            set { includeNewValues = value; }
        }

        /// <summary>
        /// Gets the master table of the materialized view log
        /// </summary>
        [ReadOnly(true)]
        public string Master
        {
            get { return master; }
            set { master = value; }
        }

        /// <summary>
        /// Gets the full name of the master table of the materialized view log
        /// </summary>
        [Browsable(false)]
        public string FullMasterName
        {
            get
            {
                // Both owner and master must be non-empty, or validation throws; only the case is
                // adjusted.
                const ValidateOptions opts = ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty;
                return OracleNameConverter.Instance.Validate(Owner, opts) + "." + OracleNameConverter.Instance.Validate(Master, opts);
            }
        }

        /// <summary>
        /// Provides an <see cref="OraclePartitionClause"/> object that holds all of the partition informations of 
        /// the materialized view log. 
        /// </summary>
        [Browsable(false)]
        public OraclePartitionClause PartitionClause
        {
            get 
            {
                if (partitionClause == null)
                {
                    partitionClause = new OraclePartitionClause(this);
                    // A clause created for a log that does not yet exist is marked the same way.
                    if (IsNotCreated)
                        partitionClause.IsNotCreated = true;
                }
                return partitionClause; 
            }
        }

        /// <summary>
        /// Provides an <see cref="OracleStorageOptions"/> object that holds all of the storage informations of 
        /// the materialized view log. 
        /// </summary>
        [Browsable(false)]
        public OracleStorageOptions StorageOptions
        {
            get { return storage; }
        }

        /// <summary>
        /// Provides an array list collection contains all the columns owned by the materialized view log
        /// </summary>
        [Browsable(false)]
        public IList Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Gets the path of the materialized view log object after the materialized view log
        /// object has been created successfully.
        /// </summary>
        /// <param name="schemaType">
        /// Indicates which style used to compose the path. 
        /// If "FullName" is passed, the master table name is displayed as the full name, for example, MySchema.MyTable.
        /// Otherwise only the name of the master table is displayed, for example, MyTable. 
        /// </param>
        /// <returns>The path of the materialized view log object.</returns>
        public override string GetPath(SchemaType schemaType)
        {
            String mstrName;
            if (schemaType == SchemaType.CustomUser)
                mstrName = FullMasterName;
            else
                mstrName = Master;

            return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.MaterializedViewLogs, mstrName);
        }

        /// <summary>
        /// Determines whether or not the two materialized view log objects are equal. The default implementation
        /// considers other arguments and wont return true unless the other arguments are equal.
        /// In addition to the default equals implementation, the two materialized view log objects return 
        /// true only when they have the same modification date.
        /// </summary>
        /// <param name="obj">Another object to compare to</param>
        /// <returns>true, if the two materialized view log objects are equal.</returns>
        public override bool Equals(object obj)
        {
            // Base equality must hold first; the cast assumes base.Equals only accepts the same
            // type. Logs differing only in modification date compare unequal.
            if (base.Equals(obj))
                return this.Modified.Equals(((OracleMaterializedViewLog)obj).Modified);

            return false;
        }

        /// <summary>
        /// Gets the hash code of the materialized view log object
        /// </summary>
        /// <returns>The hash code of the materialized view log object</returns>
        public override int GetHashCode()
        {
            // The modification date is left out of the hash, so equal objects still hash alike.
            return base.GetHashCode();
        }

        /// <summary>
        /// Initializes the object attributes by a specified data readers data.
        /// </summary>
        /// <param name="reader">A object implementing the <see cref="IDataReader"/> interface which
        /// contains the needed data to initialize the materialized view log's attributes</param>
        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);

            // Columns 0 to 5 are read by position: name, owner, object id, status, created,
            // modified; the rest are read by column name.
            Name = reader.GetString(0);
            Owner = reader.GetString(1);

            objectId = reader.GetInt64(2);
            status = reader.GetString(3);

            object val = reader.GetValue(4);
            // A null date in the catalogue would fail this cast.
            Created = (DateTime)val;
            
            val = reader.GetValue(5);
            Modified = (DateTime)val;

            master = reader.GetString(reader.GetOrdinal("MASTER"));

            withRowId = reader.GetString(reader.GetOrdinal("ROWIDS")) == "YES";
            withPrimaryKey = reader.GetString(reader.GetOrdinal("PRIMARY_KEY"))
                == "YES";
            filterColumns = reader.GetString(reader.GetOrdinal("FILTER_COLUMNS"))
                == "YES";

            // sequence is ORACLE 10.1
            if (ConnectionSupport.IsSupported("SupportsMViewLogCreateSequence"))
                withSequence = reader.GetString(reader.GetOrdinal("sequence"))
                    == "YES";
            else
                withSequence = false;

            // OBJECT_ID and INCLUDE_NEW_VALUES are ORACLE 10.1
            if (ConnectionSupport.IsSupported("SupportsMViewLogAdvancedOptions"))
            {
                includeNewValues = reader.GetString(reader.GetOrdinal("INCLUDE_NEW_VALUES"))
                    == "YES";
                withObjectId = reader.GetString(reader.GetOrdinal("OBJECT_ID"))
                    == "YES";
            }
            else
            {
                withObjectId = false;
                includeNewValues = false;
            }

            // PARTITIONED is read only when the server version number is at least 80000.
            if (ConnectionSupport.ServerVersionNumber >= 80000)
                partitioned = reader.GetString(reader.GetOrdinal("PARTITIONED"))
                    == "YES";
            else
                partitioned = false;

            // Storage is read from this row only for non-partitioned logs; partitioned logs take
            // their storage from the partition clause.
            if (!partitioned)
                storage.InitializeFromReader(reader);
        }

        /// <summary>
        /// Gets the state of the materialized view log object. 
        /// This function actually executes a query object to find out the state.
        /// </summary>
        /// <returns>DbObjectState value indicates the state of the object</returns>
        public override DbObjectState GetObjectState()
        {
            IDataReader reader = null;
            DbObjectState state = DbObjectState.Nonexistent;
            try
            {
                String strQueryText = string.Format(OracleMetaDataSql.CheckUniqueMViewLog(ConnectionSupport.ServerVersionNumber),
                    OracleNameConverter.Instance.DoubleStringQuote(Owner),
                    OracleNameConverter.Instance.DoubleStringQuote(Name));

                reader = QueryHelper.ExecuteReader(ConnectionSupport, strQueryText);
                while (reader.Read())
                {
                    // Each returned row overwrites the state, so with several rows the last one
                    // decides; no rows leaves the state Nonexistent.
                    state = ((DateTime)reader.GetValue(1)).Equals(Modified)
                        ? DbObjectState.Valid : DbObjectState.Invalid;
                }
            }
            finally 
            {
                if (reader != null)
                    reader.Close();

                // Runs even if the query throws, so a log that is not known to be Valid never
                // keeps stale columns or partition data.
                if (state != DbObjectState.Valid)
                {
                    columns.Clear();
                    // The field is tested rather than the property so that a partition clause is
                    // not created only to be cleared.
                    if (partitionClause != null)
                        PartitionClause.Clear();
                }
            }

            return state;
        }

        /// <summary>
        /// Describe the materialized view log with its general, column and partition information.
        /// </summary>
        /// <param name="force">Will force a re-describe operation even the materialized view log is already described</param>
        protected override void DoDescribe(bool force)
        {
            ServiceManager.Wait.Start();

            try
            {
                DescribeGeneral(force);
                DescribePartition(force);

                // The cache entry is marked Filled only when both describe steps finish without an
                // exception.
                ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Filled);
            }
            catch (OracleException exp)
            {
                // On a fatal error the open connection is closed before the exception is rethrown
                // unchanged.
                if (ConnectionSupport.IsFatalError(exp) && ConnectionSupport.IsOpen)
                    ConnectionSupport.Close();

                throw;
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        /// <summary>
        /// Describes this object to the same extent as another given object.
        /// </summary>
        /// <param name="dbObject">The object whose described parts are taken as a pattern.</param>
        public override void DescribeAs(IDbObject dbObject)
        {
            OracleMaterializedViewLog ml = dbObject as OracleMaterializedViewLog;
            // A cast failure yields null here, so dbObject must be an OracleMaterializedViewLog.
            if (ml.Columns.Count > 0)
                DescribeGeneral(true);

            // The field is tested first so that reading the property does not create an empty
            // partition clause on the pattern object.
            if (ml.partitionClause != null && ml.PartitionClause.Filled)
                DescribePartition(true);
        }

        /// <summary>
        /// Gets the names of the schema info groups of the materialized view log.
        /// </summary>
        public override string[] GetSchemaInfoGroups()
        {
            return schemaInfoGroups;
        }

        /// <summary>
        /// Occurs when the CreateSchemaObject function is called. 
        /// </summary>
        /// <param name="groupName">Name of the schema object group</param>
        /// <param name="schemaType">Indicates the schema type</param>
        /// <param name="criteria">Optional criteria for the fetching process</param>
        /// <returns>A IDataReader object instance</returns>
        public override System.Data.IDataReader GetSchemaInfo(string groupName, SchemaType schemaType,
            object[] criteria)
        {
            switch (groupName)
            {
                case "PartitionInfo":
                case "PartitionColumn":
                case "SubPartitionColumn":
                case "Template":
                case "Partition":
                    return PartitionClause.GetSchemaInfo(groupName, schemaType, criteria);

                default:
                    return base.GetSchemaInfo(groupName, schemaType, criteria);
            }
        }

        /// <summary>
        /// Occurs when the DbObjectCachInfo descendant class is asked to execute its
        /// CreateSchemaObjects function. 
        /// </summary>
        /// <param name="reader">A IDataReader object which contains the needed data for creating
        /// the schema object</param>
        /// <param name="groupName">Name of the schema object group</param>
        /// <param name="list">A IList object used to contains the new created schema objects</param>
        public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
        {
            switch (groupName)
            {
                case "PartitionInfo":
                case "PartitionColumn":
                case "SubPartitionColumn":
                case "Template":
                case "Partition":
                    // Partition groups add nothing to the list for a log that is not partitioned.
                    if (!Partitioned) 
                        return;

                    PartitionClause.CreateSchemaObjects(reader, groupName, list);
                    break;

                default:
                    base.CreateSchemaObjects(reader, groupName, list);
                    break;
            }
        }

        /// <summary>
        /// Occurs when the CreateSchemaObject function is called. 
        /// </summary>
        /// <param name="groupName">Name of the schema object group</param>
        /// <param name="reader">A IDataReader object used to create schema objects</param>
        /// <param name="list">A IList object used to contains the new created schema objects</param>
        /// <param name="asyncOperation">Asynchronous operation used for canceling operation</param>
        /// <param name="isReaderComplex">True if the reader's schema matches the original schema else false</param>
        /// <param name="refreshObjectCollection">True if the list parameter should create new object
        /// collection to replace the original collection </param>
        /// <remarks><para>The CreateSchemaObjects function is not called if all the object group is restored from cache.
        /// This function's default behavior is to check whether the object schema matches the original schema
        /// by calling the MetaDataSchemaUtil's "IsComplex" function.</para>
        /// <para>Overrides the base implementation to handle our private column collection.</para></remarks>
        protected override void CreateSchemaObjects(string groupName, IDataReader reader, 
            IList list, IAsyncOperation asyncOperation,
            bool isReaderComplex, bool refreshObjectCollection)
        {
            if (groupName == "Column")
            {
                // Describe the columns of the materialized view log
                // we should always use new collection when the data reader is complex
                if (refreshObjectCollection)
                    columns.Clear();

                BuildSchemaColumnGroup(reader, list, asyncOperation);

                if (refreshObjectCollection)
                    columns.AddRange(list);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Invoked when <see cref="GetSchemaInfo"/> method is called
        /// </summary>
        /// <param name="groupName">Name of the schema object group</param>
        /// <param name="schemaType">Indicates the schema type</param>
        /// <param name="criteria">Optional criteria for the fetching process</param>
        /// <returns>SQL query text used to get schema info</returns>
        protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
        {
            if (groupName == "Column")
                return GetSchemaColumnColumnQuery(schemaType, criteria);
            else 
                return null;
        }

        /// <summary>
        /// Creates a duplicate copy of this instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            OracleMaterializedViewLog dbMaterializedViewLog = new OracleMaterializedViewLog(Name, Owner, ConnectionSupport);
            CopyTo(dbMaterializedViewLog);

            return dbMaterializedViewLog;
        }

        /// <summary>
        /// Copies this instance to another (materialized view log) object.
        /// </summary>
        /// <param name="o">Object to copy to</param>
        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);

            PartialCopyGeneral(o as OracleMaterializedViewLog);
            PartialCopyStorage(o as OracleMaterializedViewLog);
            PartialCopyPartition(o as OracleMaterializedViewLog);
        }

        /// <summary>
        /// Gets drop script for the materialized view log
        /// </summary>
        /// <param name="options"><see cref="IOptionGroup"/> object instance contains options for script generation,
        /// it can be null if there's no specific options</param>
        /// <returns>Drop script for the materialized view log</returns>
        public override string GetDropText(IOptionGroup options)
        {
            string masterName;
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
                masterName = FullMasterName;
            else
                masterName = OracleNameConverter.Instance.Validate(Master, ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty);

            return "DROP MATERIALIZED VIEW LOG ON " + masterName + ";";
        }

        /// <summary>
        /// Performs partial describe operation
        /// </summary>
        /// <param name="force">Force the entire object to re-fill</param>
        /// <param name="data">Specified group name to describe</param>
        protected override void DoPartialDescribe(bool force, params string[] data)
        {
            foreach (string groupName in data)
            {
                switch (groupName)
                {
                    case "General":
                        DescribeGeneral(force);
                        break;
                    case "PartitionClause":
                    case "Storage":
                        DescribePartition(force);
                        break;
                }
            }
        }

        /// <summary>
        /// Partial copies to another object
        /// </summary>
        /// <param name="dbobject">Target object to copy</param>
        /// <param name="data">Specified group name to copy</param>
        public override void PartialCopyTo(DbObject dbobject, params string[] data)
        {
            OracleMaterializedViewLog ml = dbobject as OracleMaterializedViewLog;
            foreach (string groupName in data)
            {
                switch (groupName)
                {
                    case "General":
                        PartialCopyGeneral(ml);
                        break;
                    case "PartitionClause":
                        PartialCopyPartition(ml);
                        break;
                    case "Storage":
                        PartialCopyStorage(ml);
                        break;
                }
            }
        }

        private void DescribeGeneral(bool force)
        {
            // Without force, a log whose general data and columns are already loaded is not
            // queried again.
            if (!force && isQueryTextFilled)
                return;

            // Refresh clears the columns and the filled flags before the reload, so force never
            // merges old and new columns.
            if (force) 
                Refresh();

            IDataReader reader = null;
            ServiceManager.Wait.Start();
            try
            {
                // Every schema type but the current user's looks the log up by its owner and name.
                string strQuery = OracleMetaDataSql.GetMViewLogs(ConnectionSupport.ServerVersionNumber,
                    SchemaType == global::JallaRel.DbTools.SchemaType.CurrentUser ?
                    global::JallaRel.DbTools.SchemaType.CurrentUser : global::JallaRel.DbTools.SchemaType.CustomUser);

                // The log name, single-quoted, is passed as the third format argument even though
                // the variable is named masterName.
                string masterName = "'" + OracleNameConverter.Instance.DoubleStringQuote(Name) + "'";

                // The Custom query takes the quoted owner first, so its placeholders are shifted
                // by one compared with the other form.
                if (this.SchemaType != global::JallaRel.DbTools.SchemaType.CurrentUser)
                {
                    strQuery = string.Format(strQuery, OracleNameConverter.Instance.DoubleStringQuote(Owner),
                        "Y", masterName);
                }
                else
                {
                    strQuery = string.Format(strQuery, "Y", masterName);
                }

                reader = QueryHelper.ExecuteReader(ConnectionSupport, strQuery);    

                // Only the first returned row is used; no row means the log no longer exists and
                // NotExistedException is thrown.
                if (reader.Read())
                    InitializeFromReader(reader);
                else
                    throw new NotExistedException(Name);

                // Columns are loaded after the general row so that the flags read into this object
                // are set before the column list is built.
                BuildColumns();
                // Set only after both reads succeed, so a failed describe is retried on the next
                // call.
                isQueryTextFilled = true;
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                ServiceManager.Wait.Stop();
            }
        }

        private void DescribePartition(bool force)
        {
            // Partition data is described only for partitioned logs; Partitioned comes from the
            // general describe, so DescribeGeneral must run first.
            if (!partitioned)
                return;

            ServiceManager.Wait.Start();
            try
            {
                PartitionClause.Describe(force);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        #region Partial Copy Method
        private void PartialCopyGeneral(OracleMaterializedViewLog tomv)
        {
            // Every flag and the filled state are copied, so the target reports itself described
            // as far as this object is.
            tomv.objectId = objectId;
            tomv.status = status;
            tomv.created = created;
            tomv.modified = modified;
            tomv.partitioned = partitioned;

            tomv.withPrimaryKey = withPrimaryKey;
            tomv.withRowId = withRowId;
            tomv.withObjectId = withObjectId;
            tomv.withSequence = withSequence;
            tomv.filterColumns = filterColumns;
            tomv.includeNewValues = includeNewValues;
            tomv.master = master;

            tomv.isQueryTextFilled = isQueryTextFilled;
            // Each column is cloned so that the two objects never share column instances.
            tomv.columns.Clear();

            for (int i = 0; i < columns.Count; i++)
                tomv.columns.Add(((ICloneable)columns[i]).Clone());
        }

        private void PartialCopyPartition(OracleMaterializedViewLog tomv)
        {
            // A partitioned source creates the target's clause if needed; for a non-partitioned
            // source, an existing target clause is cleared and no new one is made.
            if (partitioned)
                PartitionClause.CopyTo(tomv.PartitionClause, tomv);
            else if (tomv.partitionClause != null)
                tomv.PartitionClause.Clear();
        }

        private void PartialCopyStorage(OracleMaterializedViewLog tomv)
        {
            storage.CopyTo(tomv.StorageOptions);
        }
        #endregion

        private void Refresh()
        {
            isQueryTextFilled = false;

            columns.Clear();
            
            if (partitionClause != null)
                PartitionClause.Filled = false;
        }

        #region Create Text
        private string BuildPkText(ref bool alreadyAdded)
        {
            // The column list is emitted only once per statement, after whichever WITH option
            // comes first.
            if (alreadyAdded)
                return string.Empty;

            string ret = string.Empty;

            foreach (LogColumn col in columns)
            {
                // Primary key columns are left out when the log is WITH PRIMARY KEY, because they
                // are already logged. For columns A(pk), B and C, this gives " (B, C)".
                if (col.WithPrimaryKey && withPrimaryKey)
                    continue;

                if (ret != string.Empty)
                    ret += ", ";

                ret += OracleNameConverter.Instance.Validate(col.Name,
                    ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty);
            }

            if (ret != string.Empty)
                ret = " (" + ret + ")";

            // Set even when the list is empty, so later options never try again.
            alreadyAdded = true;

            return ret;
        }
        #endregion

        #region Override Create Alter Script

        /// <summary>
        /// Gets the create script of materialized view log
        /// </summary>
        /// <param name="options"><see cref="IOptionGroup"/> object instance contains options for script generation,
        /// it can be null if there's no specific options</param>
        /// <returns>Create script of the materialized view log object</returns>
        public override string GetDdlText(IOptionGroup options)
        {
            StringBuilder strText = new StringBuilder();

            bool useSchemaNamePrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");

            // CREATE
            //       [ { WITH PRIMARY KEY [ , ROWID ] | WITH ROWID } ]
            //       [ ( column [, column] ...  ) ] 
            //       [ OID INDEX index ]
            //       [ { INCLUDING      | EXCLUDING        } NEW VALUES ]
            //       [ cluster_index_clause | { table_props | index_org_table_props } ]
            //       [ partitioning clause | view_partitioning_clause ).
            //
            // Partitioning clause
            //
            // PCTTHRESHOLD percent 
            // [INCLUDING column_name] 
            // [OVERFLOW TABLESPACE tablespace] 
            // [table_storage_clause]
            //
            // table_storage_clause
            // [ STORAGE storage_clause ]
            // { NOCOMPRESS | COMPRESS integer }
            // [ TABLESPACE { tablespace } ]
            // [ NOLOGGING | LOGGING ]
            // [ physical_attributes_clause ] 

            string masterName;
            if (useSchemaNamePrefix)
                masterName = FullMasterName;
            else
                masterName = OracleNameConverter.Instance.Validate(Master,
                    ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty);

            strText.Append("CREATE MATERIALIZED VIEW LOG ON " + masterName + Environment.NewLine);

            // The partition and storage texts go between the ON clause and the WITH clause.
            strText.Append(PartitionClause.GetDdlText(options));
            strText.Append(storage.GetDdlText(options));

            // "WITH " is always written; if no option is set, nothing follows it.
            strText.Append(Environment.NewLine + "WITH ");
           
            StringBuilder withClause = new StringBuilder();
            bool alreadyAdded = false;

            if (withPrimaryKey)
                withClause.Append("PRIMARY KEY" + BuildPkText(ref alreadyAdded));

            if (withRowId)
                withClause.Append(((withClause.Length > 0) ? ", " : string.Empty) + "ROWID" + BuildPkText(ref alreadyAdded));

            if (withObjectId)
                withClause.Append(((withClause.Length > 0) ? ", " : string.Empty) + "OBJECT ID" + BuildPkText(ref alreadyAdded));

            if (withSequence)
                withClause.Append(((withClause.Length > 0) ? ", " : string.Empty) + "SEQUENCE" + BuildPkText(ref alreadyAdded));

            strText.Append(withClause.ToString());
            strText.Append(Environment.NewLine + (includeNewValues ? "INCLUDING" : "EXCLUDING") + " NEW VALUES");

            return strText.Append(";").ToString();
        }

        private string GetNewAttributeText(string newAttr, ref bool alreadyAdded)
        {
            // Returns the attribute text only on the first call; later calls return empty, so the
            // filter list follows only the first new option.
            if (alreadyAdded)
                return string.Empty;

            alreadyAdded = true;
            return newAttr;
        }

        /// <summary>
        /// Gets the alter script of the materialized view log
        /// </summary>
        /// <param name="originalObject"><see cref="IDbObject"/> instance for the comparison</param>
        /// <param name="options"><see cref="IOptionGroup"/> object instance contains options for script generation,
        /// it can be null if there's no specific options</param>
        /// <returns>Alter script of the materialized view log</returns>
        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            // ALTER
            //     [ [ storage_clause ]
            //       [ table_partitioning_clauses | view_partitioning_clauses ... ]
            //       [ cluster_index_clause | { table_props | index_org_table_props } ]
            //
            // ADD 
            //     [ { WITH PRIMARY KEY [ , ROWID ] | WITH ROWID |  WITH OBJECT ID | WITH SEQUENCE } ]
            //     [ ( column [, column] ...  ) ] 
            //     [ { INCLUDING | EXCLUDING } NEW VALUES ] 
            //     [ PURGE { IMMEDIATE [ SYNCHRONOUS | ASYNCHRONOUS ] | 
            //               BEGIN SNAPSHOT ID [ MASTER SNAPSHOT ] TO snapshot_id | 
            //               END SNAPSHOT ID TO snapshot_id } ]

            StringBuilder strText = new StringBuilder();
            OracleMaterializedViewLog otherLog = originalObject as OracleMaterializedViewLog;

            // Only options switched on compared with the original give ADD text; options switched
            // off produce nothing.
            bool withNewPK = this.WithPrimaryKey && !otherLog.WithPrimaryKey;
            strText.Append(StorageOptions.GetAlterText(otherLog.StorageOptions));

            string filterText = string.Empty;
            // New filter columns are searched for only when the counts differ, so replacing one
            // column with another of equal count is not detected.
            if (columns.Count != otherLog.columns.Count)
            {
                ArrayList newColumns = new ArrayList();
                foreach (LogColumn col in columns)
                {
                    bool bFoundIt = false;
                    foreach (LogColumn innerCol in otherLog.Columns)
                    {
                        if (OracleNameConverter.Instance.IsEqual(col.Name, innerCol.Name))
                        {
                            bFoundIt = true;
                            break;
                        }
                    }

                    if (!bFoundIt)
                    {
                        // When primary key is newly added, primary key columns are not listed as
                        // filter columns, since the primary key option already logs them.
                        if (!withNewPK || !col.WithPrimaryKey)
                            newColumns.Add(col);
                    }
                }

                if (newColumns.Count > 0)
                {
                    foreach (object col in newColumns)
                    {
                        if (filterText != string.Empty)
                            filterText += ", ";

                        // The column's ToString result is taken as its name here.
                        filterText += OracleNameConverter.Instance.Validate(col.ToString(),
                            ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty);
                    }

                    filterText = "(" + filterText + ")";
                }
            }

            // now we starting validate names
            string masterName = OracleNameConverter.Instance.Validate(Master,
                ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty);
            // A null options object means the owner prefix is used, the same as in the create and
            // drop scripts.
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
                masterName = OracleNameConverter.Instance.Validate(Owner,
                    ValidateOptions.OnlyCase | ValidateOptions.ExceptionIfEmpty) + "." + masterName;

            bool alreadyAdded = false;

            string pkText = null;
            if (withNewPK)
                pkText = "PRIMARY KEY" + GetNewAttributeText(filterText, ref alreadyAdded);

            string rowIdText = null;
            if (withRowId && !otherLog.WithRowId)
                rowIdText = "ROWID" + GetNewAttributeText(filterText, ref alreadyAdded);

            string objectIdText = null;
            if (withObjectId && !otherLog.WithObjectId)
                objectIdText = "OBJECT ID" + GetNewAttributeText(filterText, ref alreadyAdded);

            string sequenceText = null;
            if (withSequence && !otherLog.WithSequence)
                sequenceText = "SEQUENCE" + GetNewAttributeText(filterText, ref alreadyAdded);

            // With new columns but no new option, a separate ADD statement carries only the column
            // list.
            if (!alreadyAdded && filterText != string.Empty)
            {
                AddModifyText(filterText, strText,
                    masterName, otherLog.IncludeNewValues);
            }
            else
            {
                string[] texts = new string[] { pkText, rowIdText, objectIdText, sequenceText };
                AddModifyText(texts, strText,
                    masterName, otherLog.IncludeNewValues);
            }

            if (partitioned)
            {
                string partitionTextClause = PartitionClause.GetAlterText(otherLog.PartitionClause);
                // The statements are separated by a semicolon; AddModifyText already ends its
                // statements with one, so a double semicolon can result.
                if (strText.Length > 0)
                    strText.Append(";" + Environment.NewLine + Environment.NewLine);

                strText.Append(partitionTextClause);
            }

            return strText.ToString();
        }

        private void AddModifyText(string attrText, StringBuilder strText,
            string masterName, bool otherIncludeValue)
        {
            // The NEW VALUES clause is added only when the value differs from the original's.
            string exportNewText = (includeNewValues == otherIncludeValue) ? string.Empty
                : ((includeNewValues) ? " INCLUDING" : " EXCLUDING") + " NEW VALUES";

            strText.Append("ALTER MATERIALIZED VIEW LOG ON " +
                masterName + " ADD " + attrText + exportNewText + ";");
        }

        private void AddModifyText(string[] texts, StringBuilder strText,
            string tableName, bool otherIncludeValue)
        {
            // Only the first statement emitted gets the NEW VALUES change; later ones pass the
            // current value, so they add no clause. For example, PRIMARY KEY and ROWID both new
            // with INCLUDING turned on gives INCLUDING only on the PRIMARY KEY statement.
            bool isFirst = (includeNewValues != otherIncludeValue);
            foreach (string text in texts)
            {
                // Options that are not new are null and are skipped, so each ADD statement holds
                // only one option.
                if (MiscUtils.IsEmpty(text))
                    continue;

                // Statements are appended with no line break between them.
                AddModifyText(text, strText, tableName, isFirst ? otherIncludeValue : includeNewValues);
                isFirst = false; // so it only applied to the first column
            }

            // With no option statement emitted, the NEW VALUES change gets a statement of its own.
            if (isFirst)
                strText.Append("ALTER MATERIALIZED VIEW LOG ON " + tableName +
                    ((includeNewValues) ? " INCLUDING" : " EXCLUDING") + " NEW VALUES;");
        }

        #endregion

        #region Describe Column Implementation
        private void BuildColumns()
        {
            string queryText = GetObjectsQuery("Column", SchemaType,
                    new object[] { this });

            // The query text is passed as the group name argument with null schema type and
            // criteria.
            IDataReader reader = GetSchemaInfo(queryText, null, null);

            // The last argument is false, so the reader is not treated as complex when the column
            // objects are built.
            InternalCreateSchemaObjects("Column", reader, columns, null, false);
        }

        private string GetSchemaColumnColumnQuery(SchemaType schemaType, object[] criteria)
        {
            string tableName;
            string condition = AnalyzeCriteria(criteria, out tableName, OracleNameConverter.Instance);

            // The prefix is removed to get the plain table name, for example "MLOG$_EMP" becomes
            // "EMP"; both forms and the prefix are passed to the query format.
            string actualLogName = tableName.Replace("MLOG$_", "");

            // This tests the instance's SchemaType, not the schemaType argument; the Custom query
            // takes the owner as an extra first format argument.
            if (SchemaType == JallaRel.DbTools.SchemaType.CurrentUser)
            {
                return string.Format(OracleMetaDataSql.GetAllColumnNamesUser,
                    condition, actualLogName, tableName, "MLOG$_");
            }
            else
            {
                return string.Format(OracleMetaDataSql.GetAllColumnNamesCustom,
                    OracleNameConverter.Instance.DoubleStringQuote(Owner),
                    condition, actualLogName, tableName, "MLOG$_");
            }
        }

        private void BuildSchemaColumnGroup(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            int tableNameColIndex = reader.GetOrdinal("table_name");

            // The reader must already be positioned on a row when this is entered, so the loop
            // body runs before the first Read; rows stop counting once the table_name column
            // differs from this log's name.
            do
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();

                // Only rows whose table name matches this log's name exactly are taken; the first
                // row of another table ends the group, so rows for one log must arrive together.
                if (reader.GetString(tableNameColIndex) != this.Name)
                    break;

                string name = reader.GetString(1);
                // Internal bookkeeping columns of the log table are skipped, so only the master
                // table columns recorded in the log become LogColumn entries.
                switch (name)
                {
                    case "CHANGE_VECTOR$$": 
                    case "DMLTYPE$$": 
                    case "OLD_NEW$$": 
                    case "SNAPTIME$$": 
                    case "M_ROW$$": 
                    case "SEQUENCE$$": 
                    case "SYS_NC_OID$":
                        break;
                    
                    default:
                        // The third reader column set to "YES" marks the column as part of the
                        // primary key.
                        list.Add(new LogColumn(name,
                            reader.GetString(2) == "YES"));
                        break;
                }
            }
            while (reader.Read());
        }
        #endregion
    }
}
