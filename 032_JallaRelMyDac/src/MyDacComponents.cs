// The MyDAC components the registration unit (034 Units/MyDacReg.cs) and the design editors name but no file declares:
// the stored procedure, data source, SQL monitor and connect dialog (unit MyDacVcl), and the backup's design utilities.
// Written on their built bases as the sibling families have theirs (TMSStoredProc, TMSDataSource, TIBCSQLMonitor,
// TMSConnectDialog, TMyServerControlUtils).
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
	/// <summary>A dataset that runs a stored procedure (StoredProcName).</summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public class TMyStoredProc : TCustomMyStoredProc
	{
		public class MetaTMyStoredProc : TCustomMyDataSet.MetaClass
		{
			public static new MetaTMyStoredProc Instance;
			public MetaTMyStoredProc()
			{
				FInstanceTypeHandle = typeof(TMyStoredProc).TypeHandle;
				FClassParent = TCustomMyDataSet.MetaClass.Instance;
			}
			static MetaTMyStoredProc()
			{
				Instance = new MetaTMyStoredProc();
				RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProc).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(Component Owner) => new TMyStoredProc(Owner);
		}
		public TMyStoredProc(Component Owner) : base(Owner) { }
	}

	/// <summary>Links MySQL datasets to data-aware controls.</summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public class TMyDataSource : TCRDataSource
	{
		public class MetaTMyDataSource : TCRDataSource.__n7bc49f11b196065db38b22c7
		{
			public static new MetaTMyDataSource Instance;
			public MetaTMyDataSource()
			{
				FInstanceTypeHandle = typeof(TMyDataSource).TypeHandle;
				FClassParent = TCRDataSource.__n7bc49f11b196065db38b22c7.__nb235c1e93c71e7796b98d39c;
			}
			static MetaTMyDataSource()
			{
				Instance = new MetaTMyDataSource();
				RuntimeHelpers.RunClassConstructor(typeof(TMyDataSource).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(Component Owner) => new TMyDataSource(Owner);
		}
		public TMyDataSource(Component Owner) : base(Owner) { }
	}

	/// <summary>The SQL monitor of the MySQL components: the first one made becomes the unit's monitor (MyDacMonitor.MyMonitor).</summary>
	[TUnitName("JallaRel.MyDac.MyDacMonitor")]
	public class TMySQLMonitor : TCustomMySQLMonitor
	{
		public TMySQLMonitor(Component AOwner) : base(AOwner) { }
	}

	/// <summary>The login dialog of a MySQL connection: TMyConnectForm, with the database and port besides the base's fields.</summary>
	[TUnitName("JallaRel.MyDac.MyDacVcl")]
	public class TMyConnectDialog : TCustomConnectDialog
	{
		string FDatabaseLabel = "Database", FPortLabel = "Port";
		bool FShowDatabase = true, FShowPort = true;

		public TMyConnectDialog(Component Owner) : base(Owner) { }
		static TMyConnectDialog() => RuntimeHelpers.RunClassConstructor(typeof(Units.MyDacVcl).TypeHandle);

		protected override void SetLabelSet(TLabelSet Value)
		{
			base.SetLabelSet(Value);
			if (Value == TLabelSet.lsCustom)
				return;
			FDatabaseLabel = "Database";
			FPortLabel = "Port";
		}
		protected override TClass DefDialogClass() => typeof(TMyConnectForm);
		protected override string GetKeyPath() => "\\SOFTWARE\\JallaRel\\MyDAC\\";
		protected override string GetServerStoreName() => "Server";

		protected override void SaveInfoToRegistry(TRegistry Registry)
		{
			base.SaveInfoToRegistry(Registry);
			Registry.WriteString("Database", Connection.Database);
			if (Connection is TMyConnection)
				Registry.WriteInteger("Port", (Connection as TMyConnection).Port);
		}
		protected override void LoadInfoFromRegistry(TRegistry Registry)
		{
			base.LoadInfoFromRegistry(Registry);
			if (Registry.ValueExists("Database"))
				Connection.Database = Registry.ReadString("Database");
			if (Connection is TMyConnection && Registry.ValueExists("Port"))
				(Connection as TMyConnection).Port = Registry.ReadInteger("Port");
		}

		[Browsable(false)]
		public new TCustomMyConnection Connection => (TCustomMyConnection)base.Connection;
		[Browsable(true)]
		public string DatabaseLabel { get => FDatabaseLabel; set => FDatabaseLabel = value; }
		[Browsable(true)]
		public string PortLabel { get => FPortLabel; set => FPortLabel = value; }
		[Browsable(true), DefaultValue(true)]
		public bool ShowDatabase { get => FShowDatabase; set => FShowDatabase = value; }
		[Browsable(true), DefaultValue(true)]
		public bool ShowPort { get => FShowPort; set => FShowPort = value; }
	}

	/// <summary>Design-time access to TMyBackup's design-created flag, as TMyServerControlUtils gives TMyServerControl's.</summary>
	public class TMyBackupUtils
	{
		public class MetaTMyBackupUtils : __na21253d601aa31a4612b438b
		{
			public static MetaTMyBackupUtils __nb235c1e93c71e7796b98d39c = new MetaTMyBackupUtils();
			public MetaTMyBackupUtils() { FInstanceTypeHandle = typeof(TMyBackupUtils).TypeHandle; }
		}
		public static void SetDesignCreate(MetaTMyBackupUtils Self, TMyBackup Obj, bool Value) => Obj.FDesignCreate = Value;
		public static bool GetDesignCreate(MetaTMyBackupUtils Self, TMyBackup Obj) => Obj.FDesignCreate;
	}
}

namespace JallaRel.MyDac.Units
{
	/// <summary>Unit MyDacVcl: hands the connections its connect dialog as their default one.</summary>
	public sealed class MyDacVcl
	{
		public static TClass DefConnectDialogClass() => typeof(TMyConnectDialog);
		static MyDacVcl()
		{
			// DacVcl installs the connect-form procedure the dialog calls.
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DacVcl).TypeHandle);
			MyAccess.DefConnectDialogClassProc = DefConnectDialogClass;
		}
	}
}
