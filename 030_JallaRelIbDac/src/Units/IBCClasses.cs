/*
 * Shared low-level helpers for the database client layer: byte-order swaps, descriptor size
 * arithmetic, conversion between Delphi TDateTime values and the 32-bit day and time-of-day
 * integers in unmanaged buffers, UTF-8, ANSI and UTF-16 copying between unmanaged buffers, and
 * building a TBcd from a scaled 64-bit integer. The date and text helpers read from a pointer
 * passed in and write into a buffer the caller supplies. The marshalling wrappers copy unmanaged
 * memory into managed arrays, convert there, and copy the produced bytes back. The date helpers
 * come in matched pairs whose day offset and time scale must stay equal in both directions. The
 * static constructor forces the static constructors of the listed dependency types in a fixed
 * order before running the empty Initialization hook.
 */
namespace JallaRel.IbDac.Units {
public sealed class IBCClasses {
  /// <summary>
  /// Data-type codes start at 101 and property codes lie between 50 and 97 with gaps, so the two
  /// groups never overlap.
  /// </summary>
  public const byte dtDbKey = 101;
  public const byte dtFixedChar = 102;
  public const byte dtFixedWideChar = 103;
  public const byte dtExtBytes = 104;
  public const byte prCharset = 50;
  public const byte prEnableBCD = 52;
  public const byte prEnableFmtBCD = 53;
  public const byte prUseUnicode = 54;
  public const byte prRole = 55;
  public const byte prDBSQLDialect = 56;
  public const byte prSQLDialect = 57;
  public const byte prReadOnly = 58;
  public const byte prCharLength = 59;
  public const byte prOptimizedNumerics = 60;
  public const byte prIsolationLevel = 70;
  public const byte prAutoClose = 80;
  public const byte prCursor = 81;
  public const byte prHardAutoCommit = 82;
  public const byte prPlan = 83;
  public const byte prInternalScanParams = 84;
  public const byte prQueryRowsAffected = 85;
  public const byte prParsedSQLType = 86;
  public const byte prFieldsAsString = 90;
  public const byte prDeferredBlobRead = 91;
  public const byte prStreamedBlobs = 92;
  public const byte prCacheBlobs = 93;
  public const byte prComplexArrayFields = 94;
  public const byte prCacheArrays = 95;
  public const byte prDeferredArrayRead = 96;
  public const byte prBooleanDomainFields = 97;
  /// <summary>
  /// A compile-time constant, so code that uses it has 1024 built in and must be rebuilt if it
  /// changes.
  /// </summary>
  public const ushort LocalBufferLen = (ushort) 1024;
  /// <summary>
  /// Unlike the constants, IntegerPrecision and FloatPrecision are mutable statics, so any code can
  /// change the defaults of 10 and 16 for every user at run time.
  /// </summary>
  public static int IntegerPrecision = 10;
  public static int FloatPrecision = 16;

