using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.Data.Export.Pdf
{
    public class PdfExportOptions
    {
        public TableStyle TableStyle { get; } = new TableStyle();
        public PageFormat PageFormat { get; set; } = PageFormat.A4;
        public PageOrientation PageOrientation { get; set; } = PageOrientation.Portrait;
    }

    /// <summary>
    /// Writes the rows as a PDF table (Helvetica 9 pt, equal column widths, header row on each
    /// page, ruled by the table style's border).
    /// </summary>
    public class PdfExport : DataExport
    {
        private const float Margin = 36, RowHeight = 14, FontSize = 9;

        public PdfExportOptions Options { get; } = new PdfExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            float width = 595, height = 842;
            if (Options.PageFormat == PageFormat.A3) { width = 842; height = 1191; }
            else if (Options.PageFormat == PageFormat.Letter) { width = 612; height = 792; }
            else if (Options.PageFormat == PageFormat.Legal) { width = 612; height = 1008; }
            else if (Options.PageFormat == PageFormat.Tabloid) { width = 792; height = 1224; }
            if (Options.PageOrientation == PageOrientation.Landscape) { float w = width; width = height; height = w; }

            int columns = Math.Max(1, table.Columns.Count);
            float cell = (width - 2 * Margin) / columns;
            int maxChars = Math.Max(1, (int)(cell / (FontSize * 0.5f)) - 1);
            int rowsPerPage = Math.Max(2, (int)((height - 2 * Margin) / RowHeight)) - 1;
            string[] header = new string[table.Columns.Count];
            for (int i = 0; i < header.Length; i++)
                header[i] = table.Columns[i].ColumnName;

            List<string> pages = new List<string>();
            int rowIndex = 0;
            do
            {
                StringBuilder content = new StringBuilder();
                List<string[]> lines = new List<string[]>();
                lines.Add(header);
                for (; rowIndex < table.Rows.Count && lines.Count <= rowsPerPage; rowIndex++)
                {
                    string[] values = new string[table.Columns.Count];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = FormatValue(table.Columns[i], table.Rows[rowIndex][i]);
                    lines.Add(values);
                }
                for (int l = 0; l < lines.Count; l++)
                {
                    float y = height - Margin - (l + 1) * RowHeight;
                    for (int c = 0; c < lines[l].Length; c++)
                    {
                        string text = lines[l][c];
                        if (text.Length > maxChars)
                            text = text.Substring(0, maxChars);
                        content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n",
                            FontSize, Margin + c * cell + 2, y + 4, Escape(text));
                    }
                }
                if (Options.TableStyle.BorderWidth > 0)
                {
                    System.Drawing.Color color = Options.TableStyle.BorderColor;
                    content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} RG {3} w\n",
                        color.R / 255f, color.G / 255f, color.B / 255f, Options.TableStyle.BorderWidth);
                    float top = height - Margin, bottom = top - lines.Count * RowHeight;
                    for (int l = 0; l <= lines.Count; l++)
                        content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##} m {2:0.##} {1:0.##} l S\n",
                            Margin, top - l * RowHeight, width - Margin);
                    for (int c = 0; c <= columns; c++)
                        content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##} m {0:0.##} {2:0.##} l S\n",
                            Margin + c * cell, top, bottom);
                }
                pages.Add(content.ToString());
            }
            while (rowIndex < table.Rows.Count);

            WritePdf(fileName, pages, width, height);
        }

        private static void WritePdf(string fileName, List<string> pages, float width, float height)
        {
            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page.
            List<string> objects = new List<string>();
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
                kids.AppendFormat("{0} 0 R ", 4 + 2 * i);
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, pages.Count));
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add(string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    width, height, 5 + 2 * i));
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}endstream", Encoding.GetEncoding(1252).GetByteCount(pages[i]), pages[i]));
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                Encoding encoding = Encoding.GetEncoding(1252);
                List<long> offsets = new List<long>();
                Action<string> write = delegate(string s) { byte[] b = encoding.GetBytes(s); stream.Write(b, 0, b.Length); };
                write("%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(stream.Position);
                    write(string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
                }
                long xref = stream.Position;
                StringBuilder tail = new StringBuilder();
                tail.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
                foreach (long offset in offsets)
                    tail.AppendFormat("{0:0000000000} 00000 n \n", offset);
                tail.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
                write(tail.ToString());
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ");
        }
    }
}

namespace Devart.Data.Export.Dbf
{
    public class DbfExportOptions
    {
        /// <summary>Decimal places of the numeric fields written for fractional columns.</summary>
        public byte Precision { get; private set; } = 4;

        public void SetPrecision(byte value) { Precision = value; }
    }

