using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	// Members of the CRAccess / CRConnectionPool classes that their files use and no file declares, written
	// from their callers (the fields a class's methods read, the class references they spell).

	public partial class TCRConnectionParameters
	{
		public int MinPoolSize;
		public int MaxPoolSize;
		public int ConnectionLifeTime;
		public string Username = "";
		public string Password = "";
		public string Server = "";
		public bool Validate;
		public partial class MetaClass { public static MetaClass kk; }
	}

	public abstract partial class TCRConnectionPool
	{
		protected internal TCRConnectionParameters FConnectionParameters;
	}

	public partial class TCRConnectionPoolManager
	{
		protected internal TDAList FPools = new TDAList();
		protected internal TCriticalSection FLockList = new TCriticalSection();
		protected internal TCriticalSection FLockGet = new TCriticalSection();

		/// <summary>A connection given back to a pool stays there only while it is still connected.</summary>
		protected internal virtual TCRConnection InternalCheckConnection(TCRConnection Connection)
		{
			if (Connection != null && !Connection.GetConnected())
			{
				Connection.Free();
				return null;
			}
			return Connection;
		}
	}

	public partial class TValidateThread
	{
		protected internal bool Disposed_;
	}

	public partial class TParamDescs
	{
		protected internal bool Disposed_;
	}

	public abstract partial class TCRConnection
	{
		protected internal TCRTransaction FInternalTransaction;
		protected internal bool FConvertEOL;
		protected internal TSortType FDefaultSortType;
		protected internal bool FConnected;
		protected internal string FUsername = "", FPassword = "", FServer = "";
		protected internal TErrorProc FOnError;
		protected internal TReconnectProc FOnReconnectError, FOnReconnectSuccess;
		readonly System.Collections.Generic.Dictionary<int, object> FProps = new System.Collections.Generic.Dictionary<int, object>();
		/// <summary>The pool the connection came from (a TCRConnectionPool); none when it is not pooled.</summary>
		public object Pool;
		/// <summary>False once the connection was lost; a pool then drops it.</summary>
		public bool IsValid { get => FIsValid; set => FIsValid = value; }
		protected internal bool FIsValid = true;
		/// <summary>The component (the DA connection) that owns the connection.</summary>
		public object Component;
		public void set_OnError(TErrorProc Value) => FOnError = Value;
		public void set_OnReconnectError(TReconnectProc Value) => FOnReconnectError = Value;
		public void set_OnReconnectSuccess(TReconnectProc Value) => FOnReconnectSuccess = Value;
		public virtual void SetUsername(string Value) => FUsername = Value;
		public virtual void SetPassword(string Value) => FPassword = Value;
		public virtual void SetServer(string Value) => FServer = Value;
		/// <summary>Opens the server session; the client families open theirs and call the base.</summary>
		public virtual void Connect(string ConnectString) => FConnected = true;
		public virtual void Disconnect() => FConnected = false;
		public virtual bool CheckIsValid() => IsValid;
		/// <summary>Gives the connection back to its pool.</summary>
		public virtual void ReturnToPool() => (Pool as TCRConnectionPool)?.PutConnection(this);
		/// <summary>Keeps a connection property (the client families handle the ones their servers know).</summary>
		public virtual bool SetProp(int Prop, object Value) { FProps[Prop] = Value; return true; }
		public virtual bool GetProp(int Prop, ref object Value)
		{
			if (!FProps.TryGetValue(Prop, out var v)) return false;
			Value = v;
			return true;
		}
		/// <summary>True while the server session is open; the client families set FConnected.</summary>
		public virtual bool GetConnected() => FConnected;
		/// <summary>Joins a distributed transaction; the client families that support one override it.</summary>
		protected internal virtual void Enlist(TMTSTransaction Transaction) => throw new NotSupportedException();
		protected internal virtual void UnEnlist(TMTSTransaction Transaction) => throw new NotSupportedException();
	}

	/// <summary>Called by a command after it ran (Result: the statement succeeded).</summary>
	public delegate void TAfterExecProc(bool Result);

	public partial class TDAList
	{
		public partial class ax { public static ax jh = new ax(); }
	}

	public partial class TDataSetService
	{
		public partial class bs { public static bs kc => kd; }
	}

	/// <summary>The transaction a distributed transaction coordinator begins (ITransaction).</summary>
	[TUnitName("JallaRel.Dac.MTSCall")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0fb15084-af41-11ce-bd2b-204c4f4f5020")]
	[ComImport]
	public interface ICRTransaction
	{
	}
	public abstract partial class TCRLocalConnectionPool
	{
		protected TCRLocalConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
			: base(Manager, ConnectionParameters) { }
	}

	public partial class TDAParam
	{
		protected internal bool Disposed_;
	}

	/// <summary>Reads a dataset's data for the client families (holds the data it reads).</summary>
	public partial class TDataHelper
	{
		protected internal TData FData;
		public TDataHelper(TData Data) { FData = Data; }
	}

	/// <summary>Lists the servers of the local network that the client families find (the services of this machine).</summary>
	public partial class TCRServicesThread
	{
		protected internal TStrings FList;
		protected internal string FKeywords;
		public TCRServicesThread(TStrings List, string Keywords) : base(true) { FList = List; FKeywords = Keywords; }
	}

	/// <summary>Asks one server for its services; the services thread collects what it finds.</summary>
	public partial class TCRServiceNamesThread
	{
		protected internal string FServer;
		protected internal TCRServicesThread FServices;
		protected internal string FKeywords;
		public TCRServiceNamesThread(string Server, TCRServicesThread Services, string Keywords) : base(true)
		{
			FServer = Server; FServices = Services; FKeywords = Keywords;
		}
	}

	public partial class TDAParams
	{
		public TDAParams() : base(null, typeof(TDAParam)) { }
		public TDAParams(MarshalByRefObject Owner) : base(Owner, typeof(TDAParam)) { }
		public TDAParams(TCollectionItem.__n60825413b35711fca7359582 ItemClass) : base(null, ItemClass.InstanceType()) { }
	}

	public partial class TDADetailDataLink
	{
		protected internal TCustomDADataSet FDataSet;
		public TDADetailDataLink(TCustomDADataSet DataSet) { FDataSet = DataSet; }
		protected internal override TDataSet GetDetailDataSet() => FDataSet;
	}

	public partial class TDAMetaData
	{
		public TDAMetaData(System.ComponentModel.Component AOwner) : base(AOwner) { }
	}

	public partial class TCRDataSource
	{
		public TCRDataSource(System.ComponentModel.Component Owner) : base(Owner) { }
	}
	/// <summary>A statement of a server connection, as the client families implement it (CRAccess).</summary>
	public abstract partial class TCRCommand
	{
		protected internal TCRConnection FConnection;
		protected internal TCRTransaction FTransaction;
		protected internal string FSQL = "";
		protected internal TCursorState FCursorState;
		/// <summary>The component (dataset or SQL) the command runs for.</summary>
		public object Component;
		public virtual TCursorState GetCursorState() => FCursorState;
		public virtual void SetCursorState(TCursorState Value) => FCursorState = Value;
		public virtual void SetConnection(TCRConnection Value) => FConnection = Value;
		public virtual TCRConnection GetConnection() => FConnection;
		public virtual void SetTransaction(TCRTransaction Value) => FTransaction = Value;
		public virtual void SetSQL(string Value) => FSQL = Value;
		public virtual string GetSQL() => FSQL;
		/// <summary>Builds the SQL that calls a stored procedure; a server family's command overrides it.</summary>
		public virtual string CreateProcCall(string Name, bool NeedDescribe, bool IsQuery) => throw new NotSupportedException(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), JallaRel.Dac.Units.DAConsts.SOperationNotSupported));
		public virtual void Prepare() { }
		public virtual void Unprepare() { }
		public virtual bool GetPrepared() => false;

		protected internal TParamDescs FParams = new TParamDescs();
		// A command parses no parameters itself until told (prScanParams): the SQL component then parses them.
		readonly System.Collections.Generic.Dictionary<int, object> FProps = new System.Collections.Generic.Dictionary<int, object> { [JallaRel.Dac.Units.CRAccess.prScanParams] = false };
		protected internal TAfterExecProc FAfterExecute;
		public void set_AfterExecute(TAfterExecProc Value) => FAfterExecute = Value;
		public int GetParamCount() => FParams.Count;
		public TParamDesc GetParam(int Index) => FParams[Index];
		/// <summary>Adds a parameter description; the client families create their own kind.</summary>
		public virtual TParamDesc AddParam()
		{
			var Result = new TParamDesc();
			FParams.Add(Result);
			return Result;
		}
		public virtual void DeleteParam(int Index)
		{
			var Param = FParams[Index];
			FParams.Delete(Index);
			Param.Free();
		}
		/// <summary>Keeps a command property (the client families handle the ones their servers know).</summary>
		public virtual bool SetProp(int Prop, object Value) { FProps[Prop] = Value; return true; }
		public virtual bool GetProp(int Prop, ref object Value)
		{
			if (!FProps.TryGetValue(Prop, out var v)) return false;
			Value = v;
			return true;
		}
		/// <summary>Runs the statement on the server (Iters times for array parameters).</summary>
		public abstract void Execute(int Iters);

		/// <summary>The command's class reference as the record sets ask it for the table-info class of its server.</summary>
		public class CommandInfoProvider : TCRCommandClass
		{
			public override TCRTableInfo.TCRTableInfoClass GetTableInfoClass() => TCRTableInfo.NameNormalizer.Instance;
		}
		/// <summary>The command class reference under the name the client families derive theirs from.</summary>
		public class __ne24cc889a3b1db99dd7c14a1 : CommandInfoProvider { }
	}

	public partial class TCRFieldDesc
	{
		/// <summary>Class reference through which a record set creates its field descriptors.</summary>
		public class CRFieldDescClass : TCRFieldDescClass
		{
			public static new CRFieldDescClass Instance = new CRFieldDescClass();
			public override TFieldDesc Create() => new TCRFieldDesc();
		}
	}
}

namespace JallaRel.Dac.Units
{
	public sealed partial class MTSCall
	{
		/// <summary>Unbinds DtcGetTransactionManagerEx; InitMSDTC binds it again.</summary>
		public static void FreeMSDTC()
		{
			DtcGetTransactionManagerEx = null;
			MSDTCInited = false;
		}
	}
}
