// The SQL Server components' own classes and members their files use but no file declares, written from
// their callers.
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
	public partial class TOLEDBErrors
	{
		/// <summary>The class reference of TOLEDBErrors.</summary>
		public class MetaTOLEDBErrors : __na21253d601aa31a4612b438b { public MetaTOLEDBErrors() : base(typeof(TOLEDBErrors)) { } }
	}

	public class MetaTMSNotificationMessage : __na21253d601aa31a4612b438b
	{
		public MetaTMSNotificationMessage() : base(typeof(TMSNotificationMessage)) { }
	}

	public partial class TOLEDBTableInfo
	{
		/// <summary>The class reference of TOLEDBTableInfo: SQL Server's bracket quotes for the name rules.</summary>
		public class MetaClass : TCRTableInfoClass
		{
			public static new readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TOLEDBTableInfo).TypeHandle; }
			public override char LeftQuote() => '[';
			public override char RightQuote() => ']';
			public override bool IsQuoted(string Value) => (Value?.Length ?? 0) > 1 &&
				((Value[0] == LeftQuote() && Value[Value.Length - 1] == RightQuote()) || (Value[0] == '"' && Value[Value.Length - 1] == '"'));
			public override object __n44d8890f883820620ec58307(TCRTablesInfo Owner) => new TOLEDBTableInfo(Owner);
		}

		/// <summary>SQL Server quotes names in square brackets; a name in double quotes counts as quoted too.</summary>
		public override char LeftQuote() => '[';
		public override char RightQuote() => ']';
		public override bool IsQuoted(string Value) => (Value?.Length ?? 0) > 1 &&
			((Value[0] == LeftQuote() && Value[Value.Length - 1] == RightQuote()) || (Value[0] == '"' && Value[Value.Length - 1] == '"'));
	}

	public partial class TCRThread
	{
		/// <summary>The class reference of a worker thread: creates it for its wrapper.</summary>
		public class al : __na21253d601aa31a4612b438b
		{
			public virtual object CreateThread(TCRThreadWrapper Owner) => Activator.CreateInstance(InstanceType(), Owner);
		}
		public class ThreadFactoryBase : al
		{
			public static readonly ThreadFactoryBase hb = new ThreadFactoryBase();
			public static al iq;
			public ThreadFactoryBase() { FInstanceTypeHandle = typeof(TCRThread).TypeHandle; }
		}
	}

	public partial class TCRThread
	{
		protected internal bool Disposed_;
	}

	public partial class TCRThreadWrapper
	{
		/// <summary>Creates the thread (suspended until Resume unless asked otherwise) and the window whose timer hands its events over.</summary>
		public TCRThreadWrapper(TCRThread.al ThreadClass, bool CreateSuspended)
		{
			FEvents = new TThreadList();
			FSendEventProcessed = new TEvent(IntPtr.Zero, true, false, "", false);
			FWindowHandle = Borland.Vcl.Units.WinUtils.AllocateHWnd(new TWndMethod(WndProc));
			FThreadState = TCRThreadState.tsSuspended;
			JallaRel.Sdac.Units.CRThread.ThreadList.Add(this);
			FThread = (TCRThread)ThreadClass.CreateThread(this);
			if (!CreateSuspended)
				Resume();
		}
	}

	public partial class TExecuteThread
	{
		public class MetaTExecuteThread : TCRThread.al
		{
			public static readonly MetaTExecuteThread Instance = new MetaTExecuteThread();
			public MetaTExecuteThread() { FInstanceTypeHandle = typeof(TExecuteThread).TypeHandle; }
		}
	}

	/// <summary>
	/// The record set of the SQL Server components: reads an OLE DB rowset (its own command's or one handed to it by
	/// SetIRowset) into the record buffer.
	/// </summary>
	public partial class TOLEDBRecordSet : TCRRecordSet
	{
		protected internal IRowset FIRowset;
		protected internal bool FNativeRowset = true;
		protected internal TCursorTypeChangedProc FCursorTypeChanged;
		public TOLEDBThreadWrapper FetchExecutor;

		public static readonly JallaRel.Dac.TCRRecordSetClass ClassIRecordSet = typeof(TOLEDBRecordSet);

		protected override void CreateCommand() { SetCommand(new TOLEDBCommand()); }

		readonly System.Collections.Generic.Dictionary<int, object> FProps = new System.Collections.Generic.Dictionary<int, object>();

		/// <summary>The OLE DB settings (1000 and up) are kept here and handed to the command; the others are the record set's own.</summary>
		public override bool SetProp(int Prop, object Value)
		{
			if (Prop < 1000)
				return base.SetProp(Prop, Value);
			FProps[Prop] = Value;
			FCommand?.SetProp(Prop, Value);
			return true;
		}

		public override bool GetProp(int Prop, ref object Value)
		{
			if (Prop < 1000)
				return base.GetProp(Prop, ref Value);
			if (!FProps.TryGetValue(Prop, out Value))
				FCommand?.GetProp(Prop, ref Value);
			Value ??= false; // an unset switch is off, as the record set's fields start
			return true;
		}

		public bool NativeRowset => FNativeRowset;
		public void set_CursorTypeChanged(TCursorTypeChangedProc Value) { FCursorTypeChanged = Value; }
		public IRowset GetIRowset() => FIRowset;

		/// <summary>Takes a rowset to read (a schema rowset, a result of another command).</summary>
		public void SetIRowset(IRowset Value, bool IsNativeRowset)
		{
			FIRowset = Value;
			FNativeRowset = IsNativeRowset;
		}

		/// <summary>The schema rowset (DBSCHEMA_*) of the connection, restricted by the values given.</summary>
		public IRowset GetSchemaRowset(Guid Schema, object[] Restrictions) => ((TOLEDBCommand)FCommand).FConnection.GetSchemaRowset(Schema, Restrictions);

		/// <summary>Fetches until the bookmark's row is in; false when nothing more can be fetched.</summary>
		public bool FetchToBookmarkValue(bool FetchAll) => Fetch(false);
	}

	public partial class TOLEDBParamDesc
	{
		public class MetaTOLEDBParamDesc : TParamDescClass
		{
			public override object __n44d8890f883820620ec58307() => new TOLEDBParamDesc();
			public static new readonly MetaTOLEDBParamDesc Instance = new MetaTOLEDBParamDesc();
			public MetaTOLEDBParamDesc() { FInstanceTypeHandle = typeof(TOLEDBParamDesc).TypeHandle; }
		}
	}

	public partial class TOLEDBCommand
	{
		protected internal TOLEDBThreadWrapper FExecutor;
		protected internal bool Disposed_;

		/// <summary>Names the parameters whose status tells why the provider failed (DB_E_ERRORSOCCURRED).</summary>
		protected internal string Analyze(int Status, IntPtr Arg)
		{
			if (Status != unchecked((int)0x80040E21) || FParamsAccessorData.rgBindings == null || FParamsAccessorData.ExecuteParams.pData == IntPtr.Zero)
				return "";
			var Bad = new System.Text.StringBuilder();
			for (int i = 0; i < FParamsAccessorData.rgBindings.Length && i < FParams.Count; i++)
			{
				int ParamStatus = Marshal.ReadInt32(FParamsAccessorData.ExecuteParams.pData + (int)FParamsAccessorData.rgBindings[i].obStatus);
				if (ParamStatus != 0 && ParamStatus != (int)JallaRel.Sdac.Units.OLEDBC.DBSTATUS_S_ISNULL)
					Bad.Append(Bad.Length > 0 ? ", " : "").Append(FParams[i].GetName()).Append(" (status ").Append(ParamStatus).Append(')');
			}
			return Bad.Length > 0 ? "Parameters: " + Bad : "";
		}

		public static readonly JallaRel.Dac.TCRCommandClass ClassICommand = typeof(TOLEDBCommand);
		/// <summary>The class reference of TOLEDBCommand: its table infos quote names as SQL Server does.</summary>
		public class MetaClass : CommandInfoProvider
		{
			public MetaClass() { FInstanceTypeHandle = typeof(TOLEDBCommand).TypeHandle; }
			public override TCRTableInfo.TCRTableInfoClass GetTableInfoClass() => TOLEDBTableInfo.MetaClass.Instance;
		}
	}

	public partial class TOLEDBConnection
	{
		public static readonly JallaRel.Dac.TCRConnectionClass ClassIConnection = typeof(TOLEDBConnection);

		/// <summary>A command's error goes through the connection's error handling (DoError is protected there).</summary>
		internal void DoCommandError(Exception E, ref bool Fail) => DoError(E, ref Fail);

		/// <summary>Reads the server's and the provider's versions (DBPROP_DBMSVER, DBPROP_PROVIDERVER) after connecting.</summary>
		protected internal void GetConnectionProperties()
		{
			var Info = new Guid(unchecked((int)0xc8b522bb), 0x5cf3, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00, 0x44, 0x77, 0x3d); // DBPROPSET_DATASOURCEINFO
			FDBMSVer = GetInfoString(Info, 0x29);
			FProviderVer = GetInfoString(Info, 0x2c);
			int.TryParse(FDBMSVer.Split('.')[0], out FDBMSPrimaryVer);
			int.TryParse(FProviderVer.Split('.')[0], out FProviderPrimaryVer);
		}

		string GetInfoString(Guid PropSet, uint PropId)
		{
			int Size = Marshal.SizeOf(typeof(DBPROPSET));
			IntPtr IdSet = Marshal.AllocHGlobal(IntPtr.Size + 4 + 16 + 8), Ids = Marshal.AllocHGlobal(4);
			try
			{
				Marshal.WriteInt32(Ids, (int)PropId);
				Marshal.WriteIntPtr(IdSet, Ids); // DBPROPIDSET: rgPropertyIDs, cPropertyIDs, guidPropertySet
				Marshal.WriteInt32(IdSet, IntPtr.Size, 1);
				Marshal.StructureToPtr(PropSet, IdSet + IntPtr.Size + 4, false);
				if (FIDBProperties == null || FIDBProperties.GetProperties(1, IdSet, out uint Count, out IntPtr Sets) != 0 || Count == 0)
					return "";
				var Set = (DBPROPSET)Marshal.PtrToStructure(Sets, typeof(DBPROPSET));
				object Value = Marshal.GetObjectForNativeVariant(Set.rgProperties + (int)Marshal.OffsetOf(typeof(DBPROP), "vValue"));
				Marshal.FreeCoTaskMem(Set.rgProperties);
				Marshal.FreeCoTaskMem(Sets);
				return Convert.ToString(Value) ?? "";
			}
			finally
			{
				Marshal.FreeHGlobal(IdSet);
				Marshal.FreeHGlobal(Ids);
			}
		}
	}

	/// <summary>A column of an OLE DB rowset: its OLE DB type and where it comes from.</summary>
	public partial class TOLEDBFieldDesc : TCRFieldDesc
	{
		public ushort OLEDBType;
		public string BaseCatalogName = "", BaseSchemaName = "", BaseTableName = "", BaseColumnName = "";
		public bool IsAutoIncrement, IsTimestamp;
		public string XMLSchemaCollectionCatalogName = "", XMLSchemaCollectionSchemaName = "", XMLSchemaCollectionName = "";
		public string UDTCatalogname = "", UDTSchemaname = "", UDTName = "", AssemblyTypename = "";
	}

	public partial class TOLEDBTransaction : TCRTransaction
	{
		public class MetaTOLEDBTransaction : MetaTCRTransaction
		{
			public static new readonly MetaTOLEDBTransaction Instance = new MetaTOLEDBTransaction();
			public MetaTOLEDBTransaction() { FInstanceTypeHandle = typeof(TOLEDBTransaction).TypeHandle; }
		}
	}

	/// <summary>What a pooled SQL Server connection is made with (pooled connections match on all of it).</summary>
	public partial class TMSConnectionParameters : TCRConnectionParameters
	{
		public string Database, Language, ApplicationName, WorkstationID, NetworkLibrary;
		public TIsolationLevel IsolationLevel;
		public bool QuotedIdentifier, Encrypt, PersistSecurityInfo, AutoTranslate;
		public TOLEDBProvider Provider;
		public TMSAuthentication Authentication;
		public int PacketSize;
	}

	/// <summary>The pool manager of SQL Server connections.</summary>
	public partial class TMSConnectionPoolManager : TCRConnectionPoolManager
	{
		static readonly TCRConnectionPoolManager.MetaClass Meta = new TCRConnectionPoolManager.MetaClass();
		public static TCRConnection GetConnection(TCRConnectionParameters ConnectionParameters) => Meta.GetConnection(ConnectionParameters);
	}

	public partial class TMSChangeNotification : Borland.Vcl.TComponent
	{
	}

	public class TOLEDBConnectionClass : TCRConnection.MetaClass
	{
	}

	/// <summary>The parameters' accessor of a command: bindings, the bound buffer and the accessor that reads it.</summary>
	public struct TParamsAccessorData
	{
		public IAccessor Accessor;
		public DBBINDING[] rgBindings;
		public DBPARAMS ExecuteParams;
	}

	/// <summary>DBPARAMS of oledb.h: the parameter buffer, its row count and accessor handle.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBPARAMS
	{
		public IntPtr pData;
		public long cParamSets;
		public long HACCESSOR;
	}

	/// <summary>DBBINDING of oledb.h (the 64-bit layout: ordinals, offsets and lengths are 8 bytes).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBBINDING
	{
		public long iOrdinal, obValue, obLength, obStatus;
		public IntPtr pTypeInfo, pObject, pBindExt;
		public uint dwPart, dwMemOwner, eParamIO;
		public long cbMaxLen;
		public uint dwFlags;
		public ushort wType;
		public byte bPrecision, bScale;
	}

	/// <summary>DBPARAMBINDINFO of oledb.h.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBPARAMBINDINFO
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pwszDataSourceType;
		public IntPtr pwszName;
		public long ulParamSize;
		public uint dwFlags;
		public byte bPrecision, bScale;
	}

	/// <summary>
	/// The stream a command's output (FOR XML, a stream result) is written to: the provider writes through
	/// ISequentialStream, the bytes go to the TStream given.
	/// </summary>
	public partial class TOLEDBStream
	{
		readonly TStream FStream;
		public TOLEDBOutputEncoding OutputEncoding;

		public TOLEDBStream(TStream Stream, TList StreamList)
		{
			FStream = Stream;
			StreamList?.Add(this);
		}

		public void Free() => Dispose();
	}

	public partial class TOLEDBStream : ISequentialStream, IDisposable
	{
		public int Read(IntPtr pv, int cb, IntPtr pcbRead)
		{
			byte[] Buf = new byte[cb];
			int n = FStream.Read(Buf, cb);
			Marshal.Copy(Buf, 0, pv, n);
			if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, n);
			return n < cb ? 1 : 0;
		}
		public int Write(IntPtr pv, int cb, IntPtr pcbWritten)
		{
			byte[] Buf = new byte[cb];
			Marshal.Copy(pv, Buf, 0, cb);
			FStream.Write(Buf, cb);
			if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
			return 0;
		}
		public void Dispose() { }
	}

	/// <summary>
	/// One OLE DB property set (DBPROPSET) built in unmanaged memory: the properties added, each with its VARIANT
	/// value, then set on a data source, session or command.
	/// </summary>
	public partial class TOLEDBPropertiesSet : IDisposable
	{
		protected internal TOLEDBConnection FConnection;
		readonly Guid FGuidPropertySet;
		readonly System.Collections.Generic.List<(uint Id, object Value, bool Optional)> FProps = new System.Collections.Generic.List<(uint, object, bool)>();
		IntPtr FPropSet, FProps_;

		public TOLEDBPropertiesSet(TOLEDBConnection Connection, Guid GuidPropertySet)
		{
			FConnection = Connection;
			FGuidPropertySet = GuidPropertySet;
		}

		public void AddPropStr(uint PropId, string Value, bool Optional) => FProps.Add((PropId, Value ?? "", Optional));
		public void AddPropInt(uint PropId, int Value) => FProps.Add((PropId, Value, false));
		public void AddPropUInt(uint PropId, uint Value) => FProps.Add((PropId, Value, false));
		public void AddPropSmallInt(uint PropId, short Value) => FProps.Add((PropId, Value, false));
		public void AddPropBool(uint PropId, bool Value, bool Optional) => FProps.Add((PropId, Value, Optional));
		public void AddPropIntf(uint PropId, object Value, bool Optional) => FProps.Add((PropId, new UnknownWrapper(Value), Optional));

		/// <summary>The DBPROPSET (with its DBPROP array) of the properties added so far.</summary>
		public IntPtr InitPropSet
		{
			get
			{
				FreePropSet();
				int Size = Marshal.SizeOf(typeof(DBPROP));
				FProps_ = Marshal.AllocHGlobal(Math.Max(1, Size * FProps.Count));
				for (int i = 0; i < FProps.Count; i++)
				{
					IntPtr p = FProps_ + i * Size;
					Marshal.StructureToPtr(new DBPROP { dwPropertyID = FProps[i].Id, dwOptions = FProps[i].Optional ? 1u : 0u }, p, false);
					Marshal.GetNativeVariantForObject(FProps[i].Value, p + (int)Marshal.OffsetOf(typeof(DBPROP), "vValue"));
				}
				FPropSet = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DBPROPSET)));
				Marshal.StructureToPtr(new DBPROPSET { rgProperties = FProps_, cProperties = (uint)FProps.Count, guidPropertySet = FGuidPropertySet }, FPropSet, false);
				return FPropSet;
			}
		}

		int Set(Func<uint, IntPtr, int> SetProps)
		{
			int HR = SetProps(1, InitPropSet);
			if (FConnection != null)
				FConnection.Check(HR, null, null, IntPtr.Zero);
			return HR;
		}
		public void SetProperties(IDBProperties Target) => Set(Target.SetProperties);
		public void SetProperties(ICommandProperties Target) => Set(Target.SetProperties);
		public void SetProperties(ISessionProperties Target) => Set(Target.SetProperties);

		void FreePropSet()
		{
			if (FProps_ != IntPtr.Zero)
			{
				int Size = Marshal.SizeOf(typeof(DBPROP));
				for (int i = 0; i < FProps.Count; i++)
					JallaRel.Sdac.Units.OLEDBAccess.VariantClear(FProps_ + i * Size + (int)Marshal.OffsetOf(typeof(DBPROP), "vValue"));
				Marshal.FreeHGlobal(FProps_);
				FProps_ = IntPtr.Zero;
			}
			if (FPropSet != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(FPropSet);
				FPropSet = IntPtr.Zero;
			}
		}

		public void Dispose() => FreePropSet();
		public void Free() => Dispose();
	}

	/// <summary>DBID of oledb.h (a GUID or name union, its kind, and a name or property id).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBID
	{
		public Guid uGuid;
		public uint eKind;
		public IntPtr uName;
	}

	/// <summary>A VARIANT's storage: the type tag and the value words.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OLEVARIANT
	{
		public ushort vt, wReserved1, wReserved2, wReserved3;
		public IntPtr p1, p2;
	}

	/// <summary>DBPROP of oledb.h.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBPROP
	{
		public uint dwPropertyID, dwOptions, dwStatus;
		public DBID colid;
		public OLEVARIANT vValue;
	}

	/// <summary>DBPROPSET of oledb.h.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBPROPSET
	{
		public IntPtr rgProperties;
		public uint cProperties;
		public Guid guidPropertySet;
	}

	/// <summary>A DBPROP in unmanaged memory, written field by field.</summary>
	public struct PDBProp
	{
		readonly IntPtr P;
		PDBProp(IntPtr p) { P = p; }
		public static explicit operator PDBProp(IntPtr p) => new PDBProp(p);
		public uint dwPropertyID { set => Marshal.WriteInt32(P, (int)value); }
		public uint dwOptions { set => Marshal.WriteInt32(P, 4, (int)value); }
		public object vValue { set => Marshal.GetNativeVariantForObject(value, P + (int)Marshal.OffsetOf(typeof(DBPROP), "vValue")); }
	}

	/// <summary>A DBPROPSET in unmanaged memory, written field by field.</summary>
	public struct PDBPropSet
	{
		readonly IntPtr P;
		PDBPropSet(IntPtr p) { P = p; }
		public static explicit operator PDBPropSet(IntPtr p) => new PDBPropSet(p);
		public IntPtr rgProperties { set => Marshal.WriteIntPtr(P, value); }
		public uint cProperties { set => Marshal.WriteInt32(P, (int)Marshal.OffsetOf(typeof(DBPROPSET), "cProperties"), (int)value); }
		public Guid guidPropertySet { set => Marshal.StructureToPtr(value, P + (int)Marshal.OffsetOf(typeof(DBPROPSET), "guidPropertySet"), false); }
	}
}

