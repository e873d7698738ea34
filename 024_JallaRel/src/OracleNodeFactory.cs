/*
 * Explorer tree nodes are chosen for Oracle metadata objects by testing the object's runtime type
 * in a fixed order. A null object produces the connection's root node, and an unmatched object
 * produces null. More specific types are tested inside their base-type branch, so moving a branch
 * can route an object to a more general node.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;

/// <summary>
/// Holds the connection support that the base constructor receives, which the root node needs.
/// </summary>
internal class OracleNodeFactory : ObjectManager
{
	public OracleNodeFactory(JallaRel.DbTools.DataConnectionSupport A_0) : base(A_0)
	{
	}

	/// <summary>
	/// Some node constructors take the object as a container and others take it raw, so both forms
	/// are kept.
	/// </summary>
	public override INode CreateNode(Object obj)
	{
		// This is null when the object does not implement IContainerObject, and container-taking
		// constructors then receive null.
		JallaRel.DbTools.IContainerObject iContainerObject = obj as IContainerObject;

		if (obj == null)
		{
			// The cast requires the connection support to be the Oracle implementation, otherwise
			// this throws.
			return new OracleRootNode((OracleDataConnectionSupport)mConnectionSupport);
		}

		if (obj is ConstraintFolder)
		{
			// Folders are told apart only by name, so the folder whose name equals the user-types
			// caption gets its own node.
			if (((ConstraintFolder)obj).Name == ApplicationInfo.GetUserTypesCaption())
			{
				return new OracleUserTypesNode(iContainerObject);
			}
			else
			{
				return new JallaRel.DbTools.DbObjects.DbCollectionNode(iContainerObject);
			}
		}
		else if (obj is OracleSchema)
		{
			return new OracleSchemaNode(iContainerObject);
		}
		else if (obj is OracleTable)
		{
			// These subtypes are tested only after the object has matched OracleTable, and a table
			// that is none of them gets the plain table node.
			if (obj is OracleXmlTable)
			{
				return new OracleXmlTableNode(iContainerObject);
			}
			else if (obj is OracleObjectTable)
			{
				return new OracleObjectTableNode(iContainerObject);
			}
			else if (obj is OracleMaterializedView)
			{
				return new OracleMaterializedViewNode(iContainerObject);
			}
			else
			{
				return new OracleTableNode(iContainerObject);
			}
		}
		else if (obj is OracleView)
		{
			return new OracleViewNode(iContainerObject);
		}
		else if (obj is OracleColumn)
		{
			return new OracleColumnNode(obj);
		}
		else if (obj is DbIndex)
		{
			// Unique and foreign keys are checked before the general index node, which takes any
			// other DbIndex.
			if (obj is OracleUniqueKey)
			{
				return new OracleUniqueKeyNode(iContainerObject);
			}
			else if (obj is OracleForeignKey)
			{
				return new OracleForeignKeyNode(iContainerObject);
			}
			else
			{
				return new OracleIndexNode(iContainerObject);
			}
		}
		else if (obj is OracleCheckConstraint)
		{
			return new OracleCheckConstraintNode(obj);
		}
		else if (obj is OracleTrigger)
		{
			return new OracleTriggerNode(obj);
		}
		else if (obj is OracleSynonym)
		{
			return new OracleSynonymNode(obj);
		}
		else if (obj is OracleSequence)
		{
			return new OracleSequenceNode(obj);
		}
		else if (obj is OraclePackage)
		{
			return new OraclePackageNode(iContainerObject);
		}
		else if (obj is OraclePackageBody)
		{
			return new OraclePackageBodyNode(iContainerObject);
		}
		else if (obj is OracleProcedure)
		{
			return new OracleProcedureNode(iContainerObject);
		}
		else if (obj is JallaRel.DbTools.DbObjects.DbParameter)
		{
			return new DbParameterNode(obj);
		}
		else if (obj is OracleCollectionType)
		{
			return new OracleCollectionTypeNode(obj);
		}
		else if (obj is OracleObjectType)
		{
			return new OracleObjectTypeNode(iContainerObject);
		}
		else if (obj is OracleTypeBody)
		{
			return new OracleTypeBodyNode(iContainerObject);
		}
		else if (obj is MetadataProvider)
		{
			return new MetadataProviderNode(iContainerObject);
		}
		else if (obj is JallaRel.DbTools.Security.Oracle.OracleUser)
		{
			return new OracleUserNodeHelper(obj); 
		}
		else if (obj is JallaRel.DbTools.Security.Oracle.OracleRole)
		{
			return new OracleRoleNodeHelper(obj);
		}
		else if (obj is JallaRel.DbTools.Security.Oracle.OracleProfile)
		{
			return new OracleProfileNode(obj);
		}
		else if (obj is OracleXmlSchema)
		{
			return new OracleXmlSchemaNode(obj);
		}
		else if (obj is OracleTablespace)
		{
			return new OracleTablespaceNode(obj);
		}
		else if (obj is OracleMaterializedViewLog)
		{
			return new OracleMaterializedViewLogNode(obj);
		}
		else
		{
			// Callers receive null for any type not listed here.
			return null;
		}
	}
}
