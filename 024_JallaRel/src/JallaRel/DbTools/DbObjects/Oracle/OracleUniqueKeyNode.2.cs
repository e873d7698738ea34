/*
 * Gives a unique key node an Enable or Disable menu item that runs ALTER TABLE owner.table ENABLE
 * or DISABLE CONSTRAINT name, chosen from the opposite of IsEnabled. On success the flag is
 * flipped, the node status refreshed and a message written to the General pane. The constructor
 * switches that message to the materialized-view text when the key's container is owned by a
 * materialized view.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.Common;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleUniqueKeyNode : DbUniqueKeyNode
	{
		/// <summary>
		/// The check tests the container object's owner, so a key under a materialized view gets
		/// MaterializedViewHasBeenAltered as its description.
		/// </summary>
		public OracleUniqueKeyNode(IContainerObject containerObject): base(containerObject)
		{
			if (containerObject is DbObject && ((DbObject)containerObject).OwnerObject is OracleMaterializedView)
				MaterializedViewDescription = ApplicationInfo.MaterializedViewHasBeenAltered;
		}

		OracleUniqueKey OracleUniqueKey
		{
			get
			{
				return (OracleUniqueKey)NodeObject;
			}
		}

		/// <summary>
		/// The toggle item is appended ahead of the base items, mirroring the other constraint
		/// nodes.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			String menuText;
			if (OracleUniqueKey.IsEnabled)
			{
				menuText = ApplicationInfo.Disable;
			}
			else
			{
				menuText = ApplicationInfo.Enable;
			}
		
			menuItems.Add(new ContextMenuItem(menuText, new EventHandler(uniqueKeyEnableCommand_Click)));
		
			base.BuildContextMenu(menuItems);
		}

		/// <summary>
		/// IsEnabled is read twice, once for the keyword and once for the flip after the statement,
		/// and both reads see the same value.
		/// </summary>
		private void uniqueKeyEnableCommand_Click(Object sender, EventArgs e)
		{
			string sql;
			
			if (OracleUniqueKey.IsEnabled)
			{
				sql = "DISABLE";
			}
			else
			{
				sql = "ENABLE";
			}
			// The table slot holds the quoted owner and table name, with the quoted constraint
			// name after it.
			sql = string.Format("ALTER TABLE {0}.{1} {2} CONSTRAINT {3}",
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleUniqueKey.Owner, IdentifierQuoteStyle.Default),
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleUniqueKey.OwnerObject.Name, IdentifierQuoteStyle.Default),
				sql,
				((IdentifierQuoter)ComparerProvider.GetDefault()).Quote(OracleUniqueKey.Name, IdentifierQuoteStyle.Default));
			
			// Wait is stopped in the finally on every path, and any error is shown rather than
			// thrown.
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					DbObjectDocument.VerifyConnectionSafe(null, sql, true);
					
					OracleUniqueKey.Connection.ExecuteNonQuery(sql);
					OracleUniqueKey.IsEnabled = !OracleUniqueKey.IsEnabled;
					
					ParentHierarchy.UpdateNodeStatus(this);
					// The message format comes from MaterializedViewDescription, which is the base
					// value unless the constructor replaced it, and is filled with the owning
					// object's caption.
					ServiceManager.Output.OutputString("General", string.Format(MaterializedViewDescription, OracleUniqueKey.OwnerObject.Caption), ServiceManager.Output.ActivePane != "SQL Log");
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
