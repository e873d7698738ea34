/*
 * Models an Oracle index for reading its definition from the data dictionary and generating
 * CREATE, ALTER and DROP scripts. InitializeFromReader fills bitmap, reverse, uniqueness, status
 * and partitioning flags from a dictionary row, and InternalCreateColumns then collects the
 * indexed columns from following rows. GetDdlText, GetAlterText and GetDropText turn that state
 * into SQL, with storage text coming from OracleStorageOptions. Partition details live in a lazily
 * created OraclePartitionClause, and every partition-related schema group is routed to it. CopyTo
 * and Equals keep clones and comparisons in step with the Oracle-specific flags.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Text;

using JallaRel.Oracle;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.Data.Oracle;

using DataColumn = System.Data.DataColumn;
using PM = JallaRel.DbTools.Oracle.OracleMetaDataSql;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleIndex : DbIndex, IOraclePartitionedObject
	{
		public OracleIndex(string name, OracleTable table)
			: base(name, table)
		{
			m_storageOptions = new OracleStorageOptions(this, true);
		}

		public OracleIndex(IDataReader reader, OracleTable table)
			: this(String.Empty, table)
		{
			InitializeFromReader(reader);
		}

		#region Properties

		[Browsable(false)]
		public override string FullName
		{
			// Both the owner schema and the index name pass through the name converter, so the
			// result has the form OWNER.NAME.
			get {
				return OracleNameConverter.Instance.Validate(OwnerObject.Owner, ValidateOptions.NormalizeInvalidChars) +
					"." + OracleNameConverter.Instance.Validate(Name, ValidateOptions.NormalizeInvalidChars);
			}
		}

		private string m_status = "VALID";
		private OracleStorageOptions	m_storageOptions;

		bool m_bitmap;
		bool m_unsorted;
		bool m_reverse;
		bool m_partitioned;
		bool m_local;
		bool m_hasVirtualColumns = false;

		OraclePartitionClause m_partitionClause;

		public bool IsBitmap
		{
			get { return m_bitmap; }
			set { m_bitmap = value; }
		}

		public bool Reverse
		{
			get { return m_reverse; }
			set { m_reverse = value; }
		}

		[Browsable(false)]
		public OracleStorageOptions StorageOptions
		{
			get { return m_storageOptions; }
		}

		[Browsable(false)]
		public long ObjectId
		{
			get { return -1; }
		}

		[ReadOnly(true)]
		public string Status
		{
			get { return m_status; }
			set { m_status = value; }
		}

		[Browsable(true)]
		public override bool Unique
		{
			get { return base.Unique; }
		}

		[Browsable(false)]
		public bool Unsorted
		{
			get { return m_unsorted; }
			set { m_unsorted = value; }
		}

		[Browsable(false)]
		public bool Local
		{
			get { return m_local; }
			set { m_local = value; }
		}

		[Browsable(false)]
		public OraclePartitionClause PartitionClause
		{
			get
			{
				// Created on first access only, so indexes that never touch partitioning do not
				// carry a clause object.
				if (m_partitionClause == null)
					m_partitionClause = new OraclePartitionClause(this);
				return m_partitionClause;
			}
		}

		[Browsable(false)]
		IList IOraclePartitionedObject.Columns
		{
			get
			{
				// Returns null when the owner is not an OracleTable, for example a cluster.
				OracleTable owner = OwnerObject as OracleTable;
				return owner == null ? null : owner.Columns;
			}
		}

		[ReadOnly(true)]
		public bool Partitioned
		{
			get { return m_partitioned; }
			set { m_partitioned = value; }
		}

		[Browsable(false)]
		public DateTime Created
		{
			get { return DateTime.MinValue; }
			set { }
		}

		[Browsable(false)]
		public DateTime Modified
		{
			get { return DateTime.MinValue; }
			set { }
		}

        public override bool IsNotCreated
        {
            get
            {
                return base.IsNotCreated;
            }
            set
            {
                // The clause is updated only if it already exists, so changing this flag never
                // forces the lazy clause into being.
                if (IsNotCreated != value)
                {
                    base.IsNotCreated = value;
                    if (m_partitionClause != null)
                        PartitionClause.IsNotCreated = value;
                }
            }
        }

		
		#endregion

		public static bool CanContainTableColumn(DbColumn/*!*/ column)
		{
            // Excludes LOB types, TIMESTAMP WITH TIME ZONE and any type with a DataTypeOwner,
            // which is a user-defined type. The cast assumes the column is an OracleColumn.
            return !column.DataType.IsBlob &&
                (string)column.DataType != "TIMESTAMP WITH TIME ZONE" && 
                MiscUtils.IsEmpty(((OracleColumn)column).DataTypeOwner);
		}

		public override bool CanContainColumn(DbColumn/*!*/ column)
		{
			return CanContainTableColumn(column);
		}

		public override object Clone()
		{
			// The copy starts with the same name and owner table; CopyTo then brings over the
			// remaining state.
			OracleIndex index = new OracleIndex(Name, (OracleTable)OwnerObject);
			CopyTo(index);
			return index;
		}

		public override void CopyTo(DbObject o, DbTable destTable)
		{
			base.CopyTo(o, destTable);
			OracleIndex target = (OracleIndex)o;

			m_storageOptions.CopyTo(target.StorageOptions);
			target.Status = Status;
			target.IsBitmap = IsBitmap;
			target.Reverse = Reverse;
			target.Unsorted = Unsorted;
			// Assigns the field directly, since Partitioned has a setter but the field is what
			// GetDdlText and GetAlterText read.
			target.m_partitioned = Partitioned;
			target.Local = Local;
			if (m_partitioned)
				PartitionClause.CopyTo(target.PartitionClause, target);
			else
			{
				// A non-partitioned source clears any clause the target already holds, so old
				// partition details do not survive the copy.
				if (target.m_partitionClause != null)
					target.PartitionClause.Clear();
			}
			return;
		}

		public override bool Equals(object obj)
		{
			// Beyond the base comparison, only Status, bitmap, reverse and unsorted take part;
			// storage and partition settings do not affect equality.
			bool result = base.Equals(obj);
			if (result)
			{
				OracleIndex other = obj as OracleIndex;
				result = other.Status == Status &&
					other.IsBitmap == IsBitmap &&
					other.Reverse == Reverse &&
					other.Unsorted == Unsorted;
			}
			return result;
		}

		public override int GetHashCode()
		{
			// Uses only the base hash, which stays consistent because equal indexes must first be
			// equal under the base comparison.
			return base.GetHashCode();
		}

        public override void Delete()
        {
            // The DROP is sent only for an index that exists in the database; null options make
            // GetDropText use the schema-qualified name.
            if (!IsNotCreated)
            {
                OwnerObject.ConnectionSupport.ExecuteNonQuery(GetDropText(null));
                IsNotCreated = true;
            }
            base.Delete();
        }

        public override String/*!*/ GetDropText(IOptionGroup options)
		{
			// With null options or UseSchemaNamePrefix set, the name is schema-qualified, e.g.
			// DROP INDEX S.I; otherwise only the index name is used.
			string objectName = options == null || (bool)options.GetValue("UseSchemaNamePrefix") ? FullName :
				OracleNameConverter.Instance.Validate(Name, ValidateOptions.NormalizeInvalidChars);
			return "DROP INDEX " + objectName + ";";
		}

		#region IDbObject methods
		public override string[]/*!*/ GetSchemaInfoGroups()
		{
			return s_groups;
		}

		/// <summary>
		/// Retrieves information about partitioning of indexed partitioned tables
		/// </summary>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{
				case SchemaGroupNames.PartitionInfo :
				case SchemaGroupNames.PartitionColumn :
				case SchemaGroupNames.SubPartitionColumn :
				case SchemaGroupNames.Partition :
					// When criteria hold indexes, partition info is requested only if at least one
					// of them is partitioned. For example, with [a (not partitioned), b
					// (partitioned)] the loop stops at b and the query goes ahead; if none is
					// partitioned, null is returned and no query runs.
					if (groupName == SchemaGroupNames.PartitionInfo && criteria != null && criteria.Length > 0 && criteria[0] is OracleIndex)
					{
						bool partitioned = false;
						for (int i = 0; i < criteria.Length; i++)
						{
							OracleIndex index = (OracleIndex)criteria[i];
							partitioned = index.Partitioned;
							if (partitioned)
								break;
						}
						if(!partitioned)
							return null;
					}

					// Every partition group goes to the partition clause, which is created here if
					// needed.
					return PartitionClause.GetSchemaInfo(groupName, schemaType, criteria);

				default:
					return base.GetSchemaInfo(groupName, schemaType, criteria);
			}
		}

		public override void CreateSchemaObjects(IDataReader/*!*/ reader, string/*!*/ groupName, IList/*!*/ list)
		{
			switch (groupName)
			{
				case SchemaGroupNames.PartitionInfo :
				case SchemaGroupNames.PartitionColumn :
				case SchemaGroupNames.SubPartitionColumn :
				case SchemaGroupNames.Partition :
					PartitionClause.CreateSchemaObjects(reader, groupName, list);
					break;
				default:
					base.CreateSchemaObjects(reader, groupName, list);
					break;
			}
		}
		#endregion

		#region Public methods

		protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
		{
			string ownerCriteria;
			// AnalyzeCriteria yields both a name filter and an owner filter, and both go into the
			// query template.
			string criteriaString = AnalyzeCriteria(criteria, out ownerCriteria, OracleNameConverter.Instance);

			if (schemaType == SchemaType.CurrentUser)
				return string.Format(PM.GetIndexColumnsCurrentUser,
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
					criteriaString, ownerCriteria);
			else
				return string.Format(PM.GetIndexColumnsCustomUser,
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
					criteriaString, ownerCriteria);
		}

		/// <summary>
		/// Creates the columns that make up the index.
		/// </summary>
		protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbColumn column = null;

            int ordIndexName = reader.GetOrdinal("index_name");
            // A do-while is used because the reader must already be positioned on this index's
            // first row. Rows are grouped by index name, so the loop ends at the first row
            // belonging to another index or at the end of data.
            do 
            {
                if (asyncOperation != null && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();

                if (reader.GetString(ordIndexName) != Name)
                    break;

                // The column name is read by position, so the query must return it as the second
                // field.
                string columnName = reader.IsDBNull(1) ? null : reader.GetString(1);

                if (columnName != null)
                    column = GetColumnByName(columnName);
                
                if (column == null)
                {
                    // For an object table that is not an XML table, a row with no column name
                    // stands for the object identifier column SYS_NC_OID$.
                    if (OwnerObject is OracleObjectTable && !(OwnerObject is OracleXmlTable) && columnName == null)
                        columnName = "SYS_NC_OID$";
                    if (columnName != null)
                    {
                        column = new OracleColumn(columnName, OwnerObject);
                        ((OracleColumn)column).IsVirtual = true;
                        // An index that refers to a column not found on the table is marked, and
                        // GetDdlText then produces no script for it.
                        m_hasVirtualColumns = true;
                    }
                }

                if (column != null)
                {
                    list.Add(column);
                }

			} while (reader.Read());

			// For a cluster index, every cluster column must have been found; a different count is
			// treated as a read failure.
			if (OwnerObject is OracleCluster && list.Count != ((OracleCluster)OwnerObject).Columns.Count)
				throw new DbToolsException(Res.GetString(Res.ColumnsCouldNotBeRead));
		}

		protected override string GetSqlTextByName()
		{
			// Outside the default connect mode, the choice is between user and DBA dictionary
			// queries. In the default mode the user query also serves when the connected database
			// name equals the owner; otherwise the ALL-views query is used.
			if ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default)
			{
				return SchemaType == SchemaType.CurrentUser
					? string.Format(PM.TableIndexByNameUser,
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
						OracleNameConverter.Instance.DoubleStringQuote(Name))
					: string.Format(PM.TableIndexByNameDba,
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
						OracleNameConverter.Instance.DoubleStringQuote(Name));
			}
			else
			{
				return SchemaType == SchemaType.CurrentUser || ConnectionSupport.Database == Owner
					? string.Format(PM.TableIndexByNameUser,
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
						OracleNameConverter.Instance.DoubleStringQuote(Name))
					: string.Format(PM.TableIndexByNameAll,
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
						OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
						OracleNameConverter.Instance.DoubleStringQuote(Name));
			}
		}

		public override String GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			// With no original to compare against, the full CREATE script is returned instead.
			if (originalObject == null)
				return GetDdlText(options);

			OracleIndex original = (OracleIndex)originalObject;

			StringBuilder buffer = new StringBuilder(1024);
			buffer.Append("ALTER INDEX ");
			// The original's name is used because any rename is applied within this same
			// statement.
			buffer.Append(original.FullName);

			int changeCount = 0;

			if (this.Name != original.Name)
			{
				buffer.Append("\r\n  RENAME TO ");
				buffer.Append(OracleNameConverter.Instance.Validate(Name, ValidateOptions.NormalizeInvalidChars));
				changeCount++;
			}

			if (Reverse != original.Reverse)
			{
				buffer.Append("\r\n  REBUILD ");
				if (Reverse)
					buffer.Append("REVERSE");
				else
					buffer.Append("NOREVERSE");
				changeCount++;
			}


			// An empty string from the storage options means the storage settings are unchanged.
			string storageClause = m_storageOptions.GetAlterText(original.StorageOptions);
			if (storageClause != "")
			{
				buffer.Append(storageClause);
				changeCount++;
			}

			if (changeCount > 0)
				buffer.Append(";");

			if (m_partitioned)
			{
				string alterIndex = PartitionClause.GetAlterText(original.PartitionClause, options);
				if (!Utils.MiscUtils.IsEmpty(alterIndex))
				{
					// When only the partition clause changed, the ALTER INDEX header built above
					// is dropped and leading line breaks are trimmed, so the result is the
					// partition text alone.
					if (changeCount == 0)
					{
						buffer.Length = 0;
						alterIndex = alterIndex.TrimStart('\r', '\n');
					}
					buffer.Append(alterIndex);
					changeCount++;
				}
			}

			if (changeCount > 0)
				return buffer.ToString();
			else
				return String.Empty;
		}

		public override String/*!*/ GetDdlText(IOptionGroup options)
		{
            // No script is produced for an index without columns or with virtual columns, since
            // such an index cannot be recreated from a column list.
            if (Columns.Count < 1 || m_hasVirtualColumns)
				return String.Empty;

			bool isClusterIndex = OwnerObject is OracleCluster;
			StringBuilder buffer = new StringBuilder(256);
			buffer.Append("CREATE");
			// UNIQUE and BITMAP are exclusive, and UNIQUE takes precedence; a cluster index never
			// gets UNIQUE but can still get BITMAP.
			if (Unique && !isClusterIndex)
				buffer.Append(" UNIQUE");
			else if (IsBitmap)
				buffer.Append(" BITMAP");

			string clusterToken = isClusterIndex ? "CLUSTER " : String.Empty;

			bool useSchemaNamePrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");

			string thisName, ownerName;
			if (useSchemaNamePrefix)
			{
				thisName = FullName;
				ownerName = OwnerObject.FullName;
			}
			else
			{
				thisName = OracleNameConverter.Instance.Validate(Name, ValidateOptions.NormalizeInvalidChars);
				ownerName = OracleNameConverter.Instance.Validate(OwnerObject.Name, ValidateOptions.NormalizeInvalidChars);
			}

			// Gives, for example, " INDEX S.I ON S.T " for a table or " INDEX S.I ON CLUSTER S.C "
			// for a cluster; the column list follows only for tables.
			buffer.AppendFormat(" INDEX {0} ON {2}{1} ", thisName, ownerName, clusterToken);

			if (clusterToken == String.Empty)
			{
				buffer.Append("(");
				for (int i = 0; i < Columns.Count; i++)
				{
					if (i > 0)
						buffer.Append(", ");
					buffer.Append(OracleNameConverter.Instance.Validate(Columns[i].Name, ValidateOptions.NormalizeInvalidChars));
				}
				buffer.AppendFormat(")");
			}

			// NOSORT takes precedence, so REVERSE is written only when the index is not unsorted.
			if (m_unsorted)
				buffer.AppendFormat("{0}  NOSORT", Environment.NewLine);
			else if (m_reverse)
				buffer.AppendFormat("{0}  REVERSE", Environment.NewLine);

			buffer.Append(m_storageOptions.GetDdlText(options));

			// The partition clause is included when options are null or IncludePartitionClause is
			// set; LOCAL or GLOBAL comes before it.
			if (m_partitioned && (options == null || (bool)options.GetValue("IncludePartitionClause")))
			{
				buffer.Append(Environment.NewLine + (m_local ? "LOCAL" : "GLOBAL"));
				buffer.Append(PartitionClause.GetDdlText(options));
			}

			buffer.Append(";");
			return buffer.ToString();
		}

		public override void InitializeFromReader(IDataReader/*!*/ reader)
		{
			base.InitializeFromReader(reader);
			Name = reader.GetString(reader.GetOrdinal("index_name"));

			// index_type is read only when the server version number is at least 80000. For NORMAL
			// types, Reverse follows the /REV suffix, e.g. "NORMAL/REV" sets it true; other types
			// leave Reverse unchanged.
			if (ConnectionSupport.ServerVersionNumber >= 80000)
			{
				string indexType = reader.GetString(reader.GetOrdinal("index_type"));
				IsBitmap = indexType == "BITMAP";
				if (indexType.IndexOf("NORMAL", 0) > -1)
					Reverse = indexType.IndexOf("/REV") > -1;
			}

			Unique = reader.GetString(reader.GetOrdinal("uniqueness")) == "UNIQUE";
			Status = reader.GetString(reader.GetOrdinal("status"));

			// Partitioning starts as true whenever the server supports it, and only a
			// "partitioned" column in the row can turn it off. If the row lacks that column, the
			// index is assumed to be partitioned.
			m_partitioned = ConnectionSupport.IsSupported("SupportsPartitioning");
			if (m_partitioned)
			{
				int partitionedOrd = OracleColumn.GetIndex(reader, "partitioned");
				if (partitionedOrd > -1)
					m_partitioned = reader.GetString(partitionedOrd) == "YES";
			}

			// Storage options are read from this row only for non-partitioned indexes.
			if (!m_partitioned)
				StorageOptions.InitializeFromReader(reader);
		}

		protected override void DescribeAdvancedOptions(bool force)
		{
			base.DescribeAdvancedOptions(force);
			// The partition clause is described only for partitioned indexes, so non-partitioned
			// ones never create it.
			if(m_partitioned)
				PartitionClause.Describe(force);
		}
		#endregion

		/// <summary>
		/// Lists the column group first, followed by the four partition groups that GetSchemaInfo
		/// and CreateSchemaObjects send to the partition clause.
		/// </summary>
		static readonly string[]/*!*/ s_groups = new string[] {
			SchemaGroupNames.Column,
			SchemaGroupNames.PartitionInfo, 
			SchemaGroupNames.PartitionColumn,
			SchemaGroupNames.SubPartitionColumn,
			SchemaGroupNames.Partition
		};
	}
}
