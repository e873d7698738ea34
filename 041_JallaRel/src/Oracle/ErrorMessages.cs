/*
 * Holds the message keys that this Oracle layer passes to the base class r. Each value is the
 * field's own name spelled the same way, except LoaderError, whose value is "loaderErr". Code that
 * receives these strings gets the value, not the field name. So editing a value while keeping the
 * name changes the key that callers see.
 */
namespace JallaRel.Oracle
{
	internal class ErrorMessages : JallaRel.Common.r
	{   
	    /// <summary>
	    /// These keys cover connection mode, locating the client home and network failures.
	    /// </summary>
	    internal const string InvalidConnectMode = "InvalidConnectMode";
	    internal const string CanNotFoundOracleHome = "CanNotFoundOracleHome";
	    /// <summary>
	    /// Keys named ORA plus digits reuse those digits exactly, so the value text and the field
	    /// name always match.
	    /// </summary>
	    internal const string ORA12545 = "ORA12545";
	    internal const string ORA12541 = "ORA12541";
	    internal const string NETNetworkError = "NETNetworkError";
        internal const string NETUnknownError = "NETUnknownError";
        internal const string NETInvalidSID = "NETInvalidSID";
        internal const string NETInternalError = "NETInternalError";
	    /// <summary>
	    /// These keys cover data types that cannot be sent or handled.
	    /// </summary>
	    internal const string NetUnsupportedDataType = "NetUnsupportedDataType";
	    internal const string UnsupportedDataType = "UnsupportedDataType";
	    internal const string ORA24338 = "ORA24338";
	    /// <summary>
	    /// These are argument checks on buffers and LOB or BFILE operations. They separate negative
	    /// offsets and lengths from attempts to act on NULL or closed objects.
	    /// </summary>
	    internal const string BufferOffsetNotNegative = "BufferOffsetNotNegative";
	    internal const string FieldOffsetNotNegative = "FieldOffsetNotNegative";
	    internal const string LengthNotNegative = "LengthNotNegative";
	    internal const string CanNotCopyToNULLBFILE = "CanNotCopyToNULLBFILE";
        internal const string CanNotOpenNULLLOB = "CanNotOpenNULLLOB";
        internal const string CanNotModifyNULLBFILE = "CanNotModifyNULLBFILE";
        internal const string CanNotReadClosedBFILE = "CanNotReadClosedBFILE";
	    internal const string NeedOCI9Interface = "NeedOCI9Interface";
	    /// <summary>
	    /// This pair names the lower and upper bounds for an iteration count. The upper bound,
	    /// 65535, appears in the name and value.
	    /// </summary>
	    internal const string ItersGreater1 = "ItersGreater1";
	    internal const string ItersLess65535 = "ItersLess65535";
	    internal const string ValueCannotBeNull = "ValueCannotBeNull";
	    internal const string YouMustSetupNamePasswordServer = "YouMustSetupNamePasswordServer";
        /// <summary>
        /// These keys cover loading the client library and the state of its handles. They include
        /// the cases of reaching the library before it is loaded or after it is loaded.
        /// </summary>
        internal const string CanNotGetPointerFromNULL = "CanNotGetPointerFromNULL";
	    internal const string YouCallMethodWhenOCILoaded = "YouCallMethodWhenOCILoaded";
	    internal const string CanNotLoadOciFromHome = "CanNotLoadOciFromHome";

	    internal const string CanNotLoadOracleClient = "CanNotLoadOracleClient";
	    internal const string OciInvalidHandle = "OciInvalidHandle";
	    internal const string OciNoData = "OciNoData";
	    internal const string OciNotInitialized = "OciNotInitialized";
	    /// <summary>
	    /// These keys cover failures to find tnsnames or to obtain client details from the
	    /// registry.
	    /// </summary>
	    internal const string CanNotFindTnsnames = "CanNotFindTnsnames";
        internal const string CanNotObtainOracleClientFromRegistry = "CanNotObtainOracleClientFromRegistry";
	    internal const string ORA01867 = "ORA01867";
	    internal const string ORA01873 = "ORA01873";
	    internal const string ORA01843 = "ORA01843";
	    internal const string ORA01850 = "ORA01850";

        internal const string ORA01851 = "ORA01851";
	    internal const string ORA01852 = "ORA01852";
	    internal const string ORA01870 = "ORA01870";
	    /// <summary>
	    /// These keys are for the loader and its column lookups by index or by name. They include
	    /// calling an operation before opening or before setting a table name.
	    /// </summary>
	    internal const string DataTypeDoesNotSupportedByOracleLoader = "DataTypeDoesNotSupportedByOracleLoader";
	    internal const string CanNotConvertValueToColumnDataType = "CanNotConvertValueToColumnDataType";
	    internal const string ColumnWithIndexDoesNotExist = "ColumnWithIndexDoesNotExist";
	    internal const string ColumnWithNameDoesNotExist = "ColumnWithNameDoesNotExist";
	    internal const string LoaderError = "loaderErr";
	    internal const string CallOpenFirst = "CallOpenFirst";
	    internal const string TableNamePropertyNotInited = "TableNamePropertyNotInited";
	    /// <summary>
	    /// This is a second group of LOB checks: appending, copying, erasing, seeking, resizing and
	    /// writing. The BFILE entries say it cannot be written or resized.
	    /// </summary>
	    internal const string InvalidDataTypeForOracleLob = "InvalidDataTypeForOracleLob";
	    internal const string CanNotAppendToNULLOracleLob = "CanNotAppendToNULLOracleLob";
	    internal const string CanNotCopyToNULLLOB = "CanNotCopyToNULLLOB";
	    internal const string CanNotEraseFromNULLLOB = "CanNotEraseFromNULLLOB";
	    internal const string InvalidSeekOriginValue = "InvalidSeekOriginValue";
	    internal const string CanNotSeekBeyondLOBLength = "CanNotSeekBeyondLOBLength";

