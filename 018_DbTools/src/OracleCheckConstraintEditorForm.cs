/*
 * Edits an Oracle check constraint on top of the shared check-constraint editor, adding a control
 * for the deferrable and not-null options. The base form drives the cycle. LoadToControls fills
 * the controls from the working copy in localObject, and UpdateControls adjusts read-only state.
 * ConfirmApplyChanges runs before changes are applied; here it first verifies that a renamed
 * constraint does not clash with an existing one. The unique key editor also uses the static name
 * check.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;

internal class OracleCheckConstraintEditorForm : DbCheckConstraintEditorForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private CheckoutConstraintOptionsControl ocOptions;

    /// <summary>
    /// Throws DbToolsException when the data dictionary already holds a constraint with this name,
    /// and returns normally otherwise. When owner equals the connection's database, it queries the
    /// current user's constraints. Otherwise it filters all_constraints by owner. Any returned row
    /// counts as a clash.
    /// </summary>
    public static void EnsureConstraintNameAvailable(IDataConnectionSupport support, string owner, string constraintName)
    {
        IDataReader reader = null;
        try
        {
            if (owner == support.Database)
                reader = QueryHelper.ExecuteReader(support, 
                    string.Format(@"SELECT 1 FROM sys.user_constraints WHERE constraint_name = '{0}'",
                            OracleNameConverter.Instance.DoubleStringQuote(constraintName)));
            else
                reader = QueryHelper.ExecuteReader(support, 
                    string.Format(@"SELECT 1 FROM sys.all_constraints WHERE owner = '{0}' AND constraint_name = '{1}'",
                            OracleNameConverter.Instance.DoubleStringQuote(owner),
                            OracleNameConverter.Instance.DoubleStringQuote(constraintName)));
            if (reader.Read())
                throw new DbToolsException(string.Format(ErrorsRes.ConstraintAlreadyExists, constraintName));
        }
        finally
        {
            // The reader stays null if ExecuteReader threw, so the close is guarded. The finally
            // block closes it both on the clash exception and on the normal path.
            if (reader != null)
                reader.Close();
        }
    }

    public OracleCheckConstraintEditorForm()
    {
        InitializeComponent();
        HelpKeyword = OracleHelpKeywords.CheckConstraintEditorKeyword;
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
    /// Typed view of the working copy held by the base form; the cast expects localObject to be an
    /// OracleCheckConstraint.
    /// </summary>
    private OracleCheckConstraint CheckConstraint
    {
        get { return (OracleCheckConstraint)localObject; }
    }

    protected override void LoadToControls()
    {
        base.LoadToControls();

        ocOptions.Constraint = CheckConstraint;
        // Deferrable settings can be changed only while the constraint is not yet created.
        ocOptions.SetDeferrableEnabled(base.DbObject.IsNotCreated);

        // When the constraint is recognized as a not-null constraint, its not-null box can't be
        // toggled.
        ocOptions.chkNotNull.Enabled = !CheckConstraint.IsConstraintNotNull();
        // The search condition is editable only before the constraint exists.
        edSearchCondition.Enabled = base.DbObject.IsNotCreated;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // For a not-null constraint whose name was server-generated, the name box becomes
        // read-only. This runs after the base update so that it overrides the base's setting.
        if (CheckConstraint.IsConstraintNotNull() && CheckConstraint.Generated == "GENERATED NAME")
            edName.ReadOnly = true;
    }

    protected override bool ConfirmApplyChanges()
    {
        // The clash query runs only when the name differs from the stored object's name under
        // Oracle name comparison, so an unchanged name causes no query. A clash throws out of this
        // method before the base confirmation runs.
        if (!OracleNameConverter.Instance.IsEqual(DbObject.Name, localObject.Name))
            EnsureConstraintNameAvailable(localObject.ConnectionSupport, 
                OracleNameConverter.Instance.DoubleStringQuote(localObject.Owner),
                OracleNameConverter.Instance.DoubleStringQuote(localObject.Name));
        return base.ConfirmApplyChanges();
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
        this.ocOptions.Location = new System.Drawing.Point(0, 160);
        this.ocOptions.Name = "ocOptions";
        this.ocOptions.Size = new System.Drawing.Size(300, 72);
        this.ocOptions.TabIndex = 4;
        // 
        // OracleCheckConstraintEditorForm
        // 
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.ocOptions});
        this.Name = "OracleCheckConstraintEditorForm";
        this.ResumeLayout(false);

    }
    #endregion
}
