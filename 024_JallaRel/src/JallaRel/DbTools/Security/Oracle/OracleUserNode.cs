/*
 * Tree node for an Oracle user that can be deleted and scripted as DDL. Its icon follows the
 * account's lock state. Deletion drops the user and then logs the user's name, and the context
 * menu adds New User after the base items.
 */
namespace JallaRel.DbTools.Security.Oracle
{
	using System;
	using System.Collections;
	using JallaRel.DbTools.DbObjects;

	internal class OracleUserNode : DbUserNode
	{
		#region Constants
		private const int UserIconKey = 1100;
		private const int LockedUserIconKey = 1105;
		private const int NewUserImageKey = 1109;
		#endregion

		#region Constructor
		public OracleUserNode(object nodeObject) : base(nodeObject)
		{
			CanDeleteNode = true;
			canGenerateDdl = true;
		}
		#endregion

		#region Properties
		public override int IconIndex
		{
			get
			{
				// The icon is recomputed on every read: a valid user gets the locked or unlocked
				// icon key, and an invalid one falls back to the base icon.
				this.iconIndex = IsValid ? (OracleUser.AccountLocked ? LockedUserIconKey :
					UserIconKey) : base.IconIndex;
				return iconIndex;
			}
		}

		private OracleUser OracleUser
		{
			get { return (OracleUser)NodeObject; }
		}

		#endregion

		#region Methods
		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			ServiceManager.Output.OutputString("General", string.Format(objectDropped,
				OracleUser.Name), ServiceManager.Output.ActivePane != "SQL Log");
		}
		#endregion

		#region Context menu items
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			((ContextMenuItem)menuItems[menuItems.Count - 1]).BeginGroup = true;
			menuItems.Add(new ContextMenuItem(SR.NewUser,
				ServiceManager.ImageRepository.GetImage(NewUserImageKey), new EventHandler(OnNewItem)));
		}

		private void OnNewItem(object sender, EventArgs e)
		{
			DbSecurityNode.AddNewEditObject("User");
		}
		#endregion
	}
}
