/*
 * Gives Oracle check constraints a context menu entry that enables or disables them. It also
 * provides the ToggleConstraint routine that Oracle foreign-key nodes call too. The toggle builds
 * an ALTER TABLE statement from the constraint's current state, echoes and runs it, and flips the
 * cached Enabled flag. It then reloads the owning table's General details, refreshes the tree and
 * logs the message, showing any error in a dialog instead.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;

internal class OracleCheckConstraintNode : NodeBase
{
	public OracleCheckConstraintNode(object nodeObject) : base(nodeObject)
	{
	}

	private OracleCheckConstraint DbCheckConstraint 
	{
		get{ return (OracleCheckConstraint)NodeObject; }
	}

	public override void GetContextMenuItems(IList menuItems)
	{
		string s;
		// The label follows the current state, so the one handler serves both directions.
		if(DbCheckConstraint.Enabled)
			s = WizardText.DisableConstraintMenuItem;
		else
			s = WizardText.EnableConstraintMenuItem;
		
		menuItems.Add(new ContextMenuItem(s, new EventHandler(miDisable_Click)));
        base.GetContextMenuItems(menuItems);
	}

	private void miDisable_Click(object sender, EventArgs e)
	{
		ToggleConstraint((DbObjectNode)this, string.Format(StringsRes.TableAltered, DbCheckConstraint.OwnerObject.FullName));
	}

	internal static void ToggleConstraint(DbObjectNode node, string message)
	{
		DbObject constraint = (DbObject)node.NodeObject;
		IOracleConstraint oracleConstraint = constraint as IOracleConstraint;
		string action;
		// Example: an enabled constraint C1 on table T in schema S gives ALTER TABLE S.T DISABLE
		// CONSTRAINT C1, with each name passed through Validate.
		if (oracleConstraint.Enabled)
			action = "DISABLE";
		else
			action = "ENABLE";

		// Uses the constraint's Owner as the schema and its owner object as the table in the
		// ALTER TABLE statement; names are quoted and their case kept.
		string sql = string.Format("ALTER TABLE {0}.{1} {2} CONSTRAINT {3}",
			OracleNameConverter.Instance.Validate(constraint.Owner, ValidateOptions.QuoteIdentifier | ValidateOptions.PreserveCase),
			OracleNameConverter.Instance.Validate(constraint.OwnerObject.Name, ValidateOptions.QuoteIdentifier | ValidateOptions.PreserveCase),
			action,
			OracleNameConverter.Instance.Validate(constraint.Name, ValidateOptions.QuoteIdentifier | ValidateOptions.PreserveCase));

		ServiceManager.Wait.Start();
		try
		{
			// The statement is echoed before it runs, so it shows in the output even when
			// execution fails.
			MiscUtils.AddSqlToOutput((IDbObject)null, sql, true);
			constraint.ConnectionSupport.ExecuteNonQuery(sql);
			// Flipped only after the statement succeeds, so a failure leaves both the flag and the
			// next menu label unchanged.
			oracleConstraint.Enabled = !oracleConstraint.Enabled;
			constraint.OwnerObject.PartialDescribe(true, new string[] { "General" });
			((HierarchyBase)node.ParentHierarchy).ModifyObject(constraint.OwnerObject);
			ServiceManager.Output.OutputString("General", message, ServiceManager.Output.ActivePane != "SQL Log");
		}
		catch (Exception x)
		{
			ServiceManager.Messages.ShowError(DbObjectNode.ExplorerWindow, x);
		}
		finally
		{
			// Stops the wait indicator on the success path and on the error path.
			ServiceManager.Wait.Stop();
		}
	}
}
