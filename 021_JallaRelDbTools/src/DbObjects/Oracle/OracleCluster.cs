/*
 * Models an Oracle cluster as a specialised table object, reusing the inherited describe, copy and
 * DDL pipeline and overriding the cluster-specific steps. A metadata row fills the attributes
 * through InitializeFromReader, and a cluster with positive hashKeys is treated as a hash cluster
 * everywhere else. DescribePartial fetches a user-defined hash expression only when needed. The
 * partialDescribed flag guards it: ResetDescribe clears the flag, and CopyTo and PartialCopyTo
 * carry it over. DDL output is CREATE CLUSTER with SIZE, HASHKEYS/HASH IS or INDEX clauses, and
 * drops use DROP CLUSTER ... INCLUDING TABLES.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    public class OracleCluster : OracleTable
	{
		/// <summary>
		/// Zero means an index cluster; any positive value makes IsHash true, which switches DDL,
		/// index output and DescribePartial to hash behaviour.
		/// </summary>
		private long hashKeys = 0;
		/// <summary>
		/// Hash function text; empty for index clusters and for DEFAULT/DEFAULT2. A value of "HASH
		/// EXPRESSION" (any case) tells DescribePartial to replace it with the text from the
		/// hash-expressions view.
		/// </summary>
		private string expression;
		/// <summary>
		/// Value of the KEY_SIZE column; 0 means no SIZE clause is written in create or alter DDL.
		/// </summary>
		private long size =0;
		private bool singleTable = false;
		private string clusterType;
		/// <summary>
		/// Set once DescribePartial has resolved the expression or found nothing to fetch, so later
		/// calls skip the query unless forced; cleared by ResetDescribe.
		/// </summary>
		private bool partialDescribed = false;

        public OracleCluster(string UriName, string owner, IDataConnectionSupport connectionSupport ): base(UriName, owner, connectionSupport)
		{
			ObjectType = "Cluster"; 
			// Starts empty rather than null so the ToUpper call in DescribePartial and the IsEmpty
			// check in GetAdvancedOptions are safe before any row is loaded.
			expression = string.Empty;
			TypeForExistsCommand = "CLUSTER";
			commentsSupported = false;
		}

		/// <summary>
		/// Name and owner start empty and the row then supplies the cluster attributes.
		/// </summary>
		public OracleCluster(IDataReader reader, IDataConnectionSupport connectionSupport )
			: this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}

		#region Cluster Attributes

        [ReadOnly(true)]
        public string ClusterType
        {
            get { return clusterType; }
        }

        [ReadOnly(true)]
        public bool SingleTable
		{
			get { return singleTable;	}
			set { singleTable = value; }
		}
		
		[ReadOnly(true)]
        public Int64 HashKeys
		{
			get { return hashKeys; }

			set { hashKeys = value; }
		}

        [Browsable(false)]
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        [ReadOnly(true)]
		public Int64 Size
		{
			get { return size; }
			set { size = value; }
		}

        [Browsable(false)]
        public bool IsHash
        {
            // For example, HASHKEYS 1000 gives true and HASHKEYS 0 gives false, an index cluster.
            get { return hashKeys > 0; }
        }

        #endregion

        #region Static options not supported

        [Browsable(false)]
        public override bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// Any read or write of this inherited property throws DbToolsException, so shared table
        /// code must not touch it for a cluster.
        /// </summary>
        [Browsable(false)]
        public override string ClusterName
        {
            get
            {
                throw new DbToolsException();
            }
            set
            {
                throw new DbToolsException();
            }
        }

        /// <summary>
        /// Hidden from property browsing but still returns the inherited value.
        /// </summary>
        [Browsable(false)]
        public override string BackedUp
        {
            get
            {
                return base.BackedUp;
            }
        }

        [Browsable(false)]
        public override bool IndexOrganized
        {
            get
            {
                return base.IndexOrganized;
            }
        }

        [Browsable(false)]
        public override bool Partitioned
        {
            get
            {
                return base.Partitioned;
            }
        }

        /// <summary>
        /// Created on first access and cached in the inherited field, using the cluster-specific
        /// dependency type.
        /// </summary>
        [Browsable(false)]
        public override DbDependency DependencyObject
        {
            get
            {
                if (dependencyObject == null)
                {
                    dependencyObject = new OracleClusterDependency(Name, Owner, ObjectType, ConnectionSupport, null);
                }
                return dependencyObject;
            }
        }

        #endregion

        #region Overrides

        public override string GetPath(SchemaType schemaType)
        {
            string name;

            if (schemaType == SchemaType.CustomUser)
                name = JallaRel.DbTools.OracleNameConverter.Instance.Build(Owner, Name);
            else
                name = Name;

            return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.Clusters, name);
        }

        /// <summary>
        /// The target must be an OracleCluster or the cast throws InvalidCastException; every
        /// cluster field is copied after the base table state.
        /// </summary>
        public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			 
            OracleCluster cluster = (OracleCluster)o;
			cluster.hashKeys = hashKeys;
			cluster.expression = expression;
			cluster.partialDescribed = partialDescribed;
			cluster.size = size;
			cluster.singleTable	= singleTable;
			cluster.clusterType = clusterType;
		}

		public override object Clone()
		{
			OracleCluster cluster = new  OracleCluster(Name, Owner, ConnectionSupport);
			CopyTo(cluster);
			return cluster;
		}

		/// <summary>
		/// A cluster accepts one index only: once Indexes holds any entry, another request throws
		/// with the cluster name.
		/// </summary>
		public override DbIndex CreateIndex()
		{
			if (Indexes.Count > 0)
			{
				throw new DbToolsException(string.Format(ExceptionResource.DbNotAvailableClusterIndex, Name));
			}

			return base.CreateIndex();
		}

		/// <summary>
		/// Only a "ClusterOptions" request adds the hash expression and the indexes; the break
		/// keeps a repeated request from describing twice.
		/// </summary>
		protected override void DoPartialDescribe(bool force, params string[] data)
		{
			base.DoPartialDescribe(force, data);
			foreach (string item in data)
			{
				if (item == "ClusterOptions")
				{
					DescribePartial(force);
					DescribeIndexes(force);
					break;
				}
			}
		}

		/// <summary>
		/// For "ClusterOptions" only the expression, its describe flag and the indexes are copied;
		/// hash keys, size and the single-table flag are not.
		/// </summary>
		public override void PartialCopyTo(DbObject dbObject, params string[] data)
		{
			base.PartialCopyTo(dbObject, data);
			foreach (string item in data)
			{
				if (item == "ClusterOptions")
				{
					((OracleCluster)dbObject).expression = this.expression;
					((OracleCluster)dbObject).partialDescribed = this.partialDescribed;
					base.CopyToIndexes(dbObject as DbTable);
					break;
				}
			}
		}
		
		protected override void DescribeAdvancedOptions(bool force)
		{
			base.DescribeAdvancedOptions(force);
			DescribePartial(force);
		}

        /// <summary>
        /// When the source cluster had its hash expression resolved, this one re-fetches its own
        /// with force so both are described to the same depth.
        /// </summary>
        public override void DescribeAs(IDbObject dbObject)
        {
            base.DescribeAs(dbObject);

            OracleCluster table = (OracleCluster)dbObject;
            if (table.partialDescribed)
                DescribePartial(true);
        }

        public override void ResetDescribe()
        {
            base.ResetDescribe();
            partialDescribed = false;
        }

        #endregion

		#region Cluster describes

		/// <summary>
		/// Returns early for index clusters, and for an already-described cluster unless forced. An
		/// expression other than the placeholder counts as resolved without a query. Otherwise the
		/// view depends on access: user_ for the current user, dba_ when the connect mode is not
		/// Default, and all_ in every other case.
		/// </summary>
		private void DescribePartial(bool force)
		{
			if (!IsHash)
				return;

			if (partialDescribed && !force)
				return;

			if (expression.ToUpper() != "HASH EXPRESSION")
			{
				partialDescribed = true;
				return;
			}

            bool isDBA = (OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default;
			
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			// Balanced by the decrement in finally, along with the wait indicator, even when the
			// query throws.
			describing++;
			try
			{
				if (this.SchemaType == SchemaType.CurrentUser)
					reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format("SELECT hash_expression FROM user_cluster_hash_expressions WHERE cluster_name = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(this.Name)));
				else if (isDBA) 
					reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format("SELECT hash_expression FROM dba_cluster_hash_expressions WHERE owner = '{0}' AND cluster_name = '{1}'", OracleNameConverter.Instance.DoubleStringQuote(this.Owner), OracleNameConverter.Instance.DoubleStringQuote(this.Name)));
				else
					reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format("SELECT hash_expression FROM all_cluster_hash_expressions WHERE owner = '{0}' AND cluster_name = '{1}'", OracleNameConverter.Instance.DoubleStringQuote(this.Owner), OracleNameConverter.Instance.DoubleStringQuote(this.Name)));

				// Only the first row is used; with no row the placeholder stays, yet the cluster
				// is still marked described.
				if (reader.Read())
				{
					expression = reader.GetString(0);
				}

				partialDescribed = true;
			}
			finally
			{
				if (reader != null)
					reader.Close();
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		#endregion

		#region Get DDL

		protected override string GetCreateTableText(IOptionGroup options)
		{
            // With no options the schema prefix is used by default.
            bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			return string.Format("CREATE CLUSTER {0} ", useSchemaPrefix ? FullName : OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.AlwaysSafe));
		}
		
		private void GetSizeOption(StringBuilder ddl)
		{
			ddl.Append( GetSizeOption());
		}

		/// <summary>
		/// Works on a copy because StorageOptions.GetDimension rescales the number and sets its
		/// unit through ref, leaving the field unchanged.
		/// </summary>
		private string GetSizeOption()
		{
			if (size != 0)
			{
				Int64 newSize = this.size;
				string dimension	= string.Empty;
				StorageOptions.GetDimension(ref newSize, ref dimension);
				return Environment.NewLine + "SIZE " + newSize.ToString() + dimension;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Hash clusters write no index DDL; only index clusters delegate to the table's index
		/// output.
		/// </summary>
		protected override void GetIndexes(StringBuilder ddl, IOptionGroup options)
		{
			if (!this.IsHash)
				base.GetIndexes(ddl, options);
		}

		/// <summary>
		/// Clause order is SIZE, then SINGLE TABLE, HASHKEYS and HASH IS for hash clusters or INDEX
		/// otherwise, then the inherited options. For example, size 0, hashKeys 100, no single
		/// table and an empty expression add just a newline and "HASHKEYS 100" before the base
		/// options.
		/// </summary>
		protected override void GetAdvancedOptions(StringBuilder ddl)
		{
			GetSizeOption(ddl);
			
			if (this.IsHash)
			{
				if (singleTable) 
					ddl.Append(Environment.NewLine + "SINGLE TABLE");

				ddl.Append(Environment.NewLine + "HASHKEYS " + hashKeys.ToString());
				if (!MiscUtils.IsEmpty(expression))
					ddl.Append(Environment.NewLine + "HASH IS " + expression);
			}
			else
				ddl.Append(Environment.NewLine + "INDEX");

			base.GetAdvancedOptions(ddl);
		}

		protected override string GetAdvancedAlterOptions(OracleTable originalTable)
		{
			string sizeClause = string.Empty;
			// SIZE is emitted only when this size is nonzero and differs from the original's; the
			// original must be an OracleCluster or the cast throws.
			if (this.size != 0 && this.size != ((OracleCluster)originalTable).size)
				sizeClause = GetSizeOption();

			return sizeClause + base.GetAdvancedAlterOptions(originalTable);
		}


		#endregion
		
		#region InitializeFromReader
        public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader );
			// Read before anything else because IsHash, used just below, depends on it.
			hashKeys = reader.GetInt64(reader.GetOrdinal("HASHKEYS"));
			int ordinal;
			if ( this.IsHash )
			{
                expression = reader.GetString(reader.GetOrdinal("FUNCTION"));
				// Default hash functions are stored as empty so no HASH IS clause is generated for
				// them.
				if (expression == "DEFAULT2" || expression == "DEFAULT")
					expression = string.Empty;

				// The SINGLE_TABLE column may be absent; a negative ordinal leaves singleTable
				// false.
				ordinal = OracleColumn.GetIndex(reader, "SINGLE_TABLE");
                singleTable = ordinal >= 0 && reader.GetString(ordinal).Trim() == "Y";
            }
			else
			{
				expression = string.Empty;
				singleTable = false;
			}

            string keySize = reader.GetString(reader.GetOrdinal("KEY_SIZE"));
			// An empty KEY_SIZE leaves the size untouched; a non-numeric string makes
			// Convert.ToInt64 throw FormatException.
			if ((keySize != null) && (keySize != string.Empty))
				size = Convert.ToInt64(keySize);
			
			clusterType = reader.GetString(reader.GetOrdinal("CLUSTER_TYPE"));
		}

        #endregion

        #region GetDropText

        public override string GetDropText(IOptionGroup options)
        {
            bool cascadeConstraints = options == null || (bool)options.GetValue("IncludeCascadeConstraints");
            bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
            string fullName;
            if (useSchemaPrefix)
                fullName = FullName;
            else
                fullName = OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.AlwaysSafe);

            // Both the cascade clause and the schema prefix default to on when no options are
            // given.
            return "DROP CLUSTER " + fullName + " INCLUDING TABLES" + (cascadeConstraints ? " CASCADE CONSTRAINTS" : string.Empty) + ";";
        }

        #endregion

        #region GetTable Object script patterns

         protected override string GetCurrentObjectByNameSqlText()
        {
            // Every schema type but the current user's looks the cluster up by its owner and name.
            string query = OracleMetaDataSql.GetClusters(ConnectionSupport,
                SchemaType == SchemaType.CurrentUser ? SchemaType.CurrentUser : SchemaType.CustomUser);
            // The quoted, escaped name is the last format argument in both branches; the owner
            // comes first only for non-current users.
            string qualifiedName = "'" + OracleNameConverter.Instance.DoubleStringQuote(Name) + "'";
            if (SchemaType != SchemaType.CurrentUser)
                return string.Format(query, OracleNameConverter.Instance.DoubleStringQuote(Owner), "Y", qualifiedName);
            else
                return string.Format(query, "Y", qualifiedName);
        }

        /// <summary>
        /// The state check reuses the by-name lookup query.
        /// </summary>
        protected override string GetObjectStateQuery()
        {
            return GetCurrentObjectByNameSqlText();
        }

        #endregion

        #region GetColumns script patterns


        protected override string GetColumnsSql(SchemaType schemaType, params Object [] criteria)
        {
            string queryRestrictions = "";
            // AnalyzeCriteria returns the custom restrictions and also yields the query
            // restrictions through its out parameter; both go into the chosen column-query
            // template.
            string customRestrictions = DbObject.AnalyzeCriteria(criteria, out queryRestrictions, JallaRel.DbTools.OracleNameConverter.Instance);

            bool isDBA = (OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default;
            if (schemaType == SchemaType.CurrentUser)
            {
                return string.Format(OracleMetaDataSql.ClusterColumnsUser, customRestrictions, queryRestrictions);
            }
            else
            {
                return string.Format(isDBA ? OracleMetaDataSql.ClusterColumnsCustomDba : OracleMetaDataSql.ClusterColumnsCustom, OracleNameConverter.Instance.DoubleStringQuote(Owner), customRestrictions, queryRestrictions);
            }
        }

        #endregion

        #region CreateChildren

        /// <summary>
        /// The command, force, schema and async arguments are not used; the children are always
        /// columns, indexes and dependents.
        /// </summary>
        public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
            IAsyncOperation asyncOperation)
        {
            list.Add(Columns);
            list.Add(Indexes);
            list.Add(DependencyObject.Dependents);
        }

        protected override void CreateIndexes(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            // When the connection's database equals the owner, indexes are loaded as the current
            // user's.
            if (schemaType != SchemaType.CurrentUser)
            {
                if (ConnectionSupport.Database == Owner)
                    schemaType = SchemaType.CurrentUser;
            }
            base.CreateIndexes(list, command, schemaType, asyncOperation);
        }

        #endregion
    }
}
