/*
 * An object-table node that only swaps in the XML table icon.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleXmlTableNode : OracleObjectTableNode
	{
		public OracleXmlTableNode(IContainerObject parent)
			: base(parent)
		{
			this.iconIndex = ImageConstants.XmlTableIndex;
		}
	}
}
