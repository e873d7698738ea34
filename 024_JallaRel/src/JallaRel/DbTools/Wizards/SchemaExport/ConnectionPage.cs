/*
 * Lets the user pick a connection, a database and a script file for a backup or a restore, then
 * hands those choices to the wizard. LoadState sets the page up only once. It fills the connection
 * list, filtered by the wizard's provider unless that is Guid.Empty, and picks a starting
 * connection; selecting it fills the database list through UpdateDatabaseList. In backup mode,
 * choosing a database rewrites the file name from the current folder until the user types a name
 * by hand. In restore mode, continuing stays disabled until a file name is entered. SaveState
 * copies the three choices back into the wizard.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Shared page for backup and restore; the mode comes from the wizard type, and
	/// SchemaExportWizard means backup.
	/// </summary>
	public class ConnectionPage : ScalableControl, IWizardPage
	{
		private TextBox myFileName;
		private Label lbCopyTo;
		private DevExpress.XtraEditors.ComboBoxEdit cbDatabases;
		private DevExpress.XtraEditors.ComboBoxEdit cbConnections;
		private Button btBrowse;
		private Label lbDatabases;
		private Label lbFileName;
		
		/// <summary>
		/// Set once the user edits the file name by hand in backup mode. From then on, picking a
		/// database no longer rewrites the name, and SaveState turns off going back.
		/// </summary>
		private bool first = false;
		/// <summary>
		/// True only while the file name last came from the browse dialog; any later text change
		/// clears it.
		/// </summary>
		private bool fAutoP = false;
		/// <summary>
		/// Folder used as the browse dialog's fallback start and as the base of generated backup
		/// file names.
		/// </summary>
		private string dir;
		private bool continueRequired = true;
		private bool backupMode;
		private bool loaded;
		/// <summary>
		/// Raised around programmatic file name changes so that TextChanged does not count them as
		/// hand edits.
		/// </summary>
		private bool fileDialogue = false;
		private IWizard myWizard;
		private string fCaption;
		private string fDescription;


		//
		// ctors

		public ConnectionPage()
		{
			InitializeComponent();
			InitializeControls();
			ActiveControl = myFileName;
		}

		//
		// IWizardPage implementation
		#region IWizardPage implementation

        public string Caption
		{
			get { return fCaption; }
		}

		public string Description
		{
			get { return fDescription; }
		}

		public string HelpKeyword
		{
			get 
			{ 
				if ( backupMode )
					return CommonHelpKeywords.BackupConnectionPage;
				return CommonHelpKeywords.RestoreFilePage;
			}
		}

		public bool CanContinue
		{
			get { return continueRequired; } 
			set
			{
				if ( continueRequired != value )
					SetCanContinue( value );
			}
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		public void LoadState( IWizard wizard ) 
		{
			// Only the first call sets up the lists and defaults; later calls return at once.
			if ( loaded ) return;
			myWizard = wizard;
			
			backupMode = wizard is SchemaExportWizard;
			
			Guid provider = Guid.Empty;
			if ( backupMode )
			{
				provider = ((SchemaExportWizard)myWizard).GetWizardId();
				fCaption = ResourceStrings2.BackupConnectionCaption;
				fDescription = ResourceStrings2.BackupConnectionDescription;
			}
			else
			{
				provider = ((SchemaImportWizard)myWizard).Provider;
				cbDatabases.Enabled = ((SchemaImportWizard)myWizard).AllowDatabaseSelection;
				fCaption = ResourceStrings2.RestoreConnectionCaption;
				fDescription = ResourceStrings2.RestoreConnectionDescription;
			}
			
			if ( cbConnections.Properties.Items.Count == 0 )
			{
				foreach ( IDataConnection conn in ServiceManager.Connections )
					if ( provider == conn.Provider || provider == Guid.Empty )
						cbConnections.Properties.Items.Add( conn.Name );
			}

			if ( backupMode )
			{
				SchemaExportWizard wiz = wizard as SchemaExportWizard;
				// Prefers the application's current connection when it is listed, and otherwise
				// the first listed one. With an empty list, ConnectionName is left as it was.
				if ( ServiceManager.Connections.CurrentConnection != null && 
					cbConnections.Properties.Items.Contains( ServiceManager.Connections.CurrentConnection.Name ) )
					wiz.ConnectionName = ServiceManager.Connections.CurrentConnection.Name;
				else if ( cbConnections.Properties.Items.Count > 0 )
					wiz.ConnectionName = cbConnections.Properties.Items[0].ToString();

				//if not defined, set to current database
				if (wiz.DatabaseName == string.Empty)
					wiz.DatabaseName = GetDefaultDatabase();
				// For example, database Sales gives Sales.sql in the export folder, and an empty
				// database name gives database.sql.
				wiz.SetOutputFileName( Path.Combine( wiz.GetExportFolder(), wiz.DatabaseName == string.Empty ? "database.sql": wiz.DatabaseName + ".sql" ) );
				dir = Path.GetDirectoryName( wiz.GetOutputFileName() );
			}
			else
			{
				// Restore cannot continue until a file name is entered; myFileName_TextChanged
				// turns it on.
				SetCanContinue( false );
				dir = ((SchemaImportWizard)wizard).BackupDirectory;
			}

			loaded = true;

			// loaded must already be true here, because this selection raises
			// cbConnections_SelectedIndexChanged, which fills the database list only when loaded
			// is set. A connection that is not listed gives -1 and no selection.
			cbConnections.SelectedIndex = cbConnections.Properties.Items.IndexOf( ConnectionName );
		}

		private string GetDatabase()
		{
			if (myWizard is SchemaExportWizard)
				return ((SchemaExportWizard)myWizard).DatabaseName;
			else 
				return ((SchemaImportWizard)myWizard).Database;
		}

		private string GetDefaultDatabase()
		{
			if (myWizard is SchemaExportWizard)
				return ((SchemaExportWizard)myWizard).GetDatabase();
			else
				return((SchemaImportWizard)myWizard).GetDefaultDatabase();
		}
		
		public void SaveState( IWizard wizard )
		{
			backupMode = wizard is SchemaExportWizard;
			if ( backupMode )
			{
				SchemaExportWizard wiz = wizard as SchemaExportWizard;
				if ( first )
					wiz.SetCanGoBack( false );
				// A file chosen through the browse dialog needs no replace confirmation. A typed
				// name that differs from the wizard's turns confirmation back on.
				if ( fAutoP )
					wiz.SetConfirmReplace( false );
				else if ( !wiz.GetConfirmReplace() && wiz.GetOutputFileName() != myFileName.Text )
					wiz.SetConfirmReplace( true );
				// Compared before the fields below are overwritten. A new connection or database
				// flags both trees for rebuilding and drops the selected objects.
				if ( wiz.ConnectionName != cbConnections.Text || wiz.DatabaseName != cbDatabases.Text )
				{
					wiz.UpdateObjectTree = true;
					wiz.UpdateTableTree = true;
					wiz.ObjectsCollection.Clear();
				}
				wiz.ConnectionName = cbConnections.Text;
				wiz.DatabaseName = cbDatabases.Text;
				wiz.SetOutputFileName( myFileName.Text );
			}
			else
			{
				SchemaImportWizard wiz = wizard as SchemaImportWizard;
				wiz.Connection = cbConnections.Text;
				wiz.FileName = myFileName.Text;
				wiz.Database = cbDatabases.Text;
			}
		}

		public void LoadFromXml( XmlTextReader reader ) {}
		public void SaveToXml( XmlTextWriter writer ) {}

		#endregion
		
		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if ( CanContinueChanged != null )
				CanContinueChanged( this, e );
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if ( ImmediateChanges != null )
				ImmediateChanges( this, e );
		}

		private void SetCanContinue( bool value )
		{
			if ( continueRequired == value ) return;
			continueRequired = value;
			OnCanContinueChanged( System.EventArgs.Empty );
		}

		private IDataConnection FindConnection( string connName )
		{
			foreach ( IDataConnection conn in ServiceManager.Connections )
				if ( conn.Name == connName )
					return conn;
			return null;
		}

		private string ConnectionName
		{
			get 
			{ 
				if ( myWizard is SchemaExportWizard )
					return ((SchemaExportWizard)myWizard).ConnectionName;
				return ((SchemaImportWizard)myWizard).Connection;
			}
			set
			{
				if ( myWizard is SchemaExportWizard )
					((SchemaExportWizard)myWizard).ConnectionName = value;
				else 
					((SchemaImportWizard)myWizard).Connection = value;
			}
		}

		private void UpdateDatabaseList()
		{
			// save selected database first!!!
			string database = cbDatabases.Text;
			string connName = cbConnections.Text;
			IDataConnection conn = FindConnection( connName );

			// The database text was read before the list is cleared below, which would lose it. An
			// empty one falls back to the wizard's stored database.
			if ( cbDatabases.Enabled && MiscUtils.IsEmpty( database ) )
				database = GetDatabase();
			if ( conn != null )
			{
				cbDatabases.Properties.Items.Clear();
				try
				{
					ServiceManager.Wait.Start();
					// Stored in the wizard before Open, so the choice is kept even if opening
					// throws.
					ConnectionName = connName;
					conn.Open();
					// With database selection disabled, the list stays empty and only the default
					// name is shown. The finally block still stops the wait indicator after this
					// return.
					if ( !cbDatabases.Enabled )
					{
						database = GetDefaultDatabase();
						cbDatabases.Text = database;
						return;
					}
					if ( myWizard is SchemaExportWizard )
						cbDatabases.Properties.Items.AddRange( ((SchemaExportWizard)myWizard).GetDatabases( conn ) );
					else
						cbDatabases.Properties.Items.AddRange( ((SchemaImportWizard)myWizard).GetDatabases( conn ) );

					// Selection order: the saved database if listed, then the default database if
					// listed, then the first entry.
					if ( !MiscUtils.IsEmpty( database ) && cbDatabases.Properties.Items.IndexOf(database) != -1)
						cbDatabases.SelectedIndex = cbDatabases.Properties.Items.IndexOf( database );
					else if ( cbDatabases.Properties.Items.Count > 0 )
					{
						if(cbDatabases.Properties.Items.Contains(GetDefaultDatabase()))
							cbDatabases.SelectedIndex = cbDatabases.Properties.Items.IndexOf(GetDefaultDatabase());
						else
							cbDatabases.SelectedIndex = 0;
					}
				}
				catch ( Exception ex )
				{
					// Any failure while opening or listing goes to the shared handler, leaving the
					// list as far as it was filled.
					ServiceManager.HandleException( this, ex );
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		private void InitializeComponent()
		{
			this.lbFileName = new System.Windows.Forms.Label();
			this.lbDatabases = new System.Windows.Forms.Label();
			this.lbCopyTo = new System.Windows.Forms.Label();
			this.myFileName = new System.Windows.Forms.TextBox();
			this.cbDatabases = new DevExpress.XtraEditors.ComboBoxEdit();
			this.cbConnections = new DevExpress.XtraEditors.ComboBoxEdit();
			this.btBrowse = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbConnections.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbCopyTo
			// 
			this.lbCopyTo.AutoSize = true;
			this.lbCopyTo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCopyTo.Location = new System.Drawing.Point(40, 16);
			this.lbCopyTo.Name = "lbConnection";
			this.lbCopyTo.Size = new System.Drawing.Size(64, 14);
			this.lbCopyTo.TabIndex = 0;
			// 
			// lbDatabases
			// 
			this.lbDatabases.Location = new System.Drawing.Point(260, 16);
			this.lbDatabases.Name = "lbDatabase";
			this.lbDatabases.TabIndex = 2;
			// 
			// lbFileName
			// 
			this.lbFileName.Location = new System.Drawing.Point(40, 120);
			this.lbFileName.Name = "lbFileName";
			this.lbFileName.TabIndex = 4;
			// 
			// myFileName
			// 
			this.myFileName.Location = new System.Drawing.Point(40, 136);
			this.myFileName.Name = "edFileName";
			this.myFileName.Size = new System.Drawing.Size(332, 21);
			this.myFileName.TabIndex = 5;
			this.myFileName.Text = "";
			this.myFileName.TextChanged += new System.EventHandler(this.myFileName_TextChanged);
			// 
			// cbDatabases
			// 
			this.cbDatabases.EditValue = "";
			this.cbDatabases.Location = new System.Drawing.Point(260, 32);
			this.cbDatabases.Name = "cbDatabase";
			this.cbDatabases.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																												new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Down)});
			this.cbDatabases.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbDatabases.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbDatabases.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbDatabases.Size = new System.Drawing.Size(184, 21);
			this.cbDatabases.TabIndex = 3;
			this.cbDatabases.SelectedIndexChanged += new System.EventHandler(this.cbDatabases_SelectedIndexChanged);
			// 
			// cbConnections
			// 
			this.cbConnections.EditValue = "";
			this.cbConnections.Location = new System.Drawing.Point(40, 32);
			this.cbConnections.Name = "cbConnection";
			this.cbConnections.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																												  new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Down)});
			this.cbConnections.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbConnections.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnections.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbConnections.Size = new System.Drawing.Size(184, 22);
			this.cbConnections.TabIndex = 1;
			this.cbConnections.SelectedIndexChanged += new System.EventHandler(this.cbConnections_SelectedIndexChanged);
			// 
			// btBrowse
			// 
			this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btBrowse.Location = new System.Drawing.Point(379, 134);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.TabIndex = 6;
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// ConnectionPage
			// 
		    this.Name = "ConnectionPage";
			this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(488, 344);
			this.Controls.AddRange( new Control[ ]
				{
					cbConnections,
					lbCopyTo, btBrowse,
					cbDatabases, myFileName, lbFileName, lbDatabases
				} );
			((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbConnections.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		private void InitializeControls()
		{
			lbCopyTo.Text = ControlTexts.CopyTo;
			lbDatabases.Text = ControlTexts.Databases;
			lbFileName.Text = ControlTexts.FileName;
			btBrowse.Text = ControlTexts.Browse;
		}
		
		private void btBrowse_Click(object sender, System.EventArgs e)
		{
			FileDialog browsingDialogue;
			if (backupMode)
				browsingDialogue = new SaveFileDialog();
			else
				browsingDialogue = new OpenFileDialog();
			string newDir = "";
			string fName = myFileName.Text.Trim();
			if (!MiscUtils.IsEmpty(fName))
			{
				// A bare root such as D:\ has no directory part, so the root itself becomes the
				// start folder; D:\dumps\a.sql gives D:\dumps.
				if ( Path.GetPathRoot(fName).ToUpper() == fName.ToUpper() )
					newDir = fName;
				else
					newDir = Path.GetDirectoryName(fName);
			}
			// The folder taken from the typed name is used only if it differs from dir and exists.
			if (( ! dir.Equals(newDir) ) && ( Directory.Exists(newDir) ))
				browsingDialogue.InitialDirectory = newDir;
			else browsingDialogue.InitialDirectory = dir;
			browsingDialogue.FileName = Path.GetFileName(fName);
			browsingDialogue.Filter = ResourceStrings2.FilterSql;
			browsingDialogue.FilterIndex = 0;
			if (browsingDialogue.ShowDialog() == DialogResult.OK)
			{
				// fileDialogue keeps this change from counting as a hand edit. fAutoP is set after
				// the text because TextChanged clears it.
				fileDialogue = true;
				myFileName.Text = browsingDialogue.FileName;
				fileDialogue = false;
				dir = Path.GetDirectoryName(browsingDialogue.FileName);
				fAutoP = true;
			}
		}
		
		private void cbDatabases_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// For example, dir C:\backup and database Sales give C:\backup\sales.sql.
			if ( loaded && backupMode && !first && cbDatabases.SelectedIndex != -1 )
			{
				fileDialogue = true;
				myFileName.Text = Path.Combine(dir, cbDatabases.Text.ToLower() + ".sql");
				fileDialogue = false;
			}
		}
		
		private void myFileName_TextChanged(object sender, System.EventArgs e)
		{
			fAutoP = false;
			// In restore mode, CanContinue follows whether the file name is empty.
			if (backupMode)
			{
				if ( ! fileDialogue)
					first = true;
			}
			else
				SetCanContinue( !MiscUtils.IsEmpty( myFileName.Text ) );
		}
		
		private void cbConnections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( loaded )
				UpdateDatabaseList();
		}
	}
}
