/*
 * Gives SortList an ISyntaxNode indexer; the getter's as-cast returns null for any other stored
 * item.
 */
using VelneNo.Common;

namespace VelneNo.Syntax
{
    public class SyntaxNodes : SortList, ISyntaxNodes
    {
        public new ISyntaxNode this[int index]
        {
            get { return base[index] as ISyntaxNode; }
            set { base[index] = value; }
        }
    }
}
