using System;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    public partial class TableMaintenanceCheckPage : ScalableControl, IWizardPage
    {
		#pragma warning disable 1591

	    private System.Windows.Forms.GroupBox gbTablesToCheck;
	    private System.Windows.Forms.RadioButton rbAll;
	    private System.Windows.Forms.RadioButton rbChanged;
	    private System.Windows.Forms.RadioButton rbFast;
	    private System.Windows.Forms.GroupBox gbCheckModes;
	    private System.Windows.Forms.RadioButton rbExtended;
	    private System.Windows.Forms.RadioButton rbMedium;
	    private System.Windows.Forms.RadioButton rbQuick;

        private System.ComponentModel.Container components = null;

	    public new event EventHandler CanContinueChanged;

	    public new event EventHandler ImmediateChanges;

	
		#pragma warning restore 1591

        public TableMaintenanceCheckPage()
        {
            InitializeComponent();
            InitializeComponent2();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Caption
        {
            get
            {
                return MySqlSR.MaintenanceWizard_CheckPage_Caption;
            }
        }

        public string Description
        {
            get
            {
                return MySqlSR.MaintenanceWizard_CheckPage_Description;
            }
        }

        public bool CanContinue
        {
            get
            {
                return true;
            }
        }

        public string HelpKeyword
        {
            get
            {
                return HelpKeywords.MaintenanceCheckPage;
            }
        }

        public void LoadState(IWizard wizard)
        {
            TableMaintenanceWizard maintWizard = (TableMaintenanceWizard)wizard;
            if (maintWizard.CheckMode == CheckMode.Quick) rbQuick.Checked = true;
            else if (maintWizard.CheckMode == CheckMode.Medium) rbMedium.Checked = true;
            else rbExtended.Checked = true;

            if (maintWizard.CheckCriteria == CheckCriteria.All) rbAll.Checked = true;
            else if (maintWizard.CheckCriteria == CheckCriteria.Changed) rbChanged.Checked = true;
            else rbFast.Checked = true;
        }

        public void SaveState(IWizard wizard)
        {
            TableMaintenanceWizard maintWizard = (TableMaintenanceWizard)wizard;
            if (rbQuick.Checked) maintWizard.CheckMode = CheckMode.Quick;
            else if (rbMedium.Checked) maintWizard.CheckMode = CheckMode.Medium;
            else maintWizard.CheckMode = CheckMode.Extended;

            if (rbAll.Checked) maintWizard.CheckCriteria = CheckCriteria.All;
            else if (rbFast.Checked) maintWizard.CheckCriteria = CheckCriteria.Fast;
            else maintWizard.CheckCriteria = CheckCriteria.Changed;
        }

        public void LoadFromXml(System.Xml.XmlTextReader reader)
        {
        }

        public void SaveToXml(System.Xml.XmlTextWriter writer)
        {
        }

        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (CanContinueChanged != null)
            {
                CanContinueChanged(this, e);
            }
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
            {
                ImmediateChanges(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.gbTablesToCheck = new System.Windows.Forms.GroupBox();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.rbChanged = new System.Windows.Forms.RadioButton();
            this.rbFast = new System.Windows.Forms.RadioButton();
            this.gbCheckModes = new System.Windows.Forms.GroupBox();
            this.rbExtended = new System.Windows.Forms.RadioButton();
            this.rbMedium = new System.Windows.Forms.RadioButton();
            this.rbQuick = new System.Windows.Forms.RadioButton();
            this.gbTablesToCheck.SuspendLayout();
            this.gbCheckModes.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbAll
            // 
            this.rbAll.Location = new System.Drawing.Point(16, 24);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(250, 24);
            this.rbAll.TabIndex = 0;
            this.rbAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // rbChanged
            // 
            this.rbChanged.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbChanged.Location = new System.Drawing.Point(16, 48);
            this.rbChanged.Name = "rbChanged";
            this.rbChanged.Size = new System.Drawing.Size(250, 24);
            this.rbChanged.TabIndex = 1;
            // 
            // rbFast
            // 
            this.rbFast.Checked = true;
            this.rbFast.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbFast.Location = new System.Drawing.Point(16, 72);
            this.rbFast.Name = "rbFast";
            this.rbFast.Size = new System.Drawing.Size(250, 24);
            this.rbFast.TabIndex = 2;
            this.rbFast.TabStop = true;
            // 
            // gbTablesToCheck
            // 
            this.gbTablesToCheck.Controls.Add(this.rbAll);
            this.gbTablesToCheck.Controls.Add(this.rbChanged);
            this.gbTablesToCheck.Controls.Add(this.rbFast);
            this.gbTablesToCheck.Location = new System.Drawing.Point(48, 143);
            this.gbTablesToCheck.Name = "gbTablesToCheck";
            this.gbTablesToCheck.Size = new System.Drawing.Size(400, 112);
            this.gbTablesToCheck.TabIndex = 1;
            this.gbTablesToCheck.TabStop = false;
            this.gbTablesToCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // gbCheckModes
            // 
            this.gbCheckModes.Controls.Add(this.rbExtended);
            this.gbCheckModes.Controls.Add(this.rbMedium);
            this.gbCheckModes.Controls.Add(this.rbQuick);
            this.gbCheckModes.Location = new System.Drawing.Point(48, 15);
            this.gbCheckModes.Name = "gbCheckModes";
            this.gbCheckModes.Size = new System.Drawing.Size(400, 112);
            this.gbCheckModes.TabIndex = 0;
            this.gbCheckModes.TabStop = false;
            this.gbCheckModes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // rbExtended
            // 
            this.rbExtended.Location = new System.Drawing.Point(16, 72);
            this.rbExtended.Name = "rbExtended";
            this.rbExtended.Size = new System.Drawing.Size(200, 24);
            this.rbExtended.TabIndex = 2;
            this.rbExtended.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // rbMedium
            // 
            this.rbMedium.Checked = true;
            this.rbMedium.Location = new System.Drawing.Point(16, 48);
            this.rbMedium.Name = "rbMedium";
            this.rbMedium.Size = new System.Drawing.Size(200, 24);
            this.rbMedium.TabIndex = 1;
            this.rbMedium.TabStop = true;
            this.rbMedium.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // rbQuick
            // 
            this.rbQuick.Location = new System.Drawing.Point(16, 24);
            this.rbQuick.Name = "rbQuick";
            this.rbQuick.Size = new System.Drawing.Size(200, 24);
            this.rbQuick.TabIndex = 0;
            this.rbQuick.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // TableMaintenanceCheckPage
            // 
            this.Controls.Add(this.gbTablesToCheck);
            this.Controls.Add(this.gbCheckModes);
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "MaintenanceCheckPage";
            this.Size = new System.Drawing.Size(500, 270);
            this.gbTablesToCheck.ResumeLayout(false);
            this.gbCheckModes.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void InitializeComponent2()
        {
            this.gbTablesToCheck.Text = MySqlWizardsRes.TableMaintenanceCheckPage_gbTablesToCheckText;
            this.rbAll.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbAllText;
            this.rbChanged.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbChangedText;
            this.rbFast.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbFastText;
            this.gbCheckModes.Text = MySqlWizardsRes.TableMaintenanceCheckPage_gbCheckModesText;
            this.rbExtended.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbExtendedText;
            this.rbMedium.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbMediumText;
            this.rbQuick.Text = MySqlWizardsRes.TableMaintenanceCheckPage_rbQuickText;
        }
	}
}
