/// <summary>
/// Object node whose constructor sets a fixed icon index.
/// </summary>
internal class OracleIconItem : DbObjectNode
{
	public OracleIconItem(object owner)
		: base(owner)
	{
		iconIndex = 23;
	}
}
