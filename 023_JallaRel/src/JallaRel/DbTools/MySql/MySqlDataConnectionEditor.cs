using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraEditors;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

using JallaRel.XEditors;
using JallaRel.XUtils;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlDataConnectionEditor : UserControl, IDataConnectionEditor
	{
		#region NControl Props

		private System.ComponentModel.IContainer components;
		private Label lbDatabase;
		private Label lbPortText;
		private Label lbHost;
		private TextBox edPassword;
		private Label lbPassword;
		private TextBox edUser;
		private Label lbUser;
		private Label lbCaptionText;
		private CheckBox m_chkSavePassword;
		private Label m_NameLabel;
		private TextBox m_NameField;
		private CheckBox m_chkShowAllObjects;
		private Crownwood.DotNetMagic.Controls.TabControl tcGeneral;
		private Crownwood.DotNetMagic.Controls.TabPage tpPrincipal;
		private Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
		private Crownwood.DotNetMagic.Controls.TabPage tpSecure;

		private ComboBoxEdit cbHost;
		private SpinEdit edPort;
		private ComboBoxEdit cbDatabase;
		private CheckBox chkUnicode;
		private CheckBox chkEmbedded;
		private CheckBox chkUseIniFile;
		private ButtonEdit edBaseDir;
		private ButtonEdit edDataDir;
		private Label lbBaseDir;
		private Label lbDataDir;

		private CheckBox chkUseSecure;
		private RadioButton btUseSSH;
		private RadioButton btUseSSL;
		private Crownwood.DotNetMagic.Controls.TabControl tcConfProtocol;
		private Crownwood.DotNetMagic.Controls.TabPage tpConfSSH;
		private TextBox edPasswordSSH;
		private TextBox edUserSSH;
		private SpinEdit edPortSSH;
		private TextBox edHostSSH;
		private Label lbPasswordSSH;
		private Label lbUserSSH;
		private Label lbPortSSH;
		private Label lbHostSSH;
		private Crownwood.DotNetMagic.Controls.TabPage tpConfSSL;
		private ButtonEdit edAutorityPath;
		private ButtonEdit edCertPath;
		private ButtonEdit edKeyPath;
		private Label lbAuthority;
		private Label lbClientCert;
		private Label lbKey;
		private TextBox edCipher;
		private Label lbCipher;

		private SpinEdit udExecTimeout;
		private SpinEdit udConnectTimeout;
		private Label lbExecSeconds;
		private Label lbConnectSeconds;
		private Label lbExecTimeout;
		private Label lbConnectTimeout;
		#endregion

		#region Private Members

		// Connection being edited
		private IDataConnection m_Connection;

		// Indicates whether the connection name was generated automatically
		private bool m_DefaultConnectionName;
		/// <summary>
		/// While true, handlers that react to edits do nothing, so loading values into the controls
		/// is not taken for a user change.
		/// </summary>
		private bool m_IgnoreChanges;

		// Indicates whether any parameter was changed by the user
		private bool m_ParametersChanged;

		// Properties
		private MySqlConnectionStringBuilder m_Props = new MySqlConnectionStringBuilder();

		// Connection used to list the server databases
		private MySqlConnection m_PredefConn = new MySqlConnection();

		// Indica si se ha de inicializar cbDatabase
		private bool m_InitializeDatabases = true;
		private string m_OldHost = string.Empty;

		private MruList m_mru_host = new MruList();
		#endregion

		public MySqlDataConnectionEditor()
		{
			this.InitializeComponent();
			this.PostInit();

			#region UI modifications

			m_NameLabel.SendToBack();

			chkEmbedded.AutoSize = true;
			m_chkSavePassword.AutoSize = true;
			chkUnicode.AutoSize = true;
			chkUseIniFile.AutoSize = true;
			chkUseSecure.AutoSize = true;
			m_chkShowAllObjects.AutoSize = true;

			#endregion
			if (ServiceManager.DesignMode == false)
			{
				WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
				this.tcConfProtocol.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
				this.tcGeneral.Style = this.tcConfProtocol.Style;
			}

			edBaseDir.Properties.MaxLength = 512;
			edDataDir.Properties.MaxLength = 512;

			this.Font = WinUtils.FontTahoma;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ConnectionEditor);
			e.Handled = true;
			base.OnHelpRequested (e);
		}

		#region Internal Properties

		public MruList MruHost
		{
			get
			{
				return m_mru_host;
			}
		}

		#endregion

		#region Internal Methods

		// Loads current properties in the UI
		private void LoadUIProps()
		{
			// General Tab
			this.cbHost.Text = m_Props.Host;
			this.edPort.Value = m_Props.Port;
			this.edUser.Text = m_Props.UserId;
			this.edPassword.Text = m_Props.Password;
			this.cbDatabase.Text = m_Props.Database;
			this.chkUnicode.Checked = m_Props.Unicode;
			// With no stored timeout the spinner shows 60, the same value
			// udConnectTimeout_EditValueChanged turns back into "no key", so a load followed by a
			// save leaves the string unchanged.
			if (m_Props.ShouldSerialize(ConfigRes.ConnectionTimeout))
				udConnectTimeout.Value = m_Props.ConnectionTimeout;
			else
				udConnectTimeout.Value =  new decimal(60);

			// Secure Tab
			LoadSecureUIProps();

			// Advanced Tab
			LoadAdvancedUIProps();
		}

		// Assigns a generated name when the connection name is the default one
		private void UpdateDefaultConnectionName()
		{
			if (m_DefaultConnectionName)
			{
				// The name field is filled in code, and its TextChanged handler would otherwise
				// reset m_DefaultConnectionName and raise Change.
				this.m_IgnoreChanges = true;
				MySqlDataConnectionSupport support = new MySqlDataConnectionSupport(m_Connection.ConnectionSupport.Factory);
				support.ConnectionString = m_Props.ConnectionString;
				string name = support.GetDefaultName();
				// An empty generated name leaves the current text alone. MakeUniqueName keeps the
				// generated name from clashing with existing connections.
				if (name != "")
					m_NameField.Text = MiscUtils.MakeUniqueName(m_Connection, name);
				this.m_IgnoreChanges = false;
			}
		}

		// Connects to the server and fills the list of available databases
		private void GetDatabases()
		{
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					this.cbDatabase.Properties.Items.Clear();
					// The list is taken from the values on screen, not from the saved connection,
					// so unsaved edits are used.
					FillProps();
					m_PredefConn.ConnectionString = m_Props.ConnectionString;
#if PROVIDER_PARTS
					// A hidden member, called with an empty string before Open; what stands for it is not known.
					m_PredefConn.f("");
#endif
					m_PredefConn.Open();
					MySqlCommand command = new MySqlCommand("SHOW DATABASES", m_PredefConn);
					MySqlDataReader reader = command.ExecuteReader();
					while (reader.Read())
						this.cbDatabase.Properties.Items.Add(reader.GetString(0));
					reader.Close();
					// The list is reloaded only after a parameter changes (ChangeProperty sets the
					// flag again); after a failure the flag stays set, so the next popup tries
					// once more.
					m_InitializeDatabases = false;
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
			finally
			{
				m_PredefConn.Close();
				ServiceManager.Wait.Stop();
			}
		}

		private void OnParameterChange()
		{
			m_ParametersChanged = true;
			if (EventChange != null)
				EventChange(this, EventArgs.Empty);
		}

		// Fill Property with UI props
		private void FillProps()
		{
			// General Tab
			if ((this.cbHost.Text == string.Empty) || chkEmbedded.Checked)
				m_Props.Remove("Host");
			else m_Props.Host = this.cbHost.Text;

			// 3306 is left out of the string, so the stored connection string carries a port only
			// when it differs from that value; embedded mode never stores host or port.
			if ((this.edPort.Value == 3306) || chkEmbedded.Checked)
				m_Props.Remove("Port");
			else m_Props.Port = Convert.ToInt32(this.edPort.Value);

			if (this.edUser.Text == string.Empty)
				m_Props.Remove("User Id");
			else m_Props.UserId = this.edUser.Text;

			if (this.edPassword.Text == string.Empty)
				m_Props.Remove("Password");
			else m_Props.Password = this.edPassword.Text;
				
			if (this.cbDatabase.Text == string.Empty)
				m_Props.Remove("Database");
			else m_Props.Database = this.cbDatabase.Text;

			if (this.chkUnicode.Checked)
				m_Props.Unicode = true;
			else
				m_Props.Remove("Unicode");

			// Embedded Props
			if (chkEmbedded.Checked)
			{
				if (chkUseIniFile.Checked)
					m_Props.ServerParameters = string.Empty;
				else
				{
					// Both folders must exist before they become server parameters; otherwise this
					// throws, and UpdateDatabaseProperty swallows only that exception so a
					// half-typed path does not interrupt the user. Backslashes become forward
					// slashes, e.g. C:\mysql gives --basedir=C:/mysql.
					if (Directory.Exists(edDataDir.Text) && Directory.Exists(this.edBaseDir.Text))
						m_Props.ServerParameters = string.Format("--basedir={0};--datadir={1}", edBaseDir.Text.Replace('\\', '/'), edDataDir.Text.Replace('\\', '/'));
					else
						throw new DirectoryNotFoundException(MySqlSR.MySqlDataConnectionEditor_DirectoryNotFound);
				}
				m_Props.Embedded = true;
			}
			else
			{
				m_Props.Remove("Embedded");
				m_Props.Remove("Server Parameters");
			}

			// Secure Tab
			FillSecureProps();
		}

		private void FillSecureProps()
		{
			if (chkUseSecure.Checked)
			{
				// SSL and SSH exclude each other: picking one removes the keys of the other, so
				// switching protocols leaves no stale settings in the string.
				if (btUseSSL.Checked)
				{
					// Remove SSH Props
					m_Props.Remove("SSH Host");
					m_Props.Remove("SSH User");
					m_Props.Remove("SSH Password");
					m_Props.Remove("SSH Port");

					m_Props.Protocol = MySqlProtocol.Ssl;
					m_Props.SslCACert = "file://" + edAutorityPath.Text;
					m_Props.SslCert = "file://" +edCertPath.Text;
					m_Props.SslKey = "file://" + edKeyPath.Text;
					m_Props.SslCipherList = edCipher.Text;
				}
				if (btUseSSH.Checked)
				{
					// Remove Previous SSL props
					m_Props.Remove("SSL CA Cert");
					m_Props.Remove("SSL Cert");
					m_Props.Remove("SSL Key");
					m_Props.Remove("SSL Cipher List");

					m_Props.Protocol = MySqlProtocol.Ssh;
					m_Props.SshHost = edHostSSH.Text;
					m_Props.SshUser = edUserSSH.Text;
					m_Props.SshPassword = edPasswordSSH.Text;
					m_Props.SshPort = Convert.ToInt32(edPortSSH.Value);
				}
			}
			else
				m_Props.Remove("Protocol");
		}

		private void LoadSecureUIProps()
		{
			// Tcp, the protocol of a string without one, is read as "no secure channel"; any other
			// value turns the secure options on, and anything that is not SSL loads as SSH.
			if (m_Props.Protocol == MySqlProtocol.Tcp)
			{
				chkUseSecure.Checked = false;
				return;
			}

			chkUseSecure.Checked = true;
			if (m_Props.Protocol == MySqlProtocol.Ssl)
			{
				btUseSSL.Checked = true;
				btUseSSH.Checked = false;
				edAutorityPath.Text = RemoveSSLSuffix(m_Props.SslCACert);
				edCertPath.Text = RemoveSSLSuffix(m_Props.SslCert);
				edKeyPath.Text = RemoveSSLSuffix(m_Props.SslKey);
				edCipher.Text = m_Props.SslCipherList;
			}
			else
			{
				btUseSSL.Checked = false;
				btUseSSH.Checked = true;
				edHostSSH.Text = m_Props.SshHost;
				edUserSSH.Text = m_Props.SshUser;
				edPasswordSSH.Text = m_Props.SshPassword;
				edPortSSH.Value = m_Props.SshPort;
			}
		}

		private void LoadAdvancedUIProps()
		{
			if (m_Props.Embedded == false)
			{
				if (chkEmbedded.Checked)
					chkEmbedded.Checked = false;
				return;
			}
			chkEmbedded.Checked = true;

			// Embedded Props
			string basedir, datadir;
			MySqlServerInformation.GetEmbeddedParameters(m_Props.ServerParameters, out basedir, out datadir);
			this.edBaseDir.Text = basedir;
			this.edDataDir.Text = datadir;
			
			// Check if we are using an INI or not
			bool useIniFile = MiscUtils.IsEmpty(this.edBaseDir.Text);
			// Setting Checked to its current value raises no CheckedChanged, so the handler is
			// called directly to bring the folder fields to the right enabled state.
			if (useIniFile != this.chkUseIniFile.Checked)
				this.chkUseIniFile.Checked = useIniFile;
			else edBaseDir_CheckedChanged(this.chkUseIniFile, null);
		}

		private void GetSelectedPath(FileDialog dialog, string path)
		{
			string selPath = "";
			if (!MiscUtils.IsEmpty(path))
			{
				// A bare root such as "C:\" is used as is; for any other path its folder becomes
				// the dialog's starting folder, and only when that folder exists.
				selPath = Path.GetPathRoot(path).ToUpper() == path.ToUpper() ? path : Path.GetDirectoryName(path);
			}
			
			if (dialog.InitialDirectory.Equals(selPath) == false && Directory.Exists(selPath))
				dialog.InitialDirectory = selPath;
		}

		private string RemoveSSLSuffix(string path)
		{
			int idx = path.IndexOf("file://");
			if (idx != -1)
				return path.Substring(idx + 7);
			return path;
		}

		#endregion

		#region IDataConnectionEditor Members

		public object ConnectionString
		{
			get
			{
				FillProps();
				return m_Props;
			}
		}

		public bool IsConnectionStringUsable
		{
			get { return true; }
		}

		public void LoadProperties(IDataConnection connection)
		{
			// If the connection is null, throws an exception
			if (connection == null)
				throw new ArgumentException(SR.DataConnectionEditor_ConnectionNull);

			this.m_Connection = connection;

			this.m_ParametersChanged = false;
			this.m_IgnoreChanges = true;

			// Setting up the properties
			if (connection.SavePassword)
				m_Props.ConnectionString = connection.ConnectionSupport.ConnectionString;
			else
				m_Props.ConnectionString = connection.DisplayConnectionString;
		    LoadUIProps();

			this.m_chkSavePassword.Checked = connection.SavePassword;
			m_DefaultConnectionName = (this.m_Connection.ConnectionSupport as DataConnectionSupport).IsNameAutoGenerated(connection.Name);

			this.udExecTimeout.Value = ((DataConnectionSupport)m_Connection.ConnectionSupport).ExecutionTimeout;
			// Assigns the connection name
			this.m_NameField.Text = connection.Name;
			// With no database chosen, all objects are shown and the box is locked, the same rule
			// as UpdateShowAllDatabasesProperties.
			this.m_chkShowAllObjects.Checked = connection.ShowAllObjects ||  (this.cbDatabase.Text == string.Empty);
			this.m_chkShowAllObjects.Enabled = this.cbDatabase.Text != string.Empty;

			// Done
			this.m_IgnoreChanges = false;
		}

		public void SaveProperties(IDataConnection connection)
		{
			FillProps();
			this.UpdateDefaultConnectionName();

			string connString = m_Props.ConnectionString;
			// An empty string is stored as an explicit localhost host, so the connection always
			// names a server.
			if (connString == "")
				connString ="Host=localhost;";
			connection.DisplayConnectionString = connString;
			connection.SavePassword = this.m_chkSavePassword.Checked;
			string name = m_NameField.Text;
			connection.Name = name;
			// OK, maybe the connection name was already in use, let's abort..
			if (connection.Name != name)
			{
				m_NameField.Focus();
				throw new OperationAbortedException();
			}

			// Show all objects
			connection.ShowAllObjects = !m_chkShowAllObjects.Enabled || m_chkShowAllObjects.Checked;
			((DataConnectionSupport)connection.ConnectionSupport).ExecutionTimeout = (int)this.udExecTimeout.Value;

			// The warning appears only when something was edited; Cancel, the second button,
			// aborts the save.
			if (m_ParametersChanged && connection.ConnectionSupport.Database == string.Empty)
			{
				if (ServiceManager.Messages.ShowCustomMessage(
					this,
					SR.DatabaseIsEmpty,
					ServiceManager.Messages.DefaultCaption,
					HelpKeywords.ConnectionEditorGeneral,
					new string [] {SR.OkButton, SR.CancelButton },
					0, 1,
					MessageBoxIcon.Warning) == 1)
				{
					throw new OperationAbortedException();
				}
			}

			// Only a non-empty host goes into the recent hosts list, which is written back to the
			// registry right away.
			if (!MiscUtils.IsEmpty(cbHost.Text))
			{
				MruHost.AddItem(cbHost.Text);

				// Save host MRU
				RegistryKey productKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
				if (productKey != null)
				{
					MruHost.SaveToRegistry(productKey, "Recent Hosts");
					productKey.Close();
				}
			}
		}

		public void OnConnectionStringChanged()
		{
			this.m_IgnoreChanges = true;
			LoadUIProps();
			this.m_IgnoreChanges = false;
			this.UpdateDefaultConnectionName();
		}
		
		#endregion
        
		#region IDataConnectionEditor Events

		private EventHandler EventChange;

		public event System.EventHandler Change
		{
			add
			{
				this.EventChange += value;
			}
			remove
			{
				this.EventChange -= value;
			}
		}

		#endregion

		#region NControl Impl

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lbDatabase = new Label();
			this.lbPortText = new Label();
			this.lbHost = new Label();
			this.edPassword = new TextBox();
			this.lbPassword = new Label();
			this.edUser = new TextBox();
			this.lbUser = new Label();
			this.lbCaptionText = new Label();
			this.m_chkSavePassword = new CheckBox();
			this.m_NameLabel = new Label();
			this.m_NameField = new TextBox();
			this.m_chkShowAllObjects = new CheckBox();
			this.tcGeneral = new Crownwood.DotNetMagic.Controls.TabControl();
			this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
			this.chkEmbedded = new System.Windows.Forms.CheckBox();
			this.chkUseIniFile = new System.Windows.Forms.CheckBox();
			this.chkUnicode = new System.Windows.Forms.CheckBox();
			this.edDataDir = new DevExpress.XtraEditors.ButtonEdit();
			this.edBaseDir = new DevExpress.XtraEditors.ButtonEdit();
			this.lbDataDir = new System.Windows.Forms.Label();
			this.lbBaseDir = new System.Windows.Forms.Label();
			this.tpPrincipal = new Crownwood.DotNetMagic.Controls.TabPage();
			this.cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
			this.edPort = new DevExpress.XtraEditors.SpinEdit();
			this.cbHost = new DevExpress.XtraEditors.ComboBoxEdit();
			this.tpSecure = new Crownwood.DotNetMagic.Controls.TabPage();
			this.btUseSSL = new System.Windows.Forms.RadioButton();
			this.btUseSSH = new System.Windows.Forms.RadioButton();
			this.chkUseSecure = new System.Windows.Forms.CheckBox();
			this.tcConfProtocol = new Crownwood.DotNetMagic.Controls.TabControl();
			this.tpConfSSL = new Crownwood.DotNetMagic.Controls.TabPage();
			this.edCertPath = new DevExpress.XtraEditors.ButtonEdit();
			this.edAutorityPath = new DevExpress.XtraEditors.ButtonEdit();
			this.edKeyPath = new DevExpress.XtraEditors.ButtonEdit();
			this.lbAuthority = new System.Windows.Forms.Label();
			this.lbClientCert = new System.Windows.Forms.Label();
			this.lbKey = new System.Windows.Forms.Label();
			this.edCipher = new System.Windows.Forms.TextBox();
			this.lbCipher = new System.Windows.Forms.Label();
			this.tpConfSSH = new Crownwood.DotNetMagic.Controls.TabPage();
			this.edPasswordSSH = new System.Windows.Forms.TextBox();
			this.edUserSSH = new System.Windows.Forms.TextBox();
			this.edPortSSH = new DevExpress.XtraEditors.SpinEdit();
			this.edHostSSH = new System.Windows.Forms.TextBox();
			this.lbPasswordSSH = new System.Windows.Forms.Label();
			this.lbUserSSH = new System.Windows.Forms.Label();
			this.lbPortSSH = new System.Windows.Forms.Label();
			this.lbHostSSH = new System.Windows.Forms.Label();
			this.udExecTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.udConnectTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.lbExecSeconds = new System.Windows.Forms.Label();
			this.lbConnectSeconds = new System.Windows.Forms.Label();
			this.lbExecTimeout = new System.Windows.Forms.Label();
			this.lbConnectTimeout = new System.Windows.Forms.Label();
			this.tcGeneral.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edDataDir.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edBaseDir.Properties)).BeginInit();
			this.tpPrincipal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).BeginInit();
			this.tpSecure.SuspendLayout();
			this.tcConfProtocol.SuspendLayout();
			this.tpConfSSL.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edCertPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edAutorityPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edKeyPath.Properties)).BeginInit();
			this.tpConfSSH.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edPortSSH.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udExecTimeout.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udConnectTimeout.Properties)).BeginInit();
			this.SuspendLayout();
			//
			// lbDatabase
			//
			this.lbDatabase.AutoSize = true;
			this.lbDatabase.FlatStyle = FlatStyle.System;
			this.lbDatabase.Location = new System.Drawing.Point(16, 184);
			this.lbDatabase.Name = "lbDatabase";
			this.lbDatabase.Size = new System.Drawing.Size(55, 17);
			this.lbDatabase.TabIndex = 10;
			//
			// lbPortText
			//
			this.lbPortText.AutoSize = true;
			this.lbPortText.FlatStyle = FlatStyle.System;
			this.lbPortText.Location = new System.Drawing.Point(16, 68);
			this.lbPortText.Name = "lbPort";
			this.lbPortText.Size = new System.Drawing.Size(28, 17);
			this.lbPortText.TabIndex = 3;
			//
			// lbHost
			//
			this.lbHost.AutoSize = true;
			this.lbHost.FlatStyle = FlatStyle.System;
			this.lbHost.Location = new System.Drawing.Point(16, 36);
			this.lbHost.Name = "lbHost";
			this.lbHost.Size = new System.Drawing.Size(31, 17);
			this.lbHost.TabIndex = 1;
			//
			// edPassword
			//
			this.edPassword.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.edPassword.Location = new System.Drawing.Point(88, 128);
			this.edPassword.Name = "edPassword";
			this.edPassword.PasswordChar = '*';
			this.edPassword.Size = new System.Drawing.Size(192, 21);
			this.edPassword.TabIndex = 8;
			this.edPassword.Text = "";
			this.edPassword.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbPassword
			//
			this.lbPassword.AutoSize = true;
			this.lbPassword.FlatStyle = FlatStyle.System;
			this.lbPassword.Location = new System.Drawing.Point(16, 132);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(55, 17);
			this.lbPassword.TabIndex = 7;
			//
			// edUser
			//
			this.edUser.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.edUser.Location = new System.Drawing.Point(88, 96);
			this.edUser.Name = "edUser";
			this.edUser.Size = new System.Drawing.Size(192, 21);
			this.edUser.TabIndex = 6;
			this.edUser.Text = "";
			this.edUser.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbUser
			//
			this.lbUser.AutoSize = true;
			this.lbUser.FlatStyle = FlatStyle.System;
			this.lbUser.Location = new System.Drawing.Point(16, 100);
			this.lbUser.Name = "lbUser";
			this.lbUser.Size = new System.Drawing.Size(31, 17);
			this.lbUser.TabIndex = 5;
			//
			// lbCaptionText
			//
			this.lbCaptionText.AutoSize = true;
			this.lbCaptionText.Location = new System.Drawing.Point(8, 8);
			this.lbCaptionText.Name = "lbCaption";
			this.lbCaptionText.Size = new System.Drawing.Size(234, 17);
			this.lbCaptionText.TabIndex = 0;
			//
			// m_chkSavePassword
			//
			this.m_chkSavePassword.FlatStyle = FlatStyle.System;
			this.m_chkSavePassword.Location = new System.Drawing.Point(88, 156);
			this.m_chkSavePassword.Name = "chkSavePassword";
			this.m_chkSavePassword.Size = new System.Drawing.Size(220, 16);
			this.m_chkSavePassword.TabIndex = 9;
			//
			// m_NameLabel
			//
			this.m_NameLabel.AutoSize = true;
			this.m_NameLabel.FlatStyle = FlatStyle.System;
			this.m_NameLabel.Location = new System.Drawing.Point(8, 240);
			this.m_NameLabel.Name = "lbConnectionName";
			this.m_NameLabel.Size = new System.Drawing.Size(124, 17);
			this.m_NameLabel.TabIndex = 13;
			//
			// m_NameField
			//
			this.m_NameField.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_NameField.Location = new System.Drawing.Point(8, 258);
			this.m_NameField.Name = "edConnectionName";
			this.m_NameField.Size = new System.Drawing.Size(272, 21);
			this.m_NameField.TabIndex = 14;
			this.m_NameField.Text = "";
			this.m_NameField.TextChanged += new System.EventHandler(this.OnConnectionNameTextBoxLostFocus);
			//
			// m_chkShowAllObjects
			//
			this.m_chkShowAllObjects.FlatStyle = FlatStyle.System;
			this.m_chkShowAllObjects.Location = new System.Drawing.Point(88, 210);
			this.m_chkShowAllObjects.Name = "chkShowAllDatabases";
			this.m_chkShowAllObjects.Size = new System.Drawing.Size(192, 16);
			this.m_chkShowAllObjects.TabIndex = 12;
			//
			// tcGeneral
			//
			this.tcGeneral.AllowDragReorder = false;
			this.tcGeneral.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
			this.tcGeneral.IDE2005HeaderBorder = true;
			this.tcGeneral.IDE2005PixelBorder = false;
			this.tcGeneral.IDEPixelArea = false;
			this.tcGeneral.Location = new System.Drawing.Point(0, 0);
			this.tcGeneral.Name = "tcConnectionProps";
			this.tcGeneral.OfficeDockSides = false;
			this.tcGeneral.OfficePixelBorder = false;
			this.tcGeneral.PositionTop = true;
			this.tcGeneral.SelectedIndex = 0;
			this.tcGeneral.ShowDropSelect = false;
			this.tcGeneral.Size = new System.Drawing.Size(288, 320);
			this.tcGeneral.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			this.tcGeneral.TabIndex = 0;
			this.tcGeneral.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																							   this.tpPrincipal,
																							   this.tpAdvanced,
																							   this.tpSecure});
			this.tcGeneral.TabStop = true;
			this.tcGeneral.TextTips = true;
			//
			// tpAdvanced
			//
			this.tpAdvanced.Controls.Add(this.udExecTimeout);
			this.tpAdvanced.Controls.Add(this.udConnectTimeout);
			this.tpAdvanced.Controls.Add(this.lbExecSeconds);
			this.tpAdvanced.Controls.Add(this.lbConnectSeconds);
			this.tpAdvanced.Controls.Add(this.lbExecTimeout);
			this.tpAdvanced.Controls.Add(this.lbConnectTimeout);
			this.tpAdvanced.Controls.Add(this.chkEmbedded);
			this.tpAdvanced.Controls.Add(this.chkUseIniFile);
			this.tpAdvanced.Controls.Add(this.chkUnicode);
			this.tpAdvanced.Controls.Add(this.edDataDir);
			this.tpAdvanced.Controls.Add(this.edBaseDir);
			this.tpAdvanced.Controls.Add(this.lbDataDir);
			this.tpAdvanced.Controls.Add(this.lbBaseDir);
			this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Location = new System.Drawing.Point(0, 24);
			this.tpAdvanced.Name = "tpAdvanced";
			this.tpAdvanced.SelectBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Selected = false;
			this.tpAdvanced.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpAdvanced.SelectTextColor = System.Drawing.Color.Empty;
			this.tpAdvanced.Size = new System.Drawing.Size(288, 296);
			this.tpAdvanced.TabIndex = 0;
			this.tpAdvanced.TabStop = true;
			//
			// chkEmbedded
			//
			this.chkEmbedded.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEmbedded.Location = new System.Drawing.Point(8, 96);
			this.chkEmbedded.Name = "chkEmbedded";
			this.chkEmbedded.Size = new System.Drawing.Size(216, 24);
			this.chkEmbedded.TabIndex = 7;
			this.chkEmbedded.Validated += new System.EventHandler(this.UpdateDatabaseProperty);
			this.chkEmbedded.CheckedChanged += new System.EventHandler(this.chkEmbedded_CheckedChanged);
			//
			// chkUseIniFile
			//
			this.chkUseIniFile.Checked = true;
			this.chkUseIniFile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseIniFile.Enabled = false;
			this.chkUseIniFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseIniFile.Location = new System.Drawing.Point(24, 128);
			this.chkUseIniFile.Name = "chkUseIniFile";
			this.chkUseIniFile.Size = new System.Drawing.Size(155, 24);
			this.chkUseIniFile.TabIndex = 8;
			this.chkUseIniFile.CheckedChanged += new System.EventHandler(this.edBaseDir_CheckedChanged);
			//
			// chkUnicode
			//
			this.chkUnicode.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.chkUnicode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUnicode.Location = new System.Drawing.Point(8, 72);
			this.chkUnicode.Name = "chkUnicode";
			this.chkUnicode.Size = new System.Drawing.Size(150, 24);
			this.chkUnicode.TabIndex = 6;
			//
			// edDataDir
			//
			this.edDataDir.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edDataDir.EditValue = "";
			this.edDataDir.Location = new System.Drawing.Point(8, 224);
			this.edDataDir.Name = "edDataDir";
			this.edDataDir.Enabled = false;
			this.edDataDir.Properties.Appearance.Options.UseFont = true;
			this.edDataDir.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edDataDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edDataDir.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edDataDir.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edDataDir.Size = new System.Drawing.Size(272, 22);
			this.edDataDir.TabIndex = 12;
			this.edDataDir.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edBrowse_ButtonClick);
			this.edDataDir.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edBaseDir
			//
			this.edBaseDir.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edBaseDir.EditValue = "";
			this.edBaseDir.Location = new System.Drawing.Point(8, 176);
			this.edBaseDir.Name = "edBaseDir";
			this.edBaseDir.Enabled = false;
			this.edBaseDir.Properties.Appearance.Options.UseFont = true;
			this.edBaseDir.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edBaseDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edBaseDir.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edBaseDir.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edBaseDir.Size = new System.Drawing.Size(272, 22);
			this.edBaseDir.TabIndex = 10;
			this.edBaseDir.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edBrowse_ButtonClick);
			this.edBaseDir.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbDataDir
			//
			this.lbDataDir.AutoSize = true;
			this.lbDataDir.Enabled = false;
			this.lbDataDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDataDir.Location = new System.Drawing.Point(8, 208);
			this.lbDataDir.Name = "lbDataDir";
			this.lbDataDir.Size = new System.Drawing.Size(79, 17);
			this.lbDataDir.TabIndex = 11;
			//
			// lbBaseDir
			//
			this.lbBaseDir.AutoSize = true;
			this.lbBaseDir.Enabled = false;
			this.lbBaseDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBaseDir.Location = new System.Drawing.Point(8, 160);
			this.lbBaseDir.Name = "lbBaseDir";
			this.lbBaseDir.Size = new System.Drawing.Size(79, 17);
			this.lbBaseDir.TabIndex = 9;
			//
			// tpPrincipal
			//
			this.tpPrincipal.Controls.Add(this.lbCaptionText);
			this.tpPrincipal.Controls.Add(this.cbDatabase);
			this.tpPrincipal.Controls.Add(this.lbHost);
			this.tpPrincipal.Controls.Add(this.m_NameLabel);
			this.tpPrincipal.Controls.Add(this.lbDatabase);
			this.tpPrincipal.Controls.Add(this.lbPassword);
			this.tpPrincipal.Controls.Add(this.m_chkSavePassword);
			this.tpPrincipal.Controls.Add(this.m_chkShowAllObjects);
			this.tpPrincipal.Controls.Add(this.lbPortText);
			this.tpPrincipal.Controls.Add(this.lbUser);
			this.tpPrincipal.Controls.Add(this.cbHost);
			this.tpPrincipal.Controls.Add(this.edPort);
			this.tpPrincipal.Controls.Add(this.edPassword);
			this.tpPrincipal.Controls.Add(this.edUser);
			this.tpPrincipal.Controls.Add(this.m_NameField);
			this.tpPrincipal.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpPrincipal.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpPrincipal.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpPrincipal.Location = new System.Drawing.Point(0, 24);
			this.tpPrincipal.Name = "tpGeneral";
			this.tpPrincipal.SelectTextColor = System.Drawing.Color.Empty;
			this.tpPrincipal.SelectBackColor = System.Drawing.Color.Empty;
			this.tpPrincipal.TabIndex = 0;
			this.tpPrincipal.Size = new System.Drawing.Size(288, 296);
			this.tpPrincipal.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpPrincipal.TabStop = true;
			//
			// cbDatabase
			//
			this.cbDatabase.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbDatabase.EditValue = "";
			this.cbDatabase.Location = new System.Drawing.Point(88, 180);
			this.cbDatabase.Name = "cbDatabase";
			this.cbDatabase.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbDatabase.Size = new System.Drawing.Size(192, 22);
			this.cbDatabase.TabIndex = 11;
			this.cbDatabase.TextChanged += new System.EventHandler(this.UpdateShowAllDatabasesProperties);
			this.cbDatabase.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbDatabase_PopUp);
			this.cbDatabase.Validated += new System.EventHandler(this.UpdateDatabaseProperty);
			//
			// edPort
			//
			this.edPort.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edPort.EditValue = new decimal(new int[] {
															  3306,
															  0,
															  0,
															  0});
			this.edPort.Location = new System.Drawing.Point(88, 64);
			this.edPort.Name = "edPort";
			this.edPort.Properties.Appearance.Options.UseTextOptions = true;
			this.edPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edPort.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																							new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edPort.Properties.IsFloatValue = false;
			this.edPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edPort.Properties.Mask.EditMask = @"\d{1,5}";
			this.edPort.Properties.MaxValue = new decimal(new int[] {
                                                                                65535,
                                                                                0,
                                                                                0,
                                                                                0});
			this.edPort.Properties.MinValue = new decimal(new int[] {
																				1,
																				0,
																				0,
																				0});
			this.edPort.Size = new System.Drawing.Size(192, 22);
			this.edPort.TabIndex = 4;
			this.edPort.EditValueChanged += new System.EventHandler(this.ChangeProperty);
			//
			// cbHost
			//
			this.cbHost.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.cbHost.EditValue = "";
			this.cbHost.Location = new System.Drawing.Point(88, 32);
			this.cbHost.Name = "cbHost";
			this.cbHost.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbHost.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbHost.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbHost.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbHost.Size = new System.Drawing.Size(192, 22);
			this.cbHost.TabIndex = 2;
			this.cbHost.TextChanged += new System.EventHandler(this.ChangeProperty);
			this.cbHost.Validated += new System.EventHandler(this.UpdateDatabaseProperty);
			this.cbHost.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbHost_ChangeProperty);
			//
			// tpSecure
			//
			this.tpSecure.Controls.Add(this.btUseSSL);
			this.tpSecure.Controls.Add(this.btUseSSH);
			this.tpSecure.Controls.Add(this.chkUseSecure);
			this.tpSecure.Controls.Add(this.tcConfProtocol);
			this.tpSecure.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpSecure.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpSecure.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpSecure.Location = new System.Drawing.Point(0, 24);
			this.tpSecure.Name = "tpSecure";
			this.tpSecure.SelectBackColor = System.Drawing.Color.Empty;
			this.tpSecure.Selected = false;
			this.tpSecure.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpSecure.SelectTextColor = System.Drawing.Color.Empty;
			this.tpSecure.Size = new System.Drawing.Size(288, 296);
			this.tpSecure.TabIndex = 0;
			this.tpSecure.TabStop = true;
			//
			// btUseSSL
			//
			this.btUseSSL.Checked = true;
			this.btUseSSL.Enabled = false;
			this.btUseSSL.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btUseSSL.Location = new System.Drawing.Point(16, 40);
			this.btUseSSL.Name = "btUseSSL";
			this.btUseSSL.Size = new System.Drawing.Size(120, 24);
			this.btUseSSL.TabIndex = 1;
			this.btUseSSL.TabStop = true;
			this.btUseSSL.CheckedChanged += new System.EventHandler(this.btUseSSL_CheckedChanged);
			//
			// btUseSSH
			//
			this.btUseSSH.Enabled = false;
			this.btUseSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btUseSSH.Location = new System.Drawing.Point(16, 64);
			this.btUseSSH.Name = "btUseSSH";
			this.btUseSSH.Size = new System.Drawing.Size(120, 24);
			this.btUseSSH.TabIndex = 2;
			this.btUseSSH.CheckedChanged += new System.EventHandler(this.btUseSSL_CheckedChanged);
			//
			// chkUseSecure
			//
			this.chkUseSecure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseSecure.Location = new System.Drawing.Point(8, 12);
			this.chkUseSecure.Name = "chkUseSecure";
			this.chkUseSecure.Size = new System.Drawing.Size(220, 24);
			this.chkUseSecure.TabIndex = 0;
			this.chkUseSecure.CheckedChanged += new System.EventHandler(this.chkUseSecure_CheckedChanged);
			//
			// tcConfProtocol
			//
			this.tcConfProtocol.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
			this.tcConfProtocol.Enabled = false;
			this.tcConfProtocol.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
			this.tcConfProtocol.IDE2005PixelBorder = false;
			this.tcConfProtocol.Location = new System.Drawing.Point(8, 88);
			this.tcConfProtocol.Name = "tcConfProtocol";
			this.tcConfProtocol.OfficeDockSides = false;
			this.tcConfProtocol.OfficePixelBorder = false;
			this.tcConfProtocol.SelectedIndex = 0;
			this.tcConfProtocol.ShowDropSelect = false;
			this.tcConfProtocol.Size = new System.Drawing.Size(272, 201);
			this.tcConfProtocol.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			this.tcConfProtocol.TabIndex = 3;
			this.tcConfProtocol.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																								   this.tpConfSSL,
																								   this.tpConfSSH});
			this.tcConfProtocol.TextTips = true;
			//
			// tpConfSSL
			//
			this.tpConfSSL.Controls.Add(this.edCertPath);
			this.tpConfSSL.Controls.Add(this.edAutorityPath);
			this.tpConfSSL.Controls.Add(this.edKeyPath);
			this.tpConfSSL.Controls.Add(this.lbAuthority);
			this.tpConfSSL.Controls.Add(this.lbClientCert);
			this.tpConfSSL.Controls.Add(this.lbKey);
			this.tpConfSSL.Controls.Add(this.edCipher);
			this.tpConfSSL.Controls.Add(this.lbCipher);
			this.tpConfSSL.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpConfSSL.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpConfSSL.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpConfSSL.Location = new System.Drawing.Point(0, 0);
			this.tpConfSSL.Name = "tpConfSSL";
			this.tpConfSSL.SelectBackColor = System.Drawing.Color.Empty;
			this.tpConfSSL.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpConfSSL.SelectTextColor = System.Drawing.Color.Empty;
			this.tpConfSSL.Size = new System.Drawing.Size(272, 201);
			this.tpConfSSL.TabIndex = 3;
			this.tpConfSSL.TabStop = true;
			//
			// edCertPath
			//
			this.edCertPath.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edCertPath.EditValue = "";
			this.edCertPath.Location = new System.Drawing.Point(0, 72);
			this.edCertPath.Name = "edCertPath";
			this.edCertPath.Properties.Appearance.Options.UseFont = true;
			this.edCertPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edCertPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edCertPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edCertPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edCertPath.Size = new System.Drawing.Size(272, 22);
			this.edCertPath.TabIndex = 3;
			this.edCertPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.eBrowse_ButtonClick);
			this.edCertPath.EditValueChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edAutorityPath
			//
			this.edAutorityPath.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edAutorityPath.EditValue = "";
			this.edAutorityPath.Location = new System.Drawing.Point(0, 120);
			this.edAutorityPath.Name = "edAutorityPath";
			this.edAutorityPath.Properties.Appearance.Options.UseFont = true;
			this.edAutorityPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edAutorityPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edAutorityPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edAutorityPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edAutorityPath.Size = new System.Drawing.Size(272, 22);
			this.edAutorityPath.TabIndex = 5;
			this.edAutorityPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.eBrowse_ButtonClick);
			this.edAutorityPath.EditValueChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edKeyPath
			//
			this.edKeyPath.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edKeyPath.EditValue = "";
			this.edKeyPath.Location = new System.Drawing.Point(0, 24);
			this.edKeyPath.Name = "edKeyPath";
			this.edKeyPath.Properties.Appearance.Options.UseFont = true;
			this.edKeyPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edKeyPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edKeyPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edKeyPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edKeyPath.Size = new System.Drawing.Size(272, 22);
			this.edKeyPath.TabIndex = 1;
			this.edKeyPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.eBrowse_ButtonClick);
			this.edKeyPath.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbAuthority
			//
			this.lbAuthority.AutoSize = true;
			this.lbAuthority.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbAuthority.Location = new System.Drawing.Point(0, 104);
			this.lbAuthority.Name = "lbAuthority";
			this.lbAuthority.Size = new System.Drawing.Size(106, 17);
			this.lbAuthority.TabIndex = 4;
			//
			// lbClientCert
			//
			this.lbClientCert.AutoSize = true;
			this.lbClientCert.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbClientCert.Location = new System.Drawing.Point(0, 56);
			this.lbClientCert.Name = "lbClientCert";
			this.lbClientCert.Size = new System.Drawing.Size(89, 17);
			this.lbClientCert.TabIndex = 2;
			//
			// lbKey
			//
			this.lbKey.AutoSize = true;
			this.lbKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbKey.Location = new System.Drawing.Point(0, 8);
			this.lbKey.Name = "lbKey";
			this.lbKey.Size = new System.Drawing.Size(57, 17);
			this.lbKey.TabIndex = 0;
			//
			// edCipher
			//
			this.edCipher.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edCipher.Location = new System.Drawing.Point(0, 168);
			this.edCipher.Name = "edCipher";
			this.edCipher.Size = new System.Drawing.Size(272, 21);
			this.edCipher.TabIndex = 7;
			this.edCipher.Text = "";
			this.edCipher.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbCipher
			//
			this.lbCipher.AutoSize = true;
			this.lbCipher.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCipher.Location = new System.Drawing.Point(0, 152);
			this.lbCipher.Name = "lbCipher";
			this.lbCipher.Size = new System.Drawing.Size(40, 17);
			this.lbCipher.TabIndex = 6;
			//
			// tpConfSSH
			//
			this.tpConfSSH.Controls.Add(this.edPasswordSSH);
			this.tpConfSSH.Controls.Add(this.edUserSSH);
			this.tpConfSSH.Controls.Add(this.edPortSSH);
			this.tpConfSSH.Controls.Add(this.edHostSSH);
			this.tpConfSSH.Controls.Add(this.lbPasswordSSH);
			this.tpConfSSH.Controls.Add(this.lbUserSSH);
			this.tpConfSSH.Controls.Add(this.lbPortSSH);
			this.tpConfSSH.Controls.Add(this.lbHostSSH);
			this.tpConfSSH.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpConfSSH.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpConfSSH.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpConfSSH.Location = new System.Drawing.Point(0, 0);
			this.tpConfSSH.Name = "tpConfSSH";
			this.tpConfSSH.SelectTextColor = System.Drawing.Color.Empty;
			this.tpConfSSH.SelectBackColor = System.Drawing.Color.Empty;
			this.tpConfSSH.Selected = false;
			this.tpConfSSH.TabIndex = 0;
			this.tpConfSSH.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpConfSSH.Size = new System.Drawing.Size(272, 201);
			this.tpConfSSH.TabStop = true;
			//
			// edPasswordSSH
			//
			this.edPasswordSSH.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edPasswordSSH.Location = new System.Drawing.Point(0, 168);
			this.edPasswordSSH.Name = "edPasswordSSH";
			this.edPasswordSSH.PasswordChar = '*';
			this.edPasswordSSH.Size = new System.Drawing.Size(272, 21);
			this.edPasswordSSH.TabIndex = 7;
			this.edPasswordSSH.Text = "";
			this.edPasswordSSH.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edUserSSH
			//
			this.edUserSSH.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edUserSSH.Location = new System.Drawing.Point(0, 120);
			this.edUserSSH.Name = "edUserSSH";
			this.edUserSSH.Size = new System.Drawing.Size(272, 21);
			this.edUserSSH.TabIndex = 5;
			this.edUserSSH.Text = "";
			this.edUserSSH.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edPortSSH
			//
			this.edPortSSH.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edPortSSH.EditValue = new decimal(22);
			this.edPortSSH.Location = new System.Drawing.Point(0, 72);
			this.edPortSSH.Name = "edPortSSH";
			this.edPortSSH.Properties.Appearance.Options.UseFont = true;
			this.edPortSSH.Properties.Appearance.Options.UseTextOptions = true;
			this.edPortSSH.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edPortSSH.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edPortSSH.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                               new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edPortSSH.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edPortSSH.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edPortSSH.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edPortSSH.Properties.Mask.EditMask = @"\d{1,5}";
			this.edPortSSH.Properties.MaxValue = new decimal(new int[] {
												65535,
                                                0,
                                                0,
                                                0});
			this.edPortSSH.Properties.MinValue = new decimal(new int[] {
												1,
                                                0,
                                                0,
                                                0});
			this.edPortSSH.Size = new System.Drawing.Size(272, 22);
			this.edPortSSH.TabIndex = 3;
			this.edPortSSH.EditValueChanged += new System.EventHandler(this.ChangeProperty);
			//
			// edHostSSH
			//
			this.edHostSSH.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.edHostSSH.Location = new System.Drawing.Point(0, 24);
			this.edHostSSH.Name = "edHostSSH";
			this.edHostSSH.Size = new System.Drawing.Size(272, 21);
			this.edHostSSH.TabIndex = 1;
			this.edHostSSH.Text = "";
			this.edHostSSH.TextChanged += new System.EventHandler(this.ChangeProperty);
			//
			// lbPasswordSSH
			//
			this.lbPasswordSSH.AutoSize = true;
			this.lbPasswordSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPasswordSSH.Location = new System.Drawing.Point(0, 152);
			this.lbPasswordSSH.Name = "lbPasswordSSH";
			this.lbPasswordSSH.Size = new System.Drawing.Size(55, 17);
			this.lbPasswordSSH.TabIndex = 6;
			//
			// lbUserSSH
			//
			this.lbUserSSH.AutoSize = true;
			this.lbUserSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUserSSH.Location = new System.Drawing.Point(0, 104);
			this.lbUserSSH.Name = "lbUserSSH";
			this.lbUserSSH.Size = new System.Drawing.Size(31, 17);
			this.lbUserSSH.TabIndex = 4;
			//
			// lbPortSSH
			//
			this.lbPortSSH.AutoSize = true;
			this.lbPortSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPortSSH.Location = new System.Drawing.Point(0, 56);
			this.lbPortSSH.Name = "lbPortSSH";
			this.lbPortSSH.Size = new System.Drawing.Size(28, 17);
			this.lbPortSSH.TabIndex = 2;
			//
			// lbHostSSH
			//
			this.lbHostSSH.AutoSize = true;
			this.lbHostSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHostSSH.Location = new System.Drawing.Point(0, 8);
			this.lbHostSSH.Name = "lbHostSSH";
			this.lbHostSSH.Size = new System.Drawing.Size(31, 17);
			this.lbHostSSH.TabIndex = 0;
			//
			// udExecTimeout
			//
			this.udExecTimeout.EditValue = new decimal(0);
			this.udExecTimeout.Location = new System.Drawing.Point(152, 40);
			this.udExecTimeout.Name = "udExecTimeout";
			this.udExecTimeout.Properties.IsFloatValue = false;
			this.udExecTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udExecTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udExecTimeout.Properties.Mask.EditMask = "d";
			this.udExecTimeout.Properties.MaxValue = new decimal(new int[] {
																			   7200,
																			   0,
																			   0,
																			   0});
			this.udExecTimeout.Size = new System.Drawing.Size(40, 22);
			this.udExecTimeout.TabIndex = 4;
			//
			// udConnectTimeout
			//
			this.udConnectTimeout.EditValue = new decimal(0);
			this.udConnectTimeout.Location = new System.Drawing.Point(152, 8);
			this.udConnectTimeout.Name = "udConnectTimeout";
			this.udConnectTimeout.Properties.IsFloatValue = false;
			this.udConnectTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udConnectTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udConnectTimeout.Properties.Mask.EditMask = "d";
			this.udConnectTimeout.Properties.MaxValue = new decimal(new int[] {
																				  7200,
																				  0,
																				  0,
																				  0});
			this.udConnectTimeout.EditValueChanged += new System.EventHandler(this.udConnectTimeout_EditValueChanged);
			this.udConnectTimeout.Size = new System.Drawing.Size(40, 22);
			this.udConnectTimeout.TabIndex = 1;
			//
			// lbExecSeconds
			//
			this.lbExecSeconds.AutoSize = true;
			this.lbExecSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExecSeconds.Location = new System.Drawing.Point(200, 44);
			this.lbExecSeconds.Name = "lbExecSeconds";
			this.lbExecSeconds.Size = new System.Drawing.Size(44, 17);
			this.lbExecSeconds.TabIndex = 5;
			//
			// lbConnectSeconds
			//
			this.lbConnectSeconds.AutoSize = true;
			this.lbConnectSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectSeconds.Location = new System.Drawing.Point(200, 12);
			this.lbConnectSeconds.Name = "lbConnectSeconds";
			this.lbConnectSeconds.Size = new System.Drawing.Size(44, 17);
			this.lbConnectSeconds.TabIndex = 2;
			//
			// lbExecTimeout
			//
			this.lbExecTimeout.AutoSize = true;
			this.lbExecTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExecTimeout.Location = new System.Drawing.Point(8, 44);
			this.lbExecTimeout.Name = "lbExecTimeout";
			this.lbExecTimeout.Size = new System.Drawing.Size(89, 17);
			this.lbExecTimeout.TabIndex = 3;
			//
			// lbConnectTimeout
			//
			this.lbConnectTimeout.AutoSize = true;
			this.lbConnectTimeout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectTimeout.Location = new System.Drawing.Point(8, 12);
			this.lbConnectTimeout.Name = "lbConnectTimeout";
			this.lbConnectTimeout.Size = new System.Drawing.Size(105, 17);
			this.lbConnectTimeout.TabIndex = 0;
			//
			// MySqlDataConnectionEditor
			//
			this.Controls.Add(this.tcGeneral);
			this.Name = "MySqlDataConnectionEditor";
			this.Size = new System.Drawing.Size(288, 320);
			this.Load += new EventHandler(MySqlDataConnectionEditor_Load);
			this.tcGeneral.ResumeLayout(false);
			this.tpAdvanced.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.edDataDir.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edBaseDir.Properties)).EndInit();
			this.tpPrincipal.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).EndInit();
			this.tpSecure.ResumeLayout(false);
			this.tcConfProtocol.ResumeLayout(false);
			this.tpConfSSL.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.edCertPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edAutorityPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edKeyPath.Properties)).EndInit();
			this.tpConfSSH.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.edPortSSH.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udExecTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udConnectTimeout.Properties)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

		private void PostInit()
		{
			// Texts
			tpPrincipal.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpGeneralToolTip;
			tpAdvanced.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpAdvancedToolTip;
			tpSecure.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpSecureToolTip;
			tpConfSSH.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpConfSSHToolTip;
			tpConfSSL.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpConfSSLToolTip;
			lbDatabase.Text = MySqlRes.MySqlDataConnectionEditor_lbDatabaseText;
			lbPortText.Text = MySqlRes.MySqlDataConnectionEditor_lbPortText;
			lbHost.Text = MySqlRes.MySqlDataConnectionEditor_lbHostText;
			lbPassword.Text = MySqlRes.MySqlDataConnectionEditor_lbPasswordText;
			lbUser.Text = MySqlRes.MySqlDataConnectionEditor_lbUserText;
			lbCaptionText.Text = MySqlRes.MySqlDataConnectionEditor_lbCaptionText;
			m_chkSavePassword.Text = MySqlRes.MySqlDataConnectionEditor_chkSavePasswordText;
			m_NameLabel.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectionNameText;
			m_chkShowAllObjects.Text = MySqlRes.MySqlDataConnectionEditor_chkShowAllDatabasesText;
			tpPrincipal.Title = MySqlRes.MySqlDataConnectionEditor_tpGeneralTitle;
			tpAdvanced.Title = MySqlRes.MySqlDataConnectionEditor_tpAdvancedTitle;
			chkEmbedded.Text = MySqlRes.MySqlDataConnectionEditor_chkEmbeddedText;
			chkUseIniFile.Text = MySqlRes.MySqlDataConnectionEditor_chkUseIniFileText;
			chkUnicode.Text = MySqlRes.MySqlDataConnectionEditor_chkUnicodeText;
			lbDataDir.Text = MySqlRes.MySqlDataConnectionEditor_lbDataDirText;
			lbBaseDir.Text = MySqlRes.MySqlDataConnectionEditor_lbBaseDirText;
			tpSecure.Title = MySqlRes.MySqlDataConnectionEditor_tpSecureTitle;
			this.btUseSSL.Text = MySqlRes.MySqlDataConnectionEditor_btUseSSLText;
			this.btUseSSH.Text = MySqlRes.MySqlDataConnectionEditor_btUseSSHText;
			chkUseSecure.Text = MySqlRes.MySqlDataConnectionEditor_chkUseSecureText;
			tpConfSSH.Title = MySqlRes.MySqlDataConnectionEditor_tpConfSSHTitle;
			lbPasswordSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbPasswordSSHText;
			lbUserSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbUserSSHText;
			lbPortSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbPortSSHText;
			lbHostSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbHostSSHText;
			tpConfSSL.Title = MySqlRes.MySqlDataConnectionEditor_tpConfSSLTitle;
			lbAuthority.Text = MySqlRes.MySqlDataConnectionEditor_lbAuthorityText;
			lbClientCert.Text = MySqlRes.MySqlDataConnectionEditor_lbClientCertText;
			lbKey.Text = MySqlRes.MySqlDataConnectionEditor_lbKeyText;
			lbCipher.Text = MySqlRes.MySqlDataConnectionEditor_lbCipherText;
			lbExecSeconds.Text = MySqlRes.MySqlDataConnectionEditor_lbExecSecondsText;
			lbConnectSeconds.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectSecondsText;
			lbExecTimeout.Text = MySqlRes.MySqlDataConnectionEditor_lbExecTimeoutText;
			lbConnectTimeout.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectTimeoutText;
		}


		private void MySqlDataConnectionEditor_Load(object sender, System.EventArgs e)
		{
			// Loads the recent host List
			RegistryKey productKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
			// The list keeps at most 10 hosts. Without saved hosts, "localhost" is offered as the
			// only choice.
			m_mru_host.MaxCount = 10;
			m_mru_host.ItemName = "Host";
			if (productKey != null)
			{
				this.m_mru_host.LoadFromRegistry(productKey, "Recent Hosts");
				if (this.m_mru_host.ItemList.Count == 0)
					this.cbHost.Properties.Items.Add("localhost");
				else
				{
					foreach (string host in m_mru_host.ItemList)
						this.cbHost.Properties.Items.Add(host);
				}
				productKey.Close();
			}
			else
			{
				if (this.m_mru_host.ItemList.Count == 0)
					this.cbHost.Properties.Items.Add("localhost");
			}
		}

		#region Event Handlers

		private void ChangeProperty(object sender, System.EventArgs e)
		{
			if (m_IgnoreChanges == false)
			{
				m_InitializeDatabases = true;
				OnParameterChange();
			}
		}

		private void UpdateDatabaseProperty(object sender, System.EventArgs e)
		{
			try
			{
				this.FillProps();
				this.UpdateDefaultConnectionName();
			}
			catch (DirectoryNotFoundException)
			{
			}
		}

		private void UpdateShowAllDatabasesProperties(object sender, System.EventArgs e)
		{
			if (m_IgnoreChanges)
				return;
			m_chkShowAllObjects.Enabled = cbDatabase.Text != "";
			if (!m_chkShowAllObjects.Enabled)
				m_chkShowAllObjects.Checked = true;

			OnParameterChange();
		}

		private void cbDatabase_PopUp(object sender, CancelEventArgs e)
		{
			if (this.m_InitializeDatabases)
				GetDatabases();
		}

		private void eBrowse_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = GlossaryRes.AnyFileFilter;
			dialog.FilterIndex = 1;
			this.GetSelectedPath(dialog, ((ButtonEdit) sender).Text);
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				if (sender == this.edKeyPath)
					edKeyPath.Text = dialog.FileName;
				else if (sender == this.edCertPath)
					edCertPath.Text = dialog.FileName;
				else if (sender == this.edAutorityPath)
					this.edAutorityPath.Text = dialog.FileName;
			}
		}

		private void edBrowse_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// Both folder fields start browsing from the base folder, or from the data folder when
			// the base is empty.
			string dirPath = edBaseDir.Text;
			if (MiscUtils.IsEmpty(dirPath))
				dirPath = edDataDir.Text;

			FolderBrowserDialog browser = new FolderBrowserDialog();
			if (sender == this.edDataDir)
				browser.Description = MySqlSR.BrowseDataFolder;
			else
				browser.Description = MySqlSR.BrowseInstallationFolder;
			
			if (!MiscUtils.IsEmpty(dirPath))
				browser.SelectedPath = dirPath;
			if (browser.ShowDialog() == DialogResult.OK)
				((ButtonEdit) sender).Text = browser.SelectedPath;
		}

		private void OnConnectionNameTextBoxLostFocus(object sender, System.EventArgs e)
		{
			if (m_IgnoreChanges)
				return;

			// An empty name lets a default one be generated
			this.m_DefaultConnectionName = m_NameField.Text == "";
			this.OnParameterChange();
		}

		#region Advanced Tab Event Handlers

		private void chkEmbedded_CheckedChanged(object sender, System.EventArgs e)
		{
			bool isEmbedded = this.chkEmbedded.Checked;
			this.lbHost.Enabled = !isEmbedded;
			this.cbHost.Enabled = !isEmbedded;
			// m_OldHost holds the value the host box had before its last change, so turning
			// embedded mode off by hand brings back the host that was cleared when it was turned on.
			if (isEmbedded || !m_IgnoreChanges)
				this.cbHost.Text = isEmbedded ? "" : m_OldHost;
			this.lbPortText.Enabled = !isEmbedded;
			this.edPort.Enabled = !isEmbedded;
			// Secure options do not apply to the embedded server, so they are cleared before being
			// disabled.
			if (isEmbedded)
				this.chkUseSecure.Checked = false;
			this.chkUseSecure.Enabled = !isEmbedded;
			this.chkUseIniFile.Enabled = isEmbedded;
			this.edBaseDir_CheckedChanged(this.chkUseIniFile, null);
		}
		
		private void edBaseDir_CheckedChanged(object sender, System.EventArgs e)
		{
			// The folder fields are active only in embedded mode with the INI file option off.
			this.lbBaseDir.Enabled = !this.chkUseIniFile.Checked && this.chkUseIniFile.Enabled;
			this.edBaseDir.Enabled = this.lbBaseDir.Enabled;
			this.lbDataDir.Enabled = this.lbBaseDir.Enabled;
			this.edDataDir.Enabled = this.lbBaseDir.Enabled;
		}

		private void udConnectTimeout_EditValueChanged(object sender, EventArgs e)
		{
			if (!this.m_IgnoreChanges)
			{
				// 60 is treated as the default: choosing it removes the key, matching LoadUIProps,
				// which shows 60 whenever the key is absent. Any other value, including 0, is
				// written explicitly.
				if (this.udConnectTimeout.Value == new decimal(60))
					m_Props.Remove(ConfigRes.ConnectionTimeout);
				else m_Props.ConnectionTimeout = (int)this.udConnectTimeout.Value;
				this.OnParameterChange();
			}
		}
		
		#endregion
		
		#region Secure Tab Event Handlers
		
		private void cbHost_ChangeProperty(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			// Records the previous host for chkEmbedded_CheckedChanged; it runs before each change
			// to cbHost.
			m_OldHost = e.OldValue.ToString();
		}

		private void chkUseSecure_CheckedChanged(object sender, System.EventArgs e)
		{
			this.btUseSSH.Enabled = this.chkUseSecure.Checked;
			this.btUseSSL.Enabled = this.chkUseSecure.Checked;
			this.tcConfProtocol.Enabled = this.chkUseSecure.Checked;
			// Passes the radio button that is checked so the matching settings page is shown when
			// secure mode is turned on.
			this.btUseSSL_CheckedChanged(this.btUseSSH.Checked ? this.btUseSSH : this.btUseSSL, EventArgs.Empty);
		}

		private void btUseSSL_CheckedChanged(object sender, System.EventArgs e)
		{
			this.tpConfSSH.Selected = btUseSSH.Checked;
			this.tpConfSSL.Selected = btUseSSL.Checked;
		}

		#endregion

		#endregion

		#endregion
	}
}
