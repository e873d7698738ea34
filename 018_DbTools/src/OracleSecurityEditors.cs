/*
 * Builds the Oracle security screens: two tabbed editors for users and roles, three list viewers
 * for users, roles and profiles, and a column dialog used for clusters. Each editor fills its tab
 * control in InitializeComponent, sets tab titles in InitializeUI, and then registers each tab
 * page with the page type that fills it, an image index and a help keyword. Each viewer adds typed
 * columns to the inherited dtDbObjects table and turns one DbObject into the values for one row.
 * The column dialog re-lays out inherited controls, hides the ones a cluster column does not use,
 * and filters the type list after loading.
 */
using System.ComponentModel;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Security;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Utils;

#region ROLE-related classes

/// <summary>
/// Security editor with four registered tabs: the inherited general tab plus role, system-privilege
/// and object-privilege tabs, each mapped to the page type that supplies its contents.
/// </summary>
internal class UserEditor: DbSecurityEditor
{
    /// <summary>
    /// InitializeComponent in this class never assigns this container, so it stays null unless
    /// something else sets it; that is why Dispose checks it before disposing.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TabPage tpRole;
    private TabPage tpSystem;
    private TabPage tpObject;

    /// <summary>
    /// Order matters here: InitializeComponent creates the three tab pages, InitializeUI sets their
    /// titles, and only then can the pages be registered, because editorPages.Add and the
    /// ImageIndex and Tag assignments all touch the page objects.
    /// </summary>
    public UserEditor(ISecurityManager manager): base(manager)
    {
        InitializeComponent();

        InitializeUI();

        // Each registration follows the same pattern: the tab page is keyed to a page type in
        // editorPages, gets an image index looked up by id from ImageRepository, and carries a
        // help keyword in its Tag.
        editorPages.Add(tpGeneral, typeof(UserGeneralPage));
        tpGeneral.ImageIndex = ImageRepository.GetImageIndex(1103);
        tpGeneral.Tag = OracleHelpKeywords.RoleGeneralPageKeyword;

        editorPages.Add(tpRole, typeof(RolePage));
        tpRole.ImageIndex = ImageRepository.GetImageIndex(1104);
        tpRole.Tag = OracleHelpKeywords.RoleRolePrivilegesPageKeyword;

        editorPages.Add(tpSystem, typeof(SystemPrivilegePage));
        tpSystem.ImageIndex = ImageRepository.GetImageIndex(1101);
        tpSystem.Tag = OracleHelpKeywords.RoleSystemPrivilegesPageKeyword;

        editorPages.Add(tpObject, typeof(ObjectPrivilegePage));
        tpObject.ImageIndex = ImageRepository.GetImageIndex(1106);
        tpObject.Tag = OracleHelpKeywords.RoleObjectPrivilegesPageKeyword;

        // These two fields hold the creation and alteration messages taken from EditorMessages for
        // a user; a fresh CommandTargetHelper is created per editor instance.
        objectCreated = EditorMessages.NewOracleUser();
        objectAltered = EditorMessages.AlteredOracleUser();
        commandHelper = new CommandTargetHelper();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tpRole                 = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tpSystem               = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tpObject               = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tpRole.SuspendLayout();
        this.tpSystem.SuspendLayout();
        this.tpObject.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabControl
        // 
        this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                           this.tpRole,
                                                                                           this.tpSystem,
                                                                                           this.tpObject});
        this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabControl_SelectionChanged);
        // 
        // tpRole
        // 
        this.tpRole.AutoScroll      = true;
        this.tpRole.Name            = "tpRole";
        this.tpRole.TabIndex        = 1;
        // 
        // tpSystem
        // 
        this.tpSystem.AutoScroll    = true;
        this.tpSystem.Name          = "tpSystem";
        this.tpSystem.TabIndex      = 2;
        // 
        // tpObject
        // 
        this.tpObject.AutoScroll    = true;
        this.tpObject.Name          = "tpObject";
        this.tpObject.TabIndex      = 3;
        this.tpRole.ResumeLayout(false);
        this.tpSystem.ResumeLayout(false);
        this.tpObject.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Sets the visible titles of the three tabs from ResourceStrings, so it must run after
    /// InitializeComponent has created them.
    /// </summary>
    private void InitializeUI()
    {
        tpRole.Title    = ResourceStrings.RoleSecurityRoleTabTitle();
        tpSystem.Title  = ResourceStrings.RoleSecuritySystemTabTitle();
        tpObject.Title  = ResourceStrings.RoleSecurityObjectTabTitle();

    }

    /// <summary>
    /// Wired to tabControl.SelectionChanged in InitializeComponent; it ignores both page arguments
    /// and calls UpdateSelectedObject on every change of tab.
    /// </summary>
    private void tabControl_SelectionChanged(TabControl tabControl, TabPage oldPage, TabPage newPage)
    {
        // Tab pages were changed, need to force its contents to load
        UpdateSelectedObject();
    }
}

