using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;

/// <summary>
/// Shows object privileges. Only users can have the grant option column shown and cells focused.
/// </summary>
internal class ObjectPrivilegePage : DbObjectPrivilegeEditorPage
{
    /// <summary>
    /// Creates a new editor that is used to edit or view the definition of users to privileges.
    /// </summary>
    /// <param name="localObject">Editing object. It is initialized by <see cref="Editor"/></param>
    public ObjectPrivilegePage(DbObjectEditor localObject)
        : base(localObject)
    {
        InitializeComponent();
        Translate();
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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

    /// <summary>
    /// Initializes columns of privileges grid
    /// </summary>
    protected override void InitGrid()
    {
        base.InitGrid();
        // For anything that is not an OracleUser, the grant option column is hidden and no column
        // can take focus.
        bool supportUser = LocalObject is OracleUser;
        dgPrivilegesView.Columns[columnGrantOption].Visible = supportUser;
        for (int i = 0; i < dgPrivilegesView.Columns.Count; i++)
        {
            dgPrivilegesView.Columns[i].OptionsColumn.AllowFocus = supportUser;
        }
    }


    #region Implementation
    /// <summary>
    /// Translates all text labels into the current language.
    /// </summary>
    private void Translate()
    {
        /// Translate Label Users '.
        lbUsers.Text = ResourceStrings.ObjectPrivilegesPageUsersLabel();
    }

    #endregion

    #region Windows Form Designer generated code

    private Container components = null;

    /// <summary>
    /// Adds no controls. The grid and lbUsers used by this page are not created here.
    /// </summary>
    void InitializeComponent()
    {
        this.SuspendLayout();
        this.ResumeLayout(false);
    }
    #endregion

}
