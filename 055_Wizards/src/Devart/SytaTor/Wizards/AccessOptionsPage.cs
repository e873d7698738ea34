/*
 * Collects the output file name and password for an Access export. LoadStateInternal fills the two
 * text boxes from the wizard's AccessExportInstance options, and SaveState writes them back. The
 * page can move on only while a file name is entered. Changing the file name outside loading sets
 * the wizard's CheckAccessFileName flag.
 */
using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
	public class AccessOptionsPage : WizardPage
	{
        private DataExportWizard dataExportWizard;
		public AccessOptionsPage(IWizard wizard)
			: base(wizard)
		{
			// The cast throws InvalidCastException unless the wizard is a DataExportWizard. The
			// field keeps the typed reference so later handlers can reach ExportInstance and
			// CheckAccessFileName.
			this.dataExportWizard = (DataExportWizard)wizard;
            this.InitializeComponent();
            this.InitializeText();
		}
        protected override bool CanContinue
        {
            get
            {
                // Only emptiness is tested, so a name made of spaces still lets the user continue.
                return !string.IsNullOrEmpty(this.edFileName.Text);
            }
        }
        public override void SaveState()
        {
            base.SaveState();
            // ExportInstance must be an AccessExportInstance here, or the cast throws.
            var dataExport = (AccessExportInstance)dataExportWizard.ExportInstance;
            dataExport.Options.FileName = this.edFileName.Text;
            dataExport.Options.Password = this.edPassword.Text;
        }
        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            var dataExport = (AccessExportInstance)dataExportWizard.ExportInstance;
			this.edFileName.Text = dataExport.Options.FileName;
			this.edPassword.Text  = dataExport.Options.Password;
            // Refreshes the buttons for the loaded name even when the text did not change and no
            // TextChanged was raised.
            this.UpdateButtons();
        }
        private void InitializeComponent()
        {
            this.bnBrowseFile = new System.Windows.Forms.Button();
            this.edFileName = new System.Windows.Forms.TextBox();
            this.lbFileName = new System.Windows.Forms.Label();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // bnBrowseFile
            // 
            this.bnBrowseFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnBrowseFile.Location = new System.Drawing.Point(411, 48);
            this.bnBrowseFile.Name = "bnBrowseFile";
            this.bnBrowseFile.Size = new System.Drawing.Size(75, 23);
            this.bnBrowseFile.TabIndex = 3;
            this.bnBrowseFile.UseVisualStyleBackColor = true;
            this.bnBrowseFile.Click += new System.EventHandler(this.OnBrowseFileClick);
            // 
            // edFileName
            // 
            this.edFileName.Location = new System.Drawing.Point(17, 49);
            this.edFileName.Name = "edFileName";
            this.edFileName.Size = new System.Drawing.Size(383, 20);
            this.edFileName.TabIndex = 2;
            this.edFileName.TextChanged += new System.EventHandler(this.OnEditTextChanged);
            // 
            // lbFileName
            // 
            this.lbFileName.AutoSize = true;
            this.lbFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbFileName.Location = new System.Drawing.Point(17, 33);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new System.Drawing.Size(0, 13);
            this.lbFileName.TabIndex = 1;
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(17, 93);
            this.edPassword.Name = "edPassword";
            this.edPassword.Size = new System.Drawing.Size(209, 20);
            this.edPassword.TabIndex = 5;
            this.edPassword.MaxLength = 20;
            this.edPassword.UseSystemPasswordChar = true;
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbPassword.Location = new System.Drawing.Point(17, 77);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(31, 13);
            this.lbPassword.TabIndex = 4;
            // 
            // lbDescription
            // 
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new System.Drawing.Point(17, 8);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(27, 13);
            this.lbDescription.TabIndex = 0;
            // 
            // AccessOptionsPage
            // 
            this.Name = "AccessOptionsPage";
            this.Controls.Add(this.bnBrowseFile);
            this.Controls.Add(this.edFileName);
            this.Controls.Add(this.lbFileName);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.edPassword);
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);
		}

		private void InitializeText()
		{
			this.lbFileName.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbFileNameText;
			this.bnBrowseFile.Text  = Devart.SytaTor.WizardsRes.AccessOptionsPage_btBrowseFileText;   
            this.lbPassword.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbPasswordText;
            this.lbDescription.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbDescriptionText;
		}
        private void OnBrowseFileClick(object sender, EventArgs e)
        {
            this.edFileName.Text = FileFormatPage.GetExportFileName(this.edFileName.Text, ExportFormat.Access);
        }
        private void OnEditTextChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
            // A change made while IsLoading is true leaves the flag alone. Any other change sets
            // it, whether typed or coming from the browse button.
            if (!IsLoading)
            {
                this.dataExportWizard.CheckAccessFileName = true;
            }
        }
        private System.Windows.Forms.Label lbFileName;
        private System.Windows.Forms.Button bnBrowseFile;
        private System.Windows.Forms.TextBox edFileName;
        private System.Windows.Forms.TextBox edPassword;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Label lbDescription;
	}
}
