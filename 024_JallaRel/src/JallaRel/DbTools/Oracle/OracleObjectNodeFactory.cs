using System;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Security.Oracle;

namespace JallaRel.DbTools.Oracle
{
    /// <summary>
    /// Builds the browser-tree node for each kind of Oracle database object handed to it by the
    /// object browser.
    /// </summary>
    internal class OracleObjectNodeFactory : DbObjectNodeFactory
    {
        private const int UnknownNodeImageIndex = 19;

        public OracleObjectNodeFactory(DbTools.DataConnectionSupport connectionSupport)
            : base(connectionSupport)
        {
        }

        /// <summary>
        /// A null object gives the root node. Otherwise the branches are tested in order and the
        /// first type match wins, so a type must be tested before any type it derives from. Any
        /// type not listed gives null, not an unknown-object node.
        /// </summary>
        public override DbTools.INode CreateNode(object dbObject)
        {
            // This is null when the object does not implement IContainerObject, and the
            // container-based nodes below then receive null.
            IContainerObject iContainer = dbObject as IContainerObject;

            if (dbObject == null)
#if PROVIDER_PARTS // the root node stands on OracleDataConnectionSupport, which is not built
                return new OracleRootNode((OracleDataConnectionSupport)connectionSupport);
#else
                return null;
#endif
            else if (dbObject is DbObjectCollection)
            {
                DbObjectCollection dbObjectColection = dbObject as DbObjectCollection;

                // The user types folder is recognised by its display name from GlossaryRes, not by
                // its type. Changing that resource string changes which collection gets this node.
#if PROVIDER_PARTS // OracleUserTypesNode (the other generation, on OracleSchemaNode) is not built: a plain folder here
                if (dbObjectColection.Name == GlossaryRes.UserTypes)
                    return new OracleUserTypesNode(dbObjectColection);
                else
#endif
                {
                    // GetNodeImageIndex() returns Unknown index if there isn't knowh image for desired type
                    int imageIndex = GetNodeImageIndex(dbObjectColection.DbObjectTypeName + "Folder");
                    // A type with no "<type name>Folder" image, for example "TableFolder", uses
                    // the default collection image instead.
                    if (imageIndex != UnknownNodeImageIndex)
                        return new DbCollectionNode(dbObjectColection, imageIndex);
                    else
                        return new DbCollectionNode(dbObjectColection);
                }
            }
            else if (dbObject is OracleDependency)
            {
                // A dependency carries the kind of object it refers to as text, so its node is
                // chosen by that text rather than by its own type.
                return CreateNodeByReferencedType((dbObject as OracleDependency).ReferencedType, dbObject);
            }
            else if (dbObject is OracleSchema)
#if PROVIDER_PARTS // OracleSchemaNode is written for the other generation of the node base, and not built
                return new OracleSchemaNode(iContainer);
#else
                return null;
#endif
            else if (dbObject is OracleTable)
            {
                // These checks are only reached for objects that are also OracleTable, so a
                // materialized view or cluster never ends up as a plain table node.
                if (dbObject is OracleMaterializedView)
                {
                    return new OracleMaterializedViewNode(iContainer);
                }
                else if (dbObject is OracleCluster)
                {
                    return new OracleClusterNode(iContainer);
                }

                return new OracleTableNode(iContainer);
            }
            else if (dbObject is OracleView)
                return new OracleViewNode(iContainer);
            else if (dbObject is OracleColumn)
                return new OracleColumnNode(dbObject);
            else if (dbObject is DbIndex)
            {
                // Unique and foreign keys are checked inside the DbIndex branch; any other index
                // falls through to the plain index node.
                if (dbObject is OracleUniqueKey)
                {
                    return new OracleUniqueKeyNode(iContainer);
                }
                if (dbObject is OracleForeignKey)
                {
                    return new OracleForeignKeyNode(iContainer);
                }

                return new OracleIndexNode(iContainer);
            }
            else if (dbObject is OracleCheckConstraint)
                return new OracleCheckConstraintNode(dbObject);
            else if (dbObject is OracleTrigger)
                return new OracleTriggerNode(dbObject);
            else if (dbObject is OracleSynonym)
                return new OracleSynonymNode(dbObject);
            else if (dbObject is OracleSequence)
                return new OracleSequenceNode(dbObject);
            else if (dbObject is OraclePackage)
                return new OraclePackageNode(iContainer);
            else if (dbObject is OraclePackageBody)
                return new OraclePackageBodyNode(iContainer);
            else if (dbObject is OracleProcedure)
            {
                return new OracleProcedureNode(iContainer);
            }
            else if (dbObject is DbParameter)
                return new DbParameterNode(dbObject);
            else if (dbObject is OracleCollectionType)
                return new OracleCollectionTypeNode(dbObject);
            else if (dbObject is OracleObjectType)
                return new OracleObjectTypeNode(iContainer);
            else if (dbObject is OracleTypeBody)
                return new OracleTypeBodyNode(iContainer);
            else if (dbObject is OracleSecurity)
                return new OracleSecurityNode(iContainer);
            else if (dbObject is OracleUser)
                return new OracleUserNode(dbObject);
            else if (dbObject is OracleRole)
                return new OracleRoleNode(dbObject);
            else if (dbObject is OracleProfile)
                return new OracleProfileNode(dbObject);
            else if (dbObject is OracleXmlSchema)
                return new OracleXmlSchemaNode(dbObject);
            else if (dbObject is OracleTablespace)
                return new OracleTablespaceNode(dbObject);
            else if (dbObject is OracleMaterializedViewLog)
                return new OracleMaterializedViewLogNode(dbObject);
            else if (dbObject is OracleDbLink)
                return new OracleDbLinkNode(dbObject);
            else if (dbObject is OracleOperator)
                return new OracleOperatorNode(dbObject);
            else if (dbObject is OracleLibrary)
                return new OracleLibraryNode(dbObject);
            else if (dbObject is UnknownDbObject)
                return new UnknownDbObjectNode(dbObject);

            return null;
        }

