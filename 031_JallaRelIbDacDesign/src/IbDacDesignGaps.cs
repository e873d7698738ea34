using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design;
using JallaRel.IbDac;
using Component = System.ComponentModel.Component;

namespace JallaRel.IbDac.Design.Units
{
	/// <summary>The parameters of a transaction isolation level as a bit set: bit i stands for IBCTransactionEditor.ParamConstNames[i].</summary>
	[System.Flags]
	public enum ISOLATION_LEVELS : byte { }

	// Units whose initialization the editors run; they declare nothing else that is called.
	public static class IBCDesignUtils { }
	public static class IBCQueryEditor { }
	public static class IBCTableEditor { }
	public static class IBCStoredProcEditor { }
	public static class IBCUpdateSQLEditor { }
	// The IBCDesign unit's registration (Units/JallaRel.IbDac.Design.cs) is left out (its class references are declared
	// nowhere): its unit class stands here until then; drop it when that file builds.
	public sealed class IBCDesign { }
}

namespace JallaRel.IbDac.Design
{
	// The class references under the short names the editors pass to AddTab, and their instances.
	public partial class TIBCSPCallFrame
	{
		// TIBCSPCallFrame.cs (another generation's stored procedure call frame) is left out: the frame is the DAC's own until then.
		public TIBCSPCallFrame(Component AOwner) : base(AOwner) { }
		public partial class MetaTIBCSPCallFrame { public static MetaTIBCSPCallFrame bh; }
		public class f : MetaTIBCSPCallFrame { }
	}
	public partial class TIBCParamsFrame
	{
		public partial class MetaTIBCParamsFrame { public static MetaTIBCParamsFrame bi; }
		public class g : MetaTIBCParamsFrame { }
	}
	public partial class TIBCSQLGeneratorFrame
	{
		public partial class MetaTIBCSQLGeneratorFrame { public static MetaTIBCSQLGeneratorFrame bk; }
		public class i : MetaTIBCSQLGeneratorFrame { }
	}
	public partial class TIBCDesignUtils
	{
		public partial class MetaTIBCDesignUtils { public static MetaTIBCDesignUtils br; }
	}
	public partial class TIBCUpdateSQLEditorForm
	{
		public partial class MetaTIBCUpdateSQLEditorForm { public static MetaTIBCUpdateSQLEditorForm bo; }
	}

