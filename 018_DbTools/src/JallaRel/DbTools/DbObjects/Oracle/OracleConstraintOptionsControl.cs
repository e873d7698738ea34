/*
 * Edits the state options of an Oracle constraint through five check boxes: enabled status,
 * deferrable, initially deferred, validated and rely. Assigning Constraint copies the constraint's
 * values into the boxes, and each box's CheckedChanged handler writes its state straight back into
 * that same constraint object, so edits take effect without a separate save step. The Deferred box
 * stays usable only while Deferrable is checked, and IsNotCreated lets the host decide whether
 * deferrability can be changed at all.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace JallaRel.DbTools.DbObjects.Oracle
{
  internal class OracleConstraintOptionsControl : System.Windows.Forms.UserControl
  {
    private System.ComponentModel.Container components;
    public System.Windows.Forms.CheckBox cbRely;
    public System.Windows.Forms.CheckBox cbDeferred;
    public System.Windows.Forms.CheckBox cbStatus;
    public System.Windows.Forms.CheckBox cbValidated;
    public System.Windows.Forms.CheckBox cbDeferrable;

    /// <summary>
    /// Target of all edits; every CheckedChanged handler does nothing while it is null, so the
    /// boxes can change before a constraint is assigned.
    /// </summary>
    private IOracleConstraint constraint;
    /// <summary>
    /// Minimum size that the Resize handler holds the control to.
    /// </summary>
    private Size frmSize;
    
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    [Browsable(false)]
    public IOracleConstraint Constraint
    {
      get{return constraint;}
      set
      {
        constraint = value;
        LoadToControls();
      }
    }

    [Browsable(false)]
    public bool IsNotCreated
    {
      // Passing true does not by itself enable Deferred: it stays disabled while Deferrable is
      // unchecked.
      set
      {
        cbDeferrable.Enabled = value;
        cbDeferred.Enabled = cbDeferrable.Checked;
      }
    }

		#region Component Designer generated code

    private void InitializeComponent()
		{
      this.cbRely = new System.Windows.Forms.CheckBox();
      this.cbDeferred = new System.Windows.Forms.CheckBox();
      this.cbStatus = new System.Windows.Forms.CheckBox();
      this.cbValidated = new System.Windows.Forms.CheckBox();
      this.cbDeferrable = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // cbRely
      // 
      this.cbRely.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbRely.Location = new System.Drawing.Point(96, 40);
      this.cbRely.Name = "cbRely";
      this.cbRely.Size = new System.Drawing.Size(80, 24);
      this.cbRely.TabIndex = 4;
      this.cbRely.CheckedChanged += new System.EventHandler(this.cbRelyCheckedChanged);
      // 
      // cbDeferred
      // 
      this.cbDeferred.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbDeferred.Location = new System.Drawing.Point(192, 8);
      this.cbDeferred.Name = "cbDeferred";
      this.cbDeferred.Size = new System.Drawing.Size(80, 24);
      this.cbDeferred.TabIndex = 2;
      this.cbDeferred.CheckedChanged += new System.EventHandler(this.cbDeferredCheckedChanged);
      // 
      // cbStatus
      // 
      this.cbStatus.Checked = true;
      this.cbStatus.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbStatus.Location = new System.Drawing.Point(7, 8);
      this.cbStatus.Name = "cbStatus";
      this.cbStatus.Size = new System.Drawing.Size(81, 21);
      this.cbStatus.TabIndex = 0;
      this.cbStatus.CheckedChanged += new System.EventHandler(this.cbStatusCheckedChanged);
      // 
      // cbValidated
      // 
      this.cbValidated.Checked = true;
      this.cbValidated.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbValidated.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbValidated.Location = new System.Drawing.Point(7, 40);
      this.cbValidated.Name = "cbValidated";
      this.cbValidated.Size = new System.Drawing.Size(76, 24);
      this.cbValidated.TabIndex = 3;
      this.cbValidated.CheckedChanged += new System.EventHandler(this.cbValidatedCheckedChanged);
      // 
      // cbDeferrable
      // 
      this.cbDeferrable.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbDeferrable.Location = new System.Drawing.Point(96, 8);
      this.cbDeferrable.Name = "cbDeferrable";
      this.cbDeferrable.Size = new System.Drawing.Size(88, 24);
      this.cbDeferrable.TabIndex = 1;
      this.cbDeferrable.CheckedChanged += new System.EventHandler(this.cbDeferrableCheckedChanged);
      // 
      // OracleConstraintOptionsControl
      // 
      this.Controls.Add(this.cbRely);
      this.Controls.Add(this.cbDeferred);
      this.Controls.Add(this.cbStatus);
      this.Controls.Add(this.cbValidated);
      this.Controls.Add(this.cbDeferrable);
      this.Name = "OracleConstraintOptionsControl";
      this.Size = new System.Drawing.Size(300, 72);
      this.Resize += new System.EventHandler(this.OracleConstraintOptionsControlResize);
      this.ResumeLayout(false);
    }
		#endregion
    
    private void UpdateCaptions()
    {
      cbRely.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleConstraintOptionsControl_cbRelyText;
      cbDeferred.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleConstraintOptionsControl_cbDeferredText;
      cbStatus.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleConstraintOptionsControl_cbStatusText;
      cbValidated.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleConstraintOptionsControl_cbValidatedText;
      cbDeferrable.Text = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleConstraintOptionsControl_cbDeferrableText;
    }
    
    private void LoadToControls()
    {
      if(constraint == null)
        return;
      cbStatus.Checked = constraint.Enabled;
      // The string matches are exact and case-sensitive, so any other value, lowercase or null
      // included, leaves the box unchecked. Because constraint is already set, each box that
      // actually changes fires its handler, which writes the value back into the constraint.
      cbDeferrable.Checked = constraint.Deferrable == "DEFERRABLE";
      cbDeferred.Checked = constraint.Deferred == "DEFERRED";
      cbValidated.Checked = constraint.Validated;
      cbRely.Checked = constraint.Rely;
    }

    private void cbStatusCheckedChanged(object sender, System.EventArgs e)
    {
      if(constraint != null)
        constraint.Enabled = cbStatus.Checked;
    }

    private void cbDeferrableCheckedChanged(object sender, System.EventArgs e)
    {
      if(constraint != null)
      {
        cbDeferred.Enabled = cbDeferrable.Checked;
        if(cbDeferrable.Checked)
          constraint.Deferrable = "DEFERRABLE";
        else
        {
          constraint.Deferrable = "NOT DEFERRABLE";
          // Deferred was just disabled above, so only its Checked state matters here; clearing it
          // fires cbDeferredCheckedChanged, which stores IMMEDIATE in the constraint.
          if(cbDeferred.Checked && !cbDeferred.Enabled)
            cbDeferred.Checked = false;
        }
      }
    }

    private void cbDeferredCheckedChanged(object sender, System.EventArgs e)
    {
      if(constraint != null)
      {
        if(cbDeferred.Checked)
          constraint.Deferred = "DEFERRED";
        else
          constraint.Deferred = "IMMEDIATE";
      }
    }

    private void cbValidatedCheckedChanged(object sender, System.EventArgs e)
    {
      if(constraint != null)
        constraint.Validated = cbValidated.Checked;
    }

    private void cbRelyCheckedChanged(object sender, System.EventArgs e)
    {
      if(constraint != null)
        constraint.Rely = cbRely.Checked;
    }

    private void OracleConstraintOptionsControlResize(object sender, System.EventArgs e)
    {
      // Only shrinking below frmSize is blocked; growing is unrestricted.
      if(this.Width < frmSize.Width)
        this.Width = frmSize.Width;
      if(this.Height < frmSize.Height)
        this.Height = frmSize.Height;
    }
  }
}
