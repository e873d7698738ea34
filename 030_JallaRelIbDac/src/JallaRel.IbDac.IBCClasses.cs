/*
 * Manages one native database attachment through the IBCCall client API. It builds a connection
 * parameter block from the user name, password, charset, role and the Params list, then attaches,
 * creates or drops the database, and turns positive status codes into EIBCError exceptions. The
 * attachment handle lives in an unmanaged pointer-sized cell that native calls write into and that
 * AssignConnect or SetDatabaseHandle can fill from another connection. After attaching, the client
 * SQL dialect is capped by the database dialect, and a catalog query run in an internal
 * transaction reads the charset id and bytes per character. Server version, read-only state and
 * server kind are read lazily and cached until FlushProps clears them.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.IbDac.Units;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
  [TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
  public partial class TGDSConnection : TCRConnection
  {
    /// <summary>
    /// Property ids handled by SetProp and GetProp; any other id is passed to the base class.
    /// </summary>
    internal const int prCharset = 50;
    internal const int prEnableBCD = 52;
    internal const int prEnableFMTBCD = 53;
    internal const int prUseUnicode = 54;
    internal const int prRole = 55;
    internal const int prSQLDialect = 56;
    internal const int prClientSQLDialect = 57;
    internal const int prReadOnly = 58;
    internal const int prCharLength = 59;
    internal const int prOptimizedNumerics = 60;

    /// <summary>
    /// Growth step for the parameter block buffer: CheckDPBSize always rounds the buffer up to a
    /// multiple of this size.
    /// </summary>
    private const int CP_SIZE = 2048;

    internal string FDatabase;
    /// <summary>
    /// Points to unmanaged memory holding the handle itself, so native calls can write the handle
    /// in place; read it through GetDatabaseHandle.
    /// </summary>
    internal IntPtr FDatabaseHandle;
    /// <summary>
    /// True when this object owns the attachment and must detach it itself; false for a handle
    /// taken from outside through SetDatabaseHandle.
    /// </summary>
    internal bool FNativeHandle;
    internal byte[] FDPB;
    /// <summary>
    /// Bytes of FDPB actually in use; the array may be longer because it grows in CP_SIZE steps.
    /// </summary>
    internal int FDPBLength;
    internal IntPtr FStatusVector;
    internal int FLastError;
    internal string FRole;
    internal int FDBSQLDialect;
    internal int FSQLDialect;
    internal bool FReadOnly;
    /// <summary>
    /// Set once FReadOnly has been read from FDatabaseInfo; FlushProps clears it so the next read
    /// asks the server again.
    /// </summary>
    internal bool FReadOnlyCahed;
    internal bool FIsFBServerCached;
    internal bool FIsFBServer;
    internal bool FEnableBCD;
    internal bool FEnableFMTBCD;
    internal bool FOptimizedNumerics;
    internal string FCharset;
    internal ushort FCharsetId;
    internal ushort FCharLength;
    internal ushort FDBCharLength;
    /// <summary>
    /// True while FCharLength should come from the database query rather than from a value set
    /// through prCharLength.
    /// </summary>
    internal bool FQueryCharLength;
    internal bool FUseUnicode;
    internal TStrings FParams;
    /// <summary>
    /// Set by every change that affects the parameter block; Connect rebuilds FDPB only while this
    /// is true.
    /// </summary>
    internal bool FParamsChanged;
    internal TGDSTransaction FInternalTransaction;
    internal TGDSTransaction FDefaultTransaction;
    internal TGDSDatabaseInfo FDatabaseInfo;
    internal int FMajorServerVersion;
    /// <summary>
    /// A value of -1 means the version string has not been parsed yet; 0 in FMajorServerVersion
    /// means the same.
    /// </summary>
    internal int FMinorServerVersion;

    /// <summary>
    /// Allocates the unmanaged status vector and handle cell, and hooks the Params list events so
    /// that edits are refused while connected and mark the block for rebuilding.
    /// </summary>
    public TGDSConnection()
    {
      // Status vector of 20 ISC_STATUS (pointer-sized) entries filled by every native call. The handle cell is a pointer-sized
      // slot the client library writes into.
      FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
      FDatabaseHandle = Marshal.AllocHGlobal(IntPtr.Size);
      Marshal.WriteIntPtr(FDatabaseHandle, IntPtr.Zero);
      FDPB = new byte[0];
      FParams = new TStringList();
      FParamsChanged = true;
      (FParams as TStringList).OnChange = ParamsChange;
      (FParams as TStringList).OnChanging = ParamsChanging;
      FDatabaseInfo = new TGDSDatabaseInfo();
      FDatabaseInfo.Owner = this;
      FQueryCharLength = true;
      FNativeHandle = true;
      FSQLDialect = 3;
      // Starts all cached server facts in their unread state; the client dialect defaults to 3.
      FlushProps();
    }

    public override void Destroy()
    {
      // Disposed_ guards against freeing the unmanaged memory twice.
      if (!Disposed_)
      {
        // Must run before the handle cell is freed, because detaching reads that cell.
        Disconnect();
        if (FParams != null)
          FParams.Free();
        if (FDatabaseInfo != null)
          FDatabaseInfo.Free();
        if (FInternalTransaction != null)
          FInternalTransaction.Free();
        FDPB = new byte[0];
        Marshal.FreeHGlobal(FDatabaseHandle);
        Marshal.FreeHGlobal(FStatusVector);
        base.Destroy();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Any positive status from a native call is a failure; the details are read from
    /// FStatusVector.
    /// </summary>
    public virtual void Check(int Status)
    {
      if (Status > 0)
        IBCError(ref FStatusVector, true, Component);
    }

    /// <summary>
    /// Reads the SQL code and message from the status vector, records the code in FLastError, then
    /// throws an EIBCError carrying the component. The throw is caught at once so DoError can see
    /// the exception and decide through Fail whether to rethrow it or replace it with
    /// SysUtils.Abort.
    /// </summary>
    public void IBCError(ref IntPtr StatusVector, bool UseCallback, object Component)
    {
      string Message = "";
      string SQLState = "";
      int ErrorCode = 0;

      int SQLCode = IBCCall.isc_sqlcode(StatusVector);
      IBCCall.GetIBError(SQLCode, ref ErrorCode, ref StatusVector, ref Message, ref SQLState);
      FLastError = SQLCode;

      try
      {
        throw new EIBCError(FLastError, ErrorCode, Message, SQLState);
      }
      catch (EIBCError e)
      {
        e.Component = Component;
        bool _Fail = true;
        if (UseCallback)
          DoError(e, ref _Fail);
        // A bare throw keeps the original exception object and its stack.
        if (_Fail)
          throw;
        else
          SysUtils.Abort();
      }
    }

    /// <summary>
    /// Does nothing when already connected. The client library is loaded on first use, and the
    /// parameter block is rebuilt only when something changed since the last attach.
    /// </summary>
    public override void Connect([In]string ConnectString)
    {
      if (!FConnected)
      {
        if (!IBCCall.GDSInited)
          IBCCall.InitGDS();
        if (FParamsChanged)
        {
          CreateDPB();
          // Cleared only after CreateDPB succeeds, so a failed build is retried on the next
          // Connect.
          FParamsChanged = false;
        }

        // The database name is passed as ANSI bytes in unmanaged memory; finally frees that copy
        // whatever the outcome.
        IntPtr Database = Marshal.StringToHGlobalAnsi(FDatabase);
        try
        {
          Check(IBCCall.isc_attach_database(FStatusVector, (short)((FDatabase != null) ? FDatabase.Length : 0), Database, FDatabaseHandle, (short)FDPBLength, FDPB));
        }
        catch (EFailOver)
        {
        }
        catch (Exception)
        {
          // Any other failure leaves the handle cell zero, so GetDatabaseHandle never returns a
          // handle from a failed attach.
          Marshal.WriteIntPtr(FDatabaseHandle, IntPtr.Zero);
          throw;
        }
        finally
        {
          Marshal.FreeHGlobal(Database);
        }

        base.Connect(ConnectString);

        FConnected = true;
        // In disconnected mode Disconnect skips FlushProps, so the cached server facts are reset
        // here instead.
        if (FDisconnectedMode)
        {
          FMajorServerVersion = 0;
          FMinorServerVersion = -1;
          FReadOnlyCahed = false;
          FIsFBServerCached = false;
        }
        // Dialect first, because GetDatabaseParameters runs a query through this connection.
        CheckClientSQLDialect();
        GetDatabaseParameters();
      }
    }

    public override void Disconnect()
    {
      // FConnected is cleared before detaching, so the connection counts as closed even when the
      // detach throws.
      if (FConnected)
      {
        FConnected = false;
        try
        {
          // A handle taken from outside is only forgotten, not detached.
          if (FNativeHandle)
            Check(IBCCall.isc_detach_database(FStatusVector, FDatabaseHandle));
        }
        finally
        {
          // Whatever the detach result, the cell is zeroed and ownership goes back to native for
          // the next Connect.
          Marshal.WriteIntPtr(FDatabaseHandle, IntPtr.Zero);
          FNativeHandle = true;
          if (!FDisconnectedMode)
            FlushProps();
        }
      }
    }

    /// <summary>
    /// Creates the internal transaction on first call; it is bound to this connection and also runs
    /// the catalog query in GetDatabaseParameters.
    /// </summary>
    public TGDSTransaction GetTransaction()
    {
      CheckInternalTransaction();
      return FInternalTransaction;
    }

    public void SetDefaultTransaction([In]TGDSTransaction Value)
    {
      FDefaultTransaction = Value;
    }

    public TGDSTransaction GetDefaultTransaction()
    {
      return FDefaultTransaction;
    }

    /// <summary>
    /// Needs an assigned default transaction that is not already active; otherwise an error is
    /// raised before any native call.
    /// </summary>
    public override void StartTransaction()
    {
      CheckTransaction();
      FDefaultTransaction.CheckInactive();
      FDefaultTransaction.StartTransaction();
    }

    public override void Commit()
    {
      // Commit and the other finishing methods below all need the default transaction to be
      // active.
      CheckInTransaction();
      FDefaultTransaction.Commit();
    }

    public override void Rollback()
    {
      CheckInTransaction();
      FDefaultTransaction.Rollback();
    }

    public void RollbackRetaining()
    {
      CheckInTransaction();
      FDefaultTransaction.RollbackRetaining();
    }

    public void CommitRetaining()
    {
      CheckInTransaction();
      FDefaultTransaction.CommitRetaining();
    }

    // Custom

    public void AssignConnect(TGDSConnection Source)
    {
      if (!object.Equals(Source, this))
      {
        Disconnect();
        if (Source != null)
        {
          SetDatabaseHandle(Source.GetDatabaseHandle());
          FCharset = Source.FCharset;
          FCharsetId = Source.FCharsetId;
          FDBSQLDialect = Source.FDBSQLDialect;
          FUseUnicode = Source.FUseUnicode;
        }
        else
          SetDatabaseHandle(IntPtr.Zero);
      }
    }

    public int GetLastError()
    {
      return FLastError;
    }

    public void SetLastError(int Value)
    {
      FLastError = Value;
    }

    public override bool SetProp(int Prop, [In][Variant]object Value)
    {
      bool result = true;
      switch (Prop)
      {
        // On a real change, marks the block for rebuilding and re-reads the charset parameters. If
        // that query fails, the old name and id are restored before the error is rethrown. While
        // disconnected, GetDatabaseParameters does nothing.
        case prCharset:
          {
            string OldCharset;
            string s = Convert.ToString(Value);
            if (FCharset != s)
            {
              ushort OldCharsetID;

              OldCharset = FCharset;
              OldCharsetID = FCharsetId;
              FCharset = s;
              FParamsChanged = true;
              try
              {
                GetDatabaseParameters();
              }
              catch (Exception)
              {
                FCharset = OldCharset;
                FCharsetId = OldCharsetID;
                throw;
              }
            }
          }
          break;
        case prEnableBCD:
          FEnableBCD = Convert.ToBoolean(Value);
          break;
        case prEnableFMTBCD:
          FEnableFMTBCD = Convert.ToBoolean(Value);
          break;
        // Switching Unicode changes the charset sent on attach, so the bytes per character must be
        // read again.
        case prUseUnicode:
          FUseUnicode = Convert.ToBoolean(Value);
          FQueryCharLength = true;
          FParamsChanged = true;
          break;
        case prRole:
          {
            string s = Convert.ToString(Value);
            if (FRole != s)
            {
              FRole = s;
              FParamsChanged = true;
            }
            break;
          }
        case prClientSQLDialect:
          // Only the requested client dialect is stored; Connect may still lower it in
          // CheckClientSQLDialect.
          FSQLDialect = Convert.ToInt32(Value);
          break;
        case prCharLength:
          // A nonzero value fixes the length and stops querying; zero goes back to querying and
          // re-reads at once. For example, with querying on, value 3 sets FCharLength to 3 and
          // turns querying off. Value 0 while already querying meets neither test, so nothing
          // happens.
          if ((FQueryCharLength && (Convert.ToUInt16(Value) != 0)) ||
             (FCharLength != Convert.ToUInt16(Value)))
          {
            FCharLength = Convert.ToUInt16(Value);
            FQueryCharLength = (FCharLength == 0);
            if (FCharLength == 0)
              GetDatabaseParameters();
          }
          break;
        case prOptimizedNumerics:
          FOptimizedNumerics = Convert.ToBoolean(Value);
          break;
        default:
          result = base.SetProp(Prop, Value);
          break;
      }
      return result;
    }

    public override bool GetProp(int Prop, [Variant] ref object Value)
    {
      bool result = true;
      switch (Prop)
      {
        case prCharset:
          Value = VariantHelper.op_Implicit(FCharset);
          break;
        case prEnableBCD:
          Value = VariantHelper.op_Implicit(FEnableBCD);
          break;
        case prEnableFMTBCD:
          Value = VariantHelper.op_Implicit(FEnableFMTBCD);
          break;
        case prUseUnicode:
          Value = VariantHelper.op_Implicit(FUseUnicode);
          break;
        case prRole:
          Value = VariantHelper.op_Implicit(FRole);
          break;
        case prSQLDialect:
          // Reports the database dialect read at connect, not the client dialect.
          Value = VariantHelper.op_Implicit(FDBSQLDialect);
          break;
        case prClientSQLDialect:
          Value = VariantHelper.op_Implicit(FSQLDialect);
          break;
        case prReadOnly:
          // Read-only state is asked of the server once and then served from FReadOnly until
          // FlushProps.
          if (FReadOnlyCahed != true)
          {
            FReadOnly = FDatabaseInfo.ReadOnly;
            FReadOnlyCahed = true;
          }
          Value = VariantHelper.op_Implicit(FReadOnly);
          break;
        case prCharLength:
          // Zero tells the caller the length is taken from the database rather than fixed.
          if (FQueryCharLength)
            Value = VariantHelper.op_Implicit((sbyte)0);
          else
            Value = VariantHelper.op_Implicit(FCharLength);
          break;
        default:
          result = base.GetProp(Prop, ref Value);
          break;
      }
      return result;
    }

    // Custom

    public override void SetUsername([In]string Value)
    {
      // A new user name or password only changes the parameter block, so it is marked for
      // rebuilding here.
      if (Value != FUsername)
        FParamsChanged = true;
      base.SetUsername(Value);
    }

    public override void SetPassword([In]string Value)
    {
      if (Value != FPassword)
        FParamsChanged = true;
      base.SetPassword(Value);
    }

    /// <summary>
    /// The database name is passed to the attach call on its own, not through the parameter block,
    /// so FParamsChanged is left alone.
    /// </summary>
    public void SetDatabase(string Value)
    {
      if (Value != FDatabase)
        FDatabase = Value;
    }

    // Custom

    public override bool CheckIsValid()
    {
      // Once the connection is marked invalid it stays invalid without another probe. Otherwise,
      // reading BaseLevel is a round trip to the server, and any exception from it marks the
      // connection invalid.
      if (!FIsValid)
      {
        return false;
      }
      else
      {
        FIsValid = true;
        try
        {
          int _is = FDatabaseInfo.BaseLevel;
        }
        catch (Exception)
        {
          FIsValid = false;
        }
        return FIsValid;
      }
    }

    // Custom

    [TMethodAttribute(4)]
    public static bool IsFatalError(TGDSConnection.MetaClass Self, int ErrorNumber)
    {
      // True only for the three listed error numbers; every other number counts as not fatal.
      bool Result;
      switch (ErrorNumber)
      {
        case 335544648:
        case 335544721:
        case 335544741:
          Result = true;
          break;
        default:
          Result = false;
          break;
      }
      return Result;
    }

    /// <summary>
    /// Reads the handle value currently stored in the unmanaged cell.
    /// </summary>
    public IntPtr GetDatabaseHandle()
    {
      return Marshal.ReadIntPtr(FDatabaseHandle);
    }

    /// <summary>
    /// Disconnects first, then stores the new value. A nonzero value counts as already connected
    /// and foreign, so it is never detached here. Zero leaves the connection closed and owned. The
    /// client library is loaded if a live handle arrives before any Connect.
    /// </summary>
    public void SetDatabaseHandle(IntPtr Value)
    {
      if (Value != GetDatabaseHandle())
      {
        Disconnect();
        Marshal.WriteIntPtr(FDatabaseHandle, Value);
        FNativeHandle = (Value == IntPtr.Zero);
        FConnected = (Value != IntPtr.Zero);
        if ((Value != IntPtr.Zero) && (!IBCCall.GDSInited))
          IBCCall.InitGDS();
      }
    }

    /// <summary>
    /// Must be called while disconnected. It runs CREATE DATABASE with the database name quoted and
    /// the Params text appended, so a name like a'b becomes 'a''b'. The native call writes the new
    /// attachment into the handle cell, which is why the connection counts as open afterwards.
    /// </summary>
    public void CreateDatabase()
    {
      CheckInactive();
      if (!IBCCall.GDSInited)
        IBCCall.InitGDS();

      TSQLDA xSQLDA;
      // The descriptor layout follows the client library version; it is allocated with zero
      // variables because the statement returns none.
      if (IBCCall.GDSVersion >= 7)
        xSQLDA = new TSQLDA(TXSQLVARType.vtGDS7);
      else
        xSQLDA = new TSQLDA(TXSQLVARType.vtGDS);
      xSQLDA.AllocSQLDA(0);

      IntPtr Command = Marshal.StringToHGlobalAnsi("CREATE DATABASE '" + ((FDatabase != null) ? FDatabase.Replace("'", "''") : "") +
        "' " + FParams.Text);
      // An unmanaged transaction handle cell set to zero, so the statement runs outside any
      // transaction.
      IntPtr Transaction = Marshal.AllocHGlobal(IntPtr.Size);

      try
      {
        Marshal.WriteIntPtr(Transaction, IntPtr.Zero);
        Check(IBCCall.isc_dsql_execute_immediate(FStatusVector, FDatabaseHandle,
          Transaction, 0, Command, (ushort)FSQLDialect, xSQLDA.FXSQLDA));
        // The database dialect is read from the new attachment, not assumed.
        FDBSQLDialect = FDatabaseInfo.DBSQLDialect;
        FConnected = true;
      }
      finally
      {
        Marshal.FreeHGlobal(Command);
        xSQLDA.Free();
        Marshal.FreeHGlobal(Transaction);
      }
    }

    /// <summary>
    /// Raises a closed-connection error when not connected. Even if the drop fails, the finally
    /// block zeroes the handle and marks the connection closed and owned.
    /// </summary>
    public void DropDatabase()
    {
      if (!FConnected)
        Units.IBCError.RaiseError(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SConnectionClosed"));
      try
      {
        Check(IBCCall.isc_drop_database(FStatusVector, FDatabaseHandle));
      }
      finally
      {
        Marshal.WriteIntPtr(FDatabaseHandle, IntPtr.Zero);
        FNativeHandle = true;
        FConnected = false;
      }
    }

    /// <summary>
    /// Any non-empty FBVersion string from the server counts as this server kind; the answer is
    /// cached until FlushProps.
    /// </summary>
    public bool IsFBServer()
    {
      if (FIsFBServerCached != true)
      {
        FIsFBServer = !string.IsNullOrEmpty(FDatabaseInfo.FBVersion);
        FIsFBServerCached = true;
      }
      return FIsFBServer;
    }

    /// <summary>
    /// Parses the version string once, reading the single character before and after the first dot.
    /// For example, "X-V2.5.1234" has its dot at index 4, so p is 5, the major version comes from
    /// index 3 ('2') and the minor from index 5 ('5'). Strings shorter than 7 characters, or with
    /// no dot or a leading dot, leave the version at 0, so the next call tries again.
    /// </summary>
    public int GetMajorServerVersion()
    {
      if (FMajorServerVersion == 0)
      {
        string Ver;
        if (IsFBServer())
          Ver = FDatabaseInfo.FBVersion;
        else
          Ver = FDatabaseInfo.Version;

        if (((Ver != null) ? Ver.Length : 0) >= 7)
        {
          int p;
          p = Ver.IndexOf('.') + 1;
          if (p > 1)
          {
            FMajorServerVersion = SysUtils.StrToInt(String.Concat(Ver[p - 1 - 1]));
            FMinorServerVersion = SysUtils.StrToInt(String.Concat(Ver[p + 1 - 1]));
          }
        }
      }
      return FMajorServerVersion;
    }

    public int GetMinorServerVersion()
    {
      // A minor version of -1 means unparsed, so parsing is triggered through the major version.
      if (FMinorServerVersion < 0)
        GetMajorServerVersion();
      return FMinorServerVersion;
    }

    public void SetParams([In]TStrings Value)
    {
      // Assign fires the list's change events, so this refuses to run while connected and marks
      // the block for rebuilding.
      FParams.Assign(Value);
    }

    public TStrings GetParams()
    {
      return FParams;
    }

    // Properties

    [Browsable(false)]
    public TGDSDatabaseInfo DatabaseInfo
    {
      get { return FDatabaseInfo; }
    }

    // Internal

    static TGDSConnection()
    {
      // Makes sure the IBCClasses type initializer has run before this class is used.
      RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
    }

    /// <summary>
    /// Grows the buffer only when needed, to the next multiple of CP_SIZE above NeededSize. For
    /// example, 2100 becomes (2100 / 2048 + 1) * 2048 = 4096. Array.Resize keeps the bytes already
    /// written.
    /// </summary>
    static void CheckDPBSize([In]TGDSConnection Self, int NeededSize, ref int DPBSize)
    {
      if (DPBSize < NeededSize)
      {
        DPBSize = (NeededSize / CP_SIZE + 1) * CP_SIZE;
        Array.Resize(ref Self.FDPB, DPBSize);
      }
    }

    internal void ParamsChange(object Sender)
    {
      FParamsChanged = true;
    }

    /// <summary>
    /// Runs before every Params edit and raises an error while connected, so the parameter block
    /// cannot change under a live attachment.
    /// </summary>
    internal void ParamsChanging(object Sender)
    {
      CheckInactive();
    }

    internal void CheckInternalTransaction()
    {
      if (FInternalTransaction == null)
      {
        FInternalTransaction = new TGDSTransaction();
        FInternalTransaction.AddConnection(this);
      }
    }

    /// <summary>
    /// Raises an error when no default transaction is assigned.
    /// </summary>
    internal void CheckTransaction()
    {
      if (FDefaultTransaction == null)
        Units.IBCError.RaiseError(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:STransactionNotAssigned"));
    }

    internal void CheckInTransaction()
    {
      CheckTransaction();
      if (!FDefaultTransaction.GetInTransaction())
        Units.IBCError.RaiseError(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SNotInTransaction"));
    }
    
    /// <summary>
    /// Raises an error when the connection is open; used to guard operations that need it closed.
    /// </summary>
    internal void CheckInactive()
    {
      if (FConnected)
        Units.IBCError.RaiseError(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SConnectionOpen"));
    }

    /// <summary>
    /// The client dialect may never exceed the database dialect: database 1 with client 3 makes the
    /// client dialect 1.
    /// </summary>
    internal void CheckClientSQLDialect()
    {
      FDBSQLDialect = FDatabaseInfo.DBSQLDialect;
      if (FDBSQLDialect < FSQLDialect)
        FSQLDialect = FDBSQLDialect;
    }

    /// <summary>
    /// Only runs while connected. The query joins the chosen charset with the database's own
    /// charset: it uses the requested charset name, or UNICODE_FSS in Unicode mode, or the database
    /// charset when neither is set. The result sets the bytes per character (only while querying),
    /// the charset id when a name was requested, and the database charset width. The internal
    /// transaction is committed in finally, even on the early return for an empty result.
    /// </summary>
    internal void GetDatabaseParameters()
    {
      object v = null;

      if (FConnected)
      {
        CheckInternalTransaction();

        bool Unicode = false;
        string csName;
        if (FUseUnicode)
          csName = "UNICODE_FSS";
        else
          csName = FCharset;
        // Despite its name, this is true for any requested charset name, not only for Unicode
        // mode.
        Unicode = !string.IsNullOrEmpty(csName);

        TGDSRecordSet q = new TGDSRecordSet();
        try
        {
          q.SetConnection(this);
          q.SetTransaction(FInternalTransaction);

          FInternalTransaction.StartTransaction();
          string Query;
          Query =
            "SELECT CST.RDB$CHARACTER_SET_ID CONN_CH, CST.RDB$BYTES_PER_CHARACTER CONN_CH_LEN,\r\n"+
            "DB.RDB$CHARACTER_SET_NAME DB_CH, DB_CST.RDB$BYTES_PER_CHARACTER DB_CH_LEN\r\n"+
            "FROM RDB$CHARACTER_SETS CST, RDB$DATABASE DB, RDB$CHARACTER_SETS DB_CST\r\n"+
            "WHERE (DB_CST.RDB$CHARACTER_SET_NAME = DB.RDB$CHARACTER_SET_NAME)";
          if (Unicode)
            Query = Query + "\r\nAND (CST.RDB$CHARACTER_SET_NAME = UPPER('" + csName.Replace("'", "''") + "'))";
          else
            Query = Query + "\r\nAND (CST.RDB$CHARACTER_SET_NAME = DB.RDB$CHARACTER_SET_NAME)";
          q.SetSQL(Query);
          q.SetProp(27, VariantHelper.op_Implicit(false));
          q.SetProp(25, VariantHelper.op_Implicit(true));
          q.Open();
          q.FetchAll();
          q.SetToBegin();
          int RecCount = q.RecordCount;
          // An empty result leaves every cached value unchanged.
          if (RecCount == 0)
            return;

          // Exactly one row is expected, since the filters pick one charset row for each side.
          if (q.RecordCount != 1)
            Borland.Delphi.Units.System._Assert("GetDatabaseParameters", "D:\\Projects\\Delphi\\IBDAC\\Source\\IBCClasses.pas", 1773);
          IntPtr RecBuf = IntPtr.Zero;
          q.AllocRecBuf(ref RecBuf);
          try
          {
            while (true)
            {
              q.GetNextRecord(RecBuf);
              if (q.Eof)
                break;
              // Field indices follow the select list: 1 connection charset id, 2 its width, 3
              // database charset name, 4 database charset width.
              if (q.GetNull(3, RecBuf) == false)
              {
                if (FQueryCharLength)
                {
                  q.GetFieldAsVariant(2, RecBuf, ref v);
                  FCharLength = Convert.ToUInt16(v);
                }
                if (Unicode)
                {
                  q.GetFieldAsVariant(1, RecBuf, ref v);
                  FCharsetId = Convert.ToUInt16(v);
                }
                q.GetFieldAsVariant(4, RecBuf, ref v);
                FDBCharLength = Convert.ToUInt16(v);
              }
              else
              {
                // A database with no charset name falls back to id 0 and one byte per character.
                FCharsetId = 0;
                FCharLength = 1;
              }
            }
          }
          finally
          {
            if (RecBuf != IntPtr.Zero)
              q.FreeRecBuf(RecBuf);
          }
        }
        finally
        {
          q.Free();
          FInternalTransaction.Commit();
        }
      }
    }

    /// <summary>
    /// Maps a charset id to bytes per character: 4 for id 4, 3 for id 3, 2 for the ids listed
    /// together, and 1 for any other id.
    /// </summary>
    internal int GetCharLength(int CharsetID)
    {
      int Result;
      switch (CharsetID)
      {
        case 4:
          Result = 4;
          break;
        case 3:
          Result = 3;
          break;
        case 5:
        case 6:
        case 44:
        case 56:
        case 57:
          Result = 2;
          break;
        default:
          Result = 1;
          break;
      }
      return Result;
    }

    /// <summary>
    /// Returns the cached server facts to their unread state. FCharLength is cleared only while it
    /// comes from the database, so a length set through prCharLength survives a reconnect.
    /// </summary>
    internal void FlushProps()
    {
      FDBSQLDialect = 3;
      FCharsetId = 0;
      FMajorServerVersion = 0;
      FMinorServerVersion = -1;
      FReadOnlyCahed = false;
      FIsFBServerCached = false;
      if (FQueryCharLength)
        FCharLength = 0;
    }

    /// <summary>
    /// Builds the parameter block as a leading byte 1 followed by entries of a code byte, a length
    /// byte and the data. For example, user name "sys" adds 28, 3, 's', 'y', 's' and moves
    /// FDPBLength from 1 to 6. Fixed fields come first, then each named Params entry.
    /// </summary>
    protected internal void CreateDPB()
    {
      int DPBSize = CP_SIZE;

      FDPB = new byte[CP_SIZE];

      FDPBLength = 1;
      FDPB[0] = 1;

      string csName;
      if (FUseUnicode)
        csName = "UNICODE_FSS";
      else
        csName = FCharset;

      try
      {
        // One size check covers the fixed fields written just below, counting two header bytes for
        // each.
        CheckDPBSize(this, FDPBLength + 6 + ((FUsername != null) ? FUsername.Length : 0) + ((FPassword != null) ? FPassword.Length : 0) + ((csName != null) ? csName.Length : 0), ref DPBSize);

        if (!string.IsNullOrEmpty(FUsername))
        {
          FDPB[FDPBLength] = 28;
          FDPB[FDPBLength + 1] = (FUsername != null) ? (byte)FUsername.Length : (byte)0;
          Encoding.Default.GetBytes(FUsername, 0, FUsername.Length, FDPB, FDPBLength + 2);
          FDPBLength = FDPBLength + 2 + FUsername.Length;
        }
        if (!string.IsNullOrEmpty(FPassword))
        {
          FDPB[FDPBLength] = 29;
          FDPB[FDPBLength + 1] = (FPassword != null) ? (byte)FPassword.Length : (byte)0;
          Encoding.Default.GetBytes(FPassword, 0, FPassword.Length, FDPB, FDPBLength + 2);
          FDPBLength = FDPBLength + 2 + FPassword.Length;
        }
        if (!string.IsNullOrEmpty(csName))
        {
          FDPB[FDPBLength] = 48;
          FDPB[FDPBLength + 1] = (byte)(csName.Length);
          Encoding.Default.GetBytes(csName, 0, csName.Length, FDPB, FDPBLength + 2);
          FDPBLength = FDPBLength + 2 + csName.Length;
        }
        if (!string.IsNullOrEmpty(FRole))
        {
          FDPB[FDPBLength] = 60;
          FDPB[FDPBLength + 1] = (FRole != null) ? (byte)FRole.Length : (byte)0;
          Encoding.Default.GetBytes(FRole, 0, FRole.Length, FDPB, FDPBLength + 2);
          FDPBLength = FDPBLength + 2 + FRole.Length;
        }

        // Lines without a name part are skipped. The value is everything after the first '=', and
        // the name is matched in lower case with any isc_dpb_ prefix removed. The matching
        // position in DPBConstantNames, counted from 1, becomes the entry code.
        for (int i = 0; i < FParams.Count; i++)
        {
          if (SysUtils.Trim(FParams.get_Names(i)) != "")
          {
            string ParamName = SysUtils.LowerCase(FParams.get_Names(i));
            string ParamValue = FParams.get_Strings(i).Substring(FParams.get_Strings(i).IndexOf('=') + 1);
            if (ParamName.StartsWith("isc_dpb_", StringComparison.Ordinal))
              ParamName = ParamName.Remove(0, 8);
            ushort Code = 0;
            for (int ContsStrIdx = 1; ContsStrIdx < 68; ContsStrIdx++)
              if (ParamName == DPBConstants.DPBConstantNames[ContsStrIdx - 1])
              {
                Code = (ushort)ContsStrIdx;
                break;
              }

            switch (Code)
            {
              case 18:
              case 19:
              case 20:
              case 28:
              case 29:
              case 30:
              case 47:
              case 48:
              case 60:
                // These codes carry the value as text, with a length byte equal to the string
                // length.
                CheckDPBSize(this, FDPBLength + 2 + ((ParamValue != null) ? ParamValue.Length : 0), ref DPBSize);
                FDPB[FDPBLength] = (byte)Code;
                FDPB[FDPBLength + 1] = (ParamValue != null) ? (byte)ParamValue.Length : (byte)0;
                Encoding.Default.GetBytes(ParamValue, 0, ParamValue.Length, FDPB, FDPBLength + 2);
                FDPBLength = FDPBLength + 2 + ParamValue.Length;
                break;
              case 5:
              case 9:
              case 13:
              case 17:
              case 24:
              case 27:
              case 63:
                // These codes carry the value as a single byte parsed from the text; a non-numeric
                // value makes StrToInt throw.
                CheckDPBSize(this, FDPBLength + 3, ref DPBSize);
                FDPB[FDPBLength] = (byte)Code;
                FDPB[FDPBLength + 1] = 1;
                FDPB[FDPBLength + 2] = (byte)(SysUtils.StrToInt(ParamValue));
                FDPBLength = FDPBLength + 3;
                break;
              case 10:
                // This code always writes the byte 2 and ignores the given value.
                CheckDPBSize(this, FDPBLength + 3, ref DPBSize);
                FDPB[FDPBLength] = (byte)Code;
                FDPB[FDPBLength + 1] = 1;
                FDPB[FDPBLength + 2] = 2;
                FDPBLength = FDPBLength + 3;
                break;
              case 22:
                // This code carries a four-byte integer, low byte first: 2048 is written as 0, 8,
                // 0, 0.
                CheckDPBSize(this, FDPBLength + 6, ref DPBSize);
                FDPB[FDPBLength] = (byte)Code;
                FDPB[FDPBLength + 1] = 4;
                int IntValue = SysUtils.StrToInt(ParamValue);
                FDPB[FDPBLength + 2] = (byte)IntValue;
                FDPB[FDPBLength + 3] = (byte)(IntValue >> 8);
                FDPB[FDPBLength + 4] = (byte)(IntValue >> 16);
                FDPB[FDPBLength + 5] = (byte)(IntValue >> 24);
                FDPBLength = FDPBLength + 6;
                break;
              case 21:
              case 23:
              case 25:
              case 26:
                // These codes always write a single zero byte and ignore the given value.
                CheckDPBSize(this, FDPBLength + 3, ref DPBSize);
                FDPB[FDPBLength] = (byte)Code;
                FDPB[FDPBLength + 1] = 1;
                FDPB[FDPBLength + 2] = 0;
                FDPBLength = FDPBLength + 3;
                break;
              default:
                // A known name without an encoding rule gives a not-supported error; a name with
                // no match gives an unknown-constant error.
                if ((Code > 0) && (Code <= 67))
                  Units.IBCError.RaiseError(SysUtils.Format(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SDPBConstantNotSupported"), new object[] { DPBConstants.DPBConstantNames[Code - 1] }));
                else
                  Units.IBCError.RaiseError(SysUtils.Format(Locales.GetStr(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SDPBConstantUnknown"), new object[] { ParamName }));
                break;
            }
          }
        }
      }
      catch (Exception)
      {
        // On any failure the block is emptied before rethrowing, and FParamsChanged stays set, so
        // the next Connect rebuilds it.
        FDPB = new byte[0];
        FDPBLength = 0;
        throw;
      }
    }

    protected override void DoError(Exception E, ref bool Fail)
    {
      // Passes the error to the base handler, which may clear Fail so IBCError aborts instead of
      // rethrowing.
      base.DoError(E, ref Fail);
    }

    protected internal bool AutoCommit
    {
      get { return base.AutoCommit; }
      set { base.AutoCommit = value; }
    }
  }
}
