/*
 * A login form that copies a connect dialog's connection settings into edit controls, lets the
 * user change them, and tries to connect. Assigning ConnectDialog stores the dialog and runs
 * DoInit. DoInit fills the captions and fields and reads optional port and database properties by
 * name through TypInfo. It then resizes the form to the number of visible input rows. DoConnect
 * writes the fields back through edExit before calling PerformConnect, counts down the remaining
 * retries on failure and rethrows. The server list is fetched once per DoInit, and the database
 * list on every drop-down.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;

namespace JallaRel.MyDac
{
	public partial class TMyConnectForm : TForm
	{

		public TPanel Panel;
		public TLabel lbUsername;
		public TLabel lbPassword;
		public TLabel lbServer;
		public TEdit edUsername;
		public TButton btConnect;
		public TButton btCancel;
		public TEdit edPassword;
		public TComboBox edServer;
		public TLabel lbPort;
		public TLabel lbDatabase;
		public TEdit edPort;
		public TComboBox edDatabase;
		internal TCustomConnectDialog FConnectDialog;
		/// <summary>
		/// Attempts left; DoInit sets it from the dialog's Retries and DoConnect decrements it.
		/// </summary>
		internal Int32 FRetries;
		internal Boolean FOldCreateOrder;
		/// <summary>
		/// False for the first attempt after DoInit and true after any failure; passed to
		/// PerformConnect.
		/// </summary>
		internal Boolean FRetry;
		/// <summary>
		/// Ensures the server list is fetched only on the first drop-down after DoInit.
		/// </summary>
		internal Boolean FListGot;

		public TMyConnectForm(Component AOwner)
			: base(AOwner)
		{
			CreateControls();
		}

		public void btConnectClick(object Sender)
		{
			DoConnect();
		}

		public void edServerDropDown(object Sender)
		{
			if (!FListGot)
			{
				FListGot = true;
				TCursor save_cursor = Forms.Screen.Cursor;
				Forms.Screen.Cursor = Controls.crSQLWait;
				try
				{
					FConnectDialog.GetServerList(edServer.Items);
				}
				finally
				{
					// The previous cursor is restored even if fetching the list fails.
					Forms.Screen.Cursor = save_cursor;
				}
			}
		}

		public void edDatabaseDropDown(object Sender)
		{
			// The database list is refilled on every drop-down, but only for TCustomMyConnection.
			// LoginPrompt is turned off during the fetch and restored afterwards together with the
			// cursor.
			if ((FConnectDialog.Connection is TCustomMyConnection))
			{
				edDatabase.Items.Clear();
				TCursor save_cursor;
				Boolean oldLoginPrompt = FConnectDialog.Connection.LoginPrompt;
				save_cursor = Forms.Screen.Cursor;
				Forms.Screen.Cursor = Controls.crSQLWait;
				try
				{
					FConnectDialog.Connection.LoginPrompt = false;
					MyAccess.GetDatabasesList((FConnectDialog.Connection as TCustomMyConnection), edDatabase.Items);
				}
				finally
				{
					FConnectDialog.Connection.LoginPrompt = oldLoginPrompt;
					Forms.Screen.Cursor = save_cursor;
				}
			}
		}

		public void edExit(object Sender)
		{
			try
			{
				// Port is parsed with StrToInt, so non-numeric text raises an error. On any error,
				// focus moves to the sender control and the exception is rethrown; with a null
				// Sender, as from DoConnect, ActiveControl becomes null.
				FConnectDialog.Connection.Password = edPassword.Text;
				FConnectDialog.Connection.Server = edServer.Text;
				FConnectDialog.Connection.Username = edUsername.Text;
				if (FConnectDialog.Connection is TCustomMyConnection)
				{
					(FConnectDialog.Connection as TCustomMyConnection).Database = edDatabase.Text;
				}
				if (FConnectDialog.Connection is TMyConnection)
				{
					(FConnectDialog.Connection as TMyConnection).Port = SysUtils.StrToInt(edPort.Text);
				}
			}
			catch (Exception)
			{
				ActiveControl = (TWinControl)Sender;
				throw;
			}
		}

		internal void SetConnectDialog(TCustomConnectDialog Value)
		{
			FConnectDialog = Value;
			DoInit();
		}

		protected internal virtual void DoInit()
		{
			FRetry = false;
			FRetries = FConnectDialog.Retries;
			this.Caption = FConnectDialog.Caption;
			FListGot = false;
			System.Reflection.MemberInfo Prop;
			TCustomConnectDialog __with1 = FConnectDialog;
			lbUsername.Caption = __with1.UsernameLabel;
			lbPassword.Caption = __with1.PasswordLabel;
			lbServer.Caption = __with1.ServerLabel;
			btConnect.Caption = __with1.ConnectButton;
			btCancel.Caption = __with1.CancelButton;
			edUsername.Text = __with1.Connection.Username;
			edPassword.Text = __with1.Connection.Password;
			edServer.Text = __with1.Connection.Server;
			// Focuses the password field when a username is already filled in but the password is
			// not.
			if (!String.IsNullOrEmpty(edUsername.Text) && String.IsNullOrEmpty(edPassword.Text))
				ActiveControl = edPassword;
			// Counts visible input rows: username, password and server, plus one each for port and
			// database.
			Int32 height_ = 3;
			// Each optional property is looked up by name, and an absent property leaves the
			// control's design-time setting.
			Prop = TypInfo.GetPropInfo(FConnectDialog, "PortLabel", default(TTypeKinds));
			if (Prop != null)
			{
				lbPort.Caption = TypInfo.GetStrProp(FConnectDialog, Prop);
			}
			Prop = TypInfo.GetPropInfo(FConnectDialog, "DatabaseLabel", default(TTypeKinds));
			if (Prop != null)
			{
				lbDatabase.Caption = TypInfo.GetStrProp(FConnectDialog, Prop);
			}
			Prop = TypInfo.GetPropInfo(FConnectDialog, "ShowPort", default(TTypeKinds));
			if (Prop != null)
			{
				lbPort.Visible = TypInfo.GetOrdProp(FConnectDialog, Prop) != 0;
				edPort.Visible = lbPort.Visible;
				if (edPort.Visible)
				{
					height_ += 1;
				}
			}
			// Vertical spacing between rows, used both for placing the database row and for the
			// form height.
			Int32 vdist = edPassword.Top - edUsername.Top;
			Prop = TypInfo.GetPropInfo(FConnectDialog, "ShowDatabase", default(TTypeKinds));
			if (Prop != null)
			{
				lbDatabase.Visible = TypInfo.GetOrdProp(FConnectDialog, Prop) != 0;
				edDatabase.Visible = lbDatabase.Visible;
				if (edDatabase.Visible)
				{
					height_ += 1;
					Int32 edTop;
					if (edPort.Visible)
					{
						edTop = edPort.Top;
					}
					else
					{
						edTop = edServer.Top;
					}
					// Puts the database row one spacing below the port row or, if port is hidden,
					// below the server row. The label keeps the same offset from its edit as the
					// username label does.
					edDatabase.Top = edTop + vdist;
					lbDatabase.Top = edDatabase.Top + (lbUsername.Top - edUsername.Top);
				}
			}
			Int32 panelHeigh = ClientHeight - Panel.Height;
			// Keeps the part of the form outside Panel and sizes the rest by rows, e.g. spacing 24
			// with port and database shown gives 24 * 5 + 19 = 139 plus that part.
			ClientHeight = vdist * height_ + 19 + panelHeigh;
			if (FConnectDialog.Connection is TCustomMyConnection)
			{
				edDatabase.Text = (FConnectDialog.Connection as TCustomMyConnection).Database;
			}
			// Matched by type name: server and port are disabled for that type and enabled for any
			// other.
			if (FConnectDialog.Connection.GetType().Name == "TMyEmbConnection")
			{
				lbServer.Enabled = false;
				edServer.Enabled = false;
				lbPort.Enabled = false;
				edPort.Enabled = false;
			}
			else
			{
				lbServer.Enabled = true;
				edServer.Enabled = true;
				lbPort.Enabled = true;
				edPort.Enabled = true;
			}
			if (FConnectDialog.Connection is TMyConnection)
			{
				edPort.Text = SysUtils.IntToStr((FConnectDialog.Connection as TMyConnection).Port);
			}
		}

		protected internal virtual void DoConnect()
		{
			try
			{
				edExit(null);
				FConnectDialog.Connection.PerformConnect(FRetry);
				ModalResult = TModalResult.mrOk;
			}
			catch (EDAError E)
			{
				// Only EDAError is counted here; other exceptions pass through without changing
				// FRetries or FRetry. Reaching 0 sets mrCancel before the error is rethrown.
				FRetries -= 1;
				FRetry = true;
				if (FRetries == 0)
				{
					ModalResult = TModalResult.mrCancel;
				}
				// Focus moves to the username for one error code and to the server for another;
				// any other code leaves focus unchanged.
				switch (E.ErrorCode)
				{
					case 1045:
						ActiveControl = edUsername;
						break;
					case 2005:
						ActiveControl = edServer;
						break;
				}
				throw;
			}
		}

		[Browsable(true)]
		public TCustomConnectDialog ConnectDialog
		{
			get
			{
				return FConnectDialog;
			}
			set
			{
				SetConnectDialog(value);
			}
		}

		[Browsable(true)]
		public Boolean OldCreateOrder
		{
			get
			{
				return FOldCreateOrder;
			}
			set
			{
				FOldCreateOrder = value;
			}
		}
	}
}
