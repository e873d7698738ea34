/*
 * Gives a foreign key node an Enable or Disable menu item and opens the foreign key editor on
 * double-click. Clicking the toggle builds ALTER TABLE owner.table ENABLE or DISABLE CONSTRAINT
 * name from the current IsEnabled flag, runs it on the key's connection, then flips the flag and
 * refreshes the node status.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.Common;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleForeignKeyNode : DbForeignKeyNode
	{
		public OracleForeignKeyNode(IContainerObject containerObject): base(containerObject) {}

		OracleForeignKey OracleForeignKey
		{
			get 
			{
				return (OracleForeignKey)NodeObject;
			}
		}

		public override void BuildContextMenu(IList menuItems)
		{
			String menuText;
			
			if (OracleForeignKey.IsEnabled)
			{
				menuText = ApplicationInfo.Disable;
			}
			else
			{
				menuText = ApplicationInfo.Enable;
			}
			
			menuItems.Add(new ContextMenuItem(menuText, new EventHandler(foreignKeyEnableCommand_Click)));
			
			base.BuildContextMenu(menuItems);
		}
		
		/// <summary>
		/// Routes double-click to the editor command handler and returns true so the caller treats
		/// the click as handled.
		/// </summary>
		public override bool HandleDoubleClick()
		{
			ForeignKeyEditorContext_Click(this, new EventArgs());
			
			return true;
		}
		
		/// <summary>
		/// The keyword is picked from the flag before the statement is built, so the SQL always
		/// asks for the opposite state.
		/// </summary>
		private void foreignKeyEnableCommand_Click(Object sender, EventArgs e)
		{
			string sql;

			if (OracleForeignKey.IsEnabled)
			{
				sql = "DISABLE";
			}
			else
			{
				sql = "ENABLE";
			}
			// The quoted owner and owning table fill the table slot, and the quoted constraint name follows.
			sql = string.Format("ALTER TABLE {0}.{1} {2} CONSTRAINT {3}",
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleForeignKey.Owner, IdentifierQuoteStyle.Default),
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleForeignKey.OwnerObject.Caption, IdentifierQuoteStyle.Default),
				sql,
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleForeignKey.Name, IdentifierQuoteStyle.Default));
			
			// Wait starts before the try so finally always stops it. An error before the flag flip
			// leaves IsEnabled as it was; an error after it, from the status update or output,
			// leaves the new value in place.
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					DbObjectDocument.VerifyConnectionSafe(null, sql, true);

					OracleForeignKey.Connection.ExecuteNonQuery(sql);
					OracleForeignKey.IsEnabled = !OracleForeignKey.IsEnabled;
					
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.TableHasBeenAltered, OracleForeignKey.OwnerObject.Caption), ServiceManager.Output.ActivePane != "SQL Log");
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
