/*
 * Edits an Oracle unique key on top of the shared unique-key editor, adding constraint options and
 * Oracle-specific limits. LoadToControls locks the columns and deferrable settings once the key
 * exists. Before the base confirmation, ConfirmApplyChanges rejects more than 32 columns and
 * checks a changed name through the check-constraint editor's shared lookup.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleUniqueKeyEditorForm : DbUniqueKeyEditorForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private CheckoutConstraintOptionsControl ocOptions;

    public OracleUniqueKeyEditorForm()
    {
        InitializeComponent();

        // Limits the name box to 30 characters.
        edName.MaxLength = 30;
        HelpKeyword = OracleHelpKeywords.UniqueKeyEditorKeyword;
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
    /// Typed view of the working copy held by the base form; the cast expects an OracleUniqueKey.
    /// </summary>
    private OracleUniqueKey UniqueKey
    {
        get { return (OracleUniqueKey)localObject; }
    }

    protected override bool ConfirmApplyChanges()
    {
        // More than 32 columns shows an error and returns false before any name lookup. Example:
        // 33 columns are refused, while 32 pass on.
        if (UniqueKey.Columns.Count > 32)
        {
            Messages.ShowError(this, EditorMessages.MaxNumColsInCompositeIndex());
            return false;
        }
        // Only a changed name is looked up. A clash throws DbToolsException out of this method, so
        // base.ConfirmApplyChanges is not reached.
        if (!OracleNameConverter.Instance.IsEqual(DbObject.Name, localObject.Name))
            OracleCheckConstraintEditorForm.EnsureConstraintNameAvailable(localObject.ConnectionSupport, 
                OracleNameConverter.Instance.DoubleStringQuote(localObject.Owner),
                OracleNameConverter.Instance.DoubleStringQuote(localObject.Name));
        return base.ConfirmApplyChanges();
    }

    protected override void LoadToControls()
    {
        base.LoadToControls();

        // Columns and deferrable settings are fixed once the key exists.
        icColumns.ReadOnly = !base.DbObject.IsNotCreated;

        ocOptions.Constraint = UniqueKey;
        ocOptions.SetDeferrableEnabled(base.DbObject.IsNotCreated);
        // An existing key without loaded columns can still be confirmed, but its name is locked.
        if (!base.DbObject.IsNotCreated && UniqueKey.Columns.Count == 0)
        {
            btOK.Enabled = true;
            edName.ReadOnly = true;
        }
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.ocOptions = new CheckoutConstraintOptionsControl();
        this.SuspendLayout();
        // 
        // ocOptions
        // 
        this.ocOptions.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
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
}
