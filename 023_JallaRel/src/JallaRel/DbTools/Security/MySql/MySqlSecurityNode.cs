/*
 * Security root node that checks its children each time the child list is assigned. It finds the
 * collection node for users and replaces that node's menu with a single New User item. The item
 * calls the inherited AddNewEditObject with the "User" kind.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlSecurityNode : DbSecurityNode
	{
    MySqlSecurity MySqlSecurity { get { return (MySqlSecurity)NodeObject; } }

		public MySqlSecurityNode(IContainerObject containerObject) : base(containerObject) 
    {
			iconIndex = (int)DbExplorerControl.DbIconIndex.Security;
    }

    public override IList Nodes
    {
      set
      {
				// The base setter runs before the menu is replaced, and a null list skips the
				// scan.
				base.Nodes = value;
        if (value != null)
        {
          for (int i=0; i<value.Count; i++)
          {
            DbCollectionNode node = value[i] as DbCollectionNode;
            // Matched by reference, so only the node wrapping this object's own Users collection
            // gets the menu. Other collection nodes keep theirs.
            if (node != null && node.NodeObject == MySqlSecurity.Users)
            {
              node.MenuItems = new ContextMenuItem[] 
              {
                new ContextMenuItem(JallaRel.DbTools.SR.NewUser, 
                  ServiceManager.ImageRepository.GetImage((int)ImageRes.Db.Add),
                  new EventHandler(mnAddUserClick))
              };
            }
          }
        }
      }
    }

    private void mnAddUserClick(object sender, EventArgs e)
    {
      AddNewEditObject("User");
    }
  }
}
