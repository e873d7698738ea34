/*
 * Wizard page that shows progress. Between LoadState and SaveState, the wizard's Progress events
 * move the progress bar and update the status text.
 */
namespace JallaRel.DbTools.Wizards.Ddl
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using DevExpress.XtraEditors;
	using Controls;
	using Utils;

	public class DdlProgressPage : ScalableControl, IWizardPage
	{
		private Label lbStatus;
		private Label lbStatusText;
		private ProgressBarControl progressBar;
		private bool canContinue = true;

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		public DdlProgressPage()
		{
			InitializeComponent();
			LocalizeComponent();
			Cursor = Cursors.WaitCursor;
		}

		public string Caption
		{
			get
			{
				return SR.DdlProgressPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.DdlProgressPage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.DdlProgressPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				return canContinue;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// SaveState removes the handler with a new delegate instance; this works because
			// delegates with the same target and method compare equal.
			wizard.Progress += new WizardProgressEventHandler(wizard_Progress);
		}

		public void SaveState(IWizard wizard)
		{
			wizard.Progress -= new WizardProgressEventHandler(wizard_Progress);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if(CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if(ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		private void InitializeComponent()
		{
			lbStatus = new Label();
			lbStatusText = new Label();
			progressBar = new ProgressBarControl();
			SuspendLayout();
			((ISupportInitialize)progressBar.Properties).BeginInit();
			// 
			// lbStatus
			// 
			lbStatus.AutoSize = true;
			lbStatus.FlatStyle = FlatStyle.System;
			lbStatus.Location = new Point(43, 72);
			lbStatus.Name = "lbStatus";
			lbStatus.Size = new Size(39, 14);
			lbStatus.TabIndex = 0;
			// 
			// lbStatusText
			// 
			lbStatusText.AutoSize = true;
			lbStatusText.FlatStyle = FlatStyle.System;
			lbStatusText.Location = new Point(175, 72);
			lbStatusText.Name = "lbStatusText";
			lbStatusText.Size = new Size(67, 14);
			lbStatusText.TabIndex = 1;
			// 
			// progressBar
			// 
			progressBar.Location = new Point(43, 89);
			progressBar.Name = "progressBar";
			progressBar.Properties.Maximum = 100;
			progressBar.Properties.Minimum = 0;
			progressBar.Size = new Size(402, 14);
			progressBar.TabIndex = 2;
			progressBar.TabStop = false;
			// 
			// DdlProgressPage
			// 
			Controls.AddRange(new Control[] {
				progressBar,
				lbStatusText,
				lbStatus});
			Location = new Point(0, 72);
			Name = "RestoreProgressPage";
			Size = new Size(488, 344);
			((ISupportInitialize)progressBar.Properties).EndInit();
			ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			lbStatus.Text = WizardsRes.DdlProgressPage_lbStatusText;
		}

		private void wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			progressBar.Position = e.Position;
			// An empty message leaves the previous status text in place.
			if(e.Message != string.Empty)
				lbStatusText.Text = e.Message;
			// Pending window messages are processed, so the bar and label repaint before the
			// handler returns.
			Application.DoEvents();
		}
	}
}
