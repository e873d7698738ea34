/*
 * Represents one Oracle index for the schema tools. The index is read from a catalog row by
 * LoadFromReader and from a column query by LoadColumns. It can be compared with or copied to
 * another index, and turned into CREATE or ALTER INDEX text. The reader constructor first runs the
 * name-only constructor, so the default status and the storage options object exist before the row
 * is read into them. The bitmap, reverse and unsorted flags and the storage options move together
 * through CopyIndexTo, IsEquivalent and the script builders. OnDelete drops the index on the
 * server, removes it from its collection and raises a change event for the owning table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    internal class OracleIndex : DbIndex
    {
        /// <summary>
        /// Created once in the constructor and owned by this index. CopyIndexTo copies into the
        /// destination's own instance rather than sharing this one.
        /// </summary>
        private IndexStorage storageOptions;
        private string status;
        private bool isBitmap;
        private bool unsorted;
        private bool reverse;

        public OracleIndex(string name, OracleTable table)
            : base(name, table)
        {
            // This default stays only until LoadFromReader overwrites it from the catalog row.
            status = "VALID";            
            storageOptions = new IndexStorage(this, true);
        }
        
        public OracleIndex(IDataReader r, OracleTable table)
            : this("", table)
        {
            // LoadFromReader fills storageOptions, so it relies on the chained constructor having
            // created that object first.
            LoadFromReader(r);
        }

        public bool IsBitmap
        {
            get { return isBitmap; }	
            set { isBitmap = value; }
        }

        public bool Reverse
        {
            get { return reverse; }	
            set { reverse = value; }	
        }

        [Browsable(false)]
        public IndexStorage StorageOptions
        {
            get { return storageOptions; }						
        }

        [ReadOnly(true)]
        public string Status
        {
            get { return status; }	
            set { status = value; }
        }

        /// <summary>
        /// Only the getter is overridden, to attach the attribute. The value and its setter still
        /// come from the base class.
        /// </summary>
        [Browsable(true)]
        public override bool Unique
        {
            get { return base.Unique; }						
        }

        [Browsable(false)]
        public bool Unsorted
        {
            get { return unsorted; }
            set { unsorted = value; }
        }

        /// <summary>
        /// Rejects three kinds of column: long types, the TIMESTAMP WITH TIME ZONE type (matched by
        /// type name), and columns whose data type has an owner. The cast means any DbColumn that
        /// is not an OracleColumn throws InvalidCastException.
        /// </summary>
        public static bool IsIndexableColumn(DbColumn c)
        {
            // LONG data can not be used in an index
            bool longStringType = c.DataType.IsLongType();
            bool timeStampTZ = ColumnDataType.GetTypeName(c.DataType) == "TIMESTAMP WITH TIME ZONE";
            bool objectType = !StringUtil.IsNullOrEmpty(((OracleColumn)c).DataTypeOwner);
            return longStringType == false && timeStampTZ == false && objectType == false;
        }

        public override bool CanIndexColumn(DbColumn c)
        {
            // LONG data can not be used in an index
            return IsIndexableColumn(c);					
        }

        public override object Clone()
        {
            // Builds a fresh index on the same table, then copies this index's state into it
            // through CopyTo2.
            OracleIndex index = new OracleIndex(this.Name, (OracleTable)this.Table);
            CopyTo2(index);
            return index;
        }

        public override void CopyIndexTo(DbObject dest, DbTable table)
        {
            base.CopyIndexTo(dest, table);
            OracleIndex dst = (OracleIndex)dest;
            // The destination must be an OracleIndex, or the cast throws. Status is copied here
            // even though IsEquivalent ignores it.
            storageOptions.CopyTo2(dst.StorageOptions);                        
            dst.Status = Status;
            dst.IsBitmap = IsBitmap;
            dst.Reverse = Reverse;
            dst.Unsorted = Unsorted;            
        }

        public override bool IsEquivalent(object a)
        {
            bool ret = false;			
            if (a is OracleIndex)
            {
                OracleIndex right = (OracleIndex)a;
                // Two indexes are equivalent only if the base comparison passes and storage,
                // bitmap, reverse and unsorted all match. Status differences do not count, and
                // anything that is not an OracleIndex is never equivalent.
                ret = base.IsEquivalent(a) && right.StorageOptions.IsSameAs(StorageOptions) &&
                      right.IsBitmap == IsBitmap && right.Reverse == Reverse && right.Unsorted == Unsorted;                     
            }
            return ret;
        }

        public override int ComputeHash()
        {
            // The Oracle-specific flags are left out of the hash, so indexes that differ only in
            // them hash alike.
            return base.ComputeHash();
        }

        /// <summary>
        /// Doubles single quotes so that names can sit inside '...' SQL literals. For example, O'X
        /// becomes O''X. Null passes through unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills l with references to this table's columns in index column order. The catalog query
        /// used depends on the connection's schema mode.
        /// </summary>
        protected override void LoadColumns(IList l)
        {
            IDataReader dr = null;
            try
            {
                switch (((OracleDataConnectionSupport)ConnectionSupport).SchemaType)
                {
                    // The CustomUser and AllObjects modes run the same all_* query, filtered by
                    // the configured owner. The placeholders are {0} owner, {1} table and {2}
                    // index.
                    case SchemaType.CustomUser:
                        dr = ConnectionSupport.ExecuteReader(
                            string.Format(
                                "SELECT t.column_name, t.data_type, t.data_length, t.data_precision, t.data_scale, t.nullable, t.data_default, t.column_id Column_id, clu.Cluster_name FROM user_clu_columns clu, sys.all_ind_columns c, sys.all_tab_columns t WHERE t.owner = '{0}' and c.index_owner = '{0}' and c.index_name = '{2}' and t.table_name = '{1}' and c.table_name = '{1}' and c.column_name = t.column_name and c.table_name = t.table_name and clu.tab_column_name (+) = t.column_name and clu.table_name (+) = t.table_name order by c.column_position",
                                EscapeLiteral(currentConnectionSettings.Owner), EscapeLiteral(Table.Name), EscapeLiteral(Name)));
                        break;
                    // The user_* views only cover the current user's objects, so no owner filter
                    // is needed. Here {0} is the table and {1} is the index.
                    case SchemaType.CurrentUser:
                        dr = ConnectionSupport.ExecuteReader(
                            string.Format(
                                "SELECT t.column_name, t.data_type, t.data_length, t.data_precision, t.data_scale, t.nullable, t.data_default, t.column_id Column_id, clu.Cluster_name FROM user_clu_columns clu, sys.user_ind_columns c, sys.user_tab_columns t WHERE c.index_name = '{1}' and t.table_name = '{0}' and c.table_name = '{0}' and c.column_name = t.column_name and c.table_name = t.table_name and clu.tab_column_name (+) = t.column_name and clu.table_name (+) = t.table_name order by c.column_position",
                                EscapeLiteral(Table.Name), EscapeLiteral(Name)));
                        break;
                    case SchemaType.AllObjects:
                        dr = ConnectionSupport.ExecuteReader(
                            string.Format(
                                "SELECT t.column_name, t.data_type, t.data_length, t.data_precision, t.data_scale, t.nullable, t.data_default, t.column_id Column_id, clu.Cluster_name FROM user_clu_columns clu, sys.all_ind_columns c, sys.all_tab_columns t WHERE t.owner = '{0}' and c.index_owner = '{0}' and c.index_name = '{2}' and t.table_name = '{1}' and c.table_name = '{1}' and c.column_name = t.column_name and c.table_name = t.table_name and clu.tab_column_name (+) = t.column_name and clu.table_name (+) = t.table_name order by c.column_position",
                                EscapeLiteral(currentConnectionSettings.Owner), EscapeLiteral(Table.Name), EscapeLiteral(Name)));
                        break;
                }

                // If the schema mode matches no case, dr stays null and no columns are added.
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        // Rows whose column name has no match in the table are skipped without
                        // error.
                        DbColumn col = FindColumnByName(dr.GetString(0));
                        if (col != null)
                        {
                            var cRef = new DbColumnReference(col);
                            l.Add(cRef);
                        }
                    }
                }
                dr.Close();
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// With a null argument, returns the full CREATE text. Otherwise o is the existing index
        /// and this object holds the wanted state. Only a name change, a reverse change and storage
        /// changes produce clauses; bitmap, unique and unsorted differences produce none. Example:
        /// existing IX_A, wanted IX_B, nothing else changed gives "ALTER INDEX owner.IX_A" followed
        /// by a line "  RENAME TO IX_B". If there are no changes, the result is an empty string.
        /// </summary>
        public override string GetScript(DbObject o)
        {
            if (o == null)
            {
                return this.GetDdl();
            }
            OracleIndex right = (OracleIndex)o;
            var sb = new StringBuilder(1024);
            sb.Append("ALTER INDEX ");
            sb.Append(right.FullName);
            int count = 0;
            if (Name != right.Name)
            {
                sb.Append("\r\n  RENAME TO ");
                sb.Append(IdentifierQuoter.GetDefault().QuoteIdentifierIfRequired(Name));
                count++;
            }
            if (Reverse != right.Reverse)
            {
                sb.Append("\r\n  REBUILD ");
                if (Reverse)
                {
                    sb.Append("REVERSE");
                }
                else
                {
                    sb.Append("NOREVERSE");
                }
                count++;
            }
            // The storage script is computed against the existing index; an empty string means
            // storage is unchanged.
            string so = storageOptions.GetScript(right.StorageOptions);
            if (so != "")
            {
                sb.Append(so);
                count++;
            }
            if (count > 0)
            {
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string for an index with no columns. UNIQUE takes priority over BITMAP,
        /// and NOSORT over REVERSE. Example: a unique index on columns A and B gives "CREATE UNIQUE
        /// INDEX owner.IX ON owner.T (A, B)", then a newline, then the storage clauses.
        /// </summary>
        public override string GetDdl()
        {
            if (Columns.Count < 1)
            {
                return string.Empty;
            }

            var sb = new StringBuilder(256);
            sb.Append("CREATE");
            if (Unique)
            {
                sb.Append(" UNIQUE");
            }
            else if (IsBitmap)
            {
                sb.Append(" BITMAP");
            }
            sb.AppendFormat(" INDEX {0} ON {1} (", FullName, Table.FullName);
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(Columns.GetItem(i).GetDdl());
            }
            sb.AppendFormat("){0}", Environment.NewLine);
            if (Unsorted)
            {
                sb.AppendFormat("  NOSORT{0}", Environment.NewLine);
            }
            else if (Reverse)
            {
                sb.AppendFormat("  REVERSE{0}", Environment.NewLine);
            }
            sb.Append(storageOptions.GetDdl());
            return sb.ToString();
        }

        public override ConstraintInserter GetDependencyChecker()
        {
            return new IndexEditor();
        }

        protected override void LoadFromReader(IDataReader rdr)
        {
            Name = rdr.GetString(rdr.GetOrdinal("index_name"));
                            
            // index_type is read only when ServerVersionNumber is at least 80000; otherwise
            // IsBitmap and Reverse keep their current values. For example, "BITMAP" sets IsBitmap,
            // and "NORMAL/REV" sets Reverse to true. Types without NORMAL leave Reverse as it was.
            if (((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
            {
                var tp = rdr.GetString(rdr.GetOrdinal("index_type"));
                IsBitmap = (tp == "BITMAP");
                if (tp.IndexOf("NORMAL", 0) > -1)
                {
                    Reverse = tp.IndexOf("/REV") > -1;
                }
            }
            Unique = (rdr.GetString(rdr.GetOrdinal("uniqueness")) == "UNIQUE");
            Status = rdr.GetString(rdr.GetOrdinal("status"));
            // Only the status INVALID gets overlay 130; every other status clears the overlay with
            // -1.
            OverlayIndex = Status == "INVALID" ? 130 : -1;
                       
            // The storage options read their own columns from the same row.
            storageOptions.Initialize(rdr);               
        }
               
        public override string FullName
        {
            // The owner comes from the current connection settings, not from the table. Each part
            // is quoted only when the quoter requires it.
            get { return IdentifierQuoter.GetDefault().QuoteIdentifierIfRequired(currentConnectionSettings.Owner) + "." + IdentifierQuoter.GetDefault().QuoteIdentifierIfRequired(Name); }
        }

        public override void OnDelete()
        {
            // The wait indicator is stopped in finally. If DROP fails, the index stays in its
            // collection and no event or output is raised.
            ServiceManager.Wait.Start();
            try
            {
                Table.ConnectionSupport.ExecuteNonQuery("DROP INDEX " + FullName);

                if (Collection != null)
                {
                    Collection.Remove(this);
                }
                ServiceManager.DbObjectEvents.OnDbObjectChanged(Table);

                ServiceManager.Output.OutputString(string.Format(
                    ResourceStrings.DbObjectModifiedFormat(), Table.FullName));
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        public override void OnDoubleClick()
        {
            OnDescribeClicked(this, new EventArgs());
        }
    }
}
