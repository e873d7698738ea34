/*
 * Base class for the object view trees built from a completion repository. It turns off the
 * delete, properties, refresh and rename menus and refuses to add objects. It keeps each node's
 * children on the Node itself. On refresh it matches old and new node objects with Equals, so
 * group nodes compare by their descriptor's group.
 */
using JallaRel.DbTools.Utils;
using System;
using System.Collections;
using System.Windows.Forms;
namespace JallaRel.DbTools
{
	internal abstract class ObjectViewHierarchyBase : HierarchyBase
	{
		private ObjectViewNodesKind _nodesKind;
		private JallaRel.DbTools.IntelliSense.SqlCompletionRepository _repository;
		/// <summary>
		/// ObjectViewItemNodeBase clears this while it navigates to a definition and sets it back
		/// afterwards.
		/// </summary>
		private bool _allowRefresh = true;
		public virtual ObjectViewNodesKind NodesKind
		{
			get
			{
				return this._nodesKind;
			}
			set
			{
				this._nodesKind = value;
				// Changing the node grouping rebuilds the tree from the root.
				this.StartRefresh(null);
			}
		}
		public JallaRel.DbTools.IntelliSense.SqlCompletionRepository Repository
		{
			get
			{
				return this._repository;
			}
		}
		public bool AllowRefresh
		{
			get
			{
				return this._allowRefresh;
			}
			set
			{
				this._allowRefresh = value;
			}
		}
		public ObjectViewHierarchyBase(ImageList images, JallaRel.DbTools.IntelliSense.SqlCompletionRepository repository): base(images, false)
		{
			this._repository = repository;
			this._nodesKind = ObjectViewNodesKind.SortByObjectType;
			this.allowDeleteMenu = false;
			this.allowPropertiesMenu = false;
			this.allowRefreshMenu = false;
			this.allowRenameMenu = false;
		}
		public override INode AddObject(object nodeObject)
		{
			return null;
		}
		protected override IList GetNodes(INode node)
		{
			if (node is Node)
			{
				return (node as Node).Nodes;
			}
			return base.GetNodes(node);
		}
		protected override void SetNodes(INode node, IList list)
		{
			if (node is Node)
			{
				(node as Node).Nodes = list;
				return;
			}
			base.SetNodes(node, list);
		}
		protected override bool IsSameObject(object newObject, object oldObject)
		{
			return newObject.Equals(oldObject);
		}
		protected override void ChangeNodeObject(INode node, object newObject)
		{
			(node as Node).NodeObject = newObject;
		}
	}
}
