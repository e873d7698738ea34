/*
 * Chooses the output format for export: HTML, XML, Excel or text.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
  public enum ExportFormat
  {
    HTML = 0,
    XML = 1,
    Excel = 2,
    Text = 3
  }
}
