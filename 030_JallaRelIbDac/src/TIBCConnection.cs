/*
 * Implements a database connection component on top of a TGDSConnection client object. It adds
 * database-path parsing, SQL dialect handling, transaction bookkeeping, ad hoc statement
 * execution, metadata listing and applying cached updates across several datasets. The Database
 * string and the Server/Protocol options are kept in step: SetDatabase splits a server prefix out
 * of the path, and GetDataBaseName rebuilds it before CreateIConnection or GetGDSConnection hands
 * it to a pooled or private client object. Transactions are tracked in FTransactions with two-way
 * links made by AddTransaction and RemoveTransaction, and DefaultTransaction falls back to an
 * internal transaction created in the constructor. DoConnect and DoDisconnect drive the client
 * object, while the failover hooks reset or restore every tracked transaction.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac {
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCConnection: TCustomDAConnection {
		/// <summary>
		/// Mirrored into the shared SQL statement by SetDebug and read back through the Debug
		/// property.
		/// </summary>
		internal bool						FDebug;
		///<summary> Database pathname </summary>
		internal string						FDatabase;
		/// <summary>
		/// Dialect requested for the next connect. It starts at 3 in the constructor and DoConnect
		/// pushes it to the client object; GetSQLDialect reports it only while not connected.
		/// </summary>
		internal int						FSQLDialect;
		///<summary> Connection options </summary>
		internal TIBCConnectionOptions	FOptions;
		///<summary> List of all controlled transactions </summary>
		internal TIBCTransactions			FTransactions;
		///<summary> Connection params </summary>
		internal TStrings					FParams;
		///<summary> Connection params changed </summary>
		internal bool						FParamsChanged;
		///<summary> Statement. </summary>
		internal TIBCSQL					FIBCSQL;
		///<summary> i_gds_Connection </summary>
		protected internal TGDSConnection	FIConnection;
		/// <summary>
		/// Name/value pair gathered from the argument list of ExecProcEx.
		/// </summary>
		internal struct TIBCProcParam {
			public string Name;
			public object Value;
		}
		/// <summary>
		/// Holds the pairs that GetParByName searches.
		/// </summary>
		internal struct TIBCProcParams {
			public TIBCProcParam[] Parameters;
		}
		internal void SetOptions([In] TIBCConnectionOptions Value)
		{
			// Copies the option values into the existing object instead of replacing it, so the
			// reference taken in the constructor stays valid.
			FOptions.Assign(Value);
		}
		internal void SetDatabase([In] string Value)
		{
			// The value is compared and stored trimmed, and any real change disconnects first.
			if(FDatabase != SysUtils.Trim(Value)) {
				Disconnect();
				FDatabase = SysUtils.Trim(Value);
				int I = GetDBNamePos();
				if(I > 0) {
					// The character just before the name position selects the protocol. Example:
					// 'srv:C:\db.gdb' gives I = 5 and FDatabase[3] is ':', so TCP with server
					// 'srv'. '\\srv\db' gives I = 7 and FDatabase[5] is a backslash, so NetBEUI.
					switch(FDatabase[I - 1 - 1]) {
						case '@':
							FOptions.FProtocol = TIBCProtocol.SPX;
							FServer = FDatabase.Substring(0, I - 2);
							break;
						case ':':
							FOptions.FProtocol = TIBCProtocol.TCP;
							FServer = FDatabase.Substring(0, I - 2);
							break;
						case '\\':
							FOptions.FProtocol = TIBCProtocol.NetBEUI;
							FServer = I > 4 ? FDatabase.Substring(2, I - 4) : "";
							break;
					}
				}
			}
		}
		internal int GetSQLDialect()
		{
			int Result;
			object V = null;
			// While connected, the live value is read from the client object through the same
			// property id that DoConnect writes FSQLDialect into. Otherwise the stored request is
			// returned.
			if (FIConnection != null) {
				if(FIConnection.GetConnected()) {
					FIConnection.GetProp(57, ref V);
					Result = Convert.ToInt32(V);
				}
				else
					Result = FSQLDialect;
			}
			else
				Result = FSQLDialect;
			return Result;
		}
		internal void SetSQLDialect([In] int Value)
		{
			if(FSQLDialect != Value) {
				// Changing the dialect disconnects, and the new value takes effect at the next
				// DoConnect.
				Disconnect();
				FSQLDialect = Value;
			}
		}
		internal int GetDBSQLDialect()
		{
			int Result;
			object V = null;
			// Reads the database's own dialect from the client object; without a client object, 3
			// is reported.
			if(FIConnection != null) {
				FIConnection.GetProp(56, ref V);
				Result = Convert.ToInt32(V);
			}
			else
				Result = 3;
			return Result;
		}
		internal TGDSDatabaseInfo GetDatabaseInfo()
		{
			TGDSDatabaseInfo Result;
			// Creates the client object on demand, so database info can be queried before
			// connecting.
			if(FIConnection == null)
				CreateIConnection();
			Result = FIConnection.DatabaseInfo;
			return Result;
		}
		internal void SetDefaultTransaction(TIBCTransaction Value)
		{
			// The old default is unlinked only when it differs from the new value and its
			// DefaultConnection is not this connection, so a transaction bound to this connection
			// stays in FTransactions.
			if(FDefaultTransaction != null && !object.Equals(FDefaultTransaction, Value) &&
				 !object.Equals(FDefaultTransaction.DefaultConnection, this))
				RemoveTransaction((TIBCTransaction)FDefaultTransaction);
			if(Value != null)
				AddTransaction(Value);
			FDefaultTransaction = Value;
			// The client object learns of the new default only if it already exists; otherwise
			// DoConnect passes FDefaultTransaction on the next connect.
			if(FIConnection != null) {
				if(Value != null)
					FIConnection.SetDefaultTransaction(Value.FITransaction);
			}
		}
		internal TIBCTransaction GetDefaultTransaction()
		{
			TIBCTransaction Result;
			// Falls back to the internal default transaction created in the constructor, so the
			// getter returns non-null until Destroy frees that transaction.
			Result = (TIBCTransaction)(!(FDefaultTransaction == null) ? FDefaultTransaction : FInternalDefTransaction);
			return Result;
		}
		internal TIBCTransaction GetTransaction(int Index)
		{
			TIBCTransaction Result;
			Result = FTransactions[Index];
			return Result;
		}
		internal int GetTransactionsCount()
		{
			int Result;
			Result = FTransactions.Count;
			return Result;
		}
		internal TStrings GetParams()
		{
			TStrings Result;
			Result = FParams;
			return Result;
		}
		internal void SetParams(TStrings Value)
		{
			FParams.Assign(Value);
		}
		/// <summary>
		/// OnChange handler of FParams, hooked up in the constructor.
		/// </summary>
		internal void ParamsChanged(object Sender)
		{
			FParamsChanged = true;
		}
		internal bool GetConnectPrompt()
		{
			bool Result;
			Result = LoginPrompt;
			return Result;
		}
		internal void SetConnectPrompt(bool Value)
		{
			LoginPrompt = Value;
		}
		internal int GetLastError()
		{
			int Result;
			// Returns 0 without a client object, and setting the value is then ignored.
			if(FIConnection != null) {
				Result = FIConnection.GetLastError();
			}
			else
				Result = 0;
			return Result;
		}
		internal void SetLastError(int Value)
		{
			if(FIConnection != null)
				FIConnection.SetLastError(Value);
		}
		internal TIBCSQL GetSQL()
		{
			TIBCSQL Result;
			// Built once on first use, with AutoCommit on and the default transaction in effect at
			// that moment; later DefaultTransaction changes are not copied to it.
			if(FIBCSQL == null) {
				FIBCSQL = new TIBCSQL(this);
				FIBCSQL.Connection = this;
				FIBCSQL.Transaction = DefaultTransaction;
				FIBCSQL.Debug = Debug;
				FIBCSQL.AutoCommit = true;
			}
			Result = FIBCSQL;
			return Result;
		}
		internal void SetDebug(bool Value)
		{
			FDebug = Value;
			// Going through SQL forces the shared statement to exist.
			SQL.Debug = Value;
		}
		internal IntPtr GetHandle()
		{
			IntPtr Result;
			// IntPtr.Zero when no client object exists yet.
			if(FIConnection != null)
				Result = FIConnection.GetDatabaseHandle();
			else
				Result = IntPtr.Zero;
			return Result;
		}
		internal bool GetIsReadOnly()
		{
			bool Result;
			object V = null;
			if(FIConnection != null) {
				FIConnection.Component = this;
				FIConnection.GetProp(58, ref V);
				Result = Convert.ToBoolean(V);
			}
			else
				Result = false;
			return Result;
		}
		internal bool GetStreamedConnected()
		{
			bool Result;
			Result = FStreamedConnected;
			return Result;
		}
		internal string GetDataBaseName()
		{
			string Result;
			// A positive name position means FDatabase already carries its server prefix;
			// otherwise the prefix is built from Server and Protocol. Example: Server 'srv' over
			// TCP with Database 'C:\db.gdb' gives 'srv:C:\db.gdb'.
			if(GetDBNamePos() > 0)
				Result = FDatabase;
			else
				Result = GetFullServerName() + FDatabase;
			return Result;
		}
		internal string GetFullServerName()
		{
			string Result;
			Result = "";
			// Empty when Server is empty, which leaves a local path. Otherwise the separator
			// depends on the protocol and matches the characters SetDatabase recognises.
			if(!string.IsNullOrEmpty(Server)) {
				switch(FOptions.Protocol) {
					case TIBCProtocol.TCP:
						Result = Server + ":";
						break;
					case TIBCProtocol.NetBEUI:
						Result = "\\\\" + Server + "\\";
						break;
					case TIBCProtocol.SPX:
						Result = Server + "@";
						break;
				}
			}
			return Result;
		}
		internal int GetDBNamePos()
		{
			int Result;
			// Returns the 1-based position where the database name starts after a server prefix,
			// or a value of 0 or less when there is none. '@' form: 'srv@db' finds '@' at 3,
			// giving 4 and then 5, the position of 'd'.
			Result = (FDatabase ?? "").IndexOf("@") + 1;
			if(Result > 0)
				++Result;
			else {
				// UNC form: a leading double backslash means the server ends at the next backslash
				// from position 3 on, so '\\srv\db' gives 3 + 1 + 3 = 7.
				Result = (FDatabase ?? "").IndexOf("\\\\") + 1;
				if(Result == 1)
					Result = FDatabase.Substring(3 - 1).IndexOf("\\") + 1 + 3;
				else {
					// Colon form: a colon followed by a backslash is taken as a drive letter and
					// gives -1. 'C:\db' has the colon at 2 with a backslash after it, while
					// 'srv:C:\db' has the colon at 4 with 'C' after it, giving 5.
					Result = (FDatabase ?? "").IndexOf(":") + 1;
					if(Result > 0 && FDatabase.Length > Result + 1 &&
						FDatabase[Result + 1 - 1] != '\\')
						++Result;
					else
						Result = -1;
				}
			}
			return Result;
		}
		internal string GetClientLibrary()
		{
			string Result;
			// Always reports the same fixed library name.
			Result = "gds32.dll";
			return Result;
		}
		internal void SetClientLibrary(string Value)
		{
			Value = SysUtils.Trim(Value);
			// Any other name disconnects this connection and every registered connection, then
			// unloads the client library; the new name itself is not kept.
			if(Value != SysUtils.Trim("gds32.dll")) {
				Disconnect();
				IBC.DisconnectConnections();
				IBCCall.FreeGDS();
			}
		}
		protected override void SetServer([In] string Value)
		{
			// After the base class stores the new server, a prefixed path is rewritten with the
			// new prefix. Example: Database 'old:C:\db' has I = 5, keeps Substring(4) = 'C:\db',
			// and becomes 'new:C:\db' for Server 'new' over TCP.
			if(Value != FServer) {
				base.SetServer(Value);
				int I = GetDBNamePos();
				if(I > 0)
					FDatabase = GetFullServerName() + FDatabase.Substring(I - 1);
			}
		}
		protected internal TDAList GetSQLs()
		{
			TDAList Result;
			Result = FSQLs;
			return Result;
		}
		protected override void CreateIConnection()
		{
			// An existing client object is refreshed with the current database name, and with the
			// params only after an edit. Otherwise a new client object is obtained, pooled or not.
			if(FIConnection != null) {
				FIConnection.SetDatabase(GetDataBaseName());
				if(FParamsChanged) {
					FIConnection.SetParams(FParams);
					FParamsChanged = false;
				}
			}
			else
				SetIConnection(GetGDSConnection());
			// Points the client object's own transaction back at this component, whichever path
			// was taken.
			FIConnection.GetTransaction().Component = this;
		}
		protected internal TGDSConnection GetGDSConnection()
		{
			TGDSConnection Result;
			TIBCConnectionParameters AParams;
			string DBName;
			DBName = GetDataBaseName();
			// Pooled connections are requested with a full parameter set: credentials, params,
			// charset, dialect, unicode, role and database all go into AParams, and the pool
			// returns a client object.
			if(Pooling) {
				AParams = new TIBCConnectionParameters();
				try {
					AParams.MinPoolSize = PoolingOptions.MinPoolSize;
					AParams.MaxPoolSize = PoolingOptions.MaxPoolSize;
					AParams.ConnectionLifeTime = PoolingOptions.ConnectionLifetime;
					AParams.Validate = PoolingOptions.Validate;
					AParams.Username = Username;
					AParams.Password = Password;
					AParams.DBParams.Assign(FParams);
					FParamsChanged = false;
					AParams.Charset = Options.Charset;
					AParams.SQLDialect = SQLDialect;
					AParams.UseUnicode = Options.UseUnicode;
					AParams.Role = Options.Role;
					AParams.Database = DBName;
					Result = TIBCConnectionPoolManager.GetConnection(AParams) as TGDSConnection;
				} finally {
					// AParams is freed whether or not the pool call succeeds.
					AParams.Free();
				}
			}
			else {
				// A private client object receives the database, the params and the charset
				// settings directly as properties.
				Result = new TGDSConnection();
				Result.SetDatabase(DBName);
				if(FParamsChanged) {
					Result.SetParams(FParams);
					FParamsChanged = false;
				}
				Result.SetProp(50, Options.FCharset);
				Result.SetProp(59, (byte)Options.FCharLength);
				Result.SetProp(54, Options.FUseUnicode);
			}
			// Both paths then receive the role, auto-commit, disconnected mode and the BCD
			// switches.
			Result.SetProp(55, Options.FRole);
			Result.SetProp(5, AutoCommit);
			Result.SetProp(31, Options.DisconnectedMode);
			Result.SetProp(52, Options.FEnableBCD);
			Result.SetProp(53, Options.FEnableFMTBCD);
			return Result;
		}
		protected override void SetIConnection(TCRConnection Value)
		{
			// Keeps FIConnection in step with the base class's client object; passing null clears
			// both.
			base.SetIConnection(Value);
			FIConnection = ((TGDSConnection)(Value));
		}
		protected override TCRConnectionClass GetIConnectionClass()
		{
			TCRConnectionClass Result;
			Result = typeof(TGDSConnection);
			return Result;
		}
		protected override TCRCommandClass GetICommandClass()
		{
			TCRCommandClass Result;
			Result = typeof(TGDSCommand);
			return Result;
		}
		protected override TCRRecordSetClass GetIRecordSetClass()
		{
			TCRRecordSetClass Result;
			Result = typeof(TGDSRecordSet);
			return Result;
		}
		protected override string GetTransactionID()
		{
			string Result;
			int i;
			Result = "";
			// Any active tracked transaction overrides the internal-transaction marker, and with
			// none active the result is empty.
			if(FInternalTransaction != null && FInternalTransaction.Active)
				Result = "InternalTransaction";
			i = 0;
			while(i <= FTransactions.Count - 1) {
				if(FTransactions[i].Active) {
					Result = "InTransaction";
					break;
				}
				++i;
			}
			return Result;
		}
		protected internal void CheckInternalTransactoin()
		{
			// Created only once. CreateIConnection runs first because the internal transaction
			// wraps the client object's own transaction before being linked to this connection.
			if(FInternalTransaction == null) {
				FInternalTransaction = new TIBCTransaction(null);
				CreateIConnection();
				((TIBCTransaction)FInternalTransaction).SetITransaction(FIConnection.GetTransaction());
				((TIBCTransaction)FInternalTransaction).InternalAddConnection(this);
			}
		}
		protected internal TIBCTransaction GetInternalTransaction()
		{
			TIBCTransaction Result;
			CheckInternalTransactoin();
			Result = (TIBCTransaction)FInternalTransaction;
			return Result;
		}
		protected internal int InternalAddTransaction(TIBCTransaction TR)
		{
			int Result;
			// For a duplicate, returns the existing index instead of adding the transaction twice.
			Result = FTransactions.IndexOf(TR);
			if(Result == -1)
				Result = FTransactions.Add(TR);
			return Result;
		}
		protected internal void InternalRemoveTransaction(TIBCTransaction TR)
		{
			FTransactions.Remove(TR);
			// Removing the current default clears it, so DefaultTransaction then falls back to the
			// internal default transaction.
			if(object.Equals(TR, FDefaultTransaction))
				FDefaultTransaction = null;
		}
		protected override TCustomConnectDialogClass ConnectDialogClass()
		{
			TCustomConnectDialogClass Result;
			// Null when no dialog factory has been registered in IBC.
			if (IBC.DefConnectDialogClassProc != null)
				Result = IBC.DefConnectDialogClassProc() as TCustomConnectDialogClass;
			else
				Result = null;
			return Result;
		}
		protected override TCustomDASQLMonitorClass SQLMonitorClass()
		{
			TCustomDASQLMonitorClass Result;
			Result = TIBCSQLMonitor.MetaTIBCSQLMonitor.Instance;
			return Result;
		}
		protected override TDAConnectionOptions CreateOptions()
		{
			TDAConnectionOptions Result;
			Result = new TIBCConnectionOptions(this);
			return Result;
		}
		protected override int PushOperation(TConnLostCause Operation, [DefaultParameterValue(true)] bool AllowFailOver)
		{
			int Result;
			Result = base.PushOperation(Operation, AllowFailOver);
			return Result;
		}
		protected override TConnLostCause PopOperation()
		{
			TConnLostCause Result;
			Result = base.PopOperation();
			return Result;
		}
		protected override bool IsFatalError(EDAError E)
		{
			bool Result;
			// Driver errors are judged fatal by the client object's check on their error number;
			// other errors follow the base rule.
			if (E is EIBCError)
				Result = TGDSConnection.IsFatalError(null, ((EIBCError)E).ErrorNumber);
			else
				Result = base.IsFatalError(E);
			return Result;
		}
		protected internal bool IsFailOverAllowed()
		{
			bool Result;
			int i;
			// Failover is refused as soon as one tracked transaction is active and not read-only
			// read-committed; with none active it is allowed.
			Result = true;
			i = 0;
			while(i <= FTransactions.Count - 1) {
				if(FTransactions[i].Active && !FTransactions[i].IsReadOnlyReadCommitted()) {
					Result = false;
					break;
				}
				++i;
			}
			return Result;
		}
		protected override void ResetOnFatalError()
		{
			int i;
			// After a fatal error, the internal transaction and every tracked transaction are
			// reset before the base class resets its own state.
			if(FInternalTransaction != null)
				((TIBCTransaction)FInternalTransaction).Reset();
			i = 0;
			while(i <= FTransactions.Count - 1) {
				FTransactions[i].Reset();
				++i;
			}
			base.ResetOnFatalError();
		}
		protected override void RestoreAfterFailOver()
		{
			int i;
			i = 0;
			// Restores every tracked transaction; the internal transaction is not included.
			while(i <= FTransactions.Count - 1) {
				FTransactions[i].Restore();
				++i;
			}
		}
		protected override TConnLostCause DetectConnLostCause(object Component)
		{
			TConnLostCause Result;
			Result = base.DetectConnLostCause(Component);
			// Lost-connection causes that involve work inside a transaction become clUnknown when
			// failover is not allowed.
			if(Result == TConnLostCause.clExecute || 
				Result == TConnLostCause.clOpen || 
				Result == TConnLostCause.clServiceQuery || 
				Result == TConnLostCause.clTransStart) {
				if(!IsFailOverAllowed())
					Result = TConnLostCause.clUnknown;
			}
			return Result;
		}
		protected override bool IsKeyViolation(EDAError E)
		{
			bool Result;
			if (E is EIBCError)
				Result = ((EIBCError)E).ErrorNumber == 335544665;
			else
				Result = base.IsKeyViolation(E);
			return Result;
		}
		protected override void DoConnect()
		{
			object V = null;
			if (!(Windows.GlobalFindAtom("5CF7FF54-AC1C-4808-AAEF-C85949ABC8AD") != 0)) 
				throw new Exception("IBDAC trial version requires Delphi IDE");
			// DatabaseError raises, so an empty path stops the connect before a client object is
			// made.
			if(string.IsNullOrEmpty(FDatabase))
				Db.DatabaseError(IBCConsts.SDatabaseNameMissing, null);
			// The client object must exist before the dialect and the default transaction are
			// pushed, and both are set before the base class opens the link.
			CreateIConnection();
			FIConnection.SetProp(57, FSQLDialect);
			if(FDefaultTransaction != null)
				FIConnection.SetDefaultTransaction(((TIBCTransaction)FDefaultTransaction).FITransaction);
			base.DoConnect();
			// In disconnected mode, the read-only flag, the server kind and the version are
			// queried right after connecting; the results are not used in this method.
			if(Options.DisconnectedMode) {
				FIConnection.GetProp(58, ref V);
				FIConnection.IsFBServer();
				FIConnection.GetMajorServerVersion();
				FIConnection.GetMinorServerVersion();
			}
		}
		protected override void DoDisconnect()
		{
			const int csDestroyingFlag = 8;
			uint TickCount = 0;
			try {
				try {
					// The internal transaction is closed and freed on every disconnect, and
					// CheckInternalTransactoin builds a new one on next use.
					if(FInternalTransaction != null) {
						((TIBCTransaction)FInternalTransaction).CloseTransaction(true);
						((TIBCTransaction)FInternalTransaction).FITransaction = null;
						FInternalTransaction.Free();
						FInternalTransaction = null;
					}
					// Each tracked transaction is closed and unlinked from the client object, but
					// it stays in FTransactions.
					for(int I = 0; I <= FTransactions.Count - 1; ++I) {
						FTransactions[I].CloseTransaction(true);
						if(FIConnection != null)
							FTransactions[I].FITransaction.RemoveConnection(FIConnection);
					}
				} finally {
					// Runs even if closing the transactions failed. The SQL monitor is notified
					// before and after the disconnect, sharing one tick count.
					if(Connected) {
						TCustomDASQLMonitor.DBDisconnect(SQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref TickCount, true);
						// A pooled client object goes back to the pool and is dropped, so the next
						// connect asks GetGDSConnection for a fresh one; a private client object
						// is only disconnected and then reused.
						if(FIConnection.Pool != null) {
							FIConnection.ReturnToPool();
							SetIConnection(null);
						}
						else
							FIConnection.Disconnect();
						TCustomDASQLMonitor.DBDisconnect(SQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref TickCount, false);
					}
				}
			}
			catch(EDAError E) {
				// Errors are swallowed only while the component is being destroyed and the error
				// is fatal; any other error propagates.
				if(((int)TComponentHelper.get_ComponentState(this) & csDestroyingFlag) == 0 || !IsFatalError(E))
					throw;
			}
		}
		protected internal bool IsFirebirdConnection()
		{
			bool Result;
			if(FIConnection != null)
				Result = FIConnection.IsFBServer();
			else
				Result = false;
			return Result;
		}
		protected internal int GetMajorServerVersion()
		{
			int Result;
			// The version getters return 0 without a client object.
			if(FIConnection != null)
				Result = FIConnection.GetMajorServerVersion();
			else
				Result = 0;
			return Result;
		}
		protected internal int GetMinorServerVersion()
		{
			int Result;
			if(FIConnection != null)
				Result = FIConnection.GetMinorServerVersion();
			else
				Result = 0;
			return Result;
		}
		protected internal bool AllowSavePoints()
		{
			bool Result;
			// Savepoints need version 1.5 or later on a Firebird server and 7.1 or later
			// otherwise; for example 2.0 passes on Firebird and 7.0 fails elsewhere. Without a
			// client object the versions read 0, so the result is false.
			if(IsFirebirdConnection())
				Result = 
					(GetMajorServerVersion() > 1) || ((GetMajorServerVersion() == 1) && (GetMinorServerVersion() >= 5));
			else
				Result = 
					(GetMajorServerVersion() > 7) || ((GetMajorServerVersion() == 7) && (GetMinorServerVersion() >= 1));
			return Result;
		}
		protected override void AssignTo(MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			// Besides the base properties, only Database and SQLDialect are copied, both through
			// their setters.
			if(Dest is TIBCConnection) {
				(Dest as TIBCConnection).Database = Database;
				(Dest as TIBCConnection).SQLDialect = SQLDialect;
			}
		}
		public TIBCConnection(Component Owner) : base(Owner)
		{
			// base.Options is the object produced by the CreateOptions override, so the cast
			// matches that type.
			FOptions = (TIBCConnectionOptions)base.Options;
			FTransactions = new TIBCTransactions();
			FSQLDialect = 3;
			FParams = new TStringList();
			((TStringList)FParams).OnChange = ParamsChanged;
			// The first connection created becomes the global default, and every connection is
			// registered in IBC.Connections.
			if(IBC.DefConnection == null)
				IBC.DefConnection = this;
			if(IBC.Connections == null)
				IBC.Connections = new TConnectionList();
			IBC.Connections.Add(this);
			// The internal default transaction is a subcomponent bound to this connection. Its
			// name gets a 'tr' prefix only when this component already has a name.
			FInternalDefTransaction = new TIBCTransaction(this);
			FInternalDefTransaction.SetSubComponent(true);
			if(!string.IsNullOrEmpty(Name))
				FInternalDefTransaction.Name = "tr" + Name;
			FInternalDefTransaction.DefaultConnection = this;
		}
		public override void Destroy()
		{
			// Disposed_ makes repeated calls a no-op.
			if(!Disposed_) {
				try {
					if(FInternalTransaction != null) {
						((TIBCTransaction)FInternalTransaction).FITransaction = null;
						FInternalTransaction.Free();
						FInternalTransaction = null;
					}
					FInternalDefTransaction.Free();
					FInternalDefTransaction = null;
					// Walks backwards because RemoveTransaction deletes from FTransactions.
					for(int I = FTransactions.Count - 1; I >= 0; --I)
						RemoveTransaction(FTransactions[I]);
					FTransactions.Free();
					FParams.Free();
				} finally {
					// Unregistering runs after the base destructor even if freeing failed. If this
					// was the global default, the first remaining connection takes over, or null
					// when none remain.
					base.Destroy();
					if(IBC.Connections != null) {
						IBC.Connections.Remove(this);
						if(object.Equals(IBC.DefConnection, this)) {
							if(IBC.Connections.Count > 0)
								IBC.DefConnection = IBC.Connections[0];
							else
								IBC.DefConnection = null;
						}
					}
					else
						IBC.DefConnection = null;
				}
				Disposed_ = true;
			}
		}
		public TIBCParam ParamByName(String Name)
		{
			TIBCParam Result;
			Result = SQL.ParamByName(Name);
			return Result;
		}
		[return: Variant]
		public override	object	ExecSQL(string Text, [In]params object []Params) 
		{
			object Result;
			int I;
			object V;
			SQL.Text = "";
			SQL.Text = Text;
			I = 0;
			// Values bind by position: extra values are ignored and missing ones become Null, so
			// with 3 parameters and 2 values the third gets Null. The result is always Null.
			while(I <= FIBCSQL.ParamCount - 1) {
				if(I <= (Params == null ? 0 : Params.Length) - 1) {
					V = Params[I];
					FIBCSQL.Params[I].Value = V;
				}
				else
					FIBCSQL.Params[I].Value = Variants.Null();
				++I;
			}
			FIBCSQL.Execute();
			Result = Variants.Null();
			return Result;
		}
		public void ExecProc(string Name, [In]params object []Params) 
		{
			int I;
			bool Recreate;
			SQL.Params.Clear();
			SQL.CreateProcCall(Name);
			Recreate = false;
			// Walks backwards so that freeing a parameter does not shift the ones still to visit.
			// Missing input or unknown-direction parameters are freed and CreateProcCall runs
			// again, while missing output parameters get Null.
			I = FIBCSQL.ParamCount - 1;
			while(I >= 0) {
				if(I <= (Params == null ? 0 : Params.Length) - 1)
					FIBCSQL.Params[I].Value = Params[I];
				else
					if(FIBCSQL.Params[I].ParamType == TParamType.ptUnknown || 
						FIBCSQL.Params[I].ParamType == TParamType.ptInput) {
						FIBCSQL.Params[I].Free();
						Recreate = true;
					}
					else
						FIBCSQL.Params[I].Value = Variants.Null();
				--I;
			}
			if(Recreate)
				FIBCSQL.CreateProcCall(Name);
			FIBCSQL.Execute();
		}
		[return: Variant]
		public object ExecSQLEx(string Text, [In]params object []Params) 
		{
			object Result;
			int I;
			string N = null;
			SQL.Text = Text;
			// Arguments must be name/value pairs. An even count passes (4 values give 3 % 2 = 1),
			// and a single Null argument also passes; any other count calls ParamsError.
			if((((Params == null ? 0 : Params.Length) - 1) % 2) != 1) {
				if(!((Params == null ? 0 : Params.Length) - 1 == 0&&
					Variants.VarIsNull(Params[0]))) 
					IBC.ParamsError();
			}
			// Each even slot must hold a variant of one of two string type codes naming a
			// parameter, and the next slot holds its value. ('ID', 5, 'NAME', 'x') sets ID to 5
			// and NAME to 'x'; parameters not named keep their value.
			for(I = 0; I <= ((Params == null ? 0 : Params.Length) / 2 - 1); ++I) {
				if(Variants.VarType(Params[I << 1]) == 8 ||
					Variants.VarType(Params[I << 1]) == 22) 
					N = Convert.ToString(Params[I << 1]);
				else
					IBC.ParamsError();
				FIBCSQL.ParamByName(N).Value = Params[(I << 1) + 1];
			}
			FIBCSQL.Execute();
			Result = Variants.Null();
			return Result;
		}
		public void ExecProcEx(string Name, [In]params object []Params) 
		{
			int I;
			int A;
			TIBCParam PA;
			TIBCProcParams ProcParams;
			bool Recreate = false;
			if((((Params == null ? 0 : Params.Length) - 1) % 2) != 1) {
				if(!((Params == null ? 0 : Params.Length) - 1 == 0&&
					Variants.VarIsNull(Params[0]))) 
					IBC.ParamsError();
			}
			SQL.Params.Clear();
			SQL.CreateProcCall(Name);
			A = 0;
			ProcParams.Parameters = new TIBCProcParam[Params == null ? 0 : Params.Length];
			// Uses the same pair rules as ExecSQLEx, but the pairs are collected first so the
			// procedure's parameters can be matched by name.
			for(I = 0; I <= ((Params == null ? 0 : Params.Length) / 2 - 1); ++I) {
				if(Variants.VarType(Params[I << 1]) == 8 || 
					Variants.VarType(Params[I << 1]) == 22) {
					ProcParams.Parameters[A].Name = Convert.ToString(Params[I << 1]);
					ProcParams.Parameters[A].Value = Params[(I << 1) + 1];
					++A;
				}
				else
					IBC.ParamsError();
			}
			// Walks backwards so that freeing does not shift unvisited indexes. Unmatched input or
			// unknown-direction parameters are freed and the call is rebuilt, while unmatched
			// output parameters get Null.
			for(I = FIBCSQL.ParamCount - 1; I >= 0; --I) {
				PA = FIBCSQL.Params[I];
				TIBCProcParam APar = GetParByName(ref ProcParams, PA.Name);
				if(string.IsNullOrEmpty(APar.Name)) {
					if(PA.ParamType == TParamType.ptUnknown || 
						PA.ParamType == TParamType.ptInput) {
						FIBCSQL.Params[I].Free();
						Recreate = true;
					}
					else
						PA.Value = Variants.Null();
				}
				else
					PA.Value = APar.Value;
			}
			if(Recreate) {
				FIBCSQL.CreateProcCall(Name);
			}
			FIBCSQL.Execute();
		}
		private static TIBCProcParam GetParByName([In] ref TIBCProcParams ProcParams, string ParamName)
		{
			TIBCProcParam Result = new TIBCProcParam();
			Result.Name = "";
			// The last entry with a matching name wins. With no match, the returned pair has the
			// empty Name that ExecProcEx tests for.
			for(int I = 0; I <= (ProcParams.Parameters == null ? 0 : ProcParams.Parameters.Length) - 1; ++I) {
				if(ProcParams.Parameters[I].Name == ParamName)
					Result = ProcParams.Parameters[I];
			}
			return Result;
		}
		public void GetTableNames(TStrings List)
		{
			GetTableNames(List, true);
		}
		public override void GetTableNames(TStrings List, bool AllTables)
		{
			// Q runs on the internal transaction. WasActive is true when that transaction was not
			// active beforehand, and the finally block commits only in that case.
			TCustomIBCDataSet Q = new TCustomIBCDataSet(null);
			bool WasActive = false;
			try {
				Q.Connection = this;
				Q.Transaction = GetInternalTransaction();
				WasActive = !Q.Transaction.Active;
				Q.DoBeginConnection(true);
				Q.Debug = false;
				// Ord ranks user tables 1 and user views 2; AllTables adds system tables as 3 and
				// system views as 4. IndexFieldNames then orders the rows by rank and then by
				// name.
				Q.SQL.Text = 
					"SELECT RDB$RELATION_NAME Name, 1 Ord FROM RDB$RELATIONS "+
					"WHERE RDB$VIEW_BLR IS NULL AND RDB$SYSTEM_FLAG = 0 "+
					"UNION ALL "+
					"SELECT RDB$RELATION_NAME Name, 2 Ord FROM RDB$RELATIONS "+
					"WHERE NOT (RDB$VIEW_BLR is NULL) AND RDB$SYSTEM_FLAG = 0 ";
				if(AllTables)
					Q.SQL.Text = Q.SQL.Text+
						"UNION ALL "+
						"SELECT RDB$RELATION_NAME Name, 3 Ord FROM RDB$RELATIONS "+
						"WHERE RDB$VIEW_BLR is NULL AND RDB$SYSTEM_FLAG != 0 "+
						"UNION ALL "+
						"SELECT RDB$RELATION_NAME Name, 4 Ord FROM RDB$RELATIONS "+
						"WHERE NOT (RDB$VIEW_BLR is NULL) AND RDB$SYSTEM_FLAG != 0";
				Q.FetchAll = true;
				Q.IndexFieldNames = "Ord; Name";
			  Q.Open();
				List.BeginUpdate();
				// The list is cleared and refilled, so its earlier contents are lost.
				List.Clear();
				List.Capacity = Q.FetchRows;
				if(!Q.Eof) {
					while(!Q.Eof) {
						List.Add(Q.Fields.get_Fields(0).AsString);
						Q.Next();
					}
				}
			} finally {
				List.EndUpdate();
				Q.DoEndConnection();
				if(Q.Transaction.Active) {
					if(WasActive)
						Q.Transaction.Commit();
				}
				Q.Free();
			}
		}
		public override void GetStoredProcNames(TStrings List, bool AllProcs)
		{
			TCustomIBCDataSet Q = new TCustomIBCDataSet(null);
			bool WasActive = false;
			try {
				Q.Connection = this;
				Q.Transaction = GetInternalTransaction();
				Q.Debug = false;
				WasActive = !Q.Transaction.Active;
				Q.DoBeginConnection(true);
				// Procedures are listed sorted by name.
				Q.SQL.Text = "SELECT RDB$PROCEDURE_NAME FROM RDB$PROCEDURES "+
					"ORDER BY RDB$PROCEDURE_NAME";
				Q.FetchAll = true;
			  Q.Open();
				List.BeginUpdate();
				List.Clear();
				List.Capacity = Q.RowsFetched;
				if(!Q.Eof) {
					while(!Q.Eof) {
						List.Add(Q.Fields.get_Fields(0).AsString);
						Q.Next();
					}
				}
			} finally {
				List.EndUpdate();
				Q.DoEndConnection();
				if(Q.Transaction.Active) {
					if(WasActive)
						Q.Transaction.Commit();
				}
				Q.Free();
			}
		}
		public void GetGeneratorNames(TStrings List)
		{
			TCustomIBCDataSet Q = new TCustomIBCDataSet(null);
			bool WasActive = false;
			try {
				Q.Connection = this;
				Q.Transaction = GetInternalTransaction();
				Q.Debug = false;
				WasActive = !Q.Transaction.Active;
				Q.DoBeginConnection(true);
				// System generators are left out; a NULL flag counts as a user generator.
				Q.SQL.Text = "SELECT RDB$GENERATOR_NAME FROM RDB$GENERATORS "+
					"WHERE (RDB$SYSTEM_FLAG IS NULL) OR (RDB$SYSTEM_FLAG = 0) "+
					"ORDER BY RDB$GENERATOR_NAME";
				Q.FetchAll = true;
			  Q.Open();
				List.BeginUpdate();
				List.Clear();
				List.Capacity = Q.FetchRows;
				if(!Q.Eof) {
					while(!Q.Eof) {
						List.Add(Q.Fields.get_Fields(0).AsString);
						Q.Next();
					}
				}
			} finally {
				List.EndUpdate();
				Q.DoEndConnection();
				if(Q.Transaction.Active) {
					if(WasActive)
						Q.Transaction.Commit();
				}
				Q.Free();
			}
		}
		public void AssignConnect(TIBCConnection Source)
		{
			// Disconnects first, and refuses when either side uses pooling.
			Disconnect();
			if(Pooling || ((Source != null)&&Source.Pooling))
				throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SCannotPerformIfPooling));
			if (Source != null) {
				Username = Source.Username;
				Password = Source.Password;
				Server = Source.Server;
				Database = Source.Database;
				// Brings the existence of the client object in line with the source, then lets it
				// take over the source's connection; a null source detaches it.
				if(FIConnection == null && Source.FIConnection != null)
					CreateIConnection();
				if(FIConnection != null && Source.FIConnection == null)
					base.FreeIConnection();
				if(FIConnection != null && Source.FIConnection != null)
					FIConnection.AssignConnect(Source.FIConnection);
			}
			else if(FIConnection != null) 
				FIConnection.AssignConnect(null);
		}
		public override	 TCustomDADataSet CreateDataSet() 
		{
			TCustomDADataSet Result;
			Result = new TCustomIBCDataSet(null);
			((TCustomIBCDataSet)Result).Connection = this;
			((TCustomIBCDataSet)Result).Transaction = DefaultTransaction;
			return Result;
		}
		public override	 TCustomDASQL CreateSQL() 
		{
			TCustomDASQL Result;
			Result = new TIBCSQL(null);
			Result.Connection = this;
			return Result;
		}
		public override	 void StartTransaction() 
		{
			// Each transaction shortcut acts on DefaultTransaction and does nothing when it is
			// null.
			if(DefaultTransaction != null)
				DefaultTransaction.StartTransaction();
		}
		public override	 void Commit() 
		{
			if(DefaultTransaction != null)
				DefaultTransaction.Commit();
		}
		public void CommitRetaining()
		{
			if(DefaultTransaction != null)
				DefaultTransaction.CommitRetaining();
		}
		public override	 void Rollback() 
		{
			if(DefaultTransaction != null)
				DefaultTransaction.Rollback();
		}
		public void RollbackRetaining()
		{
			if(DefaultTransaction != null)
				DefaultTransaction.RollbackRetaining();
		}
		public override	 void ApplyUpdates() 
		{
			int TrCount;
			int i;
			TIBCTransactions Trs;
			bool[] WeStarted;
			TCustomIBCDataSet[] ACustomDataSets;
			TIBCTransaction Tr;
			int CAC;
			bool PrevAutoCommit;
			bool FailOverFlag = false;
			Trs = new TIBCTransactions();
			try {
				Trs.Capacity = FTransactions.Count;
				ACustomDataSets = new TCustomIBCDataSet[DataSetCount];
				TrCount = 0;
				CAC = 0;
				// Collects every active dataset in cached-update mode and the distinct update
				// transactions they use; a dataset without one stops the call.
				for(i = 0; i <= DataSetCount - 1; ++i) {
					if(get_DataSets(i).Active && (get_DataSets(i) as TCustomDADataSet).CachedUpdates) {
						Tr = (get_DataSets(i) as TCustomIBCDataSet).GetUpdateTransaction();
						if(Tr == null)
							throw new Exception(IBCConsts.STransactionNotAssigned);
						if(Trs.IndexOf(Tr) == -1) {
							Trs.Add(Tr);
							++TrCount;
						}
						ACustomDataSets[CAC] = (get_DataSets(i) as TCustomIBCDataSet);
						++CAC;
					}
				}
				WeStarted = new bool[TrCount];
				PushOperation(TConnLostCause.clConnectionApply, IsFailOverAllowed());
				try {
					do {
						try {
							// WeStarted records which transactions this call began. It is written
							// only on the first pass, so after a failover retry each transaction
							// keeps its first-pass flag.
							for(i = 0; i <= TrCount - 1; ++i) {
								if(!Trs[i].Active) {
									if(!FailOverFlag)
										WeStarted[i] = true;
									Trs[i].StartTransaction();
								}
								else
									if(!FailOverFlag)
										WeStarted[i] = false;
							}
							FailOverFlag = false;
							for(i = 0; i <= CAC - 1; ++i) {
								PrevAutoCommit = ACustomDataSets[i].AutoCommit;
								ACustomDataSets[i].AutoCommit = false;
								try {
									ACustomDataSets[i].ApplyUpdates();
								} finally {
									ACustomDataSets[i].AutoCommit = PrevAutoCommit;
								}
							}
							// With AutoCommit, transactions this call began are committed, while
							// ones that were already active get CommitRetaining so they stay open.
							if(AutoCommit) {
								for(i = 0; i <= TrCount - 1; ++i) {
									if(WeStarted[i])
										Trs[i].Commit();
									else
										Trs[i].CommitRetaining();
								}
							}
						}
						catch (EFailOver) {
							// A failover restores the transactions and repeats the whole pass.
							RestoreAfterFailOver();
							FailOverFlag = true;
						}
						catch(Exception) {
							// Any other error rolls back each still-active transaction, fully or
							// retaining by the same started rule, then rethrows, so CommitUpdates
							// is not reached.
							for(i = 0; i <= TrCount - 1; ++i) {
								if(Trs[i].Active) {
									if(WeStarted[i])
										Trs[i].Rollback();
									else
										Trs[i].RollbackRetaining();
								}
							}
							throw;
						}
					} while(FailOverFlag);
				} finally {
					PopOperation();
				}
				// Datasets mark their cached changes as applied only after every dataset has
				// applied successfully.
				for(i = 0; i <= CAC - 1; ++i) {
					ACustomDataSets[i].CommitUpdates();
				}
			} finally {
				Trs.Free();
			}
		}
		public override	 void ApplyUpdates(params TCustomDADataSet []DataSets) 
		{
			// Works on a copy of the argument array.
			if (DataSets != null)
				DataSets = (TCustomDADataSet [])DataSets.Clone();
			int i;
			bool PrevAutoCommit;
			TCustomIBCDataSet AIBCDS;
			TIBCTransaction Tr;
			bool WasActive;
			bool FailOverFlag = false;
			Tr = null;
			for (i=0; i<=((DataSets != null) ? DataSets.Length : 0) - 1; i++) {
				if(!(DataSets[i] as TCustomIBCDataSet).Active && DataSets[i].CachedUpdates) 
					throw new Exception(IBCConsts.SNotInCachedUpdate);
				AIBCDS = (DataSets[i] as TCustomIBCDataSet);
				// All datasets must share one update transaction: the first one found sets it, and
				// a missing or different one stops the call.
				if(Tr == null)
					Tr = AIBCDS.GetUpdateTransaction();
				if(Tr == null)
					throw new Exception(IBCConsts.STransactionNotAssigned);
				if(AIBCDS.GetUpdateTransaction() != Tr)
					throw new Exception(IBCConsts.STransAreDifferent);
			}
			// WasActive is true when Tr was not active before, meaning this call starts it, ends
			// it with Commit rather than CommitRetaining, and rolls it back fully on error.
			WasActive = !Tr.Active;
			PushOperation(TConnLostCause.clConnectionApply, IsFailOverAllowed());
			try {
				do {
					try {
						if(WasActive)
							Tr.StartTransaction();
						FailOverFlag = false;
						for(i=0; i<=((DataSets != null) ? DataSets.Length : 0) - 1; i++) {
							AIBCDS = (DataSets[i] as TCustomIBCDataSet);
							PrevAutoCommit = AIBCDS.AutoCommit;
							AIBCDS.AutoCommit = false;
							try {
								AIBCDS.ApplyUpdates();
							} finally {
								AIBCDS.AutoCommit = PrevAutoCommit;
							}
						}
						if(AutoCommit) {
							if(WasActive)
								Tr.Commit();
							else
								Tr.CommitRetaining();
						}
					}
					catch (EFailOver) {
						RestoreAfterFailOver();
						FailOverFlag = true;
					}
					catch(Exception) {
						if (Tr.Active) {
							if(WasActive)
								Tr.Rollback();
							else
								Tr.RollbackRetaining();
						}
						throw;
					}
				} while(FailOverFlag);
				for(i=0; i<=((DataSets != null) ? DataSets.Length : 0) - 1; i++)
					(DataSets[i] as TCustomIBCDataSet).CommitUpdates();
			} finally {
				PopOperation();
			}
		}
		public void CreateDatabase()
		{
			// Builds or refreshes the client object from the current settings without connecting
			// first.
			CreateIConnection();
			FIConnection.CreateDatabase();
		}
		public void DropDatabase()
		{
			int i;
			if(!Connected)
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SConnectionIsClosed), null);
			// Every tracked transaction is closed before the drop.
			for(i = 0; i <= FTransactions.Count - 1; ++i)
				FTransactions[i].CloseTransaction(false);
			FIConnection.DropDatabase();
		}
		public int AddTransaction(TIBCTransaction TR)
		{
			int Result;
			// Links both ways: the transaction is listed here and this connection is added to it.
			// Returns the list index, whether existing or new.
			Result = InternalAddTransaction(TR);
			if(TR != null)
				TR.InternalAddConnection(this);
			return Result;
		}
		public TIBCTransaction FindDefaultTransaction()
		{
			TIBCTransaction Result;
			int i;
			Result = DefaultTransaction;
			// The DefaultTransaction getter falls back to the internal default, so the search runs
			// only when both are null. It then picks the first tracked transaction whose
			// DefaultConnection is this one.
			if(Result == null) {
				for(i = 0; i <= FTransactions.Count - 1; ++i) {
					if(object.Equals(FTransactions[i].DefaultConnection, this)) {
						Result = FTransactions[i];
						break;
					}
				}
			}
			return Result;
		}
		public void RemoveTransaction(TIBCTransaction TR)
		{
			// Unlinks both sides; InternalRemoveTransaction also clears the default if TR was the
			// default.
			if(TR != null)
				TR.InternalRemoveConnection(this);
			InternalRemoveTransaction(TR);
		}
		[Browsable(false)]
		public IntPtr Handle {
			get {
				return GetHandle();
			}
		}
		[Browsable(false)]
		public bool IsReadOnly {
			get {
				return GetIsReadOnly();
			}
		}
		[Browsable(false)]
		public TIBCSQL SQL {
			get {
				return GetSQL();
			}
		}
		[Browsable(false)]
		public int DBSQLDialect {
			get {
				return GetDBSQLDialect();
			}
		}
		[Browsable(false)]
		public TGDSDatabaseInfo DatabaseInfo {
			get {
				return GetDatabaseInfo();
			}
		}
		[Browsable(false)]
		public int TransactionCount {
			get {
				return GetTransactionsCount();
			}
		}
		[IndexerName("Transactions")]
		[Browsable(false)]
		public TIBCTransaction this[int Index] {
			get {
				return GetTransaction(Index); 
			}
		}
		[Browsable(false)]
		public int LastError {
			get {
				return GetLastError();
			}
			set {
				SetLastError(value);
			}
		}
		[DefaultValue((short)0), Browsable(true)]
		public bool Debug {
			get {
				return FDebug;
			}
			set {
				SetDebug(value);
			}
		}
		[Browsable(true)]
		public string Database {
			get {
				return FDatabase;
			}
			set {
				SetDatabase(value);
			}
		}
		[SpecialName]
		public bool get_ConnectPrompt()
		{
			return GetConnectPrompt();
		}
		[SpecialName]
		public void set_ConnectPrompt(bool Value)
		{
			SetConnectPrompt(Value);
		}
		/// <summary>
		/// Reports false, so ConnectPrompt is not written when the component is saved; LoginPrompt
		/// carries the same value.
		/// </summary>
		public bool stored_ConnectPrompt()
		{
			return false;
		}
		[Browsable(true)]
		public TIBCConnectionOptions Options {
			get {
				return FOptions;
			}
			set {
				SetOptions(value);
			}
		}
		[Browsable(true)]
		public TStrings Params {
			get {
				return GetParams();
			}
			set {
				SetParams(value);
			}
		}
		[Browsable(true)]
		public TIBCTransaction DefaultTransaction {
			get {
				return GetDefaultTransaction();
			}
			set {
				SetDefaultTransaction(value);
			}
		}
		[DefaultValue(3), Browsable(true)]
		public int SQLDialect {
			get {
				return GetSQLDialect();
			}
			set {
				SetSQLDialect(value);
			}
		}
		[Browsable(true)]
		public string ClientLibrary {
			get {
				return GetClientLibrary();
			}
			set {
				SetClientLibrary(value);
			}
		}
		[Browsable(true)]
		public TPoolingOptions PoolingOptions {
			get {
				return base.PoolingOptions;
			}
			set {
				base.PoolingOptions = value;
			}
		}
		[DefaultValue((short)0), Browsable(true)]
		public bool Pooling {
			get {
				return base.Pooling;
			}
			set {
				base.Pooling = value;
			}
		}
		[Browsable(true)]
		public string Username {
			get {
				return base.Username;
			}
			set {
				base.Username = value;
			}
		}
		[Browsable(true)]
		public string Password {
			get {
				return base.Password;
			}
			set {
				base.Password = value;
			}
		}
		[Browsable(true)]
		public string Server {
			get {
				return base.Server;
			}
			set {
				base.Server = value;
			}
		}
		[DefaultValue((short)(-1)), Browsable(true)]
		public bool AutoCommit {
			get {
				return base.AutoCommit;
			}
			set {
				base.AutoCommit = value;
			}
		}
		[SpecialName]
		public bool get_Connected()
		{
			return base.Connected;
		}
		[SpecialName]
		public void set_Connected(bool Value)
		{
			base.Connected = Value;
		}
		public bool stored_Connected()
		{
			return IsConnectedStored();
		}
		[Browsable(true)]
		public TCustomConnectDialog ConnectDialog {
			get {
				return base.ConnectDialog;
			}
			set {
				base.ConnectDialog = value;
			}
		}
		[DefaultValue((short)(-1)), Browsable(true)]
		public bool LoginPrompt {
			get {
				return base.LoginPrompt;
			}
			set {
				base.LoginPrompt = value;
			}
		}
		/// <summary>
		/// The event accessors are marked Synchronized, so each get or set locks on this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterConnect()
		{
			return base.AfterConnect;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterConnect(TNotifyEvent Value)
		{
			base.AfterConnect = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeConnect()
		{
			return base.BeforeConnect;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeConnect(TNotifyEvent Value)
		{
			base.BeforeConnect = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterDisconnect()
		{
			return base.AfterDisconnect;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterDisconnect(TNotifyEvent Value)
		{
			base.AfterDisconnect = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeDisconnect()
		{
			return base.BeforeDisconnect;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_BeforeDisconnect(TNotifyEvent Value)
		{
			base.BeforeDisconnect = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TLoginEvent get_OnLogin()
		{
			return base.OnLogin;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnLogin(TLoginEvent Value)
		{
			base.OnLogin = Value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDAConnectionErrorEvent get_OnError()
		{
			return base.get_OnError();
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnError(TDAConnectionErrorEvent Value)
		{
			base.set_OnError(Value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TConnectionLostEvent get_OnConnectionLost()
		{
			return base.get_OnConnectionLost();
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnConnectionLost(TConnectionLostEvent Value)
		{
			base.set_OnConnectionLost(Value);
		}
	}
}
