/*
 * Provides the Oracle user editor page by moving an OracleUser's fields between the object and the
 * page's controls. LoadToControls fills the controls and decides which are enabled, from whether
 * the user is public and whether the connection supports "SupportsUserAuthentication". The event
 * handlers write each edit back to LocalObject and set WasChanged, but do nothing while the
 * inherited loading flag is set. The profile list holds only the current profile until its first
 * drop-down, when it is filled from the hierarchy's profile node. Typing a password sets
 * UserWasChanged, and AfterApplyChanges then clears PasswordExpired.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.Oracle
{
  /// <summary>
  /// <p>Provides an user editor for Oracle.</p>
  /// </summary>
  internal class OracleUserEditorPage : DbUserEditorPage
  {
    private NameCollection oraTablespaces;
    /// <summary>
    /// Guards the lazy profile list, not tablespaces: LoadToControls resets it to false and
    /// cbProfile_DropDown sets it to true after filling.
    /// </summary>
    private bool DefaultTablespacesFilled = false;
    /// <summary>
    /// Set by typing in either password box and reset on every load; read only by
    /// AfterApplyChanges.
    /// </summary>
    private bool UserWasChanged = false;
    private Label lbTablespaceDefault;
    private Label lbTablespaceTemporary;
    private ComboBox cbTablespacesDefault;
    private ComboBox cbTablespacesTemporary;
    private CheckBox chkExpired;
    private CheckBox chkLocked;
    private IContainer components = null;
    private ComboBox cbAuthentication;
    private Label lbProfile;
    private ComboBox cbProfile;
    private TextBox edExternal;
    private Label lbExternal;
    private Label lbAuthentication;

    public OracleUserEditorPage(DbObjectEditor editor) : base(editor)
    {
      InitializeComponent();
      // Assigns the resource texts, so it must run after InitializeComponent has created the
      // labels and check boxes.
      doIt();

      // The chained assignment reads edPrivilegeGroupName.Left once, so all controls get the same
      // value, e.g. 145 becomes 173.
      if (WinUtils.SystemHasLargeFonts)
        edPrivilegeGroupName.Left = 
          cbAuthentication.Left = 
          edPassword.Left = 
          edConfirmPassword.Left =
          edExternal.Left =
          cbTablespacesDefault.Left =
          cbTablespacesTemporary.Left =
          cbProfile.Left =
          chkExpired.Left =
          chkLocked.Left =
          edPrivilegeGroupName.Left + 28;
    }

    public override void AfterApplyChanges()
    {
      base.AfterApplyChanges();
      // Clears the local expiry flag after a typed password is applied, so a reload shows the
      // expired box unchecked and enabled.
      if (UserWasChanged)
        ((OracleUser)LocalObject).PasswordExpired = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        if (components != null) 
          components.Dispose();
      base.Dispose(disposing);
    }
    
    public override void LoadToControls(DbTools.DbObjects.DbObject localObject)
    {
      base.LoadToControls(localObject);
      
      UserWasChanged = false;

      OracleUser user = (OracleUser) localObject;

      bool enabled = user.IsPublic == false;
      // Gates the Global authentication item, the locked box, the external-name box and the
      // expired box.
      bool supportedPasswordExpired = user.ConnectionSupport.IsSupported("SupportsUserAuthentication");
      // Oprava Id 7038628:[SQL Tools Changes]  Tools changes the name of an object
      if (OracleNameConverter.Instance.IsQuoted(localObject.Name))
        localObject.Name  = OracleNameConverter.Instance.ClearQuotes(localObject.Name);
      // Quotes are stripped from the stored name first, and the displayed name is always
      // re-quoted.
      edPrivilegeGroupName.Text = OracleNameConverter.Instance.Validate(localObject.Name, ValidateOptions.TrimQuotes | ValidateOptions.QuoteAlways);
      edPrivilegeGroupName.Enabled = enabled && LocalObject.IsNotCreated;
      
      cbAuthentication.Items.Clear();
      cbAuthentication.Items.Add(OracleSR.Authentication_Database);
      cbAuthentication.Items.Add(OracleSR.Authentication_External);
      if (supportedPasswordExpired)
        cbAuthentication.Items.Add(OracleSR.Authentication_Global);
      // The item index is the enum value minus one, matching the +1 in
      // cbAuthentication_SelectedIndexChanged; a public user gets no selection (-1).
      cbAuthentication.SelectedIndex = (enabled ? (int)user.Authentication - 1 : -1);

      try
      {
        // If this fails, the error is reported and oraTablespaces keeps its earlier value, which
        // is null on first load.
        oraTablespaces = ((OracleSecurity)Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllTablespaces;
      } catch (Exception E)
      {
        ServiceManager.HandleException(this, E);
      }

      // The tablespace lists are built only while the inherited Initialized flag is false, so
      // later loads reuse them.
      if (  ! Initialized)
      {
        cbTablespacesDefault.Items.Clear();
        cbTablespacesTemporary.Items.Clear();
        if (oraTablespaces != null) 
          for (int i = 0; i < oraTablespaces.Count; i++)
        {
          string tablespace = oraTablespaces[i];
          cbTablespacesDefault.Items.Add(tablespace);
          cbTablespacesTemporary.Items.Add(tablespace);
        }
      }
      // IndexOf returns -1 for a tablespace not in the list, which leaves the combo with no
      // selection.
      cbTablespacesDefault.SelectedIndex  = cbTablespacesDefault.Items.IndexOf(user.DefaultTablespace);
      cbTablespacesTemporary.SelectedIndex = cbTablespacesDefault.Items.IndexOf(user.TemporaryTablespace);

      // Re-arms the lazy fill so the next drop-down reloads the profiles for this user.
      DefaultTablespacesFilled = false;
      cbProfile.Items.Clear();
      cbProfile.Items.Add(user.Profile);
      cbProfile.SelectedIndex = 0;
      edExternal.Text = user.ExternalName;
      chkExpired.Checked  = user.PasswordExpired;
      // An already expired password can't be unchecked here.
      chkExpired.Enabled  = enabled && ! user.PasswordExpired;
      chkLocked.Checked = user.AccountLocked;
      edPassword.Visible = lbPassword.Visible = user.Authentication != Authentications.External;
      edExternal.Visible = lbExternal.Visible = user.Authentication == Authentications.External;
      edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled = (enabled && (user.Authentication == Authentications.Database));
      lbName.Enabled = lbTablespaceDefault.Enabled = lbTablespaceTemporary.Enabled =
        cbTablespacesDefault.Enabled = cbTablespacesTemporary.Enabled = cbAuthentication.Enabled =
        lbProfile.Enabled = cbProfile.Enabled = edExternal.Enabled = lbExternal.Enabled = lbAuthentication.Enabled = enabled;
      // Overrides the enabled state set on the line above for the external controls, which also
      // need connection support.
      chkLocked.Enabled = lbExternal.Enabled = edExternal.Enabled = enabled && supportedPasswordExpired;
      chkExpired.Enabled &= supportedPasswordExpired;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      // The null check covers resizes that happen before InitializeComponent has created the
      // controls.
      if (Parent != null && edExternal != null)
      {
        // Widths use a floor of 400: for parent 400, 400/2.62*1.62 = 247.3, truncated to 247,
        // minus Left 145 gives a width of 102.
        int parentWidth = Parent.Width > 400 ? Parent.Width : 400;
        edExternal.Width = (int)(parentWidth / 2.62 * 1.62) - edExternal.Left;
        cbAuthentication.Width = (int)(parentWidth / 2.62 * 1.62) - cbAuthentication.Left;
        cbTablespacesDefault.Width = (int)(parentWidth / 2.62 * 1.62) - cbTablespacesDefault.Left;
        cbTablespacesTemporary.Width = (int)(parentWidth / 2.62 * 1.62) - cbTablespacesTemporary.Left;
        cbProfile.Width = (int)(parentWidth / 2.62 * 1.62) - cbProfile.Left;

        if (WinUtils.SystemHasLargeFonts)
        {
          // With large fonts the label moves up 6 px and grows taller to fit its text.
          lbTablespaceTemporary.Location = new System.Drawing.Point(16, 166);
          lbTablespaceTemporary.Height = 40;
        }
      }
    }

    /// <summary>
    /// Creates this page's own controls and configures the password and name controls from the base
    /// page. edExternal sits at the same spot as edPassword, and only one of them is shown at a
    /// time.
    /// </summary>
    private void InitializeComponent()
    {
      lbTablespaceDefault = new Label();
      lbTablespaceTemporary = new Label();
      cbTablespacesDefault = new ComboBox();
      cbTablespacesTemporary = new ComboBox();
      chkExpired = new CheckBox();
      chkLocked = new CheckBox();
      cbAuthentication = new ComboBox();
      lbProfile = new Label();
      cbProfile = new ComboBox();
      edExternal = new TextBox();
      lbExternal = new Label();
      lbAuthentication = new Label();
      SuspendLayout();
      // 
      // edConfirmPassword
      // 
      edConfirmPassword.Location = new System.Drawing.Point(145, 104);
      edConfirmPassword.Name = "edConfirmPassword";
      edConfirmPassword.Size = new System.Drawing.Size(256, 20);
      edConfirmPassword.TabIndex = 7;
      edConfirmPassword.TextChanged += edUserWasChanged_TextChanged;
      // 
      // lbConfirmPassword
      // 
      lbConfirmPassword.Location = new System.Drawing.Point(16, 108);
      lbConfirmPassword.Name = "lbConfirmPassword";
      lbConfirmPassword.TabIndex = 6;
      // 
      // edPassword
      // 
      edPassword.Location = new System.Drawing.Point(145, 72);
      edPassword.Name = "edPassword";
      edPassword.Size = new System.Drawing.Size(256, 20);
      edPassword.TabIndex = 5;
      edPassword.TextChanged += edUserWasChanged_TextChanged;
      // 
      // lbPassword
      // 
      lbPassword.Location = new System.Drawing.Point(16, 76);
      lbPassword.Name = "lbPassword";
      lbPassword.TabIndex = 4;
      // 
      // edPrivilegeGroupName
      // 
      edPrivilegeGroupName.Location = new System.Drawing.Point(145, 8);
      edPrivilegeGroupName.Name = "edPrivilegeGroupName";
      edPrivilegeGroupName.Size = new System.Drawing.Size(256, 20);
      // 
      // lbName
      // 
      lbName.Name = "lbName";
      // 
      // lbTablespaceDefault
      // 
      lbTablespaceDefault.FlatStyle = FlatStyle.Flat;
      lbTablespaceDefault.Location = new System.Drawing.Point(16, 140);
      lbTablespaceDefault.Name = "lbTablespaceDefault";
      lbTablespaceDefault.Size = new System.Drawing.Size(135, 32);
      lbTablespaceDefault.TabIndex = 8;
      // 
      // lbTablespaceTemporary
      // 
      lbTablespaceTemporary.FlatStyle = FlatStyle.Flat;
      lbTablespaceTemporary.Location = new System.Drawing.Point(16, 172);
      lbTablespaceTemporary.Name = "lbTablespaceTemporary";
      lbTablespaceTemporary.Size = new System.Drawing.Size(120, 32);
      lbTablespaceTemporary.TabIndex = 10;
      // 
      // cbTablespacesTemporary
      // 
      cbTablespacesTemporary.SelectedIndexChanged += new EventHandler(cbTablespacesTemporary_SelectedIndexChanged);
      // 
      // cbTablespacesDefault
      // 
      cbTablespacesDefault.DropDownStyle = ComboBoxStyle.DropDownList;
      cbTablespacesDefault.Location = new System.Drawing.Point(145, 136);
      cbTablespacesDefault.Name = "cbTablespacesDefault";
      cbTablespacesDefault.Size = new System.Drawing.Size(175, 21);
      cbTablespacesDefault.TabIndex = 9;
      cbTablespacesDefault.SelectedIndexChanged += new EventHandler(cbTablespacesDefault_SelectedIndexChanged);
      // 
      // cbTablespacesTemporary
      // 
      cbTablespacesTemporary.DropDownStyle = ComboBoxStyle.DropDownList;
      cbTablespacesTemporary.Location = new System.Drawing.Point(145, 168);
      cbTablespacesTemporary.Name = "cbTablespacesTemporary";
      cbTablespacesTemporary.Size = new System.Drawing.Size(175, 21);
      cbTablespacesTemporary.TabIndex = 11;
      // 
      // chkExpired
      // 
      chkExpired.FlatStyle = FlatStyle.Flat;
      chkExpired.Location = new System.Drawing.Point(145, 236);
      chkExpired.Name = "chkExpired";
      chkExpired.Size = new System.Drawing.Size(160, 24);
      chkExpired.TabIndex = 14;
      chkExpired.CheckedChanged += new EventHandler(chkExpired_CheckedChanged);
      // 
      // chkLocked
      // 
      chkLocked.FlatStyle = FlatStyle.Flat;
      chkLocked.Location = new System.Drawing.Point(145, 268);
      chkLocked.Name = "chkLocked";
      chkLocked.Size = new System.Drawing.Size(160, 24);
      chkLocked.TabIndex = 15;
      chkLocked.CheckedChanged += new EventHandler(chkLocked_CheckedChanged);
      // 
      // cbAuthentication
      // 
      cbAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
      cbAuthentication.Location = new System.Drawing.Point(145, 40);
      cbAuthentication.Name = "cbAuthentication";
      cbAuthentication.Size = new System.Drawing.Size(175, 21);
      cbAuthentication.TabIndex = 3;
      cbAuthentication.SelectedIndexChanged += new EventHandler(cbAuthentication_SelectedIndexChanged);
      // 
      // lbProfile
      // 
      lbProfile.AutoSize = true;
      lbProfile.FlatStyle = FlatStyle.Flat;
      lbProfile.Location = new System.Drawing.Point(16, 204);
      lbProfile.Name = "lbProfile";
      lbProfile.Size = new System.Drawing.Size(40, 16);
      lbProfile.TabIndex = 12;
      // 
      // cbProfile
      // 
      cbProfile.DropDownStyle = ComboBoxStyle.DropDownList;
      cbProfile.Location = new System.Drawing.Point(145, 200);
      cbProfile.Name = "cbProfile";
      cbProfile.Size = new System.Drawing.Size(176, 21);
      cbProfile.TabIndex = 13;
      cbProfile.SelectedIndexChanged += new EventHandler(cbProfile_SelectedIndexChanged);
      cbProfile.DropDown += new EventHandler(cbProfile_DropDown);
      // 
      // edExternal
      // 
      edExternal.Location = new System.Drawing.Point(145, 72);
      edExternal.Name = "edExternal";
      edExternal.Size = new System.Drawing.Size(256, 20);
      edExternal.TabIndex = 5;
      edExternal.Text = "";
      edExternal.TextChanged += new EventHandler(edExternal_TextChanged);
      // 
      // lbExternal
      // 
      lbExternal.AutoSize = true;
      lbExternal.FlatStyle = FlatStyle.Flat;
      lbExternal.Location = new System.Drawing.Point(16, 76);
      lbExternal.Name = "lbExternal";
      lbExternal.Size = new System.Drawing.Size(82, 16);
      lbExternal.TabIndex = 4;
      // 
      // lbAuthentication
      // 
      lbAuthentication.AutoSize = true;
      lbAuthentication.FlatStyle = FlatStyle.Flat;
      lbAuthentication.Location = new System.Drawing.Point(16, 44);
      lbAuthentication.Name = "lbAuthentication";
      lbAuthentication.Size = new System.Drawing.Size(79, 16);
      lbAuthentication.TabIndex = 2;
      // 
      // OracleUserEditor
      // 
      Controls.Add(lbAuthentication);
      Controls.Add(edExternal);
      Controls.Add(lbExternal);
      Controls.Add(cbProfile);
      Controls.Add(lbProfile);
      Controls.Add(cbAuthentication);
      Controls.Add(chkLocked);
      Controls.Add(chkExpired);
      Controls.Add(cbTablespacesTemporary);
      Controls.Add(cbTablespacesDefault);
      Controls.Add(lbTablespaceTemporary);
      Controls.Add(lbTablespaceDefault);
      Name = "OracleUserEditor";
      ResumeLayout(false);
    }

    private void doIt()
    {
      lbTablespaceDefault.Text = OracleObjectEditorsRes.OracleUserEditorPage_lbTablespaceDefaultText;
      lbTablespaceTemporary.Text = OracleObjectEditorsRes.OracleUserEditorPage_lbTablespaceTemporaryText;
      chkExpired.Text = OracleObjectEditorsRes.OracleUserEditorPage_chkExpiredText;
      chkLocked.Text = OracleObjectEditorsRes.OracleUserEditorPage_chkLockedText;
      lbProfile.Text = OracleObjectEditorsRes.OracleUserEditorPage_lbProfileText;
      lbExternal.Text = OracleObjectEditorsRes.OracleUserEditorPage_lbExternalText;
      lbAuthentication.Text = OracleObjectEditorsRes.OracleUserEditorPage_lbAuthenticationText;
    }

    #region Zpracovani udalosti

    private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A selected index of -1 maps to enum value 0.
      Authentications authentication = (Authentications) Enum.ToObject(typeof(Authentications), cbAuthentication.SelectedIndex + 1);

      if (!loading)
      {
        ((OracleUser)LocalObject).Authentication = authentication;
        WasChanged = true;
      }
      
      edPassword.Visible = lbPassword.Visible = authentication != Authentications.External;
      edExternal.Visible = lbExternal.Visible = authentication == Authentications.External;
      edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled = (authentication == Authentications.Database);
    }

    private void cbTablespacesDefault_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        ((OracleUser)LocalObject).DefaultTablespace = (string)cbTablespacesDefault.SelectedItem;
        WasChanged = true;
      }
    }

    private void cbTablespacesTemporary_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        ((OracleUser)LocalObject).TemporaryTablespace = (string)cbTablespacesTemporary.SelectedItem;
        WasChanged = true;
      }
    }

    private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        OracleUser user = (OracleUser)LocalObject;
        // The drop-down refill resets the text, so only a real difference marks the page changed.
        if (user.Profile != cbProfile.Text)
        {
          user.Profile = cbProfile.Text;
          WasChanged = true;
        }
      }
    }

    private void chkExpired_CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        ((OracleUser)LocalObject).PasswordExpired = chkExpired.Checked;
        WasChanged = true;
      }
    }

    private void chkLocked_CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        ((OracleUser)LocalObject).AccountLocked = chkLocked.Checked;
        WasChanged = true;
      }
    }


    #endregion Zpracovani udalosti

    private void edExternal_TextChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        ((OracleUser)LocalObject).ExternalName = edExternal.Text;
        WasChanged = true;
      }
    }

    private void cbProfile_DropDown(object sender, EventArgs e)
    {
      // After the first fill for the current load, later drop-downs keep the list.
      if (DefaultTablespacesFilled)
        return;

      JallaRel.DbTools.ServiceManager.Wait.Start();
      try
      {
        cbProfile.Items.Clear();
        INode profileNode = Hierarchy.ExpandPath(GlossaryRes.Profiles, false, true);
        if (profileNode != null)
        {
          // Synchronize is paired with RestoreSyncState in the finally block, so the sync state is
          // restored even if GetChildren throws.
          Hierarchy.Synchronize();
          try
          {
            System.Collections.IList list = Hierarchy.GetChildren(profileNode);
            foreach (INode node in list)
              cbProfile.Items.Add(node.Text);
          }
          finally
          {
            Hierarchy.RestoreSyncState();
          }
        }
        // Reselects the user's profile by text, since the list was cleared and rebuilt.
        cbProfile.Text = ((OracleUser)LocalObject).Profile;
      }
      finally
      {
        JallaRel.DbTools.ServiceManager.Wait.Stop();
        // Set in finally, so a failed fill is not retried until the next LoadToControls.
        DefaultTablespacesFilled = true;
      }
    }

    private void edUserWasChanged_TextChanged(object sender, EventArgs e)
    {
      UserWasChanged = true;
    }
  }
}
