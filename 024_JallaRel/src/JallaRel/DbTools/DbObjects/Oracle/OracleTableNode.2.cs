/*
 * Shows an Oracle table in the explorer and customizes its child folders when they are assigned.
 * The constraints folder gets commands for check, foreign, primary and unique keys, all funnelled
 * through createConstraint, which opens the object editor and refreshes the hierarchy on success.
 * The triggers folder gets an Add Trigger command that picks an unused trigger name by querying
 * sys.all_objects. Object tables lose the columns folder menu.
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
	internal class OracleTableNode : DbTableNode
	{
		public OracleTableNode(IContainerObject containerObject): base(containerObject) {}
		
		public override string GetDisplayName()
		{
			//Include the table owner in the text
			if (this.SchemaType == SchemaType.AllObjects)
			{
				return OracleTable.Owner + "." + OracleTable.Name;
			}
			else
			{
				return OracleTable.Name;
			}
		}
		
		public override int GetStatusIndex()
		{
			//Invalid object?
			if(OracleTable.OracleStatus == "INVALID")
			{
				statusIndex = 215;
			}
			else
			{
				statusIndex = -1;
			}
			return statusIndex;
		}

		/// <summary>
		/// Children are first stored through the base setter, then each DbCollectionNode is matched
		/// by reference against the table's own collection objects to attach its menu.
		/// </summary>
		public override IList Nodes
		{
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
							// For an OracleObjectTable the columns folder gets no menu items at
							// all.
							if (collectionNode.NodeObject == OracleTable.Columns && OracleTable is OracleObjectTable)
								collectionNode.MenuItems = null;

							// The four constraint commands differ only in the type string they
							// pass to createConstraint.
							if (collectionNode.NodeObject == OracleTable.ConstraintCollection)
							{
								collectionNode.MenuItems = new ContextMenuItem[]
								{
									new ContextMenuItem(ApplicationInfo.CreateConstraint, ImageResources.GetImage(15), new EventHandler(addCheckConstraintCommand_Click)),
									new ContextMenuItem(ResourceStrings.AddForeignKey, ImageResources.GetImage(6), new EventHandler(addForeignKeyCommand_Click)),
									new ContextMenuItem(ResourceStrings.AddPrimaryKey, ImageResources.GetImage(5), new EventHandler(addPrimaryKeyCommand_Click)),
									new ContextMenuItem(ApplicationInfo.AddUniqueKey, ImageResources.GetImage(7), new EventHandler(addUniqueKeyCommand_Click))
								};
							}
							else if (collectionNode.NodeObject == OracleTable.Triggers)
							{
								// DDL generation is turned off for the triggers folder, which
								// keeps only the Add Trigger command.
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

		private OracleTable OracleTable
		{
			get {return (OracleTable)NodeObject;}
		}
		
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);
			
			// Edit goes three places before the end, so base must supply at least three items or
			// Insert throws. Example: 8 items gives index 5, leaving the last three base items
			// after Edit.
			menuItems.Insert(menuItems.Count - 3, new ContextMenuItem(ResourceStrings.Edit, ImageResources.GetImage(305), new EventHandler(OracleRootNode.ExecuteScript)));
		}
		
		private void addTriggerCommand_Click(Object sender, EventArgs e)
		{
			// Single quotes in the owner are doubled for the SQL literal, so an owner A'B becomes
			// 'A''B'; a null owner yields an empty literal.
			string schemaOw = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '" + (OracleTable.Owner == null ? null : OracleTable.Owner.Replace("'", "''")) + @"' AND LOWER(o.object_name) LIKE 'trigger%'";
			// GetUniqueName uses the query's existing names to choose a TRIGGER name not yet taken
			// in the owner's schema.
			string objectDdl = ObjectNameQuery.GetUniqueName(schemaOw, OracleTable.Connection, OracleTable.Owner, "TRIGGER");
						
			// The trigger object for the chosen name is obtained from the table and opened in a
			// creator document.
			OracleTrigger newTrigger = OracleTable.FindTrigger(objectDdl);
			DocumentManager.OpenObjectCreator(null, newTrigger);
		}
		
		private void createConstraint(string constraintType)
		{
			try
			{
				// Constraint children are loaded before FindConstraint, which looks up an object
				// for the requested type string.
				OracleTable.ConstraintCollection.CreateChildren(null, null, false, SchemaType, null);
				DbObject constraint = OracleTable.FindConstraint(constraintType);

				if (constraint != null)
				{
					constraint.ShowInExplorer = true;
				
					// Follow-up work runs only when the editor returns true; otherwise nothing is
					// refreshed or reported.
					if (DbObjectEditorForm.ShowObjectEditor(constraint, OracleTable, OracleTable.ConstraintCollection))
					{
						// A unique key with IsPrimary set is also registered on the table as its
						// primary key.
						if (constraint is DbUniqueKey && ((DbUniqueKey)constraint).IsPrimary)
						{
							OracleTable.AddPrimaryKey((DbUniqueKey)constraint);
						}
						((ExplorerHierarchy)ParentHierarchy).ChildrenChanged(OracleTable);
						ParentHierarchy.UpdateNodeStatus(this);
					
						ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.TableHasBeenAltered, OracleTable.Caption), ServiceManager.Output.ActivePane != "SQL Log");
					}
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}

		private void addPrimaryKeyCommand_Click(Object sender, EventArgs e)
		{
			createConstraint("Primary");
		}

		private void addForeignKeyCommand_Click(Object sender, EventArgs e)
		{
			createConstraint("ForeignKey");
		}

		private void addUniqueKeyCommand_Click(Object sender, EventArgs e)
		{
			createConstraint("UniqueKey");
		}

		private void addCheckConstraintCommand_Click(Object sender, EventArgs e)
		{
			createConstraint("CheckConstraint");
		}
	}
}
