/*
 * Shows a MySQL user's system-wide privileges in the inherited privilege grid and adds a check box
 * for the user's grant-option flag. LoadToControls refills the inherited privilege list from the
 * security object's system privileges before the base load runs, then copies the flag into the
 * check box. The check box handler writes the flag back to LocalObject and sets WasChanged only
 * when loading is false. The grid hides the admin-option column, and PrivilegeExists rejects the
 * "Grant Option" name.
 */
using System;
using System.Collections.Specialized;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbObjects.MySql.Security;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.MySql
{
  internal class MySqlSystemPrivilegeEditorPage : DbPrivilegeEditorPage
  {
    private System.Windows.Forms.CheckBox chkWithGrantOptions;

    public MySqlSystemPrivilegeEditorPage(DbObjectEditor editor) : base(editor)
    {
      InitializeComponent();
      InitializeLanguage();
    }
    
    public override void LoadToControls(DbObject localObject)
    {
      // The inherited collection is reused and cleared rather than replaced, so a second load does
      // not append the system privileges again.
      if (allPrivileges == null) {
        allPrivileges = new StringCollection();
      }
      else {
        allPrivileges.Clear();
      }
      allPrivileges.AddRange(((MySqlSecurity)Hierarchy.GetProperty(Utils.ConfigRes.SecurityObject)).SystemPrivileges);

      base.LoadToControls(localObject);
      
      MySqlUser user = (MySqlUser)localObject;
      // Setting Checked fires chkWithGrantOptions_CheckedChanged, which changes the user only when
      // loading is false.
      chkWithGrantOptions.Checked = user.WithGrantOptions;
    }

    protected override void InitGrid()
    {
      base.InitGrid();

      // This runs after base.InitGrid, and only the admin-option column is hidden.
      dgPrivilegesView.Columns[columnAdminOption].Visible = false;
    }

    protected override bool PrivilegeExists(string privilege)
    {
      // Case-insensitive: "GRANT OPTION" compares as 0 and returns false, while "Select" returns
      // true.
      return string.Compare(privilege, "Grant Option", true) != 0;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      // Layout is done here because Graphics.FromHwnd needs the window handle, and the text from
      // InitializeLanguage is already set by then.
      base.OnHandleCreated(e);

      // Alinha a CheckBox WithGrantOptions com a SelectAll
      chkWithGrantOptions.Left = chkSelectAll.Left + chkSelectAll.Width + 32;

      // Calcula o Width com base no Text da CheckBox
      System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle);
      // For example, text measuring 95.4 pixels gives a width of 95 + 20 = 115.
      chkWithGrantOptions.Width = (int)g.MeasureString(chkWithGrantOptions.Text, chkWithGrantOptions.Font).Width + 20;
      g.Dispose();
      g = null;
    }
    
    #region Controls
    
    /// <summary>
    /// Builds only the check box and wires its handler; the grid and chkSelectAll come from the
    /// base page.
    /// </summary>
    private void InitializeComponent()
    {
      this.chkWithGrantOptions = new System.Windows.Forms.CheckBox();
      // 
      // chkWithGrantOptions
      // 
      this.chkWithGrantOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkWithGrantOptions.Location = new System.Drawing.Point(140, 8);
      this.chkWithGrantOptions.Name = "chkWithGrantOptions";
      this.chkWithGrantOptions.TabIndex = 6;
      this.chkWithGrantOptions.Size = new System.Drawing.Size(120, 21);
      this.chkWithGrantOptions.CheckedChanged += new System.EventHandler(this.chkWithGrantOptions_CheckedChanged);
      // 
      // MySqlSystemPrivilegeEditorPage
      // 
      this.Controls.Add(chkWithGrantOptions);
      this.Name = "MySqlSystemPrivilegesEditorPage";
      this.ResumeLayout(false);
    }
    
    #endregion
    
    #region Language
    
    private void InitializeLanguage()
    {
      chkWithGrantOptions.Text = MySqlObjectEditorsRes.MySqlSystemPrivilegeEditorPage_chkWithGrantOptionsText;
    }
    
    #endregion

    #region Event Handlers
    
    private void chkWithGrantOptions_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!loading) {
        ((MySqlUser)LocalObject).WithGrantOptions = chkWithGrantOptions.Checked;
        WasChanged = true;
      }
    }
    
    #endregion
  }
}
