/*
 * Modal picker that lists the registered data connections of one provider and lets the user choose
 * one. The static Show builds the form and runs it with the main window as owner. It writes the
 * choice back through the ref parameter only when the user confirms an entry other than the one
 * passed in. The constructors fill the list, preselect an entry, and apply localized texts, style,
 * layout and help keyword.
 */
using System; 
using System.Drawing; 
using System.Windows.Forms; 


namespace JallaRel.DbTools
{
  //
  // ProjectConnectionForm
  //
  // Selects a connection from a list
  //
  public class ProjectConnectionForm : JallaRel.DbTools.Controls.SizeableDialog 
  {  
    public static bool Show(Guid provider, ref IDataConnection connection) 
    {
      ProjectConnectionForm f = 
        new ProjectConnectionForm(provider, connection);

      // The comparison is by reference, so confirming the connection that was passed in returns
      // false and leaves the argument as it was.
      if (f.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && 
        connection != f.lbxSelection.SelectedItem) 
      {
        connection = f.lbxSelection.SelectedItem as IDataConnection;
        return true;
      } 
      else
        return false;
    }
    
    public ProjectConnectionForm() 
    {
      InitializeComponent();
      localizeComponents();
      WinUtils.SetDevExpressControlsStyle(this, 
        ServiceManager.Windows.Style);

      LayoutInfo = Utils.LayoutInfo.Options;

      HelpKeyword = CommonHelpKeywords.ProjectConnectionForm;
    }
    
    public ProjectConnectionForm(
      Guid provider, IDataConnection connection) : this()
    {
      // Only connections whose Provider equals the given GUID are listed, in the order
      // ServiceManager.Connections yields them.
      foreach (IDataConnection c in ServiceManager.Connections) 
      {
        if (c.Provider == provider) 
          lbxSelection.Items.Add(c);
      }

      // With no connection passed, the first entry is preselected so that OK works at once.
      if (connection != null) 
        lbxSelection.SelectedItem = connection;
      else if (lbxSelection.Items.Count > 0)                 
        lbxSelection.SelectedIndex = 0;
        
      // An empty list disables OK.
      btOk.Enabled = (lbxSelection.Items.Count > 0);
    }
    
    protected override void Dispose(bool disposing)
    {
      if( disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lbxSelection = new System.Windows.Forms.ListBox();
      this.lbChoose = new System.Windows.Forms.Label();
      this.btOk = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbxSelection
      // 
      this.lbxSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.lbxSelection.IntegralHeight = false;
      this.lbxSelection.Location = new System.Drawing.Point(8, 24);
      this.lbxSelection.Name = "lbxSelection";
      this.lbxSelection.Size = new System.Drawing.Size(224, 144);
      this.lbxSelection.TabIndex = 2;
      this.lbxSelection.DoubleClick += new System.EventHandler(this.lbxSelection_DoubleClick);
      // 
      // lbChoose
      // 
      this.lbChoose.AutoSize = true;
      this.lbChoose.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbChoose.Location = new System.Drawing.Point(8, 8);
      this.lbChoose.Name = "lbChoose";
      this.lbChoose.Size = new System.Drawing.Size(152, 17);
      this.lbChoose.TabIndex = 1;
      // 
      // btOk
      // 
      this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btOk.Location = new System.Drawing.Point(36, 180);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(75, 25);
      this.btOk.TabIndex = 3;
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(124, 180);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 4;
      // 
      // ProjectConnectionForm
      // 
      this.AcceptButton = this.btOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(239, 214);
      this.Controls.Add(this.lbxSelection);
      this.Controls.Add(this.lbChoose);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOk);
      this.HelpButton = true;
      this.FormBorderStyle = FormBorderStyle.FixedDialog;

      this.Name = "ProjectConnectionForm";

      this.ResumeLayout(false);
    }

    private void localizeComponents()
    {
      this.lbChoose.Text = 
        ProjectManagerRes.ProjectConnectionForm_lbChooseText;
      this.btOk.Text = ProjectManagerRes.ProjectConnectionForm_btOkText;
      this.btCancel.Text = 
        ProjectManagerRes.ProjectConnectionForm_btCancelText;
      this.Text = ProjectManagerRes.ProjectConnectionForm_Text;
    }

    private void lbxSelection_DoubleClick(object sender, EventArgs e)
    {
      // A double-click closes the dialog as if OK were pressed, so Show then takes the selected
      // item.
      DialogResult = DialogResult.OK;
    }

    #region Auto-generated fields & properties

    private System.Windows.Forms.Button btOk;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Label lbChoose;
    private System.Windows.Forms.ListBox lbxSelection;
    private System.ComponentModel.Container components;
    
    #endregion
  }
}