/// <summary>
/// Security editor with two registered tabs: the inherited general tab mapped to RoleGeneralPage
/// and a password tab mapped to OracleProfilePasswordEditor.
/// </summary>
internal class RoleEditor: DbSecurityEditor
{
    /// <summary>
    /// Never assigned by this class's InitializeComponent, so Dispose must tolerate it being null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TabPage tpPassword;

    /// <summary>
    /// InitializeComponent creates tpPassword and InitializeUI titles it before the two pages are
    /// registered below.
    /// </summary>
    public RoleEditor(ISecurityManager manager) : base(manager)
    {
        InitializeComponent();

        InitializeUI();

        editorPages.Add(tpGeneral, typeof(RoleGeneralPage));
        tpGeneral.ImageIndex = ImageRepository.GetImageIndex(1108);
        tpGeneral.Tag = OracleHelpKeywords.ProfileGeneralPageKeyword;

        // The password tab is filled by OracleProfilePasswordEditor and tagged with the profile
        // password-limits help keyword.
        editorPages.Add(tpPassword, typeof(OracleProfilePasswordEditor));
        tpPassword.ImageIndex = ImageRepository.GetImageIndex(1107);
        tpPassword.Tag = OracleHelpKeywords.ProfilePasswordLimitsPageKeyword;

        // Messages shown when a role is created or altered; unlike UserEditor, no commandHelper is
        // assigned here.
        objectCreated = EditorMessages.NewOracleRole();
        objectAltered = EditorMessages.AlteredOracleRole();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tpPassword        = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tpPassword.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabControl
        // 
        this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                            this.tpPassword});

        // 
        // tpPassword
        // 
        this.tpPassword.AutoScroll      = true;
        this.tpPassword.Name            = "tpPassword";
        this.tpPassword.TabIndex        = 1;
        this.tpPassword.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Titles the single extra tab; requires tpPassword to exist already.
    /// </summary>
    private void InitializeUI()
    {
        tpPassword.Title = ResourceStrings.ProfileSecurityPasswordTabTitle();
    }
}
#endregion

#region VIEW-classes

/// <summary>
/// List viewer that adds seven user columns to the inherited dtDbObjects table and maps each
/// OracleUser to one row of values.
/// </summary>
internal class UserListViewer: DbObjectCollectionViewer
{
    /// <summary>
    /// Internal column names, static and shared by all instances; the constructor copies them into
    /// ColumnName, and they are kept separate from the localized captions set in InitializeUI.
    /// </summary>
    protected static string AccountStatusColumnName        = "AccountStatus";
    protected static string DefaultTablespaceColumnName    = "DefaultTablespace";
    protected static string TemporaryTablespaceColumnName  = "TemporaryTablespace";
    protected static string ProfileColumnName              = "Profile";
    protected static string PasswordExpiredColumnName      = "PasswordExpired";
    protected static string AccountLockedColumnName        = "AccountLocked";
    protected static string CreatedColumnName              = "Created";
    /// <summary>
    /// Assigned a new Container in InitializeComponent, so in this class it is not null after
    /// construction.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private System.Data.DataColumn dcAccountStatus;
    private System.Data.DataColumn dcDefaultTablespace;
    private System.Data.DataColumn dcTemporaryTablespace;
    private System.Data.DataColumn dcProfile;
    private System.Data.DataColumn dcPasswordExpired;
    private System.Data.DataColumn dcAccountLocked;
    private System.Data.DataColumn dcCreated;

