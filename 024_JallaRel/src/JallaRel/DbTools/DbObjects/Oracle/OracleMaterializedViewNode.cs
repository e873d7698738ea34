/*
 * Tree node for an Oracle materialized view, built on the view node and treating its object as an
 * Oracle table. It adds a Consider Fresh command, turns off DDL generation on the constraint and
 * index collections, and gives the index collection a single New Index item. Index creation
 * follows one pattern: prepare the table's collection, create a not-yet-created object and open it
 * in the editor. On success it marks the table modified, refreshes this node and reports the
 * change.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbSearch;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleMaterializedViewNode : OracleViewNode
	{

		#region Constructor/Destructor
		public OracleMaterializedViewNode(IContainerObject containerObject) : base(containerObject)
		{
			confirmDropText = OracleSR.ConfirmDropMaterializedView;
			iconIndex = ImageConstants.OracleMaterializedViewIndex;
			canGenerateDdl = true;
			canDuplicateObject = false;
			canAddToProject = true;
			IsAlwaysLeaf = false;
			CanDeleteNode = true;

			objectDropped = OracleSR.OracleMaterializedViewEditor_MaterializedViewDropped;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Same object the base view node exposes as OracleView; the cast throws unless that object
		/// is an OracleTable.
		/// </summary>
		private OracleTable OracleTable
		{
			get
			{
				return (OracleTable)GetDbObject();
			}
		}
		#endregion

		#region Context menu

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// The base view menu has already put Privileges and Compile before its last two items;
			// Consider Fresh goes just before the very last item.
			menuItems.Insert(menuItems.Count - 1, new ContextMenuItem(OracleSR.OracleMaterializedView_ConsiderFresh, new EventHandler(ConsiderFreshClick)));

			foreach (ContextMenuItem item in menuItems)
			{
				if (item.Text == SR.DbView_Edit)
				{
					item.Text = OracleSR.MaterializedViewEdit;
					break;
				}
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
				// The view node's setter runs first and gives the trigger collection its New
				// Trigger menu; this loop then adjusts constraints and indexes.
				base.Nodes = value;
				if (value == null)
					return;

				for (int i = 0; i < value.Count; i++)
				{
					DbCollectionNode collectionNode = value[i] as DbCollectionNode;
					if (collectionNode == null)
						continue;

					if (collectionNode.NodeObject == OracleTable.Constraints)
					{
						collectionNode.CanGenerateDdl = false;
					}
					else
						if (collectionNode.NodeObject == OracleTable.Indexes)
					{
						collectionNode.CanGenerateDdl = false;

						collectionNode.MenuItems = new ContextMenuItem[]{
																			new ContextMenuItem(SR.NewIndexCmdText, ServiceManager.ImageRepository.GetImage(ImageConstants.IndexIndex), new EventHandler(NewIndexClick))};

					}
				}
			}
		}
		#endregion


		#region Compile

		protected override void Compile()
		{
			// Reached through the view node's CompileClick, which calls the virtual Compile, so
			// the compile is labelled as a materialized view.
			OracleSourceObjectNode.Compile(this, "Materialized View", false);
		}
		#endregion

		#region Alter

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
						// A new primary key also becomes the table's PrimaryKey.
						if (dbObject is DbUniqueKey && ((DbUniqueKey)dbObject).IsPrimary)
							OracleTable.PrimaryKey = (DbUniqueKey)dbObject;

						((HierarchyBase)ParentHierarchy).ModifyObject(OracleTable);
						ParentHierarchy.UpdateNodeStatus(this);

						// The last argument is true whenever the active output pane is anything
						// other than SQL Log.
						ServiceManager.Output.OutputString("General", String.Format(OracleSR.OracleMaterializedViewEditor_MaterializedViewAltered,OracleTable.FullName), 
							(ServiceManager.Output.ActivePane != "SQL Log"));
					}
				}
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, e);
			}
		}

		private void NewIndexClick(object sender, EventArgs e)
		{
			try
			{
				OracleTable.Indexes.CreateChildren(null, null, false, SchemaType, null);

                DbIndex dbIndex = OracleTable.CreateIndex();

				dbIndex.IsNotCreated = true;

				// The new index goes to the editor with its own owner object and the table's index
				// collection.
				if (DbObjectEditorForm.CreateObject(dbIndex, dbIndex.OwnerObject, OracleTable.Indexes))
				{
					((HierarchyBase)ParentHierarchy).ModifyObject(OracleTable);
					ParentHierarchy.UpdateNodeStatus(this);

					ServiceManager.Output.OutputString("General", String.Format(OracleSR.OracleMaterializedViewEditor_MaterializedViewAltered, OracleTable.FullName), 
						(ServiceManager.Output.ActivePane != "SQL Log"));
				}
			} 
			catch (Exception exception)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, exception);
			}
		}


		#endregion

		#region Consider fresh

		private void ConsiderFreshClick(object sender, EventArgs e)
		{
			string commandText = 
				"ALTER MATERIALIZED VIEW " + OracleView.FullName + " CONSIDER FRESH";

			ServiceManager.Wait.Start();
			try
			{
				// The statement is written to the SQL log as DDL before it runs, so it appears
				// there even when execution fails.
				QueryHelper.OutputTextToSqlLog(SqlType.Ddl, commandText);
				OracleView.ConnectionSupport.ExecuteNonQuery(commandText);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
			finally
			{
				// Stopping the wait indicator in finally keeps it from staying on when the
				// statement throws.
				ServiceManager.Wait.Stop();
			}
		}

		private void CheckConstraint(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.CheckConstraint);
		}

		private void PrimaryKey(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.PrimaryKey);
		}

		private void UniqueKey(object sender, EventArgs e)
		{
			CreateConstraint(DbObjectTypes.UniqueKey);
		}
		#endregion
	}
}
