/*
 * Keeps the SQL syntax tree's flat node stack, contour table and current-database index in step
 * with incremental reparsing. With PartialParsing on, PositionChanged widens UpdateRange and
 * ModifiedTop to cover each edit and the top-level statements it touches. StartUpdate fixes the
 * first affected root child. Push queues new nodes under indices from InsertStackIndex, and
 * OnNodeRemoved records the stack span of discarded nodes. FinishUpdate splices the queue in,
 * renumbers what follows and rebuilds contours, while outside an update Push appends directly.
 */
using System;
using System.Drawing;
using VelneNo.Common;
using VelneNo.Syntax;
using JallaRel.Common;
using System.Collections;

namespace JallaRel.DbTools
{
	public class SqlSyntaxTree : SyntaxTree
	{
		private SqlSyntaxNode root;
		private string documentMoniker = string.Empty;
		private int firstRegion = -1;
		private int modifiedTop = -1;
		private PositionNodeComparer positionComparer = new PositionNodeComparer();
		private RangeEndComparer insertedLinesComparer = new RangeEndComparer();
		private Hashtable contours;
		private bool needUpdateContours;
		private System.Collections.ArrayList addedToStack;
		private int updateStackCount;
		private int insertStackIndex = -1;
		private int minStackIndex = -1;
		private int maxStackIndex = -1;
		private Range updateRange;
		private bool partialParsing;

		public SqlSyntaxTree() : base()
		{
			root = new SqlSyntaxNode(SqlNodeType.Statements,base.Root.Position,this);
			base.root = root;
		}

		public System.Collections.ICollection Contours
		{
			get{return contours == null?null:contours.Values;}
		}

		public bool ContoursEnabled
		{
			get{return contours != null && (firstRegion > -1 || contours.Count > 1);}
		}

		public string DocumentMoniker
		{
			get{return documentMoniker;}
			set
			{
				documentMoniker = value;
				partialParsing = documentMoniker != null && documentMoniker != string.Empty;
			}
		}

        public SqlSyntaxNode Root
        {
            get { return root; }
        }

        public override void Clear()
		{
			if(contours != null)
				contours.Clear();
			stack.Clear();
			base.Clear();
		}

		public override void Push(ISyntaxNode node)
		{
            SqlSyntaxNode sqlNode = node as SqlSyntaxNode;
			if(updateRange != null)
			{
                // Post-increment hands consecutive indices from InsertStackIndex to nodes pushed
                // during an update; UpdateStack later subtracts updateStackCount to find where the
                // run began, and adds their contours then.
                sqlNode.StackIndex = insertStackIndex++;
				updateStackCount++;
				if(addedToStack == null)
					addedToStack = new ArrayList();
			}else
			{
                sqlNode.StackIndex = stack.Count;
				AddContour(sqlNode);
			}
			if(updateRange == null)
				stack.Add(sqlNode);
			else
				addedToStack.Add(sqlNode);
		}

		public void AddStack(ArrayList nodes)
		{
			foreach(ISyntaxNode node in nodes)
				Push(node);
		}

		ArrayList databaseList = new ArrayList();
		public void AddCurrentDatabase(int stackIndex)
		{
			databaseList.Add(stackIndex);
		}

		public string GetCurrentDatabase(int stackIndex)
		{
			// Takes the largest recorded index strictly below stackIndex, scanning the whole
			// unsorted list: entries 2, 7, 4 with stackIndex 6 give node 4's CurrentDatabase,
			// while stackIndex 2 or less gives null.
			int prev = -1;
			foreach(int i in databaseList)
			{
				if(i < stackIndex && i > prev)
					prev = i;
			}
			if(prev < 0)
				return null;
			return ((SqlSyntaxNode)stack[prev]).CurrentDatabase;
		}

		public void FinishUpdate()
		{
            // Clearing updateRange first sends later Push calls straight to the stack; UpdateStack
            // then merges the queued nodes before ResetStackUpdate zeroes the counters it uses.
            modifiedTop = -1;
            updateRange = null;
			UpdateStack();
			ResetStackUpdate();
		}