    /// <summary>
    /// Writes the rows as a dBase III table: text columns as C (up to 254 chars), numbers as N,
    /// booleans as L, dates as D.
    /// </summary>
    public class DbfExport : DataExport
    {
        public DbfExportOptions Options { get; } = new DbfExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            int count = table.Columns.Count;
            char[] types = new char[count];
            byte[] lengths = new byte[count], decimals = new byte[count];
            for (int i = 0; i < count; i++)
            {
                Type type = table.Columns[i].DataType;
                TypeCode code = Type.GetTypeCode(type);
                if (code == TypeCode.Boolean) { types[i] = 'L'; lengths[i] = 1; }
                else if (code == TypeCode.DateTime) { types[i] = 'D'; lengths[i] = 8; }
                else if (code >= TypeCode.SByte && code <= TypeCode.UInt64) { types[i] = 'N'; lengths[i] = 20; }
                else if (code >= TypeCode.Single && code <= TypeCode.Decimal) { types[i] = 'N'; lengths[i] = 20; decimals[i] = Options.Precision; }
                else
                {
                    types[i] = 'C';
                    int max = 1;
                    foreach (DataRow row in table.Rows)
                        max = Math.Max(max, FormatValue(table.Columns[i], row[i]).Length);
                    lengths[i] = (byte)Math.Min(254, max);
                }
            }
            Encoding encoding = Encoding.Default;
            using (BinaryWriter writer = new BinaryWriter(new FileStream(fileName, FileMode.Create)))
            {
                DateTime now = DateTime.Today;
                int recordLength = 1;
                foreach (byte length in lengths)
                    recordLength += length;
                writer.Write((byte)3);
                writer.Write((byte)(now.Year - 1900));
                writer.Write((byte)now.Month);
                writer.Write((byte)now.Day);
                writer.Write(table.Rows.Count);
                writer.Write((short)(32 + 32 * count + 1));
                writer.Write((short)recordLength);
                writer.Write(new byte[20]);
                for (int i = 0; i < count; i++)
                {
                    byte[] name = new byte[11];
                    byte[] source = encoding.GetBytes(table.Columns[i].ColumnName.ToUpperInvariant());
                    Array.Copy(source, name, Math.Min(10, source.Length));
                    writer.Write(name);
                    writer.Write((byte)types[i]);
                    writer.Write(new byte[4]);
                    writer.Write(lengths[i]);
                    writer.Write(decimals[i]);
                    writer.Write(new byte[14]);
                }
                writer.Write((byte)0x0D);
                foreach (DataRow row in table.Rows)
                {
                    writer.Write((byte)' ');
                    for (int i = 0; i < count; i++)
                        writer.Write(FieldBytes(row[i], table.Columns[i], types[i], lengths[i], decimals[i], encoding));
                }
                writer.Write((byte)0x1A);
            }
        }

        private static byte[] FieldBytes(object value, DataColumn column, char type, int length, int decimals, Encoding encoding)
        {
            string text;
            bool isNull = value == null || value == DBNull.Value;
            if (type == 'L')
                text = isNull ? "?" : ((bool)value ? "T" : "F");
            else if (type == 'D')
                text = isNull ? string.Empty : ((DateTime)value).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            else if (type == 'N')
                text = isNull ? string.Empty : Convert.ToDecimal(value).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);
            else
                text = FormatValue(column, value);
            byte[] bytes = encoding.GetBytes(text);
            byte[] field = new byte[length];
            for (int i = 0; i < length; i++)
                field[i] = i < bytes.Length ? bytes[i] : (byte)' ';
            return field;
        }
    }
}

namespace Devart.Data.Export.Odbc
{
    public class OdbcExportOptions
    {
        public string ConnectionString { get; private set; } = string.Empty;

        public void SetConnectionString(string value) { ConnectionString = value; }
    }

    /// <summary>
    /// Writes the rows into a new table (named after the data table) of an ODBC data source.
    /// </summary>
    public class OdbcExport : DataExport
    {
        public OdbcExportOptions Options { get; } = new OdbcExportOptions();

        protected override object OptionsObject
        {
            get { return Options; }
        }

        public override void Export(DataTable table, string fileName)
        {
            ExportTo(Options.ConnectionString, table);
        }

        /// <summary>Creates the table and inserts the rows through parameters.</summary>
        public static void ExportTo(string connectionString, DataTable table)
        {
            using (OdbcConnection connection = new OdbcConnection(connectionString))
            {
                connection.Open();
                // Names are quoted with the quote character the driver reports.
                OdbcCommandBuilder quoter = new OdbcCommandBuilder();
                string name = quoter.QuoteIdentifier(table.TableName.Length > 0 ? table.TableName : "ExportedData", connection);
                StringBuilder create = new StringBuilder("CREATE TABLE " + name + " (");
                StringBuilder insert = new StringBuilder("INSERT INTO " + name + " VALUES (");
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    create.Append(i > 0 ? ", " : "").Append(quoter.QuoteIdentifier(table.Columns[i].ColumnName, connection)).Append(" ").Append(SqlType(table.Columns[i].DataType));
                    insert.Append(i > 0 ? ", ?" : "?");
                }
                using (OdbcCommand command = new OdbcCommand(create.Append(")").ToString(), connection))
                    command.ExecuteNonQuery();
                using (OdbcCommand command = new OdbcCommand(insert.Append(")").ToString(), connection))
                {
                    foreach (DataColumn column in table.Columns)
                        command.Parameters.Add(new OdbcParameter());
                    foreach (DataRow row in table.Rows)
                    {
                        for (int i = 0; i < table.Columns.Count; i++)
                            command.Parameters[i].Value = row[i];
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static string SqlType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return "BIT";
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.Int32: return "INTEGER";
                case TypeCode.Int64: case TypeCode.UInt16: case TypeCode.UInt32: case TypeCode.UInt64: case TypeCode.Decimal: return "DECIMAL(28,8)";
                case TypeCode.Single: case TypeCode.Double: return "FLOAT";
                case TypeCode.DateTime: return "DATETIME";
                default: return "VARCHAR(255)";
            }
        }
    }
}
