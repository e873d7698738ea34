/*
 * Wraps one database session reached through the native call interface, in one of two call styles:
 * the older style with LDA/HDA buffers, or the newer handle-based style with a default, pooled or
 * transaction-service connection. Connect first checks, under a process-wide lock, that the shared
 * environment agrees with other active connections. It then logs on, registers a failover
 * callback, re-applies user-set NLS values, and runs session SQL through one lazily created
 * internal command. Disconnect frees the handles this object owns and resets cached version,
 * schema and NLS state. A mutex guards use when thread safety is on. Error statuses pass through
 * Check and OraError, which can hand them to DoError.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Math = System.Math;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Odac;

[TUnitName("JallaRel.Odac.OraClasses")]
public partial class TOCIConnection : TCRConnection
{
	/// <summary>
	/// When true, Busy, BusyWait and Release use the hBusy mutex; when false they do nothing.
	/// </summary>
	internal bool FThreadSafety;

	internal ushort FMaxStringSize;

	/// <summary>
	/// Call style chosen for this connection; None means "take the global default at the next
	/// Connect".
	/// </summary>
	internal TOCICallStyle FOCICallStyle;

	/// <summary>
	/// Call style commands should use. It starts equal to FOCICallStyle but drops to the older
	/// style when the server is older than 8000.
	/// </summary>
	internal TOCICallStyle FOCICallStyleCommand;

	/// <summary>
	/// True when this object created its own LDA or service context and must log off and free it.
	/// It is false after SetLDA or SetSvcCtx adopt an outside handle, so Disconnect leaves that
	/// handle alone.
	/// </summary>
	internal bool FNativeHandle;

	/// <summary>
	/// Code from the most recent OraError; in the newer style it is set even for warnings that do
	/// not raise.
	/// </summary>
	internal int FLastError;

	internal TConnectMode FConnectMode;

	internal bool FEnableIntegers;

	internal bool FEnableNumbers;

	/// <summary>
	/// Five NLS entries, indexed by TNlsParamType and named in the constructor. IsUserDefined
	/// entries are re-applied on every Connect and keep their values across Disconnect.
	/// </summary>
	internal TNlsSessionParam[] FNlsParams = new TNlsSessionParam[5];

	internal string FInternalName;

	/// <summary>
	/// Single shared command for all internal session SQL. Each helper overwrites its SQL and
	/// parameters, so these helpers must not overlap.
	/// </summary>
	internal TOCICommand FCommand;

	internal string FOracleVersionSt;

	internal string FOracleVersionFull;

	/// <summary>
	/// Cached numeric server version, compared against thresholds such as 8000, 9000 and 10200;
	/// zero means not yet fetched.
	/// </summary>
	internal ushort FOracleVersion;

	/// <summary>
	/// When set, the session is opened on the proxy connection's server handle, and the newer call
	/// style is required.
	/// </summary>
	internal TOCIConnection FProxyConnection;

	internal bool FDisconnectMode;

	internal int FConnectionTimeout;

	internal string FOCIPoolName;

	internal bool FStatementCache;

	internal int FStatementCacheSize;

	protected internal TFailoverCallback FOnFailover;

	internal string FHomeName;

	internal bool FDirect;

	internal string FClientIdentifier;

	internal TOptimizerMode FOptimizerMode;

	internal string FSchema;

	internal string FCachedSchema;

	internal bool FEnableSQLTimeStamp;

	internal bool FIntervalAsString;

	internal int FSmallintPrecision;

	internal int FIntegerPrecision;

	internal int FLargeIntPrecision;

	internal int FFloatPrecision;

	internal int FBCDPrecision;

	internal int FBCDScale;

	internal int FFmtBCDPrecision;

	internal int FFmtBCDScale;

	internal string FCharset;

	internal ushort FCharsetId;

	/// <summary>
	/// Bytes per character; it is refreshed from the server only when FQueryCharLength is set.
	/// </summary>
	internal ushort FCharLength;

	internal bool FQueryCharLength;

	internal bool FUseUnicode;

	/// <summary>
	/// LDA buffer of 64 bytes and HDA of 256 bytes, allocated for the older call style. In the
	/// newer style, GetLDA fills LDA on demand.
	/// </summary>
	internal PCDA LDA;

	internal nint HDA;

	internal nint hSvcCtx;

	internal nint hServer;

	internal nint hSession;

	internal nint hOCIError;

	/// <summary>
	/// hOCIEnv and hOCIError are copied from global values at connect time and are never freed
	/// here, only cleared.
	/// </summary>
	internal nint hOCIEnv;

	internal nint hOCIAuthInfo;

	internal TConnectionType FConnectionType;

	/// <summary>
	/// Unowned mutex created in the constructor and used as a per-connection busy flag.
	/// </summary>
	internal nint hBusy;

	internal nint hWindow;

	/// <summary>
	/// Service context used while the connection is enlisted in a distributed transaction; zero
	/// when not enlisted.
	/// </summary>
	internal nint hMTSSvcCtx;

	protected internal bool AutoCommit
	{
		get
		{
			return base.AutoCommit;
		}
		set
		{
			base.AutoCommit = value;
		}
	}

	protected internal bool EnableBCD
	{
		get
		{
			return FEnableBCD;
		}
		set
		{
			FEnableBCD = value;
		}
	}

	protected internal bool EnableFMTBCD
	{
		get
		{
			return FEnableFMTBCD;
		}
		set
		{
			FEnableFMTBCD = value;
		}
	}

	[Browsable(false)]
	public event TFailoverCallback OnFailover
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			set_OnFailover(value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			if (FOnFailover == value)
			{
				set_OnFailover(null);
			}
		}
	}

	[Browsable(false)]
	public TOCIConnection ProxyConnection
	{
		get
		{
			return FProxyConnection;
		}
		set
		{
			FProxyConnection = value;
		}
	}

	public TOCIConnection()
	{
		FAutoCommit = true;
		FThreadSafety = true;
		FOCICallStyle = TOCICallStyle.None;
		FNativeHandle = true;
		FEnableIntegers = true;
		FCharLength = 1;
		FInternalName = "";
		FSmallintPrecision = OraClasses.SmallintPrecision;
		FIntegerPrecision = OraClasses.IntegerPrecision;
		FLargeIntPrecision = OraClasses.LargeIntPrecision;
		FFloatPrecision = OraClasses.FloatPrecision;
		OraClasses.GetPrecAndScale(OraClasses.BCDPrecision, ref FBCDPrecision, ref FBCDScale);
		OraClasses.GetPrecAndScale(OraClasses.FmtBCDPrecision, ref FFmtBCDPrecision, ref FFmtBCDScale);
		FNlsParams[0].Name = "NLS_DATE_LANGUAGE";
		FNlsParams[1].Name = "NLS_DATE_FORMAT";
		FNlsParams[3].Name = "NLS_TIMESTAMP_FORMAT";
		FNlsParams[4].Name = "NLS_TIMESTAMP_TZ_FORMAT";
		FNlsParams[2].Name = "NLS_NUMERIC_CHARACTERS";
		// The mutex starts unowned, so the first Busy call on this connection can acquire it at
		// once.
		hBusy = Windows.CreateMutex(IntPtr.Zero, false, "");
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public TFailoverCallback get_OnFailover()
	{
		return FOnFailover;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnFailover(TFailoverCallback Value)
	{
		FOnFailover = Value;
	}

	internal void CheckCommand()
	{
		// Created once and reused by GetSessionParameters, SetNlsParameter, the schema helpers,
		// SetOptimizerMode and SetClientIdentifier.
		if (FCommand == null)
		{
			FCommand = new TOCICommand();
			FCommand.SetConnection(this);
			FCommand.SetProp(5, false);
			FCommand.SetProp(JallaRel.Dac.Units.CRAccess.prScanParams, true);
		}
	}

	internal void GetSessionParameters()
	{
		if (FConnected && !OraCall.OCILite)
		{
			CheckCommand();
			FCharsetId = 0;
			// The charset lookup is added only for servers of 8000 or later. Because of this,
			// parameters 6 and 7 exist only when the timestamp parameters 4 and 5 also exist.
			bool queryCharsetId = !string.IsNullOrEmpty(FCharset) && GetOracleVersion() >= 8000;
			// The anonymous block binds outputs in this order: CharLength (0), date language (1),
			// date format (2) and numeric characters (3). It then adds the timestamp formats (4,
			// 5) and Charset/CharsetId (6, 7) when they are appended below. CharLength is the byte
			// length of a high code point, falling back to a lower one and then to 1.
			string sql = "declare  cursor NlsParamsCursor is    SELECT * FROM nls_session_parameters;begin  SELECT Nvl(Lengthb(Chr(65536)), Nvl(Lengthb(Chr(256)), 1))    INTO :CharLength FROM dual;  for NlsRecord in NlsParamsCursor loop    if NlsRecord.parameter = 'NLS_DATE_LANGUAGE' then      :NlsDateLanguage := NlsRecord.value;    elsif NlsRecord.parameter = 'NLS_DATE_FORMAT' then      :NlsDateFormat := NlsRecord.value;    elsif NlsRecord.parameter = 'NLS_NUMERIC_CHARACTERS' then      :NlsNumericCharacters := NlsRecord.value;";
			if (GetOracleVersion() >= 8000)
			{
				sql = sql + "    elsif NlsRecord.parameter = 'NLS_TIMESTAMP_FORMAT' then" + "      :NlsTimeStampFormat := NlsRecord.value;" + "    elsif NlsRecord.parameter = 'NLS_TIMESTAMP_TZ_FORMAT' then" + "      :NlsTimeStampTZFormat := NlsRecord.value;";
			}
			sql = sql + "    end if;" + "  end loop;";
			if (queryCharsetId)
			{
				sql += "  SELECT NLS_CHARSET_ID(:Charset) INTO :CharsetId FROM dual;";
			}
			sql += "end;";
			FCommand.SetSQL(sql);
			// Every bind starts as a 41-byte output string; the integer results and the input
			// charset name are then adjusted by index.
			for (int i = 0; i < FCommand.Params.Count; i++)
			{
				TOraParamDesc param = FCommand.Params[i] as TOraParamDesc;
				param.SetDataType(1);
				param.SetParamType(TParamDirection.pdOutput);
				param.SetSize(41);
			}
			FCommand.GetParam(0).SetDataType(4);
			if (queryCharsetId)
			{
				FCommand.GetParam(6).SetParamType(TParamDirection.pdInput);
				FCommand.GetParam(6).SetValue(FCharset);
				FCommand.GetParam(7).SetDataType(4);
			}
			try
			{
				// Failures are swallowed, so parameters are read even after a failed execute. An
				// unreadable CharsetId still raises below.
				FCommand.Execute(1);
			}
			catch (Exception)
			{
			}
			object value;
			if (FQueryCharLength)
			{
				value = FCommand.GetParam(0).GetValue();
				if (Variants.VarIsNull(value))
				{
					FCharLength = 1;
				}
				else
				{
					FCharLength = Convert.ToUInt16(value);
				}
			}
			FNlsParams[0].Value = Convert.ToString(FCommand.GetParam(1).GetValue());
			FNlsParams[1].Value = Convert.ToString(FCommand.GetParam(2).GetValue());
			FNlsParams[2].Value = Convert.ToString(FCommand.GetParam(3).GetValue());
			if (GetOracleVersion() >= 8000)
			{
				FNlsParams[3].Value = Convert.ToString(FCommand.GetParam(4).GetValue());
				FNlsParams[4].Value = Convert.ToString(FCommand.GetParam(5).GetValue());
			}
			if (queryCharsetId)
			{
				value = FCommand.GetParam(7).GetValue();
				if (Variants.VarIsNull(value))
				{
					RaiseError("Cannot find charset " + FCharset);
				}
				FCharsetId = Convert.ToUInt16(value);
			}
		}
	}

	/// <summary>
	/// Doubles embedded quotes in the value, so O'X is sent as 'O''X'. The name is inserted as
	/// given. The call does nothing while disconnected.
	/// </summary>
	internal void SetNlsParameter(string Name, string Value)
	{
		if (FConnected)
		{
			CheckCommand();
			FCommand.SetSQL("ALTER SESSION SET " + Name + "=" + "'" + (Value ?? "").Replace("'", "''") + "'");
			FCommand.Execute(1);
		}
	}

	internal ushort GetMaxStringSize()
	{
		// Cached until Disconnect resets it to zero. The default is 2000, raised to 4000 unless
		// the server is judged to be version 7. With the older call style it stays 2000.
		if (FMaxStringSize == 0 && FConnected)
		{
			FMaxStringSize = 2000;
			if (FOCICallStyle != TOCICallStyle.OCI73)
			{
				if ((OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0)
				{
					if (GetOracleVersion() / 1000 != 7)
					{
						FMaxStringSize = 4000;
					}
				}
				else
				{
					// In direct-only mode there is no older-style path, so the version text is
					// read straight from the service context into an 8-byte buffer.
					string version;
					IntPtr buffer = Marshal.AllocHGlobal(8);
					try
					{
						OraCall.OCIServerVersion(hSvcCtx, hOCIError, buffer, 8u, 3);
						version = Marshal.PtrToStringAnsi(buffer);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
					if (DelphiSystem.Pos("7", version) != 7)
					{
						FMaxStringSize = 4000;
					}
				}
			}
		}
		return FMaxStringSize;
	}

	public void CheckOCI()
	{
		if (FOCICallStyle != TOCICallStyle.OCI73 && FOCICallStyle != TOCICallStyle.OCI80)
		{
			RaiseError("OCI is not inizialized");
		}
	}

	public void CheckOCI73()
	{
		if (FOCICallStyle != TOCICallStyle.OCI73)
		{
			RaiseError("Need Oracle 7.3 Call Interface");
		}
	}

	public void CheckOCI80()
	{
		if (FOCICallStyle != TOCICallStyle.OCI80)
		{
			RaiseError("Need Oracle 8 Call Interface");
		}
	}

	public void Check(int Status)
	{
		// Any non-zero status is turned into an exception through OraError, with the DoError
		// callback enabled.
		if (Status != 0)
		{
			OraError(FOCICallStyle, ref Status, UseCallback: true, base.Component);
		}
	}

	public virtual void OraError(TOCICallStyle FOCICallStyle, ref int ErrorCode, bool UseCallback, object Component)
	{
		string Msg = default(string);
		// Older style: fetches the message text for the code into a 512-byte buffer, then stores
		// the code as a positive number. A code of -9 is first changed to -1.
		if (FOCICallStyle == TOCICallStyle.OCI73)
		{
			if (ErrorCode == -9)
			{
				ErrorCode = -1;
			}
			IntPtr msgBuf = Marshal.AllocHGlobal(513);
			try
			{
				OraCall.oerhms((IntPtr)LDA, (short)ErrorCode, msgBuf, 512);
				Msg = Marshal.PtrToStringAnsi(msgBuf);
			}
			finally
			{
				Marshal.FreeHGlobal(msgBuf);
			}
			ErrorCode = Math.Abs(ErrorCode);
		}
		else if (FOCICallStyle == TOCICallStyle.OCI80)
		{
			// Newer style: gets the server error code and message. A status of 1 is a warning and
			// returns silently unless the server code is 24344.
			int oraError = OraCall.GetOraError(ErrorCode, ref Msg, hOCIError);
			FLastError = oraError;
			if (ErrorCode == 1 && oraError != 24344)
			{
				return;
			}
			ErrorCode = oraError;
		}
		else
		{
			CheckOCI();
		}
		FLastError = ErrorCode;
		// The exception is thrown and caught here so Component can be attached and DoError
		// consulted. If DoError clears Fail, a silent Abort replaces the original error.
		try
		{
			throw new EOraError(ErrorCode, Msg, null);
		}
		catch (EOraError ex)
		{
			ex.Component = Component;
			bool Fail = true;
			if (UseCallback)
			{
				DoError(ex, ref Fail);
			}
			if (Fail)
			{
				throw;
			}
			SysUtils.Abort();
		}
	}

	public void SetConnectionType(TConnectionType ConnectionType)
	{
		if (FConnected)
		{
			DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 2055);
		}
		FConnectionType = ConnectionType;
	}

	public override void Connect(string ConnectString)
	{
		// Calling Connect again while connected does nothing.
		if (FConnected)
		{
			return;
		}
		// The lock makes the consistency check, the environment setup and the active-connection
		// count one step. When other connections are active, a different home name or direct
		// setting is refused instead of rebuilding the environment they share.
		OraClasses.hLockConnectCount.Enter();
		try
		{
			if (OraClasses.ActiveConnectionsCount > 0)
			{
				if ((FHomeName ?? "") != (OraCall.OracleHomeName ?? ""))
				{
					RaiseError(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SHomeNameDiffers"));
				}
				if (FDirect != (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80))
				{
					RaiseError(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SDirectDiffers"));
				}
			}
			SetupEnvironment();
			OraClasses.ActiveConnectionsCount++;
		}
		finally
		{
			OraClasses.hLockConnectCount.Leave();
		}
		try
		{
			FOracleVersionFull = "";
			FOracleVersionSt = "";
			FOracleVersion = 0;
			if (!OraCall.OCIInited)
			{
				OraClasses.OCIInit();
			}
			// Keeps an explicitly chosen call style only if its bit is in the set of possible
			// styles; otherwise the global default is used.
			if (FOCICallStyle == TOCICallStyle.None || ((int)OraCall.PossibleOCICallStyles & (1 << (int)FOCICallStyle)) == 0)
			{
				FOCICallStyle = OraCall.OCICallStyle;
			}
			if (FProxyConnection != null)
			{
				CheckOCI80();
			}
			FOCICallStyleCommand = FOCICallStyle;
			if (FOCICallStyle == TOCICallStyle.OCI73)
			{
				if ((IntPtr)LDA == IntPtr.Zero)
				{
					LDA = (PCDA)Marshal.AllocHGlobal(64);
				}
				if (HDA == IntPtr.Zero)
				{
					HDA = Marshal.AllocHGlobal(256);
				}
				// The HDA must be zeroed before logon. On a failed logon both buffers are freed
				// and cleared so a retry allocates them again.
				MemUtils.FillChar(HDA, 256, 0);
				try
				{
					Check(OraCall.olog((IntPtr)LDA, HDA, FUsername, -1, FPassword, -1, FServer, -1, 0u));
					if (FThreadSafety && !OraCall.GetThreadSafety())
					{
						OraCall.SetThreadSafety(true);
					}
				}
				catch (Exception)
				{
					Marshal.FreeHGlobal(HDA);
					Marshal.FreeHGlobal((IntPtr)LDA);
					LDA = (PCDA)IntPtr.Zero;
					HDA = IntPtr.Zero;
					throw;
				}
			}
			else if (FOCICallStyle == TOCICallStyle.OCI80)
			{
				switch (FConnectionType)
				{
				case TConnectionType.ctDefault:
					ContinueConnect80(this);
					break;
				case TConnectionType.ctOCIPooled:
					ContinueConnectPooled80(ConnectString, this);
					break;
				case TConnectionType.ctMTSPooled:
					ContinueConnectMTS(this);
					break;
				}
			}
			else
			{
				CheckOCI();
			}
			FConnected = true;
		}
		catch (Exception)
		{
			// Undoes the increment made under the lock if anything fails before the connection is
			// marked connected.
			SysUtils.InterlockedDecrement(ref OraClasses.ActiveConnectionsCount);
			throw;
		}
		SetStatementCacheSize(FStatementCacheSize);
		// The failover callback is registered only for a default, non-proxy connection in the
		// newer style, against a server of 8000 or later, when direct-only mode is off. fo_ctx
		// carries a handle to this object; the pinned struct handle is freed right after the
		// attribute is set.
		if (FProxyConnection == null && (OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && FOCICallStyle == TOCICallStyle.OCI80 && GetOracleVersion() >= 8000 && FConnectionType == TConnectionType.ctDefault)
		{
			TOCIFoCbkStruct failoverCallback = default(TOCIFoCbkStruct);
			failoverCallback.fo_ctx = MemUtils.AllocGCHandle(this, false);
			failoverCallback.callback_function = OraClasses.OCICallbackFailoverPtr;
			IntPtr failoverHandle = MemUtils.AllocGCHandle(failoverCallback, true);
			try
			{
				Check(OraCall.OCIAttrSet1(hServer, 8u, MemUtils.GetAddrOfPinnedObject(failoverHandle), 0u, 43u, hOCIError));
			}
			finally
			{
				MemUtils.FreeGCHandle(failoverHandle);
			}
		}
		// Re-applies every user-set NLS value in enum order from date language through
		// timestamp-TZ format.
		TNlsParamType value = TNlsParamType.nlsDateLanguage;
		while (true)
		{
			if (FNlsParams[(byte)value].IsUserDefined)
			{
				SetNlsParameter(FNlsParams[(byte)value].Name, FNlsParams[(byte)value].Value);
			}
			value++;
			if (value > TNlsParamType.nlsTimeStampTZFormat)
			{
				break;
			}
		}
		if (!string.IsNullOrEmpty(FCharset) || FQueryCharLength)
		{
			GetSessionParameters();
		}
		SetOptimizerMode();
		// For client libraries of 9000 or later, the identifier was already set as a session
		// attribute in ContinueConnect80; only older clients use the SQL path.
		if (!string.IsNullOrEmpty(FClientIdentifier) && OraCall.OCIVersion < 9000)
		{
			SetClientIdentifier();
		}
		if (!string.IsNullOrEmpty(FSchema))
		{
			SetCurrentSchema(FSchema);
		}
		base.Connect(ConnectString);
	}

	public override void Disconnect()
	{
		if (!FConnected)
		{
			return;
		}
		try
		{
			if (FOCICallStyle == TOCICallStyle.OCI73)
			{
				// The connection is marked closed before logoff, so it counts as disconnected even
				// when logoff raises.
				FConnected = false;
				try
				{
					if (FNativeHandle)
					{
						Check(OraCall.ologof((IntPtr)LDA));
					}
				}
				finally
				{
					if (HDA != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(HDA);
					}
					if ((IntPtr)LDA != IntPtr.Zero && FNativeHandle)
					{
						Marshal.FreeHGlobal((IntPtr)LDA);
					}
					HDA = IntPtr.Zero;
					LDA = (PCDA)IntPtr.Zero;
				}
			}
			else if (FOCICallStyle == TOCICallStyle.OCI80)
			{
				FConnected = false;
				try
				{
					switch (FConnectionType)
					{
					case TConnectionType.ctDefault:
						// The session is ended and the server detached only for handles this
						// object created. Adopted handles come from another owner.
						if (FNativeHandle)
						{
							if (OraObjects.ObjectTypes != null)
							{
								OraObjects.ObjectTypes.ClearTypes(hSvcCtx, FDisconnectMode);
							}
							if (hOCIError != IntPtr.Zero)
							{
								Check(OraCall.OCISessionEnd(hSvcCtx, hOCIError, hSession, 0u));
							}
							if (hServer != IntPtr.Zero)
							{
								Check(OraCall.OCIServerDetach(hServer, hOCIError, 0u));
							}
						}
						break;
					case TConnectionType.ctOCIPooled:
						// Pooled and transaction-service sessions are handed back to their pool
						// rather than ended.
						Check(OraCall.OCISessionRelease(hSvcCtx, hOCIError, null, 0u, 0u));
						hSvcCtx = IntPtr.Zero;
						break;
					case TConnectionType.ctMTSPooled:
						MTSCheck(OraCall.OraMTSSvcRel(hSvcCtx));
						hSvcCtx = IntPtr.Zero;
						break;
					}
				}
				finally
				{
					// Handles are freed whether or not the release calls above succeeded. The
					// service context is freed only when owned, and the environment and error
					// handles are just cleared.
					if (hOCIAuthInfo != IntPtr.Zero)
					{
						OraCall.OCIHandleFree(hOCIAuthInfo, 9u);
					}
					if (hSession != IntPtr.Zero)
					{
						OraCall.OCIHandleFree(hSession, 9u);
					}
					if (hServer != IntPtr.Zero)
					{
						OraCall.OCIHandleFree(hServer, 8u);
					}
					if (hSvcCtx != IntPtr.Zero && FNativeHandle)
					{
						OraCall.OCIHandleFree(hSvcCtx, 3u);
					}
					hOCIAuthInfo = IntPtr.Zero;
					hSession = IntPtr.Zero;
					hServer = IntPtr.Zero;
					hSvcCtx = IntPtr.Zero;
					hOCIError = IntPtr.Zero;
					hOCIEnv = IntPtr.Zero;
					if ((IntPtr)LDA != IntPtr.Zero && FNativeHandle)
					{
						Marshal.FreeHGlobal((IntPtr)LDA);
						LDA = (PCDA)IntPtr.Zero;
					}
				}
			}
			else
			{
				CheckOCI();
			}
		}
		finally
		{
			// Cached state is reset even if logoff failed, so the next Connect queries version,
			// schema, max string size and charset again.
			FNativeHandle = true;
			FOracleVersionFull = "";
			FOracleVersionSt = "";
			FOracleVersion = 0;
			FSchema = "";
			FCachedSchema = "";
			FMaxStringSize = 0;
			FCharsetId = 0;
			if (FQueryCharLength)
			{
				FCharLength = 0;
			}
			// Clears NLS values learned from the server but keeps user-set ones, so Connect can
			// apply them again.
			TNlsParamType value = TNlsParamType.nlsDateLanguage;
			while (true)
			{
				if (!FNlsParams[(byte)value].IsUserDefined)
				{
					FNlsParams[(byte)value].Value = "";
				}
				value++;
				if (value > TNlsParamType.nlsTimeStampTZFormat)
				{
					break;
				}
			}
			SysUtils.InterlockedDecrement(ref OraClasses.ActiveConnectionsCount);
		}
	}

	public ushort GetOracleVersion()
	{
		// Computed once from the server version string and cached until Disconnect.
		if (FOracleVersion == 0)
		{
			FOracleVersion = OraCall.VersionStrToWord(GetServerVersion());
		}
		return FOracleVersion;
	}

	public override string GetServerVersion()
	{
		// Uses the full version text only when the short form is empty, then extracts the short
		// form if GetServerVersionFull did not set it.
		if (string.IsNullOrEmpty(FOracleVersionSt))
		{
			if (string.IsNullOrEmpty(FOracleVersionFull))
			{
				GetServerVersionFull();
			}
			if (string.IsNullOrEmpty(FOracleVersionSt))
			{
				FOracleVersionSt = GetCoreVersion(FOracleVersionFull);
			}
		}
		return FOracleVersionSt;
	}

	public override string GetClientVersion()
	{
		return OraCall.OCIVersionSt;
	}

	public void SetCurrentSchema(string SchemaName)
	{
		if (OraCall.OCILite)
		{
			throw new Exception(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SOLiteSchemaNotSupported"));
		}
		if (!FConnected)
		{
			throw new Exception(DelphiSystem.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionIsClosed"));
		}
		// An empty name switches back to the login user, or to SYS for the privileged connect
		// modes.
		if (string.IsNullOrEmpty(SchemaName))
		{
			SchemaName = GetDefaultSchema();
		}
		CheckCommand();
		// The schema name goes into the statement unquoted. Error 1435 is rethrown with a plainer
		// message and this connection as component.
		FCommand.SetSQL("ALTER SESSION SET CURRENT_SCHEMA = " + SchemaName);
		try
		{
			FCommand.Execute(1);
		}
		catch (EOraError ex)
		{
			if (ex.ErrorCode == 1435)
			{
				throw new EOraError(ex.ErrorCode, "Schema does not exist\n", this);
			}
			throw;
		}
		// Remembered so GetCurrentSchema can answer without a query on older servers, and so the
		// cache is rebuilt on next use.
		FSchema = SchemaName;
		FCachedSchema = "";
	}

	public string GetCurrentSchema()
	{
		if (!FConnected)
		{
			throw new Exception(DelphiSystem.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionIsClosed"));
		}
		// Servers older than 8100 and the lite client cannot query the current schema, so the
		// remembered or default schema is returned.
		if (GetOracleVersion() < 8100 || OraCall.OCILite)
		{
			if (string.IsNullOrEmpty(FSchema))
			{
				return GetDefaultSchema();
			}
			return FSchema;
		}
		CheckCommand();
		FCommand.SetSQL("begin  :Result := SYS_CONTEXT ('USERENV', 'CURRENT_SCHEMA');end;");
		TParamDesc resultParam = FCommand.Params[0];
		resultParam.SetDataType(1);
		resultParam.SetParamType(TParamDirection.pdOutput);
		resultParam.SetSize(50);
		FCommand.Execute(1);
		return (string)FCommand.Params[0].GetValue();
	}

	public string GetDefaultSchema()
	{
		return FConnectMode switch
		{
			TConnectMode.cmSysOper => "SYS", 
			TConnectMode.cmSysDBA => "SYS", 
			_ => FUsername, 
		};
	}

	public string GetCachedSchema()
	{
		// Filled from the normalized FSchema if one was set, otherwise by querying the server.
		// SetCurrentSchema and Disconnect empty it.
		if (string.IsNullOrEmpty(FCachedSchema))
		{
			if (!string.IsNullOrEmpty(FSchema))
			{
				FCachedSchema = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, FSchema, false, true);
			}
			else
			{
				FCachedSchema = GetCurrentSchema();
			}
		}
		return FCachedSchema;
	}

	public void BreakExec()
	{
		if (FConnected)
		{
			if (FOCICallStyle == TOCICallStyle.OCI73)
			{
				Check(OraCall.obreak((IntPtr)LDA));
			}
			else if (FOCICallStyle == TOCICallStyle.OCI80)
			{
				Check(OraCall.OCIBreak(hSvcCtx, hOCIError));
			}
			else
			{
				CheckOCI();
			}
		}
	}

	public void Busy()
	{
		// Non-blocking attempt to take the mutex. If another caller holds it, an EOraError with
		// code -3127 is raised instead of waiting.
		if (FThreadSafety)
		{
			uint waitResult = Windows.WaitForSingleObject(hBusy, 0u);
			if (waitResult == Windows.WAIT_OBJECT_0)
			{
				return;
			}
			if (waitResult == Windows.WAIT_TIMEOUT)
			{
				throw new EOraError(-3127, "ORA-03127a", null);
			}
			DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 3261);
		}
	}

	public void BusyWait()
	{
		if (FThreadSafety)
		{
			// Waits without limit for the mutex. Besides the normal signalled result, a result of
			// 128 also counts as acquired.
			uint waitResult = Windows.WaitForSingleObject(hBusy, uint.MaxValue);
			if (waitResult == Windows.WAIT_OBJECT_0 || waitResult == 128)
			{
				return;
			}
			if (waitResult == Windows.WAIT_TIMEOUT)
			{
				throw new EOraError(-3127, "ORA-03127a", null);
			}
			DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 3282);
		}
	}

	public void Release()
	{
		// Must follow a successful Busy or BusyWait on the same thread, since a mutex can only be
		// released by its owner.
		if (FThreadSafety)
		{
			Windows.ReleaseMutex(hBusy);
		}
	}

	/// <summary>
	/// Only clears the thread reference and reports success; no thread is stopped here.
	/// </summary>
	public bool StopThread(ref TThread hThread, [DefaultParameterValue(false)] bool APeekMessage)
	{
		hThread = null;
		return true;
	}

	public PCDA GetLDA()
	{
		PCDA result;
		if (FOCICallStyle == TOCICallStyle.OCI73)
		{
			result = LDA;
		}
		else if (FOCICallStyle == TOCICallStyle.OCI80)
		{
			// In the newer style, the LDA is built from the service context each time it is
			// requested, in a 64-byte buffer allocated once.
			if ((IntPtr)LDA == IntPtr.Zero)
			{
				LDA = (PCDA)Marshal.AllocHGlobal(64);
			}
			Check(OraCall.OCISvcCtxToLda(hSvcCtx, hOCIError, (IntPtr)LDA));
			result = LDA;
		}
		else
		{
			CheckOCI();
			result = (PCDA)IntPtr.Zero;
		}
		return result;
	}

	public void SetLDA(PCDA Value)
	{
		// Adopting the same pointer again does nothing; any other value first disconnects the
		// current session.
		if ((IntPtr)Value == (IntPtr)LDA)
		{
			return;
		}
		Disconnect();
		LDA = Value;
		// A non-zero outside LDA counts as connected but not owned, so Disconnect will not log it
		// off or free it. Passing zero resets to an unconnected, owned state.
		FNativeHandle = (IntPtr)LDA == IntPtr.Zero;
		FConnected = (IntPtr)LDA != IntPtr.Zero;
		if ((IntPtr)LDA != IntPtr.Zero && !OraCall.OCIInited)
		{
			OraClasses.OCIInit();
		}
		FOCICallStyleCommand = FOCICallStyle;
		if (FOCICallStyle == TOCICallStyle.OCI80)
		{
			Check(OraCall.OCILdaToSvcCtx(ref hSvcCtx, hOCIError, (IntPtr)LDA));
		}
	}

	public IntPtr GetSvcCtx()
	{
		CheckOCI80();
		return hSvcCtx;
	}

	public void SetSvcCtx(IntPtr Value)
	{
		// Only valid in the newer call style. Like SetLDA, it disconnects first and marks a
		// non-zero outside context as connected but not owned.
		CheckOCI80();
		if (!(Value == hSvcCtx))
		{
			Disconnect();
			hSvcCtx = Value;
			FNativeHandle = hSvcCtx == IntPtr.Zero;
			FConnected = hSvcCtx != IntPtr.Zero;
			if (hSvcCtx != IntPtr.Zero && !OraCall.OCIInited)
			{
				OraClasses.OCIInit();
			}
			FOCICallStyleCommand = FOCICallStyle;
			hOCIError = OraCall.hOCIError;
			if (Value != IntPtr.Zero)
			{
				// The environment handle is taken from the adopted context, while the error handle
				// is the global one.
				hOCIEnv = ChangeDescriptor.Ptr(Value, 3u, 5u);
			}
		}
	}

	public void ChangePassword(string NewPassword)
	{
		if (!OraCall.OCIInited)
		{
			OraClasses.OCIInit();
		}
		if (FOCICallStyle == TOCICallStyle.None)
		{
			FOCICallStyle = OraCall.OCICallStyle;
		}
		CheckOCI80();
		IntPtr hOCISvcCtx = IntPtr.Zero;
		IntPtr hOCIServer = IntPtr.Zero;
		IntPtr hOCISession = IntPtr.Zero;
		// When connected, the live handles are used. Otherwise temporary service, server and
		// session handles are allocated, attached and linked only for this call, then detached and
		// freed. FPassword is not updated afterwards.
		if (FConnected)
		{
			hOCISvcCtx = hSvcCtx;
			hOCIServer = hServer;
			hOCISession = hSession;
		}
		else
		{
			hOCIEnv = OraCall.hOCIEnv;
			Check(OraCall.OCIHandleAlloc(hOCIEnv, ref hOCISvcCtx, 3u, 0, IntPtr.Zero));
			Check(OraCall.OCIHandleAlloc(hOCIEnv, ref hOCIServer, 8u, 0, IntPtr.Zero));
			Check(OraCall.OCIHandleAlloc(hOCIEnv, ref hOCISession, 9u, 0, IntPtr.Zero));
			hOCIError = OraCall.hOCIError;
		}
		try
		{
			if (!FConnected)
			{
				Check(OraCall.OCIServerAttach(hOCIServer, hOCIError, FServer, (FServer != null) ? FServer.Length : 0, 0u));
			}
			try
			{
				if (!FConnected)
				{
					Check(OraCall.OCIAttrSet1(hOCISvcCtx, 3u, hOCIServer, 0u, 6u, hOCIError));
					Check(OraCall.OCIAttrSet1(hOCISvcCtx, 3u, hOCISession, 0u, 7u, hOCIError));
				}
				int usernameLength = (FUsername != null) ? FUsername.Length : 0;
				int passwordLength = (FPassword != null) ? FPassword.Length : 0;
				Check(OraCall.OCIPasswordChange(hOCISvcCtx, hOCIError, FUsername, (uint)usernameLength, FPassword, (uint)passwordLength, NewPassword, (NewPassword != null) ? NewPassword.Length : 0, 8u));
				if (!FConnected)
				{
					Check(OraCall.OCISessionEnd(hOCISvcCtx, hOCIError, hOCISession, 0u));
				}
			}
			finally
			{
				if (!FConnected)
				{
					Check(OraCall.OCIServerDetach(hOCIServer, hOCIError, 0u));
				}
			}
		}
		finally
		{
			if (!FConnected)
			{
				hOCIError = IntPtr.Zero;
				Check(OraCall.OCIHandleFree(hOCISession, 9u));
				Check(OraCall.OCIHandleFree(hOCIServer, 8u));
				Check(OraCall.OCIHandleFree(hOCISvcCtx, 3u));
				hOCIEnv = IntPtr.Zero;
			}
		}
	}

	public void AssignConnect(TOCIConnection Source)
	{
		// Makes this object share the source's session. SetLDA or SetSvcCtx mark the handle as not
		// owned, so disconnecting this object does not close the source.
		if (!object.Equals(Source, this))
		{
			Disconnect();
			if (Source != null)
			{
				FOCICallStyle = Source.FOCICallStyle;
				if (FOCICallStyle == TOCICallStyle.OCI73)
				{
					SetLDA(Source.GetLDA());
				}
				else if (FOCICallStyle == TOCICallStyle.OCI80)
				{
					SetSvcCtx(Source.GetSvcCtx());
					hOCIError = Source.hOCIError;
				}
				else
				{
					CheckOCI();
				}
				FCharsetId = Source.FCharsetId;
				FUseUnicode = Source.FUseUnicode;
				// Copies settings that describe the shared session, so this object does not query
				// them again.
				FMaxStringSize = Source.GetMaxStringSize();
			}
			else
			{
				// A null source clears both handles. SetSvcCtx raises unless this object's call
				// style is the newer one.
				SetLDA((PCDA)IntPtr.Zero);
				SetSvcCtx(IntPtr.Zero);
				hOCIError = IntPtr.Zero;
			}
		}
	}

	public void SetNonBlocking(bool Value)
	{
		if (FConnected)
		{
			if (FOCICallStyle != TOCICallStyle.OCI73 && FOCICallStyle != TOCICallStyle.OCI80)
			{
				CheckOCI();
			}
			else if (Value)
			{
				// Both call styles toggle non-blocking mode on an LDA; in the newer style GetLDA
				// derives it from the service context first.
				Check(OraCall.onbset((IntPtr)GetLDA()));
			}
			else
			{
				Check(OraCall.onbclr((IntPtr)GetLDA()));
			}
		}
	}

	public TOCICallStyle GetOCICallStyle()
	{
		return FOCICallStyle;
	}

	public void SetOCICallStyle(TOCICallStyle Value)
	{
		// Changing the call style closes any open session, since its handles belong to the
		// previous style.
		if (Value != FOCICallStyle)
		{
			Disconnect();
			FOCICallStyle = Value;
		}
	}

	public TOCICallStyle GetOCICallStyleCommand()
	{
		return FOCICallStyleCommand;
	}

	public int GetLastError()
	{
		return FLastError;
	}

	public void SetLastError(int Value)
	{
		FLastError = Value;
	}

	public void GetTableFields(string TableName, TStringList Fields)
	{
		const byte PTypeTable = 1;
		const byte PTypeView = 2;
		const byte PTypeSynonym = 7;
		int Obj = default(int);
		IntPtr hColumn = IntPtr.Zero;
		// The list is cleared first, so every early return leaves it empty: older command style,
		// direct-only mode, server version 8050, or a failed describe.
		Fields.Clear();
		if (FOCICallStyleCommand == TOCICallStyle.OCI73)
		{
			return;
		}
		if (FOCICallStyleCommand == TOCICallStyle.OCI80)
		{
			if ((OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) == 0 || GetOracleVersion() == 8050)
			{
				return;
			}
		}
		else
		{
			CheckOCI();
		}
		IntPtr Handle = default(IntPtr);
		Check(OraCall.OCIHandleAlloc(hOCIEnv, ref Handle, 7u, 0, IntPtr.Zero));
		try
		{
			int Obj2 = 1;
			Check(OraCall.OCIAttrSet2(Handle, 7u, ref Obj2, 0u, 250u, hOCIError));
			IntPtr lengthPtr = Marshal.AllocHGlobal(4);
			try
			{
				string dbLink = "";
				// Each pass describes TableName. A synonym rewrites it to the target's
				// schema.name@link and loops again. For example, a synonym for T in schema S over
				// link L becomes S.T@L. A second link along the chain stops with an empty list.
				while (true)
				{
					IntPtr tableNamePtr = Marshal.StringToHGlobalAnsi(TableName);
					try
					{
						try
						{
							Check(OraCall.OCIDescribeAny(GetSvcCtx(), hOCIError, tableNamePtr, (uint)((TableName != null) ? TableName.Length : 0), 1, 0, 0, Handle));
						}
						catch (EOraError)
						{
							return;
						}
					}
					finally
					{
						Marshal.FreeHGlobal(tableNamePtr);
					}
					Check(OraCall.OCIAttrGet2(Handle, 7u, ref Obj, IntPtr.Zero, 124u, hOCIError));
					IntPtr hParam = (IntPtr)Obj;
					Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, IntPtr.Zero, 123u, hOCIError));
					byte objType = (byte)Obj;
					if (objType == PTypeSynonym)
					{
						TableName = "";
						Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, lengthPtr, 4u, hOCIError));
						int nameLength = Marshal.ReadInt32(lengthPtr);
						string namePart = Marshal.PtrToStringAnsi((IntPtr)Obj, nameLength);
						TableName = namePart + TableName;
						Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, lengthPtr, 9u, hOCIError));
						nameLength = Marshal.ReadInt32(lengthPtr);
						namePart = Marshal.PtrToStringAnsi((IntPtr)Obj, nameLength);
						if (!string.IsNullOrEmpty(namePart))
						{
							TableName = namePart + "." + TableName;
						}
						Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, lengthPtr, 111u, hOCIError));
						nameLength = Marshal.ReadInt32(lengthPtr);
						namePart = Marshal.PtrToStringAnsi((IntPtr)Obj, nameLength);
						if (!string.IsNullOrEmpty(namePart))
						{
							if (!string.IsNullOrEmpty(dbLink))
							{
								return;
							}
							dbLink = "@" + namePart;
						}
						TableName += dbLink;
						continue;
					}
					// Anything other than a table or view after synonym resolution raises error
					// 4043 with the object-not-exist message.
					if (objType != PTypeTable && objType != PTypeView)
					{
						JallaRel.Odac.Units.OraError.RaiseOraError(4043, SysUtils.Format(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SObjectNotExist"), new object[] { TableName }));
					}
					Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, IntPtr.Zero, 102u, hOCIError));
					ushort columnCount = (ushort)Obj;
					Check(OraCall.OCIAttrGet2(hParam, 53u, ref Obj, IntPtr.Zero, 103u, hOCIError));
					IntPtr hColumnList = (IntPtr)Obj;
					// Column positions in the parameter list start at 1, so the loop runs from 1
					// to the column count inclusive.
					for (int i = 1; i <= columnCount; i++)
					{
						Check(OraCall.OCIParamGet(hColumnList, 53u, hOCIError, ref hColumn, (uint)i));
						Check(OraCall.OCIAttrGet2(hColumn, 53u, ref Obj, lengthPtr, 4u, hOCIError));
						int columnNameLength = Marshal.ReadInt32(lengthPtr);
						Fields.Add(Marshal.PtrToStringAnsi((IntPtr)Obj, columnNameLength));
					}
					break;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(lengthPtr);
			}
		}
		finally
		{
			Check(OraCall.OCIHandleFree(Handle, 7u));
		}
	}

	public override bool GetProp(int Prop, ref object Value)
	{
		switch (Prop)
		{
		default:
			// Property ids not handled here fall through to the base class; every handled id
			// returns true.
			return base.GetProp(Prop, ref Value);
		case 40:
			Value = GetMaxStringSize();
			break;
		case 1009:
			// While the character length is being queried, this property reports 0 rather than the
			// stored byte count.
			if (FQueryCharLength)
			{
				Value = (sbyte)0;
			}
			else
			{
				Value = FCharLength;
			}
			break;
		case 1006:
			GetNlsSessionParam(ref Value, this, TNlsParamType.nlsDateFormat);
			break;
		case 1015:
			Value = FCharset;
			break;
		case 1023:
			Value = FUseUnicode;
			break;
		case 1016:
			GetNlsSessionParam(ref Value, this, TNlsParamType.nlsDateLanguage);
			break;
		case 1017:
			GetNlsSessionParam(ref Value, this, TNlsParamType.nlsTimeStampFormat);
			break;
		case 1018:
			GetNlsSessionParam(ref Value, this, TNlsParamType.nlsTimeStampTZFormat);
			break;
		case 1021:
			GetNlsSessionParam(ref Value, this, TNlsParamType.nlsNumericCharacters);
			break;
		}
		return true;
	}

	public override bool CheckIsValid()
	{
		// A connection already marked invalid is not tested again.
		if (!FIsValid)
		{
			return false;
		}
		FIsValid = true;
		try
		{
			// Pings only when direct-only mode is off, and when the client and the cached server
			// version are both at least 10200. Otherwise a commit on the internal transaction
			// serves as the round trip. Any exception marks the connection invalid.
			if (OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80 && OraCall.OCIVersion >= 10200 && FOracleVersion >= 10200)
			{
				Check(OraCall.OCIPing(GetSvcCtx(), hOCIError, 0u));
			}
			else
			{
				base.FInternalTransaction.Commit();
			}
		}
		catch (Exception)
		{
			FIsValid = false;
		}
		return FIsValid;
	}

	public override void ReturnToPool()
	{
		if (Pool == null)
		{
			DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 3752);
		}
		// The failover handler is cleared so a pooled connection does not call back into its
		// previous user.
		FOnFailover = null;
		base.ReturnToPool();
	}

	private static int GetSessionMode(TOCIConnection Self, bool MTS)
	{
		// The transaction-service API uses different mode flags: for example, cmSysDBA maps to 4
		// there but to 2 for a normal session. Unlisted modes give 0.
		if (MTS)
		{
			switch (Self.FConnectMode)
			{
			case TConnectMode.cmSysOper:
				return 16;
			case TConnectMode.cmSysDBA:
				return 4;
			default:
				return 0;
			}
		}
		return Self.FConnectMode switch
		{
			TConnectMode.cmSysOper => 4, 
			TConnectMode.cmSysDBA => 2, 
			TConnectMode.cmSysASM => 32768, 
			_ => 0, 
		};
	}

	private static void ContinueConnect80(TOCIConnection Self)
	{
		uint Credt;
		uint Mode;
		int CharsetId;
		// The environment and error handles are the process-wide ones; only the service, server
		// and session handles are allocated per connection, and only if not already present.
		Self.hOCIEnv = OraCall.hOCIEnv;
		Self.hOCIError = OraCall.hOCIError;
		if (Self.hSvcCtx == IntPtr.Zero)
		{
			Self.Check(OraCall.OCIHandleAlloc(Self.hOCIEnv, ref Self.hSvcCtx, 3u, 0, IntPtr.Zero));
		}
		// A proxied connection allocates no server handle of its own; it attaches its session to
		// the proxy's server.
		if (Self.FProxyConnection == null && Self.hServer == IntPtr.Zero)
		{
			Self.Check(OraCall.OCIHandleAlloc(Self.hOCIEnv, ref Self.hServer, 8u, 0, IntPtr.Zero));
		}
		if (Self.hSession == IntPtr.Zero)
		{
			Self.Check(OraCall.OCIHandleAlloc(Self.hOCIEnv, ref Self.hSession, 9u, 0, IntPtr.Zero));
		}
		if (!string.IsNullOrEmpty(Self.FClientIdentifier) && OraCall.OCIVersion >= 9000)
		{
			Self.Check(OraCall.OCIAttrSet3(Self.hSession, 9u, Self.FClientIdentifier, (uint)Self.FClientIdentifier.Length, 278u, Self.hOCIError));
		}
		try
		{
			if (Self.FProxyConnection == null)
			{
				Self.Check(OraCall.OCIServerAttach(Self.hServer, Self.hOCIError, Self.FServer, (Self.FServer != null) ? Self.FServer.Length : 0, 0u));
			}
			if ((OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && Self.FProxyConnection == null)
			{
				Self.Check(OraCall.OCIAttrSet3(Self.hServer, 8u, Self.FInternalName, 0u, 25u, Self.hOCIError));
			}
			try
			{
				if (Self.FProxyConnection == null)
				{
					Self.Check(OraCall.OCIAttrSet1(Self.hSvcCtx, 3u, Self.hServer, 0u, 6u, Self.hOCIError));
				}
				else
				{
					Self.Check(OraCall.OCIAttrSet1(Self.hSvcCtx, 3u, Self.FProxyConnection.hServer, 0u, 6u, Self.hOCIError));
				}
				// Credential type depends on the connection. A proxy sends user, optional password
				// and the proxy session, with type 3. A plain username sends user and password,
				// with type 1. No username means external authentication, with type 2.
				if (Self.FProxyConnection != null)
				{
					Self.Check(OraCall.OCIAttrSet3(Self.hSession, 9u, Self.FUsername, (Self.FUsername != null) ? ((uint)Self.FUsername.Length) : 0u, 22u, Self.hOCIError));
					if (!string.IsNullOrEmpty(Self.FPassword))
					{
						Self.Check(OraCall.OCIAttrSet3(Self.hSession, 9u, Self.FPassword, (uint)Self.FPassword.Length, 23u, Self.hOCIError));
					}
					Self.Check(OraCall.OCIAttrSet1(Self.hSession, 9u, Self.FProxyConnection.hSession, 0u, 99u, Self.hOCIError));
					Credt = 3u;
				}
				else if (!string.IsNullOrEmpty(Self.FUsername))
				{
					Self.Check(OraCall.OCIAttrSet3(Self.hSession, 9u, Self.FUsername, (uint)Self.FUsername.Length, 22u, Self.hOCIError));
					Self.Check(OraCall.OCIAttrSet3(Self.hSession, 9u, Self.FPassword, (Self.FPassword != null) ? ((uint)Self.FPassword.Length) : 0u, 23u, Self.hOCIError));
					Credt = 1u;
				}
				else
				{
					Credt = 2u;
				}
				Mode = (uint)GetSessionMode(Self, MTS: false);
				// Statement caching is added to the session mode only when enabled, in the newer
				// style, with direct-only mode off and a client library above 9200.
				// SetStatementCacheSize and the pooled path use the same test.
				if (Self.FStatementCache && (OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && Self.FOCICallStyle == TOCICallStyle.OCI80 && OraCall.OCIVersion > 9200)
				{
					Mode |= 64u;
				}
				// Timeout and charset attributes are set only in direct-only mode. Unicode takes
				// priority over a named charset.
				if (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80)
				{
					Self.Check(OraCall.OCIAttrSet2(Self.hSvcCtx, 3u, ref Self.FConnectionTimeout, 0u, 10001u, Self.hOCIError));
					if (Self.FUseUnicode)
					{
						CharsetId = 1000;
						Self.Check(OraCall.OCIAttrSet2(Self.hSvcCtx, 3u, ref CharsetId, 0u, 31u, Self.hOCIError));
					}
					else if (!string.IsNullOrEmpty(Self.FCharset))
					{
						Self.Check(OraCall.OCIAttrSet3(Self.hSvcCtx, 3u, Self.FCharset, 0u, 20u, Self.hOCIError));
					}
				}
				Self.Check(OraCall.OCISessionBegin(Self.hSvcCtx, Self.hOCIError, Self.hSession, Credt, Mode));
				Self.Check(OraCall.OCIAttrSet1(Self.hSvcCtx, 3u, Self.hSession, 0u, 7u, Self.hOCIError));
				// Servers older than 8000 still log on through handles, but their commands use the
				// older call style when it is available.
				if ((OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && Self.GetOracleVersion() < 8000)
				{
					Self.FOCICallStyleCommand = TOCICallStyle.OCI73;
				}
			}
			catch (Exception)
			{
				// A failed session setup detaches the server before the error moves on to the
				// outer handler, which frees the handles. A proxied connection has no server
				// handle, so it skips this.
				if (Self.hServer != IntPtr.Zero)
				{
					Self.Check(OraCall.OCIServerDetach(Self.hServer, Self.hOCIError, 0u));
				}
				throw;
			}
		}
		catch (EFailOver)
		{
		}
		catch (Exception)
		{
			if (Self.hSession != IntPtr.Zero)
			{
				OraCall.OCIHandleFree(Self.hSession, 9u);
			}
			if (Self.hServer != IntPtr.Zero)
			{
				OraCall.OCIHandleFree(Self.hServer, 8u);
			}
			if (Self.hSvcCtx != IntPtr.Zero)
			{
				OraCall.OCIHandleFree(Self.hSvcCtx, 3u);
			}
			Self.hSession = IntPtr.Zero;
			Self.hServer = IntPtr.Zero;
			Self.hSvcCtx = IntPtr.Zero;
			Self.hOCIError = IntPtr.Zero;
			Self.hOCIEnv = IntPtr.Zero;
			throw;
		}
	}

	private static void ContinueConnectPooled80(string ConnectString, TOCIConnection Self)
	{
		uint Mode;
		Self.CheckOCI80();
		// In pooled mode the connect string is the pool name, and the session is taken from that
		// pool with the username and password.
		Self.FOCIPoolName = ConnectString;
		Self.hOCIEnv = OraCall.hOCIEnv;
		Self.hOCIError = OraCall.hOCIError;
		if (Self.hOCIAuthInfo == IntPtr.Zero)
		{
			Self.Check(OraCall.OCIHandleAlloc(Self.hOCIEnv, ref Self.hOCIAuthInfo, 9u, 0, IntPtr.Zero));
		}
		IntPtr retTagInfo = IntPtr.Zero;
		uint retTagInfoLength = default(uint);
		LongBool found = default(LongBool);
		try
		{
			Self.Check(OraCall.OCIAttrSet3(Self.hOCIAuthInfo, 9u, Self.FUsername, (Self.FUsername != null) ? ((uint)Self.FUsername.Length) : 0u, 22u, Self.hOCIError));
			Self.Check(OraCall.OCIAttrSet3(Self.hOCIAuthInfo, 9u, Self.FPassword, (Self.FPassword != null) ? ((uint)Self.FPassword.Length) : 0u, 23u, Self.hOCIError));
			Mode = 1u;
			if (Self.FStatementCache && (OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && Self.FOCICallStyle == TOCICallStyle.OCI80 && OraCall.OCIVersion > 9200)
			{
				Mode |= 4u;
			}
			Self.Check(OraCall.OCISessionGet(Self.hOCIEnv, Self.hOCIError, ref Self.hSvcCtx, Self.hOCIAuthInfo, Self.FOCIPoolName, (Self.FOCIPoolName != null) ? ((uint)Self.FOCIPoolName.Length) : 0u, null, 0u, ref retTagInfo, ref retTagInfoLength, ref found, Mode));
		}
		catch (Exception)
		{
			if (Self.hOCIAuthInfo != IntPtr.Zero)
			{
				Self.Check(OraCall.OCIHandleFree(Self.hOCIAuthInfo, 9u));
				Self.hOCIAuthInfo = IntPtr.Zero;
			}
			throw;
		}
	}

	private static void ContinueConnectMTS(TOCIConnection Self)
	{
		// Gets a service context and environment from the transaction-service layer; the error
		// handle is the global one.
		OraCall.InitMTS();
		Self.MTSCheck(OraCall.OraMTSSvcGet(Self.FUsername, Self.FPassword, Self.FServer, ref Self.hSvcCtx, ref Self.hOCIEnv, 1u));
		Self.hOCIError = OraCall.hOCIError;
	}

	private static string GetCoreVersion(string RawVersion)
	{
		string result = "";
		// Takes the dotted number before the first space, allowing up to two leading digits.
		// "Release 10.2.0.1.0 - Prod" has its first dot at position 11 and a digit two places
		// back, so extraction starts at "10" and stops at the space, giving "10.2.0.1.0". If no
		// dot or no following space is found, the result is empty.
		int pos = DelphiSystem.Pos(".", RawVersion);
		if (pos > 1)
		{
			int start = pos - 1;
			if (start > 1 && RawVersion[start - 2] >= '0' && RawVersion[start - 2] <= '9')
			{
				start--;
			}
			pos = DelphiSystem.Pos(" ", RawVersion.Substring(start - 1));
			if (pos > 0)
			{
				result = RawVersion.Substring(start - 1, pos - 1);
			}
		}
		return result;
	}

	private static void GetNlsSessionParam(ref object Value, TOCIConnection Self, TNlsParamType ParamType)
	{
		// An empty value triggers a full session-parameter query, which refreshes all five entries
		// at once.
		if (string.IsNullOrEmpty(Self.FNlsParams[(byte)ParamType].Value))
		{
			Self.GetSessionParameters();
		}
		Value = Self.FNlsParams[(byte)ParamType].Value;
	}

	private static void SetNlsSessionParam(TOCIConnection Self, object Value, TNlsParamType ParamType)
	{
		string S = Convert.ToString(Value);
		// Only a changed value has an effect. An empty value just drops the user-set mark, leaving
		// the session as it is. A non-empty value is marked, and it is sent to the server at once
		// if connected.
		if ((Self.FNlsParams[(byte)ParamType].Value ?? "") != (S ?? ""))
		{
			Self.FNlsParams[(byte)ParamType].Value = S;
			Self.FNlsParams[(byte)ParamType].IsUserDefined = !string.IsNullOrEmpty(S);
			if (Self.FNlsParams[(byte)ParamType].IsUserDefined)
			{
				Self.SetNlsParameter(Self.FNlsParams[(byte)ParamType].Name, Self.FNlsParams[(byte)ParamType].Value);
			}
		}
	}

	protected internal void MTSCheck(int status)
	{
		if (status != 0)
		{
			MTSError(ref status, true);
		}
	}

	/// <summary>
	/// Same flow as OraError, but the code and message come from the transaction-service error
	/// lookup, and no component is attached.
	/// </summary>
	protected internal void MTSError(ref int ErrorCode, bool UseCallback)
	{
		string Msg = default(string);
		ErrorCode = OraCall.GetMTSError(ErrorCode, ref Msg, hOCIError);
		try
		{
			throw new EOraError(ErrorCode, Msg, null);
		}
		catch (EOraError ex)
		{
			bool Fail = true;
			if (UseCallback)
			{
				DoError(ex, ref Fail);
			}
			if (Fail)
			{
				throw;
			}
			SysUtils.Abort();
		}
	}

	protected override void Enlist(TMTSTransaction Transaction)
	{
		object Value = null;
		// Read-only transactions and any isolation level other than the default are refused before
		// enlisting.
		Transaction.GetProp(37, ref Value);
		if (Convert.ToBoolean(Value))
		{
			throw new Exception(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SReadOnlyNotSupportedWithMTS"));
		}
		Transaction.GetProp(35, ref Value);
		if ((TCRIsolationLevel)Value != 0)
		{
			throw new Exception(DelphiSystem.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SIsolationLevelNotSupportedWithMTS"));
		}
		OraCall.InitMTS();
		if (!(hMTSSvcCtx == IntPtr.Zero))
		{
			DelphiSystem.Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 2112);
		}
		// A transaction-service pooled session enlists its own context directly. Other sessions
		// first get a separate enlistment context and then join the transaction with it.
		if (FConnectionType == TConnectionType.ctMTSPooled)
		{
			hMTSSvcCtx = hSvcCtx;
			MTSCheck(OraCall.OraMTSSvcEnlist(hMTSSvcCtx, hOCIError, Transaction.MTSTransaction, 0));
		}
		else
		{
			MTSCheck(OraCall.OraMTSEnlCtxGet(FUsername, FPassword, FServer, hSvcCtx, hOCIError, 0u, ref hMTSSvcCtx));
			MTSCheck(OraCall.OraMTSJoinTxn(hMTSSvcCtx, Transaction.MTSTransaction));
		}
	}

	protected override void UnEnlist(TMTSTransaction Transaction)
	{
		// Reverses Enlist the same way for each connection type, then clears hMTSSvcCtx so a later
		// Enlist can run.
		if (!(hMTSSvcCtx == IntPtr.Zero))
		{
			if (FConnectionType == TConnectionType.ctMTSPooled)
			{
				MTSCheck(OraCall.OraMTSSvcEnlist(hMTSSvcCtx, hOCIError, null, 0));
			}
			else
			{
				MTSCheck(OraCall.OraMTSJoinTxn(hMTSSvcCtx, null));
				MTSCheck(OraCall.OraMTSEnlCtxRel(hMTSSvcCtx));
			}
			hMTSSvcCtx = IntPtr.Zero;
		}
	}

	protected internal virtual void RaiseError(string Msg)
	{
		throw new Exception(Msg);
	}

	protected override void DoError(Exception E, ref bool Fail)
	{
		base.DoError(E, ref Fail);
	}

	[return: TAliasType(typeof(TCRTransaction.MetaTCRTransaction))]
	protected override TCRTransaction.MetaTCRTransaction GetTransactionClass()
	{
		return TOCITransaction.cz.mz;
	}

	protected internal void SetStatementCacheSize(int Size)
	{
		if (FStatementCache && (OraCall.PossibleOCICallStyles & TOCICallStyleSet.OCI73) != 0 && FOCICallStyle == TOCICallStyle.OCI80 && OraCall.OCIVersion > 9200)
		{
			CheckOCI80();
			Check(OraCall.OCIAttrSet2(hSvcCtx, 3u, ref Size, 4u, 176u, hOCIError));
		}
	}

	protected internal void SetupEnvironment()
	{
		// Switching between direct-only and client-library mode unloads the current interface.
		// Direct mode forces the newer call style and starts the network layer; leaving it shuts
		// that layer down.
		if (FDirect != (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80))
		{
			OraCall.FreeOCI();
			if (FDirect)
			{
				FOCICallStyle = TOCICallStyle.OCI80;
				OraNet.Units.OraNet.InitNet();
			}
			else
			{
				OraNet.Units.OraNet.FreeNet();
			}
		}
		// Outside direct mode, a different home name unloads the interface so the next
		// initialization uses the new home.
		if (!FDirect && (FHomeName ?? "") != (OraCall.OracleHomeName ?? ""))
		{
			OraCall.FreeOCI();
			OraCall.OracleHomeName = FHomeName;
		}
	}

	protected internal void SetOptimizerMode()
	{
		if (FOptimizerMode == TOptimizerMode.omDefault)
		{
			return;
		}
		TOptimizerMode optimizerMode = FOptimizerMode;
		// Servers older than 9000 do not support the FIRST_ROWS_n modes; any of them, found by
		// enum range, falls back to FIRST_ROWS.
		if (GetOracleVersion() < 9000 && optimizerMode >= TOptimizerMode.omFirstRows1000 && optimizerMode <= TOptimizerMode.omFirstRows1)
		{
			optimizerMode = TOptimizerMode.omFirstRows;
		}
		string modeName = optimizerMode switch
		{
			TOptimizerMode.omFirstRows1000 => "FIRST_ROWS_1000", 
			TOptimizerMode.omFirstRows100 => "FIRST_ROWS_100", 
			TOptimizerMode.omFirstRows10 => "FIRST_ROWS_10", 
			TOptimizerMode.omFirstRows1 => "FIRST_ROWS_1", 
			TOptimizerMode.omFirstRows => "FIRST_ROWS", 
			TOptimizerMode.omAllRows => "ALL_ROWS", 
			TOptimizerMode.omChoose => "CHOOSE", 
			TOptimizerMode.omRule => "RULE", 
			_ => null, 
		};
		CheckCommand();
		FCommand.SetSQL("ALTER SESSION SET OPTIMIZER_MODE = " + modeName);
		FCommand.Execute(1);
	}

	protected internal void SetClientIdentifier()
	{
		string identifier = SysUtils.TrimLeft(FClientIdentifier);
		int length = ((identifier != null) ? identifier.Length : 0);
		// Leading spaces are ignored when checking for a colon, but the untrimmed identifier is
		// what gets sent.
		if (length > 0 && identifier[0] == ':')
		{
			RaiseError(DelphiSystem.LoadResString(typeof(OraConsts), "JallaRel.Odac.OraConsts:SClientIdentifierFirstCharShouldNotBeColon"));
		}
		if (GetOracleVersion() >= 9000)
		{
			CheckCommand();
			FCommand.SetSQL("BEGIN DBMS_SESSION.SET_IDENTIFIER(:a); END;");
			FCommand.Params[0].SetDataType(1);
			FCommand.Params[0].SetParamType(TParamDirection.pdInput);
			FCommand.Params[0].SetSize((FClientIdentifier != null) ? FClientIdentifier.Length : 0);
			FCommand.Params[0].Value = FClientIdentifier;
			try
			{
				FCommand.Execute(1);
			}
			catch (EOraError ex)
			{
				// Error 6550 is rethrown with a message asking for execute rights on DBMS_SESSION,
				// followed by the original text.
				if (ex.ErrorCode == 6550)
				{
					throw new EOraError(ex.ErrorCode, "Please execute GRANT EXECUTE ON DBMS_SESSION TO " + FUsername + " as SYS" + "\r\n" + "\r\n" + ex.Message, null);
				}
				throw;
			}
		}
	}
}
