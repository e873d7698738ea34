/*
 * Lets the user pick one of four Modes for the export or import wizard with radio buttons, each of
 * which carries its Modes value in Tag. Mode_CheckedChanged keeps the mode field and the
 * explanation label in step with the checked button. SaveState passes that mode field to the
 * wizard. LoadState enables or disables options from the wizard's index-file and connection-mode
 * settings, and falls back to Table mode when the selected option is disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.Export
{
	/// <summary>
	/// Summary description for ModePage.
	/// </summary>
	public class ModePage : ScalableControl, IWizardPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel pnMode;
		private System.Windows.Forms.RadioButton rbSpace;
		private System.Windows.Forms.RadioButton rbFull;
		private System.Windows.Forms.RadioButton rbUser;
		private System.Windows.Forms.RadioButton rbTable;
		private System.Windows.Forms.Label lbMode;
		private System.Windows.Forms.Label lbBottomPan;
		/// <summary>
		/// Kept equal to the checked button's Tag by Mode_CheckedChanged; SaveState hands this
		/// value to the wizard.
		/// </summary>
		private Modes mode = Modes.Table;
		
		public ModePage(bool export)
		{
			InitializeComponent();
            TranslateControls();

			// Must be set before rbTable is checked below, because the resulting CheckedChanged
			// reads isExport to pick the explanation text.
			isExport = export;

			// Tags must be in place before any Checked change that reaches the handler, since it
			// casts Tag straight to Modes.
			rbTable.Tag = Modes.Table;
			rbUser.Tag = Modes.User;
			rbFull.Tag = Modes.Full;
			rbSpace.Tag = Modes.Space;

			// The designer checks rbUser before its handler is attached. Checking rbTable here
			// goes through Mode_CheckedChanged, which sets mode and the first explanation text.
			rbTable.Checked = true; // Table mode is default
			
			if(export)
			{
				// Only the export variant appends the extra Full-mode text to the label
				// TranslateControls set.
				rbFull.Text = string.Format("{0} {1}", rbFull.Text, CheckBoxTexts.StrFullExcludeFlashbackArchivesDatapumpDirs());
			}
		}

        private void TranslateControls()
        {
            rbSpace.Text = CheckBoxTexts.StrTablesAndPK();
            rbFull.Text = CheckBoxTexts.StrSchema();
            rbUser.Text = CheckBoxTexts.StrUserList();
            rbTable.Text = CheckBoxTexts.StrTableList();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

        #region IWizardPage implementation
        public string Caption
        {
            get
            {
                if (isExport)
                    return WizardText.GlsModeExportWizard();
                else
                    return WizardText.GlsModeImportWizard();
            }
        }

        public string Description
        {
            get
            {
                if (isExport)
                    return WizardText.PromptModeExportWizard();
                else
                    return WizardText.PromptModeImportWizard();
            }
        }

        public string HelpKeyword
        {
            get
            {
                if (isExport)
                    return OracleKeywords.ExportStart;
                else
                    return OracleKeywords.ImportStart;
            }
        }

        public bool CanContinue
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Keeps the export-only disabling of options to the first LoadState call.
        /// </summary>
        private bool autoAdded = false;
        public void LoadState(IWizard wizard)
        {
            // Re-evaluated on every import load: the Space option needs an empty index file and a
            // non-default connection mode.
            if (!isExport)
            {
                rbSpace.Enabled = ((((ImportWizard)wizard).IndexFile == string.Empty)
                    && (((ImportWizard)wizard).ConnectionMode != JallaRel.Oracle.OracleConnectMode.Default.ToString())); //no DBA_Tablespaces option in default connection mode
            }

            // Stops a disabled Space option from staying selected, because mode would otherwise
            // still be Space when SaveState runs.
            if (!rbSpace.Enabled && rbSpace.Checked)
                rbTable.Checked = true;

            if (autoAdded)
                return;
            // Set before the check below, so the export disabling of Space and Full by default
            // connection mode happens once and is not undone later.
            autoAdded = true;

            // Only DBA can export tablespaces and the full database
            if (isExport
                && ((ExportWizard)wizard).GetConnectMode() == JallaRel.Oracle.OracleConnectMode.Default.ToString())
                rbSpace.Enabled = rbFull.Enabled = false;
        }

        public void SaveState(IWizard wizard)
        {
            if (isExport)
            {
                ((ExportWizard)wizard).SetExportMode(mode);
            }
            else
            {
                ((ImportWizard)wizard).Mode = mode;
            }
        }

        public void LoadFromXml(XmlTextReader reader)
        {
        }

        public void SaveToXml(XmlTextWriter writer)
        {
        }

        public event System.EventHandler CanContinueChanged;
        public event System.EventHandler ImmediateChanges;

        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (this.CanContinueChanged != null)
                this.CanContinueChanged(this, e);
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (this.ImmediateChanges != null)
                this.ImmediateChanges(this, e);
        }
        #endregion

        #region Component Designer generated code
        private bool isExport = true;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbMode = new System.Windows.Forms.Label();
			this.lbBottomPan = new System.Windows.Forms.Label();
			this.pnMode = new System.Windows.Forms.Panel();
			this.rbSpace = new System.Windows.Forms.RadioButton();
			this.rbFull = new System.Windows.Forms.RadioButton();
			this.rbUser = new System.Windows.Forms.RadioButton();
			this.rbTable = new System.Windows.Forms.RadioButton();
			this.pnMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbMode
			// 
            this.lbMode.AutoSize = false;
			this.lbMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbMode.Location = new System.Drawing.Point(40, 200);
			this.lbMode.Name = "lbMode";
			this.lbMode.Size = new System.Drawing.Size(424, 100);
			this.lbMode.TabIndex = 12;
			// 
			// lbBottomPan
			// 
			this.lbBottomPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBottomPan.BackColor = System.Drawing.SystemColors.Control;
			this.lbBottomPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbBottomPan.Location = new System.Drawing.Point(40, 176);
			this.lbBottomPan.Name = "lbBottomPan";
			this.lbBottomPan.Size = new System.Drawing.Size(424, 2);
			this.lbBottomPan.TabIndex = 13;
			this.lbBottomPan.Text = "";
			// 
			// pnMode
			// 
			this.pnMode.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.rbSpace,
																				 this.rbFull,
																				 this.rbUser,
																				 this.rbTable});
			this.pnMode.Location = new System.Drawing.Point(40, 24);
			this.pnMode.Name = "pnMode";
			this.pnMode.Size = new System.Drawing.Size(400, 144);
			this.pnMode.TabIndex = 0;
			// 
			// rbSpace
			// 
			this.rbSpace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbSpace.Location = new System.Drawing.Point(16, 108);
			this.rbSpace.Name = "rbSpace";
			this.rbSpace.Size = new System.Drawing.Size(400, 24);
			this.rbSpace.TabIndex = 15;
            this.rbSpace.CheckedChanged += new System.EventHandler(this.Mode_CheckedChanged);
			// 
			// rbFull
			// 
			this.rbFull.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbFull.Location = new System.Drawing.Point(16, 76);
			this.rbFull.Name = "rbFull";
			this.rbFull.Size = new System.Drawing.Size(400, 24);
			this.rbFull.TabIndex = 14;
            this.rbFull.CheckedChanged += new System.EventHandler(this.Mode_CheckedChanged);
			// 
			// rbUser
			// 
			this.rbUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUser.Checked = true;
			this.rbUser.Location = new System.Drawing.Point(16, 44);
			this.rbUser.Name = "rbUser";
			this.rbUser.Size = new System.Drawing.Size(162, 24);
			this.rbUser.TabIndex = 13;
			this.rbUser.TabStop = true;
            this.rbUser.CheckedChanged += new System.EventHandler(this.Mode_CheckedChanged);
			// 
			// rbTable
			// 
			this.rbTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbTable.Location = new System.Drawing.Point(16, 12);
			this.rbTable.Name = "rbTable";
			this.rbTable.Size = new System.Drawing.Size(162, 24);
			this.rbTable.TabIndex = 12;
            this.rbTable.CheckedChanged += new System.EventHandler(this.Mode_CheckedChanged);
			// 
			// ModePage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnMode,
																		  this.lbBottomPan,
																		  this.lbMode});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ModePage";
			this.Size = new System.Drawing.Size(500, 270);
			this.pnMode.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Mode_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rb = sender as RadioButton;
			
			// CheckedChanged fires for both the button losing the check and the one gaining it;
			// only the newly checked one is used.
			if(!rb.Checked)
				return;

			this.mode = (Modes)rb.Tag;

			// Each mode has its own explanation, taken from the export or the import text set
			// according to isExport.
			switch(this.mode)
			{
				case Modes.Table:
					lbMode.Text =
						(isExport) ? WizardText.PromptModeModeTable() : WizardText.PromptModeImportModeTable();
					break;
				case Modes.User:
					lbMode.Text =
						(isExport) ? WizardText.PromptModeModeUser() : WizardText.PromptModeImportModeUser();
					break;
				case Modes.Full:
					lbMode.Text =
						(isExport) ? WizardText.PromptModeModeSchema() : WizardText.PromptModeImportModeSchema();
					break;
				case Modes.Space:
					lbMode.Text =
						(isExport) ? WizardText.PromptModeModeTables() : WizardText.PromptModeImportModeTables();
					break;
			}
		}
	}
}
