using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using JallaRel.DbTools.Bds.Res;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Summary description for AboutForm.
  /// </summary>
  internal class AboutForm : SizeableDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private Button btOk;
    private Label lbVersion;
    private Label lbCopyright;
    private Label lbWeb;
    private LinkLabel lbWebAddress;
    private Label lbEmail;
    private LinkLabel lbEmailAddress;
    private LinkLabel lbForumAddress;
    private LinkLabel lbOrderAddress;
    private Label lbWarning;
    private Label lbBeta;
    private Label lbTrial;
    private PictureBox pictureBox;
    private Label lbName;
    private Label lbBottomLine;
    public AboutForm(ProductInfo productInfo)
    {
      // The controls must exist before InitializeResources and InitializeFonts set their Text and
      // Font.
      InitializeComponent();

      InitializeResources();

      InitializeFonts();

      SuspendLayout();
      // Switches to font-based scaling with a 6x13 reference, replacing the AutoScaleBaseSize set
      // in InitializeComponent, inside a suspended layout.
      AutoScaleMode = AutoScaleMode.Font;
      AutoScaleDimensions = new SizeF(6F, 13F);
      ResumeLayout(false);

      Text = SR.About + " " + productInfo.ProductName;
      lbName.Text = productInfo.ProductName;
      lbCopyright.Text = SR.Copyright;
      lbWebAddress.Text = productInfo.WebAddressName;
      // The whole visible text becomes one link, and its LinkData carries the target that
      // LinkClick reads back. The shown name and the target can therefore differ.
      lbWebAddress.Links.Add(0, lbWebAddress.Text.Length, productInfo.WebAddress);
      lbEmailAddress.Text = productInfo.EmailName;
      lbEmailAddress.Links.Add(0, lbEmailAddress.Text.Length, productInfo.Email);
      // The forum label's Text comes only from InitializeResources, so that call must come first.
      // Otherwise the length here would not cover the label's text.
      lbForumAddress.Links.Add(0, lbForumAddress.Text.Length, productInfo.Forum);
      lbBeta.Visible = productInfo.Beta;
      Version ver = GetType().Assembly.GetName().Version;
      lbVersion.Text = String.Format("{0}: {1}.{2}.{3}", 
        SR.Version, ver.Major, ver.Minor, ver.Build);

      // Placed after the version text is set, so the auto-sized label's Right is current. For
      // example, Left 96 and width 68 give Right 164, so the beta label goes to 174.
      lbBeta.Left = lbVersion.Right + 10;

      // The warning label moves up 16 and grows 16, so its bottom stays at 282 (226+56 and
      // 210+72), above the separator at 284. The form is also widened by 20.
      if (WinUtils.SystemHasLargeFonts)
      {
        lbWarning.Top -= 16;
        lbWarning.Height += 16;

        Width += 20;
      }

      // The image is loaded by name from this assembly and stretched into the 60x266 box.
      pictureBox.Image = MiscUtils.GetBitmap(GetType().Assembly, "About.bmp");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The components container is disposed only on an explicit Dispose, not during finalization.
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
      // Handled is set before the base call, so HelpRequested subscribers still run but the base
      // does not pass the request on.
      e.Handled = true;
    
      base.OnHelpRequested(e);
    }

    #region Windows Form Designer generated code
		
    /// <summary>
    /// The form font comes from WinUtils.FontTahoma, and the labels get explicit fonts so they do
    /// not inherit it. WinUtils.FixFPU is called after each group of Font creations.
    /// </summary>
    private void InitializeFonts()
    {
      Font = WinUtils.FontTahoma;
      WinUtils.FixFPU();

      // One 8pt Font instance is shared by the four plain labels.
      Font fnt = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point);
      lbVersion.Font = fnt;
      lbCopyright.Font = fnt;
      lbWeb.Font = fnt;
      lbEmail.Font = fnt;
      WinUtils.FixFPU();

      lbWarning.Font = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point);
      lbBeta.Font = WinUtils.FontTahomaBold;
      WinUtils.FixFPU();

      lbName.Font = new Font("Arial", 14.25f, FontStyle.Regular, GraphicsUnit.Point);
    }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent()
    {
      this.lbName = new Label();
      this.btOk = new Button();
      this.lbVersion = new Label();
      this.lbCopyright = new Label();
      this.lbWeb = new Label();
      this.lbWebAddress = new LinkLabel();
      this.lbEmail = new Label();
      this.lbEmailAddress = new LinkLabel();
      this.lbForumAddress = new LinkLabel();
      this.lbOrderAddress = new LinkLabel();
      this.lbWarning = new Label();
      this.lbBeta = new Label();
      this.lbTrial = new Label();
      this.pictureBox = new PictureBox();
      this.lbBottomLine = new Label();
      this.SuspendLayout();
      // 
      // lbName
      // 
      this.lbName.AutoSize = true;
      this.lbName.ForeColor = Color.RoyalBlue;
      this.lbName.Location = new System.Drawing.Point(80, 16);
      this.lbName.Name = "lbName";
      this.lbName.Size = new System.Drawing.Size(149, 22);
      this.lbName.TabIndex = 0;
      // 
      // btOk
      // 
      this.btOk.DialogResult = DialogResult.OK;
      this.btOk.FlatStyle = FlatStyle.System;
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
      this.lbWebAddress.LinkBehavior = LinkBehavior.HoverUnderline;
      this.lbWebAddress.Location = new System.Drawing.Point(142, 96);
      this.lbWebAddress.Name = "lbWebAddress";
      this.lbWebAddress.Size = new System.Drawing.Size(133, 14);
      this.lbWebAddress.TabIndex = 3;
      this.lbWebAddress.TabStop = true;
      this.lbWebAddress.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LinkClick);
      // 
      // lbEmail
      // 
      this.lbEmail.AutoSize = true;
      this.lbEmail.Location = new System.Drawing.Point(96, 120);
      this.lbEmail.Name = "lbEmail";
      this.lbEmail.Size = new System.Drawing.Size(40, 16);
      this.lbEmail.TabIndex = 1;
      // 
      // lbEmailAddress
      // 
      this.lbEmailAddress.AutoSize = true;
      this.lbEmailAddress.LinkBehavior = LinkBehavior.HoverUnderline;
      this.lbEmailAddress.Location = new System.Drawing.Point(142, 120);
      this.lbEmailAddress.Name = "lbEmailAddress";
      this.lbEmailAddress.Size = new System.Drawing.Size(110, 14);
      this.lbEmailAddress.TabIndex = 3;
      this.lbEmailAddress.TabStop = true;
      this.lbEmailAddress.LinkClicked += new LinkLabelLinkClickedEventHandler(this.EmailClick);
      // 
      // lbForumAddress
      // 
      this.lbForumAddress.AutoSize = true;
      this.lbForumAddress.LinkBehavior = LinkBehavior.HoverUnderline;
      this.lbForumAddress.Location = new System.Drawing.Point(142, 144);
      this.lbForumAddress.Name = "lbForumAddress";
      this.lbForumAddress.Size = new System.Drawing.Size(110, 14);
      this.lbForumAddress.TabIndex = 3;
      this.lbForumAddress.TabStop = true;
      this.lbForumAddress.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LinkClick);
      // 
      // lbOrderAddress
      // 
      this.lbOrderAddress.AutoSize = true;
      this.lbOrderAddress.LinkBehavior = LinkBehavior.HoverUnderline;
      this.lbOrderAddress.Location = new System.Drawing.Point(142, 168);
      this.lbOrderAddress.Name = "lbOrderAddress";
      this.lbOrderAddress.Size = new System.Drawing.Size(110, 14);
      this.lbOrderAddress.TabIndex = 3;
      this.lbOrderAddress.TabStop = true;
      this.lbOrderAddress.Visible = false;
      this.lbOrderAddress.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LinkClick);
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
      this.lbBeta.ForeColor = Color.Red;
      this.lbBeta.Location = new System.Drawing.Point(187, 48);
      this.lbBeta.Name = "lbBeta";
      this.lbBeta.Size = new System.Drawing.Size(30, 14);
      this.lbBeta.TabIndex = 20;
      this.lbBeta.Visible = false;
      // 
      // lbTrial
      // 
      this.lbTrial.AutoSize = true;
      this.lbTrial.ForeColor = Color.Red;
      this.lbTrial.Location = new System.Drawing.Point(96, 72);
      this.lbTrial.Name = "lbTrial";
      this.lbTrial.Size = new System.Drawing.Size(75, 14);
      this.lbTrial.TabIndex = 21;
      this.lbTrial.Visible = false;
      // 
      // pictureBox
      // 
      this.pictureBox.BorderStyle = BorderStyle.FixedSingle;
      this.pictureBox.Location = new System.Drawing.Point(8, 8);
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.Size = new System.Drawing.Size(60, 266);
      this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
      this.pictureBox.TabIndex = 22;
      this.pictureBox.TabStop = false;
      // 
      // lbBottomLine
      // 
      this.lbBottomLine.BorderStyle = BorderStyle.Fixed3D;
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
      this.Controls.AddRange(new Control[] { this.lbBottomLine, this.pictureBox, this.lbTrial, this.btOk, this.lbBeta, this.lbWebAddress, this.lbName, this.lbVersion, this.lbWeb, this.lbEmailAddress, this.lbEmail, this.lbForumAddress, this.lbOrderAddress, this.lbWarning, this.lbCopyright });
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AboutForm";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ResumeLayout(false);

    }
		#endregion

    #region Resources initialization
    
    /// <summary>
    /// These texts come from Res.CommonRes. The constructor later replaces the lbName and lbVersion
    /// values set here.
    /// </summary>
    private void InitializeResources()
    {
      lbName.Text = Res.CommonRes.AboutForm_lbNameText;
      btOk.Text = Res.CommonRes.AboutForm_btOkText;
      lbVersion.Text = Res.CommonRes.AboutForm_lbVersionText;
      lbWeb.Text = Res.CommonRes.AboutForm_lbWebText;
      lbEmail.Text = Res.CommonRes.AboutForm_lbEmailText;
      lbForumAddress.Text = Res.CommonRes.AboutForm_lbForumAddressText;
      lbOrderAddress.Text = Res.CommonRes.AboutForm_lbOrderAddressText;
      lbWarning.Text = Res.CommonRes.AboutForm_lbWarningText;
      lbBeta.Text = Res.CommonRes.AboutForm_lbBetaText;
    }
    
    #endregion

    #region Event handlers

    /// <summary>
    /// This handler is shared by the web, forum and order labels. It marks the link visited after
    /// opening it.
    /// </summary>
    private void LinkClick(object sender, LinkLabelLinkClickedEventArgs ea)
    {
      MiscUtils.OpenLinkNewWindow(ea.Link.LinkData.ToString());
      ea.Link.Visited = true;
    }

    /// <summary>
    /// Shell execution lets the system pick the program registered for the LinkData string.
    /// </summary>
    private void EmailClick(object sender, LinkLabelLinkClickedEventArgs ea)
    {
      ProcessStartInfo psi = new ProcessStartInfo(ea.Link.LinkData.ToString());
      psi.UseShellExecute = true;
      Process.Start(psi);
      ea.Link.Visited = true;
    }
    #endregion

  }
}
