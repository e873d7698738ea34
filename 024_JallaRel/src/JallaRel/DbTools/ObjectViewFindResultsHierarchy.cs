/*
 * Shows the results of a repository search as a flat tree: a root node whose children are the
 * found completions, or a single no-results node when nothing was found.
 */
using JallaRel.DbTools.IntelliSense;
using System;
using System.Collections;
using System.Windows.Forms;
namespace JallaRel.DbTools
{
	internal class ObjectViewFindResultsHierarchy : ObjectViewHierarchyBase
	{
		private DbListMemberCollection _list;
		public ObjectViewFindResultsHierarchy(string pattern, JallaRel.DbTools.IntelliSense.SqlCompletionRepository repository, ImageList images): base(images, repository)
		{
			// The type mask is the starting value with the 8388608 and 4194304 bits cleared, so
			// entries of those types are not searched.
			long types = 281474976710655L;
			types &= -8388609L;
			types &= -4194305L;
			// A pattern that contains * or ? is passed to the search as a regular expression.
			bool isRegex = pattern.IndexOfAny(new char[]
			{
				'*',
				'?'
			}) != -1;
			DbListMemberCollection found = base.Repository.Search(pattern, types, isRegex, true);
			if (found != null)
			{
				this._list = new DbListMemberCollection();
				foreach (JallaRel.DbTools.IntelliSense.CodeCompletion codeCompletion in found)
				{
					// Drops duplicates, as judged by the new list's default DbListMemberComparer.
					if (this._list.IndexOf(codeCompletion) < 0)
					{
						this._list.Add(codeCompletion);
					}
				}
			}
			for (int i = 0; i < this._list.Count; i++)
			{
				if ((this._list[i] as VelneNo.Syntax.IListMember).Name == "<user>")
				{
					this._list.RemoveAt(i);
					break;
				}
			}
			// Results are displayed in ObjectViewFindHierarchyComparer order.
			this._list.Comparer = new ObjectViewFindHierarchyComparer();
			this._list.Sorted = false;
			this._list.Sort();
		}
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// Only the root has children; found items get none.
			if (nodeObject == null)
			{
				ArrayList arrayList = new ArrayList();
				foreach (JallaRel.DbTools.IntelliSense.CodeCompletion item in this._list)
				{
					arrayList.Add(item);
				}
				if (arrayList.Count == 0)
				{
					arrayList.Add(new ObjectViewCodeFindNoResultsNode());
				}
				return arrayList;
			}
			return null;
		}
		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject == null)
			{
				// The root placeholder uses itself as its node object and is made expandable.
				Node node = new Node(null);
				node.NodeObject = node;
				node.IsAlwaysLeaf = false;
				return node;
			}
			if (nodeObject is ObjectViewCodeFindNoResultsNode)
			{
				return nodeObject as INode;
			}
			return new ObjectViewFindItemNode(nodeObject as JallaRel.DbTools.IntelliSense.CodeCompletion);
		}
	}
}
