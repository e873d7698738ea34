/*
 * Holds one number as a 22-byte unmanaged buffer plus a two-byte null indicator, and converts it
 * through OCI number calls to and from strings, 32- and 64-bit integers, doubles, BCD values and
 * the OCINumber struct. The constructor allocates the buffer, and Destroy frees it only while
 * FNativeHandle is set. OCINumberPtr can attach an external buffer instead, which this object then
 * never frees. Each setter writes through OCINumberPtr and then clears the indicator. When the
 * indicator is -1, the getters return 0, an empty string or NullBcd. Text conversion builds NLS
 * parameters from the current decimal and thousand separators, and parsing also uses a format mask
 * that NormalizeStr derives from the input.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
public partial class TOraNumber : TSharedObject
{
    /// <summary>
    /// Address of the 22-byte buffer that every OCI number call here reads or writes; it is either
    /// owned by this object or attached from outside.
    /// </summary>
    internal IntPtr phOCINumber;
    /// <summary>
    /// [member] NULL値であるかどうかを判別します。
    /// </summary>
    internal IntPtr FIndicator;
    /// <summary>
    /// [member] OCINumberPtr を破棄するかどうかを有効化/無効化します。
    /// </summary>
    internal bool FNativeHandle;

    internal IntPtr GetOCINumberPtr()
    {
        IntPtr Result = this.phOCINumber;
        return Result;
    }

    internal void SetOCINumberPtr(IntPtr Value)
    {
        // Attaching the buffer that is already attached does nothing. Otherwise an owned buffer is
        // freed, the new one is treated as external, and the value is marked non-null.
        if (Value != this.phOCINumber)
        {
            if (this.FNativeHandle)
            {
                Marshal.FreeHGlobal(this.phOCINumber);
            }
            this.FNativeHandle = false;
            this.phOCINumber = Value;
            this.IsNull = false;
        }
    }

    internal OCINumber GetOCINumber()
    {
        OCINumber Result = new OCINumber();
        Result.__Initialize__();
        // Copies exactly 22 bytes into the struct's managed array, so later writes to the
        // unmanaged buffer do not reach the returned value.
        Marshal.Copy(this.phOCINumber, Result.OCINumberPart, 0, 22);
        return Result;
    }

    internal void SetOCINumber(OCINumber Value)
    {
        Value.id();
        // Writes 22 bytes into whichever buffer is attached, including an external one, and then
        // marks the value non-null.
        Marshal.Copy(Value.OCINumberPart, 0, this.phOCINumber, 22);
        this.IsNull = false;
    }

    /// <summary>
    /// [member] OCI型をString型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がString型に変換された値が返されます。
    /// </returns>
    internal string GetAsString()
    {
        string Result = "";
        string Buffer = null;
        if (!this.IsNull)
        {
            // For client versions below 8100 the value goes through a double, so precision beyond
            // a double's is lost.
            if (OraCall.OCIVersion < 8100u)
            {
                Result = Borland.Vcl.Units.SysUtils.FloatToStr(this.GetAsFloat());
            }
            else
            {
                // Size starts as the 64-character capacity, and OCI overwrites it with the length
                // it wrote. With '.' and ',' as separators the NLS string reads
                // NLS_NUMERIC_CHARACTERS='.,', so OCI formats with the same characters the
                // application uses.
                uint Size = 64;
                string Format = Borland.Vcl.Units.SysUtils.Format("NLS_NUMERIC_CHARACTERS='%s%s'",
                    new object[] { Borland.Vcl.Units.SysUtils.DecimalSeparator, Borland.Vcl.Units.SysUtils.ThousandSeparator });
                IntPtr Buf = MemUtils.AllocString(ref Buffer, (int)Size);
                try
                {
                    OraCall.Check(OraCall.OCINumberToText(OraCall.hOCIError, this.OCINumberPtr,
                        "TM9", 3, Format, (uint)Format.Length, ref Size, Buf), IntPtr.Zero);
                    Buffer = Marshal.PtrToStringAnsi(Buf, (int)Size);
                }
                finally
                {
                    MemUtils.FreeString(Buf);
                }
                // Text that starts with the decimal separator gets a 0 in front. With '.' as the
                // separator, ".5" (Size 2) becomes "0.5", and "-.5" (Size 3) becomes "-0" plus
                // CopyStr("-.5", 2, 2) = ".5", giving "-0.5". Empty output leaves Result as "".
                if (Buffer.Length > 0)
                {
                    if (Buffer[0] == Borland.Vcl.Units.SysUtils.DecimalSeparator[0])
                    {
                        Result = "0" + CopyStr(Buffer, 1, (int)Size);
                    }
                    else if (Buffer[0] == '-' && Buffer[1] == Borland.Vcl.Units.SysUtils.DecimalSeparator[0])
                    {
                        Result = "-0" + CopyStr(Buffer, 2, (int)Size - 1);
                    }
                    else
                    {
                        Result = CopyStr(Buffer, 1, (int)Size);
                    }
                }
            }
        }
        return Result;
    }

    internal void SetAsString([In] string Value)
    {
        // Null or empty text marks the value null and leaves the buffer unchanged.
        if (string.IsNullOrEmpty(Value))
        {
            Marshal.WriteInt16(this.FIndicator, -1);
        }
        else
        {
            // Zeroes the buffer's first byte before parsing. OCINumberFromText then receives the
            // raw text, the mask that NormalizeStr built from that same text position by position,
            // and the NLS separator string.
            MemUtils.FillChar(this.OCINumberPtr, 1, 0);
            string Buffer = NormalizeStr(Value);
            string Format = Borland.Vcl.Units.SysUtils.Format("NLS_NUMERIC_CHARACTERS='%s%s'",
                new object[] { Borland.Vcl.Units.SysUtils.DecimalSeparator, Borland.Vcl.Units.SysUtils.ThousandSeparator });
            OraCall.Check(OraCall.OCINumberFromText(OraCall.hOCIError, Value, (uint)Value.Length, Buffer,
                (uint)Buffer.Length, Format, (uint)Format.Length, this.OCINumberPtr), IntPtr.Zero);
            this.IsNull = false;
        }
    }

    /// <summary>
    /// [member] OCI型をInteger型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がInteger型に変換された値が返されます。
    /// </returns>
    internal int GetAsInteger()
    {
        // Goes through the 64-bit conversion and casts the result to int; a null value yields 0.
        int Result = (int)this.GetAsLargeInt();
        return Result;
    }

    internal void SetAsInteger([In] int Value)
    {
        this.SetAsLargeInt(Value);
    }

    /// <summary>
    /// [member] OCI型をInt64型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がInt64型に変換された値が返されます。
    /// </returns>
    internal long GetAsLargeInt()
    {
        long Result = 0;
        if (this.IsNull)
        {
            Result = 0;
        }
        else
        {
            OraCall.Check(OraCall.OCINumberToInt(OraCall.hOCIError, this.OCINumberPtr, 8, 2, ref Result), IntPtr.Zero);
        }
        return Result;
    }

    internal void SetAsLargeInt([In] long Value)
    {
        // OCI reads the value through a reference, so a local copy is passed and the argument
        // itself is never touched.
        long v = Value;
        OraCall.Check(OraCall.OCINumberFromInt(OraCall.hOCIError, ref v, 8, 2, this.OCINumberPtr), IntPtr.Zero);
        this.IsNull = false;
    }

    /// <summary>
    /// [member] OCI型をDouble型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がDouble型に変換された値が返されます。
    /// </returns>
    internal double GetAsFloat()
    {
        double Result = 0;
        if (this.IsNull)
        {
            Result = 0;
        }
        else
        {
            OraCall.Check(OraCall.OCINumberToReal(OraCall.hOCIError, this.OCINumberPtr, 8, ref Result), IntPtr.Zero);
        }
        return Result;
    }

    internal void SetAsFloat([In] double Value)
    {
        double v = Value;
        OraCall.Check(OraCall.OCINumberFromReal(OraCall.hOCIError, ref v, 8, this.OCINumberPtr), IntPtr.Zero);
        this.IsNull = false;
    }

    /// <summary>
    /// [member] NULL値を取得します。
    /// </summary>
    /// <returns>
    /// NULL値
    /// </returns>
    internal bool GetIsNull()
    {
        bool Result = Marshal.ReadInt16(this.FIndicator) == -1;
        return Result;
    }

    /// <summary>
    /// [member] NULL値を指定します。
    /// </summary>
    /// <param name="Value">
    /// NULL値
    /// </param>
    internal void SetIsNull(bool Value)
    {
        if (Value)
        {
            Marshal.WriteInt16(this.FIndicator, -1);
        }
        else
        {
            Marshal.WriteInt16(this.FIndicator, 0);
        }
    }

    /// <summary>
    /// [member] OCI型をTBcd型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がTBcd型に変換された値が返されます。
    /// </returns>
    internal Borland.Vcl.TBcd GetAsBCD()
    {
        Borland.Vcl.TBcd Result = new Borland.Vcl.TBcd();
        Result.__Initialize__();
        byte[] Buffer = null;
        // A null value returns NullBcd instead of being converted.
        if (this.IsNull)
        {
            Result = Borland.Vcl.Units.FMTBcd.NullBcd;
            Result.__nc8d204cec111633a37a5c28c();
        }
        else
        {
            // Buffer is still null at this point, so this produces a new zeroed 34-byte array for
            // OCINumberToBCD to fill before TBcd.FromBytes reads it.
            byte[] __p = Buffer;
            byte[] Data_;
            #region setlength
            if(__p == null){
                Data_ = new byte[34];
            }else{
                Array Data__;
              int p_;
              if((p_ = __p.Length) > 34){
                  p_ = 34;
              }
              Data__ = new byte[34];
              if(p_ > 0) Array.Copy(__p,Data__,p_);
              Data_ = (byte[])Data__;
            }
            #endregion
            Buffer = (byte[])Data_;
            OraCall.OCINumberToBCD(this.OCINumberPtr, ref Buffer);
            Result = Borland.Vcl.TBcd.FromBytes(Buffer);
            Result.__nc8d204cec111633a37a5c28c();
        }
        return Result;
    }

    internal void SetAsBCD([In] Borland.Vcl.TBcd Value)
    {
        // A BCD value goes through its text form, so it is parsed with NormalizeStr and the
        // current separators like any AsString assignment.
        this.AsString = Borland.Vcl.Units.FMTBcd.BcdToStr(Value);
        this.IsNull = false;
    }

    public TOraNumber()
        : base()
    {
        // The buffer starts zeroed and owned, and the value starts as null.
        this.phOCINumber = Marshal.AllocHGlobal(22);
        MemUtils.FillChar(this.phOCINumber, 22, 0);
        this.FIndicator = Marshal.AllocHGlobal(2);
        this.IsNull = true;
        this.FNativeHandle = true;
    }

    override public void Destroy()
    {
        if (!this.Disposed_)
        {
            // A buffer attached from outside through OCINumberPtr is not freed here.
            Marshal.FreeHGlobal(this.FIndicator);
            if (this.FNativeHandle)
            {
                Marshal.FreeHGlobal(this.phOCINumber);
            }
            base.Destroy();
            this.Disposed_ = true;
        }
    }

    public void AssignTo(TOraNumber Dest)
    {
        // Dest's indicator is copied first. OCINumberAssign then copies the digits only for a
        // non-null source; otherwise Dest's buffer keeps its old bytes under a null indicator.
        Dest.IsNull = this.IsNull;
        if (!this.IsNull)
        {
            OraCall.Check(OraCall.OCINumberAssign(OraCall.hOCIError, this.OCINumberPtr, Dest.OCINumberPtr), IntPtr.Zero);
        }
    }

    public int Compare(TOraNumber Dest)
    {
        int Result = new int();
        // OCINumberCmp compares the two buffers as they stand, whatever their indicators hold.
        OraCall.Check(OraCall.OCINumberCmp(OraCall.hOCIError, this.OCINumberPtr, Dest.OCINumberPtr, ref Result), IntPtr.Zero);
        return Result;
    }

    [System.ComponentModel.Browsable(false)]
    public OCINumber OCINumber
    {
        get
        {
            OCINumber Result = new OCINumber();
            Result.__Initialize__();
            Result = this.GetOCINumber();
            Result.id();
            return Result;
        }
        set
        {
          value.id();
          this.SetOCINumber(value);
        }
    }

    [System.ComponentModel.Browsable(false)]
    public IntPtr OCINumberPtr
    {
        get
        {
            IntPtr Result = this.GetOCINumberPtr();
            return Result;
        }
        set
        {
            this.SetOCINumberPtr(value);
        }
    }

    [System.ComponentModel.Browsable(false)]
    public string AsString
    {
        get
        {
            string Result = this.GetAsString();
            return Result;
        }
        set
        {
            this.SetAsString(value);
        }
    }

    /// <summary>
    /// [member] AsIntegerの値を代入します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int AsInteger
    {
        get
        {
            int Result = this.GetAsInteger();
            return Result;
        }
        set
        {
            this.SetAsInteger(value);
        }
    }

    /// <summary>
    /// [member] AsLargeIntの値を返します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public long AsLargeInt
    {
        get
        {
            long Result = this.GetAsLargeInt();
            return Result;
        }
        set
        {
            this.SetAsLargeInt(value);
        }
    }

    /// <summary>
    /// [member] double型の値を取得します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public double AsFloat
    {
        get
        {
            double Result = this.GetAsFloat();
            return Result;
        }
        set
        {
            this.SetAsFloat(value);
        }
    }

    /// <summary>
    /// [member] NULL値を台する値を取得します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public bool IsNull
    {
        get
        {
            bool Result = this.GetIsNull();
            return Result;
        }
        set
        {
            this.SetIsNull(value);
        }
    }

    /// <summary>
    /// [member] AsBCDの属性値を取得します。
    /// </summary>
    /// <returns>
    /// AsBCDの値
    /// </returns>
    [System.ComponentModel.Browsable(false)]
    public Borland.Vcl.TBcd AsBCD
    {
        get
        {
            Borland.Vcl.TBcd Result = new Borland.Vcl.TBcd();
            Result.__Initialize__();
            Result = this.GetAsBCD();
            Result.__nc8d204cec111633a37a5c28c();
            return Result;
        }
        set
        {
            this.SetAsBCD(value);
        }
    }

    /// <summary>
    /// Forces the OraClasses static constructor to run before any TOraNumber member is used.
    /// </summary>
    static TOraNumber(){
        RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
    }

    /// <summary>
    /// 1-based substring with clamping. An Index below 1 starts at the first character, a start
    /// past the end or a count that is zero or less gives "", and Count is cut to the characters
    /// that remain. For example, CopyStr("abc", 2, 5) gives "bc".
    /// </summary>
    private static string CopyStr(string Str, int Index, int Count)
    {
        if (Str == null)
        {
            return "";
        }
        int Start = Index - 1;
        if (Start < 0)
        {
            Start = 0;
        }
        if (Start >= Str.Length)
        {
            return "";
        }
        if (Count > Str.Length - Start)
        {
            Count = Str.Length - Start;
        }
        if (Count <= 0)
        {
            return "";
        }
        return Str.Substring(Start, Count);
    }

    /// <summary>
    /// Builds an OCI format mask with one character per input character. A leading sign becomes S,
    /// the first decimal separator becomes D, and a thousand separator becomes G when it follows a
    /// digit-like character and comes before any decimal separator; every other character becomes
    /// 9. With '.' and ',' as separators, "-1,234.5" gives "S9G999D9".
    /// </summary>
    private static string NormalizeStr([In] string Value)
    {
        string Result = null;
        if (Value != null && Value.Length > 0)
        {
            int Len = Value.Length;
            char[] Mask = new string(' ', Len).ToCharArray();
            // Either sign character, '+' included, sets IsNeg, makes the mask start with S, and
            // starts the scan at the second character.
            bool IsNeg = (Value[0] == '+' || Value[0] == '-');
            bool HasDec = false;
            bool HasGrp = false;
            int i;
            if (IsNeg)
            {
                Mask[0] = 'S';
                i = 2;
            }
            else
            {
                i = 1;
            }
            while (i <= Len)
            {
                // Only the first decimal separator becomes D; a second one falls through to the
                // final branch and is masked as 9.
                if (Value[i - 1] == Borland.Vcl.Units.SysUtils.DecimalSeparator[0] && !HasDec)
                {
                    Mask[i - 1] = 'D';
                    HasDec = true;
                }
                else if (Value[i - 1] == Borland.Vcl.Units.SysUtils.ThousandSeparator[0] && HasGrp && !HasDec)
                {
                    Mask[i - 1] = 'G';
                }
                else if (Value[i - 1] == 'e' || Value[i - 1] == 'E')
                {
                    if (IsNeg)
                    {
                        Result = "S9D99999999999999999999999999999999999999999EEEE";
                    }
                    else
                    {
                        Result = "9D99999999999999999999999999999999999999999EEEE";
                    }
                    return Result;
                }
                else
                {
                    Mask[i - 1] = '9';
                    // HasGrp is set by any character that falls through to 9, so a thousand
                    // separator at the very start is masked as 9 rather than G.
                    HasGrp = true;
                }
                ++i;
            }
            Result = new string(Mask);
            // A mask of 64 or more characters is cut to 64 when it is signed and to 63 otherwise.
            if (Result.Length >= 64)
            {
                if (IsNeg)
                {
                    Result = Result.Substring(0, 64);
                }
                else
                {
                    Result = Result.Substring(0, 63);
                }
            }
        }
        else
        {
            // Null or empty input yields an empty mask.
            Result = "";
        }
        return Result;
    }
}
}
