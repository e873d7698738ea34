/*
 * Tree node for an Oracle tablespace that only sets icon index 23 on top of DbObjectNode.
 */
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description for OracleTablespaceNode.
	/// </summary>
	internal class OracleTablespaceNode : DbObjectNode
	{
		public OracleTablespaceNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = 23;
		}
	}
}
