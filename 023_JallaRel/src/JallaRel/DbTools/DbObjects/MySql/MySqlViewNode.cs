/*
 * View node that adds a Maintenance item, handled by the MySQL connection support, and a
 * Privileges item that opens the grant manager.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.MySql;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlViewNode : DbViewNode
  {
    MySqlView MySqlView { get { return (MySqlView)NodeObject; } }

    public MySqlViewNode(IContainerObject containerObject) : base(containerObject) {}

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);

      menuItems.Insert(menuItems.Count - 1, new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick)));
      // Count is read after the first insert. With base items [a,b,c,d], Maintenance goes to index
      // 3, giving [a,b,c,M,d]; Privileges then goes to index 2, giving [a,b,P,c,M,d].
      menuItems.Insert(menuItems.Count - 3, new ContextMenuItem(JallaRel.DbTools.SR.Privileges,
        ServiceManager.ImageRepository.GetImage((int)ImageRes.Keys.Arrow_UnlockKey), new EventHandler(DbSecurityNode.GrantManagerClick)));
    }

    private void MaintenanceClick(object sender, EventArgs e)
    {
      MySqlDataConnectionSupport cs = (MySqlDataConnectionSupport)MySqlView.ConnectionSupport;
      cs.Maintenance(this);
    }
  }
}
