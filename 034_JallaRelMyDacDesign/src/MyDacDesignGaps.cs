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
