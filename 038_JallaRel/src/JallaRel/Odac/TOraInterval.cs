/*
 * Wraps one OCI interval descriptor together with a two-byte unmanaged null indicator and the
 * leading and fractional precisions used when formatting it as text. The descriptor handle is kept
 * in an unmanaged pointer-sized cell, so hOCIInterval reads and writes through phOCIInterval, and
 * callers can be given either the handle or the cell's address. Reading OCIInterval allocates a
 * descriptor on first use. FreeInterval releases the descriptor only when this object allocated
 * it, and it marks the value null. The setters (AsString, SetYearMonth, SetDaySecond) write
 * through OCI and then clear the indicator, while the getters and Compare read through
 * OCIInterval.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
public partial class TOraInterval : TSharedObject
{
    /// <summary>
    /// Address of an unmanaged pointer-sized cell that holds the descriptor handle; a zero in the
    /// cell means no descriptor is attached.
    /// </summary>
    internal IntPtr phOCIInterval;
    /// <summary>
    /// Descriptor type passed to OCIDescriptorAlloc and OCIDescriptorFree; the constructor picks it
    /// from the data type, and changing it frees the current descriptor.
    /// </summary>
    internal uint FDescriptorType;
    /// <summary>
    /// [member] NativeHandleを保持します。
    /// </summary>
    internal bool FNativeHandle;
    /// <summary>
    /// Precisions passed to OCIIntervalToText by GetAsString and copied by AssignTo; the
    /// constructor sets lead 2 and fractional 6.
    /// </summary>
    internal byte FFracPrecision;
    internal byte FLeadPrecision;
    /// <summary>
    /// [member] NULL値であるかどうかを判別します。
    /// </summary>
    internal IntPtr FIndicator;

    /// <summary>
    /// Resets the interval to zero by converting 0 into a temporary 22-byte number buffer and
    /// loading the interval from it. Reading OCIInterval here also allocates the descriptor when
    /// none is attached, and the buffer is freed even if an OCI call fails.
    /// </summary>
    internal void Init()
    {
        long Value = 0;
        IntPtr Data = Marshal.AllocHGlobal(22);
        try
        {
            OraCall.Check(OraCall.OCINumberFromInt(OraCall.hOCIError, ref Value, 8, 0, Data), IntPtr.Zero);
            OraCall.Check(OraCall.OCIIntervalFromNumber(OraCall.hOCIEnv, OraCall.hOCIError,
                this.OCIInterval, Data), IntPtr.Zero);
        }
        finally
        {
            Marshal.FreeHGlobal(Data);
        }
    }

    /// <summary>
    /// Reads hOCIInterval directly, so a descriptor must already be attached; a zero handle reaches
    /// the assertion-failure call first. Any non-zero result from OCIIntervalCheck raises the
    /// SInvalidInterval resource message.
    /// </summary>
    internal void CheckValid()
    {
        if (!(this.hOCIInterval != (IntPtr)0))
        {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",
                "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 14651);
        }
        uint Result = 0;
        OraCall.Check(OraCall.OCIIntervalCheck(OraCall.hOCIEnv, OraCall.hOCIError,
            this.hOCIInterval, ref Result), IntPtr.Zero);
        if (Result != 0)
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts),
                "JallaRel.Odac.OraConsts:SInvalidInterval"));
        }
    }
    /// <summary>
    /// [member] OCI型をString型に変換して返します。
    /// </summary>
    /// <returns>
    /// OCI型の値がString型に変換された値が返されます。
    /// </returns>
    internal string GetAsString()
    {
        string Result = null;
        if (this.IsNull)
        {
            Result = "";
        }
        else
        {
            // Size goes in as the 255-character capacity and comes back as the length OCI wrote,
            // so PtrToStringAnsi reads exactly that many characters.
            int Size = 255;
            IntPtr Buffer = MemUtils.AllocString(ref Result, Size);
            try
            {
                OraCall.Check(OraCall.OCIIntervalToText(OraCall.hOCIEnv, OraCall.hOCIError,
                    this.OCIInterval, this.LeadPrecision, this.FracPrecision,
                    Buffer, Size, ref Size), IntPtr.Zero);
                Result = Marshal.PtrToStringAnsi(Buffer, Size);
            }
            finally
            {
                MemUtils.FreeString(Buffer);
            }
        }
        return Result;
    }

    internal IntPtr GethOCIInterval()
    {
        IntPtr Result = Marshal.ReadIntPtr(this.phOCIInterval);
        return Result;
    }

    internal void SethOCIInterval(IntPtr Value)
    {
        Marshal.WriteIntPtr(this.phOCIInterval, Value);
    }

    /// <summary>
    /// Goes through the phOCIInterval cell, so anything written into that cell directly changes
    /// this value too.
    /// </summary>
    internal IntPtr hOCIInterval
    {
        get
        {
            IntPtr Result = this.GethOCIInterval();
            return Result;
        }
        set
        {
            this.SethOCIInterval(value);
        }
    }

    internal IntPtr GetOCIInterval()
    {
        // Allocates on first access, so reading OCIInterval on an empty object creates an owned
        // descriptor.
        this.AllocInterval();
        IntPtr Result = this.hOCIInterval;
        return Result;
    }

    internal IntPtr GetOCIIntervalPtr()
    {
        // Returns the cell address rather than the handle; a handle written there replaces
        // hOCIInterval without changing FNativeHandle.
        this.AllocInterval();
        IntPtr Result = this.phOCIInterval;
        return Result;
    }

    internal void SetAsString([In] string Value)
    {
        // Null or empty text only marks the value null; the descriptor keeps its previous
        // contents.
        if (string.IsNullOrEmpty(Value))
        {
            Marshal.WriteInt16(this.FIndicator, -1);
        }
        else
        {
            // The indicator is cleared only after CheckValid passes, so rejected text leaves the
            // earlier null state in place.
            OraCall.Check(OraCall.OCIIntervalFromText(OraCall.hOCIEnv, OraCall.hOCIError,
                Value, Value.Length, this.OCIInterval), IntPtr.Zero);
            this.CheckValid();
            Marshal.WriteInt16(this.FIndicator, 0);
        }
    }

    internal void SetDescriptorType([In] uint Value)
    {
        // A descriptor allocated for the old type is freed here, and the next OCIInterval access
        // allocates one of the new type.
        if (this.FDescriptorType != Value)
        {
            this.FreeInterval();
            this.FDescriptorType = Value;
        }
    }

    internal void SetOCIInterval([In] IntPtr Value)
    {
        // Any owned descriptor is freed first. A non-zero handle attached here is marked not
        // owned, so FreeInterval and Destroy never free it, and the value becomes non-null.
        this.FreeInterval();
        this.hOCIInterval = Value;
        if (Value != (IntPtr)0)
        {
            this.FNativeHandle = false;
            this.IsNull = false;
        }
    }

    public TOraInterval(ushort DataType)
    {
        // Both unmanaged blocks exist before anything reads hOCIInterval or the indicator; the
        // object starts null with no descriptor.
        this.phOCIInterval = Marshal.AllocHGlobal(IntPtr.Size);
        Marshal.WriteIntPtr(this.phOCIInterval, IntPtr.Zero);
        this.FIndicator = Marshal.AllocHGlobal(2);
        Marshal.WriteInt16(this.FIndicator, -1);
        this.hOCIInterval = (IntPtr)0;
        this.FLeadPrecision = 2;
        this.FFracPrecision = 6;
        // Each of the two accepted data-type codes selects one descriptor type; any other code
        // reaches the assertion-failure call and FDescriptorType stays 0.
        switch (DataType)
        {
            case 112:
                this.FDescriptorType = 62;
                break;
            case 113:
                this.FDescriptorType = 63;
                break;
            default:
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",
                    "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 14530);
                break;
        }
    }

    override public void Destroy()
    {
        // FreeInterval reads the handle cell and writes the indicator, so it must run before
        // either block is freed; Disposed_ makes repeated calls do nothing.
        if (!this.Disposed_)
        {
            this.FreeInterval();
            Marshal.FreeHGlobal(this.FIndicator);
            Marshal.FreeHGlobal(this.phOCIInterval);
            base.Destroy();
            this.Disposed_ = true;
        }
    }

    public void AllocInterval()
    {
        // Does nothing while any handle is attached, owned or not. OCI is initialised on demand
        // before the descriptor is allocated.
        if (this.hOCIInterval == (IntPtr)0)
        {
            if (!OraCall.OCIInited)
            {
                OraClasses.OCIInit();
            }
            IntPtr Temp = (IntPtr)0;
            OraCall.Check(OraCall.OCIDescriptorAlloc(OraCall.hOCIEnv,
                ref Temp, this.FDescriptorType, 0, IntPtr.Zero), IntPtr.Zero);
            this.hOCIInterval = Temp;
            this.FNativeHandle = true;
        }
    }

    public void FreeInterval()
    {
        // Only an owned descriptor is released through OCI; an external handle is just dropped. In
        // both cases the handle becomes zero and the value reads as null.
        if (this.hOCIInterval != (IntPtr)0)
        {
            if (this.FNativeHandle)
            {
                OraCall.Check(OraCall.OCIDescriptorFree(this.hOCIInterval, this.FDescriptorType), IntPtr.Zero);
            }
            this.hOCIInterval = (IntPtr)0;
            this.FNativeHandle = false;
            Marshal.WriteInt16(this.FIndicator, -1);
        }
    }

    /// <summary>
    /// After a disconnect the value reads as null, and the next OCIInterval access allocates a
    /// fresh descriptor.
    /// </summary>
    override public void Disconnect()
    {
        this.FreeInterval();
    }

    public void AssignTo(TOraInterval Dest)
    {
        // Setting the type first may free Dest's descriptor and null its indicator, so the
        // indicator is copied only after Dest.AllocInterval. The OCI copy runs only for a non-null
        // source.
        Dest.DescriptorType = this.DescriptorType;
        Dest.AllocInterval();
        Dest.LeadPrecision = this.LeadPrecision;
        Dest.FracPrecision = this.FracPrecision;
        Marshal.WriteInt16(Dest.FIndicator, Marshal.ReadInt16(this.FIndicator));
        if (!this.IsNull)
        {
            OraCall.Check(OraCall.OCIIntervalAssign(OraCall.hOCIEnv, OraCall.hOCIError,
                this.OCIInterval, Dest.OCIInterval), IntPtr.Zero);
        }
    }

    public int Compare(TOraInterval Dest)
    {
        int Result = 0;
        // Both sides are read through OCIInterval, so an empty side gets a descriptor allocated
        // before OCI compares them.
        OraCall.Check(OraCall.OCIIntervalCompare(OraCall.hOCIEnv, OraCall.hOCIError, this.OCIInterval,
            Dest.OCIInterval, ref Result), IntPtr.Zero);
        return Result;
    }

    /// <summary>
    /// [member] NULL値を取得します。
    /// </summary>
    /// <returns>
    /// NULL値
    /// </returns>
    public bool GetIsNull()
    {
        // OCI and the setters use -1 for null; any other value, such as the 0 the setters write,
        // counts as non-null.
        short Result_ = Marshal.ReadInt16(this.FIndicator);
        bool Result = Result_ == -1;
        return Result;
    }

    /// <summary>
    /// [member] NULL値を指定します。
    /// </summary>
    /// <param name="Value">
    /// NULL値
    /// </param>
    public void SetIsNull(bool Value)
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

    public void GetYearMonth(ref int Year, ref int Month)
    {
        // Reads the fields whatever the indicator holds, so callers check IsNull first when a null
        // must be told apart.
        OraCall.Check(OraCall.OCIIntervalGetYearMonth(OraCall.hOCIEnv, OraCall.hOCIError, ref Year,
            ref Month, this.OCIInterval), IntPtr.Zero);
    }

    public void SetYearMonth(int Year, int Month)
    {
        // Init resets the interval to zero, allocating the descriptor if needed, before the year
        // and month are set; the indicator is cleared only after OCI accepts them.
        this.Init();
        OraCall.Check(OraCall.OCIIntervalSetYearMonth(OraCall.hOCIEnv, OraCall.hOCIError, Year,
            Month, this.OCIInterval), IntPtr.Zero);
        Marshal.WriteInt16(this.FIndicator, 0);
    }

    public void GetDaySecond(ref int Day, ref int Hour, ref int Min, ref int Sec, ref int FSec)
    {
        OraCall.Check(OraCall.OCIIntervalGetDaySecond(OraCall.hOCIEnv, OraCall.hOCIError,
            ref Day, ref Hour, ref Min, ref Sec, ref FSec, this.OCIInterval), IntPtr.Zero);
    }

    public void SetDaySecond(int Day, int Hour, int Min, int Sec, int FSec)
    {
        // Same order as SetYearMonth: reset to zero, set the day-to-second fields, then mark the
        // value non-null.
        this.Init();
        OraCall.Check(OraCall.OCIIntervalSetDaySecond(OraCall.hOCIEnv, OraCall.hOCIError, Day,
            Hour, Min, Sec, FSec, this.OCIInterval), IntPtr.Zero);
        Marshal.WriteInt16(this.FIndicator, 0);
    }

    [System.ComponentModel.Browsable(false)]
    public uint DescriptorType
    {
        get
        {
            uint Result = this.FDescriptorType;
            return Result;
        }
        set
        {
            this.SetDescriptorType(value);
        }
    }

    [System.ComponentModel.Browsable(false)]
    public IntPtr OCIInterval
    {
        get
        {
            IntPtr Result = this.GetOCIInterval();
            return Result;
        }
        set
        {
            this.SetOCIInterval(value);
        }
    }

    [System.ComponentModel.Browsable(false)]
    public IntPtr OCIIntervalPtr
    {
        get
        {
            IntPtr Result = this.GetOCIIntervalPtr();
            return Result;
        }
    }

    [System.ComponentModel.Browsable(false)]
    public byte LeadPrecision
    {
        get
        {
            byte Result = this.FLeadPrecision;
            return Result;
        }
        set
        {
            this.FLeadPrecision = value;
        }
    }
    
    [System.ComponentModel.Browsable(false)]
    public byte FracPrecision
    {
        get
        {
            byte Result = this.FFracPrecision;
            return Result;
        }
        set
        {
            this.FFracPrecision = value;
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
    /// Forces the OraClasses static constructor to run before any TOraInterval member is used.
    /// </summary>
    static TOraInterval(){
        RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
    }
}
}
