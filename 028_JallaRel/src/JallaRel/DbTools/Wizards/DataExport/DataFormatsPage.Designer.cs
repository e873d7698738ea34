namespace JallaRel.DbTools.Wizards.DataExport {
  using DevExpress.Utils;
  using DevExpress.XtraGrid.Columns;
  using System.Windows.Forms;
  public partial class DataFormatsPage {
    private Label lbTime;
    private Label lbDate;
    private Label lbCurrency;
    private Label lbBool;
    private Label lbDateTime;
    private TextBox edFloat;
    private TextBox edCurrency;
    private TextBox edDate;
    private TextBox edTime;
    private TextBox edDateTime;
    private TextBox edBool;
    private DevExpress.XtraGrid.GridControl colTypesGrid;
    private DevExpress.XtraGrid.Views.Grid.GridView colView;
    private DevExpress.XtraGrid.Columns.GridColumn nameColumn;
    private DevExpress.XtraGrid.Columns.GridColumn typeColumn;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox typesEdit;
    private Crownwood.DotNetMagic.Controls.TabPage fmtsTab;
    private Crownwood.DotNetMagic.Controls.TabPage colsTab;
    private Crownwood.DotNetMagic.Controls.TabControl tabControl;

    public event System.EventHandler CanContinueChanged;
    public event System.EventHandler ImmediateChanges;

    private FormatInfo intFormat = new FormatInfo();
    private FormatInfo floatFormat = new FormatInfo();
    private FormatInfo currencyFormat = new FormatInfo();
    private FormatInfo boolFormat = new FormatInfo();
    private FormatInfo dateFormat = new FormatInfo();
    private FormatInfo timeFormat = new FormatInfo();
    private FormatInfo dateTimeFormat = new FormatInfo();
    private FormatInfo stringFormat = new FormatInfo();
    public DataFormatsPage() {
      InitializeComponent();
      InitLocalization();
      tabControl.Style = JallaRel.DbTools.Utils.WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
      InitFormats();
    }
    private void InitFormats() {
      intFormat.FormatType = FormatType.Numeric; intFormat.FormatString = "# ##0";
      floatFormat.FormatType = FormatType.Numeric; floatFormat.FormatString = "# ##0.0##";
      currencyFormat.FormatType = FormatType.Numeric;
      currencyFormat.FormatString = "# ##0.00";
      switch (System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyPositivePattern) {
        case 0: currencyFormat.FormatString = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol + currencyFormat.FormatString; break;
        case 1: currencyFormat.FormatString = currencyFormat.FormatString + System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol; break;
        case 2: currencyFormat.FormatString = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol + " " + currencyFormat.FormatString; break;
        case 3: currencyFormat.FormatString = currencyFormat.FormatString + " " + System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol; break;
      } 

      boolFormat.FormatType = FormatType.Custom;
      boolFormat.Format = new BoolFormatInfo();
      boolFormat.FormatString = "1;0";
      dateFormat.FormatType = FormatType.DateTime; dateFormat.FormatString = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
      timeFormat.FormatType = FormatType.DateTime; timeFormat.FormatString = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
      dateTimeFormat.FormatType = FormatType.DateTime; dateTimeFormat.FormatString = System.Globalization.DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

      edInteger.Text = intFormat.FormatString;
      edFloat.Text = floatFormat.FormatString;
      edCurrency.Text = currencyFormat.FormatString;
      edBool.Text = boolFormat.FormatString;
      edDate.Text = dateFormat.FormatString;
      edTime.Text = timeFormat.FormatString;
      edDateTime.Text = dateTimeFormat.FormatString;
    }
    private string GetColumnType(GridColumn column) {
      if (column.DisplayFormat.FormatString == intFormat.FormatString)
        return "Integer";
      if (column.DisplayFormat.FormatString == floatFormat.FormatString)
        return "Float";
      if (column.DisplayFormat.FormatString == currencyFormat.FormatString)
        return "Currency";
      if (column.DisplayFormat.FormatString == dateFormat.FormatString)
        return "Date";
      if (column.DisplayFormat.FormatString == timeFormat.FormatString)
        return "Time";
      if (column.DisplayFormat.FormatString == dateTimeFormat.FormatString)
        return "DateTime";
      if (column.DisplayFormat.FormatString == boolFormat.FormatString)
        return "Boolean";

      return GetColumnType(column.ColumnType);
    }
    private string GetColumnType(System.Type type) {
      if (type == typeof(bool))
        return "Boolean";
      if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
        return "Float";
      if (type.IsPrimitive)
        return "Integer";
      if (type == typeof(System.DateTime))
        return "DateTime";

      return "String";
    }
    private FormatInfo GetFormat(string colType) {
      switch (colType) {
        case "Integer": return intFormat;
        case "Float": return floatFormat;
        case "Currency": return currencyFormat;
        case "Boolean": return boolFormat;
        case "Date": return dateFormat;
        case "Time": return timeFormat;
        case "DateTime": return dateTimeFormat;
        default: return this.stringFormat;
      }
    }
    private void SaveExportProperties() {
      intFormat.FormatString = edInteger.Text;
      floatFormat.FormatString = edFloat.Text;
      currencyFormat.FormatString = edCurrency.Text;
      boolFormat.FormatString = edBool.Text;
      dateFormat.FormatString = edDate.Text;
      timeFormat.FormatString = edTime.Text;
      dateTimeFormat.FormatString = edDateTime.Text;
    }
    private void InitializeComponent() {
      edBool = new System.Windows.Forms.TextBox();
      edDateTime = new System.Windows.Forms.TextBox();
      edTime = new System.Windows.Forms.TextBox();
      edDate = new System.Windows.Forms.TextBox();
      edCurrency = new System.Windows.Forms.TextBox();
      edFloat = new System.Windows.Forms.TextBox();
      edInteger = new System.Windows.Forms.TextBox();
      lbDateTime = new System.Windows.Forms.Label();
      lbBool = new System.Windows.Forms.Label();
      lbFloat = new System.Windows.Forms.Label();
      lbCurrency = new System.Windows.Forms.Label();
      lbDate = new System.Windows.Forms.Label();
      lbTime = new System.Windows.Forms.Label();
      lbInteger = new System.Windows.Forms.Label();
      colTypesGrid = new DevExpress.XtraGrid.GridControl();
      colView = new DevExpress.XtraGrid.Views.Grid.GridView();
      nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
      typeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
      typesEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
      fmtsTab = new Crownwood.DotNetMagic.Controls.TabPage();
      colsTab = new Crownwood.DotNetMagic.Controls.TabPage();
      ((System.ComponentModel.ISupportInitialize)(colTypesGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(colView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(typesEdit)).BeginInit();
      tabControl.SuspendLayout();
      fmtsTab.SuspendLayout();
      colsTab.SuspendLayout();
      SuspendLayout();
    // lbInteger
      lbInteger.AutoSize = true;
      lbInteger.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbInteger.Location = new System.Drawing.Point(24, 16);
      lbInteger.Name = "lbInteger";
      lbInteger.TabIndex = 1;
    // edInteger
      edInteger.Location = new System.Drawing.Point(24, 34);
      edInteger.Name = "edInteger";
      edInteger.Size = new System.Drawing.Size(145, 21);
      edInteger.TabIndex = 2;
      edInteger.Text = "";
    // lbDate
      lbDate.AutoSize = true;
      lbDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbDate.Location = new System.Drawing.Point(258, 16);
      lbDate.Name = "lbDate";
      lbDate.TabIndex = 9;
    // edDate
      edDate.Location = new System.Drawing.Point(258, 34);
      edDate.Name = "edDate";
      edDate.Size = new System.Drawing.Size(145, 21);
      edDate.TabIndex = 10;
      edDate.Text = "";
    // lbFloat
      lbFloat.AutoSize = true;
      lbFloat.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbFloat.Location = new System.Drawing.Point(24, 64);
      lbFloat.Name = "lbFloat";
      lbFloat.TabIndex = 3;
    // edFloat
      edFloat.Location = new System.Drawing.Point(24, 82);
      edFloat.Name = "edFloat";
      edFloat.Size = new System.Drawing.Size(145, 21);
      edFloat.TabIndex = 4;
      edFloat.Text = "";
    // lbTime
      lbTime.AutoSize = true;
      lbTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbTime.Location = new System.Drawing.Point(258, 64);
      lbTime.Name = "lbTime";
      lbTime.TabIndex = 11;
    // edTime
      edTime.Location = new System.Drawing.Point(258, 82);
      edTime.Name = "edTime";
      edTime.Size = new System.Drawing.Size(145, 21);
      edTime.TabIndex = 12;
      edTime.Text = "";
    // lbCurrency
      lbCurrency.AutoSize = true;
      lbCurrency.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbCurrency.Location = new System.Drawing.Point(24, 112);
      lbCurrency.Name = "lbCurrency";
      lbCurrency.TabIndex = 5;
    // edCurrency
      edCurrency.Location = new System.Drawing.Point(24, 130);
      edCurrency.Name = "edCurrency";
      edCurrency.Size = new System.Drawing.Size(145, 21);
      edCurrency.TabIndex = 6;
      edCurrency.Text = "";
    // lbBool
      lbBool.AutoSize = true;
      lbBool.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbBool.Location = new System.Drawing.Point(258, 112);
      lbBool.Name = "lbBool";
      lbBool.TabIndex = 13;
    // edBool
      edBool.Location = new System.Drawing.Point(258, 130);
      edBool.Name = "edBool";
      edBool.Size = new System.Drawing.Size(145, 21);
      edBool.TabIndex = 14;
      edBool.Text = "";
    // lbDateTime
      lbDateTime.AutoSize = true;
      lbDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbDateTime.Location = new System.Drawing.Point(24, 160);
      lbDateTime.Name = "lbDateTime";
      lbDateTime.TabIndex = 7;
    // edDateTime
      edDateTime.Location = new System.Drawing.Point(24, 178);
      edDateTime.Name = "edDateTime";
      edDateTime.Size = new System.Drawing.Size(379, 21);
      edDateTime.TabIndex = 8;
      edDateTime.Text = "";
    // colTypesGrid
      colTypesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      colTypesGrid.MainView = colView;
      colTypesGrid.Name = "gcColTypes";
      colTypesGrid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                    typesEdit});
      colTypesGrid.Size = new System.Drawing.Size(475, 225);
      colTypesGrid.TabIndex = 1;
      colTypesGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                    colView});
    // colView
      colView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      colView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                    nameColumn,
                    typeColumn});
      colView.GridControl = colTypesGrid;
      colView.Name = "colView";
      colView.OptionsBehavior.AutoUpdateTotalSummary = false;
      colView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
      colView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
      colView.OptionsCustomization.AllowFilter = false;
      colView.OptionsCustomization.AllowGroup = false;
      colView.OptionsCustomization.AllowSort = false;
      colView.OptionsDetail.AllowZoomDetail = false;
      colView.OptionsDetail.EnableMasterViewMode = false;
      colView.OptionsDetail.SmartDetailExpand = false;
      colView.OptionsHint.ShowCellHints = false;
      colView.OptionsHint.ShowColumnHeaderHints = false;
      colView.OptionsMenu.EnableColumnMenu = false;
      colView.OptionsMenu.EnableFooterMenu = false;
      colView.OptionsMenu.EnableGroupPanelMenu = false;
      colView.OptionsPrint.ExpandAllGroups = false;
      colView.OptionsPrint.PrintFooter = false;
      colView.OptionsPrint.PrintGroupFooter = false;
      colView.OptionsPrint.PrintHeader = false;
      colView.OptionsPrint.PrintHorzLines = false;
      colView.OptionsPrint.PrintVertLines = false;
      colView.OptionsView.ShowDetailButtons = false;
      colView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      colView.OptionsView.ShowGroupPanel = false;
      colView.OptionsView.ShowIndicator = false;
    // nameColumn
      nameColumn.Name = "nameColumn";
      nameColumn.OptionsColumn.AllowEdit = false;
      nameColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
      nameColumn.OptionsColumn.AllowIncrementalSearch = false;
      nameColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
      nameColumn.OptionsColumn.AllowMove = false;
      nameColumn.OptionsColumn.AllowSize = false;
      nameColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
      nameColumn.OptionsColumn.ReadOnly = true;
      nameColumn.OptionsColumn.ShowInCustomizationForm = false;
      nameColumn.Visible = true;
      nameColumn.VisibleIndex = 0;
    // typeColumn
      typeColumn.ColumnEdit = typesEdit;
      typeColumn.Name = "typeColumn";
      typeColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
      typeColumn.OptionsColumn.AllowIncrementalSearch = false;
      typeColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
      typeColumn.OptionsColumn.AllowMove = false;
      typeColumn.OptionsColumn.AllowSize = false;
      typeColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
      typeColumn.OptionsColumn.ShowInCustomizationForm = false;
      typeColumn.Visible = true;
      typeColumn.VisibleIndex = 1;
    // typesEdit
      typesEdit.AutoHeight = false;
      typesEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      typesEdit.Items.AddRange(new object[] {
                "String",
                "Integer",
                "Float",
                "Currency",
                "Date",
                "Time",
                "DateTime",
                "Boolean"});
      typesEdit.Name = "typesEdit";
      typesEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
      typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
    // tabControl
      tabControl.AllowDragReorder = false;
      tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
      tabControl.BoldSelectedPage = false;
      tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      tabControl.IDEPixelBorder = true;
      tabControl.Location = new System.Drawing.Point(8, 8);
      tabControl.Name = "tabControl";
      tabControl.OfficeDockSides = false;
      tabControl.SelectedIndex = 1;
      tabControl.ShowArrows = false;
      tabControl.ShowClose = false;
      tabControl.Size = new System.Drawing.Size(479, 252);
      tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
      tabControl.TabIndex = 14;
      tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                    fmtsTab,
                    colsTab});
      tabControl.TextTips = true;
    // tpFormats
      fmtsTab.Controls.AddRange(new System.Windows.Forms.Control[] {
                    edDate,
                    edTime,
                    lbInteger,
                    edDateTime,
                    edCurrency,
                    lbDateTime,
                    lbTime,
                    edFloat,
                    edInteger,
                    lbDate,
                    edBool,
                    lbCurrency,
                    lbBool,
                    lbFloat});
      fmtsTab.InactiveBackColor = System.Drawing.Color.Empty;
      fmtsTab.InactiveTextBackColor = System.Drawing.Color.Empty;
      fmtsTab.InactiveTextColor = System.Drawing.Color.Empty;
      fmtsTab.Location = new System.Drawing.Point(2, 25);
      fmtsTab.Name = "tpFormats";
      fmtsTab.SelectBackColor = System.Drawing.Color.Empty;
      fmtsTab.Selected = true;
      fmtsTab.SelectTextBackColor = System.Drawing.Color.Empty;
      fmtsTab.SelectTextColor = System.Drawing.Color.Empty;
      fmtsTab.Size = new System.Drawing.Size(475, 225);
      fmtsTab.TabIndex = 0;
      fmtsTab.Visible = false;
    // tpColumns
      colsTab.Controls.AddRange(new System.Windows.Forms.Control[] {
                    colTypesGrid});
      colsTab.InactiveBackColor = System.Drawing.Color.Empty;
      colsTab.InactiveTextBackColor = System.Drawing.Color.Empty;
      colsTab.InactiveTextColor = System.Drawing.Color.Empty;
      colsTab.Location = new System.Drawing.Point(2, 25);
      colsTab.Name = "tpColumns";
      colsTab.SelectBackColor = System.Drawing.Color.Empty;
      colsTab.SelectTextBackColor = System.Drawing.Color.Empty;
      colsTab.SelectTextColor = System.Drawing.Color.Empty;
      colsTab.Size = new System.Drawing.Size(475, 225);
      colsTab.TabIndex = 0;
      colsTab.Visible = false;
    // DataFormatsPage
      Controls.AddRange(new System.Windows.Forms.Control[] {
                    tabControl});
      DockPadding.All = 8;
      Location = new System.Drawing.Point(0, 72);
      Name = "DataFormatsPage";
      Size = new System.Drawing.Size(495, 268);
      ((System.ComponentModel.ISupportInitialize)(colTypesGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(colView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(typesEdit)).EndInit();
      tabControl.ResumeLayout(false);
      fmtsTab.ResumeLayout(false);
      colsTab.ResumeLayout(false);
      ResumeLayout(false);

    }
    private void InitLocalization() {
      lbDateTime.Text = ControlCaptions.bm();
      lbBool.Text = ControlCaptions.bp();
      lbFloat.Text = ControlCaptions.bl();
      lbCurrency.Text = ControlCaptions.bo();
      lbDate.Text = ControlCaptions.bn();
      lbTime.Text = ControlCaptions.bj();
      lbInteger.Text = ControlCaptions.bk();

      nameColumn.Caption = ControlCaptions.bi();
      typeColumn.Caption = ControlCaptions.bf();

      fmtsTab.Title = ControlCaptions.bg();
      colsTab.Title = ControlCaptions.bh();
    }
    protected virtual void OnCanContinueChanged(System.EventArgs e) {
      if (CanContinueChanged != null) CanContinueChanged(this, e);
    }
    protected virtual void OnImmediateChanges(System.EventArgs e) {
      if (ImmediateChanges != null) ImmediateChanges(this, e);
    }
  }
}
