/*
 * Shows schema export progress with two label-and-bar pairs: overall operations on top and the
 * current operation below. Both bars range from 0 to 100. RestoreProgress updates only the top
 * pair. BackupProgress sends "Table Data" events to the lower pair and all other events to the top
 * pair.
 */
namespace JallaRel.DbTools.Wizards.SchemaExport
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;	

	/// <summary>
	/// Summary description for ProgressControl.
	/// </summary>
	public class ProgressControl : System.Windows.Forms.UserControl
	{
		private DevExpress.XtraEditors.ProgressBarControl pbOperations;
		private DevExpress.XtraEditors.ProgressBarControl pbCurrentOperation;
		private System.Windows.Forms.Label lbOperations;
		private System.Windows.Forms.Label lbCurrentOperation;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ProgressControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
			this.InitializeAppearance();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Passing false hides the lower pair for good. Passing true leaves visibility as it is and
		/// does not show the pair again.
		/// </summary>
		public void CustomizeAppearance(bool saving)
		{
			if (!saving)
			{
				this.lbCurrentOperation.Visible = false;
				this.pbCurrentOperation.Visible = false;
			}
		}

		public void RestoreProgress(WizardProgressEventArgs e)
		{
			this.lbOperations.Text = e.Message;
			// The position should lie within the 0–100 range set in InitializeComponent.
			pbOperations.Position = e.Position;
		}

		public void BackupProgress(SchemaExportWizardProgressEventArgs e)
		{
			this.lbOperations.Text = e.Message;

			// This is an exact, case-sensitive match. For table data, the top bar keeps its
			// position and only its label changes.
			if(e.DumpArgs.GroupName == "Table Data")
			{
				this.lbCurrentOperation.Text = e.LocalMessage;
				this.pbCurrentOperation.Position = e.DumpArgs.LocalProgress;
			}
			else
			{
				this.lbOperations.Text = e.Message;
				pbOperations.Position = e.Position;
			}
		}


		//Required функция для дизайнера. 
		//Не изменяйте содержимое этой функции в редакторе кода.
		private void InitializeComponent()
		{
			this.pbOperations = new DevExpress.XtraEditors.ProgressBarControl();
			this.pbCurrentOperation = new DevExpress.XtraEditors.ProgressBarControl();
			this.lbOperations = new System.Windows.Forms.Label();
			this.lbCurrentOperation = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// pbOperations
			// 
			this.pbOperations.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pbOperations.Location = new System.Drawing.Point(7, 37);
			this.pbOperations.Name = "pbOperations";
			this.pbOperations.Size = new System.Drawing.Size(385, 14);
			this.pbOperations.TabIndex = 1;
			this.pbOperations.TabStop = false;
			this.pbOperations.Properties.Maximum = 100;
			this.pbOperations.Properties.Minimum = 0;
			// 
			// pbCurrentOperation
			// 
			this.pbCurrentOperation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pbCurrentOperation.Location = new System.Drawing.Point(7, 77);
			this.pbCurrentOperation.Name = "pbCurrentOperation";
			this.pbCurrentOperation.Size = new System.Drawing.Size(385, 14);
			this.pbCurrentOperation.TabIndex = 0;
			this.pbCurrentOperation.TabStop = false;
			this.pbCurrentOperation.Properties.Maximum = 100;
			this.pbCurrentOperation.Properties.Minimum = 0;
			// 
			// lbOperations
			// 
			this.lbOperations.AutoSize = true;
			this.lbOperations.Location = new System.Drawing.Point(7, 21);
			this.lbOperations.Name = "lbOperations";
			this.lbOperations.Size = new System.Drawing.Size(35, 13);
			this.lbOperations.TabIndex = 2;
			// 
			// lbCurrentOperation
			// 
			this.lbCurrentOperation.AutoSize = true;
			this.lbCurrentOperation.Location = new System.Drawing.Point(7, 61);
			this.lbCurrentOperation.Name = "lbCurrentOperation";
			this.lbCurrentOperation.Size = new System.Drawing.Size(35, 13);
			this.lbCurrentOperation.TabIndex = 3;
			this.lbCurrentOperation.Text = "";
			// 
			// ProgressControl
			// 
			this.Controls.Add(this.pbCurrentOperation);
			this.Controls.Add(this.pbOperations);
			this.Controls.Add(this.lbOperations);
			this.Controls.Add(this.lbCurrentOperation);
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(400, 112);
			this.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).EndInit();

		}
		
		/// <summary>
		/// Runs after InitializeComponent, because it needs the label to exist.
		/// </summary>
		private void InitializeAppearance()
		{
			this.lbOperations.Text = ControlTexts.OperationProgress;
		}
	}
}
