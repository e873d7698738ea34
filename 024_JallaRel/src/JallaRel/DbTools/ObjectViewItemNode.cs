/*
 * A tree node for one completion entry, labelled by its name; entries of types 1024 and 2048 also
 * show their parameter text in the label and tooltip.
 */
using System;
namespace JallaRel.DbTools
{
	internal class ObjectViewItemNode : ObjectViewItemNodeBase
	{
		/// <summary>
		/// Returns false only for types 128, 256, 512, 4096, 16384, 65536, 4194304, 8388608 and
		/// 17592186044416, which can have children; every other type is a leaf. Example: 1024 gives
		/// true, 4096 gives false.
		/// </summary>
		public static bool IsLeafNodeType(JallaRel.DbTools.IntelliSense.CodeCompletion member)
		{
			long type = member.Type;
			if (type <= 4096L)
			{
				if (type != 128L && type != 256L && type != 512L && type != 4096L)
				{
					return true;
				}
			}
			else
			{
				if (type <= 65536L)
				{
					if (type != 16384L && type != 65536L)
					{
						return true;
					}
				}
				else
				{
					if (type != 4194304L && type != 8388608L && type != 17592186044416L)
					{
						return true;
					}
				}
			}
			return false;
		}
		public override string ToolTip
		{
			get
			{
				if (base.Object.CheckType(new long[] { 1024L, 2048L }))
				{
					return string.Format("{0} {1}{2}", JallaRel.DbTools.IntelliSense.CodeCompletion.GetCompletionName(base.Object.Type), base.Object.FullName, base.Object.ParamText);
				}
				return string.Format("{0} {1}", JallaRel.DbTools.IntelliSense.CodeCompletion.GetCompletionName(base.Object.Type), base.Object.FullName);
			}
		}
		public override string Text
		{
			get
			{
				if (base.Object.Type == 2048L || base.Object.Type == 1024L)
				{
					return base.Object.Name + base.Object.ParamText;
				}
				return base.Object.Name;
			}
		}
		public ObjectViewItemNode(JallaRel.DbTools.IntelliSense.CodeCompletion member): base(member)
		{
			// Without a completion object the leaf flag keeps its base value.
			if (base.Object != null)
			{
				base.IsAlwaysLeaf = ObjectViewItemNode.IsLeafNodeType(member);
			}
		}
	}
}