    /// <summary>
    /// Columns are created and typed in InitializeComponent, captioned in InitializeUI, and only
    /// then named, so the dc fields must be non-null before the ColumnName assignments below.
    /// </summary>
    public UserListViewer()
    {
        InitializeComponent();
        InitializeUI();
        helpKeyword = OracleHelpKeywords.UsersPageKeyword;

        // Set up internal name for columns
        dcAccountStatus.ColumnName      = UserListViewer.AccountStatusColumnName;
        dcDefaultTablespace.ColumnName  = UserListViewer.DefaultTablespaceColumnName;
        dcTemporaryTablespace.ColumnName= UserListViewer.TemporaryTablespaceColumnName;
        dcProfile.ColumnName            = UserListViewer.ProfileColumnName;
        dcPasswordExpired.ColumnName    = UserListViewer.PasswordExpiredColumnName;
        dcAccountLocked.ColumnName      = UserListViewer.AccountLockedColumnName;
        dcCreated.ColumnName            = UserListViewer.CreatedColumnName;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.dcAccountStatus = new System.Data.DataColumn();
        this.dcDefaultTablespace = new System.Data.DataColumn();
        this.dcTemporaryTablespace = new System.Data.DataColumn();
        this.dcProfile = new System.Data.DataColumn();
        this.dcPasswordExpired = new System.Data.DataColumn();
        this.dcAccountLocked = new System.Data.DataColumn();
        this.dcCreated = new System.Data.DataColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
        this.SuspendLayout();
        // 
        // dtDbObjects
        // 
        this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                                           this.dcAccountStatus,
                                                                           this.dcDefaultTablespace,
                                                                           this.dcTemporaryTablespace,
                                                                           this.dcProfile,
                                                                           this.dcPasswordExpired,
                                                                           this.dcAccountLocked,
                                                                           this.dcCreated});
        // 
        // dcAccountStatus
        // 
        this.dcAccountStatus.DataType = typeof(string);
        this.dcAccountStatus.DefaultValue = "";
        // 
        // dcDefaultTablespace
        // 
        this.dcDefaultTablespace.DataType = typeof(string);
        this.dcDefaultTablespace.DefaultValue = "";
        // 
        // dcTemporaryTablespace
        // 
        this.dcTemporaryTablespace.DataType = typeof(string);
        this.dcTemporaryTablespace.DefaultValue = "";
        // 
        // dcProfile
        // 
        this.dcProfile.DataType = typeof(string);
        this.dcProfile.DefaultValue = "";
        // 
        // dcPasswordExpired
        // 
        this.dcPasswordExpired.DataType = typeof(bool);
        this.dcPasswordExpired.DefaultValue = false;
        // 
        // dcAccountLocked
        // 
        this.dcAccountLocked.DataType = typeof(bool);
        this.dcAccountLocked.DefaultValue = false;
        // 
        // dcCreated
        // 
        this.dcCreated.DataType = typeof(string);
        this.dcCreated.DefaultValue = "";
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private void InitializeUI()
    {
        // Column's captions
        dcAccountStatus.Caption      = ResourceStrings.UserViewerAccountStatusCaption();
        dcDefaultTablespace.Caption	 = ResourceStrings.UserViewerDefaultTablespaceCaption();
        dcTemporaryTablespace.Caption= ResourceStrings.UserViewerTemporaryTablespaceCaption();
        dcProfile.Caption            = ResourceStrings.UserViewerProfileCaption();
        dcPasswordExpired.Caption    = ResourceStrings.UserViewerPasswordExpiredCaption();
        dcAccountLocked.Caption      = ResourceStrings.UserViewerAccountLockedCaption();
        dcCreated.Caption            = ResourceStrings.UserViewerCreatedCaption();
    }

    /// <summary>
    /// Builds the row as name, the object itself, then the seven user values in the same order the
    /// columns were added in InitializeComponent; reordering either list would put values under the
    /// wrong columns. PasswordExpired and AccountLocked go into the two bool columns, the rest into
    /// string columns.
    /// </summary>
    protected override object[] GetDbObjectRow(DbObject dbObject)
    {
        if (dbObject is OracleUser)
        {
            OracleUser o = (OracleUser)dbObject;
            return new object[]{
                                   o.Name,
                                   o,
                                   o.AccountStatus, o.DefaultTablespace, o.TemporaryTablespace, o.Profile, 
                                   o.PasswordExpired, o.AccountLocked, o.Created
                               };
        }
        // Any object that is not an OracleUser, including null, yields null instead of a row.
        return null;
    }
}

