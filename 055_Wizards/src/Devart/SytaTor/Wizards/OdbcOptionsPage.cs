/*
 * Lets the user choose an ODBC source for the export, either a system DSN from a list or a
 * free-form connection string, plus a separate user name and password. The event handlers share
 * one builder, mConnectionString, whose text is mirrored in edConnectionString.
 * CreateConnectionString writes the controls into it, and EditConnectionString moves uid and pwd
 * back out into the login boxes. The password is merged in only by CreateFinalConnectionString,
 * which SaveState and the test button use.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using Devart.Data.Export.Odbc;
using static JallaRel.DbTools.ServiceManager;

namespace Devart.SytaTor.Wizards
{
    public class OdbcOptionsPage : WizardPage
    {
        private const string cPswField = "pwd";
        private const string cUidField = "uid";
        private const string cDsnField = "Dsn";
        private TextBox edConnectionString;
        private GroupBox gbSpecification;
        private RadioButton rbConnectionString;
        private RadioButton rbSystem;
        private Button bnRefresh;
        private ComboBox cbDsn;
        private GroupBox gbLogin;
        private TextBox edPassword;
        private TextBox edName;
        private Label lbPassword;
        private Label lbName;
        private Button bnTestConnection;
        private Button bnBuild;
        /// <summary>
        /// The working connection string shared by the handlers; edConnectionString shows its text
        /// after each rebuild.
        /// </summary>
        private OdbcConnectionStringBuilder mConnectionString =
            new OdbcConnectionStringBuilder();

        public OdbcOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeLocalization();
            // The DSN list is filled before any state is loaded. Selecting its first entry fires
            // cbDsn_SelectedIndexChanged.
            bnRefresh_Click(null, new EventArgs());
            // Passing rbSystem as sender starts the page in DSN mode, matching rbSystem.Checked as
            // set by the designer.
            rbConnectionString_CheckedChanged(rbSystem, new EventArgs());

            // When the product language value equals 1049, both login boxes move to x=120 and
            // narrow from 377 to 340 pixels.
            if ((int)Shell.ProductInfo.Language == 1049)
            {
                SuspendLayout();
                edName.Location = new System.Drawing.Point(120, 20);
                edPassword.Location = new System.Drawing.Point(120, 46);
                edPassword.Size = new System.Drawing.Size(340, 20);
                edName.Size = new System.Drawing.Size(340, 20);
                ResumeLayout();
            }
        }

        public override void SaveState()
        {
            DataExportWizard wizard = (DataExportWizard)Wizard;
            base.SaveState();
            OdbcExport export = (OdbcExport)wizard.ExportInstance;
            // The stored string is the edit-box text with the login boxes overlaid, so the typed
            // password reaches the export options.
            export.Options.SetConnectionString(CreateFinalConnectionString());
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            DataExportWizard wizard = (DataExportWizard)Wizard;
            OdbcExport export = (OdbcExport)wizard.ExportInstance;
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder(export.Options.ConnectionString);
            // A Driver key takes precedence over a Dsn key. A string with neither key leaves the
            // controls unchanged.
            if (builder.Driver.Length > 0)
            {
                rbConnectionString.Checked = true;
                edConnectionString.Text = builder.ConnectionString;
            }
            else if (builder.Dsn.Length > 0)
            {
                // The list is refreshed so the stored name is matched against the current sources.
                // FindStringExact returns -1 for an unknown name, which leaves no DSN selected.
                bnRefresh_Click(bnRefresh, new EventArgs());
                rbSystem.Checked = true;
                cbDsn.SelectedIndex = cbDsn.FindStringExact(builder.Dsn);
            }
        }

        /// <summary>
        /// Opens and closes a connection to check the string; an empty result text means success.
        /// Only OdbcException is caught, so other exceptions reach the caller.
        /// </summary>
        private static void TryToConnect(string connectionString, bool showMessage)
        {
            OdbcConnection connection = new OdbcConnection();
            string result = string.Empty;
            try
            {
                if (connectionString.Length != 0)
                {
                    connection.ConnectionString = connectionString;
                    connection.Open();
                }
                else
                {
                    result = WizardSR.OdbcOptionsPage_NoProperties;
                }
            }
            catch (OdbcException err)
            {
                result = err.Message;
            }
            finally
            {
                connection.Close();
            }

            if (result.Length == 0)
            {
                if (showMessage)
                {
                    Messages.ShowMessage(null, WizardSR.OdbcOptionsPage_ConnectionSuccess);
                }
            }
            else
            {
                if (showMessage)
                {
                    Messages.ShowError(null, result);
                }
            }
        }

        /// <summary>
        /// Overlays the login boxes on the edit-box text when they are non-empty. For example, edit
        /// text "Dsn=Sales", name "u1" and password "p" give a string with Dsn, uid and pwd. Empty
        /// boxes keep any uid or pwd already in the text.
        /// </summary>
        private string CreateFinalConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder(edConnectionString.Text);
            if (edName.Text.Length > 0)
            {
                builder.Add(cUidField, edName.Text);
            }
            if (edPassword.Text.Length > 0)
            {
                builder.Add(cPswField, edPassword.Text);
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// In connection-string mode, the builder is reparsed from the edit box. In DSN mode, it is
        /// reset to only the selected DSN. A non-empty name is then set as uid, but the password
        /// never is. The result is written back to the edit box, which fires TextChanged.
        /// </summary>
        private void CreateConnectionString()
        {
            if (rbConnectionString.Checked)
            {
                mConnectionString.ConnectionString = edConnectionString.Text;
            }
            else
            {
                mConnectionString.Clear();
                mConnectionString.Add(cDsnField, cbDsn.SelectedItem);
            }
            if (edName.Text.Length > 0)
            {
                mConnectionString[cUidField] = edName.Text;
            }
            edConnectionString.Text = mConnectionString.ConnectionString;
        }

        /// <summary>
        /// Moves uid and pwd into the login boxes and removes pwd from the builder, while uid stays
        /// in it. For "Dsn=Sales;uid=u1;pwd=p", the boxes get "u1" and "p", and the edit box keeps
        /// Dsn and uid.
        /// </summary>
        private void EditConnectionString()
        {
            object tmp;
            if (mConnectionString.TryGetValue(cUidField, out tmp))
            {
                edName.Text = (string)tmp;
            }
            if (mConnectionString.TryGetValue(cPswField, out tmp))
            {
                edPassword.Text = (string)tmp;
                mConnectionString.Remove(cPswField);
            }
            edConnectionString.Text = mConnectionString.ConnectionString;
        }

        #region Initialize UI

        private void InitializeComponent()
        {
            this.edConnectionString = new System.Windows.Forms.TextBox();
            this.bnBuild = new System.Windows.Forms.Button();
            this.gbSpecification = new System.Windows.Forms.GroupBox();
            this.bnRefresh = new System.Windows.Forms.Button();
            this.cbDsn = new System.Windows.Forms.ComboBox();
            this.rbConnectionString = new System.Windows.Forms.RadioButton();
            this.rbSystem = new System.Windows.Forms.RadioButton();
            this.gbLogin = new System.Windows.Forms.GroupBox();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.edName = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.bnTestConnection = new System.Windows.Forms.Button();
            this.gbSpecification.SuspendLayout();
            this.gbLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // edConnectionString
            // 
            this.edConnectionString.Location = new System.Drawing.Point(32, 90);
            this.edConnectionString.Name = "edConnectionString";
            this.edConnectionString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.edConnectionString.Size = new System.Drawing.Size(252, 20);
            this.edConnectionString.TabIndex = 1;
            this.edConnectionString.Leave += new System.EventHandler(this.edConnectionString_Leave);
            this.edConnectionString.TextChanged += new System.EventHandler(this.eConnectionString_TextChanged);
            // 
            // bnBuild
            // 
            this.bnBuild.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnBuild.Location = new System.Drawing.Point(287, 87);
            this.bnBuild.Name = "bnBuild";
            this.bnBuild.Size = new System.Drawing.Size(75, 23);
            this.bnBuild.TabIndex = 2;
            this.bnBuild.UseVisualStyleBackColor = true;
            this.bnBuild.Click += new System.EventHandler(this.bnConnectionStringBuilder_Click);
            // 
            // gbSpecification
            // 
            this.gbSpecification.Controls.Add(this.bnRefresh);
            this.gbSpecification.Controls.Add(this.bnBuild);
            this.gbSpecification.Controls.Add(this.cbDsn);
            this.gbSpecification.Controls.Add(this.rbConnectionString);
            this.gbSpecification.Controls.Add(this.edConnectionString);
            this.gbSpecification.Controls.Add(this.rbSystem);
            this.gbSpecification.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbSpecification.Location = new System.Drawing.Point(11, 8);
            this.gbSpecification.Name = "gbSpecification";
            this.gbSpecification.Size = new System.Drawing.Size(474, 122);
            this.gbSpecification.TabIndex = 3;
            this.gbSpecification.TabStop = false;
            // 
            // bnRefresh
            // 
            this.bnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnRefresh.Location = new System.Drawing.Point(287, 39);
            this.bnRefresh.Name = "bnRefresh";
            this.bnRefresh.Size = new System.Drawing.Size(75, 23);
            this.bnRefresh.TabIndex = 4;
            this.bnRefresh.UseVisualStyleBackColor = true;
            this.bnRefresh.Click += new System.EventHandler(this.bnRefresh_Click);
            // 
            // cbDsn
            // 
            this.cbDsn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDsn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbDsn.FormattingEnabled = true;
            this.cbDsn.Location = new System.Drawing.Point(32, 42);
            this.cbDsn.Name = "cbDsn";
            this.cbDsn.Size = new System.Drawing.Size(252, 21);
            this.cbDsn.TabIndex = 2;
            this.cbDsn.SelectedIndexChanged += new System.EventHandler(this.cbDsn_SelectedIndexChanged);
            // 
            // rbConnectionString
            // 
            this.rbConnectionString.AutoSize = true;
            this.rbConnectionString.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbConnectionString.Location = new System.Drawing.Point(16, 68);
            this.rbConnectionString.Name = "rbConnectionString";
            this.rbConnectionString.Size = new System.Drawing.Size(24, 5);
            this.rbConnectionString.TabIndex = 1;
            this.rbConnectionString.UseVisualStyleBackColor = true;
            this.rbConnectionString.CheckedChanged += new System.EventHandler(this.rbConnectionString_CheckedChanged);
            // 
            // rbSystem
            // 
            this.rbSystem.AutoSize = true;
            this.rbSystem.Checked = true;
            this.rbSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbSystem.Location = new System.Drawing.Point(16, 20);
            this.rbSystem.Name = "rbSystem";
            this.rbSystem.Size = new System.Drawing.Size(24, 5);
            this.rbSystem.TabIndex = 0;
            this.rbSystem.TabStop = true;
            this.rbSystem.UseVisualStyleBackColor = true;
            this.rbSystem.CheckedChanged += new System.EventHandler(this.rbConnectionString_CheckedChanged);
            // 
            // gbLogin
            // 
            this.gbLogin.Controls.Add(this.edPassword);
            this.gbLogin.Controls.Add(this.edName);
            this.gbLogin.Controls.Add(this.lbPassword);
            this.gbLogin.Controls.Add(this.lbName);
            this.gbLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbLogin.Location = new System.Drawing.Point(11, 140);
            this.gbLogin.Name = "gbLogin";
            this.gbLogin.Size = new System.Drawing.Size(474, 80);
            this.gbLogin.TabIndex = 4;
            this.gbLogin.TabStop = false;
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(85, 46);
            this.edPassword.Name = "edPassword";
            this.edPassword.Size = new System.Drawing.Size(377, 20);
            this.edPassword.TabIndex = 4;
            this.edPassword.UseSystemPasswordChar = true;
            // 
            // edName
            // 
            this.edName.Location = new System.Drawing.Point(85, 20);
            this.edName.Name = "edName";
            this.edName.Size = new System.Drawing.Size(377, 20);
            this.edName.TabIndex = 2;
            this.edName.Leave += new System.EventHandler(this.cbDsn_SelectedIndexChanged);
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbPassword.Location = new System.Drawing.Point(12, 49);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(0, 13);
            this.lbPassword.TabIndex = 3;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbName.Location = new System.Drawing.Point(12, 23);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(0, 13);
            this.lbName.TabIndex = 1;
            // 
            // bnTestConnection
            // 
            this.bnTestConnection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnTestConnection.Location = new System.Drawing.Point(385, 233);
            this.bnTestConnection.Name = "bnTestConnection";
            this.bnTestConnection.Size = new System.Drawing.Size(100, 23);
            this.bnTestConnection.TabIndex = 5;
            this.bnTestConnection.UseVisualStyleBackColor = true;
            this.bnTestConnection.Click += new System.EventHandler(this.bnOk_Click);
            // 
            // OdbcOptionsPage
            // 
            this.Controls.Add(this.bnTestConnection);
            this.Controls.Add(this.gbLogin);
            this.Controls.Add(this.gbSpecification);
            this.Name = "OdbcOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.gbSpecification.ResumeLayout(false);
            this.gbSpecification.PerformLayout();
            this.ResumeLayout(false);

        }

        private void InitializeLocalization()
        {
            bnBuild.Text = WizardsRes.OdbcOptionsPage_bnBuildText;
            bnRefresh.Text = WizardsRes.OdbcOptionsPage_bnRefreshText;
            gbSpecification.Text = WizardsRes.OdbcOptionsPage_gbSpecificationText;
            gbLogin.Text = WizardsRes.OdbcOptionsPage_gbLoginText;
            rbConnectionString.Text = WizardsRes.OdbcOptionsPage_rbConnectionStringText;
            rbSystem.Text = WizardsRes.OdbcOptionsPage_rbSystemText;
            lbPassword.Text = WizardsRes.OdbcOptionsPage_lbPasswordText;
            lbName.Text = WizardsRes.OdbcOptionsPage_lbNameText;
            bnTestConnection.Text = WizardsRes.OdbcOptionsPage_bnTestConnectionText;
        }

        #endregion

        #region Events

        private void bnConnectionStringBuilder_Click(object sender, EventArgs e)
        {
            // All wizard buttons except Cancel, and the page itself, are disabled while the native
            // builder dialog is open. The finally block restores them even if the call throws.
            Wizard.SetButtonsState(WizardButtons.S_All & ~WizardButtons.Cancel, false);
            Enabled = false;
            string result;
            try
            {
                result = OdbcNative.BuildConnectionString(Windows.DialogOwner.Handle);
            }
            finally
            {
                Enabled = true;
                Wizard.SetButtonsState(WizardButtons.S_All & ~WizardButtons.Cancel, true);
            }
            // A null result is reported as a DSN error, and an empty result leaves the page
            // unchanged.
            if (result == null)
            {
                Messages.ShowWarning(null, WizardSR.OdbcOptionsPage_DSNError);
                return;
            }
            if (result.Length == 0)
            {
                return;
            }
            result = result.Trim('\r', '\n');
            edConnectionString.Text = result;
            mConnectionString.ConnectionString = edConnectionString.Text;
            // With no DSN selected, the list is refreshed and the first entry starting with the
            // returned Dsn value is selected.
            if (cbDsn.SelectedIndex < 0)
            {
                bnRefresh_Click(bnRefresh, new EventArgs());
                cbDsn.SelectedIndex = cbDsn.FindString((string)mConnectionString[cDsnField]);
            }
            // EditConnectionString strips pwd before the DSN is reselected. Each change of
            // SelectedIndex runs CreateConnectionString, which reparses the builder from the edit
            // box.
            if (edConnectionString.Text.Length > 0)
            {
                EditConnectionString();
                cbDsn.SelectedIndex = cbDsn.FindString((string)mConnectionString[cDsnField]);
            }
        }

        /// <summary>
        /// With at least one source, the first one is selected, which rebuilds the connection
        /// string through cbDsn_SelectedIndexChanged.
        /// </summary>
        private void bnRefresh_Click(object sender, EventArgs e)
        {
            cbDsn.Items.Clear();
            cbDsn.Items.AddRange(OdbcNative.ListDataSourceNames());
            if (cbDsn.Items.Count > 0)
            {
                cbDsn.SelectedIndex = 0;
            }
        }

        private void rbConnectionString_CheckedChanged(object sender, EventArgs e)
        {
            // The mode is taken from which radio button raised the event, not from its Checked
            // value. Only rbConnectionString as sender enables the edit box and the builder
            // button. Any other sender enables the DSN list and rebuilds the string from it.
            bool isConnectionString = sender == rbConnectionString;
            edConnectionString.Enabled = isConnectionString;
            bnBuild.Enabled = isConnectionString;

            cbDsn.Enabled = !isConnectionString;
            bnRefresh.Enabled = !isConnectionString;

            if (!isConnectionString)
            {
                CreateConnectionString();
            }
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            TryToConnect(CreateFinalConnectionString(), true);
        }

        private void edConnectionString_Leave(object sender, EventArgs e)
        {
            // Parsing into a throwaway builder checks the syntax. An invalid string shows the
            // error and restores the last accepted text.
            try
            {
                new OdbcConnectionStringBuilder(edConnectionString.Text);
            }
            catch (ArgumentException ex)
            {
                Messages.ShowError(this, ex.Message);
                edConnectionString.Text = mConnectionString.ConnectionString;
                return;
            }
            mConnectionString.ConnectionString = edConnectionString.Text;
            EditConnectionString();
        }

        private void eConnectionString_TextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// This handler is also wired to edName.Leave, so leaving the name box rebuilds the string
        /// with the new uid.
        /// </summary>
        private void cbDsn_SelectedIndexChanged(object sender, EventArgs e)
        {
            CreateConnectionString();
        }

        #endregion
    }
}
