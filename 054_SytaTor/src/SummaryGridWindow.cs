/*
 * Shows summary rows for an object in a read-only multi-select grid, and maps selected rows back
 * to the objects behind them. UpdateContentsHandler fills summarySchema and summaryObjects under
 * syncLock from a summary event. DisplayContents then rebuilds the DataTable from that state,
 * binds it and sizes the columns. The selection, right-click and double-click handlers use
 * GetSelectedObjects to map selected rows back to keys of summaryObjects. Those handlers drive the
 * summary tool window, the popup menu and the object editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

using JallaRel.Data;
using DevExpress.Data;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using DocumentUtils = JallaRel.DbTools.Utils.DocumentUtils;
using JallaRel.DbTools.Controls;

#region SummaryGridWindow

internal class SummaryGridWindow : ToolWindowControl, IRecordContentsView
{
    private CustomGridControl gridControl;
    private CustomGridView gridView;

    private System.ComponentModel.Container components = null;

    public SummaryGridWindow()
    {
        InitializeComponent();

        MiscUtils.SetToolWindowControlLayout(this, gridControl);
        gridView.DoubleClick += new EventHandler(OnGridDoubleClick);
    }       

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
    /// UpdateContentsHandler writes this state, and DisplayContents and GetSelectedObjects read it.
    /// syncLock guards the writes and the data fill.
    /// </summary>
    private DataTable dataTable;
    private SummaryColumn[] summarySchema;
    private IDictionary<ISummaryObject, IList> summaryObjects;
    /// <summary>
    /// True when the summary's rows are plain row values rather than summary objects. In that case
    /// the parent is stored with the whole row list, and each stored list holds many rows.
    /// </summary>
    private bool oneObject;
    private object syncLock = new object();

    public void UpdateContentsHandler(object sender, SummaryEventArgs e)
    {
        lock (syncLock)
        {
            oneObject = false;
            this.summaryObjects = null;
            ISummaryObject curSumObject = e.GetSummary();
            string objType = string.Empty;

            // With no summary object, the schema keeps its previous value and summaryObjects stays
            // null, so DisplayContents shows the old columns with no rows.
            if (curSumObject != null)
            {
                this.summarySchema = curSumObject.GetSummarySchema();
                // The top-level call passes the command extension and async operation from the
                // event. The per-object calls below pass a type name and no command.
                IList rowsInfo = curSumObject.GetSummaryInfo(null, e.GetCommandExtension(), e.AsyncOperation) as IList;
            
                if (rowsInfo != null)
                {
                    this.summaryObjects = new System.Collections.Generic.Dictionary<ISummaryObject, IList>();
              
                    foreach (object item in rowsInfo)
                    {
                        ISummaryObject sumObj = item as ISummaryObject;

                        if (sumObj != null)
                        {
                            IDbObject dbObject = sumObj as IDbObject;

                            if (dbObject != null)
                                objType = dbObject.ObjectType;
                            else
                            {
                                IDbObjectCollection dbObjectFolder = sumObj as IDbObjectCollection;
                                if (dbObjectFolder != null)
                                {
                                    // For a folder, the type name is its item type plus "Folder",
                                    // so "Table" gives "TableFolder". Anything that is neither an
                                    // object nor a folder gets an empty type name.
                                    objType = dbObjectFolder.ItemType + "Folder";
                                    // A folder gets its own entry like any other summary object.
                                }
                                else
                                    objType = string.Empty;
                            }

                            this.summaryObjects.Add(sumObj, sumObj.GetSummaryInfo(objType, null, null) as IList);
                        }
                        else
                        {
                            // The first item that is not a summary object switches to
                            // single-object mode and stops the scan.
                            oneObject = true;
                            break;
                        }
                    }

                    // Adds the parent after any per-object entries; a row value found mid-loop leaves
                    // those earlier entries in place.
                    if (oneObject)
                        this.summaryObjects.Add(curSumObject, rowsInfo);
                }
                else
                    this.summaryObjects = null;
            }
        }
    }

    public void DisplayContents(string displayName, out int recordsCount)
    {
        dataTable.Columns.Clear();
        dataTable.Rows.Clear();

        //fill schema
        if (this.summarySchema != null)
        {
            // Columns are added in schema order and null entries are skipped. A skipped entry
            // makes the column count differ from the schema length, which turns off the width
            // setup below.
            foreach (object column in this.summarySchema)
            {
                if (column != null && column is SummaryColumn)
                {
                    DataColumn newColumn = new DataColumn(((SummaryColumn)column).Name, ((SummaryColumn)column).Type);
                    dataTable.Columns.Add(newColumn);
                }
            }
        }

        lock (syncLock)
        {
            //fill data
            if (this.summaryObjects != null)
            {
                // When oneObject is set, every stored list is read as a list of row lists.
                // Otherwise each stored list is one row.
                foreach (IList row in this.summaryObjects.Values)
                {
                    if (row == null)
                        continue;

                    if (oneObject)
                    {
                        foreach (object items in row)
                            InsertDataRow((IList)items);
                    }
                    else
                        InsertDataRow(row);
                }
            }
        }

        gridControl.DataSource = dataTable;
        gridView.PopulateColumns(dataTable);

        gridView.OptionsView.ColumnAutoWidth = false;

        // Widths come from the schema by position, so they are applied only when schema entries
        // and grid columns match one to one.
        if (this.summarySchema != null && this.summarySchema.Length == gridView.Columns.Count)
        {
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                gridView.Columns[i].Width = this.summarySchema[i].Size;
            
                // Columns narrower than 100 get a fixed width. Image columns among them become
                // non-filterable, captionless picture cells 16 pixels high, clipped rather than
                // scaled.
                if (gridView.Columns[i].Width < 100)
                {
                    gridView.Columns[i].OptionsColumn.FixedWidth = true;
                    gridView.Columns[i].OptionsColumn.AllowSize = false;

                    if ((this.summarySchema[i].Type == typeof(System.Drawing.Image)))
                    {
                        gridView.Columns[i].OptionsFilter.AllowFilter = false;
                        gridView.Columns[i].ToolTip = null;
                        gridView.Columns[i].Caption = "";
                        DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit imageCaell = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();                
                        gridView.Columns[i].ColumnEdit = imageCaell;
                        imageCaell.CustomHeight = 16;
                        imageCaell.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
                    }
                }
            }
            
            gridView.SelectRow(gridView.GetRowHandle(0));
        }

        // Reports the grid's row count, which can be lower than the number of stored lists when
        // InsertDataRow adds no row for an item.
        recordsCount = gridView.RowCount;
    }

    public void PrintPreview()
    {
        gridControl.ShowPrintPreview();
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        gridControl.Location = new System.Drawing.Point(1, 1);
        // Leaves a one-pixel border on each side, so a 300 by 200 window gives a 298 by 198 grid.
        gridControl.Size = new System.Drawing.Size(Width - 1 * 2, Height - 1 * 2);
    }

    /// <summary>
    /// Copies values by position: item[i] goes into column i, so an item may hold no more values
    /// than the table has columns. A null or empty item adds no row.
    /// </summary>
    private void InsertDataRow(IList item)
    {
        if (item == null || item.Count <= 0)
            return;

        DataRow row = dataTable.NewRow(); 

        for (int i = 0; i < item.Count; i++)
        {
            // An image column holds a string that the current connection's node factory turns into
            // an image index. The image itself is fetched from the shared image service.
            if (dataTable.Columns[i].DataType ==  typeof(System.Drawing.Image))
            {
                // Without a selected hierarchy node, the method returns before Rows.Add, so this
                // item gets no row.
                if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count == 0)
                    return;

                INode treenode = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];

                // With no current connection, the image cell is left unset.
                if (treenode != null && ServiceManager.Connections.CurrentConnection != null)
                {
                    int imageIndex = ServiceManager.Connections.CurrentConnection.ConnectionSupport.DbObjectNodeFactory.GetNodeImageIndex((string)item[i]);
                    row[i] = ServiceManager.Images.GetImage(imageIndex);
                }
            }
            else
                row[dataTable.Columns[i]] = item[i];
        }

        dataTable.Rows.Add(row);
    }

    /// <summary>
    /// Turns the grid's selected handles into DataTable row indexes, then matches those indexes
    /// against the keys of summaryObjects in enumeration order.
    /// </summary>
    private IList GetSelectedObjects()
    {
        IList selectedRows = new List<int>();
        IList objects = new ArrayList();

        int[] rowIndexes = gridView.GetSelectedRows();

        foreach (int rowIndex in rowIndexes)
        {
            DataRow row = gridView.GetDataRow(rowIndex);

            if (row != null)
                selectedRows.Add(dataTable.Rows.IndexOf(row));
        }

        // Keys with a null or empty list are skipped without counting, so row n maps to the n-th
        // key that has data. For example, with keys A (list), B (null) and C (list), selected row
        // 1 yields C.
        int rowNumber = 0;

        if (this.summaryObjects != null)
        {
            foreach (ISummaryObject summaryObject in this.summaryObjects.Keys)
            {
                if (this.summaryObjects[summaryObject] == null || this.summaryObjects[summaryObject].Count <= 0)
                    continue;

                // The counter advances for every key that added a row, including ones that are
                // not database objects.
                if (selectedRows.Contains(rowNumber++) && (summaryObject is IDbObject || summaryObject is IDbObjectCollection))
                    objects.Add(summaryObject);
            }
        }

        return objects;
    }

    private void InitializeComponent()
    {
        this.gridControl = new CustomGridControl();
        this.gridView = new CustomGridView();
        this.dataTable = new System.Data.DataTable();

        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
        this.SuspendLayout();
        // 
        // gridControl
        // 
        this.gridControl.Location = new System.Drawing.Point(1, 1);
        this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right;
        // 
        // gridControl.EmbeddedNavigator
        // 
        this.gridControl.EmbeddedNavigator.Name = "";
        this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
        this.gridControl.MainView = gridView;
        this.gridControl.Name = "gridControl";
        this.gridControl.TabIndex = 0;
        this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView });
        // 
        // gridview
        // 
        this.gridView.GridControl = this.gridControl;
        this.gridView.Name = "gridView";
        this.gridView.OptionsBehavior.Editable = false;
        this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
        this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
        this.gridView.OptionsCustomization.AllowColumnMoving = false;
        this.gridView.OptionsCustomization.AllowGroup = false;
        this.gridView.OptionsMenu.EnableColumnMenu = false;
        this.gridView.OptionsMenu.EnableFooterMenu = false;
        this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridView.OptionsSelection.MultiSelect = true;
        this.gridView.OptionsView.RowAutoHeight = true;
        this.gridView.OptionsView.ShowGroupPanel = false;
        this.gridView.OptionsView.ShowIndicator = false;
        this.gridView.OptionsNavigation.UseTabKey = false;
        this.gridView.SelectionChanged += new SelectionChangedEventHandler(OnGridSelectionChanged);
        this.gridView.MouseUp += new MouseEventHandler(OnGridMouseUp);
        // 
        // SummaryGridWindow
        // 
        this.Controls.Add(this.gridControl);
        this.Name = "SummaryGridControl";

        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();

        this.ResumeLayout(false);
    }

    private void OnGridMouseUp(Object sender, MouseEventArgs e)
    {
        // A right-click opens the popup menu at the cursor for the selected objects. When no
        // database object or collection is selected, no menu appears.
        if (e.Button == MouseButtons.Right)
        {
            IList selObjects = GetSelectedObjects();

            if (selObjects.Count > 0)
                ServiceManager.CommandBars.ShowPopup(this.PointToScreen(e.Location), selObjects, null);
        }
    }

    private void OnGridSelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        // The summary tool window shows only the first selected object, and only if it is an
        // IDbObject. A selected collection in first place clears the window instead.
        IDbObject selObject = null;
        IList selObjects = GetSelectedObjects();

        if (selObjects.Count > 0)
            selObject = selObjects[0] as IDbObject;

        IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.SummaryWindowId);

        if (selObject != null)
            toolWindow.SelectedObject = BrowseComponentBuilder.GetBrowseComponent(selObject.ObjectType, selObject, selObject.FullName);
        else
            toolWindow.SelectedObject = null;
    }

    private void OnGridDoubleClick(object sender, EventArgs e)
    {
        IDbObject bdObject = null;
        IList selObjects = GetSelectedObjects();

        if (selObjects.Count > 0)
            bdObject = selObjects[0] as IDbObject;

        // A double-click edits the first selected object, or its owner when it has one. Objects of
        // type "Database" are not opened.
        if (bdObject != null && bdObject.ObjectType != "Database")
        {
            if (bdObject.OwnerObject != null)
                DocumentUtils.EditObject(null, bdObject.OwnerObject, false);
            else
                DocumentUtils.EditObject(null, bdObject, false);
        }
    }        
}

#endregion
