using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using JallaRel.Common;
using JallaRel.Common.Design;
using Microsoft.Win32;
using Xunit;

namespace DataSetDesign.Tests
{
  public class ProviderDataSet : DbDataSet { }

  public class OrdersDataSet : ProviderDataSet { }

  public class ProviderDataSetHelper : IDataSetHelperService
  {
    public Type DataSetType { get { return typeof(ProviderDataSet); } }
  }

  public class DataSetEditorTests
  {
    // Saving a typed data set from the editor in the Borland IDE: its schema file in the project gets the tables,
    // their column mappings and the tables' commands, and the IDE's schema compiler regenerates the code.
    [Fact]
    public void SaveSchemaWritesTypedSchemaAndCompilesIt()
    {
      string dir = Path.Combine(Path.GetTempPath(), "DataSetDesign.Tests." + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      // The provider helpers are registered under HKLM; Mono keeps that hive in MONO_REGISTRY_PATH.
      Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Devart\\DataSetDesignTests"))
        key.SetValue("DswHelperServiceNET2", typeof(ProviderDataSetHelper).AssemblyQualifiedName);

      string schemaFile = Path.Combine(dir, "OrdersDataSet.xsd");
      new DataSet("OrdersDataSet").WriteXmlSchema(schemaFile);
      FakeOtaProject project = new FakeOtaProject { FileName = Path.Combine(dir, "Shop.bdsproj") };
      project.Files.Add(schemaFile);

      using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
      using (DataSetEditorControl editor = new DataSetEditorControl())
      {
        IServiceContainer services = (IServiceContainer)surface.GetService(typeof(IServiceContainer));
        services.AddService(typeof(IOTAProject), project);
        // Mono's form designer selects controls only; the data set is a component, so the host here has no selection.
        services.RemoveService(typeof(ISelectionService));
        IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
        OrdersDataSet dataSet = new OrdersDataSet { DataSetName = "OrdersDataSet" };
        host.Container.Add(dataSet, "ordersDataSet1");
        editor.BindDataSet(dataSet, new Bitmap(16, 16), null, null, null, delegate { });

        editor.AddTable();
        DbDataTable table = (DbDataTable)dataSet.Tables[0];
        table.TableName = "Orders";
        table.Columns.Add("Id", typeof(int));
        table.SelectCommand = new SqlCommand("SELECT Id FROM Orders");
        editor.SaveSchema();

        Assert.Equal("Id", table.TableMapping.ColumnMappings[0].SourceColumn);
        string schema = File.ReadAllText(schemaFile);
        Assert.Contains("name=\"Orders\"", schema);
        Assert.Contains("SelectCommand=\"SELECT Id FROM Orders\"", schema);
        Assert.Equal(new[] { schemaFile }, project.Compiled.ToArray());
      }
      Directory.Delete(dir, true);
    }
  }
}
