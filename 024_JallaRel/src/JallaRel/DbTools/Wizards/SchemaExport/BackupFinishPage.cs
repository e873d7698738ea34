/*
 * Last wizard page, which reports the result and offers a checkbox to open it. LoadState branches
 * on the wizard type. An export wizard shows success or its error text. A restore wizard goes
 * through LoadFileEditorState, which also remembers an already open document with the same file
 * name. SaveState acts on the checkbox: it opens the backup document, activates the output window,
 * or loads the restored objects into the remembered document. LoadState must therefore run before
 * SaveState so the labels, checkbox state and doc are prepared.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbEditors;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	///  Wizard finish page
	/// </summary>
	public class BackupFinishPage : ScalableControl, IWizardPage
	{

		#region Fields

		private Label lbResult;
		private CheckBox chkOpen;
		
		/// <summary>
		/// Set by LoadState, so before that HelpKeyword returns the restore keyword.
		/// </summary>
		private bool isBackupWizard;
		/// <summary>
		/// The open document whose FileName equals the restore wizard's file; it is assigned only
		/// when such a document is found.
		/// </summary>
		private CommandHandlers doc;

		#endregion


		#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#endregion

		
		#region Constructors

		public BackupFinishPage()
		{
			InitializeComponent();
			InitTexts();
		}

		#endregion

	
		#region Properties

		public string Caption
		{
			get{return ResourceStrings2.FinishPageCaption();}
		}
		
		public string Description
		{
			get{return string.Format(ResourceStrings2.FinishPageDescription(), ResourceStrings2.ExportOperationName());}
		}
	
		public string HelpKeyword
		{
			get {return isBackupWizard ? CommonHelpKeywords.BackupFinishPage : CommonHelpKeywords.RestoreFinishPage;}
		}

		public bool CanContinue
		{
			get{return true;}
		}

		#endregion


		#region Public Methods

		public void LoadState(IWizard wizard)
		{
			isBackupWizard = wizard is SchemaExportWizardBase;

			SchemaExportWizardBase w = wizard as SchemaExportWizardBase;

			if (w != null)
			{
				// An empty error message counts as success, and the user may tick the checkbox.
				if(MiscUtils.IsEmpty(w.GetErrorMessage()))
				{
					lbResult.Text = ResourceStrings2.FinishEditorResult();
					chkOpen.Enabled = true;
				}
				else
				{
					// On error the checkbox is cleared and disabled, so SaveState skips opening
					// the document and activates the output window instead.
					lbResult.Text = ResourceStrings2.FinishFileResult() + w.GetErrorMessage();
					chkOpen.Checked = false;
					chkOpen.Enabled = false;
				}
			}
			else
			{
				// Wizards that are not export wizards land here, and LoadFileEditorState ignores
				// everything except a RestoreWizard.
				LoadFileEditorState(wizard);
			}
		}

		private void LoadFileEditorState(IWizard wizard)
		{
			RestoreWizard w = wizard as RestoreWizard;

			if(w == null)
				return;
			
			// Replaces the default text set by InitTexts.
			chkOpen.Text = ResourceStrings2.OpenInEditorText();
			
			foreach(IDocument d in ServiceManager.Documents)
			{
				// Plain string equality, so the file names must match exactly, including case.
				if(d.FileName == w.FileName)
				{
					doc = d as CommandHandlers;
					break;
				}
			}

			// The checkbox appears only if at least one object was written or an error message
			// exists.
			chkOpen.Visible = w.ObjectsWritten != 0 || !MiscUtils.IsEmpty(w.ErrorMessage);
			
			// If the file is already open, the checkbox stays visible but cannot be changed.
			if(doc != null && chkOpen.Visible)
				chkOpen.Enabled = false;
			string message;
			if(MiscUtils.IsEmpty(w.ErrorMessage))
			{
				message = ResourceStrings2.ObjectsLoadedMessage();
				
				if(chkOpen.Visible)
					message += " " + ResourceStrings2.OpenInEditorHint();

				// The message receives the object count as its format argument; for example, 12
				// written objects format as "12". The editor hint is appended only when the
				// checkbox is shown.
				lbResult.Text = string.Format(message, w.ObjectsWritten.ToString());
			}
			else
				if(w.ObjectsWritten > 0)
				lbResult.Text = string.Format(ResourceStrings2.LoadedWithErrorsMessage(), w.ErrorMessage);
			else
				lbResult.Text =  w.ErrorMessage;
		}
	
		public void SaveState(IWizard wizard)
		{
			SchemaExportWizardBase w = wizard as SchemaExportWizardBase;
			if (w != null)
			{
				if(chkOpen.Checked)
					w.OpenBackupDocument();

				// A disabled checkbox marks the error case of LoadState, so the output window is
				// brought forward.
				if(!chkOpen.Enabled)
					ServiceManager.Output.Window.Activate();
			}

			RestoreWizard f = wizard as RestoreWizard;
			// doc may be null here when no open document matched the restore file.
			if(f != null && chkOpen.Checked)
				f.LoadIntoEditor(doc);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion


		#region Protected Methods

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

		#endregion

		
		#region Private Methods

		private void InitializeComponent()
		{
			lbResult = new Label();
			chkOpen = new CheckBox();
			SuspendLayout();
			// lbResult
			//
			lbResult.FlatStyle = FlatStyle.System;
			lbResult.Location = new System.Drawing.Point(40, 16);
			lbResult.Name = "lbResult";
			lbResult.Size = new System.Drawing.Size(377, 75);
			lbResult.TabIndex = 1;
			//
			//chkOpen
			//
			chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			chkOpen.Location = new System.Drawing.Point(60, 100);
			chkOpen.Name = "chkOpen";
			chkOpen.Size = new System.Drawing.Size(180, 24);
			chkOpen.TabIndex = 0;
			// 
			// ExportFinishPage
			// 
			Controls.AddRange(new Control[] {chkOpen, lbResult});
			Location = new System.Drawing.Point(0, 72);
			Name = "ExportFinishPage";
			Size = new System.Drawing.Size(495, 268);
			ResumeLayout(false);
		}

		private void InitTexts()
		{
			// Default checkbox text; LoadFileEditorState overwrites it for restore wizards.
			chkOpen.Text = ControlTexts.OpenOutputText();
		}

		#endregion
	}
}
