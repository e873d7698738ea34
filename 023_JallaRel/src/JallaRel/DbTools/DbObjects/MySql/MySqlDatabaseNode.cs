/*
 * Builds the tree node for one MySQL database and the menus of the collection folders under it.
 * Every member reaches the database by casting NodeObject to MySqlDatabase, so the node must be
 * created around a MySqlDatabase. The "new object" handlers all call the static CreateObject.
 * CreateObject opens the connection, resolves the owning database, asks for a default name and
 * opens the creation form. Deletion runs in a fixed order: log the drop SQL, delete the database,
 * remove the node, notify the connection support, then print a message.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards.Ddl;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{
	#region MySqlDatabaseNode

	/// <summary>
	/// Node for a single database; the private MySqlDatabase property casts NodeObject, so any
	/// other node object fails on first use.
	/// </summary>
	internal class MySqlDatabaseNode : DbObjectNode
	{
		/// <summary>
		/// Marks the node as expandable, enables DDL generation and duplication, and stores the
		/// format string that OnDelete fills with the database's full name.
		/// </summary>
		public MySqlDatabaseNode(IContainerObject containerObject)
			: base(containerObject)
		{
			iconIndex = 1;
			IsAlwaysLeaf = false;
			this.canGenerateDdl = true;
			this.canDuplicateObject = true;
			objectDropped = SR.DatabaseDropped;
		}

		/// <summary>
		/// Only the setter is overridden; after storing the children it gives each collection
		/// folder its own menu. Children that are not DbCollectionNode, or match no collection,
		/// keep whatever menu they had.
		/// </summary>
		public override IList Nodes
		{
			set
			{
				base.Nodes = value;
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode node = value[i] as DbCollectionNode;
						if (node != null)
						{
							// The == test compares references, so a folder is matched only when it
							// wraps the very collection instance the database exposes. Assigning
							// MenuItems runs DbCollectionNode's setter, which appends the DDL
							// wizard item when the collection can generate DDL. Only the Tables
							// and Views folders also get a maintenance entry.
							if (node.NodeObject == this.MySqlDatabase.Tables)
								node.MenuItems = new ContextMenuItem[] 
								{ 
									new ContextMenuItem(SR.NewTable, ServiceManager.ImageRepository.GetImage(2), new EventHandler(NewTableClick)),
									new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick))
								};
							else if (node.NodeObject == this.MySqlDatabase.Views)
								node.MenuItems = new ContextMenuItem[] 
								{ 
									new ContextMenuItem(SR.NewView, ServiceManager.ImageRepository.GetImage(3), new EventHandler(NewViewClick)),
									new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick))
								};
							else if (node.NodeObject == this.MySqlDatabase.Procedures)
								node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(SR.NewProcedure, ServiceManager.ImageRepository.GetImage(10), new EventHandler(NewProcedureClick)) 
							};
							else if (node.NodeObject == this.MySqlDatabase.Functions)
								node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(SR.NewFunction, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewFunctionClick)) 
							};
							else if (node.NodeObject == this.MySqlDatabase.Triggers)
								node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(SR.NewTrigger, ServiceManager.ImageRepository.GetImage(9), new EventHandler(NewTriggerClick)) 
							};
							else if (node.NodeObject == this.MySqlDatabase.Udfs)
								node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(MySqlSR.NewUdf, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewUdfClick)) 
							};
							else if (node.NodeObject == this.MySqlDatabase.Events)
								node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(MySqlSR.NewEventCmdText, ServiceManager.ImageRepository.GetImage(33), new EventHandler(NewEventClick)) 
							};
						}
					}
				}
			}
		}

		/// <summary>
		/// Always reports the node as deletable; the user's consent is asked separately in
		/// ConfirmDeleteNode.
		/// </summary>
		public override bool CanDeleteNode
		{
			get { return true; }
		}

		private MySqlDatabase MySqlDatabase
		{
			get { return ((MySqlDatabase)NodeObject); }
		}

		public override bool ConfirmDeleteNode()
		{
			// Passes the database and two message texts to DataConnectionSupport.Confirm and
			// returns its answer unchanged.
			return DataConnectionSupport.Confirm(this.MySqlDatabase, SR.ConfirmDropDatabase, SR.ConfirmDropDatabaseOpenObject);
		}

		/// <summary>
		/// Items are added in this order: find, privileges, DDL wizard, export/import group,
		/// maintenance, the optional edit item, and the "New" submenu last.
		/// </summary>
		public override void GetContextMenuItems(IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.FindObject, ServiceManager.ImageRepository.GetImage(303), new EventHandler(FindObjectClick)));
			// The privileges handler is a static method of DbSecurityNode, not a member of this
			// node.
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));
			menuItems.Add(new ContextMenuItem(SR.DdlWizard, new EventHandler(DdlWizardClick)));

			ContextMenuItem impExpGroup = new ContextMenuItem(SR.ExpImpText, true, null);
			impExpGroup.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText, ServiceManager.ImageRepository.GetImage(307), new EventHandler(SchemaExportClick)));
			impExpGroup.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText, ServiceManager.ImageRepository.GetImage(306), new EventHandler(SchemaImportClick)));
			menuItems.Add(impExpGroup);

			menuItems.Add(new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick)));

			// The impExpGroup variable is reused here for the "New" submenu; the export group is
			// already in menuItems, so reassigning the variable does not affect it.
			impExpGroup = new ContextMenuItem(SR.NewMenu);
			impExpGroup.MenuItems.Add(new ContextMenuItem(SR.NewTableShort, ServiceManager.ImageRepository.GetImage(2), new EventHandler(NewTableClick)));
			// A single "SupportsStoredProcs" flag gates views, procedures and functions together,
			// while tables and UDFs are always offered.
			if (this.MySqlDatabase.ConnectionSupport.IsSupported("SupportsStoredProcs"))
			{
				impExpGroup.MenuItems.Add(new ContextMenuItem(SR.NewViewShort, ServiceManager.ImageRepository.GetImage(3), new EventHandler(NewViewClick)));
				impExpGroup.MenuItems.Add(new ContextMenuItem(SR.NewProcedureShort, ServiceManager.ImageRepository.GetImage(10), new EventHandler(NewProcedureClick)));
				impExpGroup.MenuItems.Add(new ContextMenuItem(SR.NewFunctionShort, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewFunctionClick)));
			}
			if (this.MySqlDatabase.ConnectionSupport.IsSupported("SupportsTriggers"))
			{
				impExpGroup.MenuItems.Add(new ContextMenuItem(SR.NewTriggerShort, ServiceManager.ImageRepository.GetImage(9), new EventHandler(NewTriggerClick)));
			}
			if (this.MySqlDatabase.ConnectionSupport.IsSupported("SupportsEvents"))
			{
				impExpGroup.MenuItems.Add(new ContextMenuItem(MySqlSR.NewEventShort, ServiceManager.ImageRepository.GetImage(33), new EventHandler(NewEventClick)));
			}
			impExpGroup.MenuItems.Add(new ContextMenuItem(MySqlSR.NewUdfShort, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewUdfClick)));

			if (this.MySqlDatabase.ConnectionSupport.IsSupported("SupportsInformationSchema"))
			{
				menuItems.Add(new ContextMenuItem(MySqlSR.DatabaseEdit, null, true, new EventHandler(DatabaseEditClick)));
			}

			menuItems.Add(impExpGroup);
		}

		public override void OnDelete()
		{
			// The drop statement is written to the output before Delete runs, so it is logged even
			// if the deletion then fails.
			MiscUtils.AddSqlToOutput(null, this.MySqlDatabase.GetDropText(null), true);
			this.MySqlDatabase.Delete();
			base.OnDelete();
			((MySqlDataConnectionSupport)this.MySqlDatabase.ConnectionSupport).OnDatabaseDelete(this.MySqlDatabase);

			// The last argument is true only when the active output pane is not "SQL Log".
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, this.MySqlDatabase.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}

		/// <summary>
		/// Shared creation path for every object type. For example, an empty owner with connection
		/// database "shop" becomes "shop". If both are empty, a DbToolsException is thrown before
		/// any SQL runs. A name that trims to empty creates nothing. The connection support must be
		/// a MySqlDataConnectionSupport for the final cast.
		/// </summary>
		public static void CreateObject(string owner, string type, string prefix, IDataConnectionSupport connectionSupport)
		{
			if (!connectionSupport.IsOpen)
				connectionSupport.Open();

			if (owner == null || owner.Equals(string.Empty))
				owner = connectionSupport.Database;

			if (owner == null || owner.Equals(string.Empty))
				throw new DbToolsException(ErrorsRes.DbObject_NoDatabaseSelected);

			string sql = NewMySqlObjectForm.GetSqlForDefNames(connectionSupport, type, owner, prefix);
			string name = NewObjectForm.GetDefaultObjectName(sql, connectionSupport, owner, prefix);
			if (name.Trim() != string.Empty)
			{
				NewMySqlObjectForm.CreateNewObject(name, ((MySqlDataConnectionSupport)connectionSupport).GetDatabase(owner), type);
			}
		}

		/// <summary>
		/// Each click handler passes this database's name as owner, a type label and a lowercase
		/// prefix; only the UDF handler takes its label from MySqlSR instead of GlossaryRes.
		/// </summary>
		private void NewTableClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.Table,
				"table", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewViewClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.View,
				"view", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewProcedureClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.Procedure,
				"procedure", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewFunctionClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.Function,
				"function", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewTriggerClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.Trigger,
				"trigger", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewEventClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				GlossaryRes.Event,
				"event", this.MySqlDatabase.ConnectionSupport);
		}

		private void NewUdfClick(object sender, EventArgs ea)
		{
			CreateObject(this.MySqlDatabase.Name,
				MySqlSR.NewMySqlObjectForm_Udf,
				"udf", this.MySqlDatabase.ConnectionSupport);
		}

		/// <summary>
		/// Export and import here are scoped to this database, unlike the root node's parameterless
		/// calls.
		/// </summary>
		private void SchemaExportClick(object sender, EventArgs ea)
		{
			((DataConnectionSupport)this.MySqlDatabase.ConnectionSupport).ExportSchema(this.MySqlDatabase);
		}

		private void SchemaImportClick(object sender, EventArgs ea)
		{
			((DataConnectionSupport)this.MySqlDatabase.ConnectionSupport).ImportSchema(this.MySqlDatabase);
		}

		private void FindObjectClick(object sender, EventArgs ea)
		{
			IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
			IFindObjectControl control = (IFindObjectControl)window.HostedControl;
			// ConnectOnActivate and the target are set before Activate so the window picks them up
			// when shown; the database name is passed raw, without the converter the root node
			// uses.
			control.ConnectOnActivate = true;

			control.ConnectionSupport = this.MySqlDatabase.ConnectionSupport;
			control.InitialDatabase = this.MySqlDatabase.Name;

			window.Activate();
		}

		/// <summary>
		/// The target node comes from the clicked item's Tag, not from this node, because the same
		/// handler serves both the database menu and the table and view folder menus. A Tag that is
		/// not an INode is passed as null.
		/// </summary>
		private void MaintenanceClick(object sender, EventArgs ea)
		{
			((MySqlDataConnectionSupport)this.MySqlDatabase.ConnectionSupport).Maintenance(((ContextMenuItem)sender).Tag as INode);
		}

		private void DatabaseEditClick(object sender, EventArgs e)
		{
			// Validity is checked before the wait indicator starts, so a failure here leaves no
			// indicator running.
			this.CheckObjectValid();
			ServiceManager.Wait.Start();
			try
			{
				MySqlDatabase database = this.MySqlDatabase;

				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)database.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				IDbObjectEditorForm form = factory.CreateEditorForm("Database", null);
				form.Initialize(database);
				if (form.ShowDialog() != DialogResult.OK)
					return;

				// The node status is refreshed only after OK; a cancelled dialog returns early,
				// yet the finally block still stops the wait indicator.
				this.ParentHierarchy.UpdateNodeStatus(this);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}
	#endregion MySqlDatabaseNode
}
