/*
 * A tree node for a group of completion entries, labelled from its descriptor's group value, with
 * group 983040 shown with the user-types caption. It always uses icon 0 and is never a leaf, so it
 * can be expanded.
 */
using JallaRel.DbTools.IntelliSense;
namespace JallaRel.DbTools
{
	internal class ObjectViewCodeGroupNode : Node
	{
		private CodeGroupNodeDescriptor _descriptor;
		public override string Text
		{
			get
			{
				if (this._descriptor.group == 983040L)
				{
					return GlossaryRes.UserTypes;
				}
				return CodeCompletion.GetCompletionCollectionName(this._descriptor.group);
			}
		}
		public override int IconIndex
		{
			get
			{
				return 0;
			}
		}
		public ObjectViewCodeGroupNode(CodeGroupNodeDescriptor descriptor): base(descriptor)
		{
			this._descriptor = descriptor;
			base.IsAlwaysLeaf = false;
		}
	}
}
