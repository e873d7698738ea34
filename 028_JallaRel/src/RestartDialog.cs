/*
 * Asks whether to save and restart or to continue; Restart closes the dialog as Yes and Continue
 * as No. Cancel is set as the CancelButton, so Escape triggers it. Two check boxes record a
 * standing choice. They exclude each other and are stored in Options only when Restart or Continue
 * is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

internal class RestartDialog : SizeableDialog
{
	private System.Windows.Forms.Label lbInfo;
	private System.Windows.Forms.Button btRestart;
	private System.Windows.Forms.Button btContinue;
	private System.Windows.Forms.Button btCancel;
	private System.Windows.Forms.Button btHelp;
	private System.Windows.Forms.CheckBox cbAlwaysRestart;
	private System.Windows.Forms.CheckBox cbAlwaysContinue;
	
	public RestartDialog()
	{
		InitializeComponent();
		InitializeCaptions();
		
		LayoutInfo = LayoutInfo.FixedLeft | LayoutInfo.FixedBottom;
		
		CancelButton = btCancel;
	}
	
	private void InitializeComponent()
	{
		this.lbInfo = new System.Windows.Forms.Label();
		this.btRestart = new System.Windows.Forms.Button();
		this.btContinue = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.btHelp = new System.Windows.Forms.Button();
		this.cbAlwaysRestart = new System.Windows.Forms.CheckBox();
		this.cbAlwaysContinue = new System.Windows.Forms.CheckBox();
		this.SuspendLayout();
		
		//			
		// lbInfo
		// 
		this.lbInfo.Location = new System.Drawing.Point(8, 6);
		this.lbInfo.Name = "lbInfo";
		this.lbInfo.Size = new System.Drawing.Size(281, 85);
		this.lbInfo.TabIndex = 0;

		//
		// cbAlwaysRestart
		// 
		this.cbAlwaysRestart.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.cbAlwaysRestart.Location = new System.Drawing.Point(8, 64);
		this.cbAlwaysRestart.Name = "cbAlwaysRestart";
		this.cbAlwaysRestart.Size = new System.Drawing.Size(400, 20);
		this.cbAlwaysRestart.TabIndex = 1;
		this.cbAlwaysRestart.CheckedChanged += new EventHandler(cbAlwaysRestart_CheckedChanged);

		// 
		// cbAlwaysContinue
		// 
		this.cbAlwaysContinue.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.cbAlwaysContinue.Location = new System.Drawing.Point(8, 85);
		this.cbAlwaysContinue.Name = "cbAlwaysContinue";
		this.cbAlwaysContinue.Size = new System.Drawing.Size(400, 20);
		this.cbAlwaysContinue.TabIndex = 2;
		this.cbAlwaysContinue.CheckedChanged += new EventHandler(cbAlwaysContinue_CheckedChanged);
		
		// 
		// btRestart
		// 
		this.btRestart.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.btRestart.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btRestart.Location = new System.Drawing.Point(10, 114);
		this.btRestart.Name = "btRestart";
		this.btRestart.Size = new System.Drawing.Size(75, 25);
		this.btRestart.TabIndex = 3;
		this.btRestart.Click += new System.EventHandler(this.btRestart_Click);
		
		// 
		// btContinue
		// 
		this.btContinue.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.btContinue.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btContinue.Location = new System.Drawing.Point(90, 114);
		this.btContinue.Name = "btContinue";
		this.btContinue.Size = new System.Drawing.Size(75, 25);
		this.btContinue.TabIndex = 4;
		this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
		
		// 
		// btCancel
		// 
		this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(170, 114);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(75, 25);
		this.btCancel.TabIndex = 5;
		this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
		
		// 
		// btHelp
		// 
		this.btHelp.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btHelp.Location = new System.Drawing.Point(249, 114);
		this.btHelp.Name = "btHelp";
		this.btHelp.Size = new System.Drawing.Size(75, 25);
		this.btHelp.TabIndex = 6;
		this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
		
		// 
		// CodeChangesForm
		// 
		this.ClientSize = new System.Drawing.Size(332, 148);
		this.Controls.Add(this.btCancel);
		this.Controls.Add(this.btContinue);
		this.Controls.Add(this.btRestart);
		this.Controls.Add(this.cbAlwaysContinue);
		this.Controls.Add(this.cbAlwaysRestart);
		this.Controls.Add(this.btHelp);
		this.Controls.Add(this.lbInfo);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "CodeChangesForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.ResumeLayout(false);
	}

	private void InitializeCaptions()
	{
		btHelp.Text = ToolDescriptions.Help();
		lbInfo.Text = ToolDescriptions.CodeChangesInfo();
		cbAlwaysRestart.Text = ToolDescriptions.AlwaysRestart();
		cbAlwaysContinue.Text = ToolDescriptions.AlwaysContinue();
		btRestart.Text = ToolDescriptions.SaveAndRestart();
		btContinue.Text = ToolDescriptions.Continue();
		btCancel.Text = ToolDescriptions.Cancel();
		this.Text = ToolDescriptions.CodeChangesFormTitle();
	}
	
	/// <summary>
	/// Both flags are written every time, so an unchecked box stores false under its key.
	/// </summary>
	private void SaveSettings()
	{
		Options.SetValue("DebugSaveAndRestart", cbAlwaysRestart.Checked);
		Options.SetValue("DebugContinueWithoutSaving", cbAlwaysContinue.Checked);
	}

	private void btRestart_Click(object sender, EventArgs e)
	{
		SaveSettings();
		DialogResult = DialogResult.Yes;
	}

	private void btContinue_Click(object sender, EventArgs e)
	{
		SaveSettings();
		DialogResult = DialogResult.No;
	}

	private void cbAlwaysRestart_CheckedChanged(object sender, EventArgs e)
	{
		// For example, checking this while Always Continue is set unchecks that box, whose handler
		// re-enables Restart, and then Continue is disabled here.
		if (cbAlwaysRestart.Checked)
			cbAlwaysContinue.Checked = false;
		
		btContinue.Enabled = !cbAlwaysRestart.Checked;
	}

	private void cbAlwaysContinue_CheckedChanged(object sender, EventArgs e)
	{
		// Mirrors the handler above: a checked Always Continue clears Always Restart and disables
		// Restart.
		if (cbAlwaysContinue.Checked)
			cbAlwaysRestart.Checked = false;

		btRestart.Enabled = !cbAlwaysContinue.Checked;
	}

	private void btHelp_Click(object sender, EventArgs e)
	{
		// Opens help by the EditDebug F1 keyword.
		JallaRel.DbTools.ServiceManager.Help.ShowHelpFromF1Keyword(CommonHelpKeywords.EditDebug);
	}
	
	private void btCancel_Click(object sender, EventArgs e)
	{
	}
}
