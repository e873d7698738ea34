// Stands in for the VCL for .NET DB unit (Borland.Vcl.dll): TDataSet with its state machine, record buffers and cursor
// (the data itself comes from the Internal*/GetRecord/GetFieldData methods a descendant overrides), TField and its kinds,
// field and index definitions, TParam(s), TDataSource and the data links, TCustomConnection, EDatabaseError.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace Borland.Vcl
{
    public enum TFieldType
    {
        ftUnknown, ftString, ftSmallint, ftInteger, ftWord, ftBoolean, ftFloat, ftCurrency, ftBCD, ftDate, ftTime, ftDateTime,
        ftBytes, ftVarBytes, ftAutoInc, ftBlob, ftMemo, ftGraphic, ftFmtMemo, ftParadoxOle, ftDBaseOle, ftTypedBinary, ftCursor,
        ftFixedChar, ftWideString, ftLargeint, ftADT, ftArray, ftReference, ftDataSet, ftOraBlob, ftOraClob, ftVariant, ftInterface,
        ftIDispatch, ftGuid, ftTimeStamp, ftFMTBcd, ftFixedWideChar, ftWideMemo, ftOraTimeStamp, ftOraInterval
    }
    /// <summary>The blob subrange of TFieldType: converts to and from TFieldType both ways, as a Delphi subrange does.</summary>
    public struct TBlobType
    {
        public readonly TFieldType Value;
        public TBlobType(TFieldType v) { Value = v; }
        public static readonly TBlobType ftBlob = TFieldType.ftBlob, ftMemo = TFieldType.ftMemo, ftGraphic = TFieldType.ftGraphic, ftFmtMemo = TFieldType.ftFmtMemo,
            ftParadoxOle = TFieldType.ftParadoxOle, ftDBaseOle = TFieldType.ftDBaseOle, ftTypedBinary = TFieldType.ftTypedBinary, ftCursor = TFieldType.ftCursor,
            ftFixedChar = TFieldType.ftFixedChar, ftWideString = TFieldType.ftWideString, ftLargeint = TFieldType.ftLargeint, ftADT = TFieldType.ftADT,
            ftArray = TFieldType.ftArray, ftReference = TFieldType.ftReference, ftDataSet = TFieldType.ftDataSet, ftOraBlob = TFieldType.ftOraBlob,
            ftOraClob = TFieldType.ftOraClob, ftVariant = TFieldType.ftVariant, ftInterface = TFieldType.ftInterface, ftIDispatch = TFieldType.ftIDispatch,
            ftGuid = TFieldType.ftGuid, ftTimeStamp = TFieldType.ftTimeStamp, ftFMTBcd = TFieldType.ftFMTBcd, ftFixedWideChar = TFieldType.ftFixedWideChar, ftWideMemo = TFieldType.ftWideMemo;
        public static implicit operator TFieldType(TBlobType b) => b.Value;
        public static implicit operator TBlobType(TFieldType t) => new TBlobType(t);
        public static explicit operator TBlobType(int v) => new TBlobType((TFieldType)v);
        public static explicit operator uint(TBlobType b) => (uint)b.Value;
        public static explicit operator int(TBlobType b) => (int)b.Value;
        public static bool operator ==(TBlobType a, TBlobType b) => a.Value == b.Value;
        public static bool operator !=(TBlobType a, TBlobType b) => a.Value != b.Value;
        public override bool Equals(object o) => o is TBlobType b && b.Value == Value;
        public override int GetHashCode() => (int)Value;
        public override string ToString() => Value.ToString();
    }
    public enum TDataSetState { dsInactive, dsBrowse, dsEdit, dsInsert, dsSetKey, dsCalcFields, dsFilter, dsNewValue, dsOldValue, dsCurValue, dsBlockRead, dsInternalCalc, dsOpening }
    public enum TDataEvent { deFieldChange, deRecordChange, deDataSetChange, deDataSetScroll, deLayoutChange, deUpdateRecord, deUpdateState, deCheckBrowseMode, dePropertyChange, deFieldListChange, deFocusControl, deParentScroll, deConnectChange, deReconcileError, deDisabledStateChange }
    public enum TFieldKind { fkData, fkCalculated, fkLookup, fkInternalCalc, fkAggregate }
    public enum TParamType { ptUnknown, ptInput, ptOutput, ptInputOutput, ptResult }
    public enum TUpdateKind { ukModify, ukInsert, ukDelete }
    public enum TUpdateAction { uaFail, uaAbort, uaSkip, uaRetry, uaApplied }
    public enum TUpdateStatus { usUnmodified, usModified, usInserted, usDeleted }
    [Flags] public enum TUpdateStatusSet { usUnmodified = 1, usModified = 2, usInserted = 4, usDeleted = 8 }
    public enum TUpdateRecordType { rtModified, rtInserted, rtDeleted, rtUnmodified }
    public enum TUpdateRecordTypes { rtModified = 1, rtInserted = 2, rtDeleted = 4, rtUnmodified = 8 }
    public enum TUpdateMode { upWhereAll, upWhereChanged, upWhereKeyOnly }
    public enum TGetMode { gmCurrent, gmNext, gmPrior }
    public enum TGetResult { grOK, grBOF, grEOF, grError }
    public enum TBookmarkFlag { bfCurrent, bfBOF, bfEOF, bfInserted }
    public enum TBlobStreamMode { bmRead, bmWrite, bmReadWrite }
    public enum TDataAction { daFail, daAbort, daRetry }
    [Flags] public enum TResyncMode { rmExact = 1, rmCenter = 2 }
    [Flags] public enum TLocateOptions { loCaseInsensitive = 1, loPartialKey = 2 }
    [Flags] public enum TFilterOptions { foCaseInsensitive = 1, foNoPartialCompare = 2 }
    [Flags] public enum TIndexOptions { ixPrimary = 1, ixUnique = 2, ixDescending = 4, ixCaseInsensitive = 8, ixExpression = 16, ixNonMaintained = 32 }
    [Flags] public enum TFieldAttributes { faHiddenCol = 1, faReadonly = 2, faRequired = 4, faLink = 8, faUnNamed = 16, faFixed = 32 }
    [Flags] public enum TProviderFlags { pfInUpdate = 1, pfInWhere = 2, pfInKey = 4, pfHidden = 8 }
    [Flags] public enum TAutoRefreshFlag { arDefault = 1, arAutoInc = 2 }

    public delegate void TDataSetNotifyEvent(TDataSet DataSet);
    public delegate void TDataSetErrorEvent(TDataSet DataSet, EDatabaseError E, ref TDataAction Action);
    public delegate void TFilterRecordEvent(TDataSet DataSet, ref bool Accept);
    public delegate void TFieldNotifyEvent(TField Sender);
    public delegate void TFieldGetTextEvent(TField Sender, ref string Text, bool DisplayText);
    public delegate void TFieldSetTextEvent(TField Sender, string Text);
    public delegate void TConnectChangeEvent(object Sender, bool Connecting);
    public delegate void TLoginEvent(object Sender, string Username, string Password);
    public delegate void TDataChangeEvent(object Sender, TField Field);

    public class EDatabaseError : Exception
    {
        public EDatabaseError(string Msg) : base(Msg) { }
        public EDatabaseError(string Msg, Exception inner) : base(Msg, inner) { }
        public class __n39a486dc23cae4b577812dc3 : __na21253d601aa31a4612b438b
        {
            public static __n39a486dc23cae4b577812dc3 __nb235c1e93c71e7796b98d39c = new __n39a486dc23cae4b577812dc3();
            public __n39a486dc23cae4b577812dc3() : base(typeof(EDatabaseError)) { }
        }
    }
    public class EUpdateError : EDatabaseError { public EUpdateError(string Msg) : base(Msg) { } }

    /// <summary>Record buffers kept by a dataset (unmanaged memory of the size the descendant asks for).</summary>
    public class TDBBufferList : List<IntPtr> { }

    // ---- definitions ----
    public class TNamedItem : TCollectionItem
    {
        string name = "";
        public TNamedItem(TCollection Collection) : base(Collection) { }
        public string Name { get => name; set => SetDisplayName(value); }
        protected internal override string GetDisplayName() => name;
        protected internal override void SetDisplayName(string Value) { name = Value ?? ""; Changed(false); }
    }
    public class TDefCollection : TOwnedCollection
    {
        public TDefCollection(TDataSet ADataSet, MarshalByRefObject AOwner, Type AClass) : base(AOwner, AClass) { DataSet = ADataSet; }
        public TDataSet DataSet { get; }
        public bool Updated { get; set; }
        public int IndexOf(string AName) { for (int i = 0; i < Count; i++) if (string.Equals(((TNamedItem)get_Items(i)).Name, AName, StringComparison.OrdinalIgnoreCase)) return i; return -1; }
        public TNamedItem Find(string AName) { int i = IndexOf(AName); return i < 0 ? null : (TNamedItem)get_Items(i); }
        protected internal override void Update(TCollectionItem Item) { Updated = false; }
    }
    public class TFieldDef : TNamedItem
    {
        public TFieldDef(TCollection Collection) : base(Collection) { }
        public TFieldDef(TFieldDefs Owner, string Name, TFieldType DataType, int Size, bool Required, int FieldNo) : base(Owner)
        { this.Name = Name; this.DataType = DataType; this.Size = Size; this.Required = Required; this.FieldNo = FieldNo; }
        public TFieldType DataType { get; set; }
        public int Size { get; set; }
        public int Precision { get; set; }
        public bool Required { get => (Attributes & TFieldAttributes.faRequired) != 0; set => Attributes = value ? Attributes | TFieldAttributes.faRequired : Attributes & ~TFieldAttributes.faRequired; }
        public TFieldAttributes Attributes { get; set; }
        public int FieldNo { get; set; }
        public bool InternalCalcField { get; set; }
        public TFieldDefs ChildDefs => childDefs ??= new TFieldDefs(this);
        TFieldDefs childDefs;
        public bool HasChildDefs => childDefs != null && childDefs.Count > 0;
        public TField CreateField(Component Owner, TObjectField ParentField = null, string FieldName = "", bool CreateChildren = true)
        {
            var ds = ((TFieldDefs)Collection).DataSet;
            var f = ds.CreateFieldOfType(DataType, Owner);
            f.Size = Size; f.FieldName = string.IsNullOrEmpty(FieldName) ? Name : FieldName; f.Required = Required;
            f.FieldNo = FieldNo;
            if ((Attributes & TFieldAttributes.faReadonly) != 0) f.ReadOnly = true;
            if (f is TBCDField b) b.Precision = Precision;
            if (f is TFMTBCDField fb) fb.Precision = Precision;
            if (InternalCalcField) f.FieldKind = TFieldKind.fkInternalCalc;
            if (ParentField != null) f.ParentField = ParentField; else f.DataSet = ds;
            return f;
        }
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TFieldDef d) { Name = d.Name; DataType = d.DataType; Size = d.Size; Precision = d.Precision; Attributes = d.Attributes; FieldNo = d.FieldNo; InternalCalcField = d.InternalCalcField; }
            else base.Assign(Source);
        }
    }
    public class TFieldDefs : TDefCollection
    {
        public TFieldDefs(MarshalByRefObject AOwner) : base(AOwner as TDataSet ?? ((AOwner as TFieldDef)?.Collection as TFieldDefs)?.DataSet, AOwner, typeof(TFieldDef)) { }
        public new TFieldDef get_Items(int Index) => (TFieldDef)base.get_Items(Index);
        public new TFieldDef this[int Index] => get_Items(Index);
        public new TFieldDef Find(string Name) => (TFieldDef)base.Find(Name) ?? throw new EDatabaseError($"Field '{Name}' not found");
        public TFieldDef AddFieldDef() => (TFieldDef)Add();
        /// <summary>Whether the definitions include the hidden (internal) fields.</summary>
        public bool HiddenFields { get; set; }
        public void Add(string Name, TFieldType DataType, int Size = 0, bool Required = false) =>
            new TFieldDef(this, Name, DataType, Size, Required, Count + 1);
        public void Update() { if (DataSet != null && !Updated) { DataSet.InitFieldDefsInternal(); Updated = true; } }
    }
    public class TIndexDef : TNamedItem
    {
        public TIndexDef(TCollection Collection) : base(Collection) { }
        public TIndexDef(TIndexDefs Owner, string Name, string Fields, TIndexOptions Options) : base(Owner) { this.Name = Name; this.Fields = Fields; this.Options = Options; }
        public string Fields { get; set; } = "";
        public string DescFields { get; set; } = "";
        public string CaseInsFields { get; set; } = "";
        public string Expression { get; set; } = "";
        public TIndexOptions Options { get; set; }
    }
    public class TIndexDefs : TDefCollection
    {
        public TIndexDefs(TDataSet ADataSet) : base(ADataSet, ADataSet, typeof(TIndexDef)) { }
        public new TIndexDef get_Items(int Index) => (TIndexDef)base.get_Items(Index);
        public new TIndexDef this[int Index] => get_Items(Index);
        public TIndexDef AddIndexDef() => (TIndexDef)Add();
        public void Add(string Name, string Fields, TIndexOptions Options) => new TIndexDef(this, Name, Fields, Options);
        public void Update() { }
    }

    /// <summary>The fields of a dataset, in order.</summary>
    public class TFields : TPersistent, IEnumerable
    {
        protected internal readonly List<TField> FList = new List<TField>();
        public TFields(TDataSet ADataSet) { DataSet = ADataSet; }
        public TDataSet DataSet { get; }
        public int Count => FList.Count;
        public TField this[int Index] { get => get_Fields(Index); }
        public TField get_Fields(int Index) { if (Index < 0 || Index >= FList.Count) throw new EListError($"List index out of bounds ({Index})"); return FList[Index]; }
        public void Add(TField Field) { FList.Add(Field); Changed(); }
        public void Remove(TField Field) { FList.Remove(Field); Changed(); }
        public void Clear() { foreach (var f in FList.ToArray()) f.Dispose(); FList.Clear(); Changed(); }
        public int IndexOf(TField Field) => FList.IndexOf(Field);
        public TField FindField(string FieldName) => FList.Find(f => string.Equals(f.FieldName, FieldName, StringComparison.OrdinalIgnoreCase));
        public TField FieldByName(string FieldName) => FindField(FieldName) ?? throw new EDatabaseError($"Field '{FieldName}' not found");
        public TField FieldByNumber(int FieldNo) => FList.Find(f => f.FieldNo == FieldNo);
        public void GetFieldNames(TStrings List) { List.BeginUpdate(); try { List.Clear(); foreach (var f in FList) List.Add(f.FieldName); } finally { List.EndUpdate(); } }
        protected internal virtual void Changed() { if (DataSet != null && (TComponentHelper.get_ComponentState(DataSet) & TComponentState.csDestroying) == 0) DataSet.DataEvent(TDataEvent.deFieldListChange, null); }
        public IEnumerator GetEnumerator() => FList.GetEnumerator();
    }
    public class TFieldList : TFields { public TFieldList(TDataSet ADataSet) : base(ADataSet) { } }
}
