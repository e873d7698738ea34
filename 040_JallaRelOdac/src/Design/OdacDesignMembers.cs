// The Oracle design package's class references under the names the editors spell, and the members their
// design classes must have, written from their callers and the DAC design base they derive from.
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.Odac.Design
{
	public partial class TOraDesignUtilsAlias
	{
		// The class reference of the Oracle design rules under the name the component editors and the class methods
		// (DivConnStr, MakeConnStr) take; e (JallaRel.Odac.Design.OraDesignUtils.cs) derives from it.
		public class MetaTOraDesignUtilsAlias : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f
		{
			public static MetaTOraDesignUtilsAlias Instance => e.ch;
		}
		public class __TOraDesignUtilsClass { public static MetaTOraDesignUtilsAlias TypeInstance => e.ch; }
		public partial class e
		{
			public static e ch;
			public static e ci => ch;
		}
	}

	public partial class TOraSessionEditorForm
	{
		public TLabel lbHome, lbSID, lbExisting;
		public TComboBox edHome, edSID, edPort, edHost, cbExisting;
		public TCheckBox cbDirect, cbDetail;
		public TPanel Panel;
		public TImage imPeng;
		public TButton btDesigner, btExplorer;

		public partial class __TOraSessionEditorFormClass { public static __TOraSessionEditorFormClass TypeInstance; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			// The home (or, in detail mode, the port) below the server; the host, port and SID boxes of the detail mode
			// stand where the server and home boxes stand.
			lbHome = new TLabel(this) { Parent = GroupBox1, Name = "lbHome", Caption = "Home", Left = 8, Top = 136 };
			edHome = new TComboBox(this) { Parent = GroupBox1, Name = "edHome", Left = 100, Top = 132 };
			edHome.Items.Add("Default");
			edHost = new TComboBox(this) { Parent = GroupBox1, Name = "edHost", Left = 100, Top = 76, Visible = false };
			edPort = new TComboBox(this) { Parent = GroupBox1, Name = "edPort", Left = 100, Top = 132, Visible = false };
			lbSID = new TLabel(this) { Parent = GroupBox1, Name = "lbSID", Caption = "SID", Left = 8, Top = 164, Visible = false };
			edSID = new TComboBox(this) { Parent = GroupBox1, Name = "edSID", Left = 100, Top = 160, Visible = false };
			lbExisting = new TLabel(this) { Parent = tbConnection, Name = "lbExisting", Caption = "Existing connection", Left = 8, Top = 220 };
			cbExisting = new TComboBox(this) { Parent = tbConnection, Name = "cbExisting", Left = 120, Top = 216 };
			Panel = new TPanel(this) { Parent = tbConnection, Name = "Panel", Left = 320, Top = 100, Width = 100, Height = 80 };
			imPeng = new TImage(this) { Parent = Panel, Name = "imPeng", Align = TAlign.alClient };
			cbDirect = new TCheckBox(this) { Parent = tbConnection, Name = "cbDirect", Caption = "Direct", Left = 8, Top = 244 };
			cbDetail = new TCheckBox(this) { Parent = tbConnection, Name = "cbDetail", Caption = "Detail", Left = 100, Top = 244 };
			btDesigner = new TButton(this) { Parent = shInfo, Name = "btDesigner", Caption = "Designer...", Align = TAlign.alBottom };
			btExplorer = new TButton(this) { Parent = shInfo, Name = "btExplorer", Caption = "Explorer...", Align = TAlign.alBottom };
			edHome.OnChange = edHomeChange;
			edHost.OnChange = edHostChange;
			edPort.OnChange = edHostChange;
			edSID.OnChange = edHostChange;
			cbExisting.OnChange = cbExistingChange;
			cbDirect.OnClick = cbDirectClick;
			cbDetail.OnClick = cbDetailClick;
			btDesigner.OnClick = btDesignerClick;
			btExplorer.OnClick = btExplorerClick;
		}
	}

	// The class reference of the database tools service the Oracle design rules ask the tools for: the tools' Oracle
	// service stands in their JallaRel.DbTools namespace (JallaRel.DbTools.Oracle.OracleDbToolsService). The DAC's
	// service class (TDBToolsService) is not built, so the reference makes none (the base factory's null).
	internal class TOraDBToolsServiceClass : TCustomDBToolsService.m
	{
		public static readonly TOraDBToolsServiceClass Instance = new TOraDBToolsServiceClass();
		protected internal override string GetNamespace() => "JallaRel.DbTools";
		protected internal override bool UseNewRegPath() => false;
	}

	// The editor forms' class references under the names the component editors pass to AddVerb.
	public partial class TOraSessionEditorForm { public static class MetaTOraSessionEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => __TOraSessionEditorFormClass.TypeInstance; } }
	public partial class TOraQueryEditorForm { public static class MetaTOraQueryEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => TOraQueryEditorFormMeta.ClassRef; } }
	public partial class TSmartQueryEditorForm { public static class MetaTSmartQueryEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => TSmartQueryEditorFormMeta.ClassRef; } }
	public partial class TOraTableEditorForm { public static class MetaTOraTableEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => TOraTableEditorFormMeta.ClassRef; } }
	public partial class TOraStoredProcEditorForm { public static class MetaTOraStoredProcEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => TOraStoredProcEditorFormMeta.ClassRef; } }
	public partial class TOraSQLEditorForm { public static class MetaTOraSQLEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => cn ?? new MetaClass(); } }
	public partial class TOraUpdateSQLEditorForm { public static class MetaTOraUpdateSQLEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => __TOraUpdateSQLEditorFormClass.TypeInstance; } }
	public partial class TOraErrorHandlerEditorForm
	{
		public static class MetaTOraErrorHandlerEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => __TOraErrorHandlerEditorFormClass.TypeInstance; }
		public partial class __TOraErrorHandlerEditorFormClass { public static __TOraErrorHandlerEditorFormClass TypeInstance; }
		// The handler edited, and the query showing its table's rows in the grid page.
		protected internal TOraErrorHandler FErrorHandler;
		protected internal TSmartQuery FQuery;
		public TPageControl PageControl;
		public TTabSheet shGrid, shMemo;
		public TDataSource DataSource;
		public TMemo Memo;
		public TButton btActive;
		public TPanel BtnPanel;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			BtnPanel = (TPanel)FindComponent("BtnPanel");
			PageControl = new TPageControl(this) { Parent = this, Align = TAlign.alClient, Name = "PageControl" };
			shGrid = new TTabSheet(this) { PageControl = PageControl, Name = "shGrid", Caption = "Grid" };
			shMemo = new TTabSheet(this) { PageControl = PageControl, Name = "shMemo", Caption = "Script" };
			DataSource = new TDataSource(this) { Name = "DataSource" };
			Memo = new TMemo(this) { Parent = shMemo, Align = TAlign.alClient, Name = "Memo" };
			btActive = new TButton(this) { Parent = shGrid, Name = "btActive", Caption = "Open", Align = TAlign.alBottom };
			var btCreateTable = new TButton(this) { Parent = shGrid, Name = "btCreateTable", Caption = "Create Table", Align = TAlign.alBottom };
			var btGenerateScript = new TButton(this) { Parent = shGrid, Name = "btGenarateScript", Caption = "Generate Script", Align = TAlign.alBottom };
			var btCloseMemo = new TButton(this) { Parent = shMemo, Name = "btCloseMemo", Caption = "Close", Align = TAlign.alBottom };
			btActive.OnClick = btActiveClick;
			btCreateTable.OnClick = btCreateTableClick;
			btGenerateScript.OnClick = btGenarateScriptClick;
			btCloseMemo.OnClick = btCloseMemoClick;
			FormCreate(this);
		}
	}

	public partial class TOraSessionEditorUtils
	{
		// The class reference the session editor passes to its class methods.
		public class t : __na21253d601aa31a4612b438b
		{
			public static t Instance = new t();
			public t() : base(typeof(TOraSessionEditorUtils)) { }
		}
		public class __TOraSessionEditorUtilsClass { public static t TypeInstance => t.Instance; }
	}

	// The class references of the frames and forms under the names the editors spell (AddTab, the factories).
	public partial class TOraQueryOptionsFrame
	{
		public class TOraQueryOptionsFrameMeta : TCRFrame.__nc7acfba27065a07c3158605c
		{
			public static TOraQueryOptionsFrameMeta ClassRef = new TOraQueryOptionsFrameMeta(typeof(TOraQueryOptionsFrame));
			public TOraQueryOptionsFrameMeta(Type t) : base(t) { }
		}
	}
	public partial class TSmartQueryOptionsFrame
	{
		public class TSmartQueryOptionsFrameMeta : TOraQueryOptionsFrame.TOraQueryOptionsFrameMeta
		{
			public static new TSmartQueryOptionsFrameMeta ClassRef = new TSmartQueryOptionsFrameMeta(typeof(TSmartQueryOptionsFrame));
			public TSmartQueryOptionsFrameMeta(Type t) : base(t) { }
		}
	}
	public partial class TOraSQLGeneratorFrame
	{
		protected internal bool Disposed_;
		public class TOraSQLGeneratorFrameMeta : TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4
		{
			public static TOraSQLGeneratorFrameMeta ClassRef = new TOraSQLGeneratorFrameMeta(typeof(TOraSQLGeneratorFrame));
			public TOraSQLGeneratorFrameMeta(Type t) : base(t) { }
		}
		public class __TOraSQLGeneratorFrameClass { public static TOraSQLGeneratorFrameMeta TypeInstance => TOraSQLGeneratorFrameMeta.ClassRef; }
	}

	// The Oracle params and stored procedure call frames (src/JallaRel.Odac.Design.OraParamsFrame.cs, .OraSPCallFrame.cs)
	// stand on a params frame of another generation (FDataTypeInfos, StoreItemValue, ShowAllProc), not the DAC's built
	// one; they are left out, and the frames are the DAC's own until then.
	public partial class TOraParamsFrame : TDAParamsFrame
	{
		public TOraParamsFrame(Component AOwner) : base(AOwner) { }
		public class TOraParamsFrameMeta : TDAParamsFrame.__n6612461db8282018ef4e69bf
		{
			public static TOraParamsFrameMeta ClassRef = new TOraParamsFrameMeta(typeof(TOraParamsFrame));
			public TOraParamsFrameMeta(Type t) : base(t) { }
		}
		public class d : TOraParamsFrameMeta { public static d ch = new d(); public d() : base(typeof(TOraParamsFrame)) { } }
	}
	public partial class TOraSPCallFrame : TDASPCallFrame
	{
		public TOraSPCallFrame(Component AOwner) : base(AOwner) { }
		public class TOraSPCallFrameMeta : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			public static TOraSPCallFrameMeta ClassRef = new TOraSPCallFrameMeta(typeof(TOraSPCallFrame));
			public TOraSPCallFrameMeta(Type t) : base(t) { }
		}
		public class b : TOraSPCallFrameMeta { public static b cf = new b(); public b() : base(typeof(TOraSPCallFrame)) { } }
	}

	public partial class TOraQueryEditorForm
	{
		public partial class TOraQueryEditorFormMeta { public static TOraQueryEditorFormMeta ClassRef; }
		public TTabSheet shOptions;
		public TButton btDesigner, btBuilder;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shOptions = AddSheet("shOptions", "Options");
			btDesigner = new TButton(this) { Parent = this, Name = "btDesigner", Caption = "Designer...", Align = TAlign.alBottom };
			btBuilder = new TButton(this) { Parent = this, Name = "btBuilder", Caption = "Query Builder...", Align = TAlign.alBottom };
			btDesigner.OnClick = btDesignerClick;
			btBuilder.OnClick = btBuilderClick;
		}
	}
	public partial class TSmartQueryEditorForm
	{
		public partial class TSmartQueryEditorFormMeta { public static new TSmartQueryEditorFormMeta ClassRef; }
	}
	public partial class TOraStoredProcEditorForm
	{
		public partial class TOraStoredProcEditorFormMeta { public static TOraStoredProcEditorFormMeta ClassRef; }
	}
	public partial class TOraTableEditorForm
	{
		public partial class TOraTableEditorFormMeta { public static TOraTableEditorFormMeta ClassRef; }
		public TComboBox cbKeyFields;
		public TCheckBox cbAllTables;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			new TLabel(this) { Parent = this, Name = "lbKeyFields", Caption = "Key Fields", Left = 8, Top = 120 };
			cbKeyFields = new TComboBox(this) { Parent = this, Name = "cbKeyFields", Left = 100, Top = 116 };
			cbAllTables = new TCheckBox(this) { Parent = this, Name = "cbAllTables", Caption = "All Tables", Left = 260, Top = 4 };
			cbKeyFields.OnExit = cbKeyFieldsExit;
			cbKeyFields.OnDropDown = cbKeyFieldsDropDown;
			cbAllTables.OnClick = cbAllTablesClick;
		}
	}
	public partial class TOraSQLEditorForm
	{
		public static TOraSQLEditorForm.MetaClass cn;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			btDesigner = new TButton(this) { Parent = this, Name = "btDesigner", Caption = "Designer...", Align = TAlign.alBottom };
			btDesigner.OnClick = btDesignerClick;
		}
	}
	public partial class TOraSPScriptEditor
	{
		public static MetaClass co;
		// The generated script and the session of the query editor that opened this one, which runs it.
		protected internal string FSQL;
		protected internal TOraSession FSession;
		public TButton btOk;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			meScript = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "meScript" };
			btOk = (TButton)FindComponent("btOK");
		}
	}
	public partial class TOraUpdateSQLEditorForm
	{
		public partial class __TOraUpdateSQLEditorFormClass { public static __TOraUpdateSQLEditorFormClass TypeInstance; }
	}
}

