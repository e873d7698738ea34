/*
 * Tree node for an Oracle view, also used as the base of the materialized view node, so most
 * members accept either object type. It adds the owner to the name when needed and gives the
 * trigger collection a New Trigger menu. It also inserts Privileges and a Compile submenu into the
 * inherited context menu. CompileClick goes through the virtual Compile, which subclasses override
 * to change the label.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Utils;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleViewNode : DbViewNode
	{
		public OracleViewNode(IContainerObject containerObject) : base(containerObject)
		{
		}

		#region Public methods

		public override string Text
		{
			get { 
				OracleDependency dependency = NodeObject as OracleDependency;
				DbObject nodeObject = (dependency != null) ? dependency : OracleView;

				// Same naming rule as the table node: Owner.Name for the all-schemas listing or a
				// dependency from another schema.
				if (SchemaType == SchemaType.AllObjects || 
					(dependency != null && !dependency.SameSchema))
					return nodeObject.Owner 
						+ "." + nodeObject.Name;
				return nodeObject.Name;
			}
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
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode collectionNode = value[i] as DbCollectionNode;
						if (collectionNode != null)
						{
							// A materialized view is not an OracleView, so its trigger collection
							// is reached through the OracleMaterializedView and DbTable casts; the
							// collection is matched by reference.
							DbObjectCollection triggers = (OracleView is OracleView) ? ((OracleView)OracleView).Triggers : ((DbTable)(OracleMaterializedView)OracleView).Triggers;
							if (collectionNode.NodeObject == triggers)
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
				return (NodeObject as IOracleObject).Status;
			}
		}

		/// <summary>
		/// Returns the untyped object; callers cast it to OracleView or to a materialized view as
		/// the case needs.
		/// </summary>
		protected DbObject OracleView
		{
			get { return GetDbObject(); }
		}
		#endregion

		#region Compile

		protected virtual void Compile()
		{
			OracleSourceObjectNode.Compile(this, "View", false);
		}
		#endregion

		#region Context menu

		///<summary>
		///	Builds the context menu items list for this node.
		///</summary>
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// The index is taken before anything is inserted, so it points just before the last
			// two base items.
			int index = menuItems.Count - 2;

			ContextMenuItem compileMenuItem = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			bool enabled = (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || 
				!ServiceManager.Debugger.HasDebugSession);
			
			//Compile
			ContextMenuItem item = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(CompileClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			//Compile Dependents
			item = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(CompileDependentsClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			//Compile Dependencies
			item = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileDependenciesClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			// Both inserts use the same index, so Privileges ends up ahead of Compile. With five
			// base items the index is 3: Privileges sits at 3, Compile at 4, and the former items
			// 3 and 4 move to 5 and 6.
			menuItems.Insert(index, compileMenuItem);
			menuItems.Insert(index, new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(ImageConstants.GrantIndex), new EventHandler(DbSecurityNode.GrantManagerClick)));
		}

		private void NewTriggerClick(object sender, EventArgs e)
		{
			// Same default-name query as the table node, built from the view's owner with its
			// quotes doubled.
			string defaultName = NewObjectForm.GetDefaultObjectName(
				String.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND LOWER(o.object_name) LIKE 'trigger%'",
					(OracleView.Owner ?? "").Replace("'", "''")), OracleView.ConnectionSupport, OracleView.Owner, DbObjectTypes.Trigger);

			OracleTrigger trigger;
			// A materialized view creates the trigger through its OracleTable side; a plain view
			// creates it through OracleView.
			if (OracleView is OracleMaterializedView) 
			{
				trigger = ((OracleTable)(OracleMaterializedView)OracleView).CreateTrigger(defaultName);
			}
			else
			{
				trigger = ((OracleView)OracleView).CreateTrigger(defaultName);
			}

			DocumentUtils.ShowDbObject(null, trigger);
		}


		private void CompileClick(object sender, EventArgs e)
		{
			// Virtual call, so a materialized view node compiles under its own label.
			Compile();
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
