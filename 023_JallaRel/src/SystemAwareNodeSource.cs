using System.Collections;
using System.Collections.Generic;

using JallaRel.DbTools;
using DbObjects = JallaRel.DbTools.DbObjects;

/// <summary>
/// Represents the node source that lists the server objects, optionally including the security objects. 
/// </summary>
internal class SystemAwareNodeSource : ConnectionNode
{
  /// <summary>
  /// When true, the root lists the server's security objects instead of its regular children.
  /// </summary>
  bool _allSchemaTypes = false;
  bool _showSystemObjects;

  /// <summary>
  /// Initializes a new instance of the <see cref="SystemAwareNodeSource"/>.
  /// </summary>
  /// <param name="factory">
  /// The data connection support to use. 
  /// </param>
  /// <param name="allSchemaTypes">
  /// A value that specifies whether the root lists the security objects of the server. 
  /// </param>
  public SystemAwareNodeSource(IDataConnectionSupport factory, bool allSchemaTypes) : base(factory)
  {
    _allSchemaTypes = allSchemaTypes;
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
      _showSystemObjects = value;
      // SchemaType.All includes objects of all owners; OnlyOwner restricts to the current user's.
      // _type keeps its base value until this setter runs.
      _type = _showSystemObjects ? SchemaType.All : SchemaType.OnlyOwner;
    }
  }

  /// <summary>
  /// Returns the context menu items, each tagged with the specified node.
  /// </summary>
  /// <param name="node">
  /// The node. 
  /// </param>
  /// <returns>
  /// The context menu items. 
  /// </returns>
  public override IList GetContextMenuItems(INode node)
  {
    // Items are built without a node and tagged afterwards so the click handlers can find the node
    // the menu was opened on.
    System.Collections.ArrayList _Items = base.CreateContextMenuItems(null);
    foreach (ContextMenuItem item in _Items)
      item.Tag = node;
    return _Items;
  }

  /// <summary>
  /// Returns the children of the provided container.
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
    IContainerObject co = null;

    if (!_allSchemaTypes)
    {
      // In this mode a null or non-container argument passes null to CreateChildren.
      co = container as IContainerObject;
    }
    else if (container == null)
    {
      co = (IContainerObject)_factory;
    }
    else 
    {
      co = (IContainerObject)container;
    }

    _children = ((DbObjects.DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, co, async, _type, operation);
    // The regular root children are discarded and replaced by the security objects; the reference
    // comparison is used because the factory itself stands for the root.
    if (_allSchemaTypes && (object)co == (object)_factory)
    {
      _children.Clear();
      _factory.DbSecurity.CreateChildren(_children, _designDataConnection, async, _factory.SchemaType, operation);
    }

    for (int i = 0; i < _children.Count; i++)
    {
      object dbo = _children[i];

      if (dbo is DbObjects.DbObjectCollection)
      {
        if (!((DbObjects.DbObjectCollection)dbo).CanGenerateDdl)
          _children.RemoveAt(i--);
      }
    }

    return _children;
  }

  /// <summary>
  /// Creates a <see cref="INode"/> object at the specified index in the provided container.
  /// </summary>
  /// <param name="container">
  /// The container. 
  /// </param>
  /// <param name="index">
  /// The index. 
  /// </param>
  /// <returns>
  /// A <see cref="INode"/> object. 
  /// </returns>
  protected override INode CreateExpandedNode(INode container, object index)
  {
    INode node = base.CreateExpandedNode(container, index);

    // Only containers directly under a collection node are marked as retrieved, so deeper levels
    // stay expandable.
    if (node is ContainerNode && container != null && container is ObjectCollectionNode)
    {
      ((HierarchyNode)node).ChildrenRetrieved = true;
    }

    return node;
  }
}
