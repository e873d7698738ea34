/*
 * Base tree node for a completion item: its icon comes from the item's kind, and its default
 * action creates a statement. Both creation handlers wrap Navigate(null) between
 * WriteStatementsToEditor(false) and WriteStatementsToEditor(true), so the parent hierarchy must
 * be an EditorHost.
 */
using System;
using System.Collections;
using JallaRel.DbTools;

internal class CompletionItemNode : HierarchyNode
{
	
	public CompletionItemNode(object nodeObject) : base(nodeObject)
	{
	}
	
	public CompletionItem GetCompletionItem()
	{
		return this.GetNodeObject() as CompletionItem;
	}
	
	public void SetCompletionItem(CompletionItem value)
	{
		base.SetNodeObject(value);
	}
	
	public override int GetIconIndex()
	{
		return IconMapper.GetIconIndex(this.GetCompletionItem().GetKind());
	}
	
	public override bool ExecuteDefaultAction()
	{
		this.CreateStatementHandler(this, EventArgs.Empty);
		return true;
	}
	
	public override void AddContextMenuItems(IList menuItems)
	{
		(menuItems as ArrayList).AddRange(this.GetParentHierarchy().GetContextMenuItems(null));
		if (menuItems.Count > 0)
		{
			(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
		}
		// Kind 8192 gets no creation entries. The variant entry appears for kind 2048, or for
		// kinds 32768, 1024 or 512 when the syntax node's type is 5.
		if (this.GetCompletionItem() != null && this.GetCompletionItem().GetKind() != 8192L)
		{
			SqlSyntaxNode syntaxNode = this.GetCompletionItem().GetSyntaxNode() as SqlSyntaxNode;
			long kind = this.GetCompletionItem().GetKind();
			if (kind == 2048L || (kind == 32768L || kind == 1024L || kind == 512L) && (syntaxNode != null && SqlNodeType.Equals(syntaxNode.NodeType, 5)))
			{
				menuItems.Add(new ContextMenuItem(ResourceStrings.CreateVariantStatement(), ImageHelper.GetImageList().Images[ImageHelper.GetImageIndex(431)], new EventHandler(this.CreateVariantStatementHandler)));
			}
			menuItems.Add(new ContextMenuItem(ResourceStrings.CreateStatement(), ImageHelper.GetImageList().Images[ImageHelper.GetImageIndex(430)], new EventHandler(this.CreateStatementHandler)));
		}
	}
	
	private void CreateVariantStatementHandler(object sender, EventArgs e)
	{
		(this.GetParentHierarchy() as EditorHost).WriteStatementsToEditor(false);
		this.GetCompletionItem().Navigate(null);
		(this.GetParentHierarchy() as EditorHost).WriteStatementsToEditor(true);
	}
	
	private void CreateStatementHandler(object sender, EventArgs e)
	{
		(this.GetParentHierarchy() as EditorHost).WriteStatementsToEditor(false);
		this.GetCompletionItem().Navigate(null);
		(this.GetParentHierarchy() as EditorHost).WriteStatementsToEditor(true);
	}
}
