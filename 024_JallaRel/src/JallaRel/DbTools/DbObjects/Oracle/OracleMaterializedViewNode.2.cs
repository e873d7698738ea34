/*
 * Presents an Oracle materialized view as an explorer tree node and wires up its actions. When
 * child nodes are assigned, two of the underlying table's folder nodes get creation menus. The
 * nodes are found by reference. One folder gets check constraint, primary key and unique key
 * items, and the other gets an index item. Those handlers load the folder's children and open a
 * new object in the object editor. If the editor reports success, they refresh the hierarchy and
 * log a message. The node's own menu gains an item that runs ALTER MATERIALIZED VIEW ... CONSIDER
 * FRESH on the view's connection.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleMaterializedViewNode : OracleViewNode
	{
		/// <summary>
		/// Casts NodeObject to a table, so the cast throws InvalidCastException if the node holds
		/// any other type. Every constraint and index handler below relies on this cast.
		/// </summary>
		private OracleTable OracleTable
		{
			get
			{
				return (OracleTable)this.NodeObject;
			}
		}

		/// <summary>
		/// The getter only forwards to the base. The setter stores the list first and then
		/// decorates the matching children, so menus are attached again each time a new child list
		/// is assigned.
		/// </summary>
		public override global::System.Collections.IList Nodes
		{
			get
			{
				return base.Nodes;
			}
			set
			{
				base.Nodes = value;
				// A null list leaves nothing to decorate.
				if (value == null)
					return;
				for (int index = 0; index < value.Count; ++index)
				{
					// Children that are not collection nodes are skipped because the as-cast
					// yields null for them.
					DbCollectionNode dbCollectionNode = value[index] as DbCollectionNode;
					if (dbCollectionNode != null)
					{
						// Matching is by reference: only the child whose NodeObject is the very
						// object returned by a9() gets the three constraint items.
						if (dbCollectionNode.NodeObject == (object)((DbTable)this.OracleTable).a9())
						{
							DbCollectionNode targetNode = dbCollectionNode;
							ContextMenuItem[] items = new ContextMenuItem[3];
							int firstIndex = 0;
							ContextMenuItem firstItem = new ContextMenuItem(ApplicationInfo.di(), (global::System.Drawing.Image)ImageResources.a(15), new global::System.EventHandler(this.MenuItemCreateCheckConstraintsActivate));
							items[firstIndex] = firstItem;
							int secondIndex = 1;
							ContextMenuItem secondItem = new ContextMenuItem(ResourceStrings.lz(), (global::System.Drawing.Image)ImageResources.a(5), new global::System.EventHandler(this.MenuItemCreatePrimaryKeyActivate));
							items[secondIndex] = secondItem;
							int thirdIndex = 2;
							ContextMenuItem thirdItem = new ContextMenuItem(ApplicationInfo.c5(), (global::System.Drawing.Image)ImageResources.a(7), new global::System.EventHandler(this.MenuItemCreateUniqueKeysActivate));
							items[thirdIndex] = thirdItem;
							targetNode.MenuItems = items;
							// DDL generation is switched off for both decorated folders, here and
							// in the bb() branch below.
							dbCollectionNode.CanGenerateDdl = false;
						}
						else if (dbCollectionNode.NodeObject == (object)((DbTable)this.OracleTable).bb())
						{
							dbCollectionNode.CanGenerateDdl = false;
							DbCollectionNode targetNode = dbCollectionNode;
							ContextMenuItem[] items = new ContextMenuItem[1];
							int itemIndex = 0;
							// The bb() folder gets a single index item.
							ContextMenuItem item = new ContextMenuItem(ResourceStrings.l6(), (global::System.Drawing.Image)ImageResources.a(8), new global::System.EventHandler(this.MenuItemCreateIndexActivate));
							items[itemIndex] = item;
							targetNode.MenuItems = items;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets inherited fields, lets the node expand instead of always being a leaf, and allows
		/// it to be deleted.
		/// </summary>
		public OracleMaterializedViewNode(IContainerObject parent)
			: base(parent)
		{
			this.bgs = ApplicationInfo.h2();
			this.bgj = 28;
			this.bvr = true;
			this.bvs = false;
			this.bvt = true;
			this.IsAlwaysLeaf = false;
			this.CanDeleteNode = true;
		}

		public override void BuildContextMenu(global::System.Collections.IList items)
		{
			base.BuildContextMenu(items);
			// Inserts the refresh item just before the last entry already in the list, so the
			// entry the base placed last stays last.
			items.Insert(items.Count - 1, (object)new ContextMenuItem(ApplicationInfo.cm(), new global::System.EventHandler(RefreshMenuItemActivate)));
			foreach (ContextMenuItem contextMenuItem in items)
			{
				// Relabels the first item whose text equals u9() to the dy() text, and the break
				// stops at that first match. Only Text changes, so the list being enumerated is
				// not modified.
				if (((global::System.Windows.Forms.MenuItem)contextMenuItem).Text == ResourceStrings.u9())
				{
					((global::System.Windows.Forms.MenuItem)contextMenuItem).Text = ApplicationInfo.dy();
					break;
				}
			}
		}

		private void RefreshMenuItemActivate(object sender, global::System.EventArgs e)
		{
			// The aa() result is concatenated as is: if it yields MV1, the statement is ALTER
			// MATERIALIZED VIEW MV1 CONSIDER FRESH.
			string commandText = "ALTER MATERIALIZED VIEW " + this.OracleView.aa() + " CONSIDER FRESH";
			// The wait indicator starts before the try, so the finally block always has a started
			// indicator to stop, even when the statement throws.
			ServiceManager.Wait.Start();
			try
			{
				// The statement is logged to the SQL Log pane before it runs, so it appears even
				// when execution fails. The last argument is true only while another pane is
				// active.
				ServiceManager.Output.OutputString("SQL Log", commandText, ServiceManager.Output.ActivePane != "SQL Log");
				this.OracleView.bd().ExecuteNonQuery(commandText);
			}
			catch (global::System.Exception ex)
			{
				// Failures are shown in an error box with no owner window instead of propagating
				// to the menu.
				ServiceManager.Messages.ShowError((global::System.Windows.Forms.IWin32Window)null, ex);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		protected override void ShowSource()
		{
			// Hands this node to the shared source viewer with the label Materialized View and
			// false.
			OracleSourceObjectNode.a((INode)this, "Materialized View", false);
		}

		private void MenuItemCreateCheckConstraintsActivate(object sender, global::System.EventArgs e)
		{
			// The three constraint handlers differ only in the key string passed to
			// CreateNewConstraint.
			this.CreateNewConstraint("CheckConstraint");
		}

		private void MenuItemCreatePrimaryKeyActivate(object sender, global::System.EventArgs e)
		{
			this.CreateNewConstraint("Primary");
		}

		private void MenuItemCreateUniqueKeysActivate(object sender, global::System.EventArgs e)
		{
			this.CreateNewConstraint("UniqueKey");
		}

		/// <summary>
		/// Gets the object for key from the table and lets the user edit it. If the editor reports
		/// success, it refreshes the tree and logs a message.
		/// </summary>
		private void CreateNewConstraint(string key)
		{
			try
			{
				// The a9() folder's children are loaded first, with no command or async operation,
				// so the folder is populated before h(key) is called and before the editor
				// receives it.
				OracleTable table = this.OracleTable;
				((DbTable)table).a9().CreateChildren((global::System.Collections.IList)null, (IDbCommandWrapper)null, false, this.SchemaType, (IAsyncOperation)null);
				DbObject dbObject = ((DbTable)this.OracleTable).h(key);
				// A null result for the key ends the method quietly, with no editor and no
				// message.
				if (dbObject == null)
					return;
				((DbObject)dbObject).i(true);
				if (!DbObjectEditorForm.ShowObjectEditor(dbObject, (DbObject)this.OracleTable, ((DbTable)this.OracleTable).a9()))
					return;
				// Only a DbUniqueKey for which w() is true is passed on to the table's a(...)
				// overload. Other constraint kinds skip this step.
				if (dbObject is DbUniqueKey && ((DbUniqueKey)dbObject).w())
					((DbTable)this.OracleTable).a((DbUniqueKey)dbObject);
				((global::ExplorerHierarchy)((INode)this).ParentHierarchy).e((object)this.OracleTable);
				((INode)this).ParentHierarchy.UpdateNodeStatus((INode)this);
				// Writes to the General pane the cl() template filled with the table's aa() value,
				// after the hierarchy and node status have been updated.
				ServiceManager.Output.OutputString("General", string.Format(ApplicationInfo.cl(), (object)((DbObject)this.OracleTable).aa()), ServiceManager.Output.ActivePane != "SQL Log");
			}
			catch (global::System.Exception ex)
			{
				// Any exception from loading, editing or refreshing is shown against the explorer
				// window and not rethrown.
				ServiceManager.Messages.ShowError(DbObjectNode.DbExplorerWindow, ex);
			}
		}

		private void MenuItemCreateIndexActivate(object sender, global::System.EventArgs e)
		{
			try
			{
				// Same flow as CreateNewConstraint, but it loads the bb() folder and takes the
				// object from w() on the table.
				OracleTable table = this.OracleTable;
				((global::ConstraintFolder)((DbTable)table).bb()).CreateChildren((global::System.Collections.IList)null, (IDbCommandWrapper)null, false, this.SchemaType, (IAsyncOperation)null);
				DbIndex index = ((DbTable)this.OracleTable).w();
				((DbObject)index).i(true);
				// The editor receives the index's bg() value and the bb() folder. If it reports
				// failure, the method ends without refreshing or logging.
				if (!DbObjectEditorForm.ShowObjectEditor((DbObject)index, ((DbObject)index).bg(), (global::ConstraintFolder)((DbTable)this.OracleTable).bb()))
					return;
				((global::ExplorerHierarchy)((INode)this).ParentHierarchy).e((object)this.OracleTable);
				((INode)this).ParentHierarchy.UpdateNodeStatus((INode)this);
				ServiceManager.Output.OutputString("General", string.Format(ApplicationInfo.cl(), (object)((DbObject)this.OracleTable).aa()), ServiceManager.Output.ActivePane != "SQL Log");
			}
			catch (global::System.Exception ex)
			{
				ServiceManager.Messages.ShowError(DbObjectNode.DbExplorerWindow, ex);
			}
		}
	}
}
