using System;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac.Design;
using Component = System.ComponentModel.Component;

// The namespaces the MyDAC editor units open; they declare nothing the editors call.
namespace JallaRel.MyDac.Design.Native { }
namespace JallaRel.Dac.Design.Native { }

namespace JallaRel.MyDac.Design
{
	// The class references the query and stored procedure editors name for the frames they add as tabs (the frames'
	// bodies are in MyMenu.cs).
	public partial class TMySPCallFrame
	{
		public new class Meta : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			public static Meta Instance = new Meta(typeof(TMySPCallFrame));
			public Meta(Type t) : base(t) { }
		}
	}

	public partial class TMyParamsFrame
	{
		public new class Meta : TDAParamsFrame.__n6612461db8282018ef4e69bf
		{
			public static Meta Instance = new Meta(typeof(TMyParamsFrame));
			public Meta(Type t) : base(t) { }
		}
	}

	// The designed controls of the editors (their form files are not in the tree), as in the DAC's editors.
	public partial class TMyEmbConParamsEditorForm
	{
		protected internal TMyEmbConnection FConnection;
		public TMemo Memo;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Memo = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "Memo" };
			Memo.OnChange = MemoChange;
		}
	}
}

namespace JallaRel.MyDac.Design.Units
{
	/// <summary>The dump editor's unit: nothing of its own to set up.</summary>
	public static class MyDumpEditor { }
	/// <summary>The server control editor's unit: nothing of its own to set up.</summary>
	public static class MyServerControlEditor { }
}

namespace JallaRel.MyDac.Design
{
	// The server control editor's form file (not in the tree): the tables page with its table names and the check,
	// repair, analyze and optimize controls, and the status, variables and process list pages, each a grid on the
	// editor's one data source; its class reference builds the form through its (owner, design rules) constructor.
	public partial class TMyServerControlEditorForm
	{
		protected internal TMyServerControl FServerControl;
		public TDataSource DataSource;
		public TTabSheet shTables, shStatus, shVariables, shProcessList;
		public TDBGrid DBGridTables, DBGridStatus, DBGridVariables, DBGridProcessList;
		public TComboBox cbTableNames;
		public TCheckBox cbCheckQuick, cbCheckFast, cbCheckChanged, cbCheckMedium, cbCheckExtended, cbQuick, cbExtended, cbUseFrm, cbFullProcessList;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			DataSource = new TDataSource(this) { Name = "DataSource" };
			TDBGrid Grid(TTabSheet Sheet, string Name) =>
				new TDBGrid(this) { Parent = Sheet, Name = Name, Align = TAlign.alClient, DataSource = DataSource };
			shTables = AddSheet("shTables", "Tables");
			var panel = new TPanel(this) { Parent = shTables, Name = "pnTables", Align = TAlign.alTop, Height = 110 };
			cbTableNames = new TComboBox(this) { Parent = panel, Name = "cbTableNames", Left = 8, Top = 8, Width = 300 };
			int left = 8;
			TCheckBox Box(string Name, string Caption, int Top)
			{
				var b = new TCheckBox(this) { Parent = panel, Name = Name, Caption = Caption, Left = left, Top = Top };
				left += 80;
				return b;
			}
			cbCheckQuick = Box("cbCheckQuick", "Quick", 36); cbCheckFast = Box("cbCheckFast", "Fast", 36);
			cbCheckChanged = Box("cbCheckChanged", "Changed", 36); cbCheckMedium = Box("cbCheckMedium", "Medium", 36);
			cbCheckExtended = Box("cbCheckExtended", "Extended", 36);
			left = 8;
			cbQuick = Box("cbQuick", "Quick", 60); cbExtended = Box("cbExtended", "Extended", 60); cbUseFrm = Box("cbUseFrm", "Use frm", 60);
			left = 8;
			foreach (var (name, caption, click) in new (string, string, TNotifyEvent)[] { ("btCheck", "Check", btCheckClick),
				("btRepair", "Repair", btRepairClick), ("btAnalyze", "Analyze", btAnalyzeClick), ("btOptimize", "Optimize", btOptimizeClick) })
			{
				new TButton(this) { Parent = panel, Name = name, Caption = caption, Left = left, Top = 84 }.OnClick = click;
				left += 80;
			}
			DBGridTables = Grid(shTables, "DBGridTables");
			shStatus = AddSheet("shStatus", "Status");
			DBGridStatus = Grid(shStatus, "DBGridStatus");
			shVariables = AddSheet("shVariables", "Variables");
			DBGridVariables = Grid(shVariables, "DBGridVariables");
			shProcessList = AddSheet("shProcessList", "Process List");
			var bar = new TPanel(this) { Parent = shProcessList, Name = "pnProcessList", Align = TAlign.alTop, Height = 32 };
			cbFullProcessList = new TCheckBox(this) { Parent = bar, Name = "cbFullProcessList", Caption = "Full", Left = 8, Top = 8 };
			new TButton(this) { Parent = bar, Name = "btKill", Caption = "Kill", Left = 100, Top = 4 }.OnClick = btKillClick;
			new TButton(this) { Parent = bar, Name = "btRefreshPL", Caption = "Refresh", Left = 180, Top = 4 }.OnClick = btRefreshPLClick;
			DBGridProcessList = Grid(shProcessList, "DBGridProcessList");
			PageControl.ActivePage = shTables;
			cbTableNames.OnExit = cbTableNamesExit;
			cbTableNames.OnDropDown = cbTableNamesDropDown;
			cbFullProcessList.OnClick = cbFullProcessListClick;
			OnClose = FormClose;
		}