        public int InsertStackIndex
		{
			get{return insertStackIndex;}
			set{insertStackIndex = value;}
		}

		public int ModifiedTop
		{
			get{return modifiedTop;}
		}

		public bool PartialParsing
		{
			get{return partialParsing;}
			set{partialParsing = value;}
		}

		public IRange UpdateRange
		{
			get{return updateRange;}
		}

		public override void PositionChanged(int x, int y, int deltaX, int deltaY, UpdateReason reason)
		{
			if(!partialParsing)
			{
				base.PositionChanged(x, y, deltaX, deltaY, reason);
				return;
			}
			switch(reason)
			{
				case UpdateReason.Other:
					updateRange = null;
					break;
				default:
					if(deltaX ==0 && deltaY == 0) break;
					int y_to = y+Math.Abs(deltaY);
					int x_to = x+Math.Abs(deltaX);
					int minY = Math.Min(y, y_to);
					int maxY = Math.Max(y, y_to);
					int minX = Math.Min(x, x_to);
					int maxX = Math.Max(x, x_to);
					Point point1 = Point.Empty;
					Point point2 = Point.Empty;
					bool isModified = false;

					if(updateRange == null)
					{
						point1 = new Point(minX, minY);
						point2 = new Point(maxX, maxY);
						updateRange = new Range(point1, point2);
						isModified = true;
					}else
					{
						point1 = updateRange.StartPoint;
						point2 = updateRange.EndPoint;
						isModified = PointChanged(ref point1, x, y, deltaX, deltaY);
						isModified = PointChanged(ref point2, x, y, deltaX, deltaY);

						if (minY < point1.Y || ( minY == point1.Y && minX < point1.X))
						{
							point1 = new Point(minX, minY);
							isModified = true;
						}

						if(maxY > point2.Y || (maxY == point2.Y && maxX > point2.X))
						{
							point2 = new Point(maxX, maxY);
							isModified = true;
						}
					}
					if(isModified)
					{
						// Turning SkipRegions off lets a SelectColumn node match the range start
						// instead of becoming -1.
						positionComparer.SkipRegions = false;
						SqlSyntaxNode node = (SqlSyntaxNode)Root.FindNode(updateRange.StartPoint, positionComparer);
						if(node != null)
						{
                            // Node could be deleted
							if(reason == UpdateReason.Delete && node.Position.Y == minY && node.Position.X == minX &&
                                node.Range.EndPoint.Y == node.Range.StartPoint.Y && node.Range.EndPoint.X - node.Range.StartPoint.X == 1)
							{
                                Root.ChildList.RemoveAt(node.Index);
								node = null;
							}
						}
						if(node == null && Root.ChildList != null && Root.ChildList.Count > 0)
						{
                            // A fresh comparer, so a search that meets no node ending at or after
                            // point1 keeps no index from an earlier search.
                            insertedLinesComparer = new RangeEndComparer();
                            ((SyntaxNodes)Root.ChildList).BinarySearch(point1, insertedLinesComparer);
                            if(insertedLinesComparer.GetLastIndex() >=0)
                                node = (SqlSyntaxNode)Root.ChildList[insertedLinesComparer.GetLastIndex()];
						}
						if(node != null)
						{
							// Climbing Region links makes the outermost enclosing node the start
							// of reparsing.
							while(node.Region != null)
								node = node.Region;
						}

						if(node != null)
						{
							if(modifiedTop < 0 || node.Index < modifiedTop)
							{
								if((node.Position.Y < point1.Y)
									||((node.Position.Y == point1.Y && node.Position.X <= point1.X)))
								{
									point1 = node.Range.StartPoint;
									modifiedTop = node.Index;
								}
							}
						}
						if(modifiedTop >=0 && Root.ChildCount>0)
						{
							int i = modifiedTop;
							for(int j = modifiedTop; j < Root.ChildCount; j++)
							{
								Point position = Root.ChildList[j].Position;
								if(position.Y < minY || (position.Y == minY && position.X <= minX))
									i = j;
								else
									break;
							}
							if(i == modifiedTop)
								i++;
							if(i < Root.ChildCount)
							{
								Point endPoint = Root.ChildList[i].Range.EndPoint;
								if(endPoint.Y > maxY || (endPoint.Y == maxY && endPoint.X > maxX))
									point2 = endPoint;
							}else
							{
								point2.Y = -1;
								point2.X = -1;
							}
						}
						updateRange.StartPoint = point1;
						updateRange.EndPoint = point2;
					}
					break;
			}
			base.PositionChanged(x,y,deltaX,deltaY,reason);
		}

