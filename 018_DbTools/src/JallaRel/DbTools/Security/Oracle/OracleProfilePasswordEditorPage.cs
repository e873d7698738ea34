/*
 * An editor page for an Oracle profile's password limits: lifetime, grace time, reuse count and
 * time, verify function, failed login attempts and lock time. Each limit is an editable combo box,
 * pre-filled with the profile's default and unlimited choices (the verify function gets "NULL"
 * instead of unlimited). LoadToControls copies the profile's string values into the boxes. It
 * enables the boxes only when the connection reports user authentication support. Each TextChanged
 * handler writes the box text back onto the profile and sets WasChanged, but only while the
 * inherited loading flag is clear. OnResize stretches every box toward a fixed share of the
 * parent's width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleProfilePasswordEditorPage : SecurityEditorPage
	{
		#region Fields
		private System.Windows.Forms.ComboBox cbLifeTime;
		private System.Windows.Forms.Label lbLifeTime;
		private System.Windows.Forms.ComboBox cbGraceTime;
		private System.Windows.Forms.Label lbGraceTime;
		private System.Windows.Forms.ComboBox cbReuseMax;
		private System.Windows.Forms.Label lbReuseMax;
		private System.Windows.Forms.ComboBox cbReuseTime;
		private System.Windows.Forms.Label lbReuseTime;
		private System.Windows.Forms.ComboBox cbVerifyFunction;
		private System.Windows.Forms.Label lbVerifyFunction;
		private System.Windows.Forms.ComboBox cbFailedLoginAttempts;
		private System.Windows.Forms.Label lbFailedLoginAttempts;
		private System.Windows.Forms.ComboBox cbLockTime;
		private System.Windows.Forms.Label lbLockTime;

		private System.ComponentModel.Container components = null;
		#endregion

		public OracleProfilePasswordEditorPage(DbObjectEditor editor) : 
			base(editor)
		{
			// Order matters: the controls must exist before UpdateUI sets the label texts and
			// InitializeComponent2 fills the item lists and shifts the boxes.
			InitializeComponent();
			UpdateUI();
			InitializeComponent2();
			// The handlers are attached only after every control is built. Each one writes through
			// LocalObject, so each relies on the loading flag to ignore text set by
			// LoadToControls.
			cbGraceTime.TextChanged += new EventHandler(cbGraceTime_TextChanged);
			cbLifeTime.TextChanged += new EventHandler(cbLifeTime_TextChanged);
			cbReuseMax.TextChanged += new EventHandler(cbReuseMax_TextChanged);
			cbReuseTime.TextChanged += new EventHandler(cbReuseTime_TextChanged);
			cbVerifyFunction.TextChanged += new EventHandler(cbVerifyFunction_TextChanged);
			cbFailedLoginAttempts.TextChanged += new EventHandler(cbFailedLoginAttempts_TextChanged);
			cbLockTime.TextChanged += new EventHandler(cbLockTime_TextChanged);
		}

		#region Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// A fixed page identifier, returned as the constant "General".
		/// </summary>
		public override string Id
		{
			get { return "General"; }
		}

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			// This reads LocalObject, which the base call has just set, not the parameter. It
			// throws InvalidCastException if that object is not an OracleProfile.
			OracleProfile profile = (OracleProfile)LocalObject;
			
			cbLifeTime.Text = profile.PasswordLifeTime;	
			cbGraceTime.Text = profile.PasswordGraceTime;
			cbReuseMax.Text = profile.PasswordReuseMax;
			cbReuseTime.Text = profile.PasswordReuseTime;
			cbVerifyFunction.Text = profile.PasswordVerifyFunction;
			cbFailedLoginAttempts.Text = profile.FailedLoginAttempts;
			cbLockTime.Text = profile.PasswordLockTime;

			// One capability flag enables or disables all seven boxes together, through a chained
			// assignment.
			cbLifeTime.Enabled = cbGraceTime.Enabled = cbReuseMax.Enabled = cbReuseTime.Enabled = 
				cbVerifyFunction.Enabled = cbFailedLoginAttempts.Enabled = cbLockTime.Enabled =
				profile.ConnectionSupport.IsSupported("SupportsUserAuthentication");
		}


		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// The null check skips resize events that arrive before InitializeComponent has
			// created the boxes.
			if (Parent != null && cbLifeTime != null)
			{
				// The width is clamped to at least 400 and scaled by 1.62/2.62, which puts the
				// boxes' right edge near 62% of the parent. For example, a parent 300 wide counts
				// as 400: 400 / 2.62 * 1.62 = 247.3, truncated to 247, minus Left 140 gives 107. A
				// parent 800 wide gives 494 - 140 = 354.
				int parentWidth = Parent.Width > 400? Parent.Width: 400;
				int width = (int)(parentWidth / 2.62 * 1.62) - cbLifeTime.Left;
				foreach (Control control in Controls)
				{
					if (control is ComboBox || control is TextBox)
					{
						control.Width = width;
						// Clearing the selection keeps unfocused combo boxes from showing their
						// text highlighted after the width change.
						if (!control.Focused && (control is ComboBox))
							(control as ComboBox).SelectionLength = 0;
					}
				}
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Lays out seven rows 32 pixels apart, with labels at x=8 and combo boxes at x=140. Label
		/// texts are left empty here because UpdateUI fills them.
		/// </summary>
		private void InitializeComponent()
		{
			cbLifeTime = new System.Windows.Forms.ComboBox();
			lbLifeTime = new System.Windows.Forms.Label();
			cbGraceTime = new System.Windows.Forms.ComboBox();
			lbGraceTime = new System.Windows.Forms.Label();
			cbReuseMax = new System.Windows.Forms.ComboBox();
			lbReuseMax = new System.Windows.Forms.Label();
			cbReuseTime = new System.Windows.Forms.ComboBox();
			lbReuseTime = new System.Windows.Forms.Label();
			cbVerifyFunction = new System.Windows.Forms.ComboBox();
			lbVerifyFunction = new System.Windows.Forms.Label();
			cbFailedLoginAttempts = new System.Windows.Forms.ComboBox();
			lbFailedLoginAttempts = new System.Windows.Forms.Label();
			cbLockTime = new System.Windows.Forms.ComboBox();
			lbLockTime = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cbLockTime
			// 
			cbLockTime.Location = new System.Drawing.Point(140, 200);
			cbLockTime.Name = "cbLockTime";
			cbLockTime.Size = new System.Drawing.Size(168, 21);
			cbLockTime.TabIndex = 34;
			// 
			// lbLockTime
			// 
			lbLockTime.AutoSize = true;
			lbLockTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbLockTime.Location = new System.Drawing.Point(8, 204);
			lbLockTime.Name = "lbLockTime";
			lbLockTime.Size = new System.Drawing.Size(96, 16);
			lbLockTime.TabIndex = 33;
			// 
			// cbFailedLoginAttempts
			// 
			this.cbFailedLoginAttempts.Location = new System.Drawing.Point(140, 168);
			this.cbFailedLoginAttempts.Name = "cbFailedLoginAttempts";
			this.cbFailedLoginAttempts.Size = new System.Drawing.Size(168, 21);
			this.cbFailedLoginAttempts.TabIndex = 32;
			// 
			// lbFailedLoginAttempts
			// 
			this.lbFailedLoginAttempts.AutoSize = true;
			this.lbFailedLoginAttempts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFailedLoginAttempts.Location = new System.Drawing.Point(8, 172);
			this.lbFailedLoginAttempts.Name = "lbFailedLoginAttempts";
			this.lbFailedLoginAttempts.Size = new System.Drawing.Size(117, 16);
			this.lbFailedLoginAttempts.TabIndex = 31;
			// 
			// cbVerifyFunction
			// 
			this.cbVerifyFunction.Location = new System.Drawing.Point(140, 136);
			this.cbVerifyFunction.Name = "cbVerifyFunction";
			this.cbVerifyFunction.Size = new System.Drawing.Size(168, 21);
			this.cbVerifyFunction.TabIndex = 30;
			// 
			// lbVerifyFunction
			// 
			this.lbVerifyFunction.AutoSize = true;
			this.lbVerifyFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbVerifyFunction.Location = new System.Drawing.Point(8, 140);
			this.lbVerifyFunction.Name = "lbVerifyFunction";
			this.lbVerifyFunction.Size = new System.Drawing.Size(83, 16);
			this.lbVerifyFunction.TabIndex = 29;
			// 
			// cbReuseTime
			// 
			this.cbReuseTime.Location = new System.Drawing.Point(140, 104);
			this.cbReuseTime.Name = "cbReuseTime";
			this.cbReuseTime.Size = new System.Drawing.Size(168, 21);
			this.cbReuseTime.TabIndex = 28;
			// 
			// lbReuseTime
			// 
			this.lbReuseTime.AutoSize = true;
			this.lbReuseTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbReuseTime.Location = new System.Drawing.Point(8, 108);
			this.lbReuseTime.Name = "lbReuseTime";
			this.lbReuseTime.Size = new System.Drawing.Size(105, 16);
			this.lbReuseTime.TabIndex = 27;
			// 
			// cbReuseMax
			// 
			this.cbReuseMax.Location = new System.Drawing.Point(140, 72);
			this.cbReuseMax.Name = "cbReuseMax";
			this.cbReuseMax.Size = new System.Drawing.Size(168, 21);
			this.cbReuseMax.TabIndex = 26;
			// 
			// lbReuseMax
			// 
			this.lbReuseMax.AutoSize = true;
			this.lbReuseMax.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbReuseMax.Location = new System.Drawing.Point(8, 76);
			this.lbReuseMax.Name = "lbReuseMax";
			this.lbReuseMax.Size = new System.Drawing.Size(64, 16);
			this.lbReuseMax.TabIndex = 25;
			// 
			// cbGraceTime
			// 
			this.cbGraceTime.Location = new System.Drawing.Point(140, 40);
			this.cbGraceTime.Name = "cbGraceTime";
			this.cbGraceTime.Size = new System.Drawing.Size(168, 21);
			this.cbGraceTime.TabIndex = 24;
			// 
			// lbGraceTime
			// 
			this.lbGraceTime.AutoSize = true;
			this.lbGraceTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbGraceTime.Location = new System.Drawing.Point(8, 44);
			this.lbGraceTime.Name = "lbGraceTime";
			this.lbGraceTime.Size = new System.Drawing.Size(103, 16);
			this.lbGraceTime.TabIndex = 23;
			// 
			// cbLifeTime
			// 
			this.cbLifeTime.Location = new System.Drawing.Point(140, 8);
			this.cbLifeTime.Name = "cbLifeTime";
			this.cbLifeTime.Size = new System.Drawing.Size(168, 21);
			this.cbLifeTime.TabIndex = 22;
			// 
			// lbLifeTime
			// 
			this.lbLifeTime.AutoSize = true;
			this.lbLifeTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLifeTime.Location = new System.Drawing.Point(8, 12);
			this.lbLifeTime.Name = "lbLifeTime";
			this.lbLifeTime.Size = new System.Drawing.Size(90, 16);
			this.lbLifeTime.TabIndex = 21;
			// 
			// OracleProfilePasswordEditorPage
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.cbLockTime);
			this.Controls.Add(this.lbLockTime);
			this.Controls.Add(this.cbFailedLoginAttempts);
			this.Controls.Add(this.lbFailedLoginAttempts);
			this.Controls.Add(this.cbVerifyFunction);
			this.Controls.Add(this.lbVerifyFunction);
			this.Controls.Add(this.cbReuseTime);
			this.Controls.Add(this.lbReuseTime);
			this.Controls.Add(this.cbReuseMax);
			this.Controls.Add(this.lbReuseMax);
			this.Controls.Add(this.cbGraceTime);
			this.Controls.Add(this.lbGraceTime);
			this.Controls.Add(this.cbLifeTime);
			this.Controls.Add(this.lbLifeTime);
			this.Name = "OracleProfilePasswordEditor";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);
		}
		#endregion

		#region Events
		/// <summary>
		/// This is the pattern shared by all seven handlers: copy the text verbatim onto the
		/// matching profile property and mark the page changed. Programmatic text set while loading
		/// is skipped, so loading never marks the page dirty.
		/// </summary>
		private void cbLifeTime_TextChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordLifeTime = cbLifeTime.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to PasswordGraceTime unless loading.
		/// </summary>
		private void cbGraceTime_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordGraceTime = cbGraceTime.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to PasswordReuseMax unless loading.
		/// </summary>
		private void cbReuseMax_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordReuseMax = cbReuseMax.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to PasswordReuseTime unless loading.
		/// </summary>
		private void cbReuseTime_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordReuseTime = cbReuseTime.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to PasswordVerifyFunction unless loading.
		/// </summary>
		private void cbVerifyFunction_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordVerifyFunction = cbVerifyFunction.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to FailedLoginAttempts unless loading.
		/// </summary>
		private void cbFailedLoginAttempts_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).FailedLoginAttempts = cbFailedLoginAttempts.Text;
				WasChanged = true;
			}
		}

		/// <summary>
		/// Writes the text to PasswordLockTime unless loading.
		/// </summary>
		private void cbLockTime_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((OracleProfile)LocalObject).PasswordLockTime = cbLockTime.Text;
				WasChanged = true;
			}
		}
		#endregion

		/// <summary>
		/// Supplies the drop-down choices. The boxes keep the default editable DropDown style, so
		/// users can still type values such as a number.
		/// </summary>
		private void InitializeComponent2()
		{
			//
			// cbLifeTime
			//
			this.cbLifeTime.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			//
			// cbGraceTime
			//
			this.cbGraceTime.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			//
			// cbReuseTime
			//
			this.cbReuseTime.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			//
			// cbReuseMax
			//
			this.cbReuseMax.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			//
			// cbVerifyFunction
			//
			this.cbVerifyFunction.Items.AddRange(new object[] {OracleProfile.defaultValue, "NULL"});
			//
			// cbFailedLoginAttempts
			//
			this.cbFailedLoginAttempts.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			//
			// cbLockTime
			//
			this.cbLockTime.Items.AddRange(new object[] {OracleProfile.defaultValue, OracleProfile.unlimitedValue});
			// With large system fonts, the boxes move 28 pixels right (for example, 140 to 168).
			// OnResize subtracts cbLifeTime.Left, so the boxes then get correspondingly narrower.
			if (WinUtils.SystemHasLargeFonts)
			{
				int width = this.cbLifeTime.Left + 28;
				foreach (Control control in Controls)
				{
					if (control is ComboBox || control is TextBox)
						control.Left = width;
				}
			}
		}
		  
		/// <summary>
		/// Takes every label caption from the localized resources.
		/// </summary>
		private void UpdateUI()
		{
			lbLifeTime.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbLifeTimeText;
			lbGraceTime.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbGraceTimeText;
			lbReuseMax.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbReuseMaxText;
			lbReuseTime.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbReuseTimeText;
			lbVerifyFunction.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbVerifyFunctionText;
			lbFailedLoginAttempts.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbFailedLoginAttemptsText;
			lbLockTime.Text = OracleObjectEditorsRes.OracleProfilePasswordEditorPage_lbLockTimeText;
		}
	}
}
