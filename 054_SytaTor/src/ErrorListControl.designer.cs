using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.DbTools.Controls;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Repository;
using DevExpress.LookAndFeel;

partial class ErrorListControl
{
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.gridControl = new DevExpress.XtraGrid.GridControl();
        this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        this.dataTable = new System.Data.DataTable();
        this.iconColumn = new System.Data.DataColumn();
        this.numberColumn = new System.Data.DataColumn();
        this.descriptionColumn = new System.Data.DataColumn();
        this.locationColumn = new System.Data.DataColumn();
        this.lineColumn = new System.Data.DataColumn();
        this.columnColumn = new System.Data.DataColumn();
        this.errorObjectColumn = new System.Data.DataColumn();
        this.categoryColumn = new System.Data.DataColumn();
        this.ds = new System.Data.DataSet();
        this.pmContextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
        this.miGotoError = new DevExpress.XtraBars.BarButtonItem();
        this.miCopy = new DevExpress.XtraBars.BarButtonItem();
        this.miWordWrap = new DevExpress.XtraBars.BarCheckItem();
        this.miClear = new DevExpress.XtraBars.BarButtonItem();
        this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
        this.barManager = new DevExpress.XtraBars.BarManager(this.components);
        this.barMain = new DevExpress.XtraBars.Bar();
        this.btnErrors = new DevExpress.XtraBars.BarButtonItem();
        this.btnWarnings = new DevExpress.XtraBars.BarButtonItem();
        this.btnMessages = new DevExpress.XtraBars.BarButtonItem();
        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ds)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pmContextMenu)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
        this.SuspendLayout();
        // 
        // gridControl
        // 
        this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        DevExpress.XtraGrid.Repository.ViewRepositoryCollection viewCollection1 = this.gridControl.ViewCollection;
        viewCollection1.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.gridView});
        this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
        this.gridControl.MainView = this.gridView;
        this.gridControl.Name = "gridControl";
        this.gridControl.TabIndex = 0;
        this.gridControl.DoubleClick += new System.EventHandler(ControlDoubleClick);
        this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(ControlKeyDown);
        this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(ControlKeyUp);
        this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(ControlMouseDown);
        this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(ControlMouseUp);
        // 
        // gridView
        // 
        this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
        this.gridView.GridControl = this.gridControl;
        this.gridView.Name = "gridView";
        this.gridView.OptionsBehavior.Editable = false;
        this.gridView.OptionsCustomization.AllowFilter = false;
        this.gridView.OptionsCustomization.AllowGroup = false;
        this.gridView.OptionsMenu.EnableColumnMenu = false;
        this.gridView.OptionsMenu.EnableFooterMenu = false;
        this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridView.OptionsView.RowAutoHeight = true;
        this.gridView.OptionsView.ShowGroupPanel = false;
        this.gridView.OptionsView.ShowIndicator = false;
        this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
        this.gridView.PrintStyles.AddReplace("Preview", new DevExpress.Utils.ViewStyle("Preview", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, true, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.White, System.Drawing.Color.DimGray));
        this.gridView.PrintStyles.AddReplace("GroupFooter", new DevExpress.Utils.ViewStyle("GroupFooter", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.LightGray, System.Drawing.Color.Black));
        this.gridView.PrintStyles.AddReplace("Row", new DevExpress.Utils.ViewStyle("Row", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, false, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.White, System.Drawing.Color.Black));
        this.gridView.PrintStyles.AddReplace("Lines", new DevExpress.Utils.ViewStyle("Lines", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, false, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.DarkGray, System.Drawing.Color.DarkGray));
        this.gridView.PrintStyles.AddReplace("FilterPanel", new DevExpress.Utils.ViewStyle("FilterPanel", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, true, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.Color.Gray, System.Drawing.Color.White));
        this.gridView.PrintStyles.AddReplace("GroupRow", new DevExpress.Utils.ViewStyle("GroupRow", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, false, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.Gainsboro, System.Drawing.Color.Black));
        this.gridView.PrintStyles.AddReplace("HeaderPanel", new DevExpress.Utils.ViewStyle("HeaderPanel", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, false, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.Silver, System.Drawing.Color.Black));
        this.gridView.PrintStyles.AddReplace("FooterPanel", new DevExpress.Utils.ViewStyle("FooterPanel", "Grid", new System.Drawing.Font("Tahoma", 8.25F), "", DevExpress.Utils.StyleOptions.StyleEnabled | DevExpress.Utils.StyleOptions.UseBackColor | DevExpress.Utils.StyleOptions.UseDrawEndEllipsis | DevExpress.Utils.StyleOptions.UseDrawFocusRect | DevExpress.Utils.StyleOptions.UseFont | DevExpress.Utils.StyleOptions.UseForeColor | DevExpress.Utils.StyleOptions.UseHorzAlignment | DevExpress.Utils.StyleOptions.UseImage | DevExpress.Utils.StyleOptions.UseWordWrap | DevExpress.Utils.StyleOptions.UseVertAlignment, true, true, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.DarkGray, System.Drawing.Color.Black));
        // 
        // dataTable
        // 
        this.dataTable.TableName = "Errors";
        this.iconColumn.DataType = typeof(object);
        this.numberColumn.DataType = typeof(int);
        this.lineColumn.DataType = typeof(int);
        this.columnColumn.DataType = typeof(int);
        this.errorObjectColumn.ColumnMapping = System.Data.MappingType.Element;
        this.errorObjectColumn.DataType = typeof(object);
        this.categoryColumn.ColumnMapping = System.Data.MappingType.Element;
        this.categoryColumn.DataType = typeof(int);
        // 
        // ds
        // 
        this.ds.DataSetName = "ErrorsDataSet";
        this.ds.Tables.AddRange(new System.Data.DataTable[] {
        this.dataTable});
        // 
        // pmContextMenu
        // 
        this.pmContextMenu.Name = "contextMenu";
        this.pmContextMenu.Popup += new System.EventHandler(ControlNeedPopup);
        // 
        // miGotoError
        // 
        this.miGotoError.Id = -1;
        this.miGotoError.Name = "miGotoError";
        this.miGotoError.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miGotoError_Click);
        // 
        // miCopy
        // 
        this.miCopy.Id = -1;
        this.miCopy.Name = "miCopy";
        this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miCopy_Click);
        // 
        // miWordWrap
        // 
        this.miWordWrap.Checked = true;
        this.miWordWrap.Id = -1;
        this.miWordWrap.Name = "miWordWrap";
        this.miWordWrap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miWordWrap_Click);
        // 
        // miClear
        // 
        this.miClear.Id = -1;
        this.miClear.Name = "miClear";
        this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miClear_Click);
        // 
        // barAndDockingController
        // 
        this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
        this.barAndDockingController.LookAndFeel.UseWindowsXPTheme = true;
        this.barAndDockingController.PaintStyleName = "Office2003";
        this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
        this.barAndDockingController.PropertiesBar.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
        this.barAndDockingController.PropertiesBar.ScaleIcons = false;
        // 
        // barManager
        // 
        this.barManager.AllowCustomization = false;
        this.barManager.AllowQuickCustomization = false;
        this.barManager.AllowShowToolbarsPopup = false;
        this.barManager.DockControls.Add(this.barDockControlTop);
        this.barManager.DockControls.Add(this.barDockControlBottom);
        this.barManager.DockControls.Add(this.barDockControlLeft);
        this.barManager.DockControls.Add(this.barDockControlRight);
        DevExpress.XtraBars.BarItems barItems1 = this.barManager.Items;
        barItems1.AddRange(new DevExpress.XtraBars.BarItem[]
                           {this.btnErrors, this.btnWarnings, this.btnMessages});
        DevExpress.XtraBars.Bars bars1 = this.barManager.Bars;
        bars1.AddRange(new DevExpress.XtraBars.Bar[]
                       {this.barMain});
        this.barManager.Controller = this.barAndDockingController;
        this.barManager.Form = this;
        this.barManager.MaxItemId = 5;
        // 
        // barMain
        // 
        this.barMain.BarName = "toolBar";
        this.barMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
        this.barMain.DockCol = 0;
        this.barMain.DockRow = 0;
        this.barMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.barMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[]
                                               {
                                               new DevExpress.XtraBars.LinkPersistInfo(this.btnErrors, true),
                                               new DevExpress.XtraBars.LinkPersistInfo(this.btnWarnings, true),
                                               new DevExpress.XtraBars.LinkPersistInfo(this.btnMessages, true)});
        this.barMain.OptionsBar.AllowQuickCustomization = false;
        this.barMain.OptionsBar.DisableClose = true;
        this.barMain.OptionsBar.DisableCustomization = true;
        this.barMain.OptionsBar.DrawDragBorder = false;
        this.barMain.OptionsBar.UseWholeRow = true;
        // 
        // btnMessages
        // 
        this.btnMessages.Id = -3;
        this.btnMessages.Name = "btnMessages";
        this.btnMessages.Manager = this.barManager;
        this.btnMessages.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btnMessages.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.btnMessages.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnCategoriesClick);
        // 
        // btnWarnings
        // 
        this.btnWarnings.Id = 4;
        this.btnWarnings.Name = "btnWarnings";
        this.btnWarnings.Manager = this.barManager;
        this.btnWarnings.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btnWarnings.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.btnWarnings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnCategoriesClick);
        // 
        // btnErrors
        // 
        this.btnErrors.Id = -2;
        this.btnErrors.Name = "btnErrors";
        this.btnErrors.Manager = this.barManager;
        this.btnErrors.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btnErrors.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.btnErrors.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnCategoriesClick);
        // 
        // ErrorListControl
        // 
        this.Controls.Add(this.barDockControlLeft);
        this.Controls.Add(this.barDockControlRight);
        this.Controls.Add(this.barDockControlTop);
        this.Controls.Add(this.gridControl);
        this.Controls.Add(this.barDockControlBottom);
        this.Name = "ErrorListControl";
        this.Size = new System.Drawing.Size(771, 570);
        ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ds)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pmContextMenu)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
        this.ResumeLayout(false);
    }

    private void ApplyLocalizationProperties()
    {
        this.btnErrors.Caption = ServicesRes.ErrorListControl_btnErrorsCaption;
        this.btnWarnings.Caption = ServicesRes.ErrorListControl_btnWarningsCaption;
        this.btnMessages.Caption = ServicesRes.ErrorListControl_btnMessagesCaption;
        this.numberColumn.ColumnName = ServicesRes.ErrorListControl_colNumberColumnName;
        this.miClear.Caption = ServicesRes.ErrorListControl_miClearCaption;
        this.iconColumn.ColumnName = ServicesRes.ErrorListControl_colImageColumnName;
        this.descriptionColumn.ColumnName = ServicesRes.ErrorListControl_colDescriptionColumnName;
        this.locationColumn.ColumnName = ServicesRes.ErrorListControl_colLocationColumnName;
        this.lineColumn.ColumnName = ServicesRes.ErrorListControl_colLineColumnName;
        this.columnColumn.ColumnName = ServicesRes.ErrorListControl_colColumnColumnName;
        this.miGotoError.Caption = ServicesRes.ErrorListControl_miGotoErrorCaption;
        this.miCopy.Caption = ServicesRes.ErrorListControl_miCopyCaption;
        this.miWordWrap.Caption = ServicesRes.ErrorListControl_miWordWrapCaption;
    }

    private void InitializeContextMenu()
    {
        this.pmContextMenu.Manager = this.barManager;
        this.miCopy.Manager = this.barManager;
        this.miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(107);
        this.miWordWrap.Manager = this.barManager;
        this.miClear.Manager = this.barManager;
        this.miGotoError.Manager = this.barManager;
        this.pmContextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(this.miGotoError));
        this.pmContextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(this.miCopy, true));
        this.pmContextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(this.miWordWrap));
        this.pmContextMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(this.miClear, true));

        LoadLayout();
    }

    private void InitializeImages()
    {
        this.barManager.Images = ServiceManager.Images.ImageList;

        btnErrors.ImageIndex = ServiceManager.Images.GetImageIndex(121);
        btnWarnings.ImageIndex = ServiceManager.Images.GetImageIndex(124);
        btnMessages.ImageIndex = ServiceManager.Images.GetImageIndex(125);

        btnWarnings.Down = true;
        btnErrors.Down = true;
        btnMessages.Down = true;
    }

    private void InitializeGrid()
    {
        if (!ServiceManager.DesignMode)
        {
            VisualStyle style = ServiceManager.Windows.Style;

            if (style == VisualStyle.Office2007)
            {
                this.gridView.BorderStyle = BorderStyles.NoBorder;
                gridControl.Top = 26;
                gridControl.Left = 0;
                gridControl.Width = Width;
                gridControl.Height = Height - gridControl.Top;
            }
            else if (style == VisualStyle.MaterialFlat)
            {
                this.gridView.BorderStyle = BorderStyles.Default;
                gridControl.Top = 27;
                gridControl.Left = 1;
                gridControl.Width = Width - 2;
                gridControl.Height = Height - gridControl.Top - 1;
            }
            gridControl.DataSource = dataTable;
            gridView.PopulateColumns(dataTable);
            gridView.Columns[(int)ColumnIndex.Category].VisibleIndex = -1;
            gridView.Columns[(int)ColumnIndex.Error].VisibleIndex = -1;
            gridView.Columns[(int)ColumnIndex.Image].Width = 16;
            gridView.Columns[(int)ColumnIndex.Number].Width = 16;
            gridView.Columns[(int)ColumnIndex.Description].Width = 260;
            gridView.Columns[(int)ColumnIndex.Location].Width = 180;
            gridView.Columns[(int)ColumnIndex.Line].Width = 50;
            gridView.Columns[(int)ColumnIndex.Column].Width = 50;
            gridView.Columns[(int)ColumnIndex.Image].OptionsColumn.AllowSize = false;
            gridView.Columns[(int)ColumnIndex.Image].OptionsColumn.FixedWidth = true;
            gridView.Columns[(int)ColumnIndex.Number].OptionsColumn.FixedWidth = true;
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                gridView.Columns[i].OptionsColumn.AllowFocus = false;
                gridView.Columns[i].OptionsColumn.AllowMove = false;
            }
            RepositoryItemPictureEdit icon = new RepositoryItemPictureEdit();
            this.gridView.Columns[0].Caption = string.Empty;
            this.gridView.Columns[1].Caption = string.Empty;
            this.gridView.Columns[0].ColumnEdit = icon;
            icon.CustomHeight = 16;
            icon.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
            memoEdit = new RepositoryItemMemoEdit();
            memoEdit.LinesCount = 0;
            textEdit = new RepositoryItemTextEdit();
            gridControl.RepositoryItems.AddRange(new RepositoryItem[] { memoEdit, textEdit });
            gridView.Columns[(int)ColumnIndex.Description].ColumnEdit = memoEdit;
            gridView.Columns[(int)ColumnIndex.Description].AppearanceCell.Name = "memoWordWrap";

            btnErrors.Caption = string.Format(btnErrors.Caption, errorsNum);
            btnWarnings.Caption = string.Format(btnWarnings.Caption, warningNum);
            btnMessages.Caption = string.Format(btnMessages.Caption, informationNum);
        }
    }

    private void InitializeDataTable()
    {
        errorObjectColumn.ColumnName = "Error";
        categoryColumn.ColumnName = "Category";
        int columnsNum = 8;
        for (int i = 0; i < columnsNum; i++)
        {
            switch (i)
            {
                case (int)ColumnIndex.Image:

                    dataTable.Columns.Add(this.iconColumn);
                    break;


                case (int)ColumnIndex.Number:

                    dataTable.Columns.Add(this.numberColumn);
                    break;


                case (int)ColumnIndex.Description:

                    dataTable.Columns.Add(this.descriptionColumn);
                    break;


                case (int)ColumnIndex.Location:

                    dataTable.Columns.Add(this.locationColumn);
                    break;


                case (int)ColumnIndex.Line:

                    dataTable.Columns.Add(this.lineColumn);
                    break;


                case (int)ColumnIndex.Column:

                    dataTable.Columns.Add(this.columnColumn);
                    break;


                case (int)ColumnIndex.Error:

                    dataTable.Columns.Add(this.errorObjectColumn);
                    break;


                case (int)ColumnIndex.Category:

                    dataTable.Columns.Add(this.categoryColumn);
                    break;
            }
        }
    }

    private void InitializeTimer()
    {
        changeTimer = new System.Timers.Timer();
        ((System.ComponentModel.ISupportInitialize)(this.changeTimer)).BeginInit();
        changeTimer.AutoReset = true;
        changeTimer.Interval = 100;
        changeTimer.Enabled = false;
        changeTimer.Elapsed += new System.Timers.ElapsedEventHandler(ApplyLastUpdate);
        ((System.ComponentModel.ISupportInitialize)(this.changeTimer)).EndInit();
        changeTimer.SynchronizingObject = ServiceManager.MarshalingControl;
    }

    #region controls events

    private void AddError(object sender, ErrorListEventArgs e)
    {
        this.AddErrorRow(e.Error);
    }

    private void UpdateError(object sender, ErrorListEventArgs e)
    {
        int errorIndex = GetError(e.Error);
        SetRowValue(dataTable.Rows[errorIndex], e.Error);
        this.ds.AcceptChanges();
    }

    private void RemoveError(object sender, ErrorListEventArgs e)
    {
        int errorIndex = GetError(e.Error);
        if (errorIndex > -1)
            RemoveErrorRow(errorIndex);
    }

    #region mouse and keyboard events

    private void ControlDoubleClick(object sender, EventArgs e)
    {
        if (gridView.SelectedRowsCount > 0)
        {
            GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
            if (info.InRowCell)
                ((ErrorListService)ServiceManager.ErrorList).OpenErrorLocation(this.SelectedError);
        }
    }

    private void ControlKeyDown(object sender, KeyEventArgs e)
    {
        if (gridView.SelectedRowsCount > 0)
        {
            if (e.KeyCode == Keys.Return)
                ((ErrorListService)ServiceManager.ErrorList).OpenErrorLocation(this.SelectedError);
        }
    }

    private void ControlMouseDown(object sender, MouseEventArgs e)
    {
        GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
        if (hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
    }

    private void ControlMouseUp(object sender, MouseEventArgs e)
    {
        GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
        if (e.Button == MouseButtons.Right && (hitInfo.InRow || hitInfo.HitTest == GridHitTest.EmptyRow))
            this.pmContextMenu.ShowPopup(Cursor.Position);
    }

    #endregion mouse and keyboard events

    #region context menu events
    private void miCopy_Click(object sender, ItemClickEventArgs e)
    {
        Copy();
    }

    private void miWordWrap_Click(object sender, ItemClickEventArgs e)
    {
        if (miWordWrap.Checked)
            gridView.Columns[(int)ColumnIndex.Description].ColumnEdit = memoEdit;
        else
            gridView.Columns[(int)ColumnIndex.Description].ColumnEdit = textEdit;
        
        gridControl.MainView.LayoutChanged();
    }

    private void miClear_Click(object sender, ItemClickEventArgs e)
    {
        gridControl.MainView.BeginUpdate();
        try
        {
            ServiceManager.ErrorList.Clear();
        }
        finally
        {
            gridControl.MainView.EndUpdate();
        }
    }

    private void miGotoError_Click(object sender, ItemClickEventArgs e)
    {
        ((ErrorListService)ServiceManager.ErrorList).OpenErrorLocation(this.SelectedError);
    }

    private void ControlNeedPopup(object sender, EventArgs e)
    {
        miCopy.Enabled = this.CanCopy;
        miGotoError.Enabled = gridView.SelectedRowsCount > 0;
        miClear.Enabled = gridView.RowCount > 0;
    }
    
    #endregion context menu events

    #region control events

    private void ControlKeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Apps)
            this.pmContextMenu.ShowPopup(gridControl.PointToScreen(new Point(0,0)));
    }

    private void btnCategoriesClick(object sender, ItemClickEventArgs e)
    {
        string filter = string.Empty;
        if (btnErrors.Down)
            filter += errorsRowFilter;

        if (btnWarnings.Down)
        {
            filter += string.IsNullOrEmpty(filter) ? warningsRowFilter : " OR " + warningsRowFilter;
        }

        if (btnMessages.Down)
        {
            filter += string.IsNullOrEmpty(filter) ? informationRowFilter : " OR " + informationRowFilter;
        }

        this.gridView.ActiveFilterString = string.IsNullOrEmpty(filter) ? AllRowsFilter : filter;

    }
    #endregion control events

    #endregion controls events

    #region controls

    private System.ComponentModel.IContainer components;
    private GridControl gridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;

    private BarAndDockingController barAndDockingController;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private DevExpress.XtraBars.Bar barMain;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarButtonItem btnErrors;
    private DevExpress.XtraBars.BarButtonItem btnWarnings;
    private DevExpress.XtraBars.BarButtonItem btnMessages;

    private PopupMenu pmContextMenu;
    private BarButtonItem miGotoError;
    private BarButtonItem miCopy;
    private BarCheckItem miWordWrap;
    private BarButtonItem miClear;

    private Image errorImage;
    private Image warningImage;
    private Image informationImage;


    private RepositoryItemMemoEdit memoEdit;
    private RepositoryItemTextEdit textEdit;

    private DataTable dataTable;
    private DataColumn iconColumn;
    private DataColumn numberColumn;
    private DataColumn descriptionColumn;
    private DataColumn locationColumn;
    private DataColumn lineColumn;
    private DataColumn columnColumn;
    private DataColumn errorObjectColumn;
    private DataColumn categoryColumn;
    private DataSet ds;

    #endregion
}
