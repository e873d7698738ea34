/*
 * Adds an Enable or Disable command to a check constraint's context menu and runs the matching
 * ALTER TABLE statement when it is clicked. The menu text and the SQL keyword both come from the
 * same IsEnabled flag, so the item offers the opposite of the current state. After the statement
 * succeeds, the flag is flipped locally and the node's status in the hierarchy is refreshed.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.Common;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleCheckConstraintNode : DbCheckConstraintNode
	{
		public OracleCheckConstraintNode(Object containerObject): base(containerObject) {}

		OracleCheckConstraint OracleCheckConstraint
		{
			get 
			{
				return (OracleCheckConstraint)NodeObject;
			}
		}
		
		/// <summary>
		/// The toggle item is appended before base.BuildContextMenu adds its own items, so it comes
		/// ahead of them.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			String menuText;
		
			if (OracleCheckConstraint.IsEnabled)
			{
				menuText = ApplicationInfo.Disable;
			}
			else
			{
				menuText = ApplicationInfo.Enable;
			}
			
			menuItems.Add(new ContextMenuItem(menuText, new EventHandler(checkConstraintEnableCommand_Click)));
			
			base.BuildContextMenu(menuItems);
		}

		private void checkConstraintEnableCommand_Click(Object sender, EventArgs e)
		{
			string sql;

			if (OracleCheckConstraint.IsEnabled)
			{
				sql = "DISABLE";
			}
			else
			{
				sql = "ENABLE";
			}
			// The owner and the owning table are quoted into the table slot, and the constraint name is quoted too.
			sql = string.Format("ALTER TABLE {0}.{1} {2} CONSTRAINT {3}",
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleCheckConstraint.Owner, IdentifierQuoteStyle.Default),
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleCheckConstraint.OwnerObject.Name, IdentifierQuoteStyle.Default),
				sql,
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleCheckConstraint.Name, IdentifierQuoteStyle.Default));

			// Wait starts outside the try blocks so the finally stops it on every path; any
			// failure is shown as an error rather than thrown.
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					DbObjectDocument.VerifyConnectionSafe(null, sql, true);
				
					OracleCheckConstraint.Connection.ExecuteNonQuery(sql);
					// The flag flips only after ExecuteNonQuery returns, so a rejected statement
					// leaves it unchanged. Example: IsEnabled true sends DISABLE, becomes false,
					// and the next menu offers Enable.
					OracleCheckConstraint.IsEnabled = !OracleCheckConstraint.IsEnabled;
					
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.TableHasBeenAltered, OracleCheckConstraint.OwnerObject.Caption), ServiceManager.Output.ActivePane != "SQL Log");
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
			finally {ServiceManager.Wait.Stop();}
		}
	}
}
