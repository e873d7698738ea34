/*
 * Explorer node for a unique key; it also stands in for a primary key when IsPrimary is set,
 * switching icon and menu text accordingly. Editing describes the owner, runs the editor, applies
 * a rename through the object manager, then refreshes the owner and reports the change. The owner
 * is also refreshed when the edit fails or is cancelled.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbUniqueKeyNode"]/*'/>
	internal class DbUniqueKeyNode : DbIndexNode
	{
		/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbUniqueKeyNode.DbUniqueKeyNode"]/*'/>
		public DbUniqueKeyNode(IContainerObject containerObject)
			: base(containerObject)
		{
			this.iconIndex = (int)DbInstanceImage.UniqueKey;
			this.confirmDropText = SR.ConfirmDropConstraint;
		}
		
		public override int IconIndex
		{
			get
			{
				// Primary keys get their own icon; other keys use the base icon logic.
				if (DbUniqueKey.IsPrimary)
				{
					this.iconIndex = (int)DbInstanceImage.PrimaryKey;
					return this.iconIndex;
				}
				return base.IconIndex;
			}
		}

		private DbUniqueKey DbUniqueKey
		{
			get
			{
				return (DbUniqueKey)this.NodeObject;
			}
		}

		/// <summary>
		/// The base menu items are not added, so this node shows only the edit entry.
		/// </summary>
		public override void GetContextMenuItems(System.Collections.IList menuItems)
		{
			string menuText;
			if (DbUniqueKey.IsPrimary)
			{
				menuText = SR.DbPrimaryKey_Edit;
			}
			else 
			{
				menuText = SR.DbUniqueKey_Edit;
			}
			menuItems.Add(new ContextMenuItem(menuText, new EventHandler(EditClick)));
		}

		public override bool OnDoubleClick()
		{
			EditClick(NodeObject, EventArgs.Empty);
			return true;
		}

		private void EditClick(object sender, EventArgs e)
		{
			bool operationCompleted = true;
			
			try
			{
				DbUniqueKey.CheckObjectValid();
				
				DbObject owner = DbUniqueKey.OwnerObject;
				// From here on, a failure or cancel leaves the flag false, and the finally block
				// refreshes the owner.
				operationCompleted = false;
				
				owner.Describe(false);
				string oldName = DbUniqueKey.FullName;
				if (DbObjectEditorForm.EditObject(DbUniqueKey, owner))
				{
					if (oldName != DbUniqueKey.FullName)
					{
						DbUniqueKey.ConnectionSupport.DbObjectManager.RenameObject(DbUniqueKey, DbUniqueKey.FullName, oldName);
					}
					((HierarchyBase)ParentHierarchy).ModifyObject(owner);
					operationCompleted = true;
					ParentHierarchy.UpdateNodeStatus(this);
					
					// alteredText is a format string from the base node, filled with the owner's
					// full name.
					ServiceManager.Output.OutputString("General", string.Format(alteredText, owner.FullName), ServiceManager.Output.ActivePane != "SQL Log");
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
			finally
			{
				if (!operationCompleted)
				{
					((HierarchyBase)ParentHierarchy).ModifyObject(DbUniqueKey.OwnerObject);
				}
			}
		}
	}
}
