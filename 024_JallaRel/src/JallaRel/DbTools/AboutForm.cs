using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  internal partial class AboutForm : SizeableDialog
  {
    private System.ComponentModel.Container components = null;

    public AboutForm(ProductInfo productInfo)
    {
      InitializeComponent();
      // InitializeLanguage must run before the Links.Add calls below, because the forum and order
      // link areas span the length of the text it sets.
      InitializeLanguage();
      InitializeFonts();

      SuspendLayout();
      AutoScaleMode = AutoScaleMode.Font;
      AutoScaleDimensions = new SizeF(6F, 13F);
      ResumeLayout(false);
      
      this.Text = SR.About + " " + productInfo.ProductName;
      lbName.Text = productInfo.ProductName;
      lbCopyright.Text = SR.Copyright;
      lbWebAddress.Text = productInfo.WebAddressName;
      // Each link covers the whole label text and carries its target as LinkData, which the
      // LinkClicked handlers read back.
      lbWebAddress.Links.Add(0, lbWebAddress.Text.Length, productInfo.WebAddress);
      lbEmailAddress.Text = productInfo.EmailName;
      lbEmailAddress.Links.Add(0, lbEmailAddress.Text.Length, productInfo.Email);
      lbForumAddress.Links.Add(0, lbForumAddress.Text.Length, productInfo.Forum);
      lbBeta.Visible = productInfo.Beta;
      Version version = GetType().Assembly.GetName().Version;
      lbVersion.Text = String.Format("{0}: {1}.{2}.{3}", SR.Version, version.Major, version.Minor, version.Build);
      // lbBeta sits 10 pixels right of the auto-sized version label, so it must be placed after
      // lbVersion.Text is set.
      lbBeta.Left = lbVersion.Right + 10;
      if (WinUtils.SystemHasLargeFonts)
      {
        lbWarning.Top -= 16;
        lbWarning.Height += 16;
        Width += 20;
      }

      lbTrial.Text = "Trial period: " + String.Format(TrialForm.TrialDaysLeftText, TrialForm.DaysLeft, TrialForm.TrialPeriod);
      lbTrial.Visible = true;
      lbOrderAddress.Links.Add(0, lbOrderAddress.Text.Length, productInfo.Order);
      lbOrderAddress.Visible = true;

      SuspendLayout();

      lbCopyright.Top += 24;
      lbWeb.Top += 24;
      lbWebAddress.Top += 24;
      lbEmail.Top += 24;
      lbEmailAddress.Top += 24;
      lbForumAddress.Top += 24;
      lbOrderAddress.Top += 24;

      ResumeLayout(false);

      pictureBox.Image = MiscUtils.GetBitmap(GetType().Assembly, "About.bmp");
    }


    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    protected override void OnHelpRequested(HelpEventArgs e)
    {
      e.Handled = true;
      base.OnHelpRequested(e);
    }

    private void InitializeFonts()
    {
      Font = WinUtils.FontTahoma;
      WinUtils.FixFPU();
      Font labelFont = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point);
      lbVersion.Font = labelFont;
      lbCopyright.Font = labelFont;
      lbWeb.Font = labelFont;
      lbEmail.Font = labelFont;
      WinUtils.FixFPU();
      lbWarning.Font = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point);
      lbBeta.Font = WinUtils.FontTahomaBold;
      WinUtils.FixFPU();
      lbName.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
    }

    private void InitializeLanguage()
    {
      lbName.Text = CommonRes.AboutForm_lbNameText;
      btOk.Text = CommonRes.AboutForm_btOkText;
      lbVersion.Text = CommonRes.AboutForm_lbVersionText;
      lbWeb.Text = CommonRes.AboutForm_lbWebText;
      lbEmail.Text = CommonRes.AboutForm_lbEmailText;
      lbForumAddress.Text = CommonRes.AboutForm_lbForumAddressText;
      lbOrderAddress.Text = CommonRes.AboutForm_lbOrderAddressText;
      lbWarning.Text = CommonRes.AboutForm_lbWarningText;
      lbBeta.Text = CommonRes.AboutForm_lbBetaText;
    }

    private void lbWebAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Shared by the web, forum and order links; the target comes from LinkData, not from the
      // label text.
      MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
      e.Link.Visited = true;
    }

    private void lbEmailAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // UseShellExecute hands the link data to the shell, which opens the program registered for
      // it.
      ProcessStartInfo sInfo = new ProcessStartInfo(e.Link.LinkData.ToString());
      sInfo.UseShellExecute = true;
      Process.Start(sInfo);
      e.Link.Visited = true;
    }
  }
}