	// The designed controls of the editors (their form files are not in the tree), as in the DAC's editors.
	public partial class TIBCTransactionEditorForm
	{
		protected internal TIBCTransaction FTransaction;
		protected internal bool FInInit;
		public TComboBox edIsolationLevel;
		public TMemo meParams;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			edIsolationLevel = new TComboBox(this) { Parent = this, Align = TAlign.alTop, Name = "edIsolationLevel" };
			meParams = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "meParams" };
			edIsolationLevel.OnChange = edIsolationLevelChange;
			meParams.OnChange = meParamsChange;
		}
	}

	public partial class TIBCTableEditorForm
	{
		public TComboBox edKeyFields;
		public TCheckBox chbSystem;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			new TLabel(this) { Parent = this, Name = "lbKeyFields", Caption = "Key Fields", Left = 8, Top = 120 };
			edKeyFields = new TComboBox(this) { Parent = this, Name = "edKeyFields", Left = 100, Top = 116 };
			chbSystem = new TCheckBox(this) { Parent = this, Name = "chbSystem", Caption = "System", Left = 260, Top = 4 };
			edKeyFields.OnExit = edKeyFieldsExit;
			chbSystem.OnClick = chbSystemClick;
		}
	}

	public partial class TIBCConnectionEditorForm
	{
		// The protocol of each server of the server list, by the list's index.
		protected internal int[] FProtocols;
		protected internal int FCurrItemIndex;
		protected internal string FCurrItemText, FDataBaseText;
		public TTabSheet shOptions;
		public TLabel lbDatabase, lbProtocol, lbRole, lbCharset, lbClientLibrary;
		public TComboBox edDatabase, edProtocol, edCharset;
		public TEdit edRole, edClientLibrary;
		public TButton btClientLibrary;
		public TGroupBox gbParams;
		public TMemo meParams;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			lbDatabase = new TLabel(this) { Parent = GroupBox1, Name = "lbDatabase", Caption = "Database", Left = 8, Top = 108 };
			edDatabase = new TComboBox(this) { Parent = GroupBox1, Name = "edDatabase", Left = 100, Top = 104 };
			lbProtocol = new TLabel(this) { Parent = GroupBox1, Name = "lbProtocol", Caption = "Protocol", Left = 8, Top = 136 };
			edProtocol = new TComboBox(this) { Parent = GroupBox1, Name = "edProtocol", Left = 100, Top = 132 };
			shOptions = new TTabSheet(this) { PageControl = PageControl, Name = "shOptions", Caption = "Options" };
			lbRole = new TLabel(this) { Parent = shOptions, Name = "lbRole", Caption = "Role", Left = 8, Top = 12 };
			edRole = new TEdit(this) { Parent = shOptions, Name = "edRole", Left = 100, Top = 8 };
			lbCharset = new TLabel(this) { Parent = shOptions, Name = "lbCharset", Caption = "Charset", Left = 8, Top = 40 };
			edCharset = new TComboBox(this) { Parent = shOptions, Name = "edCharset", Left = 100, Top = 36 };
			lbClientLibrary = new TLabel(this) { Parent = shOptions, Name = "lbClientLibrary", Caption = "Client Library", Left = 8, Top = 68 };
			edClientLibrary = new TEdit(this) { Parent = shOptions, Name = "edClientLibrary", Left = 100, Top = 64 };
			btClientLibrary = new TButton(this) { Parent = shOptions, Name = "btClientLibrary", Caption = "...", Left = 260, Top = 64 };
			gbParams = new TGroupBox(this) { Parent = shOptions, Name = "gbParams", Caption = "Params", Left = 8, Top = 96, Width = 300, Height = 120 };
			meParams = new TMemo(this) { Parent = gbParams, Name = "meParams", Align = TAlign.alClient };
			edDatabase.OnChange = edDatabaseChange;
			edDatabase.OnDropDown = edDatabaseDropDown;
			edProtocol.OnChange = edProtocolChange;
			edRole.OnChange = edRoleChange;
			edCharset.OnChange = edCharsetChange;
			edCharset.OnDropDown = edCharsetDropDown;
			edClientLibrary.OnChange = edClientLibraryChange;
			btClientLibrary.OnClick = btClientLibraryClick;
			meParams.OnExit = meParamsExit;
			edServer.OnChange = edServerChange;
		}
	}

	public partial class TIBCConnectionEditorForm
	{
		// The connection editor's class reference (the component editor's verb opens the form through it).
		public class MetaClass : TDAConnectionEditorForm.MetaTDAConnectionEditorForm
		{
			public static new MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TIBCConnectionEditorForm).TypeHandle; }
			public override object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) =>
				new TIBCConnectionEditorForm(Owner, DADesignUtilsClass);
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				__n44d8890f883820620ec58307(Owner, (TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f)CRDesignUtilsClass);
		}
	}

	/// <summary>The alerter editor: the alerter's event names, one a line, written back when the editor is closed with OK.</summary>
	[TUnitName("JallaRel.IbDac.Design.IBCAlerterEditor")]
	public class TIBCAlerterEditorForm : TDAEditorForm
	{
		protected internal TIBCAlerter FAlerter;
		public TMemo meEvents;

		public TIBCAlerterEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass) : base(Owner, DADesignUtilsClass) { }

		protected internal override Component GetComponent() => FAlerter;
		protected internal override void SetComponent(Component Value) => FAlerter = (TIBCAlerter)Value;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			meEvents = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "meEvents" };
			meEvents.OnChange = s => Modified = true;
		}

		protected internal override void DoInit()
		{
			base.DoInit();
			meEvents.Lines.Assign(FAlerter.Events);
			Modified = false;
		}

		protected internal override void DoSave()
		{
			base.DoSave();
			FAlerter.Events = meEvents.Lines;
		}

		public class MetaClass : TCREditorForm.__n0b3227215f930821141595b5
		{
			public static new MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TIBCAlerterEditorForm).TypeHandle; }
		}
	}
}
