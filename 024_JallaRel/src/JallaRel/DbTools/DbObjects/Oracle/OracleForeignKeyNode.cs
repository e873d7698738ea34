/*
 * Adds an enable or disable item to Oracle foreign key nodes. It reuses the check constraint
 * node's static EnableDisableConstraint to run the ALTER TABLE statement and refresh the owning
 * table.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleForeignKeyNode : DbForeignKeyNode
	{
		public OracleForeignKeyNode(IContainerObject containerObject) : base(containerObject) {}

		private OracleForeignKey OracleForeignKey
		{
			get	{ return (OracleForeignKey) NodeObject; }
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			string menuText = OracleForeignKey.Enabled
				                  ? OracleSR.DisableItem
				                  : OracleSR.EnableItem;
			menuItems.Add(new ContextMenuItem(menuText,
				                                 new EventHandler(
				                                 EnableDisableClick)));

			base.GetContextMenuItems(menuItems);
		}

		public override bool OnDoubleClick()
		{
			// Double-click goes straight to EditForeignKeyClick and always returns true.
			EditForeignKeyClick(this, new EventArgs());
			return true;
		}

		private void EnableDisableClick(object sender, EventArgs e)
		{
			OracleCheckConstraintNode.EnableDisableConstraint(this,
				String.Format(StringsRes.TableAltered, OracleForeignKey.OwnerObject.FullName));
		}
	}
}
