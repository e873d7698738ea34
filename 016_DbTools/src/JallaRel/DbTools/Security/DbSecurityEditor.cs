using System;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	/// <summary>
	/// Base of the security editors (user, role, profile) that the security manager window opens:
	/// an object editor whose pages read and change the security hierarchy of the manager.
	/// </summary>
	public class DbSecurityEditor : DbObjectEditor, IDbSecurityEditor
	{
		private ISecurityManager securityManager;

		/// <summary>The editor's command target (the Oracle user and role editors create it).</summary>
		protected CommandTargetHelper commandHelper;

		public DbSecurityEditor(ISecurityManager securityManager)
		{
			this.securityManager = securityManager;
		}

		/// <summary>The security manager's hierarchy of users, roles and their objects.</summary>
		public HierarchyBase Hierarchy
		{
			get { return securityManager.SecurityHierarchy as HierarchyBase; }
		}

		public ISecurityManager SecurityManager
		{
			get { return securityManager; }
		}

		/// <summary>Lets every created page let go of what it holds.</summary>
		public virtual void Unload()
		{
			foreach (object page in editorPages.Values)
				if (page is SecurityEditorPage)
					((SecurityEditorPage)page).Unload();
		}

		/// <summary>
		/// Brings up the tab of the object privileges and selects the object there, when the editor has one.
		/// </summary>
		public virtual void ShowPrivileges(IDbObject dbObject)
		{
			foreach (Crownwood.DotNetMagic.Controls.TabPage tabPage in tabControl.TabPages)
			{
				object page = editorPages[tabPage];
				Type pageType = page as Type ?? (page == null ? null : page.GetType());
				if (pageType != null && typeof(DbObjectPrivilegeEditorPage).IsAssignableFrom(pageType))
				{
					tabControl.SelectedTab = tabPage;
					UpdateSelectedObject(dbObject);
					return;
				}
			}
		}
	}
}
