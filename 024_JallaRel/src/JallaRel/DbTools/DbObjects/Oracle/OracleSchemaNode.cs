/*
 * Shows an Oracle schema as an explorer node and routes its folder menus to object tools.
 * Assigning child nodes attaches menus to the schema's folder collections, which are matched by
 * reference. It also gives the user-types folder a back-reference to this node. Most handlers pass
 * a type keyword and a tool string to ShowObjectsOfType. That method opens the connection if
 * needed, lists matching object names, and launches the tool on the name returned by
 * ObjectNameQuery.a. The materialized view log handler instead creates a new log object under a
 * name that no open document uses, then passes it to DocumentManager.
 */
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleSchemaNode : DbObjectNode
	{
		/// <summary>
		/// Example: a Target schema whose text is SCOTT displays as SCOTT (current user). Any other
		/// schema type shows the text unchanged.
		/// </summary>
		public override string GetDisplayName()
		{
			if (this.SchemaType == SchemaType.Target)
				return base.Text + " (current user)";
			return base.Text;
		}

		/// <summary>
		/// Only the setter is overridden, and the getter is inherited. The list is stored before
		/// its children are decorated.
		/// </summary>
		public override global::System.Collections.IList Nodes
		{
			set
			{
				base.Nodes = value;
				if (value != null)
				{
					for (int index = 0; index < value.Count; ++index)
					{
						DbCollectionNode dbCollectionNode = value[index] as DbCollectionNode;
						if (dbCollectionNode != null)
						{
							// Each branch compares NodeObject by reference with one of the
							// schema's folder objects, and the first match ends the chain. The
							// OracleUserTypesNode test is by type and is reached only when the
							// earlier reference tests fail. It sets the SchemaNode back-reference
							// that the user-types node needs, and that node's menus come from its
							// own constructor.
							if (dbCollectionNode.NodeObject == (object)this.OracleSchema.v())
							{
								// The third table item, wired to MenuItemDropTableActivate, is
								// added only when the connection reports SupportsXmlSchemas.
								// Otherwise the folder gets just the first two items.
								if (((DbObject)this.OracleSchema).bd().IsSupported("SupportsXmlSchemas"))
								{
									DbCollectionNode targetNode = dbCollectionNode;
									ContextMenuItem[] items = new ContextMenuItem[3]
									{
										new ContextMenuItem(ResourceStrings.lk(), (global::System.Drawing.Image) ImageResources.a(2), new global::System.EventHandler(this.MenuItemNewTableActivate)),
										new ContextMenuItem(ApplicationInfo.dd(), (global::System.Drawing.Image) ImageResources.a(24), new global::System.EventHandler(this.MenuItemAlterTableActivate)),
										new ContextMenuItem(ApplicationInfo.c2(), (global::System.Drawing.Image) ImageResources.a(25), new global::System.EventHandler(this.MenuItemDropTableActivate))
									};
									targetNode.MenuItems = items;
								}
								else
								{
									DbCollectionNode targetNode = dbCollectionNode;
									ContextMenuItem[] items = new ContextMenuItem[2]
									{
										new ContextMenuItem(ResourceStrings.lk(), (global::System.Drawing.Image) ImageResources.a(2), new global::System.EventHandler(this.MenuItemNewTableActivate)),
										new ContextMenuItem(ApplicationInfo.dd(), (global::System.Drawing.Image) ImageResources.a(24), new global::System.EventHandler(this.MenuItemAlterTableActivate))
									};
									targetNode.MenuItems = items;
								}
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.n())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ResourceStrings.ld(), (global::System.Drawing.Image)ImageResources.a(3), new global::System.EventHandler(NewViewMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.i())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.c9(), (global::System.Drawing.Image)ImageResources.a(17), new global::System.EventHandler(this.NewSynonymMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.e())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.da(), (global::System.Drawing.Image)ImageResources.a(21), new global::System.EventHandler(NewSequenceMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.x())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ResourceStrings.lw(), (global::System.Drawing.Image)ImageResources.a(10), new global::System.EventHandler(this.NewProcedureMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.u())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ResourceStrings.l8(), (global::System.Drawing.Image)ImageResources.a(11), new global::System.EventHandler(this.NewFunctionMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.j())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.db(), (global::System.Drawing.Image)ImageResources.a(22), new global::System.EventHandler(this.NewPackageMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode is OracleUserTypesNode)
								((OracleUserTypesNode)dbCollectionNode).SchemaNode = this;
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.c())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.c7(), (global::System.Drawing.Image)ImageResources.a(9), new global::System.EventHandler(this.NewTriggerMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.r())
							{
								// This is the only folder here whose DDL generation is switched
								// off.
								dbCollectionNode.CanGenerateDdl = false;
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.c3(), (global::System.Drawing.Image)ImageResources.a(26), new global::System.EventHandler(NewXmlSchemaMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.o())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.df(), (global::System.Drawing.Image)ImageResources.a(28), new global::System.EventHandler(this.NewMaterializedViewMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.b())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.de(), (global::System.Drawing.Image)ImageResources.a(29), new global::System.EventHandler(NewMaterializedViewLogMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Casts NodeObject, so it throws InvalidCastException if the node was built over another
		/// type.
		/// </summary>
		private OracleSchema OracleSchema
		{
			get
			{
				return (OracleSchema)this.NodeObject;
			}
		}

		/// <summary>
		/// Sets an inherited field and lets the node expand.
		/// </summary>
		public OracleSchemaNode(IContainerObject parent)
			: base(parent)
		{
			this.bgj = 1;
			this.IsAlwaysLeaf = false;
		}

		/// <summary>
		/// Returns the bool from DataConnectionSupport.ConfirmDelete for this schema, with two
		/// ApplicationInfo strings as its texts.
		/// </summary>
		public override bool h()
		{
			return DataConnectionSupport.ConfirmDelete((DbObject)this.OracleSchema, ApplicationInfo.hy(), ApplicationInfo.hx());
		}

		/// <summary>
		/// Does not call the base, so the menu holds exactly three top-level entries in this order:
		/// properties, a submenu with two entries, and the tool item.
		/// </summary>
		public override void BuildContextMenu(global::System.Collections.IList items)
		{
			items.Add((object)new ContextMenuItem(ResourceStrings.qc(), (global::System.Drawing.Image)ImageResources.a(303), new global::System.EventHandler(PropertiesMenuItemActivate)));
			ContextMenuItem subMenuItem = new ContextMenuItem(ApplicationInfo.gc());
			((global::System.Windows.Forms.Menu)subMenuItem).MenuItems.Add((global::System.Windows.Forms.MenuItem)new ContextMenuItem(ApplicationInfo.f2(), (global::System.Drawing.Image)ImageResources.a(302), new global::System.EventHandler(this.MenuItemRevokeActivate)));
			((global::System.Windows.Forms.Menu)subMenuItem).MenuItems.Add((global::System.Windows.Forms.MenuItem)new ContextMenuItem(ApplicationInfo.et(), (global::System.Drawing.Image)ImageResources.a(301), new global::System.EventHandler(this.MenuItemGrantActivate)));
			items.Add((object)subMenuItem);
			items.Add((object)new ContextMenuItem(ResourceStrings.l2(), (global::System.Drawing.Image)ImageResources.a(202), new global::System.EventHandler(SelectToolMenuItemActivate)));
		}

		public override void Refresh()
		{
			// u() runs before the base refresh. The General message is written only after both
			// return, so an exception from either skips it.
			this.u();
			base.Refresh();
			ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.kk(), (object)((DbObject)this.OracleSchema).aa()), ServiceManager.Output.ActivePane != "SQL Log");
		}

		/// <summary>
		/// Static, so OracleUserTypesNode calls it too. The connection must be an
		/// OracleDataConnectionSupport for the final FindSchema call, or that cast throws.
		/// </summary>
		public static void ShowObjectsOfType(string schemaName, string expertTool, string expertObject, IDataConnectionSupport connection)
		{
			if (!connection.IsOpen)
				connection.Open();
			// A null or empty schema name falls back to the connection's Database value.
			if (schemaName == null || schemaName == "")
				schemaName = connection.Database;
			// Both values are placed inside SQL string literals, so single quotes are doubled. For
			// example, O'NEIL becomes O''NEIL.
			string quotedSchemaName = (schemaName ?? string.Empty).Replace("'", "''");
			string quotedObjectType = (expertObject ?? string.Empty).Replace("'", "''");
			string sqlQuery;
			// The type keyword is a name prefix compared with UPPER(object_name), so TABLE matches
			// TABLES_X. An underscore in a keyword such as XML_SCHEMA is a LIKE wildcard for one
			// character. With XML schema support, schema URLs from ALL_XML_SCHEMAS are unioned in.
			if (connection.IsSupported("SupportsXmlSchemas"))
				sqlQuery = string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND UPPER(o.object_name) LIKE '{1}%' union select a.schema_url from sys.ALL_XML_SCHEMAS a WHERE a.owner = '{0}' AND UPPER(a.schema_url) LIKE '{1}%'", (object)quotedSchemaName, (object)quotedObjectType);
			else
				sqlQuery = string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND UPPER(o.object_name) LIKE '{1}%'", (object)quotedSchemaName, (object)quotedObjectType);
			// A blank or whitespace-only choice ends the method without launching anything.
			string objectName = ObjectNameQuery.a(sqlQuery, connection, schemaName, expertObject);
			if (objectName.Trim() == string.Empty)
				return;
			// The chosen name, the schema found by name on the Oracle connection, and the tool
			// string go to ConnectionDialogLauncher.a.
			ConnectionDialogLauncher.a(objectName, ((OracleDataConnectionSupport)connection).FindSchema(schemaName), expertTool);
		}

		/// <summary>
		/// Opens SchemaViewer.a with the schema's bd() value and name.
		/// </summary>
		private void PropertiesMenuItemActivate(object sender, global::System.EventArgs e)
		{
			SchemaViewer.a(((DbObject)this.OracleSchema).bd(), ((DbObject)this.OracleSchema).Name);
		}

		private void SelectToolMenuItemActivate(object sender, global::System.EventArgs e)
		{
			// Launches ConnectionDialogLauncher with the schema's connection, an empty string and
			// the schema name, so no object is preselected here.
			ConnectionDialogLauncher.a(((DbObject)this.OracleSchema).bd(), "", ((DbObject)this.OracleSchema).Name);
		}

		private void MenuItemNewTableActivate(object sender, global::System.EventArgs e)
		{
			// The table handlers differ only in the tool string, and each searches for TABLE
			// names.
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vl(), "TABLE", ((DbObject)this.OracleSchema).bd());
		}

		private void MenuItemAlterTableActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.v1(), "TABLE", ((DbObject)this.OracleSchema).bd());
		}

		private void MenuItemDropTableActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ApplicationInfo.c(), "TABLE", ((DbObject)this.OracleSchema).bd());
		}

		private void NewViewMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vd(), "VIEW", ((DbObject)this.OracleSchema).bd());
		}

		private void NewSynonymMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vn(), "SYNONYM", ((DbObject)this.OracleSchema).bd());
		}

		private void NewSequenceMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vo(), "SEQUENCE", ((DbObject)this.OracleSchema).bd());
		}

		private void NewProcedureMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vt(), "PROCEDURE", ((DbObject)this.OracleSchema).bd());
		}

		private void NewFunctionMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.wb(), "FUNCTION", ((DbObject)this.OracleSchema).bd());
		}

		private void NewPackageMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vw(), "PACKAGE", ((DbObject)this.OracleSchema).bd());
		}

		private void NewTriggerMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vi(), "TRIGGER", ((DbObject)this.OracleSchema).bd());
		}

		private void NewXmlSchemaMenuItemActivate(object sender, global::System.EventArgs e)
		{
			// XML_SCHEMA is the prefix here. Schema URLs are searched only when SupportsXmlSchemas
			// is true.
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ApplicationInfo.g(), "XML_SCHEMA", ((DbObject)this.OracleSchema).bd());
		}

		private void NewMaterializedViewMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ApplicationInfo.dz(), "MATERIALIZED_VIEW", ((DbObject)this.OracleSchema).bd());
		}

		private void NewMaterializedViewLogMenuItemActivate(object sender, global::System.EventArgs e)
		{
			// The candidate name is this text followed directly by a number, with no space.
			string baseName = "MATERIALIZED VIEW LOG";
			bool nameTaken;
			// number starts at 0 and is incremented before the first check, so the first candidate
			// suffix is 1.
			int number = 0;

			do
			{
				nameTaken = false;
				++number;
				// Every open document is rescanned for each candidate. Only DbObjectDocuments for
				// which al() is true are compared.
				foreach (IDocument document in (global::System.Collections.IEnumerable)ServiceManager.Documents)
				{
					DbObjectDocument objectDocument = document as DbObjectDocument;
					if (objectDocument != null && objectDocument.al())
					{
						IDbObject documentObject = objectDocument.u();
						// The comparison ignores case. With open documents named MATERIALIZED VIEW
						// LOG1 and materialized view log2, suffixes 1 and 2 are taken and the loop
						// ends at 3.
						if (string.Compare(documentObject.Name, baseName + (object)number, true) == 0)
						{
							nameTaken = true;
							break;
						}
					}
				}
			}
			while (nameTaken);
			// The log takes the first free name plus this schema's name and bd() value. Then
			// i(true) is set, and it goes to DocumentManager.a with a null node.
			OracleMaterializedViewLog materializedViewLog = new OracleMaterializedViewLog(baseName + (object)number, ((DbObject)this.OracleSchema).Name, ((DbObject)this.OracleSchema).bd());
			((DbObject)materializedViewLog).i(true);
			DocumentManager.a((IDbObjectNode)null, (IDbObject)materializedViewLog);
		}

		private void MenuItemGrantActivate(object sender, global::System.EventArgs e)
		{
			((DataConnectionSupport)((DbObject)this.OracleSchema).bd()).DropObject((DbObject)this.OracleSchema);
		}

		private void MenuItemRevokeActivate(object sender, global::System.EventArgs e)
		{
			((DataConnectionSupport)((DbObject)this.OracleSchema).bd()).CreateObject2((DbObject)this.OracleSchema);
		}
	}
}
