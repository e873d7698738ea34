/*
 * Builds a node tree that lists only a database's tables. At the root, it asks the object manager
 * for the collections of the database that the subclass supplies, then descends into the
 * collection whose type name is "Table". Each resulting table node is marked as a leaf, so it
 * never expands.
 */
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal abstract class DbNodeFactoryBase : DbObjectHierarchy
{
	protected string ConnectionString;

	protected abstract IContainerObject GetDatabase();

	public DbNodeFactoryBase( IDataConnectionSupport connectionSupport, string connectionString ) : base( connectionSupport )
	{
		ConnectionString = connectionString;
	}

	protected override IList CreateChildren( object nodeObject, bool force, IAsyncOperation asyncOperation )
	{
		if ( nodeObject == null )
		{
			DbObjectManager manager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			IList children = manager.CreateChildren( Command, GetDatabase(), force, SchemaKind, asyncOperation );
			for ( int i = 0; i < children.Count; i++ )
			{
				DbObjectCollection collection = children[i] as DbObjectCollection;
				// The first matching collection wins. Non-root nodes, and a database with no Table
				// collection, get null.
				if ( collection != null && collection.DbObjectTypeName == "Table" )
					return manager.CreateChildren( Command, (IContainerObject)collection, force, SchemaKind, asyncOperation );
			}
		}
		return null;
	}

	protected override INode CreateNode( INode parentNode, object nodeObject )
	{
		INode node = base.CreateNode( parentNode, nodeObject );
		if ( node is TableNode )
			((Node)node).IsAlwaysLeaf = true;
		return node;
	}
}
