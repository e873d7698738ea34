namespace JallaRel.DbTools.Wizards.ProjectWizard {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using JallaRel.DbTools;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Wizards.ProjectWizard;

	/// <summary>
	/// (-!Spanish!:Summary: Página para mostrar el progreso de la creación del proyecto.!-:)
	/// (-!English!:Summary: Page to show the progress of creation project.!-:)
	/// </summary>
	public class ProjectProgressPage : ScalableControl, IWizardPage {

		// Variables

		private DevExpress.XtraEditors.ProgressBarControl progressBar;
		private System.Windows.Forms.Label lbStatus;
		private System.Windows.Forms.Label lbStatusText;

		/// <summary>
		/// Starts as true. OnCanContinue changes it and raises the event only when the value
		/// actually differs.
		/// </summary>
		private bool canContinue = true;

		// Constructor

		/// <summary>
		/// Creates a new instance for <see cref="ProjectProgressPage"/>.
		/// </summary>
		public ProjectProgressPage() {
			// This call is needed from Windows Forms Designer
			InitializeComponent();
			// Init language
			InitLanguage();
			// Change mouse pointer
			Cursor = Cursors.WaitCursor;
		}

		// Methods of IWizardPage

		/// <summary>
		/// Gets the caption.
		/// </summary>
		public string Caption {
			get { return ResourceStrings2.ProjectProgressPageCaption; }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		public string Description {
			get { return ResourceStrings2.ProjectProgressPageDescription; }
		}

		/// <summary>
		/// Keyword to associate an specific help page.
		/// </summary>
		public string HelpKeyword {
			get { return CommonHelpKeywords.ProjectProgressPage; }
		}

		/// <summary>
		/// Indicates if user can go continue with next wizard page.
		/// </summary>
		public bool CanContinue {
			get { return canContinue; }
		}

		/// <summary>
		/// Indicates a wizard that needs to load its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void LoadState(IWizard wizard) {
			// The page listens to progress only while it is active. LoadState subscribes and
			// SaveState unsubscribes.
			wizard.Progress += new WizardProgressEventHandler(OnProgress);
		}

		/// <summary>
		/// Indicates a wizard that needs to save its last state.
		/// </summary>
		/// <param name="wizard">Wizard that make the call.</param>
		public void SaveState(IWizard wizard) {
			// A new delegate with the same target and method is equal to the one subscribed, so
			// this removes the earlier handler.
			wizard.Progress -= new WizardProgressEventHandler(OnProgress);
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

		/// <summary>
		/// Skipping unchanged values keeps CanContinueChanged from firing for no change.
		/// </summary>
		private void OnCanContinue(bool value) {
			if (canContinue == value) return;
			canContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		#region Auto generated code

		private void InitializeComponent() {
			this.lbStatus = new System.Windows.Forms.Label();
			this.lbStatusText = new System.Windows.Forms.Label();
			this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSize = true;
			this.lbStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStatus.Location = new System.Drawing.Point(43, 72);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(39, 14);
			this.lbStatus.TabIndex = 0;
			// 
			// lbStatusText
			// 
			this.lbStatusText.AutoSize = true;
			this.lbStatusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStatusText.Location = new System.Drawing.Point(175, 72);
			this.lbStatusText.Name = "lbStatusText";
			this.lbStatusText.Size = new System.Drawing.Size(67, 14);
			this.lbStatusText.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(43, 89);
			this.progressBar.Name = "progressBar";
			this.progressBar.Properties.Maximum = 100;
			this.progressBar.Properties.Minimum = 0;
			this.progressBar.Size = new System.Drawing.Size(402, 14);
			this.progressBar.TabIndex = 2;
			this.progressBar.TabStop = false;
			// 
			// ProjectProgressPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.progressBar,
																		  this.lbStatusText,
																		  this.lbStatus});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectProgressPage";
			this.Size = new System.Drawing.Size(488, 344);
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		private void InitLanguage() {
			lbStatus.Text = ControlTexts.ProjectWizardStatustextLabel;
		}

		/// <summary>
		/// The wizard raises Position and Message for each step. Position must fall within the
		/// bar's range of 0 to 100.
		/// </summary>
		private void OnProgress(object sender, WizardProgressEventArgs e) {
			progressBar.Position = e.Position;
			lbStatusText.Text = e.Message;
			// Pumps the message queue so the bar and the label repaint while the build runs on the
			// UI thread.
			Application.DoEvents();
		}

		#endregion

	}
}
