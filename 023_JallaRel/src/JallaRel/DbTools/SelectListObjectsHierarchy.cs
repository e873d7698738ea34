/*
 * Builds a tree of a connection's objects limited to tables, views and materialized views. Each
 * level's children come from the connection's DbObjectManager. Any object collection of another
 * type is then removed. Table and view nodes are made leaves, and the only context menu action is
 * refresh.
 */
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Export;
using JallaRel.XUtils;

namespace JallaRel.DbTools {
  /// <summary>
  /// Модель, представляющая иерархию схем с таблицами и представлениями.
  /// </summary>
  internal class SelectListObjectsHierarchy : DataConnectionHierarchy {
    #region Конструкторы

    public SelectListObjectsHierarchy(IDataConnectionSupport connectionSupport)
      : base(connectionSupport) {
      // Stored here and passed on each CreateChildren call to the object manager.
      schemaType = connectionSupport.SchemaType;
    }

    #endregion

    #region Перегруженные методы

    public override IList GetContextMenuItems(INode node) {
      ArrayList items = new ArrayList();
      // The same miRefresh instance is returned each time. Its Tag is overwritten with the node
      // the menu was built for.
      items.Add(miRefresh);
      ((Menu)miRefresh).Tag = node;
      return items;
    }

    /// <summary>
    /// Создает список дочерних узлов.
    /// </summary>
    /// <param name="nodeObject">Базовый объект</param>
    protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation) {
      IList children = null;

      // A null nodeObject means the root level, so the connection itself serves as the container.
      IContainerObject containerObject = (IContainerObject)(nodeObject ?? connectionSupport);
      children = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(command, containerObject, force, schemaType, asyncOperation);

      for (int i = 0; i < children.Count; i++) {
        if (children[i] is DbObjectCollection) {
          DbObjectCollection collection = (DbObjectCollection)children[i];

          if (collection.DbObjectTypeName != "Table" && 
              collection.DbObjectTypeName != "View"
              && collection.DbObjectTypeName != "Materialized View")
          {
            // Decrementing i after RemoveAt rechecks the item that shifted into slot i. With
            // [Table, Index, View], removing Index at 1 still lets View be tested.
            children.RemoveAt(i--);
          }
        }
      }

      return children;
    }

    // Создает новый узел в иерархии
    protected override INode CreateNode(INode parentNode, object nodeObject) {
      INode newNode = base.CreateNode(parentNode, nodeObject);
      
      // Marking these nodes as leaves shows them without any expandable level below them.
      if (newNode is DbTableNode || newNode is DbViewNode) {
        ((Node)newNode).IsAlwaysLeaf = true;
      }

      return newNode;
    }
    #endregion
  }
}
