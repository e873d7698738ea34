/*
 * Builds the node tree for one MySQL database rather than for the whole connection. Expanding the
 * root loads the named database's children through the object manager. While they load, the shared
 * command is bound to a locked connection, and the connection is unlocked again afterwards.
 * Database object nodes are marked as leaves, so only container levels can be expanded.
 */
using System.Collections;
using System.Collections.Generic;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Wizards
{
	internal class StructureHierarchy : DataConnectionHierarchy
	{
		private string schemaName;

		public StructureHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
			: base(connectionSupport)
		{
			// Used only when the root node (null) is expanded.
			this.schemaName = databaseName;
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// A null node is the root, so children come from the chosen database rather than the
			// connection. As in the base, the shared command holds the connection only while they load.
			if (nodeObject == null)
				nodeObject = ((MySqlDataConnectionSupport)this.connectionSupport).GetDatabase(schemaName);
			// The connection stays locked only while children load; finally unlocks it and clears
			// it from the shared command, even on failure.
			System.Data.IDbConnection connection = this.connectionSupport.LockIDbConnection();
			bool fatal = false;
			try
			{
				this.command.Connection = connection;
				return ((DbObjectManager)this.connectionSupport.DbObjectManager).CreateChildren(this.command,
					(IContainerObject)nodeObject, force, this.schemaType, asyncOperation);
			}
			catch (System.Exception ex)
			{
				// Records whether the error is fatal so the unlock in finally is told of it; the
				// exception is rethrown unchanged.
				fatal = this.connectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				this.connectionSupport.UnlockIDbConnection(connection, fatal);
				this.command.Connection = null;
			}
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode(parentNode, nodeObject);
			// Object nodes never expand, while other nodes keep the base behaviour.
			if (node is DbObjectNode)
			{
				((Node)node).IsAlwaysLeaf = true;
			}
			return node;
		}
	}
}
