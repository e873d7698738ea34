/*
 * Represents a folder of database objects as a node in the explorer tree, taking its name and its
 * DDL-generation flag from the wrapped folder object. A caller assigns MenuItems, and the setter
 * adds a Generate DDL entry when the folder allows it. BuildContextMenu later copies the stored
 * items into the menu list. That entry launches the DDL wizard for this node, on a connection
 * taken from the hierarchy.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// General implementation of Node interface for ObjectCollections
	/// </summary>
	public class DbCollectionNode : Node
	{
		private ContextMenuItem[] m_menuItems;

		public DbCollectionNode(IContainerObject parentNode)
			: base(parentNode)
		{
			m_imageIndex = 0;
			IsAlwaysLeaf = false;
		}

		/// <summary>
		/// The setter never stores null, but the field stays null until MenuItems is first
		/// assigned. The array is rebuilt only on assignment, so changing CanGenerateDdl afterwards
		/// has no effect until MenuItems is set again.
		/// </summary>
		public ContextMenuItem[] MenuItems
		{
			get { return m_menuItems; }
			set
			{
				if (value == null)
				{
					if (CanGenerateDdl)
					{
						m_menuItems = new ContextMenuItem[]
						              	{
						              		new ContextMenuItem(ResourceStrings.GenerateDdlWizardPopupMenu, new EventHandler(onGenerateDdl)),
						              	};
					}
					else
					{
						m_menuItems = new ContextMenuItem[]{};
					}
				}
				else
				{
					if (CanGenerateDdl)
					{
						// One extra slot holds the Generate DDL entry after the caller's items.
						// For example, two items in value give a three-element array with the
						// entry at index 2.
						m_menuItems = new ContextMenuItem[value.Length + 1];
						value.CopyTo(m_menuItems, 0);
						m_menuItems[value.Length] = new ContextMenuItem(ResourceStrings.GenerateDdlWizardPopupMenu, (Image)null, true, new EventHandler(onGenerateDdl));
					}
					else
					{
						m_menuItems = value;
					}
				}
			}
		}

		public bool CanGenerateDdl
		{
			get { return DbObjectCollection.CanGenerateDdl; }
			set { DbObjectCollection.CanGenerateDdl = value; }
		}

		#region implements Node

		public override string Name
		{
			get { return DbObjectCollection.Name; }
		}

		public override bool IsAlwaysLeaf
		{
			get { return false; }
		}

		private ConstraintFolder DbObjectCollection
		{
			get { return (ConstraintFolder)NodeObject; }
		}

		public override bool DeleteQuestion()
		{
			return true;
		}

		public override object GetBrowseObject()
		{
			return null;
		}

		public override void BuildContextMenu(IList pMenuList)
		{
			if (MenuItems == null)
			{
				pMenuList.Clear();
			}
			else
			{
				// Items are added last to first, so the Generate DDL entry appended by the setter
				// ends up first in the list.
				for (int i = MenuItems.Length - 1; i >= 0; i--)
				{
					pMenuList.Add(MenuItems[i]);
				}
			}
		}

		public override void Refresh()
		{
		}

		#endregion

		private void onGenerateDdl(Object sender, EventArgs e)
		{
			try
			{
				IDataConnectionSupport cs;
				// Inside a connection hierarchy the wizard uses that hierarchy's connection;
				// elsewhere it uses the current connection.
				if (ParentHierarchy is ConnectionHierarchy)
				{
					cs = ((ConnectionHierarchy)ParentHierarchy).ConnectionSupport;
				}
				else
				{
					cs = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				}

				GenerateDdlWizard wizard
					= (GenerateDdlWizard)cs.Factory.CreateObject("GenerateDdlWizard");
				wizard.SetDataConnectionSupport(cs);
				wizard.Node = this;
				OperationRunner.Run(wizard);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}
}
