/*
 * Lets the user pick a connection and a database to import from, plus two import options, and
 * moves these choices between the page and the ProjectWizard. Only connections whose Provider
 * matches the wizard's provider are listed. LoadState fills the connection list once and restores
 * the saved selection and options. SaveState writes them back and sets the wizard's
 * UpdateObjectTree flag when the connection or database changed. The full database list comes from
 * ProjectWizard.GetDatabases only while the connection is open; a closed connection shows just its
 * configured database until the drop-down opens, which opens the connection and refills the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectImportPage : ScalableControl, IWizardPage
	{
		private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
		private System.Windows.Forms.Label lbConnection;
		private DevExpress.XtraEditors.ComboBoxEdit cbDatabase;
		private System.Windows.Forms.Label lbDatabase;
		private System.Windows.Forms.Label lbDescription;
		private System.Windows.Forms.Label lbOptionsDescription;
		private System.Windows.Forms.CheckBox chkCreate;
		private System.Windows.Forms.CheckBox chkImport;
		/// <summary>
		/// Wizard cached on the first LoadState; while it is null, the connection list has not been
		/// filled yet.
		/// </summary>
		private ProjectWizard projectWizard;
		private System.ComponentModel.Container components = null;

		public ProjectImportPage()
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
			get { return SR.ProjectWizard_ImportPage_Caption; }
		}

		public string Description
		{
			get { return SR.ProjectWizard_ImportPage_Description; }
		}

		public bool CanContinue
		{
			get
			{
				// Both a connection and a non-empty database name are required, so a closed
				// connection whose configured database is null or empty blocks continuing.
				return cbConnection.SelectedItem is IDataConnection && cbDatabase.SelectedItem != null &&
					cbDatabase.SelectedItem.ToString() != string.Empty;
			}
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ProjectImportPage; }
		}

		public void LoadState( IWizard wizard )
		{
			// Connections are added only on the first call, so returning to this page does not
			// duplicate entries.
			if( this.projectWizard == null )
			{
				this.projectWizard = (ProjectWizard)wizard;

				foreach( IDataConnection conn in ServiceManager.Connections )
					if( conn.Provider == projectWizard.Provider )
					{
						cbConnection.Properties.Items.Add( conn );
					}

			}

			IDataConnection connection;
			// With no saved import connection, default to the application's current connection,
			// but only if it uses the wizard's provider. Otherwise use the saved import
			// connection, which may be null.
			if( projectWizard.ImportConnection == null && ServiceManager.Connections.CurrentConnection != null )
				connection = ServiceManager.Connections.CurrentConnection.Provider ==
					projectWizard.Provider ? ServiceManager.Connections.CurrentConnection : null;
			else
				connection = projectWizard.ImportConnection;

			cbConnection.SelectedItem = connection;

			// An open connection lists all its databases; a closed one offers only its configured
			// database and is not opened here.
			if( connection != null )
			{
				if( connection.IsOpen )
					FillDatabases();
				else
					FillDatabase( connection );
			}

			chkCreate.Checked = projectWizard.CreateFoldersOnDisk;
			chkImport.Checked = projectWizard.ImportIntoSingleScript;
		}

		public void SaveState( IWizard wizard )
		{
			ProjectWizard projectWizard = (ProjectWizard)wizard;
			// A changed connection or database makes the object tree built from the earlier choice
			// out of date, and the flag makes ProjectObjectPage rebuild it. An unchanged pair
			// keeps the existing tree.
			if( projectWizard.ImportConnection != (IDataConnection)cbConnection.SelectedItem 
				|| projectWizard.ImportDatabase != (string)cbDatabase.SelectedItem )
			{
				projectWizard.UpdateObjectTree = true;
			}
			projectWizard.ImportConnection = (IDataConnection)cbConnection.SelectedItem;
			projectWizard.ImportDatabase = (string)cbDatabase.SelectedItem;
			projectWizard.CreateFoldersOnDisk = chkCreate.Checked;
			projectWizard.ImportIntoSingleScript = chkImport.Checked;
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

		/// <summary>
		/// Shows only the connection's configured database and selects it; used while the
		/// connection is closed.
		/// </summary>
		private void FillDatabase( IDataConnection connection )
		{
			cbDatabase.Properties.Items.Clear();
			cbDatabase.Properties.Items.Add( connection.ConnectionSupport.Database );
			cbDatabase.SelectedItem = connection.ConnectionSupport.Database;
		}

		/// <summary>
		/// Lists every database the wizard reports for the selected connection, then selects the
		/// saved import database if it is in the list, else the connection's configured database.
		/// Example: with the list A, B, a saved B selects B, while a saved C falls back to the
		/// configured database.
		/// </summary>
		private void FillDatabases()
		{
			cbDatabase.Properties.Items.Clear();
			cbDatabase.SelectedItem = null;
			string[] databases = projectWizard.GetDatabases( cbConnection.SelectedItem as IDataConnection );
			foreach( string database in databases )
				cbDatabase.Properties.Items.Add( database );

			cbDatabase.SelectedItem = null;

			foreach( string database in databases )
			{
				if( projectWizard.ImportDatabase == database )
				{
					cbDatabase.SelectedItem = database;
					break;
				}
			}

			if( cbDatabase.SelectedItem == null )
				cbDatabase.SelectedItem = ( cbConnection.SelectedItem as IDataConnection ).ConnectionSupport.Database;
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.cbConnection = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbConnection = new System.Windows.Forms.Label();
			this.cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbDatabase = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.lbOptionsDescription = new System.Windows.Forms.Label();
			this.chkCreate = new System.Windows.Forms.CheckBox();
			this.chkImport = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbConnection
			// 
			this.cbConnection.EditValue = "";
			this.cbConnection.Location = new System.Drawing.Point(56, 64);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbConnection.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbConnection.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbConnection.Properties.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
			this.cbConnection.Size = new System.Drawing.Size(400, 22);
			this.cbConnection.TabIndex = 2;
			// 
			// lbConnection
			// 
			this.lbConnection.AutoSize = true;
			this.lbConnection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnection.Location = new System.Drawing.Point(56, 48);
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Size = new System.Drawing.Size(64, 17);
			this.lbConnection.TabIndex = 1;
			// 
			// cbDatabase
			// 
			this.cbDatabase.EditValue = "";
			this.cbDatabase.Location = new System.Drawing.Point(56, 115);
			this.cbDatabase.Name = "cbDatabase";
			this.cbDatabase.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbDatabase.Size = new System.Drawing.Size(400, 22);
			this.cbDatabase.TabIndex = 4;
			this.cbDatabase.SelectedIndexChanged += new System.EventHandler(this.cbDatabase_SelectedIndexChanged);
			this.cbDatabase.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbDatabase_QueryPopUp);
			// 
			// lbDatabase
			// 
			this.lbDatabase.AutoSize = true;
			this.lbDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDatabase.Location = new System.Drawing.Point(56, 99);
			this.lbDatabase.Name = "lbDatabase";
			this.lbDatabase.Size = new System.Drawing.Size(55, 17);
			this.lbDatabase.TabIndex = 3;
			// 
			// lbDescription
			// 
			this.lbDescription.AutoSize = true;
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDescription.Location = new System.Drawing.Point(40, 18);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(367, 17);
			this.lbDescription.TabIndex = 0;
			// 
			// lbOptionsDescription
			// 
			this.lbOptionsDescription.AutoSize = true;
			this.lbOptionsDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptionsDescription.Location = new System.Drawing.Point(40, 160);
			this.lbOptionsDescription.Name = "lbOptionsDescription";
			this.lbOptionsDescription.Size = new System.Drawing.Size(82, 17);
			this.lbOptionsDescription.TabIndex = 5;
			// 
			// chkCreate
			// 
			this.chkCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreate.Location = new System.Drawing.Point(56, 216);
			this.chkCreate.Name = "chkCreate";
			this.chkCreate.Size = new System.Drawing.Size(408, 16);
			this.chkCreate.TabIndex = 7;
			// 
			// chkImport
			// 
			this.chkImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkImport.Location = new System.Drawing.Point(56, 190);
			this.chkImport.Name = "chkImport";
			this.chkImport.Size = new System.Drawing.Size(408, 16);
			this.chkImport.TabIndex = 6;
			this.chkImport.CheckedChanged += new System.EventHandler(this.chkImport_CheckedChanged);
			// 
			// ProjectImportPage
			// 
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.cbDatabase);
			this.Controls.Add(this.lbDatabase);
			this.Controls.Add(this.cbConnection);
			this.Controls.Add(this.lbConnection);
			this.Controls.Add(this.lbOptionsDescription);
			this.Controls.Add(this.chkImport);
			this.Controls.Add(this.chkCreate);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectImportPage";
			this.Size = new System.Drawing.Size(500, 270);
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private void LocalizeComponent()
		{
			lbConnection.Text = WizardsRes.ProjectImportPage_lbConnectionText;
			lbDatabase.Text = WizardsRes.ProjectImportPage_lbDatabaseText;
			lbDescription.Text = WizardsRes.ProjectImportPage_lbDescriptionText;
			lbOptionsDescription.Text = WizardsRes.ProjectImportPage_lbOptionsDescriptionText;
			chkCreate.Text = WizardsRes.ProjectImportPage_chkCreateText;
			chkImport.Text = WizardsRes.ProjectImportPage_chkImportText;
		}

		private void cbConnection_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			// Makes the same choice as LoadState: an open connection gets the full database list,
			// a closed one just its configured database. CanContinueChanged is raised even when
			// nothing is selected.
			IDataConnection foundCon = cbConnection.SelectedItem as IDataConnection;
			if( foundCon != null )
			{
				if( foundCon.IsOpen )
					FillDatabases();
				else
					FillDatabase( foundCon );
			}

			OnCanContinueChanged( e );
		}

		/// <summary>
		/// Runs before the database drop-down opens. With no connection the drop-down is cancelled;
		/// with a closed connection it is opened here and the full list loaded first. Cancel is set
		/// before Open, so a thrown exception leaves the drop-down closed.
		/// OperationAbortedException is swallowed quietly; other errors are rethrown as
		/// DbToolsException. An already open connection shows its current list.
		/// </summary>
		private void cbDatabase_QueryPopUp( object sender, System.ComponentModel.CancelEventArgs e )
		{
			IDataConnection foundCon = cbConnection.SelectedItem as IDataConnection;
			if( foundCon == null )
			{
				e.Cancel = true;
				return;
			}

			if( !foundCon.IsOpen )
			{
				try
				{
					e.Cancel = true;
					foundCon.Open();
					FillDatabases();
					e.Cancel = false;
					return;
				}
				catch( OperationAbortedException ) {}
				catch( Exception ex )
				{
					throw new DbToolsException( ex.Message, ex );
				}
			}
		}

		private void cbDatabase_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			OnCanContinueChanged( e );
		}

		/// <summary>
		/// Importing into a single script unchecks and disables the create-folders option;
		/// unchecking re-enables it but leaves it unchecked.
		/// </summary>
		private void chkImport_CheckedChanged( object sender, System.EventArgs e )
		{
			if( chkImport.Checked )
				chkCreate.Enabled = chkCreate.Checked = false;
			else
				chkCreate.Enabled = true;
		}
	}
}
