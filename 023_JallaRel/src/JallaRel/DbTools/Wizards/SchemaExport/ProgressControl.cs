/*
 * Two labelled progress bars, one for overall progress and one for the current operation, each
 * ranging from 0 to 100. RestoreProgress updates only the overall pair. BackupProgress updates the
 * lower pair for the "Table Data" group and the overall bar for other groups.
 * CustomizeAppearance(false) hides the lower pair. SchemaExportWizardProgressEventArgs carries the
 * dump event arguments and a per-operation message for BackupProgress.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Data;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class ProgressControl : System.Windows.Forms.UserControl
	{
		private DevExpress.XtraEditors.ProgressBarControl pbOperations;
		private DevExpress.XtraEditors.ProgressBarControl pbCurrentOperation;
		private System.Windows.Forms.Label lbOperations;
		private System.Windows.Forms.Label lbCurrentOperation;
		private System.ComponentModel.Container components;

		public ProgressControl()
		{
			this.InitializeComponent();
			this.LocalizeComponent();
	    }

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public void CustomizeAppearance(bool saving)
		{
			// Only the non-saving case changes layout; passing true leaves both pairs visible.
			if (!saving)
			{
				lbCurrentOperation.Visible = false;
				pbCurrentOperation.Visible = false;
			}
		}

		public void RestoreProgress(WizardProgressEventArgs e)
		{
			lbOperations.Text = e.Message;
			pbOperations.Position = e.Position;
		}

		public void BackupProgress(SchemaExportWizardProgressEventArgs e)
		{
			lbOperations.Text = e.Message;	
			// Exact, case-sensitive match on the group name; any other group moves the overall bar
			// instead.
			if (e.DumpArgs.GroupName == "Table Data")
			{
				lbCurrentOperation.Text = e.LocalMessage;				
				pbCurrentOperation.Position = e.DumpArgs.LocalProgress;
			}
			else
			{
				lbOperations.Text = e.Message;	
				pbOperations.Position = e.Position;
			}			
		}

		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			pbOperations = new DevExpress.XtraEditors.ProgressBarControl();
			pbCurrentOperation = new DevExpress.XtraEditors.ProgressBarControl();
			lbOperations = new System.Windows.Forms.Label();
			lbCurrentOperation = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(pbOperations.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pbCurrentOperation.Properties)).BeginInit();
			this.SuspendLayout();						
			pbOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			pbOperations.Location = new System.Drawing.Point(7, 37);
			pbOperations.Name = "pbOperations";
			pbOperations.Size = new System.Drawing.Size(385, 14);
			pbOperations.TabIndex = 1;
			pbOperations.TabStop = false;
			pbOperations.Properties.Maximum = 100;
			pbOperations.Properties.Minimum = 0;						
			pbCurrentOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			pbCurrentOperation.Location = new System.Drawing.Point(7, 77);
			pbCurrentOperation.Name = "pbCurrentOperation";
			pbCurrentOperation.Size = new System.Drawing.Size(385, 14);
			pbCurrentOperation.TabIndex = 0;
			pbCurrentOperation.TabStop = false;			
			pbCurrentOperation.Properties.Maximum = 100;
			pbCurrentOperation.Properties.Minimum = 0;			
			lbOperations.AutoSize = true;
			lbOperations.Location = new System.Drawing.Point(7, 21);
			lbOperations.Name = "lbOperations";
			lbOperations.Size = new System.Drawing.Size(35, 13);
			lbOperations.TabIndex = 2;
			lbCurrentOperation.AutoSize = true;
			lbCurrentOperation.Location = new System.Drawing.Point(7, 61);
			lbCurrentOperation.Name = "lbCurrentOperation";
			lbCurrentOperation.Size = new System.Drawing.Size(35, 13);
			lbCurrentOperation.TabIndex = 3;
			lbCurrentOperation.Text = "";			
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					pbCurrentOperation,
					pbOperations,
					lbOperations,
				  lbCurrentOperation});
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(400, 112);
			this.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(pbOperations.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pbCurrentOperation.Properties)).EndInit();
		}
		#endregion

		private void LocalizeComponent()
		{
			lbOperations.Text = WizardsRes.ProgressControl_lbOperationsText;
		}

	}
	public class SchemaExportWizardProgressEventArgs : WizardProgressEventArgs
	{
		private DumpProgressEventArgs dumpArgs;
		private string localMessage;

		/// <summary>
		/// The base position comes from the dump's GlobalProgress, while the local progress stays
		/// reachable through DumpArgs.
		/// </summary>
		public SchemaExportWizardProgressEventArgs(DumpProgressEventArgs e, string globalMessage, string localMessage) : base(e.GlobalProgress, globalMessage)
		{
			dumpArgs = e;
			this.localMessage = localMessage;
		}
		public DumpProgressEventArgs DumpArgs
		{
			get
			{
				return dumpArgs;
			}
		}
		public string LocalMessage
		{
			get
			{
				return localMessage;
			}
		}
	}
}
