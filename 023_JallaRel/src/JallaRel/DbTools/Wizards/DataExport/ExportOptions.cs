/*
 * Holds the export format, the output path and the text-format settings, and turns them into an
 * export provider in GetExporter. FileName is filled lazily from GetDefaultPath and the default
 * file name. GetDefaultPath reads the ExportFolder value from the current user's registry and
 * falls back to the Personal folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraExport;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{

  /// <summary>
  /// General export options for every page.
  /// </summary>
  public class ExportOptions
  {
    /// <summary>
    /// Format chooses which provider GetExporter creates. It is a plain field, so it starts at the
    /// enum's default value.
    /// </summary>
    public ExportFormat Format;
    /// <summary>
    /// Default file name used in all pages.
    /// </summary>
    public string DefaultFileName
    {
      set { _defaultFileName = value; }
    }

    /// <summary>
    /// File name used in dump.
    /// </summary>
    public string FileName
    {
      get
      {
        // Reading FileName while it is null builds and stores the default, for example the export
        // folder joined with "expdata.html". Setting it back to null makes the next read rebuild
        // it.
        if (_strFileName == null)
          _strFileName = Path.Combine(GetDefaultPath(), _defaultFileName);
        return _strFileName;
      }

      set
      {
        _strFileName = value;
      }
    }

    // Management
    private string _strFileName = null;
    public bool CanRewrite = false;

    public string BeginString = string.Empty;
    public string EndString = string.Empty;
    public string Separator = "\t";
    public bool AlignColumnWidth = true;
    public bool QuoteData = false;

    private string _defaultFileName = "expdata.html";

    /// <summary>
    /// Get the exporter.
    /// </summary>
    /// <returns>Export result.</returns>
    public IExportProvider GetExporter()
    {
      IExportProvider exporter = null;
      // A Format outside these four cases leaves exporter null.
      switch (Format)
      {
        case ExportFormat.HTML:
          exporter = new ExportHtmlProvider(FileName);
          break;
        case ExportFormat.XML:
          exporter = new ExportXmlProvider(FileName);
          break;
        case ExportFormat.Text:
          exporter = new ExportTxtProvider(FileName);
          break;
        case ExportFormat.Excel:
          exporter = new ExportXlsProvider(FileName);
          break;
      }

      // Set attribute of ExportTxtProvider
      if (Format == ExportFormat.Text)
      {
        // Only the text provider receives the separator, quoting, alignment and begin and end
        // strings, so the other formats ignore those fields.
        ExportTxtProvider p = exporter as ExportTxtProvider;

        p.AlignColumnWidth = this.AlignColumnWidth;
        p.BeginString = this.BeginString;
        p.EndString = this.EndString;
        p.QuoteData = this.QuoteData;
        p.Separator = this.Separator;
      }

      return exporter;
    }

    public static string GetExtension
(ExportFormat format)
    {
      // Any format other than XML, Text or Excel maps to "html".
      switch (format)
      {
        case ExportFormat.XML:
          return "xml";
        case ExportFormat.Text:
          return "txt";
        case ExportFormat.Excel:
          return "xls";
        default:
          return "html";
      }
    }

    /// <summary>
    /// Get default path of the output file
    /// </summary>
    /// <returns>A string</returns>
    public static string GetDefaultPath()
    {
      // After the first call the folder is kept in the static _folder and returned without reading
      // the registry again.
      if (_folder != null)
        return _folder;

      string defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

      string regPath = (string)ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey]
                     + @"Folders\";

      RegistryKey regKey = Registry.CurrentUser.CreateSubKey(regPath);
      if (regKey != null)
      {
        // CreateSubKey opens the key or creates it. When ExportFolder is missing, GetValue returns
        // the Personal folder passed as the default.
        defaultPath = regKey.GetValue("ExportFolder", defaultPath).ToString();
        regKey.Close();
      }

      _folder = defaultPath;
      return _folder;
    }
    
    private static string _folder = null;
  }
}
