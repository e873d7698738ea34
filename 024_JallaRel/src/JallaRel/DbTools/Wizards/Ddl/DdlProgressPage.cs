/*
 * A wizard page that only reports the progress of a running step. LoadState hooks OnProgress to
 * the wizard's Progress event and SaveState unhooks it, so the two calls must be paired to avoid a
 * lingering subscription. Each progress event moves the bar and, when a message is given, replaces
 * the status text. The page shows a wait cursor from construction and stores nothing in XML.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.XBars;

namespace JallaRel.DbTools.Wizards.Ddl
{
	public class DdlProgressPage : ScalableControl, IWizardPage
	{
		private Label lbStatus;
		private Label lbStatusText;
		private DevExpress.XtraEditors.ProgressBarControl progressBar;

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		private bool canContinue = true;

		public DdlProgressPage()
		{
			InitializeComponent();
			InitializeText();
			Cursor = Cursors.WaitCursor;
		}

		public string Caption
		{
			get { return ResourceStrings2.StrProgress(); }
		}

		public string Description
		{
			get { return ResourceStrings2.StrProgressInfo(); }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.DdlProgressPage; }
		}

		public bool CanContinue
		{
			get { return this.canContinue; }
		}

		public void LoadState(IWizard wizard)
		{
			wizard.Progress += new WizardProgressEventHandler(this.OnProgress);
		}

		public void SaveState(IWizard wizard)
		{
			wizard.Progress -= new WizardProgressEventHandler(this.OnProgress);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (this.CanContinueChanged != null)
				this.CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (this.ImmediateChanges != null)
				this.ImmediateChanges(this, e);
		}

		/// <summary>
		/// The event is raised only on a real change, so setting the same value twice notifies
		/// listeners once.
		/// </summary>
		private void SetCanContinue( bool newValue )
		{
			if (this.canContinue == newValue)
				return;
			this.canContinue = newValue;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void InitializeComponent()
		{
            lbStatus = new System.Windows.Forms.Label();
            lbStatusText = new System.Windows.Forms.Label();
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
            // RestoreProgressPage
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.progressBar,
            this.lbStatusText,
            this.lbStatus});
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "RestoreProgressPage";
            this.Size = new System.Drawing.Size(488, 344);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.ResumeLayout(false);
		}

		private void InitializeText()
		{
			this.lbStatus.Text = ControlTexts.StrStatus();
		}

		private void OnProgress(object sender, WizardProgressEventArgs e)
		{
			// Position is already clamped to 0..100 by WizardProgressEventArgs, matching the bar's
			// Minimum and Maximum.
			this.progressBar.Position = e.Position;
			// An empty message leaves the previous status text in place.
			if (e.Message != string.Empty)
				this.lbStatusText.Text = e.Message;
			// Pumping pending messages lets the bar and label repaint before control returns to
			// the code that raised the event.
			Application.DoEvents();
		}
	}
}
