/*
 * Formats the rows of an IDataReader as fixed-width text. FormatHeader reads the reader's schema,
 * works out a width for each column, and writes the padded column names followed by a line of
 * dashes. It also records in columnLocator the character offset where each column starts.
 * FormatRecord then places the current row's values at those offsets. FormatHeader must run before
 * FormatRecord, because columnLocator stays null until then, and both methods clear and reuse the
 * one StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace JallaRel.DbTools
{
    internal class DataFormatter
    {
        private System.Text.StringBuilder    sb = new System.Text.StringBuilder();
        private int[]                        columnLocator;
        private IDataReader                  dataReader;

        public DataFormatter(IDataReader dataReader)
        {
            this.dataReader = dataReader;
        }

        public string FormatHeader()
        {
            DataTable schemaTable = dataReader.GetSchemaTable();

            // Entry 0 stays 0, and each later entry is the previous start plus that column's width
            // plus one separator space; for example, widths 11 and 5 give offsets 0 and 12.
            columnLocator = new int[schemaTable.Rows.Count];

            sb.Remove(0, sb.Length);

            StringBuilder sbSplitter = new StringBuilder();

            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                string columnName = schemaTable.Rows[i]["ColumnName"].ToString();

                int space = GetColumnWidth(schemaTable.Rows[i]);

                if (i < schemaTable.Rows.Count - 1)
                    columnLocator[i + 1] = columnLocator[i] + space + 1;

                sb.AppendFormat("{0} ", columnName.PadRight(space));

                sbSplitter.AppendFormat(string.Format("{0} ", "".PadRight(space, '-')));
            }

            // The header is the names line, a CRLF, then the dashed line, which has the same
            // widths.
            return sb.AppendFormat("\r\n{0}",sbSplitter.ToString()).ToString();
        }

        public string FormatRecord()
        {
            sb.Remove(0, sb.Length);

            for (int i = 0; i < dataReader.FieldCount; i++)
            {
                string value = GetColumnValue(dataReader, i);

                // Padding is added only when the text so far is shorter than the column's start,
                // and values are never cut; a value longer than its column pushes the next value
                // directly after it.
                if (columnLocator[i] > sb.Length)
                    sb.Append("".PadRight(columnLocator[i] - sb.Length));

                sb.Append(value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Chooses a display width from the schema row's DataType, using fixed widths for numbers
        /// and bool and the declared size for strings. Long columns over 4000 in size, byte arrays
        /// and other types use the length of their SR placeholder text. The width is then raised to
        /// at least the column name's length, so a bool column named "IsActive" gets 8 instead of
        /// 5.
        /// </summary>
        private static int GetColumnWidth(DataRow row)
        {
            System.Type type = (System.Type)row["DataType"];

            int width;

            if ((bool)row["IsLong"] && (int)row["ColumnSize"] > 4000)
                width = SR.LongObject.Length;
			else if (type == typeof(int))
				width = 11;
            else if (type == typeof(string))
                width = (int)row["ColumnSize"];
			else if (type == typeof(double))
				width = 23;
			else if (type == typeof(decimal))
				width = 23;
			else if (type == typeof(float))
				width = 23;
			else if (type == typeof(DateTime))
				width = DateTime.MaxValue.ToString().Length;
			else if (type == typeof(TimeSpan))
				width = TimeSpan.MaxValue.ToString().Length;
			else if (type == typeof(bool))
                width = 5;
            else if (type == typeof(byte[]))
                width = SR.Bytes.Length;
            else
                width = SR.Object.Length;

            if (width < row["ColumnName"].ToString().Length)
                width = row["ColumnName"].ToString().Length;

            return width;
        }

        /// <summary>
        /// Fetches the schema table again on every call, which means once per field of each record.
        /// Long, binary and unlisted types return the same SR placeholders that GetColumnWidth
        /// sized for, while the listed simple types return GetValue(i).ToString().
        /// </summary>
        private static string GetColumnValue(IDataReader reader, int i)
        {
            DataTable schemaTable = reader.GetSchemaTable();

            if ((bool)schemaTable.Rows[i]["IsLong"] && (int)schemaTable.Rows[i]["ColumnSize"] > 4000)
                return SR.LongObject;

            System.Type refType = (System.Type)schemaTable.Rows[i]["DataType"];

            if (refType == typeof(byte[]))
                return SR.Bytes;
            else if (refType == typeof(int) ||
                refType == typeof(double) ||
                refType == typeof(float) ||
                refType == typeof(byte) ||
                refType == typeof(char) ||
				refType == typeof(decimal) || 
				refType == typeof(string) ||
				refType == typeof(DateTime) ||
				refType == typeof(TimeSpan) ||
				refType == typeof(bool))
				return reader.GetValue(i).ToString();
            else
                return SR.Object;
        }
    }
}
