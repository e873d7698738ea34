/*
 * Completion node that uses the item's text as its display name and the item's Description as its
 * description.
 */
using JallaRel.DbTools;

internal class CompletionDescriptionNode : CompletionItemNode
{
	
	public CompletionDescriptionNode(CompletionItem nodeObject) : base(nodeObject)
	{
	}
	
	public override string GetDescription()
	{
		return this.GetCompletionItem().Description;
	}
	
	public override string GetDisplayName()
	{
		return this.GetCompletionItem().GetText();
	}
}
