/*
 * Edits an Oracle user's properties on one page. LoadToControls copies the name, authentication,
 * tablespaces, profile and security flags from an OracleUser into the controls and sets which
 * controls are visible and enabled. Each change handler then writes its control's value back to
 * LocalObject and sets WasChanged, but only while the inherited loading flag is off. The full
 * profile list is fetched from the hierarchy on the first dropdown after each load. Any password
 * edit sets passwordWasChanged, so AfterApplyChanges clears PasswordExpired once changes are
 * applied.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.XEditors;
using JallaRel.XGrid;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Security;

internal class OracleUserEditor : JallaRel.DbTools.Security.DbUserEditorPage
{
	private Label  lbDefault;
	private Label  lbTemporary;
	private ComboBox  cbDefault;
	private ComboBox  cbTemporary;
	private System.ComponentModel.IContainer components;

	private ComboBox cbAuthentication;
	private CheckBox chkExpired;
	private CheckBox chkLocked;
	private Label lbProfile;
	private ComboBox cbProfile;
	private NameCollection dataTSpaces;
	private TextBox edExternal;
	private Label lbExternal;
	private Label lbAuthentication;
	/// <summary>
	/// Set after the profile dropdown has been filled from the hierarchy, so later dropdowns skip
	/// the fetch; LoadToControls resets it.
	/// </summary>
	private bool loadingprofile = false;
	/// <summary>
	/// Set by a text change in either password box; LoadToControls resets it.
	/// </summary>
	private bool passwordWasChanged = false;

	public OracleUserEditor(DbObjectEditor holder) : base(holder)
	{
		InitializeComponent();
		LoadLocalization();
		if (WinUtils.SystemHasLargeFonts)
		{
			// The chained assignment reads edPrivilegeGroupName.Left before any write, so every
			// editor moves to the old name position plus 28 pixels, leaving room for wider labels.
			edPrivilegeGroupName.Left = cbAuthentication.Left = edPassword.Left = edConfirmPassword.Left = 
				edExternal.Left = cbDefault.Left = cbTemporary.Left =  cbProfile.Left = chkExpired.Left = chkLocked.Left = edPrivilegeGroupName.Left + 28;
		}
	}

	public override void AfterApplyChanges()
	{
		base.AfterApplyChanges();
		// A password typed since the last load means the account is no longer expired on the local
		// object.
		if (passwordWasChanged)
			((OracleUser)LocalObject).PasswordExpired = false; 
	}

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

	public override void LoadToControls(DbObject localObject)
	{
		base.LoadToControls(localObject);
		passwordWasChanged = false;

		OracleUser user = (OracleUser)localObject;
		bool UserIsNotPublic = !user.IsPublic;
		bool SupportsUserAuthentication = user.ConnectionSupport.IsSupported("SupportsUserAuthentication");

		// Name
		if (OracleNameConverter.Instance.IsQuoted(localObject.Name))
			localObject.Name = OracleNameConverter.Instance.ClearQuotes(localObject.Name);

		// Quotes are stripped first, then the name is upper-cased and quoted only where the
		// converter requires it.
		edPrivilegeGroupName.Text = OracleNameConverter.Instance.Validate(localObject.Name, ValidateOptions.UpperCase | ValidateOptions.QuoteIfNeeded);
		// The name can be edited only for a non-public user that does not exist yet.
		edPrivilegeGroupName.Enabled = UserIsNotPublic && LocalObject.IsNotCreated;

		// Authentication 
		cbAuthentication.Items.Clear();
		cbAuthentication.Items.Add(EditorMessages.PasswordAuthentication());
		cbAuthentication.Items.Add(EditorMessages.ExternalAuthentication());
		if (SupportsUserAuthentication) {
			cbAuthentication.Items.Add(EditorMessages.GlobalAuthentication());
		}
		// Combo order is password, external, global, so the index is the enum value minus 1; a
		// public user gets -1, which leaves nothing selected.
		cbAuthentication.SelectedIndex = UserIsNotPublic ? (int)user.Authentication - 1 : -1;

		// Tablespaces
		try 
		{
			// On failure the exception is reported and dataTSpaces keeps its previous value, which
			// may be null.
			dataTSpaces = ((OracleSecurity)Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllTablespaces;
		}
		catch (Exception e)
		{
			ServiceManager.HandleException(this, e);
		}

		// Both tablespace lists are filled only before the page is Initialized; later loads reuse
		// the same items.
		if (!Initialized) 
		{
			cbDefault.Items.Clear();
			cbTemporary.Items.Clear();
			if (dataTSpaces != null)
				for (int i=0; i<dataTSpaces.Count; i++)
				{
					string name = dataTSpaces[i];
					cbDefault.Items.Add(name);
					cbTemporary.Items.Add(name);
				}
		}
		// IndexOf gives -1 for a name not in the list, which clears the selection.
		cbDefault.SelectedIndex = cbDefault.Items.IndexOf(user.DefaultTablespace);
		// Both lists were filled with the same names in the same order, so an index from cbDefault
		// also fits cbTemporary.
		cbTemporary.SelectedIndex = cbDefault.Items.IndexOf(user.TemporaryTablespace);

		// Profile (need to clear it, because dropdown event might be not called after localObject was changed)
		loadingprofile = false;
		cbProfile.Items.Clear();
		// Only the current profile is listed until the dropdown loads all profiles.
		cbProfile.Items.Add(user.Profile);
		cbProfile.SelectedIndex = 0; 

		// External external name
		edExternal.Text = user.ExternalName;

		// Security options
		chkExpired.Checked = user.PasswordExpired;
		// An already expired password cannot be un-expired from here.
		chkExpired.Enabled = UserIsNotPublic && !user.PasswordExpired;
		chkLocked.Checked = user.AccountLocked;

		// Password visibility and edit status
		edPassword.Visible = lbPassword.Visible = user.Authentication != Authentications.GlobalAuthentication;
		edExternal.Visible = lbExternal.Visible = user.Authentication == Authentications.GlobalAuthentication;

		edPassword.Enabled = lbPassword.Enabled =  edConfirmPassword.Enabled = lbConfirmPassword.Enabled = 
			UserIsNotPublic && user.Authentication == Authentications.PasswordAuthentication; 

		// Editing enabled status
		lbName.Enabled =  lbDefault.Enabled = lbTemporary.Enabled = cbDefault.Enabled = cbTemporary.Enabled = 
			cbAuthentication.Enabled = lbProfile.Enabled = cbProfile.Enabled = edExternal.Enabled = lbExternal.Enabled = 
			lbAuthentication.Enabled = UserIsNotPublic;

		// Locking and the external name need connection support for user authentication; this
		// overrides the enabled state set for lbExternal and edExternal just above.
		chkLocked.Enabled = lbExternal.Enabled = edExternal.Enabled = UserIsNotPublic && SupportsUserAuthentication;

		// &= keeps the earlier public and expired conditions.
		chkExpired.Enabled &= SupportsUserAuthentication;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		const int PageWidth = 400;
		// Skips resizes that happen before the controls are created.
		if (Parent != null && edExternal != null)
		{
			int w = (Parent.Width > PageWidth ? Parent.Width: PageWidth);
			// Right edges line up at 1.62/2.62 of the page width; widths under 400 count as 400.
			// For w = 400: 400 / 2.62 * 1.62 = 247.3, truncated to 247, minus Left 145 gives 102.
			edExternal.Width = (int)(w / 2.62 * 1.62) - edExternal.Left;
			cbAuthentication.Width = (int)(w / 2.62 * 1.62) - cbAuthentication.Left;
			cbDefault.Width = (int)(w / 2.62 * 1.62) - cbDefault.Left;
			cbTemporary.Width = (int)(w / 2.62 * 1.62) - cbTemporary.Left;
			cbProfile.Width = (int)(w / 2.62 * 1.62) - cbProfile.Left;
			if (WinUtils.SystemHasLargeFonts) {
				lbTemporary.Location = new Point(16, 166);
				lbTemporary.Height = 40;
			}
		}
	}

	#region Localization
	/// <summary>
	/// edExternal takes edPassword's position and tab index; authentication decides which one is
	/// visible. Both password boxes share one TextChanged handler.
	/// </summary>
	private void InitializeComponent()
	{
		lbDefault = new System.Windows.Forms.Label();
		lbTemporary = new System.Windows.Forms.Label();
		cbDefault = new System.Windows.Forms.ComboBox();
		cbTemporary = new System.Windows.Forms.ComboBox();
		chkExpired = new System.Windows.Forms.CheckBox();
		chkLocked = new System.Windows.Forms.CheckBox();
		cbAuthentication = new System.Windows.Forms.ComboBox();
		lbProfile = new System.Windows.Forms.Label();
		cbProfile = new System.Windows.Forms.ComboBox();
		this.edExternal = new System.Windows.Forms.TextBox();
		this.lbExternal = new System.Windows.Forms.Label();
		this.lbAuthentication = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// edConfirmPassword
		// 
		this.edConfirmPassword.Location = new System.Drawing.Point(145, 104);
		this.edConfirmPassword.Name = "edConfirmPassword";
		this.edConfirmPassword.Size = new System.Drawing.Size(256, 20);
		this.edConfirmPassword.TabIndex = 7;
		this.edConfirmPassword.TextChanged += new System.EventHandler(this.edConfirmPassword_TextChanged);
		// 
		// lbConfirmPassword
		// 
		this.lbConfirmPassword.Location = new System.Drawing.Point(16, 108);
		this.lbConfirmPassword.Name = "lbConfirmPassword";
		this.lbConfirmPassword.TabIndex = 6;
		// 
		// edPassword
		// 
		this.edPassword.Location = new System.Drawing.Point(145, 72);
		this.edPassword.Name = "edPassword";
		this.edPassword.Size = new System.Drawing.Size(256, 20);
		this.edPassword.TabIndex = 5;
		this.edPassword.TextChanged += new System.EventHandler(this.edConfirmPassword_TextChanged);
		// 
		// lbPassword
		// 
		this.lbPassword.Location = new System.Drawing.Point(16, 76);
		this.lbPassword.Name = "lbPassword";
		this.lbPassword.TabIndex = 4;
		// 
		// edPrivilegeGroupName
		// 
		this.edPrivilegeGroupName.Location = new System.Drawing.Point(145, 8);
		this.edPrivilegeGroupName.Name = "edPrivilegeGroupName";
		this.edPrivilegeGroupName.Size = new System.Drawing.Size(256, 20);
		// 
		// lbName
		// 
		this.lbName.Name = "lbName";
		// 
		// lbDefault
		// 
		this.lbDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbDefault.Location = new System.Drawing.Point(16, 140);
		this.lbDefault.Name = "lbTablespaceDefault";
		this.lbDefault.Size = new System.Drawing.Size(135, 32);
		this.lbDefault.TabIndex = 8;
		// 
		// lbTemporary
		// 
		this.lbTemporary.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbTemporary.Location = new System.Drawing.Point(16, 172);
		this.lbTemporary.Name = "lbTablespaceTemporary";
		this.lbTemporary.Size = new System.Drawing.Size(120, 32);
		this.lbTemporary.TabIndex = 10;
		this.cbTemporary.SelectedIndexChanged += new System.EventHandler(this.cbTemporaryTS_SelectedIndexChanged);
		// 
		// cbDefault
		// 
		this.cbDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbDefault.Location = new System.Drawing.Point(145, 136);
		this.cbDefault.Name = "cbTablespacesDefault";
		this.cbDefault.Size = new System.Drawing.Size(175, 21);
		this.cbDefault.TabIndex = 9;
		this.cbDefault.SelectedIndexChanged += new System.EventHandler(this.cbDefaultTS_SelectedIndexChanged);
		// 
		// cbTemporary
		// 
		this.cbTemporary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbTemporary.Location = new System.Drawing.Point(145, 168);
		this.cbTemporary.Name = "cbTablespacesTemporary";
		this.cbTemporary.Size = new System.Drawing.Size(175, 21);
		this.cbTemporary.TabIndex = 11;
		// 
		// chkExpired
		// 
		this.chkExpired.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkExpired.Location = new System.Drawing.Point(145, 236);
		this.chkExpired.Name = "chkExpired";
		this.chkExpired.Size = new System.Drawing.Size(160, 24);
		this.chkExpired.TabIndex = 14;
		this.chkExpired.CheckedChanged += new System.EventHandler(this.chkExpired_CheckedChanged);
		// 
		// chkLocked
		// 
		this.chkLocked.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkLocked.Location = new System.Drawing.Point(145, 268);
		this.chkLocked.Name = "chkLocked";
		this.chkLocked.Size = new System.Drawing.Size(160, 24);
		this.chkLocked.TabIndex = 15;
		this.chkLocked.CheckedChanged += new System.EventHandler(this.chkLocked_CheckedChanged);
		// 
		// cbAuthentication
		// 
		this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbAuthentication.Location = new System.Drawing.Point(145, 40);
		this.cbAuthentication.Name = "cbAuthentication";
		this.cbAuthentication.Size = new System.Drawing.Size(175, 21);
		this.cbAuthentication.TabIndex = 3;
		this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.cbAuthentication_SelectedIndexChanged);
		// 
		// lbProfile
		// 
		this.lbProfile.AutoSize = true;
		this.lbProfile.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbProfile.Location = new System.Drawing.Point(16, 204);
		this.lbProfile.Name = "lbProfile";
		this.lbProfile.Size = new System.Drawing.Size(40, 16);
		this.lbProfile.TabIndex = 12;
		// 
		// cbProfile
		// 
		this.cbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbProfile.Location = new System.Drawing.Point(145, 200);
		this.cbProfile.Name = "cbProfile";
		this.cbProfile.Size = new System.Drawing.Size(176, 21);
		this.cbProfile.TabIndex = 13;
		this.cbProfile.SelectedIndexChanged += new System.EventHandler(this.cbProfile_SelectedIndexChanged);
		this.cbProfile.DropDown += new System.EventHandler(this.cbProfile_DropDown);
		// 
		// edExternal
		// 
		this.edExternal.Location = new System.Drawing.Point(145, 72);
		this.edExternal.Name = "edExternal";
		this.edExternal.Size = new System.Drawing.Size(256, 20);
		this.edExternal.TabIndex = 5;
		this.edExternal.Text = "";
		this.edExternal.TextChanged += new System.EventHandler(this.edExternal_TextChanged);
		// 
		// lbExternal
		// 
		this.lbExternal.AutoSize = true;
		this.lbExternal.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbExternal.Location = new System.Drawing.Point(16, 76);
		this.lbExternal.Name = "lbExternal";
		this.lbExternal.Size = new System.Drawing.Size(82, 16);
		this.lbExternal.TabIndex = 4;
		// 
		// lbAuthentication
		// 
		this.lbAuthentication.AutoSize = true;
		this.lbAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbAuthentication.Location = new System.Drawing.Point(16, 44);
		this.lbAuthentication.Name = "lbAuthentication";
		this.lbAuthentication.Size = new System.Drawing.Size(79, 16);
		this.lbAuthentication.TabIndex = 2;
		// 
		// OracleUserEditor
		// 
		this.Controls.Add(this.lbAuthentication);
		this.Controls.Add(this.edExternal);
		this.Controls.Add(this.lbExternal);
		this.Controls.Add(this.cbProfile);
		this.Controls.Add(this.lbProfile);
		this.Controls.Add(this.cbAuthentication);
		this.Controls.Add(this.chkLocked);
		this.Controls.Add(this.chkExpired);
		this.Controls.Add(this.cbTemporary);
		this.Controls.Add(this.cbDefault);
		this.Controls.Add(this.lbTemporary);
		this.Controls.Add(this.lbDefault);
		this.Name = "OracleUserEditor";
		this.ResumeLayout(false);
	}

	private void LoadLocalization()
	{
		lbDefault.Text = ResourceStrings.UserEditorPageDefaultTablespaceLabel();
		lbTemporary.Text = ResourceStrings.UserEditorPageTemporaryTablespaceLabel();
		chkExpired.Text = ResourceStrings.UserEditorPageExpiredCheck();
		chkLocked.Text = ResourceStrings.UserEditorPageLockedCheck();
		lbProfile.Text = ResourceStrings.UserEditorPageProfileLabel();
		lbExternal.Text = ResourceStrings.UserEditorPageExternalLabel();
		lbAuthentication.Text = ResourceStrings.UserEditorPageAuthenticationLabel();
	}
	#endregion

	private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
	{
		// SelectedIndex + 1 maps the combo back to the enum; no selection (-1) gives 0.
		Authentications authentication = (Authentications)Enum.ToObject(typeof(Authentications), cbAuthentication.SelectedIndex + 1);
		// While loading, the controls still follow the choice but the user object is left
		// unchanged.
		if (!loading) 
		{
			((OracleUser)LocalObject).Authentication = authentication;
			WasChanged = true;
		}

		// Password visibility and change status
		edPassword.Visible = lbPassword.Visible = authentication != Authentications.GlobalAuthentication;
		edExternal.Visible = lbExternal.Visible = authentication == Authentications.GlobalAuthentication;

		edPassword.Enabled = lbPassword.Enabled =  edConfirmPassword.Enabled = lbConfirmPassword.Enabled = 
			authentication == Authentications.PasswordAuthentication; 
	}

	private void cbDefaultTS_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!loading) 
		{
			((OracleUser)LocalObject).DefaultTablespace = (string)cbDefault.SelectedItem;
			WasChanged = true; 
		}
	}

	private void cbTemporaryTS_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!loading) 
		{
			((OracleUser)LocalObject).TemporaryTablespace = (string)cbTemporary.SelectedItem;
			WasChanged = true; 
		}
	}

	private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!loading) 
		{
			OracleUser user = (OracleUser)LocalObject;
			// Marks a change only when the text really differs, since refilling the dropdown sets
			// the same profile again.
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
		if (loadingprofile) return;
		ServiceManager.Wait.Start();
		try 
		{
			cbProfile.Items.Clear();
			// Synchronize and RestoreSyncState are paired in try/finally so the hierarchy's sync
			// state is restored even if reading children fails.
			INode Node = Hierarchy.ExpandPath(GlossaryRes.Profiles, false, true);
			if (Node != null) 
			{
				Hierarchy.Synchronize();
				try 
				{
					IList list = Hierarchy.GetChildren(Node);
					foreach (INode node in list)
						cbProfile.Items.Add(node.Text);
				}
				finally 
				{
					Hierarchy.RestoreSyncState();
				}
			}
			// The items were cleared above, so the user's profile is selected again here.
			cbProfile.Text = ((OracleUser)LocalObject).Profile;
		}
		finally 
		{
			ServiceManager.Wait.Stop();
			// Set in finally, so a failed fetch is not retried until the next LoadToControls.
			loadingprofile = true;
		}
	}

	private void edConfirmPassword_TextChanged(object sender, EventArgs e)
	{
		passwordWasChanged = true;
	}
}
