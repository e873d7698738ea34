// Stands in for TField and its kinds of the VCL for .NET DB unit (Borland.Vcl.dll). A field reads and writes its value
// through its dataset's GetFieldData/SetFieldData with an unmanaged buffer in the field's native layout.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Delphi;

namespace Borland.Vcl
{
    public partial class TField : TComponent
    {
        TDataSet dataSet; string fieldName = "", displayLabel; int size;
        protected internal TFieldType FDataType;
        protected internal bool FValidating;
        public TField(Component AOwner) : base(AOwner) { }
        public TDataSet DataSet { get => dataSet; set => SetDataSet(value); }
        protected internal virtual void SetDataSet(TDataSet ADataSet)
        {
            if (dataSet == ADataSet) return;
            dataSet?.Fields.Remove(this);
            dataSet = ADataSet;
            dataSet?.Fields.Add(this);
        }
        public TObjectField ParentField { get; set; }
        public string FieldName { get => fieldName; set => fieldName = value ?? ""; }
        public string FullName => ParentField == null ? fieldName : ParentField.FullName + "." + fieldName;
        public TFieldType DataType => FDataType;
        protected internal void SetDataType(TFieldType Value) => FDataType = Value;
        public virtual int Size { get => GetSize(); set { CheckTypeSize(value); size = value; } }
        protected internal virtual void CheckTypeSize(int Value) { }
        public virtual int DataSize => GetDataSize();
        protected internal virtual int GetDataSize() => 0;
        public int FieldNo { get; set; }
        public int Offset { get; set; }
        public TFieldKind FieldKind { get; set; }
        public bool Calculated { get => FieldKind == TFieldKind.fkCalculated; set => FieldKind = value ? TFieldKind.fkCalculated : TFieldKind.fkData; }
        public bool Lookup { get => FieldKind == TFieldKind.fkLookup; set => FieldKind = value ? TFieldKind.fkLookup : TFieldKind.fkData; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        public bool Visible { get; set; } = true;
        public string Origin { get; set; } = "";
        public string DefaultExpression { get; set; } = "";
        public string EditMask { get; set; } = "";
        public string DisplayLabel { get => string.IsNullOrEmpty(displayLabel) ? fieldName : displayLabel; set => displayLabel = value; }
        public string DisplayName => DisplayLabel;
        public int DisplayWidth { get; set; } = 10;
        public TAlignment Alignment { get; set; }
        public TAutoRefreshFlag AutoGenerateValue { get; set; }
        public TProviderFlags ProviderFlags { get; set; } = TProviderFlags.pfInUpdate | TProviderFlags.pfInWhere;
        public int Index { get => dataSet?.Fields.IndexOf(this) ?? -1; set { } }
        public string KeyFields { get; set; } = "";
        public string LookupKeyFields { get; set; } = "";
        public string LookupResultField { get; set; } = "";
        public TDataSet LookupDataSet { get; set; }
        public TFieldNotifyEvent OnChange, OnValidate;
        public TFieldGetTextEvent OnGetText;
        public TFieldSetTextEvent OnSetText;
        public virtual bool CanModify => GetCanModify();
        protected internal virtual bool GetCanModify() => !ReadOnly && dataSet != null && dataSet.CanModify;
        public virtual bool IsBlob() => false;
        protected internal virtual void FreeBuffers() { }
        public void FocusControl() => dataSet?.DataEvent(TDataEvent.deFocusControl, this);

        // ---- raw data through the dataset ----
        /// <summary>Reads the field's native bytes into Buffer; false when the field is null.</summary>
        public bool GetData(IntPtr Buffer, bool NativeFormat = true) => dataSet != null && dataSet.GetFieldData(this, Buffer, NativeFormat);
        public void SetData(IntPtr Buffer, bool NativeFormat = true)
        {
            if (dataSet == null) throw new EDatabaseError($"Field '{DisplayName}' has no dataset");
            dataSet.SetFieldData(this, Buffer, NativeFormat);
        }
        protected internal bool ReadRaw(out byte[] bytes)
        {
            int n = Math.Max(DataSize, 1); var p = Marshal.AllocHGlobal(n);
            try { bytes = new byte[n]; for (int i = 0; i < n; i++) Marshal.WriteByte(p, i, 0); bool ok = GetData(p); Marshal.Copy(p, bytes, 0, n); return ok; }
            finally { Marshal.FreeHGlobal(p); }
        }
        protected internal void WriteRaw(byte[] bytes)
        {
            if (bytes == null) { SetData(IntPtr.Zero); return; }
            var p = Marshal.AllocHGlobal(Math.Max(bytes.Length, 1));
            try { Marshal.Copy(bytes, 0, p, bytes.Length); SetData(p); } finally { Marshal.FreeHGlobal(p); }
        }
        protected internal void CheckCanModify()
        {
            if (!CanModify && !(dataSet != null && dataSet.State == TDataSetState.dsSetKey)) throw new EDatabaseError($"Field '{DisplayName}' cannot be modified");
            if (dataSet != null && dataSet.State != TDataSetState.dsEdit && dataSet.State != TDataSetState.dsInsert && dataSet.State != TDataSetState.dsSetKey
                && dataSet.State != TDataSetState.dsCalcFields && dataSet.State != TDataSetState.dsInternalCalc && dataSet.State != TDataSetState.dsNewValue)
                throw new EDatabaseError($"{dataSet.Name}: Dataset not in edit or insert mode");
        }
        /// <summary>Tells the dataset a value changed (OnValidate, then OnChange).</summary>
        protected internal void DataChanged()
        {
            OnValidate?.Invoke(this);
            dataSet?.DataEvent(TDataEvent.deFieldChange, this);
            OnChange?.Invoke(this);
        }

        // ---- typed access ----
        public virtual bool IsNull => GetIsNull();
        protected internal virtual bool GetIsNull() => !ReadRaw(out _);
        public virtual void Clear() { CheckCanModify(); SetData(IntPtr.Zero); DataChanged(); }
        public object Value { get => GetAsVariant(); set => SetAsVariant(value); }
        public object AsVariant { get => GetAsVariant(); set => SetAsVariant(value); }
        protected internal virtual object GetAsVariant() => IsNull ? DBNull.Value : (object)GetAsString();
        protected internal virtual void SetAsVariant(object Value)
        {
            if (Value == null || Value is DBNull) Clear();
            else SetVarValue(Value);
        }
        protected internal virtual void SetVarValue(object Value) => SetAsString(Convert.ToString(Value));
        public string AsString { get => GetAsString(); set => SetAsString(value); }
        protected internal virtual string GetAsString() => GetClassDesc();
        protected internal virtual void SetAsString(string Value) => throw AccessError("String");
        public int AsInteger { get => GetAsInteger(); set => SetAsInteger(value); }
        protected internal virtual int GetAsInteger() => IsNull ? 0 : Convert.ToInt32(GetAsVariant());
        protected internal virtual void SetAsInteger(int Value) => SetVarValue(Value);
        public long AsLargeInt { get => GetAsLargeInt(); set => SetAsLargeInt(value); }
        protected internal virtual long GetAsLargeInt() => IsNull ? 0 : Convert.ToInt64(GetAsVariant());
        protected internal virtual void SetAsLargeInt(long Value) => SetVarValue(Value);
        public double AsFloat { get => GetAsFloat(); set => SetAsFloat(value); }
        protected internal virtual double GetAsFloat() => IsNull ? 0 : Convert.ToDouble(GetAsVariant());
        protected internal virtual void SetAsFloat(double Value) => SetVarValue(Value);
        public decimal AsCurrency { get => GetAsCurrency(); set => SetAsCurrency(value); }
        protected internal virtual decimal GetAsCurrency() => IsNull ? 0 : Convert.ToDecimal(GetAsVariant());
        protected internal virtual void SetAsCurrency(decimal Value) => SetVarValue(Value);
        public bool AsBoolean { get => GetAsBoolean(); set => SetAsBoolean(value); }
        protected internal virtual bool GetAsBoolean() => !IsNull && Convert.ToBoolean(GetAsVariant());
        protected internal virtual void SetAsBoolean(bool Value) => SetVarValue(Value);
        public DateTime AsDateTime { get => GetAsDateTime(); set => SetAsDateTime(value); }
        protected internal virtual DateTime GetAsDateTime() => IsNull ? DateTime.FromOADate(0) : Convert.ToDateTime(GetAsVariant());
        protected internal virtual void SetAsDateTime(DateTime Value) => SetVarValue(Value);
        public TBcd AsBCD { get => GetAsBCD(); set => SetAsBCD(value); }
        protected internal virtual TBcd GetAsBCD() => IsNull ? default : new TBcd(GetAsCurrency());
        protected internal virtual void SetAsBCD(TBcd Value) => SetVarValue(Value.Value);
        public TSQLTimeStamp AsSQLTimeStamp { get => GetAsSQLTimeStamp(); set => SetAsSQLTimeStamp(value); }
        protected internal virtual TSQLTimeStamp GetAsSQLTimeStamp() => IsNull ? default : TSQLTimeStamp.FromDateTime(GetAsDateTime());
        protected internal virtual void SetAsSQLTimeStamp(TSQLTimeStamp Value) => SetAsDateTime(Value.ToDateTime());
        public byte[] AsBytes { get => GetAsBytes(); set => SetAsBytes(value); }
        protected internal virtual byte[] GetAsBytes() => ReadRaw(out var b) ? b : null;
        protected internal virtual void SetAsBytes(byte[] Value) { CheckCanModify(); WriteRaw(Value); DataChanged(); }
        public string AsWideString { get => GetAsWideString(); set => SetAsWideString(value); }
        protected internal virtual string GetAsWideString() => GetAsString();
        protected internal virtual void SetAsWideString(string Value) => SetAsString(Value);
        public object OldValue => StateValue(TDataSetState.dsOldValue);
        public object NewValue { get => StateValue(TDataSetState.dsNewValue); set => Value = value; }
        public object CurValue => StateValue(TDataSetState.dsCurValue);
        object StateValue(TDataSetState s)
        {
            if (dataSet == null) return GetAsVariant();
            var keep = dataSet.FState; dataSet.FState = s;
            try { return GetAsVariant(); } finally { dataSet.FState = keep; }
        }
        /// <summary>The text shown (DisplayText) or edited: OnGetText when assigned.</summary>
        public string Text { get => GetTextValue(false); set => SetTextValue(value); }
        public string DisplayText => GetTextValue(true);
        string GetTextValue(bool display) { string t = ""; if (OnGetText != null) OnGetText(this, ref t, display); else GetText(ref t, display); return t; }
        void SetTextValue(string v) { if (OnSetText != null) OnSetText(this, v); else SetText(v); }
        protected internal virtual void GetText(ref string Text, bool DisplayText) => Text = IsNull ? "" : GetAsString();
        protected internal virtual void SetText(string Value) => SetAsString(Value);
        protected internal virtual string GetClassDesc() => IsNull ? $"({GetType().Name.Substring(1).Replace("Field", "")})" : $"({GetType().Name.Substring(1).Replace("Field", "").ToUpperInvariant()})";
        protected internal EDatabaseError AccessError(string TypeName) => new EDatabaseError($"{DisplayName}: Cannot access field '{DisplayName}' as type {TypeName}");
        public virtual bool IsValidChar(char InputChar) => true;
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source == null) { Clear(); return; }
            if (Source is TField f) { Value = f.Value; return; }
            base.Assign(Source);
        }
        public void AssignValue(object Value) => this.Value = Value;
        public void Validate(IntPtr Buffer) => OnValidate?.Invoke(this);
        public override void Destroy() { { var d = dataSet; dataSet = null; d?.Fields.Remove(this); } base.Destroy(); }

