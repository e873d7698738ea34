/*
 * Tracks which table of a dataset's recordset receives updates, sets field read-only, hidden and
 * required flags when a cursor opens, and works out the key and data field descriptors that the
 * SQL generator and updater rely on. PreInitCursor resolves the updating table index, and
 * InitCursor then sets up fields once they exist. CloseCursor resets the index and the descriptor
 * caches. Key and data descriptors are cached in two slots: slot 0 for normal requests and slot 1
 * for force-use-all requests. The service owns its SQL generator and can quote names in double
 * quotes when the dataset's QuoteNames option is on.
 */
namespace JallaRel.Dac {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Units;
    
    [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
    public partial class TDADataSetService : TDataSetService {
        /// <summary>
        /// Owner cast with `as` in the constructor, so it is null when the owner is not a
        /// TCustomDADataSet; nearly every member dereferences it.
        /// </summary>
        protected internal TCustomDADataSet FDataSet;
        /// <summary>
        /// Set by SetDataSetUpdater through an `as` cast, so it is null when the updater is not a
        /// TDADataSetUpdater, even though the base still stores it.
        /// </summary>
        protected internal TDADataSetUpdater FUpdater;
        /// <summary>
        /// Owned by this service; FreeSQLGenerator frees it when it is replaced and on Dispose.
        /// </summary>
        protected internal TDASQLGenerator FSQLGenerator;
        /// <summary>
        /// Index into the recordset's TablesInfo; -1 means there is no updating table.
        /// InitUpdatingTableIdx sets it and CloseCursor resets it.
        /// </summary>
        protected internal int FUpdatingTableInfoIdx;
        /// <summary>
        /// Filled by DetectIdentityField, which returns null in this class.
        /// </summary>
        protected internal TField FIdentityField;
        protected internal TField FKeyGeneratorField;
        /// <summary>
        /// True when at least one field is still writable after SetFieldsReadOnly has run.
        /// </summary>
        protected internal bool FIsAnyFieldCanBeModified;
        /// <summary>
        /// Both quote characters are set to a double quote in the constructor.
        /// </summary>
        protected internal char FLeftQuote;
        protected internal char FRightQuote;
        /// <summary>
        /// Two-slot caches, with 0 for normal and 1 for force-use-all. The matching bool arrays
        /// record whether a slot is filled, because a null descriptor array is a valid cached
        /// result.
        /// </summary>
        protected internal TCRFieldDesc[][] FCachedKeyFieldDescs;
        protected internal bool[] FKeyFieldDescsIsCached;
        protected internal TCRFieldDesc[][] FCachedDataFieldDescs;
        protected internal bool[] FDataFieldDescsIsCached;
        
        /// <summary>
        /// Returns null for index -1; otherwise it returns the TablesInfo entry of the recordset
        /// from GetIRecordSet.
        /// </summary>
        internal TCRTableInfo GetUpdatingTableInfo() {
            TCRTableInfo Result;
            if (FUpdatingTableInfoIdx > -1) {
                Result = GetIRecordSet().TablesInfo[FUpdatingTableInfoIdx];
            }
            else {
                Result = null;
            }
            return Result;
        }
        
        /// <summary>
        /// The base stores the generic updater; this typed copy backs the Updater property.
        /// </summary>
        protected internal override void SetDataSetUpdater(TDataSetUpdater Value) {
            base.SetDataSetUpdater(Value);
            FUpdater = (Value as TDADataSetUpdater);
        }
        
        /// <summary>
        /// Called from the constructor; derived services override it to install their own
        /// generator.
        /// </summary>
        protected internal virtual void CreateSQLGenerator() {
            SetSQLGenerator(new TDASQLGenerator(this));
        }
        
        protected internal void FreeSQLGenerator() {
            FSQLGenerator?.Free();
            FSQLGenerator = null;
        }
        
        /// <summary>
        /// Frees the current generator before storing the new one, so the service takes ownership
        /// of Value.
        /// </summary>
        protected internal virtual void SetSQLGenerator(TDASQLGenerator Value) {
            FreeSQLGenerator();
            FSQLGenerator = Value;
        }
        
        /// <summary>
        /// Only the table index is resolved here; field setup waits for InitCursor, after the
        /// fields exist.
        /// </summary>
        protected internal override void PreInitCursor() {
            InitUpdatingTableIdx();
        }
        
        /// <summary>
        /// Updating-table fields are set up first so read-only flags are in place before hidden
        /// fields are forced read-only. Hidden fields are only looked for when DefaultFields is
        /// set. The key generator field is made not required so a record can be posted while that
        /// field is still empty.
        /// </summary>
        protected internal virtual void InitCursor() {
            InitUpdatingTableFields();
            if (FDataSet.Options.FieldsOrigin) {
                FillFieldsOrigin();
            }
            int i;
            TField[] VHiddenFields = null;
            if (FDataSet.DefaultFields) {
                VHiddenFields = DetectHiddenFields();
                int ii = 0;
                // A null array counts as length 0, so the loop does not run.
                for (i = ii; (i <= ((VHiddenFields == null) ? 0 : VHiddenFields.Length) - 1); i += 1) {
                    VHiddenFields[i].Visible = false;
                    VHiddenFields[i].ReadOnly = true;
                }
            }
            FKeyGeneratorField = DetectKeyGeneratorField();
            if (FKeyGeneratorField != null) {
                FKeyGeneratorField.Required = false;
            }
        }
        
        /// <summary>
        /// The caches are cleared because the descriptors belong to the recordset being closed.
        /// </summary>
        protected internal virtual void CloseCursor() {
            FIdentityField = null;
            FUpdatingTableInfoIdx = -1;
            ClearCachedKeyAndDataFields();
        }
        
        /// <summary>
        /// Resolution order: no tables gives -1; an empty name gives 0, the first table; otherwise
        /// the name is looked up by table name, then by alias. For example, with tables [customers,
        /// orders aliased o], "orders" gives 1 by name and "o" gives 1 by alias.
        /// </summary>
        protected internal virtual void InitUpdatingTableIdx() {
            TCRTablesInfo VTablesInfo = GetIRecordSet().TablesInfo;
            int Result;
            // Normalizing through the table-info class puts the name in the same form as the
            // entries it is compared against.
            string VName = VTablesInfo.TableInfoClass.NormalizeName(FDataSet.UpdatingTable, false);
            if (VTablesInfo.Count == 0) {
                Result = -1;
            }
            else if (System.String.IsNullOrEmpty(VName)) {
                Result = 0;
            }
            else {
                Result = VTablesInfo.IndexByName(VName);
                if (Result == -1) {
                    Result = VTablesInfo.IndexByAlias(VName);
                }
                if (Result == -1) {
                    // DatabaseErrorFmt raises an exception, so an unknown name never reaches the
                    // assignment and the stored index keeps its earlier value.
                    string SBadUpdatingTable = Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBadUpdatingTable);
                    object[] tmpArgs = new object[1];
                    tmpArgs[0] = VName;
                    Borland.Vcl.Units.Db.DatabaseErrorFmt(SBadUpdatingTable, tmpArgs, (Component)null);
                }
            }
            FUpdatingTableInfoIdx = Result;
        }
        
        /// <summary>
        /// The identity field is detected before read-only flags are set, and
        /// FIsAnyFieldCanBeModified is computed only after those flags, so it reflects them.
        /// </summary>
        protected internal void InitUpdatingTableFields() {
            FIdentityField = DetectIdentityField();
            SetFieldsReadOnly();
            FIsAnyFieldCanBeModified = IsAnyFieldCanBeModifiedExec(this);
            // Old key fields are captured only when the recordset has table info.
            if (GetIRecordSet().TablesInfo.Count > 0) {
                FDataSet.FOldKeyFields = FDataSet.PSGetKeyFields();
            }
            if (FDataSet.Options.DefaultValues) {
                FillFieldsDefaultValues();
            }
        }
        
        /// <summary>
        /// Clears the caches first so that key and data descriptors are recomputed against the
        /// newly resolved table.
        /// </summary>
        protected internal virtual void InitUpdatingTable() {
            ClearCachedKeyAndDataFields();
            InitUpdatingTableIdx();
            InitUpdatingTableFields();
        }
        
        /// <summary>
        /// Hook with an empty body; FillFieldsOrigin calls it once for each field.
        /// </summary>
        protected internal virtual void SetFieldOrigin(TField Field, TCRFieldDesc FieldDesc) {
        }
        
        /// <summary>
        /// Visits every field; the descriptor is cast with `as`, so a field without a TCRFieldDesc
        /// passes null to SetFieldOrigin.
        /// </summary>
        protected internal virtual void FillFieldsOrigin() {
            int ii = 0;
            int i;
            for (i = ii; (i <= FDataSet.Fields.Count - 1); i += 1) {
                TCRFieldDesc VFieldDesc = FDataSet.GetFieldDesc(FDataSet.Fields.get_Fields(i)) as TCRFieldDesc;
                SetFieldOrigin(FDataSet.Fields.get_Fields(i), VFieldDesc);
            }
        }
        
        /// <summary>
        /// Hook with an empty body, called from InitUpdatingTableFields when the DefaultValues
        /// option is on.
        /// </summary>
        protected internal virtual void FillFieldsDefaultValues() {
        }
        
        /// <summary>
        /// Works in two passes. First every data field is marked read-only, then fields whose
        /// descriptor, or that descriptor's topmost parent, is among the data field descriptors are
        /// unlocked. For example, with fields A, B, C and data descriptors [A, C], only B stays
        /// read-only. When the data descriptors are null, as in this class, every data field stays
        /// read-only.
        /// </summary>
        protected internal virtual void SetFieldsReadOnly() {
            if (!FDataSet.ReadOnly && FDataSet.Options.SetFieldsReadOnly) {
                int ii = 0;
                int i;
                for (i = ii; (i <= FDataSet.Fields.Count - 1); i += 1) {
                    if (FDataSet.Fields.get_Fields(i).FieldKind == TFieldKind.fkData) {
                        FDataSet.Fields.get_Fields(i).ReadOnly = true;
                    }
                }
                TCRFieldDesc[] ADataFieldDescs;
                // Goes through the cache, so this also fills slot 0 of the data-descriptor cache.
                GetDataFieldDescs(out ADataFieldDescs, false);
                TFieldDesc AFieldDesc;
                int jj;
                int j;
                ii = 0;
                for (i = ii; (i <= FDataSet.Fields.Count - 1); i += 1) {
                    AFieldDesc = FDataSet.GetFieldDesc(FDataSet.Fields.get_Fields(i));
                    jj = 0;
                    for (j = jj; (j <= ((ADataFieldDescs == null) ? 0 : ADataFieldDescs.Length) - 1); j += 1) {
                        // GetMasterDetailField climbs to the root descriptor, so a nested child
                        // becomes writable when its top-level parent is a data field.
                        if (System.Object.Equals(AFieldDesc, ADataFieldDescs[j]) || System.Object.Equals(GetMasterDetailField(AFieldDesc), ADataFieldDescs[j])) {
                            FDataSet.Fields.get_Fields(i).ReadOnly = false;
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null here; derived services override this method.
        /// </summary>
        protected internal virtual TField DetectIdentityField() {
            return null;
        }
        
        /// <summary>
        /// Returns null here, so InitCursor changes no Required flag.
        /// </summary>
        protected internal virtual TField DetectKeyGeneratorField() {
            return null;
        }
        
        /// <summary>
        /// Returns a new empty array, so no field is hidden. The copy block never copies anything,
        /// because Result starts out null.
        /// </summary>
        protected internal virtual TField[] DetectHiddenFields() {
            TField[] Result = default(TField[]);
            TField[] V = Result;
            TField[] NewArray = new TField[0];
            TField[] Arr = NewArray;
            if (V != null) {
                int Len;
                if ((Len = V.Length) > 0) {
                    Len = 0;
                }
                if (Len > 0) {
                    Array.Copy(V, Arr, Len);
                }
            }
            Result = NewArray;
            return Result;
        }
        
        /// <summary>
        /// Returns false when the dataset is read-only or unidirectional, or when LocalUpdate is
        /// off and no update path exists. An update path is either cached updates with an
        /// OnUpdateRecord handler, or an update object. For example, LocalUpdate false,
        /// CachedUpdates true, OnUpdateRecord null and no UpdateObject gives false; assigning an
        /// UpdateObject makes it true.
        /// </summary>
        protected internal virtual bool DetectCanModify() {
            bool Result;
            if ((FDataSet.ReadOnly == true) || FDataSet.UniDirectional || ((FDataSet.LocalUpdate == false) && ((FDataSet.CachedUpdates == false) || (FDataSet.OnUpdateRecord == null)) && (FDataSet.UpdateObject == null))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }
        
        /// <summary>
        /// Returning false makes GetKeyFieldDescs treat force-use-all requests as normal ones,
        /// using slot 0.
        /// </summary>
        protected internal virtual bool CanUseAllKeyFields() {
            return false;
        }
        
        /// <summary>
        /// Parses a semicolon-separated list with a 1-based NextPos, adding one descriptor for each
        /// field found. An unknown name empties the array and raises an error if CheckKeyFields is
        /// set; otherwise parsing goes on. For example, "ID;X;NAME" with X missing and the check
        /// off gives [NAME]. Empty names from ";;" are skipped.
        /// </summary>
        protected internal void FillKeyFieldDescs(out TCRFieldDesc[] KeyFieldDescs, string KeyFields, [DefaultParameterValue(true)] bool CheckKeyFields) {
            KeyFieldDescs = null;
            TCRFieldDesc AFieldDesc;
            int NextPos = 1;
            // A null or empty list leaves KeyFieldDescs null.
            while (NextPos <= ((KeyFields == null) ? 0 : KeyFields.Length)) {
                string FieldName = Borland.Vcl.Units.Db.ExtractFieldName(KeyFields, ref NextPos);
                if (!System.String.IsNullOrEmpty(FieldName)) {
                    AFieldDesc = GetIRecordSet().FindField(FieldName) as TCRFieldDesc;
                    if (AFieldDesc != null) {
                        TCRFieldDesc[] Temp_3 = KeyFieldDescs;
                        // Grows the array by one slot. The new array is always longer, so Len is
                        // the old length and every existing entry is copied.
                        TCRFieldDesc[] NewArray = new TCRFieldDesc[((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length) + 1];
                        TCRFieldDesc[] Arr = NewArray;
                        TCRFieldDesc[] V = Temp_3;
                        int Len;
                        if (((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length) > ((NewArray == null) ? 0 : NewArray.Length)) {
                            Len = ((NewArray == null) ? 0 : NewArray.Length);
                        }
                        else {
                            Len = ((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length);
                        }
                        if (Len > 0) {
                            Array.Copy(V, Arr, Len);
                        }
                        KeyFieldDescs = NewArray;
                        TCRFieldDesc[] Temp_1 = KeyFieldDescs;
                        Temp_1[((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length) - 1] = AFieldDesc;
                    }
                    else {
                        TCRFieldDesc[] Temp_4 = KeyFieldDescs;
                        // A new empty array replaces the descriptors gathered so far, and the copy
                        // below copies nothing because Len is forced to 0.
                        TCRFieldDesc[] NewArray = new TCRFieldDesc[0];
                        TCRFieldDesc[] Arr = NewArray;
                        TCRFieldDesc[] V = Temp_4;
                        if (V != null) {
                            int Len;
                            if ((Len = V.Length) > 0) {
                                Len = 0;
                            }
                            if (Len > 0) {
                                Array.Copy(V, Arr, Len);
                            }
                        }
                        KeyFieldDescs = NewArray;
                        if (CheckKeyFields) {
                            string SKeyFieldNotFound = Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SKeyFieldNotFound);
                            object[] tmpArgs = new object[2];
                            tmpArgs[0] = FDataSet.Name;
                            tmpArgs[1] = FieldName;
                            Borland.Vcl.Units.Db.DatabaseErrorFmt(SKeyFieldNotFound, tmpArgs, (Component)null);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Priority: the dataset's KeyFields, checked so an unknown name raises an error; then the
        /// identity field as a single entry; then the unique-index columns of the updating table,
        /// unchecked. If none applies the result is null. ForceUseAllKeyFields is not used here.
        /// </summary>
        protected internal virtual void FillKeyFieldDescs(out TCRFieldDesc[] KeyFieldDescs, bool ForceUseAllKeyFields) {
            KeyFieldDescs = null;
            if (!System.String.IsNullOrEmpty(FDataSet.KeyFields)) {
                FillKeyFieldDescs(out KeyFieldDescs, GetKeyFields(), true);
            }
            else if (FIdentityField != null) {
                // If the identity field has no TCRFieldDesc, the result stays null.
                TCRFieldDesc FieldDesc = FDataSet.GetFieldDesc(FIdentityField) as TCRFieldDesc;
                if (FieldDesc != null) {
                    TCRFieldDesc[] Temp_1 = KeyFieldDescs;
                    TCRFieldDesc[] NewArray = new TCRFieldDesc[1];
                    TCRFieldDesc[] Arr = NewArray;
                    TCRFieldDesc[] V = Temp_1;
                    int Len;
                    if (((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length) > ((NewArray == null) ? 0 : NewArray.Length)) {
                        Len = ((NewArray == null) ? 0 : NewArray.Length);
                    }
                    else {
                        Len = ((KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length);
                    }
                    if (Len > 0) {
                        Array.Copy(V, Arr, Len);
                    }
                    KeyFieldDescs = NewArray;
                    KeyFieldDescs[0] = FieldDesc;
                }
            }
            else if (UpdatingTableInfo != null) {
                FillKeyFieldDescs(out KeyFieldDescs, GetDBKeyList(UpdatingTableInfo.TableName), false);
            }
        }
        
        /// <summary>
        /// Returns null here, which leaves every data field read-only in SetFieldsReadOnly.
        /// </summary>
        protected internal virtual void FillDataFieldDescs(out TCRFieldDesc[] DataFieldDescs, bool ForceUseAllKeyFields) {
            DataFieldDescs = null;
        }
        
        protected internal virtual int GetRecCount() {
            return 0;
        }
        
        /// <summary>
        /// Uses Name, falling back to ActualName when Name is empty, and then applies QuoteName.
        /// </summary>
        protected internal string GetActualFieldName(TFieldDesc FieldDesc) {
            string Result = FieldDesc.Name;
            if (System.String.IsNullOrEmpty(Result)) {
                Result = FieldDesc.ActualName;
            }
            Result = QuoteName(Result);
            return Result;
        }
        
        protected internal string GetActualFieldName(TField Field) {
            TFieldDesc FieldDesc = FDataSet.GetFieldDesc(Field);
            string Result = GetActualFieldName(FieldDesc);
            return Result;
        }
        
        /// <summary>
        /// Uses an `as` cast, so it returns null when the recordset is not a TCRRecordSet.
        /// </summary>
        protected internal TCRRecordSet GetIRecordSet() {
            return FDataSet.FIRecordSet as TCRRecordSet;
        }
        
        protected internal TCRTablesInfo GetTablesInfo() {
            return FDataSet.GetTablesInfo();
        }
        
        protected internal TCustomDAConnection UsedConnection() {
            return FDataSet.UsedConnection();
        }
        
        protected internal bool IsFullRefresh() {
            return FDataSet.Options.FullRefresh;
        }
        
        protected internal bool IsDMLRefresh() {
            return FDataSet.DMLRefresh;
        }
        
        protected internal bool IsInCacheProcessing() {
            return FDataSet.FInCacheProcessing;
        }
        
        protected internal bool IsAutoCommit() {
            return FDataSet.AutoCommit;
        }
        
        protected internal bool IsFetchAll() {
            return FDataSet.FetchAll;
        }
        
        protected internal void SetAutoCommit(bool Value) {
            FDataSet.AutoCommit = Value;
        }
        
        protected internal void SetNeedAddRef(bool Value) {
            FDataSet.FNeedAddRef = Value;
        }
        
        protected internal string GetKeyFields() {
            return FDataSet.KeyFields;
        }
        
        protected internal void BeginConnection() {
            FDataSet.BeginConnection(true);
        }
        
        protected internal void EndConnection() {
            FDataSet.EndConnection();
        }
        
        protected internal virtual bool NeedPreparePSExecuteCommand() {
            return false;
        }

        /// <summary>
        /// The two-slot cache arrays are allocated before anything can reach the cache methods. The
        /// overridable CreateSQLGenerator runs inside this constructor, before the quote characters
        /// are set.
        /// </summary>
        public TDADataSetService(TMemDataSet AOwner) : base(AOwner) {
            FCachedKeyFieldDescs = new TCRFieldDesc[2][];
            FKeyFieldDescsIsCached = new bool[2];
            FCachedDataFieldDescs = new TCRFieldDesc[2][];
            FDataFieldDescsIsCached = new bool[2];
            FDataSet = (AOwner as TCustomDADataSet);
            CreateSQLGenerator();
            FLeftQuote = '"';
            FRightQuote = '"';
        }
        
        /// <summary>
        /// The Disposed_ guard makes a second Dispose call do nothing, so the generator is freed
        /// only once.
        /// </summary>
        public override void Dispose() {
            if (!Disposed_) {
                FreeSQLGenerator();
                base.Dispose();
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Replaces both slots with new empty arrays and clears their flags so the next request
        /// refills them. The copy blocks copy nothing, because Len is forced to 0.
        /// </summary>
        public void ClearCachedKeyFieldDescs() {
            TCRFieldDesc[] Temp_1 = FCachedKeyFieldDescs[0];
            TCRFieldDesc[] NewArray = new TCRFieldDesc[0];
            TCRFieldDesc[] Arr = NewArray;
            TCRFieldDesc[] V = Temp_1;
            if (V != null) {
                int Len;
                if ((Len = V.Length) > 0) {
                    Len = 0;
                }
                if (Len > 0) {
                    Array.Copy(V, Arr, Len);
                }
            }
            FCachedKeyFieldDescs[0] = NewArray;
            TCRFieldDesc[] Temp_2 = FCachedKeyFieldDescs[1];
            TCRFieldDesc[] NewArray1 = new TCRFieldDesc[0];
            TCRFieldDesc[] Arr1 = NewArray1;
            TCRFieldDesc[] V1 = Temp_2;
            if (V1 != null) {
                int Len1;
                if ((Len1 = V1.Length) > 0) {
                    Len1 = 0;
                }
                if (Len1 > 0) {
                    Array.Copy(V1, Arr1, Len1);
                }
            }
            FCachedKeyFieldDescs[1] = NewArray1;
            FKeyFieldDescsIsCached[0] = false;
            FKeyFieldDescsIsCached[1] = false;
        }
        
        /// <summary>
        /// Same reset as for the key cache, applied to both data-descriptor slots.
        /// </summary>
        public void ClearCachedDataFieldDescs() {
            TCRFieldDesc[] Temp_1 = FCachedDataFieldDescs[0];
            TCRFieldDesc[] NewArray = new TCRFieldDesc[0];
            TCRFieldDesc[] Arr = NewArray;
            TCRFieldDesc[] V = Temp_1;
            if (V != null) {
                int Len;
                if ((Len = V.Length) > 0) {
                    Len = 0;
                }
                if (Len > 0) {
                    Array.Copy(V, Arr, Len);
                }
            }
            FCachedDataFieldDescs[0] = NewArray;
            TCRFieldDesc[] Temp_2 = FCachedDataFieldDescs[1];
            TCRFieldDesc[] NewArray1 = new TCRFieldDesc[0];
            TCRFieldDesc[] Arr1 = NewArray1;
            TCRFieldDesc[] V1 = Temp_2;
            if (V1 != null) {
                int Len1;
                if ((Len1 = V1.Length) > 0) {
                    Len1 = 0;
                }
                if (Len1 > 0) {
                    Array.Copy(V1, Arr1, Len1);
                }
            }
            FCachedDataFieldDescs[1] = NewArray1;
            FDataFieldDescsIsCached[0] = false;
            FDataFieldDescsIsCached[1] = false;
        }
        
        public void ClearCachedKeyAndDataFields() {
            ClearCachedKeyFieldDescs();
            ClearCachedDataFieldDescs();
        }
        
        /// <summary>
        /// Slot 1 is used only when the caller asks for it and CanUseAllKeyFields agrees. On a
        /// cache miss the result is computed and stored, including a null result.
        /// </summary>
        public void GetKeyFieldDescs(out TCRFieldDesc[] KeyFieldDescs, [DefaultParameterValue(false)] bool ForceUseAllFields) {
            bool AForceUseAllFields;
            if ((ForceUseAllFields == false) || (!CanUseAllKeyFields())) {
                AForceUseAllFields = false;
            }
            else {
                AForceUseAllFields = true;
            }
            if (FKeyFieldDescsIsCached[(AForceUseAllFields == true) ? 1 : 0] == true) {
                KeyFieldDescs = FCachedKeyFieldDescs[(AForceUseAllFields == true) ? 1 : 0];
            }
            else {
                FillKeyFieldDescs(out KeyFieldDescs, AForceUseAllFields);
                FCachedKeyFieldDescs[(AForceUseAllFields == true) ? 1 : 0] = KeyFieldDescs;
                FKeyFieldDescsIsCached[(AForceUseAllFields == true) ? 1 : 0] = true;
            }
        }
        
        /// <summary>
        /// Unlike key descriptors, the slot follows ForceUseAllFields directly, with no
        /// CanUseAllKeyFields check.
        /// </summary>
        public void GetDataFieldDescs(out TCRFieldDesc[] DataFieldDescs, [DefaultParameterValue(false)] bool ForceUseAllFields) {
            if (FDataFieldDescsIsCached[(ForceUseAllFields == true) ? 1 : 0] == true) {
                DataFieldDescs = FCachedDataFieldDescs[(ForceUseAllFields == true) ? 1 : 0];
            }
            else {
                FillDataFieldDescs(out DataFieldDescs, ForceUseAllFields);
                FCachedDataFieldDescs[(ForceUseAllFields == true) ? 1 : 0] = DataFieldDescs;
                FDataFieldDescsIsCached[(ForceUseAllFields == true) ? 1 : 0] = true;
            }
        }
        
        /// <summary>
        /// Fills both halves of the record, each through its own cache.
        /// </summary>
        public void GetKeyAndDataFields(out TKeyAndDataFields KeyAndDataFields, bool ForceUseAllFields) {
            GetKeyFieldDescs(out KeyAndDataFields.KeyFieldDescs, ForceUseAllFields);
            GetDataFieldDescs(out KeyAndDataFields.DataFieldDescs, ForceUseAllFields);
        }
        
        /// <summary>
        /// Splits "schema.table" at the first dot using 1-based Pos and Copy; with no dot, the
        /// schema is the connection's upper-cased Username. It queries the indexcolumns metadata
        /// restricted to unique indexes and keeps the columns of the first index only. For example,
        /// rows (PK, ID), (PK, SUB), (UQ, CODE) give "ID;SUB". No unique index gives "".
        /// </summary>
        public string GetDBKeyList(string TableName) {
            TDAMetaData MetaData;
            int P = Borland.Delphi.Units.System.Pos(".", TableName);
            string Result = "";
            string Schema;
            if (P == 0) {
                Schema = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(UsedConnection().Username);
            }
            else {
                Schema = Borland.Delphi.Units.System.Copy(TableName, 1, P - 1);
                TableName = Borland.Delphi.Units.System.Copy(TableName, P + 1, TableName.Length);
            }
            // The metadata object is freed in the finally block even when Open or a read raises an
            // exception.
            MetaData = new TDAMetaData(null);
            string IndexName = "";
            string IndexSchema = "";
            try {
                MetaData.Connection = UsedConnection();
                MetaData.Transaction = FDataSet.UsedTransaction();
                MetaData.MetaDataKind = "indexcolumns";
                MetaData.Restrictions.Text = ("table_schema=" 
                            + (Schema + ("\r\ntable_name=" + (TableName + "\r\nunique=1"))));
                MetaData.Open();
                while (!MetaData.Eof) {
                    // On the first row Bof is true, so the comparison is skipped while IndexName
                    // is still empty; later rows stop the loop once the index name or schema
                    // changes. This relies on the rows of one index arriving together.
                    if (!MetaData.Bof && (System.String.Compare(MetaData.FieldByName("INDEX_NAME").AsString, IndexName) != 0 || System.String.Compare(MetaData.FieldByName("INDEX_SCHEMA").AsString, IndexSchema) != 0)) {
                        break;
                    }
                    if (!System.String.IsNullOrEmpty(Result)) {
                        Result = (Result + ";");
                    }
                    Result = (Result + MetaData.FieldByName("COLUMN_NAME").AsString);
                    IndexName = MetaData.FieldByName("INDEX_NAME").AsString;
                    IndexSchema = MetaData.FieldByName("INDEX_SCHEMA").AsString;
                    MetaData.Next();
                }
                MetaData.Close();
            }
            finally {
                MetaData.Free();
            }
            return Result;
        }
        
        /// <summary>
        /// Raises an "operation not supported" error here; derived services override it.
        /// </summary>
        public virtual bool OpenNext() {
            throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SOperationNotSupported));
        }
        
        public virtual bool NeedParamValuesOnPrepare() {
            return false;
        }
        
        /// <summary>
        /// Wraps a non-empty name in the quote characters when QuoteNames is on, so Order becomes
        /// "Order"; otherwise the name is returned unchanged.
        /// </summary>
        public virtual string QuoteName([In] string AName) {
            string Result;
            if (FDataSet.Options.QuoteNames && !System.String.IsNullOrEmpty(AName)) {
                Result = (FLeftQuote.ToString() 
                            + (AName + FRightQuote.ToString()));
            }
            else {
                Result = AName;
            }
            return Result;
        }
        
        /// <summary>
        /// Trims the name, then removes one pair of quotes when it is at least 3 characters long
        /// and starts and ends with them. Copy is 1-based, so '"Order"' (length 7) gives Copy from
        /// 2 with length 5, which is Order. The empty quoted string "" (length 2) is left
        /// unchanged.
        /// </summary>
        public virtual string UnQuoteName([In] string AName) {
            int AStrLen;
            string Result = Borland.Vcl.Units.SysUtils.Trim(AName);
            AStrLen = ((Result == null) ? 0 : Result.Length);
            if (FDataSet.Options.QuoteNames && (AStrLen >= 3) && (Result[0] == FLeftQuote) && (Result[AStrLen - 1] == FRightQuote)) {
                Result = Borland.Delphi.Units.System.Copy(Result, 2, AStrLen - 2);
            }
            return Result;
        }
        
        [Browsable(false)]
        public TField IdentityField {
            get {
                return FIdentityField;
            }
        }
        
        [Browsable(false)]
        public TField KeyGeneratorField {
            get {
                return FKeyGeneratorField;
            }
        }
        
        [Browsable(false)]
        public int UpdatingTableInfoIdx {
            get {
                return FUpdatingTableInfoIdx;
            }
        }
        
        [Browsable(false)]
        public TCRTableInfo UpdatingTableInfo {
            get {
                return GetUpdatingTableInfo();
            }
        }
        
        [Browsable(false)]
        public TDADataSetUpdater Updater {
            get {
                return FUpdater;
            }
        }
        
        [Browsable(false)]
        public TDASQLGenerator SQLGenerator {
            get {
                return FSQLGenerator;
            }
        }

        /// <summary>
        /// Forces the static constructor of the DBAccess unit class to run before this class is
        /// used.
        /// </summary>
        static TDADataSetService() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
        }
        
        /// <summary>
        /// Returns true at the first field that is not read-only; a dataset with no fields gives
        /// false.
        /// </summary>
        private static bool IsAnyFieldCanBeModifiedExec([In] TDADataSetService Self) {
            int i;
            bool Result = false;
            int ii = 0;
            for (i = ii; (i <= Self.FDataSet.Fields.Count - 1); i += 1) {
                if (!Self.FDataSet.Fields.get_Fields(i).ReadOnly) {
                    Result = true;
                    break;
                }
            }
            return Result;
        }
        
        /// <summary>
        /// Follows ParentField links up to the top-level descriptor; a descriptor with no parent is
        /// returned as it is.
        /// </summary>
        private static TFieldDesc GetMasterDetailField(TFieldDesc FieldDesc) {
            TFieldDesc Result = FieldDesc;
            while (Result.ParentField != null) {
                Result = Result.ParentField;
            }
            return Result;
        }
    }
}
