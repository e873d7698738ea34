/*
 * Adapts the generic data-access connection to MySQL by building TMySQLConnection objects, pushing
 * database, timeout, isolation and option values into them, and answering MySQL catalogue queries.
 * Settings are kept in fields and pushed to a live connection only when one exists; otherwise they
 * are read when GetMySQLConnection builds one, either from the pool manager or directly.
 * CreateIConnection hooks GetMySQLConnection and ReturnMySQLConnection into the connection so it
 * can get and release further connections the same way. Most metadata helpers bracket their work
 * in InternalConnect/InternalDisconnect or restore the prior Connected state, so the caller's
 * connection state is left as it was.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TCRConnectionClass = JallaRel.Dac.TCRConnectionClass;
using TCRCommandClass = JallaRel.Dac.TCRCommandClass;
using TCRRecordSetClass = JallaRel.Dac.TCRRecordSetClass;
using TSQLMonitorClass = JallaRel.Dac.TCustomDASQLMonitorClass;
using TConnectDialogClass = JallaRel.Dac.TCustomConnectDialogClass;

namespace JallaRel.MyDac
{

	[TUnitNameAttribute("JallaRel.MyDac.MyAccess")]
	public abstract partial class TCustomMyConnection : JallaRel.Dac.TCustomDAConnection
	{
		protected internal bool FLoginPrompt;
		protected internal string FDatabase;
		protected internal int FConnectionTimeout;
		protected internal TMyIsolationLevel FIsolationLevel;
		protected internal TCustomMyConnectionOptions FOptions;
		/// <summary>
		/// Shared command created in the constructor and bound to this connection; ExecSQL reuses
		/// it for parameterised statements and Destroy frees it.
		/// </summary>
		protected internal TMyCommand FCommand;
		protected internal int FThreadId;
		protected internal abstract string GetClientVersion();

		/// <summary>
		/// These three overrides give the base class the MySQL types it instantiates for
		/// connections, commands and record sets.
		/// </summary>
		protected override TCRConnectionClass GetIConnectionClass()
		{
			return typeof(TMySQLConnection);
		}

		protected override TCRCommandClass GetICommandClass()
		{
			return typeof(TMySQLCommand);
		}

		protected override TCRRecordSetClass GetIRecordSetClass()
		{
			return typeof(TMySQLRecordset);
		}

		/// <summary>
		/// Builds the inner connection only once; the two delegates let the connection obtain and
		/// release further connections through the same pooling choice and property setup used
		/// here.
		/// </summary>
		protected override void CreateIConnection()
		{
			if (FIConnection == null)
			{
				TCRConnection Obj = GetMySQLConnection();
				(Obj as TMySQLConnection).GetMySQLConnection = new TGetMySQLConnection(GetMySQLConnection);
				(Obj as TMySQLConnection).ReturnMySQLConnection = new TReturnMySQLConnection(ReturnMySQLConnection);
				SetIConnection(Obj);
			}
		}

		protected override void SetIConnection(TCRConnection Value)
		{
			base.SetIConnection(Value);
			// Runs after the base assignment and keeps the typed field; a value that is not a
			// TMySQLConnection throws InvalidCastException here.
			FIConnection = (TMySQLConnection)Value;
		}

		protected internal void SetOptions(TCustomMyConnectionOptions Value)
		{
			FOptions.Assign(Value);
		}

		/// <summary>
		/// Used only on the pooled path, so these values form the request given to the pool
		/// manager. Port, compression, embedded and direct mode are fixed here; a subclass can
		/// override this to change them.
		/// </summary>
		protected internal virtual void FillConnectionParameters(ref TMyConnectionParameters ConnectionParameters)
		{
			ConnectionParameters.MinPoolSize = PoolingOptions.MinPoolSize;
			ConnectionParameters.MaxPoolSize = PoolingOptions.MaxPoolSize;
			ConnectionParameters.ConnectionLifeTime = PoolingOptions.ConnectionLifetime;
			ConnectionParameters.Validate = PoolingOptions.Validate;

			ConnectionParameters.Username = Username;
			ConnectionParameters.Server = Server;
			ConnectionParameters.Password = Password;
			ConnectionParameters.Database = Database;
			ConnectionParameters.ConnectionTimeout = ConnectionTimeout;
			ConnectionParameters.IsolationLevel = IsolationLevel;

			ConnectionParameters.UseUnicode = Options.UseUnicode;
			ConnectionParameters.Charset = Options.Charset;

			ConnectionParameters.Port = 0;
			ConnectionParameters.Compress = false;
			ConnectionParameters.Embedded = false;
			ConnectionParameters.Direct = true;
		}

		/// <summary>
		/// Non-pooled counterpart of FillConnectionParameters, writing the same settings as
		/// numbered properties; the ids match those SetDatabase, SetConnectionTimeout and
		/// SetIsolationLevel write later.
		/// </summary>
		protected internal virtual void FillConnectionProps(TMySQLConnection MySQLConnection)
		{
			MySQLConnection.SetProp(1000, FDatabase);
			MySQLConnection.SetProp(1001, FConnectionTimeout);
			MySQLConnection.SetProp(1008, (int)FIsolationLevel);
			if (FOptions != null)
			{
				MySQLConnection.SetProp(1018, FOptions.FUseUnicode);
				MySQLConnection.SetProp(1009, FOptions.FCharset);
			}
		}

		/// <summary>
		/// Pooled connections come from TMyConnectionPoolManager keyed by the filled parameters;
		/// otherwise a new connection gets its properties directly. Numeric type, AutoCommit and
		/// ConvertEOL are then set on both kinds. When called from CreateIConnection FIConnection
		/// is still null, so Assign is skipped; later calls copy state from the current inner
		/// connection.
		/// </summary>
		protected internal TMySQLConnection GetMySQLConnection()
		{
			TMySQLConnection Result;
			if (Pooling)
			{
				TMyConnectionParameters ConnectionParameters = new TMyConnectionParameters();
				try
				{
					FillConnectionParameters(ref ConnectionParameters);
					Result = (TMySQLConnection)TMyConnectionPoolManager.GetConnection(ConnectionParameters);
				}
				finally
				{
					// The parameters object is freed in finally even if the pool manager throws.
					ConnectionParameters.Free();
				}
			}
			else
			{
				Result = new TMySQLConnection();
				FillConnectionProps(Result);
			}

			if (FOptions != null)
				Result.SetProp(1013, (int)FOptions.FNumericType);
			Result.SetProp(5, AutoCommit);
			Result.SetProp(28, ConvertEOL);

			if (FIConnection != null)
				Result.Assign((TMySQLConnection)FIConnection);
			
			return Result;
		}

		/// <summary>
		/// Must mirror how GetMySQLConnection obtained the connection: pooled ones go back to the
		/// pool, others are destroyed.
		/// </summary>
		protected internal void ReturnMySQLConnection(TCRConnection CRConnection)
		{
			if (Pooling)
				CRConnection.ReturnToPool();
			else
				CRConnection.Free();
		}

		protected override TSQLMonitorClass SQLMonitorClass()
		{
			return typeof(TCustomMySQLMonitor);
		}

		protected override TConnectDialogClass ConnectDialogClass()
		{
			// Returns null when no dialog-class procedure is registered; the 'as' cast also yields
			// null if the procedure returns a non-class value.
			if (MyAccess.DefConnectDialogClassProc != null)
				return MyAccess.DefConnectDialogClassProc() as TConnectDialogClass;
			else
				return null;
		}

		protected internal void SetDatabase(string Value)
		{
			// Null and "" count as equal, so setting null when the name is "" changes nothing and
			// sends nothing to the server.
			if ((Value ?? "") != (Database ?? ""))
			{
				FDatabase = Value;
				// With no inner connection the value is only stored and picked up later by
				// FillConnectionProps or FillConnectionParameters.
				if (FIConnection != null)
					IConnection().SetProp(1000, Value);
			}
		}

		protected internal void SetIsolationLevel([In]TMyIsolationLevel Value)
		{
			if (FIsolationLevel != Value)
			{
				FIsolationLevel = Value;
				if (FIConnection != null)
					IConnection().SetProp(1008, (int)Value);
			}
		}

		protected internal void SetConnectionTimeout([In]int Value)
		{
			if (FConnectionTimeout != Value)
			{
				FConnectionTimeout = Value;
				if (FIConnection != null)
					IConnection().SetProp(1001, Value);
			}
		}

		protected override bool NeedPrompt()
		{
			return LoginPrompt;
		}

		/// <summary>
		/// Only these four MySQL codes mark the connection as fatally broken; any other EMyError,
		/// such as a syntax error, returns false, and non-MySQL errors fall through to the base
		/// rule.
		/// </summary>
		protected override bool IsFatalError(EDAError E)
		{
			if (E is EMyError)
				return false
						|| E.ErrorCode == 2003
						|| E.ErrorCode == 2013
						|| E.ErrorCode == 2006
						|| E.ErrorCode == 1053;
			else
				return base.IsFatalError(E);
		}

		protected override bool IsKeyViolation(EDAError E)
		{
			// 1062 is MySQL's duplicate-entry error, the only code treated as a key violation.
			if (E is EMyError)
				return E.ErrorCode == 1062;
			else
				return base.IsKeyViolation(E);
		}

		/// <summary>
		/// Guards changes that need a closed connection: at design time or while updating it closes
		/// silently, otherwise it raises SConnectionOpen.
		/// </summary>
		protected internal void CheckInactive()
		{
			if (Connected)
			{
				if ((TComponentHelper.get_ComponentState(this) & (TComponentState.csDesigning | TComponentState.csUpdating)) != 0)
					Close();
				else
					Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SConnectionOpen), this);
			}
		}

		protected override void DoConnect()
		{
			if (Windows.GlobalFindAtom("6F6E8410-3681-42AA-B6C1-1FF9606C385D") == 0)
				throw new Exception("MyDAC trial version requires Delphi IDE");

			// Options.SetAPI runs before base.DoConnect so the connect uses the API chosen by the
			// current options.
			Options.SetAPI();
			base.DoConnect();
		}

		/// <summary>
		/// Returning false means disconnecting does not commit open work.
		/// </summary>
		protected override bool CommitOnDisconnect()
		{
			return false;
		}

		/// <summary>
		/// Wraps the read in a connect/disconnect pair; the finally ensures InternalDisconnect runs
		/// even when the check or read throws.
		/// </summary>
		protected internal string GetServerVersion()
		{
			InternalConnect();
			try
			{
				if (FIConnection == null)
					throw new InvalidOperationException("Assertion failure");
				return IConnection().ServerVer;
			}
			finally
			{
				InternalDisconnect();
			}
		}

		protected internal uint GetThreadId()
		{
			InternalConnect();
			try
			{
				if (FIConnection == null)
					throw new InvalidOperationException("Assertion failure");
				// Asks the client library for the server-side thread id of the current MySQL
				// handle.
				return IConnection().MySQLAPI.mysql_thread_id(IConnection().MySQL);
			}
			finally
			{
				InternalDisconnect();
			}
		}

		protected internal TMySQLConnection IConnection()
		{
			return FIConnection as TMySQLConnection;
		}

		protected override void AssignTo(MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			// After the base copy, the three MySQL-specific settings are copied through property
			// setters, so a live target connection receives them too.
			if (Dest is TCustomMyConnection)
			{
				(Dest as TCustomMyConnection).Database = Database;
				(Dest as TCustomMyConnection).ConnectionTimeout = ConnectionTimeout;
				(Dest as TCustomMyConnection).IsolationLevel = IsolationLevel;
			}
		}

		/// <summary>
		/// Prepared statements need both client and server at 4.1 or later; the client is checked
		/// first, so an old client is reported even when the server is also old.
		/// </summary>
		protected internal void CheckPrepareSupport()
		{
			if (!IConnection().IsClient41)
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SPrepareNotSupportedC), (Component)null);
			if (!IConnection().IsServer41)
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SPrepareNotSupportedS), (Component)null);
		}

		protected override bool IsCaseSensitive()
		{
			return false;
		}

		/// <summary>
		/// FOptions is taken from base.Options before the setters below run, since later code reads
		/// it. Defaults go through the property setters: 15 for ConnectionTimeout and
		/// read-committed isolation.
		/// </summary>
		public TCustomMyConnection(Component Owner): base(Owner)
		{
			FOptions = (TCustomMyConnectionOptions)base.Options;
			Database = "";
			ConnectionTimeout = 15;
			IsolationLevel = TMyIsolationLevel.ilReadCommitted;
			FCommand = CreateCommand();
		}

		public override void Destroy()
		{
			// Disposed_ makes repeated Destroy calls no-ops; the shared command is freed before
			// the base teardown.
			if (!Disposed_)
			{
				FCommand.Free();
				base.Destroy();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// CreateDataSet and CreateSQL build objects with no owner, bound to this connection; the
		/// caller is responsible for freeing them.
		/// </summary>
		public override TCustomDADataSet CreateDataSet()
		{
			TCustomDADataSet Result =  new TCustomMyDataSet(null);
			Result.Connection = this;
			return Result;
		}

		public override TCustomDASQL CreateSQL()
		{
			TCustomDASQL Result = new TMyCommand(null);
			Result.Connection = this;
			return Result;
		}

		public TMyCommand CreateCommand()
		{
			return (TMyCommand)CreateSQL();
		}

		[return: Variant]
		public override object ExecSQL(string Text, [In]params object[] Params)
		{
			// With no parameters the text goes straight to the client API; any result set is
			// fetched with mysql_use_result and freed so the handle is ready for the next query.
			if ((Params != null ? Params.Length : 0) == 0)
			{
				InternalConnect();
				try
				{
					Connect();

					IConnection().MySQLAPI.SetTimeout(IConnection().MySQL, FConnectionTimeout);
					IConnection().Check(IConnection().MySQLAPI.mysql_real_query(IConnection().MySQL, Text, (uint)(Text != null ? Text.Length : 0)), this);
					object res = IConnection().MySQLAPI.mysql_use_result(IConnection().MySQL);
					if (res != null)
						IConnection().MySQLAPI.mysql_free_result(res);
				}
				finally
				{
					InternalDisconnect();
				}
			}
			else
			{
				// Parameters are matched by position: with three command parameters and two
				// values, Params[0] and Params[1] get the values and Params[2] gets Null; extra
				// values are ignored.
				FCommand.SQL.Text = "";
				FCommand.SQL.Text = Text;
				FCommand.CommandTimeout = FConnectionTimeout;

				int StartIndex = 0;
				for (int i = StartIndex, _end_ = FCommand.ParamCount; i < _end_; i++)
				{
					if (i <= ((Params != null ? Params.Length : 0) - 1))
						FCommand.Params[i].Value = Params[i];
					else
						FCommand.Params[i].Value = Variants.Null();
				}
				FCommand.Execute();
			}
			// Both paths return Null; results of the statement are not returned.
			return Variants.Null();
		}

		public override void GetTableNames(TStrings List)
		{
			List.Clear();
			// With no database selected the list stays empty and no query runs.
			if (!string.IsNullOrEmpty(Database))
			{
				TMyQuery Query = new TMyQuery(null);
				try
				{
					Query.Connection = this;
					Query.SQL.Text = "SHOW tables";
					Query.FetchAll = true;
					Query.Open();
					while (!Query.Eof)
					{
						List.Add(Query.Fields[0].AsString);
						Query.Next();
					}
				}
				finally
				{
					Query.Free();
				}
			}
		}

		public override void GetDatabaseNames(TStrings List)
		{
			List.Clear();

			String Saved;
			bool Connected;
			TMyQuery Query;

			Saved = Database;
			Connected = this.Connected;
			Query = new TMyQuery(null);
			try
			{
				// When disconnected, the database is blanked so the query opens without selecting
				// one; the finally then disconnects and restores the saved name, while an already
				// open connection is left untouched.
				if (!Connected)
					Database = "";
				Query.Connection = this;
				Query.SQL.Text = "SHOW databases";
				Query.FetchAll = true;
				Query.Open();
				while (!Query.Eof)
				{
					List.Add(Query.Fields[0].AsString);
					Query.Next();
				}
			}
			finally
			{
				Query.Free();
				if (!Connected)
				{
					this.Connected = false;
					Database = Saved;
				}
			}
		}

		public override void GetStoredProcNames(TStrings List)
		{
			List.Clear();

			TMyQuery Query;
			bool Connected = this.Connected;
			string SaveDatabase;
			int Major, Minor, Release;

			SaveDatabase = this.Database;
			Query = new TMyQuery(null);
			try
			{
				// Same save-and-restore pattern as GetDatabaseNames, except the database name is
				// restored even when the connection was already open.
				if (!Connected)
					this.Database = "";

				base.Connect();
				MyCall.DecodeVersion(IConnection().ServerVer, out Major, out Minor, out Release);
				// Servers before 5.0 have no stored routines, so the list stays empty; returning
				// inside try still runs the finally cleanup.
				if (Major < 5)
					return;

				Query.Connection = this;
				// Exactly 5.0.0 lists every procedure in mysql.proc with no schema filter; 5.0.1
				// to 5.0.3 filter mysql.proc by db; later versions use
				// information_schema.routines.
				if (Major == 5 && Minor == 0 && Release == 0)
					Query.SQL.Text = @"SELECT name FROM mysql.proc ORDER BY name";
				else
				{
					string Db;
					// The schema literal is lowercased, then backslashes and single quotes are
					// doubled; a bracketed name Ab'c becomes 'ab''c'. With no saved database it is
					// 'mysql'.
					if (string.IsNullOrEmpty(SaveDatabase))
						Db = "'mysql'";
					else
						Db = "'" + SysUtils.AnsiLowerCase(MyClasses.BracketIfNeed(SaveDatabase, false)).Replace("\\", "\\\\").Replace("'", "''") + "'";

					if (Major == 5 && Minor == 0 && Release < 4)
						Query.SQL.Text = @"SELECT name FROM mysql.proc WHERE LOWER(db) = " + Db + " ORDER BY name";
					else
						Query.SQL.Text = @"SELECT ROUTINE_NAME FROM information_schema.routines WHERE LOWER(routine_schema) = " + Db + " ORDER BY ROUTINE_NAME";
				}
				Query.FetchAll = true;
				Query.Open();
				while (!Query.Eof)
				{
					List.Add(Query.Fields[0].AsString);
					Query.Next();
				}
			}
			finally
			{
				Query.Free();
				if (!Connected)
					this.Connected = false;
				this.Database = SaveDatabase;
			}
		}

		public void GetCharsetNames(TStrings List)
		{
			List.Clear();

			int Major, Minor, Release;
			TMyQuery Query;

			InternalConnect();
			try
			{
				MyCall.DecodeVersion(IConnection().ServerVer, out Major, out Minor, out Release);
				// SHOW CHARSET is run only on 4.1 and later: 4.0.27 or any 3.x server leaves the
				// list empty.
				if (Major < 4 || Major == 4 && Minor == 0)
					return;
				Query =  new TMyQuery(null);
				try
				{
					Query.Connection = this;
					Query.SQL.Text = @"SHOW CHARSET";
					Query.FetchAll = true;
					Query.Open();
					while (!Query.Eof)
					{
						List.Add(Query.Fields[0].AsString);
						Query.Next();
					}
				}
				finally
				{
					Query.Free();
				}
			}
			finally
			{
				InternalDisconnect();
			}
		}

		public void GetIndexNames(TStrings List, string TableName)
		{
			List.Clear();
			InternalConnect();
			try
			{
				TMyQuery Query = new TMyQuery(null);
				
				try
				{
					Query.Connection = this;
					// SHOW INDEX returns one row per indexed column, so a multi-column index name
					// appears once per column in the list.
					Query.SQL.Text = "SHOW INDEX FROM " + Query.QuoteName(TableName);
					Query.FetchAll = true;
					Query.Open();
					while (!Query.Eof)
					{
						List.Add(Query.FieldByName("key_name").AsString);
						Query.Next();
					}
				}
				finally
				{
					Query.Free();
				}
			}
			finally
			{
				InternalDisconnect();
			}
		}

		/// <summary>
		/// Uses Connect rather than InternalConnect, so the connection stays open, and returns the
		/// client library's info string for the last statement.
		/// </summary>
		public string GetExecuteInfo()
		{
			Connect();
			if (FIConnection == null)
				throw new InvalidOperationException("Assertion failure");
			return IConnection().MySQLAPI.mysql_info(IConnection().MySQL);
		}

		public void Ping()
		{
			Connect();
			if (FIConnection == null)
				throw new InvalidOperationException("Assertion failure");
			// The connection timeout is applied before the ping; a nonzero ping result is passed
			// to MySQLError.
			IConnection().MySQLAPI.SetTimeout(IConnection().MySQL, FConnectionTimeout);
			if (IConnection().MySQLAPI.mysql_ping(IConnection().MySQL) != 0)
				IConnection().MySQLError(this);
		}

		[Browsable(false)]
		public string ClientVersion { get { return GetClientVersion(); }}

		/// <summary>
		/// ServerVersion and ThreadId call methods that run a connect/disconnect cycle on every
		/// read.
		/// </summary>
		[Browsable(false)]
		public string ServerVersion { get { return GetServerVersion(); }}

		[Browsable(false)]
		public uint ThreadId { get { return GetThreadId(); }}

		[Browsable(false)]
		public string Database { get { return FDatabase; } set { SetDatabase(value); }}

		[Browsable(false)]
		public int ConnectionTimeout { get { return FConnectionTimeout; } [param: In]set { SetConnectionTimeout(value); }}

		[Browsable(false)]
		public TMyIsolationLevel IsolationLevel { get { return FIsolationLevel; } [param: In]set { SetIsolationLevel(value); }}

		[Browsable(false)]
		public TCustomMyConnectionOptions Options { get { return FOptions; } set { SetOptions(value); }}

		[Browsable(false)]
		public TPoolingOptions PoolingOptions { get { return base.PoolingOptions; } set { base.PoolingOptions = value; }}

		[Browsable(false)]
		public bool Pooling { get { return base.Pooling; } set { base.Pooling = value; }}

		[Browsable(false)]
		public string Username { get { return base.Username; } [param: In]set { base.Username = value; }}

		[Browsable(false)]
		public string Password { get { return base.Password; } [param: In]set { base.Password = value; }}

		/// <summary>
		/// Synchronized instance accessors lock on this object, so event handler reads and writes
		/// are serialised per connection.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterConnect() { return base.AfterConnect; }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_AfterConnect(TNotifyEvent Value) { base.AfterConnect = Value; }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeConnect() { return base.BeforeConnect; }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_BeforeConnect(TNotifyEvent Value) { base.BeforeConnect = Value; }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_AfterDisconnect() { return base.AfterDisconnect; }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_AfterDisconnect(TNotifyEvent Value) { base.AfterDisconnect = Value; }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_BeforeDisconnect() { return base.BeforeDisconnect; }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_BeforeDisconnect(TNotifyEvent Value) { base.BeforeDisconnect = Value; }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TLoginEvent get_OnLogin() { return base.OnLogin; }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_OnLogin(TLoginEvent Value) { base.OnLogin = Value; }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public TDAConnectionErrorEvent get_OnError() { return base.get_OnError(); }
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void set_OnError(TDAConnectionErrorEvent Value) { base.set_OnError(Value); }

		[Browsable(false)]
		public TCustomConnectDialog ConnectDialog { get { return base.ConnectDialog; } set { base.ConnectDialog = value; }}

		[Browsable(false)]
		public bool LoginPrompt { get { return base.LoginPrompt; } set { base.LoginPrompt = value; }}

		/// <summary>
		/// Forces MyAccess's static initialisation to run before this type is used, since
		/// ConnectDialogClass reads MyAccess.DefConnectDialogClassProc.
		/// </summary>
		static TCustomMyConnection()
		{
			RuntimeHelpers.RunClassConstructor(typeof(MyAccess).TypeHandle);
		}
	}
}
