using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.Common.Vs;
using JallaRel.Data;
using Xunit;

namespace DataSetDesign.Tests
{
  public class DataDropTests
  {
    // A table dragged from the DataSet Manager onto a grid binds the grid through a DataLink made for the table, and
    // a second drop of the same table reuses that link instead of adding another.
    [Fact]
    public void LinkDropBindsGridThroughOneDataLink()
    {
      using (DesignSurface surface = new DesignSurface(typeof(UserControl)))
      {
        IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
        DataGridView grid = (DataGridView)host.CreateComponent(typeof(DataGridView), "grid1");
        ((Control)host.RootComponent).Controls.Add(grid);

        DbDataTable table = new DbDataTable("Orders");
        table.Columns.Add("Id", typeof(int));
        new Container().Add(table, "orders");
        DragDataSource source = new DragDataSource(new object[] { table }, new DataRelation[] { null },
          new string[] { "Table" }, true);

        // Mono's Behavior constructor is not implemented, so the behaviour is made without running it; binding uses
        // only the designer host.
        DataDropBehavior behavior = (DataDropBehavior)FormatterServices.GetUninitializedObject(typeof(DataDropBehavior));
        typeof(DataDropBehavior).GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behavior, host);
        MethodInfo bind = typeof(DataDropBehavior).GetMethod("BindControl", BindingFlags.Instance | BindingFlags.NonPublic);
        bind.Invoke(behavior, new object[] { grid, source });
        bind.Invoke(behavior, new object[] { grid, source });

        DataLink link = (DataLink)host.Container.Components["OrdersLink"];
        Assert.Same(table, link.DataSource);
        Assert.Same(link, grid.DataSource);
        int links = 0;
        foreach (IComponent component in host.Container.Components)
          if (component is DataLink)
            links++;
        Assert.Equal(1, links);
      }
    }
  }
}
