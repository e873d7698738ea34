/*
 * Base tree-node implementation that holds the object a node displays, its child list, its parent
 * node and hierarchy, and its display state. Virtual defaults cover icons, menus, deletion, drag
 * data and double-click, and subclasses override them. Text comes from the node object's ToString,
 * and ToolTip, EditText, drag data and sorting all derive from it, so a node object must be set
 * before any of them are read. CompareTo orders nodes alphabetically by that text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  public class Node : INode, IComparable
  {
    public Node(object nodeObject)
    {
      NodeObject = nodeObject;
    }

    #region INode Members
    bool canDeleteNode;
    IHierarchy parentHierarchy;
    object nodeObject;
    IList nodes;
    INode parentNode;
    /// <summary>
    /// Defaults to true, so a node counts as a leaf until this is cleared.
    /// </summary>
    bool alwaysIsLeaf = true;
    protected int iconIndex = (int) DatabaseImage.TextFile;
    protected int overlayIndex = -1;
    bool isExpanded = false;
    bool isValid = true;
    protected string confirmDropText = string.Empty;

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
      // An invalid node shows the invalid-object image instead of its own icon; the overlay index
      // is not affected.
      get 
      {
        if (IsValid)
          return iconIndex;
        else
          return (int)DatabaseImage.InvalidObject;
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
        throw new System.Exception("The method or operation is not implemented.");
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
        return parentHierarchy;;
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
        return alwaysIsLeaf;
      }
      set 
      {
        alwaysIsLeaf = value;;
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
      return new DataObject(DataFormats.Text, this.Text);
    }

    public virtual object GetBrowseObject() 
    {
      return null;
    }

    /// <summary>
    /// The default clears the list, leaving the node with no menu items; overrides may add to the
    /// list instead.
    /// </summary>
    public virtual void GetContextMenuItems(IList menuItems) 
    {
      menuItems.Clear();
    }

    public virtual IHierarchy GetNestedHierarchy() 
    {
      return null;
    }

    /// <summary>
    /// Detaches this node from its parent's child list. The parent must be a Node, or the cast
    /// throws, and nothing happens when there is no parent or no child list.
    /// </summary>
    public virtual void OnDelete() 
    {
      if (ParentNode != null && ((Node)ParentNode).Nodes != null)
        ((Node)ParentNode).Nodes.Remove(this);
    }

    public virtual bool OnDoubleClick() 
    {
      return false;
    }

    #endregion    

    #region IComparable Members

    /// <summary>
    /// Non-nodes and nodes without an object return -1. Otherwise the texts are compared with
    /// string.Compare, so comparing "Orders" with "Customers" gives a positive result and
    /// "Customers" sorts first. This node's own object must not be null.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (!(obj is INode))
        return -1;

      if (((INode)obj).NodeObject == null)
        return -1;

      return string.Compare(this.NodeObject.ToString(), ((INode)obj).NodeObject.ToString());
    }

    #endregion   
  }
}
