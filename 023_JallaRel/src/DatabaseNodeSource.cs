using System.Collections;
using System.Collections.Generic;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

/// <summary>
/// Represents the node source that lists the objects of a database. 
/// </summary>
internal class DatabaseNodeSource : ConnectionNode
{
  private string _display;

  /// <summary>
  /// Initializes a new instance of the <see cref="DatabaseNodeSource"/>.
  /// </summary>
  /// <param name="factory">
  /// The data connection support to use. 
  /// </param>
  /// <param name="display">
  /// The name of the database. 
  /// </param>
  public DatabaseNodeSource(IDataConnectionSupport factory, string display) : base(factory)
  {
    this._display = display;
  }

  /// <summary>
  /// Returns the children of the provided container, or of the database when no container is specified.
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
    // A null container means the root, which is the database named by _display.
    if (container == null)
    {
      // looking for database information
      MySqlDatabase db = ((MySqlDataConnectionSupport)_factory).GetMySqlDatabase(_display);
      // Throws InvalidCastException if the factory is not MySqlDataConnectionSupport.
      return ((DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, (IContainerObject)db, async, _type, operation);
    }
    else
    {
      return ((DbObjectManager)_factory.DbObjectManager).CreateChildren(_designDataConnection, (IContainerObject)container, async, _type, operation);
    }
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

    // Every container node is marked as retrieved, so the tree stops one level below the database
    // collections and never lazily loads further.
    if (node is ContainerNode)
    {
      ((HierarchyNode)node).ChildrenRetrieved = true;
    }

    return node;
  }
}