namespace JallaRel.Sdac
{
	public partial class TMSSQLGenerator
	{
		/// <summary>The data set the generator writes SQL for (its service's data set).</summary>
		protected internal new TCustomDADataSet FOwner => FDataSet;
	}
}

namespace JallaRel.Sdac
{
	/// <summary>The query component: a TCustomMSDataSet with its SQL.</summary>
	public partial class TMSQuery
	{
		public TMSQuery(System.ComponentModel.Component Owner) : base(Owner) { }
	}

	/// <summary>The stored procedure component.</summary>
	public partial class TMSStoredProc
	{
		public TMSStoredProc(System.ComponentModel.Component Owner) : base(Owner) { }
	}

	/// <summary>The data source of the SQL Server components.</summary>
	public partial class TMSDataSource
	{
		public TMSDataSource(System.ComponentModel.Component Owner) : base(Owner) { }
	}
}

namespace JallaRel.Sdac
{
	public partial class TMSSQLMonitor
	{
		/// <summary>The monitor class as its static entry points take it: the monitor they log to is the SQL Server one.</summary>
		public class bl
		{
			public static implicit operator bl(TCustomDASQLMonitorClass Value) => new bl();
			public static implicit operator bl(TClass Value) => new bl();
			public TCustomDASQLMonitor GetMonitor() => JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor;
		}
	}

