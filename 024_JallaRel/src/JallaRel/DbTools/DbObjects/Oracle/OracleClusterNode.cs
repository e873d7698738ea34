/*
 * Tree node for an Oracle cluster that reuses the table node and narrows it. Double-click opens
 * the editor. Among the child collection nodes, the columns node loses its menu, and on hash
 * clusters the indexes node has its New Index entry disabled. The context menu drops table-only
 * commands and relabels Edit.
 */
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleClusterNode : OracleTableNode
	{
		public OracleClusterNode(IContainerObject nodeObject) : base(nodeObject)
		{
			iconIndex = ImageConstants.OracleClusterIndex;
			confirmDropText = OracleSR.ConfirmDropCluster;
			canGenerateDdl = true;
			canDuplicateObject = true;
			CanDeleteNode = true;

			objectDropped = OracleSR.OracleClusterEditor_ClusterDropped;
		}

		#region Public Methods
		private OracleCluster OracleCluster
		{
			get
			{
				return (OracleCluster)GetDbObject();
			}
		}

		public override bool OnDoubleClick()
		{
            EditObject();
			return true;
		}

		public override IList Nodes
		{
			set
			{
				// The table node's setter runs first, so the menus it assigns to the child
				// collection nodes are already in place before this loop adjusts them.
				base.Nodes = value;
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode collectionNode = value[i] as DbCollectionNode;
						// The first child that is not a collection node ends the whole scan, and
						// any later children are left unchanged.
						if (collectionNode == null)
							return;

						if (collectionNode.NodeObject == OracleCluster.Columns)
						{
							// Lets remove menu options for Add Columns
							collectionNode.MenuItems = null;
						}
						else if (collectionNode.NodeObject == OracleCluster.Indexes &&
							OracleCluster.IsHash)
						{
							// Remove new index menu item for hash clusters
							for (int j = collectionNode.MenuItems.Length - 1; j >= 0; j--)
							{
								ContextMenuItem nodeMenuItem = collectionNode.MenuItems[j];
								// Scanning from the end and stopping at the first match disables
								// only the last item whose text equals the New Index command.
								if (nodeMenuItem.Text == SR.NewIndexCmdText)
								{
									nodeMenuItem.Enabled = false;
									break;
								}
							}

						}


					}
				}
			}
		}
		#endregion

		#region Context menu

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// Walking backwards lets Remove delete an item without shifting the items not yet
			// visited.
			for (int i = menuItems.Count - 1; i >= 0; i--)
			{
				ContextMenuItem menuItem = (ContextMenuItem) menuItems[i];
				if (menuItem.Text == SR.Duplicate || menuItem.Text == SR.DbTable_Truncate
					|| menuItem.Text == SR.DbTable_RetrieveData || menuItem.Text == SR.Privileges)
					menuItems.Remove(menuItem);
				else if (menuItem.Text == SR.DbTable_Edit)
					menuItem.Text = OracleSR.EditCluster;
			}
		}
		#endregion
	}
}
