/*
 * Provides the Advanced tab of the Oracle view editor, where the user sets the view's FORCE flag,
 * whether it has a restriction, which restriction (read only or check option), and a constraint
 * name. LoadToControls copies these properties from the OracleView into the controls. Each event
 * handler writes one control back to the object and raises OnDbObjectChanged. All handlers ignore
 * events while the inherited loading flag is set, so filling the controls does not count as an
 * edit. OnResize stretches the options group to follow the editor's width.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleViewAdvancedEditorPage : EditorPage
{
    public OracleViewAdvancedEditorPage(DbObjectEditor AOwner) : base(AOwner)
		{
      //
      // Required for Windows Form Designer support.
      //
      InitializeComponent();
      // Captions are assigned after the designer code, which leaves them empty.
      InitializeControlsRes();

      // With large fonts the constraint box moves right by 20 and shrinks by 20, keeping its right
      // edge in place; the restrictions checkbox widens by 18.
      if (WinUtils.SystemHasLargeFonts)
      {
        edConstraint.Left += 20;
        edConstraint.Width -= 20;
        cbRestrictions.Width += 18;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        if (components != null)
          components.Dispose();

      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox cbRestrictions;
    private System.Windows.Forms.GroupBox gbRestrictions;
    private System.Windows.Forms.TextBox edConstraint;
    private System.Windows.Forms.Label lbConstraint;
    private System.Windows.Forms.RadioButton rbCheckOption;
    private System.Windows.Forms.RadioButton rbReadOnly;
    private System.Windows.Forms.CheckBox chkForce;
    private System.Windows.Forms.GroupBox gbOptions;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleViewEditor));
      this.cbRestrictions = new System.Windows.Forms.CheckBox();
      this.gbRestrictions = new System.Windows.Forms.GroupBox();
      this.edConstraint = new System.Windows.Forms.TextBox();
      this.lbConstraint = new System.Windows.Forms.Label();
      this.rbCheckOption = new System.Windows.Forms.RadioButton();
      this.rbReadOnly = new System.Windows.Forms.RadioButton();
      this.chkForce = new System.Windows.Forms.CheckBox();
      this.gbOptions = new System.Windows.Forms.GroupBox();
      this.gbRestrictions.SuspendLayout();
      this.gbOptions.SuspendLayout();
      this.SuspendLayout();
      //
      // cbRestrictions
      //
      this.cbRestrictions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbRestrictions.Location = new System.Drawing.Point(24, 48);
      this.cbRestrictions.Name = "cbRestrictions";
      this.cbRestrictions.Size = new System.Drawing.Size(96, 16);
      this.cbRestrictions.TabIndex = 6;
      this.cbRestrictions.CheckedChanged += new System.EventHandler(this.cbRestrictions_CheckedChanged);
      //
      // gbRestrictions
      //
      this.gbRestrictions.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right);
      this.gbRestrictions.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.edConstraint,
                                                                                  this.lbConstraint,
                                                                                  this.rbCheckOption,
                                                                                  this.rbReadOnly});
      this.gbRestrictions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbRestrictions.Location = new System.Drawing.Point(8, 48);
      this.gbRestrictions.Name = "gbRestrictions";
      this.gbRestrictions.Size = new System.Drawing.Size(336, 100);
      this.gbRestrictions.TabIndex = 5;
      this.gbRestrictions.TabStop = false;
      //
      // edConstraint
      //
      this.edConstraint.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right);
      this.edConstraint.Enabled = false;
      this.edConstraint.Location = new System.Drawing.Point(110, 70);
      this.edConstraint.Name = "edConstraint";
      this.edConstraint.Size = new System.Drawing.Size(218, 21);
      this.edConstraint.TabIndex = 6;
      this.edConstraint.Text = "";
      this.edConstraint.TextChanged += new System.EventHandler(this.edConstraint_TextChanged);
      //
      // lbConstraint
      //
      this.lbConstraint.AutoSize = true;
      this.lbConstraint.Location = new System.Drawing.Point(32, 74);
      this.lbConstraint.Name = "lbConstraint";
      this.lbConstraint.Size = new System.Drawing.Size(59, 14);
      this.lbConstraint.TabIndex = 5;
      //
      // rbCheckOption
      //
      this.rbCheckOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbCheckOption.Location = new System.Drawing.Point(16, 44);
      this.rbCheckOption.Name = "rbCheckOption";
      this.rbCheckOption.Size = new System.Drawing.Size(160, 24);
      this.rbCheckOption.TabIndex = 4;
      this.rbCheckOption.CheckedChanged += new System.EventHandler(this.rbCheckOption_CheckedChanged);
      //
      // rbReadOnly
      //
      this.rbReadOnly.Checked = true;
      this.rbReadOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbReadOnly.Location = new System.Drawing.Point(16, 21);
      this.rbReadOnly.Name = "rbReadOnly";
      this.rbReadOnly.Size = new System.Drawing.Size(160, 24);
      this.rbReadOnly.TabIndex = 3;
      this.rbReadOnly.TabStop = true;
      this.rbReadOnly.CheckedChanged += new System.EventHandler(this.rbReadOnly_CheckedChanged);
      //
      // chkForce
      //
      this.chkForce.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkForce.Location = new System.Drawing.Point(24, 24);
      this.chkForce.Name = "chkForce";
      this.chkForce.Size = new System.Drawing.Size(200, 16);
      this.chkForce.TabIndex = 4;
      this.chkForce.CheckedChanged += new System.EventHandler(this.chkForce_CheckedChanged);
      //
      // gbOptions
      //
      this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.chkForce,
                                                                             this.cbRestrictions,
                                                                             this.gbRestrictions});
      this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbOptions.Location = new System.Drawing.Point(8, 0);
      this.gbOptions.Name = "gbOptions";
      this.gbOptions.Size = new System.Drawing.Size(352, 157);
      this.gbOptions.TabIndex = 7;
      this.gbOptions.TabStop = false;
      //
      // OracleViewAdvancedEditorPage
      //
      this.AutoScroll = true;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.gbOptions});
      this.Name = "OracleViewAdvancedEditorPage";
      this.gbRestrictions.ResumeLayout(false);
      this.gbOptions.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    private void InitializeControlsRes()
    {
      cbRestrictions.Text = ResourceStrings.ViewAdvancedPageRestrictionsCheck();
      lbConstraint.Text = ResourceStrings.ViewAdvancedPageConstraintLabel();
      rbCheckOption.Text = ResourceStrings.ViewAdvancedPageCheckOptionRadio();
      rbReadOnly.Text = ResourceStrings.ViewAdvancedPageReadOnlyRadio();
      chkForce.Text = ResourceStrings.ViewAdvancedPageForceCheck();
      gbOptions.Text = ResourceStrings.ViewAdvancedPageOptionsGroup();
    }

    private OracleView LocalDbObject { get { return (OracleView) LocalObject; }}

    public override void LoadToControls(DbObject localObject)
    {
      base.LoadToControls(localObject);

      chkForce.Checked = LocalDbObject.Force;
      // FORCE can be changed only while the view has not yet been created in the database.
      chkForce.Enabled = GetDbObject().IsNotCreated;

      // The restriction group is enabled only while a restriction is on.
      gbRestrictions.Enabled = LocalDbObject.Restriction;
      cbRestrictions.Checked = LocalDbObject.Restriction;

      rbReadOnly.Checked = LocalDbObject.ReadOnly;
      rbCheckOption.Checked = LocalDbObject.CheckOption;

      edConstraint.Enabled = LocalDbObject.CheckOption;
      edConstraint.Text = LocalDbObject.Constraint;
    }

    public override Control CheckStartFocus(Control startFocus)
    {
      // Moves initial focus to whichever radio button is checked; if neither is checked, the
      // requested control stays.
      if (startFocus == rbReadOnly || startFocus == rbCheckOption)
      {
        if (rbReadOnly.Checked)
          startFocus = rbReadOnly;
        if (rbCheckOption.Checked)
          startFocus =  rbCheckOption;
      }
      return base.CheckStartFocus(startFocus);
    }
    #region Event handlers

    private void cbRestrictions_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        gbRestrictions.Enabled = cbRestrictions.Checked;
        LocalDbObject.Restriction = cbRestrictions.Checked;
        // Clearing or setting the radio buttons fires their own handlers, which update ReadOnly
        // and CheckOption and raise the change notification. Turning restrictions on makes read
        // only the default choice.
        if (!LocalDbObject.Restriction)
        {
          rbReadOnly.Checked = false;
          rbCheckOption.Checked = false;
        }
        else
          rbReadOnly.Checked = true;
      }
    }

    private void rbCheckOption_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        // The constraint name is editable only together with the check option.
        edConstraint.Enabled = rbCheckOption.Checked;
        LocalDbObject.CheckOption = rbCheckOption.Checked;
        OnDbObjectChanged();
      }
    }

    private void chkForce_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        LocalDbObject.Force = chkForce.Checked;
        OnDbObjectChanged();
      }
    }

    private void rbReadOnly_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        LocalDbObject.ReadOnly = rbReadOnly.Checked;
        OnDbObjectChanged();
      }
    }

    private void edConstraint_TextChanged(object sender, System.EventArgs e)
    {
      if (!loading)
      {
        LocalDbObject.Constraint = edConstraint.Text;
        OnDbObjectChanged();
      }
    }

    #endregion


    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // gbOptions is null if a resize arrives before InitializeComponent has created it.
      if (gbOptions != null)
      {
        // The group takes about 62 percent of the editor width, minus its left offset. For
        // example, an editor 1048 wide gives 1048 / 2.62 * 1.62 = 648, and 648 - 8 = 640. The
        // width never goes below 400.
        int newWidth = (int)(editor.Width /2.62 * 1.62) - gbOptions.Left;
        gbOptions.Width = newWidth < 400 ? 400 : newWidth;
      }  
    }

}
