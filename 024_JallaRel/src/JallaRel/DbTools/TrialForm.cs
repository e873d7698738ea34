/*
 * Modal trial-period dialog that shows the days used out of the trial and links for ordering and
 * feedback. Callers set the static fields (TrialPeriod, DaysLeft, ProductTitle, OrderLink,
 * FeedBackLink) before Show, because the constructor reads them. The Closing handler rejects every
 * close attempt until DialogResult is OK. While days remain, pressing Close starts a six-tick
 * countdown. When the trial has expired, pressing Close ends the dialog at once, and Show then
 * throws OperationAbortedException so the caller stops.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing;
using System.Reflection;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
  internal class TrialForm : SizeableDialog
  {
    /// <summary>
    /// Used as the progress bar maximum, so DaysLeft is expected to fall between 0 and this value.
    /// </summary>
    public static int TrialPeriod = 30;
    public static int DaysLeft = 0;
    public static readonly string TrialDaysLeftText = "{0} of {1} days left.";
    private static readonly string sCountdown = "Closing after {0} seconds.";
    private Button btClose;
    private Label lbProductName;
    private System.Windows.Forms.Timer timerClose;
    private System.ComponentModel.IContainer components;
    private const int avg = 6;
    private Label lbSeconds;
    private LinkLabel lbFeedBack;
    private Label lbCopyright;
    private Label lbTrialLeft;
    private LinkLabel lbOrder;
    private Label lbTrialCenter;
    private Label lbTrialRight;
    private PictureBox pictureBox;
    private Label lbBottomLine;
    private Label lbTrialFinished;
    /// <summary>
    /// Counts timer ticks since Close was pressed and drives the countdown text and the point at
    /// which the dialog closes.
    /// </summary>
    private int nClose = 0;
    private ProgressBarControl pbDays;

    public static string ProductTitle = null;
    public static string OrderLink = null;
    public static string FeedBackLink = null;

    public static void Show()
    {
      Show(14);
    }

    /// <summary>
    /// The dialog appears only near the end of the trial. With a threshold of 14, DaysLeft 20 shows
    /// nothing, while DaysLeft 10 or 0 shows it.
    /// </summary>
    public static void Show(int showThreshold)
    {
      if (DaysLeft <= showThreshold)
      {
        TrialForm form = new TrialForm();

        // Zero days left swaps the countdown labels and the progress bar for the expiry message.
        if (TrialForm.DaysLeft == 0)
        {
          form.lbTrialCenter.Visible = false;
          form.lbTrialLeft.Visible = false;
          form.lbTrialRight.Visible = false;
          form.lbTrialFinished.Visible = true;
          form.pbDays.Visible = false;
        }

        form.ShowDialog();
        form.Dispose();
        // The exception is thrown only after the dialog has been closed and disposed.
        if (TrialForm.DaysLeft == 0)
          throw new OperationAbortedException();
      }
    }

    public TrialForm()
    {
      InitializeComponent();
      InitResource();
      lbTrialCenter.Font = WinUtils.FontTahomaBold;
      lbTrialFinished.Font = WinUtils.FontTahomaBold;
      WinUtils.FixFPU();
      lbProductName.Font = new Font("Arial", 14.25f);
      this.pbDays.Font = new Font(this.pbDays.Font.FontFamily, 10F, FontStyle.Bold);
      this.ActiveControl = null;

      lbCopyright.Text = SR.Copyright;

      // load logo from internal resource
      Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Images.App.bmp");
      if ((imgStream != null))
      {
        try
        {
          Bitmap bitmap = (Bitmap)Image.FromStream(imgStream);
          // The colour of the top-left pixel is taken as the background and made transparent.
          bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
          pictureBox.Image = bitmap;
        }
        finally
        {
          imgStream.Close();
        }
      }
      lbProductName.Text = ProductTitle;
      lbOrder.AutoSize = true;
      // The link spans the whole label text, and its LinkData carries OrderLink, which
      // OnLink_Clicked opens.
      lbOrder.Links.Add(0, lbOrder.Text.Length, OrderLink);
      // Recentres the autosized label using integer division. For example, a Width of 432 and a
      // label width of 200 give Left = 216 - 100 = 116.
      lbOrder.Left = Convert.ToInt32(Width / 2 - lbOrder.Width / 2);
      lbFeedBack.Links.Add(0, lbFeedBack.Text.Length, FeedBackLink);
      nClose = 0;
      // Six ticks of 600 ms end the countdown, matching the limit checked in timerClose_Tick.
      timerClose.Interval = 600;
      lbSeconds.Text = String.Format(sCountdown, 6);

      pbDays.Properties.Maximum = TrialPeriod;
      IFormatProvider provider = new TrialFormatter();
      // The bar shows days used. For example, TrialPeriod 30 and DaysLeft 10 give a position of 20
      // out of 30.
      pbDays.Position = TrialPeriod-DaysLeft;
      // The same custom formatter supplies the bar's title text in both display and edit modes.
      pbDays.Properties.DisplayFormat.FormatType = FormatType.Custom;
      pbDays.Properties.DisplayFormat.Format = provider;
      pbDays.Properties.EditFormat.FormatType = FormatType.Custom;
      pbDays.Properties.EditFormat.Format = provider;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Frees the logo bitmap that the constructor created from the resource stream.
        if (this.pictureBox.Image != null)
          ((IDisposable)this.pictureBox.Image).Dispose();
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btClose = new System.Windows.Forms.Button();
      this.lbProductName = new System.Windows.Forms.Label();
      this.lbOrder = new System.Windows.Forms.LinkLabel();
      this.timerClose = new System.Windows.Forms.Timer(this.components);
      this.lbSeconds = new System.Windows.Forms.Label();
      this.lbFeedBack = new System.Windows.Forms.LinkLabel();
      this.lbCopyright = new System.Windows.Forms.Label();
      this.lbTrialLeft = new System.Windows.Forms.Label();
      this.lbTrialCenter = new System.Windows.Forms.Label();
      this.lbTrialRight = new System.Windows.Forms.Label();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.lbBottomLine = new System.Windows.Forms.Label();
      this.lbTrialFinished = new System.Windows.Forms.Label();
      this.pbDays = new DevExpress.XtraEditors.ProgressBarControl();
      ((System.ComponentModel.ISupportInitialize)(this.pbDays.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // btClose
      // 
      this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btClose.Location = new System.Drawing.Point(176, 165);
      this.btClose.Name = "btClose";
      this.btClose.Size = new System.Drawing.Size(75, 25);
      this.btClose.TabIndex = 0;
      this.btClose.TabStop = false;
      this.btClose.Click += new System.EventHandler(this.btClose_Click);
      // 
      // lbProductName
      // 
      this.lbProductName.Location = new System.Drawing.Point(61, 16);
      this.lbProductName.Name = "lbProductName";
      this.lbProductName.Size = new System.Drawing.Size(304, 22);
      this.lbProductName.TabIndex = 1;
      this.lbProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lbOrder
      // 
      this.lbOrder.AutoSize = true;
      this.lbOrder.Location = new System.Drawing.Point(81, 111);
      this.lbOrder.Name = "lbOrder";
      this.lbOrder.Size = new System.Drawing.Size(264, 14);
      this.lbOrder.TabStop = false;
      this.lbOrder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lbOrder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLink_Clicked);
      this.lbOrder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      // 
      // timerClose
      // 
      this.timerClose.Interval = 1;
      this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
      // 
      // lbSeconds
      // 
      this.lbSeconds.AutoSize = true;
      this.lbSeconds.BackColor = System.Drawing.SystemColors.Control;
      this.lbSeconds.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbSeconds.Location = new System.Drawing.Point(260, 172);
      this.lbSeconds.Name = "lbSeconds";
      this.lbSeconds.Size = new System.Drawing.Size(67, 14);
      this.lbSeconds.TabIndex = 2;
      this.lbSeconds.Visible = false;
      // 
      // lbFeedBack
      // 
      this.lbFeedBack.Location = new System.Drawing.Point(81, 128);
      this.lbFeedBack.Name = "lbFeedBack";
      this.lbFeedBack.Size = new System.Drawing.Size(264, 14);
      this.lbFeedBack.TabStop = false;
      this.lbFeedBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lbFeedBack.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.lbFeedBack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLink_Clicked);
      // 
      // lbCopyright
      // 
      this.lbCopyright.AutoSize = true;
      this.lbCopyright.Location = new System.Drawing.Point(74, 44);
      this.lbCopyright.Name = "lbCopyright";
      this.lbCopyright.Size = new System.Drawing.Size(0, 14);
      this.lbCopyright.TabIndex = 5;
      // 
      // lbTrialLeft
      // 
      this.lbTrialLeft.AutoSize = true;
      this.lbTrialLeft.Location = new System.Drawing.Point(102, 64);
      this.lbTrialLeft.Name = "lbTrialLeft";
      this.lbTrialLeft.Size = new System.Drawing.Size(73, 14);
      this.lbTrialLeft.TabIndex = 6;
      // 
      // lbTrialCenter
      // 
      this.lbTrialCenter.AutoSize = true;
      this.lbTrialCenter.ForeColor = System.Drawing.Color.Red;
      this.lbTrialCenter.Location = new System.Drawing.Point(174, 64);
      this.lbTrialCenter.Name = "lbTrialCenter";
      this.lbTrialCenter.Size = new System.Drawing.Size(72, 14);
      this.lbTrialCenter.TabIndex = 22;
      // 
      // lbTrialRight
      // 
      this.lbTrialRight.AutoSize = true;
      this.lbTrialRight.Location = new System.Drawing.Point(246, 64);
      this.lbTrialRight.Name = "lbTrialRight";
      this.lbTrialRight.Size = new System.Drawing.Size(79, 14);
      this.lbTrialRight.TabIndex = 23;
      // 
      // pictureBox
      // 
      this.pictureBox.Location = new System.Drawing.Point(16, 16);
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.Size = new System.Drawing.Size(48, 48);
      this.pictureBox.TabIndex = 24;
      this.pictureBox.TabStop = false;
      // 
      // lbBottomLine
      // 
      this.lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbBottomLine.Location = new System.Drawing.Point(9, 149);
      this.lbBottomLine.Name = "lbBottomLine";
      this.lbBottomLine.Size = new System.Drawing.Size(408, 2);
      this.lbBottomLine.TabIndex = 25;
      // 
      // lbTrialFinished
      // 
      this.lbTrialFinished.ForeColor = System.Drawing.Color.Red;
      this.lbTrialFinished.Location = new System.Drawing.Point(82, 77);
      this.lbTrialFinished.Name = "lbTrialFinished";
      this.lbTrialFinished.Size = new System.Drawing.Size(250, 14);
      this.lbTrialFinished.TabIndex = 26;
      this.lbTrialFinished.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      this.lbTrialFinished.Visible = false;
      // 
      // pbDays
      // 
      this.pbDays.Location = new System.Drawing.Point(50, 84);
      this.pbDays.Name = "pbDays";
      this.pbDays.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.pbDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.pbDays.Properties.LookAndFeel.UseWindowsXPTheme = false;
      this.pbDays.Properties.Minimum = 0;
      this.pbDays.Properties.StartColor = Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
      this.pbDays.Properties.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(90)))), ((int)(((byte)(0)))));
      this.pbDays.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
      this.pbDays.Properties.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
      this.pbDays.Properties.Appearance.Options.UseBackColor = true;
      this.pbDays.Properties.Appearance.Options.UseForeColor = true;
      this.pbDays.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
      this.pbDays.Properties.ShowTitle = true;
      this.pbDays.Properties.ReadOnly = true;
      this.pbDays.Size = new System.Drawing.Size(326, 24);
      this.pbDays.TabIndex = 27;
      this.pbDays.TabStop = false;
      // 
      // TrialForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(426, 205);
      this.Controls.Add(this.lbBottomLine);
      this.Controls.Add(this.pictureBox);
      this.Controls.Add(this.lbTrialRight);
      this.Controls.Add(this.lbTrialCenter);
      this.Controls.Add(this.lbTrialLeft);
      this.Controls.Add(this.lbOrder);
      this.Controls.Add(this.lbSeconds);
      this.Controls.Add(this.lbTrialFinished);
      this.Controls.Add(this.lbCopyright);
      this.Controls.Add(this.lbFeedBack);
      this.Controls.Add(this.lbProductName);
      this.Controls.Add(this.pbDays);
      this.Controls.Add(this.btClose);
      this.ControlBox = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TrialForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Closing += new System.ComponentModel.CancelEventHandler(this.TrialForm_Closing);
      this.ResumeLayout(false);

    }
    #endregion

    private void InitResource()
    {
      btClose.Text = CommonRes.TrialForm_btCloseText;
      lbProductName.Text = CommonRes.TrialForm_lbProductNameText;
      lbOrder.Text = CommonRes.TrialForm_lbOrderText;
      lbSeconds.Text = CommonRes.TrialForm_lbSecondsText;
      lbFeedBack.Text = CommonRes.TrialForm_lbFeedBackText;
      lbTrialLeft.Text = CommonRes.TrialForm_lbTrialLeftText;
      lbTrialCenter.Text = CommonRes.TrialForm_lbTrialCenterText;
      lbTrialRight.Text = CommonRes.TrialForm_lbTrialRightText;
      lbTrialFinished.Text = CommonRes.TrialForm_lbTrialFinishedText;
      Text = CommonRes.TrialForm_Text;
    }

    private void btClose_Click(object sender, EventArgs e)
    {
      // The visibility of lbSeconds marks the first press, so any later clicks do nothing while
      // the countdown runs.
      if (!lbSeconds.Visible)
      {
        btClose.Enabled = false;
        lbSeconds.Visible = true;
        if (DaysLeft > 0)
          timerClose.Start();
        else
          DialogResult = DialogResult.OK;
      }
    }

    private void timerClose_Tick(object sender, EventArgs e)
    {
      nClose++;
      // nClose 1 shows 5 and each tick lowers it, until nClose 6 shows 0, stops the timer and sets
      // OK, which lets the form close.
      int seconds = 6 - nClose;
      lbSeconds.Text = String.Format(sCountdown, seconds);
      lbSeconds.Update();
      if (nClose >= 6)
      {
        timerClose.Stop();
        DialogResult = DialogResult.OK;
      }
    }

    private void TrialForm_Closing(object sender, CancelEventArgs e)
    {
      // Cancels a close from any source, such as Alt+F4, unless the countdown or the expired-trial
      // click has already set OK.
      e.Cancel = (DialogResult != DialogResult.OK);
    }

    private void OnLink_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
      e.Link.Visited = true;
    }
  }
}
