/*
 * Shows a modal dialog with the remaining trial days on a progress bar, plus order and feedback
 * links; the static fields must be set before Show is called. Show opens the dialog only when
 * DaysLeft is at or below a threshold. When DaysLeft is 0 it shows the finished message instead of
 * the day counters, and throws OperationAbortedException once the dialog closes. The Closing
 * handler rejects any close until DialogResult is OK. Only the Close button sets that result: it
 * does so at once for an expired trial, or after a timer countdown otherwise.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Summary description for TrialForm.
	/// </summary>
	internal class TrialForm : SizeableDialog
	{
		/// <summary>
		/// The countdown is this many timer ticks of 600 ms each, about 3.6 s in total.
		/// </summary>
		private const int SECONDS_TO_WAIT = 6;

		private int fSecCount;
		public static int TrialPeriod = 30;
		public static int DaysLeft = 0;
		public static readonly string TrialDaysLeftText = "{0} of {1} days left.";
		public static string ProductTitle;
		public static string OrderLink;
		public static string FeedBackLink;
		private static readonly string SecondLeftText = "Closing after {0} seconds.";

		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Label lbProductName;
		private System.Windows.Forms.Timer timerWait;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbSeconds;
		private System.Windows.Forms.LinkLabel lbFeedBack;
		private System.Windows.Forms.Label lbCopyright;
		private System.Windows.Forms.Label lbTrialLeft;
		private System.Windows.Forms.LinkLabel lbOrder;
		private System.Windows.Forms.Label lbTrialCenter;
		private System.Windows.Forms.Label lbTrialRight;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lbBottomLine;
		private System.Windows.Forms.Label lbTrialFinished;
		private DevExpress.XtraEditors.ProgressBarControl pbDays;

		public static void Show()
		{
			Show(14);
		}

		/// <summary>
		/// With threshold 14: DaysLeft 20 shows nothing, DaysLeft 5 shows the normal layout, and
		/// DaysLeft 0 shows the finished layout and then throws. A negative DaysLeft shows the
		/// normal layout and does not throw.
		/// </summary>
		public static void Show(int showThreshold)
		{
			if (DaysLeft <= showThreshold)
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
				// The exception is raised after Dispose, so callers can use it to stop without
				// leaking the form.
				if (DaysLeft == 0)
					throw new OperationAbortedException();
			}
		}

		public TrialForm()
		{

			InitializeComponent();
			SetResString();

			lbTrialCenter.Font = WinUtils.FontTahomaBold;
			lbTrialFinished.Font = WinUtils.FontTahomaBold;

			WinUtils.FixFPU();

			lbProductName.Font = new Font("Arial", 14.25F);
			pbDays.Font = new Font(pbDays.Font.FontFamily, 10F, FontStyle.Bold);

			ActiveControl = null;

			lbCopyright.Text = SR.Copyright;

			// If the resource is missing, the picture stays empty. The top-left pixel colour
			// becomes transparent. The stream is closed even when decoding fails.
			System.IO.Stream ostream = typeof(TrialForm).Assembly.GetManifestResourceStream("Images.App.bmp");
			if (ostream != null)
			{
				try
				{
					Bitmap bmp = (Bitmap)Image.FromStream(ostream);
					bmp.MakeTransparent(bmp.GetPixel(0, 0));
					pictureBox.Image = bmp;
				}
				finally
				{
					ostream.Close();
				}
			}

			lbProductName.Text = TrialForm.ProductTitle;
			lbOrder.AutoSize = true;
			// The link spans the whole text and carries the URL as LinkData, which
			// lbLabelLink_LinkClicked reads back. AutoSize is set first so the centring below uses
			// the width of the text.
			lbOrder.Links.Add(0, lbOrder.Text.Length, TrialForm.OrderLink);
			lbOrder.Left = Convert.ToInt32(Width / 2 - lbOrder.Width / 2);
			lbFeedBack.Links.Add(0, lbFeedBack.Text.Length, TrialForm.FeedBackLink);

			fSecCount = 0;
			timerWait.Interval = 600;
			lbSeconds.Text = string.Format(SecondLeftText, SECONDS_TO_WAIT);

			pbDays.Properties.Maximum = TrialPeriod;
			IFormatProvider f = new TrialFormatter();
			// The bar counts days used: TrialPeriod 30 with DaysLeft 12 gives position 18 of 30.
			pbDays.Position = TrialPeriod - DaysLeft;
			pbDays.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			pbDays.Properties.DisplayFormat.Format = f;
			pbDays.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			pbDays.Properties.EditFormat.Format = f;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The picture's bitmap was created in the constructor rather than by the designer,
				// so it is disposed here explicitly.
				if (pictureBox.Image != null)
					pictureBox.Image.Dispose();
				if (components != null)
					components.Dispose();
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
			components = new System.ComponentModel.Container();
			btClose = new System.Windows.Forms.Button();
			lbProductName = new System.Windows.Forms.Label();
			lbOrder = new System.Windows.Forms.LinkLabel();
			timerWait = new System.Windows.Forms.Timer(this.components);
			lbSeconds = new System.Windows.Forms.Label();
			lbFeedBack = new System.Windows.Forms.LinkLabel();
			lbCopyright = new System.Windows.Forms.Label();
			lbTrialLeft = new System.Windows.Forms.Label();
			lbTrialCenter = new System.Windows.Forms.Label();
			lbTrialRight = new System.Windows.Forms.Label();
			pictureBox = new System.Windows.Forms.PictureBox();
			lbBottomLine = new System.Windows.Forms.Label();
			lbTrialFinished = new System.Windows.Forms.Label();
			pbDays = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.pbDays.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// btClose
			// 
			btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btClose.Location = new System.Drawing.Point(176, 165);
			btClose.Name = "btClose";
			btClose.Size = new System.Drawing.Size(75, 25);
			btClose.TabIndex = 0;
			btClose.TabStop = false;
			btClose.Click += new System.EventHandler(btClose_Click);
			// 
			// lbProductName
			// 
			lbProductName.Location = new System.Drawing.Point(61, 16);
			lbProductName.Name = "lbProductName";
			lbProductName.Size = new System.Drawing.Size(304, 22);
			lbProductName.TabIndex = 1;
			lbProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbOrder
			// 
			lbOrder.AutoSize = true;
			lbOrder.Location = new System.Drawing.Point(81, 111);
			lbOrder.Name = "lbOrder";
			lbOrder.Size = new System.Drawing.Size(264, 14);
			lbOrder.TabStop = false;
			lbOrder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lbOrder.LinkClicked += new LinkLabelLinkClickedEventHandler(lbLabelLink_LinkClicked);
			lbOrder.LinkBehavior = LinkBehavior.HoverUnderline;
			// 
			// timerWait
			// 
			timerWait.Interval = 1;
			timerWait.Tick += new System.EventHandler(timerWait_Tick);
			// 
			// lbSeconds
			// 
			lbSeconds.AutoSize = true;
			lbSeconds.BackColor = System.Drawing.SystemColors.Control;
			lbSeconds.ForeColor = System.Drawing.SystemColors.ControlText;
			lbSeconds.Location = new System.Drawing.Point(260, 172);
			lbSeconds.Name = "lbSeconds";
			lbSeconds.Size = new System.Drawing.Size(67, 14);
			lbSeconds.TabIndex = 2;
			lbSeconds.Visible = false;
			// 
			// lbFeedBack
			// 
			lbFeedBack.Location = new System.Drawing.Point(81, 128);
			lbFeedBack.Name = "lbFeedBack";
			lbFeedBack.Size = new System.Drawing.Size(264, 14);
			lbFeedBack.TabStop = false;
			lbFeedBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lbFeedBack.LinkClicked += new LinkLabelLinkClickedEventHandler(lbLabelLink_LinkClicked);
			lbFeedBack.LinkBehavior = LinkBehavior.HoverUnderline;
			// 
			// lbCopyright
			// 
			lbCopyright.AutoSize = true;
			lbCopyright.Location = new System.Drawing.Point(74, 44);
			lbCopyright.Name = "lbCopyright";
			lbCopyright.Size = new System.Drawing.Size(0, 14);
			lbCopyright.TabIndex = 5;
			// 
			// lbTrialLeft
			// 
			lbTrialLeft.AutoSize = true;
			lbTrialLeft.Location = new System.Drawing.Point(102, 64);
			lbTrialLeft.Name = "lbTrialLeft";
			lbTrialLeft.Size = new System.Drawing.Size(73, 14);
			lbTrialLeft.TabIndex = 6;
			// 
			// lbTrialCenter
			// 
			lbTrialCenter.AutoSize = true;
			lbTrialCenter.ForeColor = System.Drawing.Color.Red;
			lbTrialCenter.Location = new System.Drawing.Point(174, 64);
			lbTrialCenter.Name = "lbTrialCenter";
			lbTrialCenter.Size = new System.Drawing.Size(72, 14);
			lbTrialCenter.TabIndex = 22;
			// 
			// lbTrialRight
			// 
			lbTrialRight.AutoSize = true;
			lbTrialRight.Location = new System.Drawing.Point(246, 64);
			lbTrialRight.Name = "lbTrialRight";
			lbTrialRight.Size = new System.Drawing.Size(79, 14);
			lbTrialRight.TabIndex = 23;
			// 
			// pictureBox
			// 
			pictureBox.Location = new System.Drawing.Point(16, 16);
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new System.Drawing.Size(48, 48);
			pictureBox.TabIndex = 24;
			pictureBox.TabStop = false;
			// 
			// lbBottomLine
			// 
			lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			lbBottomLine.Location = new System.Drawing.Point(9, 149);
			lbBottomLine.Name = "lbBottomLine";
			lbBottomLine.Size = new System.Drawing.Size(408, 2);
			lbBottomLine.TabIndex = 25;
			// 
			// lbTrialFinished
			// 
			lbTrialFinished.ForeColor = System.Drawing.Color.Red;
			lbTrialFinished.Location = new System.Drawing.Point(82, 77);
			lbTrialFinished.Name = "lbTrialFinished";
			lbTrialFinished.Size = new System.Drawing.Size(250, 14);
			lbTrialFinished.TabIndex = 26;
			lbTrialFinished.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			lbTrialFinished.Visible = false;
			// 
			// pbDays
			// 
			pbDays.Location = new System.Drawing.Point(50, 84);
			pbDays.Name = "pbDays";
			this.pbDays.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.pbDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.pbDays.Properties.LookAndFeel.UseWindowsXPTheme = false;
			this.pbDays.Properties.Minimum = 0;
			pbDays.Properties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			pbDays.Properties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(90)))), ((int)(((byte)(0)))));
			this.pbDays.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
			this.pbDays.Properties.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.pbDays.Properties.Appearance.Options.UseBackColor = true;
			this.pbDays.Properties.Appearance.Options.UseForeColor = true;
			this.pbDays.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.pbDays.Properties.ShowTitle = true;
			this.pbDays.Properties.ReadOnly = true;
			pbDays.Size = new System.Drawing.Size(326, 24);
			pbDays.TabIndex = 27;
			pbDays.TabStop = false;
			// 
			// TrialForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			ClientSize = new System.Drawing.Size(426, 205);
			ControlBox = false;
			Controls.Add(lbBottomLine);
			Controls.Add(pictureBox);
			Controls.Add(lbTrialRight);
			Controls.Add(lbTrialCenter);
			Controls.Add(lbTrialLeft);
			Controls.Add(lbOrder);
			Controls.Add(lbSeconds);
			Controls.Add(lbTrialFinished);
			Controls.Add(lbCopyright);
			Controls.Add(lbFeedBack);
			Controls.Add(lbProductName);
			Controls.Add(pbDays);
			Controls.Add(btClose);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "TrialForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TrialForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void SetResString()
		{
			btClose.Text = CommonRes.CommonRes.TrialForm_btCloseText;
			lbProductName.Text = CommonRes.CommonRes.TrialForm_lbProductNameText;
			lbOrder.Text = CommonRes.CommonRes.TrialForm_lbOrderText;
			lbSeconds.Text = CommonRes.CommonRes.TrialForm_lbSecondsText;
			lbFeedBack.Text = CommonRes.CommonRes.TrialForm_lbFeedBackText;
			lbTrialLeft.Text = CommonRes.CommonRes.TrialForm_lbTrialLeftText;
			lbTrialCenter.Text = CommonRes.CommonRes.TrialForm_lbTrialCenterText;
			lbTrialRight.Text = CommonRes.CommonRes.TrialForm_lbTrialRightText;
			lbTrialFinished.Text = CommonRes.CommonRes.TrialForm_lbTrialFinishedText;
			this.Text = CommonRes.CommonRes.TrialForm_Text;
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
			// A visible seconds label means the countdown has already begun, so later clicks are
			// ignored.
			if (!lbSeconds.Visible)
			{
				btClose.Enabled = false;
				lbSeconds.Visible = true;
				if (DaysLeft > 0)
					timerWait.Start();
				else
					DialogResult = DialogResult.OK;
			}
		}

		private void timerWait_Tick(object sender, System.EventArgs e)
		{
			fSecCount++;
			// The first tick shows "Closing after 5 seconds."; the sixth shows 0, stops the timer
			// and sets DialogResult to OK.
			int sec_left = SECONDS_TO_WAIT - fSecCount;
			lbSeconds.Text = string.Format(SecondLeftText, sec_left);
			lbSeconds.Update();
			if (fSecCount >= SECONDS_TO_WAIT)
			{
				timerWait.Stop();
				DialogResult = DialogResult.OK;
			}
		}

		private void TrialForm_Closing(object sender, CancelEventArgs e)
		{
			// DialogResult is set to OK only by the Close button or the timer, so every other
			// attempt to close is cancelled.
			e.Cancel = DialogResult != DialogResult.OK;
		}

		private void lbLabelLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// LinkData holds the URL string added in the constructor for whichever label was
			// clicked.
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
			e.Link.Visited = true;
		}
	}
}
