/*
 * Wraps a native OCI object instance of a database type and reads and writes its attributes by
 * name. The instance and indicator-structure pointers live in two unmanaged cells, so OCI calls
 * can write them in place. The typed accessors turn a path such as "A.B[2].C" into a value pointer
 * and an indicator through GetAttribute, and write values back through SetAttribute; both walk
 * attribute offsets, collection elements and nested indicator structures. Object, ref, collection,
 * LOB, file, timestamp and interval attributes are wrapped once and kept in FObjects by attribute
 * number. Children created this way record FOwner, so their storage comes from the parent. The
 * service context must be set before allocation because the environment handle is read from it,
 * and CheckAlloc creates the instance on demand while AutoCreate is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Odac
{
  public partial class TOraObject : TDBObject
  {
    /// <summary>
    /// Type descriptor that drives every attribute lookup; changing it through SetObjectType frees
    /// the current instance and cached children first.
    /// </summary>
    internal TOraType FObjectType;
    /// <summary>
    /// Service context handed to OCIObjectNew, OCIObjectCopy and the child wrappers; FOCIEnv is
    /// derived from it whenever it changes to a non-zero handle.
    /// </summary>
    internal IntPtr FSvcCtx;
    internal IntPtr FOCIEnv;
    /// <summary>
    /// Set by AllocObject when it creates the instance with OCIObjectNew; FreeObject calls
    /// OCIObjectFree only while this is true, so instances supplied from outside are just
    /// forgotten.
    /// </summary>
    internal bool FNativeInstance;
    /// <summary>
    /// Lazily created cache of child wrappers, stored at attribute number minus one; slots that
    /// were never requested hold null, and FreeObjects frees every wrapper along with the list.
    /// </summary>
    internal TList FObjects;
    /// <summary>
    /// Set to true by the constructor; while it stays true, CheckAlloc calls AllocObject as soon as
    /// an attribute is touched on an object without storage.
    /// </summary>
    internal bool FAutoCreate;
    /// <summary>
    /// Parent object, set on the object, ref and collection wrappers that GetComplexAttribute
    /// creates; a non-null owner makes AllocObject ask the parent for storage instead of calling
    /// OCIObjectNew.
    /// </summary>
    internal TOraObject FOwner;
    /// <summary>
    /// Error handle passed to every OCI call; defaults to the shared OraCall.hOCIError and can be
    /// replaced through the OCIError property.
    /// </summary>
    internal IntPtr FOCIError;
    /// <summary>
    /// Pointer-sized unmanaged cell that holds the instance pointer; Pin hands its address to
    /// OCIObjectPin so the pinned object is written straight into it.
    /// </summary>
    protected internal IntPtr FInstancePtr;
    /// <summary>
    /// Pointer-sized unmanaged cell for the indicator-structure pointer; AllocObject and Pin let
    /// OCIObjectGetInd fill it directly.
    /// </summary>
    protected internal IntPtr FIndicatorPtr;
    /// <summary>
    /// Once CacheObject sets this, the pin, lock, flush, refresh, mark, exist and lock-state calls
    /// raise through CheckNotCached, and FreeObject no longer passes the instance to OCIObjectFree.
    /// </summary>
    protected internal bool FCached;

    /// <summary>
    /// The environment handle is always read from the new service context, so FOCIEnv follows
    /// FSvcCtx.
    /// </summary>
    internal void SetOCISvcCtx(IntPtr Value)
    {
      // An unset error handle falls back to the shared one before any OCI call is made with it.
      if (FOCIError == IntPtr.Zero)
        FOCIError = OraCall.hOCIError;
      // Passing the current context again does nothing; a zero context is stored but FOCIEnv keeps
      // its previous value.
      if (Value != FSvcCtx)
      {
        FSvcCtx = Value;
        if (FSvcCtx != IntPtr.Zero)
          FOCIEnv = ChangeDescriptor.Ptr(FSvcCtx, OraCall.OCI_HTYPE_SVCCTX, OraCall.OCI_ATTR_ENV);
      }
    }

    /// <summary>
    /// The instance and children are freed before the new type is stored, because their memory
    /// layout and indicator offsets belong to the old type.
    /// </summary>
    internal void SetObjectType(TOraType Value)
    {
      if (!Equals(Value, FObjectType))
      {
        FreeObject(true);
        base.SetObjectType((TObjectType)Value);
        FObjectType = Value;
        // A new type brings its own service context, so the environment handle follows it; a null
        // type leaves the context as it was.
        if (!(Value is null))
          OCISvcCtx = Value.FSvcCtx;
      }
    }

    /// <summary>
    /// Replacing the instance goes through FreeObject first, so a natively created old instance is
    /// released through OCI and its cached children are dropped before the new pointer is stored.
    /// </summary>
    internal void SetInstance(IntPtr Value)
    {
      if (Value != FInstance)
      {
        FreeObject(true);
        FInstance = Value;
      }
    }

    /// <summary>
    /// Reads the instance pointer out of its unmanaged cell rather than a field; a zero result
    /// means no storage is attached yet.
    /// </summary>
    internal IntPtr GetFInstance()
    {
      IntPtr Result;
      Result = Marshal.ReadIntPtr(FInstancePtr);
      return Result;
    }

    /// <summary>
    /// Writes the cell with no freeing, unlike the Instance setter, which goes through SetInstance.
    /// </summary>
    internal void SetFInstance(IntPtr Value)
    {
      Marshal.WriteIntPtr(FInstancePtr, Value);
    }

    internal IntPtr GetFIndicator()
    {
      IntPtr Result;
      Result = Marshal.ReadIntPtr(FIndicatorPtr);
      return Result;
    }

    internal void SetFIndicator(IntPtr Value)
    {
      Marshal.WriteIntPtr(FIndicatorPtr, Value);
    }

    /// <summary>
    /// Resolves the full path with GetAttribute, so a null parent anywhere on the path also makes
    /// the attribute report null.
    /// </summary>
    internal bool GetAttrIsNull(string Name)
    {
      bool Result;
      IntPtr Value = default, Indicator = default;
      short Ind = default;
      GetAttribute(Name, ref Value, ref Ind, ref Indicator);
      // Any indicator other than NOTNULL counts as null, not just OCI_IND_NULL.
      Result = Ind != OraCall.OCI_IND_NOTNULL;
      return Result;
    }

    internal void SetAttrIsNull(string Name, bool Value)
    {
      short Ind;
      if (Value)
        Ind = OraCall.OCI_IND_NULL;
      else
        Ind = OraCall.OCI_IND_NOTNULL;
      // Passes no value buffer so that only the indicator of the named attribute is changed.
      SetAttribute(Name, IntPtr.Zero, Ind);
    }

    /// <summary>
    /// Only attributes whose data type is 8 are accepted; other codes raise EConvertError.
    /// </summary>
    internal OCIDate GetAsOCIDate(string Name)
    {
      OCIDate Result = default;
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 8:
        {
          IntPtr Value = default, Indicator = default;
          short Ind = default;
          GetAttribute(Name, ref Value, ref Ind, ref Indicator);
          // Value points at the attribute's inline date image: a 16-bit year at offset 0, then
          // month, day, hour, minute and second as single bytes at offsets 2 through 6.
          Result.OCIDateYYYY = Marshal.ReadInt16(Value);
          Result.OCIDateMM = Marshal.ReadByte(Value, 2);
          Result.OCIDateDD = Marshal.ReadByte(Value, 3);
          Result.OCIDateTime.OCITimeHH = Marshal.ReadByte(Value, 4);
          Result.OCIDateTime.OCITimeMI = Marshal.ReadByte(Value, 5);
          Result.OCIDateTime.OCITimeSS = Marshal.ReadByte(Value, 6);
          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCIDate");
      }

      return Result;
    }

    /// <summary>
    /// Mirrors GetAsOCIDate: builds the same seven-byte image in a scratch buffer and writes it
    /// with a NOTNULL indicator, so setting a date also clears any null flag.
    /// </summary>
    internal void SetAsOCIDate(string Name, OCIDate Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 8:
        {
          unsafe
          {
            // The buffer is sized to the OCIDate structure, though only its first seven bytes are
            // filled.
            P = Marshal.AllocHGlobal(sizeof(OCIDate));
          }

          try
          {
            Marshal.WriteInt16(P, Value.OCIDateYYYY);
            Marshal.WriteByte(P, 2, Value.OCIDateMM);
            Marshal.WriteByte(P, 3, Value.OCIDateDD);
            Marshal.WriteByte(P, 4, Value.OCIDateTime.OCITimeHH);
            Marshal.WriteByte(P, 5, Value.OCIDateTime.OCITimeMI);
            Marshal.WriteByte(P, 6, Value.OCIDateTime.OCITimeSS);
            SetAttribute(Name, P, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            // The scratch buffer is freed in finally, so it exists only for the duration of the
            // SetAttribute call, even when that call throws.
            Marshal.FreeHGlobal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCIDate");
      }
    }

    /// <summary>
    /// Copies the raw OCINumber bytes for data types 4, 5 and 11, the codes that GetAttributeValue
    /// writes as Int32, double and Int64; no numeric conversion happens here.
    /// </summary>
    internal OCINumber GetAsOCINumber(string Name)
    {
      int i;
      TAttribute FTypeAttr;
      OCINumber Result = default;
      Result.__Initialize__();
      FTypeAttr = ObjectType.AttributeByName(Name);
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 4:
        case 5:
        case 11:
        {
          IntPtr Value = default;
          short Ind = default;
          IntPtr Indicator = default;
          GetAttribute(Name, ref Value, ref Ind, ref Indicator);
          // Copies exactly OCI_NUMBER_SIZE bytes one at a time from the attribute's inline image
          // into OCINumberPart.
          i = 0;
          do
          {
            Result.OCINumberPart[i] = Marshal.ReadByte(Value, i);
            i++;
          }
          while (i != OraCall.OCI_NUMBER_SIZE);
          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCINumber");
      }

      return Result;
    }

    /// <summary>
    /// Writes the raw bytes of Value into a scratch buffer of OCI_NUMBER_SIZE and stores them with
    /// a NOTNULL indicator; the same three data types as the getter are accepted.
    /// </summary>
    internal void SetAsOCINumber(string Name, OCINumber Value)
    {
      Value.id();
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P;
      int i;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 4:
        case 5:
        case 11:
        {
          P = Marshal.AllocHGlobal(OraCall.OCI_NUMBER_SIZE);

          try
          {
            i = 0;
            do
            {
              Marshal.WriteByte(P, i, Value.OCINumberPart[i]);
              i++;
            }
            while (i != OraCall.OCI_NUMBER_SIZE);
            SetAttribute(Name, P, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            Marshal.FreeHGlobal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCINumber");
      }
    }

    /// <summary>
    /// Only data type 1 is accepted; the attribute slot holds a pointer to an OCIString, and that
    /// pointer is returned as-is, so it refers into the object's own storage.
    /// </summary>
    internal IntPtr GetAsOCIString(string Name)
    {
      IntPtr Result;
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr Value = default, Indicator = default;
      short Ind = default;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 1:
        {
          GetAttribute(Name, ref Value, ref Ind, ref Indicator);
          // The slot holds a pointer to the OCIString, not its text, so one dereference yields the
          // handle.
          Result = Marshal.ReadIntPtr(Value);
          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCIString");
      }

      return Result;
    }

    /// <summary>
    /// Overwrites the contents of the string the attribute already owns instead of installing
    /// Value's handle in the slot.
    /// </summary>
    internal void SetAsOCIString(string Name, IntPtr Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P = default, X;
      short Ind = default;
      IntPtr Indicator = default;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 1:
        {
          // P is the slot address and X the existing OCIString handle read from it;
          // OCIStringAssign copies Value's contents into that handle.
          GetAttribute(Name, ref P, ref Ind, ref Indicator);
          X = Marshal.ReadIntPtr(P);
          OraCall.Check(OraCall.OCIStringAssign(FOCIEnv, FOCIError, Value, ref X), IntPtr.Zero);
          // A zero value is passed so that SetAttribute only turns the indicator to NOTNULL; the
          // text was already written in place.
          SetAttribute(Name, IntPtr.Zero, OraCall.OCI_IND_NOTNULL);
          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCIString");
      }
    }

    /// <summary>
    /// Returns 0 for a null attribute; otherwise combines the OCIDate into a TDateTime, so any
    /// attribute that GetAsOCIDate rejects raises EConvertError here too.
    /// </summary>
    internal TDateTime GetAsDateTime(string Name)
    {
      TDateTime Result;
      if (!this[Name])
      {
        OCIDate Date = get_AttrAsOCIDate(Name);
        Result = SysUtils.EncodeDate((ushort)Date.OCIDateYYYY, (ushort)Date.OCIDateMM, (ushort)Date.OCIDateDD);
        TDateTime Time = SysUtils.EncodeTime((ushort)Date.OCIDateTime.OCITimeHH, (ushort)Date.OCIDateTime.OCITimeMI, (ushort)Date.OCIDateTime.OCITimeSS, (ushort)0);
        // For negative date serials the fraction is still time past midnight, so it is subtracted:
        // a day serial of -1 with a time of 0.25 (6 hours) gives -1.25.
        if (Result < (TDateTime)0)
          Result = (TDateTime)(Result - Time);
        else
          Result = (TDateTime)(Result + Time);
      }
      else
        Result = (TDateTime)0;
      return Result;
    }

    /// <summary>
    /// Milliseconds from DecodeTime are dropped because the OCIDate image holds whole seconds only;
    /// the write goes through set_AttrAsOCIDate, so only data type 8 is accepted.
    /// </summary>
    internal void SetAsDateTime(string Name, TDateTime Value)
    {
      ushort YYYY = default, MM = default, DD = default;
      SysUtils.DecodeDate(Value, out YYYY, out MM, out DD);
      ushort HH = default, MI = default, SS = default, MS = default;
      SysUtils.DecodeTime(Value, out HH, out MI, out SS, out MS);
      OCIDate Date = default;
      Date.OCIDateYYYY = (short)YYYY;
      Date.OCIDateMM = (byte)MM;
      Date.OCIDateDD = (byte)DD;
      Date.OCIDateTime.OCITimeHH = (byte)HH;
      Date.OCIDateTime.OCITimeMI = (byte)MI;
      Date.OCIDateTime.OCITimeSS = (byte)SS;
      set_AttrAsOCIDate(Name, Date);
    }

    internal double GetAsFloat(string Name)
    {
      double Result = default;
      TAttribute FTypeAttr;
      // A null attribute returns 0, the same as a stored zero; callers that need the difference
      // check AttrIsNull first.
      if (!this[Name])
      {
        FTypeAttr = ObjectType.AttributeByName(Name);
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          case 4:
          case 5:
          case 11:
          {
            IntPtr Value = default;
            short Ind = default;
            IntPtr Indicator = default;
            GetAttribute(Name, ref Value, ref Ind, ref Indicator);
            // OCINumberToReal converts the inline number to an 8-byte double; conversion failures
            // surface as an exception from OraCall.Check.
            OraCall.Check(OraCall.OCINumberToReal(FOCIError, Value, sizeof(double), ref Result), IntPtr.Zero);
            break;
          }

          default:
            throw new EConvertError("Cannot convert type to OCINumber");
        }
      }
      else
        Result = 0d;
      return Result;
    }

    /// <summary>
    /// Unlike the getter, there is no null check: the number is always written with a NOTNULL
    /// indicator, which clears any null flag.
    /// </summary>
    internal void SetAsFloat(string Name, double Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 4:
        case 5:
        case 11:
        {
          P = Marshal.AllocHGlobal(OraCall.OCI_NUMBER_SIZE);

          try
          {
            // OCINumberFromReal fills the scratch buffer with the number image, and SetAttribute
            // then stores it as the attribute value.
            OraCall.Check(OraCall.OCINumberFromReal(FOCIError, ref Value, sizeof(double), P), IntPtr.Zero);
            SetAttribute(Name, P, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            Marshal.FreeHGlobal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCINumber");
      }
    }

    /// <summary>
    /// Returns 0 for a null attribute; otherwise asks OCI for a 4-byte signed conversion and
    /// narrows the result to int.
    /// </summary>
    internal int GetAsInteger(string Name)
    {
      int Result;
      TAttribute FTypeAttr;
      if (!this[Name])
      {
        FTypeAttr = ObjectType.AttributeByName(Name);
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          case 4:
          case 5:
          case 11:
          {
            IntPtr Value = default;
            short Ind = default;
            IntPtr Indicator = default;
            long L = default;
            GetAttribute(Name, ref Value, ref Ind, ref Indicator);
            // The result lands in a long local because the import takes a ref long; the
            // sizeof(int) argument sets the conversion width to 4 bytes.
            OraCall.Check(OraCall.OCINumberToInt(FOCIError, Value, sizeof(int), OraCall.OCI_NUMBER_SIGNED, ref L), IntPtr.Zero);
            Result = (int)L;
            break;
          }

          default:
            throw new EConvertError("Cannot convert type to OCINumber");
        }
      }
      else
        Result = 0;
      return Result;
    }

    /// <summary>
    /// Writes a 32-bit integer as an OCINumber with a NOTNULL indicator for data types 4, 5 and 11.
    /// </summary>
    internal void SetAsInteger(string Name, int Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P;
      long L;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 4:
        case 5:
        case 11:
        {
          P = Marshal.AllocHGlobal(OraCall.OCI_NUMBER_SIZE);

          try
          {
            // The value is widened into L because the import takes a ref long, and the sizeof(int)
            // argument tells OCI how many bytes to read from it.
            L = Value;
            OraCall.Check(OraCall.OCINumberFromInt(FOCIError, ref L, sizeof(int), OraCall.OCI_NUMBER_SIGNED, P), IntPtr.Zero);
            SetAttribute(Name, P, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            Marshal.FreeHGlobal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCINumber");
      }
    }

    /// <summary>
    /// Same as GetAsInteger but converts with an 8-byte width straight into the returned long; null
    /// attributes yield 0.
    /// </summary>
    internal long GetAsLargeInt(string Name)
    {
      long Result;
      TAttribute FTypeAttr;
      if (!this[Name])
      {
        FTypeAttr = ObjectType.AttributeByName(Name);
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          case 4:
          case 5:
          case 11:
          {
            IntPtr Value = default;
            short Ind = default;
            IntPtr Indicator = default;
            long L = default;
            GetAttribute(Name, ref Value, ref Ind, ref Indicator);
            OraCall.Check(OraCall.OCINumberToInt(FOCIError, Value, sizeof(long), OraCall.OCI_NUMBER_SIGNED, ref L), IntPtr.Zero);
            Result = L;
            break;
          }

          default:
            throw new EConvertError("Cannot convert type to OCINumber");
        }
      }
      else
        Result = 0L;
      return Result;
    }

    /// <summary>
    /// Converts the 64-bit value into an OCINumber in a scratch buffer and stores it with a NOTNULL
    /// indicator.
    /// </summary>
    internal void SetAsLargeInt(string Name, long Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      IntPtr P;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 4:
        case 5:
        case 11:
        {
          P = Marshal.AllocHGlobal(OraCall.OCI_NUMBER_SIZE);

          try
          {
            OraCall.Check(OraCall.OCINumberFromInt(FOCIError, ref Value, sizeof(long), OraCall.OCI_NUMBER_SIGNED, P), IntPtr.Zero);
            SetAttribute(Name, P, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            Marshal.FreeHGlobal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCINumber");
      }
    }

    /// <summary>
    /// A null attribute returns an empty string, so null and an empty stored string both come back
    /// as "".
    /// </summary>
    internal string GetAsString(string Name)
    {
      string Result;
      if (!this[Name])
      {
        IntPtr P = get_AttrAsOCIString(Name);
        // OCIStringPtr gives the text buffer of the OCIString, decoded here as ANSI up to its
        // terminator.
        Result = Marshal.PtrToStringAnsi(OraCall.OCIStringPtr(FOCIEnv, P));
      }
      else
        Result = "";
      return Result;
    }

    /// <summary>
    /// Writes text into the attribute's OCIString and stores it with a NOTNULL indicator; a null
    /// Value is written as an empty string.
    /// </summary>
    internal void SetAsString(string Name, string Value)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      bool Allocated;
      IntPtr P = default, X;
      short Ind = default;
      IntPtr Indicator = default;
      ushort idx = FTypeAttr.DataType;
      switch (idx)
      {
        case 1:
        {
          GetAttribute(Name, ref P, ref Ind, ref Indicator);
          Allocated = false;
          try
          {
            // When the resolved slot address is zero, a temporary cell holding a zero handle is
            // made so that OCIStringResize has a place to put a new string.
            if (P == IntPtr.Zero)
            {
              X = IntPtr.Zero;
              P = MemUtils.OrdinalToPtr(ref X);
              Allocated = true;
            }

            // The string is resized to length + 1 before the text is assigned; for "abc" that is a
            // resize to 4 followed by a 3-character assign.
            OraCall.Check(OraCall.OCIStringResize(FOCIEnv, FOCIError, Convert.ToUInt32(Value is null ? 0 : Value.Length) + 1, P), IntPtr.Zero);
            OraCall.Check(OraCall.OCIStringAssignText(FOCIEnv, FOCIError, Value, Convert.ToUInt32(Value is null ? 0 : Value.Length), P), IntPtr.Zero);
            X = Marshal.ReadIntPtr(P);
            // The possibly reallocated handle is read back from P and passed as the value,
            // together with the NOTNULL indicator.
            SetAttribute(Name, X, OraCall.OCI_IND_NOTNULL);
          }

          finally
          {
            // Only the temporary cell made above is freed; a slot address that belongs to the
            // object is left alone.
            if (Allocated)
              MemUtils.FreeOrdinal(P);
          }

          break;
        }

        default:
          throw new EConvertError("Cannot convert type to OCIString");
      }
    }

    /// <summary>
    /// Returns the wrapper for an object, ref, collection, LOB, file, timestamp or interval
    /// attribute, building and caching it on first use; scalar attributes give null.
    /// </summary>
    internal TSharedObject GetComplexAttribute([In] string Name)
    {
      IntPtr Value = default;
      short Ind = default;
      IntPtr Indicator = default;
      int P = DelphiSystem.Pos(".", Name);
      TSharedObject Result;
      // A dotted name is split at its first dot and resolved recursively: "A.B" fetches object A
      // and then asks it for "B".
      if (P > 0)
      {
        Result = GetAsObject(DelphiSystem.Copy(Name, 1, P - 1)).GetComplexAttribute(DelphiSystem.Copy(Name, P + 1, Name.Length - P));
      }
      else
      {
        // Makes sure the instance exists so that the slot and indicator reads below have storage
        // to read.
        CheckAlloc(true);
        TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
        // AttributeNo keys the cache: the wrapper for attribute n is kept at FObjects index n - 1.
        int Index = FTypeAttr.AttributeNo;
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          case 15:
          case 16:
          case 17:
          case 18:
          {
            // An index beyond the list or a null slot means the wrapper has not been built yet.
            if (ReferenceEquals(FObjects, null) || Index > FObjects.Count)
              Result = null;
            else
              Result = FObjects.get_Items(Index - 1) as TSharedObject;
            if (Result is null)
            {
              // The cache list is created only when the first complex attribute is requested.
              if (ReferenceEquals(FObjects, null))
                FObjects = new TList();
              switch (FTypeAttr.DataType)
              {
                case 15:
                  Result = new TOraObject(FTypeAttr.ObjectType as TOraType);
                  break;

                case 16:
                  Result = new TOraRef(FTypeAttr.ObjectType as TOraType);
                  // The ref slot may be empty: a zero slot address gives a null ref; otherwise the
                  // stored ref pointer is read out of it.
                  GetAttribute(Name, ref Value, ref Ind, ref Indicator);
                  if (Value == IntPtr.Zero)
                    ((TOraRef)Result).OCIRef = IntPtr.Zero;
                  else
                    ((TOraRef)Result).OCIRef = Marshal.ReadIntPtr(Value);
                  // A non-null ref is pinned at once so the referenced object is loaded into the
                  // wrapper.
                  if (!((TOraRef)Result).IsNull)
                    ((TOraRef)Result).Pin();
                  break;

                case 17:
                  Result = new TOraArray(FTypeAttr.ObjectType as TOraType);
                  break;

                case 18:
                  Result = new TOraNestTable(FTypeAttr.ObjectType as TOraType);
                  break;

                default:
                  throw new EConvertError("Cannot convert type to Object");
              }

              ((TOraObject)Result).FOwner = this;
              ((TOraObject)Result).OCISvcCtx = FSvcCtx;
              // The list is grown so that slot Index - 1 exists; the new slots stay null until
              // filled.
              if (Index > FObjects.Count)
                FObjects.Count = Index + 1;
              FObjects.set_Items(Index - 1, Result);
            }

            break;
          }

          case 102:
          case 103:
          {
            if (ReferenceEquals(FObjects, null) || Index > FObjects.Count)
              Result = null;
            else
              Result = FObjects.get_Items(Index - 1) as TSharedObject;
            if (Result is null)
            {
              if (ReferenceEquals(FObjects, null))
                FObjects = new TList();
              // A LOB wrapper gets the locator read from the attribute slot, and its content is
              // read only when the indicator is 0.
              Result = new TOraLob(FSvcCtx);
              GetAttribute(FTypeAttr.Name, ref Value, ref Ind, ref Indicator);
              ((TOraLob)Result).OCILobLocator = Marshal.ReadIntPtr(Value);
              // Ind 0 is the not-null indicator here; a null LOB is wrapped with no content read.
              if (Ind == 0)
                ((TOraLob)Result).ReadLob();
              if (Index > FObjects.Count)
                FObjects.Count = Index + 1;
              FObjects.set_Items(Index - 1, Result);
            }

            break;
          }

          case 104:
          case 105:
          {
            if (ReferenceEquals(FObjects, null) || Index > FObjects.Count)
              Result = null;
            else
              Result = FObjects.get_Items(Index - 1) as TSharedObject;
            if (Result is null)
            {
              if (ReferenceEquals(FObjects, null))
                FObjects = new TList();
              // File attributes are handled like LOBs, but the file is opened for the read and
              // closed again straight after.
              Result = new TOraFile(FSvcCtx);
              GetAttribute(FTypeAttr.Name, ref Value, ref Ind, ref Indicator);
              ((TOraFile)Result).OCILobLocator = Marshal.ReadIntPtr(Value);
              if (Ind == 0)
              {
                ((TOraFile)Result).Open();
                ((TOraFile)Result).ReadLob();
                ((TOraFile)Result).Close();
              }

              if (Index > FObjects.Count)
                FObjects.Count = Index + 1;
              FObjects.set_Items(Index - 1, Result);
            }

            break;
          }

          case 109:
          case 110:
          case 111:
          {
            if (ReferenceEquals(FObjects, null) || Index > FObjects.Count)
              Result = null;
            else
              Result = FObjects.get_Items(Index - 1) as TSharedObject;
            if (Result is null)
            {
              if (ReferenceEquals(FObjects, null))
                FObjects = new TList();
              // The data type code is passed on so the wrapper knows which timestamp variant it
              // holds; its null flag is copied from the attribute indicator.
              Result = new TOraTimeStamp(FTypeAttr.DataType);
              GetAttribute(FTypeAttr.Name, ref Value, ref Ind, ref Indicator);
              ((TOraTimeStamp)Result).OCIDateTime = Marshal.ReadIntPtr(Value);
              ((TOraTimeStamp)Result).IsNull = Ind != 0;
              if (Index > FObjects.Count)
                FObjects.Count = Index + 1;
              FObjects.set_Items(Index - 1, Result);
            }

            break;
          }

          case 112:
          case 113:
          {
            if (ReferenceEquals(FObjects, null) || Index > FObjects.Count)
              Result = null;
            else
              Result = FObjects.get_Items(Index - 1) as TSharedObject;
            if (Result is null)
            {
              if (ReferenceEquals(FObjects, null))
                FObjects = new TList();
              // Interval wrappers take the same path as timestamps: the descriptor pointer comes
              // from the slot and the null flag from the indicator.
              Result = new TOraInterval(FTypeAttr.DataType);
              GetAttribute(FTypeAttr.Name, ref Value, ref Ind, ref Indicator);
              ((TOraInterval)Result).OCIInterval = Marshal.ReadIntPtr(Value);
              ((TOraInterval)Result).IsNull = Ind != 0;
              if (Index > FObjects.Count)
                FObjects.Count = Index + 1;
              FObjects.set_Items(Index - 1, Result);
            }

            break;
          }

          // Scalar and unknown data types produce no wrapper, so the typed GetAs wrappers below
          // turn this into an EConvertError.
          default:
            Result = null;
            break;
        }
      }

      return Result;
    }

    /// <summary>
    /// Any wrapper GetComplexAttribute builds for data types 15 to 18 derives from TOraObject, so
    /// refs and collections also pass this check.
    /// </summary>
    internal TOraObject GetAsObject(string Name)
    {
      TOraObject Result;
      TSharedObject O = GetComplexAttribute(Name);
      if (O is TOraObject)
      {
        Result = (TOraObject)O;
      }
      else
        throw new EConvertError("Cannot convert type to Object");
      return Result;
    }

    /// <summary>
    /// Succeeds only when the attribute's wrapper is a TOraArray; any other kind, and scalars,
    /// raise EConvertError.
    /// </summary>
    internal TOraArray GetAsArray(string Name)
    {
      TOraArray Result;
      TSharedObject O = GetComplexAttribute(Name);
      if (O is TOraArray)
      {
        Result = (TOraArray)O;
      }
      else
        throw new EConvertError("Cannot convert type to Array");
      return Result;
    }

    /// <summary>
    /// SetAttributeValue casts the result to TOraFile, so file attributes come through this
    /// accessor as well as LOBs.
    /// </summary>
    internal TOraLob GetAsLob(string Name)
    {
      TOraLob Result;
      TSharedObject O = GetComplexAttribute(Name);
      if (O is TOraLob)
      {
        Result = (TOraLob)O;
      }
      else
        throw new EConvertError("Cannot convert type to Lob");
      return Result;
    }

    /// <summary>
    /// Timestamp and interval wrappers are built by GetComplexAttribute only for data types 109 to
    /// 113; anything else raises.
    /// </summary>
    internal TOraTimeStamp GetAsOraTimeStamp(string Name)
    {
      TOraTimeStamp Result;
      TSharedObject O = GetComplexAttribute(Name);
      if (O is TOraTimeStamp)
      {
        Result = (TOraTimeStamp)O;
      }
      else
        throw new EConvertError("Cannot convert type to TimeStamp");
      return Result;
    }

    internal TOraInterval GetAsOraInterval(string Name)
    {
      TOraInterval Result;
      TSharedObject O = GetComplexAttribute(Name);
      if (O is TOraInterval)
      {
        Result = (TOraInterval)O;
      }
      else
        throw new EConvertError("Cannot convert type to Interval");
      return Result;
    }

    /// <summary>
    /// CheckType and CheckSession guard AllocObject: one raises when there is no object type, the
    /// other when there is no service context.
    /// </summary>
    protected internal virtual void CheckType()
    {
      if (FObjectType is null)
        OraError.RaiseError(OraConsts.SNoObjectType);
    }

    protected internal void CheckSession()
    {
      if (FSvcCtx == IntPtr.Zero)
        OraError.RaiseError(OraConsts.SNoOCISvcCtx);
    }

    /// <summary>
    /// Runs when either the instance or the indicator pointer is missing; with AutoCreate set it
    /// tries AllocObject first.
    /// </summary>
    protected internal void CheckAlloc([Optional, DefaultParameterValue(true)] bool RaiseException)
    {
      if (FInstance == IntPtr.Zero || FIndicator == IntPtr.Zero)
      {
        if (FAutoCreate)
          AllocObject();
        // Only a missing instance raises, and only when RaiseException is true; with AutoCreate
        // off the call raises instead of allocating.
        if (RaiseException && FInstance == IntPtr.Zero)
          OraError.RaiseError(OraConsts.SObjectNotAllocated);
      }
    }

    /// <summary>
    /// Blocks the OCI object-cache calls once CacheObject has been called.
    /// </summary>
    protected internal void CheckNotCached()
    {
      if (FCached)
        OraError.RaiseError(OraConsts.SObjectIsCached);
    }

    /// <summary>
    /// Frees every cached child wrapper, then the list itself, leaving FObjects null so the next
    /// GetComplexAttribute starts a fresh cache.
    /// </summary>
    protected internal void FreeObjects()
    {
      if (!ReferenceEquals(FObjects, null))
      {
        // Empty slots are skipped by the null-conditional call and are still removed from the
        // list.
        while (FObjects.Count > 0)
        {
          (FObjects.get_Items(0) as TSharedObject)?.Free();
          FObjects.Delete(0);
        }
        FObjects.Free();
        FObjects = null;
      }
    }

    /// <summary>
    /// Copies an attribute into a caller buffer using a per-type layout; SetAttributeValue reads
    /// the same layouts back.
    /// </summary>
    public override void GetAttributeValue(string Name, nint Dest, ref bool IsBlank)
    {
      IsBlank = this[Name];
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      int SL;
      IntPtr P;
      string S;
      ushort idx = FTypeAttr.DataType;
      // A zero Dest writes nothing; a blank attribute writes nothing unless it is an object, ref,
      // collection, LOB or file, whose wrapper handle is handed out even while null.
      if (Dest == IntPtr.Zero || IsBlank && !(idx >= 15 && (idx < 19 || idx >= 102 && idx < 106)))
        return;
      switch (idx)
      {
        // Strings are copied as null-terminated ANSI text cut to the attribute's declared Length:
        // with Length 5 and text "abcdefg", 6 bytes are copied and byte 5 is set to 0, leaving
        // "abcde".
        case 1:
        {
          P = OraCall.OCIStringPtr(FOCIEnv, get_AttrAsOCIString(Name));
          if (P != IntPtr.Zero)
          {
            S = Marshal.PtrToStringAnsi(P);
            if (S is object)
              SL = S.Length;
            else
              SL = 0;
            // The cut needs a Dest buffer of at least Length + 1 bytes.
            if (SL > FTypeAttr.Length)
              SL = (int)FTypeAttr.Length;
            MemUtils.CopyBuffer(P, Dest, (uint)SL + 1U);
            Marshal.WriteByte(Dest, SL, 0);
          }
          else
            Marshal.WriteByte(Dest, 0);
          break;
        }

        // Data type 4 goes out as an Int32 and 11 as an Int64, each converted through the typed
        // getters.
        case 4:
        {
          Marshal.WriteInt32(Dest, get_AttrAsInteger(Name));
          break;
        }

        case 11:
        {
          Marshal.WriteInt64(Dest, get_AttrAsLargeInt(Name));
          break;
        }

        // Data type 5 goes out as the 8-byte bit pattern of a double.
        case 5:
        {
          Marshal.WriteInt64(Dest, BitConverter.DoubleToInt64Bits(get_AttrAsFloat(Name)));
          break;
        }

        // Dates go out as a double holding the milliseconds of the TimeStamp, packed as 64 bits;
        // SetAttributeValue rounds that double back to whole milliseconds.
        case 8:
        {
          Marshal.WriteInt64(Dest, BitConverter.DoubleToInt64Bits((double)SysUtils.TimeStampToMSecs(SysUtils.DateTimeToTimeStamp(get_AttrAsDateTime(Name)))));
          break;
        }

        // Complex attributes go out as the GCHandle of their cached wrapper, so the caller gets
        // the same object that FObjects keeps.
        case 15:
        case 16:
        case 17:
        case 18:
        {
          Marshal.WriteIntPtr(Dest, get_AttrAsObject(Name).GCHandle);
          break;
        }

        case 102:
        case 103:
        case 104:
        case 105:
        {
          Marshal.WriteIntPtr(Dest, ((TSharedObject)get_AttrAsLob(Name)).GCHandle);
          break;
        }

        case 109:
        case 110:
        case 111:
        {
          Marshal.WriteIntPtr(Dest, GetAsOraTimeStamp(Name).GCHandle);
          break;
        }

        case 112:
        case 113:
        {
          Marshal.WriteIntPtr(Dest, GetAsOraInterval(Name).GCHandle);
          break;
        }

        // Unrecognized data types trip an assertion instead of writing to Dest.
        default:
        {
          DelphiSystem._Assert(DelphiSystem.LoadResString(typeof(DAConsts), DAConsts.SUnknownDataType), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 1947);
          break;
        }
      }
    }

    /// <summary>
    /// Reads a caller buffer laid out as GetAttributeValue writes it and stores it in the named
    /// attribute; a zero Source means a null value.
    /// </summary>
    public override void SetAttributeValue(string Name, nint Source)
    {
      TAttribute FTypeAttr = ObjectType.AttributeByName(Name);
      // With no source buffer the attribute becomes null, except that LOBs and files are null only
      // when they hold nothing.
      if (Source == IntPtr.Zero)
      {
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          case 102:
          case 103:
          {
            // A LOB is marked null exactly when its wrapper's Size is 0.
            this[Name] = ((TBlob)get_AttrAsLob(Name)).Size == 0;
            break;
          }

          case 104:
          case 105:
          {
            TOraFile File = get_AttrAsLob(Name) as TOraFile;
            // A file is marked null only when both its directory and its file name are empty.
            this[Name] = string.IsNullOrEmpty(File.FileDir) && string.IsNullOrEmpty(File.FileName);
            break;
          }

          default:
          {
            this[Name] = true;
            break;
          }
        }
      }
      else
      {
        // Each case decodes Source with the layout GetAttributeValue uses for the same data type.
        ushort idx = FTypeAttr.DataType;
        switch (idx)
        {
          // Source is a null-terminated ANSI string whose length comes from StrLen.
          case 1:
          {
            set_AttrAsString(Name, Marshal.PtrToStringAnsi(Source, (int)MemUtils.StrLen(Source)));
            break;
          }

          case 4:
          {
            set_AttrAsInteger(Name, Marshal.ReadInt32(Source));
            break;
          }

          case 11:
          {
            set_AttrAsLargeInt(Name, Marshal.ReadInt64(Source));
            break;
          }

          case 5:
          {
            set_AttrAsFloat(Name, BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Source)));
            break;
          }

          case 8:
          {
            // The double of milliseconds is rounded to a whole number before conversion, so any
            // fraction of a millisecond is lost.
            set_AttrAsDateTime(Name, MemUtils.TimeStampToDateTime(SysUtils.MSecsToTimeStamp((long)System.Math.Round(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Source))))));
            break;
          }

          // LOB content is not copied here; WriteLobs later writes the wrappers cached in
          // FObjects.
          case 102:
          case 103:
          {
            break;
          }

          // For files, the current locator is stored again, with a null indicator if the wrapper's
          // Size is 0 and not-null otherwise.
          case 104:
          case 105:
          {
            if (((TBlob)get_AttrAsLob(Name)).Size == 0)
              SetAttribute(Name, get_AttrAsLob(Name).OCILobLocator, OraCall.OCI_IND_NULL);
            else
              SetAttribute(Name, get_AttrAsLob(Name).OCILobLocator, OraCall.OCI_IND_NOTNULL);
            break;
          }

          default:
          {
            OraError.RaiseError(DAConsts.SUnknownDataType);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Walks a path of dotted attribute names and "[n]" collection indexes from the root instance
    /// and returns the leaf's value address, indicator value and indicator-structure address.
    /// </summary>
    protected internal void GetAttribute(string Name, ref IntPtr Value, ref short Ind, ref IntPtr Indicator)
    {
      int ElemExists = default;
      CheckAlloc();
      // Names are matched in upper case, so the lookup ignores case.
      Name = MemUtils.AnsiUpperCase(Name);
      Value = FInstance;
      Indicator = FIndicator;
      int P;
      TAttribute FTypeAttr;
      int L, E;
      string A;
      int I;
      TOraType T = ObjectType;
      // Once a parent on the path is null, the walk stops reading indicators and reports null for
      // every deeper step.
      bool NotNull = !IsNull;
      do
      {
        Name = SysUtils.TrimLeft(Name);
        L = DelphiSystem.Pos(".", Name);
        P = DelphiSystem.Pos("[", Name);
        // A leading "[" marks a collection index: in "[2].TEXT" the index is 2, the dot after "]"
        // is consumed, and "TEXT" remains for the next pass.
        if (P == 1)
        {
          E = DelphiSystem.Pos("]", Name);
          if (E > 0)
            I = SysUtils.StrToInt(DelphiSystem.Copy(Name, 2, E - 2));
          else
          {
            OraError.RaiseError("Invalid attribute name");
            I = -1;
          }
          // A dot right after "]" is skipped so the next pass starts at the attribute name.
          if (E + 1 <= Name.Length && Name[E + 1 - 1] == '.')
            E++;
          Name = DelphiSystem.Copy(Name, E + 1, Name.Length);
          // For a collection type, attribute 0 describes the element type.
          FTypeAttr = T[0];
          if (FTypeAttr is null)
            OraError.RaiseError("Invalid attribute name");
          // OCICollGetElem replaces Value and Indicator with the element's own pointers; a missing
          // element counts as null.
          OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Value, I, ref ElemExists, ref Value, ref Indicator), IntPtr.Zero);
          if (ElemExists == 1)
            Ind = Marshal.ReadInt16(Indicator);
          else
            Ind = OraCall.OCI_IND_NULL;
          // A null element ends the walk with a zero Value.
          if (Ind == OraCall.OCI_IND_NULL)
          {
            Value = IntPtr.Zero;
            break;
          }
          // The current type moves to the element's type only when more of the path remains.
          if (!string.IsNullOrEmpty(Name))
            T = FTypeAttr.ObjectType as TOraType;
        }
        else
        {
          // Splits off the next name at whichever of "." or "[" comes first; a dot is consumed,
          // while a bracket is kept so the next pass sees it at position 1. "LINES[2].TEXT" gives
          // "LINES" and leaves "[2].TEXT".
          if (L > 0)
          {
            if (L < P || P == 0)
            {
              A = DelphiSystem.Copy(Name, 1, L - 1);
              Name = DelphiSystem.Copy(Name, L + 1, Name.Length);
            }
            else
            {
              A = DelphiSystem.Copy(Name, 1, P - 1);
              Name = DelphiSystem.Copy(Name, P, Name.Length);
            }
          }
          else if (P > 0)
          {
            A = DelphiSystem.Copy(Name, 1, P - 1);
            Name = DelphiSystem.Copy(Name, P, Name.Length);
          }
          else
          {
            A = Name;
            Name = "";
          }
          // Each name is looked up in the type reached so far, so nested paths follow the nested
          // types.
          FTypeAttr = T.FindAttribute(A);
          if (FTypeAttr is null)
            OraError.RaiseError("Invalid attribute name");
          // Attribute data lies inline at Offset inside the parent's image.
          Value = Value + FTypeAttr.Offset;
          // While every parent so far is not null, the attribute's own indicator is read at
          // IndicatorOffset in the current indicator structure.
          if (NotNull)
          {
            Ind = Marshal.ReadInt16(Indicator + FTypeAttr.IndicatorOffset);
            NotNull = Ind == OraCall.OCI_IND_NOTNULL;
          }
          else
            Ind = OraCall.OCI_IND_NULL;
          // For attributes of an object type the walk must decide whether the data is inline or
          // behind a pointer before going deeper.
          if (FTypeAttr.ObjectType is object)
          {
            T = FTypeAttr.ObjectType as TOraType;
            // Collections (data types 17 and 18) and non-final types are stored as pointers inside
            // the parent, so the slot is dereferenced to reach their data.
            if (T.DataType >= 17 && T.DataType < 19 || !T.FFinal)
            {
              if (Value != IntPtr.Zero)
                Value = Marshal.ReadIntPtr(Value);
            }
            // A non-final object has its own indicator structure, which OCIObjectGetInd supplies;
            // an embedded object's indicators sit at IndicatorOffset in the parent's structure.
            if (T.DataType == 15 && !T.FFinal && Value != IntPtr.Zero)
            {
              IntPtr Ptr = MemUtils.OrdinalToPtr(ref Indicator);
              try
              {
                OraCall.Check(OraCall.OCIObjectGetInd(FOCIEnv, FOCIError, Value, Ptr), IntPtr.Zero);
              }

              finally
              {
                MemUtils.PtrToOrdinal(Ptr, ref Indicator);
              }
            }
            else
              Indicator = Indicator + FTypeAttr.IndicatorOffset;
            // A zero pointer means the nested value is missing, so the walk stops here.
            if (Value == IntPtr.Zero)
              break;
          }
        }
      }
      while (L != 0 || P != 0 && !string.IsNullOrEmpty(Name));
    }

    /// <summary>
    /// Writes the value and indicator at a path in the same grammar as GetAttribute, but through
    /// OCIObjectSetAttr with arrays of names. Collections are grown as needed, and any null parents
    /// met on the way are made not-null.
    /// </summary>
    protected internal void SetAttribute(string Name, IntPtr Value, short Ind)
    {
      int ElemExists = default, CollSize = default;
      IntPtr ElemPtr = default, AttrIndStruct = default;
      short AttrInd = default;
      IntPtr IndPtr = default;
      int P, I, E;
      TAttribute FTypeAttr;
      IntPtr NamesPtr;
      // A run of dotted names is gathered into these fixed arrays before each OCIObjectSetAttr
      // call, so one run holds at most 31 names.
      string[] Names = new string[31];
      IntPtr NamesLens;
      TOraType[] Types = new TOraType[30];
      TAttribute[] TypeAttrs = new TAttribute[31];
      CheckAlloc();
      Name = MemUtils.AnsiUpperCase(Name);
      IntPtr Inst = FInstance;
      IntPtr InstPtr;
      IntPtr IndStruct = FIndicator;
      IntPtr Tdo = ObjectType.TDO;
      IntPtr TdoPtr;
      int Index;
      TObjectType T = ObjectType;
      // Name lengths are passed to OCI as an array of 4-byte integers.
      NamesLens = Marshal.AllocHGlobal(31 * 4);
      try
      {
        do
        {
          Name = SysUtils.TrimLeft(Name);
          // E is the position of the next "[", which both chooses the branch and bounds the run of
          // dotted names.
          E = DelphiSystem.Pos("[", Name);
          IntPtr ValuePtr, IndStructPtr, IndValuePtr;
          int Start;
          bool WasNull;
          if (E == 1)
          {
            P = DelphiSystem.Pos("]", Name);
            if (P > 0)
              Index = SysUtils.StrToInt(DelphiSystem.Copy(Name, 2, P - 2));
            else
            {
              OraError.RaiseError("Invalid attribute name");
              Index = -1;
            }
            if (P + 1 <= Name.Length && Name[P + 1 - 1] == '.')
              P++;
            Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
            FTypeAttr = T[0];
            if (FTypeAttr is null)
              OraError.RaiseError("Invalid attribute name");
            // Writing past the end grows the collection first: with a size of 2 and index 4,
            // placeholder elements are appended for positions 2, 3 and 4.
            OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Inst, ref CollSize), IntPtr.Zero);
            if (Index >= CollSize)
            {
              // Each placeholder is built from a null template for the element's kind; data types
              // other than 8, 4, 5, 11, 1 and 15 trip an assertion instead.
              for (P = CollSize; P <= Index; P++)
              {
                switch (FTypeAttr.DataType)
                {
                  case 8:
                  {
                    ElemPtr = OraObjects.NullOCIDate;
                    break;
                  }

                  case 4:
                  case 5:
                  case 11:
                  {
                    ElemPtr = OraObjects.NullOCINumber;
                    break;
                  }

                  // The string template is resized to one character and given a terminator, then
                  // dereferenced so its string handle is what gets appended.
                  case 1:
                  {
                    ElemPtr = OraObjects.NullOCIString;
                    OraCall.Check(OraCall.OCIStringResize(FOCIEnv, FOCIError, 1U, ElemPtr), IntPtr.Zero);
                    OraCall.Check(OraCall.OCIStringAssignText(FOCIEnv, FOCIError, "\0", 1U, ElemPtr), IntPtr.Zero);
                    ElemPtr = Marshal.ReadIntPtr(ElemPtr);
                    break;
                  }

                  // Object elements get a scratch buffer of the type's DataSize, which is freed
                  // right after the append.
                  case 15:
                  {
                    ElemPtr = Marshal.AllocHGlobal((int)(FTypeAttr.ObjectType as TOraType).DataSize);
                    break;
                  }

                  default:
                  {
                    ElemPtr = IntPtr.Zero;
                    DelphiSystem._Assert(DelphiSystem.LoadResString(typeof(DAConsts), DAConsts.SUnknownDataType), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 1520);
                    break;
                  }
                }

                // Every placeholder is appended with the shared null indicator structure.
                OraCall.Check(OraCall.OCICollAppend(FOCIEnv, FOCIError, ElemPtr, OraObjects.NullIndStruct, Inst), IntPtr.Zero);
                if (FTypeAttr.DataType == 15)
                  Marshal.FreeHGlobal(ElemPtr);
              }
            }
            // When the index is the last step, the element itself is assigned.
            if (string.IsNullOrEmpty(Name))
            {
              // With no value given, the element's own current value is fetched and reused, so
              // only its indicator changes.
              if (Value == IntPtr.Zero)
              {
                OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Inst, Index, ref ElemExists, ref Value, ref IndPtr), IntPtr.Zero);
                Value = Marshal.ReadIntPtr(Value);
              }

              // The indicator is passed to OCICollAssignElem through a 2-byte unmanaged buffer
              // that is freed afterwards.
              IndPtr = Marshal.AllocHGlobal(2);
              Marshal.WriteInt16(IndPtr, Ind);
              try
              {
                OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Value, IndPtr, Inst), IntPtr.Zero);
              }

              finally
              {
                Marshal.FreeHGlobal(IndPtr);
              }
            }
            else
            {
              // When the path goes on into the element, a not-null write first marks the enclosing
              // collection not-null; then Inst and IndStruct move to the element.
              if (Ind == OraCall.OCI_IND_NOTNULL)
                Marshal.WriteInt16(IndStruct, OraCall.OCI_IND_NOTNULL);
              OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Inst, Index, ref ElemExists, ref Inst, ref IndStruct), IntPtr.Zero);
              // The type and its TDO move to the element type so later names resolve against it.
              T = T[0].ObjectType;
              Tdo = (T as TOraType).TDO;
            }
          }
          else
          {
            // Gathers consecutive dotted names up to the next "[" and records each name's
            // attribute and the type reached after it.
            I = 0;
            do
            {
              P = DelphiSystem.Pos(".", Name);
              if (P > 0)
              {
                if (P < E || E == 0)
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, P - 1);
                  Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
                }
                else
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                  Name = DelphiSystem.Copy(Name, E, Name.Length);
                }
              }
              else if (E > 0)
              {
                Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                Name = DelphiSystem.Copy(Name, E, Name.Length);
              }
              else
                Names[I] = Name;
              // The attribute is looked up in the type reached so far; an unknown name raises.
              FTypeAttr = T.FindAttribute(Names[I]);
              TypeAttrs[I] = FTypeAttr;
              if (FTypeAttr is null)
                OraError.RaiseError("Invalid attribute name");
              // The type descends only while more path remains, so the last name's entry in Types
              // is the type that contains it.
              if (!string.IsNullOrEmpty(Name))
                T = FTypeAttr.ObjectType;
              Marshal.WriteInt32(NamesLens, I << 2, Names[I] is null ? 0 : Names[I].Length);
              // Types[i] is used below to detect non-final intermediate objects.
              Types[I] = T as TOraType;
              I++;
            }
            while (P != 0 && (P <= E || E == 0));
            // Each collected name is marshalled into an ANSI buffer and its address stored in a
            // pointer array for OCI.
            NamesPtr = Marshal.AllocHGlobal(31 * IntPtr.Size);
            try
            {
              for (P = 0; P <= I - 1; P++)
              {
                Marshal.WriteIntPtr(NamesPtr, P * IntPtr.Size, Marshal.StringToHGlobalAnsi(Names[P]));
              }

              // When an index follows the run, the collection attribute is set with indicator 0
              // and no value, then read back to get its instance pointer and TDO.
              if (E > 0)
              {
                OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, 0, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
                InstPtr = MemUtils.OrdinalToPtr(ref Inst);
                TdoPtr = MemUtils.OrdinalToPtr(ref Tdo);
                try
                {
                  OraCall.Check(OraCall.OCIObjectGetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, IntPtr.Zero, IntPtr.Zero, InstPtr, TdoPtr), IntPtr.Zero);
                }

                finally
                {
                  MemUtils.PtrToOrdinal(InstPtr, ref Inst);
                  MemUtils.PtrToOrdinal(TdoPtr, ref Tdo);
                }

                // The collection attribute's value is a pointer to the collection, so it is
                // dereferenced before the next pass indexes into it.
                Inst = Marshal.ReadIntPtr(Inst);
              }
              else
              {
                // For a not-null write through several names, each non-final intermediate object
                // is entered one at a time, because it has its own instance and indicator
                // structure.
                Start = 0;
                if (I > 1 && Ind == OraCall.OCI_IND_NOTNULL)
                {
                  for (P = 1; P <= I - 1; P++)
                  {
                    // The intermediate object's null state is captured before the set below
                    // changes it.
                    WasNull = !Types[P - 1].FFinal && Marshal.ReadInt16(IndStruct + TypeAttrs[P - 1].IndicatorOffset) == OraCall.OCI_IND_NULL;
                    // Names Start to P - 1 are set with indicator 0 and no value, which marks that
                    // part of the path present before it is fetched.
                    OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr + Start * IntPtr.Size, NamesLens + Start * 4, (uint)(P - Start), IntPtr.Zero, 0U, 0, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
                    if (!Types[P - 1].FFinal)
                    {
                      IndStructPtr = MemUtils.OrdinalToPtr(ref AttrIndStruct);
                      IndValuePtr = MemUtils.OrdinalToPtr(ref AttrInd);
                      ValuePtr = MemUtils.OrdinalToPtr(ref ElemPtr);
                      try
                      {
                        OraCall.Check(OraCall.OCIObjectGetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr + Start * IntPtr.Size, NamesLens + Start * 4, (uint)(P - Start), IntPtr.Zero, 0U, IndValuePtr, IndStructPtr, ValuePtr, IntPtr.Zero), IntPtr.Zero);
                      }

                      finally
                      {
                        MemUtils.PtrToOrdinal(ValuePtr, ref ElemPtr);
                        MemUtils.PtrToOrdinal(IndValuePtr, ref AttrInd);
                        MemUtils.PtrToOrdinal(IndStructPtr, ref AttrIndStruct);
                      }

                      // An object that was null, or is still null, gets its indicator structure
                      // filled with 255 bytes (every 2-byte indicator becomes -1), and then its
                      // head indicator is set to NOTNULL.
                      if (AttrInd == OraCall.OCI_IND_NULL | WasNull)
                      {
                        MemUtils.FillChar(AttrIndStruct, (int)Types[P - 1].IndicatorSize, 255);
                        Marshal.WriteInt16(AttrIndStruct, OraCall.OCI_IND_NOTNULL);
                      }
                      // Later names resolve inside the intermediate object, so Inst, IndStruct and
                      // Tdo switch to it, and Start moves past the names already used.
                      Inst = ElemPtr;
                      IndStruct = AttrIndStruct;
                      Tdo = Types[P - 1].TDO;
                      Start = P;
                    }
                  }
                }
                // The leaf is set with the caller's indicator and value, using only the names
                // after the last non-final object entered.
                OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr + Start * IntPtr.Size, NamesLens + Start * 4, (uint)(I - Start), IntPtr.Zero, 0U, Ind, IntPtr.Zero, Value), IntPtr.Zero);
              }
            }

            finally
            {
              Marshal.FreeHGlobal(NamesPtr);
            }
          }
        }
        while (E != 0 && !string.IsNullOrEmpty(Name));
      }

      finally
      {
        Marshal.FreeHGlobal(NamesLens);
      }

      // After a not-null write, the head indicator of the structure the walk ended in is set to
      // NOTNULL as well.
      if (Ind == OraCall.OCI_IND_NOTNULL)
        Marshal.WriteInt16(IndStruct, OraCall.OCI_IND_NOTNULL);
    }

    /// <summary>
    /// Resolves the same path grammar as GetAttribute, but each run of dotted names goes to a
    /// single OCIObjectGetAttr call instead of being walked through offsets.
    /// </summary>
    protected internal void GetAttributeStd(string Name, ref IntPtr Value, ref short Ind, ref IntPtr Indicator)
    {
      int ElemExists = default;
      int P, E, I;
      IntPtr NamesPtr;
      string[] Names = new string[31];
      CheckAlloc();
      Name = MemUtils.AnsiUpperCase(Name);
      Value = FInstance;
      Indicator = FIndicator;
      IntPtr NamesLens;
      IntPtr Tdo = ObjectType.TDO;
      do
      {
        Name = SysUtils.TrimLeft(Name);
        E = DelphiSystem.Pos("[", Name);
        if (E == 1)
        {
          P = DelphiSystem.Pos("]", Name);
          int Index;
          if (P > 0)
            Index = SysUtils.StrToInt(DelphiSystem.Copy(Name, 2, P - 2));
          else
          {
            OraError.RaiseError("Invalid attribute name");
            Index = -1;
          }
          if (P + 1 <= Name.Length && Name[P + 1 - 1] == '.')
            P++;
          Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
          // Collection indexing works as in GetAttribute: the element's pointers replace Value and
          // Indicator, and a missing element reads as null and ends the walk.
          OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Value, Index, ref ElemExists, ref Value, ref Indicator), IntPtr.Zero);
          if (ElemExists == 1)
            Ind = Marshal.ReadInt16(Indicator);
          else
            Ind = OraCall.OCI_IND_NULL;
          if (Ind == OraCall.OCI_IND_NULL)
            break;
          if (!string.IsNullOrEmpty(Name))
            Tdo = (ObjectType[0].ObjectType as TOraType).TDO;
        }
        else
        {
          // Names and their lengths are put into unmanaged arrays of 31 slots for OCI.
          NamesPtr = Marshal.AllocHGlobal(IntPtr.Size * 31);
          NamesLens = Marshal.AllocHGlobal(31 * 4);
          try
          {
            IntPtr IndPtr, IndStructPtr, ValuePtr, TdoPtr;
            I = 0;
            do
            {
              P = DelphiSystem.Pos(".", Name);
              if (P > 0)
              {
                if (P < E || E == 0)
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, P - 1);
                  Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
                }
                else
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                  Name = DelphiSystem.Copy(Name, E, Name.Length);
                }
              }
              else if (E > 0)
              {
                Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                Name = DelphiSystem.Copy(Name, E, Name.Length);
              }
              else
                Names[I] = Name;
              Marshal.WriteInt32(NamesLens, I << 2, Names[I] is null ? 0 : Names[I].Length);
              I++;
            }
            while (P != 0 && (P <= E || E == 0));
            for (P = 0; P <= I - 1; P++)
            {
              Marshal.WriteIntPtr(NamesPtr, P * IntPtr.Size, Marshal.StringToHGlobalAnsi(Names[P]));
            }

            // Ind, Indicator, Value and Tdo are boxed into unmanaged cells so OCI can write its
            // results; the finally block copies them back into the locals.
            IndPtr = MemUtils.OrdinalToPtr(ref Ind);
            IndStructPtr = MemUtils.OrdinalToPtr(ref Indicator);
            ValuePtr = MemUtils.OrdinalToPtr(ref Value);
            TdoPtr = MemUtils.OrdinalToPtr(ref Tdo);
            try
            {
              OraCall.Check(OraCall.OCIObjectGetAttr(FOCIEnv, FOCIError, Value, Indicator, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, IndPtr, IndStructPtr, ValuePtr, TdoPtr), IntPtr.Zero);
            }

            finally
            {
              MemUtils.PtrToOrdinal(IndPtr, ref Ind);
              MemUtils.PtrToOrdinal(IndStructPtr, ref Indicator);
              MemUtils.PtrToOrdinal(ValuePtr, ref Value);
              MemUtils.PtrToOrdinal(TdoPtr, ref Tdo);
            }

            TOraType OT = null;
            // The attribute is looked up in the root type to decide whether the value OCI returned
            // is a pointer that needs one more dereference.
            TAttribute FTypeAttr = ObjectType.FindAttribute(Name);
            if (FTypeAttr is object && FTypeAttr.ObjectType is object)
              OT = FTypeAttr.ObjectType as TOraType;
            // Collections, non-final types and values followed by an index are held by pointer, so
            // the slot is dereferenced.
            if (E > 0 || OT is object && (OT.DataType >= 17 && OT.DataType < 19 || !OT.FFinal))
            {
              if (Value != IntPtr.Zero)
                Value = Marshal.ReadIntPtr(Value);
            }
          }

          finally
          {
            Marshal.FreeHGlobal(NamesLens);
            Marshal.FreeHGlobal(NamesPtr);
          }
        }
      }
      while (E != 0 && !string.IsNullOrEmpty(Name));
    }

    /// <summary>
    /// Same write grammar as SetAttribute, done through OCIObjectSetAttr, with the whole run of
    /// dotted names in one call.
    /// </summary>
    protected internal void SetAttributeStd(string Name, IntPtr Value, short Ind)
    {
      int ElemExists = default, CollSize = default;
      IntPtr IndPtr = default;
      int P, E, I;
      IntPtr NamesPtr;
      string[] Names = new string[31];
      CheckAlloc();
      Name = MemUtils.AnsiUpperCase(Name);
      IntPtr NamesLens;
      IntPtr Inst = FInstance;
      IntPtr InstPtr;
      IntPtr IndStruct = FIndicator;
      IntPtr Tdo = ObjectType.TDO;
      do
      {
        Name = SysUtils.TrimLeft(Name);
        E = DelphiSystem.Pos("[", Name);
        IntPtr TdoPtr;
        if (E == 1)
        {
          P = DelphiSystem.Pos("]", Name);
          int Index;
          if (P > 0)
            Index = SysUtils.StrToInt(DelphiSystem.Copy(Name, 2, P - 2));
          else
          {
            OraError.RaiseError("Invalid attribute name");
            Index = -1;
          }
          if (P + 1 <= Name.Length && Name[P + 1 - 1] == '.')
            P++;
          Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
          OraCall.Check(OraCall.OCICollSize(FOCIEnv, FOCIError, Inst, ref CollSize), IntPtr.Zero);
          // When the collection is too short, elements with no value and the shared null indicator
          // are appended up to Index.
          if (Index >= CollSize)
          {
            for (P = CollSize; P <= Index; P++)
              OraCall.Check(OraCall.OCICollAppend(FOCIEnv, FOCIError, IntPtr.Zero, OraObjects.NullIndStruct, Inst), IntPtr.Zero);
          }
          if (string.IsNullOrEmpty(Name))
          {
            if (Value == IntPtr.Zero)
            {
              OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Inst, Index, ref ElemExists, ref Value, ref IndPtr), IntPtr.Zero);
              Value = Marshal.ReadIntPtr(Value);
            }

            // The indicator is handed to OCICollAssignElem through an unmanaged cell that is freed
            // afterwards.
            IndPtr = MemUtils.OrdinalToPtr(ref Ind);
            try
            {
              OraCall.Check(OraCall.OCICollAssignElem(FOCIEnv, FOCIError, Index, Value, IndPtr, Inst), IntPtr.Zero);
            }

            finally
            {
              MemUtils.FreeOrdinal(IndPtr);
            }
          }
          else
          {
            if (Ind == OraCall.OCI_IND_NOTNULL)
              Marshal.WriteInt16(IndStruct, OraCall.OCI_IND_NOTNULL);
            OraCall.Check(OraCall.OCICollGetElem(FOCIEnv, FOCIError, Inst, Index, ref ElemExists, ref Inst, ref IndStruct), IntPtr.Zero);
            Tdo = (ObjectType[0].ObjectType as TOraType).TDO;
          }
        }
        else
        {
          NamesPtr = Marshal.AllocHGlobal(IntPtr.Size * 31);
          NamesLens = Marshal.AllocHGlobal(31 * 4);
          try
          {
            I = 0;
            do
            {
              P = DelphiSystem.Pos(".", Name);
              if (P > 0)
              {
                if (P < E || E == 0)
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, P - 1);
                  Name = DelphiSystem.Copy(Name, P + 1, Name.Length);
                }
                else
                {
                  Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                  Name = DelphiSystem.Copy(Name, E, Name.Length);
                }
              }
              else if (E > 0)
              {
                Names[I] = DelphiSystem.Copy(Name, 1, E - 1);
                Name = DelphiSystem.Copy(Name, E, Name.Length);
              }
              else
                Names[I] = Name;
              Marshal.WriteInt32(NamesLens, I << 2, Names[I] is null ? 0 : Names[I].Length);
              I++;
            }
            while (P != 0 && (P <= E || E == 0));
            for (P = 0; P <= I - 1; P++)
            {
              Marshal.WriteIntPtr(NamesPtr, P * IntPtr.Size, Marshal.StringToHGlobalAnsi(Names[P]));
            }

            // When an index follows, the collection attribute is marked present, read back for its
            // instance and TDO, and then dereferenced.
            if (E > 0)
            {
              OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, 0, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
              TdoPtr = MemUtils.OrdinalToPtr(ref Tdo);
              InstPtr = MemUtils.OrdinalToPtr(ref Inst);
              try
              {
                OraCall.Check(OraCall.OCIObjectGetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, IntPtr.Zero, IntPtr.Zero, InstPtr, TdoPtr), IntPtr.Zero);
              }

              finally
              {
                MemUtils.PtrToOrdinal(TdoPtr, ref Tdo);
                MemUtils.PtrToOrdinal(InstPtr, ref Inst);
              }

              Inst = Marshal.ReadIntPtr(Inst);
            }
            else
            {
              OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, (uint)I, IntPtr.Zero, 0U, Ind, IntPtr.Zero, Value), IntPtr.Zero);
              // After setting the leaf, a not-null write through several names makes I - 1 more
              // calls that set the first name of the run with indicator 0 and no value.
              if (I > 1 && Ind == OraCall.OCI_IND_NOTNULL)
              {
                for (P = 1; P <= I - 1; P++)
                  OraCall.Check(OraCall.OCIObjectSetAttr(FOCIEnv, FOCIError, Inst, IndStruct, Tdo, NamesPtr, NamesLens, 1U, IntPtr.Zero, 0U, 0, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
              }
            }
          }

          finally
          {
            Marshal.FreeHGlobal(NamesLens);
            Marshal.FreeHGlobal(NamesPtr);
          }
        }
      }
      while (E != 0 && !string.IsNullOrEmpty(Name));

      if (Ind == OraCall.OCI_IND_NOTNULL)
        Marshal.WriteInt16(IndStruct, OraCall.OCI_IND_NOTNULL);
    }

    /// <summary>
    /// Reads the head indicator of the object's own indicator structure; anything other than
    /// NOTNULL counts as null, and CheckAlloc may allocate first.
    /// </summary>
    protected internal virtual bool GetIsNull()
    {
      bool Result;
      CheckAlloc();
      short Indicator = Marshal.ReadInt16(FIndicator);
      Result = Indicator != OraCall.OCI_IND_NOTNULL;
      return Result;
    }

    /// <summary>
    /// Writes only the head indicator; the attributes' own indicators are left as they are.
    /// </summary>
    protected internal virtual void SetIsNull(bool Value)
    {
      CheckAlloc();
      if (Value)
        Marshal.WriteInt16(FIndicator, OraCall.OCI_IND_NULL);
      else
        Marshal.WriteInt16(FIndicator, OraCall.OCI_IND_NOTNULL);
    }

    /// <summary>
    /// Virtual so subclasses can expose a different indicator cell.
    /// </summary>
    protected internal virtual IntPtr GetIndicatorPtr()
    {
      IntPtr Result;
      Result = FIndicatorPtr;
      return Result;
    }

    /// <summary>
    /// Gives a child created by GetComplexAttribute its storage inside this object, using the
    /// child's position in FObjects as the index into this type's attributes.
    /// </summary>
    protected internal virtual void ChildAlloc(TOraObject Child)
    {
      IntPtr Value = default;
      short Ind = default;
      IntPtr Indicator = default;
      int loopTo = FObjects.Count - 1;
      for (var i = 0; i <= loopTo; i++)
      {
        if (Equals(Child, FObjects.get_Items(i)))
        {
          // The child's instance and indicator come from resolving that attribute's name, and the
          // Instance setter frees whatever the child held before.
          GetAttribute(ObjectType[i].Name, ref Value, ref Ind, ref Indicator);
          Child.Instance = Value;
          Child.Indicator = Indicator;
        }
      }
    }

    /// <summary>
    /// Each call allocates a new ref through OCIObjectNew and fills it with OCIObjectGetObjectRef;
    /// Pin calls it every time it runs.
    /// </summary>
    protected internal virtual IntPtr GetOCIRef()
    {
      IntPtr Result = IntPtr.Zero;
      CheckAlloc();
      // OCI fills a ref that must already exist, so a session-duration ref is allocated first.
      OraCall.Check(OraCall.OCIObjectNew(FOCIEnv, FOCIError, FSvcCtx, OraCall.OCI_TYPECODE_REF, IntPtr.Zero, IntPtr.Zero, OraCall.OCI_DURATION_SESSION, 1, ref Result), IntPtr.Zero);
      OraCall.Check(OraCall.OCIObjectGetObjectRef(FOCIEnv, FOCIError, FInstance, Result), IntPtr.Zero);
      return Result;
    }

    /// <summary>
    /// Property view of the instance cell; FreeObject writes zero through it to detach storage.
    /// </summary>
    protected internal IntPtr FInstance
    {
      get
      {
        IntPtr Result;
        Result = GetFInstance();
        return Result;
      }

      set
      {
        SetFInstance(value);
      }
    }

    protected internal IntPtr FIndicator
    {
      get
      {
        IntPtr Result;
        Result = GetFIndicator();
        return Result;
      }

      set
      {
        SetFIndicator(value);
      }
    }

    /// <summary>
    /// Both cells are allocated and zeroed before SetObjectType runs, because SetObjectType calls
    /// FreeObject, which reads and writes them.
    /// </summary>
    public TOraObject([Optional, DefaultParameterValue(null)] TOraType ObjectType)
    {
      FOCIError = OraCall.hOCIError;
      FInstancePtr = Marshal.AllocHGlobal(IntPtr.Size);
      Marshal.WriteIntPtr(FInstancePtr, IntPtr.Zero);
      FIndicatorPtr = Marshal.AllocHGlobal(IntPtr.Size);
      Marshal.WriteIntPtr(FIndicatorPtr, IntPtr.Zero);

      // AutoCreate is set only after the type is stored, so the constructor itself never allocates
      // an instance.
      SetObjectType(ObjectType);
      FAutoCreate = true;
    }

    /// <summary>
    /// Releases the type reference, frees the native instance and all children, and only then frees
    /// the two cells, which FreeObject still uses.
    /// </summary>
    public override void Destroy()
    {
      if (!ReferenceEquals(FObjectType, null))
        ((TSharedObject)FObjectType).Release();
      FreeObject(true);
      FreeObjects();
      Marshal.FreeHGlobal(FInstancePtr);
      Marshal.FreeHGlobal(FIndicatorPtr);

      base.Destroy();
    }

    /// <summary>
    /// A root object gets a new session-duration instance from OCIObjectNew when it has none; a
    /// child asks its owner to supply storage through ChildAlloc.
    /// </summary>
    public virtual void AllocObject()
    {
      CheckType();
      CheckSession();
      bool NewInstance;
      ushort TypeCode;
      IntPtr Instance = default;
      if (ReferenceEquals(FOwner, null))
      {
        if (FInstance == IntPtr.Zero)
        {
          // Object types (data type 15) are created with their own type code; any other type is
          // created as a named collection.
          if (FObjectType.DataType == 15)
            TypeCode = (ushort)FObjectType.FTypeCode;
          else
            TypeCode = OraCall.OCI_TYPECODE_NAMEDCOLLECTION;
          OraCall.Check(OraCall.OCIObjectNew(FOCIEnv, FOCIError, FSvcCtx, TypeCode, FObjectType.hType, IntPtr.Zero, OraCall.OCI_DURATION_SESSION, 1, ref Instance), IntPtr.Zero);
          FInstance = Instance;
          FNativeInstance = true;
          NewInstance = true;
        }
        else
          NewInstance = false;
        // The indicator structure is fetched into FIndicatorPtr whenever it is missing, for new
        // and supplied instances alike.
        if (FIndicator == IntPtr.Zero && FInstance != IntPtr.Zero)
        {
          OraCall.Check(OraCall.OCIObjectGetInd(FOCIEnv, FOCIError, FInstance, FIndicatorPtr), IntPtr.Zero);
        }
        // A newly created object starts with its head indicator set to null.
        if (FObjectType.DataType == 15 & NewInstance)
          Marshal.WriteInt16(FIndicator, OraCall.OCI_IND_NULL);
      }
      else
        FOwner.ChildAlloc(this);
    }

    /// <summary>
    /// Sets the service context first so that FOCIEnv is available before allocation.
    /// </summary>
    public void AllocObject(IntPtr SvcCtx)
    {
      OCISvcCtx = SvcCtx;
      AllocObject();
    }

    /// <summary>
    /// An empty type name keeps the current type; a non-empty name loads a new TOraType and then
    /// allocates.
    /// </summary>
    public virtual void AllocObject(string TypeName)
    {
      CheckSession();
      if (!string.IsNullOrEmpty(TypeName))
      {
        // The reference held from construction is released right after the type is stored; Destroy
        // releases the stored type again.
        SetObjectType(new TOraType(FSvcCtx, TypeName));
        ((TSharedObject)ObjectType).Release();
      }
      AllocObject();
    }

    public virtual void AllocObject(IntPtr SvcCtx, string TypeName)
    {
      OCISvcCtx = SvcCtx;
      AllocObject(TypeName);
    }

    /// <summary>
    /// Detaches the instance; it is passed to OCIObjectFree only when this object created it, is
    /// not cached, and its type is still valid.
    /// </summary>
    public virtual void FreeObject([Optional, DefaultParameterValue(true)] bool FreeChild)
    {
      if (FNativeInstance && FInstance != IntPtr.Zero)
      {
        if (!FCached && FObjectType.Valid)
        {
          OraCall.OCIObjectFree(FOCIEnv, FOCIError, FInstance, OraCall.OCI_OBJECTFREE_FORCE);
        }

        FInstance = IntPtr.Zero;
        FIndicator = IntPtr.Zero;
        FNativeInstance = false;
        // Children are freed only after a native free when FreeChild is true; ResetInstance passes
        // false to keep its cached wrappers so it can point them at new storage.
        if (FreeChild)
          FreeObjects();
      }

      else
      {
        // Storage from outside or from a parent is only forgotten, not freed, and the child cache
        // is kept.
        FInstance = IntPtr.Zero;
        FIndicator = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Clearing the type goes through SetObjectType, which frees the instance and the children.
    /// </summary>
    public override void Disconnect()
    {
      ObjectType = null;
    }

    public void CreateObject(IntPtr SvcCtx, string TypeName)
    {
      AllocObject(SvcCtx, TypeName);
    }

    /// <summary>
    /// Marks the object so the OCI object-cache calls raise and FreeObject stops passing it to
    /// OCIObjectFree.
    /// </summary>
    public void CacheObject()
    {
      FCached = true;
    }

    /// <summary>
    /// Pins through a new ref; OCIObjectPin writes the pinned instance straight into FInstancePtr,
    /// replacing the current pointer.
    /// </summary>
    public virtual void Pin()
    {
      CheckAlloc();
      CheckNotCached();
      // The indicator structure is fetched only when none is attached yet.
      OraCall.Check(OraCall.OCIObjectPin(FOCIEnv, FOCIError, GetOCIRef(), IntPtr.Zero, OraCall.OCI_PIN_ANY, OraCall.OCI_DURATION_SESSION, OraCall.OCI_LOCK_NONE, FInstancePtr), IntPtr.Zero);
      if (FIndicator == IntPtr.Zero)
      {
        OraCall.Check(OraCall.OCIObjectGetInd(FOCIEnv, FOCIError, FInstance, FIndicatorPtr), IntPtr.Zero);
      }
    }

    /// <summary>
    /// Unpin, Lock, Flush, Refresh and the three mark calls below all need an allocated, non-cached
    /// instance and report OCI failures through OraCall.Check.
    /// </summary>
    public virtual void Unpin()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectUnpin(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void Lock()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectLock(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void Flush()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectFlush(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void Refresh()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectRefresh(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void MarkDelete()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectMarkDelete(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void MarkUpdate()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectMarkUpdate(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    public void Unmark()
    {
      CheckAlloc();
      CheckNotCached();
      OraCall.Check(OraCall.OCIObjectUnmark(FOCIEnv, FOCIError, FInstance), IntPtr.Zero);
    }

    /// <summary>
    /// Writes cached LOB content back into the object; it does nothing before OCI version 8100 or
    /// when no children were ever requested.
    /// </summary>
    public void WriteLobs()
    {
      if (OraCall.OCIVersion >= 8100 && !ReferenceEquals(FObjects, null))
      {
        int loopTo = FObjects.Count - 1;
        for (int i = 0; i <= loopTo; i++)
        {
          object listItem = FObjects.get_Items(i);
          if (listItem is object)
          {
            // Collection types describe every element with attribute 0; other types use the
            // FObjects position as the attribute index.
            TAttribute localGetCurrAttr() { if (FObjectType.DataType >= 17 && FObjectType.DataType < 19) { return FObjectType[0]; } else { return FObjectType[i]; } }

            TAttribute FTypeAttr = localGetCurrAttr();
            switch (FTypeAttr.DataType)
            {
              case 15:
              {
                (listItem as TOraObject).WriteLobs();
                break;
              }

              case 102:
              case 103:
              {
                // Data type 102 becomes a temporary BLOB and 103 a temporary CLOB, before the
                // content is written.
                if (FTypeAttr.DataType == 102)
                  (listItem as TOraLob).CreateTemporary(TLobType.ltBlob);
                else
                  (listItem as TOraLob).CreateTemporary(TLobType.ltClob);
                (listItem as TOraLob).WriteLob();
                // The temporary LOB's locator is stored in the attribute with a NOTNULL indicator.
                SetAttribute(FTypeAttr.Name, (listItem as TOraLob).OCILobLocator, OraCall.OCI_IND_NOTNULL);
                break;
              }

              default:
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Points this object and its cached children at new storage; nothing happens when the instance
    /// pointer is unchanged.
    /// </summary>
    public void ResetInstance(IntPtr NewInstance, IntPtr NewIndicator)
    {
      IntPtr Value = default, Indicator = default;
      short Ind = default;
      if (NewInstance != Instance)
      {
        // FreeObject(false) detaches the old instance but keeps the child cache so the wrappers
        // can be redirected.
        FreeObject(false);
        FInstance = NewInstance;
        FIndicator = NewIndicator;
        if (!ReferenceEquals(FObjects, null))
        {
          int loopTo = FObjects.Count - 1;
          for (int i = 0; i <= loopTo; i++)
          {
            object listItem = FObjects.get_Items(i);
            if (listItem is object)
            {
              TAttribute localGetCurrAttr() { if (FObjectType.DataType >= 17 && FObjectType.DataType < 19) { return FObjectType[0]; } else { return FObjectType[i]; } }

              TAttribute FTypeAttr = localGetCurrAttr();
              // Each cached child's attribute is resolved again against the new instance to find
              // its new location.
              GetAttribute(FTypeAttr.Name, ref Value, ref Ind, ref Indicator);
              switch (FTypeAttr.DataType)
              {
                // Nested objects are reset recursively with their new value and indicator
                // pointers.
                case 15:
                {
                  (listItem as TOraObject).ResetInstance(Value, Indicator);
                  break;
                }

                // LOB wrappers receive the resolved value pointer; other cached wrappers keep what
                // they had.
                case 102:
                case 103:
                {
                  (listItem as TOraLob).OCILobLocator = Value;
                  break;
                }

                default:
                  break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// OCI reports existence as an integer, and only the value 1 counts as true.
    /// </summary>
    public bool Exists()
    {
      bool Result;
      CheckAlloc();
      CheckNotCached();
      int Exist = default;
      OraCall.Check(OraCall.OCIObjectExists(FOCIEnv, FOCIError, FInstance, ref Exist), IntPtr.Zero);
      Result = Exist == 1;
      return Result;
    }

    public bool IsLocked()
    {
      bool Result;
      CheckAlloc();
      CheckNotCached();
      int Locked = default;
      OraCall.Check(OraCall.OCIObjectIsLocked(FOCIEnv, FOCIError, FInstance, ref Locked), IntPtr.Zero);
      Result = Locked == 1;
      return Result;
    }

    /// <summary>
    /// Unlike Exists and IsLocked, this check also runs on cached objects.
    /// </summary>
    public bool IsDirty()
    {
      bool Result;
      CheckAlloc();
      int Dirty = default;
      OraCall.Check(OraCall.OCIObjectIsDirty(FOCIEnv, FOCIError, FInstance, ref Dirty), IntPtr.Zero);
      Result = Dirty == 1;
      return Result;
    }

    /// <summary>
    /// Deep-copies the source object's data into this instance, using this object's type.
    /// </summary>
    public virtual void Assign(TOraObject Source)
    {
      CheckSession();
      CheckAlloc();
      // A source without an instance leaves this object unchanged, though it has already been
      // allocated by CheckAlloc.
      if (Source.Instance != IntPtr.Zero)
      {
        OraCall.Check(OraCall.OCIObjectCopy(FOCIEnv, FOCIError, FSvcCtx, Source.Instance, Source.Indicator, Instance, Indicator, FObjectType.hType, OraCall.OCI_DURATION_SESSION, 0), IntPtr.Zero);
        // From OCI version 9000 on, OraObjectAssign is also called on the copied instance.
        if (OraCall.OCIVersion >= 9000)
          OraObjects.OraObjectAssign(FOCIEnv, Source.Instance, Instance, ObjectType);
      }
    }

    /// <summary>
    /// Null state of one attribute by path, named AttrIsNull for other languages; the typed getters
    /// check it before reading a value.
    /// </summary>
    [IndexerName("AttrIsNull")]
    [Browsable(false)]
    public bool this[string Name]
    {
      get
      {
        bool Result;
        Result = GetAttrIsNull(Name);
        return Result;
      }

      set
      {
        SetAttrIsNull(Name, value);
      }
    }

    [SpecialName]
    public OCIDate get_AttrAsOCIDate(string Name)
    {
      OCIDate Result;
      Result = GetAsOCIDate(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsOCIDate(string Name, OCIDate Value)
    {
      SetAsOCIDate(Name, Value);
    }

    [SpecialName]
    public OCINumber get_AttrAsOCINumber(string Name)
    {
      OCINumber Result = default;
      Result.__Initialize__();
      Result = GetAsOCINumber(Name);
      Result.id();
      return Result;
    }

    [SpecialName]
    public void set_AttrAsOCINumber(string Name, OCINumber Value)
    {
      Value.id();
      SetAsOCINumber(Name, Value);
    }

    [SpecialName]
    public IntPtr get_AttrAsOCIString(string Name)
    {
      IntPtr Result;
      Result = GetAsOCIString(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsOCIString(string Name, IntPtr Value)
    {
      SetAsOCIString(Name, Value);
    }

    [SpecialName]
    public TDateTime get_AttrAsDateTime(string Name)
    {
      TDateTime Result;
      Result = GetAsDateTime(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsDateTime(string Name, TDateTime Value)
    {
      SetAsDateTime(Name, Value);
    }

    [SpecialName]
    public double get_AttrAsFloat(string Name)
    {
      double Result;
      Result = GetAsFloat(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsFloat(string Name, double Value)
    {
      SetAsFloat(Name, Value);
    }

    [SpecialName]
    public int get_AttrAsInteger(string Name)
    {
      int Result;
      Result = GetAsInteger(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsInteger(string Name, int Value)
    {
      SetAsInteger(Name, Value);
    }

    [SpecialName]
    public long get_AttrAsLargeInt(string Name)
    {
      long Result;
      Result = GetAsLargeInt(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsLargeInt(string Name, long Value)
    {
      SetAsLargeInt(Name, Value);
    }

    [SpecialName]
    public string get_AttrAsString(string Name)
    {
      string Result;
      Result = GetAsString(Name);
      return Result;
    }

    [SpecialName]
    public void set_AttrAsString(string Name, string Value)
    {
      SetAsString(Name, Value);
    }

    [SpecialName]
    public TOraObject get_AttrAsObject(string Name)
    {
      TOraObject Result;
      Result = GetAsObject(Name);
      return Result;
    }

    [SpecialName]
    public TOraArray get_AttrAsArray(string Name)
    {
      TOraArray Result;
      Result = GetAsArray(Name);
      return Result;
    }

    [SpecialName]
    public TOraLob get_AttrAsLob(string Name)
    {
      TOraLob Result;
      Result = GetAsLob(Name);
      return Result;
    }

    [SpecialName]
    public TOraTimeStamp get_AttrAsTimeStamp(string Name)
    {
      TOraTimeStamp Result;
      Result = GetAsOraTimeStamp(Name);
      return Result;
    }

    [SpecialName]
    public TOraInterval get_AttrAsInterval(string Name)
    {
      TOraInterval Result;
      Result = GetAsOraInterval(Name);
      return Result;
    }

    /// <summary>
    /// Setting the type frees the current instance and children through SetObjectType.
    /// </summary>
    [Browsable(false)]
    public TOraType ObjectType
    {
      get
      {
        TOraType Result;
        Result = FObjectType;
        return Result;
      }

      set
      {
        SetObjectType(value);
      }
    }

    /// <summary>
    /// Setting the context also refreshes the environment handle through SetOCISvcCtx.
    /// </summary>
    [Browsable(false)]
    public IntPtr OCISvcCtx
    {
      get
      {
        IntPtr Result;
        Result = FSvcCtx;
        return Result;
      }

      set
      {
        SetOCISvcCtx(value);
      }
    }

    /// <summary>
    /// Replaces the error handle used by every later OCI call on this object.
    /// </summary>
    [Browsable(false)]
    public IntPtr OCIError
    {
      get
      {
        IntPtr Result;
        Result = FOCIError;
        return Result;
      }

      set
      {
        FOCIError = value;
      }
    }

    /// <summary>
    /// The setter goes through SetInstance and so releases the previous storage, while the
    /// Indicator setter only writes the cell.
    /// </summary>
    [Browsable(false)]
    public IntPtr Instance
    {
      get
      {
        IntPtr Result;
        Result = GetFInstance();
        return Result;
      }

      set
      {
        SetInstance(value);
      }
    }

    /// <summary>
    /// Writing here changes only the indicator cell; the structure it pointed to before is not
    /// freed.
    /// </summary>
    [Browsable(false)]
    public IntPtr Indicator
    {
      get
      {
        IntPtr Result;
        Result = GetFIndicator();
        return Result;
      }

      set
      {
        SetFIndicator(value);
      }
    }

    /// <summary>
    /// Address of the instance cell, for callers that let OCI write a pointer into it, as Pin does.
    /// </summary>
    [Browsable(false)]
    public IntPtr InstancePtr
    {
      get
      {
        IntPtr Result;
        Result = FInstancePtr;
        return Result;
      }
    }

    /// <summary>
    /// Goes through the virtual GetIndicatorPtr so subclasses can change what is returned.
    /// </summary>
    [Browsable(false)]
    public IntPtr IndicatorPtr
    {
      get
      {
        IntPtr Result;
        Result = GetIndicatorPtr();
        return Result;
      }
    }

    /// <summary>
    /// Reads or writes the head indicator; either direction may allocate the instance through
    /// CheckAlloc.
    /// </summary>
    [Browsable(false)]
    public bool IsNull
    {
      get
      {
        bool Result;
        Result = GetIsNull();
        return Result;
      }

      set
      {
        SetIsNull(value);
      }
    }

    /// <summary>
    /// With AutoCreate off, touching an unallocated object raises an error instead of creating the
    /// instance.
    /// </summary>
    [Browsable(false)]
    public bool AutoCreate
    {
      get
      {
        bool Result;
        Result = FAutoCreate;
        return Result;
      }

      set
      {
        FAutoCreate = value;
      }
    }

    /// <summary>
    /// Setting this to true makes FreeObject release the current instance through OCIObjectFree as
    /// if this object had created it.
    /// </summary>
    [Browsable(false)]
    public bool NativeInstance
    {
      get
      {
        bool Result;
        Result = FNativeInstance;
        return Result;
      }

      set
      {
        FNativeInstance = value;
      }
    }

  }

}
