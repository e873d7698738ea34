/*
 * Supplies text-formatting constants and the resource keys for this data-access layer's error and
 * interface messages, grouped by the area that raises them. Every key is a const string marked
 * with TResourceKeyString. The static constructor calls Unit__Init, which is empty, so type
 * initialization sets up no state. C# compiles const values into each caller, so reading any of
 * these constants never runs the static constructor. Changing a value reaches a caller only when
 * that caller is compiled again.
 */
using Borland.Delphi;

namespace JallaRel.Dac.Units
{
    /// <summary>
    /// Holds only constants and static methods, with no instance state.
    /// </summary>
    public sealed class DAConsts
    {
        /// <summary>
        /// This is two characters, carriage return then line feed, so each line break adds 2 to a
        /// string's length.
        /// </summary>
        public const string LineSeparator = "\r\n";
        /// <summary>
        /// Holds the same value as LineSeparator, but it is a separate constant, so editing one
        /// leaves the other at CR LF.
        /// </summary>
        public const string SLLineSeparator = "\r\n";
        public const char Tabulation = '\t';
        /// <summary>
        /// One UTF-16 char encodes to at most 3 UTF-8 bytes, because code points up to U+FFFF need
        /// no more than that, and a surrogate pair's 4 bytes come to 2 per char. For example, 10
        /// chars need at most 30 bytes.
        /// </summary>
        public const byte MaxUTF8CharLen = 3;
        /// <summary>
        /// Each key has the form "JallaRel.Dac.DAConsts:" plus the constant's own name, and the
        /// message text is looked up by this key; renaming a constant without updating its key
        /// string leaves the lookup on the old key.
        /// </summary>
        [TResourceKeyString]
        public const string SUnknownDataType = "JallaRel.Dac.DAConsts:SUnknownDataType";
        /// <summary>
        /// Every key below follows the same pattern, with the attribute and a value equal to the
        /// prefix plus its own name, and a new key keeps that one-to-one match only if it does the
        /// same.
        /// </summary>
        [TResourceKeyString]
        public const string SDataTypeNotSupported = "JallaRel.Dac.DAConsts:SDataTypeNotSupported";
        [TResourceKeyString]
        public const string SFieldNotFound = "JallaRel.Dac.DAConsts:SFieldNotFound";
        [TResourceKeyString]
        public const string SAttributeNotFount = "JallaRel.Dac.DAConsts:SAttributeNotFount";
        [TResourceKeyString]
        public const string SCannotConvertType = "JallaRel.Dac.DAConsts:SCannotConvertType";
        [TResourceKeyString]
        public const string SIllegalFilter = "JallaRel.Dac.DAConsts:SIllegalFilter";
        [TResourceKeyString]
        public const string SNeedBlobType = "JallaRel.Dac.DAConsts:SNeedBlobType";
        [TResourceKeyString]
        public const string SInvalidSharedObject = "JallaRel.Dac.DAConsts:SInvalidSharedObject";
        [TResourceKeyString]
        public const string SInvalidBlob = "JallaRel.Dac.DAConsts:SInvalidBlob";
        [TResourceKeyString]
        public const string SBlobMustBeCached = "JallaRel.Dac.DAConsts:SBlobMustBeCached";
        [TResourceKeyString]
        public const string SCachedAlreadyEnabled = "JallaRel.Dac.DAConsts:SCachedAlreadyEnabled";
        [TResourceKeyString]
        public const string SKeyFieldsRequired = "JallaRel.Dac.DAConsts:SKeyFieldsRequired";
        /// <summary>
        /// This key is separate from SKeyFieldsRequired above, so each names its own message and
        /// neither is an alias for the other.
        /// </summary>
        [TResourceKeyString]
        public const string SKeyFieldsReq = "JallaRel.Dac.DAConsts:SKeyFieldsReq";
        [TResourceKeyString]
        public const string SNoKeyFields = "JallaRel.Dac.DAConsts:SNoKeyFields";
        [TResourceKeyString]
        public const string SBadTableInfoName = "JallaRel.Dac.DAConsts:SBadTableInfoName";
        [TResourceKeyString]
        public const string SBadStatementType = "JallaRel.Dac.DAConsts:SBadStatementType";
        [TResourceKeyString]
        public const string SBadUpdatingTable = "JallaRel.Dac.DAConsts:SBadUpdatingTable";
        [TResourceKeyString]
        public const string SKeyFieldNotFound = "JallaRel.Dac.DAConsts:SKeyFieldNotFound";
        [TResourceKeyString]
        public const string SInvalidUnComprBlobSize = "JallaRel.Dac.DAConsts:SInvalidUnComprBlobSize";
        /// <summary>
        /// The compressed-blob keys are split by what fails to match, size, header or data, so each
        /// failure can carry its own message.
        /// </summary>
        [TResourceKeyString]
        public const string SInvalidComprBlobSize = "JallaRel.Dac.DAConsts:SInvalidComprBlobSize";
        [TResourceKeyString]
        public const string SInvalidComprBlobHeader = "JallaRel.Dac.DAConsts:SInvalidComprBlobHeader";
        [TResourceKeyString]
        public const string SInvalidComprBlobData = "JallaRel.Dac.DAConsts:SInvalidComprBlobData";
        [TResourceKeyString]
        public const string SDataSetIsNotPrepared = "JallaRel.Dac.DAConsts:SDataSetIsNotPrepared";
        [TResourceKeyString]
        public const string SInvalidKeyField = "JallaRel.Dac.DAConsts:SInvalidKeyField";
        [TResourceKeyString]
        public const string SNotCachedUpdate = "JallaRel.Dac.DAConsts:SNotCachedUpdate";
        [TResourceKeyString]
        public const string SUpdateWrongDB = "JallaRel.Dac.DAConsts:SUpdateWrongDB";
        [TResourceKeyString]
        public const string SConnectionNotDefined = "JallaRel.Dac.DAConsts:SConnectionNotDefined";
        [TResourceKeyString]
        public const string SConnectionNotConnected = "JallaRel.Dac.DAConsts:SConnectionNotConnected";
        [TResourceKeyString]
        public const string SCannotConnect = "JallaRel.Dac.DAConsts:SCannotConnect";
        [TResourceKeyString]
        public const string SMacroNotFound = "JallaRel.Dac.DAConsts:SMacroNotFound";
        [TResourceKeyString]
        public const string SNotInTransaction = "JallaRel.Dac.DAConsts:SNotInTransaction";
        [TResourceKeyString]
        public const string SInTransaction = "JallaRel.Dac.DAConsts:SInTransaction";
        [TResourceKeyString]
        public const string STransactionNotAssigned = "JallaRel.Dac.DAConsts:STransactionNotAssigned";
        [TResourceKeyString]
        public const string SUpdateFailed = "JallaRel.Dac.DAConsts:SUpdateFailed";
        [TResourceKeyString]
        public const string SCustomUpdateFailed = "JallaRel.Dac.DAConsts:SCustomUpdateFailed";
        [TResourceKeyString]
        public const string SRefreshFailed = "JallaRel.Dac.DAConsts:SRefreshFailed";
        [TResourceKeyString]
        public const string SInvalidFetchRows = "JallaRel.Dac.DAConsts:SInvalidFetchRows";

