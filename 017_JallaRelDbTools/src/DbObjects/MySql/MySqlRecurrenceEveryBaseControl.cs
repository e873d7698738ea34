/*
 * A user control that shows a label, an integer spin editor limited to 1 through Int32.MaxValue,
 * and a units label. Every ValueChanged of the editor is passed on as PatternChanged, and Interval
 * reads and writes the editor's text. Once the window handle exists, the editor and units label
 * are moved to sit 8 pixels after the control before them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
#region Add your DevExpress using statements here
using DevExpress.XtraEditors;
#endregion
namespace JallaRel.DbTools.DbObjects.MySql {
	internal class MySqlRecurrenceEveryBaseControl :UserControl {
		public MySqlRecurrenceEveryBaseControl() {
			InitializeComponent();
			InitLocalization();
		}

		// raised when the recurrence interval changes
		public event EventHandler PatternChanged;

		protected Label lbEvery;
		protected Label lbUnits;
		protected SpinEdit edEvery;
		private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		private void InitializeComponent(){
			this.lbUnits = new System.Windows.Forms.Label();
			this.edEvery = new DevExpress.XtraEditors.SpinEdit();
			this.lbEvery = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbUnits
			// 
			this.lbUnits.AutoSize = true;
			this.lbUnits.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUnits.Location = new System.Drawing.Point(168, 4);
			this.lbUnits.Name = "lbUnits";
			this.lbUnits.Size = new System.Drawing.Size(0, 16);
			this.lbUnits.TabIndex = 28;
			this.lbUnits.Tag = "2";
			// 
			// edEvery
			// 
			this.edEvery.EditValue = new decimal(new int[] {
															   1,
															   0,
															   0,
															   0});
			this.edEvery.Location = new System.Drawing.Point(56, 0);
			this.edEvery.Name = "edEvery";
			this.edEvery.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this.edEvery.Properties.Appearance.Options.UseTextOptions = true;
			this.edEvery.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edEvery.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edEvery.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edEvery.Properties.IsFloatValue = false;
			this.edEvery.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edEvery.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edEvery.Properties.Mask.EditMask = "d";
			this.edEvery.Properties.MaxValue = new decimal(new int[] {
																		 2147483647,
																		 0,
																		 0,
																		 0});
			this.edEvery.Properties.MinValue = new decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.edEvery.Size = new System.Drawing.Size(56, 20);
			this.edEvery.TabIndex = 1;
			this.edEvery.ValueChanged += new EventHandler(_EditorValueChanged);
			// 
			// lbEvery
			// 
			this.lbEvery.AutoSize = true;
			this.lbEvery.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbEvery.Location = new System.Drawing.Point(0, 4);
			this.lbEvery.Name = "lbEvery";
			this.lbEvery.Size = new System.Drawing.Size(0, 16);
			this.lbEvery.TabIndex = 0;
			// 
			// MySqlRecurrenceEveryBaseControl
			// 
			this.Controls.Add(this.lbUnits);
			this.Controls.Add(this.edEvery);
			this.Controls.Add(this.lbEvery);
			this.Name = "MySqlRecurrenceEveryBaseControl";
			this.Size = new System.Drawing.Size(208, 20);
			((System.ComponentModel.ISupportInitialize)(this.edEvery.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion	
		
		// property that determines if editing process is completed
		public virtual bool Completed {
			get{
				return true;
			}
		}

		public String Interval{
			get{
				return edEvery.Text;
			}
			set{
				edEvery.Text = value;
			}
		}

		/// <summary>
		/// Resets to 1, the editor's MinValue.
		/// </summary>
		public virtual void ClearEditor ()
		{
			edEvery.Value = 1;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			
			// The labels auto-size to their text, so the final left edges are only worked out
			// here. For example, an lbEvery at left 0 and 40 wide puts edEvery at 48, and lbUnits
			// at 48 + 56 + 8 = 112.
			edEvery.Left = lbEvery.Left + lbEvery.Width + 8;
			lbUnits.Left = edEvery.Left + edEvery.Width + 8;
		}

		private void _EditorValueChanged(object sender, System.EventArgs e) {
			OnPatternChanged();
		}

		protected void OnPatternChanged(){
			// The event is null when nothing has subscribed.
			if (PatternChanged != null)
			{
				PatternChanged(this, EventArgs.Empty);
			}
		}

		#region Localization stuff

		private void InitLocalization()
		{
			// lbEvery gets its text here, after InitializeComponent, so it has a width before the
			// handle is created.
			lbEvery.Text		= JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlRecurrenceEveryBaseControl_lbEveryText;
		}

		#endregion
	}
}
