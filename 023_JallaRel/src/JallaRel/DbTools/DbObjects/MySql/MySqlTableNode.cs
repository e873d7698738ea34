/*
 * Table node that gives its constraint and trigger collection nodes their own New menus and adds
 * Flush and Maintenance items to its own menu. New primary and foreign keys share one handler: it
 * creates the constraint, opens the editor, and, if the user confirms, marks the table modified
 * and refreshes the node. A new trigger gets a default name built from the trigger names already
 * in the schema and opens as a document. Flush runs FLUSH TABLE directly on the connection.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using SR = JallaRel.DbTools.SR;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{	
 internal class MySqlTableNode : DbTableNode
 {
  MySqlTable MySqlTable { get { return (MySqlTable)NodeObject; } }

  public MySqlTableNode(IContainerObject containerObject) : base(containerObject) {}  

  public override IList Nodes
	{
    set 
    {      
      // The base setter runs first. Collection nodes are then matched by reference to this table's
      // Constraints and Triggers objects and given replacement menus.
      base.Nodes = value;
      if (value != null)
      {
        for (int i = 0; i < value.Count; i++)
        {
          DbCollectionNode node = value[i] as DbCollectionNode;
          if (node != null)
          {
            if (node.NodeObject == MySqlTable.Constraints)
            {
              // Item 0 is New Foreign Key, enabled only when HasFKSupport holds. New Primary Key
              // is always enabled.
              node.MenuItems = new ContextMenuItem[] 
                {
                  new ContextMenuItem(SR.NewForeignKeyCmdText, 
                    ServiceManager.ImageRepository.GetImage((int)ImageRes.DbObject.ForeignKey), 
                    new EventHandler(mnAddForeignKeyClick)),
                  new ContextMenuItem(SR.NewPrimaryKeyCmdText, 
                    ServiceManager.ImageRepository.GetImage((int)ImageRes.DbObject.PrimaryKey), 
                    new EventHandler(mnNewPKClick))
                };
              ((System.Windows.Forms.MenuItem)node.MenuItems[0]).Enabled = HasFKSupport;
            }
            else if (node.NodeObject == MySqlTable.Triggers)
            {
              // The trigger collection does not offer DDL generation.
              node.CanGenerateDdl = false;
              node.MenuItems = new ContextMenuItem[]
                {
                  new ContextMenuItem(SR.NewTrigger, 
                    ServiceManager.ImageRepository.GetImage((int)ImageRes.DbObject.Trigger),
                    new EventHandler(mnNewCreateTriggerClick))
                };
            }
          }
        }
      }
    }
	}

  private bool HasFKSupport
  {
    get 
    { 
      // Requires the table type to be exactly "INNODB" (case-sensitive) and a server version
      // number above 32343.
      return MySqlTable.TableType == "INNODB" && 
        MySqlTable.ConnectionSupport.ServerVersionNumber > 32343; 
    }
  }

  public override void GetContextMenuItems(IList menuItems)
  {
    // The item third from the end loses its group start. Each insert at Count - 2 shifts the end:
    // with base items [a,b,c,d,e], Flush goes to index 3, giving [a,b,c,F,d,e], then Maintenance
    // goes to index 4, giving [a,b,c,F,M,d,e]. The base menu needs at least three items.
    base.GetContextMenuItems(menuItems);
    (menuItems[menuItems.Count - 3] as ContextMenuItem).BeginGroup = false;
    menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(MySqlSR.TableFlush, 
      new EventHandler(mnFlushClick)));

    menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(MySqlSR.MaintenanceCmdText, 
      true, new EventHandler(mnMaintenanceClick)));
  }

  /// <summary>
  /// menuId names the constraint kind passed to CreateConstraint: "Primary" or "ForeignKey", from
  /// the two handlers below.
  /// </summary>
  private void mnMaintenanceClick(string menuId)
  {
    try
    {
      CheckObjectValid();
      // Only the primary key path creates the constraint collection's children before
      // CreateConstraint runs.
      if (menuId == "Primary")
      {
        MySqlTable.Constraints.CreateChildren(null, null, false, SchemaType, null);
      }
      DbObject newObject = MySqlTable.CreateConstraint(menuId);
      // A null result ends the handler without opening the editor.
      if (newObject != null)
      {
        newObject.IsNotCreated = true;
          
        if (DbObjectEditorForm.CreateObject(newObject, 
          MySqlTable, MySqlTable.Constraints))
        {
          // Only a primary unique key replaces the table's PrimaryKey. Other constraints just mark
          // the table modified.
          if ((newObject is DbUniqueKey) && ((DbUniqueKey)newObject).IsPrimary)
          {
            MySqlTable.PrimaryKey = (DbUniqueKey)newObject;
          }
          ((HierarchyBase)ParentHierarchy).ModifyObject(MySqlTable);
          ParentHierarchy.UpdateNodeStatus(this);

					ServiceManager.Output.OutputString("General", 
						string.Format(StringsRes.TableAltered, MySqlTable.FullName),
						(ServiceManager.Output.ActivePane != "SQL Log"));
        }
      }
    }
    catch (Exception ex)
    {
      // Any failure, including one from CheckObjectValid, is shown as an error dialog and not
      // rethrown.
      ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
    }
  }

  private void mnNewPKClick(object sender, EventArgs e)
  {
    mnMaintenanceClick("Primary");
  }

  private void mnAddForeignKeyClick(object sender, EventArgs e)
  {
    mnMaintenanceClick("ForeignKey");
  }

  private void mnNewCreateTriggerClick(object sender, EventArgs e)
  {
    // The default name comes from existing trigger names in the table's schema, compared
    // case-insensitively. Quotes in the owner are doubled so it fits inside the SQL literal, and a
    // null owner becomes an empty string.
    string name = NewObjectForm.GetDefaultObjectName(
      string.Format(@"SELECT trigger_name FROM information_schema.triggers " +
        "WHERE LOWER(trigger_schema) = LOWER('{0}') " +
        "ORDER BY trigger_name", (MySqlTable.Owner ?? string.Empty).Replace("'", "''")),
      MySqlTable.ConnectionSupport, MySqlTable.Owner, "trigger");
    MySqlTrigger trigger = MySqlTable.CreateTrigger(name);
    DocumentUtils.ShowDbObject(null, trigger);
  }

  private void mnFlushClick(object sender, EventArgs e)
  {
    // The statement is written to the SQL Log pane before it runs, so a failing flush still
    // appears in the log.
    string flushTable = "FLUSH TABLE " + MySqlTable.FullName;
    try
    {
      ServiceManager.Output.OutputString("SQL Log", flushTable, false);
      MySqlTable.ConnectionSupport.ExecuteNonQuery(flushTable);
      ServiceManager.Messages.ShowMessageFormatted(DbExplorerWindow, 
        MySqlSR.TableFlushed, MySqlTable.FullName);      
    }
    catch (Exception ex)
    {
      ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
    }
  }

  /// <summary>
  /// EventHandler overload used by the Maintenance menu item. It hands this node to the connection
  /// support's Maintenance.
  /// </summary>
  private void mnMaintenanceClick(object sender, EventArgs e)
  {
    MySqlDataConnectionSupport cs = (MySqlDataConnectionSupport)MySqlTable.ConnectionSupport;
    cs.Maintenance(this);
  }
 }
}