        static readonly Type[] defaults = new Type[42];
        static TField()
        {
            void R(Type t, params TFieldType[] ft) { foreach (var x in ft) defaults[(int)x] = t; }
            R(typeof(TStringField), TFieldType.ftString, TFieldType.ftFixedChar); R(typeof(TSmallintField), TFieldType.ftSmallint);
            R(typeof(TIntegerField), TFieldType.ftInteger); R(typeof(TWordField), TFieldType.ftWord); R(typeof(TBooleanField), TFieldType.ftBoolean);
            R(typeof(TFloatField), TFieldType.ftFloat); R(typeof(TCurrencyField), TFieldType.ftCurrency); R(typeof(TBCDField), TFieldType.ftBCD);
            R(typeof(TDateField), TFieldType.ftDate); R(typeof(TTimeField), TFieldType.ftTime); R(typeof(TDateTimeField), TFieldType.ftDateTime);
            R(typeof(TBytesField), TFieldType.ftBytes); R(typeof(TVarBytesField), TFieldType.ftVarBytes); R(typeof(TAutoIncField), TFieldType.ftAutoInc);
            R(typeof(TBlobField), TFieldType.ftBlob, TFieldType.ftParadoxOle, TFieldType.ftDBaseOle, TFieldType.ftTypedBinary, TFieldType.ftOraBlob);
            R(typeof(TMemoField), TFieldType.ftMemo, TFieldType.ftFmtMemo, TFieldType.ftOraClob); R(typeof(TGraphicField), TFieldType.ftGraphic);
            R(typeof(TWideStringField), TFieldType.ftWideString, TFieldType.ftFixedWideChar); R(typeof(TLargeintField), TFieldType.ftLargeint);
            R(typeof(TADTField), TFieldType.ftADT); R(typeof(TArrayField), TFieldType.ftArray); R(typeof(TReferenceField), TFieldType.ftReference);
            R(typeof(TDataSetField), TFieldType.ftDataSet); R(typeof(TVariantField), TFieldType.ftVariant); R(typeof(TGuidField), TFieldType.ftGuid);
            R(typeof(TSQLTimeStampField), TFieldType.ftTimeStamp); R(typeof(TFMTBCDField), TFieldType.ftFMTBcd); R(typeof(TWideMemoField), TFieldType.ftWideMemo);
        }
        internal static __n0a334d9a714ffb93c2afa89e ClassFor(TFieldType t) { var c = (int)t < defaults.Length ? defaults[(int)t] : null; return c == null ? null : new __n0a334d9a714ffb93c2afa89e(c); }
        /// <summary>The field class reference (class of TField).</summary>
        public class __n0a334d9a714ffb93c2afa89e : __na21253d601aa31a4612b438b
        {
            public static __n0a334d9a714ffb93c2afa89e __nb235c1e93c71e7796b98d39c = new __n0a334d9a714ffb93c2afa89e(typeof(TField));
            public __n0a334d9a714ffb93c2afa89e() : base(typeof(TField)) { }
            public __n0a334d9a714ffb93c2afa89e(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
            /// <summary>Whether fields of the class hold blob data (a class method of TField).</summary>
            public virtual bool IsBlob() => false;
        }
        public class MetaTField : __n0a334d9a714ffb93c2afa89e { public static MetaTField Instance = new MetaTField(); public MetaTField() : base(typeof(TField)) { } public MetaTField(Type t) : base(t) { } }
        /// <summary>The field class reference under its other name (singleton fContainer, Create).</summary>
        public class _Class : __n0a334d9a714ffb93c2afa89e
        {
            public static _Class fContainer = new _Class();
            public _Class() : base(typeof(TField)) { }
            public _Class(Type t) : base(t) { }
            public virtual object Create(Component AOwner) => __n44d8890f883820620ec58307(AOwner);
        }
    }

