/*
 * A WinForms user control that gathers a schedule in three group boxes. The recurrence box has
 * five radio buttons, each of which reveals its own editor. The start box chooses between starting
 * immediately and starting at a set time. The end box chooses between no end, ending after a delay
 * and ending at a time. The constructor builds and labels the controls and shows the editor for
 * the checked option. When the handle is created, the radio buttons are sized from their text and
 * the editors are lined up beside them. Widths are then stretched again on every resize.
 */
namespace JallaRel.DbTools.DbObjects.MySql {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	internal class MySqlEventRecurrenceControl : System.Windows.Forms.UserControl {
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.GroupBox gbRecurrence;
		public System.Windows.Forms.RadioButton rbYearly;
		public System.Windows.Forms.RadioButton rbMonthly;
		public System.Windows.Forms.RadioButton rbWeekly;
		public System.Windows.Forms.RadioButton rbDaily;
		public System.Windows.Forms.GroupBox gbStarts;
		public System.Windows.Forms.RadioButton rbStartsAt;
		public System.Windows.Forms.RadioButton rbStartsImmediately;
		public System.Windows.Forms.GroupBox gbEnds;
		public System.Windows.Forms.RadioButton rbEndsAt;
		public System.Windows.Forms.RadioButton rbEndsNoDate;
		public System.Windows.Forms.RadioButton rbEndsAfter;
		public System.Windows.Forms.RadioButton rbCustomInterval;
		private System.Windows.Forms.Label lbRecurrenceSeparator;
		private System.Windows.Forms.Panel pnRecurrenceInterval;
		private System.Windows.Forms.Label lbEvery;
		/// <summary>
		/// Width of the widest of the five recurrence radio buttons, set in OnHandleCreated and
		/// used there to place the separator line.
		/// </summary>
		private int _intervalLabelWidth;
		/// <summary>
		/// Width of the widest start or end radio button, which fixes the shared left edge of the
		/// time and delay editors.
		/// </summary>
		private int _startsRadioButtonsWidth;
		public MySqlCustomIntervalControl edCustomInterval;
		public DevExpress.XtraEditors.ButtonEdit edDelayInterval;
		public MySqlRecurrenceDailyControl mySqlRecurrenceDaily;
		public MySqlRecurrenceWeeklyControl mySqlRecurrenceWeekly;
		public MySqlRecurrenceMonthlyControl mySqlRecurrenceMonthly;
		public MySqlRecurrenceYearlyControl mySqlRecurrenceYearly;
		public MySqlSetTimeControl mySqlSetTimeStarts;
		public MySqlSetTimeControl mySqlSetTimeEnds;

		/// <summary>
		/// The designer leaves every recurrence editor visible, so without the final call all five
		/// would show at once. rbCustomInterval is passed because the designer checks it, so the
		/// handler's Checked guard lets the call through.
		/// </summary>
		public MySqlEventRecurrenceControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Localized resources
			LocalizeForm();

