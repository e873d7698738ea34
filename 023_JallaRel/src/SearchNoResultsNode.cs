/*
 * Placeholder node without an object that shows a fixed no-results message and icon.
 */
using JallaRel.DbTools;

internal class SearchNoResultsNode : HierarchyNode
{
	
	public SearchNoResultsNode() : base(null)
	{
	}
	
	public override string GetDisplayName()
	{
		return "Search found no results";
	}
	
	public override int GetIconIndex()
	{
		return 125;
	}
}
