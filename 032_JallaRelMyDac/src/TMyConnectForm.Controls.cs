using Borland.Vcl;

namespace JallaRel.MyDac
{
	/// <summary>
	/// The designed controls of the connect form (its form file is not in the tree; written from the form's fields and
	/// handlers, as 030's connect form): user, password, server, port and database one under another, Connect and Cancel.
	/// </summary>
	public partial class TMyConnectForm
	{
		void CreateControls()
		{
			BorderStyle = TFormBorderStyle.bsDialog;
			ClientWidth = 300;
			ClientHeight = 190;
			Panel = new TPanel(this) { Parent = this, Align = TAlign.alTop, Height = 150, Name = "Panel" };
			TLabel Label(string Name, int Top) => new TLabel(this) { Parent = Panel, Name = Name, Left = 8, Top = Top + 4 };
			lbUsername = Label("lbUsername", 8);
			edUsername = new TEdit(this) { Parent = Panel, Name = "edUsername", Left = 100, Top = 8 };
			lbPassword = Label("lbPassword", 36);
			edPassword = new TEdit(this) { Parent = Panel, Name = "edPassword", Left = 100, Top = 36, PasswordChar = '*' };
			lbServer = Label("lbServer", 64);
			edServer = new TComboBox(this) { Parent = Panel, Name = "edServer", Left = 100, Top = 64 };
			lbPort = Label("lbPort", 92);
			edPort = new TEdit(this) { Parent = Panel, Name = "edPort", Left = 100, Top = 92 };
			lbDatabase = Label("lbDatabase", 120);
			edDatabase = new TComboBox(this) { Parent = Panel, Name = "edDatabase", Left = 100, Top = 120 };
			btConnect = new TButton(this) { Parent = this, Name = "btConnect", Left = 100, Top = 158 };
			btCancel = new TButton(this) { Parent = this, Name = "btCancel", Left = 190, Top = 158, ModalResult = TModalResult.mrCancel };
			btConnect.OnClick = btConnectClick;
			edServer.OnDropDown = edServerDropDown;
			edDatabase.OnDropDown = edDatabaseDropDown;
		}
	}
}
