/*
 * Lets the user edit the display format string for each value kind (integer, float, currency,
 * boolean, date, time, date-time) and pick a kind for each visible column of the export grid view.
 * The constructor builds the controls, localizes them and fills the format holders and text boxes
 * with defaults that depend on the current culture. LoadState lists the visible columns with a
 * guessed kind. SaveState first copies the text boxes into the format holders, then stamps each
 * row's chosen format onto its column's DisplayFormat. LoadFromXml fills only the text boxes,
 * while SaveToXml writes the holders, so text edits reach the XML only after a SaveState call.
 */
using System;
using System.Data;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace JallaRel.DbTools.Wizards.DataExport
{
	/// <summary>
	/// Страница мастера экспорта данных со списком имен колонок
	/// </summary>
	public class DataFormatsPage : Controls.ScalableControl, IWizardPage
	{
		private Label lbInteger;
		private TextBox edInteger;
		private Label lbFloat;
		private TextBox edFloat;
		private Label lbCurrency;
		private TextBox edCurrency;
		private Label lbBool;
		private TextBox edBool;
		private Label lbDateTime;
		private TextBox edDateTime;

		private Label lbDate;
		private TextBox edDate;
		private Label lbTime;
		private TextBox edTime;
		private DevExpress.XtraGrid.GridControl gcColTypes;
		private DevExpress.XtraGrid.Views.Grid.GridView colView;
		private DevExpress.XtraGrid.Columns.GridColumn nameColumn;
		private DevExpress.XtraGrid.Columns.GridColumn typeColumn;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox typesEdit;
		private Crownwood.DotNetMagic.Controls.TabPage tpColumns;
		private Crownwood.DotNetMagic.Controls.TabPage tpFormats;
		private Crownwood.DotNetMagic.Controls.TabControl tabControl;
		/// <summary>
		/// One shared holder per kind; GetFormatInfo returns these same instances, and SaveState
		/// copies their FormatType, Format and FormatString onto grid columns.
		/// </summary>
		FormatInfo integerFormatInfo = new FormatInfo();
		FormatInfo floatFormatInfo = new FormatInfo();
		FormatInfo currencyFormatInfo = new FormatInfo();
		FormatInfo boolFormatInfo = new FormatInfo();

		FormatInfo dateFormatInfo = new FormatInfo();
		FormatInfo timeFormatInfo = new FormatInfo();
		FormatInfo dateTimeFormatInfo = new FormatInfo();
		/// <summary>
		/// Never filled in; returned for "String" and any unknown kind name, so such columns get a
		/// freshly constructed FormatInfo's settings.
		/// </summary>
		FormatInfo defaultFormatInfo = new FormatInfo();

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public DataFormatsPage()
		{
			// Must run first, because Localize and InitDefaultFormats write into the controls it
			// creates.
			this.InitializeComponent();

			Localize();
			tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);

			// Задаем формат по умолчанию
			InitDefaultFormats();
		}

		#region IWizardPage Members

		/// <summary>
		/// Возвращает заголовок страницы.
		/// </summary>
		public string Caption
		{
			get { return SR.DataFormatsPage_Caption; }
		}

		/// <summary>
		/// Возвращает текст описания страницы. Используется для отображения 
		/// на странице приветствия мастера.
		/// </summary>
		public string Description
		{
			get { return SR.DataFormatsPage_Description; }
		}

		/// <summary>
		/// Возвращает ключевое слово контекстной справки для сраницы.
		/// </summary>
		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportDataFormatPage; }
		}

		/// <summary>
		/// Возвращает признак возможности перейти к работе со следующей страницей.
		/// </summary>
		public bool CanContinue
		{
			// The page places no condition on moving on, so the wizard can always continue past
			// it.
			get { return true; }
		}

		/// <summary>
		/// Событие изменения значения возможности перейти к работе со следующей страницей.
		/// </summary>
		public event EventHandler CanContinueChanged;

		/// <summary>
		/// Событие изменения значения, требующее немедленного перехода на следующую страницу.
		/// </summary>
		public event EventHandler ImmediateChanges;

		/// <summary>
		/// Производит заполнение страницы данными из мастера.
		/// </summary>
		/// <param name="wizard">Визард с которым происходит взаимодействие</param>
		public void LoadState(IWizard wizard)
		{
			// For any other wizard type the method returns silently and the grid stays without a
			// data source.
			DataExportWizard exportWizard = wizard as DataExportWizard;
			if ( exportWizard == null )
				return;

			// The hidden "id" column keeps each grid column's AbsoluteIndex, which SaveState uses
			// to find that column again.
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add(new DataColumn("id", typeof(int)));
			dataTable.Columns.Add(new DataColumn(SR.DataFormatsPage_ColumnTitle, typeof(string)));
			dataTable.Columns.Add(new DataColumn(SR.DataFormatsPage_TypeTitle, typeof(string)));
			// Binding happens before FieldName is set; the two visible grid columns pick up the
			// data only through the FieldName values that match the localized column names below.
			gcColTypes.DataSource = dataTable;

			// install them names
			nameColumn.FieldName = SR.DataFormatsPage_ColumnTitle;
			// FieldName must equal the DataTable column names exactly, or the name and type cells
			// stay empty.
			typeColumn.FieldName = SR.DataFormatsPage_TypeTitle;

			foreach ( GridColumn col in exportWizard.ExportView.Columns )
			{
				// Columns with VisibleIndex -1 are hidden and are left out, so SaveState never
				// changes their formats.
				if ( col.VisibleIndex > -1 )
					dataTable.LoadDataRow(new object[] { col.AbsoluteIndex, col.Caption, this.GetColumnTypeByDisplayFormat(col) }, true);
			}
		}

		/// <summary>
		/// Производит сохранения настроек со страницы мастера.
		/// </summary>
		/// <param name="wizard">Визард с которым происходит взаимодействие</param>
		public void SaveState(IWizard wizard)
		{
			// Сохраняем графу DataFormats
			UpdateIntermediate();

			// UpdateIntermediate has already run, so the format holders are refreshed even when
			// the wizard is not a DataExportWizard.
			DataExportWizard exportWizard = wizard as DataExportWizard;
			if ( exportWizard == null )
				return;

			// Задать преобразование данных
			DataTable table = gcColTypes.DataSource as DataTable;
			// The loop walks grid rows but reads table.Rows by the same index, which relies on the
			// grid showing rows in table order; sorting, grouping and filtering are turned off in
			// InitializeComponent.
			for ( int row = 0; row < colView.RowCount; row++ )
			{
				// Set column`s convertion
				int field = (int)table.Rows[row]["id"];
				string type = (string)table.Rows[row][SR.DataFormatsPage_TypeTitle];
				// The name comes from the typesEdit dropdown; "String" has no case in
				// GetFormatInfo and maps to defaultFormatInfo.
				FormatInfo formatInfo = GetFormatInfo(type);

				// All three properties are overwritten, so a column's earlier format is fully
				// replaced.
				exportWizard.ExportView.Columns[field].DisplayFormat.FormatType = formatInfo.FormatType;
				exportWizard.ExportView.Columns[field].DisplayFormat.Format = formatInfo.Format;
				exportWizard.ExportView.Columns[field].DisplayFormat.FormatString = formatInfo.FormatString;
			}
		}

		/// <summary>
		/// Загрузить настройки из XML
		/// </summary>
		public void LoadFromXml(XmlTextReader reader)
		{
			// <WizardState Step="Template">
			//    <DataFormats>
			//        <IntegerFormat format="# ##0"/>
			//        <FloatFormat format="# ##0.0##"/>
			//        <CurrencyFormat format="# ##0.00"/>
			//        <BooleanFormat format="#;0"/>
			//        <DateFormat format="d"/>
			//        <TimeFormat format="T"/>
			//        <DateTimeFormat format="F"/>
			//    </DataFormats>
			// </WizardState>

			// <DataFormats>
			if ( !reader.Read() || reader.Name != "DataFormats" )
				throw new ArgumentException("Second subitem of the Root must be 'DataFormats'");

			// The reader must be positioned so that the next Read lands on DataFormats. Unknown
			// names and whitespace nodes are skipped, and the loop stops at the first end tag.
			// That tag is the closing DataFormats tag only when every child is an empty element
			// like those written by SaveToXml.
			while ( reader.Read() )
			{
				switch ( reader.Name )
				{
					case "IntegerFormat":
						{
							// Only the text box changes; integerFormatInfo takes the value at the
							// next SaveState call.
							edInteger.Text = reader.GetAttribute("format");
							break;
						}
					case "FloatFormat":
						{
							edFloat.Text = reader.GetAttribute("format");
							break;
						}
					case "CurrencyFormat":
						{
							edCurrency.Text = reader.GetAttribute("format");
							break;
						}
					case "BooleanFormat":
						{
							edBool.Text = reader.GetAttribute("format");
							break;
						}
					case "DateFormat":
						{
							edDate.Text = reader.GetAttribute("format");
							break;
						}
					case "TimeFormat":
						{
							edTime.Text = reader.GetAttribute("format");
							break;
						}
					case "DateTimeFormat":
						{
							edDateTime.Text = reader.GetAttribute("format");
							break;
						}
				}

				if ( reader.NodeType == XmlNodeType.EndElement )
					break;
			}
		}

		/// <summary>
		/// Сохранить настройки в XML
		/// </summary>
		public void SaveToXml(XmlTextWriter writer)
		{
			// <DataFormats>
			writer.WriteStartElement("DataFormats");

			// <IntegerFormat format="# ##0"/>
			writer.WriteStartElement("IntegerFormat");
			// Writes the holder's value, which may differ from what the text box currently shows
			// until UpdateIntermediate has run.
			writer.WriteAttributeString("format", integerFormatInfo.FormatString);
			writer.WriteEndElement();
			// <FloatFormat format="# ##0.0##"/>
			writer.WriteStartElement("FloatFormat");
			writer.WriteAttributeString("format", floatFormatInfo.FormatString);
			writer.WriteEndElement();
			// <CurrencyFormat format="# ##0.00"/>
			writer.WriteStartElement("CurrencyFormat");
			writer.WriteAttributeString("format", currencyFormatInfo.FormatString);
			writer.WriteEndElement();
			// <BooleanFormat format="#;0"/>
			writer.WriteStartElement("BooleanFormat");
			writer.WriteAttributeString("format", boolFormatInfo.FormatString);
			writer.WriteEndElement();
			// <DateFormat format="dd/MM/yyyy"/>
			writer.WriteStartElement("DateFormat");
			writer.WriteAttributeString("format", dateFormatInfo.FormatString);
			writer.WriteEndElement();
			// <TimeFormat format="HH:mm:ss"/>
			writer.WriteStartElement("TimeFormat");
			writer.WriteAttributeString("format", timeFormatInfo.FormatString);
			writer.WriteEndElement();
			// <DateTimeFormat format="dd/MM/yyyy HH:mm:ss"/>
			writer.WriteStartElement("DateTimeFormat");
			writer.WriteAttributeString("format", dateTimeFormatInfo.FormatString);
			writer.WriteEndElement();

			// Closes DataFormats; the seven children are always written in this fixed order, one
			// per kind.
			writer.WriteEndElement();
			// Flushes so the caller's underlying stream has the element before it continues
			// writing.
			writer.Flush();
		}

		/// <summary>
		/// Метод изменения надичия возможности перехода к работе со следующей страницей.
		/// </summary>
		/// <param name="e">Параметры события</param>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if ( this.CanContinueChanged != null )
				this.CanContinueChanged(this, e);
		}

		/// <summary>
		///	Метод изменения значения, требующего немедленного перехода на следующую страницу.
		/// </summary>
		/// <param name="e">Параметры события</param>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if ( this.ImmediateChanges != null )
				this.ImmediateChanges(this, e);
		}

		#endregion

		/// <summary>
		/// Задать формат по умолчанию
		/// </summary>
		private void InitDefaultFormats()
		{
			// <IntegerFormat format="# ##0"/>
			integerFormatInfo.FormatType = FormatType.Numeric;
			// The space is a literal character in a custom numeric format, not a culture group
			// separator.
			integerFormatInfo.FormatString = "# ##0";
			// <FloatFormat format="# ##0.0##"/>
			floatFormatInfo.FormatType = FormatType.Numeric;
			floatFormatInfo.FormatString = "# ##0.0##";
			// <CurrencyFormat format="# ##0.00"/>
			currencyFormatInfo.FormatType = FormatType.Numeric;
			currencyFormatInfo.FormatString = "# ##0.00";

			// CurrencyPositivePattern runs from 0 to 3, so one of the cases always applies. For
			// example, with symbol "$" and pattern 0 the string becomes "$# ##0.00"; with symbol
			// "€" and pattern 3 it becomes "# ##0.00 €".
			switch ( NumberFormatInfo.CurrentInfo.CurrencyPositivePattern )
			{
				case 0:
					currencyFormatInfo.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + currencyFormatInfo.FormatString;
					break;
				case 1:
					currencyFormatInfo.FormatString = currencyFormatInfo.FormatString + NumberFormatInfo.CurrentInfo.CurrencySymbol;
					break;
				case 2:
					currencyFormatInfo.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + " " + currencyFormatInfo.FormatString;
					break;
				case 3:
					currencyFormatInfo.FormatString = currencyFormatInfo.FormatString + " " + NumberFormatInfo.CurrentInfo.CurrencySymbol;
					break;
			}

			// <BooleanFormat format="#;0"/>
			boolFormatInfo.FormatType = FormatType.Custom;
			// Boolean is the only kind given its own Format object and a Custom format type; the
			// "1;0" string is what the text box and XML show.
			boolFormatInfo.Format = new BoolFormatInfo();
			boolFormatInfo.FormatString = "1;0";
			// <DateFormat format="dd/MM/yyyy"/>
			dateFormatInfo.FormatType = FormatType.DateTime;
			// Date and time patterns come from the current culture, so a page built under another
			// culture starts with different defaults, and GetColumnTypeByDisplayFormat matches
			// against those.
			dateFormatInfo.FormatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
			// <TimeFormat format="HH:mm:ss"/>
			timeFormatInfo.FormatType = FormatType.DateTime;
			timeFormatInfo.FormatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
			// <DateTimeFormat format="dd/MM/yyyy HH:mm:ss"/>
			dateTimeFormatInfo.FormatType = FormatType.DateTime;
			dateTimeFormatInfo.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

			// Mirrors the defaults into the text boxes so the page opens showing them and
			// UpdateIntermediate does not read back empty text.
			edInteger.Text = integerFormatInfo.FormatString;
			edFloat.Text = floatFormatInfo.FormatString;
			edCurrency.Text = currencyFormatInfo.FormatString;
			edBool.Text = boolFormatInfo.FormatString;
			edDate.Text = dateFormatInfo.FormatString;
			edTime.Text = timeFormatInfo.FormatString;
			edDateTime.Text = dateTimeFormatInfo.FormatString;
		}

		/// <summary>
		/// Создать строку с типом данных по формату
		/// </summary>
		private string GetColumnTypeByDisplayFormat(GridColumn column)
		{
			// The first match wins. If the user gives Integer and Float the same string, a column
			// with that format is reported as "Integer". A column formatted "# ##0.00" with the
			// default currency symbol prefix matches only Currency.
			if ( column.DisplayFormat.FormatString == integerFormatInfo.FormatString )
				return "Integer";
			if ( column.DisplayFormat.FormatString == floatFormatInfo.FormatString )
				return "Float";
			if ( column.DisplayFormat.FormatString == currencyFormatInfo.FormatString )
				return "Currency";
			if ( column.DisplayFormat.FormatString == dateFormatInfo.FormatString )
				return "Date";
			if ( column.DisplayFormat.FormatString == timeFormatInfo.FormatString )
				return "Time";
			if ( column.DisplayFormat.FormatString == dateTimeFormatInfo.FormatString )
				return "DateTime";
			if ( column.DisplayFormat.FormatString == boolFormatInfo.FormatString )
				return "Boolean";
			// No format string matched, so the kind is guessed from the column's data type.
			return GetColumnType(column.ColumnType);
		}

		/// <summary>
		/// Создать строку с типом данных
		/// </summary>
		private string GetColumnType(Type type)
		{
			// bool, float and double are all primitive types, so they must be tested before
			// IsPrimitive. Otherwise a bool column would be reported as "Integer".
			if ( type == typeof(bool) )
				return "Boolean";
			if ( type == typeof(float) || type == typeof(double) || type == typeof(decimal) )
				return "Float";
			// decimal is not primitive and is caught above; int, long, byte and char land here.
			if ( type.IsPrimitive )
				return "Integer";
			if ( type == typeof(DateTime) )
				return "DateTime";
			// string and any other non-primitive type other than DateTime fall through to
			// "String".
			return "String";
		}

		/// <summary>
		/// Получить формат преобразования по имени стиля
		/// </summary>
		private FormatInfo GetFormatInfo(string name)
		{
			// Case labels must match the typesEdit dropdown strings exactly; a misspelt name
			// silently yields defaultFormatInfo.
			switch ( name )
			{
				case "Integer":
					return integerFormatInfo;
				case "Float":
					return floatFormatInfo;
				case "Currency":
					return currencyFormatInfo;
				case "Boolean":
					return boolFormatInfo;
				case "Date":
					return dateFormatInfo;
				case "Time":
					return timeFormatInfo;
				case "DateTime":
					return dateTimeFormatInfo;
			}
			// Shared instance, so changing it would change every "String" column set by later
			// SaveState calls.
			return defaultFormatInfo;
		}

		/// <summary>
		/// Обновить промежуточные значения
		/// </summary>
		private void UpdateIntermediate()
		{
			// <IntegerFormat format="# ##0"/>
			integerFormatInfo.FormatString = edInteger.Text;
			// <FloatFormat format="# ##0.0##"/>
			floatFormatInfo.FormatString = edFloat.Text;
			// <CurrencyFormat format="# ##0.00"/>
			currencyFormatInfo.FormatString = edCurrency.Text;
			// <BooleanFormat format="#;0"/>
			boolFormatInfo.FormatString = edBool.Text;
			// <DateFormat format="dd/MM/yyyy"/>
			dateFormatInfo.FormatString = edDate.Text;
			// <TimeFormat format="HH:mm:ss"/>
			timeFormatInfo.FormatString = edTime.Text;
			// <DateTimeFormat format="dd/MM/yyyy HH:mm:ss"/>
			dateTimeFormatInfo.FormatString = edDateTime.Text;
		}

		/// <summary>
		/// Требуется для поддержки конструктора - не изменяйте 
		/// содержимое данного метода при помощи редактора кода.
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
			this.lbBool = new System.Windows.Forms.Label();
			this.lbCurrency = new System.Windows.Forms.Label();
			this.lbFloat = new System.Windows.Forms.Label();
			this.lbDate = new System.Windows.Forms.Label();
			this.lbTime = new System.Windows.Forms.Label();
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
			// lbInteger
			// 
			this.lbInteger.AutoSize = true;
			this.lbInteger.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInteger.Location = new System.Drawing.Point(24, 16);
			this.lbInteger.Name = "lbInteger";
			this.lbInteger.TabIndex = 1;
			// 
			// edInteger
			// 
			this.edInteger.Location = new System.Drawing.Point(24, 34);
			this.edInteger.Name = "edInteger";
			this.edInteger.Size = new System.Drawing.Size(145, 21);
			this.edInteger.TabIndex = 2;
			this.edInteger.Text = "";
			// 
			// lbDate
			// 
			this.lbDate.AutoSize = true;
			this.lbDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDate.Location = new System.Drawing.Point(258, 16);
			this.lbDate.Name = "lbDate";
			this.lbDate.TabIndex = 9;
			// 
			// edDate
			// 
			this.edDate.Location = new System.Drawing.Point(258, 34);
			this.edDate.Name = "edDate";
			this.edDate.Size = new System.Drawing.Size(145, 21);
			this.edDate.TabIndex = 10;
			this.edDate.Text = "";
			// 
			// lbFloat
			// 
			this.lbFloat.AutoSize = true;
			this.lbFloat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFloat.Location = new System.Drawing.Point(24, 64);
			this.lbFloat.Name = "lbFloat";
			this.lbFloat.TabIndex = 3;
			// 
			// edFloat
			// 
			this.edFloat.Location = new System.Drawing.Point(24, 82);
			this.edFloat.Name = "edFloat";
			this.edFloat.Size = new System.Drawing.Size(145, 21);
			this.edFloat.TabIndex = 4;
			this.edFloat.Text = "";
			// 
			// lbTime
			// 
			this.lbTime.AutoSize = true;
			this.lbTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTime.Location = new System.Drawing.Point(258, 64);
			this.lbTime.Name = "lbTime";
			this.lbTime.TabIndex = 11;
			// 
			// edTime
			// 
			this.edTime.Location = new System.Drawing.Point(258, 82);
			this.edTime.Name = "edTime";
			this.edTime.Size = new System.Drawing.Size(145, 21);
			this.edTime.TabIndex = 12;
			this.edTime.Text = "";
			// 
			// lbCurrency
			// 
			this.lbCurrency.AutoSize = true;
			this.lbCurrency.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCurrency.Location = new System.Drawing.Point(24, 112);
			this.lbCurrency.Name = "lbCurrency";
			this.lbCurrency.TabIndex = 5;
			// 
			// edCurrency
			// 
			this.edCurrency.Location = new System.Drawing.Point(24, 130);
			this.edCurrency.Name = "edCurrency";
			this.edCurrency.Size = new System.Drawing.Size(145, 21);
			this.edCurrency.TabIndex = 6;
			this.edCurrency.Text = "";
			// 
			// lbBool
			// 
			this.lbBool.AutoSize = true;
			this.lbBool.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBool.Location = new System.Drawing.Point(258, 112);
			this.lbBool.Name = "lbBool";
			this.lbBool.TabIndex = 13;
			// 
			// edBool
			// 
			this.edBool.Location = new System.Drawing.Point(258, 130);
			this.edBool.Name = "edBool";
			this.edBool.Size = new System.Drawing.Size(145, 21);
			this.edBool.TabIndex = 14;
			this.edBool.Text = "";
			// 
			// lbDateTime
			// 
			this.lbDateTime.AutoSize = true;
			this.lbDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDateTime.Location = new System.Drawing.Point(24, 160);
			this.lbDateTime.Name = "lbDateTime";
			this.lbDateTime.TabIndex = 7;
			// 
			// edDateTime
			// 
			this.edDateTime.Location = new System.Drawing.Point(24, 178);
			this.edDateTime.Name = "edDateTime";
			this.edDateTime.Size = new System.Drawing.Size(379, 21);
			this.edDateTime.TabIndex = 8;
			this.edDateTime.Text = "";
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
																								   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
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
			this.typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			// 
			// tabControl
			// 
			this.tabControl.AllowDragReorder = false;
			this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.Single;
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
			this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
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
		/// Runs after InitializeComponent. It sets only captions and titles; the grid's FieldName
		/// values are set separately in LoadState.
		/// </summary>
		private void Localize()
		{
			lbDateTime.Text = WizardsRes.DataFormatsPage_lbDateTimeText;
			lbBool.Text = WizardsRes.DataFormatsPage_lbBoolText;
			lbCurrency.Text = WizardsRes.DataFormatsPage_lbCurrencyText;
			lbFloat.Text = WizardsRes.DataFormatsPage_lbFloatText;
			lbDate.Text = WizardsRes.DataFormatsPage_lbDateText;
			lbTime.Text = WizardsRes.DataFormatsPage_lbTimeText;
			lbInteger.Text = WizardsRes.DataFormatsPage_lbIntegerText;

			nameColumn.Caption = WizardsRes.DataFormatsPage_nameColumnCaption;
			typeColumn.Caption = WizardsRes.DataFormatsPage_typeColumnCaption;

			tpFormats.Title = WizardsRes.DataFormatsPage_tpFormatsTitle;
			tpColumns.Title = WizardsRes.DataFormatsPage_tpColumnsTitle;
		}
	}
}
