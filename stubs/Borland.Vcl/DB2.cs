// Stands in for the rest of the VCL for .NET DB unit and its helper units (Borland.Vcl.dll): TParam/TParams, TDataSource,
// TDataLink/TDetailDataLink/TMasterDataLink, TCustomConnection, the Db unit routines, TBcd (FMTBcd) and TSQLTimeStamp (SqlTimSt).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Delphi;

namespace Borland.Vcl
{
    /// <summary>A query/procedure parameter: name, type, direction and value.</summary>
    public class TParam : TCollectionItem
    {
        object value = DBNull.Value; TFieldType dataType; string name = "";
        public TParam(TCollection Collection) : base(Collection) { }
        public TParam(TParams AParams, TParamType AParamType) : base(AParams) { ParamType = AParamType; }
        public string Name { get => name; set => name = value ?? ""; }
        public virtual TFieldType DataType { get => dataType; set => dataType = value; }
        public TParamType ParamType { get; set; }
        public bool Bound { get; set; }
        public int Size { get; set; }
        public byte Precision { get; set; }
        public byte NumericScale { get; set; }
        public TParams ParamsOwner => (TParams)Collection;
        protected internal override string GetDisplayName() => name.Length > 0 ? name : base.GetDisplayName();
        public virtual object Value
        {
            get => value;
            set { this.value = value ?? DBNull.Value; if (dataType == TFieldType.ftUnknown) dataType = TypeOfValue(this.value); Bound = true; }
        }
        static TFieldType TypeOfValue(object v)
        {
            switch (v)
            {
                case string _: return TFieldType.ftString; case short _: return TFieldType.ftSmallint; case int _: return TFieldType.ftInteger;
                case long _: return TFieldType.ftLargeint; case byte _: case ushort _: return TFieldType.ftWord; case bool _: return TFieldType.ftBoolean;
                case double _: case float _: return TFieldType.ftFloat; case decimal _: return TFieldType.ftBCD; case DateTime _: return TFieldType.ftDateTime;
                case byte[] _: return TFieldType.ftBlob; default: return TFieldType.ftUnknown;
            }
        }
        public bool IsNull => value == null || value is DBNull;
        public void Clear() => value = DBNull.Value;
        void Set(object v, TFieldType t) { dataType = t; Value = v; }
        public string AsString { get => IsNull ? "" : Convert.ToString(value); set => Set(value, TFieldType.ftString); }
        public string AsWideString { get => AsString; set => Set(value, TFieldType.ftWideString); }
        public string AsMemo { get => AsString; set => Set(value, TFieldType.ftMemo); }
        public int AsInteger { get => IsNull ? 0 : Convert.ToInt32(value); set => Set(value, TFieldType.ftInteger); }
        public int AsSmallInt { get => AsInteger; set => Set((short)value, TFieldType.ftSmallint); }
        public int AsWord { get => AsInteger; set => Set((ushort)value, TFieldType.ftWord); }
        public long AsLargeInt { get => IsNull ? 0 : Convert.ToInt64(value); set => Set(value, TFieldType.ftLargeint); }
        public double AsFloat { get => IsNull ? 0 : Convert.ToDouble(value); set => Set(value, TFieldType.ftFloat); }
        public decimal AsCurrency { get => IsNull ? 0 : Convert.ToDecimal(value); set => Set(value, TFieldType.ftCurrency); }
        public decimal AsBCD { get => AsCurrency; set => Set(value, TFieldType.ftBCD); }
        public TBcd AsFMTBCD { get => new TBcd(AsCurrency); set => Set(value.Value, TFieldType.ftFMTBcd); }
        public bool AsBoolean { get => !IsNull && Convert.ToBoolean(value); set => Set(value, TFieldType.ftBoolean); }
        public DateTime AsDateTime { get => IsNull ? DateTime.FromOADate(0) : Units.Variants.VarToDateTime(value); set => Set(value, TFieldType.ftDateTime); }
        public DateTime AsDate { get => AsDateTime.Date; set => Set(value.Date, TFieldType.ftDate); }
        public DateTime AsTime { get => AsDateTime; set => Set(value, TFieldType.ftTime); }
        public TSQLTimeStamp AsSQLTimeStamp { get => TSQLTimeStamp.FromDateTime(AsDateTime); set => Set(value.ToDateTime(), TFieldType.ftTimeStamp); }
        public byte[] AsBlob { get => IsNull ? null : value as byte[] ?? Encoding.Default.GetBytes(AsString); set => Set(value, TFieldType.ftBlob); }
        public byte[] AsBytes { get => AsBlob; set => Set(value, TFieldType.ftVarBytes); }
        public string Text { get => AsString; set => SetText(value); }
        protected internal virtual void SetText(string Value) => this.Value = Value;
        public int GetDataSize()
        {
            switch (dataType)
            {
                case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftMemo: return AsString.Length + 1;
                case TFieldType.ftWideString: case TFieldType.ftFixedWideChar: case TFieldType.ftWideMemo: return (AsString.Length + 1) * 2;
                case TFieldType.ftSmallint: case TFieldType.ftWord: case TFieldType.ftBoolean: return 2;
                case TFieldType.ftInteger: case TFieldType.ftDate: case TFieldType.ftTime: case TFieldType.ftAutoInc: return 4;
                case TFieldType.ftLargeint: case TFieldType.ftFloat: case TFieldType.ftCurrency: case TFieldType.ftDateTime: return 8;
                case TFieldType.ftBCD: case TFieldType.ftFMTBcd: return TBcd.SizeOf;
                default: return AsBlob?.Length ?? 0;
            }
        }
        /// <summary>Sets the value from a buffer holding it in the native layout of DataType.</summary>
        public void SetData(IntPtr Buffer)
        {
            if (Buffer == IntPtr.Zero) { Clear(); return; }
            switch (dataType)
            {
                case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftMemo: Value = Marshal.PtrToStringAnsi(Buffer); break;
                case TFieldType.ftWideString: case TFieldType.ftFixedWideChar: case TFieldType.ftWideMemo: Value = Marshal.PtrToStringUni(Buffer); break;
                case TFieldType.ftSmallint: Value = Marshal.ReadInt16(Buffer); break;
                case TFieldType.ftWord: Value = (ushort)Marshal.ReadInt16(Buffer); break;
                case TFieldType.ftBoolean: Value = Marshal.ReadInt16(Buffer) != 0; break;
                case TFieldType.ftInteger: case TFieldType.ftAutoInc: Value = Marshal.ReadInt32(Buffer); break;
                case TFieldType.ftLargeint: Value = Marshal.ReadInt64(Buffer); break;
                case TFieldType.ftFloat: case TFieldType.ftCurrency: Value = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buffer)); break;
                case TFieldType.ftDate: case TFieldType.ftTime: case TFieldType.ftDateTime: Value = DateTime.FromOADate(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buffer))); break;
                default: var b = new byte[Math.Max(Size, 0)]; Marshal.Copy(Buffer, b, 0, b.Length); Value = b; break;
            }
        }
        public void AssignField(TField Field) { if (Field == null) return; DataType = Field.DataType; Name = Field.FieldName; Value = Field.Value; }
        public void AssignFieldValue(TField Field, object Value) { if (Field == null) return; DataType = Field.DataType; this.Value = Value; }
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TParam p) { name = p.name; dataType = p.dataType; ParamType = p.ParamType; Size = p.Size; Precision = p.Precision; NumericScale = p.NumericScale; value = p.value; Bound = p.Bound; }
            else if (Source is TField f) AssignField(f);
            else base.Assign(Source);
        }
        public bool IsEqual(TParam Value) => Value != null && Value.name == name && Value.dataType == dataType && Value.ParamType == ParamType && Equals(Value.value, value) && Value.Bound == Bound;
        public class __n7dd7d0c07f08a73581677f31 : TCollectionItem.__n60825413b35711fca7359582
        {
            public static new __n7dd7d0c07f08a73581677f31 __nb235c1e93c71e7796b98d39c = new __n7dd7d0c07f08a73581677f31();
            public __n7dd7d0c07f08a73581677f31() : base(typeof(TParam)) { }
        }
    }

    public class TParams : TCollection
    {
        readonly MarshalByRefObject owner;
        public TParams() : base(typeof(TParam)) { }
        public TParams(MarshalByRefObject Owner) : base(typeof(TParam)) { owner = Owner; }
        public TParams(MarshalByRefObject Owner, Type ItemClass) : base(ItemClass) { owner = Owner; }
        protected internal override MarshalByRefObject GetOwner() => owner;
        public new TParam get_Items(int Index) => (TParam)base.get_Items(Index);
        public void set_Items(int Index, TParam Value) => get_Items(Index).Assign(Value);
        public new TParam this[int Index] { get => get_Items(Index); set => set_Items(Index, value); }
        public TParam FindParam(string Value)
        {
            for (int i = 0; i < Count; i++) if (string.Equals(get_Items(i).Name, Value, StringComparison.OrdinalIgnoreCase)) return get_Items(i);
            return null;
        }
        public TParam ParamByName(string Value) => FindParam(Value) ?? throw new EDatabaseError($"Parameter '{Value}' not found");
        public TParam CreateParam(TFieldType FldType, string ParamName, TParamType ParamType)
        {
            var p = (TParam)Add(); p.Name = ParamName; p.DataType = FldType; p.ParamType = ParamType; return p;
        }
        public void AddParam(TParam Value) => Value.Collection = this;
        public void RemoveParam(TParam Value) => Value.Collection = null;
        public void GetParamList(TList List, string ParamNames) { foreach (var n in TDataSet.SplitNames(ParamNames)) List.Add(ParamByName(n)); }
        /// <summary>Copies the values of the same-named params of Value.</summary>
        public void AssignValues(TParams Value)
        {
            for (int i = 0; i < Value.Count; i++) { var p = FindParam(Value.get_Items(i).Name); if (p != null) p.Assign(Value.get_Items(i)); }
        }
        public bool IsEqual(TParams Value)
        {
            if (Value == null || Value.Count != Count) return false;
            for (int i = 0; i < Count; i++) if (!get_Items(i).IsEqual(Value.get_Items(i))) return false;
            return true;
        }
        /// <summary>Values of the named params (';'-separated; an array for several).</summary>
        public object get_ParamValues(string ParamName)
        {
            var names = new List<string>(TDataSet.SplitNames(ParamName));
            if (names.Count == 1) return ParamByName(names[0]).Value;
            var r = new object[names.Count]; for (int i = 0; i < r.Length; i++) r[i] = ParamByName(names[i]).Value; return r;
        }
        public void set_ParamValues(string ParamName, object Value)
        {
            var names = new List<string>(TDataSet.SplitNames(ParamName));
            if (names.Count == 1) { ParamByName(names[0]).Value = Value; return; }
            var a = (Array)Value; for (int i = 0; i < names.Count; i++) ParamByName(names[i]).Value = a.GetValue(i);
        }
        /// <summary>Finds :name parameters in SQL (outside quotes), optionally creating them; returns SQL with each replaced by '?'.</summary>
        public string ParseSQL(string SQL, bool DoCreate)
        {
            var b = new StringBuilder(); int i = 0; var s = SQL ?? "";
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\'' || c == '"') { int j = s.IndexOf(c, i + 1); if (j < 0) j = s.Length - 1; b.Append(s, i, j - i + 1); i = j + 1; continue; }
                if (c == ':' && i + 1 < s.Length && s[i + 1] == ':') { b.Append("::"); i += 2; continue; }
                if (c == ':' && i + 1 < s.Length && (char.IsLetterOrDigit(s[i + 1]) || s[i + 1] == '_' || s[i + 1] == '"'))
                {
                    int j = i + 1; string name;
                    if (s[j] == '"') { int k = s.IndexOf('"', j + 1); if (k < 0) k = s.Length; name = s.Substring(j + 1, k - j - 1); j = Math.Min(k + 1, s.Length); }
                    else { while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '.' || s[j] == '$')) j++; name = s.Substring(i + 1, j - i - 1); }
                    if (DoCreate) CreateParam(TFieldType.ftUnknown, name, TParamType.ptUnknown);
                    b.Append('?'); i = j; continue;
                }
                b.Append(c); i++;
            }
            return b.ToString();
        }
        public class __nff109ea374f47fe15c5e7cf9 : __na21253d601aa31a4612b438b
        {
            public static __nff109ea374f47fe15c5e7cf9 __nb235c1e93c71e7796b98d39c = new __nff109ea374f47fe15c5e7cf9();
            public __nff109ea374f47fe15c5e7cf9() : base(typeof(TParams)) { }
        }
    }

    /// <summary>Connects data-aware links to a dataset and passes its events on.</summary>
    public class TDataSource : TComponent
    {
        TDataSet dataSet; bool enabled = true; TDataSetState state;
        internal readonly List<TDataLink> links = new List<TDataLink>();
        public TDataSource() : this(null) { }
        public TDataSource(Component AOwner) : base(AOwner) { }
        public bool AutoEdit { get; set; } = true;
        public TNotifyEvent OnStateChange, OnUpdateData;
        public TDataChangeEvent OnDataChange;
        public TDataSet DataSet { get => dataSet; set => SetDataSet(value); }
        protected internal virtual void SetDataSet(TDataSet ADataSet)
        {
            if (ADataSet != null && ADataSet.IsLinkedTo(this)) throw new EDatabaseError("Circular datalinks are not allowed");
            dataSet?.RemoveDataSource(this);
            if (dataSet != null) RemoveFreeNotification(dataSet);
            dataSet = ADataSet;
            if (dataSet != null) { dataSet.AddDataSource(this); FreeNotification(dataSet); }
            NotifyLinks(l => l.UpdateState());
            UpdateState();
        }
        public bool Enabled { get => enabled; set { enabled = value; NotifyLinks(l => l.UpdateState()); UpdateState(); } }
        public TDataSetState State => state;
        void UpdateState()
        {
            var s = enabled && dataSet != null ? dataSet.State : TDataSetState.dsInactive;
            if (s == state) return;
            state = s; NotifyLinks(l => l.DataEvent(TDataEvent.deUpdateState, null)); OnStateChange?.Invoke(this);
        }
        void NotifyLinks(Action<TDataLink> a) { foreach (var l in links.ToArray()) a(l); }
        internal void DataEvent(TDataEvent Event, object Info)
        {
            if (Event == TDataEvent.deUpdateState) { UpdateState(); return; }
            if (state == TDataSetState.dsInactive) return;
            NotifyLinks(l => l.DataEvent(Event, Info));
            if (Event == TDataEvent.deFieldChange) OnDataChange?.Invoke(this, Info as TField);
            else if (Event == TDataEvent.deRecordChange || Event == TDataEvent.deDataSetChange || Event == TDataEvent.deDataSetScroll || Event == TDataEvent.deLayoutChange) OnDataChange?.Invoke(this, null);
            else if (Event == TDataEvent.deUpdateRecord) OnUpdateData?.Invoke(this);
        }
        public void Edit() { if (AutoEdit && dataSet != null && state == TDataSetState.dsBrowse) dataSet.Edit(); }
        public bool IsLinkedTo(TDataSet DataSet) => DataSet != null && DataSet.IsLinkedTo(this);
        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && AComponent == dataSet) { dataSet = null; UpdateState(); }
        }
        public static new TClass Class => __n7012d6909ba91cf464bbdab9.__nb235c1e93c71e7796b98d39c;
        public class MetaTDataSource : __n7012d6909ba91cf464bbdab9 { public static MetaTDataSource Instance = new MetaTDataSource(); public MetaTDataSource() : base(typeof(TDataSource)) { } }
        public class __n7012d6909ba91cf464bbdab9 : __na21253d601aa31a4612b438b
        {
            public static __n7012d6909ba91cf464bbdab9 __nb235c1e93c71e7796b98d39c = new __n7012d6909ba91cf464bbdab9();
            public __n7012d6909ba91cf464bbdab9() : base(typeof(TDataSource)) { }
            public __n7012d6909ba91cf464bbdab9(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
        }
    }

    /// <summary>A data-aware link to a data source; descendants override the change methods.</summary>
    public class TDataLink : TPersistent
    {
        TDataSource dataSource; bool active, editing;
        public TDataSource DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource == value) return;
                if (editing) { editing = false; EditingChanged(); }
                dataSource?.links.Remove(this);
                dataSource = value;
                dataSource?.links.Add(this);
                UpdateState();
            }
        }
        public TDataSet DataSet => dataSource?.DataSet;
        public bool Active => active;
        public bool Editing => editing;
        public bool ReadOnly { get; set; }
        public int BufferCount { get; set; } = 1;
        public int ActiveRecord { get => 0; set { } }
        public int RecordCount => DataSet == null || DataSet.IsEmpty ? 0 : 1;
        public bool DataSourceFixed { get; set; }
        public bool Edit() { if (!ReadOnly) dataSource?.Edit(); return editing; }
        public void UpdateRecord() => UpdateData();
        internal void UpdateState()
        {
            bool a = dataSource != null && dataSource.State != TDataSetState.dsInactive;
            if (a != active) { active = a; ActiveChanged(); }
            bool e = a && !ReadOnly && (dataSource.State == TDataSetState.dsEdit || dataSource.State == TDataSetState.dsInsert);
            if (e != editing) { editing = e; EditingChanged(); }
        }
        internal void DataEvent(TDataEvent Event, object Info)
        {
            switch (Event)
            {
                case TDataEvent.deUpdateState: UpdateState(); break;
                case TDataEvent.deFieldChange: case TDataEvent.deRecordChange: if (!updating) RecordChanged(Info as TField); break;
                case TDataEvent.deDataSetChange: DataSetChanged(); break;
                case TDataEvent.deDataSetScroll: DataSetScrolled(Info is int n ? n : 0); break;
                case TDataEvent.deLayoutChange: LayoutChanged(); break;
                case TDataEvent.deUpdateRecord: updating = true; try { UpdateData(); } finally { updating = false; } break;
                case TDataEvent.deCheckBrowseMode: CheckBrowseMode(); break;
                case TDataEvent.deFocusControl: var f = Info as TField; FocusControl(ref f); break;
            }
        }
        bool updating;
        protected internal virtual void ActiveChanged() { }
        protected internal virtual void EditingChanged() { }
        protected internal virtual void CheckBrowseMode() { }
        protected internal virtual void DataSetChanged() => RecordChanged(null);
        protected internal virtual void DataSetScrolled(int Distance) => DataSetChanged();
        protected internal virtual void LayoutChanged() => DataSetChanged();
        protected internal virtual void RecordChanged(TField Field) { }
        protected internal virtual void UpdateData() { }
        protected internal virtual void FocusControl(ref TField Field) { }
        public override void Destroy() { DataSource = null; }
    }
    public class TDetailDataLink : TDataLink
    {
        public virtual TDataSet DetailDataSet => GetDetailDataSet();
        protected internal virtual TDataSet GetDetailDataSet() => null;
        public class __n60cab40befaf5ba428c9b3a3 : __na21253d601aa31a4612b438b
        {
            public static __n60cab40befaf5ba428c9b3a3 __nb235c1e93c71e7796b98d39c = new __n60cab40befaf5ba428c9b3a3();
            public __n60cab40befaf5ba428c9b3a3() : base(typeof(TDetailDataLink)) { }
        }
    }
    /// <summary>The link from a detail dataset to its master: the master fields named in FieldNames.</summary>
    public class TMasterDataLink : TDetailDataLink
    {
        readonly TDataSet detail; string fieldNames = "";
        public TMasterDataLink(TDataSet DataSet) { detail = DataSet; }
        public TList Fields { get; } = new TList();
        public TNotifyEvent OnMasterChange, OnMasterDisable;
        public string FieldNames { get => fieldNames; set { fieldNames = value ?? ""; UpdateFields(); } }
        protected internal override TDataSet GetDetailDataSet() => detail;
        void UpdateFields() { Fields.Clear(); if (Active && DataSet != null) DataSet.GetFieldList(Fields, fieldNames); }
        protected internal override void ActiveChanged()
        {
            UpdateFields();
            if (Active) OnMasterChange?.Invoke(this); else OnMasterDisable?.Invoke(this);
        }
        protected internal override void RecordChanged(TField Field)
        {
            if ((Field == null || Fields.IndexOf(Field) >= 0) && Fields.Count > 0) OnMasterChange?.Invoke(this);
        }
        protected internal override void LayoutChanged() => ActiveChanged();
        protected internal override void CheckBrowseMode() { if (detail != null && detail.Active) detail.CheckBrowseMode(); }
    }

    /// <summary>Base of the connection components: connect/disconnect with events, login, and the datasets that use it.</summary>
    public class TCustomConnection : TComponent
    {
        protected internal readonly List<object> FClients = new List<object>();
        protected internal readonly List<TConnectChangeEvent> FConnectEvents = new List<TConnectChangeEvent>();
        protected internal readonly List<TDataSet> FDataSets = new List<TDataSet>();
        protected internal bool FStreamedConnected;
        public TCustomConnection() : this(null) { }
        public TCustomConnection(Component AOwner) : base(AOwner) { }
        public bool LoginPrompt { get; set; }
        public TNotifyEvent AfterConnect, AfterDisconnect, BeforeConnect, BeforeDisconnect;
        public TLoginEvent OnLogin;
        public TNotifyEvent get_AfterConnect() => AfterConnect; public void set_AfterConnect(TNotifyEvent v) => AfterConnect = v;
        public TNotifyEvent get_BeforeConnect() => BeforeConnect; public void set_BeforeConnect(TNotifyEvent v) => BeforeConnect = v;
        public TNotifyEvent get_AfterDisconnect() => AfterDisconnect; public void set_AfterDisconnect(TNotifyEvent v) => AfterDisconnect = v;
        public TNotifyEvent get_BeforeDisconnect() => BeforeDisconnect; public void set_BeforeDisconnect(TNotifyEvent v) => BeforeDisconnect = v;
        public TLoginEvent get_OnLogin() => OnLogin; public void set_OnLogin(TLoginEvent v) => OnLogin = v;
        public bool Connected { get => GetConnected(); set => SetConnected(value); }
        protected internal virtual bool GetConnected() => false;
        protected internal virtual void SetConnected(bool Value)
        {
            if ((ComponentState & TComponentState.csReading) != 0 && Value) { FStreamedConnected = true; return; }
            if (Value == GetConnected()) return;
            if (Value)
            {
                BeforeConnect?.Invoke(this);
                DoConnect();
                SendConnectEvent(true);
                AfterConnect?.Invoke(this);
            }
            else
            {
                BeforeDisconnect?.Invoke(this);
                SendConnectEvent(false);
                DoDisconnect();
                AfterDisconnect?.Invoke(this);
            }
        }
        public void Open() => Connected = true;
        public void Close() => Connected = false;
        protected internal virtual void DoConnect() { }
        protected internal virtual void DoDisconnect() { }
        /// <summary>Tells every registered client (its connect-change event) that the connection opens or closes.</summary>
        protected internal virtual void SendConnectEvent(bool Connecting)
        {
            for (int i = 0; i < FClients.Count; i++)
            {
                FConnectEvents[i]?.Invoke(this, Connecting);
                if (FClients[i] is TDataSet ds && !Connecting) try { ds.Close(); } catch (EAbort) { }
            }
        }
        protected internal virtual void RegisterClient(object Client, TConnectChangeEvent Event = null)
        {
            if (Client is TDataSet ds && !FDataSets.Contains(ds)) FDataSets.Add(ds);
            FClients.Add(Client); FConnectEvents.Add(Event);
        }
        protected internal virtual void UnRegisterClient(object Client)
        {
            int i = FClients.IndexOf(Client);
            if (i >= 0) { FClients.RemoveAt(i); FConnectEvents.RemoveAt(i); }
            if (Client is TDataSet ds) FDataSets.Remove(ds);
        }
        public int DataSetCount => GetDataSetCount();
        protected internal virtual int GetDataSetCount() => FDataSets.Count;
        public TDataSet get_DataSets(int Index) => GetDataSet(Index);
        protected internal virtual TDataSet GetDataSet(int Index) => FDataSets[Index];
        protected internal override void Loaded()
        {
            base.Loaded();
            try { if (FStreamedConnected) SetConnected(true); }
            catch (Exception) { if ((ComponentState & TComponentState.csDesigning) == 0) throw; }
        }
        public override void Destroy() { { try { Connected = false; } catch (Exception) { } } base.Destroy(); }
        public static new TClass Class => __n74278777c85babf43a4772c2.__nb235c1e93c71e7796b98d39c;
        public class MetaTCustomConnection : __n74278777c85babf43a4772c2 { public static MetaTCustomConnection Instance = new MetaTCustomConnection(); public MetaTCustomConnection() : base(typeof(TCustomConnection)) { } }
        public class __n74278777c85babf43a4772c2 : __na21253d601aa31a4612b438b
        {
            public static __n74278777c85babf43a4772c2 __nb235c1e93c71e7796b98d39c = new __n74278777c85babf43a4772c2();
            public __n74278777c85babf43a4772c2() : base(typeof(TCustomConnection)) { }
            public __n74278777c85babf43a4772c2(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
        }
    }

    /// <summary>A binary-coded decimal (FMTBcd): precision, sign and scale, then the digits packed two per byte (34 bytes in all).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TBcd
    {
        public const int SizeOf = 34;
        public byte Precision, SignSpecialPlaces;
        public byte[] Fraction;
        public TBcd(decimal v)
        {
            var t = Math.Abs(v).ToString(CultureInfo.InvariantCulture).Split('.');
            string ip = t[0].TrimStart('0'), fp = t.Length > 1 ? t[1] : "", d = ip + fp;
            if (d.Length == 0) d = "0";
            if (d.Length > 64) { d = d.Substring(0, 64); fp = fp.Substring(0, Math.Max(0, fp.Length - (ip.Length + fp.Length - 64))); }
            Precision = (byte)d.Length; SignSpecialPlaces = (byte)((v < 0 ? 0x80 : 0) | fp.Length);
            Fraction = new byte[32];
            for (int i = 0; i < d.Length; i++) Fraction[i / 2] |= (byte)((d[i] - '0') << (i % 2 == 0 ? 4 : 0));
        }
        public int Scale => SignSpecialPlaces & 0x3F;
        public byte get_Fraction(int Index) => Fraction == null ? (byte)0 : Fraction[Index];
        public void set_Fraction(int Index, byte Value) { __Initialize__(); Fraction[Index] = Value; }
        /// <summary>The value as a decimal (digits beyond decimal's range are rounded off).</summary>
        public decimal Value
        {
            get
            {
                if (Fraction == null) return 0;
                var b = new System.Text.StringBuilder();
                for (int i = 0; i < Precision; i++) b.Append((char)('0' + ((Fraction[i / 2] >> (i % 2 == 0 ? 4 : 0)) & 15)));
                var d = b.ToString(); int sc = Math.Min(Scale, d.Length);
                var str = (d.Length - sc > 0 ? d.Substring(0, d.Length - sc) : "0") + (sc > 0 ? "." + d.Substring(d.Length - sc) : "");
                var r = decimal.Parse(str.Length > 30 ? str.Substring(0, 30) : str, CultureInfo.InvariantCulture);
                return (SignSpecialPlaces & 0x80) != 0 ? -r : r;
            }
        }
        public static implicit operator decimal(TBcd b) => b.Value;
        public static implicit operator TBcd(decimal d) => new TBcd(d);
        /// <summary>Gives the record its digit array (a record's initialization).</summary>
        public void __Initialize__() { if (Fraction == null) Fraction = new byte[32]; }
        /// <summary>Makes the record own a copy of its digit array (record value semantics).</summary>
        public void __nc8d204cec111633a37a5c28c() { Fraction = Fraction == null ? new byte[32] : (byte[])Fraction.Clone(); }
        /// <summary>Drops trailing zero decimals.</summary>
        public void Normalize() { this = new TBcd(Value / 1.000000000000000000000000000000000m); }
        public static byte[] ToBytes(TBcd Value) { var b = new byte[SizeOf]; b[0] = Value.Precision; b[1] = Value.SignSpecialPlaces; if (Value.Fraction != null) Array.Copy(Value.Fraction, 0, b, 2, 32); return b; }
        public static TBcd FromBytes(byte[] b) { var r = new TBcd { Precision = b[0], SignSpecialPlaces = b[1], Fraction = new byte[32] }; Array.Copy(b, 2, r.Fraction, 0, Math.Min(32, b.Length - 2)); return r; }
        public override string ToString() => Value.ToString(CultureInfo.CurrentCulture);
    }
    /// <summary>An SQL timestamp (SqlTimSt).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TSQLTimeStamp
    {
        public short Year; public ushort Month, Day, Hour, Minute, Second; public uint Fractions;
        public static TSQLTimeStamp FromDateTime(DateTime d) => new TSQLTimeStamp { Year = (short)d.Year, Month = (ushort)d.Month, Day = (ushort)d.Day, Hour = (ushort)d.Hour, Minute = (ushort)d.Minute, Second = (ushort)d.Second, Fractions = (uint)d.Millisecond };
        public DateTime ToDateTime() => Year == 0 ? DateTime.FromOADate(0) : new DateTime(Year, Month, Day, Hour, Minute, Second).AddMilliseconds(Fractions);
        public override string ToString() => ToDateTime().ToString();
        public static byte[] ToBytes(TSQLTimeStamp Value)
        {
            var b = new byte[16]; BitConverter.GetBytes(Value.Year).CopyTo(b, 0); BitConverter.GetBytes(Value.Month).CopyTo(b, 2); BitConverter.GetBytes(Value.Day).CopyTo(b, 4);
            BitConverter.GetBytes(Value.Hour).CopyTo(b, 6); BitConverter.GetBytes(Value.Minute).CopyTo(b, 8); BitConverter.GetBytes(Value.Second).CopyTo(b, 10); BitConverter.GetBytes(Value.Fractions).CopyTo(b, 12);
            return b;
        }
        public static TSQLTimeStamp FromBytes(byte[] b) => new TSQLTimeStamp { Year = BitConverter.ToInt16(b, 0), Month = BitConverter.ToUInt16(b, 2), Day = BitConverter.ToUInt16(b, 4), Hour = BitConverter.ToUInt16(b, 6), Minute = BitConverter.ToUInt16(b, 8), Second = BitConverter.ToUInt16(b, 10), Fractions = BitConverter.ToUInt32(b, 12) };
    }
}