    /// <summary>Fields whose value is a fixed-size number/date in the record buffer, read and written as a .NET value.</summary>
    public abstract class TValueField<T> : TField where T : struct
    {
        protected TValueField(Component AOwner, TFieldType t) : base(AOwner) { FDataType = t; }
        protected internal override int GetDataSize() => Marshal.SizeOf(typeof(T));
        protected internal virtual T Decode(byte[] b) { var h = GCHandle.Alloc(b, GCHandleType.Pinned); try { return (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T)); } finally { h.Free(); } }
        protected internal virtual byte[] Encode(T v) { var b = new byte[GetDataSize()]; var h = GCHandle.Alloc(b, GCHandleType.Pinned); try { Marshal.StructureToPtr(v, h.AddrOfPinnedObject(), false); } finally { h.Free(); } return b; }
        public bool GetValue(out T v) { if (ReadRaw(out var b)) { v = Decode(b); return true; } v = default; return false; }
        protected internal void PutValue(T v) { CheckCanModify(); WriteRaw(Encode(v)); DataChanged(); }
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)v : DBNull.Value;
        protected internal override string GetAsString() => GetValue(out var v) ? Convert.ToString(v) : "";
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else PutValue((T)Convert.ChangeType(Value, typeof(T))); }
        protected internal override void SetVarValue(object Value) => PutValue((T)Convert.ChangeType(Value, typeof(T)));
    }
    /// <summary>Base of the number fields (display and edit formats).</summary>
    public class TNumericField : TField
    {
        public TNumericField(Component AOwner) : base(AOwner) { Alignment = TAlignment.taRightJustify; }
        public string DisplayFormat { get; set; } = "";
        public string EditFormat { get; set; } = "";
        public class __n2bf3990ccded6eebaa77257e : __n0a334d9a714ffb93c2afa89e
        {
            public static new __n2bf3990ccded6eebaa77257e __nb235c1e93c71e7796b98d39c = new __n2bf3990ccded6eebaa77257e();
            public __n2bf3990ccded6eebaa77257e() : base(typeof(TNumericField)) { }
        }
    }
    /// <summary>A number field whose value is a fixed-size .NET value in the record buffer.</summary>
    public abstract class TNumericValueField<T> : TNumericField where T : struct
    {
        protected TNumericValueField(Component AOwner, TFieldType t) : base(AOwner) { FDataType = t; }
        protected internal override int GetDataSize() => Marshal.SizeOf(typeof(T));
        protected internal virtual T Decode(byte[] b) { var h = GCHandle.Alloc(b, GCHandleType.Pinned); try { return (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T)); } finally { h.Free(); } }
        protected internal virtual byte[] Encode(T v) { var b = new byte[GetDataSize()]; var h = GCHandle.Alloc(b, GCHandleType.Pinned); try { Marshal.StructureToPtr(v, h.AddrOfPinnedObject(), false); } finally { h.Free(); } return b; }
        public bool GetValue(out T v) { if (ReadRaw(out var b)) { v = Decode(b); return true; } v = default; return false; }
        protected internal void PutValue(T v) { CheckCanModify(); WriteRaw(Encode(v)); DataChanged(); }
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)v : DBNull.Value;
        protected internal override string GetAsString() => GetValue(out var v) ? Convert.ToString(v) : "";
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else PutValue((T)Convert.ChangeType(Value, typeof(T))); }
        protected internal override void SetVarValue(object Value) => PutValue((T)Convert.ChangeType(Value, typeof(T)));
    }
    public class TIntegerField : TNumericValueField<int>
    {
        public TIntegerField(Component AOwner) : base(AOwner, TFieldType.ftInteger) { }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        protected internal override int GetAsInteger() => GetValue(out var v) ? v : 0;
        protected internal override void SetAsInteger(int Value) => PutValue(Value);
        protected internal override double GetAsFloat() => GetAsInteger();
    }
    public class TSmallintField : TIntegerField
    {
        public TSmallintField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftSmallint; }
        protected internal override int GetDataSize() => 2;
        protected internal override int Decode(byte[] b) => BitConverter.ToInt16(b, 0);
        protected internal override byte[] Encode(int v) => BitConverter.GetBytes((short)v);
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)(short)v : DBNull.Value;
    }
    public class TWordField : TIntegerField
    {
        public TWordField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftWord; }
        protected internal override int GetDataSize() => 2;
        protected internal override int Decode(byte[] b) => BitConverter.ToUInt16(b, 0);
        protected internal override byte[] Encode(int v) => BitConverter.GetBytes((ushort)v);
    }
    public class TAutoIncField : TIntegerField { public TAutoIncField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftAutoInc; } }
    public class TLargeintField : TNumericValueField<long>
    {
        public TLargeintField(Component AOwner) : base(AOwner, TFieldType.ftLargeint) { }
        public long MinValue { get; set; }
        public long MaxValue { get; set; }
        protected internal override long GetAsLargeInt() => GetValue(out var v) ? v : 0;
        protected internal override void SetAsLargeInt(long Value) => PutValue(Value);
    }
    public class TFloatField : TNumericValueField<double>
    {
        public TFloatField(Component AOwner) : base(AOwner, TFieldType.ftFloat) { }
        public int Precision { get; set; } = 15;
        public bool Currency { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        protected internal override double GetAsFloat() => GetValue(out var v) ? v : 0;
        protected internal override void SetAsFloat(double Value) => PutValue(Value);
        protected internal override string GetAsString() => GetValue(out var v) ? Units.SysUtils.FloatToStr(v) : "";
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else PutValue(Units.SysUtils.StrToFloat(Value)); }
    }
    public class TCurrencyField : TFloatField { public TCurrencyField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftCurrency; Currency = true; } }
    public class TBooleanField : TValueField<short>
    {
        public TBooleanField(Component AOwner) : base(AOwner, TFieldType.ftBoolean) { }
        protected internal override bool GetAsBoolean() => GetValue(out var v) && v != 0;
        protected internal override void SetAsBoolean(bool Value) => PutValue((short)(Value ? 1 : 0));
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)(v != 0) : DBNull.Value;
        protected internal override string GetAsString() => GetValue(out var v) ? (v != 0 ? "True" : "False") : "";
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else SetAsBoolean(Units.SysUtils.StrToBool(Value)); }
        protected internal override void SetVarValue(object Value) => SetAsBoolean(Convert.ToBoolean(Value));
    }
    /// <summary>Date/time fields hold a TDateTime (OLE date double) in the buffer.</summary>
    public class TDateTimeField : TValueField<double>
    {
        public TDateTimeField(Component AOwner) : base(AOwner, TFieldType.ftDateTime) { }
        public string DisplayFormat { get; set; } = "";
        protected internal override DateTime GetAsDateTime() => GetValue(out var v) ? DateTime.FromOADate(v) : DateTime.FromOADate(0);
        protected internal override void SetAsDateTime(DateTime Value) => PutValue(Value.ToOADate());
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)DateTime.FromOADate(v) : DBNull.Value;
        protected internal override string GetAsString() => GetValue(out var v) ? Units.SysUtils.DateTimeToStr(DateTime.FromOADate(v)) : "";
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else SetAsDateTime(Units.SysUtils.StrToDateTime(Value)); }
        protected internal override void SetVarValue(object Value) => SetAsDateTime(Units.Variants.VarToDateTime(Value));
    }
    public class TDateField : TDateTimeField { public TDateField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftDate; } }
    public class TTimeField : TDateTimeField { public TTimeField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftTime; } }
    public class TSQLTimeStampField : TValueField<TSQLTimeStamp>
    {
        public TSQLTimeStampField(Component AOwner) : base(AOwner, TFieldType.ftTimeStamp) { }
        protected internal override TSQLTimeStamp GetAsSQLTimeStamp() => GetValue(out var v) ? v : default;
        protected internal override void SetAsSQLTimeStamp(TSQLTimeStamp Value) => PutValue(Value);
        protected internal override DateTime GetAsDateTime() => GetValue(out var v) ? v.ToDateTime() : DateTime.FromOADate(0);
        protected internal override void SetAsDateTime(DateTime Value) => PutValue(TSQLTimeStamp.FromDateTime(Value));
        protected internal override object GetAsVariant() => GetValue(out var v) ? (object)v.ToDateTime() : DBNull.Value;
        protected internal override string GetAsString() => GetValue(out var v) ? Units.SysUtils.DateTimeToStr(v.ToDateTime()) : "";
        protected internal override void SetVarValue(object Value) => SetAsDateTime(Units.Variants.VarToDateTime(Value));
    }
    /// <summary>BCD fields hold a TBcd; read and written as decimal.</summary>
    public class TBCDField : TNumericField
    {
        public TBCDField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftBCD; Size = 4; }
        public int Precision { get; set; }
        public bool Currency { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        protected internal override int GetDataSize() => TBcd.SizeOf;
        protected internal override bool GetIsNull() => !ReadRaw(out _);
        protected internal override decimal GetAsCurrency() => ReadRaw(out var b) ? TBcd.FromBytes(b).Value : 0;
        protected internal override void SetAsCurrency(decimal Value) { CheckCanModify(); WriteRaw(TBcd.ToBytes(new TBcd(Value))); DataChanged(); }
        protected internal override TBcd GetAsBCD() => ReadRaw(out var b) ? TBcd.FromBytes(b) : default;
        protected internal override void SetAsBCD(TBcd Value) => SetAsCurrency(Value.Value);
        protected internal override object GetAsVariant() => IsNull ? DBNull.Value : (object)GetAsCurrency();
        protected internal override string GetAsString() => IsNull ? "" : GetAsCurrency().ToString();
        protected internal override void SetAsString(string Value) { if (string.IsNullOrEmpty(Value)) Clear(); else SetAsCurrency(Units.SysUtils.StrToCurr(Value)); }
        protected internal override double GetAsFloat() => (double)GetAsCurrency();
        protected internal override void SetVarValue(object Value) => SetAsCurrency(Value is TBcd b ? b.Value : Convert.ToDecimal(Value));
    }
    public class TFMTBCDField : TBCDField { public TFMTBCDField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftFMTBcd; Size = 8; } }

    /// <summary>String fields hold Size characters plus a terminating zero (ANSI bytes, or UTF-16 for wide strings).</summary>
    public class TStringField : TField
    {
        public TStringField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftString; Size = 20; }
        protected internal virtual Encoding Enc => Encoding.Default;
        protected internal virtual int CharBytes => 1;
        public bool FixedChar { get => DataType == TFieldType.ftFixedChar || DataType == TFieldType.ftFixedWideChar; set { } }
        public bool Transliterate { get; set; } = true;
        protected internal override int GetDataSize() => (Size + 1) * CharBytes;
        protected internal override bool GetIsNull() => !ReadRaw(out _);
        protected internal virtual bool GetValue(out string Value)
        {
            if (!ReadRaw(out var b)) { Value = ""; return false; }
            int n = 0;
            if (CharBytes == 1) { while (n < b.Length && b[n] != 0) n++; }
            else { while (n + 1 < b.Length && (b[n] != 0 || b[n + 1] != 0)) n += 2; }
            Value = Enc.GetString(b, 0, n);
            if (FixedChar) Value = Value.TrimEnd(' ');
            return true;
        }
        protected internal override string GetAsString() => GetValue(out var s) ? s : "";
        protected internal override void SetAsString(string Value)
        {
            CheckCanModify();
            var s = Value ?? ""; if (s.Length > Size) s = s.Substring(0, Size);
            var b = new byte[GetDataSize()]; Enc.GetBytes(s, 0, s.Length, b, 0);
            WriteRaw(b); DataChanged();
        }
        protected internal override object GetAsVariant() => GetValue(out var s) ? (object)s : DBNull.Value;
        protected internal override int GetAsInteger() => IsNull ? 0 : Units.SysUtils.StrToInt(GetAsString());
        protected internal override double GetAsFloat() => IsNull ? 0 : Units.SysUtils.StrToFloat(GetAsString());
        protected internal override bool GetAsBoolean() { var s = GetAsString(); return s.Length > 0 && "TtYy".IndexOf(s[0]) >= 0; }
        protected internal override DateTime GetAsDateTime() => Units.SysUtils.StrToDateTime(GetAsString());
    }
    public class TWideStringField : TStringField
    {
        public TWideStringField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftWideString; }
        protected internal override Encoding Enc => Encoding.Unicode;
        protected internal override int CharBytes => 2;
    }
    public class TGuidField : TStringField
    {
        public TGuidField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftGuid; Size = 38; }
        public Guid AsGuid { get => string.IsNullOrEmpty(AsString) ? Guid.Empty : new Guid(AsString); set => AsString = Units.SysUtils.GUIDToString(value); }
    }
    /// <summary>Binary fields: ftBytes holds Size bytes, ftVarBytes a 2-byte length before them.</summary>
    public class TBinaryField : TField
    {
        public TBinaryField(Component AOwner) : base(AOwner) { }
        protected internal override object GetAsVariant() => ReadRaw(out var b) ? (object)Payload(b) : DBNull.Value;
        protected internal virtual byte[] Payload(byte[] raw) => raw;
        protected internal override string GetAsString() => ReadRaw(out var b) ? Encoding.Default.GetString(Payload(b)) : "";
        protected internal override void SetAsString(string Value) => SetAsBytes(Encoding.Default.GetBytes(Value ?? ""));
        protected internal override byte[] GetAsBytes() => ReadRaw(out var b) ? Payload(b) : null;
        protected internal override void SetVarValue(object Value) => SetAsBytes(Value as byte[] ?? Encoding.Default.GetBytes(Convert.ToString(Value)));
    }
    public class TBytesField : TBinaryField
    {
        public TBytesField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftBytes; Size = 16; }
        public new class _Class : TField._Class { public static new _Class fContainer = new _Class(); public _Class() : base(typeof(TBytesField)) { } }
        protected internal override int GetDataSize() => Size;
    }
    public class TVarBytesField : TBytesField
    {
        public TVarBytesField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftVarBytes; }
        protected internal override int GetDataSize() => Size + 2;
        protected internal override byte[] Payload(byte[] raw) { int n = Math.Min(BitConverter.ToUInt16(raw, 0), raw.Length - 2); var r = new byte[n]; Array.Copy(raw, 2, r, 0, n); return r; }
        protected internal override void SetAsBytes(byte[] Value)
        {
            var v = Value ?? new byte[0]; int n = Math.Min(v.Length, Size);
            var raw = new byte[Size + 2]; BitConverter.GetBytes((ushort)n).CopyTo(raw, 0); Array.Copy(v, 0, raw, 2, n);
            base.SetAsBytes(raw);
        }
    }
    /// <summary>Blob fields are read and written through the dataset's blob stream.</summary>
    public class TBlobField : TField
    {
        public TBlobField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftBlob; }
        public TBlobType BlobType { get => FDataType; set => FDataType = value; }
        public class __n637a8b8d7df93ea0319a9172 : __n0a334d9a714ffb93c2afa89e
        {
            public static new __n637a8b8d7df93ea0319a9172 __nb235c1e93c71e7796b98d39c = new __n637a8b8d7df93ea0319a9172();
            public __n637a8b8d7df93ea0319a9172() : base(typeof(TBlobField)) { }
        }
        public override bool IsBlob() => true;
        public bool Modified { get; set; }
        protected internal virtual byte[] ReadBlob()
        {
            var s = DataSet?.CreateBlobStream(this, TBlobStreamMode.bmRead);
            if (s == null) return null;
            try { var b = new byte[s.Size]; s.ReadBuffer(b, b.Length); return b; } finally { s.Dispose(); }
        }
        protected internal virtual void WriteBlob(byte[] b)
        {
            CheckCanModify();
            var s = DataSet?.CreateBlobStream(this, TBlobStreamMode.bmWrite) ?? throw new EDatabaseError($"Field '{DisplayName}' cannot be modified");
            try { s.Size = 0; if (b != null) s.WriteBuffer(b, b.Length); } finally { s.Dispose(); }
            Modified = true; DataChanged();
        }
        protected internal override bool GetIsNull() { var b = ReadBlob(); return b == null || b.Length == 0; }
        protected internal override byte[] GetAsBytes() => ReadBlob();
        protected internal override void SetAsBytes(byte[] Value) => WriteBlob(Value);
        protected internal override string GetAsString() { var b = ReadBlob(); return b == null ? "" : Encoding.Default.GetString(b); }
        protected internal override void SetAsString(string Value) => WriteBlob(Encoding.Default.GetBytes(Value ?? ""));
        protected internal override object GetAsVariant() { var b = ReadBlob(); return b == null || b.Length == 0 ? DBNull.Value : (object)b; }
        protected internal override void SetVarValue(object Value) { if (Value is byte[] b) WriteBlob(b); else SetAsString(Convert.ToString(Value)); }
        public override void Clear() => WriteBlob(null);
        public void LoadFromStream(TStream Stream) { var b = new byte[Stream.Size - Stream.Position]; Stream.ReadBuffer(b, b.Length); WriteBlob(b); }
        public void SaveToStream(TStream Stream) { var b = ReadBlob(); if (b != null) Stream.WriteBuffer(b, b.Length); }
        public void LoadFromFile(string FileName) => WriteBlob(System.IO.File.ReadAllBytes(FileName));
        public void SaveToFile(string FileName) => System.IO.File.WriteAllBytes(FileName, ReadBlob() ?? new byte[0]);
        protected internal override void GetText(ref string Text, bool DisplayText) => Text = DisplayText ? GetClassDesc() : GetAsString();
    }
    public class TMemoField : TBlobField
    {
        public TMemoField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftMemo; }
        /// <summary>The memo field class reference (singleton Instance).</summary>
        public class MemoFieldFactoryBase : __n0a334d9a714ffb93c2afa89e
        {
            public static MemoFieldFactoryBase Instance = new MemoFieldFactoryBase();
            public MemoFieldFactoryBase() : base(typeof(TMemoField)) { }
        }
        protected internal override object GetAsVariant() { var b = ReadBlob(); return b == null || b.Length == 0 ? DBNull.Value : (object)Encoding.Default.GetString(b); }
    }
    public class TWideMemoField : TBlobField
    {
        public TWideMemoField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftWideMemo; }
        protected internal override string GetAsString() { var b = ReadBlob(); return b == null ? "" : Encoding.Unicode.GetString(b); }
        protected internal override void SetAsString(string Value) => WriteBlob(Encoding.Unicode.GetBytes(Value ?? ""));
        protected internal override object GetAsVariant() { var b = ReadBlob(); return b == null || b.Length == 0 ? DBNull.Value : (object)Encoding.Unicode.GetString(b); }
    }
    public class TGraphicField : TBlobField { public TGraphicField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftGraphic; } }
    public class TVariantField : TField
    {
        public TVariantField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftVariant; }
        protected internal override int GetDataSize() => IntPtr.Size;
        protected internal override object GetAsVariant()
        {
            if (!ReadRaw(out var b)) return DBNull.Value;
            var h = GCHandle.FromIntPtr(IntPtr.Size == 8 ? (IntPtr)BitConverter.ToInt64(b, 0) : (IntPtr)BitConverter.ToInt32(b, 0));
            return h.IsAllocated ? h.Target : DBNull.Value;
        }
        protected internal override string GetAsString() => Units.Variants.VarToStr(GetAsVariant());
        protected internal override void SetVarValue(object Value)
        {
            CheckCanModify(); var h = GCHandle.ToIntPtr(GCHandle.Alloc(Value));
            WriteRaw(IntPtr.Size == 8 ? BitConverter.GetBytes(h.ToInt64()) : BitConverter.GetBytes(h.ToInt32())); DataChanged();
        }
        protected internal override void SetAsString(string Value) => SetVarValue(Value);
    }
    /// <summary>Fields made of child fields (ADT, array, nested dataset, reference).</summary>
    public class TObjectField : TField
    {
        public TObjectField(Component AOwner) : base(AOwner) { }
        public TFields Fields => fields ??= new TFields(DataSet);
        TFields fields;
        public string ObjectType { get; set; } = "";
        public int FieldCount => Fields.Count;
        protected internal override object GetAsVariant() { var a = new object[Fields.Count]; for (int i = 0; i < a.Length; i++) a[i] = Fields.get_Fields(i).Value; return a; }
        protected internal override string GetAsString() => GetClassDesc();
    }
    public class TADTField : TObjectField { public TADTField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftADT; } }
    public class TArrayField : TObjectField { public TArrayField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftArray; } }
    public class TDataSetField : TObjectField
    {
        public TDataSetField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftDataSet; }
        public TDataSet NestedDataSet { get; set; }
        public bool IncludeObjectField { get; set; }
    }
    public class TReferenceField : TDataSetField
    {
        public TReferenceField(Component AOwner) : base(AOwner) { FDataType = TFieldType.ftReference; }
        public string ReferenceTableName { get; set; } = "";
    }
    public class TAggregateField : TField { public TAggregateField(Component AOwner) : base(AOwner) { FieldKind = TFieldKind.fkAggregate; } public string Expression { get; set; } = ""; public bool Active { get; set; } }
}
