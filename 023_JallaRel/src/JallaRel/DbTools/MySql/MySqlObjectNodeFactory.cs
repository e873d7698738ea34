/*
 * Maps objects from the MySQL schema model to tree nodes. A null object yields the root node for
 * the factory's connection. Collections become folder nodes whose icon is looked up from the type
 * name plus "Folder". Each other known type gets its node class through a chain of type tests, and
 * the first test that matches wins. Some constructors receive containerObject, which is null for
 * objects that are not IContainerObject, while others receive the raw object.
 */
using JallaRel.DbTools.DbObjects;

using JallaRel.DbTools.MySql;


using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlObjectNodeFactory : DbObjectNodeFactory
	{
		public MySqlObjectNodeFactory(DataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
		}

		public override INode CreateNode(object dbObject)
		{
            // Null whenever the object does not implement IContainerObject; only the constructors
            // below that take containerObject depend on it.
            IContainerObject containerObject = dbObject is IContainerObject ? (IContainerObject)dbObject : null;
			if (dbObject == null)
                return new MySqlRootNode((MySqlDataConnectionSupport)this.connectionSupport);

			if (dbObject is DbObjectCollection)
			{
				// A DbObjectTypeName of "Table" looks up "TableFolder". A result of 19 falls
				// through to the one-argument constructor, which uses index 0.
				int imageIndex = GetNodeImageIndex((dbObject as DbObjectCollection).DbObjectTypeName + "Folder");
				if (imageIndex != 19)
					return new DbCollectionNode(containerObject, imageIndex);
				return new DbCollectionNode(containerObject);
			}

			if (dbObject is MySqlDatabase)
				return new MySqlDatabaseNode(containerObject);

			if (dbObject is MySqlTable)
				return new MySqlTableNode(containerObject);

			if (dbObject is MySqlView)
				return new MySqlViewNode(containerObject);

			if (dbObject is MySqlColumn)
				return new MySqlColumnNode(dbObject);

			if (dbObject is MySqlUniqueKey)
				return new MySqlUniqueKeyNode(containerObject);

			if (dbObject is MySqlForeignKey)
				return new MySqlForeignKeyNode(containerObject);

			if (dbObject is MySqlIndex)
				return new MySqlIndexNode(containerObject);

			if (dbObject is MySqlTrigger)
				return new MySqlTriggerNode(dbObject);

			if (dbObject is MySqlProcedure)
				return new MySqlProcedureNode(containerObject);

			if (dbObject is MySqlUdf)
				return new MySqlUdfNode(dbObject);

			if (dbObject is MySqlEvent)
				return new MySqlEventNode(dbObject);

			if (dbObject is DbParameter)
				return new DbParameterNode(dbObject);

			if (dbObject is MySqlSecurity)
				return new MySqlSecurityNode(containerObject);
			if (dbObject is MySqlUser)
				return new MySqlUserNode(dbObject);

			// Objects of any type not tested above get no node.
			return null;
		}
	}
}