namespace JallaRel.Odac.Design.Units
{
	// Units whose initialization the editors run; they declare nothing else that is called.
	public static class OraQueryEditor { }
	public static class SmartQueryEditor { }
	public static class OraSPScriptEditor { }
	public static class OraParamsFrame { }
	public static class OraSPCallFrame { }
	public static class OraTableSQLFrame { }
	public static class OraSQLGeneratorFrame { }
}

namespace JallaRel.Dac.Design.Units
{
	// Units of the DAC design package whose initialization the Oracle editors run; the DAC package declares no class
	// for them (they declare nothing that is called). CRFrame, DAParamsFrame and DASPCallFrame are the DAC design
	// package's own (004's DesignUnits.cs, the lower part), so the editors run those.
	internal static class DAStoredProcEditor { }
	internal static class DASQLFrame { }
	internal static class DAMacrosFrame { }
	internal static class DAUpdateSQLFrame { }
	internal static class DASQLGeneratorFrame { }
	internal static class DATableSQLFrame { }
	internal static class DBToolsIntf { }
}

namespace Borland.Vcl.Units
{
	// The tool window unit the error handler editor's unit initializes; the VCL stand-in has no class for it.
	internal static class ToolWin { }
}

namespace JallaRel.Odac.Design
{
	// The class references under the names the registration (Units/JallaRel.Odac.Design.cs) spells: X.MetaClass.Instance.
	public partial class TOraDesignUtilsAlias { public static class MetaClass { public static TCRDesignUtilsAlias.h Instance => MetaTOraDesignUtilsAlias.Instance; } }
	public partial class TDequeueOptionsWaitTimeoutEditor { public static class MetaClass { public static TClass Instance => typeof(TDequeueOptionsWaitTimeoutEditor); } }
	public partial class TOraDataSetKeySequenceEditor { public static class MetaClass { public static TClass Instance => typeof(TOraDataSetKeySequenceEditor); } }
	public partial class TOraErrorHandlerEditor { public static class MetaClass { public static TClass Instance => typeof(TOraErrorHandlerEditor); } }
	public partial class TOraPackageEditor { public static class MetaClass { public static TClass Instance => typeof(TOraPackageEditor); } }
	public partial class TOraPackageNameEditor { public static class MetaClass { public static TClass Instance => typeof(TOraPackageNameEditor); } }
	public partial class TOraQueryEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueryEditor); } }
	public partial class TOraQueueAdminEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueAdminEditor); } }
	public partial class TOraQueueAdminQueueTableNameEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueAdminQueueTableNameEditor); } }
	public partial class TOraQueueAdminRetentionTimeEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueAdminRetentionTimeEditor); } }
	public partial class TOraQueueNameEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueNameEditor); } }
	public partial class TOraQueueTableEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueTableEditor); } }
	public partial class TOraQueueTableNameEditor { public static class MetaClass { public static TClass Instance => typeof(TOraQueueTableNameEditor); } }
	public partial class TOraSQLEditor { public static class MetaClass { public static TClass Instance => typeof(TOraSQLEditor); } }
	public partial class TOraScriptEditor { public static class MetaClass { public static TClass Instance => typeof(TOraScriptEditor); } }
	public partial class TOraSessionEditor { public static class MetaClass { public static TClass Instance => typeof(TOraSessionEditor); } }
	public partial class TOraSessionOptionsCharsetEditor { public static class MetaClass { public static TClass Instance => typeof(TOraSessionOptionsCharsetEditor); } }
	public partial class TOraStoredProcEditor { public static class MetaClass { public static TClass Instance => typeof(TOraStoredProcEditor); } }
	public partial class TOraTableEditor { public static class MetaClass { public static TClass Instance => typeof(TOraTableEditor); } }
	public partial class TOraTableKeyFieldsEditor { public static class MetaClass { public static TClass Instance => typeof(TOraTableKeyFieldsEditor); } }
	public partial class TOraTraceMaxTraceFileSizeEditor { public static class MetaClass { public static TClass Instance => typeof(TOraTraceMaxTraceFileSizeEditor); } }
	public partial class TOraUpdateSQLEditor { public static class MetaClass { public static TClass Instance => typeof(TOraUpdateSQLEditor); } }
	public partial class TQueueMessagePropertiesDelayEditor { public static class MetaClass { public static TClass Instance => typeof(TQueueMessagePropertiesDelayEditor); } }
	public partial class TQueueMessagePropertiesExpirationEditor { public static class MetaClass { public static TClass Instance => typeof(TQueueMessagePropertiesExpirationEditor); } }
	public partial class TSmartQueryEditor { public static class MetaClass { public static TClass Instance => typeof(TSmartQueryEditor); } }
	public partial class TSmartQueryKeyFieldsEditor { public static class MetaClass { public static TClass Instance => typeof(TSmartQueryKeyFieldsEditor); } }
	public partial class TOraSessionEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraSessionEditorForm.Instance; } }
	public partial class TOraQueryEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraQueryEditorForm.Instance; } }
	public partial class TSmartQueryEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTSmartQueryEditorForm.Instance; } }
	public partial class TOraTableEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraTableEditorForm.Instance; } }
	public partial class TOraStoredProcEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraStoredProcEditorForm.Instance; } }
	public partial class TOraUpdateSQLEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraUpdateSQLEditorForm.Instance; } }
	public partial class TOraErrorHandlerEditorForm { public static class MetaClass { public static TCREditorForm.MetaTCREditorForm Instance => MetaTOraErrorHandlerEditorForm.Instance; } }
}

