/*
 * Shows an Oracle view or materialized view in the explorer, with the owner prefix in all-objects
 * mode and status image 215 when its IObjectStatus reports INVALID. When children are assigned,
 * the triggers folder gets DDL generation turned off and an Add Trigger command. The context menu
 * gains Edit and Re-create items, and Re-create goes through the overridable ShowSource. Add
 * Trigger picks an unused name from sys.all_objects and asks the view for a trigger with that
 * name.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleViewNode : DbViewNode
	{
		public OracleViewNode(IContainerObject containerObject): base(containerObject) {}

		public override string GetDisplayName()
		{
			// Display the owner prefix
			if (this.SchemaType == SchemaType.AllObjects)
			{
				return OracleView.Owner + "." + OracleView.Name;
			}
			else
			{
				return OracleView.Name;
			}
		}

		/// <summary>
		/// Status is read through IObjectStatus so the same test serves plain and materialized
		/// views.
		/// </summary>
		public override int GetStatusIndex()
		{
			//Invalid view?
			if(((IObjectStatus)OracleView).GetStatus() == "INVALID")
			{
				statusIndex = 215;
			}
			else
			{
				statusIndex = -1;
			}
			return statusIndex;
		}

		public override IList Nodes
		{
			get
			{
				return base.Nodes;
			}
			set
			{
				base.Nodes = value;

				if(value != null)
				{
					for(int i = 0; i < value.Count; i++)
					{
						DbCollectionNode collectionNode = value[i] as DbCollectionNode;

						if(collectionNode != null)
						{
							// The node object must be an OracleView or an OracleMaterializedView;
							// any other type makes the cast throw. The triggers folder is then
							// matched by reference.
							ConstraintFolder obj = OracleView is OracleView ? ((OracleView)OracleView).Triggers : ((OracleMaterializedView)OracleView).Triggers;
							if (collectionNode.NodeObject == obj)
							{
								collectionNode.CanGenerateDdl = false;
								
								collectionNode.MenuItems = new ContextMenuItem[]
								{
									new ContextMenuItem(ApplicationInfo.AddTrigger, ImageResources.GetImage(9), new EventHandler(addTriggerCommand_Click))
								};
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Typed as DbObject because the node may hold either kind of view, so callers cast it as
		/// needed.
		/// </summary>
		protected DbObject OracleView
		{
			get 
			{
				return NodeObject;
			}
		}
		
		/// <summary>
		/// Protected and virtual, so a derived node can change what Re-create opens; here it
		/// re-creates the View source.
		/// </summary>
		protected virtual void ShowSource()
		{
			OracleSourceObjectNode.CreateObject(this, "View", false);
		}
	
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);
					
			// Both items are inserted at the same index, two before the end. Example: 6 base items
			// gives index 4, ending as Edit, Re-create, then the last two base items.
			int index = menuItems.Count - 2;
			
			menuItems.Insert(index, new ContextMenuItem(ApplicationInfo.ReCreateCommand_Text, ImageResources.GetImage(432), new EventHandler(createViewCommand_Click)));
			menuItems.Insert(index, new ContextMenuItem(ResourceStrings.Edit, ImageResources.GetImage(305), new EventHandler(OracleRootNode.ExecuteScript)));
		}

		private void createViewCommand_Click(Object sender, EventArgs e)
		{
			ShowSource();
		}
		
		private void addTriggerCommand_Click(Object sender, EventArgs e)
		{
			string objectOwner = OracleView.Owner;
			// Quotes in the owner are doubled for the SQL literal, and the query lists existing
			// object names in that schema that start with trigger.
			string schemaOw = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '" + (objectOwner == null ? null : objectOwner.Replace("'", "''")) + @"' AND LOWER(o.object_name) LIKE 'trigger%'";
			string objectDdl = ObjectNameQuery.GetUniqueName(schemaOw, OracleView.Connection, objectOwner, "TRIGGER");

			OracleTrigger newTrigger = null;
			// FindTrigger is called on the concrete view type, since both types define it
			// separately.
			if (OracleView is OracleMaterializedView)
			{
				newTrigger = ((OracleMaterializedView)OracleView).FindTrigger(objectDdl);
			}
			else
			{
				newTrigger = ((OracleView)OracleView).FindTrigger(objectDdl);
			}
			DocumentManager.OpenObjectCreator(null, newTrigger);
		}
	}
}
