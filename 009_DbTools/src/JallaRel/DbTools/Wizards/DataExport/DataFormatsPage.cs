/*
 * Provides a data-export wizard page with two tabs: one holds text boxes for the format strings of
 * seven value kinds, the other a grid that gives each visible export column one kind. The
 * constructor fills the FormatInfo fields from the current culture and copies their strings into
 * the text boxes. LoadState lists the export view's visible columns with a guessed kind, and
 * SaveState first copies the text boxes back into the FormatInfo fields, then applies each row's
 * chosen FormatInfo to the matching column's DisplayFormat. LoadFromXml fills only the text boxes,
 * while SaveToXml writes from the FormatInfo fields, so edits reach the XML only after
 * SavePageChanges has run.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
  using System;
  using System.Data;
  using System.Xml;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Globalization;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.XtraEditors.Repository;
  using DevExpress.Utils;
  using DevExpress.XtraGrid.Columns;
  using DevExpress.XtraGrid.Views.Base;
  using DevExpress.XtraGrid.Views.Grid;

  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.Data;
  using JallaRel.DbTools.Utils;
  using JallaRel.DbTools.CommonRes;

  public class DataFormatsPage : ScalableControl, IWizardPage
  {
    #region Controls

    private Label lbInteger;
    private TextBox edInteger;
    private Label lbFloat;
    private TextBox edFloat;
    private Label lbCurrency;
    private TextBox edCurrency;
    private Label lbDateTime;
    private TextBox edDateTime;
    private Label lbDate;
    private TextBox edDate;
    private Label lbTime;
    private TextBox edTime;
    private Label lbBool;
    private TextBox edBool;
    private DevExpress.XtraGrid.GridControl gcColTypes;
    private DevExpress.XtraGrid.Views.Grid.GridView colView;
    private DevExpress.XtraGrid.Columns.GridColumn nameColumn;
    private DevExpress.XtraGrid.Columns.GridColumn typeColumn;
    private RepositoryItemComboBox typesEdit;
    private Crownwood.DotNetMagic.Controls.TabPage tpFormats;
    private Crownwood.DotNetMagic.Controls.TabPage tpColumns;
    private Crownwood.DotNetMagic.Controls.TabControl tabControl;
    #endregion
    public event EventHandler CanContinueChanged;
    public event EventHandler ImmediateChanges;

    /// <summary>
    /// One FormatInfo per kind, shared by every column given that kind; stringFormat is never
    /// configured here and serves as the fallback for "String" and for any unknown kind name.
    /// </summary>
    private FormatInfo integerFormat = new FormatInfo();
    private FormatInfo floatFormat = new FormatInfo();
    private FormatInfo currencyFormat = new FormatInfo();
    private FormatInfo boolFormat = new FormatInfo();
    private FormatInfo dateFormat = new FormatInfo();
    private FormatInfo timeFormat = new FormatInfo();
    private FormatInfo dateTimeFormat = new FormatInfo();
    private FormatInfo stringFormat = new FormatInfo();

    /// <summary>
    /// InitializeComponent has to run first, because LocalizeLabels and LoadDataFormats write into
    /// the controls it creates.
    /// </summary>
    public DataFormatsPage()
    {
      InitializeComponent();
      LocalizeLabels();
      // Replaces the style set in the designer with one derived from the application's current
      // window style.
      tabControl.Style = JallaRel.DbTools.Utils.WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
      LoadDataFormats();
    }

    public string Caption
    {
      get { return ResourceStrings.DataFormatsPage(); }
    }

    public string Description
    {
      get { return ResourceStrings.DataFormatsPageHint(); }
    }

    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportDataFormatPage; }
    }

    /// <summary>
    /// The page never blocks the wizard; the format strings are not validated here.
    /// </summary>
    public bool CanContinue
    {
      get { return true; }
    }

    /// <summary>
    /// Does nothing unless the wizard is a DataExportWizard. The table's Name and Type columns are
    /// named with the localized strings, so the grid columns' FieldName must use the same strings
    /// to bind.
    /// </summary>
    public void LoadState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      DataTable table = new DataTable();
      table.Columns.Add(new DataColumn("id", typeof(int)));
      table.Columns.Add(new DataColumn(ResourceStrings.Name(), typeof(string)));
      table.Columns.Add(new DataColumn(ResourceStrings.Type(), typeof(string)));

      gcColTypes.DataSource = table;

      nameColumn.FieldName = ResourceStrings.Name();
      typeColumn.FieldName = ResourceStrings.Type();

      // Columns with VisibleIndex -1 are skipped; "id" keeps AbsoluteIndex so SaveState can find
      // the same column again by index.
      foreach (GridColumn column in exportWizard.ExportView.Columns)
        if (column.VisibleIndex > -1)
          table.LoadDataRow(new object[] {
            column.AbsoluteIndex, column.Caption, GetTypeFormat(column)}, true);
    }

    public void SaveState(IWizard wizard)
    {
      // Runs before the type check, so the FormatInfo fields pick up the text box edits even when
      // the wizard is not a DataExportWizard.
      SavePageChanges();
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      DataTable table = gcColTypes.DataSource as DataTable;

      // View row i is read as table row i; the view's options turn off user sorting, grouping and
      // filtering, which keeps the two orders the same.
      for (int i = 0; i < colView.RowCount; i++)
      {
        int id = (int)table.Rows[i]["id"];
        string type = (string)table.Rows[i][ResourceStrings.Type()];
        // For example, a row set to "Currency" gets currencyFormat's type, format object and
        // string, and a row left at "String" gets stringFormat.
        FormatInfo info = GetTypeFormat(type);
        exportWizard.ExportView.Columns[id].DisplayFormat.FormatType = info.FormatType;
        exportWizard.ExportView.Columns[id].DisplayFormat.Format = info.Format;
        exportWizard.ExportView.Columns[id].DisplayFormat.FormatString = info.FormatString;
      }
    }

    /// <summary>
    /// Expects the next node to be the DataFormats element and stops at the first EndElement.
    /// SaveToXml writes each format element with attributes only, so XmlTextWriter closes it inline
    /// and the first EndElement is the closing DataFormats tag.
    /// </summary>
    public void LoadFromXml(XmlTextReader reader)
    {
      if (!reader.Read() || reader.Name != "DataFormats")
        throw new ArgumentException("Second subitem of the Root must be 'DataFormats'");

      while (reader.Read())
      {
        switch (reader.Name)
        {
          case "IntegerFormat":
            // Only the text box changes; integerFormat is updated later by SavePageChanges.
            edInteger.Text = reader.GetAttribute("format");
            break;

          case "FloatFormat":
            edFloat.Text = reader.GetAttribute("format");
            break;

          case "CurrencyFormat":
            edCurrency.Text = reader.GetAttribute("format");
            break;

          case "BooleanFormat":
            edBool.Text = reader.GetAttribute("format");
            break;

          case "DateFormat":
            edDate.Text = reader.GetAttribute("format");
            break;

          case "TimeFormat":
            edTime.Text = reader.GetAttribute("format");
            break;

          case "DateTimeFormat":
            edDateTime.Text = reader.GetAttribute("format");
            break;
        }

        if (reader.NodeType == XmlNodeType.EndElement)
          break;
      }
    }

    /// <summary>
    /// Writes the FormatInfo fields, not the text boxes, so unsaved text box edits are not
    /// included.
    /// </summary>
    public void SaveToXml(XmlTextWriter writer)
    {
      writer.WriteStartElement("DataFormats");

      writer.WriteStartElement("IntegerFormat");
      writer.WriteAttributeString("format", integerFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("FloatFormat");
      writer.WriteAttributeString("format", floatFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("CurrencyFormat");
      writer.WriteAttributeString("format", currencyFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("BooleanFormat");
      writer.WriteAttributeString("format", boolFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("DateFormat");
      writer.WriteAttributeString("format", dateFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("TimeFormat");
      writer.WriteAttributeString("format", timeFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteStartElement("DateTimeFormat");
      writer.WriteAttributeString("format", dateTimeFormat.FormatString);
      writer.WriteEndElement();

      writer.WriteEndElement();

      writer.Flush();
    }

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
        CanContinueChanged(this, e);
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
        ImmediateChanges(this, e);
    }

    /// <summary>
    /// Builds the defaults for each kind from the current culture and copies them into the text
    /// boxes.
    /// </summary>
    private void LoadDataFormats()
    {
      integerFormat.FormatType = FormatType.Numeric;
      integerFormat.FormatString = "# ##0";
      floatFormat.FormatType = FormatType.Numeric;
      floatFormat.FormatString = "# ##0.0##";
      currencyFormat.FormatType = FormatType.Numeric;
      currencyFormat.FormatString = "# ##0.00";

      // Places the culture's currency symbol by CurrencyPositivePattern: 0 before, 1 after, 2
      // before with a space, 3 after with a space. For example, with symbol € and pattern 3 the
      // result is "# ##0.00 €". Any other value leaves the string without a symbol.
      switch (NumberFormatInfo.CurrentInfo.CurrencyPositivePattern)
      {
        case 0:
          currencyFormat.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + currencyFormat.FormatString;
          break;

        case 1:
          currencyFormat.FormatString = currencyFormat.FormatString + NumberFormatInfo.CurrentInfo.CurrencySymbol;
          break;

        case 2:
          currencyFormat.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + " " + currencyFormat.FormatString;
          break;

        case 3:
          currencyFormat.FormatString = currencyFormat.FormatString + " " + NumberFormatInfo.CurrentInfo.CurrencySymbol;
          break;
      }

      // Booleans use a Custom format that pairs a BoolFormatInfo object with the string "1;0".
      boolFormat.FormatType = FormatType.Custom;
      boolFormat.Format = new BoolFormatInfo();
      boolFormat.FormatString = "1;0";

      // The Date, Time and DateTime defaults are the culture's short date, short time and full
      // date/time patterns.
      dateFormat.FormatType = FormatType.DateTime;
      dateFormat.FormatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
      timeFormat.FormatType = FormatType.DateTime;
      timeFormat.FormatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
      dateTimeFormat.FormatType = FormatType.DateTime;
      dateTimeFormat.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

      edInteger.Text = integerFormat.FormatString;
      edFloat.Text = floatFormat.FormatString;
      edCurrency.Text = currencyFormat.FormatString;
      edBool.Text = boolFormat.FormatString;
      edDate.Text = dateFormat.FormatString;
      edTime.Text = timeFormat.FormatString;
      edDateTime.Text = dateTimeFormat.FormatString;
    }

    /// <summary>
    /// Compares the column's current format string with each kind in a fixed order, and the first
    /// match wins. If the user makes Date and DateTime the same string, a column with that string
    /// shows as Date. If nothing matches, the kind is guessed from the column's type.
    /// </summary>
    private string GetTypeFormat(GridColumn column)
    {
      if (column.DisplayFormat.FormatString == integerFormat.FormatString)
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

      return GetTypeFormat(column.ColumnType);
    }

    /// <summary>
    /// The order matters: bool, float and double are primitive, so they must be tested before
    /// IsPrimitive. decimal is not primitive and needs its own test. Types such as char, byte or
    /// long become "Integer", DateTime never maps to Date or Time, and any other type becomes
    /// "String".
    /// </summary>
    private string GetTypeFormat(Type colType)
    {
      if (colType == typeof(bool))
        return "Boolean";
      if (colType == typeof(float) || colType == typeof(double) || colType == typeof(decimal))
        return "Float";
      if (colType.IsPrimitive)
        return "Integer";
      if (colType == typeof(DateTime))
        return "DateTime";

      return "String";
    }

    /// <summary>
    /// The names match the items of the typesEdit combo. "String" and any name not listed return
    /// stringFormat.
    /// </summary>
    private FormatInfo GetTypeFormat(string typeName)
    {
      switch (typeName)
      {
        case "Integer":
          return integerFormat;
        case "Float":
          return floatFormat;
        case "Currency":
          return currencyFormat;
        case "Boolean":
          return boolFormat;
        case "Date":
          return dateFormat;
        case "Time":
          return timeFormat;
        case "DateTime":
          return dateTimeFormat;
      }

      return stringFormat;
    }

    /// <summary>
    /// Copies only the format strings. FormatType and the Format object set in LoadDataFormats stay
    /// as they are.
    /// </summary>
    private void SavePageChanges()
    {
      integerFormat.FormatString = edInteger.Text;
      floatFormat.FormatString = edFloat.Text;
      currencyFormat.FormatString = edCurrency.Text;
      boolFormat.FormatString = edBool.Text;
      dateFormat.FormatString = edDate.Text;
      timeFormat.FormatString = edTime.Text;
      dateTimeFormat.FormatString = edDateTime.Text;
    }

    #region Component Designer generated code

    /// <summary>
    /// The typesEdit combo offers eight kind names, and HideTextEditor limits the choice to that
    /// list. tpFormats holds the text boxes and tpColumns holds the grid.
    /// </summary>
    private void InitializeComponent()
    {
      edBool = new TextBox();
      edDateTime = new TextBox();
      edTime = new TextBox();
      edDate = new TextBox();
      edCurrency = new TextBox();
      edFloat = new TextBox();
      edInteger = new TextBox();
      lbDateTime = new Label();
      lbBool = new Label();
      lbFloat = new Label();
      lbCurrency = new Label();
      lbDate = new Label();
      lbTime = new Label();
      lbInteger = new Label();
      gcColTypes = new DevExpress.XtraGrid.GridControl();
      colView = new DevExpress.XtraGrid.Views.Grid.GridView();
      nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
      typeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
      typesEdit = new RepositoryItemComboBox();
      tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
      tpFormats = new Crownwood.DotNetMagic.Controls.TabPage();
      tpColumns = new Crownwood.DotNetMagic.Controls.TabPage();
      ((ISupportInitialize)gcColTypes).BeginInit();
      ((ISupportInitialize)colView).BeginInit();
      ((ISupportInitialize)typesEdit).BeginInit();
      tabControl.SuspendLayout();
      tpFormats.SuspendLayout();
      tpColumns.SuspendLayout();
      SuspendLayout();
      //
      // lbInteger
      //
      lbInteger.AutoSize = true;
      lbInteger.FlatStyle = FlatStyle.System;
      lbInteger.Location = new Point(24, 16);
      lbInteger.Name = "lbInteger";
      lbInteger.TabIndex = 1;
      //
      // edInteger
      //
      edInteger.Location = new Point(24, 34);
      edInteger.Name = "edInteger";
      edInteger.Size = new Size(145, 21);
      edInteger.TabIndex = 2;
      edInteger.Text = "";
      //
      // lbDate
      //
      lbDate.AutoSize = true;
      lbDate.FlatStyle = FlatStyle.System;
      lbDate.Location = new Point(258, 16);
      lbDate.Name = "lbDate";
      lbDate.TabIndex = 9;
      //
      // edDate
      //
      edDate.Location = new Point(258, 34);
      edDate.Name = "edDate";
      edDate.Size = new Size(145, 21);
      edDate.TabIndex = 10;
      edDate.Text = "";
      //
      // lbFloat
      //
      lbFloat.AutoSize = true;
      lbFloat.FlatStyle = FlatStyle.System;
      lbFloat.Location = new Point(24, 64);
      lbFloat.Name = "lbFloat";
      lbFloat.TabIndex = 3;
      //
      // edFloat
      //
      edFloat.Location = new Point(24, 82);
      edFloat.Name = "edFloat";
      edFloat.Size = new Size(145, 21);
      edFloat.TabIndex = 4;
      edFloat.Text = "";
      //
      // lbTime
      //
      lbTime.AutoSize = true;
      lbTime.FlatStyle = FlatStyle.System;
      lbTime.Location = new Point(258, 64);
      lbTime.Name = "lbTime";
      lbTime.TabIndex = 11;
      //
      // edTime
      //
      edTime.Location = new Point(258, 82);
      edTime.Name = "edTime";
      edTime.Size = new Size(145, 21);
      edTime.TabIndex = 12;
      edTime.Text = "";
      //
      // lbCurrency
      //
      lbCurrency.AutoSize = true;
      lbCurrency.FlatStyle = FlatStyle.System;
      lbCurrency.Location = new Point(24, 112);
      lbCurrency.Name = "lbCurrency";
      lbCurrency.TabIndex = 5;
      //
      // edCurrency
      //
      edCurrency.Location = new Point(24, 130);
      edCurrency.Name = "edCurrency";
      edCurrency.Size = new Size(145, 21);
      edCurrency.TabIndex = 6;
      edCurrency.Text = "";
      //
      // lbBool
      //
      lbBool.AutoSize = true;
      lbBool.FlatStyle = FlatStyle.System;
      lbBool.Location = new Point(258, 112);
      lbBool.Name = "lbBool";
      lbBool.TabIndex = 13;
      //
      // edBool
      //
      edBool.Location = new Point(258, 130);
      edBool.Name = "edBool";
      edBool.Size = new Size(145, 21);
      edBool.TabIndex = 14;
      edBool.Text = "";
      //
      // lbDateTime
      //
      lbDateTime.AutoSize = true;
      lbDateTime.FlatStyle = FlatStyle.System;
      lbDateTime.Location = new Point(24, 160);
      lbDateTime.Name = "lbDateTime";
      lbDateTime.TabIndex = 7;
      //
      // edDateTime
      //
      edDateTime.Location = new Point(24, 178);
      edDateTime.Name = "edDateTime";
      edDateTime.Size = new Size(379, 21);
      edDateTime.TabIndex = 8;
      edDateTime.Text = "";
      //
      // gcColTypes
      //
      gcColTypes.Dock = DockStyle.Fill;
      gcColTypes.MainView = colView;
      gcColTypes.Name = "gcColTypes";
      gcColTypes.RepositoryItems.AddRange(new RepositoryItem[] {
        typesEdit});
      gcColTypes.Size = new Size(475, 225);
      gcColTypes.TabIndex = 1;
      gcColTypes.ViewCollection.AddRange(new BaseView[] {
        colView});
      //
      // colView
      //
      colView.BorderStyle = BorderStyles.NoBorder;
      colView.Columns.AddRange(new GridColumn[] {
        nameColumn,
        typeColumn});
      colView.GridControl = gcColTypes;
      colView.Name = "colView";
      colView.OptionsBehavior.AutoUpdateTotalSummary = false;
      colView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
      colView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseUp;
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
      colView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
      colView.OptionsView.ShowGroupPanel = false;
      colView.OptionsView.ShowIndicator = false;
      //
      // nameColumn
      //
      nameColumn.Name = "nameColumn";
      nameColumn.OptionsColumn.AllowEdit = false;
      nameColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
      nameColumn.OptionsColumn.AllowIncrementalSearch = false;
      nameColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
      nameColumn.OptionsColumn.AllowMove = false;
      nameColumn.OptionsColumn.AllowSize = false;
      nameColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
      nameColumn.OptionsColumn.ReadOnly = true;
      nameColumn.OptionsColumn.ShowInCustomizationForm = false;
      nameColumn.Visible = true;
      nameColumn.VisibleIndex = 0;
      //
      // typeColumn
      //
      typeColumn.ColumnEdit = typesEdit;
      typeColumn.Name = "typeColumn";
      typeColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
      typeColumn.OptionsColumn.AllowIncrementalSearch = false;
      typeColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
      typeColumn.OptionsColumn.AllowMove = false;
      typeColumn.OptionsColumn.AllowSize = false;
      typeColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
      typeColumn.OptionsColumn.ShowInCustomizationForm = false;
      typeColumn.Visible = true;
      typeColumn.VisibleIndex = 1;
      //
      // typesEdit
      //
      typesEdit.AutoHeight = false;
      typesEdit.Buttons.AddRange(new EditorButton[] {
        new EditorButton(ButtonPredefines.Combo)});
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
      typesEdit.ShowDropDown = ShowDropDown.DoubleClick;
      typesEdit.TextEditStyle = TextEditStyles.HideTextEditor;
      //
      // tabControl
      //
      tabControl.AllowDragReorder = false;
      tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
      tabControl.BoldSelectedPage = false;
      tabControl.Dock = DockStyle.Fill;
      tabControl.IDEPixelBorder = true;
      tabControl.Location = new Point(8, 8);
      tabControl.Name = "tabControl";
      tabControl.OfficeDockSides = false;
      tabControl.SelectedIndex = 1;
      tabControl.ShowArrows = false;
      tabControl.ShowClose = false;
      tabControl.Size = new Size(479, 252);
      tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
      tabControl.TabIndex = 14;
      tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
        tpFormats,
        tpColumns});
      tabControl.TextTips = true;
      //
      // tpFormats
      //
      tpFormats.Controls.AddRange(new Control[] {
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
      tpFormats.InactiveBackColor = Color.Empty;
      tpFormats.InactiveTextBackColor = Color.Empty;
      tpFormats.InactiveTextColor = Color.Empty;
      tpFormats.Location = new Point(2, 25);
      tpFormats.Name = "tpFormats";
      tpFormats.SelectBackColor = Color.Empty;
      tpFormats.Selected = true;
      tpFormats.SelectTextBackColor = Color.Empty;
      tpFormats.SelectTextColor = Color.Empty;
      tpFormats.Size = new Size(475, 225);
      tpFormats.TabIndex = 0;
      tpFormats.Visible = false;
      //
      // tpColumns
      //
      tpColumns.Controls.AddRange(new Control[] {
        gcColTypes});
      tpColumns.InactiveBackColor = Color.Empty;
      tpColumns.InactiveTextBackColor = Color.Empty;
      tpColumns.InactiveTextColor = Color.Empty;
      tpColumns.Location = new Point(2, 25);
      tpColumns.Name = "tpColumns";
      tpColumns.SelectBackColor = Color.Empty;
      tpColumns.SelectTextBackColor = Color.Empty;
      tpColumns.SelectTextColor = Color.Empty;
      tpColumns.Size = new Size(475, 225);
      tpColumns.TabIndex = 0;
      tpColumns.Visible = false;
      //
      // DataFormatsPage
      //
      Controls.AddRange(new Control[] {
        tabControl});
      DockPadding.All = 8;
      Location = new Point(0, 72);
      Name = "DataFormatsPage";
      Size = new Size(495, 268);
      ((ISupportInitialize)gcColTypes).EndInit();
      ((ISupportInitialize)colView).EndInit();
      ((ISupportInitialize)typesEdit).EndInit();
      tabControl.ResumeLayout(false);
      tpFormats.ResumeLayout(false);
      tpColumns.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion

    #region Localization

    /// <summary>
    /// Sets the visible captions. The grid's data binding uses ResourceStrings names set in
    /// LoadState, not these captions.
    /// </summary>
    private void LocalizeLabels()
    {
      lbDateTime.Text = ControlTexts.DateTimeFormat();
      lbBool.Text = ControlTexts.BooleanFormat();
      lbFloat.Text = ControlTexts.FloatFormat();
      lbCurrency.Text = ControlTexts.CurrencyFormat();
      lbDate.Text = ControlTexts.DateFormat();
      lbTime.Text = ControlTexts.TimeFormat();
      lbInteger.Text = ControlTexts.IntegerFormat();

      nameColumn.Caption = ControlTexts.Name();
      typeColumn.Caption = ControlTexts.Type();
      tpFormats.Title = ControlTexts.RecordData();
      tpColumns.Title = ControlTexts.DataFormats();
    }

    #endregion
  }
}
