using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A node of a hierarchy (explorer, project, outline): wraps the object it shows and tells
	/// the tree how to draw it and what it allows.
	/// </summary>
	public interface INode
	{
		object NodeObject { get; }
		INode ParentNode { get; set; }
		IHierarchy ParentHierarchy { get; set; }
		string Text { get; }
		string ToolTip { get; }
		int IconIndex { get; }
		int OverlayIndex { get; }
		bool CanDeleteNode { get; }
		bool CanEditText { get; }
		string EditText { get; set; }
		bool HasDataObject { get; }
		bool HasNestedHierarchy { get; }
		bool IsAlwaysLeaf { get; }
		bool HasReferences { get; }
		bool IsExpanded { get; set; }

		bool ConfirmDeleteNode();
		IDataObject CreateDataObject();
		object GetBrowseObject();
		void GetContextMenuItems(IList menuItems);
		IHierarchy GetNestedHierarchy();
		void OnDelete();
		bool OnDoubleClick();
	}

	/// <summary>
	/// A tree of INode objects that builds its children on demand and reports changes by events.
	/// </summary>
	public interface IHierarchy
	{
		ImageList Images { get; }
		IHierarchyWindow HierarchyWindow { get; set; }
		bool IsRefreshing { get; }

		void StartRefresh(INode node);
		void StopRefresh();
		/// <summary>Children of parentNode (null: the top level), or null for a leaf.</summary>
		IList GetChildren(INode parentNode);
		INode GetChild(INode parentNode, int childIndex);
		int GetChildCount(INode parentNode);
		INode ExpandPath(string path, bool expand, bool exactPath);
		IList GetContextMenuItems(INode node);
		void DeleteNode(INode node);
		/// <summary>Deletes the node of the object, once the node has confirmed it; false when it was not deleted.</summary>
		bool DeleteObject(object nodeObject);
		void ClearHierarchy();
		void UpdateNodeStatus(INode node);
		object GetProperty(string propertyName);
		void SetProperty(string propertyName, object propertyValue);

		event NodeAddedEventHandler NodeAdded;
		event NodeAddedEventHandler NodeMoved;
		event NodeEventHandler NodeChanged;
		event NodeEventHandler NodeChildrenInvalidated;
		event NodeEventHandler NodeChildrenRemoved;
		event NodeEventHandler NodeDeleted;
		event NodeEventHandler RefreshStarted;
		event System.EventHandler Refreshed;
		event AsyncErrorHandler AsyncError;
	}

	/// <summary>
	/// The tree window that shows a hierarchy.
	/// </summary>
	public interface IHierarchyWindow
	{
		void EditNodeText(INode node);
		void DeleteNode(INode node);
		void CollapseNode(INode node);
		void SelectNode(INode node, bool expand);
		void ExpandNode(INode node);
		System.Collections.Generic.IList<INode> SelectedNodes { get; }
		event System.EventHandler SelectionChanged;
		event DataObjectCreatedEventHandler DataObjectCreated;
	}

	/// <summary>
	/// A node (or object) that can be dragged out of a hierarchy window.
	/// </summary>
	public interface IHierarchyDropSource
	{
		bool HasDataObject { get; }

		/// <summary>The data to drag; null when there is none.</summary>
		IDataObject CreateDataObject();
	}
}
