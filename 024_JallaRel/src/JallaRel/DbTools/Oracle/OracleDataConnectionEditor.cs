/*
 * Edits the settings of an Oracle connection in a two-tab user control, keeping an
 * OracleConnectionStringBuilder in step with the controls. LoadProperties copies a connection's
 * string and options into the controls while _isLoading is set. The control event handlers then
 * write each edit back into the builder and raise Change, and SaveProperties writes the builder
 * and the options back to the connection. A direct mode swaps the Oracle home picker for SID and
 * port fields. In that mode the server drop-down lists recent hosts kept in the current user's
 * registry; otherwise it lists the data sources of the selected home. A port of 1521, a connect
 * timeout of 60 and the Normal connect mode are removed from the string rather than written.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleDataConnectionEditor : System.Windows.Forms.UserControl, IDataConnectionEditor
	{
		/// <summary>
		/// Display name used for an Oracle home whose registry name is empty; RefreshDataSources
		/// and cbHome_SelectedIndexChanged treat a Home of this value like no Home at all.
		/// </summary>
		private const string DefaultHome = "Instant Client";
		private System.ComponentModel.IContainer components;

		private Crownwood.DotNetMagic.Controls.TabControl tcConnectionProps;
		private Crownwood.DotNetMagic.Controls.TabPage tpGeneral;
		private Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
		private DevExpress.XtraEditors.ComboBoxEdit cbServer;
		private System.Windows.Forms.Label lbServer;
		private System.Windows.Forms.TextBox edPassword;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.TextBox edUser;
		private System.Windows.Forms.Label lbUser;
		private System.Windows.Forms.Label lbCaption;
		private System.Windows.Forms.CheckBox chkSavePassword;
		private System.Windows.Forms.Label lbConnectionName;
		private System.Windows.Forms.TextBox edConnectionName;
		private System.Windows.Forms.Label lbConnectMode;
		private DevExpress.XtraEditors.ComboBoxEdit cbConnectMode;
		private System.Windows.Forms.Label lbHome;
		private DevExpress.XtraEditors.ComboBoxEdit cbHome;
		private System.Windows.Forms.Label lbSid;
		private System.Windows.Forms.TextBox edSid;
		private System.Windows.Forms.CheckBox chkDirect;
		private System.Windows.Forms.CheckBox chkShowAllObjects;
		private System.Windows.Forms.Label lbPort;
		private System.Windows.Forms.CheckBox chkGroupObjects;
		private System.Windows.Forms.Label lbDbmsOptions;
		private DevExpress.XtraEditors.SpinEdit udPort;
		private System.Windows.Forms.CheckBox chkEnableDbmsOutput;
		private System.Windows.Forms.Label lbBufferSize;
		private DevExpress.XtraEditors.SpinEdit udBufferSize;
		private System.Windows.Forms.Label lbBufferBytes;
		private System.Windows.Forms.Label lbTimeouts;
		private System.Windows.Forms.Label lbConnectTimeout;
		private DevExpress.XtraEditors.SpinEdit udConnectTimeout;
		private System.Windows.Forms.Label lbConnectSeconds;
		private System.Windows.Forms.Label lbExecTimeout;
		private DevExpress.XtraEditors.SpinEdit udExecTimeout;
		private System.Windows.Forms.Label lbExecSeconds;
		private System.Windows.Forms.CheckBox chkShowWarnings;
		private System.Windows.Forms.CheckBox chkUnicodeText;

		/// <summary>
		/// The builder being edited; ConnectionString hands out this same instance, and every
		/// handler changes it in place.
		/// </summary>
		private OracleConnectionStringBuilder _oraConnectionString = new OracleConnectionStringBuilder();
		private OracleConnection _refConnection = new OracleConnection();
		private IDataConnection _connection;
		/// <summary>
		/// When true, GenerateConnectionName overwrites the name box with a default name built from
		/// the current string.
		/// </summary>
		private bool _generateName;
		/// <summary>
		/// Set while controls are filled from the builder, so their change handlers neither write
		/// back nor raise Change.
		/// </summary>
		private bool _isLoading;
		/// <summary>
		/// Set when listing the Oracle homes throws; UpdateControls uses it to decide whether the
		/// direct checkbox may be enabled.
		/// </summary>
		private bool _oracleNotInstalled;
		private MruList _mruList;
		private EventHandler evt_Change;
		/// <summary>
		/// While true, a failure to list data sources is shown to the user instead of only being
		/// traced; RefreshDataSources clears it and a home change sets it again.
		/// </summary>
		private bool _firstEdit = true;

		/// <summary>
		/// InitializeComponent must run first because Localize and Initialize touch the controls.
		/// EnableHostControls(false) starts in home layout, lifting the user-through-home rows 32
		/// pixels into the space of the hidden SID and port row.
		/// </summary>
		public OracleDataConnectionEditor()
		{
			InitializeComponent();
			Localize();
			udPort.Refresh();

			tcConnectionProps.Font = WinUtils.FontTahoma;
			this.Font = WinUtils.FontTahoma;

			Initialize();
			EnableHostControls(false);
			if (!ServiceManager.DesignMode)
			{
				WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
				tcConnectionProps.Style = WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds a formatted entry for the registry's default home first, then every listed home, so
		/// index 0 is the default entry when one exists. Any exception marks Oracle as not
		/// installed and is traced, which can leave the list empty or partial.
		/// </summary>
		private void Initialize()
		{
			try
			{
				string homeName;

				// Default oracle home in the registry
				if (OracleConnection.Homes.DefaultHome != null)
				{
					homeName = OracleConnection.Homes.DefaultHome.Name;
					if (homeName == string.Empty)
						homeName = DefaultHome;

					cbHome.Properties.Items.Add(
						string.Format(OracleSR.OracleDataConnectionEditor_Default, homeName));
				}

				foreach (OracleHome home in OracleConnection.Homes)
				{
					homeName = home.Name;
					if (homeName == string.Empty)
						homeName = DefaultHome;

					cbHome.Properties.Items.Add(homeName);
				}
			}
			catch (Exception e)
			{
				_oracleNotInstalled = true;
				Tracer.WriteException(e);
			}
		}

		protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(
				HelpKeywords.ConnectionEditor);
			e.Handled = true;

			base.OnHelpRequested(e);
		}

		/// <summary>
		/// Copies the builder into the controls; callers hold _isLoading so the assignments don't
		/// write back through the handlers. _connection must already be set, since its SavePassword
		/// decides whether the password is shown.
		/// </summary>
		private void UpdateControls()
		{
			bool isEmpty = MiscUtils.IsEmpty(_oraConnectionString.ToString());

			// General tab logic
			cbServer.Text = _oraConnectionString.Server;
			edUser.Text = _oraConnectionString.UserId;
			if (_connection.SavePassword)
				edPassword.Text = _oraConnectionString.Password;

			// The chain below sets the final index, mapping SysDba to 1, SysOper to 2 and any
			// other mode to 0, the order of the combo's items.
			cbConnectMode.SelectedIndex = (int)_oraConnectionString.ConnectMode;
			// Fit the value.
			if (_oraConnectionString.ConnectMode == OracleConnectMode.SysDba)
				cbConnectMode.SelectedIndex = 1;
			else if (_oraConnectionString.ConnectMode == OracleConnectMode.SysOper)
				cbConnectMode.SelectedIndex = 2;
			else
				cbConnectMode.SelectedIndex = 0;

			// With homes listed, an empty Home selects entry 0. With none listed, direct mode can
			// be switched on only when listing failed, the string is not empty and Direct is not
			// already set.
			if (cbHome.Properties.Items.Count > 0)
			{
				if(MiscUtils.IsEmpty(_oraConnectionString.Home))
					cbHome.SelectedIndex = 0;
				else
					cbHome.SelectedItem = _oraConnectionString.Home;
			} 
			else
			{
				chkDirect.Enabled = (_oracleNotInstalled &&
									!isEmpty &&
									!_oraConnectionString.Direct);
			}

			chkDirect.Checked = _oraConnectionString.Direct;
			// An empty string with direct mode neither checked nor enabled forces direct mode.
			// SetHostControls writes Direct, SID and a non-1521 port, and checking the box swaps
			// the layout through chkConnectMode_CheckedChanged.
			if (isEmpty && (!chkDirect.Checked && !chkDirect.Enabled))
			{
				//The providers isn't installed.
				SetHostControls(true);
				chkDirect.Checked = true;
			}

			edSid.Text = _oraConnectionString.Sid;
			udPort.Value = _oraConnectionString.Port;
			// A timeout absent from the string shows as 60, the value
			// udConnectTimeout_EditValueChanged removes from the string.
			if (_oraConnectionString.ShouldSerialize(ConfigRes.ConnectionTimeout))
				udConnectTimeout.Value = _oraConnectionString.ConnectionTimeout;
			else
				udConnectTimeout.Value = (decimal)60;
			chkUnicodeText.Checked = _oraConnectionString.Unicode;
		}

		/// <summary>
		/// Asks a support object built over the current string for a default name and makes it
		/// unique through MiscUtils. _isLoading keeps the name box's TextChanged from switching
		/// auto-naming off. An empty default leaves the name box unchanged.
		/// </summary>
		private void GenerateConnectionName()
		{
			if (_generateName)
			{
				_isLoading = true;
				OracleDataConnectionSupport dataConnectionSupport = 
					new OracleDataConnectionSupport(_connection.ConnectionSupport.Factory);

				dataConnectionSupport.ConnectionString = _oraConnectionString.ToString();

				string defaultName = dataConnectionSupport.GetDefaultName();
				if (defaultName != "")
				{
					edConnectionName.Text = MiscUtils.MakeUniqueName(_connection, defaultName);
				}
				_isLoading = false;
			}
		}

		private void OnPropertyChanged()
		{
			if (evt_Change != null)
				evt_Change(this, new System.EventArgs());
		}

		/// <summary>
		/// Switches between host layout (true: SID and port shown, home hidden) and home layout
		/// (false). Each call moves the rows by 32 pixels, so calls must alternate between true and
		/// false to keep the layout consistent. Timeout fields are enabled only in host layout.
		/// </summary>
		private void EnableHostControls(bool enable)
		{
			if (enable)
			{
				lbServer.Text = OracleSR.OracleDataConnectionEditor_Host;
				lbHome.Visible = false;
				cbHome.Visible = false;
			}
			else
			{
				lbServer.Text = OracleSR.OracleDataConnectionEditor_Server;
				lbSid.Visible = false;
				edSid.Visible = false;
				lbPort.Visible = false;
				udPort.Visible = false;
			}

			// Moves controls whose tab index lies from lbUser (7) up to but not including
			// chkDirect (16): the user, password, save-password, connect mode and home rows. For
			// example, edUser moves from y 96 to 64 when enable is false.
			for (int i = 0; i < tpGeneral.Controls.Count; i++)
			{
				if (tpGeneral.Controls[i].TabIndex >= lbUser.TabIndex &&
					tpGeneral.Controls[i].TabIndex < chkDirect.TabIndex)
				{
					if (enable)
						tpGeneral.Controls[i].Top += 32;
					else
						tpGeneral.Controls[i].Top -= 32;
				}
			}

			if (enable)
			{
				lbSid.Visible = true;
				edSid.Visible = true;
				lbPort.Visible = true;
				udPort.Visible = true;
			}
			else
			{
				lbHome.Visible = true;
				cbHome.Visible = true;
			}

			lbConnectTimeout.Enabled = enable;
			udConnectTimeout.Enabled = enable;
			lbConnectSeconds.Enabled = enable;
			lbExecTimeout.Enabled = enable;
			udExecTimeout.Enabled = enable;
			lbExecSeconds.Enabled = enable;
		}

		/// <summary>
		/// Opens the recent-hosts key read-only and creates the list once, capped at 10 items. A
		/// missing key leaves the list empty, and the key is closed even if loading throws.
		/// </summary>
		private void LoadMruOracleHosts()
		{
			RegistryKey winKey = null;

			try
			{
				winKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");
	
				if (_mruList == null)
					_mruList = new MruList();
				_mruList.MaxCount = 10;
				_mruList.ItemName = "Host";

				if (winKey != null)
				{
					_mruList.LoadFromRegistry(winKey, "Recent Hosts");
				}			
			}
			finally
			{
				if (winKey != null)
					winKey.Close();
			}
		}

		/// <summary>
		/// In direct mode the list holds the recent hosts. Otherwise it holds the data sources of
		/// the selected home, or those from OracleConnection.GetDataSources when Home is empty or
		/// DefaultHome.
		/// </summary>
		private void RefreshDataSources(bool enable)
		{
			cbServer.Properties.Items.Clear();
			if (enable)
			{
				LoadMruOracleHosts();
				if (_mruList != null)
                {
                    foreach (string hostName in _mruList.ItemList)
                    {
                        cbServer.Properties.Items.Add(hostName);
                    }
                }
			}
			else 
			{
				try
				{
					if (_oraConnectionString.Home == "" ||
						_oraConnectionString.Home == DefaultHome)
						cbServer.Properties.Items.AddRange(
							OracleConnection.GetDataSources());
					else
						cbServer.Properties.Items.AddRange(
							OracleConnection.Homes[_oraConnectionString.Home].GetDataSources());
				}
				catch (Exception e)
				{
					// A failure is reported when the first edit is not in direct mode, or whenever
					// the string is empty; every other failure is only traced.
					if (!_oraConnectionString.Direct && _firstEdit ||
						MiscUtils.IsEmpty(_oraConnectionString.ToString()))
						ServiceManager.Messages.ShowError(
							((IToolWindow)ServiceManager.Explorer.Window).HostedControl, e);
					else
						Tracer.WriteException(e);
				}
			}
			_firstEdit = false;
		}

		/// <summary>
		/// Direct mode copies the SID and any port other than 1521 into the builder and drops Home.
		/// Leaving it drops Port and Sid and reapplies the home selection through
		/// cbHome_SelectedIndexChanged, which also refreshes the server list when a server is set.
		/// </summary>
		private void SetHostControls(bool direct)
		{
			_oraConnectionString.Direct = direct;
			if (direct)
			{
				if (udPort.Value != (decimal)1521)
					_oraConnectionString.Port = (int)udPort.Value;
				_oraConnectionString.Sid = edSid.Text;
				_oraConnectionString.Remove("Home");
			}
			else
			{
				_oraConnectionString.Remove("Port");
				_oraConnectionString.Remove("Sid");
				cbHome_SelectedIndexChanged(cbHome, null);
			}
		}

		#region IDataConnectionEditor Members

		public object ConnectionString
		{
			get
			{
				return _oraConnectionString;
			}
		}

		/// <summary>
		/// Usable as soon as the builder serializes to any non-empty text.
		/// </summary>
		public bool IsConnectionStringUsable
		{
			get { return (_oraConnectionString.ToString() != ""); }
		}

		/// <summary>
		/// _connection is stored before UpdateControls, which reads it, and _isLoading stays set
		/// across every control assignment. The support object must be an
		/// OracleDataConnectionSupport, or the casts throw InvalidCastException.
		/// </summary>
		public void LoadProperties(IDataConnection connection)
		{
			if (connection == null)
			{
				throw new System.ArgumentException(SR.DataConnectionEditor_ConnectionNull);
			}

			_connection = connection;

			//Prevents several database access
			_isLoading = true;
			_oraConnectionString.ConnectionString =
				connection.ConnectionSupport.ConnectionString;

			UpdateControls();

			// Saving the password is offered only when a password was actually shown.
			chkSavePassword.Enabled = (edPassword.Text != "");
			chkSavePassword.Checked = connection.SavePassword;

			_generateName = ((OracleDataConnectionSupport)_connection.ConnectionSupport).IsNameAutoGenerated(_connection.Name);
			edConnectionName.Text = connection.Name;

			chkEnableDbmsOutput.Checked = ((OracleDataConnectionSupport)_connection.ConnectionSupport).EnableDbmsOutput;
			chkShowWarnings.Checked = ((OracleDataConnectionSupport)_connection.ConnectionSupport).ShowWarnings;

			lbBufferSize.Enabled = chkEnableDbmsOutput.Checked;
			lbBufferBytes.Enabled = chkEnableDbmsOutput.Checked;
			udBufferSize.Enabled = chkEnableDbmsOutput.Checked;
			udBufferSize.Value = ((OracleDataConnectionSupport)_connection.ConnectionSupport).DbmsBufferSize;

			udExecTimeout.Value = ((DataConnectionSupport)_connection.ConnectionSupport).ExecutionTimeout;

			chkShowAllObjects.Checked = connection.ShowAllObjects;
			chkGroupObjects.Checked = connection.GroupObjects;

			_isLoading = false;
		}

		/// <summary>
		/// The name is regenerated first so the saved Name includes it. Outside direct mode the
		/// connection timeout is dropped from the string. SavePassword is kept only while a
		/// password is typed.
		/// </summary>
		public void SaveProperties(IDataConnection connection)
		{
			GenerateConnectionName();
			if (!chkDirect.Checked)
				_oraConnectionString.Remove(ConfigRes.ConnectionTimeout);
			connection.DisplayConnectionString = _oraConnectionString.ToString();
			connection.SavePassword = chkSavePassword.Enabled && chkSavePassword.Checked;
			connection.Name = edConnectionName.Text;

			OracleDataConnectionSupport dataConnectionSupport = (OracleDataConnectionSupport)(connection.ConnectionSupport);
			dataConnectionSupport.SetConnectionOptions(chkEnableDbmsOutput.Checked, (int)udBufferSize.Value, chkShowWarnings.Checked);
			dataConnectionSupport.ExecutionTimeout = (int)udExecTimeout.Value;

			connection.ShowAllObjects = chkShowAllObjects.Checked;
			connection.GroupObjects = chkGroupObjects.Checked;

			if (chkDirect.Checked && !MiscUtils.IsEmpty(cbServer.Text))
			{
				// Loading before adding keeps hosts saved by earlier sessions; the key is created
				// if missing and the list written back.
				if (_mruList == null)
					LoadMruOracleHosts();
				_mruList.AddItem(cbServer.Text);
	
				RegistryKey winKey = null;
				try
				{
				    winKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");
					if (winKey != null)
					{
						_mruList.SaveToRegistry(winKey, "Recent Hosts");
					}
				}
				finally
				{
					if (winKey != null)
						winKey.Close();
				}
			}
		}

		/// <summary>
		/// Refreshes the controls from a builder changed elsewhere, then regenerates the name,
		/// which needs _isLoading cleared first.
		/// </summary>
		public void OnConnectionStringChanged()
		{
			_isLoading = true;
			UpdateControls();
			_isLoading = false;

			GenerateConnectionName();
		}

		public event System.EventHandler Change
		{
			// Synchronized accessors lock on the control instance while subscribers are added or
			// removed.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
			add
			{
				evt_Change+= value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				evt_Change-= value;
			}
		}

		#endregion

		#region "On Control"

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);
			// The check skips layout when a resize arrives before the controls exist. Spinners
			// right-align to the connect timeout spinner: if lbConnectTimeout.Right is 100, that
			// spinner spans 116 to 156, and udBufferSize (width 56) starts at 100.
			if (lbExecSeconds != null)
			{
				udConnectTimeout.Left = lbConnectTimeout.Right + 16;
				lbConnectSeconds.Left = udConnectTimeout.Right + 8;
				udBufferSize.Left =udConnectTimeout.Right -udBufferSize.Width;
				lbBufferBytes.Left = udBufferSize.Right + 8;
				udExecTimeout.Left = udBufferSize.Right - udExecTimeout.Width;
				lbExecSeconds.Left = udExecTimeout.Right + 8;
			}
		}

		#endregion

		#region Localization

		/// <summary>
		/// lbServer's text set here is replaced by EnableHostControls, which the constructor calls
		/// afterwards.
		/// </summary>
		private void Localize()
		{
			chkUnicodeText.Text = OracleRes.OracleDataConectionEditor_chkUnicodeText;
			chkShowWarnings.Text = OracleRes.OracleDataConectionEditor_chkShowWarningsText;
			chkShowAllObjects.Text = OracleRes.OracleDataConectionEditor_chkShowAllObjectsText;
			chkGroupObjects.Text = OracleRes.OracleDataConectionEditor_chkGroupObjectsText;
			tpGeneral.Title = OracleRes.OracleDataConectionEditor_tpGeneralTitle;
			tpGeneral.ToolTip = OracleRes.OracleDataConectionEditor_tpGeneralToolTip;
			tpAdvanced.Title = OracleRes.OracleDataConectionEditor_tpAdvancedTitle;
			tpAdvanced.ToolTip = OracleRes.OracleDataConectionEditor_tpAdvancedToolTip;			
			lbServer.Text = OracleRes.OracleDataConectionEditor_lbServerText;
			lbPassword.Text = OracleRes.OracleDataConectionEditor_lbPasswordText;
			lbUser.Text = OracleRes.OracleDataConectionEditor_lbUserText;
			lbCaption.Text = OracleRes.OracleDataConectionEditor_lbCaptionText;
			chkSavePassword.Text = OracleRes.OracleDataConectionEditor_chkSavePasswordText;
			lbConnectionName.Text = OracleRes.OracleDataConectionEditor_lbConnectionNameText;
			lbConnectMode.Text = OracleRes.OracleDataConectionEditor_lbConnectModeText;
			lbHome.Text = OracleRes.OracleDataConectionEditor_lbHomeText;
			chkDirect.Text = OracleRes.OracleDataConectionEditor_chkDirectText;
			lbSid.Text = OracleRes.OracleDataConectionEditor_lbSidText;
			lbPort.Text = OracleRes.OracleDataConectionEditor_lbPortText;
			lbDbmsOptions.Text = OracleRes.OracleDataConectionEditor_lbDbmsOptionsText;
			chkEnableDbmsOutput.Text = OracleRes.OracleDataConectionEditor_chkEnableDbmsOutputText;
			lbBufferSize.Text = OracleRes.OracleDataConectionEditor_lbBufferSizeText;
			lbBufferBytes.Text = OracleRes.OracleDataConectionEditor_lbBufferBytesText;
			lbTimeouts.Text = OracleRes.OracleDataConectionEditor_lbTimeoutsText;
			lbConnectTimeout.Text = OracleRes.OracleDataConectionEditor_lbConnectTimeoutText;
			lbConnectSeconds.Text = OracleRes.OracleDataConectionEditor_lbConnectSecondsText;
			lbExecTimeout.Text = OracleRes.OracleDataConectionEditor_lbExecTimeoutText;
			lbExecSeconds.Text = OracleRes.OracleDataConectionEditor_lbExecSecondsText;			
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// udPort starts at 1521, the port value the handlers leave out of the string.
		/// </summary>
		private void InitializeComponent()
		{
			this.tcConnectionProps = new Crownwood.DotNetMagic.Controls.TabControl();
			this.tpGeneral = new Crownwood.DotNetMagic.Controls.TabPage();
			this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
			this.cbServer = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbServer = new System.Windows.Forms.Label();
			this.edPassword = new System.Windows.Forms.TextBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.edUser = new System.Windows.Forms.TextBox();
			this.lbUser = new System.Windows.Forms.Label();
			this.lbCaption = new System.Windows.Forms.Label();
			this.chkSavePassword = new System.Windows.Forms.CheckBox();
			this.lbConnectionName = new System.Windows.Forms.Label();
			this.edConnectionName = new System.Windows.Forms.TextBox();
			this.lbConnectMode = new System.Windows.Forms.Label();
			this.cbConnectMode = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbHome = new System.Windows.Forms.Label();
			this.cbHome = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkDirect = new System.Windows.Forms.CheckBox();
			this.chkShowAllObjects = new System.Windows.Forms.CheckBox();
			this.lbSid = new System.Windows.Forms.Label();
			this.edSid = new System.Windows.Forms.TextBox();
			this.udPort = new DevExpress.XtraEditors.SpinEdit();
			this.lbPort = new System.Windows.Forms.Label();
			this.chkGroupObjects = new System.Windows.Forms.CheckBox();
			this.lbDbmsOptions = new System.Windows.Forms.Label();
			this.chkEnableDbmsOutput = new System.Windows.Forms.CheckBox();
			this.lbBufferSize = new System.Windows.Forms.Label();
			this.udBufferSize = new DevExpress.XtraEditors.SpinEdit();
			this.lbBufferBytes = new System.Windows.Forms.Label();
			this.lbTimeouts = new System.Windows.Forms.Label();
			this.lbConnectTimeout = new System.Windows.Forms.Label();
			this.udConnectTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.lbConnectSeconds = new System.Windows.Forms.Label();
			this.lbExecTimeout = new System.Windows.Forms.Label();
			this.udExecTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.lbExecSeconds = new System.Windows.Forms.Label();
			this.chkShowWarnings = new System.Windows.Forms.CheckBox();
			this.chkUnicodeText = new System.Windows.Forms.CheckBox();
			this.tcConnectionProps.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udBufferSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udConnectTimeout.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udExecTimeout.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tcConnectionProps
			// 
			this.tcConnectionProps.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tcConnectionProps.IDEPixelArea = false;
			this.tcConnectionProps.Name = "tcConnectionProps";
			this.tcConnectionProps.OfficeDockSides = false;
			this.tcConnectionProps.IDE2005PixelBorder = false;
			this.tcConnectionProps.IDE2005HeaderBorder = true;
			this.tcConnectionProps.IDEPixelBorder = false;
			this.tcConnectionProps.OfficePixelBorder = false;
			this.tcConnectionProps.PositionTop = true;
			this.tcConnectionProps.SelectedIndex = 0;
			this.tcConnectionProps.Size = new System.Drawing.Size(288, 340);
			this.tcConnectionProps.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
			this.tcConnectionProps.TabIndex = 0;
			this.tcConnectionProps.AllowDragReorder = false;
			this.tcConnectionProps.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																									  this.tpGeneral,
																									  this.tpAdvanced});
			this.tcConnectionProps.TabStop = true;
			this.tcConnectionProps.TextTips = true;
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.udPort,
																					this.lbPort,
																					this.edSid,
																					this.lbSid,
																					this.chkDirect,
																					this.chkShowAllObjects,
																					this.cbHome,
																					this.lbHome,
																					this.cbConnectMode,
																					this.lbConnectMode,
																					this.edConnectionName,
																					this.lbConnectionName,
																					this.chkSavePassword,
																					this.lbCaption,
																					this.cbServer,
																					this.lbServer,
																					this.edPassword,
																					this.lbPassword,
																					this.edUser,
																					this.lbUser});
			this.tpGeneral.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpGeneral.Location = new System.Drawing.Point(0, 25);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.SelectBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.SelectTextColor = System.Drawing.Color.Empty;
			this.tpGeneral.Size = new System.Drawing.Size(288, 315);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.TabStop = true;
			this.tpGeneral.Visible = false;
			// 
			// tpAdvanced
			// 
			this.tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.chkGroupObjects,
																					 this.lbDbmsOptions,
																					 this.chkEnableDbmsOutput,
																					 this.lbBufferSize,
																					 this.udBufferSize,
																					 this.lbBufferBytes,
																					 this.lbTimeouts,
																					 this.lbConnectTimeout,
																					 this.udConnectTimeout,
																					 this.lbConnectSeconds,
																					 this.lbExecTimeout,
																					 this.udExecTimeout,
																					 this.lbExecSeconds,
																					 this.chkShowWarnings,
																					 this.chkUnicodeText});
			this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Location = new System.Drawing.Point(0, 25);
			this.tpAdvanced.Name = "tpAdvanced";
			this.tpAdvanced.SelectBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Selected = false;
			this.tpAdvanced.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.SelectTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Size = new System.Drawing.Size(288, 315);
			this.tpAdvanced.TabIndex = 0;
			this.tpAdvanced.TabStop = true;
			this.tpAdvanced.Visible = false;
			// 
			// cbServer
			// 
			this.cbServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbServer.Location = new System.Drawing.Point(88, 32);
			this.cbServer.Name = "cbServer";
			this.cbServer.Size = new System.Drawing.Size(192, 21);
			this.cbServer.TabIndex = 2;
			this.cbServer.TextChanged += new System.EventHandler(this.cbServer_TextChanged);
			this.cbServer.Leave += new System.EventHandler(this.Edit_Leave);
			this.cbServer.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbServer.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbServer.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbServer_DropDown);
			// 
			// lbServer
			// 
			this.lbServer.AutoSize = true;
			this.lbServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbServer.Location = new System.Drawing.Point(16, 36);
			this.lbServer.Name = "lbServer";
			this.lbServer.Size = new System.Drawing.Size(40, 14);
			this.lbServer.TabIndex = 1;
			// 
			// edPassword
			// 
			this.edPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edPassword.Location = new System.Drawing.Point(88, 128);
			this.edPassword.Name = "edPassword";
			this.edPassword.PasswordChar = '*';
			this.edPassword.Size = new System.Drawing.Size(192, 21);
			this.edPassword.TabIndex = 10;
			this.edPassword.Text = "";
			this.edPassword.TextChanged += new System.EventHandler(this.OnChangePassword);
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPassword.Location = new System.Drawing.Point(16, 132);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(55, 14);
			this.lbPassword.TabIndex = 9;
			// 
			// edUser
			// 
			this.edUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edUser.Location = new System.Drawing.Point(88, 96);
			this.edUser.Name = "edUser";
			this.edUser.Size = new System.Drawing.Size(192, 21);
			this.edUser.TabIndex = 8;
			this.edUser.Text = "";
			this.edUser.TextChanged += new System.EventHandler(this.OnChangeUser);
			this.edUser.Leave += new System.EventHandler(this.Edit_Leave);
			// 
			// lbUser
			// 
			this.lbUser.AutoSize = true;
			this.lbUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUser.Location = new System.Drawing.Point(16, 100);
			this.lbUser.Name = "lbUser";
			this.lbUser.Size = new System.Drawing.Size(31, 14);
			this.lbUser.TabIndex = 7;
			// 
			// lbCaption
			// 
			this.lbCaption.AutoSize = true;
			this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCaption.Location = new System.Drawing.Point(8, 8);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new System.Drawing.Size(231, 14);
			this.lbCaption.TabIndex = 0;
			// 
			// chkSavePassword
			// 
			this.chkSavePassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSavePassword.Location = new System.Drawing.Point(88, 158);
			this.chkSavePassword.Name = "chkSavePassword";
			this.chkSavePassword.Size = new System.Drawing.Size(165, 16);
			this.chkSavePassword.TabIndex = 11;
			// 
			// lbConnectionName
			// 
			this.lbConnectionName.AutoSize = true;
			this.lbConnectionName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectionName.Location = new System.Drawing.Point(8, 264);
			this.lbConnectionName.Name = "lbConnectionName";
			this.lbConnectionName.Size = new System.Drawing.Size(124, 14);
			this.lbConnectionName.TabIndex = 19;
			// 
			// edConnectionName
			// 
			this.edConnectionName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edConnectionName.Location = new System.Drawing.Point(8, 282);
			this.edConnectionName.Name = "edConnectionName";
			this.edConnectionName.Size = new System.Drawing.Size(272, 21);
			this.edConnectionName.TabIndex = 20;
			this.edConnectionName.Text = "";
			this.edConnectionName.TextChanged += new System.EventHandler(this.edConnectionName_TextChanged);
			// 
			// lbConnectMode
			// 
			this.lbConnectMode.AutoSize = true;
			this.lbConnectMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectMode.Location = new System.Drawing.Point(16, 188);
			this.lbConnectMode.Name = "lbConnectMode";
			this.lbConnectMode.Size = new System.Drawing.Size(63, 14);
			this.lbConnectMode.TabIndex = 12;
			// 
			// cbConnectMode
			// 
			this.cbConnectMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbConnectMode.Properties.Items.AddRange(new object[] {
																		  "Normal",
																		  "SYSDBA",
																		  "SYSOPER"});
			this.cbConnectMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbConnectMode.Location = new System.Drawing.Point(88, 184);
			this.cbConnectMode.Name = "cbConnectMode";
			this.cbConnectMode.Size = new System.Drawing.Size(192, 21);
			this.cbConnectMode.TabIndex = 13;
			this.cbConnectMode.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbConnectMode.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnectMode.SelectedIndexChanged += new System.EventHandler(this.cbConnectMode_SelectedValueChanged);
			// 
			// lbHome
			// 
			this.lbHome.AutoSize = true;
			this.lbHome.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHome.Location = new System.Drawing.Point(16, 220);
			this.lbHome.Name = "lbHome";
			this.lbHome.Size = new System.Drawing.Size(37, 14);
			this.lbHome.TabIndex = 14;
			// 
			// cbHome
			// 
			this.cbHome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbHome.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbHome.Location = new System.Drawing.Point(88, 216);
			this.cbHome.Name = "cbHome";
			this.cbHome.Size = new System.Drawing.Size(192, 21);
			this.cbHome.TabIndex = 15;
			this.cbHome.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbHome.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbHome.SelectedIndexChanged += new System.EventHandler(this.cbHome_SelectedIndexChanged);
			// 
			// chkDirect
			// 
			this.chkDirect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDirect.Location = new System.Drawing.Point(88, 216);
			this.chkDirect.Name = "chkDirect";
			this.chkDirect.Size = new System.Drawing.Size(192, 16);
			this.chkDirect.TabIndex = 16;
			this.chkDirect.CheckedChanged += new System.EventHandler(this.chkConnectMode_CheckedChanged);
			// 
			// chkShowAllObjects
			// 
			this.chkShowAllObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAllObjects.Location = new System.Drawing.Point(88, 240);
			this.chkShowAllObjects.Name = "chkShowAllObjects";
			this.chkShowAllObjects.Size = new System.Drawing.Size(192, 16);
			this.chkShowAllObjects.TabIndex = 16;
			// 
			// lbSid
			// 
			this.lbSid.AutoSize = true;
			this.lbSid.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSid.Location = new System.Drawing.Point(16, 68);
			this.lbSid.Name = "lbSid";
			this.lbSid.Size = new System.Drawing.Size(26, 14);
			this.lbSid.TabIndex = 3;
			// 
			// edSid
			// 
			this.edSid.Location = new System.Drawing.Point(88, 64);
			this.edSid.Name = "edSid";
			this.edSid.Size = new System.Drawing.Size(80, 21);
			this.edSid.TabIndex = 4;
			this.edSid.Text = "";
			this.edSid.TextChanged += new System.EventHandler(this.OnChangeSid);
			this.edSid.Leave += new System.EventHandler(this.Edit_Leave);
			// 
			// udPort
			// 
			this.udPort.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.udPort.EditValue = 0;
			this.udPort.Location = new System.Drawing.Point(216, 64);
			this.udPort.Name = "udPort";
			this.udPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton()});
			this.udPort.Properties.EditMask = "d";
			this.udPort.Properties.IsFloatValue = false;
			this.udPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udPort.Properties.MaxValue = new System.Decimal(new int[] {
																			   65535,
																			   0,
																			   0,
																			   0});
			this.udPort.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.udPort.Size = new System.Drawing.Size(64, 22);
			this.udPort.TabIndex = 6;
			this.udPort.Value = new System.Decimal(new int[] {
																 1521,
																 0,
																 0,
																 0});
			this.udPort.EditValueChanged += new System.EventHandler(this.OnChangePort);
			this.udPort.Leave += new System.EventHandler(this.Edit_Leave);
			// 
			// lbPort
			// 
			this.lbPort.AutoSize = true;
			this.lbPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPort.Location = new System.Drawing.Point(184, 68);
			this.lbPort.Name = "lbPort";
			this.lbPort.Size = new System.Drawing.Size(28, 14);
			this.lbPort.TabIndex = 5;
			this.lbPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			// 
			// chkGroupObjects
			// 
			this.chkGroupObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkGroupObjects.Location = new System.Drawing.Point(8, 12);
			this.chkGroupObjects.Name = "chkGroupObjects";
			this.chkGroupObjects.Size = new System.Drawing.Size(272, 16);
			this.chkGroupObjects.TabIndex = 1;
			// 
			// lbDbmsOptions
			// 
			this.lbDbmsOptions.AutoSize = true;
			this.lbDbmsOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDbmsOptions.Location = new System.Drawing.Point(8, 44);
			this.lbDbmsOptions.Name = "lbDbmsOptions";
			this.lbDbmsOptions.TabStop = false;
			// 
			// chkEnableDbmsOutput
			// 
			this.chkEnableDbmsOutput.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableDbmsOutput.Location = new System.Drawing.Point(16, 68);
			this.chkEnableDbmsOutput.Name = "chkEnableDbmsOutput";
			this.chkEnableDbmsOutput.Size = new System.Drawing.Size(256, 16);
			this.chkEnableDbmsOutput.TabIndex = 2;
			this.chkEnableDbmsOutput.CheckedChanged += new System.EventHandler(this.chkEnableDbmsOutput_CheckedChanged);
			// 
			// lbBufferSize
			// 
			this.lbBufferSize.AutoSize = true;
			this.lbBufferSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBufferSize.Location = new System.Drawing.Point(16, 96);
			this.lbBufferSize.Name = "lbBufferSize";
			this.lbBufferSize.Size = new System.Drawing.Size(63, 14);
			this.lbBufferSize.TabIndex = 3;
			// 
			// udBufferSize
			// 
			this.udBufferSize.Location = new System.Drawing.Point(112, 92);
			this.udBufferSize.Name = "udBufferSize";
			this.udBufferSize.Properties.EditMask = "d";
			this.udBufferSize.Properties.IsFloatValue = false;
			this.udBufferSize.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udBufferSize.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udBufferSize.Properties.MaxValue = new System.Decimal(new int[] {
																					 1000000,
																					 0,
																					 0,
																					 0});
			this.udBufferSize.Properties.MinValue = new System.Decimal(new int[] {
																					 2000,
																					 0,
																					 0,
																					 0});
			this.udBufferSize.Size = new System.Drawing.Size(56, 22);
			this.udBufferSize.TabIndex = 4;
			// 
			// lbBufferBytes
			// 
			this.lbBufferBytes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBufferBytes.Location = new System.Drawing.Point(184, 96);
			this.lbBufferBytes.Name = "lbBufferBytes";
			this.lbBufferBytes.TabStop = false;
			// 
			// lbTimeouts
			// 
			this.lbTimeouts.AutoSize = true;
			this.lbTimeouts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTimeouts.Location = new System.Drawing.Point(8, 128);
			this.lbTimeouts.Name = "lbTimeouts";
			this.lbTimeouts.TabStop = false;
			// 
			// lbConnectTimeout
			// 
			this.lbConnectTimeout.AutoSize = true;
			this.lbConnectTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectTimeout.Location = new System.Drawing.Point(16, 152);
			this.lbConnectTimeout.Name = "lbConnectTimeout";
			this.lbConnectTimeout.TabIndex = 5;
			// 
			// udConnectTimeout
			// 
			this.udConnectTimeout.Location = new System.Drawing.Point(112, 148);
			this.udConnectTimeout.Name = "udConnectTimeout";
			this.udConnectTimeout.Properties.EditMask = "d";
			this.udConnectTimeout.Properties.IsFloatValue = false;
			this.udConnectTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udConnectTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udConnectTimeout.Properties.MaxValue = new System.Decimal(new int[] {
																						 7200,
																						 0,
																						 0,
																						 0});
			this.udConnectTimeout.Size = new System.Drawing.Size(40, 22);
			this.udConnectTimeout.TabIndex = 6;
			this.udConnectTimeout.EditValueChanged += new System.EventHandler(this.udConnectTimeout_EditValueChanged);
			// 
			// lbConnectSeconds
			// 
			this.lbConnectSeconds.AutoSize = true;
			this.lbConnectSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectSeconds.Location = new System.Drawing.Point(160, 152);
			this.lbConnectSeconds.Name = "lbConnectSeconds";
			this.lbConnectSeconds.TabStop = false;
			// 
			// lbExecTimeout
			// 
			this.lbExecTimeout.AutoSize = true;
			this.lbExecTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExecTimeout.Location = new System.Drawing.Point(16, 182);
			this.lbExecTimeout.Name = "lbExecTimeout";
			this.lbExecTimeout.TabIndex = 7;
			// 
			// udExecTimeout
			// 
			this.udExecTimeout.Location = new System.Drawing.Point(128, 178);
			this.udExecTimeout.Name = "udExecTimeout";
			this.udExecTimeout.Properties.EditMask = "d";
			this.udExecTimeout.Properties.IsFloatValue = false;
			this.udExecTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udExecTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udExecTimeout.Properties.MaxValue = new System.Decimal(new int[] {
																					  7200,
																					  0,
																					  0,
																					  0});
			this.udExecTimeout.Size = new System.Drawing.Size(40, 22);
			this.udExecTimeout.TabIndex = 8;
			// 
			// lbExecSeconds
			// 
			this.lbExecSeconds.AutoSize = true;
			this.lbExecSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExecSeconds.Location = new System.Drawing.Point(184, 182);
			this.lbExecSeconds.Name = "lbExecSeconds";
			this.lbExecSeconds.Size = new System.Drawing.Size(63, 14);
			this.lbExecSeconds.TabStop = false;
			// 
			// chkShowWarnings
			// 
			this.chkShowWarnings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowWarnings.Location = new System.Drawing.Point(8, 216);
			this.chkShowWarnings.Name = "chkShowWarnings";
			this.chkShowWarnings.Size = new System.Drawing.Size(272, 16);
			this.chkShowWarnings.TabIndex = 9;
			// 
			// chkUnicodeText
			// 
			this.chkUnicodeText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUnicodeText.Location = new System.Drawing.Point(8, 240);
			this.chkUnicodeText.Name = "chkShowWarnings";
			this.chkUnicodeText.Size = new System.Drawing.Size(272, 16);
			this.chkUnicodeText.TabIndex = 9;
			this.chkUnicodeText.CheckedChanged += new System.EventHandler(this.chkUnicodeText_CheckedChanged);
			// 
			// OracleDataConnectionEditor
			// 
			this.Controls.Add(this.tcConnectionProps);
			this.Name = "OracleDataConnectionEditor";
			this.Size = new System.Drawing.Size(288, 332);
			this.tcConnectionProps.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpAdvanced.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udBufferSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udConnectTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udExecTimeout.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Control Events

		private void cbServer_TextChanged(object sender, System.EventArgs e)
		{
			if (_isLoading)
				return;

			// Written on every keystroke, not only when leaving the box.
			_oraConnectionString.Server = cbServer.Text;
			OnPropertyChanged();
		}

		private void OnChangeUser(object sender, System.EventArgs e)
		{
			if (_isLoading)
				return;

			if (edUser.Text == "")
				_oraConnectionString.Remove("User Id");
			else
				_oraConnectionString.UserId = edUser.Text;

			// Clearing the password also fires OnChangePassword, which disables the save-password
			// box and raises Change itself.
			if (edPassword.Text != "")
			{
				edPassword.Text = "";
				//Make the change event is fired
				//on savePasword is activated.
				return;				
			}
			OnPropertyChanged();
		}

		private void OnChangePassword(object sender, System.EventArgs e)
		{
			if (_isLoading)
				return;

			if (edPassword.Text == "")
				_oraConnectionString.Remove("Password");
			else
				_oraConnectionString.Password = edPassword.Text;
			// Saving the password can be chosen only while a password is typed.
			chkSavePassword.Enabled = (edPassword.Text != "");
			OnPropertyChanged();
		}

		/// <summary>
		/// Leaving the server, user, SID or port box regenerates the name when auto-naming is on.
		/// </summary>
		private void Edit_Leave(object sender, System.EventArgs e)
		{
			GenerateConnectionName();
		}

		private void edConnectionName_TextChanged(object sender, System.EventArgs e)
		{
			if (_isLoading)
				return;
			// Clearing the name turns auto-naming back on; any typed name turns it off.
			_generateName = (edConnectionName.Text == "");

			OnPropertyChanged();
		}

		private void cbConnectMode_SelectedValueChanged(object sender, System.EventArgs e)
		{				
			if (_isLoading)
				return;

			// Index 1 is SYSDBA and 2 is SYSOPER, matching the order of the items. Normal removes
			// the key.
			if (cbConnectMode.SelectedIndex == 1) // SYSDBA
				_oraConnectionString.ConnectMode = OracleConnectMode.SysDba;
			else if (cbConnectMode.SelectedIndex == 2) // SYSOPER
				_oraConnectionString.ConnectMode = OracleConnectMode.SysOper;
			else // NORMAL
				_oraConnectionString.Remove("Connect Mode");
			
			OnPropertyChanged();
		}

		/// <summary>
		/// _firstEdit is set before the _isLoading check, so even a selection made while loading
		/// makes the next failed refresh visible. Index 0 or DefaultHome removes Home from the
		/// string.
		/// </summary>
		private void cbHome_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//Used to refresh the Server.
			_firstEdit = true;

			if (_isLoading)
				return;

			if (cbHome.Properties.Items.Count > 0)
			{
				if (cbHome.SelectedIndex == 0 ||
					(string)cbHome.SelectedItem == DefaultHome) 
					_oraConnectionString.Remove("Home");
				else
					_oraConnectionString.Home = (string)cbHome.SelectedItem;
			}

			OnPropertyChanged();
			if (!MiscUtils.IsEmpty(_oraConnectionString.Server))
			{
				string oldHost = cbServer.Text;
				RefreshDataSources(chkDirect.Checked);
				// A host that is empty or missing from the new list is replaced by the first item.
				// For example, old host A with items [B, A] reselects index 1, while items [B]
				// select B.
				if (cbServer.Properties.Items.Count > 0)
				{
					if (oldHost == string.Empty ||
						!cbServer.Properties.Items.Contains(oldHost))
					{
						cbServer.SelectedIndex = 0;
						return;
					}
				}
				// A host absent from the list is kept as typed.
				if (cbServer.Properties.Items.Contains(oldHost))
					cbServer.SelectedIndex = cbServer.Properties.Items.IndexOf(oldHost);
			}
		}

		/// <summary>
		/// The layout follows the checkbox even while loading, but the builder changes only on user
		/// edits.
		/// </summary>
		private void chkConnectMode_CheckedChanged(object sender, System.EventArgs e)
		{				
			if (!_isLoading)
				SetHostControls(chkDirect.Checked);
			EnableHostControls(chkDirect.Checked);
		}

		private void OnChangeSid(object sender, System.EventArgs e)
		{
			if (!_isLoading)
			{
				// An empty SID removes the key rather than writing an empty value.
				if (edSid.Text == "")
					_oraConnectionString.Remove("Sid");
				else
					_oraConnectionString.Sid = edSid.Text;
				OnPropertyChanged();
			}
		}

		private void OnChangePort(object sender, System.EventArgs e)
		{
			if (!_isLoading)
			{
				// For example, 1522 writes Port=1522, while returning to 1521 removes the key.
				if (udPort.Value == (decimal)1521)
					_oraConnectionString.Remove("Port");
				else
					_oraConnectionString.Port = (int)udPort.Value;
				OnPropertyChanged();
			}
		}

		private void udConnectTimeout_EditValueChanged(object sender, System.EventArgs e)
		{
			if (!_isLoading)
			{
				// 60 removes the key, matching the 60 that UpdateControls shows when the key is
				// absent.
				if (udConnectTimeout.Value == (decimal)60)
					_oraConnectionString.Remove("Connection Timeout");
				else
					_oraConnectionString.ConnectionTimeout = 
						(int)udConnectTimeout.Value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Raises no Change; the buffer size is read only by SaveProperties.
		/// </summary>
		private void chkEnableDbmsOutput_CheckedChanged(object sender, System.EventArgs e)
		{
			lbBufferSize.Enabled = chkEnableDbmsOutput.Checked;
			udBufferSize.Enabled = chkEnableDbmsOutput.Checked;
			lbBufferBytes.Enabled = chkEnableDbmsOutput.Checked;
		}

		private void cbServer_DropDown(object sender, System.ComponentModel.CancelEventArgs e)
		{
			cbServer.SuspendLayout();
			// Rebuilt each time the list is about to open, so recent hosts and data sources match
			// the current mode and home.
			RefreshDataSources(chkDirect.Checked);
			cbServer.ResumeLayout();
		}

		private void chkUnicodeText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_isLoading)
			{
				// Unchecking removes the key rather than writing false.
				if (chkUnicodeText.Checked)
					_oraConnectionString.Unicode = true;
				else 
					_oraConnectionString.Remove("Unicode");
				OnPropertyChanged();
			}
		}

		#endregion
	}
}
