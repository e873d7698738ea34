/*
 * MySqlRootNode is the top node of a MySQL connection. When it is given collection folders, it
 * picks the database named by the connection, or the first one listed, and wraps it in a
 * MySqlDatabaseNode that is never shown. It forwards the folders to that node, so they receive
 * database-specific menus, and its getter returns that node's children. This drops the database
 * level from the visible tree. DbCollectionNode is the folder node around a DbObjectCollection. It
 * adds the DDL wizard to its menu and hands out its items in reverse order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.Wizards.Ddl;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.MySql
{
	#region MySqlRootNode

	internal class MySqlRootNode : Node
	{
		/// <summary>
		/// Set only while the children are collection folders; the node is never placed among the
		/// children itself, it just owns and decorates them.
		/// </summary>
		MySqlDatabaseNode databaseNode;

		public MySqlRootNode(MySqlDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			CanDeleteNode = true;
		}
		
		/// <summary>
		/// While databaseNode exists, the children are read from it, because the setter stored them
		/// there rather than in base.
		/// </summary>
		public override System.Collections.IList Nodes
		{
			get
			{
				if (databaseNode != null)
					return databaseNode.Nodes;

				return base.Nodes;
			}
			set
			{
				// Only the first element is inspected to decide whether the whole list is a set of
				// collection folders.
				if (value != null && value.Count > 0 && value[0] is DbCollectionNode)
				{
					MySqlDataConnectionSupport connectionSupport = (MySqlDataConnectionSupport)this.NodeObject;
					ArrayList databases = new ArrayList();
					// Reset before the lookup so a database chosen on an earlier assignment cannot
					// survive a failed or unmatched search.
					databaseNode = null;
					try
					{
						// pokud detail, tak nejdriv najdi v seznamu databazi tu vybranou
						connectionSupport.Databases.CreateChildren(databases, null, false, connectionSupport.SchemaType, null);
						if (connectionSupport.Database != string.Empty)
						{
							foreach (MySqlDatabase db in databases)
							{
								// The name match ignores case; if nothing matches, databaseNode
								// stays null and the collections are shown under the root.
								if (string.Compare(db.Name, connectionSupport.Database, true) == 0)
								{
									databaseNode = new MySqlDatabaseNode(db);
									break;
								}
							}
						}
						else
							databaseNode = new MySqlDatabaseNode((MySqlDatabase)databases[0]);
					}
					finally
					{
						// The temporary list is emptied whether or not the lookup throws.
						databases.Clear();
					}

					// pridej vsechny kolekce databaze
					if (databaseNode != null)
						databaseNode.Nodes = value;
					else
						base.Nodes = value;
				}
				else
				{
					// pokud je nalsetendo obsah jineho typu nez kolekce (napr. lustera nebo filteru), zobraz ho jako v pridelu, kdy root ma jine potomky nez databaze
					databaseNode = null;
					base.Nodes = value;
				}
			}
		}

		/// <summary>
		/// Unlike the database node, the root offers a new-database command, and it offers
		/// maintenance only when the schema type is Cluster.
		/// </summary>
		public override void GetContextMenuItems(System.Collections.IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.FindObject, ServiceManager.ImageRepository.GetImage(303), new EventHandler(FindObjectClick)));

			ContextMenuItem impExpGroup = new ContextMenuItem(SR.ExpImpText, true, null);
			impExpGroup.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText, ServiceManager.ImageRepository.GetImage(307), new EventHandler(SchemaExportClick)));
			impExpGroup.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText, ServiceManager.ImageRepository.GetImage(306), new EventHandler(SchemaImportClick)));
			menuItems.Add(impExpGroup);
			menuItems.Add(new ContextMenuItem(MySqlSR.NewDatabaseCmdText, ServiceManager.ImageRepository.GetImage(300), true, new EventHandler(NewDatabaseClick)));

			MySqlDataConnectionSupport connectionSupport = (MySqlDataConnectionSupport)this.NodeObject;
			if (connectionSupport.SchemaType == SchemaType.Cluster)
				menuItems.Add(new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick)));
		}

		private void NewDatabaseClick(object sender, EventArgs ea)
		{
			MySqlDataConnectionSupport connectionSupport = (MySqlDataConnectionSupport)this.NodeObject;
			connectionSupport.CreateDatabase();
		}

		private void SchemaExportClick(object sender, EventArgs ea)
		{
			DataConnectionSupport connectionSupport = (DataConnectionSupport)this.NodeObject;
			// Export and import are called without a database, so they cover the connection rather
			// than one database.
			connectionSupport.ExportSchema();
		}

		private void SchemaImportClick(object sender, EventArgs ea)
		{
			DataConnectionSupport connectionSupport = (DataConnectionSupport)this.NodeObject;
			connectionSupport.ImportSchema();
		}

		private void FindObjectClick(object sender, EventArgs ea)
		{
			IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
			IFindObjectControl control = (IFindObjectControl)window.HostedControl;
			control.ConnectOnActivate = true;

			DataConnectionSupport connection = (DataConnectionSupport)NodeObject;
			SchemaObjectNameConverter schemaName = ((SchemaObjectNameConverter)connection.Factory.CreateObject("SchemaObjectNameConverter"));
			control.ConnectionSupport = connection;
			// The connection's database name goes through the name converter with CaseSensitive
			// and Prefix options before it becomes the window's initial database.
			control.InitialDatabase = schemaName.Validate(connection.Database, ValidateOptions.CaseSensitive | ValidateOptions.Prefix);

			window.Activate();
		}

		private void MaintenanceClick(object sender, EventArgs ea)
		{
			MySqlDataConnectionSupport connection = (MySqlDataConnectionSupport)this.NodeObject;

			// Passes null as the target node, unlike the database node, which passes the clicked
			// item's Tag.
			connection.Maintenance(null);
		}
	}
	#endregion MySqlRootNode
}

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Folder node; the private DbObjectCollection property casts NodeObject, so the node must wrap
	/// a DbObjectCollection. Its text is the collection's name, it has no browse object, and
	/// deleting it asks no confirmation and does nothing.
	/// </summary>
	public class DbCollectionNode : Node
	{
		private ContextMenuItem[] menuItems;

		/// <summary>
		/// Uses icon index 0.
		/// </summary>
		public DbCollectionNode(IContainerObject containerObject)
			: this(containerObject, 0)
		{
		}

		public DbCollectionNode(IContainerObject containerObject, int imageId)
			: base(containerObject)
		{
			this.iconIndex = imageId;
			this.IsAlwaysLeaf = false;
		}

		/// <summary>
		/// The getter returns null until the setter has run. The setter reads CanGenerateDdl only
		/// at assignment, so a later change does not rebuild the array. For example, two items with
		/// DDL enabled give a three-item array with the wizard at index 2. A null value gives just
		/// the wizard item, or an empty array.
		/// </summary>
		public ContextMenuItem[] MenuItems
		{
			get { return menuItems; }
			set
			{
				if (value == null)
				{
					if (this.CanGenerateDdl)
						menuItems = new ContextMenuItem[] { new ContextMenuItem(SR.DdlWizard, new EventHandler(this.DdlClick)) };
					else
						menuItems = new ContextMenuItem[0];
				}
				else
				{
					if (this.CanGenerateDdl)
					{
						this.menuItems = new ContextMenuItem[value.Length + 1];
						value.CopyTo(this.menuItems, 0);
						this.menuItems[value.Length] = new ContextMenuItem(SR.DdlWizard, null, true, new EventHandler(this.DdlClick));
					}
					else
						this.menuItems = value;
				}
			}
		}

		/// <summary>
		/// The flag is stored on the wrapped collection, so every node sharing that collection sees
		/// the same value.
		/// </summary>
		public bool CanGenerateDdl
		{
			get
			{
				return this.DbObjectCollection.CanGenerateDdl;
			}
			set
			{
				this.DbObjectCollection.CanGenerateDdl = value;
			}
		}

		public override string Text
		{
			get
			{
				return this.DbObjectCollection.Name;
			}
		}

		public override bool HasDataObject
		{
			get { return false; }
		}

		private DbObjectCollection DbObjectCollection
		{
			get { return ((DbObjectCollection)NodeObject); }
		}

		public override bool ConfirmDeleteNode()
		{
			return true;
		}

		public override object GetBrowseObject()
		{
			return null;
		}

		public override void GetContextMenuItems(System.Collections.IList menuItems)
		{
			if (this.MenuItems == null)
			{
				// With no menu assigned, the caller's list is cleared, which also removes anything
				// already added to it.
				menuItems.Clear();
			}
			else
			{
				// Forced reverse order adding.
				// Reason: context menu items are inserted to the beginning 
				// of the menu, with the top-level duplication (which causes foreign duplicate item to appear as child)
				for (int i = MenuItems.Length - 1; i >= 0; i--)
					menuItems.Add(MenuItems[i]);
			}
		}

		public override void OnDelete()
		{
		}

		/// <summary>
		/// Any exception from building or running the wizard is shown as an error message instead
		/// of propagating to the menu.
		/// </summary>
		private void DdlClick(object sender, EventArgs ea)
		{
			try
			{
				// Start - connection selection conditions
				IDataConnectionSupport connectionSupport;
				// Connection support comes from the parent hierarchy when it is a
				// DataConnectionHierarchy; otherwise the application's current connection is used.
				if (this.ParentHierarchy is DataConnectionHierarchy)
				{
					connectionSupport = ((DataConnectionHierarchy)this.ParentHierarchy).ConnectionSupport;
				}
				else
				{
					connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				}
				// End - connection selection conditions

				DdlWizard wizard = (DdlWizard)connectionSupport.Factory.CreateObject("DdlWizard");
				wizard.ConnectionSupport = connectionSupport;

				// Passes this folder so the wizard starts from it.
				wizard.SetInitialNode(this);

				WizardForm.Execute(wizard);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}
}
