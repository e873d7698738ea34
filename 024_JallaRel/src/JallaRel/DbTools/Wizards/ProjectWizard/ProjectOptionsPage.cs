namespace JallaRel.DbTools.Wizards.ProjectWizard {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Xml;

	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// (-!Spanish!:Summary: Página para seleccionar la conexión a la base de datos.!-:)
	/// (-!English!:Summary: Page to set connection to database.!-:)
	/// </summary>
	public class ProjectOptionsPage : ScalableControl, IWizardPage {

		// Variables

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Lists only connections whose provider matches the project GUID. It is filled on the
		/// first LoadState call.
		/// </summary>
		private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
		private System.Windows.Forms.CheckBox chkCreateFolders;
		private System.Windows.Forms.Label lbConnection;
		private System.Windows.Forms.Label lbCreateFolders;

		/// <summary>
		/// Bound on the first LoadState call. SaveState writes through this field.
		/// </summary>
		private DdlWizardBase pWizard = null;

		/// <summary>
		/// Crea una nueva instancia de <see cref="ProjectOptionsPage"/>.
		/// </summary>
		public ProjectOptionsPage() {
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
			// Managed children are released only on an explicit Dispose.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		// Methods of IWizardPage

		/// <summary>
		/// (-!Spanish!:Propiedad Caption: Leyenda de la página.!-:)
		/// (-!English!:Property Caption: Legend of the page.!-:)
		/// </summary>
		public string Caption {
			get { return ResourceStrings2.ProjectOptionsPageCaption; }
		}

		/// <summary>
		/// (-!Spanish!:Propiedad Description: Descripción o tips de ayuda ó null si no existen.!-:)
		/// (-!English!:Property Description: Description or help tips or null if it not exists.!-:)
		/// </summary>
		public string Description {
			get { return ResourceStrings2.ProjectOptionsPageDescription; }
		}

		/// <summary>
		/// (-!Spanish!:Propiedad CanContinue: Boolean que determina si el programa puede!-:)
		/// (-!Spanish!:continuar a la siguiente página del asistente.!-:)
		/// (-!English!:Property CanContinue: Boolean that determines if the program can!-:)
		/// (-!English!:continue at next page of the assistant.!-:)
		/// </summary>
		public bool CanContinue {
			// Any chosen connection is enough to continue. This page does not choose a database.
			get { return cbConnection.SelectedItem is IDataConnection; }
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
			get { return CommonHelpKeywords.ProjectOptionsPage; }
		}

		/// <summary>
		/// Indicates a wizard that needs to load its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void LoadState(IWizard wizard) {
			// Only the first call binds the wizard and fills the list. Later calls only restore
			// the selection.
			if (pWizard == null) {
				pWizard = wizard as DdlWizardBase;
				foreach (IDataConnection connection in ServiceManager.Connections)
					if (connection.Provider == pWizard.GetProjectGuid())
						cbConnection.Properties.Items.Add(connection);
				// The first entry is preselected. The assignment below replaces this selection,
				// and can set it to null.
				if (cbConnection.Properties.Items.Count > 0) cbConnection.SelectedIndex = 0;
			}
			// The selection is chosen in this order: the project connection from the wizard, then
			// the current connection if its provider matches the project GUID, then none.
			cbConnection.SelectedItem = pWizard.GetConnectionFromProject() == null ?
				(ServiceManager.Connections.CurrentConnection == null ? null :
				ServiceManager.Connections.CurrentConnection.Provider == pWizard.GetProjectGuid() ?
				ServiceManager.Connections.CurrentConnection : null) :
				pWizard.GetConnectionFromProject();
			// The folder option is restored from the wizard on every call, not just the first.
			this.chkCreateFolders.Checked = pWizard.GetUseFolders();
		}

		/// <summary>
		/// Indicates a wizard that needs to save its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void SaveState(IWizard wizard) {
			// Both values are written back on every call, with no dirty check.
			pWizard.SetUseFolders(chkCreateFolders.Checked);
			pWizard.SetProjectConnection(cbConnection.SelectedItem as IDataConnection);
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
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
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

		private void InitLanguage() {
			chkCreateFolders.Text = ControlTexts.ProjectWizardCreateFoldersText;
			lbConnection.Text = ControlTexts.ProjectWizardSelectConnectText;
			lbCreateFolders.Text = ControlTexts.ProjectWizardCreateFoldersInfo;
		}

		/// <summary>
		/// Only re-evaluates CanContinue, because this page has no dependent list to reload.
		/// </summary>
		private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e) {
			OnCanContinueChanged(e);
		}

		#endregion

	}
}
