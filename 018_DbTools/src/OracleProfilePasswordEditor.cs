/*
 * Shows seven password-policy settings of an Oracle profile in editable combo boxes and writes
 * each edit straight back to the profile object being edited. The constructor builds the controls,
 * sets label texts from resources, fills each combo's drop-down list and then attaches the
 * TextChanged handlers. LoadToControls copies the profile's values into the combos, and each
 * handler copies one combo's text back into the profile and flags the page as changed. OnResize
 * widens every input box as the parent grows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.XBars;

internal class OracleProfilePasswordEditor : SecurityEditorPage
{
	#region Variables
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

	public OracleProfilePasswordEditor(DbObjectEditor editor) : base(editor)
	{
		InitializeComponent();
		InitializeResources();
		AssignValues();

		cbGraceTime.TextChanged += new EventHandler(cbGraceTime_TextChanged);
		cbLifeTime.TextChanged += new EventHandler(cbLifeTime_TextChanged);
		cbReuseMax.TextChanged += new EventHandler(cbReuseMax_TextChanged);
		cbReuseTime.TextChanged += new EventHandler(cbReuseTime_TextChanged);
		cbVerifyFunction.TextChanged += new EventHandler(cbVerifyFunction_TextChanged);
		cbFailedLoginAttempts.TextChanged += new EventHandler(cbFailedLoginAttempts_TextChanged);
		cbLockTime.TextChanged += new EventHandler(cbLockTime_TextChanged);
	}


	/// <summary>
	/// Frees the components container only on explicit disposal; a finalizer-driven call goes
	/// straight to the base.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if(disposing)
			if(components != null)
			{
				components.Dispose();
			}
		base.Dispose(disposing);
	}



	#region Overriden SecurityEditorPage methods
	public override string Id
	{
		get { return "General"; }
	}

	/// <summary>
	/// All seven combos share one enabled state, taken from whether the profile's connection
	/// supports "SupportsUserAuthentication".
	/// </summary>
	public override void LoadToControls(DbObject localObject)
	{
		base.LoadToControls(localObject);

		// Reads LocalObject rather than the argument, so it relies on the base call above having
		// stored the object.
		OracleProfile profile = (OracleProfile)LocalObject;

		// Load data
		cbLifeTime.Text			= profile.PasswordLifeTime;
		cbGraceTime.Text		= profile.PasswordGraceTime;
		cbReuseMax.Text			= profile.PasswordReuseMax;
		cbReuseTime.Text		= profile.PasswordReuseTime;
		cbVerifyFunction.Text	= profile.PasswordVerifyFunction;
		cbFailedLoginAttempts.Text	= profile.FailedLoginAttempts;
		cbLockTime.Text			= profile.PasswordLockTime;

		// enable/disable control
		cbLifeTime.Enabled = cbGraceTime.Enabled = cbReuseMax.Enabled = cbReuseTime.Enabled =
			cbVerifyFunction.Enabled = cbFailedLoginAttempts.Enabled = cbLockTime.Enabled =
			profile.ConnectionSupport.IsSupported("SupportsUserAuthentication");
	}

	/// <summary>
	/// Stretches every combo or text box so its right edge sits near 62% (1.62/2.62) of the parent
	/// width.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		base.OnResize (e);

		if(Parent != null && cbLifeTime != null)
		{
			// Parent widths below 400 are clamped to 400; for example, 300 gives
			// (int)(400/2.62*1.62) = 247, minus Left 140 = 107, while 800 gives 494 - 140 = 354.
			int width = Parent.Width > 400 ? Parent.Width : 400;
			width = (int) ((width/2.62)*1.62) - cbLifeTime.Left;
			foreach(Control ctrl in this.Controls)
				if(ctrl is ComboBox || ctrl is TextBox)
				{
					ctrl.Width = width;
					// Clearing the selection on unfocused combos stops text that was highlighted
					// before the resize from staying highlighted.
					if(!ctrl.Focused && ctrl is ComboBox)
						((ComboBox)ctrl).SelectionLength = 0;
				}
		}
	}
	#endregion

	#region InitializeComponent
	private void InitializeComponent()
	{
		this.cbLockTime = new ComboBox();
		this.lbLockTime = new Label();
		this.cbFailedLoginAttempts = new ComboBox();
		this.lbFailedLoginAttempts = new Label();
		this.cbVerifyFunction = new ComboBox();
		this.lbVerifyFunction = new Label();
		this.cbReuseTime = new ComboBox();
		this.lbReuseTime = new Label();
		this.cbReuseMax = new ComboBox();
		this.lbReuseMax = new Label();
		this.cbGraceTime = new ComboBox();
		this.lbGraceTime = new Label();
		this.cbLifeTime = new ComboBox();
		this.lbLifeTime = new Label();
		this.SuspendLayout();
		// 
		// cbLockTime
		// 
		this.cbLockTime.Location = new Point(140, 200);
		this.cbLockTime.Name = "cbLockTime";
		this.cbLockTime.Size = new Size(168, 21);
		this.cbLockTime.TabIndex = 34;
		// 
		// lbLockTime
		// 
		this.lbLockTime.AutoSize = true;
		this.lbLockTime.FlatStyle = FlatStyle.System;
		this.lbLockTime.Location = new Point(16, 204);
		this.lbLockTime.Name = "lbLockTime";
		this.lbLockTime.Size = new Size(96, 16);
		this.lbLockTime.TabIndex = 33;
		// 
		// cbFailedLoginAttempts
		// 
		this.cbFailedLoginAttempts.Location = new Point(140, 168);
		this.cbFailedLoginAttempts.Name = "cbFailedLoginAttempts";
		this.cbFailedLoginAttempts.Size = new Size(168, 21);
		this.cbFailedLoginAttempts.TabIndex = 32;
		// 
		// lbFailedLoginAttempts
		// 
		this.lbFailedLoginAttempts.AutoSize = true;
		this.lbFailedLoginAttempts.FlatStyle = FlatStyle.System;
		this.lbFailedLoginAttempts.Location = new Point(16, 172);
		this.lbFailedLoginAttempts.Name = "lbFailedLoginAttempts";
		this.lbFailedLoginAttempts.Size = new Size(117, 16);
		this.lbFailedLoginAttempts.TabIndex = 31;
		// 
		// cbVerifyFunction
		// 
		this.cbVerifyFunction.Location = new Point(140, 136);
		this.cbVerifyFunction.Name = "cbVerifyFunction";
		this.cbVerifyFunction.Size = new Size(168, 21);
		this.cbVerifyFunction.TabIndex = 30;
		// 
		// lbVerifyFunction
		// 
		this.lbVerifyFunction.AutoSize = true;
		this.lbVerifyFunction.FlatStyle = FlatStyle.System;
		this.lbVerifyFunction.Location = new Point(16, 140);
		this.lbVerifyFunction.Name = "lbVerifyFunction";
		this.lbVerifyFunction.Size = new Size(83, 16);
		this.lbVerifyFunction.TabIndex = 29;
		// 
		// cbReuseTime
		// 
		this.cbReuseTime.Location = new Point(140, 104);
		this.cbReuseTime.Name = "cbReuseTime";
		this.cbReuseTime.Size = new Size(168, 21);
		this.cbReuseTime.TabIndex = 28;
		// 
		// lbReuseTime
		// 
		this.lbReuseTime.AutoSize = true;
		this.lbReuseTime.FlatStyle = FlatStyle.System;
		this.lbReuseTime.Location = new Point(16, 108);
		this.lbReuseTime.Name = "lbReuseTime";
		this.lbReuseTime.Size = new Size(105, 16);
		this.lbReuseTime.TabIndex = 27;
		// 
		// cbReuseMax
		// 
		this.cbReuseMax.Location = new Point(140, 72);
		this.cbReuseMax.Name = "cbReuseMax";
		this.cbReuseMax.Size = new Size(168, 21);
		this.cbReuseMax.TabIndex = 26;
		// 
		// lbReuseMax
		// 
		this.lbReuseMax.AutoSize = true;
		this.lbReuseMax.FlatStyle = FlatStyle.System;
		this.lbReuseMax.Location = new Point(16, 76);
		this.lbReuseMax.Name = "lbReuseMax";
		this.lbReuseMax.Size = new Size(64, 16);
		this.lbReuseMax.TabIndex = 25;
		// 
		// cbGraceTime
		// 
		this.cbGraceTime.Location = new Point(140, 40);
		this.cbGraceTime.Name = "cbGraceTime";
		this.cbGraceTime.Size = new Size(168, 21);
		this.cbGraceTime.TabIndex = 24;
		// 
		// lbGraceTime
		// 
		this.lbGraceTime.AutoSize = true;
		this.lbGraceTime.FlatStyle = FlatStyle.System;
		this.lbGraceTime.Location = new Point(16, 44);
		this.lbGraceTime.Name = "lbGraceTime";
		this.lbGraceTime.Size = new Size(103, 16);
		this.lbGraceTime.TabIndex = 23;
		// 
		// cbLifeTime
		// 
		this.cbLifeTime.Location = new Point(140, 8);
		this.cbLifeTime.Name = "cbLifeTime";
		this.cbLifeTime.Size = new Size(168, 21);
		this.cbLifeTime.TabIndex = 22;
		// 
		// lbLifeTime
		// 
		this.lbLifeTime.AutoSize = true;
		this.lbLifeTime.FlatStyle = FlatStyle.System;
		this.lbLifeTime.Location = new Point(16, 12);
		this.lbLifeTime.Name = "lbLifeTime";
		this.lbLifeTime.Size = new Size(90, 16);
		this.lbLifeTime.TabIndex = 21;
		// 
		// OracleProfilePasswordEditor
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
		this.Size = new Size(400, 300);
		this.ResumeLayout(false);
	}
	#endregion

	#region InitializeResources
	private void InitializeResources()
	{
		lbLockTime.Text = ResourceStrings.ProfilePasswordLockTimeLabel();
		lbFailedLoginAttempts.Text = ResourceStrings.ProfilePasswordFailedLoginAttemptsLabel();
		lbVerifyFunction.Text = ResourceStrings.ProfilePasswordVerifyFunctionLabel();
		lbReuseTime.Text = ResourceStrings.ProfilePasswordReuseTimeLabel();
		lbReuseMax.Text = ResourceStrings.ProfilePasswordReuseMaxLabel();
		lbGraceTime.Text = ResourceStrings.ProfilePasswordGraceTimeLabel();
		lbLifeTime.Text = ResourceStrings.ProfilePasswordLifeTimeLabel();
	}
	#endregion

	#region AssignValues
	/// <summary>
	/// Each combo is given fixed drop-down choices, but it stays editable, so users can still type
	/// any other value.
	/// </summary>
	private void AssignValues()
	{
		cbLifeTime.Items.AddRange(new object[] {
													OracleProfile.defaultValue,
													OracleProfile.unlimitedValue});
		cbGraceTime.Items.AddRange(new object[] {
													OracleProfile.defaultValue,
													OracleProfile.unlimitedValue});
		cbReuseTime.Items.AddRange(new object[] {
													OracleProfile.defaultValue,
													OracleProfile.unlimitedValue});
		cbReuseMax.Items.AddRange(new object[] {
													OracleProfile.defaultValue,
													OracleProfile.unlimitedValue});
		// The verify-function list offers the literal "NULL" in place of the unlimited value that
		// the other six lists offer.
		cbVerifyFunction.Items.AddRange(new object[] {
														 OracleProfile.defaultValue,
														 "NULL"});
		cbFailedLoginAttempts.Items.AddRange(new object[] {
															  OracleProfile.defaultValue,
															  OracleProfile.unlimitedValue});
		cbLockTime.Items.AddRange(new object[] {
												   OracleProfile.defaultValue,
												   OracleProfile.unlimitedValue});
		// With large system fonts the labels grow wider, so every combo is pushed right by
		// 0.18*156 = 28 pixels (140 becomes 168).
		if(WinUtils.SystemHasLargeFonts)
		{
			int left = (int)(this.cbLifeTime.Left + 0.18*156);
			foreach(Control ctrl in this.Controls)
				if(ctrl is ComboBox || ctrl is TextBox)
					ctrl.Left = left;
		}
	}
	#endregion

	#region Events
	/// <summary>
	/// Each TextChanged handler writes only while the inherited loading flag is false, so values
	/// assigned during loading are not written back and do not mark the page as changed.
	/// </summary>
	private void cbGraceTime_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordGraceTime = cbGraceTime.Text;
			WasChanged = true;
		}
	}

	private void cbLifeTime_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordLifeTime = cbLifeTime.Text;
			WasChanged = true;
		}
	}

	private void cbReuseMax_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordReuseMax = cbReuseMax.Text;
			WasChanged = true;
		}
	}

	private void cbReuseTime_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordReuseTime = cbReuseTime.Text;
			WasChanged = true;
		}
	}

	private void cbVerifyFunction_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordVerifyFunction = cbVerifyFunction.Text;
			WasChanged = true;
		}
	}

	private void cbFailedLoginAttempts_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).FailedLoginAttempts = cbFailedLoginAttempts.Text;
			WasChanged = true;
		}
	}

	/// <summary>
	/// Like the other handlers, this one sets WasChanged on every edit, even when the new text
	/// matches the old one.
	/// </summary>
	private void cbLockTime_TextChanged(object sender, EventArgs e)
	{
		if(!loading)
		{
			((OracleProfile)LocalObject).PasswordLockTime = cbLockTime.Text;
			WasChanged = true;
		}
	}
	#endregion
}