			// Show only the panel that belongs to the initially checked recurrence option
			RecurrenceIntervalCheckedChanged(rbCustomInterval, System.EventArgs.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The null check skips layout when a resize arrives before InitializeComponent has created
		/// the group boxes.
		/// </summary>
		protected override void OnResize(System.EventArgs e) {
			base.OnResize(e);

			if (gbRecurrence != null) {
				SetChildPanelsSize();
			}
		}

		/// <summary>
		/// Widths come from the localized text plus 20 pixels, and every button is measured with
		/// rbCustomInterval's font. Example: if the widest text is 70.6 pixels, the cast gives 70
		/// and the width is 90. The separator then sits at 16 + 90 + 8 = 114, and the editors start
		/// at 114 + 2 + 8 = 124.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e) {
			base.OnHandleCreated(e);

			// estimate size for forms elements
			Graphics g = Graphics.FromHwnd(this.Handle);
			rbCustomInterval.Width = (int)g.MeasureString(rbCustomInterval.Text, rbCustomInterval.Font).Width + 20;
			rbDaily.Width = (int)g.MeasureString(rbDaily.Text, rbCustomInterval.Font).Width + 20;
			rbWeekly.Width = (int)g.MeasureString(rbWeekly.Text, rbCustomInterval.Font).Width + 20;
			rbMonthly.Width = (int)g.MeasureString(rbMonthly.Text, rbCustomInterval.Font).Width + 20;
			rbYearly.Width = (int)g.MeasureString(rbYearly.Text, rbCustomInterval.Font).Width + 20;

			rbStartsImmediately.Width = (int)g.MeasureString(rbStartsImmediately.Text, rbCustomInterval.Font).Width + 20;
			rbStartsAt.Width = (int)g.MeasureString(rbStartsAt.Text, rbCustomInterval.Font).Width + 20;

			rbEndsNoDate.Width = (int)g.MeasureString(rbEndsNoDate.Text, rbCustomInterval.Font).Width + 20;
			rbEndsAfter.Width = (int)g.MeasureString(rbEndsAfter.Text, rbCustomInterval.Font).Width + 20;
			rbEndsAt.Width = (int)g.MeasureString(rbEndsAt.Text, rbCustomInterval.Font).Width + 20;
			g.Dispose();
			g = null;		

			_intervalLabelWidth = Math.Max(Math.Max(Math.Max(rbCustomInterval.Width, rbDaily.Width), Math.Max(rbWeekly.Width, rbMonthly.Width)), rbYearly.Width);
			lbRecurrenceSeparator.Left = rbCustomInterval.Left + _intervalLabelWidth + 8;
			// All five recurrence editors get the same position and overlap, relying on only one
			// being visible at a time.
			pnRecurrenceInterval.Left = mySqlRecurrenceDaily.Left = mySqlRecurrenceWeekly.Left = mySqlRecurrenceMonthly.Left = mySqlRecurrenceYearly.Left = lbRecurrenceSeparator.Left + lbRecurrenceSeparator.Width + 8;
			pnRecurrenceInterval.Top = mySqlRecurrenceDaily.Top = mySqlRecurrenceWeekly.Top = mySqlRecurrenceMonthly.Top = mySqlRecurrenceYearly.Top = 24;
			_startsRadioButtonsWidth = Math.Max(Math.Max(Math.Max(rbStartsImmediately.Width, rbStartsAt.Width), Math.Max(rbEndsNoDate.Width, rbEndsAfter.Width)), rbEndsAt.Width);
			mySqlSetTimeStarts.Left = mySqlSetTimeEnds.Left = edDelayInterval.Left = rbStartsImmediately.Left + _startsRadioButtonsWidth + 8;
			// lbEvery is AutoSize, so its width follows the localized text and the interval editor
			// moves with it.
			edCustomInterval.Left = lbEvery.Left + lbEvery.Width + 8;

			// Must run after the Left values above are set, because the widths are derived from
			// them.
			SetChildPanelsSize();
		}

