/*
 * Lets the user review exported columns and, for formats that allow it, set their data types and
 * per-type format strings. A grid bound to the wizard's ColumnsMapping.ColumnsTable shows each
 * field with an editable alias and a data type picked from a fixed list. It also has a narrow
 * boolean column, keyed by a GUID string, which a click or the space key flips for every selected
 * row. A second tab holds eight text boxes whose Tag names a key in ColumnsMapping.FormatStrings,
 * and each edit is written there at once. LoadStateInternal locks the types and removes that tab
 * for Dbf, Excel, Odbc, Access and Xml exports.
 */
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools.Utils;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
	public class ExportColumnsPage : WizardPage
	{
		public ExportColumnsPage(IWizard wizard) : base(wizard)
		{
            this.InitializeComponent();
            this.InitializeText();
            // InitGrid binds the grid to this mapping's table, so the mapping must be assigned
            // before it runs.
            this.columnsMapping = ((DataExportWizard)Wizard).ColumnsMapping;
            this.InitGrid();
            // The tags are the FormatStrings keys read by the TextChanged handler. They must be
            // set before the Text assignments below, because each assignment that changes a box
            // raises that handler, which writes the loaded value back under the same key.
            this.edInteger.Tag = "Integer";
            this.edFloat.Tag = "Float";
            this.edCurrency.Tag = "Currency";
            this.edBoolean.Tag = "Boolean";
            this.edDate.Tag = "Date";
            this.edTime.Tag = "Time";
            this.edDateTime.Tag = "DateTime";
            this.edNullString.Tag = "String";
            this.edInteger.Text = this.columnsMapping.FormatStrings[(string)this.edInteger.Tag];
            this.edFloat.Text = this.columnsMapping.FormatStrings[(string)this.edFloat.Tag];
            this.edCurrency.Text = this.columnsMapping.FormatStrings[(string)this.edCurrency.Tag];
            this.edBoolean.Text = this.columnsMapping.FormatStrings[(string)this.edBoolean.Tag];
            this.edDate.Text = this.columnsMapping.FormatStrings[(string)this.edDate.Tag];
            this.edTime.Text = this.columnsMapping.FormatStrings[(string)this.edTime.Tag];
            this.edDateTime.Text = this.columnsMapping.FormatStrings[(string)this.edDateTime.Tag];
            this.edNullString.Text = this.columnsMapping.FormatStrings[(string)this.edNullString.Tag];
        }
        public override void SaveState()
        {
            base.SaveState();
            // TextChanged already keeps FormatStrings in step with each box; this pass copies all
            // eight values once more when the wizard saves.
            this.columnsMapping.FormatStrings[(string)this.edInteger.Tag] = this.edInteger.Text;
            this.columnsMapping.FormatStrings[(string)this.edFloat.Tag] = this.edFloat.Text;
            this.columnsMapping.FormatStrings[(string)this.edCurrency.Tag] = this.edCurrency.Text;
            this.columnsMapping.FormatStrings[(string)this.edBoolean.Tag] = this.edBoolean.Text;
            this.columnsMapping.FormatStrings[(string)this.edDate.Tag] = this.edDate.Text;
            this.columnsMapping.FormatStrings[(string)this.edTime.Tag] = this.edTime.Text;
            this.columnsMapping.FormatStrings[(string)this.edDateTime.Tag] = this.edDateTime.Text;
            this.columnsMapping.FormatStrings[(string)this.edNullString.Tag] = this.edNullString.Text;
        }
        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            DataExportWizard dataExportWizard = (DataExportWizard)Wizard;
            // For these five formats the DataType column is locked and the format-strings tab is
            // taken off the page.
            bool fixedTypes = dataExportWizard.ExportFormat == ExportFormat.Dbf ||
                        dataExportWizard.ExportFormat == ExportFormat.Excel ||
                        dataExportWizard.ExportFormat == ExportFormat.Odbc ||
                        dataExportWizard.ExportFormat == ExportFormat.Access ||
                        dataExportWizard.ExportFormat == ExportFormat.Xml;
            // This runs on every load and overrides the AllowEdit = true that InitGrid gave the
            // DataType column.
            this.columnsView.Columns["DataType"].OptionsColumn.AllowEdit = !fixedTypes;
            if (fixedTypes)
            {
                // The Contains check lets repeated fixed-type loads run without removing a page
                // that is already gone.
                if (this.tabControl.TabPages.Contains(this.tpFormats)) this.tabControl.TabPages.Remove(this.tpFormats);
                this.tabControl.HideTabsMode = HideTabsModes.HideAlways;
            }
            else if (!this.tabControl.TabPages.Contains(this.tpFormats))
            {
                // This branch runs only when an earlier fixed-type load removed the tab. For
                // example, going from Excel to a format outside the list shows the tabs again and
                // puts the formats page back last.
                this.tabControl.HideTabsMode = HideTabsModes.ShowAlways;
                this.tabControl.TabPages.Add(this.tpFormats);
            }
            this.UpdateButtons();
        }
        /// <summary>
        /// PopulateColumns makes one grid column per ColumnsTable column and expects the names used
        /// below. Every column starts read-only, ungroupable, fixed in place and size, but
        /// sortable. Alias and DataType are then made editable again.
        /// </summary>
        private void InitGrid()
        {
            this.gcColTypes.DataSource = this.columnsMapping.ColumnsTable;
            this.columnsView.PopulateColumns();
            foreach (GridColumn gridColumn in this.columnsView.Columns)
            {
                gridColumn.OptionsColumn.AllowEdit = false;
                gridColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
                gridColumn.OptionsColumn.AllowIncrementalSearch = false;
                gridColumn.OptionsColumn.AllowMove = false;
                gridColumn.OptionsColumn.AllowSize = false;
                gridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
            }
            // The GUID-keyed boolean column gets no caption and a 16-pixel width. Its AllowEdit
            // stays false, so it changes only through columnsView_KeyPress and gridView_MouseUp.
            this.columnsView.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"].Caption = string.Empty;
            this.columnsView.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"].Width = 16;
            this.columnsView.Columns["Field"].Caption = WizardSR.ExportColumnsPage_ColumnField;
            this.columnsView.Columns["Alias"].OptionsColumn.AllowEdit = true;
            this.columnsView.Columns["Alias"].Caption = WizardSR.ExportColumnsPage_ColumnAlias;
            this.columnsView.Columns["DataType"].Caption = WizardSR.ExportColumnsPage_ColumnDataType;
            // DataType cells use typesEdit, whose eight fixed type names are the only choices.
            // HideTextEditor stops free text from being typed.
            this.columnsView.Columns["DataType"].ColumnEdit = this.typesEdit;
            this.columnsView.Columns["DataType"].OptionsColumn.AllowEdit = true;
        }
        /// <summary>
        /// The Columns tab is added before the formats tab. All eight format boxes share the
        /// TextChanged handler, and the grid's MouseUp and KeyPress go to the two toggle handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tpFormats = new Crownwood.DotNetMagic.Controls.TabPage();
            this.tpColumns = new Crownwood.DotNetMagic.Controls.TabPage();
            this.gcColTypes = new DevExpress.XtraGrid.GridControl();
            this.columnsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.typesEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.edBoolean = new System.Windows.Forms.TextBox();
            this.lbBoolean = new System.Windows.Forms.Label();
            this.edNullString = new System.Windows.Forms.TextBox();
            this.lbNullString = new System.Windows.Forms.Label();
            this.edDateTime = new System.Windows.Forms.TextBox();
            this.lbDateTime = new System.Windows.Forms.Label();
            this.edTime = new System.Windows.Forms.TextBox();
            this.lbTime = new System.Windows.Forms.Label();
            this.edDate = new System.Windows.Forms.TextBox();
            this.lbDate = new System.Windows.Forms.Label();
            this.edCurrency = new System.Windows.Forms.TextBox();
            this.lbCurrency = new System.Windows.Forms.Label();
            this.edFloat = new System.Windows.Forms.TextBox();
            this.lbFloat = new System.Windows.Forms.Label();
            this.edInteger = new System.Windows.Forms.TextBox();
            this.lbInteger = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)this.gcColTypes).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.columnsView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.typesEdit).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpFormats.SuspendLayout();
            this.tpColumns.SuspendLayout();
            this.SuspendLayout();
            this.tabControl.AllowDragReorder = false;
            this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl.BoldSelectedPage = false;
            this.tabControl.Dock = DockStyle.Top;
            this.tabControl.IDEPixelBorder = true;
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.OfficeDockSides = false;
            this.tabControl.ShowArrows = false;
            this.tabControl.ShowClose = false;
            this.tabControl.Size = new System.Drawing.Size(479, 252);
            this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
            this.tabControl.TabIndex = 14;
            this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tpColumns,
            this.tpFormats});
            this.tabControl.TextTips = true;
            this.tabControl.SelectionChanged += new SelectTabHandler(this.tabControl_SelectionChanged);
            this.tpColumns.Controls.AddRange(new Control[] {
            this.gcColTypes});
            this.tpColumns.InactiveBackColor = new System.Drawing.Color();
            this.tpColumns.InactiveTextBackColor = new System.Drawing.Color();
            this.tpColumns.InactiveTextColor = new System.Drawing.Color();
            this.tpColumns.Location = new System.Drawing.Point(2, 25);
            this.tpColumns.Name = "tpColumns";
            this.tpColumns.SelectBackColor = new System.Drawing.Color();
            this.tpColumns.SelectTextBackColor = new System.Drawing.Color();
            this.tpColumns.SelectTextColor = new System.Drawing.Color();
            this.tpColumns.Size = new System.Drawing.Size(475, 225);
            this.tpColumns.TabIndex = 0;
            this.tpColumns.Visible = false;
            this.tpFormats.Controls.AddRange(new Control[] {
            this.edDate,
            this.edTime,
            this.edDateTime,
            this.edCurrency,
            this.edFloat,
            this.edInteger,
            this.edBoolean,
            this.edNullString,
            this.lbInteger,
            this.lbDateTime,
            this.lbTime,
            this.lbDate,
            this.lbCurrency,
            this.lbBoolean,
            this.lbNullString,
            this.lbFloat});
            this.tpFormats.InactiveBackColor = new System.Drawing.Color();
            this.tpFormats.InactiveTextBackColor = new System.Drawing.Color();
            this.tpFormats.InactiveTextColor = new System.Drawing.Color();
            this.tpFormats.Location = new System.Drawing.Point(2, 25);
            this.tpFormats.Name = "tpFormats";
            this.tpFormats.SelectBackColor = new System.Drawing.Color();
            this.tpFormats.SelectTextBackColor = new System.Drawing.Color();
            this.tpFormats.SelectTextColor = new System.Drawing.Color();
            this.tpFormats.Size = new System.Drawing.Size(475, 225);
            this.tpFormats.TabIndex = 0;
            this.tpFormats.Visible = false;
            this.gcColTypes.Dock = DockStyle.Fill;
            this.gcColTypes.MainView = this.columnsView;
            this.gcColTypes.Name = "gcColTypes";
            this.gcColTypes.RepositoryItems.AddRange(new RepositoryItem[] {
            this.typesEdit});
            this.gcColTypes.Size = new System.Drawing.Size(475, 225);
            this.gcColTypes.TabIndex = 1;
            this.gcColTypes.ViewCollection.AddRange(new BaseView[] {
            this.columnsView});
            this.columnsView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.columnsView.GridControl = this.gcColTypes;
            this.columnsView.Name = "colView";
            this.columnsView.OptionsBehavior.AutoUpdateTotalSummary = false;
            this.columnsView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.columnsView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
            this.columnsView.OptionsCustomization.AllowFilter = false;
            this.columnsView.OptionsCustomization.AllowGroup = false;
            this.columnsView.OptionsCustomization.AllowSort = false;
            this.columnsView.OptionsDetail.AllowZoomDetail = false;
            this.columnsView.OptionsDetail.EnableMasterViewMode = false;
            this.columnsView.OptionsDetail.SmartDetailExpand = false;
            this.columnsView.OptionsHint.ShowCellHints = false;
            this.columnsView.OptionsHint.ShowColumnHeaderHints = false;
            this.columnsView.OptionsMenu.EnableColumnMenu = false;
            this.columnsView.OptionsMenu.EnableFooterMenu = false;
            this.columnsView.OptionsMenu.EnableGroupPanelMenu = false;
            this.columnsView.OptionsPrint.ExpandAllGroups = false;
            this.columnsView.OptionsPrint.PrintFooter = false;
            this.columnsView.OptionsPrint.PrintGroupFooter = false;
            this.columnsView.OptionsPrint.PrintHeader = false;
            this.columnsView.OptionsPrint.PrintHorzLines = false;
            this.columnsView.OptionsPrint.PrintVertLines = false;
            this.columnsView.OptionsView.ShowDetailButtons = false;
            this.columnsView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.columnsView.OptionsView.ShowGroupPanel = false;
            this.columnsView.OptionsView.ShowIndicator = false;
            this.columnsView.OptionsSelection.MultiSelect = true;
            this.columnsView.MouseUp += new MouseEventHandler(this.gridView_MouseUp);
            this.columnsView.KeyPress += new KeyPressEventHandler(this.columnsView_KeyPress);
            this.typesEdit.AutoHeight = false;
            this.typesEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.typesEdit.Items.AddRange(new object[]{
            "String",
            "Integer",
            "Float",
            "Currency",
            "Date",
            "Time",
            "DateTime",
            "Boolean"});
            this.typesEdit.Name = "typesEdit";
            this.typesEdit.DropDownRows = 8;
            this.typesEdit.ShowDropDown = ShowDropDown.DoubleClick;
            this.typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.edBoolean.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.edBoolean.Location = new System.Drawing.Point(275, 166);
            this.edBoolean.Name = "edBoolean";
            this.edBoolean.Size = new System.Drawing.Size(150, 20);
            this.edBoolean.TabIndex = 16;
            this.edBoolean.TextChanged += new EventHandler(this.TextChanged);
            this.lbBoolean.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbBoolean.AutoSize = true;
            this.lbBoolean.Location = new System.Drawing.Point(275, 150);
            this.lbBoolean.Name = "lbBoolean";
            this.lbBoolean.TabIndex = 15;
            this.lbBoolean.FlatStyle = FlatStyle.System;
            this.edNullString.Location = new System.Drawing.Point(43, 166);
            this.edNullString.Name = "edNullString";
            this.edNullString.Size = new System.Drawing.Size(150, 20);
            this.edNullString.TabIndex = 8;
            this.edNullString.TextChanged += new EventHandler(this.TextChanged);
            this.lbNullString.AutoSize = true;
            this.lbNullString.Location = new System.Drawing.Point(43, 150);
            this.lbNullString.Name = "lbNullString";
            this.lbNullString.TabIndex = 7;
            this.lbNullString.FlatStyle = FlatStyle.System;
            this.edDateTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.edDateTime.Location = new System.Drawing.Point(275, 122);
            this.edDateTime.Name = "edDateTime";
            this.edDateTime.Size = new System.Drawing.Size(150, 20);
            this.edDateTime.TabIndex = 14;
            this.edDateTime.TextChanged += new EventHandler(this.TextChanged);
            this.lbDateTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbDateTime.AutoSize = true;
            this.lbDateTime.Location = new System.Drawing.Point(275, 106);
            this.lbDateTime.Name = "lbDateTime";
            this.lbDateTime.TabIndex = 13;
            this.lbDateTime.FlatStyle = FlatStyle.System;
            this.edTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.edTime.Location = new System.Drawing.Point(275, 78);
            this.edTime.Name = "edTime";
            this.edTime.Size = new System.Drawing.Size(150, 20);
            this.edTime.TabIndex = 12;
            this.edTime.TextChanged += new EventHandler(this.TextChanged);
            this.lbTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbTime.AutoSize = true;
            this.lbTime.Location = new System.Drawing.Point(275, 62);
            this.lbTime.Name = "lbTime";
            this.lbTime.TabIndex = 11;
            this.lbTime.FlatStyle = FlatStyle.System;
            this.edDate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.edDate.Location = new System.Drawing.Point(275, 32);
            this.edDate.Name = "edDate";
            this.edDate.Size = new System.Drawing.Size(150, 20);
            this.edDate.TabIndex = 10;
            this.edDate.TextChanged += new EventHandler(this.TextChanged);
            this.lbDate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbDate.AutoSize = true;
            this.lbDate.Location = new System.Drawing.Point(275, 16);
            this.lbDate.Name = "lbDate";
            this.lbDate.TabIndex = 9;
            this.lbDate.FlatStyle = FlatStyle.System;
            this.edCurrency.Location = new System.Drawing.Point(43, 122);
            this.edCurrency.Name = "edCurrency";
            this.edCurrency.Size = new System.Drawing.Size(150, 20);
            this.edCurrency.TabIndex = 6;
            this.edCurrency.TextChanged += new EventHandler(this.TextChanged);
            this.lbCurrency.AutoSize = true;
            this.lbCurrency.Location = new System.Drawing.Point(43, 106);
            this.lbCurrency.Name = "lbCurrency";
            this.lbCurrency.TabIndex = 5;
            this.lbCurrency.FlatStyle = FlatStyle.System;
            this.edFloat.Location = new System.Drawing.Point(43, 78);
            this.edFloat.Name = "edFloat";
            this.edFloat.Size = new System.Drawing.Size(150, 20);
            this.edFloat.TabIndex = 4;
            this.edFloat.TextChanged += new EventHandler(this.TextChanged);
            this.lbFloat.AutoSize = true;
            this.lbFloat.Location = new System.Drawing.Point(43, 62);
            this.lbFloat.Name = "lbFloat";
            this.lbFloat.TabIndex = 3;
            this.lbFloat.FlatStyle = FlatStyle.System;
            this.edInteger.Location = new System.Drawing.Point(43, 32);
            this.edInteger.Name = "edInteger";
            this.edInteger.Size = new System.Drawing.Size(150, 20);
            this.edInteger.TabIndex = 2;
            this.edInteger.TextChanged += new EventHandler(this.TextChanged);
            this.lbInteger.AutoSize = true;
            this.lbInteger.Location = new System.Drawing.Point(43, 16);
            this.lbInteger.Name = "lbInteger";
            this.lbInteger.TabIndex = 1;
            this.lbInteger.FlatStyle = FlatStyle.System;
            this.Controls.Add(this.tabControl);
            this.Name = "ExportColumnsPage";
            this.Size = new System.Drawing.Size(483, 268);
            ((System.ComponentModel.ISupportInitialize)this.gcColTypes).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.columnsView).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.typesEdit).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpFormats.ResumeLayout(false);
            this.tpColumns.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private void InitializeText()
        {
            this.lbDateTime.Text = WizardsRes.ExportColumnsPage_lbDateTimeText;
            this.lbBoolean.Text = WizardsRes.ExportColumnsPage_lbBooleanText;
            this.lbFloat.Text = WizardsRes.ExportColumnsPage_lbFloatText;
            this.lbCurrency.Text = WizardsRes.ExportColumnsPage_lbCurrencyText;
            this.lbDate.Text = WizardsRes.ExportColumnsPage_lbDateText;
            this.lbTime.Text = WizardsRes.ExportColumnsPage_lbTimeText;
            this.lbInteger.Text = WizardsRes.ExportColumnsPage_lbIntegerText;
            this.lbNullString.Text = WizardsRes.ExportColumnsPage_lbNullStringText;
            this.tpFormats.Title = WizardsRes.ExportColumnsPage_tpFormatsTitle;
            this.tpColumns.Title = WizardsRes.ExportColumnsPage_tpColumnsTitle;
        }
        private void columnsView_KeyPress(object sender, KeyPressEventArgs e)
        {
            int[] selectedRows = this.columnsView.GetSelectedRows();
            int focusedColIndex = (this.columnsView.FocusedColumn != null) ? this.columnsView.Columns.IndexOf(this.columnsView.FocusedColumn) : -1;
            // Only a space key toggles anything, and only with at least one row selected while the
            // focused column is first or second in the view's Columns collection.
            if (e.KeyChar != ' ' || selectedRows.Length == 0 || (focusedColIndex != 0 && focusedColIndex != 1))
                return;
            // The first selected row decides the outcome: every selected row gets the negation of
            // its value, so mixed rows end up equal. For example, selected rows true, false, true
            // all become false.
            var newState = (bool)this.columnsView.GetDataRow(selectedRows[0])["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"];
            foreach (int columnHandle in selectedRows)
                this.columnsView.GetDataRow(columnHandle)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] = !newState;
            this.UpdateButtons();
        }
        private void gridView_MouseUp(object sender, MouseEventArgs e)
        {
            bool newState = false;
            GridView gridView = (GridView)sender;
			// With a modifier key held, or while the view is busy, the click is left to the grid's own
			// selection handling.
			if (!gridView.IsDefaultState || Control.ModifierKeys != Keys.None)
			{
				return;
			}
            // Only a click in the GUID-keyed column on a row that is already selected changes
            // data. Other clicks fall through to the grid and just refresh the buttons.
            GridHitInfo gridHitInfo  = gridView.CalcHitInfo(e.Location);
            if (gridHitInfo.InRow && gridHitInfo.Column != null && gridHitInfo.Column == this.columnsView.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] && this.columnsView.IsRowSelected(gridHitInfo.RowHandle))
            {
                // As with the space key, every selected row gets the negation of the clicked row's
                // value. BeginSort and EndSort bracket the writes, and the finally block keeps
                // them paired if a write throws. Marking the event handled keeps the grid from
                // processing the click further.
                newState = (bool)this.columnsView.GetDataRow(gridHitInfo.RowHandle)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"];
                this.columnsView.BeginSort();
                try
                {
                    foreach (var i in gridView.GetSelectedRows())
                    {
                        this.columnsView.GetDataRow(i)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] = !newState;
                    }
                }
                finally
                {
                    this.columnsView.EndSort();
                }
                ((DevExpress.Utils.DXMouseEventArgs) e).Handled = true;
            }
            // This runs for every click that gets past the early return, so the buttons reflect
            // any change just made.
            this.UpdateButtons();
        }
        private void TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // All eight format boxes share this handler. The sender's Tag picks the FormatStrings
            // key, so an edit is stored right away, before SaveState runs.
            this.columnsMapping.FormatStrings[(string)textBox.Tag] = textBox.Text;
        }
        private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
        {
            // Any page other than tpColumns, which can only be the formats tab, selects the
            // format-strings help keyword.
            this.HelpKeyword = newPage == this.tpColumns ? CommonHelpKeywords.ExportColumnsPage : CommonHelpKeywords.ExportColumnsFormatStringsPage;
        }
        private System.Windows.Forms.TextBox edBoolean;
        private System.Windows.Forms.Label lbBoolean;
        private System.Windows.Forms.TextBox edNullString;
        private System.Windows.Forms.Label lbNullString;
        private System.Windows.Forms.TextBox edDateTime;
        private System.Windows.Forms.Label lbDateTime;
        private System.Windows.Forms.TextBox edTime;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.TextBox edDate;
        private System.Windows.Forms.Label lbDate;
        private System.Windows.Forms.TextBox edCurrency;
        private System.Windows.Forms.Label lbCurrency;
        private System.Windows.Forms.TextBox edFloat;
        private System.Windows.Forms.Label lbFloat;
        private System.Windows.Forms.TextBox edInteger;
        private System.Windows.Forms.Label lbInteger;
        private DevExpress.XtraGrid.GridControl gcColTypes;
        private DevExpress.XtraGrid.Views.Grid.GridView columnsView;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox typesEdit;
        private Crownwood.DotNetMagic.Controls.TabPage tpFormats;
        private Crownwood.DotNetMagic.Controls.TabPage tpColumns;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl;
        /// <summary>
        /// Read once in the constructor from the wizard's ColumnsMapping. The grid and every format
        /// box read and write through it.
        /// </summary>
        private ExportColumnMapping columnsMapping;
	}
}
