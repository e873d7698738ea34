/*
 * Presents one Oracle schema's objects as a tree for the wizards. When the given name differs from
 * the connection's own database, the hierarchy uses SingleObjectOwner. Children come from the
 * object manager, starting at that schema for the root, and XML schema collections are removed
 * from each list. Nodes for individual database objects are marked as leaves.
 */
namespace JallaRel.DbTools.Wizards {
    using System.Collections;
    using JallaRel.DbTools;
    using JallaRel.DbTools.DbObjects;
    using JallaRel.DbTools.DbObjects.Oracle;
    using JallaRel.DbTools.Oracle;
    internal class StructureHierarchy : DataConnectionHierarchy {
        private string databaseName;

        public StructureHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
            : base(connectionSupport)
        {
            this.databaseName = databaseName;
            if (((OracleDataConnectionSupport)connectionSupport).Database != databaseName) {
                schemaType = SchemaType.SingleObjectOwner;
            }
        }

        protected override IList CreateChildren(object nodeObject, bool force,
            IAsyncOperation asyncOperation)
        {
            IList list = null;
            if (nodeObject == null) {
                // The root level starts from the schema named by databaseName rather than from the
                // connection's default.
                OracleSchema schema = ((OracleDataConnectionSupport)connectionSupport).GetSchema(databaseName);
                list = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(
                    command, schema, force, schemaType, asyncOperation);
            } else {
                list = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(command,
                    (IContainerObject)nodeObject, force, schemaType, asyncOperation);
            }
            // Stepping i back after RemoveAt makes the loop check the item that moved into the
            // freed slot.
            for (int i = 0; i < list.Count; i++) {
                if (list[i] is DbObjectCollection) {
                    DbObjectCollection collection = (DbObjectCollection)list[i];
                    if (collection.DbObjectTypeName == "XmlSchema") {
                        list.RemoveAt(i--);
                    }
                }
            }
            return list;
        }

        protected override INode CreateNode(INode parentNode, object nodeObject)
        {
            INode node = base.CreateNode(parentNode, nodeObject);
            // Nodes for single database objects are marked as always-leaf, so the tree offers no
            // expansion below them.
            if (node is DbObjectNode) {
                ((Node)node).IsAlwaysLeaf = true;
            }
            return node;
        }
    }
}
