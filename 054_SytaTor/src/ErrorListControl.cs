/*
 * Shows the entries of the shared error list service in a grid with one table row per error, and
 * keeps that table in step through the service's added, changed and removed events. Each row holds
 * an icon, a running number, description, location, line, column, the error object itself and its
 * category, in ColumnIndex order. Adding or removing rows opens one batch (grid BeginUpdate plus
 * BeginLoadData) when the change timer is idle. The change timer's Elapsed handler closes the
 * batch and rewrites the three category button captions from the counters. Column widths and the
 * word-wrap choice are saved to the current user's registry when the control is hidden or
 * disposed, and read back while the context menu is set up.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.DbTools.Controls;

using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;

partial class ErrorListControl : ToolWindowControl, IClipboardUser
{
    /// <summary>
    /// Registry value names under the "Tool Windows\Error List" key that LoadLayout reads and
    /// SaveLayout writes.
    /// </summary>
    private const string ColumnsWidthValue = "Columns width";
    private const string WordWrapValue = "Word Wrap";
    /// <summary>
    /// Must equal the Category column name set in InitializeDataTable, because the filter strings
    /// below refer to it.
    /// </summary>
    private const string categoryColumnName = "Category";
    private const int textMaxLength = 26;

    /// <summary>
    /// Category filters that btnCategoriesClick joins with " OR ". The errors filter matches both
    /// Error and Internal, the same grouping the counters and icons use.
    /// </summary>
    private static readonly string warningsRowFilter = string.Format("[{0}] = {1}", categoryColumnName, (int)ErrorCategory.Warning);
    private static readonly string errorsRowFilter = string.Format("[{0}] = {1}", categoryColumnName, (int)ErrorCategory.Error) + " OR " + string.Format("[{0}] = {1}", categoryColumnName, (int)ErrorCategory.Internal);
    private static readonly string informationRowFilter = string.Format("[{0}] = {1}", categoryColumnName, (int)ErrorCategory.Information);
    /// <summary>
    /// Applied when no category button is down. It matches only rows whose Category is -1.
    /// </summary>
    private static readonly string AllRowsFilter = string.Format("[{0}] = {1}", categoryColumnName, -1);

    /// <summary>
    /// The order must match the order InitializeDataTable adds columns. PopulateColumns then gives
    /// the grid the same order, so one index addresses both a DataRow field and a grid column.
    /// </summary>
    private enum ColumnIndex
    {
        Image,
        Number,
        Description,
        Location,
        Line,
        Column,
        Error,
        Category
    }

    /// <summary>
    /// Per-category row counts. ApplyLastUpdate shows them in the toolbar captions.
    /// </summary>
    private int informationNum;
    private int errorsNum;
    private int warningNum;
    private System.Timers.Timer changeTimer;

    /// <summary>
    /// InitializeDataTable must run before InitializeGrid, which populates grid columns from the
    /// table. InitializeContextMenu loads the saved layout, so it needs those columns and textEdit
    /// to exist first.
    /// </summary>
    public ErrorListControl()
    {
        InitializeComponent();
        this.InitializeDataTable();
        this.ApplyLocalizationProperties();
        this.InitializeTimer();
        this.InitializeGrid();
        InitializeContextMenu();
        this.InitializeImages();

        barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);
        barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
        barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
        
        MiscUtils.SetToolWindowControlLayout(this, gridControl);
        ViewStyleEx memoWordWrapStyle = new ViewStyleEx("memoWordWrap", string.Empty, WinUtils.FontTahoma, string.Empty, StyleOptions.UseWordWrap, true, true, false, HorzAlignment.Default, VertAlignment.Default, null, SystemColors.Window, SystemColors.WindowText, Color.Empty, LinearGradientMode.Horizontal);
        gridControl.Styles.AddReplace("memoWordWrap", memoWordWrapStyle);
        this.HelpKeyword = CommonHelpKeywords.ErrorList;
        // The row icons must be set before the loop below fills rows for errors already in the
        // service.
        errorImage = ServiceManager.Images.GetImage(121);
        warningImage = ServiceManager.Images.GetImage(124);
        informationImage = ServiceManager.Images.GetImage(125);

        ErrorListService list = (ErrorListService)ServiceManager.ErrorList;
        list.ErrorAdded += new ErrorListEventHandler(AddError);
        list.ErrorChanged += new ErrorListEventHandler(UpdateError);
        list.ErrorRemoved += new ErrorListEventHandler(RemoveError);
        // Each existing error goes through AddErrorRow, so the initial fill is batched and counted
        // like a live addition.
        for (int i = 0; i < list.Count; i++)
            AddErrorRow(list[i]);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ErrorListService list = (ErrorListService)ServiceManager.ErrorList;
            // Removing a new delegate with the same target and method detaches the handler
            // attached in the constructor, because delegates compare by target and method.
            list.ErrorAdded -= new ErrorListEventHandler(AddError);
            list.ErrorChanged -= new ErrorListEventHandler(UpdateError);
            list.ErrorRemoved -= new ErrorListEventHandler(RemoveError);

            // Saves the layout before the bar manager and components are disposed.
            SaveLayout();

            if (barManager != null)
            {
                barManager.Dispose();
                barManager = null;
            }

            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region IClipboardUser

    public bool CanCopy
    {
        get 
        {
            // Copying is offered only while the grid itself has focus and the focused view has at
            // least one row.
            ColumnView view = null;
            if (this.ActiveControl == gridControl)
                view = (ColumnView)gridControl.FocusedView;

            return view != null && view.RowCount > 0;
        }
    }

    public bool CanCut
    {
        get { return false; }
    }

    public bool CanPaste
    {
        get { return false; }
    }

    public void Copy()
    {
        StringBuilder sb = new StringBuilder();
        ColumnView view = (ColumnView)gridControl.FocusedView;
        // Starts at 1 to skip the icon column. It still includes the hidden Error and Category
        // columns and joins the values with single spaces, so eight columns give seven values and
        // six spaces.
        for (int i = 1; i < view.Columns.Count; i++)
        {
            sb.Append(view.GetRowCellValue(view.FocusedRowHandle, view.Columns[i]).ToString());
            if (i != view.Columns.Count - 1)
                sb.Append(" ");
        }

        MiscUtils.SetDataToClipboard(sb.ToString(), true);
    }

    public void Cut()
    {
    }

    public void Paste()
    {
    }
    #endregion IClipboardUser

    #region private methods

    /// <summary>
    /// Runs on the UI thread because the timer's SynchronizingObject is the marshaling control.
    /// Stopping the timer lets the next change open a new batch.
    /// </summary>
    private void ApplyLastUpdate(object sender, System.Timers.ElapsedEventArgs e)
    {
        btnErrors.Caption = string.Format(ServicesRes.ErrorListControl_btnErrorsCaption, errorsNum);
        btnWarnings.Caption = string.Format(ServicesRes.ErrorListControl_btnWarningsCaption, warningNum);
        btnMessages.Caption = string.Format(ServicesRes.ErrorListControl_btnMessagesCaption, informationNum);
        dataTable.EndLoadData();
        gridControl.EndUpdate();
        changeTimer.Stop();
    }

    private void InitializeUpdate()
    {
        // A running timer means a batch is already open. Skipping here keeps one BeginUpdate and
        // one BeginLoadData for each EndUpdate and EndLoadData in ApplyLastUpdate.
        if (changeTimer.Enabled == true)
            return;

        // Clears any user sort at the start of each batch.
        gridView.SortInfo.Clear();
        gridControl.BeginUpdate();
        dataTable.BeginLoadData();
    }

    private void SetRowValue(DataRow row, IError error)
    {
        Image imageError;
        if (error.Category == ErrorCategory.Error || error.Category == ErrorCategory.Internal)
        {
            imageError = this.errorImage;
        }
        else if (error.Category == ErrorCategory.Warning)
        {
            imageError = warningImage;
        }
        else
        {
            imageError = informationImage;
        }

        // A line or column of zero or less is stored as DBNull, so the cell shows empty. A
        // positive value goes in as a string and the table converts it to the column's int type.
        object line = DBNull.Value;
        if (error.Line > 0)
            line = error.Line.ToString();

        object column = DBNull.Value;
        if (error.Column > 0)
            column = error.Column.ToString();

        // After PopulateColumns the grid has exactly the table's eight columns, so this array
        // fills the whole row.
        object[] values = new object[gridView.Columns.Count];
        for (int i = 0; i < gridView.Columns.Count; i++)
        {
            if (i == (int)ColumnIndex.Image)
                values[i] = imageError;
            else if (i == (int)ColumnIndex.Number)
                values[i] = dataTable.Rows.Count + 1;
            else if (i == (int)ColumnIndex.Description)
                values[i] = error.Description;
            else if (i == (int)ColumnIndex.Location)
                values[i] = error.Moniker;
            else if (i == (int)ColumnIndex.Line)
                values[i] = line;
            else if (i == (int)ColumnIndex.Column)
                values[i] = column;
            else if (i == (int)ColumnIndex.Error)
                values[i] = error;
            else if (i == (int)ColumnIndex.Category)
                values[i] = error.Category;
        }
        // Setting ItemArray replaces all fields of the row in one assignment.
        row.ItemArray = values;
    }

    private void LoadLayout()
    {
        RegistryKey subKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Tool Windows\\Error List");
        if (subKey != null)
        {
            string columnsWidth = (string)subKey.GetValue(ErrorListControl.ColumnsWidthValue);
            if (columnsWidth != null && columnsWidth != "")
            {
                // Widths are space-separated in column order. Extra entries past the column count
                // are ignored, and missing ones leave the defaults set in InitializeGrid.
                string[] widths = columnsWidth.Split(' ');
                for (int i = 0; i < widths.Length; i++)
                {
                    if (i >= gridView.Columns.Count)
                        break;

                    gridView.Columns[i].Width = Convert.ToInt32(widths[i]);
                }
            }

            // SaveLayout stored the bool as its string form. A missing value converts from null to
            // false, which turns word wrap off.
            miWordWrap.Checked = Convert.ToBoolean((string)subKey.GetValue(ErrorListControl.WordWrapValue));
            // textEdit is null in design mode, because InitializeGrid creates it only outside
            // design mode.
            if (!miWordWrap.Checked && textEdit != null)
                gridView.Columns[(int)ColumnIndex.Description].ColumnEdit = textEdit;
        }
    }

    private void SaveLayout()
    {
        string microsoftKey = ServiceManager.Shell.RegistryRoot;
        string regKeyPath = microsoftKey + "Tool Windows\\Error List";
        RegistryKey subKey = null;
        try
        {
            subKey = Registry.CurrentUser.OpenSubKey(regKeyPath);
            if (subKey != null)
            {
                subKey.Close();
                // Deleting and recreating the key drops any values left from earlier saves. Any
                // registry failure is swallowed, so the layout is simply not saved.
                Registry.CurrentUser.DeleteSubKeyTree(regKeyPath);
            }
            subKey = Registry.CurrentUser.CreateSubKey(regKeyPath);

            string columnWidths = "";
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                if (columnWidths != "")
                    columnWidths += " ";

                // Hidden columns are saved too, giving for example "16 16 260 180 50 50" followed
                // by the two hidden widths with the default layout.
                columnWidths += gridView.Columns[i].Width.ToString();
            }
            subKey.SetValue(ErrorListControl.ColumnsWidthValue, columnWidths);
            subKey.SetValue(ErrorListControl.WordWrapValue, miWordWrap.Checked);
        }
        catch (Exception)
        { }
        finally
        {
            if (subKey != null)
                subKey.Close();
        }
    }

    private IError SelectedError
    {
        get
        {
            // Returns the error object stored in the focused row, or null when no row is selected.
            if (gridView.SelectedRowsCount > 0)
                return (IError)gridView.GetDataRow(gridView.FocusedRowHandle)[(int)ColumnIndex.Error];
            else
                return null;
        }
    }

    private int GetError(IError error)
    {
        // Compares references and scans from the last row. The result is a table index, not a grid
        // row handle, and is -1 when the error is absent.
        for (int i = dataTable.Rows.Count - 1; i >= 0; i--)
        {
            if (dataTable.Rows[i][(int)ColumnIndex.Error] == error)
                return i;
        }
        return -1;
    }
    #endregion private methods

    #region public methods
    public void AddErrorRow(IError error)
    {
        InitializeUpdate();
        DataRow row = dataTable.NewRow();
        SetRowValue(row, error);
        dataTable.Rows.Add(row);
        // Error and Internal count as errors, Warning as warnings, and every other category as
        // information.
        if ((error.Category != ErrorCategory.Error) && (error.Category != ErrorCategory.Internal))
            if (error.Category == ErrorCategory.Warning)
                warningNum++;
            else
                informationNum++;
        else
            errorsNum++;

        // The captions change only when the timer fires and ApplyLastUpdate runs.
        changeTimer.Start();
        // Turns the focused-row highlight back on in case an earlier removal switched it off.
        this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
    }

    public void RemoveErrorRow(int errorIndex)
    {
        InitializeUpdate();
        // Worked out before removal, because row handles shift once the row is gone.
        bool isRowFocused = gridView.FocusedRowHandle == gridView.GetRowHandle(errorIndex);
        DataRow dataRow = dataTable.Rows[errorIndex];
        ErrorCategory category = (ErrorCategory)dataRow.ItemArray[(int)ColumnIndex.Category];
        if ((category != ErrorCategory.Error) && (category != ErrorCategory.Internal))
        {
            if (category == ErrorCategory.Warning)
                this.warningNum--;
            else if (category == ErrorCategory.Information)
                this.informationNum--;
        }
        else 
            this.errorsNum--;

        dataTable.Rows.RemoveAt(errorIndex);
        changeTimer.Start();
        if (isRowFocused)
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
    }

    /// <summary>
    /// Only the Column cell of the last table row is refreshed.
    /// </summary>
    public void RefreshLastRow()
    {
        // ds.Tables[0] is dataTable, the only table added to the data set. The value is -1 when
        // the table is empty.
        int count = this.ds.Tables[0].Rows.Count - 1;
        if (count < 0)
            return;
        IError err = (IError)this.ds.Tables[0].Rows[count][(int)ColumnIndex.Error];
        if (err != null)
        {
            this.ds.Tables[0].Rows[count][(int)ColumnIndex.Column] = (err.Column <= 0) ? (object)DBNull.Value : err.Column.ToString();
            this.gridView.RefreshRow(this.gridView.GetRowHandle(count));
        }
    }

    /// <summary>
    /// The table index is mapped to its grid row handle, which differs once the grid is sorted.
    /// Errors that are not in the table are ignored.
    /// </summary>
    public void SelectError(IError error)
    {
        int index = GetError(error);
        if (index < 0)
            return;

        int handle = this.gridView.GetRowHandle(index);
        this.gridView.FocusedRowHandle = handle;
        // Clearing first leaves the error's row as the only selected row.
        this.gridView.ClearSelection();
        this.gridView.SelectRow(handle);
    }
    #endregion public methods

    #region controls events
    protected override void OnVisibleChanged(EventArgs e)
    {
        // Saves widths and word wrap each time the window is hidden, not only on dispose.
        if (!this.Visible)
            SaveLayout();

        base.OnVisibleChanged(e);
    }
    #endregion controls events
}
