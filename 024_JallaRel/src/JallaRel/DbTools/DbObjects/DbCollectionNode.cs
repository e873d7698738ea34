/*
 * Shows a collection of database objects as an expandable tree node whose text is the collection's
 * name, and builds that node's context menu. The MenuItems setter merges the caller's items with a
 * DDL generation entry when the collection allows DDL. GetContextMenuItems copies the stored items
 * into the caller's list. Choosing the DDL entry runs generateDdl, which finds a connection,
 * creates a wizard through the provider factory and shows it.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	public class DbCollectionNode : Node
	{
		public DbCollectionNode(IContainerObject containerObject) : this(containerObject, 0)
		{
		}

		public DbCollectionNode(IContainerObject containerObject, int imageId) : base(containerObject)
		{
			iconIndex = imageId;
			// A collection node can always have children, so the tree treats it as expandable.
			IsAlwaysLeaf = false;
		}

		private ContextMenuItem[] menuItems;
		public ContextMenuItem[] MenuItems
		{
			get { return menuItems; }
			set
			{
				// Null means the caller supplied no items, so the menu holds only the DDL entry or
				// is empty. CanGenerateDdl is read at set time, so changing it later leaves the
				// stored menu as it was built.
				if (value == null)
				{
					if (CanGenerateDdl)
					{
						menuItems = new ContextMenuItem[]{new ContextMenuItem(ResourceStrings2.zx(), new EventHandler(generateDdl))};
					}
					else
					{
						menuItems = new ContextMenuItem[0];
					}
        }
        else
        {
          if (CanGenerateDdl)
          {
            // Adds one extra slot at the end: with two caller items the array has three, and the
            // DDL entry is last.
            menuItems = new ContextMenuItem[value.Length+1];
            value.CopyTo(menuItems, 0);
            menuItems[value.Length] = new ContextMenuItem(ResourceStrings2.zx(), -1, true, new EventHandler(generateDdl));
          }
          else
          {
            menuItems = value;
          }
        }
      }
    }

		public bool CanGenerateDdl
		{
			get
			{
				// Reads and writes the flag on the wrapped collection, the same flag
				// ObjectHierarchy checks when filtering children.
				return DbObjectCollection.CanGenerateDdl;
			}
			set
			{
				DbObjectCollection.CanGenerateDdl = value;
			}
		}

		public override string Text
		{
			get
			{
				return DbObjectCollection.Name;
			}
		}

		public override bool HasDataObject
		{
			get
			{
				return false;
			}
		}

		private DbObjectCollection DbObjectCollection
		{
			get 
			{
				return (DbObjectCollection) NodeObject;
			}
		}

		public override bool ConfirmDeleteNode()
		{
			return true;
		}

		public override object GetBrowseObject()
		{
			return null;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			if (MenuItems == null) 
			{
				menuItems.Clear();
				return;
			}
			// Items are added last first, so [A, B, DDL] arrives as DDL, B, A. When MenuItems was
			// never set, the caller's list is cleared instead.
			for (int i = MenuItems.Length - 1; i >= 0; i--)
			{
				menuItems.Add(MenuItems[i]);
			}
		}

		public override void OnDelete()
		{
		}

		private void generateDdl(object sender, EventArgs e)
		{
			try
			{
				IDataConnectionSupport connectionSupport;
				// Uses the owning hierarchy's connection when there is one, otherwise the current
				// connection.
				if (ParentHierarchy is DbObjectHierarchy)
				{	
					connectionSupport = ((DbObjectHierarchy) ParentHierarchy).GetConnectionSupport();
				}
				else
				{
					connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				}
				DdlWizard ddlWizard = (DdlWizard) connectionSupport.Factory.CreateObject("DdlWizard");
				ddlWizard.a(connectionSupport);
				ddlWizard.a((INode) this);
				Wizards.WizardForm.Execute(ddlWizard);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}
}
