using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Members the DBAccess core (JallaRel.Dac.DBAccess*.cs, DBAccess.HelperTypes.cs, DBAccess.DataSetUtils.cs, TCustomDASQL.Methods.cs, Partials83) calls
	// and no file declares, written from their callers.
	public partial class TMacros
	{
		internal TParser.ParserClass2 FParserClass;
	}

	public partial class TDASQLGenerator
	{
		protected internal TDAParamsInfo FParamsInfo;
	}

	public partial class TMemData
	{
		/// <summary>0 when the field holds the same value in both record buffers, else 1.</summary>
		public int CompareFields(IntPtr RecBuf1, IntPtr RecBuf2, TFieldDesc FieldDesc, TCompareOptions Options)
		{
			object V1 = null, V2 = null;
			GetFieldAsVariant((ushort)FieldDesc.FieldNo, RecBuf1, ref V1);
			GetFieldAsVariant((ushort)FieldDesc.FieldNo, RecBuf2, ref V2);
			return object.Equals(V1, V2) ? 0 : 1;
		}
	}

	public partial class TDAMetaData
	{
		/// <summary>What the metadata query reads (e.g. "indexcolumns") and its name=value restrictions.</summary>
		protected internal TCustomDAConnection FConnection;
		protected internal TDATransaction FTransaction;
		public TCustomDAConnection Connection { get => FConnection; set => FConnection = value; }
		public TDATransaction Transaction { get => FTransaction; set => FTransaction = value; }
		/// <summary>The connection the metadata is read through: its own, else its transaction's.</summary>
		protected internal virtual TCustomDAConnection UsedConnection() => FConnection ?? FTransaction?.DefaultConnection;
		public string MetaDataKind { get; set; }
		public TStrings Restrictions { get; } = new TStringList();
	}
}

namespace JallaRel.Dac
{
	public partial class TCustomDASQL { public partial class cz { internal static cz kt; } }
	public partial class TCustomConnectDialog
	{
		public partial class MetaClass
		{
			public virtual object Create(System.ComponentModel.Component Owner) => CreateInstance(Owner);
			public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) => CreateInstance(Owner);
		}
	}
}

namespace JallaRel.Dac.Units
{
	public sealed partial class DBAccess
	{
		/// <summary>Shows the connect form for a dialog (DacVcl installs it); true when the user confirmed.</summary>
		public static System.Func<TCustomConnectDialog, bool> ShowConnectFormProc;

		/// <summary>Binds the service-manager and server-enumeration entry points to their imports.</summary>
		internal static void LoadNetManagerLib()
		{
			OpenSCManager = FnOpenSCManager;
			CloseServiceHandle = FnCloseServiceHandle;
			OpenService = FnOpenService;
			EnumServicesStatus = FnEnumServicesStatus;
			QueryServiceStatus = FnQueryServiceStatus;
			StartService = FnStartService;
			ControlService = FnControlService;
			NetServerEnum = FnNetServerEnum;
			NetApiBufferFree = FnNetApiBufferFree;
		}

		internal static void FreeNetManagerLib()
		{
			OpenSCManager = null; CloseServiceHandle = null; OpenService = null; EnumServicesStatus = null;
			QueryServiceStatus = null; StartService = null; ControlService = null; NetServerEnum = null; NetApiBufferFree = null;
		}
	}

	public sealed partial class DASQLMonitor
	{
		/// <summary>Shows the debug form for a statement (DacVcl installs it).</summary>
		public static System.Action<TCustomDASQLMonitor.Meta, System.ComponentModel.Component, string, TDAParams, string> ShowDebugFormProc;
	}
}

namespace JallaRel.Dac
{
	public partial class TDAConnectionOptions { public partial class MetaClass { public static MetaClass Instance; } }
	public partial class TDADataSetOptions { public partial class MetaClass { public static MetaClass Instance; public virtual object __n44d8890f883820620ec58307(TCustomDADataSet Owner) => Activator.CreateInstance(InstanceType(), Owner); } }
}
