/*
 * Provides dataset field classes for Oracle timestamp and interval values, plus a locked list of
 * sessions. Both field classes hold their value as an object reached through a GC handle pointer,
 * which GetData writes into a small unmanaged buffer. Getters read that object. Setters fetch the
 * pointer, change the object in place and pass the same buffer to SetData. The format and
 * precision settings are pushed onto the object before every string conversion, and TSessionList
 * wraps each read in LockList/UnlockList.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
namespace JallaRel.Odac
{
    // Unit JallaRel.Odac.Ora
    [TUnitName("JallaRel.Odac.Ora")]
    public class TOraTimeStampField : TField
    {
      /// <summary>
      /// Backing store for Format; it stays on the field and is copied onto the timestamp object
      /// before each string conversion.
      /// </summary>
      internal string FFormat;
      protected internal override DateTime GetAsDateTime()
      {
        // When there is no timestamp object the result stays default(DateTime), so a missing value
        // reads as DateTime.MinValue, not null.
        DateTime Result = default(DateTime);
        // Each AsTimeStamp access runs a fresh GetData through its own buffer, so this test and
        // the read below fetch the object twice.
        if (AsTimeStamp != null)
        {
          Result = AsTimeStamp.AsDateTime;
        }
        return Result;
      }

      protected internal override void SetAsDateTime(DateTime Value)
      {
        // The buffer holds one pointer-sized slot, enough for the handle pointer GetData writes;
        // it is freed in the finally block even if SetData throws.
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
          // Reads the current handle pointer into Buffer so that SetData below is passed the same
          // pointer after the object has been changed in place.
          GetData(Buffer, true);
          TOraTimeStamp TimeStamp = AsTimeStamp;
          if (TimeStamp != null)
          {
            TimeStamp.AsDateTime = Value;
            // Runs only when an object exists; with no object the value is dropped and SetData is
            // not called.
            SetData(Buffer, true);
          }
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
      }

      protected internal override string GetAsString()
      {
        string Result = default(string);
        if (AsTimeStamp != null)
        {
          // Assigns Format onto the shared object first, so the text depends on this field's
          // Format and not on whatever format the object last held.
          AsTimeStamp.Format = Format;
          Result = AsTimeStamp.AsString;
        }
        return Result;
      }

      protected internal override void SetAsString(string Value)
      {
        // A null or empty string clears the field instead of being parsed, so "" and null both
        // give a null value.
        if (string.IsNullOrEmpty(Value))
        {
          Clear();
          return;
        }
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
          GetData(Buffer, true);
          TOraTimeStamp TimeStamp = AsTimeStamp;
          if (TimeStamp != null)
          {
            // The format must be set before AsString is assigned, because the text is parsed under
            // whichever format the object holds at that moment.
            TimeStamp.Format = Format;
            TimeStamp.AsString = Value;
            SetData(Buffer, true);
          }
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
      }

      [return: Variant]
      protected internal override object GetAsVariant()
      {
        object Result;
        // IsNull goes through GetIsNull, which also treats a missing object as null.
        if (IsNull)
          Result = Variants.Null();
        else
          Result = SqlTimSt.VarSQLTimeStampCreate(AsSQLTimeStamp);
        return Result;
      }

      protected internal override void SetVarValue([Variant] object Value)
      {
        // The SQL timestamp variant type is checked first, because it is a custom type code that
        // cannot be a constant case label below.
        if (Variants.VarType(Value) == SqlTimSt.VarSQLTimeStamp())
          AsSQLTimeStamp = SqlTimSt.VarToSQLTimeStamp(Value);
        else 
          switch (Variants.VarType(Value))
          {
            // Date variants go through AsDateTime, which keeps the rest of the value through the
            // in-place update in SetAsDateTime.
            case 7: 
              AsDateTime = Variants.VarToDateTime(Value);
              break;
            // Codes 8 and 22 are both treated as text and parsed with the field's Format; any
            // other variant type raises EConvertError.
            case 8: 
            case 22: 
              AsString = Variants.VarToStr(Value);
              break;
            default: 
              throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
          }
      }

      protected internal override TSQLTimeStamp GetAsSQLTimeStamp()
      {
        TSQLTimeStamp Result = new TSQLTimeStamp();
        if (IsNull)
        {
          Result = SqlTimSt.NullSQLTimeStamp;
        }
        else
        {
          // Result is passed by ref and filled from the timestamp object; the null check above
          // keeps this from running on a null value.
          JallaRel.Odac.Units.OraClasses.OraTimeStampToSQLTimeStamp(AsTimeStamp, ref Result);
        }
        return Result;
      }

      protected internal override void SetAsSQLTimeStamp(TSQLTimeStamp Value)
      {
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
          GetData(Buffer, true);
          TOraTimeStamp TimeStamp = AsTimeStamp;
          if (TimeStamp != null)
          {
            // Copies the SQL timestamp parts into the existing object instead of replacing it, so
            // the handle read into Buffer stays valid for SetData.
            JallaRel.Odac.Units.OraClasses.SQLTimeStampToOraTimeStamp(TimeStamp, Value);
            SetData(Buffer, true);
          }
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
      }

      protected internal TOraTimeStamp GetAsTimeStamp()
      {
        TOraTimeStamp Result = default(TOraTimeStamp);
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        // Zeroes the slot first, so if GetData writes nothing the read below sees a zero pointer
        // rather than leftover unmanaged memory.
        Marshal.WriteIntPtr(Buffer, IntPtr.Zero);
        try
        {
          GetData(Buffer, true);
          // The 'as' cast gives null when the handle target is not a TOraTimeStamp; callers treat
          // null as a missing or null value.
          Result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TOraTimeStamp;
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
        return Result;
      }

      protected internal override void DefineProperties(TFiler Filer)
      {
        base.DefineProperties(Filer);
        // Adds DataType to the streamed properties, so a field whose type was changed through
        // SetFieldType keeps that type when loaded again.
        Filer.DefineProperty("DataType", ReadDataType, WriteDataType, true);
      }

      protected internal void ReadDataType(TReader Reader)
      {
        // The stored integer is cast straight back to TFieldType without a range check, matching
        // the plain integer written by WriteDataType.
        SetDataType((TFieldType) Reader.ReadInteger());
      }

      protected internal void WriteDataType(TWriter Writer)
      {
        Writer.WriteInteger((int) DataType);
      }

      protected internal override bool GetIsNull()
      {
        bool Result;
        if (AsTimeStamp != null)
        {
          Result = AsTimeStamp.GetIsNull();
        }
        else
        {
          // No object at all counts as null, which lets GetAsVariant and GetAsSQLTimeStamp return
          // their null forms.
          Result = true;
        }
        return Result;
      }

      public TOraTimeStampField(Component Owner)
        : base(Owner)
      {
        // A new field starts as ftTimeStamp; SetFieldType and the streamed DataType can change it
        // later.
        SetDataType(TFieldType.ftTimeStamp);
      }

      [Browsable(false)]
      public TOraTimeStamp AsTimeStamp
      {
        get
        {
          // Not cached: every access allocates a buffer, calls GetData and frees the buffer.
          TOraTimeStamp Result = GetAsTimeStamp();
          return Result;
        }
      }

      public override void SetFieldType(TFieldType Value)
      {
        SetDataType(Value);
      }

      [Browsable(true)]
      public string Format
      {
        get
        {
          string Result = FFormat;
          return Result;
        }
        set
        {
          FFormat = value;
        }
      }

      static TOraTimeStampField()
      {
        // Forces the class constructor of JallaRel.Odac.Units.Ora to run before this class is
        // first used, so anything it sets up already exists.
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
      }

    }

    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraIntervalField : TField
    {
      /// <summary>
      /// Cast to TFieldType in the constructor to set the field's starting data type.
      /// </summary>
      private const int IntervalDSDataType = 104;

      internal int FLeadPrecision;
      internal int FFracPrecision;
      protected internal override string GetAsString()
      {
        string Result = default(string);
        if (AsInterval != null)
        {
          // The precisions are narrowed to byte, so a value above 255 wraps, for example 300
          // becomes 44.
          AsInterval.LeadPrecision = (byte) LeadPrecision;
          AsInterval.FracPrecision = (byte) FracPrecision;
          Result = AsInterval.AsString;
        }
        return Result;
      }

      protected internal override void SetAsString(string Value)
      {
        // Empty text clears the field, so an interval cannot be set to an empty string.
        if (string.IsNullOrEmpty(Value))
        {
          Clear();
          return;
        }
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        try
        {
          GetData(Buffer, true);
          TOraInterval Interval = AsInterval;
          if (Interval != null)
          {
            // Both precisions are set before parsing, so the text is read with this field's
            // settings and not with values left on the shared object.
            Interval.LeadPrecision = (byte) LeadPrecision;
            Interval.FracPrecision = (byte) FracPrecision;
            Interval.AsString = Value;
            SetData(Buffer, true);
          }
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
      }

      [return: Variant]
      protected internal override object GetAsVariant()
      {
        object Result;
        if (IsNull)
          Result = Variants.Null();
        else
          Result = AsInterval.AsString;
        return Result;
      }

      protected internal override void SetVarValue([Variant] object Value)
      {
        // Only text variants are accepted; any other type, dates included, raises EConvertError.
        switch (Variants.VarType(Value))
        {
          case 8: 
          case 22: 
            AsString = Variants.VarToStr(Value);
            break;
          default: 
            throw new EConvertError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
        }
      }

      protected internal TOraInterval GetAsInterval()
      {
        TOraInterval Result = default(TOraInterval);
        IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
        // Same zero-fill as GetAsTimeStamp, so an unwritten slot reads back as a zero pointer.
        Marshal.WriteIntPtr(Buffer, IntPtr.Zero);
        try
        {
          GetData(Buffer, true);
          Result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TOraInterval;
        }
        finally
        {
          Marshal.FreeHGlobal(Buffer);
        }
        return Result;
      }

      protected internal override void DefineProperties(TFiler Filer)
      {
        base.DefineProperties(Filer);
        Filer.DefineProperty("DataType", ReadDataType, WriteDataType, true);
      }

      protected internal void ReadDataType(TReader Reader)
      {
        SetDataType((TFieldType) Reader.ReadInteger());
      }

      protected internal void WriteDataType(TWriter Writer)
      {
        Writer.WriteInteger((int) DataType);
      }

      protected internal override bool GetIsNull()
      {
        bool Result;
        if (AsInterval != null)
        {
          Result = AsInterval.GetIsNull();
        }
        else
        {
          Result = true;
        }
        return Result;
      }

      public TOraIntervalField(Component Owner)
        : base(Owner)
      {
        // These start values match the DefaultValue attributes on LeadPrecision and FracPrecision,
        // so unchanged values are not streamed.
        FLeadPrecision = 2;
        FFracPrecision = 6;
        SetDataType((TFieldType) IntervalDSDataType);
      }

      public override void SetFieldType(TFieldType Value)
      {
        SetDataType(Value);
      }

      [Browsable(false)]
      public TOraInterval AsInterval
      {
        get
        {
          TOraInterval Result = GetAsInterval();
          return Result;
        }
      }

      [Browsable(true)]
      [DefaultValue(2)]
      public int LeadPrecision
      {
        get
        {
          int Result = FLeadPrecision;
          return Result;
        }
        set
        {
          // No range check here; the value is narrowed to byte only when it is applied to the
          // interval object.
          FLeadPrecision = value;
        }
      }

      [Browsable(true)]
      [DefaultValue(6)]
      public int FracPrecision
      {
        get
        {
          int Result = FFracPrecision;
          return Result;
        }
        set
        {
          FFracPrecision = value;
        }
      }

      static TOraIntervalField()
      {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
      }

    }

    // TSessionList implementation
    [TUnitName("JallaRel.Odac.Ora")]
    public class TSessionList : TThreadList
    {
      /// <summary>
      /// Locks around the read so the count comes from a consistent list; the lock is released in
      /// finally even if reading fails.
      /// </summary>
      internal int GetCount()
      {
        int Result;
        TList List = base.LockList();
        try
        {
          Result = List.Count;
        }
        finally
        {
          base.UnlockList();
        }
        return Result;
      }

      internal TOraSession GetSession(int i)
      {
        TOraSession Result;
        TList List = base.LockList();
        try
        {
          // An index outside the list makes the TList access throw, while an entry that is not a
          // TOraSession gives null through the 'as' cast.
          Result = List[i] as TOraSession;
        }
        finally
        {
          base.UnlockList();
        }
        return Result;
      }

      [Browsable(false)]
      public int Count
      {
        get
        {
          // Count and the indexer each take the lock separately, so the list can change between
          // reading Count and indexing.
          int Result = GetCount();
          return Result;
        }
      }

      [IndexerName("Items")]
      [Browsable(false)]
      public TOraSession this[int i]
      {
        get
        {
          TOraSession Result = GetSession(i);
          return Result;
        }
      }

      static TSessionList()
      {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
      }

      public TSessionList()
      {
      }
    }

}
