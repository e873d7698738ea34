/*
 * User node that can be deleted and can generate DDL. Its menu gets a New User item in a new group
 * at the end. On delete it drops the user and writes a dropped message to the General output pane.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.MySql
{
  internal class MySqlUserNode : DbUserNode
  {
    MySqlUser MySqlUser { get { return (MySqlUser)NodeObject; } }

    public override void OnDelete()
    {
			// DeleteObject runs before the base OnDelete. The message is written only if both
			// calls return.
			DeleteObject();
      base.OnDelete();
      ServiceManager.Output.OutputString("General", 
        string.Format(objectDropped, MySqlUser.FullName),
        (ServiceManager.Output.ActivePane != "SQL Log"));
    }

    public override void GetContextMenuItems(IList menuItems)
    {
      // The last base item is marked to begin a group, then New User is appended after it; the
      // base menu must hold at least one item.
      base.GetContextMenuItems(menuItems);
			((ContextMenuItem)menuItems[menuItems.Count-1]).BeginGroup = true;
			menuItems.Add(new ContextMenuItem(JallaRel.DbTools.SR.NewUser, 
				ServiceManager.ImageRepository.GetImage((int)ImageRes.Db.Security), new EventHandler(mnAddUserClick)));
    }

    private void mnAddUserClick(object sender, EventArgs e)
    {
      DbSecurityNode.AddNewEditObject("User");
    }

    public MySqlUserNode(object nodeObject) : base(nodeObject) 
    {
      CanDeleteNode = true;
      canGenerateDdl = true;
    }
  }
}
