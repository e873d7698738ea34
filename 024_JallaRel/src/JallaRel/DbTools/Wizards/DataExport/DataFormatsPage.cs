/*
 * Builds a data-export wizard page where the user edits one format string for each value kind
 * (integer, float, currency, boolean, date, time, date-time) and picks a kind for each visible
 * column of the export grid view. The constructor seeds shared FormatInfo objects from the current
 * culture and copies their strings into the text boxes. LoadState fills the Columns tab with a
 * kind guessed for each column. SaveState first copies the text boxes back into the FormatInfo
 * objects, then applies the chosen FormatInfo to each column's DisplayFormat. SaveToXml writes the
 * FormatInfo strings, while LoadFromXml writes only into the text boxes, so loaded strings reach
 * the FormatInfo objects at the next SaveState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using JallaRel.DbTools.DbObjects;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;
using System.Globalization;
using System.Xml;
using System.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.Utils;
using Crownwood.DotNetMagic.Controls;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class DataFormatsPage : ScalableControl, IWizardPage
	{
        private Label lbTime;
        private Label lbCurrency;
        private Label lbDateTime;
        private Label lbFloat;
        private Label lbInteger;
        private Label lbDate;
        private Label lbBool;
        private TextBox edTime;
        private TextBox edCurrency;
        private TextBox edDateTime;
        private TextBox edFloat;
        private TextBox edInteger;
        private TextBox edDate;
        private TextBox edBool;
        private DevExpress.XtraGrid.GridControl gcColTypes;
        private DevExpress.XtraGrid.Views.Grid.GridView colView;
        private GridColumn nameColumn;
        private GridColumn typeColumn;
        private RepositoryItemComboBox typesEdit;
        private Crownwood.DotNetMagic.Controls.TabPage tpFormats;
        private Crownwood.DotNetMagic.Controls.TabPage tpColumns;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl;

		public event EventHandler CanContinueChanged;

		public DataFormatsPage()
		{
			InitializeComponent();
            InitializeLanguage();
			tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
			// Must follow InitializeComponent because it writes into the text boxes created there.
			InitFormatInfos();
        }

        private FormatInfo FormatInfoInteger = new FormatInfo();
        private FormatInfo FormatInfoFloat = new FormatInfo();
        private FormatInfo FormatInfoCurrency = new FormatInfo();
        private FormatInfo FormatInfoBoolean = new FormatInfo();
        private FormatInfo FormatInfoDate = new FormatInfo();
        private FormatInfo FormatInfoTime = new FormatInfo();
        private FormatInfo FormatInfoDateTime = new FormatInfo();
        /// <summary>
        /// FormatInfoDefault is never configured here; GetFormatInfo hands it out for "String" and
        /// any unknown kind, so such columns get a freshly constructed FormatInfo's settings.
        /// </summary>
        private FormatInfo FormatInfoDefault = new FormatInfo();

		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return Loc.ExportFormatPageCaption;
			}
		}

		public string Description
		{
			get
			{
				return Loc.ExportFormatPageDescr;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ExportDataFormatPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				// The page never blocks the wizard, so nothing here raises CanContinueChanged.
				return true;
			}
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard dataExportWizard = wizard as DataExportWizard;
			if (dataExportWizard == null)
				return;

			// The name and type columns are keyed by localized captions, so the grid columns'
			// FieldName must be set to the same strings, as the next lines do.
			DataTable colsSrc = new DataTable();
			colsSrc.Columns.Add(new DataColumn("id", typeof(int)));
			colsSrc.Columns.Add(new DataColumn(Loc.ExportFormatPageColName, typeof(string)));
			colsSrc.Columns.Add(new DataColumn(Loc.ExportFormatPageColType, typeof(string)));
			gcColTypes.DataSource = colsSrc;
			nameColumn.FieldName = Loc.ExportFormatPageColName;
			typeColumn.FieldName = Loc.ExportFormatPageColType;

			foreach (GridColumn col in dataExportWizard.ExportView.Columns)
			{
                // Hidden columns (VisibleIndex -1) get no row, so SaveState leaves their display
                // formats untouched.
                if (col.VisibleIndex > -1)
                {
                    // The "id" cell stores AbsoluteIndex, which SaveState later uses to index
                    // ExportView.Columns.
                    colsSrc.LoadDataRow(new object[] { col.AbsoluteIndex, col.Caption, GetColTypeString(col) }, true);
                }
			}
		}

		public void SaveState(IWizard wizard)
		{
            // Runs first so the shared FormatInfo objects hold the user's edited strings before
            // they are copied onto columns.
            SaveFromUI();

			DataExportWizard dataExportWizard = wizard as DataExportWizard;
			if (dataExportWizard == null)
				return;

			DataTable colsSrc = gcColTypes.DataSource as DataTable;
	
			// Grid row i is read as table row i; sorting, grouping and filtering are switched off
			// in the designer, which keeps the two orders the same.
			for (int rowIndex = 0; rowIndex < colView.RowCount; rowIndex++ )
			{
				int colID = (int)colsSrc.Rows[rowIndex]["id"];
				string colTypeString = (string)colsSrc.Rows[rowIndex][Loc.ExportFormatPageColType];

                // The shared instance is applied to every column of that kind, including its
                // Format object, e.g. the BoolFormatInfo for "Boolean".
                FormatInfo formatInfo = GetFormatInfo(colTypeString);
				dataExportWizard.ExportView.Columns[colID].DisplayFormat.FormatType = formatInfo.FormatType;
				dataExportWizard.ExportView.Columns[colID].DisplayFormat.Format = formatInfo.Format;
				dataExportWizard.ExportView.Columns[colID].DisplayFormat.FormatString = formatInfo.FormatString;
			}
		}

        public void LoadFromXml(XmlTextReader reader)
        {
            // The first Read must land on the DataFormats element, otherwise the method throws.
            if (reader.Read() == false || reader.Name != "DataFormats")
            {
                throw new ArgumentException("Second subitem of the Root must be 'DataFormats'");
            }

            do
            {
                // Nodes with other names, such as whitespace or the DataFormats start tag, fall
                // through unchanged.
                switch (reader.Name)
                {
                    case "IntegerFormat":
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

                // The child elements written by SaveToXml carry only attributes, so the first
                // EndElement met is the DataFormats close tag; the reader is left positioned on
                // it.
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
            } while (reader.Read());
        }

        public void SaveToXml(XmlTextWriter writer)
        {
            // Writes the FormatInfo strings, not the current text box text, so edits appear here
            // only after SaveFromUI has run via SaveState.
            writer.WriteStartElement("DataFormats");

            writer.WriteStartElement("IntegerFormat");
            writer.WriteAttributeString("format", FormatInfoInteger.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("FloatFormat");
            writer.WriteAttributeString("format", FormatInfoFloat.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("CurrencyFormat");
            writer.WriteAttributeString("format", FormatInfoCurrency.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("BooleanFormat");
            writer.WriteAttributeString("format", FormatInfoBoolean.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("DateFormat");
            writer.WriteAttributeString("format", FormatInfoDate.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("TimeFormat");
            writer.WriteAttributeString("format", FormatInfoTime.FormatString);
            writer.WriteEndElement();

            writer.WriteStartElement("DateTimeFormat");
            writer.WriteAttributeString("format", FormatInfoDateTime.FormatString);
            writer.WriteEndElement();

            // Closes DataFormats; the element order matches the names LoadFromXml switches on.
            writer.WriteEndElement();
            writer.Flush();
        }

		#endregion

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}


		public event EventHandler ImmediateChanges;

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

        void InitFormatInfos()
        {
            FormatInfoInteger.FormatType = FormatType.Numeric;
            // The space is a literal character inside a .NET custom numeric format, placed between
            // the digit placeholders.
            FormatInfoInteger.FormatString = "# ##0";

            FormatInfoFloat.FormatType = FormatType.Numeric;
            FormatInfoFloat.FormatString = "# ##0.0##";

            FormatInfoCurrency.FormatType = FormatType.Numeric;
            FormatInfoCurrency.FormatString = "# ##0.00";
            // Places the culture's currency symbol as a literal around the number. For example,
            // with symbol "€" and pattern 3 the string becomes "# ##0.00 €", and with pattern 0 it
            // becomes "€# ##0.00".
            switch (NumberFormatInfo.CurrentInfo.CurrencyPositivePattern)
            {
                case 0:
                   FormatInfoCurrency.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + FormatInfoCurrency.FormatString;
                   break;
                case 1:
                   FormatInfoCurrency.FormatString += NumberFormatInfo.CurrentInfo.CurrencySymbol;
                   break;
                case 2:
                   FormatInfoCurrency.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + " " + FormatInfoCurrency.FormatString;
                   break;
                case 3:
                    FormatInfoCurrency.FormatString += " " + NumberFormatInfo.CurrentInfo.CurrencySymbol;
                    break;
            }

            FormatInfoBoolean.FormatType = FormatType.Custom;
            FormatInfoBoolean.Format = new BoolFormatInfo();
            // Custom format type paired with a BoolFormatInfo provider and the format string
            // "1;0".
            FormatInfoBoolean.FormatString = "1;0";

            FormatInfoDate.FormatType = FormatType.DateTime;
            // Date and time patterns are taken from the culture current at construction time.
            FormatInfoDate.FormatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

            FormatInfoTime.FormatType = FormatType.DateTime;
            FormatInfoTime.FormatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;

            FormatInfoDateTime.FormatType = FormatType.DateTime;
            FormatInfoDateTime.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

            // The text boxes start as copies of the defaults; SaveFromUI later copies them back.
            edInteger.Text = FormatInfoInteger.FormatString;
            edFloat.Text = FormatInfoFloat.FormatString;
            edCurrency.Text = FormatInfoCurrency.FormatString;
            edBool.Text = FormatInfoBoolean.FormatString;
            edDate.Text = FormatInfoDate.FormatString;
            edTime.Text = FormatInfoTime.FormatString;
            edDateTime.Text = FormatInfoDateTime.FormatString;
        }

	    string GetColTypeString(GridColumn col)
		{
			// Checks run in a fixed order and the first match wins. If the user gives Integer and
			// Float the same string, every matching column shows as "Integer".
			if (col.DisplayFormat.FormatString == FormatInfoInteger.FormatString)
				return "Integer";
			if (col.DisplayFormat.FormatString == FormatInfoFloat.FormatString)
				return "Float";
			if (col.DisplayFormat.FormatString == FormatInfoCurrency.FormatString)
				return "Currency";
            if (col.DisplayFormat.FormatString == FormatInfoDate.FormatString)
				return "Date";
            if (col.DisplayFormat.FormatString == FormatInfoTime.FormatString)
				return "Time";
            if (col.DisplayFormat.FormatString == FormatInfoDateTime.FormatString)
				return "DateTime";
            if (col.DisplayFormat.FormatString == FormatInfoBoolean.FormatString)
				return "Boolean";
			// A column whose string matches no kind is classified by its data type instead.
			return GetColTypeString(col.ColumnType);
		}

		string GetColTypeString(Type type)
		{
			// Must precede the IsPrimitive test because bool is a primitive type.
			if (type == typeof(bool))
				return "Boolean";
			// float and double are primitive too, so they are caught before the Integer branch;
			// decimal is not primitive and is listed explicitly.
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				return "Float";
			// Any other primitive, including char, maps to "Integer".
			if (type.IsPrimitive)
				return "Integer";
			// DateTime columns always become "DateTime", never "Date" or "Time".
			if (type == typeof(DateTime))
				return "DateTime";
			return "String";
        }

        /// <summary>
        /// Returns the shared field instances, not copies, so callers see later SaveFromUI changes.
        /// </summary>
        FormatInfo GetFormatInfo(string typeString)
        {
            switch (typeString)
            {
                case "Integer":
                    return FormatInfoInteger;
                case "Float":
                    return FormatInfoFloat;
                case "Currency":
                    return FormatInfoCurrency;
                case "Boolean":
                    return FormatInfoBoolean;
                case "Date":
                    return FormatInfoDate;
                case "Time":
                    return FormatInfoTime;
                case "DateTime":
                    return FormatInfoDateTime;
                default:
                    return FormatInfoDefault;
            }
        }

        void SaveFromUI()
        {
            // Copies the text as typed, with no validation; an empty box yields an empty format
            // string.
            FormatInfoInteger.FormatString = edInteger.Text;
            FormatInfoFloat.FormatString = edFloat.Text;
            FormatInfoCurrency.FormatString = edCurrency.Text;
            FormatInfoBoolean.FormatString = edBool.Text;
            FormatInfoDate.FormatString = edDate.Text;
            FormatInfoTime.FormatString = edTime.Text;
            FormatInfoDateTime.FormatString = edDateTime.Text;
        }

        /// <summary>
        /// Designer layout: the Formats tab holds the label and text-box pairs, and the Columns tab
        /// holds the grid. typesEdit offers exactly the kind strings GetFormatInfo recognizes plus
        /// "String", and text editing is disabled, so the type cell can only take those values.
        /// </summary>
        private void InitializeComponent()
        {
            this.edBool = new System.Windows.Forms.TextBox();
            this.edDateTime = new System.Windows.Forms.TextBox();
            this.edTime = new System.Windows.Forms.TextBox();
            this.edDate = new System.Windows.Forms.TextBox();
            this.edCurrency = new System.Windows.Forms.TextBox();
            this.edFloat = new System.Windows.Forms.TextBox();
            this.edInteger = new System.Windows.Forms.TextBox();
            this.lbDateTime = new System.Windows.Forms.Label();
            this.lbCurrency = new System.Windows.Forms.Label();
            this.lbFloat = new System.Windows.Forms.Label();
            this.lbTime = new System.Windows.Forms.Label();
            this.lbBool = new System.Windows.Forms.Label();
            this.lbDate = new System.Windows.Forms.Label();
            this.lbInteger = new System.Windows.Forms.Label();
            this.gcColTypes = new DevExpress.XtraGrid.GridControl();
            this.colView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.typeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.typesEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tpFormats = new Crownwood.DotNetMagic.Controls.TabPage();
            this.tpColumns = new Crownwood.DotNetMagic.Controls.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.gcColTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.typesEdit)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpFormats.SuspendLayout();
            this.tpColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // edBool
            // 
            this.edBool.Location = new System.Drawing.Point(258, 130);
            this.edBool.Name = "edBool";
            this.edBool.Size = new System.Drawing.Size(145, 21);
            this.edBool.TabIndex = 14;
            this.edBool.Text = "";
            // 
            // edDateTime
            // 
            this.edDateTime.Location = new System.Drawing.Point(24, 178);
            this.edDateTime.Name = "edDateTime";
            this.edDateTime.Size = new System.Drawing.Size(379, 21);
            this.edDateTime.TabIndex = 8;
            this.edDateTime.Text = "";
            // 
            // edTime
            // 
            this.edTime.Location = new System.Drawing.Point(258, 82);
            this.edTime.Name = "edTime";
            this.edTime.Size = new System.Drawing.Size(145, 21);
            this.edTime.TabIndex = 12;
            this.edTime.Text = "";
            // 
            // edDate
            // 
            this.edDate.Location = new System.Drawing.Point(258, 34);
            this.edDate.Name = "edDate";
            this.edDate.Size = new System.Drawing.Size(145, 21);
            this.edDate.TabIndex = 10;
            this.edDate.Text = "";
            // 
            // edCurrency
            // 
            this.edCurrency.Location = new System.Drawing.Point(24, 130);
            this.edCurrency.Name = "edCurrency";
            this.edCurrency.Size = new System.Drawing.Size(145, 21);
            this.edCurrency.TabIndex = 6;
            this.edCurrency.Text = "";
            // 
            // edFloat
            // 
            this.edFloat.Location = new System.Drawing.Point(24, 82);
            this.edFloat.Name = "edFloat";
            this.edFloat.Size = new System.Drawing.Size(145, 21);
            this.edFloat.TabIndex = 4;
            this.edFloat.Text = "";
            // 
            // edInteger
            // 
            this.edInteger.Location = new System.Drawing.Point(24, 34);
            this.edInteger.Name = "edInteger";
            this.edInteger.Size = new System.Drawing.Size(145, 21);
            this.edInteger.TabIndex = 2;
            this.edInteger.Text = "";
            // 
            // lbDateTime
            // 
            this.lbDateTime.AutoSize = true;
            this.lbDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDateTime.Location = new System.Drawing.Point(24, 160);
            this.lbDateTime.Name = "lbDateTime";
            this.lbDateTime.TabIndex = 7;
            // 
            // lbCurrency
            // 
            this.lbCurrency.AutoSize = true;
            this.lbCurrency.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbCurrency.Location = new System.Drawing.Point(24, 112);
            this.lbCurrency.Name = "lbCurrency";
            this.lbCurrency.TabIndex = 5;
            // 
            // lbFloat
            // 
            this.lbFloat.AutoSize = true;
            this.lbFloat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbFloat.Location = new System.Drawing.Point(24, 64);
            this.lbFloat.Name = "lbFloat";
            this.lbFloat.TabIndex = 3;
            // 
            // lbTime
            // 
            this.lbTime.AutoSize = true;
            this.lbTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbTime.Location = new System.Drawing.Point(258, 64);
            this.lbTime.Name = "lbTime";
            this.lbTime.TabIndex = 11;
            // 
            // lbBool
            // 
            this.lbBool.AutoSize = true;
            this.lbBool.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbBool.Location = new System.Drawing.Point(258, 112);
            this.lbBool.Name = "lbBool";
            this.lbBool.TabIndex = 13;
            // 
            // lbDate
            // 
            this.lbDate.AutoSize = true;
            this.lbDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDate.Location = new System.Drawing.Point(258, 16);
            this.lbDate.Name = "lbDate";
            this.lbDate.TabIndex = 9;
            // 
            // lbInteger
            // 
            this.lbInteger.AutoSize = true;
            this.lbInteger.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbInteger.Location = new System.Drawing.Point(24, 16);
            this.lbInteger.Name = "lbInteger";
            this.lbInteger.TabIndex = 1;
            // 
            // gcColTypes
            // 
            this.gcColTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcColTypes.MainView = this.colView;
            this.gcColTypes.Name = "gcColTypes";
            this.gcColTypes.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.typesEdit});
            this.gcColTypes.Size = new System.Drawing.Size(475, 225);
            this.gcColTypes.TabIndex = 1;
            this.gcColTypes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.colView});
            // 
            // colView
            // 
            this.colView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.colView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.nameColumn,
            this.typeColumn});
            this.colView.GridControl = this.gcColTypes;
            this.colView.Name = "colView";
            this.colView.OptionsBehavior.AutoUpdateTotalSummary = false;
            this.colView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
            this.colView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.colView.OptionsCustomization.AllowFilter = false;
            this.colView.OptionsCustomization.AllowGroup = false;
            this.colView.OptionsCustomization.AllowSort = false;
            this.colView.OptionsDetail.AllowZoomDetail = false;
            this.colView.OptionsDetail.EnableMasterViewMode = false;
            this.colView.OptionsDetail.SmartDetailExpand = false;
            this.colView.OptionsHint.ShowCellHints = false;
            this.colView.OptionsHint.ShowColumnHeaderHints = false;
            this.colView.OptionsMenu.EnableColumnMenu = false;
            this.colView.OptionsMenu.EnableFooterMenu = false;
            this.colView.OptionsMenu.EnableGroupPanelMenu = false;
            this.colView.OptionsPrint.ExpandAllGroups = false;
            this.colView.OptionsPrint.PrintFooter = false;
            this.colView.OptionsPrint.PrintGroupFooter = false;
            this.colView.OptionsPrint.PrintHeader = false;
            this.colView.OptionsPrint.PrintHorzLines = false;
            this.colView.OptionsPrint.PrintVertLines = false;
            this.colView.OptionsView.ShowDetailButtons = false;
            this.colView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.colView.OptionsView.ShowGroupPanel = false;
            this.colView.OptionsView.ShowIndicator = false;
            // 
            // nameColumn
            // 
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.OptionsColumn.AllowEdit = false;
            this.nameColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.nameColumn.OptionsColumn.AllowIncrementalSearch = false;
            this.nameColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.nameColumn.OptionsColumn.AllowMove = false;
            this.nameColumn.OptionsColumn.AllowSize = false;
            this.nameColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.nameColumn.OptionsColumn.ReadOnly = true;
            this.nameColumn.OptionsColumn.ShowInCustomizationForm = false;
            this.nameColumn.Visible = true;
            this.nameColumn.VisibleIndex = 0;
            // 
            // typeColumn
            // 
            this.typeColumn.ColumnEdit = this.typesEdit;
            this.typeColumn.Name = "typeColumn";
            this.typeColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.typeColumn.OptionsColumn.AllowIncrementalSearch = false;
            this.typeColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.typeColumn.OptionsColumn.AllowMove = false;
            this.typeColumn.OptionsColumn.AllowSize = false;
            this.typeColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.typeColumn.OptionsColumn.ShowInCustomizationForm = false;
            this.typeColumn.Visible = true;
            this.typeColumn.VisibleIndex = 1;
            // 
            // typesEdit
            // 
            this.typesEdit.AutoHeight = false;
            this.typesEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.typesEdit.Items.AddRange(new object[] {
            "String",
            "Integer",
            "Float",
            "Currency",
            "Date",
            "Time",
            "DateTime",
            "Boolean"});
            this.typesEdit.Name = "typesEdit";
            this.typesEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            this.typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // tabControl
            // 
            this.tabControl.AllowDragReorder = false;
            this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl.BoldSelectedPage = false;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.IDEPixelBorder = true;
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.OfficeDockSides = false;
            this.tabControl.SelectedIndex = 1;
            this.tabControl.ShowArrows = false;
            this.tabControl.ShowClose = false;
            this.tabControl.Size = new System.Drawing.Size(479, 252);
            this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
            this.tabControl.TabIndex = 14;
            this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tpFormats,
            this.tpColumns});
            this.tabControl.TextTips = true;
            // 
            // tpFormats
            // 
            this.tpFormats.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.edDate,
            this.edTime,
            this.lbInteger,
            this.edDateTime,
            this.edCurrency,
            this.lbDateTime,
            this.lbTime,
            this.edFloat,
            this.edInteger,
            this.lbDate,
            this.edBool,
            this.lbCurrency,
            this.lbBool,
            this.lbFloat});
            this.tpFormats.InactiveBackColor = System.Drawing.Color.Empty;
            this.tpFormats.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tpFormats.InactiveTextColor = System.Drawing.Color.Empty;
            this.tpFormats.Location = new System.Drawing.Point(2, 25);
            this.tpFormats.Name = "tpFormats";
            this.tpFormats.SelectBackColor = System.Drawing.Color.Empty;
            this.tpFormats.Selected = true;
            this.tpFormats.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tpFormats.SelectTextColor = System.Drawing.Color.Empty;
            this.tpFormats.Size = new System.Drawing.Size(475, 225);
            this.tpFormats.TabIndex = 0;
            this.tpFormats.Visible = false;
            // 
            // tpColumns
            // 
            this.tpColumns.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.gcColTypes});
            this.tpColumns.InactiveBackColor = System.Drawing.Color.Empty;
            this.tpColumns.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tpColumns.InactiveTextColor = System.Drawing.Color.Empty;
            this.tpColumns.Location = new System.Drawing.Point(2, 25);
            this.tpColumns.Name = "tpColumns";
            this.tpColumns.SelectBackColor = System.Drawing.Color.Empty;
            this.tpColumns.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tpColumns.SelectTextColor = System.Drawing.Color.Empty;
            this.tpColumns.Size = new System.Drawing.Size(475, 225);
            this.tpColumns.TabIndex = 0;
            this.tpColumns.Visible = false;
            // 
            // DataFormatsPage
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabControl});
            this.DockPadding.All = 8;
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "DataFormatsPage";
            this.Size = new System.Drawing.Size(495, 268);
            ((System.ComponentModel.ISupportInitialize)(this.gcColTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.typesEdit)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpFormats.ResumeLayout(false);
            this.tpColumns.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Must run after InitializeComponent because it sets captions on controls created there.
        /// </summary>
        private void InitializeLanguage()
        {
            this.lbDateTime.Text = Loc.DataFormatsPageDateTimeFormatCaption;
            this.lbBool.Text = Loc.DataFormatsPageBoolFormatCaption;
            this.lbFloat.Text = Loc.DataFormatsPageFloatFormatCaption;
            this.lbCurrency.Text = Loc.DataFormatsPageCurrencyFormatCaption;
            this.lbDate.Text = Loc.DataFormatsPageDateFormatCaption;
            this.lbTime.Text = Loc.DataFormatsPageTimeFormatCaption;
            this.lbInteger.Text = Loc.DataFormatsPageIntegerFormatCaption;
            // The grid column captions set here are separate from the FieldName values LoadState
            // assigns.
            this.nameColumn.Caption = Loc.DataFormatsPageNameCaption;
            this.typeColumn.Caption = Loc.DataFormatsPageTypeCaption;
            this.tpFormats.Title = Loc.DataFormatsPageFormatsTitle;
            this.tpColumns.Title = Loc.DataFormatsPageColumnsTitle;
        }
    }
}
