/*
 * Edits the general settings of an OracleRole: its name and how it is authenticated, with the
 * password fields inherited from the base page enabled only for password authentication.
 * LoadToControls fills the authentication list and copies the role into the controls. The
 * designer-wired SelectedIndexChanged handler maps the chosen position back to the Authentications
 * enum, stores it on the role unless the inherited loading flag is set, and updates the password
 * fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Security.Oracle;

internal class UserGeneralPage : DbUserEditorPage
{
    /// <summary>
    /// Creates a new editor that is used to edit or view the definition of privilege (Oracle role/MSSQL application role).
    /// </summary>
    /// <param name="localObject">Editing object. It is initialized by <see cref="Editor"/></param>
    public UserGeneralPage(DbObjectEditor localObject)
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
    /// Loads data from object to controls.
    /// </summary>
    public override void LoadToControls(DbObject localObject)
    {
        base.LoadToControls(localObject);

        OracleRole role = (OracleRole)LocalObject;

        bool supportsAuth = role.ConnectionSupport.IsSupported("SupportsUserAuthentication");
        // The list is cleared before refilling so repeated loads do not duplicate entries; Global
        // is added only when the connection reports SupportsUserAuthentication.
        cbAuthentication.Items.Clear();
        cbAuthentication.Items.Add(EditorMessages.NotIdentified());
        cbAuthentication.Items.Add(EditorMessages.ByPassword());
        cbAuthentication.Items.Add(EditorMessages.External());
        if (supportsAuth)
            cbAuthentication.Items.Add(EditorMessages.Global());

        // Same name handling as the profile page, but with the shared OracleNameConverter
        // instance: quotes are stripped, then Validate re-adds them only if the name is not valid.
        SchemaObjectNameConverter schemaConverter = (SchemaObjectNameConverter)OracleNameConverter.Instance;
        if (schemaConverter.IsQuoted(localObject.Name))
        {
            localObject.Name = schemaConverter.ClearQuotes(localObject.Name);
        }

        edPrivilegeGroupName.Text = schemaConverter.Validate(localObject.Name, ValidateOptions.QuotedIfNotValid | ValidateOptions.RemovingIllegalChars);
        edPrivilegeGroupName.Enabled = LocalObject.IsNotCreated;
        // Item positions double as Authentications values, so the order of the Add calls above
        // must match the enum order.
        cbAuthentication.SelectedIndex = (int)role.Authentication;   
        edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled = role.Authentication == Authentications.ByPassword;
    }

    /// <summary>
    /// Changes the width of edit, checkbox, and combo controls of this page.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
        base.OnResize(e);
        if (Parent != null && cbAuthentication != null)
        {
            int parentWidth = Parent.Width > 400 ? Parent.Width : 400;
            // A parent 400 wide or less gives 400 / 2.62 * 1.62 = 247, minus the combo's left edge
            // of 136, for a width of 111.
            cbAuthentication.Width = (int)(parentWidth / 2.62 * 1.62) - cbAuthentication.Left;
        }

    }
    /// <summary>
    /// Translates all text labels into the current language.
    /// </summary>
    void Translate()
    {
        lbTablespaceDefault.Text = ResourceStrings.RoleEditorDefaultTablespaceLabel();
    }


    #region Implementation
    private void cbAuthentications_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The index is converted before the loading check because the password fields must follow
        // the selection even while data is being loaded.
        Authentications selAuth = (Authentications)Enum.ToObject(typeof(Authentications), cbAuthentication.SelectedIndex);
        if (!loading)
        {
            ((OracleRole)LocalObject).Authentication = selAuth;
            WasChanged = true;
        }
        edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled = (selAuth == Authentications.ByPassword);
    }
    #endregion

    #region Windows Form Designer generated code

    private ComboBox cbAuthentication;
    private Label lbTablespaceDefault;
    private Container components = null;

    private void InitializeComponent()
    {
        this.cbAuthentication = new System.Windows.Forms.ComboBox();
        this.lbTablespaceDefault = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // edConfirmPassword
        // 
        this.edConfirmPassword.Location = new System.Drawing.Point(136, 104);
        this.edConfirmPassword.Name = "edConfirmPassword";
        this.edConfirmPassword.TabIndex = 7;
        // 
        // lbConfirmPassword
        // 
        this.lbConfirmPassword.Location = new System.Drawing.Point(16, 108);
        this.lbConfirmPassword.Name = "lbConfirmPassword";
        this.lbConfirmPassword.TabIndex = 6;
        // 
        // edPassword
        // 
        this.edPassword.Location = new System.Drawing.Point(136, 72);
        this.edPassword.Name = "edPassword";
        this.edPassword.TabIndex = 5;
        // 
        // lbPassword
        // 
        this.lbPassword.Location = new System.Drawing.Point(16, 76);
        this.lbPassword.Name = "lbPassword";
        this.lbPassword.TabIndex = 4;
        // 
        // edPrivilegeGroupName
        // 
        this.edPrivilegeGroupName.Name = "edPrivilegeGroupName";
        // 
        // lbName
        // 
        this.lbName.Name = "lbName";
        // 
        // cbAuthentication
        // 
        this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbAuthentication.Location = new System.Drawing.Point(136, 40);
        this.cbAuthentication.Name = "cbAuthentication";
        this.cbAuthentication.Size = new System.Drawing.Size(168, 21);
        this.cbAuthentication.TabIndex = 3;
        this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.cbAuthentications_SelectedIndexChanged);
        // 
        // lbTablespaceDefault
        // 
        this.lbTablespaceDefault.AutoSize = true;
        this.lbTablespaceDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTablespaceDefault.Location = new System.Drawing.Point(16, 44);
        this.lbTablespaceDefault.Name = "lbTablespaceDefault";
        this.lbTablespaceDefault.Size = new System.Drawing.Size(79, 16);
        this.lbTablespaceDefault.TabIndex = 2;
        // 
        // OracleRoleEditor
        // 
        this.Controls.Add(this.lbTablespaceDefault);
        this.Controls.Add(this.cbAuthentication);
        this.Name = "OracleRoleEditor";
        this.ResumeLayout(false);

    }
    #endregion

}