/// <summary>
/// List viewer that adds one Authentication column and maps each OracleRole to a three-value row.
/// </summary>
internal class RoleListViewer: DbObjectCollectionViewer
{
    protected static string AuthenticationColumnName       = "Authentication";
    /// <summary>
    /// Assigned a new Container in InitializeComponent, so Dispose finds it non-null here.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private System.Data.DataColumn dcAuthentication;

    /// <summary>
    /// The column is created in InitializeComponent and captioned in InitializeUI before its
    /// internal name is set.
    /// </summary>
    public RoleListViewer()
    {
        InitializeComponent();
        InitializeUI();
        helpKeyword = OracleHelpKeywords.RolesPageKeyword;

        // Set up internal name for columns
        dcAuthentication.ColumnName      = RoleListViewer.AuthenticationColumnName;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.dcAuthentication = new System.Data.DataColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
        this.SuspendLayout();
        // 
        // dtDbObjects
        // 
        this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                                           this.dcAuthentication});
        // 
        // dcAuthentication
        // 
        this.dcAuthentication.DataType = typeof(string);
        this.dcAuthentication.DefaultValue = "";
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private void InitializeUI()
    {
        // Column's captions
        dcAuthentication.Caption     = ResourceStrings.RoleViewerAuthenticationCaption();
    }

    /// <summary>
    /// Row is name, the object itself, then the role's PasswordRequired value for the
    /// Authentication column; the same order as the columns matters.
    /// </summary>
    protected override object[] GetDbObjectRow(DbObject dbObject)
    {
        if (dbObject is OracleRole)
        {
            return new object[]{
                                   dbObject.Name,
                                   dbObject,
                                   ((OracleRole)dbObject).PasswordRequired
                               };
        }
        // Objects that are not an OracleRole, or null, give null.
        return null;
    }
}

/// <summary>
/// List viewer that adds six string columns of profile limits and maps each OracleProfile to one
/// row.
/// </summary>
internal class ProfileListViewer: DbObjectCollectionViewer
{
    /// <summary>
    /// Unlike the user and role viewers, these internal names contain spaces, so code looking a
    /// column up by name must use them exactly as written.
    /// </summary>
    protected static string LoginAttemptsColumnName        = "Login Attempts";
    protected static string PasswordLifeTimeColumnName     = "Password LifeTime";
    protected static string LockTimeColumnName             = "Lock Time";
    protected static string ConnectTimeColumnName          = "Connect Time";
    protected static string IdleTimeColumnName             = "Idle Time";
    protected static string SessionsPerUserColumnName      = "Sessions Per User";
    private System.ComponentModel.IContainer components;

    private System.Data.DataColumn dcLoginAttempts;
    private System.Data.DataColumn dcPasswordLifeTime;
    private System.Data.DataColumn dcLockTime;
    private System.Data.DataColumn dcConnectTime;
    private System.Data.DataColumn dcIdleTime;
    private System.Data.DataColumn dcSessionsPerUser;

