/*
 * Holds the settings of one data export (format, target file, header and footer text, and text
 * layout) and turns them into the matching DevExpress export provider. The target file name
 * defaults lazily to a file in a folder that is read once from the user's registry and then cached
 * for the whole process.
 */
using System.IO;
using DevExpress.XtraExport;
using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ExportOptions
	{
		public ExportFormat Format;
		public string BeginString = string.Empty;
		public string EndString = string.Empty;
		public bool CanRewrite;

		#region Text Export properties

		public string Separator = "\t";
		public bool AlignColumnWidth = true;
		public bool QuoteData = false;

		#endregion

		#region Private fields

		private string m_fileName;
		private string m_defaultFileName = "expdata.html";
		private static string m_defaultPath;

		#endregion

		#region Public properties

		public string DefaultFileName
		{
			set { m_defaultFileName = value; }
		}

		public string FileName
		{
			get
			{
				// The default is built on the first read, for example "<export
				// folder>\expdata.html", and then kept, so a DefaultFileName set after that read
				// has no effect.
				if (m_fileName == null) 
					m_fileName = Path.Combine(GetDefaultPath(), m_defaultFileName);
				return m_fileName;
			}

			set { m_fileName = value; }
		}

		#endregion

		#region Public members

		public static string GetExtension(ExportFormat format)
		{
			switch (format)
			{
				case ExportFormat.XML: return "xml";
				case ExportFormat.Text: return "txt";
				case ExportFormat.Excel: return "xls";
				// HTML and any format not listed here map to "html".
				default: return "html";
			}
		}

		public IExportProvider GetExporter()
		{
			IExportProvider result = null;

			switch (Format)
			{
				case ExportFormat.HTML:
					result = new ExportHtmlProvider(FileName);
					break;
				case ExportFormat.XML:
					result = new ExportXmlProvider(FileName);
					break;
				case ExportFormat.Text:
					result = new ExportTxtProvider(FileName);
					break;
				case ExportFormat.Excel:
					result = new ExportXlsProvider(FileName);
					break;
			}

			// Only the text provider takes the header, footer, separator, quoting and alignment
			// settings.
			if (Format == ExportFormat.Text)
			{
				ExportTxtProvider provider = result as ExportTxtProvider;
				provider.AlignColumnWidth = AlignColumnWidth;
				provider.BeginString = BeginString;
				provider.EndString = EndString;
				provider.QuoteData = QuoteData;
				provider.Separator = Separator;
			}

			return result;
		}

		public static string GetDefaultPath()
		{
			if (m_defaultPath != null) 
				return m_defaultPath;

			string result = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// CreateSubKey opens the key or creates it when it is missing; an ExportFolder value
			// there overrides the Personal folder.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(
				ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\");
			if (key != null)
			{
				result = key.GetValue("ExportFolder", result).ToString();
				key.Close();
			}
			// The path is cached in a static field, so registry changes after the first call are
			// not seen.
			m_defaultPath = result;
			return m_defaultPath;
		}
		#endregion
	}
}
