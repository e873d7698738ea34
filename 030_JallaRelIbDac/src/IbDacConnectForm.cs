using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	/// <summary>
	/// The connect form the IbDac connect dialog shows (its form body is not in the part; written from the dialog and
	/// the DAC's connect-form procedure): user, password, server, database and protocol, taken from the dialog's
	/// connection and written back to it on Connect; a failed connect counts down the dialog's retries.
	/// </summary>
	public partial class TIBCConnectForm
	{
		public TPanel Panel;
		public TLabel lbUsername, lbPassword, lbServer, lbDatabase, lbProtocol;
		public TEdit edUsername, edPassword;
		public TComboBox edServer, edDatabase, edProtocol;
		public TButton btConnect, btCancel;
		internal TIBCConnectDialog FConnectDialog;
		internal int FRetries;
		internal bool FRetry, FListGot;

		public TIBCConnectForm(Component AOwner) : base(AOwner) { CreateControls(); }
		public TIBCConnectForm(Component AOwner, int Dummy, TCustomForm.TBorderStyle _BorderStyle) : base(AOwner, Dummy, _BorderStyle) { CreateControls(); }

		public new partial class _Class { public static new _Class fContainer; }
		// The class reference the connect dialog gives as its default dialog class.
		public class MetaTIBCConnectForm : _Class { public static _Class Instance => fContainer; }

		void CreateControls()
		{
			BorderStyle = TFormBorderStyle.bsDialog;
			ClientWidth = 300;
			ClientHeight = 200;
			Panel = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "Panel" };
			lbUsername = new TLabel(this) { Parent = Panel, Name = "lbUsername", Left = 8, Top = 12 };
			edUsername = new TEdit(this) { Parent = Panel, Name = "edUsername", Left = 100, Top = 8 };
			lbPassword = new TLabel(this) { Parent = Panel, Name = "lbPassword", Left = 8, Top = 40 };
			edPassword = new TEdit(this) { Parent = Panel, Name = "edPassword", Left = 100, Top = 36, PasswordChar = '*' };
			lbServer = new TLabel(this) { Parent = Panel, Name = "lbServer", Left = 8, Top = 68 };
			edServer = new TComboBox(this) { Parent = Panel, Name = "edServer", Left = 100, Top = 64 };
			lbDatabase = new TLabel(this) { Parent = Panel, Name = "lbDatabase", Left = 8, Top = 96 };
			edDatabase = new TComboBox(this) { Parent = Panel, Name = "edDatabase", Left = 100, Top = 92 };
			lbProtocol = new TLabel(this) { Parent = Panel, Name = "lbProtocol", Left = 8, Top = 124 };
			edProtocol = new TComboBox(this) { Parent = Panel, Name = "edProtocol", Left = 100, Top = 120 };
			btConnect = new TButton(this) { Parent = Panel, Name = "btConnect", Left = 100, Top = 160 };
			btCancel = new TButton(this) { Parent = Panel, Name = "btCancel", Left = 190, Top = 160, ModalResult = TModalResult.mrCancel };
			foreach (string name in Enum.GetNames(typeof(TIBCProtocol))) edProtocol.Items.Add(name);
			btConnect.OnClick = btConnectClick;
			edServer.OnDropDown = edServerDropDown;
		}

		public void btConnectClick(object Sender) => DoConnect();

		public void edServerDropDown(object Sender)
		{
			if (!FListGot)
			{
				FListGot = true;
				FConnectDialog.GetServerList(edServer.Items);
			}
		}

		/// <summary>The dialog the form shows the connection of; set through RTTI by the connect-form procedure.</summary>
		[Browsable(true)]
		public TCustomConnectDialog ConnectDialog
		{
			get => FConnectDialog;
			set { FConnectDialog = (TIBCConnectDialog)value; DoInit(); }
		}

		protected internal virtual void DoInit()
		{
			FRetry = false;
			FRetries = FConnectDialog.Retries;
			FListGot = false;
			Caption = FConnectDialog.Caption;
			lbUsername.Caption = FConnectDialog.UsernameLabel;
			lbPassword.Caption = FConnectDialog.PasswordLabel;
			lbServer.Caption = FConnectDialog.ServerLabel;
			lbDatabase.Caption = FConnectDialog.DatabaseLabel;
			lbProtocol.Caption = FConnectDialog.ProtocolLabel;
			btConnect.Caption = FConnectDialog.ConnectButton;
			btCancel.Caption = FConnectDialog.CancelButton;
			TIBCConnection connection = FConnectDialog.Connection;
			edUsername.Text = connection.Username;
			edPassword.Text = connection.Password;
			edServer.Text = connection.Server;
			edDatabase.Text = connection.Database;
			edProtocol.ItemIndex = (int)connection.Options.Protocol;
			// With the user known and no password yet, the password is what is asked first.
			if (edUsername.Text != "" && edPassword.Text == "")
				ActiveControl = edPassword;
		}

		/// <summary>Writes the fields to the connection and connects; on OK the form closes.</summary>
		protected internal virtual void DoConnect()
		{
			TIBCConnection connection = FConnectDialog.Connection;
			connection.Username = edUsername.Text;
			connection.Password = edPassword.Text;
			connection.Server = edServer.Text;
			connection.Database = edDatabase.Text;
			if (edProtocol.ItemIndex >= 0)
				connection.Options.Protocol = (TIBCProtocol)edProtocol.ItemIndex;
			try
			{
				connection.PerformConnect(FRetry);
				ModalResult = TModalResult.mrOk;
			}
			catch (EDAError)
			{
				FRetries--;
				FRetry = true;
				if (FRetries == 0)
					ModalResult = TModalResult.mrCancel;
				throw;
			}
		}
	}

	public partial class TIBCConnectDialog
	{
		// Runs the initialization of the dialog's unit (IbDacVcl) before the dialog is used.
		static TIBCConnectDialog() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IbDacVcl).TypeHandle);
	}
}