    /// <summary>
    /// Same order as the other viewers: create columns, caption them, then assign the internal
    /// names.
    /// </summary>
    public ProfileListViewer()
    {
        InitializeComponent();
        InitializeUI();
        helpKeyword = OracleHelpKeywords.ProfilesPageKeyword;

        // Set up internal name for columns
        dcLoginAttempts.ColumnName   = ProfileListViewer.LoginAttemptsColumnName;
        dcPasswordLifeTime.ColumnName= ProfileListViewer.PasswordLifeTimeColumnName;
        dcLockTime.ColumnName        = ProfileListViewer.LockTimeColumnName;
        dcConnectTime.ColumnName     = ProfileListViewer.ConnectTimeColumnName;
        dcIdleTime.ColumnName        = ProfileListViewer.IdleTimeColumnName;
        dcSessionsPerUser.ColumnName = ProfileListViewer.SessionsPerUserColumnName;


    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.dcLoginAttempts = new System.Data.DataColumn();
        this.dcPasswordLifeTime = new System.Data.DataColumn();
        this.dcLockTime = new System.Data.DataColumn();
        this.dcConnectTime = new System.Data.DataColumn();
        this.dcIdleTime = new System.Data.DataColumn();
        this.dcSessionsPerUser = new System.Data.DataColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
        this.SuspendLayout();
        // 
        // dtDbObjects
        // 
        this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                                           this.dcLoginAttempts,
                                                                           this.dcPasswordLifeTime,
                                                                           this.dcLockTime,
                                                                           this.dcConnectTime,
                                                                           this.dcIdleTime,
                                                                           this.dcSessionsPerUser});
        // 
        // dcLoginAttempts
        // 
        this.dcLoginAttempts.DataType = typeof(string);
        this.dcLoginAttempts.DefaultValue = "";
        // 
        // dcPasswordLifeTime
        // 
        this.dcPasswordLifeTime.DataType = typeof(string);
        this.dcPasswordLifeTime.DefaultValue = "";
        // 
        // dcLockTime
        // 
        this.dcLockTime.DataType = typeof(string);
        this.dcLockTime.DefaultValue = "";
        // 
        // dcConnectTime
        // 
        this.dcConnectTime.DataType = typeof(string);
        this.dcConnectTime.DefaultValue = "";
        // 
        // dcIdleTime
        // 
        this.dcIdleTime.DataType = typeof(string);
        this.dcIdleTime.DefaultValue = "";
        // 
        // dcSessionsPerUser
        // 
        this.dcSessionsPerUser.DataType = typeof(string);
        this.dcSessionsPerUser.DefaultValue = "";
        ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private void InitializeUI()
    {
        // Column's captions
        dcLoginAttempts.Caption      = ResourceStrings.ProfileViewerFailedLoginAttemptsCaption();
        dcPasswordLifeTime.Caption   = ResourceStrings.ProfileViewerPasswordLifeTimeCaption();
        dcLockTime.Caption           = ResourceStrings.ProfileViewerPasswordLockTimeCaption();
        dcConnectTime.Caption        = ResourceStrings.ProfileViewerConnectTimeCaption();
        dcIdleTime.Caption           = ResourceStrings.ProfileViewerIdleTimeCaption();
        dcSessionsPerUser.Caption    = ResourceStrings.ProfileViewerSessionsPerUserCaption();
    }

    /// <summary>
    /// Row is name, the object itself, then the six limits in column order: failed login attempts,
    /// password lifetime, password lock time, connect time, idle time, sessions per user.
    /// </summary>
    protected override object[] GetDbObjectRow(DbObject dbObject)
    {
        if (dbObject is OracleProfile)
        {
            OracleProfile p = (OracleProfile)dbObject;
            return new object[]{
                                   dbObject.Name,
                                   dbObject,
                                   p.FailedLoginAttempts,
                                   p.PasswordLifeTime,
                                   p.PasswordLockTime,
                                   p.ConnectTime,
                                   p.IdleTime,
                                   p.SessionsPerUser
                               };
        }
        // Non-profile objects and null give no row.
        return null;
    }

}
#endregion

#region DIALOG-classes

/// <summary>
/// Column dialog for cluster columns: it reuses OracleColumnEditorForm, hides the controls it does
/// not use, removes BLOB types from the type list and becomes read-only once the column exists.
/// </summary>
internal class OracleColumnEditor: OracleColumnEditorForm 
{
    public OracleColumnEditor() : base()
    {
        // Nullable, primary-key and unique options, default value and comment are all hidden,
        // leaving only name, type, length, precision and scale.
        this.chkNullable.Visible    = chkPrimary.Visible = chkUnique.Visible = false;
        this.lbDefaultValue.Visible = this.edDefaultValue.Visible = false;
        this.lbComment.Visible      = this.edComment.Visible = false;
        this.HelpKeyword            = OracleHelpKeywords.ColumnEditorClusterKeyword;

        // Runs after the base constructor, so it repositions controls the base form already
        // created.
        InitializeUI();
    }

    protected override void LoadToControls()
    {
        // The filter below runs on whatever the base load put into cbColumnType. It walks from the
        // last item to the first so that RemoveAt never shifts an item not yet visited; each item
        // is cast to string, then OracleColumnType, then DbColumnType to read IsBlob, so an item
        // that is not a string would throw.
        base.LoadToControls ();

        // Remove BLOB types from the list because they cannot be updated in a CLUSTER
        for(int i=cbColumnType.Items.Count-1; i >= 0; i--)
            if (((DbColumnType)(OracleColumnType)(string)cbColumnType.Items[i]).IsBlob)
                cbColumnType.Items.RemoveAt(i);
        
        // The dialog is editable only while the column is not yet created; for any existing column
        // every control is read-only.
        this.ReadOnly               = !this.localObject.IsNotCreated;
    }


