/*
 * Completion node that sets its leaf flag by kind and builds a signature from the kind's text.
 */
using JallaRel.DbTools;

internal class CompletionMethodNode : CompletionItemNode
{
	
	/// <summary>
	/// Returns false for the seven listed kinds and true otherwise; the constructor uses this as
	/// the leaf flag, so only listed kinds may have children.
	/// </summary>
	public static bool IsSelectableKind(CompletionItem item)
	{
		long kind = item.GetKind();
		switch (kind)
		{
			
			case 64L:
			case 128L:
			case 256L:
			case 2048L:
			case 8192L:
			case 32768L:
			case 8796093022208L:
			{
				return false;
			}
			
			default:
			{
				return true;
			}
			
		}
	}
	
	public CompletionMethodNode(CompletionItem nodeObject) : base(nodeObject)
	{
		if (this.GetCompletionItem() != null)
		{
			this.SetIsAlwaysLeaf(IsSelectableKind(nodeObject));
		}
	}
	
	public override string GetSignatureText()
	{
		CompletionItem item = this.GetCompletionItem();
		// For kinds 512 and 1024, ParamText follows the item text with no space: the kind text, a
		// space, the text, then the parameters.
		if (item.IsKindOf(new long[]{512L, 1024L}))
		{
			return string.Format("{0} {1}{2}", CompletionType.ToString(this.GetCompletionItem().GetKind()), this.GetCompletionItem().GetText(), this.GetCompletionItem().ParamText);
		}
		return string.Format("{0} {1}", CompletionType.ToString(this.GetCompletionItem().GetKind()), this.GetCompletionItem().GetText());
	}
	
	public override string GetDisplayName()
	{
		if (this.GetCompletionItem().GetKind() == 1024L || this.GetCompletionItem().GetKind() == 512L)
		{
			return this.GetCompletionItem().Name + this.GetCompletionItem().ParamText;
		}
		return this.GetCompletionItem().Name;
	}
}
