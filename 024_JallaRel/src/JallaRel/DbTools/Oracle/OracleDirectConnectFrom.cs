/*
 * Shows a modal dialog that collects user, password, host, port and SID for a direct Oracle
 * connection, and applies them to the connection held by the IDataConnectionSupport passed in. The
 * constructor parses that object's current connection string into a shared
 * OracleConnectionStringBuilder, fills the fields from it, and loads recently used hosts from the
 * current user's registry. The port spin edit writes into the same builder as soon as it changes,
 * while the other fields are copied in only when Connect is clicked, which then sets the display
 * connection string and opens the connection. A successful open saves the host to the recent list
 * and closes with OK, while failed Oracle logins move focus to the likely wrong field and close
 * the dialog on the third failure. On any close without OK the previous connection string is put
 * back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.Oracle;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleDirectConnectFrom : SizeableDialog
	{
		#region Controls Declarations

        private System.Windows.Forms.GroupBox dirGroupPromt;
        private System.Windows.Forms.Label lbHost;
        private System.Windows.Forms.Label lbSid;
        private System.Windows.Forms.Label lbPort;
        private System.Windows.Forms.Label lbUser;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Button btConnect;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ComboBox edHost;
        private System.Windows.Forms.TextBox edSid;
        private DevExpress.XtraEditors.SpinEdit udPort;
        private System.Windows.Forms.TextBox edUser;
        private System.Windows.Forms.TextBox edPassword;

		#endregion

		#region Attributes

		/// <summary>
		/// Owner of the connection being edited; its DisplayConnectionString is overwritten on
		/// Connect and restored on a close without OK.
		/// </summary>
		IDataConnectionSupport dataConnectionSupport;
        /// <summary>
        /// Connection string as it was when the dialog opened, restored by
        /// OracleDirectConnectFrom_Closed unless the result is OK.
        /// </summary>
        private string prevConnectionString;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Remaining Oracle login attempts. Each ApplicationException wrapping an OracleException
        /// in btConnect_Click takes one, and reaching zero sets DialogResult to Cancel, so the
        /// third such failure closes the dialog.
        /// </summary>
        int triesCount = 3;

        /// <summary>
        /// State shared across the dialog: parsed in the constructor, changed by
        /// udPort_EditValueChanged on each port change and by btConnect_Click for the other fields,
        /// then turned back into the string that is applied.
        /// </summary>
        private OracleConnectionStringBuilder connectionBuilder = new OracleConnectionStringBuilder();

		//	MRU
		private MruList hostMru = new MruList();

		#endregion

		#region Constructor
        /// <summary>
        /// The order matters: controls must exist before they are filled, and the port edit's
        /// change handler is already attached when the port value is set below.
        /// </summary>
        public OracleDirectConnectFrom(IDataConnectionSupport dataConnectionSupport)
		{

            InitialiseComponent();
            SetCaptions();

            prevConnectionString = dataConnectionSupport.ConnectionString;
			this.dataConnectionSupport = dataConnectionSupport;

            // Parsing supplies UserId, Sid, Port and Server. The password is never copied into the
            // form, so a non-empty user always puts the focus on the password field.
            connectionBuilder.ConnectionString = prevConnectionString;
            edUser.Text = connectionBuilder.UserId;
            edSid.Text = connectionBuilder.Sid;
            // Setting the value raises the spin edit's change event when it differs from the
            // initial 0, which runs udPort_EditValueChanged against the builder; a parsed port of
            // 1521 is thereby removed from the builder again.
            udPort.Value = connectionBuilder.Port;

			// User controls
			if (edUser.Text == "")
				this.ActiveControl = edUser;
			else
				if (edPassword.Text == "")
					this.ActiveControl = edPassword;

			// Load MRU list from registry
			
			RegistryKey productKey = null;

			// Only a SecurityException is caught here. The finally block still seeds the host
			// list, so the server from the connection string is offered even when the registry
			// could not be read.
			try
			{
				// OpenSubKey returns null when the key does not exist yet, which just leaves the
				// recent list empty.
				productKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");
                	
				// Set even when the key is missing, since btConnect_Click later adds to and saves
				// this same list.
				hostMru.MaxCount = 10;
				hostMru.ItemName = "Host";

				if (productKey != null)
					hostMru.LoadFromRegistry(productKey, @"Recent Hosts");
					
				foreach (string item in hostMru.ItemList)
					edHost.Items.Add(item);
			}
			catch (SecurityException e)
			{
				ServiceManager.HandleException(
					this, new DbToolsException(e.Message, e));
			}
			finally
			{
				// close out the key
				if (productKey != null)
					productKey.Close();

                // The current server is added only if absent, so a host already in the recent list
                // is not listed twice.
                if (!edHost.Items.Contains(connectionBuilder.Server))
                    edHost.Items.Add(connectionBuilder.Server);

                edHost.Text = connectionBuilder.Server;
			}

            // Applied last so that it reaches every control created above.
            WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        }

		#endregion

		#region Methods
        /// <summary>
        /// Layout is suspended and the spin edit's properties are held in init mode until all
        /// settings are applied, matching the EndInit and ResumeLayout calls at the end.
        /// </summary>
        private void InitialiseComponent()
        {
            this.dirGroupPromt = new System.Windows.Forms.GroupBox();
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
            this.edPassword = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.dirGroupPromt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btConnect
            // 
            this.btConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btConnect.Location = new System.Drawing.Point(36, 167);
            this.btConnect.Name = "btConnect";
            this.btConnect.TabIndex = 1;
            // Connect has no DialogResult of its own, so the dialog stays open until
            // btConnect_Click sets one.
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
            this.udPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.udPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                            new DevExpress.XtraEditors.Controls.EditorButton()});
            // Integer mask and no fractions, so the port is always a whole number.
            this.udPort.Properties.EditMask = "d";
            this.udPort.Properties.IsFloatValue = false;
            this.udPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.udPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            // The int array is a decimal in lo, mid, hi, flags form, so this maximum is 65535.
            this.udPort.Properties.MaxValue = new decimal(new int[] {
                                                                        65535,
                                                                        0,
                                                                        0,
                                                                        0});
            // Attached here, before the constructor assigns the port, so that assignment already
            // updates the builder.
            this.udPort.EditValueChanged += new System.EventHandler(this.udPort_EditValueChanged);
            this.udPort.Size = new System.Drawing.Size(124, 22);
            this.udPort.TabIndex = 7;
            // 
            // edUser
            // 
            this.edUser.Location = new System.Drawing.Point(88, 16);
            this.edUser.Name = "edUser";
            this.edUser.Size = new System.Drawing.Size(124, 20);
            this.edUser.TabIndex = 1;
            this.edUser.Text = "";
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
            // dirGroupPromt
            // 
            this.dirGroupPromt.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.edPassword,
                                                                                        this.lbPassword,
                                                                                        this.lbHost,
                                                                                        this.lbUser,
                                                                                        this.lbPort,
                                                                                        this.udPort,
                                                                                        this.edHost,
                                                                                        this.edUser,
                                                                                        this.edSid,
                                                                                        this.lbSid});
            this.dirGroupPromt.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dirGroupPromt.Location = new System.Drawing.Point(7, -1);
            this.dirGroupPromt.Name = "groupBox1";
            this.dirGroupPromt.Size = new System.Drawing.Size(224, 160);
            this.dirGroupPromt.TabIndex = 0;
            this.dirGroupPromt.TabStop = false;
            // 
            // OracleDirectConnectFrom
            // 
            this.AcceptButton = this.btConnect;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(239, 199);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.dirGroupPromt,
                                                                          this.btCancel,
                                                                          this.btConnect});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OracleDirectConnectFrom";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            // Closed runs for every way of closing, which lets the handler restore the old
            // connection string.
            this.Closed += new System.EventHandler(this.OracleDirectConnectFrom_Closed);
            ((System.ComponentModel.ISupportInitialize)(this.udPort.Properties)).EndInit();
            this.dirGroupPromt.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Captions come from OracleRes, so InitialiseComponent leaves the button, label and form
        /// texts unset.
        /// </summary>
        private void SetCaptions()
        {
            this.btConnect.Text = OracleRes.OracleDirectConnectFrom_btConnectText;
            this.btCancel.Text = OracleRes.OracleDirectConnectFrom_btCancelText;
            this.lbHost.Text = OracleRes.OracleDirectConnectFrom_lbHostText;
            this.lbSid.Text = OracleRes.OracleDirectConnectFrom_lbSidText;
            this.lbPort.Text = OracleRes.OracleDirectConnectFrom_lbPortText;
            this.lbUser.Text = OracleRes.OracleDirectConnectFrom_lbUserText;
            this.lbPassword.Text = OracleRes.OracleDirectConnectFrom_lbPasswordText;
            this.Text = OracleRes.OracleDirectConnectFrom_Text;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// F1 opens the direct-connection help topic. The event is marked handled before the base
		/// call so that it is not passed on to the parent.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(
				HelpKeywords.ConnectionDirectPrompt);
			e.Handled = true;

			base.OnHelpRequested(e);
		}

        #endregion

		#region Event Handlers
        /// <summary>
        /// Applies the form fields to the builder, pushes the resulting string to the data
        /// connection and opens it; only a successful open reaches the host save and the OK result.
        /// Port is not copied here because udPort_EditValueChanged already keeps it in the builder.
        /// </summary>
        private void btConnect_Click(object sender, System.EventArgs e)
			{
			// Every path stops the wait indicator in the outer finally.
			ServiceManager.Wait.Start();

			try
			{
                // Each property is assigned only when it differs, so unchanged keys are left as
                // parsed.
                if (connectionBuilder.UserId != edUser.Text)
                    connectionBuilder.UserId = edUser.Text;

                if (connectionBuilder.Password != edPassword.Text)
                    connectionBuilder.Password = edPassword.Text;

                if (connectionBuilder.Server != edHost.Text)
                    connectionBuilder.Server = edHost.Text;

                if (connectionBuilder.Sid != edSid.Text)
                    connectionBuilder.Sid = edSid.Text;

                // The string is applied before opening, so after a failed open it stays in place
                // until a later try or the Closed handler replaces it.
                dataConnectionSupport.DataConnection.DisplayConnectionString = connectionBuilder.ConnectionString;
                // A failure here skips the registry save and the OK result below.
                dataConnectionSupport.InternalOpen();

                RegistryKey productKey = null;
                try
                {
                    // Unlike the read in the constructor, CreateSubKey opens the key for writing
                    // and creates it on first use.
                    productKey = Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\");

                    if (productKey != null)
                    {
                        // The host is recorded only after a successful open, so hosts that failed
                        // never enter the list.
                        this.hostMru.AddItem(this.edHost.Text);
                        this.hostMru.SaveToRegistry(productKey, @"Recent Hosts");
                    }
                }
                catch (SecurityException e1)
                {
                    // Registry errors are only reported. The connection is already open, so the
                    // dialog still closes with OK.
                    ServiceManager.HandleException(
                        this, new DbToolsException(e1.Message, e1));
                }
                catch (UnauthorizedAccessException e2)
                {
                    ServiceManager.HandleException(
                        this, new DbToolsException(e2.Message, e2));
                }
                finally
                {
                    if (productKey != null)
                        productKey.Close();
                }

                // Setting DialogResult on a modal form closes it once this handler returns.
                this.DialogResult = DialogResult.OK;
			}
			catch (InvalidOperationException)
			{
				// An InvalidOperationException from anywhere in the try is shown as an
				// empty-connection-string warning and does not use up a try.
				ServiceManager.Messages.ShowWarning(
					null, SR.ConnectionEditorForm_EmptyConnectionString);
			}
			catch (ApplicationException e1)
            {
                // Only Oracle errors wrapped in an ApplicationException count against triesCount
                // and move the focus; any other ApplicationException is just shown.
                if (e1.InnerException is OracleException)
                {
                    this.triesCount--;
                    // At zero the dialog closes as cancelled once the handler returns, after the
                    // error below has still been shown.
                    if (this.triesCount == 0)
                        this.DialogResult = DialogResult.Cancel;

                    switch (((OracleException)e1.InnerException).ErrorCode)
                    {
                        case 1005:
                            // Registers empty password;
                            ActiveControl = edPassword;
                            break;
                        // The password gets focus unless the user field already has it, so a user
                        // who went back to fix the name is not moved away.
                        case 1017:
                            // Incorrect username/password combination;
                            if (ActiveControl != edUser)
                                ActiveControl = edPassword;

                            break;
                        // Both codes move the focus to the host field.
                        case 12154:
                        case 12203:
                            // TNS: net service name could not be resolved
                            ActiveControl = edHost;
                            break;
                        default:
                            break;
                    }
                }
                // Shown for every ApplicationException, whether or not it wraps an Oracle error.
                ServiceManager.Messages.ShowError(this, e1);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

        /// <summary>
        /// A failed or cancelled dialog leaves no trace on the connection: any string set by
        /// btConnect_Click is replaced with the one saved in the constructor.
        /// </summary>
        private void OracleDirectConnectFrom_Closed(object sender, System.EventArgs e)
        {
            // if dialog result isn't OK than original connection string must be restored
            if (this.DialogResult != DialogResult.OK)
                dataConnectionSupport.DataConnection.DisplayConnectionString = prevConnectionString;
        }

        /// <summary>
        /// Keeps the builder's port in step with the spin edit on every change. 1521 removes the
        /// Port key, while any other value, 0 included, is written as an int; for example, 1522
        /// sets Port to 1522, and going back to 1521 drops the key again.
        /// </summary>
        private void udPort_EditValueChanged(object sender, System.EventArgs e)
        {
            if (udPort.Value == 1521)
                connectionBuilder.Remove("Port");
            else
                connectionBuilder.Port = (int)udPort.Value;
        }
		#endregion
	}
}