		/// <summary>
		/// The group boxes get about 62% of the control width, with a floor of 400. Example: Width
		/// 592 gives 592 / 2.62 * 1.62 = 366, which is raised to 400, so the boxes are 384. Width
		/// 1000 gives 618, so the boxes are 602.
		/// </summary>
		private void SetChildPanelsSize() {
			int width = (int)(this.Width / 2.62 * 1.62);
			if (width < 400) {
				width = 400;
			}

			gbRecurrence.Width = gbStarts.Width = gbEnds.Width = width - 16;
			mySqlSetTimeStarts.Width = mySqlSetTimeEnds.Width = edDelayInterval.Width = gbRecurrence.Width - mySqlSetTimeStarts.Left - 8;

			pnRecurrenceInterval.Width = mySqlRecurrenceDaily.Width = mySqlRecurrenceWeekly.Width = mySqlRecurrenceMonthly.Width = mySqlRecurrenceYearly.Width = gbRecurrence.Width - pnRecurrenceInterval.Left - 8;
			// The editors fill the recurrence box below their top of 24 with an 8 pixel margin,
			// e.g. 184 - 24 - 8 = 152.
			pnRecurrenceInterval.Height = mySqlRecurrenceDaily.Height = mySqlRecurrenceWeekly.Height = mySqlRecurrenceMonthly.Height = mySqlRecurrenceYearly.Height = gbRecurrence.Height - pnRecurrenceInterval.Top - 8;
			// No right margin is subtracted here, unlike the other widths.
			edCustomInterval.Width = pnRecurrenceInterval.Width - edCustomInterval.Left;
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gbRecurrence = new System.Windows.Forms.GroupBox();
			this.mySqlRecurrenceYearly = new MySqlRecurrenceYearlyControl();
			this.mySqlRecurrenceMonthly = new MySqlRecurrenceMonthlyControl();
			this.pnRecurrenceInterval = new System.Windows.Forms.Panel();
			this.edCustomInterval = new MySqlCustomIntervalControl();
			this.lbEvery = new System.Windows.Forms.Label();
			this.mySqlRecurrenceDaily = new MySqlRecurrenceDailyControl();
			this.lbRecurrenceSeparator = new System.Windows.Forms.Label();
			this.rbYearly = new System.Windows.Forms.RadioButton();
			this.rbMonthly = new System.Windows.Forms.RadioButton();
			this.rbWeekly = new System.Windows.Forms.RadioButton();
			this.rbDaily = new System.Windows.Forms.RadioButton();
			this.rbCustomInterval = new System.Windows.Forms.RadioButton();
			this.mySqlRecurrenceWeekly = new MySqlRecurrenceWeeklyControl();
			this.gbStarts = new System.Windows.Forms.GroupBox();
			this.mySqlSetTimeStarts = new MySqlSetTimeControl();
			this.rbStartsAt = new System.Windows.Forms.RadioButton();
			this.rbStartsImmediately = new System.Windows.Forms.RadioButton();
			this.gbEnds = new System.Windows.Forms.GroupBox();
			this.edDelayInterval = new DevExpress.XtraEditors.ButtonEdit();
			this.mySqlSetTimeEnds = new MySqlSetTimeControl();
			this.rbEndsAt = new System.Windows.Forms.RadioButton();
			this.rbEndsNoDate = new System.Windows.Forms.RadioButton();
			this.rbEndsAfter = new System.Windows.Forms.RadioButton();
			this.gbRecurrence.SuspendLayout();
			this.pnRecurrenceInterval.SuspendLayout();
			this.gbStarts.SuspendLayout();
			this.gbEnds.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edDelayInterval.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// gbRecurrence
			// 
			this.gbRecurrence.Controls.Add(this.mySqlRecurrenceYearly);
			this.gbRecurrence.Controls.Add(this.mySqlRecurrenceMonthly);
			this.gbRecurrence.Controls.Add(this.pnRecurrenceInterval);
			this.gbRecurrence.Controls.Add(this.mySqlRecurrenceDaily);
			this.gbRecurrence.Controls.Add(this.lbRecurrenceSeparator);
			this.gbRecurrence.Controls.Add(this.rbYearly);
			this.gbRecurrence.Controls.Add(this.rbMonthly);
			this.gbRecurrence.Controls.Add(this.rbWeekly);
			this.gbRecurrence.Controls.Add(this.rbDaily);
			this.gbRecurrence.Controls.Add(this.rbCustomInterval);
			this.gbRecurrence.Controls.Add(this.mySqlRecurrenceWeekly);
			this.gbRecurrence.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbRecurrence.Location = new System.Drawing.Point(16, 112);
			this.gbRecurrence.Name = "gbRecurrence";
			this.gbRecurrence.Size = new System.Drawing.Size(560, 184);
			this.gbRecurrence.TabIndex = 201;
			this.gbRecurrence.TabStop = false;
			// 
			// mySqlRecurrenceYearly
			// 
			this.mySqlRecurrenceYearly.Day = 0;
			this.mySqlRecurrenceYearly.Interval = "0";
			this.mySqlRecurrenceYearly.Location = new System.Drawing.Point(128, 120);
			this.mySqlRecurrenceYearly.Month = -1;
			this.mySqlRecurrenceYearly.Name = "mySqlRecurrenceYearly";
			this.mySqlRecurrenceYearly.Size = new System.Drawing.Size(248, 20);
			this.mySqlRecurrenceYearly.TabIndex = 28;
			// 
			// mySqlRecurrenceMonthly
			// 
			this.mySqlRecurrenceMonthly.Day = 0;
			this.mySqlRecurrenceMonthly.Interval = "0";
			this.mySqlRecurrenceMonthly.Location = new System.Drawing.Point(128, 88);
			this.mySqlRecurrenceMonthly.Name = "mySqlRecurrenceMonthly";
			this.mySqlRecurrenceMonthly.Size = new System.Drawing.Size(232, 20);
			this.mySqlRecurrenceMonthly.TabIndex = 27;
			// 
			// pnRecurrenceInterval
			// 
			this.pnRecurrenceInterval.Controls.Add(this.edCustomInterval);
			this.pnRecurrenceInterval.Controls.Add(this.lbEvery);
			this.pnRecurrenceInterval.Location = new System.Drawing.Point(128, 24);
			this.pnRecurrenceInterval.Name = "pnRecurrenceInterval";
			this.pnRecurrenceInterval.Size = new System.Drawing.Size(296, 24);
			this.pnRecurrenceInterval.TabIndex = 208;
			// 
			// edCustomInterval
			// 
			this.edCustomInterval.Format = MySqlDateTimeFormats.DAY;
			this.edCustomInterval.Interval = "0";
			this.edCustomInterval.Location = new System.Drawing.Point(48, 0);
			this.edCustomInterval.Name = "edCustomInterval";
			this.edCustomInterval.ShowHeaders = false;
			this.edCustomInterval.Size = new System.Drawing.Size(232, 36);
			this.edCustomInterval.TabIndex = 210;
			// 
			// lbEvery
			// 
			this.lbEvery.AutoSize = true;
			this.lbEvery.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbEvery.Location = new System.Drawing.Point(0, 4);
			this.lbEvery.Name = "lbEvery";
			this.lbEvery.Size = new System.Drawing.Size(33, 16);
			this.lbEvery.TabIndex = 209;
			// 
			// mySqlRecurrenceDaily
			// 
			this.mySqlRecurrenceDaily.Interval = "0";
			this.mySqlRecurrenceDaily.Location = new System.Drawing.Point(132, 56);
			this.mySqlRecurrenceDaily.Name = "mySqlRecurrenceDaily";
			this.mySqlRecurrenceDaily.Size = new System.Drawing.Size(208, 20);
			this.mySqlRecurrenceDaily.TabIndex = 26;
			// 
			// lbRecurrenceSeparator
			// 
			this.lbRecurrenceSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbRecurrenceSeparator.Location = new System.Drawing.Point(120, 16);
			this.lbRecurrenceSeparator.Name = "lbRecurrenceSeparator";
			this.lbRecurrenceSeparator.Size = new System.Drawing.Size(2, 160);
			this.lbRecurrenceSeparator.TabIndex = 207;
			// 
			// rbYearly
			// 
			this.rbYearly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbYearly.Location = new System.Drawing.Point(16, 120);
			this.rbYearly.Name = "rbYearly";
			this.rbYearly.Size = new System.Drawing.Size(88, 20);
			this.rbYearly.TabIndex = 205;
			this.rbYearly.CheckedChanged += new System.EventHandler(this.RecurrenceIntervalCheckedChanged);
			// 
			// rbMonthly
			// 
			this.rbMonthly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbMonthly.Location = new System.Drawing.Point(16, 88);
			this.rbMonthly.Name = "rbMonthly";
			this.rbMonthly.Size = new System.Drawing.Size(88, 20);
			this.rbMonthly.TabIndex = 204;
			this.rbMonthly.CheckedChanged += new System.EventHandler(this.RecurrenceIntervalCheckedChanged);
			// 
			// rbWeekly
			// 
			this.rbWeekly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbWeekly.Location = new System.Drawing.Point(16, 56);
			this.rbWeekly.Name = "rbWeekly";
			this.rbWeekly.Size = new System.Drawing.Size(96, 20);
			this.rbWeekly.TabIndex = 203;
			this.rbWeekly.CheckedChanged += new System.EventHandler(this.RecurrenceIntervalCheckedChanged);
			// 
			// rbDaily
			// 
			this.rbDaily.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbDaily.Location = new System.Drawing.Point(16, 24);
			this.rbDaily.Name = "rbDaily";
			this.rbDaily.Size = new System.Drawing.Size(96, 20);
			this.rbDaily.TabIndex = 202;
			this.rbDaily.CheckedChanged += new System.EventHandler(this.RecurrenceIntervalCheckedChanged);
			// 
			// rbCustomInterval
			// 
			this.rbCustomInterval.Checked = true;
			this.rbCustomInterval.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCustomInterval.Location = new System.Drawing.Point(16, 152);
			this.rbCustomInterval.Name = "rbCustomInterval";
			this.rbCustomInterval.Size = new System.Drawing.Size(88, 20);
			this.rbCustomInterval.TabIndex = 206;
			this.rbCustomInterval.TabStop = true;
			this.rbCustomInterval.CheckedChanged += new System.EventHandler(this.RecurrenceIntervalCheckedChanged);
			// 
			// mySqlRecurrenceWeekly
			// 
			this.mySqlRecurrenceWeekly.DayOfWeek = DayOfWeek.Sunday;
			this.mySqlRecurrenceWeekly.Interval = "0";
			this.mySqlRecurrenceWeekly.Location = new System.Drawing.Point(264, 24);
			this.mySqlRecurrenceWeekly.Name = "mySqlRecurrenceWeekly";
			this.mySqlRecurrenceWeekly.Size = new System.Drawing.Size(280, 98);
			this.mySqlRecurrenceWeekly.TabIndex = 25;
			// 
			// gbStarts
			// 
			this.gbStarts.Controls.Add(this.mySqlSetTimeStarts);
			this.gbStarts.Controls.Add(this.rbStartsAt);
			this.gbStarts.Controls.Add(this.rbStartsImmediately);
			this.gbStarts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbStarts.Location = new System.Drawing.Point(16, 16);
			this.gbStarts.Name = "gbStarts";
			this.gbStarts.Size = new System.Drawing.Size(560, 88);
			this.gbStarts.TabIndex = 101;
			this.gbStarts.TabStop = false;
			// 
			// mySqlSetTimeStarts
			// 
			this.mySqlSetTimeStarts.DateTime = new System.DateTime(1, 1, 1, 9, 0, 0, 0);
			this.mySqlSetTimeStarts.Enabled = false;
			this.mySqlSetTimeStarts.Location = new System.Drawing.Point(128, 56);
			this.mySqlSetTimeStarts.Name = "mySqlSetTimeStarts";
			this.mySqlSetTimeStarts.TabIndex = 103;
			// 
			// rbStartsAt
			// 
			this.rbStartsAt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbStartsAt.Location = new System.Drawing.Point(16, 56);
			this.rbStartsAt.Name = "rbStartsAt";
			this.rbStartsAt.Size = new System.Drawing.Size(104, 20);
			this.rbStartsAt.TabIndex = 102;
			this.rbStartsAt.CheckedChanged += new System.EventHandler(this.StartsRadioButtonsCheckedChanged);
			// 
			// rbStartsImmediately
			// 
			this.rbStartsImmediately.Checked = true;
			this.rbStartsImmediately.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbStartsImmediately.Location = new System.Drawing.Point(16, 24);
			this.rbStartsImmediately.Name = "rbStartsImmediately";
			this.rbStartsImmediately.Size = new System.Drawing.Size(104, 20);
			this.rbStartsImmediately.TabIndex = 101;
			this.rbStartsImmediately.TabStop = true;
			this.rbStartsImmediately.CheckedChanged += new System.EventHandler(this.StartsRadioButtonsCheckedChanged);
			// 
			// gbEnds
			// 
			this.gbEnds.Controls.Add(this.edDelayInterval);
			this.gbEnds.Controls.Add(this.mySqlSetTimeEnds);
			this.gbEnds.Controls.Add(this.rbEndsAt);
			this.gbEnds.Controls.Add(this.rbEndsNoDate);
			this.gbEnds.Controls.Add(this.rbEndsAfter);
			this.gbEnds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbEnds.Location = new System.Drawing.Point(16, 304);
			this.gbEnds.Name = "gbEnds";
			this.gbEnds.Size = new System.Drawing.Size(560, 120);
			this.gbEnds.TabIndex = 301;
			this.gbEnds.TabStop = false;
			// 
			// edDelayInterval
			// 
			this.edDelayInterval.EditValue = "";
			this.edDelayInterval.Enabled = false;
			this.edDelayInterval.Location = new System.Drawing.Point(128, 56);
			this.edDelayInterval.Name = "edDelayInterval";
			this.edDelayInterval.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edDelayInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edDelayInterval.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edDelayInterval.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edDelayInterval.Properties.ReadOnly = true;
			this.edDelayInterval.Size = new System.Drawing.Size(424, 20);
			this.edDelayInterval.TabIndex = 305;
			// 
			// mySqlSetTimeEnds
			// 
			this.mySqlSetTimeEnds.DateTime = new System.DateTime(1, 1, 1, 9, 0, 0, 0);
			this.mySqlSetTimeEnds.Enabled = false;
			this.mySqlSetTimeEnds.Location = new System.Drawing.Point(128, 88);
			this.mySqlSetTimeEnds.Name = "mySqlSetTimeEnds";
			this.mySqlSetTimeEnds.TabIndex = 306;
			// 
			// rbEndsAt
			// 
			this.rbEndsAt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbEndsAt.Location = new System.Drawing.Point(16, 88);
			this.rbEndsAt.Name = "rbEndsAt";
			this.rbEndsAt.Size = new System.Drawing.Size(104, 20);
			this.rbEndsAt.TabIndex = 304;
			this.rbEndsAt.CheckedChanged += new System.EventHandler(this.EndsRadioButtonsCheckedChanged);
			// 
			// rbEndsNoDate
			// 
			this.rbEndsNoDate.Checked = true;
			this.rbEndsNoDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbEndsNoDate.Location = new System.Drawing.Point(16, 24);
			this.rbEndsNoDate.Name = "rbEndsNoDate";
			this.rbEndsNoDate.Size = new System.Drawing.Size(104, 20);
			this.rbEndsNoDate.TabIndex = 302;
			this.rbEndsNoDate.TabStop = true;
			this.rbEndsNoDate.CheckedChanged += new System.EventHandler(this.EndsRadioButtonsCheckedChanged);
			// 
			// rbEndsAfter
			// 
			this.rbEndsAfter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbEndsAfter.Location = new System.Drawing.Point(16, 56);
			this.rbEndsAfter.Name = "rbEndsAfter";
			this.rbEndsAfter.Size = new System.Drawing.Size(104, 20);
			this.rbEndsAfter.TabIndex = 303;
			this.rbEndsAfter.CheckedChanged += new System.EventHandler(this.EndsRadioButtonsCheckedChanged);
			// 
			// MySqlEventRecurrenceControl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.gbEnds);
			this.Controls.Add(this.gbStarts);
			this.Controls.Add(this.gbRecurrence);
			this.Name = "MySqlEventRecurrenceControl";
			this.Size = new System.Drawing.Size(592, 440);
			this.gbRecurrence.ResumeLayout(false);
			this.pnRecurrenceInterval.ResumeLayout(false);
			this.gbStarts.ResumeLayout(false);
			this.gbEnds.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.edDelayInterval.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Has to run before the handle exists, since OnHandleCreated measures these texts to size
		/// the radio buttons.
		/// </summary>
		private void LocalizeForm() {
			gbRecurrence.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_gbRecurrenceText;
			lbEvery.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_lbEveryText;
			rbYearly.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbYearlyText;
			rbMonthly.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbMonthlyText;
			rbWeekly.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbWeeklyText;
			rbDaily.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbDailyText;
			rbCustomInterval.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbCustomIntervalText;

			gbStarts.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_gbStartsText;
			rbStartsAt.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbStartsAtText;
			rbStartsImmediately.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbStartsImmediatelyText;

			gbEnds.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_gbEndsText;
			rbEndsAt.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbEndsAtText;
			rbEndsNoDate.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbEndsNoDateText;
			rbEndsAfter.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlEventRecurrenceControl_rbEndsAfterText;
		}

		#region Event Handlers

		/// <summary>
		/// CheckedChanged fires for both the button losing and the button gaining the check. The
		/// guard acts only for the newly checked one, then sets all five editors from the current
		/// states so exactly one is shown.
		/// </summary>
		private void RecurrenceIntervalCheckedChanged(object sender, System.EventArgs e) {
			RadioButton radioButton = sender as RadioButton;
			if ((radioButton != null) && radioButton.Checked) {
				pnRecurrenceInterval.Visible = rbCustomInterval.Checked;
				mySqlRecurrenceDaily.Visible = rbDaily.Checked;
				mySqlRecurrenceWeekly.Visible = rbWeekly.Checked;
				mySqlRecurrenceMonthly.Visible = rbMonthly.Checked;
				mySqlRecurrenceYearly.Visible = rbYearly.Checked;
			}
		}

		/// <summary>
		/// The start time editor is enabled only while "starts at" is checked.
		/// </summary>
		private void StartsRadioButtonsCheckedChanged(object sender, System.EventArgs e) {
			RadioButton radioButton = sender as RadioButton;
			if ((radioButton != null) && radioButton.Checked) {
				mySqlSetTimeStarts.Enabled = rbStartsAt.Checked;
			}
		}

		/// <summary>
		/// "No date" disables both end editors. The other two options each enable just their own
		/// editor.
		/// </summary>
		private void EndsRadioButtonsCheckedChanged(object sender, System.EventArgs e) {
			RadioButton radioButton = sender as RadioButton;
			if ((radioButton != null) && radioButton.Checked) {
				mySqlSetTimeEnds.Enabled = rbEndsAt.Checked;
				edDelayInterval.Enabled = rbEndsAfter.Checked;
			}
		}

		#endregion
	}
}
