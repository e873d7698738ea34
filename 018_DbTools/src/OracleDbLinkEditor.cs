/*
 * Edits an Oracle database link in a Windows Forms editor page. LoadToControls copies the link's
 * owner, public flag, link type, credentials and service name into the controls. The event
 * handlers then write each user edit back to the same OracleDbLink, but skip writing while the
 * inherited loading flag is set. Links that already exist have their connection and shared
 * settings locked. ExecuteApplyChanges can add the connection's domain to a bare link name after
 * the base apply runs.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class OracleDbLinkEditor : DbObjectEditor
{
	private Label lbServer;
	private TextBox edServer;
	private CheckBox chkPublic;
	private GroupBox gbConnectionDetails;
	private RadioButton rbCurrent;
	private RadioButton rbConnected;
	private RadioButton rbFixed;
	private Label lbFixedName;
	private ComboBox cbFixedUserName;
	private Label lbFixedPassword;
	private TextBox edFixedPassword;
	private CheckBox chkShared;
	private Label lbSharedName;
	private Label lbSharedPassword;
	private TextBox edSharedName;
	private TextBox edSharedPassword;
	private GroupBox gbFixed;
	private GroupBox gbShared;
	private Container components;

	/// <summary>
	/// Casts the editor's localObject, so it throws InvalidCastException if the editor holds
	/// anything other than an OracleDbLink.
	/// </summary>
	private OracleDbLink DbLink
	{
		get
		{
			return (OracleDbLink)this.localObject;
		}
	}

	/// <summary>
	/// LocalizeComponent must run after InitializeComponent because it sets text on the controls
	/// created there. The fixed and shared groups start disabled until rbFixed_CheckedChanged or
	/// chkShared_CheckedChanged enables them.
	/// </summary>
	public OracleDbLinkEditor()
	{
		this.InitializeComponent();
		this.LocalizeComponent();
		base.tpGeneral.Tag = OracleHelpKeywords.DbLinkEditorKeyword;
		this.gbFixed.Enabled = false;
		this.gbShared.Enabled = false;
		this.objectCreated = EditorMessages.DbLinkIsCreated();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The finally block re-evaluates the public checkbox even when the base apply throws, so the
	/// flag stays editable only while document.IsNew.
	/// </summary>
	public override bool ApplyChanges()
	{
		bool flag;
		try
		{
			flag = base.ApplyChanges();
		}
		finally
		{
			this.chkPublic.Enabled = this.document.IsNew;
		}
		return flag;
	}

	/// <summary>
	/// Clears the credential fields first so that values from a previously loaded link do not
	/// remain when this link has none. A link that is not yet created gets the connection's
	/// Database as its owner.
	/// </summary>
	protected override void LoadToControls(DbObject dbObject)
	{
		base.LoadToControls(dbObject);
		ServiceManager.Wait.Start();
		this.cbFixedUserName.Text = string.Empty;
		this.edFixedPassword.Text = string.Empty;
		this.edSharedName.Text = string.Empty;
		this.edSharedPassword.Text = string.Empty;
		if (this.DbLink.IsNotCreated)
		{
			this.DbLink.Owner = this.localObject.ConnectionSupport.Database;
		}
		try
		{
			try
			{
				this.cbOwner.Items.Clear();
				this.cbFixedUserName.Items.Clear();
				this.cbFixedUserName.Items.AddRange(this.localObject.ConnectionSupport.GetDatabaseNames(false));
				// The owner combo holds exactly one item, the link's owner, and
				// chkPublic_CheckedChanged falls back to index 0 for it.
				this.cbOwner.Items.Add(this.DbLink.Owner);
				this.cbOwner.SelectedIndex = 0;
				this.chkPublic.Checked = this.DbLink.Public;
				this.chkPublic.Enabled = this.DbLink.IsNotCreated;
				// New links default to the connected type whatever LinkType holds.
				this.rbConnected.Checked = this.DbLink.LinkType == DbLinkType.LinkConnected || this.DbLink.IsNotCreated;
				this.rbCurrent.Checked = this.DbLink.LinkType == DbLinkType.LinkCurrent;
				if (this.DbLink.LinkType == DbLinkType.LinkFixed)
				{
					this.rbFixed.Checked = true;
					this.cbFixedUserName.Text = this.DbLink.FixedUserName;
					this.edFixedPassword.Text = this.DbLink.FixedUserPassword;
				}
				this.chkShared.Checked = this.DbLink.Shared;
				if (this.DbLink.Shared)
				{
					this.edSharedName.Text = this.DbLink.SharedUserName;
					this.edSharedPassword.Text = this.DbLink.SharedUserPassword;
				}
				// An empty service name leaves edServer's current text unchanged.
				if (this.DbLink.ServiceName != string.Empty)
				{
					this.edServer.Text = this.DbLink.ServiceName;
				}
				// For a new link the shared fields are cleared again, and the fixed credentials
				// stay disabled until rbFixed is chosen. The document is also marked modified.
				if (this.DbLink.IsNotCreated)
				{
					this.chkShared.Enabled = true;
					this.gbConnectionDetails.Enabled = true;
					this.chkShared.Enabled = true;
					this.edSharedName.Text = string.Empty;
					this.edSharedPassword.Text = string.Empty;
					this.edFixedPassword.Enabled = false;
					this.cbFixedUserName.Enabled = false;
					this.document.Modified = true;
				}
				else
				{
					// An existing link keeps its connection and shared settings read-only.
					this.gbConnectionDetails.Enabled = false;
					this.gbShared.Enabled = false;
					this.chkShared.Enabled = false;
				}
				this.cbOwner.Enabled = false;
			}
			catch (Exception exception1)
			{
				ServiceManager.Messages.ShowError(this, exception1);
			}
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	/// <summary>
	/// Example: the name "SALES" with a non-empty DomainName "corp" becomes "SALES.corp" in both
	/// the object and edName. A name that already contains a dot is never changed.
	/// </summary>
	protected override void ExecuteApplyChanges(string text)
	{
		base.ExecuteApplyChanges(text);
		if (base.LocalObject.Name.IndexOf(".") == -1)
		{
			string lower = (string)this.localObject.ConnectionSupport.GetProperty("DomainName");
			if (lower != string.Empty)
			{
				TextBox textBox = this.edName;
				DbObject localObject = base.LocalObject;
				string str = localObject.Name + "." + lower;
				string str1 = str;
				localObject.Name = str;
				textBox.Text = str1;
			}
		}
	}

	/// <summary>
	/// Skips layout until the controls exist and edName has a positive Left. Example: with edName
	/// Left 88 and Width 152, chkPublic moves to 256, both group boxes become 276 wide and gbFixed
	/// becomes 251 wide.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (this.gbConnectionDetails != null && this.edName.Left > 0)
		{
			int width = this.edName.Width;
			this.chkPublic.Left = this.edName.Left + width + 16;
			this.gbConnectionDetails.Width = this.chkPublic.Left + 20;
			this.gbShared.Width = this.chkPublic.Left + 20;
			this.gbFixed.Width = this.gbShared.Width - 25;
			this.cbFixedUserName.Width = width;
			this.edFixedPassword.Width = width;
			this.edServer.Width = this.edFixedPassword.Left - this.lbFixedPassword.Left + width;
			this.edSharedName.Width = width;
			this.edSharedPassword.Width = width;
			// Checkbox and radio widths are estimated from character count. For example, a
			// 10-character label gets 70 px, or 90 px when the system uses large fonts.
			this.rbFixed.Width = this.rbFixed.Text.Length * 7;
			this.chkShared.Width = this.chkShared.Text.Length * 9;
			if (WinUtils.SystemHasLargeFonts)
			{
				this.rbFixed.Width = this.rbFixed.Text.Length * 9;
				this.chkShared.Width = this.chkShared.Text.Length * 12;
			}
		}
	}

	private void InitializeComponent()
	{
		this.lbServer = new Label();
		this.edServer = new TextBox();
		this.chkPublic = new CheckBox();
		this.gbConnectionDetails = new GroupBox();
		this.rbCurrent = new RadioButton();
		this.rbConnected = new RadioButton();
		this.gbFixed = new GroupBox();
		this.rbFixed = new RadioButton();
		this.cbFixedUserName = new ComboBox();
		this.lbFixedName = new Label();
		this.lbFixedPassword = new Label();
		this.edFixedPassword = new TextBox();
		this.gbShared = new GroupBox();
		this.chkShared = new CheckBox();
		this.lbSharedName = new Label();
		this.lbSharedPassword = new Label();
		this.edSharedName = new TextBox();
		this.edSharedPassword = new TextBox();
		this.gbConnectionDetails.SuspendLayout();
		this.gbFixed.SuspendLayout();
		this.gbShared.SuspendLayout();
		this.tabControl.SuspendLayout();
		base.tpGeneral.SuspendLayout();
		base.SuspendLayout();
		this.tpGeneral.Controls.AddRange(new Control[] { this.chkShared, this.gbShared, this.gbConnectionDetails, this.chkPublic });
		this.chkPublic.FlatStyle = FlatStyle.System;
		this.chkPublic.Location = new Point(262, 11);
		this.chkPublic.Name = "chkPublic";
		this.chkPublic.Size = new Size(100, 16);
		this.chkPublic.TabIndex = 2;
		this.chkPublic.CheckedChanged += new EventHandler(this.chkPublic_CheckedChanged);
		this.gbConnectionDetails.Controls.Add(this.rbFixed);
		this.gbConnectionDetails.Controls.Add(this.gbFixed);
		this.gbConnectionDetails.Controls.Add(this.rbConnected);
		this.gbConnectionDetails.Controls.Add(this.rbCurrent);
		this.gbConnectionDetails.Controls.Add(this.edServer);
		this.gbConnectionDetails.Controls.Add(this.lbServer);
		this.gbConnectionDetails.FlatStyle = FlatStyle.System;
		this.gbConnectionDetails.Location = new Point(8, 68);
		this.gbConnectionDetails.Name = "gbConnectionDetails";
		this.gbConnectionDetails.Size = new Size(320, 202);
		this.gbConnectionDetails.TabIndex = 3;
		this.gbConnectionDetails.TabStop = false;
		this.rbCurrent.FlatStyle = FlatStyle.System;
		this.rbCurrent.Checked = true;
		this.rbCurrent.Location = new Point(13, 21);
		this.rbCurrent.Name = "rbCurrent";
		this.rbCurrent.Size = new Size(140, 16);
		this.rbCurrent.TabIndex = 4;
		this.rbCurrent.CheckedChanged += new EventHandler(this.rbCurrent_CheckedChanged);
		this.rbCurrent.TabStop = true;
		this.rbConnected.FlatStyle = FlatStyle.System;
		this.rbConnected.Location = new Point(13, 41);
		this.rbConnected.Name = "rbConnected";
		this.rbConnected.Size = new Size(180, 16);
		this.rbConnected.CheckedChanged += new EventHandler(this.rbConnected_CheckedChanged);
		this.rbConnected.TabIndex = 5;
		this.rbFixed.FlatStyle = FlatStyle.System;
		this.rbFixed.Location = new Point(13, 61);
		this.rbFixed.Name = "rbFixed";
		this.rbFixed.Size = new Size(87, 16);
		this.rbFixed.CheckedChanged += new EventHandler(this.rbFixed_CheckedChanged);
		this.rbFixed.TabIndex = 6;
		this.gbFixed.FlatStyle = FlatStyle.System;
		this.gbFixed.Controls.Add(this.edFixedPassword);
		this.gbFixed.Controls.Add(this.lbFixedPassword);
		this.gbFixed.Controls.Add(this.lbFixedName);
		this.gbFixed.Controls.Add(this.cbFixedUserName);
		this.gbFixed.Location = new Point(8, 62);
		this.gbFixed.Name = "gbFixed";
		this.gbFixed.Size = new Size(296, 80);
		this.gbFixed.TabIndex = 7;
		this.gbFixed.TabStop = false;
		this.lbFixedName.Location = new Point(8, 24);
		this.lbFixedName.Name = "lbFixedName";
		this.lbFixedName.AutoSize = true;
		this.lbFixedName.TabIndex = 8;
		this.cbFixedUserName.Location = new Point(80, 20);
		this.cbFixedUserName.Name = "cbFixedUserName";
		this.cbFixedUserName.TextChanged += new EventHandler(this.cbFixedUserName_TextChanged);
		this.cbFixedUserName.Size = new Size(152, 21);
		this.cbFixedUserName.TabIndex = 9;
		this.lbFixedPassword.Location = new Point(8, 52);
		this.lbFixedPassword.Name = "lbFixedPassword";
		this.lbFixedPassword.AutoSize = true;
		this.lbFixedPassword.TabIndex = 10;
		this.edFixedPassword.Location = new Point(80, 48);
		this.edFixedPassword.Name = "edFixedPassword";
		this.edFixedPassword.PasswordChar = '*';
		this.edFixedPassword.TextChanged += new EventHandler(this.edFixedPassword_TextChanged);
		this.edFixedPassword.Size = new Size(152, 21);
		this.edFixedPassword.TabIndex = 11;
		this.lbServer.Location = new Point(16, 155);
		this.lbServer.Name = "lbServer";
		this.lbServer.AutoSize = true;
		this.lbServer.TabIndex = 12;
		this.edServer.Location = new Point(16, 172);
		this.edServer.Name = "edServer";
		this.edServer.Size = new Size(152, 21);
		this.edServer.TextChanged += new EventHandler(this.edServer_TextChanged);
		this.edServer.TabIndex = 13;
		this.chkShared.FlatStyle = FlatStyle.System;
		this.chkShared.Location = new Point(18, 280);
		this.chkShared.Name = "chkShared";
		this.chkShared.Size = new Size(68, 16);
		this.chkShared.TabIndex = 14;
		this.chkShared.CheckedChanged += new EventHandler(this.chkShared_CheckedChanged);
		this.gbShared.FlatStyle = FlatStyle.System;
		this.gbShared.Controls.Add(this.edSharedPassword);
		this.gbShared.Controls.Add(this.edSharedName);
		this.gbShared.Controls.Add(this.lbSharedPassword);
		this.gbShared.Controls.Add(this.lbSharedName);
		this.gbShared.Location = new Point(8, 281);
		this.gbShared.Name = "gbShared";
		this.gbShared.Size = new Size(320, 83);
		this.gbShared.TabIndex = 15;
		this.gbShared.TabStop = false;
		this.lbSharedName.Location = new Point(8, 24);
		this.lbSharedName.Name = "lbSharedName";
		this.lbSharedName.AutoSize = true;
		this.lbSharedName.TabIndex = 16;
		this.edSharedName.Location = new Point(88, 20);
		this.edSharedName.Name = "edSharedName";
		this.edSharedName.Size = new Size(152, 21);
		this.edSharedName.TextChanged += new EventHandler(this.edSharedName_TextChanged);
		this.edSharedName.TabIndex = 17;
		this.lbSharedPassword.Location = new Point(8, 52);
		this.lbSharedPassword.Name = "lbSharedPassword";
		this.lbSharedPassword.Size = new Size(72, 24);
		this.lbSharedPassword.TabIndex = 18;
		this.edSharedPassword.Location = new Point(88, 48);
		this.edSharedPassword.Name = "edSharedPassword";
		this.edSharedPassword.PasswordChar = '*';
		this.edSharedPassword.Size = new Size(152, 21);
		this.edSharedPassword.TextChanged += new EventHandler(this.edSharedPassword_TextChanged);
		this.edSharedPassword.TabIndex = 19;
		base.Controls.AddRange(new Control[] { this.tabControl });
		base.Name = "OracleDbLinkEditor";
		this.gbConnectionDetails.ResumeLayout(false);
		this.gbFixed.ResumeLayout(false);
		this.gbShared.ResumeLayout(false);
		this.tabControl.ResumeLayout(false);
		base.tpGeneral.ResumeLayout(false);
		base.ResumeLayout(false);
	}

	private void LocalizeComponent()
	{
		this.lbServer.Text = ResourceStrings.DbLinkEditorServerLabel();
		this.chkPublic.Text = ResourceStrings.DbLinkEditorPublicCheck();
		this.gbConnectionDetails.Text = ResourceStrings.DbLinkEditorConnectionDetailsGroup();
		this.rbCurrent.Text = ResourceStrings.DbLinkEditorCurrentRadio();
		this.rbConnected.Text = ResourceStrings.DbLinkEditorConnectedRadio();
		this.rbFixed.Text = ResourceStrings.DbLinkEditorFixedRadio();
		this.lbFixedName.Text = ResourceStrings.DbLinkEditorFixedNameLabel();
		this.lbFixedPassword.Text = ResourceStrings.DbLinkEditorFixedPasswordLabel();
		this.chkShared.Text = ResourceStrings.DbLinkEditorSharedCheck();
		this.lbSharedName.Text = ResourceStrings.DbLinkEditorSharedNameLabel();
		this.lbSharedPassword.Text = ResourceStrings.DbLinkEditorSharedPasswordLabel();
	}

	/// <summary>
	/// Enables the fixed-credential controls together with the radio. LinkType is written only when
	/// the radio becomes checked, because unchecking it raises the same event.
	/// </summary>
	private void rbFixed_CheckedChanged(object A_0, EventArgs A_1)
	{
		this.gbFixed.Enabled = this.rbFixed.Checked;
		this.edFixedPassword.Enabled = this.rbFixed.Checked;
		this.lbFixedPassword.Enabled = this.rbFixed.Checked;
		this.lbFixedName.Enabled = this.rbFixed.Checked;
		this.cbFixedUserName.Enabled = this.rbFixed.Checked;
		if (!this.loading && this.gbFixed.Enabled)
		{
			this.DbLink.LinkType = DbLinkType.LinkFixed;
		}
	}

	/// <summary>
	/// Only the shared flag is written here; the shared name and password are written by their own
	/// TextChanged handlers.
	/// </summary>
	private void chkShared_CheckedChanged(object A_0, EventArgs A_1)
	{
		this.gbShared.Enabled = this.chkShared.Checked;
		if (!this.loading)
		{
			this.DbLink.Shared = this.chkShared.Checked;
		}
	}

	/// <summary>
	/// Adds "PUBLIC" to the owner combo only if it is absent, which avoids duplicates. Unchecking
	/// removes it and reselects index 0, the owner loaded by LoadToControls.
	/// </summary>
	private void chkPublic_CheckedChanged(object A_0, EventArgs A_1)
	{
		int num = this.cbOwner.Items.IndexOf("PUBLIC");
		if (this.chkPublic.Checked)
		{
			if (num == -1)
			{
				num = this.cbOwner.Items.Add("PUBLIC");
			}
			this.cbOwner.SelectedIndex = num;
		}
		else
		{
			if (num > -1)
			{
				this.cbOwner.Items.RemoveAt(num);
			}
			this.cbOwner.SelectedIndex = 0;
		}
		if (!this.loading)
		{
			this.DbLink.Public = this.chkPublic.Checked;
		}
	}

	/// <summary>
	/// CheckedChanged fires for both the old and the new radio, so only the newly checked one sets
	/// LinkType.
	/// </summary>
	private void rbConnected_CheckedChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading && this.rbConnected.Checked)
		{
			this.DbLink.LinkType = DbLinkType.LinkConnected;
		}
	}

	private void rbCurrent_CheckedChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading && this.rbCurrent.Checked)
		{
			this.DbLink.LinkType = DbLinkType.LinkCurrent;
		}
	}

	/// <summary>
	/// Each text handler copies its field straight into the matching OracleDbLink property on every
	/// keystroke outside loading.
	/// </summary>
	private void edSharedName_TextChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading)
		{
			this.DbLink.SharedUserName = this.edSharedName.Text;
		}
	}

	private void edSharedPassword_TextChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading)
		{
			this.DbLink.SharedUserPassword = this.edSharedPassword.Text;
		}
	}

	private void edFixedPassword_TextChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading)
		{
			this.DbLink.FixedUserPassword = this.edFixedPassword.Text;
		}
	}

	private void cbFixedUserName_TextChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading)
		{
			this.DbLink.FixedUserName = this.cbFixedUserName.Text;
		}
	}

	private void edServer_TextChanged(object A_0, EventArgs A_1)
	{
		if (!this.loading)
		{
			this.DbLink.ServiceName = this.edServer.Text;
		}
	}
}
