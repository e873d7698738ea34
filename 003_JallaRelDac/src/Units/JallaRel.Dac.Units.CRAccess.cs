/*
 * Defines byte codes for named properties (the pr constants) and two data type codes (the dt
 * constants), plus a helper that reads the table name carried by a field descriptor. The static
 * constructor calls Initialize before the class is first used, and Initialize has no body here.
 * UnitTypes declares one private field for each related type of the unit, each field named after
 * its type.
 */
namespace JallaRel.Dac.Units {
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    using System.Runtime.InteropServices;

    public sealed class CRAccess {
        
        /// <summary>
        /// Each pr code is distinct but the values are not contiguous: for example 2 is followed by
        /// 4, 5 by 10, and 29 by 31. A new code has to be checked against all existing ones.
        /// </summary>
        public const byte prUsername = 1;

        public const byte prPassword = 2;

        public const byte prServer = 4;

        public const byte prAutoCommit = 5;

        public const byte prSQL = 10;

        public const byte prScanParams = 11;

        public const byte prSQLType = 12;

        public const byte prRowsProcessed = 13;

        public const byte prUniDirectional = 20;

        public const byte prFetchRows = 21;

        public const byte prFetchAll = 22;

        public const byte prRowsFetched = 23;

        public const byte prExecuting = 24;

        public const byte prLongStrings = 25;

        public const byte prEnableEmptyStrings = 26;

        public const byte prFlatBuffers = 27;

        public const byte prConvertEOL = 28;

        public const byte prIndexFieldNames = 29;

        public const byte prDisconnectedMode = 31;

        public const byte prDisableParamScan = 32;

        public const byte prStoredProcIsQuery = 33;

        public const byte prQuoteNames = 34;

        public const byte prIsolationLevel = 35;

        public const byte prTransactionReadOnly = 37;

        public const byte prDatabase = 38;

        public const byte prPort = 39;

        public const byte prMaxStringSize = 40;

        public const byte prEnableBCD = 41;

        public const byte prEnableFmtBCD = 42;

        public const byte prCanReadParams = 43;

        public const byte prReadOnly = 44;

        public const byte prIsStoredProc = 45;

        public const byte prIsSelectParams = 46;

        public const byte prLockFetchAll = 47;

        public const byte prDefaultSortType = 48;

        public const byte prLastInsertId = 49;

        /// <summary>
        /// The dt codes have their own numbering apart from the pr codes, so dtSingle and
        /// prUsername share the value 1, and only the context of use tells them apart.
        /// </summary>
        public const byte dtSingle = 1;

        public const byte dtUInt8 = 2;

        /// <summary>
        /// Runs once before the first access to any static member, so Initialize is always called
        /// before GenerateTableName.
        /// </summary>
        static CRAccess() {
            CRAccess.Initialize();
        }

        /// <summary>
        /// FieldDesc must be a non-null TCRFieldDesc, because the result of the as-cast is
        /// dereferenced without a check. A descriptor with no TableInfo gives an empty string
        /// instead of a table name.
        /// </summary>
        public static string GenerateTableName([In] TFieldDesc FieldDesc) {
            string value;
            if ((FieldDesc as TCRFieldDesc).TableInfo != null) {
                value = (FieldDesc as TCRFieldDesc).TableInfo.TableName;
            } else {
                value = "";
            }
            return value;
        }

        /// <summary>
        /// Called by the static constructor and public, so callers may run it again, which is
        /// harmless while it stays empty.
        /// </summary>
        public static void Initialize() {
        }

        private sealed class UnitTypes
        {
            private TCommandType TCommandType;

            private TCursorState TCursorState;

            private TErrorProc TErrorProc;

            private TReconnectProc TReconnectProc;

            private TBoolProc TBoolProc;

            private TBeforeFetchProc TBeforeFetchProc;

            private TAfterFetchProc TAfterFetchProc;

            private TDataChangeProc TDataChangeProc;

            private TReadParamsProc TReadParamsProc;

            private EFailOver EFailOver;

            private TCRConnection TCRConnection;

            private TCRCommand TCRCommand;

            private TCRTableInfo TCRTableInfo;

            private TCRTablesInfo TCRTablesInfo;

            private TCRFieldDesc TCRFieldDesc;

            private TCRRecordSet TCRRecordSet;

            private TParamDirection TParamDirection;

            private TParamDesc TParamDesc;

            private TParamDescs TParamDescs;

            private TCRConnections TCRConnections;

            private TCRErrorProc TCRErrorProc;

            private TCRIsolationLevel TCRIsolationLevel;

            private TCRTransactionAction TCRTransactionAction;

            private TCRTransaction TCRTransaction;

            private TMTSTransaction TMTSTransaction;

            private TDataHelper TDataHelper;

            /// <summary>
            /// Unlike its neighbours, this field is a plain bool array and not a named type.
            /// </summary>
            private bool[] TBooleanArray;

            private TCRMetaData TCRMetaData;

            private TCRCursor TCRCursor;
        }
    }
}
