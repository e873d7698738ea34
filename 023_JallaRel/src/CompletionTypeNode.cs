/*
 * Non-leaf group node for a completion context, labelled with its kind's text; kind 229376 uses a
 * fixed group caption instead, and the icon index is always 0.
 */
using JallaRel.DbTools;

internal class CompletionTypeNode : HierarchyNode
{
	private CompletionContext context;
	
	public CompletionTypeNode(CompletionContext context) : base(context)
	{
		this.context = context;
		this.SetIsAlwaysLeaf(false);
	}
	
	public override string GetCompletionText()
	{
		if (this.context.Kind == 229376L)
		{
			return ResourceStrings.CompletionGroupText();
		}
		return CompletionType.GetText(this.context.Kind);
	}
	
	public override int GetIconIndex()
	{
		return 0;
	}
}