        // Query
        [TResourceKeyString]
        public const string SNoCorrespondParam = "JallaRel.Dac.DAConsts:SNoCorrespondParam";
        [TResourceKeyString]
        public const string SUnknownParamDataType = "JallaRel.Dac.DAConsts:SUnknownParamDataType";
        [TResourceKeyString]
        public const string SRecordChanged = "JallaRel.Dac.DAConsts:SRecordChanged";
        [TResourceKeyString]
        public const string STableNameNotDefined = "JallaRel.Dac.DAConsts:STableNameNotDefined";
        [TResourceKeyString]
        public const string SStoredProcNotDefined = "JallaRel.Dac.DAConsts:SStoredProcNotDefined";
        [TResourceKeyString]
        public const string SConnectionIsClosed = "JallaRel.Dac.DAConsts:SConnectionIsClosed";
        [TResourceKeyString]
        public const string SCannotPerformIfPooling = "JallaRel.Dac.DAConsts:SCannotPerformIfPooling";
        [TResourceKeyString]
        public const string SMaxConnectionsReached = "JallaRel.Dac.DAConsts:SMaxConnectionsReached";

        // DataSet
        [TResourceKeyString]
        public const string SDataSetNotDefined = "JallaRel.Dac.DAConsts:SDataSetNotDefined";
        [TResourceKeyString]
        public const string SCannotChangeIsUnicode = "JallaRel.Dac.DAConsts:SCannotChangeIsUnicode";
        [TResourceKeyString]
        public const string SColumnNotFound = "JallaRel.Dac.DAConsts:SColumnNotFound";

        // Timer
        [TResourceKeyString]
        public const string SNoTimers = "JallaRel.Dac.DAConsts:SNoTimers";