    /// <summary>
    /// Re-lays out the inherited controls for the smaller cluster form: fixed positions, sizes and
    /// a tab order running from name through type, length, precision and scale.
    /// </summary>
    private void InitializeUI()
    {
        // Layout is suspended and the three spin editors' Properties are put into BeginInit so the
        // changes below apply as one batch; each BeginInit has a matching EndInit at the end.
        this.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();
        // 
        // lbColumnName
        // 
        this.lbColumnName.Visible = true;
        this.lbColumnName.TabIndex = 0;
        // 
        // edColumnName
        // 
        this.edColumnName.Size = new System.Drawing.Size(345, 21);
        this.edColumnName.Visible = true;
        this.edColumnName.TabIndex = 1;
        // 
        // lbColumnType
        // 
        this.lbColumnType.Location = new System.Drawing.Point(8, 56);
        this.lbColumnType.TabIndex = 2;
        this.lbColumnType.Visible = true;
        // 
        // cbColumnType
        // 
        this.cbColumnType.DropDownWidth = 160;
        this.cbColumnType.ItemHeight = 13;
        this.cbColumnType.Location = new System.Drawing.Point(8, 72);
        this.cbColumnType.Size = new System.Drawing.Size(224, 21);
        this.cbColumnType.TabIndex = 3;
        this.cbColumnType.Visible = true;
        // 
        // lbLength
        // 
        this.lbLength.Location = new System.Drawing.Point(248, 56);
        this.lbLength.TabIndex = 4;
        this.lbLength.Visible = true;
        // 
        // lbPrecision
        // 
        this.lbPrecision.Location = new System.Drawing.Point(8, 104);
        this.lbPrecision.TabIndex = 6;
        this.lbPrecision.Visible = true;
        // 
        // lbScale
        // 
        this.lbScale.Location = new System.Drawing.Point(248, 104);
        this.lbScale.TabIndex = 8;
        this.lbScale.Visible = true;
        // 
        // udPrecision
        // 
        this.udPrecision.EditValue = new decimal(new int[] {0, 0, 0, 0});
        this.udPrecision.Location = new System.Drawing.Point(8, 120);
        this.udPrecision.Name = "udPrecision";
        this.udPrecision.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
        this.udPrecision.Size = new System.Drawing.Size(224, 20);
        this.udPrecision.TabIndex = 7;
        // 
        // udScale
        // 
        this.udScale.EditValue = new decimal(new int[] {0, 0, 0, 0});
        this.udScale.Location = new System.Drawing.Point(248, 120);
        this.udScale.Name = "udScale";
        this.udScale.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
        this.udScale.Size = new System.Drawing.Size(105, 20);
        this.udScale.TabIndex = 9;
        // 
        // udLength
        // 
        this.udLength.EditValue = 0;
        this.udLength.Location = new System.Drawing.Point(248, 72);
        this.udLength.Name = "udLength";
        this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
        this.udLength.Size = new System.Drawing.Size(105, 20);
        this.udLength.TabIndex = 5;
        // 
        // btHelp
        // 
        this.btHelp.Location = new System.Drawing.Point(278, 176);
        this.btHelp.Visible = true;
        // 
        // btCancel
        // 
        this.btCancel.Location = new System.Drawing.Point(198, 176);
        this.btCancel.Visible = true;
        // 
        // btOK
        // 
        this.btOK.Location = new System.Drawing.Point(118, 176);
        this.btOK.Visible = true;
        // 
        // EditorForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.ClientSize = new System.Drawing.Size(361, 210);
        // The thirteen controls are added to the form's Controls; the checkboxes, default-value
        // and comment controls hidden in the constructor are not in this list.
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                       this.btHelp,
                                                                       this.btCancel,
                                                                       this.btOK,
                                                                       this.udLength,
                                                                       this.udScale,
                                                                       this.udPrecision,
                                                                       this.cbColumnType,
                                                                       this.edColumnName,
                                                                       this.lbColumnName,
                                                                       this.lbColumnType,
                                                                       this.lbLength,
                                                                       this.lbPrecision,
                                                                       this.lbScale});
        this.Name = "OracleColumnClusterEditorForm";
        ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
        // Resumes layout without forcing an immediate layout pass, matching the SuspendLayout at
        // the start.
        this.ResumeLayout(false);

    }

}

#endregion
