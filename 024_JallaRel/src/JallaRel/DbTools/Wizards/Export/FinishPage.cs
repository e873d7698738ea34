/*
 * Shows the last page of either the export or the import wizard, depending on the constructor
 * flag. LoadState takes the result summary and the log permission from the concrete wizard, puts
 * the summary in a label sized to fit, and moves the other controls below it. SaveState, when the
 * log box is checked, finds the log file through the wizard. If the file can't be read or is
 * empty, it first writes the wizard's in-memory output to that path or to a temp file, then opens
 * the file in Notepad. Both methods cast the wizard directly, so it must be an ExportWizard when
 * the flag is true and an ImportWizard otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using JallaRel.Oracle;
using System.IO;
using System.Diagnostics;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.Export
{
	/// <summary>
	/// Summary description for FinishPage.
	/// </summary>
	public class FinishPage : ScalableControl, IWizardPage
    {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lbComplete;
		private System.Windows.Forms.CheckBox chkLog;
		private System.Windows.Forms.Label lbViewLog;

		/// <summary>
		/// Set once in the constructor; it decides every text lookup and which wizard type each
		/// cast in LoadState and SaveState expects.
		/// </summary>
		private bool isExport = true;

		public FinishPage(bool export)
		{
			InitializeComponent();
			isExport = export;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region IWizardPage implementation
        public string Caption
        {
            get
            {
                if (isExport)
                    return WizardText.GlsFinishExportWizard();
                else
                    return WizardText.GlsFinishImportWizard();
            }
        }

        public string Description
        {
            get
            {
                if (isExport)
                    return WizardText.PromptFinishExportWizard();
                else
                    return WizardText.PromptFinishImportWizard();
            }
        }

        public bool CanContinue
        {
            get
            {
                return true;
            }
        }

        public string HelpKeyword
        {
            get
            {
                if (isExport)
                    return OracleKeywords.ExportFinish;
                else
                    return OracleKeywords.ImportFinish;
            }
        }

        public void LoadState(IWizard wizard)
        {
            lbViewLog.Text = WizardText.PromptFinishViewexport();

            string summary;
            bool allowLog;

            if (isExport)
            {
                summary = ((ExportWizard)wizard).GetStatusMessage();

                chkLog.Text = WizardText.StrWriteLogfile();
                allowLog = ((ExportWizard)wizard).IsProcessStarted();
            }
            else
            {
                summary = ((ImportWizard)wizard).ExecutionMessage;

                chkLog.Text = WizardText.StrImportLog();
                allowLog = ((ImportWizard)wizard).AllowLog;
            }

            // With no log available, the box is unchecked as well as disabled, so SaveState skips
            // the log step entirely.
            if (!allowLog)
            {
                chkLog.Checked = false;
                chkLog.Enabled = false;
                lbViewLog.Enabled = false;
            }

            // calculate the probable height of the string label
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                // Measured as a single unwrapped line, so s.Width is the full text width and
                // s.Height is one line's height.
                SizeF s = g.MeasureString(summary, this.Font);

                lbComplete.Text = summary;
                // The wrapped line count is the integer quotient plus one. For example, a width of
                // 1000 in a 460-wide label gives 1000/460 = 2, plus 1 = 3 lines, and at a line
                // height of 16 the label becomes 48 tall.
                lbComplete.Height = ((int)s.Width / lbComplete.Width + 1) * (int)s.Height;
            }
            // update the positions
            lbViewLog.Top = lbComplete.Bottom + lbComplete.Top;
            chkLog.Top = lbViewLog.Bottom + 8;
        }

        public void SaveState(IWizard wizard)
        {
            if (chkLog.Checked)
            {
                string logFilename;
                if (isExport)
                    logFilename = ((ExportWizard)wizard).LogFilePath();
                else
                    logFilename = ((ImportWizard)wizard).Log;

                string logFileContents = String.Empty;
                // An empty path skips reading. Only FileNotFoundException is caught; any other
                // read error propagates out of SaveState.
                if (logFilename.Length > 0)
                    try
                    {
                        StreamReader reader = new StreamReader(logFilename);
                        logFileContents = reader.ReadToEnd();
                        reader.Close();
                    }
                    catch (FileNotFoundException)
                    {
                        logFileContents = String.Empty;
                    }

                // if file couldn't be read - write from data buffer
                if (logFileContents.Length == 0)
                {
                    if (logFilename.Length == 0)
                    {
                        // No log path from the wizard means the output goes to a new temp file,
                        // whose name is then passed to Notepad.
                        logFilename = Path.GetTempFileName();
                    }

                    // StreamWriter replaces any existing file at this path.
                    StreamWriter writer = new StreamWriter(logFilename);
                    if (isExport)
                        writer.Write(((ExportWizard)wizard).GetOutput());
                    else
                        writer.Write(((ImportWizard)wizard).FinalExecutionOutput);
                    writer.Close();
                }

                Process.Start("notepad", logFilename);
            }
        }

        public void LoadFromXml(XmlTextReader reader)
        {
        }

        public void SaveToXml(XmlTextWriter writer)
        {
        }

        public event EventHandler CanContinueChanged;
        public event EventHandler ImmediateChanges;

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
        #endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbComplete = new System.Windows.Forms.Label();
			this.chkLog = new System.Windows.Forms.CheckBox();
			this.lbViewLog = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbComplete
			// 
            this.lbComplete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbComplete.Location = new System.Drawing.Point(32, 32);
			this.lbComplete.Name = "lbComplete";
			this.lbComplete.Size = new System.Drawing.Size(460, 48);
			this.lbComplete.TabIndex = 0;
			// 
			// chkLog
			// 
            this.chkLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLog.Location = new System.Drawing.Point(56, 160);
			this.chkLog.Name = "chkLog";
			this.chkLog.Size = new System.Drawing.Size(296, 24);
			this.chkLog.TabIndex = 1;
			// 
			// lbViewLog
			// 
			this.lbViewLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbViewLog.Location = new System.Drawing.Point(32, 112);
			this.lbViewLog.Name = "lbViewLog";
			this.lbViewLog.Size = new System.Drawing.Size(460, 32);
			this.lbViewLog.TabIndex = 2;
			// 
			// FinishPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lbViewLog,
																		  this.chkLog,
																		  this.lbComplete});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "FinishPage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
