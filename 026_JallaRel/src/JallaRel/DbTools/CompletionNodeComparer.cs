/*
 * Locates the syntax node holding a caret in a binary search: Compare takes a node and a boxed
 * Point, returning 0 when the point is after the node's start and at or before its end.
 */
using System;
using System.Collections;
using System.Drawing;
using VelneNo.Syntax;

namespace JallaRel.DbTools
{
	public class CompletionNodeComparer:IComparer
	{
		public int Compare(object x, object y)
		{
			ISyntaxNode node = x as ISyntaxNode;
			Point npos1 = node.Range.StartPoint;
			Point npos2 = node.Range.EndPoint;
			Point pos = (Point)y;
			
			int i = ((pos.Y > npos1.Y || (pos.Y == npos1.Y && pos.X > npos1.X))
					&&(pos.Y < npos2.Y || (pos.Y == npos2.Y && pos.X <= npos2.X)))?0:
					pos.Equals(npos1)?1:(npos1.Y == pos.Y?(npos1.X - pos.X):
					(npos1.Y - pos.Y));

			// A multi-line SelectColumn matches only when the point is on its first or last line;
			// otherwise -1 moves the search on.
			if(i == 0 && SqlNodeType.Equals(node.NodeType,SqlNodeType.SelectColumn))
			{
				if(pos.Y == npos1.Y || pos.Y == npos2.Y)
					return i;
				i--;
			}
			return i;
		}
	}
}
