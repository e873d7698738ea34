/*
 * Handles dragging data items (tables and columns held by a DragDataSource) onto a Windows Forms
 * design surface. OnDragEnter marks a drag as a data drag when it enters over a control's
 * component glyph. OnDragOver then picks Copy, Link or None through GetDropEffect, which uses
 * FindDropTarget to find the control under the cursor. On drop, Copy asks the root control's
 * designer to create controls for the items, and Link binds the control under the cursor through
 * BindControl, which may add or reuse DataLink components in the host container. The isDataDrag
 * flag is shared by all drag handlers; while it is false, every event is passed to the base
 * behavior, and each drop runs inside a designer transaction unless the host already has one open.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.Data;
using JallaRel.Data;

namespace JallaRel.Common.Vs
{
  /// <summary>
  /// The true passed to the base constructor lets messages this behavior does not handle reach the
  /// parent behavior on the BehaviorService stack.
  /// </summary>
  internal class DataDropBehavior : Behavior
  {
    private System.Windows.Forms.Design.Behavior.BehaviorService behaviorService;
    private System.ComponentModel.Design.IDesignerHost host;
    /// <summary>
    /// True only between an OnDragEnter over a control glyph and the next drag leave or drop. While
    /// it is false, OnDragOver, OnDragLeave and OnDragDrop defer to the base behavior.
    /// </summary>
    private bool isDataDrag;
    private System.Windows.Forms.Control rootControl;
    /// <summary>
    /// Items(), Kinds() and Relations() are read in parallel. For a single item, index 0 of each
    /// describes that item.
    /// </summary>
    private DragDataSource dataSource;

    internal DataDropBehavior(System.ComponentModel.Design.IDesignerHost host, System.Windows.Forms.Design.Behavior.BehaviorService behaviorService,
      DragDataSource dataSource)
      : base(true, behaviorService)
    {
      this.host = host;
      this.behaviorService = behaviorService;
      // The host's root component must be a Control, or this cast throws when the behavior is
      // constructed.
      this.rootControl = (System.Windows.Forms.Control) host.RootComponent;
      this.dataSource = dataSource;
    }

    public override void OnDragDrop(System.Windows.Forms.Design.Behavior.Glyph glyph, System.Windows.Forms.DragEventArgs
      e)
    {
      if (this.isDataDrag)
      {
        // The flag is cleared before the early returns, so the next drag starts from a clean
        // state.
        this.isDataDrag = false;
        if (e.Effect == DragDropEffects.None)
          return;
        // An empty or missing item list gives nothing to create or bind, so the drop is ignored.
        if (this.dataSource == null || this.dataSource.Items() == null || this.dataSource.Items().Length == 0)
          return;
        
        // Any exception from ApplyDrop stops here. ApplyDrop has already cancelled its own
        // transaction before rethrowing.
        try
        {
          // Copy always creates controls on the root, while Link searches again for the control
          // under the cursor, using the same walk that GetDropEffect used during the drag.
          if (e.Effect == DragDropEffects.Copy)
          {
            this.ApplyDrop(this.rootControl, e);
          }
          else if (e.Effect == DragDropEffects.Link)
          {
            Control control = DataDropBehavior.FindDropTarget(this.host, this.rootControl, new Point(e.X, e.Y));
            this.ApplyDrop(control, e);
          }
        }
        catch
        {
        }
      }
      else
      {
        base.OnDragDrop(glyph, e);
      }
    }

    /// <summary>
    /// Wraps the drop in a designer transaction so it can be undone as one step, unless the host is
    /// already inside a transaction owned by someone else. Copy goes through the designer's
    /// CreateTool, and Link goes through BindControl.
    /// </summary>
    private void ApplyDrop(System.Windows.Forms.Control target, System.Windows.Forms.DragEventArgs e)
    {
      DesignerTransaction designerTransaction = null;
      if (!this.host.InTransaction)
      {
        // Builds the undo description from item names. For a table "Orders" and a column "Id" it
        // gives "Orders, Id". An item of any other type adds only the separator.
        string names = "";
        if (this.dataSource.Items().Length > 0)
        {
          for (int index = 0; index < this.dataSource.Items().Length; ++index)
          {
            if (index > 0)
              names += ", ";
            if (this.dataSource.Items()[index] is DbDataTable)
              names += ((DataTable) (DbDataTable) this.dataSource.Items()[index]).TableName;
            if (this.dataSource.Items()[index] is DataColumn)
              names += ((DataColumn) this.dataSource.Items()[index]).ColumnName;
          }
        }
        else
          return;
        string description;
        if (e.Effect == DragDropEffects.Copy)
          description = string.Format("Create user interface for {0} from DataSet Manager window", names);
        else
          description = string.Format("Bind {0} from DataSet Manager window to {1}.", names, target.Name);
        designerTransaction = this.host.CreateTransaction(description);
      }
      try
      {
        if (e.Effect == DragDropEffects.Copy)
        {
          // Copy calls the designer's non-public CreateTool(ToolboxItem, Point), found by
          // reflection, passing the data source and the drop's screen point. If the target's
          // designer is not a ParentControlDesigner, or the method is not found, nothing is
          // created.
          ParentControlDesigner designer = this.host.GetDesigner((IComponent) target) as ParentControlDesigner;
          if (designer != null)
          {
            MethodInfo methodInfo = designer.GetType().GetMethod("CreateTool", BindingFlags.Instance | BindingFlags.NonPublic,
              null, new Type[2]
              {
                typeof (ToolboxItem),
                typeof (Point)
              }, null);
            if (methodInfo != null)
              methodInfo.Invoke(designer, new object[2]
              {
                this.dataSource,
                new Point(e.X, e.Y)
              });
          }
        }
        else
        {
          if (e.Effect != DragDropEffects.Link)
            return;
          this.BindControl(target, this.dataSource);
        }
      }
      catch
      {
        // Cancelling rolls back any component this drop already added, such as a new DataLink. The
        // exception is then rethrown to OnDragDrop.
        if (designerTransaction != null)
          designerTransaction.Cancel();
        throw;
      }
      // Only a transaction opened here is committed, because an outer transaction belongs to its
      // creator.
      if (designerTransaction == null)
        return;
      designerTransaction.Commit();
    }

    public override void OnDragEnter(System.Windows.Forms.Design.Behavior.Glyph glyph, System.Windows.Forms.DragEventArgs
      e)
    {
      // Activates the designer view before the drag is judged.
      this.host.Activate();
      if (this.IsControlGlyph(glyph, e))
      {
        // Copy is only a starting effect. OnDragOver replaces it as the cursor moves.
        e.Effect = DragDropEffects.Copy;
        this.isDataDrag = true;
      }
      else
      {
        this.isDataDrag = false;
        base.OnDragEnter(glyph, e);
      }
    }

    public override void OnDragLeave(System.Windows.Forms.Design.Behavior.Glyph glyph, System.EventArgs e)
    {
      if (this.isDataDrag)
      {
        this.isDataDrag = false;
      }
      else
      {
        base.OnDragLeave(glyph, e);
      }
    }

    public override void OnDragOver(System.Windows.Forms.Design.Behavior.Glyph glyph, System.Windows.Forms.DragEventArgs
      e)
    {
      if (this.isDataDrag)
      {
        // Outside the root's client area the effect becomes None, so a drop there is refused.
        if (this.IsInsideRoot(new Point(e.X, e.Y)))
          e.Effect = this.GetDropEffect(new Point(e.X, e.Y));
        else
          e.Effect = DragDropEffects.None;
      }
      else
      {
        base.OnDragOver(glyph, e);
      }
    }

    /// <summary>
    /// Walks down from parent to the deepest visible child under the screen point that belongs to
    /// this host's container or is sited in an INestedContainer. Example: form → panel1 → textBox1,
    /// all host components, returns textBox1. If the child under the point is not one of the host's
    /// components, the walk stops and returns panel1. It throws when the host has no container or
    /// component collection.
    /// </summary>
    internal static System.Windows.Forms.Control FindDropTarget(System.ComponentModel.Design.IDesignerHost host,
      System.Windows.Forms.Control parent, Point screenPoint)
    {
      if (host == null || host.Container == null || host.Container.Components == null)
        throw new Exception("Unexpected null element.");
      Point point = parent.PointToClient(screenPoint);
      Control childAtPoint = parent.GetChildAtPoint(point, GetChildAtPointSkip.Invisible);
      if (childAtPoint == null || !DataDropBehavior.ContainsControl(host, childAtPoint) && !(childAtPoint.Container is
        INestedContainer))
        return parent;
      else
        return DataDropBehavior.FindDropTarget(host, childAtPoint, screenPoint);
    }

    /// <summary>
    /// Link means BindControl can bind the single dragged item to the target directly. Copy means
    /// controls are created on the root instead. The root itself, several items, and targets
    /// lacking the needed properties all give Copy. None is returned only when no target is found.
    /// </summary>
    private DragDropEffects GetDropEffect(Point screenPoint)
    {
      Control target = DataDropBehavior.FindDropTarget(this.host, this.rootControl, screenPoint);
      if (target != null)
      {
        if (Control.ReferenceEquals(target, this.rootControl))
          return DragDropEffects.Copy;
        if (this.dataSource.Items().Length != 1)
          return DragDropEffects.Copy;
        if (this.dataSource.Items()[0] is DbDataTable)
        {
          // A single table needs a target with a DataSource property.
          PropertyInfo property = target.GetType().GetProperty("DataSource");
          if (property == null)
            return DragDropEffects.Copy;
          // When Relations()[0] is set, BindControl also needs a DataMember property, so a target without
          // one is offered Copy here instead of failing there.
          if (this.dataSource.Relations()[0] != null)
          {
            PropertyInfo propertyInfo = target.GetType().GetProperty("DataMember");
            if (propertyInfo == null)
              return DragDropEffects.Copy;
          }
          return DragDropEffects.Link;
        }
        if (this.dataSource.Items()[0] is DataColumn)
        {
          // A single column needs a target with a DataBindings property.
          PropertyInfo dataBindingsProperty = target.GetType().GetProperty("DataBindings");
          if (dataBindingsProperty == null)
            return DragDropEffects.Copy;
          // Expression and parent-relation columns whose table belongs to a DataSet can be bound
          // as a lookup. This needs DataSource, DisplayMember and ValueMember properties and a
          // non-null bindings collection.
          if (this.dataSource.Kinds()[0] == "ExpressionColumn" || this.dataSource.Kinds()[0] == "ParentRelationColumn")
          {
            if (((DataColumn) this.dataSource.Items()[0]).Table.DataSet != null)
            {
              PropertyInfo property = target.GetType().GetProperty("DataSource");
              PropertyInfo displayMemberProperty = target.GetType().GetProperty("DisplayMember");
              PropertyInfo valueMemberProperty = target.GetType().GetProperty("ValueMember");
              ControlBindingsCollection bindingsCollection = (ControlBindingsCollection)
                dataBindingsProperty.GetValue(target, null);
              if (property != null && displayMemberProperty != null && valueMemberProperty != null && bindingsCollection !=
                null)
                return DragDropEffects.Link;
              else
                return DragDropEffects.Copy;
            }
          }
          // Other columns need the target type, or one of its base types, to declare a default
          // binding property with a non-empty name.
          object[] customAttributes = target.GetType().GetCustomAttributes(typeof(DefaultBindingPropertyAttribute),
            true);
          string str = string.Empty;
          if (customAttributes != null && customAttributes.Length > 0)
            str = ((DefaultBindingPropertyAttribute) customAttributes[0]).Name;
          if (str == null || str == string.Empty)
            return DragDropEffects.Copy;
          if ((ControlBindingsCollection) dataBindingsProperty.GetValue(target, null) == null)
            return DragDropEffects.Copy;
          return DragDropEffects.Link;
        }
        else
          return DragDropEffects.Copy;
      }
      else
        return DragDropEffects.None;
    }

    private bool IsControlGlyph(System.Windows.Forms.Design.Behavior.Glyph glyph, System.Windows.Forms.DragEventArgs e)
    {
      return glyph is ComponentGlyph && ((ComponentGlyph) glyph).RelatedComponent is Control;
    }

    /// <summary>
    /// Converts the screen point into the root's client coordinates before testing it against the
    /// client rectangle.
    /// </summary>
    private bool IsInsideRoot(Point screenPoint)
    {
      Point point = this.rootControl.PointToClient(screenPoint);
      return this.rootControl.ClientRectangle.Contains(point);
    }

    /// <summary>
    /// Matches by reference identity against every component in the host container, so a control
    /// that is not sited in this host returns false.
    /// </summary>
    internal static bool ContainsControl(System.ComponentModel.Design.IDesignerHost host, System.Windows.Forms.Control control)
    {
      foreach (IComponent component in host.Container.Components)
      {
        if (object.ReferenceEquals(component, control))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Binds the single dragged item to the target. A table sets DataSource, and DataMember as well
    /// when a relation is given. A column adds either a lookup binding or a binding on the default
    /// property. More than one item, or a null item, leaves the target untouched.
    /// </summary>
    private void BindControl(System.Windows.Forms.Control target, DragDataSource source)
    {
      if (target == null || source.Items() == null || source.Items().Length != 1 || source.Items()[0] == null)
        return;
      if (source.Items()[0] is DataTable)
      {
        PropertyInfo property = target.GetType().GetProperty("DataSource");
        if (property == null)
          return;
        PropertyInfo propertyInfo = null;
        // When a relation is present, binding needs DataMember as well. If the target lacks it, a
        // message is shown and nothing is changed.
        if (source.Relations()[0] != null)
        {
          propertyInfo = target.GetType().GetProperty("DataMember");
          if (propertyInfo == null)
          {
            MessageBox.Show(target.Name + " control does not have DataMember property", "Devart DataSet Manager",
              MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
          }
        }
        DataTable dataTable = (DataTable) source.Items()[0];
        IListSource listSource = dataTable;
        // A DataLink is placed between the table and the control when the table, or its DataSet,
        // is sited in a container other than this host, or when UseLink() is true. Otherwise the table
        // itself is bound.
        if (dataTable.DataSet == null && dataTable.Site.Container != this.host || dataTable.DataSet != null && dataTable.DataSet.Site.Container != this.host || source.UseLink())
        {
          bool linkFound = false;
          foreach (IComponent component in this.host.Container.Components)
          {
            DataLink dataLink = component as DataLink;
            // An existing link is reused when it has the same table and a matching member: the
            // relation name when Relations()[0] is set, an empty member otherwise. Repeated drops
            // therefore do not add duplicate links.
            if (dataLink != null && dataLink.DataSource == (object) dataTable && (source.Relations()[0] != null &&
              dataLink.DataMember == source.Relations()[0].RelationName || source.Relations()[0] == null &&
              Utils.IsEmpty(dataLink.DataMember)))
            {
              linkFound = true;
              listSource = (IListSource) dataLink;
              break;
            }
          }
          if (!linkFound)
          {
            DataLink component = new DataLink();
            component.DataSource = dataTable;
            if (source.Relations()[0] != null)
            {
              component.DataMember = source.Relations()[0].RelationName;
              this.host.Container.Add((IComponent) component, ToolWindowHelper.UniqueComponentName(this.host, source.Relations()[0].RelationName +
                "Link"));
            }
            else
              this.host.Container.Add((IComponent) component, ToolWindowHelper.UniqueComponentName(this.host, dataTable.TableName +
                "Link"));
            listSource = (IListSource) component;
          }
        }
        // Both properties are cleared before the new values are set, so the new DataSource is
        // never combined with the old DataMember.
        property.SetValue(target, null, null);
        if (propertyInfo != null)
          propertyInfo.SetValue(target, null, null);
        property.SetValue(target, listSource, null);
        // Without a relation, DataMember stays null and the table or link is bound as a whole.
        if (source.Relations()[0] == null)
          return;
        // propertyInfo cannot be null here, because a relation being present already forced the
        // DataMember check above.
        propertyInfo.SetValue(target, source.Relations()[0].RelationName, null);
      }
      else
      {
        if (!(source.Items()[0] is DataColumn))
          return;
        DataColumn dataColumn = (DataColumn) source.Items()[0];
        PropertyInfo dataBindingsProperty = target.GetType().GetProperty("DataBindings");
        if (dataBindingsProperty == null)
          return;
        IListSource bindingSource = null;
        // Picks the table the column binding is based on. With no relation it is the column's own
        // table. A ParentRelationColumn uses the relation's child table, which needs exactly one
        // column on each side. Any other relation uses the parent table, and the binding member
        // later becomes "Relation.Column".
        if (source.Relations()[0] == null)
          bindingSource = dataColumn.Table;
        else if (source.Kinds()[0] == "ParentRelationColumn")
        {
          if (source.Relations()[0].ParentColumns.Length != 1 || source.Relations()[0].ChildColumns.Length != 1)
          {
            MessageBox.Show("ParentRelation must have 1 ParentColumn and 1 ChildColumn.", "Devart DataSet Manager",
              MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
          }
          bindingSource = source.Relations()[0].ChildTable;
        }
        else
          bindingSource = source.Relations()[0].ParentTable;
        // Each branch above assigned a DataTable, so this cast holds.
        DataTable dataTable = (DataTable) bindingSource;
        bool throughLink = false;
        if (dataTable.DataSet == null && dataTable.Site.Container != this.host || dataTable.DataSet != null && dataTable.DataSet.Site.Container != this.host || source.UseLink())
        {
          throughLink = true;
          DataLink link = null;
          foreach (IComponent component in this.host.Container.Components)
          {
            DataLink dataLink = component as DataLink;
            // A reusable link must point at the same table. For relation kinds other than
            // ParentRelationColumn, its member must also equal the relation name; in every other
            // case its member must be empty.
            if (dataLink != null && dataLink.DataSource == (object) dataTable && (source.Relations()[0] != null &&
              source.Kinds()[0] != "ParentRelationColumn" && dataLink.DataMember == source.Relations()[0].RelationName ||
              (source.Relations()[0] == null || source.Relations()[0] != null && source.Kinds()[0] == "ParentRelationColumn") &&
              Utils.IsEmpty(dataLink.DataMember)))
            {
              link = dataLink;
              break;
            }
          }
          if (link == null)
          {
            link = new DataLink();
            link.DataSource = dataTable;
            if (source.Relations()[0] != null && source.Kinds()[0] != "ParentRelationColumn")
            {
              link.DataMember = source.Relations()[0].RelationName;
              this.host.Container.Add((IComponent) link, ToolWindowHelper.UniqueComponentName(this.host, source.Relations()[0].RelationName +
                "Link"));
            }
            else
              this.host.Container.Add((IComponent) link, ToolWindowHelper.UniqueComponentName(this.host, dataTable.TableName +
                "Link"));
          }
          bindingSource = (IListSource) link;
        }
        PropertyInfo dataSourceProperty = target.GetType().GetProperty("DataSource");
        PropertyInfo displayMemberProperty = target.GetType().GetProperty("DisplayMember");
        PropertyInfo valueMemberProperty = target.GetType().GetProperty("ValueMember");
        ControlBindingsCollection bindingsCollection = (ControlBindingsCollection) dataBindingsProperty.GetValue(target,
          null);
        // For lookup-capable controls, the previous lookup is removed completely. DisplayMember
        // and DataSource are cleared, the SelectedValue binding is dropped, and ValueMember is
        // cleared.
        if (dataSourceProperty != null && displayMemberProperty != null && valueMemberProperty != null && bindingsCollection != null)
        {
          displayMemberProperty.SetValue(target, null, null);
          dataSourceProperty.SetValue(target, null, null);
          if (bindingsCollection["SelectedValue"] != null)
            bindingsCollection.Remove(bindingsCollection["SelectedValue"]);
          valueMemberProperty.SetValue(target, null, null);
        }
        string bindingProperty = string.Empty;
        object[] customAttributes = target.GetType().GetCustomAttributes(typeof(DefaultBindingPropertyAttribute), true);
        if (customAttributes != null && customAttributes.Length > 0)
          bindingProperty = ((DefaultBindingPropertyAttribute) customAttributes[0]).Name;
        // Any existing binding on the default property is removed first, because
        // ControlBindingsCollection throws when a second binding is added for the same property.
        if (bindingProperty != string.Empty && bindingProperty != null && bindingsCollection[bindingProperty] != null)
          bindingsCollection.Remove(bindingsCollection[bindingProperty]);
        if (source.Kinds()[0] == "ExpressionColumn" || source.Kinds()[0] == "ParentRelationColumn")
        {
          if (dataColumn.Table.DataSet != null)
          {
            if (dataSourceProperty == null || displayMemberProperty == null || valueMemberProperty == null || bindingsCollection == null)
              return;
            IListSource parentColumnsListSource = null;
            DataRelation dataRelation = null;
            string strParent;
            if (source.Kinds()[0] == "ExpressionColumn")
            {
              string strRelation;
              // Splits the column's Expression into a parent column and an optional relation name.
              // When no parent column is found, the method ends without adding any binding.
              ToolWindowHelper.SplitParentLookup(dataColumn.Expression, out strParent, out strRelation);
              if (strParent == null)
                return;
              if (strRelation == null)
              {
                // Without a named relation, the table's single parent relation is used. More than
                // one throws, and that exception cancels the transaction.
                if (dataColumn.Table.ParentRelations.Count > 1)
                  throw new FormatException("This format of Expression property requires that table contains maximum 1 ParentRelation.");
                dataRelation = dataColumn.Table.ParentRelations[0];
              }
              else
                dataRelation = dataColumn.Table.ParentRelations[strRelation];
              if (dataRelation == null)
              {
                MessageBox.Show("Can't find relation.", "Devart DataSet Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
              }
              parentColumnsListSource = dataRelation.ParentTable;
            }
            else
            {
              // A parent-relation column displays its own column name, with the relation's parent
              // table as the list.
              if (source.Relations()[0] == null)
              {
                MessageBox.Show("Can't find relation.", "Devart DataSet Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
              }
              parentColumnsListSource = source.Relations()[0].ParentTable;
              strParent = dataColumn.ColumnName;
              dataRelation = source.Relations()[0];
            }
            // SelectedValue links exactly one child column to one parent column, so composite
            // relations are rejected.
            if (dataRelation.ParentColumns.Length != 1 || dataRelation.ChildColumns.Length != 1)
            {
              MessageBox.Show("ParentRelation must have 1 ParentColumn and 1 ChildColumn.", "Devart DataSet Manager",
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
              return;
            }
            // throughLink is set only when the column's table went through a link. The parent table then
            // also goes through a DataLink with Synchronized false, and any existing link on that
            // table is reused whatever its member.
            if (throughLink)
            {
              DataLink dataLink = null;
              foreach (IComponent component in this.host.Container.Components)
              {
                DataLink testDataLink = component as DataLink;
                if (testDataLink != null && testDataLink.DataSource == (object) parentColumnsListSource)
                {
                  dataLink = testDataLink;
                  dataLink.Synchronized = false;
                  break;
                }
              }
              if (dataLink == null)
              {
                dataLink = new DataLink();
                dataLink.Synchronized = false;
                dataLink.DataSource = parentColumnsListSource;
                this.host.Container.Add((IComponent) dataLink, ToolWindowHelper.UniqueComponentName(this.host, dataRelation.ParentTable.TableName.Replace(" ", "_") +
                  "Link"));
              }
              parentColumnsListSource = (IListSource) dataLink;
            }
            // Example: relation Customers.CustomerID → Orders.CustomerID, displaying CompanyName.
            // The list becomes Customers, the display member CompanyName, SelectedValue is bound
            // to the binding source's CustomerID, and ValueMember becomes CustomerID.
            dataSourceProperty.SetValue(target, parentColumnsListSource, null);
            displayMemberProperty.SetValue(target, strParent, null);
            bindingsCollection.Add("SelectedValue", bindingSource, dataRelation.ChildColumns[0].ColumnName);
            valueMemberProperty.SetValue(target, dataRelation.ParentColumns[0].ColumnName, null);
            return;
          }
        }
        // A control with no default binding property gets no simple binding.
        if (bindingProperty == string.Empty || bindingProperty == null)
          return;
        // A link already carries the relation as its DataMember, so only the column name is used.
        // Without a link, the member is a path such as "FK_Orders_Customers.OrderDate", resolved
        // from the binding table.
        if (source.Relations()[0] == null || throughLink)
          bindingsCollection.Add(bindingProperty, bindingSource, dataColumn.ColumnName);
        else
          bindingsCollection.Add(bindingProperty, bindingSource, source.Relations()[0].RelationName + "." + dataColumn.ColumnName);
      }
    }
  }
}
