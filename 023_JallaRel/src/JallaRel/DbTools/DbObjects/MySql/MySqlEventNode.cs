/*
 * Explorer node for a server event that adds an Enable or Disable item and an Edit item to the
 * context menu. The toggle item builds an ALTER EVENT statement from the event's cached Enabled
 * flag, logs it, and runs it. It then flips the flag and refreshes the node, so the menu text and
 * status match the server.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{
  internal class MySqlEventNode : DbJobNode
  {
    MySqlEvent MySqlEvent { get { return (MySqlEvent)NodeObject; } }

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);

      string menuText;
      // The menu text names the opposite of the current state, so it matches the statement that
      // ModifyStateClick will run.
      if (MySqlEvent.Enabled)
      {
        menuText = MySqlSR.Event_Disable;
      }
      else
      {
        menuText = MySqlSR.Event_Enable;
      }
      menuItems.Add(new ContextMenuItem(menuText, true, new EventHandler(ModifyStateClick)));
      menuItems.Add(new ContextMenuItem(MySqlSR.Event_Edit, new EventHandler(EditJobClick)));
    }

    private void ModifyStateClick(object sender, EventArgs e)
    {
      string statement;
      MySqlEvent dbEvent = MySqlEvent;
      string eventName = dbEvent.FullName;
      // The statement is chosen from the cached flag, so it always requests the opposite of the
      // state the node shows.
      if (dbEvent.Enabled)
      {
        statement = "ALTER EVENT {0} DISABLE";
      }
      else
      {
        statement = "ALTER EVENT {0} ENABLE";
      }

      ServiceManager.Wait.Start();
      try
      {
        statement = string.Format(statement, eventName);
        MiscUtils.AddSqlToOutput(null, statement, true);
        dbEvent.ConnectionSupport.ExecuteNonQuery(statement);

        // Flipped only after ExecuteNonQuery returns. If the statement throws, the flag and node
        // status stay as they were.
        dbEvent.Enabled = !dbEvent.Enabled;
        ParentHierarchy.UpdateNodeStatus(this);
        ServiceManager.Output.OutputString("General",
          string.Format(MySqlSR.EventAltered, eventName),
          (ServiceManager.Output.ActivePane != "SQL Log"));
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(DbObjectNode.DbExplorerWindow, ex);
      }
      finally
      {
        // Stop runs in finally, so the wait indicator is cleared even when the statement fails.
        ServiceManager.Wait.Stop();
      }	
    }

    public MySqlEventNode(object nodeObject) : base(nodeObject)
		{
      // Sets the inherited message text used when the event is dropped.
      objectDropped = MySqlSR.EventDropped;
    }
  }
}
