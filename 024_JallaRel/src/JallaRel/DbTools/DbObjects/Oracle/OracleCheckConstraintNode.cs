/*
 * Lets an Oracle check constraint node in the explorer be switched between enabled and disabled
 * from its context menu. The menu caption follows the constraint's current Enabled flag. Clicking
 * it calls the static EnableDisableConstraint, which the foreign key node also uses. That method
 * runs an ALTER TABLE statement, flips the cached flag, re-describes the owning table and hands
 * the table back to the explorer hierarchy.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleCheckConstraintNode : DbCheckConstraintNode
	{
		public OracleCheckConstraintNode(object nodeObject) : base(nodeObject) {}

		private OracleCheckConstraint OracleCheckConstraint
		{
			get { return (OracleCheckConstraint) NodeObject; }
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			// The caption offers the opposite of the current state, so an enabled constraint shows
			// the disable item.
			string menuText = OracleCheckConstraint.Enabled
				                  ? OracleSR.DisableItem
				                  : OracleSR.EnableItem;
			menuItems.Add(new ContextMenuItem(menuText,
				                                 new EventHandler(
				                                 EnableDisableClick)));

			base.GetContextMenuItems(menuItems);
		}

		private void EnableDisableClick(object sender, EventArgs e)
		{
			EnableDisableConstraint(this,
				String.Format(StringsRes.TableAltered, OracleCheckConstraint.OwnerObject.FullName));
		}

		/// <summary>
		/// Works on any node whose NodeObject is both a DbObject and an IOracleConstraint. On
		/// success, descriptionEntry is written to the General output pane.
		/// </summary>
		internal static void EnableDisableConstraint(DbObjectNode constrNode, string descriptionEntry)
		{
			DbObject constraint = (DbObject) constrNode.NodeObject;
			// For example, an enabled constraint C1 on table T gives ALTER TABLE T DISABLE
			// CONSTRAINT C1, with both names passed through the name converter; the constraint
			// name uses NoSplit, unlike the table's full name.
			string action = ((IOracleConstraint) constraint).Enabled ? "DISABLE" : "ENABLE";
			string sql = String.Format("ALTER TABLE {0} {1} CONSTRAINT {2}",
				OracleNameConverter.Instance.Validate(
					constraint.OwnerObject.FullName, ValidateOptions.None),
				action,
				OracleNameConverter.Instance.Validate(
					constraint.Name, ValidateOptions.NoSplit));

			ServiceManager.Wait.Start();
			try
			{
				MiscUtils.AddSqlToOutput(null, sql, true);

				// The cached flag is flipped only after this statement succeeds. If it throws, the
				// catch shows the error and the cached state stays as it was.
				constraint.ConnectionSupport.ExecuteNonQuery(sql);
				
				// change enable status
				((IOracleConstraint) constraint).Enabled = !((IOracleConstraint) constraint).Enabled;

				// redesribe
				constraint.OwnerObject.PartialDescribe(true, "General");

				// changed, set new table to explorer
				((HierarchyBase) constrNode.ParentHierarchy).ModifyObject(constraint.OwnerObject);

				ServiceManager.Output.OutputString("General", descriptionEntry,
					ServiceManager.Output.ActivePane != "SQL Log");
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(DbObjectNode.DbExplorerWindow, e);
			}
			finally
			{
				// Runs on both success and failure, so the wait indicator started above is always
				// stopped.
				ServiceManager.Wait.Stop();
			}
		}
	}
}
