/*
 * Wizard page where the user edits one format string per data type and picks a type for each
 * visible column of the export grid. LoadState builds a table of column index, caption and guessed
 * type and binds it to the grid. SaveState first copies the text boxes into the shared FormatInfo
 * fields, then applies the chosen type's format to each exported column. LoadFromXml fills only
 * the text boxes, while SaveToXml writes the FormatInfo fields, so loaded values are written back
 * only after SaveState has run.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Data;
  using System.Xml;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.Utils;
  using DevExpress.XtraGrid.Columns;
  using DevExpress.XtraEditors.Repository;
  using DevExpress.XtraGrid.Views.Grid;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.Utils;

  public partial class DataFormatsPage : ScalableControl, IWizardPage
  {
    private Label lbInteger;
    private TextBox edInteger;
    private Label lbFloat;
    public string Caption
    {
      get { return ButtonCaptions.ab9(); }
    }

    public string Description
    {
      get { return ButtonCaptions.ab7(); }
    }

    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportDataFormatPage; }
    }

    public bool CanContinue
    {
      get
      {
        return true;
      }
    }

    public void LoadState(IWizard wizard)
    {
      // Any other wizard type leaves the grid unbound.
      DataExportWizard dataExportWizard = wizard as DataExportWizard;
      if (dataExportWizard == null)
        return;

      // A new table is built on every call, so type choices made earlier on this page are lost.
      // The id column keeps the column's AbsoluteIndex, so SaveState can find the right export
      // column even though hidden columns get no row.
      DataTable table = new DataTable();
      table.Columns.Add(new DataColumn("id", typeof(int)));
      table.Columns.Add(new DataColumn(ButtonCaptions.ab8(), typeof(string)));
      table.Columns.Add(new DataColumn(ButtonCaptions.ab6(), typeof(string)));
      colTypesGrid.DataSource = table;
      nameColumn.FieldName = ButtonCaptions.ab8();
      typeColumn.FieldName = ButtonCaptions.ab6();

      // A type is guessed first by matching the column's display format string against the current
      // format strings, then from its data type.
      foreach (GridColumn column in dataExportWizard.ExportView.Columns)
        if (column.VisibleIndex > -1)
          table.LoadDataRow(new object[] { column.AbsoluteIndex, column.Caption, 
            GetColumnType(column) }, true);
    }

    public void SaveState(IWizard wizard)
    {
      // This runs before the wizard check, so edited format strings are kept for SaveToXml
      // whatever the wizard is.
      SaveExportProperties();

      DataExportWizard dataExportWizard = wizard as DataExportWizard;
      if (dataExportWizard == null)
        return;

      DataTable table = colTypesGrid.DataSource as DataTable;

      // Row i of the view is read as row i of the table; the designer turns off sorting, filtering
      // and grouping in colView, which keeps the two orders the same.
      for (int i = 0; i < colView.RowCount; i++)
      {
        int index = (int)table.Rows[i]["id"];
        string strType = (string)table.Rows[i][ButtonCaptions.ab6()];
        // Any name not in GetFormat's switch, such as "String", falls back to stringFormat, which
        // keeps a default FormatInfo.
        FormatInfo formatInfo = GetFormat(strType);
        dataExportWizard.ExportView.Columns[index].DisplayFormat.FormatType = formatInfo.FormatType;
        dataExportWizard.ExportView.Columns[index].DisplayFormat.Format = formatInfo.Format;
        dataExportWizard.ExportView.Columns[index].DisplayFormat.FormatString = formatInfo.FormatString;
      }
    }

    public void LoadFromXml(XmlTextReader reader)
    {
      // The reader's next node must be the DataFormats element, or an ArgumentException is thrown.
      if (!reader.Read() || reader.Name != "DataFormats")
        throw new ArgumentException("Second subitem of the Root must be 'DataFormats'");

      // Unknown element names are skipped. The children are written as empty elements, so the
      // first end element read is the closing DataFormats tag, which ends the loop.
      while (reader.Read())
      {
        switch (reader.Name)
        {
          case "IntegerFormat": edInteger.Text = reader.GetAttribute("format"); break;
          case "FloatFormat": edFloat.Text = reader.GetAttribute("format"); break;
          case "CurrencyFormat": edCurrency.Text = reader.GetAttribute("format"); break;
          case "BooleanFormat": edBool.Text = reader.GetAttribute("format"); break;
          case "DateFormat": edDate.Text = reader.GetAttribute("format"); break;
          case "TimeFormat": edTime.Text = reader.GetAttribute("format"); break;
          case "DateTimeFormat": edDateTime.Text = reader.GetAttribute("format"); break;
        }

        if (reader.NodeType == XmlNodeType.EndElement)
          break;
      }
    }

    public void SaveToXml(XmlTextWriter writer)
    {
      // These element names must match the cases in LoadFromXml for a saved file to load again.
      writer.WriteStartElement("DataFormats");
      writer.WriteStartElement("IntegerFormat");
      writer.WriteAttributeString("format", intFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("FloatFormat");
      writer.WriteAttributeString("format", floatFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("CurrencyFormat");
      writer.WriteAttributeString("format", currencyFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("BooleanFormat");
      writer.WriteAttributeString("format", boolFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("DateFormat");
      writer.WriteAttributeString("format", dateFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("TimeFormat");
      writer.WriteAttributeString("format", timeFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteStartElement("DateTimeFormat");
      writer.WriteAttributeString("format", dateTimeFormat.FormatString);
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.Flush();
    }
  }
}
