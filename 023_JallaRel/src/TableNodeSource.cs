using System.Collections;
using System.Collections.Generic;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

/// <summary>
/// Represents the node source that lists the tables of a database. 
/// </summary>
internal class TableNodeSource : ConnectionNode
{
  private string _display;

  /// <summary>
  /// Initializes a new instance of the <see cref="TableNodeSource"/>.
  /// </summary>
  /// <param name="factory">
  /// The data connection support to use. 
  /// </param>
  /// <param name="disp">
  /// The name of the database. 
  /// </param>
  public TableNodeSource(IDataConnectionSupport factory, string disp) : base(factory)
  {
    _display = disp;
  }

  /// <summary>
  /// Returns the tables of the database when no container is specified; otherwise returns <b>null</b>.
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
    // Only the root level has children; expanding any child container returns null.
    IList _children = null;
    if (container == null)
    {
      // Looking for database information
      MySqlDatabase db = ((MySqlDataConnectionSupport)_factory).GetMySqlDatabase(_display);
      // First lists the database's object collections, then replaces them with the contents of the
      // "Table" collection.
      _children = ((DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, (IContainerObject)db, async, _type, operation);
      for (int i = 0; i < _children.Count; i++)
      {
        DbObjectCollection dbObjectCollection = _children[i] as DbObjectCollection;
        if (dbObjectCollection != null && dbObjectCollection.DbObjectTypeName == "Table")
        {
          _children = ((DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, (IContainerObject)dbObjectCollection, async, _type, operation);

          // Returns on the first "Table" collection; if none exists the method returns null rather
          // than an empty list.
          return _children;
        }
      }
    }

    return null;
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
  /// Returns a <see cref="INode"/> object; table nodes are marked as having their children retrieved. 
  /// </returns>
  protected override INode CreateExpandedNode(INode container, object index)
  {
    INode node = base.CreateExpandedNode(container, index);

    // Table nodes are marked as retrieved so they show no expand arrow and never query their
    // columns.
    if (node is TableNode)
    {
      ((HierarchyNode)node).ChildrenRetrieved = true;
    }

    return node;
  }
}
