/*
 * Root node of the Oracle security tree, shown with the generic new-object icon. When its child
 * nodes are assigned, the collection nodes holding users, roles and profiles each get a one-item
 * context menu. That menu's handler calls AddNewEditObject with the matching type name.
 */
namespace JallaRel.DbTools.Security.Oracle
{
	using System;
	using System.Collections;
	using JallaRel.DbTools;
	using JallaRel.DbTools.DbObjects;

	internal class OracleSecurityNode : DbSecurityNode
	{
		#region Constants
		private const int NewObjectIconKey = 19;
		private const int NewUserImageKey = 1109;
		private const int NewRoleImageKey = 1110;
		private const int NewProfileImageKey = 1111;
		#endregion

		#region Constructor
		public OracleSecurityNode(IContainerObject containerObject) : base(containerObject)
		{
			this.iconIndex = NewObjectIconKey;
		}
		#endregion

		#region Properties
		private OracleSecurity OracleSecurity
		{
			get { return (OracleSecurity)NodeObject; }
		}

		public override System.Collections.IList Nodes
		{
			set
			{
				base.Nodes = value;
				// A null list is passed on to the base but gets no menus. Collection nodes are
				// matched by reference against the three OracleSecurity collections, and any other
				// child's menu is left unchanged.
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode node = value[i] as DbCollectionNode;
						if (node != null)
						{
							if (node.NodeObject == OracleSecurity.Users)
							{
								node.MenuItems = new ContextMenuItem[] {
									new ContextMenuItem(SR.NewUser,
									ServiceManager.ImageRepository.GetImage(NewUserImageKey),
									new EventHandler(OnNewItem))};
							}
							else if (node.NodeObject == OracleSecurity.Roles)
							{
								node.MenuItems = new ContextMenuItem[] {
									new ContextMenuItem(SR.NewRole,
									ServiceManager.ImageRepository.GetImage(NewRoleImageKey),
									new EventHandler(OnNewRoleItem))};
							}
							else if (node.NodeObject == OracleSecurity.Profiles)
							{
								node.MenuItems = new ContextMenuItem[] {
									new ContextMenuItem(SR.NewProfile,
									ServiceManager.ImageRepository.GetImage(NewProfileImageKey),
									new EventHandler(OnNewProfileItem))};
							}
						}
					}
				}
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// These type names match the ones that OracleSecurityManager passes to AddNewObject.
		/// </summary>
		private void OnNewItem(object sender, EventArgs e)
		{
			AddNewEditObject("User");
		}

		private void OnNewRoleItem(object sender, EventArgs e)
		{
			AddNewEditObject("Role");
		}

		private void OnNewProfileItem(object sender, EventArgs e)
		{
			AddNewEditObject("Profile");
		}
		#endregion
	}

}
