/*
 * Edits an Oracle unique key in the generic unique-key form and adds an Oracle constraint-options
 * control. Before applying, it enforces a 32-column limit and, if the name changed, checks for an
 * existing constraint with that name.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
  using System.Data;
  using System.Windows.Forms;
  using System.Drawing;
  using System.ComponentModel;
  using JallaRel.DbTools.Oracle;

  /// <summary>
  /// Unique key editor form
  /// </summary>
  internal class OracleUniqueKeyEditorForm : DbUniqueKeyEditorForm
  {
    private OracleConstraintOptionsControl ocOptions;
    private System.ComponentModel.Container components = null;

    public OracleUniqueKeyEditorForm ()
    {
      InitializeComponent ();
      // Names are limited to 30 characters.
      edName.MaxLength = 30;
      HelpKeyword = HelpKeywords.UniqueKeyEditor;
    }

    private OracleUniqueKey LocalConstraint
    {
      get
      {
        return (OracleUniqueKey)this.localObject;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.ocOptions = new OracleConstraintOptionsControl();
      this.SuspendLayout();
      // 
      // ocOptions
      // 
      this.ocOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ocOptions.Constraint = null;
      this.ocOptions.Location = new System.Drawing.Point(0, 180);
      this.ocOptions.Name = "ocOptions";
      this.ocOptions.Size = new System.Drawing.Size(280, 72);
      this.ocOptions.TabIndex = 3;
      // 
      // OracleUniqueKeyEditorForm
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                          this.ocOptions});
      this.Name = "OracleUniqueKeyEditorForm";
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// A key with more than 32 columns shows an error and blocks the apply. The existence check
    /// runs only when the edited name differs from the stored one under Oracle name comparison.
    /// </summary>
    protected override bool ConfirmApplyChanges()
    {
      if (LocalConstraint.Columns.Count > 32)
      {
        ServiceManager.Messages.ShowError(this, OracleSR.KeyColumnsCountError);
        return false;
      }

      if (!OracleNameConverter.Instance.IsEqual(
        this.DbObject.Name, this.localObject.Name))
      {
        OracleCheckConstraintEditorForm.CheckConstraintExists(
          localObject.ConnectionSupport, 
          this.localObject.Owner, 
          this.localObject.Name);
      }

      return base.ConfirmApplyChanges();
    }

    /// <summary>
    /// Columns can be edited only before the key is created. An existing key that has no columns
    /// keeps OK enabled and makes the name read-only.
    /// </summary>
    protected override void LoadToControls()
    {
      base.LoadToControls();
      icColumns.ReadOnly = !DbObject.IsNotCreated;

      ocOptions.Constraint = LocalConstraint;
      ocOptions.IsNotCreated = DbObject.IsNotCreated;
      if (!DbObject.IsNotCreated && LocalConstraint.Columns.Count == 0)
      {
        btOK.Enabled = true;
        this.edName.ReadOnly = true;
      }
    }
  }
}
