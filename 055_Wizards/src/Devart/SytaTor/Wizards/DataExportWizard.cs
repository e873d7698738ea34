using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Devart.Data.Export;
using Devart.Data.Export.Csv;
using Devart.Data.Export.Dbf;
using Devart.Data.Export.Html;
using Devart.Data.Export.Odbc;
using Devart.Data.Export.Pdf;
using Devart.Data.Export.Rtf;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// The columns of an export as the user edits them (a flag whether to export, source field,
    /// alias, data type) and the format string of each data type.
    /// </summary>
    public class ExportColumnMapping
    {
        public const string ExportFlagColumn = "{5A187EF9-D2FB-4B56-863A-C23A24D086AA}";

        public ExportColumnMapping(DataTable source)
        {
            ColumnsTable = new DataTable("Columns");
            ColumnsTable.Columns.Add(ExportFlagColumn, typeof(bool));
            ColumnsTable.Columns.Add("Field", typeof(string));
            ColumnsTable.Columns.Add("Alias", typeof(string));
            ColumnsTable.Columns.Add("DataType", typeof(string));
            foreach (DataColumn column in source.Columns)
                ColumnsTable.Rows.Add(true, column.ColumnName, column.ColumnName, DataTypeOf(column.DataType));
            foreach (string key in new string[] { "Integer", "Float", "Currency", "Boolean", "Date", "Time", "DateTime", "String" })
                FormatStrings[key] = string.Empty;
        }

        public DataTable ColumnsTable { get; private set; }

        /// <summary>Format string by data type name; "String" holds the text written for nulls.</summary>
        public Dictionary<string, string> FormatStrings { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The rows of the source, from the given indexes, projected on the checked columns under
        /// their aliases, each carrying its type's format string.
        /// </summary>
        public DataTable Apply(DataTable source, IEnumerable<int> rows)
        {
            DataTable result = new DataTable(source.TableName);
            List<int> columns = new List<int>();
            foreach (DataRow mapping in ColumnsTable.Rows)
            {
                if (!(bool)mapping[ExportFlagColumn])
                    continue;
                DataColumn column = result.Columns.Add((string)mapping["Alias"], source.Columns[(string)mapping["Field"]].DataType);
                column.ExtendedProperties["Format"] = FormatStrings[(string)mapping["DataType"]];
                column.ExtendedProperties["NullString"] = FormatStrings["String"];
                columns.Add(source.Columns.IndexOf((string)mapping["Field"]));
            }
            foreach (int index in rows)
            {
                object[] values = new object[columns.Count];
                for (int i = 0; i < values.Length; i++)
                    values[i] = source.Rows[index][columns[i]];
                result.Rows.Add(values);
            }
            return result;
        }

        private static string DataTypeOf(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return "Boolean";
                case TypeCode.DateTime: return "DateTime";
                case TypeCode.Decimal: return "Currency";
                case TypeCode.Single: case TypeCode.Double: return "Float";
                case TypeCode.String: case TypeCode.Char: case TypeCode.Object: case TypeCode.DBNull: case TypeCode.Empty: return "String";
                default: return "Integer";
            }
        }
    }

    public class AccessExportOptions
    {
        public string FileName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
    }

    /// <summary>
    /// Writes the rows into a new table of a Microsoft Access database through its ODBC driver.
    /// </summary>
    public class AccessExportInstance : DataExport
    {
        public AccessExportOptions Options { get; } = new AccessExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            System.Data.Odbc.OdbcConnectionStringBuilder builder = new System.Data.Odbc.OdbcConnectionStringBuilder();
            builder.Driver = "Microsoft Access Driver (*.mdb, *.accdb)";
            builder["Dbq"] = Options.FileName;
            if (Options.Password.Length > 0)
                builder["Pwd"] = Options.Password;
            OdbcExport.ExportTo(builder.ConnectionString, table);
        }
    }

    /// <summary>
    /// Exports a data table to a file (or ODBC / Access database) in one format: the format's
    /// options, the columns, the range of rows, then the export and its result.
    /// </summary>
    public class DataExportWizard : Wizard
    {
        private bool openResult;
        private string resultMessage;

        public DataExportWizard(IWin32Window owner, DataTable dataSource, ExportFormat format, string fileName)
            : base(owner)
        {
            DataSource = dataSource;
            ExportFormat = format;
            FileName = fileName;
            Name = "DataExportWizard";
            Caption = "Data Export Wizard";
            actionText = "&Export";
            ColumnsMapping = new ExportColumnMapping(dataSource);
            ExportInstance = CreateExport(format);
        }

        public object DataSource { get; private set; }

        public ExportFormat ExportFormat { get; private set; }

        public DataExport ExportInstance { get; private set; }

        public ExportColumnMapping ColumnsMapping { get; private set; }

        public RangeType RangeType { get; set; }

        /// <summary>Indexes of the rows chosen in the source view, for RangeType.Selected.</summary>
        public int[] SelectedRows { get; set; } = new int[0];

        /// <summary>The target file; for Access, Options.FileName is used instead.</summary>
        public string FileName { get; set; }

        /// <summary>Set by the Access page when the user picked the file to write.</summary>
        public bool CheckAccessFileName { get; set; }

        public static DataExport CreateExport(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.Csv: return new CsvExport();
                case ExportFormat.Html: return new HtmlExport();
                case ExportFormat.Rtf: return new RtfExport();
                case ExportFormat.Pdf: return new PdfExport();
                case ExportFormat.Dbf: return new DbfExport();
                case ExportFormat.Odbc: return new OdbcExport();
                case ExportFormat.Access: return new AccessExportInstance();
                default: throw new NotSupportedException(format.ToString());
            }
        }

        protected override void RegisterPages()
        {
            base.RegisterPages();
            Type optionsPage = null;
            switch (ExportFormat)
            {
                case ExportFormat.Csv: optionsPage = typeof(CsvOptionsPage); break;
                case ExportFormat.Html: optionsPage = typeof(HtmlOptionsPage); break;
                case ExportFormat.Rtf: optionsPage = typeof(RtfOptionsPage); break;
                case ExportFormat.Pdf: optionsPage = typeof(PdfOptionsPage); break;
                case ExportFormat.Dbf: optionsPage = typeof(DbfOptionsPage); break;
                case ExportFormat.Odbc: optionsPage = typeof(OdbcOptionsPage); break;
                case ExportFormat.Access: optionsPage = typeof(AccessOptionsPage); break;
            }
            if (ExportFormat != ExportFormat.Odbc && ExportFormat != ExportFormat.Access)
                RegisterPage(typeof(FileFormatPage), "PageFile", "File", "Choose the file to export the data to.", null);
            RegisterPage(optionsPage, "PageOptions", "Options", "Set the options of the export format.", null);
            RegisterPage(typeof(ExportColumnsPage), "PageColumns", "Columns", "Choose the columns to export.", null);
            RegisterPage(typeof(ExportRangePage), "PageRange", "Range", "Choose the rows to export.", null);
            RegisterPage(typeof(ProgressPage), "PageProgress", "Exporting", "The data is being exported.", null);
            RegisterPage(typeof(FinishPage), "PageFinish", "Finish", "The export has ended.", null);
        }

        public override UISequenceStep GetUISequenceStep()
        {
            if (CurrentPageId == "PageProgress")
                return UISequenceStep.ProcessingProgressPage;
            return base.GetUISequenceStep();
        }

        /// <summary>The indexes of the source rows that the chosen range covers.</summary>
        public List<int> GetRowIndexes()
        {
            DataTable table = (DataTable)DataSource;
            List<int> rows = new List<int>();
            if (RangeType == RangeType.Selected)
                rows.AddRange(SelectedRows);
            else
            {
                int start = RangeType == RangeType.Range ? Math.Max(0, ExportInstance.StartRecordIndex) : 0;
                int end = table.Rows.Count;
                if (RangeType == RangeType.Range && ExportInstance.ExportRecordCount > 0)
                    end = Math.Min(end, start + ExportInstance.ExportRecordCount);
                for (int i = start; i < end; i++)
                    rows.Add(i);
            }
            return rows;
        }

        protected override void DoExecuteInternal()
        {
            base.DoExecuteInternal();
            OnProgress(new WizardProgressEventArgs(0, Caption));
            DataTable data = ColumnsMapping.Apply((DataTable)DataSource, GetRowIndexes());
            ExportInstance.Export(data, FileName);
            resultMessage = string.Format("{0} row(s) exported.", data.Rows.Count);
            OnProgress(new WizardProgressEventArgs(100, resultMessage));
        }

        public override bool IsPropertySupported(string propertyName)
        {
            return propertyName.StartsWith("WizardProperty") && propertyName != "WizardPropertySourceIsFiles"
                || base.IsPropertySupported(propertyName);
        }

        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "WizardPropertyResultMessage":
                    return Error != null ? Error.Message : Aborted ? "The export was cancelled." : resultMessage;
                case "WizardPropertyVisibleOpenResult":
                    return ExportFormat != ExportFormat.Odbc && ExportFormat != ExportFormat.Access;
                case "WizardPropertyCheckText":
                    return "Open the exported file";
                case "WizardPropertyEnabledOpenResult":
                    return Error == null && !Aborted;
                case "WizardPropertyOpenResult":
                    return openResult;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "WizardPropertyOpenResult")
                openResult = (bool)value;
            else
                base.SetProperty(propertyName, value);
        }
    }
}
