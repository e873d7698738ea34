using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;
using System.Reflection;
using JallaRel.DbTools.Controls;

internal class AboutDialog : SizeableDialog
{
	private System.ComponentModel.Container components = null;
	private System.Windows.Forms.Button btOk;
	private System.Windows.Forms.Label lbVersion;
	private System.Windows.Forms.Label lbCopyright;
	private System.Windows.Forms.Label lbWeb;
	private System.Windows.Forms.LinkLabel lbWebAddress;
	private System.Windows.Forms.Label lbSupport;
	private System.Windows.Forms.LinkLabel lbSupportAddress;
	private System.Windows.Forms.LinkLabel lbForumAddress;
	private System.Windows.Forms.LinkLabel lbOrderAddress;
	private System.Windows.Forms.Label lbWarning;
	private System.Windows.Forms.Label lbBeta;
	private System.Windows.Forms.Label lbTrial;
	private System.Windows.Forms.Label lbBottomLine;
	private System.Windows.Forms.PictureBox pictureBox;
	private System.Windows.Forms.Label lbName;

	/// <summary>
	/// The steps run in a set order: controls are created, captions set, then fonts set. The
	/// product values that follow overwrite some captions, such as lbName's.
	/// </summary>
	public AboutDialog(JallaRel.DbTools.ProductInfo prodInfo)
	{
		InitializeComponent();
		InitializeMessages();
		InitializeFonts();

		this.SuspendLayout();
		// Font-based autoscaling against a 6x13 base rescales the designer's pixel positions to
		// the current font. It runs before the code below shifts controls by fixed pixel amounts.
		this.AutoScaleMode = AutoScaleMode.Font;
		this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
		this.ResumeLayout( false );

		Text = ResourceStrings2.AppFullName + " " + prodInfo.ProductName;
		lbName.Text = prodInfo.ProductName;
		lbCopyright.Text = ResourceStrings2.CopyrightThree;
		lbWebAddress.Text = prodInfo.WebAddressName;
		// Each link covers the whole label text, from 0 to its length, and carries the target
		// address as LinkData for the click handlers. The label text must therefore be set before
		// the link is added.
		lbWebAddress.Links.Add(0,lbWebAddress.Text.Length,prodInfo.WebAddress);
		lbSupportAddress.Text = prodInfo.SupportName;
		lbSupportAddress.Links.Add(0,lbSupportAddress.Text.Length,prodInfo.Support);
		// The forum link keeps the caption set by InitializeMessages, so its length comes from
		// that text.
		lbForumAddress.Links.Add(0,lbForumAddress.Text.Length,prodInfo.Forum);
		lbBeta.Visible = prodInfo.Beta;
		Version version = GetType().Assembly.GetName().Version;
		lbVersion.Text = string.Format("{0}: {1}.{2}.{3}",ResourceStrings2.VersionLabel,version.Major,version.Minor,version.Build);
		// Runs after the version text is set, so the auto-sized version label already has its
		// final width. The beta label sits 10 pixels to its right.
		lbBeta.Left = lbVersion.Right+10;
		if (WinUtils.SystemHasLargeFonts)
		{
			// With large fonts, the warning label grows upward by 16 pixels and keeps its bottom
			// edge. The dialog also widens by 20 pixels.
			lbWarning.Top -= 16;
			lbWarning.Height += 16;
			this.Width += 20;
		}

		lbTrial.Text = string.Format("Trial period: " + TrialForm.DaysLeftFormat, TrialForm.DaysLeft, TrialForm.TrialDays);
		lbTrial.Visible = true;
		lbOrderAddress.Links.Add(0,lbOrderAddress.Text.Length,prodInfo.Order);
		lbOrderAddress.Visible = true;
		this.SuspendLayout();
		lbCopyright.Top += 24;
		lbWeb.Top += 24;
		lbWebAddress.Top += 24;
		lbSupport.Top += 24;
		lbSupportAddress.Top += 24;
		lbForumAddress.Top += 24;
		lbOrderAddress.Top += 24;
		this.ResumeLayout(false);
		// The side picture is loaded from the embedded "About.bmp" resource of this assembly.
		pictureBox.Image = MiscUtils.GetBitmap(this.GetType().Assembly,"About.bmp");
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

	protected override void OnHelpRequested(HelpEventArgs e)
	{
		// Marking the request handled stops the help request at this dialog instead of passing it
		// on.
		e.Handled = true;
		base.OnHelpRequested (e);
	}

	private void InitializeFonts()
	{
		#region Establish fonts
		// Four labels share one 8pt Tahoma font. The warning, beta and name labels each get their
		// own font, and WinUtils.FixFPU is called before each font is created.
		this.Font = WinUtils.FontTahoma;
		WinUtils.FixFPU();
		System.Drawing.Font DefaultUIFont = new Font("Tahoma",8f,FontStyle.Regular,GraphicsUnit.Point);
		lbVersion.Font = DefaultUIFont;
		lbCopyright.Font = DefaultUIFont;
		lbWeb.Font = DefaultUIFont;
		lbSupport.Font = DefaultUIFont;
		WinUtils.FixFPU();
		lbWarning.Font = new Font("Tahoma",7f,FontStyle.Regular,GraphicsUnit.Point);
		lbBeta.Font = WinUtils.FontTahomaBold;
		WinUtils.FixFPU();
		lbName.Font = new Font("Arial",14.25f,FontStyle.Regular,GraphicsUnit.Point);
		#endregion
	}


	#region InitializeComponent
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbName = new System.Windows.Forms.Label();
		this.btOk = new System.Windows.Forms.Button();
		this.lbVersion = new System.Windows.Forms.Label();
		this.lbCopyright = new System.Windows.Forms.Label();
		this.lbWeb = new System.Windows.Forms.Label();
		this.lbWebAddress = new System.Windows.Forms.LinkLabel();
		this.lbSupport = new System.Windows.Forms.Label();
		this.lbSupportAddress = new System.Windows.Forms.LinkLabel();
		this.lbForumAddress = new System.Windows.Forms.LinkLabel();
		this.lbOrderAddress = new System.Windows.Forms.LinkLabel();
		this.lbWarning = new System.Windows.Forms.Label();
		this.lbBeta = new System.Windows.Forms.Label();
		this.lbTrial = new System.Windows.Forms.Label();
		this.pictureBox = new System.Windows.Forms.PictureBox();
		this.lbBottomLine = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// lbName
		// 
		this.lbName.AutoSize = true;
		this.lbName.ForeColor = System.Drawing.Color.RoyalBlue;
		this.lbName.Location = new System.Drawing.Point(80, 16);
		this.lbName.Name = "lbName";
		this.lbName.Size = new System.Drawing.Size(149, 22);
		this.lbName.TabIndex = 0;
		// 
		// btOk
		// 
		this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btOk.Location = new System.Drawing.Point(374, 296);
		this.btOk.Name = "btOk";
		this.btOk.Size = new System.Drawing.Size(75, 25);
		this.btOk.TabIndex = 2;
		// 
		// lbVersion
		// 
		this.lbVersion.AutoSize = true;
		this.lbVersion.Location = new System.Drawing.Point(96, 48);
		this.lbVersion.Name = "lbVersion";
		this.lbVersion.Size = new System.Drawing.Size(68, 13);
		this.lbVersion.TabIndex = 1;
		// 
		// lbCopyright
		// 
		this.lbCopyright.AutoSize = true;
		this.lbCopyright.Location = new System.Drawing.Point(96, 72);
		this.lbCopyright.Name = "lbCopyright";
		this.lbCopyright.Size = new System.Drawing.Size(270, 13);
		this.lbCopyright.TabIndex = 1;
		// 
		// lbWeb
		// 
		this.lbWeb.AutoSize = true;
		this.lbWeb.Location = new System.Drawing.Point(96, 96);
		this.lbWeb.Name = "lbWeb";
		this.lbWeb.Size = new System.Drawing.Size(32, 16);
		this.lbWeb.TabIndex = 1;
		// 
		// lbWebAddress
		// 
		this.lbWebAddress.AutoSize = true;
		this.lbWebAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
		this.lbWebAddress.Location = new System.Drawing.Point(142, 96);
		this.lbWebAddress.Name = "lbWebAddress";
		this.lbWebAddress.Size = new System.Drawing.Size(133, 14);
		this.lbWebAddress.TabIndex = 3;
		this.lbWebAddress.TabStop = true;
		this.lbWebAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
		// 
		// lbSupport
		// 
		this.lbSupport.AutoSize = true;
		this.lbSupport.Location = new System.Drawing.Point(96, 120);
		this.lbSupport.Name = "lbSupport";
		this.lbSupport.Size = new System.Drawing.Size(40, 16);
		this.lbSupport.TabIndex = 1;
		// 
		// lbSupportAddress
		// 
		this.lbSupportAddress.AutoSize = true;
		this.lbSupportAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
		this.lbSupportAddress.Location = new System.Drawing.Point(142, 120);
		this.lbSupportAddress.Name = "lbSupportAddress";
		this.lbSupportAddress.Size = new System.Drawing.Size(110, 14);
		this.lbSupportAddress.TabIndex = 3;
		this.lbSupportAddress.TabStop = true;
		this.lbSupportAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbSupportAddress_LinkClicked);
		// 
		// lbForumAddress
		// 
		this.lbForumAddress.AutoSize = true;
		this.lbForumAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
		this.lbForumAddress.Location = new System.Drawing.Point(142, 144);
		this.lbForumAddress.Name = "lbForumAddress";
		this.lbForumAddress.Size = new System.Drawing.Size(110, 14);
		this.lbForumAddress.TabIndex = 3;
		this.lbForumAddress.TabStop = true;
		this.lbForumAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
		// 
		// lbOrderAddress
		// 
		this.lbOrderAddress.AutoSize = true;
		this.lbOrderAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
		this.lbOrderAddress.Location = new System.Drawing.Point(142, 168);
		this.lbOrderAddress.Name = "lbOrderAddress";
		this.lbOrderAddress.Size = new System.Drawing.Size(110, 14);
		this.lbOrderAddress.TabIndex = 3;
		this.lbOrderAddress.TabStop = true;
		this.lbOrderAddress.Visible = false;
		this.lbOrderAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
		// 
		// lbWarning
		// 
		this.lbWarning.Location = new System.Drawing.Point(80, 226);
		this.lbWarning.Name = "lbWarning";
		this.lbWarning.Size = new System.Drawing.Size(360, 56);
		this.lbWarning.TabIndex = 1;
		// 
		// lbBeta
		// 
		this.lbBeta.AutoSize = true;
		this.lbBeta.ForeColor = System.Drawing.Color.Red;
		this.lbBeta.Location = new System.Drawing.Point(187, 48);
		this.lbBeta.Name = "lbBeta";
		this.lbBeta.Size = new System.Drawing.Size(30, 14);
		this.lbBeta.TabIndex = 20;
		this.lbBeta.Visible = false;
		// 
		// lbTrial
		// 
		this.lbTrial.AutoSize = true;
		this.lbTrial.ForeColor = System.Drawing.Color.Red;
		this.lbTrial.Location = new System.Drawing.Point(96, 72);
		this.lbTrial.Name = "lbTrial";
		this.lbTrial.Size = new System.Drawing.Size(75, 14);
		this.lbTrial.TabIndex = 21;
		this.lbTrial.Visible = false;
		// 
		// pictureBox
		// 
		this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.pictureBox.Location = new System.Drawing.Point(8, 8);
		this.pictureBox.Name = "pictureBox";
		this.pictureBox.Size = new System.Drawing.Size(60, 266);
		this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBox.TabIndex = 22;
		this.pictureBox.TabStop = false;
		// 
		// lbBottomLine
		// 
		this.lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbBottomLine.Location = new System.Drawing.Point(8, 284);
		this.lbBottomLine.Name = "lbBottomLine";
		this.lbBottomLine.Size = new System.Drawing.Size(442, 2);
		this.lbBottomLine.TabIndex = 23;
		// 
		// AboutForm
		// 
		this.AcceptButton = this.btOk;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this.btOk;
		this.ClientSize = new System.Drawing.Size(458, 332);
		this.Controls.Add(this.lbBottomLine);
		this.Controls.Add(this.pictureBox);
		this.Controls.Add(this.lbTrial);
		this.Controls.Add(this.btOk);
		this.Controls.Add(this.lbBeta);
		this.Controls.Add(this.lbWebAddress);
		this.Controls.Add(this.lbName);
		this.Controls.Add(this.lbVersion);
		this.Controls.Add(this.lbWeb);
		this.Controls.Add(this.lbSupportAddress);
		this.Controls.Add(this.lbSupport);
		this.Controls.Add(this.lbForumAddress);
		this.Controls.Add(this.lbOrderAddress);
		this.Controls.Add(this.lbWarning);
		this.Controls.Add(this.lbCopyright);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "AboutForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.ResumeLayout(false);

	}
	#endregion

	private void InitializeMessages()
	{
		// These are the default captions. The constructor later replaces the name label and
		// several link texts with product values, but the forum and order links keep these
		// captions.
		lbName.Text = AboutTexts.CaptionAbout;
		btOk.Text = AboutTexts.CaptionBtOk;
		lbVersion.Text = AboutTexts.CaptionVersion;
		lbWeb.Text = AboutTexts.CaptionWebAddress;
		lbSupport.Text = AboutTexts.CaptionSupportMail;
		lbForumAddress.Text = AboutTexts.CaptionForum;
		lbOrderAddress.Text = AboutTexts.CaptionOrder;
		lbWarning.Text = AboutTexts.CaptionLegalWarning;
		lbBeta.Text = AboutTexts.CaptionBetaTest;
	}

	private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{			
		// Opens the address stored as LinkData when the link was added, then marks the link
		// visited so it is drawn in the visited color.
		MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
		e.Link.Visited = true;
	}

	private void lbSupportAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{	
		// Has the same body as linkLabel_LinkClicked but is wired only to the support link.
		MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
		e.Link.Visited = true;
	}
}
