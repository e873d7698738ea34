/*
 * Declares the shared types of the data-access layer: COM interfaces for distributed transaction
 * options and control and for an external SQL monitor, callback delegates that components use to
 * hand events and decisions to user code, and enums backed by a byte or ushort. Several ordinal
 * enums have a [Flags] twin whose member values are powers of two at the same positions, so a set
 * of options is a single bitmask. The internal delegates at the end have the shapes of Win32
 * service-control and server-enumeration functions. Because they are delegate types rather than
 * DllImport methods, they can only be invoked through a delegate instance.
 */
using System;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
  using System.ComponentModel;
  #pragma warning disable 109
  
  // Interface Definitions
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MTSCall")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3a6ad9e0-23b9-11cf-ad60-00aa00a74ccd")]
  [ComImport]
  public interface ICRTransactionOptions
  {
    
    /// <summary>
    /// With PreserveSig the HRESULT comes back as the int result and nothing is thrown, so the
    /// caller must test it; negative values mean failure. ICRTransactionOptionsSC carries the same
    /// GUID, so one COM object can be cast to either view.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int SetOptions(ref CRXACTOPT pOptions);
    
    /// <summary>
    /// pOptions is by ref, so the caller supplies a CRXACTOPT even when only reading it, and the
    /// COM object fills it in place.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int GetOptions(ref CRXACTOPT pOptions);
  }
  

  [Borland.Delphi.TUnitName("JallaRel.Dac.MTSCall")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3a6ad9e0-23b9-11cf-ad60-00aa00a74ccd")]
  [ComImport]
  public interface ICRTransactionOptionsSC
  {
    
    /// <summary>
    /// Without PreserveSig the runtime turns a failing HRESULT into an exception, so this view
    /// returns void. Its methods must stay in the same order as in ICRTransactionOptions because
    /// both map the same vtable slots.
    /// </summary>
    void SetOptions(ref CRXACTOPT pOptions);
    
    /// <summary>
    /// Same slot as GetOptions in the PreserveSig view; a failure here surfaces as an exception
    /// instead of a code.
    /// </summary>
    void GetOptions(ref CRXACTOPT pOptions);
  }
  

  [Borland.Delphi.TUnitName("JallaRel.Dac.MTSCall")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("0fb15084-af41-11ce-bd2b-204c4f4f5020")]
  [ComImport]
  public interface ICRTransactionSC
  {
    
    /// <summary>
    /// Failures throw, as in the other SC interface. fRetaining and the grfTC and grfRM flag words
    /// are passed through unchanged to the transaction object.
    /// </summary>
    void Commit(Borland.Delphi.LongBool fRetaining, uint grfTC, uint grfRM);
    
    /// <summary>
    /// pboidReason is a raw nint rather than a marshaled structure, so a caller with no reason
    /// block can pass a zero pointer.
    /// </summary>
    void Abort(nint pboidReason, Borland.Delphi.LongBool fRetaining, Borland.Delphi.LongBool fAsync);
    
    /// <summary>
    /// As an out parameter, the callee fills the whole CRXACTTRANSINFO and the caller's prior
    /// contents are not sent.
    /// </summary>
    void GetTransactionInfo(out CRXACTTRANSINFO pinfo);
  }
  

  /// <summary>
  /// Every method returns its HRESULT as an int instead of throwing, so callers decide how to treat
  /// a failing monitor. All strings cross as ANSI char pointers (LPStr).
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBMonitorIntf")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("89f49e64-f6e0-11d6-9038-00c02631bdc7")]
  [ComImport]
  public interface IDBMonitor
  {
    
    /// <summary>
    /// For an out LPStr string the marshaler copies the callee's buffer into a managed string and
    /// frees that buffer with CoTaskMemFree. The monitor must therefore allocate it with the COM
    /// task allocator.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int GetVersion([MarshalAs(UnmanagedType.LPStr)] out string Version);
    
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int SetCaption([In, MarshalAs(UnmanagedType.LPStr)] string Caption);
    
    /// <summary>
    /// Active comes back as an int rather than a bool, so the caller chooses which values count as
    /// active.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int IsMonitorActive(out int Active);
    
    /// <summary>
    /// Msg is by ref, so the monitor reads the caller's TMonitorMessage directly and any change it
    /// makes is copied back on return.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int OnEvent(ref TMonitorMessage Msg, [In, MarshalAs(UnmanagedType.LPStr)] string ParamStr);
    
    /// <summary>
    /// Params is marshaled in only, as a C array of TSQLParam structs, and its length is not sent.
    /// ParamCount must match the entries the monitor may read; for example, three parameters means
    /// ParamCount 3.
    /// </summary>
    [PreserveSig]
    [return:Borland.Vcl.HRESULT()]
    int OnExecute(ref TMonitorMessage Msg, [In, MarshalAs(UnmanagedType.LPStr)] string SQL, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] TSQLParam[] Params, int ParamCount, int RowsAffected);
  }
  

  // Delegates Definitions
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TAfterExecuteEvent(object Sender, bool Result);


  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TAfterFetchEvent(JallaRel.Dac.TCustomDADataSet DataSet);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TAfterFetchProc();


  [Borland.Delphi.TUnitName("JallaRel.Dac.DAScript")]
  public delegate void TAfterStatementExecuteEvent(object Sender, string SQL);


  /// <summary>
  /// Cancel is by ref: a handler that leaves it alone returns the caller's starting value, and one
  /// that sets it hands the new value back to the caller.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TBeforeFetchEvent(JallaRel.Dac.TCustomDADataSet DataSet, ref bool Cancel);


  /// <summary>
  /// Unlike TBeforeFetchEvent, Cancel is out here, so every handler must assign it before returning
  /// and never sees the caller's prior value.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TBeforeFetchProc(out bool Cancel);


  /// <summary>
  /// SQL and Omit are both by ref, so a handler can rewrite the statement text or set Omit, and the
  /// caller sees both new values after the call.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DAScript")]
  public delegate void TBeforeStatementExecuteEvent(object Sender, ref string SQL, ref bool Omit);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TBoolProc(bool Value);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRBatchMove")]
  public delegate void TCRBatchMoveProgressEvent(object Sender, int Percent);


  /// <summary>
  /// Fail is by ref, so the handler's choice flows back to whoever raised the error.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TCRErrorProc(System.Exception E, ref bool Fail);


  /// <summary>
  /// Returns an HRESULT as an int. riid and pvConfigParams are raw pointers, so the caller marshals
  /// the interface GUID and any configuration block itself, and the manager comes back typed as
  /// ICRTransactionDispenserSC.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.MTSCall")]
  public delegate int _DtcGetTransactionManagerEx(string pszHost, string pszTmName, nint riid, int grfOptions, nint pvConfigParams, out JallaRel.Dac.ICRTransactionDispenserSC ppvObject);


  /// <summary>
  /// ConnLostCause is passed by value as a TConnLostCause. RetryMode is by ref, so the handler
  /// returns one of rmRaise, rmReconnect or rmReconnectExecute to the caller.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TConnectionLostEvent(object Sender, System.ComponentModel.Component Component, JallaRel.Dac.TConnLostCause ConnLostCause, ref JallaRel.Dac.TRetryMode RetryMode);


  /// <summary>
  /// Carries a per-object position (ObjectNum of ObjectCount) together with an overall Percent, so
  /// one handler can show both.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DADump")]
  public delegate void TDABackupProgressEvent(object Sender, string ObjectName, int ObjectNum, int ObjectCount, int Percent);


  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TDAConnectionErrorEvent(object Sender, JallaRel.Dac.EDAError E, ref bool Fail);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRBatchMove")]
  public delegate bool TDALocate();


  [Borland.Delphi.TUnitName("JallaRel.Dac.DADump")]
  public delegate void TDARestoreProgressEvent(object Sender, int Percent);


  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TDATransactionErrorEvent(object Sender, JallaRel.Dac.EDAError E, ref bool Fail);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TDataChangeProc();


  /// <summary>
  /// Receives a raw record buffer with no length, so the filter and its caller must agree on the
  /// record layout.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public delegate bool TFilterFunc(nint RecBuf);


  // TGetColumnDataEvent (DALoader) stands in DALoaderCore.cs: it names TDAColumn and builds with the DALoader unit.


  [Borland.Delphi.TUnitName("JallaRel.Dac.DALoader")]
  public delegate void TLoaderProgressEvent(object Sender, int Percent);


  /// <summary>
  /// Three flags and the cause are by ref, so one callback can write back whether to fail,
  /// reconnect and re-execute, and can revise the cause. ReconnectAttempt arrives by value, which
  /// lets a handler act differently on later attempts.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TErrorProc(System.Exception E, ref bool Fail, ref bool Reconnect, ref bool Reexecute, int ReconnectAttempt, ref JallaRel.Dac.TConnLostCause ConnLostCause);


  /// <summary>
  /// Action is by ref and takes a TUpdateRecAction, so the handler reports per record how it was
  /// dealt with; LastItem marks the final record in the run.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public delegate void TOnApplyRecord(JallaRel.Dac.TUpdateRecKind UpdateKind, ref JallaRel.Dac.TUpdateRecAction Action, bool LastItem);


  /// <summary>
  /// Action is by ref, so the handler picks one of eaAbort, eaFail, eaException or eaContinue for
  /// the statement that failed.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DAScript")]
  public delegate void TOnErrorEvent(object Sender, System.Exception E, string SQL, ref JallaRel.Dac.TErrorAction Action);


  /// <summary>
  /// Both arguments are raw pointers with no sizes, so buffer lengths must be agreed outside this
  /// call.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public delegate void TOnGetCachedBuffer(nint Buffer, nint Source);


  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public delegate void TOnGetCachedFields();


  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public delegate void TOnModifyRecord();


  [Borland.Delphi.TUnitName("JallaRel.Dac.DASQLMonitor")]
  public delegate void TOnSQLEvent(object Sender, string Text, JallaRel.Dac.TDATraceFlag Flag);


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TReadParamsProc();


  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public delegate void TReconnectProc();


  [Borland.Delphi.TUnitName("JallaRel.Dac.MemDS")]
  public delegate void TUpdateErrorEvent(Borland.Vcl.TDataSet DataSet, Borland.Vcl.EDatabaseError E, Borland.Vcl.TUpdateKind UpdateKind, ref Borland.Vcl.TUpdateAction UpdateAction);


  /// <summary>
  /// StatementTypes is the [Flags] set, so a single call can report several statement kinds at
  /// once.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public delegate void TUpdateExecuteEvent(Borland.Vcl.TDataSet Sender, JallaRel.Dac.TStatementTypes StatementTypes, JallaRel.Dac.TDAParams Params);


  [Borland.Delphi.TUnitName("JallaRel.Dac.MemDS")]
  public delegate void TUpdateRecordEvent(Borland.Vcl.TDataSet DataSet, Borland.Vcl.TUpdateKind UpdateKind, ref Borland.Vcl.TUpdateAction UpdateAction);


  // Enums
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRBatchMove")]
  public enum TCRBatchMode : byte
  {
    bmAppend = 0,
    bmUpdate = 1,
    bmAppendUpdate = 2,
    bmDelete = 3
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRBatchMove")]
  public enum TCRFieldMappingMode : byte
  {
    mmFieldIndex = 0,
    mmFieldName = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.VirtualTable")]
  public enum TCRFileFormat : byte
  {
    ffVTD = 0,
    ffXML = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public enum TCRIsolationLevel : byte
  {
    /// <summary>
    /// Numeric order does not follow isolation strength: ilReadUnCommitted (1) sits above
    /// ilReadCommitted (0), so these values should not be compared by size.
    /// </summary>
    ilReadCommitted = 0,
    ilReadUnCommitted = 1,
    ilRepeatableRead = 2,
    ilIsolated = 3,
    ilSnapshot = 4,
    ilCustom = 5
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TCRServiceStatus : byte
  {
    ssStopped = 0,
    ssStartPending = 1,
    ssStopPending = 2,
    ssRunning = 3,
    ssContinuePending = 4,
    ssPausePending = 5,
    ssPaused = 6
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public enum TCRTransactionAction : byte
  {
    taCommit = 0,
    taRollback = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public enum TCommandType : byte
  {
    ctUnknown = 0,
    ctStatement = 1,
    ctCursor = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TCompareOption : byte
  {
    /// <summary>
    /// Gives bit positions for TCompareOptions: member n here is 1 &lt;&lt; n there. For example,
    /// coOrdinalCompare at 3 becomes 8.
    /// </summary>
    coCaseInsensitive = 0,
    coPartialKey = 1,
    coPartialCompare = 2,
    coOrdinalCompare = 3
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  [Borland.Delphi.TSetElementType(typeof(TCompareOption))]
  [Flags]
  [Serializable]
  public enum TCompareOptions : byte
  {
    /// <summary>
    /// Being [Flags], options combine with OR; for example, coCaseInsensitive | coPartialKey is 1 |
    /// 2 = 3.
    /// </summary>
    coCaseInsensitive = 1,
    coPartialKey = 2,
    coPartialCompare = 4,
    coOrdinalCompare = 8
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TConnLostCause : byte
  {
    clUnknown = 0,
    clExecute = 1,
    clOpen = 2,
    clDataSet = 3,
    clScript = 4,
    clRefresh = 5,
    clUpdate = 6,
    clApply = 7,
    clServiceQuery = 8,
    clTransStart = 9,
    clConnectionApply = 10,
    clConnect = 11
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public enum TCursorState : byte
  {
    /// <summary>
    /// States run from 0 to 10 and fit in one byte.
    /// </summary>
    csInactive = 0,
    csOpen = 1,
    csParsed = 2,
    csPrepared = 3,
    csBound = 4,
    csExecuteFetchAll = 5,
    csExecuting = 6,
    csExecuted = 7,
    csFetching = 8,
    csFetchingAll = 9,
    csFetched = 10
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DALoader")]
  public enum TDAColumnDataType : byte
  {
    ctString = 0,
    ctDate = 1,
    ctInteger = 2,
    ctUInteger = 3,
    ctFloat = 4
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TDANumericType : byte
  {
    ntFloat = 0,
    ntBCD = 1,
    ntFmtBCD = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DASQLMonitor")]
  public enum TDATraceFlag : byte
  {
    tfQPrepare = 0,
    tfQExecute = 1,
    tfQFetch = 2,
    tfError = 3,
    tfStmt = 4,
    tfConnect = 5,
    tfTransact = 6,
    tfBlob = 7,
    tfService = 8,
    tfMisc = 9,
    tfParams = 10
  }
  
  /// <summary>
  /// Needs a ushort because TDATraceFlag has eleven positions. tfParams at position 10 becomes 1
  /// &lt;&lt; 10 = 1024, which is above a byte's maximum of 255.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.DASQLMonitor")]
  [Borland.Delphi.TSetElementType(typeof(TDATraceFlag))]
  [Flags]
  [Serializable]
  public enum TDATraceFlags : ushort
  {
    tfQPrepare = 1,
    tfQExecute = 2,
    tfQFetch = 4,
    tfError = 8,
    tfStmt = 16,
    tfConnect = 32,
    tfTransact = 64,
    tfBlob = 128,
    tfService = 256,
    tfMisc = 512,
    tfParams = 1024
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TDateFormat : byte
  {
    dfMSecs = 0,
    dfDateTime = 1,
    dfTime = 2,
    dfDate = 3
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DAScript")]
  public enum TDelimiterState : byte
  {
    dsNone = 0,
    dsDelimiter = 1,
    dsBlank = 2,
    dsValue = 3,
    dsSet = 4
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DAScript")]
  public enum TErrorAction : byte
  {
    eaAbort = 0,
    eaFail = 1,
    eaException = 2,
    eaContinue = 3
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBMonitorIntf")]
  public enum TEventType : byte
  {
    etAppStarted = 0,
    etAppFinished = 1,
    etConnect = 2,
    etDisconnect = 3,
    etCommit = 4,
    etRollback = 5,
    etPrepare = 6,
    etUnprepare = 7,
    etExecute = 8,
    etBlob = 9,
    etError = 10,
    etMisc = 11,
    etCustom = 12
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TExpressionType : byte
  {
    ntEqual = 0,
    ntMore = 1,
    ntLess = 2,
    ntMoreEqual = 3,
    ntLessEqual = 4,
    ntNoEqual = 5,
    ntAnd = 6,
    ntOr = 7,
    ntNot = 8,
    ntField = 9,
    ntValue = 10,
    ntTrue = 11,
    ntFalse = 12,
    ntLike = 13,
    ntNotLike = 14
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TFieldDescKind : byte
  {
    fdkData = 0,
    fdkCached = 1,
    fdkCalculated = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TItemFilterState : byte
  {
    fsNotChecked = 0,
    fsNotOmitted = 1,
    fsOmitted = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TItemStatus : byte
  {
    isUnmodified = 0,
    isUpdated = 1,
    isAppended = 2,
    isDeleted = 3
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  [Borland.Delphi.TSetElementType(typeof(TItemStatus))]
  [Flags]
  [Serializable]
  public enum TItemTypes : byte
  {
    /// <summary>
    /// A set holding isUpdated and isDeleted is 2 | 8 = 10, and each bit matches the TItemStatus
    /// ordinal of the same name.
    /// </summary>
    isUnmodified = 1,
    isUpdated = 2,
    isAppended = 4,
    isDeleted = 8
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TLabelSet : byte
  {
    lsCustom = 0,
    lsEnglish = 1,
    lsFrench = 2,
    lsGerman = 3,
    lsItalian = 4,
    lsPolish = 5,
    lsPortuguese = 6,
    lsRussian = 7,
    lsSpanish = 8
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TLocateExOption : byte
  {
    lxCaseInsensitive = 0,
    lxPartialKey = 1,
    lxNearest = 2,
    lxNext = 3,
    lxUp = 4,
    lxPartialCompare = 5
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  [Borland.Delphi.TSetElementType(typeof(TLocateExOption))]
  [Flags]
  [Serializable]
  public enum TLocateExOptions : byte
  {
    /// <summary>
    /// The highest position, lxPartialCompare at 5, gives 1 &lt;&lt; 5 = 32, so the set still fits
    /// in a byte.
    /// </summary>
    lxCaseInsensitive = 1,
    lxPartialKey = 2,
    lxNearest = 4,
    lxNext = 8,
    lxUp = 16,
    lxPartialCompare = 32
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TLockMode : byte
  {
    lmNone = 0,
    lmPessimistic = 1,
    lmOptimistic = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DASQLMonitor")]
  public enum TMonitorOption : byte
  {
    moDialog = 0,
    moSQLMonitor = 1,
    moDBMonitor = 2,
    moCustom = 3,
    moHandled = 4
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DASQLMonitor")]
  [Borland.Delphi.TSetElementType(typeof(TMonitorOption))]
  [Flags]
  [Serializable]
  public enum TMonitorOptions : byte
  {
    /// <summary>
    /// Options combine by OR; for example, moSQLMonitor | moDBMonitor is 2 | 4 = 6.
    /// </summary>
    moDialog = 1,
    moSQLMonitor = 2,
    moDBMonitor = 4,
    moCustom = 8,
    moHandled = 16
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.CRAccess")]
  public enum TParamDirection : byte
  {
    pdUnknown = 0,
    pdInput = 1,
    pdOutput = 2,
    pdInputOutput = 3,
    pdResult = 4
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TRefreshOption : byte
  {
    roAfterInsert = 0,
    roAfterUpdate = 1,
    roBeforeEdit = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  [Borland.Delphi.TSetElementType(typeof(TRefreshOption))]
  [Flags]
  [Serializable]
  public enum TRefreshOptions : byte
  {
    roAfterInsert = 1,
    roAfterUpdate = 2,
    roBeforeEdit = 4
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TReorderOption : byte
  {
    roInsert = 0,
    roDelete = 1,
    roFull = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TRetryMode : byte
  {
    rmRaise = 0,
    rmReconnect = 1,
    rmReconnectExecute = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TSortType : byte
  {
    stCaseSensitive = 0,
    stCaseInsensitive = 1,
    stBinary = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TStatementType : byte
  {
    stQuery = 0,
    stInsert = 1,
    stUpdate = 2,
    stDelete = 3,
    stLock = 4,
    stRefresh = 5,
    stCustom = 6,
    stRefreshQuick = 7,
    stRefreshCheckDeleted = 8,
    stBatchUpdate = 9
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  [Borland.Delphi.TSetElementType(typeof(TStatementType))]
  [Flags]
  [Serializable]
  public enum TStatementTypes : ushort
  {
    /// <summary>
    /// A ushort is needed because stBatchUpdate at position 9 becomes 1 &lt;&lt; 9 = 512.
    /// </summary>
    stQuery = 1,
    stInsert = 2,
    stUpdate = 4,
    stDelete = 8,
    stLock = 16,
    stRefresh = 32,
    stCustom = 64,
    stRefreshQuick = 128,
    stRefreshCheckDeleted = 256,
    stBatchUpdate = 512
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBMonitorIntf")]
  public enum TTracePoint : byte
  {
    tpBeforeEvent = 0,
    tpAfterEvent = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
  public enum TTransactionType : byte
  {
    ttNative = 0,
    ttMTS = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TUpdateRecAction : byte
  {
    urFail = 0,
    urAbort = 1,
    urSkip = 2,
    urRetry = 3,
    urApplied = 4,
    urNone = 5,
    urSuspended = 6
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public enum TUpdateRecKind : byte
  {
    ukUpdate = 0,
    ukInsert = 1,
    ukDelete = 2
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemDS")]
  [Borland.Delphi.TSetElementType(typeof(TUpdateRecordType))]
  [Flags]
  [Serializable]
  public enum TUpdateRecordTypes : byte
  {
    /// <summary>
    /// Unlike the other sets, these bit values do not follow the order of a shown ordinal enum, so
    /// each name's bit must be taken from here.
    /// </summary>
    rtModified = 1,
    rtInserted = 2,
    rtDeleted = 4,
    rtUnmodified = 8
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.VirtualTable")]
  public enum TVirtualTableOption : byte
  {
    voPersistentData = 0,
    voStored = 1
  }
  
  [Borland.Delphi.TUnitName("JallaRel.Dac.VirtualTable")]
  [Borland.Delphi.TSetElementType(typeof(TVirtualTableOption))]
  [Flags]
  [Serializable]
  public enum TVirtualTableOptions : byte
  {
    voPersistentData = 1,
    voStored = 2
  }
  
  /// <summary>
  /// LayoutKind.Auto lets the runtime reorder these fields, so the struct cannot be marshaled to
  /// native code and its field offsets must not be assumed.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  internal struct TPieceCopyState
  {
    public uint Used;
    /// <summary>
    /// These addresses are plain nint values; nothing here keeps the memory they point at alive or
    /// pinned.
    /// </summary>
    public nint SourceStart;
    public nint Source;
    public nint Dest;
    public JallaRel.Dac.PPieceHeader DestPiece;
    public nint DestEnd;
    public JallaRel.Dac.PPieceHeader LastPiece;
    public JallaRel.Dac.PPieceHeader FirstPiece;
  }
  
  // Low-level type declarations
  
  internal delegate Borland.Delphi.LongBool TCloseServiceHandle([Borland.Vcl.THandle()] nint hSCObject);


  /// <summary>
  /// lpServiceStatus is out and filled with the service's status after the control code is sent; a
  /// false result means the call failed.
  /// </summary>
  internal delegate Borland.Delphi.LongBool TControlService([Borland.Vcl.THandle()] nint hService, uint dwControl, out TServiceStatusInfo lpServiceStatus);


  /// <summary>
  /// lpServices is a raw buffer of cbBufSize bytes. When it is too small, pcbBytesNeeded reports
  /// the size still required. lpResumeHandle is by ref and carries the position between calls, so
  /// enumeration starts with it at 0 and continues from where it stopped.
  /// </summary>
  internal delegate Borland.Delphi.LongBool TEnumServicesStatus([Borland.Vcl.THandle()] nint hSCManager, uint dwServiceType, uint dwServiceState, nint lpServices, uint cbBufSize, out uint pcbBytesNeeded, out uint lpServicesReturned, ref uint lpResumeHandle);


  /// <summary>
  /// Releases the buffer that TNetServerEnum allocates; the int result is a status code.
  /// </summary>
  internal delegate int TNetApiBufferFree(nint BufPtr);


  /// <summary>
  /// BufPtr receives a buffer the function allocates, which must be freed with TNetApiBufferFree.
  /// EntriesRead is below TotalEntries when PrefMaxLen cut the list short, and ResumeHandle
  /// continues from that point on the next call.
  /// </summary>
  internal delegate int TNetServerEnum(nint ServerName, int Level, ref nint BufPtr, int PrefMaxLen, ref int EntriesRead, ref int TotalEntries, int ServType, nint Domain, ref int ResumeHandle);


  /// <summary>
  /// Returns a handle that is zero on failure. lpDatabaseName is a raw pointer, so callers can pass
  /// zero to use the default database.
  /// </summary>
  [return:Borland.Vcl.THandle()]
  internal delegate nint TOpenSCManager(string lpMachineName, nint lpDatabaseName, uint dwDesiredAccess);


  /// <summary>
  /// Needs the handle from TOpenSCManager. Both handles are released with TCloseServiceHandle, the
  /// service handle first and then the manager.
  /// </summary>
  [return:Borland.Vcl.THandle()]
  internal delegate nint TOpenService([Borland.Vcl.THandle()] nint hSCManager, string lpServiceName, uint dwDesiredAccess);


  internal delegate Borland.Delphi.LongBool TQueryServiceStatus([Borland.Vcl.THandle()] nint hService, out TServiceStatusInfo lpServiceStatus);


  /// <summary>
  /// dwNumServiceArgs counts the strings behind lpServiceArgVectors; zero with a zero pointer
  /// starts the service with no arguments.
  /// </summary>
  internal delegate Borland.Delphi.LongBool TStartService([Borland.Vcl.THandle()] nint hService, uint dwNumServiceArgs, nint lpServiceArgVectors);
}
