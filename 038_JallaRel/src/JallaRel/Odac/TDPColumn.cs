/*
 * Column description for a loader. It adds size, precision, scale, date format and an offset to
 * TDAColumn, and maps extra field types onto the generic column data types. GetDataType classifies
 * fixed wide char as string, timestamp and the four extended date codes as date, and the extended
 * float code as float; all other types go to the base. When a FieldType change alters the data
 * type, FSize is reset to that type's default. Size reads and writes FSize only for string
 * columns.
 */
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac {
  [TUnitName("JallaRel.Odac.OraLoader")]
  public partial class TDPColumn : TDAColumn {
    /// <summary>
    /// These field type codes lie outside the named enumeration values, and GetDataType classifies
    /// them.
    /// </summary>
    internal const TFieldType ftExtDate1 = (TFieldType)103;
    internal const TFieldType ftExtDate2 = (TFieldType)104;
    internal const TFieldType ftExtDate3 = (TFieldType)105;
    internal const TFieldType ftExtDate4 = (TFieldType)106;
    internal const TFieldType ftExtFloat = (TFieldType)107;

    internal int FSize;
    internal int FPrecision;
    internal int FScale;
    internal string FDateFormat;
    internal int FOffset;

    internal int GetSize() {
      int Result;
      // Non-string columns report 0 here, even though FSize still holds their per-type default.
      if (DataType == TDAColumnDataType.ctString) { Result = FSize; } else { Result = 0; }; return Result;
    }
    
    internal void SetSize(int Value) {
      // Ignores values of 0 or less, and ignores every value for a non-string column.
      if (DataType == TDAColumnDataType.ctString && Value > 0) { FSize = Value; }
    }
    
    protected override TDAColumnDataType GetDataType() {
      TDAColumnDataType Result;
      switch (base.FieldType) {
      case TFieldType.ftFixedWideChar: Result = TDAColumnDataType.ctString; break;
      case TFieldType.ftTimeStamp: 
      case ftExtDate1: 
      case ftExtDate2: 
      case ftExtDate3: 
      case ftExtDate4: Result = TDAColumnDataType.ctDate; break;
      case ftExtFloat: Result = TDAColumnDataType.ctFloat; break;
      default: Result = base.GetDataType(); break;
      }; return Result;
    }
    
    protected override void SetFieldType(TFieldType Value) {
      // Keeps the old classification so that FSize resets only on a real change. For example,
      // ftExtDate1 to ftTimeStamp stays ctDate and keeps FSize, while a switch to ftFixedWideChar
      // sets it to 20.
      TDAColumnDataType oldDataType = DataType;
      base.SetFieldType(Value);
      if (DataType != oldDataType) {
        // Data types not listed here keep their current FSize.
        switch (DataType) {
        case TDAColumnDataType.ctString: FSize = 20; break;
        case TDAColumnDataType.ctDate: FSize = 7; break;
        case TDAColumnDataType.ctInteger: 
        case TDAColumnDataType.ctUInteger: FSize = 4; break;
        case TDAColumnDataType.ctFloat: FSize = 8; break;
        }
      }
    }
    
    protected internal int Offset {
      get { int Result = FOffset; return Result; }
    }

    public TDPColumn(TCollection Collection) : base(Collection) {
      // Starts at 20, the same default that SetFieldType gives string columns.
      FSize = 20;
    }
    public TDAColumnDataType get_DataType() {
      TDAColumnDataType Result = base.DataType; return Result;
    }
    
    public void set_DataType(TDAColumnDataType Value) {
      base.DataType = Value;
    }
    
    public bool stored_DataType() {
      // Returns false for every column, so DataType is marked as not stored.
      bool Result = false; return Result;
    }
    [Browsable(true)]
    [DefaultValue(0)]
    public int Size {
      get { int Result = GetSize(); return Result; }
      set { this.SetSize(value); }
    }
    
    [Browsable(true)]
    [DefaultValue(0)]
    public int Precision {
      get { int Result = FPrecision; return Result; }
      set { FPrecision = value; }
    }
    
    [Browsable(true)]
    [DefaultValue(0)]
    public int Scale {
      get { int Result = FScale; return Result; }
      set { FScale = value; }
    }
    
    [Browsable(true)]
    public string DateFormat {
      get { string Result = FDateFormat; return Result; }
      set { FDateFormat = value; }
    }

    static TDPColumn() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraLoader).TypeHandle);
    }
  }
}
