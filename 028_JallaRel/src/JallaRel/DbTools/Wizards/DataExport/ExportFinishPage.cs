/*
 * Last page of the data export wizard, which shows how the export ended and lets the user ask for
 * the result file to be opened. LoadState reads the wizard's error message and open-result choice
 * into the label and check box, and SaveState writes the check box back. The page always allows
 * continuing and stores nothing in XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ExportFinishPage : ScalableControl, IWizardPage
	{
		private Label m_lbResult;
		private CheckBox m_chkOpen;

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#region Constructor

		public ExportFinishPage()
		{
			InitializeComponent();
			LoadLanguage();
		}

		private void InitializeComponent()
		{
			this.m_lbResult = new System.Windows.Forms.Label();
			this.m_chkOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbResult
			// 
			this.m_lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lbResult.Location = new System.Drawing.Point(40, 16);
			this.m_lbResult.Name = "lbResult";
			this.m_lbResult.Size = new System.Drawing.Size(377, 75);
			this.m_lbResult.TabIndex = 1;
			// 
			// chkOpen
			// 
			this.m_chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkOpen.Location = new System.Drawing.Point(60, 100);
			this.m_chkOpen.Name = "chkOpen";
			this.m_chkOpen.Size = new System.Drawing.Size(370, 24);
			this.m_chkOpen.TabIndex = 0;
			// 
			// ExportFinishPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_chkOpen,
																		  this.m_lbResult});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportFinishPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		private void LoadLanguage()
		{
			m_chkOpen.Text = ControlCaptions.OpenResultFile();
		}

		#endregion

		#region Interface members

		public string Caption
		{
			get	{ return ButtonCaptions.ExportFinishCaption(); }
		}

		public string Description
		{
			get	{ return String.Format(ButtonCaptions.ExportFinishDesc(), ButtonCaptions.ProductName()); }
		}

		public string HelpKeyword
		{
			get	{ return CommonHelpKeywords.ExportFinishPage; }
		}

		public bool CanContinue
		{
			get	{ return true; }
		}

		public void LoadState(IWizard wizard)
		{
			// Pages of any other wizard type are left unchanged.
			DataExportWizard currWiz = wizard as DataExportWizard;
			if (currWiz == null) return;
			if (currWiz.ExportErrorMessage == null)
			{
				m_lbResult.Text = ButtonCaptions.ExportFileResult();
				m_chkOpen.Enabled = true;
				m_chkOpen.Checked = currWiz.OpenResult;
			}
			else
			{
				m_lbResult.Text = currWiz.ExportErrorMessage;
				// A message equal to the plain error caption is shown alone; any other message
				// gets the export error caption in front of it.
				if (m_lbResult.Text != ButtonCaptions.Error())
					m_lbResult.Text = ButtonCaptions.ExportError() + m_lbResult.Text;
				// A failed export leaves no file to open, so the box is cleared and locked.
				m_chkOpen.Checked = false;
				m_chkOpen.Enabled = false;
			}
		}

		public void SaveState(IWizard wizard)
		{
			DataExportWizard currWiz = wizard as DataExportWizard;
			if (currWiz == null) return;
			currWiz.OpenResult = m_chkOpen.Checked;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion

		#region Protected members

		#region OnCanContinueChanged, OnImediateChanges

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

		#endregion

		#endregion
	}
}
