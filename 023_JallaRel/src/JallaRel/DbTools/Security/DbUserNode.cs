/*
 * Base node for database users: it sets the user icon and the drop confirmation and drop message
 * texts, and enables DDL generation, adding to a project and duplication.
 */
namespace JallaRel.DbTools.Security
{
	using System.Collections;
	using System.Windows.Forms;
	using DbObjects;

	internal abstract class DbUserNode : DbObjectNode
	{
		public DbUserNode(object nodeObject)
			: base(nodeObject)
		{
			iconIndex = 1100;
			confirmDropText = SR.ConfirmDropUser;
			canGenerateDdl = true;
			canAddToProject = true;
			canDuplicateObject = true;
			objectDropped = SR.UserDropped;
		}

		protected override void Duplicate()
		{
			DbSecurityNode.Duplicate((DbObject)NodeObject);
		}

		/// <summary>
		/// After the base fills the list, only the first item captioned Duplicate is renamed to the
		/// quick-duplicate caption.
		/// </summary>
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			foreach(ContextMenuItem item in menuItems)
			{
				if(item.Text == SR.Duplicate)
				{
					item.Text = SR.DuplicateQuickly;
					break;
				}
			}
		}
	}
}
