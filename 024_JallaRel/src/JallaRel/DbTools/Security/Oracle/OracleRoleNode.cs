/*
 * Tree node for an Oracle role that can be deleted, scripted as DDL, added to a project and
 * duplicated. Deletion drops the object, runs the base handling, then logs a message with the
 * role's name. The context menu extends the base one, and both New and Duplicate are handed to
 * DbSecurityNode.
 */
namespace JallaRel.DbTools.Security.Oracle
{
	using System;
	using System.Collections;

	using JallaRel.DbTools;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Oracle;

	internal class OracleRoleNode : DbObjectNode
	{
		#region Constants
		private const int RoleIconKey = 1103;
		private const int NewRoleImageKey = 1110;
		#endregion

		#region Constructor
		public OracleRoleNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = RoleIconKey;
			CanDeleteNode = true;
			canGenerateDdl = true;
			canAddToProject = true;
			canDuplicateObject = true;

			objectDropped = OracleSR.RoleDropped;
		}
		#endregion

		#region Properties
		private OracleRole OracleRole
		{
			get { return (OracleRole)NodeObject; }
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
				OracleRole.Name), ServiceManager.Output.ActivePane != "SQL Log");
		}
		#endregion

		#region Context menu items
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			// Only the first Duplicate item is renamed, because the loop stops at the first match.
			foreach (ContextMenuItem menuItem in menuItems)
			{
				if (menuItem.Text == SR.Duplicate)
				{
					menuItem.Text = SR.DuplicateQuickly;
					break;
				}
			}
			((ContextMenuItem)menuItems[menuItems.Count - 1]).BeginGroup = true;
			menuItems.Add(new ContextMenuItem(SR.NewRole,
				ServiceManager.ImageRepository.GetImage(NewRoleImageKey), new EventHandler(OnNewItem)));
		}

		private void OnNewItem(object sender, EventArgs e)
		{
			DbSecurityNode.AddNewEditObject("Role");
		}
		#endregion
		protected override void Duplicate()
		{
			DbSecurityNode.Duplicate((DbObject)NodeObject);
		}

	}
}
