// Stands in for TDataSet of the VCL for .NET DB unit (Borland.Vcl.dll): state, record buffers (unmanaged memory whose layout
// the descendant owns), the cursor (First/Next/Prior/Last through GetRecord), edit/insert/post/cancel/delete with their
// events, field creation from the field definitions, data links, bookmarks, Locate/Lookup and filtering.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace Borland.Vcl
{
    public partial class TDataSet : TComponent
    {
        protected internal TDataSetState FState = TDataSetState.dsInactive;
        protected internal readonly TDBBufferList FBuffers = new TDBBufferList();
        protected internal int FBufferCount, FRecordCount, FActiveRecord;
        protected internal bool FBOF = true, FEOF = true, FDefaultFields, FInternalCalcFields, FFiltered, FModified;
        protected internal IntPtr FCalcBuffer, FTempBuffer;
        protected internal int FRecordSize, FCalcFieldsSize;
        int disableCount; TDataSetState disableState; bool streamedActive, designActive;
        readonly List<TDataSource> dataSources = new List<TDataSource>();
        public TDataSet() : this(null) { }
        public TDataSet(Component AOwner) : base(AOwner)
        {
            Fields = new TFields(this); AggFields = new TFields(this); FieldDefs = new TFieldDefs(this); IndexDefs = new TIndexDefs(this);
            FieldDefList = new TFields(this); FieldList = new TFieldList(this);
        }
        public TFields Fields { get; }
        /// <summary>The design-time designer attached to the dataset (its fields editor), if any.</summary>
        public TDataSetDesigner Designer { get; internal set; }
        public TFields AggFields { get; }
        public TFieldList FieldList { get; }
        public TFields FieldDefList { get; }
        public TFieldDefs FieldDefs { get; }
        public TIndexDefs IndexDefs { get; }
        public TDataSetState State => FState;
        public bool Bof => FBOF;
        public bool Eof => FEOF;
        public bool Modified => FModified;
        public bool DefaultFields => FDefaultFields;
        public int FieldCount => Fields.Count;
        public TField get_Fields(int Index) => Fields.get_Fields(Index);
        public int BufferCount => FBufferCount;
        public int ActiveRecord => FActiveRecord;
        public TDataSource DataSource => GetDataSource();
        protected internal virtual TDataSource GetDataSource() => null;
        public string Filter { get => filterText; set => SetFilterText(value); }
        string filterText = "";
        public TFilterOptions FilterOptions { get; set; }
        public bool Filtered { get => FFiltered; set => SetFiltered(value); }
        public bool AutoCalcFields { get; set; } = true;
        public bool ObjectView { get; set; }
        public int BlockReadSize { get; set; }
        public TDataSetNotifyEvent BeforeOpen, AfterOpen, BeforeClose, AfterClose, BeforeInsert, AfterInsert, BeforeEdit, AfterEdit,
            BeforePost, AfterPost, BeforeCancel, AfterCancel, BeforeDelete, AfterDelete, BeforeScroll, AfterScroll, BeforeRefresh, AfterRefresh,
            OnCalcFields, OnNewRecord;
        public TDataSetErrorEvent OnDeleteError, OnEditError, OnPostError;
        public TFilterRecordEvent OnFilterRecord;

        // ---- what a descendant supplies ----
        protected internal virtual IntPtr AllocRecordBuffer() => IntPtr.Zero;
        protected internal virtual void FreeRecordBuffer(ref IntPtr Buffer) { Buffer = IntPtr.Zero; }
        protected internal virtual TGetResult GetRecord(IntPtr Buffer, TGetMode GetMode, bool DoCheck) => TGetResult.grEOF;
        protected internal virtual int GetRecordSize() => FRecordSize;
        protected internal virtual void InternalOpen() { }
        protected internal virtual void InternalClose() { }
        protected internal virtual bool IsCursorOpen() => false;
        protected internal virtual void InternalInitFieldDefs() { }
        protected internal virtual void InternalFirst() { }
        protected internal virtual void InternalLast() { }
        protected internal virtual void InternalInitRecord(IntPtr Buffer) { }
        protected internal virtual void InternalAddRecord(IntPtr Buffer, bool Append) { }
        protected internal virtual void InternalDelete() { }
        protected internal virtual void InternalPost() { CheckRequiredFields(); }
        protected internal virtual void InternalCancel() { }
        protected internal virtual void InternalEdit() { }
        protected internal virtual void InternalInsert() { }
        protected internal virtual void InternalRefresh() { }
        protected internal virtual void InternalHandleException() => throw new EDatabaseError("Unhandled dataset exception");
        protected internal virtual void InternalSetToRecord(IntPtr Buffer) { }
        protected internal virtual void InternalGotoBookmark(byte[] Bookmark) { }
        protected internal virtual void InternalInitFields() { }
        protected internal virtual void GetBookmarkData(IntPtr Buffer, ref byte[] Data) { }
        protected internal virtual void SetBookmarkData(IntPtr Buffer, byte[] Data) { }
        protected internal virtual TBookmarkFlag GetBookmarkFlag(IntPtr Buffer) => TBookmarkFlag.bfCurrent;
        protected internal virtual void SetBookmarkFlag(IntPtr Buffer, TBookmarkFlag Value) { }
        protected internal virtual int GetBookmarkSize() => 0;
        public virtual bool GetFieldData(TField Field, IntPtr Buffer) => false;
        public virtual bool GetFieldData(TField Field, IntPtr Buffer, bool NativeFormat) => GetFieldData(Field, Buffer);
        protected internal virtual void SetFieldData(TField Field, IntPtr Buffer) { }
        protected internal virtual void SetFieldData(TField Field, IntPtr Buffer, bool NativeFormat) => SetFieldData(Field, Buffer);
        protected internal virtual void ClearCalcFields(IntPtr Buffer) { }
        protected internal virtual void CalculateFields(IntPtr Buffer) { if (OnCalcFields != null && AutoCalcFields) OnCalcFields(this); }
        public virtual int RecordCount => GetRecordCount();
        protected internal virtual int GetRecordCount() => -1;
        public virtual int RecNo { get => GetRecNo(); set => SetRecNo(value); }
        protected internal virtual int GetRecNo() => -1;
        protected internal virtual void SetRecNo(int Value) { }
        protected internal virtual bool GetCanModify() => true;
        public bool CanModify => GetCanModify();
        public virtual bool IsSequenced() => true;
        public virtual TStream CreateBlobStream(TField Field, TBlobStreamMode Mode) => null;
        public virtual bool BookmarkValid(byte[] Bookmark) => false;
        public virtual int CompareBookmarks(byte[] Bookmark1, byte[] Bookmark2) => 0;
        protected internal virtual TFieldType GetFieldType(ushort DataType) => (TFieldType)DataType;

        // ---- buffers ----
        public IntPtr ActiveBuffer() => FActiveRecord < FRecordCount || FState == TDataSetState.dsInsert ? FBuffers[Math.Min(FActiveRecord, FBuffers.Count - 1)] : IntPtr.Zero;
        protected internal IntPtr GetActiveRecBuf() => FState == TDataSetState.dsCalcFields ? FCalcBuffer : ActiveBuffer();
        protected internal virtual void SetBufListSize(int Value)
        {
            while (FBuffers.Count < Value + 1) FBuffers.Add(AllocRecordBuffer());
            while (FBuffers.Count > Value + 1) { var b = FBuffers[FBuffers.Count - 1]; FreeRecordBuffer(ref b); FBuffers.RemoveAt(FBuffers.Count - 1); }
            FBufferCount = Value;
        }
        protected internal virtual void SetBufferCount(int Value) => SetBufListSize(Math.Max(1, Value));
        void FreeBuffers() { SetBufListSizeZero(); if (FCalcBuffer != IntPtr.Zero) FreeRecordBuffer(ref FCalcBuffer); }
        void SetBufListSizeZero() { foreach (var x in FBuffers.ToArray()) { var b = x; FreeRecordBuffer(ref b); } FBuffers.Clear(); FBufferCount = 0; FRecordCount = 0; FActiveRecord = 0; }
        IntPtr TempBuffer => FBuffers[FBuffers.Count - 1];
        bool Fetch(IntPtr buf, TGetMode mode)
        {
            var r = GetRecord(buf, mode, true);
            if (r == TGetResult.grOK && FFiltered && OnFilterRecord != null)
                while (r == TGetResult.grOK) { bool accept = true; var st = FState; FState = TDataSetState.dsFilter; try { OnFilterRecord(this, ref accept); } finally { FState = st; } if (accept) break; r = GetRecord(buf, mode == TGetMode.gmCurrent ? TGetMode.gmNext : mode, true); }
            if (r == TGetResult.grOK) { GetCalcFields(buf); return true; }
            return false;
        }
        protected internal virtual void GetCalcFields(IntPtr Buffer)
        {
            if (FCalcFieldsSize > 0 || FInternalCalcFields)
            {
                var st = FState; FState = TDataSetState.dsCalcFields; var keep = FCalcBuffer; FCalcBuffer = Buffer;
                try { ClearCalcFields(Buffer); CalculateFields(Buffer); } finally { FState = st; FCalcBuffer = keep; }
            }
        }
        protected internal virtual bool GetNextRecord() { if (!Fetch(FBuffers[0], TGetMode.gmNext)) return false; FRecordCount = 1; FActiveRecord = 0; return true; }
        protected internal virtual bool GetPriorRecord() { if (!Fetch(FBuffers[0], TGetMode.gmPrior)) return false; FRecordCount = 1; FActiveRecord = 0; return true; }
        /// <summary>Re-reads the current record.</summary>
        public virtual void Resync(TResyncMode Mode)
        {
            if (Fetch(FBuffers[0], TGetMode.gmCurrent)) FRecordCount = 1;
            else if (Fetch(FBuffers[0], TGetMode.gmNext) || Fetch(FBuffers[0], TGetMode.gmPrior)) FRecordCount = 1;
            else { FRecordCount = 0; FBOF = FEOF = true; }
            FActiveRecord = 0;
            DataEvent(TDataEvent.deDataSetChange, null);
        }
        public void UpdateCursorPos() { if (FRecordCount > 0) InternalSetToRecord(ActiveBuffer()); }
        public void CursorPosChanged() { }

        // ---- open/close ----
        public bool Active { get => FState != TDataSetState.dsInactive && FState != TDataSetState.dsOpening; set => SetActive(value); }
        protected internal virtual void SetActive(bool Value)
        {
            if ((ComponentState & TComponentState.csReading) != 0) { streamedActive = Value; return; }
            if (Active == Value) return;
            if (Value)
            {
                DoBeforeOpen();
                try { OpenCursor(false); } catch { if (FState != TDataSetState.dsInactive) CloseCursor(); SetState(TDataSetState.dsInactive); throw; }
                SetState(TDataSetState.dsBrowse);
                DoAfterOpen();
            }
            else
            {
                if ((ComponentState & TComponentState.csDestroying) == 0) DoBeforeClose();
                SetState(TDataSetState.dsInactive);
                CloseCursor();
                if ((ComponentState & TComponentState.csDestroying) == 0) DoAfterClose();
            }
        }
        public void Open() => Active = true;
        public void Close() => Active = false;
        /// <summary>Opens the descendant's cursor, creates the default fields and reads the first record.</summary>
        protected internal virtual void OpenCursor(bool InfoQuery)
        {
            SetState(TDataSetState.dsOpening);
            if (InfoQuery) InternalInitFieldDefs();
            else
            {
                InternalOpen();
                FRecordSize = GetRecordSize();
                SetBufListSize(1);
                if (FCalcBuffer == IntPtr.Zero) FCalcBuffer = AllocRecordBuffer();
                First();
            }
        }
        protected internal virtual void CloseCursor() { FreeBuffers(); InternalClose(); FBOF = FEOF = true; }
        protected internal void DoInternalOpen() => InternalOpen();
        /// <summary>Builds TField objects for every field definition (used by descendants in InternalOpen).</summary>
        protected internal virtual void CreateFields()
        {
            for (int i = 0; i < FieldDefs.Count; i++)
            {
                var d = FieldDefs.get_Items(i);
                if (d.DataType != TFieldType.ftUnknown && FindField(d.Name) == null) d.CreateField(this);
            }
        }
        protected internal virtual void DestroyFields() => Fields.Clear();
        protected internal void BindFields(bool Binding)
        {
            FCalcFieldsSize = 0; FInternalCalcFields = false;
            foreach (TField f in Fields.FList)
            {
                if (f.FieldKind == TFieldKind.fkData && Binding && f.FieldNo <= 0) { var d = FieldDefs.IndexOf(f.FieldName); if (d >= 0) f.FieldNo = FieldDefs.get_Items(d).FieldNo; }
                if (f.FieldKind == TFieldKind.fkCalculated || f.FieldKind == TFieldKind.fkLookup) { f.Offset = FCalcFieldsSize; FCalcFieldsSize += f.DataSize + 1; }
                if (f.FieldKind == TFieldKind.fkInternalCalc) FInternalCalcFields = true;
            }
        }
        internal void InitFieldDefsInternal() { InternalInitFieldDefs(); }
        protected internal virtual void InitFieldDefs() { if (IsCursorOpen()) InternalInitFieldDefs(); else { SetState(TDataSetState.dsOpening); try { OpenCursor(true); } finally { CloseCursor(); SetState(TDataSetState.dsInactive); } } }
        public void FieldDefsUpdate() => FieldDefs.Update();
        protected internal virtual TField CreateFieldOfType(TFieldType t, Component Owner)
        {
            var cls = GetFieldClass(t);
            var type = cls?.InstanceType() ?? throw new EDatabaseError($"Field type {t} is not supported");
            return (TField)Activator.CreateInstance(type, Owner);
        }
        protected internal virtual TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(TFieldType FieldType) => TField.ClassFor(FieldType);
        protected internal virtual void CheckFieldCompatibility(TField Field, TFieldDef FieldDef) { }

        // ---- state and events ----
        protected internal void SetState(TDataSetState Value)
        {
            if (FState == Value) return;
            FState = Value; FModified = false;
            DataEvent(TDataEvent.deUpdateState, null);
        }
        public void CheckActive() { if (!Active) throw new EDatabaseError($"{Name}: Cannot perform this operation on a closed dataset"); }
        protected internal virtual void CheckInactive()
        {
            if (!Active) return;
            if ((ComponentState & (TComponentState.csUpdating | TComponentState.csDesigning)) != 0) { Close(); return; }
            throw new EDatabaseError($"{Name}: Cannot perform this operation on an open dataset");
        }
        public virtual void CheckBrowseMode()
        {
            CheckActive();
            DataEvent(TDataEvent.deCheckBrowseMode, null);
            if (FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert) { UpdateRecord(); if (FModified) Post(); else Cancel(); }
            else if (FState == TDataSetState.dsSetKey) Post();
        }
        protected internal virtual void DoBeforeOpen() => BeforeOpen?.Invoke(this);
        protected internal virtual void DoAfterOpen() { AfterOpen?.Invoke(this); if (!IsEmpty) DoAfterScroll(); }
        protected internal virtual void DoBeforeClose() => BeforeClose?.Invoke(this);
        protected internal virtual void DoAfterClose() => AfterClose?.Invoke(this);
        protected internal virtual void DoBeforeInsert() => BeforeInsert?.Invoke(this);
        protected internal virtual void DoAfterInsert() => AfterInsert?.Invoke(this);
        protected internal virtual void DoBeforeEdit() => BeforeEdit?.Invoke(this);
        protected internal virtual void DoAfterEdit() => AfterEdit?.Invoke(this);
        protected internal virtual void DoBeforePost() => BeforePost?.Invoke(this);
        protected internal virtual void DoAfterPost() => AfterPost?.Invoke(this);
        protected internal virtual void DoBeforeCancel() => BeforeCancel?.Invoke(this);
        protected internal virtual void DoAfterCancel() => AfterCancel?.Invoke(this);
        protected internal virtual void DoBeforeDelete() => BeforeDelete?.Invoke(this);
        protected internal virtual void DoAfterDelete() => AfterDelete?.Invoke(this);
        protected internal virtual void DoBeforeScroll() => BeforeScroll?.Invoke(this);
        protected internal virtual void DoAfterScroll() => AfterScroll?.Invoke(this);
        protected internal virtual void DoBeforeRefresh() => BeforeRefresh?.Invoke(this);
        protected internal virtual void DoAfterRefresh() => AfterRefresh?.Invoke(this);
        protected internal virtual void DoOnNewRecord() => OnNewRecord?.Invoke(this);
        /// <summary>Tells the data sources (and through them the data links) about a change.</summary>
        protected internal virtual void DataEvent(TDataEvent Event, object Info)
        {
            Designer?.DataEvent(Event, Info);
            if (Event == TDataEvent.deFieldChange && Info is TField f) { FModified = true; if (f.FieldKind == TFieldKind.fkData && FCalcFieldsSize > 0 && AutoCalcFields) GetCalcFields(ActiveBuffer()); }
            if (disableCount > 0 && Event != TDataEvent.deUpdateState) return;
            foreach (var ds in dataSources.ToArray()) ds.DataEvent(Event, Info);
        }
        internal void AddDataSource(TDataSource ds) { if (!dataSources.Contains(ds)) dataSources.Add(ds); }
        internal void RemoveDataSource(TDataSource ds) => dataSources.Remove(ds);
        public void DisableControls() { if (disableCount++ == 0) disableState = FState; }
        public void EnableControls()
        {
            if (disableCount == 0 || --disableCount > 0) return;
            DataEvent(disableState != FState ? TDataEvent.deUpdateState : TDataEvent.deDataSetChange, null);
            if (disableState != FState) DataEvent(TDataEvent.deDataSetChange, null);
        }
        public bool ControlsDisabled() => disableCount > 0;
        public bool IsLinkedTo(TDataSource DataSource) { for (var d = DataSource; d != null; d = d.DataSet?.DataSource) if (d.DataSet == this) return true; return false; }

        // ---- navigation ----
        public void First()
        {
            CheckBrowseModeIfActive(); DoBeforeScroll();
            InternalFirst(); FRecordCount = 0; FActiveRecord = 0;
            bool got = FBuffers.Count > 0 && GetNextRecord();
            FBOF = true; FEOF = !got;
            DataEvent(TDataEvent.deDataSetChange, null); DoAfterScroll();
        }
        public void Last()
        {
            CheckBrowseModeIfActive(); DoBeforeScroll();
            InternalLast(); FRecordCount = 0; FActiveRecord = 0;
            bool got = FBuffers.Count > 0 && GetPriorRecord();
            FEOF = true; FBOF = !got;
            DataEvent(TDataEvent.deDataSetChange, null); DoAfterScroll();
        }
        void CheckBrowseModeIfActive() { if (FState != TDataSetState.dsOpening) CheckBrowseMode(); }
        public void Next() => MoveBy(1);
        public void Prior() => MoveBy(-1);
        /// <summary>Moves Distance records; returns how many it moved. Sets Eof/Bof at the ends.</summary>
        public int MoveBy(int Distance)
        {
            CheckBrowseMode();
            if (Distance == 0 || (Distance > 0 && FEOF) || (Distance < 0 && FBOF)) return 0;
            DoBeforeScroll(); FBOF = FEOF = false; int moved = 0;
            UpdateCursorPos();
            while (Distance > 0) { if (!GetNextRecord()) { FEOF = true; Resync0(); break; } moved++; Distance--; }
            while (Distance < 0) { if (!GetPriorRecord()) { FBOF = true; Resync0(); break; } moved--; Distance++; }
            DataEvent(TDataEvent.deDataSetScroll, moved);
            DoAfterScroll();
            return moved;
        }
        void Resync0() { if (FRecordCount > 0) Fetch(FBuffers[0], TGetMode.gmCurrent); }
        public bool IsEmpty => FBOF && FEOF || FRecordCount == 0 && FState != TDataSetState.dsInsert;
        public bool FindFirst() { First(); return !FEOF; }
        public bool FindNext() { if (FEOF) return false; Next(); return !FEOF; }
        public virtual void Refresh()
        {
            CheckBrowseMode(); DoBeforeRefresh(); UpdateCursorPos(); InternalRefresh(); Resync(0); DoAfterRefresh();
        }

        // ---- editing ----
        public void Edit()
        {
            if (FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert) return;
            if (IsEmpty) { Insert(); return; }
            CheckBrowseMode();
            if (!CanModify) throw new EDatabaseError($"{Name}: Cannot modify a read-only dataset");
            DoBeforeEdit(); UpdateCursorPos();
            try { InternalEdit(); } catch (EDatabaseError e) { if (!HandleError(OnEditError, e)) throw; return; }
            SetState(TDataSetState.dsEdit); DataEvent(TDataEvent.deRecordChange, null); DoAfterEdit();
        }
        public void Insert() => BeginInsertAppend(false);
        public void Append() => BeginInsertAppend(true);
        void BeginInsertAppend(bool append)
        {
            CheckBrowseMode();
            if (!CanModify) throw new EDatabaseError($"{Name}: Cannot modify a read-only dataset");
            DoBeforeInsert(); DoBeforeScroll();
            if (append) InternalLast(); else UpdateCursorPos();
            if (FBuffers.Count == 0) SetBufListSize(1);
            var buf = FBuffers[0];
            InternalInitRecord(buf); ClearCalcFields(buf);
            SetBookmarkFlag(buf, append ? TBookmarkFlag.bfEOF : TBookmarkFlag.bfInserted);
            FActiveRecord = 0;
            InternalInsert();
            SetState(TDataSetState.dsInsert);
            try { DoOnNewRecord(); } catch { UpdateCursorPos(); FreeFieldBuffers(); SetState(TDataSetState.dsBrowse); Resync(0); throw; }
            FModified = false;
            DataEvent(TDataEvent.deDataSetChange, null); DoAfterInsert(); DoAfterScroll();
        }
        public virtual void Post()
        {
            UpdateRecord();
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) { if (FState == TDataSetState.dsSetKey) { SetState(TDataSetState.dsBrowse); } return; }
            DataEvent(TDataEvent.deCheckBrowseMode, null);
            DoBeforePost();
            try { InternalPost(); } catch (EDatabaseError e) { if (!HandleError(OnPostError, e)) throw; return; }
            FreeFieldBuffers(); SetState(TDataSetState.dsBrowse); Resync(0); DoAfterPost();
        }
        public virtual void Cancel()
        {
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) return;
            DataEvent(TDataEvent.deCheckBrowseMode, null);
            DoBeforeCancel();
            bool wasInsert = FState == TDataSetState.dsInsert;
            UpdateCursorPos(); InternalCancel(); FreeFieldBuffers(); SetState(TDataSetState.dsBrowse);
            if (wasInsert) Resync(0); else { Resync0(); DataEvent(TDataEvent.deRecordChange, null); }
            DoAfterCancel();
        }
        public void Delete()
        {
            CheckActive();
            if (FState == TDataSetState.dsInsert) { Cancel(); return; }
            if (IsEmpty) throw new EDatabaseError($"{Name}: Cannot perform this operation on an empty dataset");
            DataEvent(TDataEvent.deCheckBrowseMode, null); DoBeforeDelete(); DoBeforeScroll();
            UpdateCursorPos();
            try { InternalDelete(); } catch (EDatabaseError e) { if (!HandleError(OnDeleteError, e)) throw; return; }
            FreeFieldBuffers(); SetState(TDataSetState.dsBrowse); Resync(0); DoAfterDelete(); DoAfterScroll();
        }
        bool HandleError(TDataSetErrorEvent handler, EDatabaseError e)
        {
            if (handler == null) return false;
            var action = TDataAction.daFail; handler(this, e, ref action);
            if (action == TDataAction.daAbort) throw new EAbort();
            return false;
        }
        public void UpdateRecord()
        {
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert && FState != TDataSetState.dsSetKey) throw new EDatabaseError($"{Name}: Dataset not in edit or insert mode");
            DataEvent(TDataEvent.deUpdateRecord, null);
        }
        protected internal void CheckRequiredFields()
        {
            foreach (var f in Fields.FList)
                if (f.Required && !f.ReadOnly && f.FieldKind == TFieldKind.fkData && f.IsNull) { f.FocusControl(); throw new EDatabaseError($"Field '{f.DisplayName}' must have a value"); }
        }
        void FreeFieldBuffers() { foreach (var f in Fields.FList) f.FreeBuffers(); }
        public void ClearFields() { if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) throw new EDatabaseError($"{Name}: Dataset not in edit or insert mode"); InternalInitRecord(ActiveBuffer()); DataEvent(TDataEvent.deRecordChange, null); }
        public void AppendRecord(object[] Values) => InsertRecordValues(Values, true);
        public void InsertRecord(object[] Values) => InsertRecordValues(Values, false);
        void InsertRecordValues(object[] Values, bool append) { BeginInsertAppend(append); SetFields(Values); Post(); }
        public void SetFields(object[] Values) { for (int i = 0; i < Values.Length && i < Fields.Count; i++) if (Values[i] != null) Fields.get_Fields(i).Value = Values[i]; }

        // ---- fields ----
        public TField FindField(string FieldName) => Fields.FindField(FieldName);
        public TField FieldByName(string FieldName) => FindField(FieldName) ?? throw new EDatabaseError($"{Name}: Field '{FieldName}' not found");
        public TField FieldByNumber(int FieldNo) => Fields.FieldByNumber(FieldNo);
        public void GetFieldNames(TStrings List) => Fields.GetFieldNames(List);
        /// <summary>The fields named in a ';'-separated list.</summary>
        public void GetFieldList(TList List, string FieldNames) { foreach (var n in SplitNames(FieldNames)) List.Add(FieldByName(n)); }
        internal static IEnumerable<string> SplitNames(string s) { foreach (var p in (s ?? "").Split(';')) { var t = p.Trim(); if (t.Length > 0) yield return t; } }
        public object get_FieldValues(string FieldName) => FieldByName(FieldName).Value;
        public void set_FieldValues(string FieldName, object Value) => FieldByName(FieldName).Value = Value;

        // ---- bookmarks ----
        public byte[] Bookmark { get => GetBookmark(); set => GotoBookmark(value); }
        public virtual byte[] GetBookmark()
        {
            if (FRecordCount == 0 || GetBookmarkFlag(ActiveBuffer()) != TBookmarkFlag.bfCurrent) return null;
            var b = new byte[GetBookmarkSize()]; GetBookmarkData(ActiveBuffer(), ref b); return b;
        }
        public void GotoBookmark(byte[] Bookmark)
        {
            if (Bookmark == null) return;
            CheckBrowseMode(); DoBeforeScroll(); InternalGotoBookmark(Bookmark); Resync(TResyncMode.rmExact | TResyncMode.rmCenter); DoAfterScroll();
        }
        public void FreeBookmark(byte[] Bookmark) { }

        // ---- searching ----
        /// <summary>Finds the first record whose key fields hold KeyValues (one value, or an array for several fields).</summary>
        public virtual bool Locate(string KeyFields, object KeyValues, TLocateOptions Options)
        {
            CheckBrowseMode();
            var fields = new List<TField>(); foreach (var n in SplitNames(KeyFields)) fields.Add(FieldByName(n));
            var keep = GetBookmark(); bool found = false;
            DisableControls();
            try
            {
                First();
                while (!FEOF && !(found = Matches(fields, KeyValues, Options))) Next();
                if (!found && keep != null) GotoBookmark(keep);
            }
            finally { EnableControls(); }
            return found;
        }
        static bool Matches(List<TField> fields, object values, TLocateOptions o)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                object v = fields.Count == 1 && !(values is object[]) ? values : ((Array)values).GetValue(i);
                var f = fields[i];
                if (v == null || v is DBNull) { if (!f.IsNull) return false; continue; }
                if (f.IsNull) return false;
                if (f.Value is string || v is string || (o & TLocateOptions.loPartialKey) != 0)
                {
                    string a = f.AsString, b = Convert.ToString(v);
                    var cmp = (o & TLocateOptions.loCaseInsensitive) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                    if ((o & TLocateOptions.loPartialKey) != 0 ? !a.StartsWith(b, cmp) : !string.Equals(a, b, cmp)) return false;
                }
                else if (!Equals(Convert.ChangeType(v, f.Value.GetType()), f.Value)) return false;
            }
            return true;
        }
        public virtual object Lookup(string KeyFields, object KeyValues, string ResultFields)
        {
            var keep = GetBookmark(); object r = DBNull.Value;
            DisableControls();
            try
            {
                var fields = new List<TField>(); foreach (var n in SplitNames(KeyFields)) fields.Add(FieldByName(n));
                First();
                while (!FEOF) { if (Matches(fields, KeyValues, 0)) { var res = new List<object>(); foreach (var n in SplitNames(ResultFields)) res.Add(FieldByName(n).Value); r = res.Count == 1 ? res[0] : res.ToArray(); break; } Next(); }
                if (keep != null) GotoBookmark(keep);
            }
            finally { EnableControls(); }
            return r;
        }
        protected internal virtual void SetFiltered(bool Value) { if (FFiltered == Value) return; FFiltered = Value; if (Active) First(); }
        protected internal virtual void SetFilterText(string Value) { filterText = Value ?? ""; if (Active && FFiltered) First(); }
        protected internal virtual void SetFilterOptions(TFilterOptions Value) => FilterOptions = Value;

        protected internal override void Loaded() { base.Loaded(); if (streamedActive) Active = true; }
        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && AComponent is TDataSource ds) dataSources.Remove(ds);
        }
        protected internal override void SetName(string NewName) => base.SetName(NewName);
        public override void Destroy()
        {
            try { Active = false; } catch (Exception) { }
            foreach (var d in dataSources.ToArray()) d.DataSet = null;
            Fields.Clear(); FieldDefs.Dispose();
            base.Destroy();
        }
        public static new TClass Class => __n43478d742292de702d139db6.__nb235c1e93c71e7796b98d39c;
        public class MetaTDataSet : __n43478d742292de702d139db6 { public static MetaTDataSet Instance = new MetaTDataSet(); public MetaTDataSet() : base(typeof(TDataSet)) { } }
        public class __n43478d742292de702d139db6 : __na21253d601aa31a4612b438b
        {
            public static __n43478d742292de702d139db6 __nb235c1e93c71e7796b98d39c = new __n43478d742292de702d139db6();
            public __n43478d742292de702d139db6() : base(typeof(TDataSet)) { }
            public __n43478d742292de702d139db6(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
        }
    }

    /// <summary>A designer attached to a dataset; it hears the dataset's data events.</summary>
    public class TDataSetDesigner : TPersistent
    {
        public TDataSetDesigner(TDataSet DataSet)
        {
            if (DataSet.Designer != null) throw new EDatabaseError($"{DataSet.Name}: dataset already has a designer");
            this.DataSet = DataSet; DataSet.Designer = this;
        }
        public TDataSet DataSet { get; }
        public virtual void BeginDesign() { }
        public virtual void EndDesign() { }
        public virtual void DataEvent(TDataEvent Event, object Info) { }
        public override void Destroy() { if (DataSet.Designer == this) DataSet.Designer = null; base.Destroy(); }
    }
}
