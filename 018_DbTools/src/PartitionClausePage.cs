/*
 * An editor page that shows and edits the partition clause of a table or materialized view log
 * through a PartitionClauseControl. It loads the clause into the control, checks it before changes
 * are applied and turns editing off afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools;

internal class PartitionClausePage : EditorPage
{       
  #region control initialization
  private PartitionClauseControl _control;
  private System.ComponentModel.IContainer components;
      
  public PartitionClausePage(DbObjectEditor editor) : base(editor)
  {
    InitializeComponent();
    _control.LoadContext(editor);
  }
  protected override void Dispose(bool disposing)
  {
    if( disposing )
    {
      if (components != null) 
      {
        components.Dispose();
      }
    }
    base.Dispose(disposing);
  }
  #endregion

  #region Members
  public override string Id
  {
    get{ return "PartitionClause"; }
  }

  public override void AfterApplyChanges()
  {
    _control.SetEditingEnabled(false);
  }
  public override void LoadToControls(DbObject localObject)
  {
    base.LoadToControls (localObject);
    // Any local object that is not an OracleTable is cast to OracleMaterializedViewLog, so any
    // other type fails with InvalidCastException.
    if (LocalObject is OracleTable)
    {
      _control.LoadPartitions(((OracleTable)LocalObject).PartitionClause);
    }
    else
    {
      _control.LoadPartitions(((OracleMaterializedViewLog)LocalObject).PartitionClause);
    }
  }

  public void SetPartitionEditorEnabled(bool enabled)
  {
    _control.SetEditingEnabled(enabled);
  }
  #endregion

  #region InitializeComponent
  private void InitializeComponent()
  {
    _control = new PartitionClauseControl();
    this.SuspendLayout();
    // 
    // pcPartitions
    // 
    this._control.Name = "pcPartitions";
    this._control.Location = new System.Drawing.Point(2, 8);
    this._control.TabIndex = 0;
    // 
    // PartitionClausePage
    // 
    this.AutoScroll = true;
    this.Controls.Add(this._control);
    this.ResumeLayout(false);

  }
  #endregion

  public override void BeforeApplyChanges()
  {
    // An empty result from CheckPartitions means the clause is valid. Otherwise its text becomes a
    // DbToolsException, and the base apply step is skipped.
    string check = _control.CheckPartitions();
    if (MiscUtils.IsEmpty(check))
    {
      base.BeforeApplyChanges();
    }
    else
    {
      throw new DbToolsException(check);
    }
  }

  protected override void OnResize(EventArgs e)
  {
    base.OnResize(e);
    // Example: an editor width of 1048 gives 1048 / 2.62 * 1.62 = 648, and subtracting Left 2
    // gives 646. Any width below 400 is raised to 400.
    int width = (int)(editor.Width / 2.62 * 1.62) - _control.Left;
    _control.Width = width < 400 ? 400 : width;
  }
}
