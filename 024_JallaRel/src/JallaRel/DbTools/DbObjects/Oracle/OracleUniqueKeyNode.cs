/*
 * Tree node for an Oracle unique key constraint that adds an enable or disable toggle before the
 * base menu items. The toggle calls the shared constraint helper on OracleCheckConstraintNode and
 * passes a formatted "altered" message.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description for OracleUniqueKeyNode.
	/// </summary>
	internal class OracleUniqueKeyNode : DbUniqueKeyNode
	{
		public OracleUniqueKeyNode(IContainerObject containerObject) : base(containerObject)
		{
			// When the key belongs to a materialized view, the altered message is replaced with
			// the materialized view text; otherwise the base class value stays.
			if (containerObject is DbObject && ((DbObject)containerObject).OwnerObject is OracleMaterializedView)
				alteredText = OracleSR.OracleMaterializedViewEditor_MaterializedViewAltered;
		}

		OracleUniqueKey OracleUniqueKey
		{
			get {return (OracleUniqueKey)NodeObject;}
		}

		// IMenuItem interface implementation
		public override void GetContextMenuItems(IList menuItems)
		{
			string tmp;
			// The label shows the opposite of the current state: an enabled key offers Disable, a
			// disabled one offers Enable.
			if (OracleUniqueKey.Enabled) 
				tmp = OracleSR.DisableItem;
			else 
				tmp = OracleSR.EnableItem;
			menuItems.Add(
				new ContextMenuItem( tmp, new EventHandler(EnableUniqueKeyClick) ) );
			base.GetContextMenuItems (menuItems);
		}

		// Implementation
		private void EnableUniqueKeyClick(object sender, EventArgs e)
		{
			// The message is built from alteredText and the full name of the object that owns the
			// key, then passed to the shared enable/disable routine.
			OracleCheckConstraintNode.EnableDisableConstraint(this, String.Format(alteredText, OracleUniqueKey.OwnerObject.FullName));
		}
	}
}
