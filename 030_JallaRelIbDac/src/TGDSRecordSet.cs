/*
 * Builds and runs the record set for a SQL statement issued through the isc_dsql client API. Every
 * read, execution and close goes through the typed TGDSCommand and TGDSConnection references that
 * SetCommand and SetConnection keep. InternalInitFields describes the prepared statement into an
 * SQLDA. It then turns each SQLVAR into a TIBCFieldDesc, choosing a data type and buffer size and
 * sometimes rewriting the SQLVAR so the client library returns data in that layout. Record buffers
 * keep field data first and a 16-bit null indicator per field after DataSize. Blob and array
 * fields hold GC handles to helper objects. Connection values are cached so they stay readable
 * after Disconnect.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using SysUtils = Borland.Vcl.Units.SysUtils;
using Variants = Borland.Vcl.Units.Variants;

namespace JallaRel.IbDac
{
[TUnitName("JallaRel.IbDac.IBCClasses")]
public partial class TGDSRecordSet : TCRRecordSet
{
  // data types
  private const ushort dtString = 1;
  private const ushort dtSmallint = 3;
  private const ushort dtInteger = 4;
  private const ushort dtFloat = 5;
  private const ushort dtDate = 6;
  private const ushort dtTime = 7;
  private const ushort dtDateTime = 8;
  private const ushort dtBoolean = 10;
  private const ushort dtLargeint = 11;
  private const ushort dtBlob = 13;
  private const ushort dtMemo = 14;
  private const ushort dtObject = 15;
  private const ushort dtArray = 17;
  private const ushort dtExtString = 20;
  private const ushort dtBytes = 21;
  private const ushort dtVarBytes = 22;
  private const ushort dtExtVarBytes = 23;
  private const ushort dtWideString = 25;
  private const ushort dtExtWideString = 26;
  private const ushort dtBCD = 27;
  private const ushort dtFMTBCD = 28;
  private const ushort dtWideMemo = 30;
  private const ushort DBKeySubType = 101;
  // properties
  private const int prFetchRows = 21;
  private const int prFetchedRows = 23;
  private const int prAutoCommit = 25;
  private const int prFullRefresh = 27;
  private const int prAutoClose = 80;
  private const int prCursor = 81;
  private const int prFieldsAsString = 90;
  private const int prDeferredBlobRead = 91;
  private const int prComplexArrayFields = 94;
  private const int prDeferredArrayRead = 96;
  private const int prBooleanDomainFields = 97;
  // server SQL types
  private const short SQL_VARYING = 448;
  private const short SQL_TEXT = 452;
  private const short SQL_DOUBLE = 480;
  private const short SQL_FLOAT = 482;
  private const short SQL_LONG = 496;
  private const short SQL_SHORT = 500;
  private const short SQL_TIMESTAMP = 510;
  private const short SQL_BLOB = 520;
  private const short SQL_ARRAY = 540;
  private const short SQL_QUAD = 550;
  private const short SQL_TYPE_TIME = 560;
  private const short SQL_TYPE_DATE = 570;
  private const short SQL_INT64 = 580;
  private const short SQL_BOOLEAN = 590;
  // statement types
  private const ushort isc_info_sql_stmt_select = 1;
  private const ushort isc_info_sql_stmt_select_for_upd = 12;
  /// <summary>
  /// Option for isc_dsql_free_statement that closes the open cursor and leaves the statement
  /// prepared, so it can be executed again.
  /// </summary>
  private const ushort DSQL_close = 1;
  // character sets
  private const int OctetsCharsetID = 1;
  private const int UnicodeFssCharsetID = 3;
  // parser lexems
  private const int lxUpdate = 49;
  private const int lxIdentifier = 25;
  private const int lxAs = 10;
  private const int lxTerm = -103;
  private const int lxEOF = -107;

  // internal
  internal bool FAutoClose = false;
  internal TSQLDA FFieldXSQLDA = null;
  internal bool FFieldsAsString = false;
  internal bool FComplexArrayFields = false;
  internal bool FDeferredBlobRead = false;
  internal bool FDeferredArrayRead = false;
  internal bool FHasFlatUnicodeFields = false;
  /// <summary>
  /// Unmanaged block of FFetchBlockItemSize bytes for each of FFetchRows rows. AllocFetchBlock
  /// creates it and FreeFetchBlock releases it. IntPtr.Zero means no block exists.
  /// </summary>
  internal IntPtr FFetchBlock = IntPtr.Zero;
  internal int FFetchBlockItemSize = 0;
  internal int FFetchedRows = 0;
  internal int FFetchStart;
  internal int FFetchEnd;
  internal bool FNoData = false;
  /// <summary>
  /// GC handle to this record set. GetGCHandle creates it on first use and Destroy frees it.
  /// </summary>
  internal IntPtr FGCHandle = IntPtr.Zero;
  /// <summary>
  /// Cached copies of connection values. The Get methods below refresh them while FConnection is
  /// set, so the last values stay readable after the connection is dropped.
  /// </summary>
  internal bool FIsFBConnection = false;
  internal int FMinorServerVersion = 0;
  internal int FMajorServerVersion = 0;
  internal bool FUseUnicode = false;
  internal int FCharLength = 0;
  internal int FSQLDialect = 0;
  internal bool FBooleanDomainFields = false;
  // protected
  protected internal TGDSCommand FCommand;
  protected internal TGDSConnection FConnection;
  // internal getter
  internal bool GetIsFBConnection() {
    if (FConnection != null)
      FIsFBConnection = FConnection.IsFBServer();
    return FIsFBConnection;
  }
  internal int GetMinorServerVersion() {
    if (FConnection != null)
      FMinorServerVersion = FConnection.GetMinorServerVersion();
    return FMinorServerVersion;
  }
  internal int GetMajorServerVersion() {
    if (FConnection != null)
      FMajorServerVersion = FConnection.GetMajorServerVersion();
    return FMajorServerVersion;
  }
  internal bool GetUseUnicode() {
    if (FConnection != null)
      FUseUnicode = FConnection.FUseUnicode;
    return FUseUnicode;
  }
  internal int GetCharLength() {
    if (FConnection != null)
      FCharLength = FConnection.FCharLength;
    return FCharLength;
  }
  internal int GetSQLDialect() {
    if (FConnection != null)
      FSQLDialect = FConnection.FSQLDialect;
    return FSQLDialect;
  }
  internal IntPtr GetGCHandle() {
    // Lazy creation: the first call allocates the handle and later calls return the same one until
    // Destroy frees it.
    if (FGCHandle == IntPtr.Zero)
      FGCHandle = MemUtils.AllocGCHandle(this, false);
    
    return FGCHandle;
  }
  // internal
  internal void AllocFetchBlock() {
    if (FFetchBlock != IntPtr.Zero)
      FreeFetchBlock();
    
    FFetchBlockItemSize = 0;
    for (var i = 0; i <= FieldCount - 1; i++) {
      var FieldDesc = Fields[i];
      if ((FieldDesc.FieldDescKind == TFieldDescKind.fdkData) & (FieldDesc.HasParent() == false) & IsFetchBlockField(FieldDesc.DataType))
        FFetchBlockItemSize += GetComplexFldOffset(FieldDesc);
    }
    
    // When no field qualifies the size stays 0, nothing is allocated and FFetchBlock remains
    // IntPtr.Zero.
    if (FFetchBlockItemSize > 0)
      FFetchBlock = Marshal.AllocHGlobal(FFetchBlockItemSize * FFetchRows);
  }
  /// <summary>
  /// FreeRow from the base class runs before the block is released. The method also works when no
  /// block exists; then it only resets the pointer and size.
  /// </summary>
  internal void FreeFetchBlock() {
    FreeRow();
    if (FFetchBlock != IntPtr.Zero)
      Marshal.FreeHGlobal(FFetchBlock);
    FFetchBlock = IntPtr.Zero;
    FFetchBlockItemSize = 0;
  }
  /// <summary>
  /// Returns the bytes one field takes in a fetch-block row, starting from pointer size. Narrow
  /// string kinds take Length * CharLength + 1 when the connection character length exceeds 1 (not
  /// for dtExtVarBytes), otherwise Length + 1. Wide kinds take (Length + 1) * 3. Non-fixed string
  /// kinds add 2 more. Blob and array take 8. Example: a non-fixed dtExtString of Length 40 with
  /// CharLength 3 gives 40 * 3 + 1 + 2 = 123. A fixed dtWideString of Length 10 gives 33.
  /// </summary>
  internal int GetComplexFldOffset(TFieldDesc FieldDesc) {
    var Result = Marshal.SizeOf(typeof(IntPtr));
    switch (FieldDesc.DataType) {
      case dtMemo:
      case dtExtString:
      case dtExtVarBytes:
      case dtWideString:
      case dtExtWideString:
      case dtWideMemo:
        if ((FieldDesc.DataType == dtExtString) || (FieldDesc.DataType == dtExtVarBytes) || (FieldDesc.SubDataType == dtString)) {
          if ((CharLength > 1) && (FieldDesc.DataType != dtExtVarBytes))
            Result = Convert.ToInt32((FieldDesc.Length * CharLength) + 1);
          else
            Result = FieldDesc.Length + 1;
        } else
          if ((FieldDesc.DataType == dtExtWideString) || (FieldDesc.SubDataType == dtWideString) || (FieldDesc.DataType == dtWideString) || (FieldDesc.DataType == dtWideMemo)) {
          Result = Convert.ToInt32((FieldDesc.Length + 1) * 3);
        }
        
        // A memo whose SubDataType matches neither branch keeps the pointer size set above and
        // still gets the 2 extra bytes when not fixed.
        if (FieldDesc.Fixed == false)
          Result += 2;
        break;
      case dtBlob:
      case dtArray:
        Result = 8;
        break;
    }
    return Result;
  }
  // protected internal
  protected internal virtual void Check(int Status) {
    if (Status > 0)
      FConnection.IBCError(ref FCommand.FStatusVector, true, Component);
  }
  protected override void CreateCommand() {
    SetCommand(new TGDSCommand());
  }
  /// <summary>
  /// Keeps a typed copy of the command and takes its connection. If Value is not a TGDSCommand,
  /// FCommand becomes null and FConnection keeps its earlier value.
  /// </summary>
  protected override void SetCommand(TCRCommand Value) {
    base.SetCommand(Value);
    FCommand = (Value as TGDSCommand);
    if (FCommand != null)
      FConnection = FCommand.FConnection;
  }
  protected override void InternalPrepare() {
    FCommand.Prepare();
    // CommandType must be set here because RowsReturn and ExecFetch read it right after preparing.
    SetCommandType();
  }
  protected override void InternalUnPrepare() {
    try {
      base.InternalUnPrepare();
    } finally {
      // Done in finally so CommandType is ctUnknown even when the base unprepare throws.
      // RowsReturn then falls back to FSQLType.
      CommandType = TCommandType.ctUnknown;
    }
  }
  protected override void InternalOpen() {
    FNoData = false;
    base.InternalOpen();
  }
  /// <summary>
  /// Moves any cursor state past csPrepared back to csPrepared. Then, for an active select
  /// statement with a live handle, it closes the server cursor. Flags and the fetch block are reset
  /// next, and the statement is unprepared if the record set is not marked Prepared. Check runs
  /// last, so all this cleanup happens before any server error from the cursor close is raised.
  /// </summary>
  protected override void InternalClose() {
    if (FCommand.GetCursorState() > TCursorState.csPrepared)
      FCommand.SetCursorState(TCursorState.csPrepared);
    
    var Status = 0;
    if (Active) {
      if (FCommand.GetStmtHandle() != IntPtr.Zero) {
        switch (FCommand.FSQLType) {
          case isc_info_sql_stmt_select:
          case isc_info_sql_stmt_select_for_upd:
            Status = IBCCall.isc_dsql_free_statement(FCommand.FStatusVector, FCommand.FStmtHandle, DSQL_close);
            break;
        }
      }
    }
    FNoData = false;
    FreeFetchBlock();
    if (!Prepared)
      InternalUnPrepare();
    Check(Status);
  }
  /// <summary>
  /// Prepares the statement if needed, describes its output columns and creates one field
  /// descriptor per SQLVAR. The finally block puts the command back in the state it was found: an
  /// inactive command is finished again, any other state is restored.
  /// </summary>
  protected override void InternalInitFields() {
    base.InternalInitFields();
    var OldCursorState = FCommand.GetCursorState();
    try {
      if (FCommand.GetCursorState() == TCursorState.csInactive)
        FCommand.Prepare();
      FCommand.CheckActive();
      // The SQLDA is recreated when missing or when its XSQLVAR layout does not match the loaded
      // client library. Example: GDSVersion 7 with an existing vtGDS SQLDA causes a new vtGDS7
      // one. It starts with room for zero columns.
      if ((FFieldXSQLDA == null) || ((IBCCall.GDSVersion < 7) && (FFieldXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS7)) || ((IBCCall.GDSVersion >= 7) && (FFieldXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS))) {
        FFieldXSQLDA?.Free();
        if (IBCCall.GDSVersion >= 7)
          FFieldXSQLDA = new TSQLDA(TXSQLVARType.vtGDS7);
        else
          FFieldXSQLDA = new TSQLDA(TXSQLVARType.vtGDS);
        FFieldXSQLDA.AllocSQLDA(0);
      }
      Check(IBCCall.isc_dsql_describe(FCommand.FStatusVector, FCommand.FStmtHandle, Convert.ToUInt16(FConnection.FSQLDialect), FFieldXSQLDA.FXSQLDA));
      var Sqld = FFieldXSQLDA.GetSqld();
      // The first describe reports the real column count in sqld. Example: five columns against an
      // SQLDA sized 0 gives sqld 5 > sqln 0, so the SQLDA is grown to 5 and described again to
      // fill all entries.
      if (Sqld > FFieldXSQLDA.GetSqln()) {
        FFieldXSQLDA.AllocSQLDA(Sqld);
        Check(IBCCall.isc_dsql_describe(FCommand.FStatusVector, FCommand.FStmtHandle, Convert.ToUInt16(FConnection.FSQLDialect), FFieldXSQLDA.FXSQLDA));
      }
      FHasFlatUnicodeFields = false;
      for (var i = 0; i <= Sqld - 1; i++) {
        TIBCFieldDesc Field = (GetFieldDescType().Create() as TIBCFieldDesc);
        InitializeField(this, Field, FFieldXSQLDA[i], i + 1);
        // FieldNo comes from FFields.Count rather than i, so it can differ from the SQLDA position
        // i + 1 passed to InitializeField if earlier iterations added further entries to FFields.
        Field.FieldNo = Convert.ToUInt16(FFields.Count + 1);
        FFields.Add(Field);
        if ((Field.DataType == dtObject) || ((Field.DataType == dtArray) && FComplexArrayFields))
          InitObjectFields(Field.ObjectType, Field);
      }
      // Table info runs after all fields exist, because InitializeField has already added an entry
      // for every relation name. Boolean domain detection runs only when prBooleanDomainFields was
      // set.
      TablesInfo.Normalize();
      UpdateTableInfo(this);
      if (FBooleanDomainFields)
        UpdateBooleanDomains(this);
    } finally {
      if (OldCursorState == TCursorState.csInactive) {
        FCommand.Finish();
      } else
        FCommand.SetCursorState(OldCursorState);
    }
  }
  /// <summary>
  /// Runs the statement and, on success, optionally fetches all rows. Executing stays true for the
  /// whole call and is cleared on every exit path. Execution is skipped when the cursor is already
  /// csExecuted. A statement that returns no rows raises SNoRows. On failure FAfterExecFetch is
  /// called with false before the exception is rethrown; on success it is called with true.
  /// </summary>
  protected override void ExecFetch() {
    FFetchedRows = 0;
    FCommand.Executing = true;
    try {
      // Captured before InternalPrepare, which may change CommandType. A statement that becomes a
      // cursor during this call still gets its fields initialized below.
      var OldCommandType = CommandType;
      var NoExec = (FCommand.GetCursorState() == TCursorState.csExecuted);
      if (!NoExec) {
        if (Prepared == false)
          InternalPrepare();
        FCommand.BindParams();
        FCommand.InternalExecute();
      }
      if (RowsReturn() == false)
        IBCError.RaiseError(IBCConsts.SNoRows);
      if (OldCommandType != TCommandType.ctCursor)
        InitFields();
    } catch (Exception) {
      try {
        if (FAfterExecFetch != null)
          FAfterExecFetch(false);
      } finally {
        FCommand.Executing = false;
      }
      throw;
    }
    
    try {
      if (FFetchAll)
        FetchAll();
      if (FAfterExecFetch != null)
        FAfterExecFetch(true);
    } finally {
      FCommand.Executing = false;
    }
  }
  /// <summary>
  /// Two bytes of null indicator per field. Example: 7 fields need 14 bytes, matching the DataSize
  /// + (FieldNo - 1) * 2 offsets used by SetNull and GetNull.
  /// </summary>
  protected override ushort GetIndicatorSize() {
    return Convert.ToUInt16(Convert.ToUInt16(FieldCount) << 1);
  }
  /// <summary>
  /// Returns false without fetching when the cursor is inactive or already fully fetched. Otherwise
  /// a cancel from DoBeforeFetch returns false. A failure in InternalFetch sets FEOF before
  /// rethrowing, and DoAfterFetch runs in every case once fetching started. The auto-close check
  /// below also applies when the call itself fetched nothing.
  /// </summary>
  protected override bool Fetch([DefaultParameterValue(false)] bool FetchBack) {
    var Result = false;
    switch (FCommand.GetCursorState()) {
      case TCursorState.csInactive:
      case TCursorState.csFetched:
        break;
      default:
        bool Cancel;
        DoBeforeFetch(out Cancel);
        if (Cancel)
          return Result;
        
        try {
          try {
            Result = InternalFetch();
          } catch (Exception) {
            FEOF = true;
            throw;
          }
        } finally {
          DoAfterFetch();
        }
        break;
    }
    
    if ((FCommand.GetCursorState() == TCursorState.csFetched) && FAutoClose) {
      InternalUnPrepare();
      Prepared = false;
    }
    
    return Result;
  }
  /// <summary>
  /// Builds an item name from the array's lower bound. Example: LowBound 1 and ItemIndex 0 give
  /// "[1]".
  /// </summary>
  protected override string GetArrayFieldName(TObjectType ObjectType, int ItemIndex) {
    return ("[" + SysUtils.IntToStr((ObjectType as TIBCArrayType).LowBound + ItemIndex)) + "]";
  }
  protected override int InternalAnsiCompareText([In] string Value1, [In] string Value2, [In] TLocateExOptions Options) {
    int Result;
    // Options is tested as a bit set; only the lxCaseInsensitive bit chooses the ANSI
    // case-insensitive compare over the ordinal one.
    if (((int)Options & (1 << (int)TLocateExOption.lxCaseInsensitive)) != 0)
      Result = MemUtils.AnsiCompareText(Value1, Value2);
    else
      Result = CompareStr(Value1, Value2);
    return Result;
  }
  /// <summary>
  /// Prefix comparison: Value2 is cut to the length of Value1 before comparing. Example: "ab"
  /// against "abc" compares "ab" with "ab" and returns 0. A null Value1 counts as length 0.
  /// </summary>
  protected override int InternalWStrLComp([In] string Value1, [In] string Value2, [In] TLocateExOptions Options) {
    var Len = Value1 != null ? Value1.Length : 0;
    return InternalWStrComp(Value1, ((Value2 != null) && (Value2.Length > Len)) ? Value2.Substring(0, Len) : Value2, Options);
  }
  protected override int InternalWStrComp([In] string Value1, [In] string Value2, [In] TLocateExOptions Options) {
    int Result;
    // Case-insensitive mode uppercases both strings and then compares them ordinally.
    if (((int)Options & (1 << (int)TLocateExOption.lxCaseInsensitive)) != 0)
      Result = WideCompareStr(SysUtils.WideUpperCase(Value1), SysUtils.WideUpperCase(Value2));
    else
      Result = WideCompareStr(Value1, Value2);
    return Result;
  }
  // properties
  protected internal IntPtr GCHandle {
    get {
      return GetGCHandle();
    }
  }
  protected internal bool IsFBConnection {
    get {
      return GetIsFBConnection();
    }
  }
  protected internal int MinorServerVersion {
    get {
      return GetMinorServerVersion();
    }
  }
  protected internal int MajorServerVersion {
    get {
      return GetMajorServerVersion();
    }
  }
  protected internal bool UseUnicode {
    get {
      return GetUseUnicode();
    }
  }
  protected internal int CharLength {
    get {
      return GetCharLength();
    }
  }
  protected internal int SQLDialect {
    get {
      return GetSQLDialect();
    }
  }
  //
  public TGDSRecordSet()
  {
    // Default row count per fetch, used by AllocFetchBlock to size the fetch block.
    FFetchRows = 25;
  }
  
  // public
  /// <summary>TCRRecordSet.Dispose frees the command before Destroy runs, so the record set is closed first.</summary>
  public override void Dispose() {
    if (!Disposed_)
      Close();
    base.Dispose();
  }
  /// <summary>
  /// Runs its cleanup only once, guarded by Disposed_. It closes the record set, frees the fetch
  /// block, SQLDA and GC handle, then calls the base Destroy before marking itself disposed.
  /// </summary>
  public override void Destroy() {
    if (Disposed_ == false) {
      Close();
      FreeFetchBlock();
      FFetchedRows = 0;
      FFieldXSQLDA?.Free();
      if (FGCHandle != IntPtr.Zero)
        MemUtils.FreeGCHandle(FGCHandle);
      base.Destroy();
      Disposed_ = true;
    }
  }
  /// <summary>
  /// Matches the branch in Reopen: only an inactive cursor needs a full close and open.
  /// </summary>
  public override bool IsFullReopen()
  {
    return FCommand.GetCursorState() == TCursorState.csInactive;
  }
  /// <summary>
  /// With an inactive cursor this is a plain Close and Open. Otherwise cached rows are dropped and
  /// listeners told through FOnDataChanged. The server cursor is then closed with DSQL_close so the
  /// still-prepared statement is opened again by InternalOpen.
  /// </summary>
  public override void Reopen() {
    if (FCommand.GetCursorState() == TCursorState.csInactive) {
      Close();
      Open();
    } else {
      FreeData();
      InitData();
      if (FOnDataChanged != null)
        FOnDataChanged();
      if (Active && (FCommand.GetStmtHandle() != IntPtr.Zero)) {
        var Status = IBCCall.isc_dsql_free_statement(FCommand.FStatusVector, FCommand.FStmtHandle, DSQL_close);
        Check(Status);
      }
      InternalOpen();
    }
  }
  /// <summary>
  /// Maps FSQLType: 0 to ctUnknown, either select kind to ctCursor, any other value to ctStatement.
  /// </summary>
  public void SetCommandType() {
    switch (FCommand.FSQLType) {
      case 0:
        CommandType = TCommandType.ctUnknown;
        break;
      case isc_info_sql_stmt_select:
      case isc_info_sql_stmt_select_for_upd:
        CommandType = TCommandType.ctCursor;
        break;
      default:
        CommandType = TCommandType.ctStatement;
        break;
    }
  }
  /// <summary>
  /// Prepares temporarily when the statement is not known to be a cursor and is not prepared. After
  /// execution SetCommandType reclassifies it. The finally block unprepares only what was prepared
  /// here, and only if the statement did not turn out to be a cursor, which still needs its
  /// prepared handle for fetching.
  /// </summary>
  public override void ExecCommand() {
    var Unprepare = ((CommandType != TCommandType.ctCursor) && (Prepared == false));
    if (Unprepare)
      FCommand.Prepare();
    try {
      base.ExecCommand();
      SetCommandType();
    } finally {
      if ((CommandType != TCommandType.ctCursor) && Unprepare)
        FCommand.Unprepare();
    }
  }
  public override void Disconnect() {
    // these calls also cache the connection dependent values
    GetIsFBConnection();
    GetMinorServerVersion();
    GetMajorServerVersion();
    GetUseUnicode();
    GetCharLength();
    GetSQLDialect();

    base.Disconnect();
    
  }
  /// <summary>
  /// Firebird servers of major version 2 or later use the base comparison. Otherwise nulls are
  /// ordered here: a null sorts after a non-null in ascending order and before it in descending
  /// order, and two nulls are equal. Example: ascending, row 1 null and row 2 holding 5 gives 1, so
  /// row 1 goes after. Two non-null values go to the base comparison.
  /// </summary>
  public override int CompareFields(IntPtr RecBuf1, IntPtr RecBuf2, TSortColumn SortColumn) {
    int Result;
    if (IsFBConnection && (MajorServerVersion >= 2))
      Result = base.CompareFields(RecBuf1, RecBuf2, SortColumn);
    else {
      var Null1 = GetNull(SortColumn.FieldDesc.FieldNo, RecBuf1);
      var Null2 = GetNull(SortColumn.FieldDesc.FieldNo, RecBuf2);
      if (Null1 && (Null2 == false)) {
        if (SortColumn.DescendingOrder)
          Result = -1;
        else
          Result = 1;
      } else
        if ((Null1 == false) && Null2) {
        if (SortColumn.DescendingOrder)
          Result = 1;
        else
          Result = -1;
      } else
        if (Null1 && Null2)
        Result = 0;
      else
        Result = base.CompareFields(RecBuf1, RecBuf2, SortColumn);
    }
    return Result;
  }
  /// <summary>
  /// Runs only when the cursor is active and not yet fetching all. It marks csFetchingAll and calls
  /// Fetch until it returns false. On any error the cursor is set to csInactive before rethrowing.
  /// </summary>
  public override void FetchAll() {
    if ((FCommand.GetCursorState() < TCursorState.csFetchingAll) && FCommand.GetActive()) {
      FCommand.SetCursorState(TCursorState.csFetchingAll);
      try {
        while (Fetch(false)) {
        }
      } catch (Exception) {
        FCommand.SetCursorState(TCursorState.csInactive);
        throw;
      }
    }
  }
  /// <summary>
  /// Before SetCommandType has classified the statement, the answer comes from FSQLType alone: only
  /// the two select kinds return rows.
  /// </summary>
  public override bool RowsReturn() {
    bool Result;
    if (CommandType != TCommandType.ctUnknown)
      Result = base.RowsReturn();
    else
      Result = ((FCommand.FSQLType == isc_info_sql_stmt_select) || (FCommand.FSQLType == isc_info_sql_stmt_select_for_upd));
    
    return Result;
  }
  [return: TAliasType(typeof(TFieldDesc.MetaClass))]
  public override TFieldDesc.bb GetFieldDescType() {
    return TIBCFieldDesc._Class.fContainer;
  }
  /// <summary>
  /// After the base layout is built, each non-fixed dtString or dtWideString data field is moved
  /// two bytes forward and shrunk by two, skipping the two leading bytes InitializeField reserved.
  /// Example: a VARCHAR(20) dtString of Size 23 at Offset 100 becomes Offset 102 and Size 21. Sizes
  /// under 2 are left as they are.
  /// </summary>
  public override void InitFields()
  {
    base.InitFields();
    for (var i = 0; i <= FieldCount - 1; i++) {
      var FieldDesc = Fields[i];
      if ((FieldDesc.DataType == dtString) || (FieldDesc.DataType == dtWideString)) {
        if ((FieldDesc.FieldDescKind == TFieldDescKind.fdkData) & (FieldDesc.Fixed == false)) {
          FieldDesc.Offset = (FieldDesc.Offset + 2);
          if (FieldDesc.Size >= 2)
            FieldDesc.Size = Convert.ToUInt16(FieldDesc.Size - 2);
        }
      }
    }
  }
  /// <summary>
  /// For top-level fields this writes -1 (null) or 0 into the field's 16-bit indicator slot.
  /// Example: FieldNo 3 writes at DataSize + 4. Setting a blob-type field to null also clears the
  /// blob its GC handle points to. Child fields are handled by PutChildField with a zero data
  /// pointer.
  /// </summary>
  public override void SetNull(ushort FieldNo, IntPtr RecBuf, bool Value) {
    var FieldDesc = Fields[FieldNo - 1];
    if (FieldDesc.HasParent() == false) {
      short Flag;
      if (Value)
        Flag = -1;
      else
        Flag = 0;
      Marshal.WriteInt16(RecBuf, DataSize + (FieldNo - 1 << 1), Flag);
      if (Value && IsBlobFieldType(FieldDesc.DataType)) {
        var Blob = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf + FieldDesc.Offset)) as TBlob);
        if (Blob != null)
          Blob.Clear();
      }
    } else
      PutChildField(FieldDesc, RecBuf, IntPtr.Zero);
  }
  /// <summary>
  /// Array fields are null when their slot has no GC handle or the array reports IsNull. Other
  /// top-level fields are null when their indicator holds -1. Child fields ask GetChildField.
  /// GetNullByBlob has the final say, but it is consulted only when the first check found null.
  /// </summary>
  public override bool GetNull(ushort FieldNo, nint RecBuf) {
    var FieldDesc = Fields[FieldNo - 1];
    bool Result = false;
    if (FieldDesc.HasParent() == false) {
      if (FieldDesc.DataType == dtArray) {
        var ArrayGCHandle = Marshal.ReadIntPtr(RecBuf, FieldDesc.Offset);
        if (ArrayGCHandle != IntPtr.Zero)
          Result = (MemUtils.GetGCHandleTarget(ArrayGCHandle) as TIBCArray).IsNull;
        else
          Result = true;
      } else
        Result = Marshal.ReadInt16(RecBuf, DataSize + (FieldNo - 1 << 1)) == -1;
    } else
      GetChildField(FieldDesc, RecBuf, IntPtr.Zero, ref Result);
    if (Result)
      Result = GetNullByBlob(FieldNo, RecBuf);
    return Result;
  }
  /// <summary>
  /// Null fields yield Variants.Null. Child fields are first copied into a temporary 4001-byte
  /// unmanaged buffer, which the finally block frees. Blob fields return the blob's AsString and
  /// array fields return the array's Items, both through the GC handle in the field slot. Every
  /// other type goes to the base method with the original record buffer and field number.
  /// </summary>
  public override void GetFieldAsVariant(ushort FieldNo, nint RecBuf, [Variant] ref object Value)
  {
    TFieldDesc FieldDesc;
    IntPtr PBuf;
    bool Data2Null = false;
    
    if (GetNull(FieldNo, RecBuf)) {
      Value = Variants.Null();
      return;
    }
    Value = Variants.Unassigned();
    
    FieldDesc = Fields[FieldNo - 1];
    IntPtr TmpMemory = IntPtr.Zero;
    try {
      if (!FieldDesc.HasParent())
        PBuf = RecBuf + FieldDesc.Offset;
      else {
        TmpMemory = Marshal.AllocHGlobal(4001);
        PBuf = TmpMemory;
        GetChildField(FieldDesc, RecBuf, PBuf, ref Data2Null);
      }
      var Data = Marshal.ReadIntPtr(PBuf);
      switch (FieldDesc.DataType) {
        case dtBlob:
          Value = (MemUtils.GetGCHandleTarget(Data) as TBlob).AsString;
          break;
        case dtArray:
          Value = (MemUtils.GetGCHandleTarget(Data) as TIBCArray).Items;
          break;
        default:
          base.GetFieldAsVariant(FieldNo, RecBuf, ref Value);
          break;
      }
    } finally {
      if (TmpMemory != IntPtr.Zero)
        Marshal.FreeHGlobal(TmpMemory);
    }
  }
  public override bool IsComplexFieldType(ushort DataType) {
    var Result = DataType == dtArray;
    if (Result == false)
      Result = base.IsComplexFieldType(DataType);
    return Result;
  }
  /// <summary>
  /// Fetch-block fields are the complex types plus dtWideString, matching the types AllocFetchBlock
  /// reserves space for.
  /// </summary>
  public bool IsFetchBlockField(ushort DataType) {
    return IsComplexFieldType(DataType) || (DataType == dtWideString);
  }
  public override void CreateComplexFields(IntPtr RecBuf, bool WithBlob) {
    if (HasComplexFields)
      base.CreateComplexFields(RecBuf, WithBlob);
  }
  /// <summary>
  /// Top-level fields get a helper object whose GC handle is written into the field slot. Blob-type
  /// fields are skipped unless WithBlob is set. Blobs and arrays are bound to the live database and
  /// transaction handles when connected, or to zero handles otherwise.
  /// </summary>
  public override void CreateComplexField(IntPtr RecBuf, int FieldIndex, bool WithBlob) {
    var FieldDesc = Fields[FieldIndex];
    if ((FieldDesc.HasParent() == false) && (!IsBlobFieldType(FieldDesc.DataType) || WithBlob)) {
      var FieldPtr = RecBuf + FieldDesc.Offset;
      switch (FieldDesc.DataType) {
        case dtBlob:
          TIBCBlob Blob;
          if (FConnection != null && FConnection.GetConnected())
            Blob = new TIBCBlob(FConnection.GetDatabaseHandle(),
                                FCommand.FTransaction.GetTransactionHandle());
          else
            Blob = new TIBCBlob(IntPtr.Zero, IntPtr.Zero);
          Blob.CharsetID = ((TIBCFieldDesc)FieldDesc).CharsetID;
          // A blob is marked Unicode only when the connection uses Unicode and its charset equals
          // UnicodeFssCharsetID.
          Blob.IsUnicode = UseUnicode && (Blob.CharsetID == UnicodeFssCharsetID);
          Blob.Cached = FCommand.FCacheBlobs;
          Blob.Streamed = FCommand.FStreamedBlobs;
          Blob.FSubType = Convert.ToInt16(FieldDesc.SubDataType);
          Marshal.WriteIntPtr(FieldPtr, Blob.GCHandle);
          break;
        case dtArray:
          TIBCArray Arr;
          if (FConnection != null && FConnection.GetConnected())
            Arr = new TIBCArray(FConnection.GetDatabaseHandle(),
                                FCommand.FTransaction.GetTransactionHandle(),
                                CRAccess.GenerateTableName(FieldDesc), 
                                FieldDesc.ActualName);
          else
            Arr = new TIBCArray(IntPtr.Zero, IntPtr.Zero, 
                                CRAccess.GenerateTableName(FieldDesc), 
                                FieldDesc.ActualName);
          Arr.Cached = FCommand.FCacheArrays;
          TIBCArrayUtils.SetArrayDesc(TIBCArrayUtils.MetaTIBCArrayUtils.Instance, Arr, (FieldDesc.ObjectType as TIBCArrayType).ArrayDesc);
          Marshal.WriteIntPtr(FieldPtr, Arr.GCHandle);
          break;
        case dtMemo:
        case dtWideMemo:
          // The base class creates the memo blob. This code then marks it Unicode for
          // string-subtype or wide memos when the connection uses Unicode and the charset id is
          // above 1.
          if (WithBlob) {
            base.CreateComplexField(RecBuf, FieldIndex, WithBlob);
            var MemoBlob = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf + FieldDesc.Offset)) as TBlob);
            if ((FieldDesc.SubDataType == dtString) || (FieldDesc.DataType == dtWideMemo))
              MemoBlob.IsUnicode = UseUnicode && ((FieldDesc as TIBCFieldDesc).CharsetID > 1);
          }
          break;
        default:
          base.CreateComplexField(RecBuf, FieldIndex, WithBlob);
          break;
      }
    }
  }
  /// <summary>
  /// Array objects are freed here through the GC handles in their slots. All remaining field kinds
  /// are released by the base class afterwards.
  /// </summary>
  public override void FreeComplexFields(IntPtr RecBuf, bool WithBlob) {
    for (var i = 0; i <= FieldCount - 1; i++) {
      var FieldDesc = Fields[i];
      if ((FieldDesc.HasParent() == false) && (!IsBlobFieldType(FieldDesc.DataType) || WithBlob)) {
        switch (FieldDesc.DataType) {
          case dtArray:
            var Obj = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf + FieldDesc.Offset)) as TSharedObject);
            Obj.Free();
            break;
        }
      }
    }
    base.FreeComplexFields(RecBuf, WithBlob);
  }
  /// <summary>
  /// The base copy runs first. Each top-level array then copies its content with Assign into the
  /// array object already referenced by the destination buffer, so both buffers need their array
  /// objects created beforehand.
  /// </summary>
  public override void CopyComplexFields(IntPtr Source, IntPtr Dest, bool WithBlob)
  {
    base.CopyComplexFields(Source, Dest, WithBlob);
    for (var i = 0; i <= FieldCount - 1; i++) {
      var FieldDesc = Fields[i];
      if (FieldDesc.HasParent() == false) {
        var SourceGCHandle = Marshal.ReadIntPtr(Source + FieldDesc.Offset);
        var DestGCHandle = Marshal.ReadIntPtr(Dest + FieldDesc.Offset);
        switch (FieldDesc.DataType) {
          case dtArray:
            TIBCArray SourceArr = (MemUtils.GetGCHandleTarget(SourceGCHandle) as TIBCArray);
            TIBCArray DestArr = (MemUtils.GetGCHandleTarget(DestGCHandle) as TIBCArray);
            DestArr.Assign(SourceArr);
            break;
        }
      }
    }
  }
  /// <summary>
  /// All rows are fetched first so the base class knows where the end is.
  /// </summary>
  public override void SetToEnd()
  {
    FetchAll();
    base.SetToEnd();
  }
  /// <summary>
  /// FConnection becomes null when Value is not a TGDSConnection.
  /// </summary>
  public override void SetConnection(TCRConnection Value)
  {
    base.SetConnection(Value);
    FConnection = (Value as TGDSConnection);
  }
  public void SetTransaction(TGDSTransaction Value) {
    FCommand.SetTransaction(Value);
  }
  /// <summary>
  /// Changing prFetchRows frees the current fetch block first, because it was sized for the old row
  /// count; AllocFetchBlock sizes a new one later. The other local properties only store a boolean
  /// and report true.
  /// </summary>
  public override bool SetProp(int Prop, [In][Variant] object Value) {
    bool Result = true;
    switch (Prop) {
      case prFetchRows:
        FreeFetchBlock();
        Result = base.SetProp(Prop, Value);
        break;
      case prAutoClose:
        FAutoClose = Convert.ToBoolean(Value);
        break;
      case prFieldsAsString:
        FFieldsAsString = Convert.ToBoolean(Value);
        break;
      case prComplexArrayFields:
        FComplexArrayFields = Convert.ToBoolean(Value);
        break;
      case prDeferredArrayRead:
        FDeferredArrayRead = Convert.ToBoolean(Value);
        break;
      case prDeferredBlobRead:
        FDeferredBlobRead = Convert.ToBoolean(Value);
        break;
      case prBooleanDomainFields:
        FBooleanDomainFields = Convert.ToBoolean(Value);
        break;
      default:
        Result = base.SetProp(Prop, Value);
        break;
    }
    return Result;
  }
  public override bool GetProp(int Prop, [Variant] ref object Value) {
    bool Result = true;
    switch (Prop) {
      case prFetchedRows:
        Value = FFetchedRows;
        break;
      case prCursor:
        // The cursor name is read from the command as an ANSI C string.
        Value = Marshal.PtrToStringAnsi(FCommand.FCursor);
        break;
      default:
        Result = base.GetProp(Prop, ref Value);
        break;
    }
    return Result;
  }
  
  // static private
  static void UpdateTableInfo([In] TGDSRecordSet Self) {
    Self.TablesInfo.BeginUpdate();
    try {
      TIBCParser Parser = new TIBCParser(Self.FCommand.SQL);
      try {
        Parser.OmitBlank = false;
        Parser.OmitComment = true;

        if ((Parser.ToLexem(lxUpdate) != 0) && (Parser.ToLexem(lxIdentifier) != 0))
          while (true) {
            string TableName;
            string Comma;
            int TableNameToken = Parser.GetNext(out TableName);
            if (TableNameToken != lxEOF) {
              // Tokens after the first name part are appended to the table name until a token
              // starting with a comma or parenthesis, a zero token or end of text. The appended
              // tokens can be dots and further name parts.
              while (true) {
                var DotToken = Parser.GetNext(out Comma);
                if (!string.IsNullOrEmpty(Comma) && 
                    ((Comma[0] == ',') || (Comma[0] == '(')))
                  break;
                if ((DotToken != 0) && (DotToken != lxEOF))
                  TableName += Comma;
                else
                  break;
              }
              string TableAlias;
              // An AS token moves to the next token; otherwise the parser steps back. Then a token
              // equal to lxTerm is taken as the alias and the token after it is read into Comma.
              // Any other token clears the alias and steps back.
              if (Parser.GetNext(out TableAlias) == lxAs)
                Parser.GetNext(out TableAlias);
              else
                Parser.Back();
              // check for the alias presence
              if (Parser.GetNext(out TableAlias) == lxTerm)
                Parser.GetNext(out Comma);
              else {
                TableAlias = "";
                Parser.Back();
              }
              if (string.IsNullOrEmpty(TableName)) {
                RuntimeBlock.RaiseException(
                  "TableName cannot be empty", 
                  "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 
                  5213);
              }
              // Lookup tries the normalized name, then its unquoted form, and adds a new entry if
              // both fail. An entry found this way or newly added gets the normalized name and an
              // empty alias. A non-empty alias is stored afterwards in every case.
              TableName = Self.TablesInfo.TableInfoClass.NormalizeName(TableName, false);
              var TableInfo = Self.TablesInfo.FindByName(TableName);
              if (TableInfo == null) {
                TableInfo = Self.TablesInfo.FindByName(
                  TCRTableInfo.UnQuote(Self.TablesInfo.TableInfoClass, TableName));
                if (TableInfo == null) {
                  TableInfo = Self.TablesInfo.Add();
                }
                TableInfo.TableName = TableName;
                TableInfo.TableAlias = "";
              }
              if (!string.IsNullOrEmpty(TableAlias))
                TableInfo.TableAlias = 
                  Self.TablesInfo.TableInfoClass.NormalizeName(TableAlias, false);
              // check for the table name inputs list
              if (Comma != ",")
                break;
            } else
              break;
          }
      } finally {
        Parser.Free();
      }
    } finally {
      Self.TablesInfo.EndUpdate();
    }
  }
  /// <summary>
  /// Fills one field descriptor from an SQLVAR. Names, read-only state and table link come first; a
  /// field without a relation name is read-only and has no table info. A switch on the SQL type
  /// then picks DataType and Size. For some types the SQLVAR type, length or scale is rewritten so
  /// the client library converts the value into the buffer layout the field expects.
  /// </summary>
  static void InitializeField([In] TGDSRecordSet Self, TIBCFieldDesc Field, 
                              TSQLVARAccessor SQLVAR, int FieldNo) {
    Field.Name = SQLVAR.aliasname;
    Field.ActualName = SQLVAR.sqlname;
    Field.ActualFieldNo = Convert.ToUInt16(FieldNo);
    Field.ReadOnly = string.IsNullOrEmpty(SQLVAR.relname);
    Field.CharsetID = 0;
    Field.Length = 0;
    Field.Scale = 0;
    Field.SubDataType = 0;
    string FldTableName = SQLVAR.relname;
    if (!string.IsNullOrEmpty(FldTableName)) {
      TCRTableInfo TableInfo = Self.TablesInfo.FindByName(FldTableName);
      Self.TablesInfo.BeginUpdate();
      try {
        if (TableInfo == null) {
          TableInfo = Self.TablesInfo.Add();
          TableInfo.TableName = FldTableName;
          TableInfo.TableAlias = "";
        }
      } finally {
        Self.TablesInfo.EndUpdate();
      }
      Field.TableInfo = TableInfo;
    } else
      Field.TableInfo = null;
    int Len = SQLVAR.sqllen;
    short SqlType = SQLVAR.sqltype;
    switch (SqlType) {
      case SQL_VARYING:
      case SQL_TEXT:
        Field.CharsetID = (byte)SQLVAR.sqlsubtype;
        // The DB_KEY column is always treated as read-only raw bytes under the name RDB$DB_KEY,
        // sized length + 1.
        if ((Field.ActualName == "DB_KEY") || (Field.ActualName == "RDB$DB_KEY")) {
          Field.Name = "RDB$DB_KEY";
          Field.ActualName = "RDB$DB_KEY";
          Field.DataType = dtBytes;
          Field.SubDataType = DBKeySubType;
          Field.Size = Convert.ToUInt16(Len + 1);
          Field.Length = Convert.ToUInt16(Len);
          Field.ReadOnly = true;
        } else {
          // Columns in the OCTETS charset become binary unless fields are read as strings.
          // Example: CHAR(40) becomes dtExtVarBytes with a pointer-size slot and a SQLVAR
          // rewritten to varying. VARCHAR(16) becomes dtVarBytes of size 19, and CHAR(16) becomes
          // dtBytes of size 17.
          if (!Self.FFieldsAsString && (Field.SubDataType != DBKeySubType) && 
              (Field.CharsetID == OctetsCharsetID)) {
            if ((Len >= 32) && !Self.FFlatBuffers) {
              Field.DataType = dtExtVarBytes;
              SQLVAR.sqltype = SQL_VARYING + 1;
              Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
            } else if (SqlType == SQL_VARYING) {
              Field.DataType = dtVarBytes;
              Field.Size = Convert.ToUInt16(Len + 1 + 2);
            } else {
              Field.DataType = dtBytes;
              Field.Size = Convert.ToUInt16(Len + 1);
            }
          } else if (Self.FConnection.FUseUnicode && (Field.CharsetID > 1)) {
            // With Unicode on, the byte length becomes a character count using the charset's
            // character length. Example: sqllen 30 with character length 3 gives 10, so
            // VARCHAR(10) becomes dtWideString with Size (11 << 1) + 2 = 24. A result of 40
            // characters without flat buffers becomes dtExtWideString instead.
            Len = Len / Self.FConnection.GetCharLength((byte)SQLVAR.sqlsubtype);
            if ((Len <= 255) || Self.FLongStrings) {
              if (((Len >= 32) && !Self.FFlatBuffers) || ((Len + 2) > 32767)) {
                Field.DataType = dtExtWideString;
                Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
              } else {
                Field.DataType = dtWideString;
                if (SqlType == SQL_TEXT)
                  Field.Size = Convert.ToUInt16((Len + 1) << 1);
                else
                  Field.Size = Convert.ToUInt16(((Len + 1) << 1) + 2);
              }
            } else {
              Field.DataType = dtWideMemo;
              Field.SubDataType = dtWideString;
              Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
            }
            // The SQLVAR length is set to three bytes per character, capped at 32765, so the
            // server returns UTF-8 text sized for the character count.
            SQLVAR.sqllen = Convert.ToUInt16(Math.Min(Len * 3, 32765));
          } else {
            // Non-Unicode text follows the same thresholds. Example: VARCHAR(20) becomes dtString
            // of Size 23, and CHAR(300) without long strings becomes dtMemo.
            if ((Len <= 255) || Self.FLongStrings) {
              if ((Len >= 32) && !Self.FFlatBuffers) {
                Field.DataType = dtExtString;
                Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
              } else {
                Field.DataType = dtString;
                if (SqlType == SQL_TEXT)
                  Field.Size = Convert.ToUInt16(Len + 1);
                else
                  Field.Size = Convert.ToUInt16(Len + 1 + 2);
              }
            } else {
              Field.DataType = dtMemo;
              Field.SubDataType = dtString;
              Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
            }
          }
          Field.Length = Convert.ToUInt16(Len);
        }
        break;
      case SQL_DOUBLE:
      case SQL_FLOAT:
        // When fields are read as strings, the server returns the value as text. A Unicode
        // connection reserves three bytes per character in sqllen and doubles Size for the wide
        // buffer.
        if (Self.FFieldsAsString) {
          Field.SubDataType = dtFloat;
          Field.Scale = 0;
          Field.Length = Convert.ToUInt16(IBCClasses.FloatPrecision + 1);
          Field.Size = Convert.ToUInt16(Field.Length + 1);
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          Field.DataType = dtFloat;
          Field.Size = 8;
        }
        break;
      case SQL_LONG:
      case SQL_SHORT:
      case SQL_INT64:
        int Prec;
        if (SqlType == SQL_LONG) {
          Prec = IBCClasses.IntegerPrecision;
          Field.DataType = dtInteger;
          Field.Size = 4;
        } else if (SqlType == SQL_SHORT) {
          Prec = IBCClasses.IntegerPrecision / 2;
          Field.DataType = dtSmallint;
          Field.Size = 2;
        } else {
          Field.DataType = dtLargeint;
          Field.Size = 8;
          Prec = IBCClasses.IntegerPrecision << 1;
        }
        // The descriptor keeps the absolute scale. A zero scale keeps the plain integer types.
        // Example: a SQL_LONG with scale -2 becomes dtBCD with the SQLVAR rewritten to INT64 at
        // scale -4 when BCD is enabled, otherwise dtFloat read as a double. A SQL_INT64 with scale
        // -6 in dialect 3 with FMTBCD enabled becomes dtFMTBCD.
        int Scale = SQLVAR.sqlscale;
        Field.Length = Convert.ToUInt16(Prec);
        if (Self.FFieldsAsString) {
          Field.SubDataType = Field.DataType;
          Field.Scale = Convert.ToUInt16(Math.Abs(Scale));
          Field.Length = Convert.ToUInt16(Field.Length + 1);
          Field.Size = Convert.ToUInt16(Field.Length + 1);
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          Field.Scale = Convert.ToUInt16(Math.Abs(Scale));
          if (Scale != 0) {
            if (Scale >= -4) {
              if (Self.FConnection.FEnableBCD) {
                Field.DataType = dtBCD;
                Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(Currency)));
                SQLVAR.sqltype = SQL_INT64 + 1;
                SQLVAR.sqlscale = -4;
                SQLVAR.sqllen = Field.Size;
              } else {
                Field.DataType = dtFloat;
                Field.Size = 8;
                SQLVAR.sqltype = SQL_DOUBLE + 1;
                SQLVAR.sqlscale = 0;
                SQLVAR.sqllen = Field.Size;
              }
            } else {
              if ((Self.FConnection.FSQLDialect != 1) && Self.FConnection.FEnableFMTBCD) {
                Field.DataType = dtFMTBCD;
                Field.Size = 34;
              } else {
                Field.DataType = dtFloat;
                Field.Size = 8;
                SQLVAR.sqltype = SQL_DOUBLE + 1;
                SQLVAR.sqlscale = 0;
                SQLVAR.sqllen = Field.Size;
              }
            }
          }
        }
        break;
      case SQL_BOOLEAN:
        if (Self.FFieldsAsString) {
          Field.SubDataType = dtBoolean;
          Field.Scale = 0;
          Field.Length = 2;
          Field.Size = 2;
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          // Client libraries before GDS version 7 receive the boolean as a two-byte SQL_SHORT.
          if (IBCCall.GDSVersion < 7) {
            SQLVAR.sqltype = SQL_SHORT + 1;
            SQLVAR.sqllen = 2;
          }
          Field.DataType = dtBoolean;
          Field.Size = 2;
        }
        break;
      case SQL_TYPE_DATE:
        if (Self.FFieldsAsString) {
          Field.SubDataType = dtDate;
          Field.Scale = 0;
          Field.Length = 12;
          Field.Size = 12;
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          Field.DataType = dtDate;
          Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(TDateTime)));
        }
        break;
      case SQL_TYPE_TIME:
        if (Self.FFieldsAsString) {
          Field.SubDataType = dtTime;
          Field.Scale = 0;
          Field.Length = Convert.ToUInt16(14);
          Field.Size = Convert.ToUInt16(Field.Length);
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          Field.DataType = dtTime;
          Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(TDateTime)));
        }
        break;
      case SQL_TIMESTAMP:
        if (Self.FFieldsAsString) {
          Field.SubDataType = dtDateTime;
          Field.Scale = 0;
          Field.Length = 0;
          Field.Size = 26;
          if (Self.FConnection.FUseUnicode) {
            Field.DataType = dtWideString;
            SQLVAR.sqllen = Convert.ToUInt16(((Field.Size - 1)) * 3);
            Field.Size = Convert.ToUInt16(Field.Size << 1);
          } else {
            SQLVAR.sqllen = Convert.ToUInt16(Field.Size - 1);
            Field.DataType = dtString;
          }
          SQLVAR.sqltype = SQL_TEXT + 1;
        } else {
          Field.DataType = dtDateTime;
          Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(TDateTime)));
        }
        break;
      // Blobs keep their server subtype. With Unicode on, the charset is looked up from the
      // column's blob descriptor.
      case SQL_BLOB:
      case SQL_QUAD:
        Field.DataType = dtBlob;
        Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
        Field.SubDataType = (ushort)SQLVAR.sqlsubtype;
        if (Self.FConnection.FUseUnicode)
          GetCharsetIdNormal(Self, Field, FldTableName);
        break;
      case SQL_ARRAY:
        Field.DataType = dtArray;
        Field.Size = Convert.ToUInt16(Marshal.SizeOf(typeof(IntPtr)));
        Field.SubDataType = (ushort)SQLVAR.sqlsubtype;
        // The array type is built from live database and transaction handles, so a connected
        // command with a transaction is needed here.
        Field.ObjectType = new TIBCArrayType(Self.FConnection.GetDatabaseHandle(),
            Self.FCommand.FTransaction.GetTransactionHandle(), 
            FldTableName, Field.ActualName, true);
        break;
      default:
        // Any SQL type not listed above raises SDataTypeNotSupported.
        IBCError.RaiseError(DAConsts.SDataTypeNotSupported);
        break;
    }
    // Fixed is set only when the SQLVAR type, read after any rewrite above, equals SQL_TEXT
    // exactly.
    Field.Fixed = SQLVAR.sqltype == SQL_TEXT;
    // A field is required only when it is not nullable, belongs to a table and is not the DB_KEY
    // column.
    Field.Required = (SQLVAR.IsNullable == false) 
      && !string.IsNullOrEmpty(FldTableName) 
      && (Field.SubDataType != DBKeySubType);
    Self.FHasFlatUnicodeFields = Self.FHasFlatUnicodeFields || (Field.DataType == dtWideString);
  }
  /// <summary>
  /// Passes the table and column names as ANSI strings to isc_blob_lookup_desc, which fills a
  /// 70-byte descriptor. The 16-bit value at byte offset 2 is stored as the charset id. All three
  /// unmanaged buffers are freed even when Check raises.
  /// </summary>
  static void GetCharsetIdNormal([In] TGDSRecordSet Self, TIBCFieldDesc Field,
                                 string FldTableName) {
    var TableName_ = Marshal.StringToHGlobalAnsi(FldTableName);
    var FldName = Marshal.StringToHGlobalAnsi(Field.ActualName);
    var RdbDesc = Marshal.AllocHGlobal(70);
    try {
      Self.Check(IBCCall.isc_blob_lookup_desc(Self.FCommand.FStatusVector, 
        Self.FConnection.FDatabaseHandle, Self.FCommand.FTransaction.FTransactionHandle,
        TableName_, FldName, RdbDesc, IntPtr.Zero));
      Field.CharsetID = Marshal.ReadInt16(RdbDesc, 2);
    } finally {
      Marshal.FreeHGlobal(TableName_);
      Marshal.FreeHGlobal(FldName);
      Marshal.FreeHGlobal(RdbDesc);
    }
  }
  /// <summary>
  /// Collects the distinct tables of top-level integer fields and reads their column domains from
  /// RDB$RELATION_FIELDS. Every matching integer field whose domain name contains BOOLEAN becomes
  /// dtBoolean, with its old type kept as SubDataType. Without any such table it returns early, and
  /// the finally block still frees the list.
  /// </summary>
  static void UpdateBooleanDomains([In] TGDSRecordSet Self) {
    TGDSRecordSet LocalDataSet;
    IntPtr Buffer = IntPtr.Zero;
    string TablesString = "";
    // make a list of tables that are included in SQL statement
    var TableNames = new TStringList();
    TableNames.Sorted = true;
    TableNames.Duplicates = TDuplicates.dupIgnore;
    try {
      for (var i = 0; i <= Self.Fields.Count - 1; i++)
        switch (Self.Fields[i].DataType) {
          case dtSmallint:
          case dtInteger:
          case dtLargeint:
            if ((Self.Fields[i].ParentField == null) 
                && ((Self.Fields[i] as TIBCFieldDesc).TableInfo != null)) {
              string TableName = (Self.Fields[i] as TIBCFieldDesc).TableInfo.TableName;
              if (!string.IsNullOrEmpty(TableName))
                TableNames.Add(TableName);
            }
            break;
        }
      if (TableNames.Count == 0) {
        return;
      }
      // make a string with all table names
      for (var j = 0; j <= TableNames.Count - 1; j++) {
        if (!string.IsNullOrEmpty(TablesString))
          TablesString += ", ";
        TablesString += SysUtils.QuotedStr(TableNames[j]);
      }
    } finally {
      TableNames.Free();
    }
    // query metadata
    LocalDataSet = new TGDSRecordSet();
    try {
      LocalDataSet.SetConnection(Self.FConnection);
      LocalDataSet.SetTransaction(Self.FCommand.FTransaction);
      LocalDataSet.SetSQL(
        SysUtils.Format(
          "SELECT RDB$RELATION_NAME, RDB$FIELD_NAME, RDB$FIELD_SOURCE " + 
          "FROM RDB$RELATION_FIELDS RF " +
          "WHERE RDB$RELATION_NAME IN (%s)", new object[] { TablesString }));
      LocalDataSet.SetProp(prFullRefresh, false);
      LocalDataSet.SetProp(prAutoCommit, true);
      LocalDataSet.TrimFixedChar = true;
      LocalDataSet.Open();
      LocalDataSet.FetchAll();
      LocalDataSet.SetToBegin();
      if (LocalDataSet.RecordCount > 0) {
        LocalDataSet.AllocRecBuf(ref Buffer);
        try {
          object Value = null;
          // Columns 1, 2 and 3 follow the SELECT order: relation name, field name and domain. The
          // domain is uppercased before the search.
          LocalDataSet.GetNextRecord(Buffer);
          while (!LocalDataSet.Eof) {
            LocalDataSet.GetFieldAsVariant(3, Buffer, ref Value);
            string DomainName = MemUtils.AnsiUpperCase(Variants.VarToStr(Value));
            // if domain has Boolean type, change the field type to BOOLEAN
            if (Borland.Delphi.Units.System.Pos("BOOLEAN", DomainName) > 0) {
              LocalDataSet.GetFieldAsVariant(1, Buffer, ref Value);
              var TableName = Variants.VarToStr(Value);
              LocalDataSet.GetFieldAsVariant(2, Buffer, ref Value);
              var FieldName = Variants.VarToStr(Value);
              for (var i = 0; i <= Self.Fields.Count - 1; i++) {
                switch (Self.Fields[i].DataType) {
                  case dtSmallint:
                  case dtInteger:
                  case dtLargeint:
                    if ((Self.Fields[i].ParentField == null) 
                        && ((Self.Fields[i] as TIBCFieldDesc).TableInfo != null)) {
                      string CurrentTableName = (Self.Fields[i] as TIBCFieldDesc).TableInfo.TableName;
                      if ((Self.Fields[i].ActualName == FieldName) 
                          && (CurrentTableName == TableName)) {
                        Self.Fields[i].SubDataType = Self.Fields[i].DataType;
                        Self.Fields[i].DataType = dtBoolean;
                      }
                    }
                    break;
                }
              }
            }
            LocalDataSet.GetNextRecord(Buffer);
          }
        } finally {
          Marshal.FreeHGlobal(Buffer);
        }
      }
    } finally {
      LocalDataSet.Free();
    }
  }
  /// <summary>
  /// Both helpers compare ordinally, by UTF-16 code unit, with no culture rules.
  /// </summary>
  static int CompareStr([In] string S1, [In] string S2)
  {
    return string.CompareOrdinal(S1, S2);
  }
  static int WideCompareStr([In] string S1, [In] string S2)
  {
    return string.CompareOrdinal(S1, S2);
  }
  /// <summary>
  /// Decodes up to Len * 3 UTF-8 bytes from Source at Idx into a UTF-16 buffer of Len * 2 bytes,
  /// growing it only when too small. Example: Len 4 gives an 8-byte buffer. With Trim, it walks
  /// back from the second-to-last two-byte unit, dropping two bytes per trailing space, then zeros
  /// the last two bytes. The result is copied into a new StringHeap buffer of Len bytes.
  /// </summary>
  static IntPtr FieldPtrToOle([In] TGDSRecordSet Self, [In] ref e WsBuffer, [In] ref t WsInfo, [In] byte[] Source, int Idx, int Len, bool Trim) {
    WsInfo.wsLen = Len << 1; // unicode strings
    if (WsInfo.wsLen > (WsBuffer.wsBuff != null ? WsBuffer.wsBuff.Length : 0))
      Array.Resize(ref WsBuffer.wsBuff, WsInfo.wsLen);
    Len = Convert.ToInt32(MemUtils.Utf8ToWs(WsBuffer.wsBuff, 0, Convert.ToUInt32(WsInfo.wsLen), 
      Source, Convert.ToUInt32(Idx), Convert.ToUInt32(Len * 3), true));
    if (Trim) {
      for(var m1 = Len / 2 - 2; m1 >= 0; m1--) {
        if ((WsBuffer.wsBuff[(m1 << 1)] == 32) && (WsBuffer.wsBuff[(m1 << 1) + 1] == 0)) 
          Len -= 2;
        else
          break;
      }
      if (Len > 1) {
        WsBuffer.wsBuff[Len - 2] = 0;
        WsBuffer.wsBuff[Len - 1] = 0;
      }
    }
    var Buffer = Self.StringHeap.NewBuf(Len);
    Marshal.Copy(WsBuffer.wsBuff, 0, Buffer, Len);
    return Buffer;
  }
  static bool IsComplexFieldType([In] TGDSRecordSet Self, ushort DataType) {
    // Date and time types dtDate to dtDateTime, dtFMTBCD and all fetch-block types count as
    // complex here.
    return ((DataType >= dtDate) && (DataType <= dtDateTime)) || (DataType == dtFMTBCD) || Self.IsFetchBlockField(DataType);
  }
  /// <summary>
  /// Links two blocks into a two-node chain, Block1 then Block2, with zero outer links at both
  /// ends.
  /// </summary>
  static void LinkBlocks(PBlockHeader Block1, PBlockHeader Block2) {
    Block1.Prev = (PBlockHeader)IntPtr.Zero;
    Block1.Next = Block2;
    Block2.Next = (PBlockHeader)IntPtr.Zero;
    Block2.Prev = Block1;
  }
}
}
