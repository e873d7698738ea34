/*
 * Gives a default implementation of a tree node: it wraps an arbitrary object, keeps links to its
 * parent node, child list and hierarchy, and answers the tree's queries with base values. By
 * default a node is a leaf that cannot be deleted or renamed, has no browse object, context menu
 * or nested hierarchy, and sorts by its object's text. Subclasses change behaviour by overriding
 * the virtual members.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	public class Node : INode, IComparable
	{
		private IHierarchy parentHierarchy;
		private object nodeObject;
		private IList nodes;
		private INode parentNode;
		/// <summary>
		/// Nodes are leaves until a subclass or caller clears this flag.
		/// </summary>
		private bool isAlwaysLeaf = true;
		private bool canDeleteNode;
		private bool isValid = true;
		private bool isExpanded = false;

		public Node(object nodeObject)
		{
			NodeObject = nodeObject;
		}

		[Browsable(false)]
		public virtual object NodeObject
		{
			get
			{
				return nodeObject;
			}
			set
			{
				nodeObject = value;
			}
		}

		[Browsable(false)]
		public virtual IList Nodes
		{
			get
			{
				return nodes;
			}
			set
			{
				nodes = value;
			}
		}

		[Browsable(false)]
		public INode ParentNode
		{
			get
			{
				return parentNode;
			}
			set
			{
				parentNode = value;
			}
		}

		/// <summary>
		/// Icon used while the node is valid; IconIndex switches to 20 when IsValid is false.
		/// </summary>
		protected int iconIndex = 19;
		protected int overlayIndex = -1;
		protected string confirmDropText = string.Empty;

		protected virtual bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		[Browsable(false)]
		public virtual string Text
		{
			get
			{
				// Requires a non-null NodeObject; ToolTip, EditText and CreateDataObject all build
				// on this text.
				return nodeObject.ToString();
			}
		}

		[Browsable(false)]
		public virtual string ToolTip
		{
			get
			{
				return Text;
			}
		}

		[Browsable(false)]
		public virtual int IconIndex
		{
			get
			{
				if (IsValid)
				{
					return iconIndex;
				}
				return 20;
			}
		}

		[Browsable(false)]
		public virtual int OverlayIndex
		{
			get
			{
				return overlayIndex;
			}
		}

		[Browsable(false)]
		public virtual bool CanDeleteNode
		{
			get
			{
				return canDeleteNode;
			}
			set
			{
				canDeleteNode = value;
			}
		}

		[Browsable(false)]
		public virtual bool CanEditText
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public virtual string EditText
		{
			get
			{
				return Text;
			}
			set
			{
				// Base nodes report CanEditText as false, so a subclass that enables editing must
				// also override this setter.
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[Browsable(false)]
		public virtual bool HasDataObject
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public virtual bool HasNestedHierarchy
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public virtual IHierarchy ParentHierarchy
		{
			get
			{
				return parentHierarchy;
			}
			set
			{
				parentHierarchy = value;
			}
		}

		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			get
			{
				return isAlwaysLeaf;
			}
			set
			{
				isAlwaysLeaf = value;
			}
		}

		[Browsable(false)]
		public virtual bool HasReferences
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				isExpanded = value;
			}
		}

		public virtual bool ConfirmDeleteNode()
		{
			return true;
		}

		public virtual IDataObject CreateDataObject()
		{
			// Drag and copy carry only the node's display text as plain text.
			return new DataObject(DataFormats.Text, Text);
		}

		public virtual object GetBrowseObject()
		{
			return null;
		}

		public virtual void GetContextMenuItems(IList menuItems)
		{
			// The base node adds no items and clears any already in the list.
			menuItems.Clear();
		}

		public virtual IHierarchy GetNestedHierarchy()
		{
			return null;
		}

		public virtual void OnDelete()
		{
			// Removes this node from its parent's child list; the parent must be a Node for the
			// cast.
			if (ParentNode != null && ((Node)ParentNode).Nodes != null)
			{
				((Node)ParentNode).Nodes.Remove(this);
			}
		}

		public virtual bool OnDoubleClick()
		{
			return false;
		}

		/// <summary>
		/// A non-INode argument or one with a null NodeObject returns -1, placing this node first;
		/// otherwise nodes sort by the string comparison of their objects' text, e.g. "Alpha"
		/// before "Beta".
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is INode) || ((INode)obj).NodeObject == null)
			{
				return -1;
			}
			return string.Compare(NodeObject.ToString(), ((INode)obj).NodeObject.ToString());
		}
	}
}
