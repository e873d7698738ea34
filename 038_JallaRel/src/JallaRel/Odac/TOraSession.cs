/*
 * Oracle connection component built on TCustomDAConnection. Each setting (options, home name,
 * schema, connect mode, thread safety, internal name) lives in a field and is pushed into the
 * underlying TOCIConnection through SetProp. This happens both when the setting changes and when
 * GetOCIConnection builds a new pooled or non-pooled connection. DoConnect checks direct mode, the
 * home and the proxy session before the base connect, then starts tracing and raises the
 * connect-change event; DoDisconnect undoes this in reverse order. Every instance joins the shared
 * Ora.Sessions list under its lock, and the first one becomes Ora.DefSession until Destroy hands
 * that role on.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac {
[TUnitNameAttribute("JallaRel.Odac.Ora")]
public partial class TOraSession
	: TCustomDAConnection {

	/// <summary>
	/// Property identifiers passed to TOCIConnection.SetProp, both from the setters below and from
	/// GetOCIConnection.
	/// </summary>
	private const int prAutoCommit = 5;
	private const int prConvertEOL = 28;
	private const int prDisconnectedMode = 31;
	private const int prDefaultSortType = 48;
	private const int prThreadSafety = 1002;
	private const int prDateFormat = 1006;
	private const int prConnectMode = 1008;
	private const int prCharLength = 1009;
	private const int prEnableIntegers = 1011;
	private const int prInternalName = 1012;
	private const int prCharset = 1015;
	private const int prDateLanguage = 1016;
	private const int prEnableNumbers = 1022;
	private const int prUseUnicode = 1023;
	private const int prConnectionTimeout = 1031;
	private const int prStatementCache = 1033;
	private const int prStatementCacheSize = 1034;
	private const int prOracleHome = 1042;
	private const int prDirect = 1043;
	private const int prClientIdentifier = 1044;
	private const int prOptimizerMode = 1045;
	private const int prSchema = 1047;

	/// <summary>
	/// Token codes returned by TOraParser.GetNext; only GetCompilationError compares against them.
	/// </summary>
	private const int lxIdentifier = 11;
	private const int lxCreate = 14;
	private const int lxPackage = 26;
	private const int lxOr = 37;
	private const int lxTrigger = 40;
	private const int lxFunction = 42;
	private const int lxReplace = 47;
	private const int lxProcedure = 53;

	/// <summary><para>Used for passing options: a set of connection options that control the behaviour of the connection components.</para></summary>
	internal TOraSessionOptions
		FOptions;

	/// <summary><para>Used for passing options: a set of connection pooling options that control the behaviour of the connection components, such as pool size.</para></summary>
	internal TOraPoolingOptions
		FPoolingOptions;

	/// <summary>
	/// Home name of this session, compared ordinally in SetHomeName against both itself and the
	/// process-wide OraCall.OracleHomeName.
	/// </summary>
	internal string
		FHomeName;

	/// <summary>
	/// Starts true in the constructor and is forwarded to every connection GetOCIConnection builds.
	/// </summary>
	internal bool
		FThreadSafety;

	/// <summary><para>Used to retrieve both the Oracle connection mode and Oracle connection privileges.</para></summary>
	internal TConnectMode
		FConnectMode;

	/// <summary>
	/// Starts as None; GetOCICallStyle overwrites it from FIConnection whenever a connection object
	/// exists.
	/// </summary>
	internal TOCICallStyle
		FOCICallStyle;

	/// <summary><para>This event is fired right after a connect or after a disconnect.</para></summary>
	internal TConnectChangeEvent
		FOnConnectChange;

	/// <summary>
	/// Forwarded as prInternalName to the current connection and to each new one.
	/// </summary>
	internal string
		FInternalName;

	/// <summary><para>This event is triggered when a failover initiated by Oracle server happens.</para></summary>
	internal TFailoverEvent
		FFailoverEvent;

	/// <summary><para>The property determines which schema ODAC should use when logging in to Oracle.</para></summary>
	internal string
		FSchema;

	/// <summary>
	/// Registered with FreeNotification, so Notification clears it when the proxy component is
	/// removed.
	/// </summary>
	internal TOraSession
		FProxySession;

	/// <summary>
	/// Typed alias of the base class's internal connection, kept in step by SetIConnection; null
	/// until CreateIConnection runs.
	/// </summary>
	protected internal TOCIConnection
		FIConnection;

	/// <summary><para>Holds the owner <see cref="TOraChangeNotification"/> objects so that their registrations can be removed on destroy.</para></summary>
	protected internal TDAList
		FChangeNotifications;

	/// <summary>
	/// Without a connection object the value is only stored; GetOCIConnection applies it when one
	/// is built.
	/// </summary>
	internal void SetThreadSafety(bool Value) {
		FThreadSafety = Value;
		if (FIConnection != null)
			FIConnection.SetProp(prThreadSafety, Value);
	}

	/// <summary>
	/// Returns an empty string when no connection object exists, not an error.
	/// </summary>
	internal string GetOracleVersion() {
		string Result;

		if (FIConnection != null)
			Result = FIConnection.GetServerVersion();
		else
			Result = "";

		return Result;
	}

	/// <summary>
	/// CheckCommand runs first so FCommand is set; the as-cast yields null if that command is not a
	/// TOraSQL.
	/// </summary>
	internal TOraSQL GetSQL() {
		CheckCommand();
		TOraSQL Result = FCommand as TOraSQL;
		return Result;
	}

	/// <summary>
	/// Returns PCDA.Nil in Direct mode or without a connection object.
	/// </summary>
	internal PCDA GetLDA() {
		PCDA Result;

		if ((FIConnection != null) && !FOptions.FDirect)
			Result = FIConnection.GetLDA();
		else
			Result = PCDA.Nil;

		return Result;
	}

	/// <summary>
	/// Only an OCI80-style connection exposes its service context; any other style, or no
	/// connection, gives IntPtr.Zero.
	/// </summary>
	internal IntPtr GetOCISvcCtx() {
		IntPtr Result;

		if (FIConnection != null && OCICallStyle == TOCICallStyle.OCI80)
			Result = FIConnection.GetSvcCtx();
		else
			Result = IntPtr.Zero;

		return Result;
	}

	/// <summary>
	/// Attaches an externally supplied OCI service context. Pooled sessions are refused, and the
	/// session is always disconnected first, so passing IntPtr.Zero just leaves it disconnected.
	/// </summary>
	internal void SetOCISvcCtx(IntPtr Value) {
		if (Pooling)
			throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SCannotPerformIfPooling"));

		Disconnect();
		if (Value != IntPtr.Zero) {
			if (FIConnection == null)
				CreateIConnection();
			if (!OraCall.OCIInited) {
				OraClasses.OCIInit();
			}
			// Falls back to the global OraCall.OCICallStyle when no style is chosen or the chosen
			// one is not in PossibleOCICallStyles. The check shifts 1 by the style's ordinal, so
			// style n is allowed only when bit n of the set is 1.
			if (OCICallStyle == TOCICallStyle.None || (((byte)OraCall.PossibleOCICallStyles & (1 << ((byte)OCICallStyle))) == 0))
				FIConnection.SetOCICallStyle(OraCall.OCICallStyle);
			FIConnection.SetSvcCtx(Value);
		}
	}

	internal TOCICallStyle GetOCICallStyle() {
		if (FIConnection != null)
			FOCICallStyle = FIConnection.GetOCICallStyle();
		TOCICallStyle Result = FOCICallStyle;
		return Result;
	}

	/// <summary>
	/// In Direct mode the call is ignored. Otherwise, changing the style while a connection object
	/// exists first disconnects, and the new value is stored for GetOCIConnection to apply on the
	/// non-pooled path.
	/// </summary>
	internal void SetOCICallStyle(TOCICallStyle Value) {
		if (!FOptions.FDirect) {
			if (FIConnection != null && Value != OCICallStyle) {
				Disconnect();
			}
			FOCICallStyle = Value;
		}
	}

	/// <summary>
	/// Assign copies the values into the owned options object rather than replacing it, so FOptions
	/// keeps pointing at the instance from the constructor.
	/// </summary>
	internal void SetOptions(TOraSessionOptions Value) {
		FOptions.Assign(Value);
	}

	internal void SetPoolingOptions(TOraPoolingOptions Value) {
		FPoolingOptions.Assign(Value);
	}

	/// <summary>
	/// Reports 0 when there is no connection object.
	/// </summary>
	internal int GetLastError() {
		int Result;

		if (FIConnection != null)
			Result = FIConnection.GetLastError();
		else
			Result = 0;

		return Result;
	}

	/// <summary>
	/// Silently ignored without a connection object.
	/// </summary>
	internal void SetLastError(int Value) {
		if (FIConnection != null) {
			FIConnection.SetLastError(Value);
		}
	}

	/// <summary>
	/// Two separate comparisons run here. A change against the process-wide home disconnects this
	/// and every other session, frees the OCI library unless in Direct mode, and switches the
	/// global home. A change against this session's own name is forwarded to the connection.
	/// </summary>
	internal void SetHomeName(string Value) {
		bool FlagStreamedConnected;

		// The streamed Connected value is captured before Disconnect and put back afterwards
		// during loading, so a component streamed as connected still connects once loading ends.
		if ((ComponentState & (TComponentState.csLoading)) != 0)
			FlagStreamedConnected = FStreamedConnected;
		else
			FlagStreamedConnected = false;

		// Null and empty compare equal here because both sides are replaced by "" before the
		// ordinal comparison.
		if (String.Compare(Value ?? "", OraCall.OracleHomeName ?? "", StringComparison.Ordinal) != 0) {
			Disconnect();
			Ora.DisconnectSessions();
			if (!Options.Direct)
				OraCall.FreeOCI();
			OraCall.OracleHomeName = Value;
			if ((ComponentState & (TComponentState.csLoading)) != 0)
				FStreamedConnected = FlagStreamedConnected;
		}

		if (String.Compare(Value ?? "", FHomeName ?? "", StringComparison.Ordinal) != 0) {
			if (FIConnection != null)
				FIConnection.SetProp(prOracleHome, Value);
			FHomeName = Value;
		}
	}

	/// <summary>
	/// Maps the global home name to a TOracleHome by position plus one, matching
	/// case-insensitively. With home names ["A","B"] and OracleHomeName "b", i is 1 and the result
	/// is (TOracleHome)2; with no match the result is ohDefault.
	/// </summary>
	internal TOracleHome GetHome() {
		if (!OraCall.OCIInited)
			OraCall.DetectOCI();

		int i;
		TOracleHome Result = TOracleHome.ohDefault;
		for (i = 0; i <= (OraCall.OracleHomeCount - 1); i++) {
			if (MemUtils.AnsiCompareText(OraCall.OracleHomeNames[i], OraCall.OracleHomeName) == 0) {
				Result = (TOracleHome)(i + 1);
				break;
			}
		}

		return Result;
	}

	/// <summary>
	/// Reverse of GetHome: ohDefault selects the empty name, value n selects OracleHomeNames[n-1],
	/// and a value above OracleHomeCount is ignored without error.
	/// </summary>
	internal void SetHome(TOracleHome Value) {
		if (!OraCall.OCIInited)
			OraCall.DetectOCI();

		if (Value == TOracleHome.ohDefault)
			SetHomeName("");
		else if ((byte)Value <= OraCall.OracleHomeCount)
			SetHomeName(OraCall.OracleHomeNames[(byte)Value - 1]);
	}

	/// <summary>
	/// ConnectPrompt is only another name for LoginPrompt.
	/// </summary>
	internal bool GetConnectPrompt() {
		bool Result = LoginPrompt;
		return Result;
	}

	internal void SetConnectPrompt(bool Value) {
		LoginPrompt = Value;
	}

	/// <summary>
	/// Pooled sessions do not push the mode into the live connection; GetOCIConnection passes it in
	/// the pool's connection parameters instead.
	/// </summary>
	internal void SetConnectMode(TConnectMode Value) {
		FConnectMode = Value;

		if (!Pooling && FIConnection != null)
			FIConnection.SetProp(prConnectMode, Value);
	}

	/// <summary>
	/// While disconnected, or at design time, this is the configured FSchema; when connected at run
	/// time it is the schema the server reports as current.
	/// </summary>
	internal string GetSchema() {
		string Result;

		if (!Connected || ((ComponentState & (TComponentState.csDesigning)) != 0))
			Result = FSchema;
		else
			Result = FIConnection.GetCurrentSchema();

		return Result;
	}

	/// <summary>
	/// Null and empty count as the same value; an unchanged value forwards nothing.
	/// </summary>
	internal void SetSchema(string Value) {
		if (String.Compare(FSchema ?? "", Value ?? "", StringComparison.Ordinal) != 0) {
			if (FIConnection != null)
				FIConnection.SetProp(prSchema, Value);
			FSchema = Value;
		}
	}

	/// <summary>
	/// The schema is streamed only when it is non-empty.
	/// </summary>
	internal bool IsSchemaStored() {
		bool Result = !String.IsNullOrEmpty(FSchema);
		return Result;
	}

	internal TOraSession GetProxySession() {
		TOraSession Result = FProxySession;
		return Result;
	}

	/// <summary>
	/// A pooled proxy is refused. Any real change disconnects this session and moves the free
	/// notification from the old proxy to the new one.
	/// </summary>
	internal void SetProxySession(TOraSession Value) {
		if (!object.Equals(FProxySession, Value)) {
			if (Value != null && Value.Pooling)
				throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SCannotPerformIfPooling"));

			Disconnect();
			if (FProxySession != null)
				RemoveFreeNotification(FProxySession);
			FProxySession = Value;
			if (FProxySession != null)
				FreeNotification(FProxySession);
		}
	}

	/// <summary>
	/// Forwarded to the connection object if there is one, and kept in the field for connections
	/// built later.
	/// </summary>
	internal void SetInternalName([In] string AValue) {
		if (FIConnection != null)
			FIConnection.SetProp(prInternalName, AValue);

		FInternalName = AValue;
	}

	protected internal TOraTrace Trace {
		get {
			TOraTrace Result = FTrace;
			return Result;
		}
		set {
			SetTrace(value);
		}
	}

	/// <summary>
	/// Runs SQL through a temporary query bound to this session, with Debug off, and replaces List
	/// with the first column of every row. The query is freed in the finally block even when Open
	/// throws.
	/// </summary>
	internal void GetObjectList(TStrings List, string SQL) {
		TOraQuery q = new TOraQuery(null);
		try {
			q.Session = this;
			q.Debug = false;
			q.SQL.Text = SQL;
			q.Open();
			List.Clear();
			if (!q.Eof) {
				while (!q.Eof) {
					List.Add(q.Fields[0].AsString);
					q.Next();
				}
			}
		} finally {
			q.Free();
		}
	}

	/// <summary>
	/// Disconnects all sessions when the Direct flag does not fit the loaded call styles. That is
	/// the case when Direct is on and the styles are not exactly OCI80, or when Direct is off and
	/// they are exactly OCI80.
	/// </summary>
	internal void CheckDirect() {
		if ((OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80 && Options.FDirect) || (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80 && !Options.FDirect)) {
			Ora.DisconnectSessions();
		}
	}

	/// <summary>
	/// Tracing is stopped on the old object and started on the new one only when that object is
	/// enabled and the session is connected; otherwise the trace is only swapped.
	/// </summary>
	internal void SetTrace(TOraTrace Value) {
		if (!object.Equals(FTrace, Value)) {
			if (FTrace != null && FTrace.Enabled && Connected) {
				FTrace.StopTrace();
			}
			FTrace = Value;
			if (FTrace != null && FTrace.Enabled && Connected) {
				FTrace.StartTrace();
			}
		}
	}

	/// <summary>
	/// Does nothing when a connection object already exists; SetIConnection also updates
	/// FIConnection.
	/// </summary>
	protected override void CreateIConnection() {
		if (FIConnection == null) {
			SetIConnection((TCRConnection)GetOCIConnection());
		}
	}

	/// <summary>
	/// These class getters tell the base component which Oracle-specific connection, command,
	/// record set and metadata classes to use.
	/// </summary>
	protected override TCRConnectionClass GetIConnectionClass() {
		TCRConnectionClass Result = typeof(TOCIConnection);
		return Result;
	}

	protected override TCRCommandClass GetICommandClass() {
		TCRCommandClass Result = typeof(TOCICommand);
		return Result;
	}

	protected override TCRRecordSetClass GetIRecordSetClass() {
		TCRRecordSetClass Result = typeof(TOCIRecordSet);
		return Result;
	}

	protected override TCRMetaData.MetaClass GetIMetaDataClass() {
		TCRMetaData.MetaClass Result = TOCIMetaData.MetaClass.Instance;
		return Result;
	}

	/// <summary>
	/// Builds the connection object. With pooling, the settings go into TOraConnectionParameters
	/// and the pool manager supplies the connection. Without pooling, a fresh TOCIConnection is
	/// configured directly. Both paths then receive the shared properties below and DoOnFailover as
	/// failover handler.
	/// </summary>
	protected internal TOCIConnection GetOCIConnection() {
		TOCIConnection Result;
		TOraConnectionParameters lConnectionParameters;

		if (Pooling) {
			lConnectionParameters = new TOraConnectionParameters();
			try {
				lConnectionParameters.PoolingType = PoolingOptions.PoolType;
				lConnectionParameters.MinPoolSize = PoolingOptions.MinPoolSize;
				lConnectionParameters.MaxPoolSize = PoolingOptions.MaxPoolSize;
				lConnectionParameters.ConnectionLifeTime = PoolingOptions.ConnectionLifetime;
				lConnectionParameters.Validate = PoolingOptions.Validate;
				// When proxy credentials are set, the pool logs in with them and the session's own
				// Username/Password become the proxied user. For example, ProxyUsername "app" with
				// Username "scott" gives Username "app" and ProxyUserName "scott".
				if (!String.IsNullOrEmpty(PoolingOptions.ProxyUsername) || !String.IsNullOrEmpty(PoolingOptions.ProxyPassword)) {
					lConnectionParameters.Username = PoolingOptions.ProxyUsername;
					lConnectionParameters.Password = PoolingOptions.ProxyPassword;
					lConnectionParameters.ProxyUserName = Username;
					lConnectionParameters.ProxyPassword = Password;
				} else {
					lConnectionParameters.Username = Username;
					lConnectionParameters.Password = Password;
				}

				lConnectionParameters.Server = Server;
				lConnectionParameters.StatementCache = Options.StatementCache;
				lConnectionParameters.StatementCacheSize = Options.StatementCacheSize;
				lConnectionParameters.ConnectionTimeout = Options.ConnectionTimeout;
				lConnectionParameters.OptimizerMode = Options.OptimizerMode;
				lConnectionParameters.ClientIdentifier = Options.ClientIdentifier;
				lConnectionParameters.Schema = FSchema;
				lConnectionParameters.Direct = Options.Direct;
				lConnectionParameters.HomeName = HomeName;
				lConnectionParameters.ConnectMode = ConnectMode;

				lConnectionParameters.UseOCI7 = Options.UseOCI7;

				Result = TOraConnectionPoolManager.dh.nh.GetConnection(lConnectionParameters) as TOCIConnection;
				// The pool decides the call style, so it is read back into the cached field.
				FOCICallStyle = Result.GetOCICallStyle();
			} finally {
				// The parameter object is freed in the finally block, even when GetConnection
				// throws.
				lConnectionParameters.Free();
			}
		} else {
			Result = new TOCIConnection();

			Result.SetProp(prConnectMode, FConnectMode);
			Result.SetProp(prDirect, Options.FDirect);
			Result.SetProp(prOracleHome, HomeName);

			// UseOCI7 forces the OCI73 style and overrides any style set on the session.
			if (Options.UseOCI7)
				Result.SetOCICallStyle(TOCICallStyle.OCI73);
			else
				Result.SetOCICallStyle(FOCICallStyle);

			// The proxy's current connection object is linked here, and DoConnect links it again
			// before each connect.
			if (FProxySession != null)
				Result.ProxyConnection = FProxySession.FIConnection;

			Result.SetProp(prStatementCache, Options.FStatementCache);
			Result.SetProp(prStatementCacheSize, Options.FStatementCacheSize);
			Result.SetProp(prConnectionTimeout, Options.FConnectionTimeout);
			Result.SetProp(prOptimizerMode, Options.OptimizerMode);
			Result.SetProp(prClientIdentifier, Options.ClientIdentifier);
			Result.SetProp(prSchema, FSchema);
		}
		// These properties apply to pooled and non-pooled connections alike, so they are set after
		// the branch.
		Result.SetProp(prThreadSafety, FThreadSafety);
		Result.SetProp(prInternalName, FInternalName);
		Result.SetProp(prCharLength, (ushort)Options.FCharLength);
		Result.SetProp(prCharset, Options.FCharset);
		Result.SetProp(prUseUnicode, Options.FUseUnicode);
		Result.SetProp(prDateFormat, Options.FDateFormat);
		Result.SetProp(prDateLanguage, Options.FDateLanguage);
		Result.SetProp(prEnableIntegers, Options.FEnableIntegers);
		Result.SetProp(prEnableNumbers, Options.FEnableNumbers);
		Result.SetProp(prDisconnectedMode, Options.DisconnectedMode);
		Result.SetProp(prAutoCommit, AutoCommit);
		Result.SetProp(prConvertEOL, ConvertEOL);
		Result.SetProp(prDefaultSortType, Options.DefaultSortType);

		Result.set_OnFailover(DoOnFailover);

		return Result;
	}

	/// <summary>
	/// Keeps the typed FIConnection equal to whatever the base class holds, including null.
	/// </summary>
	protected override void SetIConnection(TCRConnection Value) {
		base.SetIConnection(Value);
		FIConnection = (TOCIConnection)Value;
	}

	/// <summary>
	/// Order matters: the Direct and home checks and the proxy link are settled before
	/// base.DoConnect opens the connection. Tracing and the OnConnectChange(true) event follow only
	/// after it succeeded.
	/// </summary>
	protected override void DoConnect() {
		CheckDirect();
		if (!Options.Direct)
			SetHomeName(HomeName);

		if (FProxySession != null) {
			// A proxy session works only when neither side uses pooling, the proxy is already
			// connected and this session is not in Direct mode; each failed condition throws
			// before connecting.
			if (FProxySession.Pooling || Pooling)
				throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SCannotPerformIfPooling"));
			if (!FProxySession.Connected)
				throw new Exception("Operation is not allowed when the proxy connection is closed");
			if (Options.Direct)
				throw new Exception("The ProxySession feature not supported in Direct mode");
			if (FIConnection != null)
				FIConnection.ProxyConnection = FProxySession.FIConnection;
		} else if (FIConnection != null) {
			FIConnection.ProxyConnection = null;
		}
		base.DoConnect();

		if (FTrace != null && FTrace.Enabled)
			FTrace.StartTrace();
		if (FOnConnectChange != null)
			FOnConnectChange(this, true);
	}

	/// <summary>
	/// Tracing stops while the connection is still open. OnConnectChange(false) fires only after
	/// base.DoDisconnect returns.
	/// </summary>
	protected override void DoDisconnect() {
		if (FTrace != null && FTrace.Enabled)
			FTrace.StopTrace();
		base.DoDisconnect();

		if (FOnConnectChange != null)
			FOnConnectChange(this, false);
	}

	/// <summary>
	/// Besides the base properties, a TOraSession target also receives the home name and a copy of
	/// the options.
	/// </summary>
	protected override void AssignTo(MarshalByRefObject Dest) {
		base.AssignTo(Dest);
		if (Dest is TOraSession) {
			(Dest as TOraSession).HomeName = HomeName;
			(Dest as TOraSession).Options.Assign(Options);
		}
	}

	/// <summary>
	/// Parses a CREATE [OR REPLACE] [FORCE] statement for a FUNCTION, PACKAGE, PROCEDURE, TRIGGER,
	/// TYPE or VIEW. It then reads that object's rows from User_Errors through the session's SQL
	/// command. For any other statement it returns null, and "No errors" when the server lists
	/// none.
	/// </summary>
	protected internal string GetCompilationError(string SQL) {
		string Result = default(string);
		int i;
		bool oldDebug;
		TOraParser p;
		string s;

		// The shared SQL command is borrowed, so its Debug flag is saved here and restored in the
		// finally block; its SQL text stays replaced by the error query.
		oldDebug = this.SQL.Debug;
		this.SQL.Debug = false;
		p = new TOraParser(SQL);
		try {
			i = p.GetNext(out s);
			if (i == lxCreate) {
				i = p.GetNext(out s);
				if (i == lxOr) {
					i = p.GetNext(out s);
					// CREATE OR followed by anything other than REPLACE is not handled, and null
					// is returned.
					if (i != lxReplace)
						return Result;
					i = p.GetNext(out s);
				}
				// Without OR REPLACE, s still holds the token after CREATE, so CREATE FORCE VIEW
				// is skipped over as well.
				if (String.Compare(MemUtils.AnsiUpperCase(s), "FORCE", StringComparison.Ordinal) == 0) {
					i = p.GetNext(out s);
				}
				s = MemUtils.AnsiUpperCase(s);
				if (i != lxFunction && i != lxPackage && i != lxProcedure && i != lxTrigger
					&& String.Compare(s, "TYPE", StringComparison.Ordinal) != 0 && String.Compare(s, "VIEW", StringComparison.Ordinal) != 0)
					return Result;

				string TypeStr = s;
				i = p.GetNext(out s);
				if (i == lxIdentifier && String.Compare(TypeStr, "PACKAGE", StringComparison.Ordinal) == 0) {
					TypeStr = TypeStr + " " + s;
					p.GetNext(out s);
				}

				// Takes the last part of a dotted name. For "CREATE OR REPLACE PROCEDURE hr.p1",
				// Str first holds "hr", the "." moves it to "p1", and Name=p1 with Type=PROCEDURE
				// is queried.
				string Str = s;
				p.GetNext(out s);
				if (String.Compare(s, ".", StringComparison.Ordinal) == 0) {
					p.GetNext(out s);
					Str = s;
				}

				Str = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, Str, false, true);

				// The block formats each error row as "line/position" right-padded to 8
				// characters, followed by the message. Messages are split at each LF, continuation
				// lines are indented with 10 spaces, and every line ends with CR; the result
				// collects in :Res.
				this.SQL.Text = "declare" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "CURSOR Cur IS" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "SELECT Line,Position,Text" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "FROM User_Errors" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "WHERE Name = :Name and Type = :Type" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "ORDER BY Sequence;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "Rec User_Errors%ROWTYPE;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "StartPos INTEGER;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "EndPos INTEGER;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "begin" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := '';" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "for Rec in Cur loop" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := :Res || RPad(Rec.Line || '/' || Rec.Position, 8);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "StartPos := 1;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "EndPos := 1;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "while EndPos > 0 and StartPos <= Length(Rec.Text) loop" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "EndPos := InStr(Rec.Text, Chr(10), StartPos);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "if EndPos > 0 then" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "if EndPos <> StartPos then" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "if StartPos > 1 then" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := :Res || RPad(' ', 10);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end if;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := :Res || LTrim(SubStr(Rec.Text, StartPos, EndPos - StartPos)) || Chr(13);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end if;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "else" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "if StartPos > 1 then" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := :Res || RPad(' ', 10);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end if;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + ":Res := :Res || LTrim(SubStr(Rec.Text, StartPos)) || Chr(13);" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end if;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "StartPos := EndPos + 1;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end loop;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end loop;" + Convert.ToChar(0xD) + Convert.ToChar(0xA) + "end;";
				// Res is seeded with "" before Execute; Name and Type are the bind values that the
				// WHERE clause filters on.
				this.SQL["Res"] = "";
				this.SQL["Name"] = Str;
				this.SQL["Type"] = MemUtils.AnsiUpperCase(TypeStr);
				this.SQL.Execute();
				Result = Convert.ToString(this.SQL["Res"]);
				if (String.IsNullOrEmpty(Result))
					Result = "No errors";
			}
		} finally {
			p.Free();
			this.SQL.Debug = oldDebug;
		}
		return Result;
	}

	/// <summary>
	/// Tells the base class to use the Oracle SQL monitor class.
	/// </summary>
	protected override TCustomDASQLMonitorClass SQLMonitorClass() {
		TCustomDASQLMonitorClass Result = typeof(TOraSQLMonitor);
		return Result;
	}

	/// <summary>
	/// Null when no default connect-dialog class procedure is registered.
	/// </summary>
	protected override TCustomConnectDialogClass ConnectDialogClass() {
		TCustomConnectDialogClass Result;
		if (Ora.DefConnectDialogClassProc != null) {
			Result = Ora.DefConnectDialogClassProc() as TCustomConnectDialogClass;
		} else {
			Result = null;
		}
		return Result;
	}

	/// <summary>
	/// The constructor casts base.Options and base.PoolingOptions to the Oracle types, which holds
	/// because these overrides create them.
	/// </summary>
	protected override TDAConnectionOptions CreateOptions() {
		TDAConnectionOptions Result = new TOraSessionOptions(this);
		return Result;
	}

	protected override TPoolingOptions CreatePoolingOptions() {
		TPoolingOptions Result = new TOraPoolingOptions(this);
		return Result;
	}

	/// <summary>
	/// While loading, the value is only recorded for later. At run time it is dropped entirely when
	/// NeverConnect is set, while the designer always records it.
	/// </summary>
	protected override void SetConnected(bool Value) {
		if ((ComponentState & (TComponentState.csLoading)) != 0) {
			if (!FOptions.NeverConnect || ((ComponentState & (TComponentState.csDesigning)) != 0)) {
				FStreamedConnected = Value;
			}
		} else {
			base.SetConnected(Value);
		}
	}

	protected override string GetConnectString() {
		string Result = QuoteIfNeeded(Username);
		if (!String.IsNullOrEmpty(Password)) {
			Result = Result + "/" + QuoteIfNeeded(Password);
		}
		if (!String.IsNullOrEmpty(Server)) {
			string TempServer;
			// Only a server name containing a space is wrapped in double quotes.
			if ((Borland.Delphi.Units.System.Pos(" ", Server) > 0)) {
				TempServer = TCRTableInfo.Quote(TOCITableInfo.cf.me, Server, '\"', '\"');
			} else {
				TempServer = Server;
			}
			Result = Result + "@" + TempServer;
		}
		if (String.IsNullOrEmpty(Result) && ConnectMode != TConnectMode.cmNormal)
			Result = "/";
		switch (ConnectMode) {
		case TConnectMode.cmSysOper:
			Result += " AS SYSOPER";
			break;

		case TConnectMode.cmSysDBA:
			Result += " AS SYSDBA";
			break;

		case TConnectMode.cmSysASM:
			Result += " AS SYSASM";
			break;
		}
		return Result;
	}

	/// <summary>
	/// An unchanged string does nothing. Otherwise the session disconnects and
	/// OraClasses.ParseConnectString splits the value into user, password, server and mode, which
	/// are assigned through the properties.
	/// </summary>
	protected override void SetConnectString(string Value) {
		if (String.Compare(Value ?? "", ConnectString ?? "", StringComparison.Ordinal) != 0) {
			string U = default(string), P = default(string), S = default(string);
			TConnectMode M = default(TConnectMode);

			Disconnect();

			OraClasses.ParseConnectString(Value, ref U, ref P, ref S, ref M);

			Username = U;
			Password = P;
			Server = S;
			ConnectMode = M;
		}
	}

	/// <summary>
	/// State 1 is the value TranslateFailoverState maps to fsEnd. When it arrives inside a
	/// transaction, every dataset's record set is unprepared and marked unprepared before the
	/// user's OnFailover handler runs. Each dataset is cast to TOraDataSet.
	/// </summary>
	protected internal void DoOnFailover(uint FailoverState, uint FailoverType, ref bool Retry) {
		if (FailoverState == (uint)1) {
			if (GetInTransaction()) {
				int i;

				for (i = 0; i <= (DataSetCount - 1); i++) {
					TOCIRecordSet RecordSet = ((DataSets[i] as TOraDataSet).FIRecordSet);
					TOraClassesUtils.InternalUnPrepare(TOraClassesUtils.dg.ng, ((DataSets[i] as TOraDataSet).FIRecordSet));
					RecordSet.Prepared = false;
				}
			}
		}
		if (FFailoverEvent != null)
			FFailoverEvent(this, TranslateFailoverState(FailoverState), TranslateFailoverType(FailoverType), ref Retry);
	}

	/// <summary>
	/// Maps the single-bit OCI values 1, 2, 4, 8 and 16 to TFailoverState; any other value,
	/// including combined bits, becomes 255.
	/// </summary>
	private static TFailoverState TranslateFailoverState(uint Value) {
		TFailoverState Result;

		switch (Value) {

		case 1 :
			Result = TFailoverState.fsEnd;
			break;

		case 2 :
			Result = TFailoverState.fsAbort;
			break;

		case 4 :
			Result = TFailoverState.fsReauth;
			break;

		case 8 :
			Result = TFailoverState.fsBegin;
			break;

		case 16 :
			Result = TFailoverState.fsError;
			break;
		default :
			Result = (TFailoverState)(255);
			break;
		}
		return Result;
	}

	/// <summary>
	/// Same idea for failover types, with 1, 2, 4 and 8; anything else becomes 255.
	/// </summary>
	private static TFailoverType TranslateFailoverType(uint Value) {
		TFailoverType Result;

		switch (Value) {

		case 1 :
			Result = TFailoverType.ftNone;
			break;

		case 2 :
			Result = TFailoverType.ftSession;
			break;

		case 4 :
			Result = TFailoverType.ftSelect;
			break;

		case 8 :
			Result = TFailoverType.ftTransaction;
			break;
		default :
			Result = (TFailoverType)(255);
			break;
		}
		return Result;
	}

	/// <summary>
	/// Empty string while disconnected; otherwise the schema cached by the connection.
	/// </summary>
	protected internal string GetCachedSchema() {
		string Result;

		if (Connected)
			Result = FIConnection.GetCachedSchema();
		else
			Result = "";

		return Result;
	}

	/// <summary>
	/// A value that is not already quoted and contains a space, '/' or '@' would break the
	/// user/password@server form, so it is uppercased and double-quoted. For example, "my user"
	/// becomes "\"MY USER\"", while "scott" is returned unchanged.
	/// </summary>
	private static string QuoteIfNeeded([In] string Value) {
		string Result;

		if (!TOCITableInfo.cf.me.IsQuoted(Value) && (Borland.Delphi.Units.System.Pos(" ", Value) > 0 || Borland.Delphi.Units.System.Pos("/", Value) > 0 || Borland.Delphi.Units.System.Pos("@", Value) > 0)) {
			Result = MemUtils.AnsiUpperCase(Value);
			Result = TCRTableInfo.Quote(TOCITableInfo.cf.me, Result, '\"', '\"');
		} else {
			Result = Value;
		}
		return Result;
	}

	/// <summary>
	/// Drops the proxy reference when that component is removed, so the session never keeps a freed
	/// proxy.
	/// </summary>
	protected override void Notification(Component AComponent, TOperation Operation) {
		if ((Operation == TOperation.opRemove) && object.Equals(AComponent, FProxySession)) {
			FProxySession = null;
		}
		base.Notification(AComponent, Operation);
	}

	/// <summary>
	/// Runs the Ora unit's type initializer first, so shared state such as Ora.Sessions exists
	/// before any session is built.
	/// </summary>
	static TOraSession() {
		RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);

	}

	/// <summary>
	/// Under the Sessions lock, the first session becomes the default. Later sessions copy the home
	/// name and Direct flag from the first listed session, keeping the process-wide home and mode
	/// consistent.
	/// </summary>
	public TOraSession(Component Owner)
		: base(Owner) {
		FThreadSafety = true;
		FHomeName = "";
		FOCICallStyle = TOCICallStyle.None;
		FOptions = (TOraSessionOptions)base.Options;
		FPoolingOptions = (TOraPoolingOptions)base.PoolingOptions;

		TList L;

		L = Ora.Sessions.LockList();
		try {
			if (Ora.DefSession == null) {
				Ora.DefSession = this;
			}
			if (L.Count > 0) {
				FHomeName = (L[0] as TOraSession).HomeName;
				Options.FDirect = (L[0] as TOraSession).Options.FDirect;
			}
			L.Add(this);
		} finally {
			Ora.Sessions.UnlockList();
		}

		FChangeNotifications = new TDAList();
	}

	/// <summary>
	/// Runs once, guarded by Disposed_. Active change-notification registrations are removed before
	/// base.Destroy. The finally block always takes the session out of the shared list, even when
	/// destruction throws.
	/// </summary>
	public override void Destroy() {
		if (!Disposed_) {
			{
				int i;
				TList L;
				// Captured before base.Destroy, because it decides whether the network layer is
				// freed after the last session goes.
				bool DirectMode = Options.FDirect;
				try
				{
					for (i = 0; i <= (FChangeNotifications.Count - 1); i++) {
						if ((FChangeNotifications[i] as TOraChangeNotification).Active) {
							(FChangeNotifications[i] as TOraChangeNotification).RemoveRegistration(this);
						}
					}
					FChangeNotifications.Free();

					base.Destroy();
				}
				finally {
					if (Ora.Sessions != null) {
						L = Ora.Sessions.LockList();
						try {
							L.Remove(this);
							// If this was the default session, the next listed session takes over.
							// With none left and Direct mode on, OraNet.FreeNet releases the
							// network layer.
							if (object.Equals(Ora.DefSession, this)) {
								if (L.Count > 0)
									Ora.DefSession = L[0] as TOraSession;
								else {
									Ora.DefSession = null;
									if (DirectMode)
										OraNet.Units.OraNet.FreeNet();
								}
							}
						}
						finally {
							Ora.Sessions.UnlockList();
						}
					}
					else
						Ora.DefSession = null;
				}

				if (FTrace != null) {
					FTrace.Session = null;
				}

				Disposed_ = true;
			}
		}
	}

	/// <summary>
	/// The parameterless overload starts a read-committed transaction with no rollback segment and
	/// no name.
	/// </summary>
	public override void StartTransaction() {
		StartTransaction(TOraIsolationLevel.ilReadCommitted, "", "");
	}

	/// <summary>
	/// Configures and starts DefaultTransaction, which must be a TOraTransaction; otherwise an
	/// assertion exception is thrown.
	/// </summary>
	public void StartTransaction(TOraIsolationLevel IsolationLevel, [In, DefaultParameterValue("")] string RollbackSegment, [In, DefaultParameterValue("")] string Name) {
		TOraTransaction lDefaultTransaction;

		lDefaultTransaction = DefaultTransaction as TOraTransaction;

		if (lDefaultTransaction == null) {
			throw new Exception("Assertion failure");
		}

		lDefaultTransaction.IsolationLevel = IsolationLevel;
		lDefaultTransaction.RollbackSegment = RollbackSegment;
		lDefaultTransaction.TransactionName = Name;
		lDefaultTransaction.StartTransaction();
	}

	/// <summary>
	/// The SQL monitor is notified before the statement runs; the savepoint name is inserted into
	/// the SQL text verbatim.
	/// </summary>
	public void Savepoint([In] string Savepoint) {
		TOraSQLMonitor.TRSavepoint(TOraSQLMonitor.SqlMonitorFactory.pc, this, Savepoint);
		ExecSQL(@"SAVEPOINT " + Savepoint, new object[] {Borland.Vcl.Units.Variants.Null()});
	}

	/// <summary>
	/// Same pattern as Savepoint, for ROLLBACK TO SAVEPOINT.
	/// </summary>
	public void RollbackToSavepoint([In] string Savepoint) {
		TOraSQLMonitor.TRRollbackToSavepoint(TOraSQLMonitor.SqlMonitorFactory.pc, this, Savepoint);
		ExecSQL(@"ROLLBACK TO SAVEPOINT " + Savepoint, new object[] {Borland.Vcl.Units.Variants.Null()});
	}

	/// <summary>
	/// Narrows the base result to TOraParam; null if the parameter is of another type.
	/// </summary>
	public TOraParam ParamByName(string Name) {
		TOraParam Result = base.ParamByName(Name) as TOraParam;
		return Result;
	}

	/// <summary>
	/// InternalConnect and InternalDisconnect are paired through finally. OCIPing is used only when
	/// the styles are not OCI80-only and both client and server report version 10200 or higher;
	/// otherwise an empty PL/SQL block makes the round trip.
	/// </summary>
	public void Ping() {
		InternalConnect();
		try
		{
			if ((OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80) && OraCall.OCIVersion >= 10200 && FIConnection.GetOracleVersion() >= 10200)
				OraCall.Check(OraCall.OCIPing(FIConnection.GetSvcCtx(), OraCall.hOCIError, 0), IntPtr.Zero);
			else
				ExecSQL(@"Begin Null; End;", new object[] {});
		}
		finally {
			InternalDisconnect();
		}
	}

	/// <summary>
	/// Requires an open connection. Setting the size to 0 and then back to the configured size
	/// empties the cache.
	/// </summary>
	public void ClearStatementCache() {
		if (!Connected)
			Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionIsClosed"));

		FIConnection.SetProp(prStatementCacheSize, 0);
		FIConnection.SetProp(prStatementCacheSize, Options.FStatementCacheSize);
	}

	/// <summary>
	/// Makes this session share Source's underlying connection. It disconnects first, refuses
	/// pooling on either side and copies credentials and schema. The connection object is created
	/// or freed so that one exists exactly when Source has one, and a null Source detaches the
	/// current link.
	/// </summary>
	public void AssignConnect(TOraSession Source) {
		Disconnect();
		if (Pooling || (Source != null && Source.Pooling))
			throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SCannotPerformIfPooling"));

		if (Source != null) {
			Options.FDirect = Source.Options.FDirect;
			Username = Source.Username;
			Password = Source.Password;
			Server = Source.Server;
			set_Schema(Source.FSchema);
			if (FIConnection == null && Source.FIConnection != null)
				CreateIConnection();
			if (FIConnection != null && Source.FIConnection == null)
				FreeIConnection();
			if ((FIConnection != null) && (Source.FIConnection != null))
				FIConnection.AssignConnect(Source.FIConnection);
		} else if (FIConnection != null)
			FIConnection.AssignConnect(null);
	}

	/// <summary>
	/// These factories return new Oracle objects already bound to this session; the caller owns
	/// them.
	/// </summary>
	public override TCustomDADataSet CreateDataSet() {
		TCustomDADataSet Result = new TOraDataSet(null);
		Result.Connection = this as TCustomDAConnection;
		return Result;
	}

	public override TCustomDASQL CreateSQL() {
		TCustomDASQL Result = new TOraSQL(null);
		Result.Connection = this as TCustomDAConnection;
		return Result;
	}

	public override TDATransaction CreateTransaction() {
		TDATransaction Result = new TOraTransaction(null);
		Result.DefaultConnection = this as TCustomDAConnection;
		return Result;
	}

	public override TDAMetaData CreateMetaData() {
		TDAMetaData Result = new TOraMetaData(null);
		Result.Connection = this as TCustomDAConnection;
		return Result;
	}

	/// <summary>
	/// Creates the connection object if needed, then changes the password on the server and stores
	/// it locally. A pooled connection that is not connected is handed back to the pool and
	/// detached afterwards.
	/// </summary>
	public void ChangePassword(string NewPassword) {
		CreateIConnection();
		FIConnection.ChangePassword(NewPassword);
		FPassword = NewPassword;
		FIConnection.SetPassword(FPassword);

		if (!Connected && FIConnection.Pool != null) {
			FIConnection.ReturnToPool();
			SetIConnection(null);
		}
	}

	/// <summary>
	/// Lists sequences through metadata. Without AllSequences only SCOPE=LOCAL is queried; with it,
	/// names gain a "schema." prefix whenever the schema column is non-empty.
	/// </summary>
	public void GetSequenceNames(TStrings List, [DefaultParameterValue(false)] bool AllSequences) {
		TDAMetaData MetaData = CreateMetaData();
		try {
			MetaData.MetaDataKind = "sequences";
			if (!AllSequences)
				MetaData.Restrictions.Add("SCOPE=LOCAL");
			MetaData.Open();
			List.Clear();
			while (!MetaData.Eof) {
				string ObjectName = MetaData.FieldByName("SEQUENCE_NAME").AsString;
				if (AllSequences) {
					String SchemaName = MetaData.FieldByName("SEQUENCE_SCHEMA").AsString;
					if (!String.IsNullOrEmpty(SchemaName))
						ObjectName = SchemaName + "." + ObjectName;
				}
				List.Add(ObjectName);
				MetaData.Next();
			}
		}
		finally {
			MetaData.Free();
		}
	}
	/// <summary>
	/// The LDA, OCISvcCtx, OCICallStyle, LastError and OracleVersion properties read and write
	/// through the helpers above and are hidden from the designer.
	/// </summary>
	[Browsable(false)]
	public PCDA LDA {
		get {
			PCDA Result = GetLDA();
			return Result;
		}
	}
	[Browsable(false)]
	public IntPtr OCISvcCtx {
		get {
			IntPtr Result = GetOCISvcCtx();
			return Result;
		}
		set {
			SetOCISvcCtx(value);
		}
	}
	[Browsable(false)]
	public TOCICallStyle OCICallStyle {
		get {
			TOCICallStyle Result = GetOCICallStyle();
			return Result;
		}
		set {
			SetOCICallStyle(value);
		}
	}
	[Browsable(false)]
	public int LastError {
		get {
			int Result = GetLastError();
			return Result;
		}
		set {
			SetLastError(value);
		}
	}
	[Browsable(false)]
	public string OracleVersion {
		get {
			string Result = GetOracleVersion();
			return Result;
		}
	}
	/// <summary>
	/// SQL and OraSQL both return the same shared command from GetSQL.
	/// </summary>
	[Browsable(false)]
	public TOraSQL SQL {
		get {
			TOraSQL Result = GetSQL();
			return Result;
		}
	}
	[Browsable(false)]
	public TOraSQL OraSQL {
		get {
			TOraSQL Result = GetSQL();
			return Result;
		}
	}
	[Browsable(false)]
	public string InternalName {
		get {
			string Result = FInternalName;
			return Result;
		}
		[param: In]
		set {
			SetInternalName(value);
		}
	}
	[Browsable(false)]
	public TOraSession ProxySession {
		get {
			TOraSession Result = GetProxySession();
			return Result;
		}
		set {
			SetProxySession(value);
		}
	}
	[Browsable(true)]
	[DefaultValue(true)]
	public bool ThreadSafety {
		get {
			bool Result = FThreadSafety;
			return Result;
		}
		set {
			SetThreadSafety(value);
		}
	}
	public bool get_ConnectPrompt() {
		bool Result = GetConnectPrompt();
		return Result;
	}
	public void set_ConnectPrompt(bool Value) {
		SetConnectPrompt(Value);
	}
	/// <summary>
	/// ConnectPrompt is never streamed, because it only mirrors LoginPrompt.
	/// </summary>
	public bool stored_ConnectPrompt() {
		bool Result = false;
		return Result;
	}
	[Browsable(true)]
	[DefaultValue(TConnectMode.cmNormal)]
	public TConnectMode ConnectMode {
		get {
			TConnectMode Result = FConnectMode;
			return Result;
		}
		set {
			SetConnectMode(value);
		}
	}
	[Browsable(true)]
	public TOraSessionOptions Options {
		get {
			TOraSessionOptions Result = FOptions;
			return Result;
		}
		set {
			SetOptions(value);
		}
	}
	[Browsable(true)]
	public TOraPoolingOptions PoolingOptions {
		get {
			TOraPoolingOptions Result = FPoolingOptions;
			return Result;
		}
		set {
			SetPoolingOptions(value);
		}
	}
	/// <summary>
	/// The base properties from here on are redeclared to change their designer attributes; values
	/// still live in the base class.
	/// </summary>
	[DefaultValue(false)]
	[Browsable(true)]
	public new bool Pooling {
		get {
			bool Result = base.Pooling;
			return Result;
		}
		set {
			base.Pooling = value;
		}
	}
	[DefaultValue(false)]
	[Browsable(true)]
	public new bool Debug {
		get {
			bool Result = base.Debug;
			return Result;
		}
		set {
			base.Debug = value;
		}
	}
	[Browsable(true)]
	public new string Username {
		get {
			string Result = base.Username;
			return Result;
		}
		[param: In]
		set {
			base.Username = value;
		}
	}
	[Browsable(true)]
	public new string Password {
		get {
			string Result = base.Password;
			return Result;
		}
		[param: In]
		set {
			base.Password = value;
		}
	}
	[Browsable(true)]
	public new string Server {
		get {
			string Result = base.Server;
			return Result;
		}
		[param: In]
		set {
			base.Server = value;
		}
	}
	public string get_ConnectString() {
		string Result = base.ConnectString;
		return Result;
	}
	public void set_ConnectString(string Value) {
		base.ConnectString = Value;
	}
	public bool stored_ConnectString() {
		bool Result = base.stored_ConnectString();
		return Result;
	}
	[DefaultValue(true)]
	[Browsable(true)]
	public new bool AutoCommit {
		get {
			bool Result = base.AutoCommit;
			return Result;
		}
		set {
			base.AutoCommit = value;
		}
	}
	public bool get_Connected() {
		bool Result = base.Connected;
		return Result;
	}
	public void set_Connected(bool Value) {
		base.Connected = Value;
	}
	/// <summary>
	/// Whether Connected is streamed is decided by the base IsConnectedStored.
	/// </summary>
	public bool stored_Connected() {
		bool Result = IsConnectedStored();
		return Result;
	}
	[Browsable(true)]
	public new TCustomConnectDialog ConnectDialog {
		get {
			TCustomConnectDialog Result = base.ConnectDialog;
			return Result;
		}
		set {
			base.ConnectDialog = value;
		}
	}
	[Browsable(true)]
	[DefaultValue(true)]
	public new bool LoginPrompt {
		get {
			bool Result = base.LoginPrompt;
			return Result;
		}
		set {
			base.LoginPrompt = value;
		}
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TNotifyEvent get_AfterConnect() {
		TNotifyEvent Result = base.AfterConnect;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterConnect(TNotifyEvent Value) {
		base.AfterConnect = Value;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TNotifyEvent get_BeforeConnect() {
		TNotifyEvent Result = base.BeforeConnect;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeConnect(TNotifyEvent Value) {
		base.BeforeConnect = Value;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TNotifyEvent get_AfterDisconnect() {
		TNotifyEvent Result = base.AfterDisconnect;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterDisconnect(TNotifyEvent Value) {
		base.AfterDisconnect = Value;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TNotifyEvent get_BeforeDisconnect() {
		TNotifyEvent Result = base.BeforeDisconnect;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeDisconnect(TNotifyEvent Value) {
		base.BeforeDisconnect = Value;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new TLoginEvent get_OnLogin() {
		TLoginEvent Result = base.OnLogin;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new void set_OnLogin(TLoginEvent Value) {
		base.OnLogin = Value;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new TDAConnectionErrorEvent get_OnError() {
		TDAConnectionErrorEvent Result = base.get_OnError();
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new void set_OnError(TDAConnectionErrorEvent Value) {
		base.set_OnError(Value);
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new TConnectionLostEvent get_OnConnectionLost() {
		TConnectionLostEvent Result = base.get_OnConnectionLost();
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public new void set_OnConnectionLost(TConnectionLostEvent Value) {
		base.set_OnConnectionLost(Value);
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TConnectChangeEvent get_OnConnectChange() {
		TConnectChangeEvent Result = FOnConnectChange;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnConnectChange(TConnectChangeEvent Value) {
		FOnConnectChange = Value;
	}
	/// <summary>
	/// Only one handler is held: add replaces any previous one, and remove clears it only if the
	/// given handler is the current one.
	/// </summary>
	public event TConnectChangeEvent OnConnectChange {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add {
			set_OnConnectChange(value);
		}
		remove { if (FOnConnectChange == value) set_OnConnectChange(null); }
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public TFailoverEvent get_OnFailover() {
		TFailoverEvent Result = FFailoverEvent;
		return Result;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnFailover(TFailoverEvent Value) {
		FFailoverEvent = Value;
	}
	/// <summary>
	/// Same single-handler rule as OnConnectChange.
	/// </summary>
	public event TFailoverEvent OnFailover {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add {
			set_OnFailover(value);
		}
		remove { if (FFailoverEvent == value) set_OnFailover(null); }
	}
	public TOracleHome get_Home() {
		TOracleHome Result = GetHome();
		return Result;
	}
	public void set_Home(TOracleHome Value) {
		SetHome(Value);
	}
	/// <summary>
	/// Home is never streamed; HomeName carries the setting instead.
	/// </summary>
	public bool stored_Home() {
		bool Result = false;
		return Result;
	}
	[Browsable(true)]
	public string HomeName {
		get {
			string Result = FHomeName;
			return Result;
		}
		set {
			SetHomeName(value);
		}
	}
	public string get_Schema() {
		string Result = GetSchema();
		return Result;
	}
	public void set_Schema(string Value) {
		SetSchema(Value);
	}
	/// <summary>
	/// Schema is streamed only when non-empty, per IsSchemaStored.
	/// </summary>
	public bool stored_Schema() {
		bool Result = IsSchemaStored();
		return Result;
	}
}; // class TOraSession

}  // namespace JallaRel.Odac
