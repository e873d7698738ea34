/*
 * Shows a modal form that edits the user, password, host, port and SID of an Oracle connection and
 * opens it through the owning IDataConnectionSupport. The constructor parses the owner's
 * connection string into an OracleConnectionStringBuilder, fills the controls from it, and loads
 * the recent-hosts list from the current user's registry. The Connect click writes changed fields
 * back into the builder, pushes the result to the owner's DisplayConnectionString, opens the
 * connection, and only then saves the host to the recent list. The port spin edit updates the
 * builder at once, while the other fields are copied only on Connect. If the dialog closes without
 * OK, the owner's previous connection string is put back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

internal class OracleConnectionDialog : SizeableDialog {
	/// <summary>
	/// Counts down on each failed Oracle login; starting at 3, the third failure sets DialogResult
	/// to Cancel, which closes the dialog.
	/// </summary>
	int tryCount = 3;
	private OracleConnectionStringBuilder ocsb =
		new OracleConnectionStringBuilder();
	private MruList hostsMruList = new MruList();

	public OracleConnectionDialog(IDataConnectionSupport a_owner) {
		InitializeComponent();
		InitializeResources();

		oldConnectionString = a_owner.ConnectionString;

		connectableConnection = a_owner;

		ocsb.ConnectionString = oldConnectionString;
		edUser.Text = ocsb.UserId;
		edSid.Text = ocsb.Sid;
		udPort.Value = ocsb.Port;

		// The password box is never filled from the builder, so whenever a user name is loaded,
		// focus moves to the password box.
		if (edUser.Text == "") {
			this.ActiveControl = edUser;
		} else
			if (edPassword.Text == "") {
				this.ActiveControl = edPassword;
			}

		RegistryKey regKey = null;
		try {
			regKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");
			hostsMruList.MaxCount = 10;
			hostsMruList.ItemName = "Host";
			if (regKey != null)
				hostsMruList.LoadFromRegistry(regKey, "Recent Hosts");
			foreach (string serverAddress in hostsMruList.ItemList) {
				edHost.Items.Add(serverAddress);
			}
		}
		catch (System.Security.SecurityException ex) {
			ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
		}
		finally {
			if (regKey != null)
				regKey.Close();
			// This runs even if loading the recent hosts failed, so the host from the current
			// connection string is always listed and selected.
			if (!edHost.Items.Contains(ocsb.Server)) {
				edHost.Items.Add(ocsb.Server);
			}
			edHost.Text = ocsb.Server;
		}
		WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
	}

	/// <summary>
	/// Kept so OracleDirectConnectFrom_Closed can restore it when the dialog closes without OK.
	/// </summary>
	private IDataConnectionSupport connectableConnection;
	private string oldConnectionString;

	private void InitializeResources() {
		btConnect.Text = ResourceStrings.Connect();
		btCancel.Text = ResourceStrings.Cancel();
		lbHost.Text = ResourceStrings.Host();
		lbSid.Text = ResourceStrings.Sid();
		lbPort.Text = ResourceStrings.Port();
		lbUser.Text = ResourceStrings.User();
		lbPassword.Text = ResourceStrings.Password();
		this.Text = ResourceStrings.OracleDirectConnectFormCaption();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	protected override void OnHelpRequested(HelpEventArgs e) {
		ServiceManager.Help.ShowHelpFromF1Keyword(OracleKeywords.ConnectionDirectPrompt);
		e.Handled = true;
		base.OnHelpRequested(e);
	}

	#region Component Designer generated code

	/// <summary>
	/// Required method for Designer support
	/// </summary>
	private void InitializeComponent() {
		this.btConnect = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.edHost = new System.Windows.Forms.ComboBox();
		this.edSid = new System.Windows.Forms.TextBox();
		this.lbHost = new System.Windows.Forms.Label();
		this.lbSid = new System.Windows.Forms.Label();
		this.lbPort = new System.Windows.Forms.Label();
		this.lbUser = new System.Windows.Forms.Label();
		this.udPort = new DevExpress.XtraEditors.SpinEdit();
		this.edUser = new System.Windows.Forms.TextBox();
		this.gpOracle = new System.Windows.Forms.GroupBox();
		this.edPassword = new System.Windows.Forms.TextBox();
		this.lbPassword = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).BeginInit();
		this.gpOracle.SuspendLayout();
		this.SuspendLayout();
		// 
		// btConnect
		// 
		this.btConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btConnect.Location = new System.Drawing.Point(36, 167);
		this.btConnect.Name = "btConnect";
		this.btConnect.TabIndex = 1;
		this.btConnect.Click += new System.EventHandler(this.btConnect_Click);
		// 
		// btCancel
		// 
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(124, 167);
		this.btCancel.Name = "btCancel";
		this.btCancel.TabIndex = 2;
		// 
		// edHost
		// 
		this.edHost.Location = new System.Drawing.Point(88, 72);
		this.edHost.Name = "edHost";
		this.edHost.Size = new System.Drawing.Size(124, 20);
		this.edHost.TabIndex = 5;
		this.edHost.Text = "";
		// 
		// edSid
		// 
		this.edSid.Location = new System.Drawing.Point(88, 128);
		this.edSid.Name = "edSid";
		this.edSid.Size = new System.Drawing.Size(124, 20);
		this.edSid.TabIndex = 9;
		this.edSid.Text = "";
		// 
		// lbHost
		// 
		this.lbHost.AutoSize = true;
		this.lbHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbHost.Location = new System.Drawing.Point(16, 76);
		this.lbHost.Name = "lbHost";
		this.lbHost.Size = new System.Drawing.Size(31, 13);
		this.lbHost.TabIndex = 4;
		// 
		// lbSid
		// 
		this.lbSid.AutoSize = true;
		this.lbSid.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbSid.Location = new System.Drawing.Point(16, 132);
		this.lbSid.Name = "lbSid";
		this.lbSid.Size = new System.Drawing.Size(26, 13);
		this.lbSid.TabIndex = 8;
		// 
		// lbPort
		// 
		this.lbPort.AutoSize = true;
		this.lbPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbPort.Location = new System.Drawing.Point(16, 104);
		this.lbPort.Name = "lbPort";
		this.lbPort.Size = new System.Drawing.Size(28, 13);
		this.lbPort.TabIndex = 6;
		// 
		// lbUser
		// 
		this.lbUser.AutoSize = true;
		this.lbUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbUser.Location = new System.Drawing.Point(16, 20);
		this.lbUser.Name = "lbUser";
		this.lbUser.Size = new System.Drawing.Size(31, 13);
		this.lbUser.TabIndex = 0;
		// 
		// udPort
		// 
		this.udPort.EditValue = 0;
		this.udPort.Location = new System.Drawing.Point(88, 100);
		this.udPort.Name = "udPort";
		this.udPort.Size = new System.Drawing.Size(124, 22);
		this.udPort.TabIndex = 7;
		this.udPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
		this.udPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																	new DevExpress.XtraEditors.Controls.EditorButton()});
		this.udPort.Properties.EditMask = "d";
		this.udPort.Properties.IsFloatValue = false;
		this.udPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
		this.udPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.udPort.Properties.MaxValue = new decimal(new int[] {
																														65535,
																														0,
																														0,
																														0});
		this.udPort.EditValueChanged += new System.EventHandler(this.udPort_EditValueChanged);
		// 
		// edUser
		// 
		this.edUser.Location = new System.Drawing.Point(88, 16);
		this.edUser.Name = "edUser";
		this.edUser.Size = new System.Drawing.Size(124, 20);
		this.edUser.TabIndex = 1;
		this.edUser.Text = "";
		// 
		// gpOracle
		// 
		this.gpOracle.Controls.Add(this.edPassword);
		this.gpOracle.Controls.Add(this.lbPassword);
		this.gpOracle.Controls.Add(this.lbHost);
		this.gpOracle.Controls.Add(this.lbUser);
		this.gpOracle.Controls.Add(this.lbPort);
		this.gpOracle.Controls.Add(this.udPort);
		this.gpOracle.Controls.Add(this.edHost);
		this.gpOracle.Controls.Add(this.edUser);
		this.gpOracle.Controls.Add(this.edSid);
		this.gpOracle.Controls.Add(this.lbSid);
		this.gpOracle.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.gpOracle.Location = new System.Drawing.Point(7, -1);
		this.gpOracle.Name = "groupBox1";
		this.gpOracle.Size = new System.Drawing.Size(224, 160);
		this.gpOracle.TabIndex = 0;
		this.gpOracle.TabStop = false;
		// 
		// edPassword
		// 
		this.edPassword.Location = new System.Drawing.Point(88, 44);
		this.edPassword.Name = "edPassword";
		this.edPassword.PasswordChar = '*';
		this.edPassword.Size = new System.Drawing.Size(124, 20);
		this.edPassword.TabIndex = 3;
		this.edPassword.Text = "";
		// 
		// lbPassword
		// 
		this.lbPassword.AutoSize = true;
		this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbPassword.Location = new System.Drawing.Point(16, 48);
		this.lbPassword.Name = "lbPassword";
		this.lbPassword.Size = new System.Drawing.Size(57, 13);
		this.lbPassword.TabIndex = 2;
		// 
		// OracleDirectConnectFrom
		// 
		this.AcceptButton = this.btConnect;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btCancel;
		this.ClientSize = new System.Drawing.Size(239, 199);
		this.Controls.Add(this.gpOracle);
		this.Controls.Add(this.btCancel);
		this.Controls.Add(this.btConnect);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OracleDirectConnectFrom";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Closed += new System.EventHandler(this.OracleDirectConnectFrom_Closed);
		((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).EndInit();
		this.gpOracle.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	private Label lbHost;
	private Label lbSid;
	private Label lbPort;
	private Label lbUser;
	private GroupBox gpOracle;
	private Button btCancel;
	private Button btConnect;
	private ComboBox edHost;
	private TextBox edSid;
	private DevExpress.XtraEditors.SpinEdit udPort;
	private TextBox edUser;
	private Label lbPassword;
	private TextBox edPassword;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	void btConnect_Click(object a_sender, EventArgs a_e) {
		ServiceManager.Wait.Start();
		try {
			// Each builder property is assigned only when it differs from its text box.
			if (ocsb.UserId != edUser.Text)
				ocsb.UserId = edUser.Text;
			if (ocsb.Password != edPassword.Text)
				ocsb.Password = edPassword.Text;
			if (ocsb.Server != edHost.Text)
				ocsb.Server = edHost.Text;
			if (ocsb.Sid != edSid.Text)
				ocsb.Sid = edSid.Text;
			// The string is published before InternalOpen, so after a failed attempt it stays in
			// place until the Closed handler restores the old one.
			connectableConnection.DataConnection.DisplayConnectionString =
				ocsb.ConnectionString;
			connectableConnection.InternalOpen();

			// This is reached only after a successful open, so only hosts that connected enter the
			// recent list. Registry failures here are reported but still let DialogResult become
			// OK.
			RegistryKey regKey = null;
			try {
				regKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");
				if (regKey != null) {
					hostsMruList.AddItem(edHost.Text);
					hostsMruList.SaveToRegistry(regKey, "Recent Hosts");
				}
			}
			catch (System.Security.SecurityException ex) {
				ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
			}
			catch (System.UnauthorizedAccessException ex) {
				ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
			}
			finally {
				if (regKey != null)
					regKey.Close();
			}
			this.DialogResult = DialogResult.OK;
		}
		catch (System.InvalidOperationException) {
			ServiceManager.Messages.ShowWarning(null, ResourceStrings2.PleaseSetTheConnectionString());
		}
		catch (ApplicationException ex) {
			if (ex.InnerException is OracleException) {
				tryCount--;
				if (tryCount == 0)
					this.DialogResult = DialogResult.Cancel;
				switch (((OracleException)ex.InnerException).ErrorCode) {
					case 1005 : // password really not entered
						this.ActiveControl = edPassword;
						break;
					case 1017: // user/password was incorrect
						if (this.ActiveControl == edUser)
							break;
						else
							this.ActiveControl = edPassword;
						break;
					case 12154 : // TNS:could not resolve service name
					case 12203 : // TNS:unable to connect to and destination host
						this.ActiveControl = edHost;
						break;
				}
			}
			// The error is shown even when tryCount has reached zero and the dialog is already
			// cancelling.
			ServiceManager.Messages.ShowError(this, ex);
		}
		finally {
			ServiceManager.Wait.Stop();
		}
	}
	void OracleDirectConnectFrom_Closed(object a_sender, System.EventArgs a_e) {
		if (this.DialogResult != DialogResult.OK) {
			connectableConnection.DataConnection.DisplayConnectionString =
				oldConnectionString;
		}
	}

	private void udPort_EditValueChanged(object a_sender, System.EventArgs a_args) {
		// A port of 1521 is removed from the builder instead of stored, so the connection string
		// carries no Port entry for it. The designer limits the spin edit to whole numbers up to
		// 65535, so the int cast cannot overflow.
		if (udPort.Value == 1521) {
			ocsb.Remove("Port");
		} else {
			ocsb.Port = (int)udPort.Value;
		}
	}
}