		public void OnNodeRemoved(SqlSyntaxNode node)
		{
			// Only nodes still on the stack widen the span UpdateStack cuts and lose their
			// database entry; children are visited either way, and each ends with StackIndex -1.
			if( node.StackIndex > -1 )
			{
				if(node.StackIndex<minStackIndex || minStackIndex < 0)
					minStackIndex = node.StackIndex;
				if(node.StackIndex > maxStackIndex)
					maxStackIndex = node.StackIndex;
				needUpdateContours = true;
				int loc = databaseList.IndexOf(node.StackIndex);
				if(loc >= 0)
					databaseList.RemoveAt(loc);
			}

			for (int i = 0; i < node.ChildCount; i++)
				OnNodeRemoved((SqlSyntaxNode)node.ChildList[i]);

			node.StackIndex = -1;
		}

		public void ResetStackUpdate()
		{
			insertStackIndex = -1;
			minStackIndex = -1;
			maxStackIndex = -1;
			updateStackCount = 0;
			needUpdateContours = false;
		}

		public void StartUpdate()
		{
			if(needUpdateContours)
				UpdateStack();
			ResetStackUpdate();
			// Needs UpdateRange set here: ModifiedTop becomes the first root child starting at or
			// after the range start, by line then column, or ChildCount when all start earlier.
			if(modifiedTop < 0)
			{
				int i = 0;
				for(; i < Root.ChildCount; i++)
				{
					Point p = Root.ChildList[i].Position;
					if(p.Y > updateRange.StartPoint.Y)
						break;
					else
						if(p.Y == updateRange.StartPoint.Y && p.X >= updateRange.StartPoint.X)
						break;
				}
				modifiedTop = i;
			}
		}

		private void UpdateStack()
		{
			int iPos;
			SqlSyntaxNode node;
			if(stack.Count>0 && maxStackIndex >=0 && minStackIndex >= 0)
			{
				// Removing from the highest index down keeps the lower indices still to be removed
				// in place; every entry between min and max is dropped.
				for(iPos = maxStackIndex;iPos >= minStackIndex; iPos--)
				{
					node = (SqlSyntaxNode)stack[iPos];
					if(contours != null && SqlNodeOptions.CheckOption(node.NodeType, SqlNodeOptions.Contours))
						contours.Remove(iPos);
					node.StackIndex = -1;
					stack.RemoveAt(iPos);
				}
			}

			if(addedToStack!=null)
			{
				for(iPos = 0; iPos < addedToStack.Count; iPos++)
				{
					node = (SqlSyntaxNode)addedToStack[iPos];
					if(node.StackIndex >= stack.Count)
						stack.Add((node));
					else
						stack.Insert(node.StackIndex,(node));

				}
			}
			int updatePos = -1;
			// Each Push advanced insertStackIndex, so subtracting the count gives the first
			// inserted index; renumbering starts at the lower non-negative of that and
			// minStackIndex. Three nodes pushed from 5 leave 8, back to 5; with removals from 4,
			// updatePos is 4.
			insertStackIndex -= updateStackCount;
			if(minStackIndex >=0 && insertStackIndex >= 0)
				updatePos = minStackIndex < insertStackIndex?minStackIndex:insertStackIndex;
			else
				updatePos = minStackIndex >=0?minStackIndex:insertStackIndex;
			
			if(updatePos >= 0 && stack.Count >0)
			{
				// Lookups use a snapshot of the old indices, so an entry already rewritten to a
				// new index is not matched again by a later node whose old index equals it.
				ArrayList oldDatabaseList = (ArrayList)databaseList.Clone();
				for(int i = updatePos; i < stack.Count; i++)
				{
					SqlSyntaxNode curr = (SqlSyntaxNode)stack[i];
					if(contours != null && SqlNodeOptions.CheckOption(((ISyntaxNode)stack[i]).NodeType, SqlNodeOptions.Contours))
						contours.Remove(curr.StackIndex);
					if(curr.StackIndex != i)
					{
						int loc = oldDatabaseList.IndexOf(curr.StackIndex);
						if(loc >= 0)
							databaseList[loc] = i;
					}
					curr.StackIndex = i;
				}
				// Contours are re-added in a second pass, after every old key in the range is
				// gone, because Hashtable.Add throws on a key still present.
				for(int i = updatePos; i < stack.Count; i++)
				{
					SqlSyntaxNode curr = (SqlSyntaxNode)stack[i];
					AddContour(curr);
				}
			}
			if(addedToStack != null)
				addedToStack.Clear();
			needUpdateContours = false;
		}

