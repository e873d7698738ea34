/*
 * Holds the Oracle physical storage settings of an owning table or index: tablespace,
 * PCTFREE/PCTUSED, INITRANS/MAXTRANS, extents, freelists and buffer pool. It loads them from a
 * catalog data reader and writes them back as CREATE or ALTER DDL text. The constructor seeds
 * class defaults, then UpdateDefaults switches the PCTUSED and INITRANS baselines by storage kind.
 * InitializeFromReader overwrites the settings with catalog values, turning zeros and "DEFAULT"
 * back into defaults. GetDdlText emits only settings that differ from the baselines, while
 * GetAlterText emits only settings that differ from another instance.
 */
#region Using directives

using System;
using System.Data;
using System.ComponentModel;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

using JallaRel.DbTools.Data;

using JallaRel.DbTools.DbObjects;

#endregion

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description of OracleStorageOptions.
	/// </summary>
	public class OracleStorageOptions: DbObject
	{
        #region Fields
        private string tablespaceName = string.Empty;

        /// <summary>
        /// Not const: UpdateDefaults rewrites this and DEFAULT_INI_TRANS_INDEX to 0 and 2 for table
        /// storage or 40 and 1 otherwise, so GetDdlText compares PCTUSED and INITRANS against the
        /// baseline of the current storage kind.
        /// </summary>
        private int       DEFAULT_PCT_USED_INDEX           = 40;
        private const int DEFAULT_PCT_FREE_INDEX           = 10;
        private int       DEFAULT_INI_TRANS_INDEX          = 1;
        private const int DEFAULT_FREELISTS_INDEX          = 1;
        private const int DEFAULT_FREELIST_GROUPS_INDEX    = 1;
        private const int DEFAULT_FREELISTS_TABLE          = 1;
        private const int DEFAULT_FREELIST_GROUPS_TABLE    = 1;
        private const int DEFAULT_PCT_INCREASE_TABLE       = 50;
        private const int DEFAULT_PCT_INCREASE_INDEX       = 1;
        private const int DEFAULT_MIN_EXTENTS              = 1;
        private const int DEFAULT_MAX_EXTENTS              = 1;
        private const int DEFAULT_MAX_TRANS                = 255;

        private int       pctUsed;
        private int       pctFree          = DEFAULT_PCT_FREE_INDEX;
        private int       iniTrans;
        private long      minExtents       = DEFAULT_MIN_EXTENTS;
        /// <summary>
        /// Any value at or above Int32.MaxValue - 2 is written as UNLIMITED in both DDL methods;
        /// the constructor replaces this initial value with DEFAULT_MAX_EXTENTS.
        /// </summary>
        private long      maxExtents       = int.MaxValue;
        private long      pctIncrease      = DEFAULT_PCT_INCREASE_INDEX;
        private long      freelists        = DEFAULT_FREELISTS_INDEX;
        private long      freelistGroups   = DEFAULT_FREELIST_GROUPS_INDEX;
        private long	  nextExtent       = 1;
        private long      initialExtent    = 0;
        private int       maxTrans         = DEFAULT_MAX_TRANS;

        private string    bufferPool       = "DEFAULT";

        /// <summary>
        /// Either empty or "K", as set by GetDimension; appended directly after the number when DDL
        /// is written.
        /// </summary>
        string nextExtentUnit              = String.Empty;
        string initialExtentUnit           = String.Empty;
        /// <summary>
        /// Set from the constructor's isIndex argument and later widened by OwnerIsIOT; when true,
        /// PCTUSED is neither read nor altered, and the 0/2 baselines apply.
        /// </summary>
        bool               isTableStorage;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The assignment order matters: isTableStorage must be set before DefaultTablespaceName is
        /// read, since that getter branches on it. UpdateDefaults runs last so that pctUsed and
        /// iniTrans, still 40 and 1 here, are replaced by the kind-specific defaults.
        /// </summary>
        public OracleStorageOptions(DbObject ownerObject, bool isIndex)
            : base(string.Empty, ownerObject.Name, ownerObject.ConnectionSupport)
        {
            OwnerObject    = ownerObject;
            isTableStorage   = isIndex;
            tablespaceName = DefaultTablespaceName;
            pctUsed        = DEFAULT_PCT_USED_INDEX;
            iniTrans       = DEFAULT_INI_TRANS_INDEX;
            pctFree        = DEFAULT_PCT_FREE_INDEX;
            maxTrans       = DEFAULT_MAX_TRANS;
            InitialExtent  = 0;
            nextExtent     = DEFAULT_MIN_EXTENTS;
            minExtents     = DEFAULT_MIN_EXTENTS;
            maxExtents     = DEFAULT_MAX_EXTENTS;
            pctIncrease    = DEFAULT_PCT_INCREASE_TABLE;
            freelists      = DEFAULT_FREELISTS_TABLE;
            freelistGroups = DEFAULT_FREELIST_GROUPS_TABLE;
            bufferPool     = "DEFAULT";
            UpdateDefaults(isIndex);
        }
        
        /// <summary>
        /// Defaults are set first by the chained constructor, so reader columns that hold
        /// "DEFAULT", an empty string or zero leave those defaults in place.
        /// </summary>
        public OracleStorageOptions(IDataReader reader, DbObject owner, bool isIndex)
            : this(owner, isIndex)
        {
            InitializeFromReader(reader);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// ReadOnlyAttribute only affects designers such as a property grid; code can still assign
        /// through the setter, as CopyTo does.
        /// </summary>
        [ReadOnly(true)]
        public string BufferPool
        {
            get {return bufferPool;}
            set {bufferPool = value;}
        }
        [ReadOnly(true)]
        public long FreeLists
        {
            get {return freelists;}
            set {freelists = value;}
        }
        [ReadOnly(true)]
        public long FreeListGroups
        {
            get {return freelistGroups;}
            set {freelistGroups = value;}
        }
        [ReadOnly(true)]
        public string InitialExtentUnit
        {
            get {return initialExtentUnit;}
            set {initialExtentUnit = value;}
        }
        [ReadOnly(true)]
        public long InitialExtent
        {
            get {return initialExtent;}
            set {initialExtent = value;}
        }
        [ReadOnly(true)]
        public int IniTrans
        {
            get {return iniTrans;}
            set {iniTrans = value;}
        }
        [ReadOnly(true)]
        public long MaxExtents
        {
            get {return maxExtents;}
            set {maxExtents = value;}
        }
        [ReadOnly(true)]
        public int MaxTrans
        {
            get {return maxTrans;}
            set {maxTrans = value;}
        }
        [ReadOnly(true)]
        public long MinExtents
        {
            get {return minExtents;}
            set {minExtents = value;}
        }
        [ReadOnly(true)]
        public string NextExtentUnit
        {
            get {return nextExtentUnit;}
            set {nextExtentUnit = value;}
        }
        [ReadOnly(true)]
        public long NextExtent
        {
            get {return nextExtent;}
            set {nextExtent = value;}
        }
        [ReadOnly(true)]
        public int PctFree
        {
            get {return pctFree;}
            set {pctFree = value;}
        }
        [ReadOnly(true)]
        public long PctIncrease
        {
            get {return pctIncrease;}
            set {pctIncrease = value;}
        }
        [ReadOnly(true)]
        public int PctUsed
        {
            get {return pctUsed;}
            set {pctUsed = value;}
        }
        [ReadOnly(true)]
        public string TablespaceName
        {
            get {return tablespaceName;}
            set {tablespaceName = value;}
        }

        private bool OwnerIsIOT
        {
            // True only for an OracleTable owner whose IndexOrganized flag is set; such owners
            // skip PCTFREE, PCTUSED and the extent settings in GetAlterText.
            get {return (OwnerObject is OracleTable)  &&  ((OracleTable)OwnerObject).IndexOrganized;}
        }

        private string DefaultTablespaceName
        {
            get 
            {
                // For table storage the owner must be an OracleIndex whose own owner is an
                // OracleTable, otherwise the casts below throw InvalidCastException; the index
                // then inherits the table's tablespace name.
                if (!isTableStorage)
                    return Oracle.DEFAULT_TBS;
                return ((OracleTable)((OracleIndex)OwnerObject).OwnerObject).StorageOptions.TablespaceName;
            }
        }
        #endregion

        #region Public Methods

        public override object Clone()
        {
            // The new instance runs the normal constructor, including UpdateDefaults, before
            // CopyTo overwrites its values.
            OracleStorageOptions clone = new OracleStorageOptions(OwnerObject, isTableStorage);
            CopyTo(clone);
            return clone;
        }

        public override void CopyTo(DbObject o)
        {
            OracleStorageOptions clone     = (OracleStorageOptions)o;
            clone.TablespaceName    = tablespaceName;
            clone.InitialExtent     = InitialExtent;
            clone.InitialExtentUnit = InitialExtentUnit;
            clone.NextExtent        = NextExtent;
            clone.NextExtentUnit    = NextExtentUnit;
            clone.MinExtents        = minExtents;
            clone.MaxExtents        = maxExtents;
            clone.PctIncrease       = pctIncrease;
            clone.PctFree           = pctFree;
            clone.PctUsed           = pctUsed;
            clone.IniTrans          = iniTrans;
            clone.MaxTrans          = maxTrans;
            clone.FreeLists         = freelists;
            clone.FreeListGroups    = freelistGroups;
            clone.BufferPool        = bufferPool;

            // isTableStorage is copied before UpdateDefaults so the clone's baselines are
            // recomputed for the same storage kind.
            clone.isTableStorage    = isTableStorage;
            clone.UpdateDefaults(isTableStorage);
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);

            // Partitioned owners read the "def_"-prefixed columns, e.g. "def_tablespace_name"
            // instead of "tablespace_name".
            string prefix = (OwnerObject  is IOraclePartitionedObject) && ((IOraclePartitionedObject)OwnerObject).Partitioned
                ? "def_" :
                string.Empty;

            object tbsName  = reader.GetValue(reader.GetOrdinal(prefix + "tablespace_name"));
            // A null tablespace in the catalog falls back to the owner-derived default.
            if (tbsName == DBNull.Value)
                tablespaceName = DefaultTablespaceName;
            else
                tablespaceName = tbsName.ToString();


            // Widened before pct_used is read, so index-organized tables never take a PCTUSED
            // value from the reader.
            isTableStorage = isTableStorage || OwnerIsIOT;
            pctFree = reader.GetInt32(reader.GetOrdinal(prefix + "pct_free"));
            // Zero is treated as unset and becomes 10.
            if (pctFree == 0)
                pctFree = DEFAULT_PCT_FREE_INDEX;

            if (!isTableStorage)
            {
                pctUsed  = reader.GetInt32(reader.GetOrdinal(prefix + "pct_used"));
                if (pctUsed == 0)
                    pctUsed = DEFAULT_PCT_USED_INDEX;
            }
            
            iniTrans = reader.GetInt32(reader.GetOrdinal(prefix + "ini_trans"));
            if (iniTrans == 0)
                iniTrans = DEFAULT_INI_TRANS_INDEX;

            // A numeric string such as "65536" replaces the current value, and any other
            // non-numeric text makes Convert.ToInt64 throw; GetDimension then rescales the value,
            // turning 65536 into 64 with unit "K".
            string strValue  = reader.GetString(reader.GetOrdinal(prefix + "initial_extent"));
            if (strValue != "DEFAULT"  &&  strValue != string.Empty)
                initialExtent = Convert.ToInt64(strValue);
            GetDimension      (ref initialExtent, ref initialExtentUnit);

            strValue = reader.GetString(reader.GetOrdinal(prefix + "next_extent"));
            if (strValue != "DEFAULT"  &&  strValue != string.Empty)
                nextExtent = Convert.ToInt64(strValue);
            GetDimension      (ref nextExtent, ref nextExtentUnit);

            // Unlike the other counters, max_trans has no zero fallback and is taken as read.
            maxTrans = reader.GetInt32(reader.GetOrdinal(prefix + "max_trans"));

            strValue = reader.GetString(reader.GetOrdinal(prefix + "min_extents"));
            if (strValue != "DEFAULT"  &&  strValue != string.Empty)
                minExtents = Convert.ToInt64(strValue);

            strValue = reader.GetString(reader.GetOrdinal(prefix + "max_extents"));
            if (strValue != "DEFAULT"  &&  strValue != string.Empty)
                maxExtents = Convert.ToInt64(strValue);

            strValue = reader.GetString(reader.GetOrdinal(prefix + "pct_increase"));
            if (strValue != "DEFAULT"  &&  strValue != string.Empty)
                pctIncrease = Convert.ToInt64(strValue);
            // Zero, whether read or left over, becomes 50, the table default that GetDdlText
            // compares against.
            if (pctIncrease == 0)
                pctIncrease = DEFAULT_PCT_INCREASE_TABLE;

            freelists = reader.GetInt64(reader.GetOrdinal(prefix + "freelists"));
            if (freelists == 0)
                freelists = DEFAULT_FREELISTS_TABLE;

            freelistGroups = reader.GetInt64(reader.GetOrdinal(prefix + "freelist_groups"));
            if (freelistGroups == 0)
                freelistGroups = DEFAULT_FREELIST_GROUPS_TABLE;

            // Only servers reporting version 80000 or higher have the buffer_pool column read; an
            // empty value becomes "DEFAULT". Older servers leave the buffer pool empty, and both
            // DDL methods skip it for them.
            if (ConnectionSupport.ServerVersionNumber >= 80000)
            {
                bufferPool = reader.GetString (reader.GetOrdinal(prefix + "buffer_pool"));
                if (bufferPool == string.Empty)
                    bufferPool = "DEFAULT";
                return   ;
            }

            bufferPool = string.Empty;
        }

        /// <summary>
        /// When realIndex is false, the storage kind is recomputed from OwnerIsIOT. PCTUSED and
        /// INITRANS are replaced only while they still equal the previous baselines, and the new
        /// baselines are then stored. Example: table storage turns pctUsed 40 into 0 and iniTrans 1
        /// into 2, and those become the new baselines.
        /// </summary>
        public void UpdateDefaults(bool realIndex)
        {
            if (!realIndex)
                isTableStorage = OwnerIsIOT;

            int defaultPctUsed = isTableStorage ? 0 : 40;
            int defaultPctInitTrans = isTableStorage ? 2 : 1;
            if (pctUsed         == DEFAULT_PCT_USED_INDEX)
                pctUsed          = defaultPctUsed;

            if (iniTrans        == DEFAULT_INI_TRANS_INDEX)
                iniTrans         = defaultPctInitTrans;

            DEFAULT_PCT_USED_INDEX  = defaultPctUsed;
            DEFAULT_INI_TRANS_INDEX = defaultPctInitTrans;
        }


        /// <summary>
        /// Converts to kilobytes only for values above 1024 that are exact multiples of 1024. For
        /// example, 65536 becomes 64 with unit "K", while 1024 and 3000 stay unchanged with an
        /// empty unit. The unit is always reset first.
        /// </summary>
        public void GetDimension(ref long number, ref string dimension)
        {
            dimension = "";
            if (number <= 1024  ||  number % 1024 != 0)
                return       ;

            number = number / 1024;
            dimension = "K";
        }

        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            // The cast requires originalObject to be another OracleStorageOptions. The method
            // returns an empty string when no compared setting differs.
            OracleStorageOptions originalOptions = (OracleStorageOptions)originalObject;

            System.Text.StringBuilder alterText = new System.Text.StringBuilder();
            // Partitioned owners change only their default attributes; other owners are moved to
            // the new tablespace.
            if (this.TablespaceName != originalOptions.TablespaceName)
                if (OwnerObject is IOraclePartitionedObject  &&  (OwnerObject as IOraclePartitionedObject).Partitioned)
                    alterText.Append("\r\n MODIFY DEFAULT ATTRIBUTES TABLESPACE " + TablespaceName);
                else
                    alterText.Append("\r\n MOVE TABLESPACE " + TablespaceName);

            if (!OwnerIsIOT)
            {
                if (PctFree != originalOptions.PctFree)
                    alterText.Append("\r\n PCTFREE " + PctFree);

                // PCTUSED is emitted only for non-table storage, matching InitializeFromReader,
                // which reads it only in that case.
                if (!isTableStorage  &&  PctUsed != originalOptions.PctUsed)
                    alterText.Append("\r\n PCTUSED " + PctUsed);
            }

            if (IniTrans != originalOptions.IniTrans)
                alterText.Append("\r\n INITRANS " + IniTrans);

            if (MaxTrans != originalOptions.MaxTrans)
                alterText.Append("\r\n MAXTRANS " + MaxTrans);

            // Storage

            System.Text.StringBuilder storageClause = new System.Text.StringBuilder();
            if (!OwnerIsIOT)
            {
                // NEXT is emitted when either the number or the unit differs, so 64 with unit "K"
                // against 64 with no unit still produces a clause.
                if (NextExtent       != originalOptions.NextExtent  ||
                    (
                    (MiscUtils.IsEmpty(NextExtentUnit)  &&  !(MiscUtils.IsEmpty(originalOptions.NextExtentUnit))) ||
                    (!(MiscUtils.IsEmpty(NextExtentUnit))  &&  MiscUtils.IsEmpty(originalOptions.NextExtentUnit))  ||  
                    (NextExtentUnit != originalOptions.NextExtentUnit)
                    ))
                {
                    storageClause.Append("\r\n NEXT ");
                    storageClause.Append(NextExtent + NextExtentUnit);
                }

                if (MinExtents						!= originalOptions.MinExtents)
                    storageClause.Append("\r\n MINEXTENTS " + MinExtents);

                if (MaxExtents						!= originalOptions.MaxExtents)
                {
                    storageClause.Append("\r\n    ");
                    storageClause.Append("MAXEXTENTS ");
                    // Values at or above Int32.MaxValue - 2, including the int.MaxValue field
                    // initializer, are treated as unlimited.
                    if (MaxExtents >= Int32.MaxValue - 2)
                        storageClause.Append("UNLIMITED");
                    else
                        storageClause.Append(MaxExtents);
                }

                if (PctIncrease						!= originalOptions.PctIncrease)
					storageClause.Append("\r\n PCTINCREASE " + PctIncrease);
            }

            if (FreeLists 					!= originalOptions.FreeLists)
                storageClause.Append("\r\n FREELISTS " + FreeLists);

            // The buffer pool is compared only on servers at version 80000 or higher, consistent
            // with InitializeFromReader leaving it empty on older ones.
            if (ConnectionSupport.ServerVersionNumber >= 80000  &&  BufferPool != originalOptions.BufferPool)
                storageClause.Append("\r\n BUFFER_POOL " + BufferPool);

            // The STORAGE wrapper is added only when at least one storage setting changed, so no
            // empty parentheses are produced.
            if (storageClause.Length > 0)
            {
                alterText.Append("\r\n STORAGE (");
                alterText.Append(storageClause);
                alterText.Append(")\r\n");
            }

            return alterText.ToString();
        }

        public override string GetDdlText(IOptionGroup options)
        {
            System.Text.StringBuilder script = new System.Text.StringBuilder(256);
            string nl = Environment.NewLine;

            // A null option group includes all three sections; otherwise each flag is read from
            // the group by name and unboxed as bool.
            bool tablespaceName = options == null  ||  (bool)options.GetValue("IncludeTablespaceName");
            bool physicalAttributes = options == null  ||  (bool)options.GetValue("IncludePhysicalAttributes");
            bool storageClause = options == null  ||   (bool)options.GetValue("IncludeStorageClause");

            // Empty names and Oracle.DEFAULT_TBS are never written; prebuilt materialized views
            // also omit the tablespace.
            if (!MiscUtils.IsEmpty(TablespaceName)   &&  TablespaceName != Oracle.DEFAULT_TBS)
            {
                if (tablespaceName)
                {
                    if (!(OwnerObject is OracleMaterializedView) || !((OracleMaterializedView)OwnerObject).Prebuilt)
                        script.AppendFormat("{0}TABLESPACE {1}", nl, TablespaceName);
                }
            }
            if (physicalAttributes)
            {
                if (PctFree != DEFAULT_PCT_FREE_INDEX)
                    script.AppendFormat("{0}  PCTFREE {1}", nl, PctFree);

                // The comparison uses the mutable baseline, so table storage with pctUsed 0 writes
                // nothing, while an index with 0 writes PCTUSED 0.
                if (PctUsed != DEFAULT_PCT_USED_INDEX)
                    script.AppendFormat("{0}  PCTUSED {1}", nl, PctUsed);

                if (IniTrans != DEFAULT_INI_TRANS_INDEX)
                    script.AppendFormat("{0}  INITRANS {1}", nl, IniTrans);

                if (MaxTrans != DEFAULT_MAX_TRANS)
                    script.AppendFormat("{0}  MAXTRANS {1}", nl, MaxTrans);
            }

            if (storageClause)
            {
                System.Text.StringBuilder storageContent = new System.Text.StringBuilder();
                // INITIAL appears when the size is nonzero or a unit was derived, e.g. 64 and "K"
                // give "INITIAL 64K".
                if (InitialExtent		!= 0  ||  !MiscUtils.IsEmpty(initialExtentUnit))
                    storageContent.AppendFormat("{0}  INITIAL {1}", nl, InitialExtent + initialExtentUnit);

                // NEXT is compared with DEFAULT_MIN_EXTENTS because the constructor seeds
                // nextExtent with that same value of 1.
                if (NextExtent			!= DEFAULT_MIN_EXTENTS  ||  !MiscUtils.IsEmpty(nextExtentUnit))
                    storageContent.AppendFormat("{0}  NEXT {1}", nl, NextExtent + nextExtentUnit);

                if (minExtents			!= DEFAULT_MIN_EXTENTS)
                    storageContent.AppendFormat("{0}  MINEXTENTS {1}", nl, MinExtents);
                if (maxExtents			!= DEFAULT_MAX_EXTENTS)
                {
                    storageContent.AppendFormat("{0}  MAXEXTENTS ", nl);
                    if (MaxExtents >= Int32.MaxValue - 2)
                        storageContent.Append("UNLIMITED");
                    else
                        storageContent.Append(MaxExtents);
                }
                if (pctIncrease			!= DEFAULT_PCT_INCREASE_TABLE)
                    storageContent.AppendFormat("{0}  PCTINCREASE {1}", nl, PctIncrease);
                // The index and table freelist constants are both 1, so either name gives the same
                // comparison.
                if (freelists			!= DEFAULT_FREELISTS_INDEX)
                    storageContent.AppendFormat("{0}  FREELISTS {1}", nl, FreeLists);
                if (freelistGroups		!= DEFAULT_FREELIST_GROUPS_INDEX)
                    storageContent.AppendFormat("{0}  FREELIST GROUPS {1}", nl, FreeListGroups);
                // The comparison ignores case, so "default" is also suppressed.
                if (ConnectionSupport.ServerVersionNumber >= 80000  &&  string.Compare(bufferPool, "DEFAULT", true)!= 0 )
                    storageContent.AppendFormat("{0}  BUFFER_POOL {1}", nl, BufferPool);

                // The clause is written only when it holds content, and its closing parenthesis
                // sits on its own new line.
                if (storageContent.Length > 0)
                    script.AppendFormat("{0}STORAGE ({1}{0})", nl, storageContent.ToString());
            }

            return script.ToString();
        }

        #endregion
	}
}
