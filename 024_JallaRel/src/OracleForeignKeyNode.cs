/*
 * Oracle foreign-key node that puts an enable/disable entry ahead of the inherited edit entry,
 * with its label taken from the key's Enabled state. The toggle itself is done by
 * OracleCheckConstraintNode.ToggleConstraint.
 */
#region Using Directives

using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using IDataObject = System.Windows.Forms.IDataObject;

#endregion

internal class OracleForeignKeyNode : ForeignKeyNode
{
	public OracleForeignKeyNode(IContainerObject containerObject)
		: base(containerObject)
	{
	}

	#region Members

	OracleForeignKey ForeignKey
	{
		get { return (OracleForeignKey)NodeObject; }
	}

	#endregion

	#region Public methods
	#region ContextMenu

	public override void GetContextMenuItems(IList menuItems)
	{
		string s;
		if(ForeignKey.Enabled)
			s = WizardText.DisableConstraintMenuItem;
		else
			s = WizardText.EnableConstraintMenuItem;

		menuItems.Add(new ContextMenuItem(s, new EventHandler(miDisable_Click)));
        base.GetContextMenuItems(menuItems);
	}

	#endregion

	public override bool OnDoubleClick()
	{
		// EditForeignKey ignores its sender, so passing this instead of NodeObject makes no
		// difference.
		EditForeignKey(this, new EventArgs());
		return true;
	}

	#endregion

	#region Event Handlers
	private void miDisable_Click(object sender, EventArgs e)
	{
		// The message names the owning table and is written only if the ALTER TABLE succeeds.
		OracleCheckConstraintNode.ToggleConstraint(this, string.Format(StringsRes.TableAltered, ForeignKey.OwnerObject.FullName));
	}

	#endregion
}
