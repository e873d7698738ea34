/*
 * Editor for an Oracle database link, built on the shared DbObjectEditor tabs and fields.
 * LoadToControls fills the controls from the OracleDbLink held in localObject and locks the
 * connection settings once the link exists; while the base class's loading flag is false, each
 * change handler copies its control's value straight into that link. ExecuteApplyChanges appends
 * the connection's domain name to an undotted link name, ApplyChanges keeps the Public box
 * editable only for new documents, and OnResize sizes the controls from the width of the name box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.Oracle
{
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
    private System.ComponentModel.Container components = null;

    public OracleDbLinkEditor()
    {
      InitializeComponent();
      UpdateCaptions();
      tpGeneral.Tag = HelpKeywords.DbLinkEditor;
      // Both groups start disabled; the Fixed radio button and the Shared check box enable them.
      gbFixed.Enabled = false;
      gbShared.Enabled = false;
      objectCreated = OracleSR.DbLinkCreated;
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

		#region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
		{
      this.lbServer = new System.Windows.Forms.Label();
      this.edServer = new System.Windows.Forms.TextBox();
      this.chkPublic = new System.Windows.Forms.CheckBox();
      this.gbConnectionDetails = new System.Windows.Forms.GroupBox();
      this.rbCurrent = new System.Windows.Forms.RadioButton();
      this.rbConnected = new System.Windows.Forms.RadioButton();
      this.gbFixed = new System.Windows.Forms.GroupBox();
      this.rbFixed = new System.Windows.Forms.RadioButton();
      this.cbFixedUserName = new System.Windows.Forms.ComboBox();
      this.lbFixedName = new System.Windows.Forms.Label();
      this.lbFixedPassword = new System.Windows.Forms.Label();
      this.edFixedPassword = new System.Windows.Forms.TextBox();
      this.gbShared = new System.Windows.Forms.GroupBox();
      this.chkShared = new System.Windows.Forms.CheckBox();
      this.lbSharedName = new System.Windows.Forms.Label();
      this.edSharedName = new System.Windows.Forms.TextBox();
      this.lbSharedPassword = new System.Windows.Forms.Label();
      this.edSharedPassword = new System.Windows.Forms.TextBox();
      this.gbConnectionDetails.SuspendLayout();
      this.gbFixed.SuspendLayout();
      this.gbShared.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.tpGeneral.SuspendLayout();
      this.SuspendLayout();
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.chkShared);
      this.tpGeneral.Controls.Add(this.gbShared);
      this.tpGeneral.Controls.Add(this.gbConnectionDetails);
      this.tpGeneral.Controls.Add(this.chkPublic);
      // 
      // chkPublic
      // 
      this.chkPublic.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkPublic.Location = new System.Drawing.Point(262, 11);
      this.chkPublic.Name = "chkPublic";
      this.chkPublic.Size = new System.Drawing.Size(100, 16);
      this.chkPublic.TabIndex = 2;
      this.chkPublic.CheckedChanged += new System.EventHandler(this.OnPublicCheckedChanged);
      // 
      // gbConnectionDetails
      // 
      this.gbConnectionDetails.Controls.Add(this.rbFixed);
      this.gbConnectionDetails.Controls.Add(this.gbFixed);
      this.gbConnectionDetails.Controls.Add(this.rbConnected);
      this.gbConnectionDetails.Controls.Add(this.rbCurrent);
      this.gbConnectionDetails.Controls.Add(this.edServer);
      this.gbConnectionDetails.Controls.Add(this.lbServer);
      this.gbConnectionDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbConnectionDetails.Location = new System.Drawing.Point(8, 68);
      this.gbConnectionDetails.Name = "gbConnectionDetails";
      this.gbConnectionDetails.Size = new System.Drawing.Size(320, 202);
      this.gbConnectionDetails.TabIndex = 3;
      this.gbConnectionDetails.TabStop = false;
      // 
      // rbCurrent
      // 
      this.rbCurrent.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbCurrent.Checked = true;
      this.rbCurrent.Location = new System.Drawing.Point(13, 21);
      this.rbCurrent.Name = "rbCurrent";
      this.rbCurrent.Size = new System.Drawing.Size(140, 16);
      this.rbCurrent.TabIndex = 4;
      this.rbCurrent.TabStop = true;
      this.rbCurrent.CheckedChanged += new System.EventHandler(this.OnRbCurrentCheckedChanged);
      // 
      // rbConnected
      // 
      this.rbConnected.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbConnected.Location = new System.Drawing.Point(13, 41);
      this.rbConnected.Name = "rbConnected";
      this.rbConnected.Size = new System.Drawing.Size(180, 16);
      this.rbConnected.CheckedChanged += new System.EventHandler(this.OnRbConnectedCheckedChanged);
      this.rbConnected.TabIndex = 5;
      // 
      // rbFixed
      // 
      this.rbFixed.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbFixed.Location = new System.Drawing.Point(13, 61);
      this.rbFixed.Name = "rbFixed";
      this.rbFixed.Size = new System.Drawing.Size(87, 16);
      this.rbFixed.TabIndex = 6;
      this.rbFixed.CheckedChanged += new System.EventHandler(this.OnRbFixedCheckedChanged);
      // 
      // gbFixed
      // 
      this.gbFixed.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbFixed.Controls.Add(this.edFixedPassword);
      this.gbFixed.Controls.Add(this.lbFixedPassword);
      this.gbFixed.Controls.Add(this.lbFixedName);
      this.gbFixed.Controls.Add(this.cbFixedUserName);
      this.gbFixed.Location = new System.Drawing.Point(8, 62);
      this.gbFixed.Name = "gbFixed";
      this.gbFixed.Size = new System.Drawing.Size(296, 80);
      this.gbFixed.TabIndex = 7;
      this.gbFixed.TabStop = false;
      // 
      // lbFixedName
      // 
      this.lbFixedName.Location = new System.Drawing.Point(8, 24);
      this.lbFixedName.Name = "lbFixedName";
      this.lbFixedName.AutoSize = true;
      this.lbFixedName.TabIndex = 8;
      // 
      // cbFixedUserName
      // 
      this.cbFixedUserName.Location = new System.Drawing.Point(80, 20);
      this.cbFixedUserName.Name = "cbFixedUserName";
      this.cbFixedUserName.TextChanged += new System.EventHandler(this.OnFixedUserNameTextChanged);
      this.cbFixedUserName.Size = new System.Drawing.Size(152, 21);
      this.cbFixedUserName.TabIndex = 9;
      // 
      // lbFixedPassword
      // 
      this.lbFixedPassword.Location = new System.Drawing.Point(8, 52);
      this.lbFixedPassword.Name = "lbFixedPassword";
      this.lbFixedPassword.AutoSize = true;
      this.lbFixedPassword.TabIndex = 10;
      // 
      // edFixedPassword
      // 
      this.edFixedPassword.Location = new System.Drawing.Point(80, 48);
      this.edFixedPassword.Name = "edFixedPassword";
      this.edFixedPassword.PasswordChar = '*';
      this.edFixedPassword.TextChanged += new System.EventHandler(this.OnFixedPasswordTextChanged);
      this.edFixedPassword.Size = new System.Drawing.Size(152, 21);
      this.edFixedPassword.TabIndex = 11;
      // 
      // lbServer
      // 
      this.lbServer.Location = new System.Drawing.Point(16, 155);
      this.lbServer.Name = "lbServer";
      this.lbServer.AutoSize = true;
      this.lbServer.TabIndex = 12;
      // 
      // edServer
      // 
      this.edServer.Location = new System.Drawing.Point(16, 172);
      this.edServer.Name = "edServer";
      this.edServer.Size = new System.Drawing.Size(152, 21);
      this.edServer.TextChanged += new EventHandler(edServer_TextChanged);
      this.edServer.TabIndex = 13;
      // 
      // chkShared
      // 
      this.chkShared.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkShared.Location = new System.Drawing.Point(18, 280);
      this.chkShared.Name = "chkShared";
      this.chkShared.Size = new System.Drawing.Size(68, 16);
      this.chkShared.TabIndex = 14;
      this.chkShared.CheckedChanged += new System.EventHandler(this.OnSharedCheckedChanged);
      // 
      // gbShared
      // 
      this.gbShared.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbShared.Controls.Add(this.edSharedPassword);
      this.gbShared.Controls.Add(this.edSharedName);
      this.gbShared.Controls.Add(this.lbSharedPassword);
      this.gbShared.Controls.Add(this.lbSharedName);
      this.gbShared.Location = new System.Drawing.Point(8, 281);
      this.gbShared.Name = "gbShared";
      this.gbShared.Size = new System.Drawing.Size(320, 83);
      this.gbShared.TabIndex = 15;
      this.gbShared.TabStop = false;
      // 
      // lbSharedName
      // 
      this.lbSharedName.Location = new System.Drawing.Point(8, 24);
      this.lbSharedName.Name = "lbSharedName";
      this.lbSharedName.AutoSize = true;
      this.lbSharedName.TabIndex = 16;
      // 
      // edSharedName
      // 
      this.edSharedName.Location = new System.Drawing.Point(88, 20);
      this.edSharedName.Name = "edSharedName";
      this.edSharedName.Size = new System.Drawing.Size(152, 21);
      this.edSharedName.TextChanged += new System.EventHandler(this.OnSharedNameTextChanged);
      this.edSharedName.TabIndex = 17;
      // 
      // lbSharedPassword
      // 
      this.lbSharedPassword.Location = new System.Drawing.Point(8, 52);
      this.lbSharedPassword.Name = "lbSharedPassword";
      this.lbSharedPassword.Size = new System.Drawing.Size(72, 24);
      this.lbSharedPassword.TabIndex = 18;
      // 
      // edSharedPassword
      // 
      this.edSharedPassword.Location = new System.Drawing.Point(88, 48);
      this.edSharedPassword.Name = "edSharedPassword";
      this.edSharedPassword.PasswordChar = '*';
      this.edSharedPassword.Size = new System.Drawing.Size(152, 21);
      this.edSharedPassword.TextChanged += new System.EventHandler(this.OnSharedPasswordTextChanged);
      this.edSharedPassword.TabIndex = 19;
      // 
      // OracleDbLinkEditor
      // 
      this.Controls.Add(this.tabControl);
      this.Name = "OracleDbLinkEditor";
      this.gbConnectionDetails.ResumeLayout(false);
      this.gbFixed.ResumeLayout(false);
      this.gbShared.ResumeLayout(false);
      this.tabControl.ResumeLayout(false);
      this.tpGeneral.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

    private OracleDbLink LocalDbLink
    {
      // Throws InvalidCastException if localObject is not an OracleDbLink.
      get{return (OracleDbLink)this.localObject;}
    }

    public override bool ApplyChanges()
    {
      try
      {
        return base.ApplyChanges();
      }
      finally
      {
        // Runs even when the base apply throws, so the Public box always reflects whether the
        // document is still new.
        chkPublic.Enabled = document.IsNew;
      }
    }

    protected override void LoadToControls(DbObject dbObject)
    {
      base.LoadToControls(dbObject);
      ServiceManager.Wait.Start();
      // Cleared first so credentials from a previously loaded link do not remain in the boxes.
      this.cbFixedUserName.Text = ""; 
      this.edFixedPassword.Text = "";
      this.edSharedName.Text = "";
      this.edSharedPassword.Text = "";

      // owner details
      if(this.LocalDbLink.IsNotCreated)
      {
        // A new link is owned by the connection's current database by default.
        this.LocalDbLink.Owner = localObject.ConnectionSupport.Database;
      }
      try
      {
        cbOwner.Items.Clear();
        cbFixedUserName.Items.Clear();
        cbFixedUserName.Items.AddRange(localObject.ConnectionSupport.GetDatabaseNames(false));
        // The owner list holds just this one entry at index 0; OnPublicCheckedChanged adds and
        // removes PUBLIC around it.
        this.cbOwner.Items.Add(this.LocalDbLink.Owner);
        cbOwner.SelectedIndex = 0;
        // link details
        this.chkPublic.Checked = LocalDbLink.Public;
        this.chkPublic.Enabled = LocalDbLink.IsNotCreated;
        // A new link defaults to the Connected option, whatever LinkType it carries.
        rbConnected.Checked = LocalDbLink.LinkType == DbLinkType.lkConnected ||
          LocalDbLink.IsNotCreated;
        rbCurrent.Checked = LocalDbLink.LinkType == DbLinkType.lkCurrent;
        if(LocalDbLink.LinkType == DbLinkType.lkFixed)
        {
          rbFixed.Checked = true;
          cbFixedUserName.Text = LocalDbLink.FixedUserName;
          edFixedPassword.Text = LocalDbLink.FixedUserPassword;
        }
        chkShared.Checked = LocalDbLink.Shared;
        if(LocalDbLink.Shared)
        {
          edSharedName.Text = LocalDbLink.SharedUserName;
          edSharedPassword.Text = LocalDbLink.SharedUserPassword;
        }
        if(LocalDbLink.ServiceName != "")
          edServer.Text = LocalDbLink.ServiceName;
        if(LocalDbLink.IsNotCreated)
        {
          chkShared.Enabled = true;
          this.gbConnectionDetails.Enabled = true;
          chkShared.Enabled = true;
          edSharedName.Text = "";
          edSharedPassword.Text = "";
          // The Fixed fields are disabled individually, so OnRbFixedCheckedChanged must re-enable
          // each one and not just the group.
          edFixedPassword.Enabled = false;
          cbFixedUserName.Enabled = false;
          // Without this a new, untouched link would not count as modified and could not be
          // applied.
          OnDbObjectChanged(); // marks the document modified
        }
        else
        {
          // An existing link's connection, shared and public settings are shown read-only.
          gbConnectionDetails.Enabled = false;
          gbShared.Enabled = false;
          chkShared.Enabled = false;
        }
        cbOwner.Enabled = false;
      }
      catch(System.Exception e)
      {
        ServiceManager.Messages.ShowError(this, e);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    protected override void ExecuteApplyChanges(string text)
    {
      base.ExecuteApplyChanges (text);
      if(LocalObject.Name.IndexOf(".") == -1)
      {
        // Cast throws if the property is not a string. Example: name LNK with domain DOM becomes
        // LNK.DOM in both the object and the name box; a name that already contains a dot is left
        // alone.
        string domainName = (string)localObject.ConnectionSupport.GetProperty("DomainName");
        if(domainName != "")
          edName.Text = LocalObject.Name += "." + domainName;
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize (e);
      // Layout is skipped until InitializeComponent has created the group box and the name box has
      // been placed.
      if(gbConnectionDetails != null && edName.Left > 0)
      {
        int editorsWidth = edName.Width;
        // Example: edName at left 100 and width 150 puts chkPublic at 266, makes both group boxes
        // 286 wide and gbFixed 261.
        chkPublic.Left = edName.Left + editorsWidth + 16;
        gbConnectionDetails.Width = chkPublic.Left + 20;
        gbShared.Width = chkPublic.Left + 20;
        gbFixed.Width = gbShared.Width - 25;
        cbFixedUserName.Width = editorsWidth;
        edFixedPassword.Width = editorsWidth;
        // Lines the server box up with the end of the fixed-password box: with the designer
        // positions 80 and 8 and width 150, that is 222.
        edServer.Width = edFixedPassword.Left - lbFixedPassword.Left + editorsWidth;
        edSharedName.Width = editorsWidth;
        edSharedPassword.Width = editorsWidth;
        // Widths are estimated from caption length: a 6-character caption gives 42 pixels, or 54
        // with large fonts.
        rbFixed.Width = rbFixed.Text.Length * 7;
        chkShared.Width = chkShared.Text.Length * 9;
        if(WinUtils.SystemHasLargeFonts)
        {
          rbFixed.Width = rbFixed.Text.Length * 9;
          chkShared.Width = chkShared.Text.Length * 12;
        }
      }
    }

    private void UpdateCaptions()
    {
      lbServer.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_lbServerText;
      chkPublic.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_chkPublicText;
      gbConnectionDetails.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_gbConnectionDetailsText;
      rbCurrent.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_rbCurrentText;
      rbConnected.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_rbConnectedText;
      rbFixed.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_rbFixedText;
      lbFixedName.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_lbFixedNameText;
      lbFixedPassword.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_lbFixedPasswordText;
      chkShared.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_chkSharedText;
      lbSharedName.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_lbSharedNameText;
      lbSharedPassword.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleDbLinkEditor_lbSharedPasswordText;
    }

    private void OnRbFixedCheckedChanged(object sender, System.EventArgs e)
    {
      // Runs on both checking and unchecking; because gbFixed.Enabled now equals rbFixed.Checked,
      // LinkType is written only when Fixed becomes selected.
      gbFixed.Enabled = rbFixed.Checked;
      edFixedPassword.Enabled = rbFixed.Checked;
      lbFixedPassword.Enabled = rbFixed.Checked;
      lbFixedName.Enabled = rbFixed.Checked;
      cbFixedUserName.Enabled = rbFixed.Checked;
      if(!loading && gbFixed.Enabled)
        LocalDbLink.LinkType = DbLinkType.lkFixed;
    }

    private void OnSharedCheckedChanged(object sender, System.EventArgs e)
    {
      gbShared.Enabled = chkShared.Checked;
      if(!loading)
        LocalDbLink.Shared = chkShared.Checked;
    }

    private void OnPublicCheckedChanged(object sender, System.EventArgs e)
    {
      // Example: items [owner]; checking appends PUBLIC at index 1 and selects it, and unchecking
      // removes it and selects the owner at index 0.
      int index = cbOwner.Items.IndexOf("PUBLIC");
      if(chkPublic.Checked)
      {
        if(index == -1)
          index = cbOwner.Items.Add("PUBLIC");
        cbOwner.SelectedIndex = index;
      }
      else
      {
        if(index > -1)
          cbOwner.Items.RemoveAt(index);
        cbOwner.SelectedIndex = 0;
      }
      if(!loading)
        LocalDbLink.Public = chkPublic.Checked;
    }

    private void OnRbConnectedCheckedChanged(object sender, System.EventArgs e)
    {
      if(!loading && rbConnected.Checked)
        LocalDbLink.LinkType = DbLinkType.lkConnected;
    }

    private void OnRbCurrentCheckedChanged(object sender, System.EventArgs e)
    {
      if(!loading && rbCurrent.Checked)
        LocalDbLink.LinkType = DbLinkType.lkCurrent;
    }

    private void OnSharedNameTextChanged(object sender, System.EventArgs e)
    {
      // Each keystroke updates the link; the loading flag stops LoadToControls' own text
      // assignments from being written back.
      if(!loading)
        LocalDbLink.SharedUserName = edSharedName.Text;
    }

    private void OnSharedPasswordTextChanged(object sender, System.EventArgs e)
    {
      if(!loading)
        LocalDbLink.SharedUserPassword = edSharedPassword.Text;
    }

    private void OnFixedPasswordTextChanged(object sender, System.EventArgs e)
    {
      if(!loading)
        LocalDbLink.FixedUserPassword = edFixedPassword.Text;
    }

    private void OnFixedUserNameTextChanged(object sender, System.EventArgs e)
    {
      if(!loading)
        LocalDbLink.FixedUserName = cbFixedUserName.Text;
    }

    private void edServer_TextChanged(object sender, EventArgs e)
    {
      if(!loading)
        LocalDbLink.ServiceName = edServer.Text;
    }
  }
}
