/*
 * Shows the indexes of the table being edited in a read-only grid. Each row of dtIndexes is built
 * from one DbIndex in LocalTable.Indexes, in the same order, and the DbIndex itself is kept in a
 * fourth column that the grid hides. Adding or modifying an index opens an editor form from the
 * connection's factory, and only an OK result changes the table's index list and the grid row.
 * After any change the columns page is refreshed and the change event is raised. Mouse and
 * keyboard handlers on the grid call these same operations.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;


namespace JallaRel.DbTools.DbObjects
{
    public abstract class DbTableIndexesEditorPage: EditorPage
    {
    #region Controls

    private System.ComponentModel.IContainer components = null;
    protected GridControl dgIndexes;
    protected GridView dgIndexesView;
    private bool allowDoubleClick;
    protected DataTable dtIndexes;
    protected DataColumn colIndexName;
    protected DataColumn colIndexColumns;
    protected DataColumn colIsUnique;
    protected DataColumn colIndex;

    #endregion
    public DbTableIndexesEditorPage(DbObjectEditor editor): base(editor)
    {
      InitializeComponent();

      // Display names for the first three columns come from resource strings; the object column
      // gets the fixed name "Index".
      AssignColumnNames();
      this.dtIndexes.TableName = "Indexes";
      this.colIndex.ColumnName = "Index";
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
      if(components != null)
      {
        components.Dispose();
      }
      }
      base.Dispose( disposing );
    }

    public override string Id { get { return "Indexes"; } }

    public override bool HasSelectedObject { get { return true; } }

    /// <summary>
    /// Gets the selected object in the page.
    /// </summary>
    public override object SelectedObject
    {
      get
      {
        // Returns the DbIndex stored in column 3 of the focused row, or null when no row is
        // focused or no data row backs the handle.
        if (dgIndexesView.FocusedRowHandle != GridControl.InvalidRowHandle)
        {
          DataRow dr = dgIndexesView.GetDataRow(dgIndexesView.FocusedRowHandle);
          if (dr != null)
            return dr[3];
          else
            return null;
        }
        else
          return null;
      }
    }

    /// <summary>
    /// Gets the local database table.
    /// </summary>
    private DbTable LocalTable
    {
      get { return (DbTable)LocalObject; }
    }

    public void RefreshIndexes()
    {
      // The focused handle is kept across the rebuild. If it is still in range it is restored,
      // otherwise focus goes to the first row: for example, handle 4 with 3 rebuilt rows focuses
      // row 0.
      int selectedIndex = dgIndexesView.FocusedRowHandle;
      dtIndexes.Clear();
      for (int i = 0; i < LocalTable.Indexes.Count; i++)
        dtIndexes.Rows.Add(this.DbIndexToRowValues(LocalTable.Indexes[i]));
      // Hiding runs after rows are added because the grid columns may have been regenerated with
      // the object column visible.
      HideSomeColumns();
      dgIndexes.Refresh();
      if (selectedIndex >= 0 && selectedIndex < dtIndexes.Rows.Count)
        dgIndexesView.FocusedRowHandle = selectedIndex;
      else if (dtIndexes.Rows.Count > 0)
        dgIndexesView.FocusedRowHandle = 0;
    }

    public virtual void AddIndex()
    {
      // The new index is marked as not yet created and goes to the dialog first. It is appended to
      // LocalTable.Indexes only on OK, so a cancelled index never enters the table's list or the
      // grid.
      DbIndex index = LocalTable.CreateIndex();
      index.IsNotCreated = true;
      IDbObjectEditorFactory factory = (IDbObjectEditorFactory)LocalTable.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
      IDbObjectEditorForm indexEditorForm = factory.CreateEditorForm(index.ObjectType, null);
      indexEditorForm.Initialize(index);
      if (indexEditorForm.ShowDialog() == DialogResult.OK)
      {
        LocalTable.Indexes.Add(index);
        DataRow indexRow = dtIndexes.NewRow();
        indexRow.ItemArray = this.DbIndexToRowValues(index);
        dtIndexes.Rows.Add(indexRow);
        // Accepting changes leaves every row Unchanged, so the DataTable holds no pending edits.
        dtIndexes.AcceptChanges();
        dgIndexes.Refresh();
        // The new row was appended last in both lists, so the last row handle focuses it.
        dgIndexesView.FocusedRowHandle = dtIndexes.Rows.Count - 1;
        ((DbTableEditor)editor).RefreshColumns();
        this.OnDbObjectChanged();
      }
    }

    public void ModifyIndex()
    {
      if (dgIndexesView.FocusedRowHandle != GridControl.InvalidRowHandle)
      {
        DataRow indexRow = dgIndexesView.GetDataRow(dgIndexesView.FocusedRowHandle);
        // The DbIndex is edited in place. On OK the row values are rebuilt from it, because the
        // grid cells are copies and do not update by themselves.
        DbIndex index = (DbIndex)indexRow[3];
        IDbObjectEditorFactory factory = (IDbObjectEditorFactory)LocalTable.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
        IDbObjectEditorForm indexEditorForm = factory.CreateEditorForm(index.ObjectType, null);
        indexEditorForm.Initialize(index);
        if (indexEditorForm.ShowDialog() == DialogResult.OK)
        {
          indexRow.ItemArray = this.DbIndexToRowValues(index);
          dtIndexes.AcceptChanges();
          dgIndexes.Refresh();
          LocalTable.UpdateColumnsUnique(false);
          ((DbTableEditor)editor).RefreshColumns();
          this.OnDbObjectChanged();
        }
      }
    }
      
    public void DropIndex()
    {
      if (dgIndexesView.FocusedRowHandle != GridControl.InvalidRowHandle)
      {
        // The view handle is mapped to the DataTable position. That same position is removed from
        // LocalTable.Indexes, which only works while both lists keep the same order.
        int i = dgIndexesView.GetDataSourceRowIndex(dgIndexesView.FocusedRowHandle);
        dtIndexes.Rows.RemoveAt(i);
        LocalTable.Indexes.RemoveAt(i);
        LocalTable.UpdateColumnsUnique(false);
        dtIndexes.AcceptChanges();
        dgIndexes.Refresh();
        ((DbTableEditor)editor).RefreshColumns();
        this.OnDbObjectChanged();
      }
    }

    public override void LoadToControls(DbObject localObject)
    {
      base.LoadToControls (localObject);
      dgIndexes.PerformLayout();
      RefreshIndexes();
    }

    protected override void OnResize(EventArgs e)
    {
      // Sizing is skipped until InitializeComponent has created the page's fields.
      if (dtIndexes != null)
      {
        // Below 400 px the grid stays 400 wide and the page's AutoScroll adds a horizontal
        // scrollbar, so the grid height also loses the scrollbar's height. For example, a page 300
        // wide gives a grid 400 wide and Height − Top − scrollbar height tall.
        bool mustScroll = (this.Width < 400);
        int controlWidth = mustScroll ? 400 : this.Width;
        dgIndexes.Width = controlWidth;
        dgIndexes.Height = this.Height - dgIndexes.Top - (mustScroll ? SystemInformation.HorizontalScrollBarHeight : 0);
      }
      base.OnResize(e);
    }
      
    /// <summary>
    /// Values follow the dtIndexes column order. Column entries are joined with ", ", so entries A
    /// and B give "A, B".
    /// </summary>
    private object[] DbIndexToRowValues(DbIndex anIndex)
    {
      string columnNames = string.Empty;
      for (int i = 0; i < anIndex.Columns.Count; i++)
      {
        if (i > 0)
          columnNames += ", ";
        columnNames += anIndex[i];
      }
      return new object[] { anIndex.Name, columnNames, anIndex.Unique, anIndex };
    }

    private void HideSomeColumns()
    {
      // PopulateColumns recreates grid columns from the data source, which brings back the object
      // column. Removing column 3 hides it, and widths and fixed positions are set only when that
      // column was present.
      this.dgIndexesView.PopulateColumns();
      if (dgIndexesView.Columns.Count > 3)
      {
        dgIndexesView.Columns.RemoveAt(3);
        dgIndexesView.Columns[0].Width = 70;
        dgIndexesView.Columns[1].Width = 200;
        dgIndexesView.Columns[2].Width = 55;
        for (int i = 0; i < dgIndexesView.Columns.Count; i++)
          dgIndexesView.Columns[i].OptionsColumn.AllowMove = false;
      }
    }

    #region Event handlers

    private void dgIndexes_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
        ((DbTableEditor)editor).ShowPopupMenu(this, Cursor.Position);
      // The flag records whether the last mouse release was the left button, so a double-click
      // only acts after a left click.
      allowDoubleClick = e.Button == MouseButtons.Left;
    }

    private void dgIndexes_DoubleClick(object sender, EventArgs e)
    {
      if (allowDoubleClick)
      {
        // Only a double-click on a row opens the editor; headers and empty space are ignored.
        GridHitInfo hi = dgIndexesView.CalcHitInfo(dgIndexes.PointToClient(Control.MousePosition));
        if (hi.InRow)
          this.ModifyIndex();
      }
    }

    private void dgIndexes_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Enter: ModifyIndex(); break;
        case Keys.Delete: DropIndex(); break;
        case Keys.Insert: AddIndex(); break;
      }
    }

    private void dgIndexes_KeyUp(object sender, KeyEventArgs e)
    {
      if ((e.KeyCode == Keys.Apps) && e.Modifiers == Keys.None)
        ((DbTableEditor)editor).ShowPopupMenu(this, dgIndexes.PointToScreen(Point.Empty));
    }

    private void dgIndexesView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
    {
      ((DbTableEditor)editor).SelectGridObject("Indexes");
    }

    private void dgIndexesView_DataSourceChanged(object sender, EventArgs e)
    {
      HideSomeColumns();
    }

    #endregion

    /// <summary>
    /// colIsUnique is Boolean and colIndex is Object so it can hold the DbIndex. The grid is
    /// non-editable, with sorting, filtering and grouping turned off.
    /// </summary>
    private void InitializeComponent()
    {
      this.colIndexName = new System.Data.DataColumn();
      this.colIndexColumns = new System.Data.DataColumn();
      this.colIsUnique  = new System.Data.DataColumn();
      this.colIndex = new System.Data.DataColumn();
      this.dtIndexes = new System.Data.DataTable();
      dgIndexes = new DevExpress.XtraGrid.GridControl();
      this.dgIndexesView = new DevExpress.XtraGrid.Views.Grid.GridView();
      ((System.ComponentModel.ISupportInitialize)dgIndexes).BeginInit();
      ((System.ComponentModel.ISupportInitialize)this.dtIndexes).BeginInit();
      this.SuspendLayout();
      // 
      // dtIndexes
      // 
      this.dtIndexes.Columns.AddRange(new System.Data.DataColumn[] {
              this.colIndexName,
              this.colIndexColumns,
              this.colIsUnique,
              this.colIndex});
      this.dtIndexes.TableName = "Indexes";
      // 
      // colIsUnique
      // 
      this.colIsUnique.DataType = typeof(Boolean);
      // 
      // colIndex
      // 
      this.colIndex.DataType = typeof(Object);
      // 
      // dgIndexes
      // 
      dgIndexes.DataMember = "";
      dgIndexes.DataSource = this.dtIndexes;
      dgIndexes.Location = new System.Drawing.Point(0, 0);
      dgIndexes.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      dgIndexes.LookAndFeel.UseDefaultLookAndFeel = false;
      dgIndexes.MainView = this.dgIndexesView;
      dgIndexes.Name = "dgIndexes";
      dgIndexes.Size = new System.Drawing.Size(744, 394);
      dgIndexes.TabIndex = 0;
      dgIndexes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgIndexes_KeyDown);
      dgIndexes.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgIndexes_KeyUp);
      dgIndexes.DoubleClick += new System.EventHandler(this.dgIndexes_DoubleClick);
      dgIndexes.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgIndexes_MouseUp);
      // 
      // dgIndexesView
      // 
      this.dgIndexesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
      this.dgIndexesView.GridControl = dgIndexes;
      this.dgIndexesView.Name = "dgIndexesView";
      this.dgIndexesView.OptionsBehavior.Editable = false;
      this.dgIndexesView.OptionsCustomization.AllowFilter = false;
      this.dgIndexesView.OptionsCustomization.AllowGroup = false;
      this.dgIndexesView.OptionsCustomization.AllowSort = false;
      this.dgIndexesView.OptionsMenu.EnableColumnMenu = false;
      this.dgIndexesView.OptionsMenu.EnableFooterMenu = false;
      this.dgIndexesView.OptionsMenu.EnableGroupPanelMenu = false;
      this.dgIndexesView.OptionsNavigation.AutoFocusNewRow = true;
      this.dgIndexesView.OptionsNavigation.UseTabKey = false;
      this.dgIndexesView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.dgIndexesView.OptionsView.ColumnAutoWidth = true;
      this.dgIndexesView.OptionsView.ShowGroupPanel = false;
      this.dgIndexesView.OptionsView.RowAutoHeight = true;
      this.dgIndexesView.OptionsView.ShowIndicator = false;
      this.dgIndexesView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.dgIndexesView_FocusedRowChanged);
      this.dgIndexesView.DataSourceChanged += new System.EventHandler(this.dgIndexesView_DataSourceChanged);
      // 
      // pgIndexes
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                dgIndexes});
      this.AutoScroll = true;
      this.Name = "pgIndexes";
      this.Size = new System.Drawing.Size(400, 270);
      ((System.ComponentModel.ISupportInitialize)dgIndexes).EndInit();
      ((System.ComponentModel.ISupportInitialize)this.dtIndexes).EndInit();
      this.ResumeLayout(false);
    }
    #region Column name constants

    private void AssignColumnNames()
    {
      colIndexName.ColumnName = ResourceStrings.TableIndexesNameColumnName();
      colIndexColumns.ColumnName = ResourceStrings.TableIndexesColumnsColumnName();
      colIsUnique.ColumnName = ResourceStrings.TableIndexesIsUniqueColumnName();
    }

    #endregion
    }
}