namespace Borland.Vcl.Units
{
    /// <summary>The Db unit routines.</summary>
    public static class Db
    {
        public static void DatabaseError(string Message, Component Component = null) =>
            throw new EDatabaseError(Component != null && TComponentHelper.get_Name(Component).Length > 0 ? $"{TComponentHelper.get_Name(Component)}: {Message}" : Message);
        public static void DatabaseErrorFmt(string Message, object[] Args, Component Component = null) => DatabaseError(SysUtils.Format(Message, Args), Component);
        /// <summary>The next name of a ';'-separated field list from Pos (1-based, advanced past the separator).</summary>
        public static string ExtractFieldName(string Fields, ref int Pos)
        {
            int i = Pos;
            while (i <= Fields.Length && Fields[i - 1] != ';') i++;
            var r = Fields.Substring(Pos - 1, i - Pos).Trim();
            if (i <= Fields.Length && Fields[i - 1] == ';') i++;
            Pos = i;
            return r;
        }
        public static readonly string[] FieldTypeNames = Enum.GetNames(typeof(TFieldType));
        public static readonly TField.__n0a334d9a714ffb93c2afa89e[] DefaultFieldClasses = BuildDefaults();
        static TField.__n0a334d9a714ffb93c2afa89e[] BuildDefaults() { var r = new TField.__n0a334d9a714ffb93c2afa89e[FieldTypeNames.Length]; for (int i = 0; i < r.Length; i++) r[i] = TField.ClassFor((TFieldType)i); return r; }
    }
    /// <summary>The DBCommon unit routines the parts use.</summary>
    public static class DBCommon
    {
        public static void CopyBuffer(IntPtr Source, IntPtr Dest, int Count) { var b = new byte[Count]; Marshal.Copy(Source, b, 0, Count); Marshal.Copy(b, 0, Dest, Count); }
        /// <summary>The field list (';'-separated) of the ORDER BY clause of an SQL text, or '' when there is none.</summary>
        public static string GetIndexForOrderBy(string SQL, TDataSet DataSet)
        {
            int p = (SQL ?? "").LastIndexOf("order by", StringComparison.OrdinalIgnoreCase);
            if (p < 0) return "";
            var parts = SQL.Substring(p + 8).Split(',');
            var r = new List<string>(); foreach (var x in parts) { var t = x.Trim().Split(' ')[0]; if (t.Length > 0) r.Add(t); }
            return string.Join(";", r);
        }
    }
    /// <summary>The FMTBcd unit.</summary>
    public static class FMTBcd
    {
        public static readonly TBcd NullBcd = default;
        public static TBcd StrToBcd(string S) => new TBcd(SysUtils.StrToCurr(S));
        public static string BcdToStr(TBcd Bcd) => Bcd.ToString();
        public static object VarFMTBcdCreate(TBcd ABcd) => ABcd.Value;
        public static void VarFMTBcdCreate(ref object ADest, TBcd ABcd) => ADest = ABcd.Value;
        public static object VarFMTBcdCreate(string AValue, ushort Precision, ushort Scale) => SysUtils.StrToCurr(AValue);
        public static TBcd VarToBcd(object AValue) => AValue is TBcd b ? b : new TBcd(Convert.ToDecimal(AValue));
        public static bool NormalizeBcd(TBcd InBcd, out TBcd OutBcd, int Prec, int Scale) { OutBcd = new TBcd(System.Math.Round(InBcd.Value, Scale)); return OutBcd.Precision <= Prec; }
        public static int BcdScale(TBcd Bcd) => Bcd.Scale;
    }
    /// <summary>The SqlTimSt unit.</summary>
    public static class SqlTimSt
    {
        public static readonly TSQLTimeStamp NullSQLTimeStamp = default;
        public static object VarSQLTimeStampCreate(TSQLTimeStamp ASQLTimeStamp) => ASQLTimeStamp.ToDateTime();
        public static object VarSQLTimeStampCreate(DateTime AValue) => AValue;
        public static TSQLTimeStamp VarToSQLTimeStamp(object AValue) => AValue is TSQLTimeStamp t ? t : TSQLTimeStamp.FromDateTime(Variants.VarToDateTime(AValue));
        public static int VarSQLTimeStamp() => Variants.varDate;
    }
}
