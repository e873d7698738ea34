/*
 * The last wizard page. It shows the result message and an optional "open result" checkbox, with
 * the text, visibility, enabled state and checked state read from wizard properties on load.
 * Toggling the checkbox writes WizardPropertyOpenResult back to the wizard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.Data.Export;
using DevExpress.XtraEditors;
using Devart.SytaTor;

namespace Devart.SytaTor.Wizards
{
  public class FinishPage : WizardPage
  {
    private System.Windows.Forms.Label lbResult;
    private System.Windows.Forms.CheckBox chkOpen;
    
    /// <summary>
    /// Stays true while LoadStateInternal fills the controls, so setting Checked there is not
    /// echoed back to the wizard through UpdateUI.
    /// </summary>
    private bool lockStatus = true;

    public FinishPage(IWizard wizard) : base(wizard)
    {
      InitializeComponent();
    }

    protected override void LoadStateInternal(bool reload)
    {
      lockStatus = true;
      base.LoadStateInternal (reload);
      lbResult.Text = (string)Wizard.GetProperty ("WizardPropertyResultMessage");

      // If the wizard does not support the visibility property, the checkbox is shown.
      if (Wizard.IsPropertySupported("WizardPropertyVisibleOpenResult"))
        chkOpen.Visible = (bool)Wizard.GetProperty ("WizardPropertyVisibleOpenResult");
      else
        chkOpen.Visible = true;
      if (chkOpen.Visible)
      {
        chkOpen.Text = (string)Wizard.GetProperty ("WizardPropertyCheckText");
        chkOpen.Enabled = (bool)Wizard.GetProperty ("WizardPropertyEnabledOpenResult");
        chkOpen.Checked = (bool)Wizard.GetProperty ("WizardPropertyOpenResult");
      }
      lockStatus = false;
    }
  
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbResult = new System.Windows.Forms.Label();
      this.chkOpen = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbResult
      // 
      this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbResult.Location = new System.Drawing.Point(40, 16);
      this.lbResult.Name = "lbResult";
      this.lbResult.Size = new System.Drawing.Size(377, 75);
      this.lbResult.TabIndex = 1;
      // 
      // chkOpen
      // 
      this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkOpen.Location = new System.Drawing.Point(60, 100);
      this.chkOpen.Name = "chkOpen";
      this.chkOpen.Size = new System.Drawing.Size(370, 24);
      this.chkOpen.TabIndex = 0;
      this.chkOpen.CheckedChanged += new EventHandler(this.UpdateUI);
      // 
      // FinishPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
        																													 this.chkOpen,
        																													 this.lbResult});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportFinishPage";
      this.Size = new System.Drawing.Size(495, 268);
      this.ResumeLayout(false);
    }
    #endregion

    private void UpdateUI(object sender, EventArgs e)
    {
      if (!this.lockStatus)
        Wizard.SetProperty ("WizardPropertyOpenResult", chkOpen.Checked);
    }
	}
}
