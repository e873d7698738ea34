using System;
using System.Collections;
using System.Collections.Generic;

using JallaRel.DbTools;
using DbObjects = JallaRel.DbTools.DbObjects;

/// <summary>
/// Represents the node source that lists only the tables and views of a container. 
/// </summary>
internal class ObjectNodeSource : ConnectionNode
{
  /// <summary>
  /// Doubles as the show-system-objects flag; it does not change which children are listed.
  /// </summary>
  bool _allSchemaTypes = false;

  /// <summary>
  /// Initializes a new instance of the <see cref="ObjectNodeSource"/>.
  /// </summary>
  /// <param name="factory">
  /// The data connection support to use. 
  /// </param>
  public ObjectNodeSource(IDataConnectionSupport factory) : base(factory)
  {
  }

  /// <summary>
  /// Returns a value indicating the schema type.
  /// </summary>
  public override SchemaType SchemaType
  {
    get
    {
      return _type;
    }
  }

  /// <summary>
  /// Sets a value indicating whether objects not owned by the current user are included. 
  /// </summary>
  public bool ShowSystemObjects
  {
    set
    {
      _allSchemaTypes = value;
      _type = _allSchemaTypes ? SchemaType.All : SchemaType.OnlyOwner;
    }
  }

  /// <summary>
  /// Returns the context menu items, each tagged with the specified node.
  /// </summary>
  /// <param name="node">
  /// The node. 
  /// </param>
  /// <returns>
  /// Array List of Items
  /// </returns>
  public override IList GetContextMenuItems(INode node)
  {
    System.Collections.ArrayList _Items = base.CreateContextMenuItems(null);
    foreach (ContextMenuItem item in _Items)
      item.Tag = node;
    return _Items;
  }

  /// <summary>
  /// Returns the children of the provided container, keeping only table and view collections.
  /// </summary>
  /// <param name="container">
  /// The container. 
  /// </param>
  /// <param name="async">
  /// A value that specifies if the method is asynchronous. 
  /// </param>
  /// <param name="operation">
  /// The <see cref="IAsyncOperation"/> is used to cancel asynchronous queries, if any. 
  /// </param>
  /// <returns>
  /// The children. 
  /// </returns>
  protected override IList GetChildNodes(object container, bool async, IAsyncOperation operation)
  {
    IList _children = null;
    // A container that is not an IContainerObject is passed as null to CreateChildren.
    _children = ((DbObjects.DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, container as IContainerObject, async, _type, operation);

    for (int i = 0; i < _children.Count; i++)
    {
      if (_children[i] is DbObjects.DbObjectCollection)
      {
        DbObjects.DbObjectCollection dbObjectCollection = (DbObjects.DbObjectCollection)_children[i];
        // Only "Table" and "View" collections survive; non-collection children are kept unchanged.
        if (dbObjectCollection.DbObjectTypeName != "Table" && dbObjectCollection.DbObjectTypeName != "View")
          _children.RemoveAt(i--);
      }
    }

    return _children;
  }

  /// <summary>
  /// Creates a <see cref="INode"/> object at the specified index in the provided container.
  /// </summary>
  ///  <param name="container">
  /// The container. 
  /// </param>
  /// <param name="index">
  /// The index. 
  /// </param>
  /// <returns>
  /// A <see cref="INode"/> object
  /// </returns>
  protected override INode CreateExpandedNode(INode container, object index)
  {
    INode node = base.CreateExpandedNode(container, index);

    // Tables and views are leaves in this tree; marking them retrieved hides the expand arrow.
    if (node is TableNode || node is ViewNode)
    {
      ((HierarchyNode)node).ChildrenRetrieved = true;
    }

    return node;
  }
}