namespace JallaRel.Odac.Design
{
	// The PL/SQL table parameter value editor's form file (not in the tree): its state fields, class reference instance
	// and designed controls (the value grid with its null and edit buttons).
	public partial class TTableParamValueEditor
	{
		protected internal bool[] FNulls;
		protected internal string FLastEditText;
		protected internal ushort FDataType;
		public static MetaClass cg;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			sgValues = new TStringGrid(this) { Parent = this, Align = TAlign.alClient, Name = "sgValues", ColCount = 2 };
			btNull = new TButton(this) { Parent = this, Name = "btNull", Caption = "N", Width = 16, Height = 16 };
			btEdit = new TButton(this) { Parent = this, Name = "btEdit", Caption = "...", Width = 16, Height = 16 };
			btNull.OnClick = btNullClick;
			btEdit.OnClick = btEditClick;
		}
	}
}

namespace JallaRel.Odac.Design.Units
{
	// The unit the table parameter editor's unit initializes; it declares nothing that is called.
	internal static class OraParamArrayValueEditor { }
}

namespace JallaRel.Odac.Design
{
	// The about box's form file (not in the tree): its designed controls, built before it is first shown, and the events
	// wired to them.
	public partial class TOdacAboutForm
	{
		public override TModalResult ShowModal()
		{
			if (OKBtn == null) CreateFormControls();
			return base.ShowModal();
		}

