using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Devart.Data.Export
{
    public enum PageFormat
    {
        A4,
        A3,
        Letter,
        Legal,
        Tabloid
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// How the table-drawing formats (HTML, RTF, PDF) draw the table's border.
    /// </summary>
    public class TableStyle
    {
        public int BorderWidth { get; set; } = 1;
        public Color BorderColor { get; set; } = Color.Black;
    }

    /// <summary>
    /// One export format: its options and the writer. The table handed to Export holds the rows
    /// and columns to write, under the names to write; a column's ExtendedProperties may carry
    /// "Format" (a format string) and "NullString" (the text of a null).
    /// </summary>
    public abstract class DataExport
    {
        /// <summary>0-based index of the first row written.</summary>
        public int StartRecordIndex { get; set; }

        /// <summary>Rows written from StartRecordIndex; 0 or less writes all that follow.</summary>
        public int ExportRecordCount { get; set; }

        /// <summary>The options object of the format, written by SaveOptions.</summary>
        protected abstract object OptionsObject { get; }

        public abstract void Export(DataTable table, string fileName);

        /// <summary>
        /// Writes the format's options (each readable property of the options) as an XML template.
        /// </summary>
        public void SaveOptions(string fileName)
        {
            if (fileName == null || fileName.Length == 0)
                throw new ArgumentException("The template file name is empty.", "fileName");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("ExportOptions");
                writer.WriteAttributeString("Format", GetType().Name);
                writer.WriteElementString("StartRecordIndex", StartRecordIndex.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("ExportRecordCount", ExportRecordCount.ToString(CultureInfo.InvariantCulture));
                foreach (PropertyInfo property in OptionsObject.GetType().GetProperties())
                {
                    object value = property.GetValue(OptionsObject, null);
                    if (value is TableStyle)
                        value = ((TableStyle)value).BorderWidth.ToString(CultureInfo.InvariantCulture) + ";" + ColorTranslator.ToHtml(((TableStyle)value).BorderColor);
                    else if (value is System.Text.Encoding)
                        value = ((System.Text.Encoding)value).WebName;
                    writer.WriteElementString(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>The text of a value, by the column's format string and null text.</summary>
        public static string FormatValue(DataColumn column, object value)
        {
            if (value == null || value == DBNull.Value)
                return (column.ExtendedProperties["NullString"] as string) ?? string.Empty;
            string format = column.ExtendedProperties["Format"] as string;
            if (format != null && format.Length > 0 && value is IFormattable)
                return ((IFormattable)value).ToString(format, CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
