/*
 * Lets the user pick the connection the project will use, limited to connections of the wizard's
 * provider, and choose whether to create folders for object types. LoadState fills the connection
 * list once and restores the wizard's values; SaveState writes them back. Changing the connection
 * raises CanContinueChanged, and CanContinue only requires that some connection is selected.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectOptionsPage : ScalableControl, IWizardPage
{
		private System.ComponentModel.Container components = null;
		private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
		private System.Windows.Forms.CheckBox chkCreateFolders;
		private System.Windows.Forms.Label lbConnection;
		private System.Windows.Forms.Label lbCreateFolders;
		/// <summary>
		/// Set on the first LoadState. SaveState uses this field rather than its argument, so
		/// LoadState must run first.
		/// </summary>
		private ProjectWizard projectWizard;

		public ProjectOptionsPage()
		{
			InitializeComponent();
			LocalizeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public string Caption
		{
			get { return SR.ProjectWizard_OptionsPage_Caption; }
		}

		public string Description
		{
			get { return SR.ProjectWizard_OptionsPage_Description; }
		}

		public bool CanContinue
		{
			get
			{
				return cbConnection.SelectedItem is IDataConnection;
			}
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ProjectOptionsPage; }
		}

		public void LoadState( IWizard wizard )
		{
			// The list is filled only on the first call, so revisiting the page does not duplicate
			// items.
			if( this.projectWizard == null )
			{
				this.projectWizard = (ProjectWizard)wizard;

				foreach( IDataConnection conn in ServiceManager.Connections )
					if( conn.Provider == projectWizard.Provider )
					{
						cbConnection.Properties.Items.Add( conn );
					}

				if( cbConnection.Properties.Items.Count > 0 )
					cbConnection.SelectedIndex = 0;

			}
			// With no saved project connection and a current application connection, the current
			// one is selected if its provider matches, else the selection is cleared. In every
			// other case the saved connection is selected, which may be null.
			if( projectWizard.ProjectConnection == null && ServiceManager.Connections.CurrentConnection != null )
				cbConnection.SelectedItem = ServiceManager.Connections.CurrentConnection.Provider ==
					projectWizard.Provider ? ServiceManager.Connections.CurrentConnection : null;
			else
				cbConnection.SelectedItem = projectWizard.ProjectConnection;

            chkCreateFolders.Checked = projectWizard.CreateFoldersForObjectTypes;
        }

		public void SaveState( IWizard wizard )
		{
			projectWizard.CreateFoldersForObjectTypes = chkCreateFolders.Checked;
			// Stores null when no connection is selected.
			projectWizard.ProjectConnection = cbConnection.SelectedItem as IDataConnection;
		}

		public void LoadFromXml( System.Xml.XmlTextReader reader )
		{}

		public void SaveToXml( System.Xml.XmlTextWriter writer )
		{}

		public event System.EventHandler CanContinueChanged;
		public event System.EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged( System.EventArgs e )
		{
			if( CanContinueChanged != null )
				CanContinueChanged( this, e );
		}

		protected virtual void OnImmediateChanges( System.EventArgs e )
		{
			if( ImmediateChanges != null )
				ImmediateChanges( this, e );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.cbConnection = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkCreateFolders = new System.Windows.Forms.CheckBox();
			this.lbConnection = new System.Windows.Forms.Label();
			this.lbCreateFolders = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbConnection
			// 
			this.cbConnection.EditValue = "";
			this.cbConnection.Location = new System.Drawing.Point(64, 80);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbConnection.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbConnection.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbConnection.Properties.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
			this.cbConnection.Size = new System.Drawing.Size(360, 22);
			this.cbConnection.TabIndex = 1;
			// 
			// chkCreateFolders
			// 
			this.chkCreateFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreateFolders.Location = new System.Drawing.Point(72, 160);
			this.chkCreateFolders.Name = "chkCreateFolders";
			this.chkCreateFolders.Size = new System.Drawing.Size(272, 16);
			this.chkCreateFolders.TabIndex = 3;
			// 
			// lbConnection
			// 
			this.lbConnection.Location = new System.Drawing.Point(62, 64);
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Size = new System.Drawing.Size(360, 16);
			this.lbConnection.TabIndex = 0;
			// 
			// lbCreateFolders
			// 
			this.lbCreateFolders.Location = new System.Drawing.Point(62, 136);
			this.lbCreateFolders.Name = "lbCreateFolders";
			this.lbCreateFolders.Size = new System.Drawing.Size(360, 16);
			this.lbCreateFolders.TabIndex = 2;
			// 
			// ProjectOptionsPage
			// 
			this.Controls.Add(this.lbCreateFolders);
			this.Controls.Add(this.lbConnection);
			this.Controls.Add(this.chkCreateFolders);
			this.Controls.Add(this.cbConnection);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectOptionsPage";
			this.Size = new System.Drawing.Size(500, 270);
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private void LocalizeComponent()
		{
			chkCreateFolders.Text = WizardsRes.ProjectOptionsPage_chkCreateFoldersText;
			lbConnection.Text = WizardsRes.ProjectOptionsPage_lbConnectionText;
			lbCreateFolders.Text = WizardsRes.ProjectOptionsPage_lbCreateFoldersText;
		}

		/// <summary>
		/// Lets the host re-query CanContinue, which depends only on this selection.
		/// </summary>
		private void cbConnection_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			OnCanContinueChanged( e );
		}
	}
}