		public class Meta : TCRTabEditorForm.TCRTabEditorFormClass
		{
			public static new Meta Instance = new Meta();
			public Meta() { FInstanceTypeHandle = typeof(TMyServerControlEditorForm).TypeHandle; }
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				new TMyServerControlEditorForm(Owner, (TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f)CRDesignUtilsClass);
		}
	}
}

namespace JallaRel.MyDac.Design
{
	public partial class TMyNamesForm
	{
		public TMyNamesForm(Component Owner, TDADesignUtilsAlias.k DADesignUtilsClass) : base(Owner, DADesignUtilsClass) { }
	}

	// The dump editor's form file (not in the tree): the object and option check boxes over the DAC dump editor's controls.
	public partial class TMyDumpEditorForm
	{
		public TCheckBox cbDatabase, cbUsers, cbTables, cbStoredProcs, cbData;
		public TCheckBox cbAddDrop, cbAddLock, cbCompleteInsert, cbDelayedIns, cbDisableKeys, cbUseExtSyntax;
		public TComboBox cbStoredProcNames;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			var objects = new TGroupBox(this) { Parent = this, Name = "gbObjects", Caption = "Objects", Align = TAlign.alRight, Width = 160 };
			var options = new TGroupBox(this) { Parent = this, Name = "gbOptions", Caption = "Options", Align = TAlign.alRight, Width = 160 };
			TCheckBox Box(TGroupBox Parent, string Name, string Caption) =>
				new TCheckBox(this) { Parent = Parent, Name = Name, Caption = Caption, Left = 8, Top = 20 * (Parent.NativeControl.Controls.Count + 1) };
			cbDatabase = Box(objects, "cbDatabase", "Database");
			cbUsers = Box(objects, "cbUsers", "Users");
			cbTables = Box(objects, "cbTables", "Tables");
			cbStoredProcs = Box(objects, "cbStoredProcs", "Stored procedures");
			cbData = Box(objects, "cbData", "Data");
			cbAddDrop = Box(options, "cbAddDrop", "Add DROP");
			cbAddLock = Box(options, "cbAddLock", "Add LOCK");
			cbCompleteInsert = Box(options, "cbCompleteInsert", "Complete INSERT");
			cbDelayedIns = Box(options, "cbDelayedIns", "Delayed INSERT");
			cbDisableKeys = Box(options, "cbDisableKeys", "Disable keys");
			cbUseExtSyntax = Box(options, "cbUseExtSyntax", "Extended syntax");
			new TLabel(this) { Parent = this, Name = "lbStoredProcNames", Caption = "Stored Procedures", Left = 8, Top = 60 };
			cbStoredProcNames = new TComboBox(this) { Parent = this, Name = "cbStoredProcNames", Left = 100, Top = 56 };
			foreach (var cb in new[] { cbDatabase, cbUsers, cbTables, cbStoredProcs, cbData }) cb.OnClick = cbTablesClick;
			cbStoredProcNames.OnChange = cbStoredProcNamesChange;
			cbStoredProcNames.OnDropDown = cbTableNamesDropDown;
		}
	}
}

