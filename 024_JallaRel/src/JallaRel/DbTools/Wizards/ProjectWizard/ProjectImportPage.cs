namespace JallaRel.DbTools.Wizards.ProjectWizard {
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using Microsoft.VisualStudio.Shell;

	using JallaRel.DbTools;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// (-!Spanish!:Summary: Página para establecer la conexión a la base de datos.!-:)
	/// (-!English!:Summary: Page to set connection to database.!-:)
	/// </summary>
	public class ProjectImportPage : ScalableControl, IWizardPage {

		// Variables

		private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
		private Label lbConnection;
		private DevExpress.XtraEditors.ComboBoxEdit cbDatabase;
		private Label lbDatabase;
		private Label lbDescription;
		private Label lbOptionsDescription;
		private CheckBox chkCreate;
		private CheckBox chkImport;

		/// <summary>
		/// Set on the first LoadState call and kept after that, so the connection list is filled
		/// only once however often the page is shown.
		/// </summary>
		private DdlWizardBase pWizard = null;

		/// <summary>
		/// Holds designer-created components and is released in Dispose.
		/// </summary>
		private System.ComponentModel.Container components = null;	// Necesario para el diseñador

		// Constructor

		/// <summary>
		/// Crea una nueva instancia de <see cref="ProjectImportPage"/>.
		/// </summary>
		public ProjectImportPage() {
			// This call is needed from Windows Forms Designer
			InitializeComponent();
			// Init language
			InitLanguage();
		}

		// Methods

		/// <summary>
		/// Executes dispose actions for objects.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Managed children are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows the database of a connection that is not open.
		/// </summary>
		/// <param name="connection">Connection whose database is shown.</param>
		private void LoadConnection(IDataConnection connection) {
			// Remove items
			cbDatabase.Properties.Items.Clear();
			// Add item and select
			cbDatabase.Properties.Items.Add(connection.ConnectionSupport.Database);
			// The combo then holds just the one database name stored on the connection, so the
			// page can continue without opening the connection.
			cbDatabase.SelectedItem = connection.ConnectionSupport.Database;
		}
		/// <summary>
		/// Refresh databases.
		/// </summary>
		private void RefreshDatabases() {
			// Remove items
			cbDatabase.Properties.Items.Clear();
			// Clearing the selection first means a name from an earlier connection cannot stay
			// selected once the new list is loaded.
			cbDatabase.SelectedItem = null;
			// Add item and select
			string[] dbNames = pWizard.GetDatabases(cbConnection.SelectedItem as IDataConnection);
			// Names are added in the order GetDatabases returns them.
			foreach (object dbName in dbNames) cbDatabase.Properties.Items.Add(dbName);
			cbDatabase.SelectedItem = null;
			// The database already stored in the wizard takes priority. For example, with the list
			// {A, B, C} and a stored name of B, B is selected.
			foreach (string dbName in dbNames) {
				if (pWizard.GetDatabaseName() == dbName) {
					cbDatabase.SelectedItem = dbName;
					break;
				}
			}
			// If the stored name is not in the list, the page falls back to the database set on
			// the connection itself.
			if (cbDatabase.SelectedItem == null)
				cbDatabase.SelectedItem =
					(cbConnection.SelectedItem as IDataConnection).ConnectionSupport.Database;
		}

		// Methods of IWizardPage

		/// <summary>
		/// (-!Spanish!:Propiedad Caption: Leyenda de la página.!-:)
		/// (-!English!:Property Caption: Legend of the page.!-:)
		/// </summary>
		public string Caption {
			get { return ResourceStrings2.ProjectImportPageCaption; }
		}

		/// <summary>
		/// (-!Spanish!:Propiedad Description: Descripción o tips de ayuda ó null si no existen.!-:)
		/// (-!English!:Property Description: Description or help tips or null if it not exists.!-:)
		/// </summary>
		public string Description {
			get { return ResourceStrings2.ProjectImportPageDescription; }
		}

		/// <summary>
		/// (-!Spanish!:Propiedad CanContinue: Boolean que determina si el programa puede!-:)
		/// (-!Spanish!:continuar a la siguiente página del asistente.!-:)
		/// (-!English!:Property CanContinue: Boolean that determines if the program can!-:)
		/// (-!English!:continue at next page of the assistant.!-:)
		/// </summary>
		public bool CanContinue {
			get {
				// The page can continue only when a connection is chosen and a non-empty database
				// name is selected.
				return (cbConnection.SelectedItem is IDataConnection) &&
					(cbDatabase.SelectedItem != null) &&
					(cbDatabase.SelectedItem.ToString() != string.Empty);
			}
		}

		/// <summary>
		/// (-!Spanish!:Evento CanContinueChanged: Sucede cuando CanContinue devuelve otro valor.!-:)
		/// (-!English!:Event CanContinueChanged: It happens when CanContinue returns a value different to the previous one.!-:)
		/// </summary>
		public event EventHandler CanContinueChanged;

		/// <summary>
		/// (-!Spanish!:Evento ImmediateChanges: Sucede cuando se requieren acciones.!-:)
		/// (-!English!:Event ImmediateChanges: It happens when actions are required.!-:)
		/// </summary>
		public event EventHandler ImmediateChanges;

		/// <summary>
		/// Keyword to associate an specific help page.
		/// </summary>
		public string HelpKeyword {
			get { return CommonHelpKeywords.ProjectImportPage; }
		}

		/// <summary>
		/// Indicates a wizard that needs to load its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void LoadState(IWizard wizard) {
			// Only the first call binds the wizard and fills the list. Later calls only restore
			// the selection and the check boxes.
			if (pWizard == null) {
				pWizard = wizard as DdlWizardBase;
				// Only connections whose provider matches the project GUID are offered.
				foreach (IDataConnection connection in ServiceManager.Connections)
					if (connection.Provider == pWizard.GetProjectGuid())
						cbConnection.Properties.Items.Add(connection);
			}
			// The selection is chosen in this order: the connection stored in the wizard, then the
			// current connection if its provider matches the project GUID, then none.
			IDataConnection selected = pWizard.GetConnection() == null ?
				(ServiceManager.Connections.CurrentConnection == null ? null :
				ServiceManager.Connections.CurrentConnection.Provider == pWizard.GetProjectGuid() ?
				ServiceManager.Connections.CurrentConnection : null) :
				pWizard.GetConnection();
			cbConnection.SelectedItem = selected;
			if (selected != null) {
				// An open connection can list all its databases. A closed one shows only its
				// configured database, so selecting it does not open it.
				if (selected.IsOpen) RefreshDatabases();
				else LoadConnection(selected);
			}
			chkCreate.Checked = pWizard.GetCreateSubfolders();
			// Restoring chkImport raises CheckedChanged, which may disable and clear chkCreate
			// after it has just been set.
			chkImport.Checked = pWizard.GetSingleFileOutput();
		}

		/// <summary>
		/// Indicates a wizard that needs to save its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void SaveState(IWizard wizard) {
			DdlWizardBase projectWizard = wizard as DdlWizardBase;
			// The wizard is marked dirty only when the connection or database actually changes.
			// The check boxes do not affect this flag.
			if (projectWizard.GetConnection() != (cbConnection.SelectedItem as IDataConnection) ||
				projectWizard.GetDatabaseName() != cbDatabase.SelectedItem as string) projectWizard.SetIsDirty(true);
			// The setters run after the comparison, so the old values are still available when it
			// is made.
			projectWizard.SetConnection(cbConnection.SelectedItem as IDataConnection);
			projectWizard.SetDatabaseName(cbDatabase.SelectedItem as string);
			projectWizard.SetCreateSubfolders(chkCreate.Checked);
			projectWizard.SetSingleFileOutput(chkImport.Checked);
		}

		/// <summary>
		/// Reads a page information from a file.
		/// </summary>
		/// <param name="reader">The reader that read the file.</param>
		public void LoadFromXml(XmlTextReader reader) {
		}

		/// <summary>
		/// Writes a page information in a file.
		/// </summary>
		/// <param name="writer">The writer that write the file.</param>
		public void SaveToXml(XmlTextWriter writer) {
		}

		/// <summary>
		/// Executes actions when CanContinue has changed.
		/// </summary>
		/// <param name="e">No validated value.</param>
		protected virtual void OnCanContinueChanged(EventArgs e) {
			if (CanContinueChanged != null) CanContinueChanged(this, e);
		}

		/// <summary>
		/// Executes actions when user requires see changes.
		/// </summary>
		/// <param name="e">No validated value.</param>
		protected virtual void OnImmediateChanges(EventArgs e) {
			if (ImmediateChanges != null) ImmediateChanges(this, e);
		}

		#region Auto generated code

		private void InitializeComponent() {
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
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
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
			this.cbDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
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

		private void InitLanguage() {
			lbConnection.Text = ControlTexts.ProjectWizardConnectLabel;
			lbDatabase.Text = ControlTexts.ProjectWizardDatabaseLabel;
			lbDescription.Text = ControlTexts.ProjectWizardSelectDatabaseText;
			lbOptionsDescription.Text = ControlTexts.ProjectWizardOptionsLabel;
			chkCreate.Text = ControlTexts.ProjectWizardCreateProjectText;
			chkImport.Text = ControlTexts.ProjectWizardImportObjectsText;
		}

		/// <summary>
		/// Picking another connection reloads the database list and re-evaluates CanContinue.
		/// </summary>
		private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e) {
			IDataConnection c = cbConnection.SelectedItem as IDataConnection;
			if (c.IsOpen) RefreshDatabases(); else LoadConnection(c);
			OnCanContinueChanged(e);
		}

		private void cbDatabase_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e) {
			// Retrieve connection
			IDataConnection c = cbConnection.SelectedItem as IDataConnection;
			// With no connection chosen, there is nothing to list, so the drop-down is not opened.
			if (c == null) { e.Cancel = true; return; }
			if (!c.IsOpen)
				try {
					// Cancel stays set until the open and the refresh both succeed. If either
					// throws, the drop-down does not open.
					e.Cancel = true;
					// Open connection
					c.Open();
					// Refresh databases
					RefreshDatabases();
					// When the connection is already open, this block is skipped and the list
					// loaded earlier is shown as it is.
					e.Cancel = false;
				} catch (OperationAbortedException) {
					// Always abort cancel
				} catch (Exception exc) {
					// Any other failure is rethrown wrapped as DbToolsException, keeping the
					// original message and inner exception.
					throw new DbToolsException(exc.Message, exc);
				}
		}

		private void cbDatabase_SelectedIndexChanged(object sender, System.EventArgs e) {
			OnCanContinueChanged(e);
		}

		private void chkImport_CheckedChanged(object sender, System.EventArgs e) {
			// Importing into a single file excludes creating the project, so chkCreate is cleared
			// and locked while chkImport is checked.
			if (chkImport.Checked) chkCreate.Enabled = chkCreate.Checked = false;
			else chkCreate.Enabled = true;
		}

		#endregion

	}
}
