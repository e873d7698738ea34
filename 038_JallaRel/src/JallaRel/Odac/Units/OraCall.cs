// The OraCall unit: the OCI client's entry points (bound at InitOCI from the client library found on the
// machine), its handle, attribute and type-code constants, the shared environment and error handles and
// the error helpers the Oracle classes call through. Written from its callers; the delegate types stand in
// OraCall.cs and OraCallDelegates.cs beside this folder.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Odac.Units
{
    [TUnitName("JallaRel.Odac.OraCall")]
    public sealed class OraCall
    {
        public const int OCI_SUCCESS = 0;
        public const int OCI_SUCCESS_WITH_INFO = 1;
        public const int OCI_NO_DATA = 100;
        public const int OCI_ERROR = -1;
        public const int OCI_INVALID_HANDLE = -2;

        public const int OCI_HTYPE_ENV = 1;
        public const int OCI_HTYPE_ERROR = 2;
        public const int OCI_HTYPE_SVCCTX = 3;
        public const int OCI_HTYPE_STMT = 4;
        public const int OCI_HTYPE_DESCRIBE = 7;
        public const int OCI_HTYPE_SERVER = 8;
        public const int OCI_HTYPE_SESSION = 9;
        public const int OCI_HTYPE_TRANS = 10;
        public const int OCI_HTYPE_SUBSCRIPTION = 13;
        public const int OCI_HTYPE_DIRPATH_CTX = 14;
        public const int OCI_HTYPE_DIRPATH_COLUMN_ARRAY = 15;
        public const int OCI_HTYPE_DIRPATH_STREAM = 16;
        public const int OCI_DTYPE_PARAM = 53;

        public const int OCI_ATTR_DATA_SIZE = 1;
        public const int OCI_ATTR_DATA_TYPE = 2;
        public const int OCI_ATTR_NAME = 4;
        public const int OCI_ATTR_PRECISION = 5;
        public const int OCI_ATTR_SCALE = 6;
        public const int OCI_ATTR_ENV = 5;
        public const int OCI_ATTR_TRANS = 8;
        public const int OCI_ATTR_TYPE_NAME = 8;
        public const int OCI_ATTR_SCHEMA_NAME = 9;
        public const int OCI_ATTR_ROW_COUNT = 9;
        public const int OCI_ATTR_PREFETCH_ROWS = 11;
        public const int OCI_ATTR_PREFETCH_MEMORY = 13;
        public const int OCI_ATTR_CHARSET_ID = 31;
        public const int OCI_ATTR_DATEFORMAT = 75;
        public const int OCI_ATTR_BUF_SIZE = 77;
        public const int OCI_ATTR_NUM_ROWS = 81;
        public const int OCI_ATTR_COL_COUNT = 82;
        public const int OCI_ATTR_NUM_COLS = 102;
        public const int OCI_ATTR_LIST_COLUMNS = 103;
        public const int OCI_ATTR_PTYPE = 123;
        public const int OCI_ATTR_PARAM = 124;
        public const int OCI_ATTR_TYPECODE = 216;
        public const int OCI_ATTR_COLLECTION_TYPECODE = 217;
        public const int OCI_ATTR_COLLECTION_ELEMENT = 227;
        public const int OCI_ATTR_NUM_TYPE_ATTRS = 228;
        public const int OCI_ATTR_LIST_TYPE_ATTRS = 229;
        public const int OCI_ATTR_NUM_ELEMS = 234;
        public const int OCI_ATTR_IS_FINAL_TYPE = 279;

        public const int OCI_PTYPE_TYPE = 6;
        public const int OCI_PTYPE_LIST = 11;
        public const int OCI_OTYPE_NAME = 1;
        public const int OCI_DURATION_SESSION = 10;
        public const int OCI_PIN_ANY = 3;
        public const int OCI_LOCK_NONE = 1;
        public const int OCI_OBJECTFREE_FORCE = 1;
        public const short OCI_IND_NOTNULL = 0;
        public const short OCI_IND_NULL = -1;
        public const int OCI_NUMBER_SIZE = 22;
        public const int OCI_NUMBER_SIGNED = 2;
        public const int OCI_TRANS_TWOPHASE = 0x01000000;

        public const int SQLT_CHR = 1;
        public const int SQLT_INT = 3;
        public const int SQLT_FLT = 4;
        public const int SQLT_DAT = 12;
        public const int SQLT_BIN = 23;
        public const int SQLT_UIN = 68;

        public const int OCI_TYPECODE_VARCHAR = 1;
        public const int OCI_TYPECODE_NUMBER = 2;
        public const int OCI_TYPECODE_DATE = 12;
        public const int OCI_TYPECODE_OPAQUE = 58;
        public const int OCI_TYPECODE_CHAR = 96;
        public const int OCI_TYPECODE_OBJECT = 108;
        public const int OCI_TYPECODE_REF = 110;
        public const int OCI_TYPECODE_CLOB = 112;
        public const int OCI_TYPECODE_BLOB = 113;
        public const int OCI_TYPECODE_BFILE = 114;
        public const int OCI_TYPECODE_CFILE = 115;
        public const int OCI_TYPECODE_NAMEDCOLLECTION = 122;
        public const int OCI_TYPECODE_TIMESTAMP = 187;
        public const int OCI_TYPECODE_TIMESTAMP_TZ = 188;
        public const int OCI_TYPECODE_INTERVAL_YM = 189;
        public const int OCI_TYPECODE_INTERVAL_DS = 190;
        public const int OCI_TYPECODE_TIMESTAMP_LTZ = 232;
        public const int OCI_TYPECODE_VARRAY = 247;
        public const int OCI_TYPECODE_TABLE = 248;

        /// <summary>The environment and error handles every call shares; set by InitOCI.</summary>
        public static IntPtr hOCIEnv;
        public static IntPtr hOCIError;
        public static bool OCIInited;
        public static bool OCILite;
        public static bool OCIThreaded = true;
        /// <summary>Client version as a number (9.2.0 is 9200); 0 until DetectOCI has found a client.</summary>
        public static int OCIVersion;
        public static string OCIVersionSt = "";
        public static int OCIEventsVersion;
        public static TOCICallStyle OCICallStyle = TOCICallStyle.OCI80;
        public static TOCICallStyleSet PossibleOCICallStyles = TOCICallStyleSet.OCI80;

        public static string OracleHomeName = "";
        public static string OracleHomePath = "";
        public static int OracleHomeCount;
        public static int DefaultOracleHome = -1;
        public static string[] OracleHomeNames = new string[0];
        public static string[] OracleHomeKeys = new string[0];
        public static string[] OracleHomePaths = new string[0];

        public static _OCIAttrGet1 OCIAttrGet1;
        public static _OCIAttrGet2 OCIAttrGet2;
        public static _OCIAttrSet1 OCIAttrSet1;
        public static _OCIAttrSet2 OCIAttrSet2;
        public static _OCIErrorGet OCIErrorGet;
        public static _OCIAttrSet3 OCIAttrSet3;
        public static _OCIBindArrayOfStruct OCIBindArrayOfStruct;
        public static _OCIBindByPos OCIBindByPos;
        public static _OCIBreak OCIBreak;
        public static _OCICollAppend OCICollAppend;
        public static _OCICollAssign OCICollAssign;
        public static _OCICollAssignElem OCICollAssignElem;
        public static _OCICollGetElem OCICollGetElem;
        public static _OCICollMax OCICollMax;
        public static _OCICollSize OCICollSize;
        public static _OCICollTrim OCICollTrim;
        public static _OCIDateTimeAssign OCIDateTimeAssign;
        public static _OCIDateTimeCheck OCIDateTimeCheck;
        public static _OCIDateTimeCompare OCIDateTimeCompare;
        public static _OCIDateTimeConstruct OCIDateTimeConstruct;
        public static _OCIDateTimeFromText OCIDateTimeFromText;
        public static _OCIDateTimeGetDate OCIDateTimeGetDate;
        public static _OCIDateTimeGetTime OCIDateTimeGetTime;
        public static _OCIDateTimeGetTimeZoneName OCIDateTimeGetTimeZoneName;
        public static _OCIDateTimeGetTimeZoneOffset OCIDateTimeGetTimeZoneOffset;
        public static _OCIDateTimeToText OCIDateTimeToText;
        public static _OCIDescribeAny OCIDescribeAny;
        public static _OCIDescriptorAlloc OCIDescriptorAlloc;
        public static _OCIDescriptorFree OCIDescriptorFree;
        public static _OCIDirPathColArrayEntrySet OCIDirPathColArrayEntrySet;
        public static _OCIDirPathColArrayReset OCIDirPathColArrayReset;
        public static _OCIDirPathColArrayToStream OCIDirPathColArrayToStream;
        public static _OCIDirPathFinish OCIDirPathFinish;
        public static _OCIDirPathLoadStream OCIDirPathLoadStream;
        public static _OCIDirPathPrepare OCIDirPathPrepare;
        public static _OCIDirPathStreamReset OCIDirPathStreamReset;
        public static _OCIHandleAlloc OCIHandleAlloc;
        public static _OCIHandleFree OCIHandleFree;
        public static _OCIIntervalAssign OCIIntervalAssign;
        public static _OCIIntervalCheck OCIIntervalCheck;
        public static _OCIIntervalCompare OCIIntervalCompare;
        public static _OCIIntervalFromNumber OCIIntervalFromNumber;
        public static _OCIIntervalFromText OCIIntervalFromText;
        public static _OCIIntervalGetDaySecond OCIIntervalGetDaySecond;
        public static _OCIIntervalGetYearMonth OCIIntervalGetYearMonth;
        public static _OCIIntervalSetDaySecond OCIIntervalSetDaySecond;
        public static _OCIIntervalSetYearMonth OCIIntervalSetYearMonth;
        public static _OCIIntervalToText OCIIntervalToText;
        public static _OCILdaToSvcCtx OCILdaToSvcCtx;
        public static _OCILobCharSetForm OCILobCharSetForm;
        public static _OCILobCreateTemporary OCILobCreateTemporary;
        public static _OCILobDisableBuffering OCILobDisableBuffering;
        public static _OCILobEnableBuffering OCILobEnableBuffering;
        public static _OCILobFileClose OCILobFileClose;
        public static _OCILobFileExists OCILobFileExists;
        public static _OCILobFileGetName OCILobFileGetName;
        public static _OCILobFileIsOpen OCILobFileIsOpen;
        public static _OCILobFileOpen OCILobFileOpen;
        public static _OCILobFileSetName OCILobFileSetName;
        public static _OCILobFreeTemporary OCILobFreeTemporary;
        public static _OCILobGetLength OCILobGetLength;
        public static _OCILobIsTemporary OCILobIsTemporary;
        public static _OCILobLocatorIsInit OCILobLocatorIsInit;
        public static _OCILobRead OCILobRead;
        public static _OCILobWrite OCILobWrite;
        public static _OCILobRead2 OCILobRead2;
        public static _OCINumberAssign OCINumberAssign;
        public static _OCINumberCmp OCINumberCmp;
        public static _OCINumberFromInt OCINumberFromInt;
        public static _OCINumberFromReal OCINumberFromReal;
        public static _OCINumberFromText OCINumberFromText;
        public static _OCINumberToInt OCINumberToInt;
        public static _OCINumberToReal OCINumberToReal;
        public static _OCINumberToText OCINumberToText;
        public static _OCIObjectCopy OCIObjectCopy;
        public static _OCIObjectExists OCIObjectExists;
        public static _OCIObjectFlush OCIObjectFlush;
        public static _OCIObjectFree OCIObjectFree;
        public static _OCIObjectGetAttr OCIObjectGetAttr;
        public static _OCIObjectGetInd OCIObjectGetInd;
        public static _OCIObjectGetObjectRef OCIObjectGetObjectRef;
        public static _OCIObjectIsDirty OCIObjectIsDirty;
        public static _OCIObjectIsLocked OCIObjectIsLocked;
        public static _OCIObjectLock OCIObjectLock;
        public static _OCIObjectMarkDelete OCIObjectMarkDelete;
        public static _OCIObjectMarkUpdate OCIObjectMarkUpdate;
        public static _OCIObjectNew OCIObjectNew;
        public static _OCIObjectPin OCIObjectPin;
        public static _OCIObjectRefresh OCIObjectRefresh;
        public static _OCIObjectSetAttr OCIObjectSetAttr;
        public static _OCIObjectUnmark OCIObjectUnmark;
        public static _OCIObjectUnpin OCIObjectUnpin;
        public static _OCIParamGet OCIParamGet;
        public static _OCIPasswordChange OCIPasswordChange;
        public static _OCIPing OCIPing;
        public static _OCIRefAssign OCIRefAssign;
        public static _OCIRefClear OCIRefClear;
        public static _OCIRefIsNull OCIRefIsNull;
        public static _OCIRefToHex OCIRefToHex;
        public static _OCIServerAttach OCIServerAttach;
        public static _OCIServerDetach OCIServerDetach;
        public static _OCIServerVersion OCIServerVersion;
        public static _OCISessionBegin OCISessionBegin;
        public static _OCISessionEnd OCISessionEnd;
        public static _OCISessionGet OCISessionGet;
        public static _OCISessionPoolCreate OCISessionPoolCreate;
        public static _OCISessionPoolDestroy OCISessionPoolDestroy;
        public static _OCISessionRelease OCISessionRelease;
        public static _OCIStmtExecute OCIStmtExecute;
        public static _OCIStmtFetch OCIStmtFetch;
        public static _OCIBindByName OCIBindByName;
        public static _OCIDefineByPos OCIDefineByPos;
        public static _OCIStmtPrepare OCIStmtPrepare;
        public static _OCIStmtRelease OCIStmtRelease;
        public static _OCIStringAssign OCIStringAssign;
        public static _OCIStringAssignText OCIStringAssignText;
        public static _OCIStringPtr OCIStringPtr;
        public static _OCIStringResize OCIStringResize;
        public static _OCISubscriptionDisable OCISubscriptionDisable;
        public static _OCISubscriptionEnable OCISubscriptionEnable;
        public static _OCISubscriptionRegister OCISubscriptionRegister;
        public static _OCISubscriptionUnRegister OCISubscriptionUnRegister;
        public static _OCISvcCtxToLda OCISvcCtxToLda;
        public static _OCITableDelete OCITableDelete;
        public static _OCITableSize OCITableSize;
        public static _OCITransCommit OCITransCommit;
        public static _OCITransDetach OCITransDetach;
        public static _OCITransPrepare OCITransPrepare;
        public static _OCITransRollback OCITransRollback;
        public static _OCITypeByName OCITypeByName;
        public static _OraMTSEnlCtxGet OraMTSEnlCtxGet;
        public static _OraMTSEnlCtxRel OraMTSEnlCtxRel;
        public static _OraMTSJoinTxn OraMTSJoinTxn;
        public static _OraMTSSvcEnlist OraMTSSvcEnlist;
        public static _OraMTSSvcGet OraMTSSvcGet;
        public static _OraMTSSvcRel OraMTSSvcRel;
        public static _obreak obreak;
        public static _ocom ocom;
        public static _oerhms oerhms;
        public static _olog olog;
        public static _ologof ologof;
        public static _onbclr onbclr;
        public static _onbset onbset;
        public static _orol orol;

        static IntPtr FLibrary;
        static bool FThreadSafety;

        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Ansi)] static extern IntPtr WinLoad(string name);
        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)] static extern IntPtr WinProc(IntPtr lib, string name);
        [DllImport("libdl.so.2", EntryPoint = "dlopen")] static extern IntPtr UnixLoad(string name, int flags);
        [DllImport("libdl.so.2", EntryPoint = "dlsym")] static extern IntPtr UnixProc(IntPtr lib, string name);

        static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>Turns a version string such as "10.2.0.1" into its number (10200).</summary>
        public static ushort VersionStrToWord(string VersionSt)
        {
            int Result = 0, Scale = 1000;
            foreach (string Part in (VersionSt ?? "").Trim().Split('.'))
            {
                if (Scale == 0 || !int.TryParse(Part, out int n)) break;
                Result += n * Scale;
                Scale /= 10;
            }
            return (ushort)Result;
        }

        /// <summary>Looks for the client library (ORACLE_HOME first) and reads its version.</summary>
        public static void DetectOCI()
        {
            if (FLibrary != IntPtr.Zero) return;
            string Home = Environment.GetEnvironmentVariable("ORACLE_HOME") ?? "";
            if (OracleHomeName == "" && Home != "") OracleHomePath = Home;
            string Name = IsWindows ? "oci.dll" : "libclntsh.so";
            string Path = OracleHomePath == "" ? Name : System.IO.Path.Combine(OracleHomePath, IsWindows ? Name : "lib/" + Name);
            try { FLibrary = IsWindows ? WinLoad(Path) : UnixLoad(Path, 2); }
            catch (DllNotFoundException) { FLibrary = IntPtr.Zero; }
            catch (EntryPointNotFoundException) { FLibrary = IntPtr.Zero; }
            if (FLibrary == IntPtr.Zero)
                throw new Exception("Cannot load OCI client library " + Path + ". Oracle client is not installed or ORACLE_HOME is not set.");
            var Version = (_OCIClientVersion)Bind(typeof(_OCIClientVersion), "OCIClientVersion");
            int Major = 8, Minor = 1, Update = 0, Patch = 0, Port = 0;
            Version?.Invoke(ref Major, ref Minor, ref Update, ref Patch, ref Port);
            OCIVersionSt = Major + "." + Minor + "." + Update + "." + Patch;
            OCIVersion = VersionStrToWord(OCIVersionSt);
        }

        public static bool LoadedOCI() => FLibrary != IntPtr.Zero;

        static Delegate Bind(Type DelegateType, string EntryPoint)
        {
            IntPtr Proc = IsWindows ? WinProc(FLibrary, EntryPoint) : UnixProc(FLibrary, EntryPoint);
            return Proc == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(Proc, DelegateType);
        }

        /// <summary>Binds every entry point of this unit, then makes the shared environment and error handles.</summary>
        public static void InitOCI()
        {
            if (OCIInited) return;
            DetectOCI();
            foreach (FieldInfo F in typeof(OraCall).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (typeof(Delegate).IsAssignableFrom(F.FieldType))
                {
                    string EntryPoint = F.Name.StartsWith("OCIAttr") ? F.Name.Substring(0, 10) : F.Name;
                    F.SetValue(null, Bind(F.FieldType, EntryPoint));
                }
            var EnvCreate = (_OCIEnvCreate)Bind(typeof(_OCIEnvCreate), "OCIEnvCreate");
            if (EnvCreate == null) throw new Exception("OCI client library has no OCIEnvCreate.");
            // OCI_OBJECT (2), with OCI_THREADED (1) when threads share the environment
            Check(EnvCreate(ref hOCIEnv, OCIThreaded ? 3u : 2u, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0, IntPtr.Zero), IntPtr.Zero);
            Check(OCIHandleAlloc(hOCIEnv, ref hOCIError, OCI_HTYPE_ERROR, 0, IntPtr.Zero), IntPtr.Zero);
            PossibleOCICallStyles = TOCICallStyleSet.OCI80;
            OCICallStyle = TOCICallStyle.OCI80;
            OCIInited = true;
        }

        public static void CheckOCI()
        {
            if (!OCIInited) InitOCI();
        }

        /// <summary>Raises unless the client is 8.1 or later.</summary>
        public static void CheckOCI81()
        {
            CheckOCI();
            if (OCIVersion < 8100) throw new Exception("Oracle client 8.1 or later is required.");
        }

        public static void InitMTS()
        {
            CheckOCI();
            if (OraMTSSvcGet == null) throw new Exception("MTS support is not available in this Oracle client.");
        }

        public static void FreeOCI()
        {
            if (!OCIInited) return;
            if (hOCIError != IntPtr.Zero) OCIHandleFree?.Invoke(hOCIError, OCI_HTYPE_ERROR);
            if (hOCIEnv != IntPtr.Zero) OCIHandleFree?.Invoke(hOCIEnv, OCI_HTYPE_ENV);
            hOCIError = hOCIEnv = IntPtr.Zero;
            OCIInited = false;
        }

        public static void FinishOCI() => FreeOCI();

        public static bool GetThreadSafety() => FThreadSafety;

        public static void SetThreadSafety(bool Value) => FThreadSafety = Value;

        /// <summary>Reads the code and text of the last error kept in the error handle.</summary>
        public static int GetOraError(int ErrorCode, ref string ErrorMsg, IntPtr hError)
        {
            if (ErrorCode == OCI_INVALID_HANDLE)
            {
                ErrorMsg = "Invalid handle";
                return ErrorCode;
            }
            IntPtr Err = hError == IntPtr.Zero ? hOCIError : hError;
            int Code = ErrorCode;
            IntPtr Buf = Marshal.AllocHGlobal(1024);
            try
            {
                if (OCIErrorGet != null && Err != IntPtr.Zero && OCIErrorGet(Err, 1, IntPtr.Zero, ref Code, Buf, 1024, OCI_HTYPE_ERROR) == OCI_SUCCESS)
                    ErrorMsg = (Marshal.PtrToStringAnsi(Buf) ?? "").TrimEnd('\n', '\0');
                else
                    ErrorMsg = "OCI error " + ErrorCode;
            }
            finally { Marshal.FreeHGlobal(Buf); }
            return Code;
        }

        public static int GetOraError(int ErrorCode, IntPtr hError)
        {
            string Msg = "";
            return GetOraError(ErrorCode, ref Msg, hError);
        }

        public static int GetMTSError(int ErrorCode, ref string ErrorMsg, IntPtr hError)
        {
            ErrorMsg = "MTS error " + ErrorCode;
            return ErrorCode;
        }

        /// <summary>Raises EOraError with the server's code and text.</summary>
        public static void OraError(int ErrorCode, IntPtr hError)
        {
            string Msg = "";
            int Code = GetOraError(ErrorCode, ref Msg, hError);
            throw new EOraError(Code, Msg, null);
        }

        /// <summary>Raises for a failing status; success, success with info and no data pass.</summary>
        public static void Check(int Status, IntPtr hError)
        {
            if (Status != OCI_SUCCESS && Status != OCI_SUCCESS_WITH_INFO && Status != OCI_NO_DATA)
                OraError(Status, hError);
        }

        public static void OCINumberToBCD(IntPtr Number, ref byte[] Buffer)
        {
            double Value = 0;
            Check(OCINumberToReal(hOCIError, Number, (uint)sizeof(double), ref Value), IntPtr.Zero);
            Buffer = Borland.Vcl.TBcd.ToBytes(new Borland.Vcl.TBcd((decimal)Value));
        }
    }
}
