/*
 * Turns a MySQL result into records for the record-set base class. It runs a command, describes
 * the result columns as field descriptors, and reads rows in blocks, either by parsing text rows
 * or through prepared-statement binds. InternalPrepare and ExecCommand decide the command type.
 * InternalInitFields builds the fields through CreateFieldDescs, DescribeFieldType, FillFieldDesc,
 * SetFieldSize and DetectTableNames. Fetch then takes each row through FetchRow, FetchRowPrep or
 * FetchRowDirect, which write values by way of ReadRowValues or ConvertFetchedValues. FreeResult
 * and DrainResults read out leftover rows and move on to later result sets, while
 * QuerySwapConnection and ReleaseSwapConnection put a second connection in place while rows
 * stream.
 */
using System;
using Borland.Delphi;
using System.Runtime.InteropServices;
using System.Text;
using JallaRel.MyDac.Units;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac.Units;
using Borland.Vcl.Units;
using System.ComponentModel;
using JallaRel.Dac;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.MyDac
{
  [TUnitNameAttribute("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLRecordset : TCRRecordSet
  {
    /// <summary>
    /// This field and the next four cache connection settings; each matching Get method refreshes
    /// its cache whenever a command with a connection exists, so the last value can still be read
    /// after the connection is gone.
    /// </summary>
    internal bool FIsClient41;
    internal bool FUseUnicode;
    internal TDANumericType FNumericType;
    internal int FServerPrimaryVer;
    internal int FServerMinorVer;
    /// <summary>
    /// Typed view of the base class command, assigned in SetCommand; it is null if the command set
    /// is not a TMySQLCommand.
    /// </summary>
    protected internal TMySQLCommand FCommand;
    /// <summary>
    /// Holds the user's connection while FCommand.FConnection points at the working connection
    /// opened by QuerySwapConnection; null means no swap is active, and ReleaseSwapConnection puts
    /// it back.
    /// </summary>
    protected internal TMySQLConnection FConnectionSwap;
    /// <summary>
    /// When true, date values that fail to encode are stored as null; when false,
    /// MyClasses.ZeroDate is written in their place.
    /// </summary>
    protected internal bool FNullForZeroDate;
    /// <summary>
    /// Set through rpFieldsAsString; DescribeFieldType then maps most column types to dtString
    /// instead of their natural internal type.
    /// </summary>
    protected internal bool FFieldsAsString;
    /// <summary>
    /// Passed to ConvertMySQLTypeToInternalFormat when types are mapped; SetProp assigns it
    /// directly from the rpDisableBooleanField value.
    /// </summary>
    protected internal bool FEnableBoolean;
    /// <summary>
    /// Progress of a prepared cursor: ExecCommand sets fsBOF, AllocFetchBlock sets fsMiddle, and a
    /// fetch that returns no data sets fsEof, which makes Fetch stop for prepared statements.
    /// </summary>
    protected internal TMySQLFetchState FFetchState;
    /// <summary>
    /// One bind per field passed to mysql_stmt_bind_result; AllocFetchBlock sizes and fills it and
    /// FreeResult replaces it with an empty array.
    /// </summary>
    protected internal MYSQL_BIND[] FFetchBnd;
    /// <summary>
    /// Address of element 0 of the pinned FFetchBlockArr; bind length and buffer pointers of
    /// block-fetched fields point into it.
    /// </summary>
    protected internal IntPtr FFetchBlock;
    /// <summary>
    /// Total bytes of the fetch block, grown field by field in InitFetchBind via
    /// IncFetchBlockOffset and reset to zero by FreeFetchBlock.
    /// </summary>
    protected internal int FFetchBlockSize;
    protected internal byte[] FFetchBlockArr;
    /// <summary>
    /// Pins FFetchBlockArr so FFetchBlock stays valid while the client library writes into it;
    /// FreeFetchBlock frees it.
    /// </summary>
    protected internal GCHandle FFetchBlockGC;
    /// <summary>
    /// Record-sized staging buffer that ReadRowValues fills per row and then copies into the row
    /// memory.
    /// </summary>
    protected internal byte[] FFetchBuf;
    /// <summary>
    /// One byte per field, 1 meaning null; SetNulls copies it after the data area of each record.
    /// </summary>
    protected internal byte[] FNulls;
    /// <summary>
    /// Per-field value lengths in bytes, filled by the API's fetch-lengths call before any value of
    /// a row is read.
    /// </summary>
    protected internal int[] FValueBuffLen;
    /// <summary>
    /// Allows QuerySwapConnection to open a separate working connection; defaults to true and is
    /// set through rpCreateConnection.
    /// </summary>
    protected internal bool FCreateConnection;
    /// <summary>
    /// Records whether another result set follows the current one; rpNextResultSet reports true
    /// only for osMoreResults.
    /// </summary>
    protected internal TMyOpenNextState FOpenNextState;
    /// <summary>
    /// The next result already obtained by FreeResult but not yet current; DrainResults,
    /// ExecCommand and InternalInitFields move it into FCommand.FSQLResult.
    /// </summary>
    protected internal object FSQLResultNext;
    /// <summary>
    /// Rows-affected count that belongs to FSQLResultNext; inside FreeResult the value -2 marks
    /// that no count has been computed in the current pass.
    /// </summary>
    protected internal int FRowsAffectedNext;
    /// <summary>
    /// Set by InternalInitFields for a single SELECT on a swapped connection; it lets FreeResult
    /// stop a long result early with KILL instead of reading every row.
    /// </summary>
    protected internal bool FIsCanFastClose;
    /// <summary>
    /// Enables HANDLER statement table detection in DetectTableNames and stricter checks in
    /// CanDisconnect; set through rpUseHandler.
    /// </summary>
    protected internal bool FUseHandler = false;


#region Constants


    private const string SourceFile = "D:\\Projects\\Delphi\\Mydac\\Source\\MyClasses.pas";

    /// <summary>
    /// Internal data type codes compared with TFieldDesc.DataType and with what
    /// ConvertMySQLTypeToInternalFormat and GetCorrectedDataType return, so their values have to
    /// agree with those.
    /// </summary>
    private const ushort dtString = 1;
    private const ushort dtInt8 = 2;
    private const ushort dtInt16 = 3;
    private const ushort dtInt32 = 4;
    private const ushort dtFloat = 5;
    private const ushort dtDate = 6;
    private const ushort dtTime = 7;
    private const ushort dtDateTime = 8;
    private const ushort dtUInt16 = 9;
    private const ushort dtBoolean = 10;
    private const ushort dtInt64 = 11;
    private const ushort dtBlob = 13;
    private const ushort dtMemo = 14;
    private const ushort dtExtString = 20;
    private const ushort dtVarBytes = 22;
    private const ushort dtExtVarBytes = 23;
    private const ushort dtUInt32 = 24;
    private const ushort dtWideString = 25;
    private const ushort dtExtWideString = 26;
    private const ushort dtBCD = 27;
    private const ushort dtFMTBCD = 28;
    private const ushort dtWideMemo = 30;

    /// <summary>
    /// Codes returned by TMyParser GetNext and ToLexem: the lc constants are lexeme classes, the lx
    /// constants keyword codes; several ToLexem calls below pass bare numbers that have no named
    /// constant here.
    /// </summary>
    private const int lcEnd = 0;
    private const int lcIdent = -103;
    private const int lcNumber = -105;
    private const int lcBlank = -107;
    private const int lxAS = 9;
    private const int lxCREATE = 13;
    private const int lxDESC = 17;
    private const int lxDESCRIBE = 18;
    private const int lxEXPLAIN = 19;
    private const int lxFROM = 22;
    private const int lxLIMIT = 33;
    private const int lxSELECT = 42;
    private const int lxSHOW = 43;
    private const int lxSLAVE = 44;
    private const int lxSTATUS = 45;
    private const int lxHANDLER = 51;

    /// <summary>
    /// Column flag bits of TMYSQL_FIELD.Flags, tested with IsFlagSet in DescribeFieldType and
    /// FillFieldDesc.
    /// </summary>
    private const uint NOT_NULL_FLAG = 1;
    private const uint PRI_KEY_FLAG = 2;
    private const uint UNSIGNED_FLAG = 32;
    private const uint BINARY_FLAG = 128;
    private const uint AUTO_INCREMENT_FLAG = 512;
    private const uint KEY_FLAGS = 16398;

    /// <summary>
    /// Return codes of mysql_stmt_fetch for the end of rows and for a value that did not fit its
    /// bind buffer.
    /// </summary>
    private const int MYSQL_NO_DATA = 100;
    private const int MYSQL_DATA_TRUNCATED = 101;

    /// <summary>
    /// Values of MYSQL_TIME.time_type, switched on in ConvertFetchedValues.
    /// </summary>
    private const int MYSQL_TIMESTAMP_NONE = -2;
    private const int MYSQL_TIMESTAMP_ERROR = -1;
    private const int MYSQL_TIMESTAMP_DATE = 0;
    private const int MYSQL_TIMESTAMP_DATETIME = 1;
    private const int MYSQL_TIMESTAMP_TIME = 2;

    /// <summary>
    /// Property ids handled in GetProp and SetProp; any other id is passed to the base class.
    /// </summary>
    private const int rpFieldsAsString = 1005;
    private const int rpNullForZeroDate = 1006;
    private const int rpMultipleResults = 1012;
    private const int rpDisableBooleanField = 1014;
    private const int rpCreateConnection = 1015;
    private const int rpCommandTimeout = 1016;
    private const int rpSetMoreResultsOnClient = 1017;
    private const int rpNextResultSet = 1025;
    private const int rpUseHandler = 1029;

    /// <summary>
    /// State shared by the field-description helpers during one InternalInitFields call: the parser
    /// over the command SQL and two flags for SHOW statements and for EXPLAIN or DESCRIBE on
    /// servers of major version 4 or lower.
    /// </summary>
    private struct ThisFrame
    {
      public TMyParser Parser;
      public bool ShowStatement;
      public bool ExplainStatement4;
    }

    /// <summary>
    /// Per-field cursor for ReadRowValues and its readers: ValueBuff is the staging buffer,
    /// Field.Offset the write position, and FieldMySQLType the server column type used to pick a
    /// reader.
    /// </summary>
    private struct ValueFrame
    {
      public object row;
      public int FieldIdx;
      public TFieldDesc Field;
      public TMySqlFieldType FieldMySQLType;
      public byte[] ValueBuff;
    }

    /// <summary>
    /// Pointers used by ConvertFetchedValues: pValue into the record slot, pFetchBlockLen at the
    /// 4-byte length in the fetch block, and pFetchBlockValue at the value just after that length.
    /// </summary>
    private struct BlockValueFrame
    {
      public TFieldDesc Field;
      public IntPtr pValue;
      public IntPtr pFetchBlockLen;
      public IntPtr pFetchBlockValue;
    }

#endregion Constants


#region Properties


    /// <summary>
    /// The connection value wins when a command and connection exist; otherwise the last cached
    /// value is returned. Disconnect calls all five getters just before base.Disconnect so the
    /// caches hold the final values.
    /// </summary>
    internal bool GetIsClient41()
    {
      if ((FCommand != null) && (FCommand.FConnection != null))
        FIsClient41 = FCommand.FConnection.IsClient41;

      return FIsClient41;
    }

    /// <summary>
    /// Same refresh-then-return rule as GetIsClient41, for the connection's Unicode flag that
    /// steers string decoding and blob creation.
    /// </summary>
    internal bool GetUseUnicode()
    {
      if ((FCommand != null) && (FCommand.FConnection != null))
        FUseUnicode = FCommand.FConnection.FUseUnicode;

      return FUseUnicode;
    }

    /// <summary>
    /// Same refresh-then-return rule, for the numeric type handed to
    /// ConvertMySQLTypeToInternalFormat.
    /// </summary>
    internal TDANumericType GetNumericType()
    {
      if ((FCommand != null) && (FCommand.FConnection != null))
        FNumericType = FCommand.FConnection.FNumericType;

      return FNumericType;
    }

    /// <summary>
    /// Same refresh-then-return rule; the major server version selects dtBCD in
    /// GetCorrectedDataType, view registration in DetectTableNames and SHOW widenings in
    /// DescribeFieldType.
    /// </summary>
    internal int GetServerPrimaryVer()
    {
      if ((FCommand != null) && (FCommand.FConnection != null))
        FServerPrimaryVer = FCommand.FConnection.FServerPrimaryVer;

      return FServerPrimaryVer;
    }

    /// <summary>
    /// Same refresh-then-return rule for the minor server version, used with the major version in
    /// DescribeFieldType.
    /// </summary>
    internal int GetServerMinorVer()
    {
      if ((FCommand != null) && (FCommand.FConnection != null))
        FServerMinorVer = FCommand.FConnection.FServerMinorVer;

      return FServerMinorVer;
    }

    /// <summary>
    /// Each property below reads through its Get method, so reading it also refreshes the cached
    /// field.
    /// </summary>
    protected internal bool IsClient41
    {
      get { return GetIsClient41();}
    }

    protected internal bool UseUnicode
    {
      get { return GetUseUnicode();}
    }

    protected internal TDANumericType NumericType
    {
      get { return GetNumericType();}
    }

    protected internal int ServerPrimaryVer
    {
      get { return GetServerPrimaryVer();}
    }

    protected internal int ServerMinorVer
    {
      get { return GetServerMinorVer();}
    }

#endregion Properties


    /// <summary>
    /// FFetchRows of 25 is the number of rows Fetch reads into one block per call, and also the row
    /// budget FreeResult allows before it kills a fast-close query.
    /// </summary>
    public TMySQLRecordset()
      : base()
    {
      FNullForZeroDate = true;
      FFetchRows = 25;
      FEnableBoolean = true;
      FCreateConnection = true;
      FUseHandler = false;
    }


#region Internal methods


    /// <summary>
    /// A zero handle from an API call means failure, reported through the connection's MySQLError;
    /// the Assert states that a connection has to be attached.
    /// </summary>
    protected internal virtual void Check(IntPtr Status)
    {
      if (FCommand.FConnection == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3244);

      if (Status == IntPtr.Zero)
        FCommand.FConnection.MySQLError(Component);
    }

    /// <summary>
    /// Any nonzero status code is a failure and goes to MySQLError for the owning component.
    /// </summary>
    protected internal virtual void Check(int Status)
    {
      if (FCommand.FConnection == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3251);

      if (Status != 0)
        FCommand.FConnection.MySQLError(Component);
    }

    /// <summary>
    /// Used after calls that return no status, such as mysql_use_result or a fetch that returned no
    /// row, so the connection's own error state decides whether to raise.
    /// </summary>
    protected internal virtual void Check()
    {
      if (FCommand.FConnection == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3258);

      FCommand.FConnection.Check(Component);
    }

    /// <summary>
    /// FRequestResultset is set before SetCommand, so the command that FCommand then refers to
    /// already asks for a result set.
    /// </summary>
    protected override void CreateCommand()
    {
      TMySQLCommand C = new TMySQLCommand();
      C.FRequestResultset = true;
      SetCommand(C);
    }

    protected override void SetCommand(TCRCommand Value)
    {
      base.SetCommand(Value);
      FCommand = (Value as TMySQLCommand);
    }

    /// <summary>
    /// The working connection is swapped in before base.InternalPrepare so the statement is
    /// prepared on the connection that will run it; this is skipped when all rows are fetched at
    /// once or swapping is disabled.
    /// </summary>
    protected override void InternalPrepare()
    {
      if ((!FFetchAll) && FCreateConnection)
        QuerySwapConnection();

      base.InternalPrepare();
      // If reading the column count or metadata fails, InternalUnPrepare clears the state and
      // gives back any swap connection before the exception is passed on.
      try
      {
        if (FCommand.Fstmt == null)
          DelphiSystem.Assert("Assertion failure", SourceFile, 3404);

        // A statement with result columns becomes ctCursor; one with none, such as an UPDATE,
        // becomes ctStatement.
        uint n = FCommand.FConnection.MySQLAPI.mysql_stmt_field_count(FCommand.Fstmt);
        if (n > 0)
          CommandType = TCommandType.ctCursor;
        else
          CommandType = TCommandType.ctStatement;

        // The metadata result is kept in FSQLResult so CreateFieldDescs can read column
        // descriptions from it.
        FCommand.FSQLResult = FCommand.FConnection.FMySQLAPI.mysql_stmt_result_metadata(FCommand.Fstmt);
      }
      catch
      {
        InternalUnPrepare();
        throw;
      }

      return;
    }

    protected override void InternalUnPrepare()
    {
      // The finally block resets cursor state and command type and gives back the swap connection
      // even when base.InternalUnPrepare throws.
      try
      {
        if ((FCommand.FSQLResult != null) && (FCommand.Fstmt != null))
        {
          FCommand.FSQLResult = null;
        }

        base.InternalUnPrepare();
      }
      finally
      {
        FCommand.SetCursorState(TCursorState.csInactive);
        CommandType = TCommandType.ctUnknown;
        ReleaseSwapConnection();
      }
    }

    protected override void InternalOpen()
    {
      // If opening fails, the rest of the current result is read out, without moving to a next
      // result, so the connection is left usable before the error propagates.
      try
      {
        base.InternalOpen();
      }
      catch
      {
        FreeResult(false, true);
        throw;
      }

      return;
    }

    protected override void InternalClose()
    {
      // With FFetchAll, DrainResults reads out every remaining result set; otherwise FreeResult
      // finishes the current one and fetches a following result into FSQLResultNext when one
      // exists.
      if (FFetchAll)
      {
        DrainResults();
      }
      else
      {
        FreeResult(true, true);
      }

      // The fetch buffers are released after the result has been read out, because FreeResult
      // itself no longer needs them.
      FreeFetchBlock();
      if (FCommand != null)
        FCommand.FCursorState = TCursorState.csInactive;

      // A prepared command keeps its type for the next open; an unprepared one has to be
      // re-detected.
      if (!Prepared)
        CommandType = TCommandType.ctUnknown;

      // Resets the per-table TIMESTAMP maximum that UpdateMaxTimestamp raised while fetching, so
      // the next open starts again from zero.
      for (int i = 0, __end = FFields.Count - 1; i <= __end; i++)
      if (FFields[i] is TMySQLFieldDesc && (FFields[i] as TMySQLFieldDesc).MySQLType == TMySqlFieldType.MYSQL_TYPE_TIMESTAMP && (FFields[i] as TMySQLFieldDesc).TableInfo != null)
        ((FFields[i] as TMySQLFieldDesc).TableInfo as TMyTableInfo).FMaxTimestamp = 0;

      base.InternalClose();
    }

    protected internal void QuerySwapConnection()
    {
      // Acts only when the command has not yet been executed and no swap is in place, so repeated
      // calls reuse one working connection.
      if ((FCommand.GetCursorState() != TCursorState.csExecuted) && (FConnectionSwap == null))
      {
        if (FConnectionSwap != null)
          DelphiSystem.Assert("Assertion failure", SourceFile, 3442);

        if (FCommand.FConnection == null)
          DelphiSystem.Assert("Assertion failure", SourceFile, 3443);

        // The user connection is pinged with the command timeout before it is parked, so a dead
        // connection raises here instead of failing later.
        FCommand.FConnection.FMySQLAPI.SetTimeout(FCommand.FConnection.FMySQL, FCommand.FCommandTimeout);
        Check(FCommand.FConnection.FMySQLAPI.mysql_ping(FCommand.FConnection.FMySQL));
        FConnectionSwap = FCommand.FConnection;
        FCommand.FConnection = null;
        // A pool supplies the working connection when FGetMySQLConnection is set; the Asserts
        // require the get and return callbacks to be both set or both unset.
        if (FConnectionSwap.FGetMySQLConnection != null)
        {
          if (FConnectionSwap.FReturnMySQLConnection == null)
            DelphiSystem.Assert("Assertion failure", SourceFile, 3452);

          FCommand.FConnection = FConnectionSwap.FGetMySQLConnection();
        }
        else
        {
          if (FConnectionSwap.FReturnMySQLConnection != null)
            DelphiSystem.Assert("Assertion failure", SourceFile, 3457);

          // Without a pool, a new TMySQLConnection copies the user's connection settings via
          // Assign before connecting.
          FCommand.FConnection = new TMySQLConnection();
          FCommand.FConnection.Assign(FConnectionSwap);
        }

        FCommand.FConnection.Connect("");
        // If the user connection is in a transaction, the working connection starts one of its
        // own.
        if (FConnectionSwap.InTransaction)
          FCommand.FConnection.StartTransaction();

        FCommand.FConnection.Additional = true;
      }
    }

    protected internal void ReleaseSwapConnection(bool ForbidQueries = false)
    {
      // No-op when no swap is active or no command exists.
      if ((FConnectionSwap == null) || (FCommand == null))
        return;

      if (FCommand.FConnection != null)
      {
        // Changes on the working connection are committed unless ForbidQueries is true; FreeResult
        // passes true after it has sent KILL for that connection's thread.
        if (FCommand.FConnection.InTransaction && !ForbidQueries)
          FCommand.FConnection.Commit();

        FCommand.FConnection.Additional = true;
        // A pooled connection goes back through FReturnMySQLConnection and is marked invalid when
        // ForbidQueries is set; a private one is disconnected and freed.
        if (FConnectionSwap.FReturnMySQLConnection != null)
        {
          FCommand.FConnection.IsValid = !ForbidQueries;
          FConnectionSwap.FReturnMySQLConnection(FCommand.FConnection);
        }
        else
        {
          FCommand.FConnection.Disconnect();
          // FreeAndNil takes a ref object, so the cleared value is copied back into the typed
          // field.
          object ___temp = FCommand.FConnection;
          SysUtils.FreeAndNil(ref ___temp);
          FCommand.FConnection = ___temp as TMySQLConnection;
        }
      }

      // The user's connection becomes the command's connection again and the swap slot is emptied.
      FCommand.FConnection = FConnectionSwap;
      FConnectionSwap = null;
    }

    /// <summary>
    /// Finishes the current result and, on request, moves to the next. A prepared cursor is fetched
    /// to end or truncation and the method returns. A text result is read out or cut short, freed,
    /// and then mysql_next_result is called until a result set or the end is found, with that
    /// result kept in FSQLResultNext. The outer finally moves a fetching cursor to csFetched on
    /// every path.
    /// </summary>
    protected internal void FreeResult(bool TryGetNextResult, bool TryToFinishFetch)
    {
      int status = 0;
      try
      {
        bool KillRunQuery = false;
        // Binds are dropped first so a later fetch cannot reuse binds that point into freed row
        // memory.
        FFetchBnd = new MYSQL_BIND[0];
        if (Prepared)
        {
          if (CommandType == TCommandType.ctCursor)
          {
            do
            {
              // MyAPIClient uses mysql_stmt_fetch; any other API uses _mysql_stmt_fetch and
              // discards the row object. The loop stops at MYSQL_NO_DATA (100) or
              // MYSQL_DATA_TRUNCATED (101).
              if (object.Equals(FCommand.FConnection.FMySQLAPI, MySqlApi.MyAPIClient))
              {
                status = FCommand.FConnection.FMySQLAPI.mysql_stmt_fetch(FCommand.Fstmt);
              }
              else
              {
                object dummy;
                status = FCommand.FConnection.FMySQLAPI._mysql_stmt_fetch(FCommand.Fstmt, out dummy);
              }
            }
            while (!((status == 100) || (status == 101)));
          }

          return;
        }
        var SomeError = false;
        // Without a usable connection the result counts as finished: no more results, unknown type
        // and inactive cursor; the early-return test below then exits because the state is
        // osNoMoreResults.
        if ((FCommand == null) || (FCommand.FConnection == null) || (FCommand.FConnection.FMySQLAPI == null) || (FCommand.FConnection.FMySQL == null))
        {
          FOpenNextState = TMyOpenNextState.osNoMoreResults;
          CommandType = TCommandType.ctUnknown;
          if (FCommand != null)
            FCommand.FCursorState = TCursorState.csInactive;
        }
        else if (FCommand.FSQLResult != null)
        {
          if (FCommand == null)
            DelphiSystem.Assert("Assertion failure", SourceFile, 3549);

          if (FCommand.FConnection == null)
            DelphiSystem.Assert("Assertion failure", SourceFile, 3550);

          // Remaining rows are read to the end when all rows were fetched already, no working
          // connection is used, or fast close is not allowed; TryToFinishFetch false skips the
          // read.
          if (FFetchAll || !FCreateConnection || !FIsCanFastClose)
          {
            if (TryToFinishFetch)
            {
              while (FCommand.FConnection.FMySQLAPI._mysql_fetch_row(FCommand.FSQLResult) != null) ;

            }
          }
          else
          {
            if (FConnectionSwap == null)
              DelphiSystem.Assert("Assertion failure", SourceFile, 3561);

            // Fast close: up to FFetchRows further rows are read; if rows remain after that, KILL
            // for the working connection's thread id is sent over the user connection, and rows
            // are then read until fetch_row returns null. With FFetchRows 25 and 100 rows left, i
            // reaches zero on the 25th row and the KILL goes out.
            int i = FFetchRows;
            while (FCommand.FConnection.FMySQLAPI._mysql_fetch_row(FCommand.FSQLResult) != null)
            {
              i--;
              if (i == 0)
              {
                string query = ("KILL " + SysUtils.IntToStr((long)FCommand.FConnection.FMySQLAPI.mysql_thread_id(FCommand.FConnection.MySQL)));
                FConnectionSwap.FMySQLAPI.mysql_real_query(FConnectionSwap.FMySQL, query, (uint)query.Length);
                KillRunQuery = true;
                while (FCommand.FConnection.FMySQLAPI._mysql_fetch_row(FCommand.FSQLResult) != null) ;

                break;
              }
            }
          }

          // Only a 4.1 client is asked about more results; otherwise the swap is released here,
          // with KillRunQuery blocking the commit, and SomeError skips the next-result step.
          if (IsClient41 && (FCommand.FConnection.FMySQLAPI.mysql_more_results(FCommand.FConnection.MySQL) != 0))
            FOpenNextState = TMyOpenNextState.osMoreResults;
          else
          {
            FOpenNextState = TMyOpenNextState.osNoMoreResults;
            SomeError = true;
            ReleaseSwapConnection(KillRunQuery);
          }

          // The current MYSQL_RES is freed and cleared on both branches above.
          FCommand.FConnection.FMySQLAPI.mysql_free_result(FCommand.FSQLResult);
          FCommand.FSQLResult = null;
        }
        else
        {
          // With no current result, and unless the end was already reached, a pending next result
          // or an absent current one marks more results, so the loop below runs.
          if ((FOpenNextState != TMyOpenNextState.osNoMoreResults) && ((FSQLResultNext != null) || (FCommand.FSQLResult == null)))
            FOpenNextState = TMyOpenNextState.osMoreResults;
        }

        // Advancing is skipped when it failed or was not asked for, when no results remain, or
        // when the client cannot return several results.
        if (SomeError || !TryGetNextResult || (FOpenNextState == TMyOpenNextState.osNoMoreResults) || !IsClient41)
        {
          return;
        }

        try
        {
          // With -2, the first pass copies FCommand.FRowsAffected into FRowsAffectedPrev; each
          // later pass uses the count stored by the pass before it.
          FRowsAffectedNext = -2;
          while (FSQLResultNext == null)
          {
            // A positive status is an error: the state is set to osError and Check raises. Zero
            // means another result follows, and a negative value means none.
            status = ((sbyte)FCommand.FConnection.FMySQLAPI.mysql_next_result(FCommand.FConnection.FMySQL));
            if (status > 0)
            {
              FOpenNextState = TMyOpenNextState.osError;
              FCommand.FCursorState = TCursorState.csInactive;
              CommandType = TCommandType.ctUnknown;
              Check(status);
            }
            else if (status == 0)
            {
              FOpenNextState = TMyOpenNextState.osMoreResults;
            }
            else
            {
              FOpenNextState = TMyOpenNextState.osNoMoreResults;
            }

            if (FRowsAffectedNext == -2)
              FCommand.FRowsAffectedPrev = FCommand.FRowsAffected;
            else
              FCommand.FRowsAffectedPrev = FRowsAffectedNext;

            // The count is taken right after mysql_next_result, so it belongs to the statement
            // just reached.
            FRowsAffectedNext = FCommand.CalcRowsAffected();
            try
            {
              // mysql_use_result returns null for a statement without rows, in which case the loop
              // goes on while more results remain; Check raises when the null came from an error.
              FSQLResultNext = FCommand.FConnection.FMySQLAPI.mysql_use_result(FCommand.FConnection.FMySQL);
              Check();
            }
            catch
            {
              // A partly obtained result is freed on failure, so no stale handle stays in
              // FSQLResultNext.
              if (FSQLResultNext != null)
              {
                FCommand.FConnection.FMySQLAPI.mysql_free_result(FSQLResultNext);
                FSQLResultNext = null;
              }

              throw;
            }

            if (FOpenNextState != TMyOpenNextState.osMoreResults)
              break;
          }
        }
        finally
        {
          // The working connection is released once no further result is pending; while results
          // remain it is kept so they can still be read.
          if (FOpenNextState != TMyOpenNextState.osMoreResults)
          {
            ReleaseSwapConnection(KillRunQuery);
          }
        }

      }
      finally
      {
        if (FCommand != null)
        {
          // A cursor that was fetching becomes csFetched, which makes Fetch return false at once
          // from then on.
          if ((FCommand.GetCursorState() == TCursorState.csFetching) || (FCommand.GetCursorState() == TCursorState.csFetchingAll))
            FCommand.SetCursorState(TCursorState.csFetched);
        }
      }
    }

    /// <summary>
    /// Runs FreeResult and makes FSQLResultNext current, over and over, until no further result
    /// follows, so every pending result set is read out and the connection is free again. The loop
    /// condition is a double negative: it repeats while FOpenNextState equals osMoreResults.
    /// </summary>
    protected internal void DrainResults()
    {
      do
      {
        FreeResult(true, true);
        if (FCommand != null)
        {
          FCommand.FSQLResult = FSQLResultNext;
          FCommand.FRowsAffected = FRowsAffectedNext;
        }

        FSQLResultNext = null;
      }
      while (!(FOpenNextState != TMyOpenNextState.osMoreResults));
    }

    /// <summary>
    /// Builds the field list. For an unknown command type the SQL is rewritten to return no rows,
    /// run once, and the first result set is described; then everything is drained and the SQL
    /// restored. For a cursor the prepared metadata is described, and fast close is allowed only
    /// for a single SELECT on a swapped connection.
    /// </summary>
    protected override void InternalInitFields()
    {
      ThisFrame result = new ThisFrame();
      result.Parser = new TMyParser(FCommand.SQL);
      // Blanks are kept because DetectTableNames and PrepareDescribeSQL use blank lexemes to find
      // the ends of names and numbers; comments are skipped.
      result.Parser.OmitBlank = false;
      result.Parser.OmitComment = true;
      result.Parser.ToBegin();
      // ToLexem moves the parser forward and returns nonzero when the lexeme is found, which is
      // why ToBegin comes before every new search.
      result.ShowStatement = result.Parser.ToLexem(lxSHOW) != 0;
      // The EXPLAIN or DESCRIBE check runs only on servers of major version 4 or lower; on newer
      // servers the flag stays false.
      result.ExplainStatement4 = (ServerPrimaryVer <= 4);
      if (result.ExplainStatement4)
      {
        result.Parser.ToBegin();
        result.ExplainStatement4 = result.Parser.ToLexem(lxEXPLAIN) != 0;
        if (!result.ExplainStatement4)
        {
          result.Parser.ToBegin();
          result.ExplainStatement4 = result.Parser.ToLexem(lxDESCRIBE) != 0;
        }
      }

      string oldSQLPrepared = default;
      string oldSQLComplete = default;
      try
      {
        FIsCanFastClose = false;
        switch (CommandType)
        {
          case TCommandType.ctUnknown:
            try
            {
              // Both forms of the SQL are saved before PrepareDescribeSQL changes them and are
              // restored in the finally block.
              oldSQLPrepared = FCommand.SQL;
              oldSQLComplete = FCommand.FCachedSQL.Text;
              // Stored procedure calls run unchanged, because a LIMIT cannot be added to them.
              if (!FCommand.FStoredProc)
              {
                PrepareDescribeSQL(this, ref result);
              }

              // Both Asserts require that no result is left over from an earlier run, since
              // Execute fills these slots.
              if (FCommand.FSQLResult != null)
                DelphiSystem.Assert("FCommand.FSQLResult must be nil", SourceFile, 4289);

              if (FSQLResultNext != null)
                DelphiSystem.Assert("FSQLResultNext must be nil", SourceFile, 4290);

              // osNotChecked lets the following FreeResult look for results instead of treating
              // them as finished.
              FOpenNextState = TMyOpenNextState.osNotChecked;
              FCommand.Execute(1);
              // When the statement's first part returns no rows, FreeResult moves to the next
              // result set and that result becomes current for describing.
              if (FCommand.FSQLResult == null)
              {
                FreeResult(true, true);
                FCommand.FSQLResult = FSQLResultNext;
                FCommand.FRowsAffected = FRowsAffectedNext;
                FSQLResultNext = null;
              }

              if (FCommand.FSQLResult != null)
              {
                CreateFieldDescs(ref result, this);
              }

            }
            finally
            {
              // Drained in the finally block, so the connection is free for the real run and the
              // SQL is restored even if describing fails.
              DrainResults();
              FCommand.SQL = oldSQLPrepared;
              FCommand.FCachedSQL.Text = oldSQLComplete;
            }

            break;
          case TCommandType.ctCursor:
            CreateFieldDescs(ref result, this);
            // Fast close is allowed only when a SELECT is found and no ';' follows it, so a batch
            // of several statements is always read to the end.
            if (FConnectionSwap != null)
            {
              result.Parser.ToBegin();
              if (result.Parser.ToLexem(lxSELECT) != 0)
                FIsCanFastClose = !result.Parser.ToLexem(";");
            }

            break;
        }

      }
      finally
      {
        // The parser is freed on every path, including failures inside the switch.
        result.Parser.Free();
      }

      return;
    }

    /// <summary>
    /// One null byte per field follows the data area; for example, with 3 fields and DataSize 40
    /// the indicators occupy bytes 40 to 42.
    /// </summary>
    protected override ushort GetIndicatorSize()
    {
      return (ushort)FieldCount;
    }

    /// <summary>
    /// Gives the type used for bind and fetch-block layout without changing DataType: a dtFloat
    /// field from a DECIMAL or NEWDECIMAL column counts as dtBCD on servers of major version 5 or
    /// above, so IsNeedFetchBlock and InitFetchBind see dtBCD there.
    /// </summary>
    protected internal ushort GetCorrectedDataType(TFieldDesc FieldDesc)
    {
      ushort Result = FieldDesc.DataType;
      if (!(FieldDesc is TMySQLFieldDesc))
        DelphiSystem.Assert("Assertion failure", SourceFile, 4415);

      if (Result == dtFloat)
      {
        if (((FieldDesc as TMySQLFieldDesc).MySQLType == TMySqlFieldType.MYSQL_TYPE_DECIMAL) || ((FieldDesc as TMySQLFieldDesc).MySQLType == TMySqlFieldType.MYSQL_TYPE_NEWDECIMAL))
        {
          if (ServerPrimaryVer >= 5)
            Result = dtBCD;
        }
      }

      return Result;
    }

    /// <summary>
    /// Text results and the direct API need only the record-sized FFetchBuf. Otherwise one bind per
    /// field is zeroed and filled by InitFetchBind, which puts the field's block offset into buffer
    /// and grows FFetchBlockSize; the block is then allocated, pinned so its address stays fixed,
    /// and the stored offsets are turned into addresses.
    /// </summary>
    protected unsafe internal void AllocFetchBlock()
    {
      FFetchState = TMySQLFetchState.fsMiddle;
      if ((!Prepared) || object.Equals(FCommand.FConnection.FMySQLAPI, MySqlApiDirect.MyAPIDirect))
      {
        Array.Resize(ref FFetchBuf, RecordSize);
      }
      else
      {
        int len = FFields.Count;
        if (len != 0)
        {
          Array.Resize(ref FFetchBnd, len);
          // Array.Resize keeps the old elements, so the binds are cleared explicitly before
          // InitFetchBind fills them.
          MemUtils.FillChar(Marshal.UnsafeAddrOfPinnedArrayElement(FFetchBnd, 0), len * sizeof(MYSQL_BIND), (byte)0);
          FFetchBlockSize = 0;
          for (int i = 0, __end = len - 1; i <= __end; i++)
            InitFetchBind(this, FFields[i], ref FFetchBnd[i]);

          Array.Resize(ref FFetchBlockArr, FFetchBlockSize);
          FFetchBlockGC = GCHandle.Alloc(FFetchBlockArr, GCHandleType.Pinned);
          FFetchBlock = Marshal.UnsafeAddrOfPinnedArrayElement(FFetchBlockArr, 0);
          for (int i_1 = 0, __end_1 = len - 1; i_1 <= __end_1; i_1++)
          if (MyClasses.IsNeedFetchBlock((ushort)(GetCorrectedDataType(FFields[i_1]))))
          {
            // The first 4 bytes at a field's block offset receive the length and the value
            // follows; with the block at address A and offset 16, length points to A+16 and buffer
            // to A+20.
            FFetchBnd[i_1].length = (IntPtr)((long)FFetchBlock + (int)FFetchBnd[i_1].buffer);
            FFetchBnd[i_1].buffer = (IntPtr)((long)FFetchBlock + (int)FFetchBnd[i_1].buffer + 4);
          }
        }
      }

      return;
    }

    /// <summary>
    /// Reads up to FFetchRows rows into one new block and returns whether any row was read. It
    /// returns false at once for inactive or fully fetched cursors. Prepared statements go on until
    /// fsEof, and text results while FSQLResult is set.
    /// </summary>
    protected override bool Fetch(bool FetchBack = false)
    {
      ThisRec result = new ThisRec();
      result.FetchBack = FetchBack;
      bool __From;
      bool Cancel;
      // No fields means the statement has no result: the result is freed and an error is raised.
      if ((FFields.Count == 0))
      {
        FreeResult(false, true);
        Db.DatabaseError(DelphiSystem.LoadResString(typeof(MyConsts), "JallaRel.MyDac.MyConsts:SNoResultSet"), null);
      }
      else
      {
        // FNulls is created here when empty; CreateFieldDescs empties it, so it is sized again for
        // a new field list.
        if (FNulls == null || FNulls.Length == 0)
          FNulls = new byte[FFields.Count];

      }

      __From = false;
      TCursorState cursorState = FCommand.GetCursorState();
      if (((cursorState == TCursorState.csInactive) || (cursorState == TCursorState.csFetched)))
      {
        return __From;
      }

      if (Prepared)
        __From = !(FFetchState == TMySQLFetchState.fsEof);
      else
        __From = FCommand.FSQLResult != null;

      if (__From)
      {
        if (FCommand.GetCursorState() < TCursorState.csExecuted)
          DelphiSystem.Assert("Assertion failure", SourceFile, 6689);

        // The first fetch after execution moves the cursor into csFetching.
        if (FCommand.GetCursorState() == TCursorState.csExecuted)
          FCommand.SetCursorState(TCursorState.csFetching);

        DoBeforeFetch(out Cancel);
        if (!Cancel)
        {
          try
          {
            result.pHBlock = (PBlockHeader)IntPtr.Zero;
            IntPtr pData = IntPtr.Zero;
            result.RowsObtained = 0;
            try
            {
              // Text and direct-API fetches set up the staging buffer on each call; a prepared
              // statement builds binds and block only on its first fetch, at fsBOF.
              if (!Prepared || Prepared && (FFetchState == TMySQLFetchState.fsBOF))
                AllocFetchBlock();

              // CorrectDecimalSeparator is set when the local decimal separator is not '.', so the
              // decimal readers can swap the separator in server text before StrToFloat or
              // StrToBcd.
              result.CorrectDecimalSeparator = SysUtils.DecimalSeparator != ".";
              result.API = FCommand.FConnection.FMySQLAPI;
              // Each row goes to FetchRow when not prepared, FetchRowDirect for the direct API,
              // and FetchRowPrep otherwise; each returns false at the end of data and has then
              // already finished the result.
              for (int i = 0, __end = FFetchRows - 1; i <= __end; i++)
              {
                bool Fetched;
                if (!Prepared)
                  Fetched = FetchRow(this, ref result, ref pData);
                else if (object.Equals(FCommand.FConnection.FMySQLAPI, MySqlApiDirect.MyAPIDirect))
                  Fetched = FetchRowDirect(ref result, this, ref pData);
                else
                  Fetched = FetchRowPrep(ref result, this, ref pData);

                if (!Fetched)
                  break;
              }

              // pData is set only once row memory has been handed out, so it stands for whether
              // any row was read in this call.
              __From = pData != IntPtr.Zero;
              // A block holding rows is added to the record list; an empty one is freed.
              if ((IntPtr)result.pHBlock != IntPtr.Zero)
              {
                if (__From)
                {
                  AddFetchedBlock(this, ref result);
                }
                else
                  BlockMan.FreeBlock(result.pHBlock);

              }

              // A stored procedure whose result has one record and which has parameters gets its
              // output parameters filled from that record.
              if (__From && (FCommand.FStoredProc && (RecordCount == 1) && FCommand.Params.Count > 0))
              {
                ReadOutParams(this);
              }

              // At the end of data the fetch buffers are released.
              if (!__From)
                FreeFetchBlock();

            }
            catch
            {
              // On failure the buffers are freed, the result is read out without moving to a next
              // one, and EOF is set before the exception is passed on.
              FreeFetchBlock();
              FreeResult(false, false);
              FEOF = true;
              throw;
            }

          }
          finally
          {
            // DoAfterFetch runs in the finally block, so it matches DoBeforeFetch whenever the
            // fetch was not cancelled.
            DoAfterFetch();
          }

        }
      }

      return __From;
    }

    protected internal void FreeFetchBlock()
    {
      // The pinning handle is freed only when allocated; converting an unallocated GCHandle to
      // IntPtr gives zero.
      FFetchBlockSize = 0;
      FFetchBuf = new byte[0];
      if ((IntPtr)FFetchBlockGC != IntPtr.Zero)
        FFetchBlockGC.Free();

      FFetchBlockArr = new byte[0];
      FFetchBlock = IntPtr.Zero;
    }

#endregion Internal methods


#region Public methods


    [return: TAliasTypeAttribute(typeof(TFieldDesc.TclassRef))]
    public override TFieldDesc.bb GetFieldDescType()
    {
      return TMySQLFieldDesc.bz.lc;
    }

    /// <summary>
    /// Runs the command and sets CommandType from the outcome. With FOpenNext and an unknown type,
    /// the result in FSQLResultNext becomes current; a prepared statement starts at fsBOF. A
    /// present result makes a cursor; otherwise, unless FOpenNext, FreeResult looks past the
    /// statement for a later result set and makes it current.
    /// </summary>
    public override void ExecCommand()
    {
      try
      {
        FOpenNextState = TMyOpenNextState.osNotChecked;
        try
        {
          // The working connection is swapped in before execution so the rows stream on it and not
          // on the user connection.
          if ((!FFetchAll) && FCreateConnection)
            QuerySwapConnection();

          base.ExecCommand();
          if (FCommand.FOpenNext && (CommandType == TCommandType.ctUnknown))
          {
            FCommand.FSQLResult = FSQLResultNext;
            FCommand.FRowsAffected = FRowsAffectedNext;
            FSQLResultNext = null;
          }
          else
          {
            if (Prepared)
              FFetchState = TMySQLFetchState.fsBOF;
          }

        }
        catch
        {
          // On failure the current result is read out, without moving to a next one, before the
          // exception is passed on.
          FreeResult(false, true);
          throw;
        }

        if (FCommand.FSQLResult != null)
        {
          CommandType = TCommandType.ctCursor;
          return;
        }

        if (!FCommand.FOpenNext)
        {
          CommandType = TCommandType.ctStatement;
          FreeResult(true, true);
          if (FSQLResultNext != null)
          {
            FCommand.FSQLResult = FSQLResultNext;
            FCommand.FRowsAffected = FRowsAffectedNext;
            FSQLResultNext = null;
            CommandType = TCommandType.ctCursor;
          }
        }

      }
      finally
      {
        // Any outcome other than a cursor leaves the cursor inactive, so Fetch returns false at
        // once.
        if (CommandType != TCommandType.ctCursor)
          FCommand.SetCursorState(TCursorState.csInactive);

      }

      return;
    }

    public override void Disconnect()
    {
      // Unprepared results are read out before the connection goes away.
      if (!Prepared)
        FreeResult(false, true);

      // The five getters run only to refresh the cached settings while the connection still
      // exists.
      GetIsClient41();
      GetUseUnicode();
      GetNumericType();
      GetServerPrimaryVer();
      GetServerMinorVer();
      base.Disconnect();
    }

    public override bool GetNull(ushort FieldNo, nint RecBuf)
    {
      // The null byte of field FieldNo sits at DataSize + FieldNo - 1; the shift by 0 leaves the
      // offset unchanged. A set byte is then passed on to base.GetNullByBlob for the final answer.
      bool Result = Marshal.ReadByte(RecBuf, DataSize + (FieldNo - 1 << 0)) != 0;
      if (Result)
        Result = base.GetNullByBlob(FieldNo, RecBuf);

      return Result;
    }

    public override void SetNull(ushort FieldNo, nint RecBuf, bool Value)
    {
      // Writes 1 for null and 0 otherwise into the same indicator byte that GetNull reads.
      Marshal.WriteByte(RecBuf, DataSize + (FieldNo - 1 << 0), (byte)(Value ? 1 : 0));
    }

    public void SetNulls(IntPtr RecBuf)
    {
      // FNulls has to hold exactly one byte per field, because its whole length is copied after
      // the data area.
      if (((FNulls != null) ? FNulls.Length : 0) != FFields.Count)
        DelphiSystem.Assert("Assertion failure", SourceFile, 4346);

      Marshal.Copy(FNulls, 0, (IntPtr)((long)RecBuf + DataSize), FFields.Count);
    }

    public override void GetFieldData(TFieldDesc Field, IntPtr RecBuf, IntPtr Dest)
    {
      IntPtr p;
      // Blob, memo and wide memo slots hold a pointer-sized handle, which is copied as a pointer;
      // every other type goes to the base class.
      switch (Field.DataType)
      {
        case dtMemo:
          p = Marshal.ReadIntPtr(RecBuf, Field.Offset);
          Marshal.WriteIntPtr(Dest, p);
          break;
        case dtWideMemo:
          p = Marshal.ReadIntPtr(RecBuf, Field.Offset);
          Marshal.WriteIntPtr(Dest, p);
          break;
        case dtBlob:
          p = Marshal.ReadIntPtr(RecBuf, Field.Offset);
          Marshal.WriteIntPtr(Dest, p);
          break;
        default:
          base.GetFieldData(Field, RecBuf, Dest);
          break;
      }

    }

    public override void PutFieldData(TFieldDesc Field, IntPtr RecBuf, IntPtr Source)
    {
      IntPtr p;
      // Reverse of GetFieldData: the handle at Source is written into the record slot for the
      // three blob types.
      switch (Field.DataType)
      {
        case dtMemo:
          p = Marshal.ReadIntPtr(Source);
          Marshal.WriteIntPtr(RecBuf, Field.Offset, p);
          break;
        case dtWideMemo:
          p = Marshal.ReadIntPtr(Source);
          Marshal.WriteIntPtr(RecBuf, Field.Offset, p);
          break;
        case dtBlob:
          p = Marshal.ReadIntPtr(Source);
          Marshal.WriteIntPtr(RecBuf, Field.Offset, p);
          break;
        default:
          base.PutFieldData(Field, RecBuf, Source);
          break;
      }

    }

    public override void CreateComplexFields(IntPtr RecBuf, bool WithBlob = true)
    {
      base.CreateComplexFields(RecBuf, WithBlob);
      // On a Unicode connection the blob objects that the base class created for blob, memo and
      // wide memo fields are flagged as Unicode; calculated fields have no such object and are
      // skipped.
      if (WithBlob && UseUnicode)
      {
        for (int i = 0, __end = FieldCount - 1; i <= __end; i++)
        {
          TFieldDesc Field = Fields[i];
          if (Field.FieldDescKind == TFieldDescKind.fdkCalculated)
            continue;

          TBlob B;
          switch (Field.DataType)
          {
            case dtBlob:
            case dtMemo:
            case dtWideMemo:
              B = GetObject((ushort)(i + 1), RecBuf) as TBlob;
              B.IsUnicode = UseUnicode;
              break;
          }
        }

      }
    }

    public override void SetToEnd()
    {
      // All rows are fetched first so the base class can move to the real last record.
      FetchAll();
      base.SetToEnd();
    }

    public override bool CanDisconnect()
    {
      bool Result = base.CanDisconnect();
      if (FCommand == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3322);

      if (FCommand.FConnection == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3323);

      // With FUseHandler, disconnecting is allowed only when both client and server are
      // 4.1-capable.
      if (Result && FUseHandler)
      {
        if (!FCommand.FConnection.IsClient41 || !FCommand.FConnection.IsServer41)
          Result = false;
      }

      return Result;
    }

    public override bool RowsReturn()
    {
      bool Result;
      // For an unknown command type, rows are returned when a current result exists or, with
      // FOpenNext, a next result is pending.
      if (CommandType != TCommandType.ctUnknown)
      {
        Result = base.RowsReturn();
      }
      else
      {
        Result = (((FCommand.FSQLResult == null) && (!FCommand.FOpenNext || FSQLResultNext == null))) ? false : true;
      }

      return Result;
    }

    /// <summary>
    /// Turns the name into table form with UnbracketIfPossible and GenerateTableName using the
    /// connection's current database, then looks it up first by table name and then by alias. It
    /// returns -1 with IsAlias false when nothing matches or no connection is attached.
    /// </summary>
    public int GetSQLObjectIndex(string ObjName, out bool IsAlias)
    {
      int Result = -1;
      IsAlias = false;
      if (FCommand.FConnection != null)
      {
        string Table;
        string Name;
        MyClasses.UnbracketIfPossible(ObjName, out Table, out Name);
        string TblAlias = MyClasses.GenerateTableName(Table, Name, FCommand.FConnection.FDatabase);
        Result = FTablesInfo.IndexByName(TblAlias);
        if (Result != -1)
          IsAlias = false;

        if (Result == -1)
        {
          Result = FTablesInfo.IndexByAlias(TblAlias);
          if (Result != -1)
            IsAlias = true;

        }
      }

      return Result;
    }

    public int GetSQLObjectIndex(string ObjName)
    {
      int Result;
      bool dummyParam;
      Result = GetSQLObjectIndex(ObjName, out dummyParam);
      return Result;
    }

    /// <summary>
    /// The name is quoted with EscapeAndQuoteTilde before lookup, so equal names map to one entry;
    /// a new TMyTableInfo is added only when none matches, and IsView is stored only on new
    /// entries.
    /// </summary>
    public int AddSQLObjectIfNeed(string SQLObjName, bool IsView)
    {
      if (FTablesInfo == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 6792);

      int Result;
      TMyTableInfo ti;
      string TableName = MyClasses.EscapeAndQuoteTilde(SQLObjName);
      Result = GetSQLObjectIndex(TableName);
      if (Result == -1)
      {
        ti = (TMyTableInfo)FTablesInfo.Add();
        Result = FTablesInfo.IndexOf(ti);
        if (Result == -1)
          DelphiSystem.Assert("Assertion failure", SourceFile, 6798);

        ti.TableName = TableName;
        ti.IsView = IsView;
      }

      return Result;
    }

    public override bool GetProp(int Prop, [Variant] ref object Value)
    {
      bool Result = true;
      switch (Prop)
      {
        case rpNextResultSet:
          // Reports true only when the state is osMoreResults.
          Value = FOpenNextState == TMyOpenNextState.osMoreResults;
          break;
        case rpSetMoreResultsOnClient:
          Value = FCommand.FOpenNext;
          break;
        default:
          Result = base.GetProp(Prop, ref Value);
          break;
      }

      return Result;
    }

    /// <summary>
    /// Values are converted with System.Convert, so a value that cannot convert throws instead of
    /// returning false; rpMultipleResults sets the command's stored-procedure flag.
    /// </summary>
    public override bool SetProp(int Prop, [In] [Variant] object Value)
    {
      bool Result = true;
      switch (Prop)
      {
        case rpFieldsAsString:
          FFieldsAsString = System.Convert.ToBoolean(Value);
          break;
        case rpNullForZeroDate:
          FNullForZeroDate = System.Convert.ToBoolean(Value);
          break;
        case rpMultipleResults:
          FCommand.FStoredProc = System.Convert.ToBoolean(Value);
          break;
        case rpDisableBooleanField:
          FEnableBoolean = System.Convert.ToBoolean(Value);
          break;
        case rpCreateConnection:
          FCreateConnection = System.Convert.ToBoolean(Value);
          break;
        case rpCommandTimeout:
          if (FCommand == null)
            DelphiSystem.Assert("Assertion failure", SourceFile, 6835);

          FCommand.FCommandTimeout = System.Convert.ToInt32(Value);
          break;
        case rpSetMoreResultsOnClient:
          FCommand.FOpenNext = System.Convert.ToBoolean(Value);
          break;
        case rpUseHandler:
          FUseHandler = System.Convert.ToBoolean(Value);
          break;
        default:
          Result = base.SetProp(Prop, Value);
          break;
      }

      return Result;
    }


#endregion Public methods


#region Field description helpers


    /// <summary>
    /// True when any bit of Flag is also set in flags, not only when all of them are; this matters
    /// for the multi-bit KEY_FLAGS mask.
    /// </summary>
    private static bool IsFlagSet(uint flags, uint Flag)
    {
      return (flags & Flag) != 0;
    }

    /// <summary>
    /// Maps a column to an internal type and a length in characters, then adjusts both. The length
    /// is computed from the byte length first, then certain SHOW and EXPLAIN columns are widened,
    /// long strings become memos without FLongStrings, and wide or zero-length strings become
    /// pointer-stored Ext types.
    /// </summary>
    private static bool DescribeFieldType(ref ThisFrame frame, TMySQLRecordset Self, TMYSQL_FIELD pField, ref ushort InternalType, ref bool Fixed, ref int FieldLengthInChars)
    {
      Fixed = false;
      bool Result = true;
      bool IsUnsigned = IsFlagSet(pField.Flags, UNSIGNED_FLAG);
      bool IsBinary = IsFlagSet(pField.Flags, BINARY_FLAG);
      TMySqlFieldType FieldType = pField._type;
      // With FFieldsAsString, dtString is used for types ordered below TINY_BLOB and for types
      // from VAR_STRING upward except GEOMETRY; the blob types between keep their normal mapping.
      if (Self.FFieldsAsString && (FieldType < TMySqlFieldType.MYSQL_TYPE_TINY_BLOB || FieldType >= TMySqlFieldType.MYSQL_TYPE_VAR_STRING && FieldType != TMySqlFieldType.MYSQL_TYPE_GEOMETRY))
        InternalType = dtString;
      else
        Result = MyClasses.ConvertMySQLTypeToInternalFormat(pField._type, (int)pField.LengthInBytes, IsBinary, IsUnsigned, Self.FEnableBoolean, Self.UseUnicode, Self.NumericType, ref InternalType, ref Fixed);

      if (!Result)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3779);

      FieldLengthInChars = (int)GetLengthInChars(ref frame, pField, InternalType, Self, pField.LengthInBytes);
      // A 65535-byte VAR_STRING with no table, such as an expression, becomes dtBlob or dtMemo
      // when MyClasses.__Strings65535ToMemo is set.
      if (pField._type == TMySqlFieldType.MYSQL_TYPE_VAR_STRING && pField.LengthInBytes == 65535 && MyClasses.__Strings65535ToMemo && string.IsNullOrEmpty(pField.Table))
      {
        if (IsBinary)
          InternalType = dtBlob;
        else
          InternalType = dtMemo;
      }

      string FieldName = SysUtils.LowerCase(pField.Name);
      // SHOW statements get fixed widths for certain columns; each check restarts the parser
      // because ToLexem moves forward. The first check searches an unnamed lexeme code.
      if (frame.ShowStatement)
      {
        frame.Parser.ToBegin();
        if (FieldName == "privilege" || FieldName == "context")
        {
          if (FieldLengthInChars < 30 && frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(38) != 0)
            FieldLengthInChars = 40;
        }

        frame.Parser.ToBegin();
        if (FieldName == "slave_io_state" && FieldLengthInChars < 80 && frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(lxSLAVE) != 0 && frame.Parser.ToLexem(lxSTATUS) != 0)
          FieldLengthInChars = 80;

        frame.Parser.ToBegin();
        if (FieldName == "last_error" && FieldLengthInChars < 80 && frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(lxSLAVE) != 0 && frame.Parser.ToLexem(lxSTATUS) != 0)
          FieldLengthInChars = 2048;

        // On server version 4.0 the SHOW CREATE text column is widened to 65535; on major version
        // 5 the procedure text column is.
        if (Self.ServerPrimaryVer == 4 && Self.ServerMinorVer == 0)
        {
          frame.Parser.ToBegin();
          if (FieldName == "create table" && frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(lxCREATE) != 0)
            FieldLengthInChars = 65535;
        }

        if (Self.ServerPrimaryVer == 5)
        {
          frame.Parser.ToBegin();
          if (FieldName == "create procedure" && frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(lxCREATE) != 0)
            FieldLengthInChars = 65535;
        }
      }

      if (frame.ExplainStatement4 && FieldName == "type")
        FieldLengthInChars = 65534;

      // Without FLongStrings, strings longer than 256 characters become memos; for example, a
      // 300-character dtString turns into dtMemo.
      if (!Self.FLongStrings && FieldLengthInChars > 256)
      {
        if (InternalType == dtString)
          InternalType = dtMemo;
        else if (InternalType == dtWideString)
          InternalType = dtWideMemo;
      }

      // Read as (!FFlatBuffers and length of 32 or more) or length 0: a 40-character dtString
      // without flat buffers becomes dtExtString, and a zero-length string becomes an Ext type in
      // every case.
      if (!Self.FFlatBuffers && FieldLengthInChars >= 32 || FieldLengthInChars == 0)
      {
        switch (InternalType)
        {
          case dtString:
            InternalType = dtExtString;
            break;
          case dtWideString:
            InternalType = dtExtWideString;
            break;
          case dtVarBytes:
            InternalType = dtExtVarBytes;
            break;
        }
      }

      if (!Result)
        DelphiSystem.Assert("Assertion failure", SourceFile, 3850);

      return Result;
    }

    /// <summary>
    /// Without Unicode the byte length is used as is. For Unicode wide and memo types, SHOW columns
    /// and function expressions with no table (format, inet_ntoa or concat in the name) get bytes +
    /// 2, and other columns bytes / 3, for example 30 bytes giving 10 characters.
    /// </summary>
    private static uint GetLengthInChars(ref ThisFrame frame, TMYSQL_FIELD pField, ushort InternalType, TMySQLRecordset Self, uint LengthInBytes)
    {
      uint Result;
      if (!Self.UseUnicode)
        Result = LengthInBytes;
      else if (InternalType == dtMemo || InternalType == dtWideString || InternalType == dtExtWideString || InternalType == dtWideMemo)
      {
        if (frame.ShowStatement)
          Result = LengthInBytes + 2;
        else
        {
          bool IsExpression = string.IsNullOrEmpty(pField.Table);
          if (IsExpression)
          {
            string FieldName = SysUtils.LowerCase(pField.Name);
            IsExpression = DelphiSystem.Pos("(", FieldName) < DelphiSystem.Pos(")", FieldName) && (DelphiSystem.Pos("format", FieldName) > 0 || DelphiSystem.Pos("inet_ntoa", FieldName) > 0 || DelphiSystem.Pos("concat", FieldName) > 0);
          }

          if (IsExpression)
            Result = LengthInBytes + 2;
          else
            Result = LengthInBytes / 3;
        }
      }
      else
        Result = LengthInBytes;

      return Result;
    }

    /// <summary>
    /// Sets the bytes each field takes in the record. Int8 and Boolean take 2 because the readers
    /// write them as 16-bit values. FMTBCD needs at least 34: 2 header bytes plus 32 fraction bytes
    /// from ReadBcdValue. Strings add a terminator, wide strings take (length + 1) * 2, e.g. 10
    /// characters giving 22. Ext types and blobs hold a pointer, and VarBytes adds a 2-byte length.
    /// </summary>
    private static unsafe void SetFieldSize(TFieldDesc Field, int LengthInChars, int Decimals)
    {
      switch (Field.DataType)
      {
        case dtBoolean:
          Field.Size = 2;
          break;
        case dtInt8:
          Field.Size = 2;
          break;
        case dtInt16:
        case dtUInt16:
          Field.Size = 2;
          break;
        case dtInt32:
        case dtUInt32:
          Field.Size = 4;
          break;
        case dtInt64:
          Field.Size = 8;
          break;
        case dtFloat:
          Field.Size = 8;
          Field.Length = (ushort)LengthInChars;
          Field.Scale = (ushort)Decimals;
          break;
        case dtBCD:
          Field.Size = (ushort)sizeof(Currency);
          Field.Length = (ushort)LengthInChars;
          Field.Scale = (ushort)Decimals;
          break;
        case dtFMTBCD:
          if (LengthInChars < 34)
            Field.Size = 34;
          else
            Field.Size = (ushort)(LengthInChars + 1);

          Field.Length = (ushort)LengthInChars;
          Field.Scale = (ushort)Decimals;
          break;
        case dtDate:
        case dtTime:
        case dtDateTime:
          Field.Size = (ushort)sizeof(TDateTime);
          Field.Length = (ushort)LengthInChars;
          break;
        case dtString:
          Field.Length = (ushort)LengthInChars;
          Field.Size = (ushort)(LengthInChars + 1);
          break;
        case dtExtString:
          Field.Length = (ushort)LengthInChars;
          if (Field.Length == 0)
            Field.Length = 65535;

          Field.Size = (ushort)IntPtr.Size;
          break;
        case dtWideString:
          Field.Length = (ushort)LengthInChars;
          Field.Size = (ushort)(Field.Length + 1 << 1);
          break;
        case dtExtWideString:
          Field.Length = (ushort)LengthInChars;
          if (Field.Length == 0)
            Field.Length = 65535;

          Field.Size = (ushort)IntPtr.Size;
          break;
        case dtBlob:
        case dtMemo:
        case dtWideMemo:
          Field.Size = (ushort)IntPtr.Size;
          break;
        case dtVarBytes:
          Field.Length = (ushort)LengthInChars;
          Field.Size = (ushort)(2 + Field.Length);
          break;
        case dtExtVarBytes:
          Field.Length = (ushort)LengthInChars;
          Field.Size = (ushort)IntPtr.Size;
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 3947);
          break;
      }
    }

    /// <summary>
    /// Reads the FROM list of a SELECT, or the table after HANDLER when FUseHandler is set, and
    /// records table names, aliases and full names in FTablesInfo. Each comma-separated item is
    /// handled in turn. When the statement is not a SELECT, describe-style statements get their
    /// Type column widened instead.
    /// </summary>
    private static void DetectTableNames(TMySQLRecordset Self, ref ThisFrame frame)
    {
      frame.Parser.ToBegin();
      bool IsHandler = Self.FUseHandler && frame.Parser.ToLexem(lxHANDLER) != 0;
      int Code, Index;
      string TableName, Lexem, Alias, FullName;
      bool HasAlias;
      // For HANDLER both keyword searches are skipped and the parser stays just past the HANDLER
      // keyword.
      if (IsHandler || frame.Parser.ToLexem(lxSELECT) != 0)
      {
        if (IsHandler || frame.Parser.ToLexem(lxFROM) != 0)
        {
          while (true)
          {
            Code = frame.Parser.GetNext(out Lexem);
            if (Code == lcBlank)
              continue;

            HasAlias = true;
            TableName = Lexem;
            if (!IsHandler)
            {
              // Consecutive lexemes are joined into the table name until a blank or the end; a ','
              // or ';' ends the item with no alias.
              while (true)
              {
                Code = frame.Parser.GetNext(out Lexem);
                if (!string.IsNullOrEmpty(Lexem) && (Lexem[0] == ',' || Lexem[0] == ';'))
                {
                  HasAlias = false;
                  break;
                }

                if (Code != lcEnd && Code != lcBlank)
                  TableName += Lexem;
                else
                  break;
              }
            }

            if (HasAlias && !IsHandler)
            {
              // If the next lexeme is AS, one more lexeme is skipped; otherwise the parser steps
              // back. An identifier then becomes the alias, and the lexeme after it is left in
              // Lexem for the comma test below.
              if (frame.Parser.GetNext(out Alias) == lxAS)
                frame.Parser.GetNext(out Alias);
              else
                frame.Parser.Back();

              if (frame.Parser.GetNext(out Alias) == lcIdent)
                frame.Parser.GetNext(out Lexem);
              else
              {
                Alias = "";
                frame.Parser.Back();
              }
            }
            else
              Alias = "";

            TableName = MyClasses.UnbracketIfPossible(TableName);
            FullName = TableName;
            // Keeps only the part after the last dot, while FullName keeps the whole text; for
            // example db.tbl gives TableName tbl and FullName db.tbl.
            while (true)
            {
              Index = DelphiSystem.Pos(".", TableName);
              if (Index == 0)
                break;

              TableName = DelphiSystem.Copy(TableName, Index + 1, 1000);
            }

            if (string.IsNullOrEmpty(TableName))
              DelphiSystem.Assert("TableName cannot be empty", SourceFile, 4019);

            // Without an alias, an existing entry has its alias cleared; on servers of major
            // version 5 or above an unknown name is added with IsView true. With an alias, the
            // entry is keyed by the alias and given the real table name.
            if (string.IsNullOrEmpty(Alias))
            {
              Index = Self.GetSQLObjectIndex(TableName);
              if (Index != -1)
                Self.FTablesInfo[Index].TableAlias = "";
              else if (Self.ServerPrimaryVer >= 5)
                Index = Self.AddSQLObjectIfNeed(TableName, true);
            }
            else
            {
              Index = Self.AddSQLObjectIfNeed(Alias, false);
              Self.FTablesInfo[Index].TableName = TableName;
            }

            if (Index != -1)
              Self.FTablesInfo[Index].TableNameFull = FullName;

            // Only a ',' moves to the next item, so FROM a, b handles both tables and anything
            // else ends the list.
            if (Lexem != ",")
              break;
          }
        }
      }
      else
      {
        // For a DESC statement, or a SHOW followed by an unnamed lexeme code, the Type field gets
        // length 256 and becomes a memo without FLongStrings.
        frame.Parser.ToBegin();
        bool IsDescribe = frame.Parser.ToLexem(lxSHOW) != 0 && frame.Parser.ToLexem(12) != 0;
        if (!IsDescribe)
        {
          frame.Parser.ToBegin();
          IsDescribe = frame.Parser.ToLexem(lxDESC) != 0;
        }

        if (IsDescribe)
        {
          TFieldDesc Field = Self.Fields.FindField("Type");
          if (Field != null)
          {
            Field.Length = 256;
            if (!Self.FLongStrings)
              Field.DataType = dtMemo;
          }
        }
      }

      // Entries that got no full name use their TableName.
      for (int i = 0, __end = Self.FTablesInfo.Count - 1; i <= __end; i++)
      if (string.IsNullOrEmpty(Self.FTablesInfo[i].TableNameFull))
        Self.FTablesInfo[i].TableNameFull = Self.FTablesInfo[i].TableName;
    }

    /// <summary>
    /// Runs unless the command is prepared and already has fields. Each column comes from
    /// _mysql_fetch_field_direct and becomes a TMySQLFieldDesc with FieldNo from 1 and
    /// ActualFieldNo from 0. Table list changes are batched between BeginUpdate and EndUpdate, with
    /// Normalize in the finally block. DetectTableNames then runs, and FNulls is emptied so Fetch
    /// sizes it again.
    /// </summary>
    private static void CreateFieldDescs(ref ThisFrame frame, TMySQLRecordset Self)
    {
      ushort InternalType = 0;
      bool Fixed = false;
      int LengthInChars = 0;
      if (!Self.FCommand.FPrepared || Self.Fields.Count <= 0)
      {
        if (Self.FCommand.FSQLResult == null)
          DelphiSystem.Assert("Assertion failure", SourceFile, 4142);

        int FieldCount = (int)Self.FCommand.FConnection.FMySQLAPI.mysql_num_fields(Self.FCommand.FSQLResult);
        if (Self.FTablesInfo == null)
          DelphiSystem.Assert("Assertion failure", SourceFile, 4145);

        Self.FTablesInfo.BeginUpdate();
        try
        {
          for (int i = 0, __end = FieldCount - 1; i <= __end; i++)
          {
            TMYSQL_FIELD pField = Self.FCommand.FConnection.FMySQLAPI._mysql_fetch_field_direct(Self.FCommand.FSQLResult, (uint)i, Self.UseUnicode);
            // On a Unicode connection the names are turned back into bytes with the default
            // encoding and decoded as UTF-8.
            if (Self.UseUnicode)
            {
              AnsiString RawName = default(AnsiString);
              RawName.Data = Encoding.Default.GetBytes(pField.Name);
              pField.Name = DelphiSystem.UTF8Decode(RawName);
              AnsiString RawOrgName = default(AnsiString);
              RawOrgName.Data = Encoding.Default.GetBytes(pField.OrgName);
              pField.OrgName = DelphiSystem.UTF8Decode(RawOrgName);
              AnsiString RawTable = default(AnsiString);
              RawTable.Data = Encoding.Default.GetBytes(pField.Table);
              pField.Table = DelphiSystem.UTF8Decode(RawTable);
            }

            if (DescribeFieldType(ref frame, Self, pField, ref InternalType, ref Fixed, ref LengthInChars))
            {
              TMySQLFieldDesc Field = new TMySQLFieldDesc();
              try
              {
                Field.FieldNo = (ushort)(i + 1);
                Field.ActualFieldNo = (ushort)i;
                Field.Fixed = Fixed;
                FillFieldDesc(Self, pField, InternalType, LengthInChars, Field);
                Self.FFields.Add(Field);
              }
              catch
              {
                // Only a descriptor that failed before being added to the list is freed here.
                Field.Free();
                throw;
              }
            }
            else
              DelphiSystem.Assert("Unknown MySQL datatype", SourceFile, 4171);
          }
        }
        finally
        {
          Self.FTablesInfo.Normalize();
          Self.FTablesInfo.EndUpdate();
        }

        DetectTableNames(Self, ref frame);
        Self.FNulls = new byte[0];
      }
    }

    /// <summary>
    /// ActualName is the original column name, or the result name when the table is aliased,
    /// meaning OrgTable differs from Table ignoring case. A column with a table registers that
    /// table, with IsView set when aliased, and links it. Length is left unset for blob types,
    /// NULL-typed columns are read-only, and the flag bits set Required, IsKey and the other
    /// properties.
    /// </summary>
    private static void FillFieldDesc(TMySQLRecordset Self, TMYSQL_FIELD pField, ushort InternalType, int LengthInChars, TMySQLFieldDesc Field)
    {
      Field.Name = pField.Name;
      bool IsAliasedTable = !string.IsNullOrEmpty(pField.OrgTable) && SysUtils.UpperCase(pField.OrgTable) != SysUtils.UpperCase(pField.Table);
      if (!IsAliasedTable)
        Field.ActualName = pField.OrgName;
      else
        Field.ActualName = pField.Name;

      if (!string.IsNullOrEmpty(pField.Table))
      {
        int Index = Self.AddSQLObjectIfNeed(pField.Table, IsAliasedTable);
        Self.FTablesInfo[Index].TableAlias = pField.Table;
        Field.TableInfo = Self.TablesInfo[Index];
      }

      if (InternalType != dtBlob && InternalType != dtMemo && InternalType != dtWideMemo)
        Field.Length = (ushort)LengthInChars;

      Field.FMySQLType = pField._type;
      Field.FIsUnsigned = IsFlagSet(pField.Flags, UNSIGNED_FLAG);
      Field.SubDataType = 0;
      Field.DataType = InternalType;
      Field.Required = IsFlagSet(pField.Flags, NOT_NULL_FLAG);
      Field.ReadOnly = Field.FMySQLType == TMySqlFieldType.MYSQL_TYPE_NULL;
      Field.FIsAutoIncrement = IsFlagSet(pField.Flags, AUTO_INCREMENT_FLAG);
      Field.FIsBinary = IsFlagSet(pField.Flags, BINARY_FLAG);
      Field.IsKey = IsFlagSet(pField.Flags, KEY_FLAGS);
      Field.FIsPrimaryKey = IsFlagSet(pField.Flags, PRI_KEY_FLAG);
      SetFieldSize(Field, LengthInChars, (int)pField.Decimals);
    }

    /// <summary>
    /// Rewrites a SELECT so it returns no rows but still gives column metadata. Nothing is changed
    /// when an unnamed lexeme code (52) is found before the SELECT. An existing LIMIT with a blank
    /// and a number has the number replaced by 0. Otherwise LIMIT 0 is inserted before the clause
    /// found first when searching codes 39, 20 and 34 in that order, else before code 7 or at the
    /// end.
    /// </summary>
    private static void PrepareDescribeSQL(TMySQLRecordset Self, ref ThisFrame frame)
    {
      frame.Parser.ToBegin();
      if (frame.Parser.ToLexem(lxSELECT) != 0)
      {
        int SelectPos = frame.Parser.CurrPos();
        frame.Parser.ToBegin();
        if (frame.Parser.ToLexem(52) == 0 || frame.Parser.CurrPos() >= SelectPos)
        {
          frame.Parser.ToBegin();
          string Lexem;
          if (frame.Parser.ToLexem(lxLIMIT) != 0)
          {
            if (frame.Parser.GetNext(out Lexem) == lcBlank && frame.Parser.GetNext(out Lexem) == lcNumber)
              Self.FCommand.SQL = DelphiSystem.Copy(Self.FCommand.SQL, 1, frame.Parser.PrevPos()) + "0" + DelphiSystem.Copy(Self.FCommand.SQL, frame.Parser.CurrPos() + 1, int.MaxValue);
          }
          else
          {
            frame.Parser.ToBegin();
            int Code = frame.Parser.ToLexem(39);
            if (Code == 0)
            {
              frame.Parser.ToBegin();
              Code = frame.Parser.ToLexem(20);
              if (Code == 0)
              {
                frame.Parser.ToBegin();
                Code = frame.Parser.ToLexem(34);
              }
            }

            if (Code != 0)
              Self.FCommand.SQL = DelphiSystem.Copy(Self.FCommand.SQL, 1, frame.Parser.PrevPos()) + "LIMIT 0 " + DelphiSystem.Copy(Self.FCommand.SQL, frame.Parser.PrevPos() + 1, int.MaxValue);
            else
            {
              frame.Parser.ToBegin();
              Code = frame.Parser.ToLexem(7);
              // The code 7 insertion and the append happen only when the parser position is not
              // before the SELECT.
              if (SelectPos <= frame.Parser.CurrPos())
              {
                if (Code != 0)
                  Self.FCommand.SQL = DelphiSystem.Copy(Self.FCommand.SQL, 1, frame.Parser.PrevPos()) + " LIMIT 0 " + DelphiSystem.Copy(Self.FCommand.SQL, frame.Parser.PrevPos() + 1, int.MaxValue);
                else
                  Self.FCommand.SQL = Self.FCommand.SQL + " LIMIT 0";
              }
            }
          }
        }
      }
    }

#endregion Field description helpers


#region Fetch helpers


    /// <summary>
    /// Fills one bind. buffer holds the field's byte offset in the fetch block for now:
    /// AllocFetchBlock turns it into an address, and BindFetchField replaces it with the record
    /// address for fields that do not use the block. Block fields get the space reserved by
    /// IncFetchBlockOffset minus the 4-byte length; other types bind into the record slot.
    /// </summary>
    private static void InitFetchBind(TMySQLRecordset Self, TFieldDesc FieldDesc, ref MYSQL_BIND pBnd)
    {
      pBnd.length = IntPtr.Zero;
      ushort DataType = Self.GetCorrectedDataType(FieldDesc);
      pBnd.buffer_type = MySqlApi.ConvertInternalTypeMySQLFormat(DataType);
      pBnd.buffer = (IntPtr)Self.FFetchBlockSize;
      if (MyClasses.IsNeedFetchBlock(DataType))
      {
        int OldSize = Self.FFetchBlockSize;
        MyClasses.IncFetchBlockOffset(ref Self.FFetchBlockSize, FieldDesc);
        pBnd.buffer_length = (uint)(Self.FFetchBlockSize - OldSize - 4);
      }
      else
      {
        switch (DataType)
        {
          case dtInt8:
          case dtBoolean:
            pBnd.buffer_length = 1;
            break;
          case dtInt16:
          case dtUInt16:
            pBnd.buffer_length = 2;
            break;
          case dtInt32:
          case dtUInt32:
            pBnd.buffer_length = 4;
            break;
          case dtInt64:
          case dtFloat:
            pBnd.buffer_length = 8;
            break;
          case dtBCD:
          case dtFMTBCD:
            // BCD values arrive as text, so the buffer holds Length characters plus a terminator.
            pBnd.buffer_length = FieldDesc.Length + 1u;
            break;
          case dtString:
            pBnd.buffer_length = FieldDesc.Size;
            break;
          case dtExtString:
            pBnd.buffer_length = FieldDesc.Length + 1u;
            break;
          case dtWideString:
            // Wide strings are received as UTF-8, so 3 bytes are reserved per unit; for example,
            // dtExtWideString with Length 10 gets (10 + 1) * 3 = 33 bytes.
            pBnd.buffer_length = FieldDesc.Size * 3u;
            break;
          case dtExtWideString:
            pBnd.buffer_length = (FieldDesc.Length + 1u) * 3u;
            break;
          default:
            DelphiSystem.Assert(SysUtils.Format("Invalid internal field type $%X (%d) for field %s", new object[] { DataType, DataType, FieldDesc.Name }), SourceFile, 4481);
            break;
        }
      }
    }

    /// <summary>
    /// Decodes UTF-8 from Source into little-endian 16-bit units in Dest at DestIdx and returns the
    /// bytes written. Sequences of up to three bytes are decoded, and bad or cut-off sequences
    /// throw. Decoding stops once the next unit would not fit in MaxDestBytes. With AddNull a
    /// 2-byte zero follows, counted in the result and overwriting the last unit when Dest is full.
    /// </summary>
    private static uint Utf8ToUnicode(byte[] Dest, uint DestIdx, uint MaxDestBytes, byte[] Source, uint SourceIdx, uint SourceBytes, bool AddNull)
    {
      if (Source == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 4792);

      if (Dest == null)
        DelphiSystem.Assert("Assertion failure", SourceFile, 4793);

      if ((int)(DestIdx + MaxDestBytes) > (Dest != null ? Dest.Length : 0))
        DelphiSystem.Assert("DestIdx = " + SysUtils.IntToStr((long)DestIdx) + ", MaxDestBytes = " + SysUtils.IntToStr((long)MaxDestBytes) + ", Length(Dest) = " + SysUtils.IntToStr(Dest != null ? Dest.Length : 0), SourceFile, 4795);

      uint Count = 0;
      uint i = SourceIdx;
      while (i < SourceIdx + SourceBytes)
      {
        uint ch = Source[i];
        i++;
        if ((ch & 0x80) != 0)
        {
          if (i >= SourceIdx + SourceBytes)
            throw new System.Exception("incomplete multibyte char");

          // Example: C3 A9 gives ch 0x03 after masking; with bit 0x20 clear only one trail byte
          // follows, so ch = 0x03 << 6 | 0x29 = 0xE9, written as E9 00.
          ch &= 0x3F;
          byte c;
          if ((ch & 0x20) != 0)
          {
            c = Source[i];
            i++;
            if ((c & 0xC0) != 0x80)
              throw new System.Exception("malformed trail byte or out of range char");

            if (i >= SourceIdx + SourceBytes)
              throw new System.Exception("incomplete multibyte char");

            ch = ch << 6 | (uint)(c & 0x3F);
          }

          c = Source[i];
          i++;
          if ((c & 0xC0) != 0x80)
            throw new System.Exception("malformed trail byte");

          ch = ch << 6 | (uint)(c & 0x3F);
        }

        // With MaxDestBytes 6, units are written at 0, 2 and 4; the fourth unit stops since Count
        // + 1 >= 6, and AddNull then moves Count back to 4 to write the terminator.
        if (Count + 1 >= MaxDestBytes)
          break;

        Dest[Count + DestIdx] = (byte)ch;
        Dest[Count + DestIdx + 1] = (byte)(ch >> 8);
        Count += 2;
      }

      if (AddNull)
      {
        if (Count < MaxDestBytes)
          Marshal.WriteInt16(Dest, (int)(DestIdx + Count), 0);
        else
        {
          Count = MaxDestBytes - 2;
          Marshal.WriteInt16(Dest, (int)(DestIdx + Count), 0);
        }

        Count += 2;
      }

      return Count;
    }

    /// <summary>
    /// Decodes into the reusable rec.wsBuff, sized (Len + 1) * 2, since each UTF-8 byte gives at
    /// most one 16-bit unit; Len 5 gives 12 bytes. Exactly the bytes written, terminator included,
    /// are copied to a new StringHeap buffer whose address is returned.
    /// </summary>
    private static IntPtr Utf8ToUnicodeBuf(TMySQLRecordset Self, ref ThisRec rec, byte[] Source, uint Idx, uint Len)
    {
      int BufLen = (int)Len + 1 << 1;
      if (BufLen > (rec.wsBuff != null ? rec.wsBuff.Length : 0))
        Array.Resize(ref rec.wsBuff, BufLen);

      Len = Utf8ToUnicode(rec.wsBuff, 0, (uint)BufLen, Source, Idx, Len, true);
      IntPtr Result = Self.StringHeap.NewBuf((int)Len);
      Marshal.Copy(rec.wsBuff, 0, Result, (int)Len);
      return Result;
    }

    private static TBlob CreateBlob(TMySQLRecordset Self, TFieldDesc Field)
    {
      // Only memo and wide memo blobs on a Unicode connection are Unicode; dtBlob stays binary.
      bool IsUnicode = (Field.DataType == dtMemo || Field.DataType == dtWideMemo) && Self.UseUnicode;
      return new TBlob(IsUnicode);
    }

    private static void UpdateMaxTimestamp(TMySQLFieldDesc FieldDesc, TDateTime Value)
    {
      // Keeps the highest TIMESTAMP seen per table across fetched rows; InternalClose resets it.
      if (FieldDesc.MySQLType == TMySqlFieldType.MYSQL_TYPE_TIMESTAMP && FieldDesc.TableInfo != null && (FieldDesc.TableInfo as TMyTableInfo).FMaxTimestamp < Value)
        (FieldDesc.TableInfo as TMyTableInfo).FMaxTimestamp = Value;
    }

    /// <summary>
    /// Turns one text-protocol or direct-API row into record bytes. Lengths are fetched first, then
    /// each field's null byte is set, with non-data fields always null, and a type-specific reader
    /// writes the value into FFetchBuf at the field's offset. Null blobs still get an empty blob
    /// handle and null Ext types a zero pointer. The staging buffer is then copied to pData and the
    /// null bytes placed after it.
    /// </summary>
    private static void ReadRowValues(ref ThisRec rec, TMySQLRecordset Self, ref IntPtr pData, object row)
    {
      ValueFrame frame = new ValueFrame();
      TDateTime DateValue = default(TDateTime);
      frame.row = row;
      if (Self.Prepared)
        rec.API._mysql_stmt_fetch_lengths(frame.row, ref Self.FValueBuffLen);
      else
        rec.API._mysql_fetch_lengths(Self.FCommand.FSQLResult, ref Self.FValueBuffLen);

      int FieldCount = Self.FieldCount;
      for (frame.FieldIdx = 0; frame.FieldIdx < FieldCount; frame.FieldIdx++)
      {
        frame.Field = Self.Fields[frame.FieldIdx];
        if (frame.Field.FieldDescKind != TFieldDescKind.fdkData)
          Self.FNulls[frame.FieldIdx] = 1;
        else
        {
          Self.FNulls[frame.FieldIdx] = (byte)(rec.API._mysql_fetch_value_is_null(frame.row, (uint)frame.FieldIdx) ? 1 : 0);
          if (!(frame.Field is TMySQLFieldDesc))
            DelphiSystem.Assert("Assertion failure", SourceFile, 6090);

          frame.FieldMySQLType = (frame.Field as TMySQLFieldDesc).MySQLType;
        }

        frame.ValueBuff = Self.FFetchBuf;
        if (Self.FNulls[frame.FieldIdx] == 0)
        {
          switch (frame.Field.DataType)
          {
            case dtInt8:
            case dtInt16:
            case dtInt32:
            case dtUInt16:
            case dtBoolean:
            case dtInt64:
            case dtUInt32:
              if (frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_BIT)
                ReadBitValue(ref rec, ref frame, Self);
              else if (Self.Prepared)
                ReadIntValuePrep(ref rec, ref frame, Self);
              else
                ReadIntValue(ref rec, ref frame, Self);
              break;
            case dtFloat:
              if (Self.Prepared && (frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_FLOAT || frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_DOUBLE))
                ReadFloatValuePrep(ref rec, ref frame, Self);
              else
                ReadFloatValue(ref rec, ref frame, Self);
              break;
            case dtBCD:
              ReadCurrencyValue(ref frame, ref rec);
              break;
            case dtFMTBCD:
              ReadBcdValue(ref frame, ref rec);
              break;
            case dtDate:
            case dtTime:
            case dtDateTime:
              bool IsValid;
              if (Self.Prepared)
                IsValid = DateTimeFromStrPrep(ref rec, ref frame, Self, ref DateValue);
              else
                IsValid = DateTimeFromStr(ref rec, ref frame, Self, ref DateValue);

              // Dates are stored as the raw bits of the double value. An invalid date becomes null
              // with FNullForZeroDate; otherwise ZeroDate is stored.
              if (IsValid)
                WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits((double)DateValue));
              else if (Self.FNullForZeroDate)
                Self.FNulls[frame.FieldIdx] = 1;
              else
                WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits((double)MyClasses.ZeroDate));
              break;
            case dtString:
              ReadStringValue(ref rec, Self, ref frame);
              break;
            case dtExtString:
              ReadExtStringValue(ref rec, Self, ref frame);
              break;
            case dtWideString:
              ReadWideStringValue(ref rec, Self, ref frame);
              break;
            case dtExtWideString:
              ReadExtWideStringValue(ref rec, Self, ref frame);
              break;
            case dtBlob:
            case dtMemo:
            case dtWideMemo:
              ReadBlobValue(ref rec, ref frame, Self);
              break;
            case dtVarBytes:
              ReadBytesValue(ref rec, Self, ref frame);
              break;
            case dtExtVarBytes:
              ReadExtBytesValue(ref rec, ref frame, Self);
              break;
            default:
              DelphiSystem.Assert("Assertion failure", SourceFile, 6156);
              break;
          }
        }
        else
        {
          switch (frame.Field.DataType)
          {
            case dtBlob:
            case dtMemo:
            case dtWideMemo:
              TBlob Blob = CreateBlob(Self, frame.Field);
              WritePointerValue(ref frame, (IntPtr)Blob.GCHandle);
              break;
            case dtExtString:
            case dtExtVarBytes:
            case dtExtWideString:
              WritePointerValue(ref frame, IntPtr.Zero);
              break;
          }
        }
      }

      Marshal.Copy(frame.ValueBuff, 0, pData, Self.RecordSize);
      Self.SetNulls(pData);
    }

    /// <summary>
    /// The writers below store values low byte first at the field's offset in the staging buffer,
    /// giving the little-endian layout that Marshal reads back.
    /// </summary>
    private static void WriteByteValue(ref ValueFrame frame, byte Value)
    {
      frame.ValueBuff[frame.Field.Offset] = Value;
    }

    private static void WriteInt16Value(ref ValueFrame frame, short Value)
    {
      frame.ValueBuff[frame.Field.Offset] = (byte)Value;
      frame.ValueBuff[frame.Field.Offset + 1] = (byte)(Value >> 8);
    }

    private static void WriteInt32Value(ref ValueFrame frame, int Value)
    {
      frame.ValueBuff[frame.Field.Offset] = (byte)Value;
      frame.ValueBuff[frame.Field.Offset + 1] = (byte)(Value >> 8);
      frame.ValueBuff[frame.Field.Offset + 2] = (byte)(Value >> 16);
      frame.ValueBuff[frame.Field.Offset + 3] = (byte)(Value >> 24);
    }

    private static void WriteInt64Value(ref ValueFrame frame, long Value)
    {
      frame.ValueBuff[frame.Field.Offset] = (byte)Value;
      frame.ValueBuff[frame.Field.Offset + 1] = (byte)(Value >> 8);
      frame.ValueBuff[frame.Field.Offset + 2] = (byte)(Value >> 16);
      frame.ValueBuff[frame.Field.Offset + 3] = (byte)(Value >> 24);
      frame.ValueBuff[frame.Field.Offset + 4] = (byte)(Value >> 32);
      frame.ValueBuff[frame.Field.Offset + 5] = (byte)(Value >> 40);
      frame.ValueBuff[frame.Field.Offset + 6] = (byte)(Value >> 48);
      frame.ValueBuff[frame.Field.Offset + 7] = (byte)(Value >> 56);
    }

    /// <summary>
    /// Clips the server's byte length to the declared Length for non-Unicode fields with a positive
    /// Length; e.g. 12 bytes into Length 10 gives 10. Unicode lengths count UTF-8 bytes and are not
    /// clipped.
    /// </summary>
    private static int GetValueLength(ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Result = Self.FValueBuffLen[frame.FieldIdx];
      if (Result > frame.Field.Length && frame.Field.Length > 0 && !Self.UseUnicode)
        Result = frame.Field.Length;

      return Result;
    }

    /// <summary>
    /// Parses text-protocol date and time values. The TIMESTAMP layout is chosen by display Length:
    /// 14 means fourteen packed digits with a four-digit year, 19 the separated form with fields at
    /// positions 0, 5, 8, 11, 14 and 17, and shorter even lengths use two-digit years. DATETIME
    /// adds the time to a positive date part and subtracts it from a zero or negative one.
    /// </summary>
    private static bool DateTimeFromStr(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self, ref TDateTime Res)
    {
      bool Result = true;
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      switch ((frame.Field as TMySQLFieldDesc).MySQLType)
      {
        case TMySqlFieldType.MYSQL_TYPE_TIMESTAMP:
          switch (frame.Field.Length)
          {
            case 2:
              Result = SysUtils.TryEncodeDate((ushort)ParseShortYear(Value, Off), 1, 1, out Res);
              break;
            case 4:
              Result = SysUtils.TryEncodeDate((ushort)ParseShortYear(Value, Off), (ushort)ParseDigits(Value, Off, 2, 2), 1, out Res);
              break;
            case 6:
              Result = SysUtils.TryEncodeDate((ushort)ParseShortYear(Value, Off), (ushort)ParseDigits(Value, Off, 2, 2), (ushort)ParseDigits(Value, Off, 4, 2), out Res);
              break;
            case 8:
              Result = SysUtils.TryEncodeDate((ushort)ParseDigits(Value, Off, 0, 4), (ushort)ParseDigits(Value, Off, 4, 2), (ushort)ParseDigits(Value, Off, 6, 2), out Res);
              break;
            case 10:
              Result = DateUtils.TryEncodeDateTime((ushort)ParseShortYear(Value, Off), (ushort)ParseDigits(Value, Off, 2, 2), (ushort)ParseDigits(Value, Off, 4, 2), (ushort)ParseDigits(Value, Off, 6, 2), (ushort)ParseDigits(Value, Off, 8, 2), 0, 0, out Res);
              break;
            case 12:
              Result = DateUtils.TryEncodeDateTime((ushort)ParseShortYear(Value, Off), (ushort)ParseDigits(Value, Off, 2, 2), (ushort)ParseDigits(Value, Off, 4, 2), (ushort)ParseDigits(Value, Off, 6, 2), (ushort)ParseDigits(Value, Off, 8, 2), (ushort)ParseDigits(Value, Off, 10, 2), 0, out Res);
              break;
            case 14:
              Result = DateUtils.TryEncodeDateTime((ushort)ParseDigits(Value, Off, 0, 4), (ushort)ParseDigits(Value, Off, 4, 2), (ushort)ParseDigits(Value, Off, 6, 2), (ushort)ParseDigits(Value, Off, 8, 2), (ushort)ParseDigits(Value, Off, 10, 2), (ushort)ParseDigits(Value, Off, 12, 2), 0, out Res);
              break;
            case 19:
              Result = DateUtils.TryEncodeDateTime((ushort)ParseDigits(Value, Off, 0, 4), (ushort)ParseDigits(Value, Off, 5, 2), (ushort)ParseDigits(Value, Off, 8, 2), (ushort)ParseDigits(Value, Off, 11, 2), (ushort)ParseDigits(Value, Off, 14, 2), (ushort)ParseDigits(Value, Off, 17, 2), 0, out Res);
              break;
            default:
              DelphiSystem.Assert("Invalid FIELD_TYPE_TIMESTAMP Field.Length (" + SysUtils.IntToStr((int)frame.Field.Length) + ")", SourceFile, 5165);
              break;
          }

          UpdateMaxTimestamp(frame.Field as TMySQLFieldDesc, Res);
          break;
        case TMySqlFieldType.MYSQL_TYPE_DATE:
          Result = SysUtils.TryEncodeDate((ushort)ParseDigits(Value, Off, 0, 4), (ushort)ParseDigits(Value, Off, 5, 2), (ushort)ParseDigits(Value, Off, 8, 2), out Res);
          break;
        case TMySqlFieldType.MYSQL_TYPE_TIME:
          // Hours may run past two digits, so the colon is searched up to position 4, and a later
          // colon raises an error. For -01:30:00 the colon is at 3, minutes and seconds give 1800
          // / 86400, and the result is -(1 / 24) - 0.0208 = -0.0625.
          int ColonPos = 0;
          for (; Value[ColonPos + Off] != ':'; ColonPos++)
          {
            if (ColonPos >= 4)
            {
              string s = rec.API._mysql_fetch_value_str(frame.row, (uint)frame.FieldIdx);
              Db.DatabaseErrorFmt("Wrong time format. Field %s, value %s", new object[] { frame.Field.Name, s }, null);
            }
          }

          Res = (TDateTime)((ParseDigits(Value, Off, ColonPos + 1, 2) * 60 + ParseDigits(Value, Off, ColonPos + 4, 2)) / 86400d);
          if (Value[Off] == '-')
            Res = (TDateTime)(-ParseDigits(Value, Off, 1, ColonPos - 1) / 24d - (double)Res);
          else
            Res = (TDateTime)(ParseDigits(Value, Off, 0, ColonPos) / 24d + (double)Res);
          break;
        case TMySqlFieldType.MYSQL_TYPE_DATETIME:
          Result = SysUtils.TryEncodeDate((ushort)ParseDigits(Value, Off, 0, 4), (ushort)ParseDigits(Value, Off, 5, 2), (ushort)ParseDigits(Value, Off, 8, 2), out Res);
          if (Result)
          {
            TDateTime Time;
            Result = SysUtils.TryEncodeTime((ushort)ParseDigits(Value, Off, 11, 2), (ushort)ParseDigits(Value, Off, 14, 2), (ushort)ParseDigits(Value, Off, 17, 2), 0, out Time);
            if ((double)Res > 0)
              Res = (TDateTime)((double)Res + (double)Time);
            else
              Res = (TDateTime)((double)Res - (double)Time);
          }
          break;
      }

      return Result;
    }

    /// <summary>
    /// Adds up ASCII digits with no check; the bytes '1' and '2' give 12.
    /// </summary>
    private static int ParseDigits(byte[] ValueArr, int ValueArrOff, int Off, int Len)
    {
      int Result = 0;
      for (int i = ValueArrOff + Off, __end = ValueArrOff + Off + Len - 1; i <= __end; i++)
        Result = Result * 10 + (ValueArr[i] - '0');

      return Result;
    }

    /// <summary>
    /// Two digits of 70 or more get 1900 added; smaller values get 2000 added.
    /// </summary>
    private static int ParseShortYear(byte[] ValueArr, int ValueArrOff)
    {
      int Result = ParseDigits(ValueArr, ValueArrOff, 0, 2);
      if (Result >= 70)
        Result += 1900;
      else
        Result += 2000;

      return Result;
    }

    /// <summary>
    /// Reads the packed binary time layout of the prepared protocol. TIME takes 8 or 12 bytes: a
    /// day count at +1, hour, minute and second at +5 to +7, and microseconds at +8 when 12 long,
    /// divided down to milliseconds. Dates take 4 bytes (year as int16, month, day), 7 with time of
    /// day, or 11 with microseconds; length 0 counts as invalid.
    /// </summary>
    private static bool DateTimeFromStrPrep(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self, ref TDateTime Res)
    {
      bool Result = true;
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      switch (frame.FieldMySQLType)
      {
        case TMySqlFieldType.MYSQL_TYPE_TIME:
          if (Len == 0)
          {
            // An empty TIME counts as valid: 1 with FNullForZeroDate, otherwise ZeroDate.
            if (Self.FNullForZeroDate)
              Res = (TDateTime)1;
            else
              Res = MyClasses.ZeroDate;

            Result = true;
          }
          else
          {
            if (Len != 12 && Len != 8)
              DelphiSystem.Assert("Error DateTimeFromStrPrep function Len = " + SysUtils.IntToStr(Len), SourceFile, 5223);

            ushort Days = (ushort)Marshal.ReadInt32(Value, Off + 1);
            ushort Hour = Marshal.ReadByte(Value, Off + 5);
            ushort Minute = Marshal.ReadByte(Value, Off + 6);
            ushort Second = Marshal.ReadByte(Value, Off + 7);
            ushort MSec;
            if (Len == 12)
              MSec = (ushort)(Marshal.ReadInt32(Value, Off + 8) / 1000);
            else
              MSec = 0;

            Result = SysUtils.TryEncodeTime(Hour, Minute, Second, MSec, out Res);
            if (Result)
              Res = (TDateTime)((double)Res + Days);
          }
          break;
        case TMySqlFieldType.MYSQL_TYPE_TIMESTAMP:
        case TMySqlFieldType.MYSQL_TYPE_DATE:
        case TMySqlFieldType.MYSQL_TYPE_DATETIME:
          switch (Len)
          {
            case 4:
              Result = SysUtils.TryEncodeDate((ushort)Marshal.ReadInt16(Value, Off), Marshal.ReadByte(Value, Off + 2), Marshal.ReadByte(Value, Off + 3), out Res);
              break;
            case 7:
              Result = DateUtils.TryEncodeDateTime((ushort)Marshal.ReadInt16(Value, Off), Marshal.ReadByte(Value, Off + 2), Marshal.ReadByte(Value, Off + 3), Marshal.ReadByte(Value, Off + 4), Marshal.ReadByte(Value, Off + 5), Marshal.ReadByte(Value, Off + 6), 0, out Res);
              break;
            case 11:
              Result = DateUtils.TryEncodeDateTime((ushort)Marshal.ReadInt16(Value, Off), Marshal.ReadByte(Value, Off + 2), Marshal.ReadByte(Value, Off + 3), Marshal.ReadByte(Value, Off + 4), Marshal.ReadByte(Value, Off + 5), Marshal.ReadByte(Value, Off + 6), (ushort)(Marshal.ReadInt32(Value, Off + 7) / 1000), out Res);
              break;
            case 0:
              Result = false;
              break;
            default:
              DelphiSystem.Assert("FIELD_TYPE_DATETIME Len = " + SysUtils.IntToStr(Len), SourceFile, 5264);
              break;
          }

          UpdateMaxTimestamp(frame.Field as TMySQLFieldDesc, Res);
          break;
      }

      return Result;
    }

    /// <summary>
    /// BIT bytes are big-endian. A Boolean is true when the last byte is nonzero and is written as
    /// -1 or 0 in 16 bits; other types gather every byte, so 01 02 gives 0x0102 = 258.
    /// </summary>
    private static void ReadBitValue(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      if (frame.Field.DataType == dtBoolean)
      {
        bool IsSet = Marshal.ReadByte(Value, Off + Len - 1) != 0;
        WriteInt16Value(ref frame, (short)(IsSet ? -1 : 0));
      }
      else
      {
        long BitValue = 0;
        for (int i = 0, __end = Len - 1; i <= __end; i++)
          BitValue = (BitValue << 8) + Marshal.ReadByte(Value, Off + i);

        WriteInt64Value(ref frame, BitValue);
      }
    }

    /// <summary>
    /// The writer is picked by Field.Size, not by DataType. An unsigned 4-byte value is parsed as
    /// 64-bit and then cut to int, so 4000000000 keeps its bit pattern 0xEE6B2800.
    /// </summary>
    private static void ReadIntValue(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      switch (frame.Field.DataType)
      {
        case dtInt8:
        case dtInt16:
        case dtInt32:
        case dtInt64:
          switch (frame.Field.Size)
          {
            case 4:
              WriteInt32Value(ref frame, ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 2:
              WriteInt16Value(ref frame, (short)ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 1:
              WriteByteValue(ref frame, (byte)ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 8:
              WriteInt64Value(ref frame, ParseInt64(Self, Value, Off, Len));
              break;
          }
          break;
        case dtBoolean:
          // Booleans are stored as 16-bit -1 or 0, matching the 2 bytes SetFieldSize reserves.
          WriteInt16Value(ref frame, (short)(ParseInt32(ref frame, Self, Value, Off, Len) != 0 ? -1 : 0));
          break;
        case dtUInt16:
        case dtUInt32:
          switch (frame.Field.Size)
          {
            case 4:
              if (frame.Field.DataType == dtUInt32)
                WriteInt32Value(ref frame, (int)ParseInt64(Self, Value, Off, Len));
              else
                WriteInt32Value(ref frame, ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 2:
              WriteInt16Value(ref frame, (short)(ushort)ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 1:
              WriteByteValue(ref frame, (byte)ParseInt32(ref frame, Self, Value, Off, Len));
              break;
            case 8:
              WriteInt64Value(ref frame, ParseInt64(Self, Value, Off, Len));
              break;
          }
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 5460);
          break;
      }
    }

    /// <summary>
    /// For prepared or BIT values the integer is read at its native width of 1, 2, 4 or 8 bytes.
    /// Text is an optional '-' followed by decimal digits, with no check, so -42 gives 42 and then
    /// -42.
    /// </summary>
    private static int ParseInt32(ref ValueFrame frame, TMySQLRecordset Self, byte[] ValueArr, int ValueArrOff, int Len)
    {
      int End = ValueArrOff + Len;
      int Result = 0;
      if (Self.Prepared || frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_BIT)
      {
        switch (Len)
        {
          case 1:
            Result = Marshal.ReadByte(ValueArr, ValueArrOff);
            break;
          case 2:
            Result = Marshal.ReadInt16(ValueArr, ValueArrOff);
            break;
          case 4:
            Result = Marshal.ReadInt32(ValueArr, ValueArrOff);
            break;
          case 8:
            Result = (int)Marshal.ReadInt64(ValueArr, ValueArrOff);
            break;
          default:
            DelphiSystem.Assert("Assertion failure", SourceFile, 5320);
            break;
        }
      }
      else
      {
        bool IsNegative = ValueArr[ValueArrOff] == '-';
        int i;
        if (IsNegative)
          i = ValueArrOff + 1;
        else
          i = ValueArrOff;

        while (true)
        {
          if (i == End)
            break;
          byte c = ValueArr[i];

          Result = Result * 10 + (c - '0');
          i++;
        }

        if (IsNegative)
          Result = -Result;
      }

      return Result;
    }

    /// <summary>
    /// Same as ParseInt32 at 64 bits, except that the binary branch depends only on Prepared.
    /// </summary>
    private static long ParseInt64(TMySQLRecordset Self, byte[] ValueArr, int ValueArrOff, int Len)
    {
      int End = ValueArrOff + Len;
      long Result = 0;
      if (Self.Prepared)
      {
        switch (Len)
        {
          case 1:
            Result = Marshal.ReadByte(ValueArr, ValueArrOff);
            break;
          case 2:
            Result = Marshal.ReadInt16(ValueArr, ValueArrOff);
            break;
          case 4:
            Result = Marshal.ReadInt32(ValueArr, ValueArrOff);
            break;
          case 8:
            Result = Marshal.ReadInt64(ValueArr, ValueArrOff);
            break;
          default:
            DelphiSystem.Assert("Assertion failure", SourceFile, 5366);
            break;
        }
      }
      else
      {
        bool IsNegative = ValueArr[ValueArrOff] == '-';
        int i;
        if (IsNegative)
          i = ValueArrOff + 1;
        else
          i = ValueArrOff;

        while (true)
        {
          if (i == End)
            break;
          byte c = ValueArr[i];

          Result = Result * 10 + (c - '0');
          i++;
        }

        if (IsNegative)
          Result = -Result;
      }

      return Result;
    }

    /// <summary>
    /// The signed and unsigned helpers widen the native value before it is cut to the field size.
    /// </summary>
    private static void ReadIntValuePrep(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      switch (frame.Field.DataType)
      {
        case dtInt8:
        case dtInt16:
        case dtInt32:
        case dtInt64:
          switch (frame.Field.Size)
          {
            case 4:
              WriteInt32Value(ref frame, (int)ReadSignedPrep(Value, Off, Len));
              break;
            case 2:
              WriteInt16Value(ref frame, (short)ReadSignedPrep(Value, Off, Len));
              break;
            case 1:
              WriteByteValue(ref frame, (byte)ReadSignedPrep(Value, Off, Len));
              break;
            case 8:
              WriteInt64Value(ref frame, ReadSignedPrep(Value, Off, Len));
              break;
          }
          break;
        case dtBoolean:
          WriteInt16Value(ref frame, (short)(ReadSignedPrep(Value, Off, Len) != 0 ? -1 : 0));
          break;
        case dtUInt16:
        case dtUInt32:
          switch (frame.Field.Size)
          {
            case 4:
              WriteInt32Value(ref frame, (int)ReadUnsignedPrep(Value, Off, Len));
              break;
            case 2:
              WriteInt16Value(ref frame, (short)ReadUnsignedPrep(Value, Off, Len));
              break;
            case 1:
              WriteByteValue(ref frame, (byte)ReadUnsignedPrep(Value, Off, Len));
              break;
            case 8:
              WriteInt64Value(ref frame, ReadSignedPrep(Value, Off, Len));
              break;
          }
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 5528);
          break;
      }
    }

    /// <summary>
    /// The single byte is cast to sbyte so it is sign-extended; 0xFF gives -1.
    /// </summary>
    private static long ReadSignedPrep(byte[] ValueArr, int ValueArrOff, int Len)
    {
      long Result = 0;
      switch (Len)
      {
        case 1:
          Result = (sbyte)Marshal.ReadByte(ValueArr, ValueArrOff);
          break;
        case 2:
          Result = Marshal.ReadInt16(ValueArr, ValueArrOff);
          break;
        case 4:
          Result = Marshal.ReadInt32(ValueArr, ValueArrOff);
          break;
        case 8:
          Result = Marshal.ReadInt64(ValueArr, ValueArrOff);
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 5478);
          break;
      }

      return Result;
    }

    /// <summary>
    /// Values are zero-extended, so 0xFFFF gives 65535; 8-byte values are not handled here.
    /// </summary>
    private static uint ReadUnsignedPrep(byte[] ValueArr, int ValueArrOff, int Len)
    {
      uint Result = 0;
      switch (Len)
      {
        case 1:
          Result = Marshal.ReadByte(ValueArr, ValueArrOff);
          break;
        case 2:
          Result = (ushort)Marshal.ReadInt16(ValueArr, ValueArrOff);
          break;
        case 4:
          Result = (uint)Marshal.ReadInt32(ValueArr, ValueArrOff);
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 5490);
          break;
      }

      return Result;
    }

    /// <summary>
    /// Binary floats in prepared mode: a 4-byte single is widened to double, and 8 bytes are copied
    /// as is. Text is parsed by hand: up to 18 characters go into HighPart and up to 18 more into
    /// LowPart, DotPos marks the decimal point, and 'e' passes the rest to ParseExponent. The
    /// result is stored as the raw bits of a double.
    /// </summary>
    private static void ReadFloatValue(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      double Result;
      if (Self.Prepared && (frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_FLOAT || frame.FieldMySQLType == TMySqlFieldType.MYSQL_TYPE_DOUBLE))
      {
        switch (Len)
        {
          case 4:
            Result = BitConverter.ToSingle(Value, Off);
            WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits(Result));
            break;
          case 8:
            WriteInt64Value(ref frame, Marshal.ReadInt64(Value, Off));
            break;
          default:
            DelphiSystem.Assert("Float Len = " + SysUtils.IntToStr(Len), SourceFile, 5599);
            break;
        }

        return;
      }

      int Start = Off;
      int IntEnd;
      int End;
      int ParsedLen;
      // Beyond 18 characters the text is split, since 18 digits fit in a long; characters past the
      // 36th are ignored.
      if (Len > 18)
      {
        IntEnd = Start + 18 - 1;
        if (Len > 36)
          ParsedLen = 36;
        else
          ParsedLen = Len;

        End = Start + ParsedLen - 1;
      }
      else
      {
        IntEnd = Start + Len - 1;
        End = IntEnd;
        ParsedLen = Len;
      }

      bool IsNegative;
      if (Value[Start] == '-')
      {
        IsNegative = true;
        Start++;
      }
      else
      {
        IsNegative = false;
        if (Value[Start] == '+')
          Start++;
      }

      int DotPos = End;
      long HighPart = 0;
      // Example: "12.5" has length 4, so IntEnd and End are both Off+3. The digits give HighPart
      // 125 with DotPos at Off+2, and the last line returns 125 * 10^(2 - 3) = 12.5.
      for (int i = Start; i <= IntEnd; i++)
      {
        byte c = Value[i];
        if (c < '0' || c > '9')
        {
          if (DotPos == End && c == '.')
            DotPos = i;
          else if (c == 'e' || c == 'E')
          {
            // The exponent is reduced by the digits after the point: "1.5e2" has HighPart 15 and
            // one digit after the point, giving 15 * 10^(2 - 1) = 150.
            int Exponent = ParseExponent(Value, i + 1, Off + Len - i - 1);
            if (IsNegative)
            {
              if (DotPos == End)
                Result = (double)(-HighPart) * Borland.Vcl.Units.Math.IntPower(10d, Exponent);
              else
                Result = (double)(-HighPart) * Borland.Vcl.Units.Math.IntPower(10d, Exponent - (i - DotPos - 1));
            }
            else if (DotPos == End)
              Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent);
            else
              Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent - (i - DotPos - 1));

            WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits(Result));
            return;
          }
          else
            throw new EConvertError(SysUtils.Format(DelphiSystem.LoadResString(typeof(SysConst), "Borland.Vcl.SysConst:SInvalidFloat"), new object[] { Encoding.Default.GetString(Value, Start, ParsedLen) }));
        }
        else
          HighPart = HighPart * 10 + c - '0';
      }

      long LowPart = 0;
      for (int i = IntEnd + 1; i <= End; i++)
      {
        byte c = Value[i];
        if (c < '0' || c > '9')
        {
          if (DotPos == End && c == '.')
            DotPos = i;
          else if (c == 'e' || c == 'E')
          {
            int Exponent = ParseExponent(Value, i + 1, Off + Len - i - 1);
            if (IsNegative)
            {
              if (DotPos == End)
                Result = -((double)HighPart * Borland.Vcl.Units.Math.IntPower(1e18, Exponent) + (double)LowPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent));
              else
                Result = -((double)HighPart * Borland.Vcl.Units.Math.IntPower(1e18, Exponent - (i - DotPos - 1)) + (double)LowPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent - (i - DotPos - 1)));
            }
            else if (DotPos == End)
              Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(1e18, Exponent) + (double)LowPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent);
            else
              Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(1e18, Exponent - (i - DotPos - 1)) + (double)LowPart * Borland.Vcl.Units.Math.IntPower(10d, Exponent - (i - DotPos - 1));

            WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits(Result));
            return;
          }
          else
            throw new EConvertError(SysUtils.Format(DelphiSystem.LoadResString(typeof(SysConst), "Borland.Vcl.SysConst:SInvalidFloat"), new object[] { Encoding.Default.GetString(Value, Start, ParsedLen) }));
        }
        else
          LowPart = LowPart * 10 + c - '0';
      }

      // With a low part, HighPart is shifted past the low digits, LowPart is added, and the sum is
      // scaled back by the number of digits after DotPos.
      if (End != IntEnd)
      {
        if (LowPart == 0)
        {
          if (DotPos <= IntEnd)
            Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, DotPos - Start - (IntEnd - Start));
          else if (DotPos == End)
            Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, ParsedLen - (IntEnd - Start));
          else
            Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, DotPos - IntEnd - 1);
        }
        else
          Result = ((double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, End - IntEnd) + (double)LowPart) * Borland.Vcl.Units.Math.IntPower(10d, -(End - DotPos));
      }
      else
        Result = (double)HighPart * Borland.Vcl.Units.Math.IntPower(10d, DotPos - IntEnd);

      if (IsNegative)
        Result = -Result;

      WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits(Result));
    }

    /// <summary>
    /// Reads an optional sign and then the decimal digits in the count bytes starting at off; "-3"
    /// gives -3.
    /// </summary>
    private static int ParseExponent(byte[] buffer, int off, int count)
    {
      int End = off + count;
      bool IsNegative;
      if (buffer[off] == '-')
      {
        IsNegative = true;
        off++;
      }
      else
      {
        IsNegative = false;
        if (buffer[off] == '+')
          off++;
      }

      int Result = 0;
      for (int i = off, __end = End - 1; i <= __end; i++)
      {
        if (buffer[off] < '0' || buffer[off] > '9')
          throw new EConvertError(SysUtils.Format(DelphiSystem.LoadResString(typeof(SysConst), "Borland.Vcl.SysConst:SInvalidInteger"), new object[] { Encoding.Default.GetString(buffer, off, count) }));

        Result = Result * 10 + buffer[i] - '0';
      }

      if (IsNegative)
        Result = -Result;

      return Result;
    }

    private static void ReadFloatValuePrep(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      if (!Self.Prepared)
        DelphiSystem.Assert("Assertion failure", SourceFile, 5724);

      // A 4-byte single is widened to double; an 8-byte double is copied bit for bit.
      switch (Len)
      {
        case 4:
          double Result = BitConverter.ToSingle(Value, Off);
          WriteInt64Value(ref frame, BitConverter.DoubleToInt64Bits(Result));
          break;
        case 8:
          WriteInt64Value(ref frame, Marshal.ReadInt64(Value, Off));
          break;
        default:
          DelphiSystem.Assert("Float Len = " + SysUtils.IntToStr(Len), SourceFile, 5737);
          break;
      }
    }

    /// <summary>
    /// The text is parsed as a double, with '.' replaced by the local separator, then multiplied by
    /// 10000 and rounded into an int64, the fixed-point layout of Currency; "12.3456" gives 123456,
    /// and the checked cast throws on overflow.
    /// </summary>
    private static void ReadCurrencyValue(ref ValueFrame frame, ref ThisRec rec)
    {
      double Value;
      if (rec.CorrectDecimalSeparator)
      {
        string Str = rec.API._mysql_fetch_value_str(frame.row, (uint)frame.FieldIdx);
        StringBuilder sb = new StringBuilder(Str);
        sb.Replace(".", SysUtils.DecimalSeparator);
        Value = SysUtils.StrToFloat(sb.ToString());
      }
      else
        Value = SysUtils.StrToFloat(rec.API._mysql_fetch_value_str(frame.row, (uint)frame.FieldIdx));

      WriteInt64Value(ref frame, checked((long)System.Math.Round(Value * 10000d)));
    }

    /// <summary>
    /// The text is parsed into a TBcd and normalized to the field's precision, capped at 60, and
    /// its scale. Precision, SignSpecialPlaces and 32 fraction bytes are then written, filling the
    /// 34-byte slot SetFieldSize reserves.
    /// </summary>
    private static void ReadBcdValue(ref ValueFrame frame, ref ThisRec rec)
    {
      TBcd Bcd;
      TBcd NormalizedBcd = default(TBcd);
      NormalizedBcd.__Initialize__();
      if (rec.CorrectDecimalSeparator)
      {
        string Str = rec.API._mysql_fetch_value_str(frame.row, (uint)frame.FieldIdx);
        StringBuilder sb = new StringBuilder(Str);
        sb.Replace(".", SysUtils.DecimalSeparator);
        Bcd = FMTBcd.StrToBcd(sb.ToString());
      }
      else
        Bcd = FMTBcd.StrToBcd(rec.API._mysql_fetch_value_str(frame.row, (uint)frame.FieldIdx));

      int Precision = frame.Field.Length;
      if (Precision >= 61)
        Precision = 60;

      FMTBcd.NormalizeBcd(Bcd, out NormalizedBcd, (ushort)Precision, frame.Field.Scale);
      int Offset = frame.Field.Offset;
      frame.ValueBuff[Offset] = NormalizedBcd.Precision;
      frame.ValueBuff[Offset + 1] = NormalizedBcd.SignSpecialPlaces;
      for (int i = 0; i < 32; i++)
        frame.ValueBuff[Offset + i + 2] = NormalizedBcd.get_Fraction(i);
    }

    private static void ReadStringValue(ref ThisRec rec, TMySQLRecordset Self, ref ValueFrame frame)
    {
      // The value, clipped by GetValueLength, is copied into the fixed slot at the field offset.
      int Len = GetValueLength(ref frame, Self);
      if ((frame.Field as TMySQLFieldDesc).IsBinary && frame.Field.DataType != dtString && frame.Field.DataType != dtExtString)
        rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, frame.ValueBuff, frame.Field.Offset, Len);
      else
        rec.API._mysql_fetch_value_to_str(frame.row, (uint)frame.FieldIdx, frame.ValueBuff, frame.Field.Offset, Len);
    }

    private static void ReadExtStringValue(ref ThisRec rec, TMySQLRecordset Self, ref ValueFrame frame)
    {
      if ((frame.Field as TMySQLFieldDesc).IsBinary && frame.Field.DataType != dtString && frame.Field.DataType != dtExtString)
        DelphiSystem.Assert("Assertion failure", SourceFile, 5924);

      // A null value stores a zero pointer. Otherwise a StringHeap buffer of Len + 1 bytes gets
      // the value and a terminating zero, and its address goes into the slot.
      if (Self.FNulls[frame.Field.FieldNo - 1] != 0)
        WritePointerValue(ref frame, IntPtr.Zero);
      else
      {
        int Len = GetValueLength(ref frame, Self);
        IntPtr Buf = Self.StringHeap.NewBuf(Len + 1);
        rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, Buf, Len);
        Marshal.WriteByte(Buf, Len, 0);
        WritePointerValue(ref frame, Buf);
      }
    }

    /// <summary>
    /// The UTF-8 bytes are collected in the reusable rec.UTF8Buff, then decoded into the slot with
    /// the terminator, limited by Field.Size; a Size of 22 holds 10 units plus the terminator.
    /// </summary>
    private static void ReadWideStringValue(ref ThisRec rec, TMySQLRecordset Self, ref ValueFrame frame)
    {
      int Len = GetValueLength(ref frame, Self);
      if (Len + 1 > (rec.UTF8Buff != null ? rec.UTF8Buff.Length : 0))
        Array.Resize(ref rec.UTF8Buff, Len + 1);

      if (Len > 0)
      {
        if ((frame.Field as TMySQLFieldDesc).IsBinary && frame.Field.DataType != dtString && frame.Field.DataType != dtExtString)
          rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, rec.UTF8Buff, 0, Len);
        else
          rec.API._mysql_fetch_value_to_str(frame.row, (uint)frame.FieldIdx, rec.UTF8Buff, 0, Len);
      }

      Utf8ToUnicode(frame.ValueBuff, (uint)frame.Field.Offset, frame.Field.Size, rec.UTF8Buff, 0, (uint)Len, true);
    }

    private static void ReadExtWideStringValue(ref ThisRec rec, TMySQLRecordset Self, ref ValueFrame frame)
    {
      if ((frame.Field as TMySQLFieldDesc).IsBinary)
      {
        ushort DataType = frame.Field.DataType;
        if (DataType != dtString && DataType != dtExtString && DataType != dtWideString && DataType != dtExtWideString)
          DelphiSystem.Assert("Field.DataType = " + SysUtils.IntToStr((int)frame.Field.DataType) + "\r\n" + "Field.Name = " + frame.Field.Name, SourceFile, 5961);
      }

      // A null value stores a zero pointer; otherwise the UTF-8 value is decoded into a StringHeap
      // buffer and its address is stored.
      if (Self.FNulls[frame.Field.FieldNo - 1] != 0)
        WritePointerValue(ref frame, IntPtr.Zero);
      else
      {
        int Len = GetValueLength(ref frame, Self);
        if (Len + 1 > (rec.UTF8Buff != null ? rec.UTF8Buff.Length : 0))
          Array.Resize(ref rec.UTF8Buff, Len + 1);

        if (Len > 0)
          rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, rec.UTF8Buff, 0, Len);

        IntPtr Buf = Utf8ToUnicodeBuf(Self, ref rec, rec.UTF8Buff, 0, (uint)Len);
        WritePointerValue(ref frame, Buf);
      }
    }

    /// <summary>
    /// A new blob is created for every value, empty ones included. Non-Unicode data is written
    /// straight from the client library's value pointer; Unicode memos are decoded into rec.wsBuff,
    /// pinned only while Blob.Write reads it. The blob's handle goes into the record slot.
    /// </summary>
    private static void ReadBlobValue(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      TBlob Blob = CreateBlob(Self, frame.Field);
      int Len = Self.FValueBuffLen[frame.FieldIdx];
      int Off;
      byte[] Value = rec.API._mysql_fetch_value_arr(frame.row, (uint)frame.FieldIdx, out Off, Len);
      if (Len > 0)
      {
        IntPtr Ptr;
        if (!Blob.IsUnicode)
        {
          if (Self.Prepared)
            Ptr = rec.API._mysql_stmt_fetch_value_ptr(Self.FCommand.Fstmt, (uint)frame.FieldIdx);
          else
            Ptr = rec.API._mysql_fetch_value_ptr(Self.FCommand.FSQLResult, frame.row, (uint)frame.FieldIdx);

          Blob.Write(0, (uint)Len, Ptr);
        }
        else
        {
          int BufLen = Len + 1 << 1;
          if (BufLen > (rec.wsBuff != null ? rec.wsBuff.Length : 0))
            Array.Resize(ref rec.wsBuff, BufLen);

          Len = (int)Utf8ToUnicode(rec.wsBuff, 0, (uint)BufLen, Value, (uint)Off, (uint)Len, false);
          GCHandle Handle = GCHandle.Alloc(rec.wsBuff, GCHandleType.Pinned);
          try
          {
            Ptr = Marshal.UnsafeAddrOfPinnedArrayElement(rec.wsBuff, 0);
            Blob.Write(0, (uint)Len, Ptr);
          }
          finally
          {
            Handle.Free();
          }
        }

        TBlobUtils.SetModified(null, Blob, false);
      }

      WritePointerValue(ref frame, (IntPtr)Blob.GCHandle);
    }

    private static void ReadBytesValue(ref ThisRec rec, TMySQLRecordset Self, ref ValueFrame frame)
    {
      // The bytes go to Offset + 2 and their count into the 2-byte prefix at Offset, matching the
      // 2 + Length size from SetFieldSize.
      int Len = GetValueLength(ref frame, Self);
      rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, frame.ValueBuff, frame.Field.Offset + 2, Len);
      WriteInt16Value(ref frame, (short)Len);
    }

    private static void ReadExtBytesValue(ref ThisRec rec, ref ValueFrame frame, TMySQLRecordset Self)
    {
      // A null value stores a zero pointer; otherwise a StringHeap buffer holds a 2-byte length
      // followed by the bytes, and its address is stored.
      if (Self.FNulls[frame.Field.FieldNo - 1] != 0)
        WritePointerValue(ref frame, IntPtr.Zero);
      else
      {
        int Len = GetValueLength(ref frame, Self);
        IntPtr Buf = Self.StringHeap.NewBuf(Len + 2);
        rec.API._mysql_fetch_value_to_buff(frame.row, (uint)frame.FieldIdx, (IntPtr)((long)Buf + 2), Len);
        WritePointerValue(ref frame, Buf);
        Marshal.WriteInt16(Buf, (short)Len);
      }
    }

    /// <summary>
    /// A null row means the end or an error: Check raises on an error, otherwise FreeResult(true,
    /// true) finishes the result and fetches the next. Otherwise row memory comes from
    /// AllocRowData, the values are read in, and the row is counted.
    /// </summary>
    private static bool FetchRow(TMySQLRecordset Self, ref ThisRec rec, ref IntPtr pData)
    {
      object row = rec.API._mysql_fetch_row(Self.FCommand.FSQLResult);
      bool Result = row != null;
      if (!Result)
      {
        Self.Check();
        Self.FreeResult(true, true);
      }
      else
      {
        pData = AllocRowData(ref rec, Self, pData);
        ReadRowValues(ref rec, Self, ref pData, row);
        rec.RowsObtained = rec.RowsObtained + 1;
      }

      return Result;
    }

    /// <summary>
    /// Binds each field's null byte, and the value of non-block fields, straight into the new row
    /// memory, binds again with mysql_stmt_bind_result, and fetches. MYSQL_NO_DATA sets fsEof and
    /// finishes the result. Truncation is let through because block values are completed later,
    /// blobs piece by piece through _mysql_stmt_fetch_column in ConvertFetchedValues.
    /// </summary>
    private static bool FetchRowPrep(ref ThisRec rec, TMySQLRecordset Self, ref IntPtr pData)
    {
      int Status = 0;
      bool Result = false;
      IntPtr OldData = pData;
      try
      {
        pData = AllocRowData(ref rec, Self, pData);
        for (int i = 0, __end = Self.FFields.Count - 1; i <= __end; i++)
          BindFetchField(Self, pData, Self.FFields[i], ref Self.FFetchBnd[i]);

        Self.FCommand.FConnection.CheckStmt(Self.FCommand.Fstmt, Self.FCommand.FConnection.FMySQLAPI._mysql_stmt_bind_result(Self.FCommand.Fstmt, Self.FFetchBnd), Self.Component);
        Status = rec.API.mysql_stmt_fetch(Self.FCommand.Fstmt);
        Result = !(Status == MYSQL_NO_DATA);
      }
      finally
      {
        // When no row came back and none was allocated before this call, pData is reset to zero so
        // Fetch sees that the call read no rows.
        if (!Result && OldData == IntPtr.Zero)
          pData = IntPtr.Zero;
      }

      if (!Result)
      {
        Self.FFetchState = TMySQLFetchState.fsEof;
        Self.FreeResult(false, true);
      }
      else
      {
        if (Status != MYSQL_DATA_TRUNCATED)
          Self.FCommand.CheckStmt(Status);

        ConvertFetchedValues(ref rec, pData, Self);
        rec.RowsObtained = rec.RowsObtained + 1;
      }

      return Result;
    }

    private static void BindFetchField(TMySQLRecordset Self, IntPtr pData, TFieldDesc FieldDesc, ref MYSQL_BIND pBnd)
    {
      if (!(pData != IntPtr.Zero))
        DelphiSystem.Assert("Assertion failure", SourceFile, 6206);

      // is_null points at the record's null byte for the field, so the library writes null flags
      // straight into the indicator area.
      pBnd.is_null = (IntPtr)((long)pData + Self.DataSize + (FieldDesc.FieldNo - 1 << 0));
      if (!MyClasses.IsNeedFetchBlock(Self.GetCorrectedDataType(FieldDesc)))
      {
        pBnd.buffer = (IntPtr)((long)pData + FieldDesc.Offset);
        pBnd.length = IntPtr.Zero;
      }
    }

    /// <summary>
    /// After a prepared fetch, moves block-held values into the record and fixes direct ones.
    /// BlockOffset walks the block in the same order and steps that InitFetchBind used, so each
    /// block field finds its 4-byte length and value. Int8 and Boolean were fetched as single bytes
    /// and are widened in place to 16 bits.
    /// </summary>
    private static void ConvertFetchedValues(ref ThisRec rec, IntPtr pData, TMySQLRecordset Self)
    {
      BlockValueFrame frame = new BlockValueFrame();
      byte[] WideBuf = null;
      int BlockOffset = 0;
      for (int i = 0, __end = Self.FieldCount - 1; i <= __end; i++)
      {
        frame.Field = Self.Fields[i];
        frame.pValue = (IntPtr)((long)pData + frame.Field.Offset);
        ushort DataType = frame.Field.DataType;
        if (MyClasses.IsNeedFetchBlock(Self.GetCorrectedDataType(frame.Field)))
        {
          frame.pFetchBlockLen = (IntPtr)((long)Self.FFetchBlock + BlockOffset);
          frame.pFetchBlockValue = (IntPtr)((long)frame.pFetchBlockLen + 4);
          uint Len;
          switch (DataType)
          {
            case dtWideString:
              if (Self.GetNull((ushort)(i + 1), pData))
                Marshal.WriteIntPtr(frame.pValue, IntPtr.Zero);
              else
              {
                Len = (uint)Marshal.ReadInt32(frame.pFetchBlockLen);
                Array.Resize(ref WideBuf, (int)(frame.Field.Length + 1u << 1));
                Len = Utf8ToUnicode(WideBuf, 0, frame.Field.Size, Self.FFetchBlockArr, (uint)(BlockOffset + 4), Len, true);
                Marshal.Copy(WideBuf, 0, frame.pValue, (int)Len);
              }
              break;
            case dtExtString:
            case dtExtWideString:
              if (Self.GetNull((ushort)(i + 1), pData))
                Marshal.WriteIntPtr(frame.pValue, IntPtr.Zero);
              else if (DataType == dtExtString)
                Marshal.WriteIntPtr(frame.pValue, Self.StringHeap.AllocStr(frame.pFetchBlockValue, Self.TrimFixedChar, -1));
              else
              {
                Len = (uint)Marshal.ReadInt32(frame.pFetchBlockLen);
                IntPtr Buf = Utf8ToUnicodeBuf(Self, ref rec, Self.FFetchBlockArr, (uint)(BlockOffset + 4), Len);
                Marshal.WriteIntPtr(frame.pValue, Buf);
              }
              break;
            case dtBlob:
            case dtMemo:
            case dtWideMemo:
              TBlob Blob = CreateBlob(Self, frame.Field);
              if (!Self.GetNull((ushort)(i + 1), pData))
              {
                Len = (uint)Marshal.ReadInt32(frame.pFetchBlockLen);
                if (Len > 0)
                {
                  IntPtr Ptr = frame.pFetchBlockValue;
                  uint Offset = 0;
                  uint PieceLen;
                  // Blob data is taken in pieces of at most DefaultPieceSize; the first piece
                  // comes from the block, and later ones are fetched with _mysql_stmt_fetch_column
                  // at the growing Offset. A length of 2.5 pieces takes three passes.
                  do
                  {
                    if (Blob.IsUnicode)
                    {
                      if ((int)Len > (rec.UTF8Buff != null ? rec.UTF8Buff.Length : 0))
                        Array.Resize(ref rec.UTF8Buff, (int)Len);
                    }

                    if (Len > (uint)MemData.DefaultPieceSize)
                      PieceLen = (uint)MemData.DefaultPieceSize;
                    else
                      PieceLen = Len;

                    if (Blob.IsUnicode)
                      Marshal.Copy(Ptr, rec.UTF8Buff, (int)Offset, (int)PieceLen);
                    else
                      Blob.Write(Offset, PieceLen, Ptr);

                    Offset += PieceLen;
                    Len -= PieceLen;
                    if (Len > 0)
                      rec.API._mysql_stmt_fetch_column(Self.FCommand.Fstmt, ref Self.FFetchBnd, (uint)i, Offset);
                  }
                  while (Len > 0);

                  TBlobUtils.SetModified(null, Blob, false);
                }
              }

              Marshal.WriteInt32(frame.pValue, (int)(IntPtr)Blob.GCHandle);
              break;
            case dtDate:
            case dtTime:
            case dtDateTime:
              if (!Self.GetNull((ushort)(i + 1), pData))
              {
                MYSQL_TIME Time = (MYSQL_TIME)Marshal.PtrToStructure(frame.pFetchBlockValue, typeof(MYSQL_TIME));
                TDateTime Value;
                // NONE and ERROR time types and DATETIME values that fail to encode go through
                // SetZeroDate, so they follow the FNullForZeroDate rule.
                switch (Time.time_type)
                {
                  case MYSQL_TIMESTAMP_NONE:
                  case MYSQL_TIMESTAMP_ERROR:
                    SetZeroDate(pData, Self, i);
                    break;
                  case MYSQL_TIMESTAMP_DATE:
                    Value = SysUtils.EncodeDate((ushort)Time.year, (ushort)Time.month, (ushort)Time.day);
                    Marshal.WriteInt64(frame.pValue, BitConverter.DoubleToInt64Bits((double)Value));
                    break;
                  case MYSQL_TIMESTAMP_DATETIME:
                    if (DateUtils.TryEncodeDateTime((ushort)Time.year, (ushort)Time.month, (ushort)Time.day, (ushort)Time.hour, (ushort)Time.minute, (ushort)Time.second, (ushort)Time.second_part, out Value))
                      Marshal.WriteInt64(frame.pValue, BitConverter.DoubleToInt64Bits((double)Value));
                    else
                      SetZeroDate(pData, Self, i);
                    break;
                  case MYSQL_TIMESTAMP_TIME:
                    Value = SysUtils.EncodeTime((ushort)Time.hour, (ushort)Time.minute, (ushort)Time.second, (ushort)Time.second_part);
                    Marshal.WriteInt64(frame.pValue, BitConverter.DoubleToInt64Bits((double)Value));
                    break;
                }
              }
              break;
            case dtFloat:
            case dtBCD:
              if (!Self.GetNull((ushort)(i + 1), pData))
                ReadFloatFromBlock(ref rec, ref frame, DataType);
              break;
            case dtFMTBCD:
              if (!Self.GetNull((ushort)(i + 1), pData))
                ReadBcdFromBlock(ref rec, ref frame);
              break;
            default:
              DelphiSystem.Assert("Assertion failure", SourceFile, 6513);
              break;
          }

          // The Assert requires the walk to stay inside the FFetchBlockSize total set up in
          // AllocFetchBlock.
          MyClasses.IncFetchBlockOffset(ref BlockOffset, frame.Field);
          if (BlockOffset > Self.FFetchBlockSize)
            DelphiSystem.Assert("Assertion failure", SourceFile, 6516);
        }
        else if (DataType == dtInt8)
        {
          // The byte is cast to sbyte before widening, so 0xFF becomes -1 as a 16-bit value.
          short Int8Value = (sbyte)Marshal.ReadByte(frame.pValue);
          Marshal.WriteInt16(frame.pValue, Int8Value);
        }
        else if (DataType == dtBoolean)
        {
          // Any nonzero byte becomes 16-bit -1, the same Boolean form the text readers write.
          short BoolValue = Marshal.ReadByte(frame.pValue);
          Marshal.WriteInt16(frame.pValue, (short)(BoolValue != 0 ? -1 : 0));
        }
      }
    }

    private static void SetZeroDate(IntPtr pData, TMySQLRecordset Self, int FieldIdx)
    {
      // With FNullForZeroDate the field's null byte is set; otherwise ZeroDate's bits go into the
      // record slot.
      if (Self.FNullForZeroDate)
        Self.SetNull((ushort)(FieldIdx + 1), pData, true);
      else
        Marshal.WriteInt64((IntPtr)((long)pData + Self.Fields[FieldIdx].Offset), BitConverter.DoubleToInt64Bits((double)MyClasses.ZeroDate));
    }

    /// <summary>
    /// The block holds the decimal as text of the given length. It is parsed with the local
    /// separator, then stored as double bits for dtFloat or as a Currency value scaled by 10000 for
    /// dtBCD.
    /// </summary>
    private static void ReadFloatFromBlock(ref ThisRec rec, ref BlockValueFrame frame, ushort DataType)
    {
      int Len = Marshal.ReadInt32(frame.pFetchBlockLen);
      byte[] Buf = new byte[Len];
      Marshal.Copy(frame.pFetchBlockValue, Buf, 0, Len);
      string Str = Encoding.Default.GetString(Buf);
      double Value;
      if (rec.CorrectDecimalSeparator)
      {
        StringBuilder sb = new StringBuilder(Str);
        sb.Replace(".", SysUtils.DecimalSeparator);
        Value = SysUtils.StrToFloat(sb.ToString());
      }
      else
        Value = SysUtils.StrToFloat(Str);

      switch (DataType)
      {
        case dtFloat:
          Marshal.WriteInt64(frame.pValue, BitConverter.DoubleToInt64Bits(Value));
          break;
        case dtBCD:
          Marshal.WriteInt64(frame.pValue, checked((long)System.Math.Round(Value * 10000d)));
          break;
        default:
          DelphiSystem.Assert("Assertion failure", SourceFile, 6263);
          break;
      }
    }

    /// <summary>
    /// Parses the block text into a TBcd, normalizes it to the field's Length and Scale, and writes
    /// the same 34-byte layout that ReadBcdValue produces.
    /// </summary>
    private static void ReadBcdFromBlock(ref ThisRec rec, ref BlockValueFrame frame)
    {
      TBcd Bcd;
      TBcd NormalizedBcd = default(TBcd);
      NormalizedBcd.__Initialize__();
      int Len = Marshal.ReadInt32(frame.pFetchBlockLen);
      byte[] Buf = new byte[Len];
      Marshal.Copy(frame.pFetchBlockValue, Buf, 0, Len);
      string Str = Encoding.Default.GetString(Buf);
      if (rec.CorrectDecimalSeparator)
      {
        StringBuilder sb = new StringBuilder(Str);
        sb.Replace(".", SysUtils.DecimalSeparator);
        Bcd = FMTBcd.StrToBcd(sb.ToString());
      }
      else
        Bcd = FMTBcd.StrToBcd(Str);

      FMTBcd.NormalizeBcd(Bcd, out NormalizedBcd, frame.Field.Length, frame.Field.Scale);
      Marshal.WriteByte(frame.pValue, 0, NormalizedBcd.Precision);
      Marshal.WriteByte(frame.pValue, 1, NormalizedBcd.SignSpecialPlaces);
      for (int i = 0; i < 32; i++)
        Marshal.WriteByte(frame.pValue, i + 2, NormalizedBcd.get_Fraction(i));
    }

    /// <summary>
    /// The direct API fetches a row object and reads it with ReadRowValues, as the text path does.
    /// Both MYSQL_NO_DATA and MYSQL_DATA_TRUNCATED end fetching here.
    /// </summary>
    private static bool FetchRowDirect(ref ThisRec rec, TMySQLRecordset Self, ref IntPtr pData)
    {
      Self.FCommand.FConnection.CheckStmt(Self.FCommand.Fstmt, Self.FCommand.FConnection.FMySQLAPI._mysql_stmt_bind_result(Self.FCommand.Fstmt, Self.FFetchBnd), Self.Component);
      object row;
      int Status = rec.API._mysql_stmt_fetch(Self.FCommand.Fstmt, out row);
      bool Result = !(Status == MYSQL_NO_DATA || Status == MYSQL_DATA_TRUNCATED);
      if (!Result)
      {
        Self.FFetchState = TMySQLFetchState.fsEof;
        Self.FreeResult(false, true);
      }
      else
      {
        Self.FCommand.CheckStmt(Status);
        pData = AllocRowData(ref rec, Self, pData);
        ReadRowValues(ref rec, Self, ref pData, row);
        rec.RowsObtained = rec.RowsObtained + 1;
      }

      return Result;
    }

    /// <summary>
    /// Copies values from the first fetched record into the command's output parameters: output and
    /// input-output ones from the column named '@' plus the parameter name, a result parameter from
    /// the first column. Large-data parameters get blob contents or, for an Ext string column, its
    /// ANSI text. Finally FCanReadParams is set and FReadParams runs if assigned.
    /// </summary>
    private static void ReadOutParams(TMySQLRecordset Self)
    {
      IntPtr RecBuf = IntPtr.Zero;
      object Value = null;
      // The first record is copied into a temporary buffer that the finally block frees.
      Self.AllocRecBuf(ref RecBuf);
      try
      {
        Self.BlockMan.GetRecord(Self.FirstItem, RecBuf);
        for (int i = 0, __end = Self.FCommand.Params.Count - 1; i <= __end; i++)
        {
          TParamDesc Param = Self.FCommand.Params[i];
          TFieldDesc Field;
          if (!MyClasses.IsLargeDataTypeUsed(Param))
          {
            TParamDirection Direction = Param.GetParamType();
            if (Direction == TParamDirection.pdOutput || Direction == TParamDirection.pdInputOutput)
            {
              Field = Self.FindField("@" + Param.GetName());
              if (Field != null && !MyClasses.IsLargeDataTypeUsed(Param))
              {
                Self.GetFieldAsVariant(Field.FieldNo, RecBuf, ref Value);
                Param.Value = Value;
              }
            }
            else if (Direction == TParamDirection.pdResult)
            {
              Self.GetFieldAsVariant(1, RecBuf, ref Value);
              Param.Value = Value;
            }
          }
          else
          {
            TParamDirection Direction = Param.GetParamType();
            if (Direction >= TParamDirection.pdOutput && Direction <= TParamDirection.pdResult)
            {
              if (Param.GetParamType() == TParamDirection.pdResult)
                Field = Self.Fields[0];
              else
                Field = Self.FindField("@" + Param.GetName());

              // Only blob types and dtExtString can feed large-data parameters; any other column
              // type throws.
              switch (Field.DataType)
              {
                case dtBlob:
                case dtMemo:
                case dtWideMemo:
                  TSharedObject Obj = Self.GetObject(Field.FieldNo, RecBuf);
                  (Param.GetObject() as TBlob).Assign(Obj as TBlob);
                  break;
                case dtExtString:
                  IntPtr Ptr = Marshal.ReadIntPtr(RecBuf, Field.Offset);
                  ushort ParamType = Param.GetDataType();
                  if (ParamType == dtBlob || ParamType == dtMemo || ParamType == dtWideMemo)
                  {
                    (Param.GetObject() as TBlob).Clear();
                    (Param.GetObject() as TBlob).AsString = Marshal.PtrToStringAnsi(Ptr);
                  }
                  else
                    Param.Value = Marshal.PtrToStringAnsi(Ptr);
                  break;
                default:
                  throw new System.Exception(DelphiSystem.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SDataTypeNotSupported"));
              }
            }
          }
        }
      }
      finally
      {
        Self.FreeRecBuf(RecBuf);
      }

      Self.FCommand.FCanReadParams = true;
      if (Self.FCommand.FReadParams != null)
        Self.FCommand.FReadParams();
    }


#endregion Fetch helpers
  }
}
