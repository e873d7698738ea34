using System;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using Pair = System.Web.UI.Pair;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    public partial class TableMaintenanceModePage : ScalableControl, IWizardPage
    {
		#pragma warning disable 1591

	    private System.Windows.Forms.Label chsStart;
	    private System.Windows.Forms.CheckBox chkNoBinary;
	    private System.Windows.Forms.RadioButton rbRepair;
	    private System.Windows.Forms.RadioButton rbCheck;
	    private System.Windows.Forms.RadioButton rbAnalyze;
	    private System.Windows.Forms.RadioButton rbOptimize;
	    private System.Windows.Forms.Label lbDescription;

        private System.ComponentModel.Container components = null;

        private TableMaintenanceWizard m_Wizard;

        public TableMaintenanceModePage()
        {
            InitializeComponent();
            InitializeComponent2();
            rbAnalyze.Tag = new Pair(MaintenanceOperation.Analyse, MySqlSR.MaintenanceModePage_AnalyzeDescription);
            rbCheck.Tag = new Pair(MaintenanceOperation.Check, MySqlSR.MaintenanceModePage_CheckDescription);
            rbOptimize.Tag = new Pair(MaintenanceOperation.Optimize, MySqlSR.MaintenanceModePage_OptimizeDescription);
            rbRepair.Tag = new Pair(MaintenanceOperation.Repair, MySqlSR.MaintenanceModePage_RepairDescription);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			this.chsStart = new System.Windows.Forms.Label();
			this.chkNoBinary = new System.Windows.Forms.CheckBox();
			this.rbRepair = new System.Windows.Forms.RadioButton();
			this.rbCheck = new System.Windows.Forms.RadioButton();
			this.rbAnalyze = new System.Windows.Forms.RadioButton();
			this.rbOptimize = new System.Windows.Forms.RadioButton();
			this.lbDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chsStart
			// 
			this.chsStart.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.chsStart.Location = new System.Drawing.Point(24, 152);
			this.chsStart.Name = "lbSpan";
			this.chsStart.Size = new System.Drawing.Size(448, 2);
			this.chsStart.TabIndex = 5;
			this.chsStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// chkNoBinary
			// 
			this.chkNoBinary.Location = new System.Drawing.Point(16, 232);
			this.chkNoBinary.Name = "chkNoBinary";
			this.chkNoBinary.Size = new System.Drawing.Size(208, 24);
			this.chkNoBinary.TabIndex = 4;
			this.chkNoBinary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkNoBinary.CheckedChanged += new EventHandler(this.chkNoBinary_CheckedChanged);
			// 
			// rbRepair
			// 
			this.rbRepair.Location = new System.Drawing.Point(64, 120);
			this.rbRepair.Name = "rbRepair";
			this.rbRepair.Size = new System.Drawing.Size(136, 24);
			this.rbRepair.TabIndex = 3;
			this.rbRepair.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbRepair.CheckedChanged += new EventHandler(this.rbButton_CheckedChanged);
			// 
			// rbCheck
			// 
			this.rbCheck.Location = new System.Drawing.Point(64, 56);
			this.rbCheck.Name = "rbCheck";
			this.rbCheck.Size = new System.Drawing.Size(136, 24);
			this.rbCheck.TabIndex = 1;
			this.rbCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCheck.CheckedChanged += new EventHandler(this.rbButton_CheckedChanged);
			// 
			// rbAnalyze
			// 
			this.rbAnalyze.Location = new System.Drawing.Point(64, 24);
			this.rbAnalyze.Name = "rbAnalyze";
			this.rbAnalyze.Size = new System.Drawing.Size(136, 24);
			this.rbAnalyze.TabIndex = 0;
			this.rbAnalyze.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAnalyze.CheckedChanged += new EventHandler(this.rbButton_CheckedChanged);
			// 
			// rbOptimize
			// 
			this.rbOptimize.Location = new System.Drawing.Point(64, 88);
			this.rbOptimize.Name = "rbOptimize";
			this.rbOptimize.Size = new System.Drawing.Size(136, 24);
			this.rbOptimize.TabIndex = 2;
			this.rbOptimize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbOptimize.CheckedChanged += new EventHandler(this.rbButton_CheckedChanged);
			// 
			// lbDescription
			// 
			this.lbDescription.Location = new System.Drawing.Point(80, 168);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(392, 32);
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDescription.TabIndex = 6;
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.chsStart);
			this.Controls.Add(this.chkNoBinary);
			this.Controls.Add(this.rbRepair);
			this.Controls.Add(this.rbCheck);
			this.Controls.Add(this.rbAnalyze);
			this.Controls.Add(this.rbOptimize);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "TableMaintenanceModePage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);
		}

        private void InitializeComponent2()
        {
			this.chkNoBinary.Text = MySqlWizardsRes.TableMaintenanceModePage_chkNoBinaryText;
			this.rbRepair.Text = MySqlWizardsRes.TableMaintenanceModePage_rbRepairText;
			this.rbCheck.Text = MySqlWizardsRes.TableMaintenanceModePage_rbCheckText;
			this.rbAnalyze.Text = MySqlWizardsRes.TableMaintenanceModePage_rbAnalyzeText;
			this.rbOptimize.Text = MySqlWizardsRes.TableMaintenanceModePage_rbOptimizeText;
        }

		#pragma warning restore 1591
	}

}
