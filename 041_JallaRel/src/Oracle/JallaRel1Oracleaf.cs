/*
 * Adds 86 named string constants and an empty constructor to JallaRel1Oracler. Because each member
 * is const, the compiler copies its text into every place that uses it. The constants can also
 * serve as switch case labels and attribute arguments. They are reached through the type name, as
 * in JallaRel1Oracleaf.a, without creating an instance.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
	internal class JallaRel1Oracleaf : JallaRel1Oracler
	{
		/// <summary>
		/// Names run from a to z, then aa to az, a0 to a9 and ba to bx. Each value's text is
		/// unrelated to its one- or two-letter name, so find a constant by its text rather than
		/// guessing from its name.
		/// </summary>
		internal const string a = "InvalidConnectMode";
		internal const string b = "CanNotFoundOracleHome";
		internal const string c = "ORA12545";
		internal const string d = "ORA12541";
		internal const string e = "NETNetworkError";
		internal const string f = "NETUnknownError";
		internal const string g = "NETInvalidSID";
		internal const string h = "NETInternalError";
		internal const string i = "NetUnsupportedDataType";
		internal const string j = "ORA24338";
		internal const string k = "BufferOffsetNotNegative";
		internal const string l = "FieldOffsetNotNegative";
		internal const string m = "LengthNotNegative";
		internal const string n = "CanNotCopyToNULLBFILE";
		internal const string o = "CanNotOpenNULLLOB";
		internal const string p = "CanNotModifyNULLBFILE";
		internal const string q = "CanNotReadClosedBFILE";
		internal const string r = "NeedOCI9Interface";
		internal const string s = "ItersGreater1";
		internal const string t = "ItersLess65535";
		internal const string u = "ValueCannotBeNull";
		internal const string v = "YouMustSetupNamePasswordServer";
		internal const string w = "CanNotGetPointerFromNULL";
		internal const string x = "YouCallMethodWhenOCILoaded";
		internal const string y = "CanNotLoadOciFromHome";
		internal const string z = "CanNotLoadOracleClient";
		internal const string aa = "OciInvalidHandle";
		internal const string ab = "OciNoData";
		internal const string ac = "OciNotInitialized";
		internal const string ad = "CanNotFindTnsnames";
		internal const string ae = "CanNotObtainOracleClientFromRegistry";
		internal const string af = "ORA01867";
		internal const string ag = "ORA01873";
		internal const string ah = "ORA01843";
		internal const string ai = "ORA01850";
		internal const string aj = "ORA01851";
		internal const string ak = "ORA01852";
		internal const string al = "ORA01870";
		internal const string am = "DataTypeDoesNotSupportedByOracleLoader";
		internal const string an = "CanNotConvertValueToColumnDataType";
		internal const string ao = "ColumnWithIndexDoesNotExist";
		internal const string ap = "ColumnWithNameDoesNotExist";
		internal const string aq = "loaderErr";
		internal const string ar = "CallOpenFirst";
		internal const string @as = "TableNamePropertyNotInited";
		internal const string at = "InvalidDataTypeForOracleLob";
		internal const string au = "CanNotAppendToNULLOracleLob";
		internal const string av = "CanNotCopyToNULLLOB";
		internal const string aw = "CanNotEraseFromNULLLOB";
		internal const string ax = "InvalidSeekOriginValue";
		internal const string ay = "CanNotSeekBeyondLOBLength";
		internal const string az = "CanNotChangeNULLLOBLength";
		internal const string a0 = "CanNotWriteToBFILE";
		internal const string a1 = "BufferOffCcanNotBeGreaterBufferLength";
		internal const string a2 = "CanNotChangeBFILELength";
		internal const string a3 = "CanNotWriteToNULLLOB";
		internal const string a4 = "CountCanNotBeNegative";
		internal const string a5 = "ValueLengthMustBe22";
		internal const string a6 = "ValueWasLargeOrSmallForInt32";
		internal const string a7 = "ValueWasLargeOrSmallForInt64";
		internal const string a8 = "TypeNameNotDef";
		internal const string a9 = "CanNotConvert";
		internal const string ba = "PackgeNameNotInit";
		internal const string bb = "ParameterValueTypeNotArray";
		internal const string bc = "ParameterValueIsNull";
		internal const string bd = "ArrayLengthCanNotBeLess0";
		internal const string be = "ObjectTypeNameMustBeSpecified";
		internal const string bf = "ArgumentItersMustBeEqualToArrayLength";
		internal const string bg = "InvalidDestinationType";
		internal const string bh = "WrongTypeArgument";
		internal const string bi = "PassedArgumentNotValidSecurityElement";
		internal const string bj = "InvalidSecurityXMLVersion";
		internal const string bk = "ObjectDoesNotExist";
		internal const string bl = "ORA03134";
		internal const string bm = "CannotReceiveRecordType";
		internal const string bn = "YearIsOutOfRange";
		internal const string bo = "MonthIsOutOfRange";
		internal const string bp = "DayIsOutOfRange";
		internal const string bq = "HourIsOutOfRange";
		internal const string br = "MinuteIsOutOfRange";
		internal const string bs = "SecondIsOutOfRange";
		internal const string bt = "NanosecondIsOutOfRange";
		internal const string bu = "TransactionIsolationLevelNotSupported";
		internal const string bv = "ArrayTypeCodeNotSuppotred";
		internal const string bw = "ValueTypeNotSuppotred";
		/// <summary>
		/// bx is the last member. A new constant needs a name not already used in this class, since
		/// two members with the same name will not compile.
		/// </summary>
		internal const string bx = "ORA24344";

		/// <summary>
		/// Takes no arguments and does no work of its own, so creating an instance runs only
		/// JallaRel1Oracler's parameterless constructor. Because the class is internal, this public
		/// constructor is reachable only inside the assembly.
		/// </summary>
		public JallaRel1Oracleaf()
		{
		}
    }
}
