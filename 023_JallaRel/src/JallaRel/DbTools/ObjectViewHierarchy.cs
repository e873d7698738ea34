using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Projects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The project's Object View: under the project's node, the objects its scripts hold (the completion repository's
	/// local providers, which the background parser fills), ordered or grouped as NodesKind says; under an object its
	/// members. Search gives the objects whose names match a pattern.
	/// </summary>
	internal class ObjectViewHierarchy : ObjectViewHierarchyBase, IProjectView
	{
		// The kinds a script declares as objects: the databases they stand in and the bodies (listed under their
		// specifications) are left out.
		private const long ObjectTypes = CompletionType.DbObject & ~(CompletionType.Database | CompletionType.Schema | CompletionType.Bodies);

		private ProjectNode projectNode;

		public ObjectViewHierarchy(ImageList images, SqlCompletionRepository repository, ProjectNode projectNode)
			: base(images, repository)
		{
			this.projectNode = projectNode;
		}

		public IProject Project
		{
			get { return projectNode.Project; }
		}

		public IHierarchy Search(string pattern)
		{
			return new ObjectViewFindResultsHierarchy(pattern, Repository, Images);
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			ArrayList children = new ArrayList();
			if (nodeObject == null)
			{
				children.Add(projectNode);
				return children;
			}

			CodeGroupNodeDescriptor group = nodeObject as CodeGroupNodeDescriptor;
			CodeCompletion parent = (group != null) ? group.parent : nodeObject as CodeCompletion;
			ArrayList items = new ArrayList();
			if (parent == null)
			{
				foreach (CompletionProvider provider in Repository.LocalProviders.Values)
				{
					lock (provider.ObjectsSet.SyncRoot)
					{
						foreach (DictionaryEntry entry in provider.ObjectsSet)
						{
							if (((long)entry.Key & ObjectTypes) != 0)
								items.AddRange((ICollection)entry.Value);
						}
					}
				}
			}
			else if (parent.Members != null)
				items.AddRange((ICollection)parent.Members);

			if (group != null)
			{
				foreach (CodeCompletion item in items)
				{
					if (GetGroup(item.Type) == group.group)
						children.Add(item);
				}
			}
			// A table's or view's members (its columns) are not grouped.
			else if (NodesKind == ObjectViewNodesKind.GroupByType && (parent == null || (parent.Type & CompletionType.TableMembers) == 0))
			{
				items.Sort(new SortByObjectTypeComparer());
				foreach (CodeCompletion item in items)
				{
					CodeGroupNodeDescriptor descriptor = new CodeGroupNodeDescriptor(GetGroup(item.Type), parent);
					if (!children.Contains(descriptor))
						children.Add(descriptor);
				}
				return children;
			}
			else
				children.AddRange(items);

			if (NodesKind == ObjectViewNodesKind.SortAlphabetically)
				children.Sort(new ObjectViewFindHierarchyComparer());
			else
				children.Sort(new SortByObjectTypeComparer());
			return children;
		}

		/// <summary>The group a kind is listed in: the user-defined types share one.</summary>
		private static long GetGroup(long type)
		{
			return ((type & CompletionType.Types) != 0) ? CompletionType.Types : type;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject == null)
			{
				Node node = new Node(null);
				node.IsAlwaysLeaf = false;
				return node;
			}
			if (nodeObject is ProjectNode)
				return new ObjectViewProjectRootNode(nodeObject);
			if (nodeObject is CodeGroupNodeDescriptor)
				return new ObjectViewCodeGroupNode((CodeGroupNodeDescriptor)nodeObject);
			return new ObjectViewItemNode((CodeCompletion)nodeObject);
		}
	}
}