		private bool PointChanged(ref Point point, int x, int y, int deltaX, int deltaY)
		{
			// Only one coordinate moves: an edit on an earlier line shifts the line by deltaY, one
			// earlier on the same line shifts the column by deltaX, so (7,3) with an edit at (2,3)
			// and deltaX 4 becomes (11,3).
			if(y < point.Y)
			{
				point.Y = point.Y + deltaY;
				return true;
			}
			if(y == point.Y && x < point.X)
			{
				point.X = point.X + deltaX;
				return true;
			}
			return false;
		}

		public void RestoreProvider(IDbCompletionProvider provider, System.Collections.ArrayList stackRemains)
		{
			//Set completion list
			foreach(SqlSyntaxNode node in stack)
			{
				AddProviderCompletion(provider,node.Completion);
			}

			if(stackRemains != null)
			{
				//Set completion list
				foreach(SqlSyntaxNode node in stackRemains)
				{
					AddProviderCompletion(provider,node.Completion);
				}
			}
		}

		private void AddProviderCompletion(IDbCompletionProvider provider, ICodeCompletion node)
		{
			if(node == null) return;
			string db = null;
			if(!node.Unsigned)
			{
				db = node.Parent;
				provider.AddDatabase(ref db);
			}else
			{
				if(node.Type != CompletionType.Variable)
					provider.AddDatabase(ref db);
			}
			provider.AddCompletion(node.Type, node);
		}

		private void AddContour(SqlSyntaxNode cn)
		{
			if(SqlNodeOptions.CheckOption(cn.NodeType, SqlNodeOptions.Contours))
			{
				SqlSyntaxNode parent = cn.Parent as SqlSyntaxNode;
				// SelectExpression ancestors are skipped, and the node is recorded only when the
				// next ancestor is absent or lacks Contours, so only outermost contour nodes are
				// kept.
				while(parent != null && SqlNodeType.Equals(parent.NodeType,SqlNodeType.SelectExpression))
					parent = parent.Parent as SqlSyntaxNode;
				if(parent == null || !SqlNodeOptions.CheckOption(parent.NodeType, SqlNodeOptions.Contours))
				{
					if(contours == null)
						contours = new Hashtable();
					contours.Add(cn.StackIndex,cn);
				}
			}else if((cn.Parent == Root) && firstRegion<0)
			{
				// The first direct child of Root outside the three listed types fixes firstRegion;
				// later ones are ignored once it is non-negative.
				if(!SqlNodeType.Equals(cn.NodeType, 6, 7, 0))
					firstRegion = cn.StackIndex;
			}
		}
	}
}
