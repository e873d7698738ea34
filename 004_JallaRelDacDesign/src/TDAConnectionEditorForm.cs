/*
 * Connection editor form built on the base editor. It copies the edited connection's login
 * settings into edit controls, writes changes back as they are typed, and shows the connection
 * state with red, yellow and green shapes. The connection arrives through SetComponent into
 * FConnection, and DoInit fills the controls while FInDoInit makes the change handlers ignore
 * those updates. A registry key opened in the constructor holds a server history: GetServerList
 * reads it for the server drop-down, and AddServerToList rewrites it after a successful connect.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Dac.Design
{
	[TUnitName("JallaRel.Dac.Design.DAConnectionEditor")]
	public partial class TDAConnectionEditorForm : TDAEditorForm
	{
		/// <summary>
		/// Meta class for this form; FClassParent points at the base editor's singleton, so the
		/// class chain matches the form's inheritance.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaTDAConnectionEditorForm : TCREditorForm.MetaTCREditorForm
		{
			public static new MetaTDAConnectionEditorForm Instance;

			public MetaTDAConnectionEditorForm()
			{
				base.FInstanceTypeHandle = typeof(TDAConnectionEditorForm).TypeHandle;
				base.FClassParent = TCREditorForm.MetaTCREditorForm.Instance;
			}

			static MetaTDAConnectionEditorForm()
			{
				Instance = new MetaTDAConnectionEditorForm();
				RuntimeHelpers.RunClassConstructor(typeof(TDAConnectionEditorForm).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.h DADesignUtilsClass)
			{
				return new TDAConnectionEditorForm(Owner, DADesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] [In] TCustomForm.__n0be0df517a220723ab663310 Command)
			{
				return new TDAConnectionEditorForm(AOwner, Dummy, Command);
			}
		}

		protected internal TCustomDAConnection FConnection;
		protected internal TPageControl PageControl;
		protected internal TTabSheet tbConnection;
		protected internal TTabSheet shInfo;
		protected internal TGroupBox GroupBox1;
		protected internal TLabel Label3;
		protected internal TLabel Label2;
		protected internal TLabel Label1;
		protected internal TEdit edUsername;
		protected internal TEdit edPassword;
		protected internal TCheckBox cbLoginPrompt;
		protected internal TButton btConnect;
		protected internal TButton btDisconnect;
		protected internal TShape shape4;
		protected internal TShape shape3;
		protected internal TShape shape2;
		protected internal TShape shape1;
		protected internal TShape shRed;
		protected internal TShape shYellow;
		protected internal TShape shGreen;
		protected internal TGroupBox GroupBox2;
		protected internal TMemo meInfo;
		protected internal TImage imLogo;
		protected internal TLabel Label4;
		protected internal TLabel Label5;
		protected internal TLabel Label6;
		protected internal TLabel lbVersion;
		protected internal TLabel lbIDE;
		protected internal TLabel lbEdition;
		protected internal TLabel lbWeb;
		protected internal TLabel lbMail;
		protected internal TShape shAbout;
		protected internal TLabel lbServer;
		protected internal TComboBox edServer;
		/// <summary>
		/// True while DoInit fills the controls; the edit change handlers do nothing while it is
		/// set.
		/// </summary>
		protected internal bool FInDoInit;
		/// <summary>
		/// While set, ChooseExistingConnection does nothing.
		/// </summary>
		protected internal bool FInExistingChange;
		/// <summary>
		/// Server history key; it is null when the constructor could not open it, and the history
		/// methods then do nothing.
		/// </summary>
		public TRegistry FRegistry;

		public void btDisconnectClick(object Sender)
		{
			ChooseExistingConnection();
			try
			{
				// ShowState runs in finally, so the indicators reflect the real state even if
				// Disconnect fails.
				FConnection.Disconnect();
			}
			finally
			{
				ShowState(false);
			}
		}

		public void lbWebClick(object Sender)
		{
			// The label text is used as the host part of the opened URL, and the color goes back
			// to blue after the click.
			HelpUtils.OpenUrl("http://" + lbWeb.Caption);
			lbWeb.Font.Color = TColor.clBlue;
		}

		public void lbMailClick(object Sender)
		{
			HelpUtils.MailTo(lbMail.Caption);
			lbMail.Font.Color = TColor.clBlue;
		}

		public void cbLoginPromptClick(object Sender)
		{
			FConnection.LoginPrompt = cbLoginPrompt.Checked;
		}

		public void lbWebMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			// Hover highlight; moving over shAbout resets both labels to blue.
			lbWeb.Font.Color = (TColor)0x4080FF;
		}

		public void shAboutMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbWeb.Font.Color = TColor.clBlue;
			lbMail.Font.Color = TColor.clBlue;
		}

		public void lbMailMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbMail.Font.Color = (TColor)0x4080FF;
		}

		public void edUsernameChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					// Each edit is written to the connection at once, and the indicator is
					// refreshed even if the assignment throws.
					FConnection.Username = edUsername.Text;
				}
				finally
				{
					ShowState(false);
				}
			}
		}

		public void edPasswordChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					FConnection.Password = edPassword.Text;
				}
				finally
				{
					ShowState(false);
				}
			}
		}

		public void edServerChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					FConnection.Server = edServer.Text;
				}
				finally
				{
					ShowState(false);
				}
			}
		}

		public void btConnectClick(object Sender)
		{
			// Yellow is shown before connecting, and ControlsToConn, empty here, runs before
			// PerformConnect. The server is added to the history only if the connection is
			// actually open. An exception skips the ModalResult line and leaves the form open.
			ShowState(true);
			ChooseExistingConnection();
			MemData.StartWait();
			try
			{
				ControlsToConn();
				FConnection.PerformConnect(false);
				if (((TCustomConnection)FConnection).Connected)
				{
					AddServerToList();
				}
			}
			finally
			{
				MemData.StopWait();
				ShowState(false);
			}
			base.ModalResult = TModalResult.mrOk;
		}

		public virtual void edServerDropDown(object Sender)
		{
			MemData.StartWait();
			try
			{
				// The server list is rebuilt from the registry on every drop-down.
				GetServerList(edServer.Items);
			}
			finally
			{
				MemData.StopWait();
			}
		}

		public void PageControlChange(object Sender)
		{
			// Info is gathered only when the info tab becomes active.
			if (object.Equals(PageControl.ActivePage, shInfo))
			{
				FillInfo();
			}
		}

		public void edServerKeyUp(object Sender, ref ushort Key, TShiftState Shift)
		{
			// Key 13 applies the typed server again.
			if (Key == 13)
			{
				edServerChange(Sender);
			}
		}

		public void edServerExit(object Sender)
		{
			ChooseExistingConnection();
		}

		protected internal virtual TComboBox GetExistingConnectionComboBox()
		{
			return null;
		}

		protected internal void ChooseExistingConnection()
		{
			if (!FInExistingChange && TDADesignUtilsAlias.DBToolsAvailable(DADesignUtilsClass))
			{
				TComboBox existingConnectionComboBox = GetExistingConnectionComboBox();
				// IndexOf gives -1 when the name from DBTools is not in the list, which clears the
				// selection.
				existingConnectionComboBox.ItemIndex = existingConnectionComboBox.Items.IndexOf(DBToolsClient.GetDBToolsService(DADesignUtilsClass).FindConnectionName(FConnection));
			}
		}

		protected internal virtual string GetConnectionCondition()
		{
			return "";
		}

		/// <summary>
		/// Value names are sorted as strings, so "Server 10" comes before "Server 2". Values are
		/// trimmed, and empty or duplicate ones are dropped: "A" and " A " yield one entry.
		/// </summary>
		protected internal virtual void GetServerList(TStrings List)
		{
			List.Clear();
			if (FRegistry != null)
			{
				TStringList names = new TStringList();
				try
				{
					FRegistry.GetValueNames(names);
					names.Sort();
					for (int i = 0; i < names.Count; i++)
					{
						string server = SysUtils.Trim(FRegistry.ReadString(names.get_Strings(i)));
						if (!string.IsNullOrEmpty(server) && List.IndexOf(server) == -1)
						{
							List.Add(server);
						}
					}
				}
				finally
				{
					names.Free();
				}
			}
		}

		/// <summary>
		/// Rewrites the history with the current server first. Each string value is read,
		/// deduplicated and deleted, then the list is written back as "Server 0", "Server 1" and so
		/// on. With current server B and stored A and B, the result is Server 0 = B and Server 1 =
		/// A.
		/// </summary>
		protected internal virtual void AddServerToList()
		{
			if (FRegistry != null)
			{
				TStringList names = null;
				TStringList servers = null;
				try
				{
					names = new TStringList();
					servers = new TStringList();
					servers.Add(FConnection.Server);
					FRegistry.GetValueNames(names);
					names.Sort();
					for (int i = 0; i < names.Count; i++)
					{
						if (FRegistry.GetDataType(names.get_Strings(i)) == TRegDataType.rdString)
						{
							string server = SysUtils.Trim(FRegistry.ReadString(names.get_Strings(i)));
							if (!string.IsNullOrEmpty(server) && servers.IndexOf(server) == -1)
							{
								servers.Add(server);
							}
							FRegistry.DeleteValue(names.get_Strings(i));
						}
					}
					for (int i = 0; i < servers.Count; i++)
					{
						string valueName = SysUtils.Format("Server %d", new object[1] { i });
						FRegistry.WriteString(valueName, servers.get_Strings(i));
					}
				}
				finally
				{
					names.Free();
					servers.Free();
				}
			}
		}

		/// <summary>
		/// All three shapes are reset and one is lit: yellow when asked, else green when connected,
		/// else red. Update repaints at once, before a blocking connect.
		/// </summary>
		protected internal virtual void ShowState([DefaultParameterValue(false)] [In] bool Yellow)
		{
			btDisconnect.Enabled = ((TCustomConnection)FConnection).Connected;
			shRed.Brush.Color = TColor.clBtnFace;
			shYellow.Brush.Color = TColor.clBtnFace;
			shGreen.Brush.Color = TColor.clBtnFace;
			if (Yellow)
			{
				shYellow.Brush.Color = TColor.clYellow;
				((TControl)shYellow).Update();
			}
			else if (((TCustomConnection)FConnection).Connected)
			{
				shGreen.Brush.Color = TColor.clGreen;
				((TControl)shYellow).Update();
			}
			else
			{
				shRed.Brush.Color = TColor.clRed;
			}
		}

		protected internal virtual void ConnToControls()
		{
			edUsername.Text = FConnection.Username;
			edPassword.Text = FConnection.Password;
			edServer.Text = FConnection.Server;
			cbLoginPrompt.Checked = FConnection.LoginPrompt;
		}

		protected internal virtual void ControlsToConn()
		{
		}

		protected internal virtual void FillInfo()
		{
			// LoginPrompt is turned off so connecting for information does not prompt, and the
			// saved value is restored in finally. A failed connect is swallowed.
			bool loginPrompt = FConnection.LoginPrompt;
			try
			{
				FConnection.LoginPrompt = false;
				if (!((TCustomConnection)FConnection).Connected)
				{
					try
					{
						ShowState(true);
						FConnection.Connect();
					}
					catch (Exception exception)
					{
						Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = exception;
						Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
					}
				}
				meInfo.Lines.Clear();
			}
			finally
			{
				FConnection.LoginPrompt = loginPrompt;
				ShowState(false);
			}
		}

		protected internal override void DoInit()
		{
			// Set for the whole initialization and cleared in finally, so an exception cannot
			// leave the change handlers disabled.
			FInDoInit = true;
			try
			{
				base.DoInit();
				string text = "Delphi 2007";
				lbVersion.Caption = "6.20.0.12 ";
				lbIDE.Caption = "for " + text;
				((TControl)lbIDE).Left = ((TControl)lbVersion).Left + ((TControl)lbVersion).Width;
				lbEdition.Caption = "Trial Edition";
				if (TDADesignUtilsAlias.DBToolsAvailable(DADesignUtilsClass))
				{
					// Existing connections matching GetConnectionCondition are loaded into the
					// combo box before the current one is selected.
					DBToolsClient.GetDBToolsService(DADesignUtilsClass).GetConnections(GetExistingConnectionComboBox().Items, GetConnectionCondition());
					ChooseExistingConnection();
				}
				ConnToControls();
				ShowState(false);
			}
			finally
			{
				FInDoInit = false;
			}
		}

		protected internal override Component GetComponent()
		{
			Component fConnection = FConnection;
			return fConnection;
		}

		protected internal override void SetComponent([In] Component Value)
		{
			// A component that is not a TCustomDAConnection makes this cast throw
			// InvalidCastException.
			FConnection = (TCustomDAConnection)Value;
		}

		public TDAConnectionEditorForm(Component Owner, TDADesignUtilsAlias.h DADesignUtilsClass)
			: base(Owner, DADesignUtilsClass)
		{
			FRegistry = new TRegistry();
			// The key is created if missing. If it still cannot be opened, the registry object is
			// freed and FRegistry becomes null.
			if (!FRegistry.OpenKey("\\SOFTWARE\\JallaRel\\" + FCRDesignUtilsClass.GetProjectName() + "\\Connect", true))
			{
				object o = FRegistry;
				SysUtils.FreeAndNil(ref o);
				FRegistry = o as TRegistry;
			}
		}

		public override void Destroy()
		{
			if (!Disposed_)
			{
				// The Disposed_ guard means the registry object is freed only once, and FreeAndNil
				// leaves the field null.
				object o = FRegistry;
				SysUtils.FreeAndNil(ref o);
				FRegistry = o as TRegistry;
				base.Destroy();
				Disposed_ = true;
			}
		}

		static TDAConnectionEditorForm()
		{
			// Forces DAConnectionEditor's static initialization before this type is used.
			RuntimeHelpers.RunClassConstructor(typeof(DAConnectionEditor).TypeHandle);
		}

		[TIdentifier("CreateNew")]
		public TDAConnectionEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Command)
			: base(AOwner, Dummy, Command)
		{
		}
	}
}
