/*
 * Lets the user pick one weekday for a weekly recurrence, on top of the every-N editor from the
 * base control. Each of the seven radio buttons carries its DayOfWeek in Tag. All of them feed one
 * CheckedChanged handler, which copies the checked button's day into fDayOfWeek and raises the
 * base pattern-changed notification. The DayOfWeek setter and ClearEditor use the same path by
 * checking a button, and OnHandleCreated sizes the buttons to their captions and sets them in two
 * columns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlRecurrenceWeeklyControl : MySqlRecurrenceEveryBaseControl
	{
		private System.Windows.Forms.RadioButton rbSunday;
		private System.Windows.Forms.RadioButton rbSaturday;
		private System.Windows.Forms.RadioButton rbFriday;
		private System.Windows.Forms.RadioButton rbThursday;
		private System.Windows.Forms.RadioButton rbWednesday;
		private System.Windows.Forms.RadioButton rbMonday;
		private System.Windows.Forms.RadioButton rbTuesday;
		/// <summary>
		/// Backing value for DayOfWeek. It starts as the enum's zero value, Sunday, although no
		/// button is checked until the setter or ClearEditor runs.
		/// </summary>
		private System.DayOfWeek fDayOfWeek;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MySqlRecurrenceWeeklyControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Captions are set after InitializeComponent because the buttons only exist once it
			// has run, and OnHandleCreated later measures these texts.
			SetLanguage();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbSunday = new System.Windows.Forms.RadioButton();
			this.rbSaturday = new System.Windows.Forms.RadioButton();
			this.rbFriday = new System.Windows.Forms.RadioButton();
			this.rbThursday = new System.Windows.Forms.RadioButton();
			this.rbWednesday = new System.Windows.Forms.RadioButton();
			this.rbMonday = new System.Windows.Forms.RadioButton();
			this.rbTuesday = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// edEvery
			// 
			this.edEvery.Name = "edEvery";
			this.edEvery.Properties.Appearance.Options.UseTextOptions = true;
			this.edEvery.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edEvery.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.edEvery.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edEvery.Properties.Mask.EditMask = "d";
			this.edEvery.Size = new System.Drawing.Size(56, 20);
			// 
			// lbEvery
			// 
			this.lbEvery.Name = "lbEvery";
			// 
			// lbUnits
			// 
			this.lbUnits.Location = new System.Drawing.Point(104, 4);
			this.lbUnits.Name = "lbUnits";
			this.lbUnits.Size = new System.Drawing.Size(36, 16);
			//
			// rbSunday
			//
			this.rbSunday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSunday.Location = new System.Drawing.Point(152, 80);
			this.rbSunday.Name = "rbSunday";
			this.rbSunday.Size = new System.Drawing.Size(104, 20);
			this.rbSunday.TabIndex = 9;
			this.rbSunday.Tag = System.DayOfWeek.Sunday;
			this.rbSunday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbSaturday
			//
			this.rbSaturday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSaturday.Location = new System.Drawing.Point(152, 56);
			this.rbSaturday.Name = "rbSaturday";
			this.rbSaturday.Size = new System.Drawing.Size(104, 20);
			this.rbSaturday.TabIndex = 8;
			this.rbSaturday.Tag = System.DayOfWeek.Saturday;
			this.rbSaturday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbFriday
			//
			this.rbFriday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbFriday.Location = new System.Drawing.Point(152, 32);
			this.rbFriday.Name = "rbFriday";
			this.rbFriday.Size = new System.Drawing.Size(104, 20);
			this.rbFriday.TabIndex = 7;
			this.rbFriday.Tag = System.DayOfWeek.Friday;
			this.rbFriday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbThursday
			//
			this.rbThursday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbThursday.Location = new System.Drawing.Point(40, 104);
			this.rbThursday.Name = "rbThursday";
			this.rbThursday.Size = new System.Drawing.Size(104, 20);
			this.rbThursday.TabIndex = 6;
			this.rbThursday.Tag = System.DayOfWeek.Thursday;
			this.rbThursday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbWednesday
			//
			this.rbWednesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbWednesday.Location = new System.Drawing.Point(40, 80);
			this.rbWednesday.Name = "rbWednesday";
			this.rbWednesday.Size = new System.Drawing.Size(104, 20);
			this.rbWednesday.TabIndex = 5;
			this.rbWednesday.Tag = System.DayOfWeek.Wednesday;
			this.rbWednesday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbMonday
			//
			this.rbMonday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbMonday.Location = new System.Drawing.Point(40, 32);
			this.rbMonday.Name = "rbMonday";
			this.rbMonday.Size = new System.Drawing.Size(104, 20);
			this.rbMonday.TabIndex = 3;
			this.rbMonday.Tag = System.DayOfWeek.Monday;
			this.rbMonday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// rbTuesday
			//
			this.rbTuesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbTuesday.Location = new System.Drawing.Point(40, 56);
			this.rbTuesday.Name = "rbTuesday";
			this.rbTuesday.Size = new System.Drawing.Size(104, 20);
			this.rbTuesday.TabIndex = 4;
			this.rbTuesday.Tag = System.DayOfWeek.Tuesday;
			this.rbTuesday.CheckedChanged += new System.EventHandler(this.ValueChanged);
			//
			// MySqlRecurrenceWeeklyControl
			//
			this.Controls.Add(this.rbSunday);
			this.Controls.Add(this.rbSaturday);
			this.Controls.Add(this.rbFriday);
			this.Controls.Add(this.rbThursday);
			this.Controls.Add(this.rbWednesday);
			this.Controls.Add(this.rbMonday);
			this.Controls.Add(this.rbTuesday);
			this.Name = "MySqlRecurrenceWeeklyControl";
			this.Size = new System.Drawing.Size(280, 128);
			this.Controls.SetChildIndex(this.rbTuesday, 0);
			this.Controls.SetChildIndex(this.rbMonday, 0);
			this.Controls.SetChildIndex(this.rbWednesday, 0);
			this.Controls.SetChildIndex(this.rbThursday, 0);
			this.Controls.SetChildIndex(this.rbFriday, 0);
			this.Controls.SetChildIndex(this.rbSaturday, 0);
			this.Controls.SetChildIndex(this.rbSunday, 0);
			this.Controls.SetChildIndex(this.lbEvery, 0);
			this.Controls.SetChildIndex(this.edEvery, 0);
			this.Controls.SetChildIndex(this.lbUnits, 0);
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		
		public DayOfWeek DayOfWeek
		{
			get
			{
				return fDayOfWeek;
			}
			set
			{
				// Stored first, so the value holds even when the matching button is already
				// checked and CheckedChanged does not fire. Otherwise ValueChanged writes the same
				// day again and raises OnPatternChanged. A value outside the seven named days
				// leaves the buttons as they were.
				fDayOfWeek = value;
				
				switch (fDayOfWeek)
				{
					case DayOfWeek.Monday :
						rbMonday.Checked = true;
						break;
					case DayOfWeek.Tuesday :
						rbTuesday.Checked = true;
						break;
					case DayOfWeek.Wednesday :
						rbWednesday.Checked = true;
						break;
					case DayOfWeek.Thursday :
						rbThursday.Checked = true;
						break;
					case DayOfWeek.Friday :
						rbFriday.Checked = true;
						break;
					case DayOfWeek.Saturday :
						rbSaturday.Checked = true;
						break;
					case DayOfWeek.Sunday :
						rbSunday.Checked = true;
						break;
				}
			}
		}
		
		public override void ClearEditor()
		{
			base.ClearEditor();
			
			// Checking Monday goes through ValueChanged, so fDayOfWeek becomes Monday and a
			// pattern change is raised whenever Monday was not already checked.
			rbMonday.Checked = true;
			rbSunday.Checked = rbSaturday.Checked = rbFriday.Checked = rbThursday.Checked =
				rbWednesday.Checked = rbTuesday.Checked = false;
			
		}

		#region Language
		private void SetLanguage()
		{			
			this.lbUnits.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_lbUnitsText;
			this.rbSunday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbSundayText;
			this.rbSaturday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbSaturdayText;
			this.rbFriday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbFridayText;
			this.rbThursday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbThursdayText;
			this.rbWednesday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbWednesdayText;
			this.rbMonday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbMondayText;
			this.rbTuesday.Text = MySqlObjectEditorsRes.MySqlRecurrenceWeeklyControl_rbTuesdayText;
		}
		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			// Each width is the caption measured in Sunday's font plus 20 pixels. This is done
			// here because getting a Graphics needs the window handle.
			using (Graphics gr = Graphics.FromHwnd(Handle))
			{
				rbSunday.Width = (int)gr.MeasureString(rbSunday.Text, rbSunday.Font).Width + 20;
				rbMonday.Width = (int)gr.MeasureString(rbMonday.Text, rbSunday.Font).Width + 20;
				rbTuesday.Width = (int)gr.MeasureString(rbTuesday.Text, rbSunday.Font).Width + 20;
				rbWednesday.Width = (int)gr.MeasureString(rbWednesday.Text, rbSunday.Font).Width + 20;
				rbThursday.Width = (int)gr.MeasureString(rbThursday.Text, rbSunday.Font).Width + 20;
				rbFriday.Width = (int)gr.MeasureString(rbFriday.Text, rbSunday.Font).Width + 20;
				rbSaturday.Width = (int)gr.MeasureString(rbSaturday.Text, rbSunday.Font).Width + 20;
			}

			// The second column starts past the widest first-column button plus an 8 pixel gap.
			// For example, with Monday to Thursday at 70, 75, 95 and 80 and edEvery.Left at 40,
			// Friday to Sunday sit at 143.
			int colWidth = Math.Max(Math.Max(rbMonday.Width, rbTuesday.Width), 
				Math.Max(rbWednesday.Width, rbThursday.Width));
			rbMonday.Left = rbTuesday.Left = rbWednesday.Left = rbThursday.Left = 
				edEvery.Left;
			rbFriday.Left = rbSaturday.Left = rbSunday.Left = 
				edEvery.Left + colWidth + 8;
		}

		private void ValueChanged(object sender, System.EventArgs e)
		{
			// Checking one button unchecks its sibling, so this handler runs twice per change, and
			// the guard ignores the button being unchecked.
			if (((RadioButton)sender).Checked)
			{
				fDayOfWeek = (DayOfWeek)((Control)sender).Tag;
				
				OnPatternChanged();
			}
		}
	}
}
