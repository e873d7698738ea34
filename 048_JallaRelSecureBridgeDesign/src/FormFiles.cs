using Borland.Vcl;
using JallaRel.SecureBridge.Design.Units;

namespace JallaRel.SecureBridge.Design
{
	// The editor forms' and frames' form files (their designed controls and the events wired to them), which are not in
	// the tree: the fields the code reads, and CreateFormControls, which builds the controls when a form or frame is
	// created, as reading its form file would. Each class calls its base's first (an inherited form file).

	public partial class TScEditorForm
	{
		protected internal virtual void CreateFormControls()
		{
			KeyPreview = true;
			OnShow = FormShow;
			OnHide = FormHide;
			OnCloseQuery = FormCloseQuery;
			OnKeyPress = FormKeyPress;
			BtnPanel = new TPanel(this) { Parent = this, Align = TAlign.alBottom, Height = 34, Name = "BtnPanel" };
			btCancel = new TBitBtn(this) { Parent = BtnPanel, Align = TAlign.alRight, Name = "btCancel", Caption = "Cancel" };
			btOk = new TBitBtn(this) { Parent = BtnPanel, Align = TAlign.alRight, Name = "btOk", Caption = "OK" };
			btOk.OnClick = SaveClick;
			btCancel.OnClick = CloseClick;
		}
	}

	public partial class TScTabEditorForm
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Width = 560; Height = 420;
			PageControl = new TPageControl(this) { Parent = this, Align = TAlign.alClient, Name = "PageControl" };
			PageControl.OnChange = PageControlChange;
			PageControl.OnChanging = PageControlChanging;
			OnDestroy = FormDestroy;
		}
	}

	public partial class TScStorageForm
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			shKeys = new TTabSheet(this) { Parent = PageControl, Name = "shKeys", Caption = "Keys" };
			shUsers = new TTabSheet(this) { Parent = PageControl, Name = "shUsers", Caption = "Users" };
			shCertificates = new TTabSheet(this) { Parent = PageControl, Name = "shCertificates", Caption = "Certificates" };
		}
	}

	public partial class TScFrame
	{
		protected internal virtual void CreateFormControls() { }

		/// <summary>A labelled control of an item panel, one row each from the top.</summary>
		protected internal T AddRow<T>(TWinControl Panel, string Caption, T Control) where T : TControl
		{
			int Top = 8 + 28 * (Panel.ControlCount / 2);
			new TLabel(this) { Parent = Panel, Left = 8, Top = Top + 3, Caption = Caption };
			Control.Parent = Panel; Control.Left = 100; Control.Top = Top; Control.Width = 230;
			return Control;
		}
	}

	public partial class TScColFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			var left = new TPanel(this) { Parent = this, Align = TAlign.alLeft, Width = 140, Name = "PanelList" };
			lbItemName = new TListBox(this) { Parent = left, Align = TAlign.alClient, Name = "lbItemName" };
			var buttons = new TPanel(this) { Parent = left, Align = TAlign.alBottom, Height = 30 };
			btNew = new TButton(this) { Parent = buttons, Align = TAlign.alLeft, Name = "btNew", Caption = "New" };
			btDelete = new TButton(this) { Parent = buttons, Align = TAlign.alRight, Name = "btDelete", Caption = "Delete" };
			PanelItem = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "PanelItem" };
		}
	}

	public partial class TScKeysFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			edKeyName = AddRow(PanelItem, "Key name", new TEdit(this) { Name = "edKeyName" });
			cbAlgorithm = AddRow(PanelItem, "Algorithm", new TComboBox(this) { Name = "cbAlgorithm", Style = TComboBoxStyle.csDropDownList });
			cbBitCount = AddRow(PanelItem, "Bit count", new TComboBox(this) { Name = "cbBitCount" });
			cbIsPrivate = AddRow(PanelItem, "Private", new TCheckBox(this) { Name = "cbIsPrivate" });
			edFingerPrint = AddRow(PanelItem, "Fingerprint", new TEdit(this) { Name = "edFingerPrint" });
			btGenerate = AddRow(PanelItem, "", new TButton(this) { Name = "btGenerate", Caption = "Generate" });
			btImport = AddRow(PanelItem, "", new TButton(this) { Name = "btImport", Caption = "Import..." });
			btExportPublic = AddRow(PanelItem, "", new TButton(this) { Name = "btExportPublic", Caption = "Export public key..." });
			btExportPrivate = AddRow(PanelItem, "", new TButton(this) { Name = "btExportPrivate", Caption = "Export private key..." });
			cbAlgorithm.Items.Add("RSA");
			cbAlgorithm.Items.Add("DSA");
			foreach (string Size in new[] { "512", "1024", "2048", "4096" })
				cbBitCount.Items.Add(Size);
			lbItemName.OnClick = lbItemNameClick;
			btNew.OnClick = btNewClick;
			btDelete.OnClick = btDeleteClick;
			cbAlgorithm.OnChange = cbAlgorithmChange;
			cbBitCount.OnChange = cbAlgorithmChange;
			cbBitCount.OnExit = cbBitCountExit;
			btGenerate.OnClick = btGenerateClick;
			btImport.OnClick = btImportClick;
			btExportPublic.OnClick = btExportPublicClick;
			btExportPrivate.OnClick = btExportPrivateClick;
		}
	}

	public partial class TScUsersFrame
	{
		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			edUserName = AddRow(PanelItem, "User name", new TEdit(this) { Name = "edUserName" });
			cbPassword = AddRow(PanelItem, "", new TCheckBox(this) { Name = "cbPassword", Caption = "Password authentication" });
			edPassword = AddRow(PanelItem, "Password", new TEdit(this) { Name = "edPassword" });
			cbOSAuthentication = AddRow(PanelItem, "", new TCheckBox(this) { Name = "cbOSAuthentication", Caption = "OS authentication" });
			cbPublicKey = AddRow(PanelItem, "", new TCheckBox(this) { Name = "cbPublicKey", Caption = "Public key authentication" });
			PanelKey = AddRow(PanelItem, "", new TPanel(this) { Name = "PanelKey", Height = 150 });
			PanelKey.Width = 330; PanelKey.Left = 8;
			cbAlgorithm = AddRow(PanelKey, "Algorithm", new TComboBox(this) { Name = "cbAlgorithm", Style = TComboBoxStyle.csDropDownList });
			cbBitCount = AddRow(PanelKey, "Bit count", new TComboBox(this) { Name = "cbBitCount" });
			edFingerPrint = AddRow(PanelKey, "Fingerprint", new TEdit(this) { Name = "edFingerPrint" });
			btImport = AddRow(PanelKey, "", new TButton(this) { Name = "btImport", Caption = "Import key..." });
			btExportPublic = AddRow(PanelKey, "", new TButton(this) { Name = "btExportPublic", Caption = "Export public key..." });
			cbAlgorithm.Items.Add("RSA");
			cbAlgorithm.Items.Add("DSA");
			lbItemName.OnClick = lbItemNameClick;
			btNew.OnClick = btNewClick;
			btDelete.OnClick = btDeleteClick;
			edUserName.OnExit = edUserNameExit;
			cbPassword.OnClick = cbPasswordClick;
			cbPublicKey.OnClick = cbPublicKeyClick;
			btImport.OnClick = btImportClick;
			btExportPublic.OnClick = btExportPublicClick;
		}
	}
}