	    internal const string CanNotChangeNULLLOBLength = "CanNotChangeNULLLOBLength";
	    internal const string CanNotWriteToBFILE = "CanNotWriteToBFILE";
	    internal const string BufferOffCcanNotBeGreaterBufferLength = "BufferOffCcanNotBeGreaterBufferLength";
	    internal const string CanNotChangeBFILELength = "CanNotChangeBFILELength";
	    internal const string CanNotWriteToNULLLOB = "CanNotWriteToNULLLOB";
        internal const string CountCanNotBeNegative = "CountCanNotBeNegative";
	    /// <summary>
	    /// The 22 in this key matches the fixed size that ParameterCodec writes for type codes 2,
	    /// 3, 4 and 6.
	    /// </summary>
	    internal const string ValueLengthMustBe22 = "ValueLengthMustBe22";
	    /// <summary>
	    /// These keys are for numeric values that overflow Int32 or Int64, and for failed
	    /// conversions.
	    /// </summary>
	    internal const string ValueWasLargeOrSmallForInt32 = "ValueWasLargeOrSmallForInt32";
	    internal const string ValueWasLargeOrSmallForInt64 = "ValueWasLargeOrSmallForInt64";
	    internal const string TypeNameNotDef = "TypeNameNotDef";
	    internal const string CanNotConvert = "CanNotConvert";

		/// <summary>
		/// These keys cover parameter and array binding, such as a missing package or type name, an
		/// empty value, a non-array value or a mismatched count.
		/// </summary>
		internal const string PackgeNameNotInit = "PackgeNameNotInit";
	    internal const string ParameterValueTypeNotArray = "ParameterValueTypeNotArray";
	    internal const string ParameterValueIsNull = "ParameterValueIsNull";
	    internal const string ArrayLengthCanNotBeLess0 = "ArrayLengthCanNotBeLess0";
	    internal const string ObjectTypeNameMustBeSpecified = "ObjectTypeNameMustBeSpecified";
	    internal const string ArgumentItersMustBeEqualToArrayLength = "ArgumentItersMustBeEqualToArrayLength";
	    internal const string InvalidDestinationType = "InvalidDestinationType";
        internal const string WrongTypeArgument = "WrongTypeArgument";
	    /// <summary>
	    /// These keys are for reading security settings from XML.
	    /// </summary>
	    internal const string PassedArgumentNotValidSecurityElement = "PassedArgumentNotValidSecurityElement";
	    internal const string InvalidSecurityXMLVersion = "InvalidSecurityXMLVersion";
	    internal const string ObjectDoesNotExist = "ObjectDoesNotExist";
	    internal const string ORA03134 = "ORA03134";
	    internal const string CannotReceiveRecordType = "CannotReceiveRecordType";

		/// <summary>
		/// These range checks cover each date and time component, from year down to nanosecond.
		/// </summary>
		internal const string YearIsOutOfRange = "YearIsOutOfRange";
	    internal const string MonthIsOutOfRange = "MonthIsOutOfRange";
	    internal const string DayIsOutOfRange = "DayIsOutOfRange";
	    internal const string HourIsOutOfRange = "HourIsOutOfRange";
	    internal const string MinuteIsOutOfRange = "MinuteIsOutOfRange";
	    internal const string SecondIsOutOfRange = "SecondIsOutOfRange";
	    internal const string NanosecondIsOutOfRange = "NanosecondIsOutOfRange";
	    /// <summary>
	    /// These keys cover features that are not supported: isolation levels, array type codes,
	    /// value types, and attribute access or insertion on arrays.
	    /// </summary>
	    internal const string TransactionIsolationLevelNotSupported = "TransactionIsolationLevelNotSupported";
	    internal const string ArrayTypeCodeNotSuppotred = "ArrayTypeCodeNotSuppotred";
	    internal const string ValueTypeNotSuppotred = "ValueTypeNotSuppotred";
	    internal const string ORA24344 = "ORA24344";
	    internal const string OraArrayNotSupportAttributes = "OraArrayNotSupportAttributes";
	    internal const string OraArrayNotSupportInsert = "OraArrayNotSupportInsert";
        internal const string WrongParameterSize = "WrongParameterSize";
        internal const string VarNameNotDef = "VarNameNotDef";
        internal const string InternalOracleClientError = "InternalOracleClientError";
	}
}
