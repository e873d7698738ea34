/*
 * Tree node for an Oracle profile that can be deleted, scripted as DDL, added to a project and
 * duplicated. Deletion drops the object, runs the base handling, then logs a message with the
 * profile's name. The context menu extends the base one, and both New and Duplicate are handed to
 * DbSecurityNode.
 */
namespace JallaRel.DbTools.Security.Oracle
{
	using System;
	using System.Collections;

	using JallaRel.DbTools;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Oracle;

	internal class OracleProfileNode : DbObjectNode
	{
		#region Constants
		private const int ProfileIconKey = 1108;
		private const int NewProfileImageKey = 1111;
		#endregion

		#region Constructor
		public OracleProfileNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = ProfileIconKey;
			CanDeleteNode = true;
			canGenerateDdl = true;
			canAddToProject = true;
			canDuplicateObject = true;

			objectDropped = OracleSR.ProfileDropped;
		}
		#endregion

		#region Properties
		private OracleProfile OracleProfile
		{
			get { return (OracleProfile)NodeObject; }
		}
		#endregion

		#region Methods
		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// The message goes to the General pane; the last argument is whether the active pane
			// is something other than SQL Log.
			ServiceManager.Output.OutputString("General", string.Format(objectDropped,
				OracleProfile.Name), ServiceManager.Output.ActivePane != "SQL Log");
		}
		#endregion

		#region Context menu items
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			foreach (ContextMenuItem menuItem in menuItems)
			{
				if (menuItem.Text == SR.Duplicate)
				{
					menuItem.Text = SR.DuplicateQuickly;
					break;
				}
			}
			((ContextMenuItem)menuItems[menuItems.Count - 1]).BeginGroup = true;
			// Setting BeginGroup on the last base item starts a new group at that item, and New
			// Profile joins that group.
			menuItems.Add(new ContextMenuItem(SR.NewProfile,
				ServiceManager.ImageRepository.GetImage(NewProfileImageKey), new EventHandler(OnNewItem)));
		}

		private void OnNewItem(object sender, EventArgs e)
		{
			DbSecurityNode.AddNewEditObject("Profile");
		}
		#endregion
		protected override void Duplicate()
		{
			DbSecurityNode.Duplicate((DbObject)NodeObject);
		}
	}
}
