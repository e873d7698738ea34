using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;

namespace Devart.Data.Export.Csv
{
    public class CsvExportOptions
    {
        public Encoding Encoding { get; private set; } = Encoding.Default;
        public bool AutoColumnNaming { get; private set; } = true;
        public char ColumnDelimiter { get; private set; } = ',';
        /// <summary>The quote put around values that hold the delimiter, a quote or a line break.</summary>
        public string ColumnDelimiterRegulation { get; private set; } = "\"";

        public void SetEncoding(Encoding value) { Encoding = value; }
        public void SetAutoColumnNaming(bool value) { AutoColumnNaming = value; }
        public void SetColumnDelimiter(char value) { ColumnDelimiter = value; }
        public void SetColumnDelimiterRegulation(string value) { ColumnDelimiterRegulation = value; }
    }

    /// <summary>
    /// Writes the rows as delimited text, one line per row, with an optional header line.
    /// </summary>
    public class CsvExport : DataExport
    {
        public CsvExportOptions Options { get; } = new CsvExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false, Options.Encoding))
            {
                if (Options.AutoColumnNaming)
                {
                    string[] names = new string[table.Columns.Count];
                    for (int i = 0; i < names.Length; i++)
                        names[i] = Quote(table.Columns[i].ColumnName);
                    writer.WriteLine(string.Join(Options.ColumnDelimiter.ToString(), names));
                }
                foreach (DataRow row in table.Rows)
                {
                    string[] values = new string[table.Columns.Count];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = Quote(FormatValue(table.Columns[i], row[i]));
                    writer.WriteLine(string.Join(Options.ColumnDelimiter.ToString(), values));
                }
            }
        }

        private string Quote(string value)
        {
            string quote = Options.ColumnDelimiterRegulation;
            if (string.IsNullOrEmpty(quote) || value.IndexOf(Options.ColumnDelimiter) < 0 && value.IndexOf(quote) < 0
                && value.IndexOf('\n') < 0 && value.IndexOf('\r') < 0)
                return value;
            return quote + value.Replace(quote, quote + quote) + quote;
        }
    }
}

namespace Devart.Data.Export.Html
{
    public class HtmlExportOptions
    {
        public TableStyle TableStyle { get; } = new TableStyle();
    }

    /// <summary>
    /// Writes the rows as an HTML table with a header row.
    /// </summary>
    public class HtmlExport : DataExport
    {
        public HtmlExportOptions Options { get; } = new HtmlExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                TableStyle style = Options.TableStyle;
                writer.WriteLine("<html><head><meta charset=\"utf-8\"><title>{0}</title></head><body>", Encode(table.TableName));
                writer.WriteLine("<table border=\"{0}\" style=\"border-collapse:collapse;border-color:{1}\">",
                    style.BorderWidth, ColorTranslator.ToHtml(style.BorderColor));
                writer.Write("<tr>");
                foreach (DataColumn column in table.Columns)
                    writer.Write("<th>{0}</th>", Encode(column.ColumnName));
                writer.WriteLine("</tr>");
                foreach (DataRow row in table.Rows)
                {
                    writer.Write("<tr>");
                    for (int i = 0; i < table.Columns.Count; i++)
                        writer.Write("<td>{0}</td>", Encode(FormatValue(table.Columns[i], row[i])));
                    writer.WriteLine("</tr>");
                }
                writer.WriteLine("</table></body></html>");
            }
        }

        private static string Encode(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}

namespace Devart.Data.Export.Rtf
{
    public class RtfExportOptions
    {
        public bool Unicode { get; private set; } = true;
        public TableStyle TableStyle { get; } = new TableStyle();

        public void SetUnicode(bool value) { Unicode = value; }
    }

    /// <summary>
    /// Writes the rows as an RTF table with a header row.
    /// </summary>
    public class RtfExport : DataExport
    {
        private const int CellWidth = 1800;

        public RtfExportOptions Options { get; } = new RtfExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}{\colortbl;");
            Color color = Options.TableStyle.BorderColor;
            rtf.AppendFormat(@"\red{0}\green{1}\blue{2};}}\fs20" + "\n", color.R, color.G, color.B);
            string[] header = new string[table.Columns.Count];
            for (int i = 0; i < header.Length; i++)
                header[i] = table.Columns[i].ColumnName;
            AppendRow(rtf, header, true);
            foreach (DataRow row in table.Rows)
            {
                string[] values = new string[table.Columns.Count];
                for (int i = 0; i < values.Length; i++)
                    values[i] = FormatValue(table.Columns[i], row[i]);
                AppendRow(rtf, values, false);
            }
            rtf.Append("}");
            File.WriteAllText(fileName, rtf.ToString(), Encoding.ASCII);
        }

        private void AppendRow(StringBuilder rtf, string[] values, bool bold)
        {
            rtf.Append(@"\trowd\trgaph60");
            string border = Options.TableStyle.BorderWidth > 0
                ? string.Format(@"\brdrs\brdrw{0}\brdrcf1", Options.TableStyle.BorderWidth * 15) : @"\brdrnone";
            for (int i = 0; i < values.Length; i++)
                rtf.AppendFormat(@"\clbrdrt{0}\clbrdrl{0}\clbrdrb{0}\clbrdrr{0}\cellx{1}", border, (i + 1) * CellWidth);
            foreach (string value in values)
            {
                rtf.Append(@"\pard\intbl");
                rtf.Append(bold ? @"\b " : " ");
                AppendText(rtf, value);
                rtf.Append(bold ? @"\b0\cell" : @"\cell");
            }
            rtf.Append("\\row\n");
        }

        private void AppendText(StringBuilder rtf, string text)
        {
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c < 128)
                    rtf.Append(c);
                else if (Options.Unicode)
                    rtf.AppendFormat(@"\u{0}?", (short)c);
                else
                    foreach (byte b in Encoding.Default.GetBytes(new string(c, 1)))
                        rtf.AppendFormat(@"\'{0:x2}", b);
            }
        }
    }
}
