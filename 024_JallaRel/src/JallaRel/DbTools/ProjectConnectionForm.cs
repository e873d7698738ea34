using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;


namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides a dialog to set a project item connection.
	/// </summary>
	public class ProjectConnectionForm : SizeableDialog
	{
      /// <summary>
      /// Shows a dialog to set a project item connection.
      /// </summary>
      /// <param name="provider">Provider to select connections.</param>
      /// <param name="connection">Default connection, returns modified value.</param>
      /// <returns>True or false, depends in the user action.</returns>
      public static bool Show(Guid provider, ref IDataConnection connection)
      {
         ProjectConnectionForm dlg = new ProjectConnectionForm(provider, connection);
         bool bResult = dlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && connection != dlg.lbxSelection.SelectedItem;

         if (bResult)
            connection = dlg.lbxSelection.SelectedItem as IDataConnection;
       
         return bResult;
      }

		#region Variables
		private Button btOk;
		private Button btCancel;
		private Label lbChoose;
		private ListBox lbxSelection;
		private System.ComponentModel.Container components = null;
		#endregion Variables

		#region Constructor Methods

		/// <summary>
		/// Initializes a new instance of ProjectConnectionForm
		/// </summary>
		public ProjectConnectionForm()
		{
			// Required for Windows Form Designer
			InitializeComponent();
			InitializeLabels();
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			LayoutInfo = LayoutInfo.Dialog;

			HelpKeyword = CommonHelpKeywords.ProjectConnectionForm;
		}

		/// <summary>
		/// Initializes a new instance of ProjectConnectionForm with default connection provided
		/// </summary>
		/// <param name="provider">Provider to select connections</param>
		/// <param name="connection">Default connection</param>
		public ProjectConnectionForm(Guid provider, IDataConnection connection) : this()
		{
			// Puts the connections in the list box
			foreach (IDataConnection con in ServiceManager.Connections)
				if (con.Provider == provider)
					lbxSelection.Items.Add(con);
			
			// Selects the default connection
			if (connection != null)
				lbxSelection.SelectedItem = connection;
			else if (lbxSelection.Items.Count > 0)
				lbxSelection.SelectedIndex = 0;

			btOk.Enabled = lbxSelection.Items.Count > 0;
		}
		#endregion Constructor Methods

		#region Utility Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				// Clean up any components being used
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Design Method - DO NOT EDIT
		/// </summary>
		private void InitializeComponent()
		{
			this.lbxSelection = new System.Windows.Forms.ListBox();
			this.lbChoose = new System.Windows.Forms.Label();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbxSelection
			// 
			this.lbxSelection.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lbxSelection.IntegralHeight = false;
			this.lbxSelection.Location = new System.Drawing.Point(8, 24);
			this.lbxSelection.Name = "lbxSelection";
			this.lbxSelection.Size = new System.Drawing.Size(224, 144);
			this.lbxSelection.TabIndex = 2;
			this.lbxSelection.DoubleClick += new System.EventHandler(this.btOk_Click);
			// 
			// lbChoose
			// 
			this.lbChoose.AutoSize = true;
			this.lbChoose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbChoose.Location = new System.Drawing.Point(8, 8);
			this.lbChoose.Name = "lbChoose";
			this.lbChoose.Size = new System.Drawing.Size(152, 17);
			this.lbChoose.TabIndex = 1;
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(36, 180);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 3;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(124, 180);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 4;
			// 
			// ProjectConnectionForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(239, 214);
			this.Controls.Add(this.lbxSelection);
			this.Controls.Add(this.lbChoose);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.HelpButton = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProjectConnectionForm";
			this.ResumeLayout(false);

		}
		#endregion Designer Code

		#region Private Methods
		private void InitializeLabels() 
		{
			this.lbChoose.Text = FormStrings.ChooseItemConnection();
			this.btOk.Text = FormStrings.OK();
			this.btCancel.Text = FormStrings.Cancel();
			this.Text = FormStrings.ProjectItemConnection();
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}
		#endregion
		#endregion Utility Methods
	}
}
