/*
 * Declares shared enumerations and delegate shapes for the Oracle access layer: option enums,
 * event handler signatures, native callback signatures and bit-set enums. Each [Flags] set enum
 * names its element enum through TSetElementType, and gives element ordinal n the bit 1 << n, so
 * an empty set is 0. Handler delegates use ref parameters to pass values back to whoever raised
 * them. None of the types holds state; they only fix the shapes that other classes agree on.
 */
using System;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    // from OraAlerter.pas

    public enum TEventType : byte { etAlert, etPipe };

    public enum TMessageType : byte { mtNone, mtNumber, mtString, mtDate };

    public delegate void TOnEventEvent(object Sender, string Event, string Message);

    /// <summary>
    /// Whatever the handler leaves in Continue is what the raiser sees after the call returns.
    /// </summary>
    public delegate void TOnTimeOutEvent(object Sender, ref bool Continue);

    // from OraCall.pas

    public enum TOCICallStyle : byte { None, OCI73, OCI80 };

    public enum TOracleHome : byte { ohDefault, ohHome0, ohHome1, ohHome2, ohHome3, ohHome4, ohHome5 };

    /// <summary>
    /// This is a subrange 0..2 of TChangeNotifyOperation. Its three members share ordinals with
    /// that enum's first three, so a cast either way keeps insert, update and delete aligned, and
    /// reordering either enum would break that.
    /// </summary>
    [Borland.Delphi.TUInt32Subrange(0u, 2u, typeof(TChangeNotifyOperation))]
    public enum TChangeNotifyDMLOperation : byte { cnoInsert = 0, cnoUpdate = 1, cnoDelete = 2 };

    public enum TChangeNotifyOperation : byte { cnoInsert, cnoUpdate, cnoDelete, cnoAllRows, cnoAlter, cnoDrop };

    /// <summary>
    /// Bits follow TOCICallStyle ordinals, so None (ordinal 0) is 1, not the empty set. An empty
    /// set is 0, and {OCI73, OCI80} is 2 | 4 = 6.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TOCICallStyle))]
    public enum TOCICallStyleSet : byte { None = 1, OCI73 = 2, OCI80 = 4 };

    /// <summary>
    /// Bits follow TChangeNotifyDMLOperation ordinals: {cnoInsert, cnoDelete} is 1 | 4 = 5.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TChangeNotifyDMLOperation))]
    public enum TChangeNotifyDMLOperations : byte { cnoInsert = 1, cnoUpdate = 2, cnoDelete = 4 };

    /// <summary>
    /// The first three bits match the DML set, so those values carry over unchanged. cnoAllRows
    /// (ordinal 3) is 8, and all six members together give 63.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TChangeNotifyOperation))]
    public enum TChangeNotifyOperations : byte { cnoInsert = 1, cnoUpdate = 2, cnoDelete = 4, cnoAllRows = 8, cnoAlter = 16, cnoDrop = 32 };

    /// <summary>
    /// Through the ref nint arguments the handler returns the buffer, length, indicator and
    /// return-code pointers for row iteration iter, and through piecep a piece code.
    /// </summary>
    [CallConvCdecl]
    public delegate int TOCICallbackDefine(nint octxp, nint defnp, uint iter, ref nint bufpp, ref nint alenpp, ref byte piecep, ref nint indpp, ref nint rcodep);

    /// <summary>
    /// Here alenp is a ref uint length value, whereas the out-bind shape below takes a ref nint
    /// length pointer.
    /// </summary>
    [CallConvCdecl]
    public delegate int TOCICallbackInBind(nint ictxp, nint bindp, uint iter, uint index, ref nint bufpp, ref uint alenp, ref byte piecep, ref nint indpp);

    /// <summary>
    /// The out-bind shape adds rcodepp, so a return-code pointer can be handed back for each iter
    /// and index.
    /// </summary>
    [CallConvCdecl]
    public delegate int TOCICallbackOutBind(nint octxp, nint bindp, uint iter, uint index, ref nint bufpp, ref nint alenpp, ref byte piecep, ref nint indpp, ref nint rcodepp);

    /// <summary>
    /// The payload arrives as a pointer, and iPayloadLen gives its length in bytes.
    /// </summary>
    [CallConvCdecl]
    public delegate int TOCISubscriptionNotify(nint pCtx, nint pSubscrHp, nint pPayload, uint iPayloadLen, nint pDescriptor, uint iMode);

    /// <summary>
    /// Failover type and event arrive as raw uint codes rather than as TFailoverState or
    /// TFailoverType.
    /// </summary>
    public delegate int TOCICallbackFailover(nint svchp, nint envhp, nint fo_ctx, uint fo_type, uint fo_event);

    public delegate nint TGetFlushRef(nint context, nint last);

    public delegate nint TGetRefreshRef(nint context);

    /// <summary>
    /// The attribute-get signature has two shapes. This one passes the attribute as a raw pointer
    /// for any size, while _OCIAttrGet2 uses ref int so a 4-byte attribute lands directly in a
    /// managed variable.
    /// </summary>
    public delegate int _OCIAttrGet1(nint trgthndlp, uint trghndltyp, nint attributep, nint sizep, uint attrtype, nint errhp);

    public delegate int _OCIAttrGet2(nint trgthndlp, uint trghndltyp, ref int attributep, nint sizep, uint attrtype, nint errhp);

    /// <summary>
    /// This is the set counterpart: size is passed by value, and _OCIAttrSet2 takes the value as
    /// ref int instead of a pointer.
    /// </summary>
    public delegate int _OCIAttrSet1(nint trgthndlp, uint trghndltyp, nint attributep, uint size, uint attrtype, nint errhp);

    public delegate int _OCIAttrSet2(nint trgthndlp, uint trghndltyp, ref int attributep, uint size, uint attrtype, nint errhp);

    // from Ora.pas

    public enum TLockMode : byte { lmNone, lmLockImmediate, lmLockDelayed };

    public enum TSequenceMode : byte { smInsert, smPost };

    public enum TRefreshMode : byte { rmNone, rmAfterInsert, rmAfterUpdate, rmAlways };

    public enum TCheckMode : byte { cmNone, cmException, cmRefresh };

    public enum TSubFieldType : byte { stNone, stOraBlob, stOraClob };

    public enum TFailoverState : byte { fsEnd, fsAbort, fsReauth, fsBegin, fsError };

    public enum TFailoverType : byte { ftNone, ftSession, ftSelect, ftTransaction };

    /// <summary>
    /// Only the bounds 0 and 6 are named; the subrange attribute also admits the byte values 1 to 5
    /// between them.
    /// </summary>
    [Borland.Delphi.TUInt32Subrange(0u, 6u, typeof(byte))]
    public enum TCharLength : byte { MinValue = 0, MaxValue = 6 };

    /// <summary>
    /// The eight flags occupy every bit of the byte, so all modes together are 255.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TPlSqlTraceModePart))]
    public enum TPlSqlTraceMode : byte { pmAllCalls = 1, pmEnabledCalls = 2, pmAllExceptions = 4, pmEnabledExceptions = 8, pmAllSql = 16, pmEnabledSql = 32, pmAllLines = 64, pmEnabledLines = 128 };

    /// <summary>
    /// The six flags use bits 0 to 5, so all of them together give 63.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TSqlTraceModePart))]
    public enum TSqlTraceMode : byte { smBasicStatistics = 1, smTypicalStatistics = 2, smAllStatistics = 4, smBindVariables = 8, smWaitEvents = 16, smTimedStatistics = 32 };

    /// <summary>
    /// Both flags together give 3.
    /// </summary>
    [Flags]
    [TSetElementType(typeof(TTraceStatePart))]
    public enum TTraceState : byte { tsSqlTrace = 1, tsPlSqlTrace = 2 };

    public delegate void TConnectChangeEvent(Object Sender, bool Connected);

    /// <summary>
    /// The handler sets Retry to report its choice back to the raiser.
    /// </summary>
    public delegate void TFailoverEvent(Object Sender, TFailoverState FailoverState, TFailoverType FailoverType, ref bool Retry);

    // (038_JallaRel.csproj); the delegates on them come back with those classes.
    public delegate void TOraChangeNotificationEvent(object Sender, TChangeNotifyEventType NotifyType, TNotifyTableChanges TableChanges);

    public enum TOraIsolationLevel : byte { ilReadCommitted, ilSerializable, ilReadOnly };

    // from OraClasses.pas

    public enum TLobType : byte { ltBlob, ltClob, ltNClob };

    public enum TConnectMode : byte { cmNormal, cmSysOper, cmSysDBA, cmSysASM };

    public enum TConnectionType : byte { ctDefault, ctOCIPooled, ctMTSPooled };

    public enum TNlsParamType : byte { nlsDateLanguage, nlsDateFormat, nlsNumericCharacters, nlsTimeStampFormat, nlsTimeStampTZFormat };

    public enum TOptimizerMode : byte { omDefault, omFirstRows1000, omFirstRows100, omFirstRows10, omFirstRows1, omFirstRows, omAllRows, omChoose, omRule };

    public enum TTransactionMode : byte { tmReadOnly, tmReadWrite, tmReadCommitted, tmSerializable };

    public enum TOraTransactionState : byte { tsInactive, tsActive, tsPrepared, tsFinished };

    public enum TChangeNotifyEventType : byte { cneNone, cneStartup, cneShutdown, cneShutdownAny, cneDropDB, cneDereg, cneObjChange };

    public delegate void TChangeNotifyCallback(TChangeNotifyEventType NotifyType, TNotifyTableChanges TableChanges);

    /// <summary>
    /// This is the raw counterpart of TFailoverEvent: state and type are uint values, and Retry is
    /// again returned by ref.
    /// </summary>
    public delegate void TFailoverCallback(uint FailoverState, uint FailoverType, ref bool Retry);

    public delegate void TEndMethod(Exception E);

    public delegate void TRunMethod();

    public delegate void TModifyAction();

    // from OraConnectionPool.pas

    public enum TOraPoolingType : byte { optLocal, optOCI, optMTS };

    // from OraErrHand.pas

    public delegate void TOnOraErrorEvent(object Sender, Exception E, int ErrorCode, string ConstraintName, ref string Msg);

    /// <summary>
    /// This is the TOnOraErrorEvent shape plus ref Handled, so a handler can report that it dealt
    /// with the error while also rewriting Msg.
    /// </summary>
    public delegate void TOnError1Event(object Sender, Exception E, int ErrorCode, string ConstraintName, ref string Msg, ref bool Handled);

    // from OraLoader.pas

    public enum TDPErrorAction : byte { dpAbort, dpFail, dpIgnore };

    public enum TLoadMode : byte { lmDirect, lmDML };

    public delegate void TDPPutDataEvent(TOraLoader Sender);

    /// <summary>
    /// The handler chooses one of dpAbort, dpFail or dpIgnore by assigning Action, and Col and Row
    /// locate the failing value.
    /// </summary>
    public delegate void TDPErrorEvent(TOraLoader Sender, Exception E, int Col, int Row, ref TDPErrorAction Action);

    /// <summary>
    /// The handler fills Value for Column at Row and sets IsEOF; both are read back by the caller
    /// after the call.
    /// </summary>
    public delegate void TDPGetColumnDataEvent(object Sender, TDPColumn Column, int Row, [Borland.Vcl.Variant] ref object Value, ref bool IsEOF);

    // from OraSmart.pas

    public enum TSmartState : byte { dsState, dsView };

    // from OraTransaction.pas

    public enum TGlobalCoordinator : byte { gcInternal, gcMTS };

    // from OraAQ.pas

    public enum TDequeueMode : byte { dqmBrowse, dqmLocked, dqmRemove, dqmRemoveNoData };

    public enum TQueueCompatible : byte { qcDefault, qc80, qc81, qc100 };

    public enum TQueueDeliveryMode : byte { qdmPersistent, qdmBuffered, qdmPersistentOrBuffered };

    public enum TQueueMessageGrouping : byte { qmgNone, qmgTransactional };

    public enum TQueueMessageState : byte { qmsReady, qmsWaiting, qmsProcessed, qmsExpired };

    public enum TQueueNavigation : byte { qnNextMessage, qnNextTransaction, qnFirstMessage, qnFirstMessageMultiGroup, qnNextMessageMultiGroup };

    public enum TQueuePrivilege : byte { qpEnqueue, qpDequeue, qpAll };

    public enum TQueueSequenceDeviation : byte { qsdNone, qsdBefore, qsdTop };

    public enum TQueueSortList : byte { qslDefault, qslPriority, qslEnqueueTime, qslPriorityEnqueueTime, qslEnqueueTimePriority };

    public enum TQueueSystemPrivilege : byte { qspEnqueueAny, qspDequeueAny, qspManageAny };

    public enum TQueueType : byte { qtNormalQueue, qtExceptionQueue };

    public enum TQueueVisibility : byte { qvOnCommit, qvImmediate };
}
