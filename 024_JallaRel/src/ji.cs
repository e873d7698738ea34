/*
 * Defines tree nodes for an Oracle connection. OracleDatabasesNode asks the connection support for
 * its database names and wraps each name in a DatabaseLeafNode, which is marked as always a leaf
 * and uses icon 1. OracleObjectsNode takes its children directly from the connection support's m
 * method.
 */
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Security.Principal;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Controls;

internal class OracleDatabasesNode : DbObjectHierarchy
{
	public OracleDatabasesNode(JallaRel.DbTools.IDataConnectionSupport dataConnection) : base(dataConnection)
	{
	}

	public override SchemaType SchemaType
	{
		get
		{
			return SchemaType.MemberObject;
		}
	}

	public override IList GetContextMenuItems(JallaRel.DbTools.INode node)
	{
		// The common menu items are tagged with the clicked node, so handlers know which node the
		// command applies to.
		ArrayList arr = base.GetCommonMenuItems(null);
		foreach (ContextMenuItem objcmi in arr)
			objcmi.Tag = node;
		return arr;
	}

	protected override IList CreateChildren(object nodeObject, bool force, JallaRel.DbTools.IAsyncOperation asyncOperation)
	{
		return new ArrayList(((OracleDataConnectionSupport)ConnectionSupport).GetDatabaseNames(false));
	}

	protected override INode CreateNode(JallaRel.DbTools.INode parentNode, object nodeObject)
	{
		return new DatabaseLeafNode(nodeObject);
	}

	protected override object GetObjectId(object nodeObject)
	{
		// The database name serves as the node's own identifier.
		return nodeObject;
	}
}

internal class DatabaseLeafNode : Node
{
	public DatabaseLeafNode(object nodeObject) : base(nodeObject)
	{
		this.IsAlwaysLeaf = true;
		iconIndex = 1;
	}
}

internal class OracleObjectsNode : DbObjectHierarchy
{
	public OracleObjectsNode(JallaRel.DbTools.IDataConnectionSupport dataConnection) : base(dataConnection)
	{
	}

	protected override IList CreateChildren(object nodeObject, bool force, JallaRel.DbTools.IAsyncOperation asyncOperation)
	{
		return ((OracleDataConnectionSupport)ConnectionSupport).m();
	}
}
