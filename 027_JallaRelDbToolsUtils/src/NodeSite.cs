using System.Collections;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// The nodes of a hierarchy that show one and the same object (nodes with HasReferences);
	/// HierarchyBase keeps one per object id so a change reaches every such node.
	/// </summary>
	public class NodeSite
	{
		private ArrayList nodes = new ArrayList();

		/// <summary>The hierarchy keeps the object's id; the object itself is not needed here.</summary>
		public NodeSite(object nodeObject, INode node)
		{
			nodes.Add(node);
		}

		public int NodeCount
		{
			get { return nodes.Count; }
		}

		public INode this[int index]
		{
			get { return (INode)nodes[index]; }
		}

		public void AddNode(INode node)
		{
			if (!nodes.Contains(node))
				nodes.Add(node);
		}

		public void RemoveNode(INode node)
		{
			nodes.Remove(node);
		}
	}
}