	public partial class TMSParser
	{
		/// <summary>The class reference of TMSParser, as the macros and SQL take it.</summary>
		public static TParser.ParserClass2 __Global => ParserFactory.Instance;
	}

	public partial class TMSParam
	{
		/// <summary>The collection-item class reference of TMSParam.</summary>
		public static readonly TCollectionItem.__n60825413b35711fca7359582 __Global = new TCollectionItem.__n60825413b35711fca7359582 { FInstanceTypeHandle = typeof(TMSParam).TypeHandle };
	}

	/// <summary>
	/// The data-set service of the SQL Server data sets: its SQL generator, updating table, identity field and updater
	/// are reached by the data set's own code through it.
	/// </summary>
	public class TMSDataSetService : TDADataSetService
	{
		public TMSDataSetService(TMemDataSet AOwner) : base(AOwner) { }
		protected override void CreateDataSetUpdater() => SetDataSetUpdater(new TMSDataSetUpdater(this));
		internal TDASQLGenerator SQLGenerator { get => FSQLGenerator; set => SetSQLGenerator(value); }
		internal int UpdatingTableInfoIdx { get => FUpdatingTableInfoIdx; set => FUpdatingTableInfoIdx = value; }
		internal TField IdentityField { get => FIdentityField; set => FIdentityField = value; }
		internal TMSDataSetUpdater Updater => FUpdater as TMSDataSetUpdater;

