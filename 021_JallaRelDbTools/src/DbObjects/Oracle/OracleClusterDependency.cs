/*
 * Models an Oracle cluster as a dependency node whose related objects are the tables stored in
 * that cluster. The tables are looked up in all_tables and joined to all_objects for their
 * details. The same query serves both dependency directions. When the tree is expanded, the
 * dependents list is added only if this node is not already in the chain.
 */
using System.Collections;
using System.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Cluster specific dependency.
	/// </summary>
	public class OracleClusterDependency : OracleDependency
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public OracleClusterDependency(string name, string owner, string type,
			IDataConnectionSupport connectionSupport, DbDependency parent) 
			: base(name, owner, type, -1, connectionSupport, parent)
		{
			ObjectType = "ClusterDependency"; // don't localize; non-Oracle word in extra parameter
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		public OracleClusterDependency(IDataReader reader,
			IDataConnectionSupport connectionSupport, DbDependency parent) 
			: base(reader, connectionSupport, parent)
		{
			ObjectType = "ClusterDependency"; // don't localize; non-Oracle word in extra parameter
		}


		/// <summary>
		/// Dependency query. 
		/// Used for both dependents and referenced objects list.
		/// </summary>
		protected override string GetDependencySql(bool forDependents)
		{
			string SchemaPrefix = string.Empty;
			// With SameSchema set, the quoted owner plus a dot becomes the value the ORDER BY
			// compares against, so rows from that owner sort by bare object name while the others
			// sort as owner.name.
			if(SameSchema)
			{
				SchemaPrefix = OracleNameConverter.Instance.DoubleStringQuote(Owner)+ ".";
			}

			// Servers reporting a version number below 80000 filter all_tables by cluster_name
			// alone; the later query also matches cluster_owner.
			if(ConnectionSupport.ServerVersionNumber < 80000)
			{
				return string
					.Format
					(@"SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
FROM (SELECT owner, table_name 
      FROM all_tables 
      WHERE cluster_name = '{0}') t, 
     all_objects ao 
WHERE ao.owner = t.owner AND ao.object_name = t.table_name 
ORDER BY CONCAT(DECODE(CONCAT(ao.owner,'.'), '{1}', NULL, CONCAT(ao.owner,'.')), ao.object_name)",
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					SchemaPrefix);
			}

			// Here {0} is the quoted cluster name, {1} the quoted owner and {2} the sort prefix,
			// whereas the earlier query used {1} for the prefix.
			return string
				.Format
				(@"SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
FROM (SELECT owner, table_name 
      FROM all_tables 
      WHERE cluster_owner = '{1}' AND cluster_name = '{0}') t, 
     all_objects ao 
WHERE ao.owner = t.owner AND ao.object_name = t.table_name 
ORDER BY CONCAT(DECODE(CONCAT(ao.owner,'.'), '{2}', NULL, CONCAT(ao.owner,'.')), ao.object_name)",
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					OracleNameConverter.Instance.DoubleStringQuote(Owner),
					SchemaPrefix);
		}


		/// <summary>
		/// Overrided.
		/// </summary>
		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Dependents goes in as one list entry; nothing is added when PresentInChain finds
			// this node among its ancestors.
			if(!PresentInChain()) list.Add(Dependents); // prevent infinite recursion
		}
	}
}
