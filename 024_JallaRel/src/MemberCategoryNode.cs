/*
 * Tree node for a MemberCategory, captioned by its type flag; the combined flag 229376 built by
 * ObjectTreeController gets its own caption.
 */
using JallaRel.DbTools;

internal class MemberCategoryNode : Node
{
	public MemberCategoryNode(MemberCategory category) : base(category)
	{
		this.category = category;

		IsAlwaysLeaf = false;
	}

	override public string DisplayName
	{
		get
		{
			if (category.TypeFlag == 229376L)
				return ResourceStrings.MetaDBNode;
			else 
				return ObjectTypes.GetTypeName(category.TypeFlag);
		}
	}

	override public int ImageIndex
	{
		get { return 0; }
	}

	private MemberCategory category;
}
