/*
 * Two editor pages for an Oracle table or materialized view log. One edits its partition clause
 * and the other its storage options, and each wraps a single child control that is given the
 * shared DbObjectEditor. LoadToControls copies the matching property from the local object into
 * that control. Before changes are applied, the partition page asks its control for an error
 * message and throws if there is one. After changes are applied, both pages refresh their
 * controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.DbObjects
{
  // Class that edits PartitionClause of a Table
  internal class OracleTablePartitionClauseEditorPage : EditorPage
  {
    #region Variables
    private Container components = null;
    private OraclePartitionControl pcPartitions;
    #endregion Variables
    #region Constructors
	  public OracleTablePartitionClauseEditorPage(DbObjectEditor editor) : base(editor)
	  {
      InitializeComponent();
      pcPartitions.ObjectEditor = editor;
    }
    protected override void Dispose( bool disposing )
    {
	    if( disposing && components != null )
		    components.Dispose();
	    base.Dispose( disposing );
    }
    #endregion Constructors
    #region Properties
    public override string Id
    {
      get
      {
        return "PartitionClause";
      }
    }
    #endregion Properties
    #region Overrides
    public override void AfterApplyChanges()
    {
      // Changes are now applied, so the control is refreshed with isNew set to false.
      pcPartitions.UpdateControls(false);
    }
    public override void LoadToControls(DbObject localObject)
    {
      base.LoadToControls(localObject);
      // Any object that is not an OracleTable is cast to OracleMaterializedViewLog, and that cast
      // throws InvalidCastException for any other type.
      if (LocalObject is OracleTable)
        pcPartitions.PartitionClause = ((OracleTable)LocalObject).PartitionClause;
      else
        pcPartitions.PartitionClause = ((OracleMaterializedViewLog)LocalObject).PartitionClause;
    }
    #endregion Overrides
    #region Functions
    /// <summary>
    /// Unlike the override-based refreshes, callers pass the new-object flag themselves here.
    /// </summary>
    public void UpdateControls(bool isNew)
    {
      pcPartitions.UpdateControls(isNew);
    }
    public override void BeforeApplyChanges()
    {
      // An empty message means the partition input passed the control's checks. Any text becomes a
      // DbToolsException, and the base BeforeApplyChanges is skipped.
      string errorMsg = pcPartitions.BeforeApplyChanges();
      if (MiscUtils.IsEmpty(errorMsg))
        base.BeforeApplyChanges();
      else
        throw new DbToolsException(errorMsg);
    }
    #endregion Functions
    #region Events
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // The control takes about 62% (1.62/2.62) of the editor width, less its left offset. For an
      // editor 1000 wide with Left 2, that is 618 - 2 = 616; for 600 wide it is 370 - 2 = 368,
      // which is then raised to 400.
      int newWidth = (int)((editor.Width / 2.62) * 1.62) - pcPartitions.Left;
      pcPartitions.Width = (newWidth < 400) ? 400 : newWidth;
    }
    #endregion Events
    #region CodeGenerated
    private void InitializeComponent()
    {
      this.pcPartitions = new JallaRel.DbTools.DbObjects.Oracle.OraclePartitionControl();
      this.SuspendLayout();
      // 
      // pcPartitions
      // 
      this.pcPartitions.Location = new Point(2, 8);
      this.pcPartitions.Name = "pcPartitions";
      this.pcPartitions.TabIndex = 0;
      // 
      // EditorPage
      // 
      this.AutoScroll = true;
      this.Controls.Add(this.pcPartitions);
      this.ResumeLayout(false);
    }
    #endregion CodeGenerated
  }
  // Class that edits StorageOptions of a Table
  internal class OracleTableStorageEditorPage : EditorPage
  {
    #region Variables
    protected OracleStorageOptionsControl soStorage;
    private Container components = null;
    #endregion Variables
    #region Constructors
	  public OracleTableStorageEditorPage(DbObjectEditor editor) : base(editor)
	  {
      InitializeComponent();
      soStorage.ObjectEditor = editor;
    }
    protected override void Dispose( bool disposing )
    {
	    if( disposing && components != null )
		    components.Dispose();
	    base.Dispose( disposing );
    }
    #endregion Constructors
    #region Properties
    public override string Id
    {
      get
      {
        return "Storage";
      }
    }    public OracleStorageOptions StorageOptions
    {
      set
      {
        soStorage.StorageOptions = value;
      }
    }
    #endregion Properties
    #region Overrides
    public override void LoadToControls(DbObject localObject)
    {
      base.LoadToControls(localObject);
      // The same two-type rule as the partition page applies, so a type other than these makes the
      // cast throw.
      if (LocalObject is OracleTable)
        soStorage.StorageOptions = ((OracleTable)LocalObject).StorageOptions;
      else
        soStorage.StorageOptions = ((OracleMaterializedViewLog)LocalObject).StorageOptions;
    }
    public override void UpdateControls()
    {
      base.UpdateControls();
      // The storage control is told whether the document is new, so its state matches the
      // document.
      soStorage.UpdateControls(editor.Document.IsNew);
    }
    public override void AfterApplyChanges()
    {
      base.AfterApplyChanges();
      soStorage.UpdateControls(editor.Document.IsNew);
    }
    public override Control CheckStartFocus(Control startFocus)
    {
      // The storage control picks the start focus first, and its choice is then passed to the base
      // page for the final result.
      return base.CheckStartFocus(soStorage.CheckStartFocus(startFocus));
    }
    #endregion Overrides
    #region CodeGenerated
    private void InitializeComponent()
    {
      this.soStorage = new JallaRel.DbTools.DbObjects.Oracle.OracleStorageOptionsControl();
      this.SuspendLayout();
      // 
      // soStorage
      // 
      this.soStorage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.soStorage.Name = "soStorage";
      this.soStorage.ObjectEditor = null;
      this.soStorage.StorageOptions = null;
      this.soStorage.TabIndex = 0;
      // 
      // EditorPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] { this.soStorage });
      this.ResumeLayout(false);
    }
    #endregion CodeGenerated
  }
}
