/*
 * Identifies a group node in the object view tree by its numeric group value and keeps the
 * completion it came from; Equals treats two descriptors as equal when their groups match,
 * whatever their parent.
 */
namespace JallaRel.DbTools
{
	internal class CodeGroupNodeDescriptor
	{
		public long group;
		public JallaRel.DbTools.IntelliSense.CodeCompletion parent;
		public CodeGroupNodeDescriptor(long group, JallaRel.DbTools.IntelliSense.CodeCompletion parent)
		{
			this.group = group;
			this.parent = parent;
		}
		public override bool Equals(object obj)
		{
			return obj is CodeGroupNodeDescriptor && this.group == (obj as CodeGroupNodeDescriptor).group;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