namespace JallaRel.MyDac.Design
{
	// The connection editor's form file (not in the tree): the port, database, direct and embedded controls over the DAC
	// connection editor's, the existing-connection box and the embedded server's parameters page.
	public partial class TMyConnectionEditorForm
	{
		public TLabel lbPort, lbExisting;
		public TEdit edPort;
		public TComboBox edDatabase, cbExisting;
		public TCheckBox cbDirect, cbEmbedded;
		public TPanel Panel;
		public TTabSheet shConnect, shEmbParams;
		public TEdit edBaseDir, edDataDir, edCharsetsDir, edTempDir, edLanguage, edBinaryLog, edBinaryLogIndex;
		public TCheckBox cbSkipInnoDB, cbSkipGrantTables, cbFlush, cbLogShortFormat, cbInnoDBSafeBinLog;
		/// <summary>The design rules the editor was opened with, as the embedded parameters editor takes them.</summary>
		protected internal TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f FDADesignUtilsClass => DADesignUtilsClass as TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shConnect = tbConnection;
			Panel = new TPanel(this) { Parent = tbConnection, Name = "Panel", Left = 8, Top = 280, Width = 300, Height = 40 };
			lbExisting = new TLabel(this) { Parent = tbConnection, Name = "lbExisting", Caption = "Existing", Left = 320, Top = 100 };
			cbExisting = new TComboBox(this) { Parent = tbConnection, Name = "cbExisting", Left = 320, Top = 116 };
			lbPort = new TLabel(this) { Parent = GroupBox1, Name = "lbPort", Caption = "Port", Left = 8, Top = 136 };
			edPort = new TEdit(this) { Parent = GroupBox1, Name = "edPort", Left = 100, Top = 132 };
			Label3.Caption = "Database";
			edDatabase = new TComboBox(this) { Parent = GroupBox1, Name = "edDatabase", Left = 100, Top = 104 };
			cbDirect = new TCheckBox(this) { Parent = tbConnection, Name = "cbDirect", Caption = "Direct", Left = 8, Top = 216 };
			cbEmbedded = new TCheckBox(this) { Parent = tbConnection, Name = "cbEmbedded", Caption = "Embedded", Left = 8, Top = 240 };
			var btAdvanced = new TButton(this) { Parent = tbConnection, Name = "btAdvanced", Caption = "Advanced...", Left = 150, Top = 236 };
			btAdvanced.OnClick = btAdvancedClick;
			shEmbParams = new TTabSheet(this) { PageControl = PageControl, Name = "shEmbParams", Caption = "Embedded Server Params" };
			int top = 8;
			TEdit Edit(string Name, string Caption)
			{
				new TLabel(this) { Parent = shEmbParams, Caption = Caption, Left = 8, Top = top + 4 };
				var e = new TEdit(this) { Parent = shEmbParams, Name = Name, Left = 120, Top = top };
				top += 28;
				return e;
			}
			TCheckBox Box(string Name, string Caption)
			{
				var b = new TCheckBox(this) { Parent = shEmbParams, Name = Name, Caption = Caption, Left = 8, Top = top };
				top += 22;
				return b;
			}
			edBaseDir = Edit("edBaseDir", "Base dir");
			edDataDir = Edit("edDataDir", "Data dir");
			edCharsetsDir = Edit("edCharsetsDir", "Charsets dir");
			edTempDir = Edit("edTempDir", "Temp dir");
			edLanguage = Edit("edLanguage", "Language");
			edBinaryLog = Edit("edBinaryLog", "Binary log");
			edBinaryLogIndex = Edit("edBinaryLogIndex", "Binary log index");
			cbSkipInnoDB = Box("cbSkipInnoDB", "Skip InnoDB");
			cbSkipGrantTables = Box("cbSkipGrantTables", "Skip grant tables");
			cbFlush = Box("cbFlush", "Flush");
			cbLogShortFormat = Box("cbLogShortFormat", "Log short format");
			cbInnoDBSafeBinLog = Box("cbInnoDBSafeBinLog", "InnoDB safe binlog");
			edPort.OnExit = edPortExit;
			edPort.OnChange = edPortChange;
			edDatabase.OnDropDown = edDatabaseDropDown;
			edDatabase.OnExit = edDatabaseExit;
			cbDirect.OnClick = cbDirectClick;
			cbEmbedded.OnClick = cbEmbeddedClick;
			cbExisting.OnChange = cbExistingChange;
		}
	}
}

namespace JallaRel.MyDac.Design
{
	// The class references under the names the menu and the component editors spell.
	public partial class TMyDesignUtilsAlias
	{
		public class f : MetaClass { public static f bo = new f(); }
		public static class Instance { public static f ClassRef => f.bo; }
		public static class MetaTMyDesignUtilsAlias { public static f Instance => f.bo; }
	}

	// The class reference of the database tools service the MySQL design rules ask the tools for: the tools' MySQL
	// service stands in their JallaRel.DbTools namespace, as the Oracle one does (040).
	internal class TMyDBToolsServiceClass : TCustomDBToolsService.m
	{
		public static readonly TMyDBToolsServiceClass Instance = new TMyDBToolsServiceClass();
		protected internal override string GetNamespace() => "JallaRel.DbTools";
		protected internal override bool UseNewRegPath() => false;
	}
	public partial class TMyMenu
	{
		public class b : TDAProductMenu.__nebf931d6606381819081a1cb { }
		bool Disposed_;
	}
}
