/*
 * Shows the result of a schema export (backup) or import (restore) as the wizard's last page and,
 * when the page is left, can open a file based on a check box. LoadState picks its branch by the
 * wizard's runtime type. For an export it shows a success or failure message and enables the check
 * box only on success. For an import it looks for an already open document with the same file name
 * and shows the check box only when the import reported errors. SaveState acts on the check box's
 * final state, and CanContinue never blocks finishing.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class BackupFinishPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		private Label lbResult;
		private CheckBox chkOpen;

		/// <summary>
		/// Set by LoadState to true only for a SchemaExportWizard; until then it is false, so
		/// HelpKeyword returns the restore keyword.
		/// </summary>
		private bool isBackup;
		/// <summary>
		/// First open document whose FileName equals the import wizard's FileName; stays null when
		/// none matches and is handed to OpenSourceFileOnError as is.
		/// </summary>
		private ConnectedDocument document;

		public BackupFinishPage()
		{
			this.InitializeComponent();
			this.LocalizeComponent();

		}
		public string Caption
		{
			get
			{
				return SR.FinishPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return string.Format(SR.FinishPage_Description, SR.BackupWizard_FinishText);
			}
		}

		public string HelpKeyword
		{
			get
			{
				if (isBackup)
					return CommonHelpKeywords.BackupFinishPage;
				else
					return CommonHelpKeywords.RestoreFinishPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				// Fixed at true, so this page never raises CanContinueChanged.
				return true;
			}
		}

		public void LoadState(IWizard wizard)
		{
			isBackup = wizard is SchemaExportWizard;
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;
			if (schemaWizard != null)
			{
				if (MiscUtils.IsEmpty(schemaWizard.ExportErrorMessage))
				{
					lbResult.Text = SR.BackupFinishPage_BackupSuccessMsg;
					// On success the check box keeps whatever Checked state it already had; it is
					// only re-enabled.
					chkOpen.Enabled = true;
				}
				else
				{
					// The error text is appended to the resource string, not passed through
					// string.Format.
					lbResult.Text = SR.BackupFinishPage_BackupFailMsg + schemaWizard.ExportErrorMessage;
					// Unchecking before disabling means SaveState will not open the result file,
					// and the disabled state tells SaveState to bring up the output window
					// instead.
					chkOpen.Checked = false;
					chkOpen.Enabled = false;
				}
			}
			else
			{
				SchemaImportWizard importWizard = wizard as SchemaImportWizard;
				if (importWizard != null)
				{
					// The import branch replaces the caption set by LocalizeComponent.
					chkOpen.Text = SR.RestoreCheck_Caption;

					foreach (IDocument doc in ServiceManager.Documents)
					{
						if (doc.FileName == importWizard.FileName)
						{
							document = doc as ConnectedDocument;
							break;
						}
					}
					// Visible only when the restore reported errors or an error message; a clean
					// restore hides the check box.
					chkOpen.Visible = importWizard.ErrorCount != 0 || !MiscUtils.IsEmpty(importWizard.ExportErrorMessage);

					// When the source file is already open as a document, the option is forced on
					// and locked.
					if (document != null && chkOpen.Visible)
					{
						chkOpen.Checked = true;
						chkOpen.Enabled = false;
					}
					if (MiscUtils.IsEmpty(importWizard.ExportErrorMessage))
					{
						string s = SR.RestoreFinishPage_RestoreSuccessMsg;
						if (chkOpen.Visible)
							s += ' ' + SR.RestoreFinishPage_CheckOpenScript;

						// The resource string's placeholder receives the error count, e.g.
						// ErrorCount 3 gives "3"; with the check box hidden the count here is
						// always 0.
						lbResult.Text = string.Format(s, importWizard.ErrorCount.ToString());
					}
					else
					{
						// With errors the message is formatted into the failure text; without
						// errors the raw error message is shown alone.
						if (importWizard.ErrorCount > 0)
							lbResult.Text = string.Format(SR.RestoreFinishPage_RestoreFailMsg, importWizard.ExportErrorMessage);
						else
							lbResult.Text = importWizard.ExportErrorMessage;
					}
				}
			}
		}

		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;
			if (schemaWizard != null)
			{
				if (chkOpen.Checked)
					schemaWizard.OpenResultFile();

				// The check box is disabled only by the export failure branch of LoadState, so
				// this surfaces the output window after a failed backup.
				if (!chkOpen.Enabled)
					ServiceManager.Output.Window.Activate();
			}
			SchemaImportWizard importWizard = wizard as SchemaImportWizard;
			if (importWizard != null)
			{
				// document may be null when no open document matched the import file.
				if (chkOpen.Checked)
					importWizard.OpenSourceFileOnError(document);
			}
		}

		/// <summary>
		/// Both XML hooks are empty, so nothing on this page is persisted.
		/// </summary>
		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}
		protected virtual void OnCanContinueChanged(System.EventArgs e)
		{
			if (CanContinueChanged != null) CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(System.EventArgs e)
		{
			if (ImmediateChanges != null) ImmediateChanges(this, e);
		}

		private void InitializeComponent()
		{
			this.lbResult = new System.Windows.Forms.Label();
			this.chkOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbResult.Location = new System.Drawing.Point(40, 16);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(377, 75);
			this.lbResult.TabIndex = 1;
			this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkOpen.Location = new System.Drawing.Point(60, 100);
			this.chkOpen.Name = "chkOpen";
			this.chkOpen.Size = new System.Drawing.Size(180, 24);
			this.chkOpen.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkOpen,
																		  this.lbResult});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportFinishPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		
		}

		private void LocalizeComponent()
		{
			// Default caption for the export case; LoadState overrides it for imports.
			chkOpen.Text = WizardsRes.BackupFinishPage_chkOpenText;
		
		}
	}
}
