/*
 * Represents a folder of Oracle user types under a schema node and gives it and its subfolders
 * menus for user-type tools. The node's own three items are set in the constructor. When children
 * are assigned, subfolders matched by reference to the schema's folder objects each get one of
 * those same items. Every handler passes USER_TYPE and a different tool string to
 * OracleSchemaNode.ShowObjectsOfType. The schema is read through the back-reference that
 * OracleSchemaNode sets on this node.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleUserTypesNode : DbCollectionNode
	{
		public OracleUserTypesNode(IContainerObject parent)
			: base(parent)
		{
			ContextMenuItem[] items = new ContextMenuItem[3]
			{
				new ContextMenuItem(ApplicationInfo.dk(), (global::System.Drawing.Image) ImageResources.a(16), new global::System.EventHandler(NewUserTypeMenuItemActivate)),
				new ContextMenuItem(ApplicationInfo.dc(), (global::System.Drawing.Image) ImageResources.a(16), new global::System.EventHandler(AlterUserTypeMenuItemActivate)),
				new ContextMenuItem(ApplicationInfo.c8(), (global::System.Drawing.Image) ImageResources.a(16), new global::System.EventHandler(DropUserTypeMenuItemActivate))
			};
			base.MenuItems = items;
		}

		/// <summary>
		/// Stored in the inherited eon field, which OracleSchemaNode assigns while decorating its
		/// own children. The getter's cast throws if eon holds another node type.
		/// </summary>
		internal OracleSchemaNode SchemaNode
		{
			get
			{
				return (OracleSchemaNode)eon;
			}
			set
			{
				eon = value;
			}
		}

		/// <summary>
		/// The as-cast yields null when eon's NodeObject is not an OracleSchema. If eon was never
		/// assigned, reading it throws NullReferenceException, so the Nodes setter and the handlers
		/// need SchemaNode set first.
		/// </summary>
		private OracleSchema OracleSchema
		{
			get
			{
				return eon.NodeObject as OracleSchema;
			}
		}

		public override global::System.Collections.IList Nodes
		{
			set
			{
				// Stores the list first. The reference tests below reach the schema through the
				// back-reference.
				base.Nodes = value;
				if (value != null)
				{
					for (int index = 0; index < value.Count; ++index)
					{
						DbCollectionNode dbCollectionNode = value[index] as DbCollectionNode;
						if (dbCollectionNode != null)
						{
							// Each matched subfolder gets a single item that reuses this node's
							// own handler, so it behaves like the matching entry on the parent
							// menu.
							if (dbCollectionNode.NodeObject == (object)this.OracleSchema.p())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.dk(), (global::System.Drawing.Image)ImageResources.a(16), new global::System.EventHandler(this.NewUserTypeMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.k())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.dc(), (global::System.Drawing.Image)ImageResources.a(16), new global::System.EventHandler(this.AlterUserTypeMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
							else if (dbCollectionNode.NodeObject == (object)this.OracleSchema.t())
							{
								DbCollectionNode targetNode = dbCollectionNode;
								ContextMenuItem[] items = new ContextMenuItem[1];
								int itemIndex = 0;
								ContextMenuItem item = new ContextMenuItem(ApplicationInfo.c8(), (global::System.Drawing.Image)ImageResources.a(16), new global::System.EventHandler(this.DropUserTypeMenuItemActivate));
								items[itemIndex] = item;
								targetNode.MenuItems = items;
							}
						}
					}
				}
			}
		}

		private void NewUserTypeMenuItemActivate(object sender, global::System.EventArgs e)
		{
			// The new, drop and alter handlers differ only in the tool string.
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.wl(), "USER_TYPE", ((DbObject)this.OracleSchema).bd());
		}

		private void DropUserTypeMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.vj(), "USER_TYPE", ((DbObject)this.OracleSchema).bd());
		}

		private void AlterUserTypeMenuItemActivate(object sender, global::System.EventArgs e)
		{
			OracleSchemaNode.ShowObjectsOfType(((DbObject)this.OracleSchema).Name, ResourceStrings.v0(), "USER_TYPE", ((DbObject)this.OracleSchema).bd());
		}
	}
}
