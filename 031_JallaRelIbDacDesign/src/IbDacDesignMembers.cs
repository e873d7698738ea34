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
	public partial class TIBCAlerterEditorForm : TDAEditorForm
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

namespace JallaRel.IbDac.Design
{
	public partial class TIBCMenu
	{
		public partial class MetaTIBCMenu { public static MetaTIBCMenu bd; }
	}

	// The about box's form file (not in the tree): its designed controls, built before it is first shown, and the
	// events wired to them.
	public partial class TIbDacAboutForm
	{
		public partial class MetaTIbDacAboutForm { public static MetaTIbDacAboutForm bc; }

		[TIdentifier("CreateNew")]
		public TIbDacAboutForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 CreateMode) : base(AOwner, Dummy, CreateMode) { }

		public override TModalResult ShowModal()
		{
			if (OKBtn == null) CreateFormControls();
			return base.ShowModal();
		}

		void CreateFormControls()
		{
			Caption = "About IbDac";
			OnShow = FormShow;
			TLabel Link(string Name, string Text, int Top, TNotifyEvent Click) =>
				new TLabel(this) { Parent = this, Name = Name, Caption = Text, Left = 112, Top = Top, OnClick = Click };
			Image1 = new TImage(this) { Parent = this, Name = "Image1", Left = 8, Top = 8 };
			Label1 = Link("Label1", "IbDac", 8, null);
			lbVersion = Link("lbVersion", "", 32, null);
			lbIDE = Link("lbIDE", "", 32, null);
			lbEdition = Link("lbEdition", "", 56, null);
			Bevel1 = new TBevel(this) { Parent = this, Name = "Bevel1", Left = 8, Top = 80, Width = 320, Height = 2 };
			lbWeb = Link("lbWeb", "www.vendor.example/ibdac", 96, lbWebClick);
			lbMail = Link("lbMail", "ibdac@vendor.example", 120, lbMailClick);
			lbForum = Link("lbForum", "vendor.example/forums", 144, lbForumClick);
			Label8 = Link("Label8", "DBMonitor", 168, null);
			lblDBMonitorVer = Link("lblDBMonitorVer", "", 168, null);
			Bevel2 = new TBevel(this) { Parent = this, Name = "Bevel2", Left = 8, Top = 192, Width = 320, Height = 2 };
			OKBtn = new TButton(this) { Parent = this, Name = "OKBtn", Caption = "OK", Left = 248, Top = 204, ModalResult = TModalResult.mrOk };
		}
	}
}

namespace JallaRel.IbDac.Design
{
	// The class references under the names the registration (Units/JallaRel.IbDac.Design.cs) spells: @_X_TypeId.
	public partial class TIBCConnectionOptionsCharsetProperty { public static TClass @_TIBCConnectionOptionsCharsetProperty_TypeId => typeof(TIBCConnectionOptionsCharsetProperty); }
	public partial class TIBFileNameProperty { public static TClass @_TIBFileNameProperty_TypeId => typeof(TIBFileNameProperty); }
	public partial class TIBCTransactionProperty { public static TClass @_TIBCTransactionProperty_TypeId => typeof(TIBCTransactionProperty); }
	public partial class TIBCKeyGeneratorProperty { public static TClass @_TIBCKeyGeneratorProperty_TypeId => typeof(TIBCKeyGeneratorProperty); }
	public partial class TIBCConnectionEditor { public static TClass @_TIBCConnectionEditor_TypeId => typeof(TIBCConnectionEditor); }
	public partial class TIBCTransactionEditor { public static TClass @_TIBCTransactionEditor_TypeId => typeof(TIBCTransactionEditor); }
	public partial class TIBCSQLEditor { public static TClass @_TIBCSQLEditor_TypeId => typeof(TIBCSQLEditor); }
	public partial class TIBCQueryEditor { public static TClass @_TIBCQueryEditor_TypeId => typeof(TIBCQueryEditor); }
	public partial class TIBCTableEditor { public static TClass @_TIBCTableEditor_TypeId => typeof(TIBCTableEditor); }
	public partial class TIBCStoredProcEditor { public static TClass @_TIBCStoredProcEditor_TypeId => typeof(TIBCStoredProcEditor); }
	public partial class TIBCUpdateSQLEditor { public static TClass @_TIBCUpdateSQLEditor_TypeId => typeof(TIBCUpdateSQLEditor); }
	public partial class TIBCScriptEditor { public static TClass @_TIBCScriptEditor_TypeId => typeof(TIBCScriptEditor); }
	public partial class TIBCAlerterEditor { public static TClass @_TIBCAlerterEditor_TypeId => typeof(TIBCAlerterEditor); }
	public partial class TIBCConnectionEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCConnectionEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCTransactionEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCTransactionEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCSQLEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCSQLEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCQueryEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCQueryEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCTableEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCTableEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCStoredProcEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCStoredProcEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCAlerterEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCAlerterEditorForm_TypeId => MetaClass.Instance; }
	public partial class TIBCUpdateSQLEditorForm { public static TCREditorForm.MetaTCREditorForm @_TIBCUpdateSQLEditorForm_TypeId => MetaTIBCUpdateSQLEditorForm.bo; }
	public partial class TIBCDesignUtils { public static TCRDesignUtilsAlias.h @_TIBCDesignUtils_TypeId => MetaTIBCDesignUtils.br; }
}
