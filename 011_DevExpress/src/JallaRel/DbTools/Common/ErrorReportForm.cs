/*
 * Modal error prompt that asks whether to send an error report and offers to restart the
 * application and to add more information. isTerminating chooses between the fatal and non-fatal
 * header and warning texts, and adviseRestart presets the restart box. The caller passes a
 * prebuilt ErrorReportContentsForm, which the see-report link opens as a child dialog. Send closes
 * with Yes, Don't Send with No, and Escape with Cancel. Enter defaults to Don't Send, the accept
 * button. After closing, the caller reads NeedRestart and ShowAdditional. If the given assembly
 * embeds Images.App.bmp, it becomes the logo.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Common
{
	internal class ErrorReportForm : SizeableDialog
	{
		/// <summary>
		/// The contents dialog opened by the report link; it is set in the constructor and cleared
		/// when this form closes.
		/// </summary>
		private ErrorReportContentsForm frmContents;
		private System.Windows.Forms.Button btSend;
		private System.Windows.Forms.Button btDontSend;
		private System.Windows.Forms.Label lbHeader;
		private System.Windows.Forms.Label lbTell;
		private System.Windows.Forms.Label lbImprove;
		private System.Windows.Forms.PictureBox pctLogo;
		private System.Windows.Forms.CheckBox chkRestart;
		private System.Windows.Forms.Label lbLostInfo;
		private System.Windows.Forms.LinkLabel lbSeeReport;
		private System.Windows.Forms.Label lbTopPart;
		private System.Windows.Forms.Label lbTopPan;
		private System.Windows.Forms.CheckBox chkAddition;
		private Container components = null;

		public ErrorReportForm(string appName, string prodName,
			ErrorReportContentsForm repContents, 
			bool isTerminating, bool adviseRestart, Assembly assembly) : base()
		{
			useBarManager = false;
			InitializeComponent();
			btSend.Text = ErrorReportRes.ErrorReportForm_btSendText;
			btDontSend.Text = ErrorReportRes.ErrorReportForm_btDontSendText;
			lbTell.Text = ErrorReportRes.ErrorReportForm_lbTellText;
			lbSeeReport.Text = ErrorReportRes.ErrorReportForm_lbSeeReportText;
			chkAddition.Text = ErrorReportRes.ErrorReportForm_chkAdditionText;
			lbHeader.Font = WinUtils.FontTahomaBold;
			lbTell.Font = WinUtils.FontTahomaBold;

			frmContents = repContents;
			if (isTerminating)
			{
				lbHeader.Text = String.Format(StringsRes.ErrorReportForm_FatalErrorHeader, prodName);
				lbLostInfo.Text = StringsRes.ErrorReportForm_Apologize;
			}
			else
			{
				lbHeader.Text = String.Format(StringsRes.ErrorReportForm_ErrorHeader, prodName);
				lbLostInfo.Text = StringsRes.ErrorReportForm_RestartWarning;
			}
			chkRestart.Text = String.Format(StringsRes.ErrorReportForm_Restart, appName);
			chkRestart.Checked = adviseRestart;
			lbImprove.Text = String.Format(StringsRes.ErrorReportForm_Improve, prodName);
			// The link area starts at character 45 of the localized caption and runs to its end,
			// so the text before it stays plain; for a 60-character caption the link covers
			// characters 45 to 59, a length of 15.
			lbSeeReport.Links.Add(45,lbSeeReport.Text.Length - 45);
			
			this.Text = prodName;
			// GetManifestResourceStream returns null when the assembly has no such embedded
			// resource; the logo box then stays empty.
			Stream imgStream = assembly.GetManifestResourceStream("Images.App.bmp");
			if (imgStream != null)
				try
				{
					Bitmap icon = new Bitmap(imgStream);
					// The color of the pixel at (0,0) is treated as the background and made
					// transparent throughout the bitmap.
					icon.MakeTransparent(icon.GetPixel(0,0));
					pctLogo.Image = icon;
				}
				finally
				{
					// The stream is closed even if building the bitmap throws.
					imgStream.Close();
				}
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

		/// <summary>
		/// Reflects the restart box, which starts at adviseRestart; read it after the dialog
		/// closes.
		/// </summary>
		public bool NeedRestart
		{
			get
			{
				return chkRestart.Checked;
			}
		}
		/// <summary>
		/// The box is checked at design time, so this is true unless the user clears it.
		/// </summary>
		public bool ShowAdditional
		{
			get
			{
				return chkAddition.Checked;
			}
		}
		/// <summary>
		/// The form sets no CancelButton, so Escape is handled here: setting DialogResult to Cancel
		/// closes the modal dialog, and returning true stops further processing of the key.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				return true;
			}
			else return base.ProcessDialogKey(keyData);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			pctLogo = new System.Windows.Forms.PictureBox();
			btSend = new System.Windows.Forms.Button();
			btDontSend = new System.Windows.Forms.Button();
			lbHeader = new System.Windows.Forms.Label();
			lbLostInfo = new System.Windows.Forms.Label();
			chkRestart = new System.Windows.Forms.CheckBox();
			lbTell = new System.Windows.Forms.Label();
			lbImprove = new System.Windows.Forms.Label();
			lbSeeReport = new System.Windows.Forms.LinkLabel();
			lbTopPart = new System.Windows.Forms.Label();
			lbTopPan = new System.Windows.Forms.Label();
			chkAddition = new System.Windows.Forms.CheckBox();
			SuspendLayout();
			// 
			// pctLogo
			// 
			pctLogo.BackColor = System.Drawing.SystemColors.Window;
			pctLogo.Location = new System.Drawing.Point(352, 8);
			pctLogo.Name = "pctLogo";
			pctLogo.Size = new System.Drawing.Size(48, 48);
			pctLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			pctLogo.TabIndex = 0;
			pctLogo.TabStop = false;
			// 
			// btSend
			// 
			btSend.DialogResult = System.Windows.Forms.DialogResult.Yes;
			btSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btSend.Location = new System.Drawing.Point(160, 240);
			btSend.Name = "btSend";
			btSend.Size = new System.Drawing.Size(115, 25);
			btSend.TabIndex = 3;
			// 
			// btDontSend
			// 
			btDontSend.DialogResult = System.Windows.Forms.DialogResult.No;
			btDontSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btDontSend.Location = new System.Drawing.Point(285, 240);
			btDontSend.Name = "btDontSend";
			btDontSend.Size = new System.Drawing.Size(115, 25);
			btDontSend.TabIndex = 4;
			// 
			// lbHeader
			// 
			lbHeader.BackColor = System.Drawing.SystemColors.Window;
			lbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbHeader.Location = new System.Drawing.Point(15, 8);
			lbHeader.Name = "lbHeader";
			lbHeader.Size = new System.Drawing.Size(313, 48);
			lbHeader.TabIndex = 4;
			lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbLostInfo
			// 
			lbLostInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbLostInfo.Location = new System.Drawing.Point(22, 72);
			lbLostInfo.Name = "lbLostInfo";
			lbLostInfo.Size = new System.Drawing.Size(378, 30);
			lbLostInfo.TabIndex = 5;
			// 
			// chkRestart
			// 
			chkRestart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			chkRestart.Location = new System.Drawing.Point(22, 107);
			chkRestart.Name = "chkRestart";
			chkRestart.Size = new System.Drawing.Size(266, 23);
			chkRestart.TabIndex = 0;
			// 
			// lbTell
			// 
			lbTell.AutoSize = true;
			lbTell.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbTell.Location = new System.Drawing.Point(22, 135);
			lbTell.Name = "lbTell";
			lbTell.Size = new System.Drawing.Size(270, 22);
			lbTell.TabIndex = 7;
			// 
			// lbImprove
			// 
			lbImprove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbImprove.Location = new System.Drawing.Point(22, 152);
			lbImprove.Name = "lbImprove";
			lbImprove.Size = new System.Drawing.Size(362, 26);
			lbImprove.TabIndex = 8;
			// 
			// lbSeeReport
			// 
			lbSeeReport.AutoSize = true;
			lbSeeReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbSeeReport.Location = new System.Drawing.Point(22, 216);
			lbSeeReport.Name = "lbSeeReport";
			lbSeeReport.Size = new System.Drawing.Size(276, 14);
			lbSeeReport.TabIndex = 2;
			lbSeeReport.TabStop = true;
			lbSeeReport.LinkClicked += new LinkLabelLinkClickedEventHandler(lbSeeReport_LinkClicked);
			// 
			// lbTopPart
			// 
			lbTopPart.BackColor = System.Drawing.SystemColors.Window;
			lbTopPart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbTopPart.Name = "lbTopPart";
			lbTopPart.Size = new System.Drawing.Size(416, 60);
			lbTopPart.TabIndex = 11;
			// 
			// lbTopPan
			// 
			lbTopPan.BackColor = System.Drawing.SystemColors.Window;
			lbTopPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			lbTopPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbTopPan.Location = new System.Drawing.Point(0, 60);
			lbTopPan.Name = "lbTopPan";
			lbTopPan.Size = new System.Drawing.Size(416, 2);
			lbTopPan.TabIndex = 12;
			// 
			// chkAddition
			// 
			chkAddition.Checked = true;
			chkAddition.CheckState = System.Windows.Forms.CheckState.Checked;
			chkAddition.FlatStyle = System.Windows.Forms.FlatStyle.System;
			chkAddition.Location = new System.Drawing.Point(22, 184);
			chkAddition.Name = "chkAddition";
			chkAddition.Size = new System.Drawing.Size(266, 23);
			chkAddition.TabIndex = 1;
			// 
			// ErrorReportForm
			// 
			AcceptButton = btDontSend;
			AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			ClientSize = new System.Drawing.Size(410, 271);
			ControlBox = false;
			Controls.AddRange(new System.Windows.Forms.Control[] {
				chkAddition,
				lbTopPan,
				lbSeeReport,
				lbImprove,
				lbTell,
				chkRestart,
				lbLostInfo,
				lbHeader,
				btDontSend,
				btSend,
				pctLogo,
				lbTopPart
			});
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			TopMost = true;
			Name = "ErrorReportForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Closing += new CancelEventHandler(ErrorReportForm_Closing);
			Load += new System.EventHandler(ErrorReportForm_Load);
			ResumeLayout(false);

		}
		#endregion

		private void ErrorReportForm_Load(object sender, EventArgs e)
		{
			// Focus starts on the restart box so that a stray key press at open does not click
			// Send; Enter then falls to the accept button, Don't Send.
			this.ActiveControl = chkRestart;
		}

		private void ErrorReportForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Drops this form's reference to the contents dialog once the form starts closing.
			frmContents = null;
		}

		private void lbSeeReport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Shows the contents dialog modally with this form as owner, so the prompt stays
			// blocked until Close is pressed.
			frmContents.ShowDialog(this);
		}
	}
}
