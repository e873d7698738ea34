/*
 * Final page of the data export wizard: LoadState shows a success message or the wizard's error
 * text and allows the "open result" checkbox only after success, and SaveState copies the checkbox
 * back into OpenResult. CanContinue is always true and the XML methods do nothing.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;

	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Controls;

	public class ExportFinishPage : ScalableControl, IWizardPage
	{
		private Label			lbResult;
		private System.Windows.Forms.CheckBox chkOpen;

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		public ExportFinishPage()
		{
			InitializeComponent();

			SetLocalInfo();
		}

		//
		// IWizardPage interface implementation
		//
        
		public string Caption
		{
			get
			{
				return SR.ExportFinishPage_Caption;
			}
		}
        
		public string Description
		{
			get
			{
				return String.Format(SR.ExportFinishPage_Description, SR.DdlWizard_FinishText);
			}
		}
        
		public string  HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ExportFinishPage;
			}
		}
        
		public bool CanContinue
		{
			get
			{
				return true;
			}
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard	exportWizard = wizard as DataExportWizard;

			// Any other wizard type leaves the page unchanged.
			if (exportWizard == null)
				return;

			if (exportWizard.ExportErrorMessage == null)
			{
				lbResult.Text	= SR.ExportFinishPage_ExportSuccessMsg;
				chkOpen.Enabled	= true;
				chkOpen.Checked	= exportWizard.OpenResult;
			}
			else
			{
				lbResult.Text = exportWizard.ExportErrorMessage;

				// The abort message is shown as it is; other errors get the fail message prefixed.
				if (lbResult.Text != SR.ExportWizard_ExportAbortedMsg)
					lbResult.Text	= SR.ExportFinishPage_ExportFailMsg + lbResult.Text;

				// Unchecked before disabling, so SaveState stores false for OpenResult after a
				// failed export.
				chkOpen.Checked	= false;
				chkOpen.Enabled	= false;
			}
		}        

		public void SaveState(IWizard wizard)
		{
			DataExportWizard	exportWizard = wizard as DataExportWizard;
            
			if (exportWizard == null)
				return;

			exportWizard.OpenResult = chkOpen.Checked;
		}        
		
		public void LoadFromXml(XmlTextReader reader)
		{
		}
        
		public void SaveToXml(XmlTextWriter writer)
		{
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		private void InitializeComponent()
		{
			this.lbResult = new System.Windows.Forms.Label();
			this.chkOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbResult
			// 
			this.lbResult.FlatStyle = FlatStyle.System;
			this.lbResult.Location = new System.Drawing.Point(40, 16);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(377, 75);
			this.lbResult.TabIndex = 1;
			// 
			// chkOpen
			// 
			this.chkOpen.FlatStyle = FlatStyle.System;
			this.chkOpen.Location = new System.Drawing.Point(60, 100);
			this.chkOpen.Name = "chkOpen";
			this.chkOpen.Size = new System.Drawing.Size(370, 24);
			this.chkOpen.TabIndex = 0;
			// 
			// ExportFinishPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkOpen,
																		  this.lbResult});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportFinishPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Runs after InitializeComponent, which creates chkOpen, and takes its text from
		/// resources.
		/// </summary>
		private void SetLocalInfo()
		{
			this.chkOpen.Text = WizardsRes.ExportFinishPage_chkOpenText;
		}
	}
}
