/*
 * Read-only viewer for a report's text and a file list, both passed in by the caller. The
 * constructor copies the StringBuilder contents and the file string into two read-only multiline
 * boxes. The Close button is both the accept and the cancel button, so Enter and Escape close the
 * dialog with OK. Ctrl+A selects all the text in either box, and focus starts on Close when the
 * form loads.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Common
{
/// <summary>
/// Summary description for ErrorReportContentsForm.
/// </summary>
internal class ErrorReportContentsForm : SizeableDialog
{
	private System.Windows.Forms.Button btClose;
	private System.Windows.Forms.Label lReportInfo;
	private System.Windows.Forms.Label lFileReport;
	private System.Windows.Forms.TextBox edReportText;
	private System.Windows.Forms.TextBox edIncludeFiles;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// repCnt must not be null, since ToString is called on it; repFile is shown exactly as given.
	/// </summary>
	public ErrorReportContentsForm(StringBuilder repCnt, string repFile) : base()
	{
		useBarManager = false;
		InitializeComponent();
		btClose.Text = ErrorReportRes.ReportContentsForm_btCloseText;
		lReportInfo.Text = ErrorReportRes.ReportContentsForm_lReportInfoText;
		lFileReport.Text = ErrorReportRes.ReportContentsForm_lFileReportText;
		this.Text = ErrorReportRes.ReportContentsForm_Text;

		edReportText.Clear();
		edReportText.Text = repCnt.ToString();
		edIncludeFiles.Text = repFile;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ErrorReportContentsForm));
		this.btClose = new System.Windows.Forms.Button();
		this.lReportInfo = new System.Windows.Forms.Label();
		this.lFileReport = new System.Windows.Forms.Label();
		this.edReportText = new System.Windows.Forms.TextBox();
		this.edIncludeFiles = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		// 
		// btClose
		// 
		this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btClose.Location = new System.Drawing.Point(400, 320);
		this.btClose.Name = "btClose";
		this.btClose.Size = new System.Drawing.Size(70, 25);
		this.btClose.TabIndex = 0;
		// 
		// lReportInfo
		// 
		this.lReportInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lReportInfo.Location = new System.Drawing.Point(10, 8);
		this.lReportInfo.Name = "lReportInfo";
		this.lReportInfo.Size = new System.Drawing.Size(395, 15);
		this.lReportInfo.TabIndex = 1;
		// 
		// lFileReport
		// 
		this.lFileReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lFileReport.Location = new System.Drawing.Point(10, 232);
		this.lFileReport.Name = "lFileReport";
		this.lFileReport.Size = new System.Drawing.Size(464, 16);
		this.lFileReport.TabIndex = 3;
		// 
		// edReportText
		// 
		this.edReportText.Location = new System.Drawing.Point(8, 24);
		this.edReportText.Multiline = true;
		this.edReportText.Name = "edReportText";
		this.edReportText.ReadOnly = true;
		this.edReportText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		this.edReportText.Size = new System.Drawing.Size(464, 200);
		this.edReportText.TabIndex = 1;
		this.edReportText.Text = "";
		this.edReportText.WordWrap = false;
		this.edReportText.KeyDown += new System.Windows.Forms.KeyEventHandler(edReportText_KeyDown);
		// 
		// edIncludeFiles
		// 
		this.edIncludeFiles.Location = new System.Drawing.Point(8, 248);
		this.edIncludeFiles.Multiline = true;
		this.edIncludeFiles.Name = "edIncludeFiles";
		this.edIncludeFiles.ReadOnly = true;
		this.edIncludeFiles.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.edIncludeFiles.Size = new System.Drawing.Size(464, 64);
		this.edIncludeFiles.TabIndex = 2;
		this.edIncludeFiles.Text = "";
		this.edIncludeFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(edReportText_KeyDown);
		// 
		// ErrorReportContentsForm
		// 
		this.AcceptButton = this.btClose;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this.btClose;
		this.ClientSize = new System.Drawing.Size(480, 355);
		this.ControlBox = false;
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.edIncludeFiles,
																	  this.edReportText,
																	  this.lFileReport,
																	  this.btClose,
																	  this.lReportInfo});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ErrorReportContentsForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Load += new System.EventHandler(ErrorReportContentsForm_Load);
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Focus starts on Close rather than the first text box, so Enter or Escape at open acts on the
	/// button.
	/// </summary>
	private void ErrorReportContentsForm_Load(object sender, System.EventArgs e)
	{
		this.ActiveControl = btClose;
	}

	private void edReportText_KeyDown(Object sender, KeyEventArgs e)
	{
		// Both boxes share this handler; casting sender picks whichever box raised the key event,
		// so only that box's text is selected.
		if ((e.KeyCode == Keys.A) && e.Control)
		{
			((TextBox)sender).SelectAll();
		}
	}
}
}
