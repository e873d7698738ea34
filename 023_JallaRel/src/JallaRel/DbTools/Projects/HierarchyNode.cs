using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A tree node of the project hierarchy that names its INode behaviour with its own virtual
	/// methods (display name, rename, icon, drag data, delete), as FileItem overrides them. Written
	/// from FileItem and the project nodes on it; the rest of the node is Node's.
	/// </summary>
	internal class HierarchyNode : Node
	{
		/// <summary>The clipboard format under which the node is dragged.</summary>
		protected string _dataFormat;
		/// <summary>The node's type name, as the property browser shows it.</summary>
		protected string _outlineText;
		private object dragObject;

		public HierarchyNode(object nodeObject) : base(nodeObject)
		{
		}

		/// <summary>The node's object (its identity in the hierarchy, which a refresh matches the node by), also put on
		/// the clipboard when the node is dragged.</summary>
		protected void SetUniqueName(object dragObject)
		{
			this.dragObject = dragObject;
			NodeObject = dragObject;
		}

		protected void Register(IHierarchy tree)
		{
			ParentHierarchy = tree;
		}

		protected IHierarchy Tree
		{
			get { return ParentHierarchy; }
		}

		public INode Parent
		{
			get { return ParentNode; }
			set { ParentNode = value; }
		}

		public virtual string GetDisplayName()
		{
			return NodeObject == null ? String.Empty : NodeObject.ToString();
		}

		public virtual bool CanRename()
		{
			return false;
		}

		public virtual bool IsLeaf()
		{
			return IsAlwaysLeaf;
		}

		public virtual string GetFileName()
		{
			return GetDisplayName();
		}

		public virtual void AssignName(string value)
		{
		}

		public virtual int GetDropEffect()
		{
			return base.IconIndex;
		}

		public virtual IDataObject ToDataObject()
		{
			return new DataObject(_dataFormat, dragObject);
		}

		public virtual void Delete()
		{
			base.OnDelete();
		}

		public virtual object Duplicate()
		{
			return null;
		}

		public override string Text
		{
			get { return GetDisplayName(); }
		}

		public override bool CanEditText
		{
			get { return CanRename(); }
		}

		public override string EditText
		{
			get { return Text; }
			set { AssignName(value); }
		}

		public override int IconIndex
		{
			get { return GetDropEffect(); }
		}

		public override IDataObject CreateDataObject()
		{
			return ToDataObject();
		}

		public override object GetBrowseObject()
		{
			return Duplicate();
		}

		public override void OnDelete()
		{
			Delete();
		}
	}

	/// <summary>The state of a file node (its other part is FileItem.cs); both icon fields are Node's icon.</summary>
	internal partial class FileItem
	{
		private string _strPath;
		private string _strName;
		private DateTime _modificationTime;

		private int _imageIndex { get { return iconIndex; } set { iconIndex = value; } }
		private int _iIconIndex { get { return iconIndex; } set { iconIndex = value; } }
	}
}

namespace JallaRel.DbTools
{
	/// <summary>The state of a folder node (its other part is FolderItem.cs).</summary>
	internal partial class FolderItem
	{
		private string dataFormat;
		protected int iconIndex;
		private int overlayIndex;
		private bool virtualFolder;
		private string fileName;
		private string folderPath;
		private System.DateTime modificationTime;
		private bool canDeleteNode;
		private bool canEditText;
		private bool hasNodes;
		private bool isExpanded;
		protected string nodeType;
		private IHierarchy parentHierarchy;
		private INode parentNode;

		/// <summary>Moves the folder under parent: its path and its children's follow.</summary>
		public void ChangePath(FolderItem parent)
		{
			fileName = parent.Path == "" ? Name : parent.Path + "\\" + Name;
			UpdateChildPaths(this);
		}
	}
}