  /// <summary>
  /// Forces each listed type's static constructor to run in this order before Initialization, so
  /// moving a type in the list changes when its static state is set up relative to the others.
  /// </summary>
  static IBCClasses () {
    System.Type __type = typeof (IBCClasses);
    System.RuntimeTypeHandle __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Delphi.Units.System);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Windows);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Messages);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.SysUtils);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Classes);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Variants);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.SyncObjs);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.WinUtils);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.MemData);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.MemUtils);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCCall);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCError);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.CRAccess);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.FMTBcd);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCArray);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.DAConsts);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCConsts);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.CRParser);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (IBCParser);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Math);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.DBAccess);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    IBCClasses.Initialization ();
  }

  /// <summary>
  /// Swaps the two bytes with XOR: x is the high byte XOR the low byte, and XORing x into both
  /// bytes exchanges them. For 0x1234, x is 0x26 and 0x1234 ^ 0x2626 = 0x3412.
  /// </summary>
  public static ushort Reverse2 (ushort Value) {
    ushort result = (ushort) ((uint) Value ^ (uint) ((byte) ((uint) Value ^ (uint) ((int) Value >> 8)) | (int) ((byte) ((uint) Value ^ (uint) ((int) Value >> 8))) << 8));
    return (ushort) result;
  }

  /// <summary>
  /// Moves each byte to the mirrored position, so 0x11223344 becomes 0x44332211. The (byte) casts
  /// drop any sign bits brought in by the int shifts.
  /// </summary>
  public static uint Reverse4 (uint Value) {
    uint result = (uint) (byte) Value << 24 | (uint) (byte) ((int) Value >> 8) << 16 | (uint) (byte) ((int) Value >> 16) << 8 | (uint) (byte) ((int) Value >> 24);
    return (uint) result;
  }

  /// <summary>
  /// What the XSQLDA's two pointers (sqldata, sqlind) add to the vtGDS layout in a 64-bit process: the
  /// variables start 4 bytes later (8-byte aligned) and each is 8 bytes longer (160, not 152).
  /// </summary>
  public static readonly int PtrPad = System.IntPtr.Size - 4;

  /// <summary>
  /// Byte size of a descriptor with n variables: a 20-byte header plus 300 bytes per variable for
  /// vtGDS7, or 152 per variable otherwise (widened by PtrPad). With n = 3 under vtGDS7 this is 320 + 2 * 300 = 920.
  /// With n = 0 it is still the 20-byte header.
  /// </summary>
  public static int XSQLDA_LENGTH (int n, TXSQLVARType XSQLVARType) {
    int result;
    // Outside vtGDS7 this equals 20 + PtrPad + n * (152 + 2 * PtrPad). With n = 2 it gives 324 in
    // a 32-bit process and 344 in a 64-bit one.
    if (XSQLVARType == TXSQLVARType.vtGDS7)
      result = 320 + (n - 1) * 300;
    else
      result = 172 + 3 * PtrPad + (n - 1) * (152 + 2 * PtrPad);
    return result;
  }

  /// <summary>
  /// Writes the day as Delphi's whole day plus 15018, so day 0 becomes 15018. Writes the time as
  /// the day fraction times 8.64e+08, rounded. Trunc cuts toward zero and the fraction is taken as
  /// absolute, so -1.25 is stored as day 15017 and time 216000000. SQLTimeStampToDateTime reverses
  /// this.
  /// </summary>
  public static void DateTimeToSQLTimeStamp (Borland.Delphi.TDateTime DateTime, System.IntPtr Buf) {
    int day = (int) (Borland.Delphi.TDateTime.op_Trunc(DateTime) + 15018L);
    int timeOfDay;
    double dayFraction = System.Math.Abs(Borland.Delphi.Units.System.Frac((double) DateTime));
    timeOfDay = (int) checked ((long) System.Math.Round(dayFraction * 8.64e+08));
    // Buf needs 8 writable bytes: the day goes at offset 0 and the time at offset 4.
    System.Runtime.InteropServices.Marshal.WriteInt32(Buf, day);
    System.Runtime.InteropServices.Marshal.WriteInt32(Buf, 4, timeOfDay);
  }

  /// <summary>
  /// Date only: Trunc drops the time, so 45000.75 is written as 60018 in the first 4 bytes of Buf.
  /// </summary>
  public static void DateTimeToSQLDate (Borland.Delphi.TDateTime DateTime, System.IntPtr Buf) {
    int day = (int) (Borland.Delphi.TDateTime.op_Trunc(DateTime) + 15018L);
    System.Runtime.InteropServices.Marshal.WriteInt32(Buf, day);
  }

  /// <summary>
  /// Time only: the date part is discarded, so 45000.5 and 0.5 both write 432000000. The fraction
  /// of a negative DateTime is taken as positive, the same as in DateTimeToSQLTimeStamp.
  /// </summary>
  public static void DateTimeToSQLTime (Borland.Delphi.TDateTime DateTime, System.IntPtr Buf) {
    int value;
    double dayFraction = System.Math.Abs(Borland.Delphi.Units.System.Frac((double) DateTime));
    value = (int) checked ((long) System.Math.Round(dayFraction * 8.64e+08));
    System.Runtime.InteropServices.Marshal.WriteInt32(Buf, value);
  }

  /// <summary>
  /// Reads the day at offset 0 and the time at offset 4 from ib_date. Writes the resulting
  /// TDateTime to Buf as the 8-byte bit pattern of a double.
  /// </summary>
  public static void SQLTimeStampToDateTime (System.IntPtr ib_date, System.IntPtr Buf) {
    Borland.Delphi.TDateTime datePart = (Borland.Delphi.TDateTime) (System.Runtime.InteropServices.Marshal.ReadInt32(ib_date) - 15018);
    Borland.Delphi.TDateTime timePart;
    double dayFraction = (double) System.Runtime.InteropServices.Marshal.ReadInt32(ib_date, 4) / 8.64e+08;
    timePart = (Borland.Delphi.TDateTime) dayFraction;
    Borland.Delphi.TDateTime dateTime;
    // For days before Delphi day 0 the time is subtracted, so the fraction carries the sign of the
    // whole number. Day 15017 with time 216000000 gives -1 - 0.25 = -1.25, not -0.75.
    if (datePart < (Borland.Delphi.TDateTime) 0)
      dateTime = (Borland.Delphi.TDateTime) (datePart - timePart);
    else
      dateTime = (Borland.Delphi.TDateTime) (datePart + timePart);
    System.Runtime.InteropServices.Marshal.WriteInt64(Buf, System.BitConverter.DoubleToInt64Bits((double) dateTime));
  }

  /// <summary>
  /// Reads only the day integer, so the result is a whole number with no time part; 15018 gives
  /// 0.0.
  /// </summary>
  public static void SQLDateToDateTime (System.IntPtr ib_date, System.IntPtr Buf) {
    Borland.Delphi.TDateTime d = (Borland.Delphi.TDateTime) (System.Runtime.InteropServices.Marshal.ReadInt32(ib_date) - 15018);
    System.Runtime.InteropServices.Marshal.WriteInt64(Buf, System.BitConverter.DoubleToInt64Bits((double) d));
  }

  /// <summary>
  /// Reads only the time integer, so the result has date part 0; 432000000 gives 0.5.
  /// </summary>
  public static void SQLTimeToDateTime (System.IntPtr ib_time, System.IntPtr Buf) {
    Borland.Delphi.TDateTime d;
    double dayFraction = (double) System.Runtime.InteropServices.Marshal.ReadInt32(ib_time) / 8.64e+08;
    d = (Borland.Delphi.TDateTime) dayFraction;
    System.Runtime.InteropServices.Marshal.WriteInt64(Buf, System.BitConverter.DoubleToInt64Bits((double) d));
  }

  /// <summary>
  /// Writes CharLen zero bytes starting at byte offset Size, or one byte when CharLen is 0. Buf
  /// must therefore reach past Size by that many bytes. Any CharLen below 0 or above 3 writes
  /// nothing.
  /// </summary>
  public static void SetStrTerminator (System.IntPtr Buf, int Size, int CharLen) {
    switch (CharLen) {
      case 0:
      case 1:
        System.Runtime.InteropServices.Marshal.WriteByte(Buf, Size, (byte) 0);
        break;
      case 2:
        System.Runtime.InteropServices.Marshal.WriteInt16(Buf, Size, (short) 0);
        break;
      case 3:
        System.Runtime.InteropServices.Marshal.WriteInt16(Buf, Size, (short) 0);
        System.Runtime.InteropServices.Marshal.WriteByte(Buf, Size + 2, (byte) 0);
        break;
    }
  }

  /// <summary>
  /// Copies the first SrcLen + SrcOffset bytes of Source, so SrcOffset counts from Source itself
  /// and decoding starts at that index. MemUtils.Utf8ToWs fills a DestLen-byte array, and its
  /// return value is the number of bytes copied back to Dest.
  /// </summary>
  public static int Utf8ToWS (System.IntPtr Source, int SrcLen, int SrcOffset, System.IntPtr Dest, int DestLen) {
    int result;
    int length = SrcLen + SrcOffset;
    byte[] localSource = new byte[length < 0 ? 0 : length];
    System.Runtime.InteropServices.Marshal.Copy(Source, localSource, 0, SrcLen + SrcOffset);
    byte[] localDest = new byte[DestLen < 0 ? 0 : DestLen];
    result = (int) JallaRel.Dac.Units.MemUtils.Utf8ToWs(localDest, 0U, (uint) DestLen, localSource, (uint) SrcOffset, (uint) SrcLen, true);
    System.Runtime.InteropServices.Marshal.Copy(localDest, 0, Dest, result);
    return result;
  }

  /// <summary>
  /// Decodes UTF-8 from the range that starts at SourceIdx and runs SourceBytes long into one byte
  /// per character from Dest[DestIdx] on. It stops at a zero byte or at the end of the range. It
  /// returns the number of bytes written, including the terminator when AddNull is set.
  /// </summary>
  internal static int Utf8ToAnsiBytes ([System.Runtime.InteropServices.In] byte[] Dest, int DestIdx, int MaxDestBytes, [System.Runtime.InteropServices.In] byte[] Source, int SourceIdx, int SourceBytes, [System.Runtime.InteropServices.In] bool AddNull) {
    // A null array, or a range that runs past the end of either array, is reported with a message
    // that names the values.
    if (Source == null)
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Source is nil", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7701);
    if (Dest == null)
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Destination is nil", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7702);
    if (DestIdx + MaxDestBytes > (Dest != null ? Dest.Length : 0))
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: DestIdx = " + Borland.Vcl.Units.SysUtils.IntToStr(DestIdx) + ", MaxDestBytes = " + Borland.Vcl.Units.SysUtils.IntToStr(MaxDestBytes) + ", Length(Dest) = " + Borland.Vcl.Units.SysUtils.IntToStr(Dest != null ? Dest.Length : 0), "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7704);
    if (SourceIdx + SourceBytes > (Source != null ? Source.Length : 0))
      Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: SourceIdx = " + Borland.Vcl.Units.SysUtils.IntToStr(SourceIdx) + ", SourceBytes = " + Borland.Vcl.Units.SysUtils.IntToStr(SourceBytes) + ", Length(Source) = " + Borland.Vcl.Units.SysUtils.IntToStr(Source != null ? Source.Length : 0), "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7705);
    int destCount = 0;
    int sourcePos = SourceIdx;
    while (sourcePos < SourceIdx + SourceBytes) {
      uint ch = (uint) Source[sourcePos];
      if (ch == 0U)
        break;
      ++sourcePos;
      // A lead byte with bit 7 set keeps its low 6 bits. If bit 5 is also set, the sequence is
      // read as three bytes and one extra trail byte is folded in first; otherwise it is read as
      // two bytes. C3 A9 gives (0x03 << 6) | 0x29 = 0xE9.
      if (((int) ch & 128) != 0) {
        // Each trail byte is read only after an end-of-range check, and each check has its own
        // message.
        if (sourcePos >= SourceIdx + SourceBytes)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Incomplete multibyte char", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7718);
        ch &= 63U;
        byte trail;
        if (((int) ch & 32) != 0) {
          trail = Source[sourcePos];
          ++sourcePos;
          // A trail byte must have the form 10xxxxxx (top bits 10); any other byte is reported as
          // malformed.
          if (((int) trail & 192) != 128)
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Malformed trail byte or out of range char", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7724);
          if (sourcePos >= SourceIdx + SourceBytes)
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Incomplete multibyte char", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7725);
          ch = ch << 6 | (uint) ((int) trail & 63);
        }
        trail = Source[sourcePos];
        ++sourcePos;
        if (((int) trail & 192) != 128)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669 ("Utf8ToAnsi: Malformed trail byte", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 7730);
        ch = ch << 6 | (uint) ((int) trail & 63);
      }
      // One byte is kept back for the terminator, so with MaxDestBytes 4 at most 3 characters are
      // stored. The character that fails this test has already been consumed from Source.
      if (destCount + 1 >= MaxDestBytes)
        break;
      // Only the low 8 bits of the decoded value are stored, so E2 82 AC (U+20AC) is written as
      // 0xAC.
      Dest[destCount + DestIdx] = (byte) ch;
      ++destCount;
    }
    // The zero goes right after the last stored character and is counted in the result. With
    // MaxDestBytes 0 no terminator is written and the result is 0.
    if (AddNull && MaxDestBytes > 0) {
      if (destCount >= MaxDestBytes)
        destCount = MaxDestBytes - 1;
      Dest[destCount + DestIdx] = (byte) 0;
      ++destCount;
    }
    return destCount;
  }

  /// <summary>
  /// Uses the same marshalling as Utf8ToWS but decodes with Utf8ToAnsiBytes and asks for a
  /// terminator. The returned count, and so the bytes copied to Dest, include that zero byte: C3 A9
  /// with DestLen 8 copies E9 00 and returns 2.
  /// </summary>
  public static int Utf8ToAnsi (System.IntPtr Source, int SrcLen, int SrcOffset, System.IntPtr Dest, int DestLen) {
    int result;
    int length = SrcLen + SrcOffset;
    byte[] localSource = new byte[length < 0 ? 0 : length];
    System.Runtime.InteropServices.Marshal.Copy(Source, localSource, 0, SrcLen + SrcOffset);
    byte[] localDest = new byte[DestLen < 0 ? 0 : DestLen];
    result = JallaRel.IbDac.Units.IBCClasses.Utf8ToAnsiBytes(localDest, 0, DestLen, localSource, SrcOffset, SrcLen, true);
    System.Runtime.InteropServices.Marshal.Copy(localDest, 0, Dest, result);
    return result;
  }

  /// <summary>
  /// Reads a null-terminated UTF-16 string that starts SrcOffset bytes past Source and encodes it
  /// as UTF-8. Copies at most DestLen bytes to Dest and adds no terminator. A zero Source pointer
  /// gives 0 and writes nothing.
  /// </summary>
  public static int WsToUtf8 (System.IntPtr Source, int SrcOffset, System.IntPtr Dest, int DestLen) {
    int n;
    byte[] localSource;
    if (Source == System.IntPtr.Zero)
      n = 0;
    else {
      Source = Source + SrcOffset;
      localSource = System.Text.Encoding.UTF8.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringUni(Source));
      // The copy is capped at DestLen: a 5-byte encoding with DestLen 3 copies 3 bytes and returns
      // 3.
      n = Borland.Vcl.Units.Math.Min(DestLen, localSource != null ? localSource.Length : 0);
      System.Runtime.InteropServices.Marshal.Copy(localSource, 0, Dest, n);
    }
    return n;
  }

  /// <summary>
  /// Works like WsToUtf8 but reads a null-terminated ANSI string. A negative DestLen removes the
  /// limit, so the whole encoding is copied.
  /// </summary>
  public static int AnsiToUtf8 (System.IntPtr Source, int SrcOffset, System.IntPtr Dest, int DestLen) {
    int n;
    byte[] localSource;
    if (Source == System.IntPtr.Zero)
      n = 0;
    else {
      Source = Source + SrcOffset;
      localSource = System.Text.Encoding.UTF8.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Source));
      n = localSource != null ? localSource.Length : 0;
      if (DestLen >= 0 && n > DestLen)
        n = DestLen;
      System.Runtime.InteropServices.Marshal.Copy(localSource, 0, Dest, n);
    }
    return n;
  }

  /// <summary>
  /// Builds a TBcd from a scaled integer, where Value holds the digits and Scale is the count of
  /// digits after the decimal point. Values with no more digits than Scale get the point written
  /// into the text. Longer values are parsed as a plain integer, and the scale is then put into the
  /// BCD's places.
  /// </summary>
  public static Borland.Vcl.TBcd DBDecimalToBcd (long Value, int Scale) {
    Borland.Vcl.TBcd result = default (Borland.Vcl.TBcd);
    result.__Initialize__();
    string valueText = Borland.Vcl.Units.SysUtils.IntToStr(Value);
    // The sign is removed so that digitCount counts only digits, and is added back as a leading
    // minus once the text is built; -5 with Scale 3 becomes "-0.005".
    bool negative = Value < 0L;
    if (negative)
      valueText = valueText.Substring(1);
    // Zero skips the padded form because of the Value != 0 test, and its text stays "0".
    int digitCount = valueText != null ? valueText.Length : 0;
    string bcdText;
    // When the value has no more digits than Scale, the text is built from "0", the current
    // DecimalSeparator, zeros and then the digits, Scale + 2 characters long before any minus sign. Value 5 with Scale 3
    // gives "0.005".
    if (digitCount <= Scale && Value != 0L) {
      bcdText = string.Empty.PadRight(Scale + 2);
      // Position 2 holds the separator. Positions after Scale - digitCount + 2 take the digits in
      // order, and the rest are zeros.
      for (int j = 1; j <= Scale + 2; j++) {
        if (j == 2)
          Borland.Delphi.Units.System.__ncafe2d68e7e29d260da0ace1 (ref bcdText, j - 1, Borland.Vcl.Units.SysUtils.DecimalSeparator[0]);
        else if (j > Scale - digitCount + 2)
          Borland.Delphi.Units.System.__ncafe2d68e7e29d260da0ace1 (ref bcdText, j - 1, valueText[j - (Scale - digitCount + 2) - 1]);
        else
          Borland.Delphi.Units.System.__ncafe2d68e7e29d260da0ace1 (ref bcdText, j - 1, '0');
      }
    } else
      bcdText = valueText;
    if (negative)
      bcdText = "-" + bcdText;
    result = Borland.Vcl.Units.FMTBcd.StrToBcd(bcdText);
    result.__nc8d204cec111633a37a5c28c();
    // When Value has more digits than Scale, the text has no decimal point. Scale is then ORed
    // into SignSpecialPlaces, byte 1 of the TBcd bytes, to set the places, so 12345 with Scale 2
    // reads as 123.45. When the counts are equal, both steps run. A Scale of 0 skips this step and
    // leaves an integer.
    if (digitCount >= Scale && Scale > 0) {
      byte[] Bytes = Borland.Vcl.TBcd.ToBytes(result);
      Bytes[1] = (byte) ((uint) ((uint) result.SignSpecialPlaces | (uint) (byte) Scale));
      result = Borland.Vcl.TBcd.FromBytes(Bytes);
      result.__nc8d204cec111633a37a5c28c();
    }
    return result;
  }

  /// <summary>
  /// Empty hook that the static constructor calls last.
  /// </summary>
  public static void Initialization () {}
}
}
