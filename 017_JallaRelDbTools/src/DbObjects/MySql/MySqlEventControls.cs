/*
 * Two recurrence-pattern editors for MySQL events, both built on a base control that supplies the
 * "every" spin editor (edEvery) and the lbEvery and lbUnits labels. The daily control only
 * restyles the inherited editor and sets its unit text. The monthly control caps edEvery at 12 and
 * adds a whole-number day-of-month editor bounded to 1–31, exposed as Day. ClearEditor resets that
 * day to 1, and any change to it raises the base pattern-changed notification. In both controls,
 * localized texts are applied right after InitializeComponent, and the monthly control positions
 * its controls left to right once its handle exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbTypes.MySql;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.DbObjects.MySql
{
    internal class MySqlRecurrenceDailyControl : MySqlRecurrenceEveryBaseControl
    {
        private System.ComponentModel.Container components = null;

        public MySqlRecurrenceDailyControl()
		{
			InitializeComponent();
            InitLocalizable();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() 
        {
            ((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).BeginInit();
            this.edEvery.Name = "edEvery";
            this.edEvery.Properties.Appearance.Options.UseTextOptions = true;
            this.edEvery.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.edEvery.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edEvery.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edEvery.Properties.Mask.EditMask = "d";
            this.edEvery.Size = new System.Drawing.Size(56, 20);
            this.lbEvery.Name = "lbEvery";
            this.lbUnits.Location = new System.Drawing.Point(104, 4);
            this.lbUnits.Name = "lbUnits";
            this.lbUnits.Size = new System.Drawing.Size(28, 16);
            this.Name = "MySqlRecurrenceDailyControl";
            ((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).EndInit();

        }

        private void InitLocalizable()
        {
            lbUnits.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlRecurrenceDailyControl_lbUnitsText;
        }
    }

    internal class MySqlRecurrenceMonthlyControl : MySqlRecurrenceEveryBaseControl
    {
        private System.ComponentModel.Container components = null;
        private SpinEdit edDay;
        private Label lbDay;

        public MySqlRecurrenceMonthlyControl()
        {
            InitializeComponent();
            InitLocalizable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public int Day
        {
            // The spin editor holds a decimal, so it is cast to int. IsFloatValue false and the
            // 1–31 bounds keep it a whole day number.
            get { return (int)edDay.Value; }
            set { edDay.Value = value; }
        }

        public override void ClearEditor()
        {
            base.ClearEditor();
            // Resets to 1, the minimum allowed day and the designer's initial EditValue.
            edDay.Value = 1;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Each control starts 8 px right of the previous one's right edge. For example,
            // edEvery at Left 40 with Width 56 puts lbUnits at 104. This is computed when the
            // handle is created, after the constructor has set the localized texts.
            lbUnits.Left = edEvery.Left + edEvery.Width + 8;
            edDay.Left = lbUnits.Left + lbUnits.Width + 8;

            lbDay.Left = edDay.Left + edDay.Width + 8;
        }

        private void InitializeComponent()
        {
            this.edDay = new DevExpress.XtraEditors.SpinEdit();
            this.lbDay = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edDay.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbEvery
            // 
            this.lbEvery.Name = "lbEvery";
            // 
            // lbUnits
            // 
            this.lbUnits.Name = "lbUnits";
            // 
            // edEvery
            // 
            this.edEvery.Name = "edEvery";
            this.edEvery.Properties.Appearance.Options.UseTextOptions = true;
            this.edEvery.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.edEvery.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edEvery.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edEvery.Properties.Mask.EditMask = "d";
            this.edEvery.Properties.MaxValue = new decimal(new int[] {
                                                                         12,
                                                                         0,
                                                                         0,
                                                                         0});
            // 
            // edDay
            // 
            this.edDay.EditValue = new decimal(new int[] {
                                                             1,
                                                             0,
                                                             0,
                                                             0});
            this.edDay.Location = new System.Drawing.Point(168, 0);
            this.edDay.Name = "edDay";
            this.edDay.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.edDay.Properties.Appearance.Options.UseTextOptions = true;
            this.edDay.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.edDay.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.edDay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edDay.Properties.IsFloatValue = false;
            this.edDay.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edDay.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edDay.Properties.Mask.EditMask = "d";
            this.edDay.Properties.MaxValue = new decimal(new int[] {
                                                                       31,
                                                                       0,
                                                                       0,
                                                                       0});
            this.edDay.Properties.MinValue = new decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.edDay.Size = new System.Drawing.Size(56, 20);
            this.edDay.TabIndex = 29;
            this.edDay.ValueChanged += new System.EventHandler(this.edDay_ValueChanged);
            // 
            // lbDay
            // 
            this.lbDay.AutoSize = true;
            this.lbDay.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDay.Location = new System.Drawing.Point(240, 4);
            this.lbDay.Name = "lbDay";
            this.lbDay.Size = new System.Drawing.Size(0, 16);
            this.lbDay.TabIndex = 30;
            // 
            // MySqlRecurrenceMonthlyControl
            // 
            this.Controls.Add(this.lbDay);
            this.Controls.Add(this.edDay);
            this.Name = "MySqlRecurrenceMonthlyControl";
            this.Size = new System.Drawing.Size(264, 20);
            this.Controls.SetChildIndex(this.lbEvery, 0);
            this.Controls.SetChildIndex(this.edEvery, 0);
            this.Controls.SetChildIndex(this.lbUnits, 0);
            this.Controls.SetChildIndex(this.edDay, 0);
            this.Controls.SetChildIndex(this.lbDay, 0);
            ((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edDay.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private void InitLocalizable()
        {
            lbUnits.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlRecurrenceMonthlyControl_lbUnitsText;
            lbDay.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlRecurrenceMonthlyControl_lbDayText;
        }

        private void edDay_ValueChanged(object sender, EventArgs e)
        {
            // A new day is a new pattern, so it is reported through the same base notification as
            // the other pattern changes.
            OnPatternChanged();
        }
    }
}
