/*
 * Provides a wizard page with three check boxes for the table maintenance wizard's repair options.
 * LoadState and SaveState move their values between the page and the TableMaintenanceWizard.
 * InitializeComponent builds the control layout, and the captions are then filled from resource
 * strings. Each check box sits above a label placed 16 pixels further right and 24 pixels lower.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
	public class TableMaintenanceRepairPage : ScalableControl, IWizardPage
	{
		#region Constructors

		public TableMaintenanceRepairPage()
		{
			// InitializeComponent must run before LoadResources, because LoadResources sets Text
			// on the controls that InitializeComponent creates.
			InitializeComponent();
			LoadResources();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Disposes the designer container only when called from Dispose, not from the finalizer,
		/// then lets the base class release the controls.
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
			base.Dispose( disposing );
		}
		#endregion

		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_RepairPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_RepairPage_Description;
			}
		}

		public bool CanContinue
		{
			get
			{
				// The page sets no condition on moving forward: any combination of the three
				// options, including none, is accepted.
				return true;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return HelpKeywords.MaintenanceRepairPage;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// The cast throws InvalidCastException if the page is hosted by any other IWizard
			// type; SaveState makes the same cast.
			TableMaintenanceWizard maintenanceWizard = (TableMaintenanceWizard)wizard;

			chkQuick.Checked = maintenanceWizard.RepairQuick;
			chkExtended.Checked = maintenanceWizard.RepairExtended;
			chkUseFrm.Checked = maintenanceWizard.RepairUseFrm;
		}

		/// <summary>
		/// Copies each check box back to its matching wizard flag, the reverse of LoadState.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			TableMaintenanceWizard maintenanceWizard = (TableMaintenanceWizard)wizard;

			maintenanceWizard.RepairQuick = chkQuick.Checked;
			maintenanceWizard.RepairExtended = chkExtended.Checked;
			maintenanceWizard.RepairUseFrm = chkUseFrm.Checked;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		/// <summary>
		/// Raises CanContinueChanged only when a handler is attached, passing this page as the
		/// sender.
		/// </summary>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (this.CanContinueChanged != null)
				this.CanContinueChanged( this, e );
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (this.ImmediateChanges != null)
				this.ImmediateChanges( this, e );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbUseFrm = new System.Windows.Forms.Label();
			this.lbExtended = new System.Windows.Forms.Label();
			this.lbQuick = new System.Windows.Forms.Label();
			this.chkUseFrm = new System.Windows.Forms.CheckBox();
			this.chkExtended = new System.Windows.Forms.CheckBox();
			this.chkQuick = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbUseFrm
			// 
			this.lbUseFrm.AutoSize = true;
			this.lbUseFrm.Location = new System.Drawing.Point(80, 200);
			this.lbUseFrm.Name = "lbUseFrm";
			this.lbUseFrm.Size = new System.Drawing.Size(228, 17);
			this.lbUseFrm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUseFrm.TabIndex = 5;
			// 
			// lbExtended
			// 
			this.lbExtended.AutoSize = true;
			this.lbExtended.Location = new System.Drawing.Point(80, 136);
			this.lbExtended.Name = "lbExtended";
			this.lbExtended.Size = new System.Drawing.Size(146, 17);
			this.lbExtended.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExtended.TabIndex = 3;
			// 
			// lbQuick
			// 
			this.lbQuick.AutoSize = true;
			this.lbQuick.Location = new System.Drawing.Point(80, 72);
			this.lbQuick.Name = "lbQuick";
			this.lbQuick.Size = new System.Drawing.Size(164, 17);
			this.lbQuick.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbQuick.TabIndex = 1;
			// 
			// chkUseFrm
			// 
			this.chkUseFrm.Location = new System.Drawing.Point(64, 176);
			this.chkUseFrm.Name = "chkUseFrm";
			this.chkUseFrm.Size = new System.Drawing.Size(256, 16);
			this.chkUseFrm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseFrm.TabIndex = 4;
			// 
			// chkExtended
			// 
			this.chkExtended.Location = new System.Drawing.Point(64, 112);
			this.chkExtended.Name = "chkExtended";
			this.chkExtended.Size = new System.Drawing.Size(88, 16);
			this.chkExtended.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkExtended.TabIndex = 2;
			// 
			// chkQuick
			// 
			this.chkQuick.Location = new System.Drawing.Point(64, 48);
			this.chkQuick.Name = "chkQuick";
			this.chkQuick.Size = new System.Drawing.Size(72, 16);
			this.chkQuick.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkQuick.TabIndex = 0;
			// 
			// TableMaintenanceRepairPage
			// 
			this.Controls.Add(this.lbUseFrm);
			this.Controls.Add(this.lbExtended);
			this.Controls.Add(this.lbQuick);
			this.Controls.Add(this.chkUseFrm);
			this.Controls.Add(this.chkExtended);
			this.Controls.Add(this.chkQuick);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "MaintenanceRepairPage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private methods

		private void LoadResources()
		{
			lbUseFrm.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_lbUseFrmText;
			lbExtended.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_lbExtendedText;
			lbQuick.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_lbQuickText;
			chkUseFrm.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_chkUseFrmText;
			chkExtended.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_chkExtendedText;
			chkQuick.Text = JallaRel.DbTools.MySql.MySqlWizardsRes.TableMaintenanceRepairPage_chkQuickText;

		}
		#endregion

		#region Private fields

		private System.Windows.Forms.Label lbUseFrm;
		private System.Windows.Forms.Label lbExtended;
		private System.Windows.Forms.Label lbQuick;
		private System.Windows.Forms.CheckBox chkUseFrm;
		private System.Windows.Forms.CheckBox chkExtended;
		private System.Windows.Forms.CheckBox chkQuick;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
	}
}
