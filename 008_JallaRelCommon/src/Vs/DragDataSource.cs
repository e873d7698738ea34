using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;

namespace JallaRel.Common.Vs
{
  /// <summary>
  /// What the DataSet Manager window drags onto a form: the tables and columns (Items), for each the relation it is
  /// reached through or null (Relations), its kind ("Table", "Column", "ExpressionColumn", "ParentRelationColumn") (Kinds), and
  /// whether the controls go through a DataLink (UseLink). Dropped as a toolbox item, it creates a grid for each table and
  /// a bound text box for each column.
  /// </summary>
  internal class DragDataSource : ToolboxItem
  {
    private readonly object[] items;
    private readonly DataRelation[] relations;
    private readonly string[] kinds;
    private readonly bool useLink;

    internal DragDataSource(object[] items, DataRelation[] relations, string[] kinds, bool useLink)
    {
      this.items = items;
      this.relations = relations;
      this.kinds = kinds;
      this.useLink = useLink;
      DisplayName = "DataSet Manager data";
    }

    internal object[] Items() { return items; }
    internal DataRelation[] Relations() { return relations; }
    internal string[] Kinds() { return kinds; }
    internal bool UseLink() { return useLink; }

    protected override IComponent[] CreateComponentsCore(IDesignerHost host)
    {
      IComponent[] components = new IComponent[items.Length];
      for (int i = 0; i < items.Length; i++)
      {
        DataColumn column = items[i] as DataColumn;
        if (items[i] is DataTable)
        {
          DataGridView grid = (DataGridView)host.CreateComponent(typeof(DataGridView));
          grid.DataSource = items[i];
          if (relations[i] != null)
            grid.DataMember = relations[i].RelationName;
          components[i] = grid;
        }
        else if (column != null)
        {
          TextBox textBox = (TextBox)host.CreateComponent(typeof(TextBox));
          textBox.DataBindings.Add("Text", relations[i] == null ? column.Table : relations[i].ParentTable,
            relations[i] == null ? column.ColumnName : relations[i].RelationName + "." + column.ColumnName);
          components[i] = textBox;
        }
      }
      return components;
    }
  }
}
