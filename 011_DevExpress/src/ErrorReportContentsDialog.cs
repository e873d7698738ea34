/*
 * Shows a finished error report read-only, with the report text in one box and the report file
 * path in another, under labels whose text comes from ReportStrings. The caller passes both
 * strings to the constructor. The Close button returns OK and is both the accept and the cancel
 * button, so Enter and Escape also close the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using JallaRel.DbTools.Controls;

internal class ErrorReportContentsDialog : SizeableDialog
{
	private System.Windows.Forms.Button btClose;
	private System.Windows.Forms.Label lReportInfo;
    private System.Windows.Forms.Label lFileReport;
	private System.Windows.Forms.TextBox edReportText;
    private System.Windows.Forms.TextBox edIncludeFiles;
    private System.ComponentModel.Container components = null;

	public ErrorReportContentsDialog(StringBuilder report, string includeFile)
	{
		this.useBarManager = false;
		InitializeComponent();
		InitLanguage();
		edReportText.Clear();
        edReportText.Text = report.ToString();
        this.edIncludeFiles.Text = includeFile;
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ErrorReportContentsDialog));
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
		this.edReportText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnReportTextViewKeyDown);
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
		this.edIncludeFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnReportTextViewKeyDown);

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
		this.Load += new System.EventHandler(this.OnFormLoad);
		this.ResumeLayout(false);
	}
	#endregion Windows Form Designer generated code

	private void InitLanguage()
	{
		btClose.Text = ReportStrings.ReportContentsCloseText;
		lReportInfo.Text = ReportStrings.ReportContentsReportInfoText;
		lFileReport.Text = ReportStrings.ReportContentsFileReportText;
		this.Text = ReportStrings.ReportContentsText;
	}

	private void OnFormLoad(object sender, System.EventArgs e)
	{
		this.ActiveControl = btClose;
	}

	/// <summary>
	/// Both read-only boxes share this handler, so Ctrl+A selects all the text in whichever box
	/// raised the event; the cast assumes only TextBox controls subscribe.
	/// </summary>
	private void OnReportTextViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		if (e.KeyCode == Keys.A && e.Control)
		{
			((System.Windows.Forms.TextBox)sender).SelectAll();
		}
	}
}
