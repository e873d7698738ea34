/*
 * Compares a syntax node with a boxed Point for a binary search, giving 0 when the point lies
 * within the node, both ends inclusive, otherwise the line or column distance to its start.
 */
using System;
using VelneNo.Syntax;
using System.Collections;
using System.Drawing;

namespace JallaRel.DbTools
{
	public class PositionNodeComparer:IComparer
	{
		bool skipRegions = true;

		public bool SkipRegions
		{
			get{return skipRegions;}
			set{skipRegions = value;}
		}

		public int Compare(object x, object y)
		{
			ISyntaxNode node = x as ISyntaxNode;
			Point npos1 = (node as ISyntaxNode).Range.StartPoint;
			Point npos2 = node.Range.EndPoint;
			Point pos = (Point)y;
			int i = ((pos.Y > npos1.Y || (pos.Y == npos1.Y && pos.X >= npos1.X))
				&&(pos.Y < npos2.Y || (pos.Y == npos2.Y && pos.X <= npos2.X)))?0:
				(npos1.Y == pos.Y?(npos1.X - pos.X):
                (npos1.Y - pos.Y));
			// With SkipRegions on, a SelectColumn match becomes -1 so the search passes over it;
			// SqlSyntaxTree turns it off before its lookup.
			if(skipRegions && i == 0)
			{
				if(SqlNodeType.Equals(node.NodeType,SqlNodeType.SelectColumn))
					i--;
			}
				
			return i;
		}

	}
}
