/*
 * Modal dialog that asks whether to restart or continue, closing with DialogResult.Yes for restart
 * and No for continue. Two check boxes store "always" choices in the options service. The boxes
 * exclude each other, and each one disables the button of the other choice. The choices are saved
 * only when Restart or Continue is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	internal class CodeChangesForm : SizeableDialog
	{
		private Label lbInfo;
		private Button btRestart;
		private Button btContinue;
		private Button btCancel;
		private CheckBox cbAlwaysRestart;
		private Button btHelp;
		private CheckBox cbAlwaysContinue;

		public CodeChangesForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates the controls; every caption, the form
			// title included, is set only here from ServicesRes.
			InitializeResources();
			LayoutInfo = LayoutInfo.Footer;
			// Esc clicks btCancel, whose handler is empty, so neither option is saved on that
			// path.
			CancelButton = btCancel;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbInfo = new System.Windows.Forms.Label();
			this.cbAlwaysRestart = new System.Windows.Forms.CheckBox();
			this.cbAlwaysContinue = new System.Windows.Forms.CheckBox();
			this.btRestart = new System.Windows.Forms.Button();
			this.btContinue = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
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
			this.cbAlwaysRestart.CheckedChanged += new System.EventHandler(this.cbAlwaysRestart_CheckedChanged);
			// 
			// cbAlwaysContinue
			// 
			this.cbAlwaysContinue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbAlwaysContinue.Location = new System.Drawing.Point(8, 85);
			this.cbAlwaysContinue.Name = "cbAlwaysContinue";
			this.cbAlwaysContinue.Size = new System.Drawing.Size(400, 20);
			this.cbAlwaysContinue.TabIndex = 2;
			this.cbAlwaysContinue.CheckedChanged += new System.EventHandler(this.cbAlwaysContinue_CheckedChanged);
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
		#endregion

		private void InitializeResources()
		{
			btHelp.Text = ServicesRes.CodeChangesForm_btHelpText;
			lbInfo.Text = ServicesRes.CodeChangesForm_lbInfoText;
			cbAlwaysRestart.Text = ServicesRes.CodeChangesForm_cbAlwaysRestartText;
			cbAlwaysContinue.Text = ServicesRes.CodeChangesForm_cbAlwaysContinueText;
			btRestart.Text = ServicesRes.CodeChangesForm_btRestartText;
			btContinue.Text = ServicesRes.CodeChangesForm_btContinueText;
			btCancel.Text = ServicesRes.CodeChangesForm_btCancelText;
			Text = ServicesRes.CodeChangesForm_Text;
		}

		private void SaveValues()
		{
			// Both flags are written every time, so an unchecked box clears a choice stored
			// earlier.
			ServiceManager.Options.SetValue("DebugSaveAndRestart", cbAlwaysRestart.Checked);
			ServiceManager.Options.SetValue("DebugContinueWithoutSaving", cbAlwaysContinue.Checked);
		}

		private void btRestart_Click(object sender, EventArgs e)
		{
			SaveValues();
			DialogResult = DialogResult.Yes;
		}

		private void btContinue_Click(object sender, EventArgs e)
		{
			SaveValues();
			DialogResult = DialogResult.No;
		}

		private void cbAlwaysRestart_CheckedChanged(object sender, EventArgs e)
		{
			// Example: checking Always restart unchecks Always continue, whose own handler then
			// re-enables btRestart, and the next line disables btContinue.
			if (cbAlwaysRestart.Checked)
				cbAlwaysContinue.Checked = false;
			btContinue.Enabled = !cbAlwaysRestart.Checked;
		}

		private void cbAlwaysContinue_CheckedChanged(object sender, EventArgs e)
		{
			if (cbAlwaysContinue.Checked)
				cbAlwaysRestart.Checked = false;
			btRestart.Enabled = !cbAlwaysContinue.Checked;
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(CommonHelpKeywords.EditDebug);
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
		}
	}
}
