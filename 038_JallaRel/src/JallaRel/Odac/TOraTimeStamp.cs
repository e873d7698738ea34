/*
 * Wraps an Oracle OCI datetime descriptor (plain, time zone or local time zone timestamp) in an
 * object whose handle and null indicator live in unmanaged memory, so OCI calls can read and write
 * them directly. The constructor maps a data type code to a descriptor type and starts the value
 * as null. The descriptor is allocated lazily when the OCIDateTime or OCIDateTimePtr getter is
 * used, and is released by FreeDateTime, Disconnect or Destroy. Text conversions use an Oracle
 * format model that SetFormat builds from the Delphi short date and time formats when none is set.
 * The date, time and zone setters read the current parts and rebuild the whole value through
 * Construct.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    /// <summary>
    /// Represents an Oracle TIMESTAMP value.
    /// </summary>
    public partial class TOraTimeStamp : TSharedObject
    {
        /// <summary>
        /// OCI descriptor type codes passed to OCIDescriptorAlloc and OCIDescriptorFree;
        /// FDescriptorType always holds one of these once the constructor succeeds.
        /// </summary>
        private const uint OCI_DTYPE_TIMESTAMP = 68;
        private const uint OCI_DTYPE_TIMESTAMP_TZ = 69;
        private const uint OCI_DTYPE_TIMESTAMP_LTZ = 70;

        /// <summary>
        /// Data type codes accepted by the constructor; any other code fails the assertion there.
        /// </summary>
        private const ushort dtSQLTimeStamp = 31;
        private const ushort dtTimeStamp = 109;
        private const ushort dtTimeStampTZ = 110;
        private const ushort dtTimeStampLTZ = 111;

        /// <summary>
        /// Address of a pointer-sized unmanaged cell that holds the descriptor handle; hOCIDateTime
        /// reads and writes through it, and OCIDateTimePtr hands the cell itself to callers that
        /// let OCI fill in the handle.
        /// </summary>
        internal IntPtr phOCIDateTime;
        internal uint FDescriptorType;
        internal byte FPrecision;
        internal string FFormat;
        /// <summary>
        /// True only when AllocDateTime created the current descriptor, so FreeDateTime frees it;
        /// handles set from outside through OCIDateTime are left to their owner.
        /// </summary>
        internal bool FNativeHandle;
        /// <summary>
        /// Two-byte unmanaged OCI indicator: -1 means NULL and 0 means a value is present; IsNull
        /// reads it directly.
        /// </summary>
        internal IntPtr FIndicator;

        /// <summary>
        /// Returns the timestamp value as string.
        /// </summary>
        /// <returns>Timestamp string.</returns>
        internal string GetAsString()
        {
            // A null value yields an empty string without touching OCI, so no descriptor is
            // allocated on this path.
            string result = null;
            if (IsNull)
                result = "";
            else
            {
                // Size starts as the buffer capacity and is passed by reference, so OCI replaces
                // it with the number of characters actually written, which then bounds the string
                // read back from buf.
                uint Size = 255;
                var buf = MemUtils.AllocString(ref result, (int)Size);
                try
                {
                    if (result == null)
                        result = "";
                    result = result.Length < Size ? result.PadRight((int)Size) : result.Substring(0, (int)Size);
                    // The format model is built lazily from the current locale settings the first
                    // time text conversion is needed.
                    if (string.IsNullOrEmpty(FFormat))
                        SetFormat("");
                    try
                    {
                        OraCall.Check(OraCall.OCIDateTimeToText(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, FFormat, (byte)FFormat.Length, Precision, IntPtr.Zero, 0, ref Size, buf), IntPtr.Zero);
                        result = Marshal.PtrToStringAnsi(buf, (int)Size);
                    }
                    catch (EOraError E)
                    {
                        // An overlong format result is turned into an empty string rather than an
                        // error; every other Oracle error propagates.
                        if (E.ErrorCode == 1877/*ORA-01877: string is too long for datetime format*/)
                            result = "";
                        else
                            throw;
                    }
                    catch (EConvertError)
                    {
                        // Conversion errors during formatting likewise produce an empty string.
                        result = "";
                    }
                }
                finally
                {
                    // The unmanaged buffer is released even when OCI or the checks throw.
                    MemUtils.FreeString(buf);
                }
            }
            return result;
        }

        internal void SetAsString([In] string Value)
        {
            // An empty or null string only marks the value as NULL; the existing descriptor is
            // kept and can be reused by the next assignment.
            if (string.IsNullOrEmpty(Value))
                Marshal.WriteInt16(FIndicator, -1);
            else
            {
                // The current handle is set aside and cleared so that the OCIDateTime getter below
                // allocates a fresh descriptor for parsing; a failed parse then leaves the old
                // value untouched.
                var LOCIDateTime = hOCIDateTime;
                hOCIDateTime = IntPtr.Zero;
                try
                {
                    if (string.IsNullOrEmpty(FFormat))
                        SetFormat("");
                    try
                    {
                        OraCall.Check(OraCall.OCIDateTimeFromText(OraCall.hOCIEnv, OraCall.hOCIError, Value, Value.Length,
                        FFormat, (byte)FFormat.Length, IntPtr.Zero, 0, OCIDateTime), IntPtr.Zero);
                    }
                    catch (Exception)
                    {
                        {
                            // On failure the handles are swapped back: the old descriptor returns
                            // to the object and the new, half-filled one lands in LOCIDateTime,
                            // where the finally block frees it.
                            var Swap = LOCIDateTime;
                            LOCIDateTime = hOCIDateTime;
                            hOCIDateTime = Swap;
                        }
                        throw;
                    }
                    // Only reached after a successful parse, so the value becomes non-null only
                    // when the text was accepted.
                    Marshal.WriteInt16(FIndicator, 0);
                }
                finally
                {
                    // Whichever descriptor ended up in LOCIDateTime is freed: the old one after
                    // success, the new one after failure.
                    if (LOCIDateTime != IntPtr.Zero)
                        OraCall.Check(OraCall.OCIDescriptorFree(LOCIDateTime, FDescriptorType), IntPtr.Zero);
                }
            }
        }

        internal TDateTime GetAsDateTime()
        {
            int i;
            TDateTime DateValue;
            TDateTime TimeValue;
            short YF = 0;
            byte MF = 0, DF = 0, HF = 0, MIF = 0, SF = 0;
            uint F = 0;
            TDateTime result;

            // A null value is returned as 0, which is a valid TDateTime value and cannot be told
            // apart from a stored value equal to it.
            if (IsNull)
                result = 0;
            else
            {
                GetDate(ref YF, ref MF, ref DF);
                GetTime(ref HF, ref MIF, ref SF, ref F);
                DateValue = SysUtils.EncodeDate((ushort)YF, (ushort)MF, (ushort)DF);
                // Dividing by 10 six times turns OCI nanoseconds into milliseconds, e.g. 123456789
                // becomes 123, which EncodeTime accepts.
                for (i = 6; i >= 1; i--)
                    F /= 10;
                TimeValue = SysUtils.EncodeTime(HF, MIF, SF, (ushort)F);
                // A TDateTime before its zero date has a negative whole part but a positive time
                // fraction, so the time is subtracted there; e.g. date -1 with 06:00 (0.25) gives
                // -1.25.
                if (DateValue < 0)
                    result = DateValue - TimeValue;
                else
                    result = DateValue + TimeValue;
            }
            return result;
        }

        internal void SetAsDateTime(TDateTime Value)
        {
            ushort Y = 0, MO = 0, D = 0, H = 0, MI = 0, S = 0, MS = 0;
            SysUtils.DecodeDate(Value, out Y, out MO, out D);
            SysUtils.DecodeTime(Value, out H, out MI, out S, out MS);
            // Milliseconds are passed as nanoseconds of fractional seconds, and no time zone
            // text is given.
            Construct((short)Y, (byte)MO, (byte)D, (byte)H, (byte)MI, (byte)S, (uint)MS * 1000000, "");
        }

        /// <summary>
        /// OCI writes the zone name into a 255-byte buffer and replaces Size with the length used;
        /// there is no null check, so OCIDateTime allocates a descriptor if none exists yet.
        /// </summary>
        internal string GetTimeZone()
        {
            string result = null;
            uint Size = 255;
            var buf = MemUtils.AllocString(ref result, (int)Size);
            try
            {
                OraCall.Check(OraCall.OCIDateTimeGetTimeZoneName(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, buf, ref Size), IntPtr.Zero);
                result = Marshal.PtrToStringAnsi(buf, (int)Size);
            }
            finally
            {
                MemUtils.FreeString(buf);
            }
            return result;
        }

        /// <summary>
        /// The handle is kept in unmanaged memory rather than a field, so reads and writes go
        /// through the cell that OCIDateTimePtr exposes.
        /// </summary>
        internal IntPtr GethOCIDateTime()
        {
            IntPtr result = Marshal.ReadIntPtr(phOCIDateTime);
            return result;
        }

        internal void SethOCIDateTime(IntPtr Value)
        {
            Marshal.WriteIntPtr(phOCIDateTime, Value);
        }

        /// <summary>
        /// Reading the handle allocates a descriptor on demand, so callers always get a usable
        /// handle.
        /// </summary>
        internal IntPtr GetOCIDateTime()
        {
            AllocDateTime();
            return hOCIDateTime;
        }

        /// <summary>
        /// The current descriptor is released first (if owned), and the new handle is treated as
        /// foreign; a non-zero handle also marks the value as present, while zero leaves it NULL
        /// through FreeDateTime.
        /// </summary>
        internal void SetOCIDateTime([In] IntPtr Value)
        {
            FreeDateTime();
            hOCIDateTime = Value;
            if (Value != IntPtr.Zero)
            {
                FNativeHandle = false;
                IsNull = false;
            }
        }

        /// <summary>
        /// The descriptor type is fixed when the descriptor is allocated, so a change frees the
        /// current descriptor, loses its value and lets the next access allocate one of the new
        /// type.
        /// </summary>
        internal void SetDescriptorType([In] uint Value)
        {
            if (FDescriptorType != Value)
            {
                FreeDateTime();
                FDescriptorType = Value;
            }
        }

        /// <summary>
        /// Allocates the descriptor if needed before returning the cell address, so the cell never
        /// holds zero when it is handed out.
        /// </summary>
        internal IntPtr GetOCIDateTimePtr()
        {
            AllocDateTime();
            return phOCIDateTime;
        }

        /// <summary>
        /// Requires an allocated descriptor; OCIDateTimeCheck sets Valid to a non-zero value when
        /// the date or time parts are out of range, which is reported as an invalid timestamp.
        /// </summary>
        internal void CheckValid()
        {
            if (!(hOCIDateTime != IntPtr.Zero))
                AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 14311);
            uint Valid = 0;
            OraCall.Check(OraCall.OCIDateTimeCheck(OraCall.hOCIEnv, OraCall.hOCIError, hOCIDateTime, ref Valid), IntPtr.Zero);
            if (Valid != 0)
                throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SInvalidTimeStamp));
        }

        /// <summary>
        /// With an empty argument, builds an Oracle format model from the Delphi short date format
        /// and time format; for example "dd/mm/yyyy" with "hh:nn:ss" and a period as decimal
        /// separator gives "DD/MM/YYYY HH24:MI:SS.FF". Any non-empty argument is stored as given.
        /// </summary>
        internal void SetFormat([In] string AFormat)
        {
            int i, p;
            string S;
            string TimeS;
            string DateFormat;
            if (string.IsNullOrEmpty(AFormat))
            {
                p = 1;
                DateFormat = SysUtils.ShortDateFormat;
                FFormat = "";
                // Walks the date format with a 1-based index p; each case consumes one token and
                // advances p past it.
                while (p <= Length(DateFormat))
                {
                    var c = char.ToUpperInvariant(DateFormat[p - 1]);
                    switch (c)
                    {
                        // Runs of one to four d's map to day of month without padding, padded day,
                        // abbreviated day name and full day name; the fm pairs switch Oracle fill
                        // mode off and back on around the element.
                        case (char)'D':
                            p++;
                            if (CharAt(DateFormat, p) == 'd' || CharAt(DateFormat, p) == 'D')
                            {
                                p++;
                                if (CharAt(DateFormat, p) == 'd' || CharAt(DateFormat, p) == 'D')
                                {
                                    p++;
                                    if (CharAt(DateFormat, p) == 'd' || CharAt(DateFormat, p) == 'D')
                                    {
                                        p++;
                                        FFormat = FFormat + "fmDAYfm";
                                    }
                                    else
                                        FFormat = FFormat + "DY";
                                }
                                else
                                    FFormat = FFormat + "DD";
                            }
                            else
                                FFormat = FFormat + "fmDDfm";
                            break;
                        // Month runs map the same way: one m gives an unpadded month number, two a
                        // padded one, three the abbreviated name and four the full name.
                        case (char)'M':
                            p++;
                            if (CharAt(DateFormat, p) == 'm' || CharAt(DateFormat, p) == 'M')
                            {
                                p++;
                                if (CharAt(DateFormat, p) == 'm' || CharAt(DateFormat, p) == 'M')
                                {
                                    p++;
                                    if (CharAt(DateFormat, p) == 'm' || CharAt(DateFormat, p) == 'M')
                                    {
                                        p++;
                                        FFormat = FFormat + "MONTH";
                                    }
                                    else
                                        FFormat = FFormat + "MON";
                                }
                                else
                                    FFormat = FFormat + "MM";
                            }
                            else
                                FFormat = FFormat + "fmMMfm";
                            break;
                        // An era letter maps to the Oracle era element.
                        case (char)'G':
                            p++;
                            FFormat = FFormat + "E";
                            break;
                        case (char)'"':
                        case (char)'\'':
                            // A quoted literal is copied through with double quotes, which Oracle
                            // uses for literal text. Pos searches from the character after the
                            // opening quote and returns a relative position, so adding i + 1 moves
                            // p just past the closing quote; e.g. with i = 3 and the closing quote
                            // found at relative 4, p becomes 8 and characters 3 to 7 are copied.
                            i = p;
                            p++;
                            p = Borland.Delphi.Units.System.Pos(DateFormat[i - 1].ToString(), Copy(DateFormat, p, Length(DateFormat) - p + 1));
                            if (p != 0)
                            {
                                p += i + 1;
                                DateFormat = ReplaceChar(DateFormat, i - 1, '"');
                                DateFormat = ReplaceChar(DateFormat, p - 1 - 1, '"');
                                FFormat = FFormat + Copy(DateFormat, i, p - i);
                            }
                            else
                            {
                                // Without a closing quote the rest of the format is taken as the
                                // literal and a closing double quote is appended so the model
                                // stays balanced.
                                p = Length(DateFormat) + 1;
                                FFormat = FFormat + Copy(DateFormat, i, p - i) + "\"";
                            }
                            break;
                        default:
                            // Separators and the year letters pass through upper-cased, so "yyyy"
                            // becomes "YYYY" one character at a time.
                            FFormat = FFormat + SysUtils.UpperCase(DateFormat[p - 1].ToString());
                            p++;
                            break;
                    }
                }
                // A single space separates the date part from the time part of the model.
                FFormat = FFormat + " ";
                TimeS = OraClasses.TimeFormat;
                p = 1;
                while (p <= Length(TimeS))
                {
                    switch (char.ToUpperInvariant(TimeS[p - 1]))
                    {
                        // Any run of t's becomes the Oracle meridian indicator.
                        case (char)'T':
                            p++;
                            while (CharAt(TimeS, p) == 't' || CharAt(TimeS, p) == 'T')
                                p++;
                            FFormat = FFormat + "AM";
                            break;
                        case (char)'H':
                            p++;
                            // The hour element uses 24-hour form unless the time format contains
                            // AMPM or a t, since those add a meridian indicator.
                            if (SysUtils.AnsiPos("AMPM", OraClasses.TimeFormat) == 0 && SysUtils.AnsiPos("t", OraClasses.TimeFormat) == 0)
                                S = "24";
                            else
                                S = "12";
                            // Two h's give a padded hour; one gives an unpadded hour inside
                            // fill-mode toggles.
                            if (CharAt(TimeS, p) == 'h' || CharAt(TimeS, p) == 'H')
                            {
                                p++;
                                FFormat = FFormat + "HH" + S;
                            }
                            else
                                FFormat = FFormat + "fmHH" + S + "fm";
                            break;
                        case (char)'M':
                        // Both n and m are read as minutes here, as two-letter runs give the
                        // padded form.
                        case (char)'N':
                            p++;
                            if (CharAt(TimeS, p) == 'n' || CharAt(TimeS, p) == 'N' || CharAt(TimeS, p) == 'm' || CharAt(TimeS, p) == 'M')
                            {
                                p++;
                                FFormat = FFormat + "MI";
                            }
                            else
                                FFormat = FFormat + "fmMIfm";
                            break;
                        case (char)'S':
                            p++;
                            // Fractional seconds follow the seconds, after the locale decimal
                            // separator, unless the time format has its own z element, which emits
                            // them instead.
                            if (SysUtils.AnsiPos("Z", SysUtils.UpperCase(TimeS)) == 0)
                                S = SysUtils.DecimalSeparator + "FF";
                            else
                                S = "";
                            if (CharAt(TimeS, p) == 's' || CharAt(TimeS, p) == 'S')
                            {
                                p++;
                                FFormat = FFormat + "SS" + S;
                            }
                            else
                                FFormat = FFormat + "fmSSfm" + S;
                            break;
                        // A run of z's emits the fractional seconds element once, whatever its
                        // length.
                        case (char)'Z':
                            FFormat = FFormat + "FF";
                            p++;
                            while (p <= Length(TimeS) && (TimeS[p - 1] == 'z' || TimeS[p - 1] == 'Z'))
                                p++;
                            break;
                        case (char)'"':
                        case (char)'\'':
                            i = p;
                            p++;
                            p = Borland.Delphi.Units.System.Pos(TimeS[i - 1].ToString(), Copy(TimeS, p, Length(TimeS) - p + 1));
                            if (p != 0)
                            {
                                p += i + 1;
                                TimeS = ReplaceChar(TimeS, i - 1, '"');
                                TimeS = ReplaceChar(TimeS, p - 1 - 1, '"');
                                FFormat = FFormat + Copy(TimeS, i, p - i);
                            }
                            else
                            {
                                p = Length(TimeS) + 1;
                                FFormat = FFormat + Copy(TimeS, i, p - i) + "\"";
                            }
                            break;
                        default:
                            // "AMPM" is matched without regard to case and consumes four
                            // characters; any other character passes through upper-cased.
                            if (MemUtils.AnsiCompareText("AMPM", Copy(TimeS, p, 4)) == 0)
                            {
                                FFormat = FFormat + "AM";
                                p += 4;
                            }
                            else
                            {
                                FFormat = FFormat + SysUtils.UpperCase(TimeS[p - 1].ToString());
                                p++;
                            }
                            break;
                    }
                }
                // Only time zone timestamps get the zone offset element; local time zone values
                // are shown in the session zone.
                if (FDescriptorType == OCI_DTYPE_TIMESTAMP_TZ)
                    FFormat = FFormat + " TZH:TZM";
            }
            else
                FFormat = AFormat;
        }

        /// <summary>
        /// Null-tolerant length, so the parser loops end at once on a null format.
        /// </summary>
        private static int Length(string S)
        {
            return S == null ? 0 : S.Length;
        }

        /// <summary>
        /// 1-based character access that returns '\0' out of range, so look-ahead checks at the end
        /// of the format just fail instead of throwing.
        /// </summary>
        private static char CharAt(string S, int Index)
        {
            if (Index < 1 || Index > Length(S))
                return '\0';
            return S[Index - 1];
        }

        /// <summary>
        /// 1-based substring that clamps the start and count to the string, returning an empty
        /// string when nothing lies in range.
        /// </summary>
        private static string Copy(string S, int Index, int Count)
        {
            int len = Length(S);
            if (Index < 1)
                Index = 1;
            if (Index > len || Count <= 0)
                return "";
            if (Count > len - Index + 1)
                Count = len - Index + 1;
            return S.Substring(Index - 1, Count);
        }

        /// <summary>
        /// Replaces one character at a 0-based index; callers pass the 1-based position minus one.
        /// </summary>
        private static string ReplaceChar(string S, int Index, char C)
        {
            var chars = S.ToCharArray();
            chars[Index] = C;
            return new string(chars);
        }

        private static void AssertFailure(string Message, string FileName, int LineNumber)
        {
            throw new Exception(string.Format("{0} ({1}, line {2})", Message, FileName, LineNumber));
        }

        /// <summary>
        /// Raw handle stored in the unmanaged cell; unlike OCIDateTime it never allocates, so zero
        /// means no descriptor yet.
        /// </summary>
        internal IntPtr hOCIDateTime
        {
            get { return GethOCIDateTime(); }
            set { SethOCIDateTime(value); }
        }
        /// <summary>
        /// Accepts the plain, SQL, time zone and local time zone timestamp codes; anything else
        /// fails the assertion after the unmanaged memory has been allocated.
        /// </summary>
        public TOraTimeStamp(ushort DataType)
        {
            unsafe
            {
                phOCIDateTime = Marshal.AllocHGlobal(sizeof(IntPtr));
            }

            // The handle cell and the indicator start as no descriptor and NULL, and the
            // fractional second precision defaults to 6 digits.
            Marshal.WriteIntPtr(phOCIDateTime, IntPtr.Zero);
            FIndicator = Marshal.AllocHGlobal(2);
            Marshal.WriteInt16(FIndicator, -1);
            FPrecision = 6;
            hOCIDateTime = IntPtr.Zero;
            switch (DataType)
            {
                case dtSQLTimeStamp:
                case dtTimeStamp:
                    FDescriptorType = OCI_DTYPE_TIMESTAMP;
                    break;
                case dtTimeStampTZ:
                    FDescriptorType = OCI_DTYPE_TIMESTAMP_TZ;
                    break;
                case dtTimeStampLTZ:
                    FDescriptorType = OCI_DTYPE_TIMESTAMP_LTZ;
                    break;
                default:
                    AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 14027);
                    break;
            }
        }
        /// <summary>
        /// Disposed_ keeps a second call from freeing the unmanaged blocks twice; the descriptor is
        /// freed before the cell that holds its handle.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                FreeDateTime();
                Marshal.FreeHGlobal(phOCIDateTime);
                Marshal.FreeHGlobal(FIndicator);
                base.Destroy();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// Allocates a descriptor of the current type only when none exists, starting the OCI
        /// environment first if needed; the new descriptor is marked as owned.
        /// </summary>
        public void AllocDateTime()
        {
            if (hOCIDateTime == IntPtr.Zero)
            {
                if (!OraCall.OCIInited)
                    OraClasses.OCIInit();
                var LOCIDateTime = hOCIDateTime;
                OraCall.Check(OraCall.OCIDescriptorAlloc(OraCall.hOCIEnv, ref LOCIDateTime, FDescriptorType, 0, IntPtr.Zero), IntPtr.Zero);
                hOCIDateTime = LOCIDateTime;
                FNativeHandle = true;
            }
        }
        /// <summary>
        /// Frees the descriptor only if this object allocated it, but always clears the handle and
        /// marks the value NULL.
        /// </summary>
        public void FreeDateTime()
        {
            if (hOCIDateTime != IntPtr.Zero)
            {
                if (FNativeHandle)
                    OraCall.Check(OraCall.OCIDescriptorFree(hOCIDateTime, FDescriptorType), IntPtr.Zero);
                hOCIDateTime = IntPtr.Zero;
                Marshal.WriteInt16(FIndicator, -1);
                FNativeHandle = false;
            }
        }
        /// <summary>
        /// Dropping the connection releases the descriptor; a later access allocates a new one.
        /// </summary>
        public override void Disconnect()
        {
            FreeDateTime();
        }
        /// <summary>
        /// Used to copy data from one OraTimeStamp object into another.
        /// Dest takes the descriptor type, format and precision of this object,
        /// and a descriptor is allocated for Dest if it has none yet.
        /// </summary>
        /// <param name="Dest">Destination object.</param>
        public void AssignTo(TOraTimeStamp Dest)
        {
            // The type is copied first because a type change frees Dest's descriptor;
            // AllocDateTime then ensures Dest has one of the matching type before any data is
            // assigned.
            Dest.DescriptorType = DescriptorType;
            Dest.AllocDateTime();
            Dest.Format = Format;
            Dest.Precision = Precision;
            // The null indicator is copied as is, and the value itself is only assigned through
            // OCI when there is one.
            Marshal.WriteInt16(Dest.FIndicator, Marshal.ReadInt16(FIndicator));
            if (!IsNull)
                OraCall.Check(OraCall.OCIDateTimeAssign(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, Dest.OCIDateTime), IntPtr.Zero);
        }
        /// <summary>
        /// Use Compare to compare this timestamp with another one.
        /// This operation returns 0 if both values are equal.
        /// </summary>
        /// <param name="Dest">Destination timestamp to compare.</param>
        /// <returns>Comparison result.</returns>
        public int Compare(TOraTimeStamp Dest)
        {
            // Reading OCIDateTime on both objects allocates descriptors if missing; OCI sets
            // result to a negative, zero or positive number depending on the order.
            int result = 0;
            OraCall.Check(OraCall.OCIDateTimeCompare(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, Dest.OCIDateTime, ref result), IntPtr.Zero);
            return result;
        }
        /// <summary>
        /// Only the value -1 counts as NULL; any other indicator value reads as not null.
        /// </summary>
        public bool GetIsNull()
        {
            short I = Marshal.ReadInt16(FIndicator);
            bool result = I == /*OCI_IND_NULL*/(-1);
            return result;
        }
        /// <summary>
        /// Sets whether the value of the parameter is NULL.
        /// </summary>
        /// <param name="Value">If True, sets the value of the parameter to NULL.</param>
        public void SetIsNull(bool Value)
        {
            if (Value)
                Marshal.WriteInt16(FIndicator, /*OCI_IND_NULL*/(-1));
            else
                Marshal.WriteInt16(FIndicator, 0);
        }
        /// <summary>
        /// Use Construct to explicitly construct values for the OTSDateTime and OTSTimeStampTZ.
        /// </summary>
        /// <param name="Year">Year.</param>
        /// <param name="Month">Month.</param>
        /// <param name="Day">Day.</param>
        /// <param name="Hour">Hour.</param>
        /// <param name="Min">Minute.</param>
        /// <param name="Sec">Second.</param>
        /// <param name="FSec">Fractional second.</param>
        /// <param name="TimeZone">Time zone.</param>
        public void Construct(short Year, byte Month, byte Day, byte Hour, byte Min, byte Sec, uint FSec, string TimeZone)
        {
            // Fills every part at once through OCI; a null time zone is passed with length 0. The
            // value is marked as present only after the call succeeds.
            OraCall.Check(OraCall.OCIDateTimeConstruct(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, Year, Month, Day, Hour, Min, Sec, FSec, TimeZone, TimeZone == null ? 0 : TimeZone.Length), IntPtr.Zero);
            Marshal.WriteInt16(FIndicator, 0);
        }
        /// <summary>
        /// Use GetDate to get the date component from the Descriptor.
        /// </summary>
        /// <param name="Year">Year.</param>
        /// <param name="Month">Month.</param>
        /// <param name="Day">Day.</param>
        public void GetDate(ref short Year, ref byte Month, ref byte Day)
        {
            OraCall.Check(OraCall.OCIDateTimeGetDate(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, ref Year, ref Month, ref Day), IntPtr.Zero);
        }
        /// <summary>
        /// Use SetDate to set the date component of the Descriptor.
        /// </summary>
        /// <param name="Year">Year.</param>
        /// <param name="Month">Month.</param>
        /// <param name="Day">Day.</param>
        public void SetDate(short Year, byte Month, byte Day)
        {
            // The current time parts are read so that only the date changes when the value is
            // rebuilt.
            byte H = 0, MI = 0, S = 0;
            uint F = 0;
            GetTime(ref H, ref MI, ref S, ref F);

            string TimeZone = null;

            // Plain timestamps carry no zone; for the other types the current zone is kept, and if
            // reading it raises an Oracle error the value is rebuilt with a null zone instead.
            if (DescriptorType != OCI_DTYPE_TIMESTAMP)
            {
                try
                {
                    TimeZone = this.TimeZone;
                }
                catch (EOraError)
                {
                }
            }
            Construct(Year, Month, Day, H, MI, S, F, TimeZone);
        }
        /// <summary>
        /// Use GetTime to get the time component from the Descriptor.
        /// </summary>
        /// <param name="Hour">Hour.</param>
        /// <param name="Min">Minute.</param>
        /// <param name="Sec">Second.</param>
        /// <param name="FSec">Fractional second.</param>
        public void GetTime(ref byte Hour, ref byte Min, ref byte Sec, ref uint FSec)
        {
            OraCall.Check(OraCall.OCIDateTimeGetTime(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, ref Hour, ref Min, ref Sec, ref FSec), IntPtr.Zero);
        }
        /// <summary>
        /// Use SetTime to set the time component of the Descriptor.
        /// </summary>
        /// <param name="Hour">Hour.</param>
        /// <param name="Min">Minute.</param>
        /// <param name="Sec">Second.</param>
        /// <param name="FSec">Fractional second.</param>
        public void SetTime(byte Hour, byte Min, byte Sec, uint FSec)
        {
            // The current date is read so that only the time changes; for zone-aware types the
            // current zone is carried over, and errors while reading it propagate here.
            short Y = 0;
            byte M = 0, D = 0;
            GetDate(ref Y, ref M, ref D);

            string TimeZone = null;

            if (DescriptorType != OCI_DTYPE_TIMESTAMP)
                TimeZone = this.TimeZone;

            Construct(Y, M, D, Hour, Min, Sec, FSec, TimeZone);
        }
        /// <summary>
        /// Use GetTimeZoneOffset to get the time zone component of the Descriptor. Hour and Min return the hours and
        /// minutes portions of the time zone, respectively.
        /// </summary>
        /// <param name="Hour">Hour.</param>
        /// <param name="Min">Minute.</param>
        public void GetTimeZoneOffset(ref sbyte Hour, ref sbyte Min)
        {
            OraCall.Check(OraCall.OCIDateTimeGetTimeZoneOffset(OraCall.hOCIEnv, OraCall.hOCIError, OCIDateTime, ref Hour, ref Min), IntPtr.Zero);
        }
        /// <summary>
        /// Use SetTimeZoneOffset to set the time zone component of the Descriptor. TZHour and TZMin are the hour and minutes values of the time zone.
        /// </summary>
        /// <param name="TZHour">Hour.</param>
        /// <param name="TZMin">Minute.</param>
        public void SetTimeZoneOffset(sbyte TZHour, sbyte TZMin)
        {
            // Rebuilds the value from its current date and time with a zone string made from the
            // two offsets.
            string TimeZone;
            short Y = 0;
            byte M = 0, D = 0, H = 0, MI = 0, S = 0;
            uint F = 0;

            GetDate(ref Y, ref M, ref D);
            GetTime(ref H, ref MI, ref S, ref F);
            TimeZone = "";
            // IntToStr already prefixes negative numbers with '-', so a '+' is added only for zero
            // or positive parts.
            if (TZHour >= 0)
                TimeZone = TimeZone + "+";
            TimeZone = TimeZone + SysUtils.IntToStr(TZHour) + ":";
            if (TZMin >= 0)
                TimeZone = TimeZone + "+";
            TimeZone = TimeZone + SysUtils.IntToStr(TZMin);
            Construct(Y, M, D, H, MI, S, F, TimeZone);
            // The rebuilt value is checked afterwards, so an out-of-range combination raises an
            // error after the descriptor was already changed.
            CheckValid();
        }
        /// <summary>
        /// Browsable(false) hides these members from the designer property grid; they are meant for
        /// code.
        /// </summary>
        [Browsable(false)]
        public uint DescriptorType
        {
            get { return FDescriptorType; }
            [param: In]
            set { SetDescriptorType(value); }
        }
        [Browsable(false)]
        public IntPtr OCIDateTime
        {
            // Getting allocates on demand; setting adopts a foreign handle without taking
            // ownership.
            get { return GetOCIDateTime(); }
            [param: In]
            set { SetOCIDateTime(value); }
        }
        [Browsable(false)]
        public IntPtr OCIDateTimePtr
        {
            get { return GetOCIDateTimePtr(); }
        }
        /// <summary>
        /// Specifies a convert format for the timestamp object.
        /// </summary>
        [Browsable(false)]
        public string Format
        {
            // Setting an empty string makes SetFormat rebuild the model from the locale; other
            // values are stored verbatim.
            get { return FFormat; }
            [param: In]
            set { SetFormat(value); }
        }
        /// <summary>
        /// The precision of the fractional seconds in the timestamp object.
        /// </summary>
        [Browsable(false)]
        public byte Precision
        {
            // Number of fractional second digits passed to OCI when formatting text.
            get { return FPrecision; }
            set { FPrecision = value; }
        }
        /// <summary>
        /// If the parameter has the TIMESTAMP WITH TIME ZONE type, returns the time zone information in the timestamp object. 
        /// </summary>
        [Browsable(false)]
        public string TimeZone
        {
            // Only meaningful for zone-aware types; reading it allocates a descriptor if there is
            // none.
            get { return GetTimeZone(); }
        }
        /// <summary>
        /// Sets or returns a timestamp data stored in the parameter as a string.
        /// </summary>
        [Browsable(false)]
        public string AsString
        {
            // Reading returns an empty string for NULL; writing an empty string sets NULL.
            get { return GetAsString(); }
            [param: In]
            set { SetAsString(value); }
        }
        /// <summary>
        /// Sets or returns a timestamp value stored in the parameter as a TDateTime value.
        /// </summary>
        [Browsable(false)]
        public TDateTime AsDateTime
        {
            // Millisecond precision: extra fractional digits are dropped on read, and writes
            // construct the value without a zone.
            get { return GetAsDateTime(); }
            set { SetAsDateTime(value); }
        }
        /// <summary>
        /// Sets or returns if the value of the parameter is NULL.
        /// </summary>
        [Browsable(false)]
        public bool IsNull
        {
            // Backed by the unmanaged indicator, which OCI can also change during binds and
            // fetches.
            get { return GetIsNull(); }
            set { SetIsNull(value); }
        }
    }
}