        /// <summary>
        /// The keys must match the ReferencedType text exactly, including spaces and case, for
        /// example "Package Body" but "XmlSchema". Unlike CreateNode, an unmatched name gives an
        /// unknown-object node, never null.
        /// </summary>
        private DbTools.INode CreateNodeByReferencedType(string className, object dbObject)
        {
            switch (className)
            {
#if PROVIDER_PARTS
                case "Schema":
                    // The dependency is passed as IContainerObject, which is null if it does not
                    // implement that interface.
                    return new OracleSchemaNode(dbObject as IContainerObject);
#endif
                // Xml and object tables use the same node as an ordinary table.
                case "Xml Table":
					return new OracleTableNode(dbObject as IContainerObject);
                case "Object Table":
					return new OracleTableNode(dbObject as IContainerObject);
				case "Materialized View":
					return new OracleMaterializedViewNode(dbObject as IContainerObject);
				case "Cluster":
					return new OracleClusterNode(dbObject as IContainerObject);
				case "Table":
					return new OracleTableNode(dbObject as IContainerObject);
				case "View":
					return new OracleViewNode(dbObject as IContainerObject);
				case "Column":
					return new OracleColumnNode(dbObject);
				case "UniqueKey":
					return new OracleUniqueKeyNode(dbObject as IContainerObject);
				case "ForeignKey":
					return new OracleForeignKeyNode(dbObject as IContainerObject);
				case "Index":
					return new OracleIndexNode(dbObject as IContainerObject);
				case "CheckConstraint":
					return new OracleCheckConstraintNode(dbObject);
				case "Trigger":
					return new OracleTriggerNode(dbObject);
				case "Synonym":
					return new OracleSynonymNode(dbObject);
				case "Sequence":
					return new OracleSequenceNode(dbObject);
				case "Package":
					return new OraclePackageNode(dbObject as IContainerObject);
				case "Package Body":
					return new OraclePackageBodyNode(dbObject as IContainerObject);
                // Functions and procedures share one node type.
                case "Function":
				case "Procedure":
				{
                    return new OracleProcedureNode(dbObject as IContainerObject);
				}
				case "Parameter":
					return new DbParameterNode(dbObject);
                // Both table and array collection types use the collection type node.
                case "Table Type":
                case "Array Type":
					return new OracleCollectionTypeNode(dbObject);
				case "Object Type":
					return new OracleObjectTypeNode(dbObject as IContainerObject);
				case "Type Body":
					return new OracleTypeBodyNode(dbObject as IContainerObject);
                case "Security":
                    return new OracleSecurityNode(dbObject as IContainerObject);
                case "User":
                    return new OracleUserNode(dbObject);
                case "Role":
                    return new OracleRoleNode(dbObject);
                case "Profile":
                    return new OracleProfileNode(dbObject);
				case "XmlSchema":
					return new OracleXmlSchemaNode(dbObject);
				case "Tablespace":
					return new OracleTablespaceNode(dbObject);
				case "Materialized View Log":
					return new OracleMaterializedViewLogNode(dbObject);
				case "Database Link":
                    return new OracleDbLinkNode(dbObject);
                case "Operator":
                    return new OracleOperatorNode(dbObject);
                case "Library":
                    return new OracleLibraryNode(dbObject);
                default:
                    return new UnknownDbObjectNode(dbObject);
            }
        }
    }
}
