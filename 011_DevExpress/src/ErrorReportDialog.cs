/*
 * Asks the user whether to send an error report. It offers checkboxes to restart the application
 * and to include additional information, plus a link that opens the contents dialog passed to the
 * constructor. The constructor picks fatal or non-fatal header text from isTerminating and loads
 * an optional logo from the given assembly's resources. Send returns Yes, Don't Send returns No
 * and Escape returns Cancel; the caller reads ShouldRestart and IncludeAdditionalInfo afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.Utils;

internal class ErrorReportDialog : SizeableDialog
{
	private ErrorReportContentsDialog errorText = null;
	private System.Windows.Forms.Button btSend;
	private System.Windows.Forms.Button btDontSend;
	private System.Windows.Forms.Label lbHeader;
    private System.Windows.Forms.Label lbLostInfo;
	private System.Windows.Forms.CheckBox chkRestart;
    private System.Windows.Forms.Label lbTell;
    private System.Windows.Forms.Label lbImprove;
    private System.Windows.Forms.LinkLabel lbSeeReport;
    private System.Windows.Forms.Label lbTopPart;
    private System.Windows.Forms.Label lbTopPan;
    private System.Windows.Forms.PictureBox pctLogo;
    private System.Windows.Forms.CheckBox chkAddition;
    private System.ComponentModel.Container components = null;

	public ErrorReportDialog(string applicationName, string productName, ErrorReportContentsDialog report, bool isTerminating, bool adviseRestart, System.Reflection.Assembly assembly)
	{
		this.useBarManager = false;
		InitializeComponent();
		InitLanguage();
        lbHeader.Font = WinUtils.FontTahomaBold;
        lbTell.Font = lbHeader.Font;
		errorText = report;

		if (isTerminating)
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_FatalErrorHeader, productName);
			lbLostInfo.Text = StringsRes.ErrorReportForm_Apologize;
		}
		else
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_ErrorHeader, productName);
			lbLostInfo.Text = StringsRes.ErrorReportForm_RestartWarning;
		}

		chkRestart.Text = string.Format(StringsRes.ErrorReportForm_Restart, applicationName);
		chkRestart.Checked = adviseRestart;

		lbImprove.Text = string.Format(StringsRes.ErrorReportForm_Improve, productName);
        // Makes only the part of the link label text from character 45 to its end clickable;
        // InitLanguage must run first so the label already holds its localized text.
        lbSeeReport.Links.Add(45, lbSeeReport.Text.Length - 45);
        this.Text = productName;

		System.IO.Stream imageStream = assembly.GetManifestResourceStream("Images.App.bmp");
		if (imageStream != null)
		{
			try
			{
				Bitmap productLogo = new Bitmap(imageStream);
				// The colour of the top-left pixel is treated as the background and made
				// transparent.
				productLogo.MakeTransparent(productLogo.GetPixel(0, 0));
				this.pctLogo.Image = productLogo;
			}
			finally
			{
				// The stream is closed in finally even when the bitmap cannot be built, and any
				// such exception still leaves the constructor.
				imageStream.Close();
			}
		}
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

	public bool ShouldRestart
	{
		get { return this.chkRestart.Checked; }
	}

    public bool IncludeAdditionalInfo
    {
        get { return this.chkAddition.Checked; }
    }

	protected override bool ProcessDialogKey(Keys keyData)
	{
		switch (keyData)
		{
			// Escape is handled here because the form sets no CancelButton; it closes the dialog
			// with Cancel, which matches neither the Send nor the Don't Send result.
			case Keys.Escape :
				this.DialogResult = DialogResult.Cancel;
				return true;
			default :
				return base.ProcessDialogKey(keyData);
		}
	}

	private void InitializeComponent()
	{
		this.pctLogo = new System.Windows.Forms.PictureBox();
		this.btSend = new System.Windows.Forms.Button();
		this.btDontSend = new System.Windows.Forms.Button();
		this.lbHeader = new System.Windows.Forms.Label();
		this.lbLostInfo = new System.Windows.Forms.Label();
		this.chkRestart = new System.Windows.Forms.CheckBox();
        this.lbTell = new System.Windows.Forms.Label();
        this.lbImprove = new System.Windows.Forms.Label();
        this.lbSeeReport = new System.Windows.Forms.LinkLabel();
        this.lbTopPart = new System.Windows.Forms.Label();
        this.lbTopPan = new System.Windows.Forms.Label();
        this.chkAddition = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
		// 
		// pctLogo
		// 
		this.pctLogo.BackColor = System.Drawing.SystemColors.Window;
		this.pctLogo.Location = new System.Drawing.Point(352, 8);
		this.pctLogo.Name = "pctLogo";
		this.pctLogo.Size = new System.Drawing.Size(48, 48);
		this.pctLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
		this.pctLogo.TabIndex = 0;
		this.pctLogo.TabStop = false;
		// 
		// btSend
		// 
        this.btSend.DialogResult = DialogResult.Yes;
		this.btSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btSend.Location = new System.Drawing.Point(160, 240);
		this.btSend.Name = "btSend";
		this.btSend.Size = new System.Drawing.Size(115, 25);
		this.btSend.TabIndex = 3;
		// 
		// btDontSend
		// 
        this.btDontSend.DialogResult = DialogResult.No;
        this.btDontSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btDontSend.Location = new System.Drawing.Point(285, 240);
		this.btDontSend.Name = "btDontSend";
		this.btDontSend.Size = new System.Drawing.Size(115, 25);
		this.btDontSend.TabIndex = 4;
		// 
		// lbHeader
		// 
		this.lbHeader.BackColor = System.Drawing.SystemColors.Window;
		this.lbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbHeader.Location = new System.Drawing.Point(15, 8);
		this.lbHeader.Name = "lbHeader";
		this.lbHeader.Size = new System.Drawing.Size(313, 48);
		this.lbHeader.TabIndex = 4;
		this.lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// lbLostInfo
		// 
		this.lbLostInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbLostInfo.Location = new System.Drawing.Point(22, 72);
		this.lbLostInfo.Name = "lbLostInfo";
		this.lbLostInfo.Size = new System.Drawing.Size(378, 30);
		this.lbLostInfo.TabIndex = 5;
		// 
		// chkRestart
		// 
		this.chkRestart.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkRestart.Location = new System.Drawing.Point(22, 107);
		this.chkRestart.Name = "chkRestart";
		this.chkRestart.Size = new System.Drawing.Size(266, 23);
		this.chkRestart.TabIndex = 0;
		// 
		// lbTell
		// 
		this.lbTell.AutoSize = true;
		this.lbTell.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbTell.Location = new System.Drawing.Point(22, 135);
		this.lbTell.Name = "lbTell";
		this.lbTell.Size = new System.Drawing.Size(270, 22);
		this.lbTell.TabIndex = 7;
		// 
		// lbImprove
		// 
		this.lbImprove.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbImprove.Location = new System.Drawing.Point(22, 152);
		this.lbImprove.Name = "lbImprove";
		this.lbImprove.Size = new System.Drawing.Size(362, 26);
		this.lbImprove.TabIndex = 8;
        // 
        // lbSeeReport
        // 
        this.lbSeeReport.AutoSize = true;
        this.lbSeeReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbSeeReport.Location = new System.Drawing.Point(22, 216);
        this.lbSeeReport.Name = "lbSeeReport";
        this.lbSeeReport.Size = new System.Drawing.Size(276, 14);
        this.lbSeeReport.TabIndex = 2;
        this.lbSeeReport.TabStop = true;
        this.lbSeeReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbSeeReport_LinkClicked);
        // 
        // lbTopPart
        // 
        this.lbTopPart.BackColor = System.Drawing.SystemColors.Window;
        this.lbTopPart.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTopPart.Name = "lbTopPart";
        this.lbTopPart.Size = new System.Drawing.Size(416, 60);
        this.lbTopPart.TabIndex = 11;            
        // 
        // lbTopPan
        // 
        this.lbTopPan.BackColor = System.Drawing.SystemColors.Window;
        this.lbTopPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.lbTopPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTopPan.Location = new System.Drawing.Point(0, 60);
        this.lbTopPan.Name = "lbTopPan";
        this.lbTopPan.Size = new System.Drawing.Size(416, 2);
        this.lbTopPan.TabIndex = 12;
		// 
		// chkAddition
		// 
        this.chkAddition.Checked = true;
        this.chkAddition.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkAddition.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkAddition.Location = new System.Drawing.Point(22, 184);
		this.chkAddition.Name = "chkAddition";
		this.chkAddition.Size = new System.Drawing.Size(266, 23);
		this.chkAddition.TabIndex = 1;
		// 
		// ErrorReportForm
		// 
        this.AcceptButton = this.btDontSend;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(410, 271);
		this.ControlBox = false;
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                      this.chkAddition,
                                                      this.lbTopPan,
                                                      this.lbSeeReport,
                                                      this.lbImprove,
                                                      this.lbTell,
                                                      this.chkRestart,
                                                      this.lbLostInfo,
                                                      this.lbHeader,
                                                      this.btDontSend,
                                                      this.btSend,
                                                      this.pctLogo,
                                                      this.lbTopPart});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.TopMost = true;
		this.Name = "ErrorReportForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
		this.Load += new System.EventHandler(this.OnFormLoad);
		this.ResumeLayout(false);
	}
	#endregion Windows Form Designer generated code

	private void InitLanguage()
	{
		btSend.Text = ReportStrings.ErrorReportSendText;
		btDontSend.Text = ReportStrings.ErrorReportDontSendText;
		lbTell.Text = ReportStrings.ErrorReportTellText;
        lbSeeReport.Text = ReportStrings.ErrorReportSeeReportText;
        chkAddition.Text = ReportStrings.ErrorReportAdditionText;
	}

	private void OnFormLoad(object sender, System.EventArgs e)
	{
		this.ActiveControl = chkRestart;
	}

	private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Releases the reference to the contents dialog once this form closes; the link handler
		// below is its only reader.
		errorText = null;
	}

    private void lbSeeReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        errorText.ShowDialog(this);
    }
}
