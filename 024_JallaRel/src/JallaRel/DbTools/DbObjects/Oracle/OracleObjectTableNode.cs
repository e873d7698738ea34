/*
 * A table node that only switches to the Oracle object-table icon.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleObjectTableNode : OracleTableNode
	{
		public OracleObjectTableNode(IContainerObject parent)
			: base(parent)
		{
			this.iconIndex = ImageConstants.OracleObjectTableIndex;
		}
	}
}
