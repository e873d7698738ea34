/*
 * Implements a SQL command component that holds its statement text, parameters and macros and
 * drives a lower-level command object, FICommand, obtained from its connection. Editing SQL fires
 * SQLChanged, which unprepares, rescans macros and calls AssembleSQL to push the final text into
 * the command and rebuild Params while keeping their values. Prepare and Execute open the
 * connection and transaction through BeginConnection, copy Params into the command's parameter
 * descriptors with WriteParams, and run the command. DoAfterExecute, installed as the command's
 * after-execute callback, reads results back and calls EndConnection. When FDataSet is set,
 * several of these steps are handed to that dataset instead.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
    public partial class TCustomDASQL : Component, System.IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
	    /// <summary>
	    /// Swaps the explicit transaction and moves the free-notification registration from the old
	    /// transaction to the new one, so Notification can clear FTransaction when that transaction
	    /// component is removed. Passing the current value does nothing; passing null unregisters
	    /// and leaves no explicit transaction.
	    /// </summary>
	    internal void SetTransaction(TDATransaction Value)
		{
		    if (!object.Equals(Value, FTransaction))
		    {
		        // The old transaction is unregistered before the field is overwritten; afterwards
		        // there would be no reference left to unregister it with.
		        if (FTransaction != null)
		            RemoveFreeNotification(FTransaction);
		        FTransaction = Value;
		        if (FTransaction != null)
		            FreeNotification(FTransaction);
		    }
		}

		/// <summary>
		/// Copies the given lines into FSQL only when the helper call on the old and new texts
		/// returns nonzero; otherwise FSQL is left alone, and so are SQLChanged and its unprepare
		/// and reparse work.
		/// </summary>
		internal void SetSQL(Borland.Vcl.TStrings Value)
		{
		    if ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FSQL.Text, Value.Text))) != (0)))
		    {
		        // BeginUpdate and EndUpdate bracket Assign so the list's change event fires once
		        // at EndUpdate rather than once per line; the finally keeps the update count
		        // balanced if Assign throws.
		        FSQL.BeginUpdate();
		        try
		        {
		            FSQL.Assign(Value);
		        }
		        finally
		        {
		            FSQL.EndUpdate();
		        }
		    }
		}
		
		/// <summary>
		/// Prepared state is kept by the command object; with no command yet the component reports
		/// that it is not prepared.
		/// </summary>
		internal bool GetPrepared()
		{
		    bool _result;
		    if (FICommand != null)
		        _result = FICommand.GetPrepared();
		    else
		        _result = false;
		    return _result;
		}
		
		/// <summary>
		/// Setting Prepared is not a plain flag write: true runs the full Prepare path (connection,
		/// transaction, parameter definitions), and false runs UnPrepare, which also ends the
		/// connection.
		/// </summary>
		internal void SetPrepared(bool Value)
		{
		    if (Value)
		        Prepare();
		    else
		        UnPrepare();
		}
		
		/// <summary>
		/// Only values are copied through AssignValues, so the FParams object owned by this
		/// component is kept rather than replaced by the argument.
		/// </summary>
		internal void SetParams(TDAParams Value)
		{
		    FParams.AssignValues(Value);
		}
		
		/// <summary>
		/// The count is narrowed to ushort, so it wraps above 65535; for example, 65536 parameters
		/// would report 0.
		/// </summary>
		internal ushort GetParamCount()
		{
		    ushort _result = (ushort)FParams.Count;
		    return _result;
		}
		
		/// <summary>
		/// Stores the flag, then pushes an effective value to the command as property 11: true when
		/// the flag is set or bit 16 of ComponentState is set. Example: ParamCheck set to false
		/// while that bit is set still sends true and still calls AssembleSQL, so the parameter
		/// list is rebuilt.
		/// </summary>
		internal void SetParamCheck(bool Value)
		{
		    FParamCheck = Value;
		    bool pref = Value || (((int)TComponentHelper.get_ComponentState(this) & 16) != 0);
		    Value = pref;
		    if (FICommand != null)
		        FICommand.SetProp(11, pref);
		    if (Value)
		        AssembleSQL();
		}
		
		[return: Variant]
		internal object GetParamValues(string ParamName)
		{
		    object _result = FParams.get_ParamValues(ParamName);
		    return _result;
		}
		
		internal void SetParamValues(string ParamName, 
		[Variant]object Value)
		{
		    FParams.set_ParamValues(ParamName, Value);
		}
		
		/// <summary>
		/// Assign copies the macros into the existing FMacros instead of replacing the reference;
		/// FMacros stays the object that Dispose frees.
		/// </summary>
		internal void SetMacros(TMacros Value)
		{
		    FMacros.Assign(Value);
		}
		
		internal ushort GetMacroCount()
		{
		    ushort _result = (ushort)FMacros.Count;
		    return _result;
		}
		
		/// <summary>
		/// The count comes from the command's property 13 as a boxed value. Convert.ToInt32 turns a
		/// null value into 0, and with no command the result is 0 as well.
		/// </summary>
		internal int GetRowsAffected()
		{
		    int _result;
		    object RowsAffectedValue = null;
		    if (FICommand != null)
		    {
		        FICommand.GetProp(13, ref RowsAffectedValue);
		        _result = System.Convert.ToInt32(RowsAffectedValue);
		    }
		    else
		        _result = 0;
		    return _result;
		}
		
		/// <summary>
		/// Backs stored_Transaction: the Transaction property is streamed only when an explicit
		/// transaction is assigned.
		/// </summary>
		protected internal bool IsTransactionStored()
		{
		    bool _result = FTransaction != null;
		    return _result;
		}
		
		/// <summary>
		/// Asks the connection in use for a fresh command object and installs it through
		/// SetICommand, which wires connection, transaction and settings; with no connection the
		/// command reference is cleared.
		/// </summary>
		protected internal virtual void CreateICommand()
		{
		    if (UsedConnection() != null)
		        SetICommand(UsedConnection().CreateICommand());
		    else
		        SetICommand(null);
		}
		
		/// <summary>
		/// Frees the current command, then clears the reference through SetICommand(null), which
		/// does no wiring for null.
		/// </summary>
		protected internal void FreeICommand()
		{
		    FICommand.Free();
		    SetICommand(null);
		}
		
		/// <summary>
		/// Installs a command object and copies the component's state into it: connection and
		/// transaction (only when not dataset-owned), property 5 from AutoCommit, DoAfterExecute as
		/// the after-execute callback, the owning component, property 11 from ParamCheck, property
		/// 45 from the stored procedure name check, ReadParams as the read callback, and finally
		/// the SQL text. Any component setting that a recreated command must keep has to be pushed
		/// here as well.
		/// </summary>
		protected internal virtual void SetICommand(TCRCommand Value)
		{
		    FICommand = Value;
		    if (FICommand != null)
		    {
		        if (FDataSet == null)
		        {
		            if (FConnection != null)
		                FICommand.SetConnection(FConnection.FIConnection);
		            else
		                FICommand.SetConnection(null);
		            if (FTransaction != null)
		                FICommand.SetTransaction(FTransaction.FITransaction);
		            else
		                FICommand.SetTransaction(null);
		        }
		        FICommand.SetProp(5, FAutoCommit);
		        FICommand.set_AfterExecute(DoAfterExecute);
		        // When owned by a dataset or a connection, the command is given that owner as its
		        // component; otherwise it is given this component.
		        if ((TComponentHelper.get_Owner(this) is TCustomDADataSet) || (TComponentHelper.get_Owner(this) is TCustomDAConnection))
		            FICommand.Component = TComponentHelper.get_Owner(this);
		        else
		            FICommand.Component = this;
		        FICommand.SetProp(11, ParamCheck);
		        FICommand.SetProp(45, (((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FStoredProcName, "")) != (0))));
		        FICommand.set_ReadParams(ReadParams);
		        // SetICommandSQL writes to FICommand, so it can only run after the field has been
		        // assigned above.
		        SetICommandSQL();
		    }
		}
		
		/// <summary>
		/// Makes sure FICommand belongs to the command class the connection expects. A
		/// dataset-owned component lets the dataset's CheckIRecordSet handle this. Otherwise the
		/// command is freed and recreated when there is no class, or when the current object is not
		/// an instance of it. IsInstanceOfType returns false for null, so a missing command is also
		/// created here.
		/// </summary>
		protected internal void CheckICommand()
		{
		    if (FDataSet != null)
		        FDataSet.CheckIRecordSet();
		    else
		    {
		        Borland.Delphi.__na21253d601aa31a4612b438b pref;
		        if (UsedConnection() != null)
		            pref = UsedConnection().GetICommandClass();
		        else
		            pref = null;
		        if ((pref == null) || !pref.InstanceType().IsInstanceOfType(FICommand))
		        {
		            FreeICommand();
		            CreateICommand();
		        }
		    }
		}
		
		/// <summary>
		/// Virtual factory for the parameter collection. The constructor and the temporary copies
		/// in AssembleSQL and InternalCreateProcCall all obtain their collections through it, so an
		/// override affects every one of them.
		/// </summary>
		protected internal virtual TDAParams CreateParamsObject()
		{
		    TDAParams _result = new TDAParams(this);
		    return _result;
		}
		
		/// <summary>
		/// Chooses the type map that AssignParam and AssignParamDesc use to convert between field
		/// types and descriptor data types; descendants override it to return their own map.
		/// </summary>
		protected internal virtual TDataTypesMap.bv GetDataTypesMap()
		{
		    TDataTypesMap.bv _result = TDataTypesMap.bv.ke;
		    return _result;
		}
		
		/// <summary>
		/// Clears FDesignCreate once loading has finished, after the standard component handling
		/// has run.
		/// </summary>
		protected internal virtual void Loaded()
		{
		    TComponentHelper.Loaded(this);
		    FDesignCreate = false;
		}
		
		/// <summary>
		/// This explicit interface member and the others like it only forward to the protected
		/// virtual methods, so overrides in descendants take effect through the interface too.
		/// </summary>
		void Borland.Vcl.__n540d45434920155a96117943.Loaded()
		{
			Loaded();
		}
		
		/// <summary>
		/// When the assigned transaction component is removed, the reference is dropped so
		/// FTransaction does not point at a freed transaction. This depends on the FreeNotification
		/// registered in SetTransaction.
		/// </summary>
		protected internal virtual void Notification(Component 
		AComponent, Borland.Vcl.TOperation Operation)
		{
		    TComponentHelper.Notification(this, AComponent, Operation);
		    if ((int)(Operation) == (int)(Borland.Vcl.TOperation.opRemove) && object.Equals(AComponent, FTransaction))
		        FTransaction = null;
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.Notification(Component 
		AComponent, Borland.Vcl.TOperation Operation)
		{
			Notification(AComponent, Operation);
		}
		
		/// <summary>
		/// Mirrors the flag into the command's property 5 when a command exists; SetICommand
		/// repeats this for commands created later.
		/// </summary>
		protected internal void SetAutoCommit(bool Value)
		{
		    FAutoCommit = Value;
		    if (FICommand != null)
		        FICommand.SetProp(5, FAutoCommit);
		}
		
		/// <summary>
		/// Runs when the new value differs from FConnection or from UsedConnection, which overrides
		/// may redirect. The old connection is disconnected and unregistered first so its change
		/// callback stops reaching this component. The new connection registers ConnectChange, and
		/// an existing command is pointed at its internal connection. A null value detaches the
		/// command.
		/// </summary>
		protected internal void SetConnection(TCustomDAConnection Value)
		{
		    if ((((!(object.Equals(Value, FConnection))) || (!(object.Equals(Value, UsedConnection()))))))
		    {
		        if (UsedConnection() != null)
		        {
		            Disconnect();
		            UsedConnection().UnRegisterClient(this);
		        }
		        FConnection = Value;
		        if (FConnection != null)
		        {
		            Value.RegisterClient(this, ConnectChange);
		            if (FICommand != null)
		                FICommand.SetConnection(FConnection.FIConnection);
		        }
		        else
		        {
		            if (FICommand != null)
		                FICommand.SetConnection(null);
		        }
		    }
		}
		
		/// <summary>
		/// The base version returns the assigned connection. Connection-dependent steps call this
		/// method rather than reading FConnection, so an override redirects all of them at once.
		/// </summary>
		protected internal virtual TCustomDAConnection UsedConnection()
		{
		    TCustomDAConnection _result = FConnection;
		    return _result;
		}
		
		/// <summary>
		/// Uses the regular Connect and StartTransaction path (NoConnectCheck false), which acts
		/// only when the connection is not connected or the transaction is not active.
		/// </summary>
		protected internal virtual void CheckConnection()
		{
		    BeginConnection(false);
		}

		/// <summary>
		/// Gets the connection and transaction ready before work on the command, raising a database
		/// error when either is missing. With NoConnectCheck true it calls InternalConnect and
		/// GainTransaction; with false it connects, and starts the transaction, only if not already
		/// done. Prepare, Execute and InternalCreateProcCall pass true; EndConnection, which
		/// releases the transaction and calls InternalDisconnect, is their counterpart.
		/// </summary>
		protected internal virtual void BeginConnection([DefaultParameterValue(true)] bool NoConnectCheck)
		{
		    TCustomDAConnection ALConnection = UsedConnection();
		    if (ALConnection == null)
		        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
		    if (NoConnectCheck)
		        ALConnection.InternalConnect();
		    else if (!ALConnection.Connected)
		        ALConnection.Connect();
		    TDATransaction ALTransaction = UsedTransaction();
		    if (ALTransaction == null)
		        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STransactionNotAssigned"), null);
		    // Computed before CheckICommand. It is true when no connection is assigned directly
		    // and the used connection does not list this component in FSQLs (IndexOf returns -1).
		    // In that case this component registers below and points the command at that
		    // connection.
		    bool CreatedConnection = (FConnection == null) && (ALConnection.FSQLs.IndexOf(this) == -1);
		    // CheckICommand may replace FICommand, so the lines after it act on the command that
		    // will actually run.
		    CheckICommand();
		    // The transaction is gained or started only when the connection supports multiple
		    // transactions; otherwise only the command's transaction is set below.
		    if (ALConnection.IsMultipleTransactionsSupported())
		    {
		        if (NoConnectCheck)
		            ALTransaction.GainTransaction();
		        else if (!ALTransaction.Active)
		            ALTransaction.StartTransaction();
		    }
		    if (CreatedConnection)
		    {
		        ALConnection.RegisterClient(this, ConnectChange);
		        FICommand.SetConnection(ALConnection.FIConnection);
		    }
		    // Runs on every successful call, so the command follows whichever transaction
		    // UsedTransaction resolved this time.
		    FICommand.SetTransaction(ALTransaction.FITransaction);
		}
		
		/// <summary>
		/// Counterpart of BeginConnection(true). It releases the gained transaction when multiple
		/// transactions are supported, then calls InternalDisconnect on the connection.
		/// </summary>
		protected internal virtual void EndConnection()
		{
		    TCustomDAConnection ALConnection = UsedConnection();
		    TDATransaction ALTransaction = UsedTransaction();
		    if (ALConnection.IsMultipleTransactionsSupported())
		        ALTransaction.ReleaseTransaction();
		    if (ALConnection != null)
		        ALConnection.InternalDisconnect();
		}
		
		/// <summary>
		/// A standalone command unprepares itself and disconnects its parameters; a dataset-owned
		/// one lets the dataset disconnect.
		/// </summary>
		protected internal virtual void Disconnect()
		{
		    if (FDataSet == null)
		    {
		        UnPrepare();
		        Params.Disconnect();
		    }
		    else
		        FDataSet.Disconnect();
		}
		
		/// <summary>
		/// Registered with the connection as its change callback. Only a disconnect does any work
		/// here; a connect is ignored.
		/// </summary>
		protected internal virtual void ConnectChange(object Sender, bool Connecting)
		{
		    if (!Connecting)
		        Disconnect();
		}
		
		protected internal virtual TDATransaction GetTransaction()
		{
		    TDATransaction _result = FTransaction;
		    return _result;
		}
		
		/// <summary>
		/// Works out which transaction to run in. The explicit Transaction is used only if the
		/// connection supports multiple transactions; otherwise, or when none is set, the
		/// connection's own UsedTransaction is used. Example: an explicit transaction on a
		/// connection without that support yields the connection's transaction instead. No
		/// connection yields null, which BeginConnection reports as an error.
		/// </summary>
		protected internal virtual TDATransaction UsedTransaction()
		{
		    TCustomDAConnection lfConnection = UsedConnection();
		    TDATransaction _result;
		    if (lfConnection != null)
		    {
		        if (lfConnection.IsMultipleTransactionsSupported())
		            _result = Transaction;
		        else
		            _result = null;
		        if (_result == null)
		            _result = lfConnection.UsedTransaction();
		    }
		    else
		        _result = null;
		    return _result;
		}
		
		/// <summary>
		/// Parameter definitions, without values, are written before Prepare so the command sees
		/// their names, types and sizes.
		/// </summary>
		protected internal virtual void InternalPrepare()
		{
		    WriteParams(false);
		    FICommand.Prepare();
		}
		
		protected internal virtual void InternalUnPrepare()
		{
		    FICommand.Unprepare();
		}
		
		/// <summary>
		/// Runs the command and retries while an EFailOver carries the clExecute cause. In that
		/// case the connection restores itself and the loop calls Execute again. Any other failover
		/// cause or exception propagates. The operation is pushed before the loop and popped in
		/// finally, so push and pop stay balanced when an error escapes.
		/// </summary>
		protected internal virtual void InternalExecute(int Iters)
		{
		    if (UsedConnection() != null)
		        UsedConnection().PushOperation(TConnLostCause.clExecute, true);
		    try
		    {
		        bool FailOver;
		    
		        do
		        {
		            FailOver = false;
		            try
		            {
		                FICommand.Execute(Iters);
		            }
		            catch (EFailOver E)
		            {
		                if ((int)(E.FConnLostCause) == (int)(TConnLostCause.clExecute))
		                {
		                    Connection.RestoreAfterFailOver();
		                    FailOver = true;
		                }
		                else
		                    throw;
		            }
		        } while (FailOver);
		    }
		    finally
		    {
		        if (UsedConnection() != null)
		            UsedConnection().PopOperation();
		    }
		}
		
		/// <summary>
		/// Has the command build the call text for the stored procedure Name and stores that text
		/// as SQL; an empty Name raises an error before any connection work. With NeedDescribe,
		/// Params are rebuilt from the command's description and the earlier values are copied
		/// back; without it, the current definitions are written to the command first.
		/// SetStoredProcName runs last because the SQLChanged raised by SQL.Text clears the name.
		/// </summary>
		protected internal virtual void InternalCreateProcCall([In]string Name, bool NeedDescribe, [DefaultParameterValue(false)] bool IsQuery)
		{
		    if ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Name, ""))) == (0)))
		        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SStoredProcNotDefined"), null);
		    // BeginConnection(true) is balanced by EndConnection in the finally below, even when
		    // building the call fails.
		    BeginConnection(true);
		    try
		    {
		        TDAParams ParamsTemp;
		        string sa;
		        if (NeedDescribe)
		        {
		            // ParamsTemp keeps the current values because CreateParams clears FParams
		            // before refilling it from the descriptors.
		            ParamsTemp = CreateParamsObject();
		            try
		            {
		                ParamsTemp.Assign(FParams);
		                sa = FICommand.CreateProcCall(Name, NeedDescribe, IsQuery);
		                CreateParams();
		                FParams.AssignValues(ParamsTemp);
		            }
		            finally
		            {
		                ParamsTemp.Free();
		            }
		        }
		        else
		        {
		            WriteParams(false);
		            sa = FICommand.CreateProcCall(Name, NeedDescribe, IsQuery);
		        }
		        // FLockAssembleSQL makes SQLChanged skip AssembleSQL, so the parameters just built
		        // are not rebuilt from a reparse of the call text.
		        FLockAssembleSQL = true;
		        try
		        {
		            SQL.Text = sa;
		        }
		        finally
		        {
		            FLockAssembleSQL = false;
		        }
		    }
		    finally
		    {
		        EndConnection();
		    }
		    // These run after the try, so a failure keeps the previous procedure name and query
		    // flag.
		    FStoredProcIsQuery = IsQuery;
		    SetStoredProcName(Name);
		}
		
		/// <summary>
		/// The command runs this callback after executing. On success it reads output parameters
		/// and the last insert id, taken from the internal connection's property 49 and converted
		/// to long. It calls StopWait when ChangeCursor and non-blocking mode are both set, and
		/// settles the transaction using the combined AutoCommit. Its EndConnection balances the
		/// BeginConnection in Execute. AfterExecute is raised last.
		/// </summary>
		protected internal virtual void DoAfterExecute(bool Result)
		{
		    TCustomDAConnection ALConnection = UsedConnection();
		    bool ac;
		    object LastInsertIdValue = null;
		    if (Result)
		    {
		        ReadParams();
		        ALConnection.FIConnection.GetProp(49, ref LastInsertIdValue);
		        FLastInsertId = System.Convert.ToInt64(LastInsertIdValue);
		    }
		    if ((FChangeCursor && FNonBlocking))
		        Units.MemData.StopWait();
		    // Both flags must be true. Example: connection AutoCommit true and component
		    // AutoCommit false give ac false, so AutoCommitTransaction receives false and, in
		    // disconnected mode, DetectInTransaction receives true.
		    bool pref = ALConnection.AutoCommit && AutoCommit;
		    ac = pref;
		    if (ALConnection.Options.DisconnectedMode && ALConnection.Connected)
		        UsedConnection().DetectInTransaction(!ac);
		    if (UsedConnection().IsMultipleTransactionsSupported())
		        UsedTransaction().AutoCommitTransaction(ac);
		    EndConnection();
		    if (FAfterExecute != null)
		        FAfterExecute(this, Result);
		}
		
		/// <summary>
		/// Has the command parse SQL into a temporary descriptor list, fills the given Params from
		/// that list, and returns the text the command produced; RenamePrefix is passed through.
		/// The descriptor list is freed even if parsing throws.
		/// </summary>
		protected internal virtual string ParseSQL([In]string SQL, TDAParams Params, [DefaultParameterValue("")] string RenamePrefix)
		{
		    CheckICommand();
		    TParamDescs ParamDescsTemp = new TParamDescs();
		    string _result;
		    try
		    {
		        _result = FICommand.ParseSQL(SQL, ParamDescsTemp, true, RenamePrefix);
		        CreateParams(Params, ParamDescsTemp);
		    }
		    finally
		    {
		        ParamDescsTemp.Free();
		    }
		    return _result;
		}
		
		/// <summary>
		/// Virtual factory for a parser over Text; descendants can override it to return a
		/// different parser.
		/// </summary>
		protected internal virtual TParser CreateParser([In]string Text)
		{
		    TParser _result = new TParser(Text);
		    return _result;
		}
		
		/// <summary>
		/// OnChange handler of FSQL, so it runs on every change to the text. A standalone command
		/// just unprepares. A dataset-owned one closes and unprepares the dataset, marks its field
		/// definitions stale and resets its cached table and key names. Macros are then rescanned
		/// unless FLockMacros is set, SQL and parameters are reassembled unless FLockAssembleSQL is
		/// set, and the stored procedure name is always cleared.
		/// </summary>
		protected internal virtual void SQLChanged(object Sender)
		{
		    if ((FDataSet == null))
		        UnPrepare();
		    else
		    {
		        // BaseSQL is cleared unless the unit-wide BaseSQLOldBehavior switch is on.
		        if (!JallaRel.Dac.Units.DBAccess.BaseSQLOldBehavior)
		            FDataSet.FBaseSQL = "";
		        FDataSet.Close();
		        FDataSet.UnPrepare();
		        FDataSet.FieldDefs.Updated = false;
		        // When the text comes from InternalCreateProcCall or CheckSQL (FLockAssembleSQL
		        // set), the recordset command's cursor state and command type are left as they
		        // are.
		        if (!(FLockAssembleSQL) && (FDataSet.Data is TCRRecordSet))
		        {
		            TCRCommand ALDataSetCommand = ((FDataSet.Data as TCRRecordSet)).GetCommand();
		            if (ALDataSetCommand != null)
		                ALDataSetCommand.SetCursorState(TCursorState.csInactive);
		            (FDataSet.Data as TCRRecordSet).CommandType = TCommandType.ctUnknown;
		        }
		        FDataSet.FOldTableName = "";
		        FDataSet.FOldKeyFields = "";
		    }
		    if (!(FLockMacros))
		        ScanMacros();
		    if (!(FLockAssembleSQL))
		        AssembleSQL();
		    SetStoredProcName("");
		}
		
		/// <summary>
		/// A standalone command scans macros from FSQL; a dataset-owned one lets the dataset scan.
		/// </summary>
		protected internal virtual void ScanMacros()
		{
		    if ((FDataSet == null))
		        FMacros.Scan(FSQL.Text);
		    else
		        FDataSet.ScanMacros(null);
		}
		
		protected internal virtual string GetFinalSQL()
		{
		    int I;
		    string sa = FSQL.Text;
		    I = ((sa == null)?0:sa.Length);
		    while (((I > 0) && ((int)(sa[(I - 1)]) <= 32)))
		        I--;
		    if (sa == null)
		        sa = string.Empty;
		    if (I > sa.Length)
		        sa = sa.PadRight(I);
		    else
		        sa = sa.Substring(0, I);
		    // Expansion is skipped when there are no macros, so the trimmed text is returned as
		    // is.
		    if (FMacros.Count > 0)
		        FMacros.Expand(ref sa);
		    return sa;
		}

		/// <summary>
		/// Sends the final SQL to the command: the component's FinalSQL when standalone, the
		/// dataset's when dataset-owned, or an empty string when the chosen list has no lines. With
		/// FLockScanParams, property 32 is set to true around SetSQL and reset in finally, so it
		/// does not stay set after an exception.
		/// </summary>
		protected internal void SetICommandSQL()
		{
		    string SQL = "";
		    if ((FDataSet == null))
		    {
		        if (FSQL.Count > 0)
		            SQL = FinalSQL;
		    }
		    else if (FDataSet.SQL.Count > 0)
		        SQL = FDataSet.FinalSQL;
		    if (FLockScanParams)
		    {
		        FICommand.SetProp(32, true);
		        try
		        {
		            FICommand.SetSQL(SQL);
		        }
		        finally
		        {
		            FICommand.SetProp(32, false);
		        }
		    }
		    else
		        FICommand.SetSQL(SQL);
		}
		
		/// <summary>
		/// Makes the command current, then rebuilds parameters. If CheckICommand replaced the
		/// command, SetICommand has already sent the SQL, so it is sent here only when the command
		/// is unchanged. Parameters are rebuilt from the command's descriptors when ParamCheck or
		/// bit 16 of the component state is set and FLockScanParams is off, and earlier values are
		/// carried over through AssignValues.
		/// </summary>
		protected internal virtual void AssembleSQL()
		{
		    TDAParams ParamsTemp;
		    TCRCommand lfOldICommand = FICommand;
		    CheckICommand();
		    if (object.Equals(FICommand, lfOldICommand))
		        SetICommandSQL();
		    if (ParamCheck || (((int)TComponentHelper.get_ComponentState(this) & 16) != 0))
		        if (!(FLockScanParams))
		        {
		            ParamsTemp = CreateParamsObject();
		            try
		            {
		                ParamsTemp.Assign(FParams);
		                CreateParams();
		                FParams.AssignValues(ParamsTemp);
		            }
		            finally
		            {
		                ParamsTemp.Clear();
		                ParamsTemp.Free();
		            }
		        }
		}
		
		/// <summary>
		/// The base returns false. When an override returns true, CheckSQL regenerates the stored
		/// procedure call text before a single-iteration execute.
		/// </summary>
		protected internal virtual bool NeedRecreateProcCall()
		{
		    bool _result = false;
		    return _result;
		}
		
		/// <summary>
		/// Runs before each execute. When Iters is 1, a stored procedure name is set and
		/// NeedRecreateProcCall returns true, the call text is regenerated. When the helper call on
		/// the command's SQL and lfOldText, taken on entry, returns nonzero, a prepared statement
		/// is unprepared, any new text is stored in SQL under FLockAssembleSQL, and the statement
		/// is prepared again.
		/// </summary>
		protected internal virtual void CheckSQL([DefaultParameterValue(1)] int Iters)
		{
		    bool Prep;
		    string lfOldText = FICommand.SQL;
		    string lfSQL = "";
		    Prep = Prepared;
		    if ((Iters == 1 && ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FStoredProcName, ""))) != (0)) && NeedRecreateProcCall())))
		        lfSQL = FICommand.CreateProcCall(FStoredProcName, false, FStoredProcIsQuery);
		    if ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FICommand.SQL, lfOldText))) != (0)))
		    {
		        // Prep was read on entry, so only a statement that was prepared then is prepared
		        // again on the new text.
		        if (Prep)
		        {
		            if ((FDataSet == null))
		                UnPrepare();
		            else
		                FDataSet.UnPrepare();
		        }
		        if ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(lfSQL, ""))) != (0)))
		        {
		            FLockAssembleSQL = true;
		            try
		            {
		                SQL.Text = lfSQL;
		            }
		            finally
		            {
		                FLockAssembleSQL = false;
		            }
		        }
		        if (Prep)
		        {
		            if ((FDataSet == null))
		                Prepare();
		            else
		                FDataSet.Prepare();
		        }
		    }
		}
		
		/// <summary>
		/// The base allows in/out parameters. When an override returns false, ptUnknown parameters
		/// are sized as input in AssignParam and skipped when ReadParams reads values back.
		/// </summary>
		protected internal virtual bool IsInOutParamSupported()
		{
		    bool _result = true;
		    return _result;
		}
		
		/// <summary>
		/// Copies a parameter's definition into its descriptor. String and byte types also get a
		/// size: the declared Size if positive; otherwise, for input-like parameters, one taken
		/// from the value; failing that, the connection's property 40. Example: an input parameter
		/// with Size 0 whose value has var type 8 and text of length 3 gets size 3; a var type 8209
		/// array with high bound 9 gets 10.
		/// </summary>
		protected internal virtual void AssignParam(TParamDesc ParamDesc, TDAParam Param)
		{
		    object MaxStringSizeValue = null;
		    ParamDesc.SetName(Param.Name);
		    ParamDesc.SetDataType((ushort)GetDataTypesMap().GetDataType(Param.DataType));
		    ParamDesc.SetSubDataType(Param.SubDataType);
		    ParamDesc.SetNational(Param.National);
		    ParamDesc.SetParamType(Param.ParamType);
		    ParamDesc.SetIsBound(Param.Bound);
		    int Size;
		    TFieldType FieldType = Param.DataType;
		    if ((FieldType == TFieldType.ftString) || (FieldType == TFieldType.ftBytes) || (FieldType == TFieldType.ftVarBytes) || (FieldType == TFieldType.ftFixedChar) || (FieldType == TFieldType.ftWideString) || (Param.DataType == TFieldType.ftFixedWideChar))
		    {
		        Size = 0;
		        if (Param.Size > 0)
		            Size = Param.Size;
		        else
		        {
		            if ((((int)(Param.ParamType) == (int)(TParamType.ptInput)) || (((int)(Param.ParamType) == (int)(TParamType.ptUnknown)) && (!(IsInOutParamSupported())))))
		            {
		                int Val = Borland.Vcl.Units.Variants.VarType(Param.Value);
		                switch (Val)
		                {
		                    case 8:
		                    case 22:
		                        string St = Borland.Vcl.Units.Variants.VarToStr(Param.Value);
		                        int Let; if (St == null) Let = 0; else Let = St.Length; Size = Let;
		                        break;
		                    case 8209:
		                        Size = Borland.Vcl.Units.Variants.VarArrayHighBound(Param.Value, 1) + 1;
		                        break;
		                }
		            }
		            // Output parameters, values of any other var type, and a zero length all reach
		            // this fallback to the internal connection's property 40.
		            if ((Size == 0))
		            {
		                UsedConnection().FIConnection.GetProp(40, ref MaxStringSizeValue);
		                Size = System.Convert.ToInt32(MaxStringSizeValue);
		            }
		        }
		        ParamDesc.SetSize(Size);
		    }
		}
		
		/// <summary>
		/// Copies a parameter's value into its descriptor. Object-typed parameters pass their
		/// native object: input-like blobs and memos have CR removed when ConvertEOL is set, and
		/// output or result blobs are freed and cleared first. Plain input-like values are
		/// converted and stored; output and result parameters get no value here, though all plain
		/// parameters get the ConvertEOL flag.
		/// </summary>
		protected internal virtual void AssignParamValue(TParamDesc ParamDesc, TDAParam Param)
		{
		    object Value;
		    TSharedObject LObject;
		    TBlob LBlob;
		    bool LRollbackEnabled;
		    byte[] StringValueBuffer = null;

		
		    if ((Param.IsObjectDataType()))
		    {
		        LObject = Param.GetNativeParamObject();
		        switch ((Param.ParamType))
		        {
		            case TParamType.ptUnknown:
		            case TParamType.ptInput:
		            case TParamType.ptInputOutput:
		            {
		                TFieldType FieldType = Param.DataType;
		                switch (FieldType)
		                {
		                    case TFieldType.ftBlob:
		                    case TFieldType.ftMemo:
		                    case TFieldType.ftOraClob:
		                    case TFieldType.ftWideMemo:
		                    {
		                        if (UsedConnection().ConvertEOL)
		                        {
		                            LBlob = LObject as TBlob;
		                            LRollbackEnabled = LBlob.RollbackEnabled;
		                            // RollbackEnabled is switched off around RemoveCR and restored
		                            // in finally, so the blob keeps its original setting even if
		                            // the conversion throws.
		                            LBlob.RollbackEnabled = false;
		                            try
		                            {
		                                LBlob.RemoveCR();
		                            }
		                            finally
		                            {
		                                LBlob.RollbackEnabled = LRollbackEnabled;
		                            }
		                        }
		                        break;
		                    }
		                }
		                break;
		            }
		            case TParamType.ptOutput:
		            case TParamType.ptResult:
		            {
		                TFieldType FieldType = Param.DataType;
		                switch (FieldType)
		                {
		                    case TFieldType.ftBlob:
		                    case TFieldType.ftMemo:
		                    case TFieldType.ftOraBlob:
		                    case TFieldType.ftOraClob:
		                    case TFieldType.ftWideMemo:
		                    {
		                        (LObject as TBlob).FreeBlob();
		                        (LObject as TBlob).Clear();
		                        break;
		                    }
		                }
		                break;
		            }
		        }
		        ParamDesc.SetObject(LObject);
		        ParamDesc.SetNull(Param.IsNull);
		    }
		    else
		    {
		        switch ((Param.ParamType))
		        {
		            case TParamType.ptUnknown:
		            case TParamType.ptInput:
		            case TParamType.ptInputOutput:
		            {
		                Value = (object)Param.Value;
		                if (((Param.DataType == TFieldType.ftDate) && !(Borland.Vcl.Units.Variants.VarIsEmpty(Value)) && !(Borland.Vcl.Units.Variants.VarIsNull(Value))))
		                {
		                    double DateValue = (Value is System.DateTime) ? ((System.DateTime)Value).ToOADate() : System.Convert.ToDouble(Value);
		                    Value = (object)Borland.Delphi.Units.System.Int(DateValue);
		                }
		                // For descriptor types 21 and 22, a value of var type 8 or 22 is turned
		                // into a byte array using the system default encoding; a value of var type
		                // 8209 is left as it is.
		                if (((ParamDesc.GetDataType() == 21) || (ParamDesc.GetDataType() == 22)))
		                {
		                    if (Borland.Vcl.Units.Variants.VarType(Value) != 8209)
		                    {
		                        int Val = Borland.Vcl.Units.Variants.VarType(Value);
		                        switch (Val)
		                        {
		                            case 8:
		                            case 22:
		                                StringValueBuffer = System.Text.Encoding.Default.GetBytes(Borland.Vcl.Units.Variants.VarToStr(Value));

										Value = Borland.Vcl.Units.Variants.Unassigned();
		                                Value = (object)StringValueBuffer;
		                                break;
		                        }
		                    }
		                }
		                ParamDesc.SetValue(Borland.Vcl.Units.Variants.Unassigned());
		                ParamDesc.SetValue(Value);
		                break;
		            }
		        }
		        ParamDesc.SetConvertEOL(UsedConnection().ConvertEOL);
		    }
		}
		
		/// <summary>
		/// Reverse of AssignParam for definitions: name, mapped field type, direction and size come
		/// back from the descriptor. Subtype, national and bound flags are not copied back.
		/// </summary>
		protected internal virtual void AssignParamDesc(TDAParam Param, TParamDesc ParamDesc)
		{
		    Param.Name = ParamDesc.GetName();
		    Param.DataType = GetDataTypesMap().GetFieldType(ParamDesc.GetDataType());
		    Param.ParamType = ParamDesc.GetParamType();
		    Param.Size = ParamDesc.GetSize();
		}
		
		/// <summary>
		/// Reads a value back after execution. Blob and memo objects get CR added when ConvertEOL
		/// is set, which reverses the RemoveCR in AssignParamValue, and rollback is suspended in
		/// the same way. Other object types are left unchanged, and plain values are copied from
		/// the descriptor.
		/// </summary>
		protected internal virtual void AssignParamDescValue(TDAParam Param, TParamDesc ParamDesc)
		{
		    TBlob LBlob;
		    bool LRollbackEnabled;

		
		    if ((Param.IsObjectDataType()))
		    {
		        TFieldType FieldType = Param.DataType;
		        switch (FieldType)
		        {
		            case TFieldType.ftBlob:
		            case TFieldType.ftMemo:
		            case TFieldType.ftOraClob:
		            case TFieldType.ftWideMemo:
		            {
		                if (UsedConnection().ConvertEOL)
		                {
		                    LBlob = Param.ParamObject as TBlob;
		                    LRollbackEnabled = LBlob.RollbackEnabled;
		                    LBlob.RollbackEnabled = false;
		                    try
		                    {
		                        LBlob.AddCR();
		                    }
		                    finally
		                    {
		                        LBlob.RollbackEnabled = LRollbackEnabled;
		                    }
		                }
		                break;
		            }
		        }
		    }
		    else
		        Param.Value = ParamDesc.GetValue();
		}
		
		/// <summary>
		/// Rebuilds FParams from the command's current descriptor list.
		/// </summary>
		protected internal virtual void CreateParams()
		{
		    CreateParams(FParams, FICommand.Params);
		}
		
		/// <summary>
		/// Clears the target list, then adds one parameter per descriptor, in descriptor order. An
		/// empty descriptor list leaves Params empty, so callers that need the old values save them
		/// first, as AssembleSQL and InternalCreateProcCall do.
		/// </summary>
		protected internal virtual void CreateParams(TDAParams Params, TParamDescs ParamDescs)
		{
		    int I;
		    int boldVar;
		    Params.BeginUpdate();
		    try
		    {
		        Params.Clear();
		        boldVar = ParamDescs.Count - 1;
		        for (I = 0; I <= boldVar; I++)
		            AssignParamDesc((TDAParam)Params.Add(), ParamDescs[I]);
		    }
		    finally
		    {
		        Params.EndUpdate();
		    }
		}
		
		/// <summary>
		/// Aligns the command's descriptors with Params by position: existing descriptors are
		/// reused, missing ones are added, and extra trailing ones are deleted at the end.
		/// Definitions are always copied; values are copied only when WriteValue is true. Example:
		/// 3 params against 5 descriptors reuses indexes 0 to 2, then deletes index 4 and then
		/// index 3.
		/// </summary>
		protected internal virtual void WriteParams([DefaultParameterValue(true)] bool WriteValue)
		{
		    int I;
		    TParamDesc ParamDesc;
		    TDAParam Param;
		    int boldVar;
		    boldVar = Params.Count - 1;
		    for (I = 0; I <= boldVar; I++)
		    {
		        Param = Params[I];
		        if (I < FICommand.GetParamCount())
		            ParamDesc = FICommand.GetParam(I);
		        else
		            ParamDesc = FICommand.AddParam();
		        AssignParam(ParamDesc, Param);
		        if (WriteValue)
		            AssignParamValue(ParamDesc, Param);
		    }
		    while (Params.Count < FICommand.GetParamCount())
		        FICommand.DeleteParam(FICommand.GetParamCount() - 1);
		}

		/// <summary>
		/// Copies output values back only when the command's property 43 reports a change, then
		/// sets it to false, so a second call does nothing. Parameters are matched to descriptors
		/// by index. Input parameters are skipped, and so are ptUnknown ones when in/out parameters
		/// are not supported. A null FICommand leads to the assertion call first.
		/// </summary>
		protected internal virtual void ReadParams()
		{
		    if ((FICommand == null))
		        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 11328);
		    TDAParam Param;
		    int I;
		    int boldVar;
		    TParamDesc ParamDesc;
		    object ParamsWasChanged = null;
		    FICommand.GetProp(43, ref ParamsWasChanged);
		    if (System.Convert.ToBoolean(ParamsWasChanged))
		    {
		        boldVar = FParams.Count - 1;
		        for (I = 0; I <= boldVar; I++)
		        {
		            Param = Params[I];
		            if (!((Param.ParamType == TParamType.ptInput)))
		                if ((((IsInOutParamSupported()) || ((Param.ParamType != TParamType.ptUnknown)))))
		                {
		                    ParamDesc = FICommand.GetParam(I);
		                    if (ParamDesc != null)
		                        AssignParamDescValue(Param, ParamDesc);
		                }
		        }
		        FICommand.SetProp(43, false);
		    }
		}
		
		/// <summary>
		/// The base has no result parameter and returns null; descendants can override it.
		/// </summary>
		protected internal virtual TDAParam FindResultParam()
		{
		    TDAParam _result = null;
		    return _result;
		}
		
		/// <summary>
		/// Registers four custom streamed properties. ParamData and MacroData are written only when
		/// they differ from an ancestor's or, without an ancestor, when not empty.
		/// CommandStoredProcName is written when the helper check on the name is nonzero, and
		/// StoredProcIsQuery only when true. The Params and Macros properties have stored_ hooks
		/// that return false, so these entries are their only stored form.
		/// </summary>
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
		    ae ALDefineProperties;
		    ALDefineProperties.Filer = Filer;
		    TComponentHelper.DefineProperties(this, ALDefineProperties.Filer);
		    ALDefineProperties.Filer.DefineProperty("ParamData", ReadParamData, WriteParamData, ParamDataStored(this, ref ALDefineProperties));
		    ALDefineProperties.Filer.DefineProperty("MacroData", ReadMacroData, WriteMacroData, MacroDataStored(this, ref ALDefineProperties));
		    ALDefineProperties.Filer.DefineProperty("CommandStoredProcName", ReadStoredProcName, WriteStoredProcName, (((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FStoredProcName, "")) != (0))));
		    ALDefineProperties.Filer.DefineProperty("StoredProcIsQuery", ReadStoredProcIsQuery, WriteStoredProcIsQuery, FStoredProcIsQuery);
		}
		
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer)
		{
			DefineProperties(Filer);
		}
		
		/// <summary>
		/// ReadValue reads the value-type tag first, then ReadCollection fills the existing
		/// FParams.
		/// </summary>
		protected internal void ReadParamData(Borland.Vcl.TReader Reader)
		{
		    Reader.ReadValue();
		    Reader.ReadCollection(FParams);
		}
		
		protected internal void WriteParamData(Borland.Vcl.TWriter Writer)
		{
		    Writer.WriteCollection(FParams);
		}
		
		/// <summary>
		/// Same pattern as ReadParamData, filling the existing FMacros.
		/// </summary>
		protected internal void ReadMacroData(Borland.Vcl.TReader Reader)
		{
		    Reader.ReadValue();
		    Reader.ReadCollection(FMacros);
		}
		
		protected internal void WriteMacroData(Borland.Vcl.TWriter Writer)
		{
		    Writer.WriteCollection(FMacros);
		}
		
		/// <summary>
		/// Goes through SetStoredProcName, so a command that already exists gets property 45
		/// updated as well.
		/// </summary>
		protected internal void ReadStoredProcName(Borland.Vcl.TReader Reader)
		{
		    SetStoredProcName(Reader.ReadString());
		}
		
		protected internal void WriteStoredProcName(Borland.Vcl.TWriter Writer)
		{
		    Writer.WriteString(FStoredProcName);
		}
		
		/// <summary>
		/// Keeps FStoredProcName and the command's property 45 in step; property 45 receives the
		/// result of the helper check of the name against "".
		/// </summary>
		protected internal void SetStoredProcName(string StoredProcName)
		{
		    FStoredProcName = StoredProcName;
		    if (FICommand != null)
		        FICommand.SetProp(45, (((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(StoredProcName, "")) != (0))));
		}
		
		protected internal void ReadStoredProcIsQuery(Borland.Vcl.TReader Reader)
		{
		    // Only the field is set; the flag reaches the command when a later CheckSQL
		    // regenerates the call text.
		    FStoredProcIsQuery = Reader.ReadBoolean();
		}
		
		protected internal void WriteStoredProcIsQuery(Borland.Vcl.TWriter Writer)
		{
		    Writer.WriteBoolean(FStoredProcIsQuery);
		}
		
		/// <summary>
		/// Copies settings into another TCustomDASQL. Setting SQL.Text fires the target's
		/// SQLChanged, which clears its stored procedure name and may rebuild its parameters.
		/// Macros, params and the procedure fields are assigned after that, so they overwrite the
		/// effects. Any other target falls back to the persistent helper.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
		    if (Dest is TCustomDASQL)
		    {
		        (Dest as TCustomDASQL).Connection = Connection;
		        (Dest as TCustomDASQL).ParamCheck = ParamCheck;
		        (Dest as TCustomDASQL).SQL.Text = SQL.Text;
		        (Dest as TCustomDASQL).Macros.Assign(Macros);
		        (Dest as TCustomDASQL).Params.Assign(Params);
		        (Dest as TCustomDASQL).Debug = Debug;
		        (Dest as TCustomDASQL).AutoCommit = AutoCommit;
		        (Dest as TCustomDASQL).FStoredProcName = FStoredProcName;
		        (Dest as TCustomDASQL).FStoredProcIsQuery = FStoredProcIsQuery;
		    }
		    else
		        TPersistentHelper.AssignTo(this, Dest);
		}
		
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo
		(System.MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}
		
		/// <summary>
		/// The getter goes through the virtual GetTransaction, and the setter through
		/// SetTransaction with its free-notification handling.
		/// </summary>
		protected internal TDATransaction Transaction
		{
		    get
		    {
		        TDATransaction _result = GetTransaction();
		        return _result;
		    }
		    set
		    {
		        SetTransaction(value);
		    }
		}
		
		protected internal bool stored_Transaction()
		{
		    bool _result = IsTransactionStored();
		    return _result;
		}
		
		/// <summary>
		/// The setter also updates the command's property 5. DoAfterExecute combines this flag with
		/// the connection's AutoCommit.
		/// </summary>
		protected internal bool AutoCommit
		{
		    get
		    {
		        bool _result = FAutoCommit;
		        return _result;
		    }
		    set
		    {
		        SetAutoCommit(value);
		    }
		}
		
		/// <summary>
		/// Writing it sets only the field; nothing is pushed to the command at that point.
		/// </summary>
		protected internal bool StoredProcIsQuery
		{
		    get
		    {
		        bool _result = FStoredProcIsQuery;
		        return _result;
		    }
		    set
		    {
		        FStoredProcIsQuery = value;
		    }
		}
		
		/// <summary>
		/// FSQL is created and OnChange is hooked to SQLChanged first, so every later change to the
		/// text is handled. CreateParamsObject is virtual and runs during construction, so an
		/// override must not rely on state that its own class sets up later. Macros are given the
		/// dataset as owner when the owner is one. FDesignCreate records bit 16 of the component
		/// state; Loaded clears it.
		/// </summary>
		public TCustomDASQL(Component Owner)
		{
		    TComponentHelper.Create(this, Owner);
		    FSQL = new Borland.Vcl.TStringList();
		    ((FSQL as Borland.Vcl.TStringList)).OnChange = SQLChanged;
		    FParams = CreateParamsObject();
		    FParamCheck = true;
		    if (Owner is TCustomDADataSet)
		        FMacros = new TMacros(Owner);
		    else
		        FMacros = new TMacros(this);
		    FChangeCursor = true;
		    FDesignCreate = ((int)TComponentHelper.get_ComponentState(this) & 16) != 0;
		}
		
		/// <summary>
		/// Runs once, guarded by Disposed_. It unprepares, which also ends the connection,
		/// unregisters from the connection, and frees macros, params and the SQL list. It then
		/// disposes the base. The owner is read before base.Dispose and checked afterwards: the
		/// command is freed here only when the owner is not a dataset.
		/// </summary>
		public virtual void Dispose()
		{
		    if (!Disposed_)
		    {
		        UnPrepare();
		        if (UsedConnection() != null)
		            UsedConnection().UnRegisterClient(this);
		        FMacros.Free();
		        FParams.Clear();
		        FParams.Free();
		        FSQL.Free();
		        Component ALOwner = TComponentHelper.get_Owner(this);
		        base.Dispose();
		        if (!(ALOwner is TCustomDADataSet))
		            FreeICommand();
		        Disposed_ = true;
		    }
		}
		
		/// <summary>
		/// Does nothing when already prepared. It opens the connection and transaction, calls the
		/// monitor's SQLPrepare with true before and false after when a monitor exists or Debug is
		/// on, and runs InternalPrepare. On failure EndConnection runs only if the statement did
		/// not become prepared, then the exception is rethrown. On success the connection stays
		/// open until UnPrepare.
		/// </summary>
		public virtual void Prepare()
		{
		    uint MessageID = 0;
		    if (!(Prepared))
		    {
		        BeginConnection(true);
		        try
		        {
		            if (!(FLockDebug))
		                if ((TCustomDASQLMonitor.HasMonitor(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg) || Debug))
		                    TCustomDASQLMonitor.SQLPrepare(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg, this, FinalSQL, FParams, ref MessageID, true);
		            InternalPrepare();
		        }
		        catch
		        {
		            if (!(Prepared))
		                EndConnection();
		            throw;
		        }
		        if (!(FLockDebug))
		            if ((TCustomDASQLMonitor.HasMonitor(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg) || Debug))
		                TCustomDASQLMonitor.SQLPrepare(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg, this, FinalSQL, FParams, ref MessageID, false);
		    }
		}
		
		/// <summary>
		/// Acts only when prepared. EndConnection in finally balances the BeginConnection in
		/// Prepare even if unpreparing throws.
		/// </summary>
		public virtual void UnPrepare()
		{
		    if (Prepared)
		        try
		        {
		            InternalUnPrepare();
		        }
		        finally
		        {
		            EndConnection();
		        }
		}
		
		/// <summary>
		/// Runs the command once, with Iters set to 1.
		/// </summary>
		public virtual void Execute()
		{
		    Execute(1);
		}
		
		/// <summary>
		/// Does nothing while the command reports that it is executing. It opens the connection,
		/// notifies the monitor, sets the cursor according to ChangeCursor and non-blocking mode,
		/// writes definitions and values, lets CheckSQL refresh the text, and runs InternalExecute.
		/// EndConnection is left to DoAfterExecute, the command's after-execute callback.
		/// </summary>
		public virtual void Execute(int Iters)
		{
		    uint MessageID = 0;
		    if (!(Executing()))
		    {
		        BeginConnection(true);
		        if (!(FLockDebug))
		            if ((TCustomDASQLMonitor.HasMonitor(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg) || Debug))
		                TCustomDASQLMonitor.SQLExecute(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg, this, FinalSQL, FParams, "", ref MessageID, true);
		        if (FChangeCursor)
		        {
		            if (FNonBlocking)
		                JallaRel.Dac.Units.DBAccess.SetCursor(-30);
		            else
		                Units.MemData.StartWait();
		        }
		        WriteParams(true);
		        CheckSQL(Iters);
		        InternalExecute(Iters);
		        if (!(FLockDebug))
		            if ((TCustomDASQLMonitor.HasMonitor(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg) || Debug))
		                TCustomDASQLMonitor.SQLExecute(UsedConnection().SQLMonitorClass() as TCustomDASQLMonitor.dg, this, FinalSQL, FParams, "", ref MessageID, false);
		    }
		}
		
		
		/// <summary>
		/// Reads property 24 from the command. The result is false without a command, and
		/// Convert.ToBoolean turns a null value into false.
		/// </summary>
		public bool Executing()
		{
		    bool _result;
		    object ExecutingValue = null;
		    if (FICommand != null)
		    {
		        FICommand.GetProp(24, ref ExecutingValue);
		        _result = System.Convert.ToBoolean(ExecutingValue);
		    }
		    else
		        _result = false;
		    return _result;
		}
		
		/// <summary>
		/// Pumps window messages until the command stops executing or TimeOut seconds pass; a
		/// TimeOut of 0 waits with no limit. Messages with code 18 are not translated or
		/// dispatched. Example: TimeOut 5 stops once GetTickCount has advanced 5000 ms; the
		/// unsigned subtraction still works when the tick count wraps. The result tells whether
		/// execution has finished.
		/// </summary>
		public bool WaitExecuting([DefaultParameterValue(0)] int TimeOut)
		{
		    uint StartTime = Borland.Vcl.Units.Windows.GetTickCount();
		    Borland.Vcl.tagMSG Msg;
		    bool pref;
		    while ((((Executing()) && (((TimeOut == 0) || (Borland.Vcl.Units.Windows.GetTickCount() - StartTime) < ((uint)((TimeOut * 1000))))))))
		        if ((((Borland.Vcl.Units.Windows.PeekMessage(out Msg, new System.IntPtr(), 0, 0, 1)) != ((Borland.Delphi.LongBool) 0)) && ((int)(Msg.message) != 18)))
		        {
		            Borland.Vcl.Units.Windows.TranslateMessage(ref Msg);
		            Borland.Vcl.Units.Windows.DispatchMessage(ref Msg);
		        }
		    pref = !(Executing());
		    return pref;
		}
		
		/// <summary>
		/// Both parameter lookups delegate to FParams; they differ only in how TDAParams treats a
		/// missing name.
		/// </summary>
		public TDAParam FindParam(
		[In]string Value)
		{
		    TDAParam _result = FParams.FindParam(Value);
		    return _result;
		}
		
		public TDAParam ParamByName(
		[In]string Value)
		{
		    TDAParam _result = FParams.ParamByName(Value);
		    return _result;
		}
		
		/// <summary>
		/// Both macro lookups delegate to FMacros in the same way.
		/// </summary>
		public TMacro FindMacro(
		[In]string Value)
		{
		    TMacro _result = FMacros.FindMacro(Value);
		    return _result;
		}
		
		public TMacro MacroByName(
		[In]string Value)
		{
		    TMacro _result = FMacros.MacroByName(Value);
		    return _result;
		}
		
		/// <summary>
		/// The setter goes through SetConnection, which disconnects and unregisters from the old
		/// connection and registers with the new one.
		/// </summary>
		[Browsable(false)]
		public TCustomDAConnection Connection
		{
		    get
		    {
		        TCustomDAConnection _result = FConnection;
		        return _result;
		    }
		    set
		    {
		        SetConnection(value);
		    }
		}

		/// <summary>
		/// The setter goes through SetParamCheck, which may rebuild the parameters right away.
		/// </summary>
		[Browsable(false)]
		public bool ParamCheck
		{
		    get
		    {
		        bool _result = FParamCheck;
		        return _result;
		    }
		    set
		    {
		        SetParamCheck(value);
		    }
		}

		/// <summary>
		/// Setting the property copies lines into FSQL instead of replacing the list, so the
		/// OnChange hook stays attached.
		/// </summary>
		[Browsable(false)]
		public Borland.Vcl.TStrings SQL
		{
		    get
		    {
		        Borland.Vcl.TStrings _result = FSQL;
		        return _result;
		    }
		    set
		    {
		        SetSQL(value);
		    }
		}

		[Browsable(false)]
		public bool Prepared
		{
		    get
		    {
		        bool _result = GetPrepared();
		        return _result;
		    }
		    set
		    {
		        SetPrepared(value);
		    }
		}
		
		public TDAParams Params
		{
		    get
		    {
		        TDAParams _result = FParams;
		        return _result;
		    }
		    set
		    {
		        SetParams(value);
		    }
		}
		
		/// <summary>
		/// Always false, so Params is not streamed directly; DefineProperties writes it as
		/// ParamData.
		/// </summary>
		public bool stored_Params()
		{
		    bool _result = false;
		    return _result;
		}

		[Browsable(false)]
		public ushort ParamCount
		{
		    get
		    {
		        ushort _result = GetParamCount();
		        return _result;
		    }
		}

		/// <summary>
		/// A string indexer exposed as ParamValues that reads and writes parameter values by name
		/// through FParams.
		/// </summary>
		[IndexerName("ParamValues")]
		[Browsable(false)]
		public object this[string ParamName]
		{
		    [return: Variant]
		    get
		    {
		        object _result = GetParamValues(ParamName);
		        return _result;
		    }
		    [param: Variant]
		    set
		    {
		        SetParamValues(ParamName, value);
		    }
		}
		
		public TMacros Macros
		{
		    get
		    {
		        TMacros _result = FMacros;
		        return _result;
		    }
		    set
		    {
		        SetMacros(value);
		    }
		}
		
		/// <summary>
		/// Always false, so Macros is not streamed directly; DefineProperties writes it as
		/// MacroData.
		/// </summary>
		public bool stored_Macros()
		{
		    bool _result = false;
		    return _result;
		}

		[Browsable(false)]
		public ushort MacroCount
		{
		    get
		    {
		        ushort _result = GetMacroCount();
		        return _result;
		    }
		}

		/// <summary>
		/// When true, Prepare and Execute report to the SQL monitor class even when no monitor is
		/// registered.
		/// </summary>
		[Browsable(false)]
		public bool Debug
		{
		    get
		    {
		        bool _result = FDebug;
		        return _result;
		    }
		    set
		    {
		        FDebug = value;
		    }
		}

		/// <summary>
		/// Controls whether Execute changes the cursor, and whether DoAfterExecute calls StopWait
		/// in non-blocking mode.
		/// </summary>
		[Browsable(false)]
		public bool ChangeCursor
		{
		    get
		    {
		        bool _result = FChangeCursor;
		        return _result;
		    }
		    set
		    {
		        FChangeCursor = value;
		    }
		}

		[Browsable(false)]
		public int RowsAffected
		{
		    get
		    {
		        int _result = GetRowsAffected();
		        return _result;
		    }
		}

		/// <summary>
		/// Computed on every read from FSQL and the macros, through GetFinalSQL.
		/// </summary>
		[Browsable(false)]
		public string FinalSQL
		{
		    get
		    {
		        string _result = GetFinalSQL();
		        return _result;
		    }
		}

		/// <summary>
		/// The accessors, and the event's add and remove below, are synchronized on the instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TAfterExecuteEvent get_AfterExecute()
		{
		    TAfterExecuteEvent _result = FAfterExecute;
		    return _result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterExecute(TAfterExecuteEvent Value)
		{
		    FAfterExecute = Value;
		}
		
		/// <summary>
		/// Holds a single handler: add replaces any existing handler instead of combining, and
		/// remove applies Delegate.Remove to the current one.
		/// </summary>
		[Browsable(false)]
		public event TAfterExecuteEvent AfterExecute
		{
		    [MethodImpl(MethodImplOptions.Synchronized)]
		    add
		    {
		        set_AfterExecute(value);
		    }
		    [MethodImpl(MethodImplOptions.Synchronized)]
		    remove
		    {
		        set_AfterExecute((TAfterExecuteEvent)System.Delegate.Remove(FAfterExecute, value));
		    }
		}
		
		/// <summary>
		/// From here on, most members only forward to TComponentHelper, TPersistentHelper or
		/// TObjectHelper with this instance, and each explicit interface member calls its virtual
		/// counterpart.
		/// </summary>
		[return: TComponentName]
		protected internal string GetName()
		{
		    return TComponentHelper.GetName(this);
		}

		[return: TComponentName]
		public string get_Name()
		{
		    string _result = GetName();
		    return _result;
		}
		
		/// <summary>
		/// The virtual SetName is what the explicit interface member and set_Name both call.
		/// </summary>
		protected internal virtual void SetName([In] [TComponentName]string NewName)
		{
		    TComponentHelper.SetName(this, NewName);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.
		SetName
		(
		[In]
		[TComponentName]string NewName)
		{
			SetName(NewName);
		}
		
		public void set_Name(
		[In]
		[TComponentName]string NewName)
		{
		    SetName(NewName);
		}
		
		public bool stored_Name()
		{
		    return TComponentHelper.stored_Name(this);
		}
		
		[return: Variant]
		protected internal object GetTag()
		{
		    return TComponentHelper.GetTag(this);
		}
		
		/// <summary>
		/// Tag storage is handled by TComponentHelper; this property only forwards to it.
		/// </summary>
		[Variant]
		[Browsable(true)]
		public object Tag
		{
		    [return: Variant]
		    get
		    {
		        object _result = GetTag();
		        return _result;
		    }
		    [param: Variant]
		    set
		    {
		        SetTag(value);
		    }
		}
		
		protected internal void SetTag(
		[Variant]
		object Value)
		{
		    TComponentHelper.SetTag(this, Value);
		}
		
		protected internal void ChangeName(
		[In]
		[TComponentName]string NewName)
		{
		    TComponentHelper.ChangeName(this, NewName);
		}
		
		protected internal virtual void GetChildren(TGetChildProc Proc, Component 
		Root)
		{
		    TComponentHelper.GetChildren(this, Proc, Root);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component 
		Root)
		{
			GetChildren(Proc, Root);
		}
		
		protected internal virtual Component GetChildOwner()
		{
		    return TComponentHelper.GetChildOwner(this);
		}
		
		Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
		{
			return GetChildOwner();
		}
		
		protected internal virtual Component GetChildParent()
		{
		    return TComponentHelper.GetChildParent(this);
		}
		
		Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
		{
			return GetChildParent();
		}
		
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
		    return TComponentHelper.GetOwner(this);
		}
		
		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return GetOwner();
		}
		
		protected internal Borland.Vcl.TComponentSite GetSiteObject()
		{
		    return TComponentHelper.GetSiteObject(this);
		}
		
		protected internal void HandleDisposed(object Sender, System.EventArgs Args)
		{
		    TComponentHelper.HandleDisposed(this, Sender, Args);
		}
		
		protected internal virtual void PaletteCreated()
		{
		    TComponentHelper.PaletteCreated(this);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
		{
			PaletteCreated();
		}
		
		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
		    TComponentHelper.ReadState(this, Reader);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader)
		{
			ReadState(Reader);
		}
		
		protected internal void SetAncestor(bool Value)
		{
		    TComponentHelper.SetAncestor(this, Value);
		}
		
		protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
		{
		    TComponentHelper.SetDesigning(this, Value, SetChildren);
		}
		
		protected internal void SetInline(bool Value)
		{
		    TComponentHelper.SetInline(this, Value);
		}
		
		protected internal void SetDesignInstance(bool Value)
		{
		    TComponentHelper.SetDesignInstance(this, Value);
		}
		
		protected internal virtual void SetChildOrder(
		Component Child, int Order)
		{
		    TComponentHelper.SetChildOrder(this, Child, Order);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(
		Component Child, int Order)
		{
			SetChildOrder(Child, Order);
		}
		
		protected internal virtual void Updating()
		{
		    TComponentHelper.Updating(this);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.Updating()
		{
			Updating();
		}
		
		protected internal virtual void Updated()
		{
		    TComponentHelper.Updated(this);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.Updated()
		{
			Updated();
		}
		
		protected internal virtual void ValidateRename(Component 
		AComponent, 
		[In]
		string CurName, 
		[In]
		string NewName)
		{
		    TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(Component 
		AComponent, string CurName, string NewName)
		{
			ValidateRename(AComponent, CurName, NewName);
		}
		
		protected internal virtual void ValidateContainer(Component 
		AComponent)
		{
		    TComponentHelper.ValidateContainer(this, AComponent);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(Component 
		AComponent)
		{
			ValidateContainer(AComponent);
		}
		
		protected internal virtual void ValidateInsert(Component 
		AComponent)
		{
		    TComponentHelper.ValidateInsert(this, AComponent);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(Component 
		AComponent)
		{
			ValidateInsert(AComponent);
		}
		
		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
		    TComponentHelper.WriteState(this, Writer);
		}
		
		void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer)
		{
			WriteState(Writer);
		}
		
		public void DestroyComponents()
		{
		    TComponentHelper.DestroyComponents(this);
		}
		
		public void Destroying()
		{
		    TComponentHelper.Destroying(this);
		}
		
		public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
		{
		    return TComponentHelper.ExecuteAction(this, Action);
		}
		
		public Component FindComponent(
		[In]
		string AName)
		{
		    return TComponentHelper.FindComponent(this, AName);
		}
		
		public void FreeNotification(Component 
		AComponent)
		{
		    TComponentHelper.FreeNotification(this, AComponent);
		}
		
		public void RemoveFreeNotification(Component 
		AComponent)
		{
		    TComponentHelper.RemoveFreeNotification(this, AComponent);
		}
		
		public Borland.Vcl.TComponentEnumerator GetEnumerator()
		{
		    return TComponentHelper.GetEnumerator(this);
		}
		
		public virtual Component GetParentComponent()
		{
		    return TComponentHelper.GetParentComponent(this);
		}
		
		public virtual string GetNamePath()
		{
		    return TComponentHelper.GetNamePath(this);
		}
		
		public virtual bool HasParent()
		{
		    return TComponentHelper.HasParent(this);
		}
		
		public void InsertComponent(Component 
		AComponent)
		{
		    TComponentHelper.InsertComponent(this, AComponent);
		}
		
		public void RemoveComponent(Component 
		AComponent)
		{
		    TComponentHelper.RemoveComponent(this, AComponent);
		}
		
		public virtual void SetParentComponent(Component 
		Value)
		{
		    TComponentHelper.SetParentComponent(this, Value);
		}
		
		public void SetSubComponent(bool IsSubComponent)
		{
		    TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
		{
		    return TComponentHelper.UpdateAction(this, Action);
		}
		
		public bool IsImplementorOf(
		[In]
		[IInterface]object I)
		{
		    return TComponentHelper.IsImplementorOf(this, I);
		}
		
		public bool ReferenceInterface(
		[In]
		[IInterface]object I, Borland.Vcl.TOperation Operation)
		{
		    return TComponentHelper.ReferenceInterface(this, I, Operation);
		}
		
		public static void ChangeComponentName(Component 
		Instance, 
		[In]
		string NewName)
		{
		    Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
		}
		
		public static void SetComponentParent(Component 
		Instance, Component 
		Parent)
		{
		    Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
		}
		
		public virtual void Assign(System.MarshalByRefObject Source)
		{
		    TPersistentHelper.Assign(this, Source);
		}
		
		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
		    return TPersistentHelper.GetRootDesigner(this);
		}
		
		public void Free()
		{
		    TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
		{
		    return TObjectHelper.ClassType(this);
		}
		
		/// <summary>
		/// Class reference type for TCustomDASQL. Its instance constructor records the type handle,
		/// its static constructor assigns a new instance to lt and runs TCustomDASQL's static
		/// constructor, and its factory method creates a component for a given owner.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public class MetaTCustomDASQL: Borland.Delphi.__na21253d601aa31a4612b438b
		{
		    public MetaTCustomDASQL()
		    {
		        FInstanceTypeHandle = (typeof(TCustomDASQL).TypeHandle);
		    }
		    
		    static 
		    MetaTCustomDASQL()
		    {
		        lt = new TCustomDASQL.MetaTCustomDASQL();
		        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomDASQL).TypeHandle);
		    }
		    
		    /// <summary>
		    /// Creates a new TCustomDASQL with the given owner and returns it as object.
		    /// </summary>
		    public virtual object __n44d8890f883820620ec58307(Component 
		    Owner)
		    {
		        object _result = new TCustomDASQL(Owner);
		        return _result;
		    }
		    
		    protected internal virtual void UpdateRegistry(bool Register, 
		    [In]
		    string ClassID, 
		    [In]
		    string ProgID)
		    {
		        TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
		    }
		}

		/// <summary>
		/// These static class methods take the class reference as Self and forward to
		/// TObjectHelper.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string ClassName(
		TCustomDASQL.MetaTCustomDASQL Self)
		{
		    return TObjectHelper.ClassName(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool ClassNameIs(
		TCustomDASQL.MetaTCustomDASQL Self, 
		[In]
		string Name)
		{
		    return TObjectHelper.ClassNameIs(Self, Name);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		[return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(
		TCustomDASQL.MetaTCustomDASQL Self)
		{
		    return TObjectHelper.ClassParent(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Type ClassInfo(
		TCustomDASQL.MetaTCustomDASQL Self)
		{
		    return TObjectHelper.ClassInfo(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool InheritsFrom(
		TCustomDASQL.MetaTCustomDASQL Self, 
		Borland.Delphi.__na21253d601aa31a4612b438b AClass)
		{
		    return TObjectHelper.InheritsFrom(Self, AClass);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static MemberInfo MethodAddress(
		TCustomDASQL.MetaTCustomDASQL Self, 
		[In]
		string AName)
		{
		    return TObjectHelper.MethodAddress(Self, AName);
		}
		
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string MethodName(
		TCustomDASQL.MetaTCustomDASQL Self, 
		MemberInfo ACode)
		{
		    return TObjectHelper.MethodName(Self, ACode);
		}
		
		public object FieldAddress(
		[In]
		string AName)
		{
		    return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref 
		object Message)
		{
		    TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Makes the DBAccess unit's static constructor run before this class is used, so
		/// unit-level members such as BaseSQLOldBehavior have run their initialization.
		/// </summary>
		static TCustomDASQL()
		{
		    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
		}
		
		/// <summary>
		/// Decides whether ParamData is streamed. When an ancestor exists, as for an inherited
		/// form, it is streamed only if FParams differs from the ancestor's; otherwise only if at
		/// least one parameter exists.
		/// </summary>
		private static bool ParamDataStored([In] TCustomDASQL Self, 
		[In]
		ref ae ALDefineProperties)
		{
		    bool _result;
		    if (((ALDefineProperties.Filer.Ancestor) != null))
		        _result = !(Self.FParams.IsEqual(((ALDefineProperties.Filer.Ancestor) as TCustomDASQL).FParams));
		    else
		        _result = ((Self.FParams.Count) > 0);
		    return _result;
		}
		
		/// <summary>
		/// Same rule as ParamDataStored, applied to FMacros and MacroData.
		/// </summary>
		private static bool MacroDataStored([In] TCustomDASQL Self, 
		[In]
		ref ae ALDefineProperties)
		{
		    bool _result;
		    if (((ALDefineProperties.Filer.Ancestor) != null))
		        _result = !(Self.FMacros.IsEqual(((ALDefineProperties.Filer.Ancestor) as TCustomDASQL).FMacros));
		    else
		        _result = ((Self.FMacros.Count) > 0);
		    return _result;
		}
	}
}