		void CreateFormControls()
		{
			Caption = "About ODAC";
			OnShow = FormShow;
			TLabel Label(string Name, string Text, int Left, int Top, TNotifyEvent Click = null) =>
				new TLabel(this) { Parent = this, Name = Name, Caption = Text, Left = Left, Top = Top, OnClick = Click };
			Image1 = new TImage(this) { Parent = this, Name = "Image1", Left = 8, Top = 8 };
			Label1 = Label("Label1", "ODAC", 112, 8);
			lbVersion = Label("lbVersion", "", 112, 32);
			lbIDE = Label("lbIDE", "", 112, 32);
			lbEdition = Label("lbEdition", "", 112, 56);
			Bevel1 = new TBevel(this) { Parent = this, Name = "Bevel1", Left = 8, Top = 80, Width = 320, Height = 2 };
			lbWeb = Label("lbWeb", "www.vendor.example/odac", 112, 96, lbWebClick);
			lbMail = Label("lbMail", "odac@vendor.example", 112, 120, lbMailClick);
			lbForum = Label("lbForum", "vendor.example/forums", 112, 144, lbForumClick);
			Label7 = Label("Label7", "OraTools", 8, 168);
			lbOraToolsVer = Label("lbOraToolsVer", "", 112, 168);
			Label8 = Label("Label8", "DBMonitor", 8, 192);
			lblDBMonitorVer = Label("lblDBMonitorVer", "", 112, 192);
			lblDeveloperTools = Label("lblDeveloperTools", "Developer Tools", 8, 216);
			lblDeveloperToolsVer = Label("lblDeveloperToolsVer", "", 112, 216);
			Bevel2 = new TBevel(this) { Parent = this, Name = "Bevel2", Left = 8, Top = 240, Width = 320, Height = 2 };
			OKBtn = new TButton(this) { Parent = this, Name = "OKBtn", Caption = "OK", Left = 248, Top = 252, ModalResult = TModalResult.mrOk };
		}
	}
}
