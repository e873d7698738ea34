using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Design
{
	// The editor forms' and frames' form files (their designed controls and the events wired to them), which are not in
	// the tree: the fields the code reads, and CreateFormControls, which builds the controls when a form or frame is
	// created, as reading its form file would. Each class calls its base's first (an inherited form file).

	public partial class TCREditorForm
	{
		protected internal virtual void CreateFormControls()
		{
			KeyPreview = true;
			OnShow = FormShow;
			OnHide = FormHide;
			OnCloseQuery = FormCloseQuery;
			OnKeyPress = FormKeyPress;
			var buttons = new TPanel(this) { Parent = this, Align = TAlign.alBottom, Height = 34, Name = "BtnPanel" };
			var cancel = new TButton(this) { Parent = buttons, Align = TAlign.alRight, Name = "btCancel", Caption = "Cancel" };
			var ok = new TButton(this) { Parent = buttons, Align = TAlign.alRight, Name = "btOK", Caption = "OK" };
			ok.OnClick = SaveClick;
			cancel.OnClick = CloseClick;
		}
	}

	public partial class TDAEditorForm
	{
		[TIdentifier("CreateNew")]
		public TDAEditorForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode) { }
	}

	public partial class TCRTabEditorForm
	{
		protected internal TList FFramesList;
		public TPageControl PageControl;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			PageControl = new TPageControl(this) { Parent = this, Align = TAlign.alClient, Name = "PageControl" };
			PageControl.OnChange = PageControlChange;
			PageControl.OnChanging = PageControlChanging;
			OnDestroy = FormDestroy;
		}

		/// <summary>Shows the page of the property the editor was opened for (GetFrameByInitProp), else the first page.</summary>
		protected internal override void DoActivate()
		{
			base.DoActivate();
			TCRFrame frame = GetFrameByInitProp();
			if (frame == null && FFramesList.Count > 0)
				frame = FFramesList[0] as TCRFrame;
			if (frame != null)
				ActivateFrame(frame);
		}

		protected internal TTabSheet AddSheet(string Name, string Caption) =>
			new TTabSheet(this) { PageControl = PageControl, Name = Name, Caption = Caption };
	}

	public partial class TDASQLEditorForm
	{
		protected internal Component FComponent, FLocalComponent;
		protected internal TDASQLFrame FSQLFrame;
		protected internal TDAParamsFrame FParamsFrame;
		protected internal TDAMacrosFrame FMacrosFrame;
		protected internal TDASPCallFrame FSPCallFrame;
		protected internal TAfterExecuteEvent FOldAfterExecute;
		public TTabSheet shSQL, shParameters, shMacros, shGeneratorSPC;
		public TButton btExecute;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shSQL = AddSheet("shSQL", "SQL");
			shParameters = AddSheet("shParameters", "Parameters");
			shMacros = AddSheet("shMacros", "Macros");
			shGeneratorSPC = AddSheet("shGeneratorSPC", "Stored Proc Call Generator");
			btExecute = new TButton(this) { Parent = this, Name = "btExecute", Caption = "Execute", Align = TAlign.alBottom };
			btExecute.OnClick = btExecuteClick;
		}
	}

	public partial class TDAQueryEditorForm
	{
		protected internal TDAUpdateSQLFrame FUpdateSQLFrame;
		protected internal TDASQLGeneratorFrame FSQLGeneratorFrame;
		public TTabSheet shEditSQL, shGenerator;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shEditSQL = AddSheet("shEditSQL", "Update SQLs");
			shGenerator = AddSheet("shGenerator", "SQL Generator");
		}
	}

	public partial class TDAUpdateSQLEditorForm
	{
		protected internal Component FComponent, FLocalComponent;
		protected internal TCustomDADataSet FLocalDataSet;
		protected internal TDAUpdateSQLFrame FUpdateSQLFrame;
		protected internal TDASQLGeneratorFrame FSQLGeneratorFrame;
		public TTabSheet shEditSQL, shGenerator;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shEditSQL = AddSheet("shEditSQL", "Update SQLs");
			shGenerator = AddSheet("shGenerator", "SQL Generator");
		}
	}

	public partial class TCRDataEditorForm
	{
		protected internal TMemDataSet FDataSet;
		public TCustomDBGrid DBGrid;
		public TDataSource DataSource;
		public TStatusBar StatusBar;

		// The data editor as CRDesign opens it for a data set.
		public static class DataEditorKind { public static TCRDataEditorFormClass fn => TCRDataEditorFormClass.Instance; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			OnCloseQuery = FormCloseQuery;
			DataSource = new TDataSource(this) { Name = "DataSource" };
			DataSource.OnStateChange = DataSourceStateChange;
			DataSource.OnDataChange = DataSourceDataChange;
			StatusBar = new TStatusBar(this) { Parent = this, Align = TAlign.alBottom, Name = "StatusBar" };
			StatusBar.Panels.Add();
			StatusBar.Panels.Add();
			DBGrid = new TDBGrid(this) { Parent = this, Align = TAlign.alClient, Name = "DBGrid", DataSource = DataSource };
		}
	}

	public partial class TDATableEditorForm
	{
		protected internal TCustomDADataSet FTable, FLocalTable;
		protected internal bool FListGot;
		public TComboBox cbTableName;
		public TEdit edOrderFields, edFilter;
		public TMemo meSQL;
		public TButton btnDataEditor;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			new TLabel(this) { Parent = this, Name = "lbTableName", Caption = "Table Name", Left = 8, Top = 8 };
			cbTableName = new TComboBox(this) { Parent = this, Name = "cbTableName", Left = 100, Top = 4 };
			new TLabel(this) { Parent = this, Name = "lbOrderFields", Caption = "Order Fields", Left = 8, Top = 36 };
			edOrderFields = new TEdit(this) { Parent = this, Name = "edOrderFields", Left = 100, Top = 32 };
			new TLabel(this) { Parent = this, Name = "lbFilter", Caption = "Filter", Left = 8, Top = 64 };
			edFilter = new TEdit(this) { Parent = this, Name = "edFilter", Left = 100, Top = 60 };
			meSQL = new TMemo(this) { Parent = this, Name = "meSQL", Left = 8, Top = 92, ReadOnly = true };
			btnDataEditor = new TButton(this) { Parent = this, Name = "btnDataEditor", Caption = "Data Editor...", Align = TAlign.alBottom };
			cbTableName.OnExit = cbTableNameExit;
			edOrderFields.OnExit = edOrderFieldsExit;
			edFilter.OnExit = edFilterExit;
			btnDataEditor.OnClick = btnDataEditorClick;
		}
	}

	public partial class TDADataEditorForm
	{
		protected internal bool FOldActive, FOldAutoCommit, FOldFiltered;
		protected internal string FOldFilter, FOldFilterSQL, FOldSQL;
		protected internal TFilterOptions FOldFilterOptions;
		public TSaveDialog SaveDialog;
		public TButton btOpen, btClose, btSaveToFile;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			SaveDialog = new TSaveDialog(this) { Name = "SaveDialog" };
			var panel = new TPanel(this) { Parent = this, Align = TAlign.alTop, Name = "ToolPanel" };
			btOpen = new TButton(this) { Parent = panel, Name = "btOpen", Caption = "Open", Align = TAlign.alLeft };
			btClose = new TButton(this) { Parent = panel, Name = "btClose", Caption = "Close", Align = TAlign.alLeft };
			btSaveToFile = new TButton(this) { Parent = panel, Name = "btSaveToFile", Caption = "Save to file", Align = TAlign.alLeft };
			btOpen.OnClick = btOpenClick;
			btClose.OnClick = btCloseClick;
			btSaveToFile.OnClick = btSaveToFileClick;
		}
		public class MetaClass : TDADataEditorFormClass { public static new TDADataEditorFormClass Instance => TDADataEditorFormClass.Instance; }
	}

	public partial class TDADumpProgressForm
	{
		public TDADumpProgressForm(Component AOwner) : base(AOwner)
		{
			lbProgress = new TLabel(this) { Parent = this, Name = "lbProgress", Left = 8, Top = 8 };
		}

		public TLabel lbProgress;
		/// <summary>The dump the form backs up or restores; its progress events are shown while it runs.</summary>
		public TDADump DADump;

		/// <summary>Shows the form and runs the dump's backup, showing the object and percent it reports.</summary>
		public void Backup()
		{
			TDABackupProgressEvent old = DADump.get_OnBackupProgress();
			DADump.set_OnBackupProgress((s, name, num, count, percent) => ShowProgress(name + " (" + num + "/" + count + ")", percent));
			Show();
			try { DADump.Backup(); }
			finally { DADump.set_OnBackupProgress(old); Close(); }
		}

		/// <summary>Shows the form and runs the dump's SQL against its connection, showing the percent done.</summary>
		public void Restore()
		{
			TDARestoreProgressEvent old = DADump.get_OnRestoreProgress();
			DADump.set_OnRestoreProgress((s, percent) => ShowProgress("", percent));
			Show();
			try { DADump.Restore(); }
			finally { DADump.set_OnRestoreProgress(old); Close(); }
		}

		protected internal void ShowProgress(string Text, int Percent)
		{
			lbProgress.Caption = Text + " " + Percent + "%";
			lbProgress.Update();
		}
	}

	public partial class TDownloadForm
	{
		protected internal void CreateFormControls()
		{
			BorderStyle = TFormBorderStyle.bsDialog;
			ClientWidth = 420;
			ClientHeight = 150;
			OnShow = FormShow;
			OnMouseMove = FormMouseMove;
			Image = new TImage(this) { Parent = this, Name = "Image", Left = 8, Top = 8, Width = 32, Height = 32 };
			lblText1 = new TLabel(this) { Parent = this, Name = "lblText1", Left = 52, Top = 10 };
			lblProduct = new TLabel(this) { Parent = this, Name = "lblProduct", Left = 52, Top = 10, Cursor = TCursor.crHandPoint };
			lblProduct.OnMouseMove = lblProductMouseMove;
			lblProduct.OnClick = lblProductClick;
			lblText2 = new TLabel(this) { Parent = this, Name = "lblText2", Left = 52, Top = 10 };
			lblText3 = new TLabel(this) { Parent = this, Name = "lblText3", Left = 52, Top = 28 };
			lblText3Wrap = new TLabel(this) { Parent = this, Name = "lblText3Wrap", AutoSize = false, Left = 52, Top = 28, Width = 360,
				Height = 44, WordWrap = true, Visible = false };
			// The question, the check box, the bevel and the buttons keep to the bottom edge, below the wrapping third line
			// that the developer edition notice makes room for.
			lblQuestion = new TLabel(this) { Parent = this, Name = "lblQuestion", Left = 52, Top = 54, Anchors = TAnchors.akLeft | TAnchors.akBottom };
			chkDontAsk = new TCheckBox(this) { Parent = this, Name = "chkDontAsk", Left = 52, Top = 78, Width = 200, Caption = "Don't ask again",
				Anchors = TAnchors.akLeft | TAnchors.akBottom };
			Bevel1 = new TBevel(this) { Parent = this, Name = "Bevel1", Left = 8, Top = 106, Width = 404, Height = 2, Anchors = TAnchors.akLeft | TAnchors.akBottom };
			OKBtn = new TButton(this) { Parent = this, Name = "OKBtn", Left = 172, Top = 116, Caption = "OK", Default = true, Anchors = TAnchors.akLeft | TAnchors.akBottom };
			OKBtn.OnClick = OKBtnClick;
			CancelBtn = new TButton(this) { Parent = this, Name = "CancelBtn", Left = 252, Top = 116, Caption = "Cancel",
				Cancel = true, ModalResult = TModalResult.mrCancel, Anchors = TAnchors.akLeft | TAnchors.akBottom };
			btHelp = new TButton(this) { Parent = this, Name = "btHelp", Left = 332, Top = 116, Caption = "Help", Anchors = TAnchors.akLeft | TAnchors.akBottom };
			btHelp.OnClick = btHelpClick;
		}
	}

	/// <summary>A label as the DAC editor forms show texts such as the version (DAStaticText).</summary>
	public class TDAStaticText : TLabel
	{
		public TDAStaticText(Component AOwner) : base(AOwner) { }
	}

	public partial class TDADumpEditorForm
	{
		protected internal TDADump FDump, FLocalDump;
		public TMemo meSQL;
		public TComboBox cbTableNames;
		public TCheckBox cbGenerateHeader;
		public TButton btBackup, btRestore, btImport, btExport;
		public TOpenDialog OpenDialog;
		public TSaveDialog SaveDialog;

		[TIdentifier("CreateNew")]
		public TDADumpEditorForm(Component AOwner, int Dummy, TCustomForm.TFormStyle Style)
			: this(AOwner, Dummy, (TCustomForm.__n0be0df517a220723ab663310)(int)Style) { }

		/// <summary>The dump editor's class reference as the product dump editors derive theirs: builds the form of the class.</summary>
		public class Meta : TCREditorFormClass
		{
			public static Meta Instance = new Meta(typeof(TDADumpEditorForm));
			public Meta() { }
			public Meta(Type t) : base(t) { }
			public virtual object Create(Component Owner, TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) =>
				Activator.CreateInstance(InstanceType(), Owner, DADesignUtilsClass);
			public virtual object CreateNew(Component AOwner, int Dummy, TCustomForm.TFormStyle Style) =>
				Activator.CreateInstance(InstanceType(), AOwner, Dummy, Style);
		}

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			OpenDialog = new TOpenDialog(this) { Name = "OpenDialog", Filter = "SQL files (*.sql)|*.sql|All files (*.*)|*.*" };
			SaveDialog = new TSaveDialog(this) { Name = "SaveDialog", Filter = OpenDialog.Filter, DefaultExt = "sql" };
			new TLabel(this) { Parent = this, Name = "lbTableNames", Caption = "Table Names", Left = 8, Top = 8 };
			cbTableNames = new TComboBox(this) { Parent = this, Name = "cbTableNames", Left = 100, Top = 4 };
			cbGenerateHeader = new TCheckBox(this) { Parent = this, Name = "cbGenerateHeader", Caption = "Generate header", Left = 8, Top = 32 };
			var tools = new TPanel(this) { Parent = this, Align = TAlign.alTop, Name = "ToolPanel" };
			btBackup = new TButton(this) { Parent = tools, Name = "btBackup", Caption = "Backup", Align = TAlign.alLeft };
			btRestore = new TButton(this) { Parent = tools, Name = "btRestore", Caption = "Restore", Align = TAlign.alLeft };
			btImport = new TButton(this) { Parent = tools, Name = "btImport", Caption = "Import", Align = TAlign.alLeft };
			btExport = new TButton(this) { Parent = tools, Name = "btExport", Caption = "Export", Align = TAlign.alLeft };
			meSQL = new TMemo(this) { Parent = this, Name = "meSQL", Align = TAlign.alClient };
			btBackup.OnClick = btBackupClick;
			btRestore.OnClick = btRestoreClick;
			btImport.OnClick = btImportClick;
			btExport.OnClick = btExportClick;
			meSQL.OnExit = meSQLExit;
			cbTableNames.OnChange = cbTableNamesChange;
			cbTableNames.OnDropDown = cbTableNamesDropDown;
		}
	}

	public partial class TCRFrame
	{
		protected internal virtual void CreateFormControls() { }
	}

	public partial class TCRColFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			lbItemName = new TListBox(this) { Parent = this, Align = TAlign.alLeft, Name = "lbItemName" };
			lbItemName.OnClick = lbItemNameClick;
			PanelItem = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "PanelItem" };
		}
	}

	public partial class TDASQLFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Panel1 = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "Panel1" };
			meSQL = new TMemo(this) { Parent = Panel1, Align = TAlign.alClient, Name = "meSQL" };
			meSQL.OnExit = meSQLExit;
		}
	}

	public partial class TDATableSQLFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Label2 = new TLabel(this) { Parent = this, Name = "Label2", Caption = "Table Name", Left = 8, Top = 8 };
			cbTableName = new TComboBox(this) { Parent = this, Name = "cbTableName", Left = 100, Top = 4 };
			Label4 = new TLabel(this) { Parent = this, Name = "Label4", Caption = "Order Fields", Left = 8, Top = 36 };
			edOrderFields = new TEdit(this) { Parent = this, Name = "edOrderFields", Left = 100, Top = 32 };
			Label1 = new TLabel(this) { Parent = this, Name = "Label1", Caption = "Filter", Left = 8, Top = 64 };
			edFilter = new TEdit(this) { Parent = this, Name = "edFilter", Left = 100, Top = 60 };
			meSQL = new TMemo(this) { Parent = this, Name = "meSQL", Left = 8, Top = 92, ReadOnly = true };
			cbTableName.OnExit = cbTableNameExit;
			edOrderFields.OnExit = edOrderFieldsExit;
			edFilter.OnExit = edFilterExit;
		}
	}

	public partial class TDASQLGeneratorFrame
	{
		// The statement check boxes by statement kind (insert 1, update 2, delete 3, lock 4, refresh 5).
		protected internal TCheckBox[] Fcb = new TCheckBox[6];

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			pnSQLGenerator = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "pnSQLGenerator" };
			lbTableName = new TLabel(this) { Parent = pnSQLGenerator, Name = "lbTableName", Caption = "Table Name", Left = 8, Top = 8 };
			cbTables = new TComboBox(this) { Parent = pnSQLGenerator, Name = "cbTables", Left = 100, Top = 4 };
			btGetFields = new TButton(this) { Parent = pnSQLGenerator, Name = "btGetFields", Caption = "Get Fields", Left = 260, Top = 4 };
			lbKeyFieldsLabel = new TLabel(this) { Parent = pnSQLGenerator, Name = "lbKeyFieldsLabel", Caption = "Key Fields", Left = 8, Top = 36 };
			lbKeyFields = new TListBox(this) { Parent = pnSQLGenerator, Name = "lbKeyFields", Left = 8, Top = 52, MultiSelect = true };
			lbUpdateFieldsLabel = new TLabel(this) { Parent = pnSQLGenerator, Name = "lbUpdateFieldsLabel", Caption = "Update Fields", Left = 160, Top = 36 };
			lbUpdateFields = new TListBox(this) { Parent = pnSQLGenerator, Name = "lbUpdateFields", Left = 160, Top = 52, MultiSelect = true };
			Fcb[1] = cbInsert = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbInsert", Caption = "Insert", Left = 320, Top = 52 };
			Fcb[2] = cbUpdate = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbUpdate", Caption = "Update", Left = 320, Top = 72 };
			Fcb[3] = cbDelete = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbDelete", Caption = "Delete", Left = 320, Top = 92 };
			Fcb[4] = cbLock = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbLock", Caption = "Lock", Left = 320, Top = 112 };
			Fcb[5] = cbRefresh = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbRefresh", Caption = "Refresh", Left = 320, Top = 132 };
			cbQuoteFields = new TCheckBox(this) { Parent = pnSQLGenerator, Name = "cbQuoteFields", Caption = "Quote field names", Left = 320, Top = 152 };
			btGenerate = new TButton(this) { Parent = pnSQLGenerator, Name = "btGenerate", Caption = "Generate SQL", Left = 320, Top = 176 };
		}
	}

	public partial class TDAParamsFrame
	{
		/// <summary>A data type the frame offers for a parameter: its name, field type, the editors it enables and its default value.</summary>
		public struct TDataTypeEntry
		{
			public string Name; public TFieldType FieldType; public bool NullAllowed, ValueEnabled, SizeEnabled; public string DefaultValue;
		}
		protected internal readonly System.Collections.Generic.List<TDataTypeEntry> FDataTypes = new System.Collections.Generic.List<TDataTypeEntry>();
		protected internal readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, TParamType>> FParamTypes =
			new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, TParamType>>();

		protected internal void AddDataType(string Name, TFieldType FieldType, bool NullAllowed, bool ValueEnabled, bool SizeEnabled, string DefaultValue) =>
			FDataTypes.Add(new TDataTypeEntry { Name = Name, FieldType = FieldType, NullAllowed = NullAllowed, ValueEnabled = ValueEnabled, SizeEnabled = SizeEnabled, DefaultValue = DefaultValue });
		protected internal void AddParamType(string Name, TParamType ParamType) =>
			FParamTypes.Add(new System.Collections.Generic.KeyValuePair<string, TParamType>(Name, ParamType));
	}

	public partial class TDAConnectionEditorForm
	{
		[TIdentifier("CreateNew")]
		public TDAConnectionEditorForm(Component AOwner, int Dummy, TCustomForm.TCreateNewMarker Marker)
			: this(AOwner, Dummy, (TCustomForm.__n0be0df517a220723ab663310)(int)Marker) { }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			PageControl = new TPageControl(this) { Parent = this, Align = TAlign.alClient, Name = "PageControl" };
			tbConnection = new TTabSheet(this) { PageControl = PageControl, Name = "tbConnection", Caption = "Connect" };
			shInfo = new TTabSheet(this) { PageControl = PageControl, Name = "shInfo", Caption = "Info" };
			GroupBox1 = new TGroupBox(this) { Parent = tbConnection, Name = "GroupBox1", Left = 8, Top = 8, Width = 300, Height = 170 };
			Label1 = new TLabel(this) { Parent = GroupBox1, Name = "Label1", Caption = "Username", Left = 8, Top = 24 };
			edUsername = new TEdit(this) { Parent = GroupBox1, Name = "edUsername", Left = 100, Top = 20 };
			Label2 = new TLabel(this) { Parent = GroupBox1, Name = "Label2", Caption = "Password", Left = 8, Top = 52 };
			edPassword = new TEdit(this) { Parent = GroupBox1, Name = "edPassword", Left = 100, Top = 48, PasswordChar = '*' };
			lbServer = new TLabel(this) { Parent = GroupBox1, Name = "lbServer", Caption = "Server", Left = 8, Top = 80 };
			edServer = new TComboBox(this) { Parent = GroupBox1, Name = "edServer", Left = 100, Top = 76 };
			Label3 = new TLabel(this) { Parent = GroupBox1, Name = "Label3", Left = 8, Top = 108 };
			cbLoginPrompt = new TCheckBox(this) { Parent = tbConnection, Name = "cbLoginPrompt", Caption = "LoginPrompt", Left = 8, Top = 190 };
			btConnect = new TButton(this) { Parent = tbConnection, Name = "btConnect", Caption = "Connect", Left = 150, Top = 186 };
			btDisconnect = new TButton(this) { Parent = tbConnection, Name = "btDisconnect", Caption = "Disconnect", Left = 230, Top = 186 };
			shape1 = new TShape(this) { Parent = tbConnection, Name = "shape1", Left = 320, Top = 8 };
			shape2 = new TShape(this) { Parent = tbConnection, Name = "shape2", Left = 320, Top = 30 };
			shape3 = new TShape(this) { Parent = tbConnection, Name = "shape3", Left = 320, Top = 52 };
			shape4 = new TShape(this) { Parent = tbConnection, Name = "shape4", Left = 320, Top = 74 };
			shRed = new TShape(this) { Parent = tbConnection, Name = "shRed", Left = 324, Top = 12 };
			shYellow = new TShape(this) { Parent = tbConnection, Name = "shYellow", Left = 324, Top = 34 };
			shGreen = new TShape(this) { Parent = tbConnection, Name = "shGreen", Left = 324, Top = 56 };
			GroupBox2 = new TGroupBox(this) { Parent = shInfo, Name = "GroupBox2", Align = TAlign.alClient };
			meInfo = new TMemo(this) { Parent = GroupBox2, Name = "meInfo", Align = TAlign.alClient, ReadOnly = true };
			imLogo = new TImage(this) { Parent = shInfo, Name = "imLogo", Align = TAlign.alTop };
			Label4 = new TLabel(this) { Parent = shInfo, Name = "Label4" };
			Label5 = new TLabel(this) { Parent = shInfo, Name = "Label5" };
			Label6 = new TLabel(this) { Parent = shInfo, Name = "Label6" };
			lbVersion = new TLabel(this) { Parent = shInfo, Name = "lbVersion" };
			lbIDE = new TLabel(this) { Parent = shInfo, Name = "lbIDE" };
			lbEdition = new TLabel(this) { Parent = shInfo, Name = "lbEdition" };
			lbWeb = new TLabel(this) { Parent = shInfo, Name = "lbWeb" };
			lbMail = new TLabel(this) { Parent = shInfo, Name = "lbMail" };
			shAbout = new TShape(this) { Parent = shInfo, Name = "shAbout" };
			edUsername.OnChange = edUsernameChange;
			edPassword.OnChange = edPasswordChange;
			edServer.OnChange = edServerChange;
			edServer.OnExit = edServerExit;
			cbLoginPrompt.OnClick = cbLoginPromptClick;
			btConnect.OnClick = btConnectClick;
			btDisconnect.OnClick = btDisconnectClick;
			PageControl.OnChange = PageControlChange;
			lbWeb.OnClick = lbWebClick;
			lbMail.OnClick = lbMailClick;
		}
	}

	public partial class TCRDataEditorForm
	{
		// The data editor's class reference as the virtual table's editor names it (fn: its instance).
		public class y : TCRDataEditorFormClass { public static TCRDataEditorFormClass fn => TCRDataEditorFormClass.Instance; }
	}

	public partial class TVTDataEditorForm
	{
		public TVirtualTable LocalDataSet;
		public TOpenDialog OpenDialog;
		public TSaveDialog SaveDialog;
		public TButton btLoadFromFile, btSaveToFile, btClear;

		public new partial class cc { public static cc hp; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			DataSource.OnDataChange = DataSourceDataChange;
			ClientWidth = 460;
			var buttons = (TPanel)FindComponent("BtnPanel");
			btLoadFromFile = new TButton(this) { Parent = buttons, Align = TAlign.alLeft, Name = "btLoadFromFile", Caption = "Load..." };
			btSaveToFile = new TButton(this) { Parent = buttons, Align = TAlign.alLeft, Name = "btSaveToFile", Caption = "Save..." };
			btClear = new TButton(this) { Parent = buttons, Align = TAlign.alLeft, Name = "btClear", Caption = "Clear" };
			btLoadFromFile.OnClick = btLoadFromFileClick;
			btSaveToFile.OnClick = btSaveToFileClick;
			btClear.OnClick = btClearClick;
			const string Filter = "Virtual table data (*.vtd)|*.vtd|XML (*.xml)|*.xml";
			OpenDialog = new TOpenDialog(this) { Name = "OpenDialog", Filter = Filter };
			SaveDialog = new TSaveDialog(this) { Name = "SaveDialog", Filter = Filter };
		}
	}

	public partial class TDADualListEditorForm
	{
		public TPanel Panel2, PanelButtons;
		public TLabel SrcLabel, DstLabel;
		public TListBox SrcList, DstList;
		public TButton IncludeBtn, IncAllBtn, ExcludeBtn, ExAllBtn, UpBtn, DownBtn;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Panel2 = new TPanel(this) { Parent = this, Align = TAlign.alLeft, Name = "Panel2", Width = 160 };
			SrcLabel = new TLabel(this) { Parent = Panel2, Align = TAlign.alTop, Name = "SrcLabel" };
			SrcList = new TListBox(this) { Parent = Panel2, Align = TAlign.alClient, Name = "SrcList", MultiSelect = true };
			PanelButtons = new TPanel(this) { Parent = this, Align = TAlign.alLeft, Name = "PanelButtons", Width = 40 };
			IncludeBtn = new TButton(this) { Parent = PanelButtons, Name = "IncludeBtn", Caption = ">", Top = 20 };
			IncAllBtn = new TButton(this) { Parent = PanelButtons, Name = "IncAllBtn", Caption = ">>", Top = 50 };
			ExcludeBtn = new TButton(this) { Parent = PanelButtons, Name = "ExcludeBtn", Caption = "<", Top = 80 };
			ExAllBtn = new TButton(this) { Parent = PanelButtons, Name = "ExAllBtn", Caption = "<<", Top = 110 };
			UpBtn = new TButton(this) { Parent = PanelButtons, Name = "UpBtn", Caption = "Up", Top = 150 };
			DownBtn = new TButton(this) { Parent = PanelButtons, Name = "DownBtn", Caption = "Down", Top = 180 };
			var dst = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "DstPanel" };
			DstLabel = new TLabel(this) { Parent = dst, Align = TAlign.alTop, Name = "DstLabel" };
			DstList = new TListBox(this) { Parent = dst, Align = TAlign.alClient, Name = "DstList", MultiSelect = true };
			IncludeBtn.OnClick = IncludeBtnClick;
			IncAllBtn.OnClick = IncAllBtnClick;
			ExcludeBtn.OnClick = ExcludeBtnClick;
			ExAllBtn.OnClick = ExcAllBtnClick;
			UpBtn.OnClick = UpBtnClick;
			DownBtn.OnClick = DownBtnClick;
			SrcList.OnClick = ListClick;
			DstList.OnClick = ListClick;
			DstList.OnKeyDown = DstListKeyDown;
		}
	}
}

namespace JallaRel.Dac.Design.Units
{
	public static class DADualListEditor { }
}
