/*
 * Holds shared helpers for the OCI layer: numeric codes for data types and properties,
 * process-wide precision and format defaults, and conversions of row ids, dates and timestamps
 * between their binary form and text or TDateTime. It also reads table names from SQL, quotes
 * names and splits connect strings. The static constructor sets the defaults, runs the class
 * constructors of the units it depends on, passes Finalization to a DelphiSystem member, and calls
 * InitializeCallbacks last. InitializeCallbacks copies byte blocks into unmanaged memory and
 * writes into each one a native pointer to a managed delegate, so native OCI calls can reach
 * OCICallbackDefine, OCICallbackInBind, OCICallbackOutBind, OCICallbackFailover and
 * OCICallbackChangeNotify. These callbacks and WndProc turn a GC handle into its owning object and
 * forward the call to it. Finalization frees what InitializeCallbacks allocated, so it depends on
 * InitializeCallbacks having run first.
 */
using Borland.Delphi;
using Borland.Vcl;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Odac.Units
{
    /// <summary>
    /// Has only static members, so every field below is one copy shared by all callers in the
    /// process.
    /// </summary>
    public sealed class OraClasses
    {
        /// <summary>
        /// Data type codes run from 100 up to 123. dtBLOBLocator and dtCLOBLocator at the end reuse
        /// 102 and 103, so they are aliases of dtOraBlob and dtOraClob and compare equal to them.
        /// </summary>
        public const byte dtRowId = 100;
        public const byte dtCursor = 101;
        public const byte dtOraBlob = 102;
        public const byte dtOraClob = 103;
        public const byte dtBFILE = 104;
        public const byte dtCFILE = 105;
        public const byte dtLabel = 106;
        public const byte dtFixedChar = 107;
        public const byte dtUndefined = 108;
        public const byte dtTimeStamp = 109;
        public const byte dtTimeStampTZ = 110;
        public const byte dtTimeStampLTZ = 111;
        public const byte dtIntervalYM = 112;
        public const byte dtIntervalDS = 113;
        public const byte dtURowId = 114;
        public const byte dtNumber = 115;
        public const byte dtXML = 116;
        public const byte dtFixedWideChar = 117;
        public const byte dtBFloat = 118;
        public const byte dtBDouble = 119;
        public const byte dtNString = 120;
        public const byte dtNWideString = 121;
        public const byte dtNClob = 122;
        public const byte dtWideOraClob = 123;
        public const byte dtBLOBLocator = 102;
        public const byte dtCLOBLocator = 103;
        /// <summary>
        /// prOCIBase is 1000 and each code after it is one higher, so prNonBlocking is prOCIBase +
        /// 1 and prUseDefaultDataTypes is prOCIBase + 56. A new code needs a value that no other
        /// code uses.
        /// </summary>
        public const ushort prOCIBase = 1000;
        public const ushort prNonBlocking = 1001;
        public const ushort prThreadSafety = 1002;
        public const ushort prAutoClose = 1003;
        public const ushort prErrorOffset = 1004;
        public const ushort prFieldsAsString = 1005;
        public const ushort prDateFormat = 1006;
        public const ushort prDeferredLobRead = 1007;
        public const ushort prConnectMode = 1008;
        public const ushort prCharLength = 1009;
        public const ushort prCacheLobs = 1010;
        public const ushort prEnableIntegers = 1011;
        public const ushort prInternalName = 1012;
        public const ushort prScrollableCursor = 1013;
        public const ushort prStoreRowId = 1014;
        public const ushort prCharset = 1015;
        public const ushort prDateLanguage = 1016;
        public const ushort prTimeStampFormat = 1017;
        public const ushort prTimeStampTZFormat = 1018;
        public const ushort prRawAsString = 1019;
        public const ushort prNumberAsString = 1020;
        public const ushort prNumericCharacters = 1021;
        public const ushort prEnableNumbers = 1022;
        public const ushort prUseUnicode = 1023;
        public const ushort prIntegerPrecision = 1024;
        public const ushort prFloatPrecision = 1025;
        public const ushort prTemporaryLobUpdate = 1026;
        public const ushort prDisconnectMode = 1027;
        public const ushort prInactiveTimeout = 1028;
        public const ushort prResumeTimeout = 1029;
        public const ushort prTransactionName = 1030;
        public const ushort prConnectionTimeOut = 1031;
        public const ushort prHasObjectFields = 1032;
        public const ushort prStatementCache = 1033;
        public const ushort prStatementCacheSize = 1034;
        public const ushort prEnabled = 1035;
        public const ushort prTimeout = 1036;
        public const ushort prPersistent = 1037;
        public const ushort prOperations = 1038;
        public const ushort prPrefetchRows = 1039;
        public const ushort prTransactionResume = 1040;
        public const ushort prRollbackSegment = 1041;
        public const ushort prHomeName = 1042;
        public const ushort prDirect = 1043;
        public const ushort prClientIdentifier = 1044;
        public const ushort prOptimizerMode = 1045;
        public const ushort prUseOCI7 = 1046;
        public const ushort prSchema = 1047;
        public const ushort prEnableSQLTimeStamp = 1048;
        public const ushort prIntervalAsString = 1049;
        public const ushort prSmallintPrecision = 1050;
        public const ushort prLargeintPrecision = 1051;
        public const ushort prBCDPrecision = 1052;
        public const ushort prFmtBCDPrecision = 1053;
        public const ushort prCheckParamHasDefault = 1054;
        public const ushort prUseResultParams = 1055;
        public const ushort prUseDefaultDataTypes = 1056;
        /// <summary>
        /// Length of the long row id text. RowId7ToString, RowId8ToString and RowId81ToString build
        /// it from 6 + 3 + 6 + 3 = 18 base-64 characters.
        /// </summary>
        public const byte RowIdSize = 18;
        /// <summary>
        /// The static constructor sets this to int.MaxValue (2147483647).
        /// </summary>
        public static int MaxBlobSize;
        public const byte MaxTransactionIdLength = 64;
        /// <summary>
        /// The static constructor sets SmallintPrecision to 0, IntegerPrecision to 9,
        /// LargeIntPrecision to 0 and FloatPrecision to 15.
        /// </summary>
        public static int SmallintPrecision;
        public static int IntegerPrecision;
        public static int LargeIntPrecision;
        public static int FloatPrecision;
        /// <summary>
        /// Precision settings stored as "precision,scale" text, defaulting to "14,4" and "38,38".
        /// GetPrecAndScale turns text of this shape into two integers.
        /// </summary>
        public static string BCDPrecision;
        public static string FmtBCDPrecision;
        /// <summary>
        /// The static constructor sets EnableWideOraClob to true and RemoveCRInStringLiterals to
        /// false. InitializeCallbacks sets UseOCI7ProcDesc to false.
        /// </summary>
        public static bool EnableWideOraClob;
        public static bool RemoveCRInStringLiterals;
        public static bool UseOCI7ProcDesc;
        /// <summary>
        /// GetTimeFormat fills this from the calling thread's locale, falling back to
        /// SysUtils.LongTimeFormat.
        /// </summary>
        public static string TimeFormat;
        /// <summary>
        /// InitializeCallbacks sets the count to 0 and creates hLockConnectCount at the same time.
        /// Finalization frees the critical section.
        /// </summary>
        internal static int ActiveConnectionsCount;
        internal static TCriticalSection hLockConnectCount;
        /// <summary>
        /// Unmanaged blocks that hold copies of the byte arrays below. InitializeCallbacks
        /// allocates and fills them, and Finalization releases each one with FreeHGlobal.
        /// </summary>
        internal static IntPtr OCICallbackDefinePtr;
        internal static IntPtr OCICallbackInBindPtr;
        internal static IntPtr OCICallbackOutBindPtr;
        internal static IntPtr OCICallbackFailoverPtr;
        internal static IntPtr OCICallbackChangeNotifyPtr;
        /// <summary>
        /// Normal GC handles that keep each callback delegate reachable, so the native pointers
        /// written into the blocks above stay valid. Finalization frees them.
        /// </summary>
        internal static GCHandle HOCICallbackDefine;
        internal static GCHandle HOCICallbackInBind;
        internal static GCHandle HOCICallbackOutBind;
        internal static GCHandle HOCICallbackFailover;
        internal static GCHandle HOCICallbackChangeNotify;
        internal static GCHandle HWndProc;
        /// <summary>
        /// Window class description built in the static constructor, with WndProc as its procedure
        /// and "ODACUtilWnd" as its class name. HWndProc keeps the WndProc delegate alive.
        /// </summary>
        internal static tagWNDCLASS WndClass;
        /// <summary>
        /// Starts at zero in the static constructor. Finalization frees it only when it is
        /// non-zero.
        /// </summary>
        internal static IntPtr GlobalBuf;
        /// <summary>
        /// Each array is copied byte for byte into its matching Ptr block. Its length (52, 52, 56,
        /// 40 or 44) must match the AllocHGlobal size and the patch offset used in
        /// InitializeCallbacks.
        /// </summary>
        internal static byte[] OCICallbackDefineCode;
        internal static byte[] OCICallbackInBindCode;
        internal static byte[] OCICallbackOutBindCode;
        internal static byte[] OCICallbackFailoverCode;
        internal static byte[] OCISubscriptionNotifyCode;
        /// <summary>
        /// Order matters: defaults come first, then WndClass and the byte arrays, then the class
        /// constructors of the dependent units, then the finalization handler, and
        /// InitializeCallbacks runs last because it needs the byte arrays and the other units'
        /// state.
        /// </summary>
        static OraClasses()
        {
            RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            OraClasses.MaxBlobSize = 2147483647;
            OraClasses.SmallintPrecision = 0;
            OraClasses.IntegerPrecision = 9;
            OraClasses.LargeIntPrecision = 0;
            OraClasses.FloatPrecision = 15;
            OraClasses.BCDPrecision = "14,4";
            OraClasses.FmtBCDPrecision = "38,38";
            OraClasses.EnableWideOraClob = true;
            OraClasses.RemoveCRInStringLiterals = false;
            // Only lpfnWndProc and lpszClassName hold real values. Every other field is zero,
            // IntPtr.Zero or an empty menu name.
            tagWNDCLASS b;
            b.style = 0u;
            b.lpfnWndProc = new TFNWndProc(OraClasses.WndProc);
            b.cbClsExtra = 0;
            b.cbWndExtra = 0;
            b.hInstance = IntPtr.Zero;
            b.hIcon = IntPtr.Zero;
            b.hCursor = IntPtr.Zero;
            b.hbrBackground = IntPtr.Zero;
            b.lpszMenuName = "";
            b.lpszClassName = "ODACUtilWnd";
            OraClasses.WndClass = b;
            OraClasses.GlobalBuf = IntPtr.Zero;
            // The arrays are assigned here, before InitializeCallbacks at the end of this
            // constructor reads them. Until then the Ptr blocks do not exist.
            OraClasses.OCICallbackDefineCode = new byte[]
            {
                85, 139, 236, 81, 139, 69, 36, 80, 139, 69, 32, 80, 139, 69, 28, 80, 139, 69, 24, 80,
                139, 69, 20, 80, 139, 69, 16, 80, 139, 69, 12, 80, 139, 69, 8, 80, 184, 0, 0, 0,
                0, 255, 208, 137, 69, 252, 139, 69, 252, 89, 93, 195
            };
            OraClasses.OCICallbackInBindCode = new byte[]
            {
                85, 139, 236, 81, 139, 69, 36, 80, 139, 69, 32, 80, 139, 69, 28, 80, 139, 69, 24, 80,
                139, 69, 20, 80, 139, 69, 16, 80, 139, 69, 12, 80, 139, 69, 8, 80, 184, 0, 0, 0,
                0, 255, 208, 137, 69, 252, 139, 69, 252, 89, 93, 195
            };
            OraClasses.OCICallbackOutBindCode = new byte[]
            {
                85, 139, 236, 81, 139, 69, 40, 80, 139, 69, 36, 80, 139, 69, 32, 80, 139, 69, 28, 80,
                139, 69, 24, 80, 139, 69, 20, 80, 139, 69, 16, 80, 139, 69, 12, 80, 139, 69, 8, 80,
                184, 0, 0, 0, 0, 255, 208, 137, 69, 252, 139, 69, 252, 89, 93, 195
            };
            OraClasses.OCICallbackFailoverCode = new byte[]
            {
                85, 139, 236, 81, 139, 69, 24, 80, 139, 69, 20, 80, 139, 69, 16, 80, 139, 69, 12, 80,
                139, 69, 8, 80, 184, 0, 0, 0, 0, 255, 208, 137, 69, 252, 139, 69, 252, 89, 93, 195
            };
            OraClasses.OCISubscriptionNotifyCode = new byte[]
            {
                85, 139, 236, 81, 139, 69, 28, 80, 139, 69, 24, 80, 139, 69, 20, 80, 139, 69, 16, 80,
                139, 69, 12, 80, 139, 69, 8, 80, 184, 0, 0, 0, 0, 255, 208, 137, 69, 252, 139, 69,
                252, 89, 93, 195
            };
            // Makes the class constructors of these units run now, in this order, before
            // Finalization is registered and before any callback is created.
            RuntimeHelpers.RunClassConstructor(typeof(DelphiSystem).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(WinUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(FMTBcd).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(SqlTimSt).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraNet.Units.OraNet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(SyncObjs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraError).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ComObj).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraObjects).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(OraParser).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            // Finalization is wrapped in a _FinalizeHandler and passed to a DelphiSystem member
            // before InitializeCallbacks allocates the handles and blocks that Finalization later
            // frees.
            DelphiSystem.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(OraClasses.Finalization));
            // Must stay after the byte arrays are assigned, because it copies them into unmanaged
            // memory.
            OraClasses.InitializeCallbacks();
        }
        /// <summary>
        /// Forwards to OraCall.InitOCI. OCIFinish below is its counterpart and forwards to
        /// OraCall.FinishOCI.
        /// </summary>
        public static void OCIInit()
        {
            OraCall.InitOCI();
        }
        public static void OCIFinish()
        {
            OraCall.FinishOCI();
        }
        /// <summary>
        /// Shifts the value right by one byte, at most once, but only when it is non-zero and its
        /// low byte is zero. For example, 0x1200 becomes 0x12, 0x120000 becomes 0x1200, and 0x1234
        /// and 0 stay as they are.
        /// </summary>
        internal static uint Shift(uint Value)
        {
            uint result = Value;
            if (result != 0 && (result & 255u) == 0u)
            {
                result >>= 8;
            }
            return result;
        }
        /// <summary>
        /// Returns the two bytes with the most significant byte first, whatever the machine's byte
        /// order, so 0x1234 gives {0x12, 0x34}.
        /// </summary>
        internal static byte[] Reverse2(ushort Value)
        {
            byte[] result = new byte[2];
            result[0] = (byte)(Value >> 8);
            result[1] = (byte)Value;
            return result;
        }
        /// <summary>
        /// Returns the four bytes with the most significant byte first, so 0x12345678 gives {0x12,
        /// 0x34, 0x56, 0x78}. The row id encoders rely on this order.
        /// </summary>
        internal static byte[] Reverse4(uint Value)
        {
            byte[] result = new byte[4];
            result[0] = (byte)(Value >> 24);
            result[1] = (byte)(Value >> 16);
            result[2] = (byte)(Value >> 8);
            result[3] = (byte)Value;
            return result;
        }
        /// <summary>
        /// Encodes the first Count bytes as 6-bit digits using the standard base-64 alphabet, with
        /// no padding characters. A negative Shift acts as leading zero bits. For example,
        /// {0,0,0,1} with Shift -4 gives "AAAAAB", and {0,5} with Shift -2 gives "AAF".
        /// </summary>
        internal static string BytesTo64BaseString(byte[] Bytes, int Count, int Shift)
        {
            string result = "";
            // Shift -4 gives bitShift 6: the first byte yields its top 2 bits as one digit and its
            // low 6 bits as another. Shift -2 gives bitShift 4, and Shift 0 gives 2, the usual
            // base-64 grouping. So 4 bytes with Shift -4 make 6 digits (36 bits), and 2 bytes with
            // Shift -2 make 3 digits (18 bits).
            int bitShift = 2 - Shift;
            // 255 means that no bits are waiting to be written. Real pending values are at most
            // 63, so the marker cannot be confused with one.
            byte highBits = 255;
            for (int index = 0; index < Count; index++)
            {
                byte value = Bytes[index];
                // Takes the byte's top bits and ORs in any bits carried from the previous byte to
                // complete a 6-bit digit.
                byte digit = (byte)(value >> bitShift);
                if (highBits != 255)
                {
                    digit = (byte)(digit | highBits);
                }
                result += "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"[digit];
                // Keeps the low bitShift bits of this byte and moves them up, so the next byte's
                // top bits fill the rest of the next digit.
                highBits = (byte)((value & (255 >> (8 - bitShift))) << (6 - bitShift));
                // After a shift of 6 the leftover bits already form a full digit, so it is written
                // at once and the cycle starts again at 2.
                if (bitShift == 6)
                {
                    result += "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"[highBits];
                    highBits = 255;
                    bitShift = 2;
                }
                else
                {
                    bitShift += 2;
                }
            }
            // Writes any leftover bits as a final digit, without "=" padding. One byte 0xFF with
            // Shift 0 gives "/w".
            if (highBits != 255)
            {
                result += "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"[highBits];
            }
            return result;
        }
        /// <summary>
        /// A zero in rd.rcs4 selects the short form: Shift(rcs7) as 8 hex digits, Shift(rcs8) as 4,
        /// and rd.rcs5 as 4, joined by dots. Otherwise it builds the 18-character form from
        /// rd.rcs4, rd.rcs5, Shift(rcs7) and Shift(rcs8). Each of these is reversed to
        /// most-significant-first order and encoded with 4 or 2 leading zero bits.
        /// </summary>
        internal static string RowId7ToString(PRowId7 RowId)
        {
            string result;
            byte[] bytes;
            if (RowId.rd.rcs4 == 0u)
            {
                result = SysUtils.IntToHex((long)(ulong)OraClasses.Shift(RowId.rcs7), 8) + "." + SysUtils.IntToHex((long)(ulong)OraClasses.Shift(RowId.rcs8), 4) + "." + SysUtils.IntToHex((int)RowId.rd.rcs5, 4);
            }
            else
            {
                bytes = OraClasses.Reverse4(RowId.rd.rcs4);
                result = OraClasses.BytesTo64BaseString(bytes, 4, -4);
                bytes = OraClasses.Reverse2(RowId.rd.rcs5);
                result += OraClasses.BytesTo64BaseString(bytes, 2, -2);
                bytes = OraClasses.Reverse4(OraClasses.Shift(RowId.rcs7));
                result += OraClasses.BytesTo64BaseString(bytes, 4, -4);
                // The result of Shift is narrowed to ushort here, so only its low 16 bits are
                // encoded.
                bytes = OraClasses.Reverse2((ushort)OraClasses.Shift(RowId.rcs8));
                result += OraClasses.BytesTo64BaseString(bytes, 2, -2);
            }
            return result;
        }
        /// <summary>
        /// Same layout as RowId7ToString, but for this structure. A zero ridobjnum selects the
        /// dotted hex form "block.slot.file", and Shift is applied only in that form. The
        /// 18-character form encodes ridobjnum, ridfilenum, ridblocknum and ridslotnum unchanged.
        /// </summary>
        internal static string RowId8ToString(PRowId8 RowId)
        {
            string text;
            byte[] bytes;
            if (RowId.ridobjnum == 0u)
            {
                text = SysUtils.IntToHex((long)(ulong)OraClasses.Shift(RowId.ridblocknum), 8) + "." + SysUtils.IntToHex((long)(ulong)OraClasses.Shift(RowId.ridslotnum), 4) + "." + SysUtils.IntToHex((int)RowId.ridfilenum, 4);
            }
            else
            {
                bytes = OraClasses.Reverse4(RowId.ridobjnum);
                text = OraClasses.BytesTo64BaseString(bytes, 4, -4);
                bytes = OraClasses.Reverse2(RowId.ridfilenum);
                text += OraClasses.BytesTo64BaseString(bytes, 2, -2);
                bytes = OraClasses.Reverse4(RowId.ridblocknum);
                text += OraClasses.BytesTo64BaseString(bytes, 4, -4);
                bytes = OraClasses.Reverse2(RowId.ridslotnum);
                text += OraClasses.BytesTo64BaseString(bytes, 2, -2);
            }
            return text;
        }
        /// <summary>
        /// Works on the structure's stored bytes. The short form reverses each field before
        /// BitConverter reads it, so on a little-endian machine a block field that reads as
        /// 0x01000000 prints as 00000001.
        /// </summary>
        internal static string RowId81ToString(PRowid81 RowIdPtr)
        {
            string result;
            if (RowIdPtr.ridobjnum == 0u)
            {
                int blockNum = BitConverter.ToInt32(OraClasses.Reverse4(RowIdPtr.ridblocknum), 0);
                int slotNum = BitConverter.ToInt16(OraClasses.Reverse2(RowIdPtr.ridslotnum), 0);
                int fileNum = BitConverter.ToInt16(OraClasses.Reverse2(RowIdPtr.ridfilenum), 0);
                result = SysUtils.IntToHex(blockNum, 8) + "." + SysUtils.IntToHex(slotNum, 4) + "." + SysUtils.IntToHex(fileNum, 4);
            }
            else
            {
                // The long form skips byte 0 and copies 4, 2, 4 and 2 bytes from offsets 1, 5, 7
                // and 11 exactly as they lie in memory, with no Reverse step. The buffer is
                // reused, but only the bytes just copied are encoded.
                byte[] bytes = new byte[4];
                Marshal.Copy((IntPtr)((int)(IntPtr)RowIdPtr + 1), bytes, 0, 4);
                result = OraClasses.BytesTo64BaseString(bytes, 4, -4);
                Marshal.Copy((IntPtr)((int)(IntPtr)RowIdPtr + 5), bytes, 0, 2);
                result += OraClasses.BytesTo64BaseString(bytes, 2, -2);
                Marshal.Copy((IntPtr)((int)(IntPtr)RowIdPtr + 7), bytes, 0, 4);
                result += OraClasses.BytesTo64BaseString(bytes, 4, -4);
                Marshal.Copy((IntPtr)((int)(IntPtr)RowIdPtr + 11), bytes, 0, 2);
                result += OraClasses.BytesTo64BaseString(bytes, 2, -2);
            }
            return result;
        }
        /// <summary>
        /// Skips the first byte and encodes the remaining Length - 1 bytes with Shift 0, which is
        /// plain base 64 without padding, after a "*". With Length 4, three bytes become four
        /// digits, for five characters in all.
        /// </summary>
        internal static string URowIdToString(PRowid81 RowIdPtr, int Length)
        {
            int size = Length - 1;
            byte[] bytes = new byte[size < 0 ? 0 : size];
            Marshal.Copy((IntPtr)((int)(IntPtr)RowIdPtr + 1), bytes, 0, Length - 1);
            return "*" + OraClasses.BytesTo64BaseString(bytes, Length - 1, 0);
        }
        /// <summary>
        /// Reads 7 bytes: century + 100, year in century + 100, month, day, then hour, minute and
        /// second each stored plus one. DateTimeToOraDate writes this same layout.
        /// </summary>
        public static TDateTime OraDateToDateTime(IntPtr Buf)
        {
            byte[] dateBytes = new byte[7];
            Marshal.Copy(Buf, dateBytes, 0, 7);
            // The year is (b0 - 100) * 100 + b1 - 100, so bytes 119 and 150 give 19 * 100 + 50 =
            // 1950. Abs keeps the year positive when the bytes give a negative value.
            TDateTime date = SysUtils.EncodeDate((ushort)System.Math.Abs((dateBytes[0] - 100) * 100 + dateBytes[1] - 100), (ushort)dateBytes[2], (ushort)dateBytes[3]);
            // The time bytes are stored plus one, so 11, 31 and 1 mean 10:30:00. Milliseconds are
            // always 0.
            TDateTime time = SysUtils.EncodeTime((ushort)(dateBytes[4] - 1), (ushort)(dateBytes[5] - 1), (ushort)(dateBytes[6] - 1), (ushort)0);
            TDateTime result;
            // A TDateTime below zero counts its time of day as a fraction away from zero, so the
            // time is subtracted there. A date of -1 with 06:00 becomes -1.25, not -0.75.
            if (date < (TDateTime)0)
            {
                result = (TDateTime)(date - time);
            }
            else
            {
                result = (TDateTime)(date + time);
            }
            return result;
        }
        public static double OraDateToMSecs(IntPtr Buf)
        {
            // Converts through OraDateToDateTime and a timestamp. A result that is infinite or NaN
            // is reported as OverflowException rather than returned.
            double result = (double)SysUtils.TimeStampToMSecs(SysUtils.DateTimeToTimeStamp(OraClasses.OraDateToDateTime(Buf)));
            if (double.IsInfinity(result) || double.IsNaN(result))
            {
                throw new OverflowException();
            }
            return result;
        }
        /// <summary>
        /// The reverse of OraDateToDateTime: century and year in century each get 100 added, and
        /// time fields get one added. The year 1950 becomes bytes 119 and 150, and milliseconds are
        /// dropped. Only 7 of the 8 array bytes are copied, so Buf needs 7 bytes.
        /// </summary>
        public static void DateTimeToOraDate(TDateTime DateTime, IntPtr Buf)
        {
            ushort year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0, msec = 0;
            byte[] dateBytes = new byte[8];
            SysUtils.DecodeDate(DateTime, out year, out month, out day);
            SysUtils.DecodeTime(DateTime, out hour, out minute, out second, out msec);
            dateBytes[0] = (byte)(year / 100u + 100u);
            dateBytes[1] = (byte)(year % 100u + 100u);
            dateBytes[2] = (byte)month;
            dateBytes[3] = (byte)day;
            dateBytes[4] = (byte)(hour + 1);
            dateBytes[5] = (byte)(minute + 1);
            dateBytes[6] = (byte)(second + 1);
            Marshal.Copy(dateBytes, 0, Buf, 7);
        }
        public static void MSecsToOraDate(double MSecs, IntPtr Buf)
        {
            // The reverse of OraDateToMSecs: milliseconds go through a timestamp to a TDateTime
            // and then through DateTimeToOraDate, so parts smaller than a second are lost.
            OraClasses.DateTimeToOraDate(MemUtils.TimeStampToDateTime(SysUtils.MSecsToTimeStamp(DelphiSystem.__nc995c433d07adee8dfab3c3e(MSecs))), Buf);
        }
        /// <summary>
        /// A null OraTimeStamp gives SqlTimSt.NullSQLTimeStamp. Otherwise Year is filled directly,
        /// while month, day and the time parts pass through byte locals, because GetDate and
        /// GetTime take bytes, and are then assigned to the record.
        /// </summary>
        public static void OraTimeStampToSQLTimeStamp(TOraTimeStamp OraTimeStamp, ref TSQLTimeStamp SQLTimeStamp)
        {
            if (OraTimeStamp.IsNull)
            {
                SQLTimeStamp = SqlTimSt.NullSQLTimeStamp;
            }
            else
            {
                byte month = 0;
                byte day = 0;
                OraTimeStamp.GetDate(ref SQLTimeStamp.Year, ref month, ref day);
                SQLTimeStamp.Month = month;
                SQLTimeStamp.Day = day;
                byte hour = 0;
                byte minute = 0;
                byte second = 0;
                uint fractions = 0;
                OraTimeStamp.GetTime(ref hour, ref minute, ref second, ref fractions);
                SQLTimeStamp.Hour = hour;
                SQLTimeStamp.Minute = minute;
                SQLTimeStamp.Second = second;
                // Fractions are divided by 1,000,000 and truncated, so 123456789 becomes 123.
                // SQLTimeStampToOraTimeStamp multiplies back, so the round trip gives 123000000.
                SQLTimeStamp.Fractions = fractions / 1000000u;
            }
        }
        /// <summary>
        /// Only a record with every field zero sets IsNull. Any non-zero field builds a value
        /// instead, with the other fields cast to byte and Fractions multiplied by 1,000,000.
        /// </summary>
        public static void SQLTimeStampToOraTimeStamp(TOraTimeStamp OraTimeStamp, [In] TSQLTimeStamp SQLTimeStamp)
        {
            if (SQLTimeStamp.Year == 0 && SQLTimeStamp.Month == 0 && SQLTimeStamp.Day == 0 && SQLTimeStamp.Hour == 0 && SQLTimeStamp.Minute == 0 && SQLTimeStamp.Second == 0 && SQLTimeStamp.Fractions == 0u)
            {
                OraTimeStamp.IsNull = true;
            }
            else
            {
                OraTimeStamp.Construct(SQLTimeStamp.Year, (byte)SQLTimeStamp.Month, (byte)SQLTimeStamp.Day, (byte)SQLTimeStamp.Hour, (byte)SQLTimeStamp.Minute, (byte)SQLTimeStamp.Second, SQLTimeStamp.Fractions * 1000000u, "");
            }
        }
        /// <summary>
        /// Fills TablesInfo with the tables and aliases found in SQL and returns how many entries
        /// it added. The parser skips blanks and comments. After lexem 50, it walks to lexem 24 at
        /// bracket depth zero, then reads the list that follows, entry by entry, for as long as
        /// entries are separated by ",".
        /// </summary>
        public static int GetTablesInfo(string SQL, TCRTablesInfo TablesInfo)
        {
            int count = 0;
            // TablesInfo is cleared first, so the returned count equals the number of entries it
            // holds afterwards.
            TablesInfo.Clear();
            TOraParser parser = new TOraParser(SQL);
            TablesInfo.BeginUpdate();
            parser.OmitBlank = true;
            parser.OmitComment = true;
            try
            {
                // If ToLexem(50) returns 0, TablesInfo stays empty and the method returns 0.
                if (parser.ToLexem(50) != 0)
                {
                    // First pass: a depth counter goes up on "(" and down on ")" among lexems of
                    // kind -102. Lexem 24 stops the pass only at depth 0, so one inside brackets
                    // is passed over. Lexem 0 ends the input and skips the second pass.
                    int brackets = 0;
                    string text;
                    int lex;
                    do
                    {
                        lex = parser.GetNext(out text);
                        if (lex == -102)
                        {
                            if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, "(") == 0)
                            {
                                brackets++;
                            }
                            else if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ")") == 0)
                            {
                                brackets--;
                            }
                        }
                        if (lex == 24 && brackets == 0)
                        {
                            break;
                        }
                    }
                    while (lex != 0);
                    // Second pass. Each entry is either a name (lexem -103 or one of the listed
                    // codes), optionally followed by ".part", "@link" and an alias, or a bracketed
                    // group that is skipped.
                    if (lex != 0)
                    {
                        do
                        {
                            lex = parser.GetNext(out text);
                            if (lex == -103 || lex == 11 || lex == 15 || lex == 19 || lex == 26 || lex == 40 || lex == 42 || lex == 47 || lex == 48 || lex == 54)
                            {
                                // The first part is kept. A following "." adds the next part,
                                // which must be another name-kind lexem. If it is not, the whole
                                // scan stops without adding this entry.
                                string tableName = text;
                                parser.GetNext(out text);
                                if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ".") == 0)
                                {
                                    tableName += text;
                                    int nameLex = parser.GetNext(out text);
                                    if (!(nameLex == -103 || nameLex == 11 || nameLex == 15 || nameLex == 19 || nameLex == 26 || nameLex == 40 || nameLex == 42 || nameLex == 47 || nameLex == 48 || nameLex == 54))
                                    {
                                        break;
                                    }
                                    tableName += text;
                                }
                                else
                                {
                                    // Without a dot, the token is pushed back so that the GetNext
                                    // below reads it again as the "@" or alias candidate.
                                    parser.Back();
                                }
                                lex = parser.GetNext(out text);
                                if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, "@") == 0)
                                {
                                    // A "@" followed by a -103 lexem starts a link name. Anything
                                    // else after "@" is pushed back.
                                    if (parser.GetNext(out text) == -103)
                                    {
                                        tableName += "@";
                                        lex = -103;
                                        while (true)
                                        {
                                            int previousLex = lex;
                                            string previousText = text;
                                            tableName += text;
                                            lex = parser.GetNext(out text);
                                            if (lex == -103 && DelphiSystem.__n5c13c701d68c16d38d30a747(previousText, ".") == 0)
                                            {
                                                continue;
                                            }
                                            if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ".") != 0 || previousLex != -103)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        parser.Back();
                                    }
                                }
                                string alias;
                                // A -103 lexem here becomes the alias, and the token after it is
                                // read so that text holds the separator tested by the loop
                                // condition. Otherwise text already holds that separator and the
                                // alias is empty.
                                if (lex == -103)
                                {
                                    alias = text;
                                    parser.GetNext(out text);
                                }
                                else
                                {
                                    alias = "";
                                }
                                TCRTableInfo tableInfo = TablesInfo.Add();
                                // Both the table name and the alias pass through NormalizeName
                                // with false before they are stored.
                                tableInfo.TableName = TOCITableInfo.cf.me.NormalizeName(tableName, false);
                                tableInfo.TableAlias = TOCITableInfo.cf.me.NormalizeName(alias, false);
                                count++;
                                continue;
                            }
                            // A bracketed group is skipped up to its matching ")" using its own
                            // depth count. The token after it is read, and if that token is not
                            // ",", one more is read, so a single word after the group is passed
                            // over.
                            if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, "(") == 0)
                            {
                                brackets = 0;
                                while (parser.GetNext(out text) != 0 && (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ")") != 0 || brackets > 0))
                                {
                                    if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, "(") == 0)
                                    {
                                        brackets++;
                                    }
                                    else if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ")") == 0)
                                    {
                                        brackets--;
                                    }
                                }
                                if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ")") == 0)
                                {
                                    parser.GetNext(out text);
                                }
                                if (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ",") != 0)
                                {
                                    parser.GetNext(out text);
                                }
                            }
                            else
                            {
                                // Any other token ends the list without adding an entry.
                                break;
                            }
                        }
                        while (DelphiSystem.__n5c13c701d68c16d38d30a747(text, ",") == 0);
                    }
                }
            }
            finally
            {
                // EndUpdate and parser.Free run even when parsing throws. BeginUpdate is called
                // before the try, so EndUpdate always pairs with it.
                TablesInfo.EndUpdate();
                parser.Free();
            }
            return count;
        }
        /// <summary>
        /// "14,4" gives precision 14 and scale 4, " 38 , 38 " gives 38 and 38 after trimming, and
        /// "9" gives 9 with scale 0. StrToInt raises an error on a part that is not an integer,
        /// including an empty part as in "14,".
        /// </summary>
        internal static void GetPrecAndScale([In] string Value, ref int Precision, ref int Scale)
        {
            int commaPos = DelphiSystem.Pos(",", Value);
            if (commaPos > 0)
            {
                Precision = SysUtils.StrToInt(SysUtils.Trim(DelphiSystem.__n96faef23f3f411bd0cf79c45(Value, 1, commaPos - 1)));
                Scale = SysUtils.StrToInt(SysUtils.Trim(DelphiSystem.__n96faef23f3f411bd0cf79c45(Value, commaPos + 1, (Value?.Length ?? 0) - commaPos)));
                return;
            }
            Precision = SysUtils.StrToInt(SysUtils.Trim(Value));
            Scale = 0;
        }
        /// <summary>
        /// fo_ctx is a GC handle whose target must be the TOCIConnection. For event code 1, every
        /// NLS parameter marked IsUserDefined is set again on the connection, over all
        /// TNlsParamType values. Then FOnFailover, if assigned, may set retry: true returns 25410,
        /// otherwise the result stays 0.
        /// </summary>
        internal static int OCICallbackFailover(IntPtr svchp, IntPtr envhp, IntPtr fo_ctx, uint fo_type, uint fo_event)
        {
            TOCIConnection connection = MemUtils.GetGCHandleTarget(fo_ctx) as TOCIConnection;
            if (connection == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 2034);
            }
            int result = 0;
            if (fo_event == 1u)
            {
                foreach (TNlsParamType paramType in Enum.GetValues(typeof(TNlsParamType)))
                {
                    if (connection.FNlsParams[(int)paramType].IsUserDefined)
                    {
                        connection.SetNlsParameter(connection.FNlsParams[(int)paramType].Name, connection.FNlsParams[(int)paramType].Value);
                    }
                }
            }
            if (connection.FOnFailover != null)
            {
                bool retry = false;
                connection.FOnFailover(fo_event, fo_type, ref retry);
                if (retry)
                {
                    result = 25410;
                }
            }
            return result;
        }
        /// <summary>
        /// Handles messages for the window class in WndClass. wParam and lParam carry GC handles
        /// whose targets are the objects to act on. The message number picks the action, and each
        /// case either frees its handle or leaves it allocated.
        /// </summary>
        [return: THandle]
        internal static IntPtr WndProc([THandle] IntPtr hWindow, uint Msg, [THandle] IntPtr wParam, [THandle] IntPtr lParam)
        {
            IntPtr result = IntPtr.Zero;
            switch (Msg)
            {
                // Message 1 returns zero without calling DefWindowProc.
                case 1u:
                    result = IntPtr.Zero;
                    break;
                // wParam holds a PendingMethodCall. Its EndMethod, if set, receives the stored
                // exception first. The exception is then thrown again as a new EOraError with the
                // same code and message, or as a plain Exception with the message, so that it
                // reaches the application's handler.
                case 1024u:
                    {
                        PendingMethodCall call = MemUtils.GetGCHandleTarget(wParam) as PendingMethodCall;
                        try
                        {
                            if (call.FMethodDesc.EndMethod != null)
                            {
                                call.FMethodDesc.EndMethod(call.FException);
                            }
                            if (call.FException != null)
                            {
                                if (call.FException is EOraError)
                                {
                                    throw new EOraError((call.FException as EOraError).ErrorCode, call.FException.Message, null);
                                }
                                throw new System.Exception(call.FException.Message);
                            }
                        }
                        catch (System.Exception exception)
                        {
                            // Unwraps a thrown object that is not an Exception, keeps it in a
                            // DelphiSystem field while ApplicationHandleException runs, then sets
                            // that field back to null.
                            object exceptionObject = exception is RuntimeWrappedException ? ((RuntimeWrappedException)exception).WrappedException : exception;
                            DelphiSystem.__n27183e02080b4dd4d85181a9 = exceptionObject;
                            if (Classes.ApplicationHandleException != null)
                            {
                                Classes.ApplicationHandleException(null);
                            }
                            DelphiSystem.__n27183e02080b4dd4d85181a9 = null;
                        }
                        // Runs after the try, so the handle is released whether or not EndMethod
                        // or the rethrow failed.
                        MemUtils.FreeGCHandle(wParam);
                        break;
                    }
                case 1028u:
                    {
                        // The target of wParam gets DoAfterFetch. This case leaves the handle in
                        // wParam allocated.
                        TOCIRecordSet recordSet = MemUtils.GetGCHandleTarget(wParam) as TOCIRecordSet;
                        recordSet.DoAfterFetch();
                        break;
                    }
                case 1029u:
                    {
                        // The lParam handle is released as soon as it is resolved. notifyChange is
                        // freed in finally even when FOnChange throws. The wParam handle is left
                        // allocated.
                        TOCIChangeNotification changeNotification = MemUtils.GetGCHandleTarget(wParam) as TOCIChangeNotification;
                        TNotifyChange notifyChange = MemUtils.GetGCHandleTarget(lParam) as TNotifyChange;
                        MemUtils.FreeGCHandle(lParam);
                        try
                        {
                            changeNotification.FOnChange(notifyChange.NotifyType, notifyChange.TableChanges);
                        }
                        finally
                        {
                            notifyChange.Free();
                        }
                        break;
                    }
                default:
                    // All other messages go to DefWindowProc, and its result is returned.
                    result = Windows.DefWindowProc(hWindow, Msg, wParam, lParam);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Resolves pCtx to its TOCIChangeNotification and passes every argument on, including pCtx
        /// itself.
        /// </summary>
        internal static int OCICallbackChangeNotify(IntPtr pCtx, IntPtr pSubscrHp, IntPtr pPayload, uint iPayloadLen, IntPtr pDescriptor, uint iMode)
        {
            return (MemUtils.GetGCHandleTarget(pCtx) as TOCIChangeNotification).CallbackChangeNotify(pCtx, pSubscrHp, pPayload, iPayloadLen, pDescriptor, iMode);
        }
        /// <summary>
        /// ictxp is the GC handle of the TOCICommand. The handle is used only to find the target
        /// and is not passed on.
        /// </summary>
        internal static int OCICallbackInBind(IntPtr ictxp, IntPtr bindp, uint iter, uint index, ref IntPtr bufp, ref uint alen, ref byte piece, ref IntPtr indp)
        {
            return (MemUtils.GetGCHandleTarget(ictxp) as TOCICommand).CallbackInBind(bindp, iter, index, ref bufp, ref alen, ref piece, ref indp);
        }
        /// <summary>
        /// Forwards to CallbackOutBind, then sets rcodep to zero; CallbackOutBind never receives
        /// rcodep.
        /// </summary>
        internal static int OCICallbackOutBind(IntPtr octxp, IntPtr bindp, uint iter, uint index, ref IntPtr bufp, ref IntPtr alen, ref byte piece, ref IntPtr indp, ref IntPtr rcodep)
        {
            int result = (MemUtils.GetGCHandleTarget(octxp) as TOCICommand).CallbackOutBind(bindp, iter, index, ref bufp, ref alen, ref piece, ref indp);
            rcodep = IntPtr.Zero;
            return result;
        }
        /// <summary>
        /// Runs sys.dbms_describe.describe_procedure for objnam on its own statement handle.
        /// Positions 2 to 13 are bound as arrays over the caller's buffers, so each buffer must
        /// hold arrsiz elements of the size bound below. Returns the first non-zero status, or
        /// otherwise the status of OCIHandleFree.
        /// </summary>
        internal static int DescSP(IntPtr hSvcCtx, string objnam, int onlen, IntPtr rsv1, int rsv1ln, IntPtr rsv2, int rsv2ln, IntPtr ovrld, IntPtr pos, IntPtr level, IntPtr argnam, IntPtr arnlen, IntPtr dtype, IntPtr defsup, IntPtr mode, IntPtr dtsiz, IntPtr prec, IntPtr scale, IntPtr radix, IntPtr spare, ref uint arrsiz, IntPtr hError)
        {
            IntPtr hBind = IntPtr.Zero;
            IntPtr hStmt = IntPtr.Zero;
            int server = 0;
            // First OCI call. Here and at every step below, a non-zero status is returned at once.
            int status = OraCall.OCIAttrGet2.Invoke(hSvcCtx, 3u, ref server, IntPtr.Zero, 5u, hError);
            if (status != 0)
            {
                return status;
            }
            status = OraCall.OCIHandleAlloc.Invoke(OraCall.hOCIEnv, ref hStmt, 4u, 0, IntPtr.Zero);
            if (status != 0)
            {
                return status;
            }
            string sql = "begin sys.dbms_describe.describe_procedure(:object_name, null, null, :overload, :position, :level, :argument, :datatype, :default, :in_out, :length, :precision, :scale, :radix, :spare);end;";
            // The length passed is the text length plus one.
            status = OraCall.OCIStmtPrepare.Invoke(hStmt, hError, sql, (uint)(sql.Length + 1), 1u, 0u);
            if (status != 0)
            {
                return status;
            }
            // An ANSI copy of objnam in unmanaged memory, bound at position 1 with onlen + 1 bytes
            // and freed in the outer finally.
            IntPtr objnamPtr = Marshal.StringToHGlobalAnsi(objnam);
            try
            {
                status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 1u, objnamPtr, onlen + 1, 5, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0u, IntPtr.Zero, 0u);
                if (status != 0)
                {
                    return status;
                }
                // One unmanaged copy of arrsiz serves every array bind as the current element
                // count, while arrsiz itself is passed as the maximum count.
                IntPtr arrsizPtr = MemUtils.OrdinalToPtr(ref arrsiz);
                try
                {
                    // Each array bind is followed by OCIBindArrayOfStruct with a skip equal to the
                    // element size: 2 bytes for overload, position, level, datatype, precision and
                    // scale, 1 byte for default, in_out and radix, and 4 bytes for length and
                    // spare.
                    status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 2u, ovrld, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 3u, pos, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 4u, level, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                    if (status != 0)
                    {
                        return status;
                    }
                    // Each argument-name length slot is set to 30 before the bind, to match the
                    // 30-byte element size used for argnam.
                    int count = Marshal.ReadInt32(arrsizPtr);
                    for (int index = 0; index < count; index++)
                    {
                        Marshal.WriteInt16((IntPtr)((int)arnlen + 2 * index), (short)30);
                    }
                    // Two bytes per element for the argument-name indicators, freed in the inner
                    // finally.
                    IntPtr argnamIndicators = Marshal.AllocHGlobal(2 * Marshal.ReadInt32(arrsizPtr));
                    try
                    {
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 5u, argnam, 30, 1, argnamIndicators, arnlen, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        // Argument names use a 30-byte value skip, and 2-byte skips for the
                        // indicator and length arrays.
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 30u, 2u, 2u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 6u, dtype, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 7u, defsup, 1, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 1u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 8u, mode, 1, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 1u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 9u, dtsiz, 4, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 4u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 10u, prec, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 11u, scale, 2, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 2u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 12u, radix, 1, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 1u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindByPos.Invoke(hStmt, ref hBind, hError, 13u, spare, 4, 3, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, arrsiz, arrsizPtr, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        status = OraCall.OCIBindArrayOfStruct.Invoke(hBind, hError, 4u, 0u, 0u, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        // Runs once. The output arrays are written into the caller's buffers, and
                        // the element count into the shared copy.
                        status = OraCall.OCIStmtExecute.Invoke(hSvcCtx, hStmt, hError, 1u, 0u, IntPtr.Zero, IntPtr.Zero, 0u);
                        if (status != 0)
                        {
                            return status;
                        }
                        // Freed only on this path; the status it returns becomes the method's
                        // result.
                        status = OraCall.OCIHandleFree.Invoke(hStmt, 4u);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(argnamIndicators);
                    }
                }
                finally
                {
                    // Copies the element count back into arrsiz, even after a failed step.
                    MemUtils.PtrToOrdinal(arrsizPtr, ref arrsiz);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(objnamPtr);
            }
            return status;
        }
        /// <summary>
        /// octxp is the GC handle of the TOCIRecordSet. Forwards to CallbackDefine, then sets
        /// rcodep to zero; CallbackDefine never receives it.
        /// </summary>
        internal static int OCICallbackDefine(IntPtr octxp, IntPtr defnp, uint iter, ref IntPtr bufp, ref IntPtr alenp, ref byte piece, ref IntPtr indp, ref IntPtr rcodep)
        {
            int result = (MemUtils.GetGCHandleTarget(octxp) as TOCIRecordSet).CallbackDefine(defnp, iter, ref bufp, ref alenp, ref piece, ref indp);
            rcodep = IntPtr.Zero;
            return result;
        }
        /// <summary>
        /// Asks Windows for the locale string using a 1024-character buffer. A return of 0 or less
        /// means failure and gives Default.
        /// </summary>
        internal static string GetLocaleStr(int Locale, int LocaleType, [In] string Default)
        {
            StringBuilder stringBuilder = new StringBuilder(1024);
            int length = Windows.GetLocaleInfo((uint)Locale, (uint)LocaleType, stringBuilder, stringBuilder.Capacity);
            string result;
            if (length > 0)
            {
                result = stringBuilder.ToString();
            }
            else
            {
                result = Default;
            }
            return result;
        }
        /// <summary>
        /// Uses the calling thread's locale with LocaleType 4099. SysUtils.LongTimeFormat is the
        /// fallback and is stored in TimeFormat.
        /// </summary>
        public static void GetTimeFormat()
        {
            int locale = (int)Windows.GetThreadLocale();
            OraClasses.TimeFormat = OraClasses.GetLocaleStr(locale, 4099, SysUtils.LongTimeFormat);
        }
        /// <summary>
        /// Splits at each dot, recursing on the rest, and wraps every part in quotes without
        /// changing case or trimming. So a.b.c gives "a"."b"."c" and an empty name gives "".
        /// </summary>
        public static string QuotedOCIName(string Name)
        {
            int dotPos = DelphiSystem.Pos(".", Name);
            string result;
            if (dotPos > 0)
            {
                string firstPart = DelphiSystem.__n96faef23f3f411bd0cf79c45(Name, 1, dotPos - 1);
                result = string.Concat("\"", firstPart, "\".", OraClasses.QuotedOCIName(DelphiSystem.__n96faef23f3f411bd0cf79c45(Name, dotPos + 1, Name?.Length ?? 0)));
            }
            else
            {
                result = "\"" + Name + "\"";
            }
            return result;
        }
        /// <summary>
        /// Needs at least two characters with a quote at both ends. A single quote character on its
        /// own does not count.
        /// </summary>
        internal static bool IsQuoted(string Name)
        {
            return (Name?.Length ?? 0) > 1 && Name[0] == '"' && Name[Name.Length - 1] == '"';
        }
        /// <summary>
        /// Trims each part. A part not already quoted is upper-cased with AnsiUpperCase and wrapped
        /// in quotes, while a quoted part is kept unchanged. For example, ` scott . "Emp" ` gives
        /// "SCOTT"."Emp".
        /// </summary>
        public static string QuotedSQLName(string Name)
        {
            int dotPos = DelphiSystem.Pos(".", Name);
            string result;
            if (dotPos > 0)
            {
                string firstPart = SysUtils.Trim(DelphiSystem.__n96faef23f3f411bd0cf79c45(Name, 1, dotPos - 1));
                if (!OraClasses.IsQuoted(firstPart))
                {
                    firstPart = "\"" + MemUtils.AnsiUpperCase(firstPart) + "\"";
                }
                result = firstPart + "." + OraClasses.QuotedSQLName(DelphiSystem.__n96faef23f3f411bd0cf79c45(Name, dotPos + 1, Name?.Length ?? 0));
            }
            else
            {
                result = SysUtils.Trim(Name);
                if (!OraClasses.IsQuoted(result))
                {
                    result = "\"" + MemUtils.AnsiUpperCase(result) + "\"";
                }
            }
            return result;
        }
        /// <summary>
        /// Reads "user/password@server AS mode", with each part optional after the user. The
        /// outputs are reset first, so null or all-space input gives empty strings and cmNormal.
        /// </summary>
        public static void ParseConnectString([In] string ConnectString, ref string Username, ref string Password, ref string Server, ref TConnectMode ConnectMode)
        {
            Username = "";
            Password = "";
            Server = "";
            ConnectMode = TConnectMode.cmNormal;
            int part = 0;
            // pos is a 1-based position; the string is indexed with pos - 1.
            int pos = 1;
            while (true)
            {
                // Leading spaces are skipped. Reaching the end stops parsing and keeps whatever
                // was filled so far.
                while (pos <= (ConnectString?.Length ?? 0) && ConnectString[pos - 1] == ' ')
                {
                    pos++;
                }
                if (pos > (ConnectString?.Length ?? 0))
                {
                    break;
                }
                int start = pos;
                // A token that starts with a quote runs up to and including the next quote. If
                // there is no closing quote, it runs to the end.
                bool quoted = ConnectString[pos - 1] == '"';
                if (quoted)
                {
                    pos++;
                    while (pos <= (ConnectString?.Length ?? 0))
                    {
                        char c = ConnectString[pos - 1];
                        pos++;
                        if (c == '"')
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // An unquoted token ends at a space or a quote. It also ends at "/" or "@",
                    // but only while the user or the password is being read, so a server token may
                    // contain them.
                    while (pos <= (ConnectString?.Length ?? 0))
                    {
                        char c2 = ConnectString[pos - 1];
                        if (c2 == ' ' || c2 == '"')
                        {
                            break;
                        }
                        if ((c2 == '/' || c2 == '@') && part < 2)
                        {
                            break;
                        }
                        pos++;
                    }
                }
                // Username keeps any quotes. Password and server pass through UnQuote. The mode is
                // upper-cased and must be SYSDBA, SYSOPER or SYSASM, or RaiseError is called with
                // SInvalidConnectString.
                string token = DelphiSystem.__n96faef23f3f411bd0cf79c45(ConnectString, start, pos - start);
                switch (part)
                {
                    case 0:
                        Username = token;
                        break;
                    case 1:
                        Password = TCRTableInfo.UnQuote(TOCITableInfo.cf.me, token);
                        break;
                    case 2:
                        Server = TCRTableInfo.UnQuote(TOCITableInfo.cf.me, token);
                        break;
                    case 3:
                        token = MemUtils.AnsiUpperCase(token);
                        if (DelphiSystem.__n5c13c701d68c16d38d30a747(token, "SYSDBA") == 0)
                        {
                            ConnectMode = TConnectMode.cmSysDBA;
                        }
                        else if (DelphiSystem.__n5c13c701d68c16d38d30a747(token, "SYSOPER") == 0)
                        {
                            ConnectMode = TConnectMode.cmSysOper;
                        }
                        else if (DelphiSystem.__n5c13c701d68c16d38d30a747(token, "SYSASM") == 0)
                        {
                            ConnectMode = TConnectMode.cmSysASM;
                        }
                        else
                        {
                            OraError.RaiseError(DelphiSystem.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SInvalidConnectString"));
                        }
                        break;
                }
                // After a token, spaces are skipped and the next character picks the part. "/"
                // leads to the password only from the user part, and "@" leads to the server only
                // before it. "AS " in any case leads to the mode only after at least one space.
                // Anything else stops parsing without error. For example, "u/p@srv as sysdba"
                // gives cmSysDBA.
                start = pos;
                while (pos <= (ConnectString?.Length ?? 0) && ConnectString[pos - 1] == ' ')
                {
                    pos++;
                }
                if (pos > (ConnectString?.Length ?? 0))
                {
                    break;
                }
                if (part < 1 && ConnectString[pos - 1] == '/')
                {
                    part = 1;
                }
                else if (part < 2 && ConnectString[pos - 1] == '@')
                {
                    part = 2;
                }
                else if (part < 3 && pos > start && DelphiSystem.__n5c13c701d68c16d38d30a747(MemUtils.AnsiUpperCase(DelphiSystem.__n96faef23f3f411bd0cf79c45(ConnectString, pos, 3)), "AS ") == 0)
                {
                    part = 3;
                }
                else
                {
                    break;
                }
                // The mode keyword takes three characters ("AS "), while "/" and "@" take one.
                if (part == 3)
                {
                    pos += 3;
                }
                else
                {
                    pos++;
                }
            }
        }
        /// <summary>
        /// Frees everything InitializeCallbacks created: the critical section, every GC handle and
        /// every callback block, plus GlobalBuf when it is set.
        /// </summary>
        public static void Finalization()
        {
            if (OraClasses.GlobalBuf != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(OraClasses.GlobalBuf);
            }
            OraClasses.hLockConnectCount.Free();
            OraClasses.HOCICallbackDefine.Free();
            OraClasses.HOCICallbackInBind.Free();
            OraClasses.HOCICallbackOutBind.Free();
            OraClasses.HOCICallbackFailover.Free();
            OraClasses.HOCICallbackChangeNotify.Free();
            OraClasses.HWndProc.Free();
            Marshal.FreeHGlobal(OraClasses.OCICallbackDefinePtr);
            Marshal.FreeHGlobal(OraClasses.OCICallbackInBindPtr);
            Marshal.FreeHGlobal(OraClasses.OCICallbackOutBindPtr);
            Marshal.FreeHGlobal(OraClasses.OCICallbackFailoverPtr);
            Marshal.FreeHGlobal(OraClasses.OCICallbackChangeNotifyPtr);
        }
        /// <summary>
        /// Sets the remaining defaults and the time format, creates the counter's critical section,
        /// and copies each byte array into an unmanaged block. For each callback it then creates a
        /// delegate, keeps it with a Normal GC handle, and writes its native pointer into the block
        /// at a fixed offset.
        /// </summary>
        public static void InitializeCallbacks()
        {
            OraClasses.UseOCI7ProcDesc = false;
            OraClasses.GetTimeFormat();
            OraClasses.ActiveConnectionsCount = 0;
            OraClasses.hLockConnectCount = new TCriticalSection();
            // Block sizes equal the byte array lengths: 52, 52, 56, 40 and 44.
            OraClasses.OCICallbackDefinePtr = Marshal.AllocHGlobal(52);
            Marshal.Copy(OraClasses.OCICallbackDefineCode, 0, OraClasses.OCICallbackDefinePtr, 52);
            OraClasses.OCICallbackInBindPtr = Marshal.AllocHGlobal(52);
            Marshal.Copy(OraClasses.OCICallbackInBindCode, 0, OraClasses.OCICallbackInBindPtr, 52);
            OraClasses.OCICallbackOutBindPtr = Marshal.AllocHGlobal(56);
            Marshal.Copy(OraClasses.OCICallbackOutBindCode, 0, OraClasses.OCICallbackOutBindPtr, 56);
            OraClasses.OCICallbackFailoverPtr = Marshal.AllocHGlobal(40);
            Marshal.Copy(OraClasses.OCICallbackFailoverCode, 0, OraClasses.OCICallbackFailoverPtr, 40);
            OraClasses.OCICallbackChangeNotifyPtr = Marshal.AllocHGlobal(44);
            Marshal.Copy(OraClasses.OCISubscriptionNotifyCode, 0, OraClasses.OCICallbackChangeNotifyPtr, 44);
            // Scratch space for marshalling each holder struct. Its first pointer-sized value is
            // read back as the delegate's native pointer.
            IntPtr holderBuf = Marshal.AllocHGlobal(20);
            try
            {
                CallbackDefineHolder defineHolder;
                defineHolder.Ptr = new TOCICallbackDefine(OraClasses.OCICallbackDefine);
                // The Normal handle keeps the delegate reachable, and the native pointer written
                // below depends on that. Finalization frees the handle.
                OraClasses.HOCICallbackDefine = GCHandle.Alloc(defineHolder.Ptr, GCHandleType.Normal);
                Marshal.StructureToPtr(defineHolder, holderBuf, false);
                // The patch offsets 37, 37, 41, 25 and 29 each lie 15 bytes before the end of
                // their block, so a change to an array's length changes its offset too.
                Marshal.WriteIntPtr(OraClasses.OCICallbackDefinePtr, 37, Marshal.ReadIntPtr(holderBuf));
                CallbackInBindHolder inBindHolder;
                inBindHolder.Ptr = new TOCICallbackInBind(OraClasses.OCICallbackInBind);
                OraClasses.HOCICallbackInBind = GCHandle.Alloc(inBindHolder.Ptr, GCHandleType.Normal);
                Marshal.StructureToPtr(inBindHolder, holderBuf, false);
                Marshal.WriteIntPtr(OraClasses.OCICallbackInBindPtr, 37, Marshal.ReadIntPtr(holderBuf));
                CallbackOutBindHolder outBindHolder;
                outBindHolder.Ptr = new TOCICallbackOutBind(OraClasses.OCICallbackOutBind);
                OraClasses.HOCICallbackOutBind = GCHandle.Alloc(outBindHolder.Ptr, GCHandleType.Normal);
                Marshal.StructureToPtr(outBindHolder, holderBuf, false);
                Marshal.WriteIntPtr(OraClasses.OCICallbackOutBindPtr, 41, Marshal.ReadIntPtr(holderBuf));
                CallbackFailoverHolder failoverHolder;
                failoverHolder.Ptr = new TOCICallbackFailover(OraClasses.OCICallbackFailover);
                OraClasses.HOCICallbackFailover = GCHandle.Alloc(failoverHolder.Ptr, GCHandleType.Normal);
                Marshal.StructureToPtr(failoverHolder, holderBuf, false);
                Marshal.WriteIntPtr(OraClasses.OCICallbackFailoverPtr, 25, Marshal.ReadIntPtr(holderBuf));
                ChangeNotifyHolder changeNotifyHolder;
                changeNotifyHolder.Ptr = new TOCISubscriptionNotify(OraClasses.OCICallbackChangeNotify);
                OraClasses.HOCICallbackChangeNotify = GCHandle.Alloc(changeNotifyHolder.Ptr, GCHandleType.Normal);
                Marshal.StructureToPtr(changeNotifyHolder, holderBuf, false);
                Marshal.WriteIntPtr(OraClasses.OCICallbackChangeNotifyPtr, 29, Marshal.ReadIntPtr(holderBuf));
                // Keeps the WndProc delegate held in WndClass alive, so a native pointer to it
                // stays valid until Finalization frees the handle.
                OraClasses.HWndProc = GCHandle.Alloc(OraClasses.WndClass.lpfnWndProc, GCHandleType.Normal);
            }
            finally
            {
                // Only the scratch buffer is freed here. The blocks and handles stay until
                // Finalization.
                Marshal.FreeHGlobal(holderBuf);
            }
        }
    }
}
