using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace JallaRel.Common.Design
{
  /// <summary>
  /// A provider's helper for typed data sets, named in the registry (DswHelperServiceNET2) by its type string.
  /// </summary>
  public interface IDataSetHelperService
  {
    /// <summary>The provider's data set class (derived directly from DbDataSet) this helper serves.</summary>
    Type DataSetType { get; }
  }

  /// <summary>
  /// Writes a data set's schema, with the commands of its adapters kept in the schema when SaveSchemaInSource is set.
  /// </summary>
  public class SchemaExporter
  {
    private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
    private readonly List<System.Data.IDbDataAdapter> dataAdapters = new List<System.Data.IDbDataAdapter>();
    private bool saveSchemaInSource;

    public List<System.Data.IDbDataAdapter> GetDataAdapters()
    {
      return dataAdapters;
    }

    public bool SaveSchemaInSource
    {
      get { return saveSchemaInSource; }
      set { saveSchemaInSource = value; }
    }

    public void Export(DataSet dataSet, string fileName)
    {
      XmlDocument document = new XmlDocument();
      document.LoadXml(dataSet.GetXmlSchema());
      if (saveSchemaInSource && dataAdapters.Count > 0)
      {
        XmlElement annotation = document.CreateElement("xs", "annotation", XsdNamespace);
        XmlElement appInfo = document.CreateElement("xs", "appinfo", XsdNamespace);
        annotation.AppendChild(appInfo);
        foreach (System.Data.IDbDataAdapter adapter in dataAdapters)
        {
          XmlElement source = document.CreateElement("DataSource");
          if (adapter.TableMappings.Count > 0)
            source.SetAttribute("Table", ((System.Data.Common.DataTableMapping)adapter.TableMappings[0]).DataSetTable);
          AddCommand(source, "SelectCommand", adapter.SelectCommand);
          AddCommand(source, "InsertCommand", adapter.InsertCommand);
          AddCommand(source, "UpdateCommand", adapter.UpdateCommand);
          AddCommand(source, "DeleteCommand", adapter.DeleteCommand);
          appInfo.AppendChild(source);
        }
        document.DocumentElement.PrependChild(annotation);
      }
      document.Save(fileName);
    }

    private static void AddCommand(XmlElement source, string name, IDbCommand command)
    {
      if (command != null)
        source.SetAttribute(name, command.CommandText);
    }
  }

  /// <summary>
  /// Typed data set generation: the schema file, its project item and the custom tool that turns it into code.
  /// </summary>
  public static class DataSetHelpers
  {
    /// <summary>
    /// Creates the helper named by a type string; null when the string is empty or the type can't be made.
    /// </summary>
    public static IDataSetHelperService LoadDataSetHelper(string typeName)
    {
      if (Utils.IsEmpty(typeName))
        return null;
      try
      {
        Type type = Type.GetType(typeName, false);
        return type == null ? null : Activator.CreateInstance(type) as IDataSetHelperService;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Saves the schema of dataSet as fileName, adds the file to the project (when addToProject is set and it isn't
    /// there yet), sets its custom tool to generator and references the provider's assembly. Errors are shown under
    /// caption and give false.
    /// </summary>
    public static bool GenerateCodeForTypedDataSet(DbDataSet dataSet, string dataSetName, string fileName,
      IIdeProject project, bool addToProject, string generator, string caption, SchemaExporter exporter,
      IDataSetHelperService helper)
    {
      try
      {
        dataSet.DataSetName = dataSetName;
        exporter.Export(dataSet, fileName);

        IIdeProjectItem schemaItem = null;
        foreach (IIdeProjectItem item in project.Items)
        {
          if (item.Path == fileName)
          {
            schemaItem = item;
            break;
          }
        }
        if (schemaItem == null && addToProject)
          schemaItem = project.Items.AddFromFile(fileName);
        if (schemaItem != null)
          schemaItem.CustomTool = generator;

        if (helper != null)
          project.AddReference(helper.DataSetType.Assembly.FullName);
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
    }
  }

  public static class TypeHelpers
  {
    /// <summary>
    /// Fills info with the typed data sets whose schemas (.xsd items) the project holds: the full type name that the
    /// custom tool gives (the item's custom tool namespace, else the project's default one, plus the schema's data
    /// set name) maps to the schema's path. baseType is the class the typed data sets derive from.
    /// </summary>
    public static void GetTypedDataSetInfo(IIdeProject project, Type baseType, Hashtable info)
    {
      foreach (IIdeProjectItem item in project.Items)
      {
        if (string.Compare(Path.GetExtension(item.Path), ".xsd", StringComparison.OrdinalIgnoreCase) != 0 ||
          !File.Exists(item.Path))
          continue;
        DataSet schema = new DataSet();
        schema.ReadXmlSchema(item.Path);
        string ns = Utils.IsEmpty(item.CustomToolNamespace) ? project.DefaultNamespace : item.CustomToolNamespace;
        info[(Utils.IsEmpty(ns) ? "" : ns + ".") + schema.DataSetName] = item.Path;
      }
    }
  }
}