		public class MetaClass : TDADataSetServiceClass
		{
			public static new readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TMSDataSetService).TypeHandle; }
			public override object __n44d8890f883820620ec58307(TMemDataSet AOwner) => new TMSDataSetService(AOwner);
		}
	}

	/// <summary>The updater of the SQL Server data sets: the statement components it runs, per statement type.</summary>
	public class TMSDataSetUpdater : TDADataSetUpdater
	{
		public TMSDataSetUpdater(TDataSetService AOwner) : base(AOwner) { }
		internal System.ComponentModel.Component UpdateQuery { get => FUpdateQuery; set => FUpdateQuery = value; }
		internal System.ComponentModel.Component[] UpdateComponents => FUpdateComponents ??= new System.ComponentModel.Component[Enum.GetValues(typeof(TStatementType)).Length];
	}

	public partial class TCustomMSDataSet
	{
		/// <summary>The class reference the SQL Server data sets' own derive from.</summary>
		public class bq : MetaTCustomMSDataSet { public static readonly bq hs = new bq(); }

		protected internal TMSChangeNotification FChangeNotification;
		protected internal TKeyAndDataFields[] FCachedKeyAndDataFields = new TKeyAndDataFields[2];
		protected internal bool Disposed_;

		protected override TDataSetService.__nb1bae6f414680d3797488ffc GetDataSetServiceClass() => TMSDataSetService.MetaClass.Instance;
		internal TMSDataSetService MSService => (TMSDataSetService)FDataSetService;
		protected internal TDASQLGenerator FSQLGenerator { get => MSService.SQLGenerator; set => MSService.SQLGenerator = value; }
		protected internal void SetSQLGenerator(TDASQLGenerator Value) => MSService.SQLGenerator = Value;
		protected internal int FUpdatingTableInfoIdx { get => MSService.UpdatingTableInfoIdx; set => MSService.UpdatingTableInfoIdx = value; }
		protected internal TField FIdentityField { get => MSService.IdentityField; set => MSService.IdentityField = value; }
		protected internal System.ComponentModel.Component FUpdateQuery { get => MSService.Updater.UpdateQuery; set => MSService.Updater.UpdateQuery = value; }
		protected internal System.ComponentModel.Component[] FUpdateComponents => MSService.Updater.UpdateComponents;
		/// <summary>Empties the record buffers (the cursor type changed: rows are fetched anew).</summary>
		protected internal void ClearBuffers() => Resync(new TResyncMode());
		public void AddWhere(string Condition) => SQL.Text = JallaRel.Sdac.Units.MSAccess.AddWhere(SQL.Text, Condition);
		public int ParamCount => Params.Count;
		/// <summary>The key and data fields, for the access utilities (the method itself is protected).</summary>
		internal void GetKeyAndDataFieldsOf(out TKeyAndDataFields KeyAndDataFields, bool ForceUseAllKeyFields) => GetKeyAndDataFields(out KeyAndDataFields, ForceUseAllKeyFields);
	}

	public partial class TMSAccessUtils
	{
		/// <summary>The class reference its class methods take.</summary>
		public class ce : MetaTMSAccessUtils { public static readonly ce iu = new ce(); }
		public static TOLEDBConnection FIConnection(TCustomMSConnection Obj) => FIConnection(ce.iu, Obj);
	}

	public partial class TMSXMLField
	{
		public class MetaTMSXMLField : TField.__n0a334d9a714ffb93c2afa89e { public static readonly MetaTMSXMLField Instance = new MetaTMSXMLField(); public MetaTMSXMLField() { FInstanceTypeHandle = typeof(TMSXMLField).TypeHandle; } }
	}

	public partial class TMSUDTField
	{
		public class MetaTMSUDTField : TField.__n0a334d9a714ffb93c2afa89e { public static readonly MetaTMSUDTField Instance = new MetaTMSUDTField(); public MetaTMSUDTField() { FInstanceTypeHandle = typeof(TMSUDTField).TypeHandle; } }
	}

	public partial class TMSUpdateSQL
	{
		/// <summary>The SQL run for one kind of update.</summary>
		public TStrings get_SQL(TUpdateKind UpdateKind) => GetSQLIndex((sbyte)JallaRel.Dac.Units.DBAccess.UpdateKindToStatementType(UpdateKind));
	}

	public partial class TMSSQL
	{
		internal void WriteParamsOf(bool WriteValue) => WriteParams(WriteValue);
		internal void CreateParamsOf() => CreateParams();
	}

	/// <summary>
	/// Query notification of the SQL Server data sets: the data sets it serves, the ones waiting for a notification,
	/// and whether it is on.
	/// </summary>
	public partial class TMSChangeNotification
	{
		public bool Enabled = true;
		readonly System.Collections.Generic.List<TCustomMSDataSet> FDataSets = new System.Collections.Generic.List<TCustomMSDataSet>();
		readonly System.Collections.Generic.List<TCustomMSDataSet> FNotificators = new System.Collections.Generic.List<TCustomMSDataSet>();

		public TMSChangeNotification(System.ComponentModel.Component Owner) : base(Owner) { }
		public void AddDataSet(TCustomMSDataSet DataSet) { if (!FDataSets.Contains(DataSet)) FDataSets.Add(DataSet); }
		public void RemoveDataSet(TCustomMSDataSet DataSet) { FDataSets.Remove(DataSet); FNotificators.Remove(DataSet); }
		public void AddNotificator(TCustomMSDataSet DataSet) { if (!FNotificators.Contains(DataSet)) FNotificators.Add(DataSet); }
		public void RemoveNotificator(TCustomMSDataSet DataSet) => FNotificators.Remove(DataSet);
		/// <summary>A data set's query was subscribed: it waits for its notification from now on.</summary>
		public void StartNotification(TCustomMSDataSet DataSet) => AddNotificator(DataSet);

		public class MetaTMSChangeNotification : __na21253d601aa31a4612b438b
		{
			public static readonly MetaTMSChangeNotification Instance = new MetaTMSChangeNotification();
			public MetaTMSChangeNotification() { FInstanceTypeHandle = typeof(TMSChangeNotification).TypeHandle; }
		}
	}

	public partial class TMSConnectForm
	{
		public static TClass SelfClass() => typeof(TMSConnectForm);
	}

	public partial class TMSParams
	{
		protected internal MarshalByRefObject FOwner;
	}

	public partial class TMSTransaction
	{
		public new partial class Factory
		{
			public static new Factory Instance;
		}
	}
}

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit MSSQLMonitor: the SQL monitor component the SQL Server components log to.</summary>
	public sealed partial class MSSQLMonitor
	{
		public static TMSSQLMonitor MSMonitor;
	}

	/// <summary>Units whose initialisation only is named: MSTransaction, MSConnectForm, SdacVcl, MSLoader.</summary>
	public sealed partial class MSConnectForm { }
	public sealed partial class SdacVcl { }
	public sealed partial class MSLoader
	{
		/// <summary>The field types whose loader columns carry their own size.</summary>
		public static readonly System.Collections.Generic.HashSet<TFieldType> DataTypesWithSize = new System.Collections.Generic.HashSet<TFieldType>
			{ TFieldType.ftString, TFieldType.ftFixedChar, TFieldType.ftWideString, TFieldType.ftBytes, TFieldType.ftVarBytes };
	}
	public sealed partial class MSTransaction
	{
	}
}

namespace JallaRel.Sdac
{
	public partial class TCustomMSConnection
	{
		/// <summary>The class reference the connection kinds (the Compact connection) derive theirs from.</summary>
		public class Factory : MetaTCustomMSConnection
		{
			public static new Factory Instance = new Factory();
			public virtual object Create(System.ComponentModel.Component Owner) => Activator.CreateInstance(InstanceType(), Owner);
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) => Create(Owner);
		}
	}

	public partial class TCustomMSConnectionOptions
	{
		public class Factory : MetaTCustomMSConnectionOptions
		{
			public static new Factory Instance = new Factory();
		}
	}
}

namespace JallaRel.Sdac
{
	public partial class TCustomMSTable
	{
		/// <summary>The class reference the tables' own derive from.</summary>
		public new class bt : TCustomMSDataSet.bq { public static readonly bt hv = new bt(); }
	}
}
