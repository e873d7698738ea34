/*
 * Edits a MySQL user's name, host and four resource limits, on top of the inherited user page with
 * its name and password fields. LoadToControls copies the MySqlUser into the controls and enables
 * each field by the server version number. Each change handler writes its control back to
 * LocalObject and sets WasChanged only when loading is false. OnHandleCreated aligns every editor
 * just past the widest label, and OnResize then sizes the host and limit editors from the parent
 * width and edHost.Left.
 */
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbObjects.MySql.Security;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlUserEditorPage : DbUserEditorPage
	{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.TextBox edHost;
    private System.Windows.Forms.Label lbHost;
    private System.Windows.Forms.Label lbMaxConnections;
    private System.Windows.Forms.Label lbMaxQueries;
    private System.Windows.Forms.Label lbMaxUpdates;
    private System.Windows.Forms.Label lbMaxUserConnections;
    private DevExpress.XtraEditors.SpinEdit edMaxConnections;
    private DevExpress.XtraEditors.SpinEdit edMaxQueries;
    private DevExpress.XtraEditors.SpinEdit edMaxUpdates;
    private DevExpress.XtraEditors.SpinEdit edMaxUserConnections;

    public MySqlUserEditorPage(DbObjectEditor editor) : base(editor)
    {
      InitializeComponent();
      InitializeLanguage();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if(components != null)	{
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public override void LoadToControls(DbObject localObject)
    {
      base.LoadToControls(localObject);
      MySqlUser user = (MySqlUser)localObject;
      
      edPrivilegeGroupName.Text = user.Name;
      edPrivilegeGroupName.Enabled = user.IsNotCreated;
      edHost.Text = user.Host;
      
      // Enabled
      edPrivilegeGroupName.Enabled = edHost.Enabled = user.IsNotCreated || user.ConnectionSupport.ServerVersionNumber >= 50002;
      // For example, version number 50001 loads the first three limits but shows max user
      // connections as 0 and disables it. Below 40002, all four show 0 and are disabled.
      bool versionSupport = localObject.ConnectionSupport.ServerVersionNumber >= 40002;
      bool maxUserConnectionsSupport = localObject.ConnectionSupport.ServerVersionNumber >= 50003;
      if (versionSupport)
      {
        // Setting Value raises EditValueChanged; the handlers ignore it only while loading is
        // true.
        edMaxQueries.Value = (decimal)user.MaxQueries;
        edMaxUpdates.Value = (decimal)user.MaxUpdates;
        edMaxConnections.Value = (decimal)user.MaxConnections;
      }
      else
      {
        edMaxQueries.Value = 0;
        edMaxUpdates.Value = 0;
        edMaxConnections.Value = 0;
      }
      if (maxUserConnectionsSupport)
      {
        edMaxUserConnections.Value = (decimal)user.MaxUserConnections;
      }
      else
      {
        edMaxUserConnections.Value = 0;
      }
      lbMaxConnections.Enabled = versionSupport;
      lbMaxQueries.Enabled = versionSupport;
      lbMaxUpdates.Enabled = versionSupport;
      lbMaxUserConnections.Enabled = maxUserConnectionsSupport;
      edMaxConnections.Enabled = versionSupport;
      edMaxQueries.Enabled = versionSupport;
      edMaxUpdates.Enabled = versionSupport;
      edMaxUserConnections.Enabled = maxUserConnectionsSupport;
    }

    protected override void OnHandleCreated(System.EventArgs e)
    {
      base.OnHandleCreated(e);

      // The labels are AutoSize, so their widths follow the resource texts. For example, a widest
      // label of 120 with lbName.Left 16 puts every editor at 144.
      int maxWidth = MiscUtils.Max(new int[] {
                                               lbName.Width, lbHost.Width,
                                               lbName.Width, lbHost.Width, lbPassword.Width, lbConfirmPassword.Width, 
                                               lbMaxConnections.Width, lbMaxQueries.Width, lbMaxUpdates.Width, lbMaxUserConnections.Width
                                             });
                                            
      edPrivilegeGroupName.Left = edHost.Left = 
        edPassword.Left = edConfirmPassword.Left = edMaxConnections.Left = 
          edMaxQueries.Left = edMaxUpdates.Left = edMaxUserConnections.Left = lbName.Left + maxWidth + 8;
    }

    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize(e);
      // edHost is null until InitializeComponent runs, and Parent is null until the page is placed
      // in a container.
      if (Parent != null && edHost != null)
      {
        // Parent widths under 400 count as 400. For example, width 800 gives (int)(800 / 2.62 *
        // 1.62) = 494, and with edHost.Left 162 that leaves 332.
        int width = Parent.Width > 400? Parent.Width: 400;
        edHost.Width = edMaxConnections.Width = edMaxQueries.Width = edMaxUpdates.Width = edMaxUserConnections.Width = 
          (int)(width / 2.62 * 1.62) - edHost.Left;
      }
    }

    protected override void OnPrivilegeGroupNameTextChanged()
    {
      // The name is written only while the field is enabled, so a disabled name box never renames
      // the user.
      if (!loading && edPrivilegeGroupName.Enabled)
      {
        LocalObject.Name = edPrivilegeGroupName.Text;
        WasChanged = true;
      }
    }

    #region Controls

    /// <summary>
    /// Creates the host and limit controls and places the inherited name and password controls in
    /// the same column. Each spin editor takes integers only, from 0 to 4294967295.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbHost = new System.Windows.Forms.Label();
      this.lbMaxConnections = new System.Windows.Forms.Label();
      this.lbMaxQueries = new System.Windows.Forms.Label();
      this.lbMaxUpdates = new System.Windows.Forms.Label();
      this.lbMaxUserConnections = new System.Windows.Forms.Label();
      this.edHost = new System.Windows.Forms.TextBox();
      this.edMaxConnections = new DevExpress.XtraEditors.SpinEdit();
      this.edMaxQueries = new DevExpress.XtraEditors.SpinEdit();
      this.edMaxUpdates = new DevExpress.XtraEditors.SpinEdit();
      this.edMaxUserConnections = new DevExpress.XtraEditors.SpinEdit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxConnections.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxQueries.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxUpdates.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxUserConnections.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // lbName
      // 
      this.lbName.TabIndex = 0;
      // 
      // edPrivilegeGroupName
      // 
      this.edPrivilegeGroupName.Location = new System.Drawing.Point(162, 8);
      this.edPrivilegeGroupName.TabIndex = 1;
      // 
      // lbHost
      // 
      this.lbHost.AutoSize = true;
      this.lbHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbHost.Location = new System.Drawing.Point(16, 44);
      this.lbHost.Name = "lbHost";
      this.lbHost.TabIndex = 2;
      // 
      // edHost
      // 
      this.edHost.Location = new System.Drawing.Point(162, 40);
      this.edHost.Name = "edHost";
      this.edHost.Size = new System.Drawing.Size(256, 20);
      this.edHost.TabIndex = 3;
      this.edHost.TextChanged += new System.EventHandler(this.edHost_TextChanged);
      // 
      // lbPassword
      // 
      this.lbPassword.Location = new System.Drawing.Point(16, 76);
      this.lbPassword.TabIndex = 4;
      // 
      // edPassword
      // 
      this.edPassword.Location = new System.Drawing.Point(162, 72);
      this.edPassword.TabIndex = 5;
      // 
      // lbConfirmPassword
      // 
      this.lbConfirmPassword.Location = new System.Drawing.Point(16, 108);
      this.lbConfirmPassword.TabIndex = 6;
      // 
      // edConfirmPassword
      // 
      this.edConfirmPassword.Location = new System.Drawing.Point(162, 104);
      this.edConfirmPassword.TabIndex = 7;
      // 
      // lbMaxConnections
      // 
      this.lbMaxConnections.AutoSize = true;
      this.lbMaxConnections.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbMaxConnections.Location = new System.Drawing.Point(16, 140);
      this.lbMaxConnections.Name = "lbMaxConnections";
      this.lbMaxConnections.TabIndex = 8;
      // 
      // edMaxConnections
      // 
      this.edMaxConnections.Location = new System.Drawing.Point(162, 136);
      this.edMaxConnections.EditValue = 0;
      this.edMaxConnections.Name = "edMaxConnections";
      this.edMaxConnections.Size = new System.Drawing.Size(256, 20);
      this.edMaxConnections.TabIndex = 8;
      this.edMaxConnections.EditValueChanged += new System.EventHandler(this.edMaxConnections_EditValueChanged);
      this.edMaxConnections.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edMaxConnections.Properties.EditMask = "d";
      this.edMaxConnections.Properties.MinValue = 0;
      this.edMaxConnections.Properties.MaxValue = 4294967295;
      this.edMaxConnections.Properties.IsFloatValue = false;
      this.edMaxConnections.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edMaxConnections.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edMaxConnections.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      // 
      // lbMaxQueries
      // 
      this.lbMaxQueries.AutoSize = true;
      this.lbMaxQueries.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbMaxQueries.Location = new System.Drawing.Point(16, 172);
      this.lbMaxQueries.Name = "lbMaxQueries";
      this.lbMaxQueries.TabIndex = 10;
      // 
      // edMaxQueries
      // 
      this.edMaxQueries.Location = new System.Drawing.Point(162, 168);
      this.edMaxQueries.EditValue = 0;
      this.edMaxQueries.Name = "edMaxQueries";
      this.edMaxQueries.Size = new System.Drawing.Size(256, 20);
      this.edMaxQueries.TabIndex = 11;
      this.edMaxQueries.EditValueChanged += new System.EventHandler(this.edMaxQueries_EditValueChanged);
      this.edMaxQueries.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edMaxQueries.Properties.EditMask = "d";
      this.edMaxQueries.Properties.MinValue = 0;
      this.edMaxQueries.Properties.MaxValue = 4294967295;
      this.edMaxQueries.Properties.IsFloatValue = false;
      this.edMaxQueries.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edMaxQueries.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edMaxQueries.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      // 
      // lbMaxUpdates
      // 
      this.lbMaxUpdates.AutoSize = true;
      this.lbMaxUpdates.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbMaxUpdates.Location = new System.Drawing.Point(16, 204);
      this.lbMaxUpdates.Name = "lbMaxUpdates";
      this.lbMaxUpdates.TabIndex = 12;
      // 
      // edMaxUpdates
      // 
      this.edMaxUpdates.Location = new System.Drawing.Point(162, 200);
      this.edMaxUpdates.EditValue = 0;
      this.edMaxUpdates.Name = "edMaxUpdates";
      this.edMaxUpdates.Size = new System.Drawing.Size(256, 20);
      this.edMaxUpdates.TabIndex = 13;
      this.edMaxUpdates.EditValueChanged += new System.EventHandler(this.edMaxUpdates_EditValueChanged);
      this.edMaxUpdates.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edMaxUpdates.Properties.EditMask = "d";
      this.edMaxUpdates.Properties.MinValue = 0;
      this.edMaxUpdates.Properties.MaxValue = 4294967295;
      this.edMaxUpdates.Properties.IsFloatValue = false;
      this.edMaxUpdates.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edMaxUpdates.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edMaxUpdates.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      // 
      // lbMaxUserConnections
      // 
      this.lbMaxUserConnections.AutoSize = true;
      this.lbMaxUserConnections.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbMaxUserConnections.Location = new System.Drawing.Point(16, 236);
      this.lbMaxUserConnections.Name = "lbMaxUserConnections";
      this.lbMaxUserConnections.TabIndex = 14;
      // 
      // edMaxUserConnections
      // 
      this.edMaxUserConnections.Location = new System.Drawing.Point(162, 232);
      this.edMaxUserConnections.EditValue = 0;
      this.edMaxUserConnections.Name = "edMaxUserConnections";
      this.edMaxUserConnections.Size = new System.Drawing.Size(256, 20);
      this.edMaxUserConnections.TabIndex = 15;
      this.edMaxUserConnections.EditValueChanged += new System.EventHandler(this.edMaxUserConnections_EditValueChanged);
      this.edMaxUserConnections.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edMaxUserConnections.Properties.EditMask = "d";
      this.edMaxUserConnections.Properties.MinValue = 0;
      this.edMaxUserConnections.Properties.MaxValue = 4294967295;
      this.edMaxUserConnections.Properties.IsFloatValue = false;
      this.edMaxUserConnections.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edMaxUserConnections.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edMaxUserConnections.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      // 
      // UserEditor
      //
      this.Controls.Add(edHost);
      this.Controls.Add(edMaxConnections);
      this.Controls.Add(edMaxQueries);
      this.Controls.Add(edMaxUpdates);
      this.Controls.Add(edMaxUserConnections);
      this.Controls.Add(lbHost);
      this.Controls.Add(lbMaxConnections);
      this.Controls.Add(lbMaxQueries);
      this.Controls.Add(lbMaxUpdates);
      this.Controls.Add(lbMaxUserConnections);
      this.Name = "MySqlUserEditor";
      ((System.ComponentModel.ISupportInitialize)(this.edMaxConnections.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxQueries.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxUpdates.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edMaxUserConnections.Properties)).EndInit();
      this.ResumeLayout(false);
    }

		#endregion

    #region Language

    private void InitializeLanguage()
    {
      // These texts are set before the handle exists, so OnHandleCreated measures the labels with
      // their final text.
      lbHost.Text = MySqlObjectEditorsRes.MySqlUserEditorPage_lbHostText;
      lbMaxConnections.Text = MySqlObjectEditorsRes.MySqlUserEditorPage_lbMaxConnectionsText;
      lbMaxQueries.Text = MySqlObjectEditorsRes.MySqlUserEditorPage_lbMaxQueriesText;
      lbMaxUpdates.Text = MySqlObjectEditorsRes.MySqlUserEditorPage_lbMaxUpdatesText;
      lbMaxUserConnections.Text = MySqlObjectEditorsRes.MySqlUserEditorPage_lbMaxUserConnectionsText;
    }

    #endregion

    #region Event Handlers

    private void edHost_TextChanged(object sender, System.EventArgs e)
    {
      // Host goes straight into the user on each keystroke; nothing here checks the text.
      if (!loading)
      {
        ((MySqlUser)LocalObject).Host = edHost.Text;
        WasChanged = true;
      }
    }

    private void edMaxConnections_EditValueChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        ((MySqlUser)LocalObject).MaxConnections = (long)edMaxConnections.Value;
        WasChanged = true;
      }
    }

    private void edMaxQueries_EditValueChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        ((MySqlUser)LocalObject).MaxQueries = (long)edMaxQueries.Value;
        WasChanged = true;
      }
    }

    private void edMaxUpdates_EditValueChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        ((MySqlUser)LocalObject).MaxUpdates = (long)edMaxUpdates.Value;
        WasChanged = true;
      }
    }

    private void edMaxUserConnections_EditValueChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        ((MySqlUser)LocalObject).MaxUserConnections = (long)edMaxUserConnections.Value;
        WasChanged = true;
      }
    }

    #endregion
  }
}
