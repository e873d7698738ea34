/*
 * Modal trial reminder whose content comes from static fields, which the constructor reads and so
 * must be set before it runs. ShowIfDaysBelow shows the form when DaysLeft is at or below a
 * threshold, switches to the finished layout at zero days, and throws OperationAbortedException
 * after the form closes in that case. The close button starts a countdown before the dialog
 * returns OK, and the Closing handler cancels any close while DialogResult is not OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

internal class TrialForm : SizeableDialog
{
  private const int CloseDelaySeconds = 6;

  public new static string ProductName;
  public static string OrderUrl;
  public static string FeedbackUrl;
  public static int TrialDays = 60;
  /// <summary>
  /// The bar shows days used: with TrialDays 60 and DaysLeft 45, its position is 15.
  /// </summary>
  public static int DaysLeft = 0;
  public static readonly string DaysLeftFormat = "{0} of {1} days left.";
  private static readonly string SecondsFormat = "Closing after {0} seconds.";

  private Button btClose;
  private Label lbProductName;
  private System.Windows.Forms.Timer closeTimer;
  private IContainer components;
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
  private ProgressBarControl pbDays;
  private int tickCount;

  public static void ShowTrialReminder()
  {
    // The reminder appears once 14 or fewer days remain.
    ShowIfDaysBelow(14);
  }

  public static void ShowIfDaysBelow(int days)
  {
    if (DaysLeft <= days)
    {
      TrialForm form = new TrialForm();
      if (DaysLeft == 0)
      {
        form.lbTrialCenter.Visible = false;
        form.lbTrialLeft.Visible = false;
        form.lbTrialRight.Visible = false;
        form.lbTrialFinished.Visible = true;
        form.pbDays.Visible = false;
      }
      form.ShowDialog();
      form.Dispose();
      // At zero days the caller's operation is aborted after the form is disposed.
      if (DaysLeft == 0)
        throw new OperationAbortedException();
    }
  }

  public TrialForm()
  {
    InitializeComponent();
    LocalizeComponent();
    lbTrialCenter.Font = WinUtils.FontTahomaBold;
    lbTrialFinished.Font = WinUtils.FontTahomaBold;
    WinUtils.FixFPU();
    lbProductName.Font = new Font("Arial", 14.25f);
    pbDays.Font = new Font(pbDays.Font.FontFamily, 10f, FontStyle.Bold);
    ActiveControl = null;
    lbCopyright.Text = ResourceStrings2.adc();

    // Loads the embedded application image and makes its top-left pixel's colour transparent; if
    // the resource is missing, the picture stays empty.
    Stream stream = typeof(TrialForm).Assembly.GetManifestResourceStream("Images.App.bmp");
    if (stream != null)
    {
      try
      {
        Bitmap bitmap = (Bitmap)Image.FromStream(stream);
        bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
        pictureBox.Image = bitmap;
      }
      finally
      {
        stream.Close();
      }
    }

    // Overwrites the text set by LocalizeComponent.
    lbProductName.Text = ProductName;
    lbOrder.AutoSize = true;
    // The link data holds the URL that link_LinkClicked opens.
    lbOrder.Links.Add(0, lbOrder.Text.Length, OrderUrl);
    lbOrder.Left = Width / 2 - lbOrder.Width / 2;
    lbFeedBack.Links.Add(0, lbFeedBack.Text.Length, FeedbackUrl);
    tickCount = 0;
    // Overrides the designer value of 1; with 600 ms ticks, six "seconds" take about 3.6 s.
    closeTimer.Interval = 600;
    lbSeconds.Text = string.Format(SecondsFormat, CloseDelaySeconds);
    pbDays.Properties.Maximum = TrialDays;
    IFormatProvider formatProvider = new CustomFormatProvider();
    pbDays.Position = TrialDays - DaysLeft;
    pbDays.Properties.DisplayFormat.FormatType = FormatType.Custom;
    pbDays.Properties.DisplayFormat.Format = formatProvider;
    pbDays.Properties.EditFormat.FormatType = FormatType.Custom;
    pbDays.Properties.EditFormat.Format = formatProvider;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      // Disposes the bitmap created in the constructor.
      if (pictureBox.Image != null)
        pictureBox.Image.Dispose();
      if (components != null)
        components.Dispose();
    }
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    components = new Container();
    btClose = new Button();
    lbProductName = new Label();
    lbOrder = new LinkLabel();
    closeTimer = new System.Windows.Forms.Timer(components);
    lbSeconds = new Label();
    lbFeedBack = new LinkLabel();
    lbCopyright = new Label();
    lbTrialLeft = new Label();
    lbTrialCenter = new Label();
    lbTrialRight = new Label();
    pictureBox = new PictureBox();
    lbBottomLine = new Label();
    lbTrialFinished = new Label();
    pbDays = new ProgressBarControl();
    ((ISupportInitialize)pbDays.Properties).BeginInit();
    SuspendLayout();
    // 
    // btClose
    // 
    btClose.FlatStyle = FlatStyle.System;
    btClose.Location = new Point(176, 165);
    btClose.Name = "btClose";
    btClose.Size = new Size(75, 25);
    btClose.TabIndex = 0;
    btClose.TabStop = false;
    btClose.Click += new EventHandler(btClose_Click);
    // 
    // lbProductName
    // 
    lbProductName.Location = new Point(61, 16);
    lbProductName.Name = "lbProductName";
    lbProductName.Size = new Size(304, 22);
    lbProductName.TabIndex = 1;
    lbProductName.TextAlign = ContentAlignment.MiddleCenter;
    // 
    // lbOrder
    // 
    lbOrder.AutoSize = true;
    lbOrder.Location = new Point(81, 111);
    lbOrder.Name = "lbOrder";
    lbOrder.Size = new Size(264, 14);
    lbOrder.TabStop = false;
    lbOrder.TextAlign = ContentAlignment.MiddleCenter;
    lbOrder.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
    lbOrder.LinkBehavior = LinkBehavior.HoverUnderline;
    // 
    // closeTimer
    // 
    closeTimer.Interval = 1;
    closeTimer.Tick += new EventHandler(closeTimer_Tick);
    // 
    // lbSeconds
    // 
    lbSeconds.AutoSize = true;
    lbSeconds.BackColor = SystemColors.Control;
    lbSeconds.ForeColor = SystemColors.ControlText;
    lbSeconds.Location = new Point(260, 172);
    lbSeconds.Name = "lbSeconds";
    lbSeconds.Size = new Size(67, 14);
    lbSeconds.TabIndex = 2;
    lbSeconds.Visible = false;
    // 
    // lbFeedBack
    // 
    lbFeedBack.Location = new Point(81, 128);
    lbFeedBack.Name = "lbFeedBack";
    lbFeedBack.Size = new Size(264, 14);
    lbFeedBack.TabStop = false;
    lbFeedBack.TextAlign = ContentAlignment.MiddleCenter;
    lbFeedBack.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
    lbFeedBack.LinkBehavior = LinkBehavior.HoverUnderline;
    // 
    // lbCopyright
    // 
    lbCopyright.AutoSize = true;
    lbCopyright.Location = new Point(74, 44);
    lbCopyright.Name = "lbCopyright";
    lbCopyright.Size = new Size(0, 14);
    lbCopyright.TabIndex = 5;
    // 
    // lbTrialLeft
    // 
    lbTrialLeft.AutoSize = true;
    lbTrialLeft.Location = new Point(102, 64);
    lbTrialLeft.Name = "lbTrialLeft";
    lbTrialLeft.Size = new Size(73, 14);
    lbTrialLeft.TabIndex = 6;
    // 
    // lbTrialCenter
    // 
    lbTrialCenter.AutoSize = true;
    lbTrialCenter.ForeColor = Color.Red;
    lbTrialCenter.Location = new Point(174, 64);
    lbTrialCenter.Name = "lbTrialCenter";
    lbTrialCenter.Size = new Size(72, 14);
    lbTrialCenter.TabIndex = 22;
    // 
    // lbTrialRight
    // 
    lbTrialRight.AutoSize = true;
    lbTrialRight.Location = new Point(246, 64);
    lbTrialRight.Name = "lbTrialRight";
    lbTrialRight.Size = new Size(79, 14);
    lbTrialRight.TabIndex = 23;
    // 
    // pictureBox
    // 
    pictureBox.Location = new Point(16, 16);
    pictureBox.Name = "pictureBox";
    pictureBox.Size = new Size(48, 48);
    pictureBox.TabIndex = 24;
    pictureBox.TabStop = false;
    // 
    // lbBottomLine
    // 
    lbBottomLine.BorderStyle = BorderStyle.Fixed3D;
    lbBottomLine.Location = new Point(9, 149);
    lbBottomLine.Name = "lbBottomLine";
    lbBottomLine.Size = new Size(408, 2);
    lbBottomLine.TabIndex = 25;
    // 
    // lbTrialFinished
    // 
    lbTrialFinished.ForeColor = Color.Red;
    lbTrialFinished.Location = new Point(82, 77);
    lbTrialFinished.Name = "lbTrialFinished";
    lbTrialFinished.Size = new Size(250, 14);
    lbTrialFinished.TabIndex = 26;
    lbTrialFinished.TextAlign = ContentAlignment.TopCenter;
    lbTrialFinished.Visible = false;
    // 
    // pbDays
    // 
    pbDays.Location = new Point(50, 84);
    pbDays.Name = "pbDays";
    pbDays.Properties.Minimum = 0;
    pbDays.Size = new Size(326, 24);
    pbDays.TabIndex = 27;
    pbDays.TabStop = false;
    pbDays.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
    pbDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
    pbDays.Properties.LookAndFeel.UseWindowsXPTheme = false;
    pbDays.Properties.StartColor = Color.FromArgb(120, 255, 0);
    pbDays.Properties.EndColor = Color.FromArgb(255, 90, 0);
    pbDays.Properties.Appearance.BackColor = SystemColors.Window;
    pbDays.Properties.Appearance.ForeColor = SystemColors.WindowText;
    pbDays.Properties.Appearance.Options.UseBackColor = true;
    pbDays.Properties.Appearance.Options.UseForeColor = true;
    pbDays.Properties.ProgressViewStyle = ProgressViewStyle.Broken;
    pbDays.Properties.ShowTitle = true;
    pbDays.Properties.ReadOnly = true;
    // 
    // TrialForm
    // 
    AutoScaleBaseSize = new Size(5, 14);
    ClientSize = new Size(426, 205);
    ControlBox = false;
    Controls.AddRange(new Control[] {
      lbBottomLine,
      pictureBox,
      lbTrialRight,
      lbTrialCenter,
      lbTrialLeft,
      lbOrder,
      lbSeconds,
      lbTrialFinished,
      lbCopyright,
      lbFeedBack,
      lbProductName,
      pbDays,
      btClose});
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "TrialForm";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterScreen;
    Closing += new CancelEventHandler(TrialForm_Closing);
    ResumeLayout(false);
  }

  private void LocalizeComponent()
  {
    btClose.Text = AboutTexts.j();
    lbProductName.Text = AboutTexts.g();
    lbOrder.Text = AboutTexts.h();
    lbSeconds.Text = AboutTexts.f();
    lbFeedBack.Text = AboutTexts.i();
    lbTrialLeft.Text = AboutTexts.c();
    lbTrialCenter.Text = AboutTexts.e();
    lbTrialRight.Text = AboutTexts.b();
    lbTrialFinished.Text = AboutTexts.d();
    Text = AboutTexts.a();
  }

  /// <summary>
  /// Acts only on the first click, since the button is then disabled; with days left it starts the
  /// countdown, and at zero days it closes at once.
  /// </summary>
  private void btClose_Click(object sender, EventArgs e)
  {
    if (!lbSeconds.Visible)
    {
      btClose.Enabled = false;
      lbSeconds.Visible = true;
      if (DaysLeft > 0)
      {
        closeTimer.Start();
        return;
      }
      DialogResult = DialogResult.OK;
    }
  }

  private void closeTimer_Tick(object sender, EventArgs e)
  {
    tickCount++;
    int secondsLeft = CloseDelaySeconds - tickCount;
    // After the first tick the label reads "Closing after 5 seconds.".
    lbSeconds.Text = string.Format(SecondsFormat, secondsLeft);
    lbSeconds.Update();
    if (tickCount >= CloseDelaySeconds)
    {
      closeTimer.Stop();
      DialogResult = DialogResult.OK;
    }
  }

  private void TrialForm_Closing(object sender, CancelEventArgs e)
  {
    // Only an OK result lets the form close, so other close requests are refused until the
    // countdown ends or the trial is over.
    e.Cancel = DialogResult != DialogResult.OK;
  }

  private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
  {
    MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
    e.Link.Visited = true;
  }
}
