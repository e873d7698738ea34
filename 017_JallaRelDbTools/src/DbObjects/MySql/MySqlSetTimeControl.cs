/*
 * Edits one DateTime as a date editor beside a time combo that lists half-hour steps and also
 * accepts typed text. The DateTime getter parses the combo text and adds its time of day to the
 * date part of the date editor. The setter writes both editors under the valueChanging flag, so
 * their change events do not raise DateTimeChanged. User edits reach subscribers through the date
 * editor's value change or the combo's validation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlSetTimeControl : System.Windows.Forms.UserControl
	{
		private DevExpress.XtraEditors.ComboBoxEdit cbTime;
		private DevExpress.XtraEditors.DateEdit edDate;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.EventHandler onDateTimeChanged;
		/// <summary>
		/// True only while the DateTime setter is writing the editors.
		/// </summary>
		private bool valueChanging = false;


		public MySqlSetTimeControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.cbTime = new DevExpress.XtraEditors.ComboBoxEdit();
			this.edDate = new DevExpress.XtraEditors.DateEdit();
			((System.ComponentModel.ISupportInitialize)(this.cbTime.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edDate.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbTime
			// 
			this.cbTime.EditValue = "09:00";
			this.cbTime.Location = new System.Drawing.Point(112, 0);
			this.cbTime.Name = "cbTime";
			this.cbTime.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this.cbTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbTime.Properties.Items.AddRange(new object[] {
																   "00:00",
																   "00:30",
																   "01:00",
																   "01:30",
																   "02:00",
																   "02:30",
																   "03:00",
																   "03:30",
																   "04:00",
																   "04:30",
																   "05:00",
																   "05:30",
																   "06:00",
																   "06:30",
																   "07:00",
																   "07:30",
																   "08:00",
																   "08:30",
																   "09:00",
																   "09:30",
																   "10:00",
																   "10:30",
																   "11:00",
																   "11:30",
																   "12:00",
																   "12:30",
																   "13:00",
																   "13:30",
																   "14:00",
																   "14:30",
																   "15:00",
																   "15:30",
																   "16:00",
																   "16:30",
																   "17:00",
																   "17:30",
																   "18:00",
																   "18:30",
																   "19:00",
																   "19:30",
																   "20:00",
																   "20:30",
																   "21:00",
																   "21:30",
																   "22:00",
																   "22:30",
																   "23:00",
																   "23:30"});
			this.cbTime.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.cbTime.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbTime.Properties.ValidateOnEnterKey = true;
			this.cbTime.Size = new System.Drawing.Size(104, 20);
			this.cbTime.TabIndex = 1;
			this.cbTime.Validated += new EventHandler(this.cbTime_Validated);
			// 
			// edDate
			// 
			this.edDate.DateTime = new System.DateTime(1, 1, 1, 0, 0, 0, 0);
			this.edDate.Location = new System.Drawing.Point(0, 0);
			this.edDate.Name = "edDate";
			this.edDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.edDate.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this.edDate.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.edDate.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edDate.TabIndex = 0;
			this.edDate.EditValueChanged += new EventHandler(this.edDate_EditValueChanged);
			// 
			// MySqlSetTimeControl
			// 
			this.Controls.Add(this.edDate);
			this.Controls.Add(this.cbTime);
			this.Name = "MySqlSetTimeControl";
			this.Size = new System.Drawing.Size(216, 20);
			((System.ComponentModel.ISupportInitialize)(this.cbTime.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edDate.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		private void edDate_EditValueChanged(object sender, EventArgs e)
		{
			if (!valueChanging)
				OnDateTimeChange();
		}

		private void cbTime_Validated(object sender, EventArgs e)
		{
			if (!valueChanging)
				OnDateTimeChange();
		}
		
		private void OnDateTimeChange()
		{
			if (onDateTimeChanged != null)
				onDateTimeChanged(this, EventArgs.Empty);
		}
		
		public DateTime DateTime
		{
			get
			{
				DateTime dt;
				try
				{
					// On a parse failure the combo gets focus, if it can and does not have it
					// already. The error is then rethrown wrapped in DbToolsException.
					dt = DateTime.Parse((string)cbTime.EditValue, TimeFormatter.Instance);
				}
				catch (Exception ex)
				{
					if (!cbTime.Focused && cbTime.CanFocus)
						cbTime.Focus();
					throw new DbToolsException(MySqlSR.TimeIncorrect, ex);
				}
				DateTime date = edDate.DateTime;
				date = date.Date;
				// Only the time of day of the parsed value is used, so a combo text of 14:30 adds
				// 14.5 hours to midnight of the chosen day.
				dt = new DateTime(date.Ticks + dt.TimeOfDay.Ticks);
				return dt;
			}
			set
			{
				valueChanging = true;
				try
				{
					edDate.DateTime = value;
					// Values with zero seconds use the short time format, others the full one.
					cbTime.EditValue = value.Second == 0 ? value.ToString(TimeFormatter.ShortTimeFormat) : value.ToString(TimeFormatter.TimeFormat);
				}
				finally
				{
					valueChanging = false;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// Skips layout until the editors exist. Each editor gets half the width less 4 pixels,
			// so at 216 wide both are 104 and the combo starts at 112.
			if (this.edDate != null)
			{
				Height = Math.Max(edDate.Height, cbTime.Height);
				int w = (Width / 2);
				edDate.Width = cbTime.Width = w - 4;
				cbTime.Left = w + 4;
			}
		}

		public event EventHandler DateTimeChanged
		{
			add
			{
				onDateTimeChanged += value;
			}
			remove
			{
				onDateTimeChanged -= value;
			}
		}
	}
}
