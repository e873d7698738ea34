/*
 * Modal dialog that asks where a new project should be saved. It hosts a SaveNewProjectControl
 * bound to the project, and the static Show returns true with the control's FullPath only when the
 * dialog closes with OK. Pressing OK first runs CheckPath, and a false result or an exception
 * keeps the dialog open. The control also loads and saves its own registry state through the
 * dialog's registry overrides.
 */
using JallaRel.DbTools.Controls;
using System;

using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Projects
{
  internal class SaveNewProjectForm : SizeableDialog
  {
    private Button btOK;
    private Button btCancel;
    private Button btHelp;
    private Label lBorder;
    private System.ComponentModel.Container components;
    private SaveNewProjectControl newProjectControl;

    /// <summary>
    /// projectPath is left unchanged when the dialog is cancelled.
    /// </summary>
    public static bool Show(IProject project, ref string projectPath)
    {
      SaveNewProjectForm form = new SaveNewProjectForm(project);
      if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
      {
        projectPath = form.FullPath;
        return true;
      }
      return false;
    }

    public SaveNewProjectForm(IProject project)
    {
      InitializeComponent();
      InitializeLocalResources();
      // The control is created after InitializeComponent, so it is added after the buttons and
      // border.
      newProjectControl = new SaveNewProjectControl();
      newProjectControl.Project = project;
      Controls.Add(newProjectControl);
      newProjectControl.Location = new System.Drawing.Point(0, 0);
      newProjectControl.Anchor = AnchorStyles.None;
      LayoutInfo = LayoutInfo.ProportionalRight;
      this.HelpKeyword = JallaRel.DbTools.Utils.CommonHelpKeywords.SaveNewProjectForm;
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

    private string FullPath
    {
      get { return newProjectControl.FullPath; }
    }

    protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
      newProjectControl.LoadRegistryInfo(key);
    }

    protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
      newProjectControl.SaveRegistryInfo(key);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.btOK = new Button();
      this.btCancel = new Button();
      this.btHelp = new Button();
      this.lBorder = new Label();
      this.SuspendLayout();
      this.btOK.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.btOK.DialogResult = DialogResult.OK;
      this.btOK.FlatStyle = FlatStyle.System;
      this.btOK.Location = new Point(200, 167);
      this.btOK.Name = "btOK";
      this.btOK.TabIndex = 6;
      this.btOK.Click += new EventHandler(btOK_Click);
      this.btCancel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.FlatStyle = FlatStyle.System;
      this.btCancel.Location = new Point(288, 167);
      this.btCancel.Name = "btCancel";
      this.btCancel.TabIndex = 7;
      this.btHelp.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.btHelp.FlatStyle = FlatStyle.System;
      this.btHelp.Location = new Point(376, 167);
      this.btHelp.Name = "btHelp";
      this.btHelp.TabIndex = 8;
      this.btHelp.Click += new EventHandler(btHelp_Click);
      this.lBorder.BorderStyle = BorderStyle.Fixed3D;
      this.lBorder.FlatStyle = FlatStyle.System;
      this.lBorder.Location = new Point(6, 155);
      this.lBorder.Name = "lBorder";
      this.lBorder.Size = new Size(450, 2);
      this.lBorder.TabIndex = 0;
      this.AcceptButton = this.btOK;
      this.AutoScaleBaseSize = new Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new Size(464, 198);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Controls.Add(this.lBorder);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btHelp);
      this.Name = "SaveNewProjectForm";
      this.ResumeLayout(false);
    }

    #endregion

    private void InitializeLocalResources()
    {
      btOK.Text = ProjectManagerRes.SaveNewProjectForm_btOKText;
      btCancel.Text = ProjectManagerRes.SaveNewProjectForm_btCancelText;
      btHelp.Text = ProjectManagerRes.SaveNewProjectForm_btHelpText;
      this.Text = ProjectManagerRes.SaveNewProjectForm_Text;
    }

    /// <summary>
    /// btOK's DialogResult is OK, so it is already set when Click fires; resetting it to None keeps
    /// the form open. After an exception it is reset too and the exception is rethrown.
    /// </summary>
    private void btOK_Click(object sender, System.EventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        try
        {
          if (!newProjectControl.CheckPath())
            DialogResult = DialogResult.None;
        }
        catch
        {
          DialogResult = DialogResult.None;
          throw;
        }
      }
    }

    private void btHelp_Click(object sender, System.EventArgs e)
    {
      this.ShowHelp();
    }
  }
}
