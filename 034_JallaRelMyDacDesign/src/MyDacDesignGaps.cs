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
	// The frames the query and stored procedure editors add as tabs, with their class references. Their bodies (the MySQL
	// data types, the call generator) stand in MyMenu.cs, left out with the menu (TMyBuilder): the frames are the DAC's
	// own until then; drop these when MyMenu.cs builds.
	[TUnitName("JallaRel.MyDac.Design.MySPCallFrame")]
	public class TMySPCallFrame : TDASPCallFrame
	{
		public TMySPCallFrame(Component AOwner) : base(AOwner) { }
		public new class Meta : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			public static Meta Instance = new Meta(typeof(TMySPCallFrame));
			public Meta(Type t) : base(t) { }
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyParamsFrame")]
	public class TMyParamsFrame : TDAParamsFrame
	{
		public TMyParamsFrame(Component AOwner) : base(AOwner) { }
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
	public static class MyConnectionEditor { }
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
