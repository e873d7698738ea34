/*
 * Edits a yearly recurrence as a month chosen from a drop-down plus a day number held in the base
 * control's every-N spin edit, which here is capped at 31. The constructor fills the month list in
 * calendar order, so list index and month number differ by one. A month selection raises the base
 * pattern-changed notification.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlRecurrenceYearlyControl : MySqlRecurrenceEveryBaseControl
	{
		private DevExpress.XtraEditors.ComboBoxEdit cbMonth;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MySqlRecurrenceYearlyControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Items are added after InitializeComponent has created cbMonth, and Month relies on
			// their order.
			cbMonth.Properties.Items.Add(MySqlSR.MonthJanuary);
			cbMonth.Properties.Items.Add(MySqlSR.MonthFebruary);
			cbMonth.Properties.Items.Add(MySqlSR.MonthMarch);
			cbMonth.Properties.Items.Add(MySqlSR.MonthApril);
			cbMonth.Properties.Items.Add(MySqlSR.MonthMay);
			cbMonth.Properties.Items.Add(MySqlSR.MonthJune);
			cbMonth.Properties.Items.Add(MySqlSR.MonthJuly);
			cbMonth.Properties.Items.Add(MySqlSR.MonthAugust);
			cbMonth.Properties.Items.Add(MySqlSR.MonthSeptember);
			cbMonth.Properties.Items.Add(MySqlSR.MonthOctober);
			cbMonth.Properties.Items.Add(MySqlSR.MonthNovember);
			cbMonth.Properties.Items.Add(MySqlSR.MonthDecember);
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
			this.cbMonth = new DevExpress.XtraEditors.ComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbMonth.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbEvery
			// 
			this.lbEvery.Name = "lbEvery";
			// 
			// lbUnits
			// 
			this.lbUnits.Location = new System.Drawing.Point(248, 0);
			this.lbUnits.Name = "lbUnits";
			// 
			// edEvery
			// 
			this.edEvery.Location = new System.Drawing.Point(192, 0);
			this.edEvery.Name = "edEvery";
			this.edEvery.Properties.Appearance.Options.UseTextOptions = true;
			this.edEvery.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edEvery.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.edEvery.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edEvery.Properties.Mask.EditMask = "d";
			this.edEvery.Properties.MaxValue = 31;
			this.edEvery.TabIndex = 2;
			// 
			// cbMonth
			// 
			this.cbMonth.EditValue = "";
			this.cbMonth.Location = new System.Drawing.Point(40, 0);
			this.cbMonth.Name = "cbMonth";
			this.cbMonth.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this.cbMonth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbMonth.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.cbMonth.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbMonth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbMonth.Size = new System.Drawing.Size(136, 20);
			this.cbMonth.TabIndex = 1;
			this.cbMonth.SelectedIndexChanged += new System.EventHandler(this.cbMonth_SelectedIndexChanged);
			// 
			// MySqlRecurrenceYearlyControl
			//
			this.Controls.Add(this.cbMonth);
			this.Name = "MySqlRecurrenceYearlyControl";
			this.Size = new System.Drawing.Size(248, 20);
			this.Controls.SetChildIndex(this.cbMonth, 0);
			this.Controls.SetChildIndex(this.lbEvery, 0);
			this.Controls.SetChildIndex(this.edEvery, 0);
			this.Controls.SetChildIndex(this.lbUnits, 0);
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbMonth.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		
		public int Month
		{
			get
			{					
				// Index 0, January, maps to 1. With no selection the index is -1, which gives 0.
				return cbMonth.SelectedIndex + 1;
			}
			set
			{
				cbMonth.SelectedIndex = value - 1;
			}
		}
		
		public int Day
		{
			get
			{
				return (int)edEvery.Value;
			}
			set
			{
				edEvery.Value = value;
			}
		}
		
		public override void ClearEditor()
		{
			base.ClearEditor();
			
			// Selects January, which raises SelectedIndexChanged and so OnPatternChanged if the
			// index changed.
			cbMonth.SelectedIndex = 0;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			// Replaces the designer positions, placing month and day left to right after the label
			// with 8 pixel gaps.
			cbMonth.Left = lbEvery.Left + lbEvery.Width + 8;
			edEvery.Left = cbMonth.Left + cbMonth.Width + 8;
		}

		private void cbMonth_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnPatternChanged();
		}
	}
}
