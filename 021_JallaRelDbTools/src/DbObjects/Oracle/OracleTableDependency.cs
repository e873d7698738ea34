/*
 * Builds the SQL that lists objects related to one Oracle table, by overriding GetDependencySql.
 * Dependents are tables whose foreign keys reference this table's constraints, plus objects
 * recorded in public_dependency as referencing this object id. Dependencies are tables referenced
 * by this table's foreign keys, objects this id references in public_dependency, and the table's
 * cluster as a synthetic row. The cluster row uses the table owner before server version 80000 and
 * the cluster_owner column otherwise.
 */
using System;
using System.Data;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	///<summary>
	///OracleTableDependency enlists DB objects most commonly associated with a particular Oracle table.
	/// </summary>
	public class OracleTableDependency: OracleDependency
	{
		/// <summary>
		/// Both constructors differ from the base only by setting ObjectType to "TableDependency".
		/// </summary>
		public OracleTableDependency(string name, string owner, string type, long objectId, IDataConnectionSupport connectionSupport, DbDependency parent) :
			base(name, owner, type, objectId, connectionSupport, parent)
		{
			ObjectType = "TableDependency";
		}

		public OracleTableDependency(IDataReader reader, IDataConnectionSupport connectionSupport, DbDependency parent): 
			base(reader, connectionSupport, parent)
		{
			ObjectType = "TableDependency";
		}

		/// <summary>
		/// Every branch returns the same seven columns (owner, name, id, type, created, last DDL
		/// time, status) so the rows can be read alike.
		/// </summary>
		protected override string GetDependencySql(bool forDependents)
		{
			string owner = string.Empty;
			// When SameSchema holds, the prefix becomes "OWNER." and DECODE drops it from the sort
			// key, e.g. for owner SCOTT the row SCOTT.EMP sorts as "EMP" while HR.DEPT sorts as
			// "HR.DEPT".
			if (SameSchema)
				owner = OracleNameConverter.Instance.DoubleStringQuote(Owner) + ".";

			// The dependents query uses owner prefix {3} only for ordering.
			if (forDependents)
				return String.Format(@"SELECT * FROM (
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT constraint_name, owner FROM all_cons_columns WHERE table_name = '{0}' AND owner = '{1}') cc,
    all_constraints ac, all_objects ao 
  WHERE ac.r_constraint_name = cc.constraint_name AND ac.r_owner = cc.owner AND
      ao.object_name = ac.table_name AND ao.owner(+) = ac.owner
UNION
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT * FROM public_dependency WHERE referenced_object_id = {2}) pd,
       all_objects ao 
  WHERE pd.object_id = ao.object_id
)
ORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)", OracleNameConverter.Instance.DoubleStringQuote(Name), OracleNameConverter.Instance.DoubleStringQuote(Owner), ObjectId, owner);
			else if (ConnectionSupport.ServerVersionNumber < 80000)
				return String.Format(@"SELECT * FROM (
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT owner, constraint_name, r_owner, r_constraint_name 
        FROM all_constraints 
        WHERE Owner = '{1}' AND table_name = '{0}' AND constraint_type = 'R') ac,
       all_objects ao, all_cons_columns rc 
  WHERE rc.constraint_name = ac.r_constraint_name AND rc.owner = ac.r_owner
    AND object_name = rc.table_name AND ao.owner = rc.owner
  UNION
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT * FROM public_dependency WHERE object_id = {2}) pd,
       all_objects ao 
  WHERE pd.referenced_object_id = ao.object_id
  UNION
  SELECT '{1}' as owner, cluster_name as object_name, -1 as object_id, 'CLUSTER' as object_type, TO_DATE(NULL) as created, TO_DATE(NULL) as last_ddl_time, 'N/A' as status 
  FROM all_tables 
  WHERE table_name = '{0}' AND owner = '{1}' AND cluster_name IS NOT NULL
)
ORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)", OracleNameConverter.Instance.DoubleStringQuote(Name), OracleNameConverter.Instance.DoubleStringQuote(Owner), ObjectId, owner);
			else
				return String.Format(@"SELECT * FROM (
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT owner, constraint_name, r_owner, r_constraint_name 
        FROM all_constraints 
        WHERE Owner = '{1}' AND table_name = '{0}' AND constraint_type = 'R') ac,
       all_objects ao, all_cons_columns rc 
  WHERE rc.constraint_name = ac.r_constraint_name AND rc.owner = ac.r_owner
    AND object_name = rc.table_name AND ao.owner = rc.owner
  UNION
  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status 
  FROM (SELECT * FROM public_dependency WHERE object_id = {2}) pd,
       all_objects ao 
  WHERE pd.referenced_object_id = ao.object_id
  UNION
  SELECT cluster_owner as owner, cluster_name as object_name, -1 as object_id, 'CLUSTER' as object_type, TO_DATE(NULL) as created, TO_DATE(NULL) as last_ddl_time, 'N/A' as status 
  FROM all_tables 
  WHERE table_name = '{0}' AND owner = '{1}' AND cluster_name IS NOT NULL
)
ORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)", OracleNameConverter.Instance.DoubleStringQuote(Name), OracleNameConverter.Instance.DoubleStringQuote(Owner), ObjectId, owner);
		}
	}
}