        // DAMemUtils
        [TResourceKeyString]
        public const string sBlobNotCompressed = "JallaRel.Dac.DAConsts:sBlobNotCompressed";
        [TResourceKeyString]
        public const string SCompressorNotLinked = "JallaRel.Dac.DAConsts:SCompressorNotLinked";
        [TResourceKeyString]
        public const string SUncompressorNotLinked = "JallaRel.Dac.DAConsts:SUncompressorNotLinked";

        // Update components
        [TResourceKeyString]
        public const string SUpdateComponentCircularReferences = "JallaRel.Dac.DAConsts:SUpdateComponentCircularReferences";
        [TResourceKeyString]
        public const string SUpdateComponentInvalidType = "JallaRel.Dac.DAConsts:SUpdateComponentInvalidType";
        [TResourceKeyString]
        public const string SUpdateObjectEmptySQL = "JallaRel.Dac.DAConsts:SUpdateObjectEmptySQL";

        // DBAccessUtils
        [TResourceKeyString]
        public const string SDateEncodeError = "JallaRel.Dac.DAConsts:SDateEncodeError";
        [TResourceKeyString]
        public const string SInvalidXML = "JallaRel.Dac.DAConsts:SInvalidXML";

        // FNEConsts
        [TResourceKeyString]
        public const string SWrongTblCount = "JallaRel.Dac.DAConsts:SWrongTblCount";
        [TResourceKeyString]
        public const string SBHCaption = "JallaRel.Dac.DAConsts:SBHCaption";
        [TResourceKeyString]
        public const string SBHTableData = "JallaRel.Dac.DAConsts:SBHTableData";
        [TResourceKeyString]
        public const string SAreYouSureRestore = "JallaRel.Dac.DAConsts:SAreYouSureRestore";

        // TBatchMove
        [TResourceKeyString]
        public const string SInvalidBatchMove = "JallaRel.Dac.DAConsts:SInvalidBatchMove";
        [TResourceKeyString]
        public const string SCannotFindField = "JallaRel.Dac.DAConsts:SCannotFindField";

        // CRFunctions.pas
        [TResourceKeyString]
        public const string SInvalidLexem = "JallaRel.Dac.DAConsts:SInvalidLexem";
        [TResourceKeyString]
        public const string SEmptySQLStatement = "JallaRel.Dac.DAConsts:SEmptySQLStatement";
        [TResourceKeyString]
        public const string SInvalidBlobPosition = "JallaRel.Dac.DAConsts:SInvalidBlobPosition";
        [TResourceKeyString]
        public const string SNoConnectionsInTransaction = "JallaRel.Dac.DAConsts:SNoConnectionsInTransaction";
        [TResourceKeyString]
        public const string SMultiConnectionsInTransaction = "JallaRel.Dac.DAConsts:SMultiConnectionsInTransaction";
        [TResourceKeyString]
        public const string SConnectionInTransactionNotActive = "JallaRel.Dac.DAConsts:SConnectionInTransactionNotActive";
        [TResourceKeyString]
        public const string SUnsupportedIsolationLevel = "JallaRel.Dac.DAConsts:SUnsupportedIsolationLevel";
        [TResourceKeyString]
        public const string SIsolationLevelNotSupportedWithMTS = "JallaRel.Dac.DAConsts:SIsolationLevelNotSupportedWithMTS";
        [TResourceKeyString]
        public const string SReadOnlyTransactionNotSupported = "JallaRel.Dac.DAConsts:SReadOnlyTransactionNotSupported";

        // DBAccess.pas
        [TResourceKeyString]
        public const string SOperationNotSupported = "JallaRel.Dac.DAConsts:SOperationNotSupported";
        [TResourceKeyString]
        public const string SMultipleTransactionsNotSupported = "JallaRel.Dac.DAConsts:SMultipleTransactionsNotSupported";
        [TResourceKeyString]
        public const string SMTSNotSupported = "JallaRel.Dac.DAConsts:SMTSNotSupported";
        [TResourceKeyString]
        public const string SVarSubtypeNotSupported = "JallaRel.Dac.DAConsts:SVarSubtypeNotSupported";
        [TResourceKeyString]
        public const string SInvalidParamsArray = "JallaRel.Dac.DAConsts:SInvalidParamsArray";
        [TResourceKeyString]
        public const string SUnsupportedMetaDataKind = "JallaRel.Dac.DAConsts:SUnsupportedMetaDataKind";

        /// <summary>
        /// Runs the first time Unit__Init is called directly, before that call, so the empty body
        /// executes twice on that first call.
        /// </summary>
        static DAConsts()
        {
            Unit__Init();
        }

        /// <summary>
        /// The body is empty, so a direct call has no effect beyond triggering the static
        /// constructor the first time.
        /// </summary>
        public static void Unit__Init()
        {
        }
    }
}
