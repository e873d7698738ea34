/*
 * Tree node for an Oracle table and the base of the cluster node. The constructor picks an icon
 * from the table's kind and its index-organized and partitioned flags, and Text adds the owner
 * when needed. The Nodes setter fits the constraint, trigger and object-table column collections
 * with their own menus. Constraint creation prepares the table's constraints, builds a constraint
 * of the chosen kind and opens it in the editor, then on success marks the table modified and
 * reports it. Trigger creation proposes a default name from the data dictionary and opens the new
 * trigger.
 */
using System.Data;
using System.Collections;
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Utils;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbSearch;


namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTableNode : DbTableNode
	{
		public OracleTableNode(IContainerObject containerObject) : base(containerObject)
		{
			// A container that is not an OracleTable keeps whatever icon the base node set.
			OracleTable oracleTable = containerObject as OracleTable;
			if (oracleTable != null)
			{
				// Two-bit code: bit 1 is index organized, bit 0 partitioned. An index-organized,
				// non-partitioned table gives (1 << 1) | 0 = 2; both flags give 3.
				int icon = (((oracleTable.IndexOrganized) ? 1 : 0) << 1) | ((oracleTable.Partitioned) ? 1 : 0);
				// XML tables are tested first, then object tables, then temporary tables, so a
				// partitioned temporary table still gets the temporary icon.
				if (oracleTable is OracleXmlTable)
					iconIndex = ImageConstants.XmlTableIndex;
				else 
					if (oracleTable is OracleObjectTable)
				{
					// object (index organized,partitioned) hybrid
					if (icon == 1)
						iconIndex = ImageConstants.OracleObjectTablePartitionedIndex;
					else
						if (icon == 2)
						iconIndex = ImageConstants.OracleObjectIndexOrganizedTableIndex;
					else
						if (icon == 3)
						iconIndex = ImageConstants.OracleObjectIndexOrganizedTablePartitionedIndex;
					else
						iconIndex = ImageConstants.OracleObjectTableIndex;
				}
				else 
					if (oracleTable.TableMode == TableMode.Temporary)
				{
					// Hybrid temporary table
					iconIndex = ImageConstants.OracleTemporaryTableIndex;
				}
				else
				{
					// Code 0 matches none of these branches and leaves iconIndex as the base node
					// set it.
					if (icon == 1)
						iconIndex = ImageConstants.OracleTablePartitionedIndex;
					else
						if (icon == 2)
						iconIndex = ImageConstants.OracleIndexOrganizedTableIndex;
					else
						if (icon == 3)
						iconIndex = ImageConstants.OracleIndexOrganizedTablePartitionedIndex;
				}
			}
		}

		#region Public Methods

		public override string Text
		{
			get { 
				OracleDependency dependency = NodeObject as OracleDependency;
				DbObject nodeObject = (dependency != null) ? dependency : OracleTable;

				// Names show as Owner.Name when all schemas are listed or when a dependency lives
				// in another schema; otherwise the bare name is used.
				if (SchemaType == SchemaType.AllObjects || 
					(dependency != null && !dependency.SameSchema))
					return nodeObject.Owner 
						+ "." + nodeObject.Name;
				return nodeObject.Name;
			}
		}
		
		public override IList Nodes
		{
			set
			{
				base.Nodes = value;
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode collectionNode = value[i] as DbCollectionNode;
						if (collectionNode != null)
						{
							// This test stands apart from the chain below, so it applies in
							// addition to the constraint and trigger menu changes.
							if(collectionNode.NodeObject == OracleTable.Columns && (OracleTable is OracleObjectTable))
								collectionNode.MenuItems = null;
							if (collectionNode.NodeObject == OracleTable.Constraints)
								collectionNode.MenuItems = new ContextMenuItem[]{
																				   new ContextMenuItem(OracleSR.NewCheckConstraintCmdText, ServiceManager.ImageRepository.GetImage(ImageConstants.CheckConstraintIndex), new EventHandler(CheckConstraintClick)),
																				   new ContextMenuItem(SR.NewForeignKeyCmdText, ServiceManager.ImageRepository.GetImage(ImageConstants.ForeignKeyIndex), new EventHandler(ForeignKeyClick)),
																				   new ContextMenuItem(SR.NewPrimaryKeyCmdText, ServiceManager.ImageRepository.GetImage(ImageConstants.PrimaryKeyIndex), new EventHandler(PrimaryKeyClick)),
																				   new ContextMenuItem(OracleSR.NewUniqueKeyCmdText, ServiceManager.ImageRepository.GetImage(ImageConstants.UniqueKeyIndex), new EventHandler(UniqueKeyClick)),
																			   };
							else if (collectionNode.NodeObject == OracleTable.Triggers)
							{
								collectionNode.CanGenerateDdl = false;
								collectionNode.MenuItems = new ContextMenuItem[]{
																					new ContextMenuItem(OracleSR.NewTrigger, ServiceManager.ImageRepository.GetImage(ImageConstants.TriggerIndex), new EventHandler(NewTriggerClick))};
							}
						}
					}
				}
			}
		}

		protected override string ObjectStatus
		{
			get 
			{
				// Cast with as, so the node object must implement IOracleObject for Status to be
				// read.
				return (NodeObject as IOracleObject).Status;
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			ContextMenuItem compileMenuItem = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			// Compile commands are enabled unless a loaded debugger service has a session; without
			// the service the Debugger property is never touched.
			bool enabled = (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || 
				!ServiceManager.Debugger.HasDebugSession);
			
			//Compile Dependents
			ContextMenuItem item = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(CompileDependentsClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			//Compile Dependencies
			item = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileDependenciesClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			// Clusters reach this method through the cluster node and get no Compile submenu; for
			// other tables the insert at position 3 needs at least three items already in the
			// list.
			if(OracleTable.ObjectType != OracleObjectTypes.Cluster)
				menuItems.Insert(3, compileMenuItem);
		}

		private OracleTable OracleTable
		{
			get 
			{
				return (OracleTable)GetDbObject();
			}
		}
		#endregion

		#region Indexes
		protected override void DescribeIndexes()
		{
			base.DescribeIndexes();

			OracleTable oracleTable = OracleTable;
			// After the base describe, the table is asked for a partial describe of its Storage
			// part.
			oracleTable.PartialDescribe(false, "Storage");
		}
		#endregion

		#region Context menu events

		private void NewTriggerClick(object sender, EventArgs e)
		{
			// The default name comes from a query over sys.all_objects for the owner's objects
			// whose lower-cased name starts with trigger. Single quotes in the owner are doubled
			// so they stay inside the SQL literal, e.g. A'B becomes 'A''B', and a null owner
			// becomes an empty string.
			string defaultName = NewObjectForm.GetDefaultObjectName(
				String.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND LOWER(o.object_name) LIKE 'trigger%'",
				(OracleTable.Owner ?? "").Replace("'", "''")), OracleTable.ConnectionSupport, OracleTable.Owner, DbObjectTypes.Trigger);

			OracleTrigger trigger = OracleTable.CreateTrigger(defaultName);

			DocumentUtils.ShowDbObject(null, trigger);
		}

		private void CreateConstraint(string kind)
		{
			try
			{
				// The constraint collection's children are created before the new constraint,
				// which the editor then receives along with that collection.
				OracleTable.Constraints.CreateChildren(null, null, false, SchemaType, null);

				DbObject dbObject = OracleTable.CreateConstraint(kind);

				if (dbObject != null)
				{
					dbObject.IsNotCreated = true;

					// The follow-up steps run only when the editor returns true.
					if (DbObjectEditorForm.CreateObject(dbObject, OracleTable, OracleTable.Constraints))
					{
						if (dbObject is DbUniqueKey && ((DbUniqueKey)dbObject).IsPrimary)
							OracleTable.PrimaryKey = (DbUniqueKey)dbObject;
						((HierarchyBase)ParentHierarchy).ModifyObject(OracleTable);
						ParentHierarchy.UpdateNodeStatus(this);

						// Reports to the General pane with the table-altered text; the last
						// argument is true whenever the active pane is not SQL Log.
						ServiceManager.Output.OutputString("General", String.Format(StringsRes.TableAltered, OracleTable.FullName), 
							(ServiceManager.Output.ActivePane != "SQL Log"));
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception from preparing, creating or editing is shown against the explorer
				// window instead of being propagated.
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}

		private void CheckConstraintClick(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.CheckConstraint);
		}

		private void ForeignKeyClick(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.ForeignKey);
		}

		private void PrimaryKeyClick(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.PrimaryKey);
		}

		private void UniqueKeyClick(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.UniqueKey);
		}

		private void CompileDependenciesClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		private void CompileDependentsClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
		#endregion
	}
}
