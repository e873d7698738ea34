/*
 * Holds the SQL and PL/SQL text used to read Oracle catalog metadata and to run administrative
 * statements, all as constants or static readonly strings with no state of their own. Most queries
 * come in families: the session user's user_ views, one chosen owner through all_ views, every
 * visible owner, and dba_ views. The few static methods pick one member of a family from a numeric
 * server version, a SchemaType value or a dba flag. Templates carry numbered composite-format
 * slots, a few use named bind variables, and callers must fill every slot a string uses in the
 * order its text expects, which is not always the same across one family.
 */
namespace JallaRel.DbTools.Oracle
{
    /// <summary>
    /// Every member is static or const, so no instance is ever needed; GetClusters is the only
    /// method that looks beyond plain argument values, reading a property through
    /// IDataConnectionSupport.
    /// </summary>
    public class OracleMetaDataSql
    {
		/// <summary>
		/// Returns every account name visible through all_users, sorted, with no slots to fill.
		/// </summary>
		public const string GetAllUsers = "SELECT username FROM sys.all_users order by username";
	
		/// <summary>
		/// Builds the owner list by grouping all_objects, so an account that owns no visible
		/// objects is left out, unlike GetAllUsers; the text is identical to GetSchemasAllObjects.
		/// </summary>
		public const string GetSchemasCustomUser = "SELECT owner FROM sys.all_objects group by owner order by owner";

		/// <summary>
		/// The ('{0}' IS NULL OR c.cluster_name IN ({1})) test is the name filter used throughout
		/// this class: when the quoted value in slot 0 evaluates to NULL the filter is off and
		/// every row returns, otherwise slot 1 must hold a comma-separated list of quoted names
		/// such as 'C1','C2'. The (+) marks on the object side make an outer join, so a cluster is
		/// still returned, with null object_id, status and dates, when all_objects has no matching
		/// CLUSTER row.
		/// </summary>
		public static readonly string ClustersAll = "SELECT c.cluster_name, c.owner, o.object_id, o.status, o.created, o.last_ddl_time, c.* \r\nFROM (SELECT * FROM sys.all_objects ao WHERE ao.object_type = 'CLUSTER') o, sys.all_clusters c \r\nWHERE o.object_name (+)= c.cluster_name AND o.owner (+)= c.owner AND ('{0}' IS NULL OR c.cluster_name IN ({1})) \r\nORDER BY c.cluster_name";
		/// <summary>
		/// Unlike ClustersAll, dba_objects is inner-joined and the CLUSTER test sits in the outer
		/// WHERE, so a cluster without a matching object row is dropped; the name filter tests
		/// o.object_name, which equals the cluster name through the join.
		/// </summary>
		public static readonly string ClustersDbaAll = "SELECT c.cluster_name, c.owner, o.object_id, o.status, o.created, o.last_ddl_time, c.* \r\nFROM sys.dba_objects o, sys.dba_clusters c \r\nWHERE o.object_name = c.cluster_name AND o.owner = c.owner AND o.object_type = 'CLUSTER' AND ('{0}' IS NULL OR o.object_name IN ({1})) \r\nORDER BY c.cluster_name";

		/// <summary>
		/// The owner column comes from the session's user function and the first column is
		/// object_name rather than cluster_name, though the join makes the two equal; slots 0 and 1
		/// are the name filter.
		/// </summary>
		public static readonly string ClustersUser = "SELECT o.object_name, user AS owner, o.object_id, o.status, o.created, o.last_ddl_time, c.* FROM sys.user_objects o, SYS.user_clusters c \r\nWHERE o.object_name = c.cluster_name AND o.object_type = 'CLUSTER' AND ('{0}' IS NULL OR o.object_name IN ({1})) \r\nORDER BY c.cluster_name";

		/// <summary>
		/// Slot 0 is the owner and is used both inside the object subquery and on the cluster row,
		/// so one value fills all of its places; slots 1 and 2 form the name filter. The outer join
		/// keeps clusters that lack an object row.
		/// </summary>
		public static readonly string ClustersCustom = "SELECT c.cluster_name, c.owner, o.object_id, o.status, o.created, o.last_ddl_time, c.* \r\nFROM sys.all_clusters c, \r\n     (SELECT * FROM sys.all_objects WHERE object_type = 'CLUSTER' AND owner = '{0}') o \r\nWHERE c.owner = '{0}' AND ('{1}' IS NULL OR c.cluster_name IN ({2})) AND c.cluster_name = o.object_name(+) AND c.owner = o.owner(+) \r\nORDER BY c.cluster_name";
		/// <summary>
		/// Same shape and slots as ClustersCustom but on dba_ views and without (+) marks, so here
		/// a cluster needs a matching object row to appear.
		/// </summary>
		public static readonly string ClustersDbaCustom = "SELECT c.cluster_name, c.owner, o.object_id, o.status, o.created, o.last_ddl_time, c.* \r\nFROM sys.dba_clusters c, \r\n     (SELECT * FROM sys.dba_objects WHERE object_type = 'CLUSTER' AND owner = '{0}') o \r\nWHERE c.owner = '{0}' AND ('{1}' IS NULL OR c.cluster_name IN ({2})) AND c.cluster_name = o.object_name AND c.owner = o.owner \r\nORDER BY c.cluster_name";
		/// <summary>
		/// The text begins with UNION and selects one column, so it can only run appended to a
		/// one-column name query such as CheckDefaultName. Slot 1 is compared with
		/// UPPER(cluster_name), so the prefix must be upper case to match; example: owner APP and
		/// prefix CLUSTER match CLUSTER1 and CLUSTER_A.
		/// </summary>
		public static readonly string CheckDefaultClusterName = " UNION SELECT cluster_name FROM all_clusters WHERE owner = '{0}' AND UPPER(cluster_name) LIKE '{1}%'";
		/// <summary>
		/// Returns all user_tab_columns rows ordered by table_name then column_id, so each table's
		/// columns come out in definition order; the name list is matched against table_name.
		/// </summary>
		public static readonly string ClusterColumnsUser = "SELECT * FROM sys.user_tab_columns WHERE '{0}' IS NULL OR table_name IN ({1}) ORDER BY table_name, column_id";

		/// <summary>
		/// Slot 0 is the owner and slots 1 and 2 the name filter; the dba form on the next line
		/// takes the same three slots.
		/// </summary>
		public static readonly string ClusterColumnsCustom = "SELECT * FROM sys.all_tab_columns WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) ORDER BY table_name, column_id";
		public static readonly string ClusterColumnsCustomDba = "SELECT * FROM sys.dba_tab_columns WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) ORDER BY table_name, column_id";

		/// <summary>
		/// Slot 3 is compared with object_type after spaces are trimmed from both ends, so a padded
		/// catalog value still equals a bare word such as TABLE or INDEX. Ordering by name then
		/// column_position gives each object's partition key columns in key order.
		/// </summary>
		public static readonly string PartitionColumnsCustom = "SELECT * FROM sys.all_part_key_columns \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR name IN ({2})) AND TRIM(' ' FROM object_type) = '{3}' \r\nORDER BY name, column_position";
		/// <summary>
		/// Puts the session user in the first column so rows line up with the owner-bearing Custom
		/// form; with no owner slot the filter moves to slots 0 and 1 and the object type to slot
		/// 2.
		/// </summary>
		public static readonly string PartitionColumnsUser = "SELECT user, uc.* FROM sys.user_part_key_columns uc \r\nWHERE ('{0}' IS NULL OR uc.name IN ({1})) AND TRIM(' ' FROM object_type) = '{2}' \r\nORDER BY uc.name, column_position";

		/// <summary>
		/// Same slots and ordering as PartitionColumnsCustom, read from the subpartition key view;
		/// the User form below mirrors PartitionColumnsUser.
		/// </summary>
		public static readonly string SubPartitionColumnsCustom = "SELECT * FROM sys.all_subpart_key_columns \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR name IN ({2})) AND TRIM(' ' FROM object_type) = '{3}' \r\nORDER BY name, column_position";
		public static readonly string SubPartitionColumnsUser = "SELECT user, uc.* FROM sys.user_subpart_key_columns uc \r\nWHERE ('{0}' IS NULL OR uc.name IN ({1})) AND TRIM(' ' FROM object_type) = '{2}' \r\nORDER BY uc.name, column_position";

		/// <summary>
		/// The owner column of this view is user_name, so slot 0 is matched against it; rows come
		/// ordered by table and subpartition_position.
		/// </summary>
		public static readonly string SubPartitionTemplateCustom = "SELECT * FROM sys.all_subpartition_templates \r\nWHERE user_name = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) \r\nORDER BY table_name, subpartition_position";
		public static readonly string SubPartitionTemplateUser = "SELECT user, ust.* FROM sys.user_subpartition_templates ust \r\nWHERE ('{0}' IS NULL OR table_name IN ({1})) \r\nORDER BY table_name, subpartition_position";

		/// <summary>
		/// Returns the partitioning settings of each table of owner slot 0, one row per partitioned
		/// table; slots 1 and 2 filter table names.
		/// </summary>
		public static readonly string PartitionTableCustom = "SELECT * FROM sys.all_part_tables \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) \r\nORDER BY table_name";
		public static readonly string PartitionTableUser = "SELECT user, pt.* FROM sys.user_part_tables pt \r\nWHERE ('{0}' IS NULL OR table_name IN ({1})) \r\nORDER BY table_name";

		/// <summary>
		/// The owner column here is table_owner, not owner; ordering by partition_position returns
		/// partitions of each table in their defined order.
		/// </summary>
		public static readonly string PartitionsTableCustom = "SELECT * FROM sys.all_tab_partitions \r\nWHERE table_owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) \r\nORDER BY table_name, partition_position";
		public static readonly string PartitionsTableUser = "SELECT user, utp.* FROM sys.user_tab_partitions utp \r\nWHERE ('{0}' IS NULL OR table_name IN ({1})) ORDER BY table_name, partition_position";

		/// <summary>
		/// Targets a single table given in slot 1, and the list in slots 2 and 3 filters partition
		/// names, not table names. Example: APP in slot 0, SALES in slot 1 and a NULL-valued slot 2
		/// return every subpartition of APP.SALES ordered by partition then subpartition_position.
		/// </summary>
		public static readonly string SubPartitionsTableCustom = "SELECT * FROM sys.all_tab_subpartitions \r\nWHERE table_owner = '{0}' AND table_name = '{1}' AND ('{2}' IS NULL OR partition_name IN ({3})) \r\nORDER BY partition_name, subpartition_position";
		/// <summary>
		/// Slot 0 is the table name and slots 1 and 2 the partition-name filter, one slot lower
		/// than the Custom form because there is no owner.
		/// </summary>
		public static readonly string SubPartitionsTableUser = "SELECT user, sp.* FROM sys.user_tab_subpartitions sp \r\nWHERE table_name = '{0}' AND ('{1}' IS NULL OR partition_name IN ({2})) \r\nORDER BY partition_name, subpartition_position";

		/// <summary>
		/// Slot 1 restricts to one table while the list filters index names; PartitionIndexUser has
		/// no table restriction, so its slots begin with the filter.
		/// </summary>
		public static readonly string PartitionIndexCustom = "SELECT * FROM sys.all_part_indexes \r\nWHERE owner = '{0}' AND table_name = '{1}' AND ('{2}' IS NULL OR index_name IN ({3})) \r\nORDER BY index_name";
		public static readonly string PartitionIndexUser = "SELECT user, pi.* FROM sys.user_part_indexes pi \r\nWHERE ('{0}' IS NULL OR index_name IN ({1})) \r\nORDER BY index_name";

		/// <summary>
		/// The owner column here is index_owner; rows come in partition_position order within each
		/// index.
		/// </summary>
		public static readonly string PartitionsIndexCustom = "SELECT * FROM sys.all_ind_partitions \r\nWHERE index_owner = '{0}' AND ('{1}' IS NULL OR index_name IN ({2})) \r\nORDER BY index_name, partition_position";
		public static readonly string PartitionsIndexUser = "SELECT user, utp.* FROM sys.user_ind_partitions utp \r\nWHERE ('{0}' IS NULL OR index_name IN ({1})) \r\nORDER BY index_name, partition_position";

		/// <summary>
		/// Like SubPartitionsTableCustom: slot 1 names one index and slots 2 and 3 filter its
		/// partition names.
		/// </summary>
		public static readonly string SubPartitionsIndexCustom = "SELECT * FROM sys.all_ind_subpartitions \r\nWHERE index_owner = '{0}' AND index_name = '{1}' AND ('{2}' IS NULL OR partition_name IN ({3})) \r\nORDER BY partition_name, subpartition_position";
		public static readonly string SubPartitionsIndexUser = "SELECT user, sp.* FROM sys.user_ind_subpartitions sp \r\nWHERE index_name = '{0}' AND ('{1}' IS NULL OR partition_name IN ({2})) \r\nORDER BY partition_name, subpartition_position";

		/// <summary>
		/// All XML schema listings return owner, schema_url, local and qual_schema_url in that
		/// order; this form supplies the owner from user and filters URLs with slots 0 and 1.
		/// </summary>
		public static readonly string XmlSchemasUser = "SELECT user, x.schema_url, x.local, x.qual_schema_url FROM sys.user_xml_schemas x \r\nWHERE '{0}' IS NULL OR x.schema_url IN ({1}) ORDER BY x.schema_url";
		public static readonly string XmlSchemasAll = "SELECT owner, schema_url, local, qual_schema_url FROM sys.all_xml_schemas \r\nWHERE '{0}' IS NULL OR schema_url IN ({1}) ORDER BY schema_url";
		public static readonly string XmlSchemasCustom = "SELECT owner, schema_url, local, qual_schema_url FROM sys.all_xml_schemas \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR schema_url IN ({2})) ORDER BY schema_url";

		/// <summary>
		/// The dba forms take the same slots as the all_ forms beside them: the All form only the
		/// filter, the Custom form owner then filter.
		/// </summary>
		public static readonly string XmlSchemasAllDba = "SELECT owner, schema_url, local, qual_schema_url FROM sys.dba_xml_schemas \r\nWHERE '{0}' IS NULL OR schema_url IN ({1}) ORDER BY schema_url";
		public static readonly string XmlSchemasCustomDba = "SELECT owner, schema_url, local, qual_schema_url FROM sys.dba_xml_schemas \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR schema_url IN ({2})) ORDER BY schema_url";
		/// <summary>
		/// Calls getclobval on the schema XMLType column so each schema document comes back whole
		/// as a CLOB in schema_clob, one row per schema_url; slot 0 is the owner, slots 1 and 2 the
		/// URL filter.
		/// </summary>
		public static readonly string XmlSchemaTextCustom = "SELECT schema_url, xs.schema.getclobval() as schema_clob FROM sys.all_xml_schemas xs \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR schema_url IN ({2})) ORDER BY schema_url";
		public static readonly string XmlSchemaTextDba = "SELECT schema_url, xs.schema.getclobval() as schema_clob FROM sys.dba_xml_schemas xs \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR schema_url IN ({2})) ORDER BY schema_url";
		/// <summary>
		/// Splits each schema document into its top-level xs:element nodes with EXTRACT and
		/// XMLSEQUENCE, then reads each node's name attribute with EXTRACTVALUE, giving one row per
		/// root element in schema_content. Only slot 0, the schema URL, is used; no owner test is
		/// applied.
		/// </summary>
		public static readonly string XmlSchemaRootElementsOld = "SELECT schema_url, EXTRACTVALUE(value(e),'/xs:element/@name','xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"') as schema_content\r\nFROM sys.all_xml_schemas, TABLE ( XMLSEQUENCE ( \r\nEXTRACT(schema,'/xs:schema/xs:element','xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"') ) ) e \r\nWHERE schema_url = '{0}'";
		public static readonly string XmlSchemaRootElementsOldDba = "SELECT schema_url, EXTRACTVALUE(VALUE(e),'/xs:element/@name','xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"') as schema_content\r\nFROM sys.dba_xml_schemas, TABLE ( XMLSEQUENCE ( \r\nEXTRACT(schema,'/xs:schema/xs:element','xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"') ) ) e \r\nWHERE schema_url = '{0}'";
		/// <summary>
		/// Yields the same elements through XMLTABLE, but the name arrives in a column called name,
		/// at most 256 characters, rather than in schema_content, so code reading the result must
		/// use a different column name for each form.
		/// </summary>
		public static readonly string XmlSchemaRootElements102000 = "SELECT schema_url, s.* FROM sys.all_xml_schemas, XMLTABLE ( XMLNAMESPACES (\r\n'http://www.w3.org/2001/XMLSchema' AS \"xs\" ), '/xs:schema/xs:element' \r\npassing schema\n columns\n name varchar2(256) path '@name'\n ) s WHERE schema_url = '{0}' ";
		public static readonly string XmlSchemaRootElements102000Dba = "SELECT schema_url, s.* FROM sys.dba_xml_schemas, XMLTABLE ( XMLNAMESPACES (\r\n'http://www.w3.org/2001/XMLSchema' AS \"xs\" ), '/xs:schema/xs:element' \r\npassing schema\n columns\n name varchar2(256) path '@name'\n ) s WHERE schema_url = '{0}' ";
		
		/// <summary>
		/// Picks the XMLTABLE text when serverVersionNumber is at least 102000 and the EXTRACT text
		/// otherwise, then the dba_ form when dba is true. Example: (102000, false) returns
		/// XmlSchemaRootElements102000 and (101999, true) returns XmlSchemaRootElementsOldDba.
		/// Every returned text still needs the schema URL in slot 0.
		/// </summary>
		public static string GetXmlSchemaRootElements(int serverVersionNumber, bool dba)
		{
			if (serverVersionNumber >= 102000)
			{
				if (!dba)
                    return XmlSchemaRootElements102000;
                return XmlSchemaRootElements102000Dba;
			}
            if (!dba)
                return XmlSchemaRootElementsOld;
            return XmlSchemaRootElementsOldDba;
		}
		/// <summary>
		/// Looks up one schema by exact owner in slot 0 and URL in slot 1, returning the same four
		/// columns as the listing queries.
		/// </summary>
		public static readonly string XmlSchemaByName = "SELECT owner, schema_url, local, qual_schema_url FROM sys.all_xml_schemas WHERE owner = '{0}' AND schema_url = '{1}'";
		public static readonly string XmlSchemaByNameDba = "SELECT owner, schema_url, local, qual_schema_url FROM sys.dba_xml_schemas WHERE owner = '{0}' AND schema_url = '{1}'";

		/// <summary>
		/// Returns the all_xml_tables row for one table, owner in slot 0 and table name in slot 1.
		/// </summary>
		public static readonly string XmlTableCustom = "SELECT * FROM sys.all_xml_tables WHERE OWNER = '{0}' AND table_name = '{1}'";

		/// <summary>
		/// Picks indexes whose index_type ends in 'IOT - TOP', the top index of an index-organized
		/// table, and outer-joins the tables whose iot_name points back at it with type
		/// IOT_OVERFLOW or IOT_MAPPING; iot_type is null when the table has neither, and a table
		/// with both yields two rows. Slot 0, the owner, and slots 1 and 2, the table filter, are
		/// applied in both halves.
		/// </summary>
		public static readonly string IOTableOptsAll = "SELECT i.*, t.iot_type \r\nFROM sys.all_indexes i, \r\n    (SELECT iot_name, iot_type FROM sys.all_tables \r\n     WHERE owner = '{0}' AND ('{1}' IS NULL OR iot_name IN ({2})) AND \r\n       (iot_type = 'IOT_OVERFLOW' OR iot_type = 'IOT_MAPPING')) t \r\nWHERE table_owner = '{0}' AND ('{1}' IS NULL OR i.table_name IN ({2})) \r\n  AND i.index_type LIKE '%IOT - TOP' AND i.table_name = t.iot_name(+) \r\nORDER BY i.table_name";
		/// <summary>
		/// Same result for the current user; slots 0 and 1 form the filter and are used in both the
		/// index and the table halves.
		/// </summary>
		public static readonly string IOTableOptsUser = "SELECT i.*, t.iot_type \r\nFROM sys.user_indexes i,     (SELECT iot_name, iot_type FROM sys.user_tables \r\n     WHERE ('{0}' IS NULL OR iot_name IN ({1})) AND (iot_type = 'IOT_OVERFLOW' OR iot_type = 'IOT_MAPPING')) t \r\nWHERE ('{0}' IS NULL OR i.table_name IN ({1})) AND i.index_type LIKE '%IOT - TOP' AND i.table_name = t.iot_name(+) \r\nORDER BY i.table_name";

		/// <summary>
		/// Returns partitioned-index rows only for indexes that are the top index of an
		/// index-organized table, matched by index name alone; slot 0 restricts the
		/// partitioned-index owner, and slots 1 and 2 filter table names.
		/// </summary>
		public static readonly string IOTPartStorageCustom = "SELECT part_ind.* \r\nFROM sys.all_part_indexes part_ind, \r\n     (SELECT index_name FROM sys.all_indexes \r\n      WHERE index_type LIKE '%IOT - TOP') ind \r\nWHERE owner = '{0}' AND part_ind.index_name = ind.index_name AND ('{1}' IS NULL OR table_name IN ({2})) \r\nORDER BY table_name";
		public static readonly string IOTPartStorageUser = "SELECT part_ind.* \r\nFROM sys.user_part_indexes part_ind, \r\n     (SELECT index_name FROM sys.user_indexes \r\n      WHERE index_type LIKE '%IOT - TOP') ind \r\nWHERE part_ind.index_name = ind.index_name AND ('{0}' IS NULL OR table_name IN ({1})) \r\nORDER BY table_name";

		/// <summary>
		/// One row per view with its table-level comment and a constant column_name, giving the
		/// same three-column shape as the column-comment queries so both results can be read alike.
		/// </summary>
		public static readonly string ViewCommentMainUser = "SELECT tc.table_name, '' AS column_name, tc.comments \r\nFROM sys.user_tab_comments tc \r\nWHERE ('{0}' IS NULL OR table_name IN ({1})) AND table_type = 'VIEW' ORDER BY 1";
		public static readonly string ViewCommentMainCustom = "SELECT tc.table_name, '' AS column_name, tc.comments \r\nFROM sys.all_tab_comments tc \r\nWHERE tc.owner = '{0}' AND ('{1}' IS NULL OR tc.table_name IN ({2})) AND tc.table_type = 'VIEW' ORDER BY 1";
		/// <summary>
		/// Reads user_col_comments, whose leading columns are table name, column name and comment,
		/// so ORDER BY 1, 2 sorts by table then column.
		/// </summary>
		public static readonly string ViewCommentColumnsUser = "SELECT * FROM user_col_comments \r\nWHERE '{0}' IS NULL OR table_name IN ({1}) ORDER BY 1, 2";
		public static readonly string ViewCommentColumnsCustom = "SELECT ac.table_name, column_name, ac.comments \r\nFROM all_col_comments ac \r\nWHERE ac.owner = '{0}' AND ('{1}' IS NULL OR ac.table_name IN ({2})) ORDER BY 1, 2";
		/// <summary>
		/// Joins the object-level comment row and the column comment rows with UNION into one
		/// result, and the second arm must yield exactly three columns for that to run; slot 2
		/// picks the object kind from table_type, for example TABLE. UNION also removes duplicate
		/// rows, and sorting by columns 1 and 2 keeps each object's rows together.
		/// </summary>
		public static readonly string TableCommentsUser = "SELECT tc.table_name, '' AS column_name, tc.comments \r\nFROM sys.user_tab_comments tc \r\nWHERE ('{0}' IS NULL OR table_name IN ({1})) AND table_type = '{2}'\r\n UNION SELECT * FROM user_col_comments \r\nWHERE '{0}' IS NULL OR table_name IN ({1}) ORDER BY 1, 2";
		/// <summary>
		/// Slot 0, the owner, and slots 1 and 2, the filter, are reused in both arms of the UNION,
		/// and slot 3 is the object kind.
		/// </summary>
		public static readonly string TableCommentsCustom = "SELECT tc.table_name, '' AS column_name, tc.comments \r\nFROM sys.all_tab_comments tc \r\nWHERE tc.owner='{0}' AND ('{1}' IS NULL OR tc.table_name IN ({2})) AND tc.table_type = '{3}'\r\n UNION SELECT ac.table_name, column_name, ac.comments \r\nFROM all_col_comments ac WHERE ac.owner = '{0}' AND ('{1}' IS NULL OR ac.table_name IN ({2})) ORDER BY 1, 2";
		/// <summary>
		/// Materialized view comments come from their own view and are keyed by mview_name, in the
		/// same three-column shape as the view and table comment queries.
		/// </summary>
		public static readonly string MViewCommentMainUser = "SELECT mc.mview_name, '' AS column_name, mc.comments \r\nFROM sys.user_mview_comments mc \r\nWHERE '{0}' IS NULL OR mview_name IN ({1}) ORDER BY 1";
		public static readonly string MViewCommentMainCustom = "SELECT mc.mview_name, '' AS column_name, mc.comments \r\nFROM sys.all_mview_comments mc \r\nWHERE mc.owner = '{0}' AND ('{1}' IS NULL OR mc.mview_name IN ({2})) ORDER BY 1, 2";

		/// <summary>
		/// Inner-joins four sources by name and owner: the MATERIALIZED VIEW object row, its
		/// all_mviews row, the all_tables row of the same name, and the all_snapshots row supplying
		/// error, refresh_method renamed refresh_type, next and start_with. A materialized view
		/// missing from any of the four is not returned; slot 0 is the owner, slots 1 and 2 the
		/// name filter.
		/// </summary>
		public static readonly string MViewsCustom = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.all_objects \r\n      WHERE owner = '{0}' AND object_type = 'MATERIALIZED VIEW' AND ('{1}' IS NULL OR object_name IN ({2}))) o, \r\n     sys.all_mviews v, sys.all_tables t, sys.all_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.owner = v.owner \r\n AND o.object_name = t.table_name AND o.owner = t.owner AND o.object_name = s.name AND o.owner = s.owner \r\nORDER BY o.object_name";
		/// <summary>
		/// Same joins across every owner, with the owner test folded into each join condition;
		/// slots 0 and 1 are the name filter.
		/// </summary>
		public static readonly string MViewsAll = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.all_objects \r\n      WHERE object_type = 'MATERIALIZED VIEW' AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n     sys.all_mviews v, sys.all_tables t, sys.all_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.owner = v.owner AND o.object_name = t.table_name AND \r\n o.owner = t.owner AND o.object_name = s.name AND o.owner = s.owner \r\nORDER BY o.object_name";
		/// <summary>
		/// The owner column is the user function, and the joins use names only since each user_
		/// view is limited to the session schema.
		/// </summary>
		public static readonly string MViewsUser = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.user_objects \r\n      WHERE object_type = 'MATERIALIZED VIEW' AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n     sys.user_mviews v, sys.user_tables t, sys.user_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.object_name = t.table_name AND o.object_name = s.name \r\nORDER BY o.object_name";
		/// <summary>
		/// Identical to MViewsCustom except that objects typed UNDEFINED are accepted as well as
		/// MATERIALIZED VIEW; GetMViews returns the 8 forms for versions below 92000.
		/// </summary>
		public static readonly string MViewsCustom8 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.all_objects \r\n      WHERE owner = '{0}' AND (object_type = 'MATERIALIZED VIEW' OR object_type = 'UNDEFINED') AND \r\n        ('{1}' IS NULL OR object_name IN ({2}))) o, \r\n     sys.all_mviews v, sys.all_tables t, sys.all_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.owner = v.owner \r\n AND o.object_name = t.table_name AND o.owner = t.owner AND o.object_name = s.name AND o.owner = s.owner \r\nORDER BY o.object_name";
		public static readonly string MViewsAll8 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.all_objects \r\n      WHERE (object_type = 'MATERIALIZED VIEW' OR object_type = 'UNDEFINED') AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n     sys.all_mviews v, sys.all_tables t, sys.all_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.owner = v.owner AND o.object_name = t.table_name AND \r\n o.owner = t.owner AND o.object_name = s.name AND o.owner = s.owner \r\nORDER BY o.object_name";
		public static readonly string MViewsUser8 = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.*, v.*, s.error, s.refresh_method refresh_type, s.next, s.start_with \r\nFROM (SELECT * FROM sys.user_objects \r\n      WHERE (object_type = 'MATERIALIZED VIEW' OR object_type = 'UNDEFINED') AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n     sys.user_mviews v, sys.user_tables t, sys.user_snapshots s \r\nWHERE o.object_name = v.mview_name AND o.object_name = t.table_name AND o.object_name = s.name \r\nORDER BY o.object_name";

		/// <summary>
		/// Finds each log table through log_table and log_owner in all_mview_logs, then joins its
		/// TABLE object row and its all_all_tables row; object_id is renamed id. The name filter
		/// applies to the log table's name, not to the master table.
		/// </summary>
		public static readonly string MViewLogAll = "SELECT o.object_name, o.owner, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* \r\nFROM sys.all_objects o, sys.all_mview_logs l, sys.all_all_tables t \r\nWHERE o.object_type = 'TABLE' AND o.object_name = l.log_table AND o.owner = l.log_owner \r\n AND o.object_name = t.table_name AND o.owner = t.owner AND ('{0}' IS NULL OR t.table_name IN ({1})) \r\nORDER BY o.object_name";
		/// <summary>
		/// Slot 0 is the owner and slots 1 and 2 filter log table names; the joins are the same as
		/// MViewLogAll.
		/// </summary>
		public static readonly string MViewLogCustomUser = "SELECT o.object_name, o.owner, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* FROM sys.all_objects o, sys.all_mview_logs l, sys.all_all_tables t WHERE o.object_type = 'TABLE' AND o.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2}))  AND o.object_name = l.log_table AND o.owner = l.log_owner AND o.object_name = t.table_name AND o.owner = t.owner \r\nORDER BY o.object_name";
		/// <summary>
		/// Current-user form; slots 0 and 1 filter log table names.
		/// </summary>
		public static readonly string MViewLogUser = "SELECT o.object_name, user, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* \r\nFROM sys.user_objects o, sys.user_mview_logs l , sys.user_all_tables t \r\nWHERE o.object_type = 'TABLE' AND o.object_name = l.log_table AND o.object_name = t.table_name AND ('{0}' IS NULL OR t.TABLE_NAME IN ({1})) \r\nORDER BY o.object_name";
		/// <summary>
		/// Identical to MViewLogAll except that log rows come from all_snapshot_logs; GetMViewLogs
		/// selects the 8 forms below version 92000.
		/// </summary>
		public static readonly string MViewLogAll8 = "SELECT o.object_name, o.owner, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* \r\nFROM sys.all_objects o, sys.all_snapshot_logs l, sys.all_all_tables t \r\nWHERE o.object_type = 'TABLE' AND o.object_name = l.log_table AND o.owner = l.log_owner \r\n AND o.object_name = t.table_name AND o.owner = t.owner AND ('{0}' IS NULL OR t.table_name IN ({1})) \r\nORDER BY o.object_name";
		public static readonly string MViewLogCustomUser8 = "SELECT o.object_name, o.owner, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* \r\nFROM sys.all_objects o, sys.all_snapshot_logs l, sys.all_all_tables t \r\nWHERE o.object_type = 'TABLE' AND o.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) \r\n AND o.object_name = l.log_table AND o.owner = l.log_owner AND o.object_name = t.table_name AND o.owner = t.owner \r\nORDER BY o.object_name";
		public static readonly string MViewLogUser8 = "SELECT o.object_name, user, o.object_id as id, o.status, o.created, o.last_ddl_time, l.*, t.* \r\nFROM sys.user_objects o, sys.user_snapshot_logs l , sys.user_all_tables t \r\nWHERE o.object_type = 'TABLE' AND o.object_name = l.log_table AND o.object_name = t.table_name AND ('{0}' IS NULL OR t.TABLE_NAME IN ({1})) \r\nORDER BY o.object_name";

		/// <summary>
		/// Lists every column of the owner's tables with a primary flag: constr_col holds the
		/// columns of P constraints, and DECODE turns a missing outer-join match into NO and a
		/// match into YES. Slots: 0 owner, 1 the NULL test, 2 the table list on the constraint
		/// side, 3 the table list on the column side, and 4 text prepended to the constraint's
		/// table name before it is compared with the column's table name.
		/// </summary>
		public static readonly string GetAllColumnNamesCustom = "SELECT tableCol.table_name, tableCol.column_name, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as primary \r\nFROM sys.all_tab_columns tableCol, \r\n     (SELECT col.table_name, col.column_name \r\n      FROM sys.all_cons_columns col, \r\n           (SELECT table_name, constraint_name FROM sys.all_constraints \r\n            WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n      WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\nWHERE tableCol.owner = '{0}' AND ('{1}' IS NULL OR tableCol.table_name IN ({3})) AND \r\n  tableCol.table_name = concat('{4}', constr_col.table_name (+)) AND tableCol.column_name = constr_col.Column_name (+) \r\nORDER BY tableCol.table_name";

		/// <summary>
		/// Current-user form with every slot one lower: 0 the NULL test, 1 and 2 the two table
		/// lists, 3 the prefix for the constraint's table name.
		/// </summary>
		public static readonly string GetAllColumnNamesUser = "SELECT tableCol.table_name, tableCol.column_name, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as primary \r\nFROM sys.user_tab_columns tableCol, \r\n     (SELECT col.table_name, col.column_name \r\n      FROM sys.user_cons_columns col, \r\n           (SELECT table_name, constraint_name FROM sys.user_constraints \r\n            WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n      WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\nWHERE ('{0}' IS NULL OR tableCol.table_name IN ({2})) AND \r\n  tableCol.table_name = concat('{3}', constr_col.table_name (+)) AND tableCol.column_name = constr_col.Column_name (+) \r\nORDER BY tableCol.table_name";

		/// <summary>
		/// Uses named binds :owner and :name instead of format slots, each referenced twice; the
		/// trigger row is joined with an object subquery already narrowed to the same owner and
		/// name, so one trigger gives one row, with the object status exposed as valid.
		/// </summary>
		public static readonly string TriggerAll = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_triggers t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name FROM sys.all_objects \r\nWHERE OBJECT_TYPE = 'TRIGGER' AND owner = :owner AND object_name = :name) o \r\nWHERE t.owner = :owner AND t.trigger_name = :name";
		/// <summary>
		/// Trigger details come from dba_triggers while status and dates still come from
		/// all_objects, under the same two binds.
		/// </summary>
		public static readonly string TriggerAllDba = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.dba_triggers t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name FROM sys.all_objects \r\nWHERE OBJECT_TYPE = 'TRIGGER' AND owner = :owner AND object_name = :name) o \r\nWHERE t.owner = :owner AND t.trigger_name = :name"; 
		/// <summary>
		/// Only :name is bound here; the owner is taken from user inside the object subquery.
		/// </summary>
		public static readonly string TriggerUser = "SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.user_triggers t, \r\n (SELECT object_id, status, created, last_ddl_time, object_name FROM sys.all_objects \r\nWHERE OBJECT_TYPE = 'TRIGGER' AND owner = user AND object_name = :name) o \r\nWHERE t.trigger_name = :name";

		/// <summary>
		/// Inside the all_all_tables subquery, nested tables and rows flagged as dropped are
		/// excluded, and the outer iot_name IS NULL test removes the secondary tables of an
		/// index-organized table. all_all_tables covers relational and object tables alike, and
		/// each row is joined to its TABLE object row for id, status and dates.
		/// </summary>
		public const string TablesCustom = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n     (SELECT * FROM sys.all_all_tables WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND nested = 'NO' AND dropped = 'NO') t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE'\r\n AND t.iot_name IS NULL ORDER BY o.object_name";

		/// <summary>
		/// Same exclusions over every owner, ordered by owner then name, whereas the Custom form
		/// orders by name only; slots 0 and 1 are the filter.
		/// </summary>
		public const string TablesAll = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, sys.all_all_tables t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND t.nested = 'NO' AND t.dropped = 'NO' AND o.object_type = 'TABLE'\r\n AND ('{0}' IS NULL OR t.table_name IN ({1})) AND t.iot_name IS NULL ORDER BY o.owner, o.object_name\r\n";
		public const string TablesUser = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_all_tables t \r\nWHERE o.object_name = t.table_name AND ('{0}' IS NULL OR t.table_name IN ({1})) AND t.nested = 'NO' \r\nAND t.dropped = 'NO' AND o.object_type = 'TABLE' AND t.IOT_NAME IS NULL ORDER BY o.object_name";

		/// <summary>
		/// Drops only the dropped test from TablesCustom; GetTablesSqlText returns the 8 forms for
		/// versions from 80000 up to 99999.
		/// </summary>
		public const string TablesCustom8 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n     (SELECT * FROM sys.all_all_tables WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND nested = 'NO') t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE'\r\n AND t.iot_name IS NULL ORDER BY o.object_name";
		public const string TablesAll8 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, sys.all_all_tables t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND t.nested = 'NO' AND o.object_type = 'TABLE'\r\n AND ('{0}' IS NULL OR t.table_name IN ({1})) AND t.iot_name IS NULL ORDER BY o.owner, o.object_name";
		public const string TablesUser8 = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_all_tables t \r\nWHERE o.object_name = t.table_name AND ('{0}' IS NULL OR t.table_name IN ({1})) AND t.nested = 'NO' AND o.object_type = 'TABLE'\r\n AND t.iot_name IS NULL ORDER BY o.object_name";

		/// <summary>
		/// Reads all_tables with none of the nested, dropped or iot_name tests; GetTablesSqlText
		/// returns the 7 forms for versions below 80000.
		/// </summary>
		public const string TablesCustom7 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n(SELECT * FROM sys.all_tables WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2}))) t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE' ORDER BY o.object_name";
		public const string TablesAll7 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, sys.all_tables t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND ('{0}' IS NULL OR t.table_name IN ({1})) AND o.object_type = 'TABLE' \r\nORDER BY o.owner, o.object_name";
		public const string TablesUser7 = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_tables t \r\nWHERE o.object_name = t.table_name AND ('{0}' IS NULL OR t.table_name IN ({1})) \r\nAND o.object_type = 'TABLE' ORDER BY o.object_name";

		/// <summary>
		/// Finds one table by owner in slot 0 and name in slot 1, with the same exclusions as
		/// TablesCustom, so a nested, dropped or secondary IOT table is not found by name either.
		/// </summary>
		public const string TableCustomByName = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n     (SELECT * FROM sys.all_all_tables WHERE owner = '{0}' AND nested = 'NO' AND dropped = 'NO' AND table_name = '{1}') t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE'\r\n AND t.iot_name IS NULL";
		public const string TableCustomByName7 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n     (SELECT * FROM sys.all_tables WHERE owner = '{0}' AND table_name = '{1}') t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE'";
		public const string TableCustomByName8 = "SELECT o.object_name, o.owner, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.all_objects o, \r\n     (SELECT * FROM sys.all_all_tables WHERE owner = '{0}' AND nested = 'NO' AND table_name = '{1}') t \r\nWHERE o.object_name = t.table_name AND o.owner = t.owner AND o.object_type = 'TABLE'\r\n AND t.iot_name IS NULL";

		/// <summary>
		/// The user forms take only the table name, in slot 0; the 8 and 7 variants below drop the
		/// same tests as their listing counterparts.
		/// </summary>
		public const string TableUserByName = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_all_tables t \r\nWHERE t.table_name = '{0}' AND o.object_name = t.table_name AND t.nested = 'NO' AND t.dropped = 'NO'\r\n AND o.object_type = 'TABLE' AND t.IOT_NAME IS NULL";
		public const string TableUserByName8 = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_all_tables t \r\nWHERE t.table_name = '{0}' AND o.object_name = t.table_name AND t.nested = 'NO' AND o.object_type = 'TABLE'\r\n AND t.IOT_NAME IS NULL";
		public const string TableUserByName7 = "SELECT o.object_name, user, o.object_id, o.status, o.created, o.last_ddl_time, t.* \r\nFROM sys.user_objects o, sys.user_tables t \r\nWHERE t.table_name = '{0}' AND o.object_name = t.table_name AND o.object_type = 'TABLE'";

		/// <summary>
		/// Checks version thresholds from the lowest up, then maps AllObjects and CurrentUser
		/// explicitly and sends any other SchemaType to the Custom form. Example: (90000,
		/// CurrentUser) fails the 80000 test, passes the 100000 test and returns TablesUser8;
		/// (100000, CustomUser) returns TablesCustom. Custom texts need owner, NULL test and list
		/// slots; the others need only the NULL test and list.
		/// </summary>
		public static string GetTablesSqlText(int serverVersionNumber, SchemaType schemaType)
		{
			if (serverVersionNumber < 80000)
			{
				if (schemaType == SchemaType.AllObjects)
					return TablesAll7;
				if (schemaType == SchemaType.CurrentUser)
					return TablesUser7;
				return TablesCustom7;
			}
			if (serverVersionNumber < 100000)
			{
				if (schemaType == SchemaType.AllObjects)
					return TablesAll8;
				if (schemaType == SchemaType.CurrentUser)
					return TablesUser8;
				return TablesCustom8;
			}
			if (schemaType == SchemaType.AllObjects)
				return TablesAll;
			if (schemaType == SchemaType.CurrentUser)
				return TablesUser;
			return TablesCustom;
		}

		/// <summary>
		/// AllObjects and CustomUser share the owner-based Custom text, and any other value,
		/// CurrentUser included, gets the User text. Thresholds match GetTablesSqlText: below 80000
		/// the 7 form, below 100000 the 8 form, else the newest. Example: (79999, AllObjects)
		/// returns TableCustomByName7. Custom texts take owner and name, User texts only the name.
		/// </summary>
		public static string GetTableByNameSqlText(int serverVersionNumber, SchemaType schemaType)
		{
			switch (schemaType)
			{
				case SchemaType.AllObjects:
				case SchemaType.CustomUser:
					if (serverVersionNumber < 80000)
						return TableCustomByName7;
					if (serverVersionNumber < 100000)
						return TableCustomByName8;
					return TableCustomByName;
				default:
					if (serverVersionNumber < 80000)
						return TableUserByName7;
					if (serverVersionNumber < 100000)
						return TableUserByName8;
					return TableUserByName;
			}
		}

		/// <summary>
		/// Slot 0 restricts both the object and the view rows to one owner, so the name join cannot
		/// pair views of different owners; slots 1 and 2 filter view names.
		/// </summary>
		public const string GetViewsCustomUser = "SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* \r\nFROM sys.all_objects o, sys.all_views v \r\nWHERE o.object_type = 'VIEW' AND o.owner = '{0}' AND v.owner = '{0}' \r\nAND ('{1}' IS NULL OR view_name IN ({2})) AND o.object_name = v.view_name \r\nORDER BY o.object_name";
		public const string GetViewsAllObjects = "SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* \r\nFROM sys.all_objects o, sys.all_views v \r\nWHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND o.owner = v.owner \r\nAND ('{0}' IS NULL OR v.view_name IN ({1})) ORDER BY o.object_name";
		/// <summary>
		/// The owner column is user and the join is by name alone, since both user_ views are
		/// already limited to the session schema.
		/// </summary>
		public const string GetViewsCurrentUser = "SELECT user, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* \r\nFROM sys.user_objects o, sys.user_views v \r\nWHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND ('{0}' IS NULL OR v.view_name IN ({1})) \r\nORDER BY o.object_name";
		/// <summary>
		/// Adds the name of each view's V constraint through an outer join on table_name, so
		/// constraint_name is null for a view without one.
		/// </summary>
		public const string ViewOptionsUser = "SELECT user, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.*, c.constraint_name \r\nFROM sys.user_objects o, sys.user_views v, \r\n     (SELECT table_name, constraint_name FROM sys.user_constraints \r\n      WHERE constraint_type = 'V') c \r\nWHERE o.object_type = 'VIEW' AND ('{0}' IS NULL OR view_name IN ({1})) AND o.object_name = v.view_name \r\n  AND v.view_name = c.table_name(+) \r\nORDER BY object_name";
		public const string ViewOptionsAll = "SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.*, c.constraint_name \r\nFROM sys.all_objects o, sys.all_views v, \r\n     (SELECT table_name, constraint_name FROM sys.all_constraints \r\n      WHERE constraint_type = 'V' AND owner = '{0}') c \r\nWHERE o.object_type = 'VIEW' AND o.owner = '{0}' AND v.owner = '{0}' \r\n  AND ('{1}' IS NULL OR view_name IN ({2})) AND o.object_name = v.view_name AND v.view_name = c.table_name(+) \r\nORDER BY object_name";

		/// <summary>
		/// Returns every column of the owner's tables in column_id order plus a PRIMARY column: YES
		/// when the column belongs to the table's P constraint, NO otherwise through the outer
		/// join. Slot 0, the owner, is used in three places, and slots 1 and 2 filter tables on
		/// both the constraint and the column side.
		/// </summary>
		public const string ColumnsAll = "SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\nFROM sys.all_tab_columns t, \r\n    (SELECT col.table_name, col.column_name \r\n     FROM sys.all_cons_columns col, \r\n        (SELECT table_name, constraint_name FROM sys.all_constraints \r\n         WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n     WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\nWHERE t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) AND \r\n   t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\nORDER BY t.table_name, column_id";
		/// <summary>
		/// Extends ColumnsAll with cluster data: the clu subquery maps each cluster key column from
		/// dba_clu_columns to its column_id in the cluster definition, and outer joins on table
		/// name and tab_column_name attach clu_column_id, cluster_name and clu_column_name to table
		/// columns that are cluster keys, leaving them null elsewhere. DISTINCT removes repeats
		/// from the mapping join.
		/// </summary>
		public const string ColumnsDbaCluster = "SELECT clu.clu_column_id, clu.cluster_name, clu.clu_column_name, t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\nFROM sys.all_tab_columns t, \r\n    (SELECT col.table_name, col.column_name \r\n     FROM sys.all_cons_columns col, \r\n         (SELECT table_name, constraint_name FROM sys.all_constraints \r\n          WHERE owner = '{0}' AND ('{1}' IS NULL OR table_name IN ({2})) AND constraint_type = 'P') constr \r\n     WHERE col.owner = '{0}' AND col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col, \r\n     (SELECT distinct clu.*, ut.column_id AS clu_column_id \r\n      FROM dba_clu_columns clu, dba_tab_columns ut \r\n      WHERE clu.owner = '{0}' AND ut.owner = '{0}' AND clu.cluster_name = ut.table_name AND clu.clu_column_name = ut.column_name) clu \r\nWHERE t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) AND t.table_name = constr_col.table_name(+) AND \r\n t.table_name = clu.table_name(+) AND t.column_name = clu.tab_column_name (+) AND t.column_name = constr_col.Column_name (+) \r\nORDER BY t.table_name, t.column_id";
		public const string ColumnsUser = "SELECT t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\nFROM sys.user_tab_columns t, \r\n    (SELECT col.table_name, col.column_name \r\n     FROM sys.user_cons_columns col, \r\n        (SELECT table_name, constraint_name FROM sys.user_constraints \r\n         WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n     WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col \r\nWHERE ('{0}' IS NULL OR t.table_name IN ({1})) AND \r\n  t.table_name = constr_col.table_name(+) AND t.column_name = constr_col.Column_name (+) \r\nORDER BY t.table_name, column_id";
		/// <summary>
		/// Same result for the current user from user_ views; slots 0 and 1 filter tables in both
		/// the constraint subquery and the outer query.
		/// </summary>
		public const string ColumnsUserCluster = "SELECT clu.clu_column_id, clu.cluster_name, clu.clu_column_name, t.*, DECODE(constr_col.column_name, NULL, 'NO', 'YES') as PRIMARY \r\nFROM sys.user_tab_columns t, \r\n    (SELECT col.table_name, col.column_name \r\n     FROM sys.user_cons_columns col, \r\n         (SELECT table_name, constraint_name FROM sys.user_constraints \r\n          WHERE ('{0}' IS NULL OR table_name IN ({1})) AND constraint_type = 'P') constr \r\n     WHERE col.table_name = constr.table_name AND col.constraint_name = constr.constraint_name) constr_col, \r\n     (SELECT distinct clu.*, ut.column_id AS clu_column_id \r\n      FROM user_clu_columns clu, user_tab_columns ut \r\n      WHERE clu.cluster_name = ut.table_name AND clu.clu_column_name = ut.column_name) clu \r\nWHERE ('{0}' IS NULL OR t.table_name IN ({1})) AND t.table_name = constr_col.table_name(+) AND \r\n    t.table_name = clu.table_name(+) AND t.column_name = clu.tab_column_name (+) AND t.column_name = constr_col.Column_name (+) \r\nORDER BY t.table_name, t.column_id";

		/// <summary>
		/// Plain column listings for views, in column_id order; the User form adds user as its
		/// first column and takes only the filter slots.
		/// </summary>
		public const string ViewColumnsUser = "SELECT user, t.* FROM sys.user_tab_columns t \r\nWHERE ('{0}' IS NULL OR t.table_name IN ({1})) \r\nORDER BY t.table_name, column_id";
		public const string ViewColumnsAll = "SELECT t.* FROM sys.all_tab_columns t \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR t.table_name IN ({2})) \r\nORDER BY t.table_name, column_id";
		/// <summary>
		/// Returns the attributes of one object type, owner in slot 0 and type name in slot 1, with
		/// their type owner, type name, modifier, length, precision and scale.
		/// </summary>
		public const string GetColumnsObjectType = "SELECT attr_name, attr_type_owner, attr_type_name, attr_type_mod, length, precision, scale \r\nFROM sys.all_type_attrs WHERE owner = '{0}' AND type_name = '{1}'";

		/// <summary>
		/// Self-joins all_constraints: for a constraint with r_owner and r_constraint_name set, the
		/// outer join finds the referenced constraint and exposes its table as r_table; every other
		/// constraint gets a null r_table.
		/// </summary>
		public const string GetConstraintsCustomUser = "SELECT a.*, b.table_name as r_table \r\nFROM sys.all_constraints a, sys.all_constraints b \r\nWHERE a.owner = '{0}' AND ('{1}' IS NULL OR a.table_name IN ({2})) \r\nAND a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+) \r\nORDER BY a.table_name, a.constraint_name";
		/// <summary>
		/// Joins only on r_constraint_name within user_constraints, so a referenced constraint in
		/// another schema leaves r_table null.
		/// </summary>
		public const string GetConstraintsCurrentUser = "SELECT a.*, b.table_name as r_table \r\nFROM sys.user_constraints a, sys.user_constraints b \r\nWHERE ('{0}' IS NULL OR a.table_name IN ({1})) AND a.r_constraint_name = b.constraint_name (+) \r\nORDER BY a.table_name, a.constraint_name";
		/// <summary>
		/// Slot 0 is the table, slot 1 the keyword placed before CONSTRAINT, for example ENABLE or
		/// DISABLE, and slot 2 the constraint name; names are inserted as given, so any quoting
		/// must already be in them.
		/// </summary>
		public const string EnableConstraint = "ALTER TABLE {0} {1} CONSTRAINT {2}";

		/// <summary>
		/// Slot order is owner 0, table 1, constraint 2, although the text mentions the table
		/// first; r_table is filled as in GetConstraintsCustomUser.
		/// </summary>
		public const string ConstraintByName = "SELECT a.*, b.table_name as r_table \r\nFROM sys.all_constraints a, \r\n     (SELECT owner, constraint_name, table_name FROM sys.all_constraints) b \r\nWHERE a.table_name = '{1}' AND a.owner = '{0}' AND a.constraint_name = '{2}' AND \r\na.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+)";

		/// <summary>
		/// Returns a row containing 1 when the name is taken and no row when it is free; the User
		/// form looks only at the session schema.
		/// </summary>
		public const string CheckConstraintExistsUser = "SELECT 1 FROM sys.user_constraints WHERE constraint_name = '{0}'";
		public const string CheckConstraintExistsCustom = "SELECT 1 FROM sys.all_constraints WHERE owner = '{0}' AND constraint_name = '{1}'";

		/// <summary>
		/// Slot 0 restricts both object and trigger rows to one owner, and slots 1 and 2 filter
		/// trigger names; the Dba form reads trigger details from dba_triggers.
		/// </summary>
		public const string TriggersCustom = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.all_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\nAND ('{1}' IS NULL OR t.trigger_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.trigger_name";
		public const string TriggersCustomDba = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.dba_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\nAND ('{1}' IS NULL OR t.trigger_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.trigger_name";
		/// <summary>
		/// Across all owners the join ties object and trigger by owner and name; slots 0 and 1
		/// filter trigger names.
		/// </summary>
		public const string TriggersAll = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.all_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = t.owner \r\nAND ('{0}' IS NULL OR t.trigger_name IN ({1})) AND o.object_name = t.trigger_name \r\nORDER BY t.trigger_name";
		public const string TriggersAllDba = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.dba_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = t.owner \r\nAND ('{0}' IS NULL OR t.trigger_name IN ({1})) AND o.object_name = t.trigger_name \r\nORDER BY t.trigger_name";
		public const string TriggersUser = "SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.user_objects o, sys.user_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.trigger_name IN ({1})) \r\nAND o.object_name = t.trigger_name \r\nORDER BY t.trigger_name";

		/// <summary>
		/// Filters on the table a trigger belongs to rather than on trigger names, and orders by
		/// table then trigger.
		/// </summary>
		public const string TriggersTableCustom = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.all_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\nAND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.table_name, t.trigger_name";
		public const string TriggersTableCustomDba = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.dba_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' \r\nAND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.table_name, t.trigger_name";
		/// <summary>
		/// Slot 0 still restricts to one owner here, as in the Custom form; slots 1 and 2 filter
		/// table names.
		/// </summary>
		public const string TriggersTableAll = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.all_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner ='{0}' AND o.owner = t.owner \r\nAND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.table_name, t.trigger_name";
		public const string TriggersTableAllDba = "SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.all_objects o, sys.dba_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND o.owner ='{0}' AND o.owner = t.owner \r\nAND ('{1}' IS NULL OR t.table_name IN ({2})) AND o.object_name = t.trigger_name \r\nORDER BY t.table_name, t.trigger_name";
		public const string TriggersTableUser = "SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time \r\nFROM sys.user_objects o, sys.user_triggers t \r\nWHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.table_name IN ({1})) \r\nAND o.object_name = t.trigger_name \r\nORDER BY t.table_name, t.trigger_name";
		/// <summary>
		/// Slot 0 is the trigger name and slot 1 the clause after it, for example ENABLE or
		/// DISABLE.
		/// </summary>
		public static readonly string EnableTrigger = "ALTER TRIGGER {0} {1}";

		/// <summary>
		/// Returns the hash expression of one hash cluster; the User form takes the cluster name in
		/// slot 0, the others owner then cluster name.
		/// </summary>
		public const string ClusterHashExpressionUser = "SELECT hash_expression FROM user_cluster_hash_expressions WHERE cluster_name = '{0}'";
		public const string ClusterHashExpressionCustom = "SELECT hash_expression FROM all_cluster_hash_expressions WHERE owner = '{0}' AND cluster_name = '{1}'";
		public const string ClusterHashExpressionDba = "SELECT hash_expression FROM dba_cluster_hash_expressions WHERE owner = '{0}' AND cluster_name = '{1}'";

		/// <summary>
		/// Index rows of the owner's tables, ordered by table then index; the User form drops the
		/// owner slot.
		/// </summary>
		public static readonly string TableIndexesAll = "SELECT i.* FROM sys.all_indexes i \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR i.table_name IN ({2})) ORDER BY i.table_name, i.index_name";
		public static readonly string TableIndexesUser = "SELECT i.* FROM sys.user_indexes i \r\nWHERE ('{0}' IS NULL OR i.table_name IN ({1})) ORDER BY i.table_name, i.index_name";
		public static readonly string TableIndexesDba = "SELECT i.* FROM sys.dba_indexes i \r\nWHERE owner = '{0}' AND ('{1}' IS NULL OR i.table_name IN ({2})) ORDER BY i.table_name, i.index_name";
		/// <summary>
		/// Keeps the owner, table, index slot order of the All and Dba forms by comparing slot 0
		/// with user, so one argument list fits all three.
		/// </summary>
		public static readonly string TableIndexByNameUser = "SELECT user, i.* FROM sys.user_indexes i \r\nWHERE table_name = '{1}' AND user = '{0}' AND index_name = '{2}'";
		public static readonly string TableIndexByNameAll = "SELECT i.* FROM sys.all_indexes i \r\nWHERE table_name = '{1}' AND owner = '{0}' AND index_name = '{2}'";
		public static readonly string TableIndexByNameDba = "SELECT i.* FROM sys.dba_indexes i \r\nWHERE table_name = '{1}' AND owner = '{0}' AND index_name = '{2}'";

		/// <summary>
		/// Returns the constraint's column names ordered by position, which is the key order of the
		/// constraint.
		/// </summary>
		public static readonly string GetConstraintColumnsCustomUser = "SELECT col.column_name FROM sys.all_cons_columns col \r\nWHERE col.owner = '{0}' AND col.table_name = '{1}' AND col.constraint_name = '{2}' ORDER BY col.position";
		public static readonly string GetConstraintColumnsCurrentUser = "SELECT col.column_name FROM sys.user_cons_columns col \r\nWHERE col.table_name = '{0}' AND col.constraint_name = '{1}' ORDER BY col.position";
		/// <summary>
		/// Pairs each foreign-key column with the referenced key column at the same position: the
		/// inner query lists the constraint's columns with r_owner and r_constraint_name, and the
		/// outer join to all_cons_columns matches on those and on position. Example: a key on (A,
		/// B) referencing (X, Y) yields rows (A, X) and (B, Y); with no referenced key the second
		/// column is null.
		/// </summary>
		public static readonly string GetRefConstraintColumnsCustomUser = "SELECT col.column_name, r_col.column_name \r\nFROM (SELECT c.r_owner, cc.column_name, c.r_constraint_name, cc.position \r\n      FROM sys.all_cons_columns cc, sys.all_constraints c \r\n      WHERE c.owner = cc.owner AND c.table_name = cc.table_name AND c.constraint_name = cc.constraint_name AND \r\n            c.owner = '{0}' AND c.table_name = '{1}' AND c.constraint_name = '{2}') col, \r\n     sys.all_cons_columns r_col \r\nWHERE col.r_owner = r_col.owner (+) AND col.r_constraint_name = r_col.constraint_name (+) AND col.position = r_col.position (+) \r\nORDER BY col.position";
		/// <summary>
		/// The inner part reads user_ views with the table in slot 0 and the constraint in slot 1,
		/// while referenced columns still come from all_cons_columns so a target in another schema
		/// can be matched.
		/// </summary>
		public static readonly string GetRefConstraintColumnsCurrentUser = "SELECT col.column_name, r_col.column_name \r\nFROM (SELECT c.r_owner, cc.column_name, c.r_constraint_name, cc.position \r\n      FROM sys.user_cons_columns cc, sys.user_constraints c \r\n      WHERE c.table_name = cc.table_name AND c.constraint_name = cc.constraint_name AND \r\n            c.table_name = '{0}' AND c.constraint_name = '{1}') col, \r\n     sys.all_cons_columns r_col \r\nWHERE col.r_owner = r_col.owner (+) AND col.r_constraint_name = r_col.constraint_name (+) AND col.position = r_col.position (+) \r\nORDER BY col.position";

		/// <summary>
		/// Returns index and column names of one table in column_position order per index; slot 0
		/// owner, slot 1 table, slots 2 and 3 filter index names.
		/// </summary>
		public static readonly string GetIndexColumnsCustomUser = "SELECT index_name, column_name FROM sys.all_ind_columns \r\nWHERE index_owner = '{0}' AND table_name = '{1}' AND \r\n   ('{2}' IS NULL OR index_name IN ({3})) \r\nORDER BY index_name, column_position";
		public static readonly string GetIndexColumnsCurrentUser = "SELECT index_name, column_name FROM sys.user_ind_columns \r\nWHERE table_name = '{0}' AND ('{1}' IS NULL OR index_name IN ({2})) \r\nORDER BY index_name, column_position";

		/// <summary>
		/// Columns are synonym name, object data, target owner, target name, db_link and, last, the
		/// synonym owner; the AllObjects and CurrentUser forms keep this order, the latter with
		/// user in the last place.
		/// </summary>
		public static readonly string GetSynonymsCustomUser = "SELECT s.synonym_name, o.object_id, o.status, o.created, o.last_ddl_time,\r\ns.table_owner, s.table_name, s.db_link, o.owner \r\nFROM sys.all_objects o, sys.all_synonyms s \r\nWHERE o.object_type = 'SYNONYM' AND o.owner = '{0}' AND s.owner = '{0}' AND \r\n('{1}' IS NULL OR synonym_name IN ({2})) AND o.object_name = s.synonym_name \r\nORDER BY s.synonym_name";
		public static readonly string GetSynonymsAllObjects = "SELECT s.synonym_name, o.object_id, o.status, o.created, o.last_ddl_time, \r\ns.table_owner, s.table_name, s.db_link, o.owner \r\nFROM sys.all_objects o, sys.all_synonyms s \r\nWHERE o.object_type = 'SYNONYM' AND o.object_name = s.synonym_name AND o.owner = s.owner \r\nAND ('{0}' IS NULL OR s.synonym_name IN ({1})) \r\nORDER BY s.synonym_name";
		public static readonly string GetSynonymsCurrentUser = "SELECT s.synonym_name, o.object_id, o.status, o.created, o.last_ddl_time,\r\ns.table_owner, s.table_name, s.db_link, user \r\nFROM sys.user_objects o, sys.user_synonyms s \r\nWHERE o.object_type = 'SYNONYM' AND o.object_name = s.synonym_name AND ('{0}' IS NULL OR s.synonym_name IN ({1})) \r\nORDER BY s.synonym_name";

		/// <summary>
		/// One synonym by owner in slot 0 and name in slot 1, with the same columns as the
		/// listings.
		/// </summary>
		public static readonly string SynonymByName = "SELECT s.synonym_name, o.object_id, o.status, o.created, o.last_ddl_time, \r\ns.table_owner, s.table_name, s.db_link, o.owner \r\nFROM (SELECT * FROM sys.all_synonyms WHERE owner = '{0}' AND synonym_name = '{1}')s, sys.all_objects o \r\nWHERE o.object_type = 'SYNONYM' AND o.owner = s.owner AND o.object_name = s.synonym_name";

		/// <summary>
		/// Resolves one synonym, owner in slot 0 and name in slot 1, to the objects whose owner and
		/// name equal its target; a missing target returns nothing, and a target name shared by
		/// several object types returns several rows.
		/// </summary>
		public static readonly string GetSynonymObject = "SELECT o.object_name, o.owner, o.object_type FROM all_objects o, \r\n(SELECT * FROM all_synonyms WHERE owner = '{0}' AND synonym_name = '{1}') s \r\nWHERE s.table_owner = o.owner AND s.table_name = o.object_name";

		/// <summary>
		/// The owner column of all_sequences is sequence_owner, so slot 0 is compared with it and
		/// with the object owner; no ORDER BY is applied.
		/// </summary>
		public static readonly string GetSequencesCustomUser = "SELECT s.sequence_name, o.object_id, o.status, o.created, o.last_ddl_time,\r\ns.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, o.owner \r\nFROM sys.all_objects o, sys.all_sequences s \r\nWHERE o.object_type = 'SEQUENCE' AND o.owner = '{0}' AND s.sequence_owner = '{0}' AND \r\n('{1}' IS NULL OR sequence_name IN ({2})) AND o.object_name = s.sequence_name ";
		public static readonly string GetSequencesAllObjects = "SELECT s.sequence_name, o.object_id, o.status, o.created, o.last_ddl_time, \r\ns.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, o.owner \r\nFROM sys.all_objects o, sys.all_sequences s \r\nWHERE o.object_type = 'SEQUENCE' AND o.object_name = s.sequence_name AND o.owner = s.sequence_owner AND \r\n('{0}' IS NULL OR s.sequence_name IN ({1}))";
		public static readonly string GetSequencesCurrentUser = "SELECT s.sequence_name, o.object_id, o.status, o.created, o.last_ddl_time,\r\ns.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, user \r\nFROM sys.user_objects o, sys.user_sequences s \r\nWHERE o.object_type = 'SEQUENCE' AND o.object_name = s.sequence_name AND ('{0}' IS NULL OR s.sequence_name IN ({1}))";

		/// <summary>
		/// One sequence by owner in slot 0 and name in slot 1, with the same columns as the
		/// listings.
		/// </summary>
		public static readonly string SequenceByName = "SELECT s.sequence_name, o.object_id, o.status, o.created, o.last_ddl_time, \r\ns.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, o.owner \r\nFROM (SELECT * FROM sys.all_sequences WHERE sequence_owner = '{0}' AND sequence_name = '{1}') s, sys.all_objects o \r\nWHERE o.object_type = 'SEQUENCE' AND o.owner = s.sequence_owner AND o.object_name = s.sequence_name";

		/// <summary>
		/// Standalone procedures of owner slot 0, filtered by slots 1 and 2; the functions block
		/// below uses the same layout with object_type FUNCTION.
		/// </summary>
		public static readonly string GetProceduresCustomUser = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, o.owner \r\nFROM sys.all_objects o \r\nWHERE o.object_type = 'PROCEDURE' AND o.owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2})) \r\nORDER BY o.object_name";
		public static readonly string GetProceduresAllObjects = "SELECT object_name, object_id, status, created, last_ddl_time, owner \r\nFROM sys.all_objects WHERE object_type = 'PROCEDURE' AND ('{0}' IS NULL OR object_name IN ({1})) \r\nORDER BY object_name";
		public static readonly string GetProceduresCurrentUser = "SELECT object_name, object_id, status, created, last_ddl_time, user \r\nFROM sys.user_objects WHERE object_type = 'PROCEDURE' AND ('{0}' IS NULL OR object_name IN ({1})) \r\nORDER BY object_name";

		/// <summary>
		/// Slot 0 is the object type, so the same text serves procedures, functions and other
		/// kinds; slot 1 is the owner and slot 2 the name.
		/// </summary>
		public static readonly string ProcedureByName = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, o.owner \r\nFROM sys.all_objects o \r\nWHERE o.object_type = '{0}' AND o.owner = '{1}' AND o.object_name = '{2}'";

		/// <summary>
		/// data_level = 0 keeps only top-level arguments, dropping the attribute rows of composite
		/// types, and package_name IS NULL restricts to standalone units; rows come in position
		/// order.
		/// </summary>
		public static readonly string GetProcedureParameters = "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value \r\nFROM sys.all_arguments WHERE object_name = '{0}' AND owner = '{1}' AND data_level = 0 AND package_name IS NULL \r\nORDER BY position";
		public static readonly string GetProcedureParametersCurrentUser = "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value \r\nFROM sys.user_arguments WHERE object_name = '{0}' AND data_level = 0 AND package_name IS NULL \r\nORDER BY position";

		public static readonly string GetFunctionsCustomUser = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, o.owner \r\nFROM sys.all_objects o \r\nWHERE o.object_type = 'FUNCTION' AND o.owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2})) \r\nORDER BY o.object_name";
		public static readonly string GetFunctionsAllObjects = "SELECT object_name, object_id, status, created, last_ddl_time, owner \r\nFROM sys.all_objects WHERE object_type = 'FUNCTION' AND ('{0}' IS NULL OR object_name IN ({1})) \r\nORDER BY object_name";
		public static readonly string GetFunctionsCurrentUser = "SELECT object_name, object_id, status, created, last_ddl_time, user \r\nFROM sys.user_objects WHERE object_type = 'FUNCTION' AND ('{0}' IS NULL OR object_name IN ({1})) \r\nORDER BY object_name";

		/// <summary>
		/// DECODE renames the position 0 row, the function's return value, to Result, so it comes
		/// first in position order and reads as a parameter named Result.
		/// </summary>
		public static readonly string GetFunctionParameters = "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, \r\nin_out, data_length, data_precision, data_scale, default_value \r\nFROM sys.all_arguments WHERE object_name = '{0}' AND owner = '{1}' AND data_level = 0 AND package_name IS NULL ORDER BY position";
		public static readonly string GetFunctionParametersCurrentUser = "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, \r\nin_out, data_length, data_precision, data_scale, default_value \r\nFROM sys.user_arguments WHERE object_name = '{0}' AND data_level = 0 AND package_name IS NULL ORDER BY position";


		/// <summary>
		/// Outer-joins package specs to bodies of the same name, so BODY holds the body's name when
		/// one exists and null otherwise; the unqualified owner test applies to the spec row, since
		/// the body subquery exposes only object_name.
		/// </summary>
		public static readonly string GetPackagesCustomUser = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, b.object_name AS BODY, o.owner \r\nFROM sys.all_objects o, \r\n(SELECT object_name FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' AND owner = '{0}') b \r\nWHERE o.object_type = 'PACKAGE' AND owner = '{0}' AND ('{1}' IS NULL OR o.object_name IN ({2})) AND o.object_name = b.object_name (+) \r\nORDER BY o.object_name";
		/// <summary>
		/// Joins spec and body on both name and owner because specs of many owners are listed
		/// together.
		/// </summary>
		public static readonly string GetPackagesAllObjects = "SELECT p.object_name, p.object_id, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, p.owner \r\nFROM sys.all_objects p, (SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY') b \r\nWHERE p.object_type = 'PACKAGE' AND ('{0}' IS NULL OR p.object_name IN ({1})) AND p.object_name = b.object_name (+) AND p.owner = b.owner (+) \r\nORDER BY p.object_name";
		public static readonly string GetPackagesCurrentUser = "SELECT p.object_name, p.object_id, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, user \r\nFROM sys.user_objects p, \r\n (SELECT object_name FROM sys.user_objects WHERE object_type = 'PACKAGE BODY') b \r\nWHERE p.object_type = 'PACKAGE' AND ('{0}' IS NULL OR p.object_name IN ({1})) AND p.object_name = b.object_name (+) \r\nORDER BY p.object_name";

		/// <summary>
		/// Single-package lookups: the User form takes the package name in slot 0, the Custom form
		/// owner then name, each outer-joining the body as above.
		/// </summary>
		public static readonly string GetPackageCurrentUser = "SELECT p.object_name, p.object_id, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, user \r\nFROM sys.user_objects p, \r\n (SELECT object_name FROM sys.user_objects WHERE object_type = 'PACKAGE BODY' AND object_name = '{0}') b \r\nWHERE p.object_type = 'PACKAGE' AND p.object_name = '{0}' AND p.object_name = b.object_name (+)";
		public static readonly string GetPackageCustomUser = "SELECT p.object_name, p.object_id, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, p.owner \r\nFROM sys.all_objects p, \r\n (SELECT object_name FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'PACKAGE BODY' AND object_name = '{1}') b \r\nWHERE p.owner = '{0}' AND p.object_type = 'PACKAGE' AND p.object_name = '{1}' AND p.object_name = b.object_name (+)";

		/// <summary>
		/// Groups one package's all_arguments rows by member name and overload, one row per
		/// overload, and reports min(position) as object_type: 0 when the member has a position 0
		/// row, its return value, and a higher number otherwise.
		/// </summary>
		public static readonly string GetPackageProcAndFunc = "SELECT object_name, package_name, overload, owner, min(position) AS object_type \r\nFROM sys.all_arguments \r\nWHERE owner = '{0}' AND package_name = '{1}' \r\nGROUP BY object_name, overload, package_name, owner \r\nORDER BY 1";
		public static readonly string GetPackageProcAndFuncCurrentUser = "SELECT object_name, package_name, overload, user, min(position) AS object_type \r\nFROM sys.user_arguments \r\nWHERE package_name = '{0}' \r\nGROUP BY object_name, overload, package_name, user \r\nORDER BY 1";

		/// <summary>
		/// Returns the member only when none of its rows has a null argument_name at position 0,
		/// the return-value row, so functions are excluded and object_type is the constant 1. Slot
		/// 3 is an overload matched as a single quoted value, and the NOT EXISTS repeats every
		/// filter so it tests the same overloads.
		/// </summary>
		public static readonly string PackageProcedureByName = "SELECT DISTINCT object_name, package_name, overload, owner, 1 AS object_type \r\nFROM sys.all_arguments a \r\nWHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' AND ('{3}' IS NULL OR overload IN ('{3}')) AND \r\nNOT EXISTS(SELECT object_name FROM sys.all_arguments \r\nWHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' AND argument_name IS NULL AND position = 0 AND ('{3}' IS NULL OR overload IN ('{3}')))";
		/// <summary>
		/// data_type IS NOT NULL skips argument rows with no data type, and sequence is returned
		/// beside position; slots are owner, package, member, overload.
		/// </summary>
		public static readonly string GetPackageProceduresParameters = "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value, \r\nposition, sequence FROM sys.all_arguments WHERE owner = '{0}' \r\nAND package_name = '{1}' AND object_name = '{2}' AND data_type IS NOT NULL \r\nAND ('{3}' IS NULL OR overload = '{3}') AND data_level = 0 ORDER BY position";
		/// <summary>
		/// With no owner slot the order is 0 package, 1 member, 2 overload, even though the text
		/// names object_name first.
		/// </summary>
		public static readonly string GetPackageProceduresParametersCurrentUser = "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value, \r\nposition, sequence FROM sys.user_arguments WHERE object_name = '{1}' \r\nAND package_name = '{0}' AND data_type IS NOT NULL AND ('{2}' IS NULL OR overload = '{2}') AND data_level = 0 ORDER BY position";

		/// <summary>
		/// The reverse test of PackageProcedureByName: only members having a position 0 row with
		/// null argument_name, so object_type is the constant 0.
		/// </summary>
		public static readonly string PackageFunctionByName = "SELECT DISTINCT object_name, package_name, overload, owner, 0 AS object_type \r\nFROM sys.all_arguments \r\nWHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' AND ('{3}' IS NULL OR overload = '{3}') AND (argument_name IS NULL AND position = 0) ";
		/// <summary>
		/// Labels the return row Result as in GetFunctionParameters; the CurrentUser form below
		/// takes package 0, member 1, overload 2.
		/// </summary>
		public static readonly string GetPackageFunctionsParameters = "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, \r\nin_out, data_length, data_precision, data_scale, default_value, position, sequence \r\nFROM sys.all_arguments WHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' \r\nAND ('{3}' IS NULL OR overload = '{3}') AND data_level = 0 ORDER BY position";
		public static readonly string GetPackageFunctionsParametersCurrentUser = "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, \r\nin_out, data_length, data_precision, data_scale, default_value, position, sequence \r\nFROM sys.user_arguments WHERE object_name = '{1}' AND package_name = '{0}' AND \r\n('{2}' IS NULL OR overload = '{2}') AND data_level = 0 ORDER BY position";

		/// <summary>
		/// Lists bodies whose package spec belongs to owner slot 0 and passes the name filter,
		/// pairing each with its spec name in PACKAGE.
		/// </summary>
		public static readonly string GetPackageBodies = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, b.owner \r\nFROM sys.all_objects b, \r\n     (SELECT object_name, owner FROM sys.all_objects \r\n      WHERE object_type = 'PACKAGE' AND owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2}))) p \r\nWHERE b.object_type = 'PACKAGE BODY' AND p.owner = b.owner AND b.object_name = p.object_name \r\nORDER BY b.object_name";
		public static readonly string GetPackageBodiesCurrentUser = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, user \r\nFROM sys.user_objects b, \r\n     (SELECT object_name FROM sys.user_objects \r\n      WHERE object_type = 'PACKAGE' AND ('{0}' IS NULL OR object_name IN ({1}))) p \r\nWHERE b.object_type = 'PACKAGE BODY' AND b.object_name = p.object_name \r\nORDER BY b.object_name";

		/// <summary>
		/// One row per source line: each body row is joined to its all_source lines of type PACKAGE
		/// BODY and ordered by body then line, so appending text in row order rebuilds each body.
		/// The source join uses name alone, which suffices because the subquery is already limited
		/// to owner slot 0.
		/// </summary>
		public static readonly string PackageBodiesWithText = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, b.owner, s.* \r\nFROM sys.all_objects b, \r\n     (SELECT object_name, owner FROM sys.all_objects \r\n      WHERE object_type = 'PACKAGE' AND owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2}))) p, \r\n     (SELECT name, line, text FROM sys.all_source \r\n      WHERE type LIKE 'PACKAGE BODY' AND owner = '{0}') s \r\nWHERE b.object_type = 'PACKAGE BODY' AND p.owner = b.owner AND b.object_name = p.object_name AND b.object_name = s.name \r\nORDER BY b.object_name, s.line";
		public static readonly string PackageBodiesWithTextDba = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, b.owner, s.* \r\nFROM sys.all_objects b, \r\n     (SELECT object_name, owner FROM sys.all_objects \r\n      WHERE object_type = 'PACKAGE' AND owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2}))) p, \r\n     (SELECT name, line, text FROM sys.dba_source \r\n      WHERE type LIKE 'PACKAGE BODY' AND owner = '{0}') s \r\nWHERE b.object_type = 'PACKAGE BODY' AND p.owner = b.owner AND b.object_name = p.object_name AND b.object_name = s.name \r\nORDER BY b.object_name, s.line";
		public static readonly string PackageBodiesWithTextCurrentUser = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, user, s.* \r\nFROM sys.user_objects b, \r\n     (SELECT object_name FROM sys.user_objects \r\n      WHERE object_type = 'PACKAGE' AND ('{0}' IS NULL OR object_name IN ({1}))) p, \r\n     (SELECT name, line, text FROM sys.user_source WHERE type LIKE 'PACKAGE BODY') s \r\nWHERE b.object_type = 'PACKAGE BODY' AND b.object_name = p.object_name AND b.object_name = s.name \r\nORDER BY b.object_name, s.line";

		public static readonly string PackageBodyByName = "SELECT b.object_name, b.object_id, b.status, b.created, b.last_ddl_time, p.object_name AS PACKAGE, b.owner \r\nFROM sys.all_objects b, \r\n    (SELECT object_name, owner FROM sys.all_objects \r\n     WHERE object_type = 'PACKAGE' AND owner = '{0}' AND object_name = '{1}') p \r\nWHERE b.object_type = 'PACKAGE BODY' AND b.owner = p.owner AND  b.object_name = p.object_name";

		/// <summary>
		/// Combines three owner-filtered sets: OBJECT types from all_types, their TYPE object rows,
		/// where subobject_name IS NULL keeps only the main row, and TYPE BODY names outer-joined
		/// as body, null for a type without a body. The name filter in slots 1 and 2 applies to the
		/// object rows.
		/// </summary>
		public static readonly string GetObjectTypesCustomUser = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, b.body, t.owner \r\nFROM (SELECT type_name, owner FROM sys.all_types WHERE owner = '{0}' AND typecode = 'OBJECT') t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name FROM sys.all_objects \r\n WHERE owner = '{0}' AND object_type = 'TYPE' AND subobject_name IS NULL AND ('{1}' IS NULL OR object_name IN ({2}))) o, \r\n(SELECT object_name AS body FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'TYPE BODY') b \r\nWHERE t.type_name = o.object_name AND t.type_name = b.body (+) \r\nORDER BY t.type_name";
		public static readonly string GetObjectTypesAllObjects = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, b.body, t.owner \r\nFROM (SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT') t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name, owner FROM sys.all_objects WHERE object_type = 'TYPE' AND subobject_name IS NULL AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n(SELECT object_name as body, owner FROM sys.all_objects WHERE object_type = 'TYPE BODY') b \r\nWHERE t.type_name = o.object_name AND t.type_name = b.body (+) AND t.owner = o.owner AND t.owner = b.owner (+) \r\nORDER BY t.type_name";
		public static readonly string GetObjectTypesCurrentUser = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, b.body, user \r\nFROM (SELECT type_name FROM sys.user_types WHERE typecode = 'OBJECT') t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name FROM sys.user_objects WHERE object_type = 'TYPE' AND subobject_name IS NULL AND ('{0}' IS NULL OR object_name IN ({1}))) o, \r\n(SELECT object_name as body FROM sys.user_objects WHERE object_type = 'TYPE BODY') b \r\nWHERE t.type_name = o.object_name AND t.type_name = b.body (+) \r\nORDER BY t.type_name";
	
		/// <summary>
		/// Accepts a wider typecode list than the listing queries, so one named type is found
		/// whether its code is OBJECT or one of the other listed codes; slot 0 owner, slot 1 type
		/// name.
		/// </summary>
		public static readonly string ObjectTypeByName = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, b.body, t.owner \r\nFROM (SELECT type_name, owner FROM sys.all_types WHERE owner = '{0}' AND typecode IN \r\n('OBJECT', 'ANYDATA', 'ANYDATASET', 'ANYTYPE', 'XMLTYPE', 'LCR$_DDL_RECORD', 'LCR$_PROCEDURE_RECORD', \r\n'LCR$_ROW_RECORD', 'SCHEDULER$_JOB_FIXED') AND type_name = '{1}') t, \r\n(SELECT object_id, status, created, last_ddl_time, object_name FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'TYPE' AND subobject_name IS NULL) o, \r\n(SELECT object_name as body FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'TYPE BODY') b \r\nWHERE t.type_name = o.object_name AND t.type_name = b.body (+)";

		/// <summary>
		/// Slot 1 is the collection kind, upper-cased in SQL, for example varying array or table,
		/// and slots 2 and 3 the name filter; the AllObjects and CurrentUser forms have no owner
		/// slot, so the kind moves to slot 0.
		/// </summary>
		public static readonly string GetCollectionTypesCustomUser = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, t.coll_type, \r\nt.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner, t.scale \r\nFROM sys.all_coll_types t, \r\n    (SELECT object_name, owner, object_id, status, created, last_ddl_time \r\n     FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'TYPE' AND subobject_name IS NULL AND ('{2}' IS NULL OR object_name IN ({3}))) o \r\nWHERE t.owner = o.owner AND o.object_name = t.type_name AND t.coll_type = UPPER('{1}') \r\nORDER BY t.type_name";
		public static readonly string GetCollectionTypesAllObjects = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, t.coll_type, \r\nt.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner, t.scale \r\nFROM (SELECT object_name, owner, object_id, status, created, last_ddl_time \r\nFROM sys.all_objects WHERE object_type = 'TYPE' AND subobject_name IS NULL AND ('{1}' IS NULL OR object_name IN ({2}))) o, sys.all_coll_types t \r\nWHERE o.owner = t.owner AND o.object_name = t.type_name AND t.coll_type = UPPER('{0}') \r\nORDER BY t.type_name";
		public static readonly string GetCollectionTypesCurrentUser = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, t.coll_type, \r\nt.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, user, t.scale \r\nFROM sys.user_objects o, sys.user_coll_types t \r\nWHERE o.object_name = t.type_name AND o.object_type = 'TYPE' AND subobject_name IS NULL AND t.coll_type = UPPER('{0}') AND ('{1}' IS NULL OR object_name IN ({2})) \r\nORDER BY t.type_name";

		/// <summary>
		/// One collection type by owner 0, name 1 and kind 2, with the same columns as the
		/// listings.
		/// </summary>
		public static readonly string CollectionTypeByName = "SELECT t.type_name, o.object_id, o.status, o.created, o.last_ddl_time, t.coll_type, \r\nt.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner, t.scale \r\nFROM (SELECT * FROM sys.all_coll_types WHERE owner = '{0}' AND type_name = '{1}' AND coll_type = UPPER('{2}')) t,\r\n     sys.all_objects o \r\nWHERE object_type = 'TYPE' AND subobject_name IS NULL AND o.owner = t.owner AND o.object_name = t.type_name";

		/// <summary>
		/// Current user's links with user in the first column, filtered by slots 0 and 1; the
		/// Custom form adds owner slot 0.
		/// </summary>
		public static readonly string GetDbLinksCurrentUser = "SELECT user, u.db_link, u.username, u.host, u.created, u.password \r\nFROM sys.user_db_links u WHERE ('{0}' IS NULL OR u.db_link IN ({1})) \r\nORDER BY u.db_link";
		public static readonly string GetDbLinksCustomUser = "SELECT * FROM sys.all_db_links WHERE owner = '{0}' AND ('{1}' IS NULL OR db_link IN ({2})) ORDER BY db_link";
		/// <summary>
		/// Reads sys.link$ directly and maps each link's owner# to a user name; links whose owner#
		/// has no all_users row become PUBLIC through the outer join and DECODE, so PUBLIC in slot
		/// 0 returns those links.
		/// </summary>
		public static readonly string GetDbLinksCustomUserDba = "SELECT DECODE(u.username, null, 'PUBLIC', u.username) as owner, l.* \r\nFROM sys.link$ l, sys.all_users u \r\nWHERE ('{1}' IS NULL OR l.name IN ({2})) AND l.owner# = u.user_id(+) AND DECODE(u.username, null, 'PUBLIC', u.username) = '{0}' \r\nORDER BY l.name";

		/// <summary>
		/// ORDER BY 1 sorts first by the view's leading column, then by link name; the Dba form
		/// below sorts by the derived user_name first.
		/// </summary>
		public static readonly string GetDbLinksAllObjects = "SELECT * FROM sys.all_db_links WHERE ('{0}' IS NULL OR db_link IN ({1})) ORDER BY 1, db_link";
		public static readonly string GetDbLinksAllObjectsDba = "SELECT DECODE(u.username, null, 'PUBLIC', u.username) as user_name, l.* \r\nFROM sys.link$ l, sys.all_users u \r\nWHERE l.owner# = u.user_id(+) AND \r\n('{0}' IS NULL OR l.name IN ({1})) \r\nORDER BY 1, l.name";

		/// <summary>
		/// Single-link lookups by owner 0 and name 1; the CurrentUser form echoes slot 0 back as
		/// its first column instead of reading an owner.
		/// </summary>
		public static readonly string GetDbLinksByName = "SELECT * FROM sys.all_db_links WHERE owner = '{0}' AND db_link = '{1}'";
		public static readonly string GetDbLinksCurrentUserByName = "SELECT '{0}', u.db_link, u.username, u.host, u.created, u.password FROM sys.USER_DB_LINKS u WHERE DB_LINK = '{1}'";
		public static readonly string GetDbLinksByNameDba = "SELECT DECODE(u.username, null, 'PUBLIC', u.username) as owner, l.* \r\nFROM sys.link$ l, sys.all_users u \r\nWHERE l.owner# = u.user_id(+) AND DECODE(u.username, null, 'PUBLIC', u.username) = '{0}' AND l.name = '{1}'";

		/// <summary>
		/// Reads user from dual addressed through the PUBLIC schema, so an object named DUAL in the
		/// session's own schema is not used.
		/// </summary>
		public const string GetSchemasCurrentUser = "SELECT user username FROM \"PUBLIC\".dual";
		public const string GetSchemasAllObjects = "SELECT owner FROM sys.all_objects group by owner order by owner";

		/// <summary>
		/// Plain name lists of OBJECT types with their owners, sorted by name.
		/// </summary>
		public const string ObjectTypeNames = "SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1";
		/// <summary>
		/// Returns every type of owner slot 0; coll_type is filled only for collections other than
		/// nested TABLE types, because those are removed inside the outer-joined subquery and so
		/// come back with a null coll_type.
		/// </summary>
		public static readonly string AdtNames = "SELECT o.type_name, t.coll_type, o.typecode \r\nFROM sys.all_types o, \r\n     (SELECT type_name, coll_type FROM sys.all_coll_types \r\n      WHERE owner = '{0}' AND (coll_type != UPPER('Table') OR coll_type IS NULL)) t \r\nWHERE o.owner = '{0}' AND o.type_name = t.type_name(+) \r\nORDER BY o.type_name";

		/// <summary>
		/// Type bodies of owner slot 0 filtered by slots 1 and 2; the CurrentUser form uses user
		/// and slots 0 and 1.
		/// </summary>
		public static readonly string GetTypeBodiesCustomUser = "SELECT object_name, object_id, status, created, last_ddl_time, owner \r\nFROM sys.all_objects \r\nWHERE object_type = 'TYPE BODY' AND owner = '{0}' AND ('{1}' IS NULL OR object_name IN ({2})) \r\nORDER BY object_name";
		public static readonly string GetTypeBodiesCurrentUser = "SELECT object_name, object_id, status, created, last_ddl_time, user \r\nFROM sys.user_objects WHERE object_type = 'TYPE BODY' AND ('{0}' IS NULL OR object_name IN ({1})) \r\nORDER BY object_name";

		/// <summary>
		/// One row per source line of each matching type body, ordered by body then line so text
		/// can be appended in order; the Dba form reads dba_source.
		/// </summary>
		public static readonly string TypeBodiesWithTextCustomUser = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, o.owner, s.* \r\nFROM sys.all_objects o, \r\n     (SELECT name, line, text FROM sys.all_source \r\n      WHERE type LIKE 'TYPE BODY' AND owner = '{0}') s \r\nWHERE o.object_type = 'TYPE BODY' AND o.owner = '{0}' AND ('{1}' IS NULL OR o.object_name IN ({2})) AND o.object_name = s.name \r\nORDER BY o.object_name, s.line";
		public static readonly string TypeBodiesWithTextCustomUserDba = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, o.owner, s.* \r\nFROM sys.all_objects o, \r\n     (SELECT name, line, text FROM sys.dba_source \r\n      WHERE type LIKE 'TYPE BODY' AND owner = '{0}') s \r\nWHERE o.object_type = 'TYPE BODY' AND o.owner = '{0}' AND ('{1}' IS NULL OR o.object_name IN ({2})) AND o.object_name = s.name \r\nORDER BY o.object_name, s.line";
		public static readonly string TypeBodiesWithTextCurrentUser = "SELECT o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, user, s.* \r\nFROM sys.user_objects o, \r\n     (SELECT name, line, text FROM sys.user_source WHERE type LIKE 'TYPE BODY') s \r\nWHERE o.object_type = 'TYPE BODY' AND ('{0}' IS NULL OR o.object_name IN ({1})) AND o.object_name = s.name \r\nORDER BY o.object_name, s.line";
		public static readonly string TypeBodyByName = "SELECT object_name, object_id, status, created, last_ddl_time, owner \r\nFROM sys.all_objects WHERE object_type = 'TYPE BODY' AND owner = '{0}' AND object_name = '{1}'";

		/// <summary>
		/// type uses LIKE, so slot 0 may hold a pattern with % to match several source kinds,
		/// whereas GetCurrentUserSources compares type with =; rows are ordered by name and line
		/// for reassembly.
		/// </summary>
		public static readonly string GetCustomUserSources = "SELECT owner, name, type, line, text \r\nFROM sys.all_source WHERE type LIKE '{0}' AND owner = '{1}' AND ('{2}' IS NULL OR name IN ({3})) ORDER BY name, line";
		public static readonly string GetCustomUserSourcesDba = "SELECT owner, name, type, line, text \r\nFROM sys.dba_source WHERE type LIKE '{0}' AND owner = '{1}' AND ('{2}' IS NULL OR name IN ({3})) ORDER BY name, line";
		public static readonly string GetCurrentUserSources = "SELECT user, name, type, line, text \r\nFROM sys.user_source WHERE type = '{0}' AND ('{1}' IS NULL OR name IN ({2})) ORDER BY name, line";

		/// <summary>
		/// Unfiltered lists: every visible link name, the user's tablespaces, and every tablespace
		/// with its status through dba_tablespaces.
		/// </summary>
		public static readonly string DbLinksAll = "SELECT db_link FROM sys.all_db_links";
		public static readonly string TableSpacesUser = "SELECT tablespace_name FROM sys.user_tablespaces ORDER BY 1";
		public static readonly string TableSpacesDBA = "SELECT tablespace_name, status FROM sys.dba_tablespaces ORDER BY 1";
		
		/// <summary>
		/// An anonymous PL/SQL block that returns values through output binds: userName receives
		/// the session user and is reused as input to read default_tablespace, and xml_db receives
		/// the name of the DBMS_XMLSCHEMA package owned by XDB. The separator selects take the
		/// first character of NLS_NUMERIC_CHARACTERS from the session and database settings, and
		/// globalName is read from Global_Name.
		/// </summary>
		public static readonly string ServerInformation = "BEGIN \r\n  SELECT user INTO :userName FROM \"PUBLIC\".dual;\r\n  SELECT default_tablespace INTO :default_tablespace FROM sys.user_users WHERE username = :userName;\r\n  SELECT object_name INTO :xml_db FROM sys.all_objects WHERE owner = 'XDB' AND object_type = 'PACKAGE' AND object_name = 'DBMS_XMLSCHEMA';\r\n  exception when no_data_found then null;\r\n  SELECT SUBSTR(value, 1, 1) INTO :sessionDecimalSeparator FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS';\r\n  SELECT SUBSTR(value, 1, 1) INTO :databaseDecimalSeparator FROM nls_database_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS';\r\n  SELECT * INTO :globalName from Global_Name;\r\nEND;"; 

		/// <summary>
		/// Same thresholds as GetTablesSqlText. Example: 80000 is not below 80000 but is below
		/// 100000, so TableNames8 is returned; 100000 returns TableNames.
		/// </summary>
		public static string GetTableNamesSqlText(int serverVersionNumber)
		{
			if (serverVersionNumber < 80000)
				return TableNames7;
			if (serverVersionNumber < 100000)
				return TableNames8;
			return TableNames;
		}
		/// <summary>
		/// Each step adds one test: the 8 form reads all_all_tables without nested tables, the
		/// newest form also drops rows flagged as dropped.
		/// </summary>
		public const string TableNames7 = "SELECT table_name, owner FROM sys.all_tables ORDER BY 1";
		public const string TableNames8 = "SELECT table_name, owner FROM sys.all_all_tables \r\nWHERE nested = 'NO' ORDER BY 1";
		public const string TableNames = "SELECT table_name, owner FROM sys.all_all_tables \r\nWHERE nested = 'NO' AND dropped = 'NO' ORDER BY 1";
        
		/// <summary>
		/// The name lists from here return name and owner pairs across all visible owners, sorted
		/// by name, with no slots to fill.
		/// </summary>
		public const string GetViewNames = "SELECT view_name, owner FROM sys.all_views ORDER BY 1";
        
		public const string GetProcedureNames = "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1";
        
		public const string GetFunctionNames = "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1";

	    public const string GetPackageNames = "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1";

	    public const string GetPackageBodyNames = "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' ORDER BY 1";

	    public const string GetSequenceNames = "SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1";

	    /// <summary>
	    /// Skips synonyms whose target name contains a slash.
	    /// </summary>
	    public const string GetSynonymNames = "SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1";

	    public const string SnapshotNames = "SELECT name, owner FROM sys.all_snapshots ORDER BY 1";

	    public const string GetXmlSchemaNames = "SELECT schema_url, owner FROM SYS.ALL_XML_SCHEMAS order by 1";
	    /// <summary>
	    /// Same list as GetXmlSchemaNames, read from dba_xml_schemas.
	    /// </summary>
	    public const string GetXmlSchemaNamesDba = "SELECT schema_url, owner FROM SYS.DBA_XML_SCHEMAS order by 1";

		public const string GetClusterNames = "SELECT c.cluster_name, owner FROM sys.all_clusters c order by 1";

		/// <summary>
		/// Column name and size data of one table, owner in slot 0 and table in slot 1, with no
		/// ORDER BY.
		/// </summary>
		public const string GetColumnNames = "SELECT column_name, data_type, data_length, data_precision, data_scale \r\nFROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'";

		/// <summary>
		/// Uses the min(position) rule of GetPackageProcAndFunc, one row per member and overload,
		/// ordered by name then overload.
		/// </summary>
		public const string GetPackageFunctionNames = "SELECT a.object_name, min(a.position) AS object_type, overload \r\nFROM sys.all_arguments a \r\nWHERE a.owner = '{0}' AND a.package_name = '{1}' \r\nGROUP BY object_name, overload \r\nORDER BY object_name, overload";

		/// <summary>
		/// Slot 2 is raw SQL placed after AND, for example a package_name or overload test, so it
		/// must be a complete condition; rows come in position order.
		/// </summary>
		public const string GetMethodParameters = "SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' \r\nAND owner = '{1}' AND {2} order by position";

		public const string GetObjectTypeNames = "SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1";

		public const string GetArrayTypeNames = "SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'VARYING ARRAY'";

		public const string GetTableTypeNames = "SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'TABLE'";

		public const string GetObjectTypeBodyNames = "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'TYPE BODY'";

		/// <summary>
		/// Looks up object_type through the named binds :owner and :name; a name shared by several
		/// types returns several rows.
		/// </summary>
		public const string GetObjectType = "SELECT object_type FROM sys.all_objects WHERE owner = :owner AND object_name = :name";

		/// <summary>
		/// UNION ALL of the type's own methods and its attributes: method rows carry results and
		/// method_type, attribute rows carry the constant 2 and the attribute's type name in those
		/// places; ORDER BY 1 sorts both by name.
		/// </summary>
		public const string GetObjectMembersNames = "SELECT m.method_name, results, m.method_type FROM all_type_methods m \r\nWHERE type_name = '{1}' AND owner = '{0}' AND inherited = 'NO' UNION ALL \r\nSELECT a.attr_name, 2, a.attr_type_name FROM all_type_attrs a WHERE type_name = '{1}' AND owner = '{0}' ORDER BY 1";

		/// <summary>
		/// Slot 0 is the constraint_type code such as P or U, then owner and table; the CurrentUser
		/// form still tests owner against slot 1.
		/// </summary>
		public const string ConstraintNamesCustomUser = "SELECT constraint_name FROM sys.all_constraints \r\nWHERE constraint_type = '{0}' AND owner = '{1}' AND table_name = '{2}'";
		public const string ConstraintNamesCurrentUser = "SELECT constraint_name FROM sys.user_constraints \r\nWHERE constraint_type = '{0}' AND owner = '{1}' AND table_name = '{2}'";
		/// <summary>
		/// Primary and unique constraint names of one table, owner 0 and table 1.
		/// </summary>
		public const string UniqueConstraintNames = "SELECT constraint_name FROM sys.all_constraints \r\nWHERE (constraint_type = 'P' OR constraint_type = 'U') AND owner = '{0}' AND table_name = '{1}'";

		/// <summary>
		/// Column names of one constraint in position order, by owner 0, table 1 and constraint 2.
		/// </summary>
		public const string ConstraintColumnsNames = "SELECT column_name FROM sys.all_cons_columns col \r\nWHERE owner = '{0}' AND table_name = '{1}' AND constraint_name = '{2}' ORDER BY col.position";

		/// <summary>
		/// The name is compared with LOWER(object_name), so slot 2 must be lower case; example:
		/// 'emp' matches EMP, 'EMP' matches nothing. Slot 1 is the object type.
		/// </summary>
		public const string CheckUniqueObject = "SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\nWHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'";

		/// <summary>
		/// The 8 form of the materialized view check also accepts objects typed UNDEFINED; its
		/// lower-case name moves to slot 1.
		/// </summary>
		public const string CheckUniqueMaterializedView8 = "SELECT o.object_name, o.last_ddl_time FROM sys.all_objects o \r\nWHERE o.owner = '{0}' AND (o.object_type = 'MATERIALIZED VIEW' OR o.object_type = 'UNDEFINED') AND LOWER(o.object_name) = '{1}'";

		/// <summary>
		/// Returns the TABLE object row only when the same owner and name also appear as a log
		/// table, so an ordinary table of that name gives no row; the 8 form reads
		/// all_snapshot_logs.
		/// </summary>
		public const string CheckUniqueMaterializedViewLog = "SELECT o.object_name, o.last_ddl_time \r\nFROM sys.all_objects o, (SELECT log_table FROM sys.all_mview_logs WHERE log_owner = '{0}' AND log_table = '{1}') l \r\nWHERE l.LOG_table IS NOT NULL AND o.object_type = 'TABLE' AND o.owner = '{0}' AND o.object_name = '{1}'";
		public const string CheckUniqueMaterializedViewLog8 = "SELECT o.object_name, o.last_ddl_time \r\nFROM sys.all_objects o, (SELECT log_table FROM sys.all_snapshot_logs WHERE log_owner = '{0}' AND log_table = '{1}') l \r\nWHERE l.log_table IS NOT NULL AND o.object_type = 'TABLE' AND o.owner = '{0}' AND o.object_name = '{1}'";

		/// <summary>
		/// Finds every object of owner slot 0 whose upper-cased name starts with slot 1, so the
		/// prefix must be upper case.
		/// </summary>
		public const string CheckDefaultName = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND\r\n UPPER(o.object_name) LIKE '{1}%'";

		/// <summary>
		/// Adds XML schema URLs that start with the same prefix, so names taken by schemas are
		/// found as well.
		/// </summary>
		public const string CheckDefaultName10 = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND\r\n UPPER(o.object_name) LIKE '{1}%' UNION SELECT a.schema_url \r\nFROM sys.all_xml_schemas a \r\nWHERE a.owner = '{0}' AND \r\nUPPER(a.schema_url) LIKE '{1}%'";

		/// <summary>
		/// SUBSTR from 0 to INSTR(DB_LINK, '.') - 1 keeps the part before the first dot; with no
		/// dot INSTR returns 0, the length becomes -1, SUBSTR gives NULL and DECODE falls back to
		/// the whole name. Example: DB_LINK1.EXAMPLE gives DB_LINK1, DB_LINK2 stays DB_LINK2.
		/// </summary>
		public const string CheckDefaultDbLinkName = "SELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part \r\n  FROM \r\n  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub \r\n    FROM sys.all_db_links \r\n  WHERE LOWER(db_link) like 'db_link%')";

		/// <summary>
		/// Gathers names of owner slot 0 starting with any of the listed lower-case prefixes,
		/// tested with LOWER so case does not matter, then UNION adds db link names trimmed at the
		/// first dot as in CheckDefaultDbLinkName.
		/// </summary>
		public const string CheckDefaultNames = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND \r\n( LOWER(o.object_name) LIKE 'function%' OR \r\nLOWER(o.object_name) LIKE 'user_type%' OR \r\nLOWER(o.object_name) LIKE 'package%' OR \r\nLOWER(o.object_name) LIKE 'procedure%' OR \r\nLOWER(o.object_name) LIKE 'sequence%' OR \r\nLOWER(o.object_name) LIKE 'synonym%' OR \r\nLOWER(o.object_name) LIKE 'table%' OR \r\nLOWER(o.object_name) LIKE 'trigger%' OR \r\nLOWER(o.object_name) LIKE 'view%' OR \r\nLOWER(o.object_name) LIKE 'cluster%' OR \r\nLOWER(o.object_name) LIKE 'materialized_view%' \r\n) GROUP BY object_name \r\nUNION \r\nSELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part \r\n  FROM \r\n  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub \r\n    FROM sys.all_db_links \r\n  WHERE LOWER(db_link) like 'db_link%')";

		/// <summary>
		/// Same as CheckDefaultNames plus XML schema URLs starting with xml_schema, sorted by the
		/// single result column.
		/// </summary>
		public const string CheckDefaultNamesXmlDb = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND \r\n( LOWER(o.object_name) LIKE 'function%' OR \r\nLOWER(o.object_name) LIKE 'user_type%' OR \r\nLOWER(o.object_name) LIKE 'package%' OR \r\nLOWER(o.object_name) LIKE 'procedure%' OR \r\nLOWER(o.object_name) LIKE 'sequence%' OR \r\nLOWER(o.object_name) LIKE 'synonym%' OR \r\nLOWER(o.object_name) LIKE 'table%' OR \r\nLOWER(o.object_name) LIKE 'trigger%' OR \r\nLOWER(o.object_name) LIKE 'view%' OR \r\nLOWER(o.object_name) LIKE 'cluster%' OR \r\nLOWER(o.object_name) LIKE 'materialized_view%' \r\n) GROUP BY object_name \r\nUNION \r\nSELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part \r\n  FROM \r\n  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub \r\n    FROM sys.all_db_links \r\n  WHERE LOWER(db_link) like 'db_link%') \r\nUNION SELECT a.schema_url \r\nFROM sys.all_xml_schemas a \r\nWHERE a.owner = '{0}' AND \r\nLOWER(a.schema_url) LIKE 'xml_schema%' \r\nGROUP BY schema_url \r\nORDER BY 1";

        /// <summary>
        /// Reads all of DBA_ROLLBACK_SEGS with no filter.
        /// </summary>
        public const string GetRollbackSegments = "SELECT * FROM SYS.DBA_ROLLBACK_SEGS";

		/// <summary>
		/// Trigger-only form of the name check above; the owner is slot 0.
		/// </summary>
		public const string CheckDefaultNameTrigger = "SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND LOWER(o.object_name) LIKE 'trigger%'";

		/// <summary>
		/// Slot 0 is the table name; the column list defines 23 columns, with id as the thirteenth.
		/// </summary>
		public const string CreatePlanTable = "create table {0} (statement_id \tvarchar2(30), timestamp date, \r\nremarks varchar2(80), operation varchar2(30), options varchar2(30), \r\nobject_node\tvarchar2(128), object_owner\tvarchar2(30), object_name\tvarchar2(30), \r\nobject_instance numeric, object_type varchar2(30), optimizer varchar2(255), \r\nsearch_columns number, id\tnumeric, parent_id\tnumeric, position\tnumeric, \r\ncost\tnumeric, cardinality numeric, bytes\tnumeric, other_tag varchar2(255), \r\npartition_start varchar2(255), partition_stop  varchar2(255), partition_id numeric, other long)";
		/// <summary>
		/// Slot 0 is a column condition, slot 1 a count: a table qualifies when the number of its
		/// columns matching slot 0 equals slot 1. Example: conditions for all 23 CreatePlanTable
		/// columns joined with OR and a count of 23 return only tables having every column at its
		/// position.
		/// </summary>
		public const string GetPlanTables = "SELECT DISTINCT table_name FROM sys.user_tab_columns t WHERE {0} \r\nGROUP BY t.table_name HAVING count(t.table_name) = {1} ORDER BY t.table_name";
		public const string GetConnectedUserPlanTables = "SELECT DISTINCT table_name FROM sys.all_tab_columns t WHERE owner = '{0}' AND ({1}) \r\nGROUP BY t.table_name HAVING count(t.table_name) = {2} ORDER BY t.table_name";
		/// <summary>
		/// Formatting with ID and 13 yields column_name = 'ID' AND column_id = 13, which matches
		/// the id column of CreatePlanTable.
		/// </summary>
		public const string GetPlanTablesCondition = "column_name = '{0}' AND column_id = {1}";

		/// <summary>
		/// Slot 0 is the object kind and slot 1 the name, for example PROCEDURE and APP.P1 giving
		/// ALTER PROCEDURE APP.P1 COMPILE; public synonyms use PublicSynonymCompile, whose form has
		/// PUBLIC before SYNONYM and no owner.
		/// </summary>
		public const string ObjectCompile = "ALTER {0} {1} COMPILE";
		public const string PublicSynonymCompile = "ALTER PUBLIC SYNONYM {0} COMPILE";
		public const string ObjectCompileDebug = "ALTER {0} {1} COMPILE DEBUG";

		/// <summary>
		/// Queries dual through the link in slot 0, so the statement succeeds only when the link
		/// can be used; a failing link raises an error instead of returning a count.
		/// </summary>
		public const string CheckDbLinkValid = "SELECT COUNT(*) FROM \"PUBLIC\".dual@{0}";

		public static readonly string GetCurrentUser = "SELECT user FROM \"PUBLIC\".dual";

		/// <summary>
		/// A one-row query used to check that the session responds.
		/// </summary>
		public static readonly string PingConnection = "SELECT 1 FROM \"PUBLIC\".dual";

		/// <summary>
		/// Each type as one owner.name string, sorted.
		/// </summary>
		public const string GetOwnerAndTypename = "SELECT owner||'.'|| type_name FROM sys.all_types ORDER BY 1";

		public const string GetTypesByOwner = "SELECT type_name FROM sys.all_types WHERE owner = :usr ORDER BY 1";

        /// <summary>
        /// The grantee filter follows the same NULL-test-and-list pattern as the metadata queries,
        /// in slots 0 and 1.
        /// </summary>
        public const string SystemPrivileges = "SELECT * FROM dba_sys_privs WHERE '{0}' IS NULL OR grantee IN ({1}) ORDER BY grantee";

        public const string RolePrivileges = "SELECT * FROM dba_role_privs WHERE '{0}' IS NULL OR grantee IN ({1}) ORDER BY grantee";

        public const string UserTablespaceQuotas = "SELECT * FROM dba_ts_quotas WHERE '{0}' IS NULL OR username IN ({1}) ORDER BY username";

        /// <summary>
        /// Combines table privileges, tagged OBJECT, with column privileges, tagged COLUMN; column
        /// rows are always kept, while object rows are kept only when table_name is the name of an
        /// object of one of the listed types. The grantee filter in slots 0 and 1 applies to both.
        /// </summary>
        public const string ObjectPrivileges = "SELECT * FROM (\r\nSELECT 'OBJECT' as PRIVILEGE_TYPE, grantee, owner, table_name, null as COLUMN_NAME, privilege, grantable \r\nFROM dba_tab_privs \r\nUNION ALL \r\nSELECT 'COLUMN' as PRIVILEGE_TYPE, grantee, owner, table_name, column_name as COLUMN_NAME, privilege, grantable \r\nFROM dba_col_privs \r\n) \r\nWHERE (privilege_type = 'COLUMN' OR table_name IN \r\n(SELECT object_name FROM DBA_OBJECTS \r\nWHERE object_type IN ('TABLE', 'VIEW', 'PACKAGE', 'FUNCTION', 'PROCEDURE', 'TYPE', 'SEQUENCE', 'SYNONYM', 'MATERIALIZED VIEW'))) \r\nAND ('{0}' IS NULL OR grantee IN ({1})) \r\nORDER BY grantee";

        /// <summary>
        /// Adds a synthetic PUBLIC row through UNION so PUBLIC appears among users, passing the
        /// same filter by testing 'PUBLIC' IN the list; its blank columns must match the six
        /// columns of the first arm.
        /// </summary>
        public const string AllOracleUsers7 = "SELECT username, password, default_tablespace, temporary_tablespace, profile, TO_CHAR(created) AS created FROM dba_users \r\nWHERE '{0}' IS NULL OR username IN ({1}) \r\nUNION \r\nSELECT 'PUBLIC' AS username, '' AS password, '' AS default_tablespace, '' AS temporary_tablespace, '' AS profile, '' AS created FROM \"PUBLIC\".dual \r\nWHERE '{0}' IS NULL OR 'PUBLIC' IN ({1}) ORDER BY username";

		public const string GetOracleUser7 = "SELECT username, password, default_tablespace, temporary_tablespace, profile, TO_CHAR(created) AS created FROM DBA_USERS WHERE username = '{0}'";

		/// <summary>
		/// Same shape with eight columns, adding account_status and external_name on both arms.
		/// </summary>
		public const string AllOracleUsers = "SELECT username, password, account_status, default_tablespace, temporary_tablespace, profile, external_name, TO_CHAR(created) AS created FROM dba_users \r\nWHERE '{0}' IS NULL OR username IN ({1}) \r\nUNION \r\nSELECT 'PUBLIC' AS username, '' AS password, '' AS account_status, '' AS default_tablespace, '' AS temporary_tablespace, '' AS profile, '' AS external_name, '' AS created FROM \"PUBLIC\".dual \r\nWHERE '{0}' IS NULL OR 'PUBLIC' IN ({1}) ORDER BY username";

		public const string GetOracleUser = "SELECT username, password, account_status, default_tablespace, temporary_tablespace, profile, external_name, TO_CHAR(created) AS created FROM DBA_USERS WHERE username = '{0}'";

		/// <summary>
		/// Returns the name when the account exists and nothing otherwise.
		/// </summary>
		public const string CheckUniqueOracleUser = "SELECT username FROM DBA_USERS WHERE username = '{0}'";

		public const string AllOracleRoles = "SELECT * FROM dba_roles WHERE '{0}' IS NULL OR role IN ({1}) ORDER BY role";

		public const string GetOracleRole = "SELECT * FROM dba_roles WHERE role = '{0}'";

		/// <summary>
		/// Returns the role name when it exists and nothing otherwise.
		/// </summary>
		public const string CheckUniqueOracleRole = "SELECT role FROM dba_roles WHERE role = '{0}'";

		/// <summary>
		/// Lists the session's own privileges, dropping the listed names.
		/// </summary>
		public const string AllOraclePrivileges = "SELECT privilege FROM session_privs \r\nWHERE privilege NOT IN (\r\n'DEBUG CONNECT ANY', \r\n'DEBUG CONNECT USER', \r\n'READUP', \r\n'READUP DBHIGH', \r\n'WRITEUP', \r\n'WRITEUP DBHIGH', \r\n'WRITEDOWN', \r\n'WRITEDOWN DBLOW') ORDER BY privilege";

		public const string AllOracleTablespaces = "SELECT tablespace_name FROM dba_tablespaces ORDER BY tablespace_name";

		/// <summary>
		/// dba_profiles holds one row per resource limit, so a profile spans several rows in these
		/// results.
		/// </summary>
		public const string AllOracleProfiles = "SELECT * FROM dba_profiles WHERE '{0}' IS NULL OR profile IN ({1}) ORDER BY profile";

		public const string GetOracleProfile = "SELECT * FROM dba_profiles WHERE profile = '{0}'";

		/// <summary>
		/// GROUP BY folds the profile's many limit rows into one, so an existing profile gives one
		/// row.
		/// </summary>
		public const string CheckUniqueOracleProfile = "SELECT profile FROM dba_profiles WHERE profile = '{0}' GROUP BY profile";

		/// <summary>
		/// These user statements end with a semicolon; slot 0 is the user, and slot 1 of the EXCEPT
		/// form the role list.
		/// </summary>
		public const string DefaultRoleAll = "ALTER USER {0} DEFAULT ROLE ALL;";
		public const string DefaultRoleAllExcept = "ALTER USER {0} DEFAULT ROLE ALL EXCEPT {1};";
		public const string DefaultRoleNone = "ALTER USER {0} DEFAULT ROLE NONE;";
		
		/// <summary>
		/// Slot 0 is the privilege or role and slot 1 the grantee; the admin form appends WITH
		/// ADMIN OPTION.
		/// </summary>
		public const string GrantPrivilege = "GRANT {0} TO {1};";
		public const string GrantPrivilegeAdmin = "GRANT {0} TO {1} WITH ADMIN OPTION;";

		public const string RevokePrivilege = "REVOKE {0} FROM {1};";

		/// <summary>
		/// Slots are privilege 0, owner 1, object 2 and grantee 3, with owner and object joined by
		/// a dot.
		/// </summary>
		public const string GrantObjectPrivilege = "GRANT {0} ON {1}.{2} TO {3};";
		public const string GrantObjectPrivilegeGrant = "GRANT {0} ON {1}.{2} TO {3} WITH GRANT OPTION;";

		/// <summary>
		/// Slot 4, the column list, sits inside the parentheses after the privilege, ahead of the
		/// lower slots in the text.
		/// </summary>
		public const string GrantColumnPrivilege = "GRANT {0} ({4}) ON {1}.{2} TO {3};";
		public const string GrantColumnPrivilegeGrant = "GRANT {0} ({4}) ON {1}.{2} TO {3} WITH GRANT OPTION;";

		public const string RevokeObjectPrivilege = "REVOKE {0} ON {1}.{2} FROM {3};";

		/// <summary>
		/// admin_option takes slot 2 unquoted, so it must be a PL/SQL boolean expression such as
		/// TRUE or FALSE, while the privilege and grantee are quoted.
		/// </summary>
		public const string GrantResourcePrivilege = "BEGIN DBMS_RESOURCE_MANAGER_PRIVS.GRANT_SYSTEM_PRIVILEGE(privilege_name=>'{0}', grantee_name=>'{1}', admin_option=>{2}); END;";

		public const string RevokeResourcePrivilege = "BEGIN DBMS_RESOURCE_MANAGER_PRIVS.REVOKE_SYSTEM_PRIVILEGE(privilege_name=>'{0}', revokee_name=>'{1}'); END;";

		/// <summary>
		/// These queue blocks commit inside the block after the call; slot 2 is an unquoted
		/// boolean.
		/// </summary>
		public const string GrantQueuePrivilege = "BEGIN DBMS_AQADM.GRANT_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}', admin_option=>{2}); COMMIT; END;";
		public const string RevokeQueuePrivilege = "BEGIN DBMS_AQADM.REVOKE_SYSTEM_PRIVILEGE(privilege=>'{0}', grantee=>'{1}'); COMMIT; END;";

		/// <summary>
		/// The privilege in slot 0 is unquoted, so it must be a PL/SQL expression rather than a
		/// bare word; GRANT_OPTION takes slot 2, also unquoted.
		/// </summary>
		public const string GrantRulePrivilege = "BEGIN SYS.DBMS_RULE_ADM.GRANT_SYSTEM_PRIVILEGE(privilege => {0}, GRANTEE => '{1}', GRANT_OPTION => {2}); END;";
		public const string RevokeRulePrivilege = "BEGIN SYS.DBMS_RULE_ADM.REVOKE_SYSTEM_PRIVILEGE(privilege => {0}, REVOKEE => '{1}'); END;";

		/// <summary>
		/// queue_name is built as owner slot 1, a dot, and queue slot 2; slot 4 is the unquoted
		/// grant option.
		/// </summary>
		public const string GrantObjectQueuePrivilege = "BEGIN DBMS_AQADM.GRANT_QUEUE_PRIVILEGE(privilege=>'{0}', queue_name=>'{1}.{2}', grantee=>'{3}', grant_option=>{4}); COMMIT; END;";
		public const string RevokeObjecteQueuePrivilege = "BEGIN DBMS_AQADM.REVOKE_QUEUE_PRIVILEGE(privilege=>'{0}', queue_name=>'{1}.{2}', grantee=>'{3}'); COMMIT; END;";

        /// <summary>
        /// Quota clause fragments: slot 0 is always the tablespace, and SetQuotaValue takes the
        /// amount in slot 1, after the tablespace in argument order.
        /// </summary>
        public const string SetQuotaUnlimited = "QUOTA UNLIMITED ON {0}";
        public const string SetQuotaNone = "QUOTA 0 ON {0}";
        public const string SetQuotaValue = "QUOTA {1} ON {0}";
        
		public const string CreateUser = "CREATE USER {0}";
		public const string AlterUser = "ALTER USER {0}";

		public const string CreateRole = "CREATE ROLE {0}";
		public const string AlterRole = "ALTER ROLE {0}";

		public const string CreateProfile = "CREATE PROFILE {0}";
		public const string AlterProfile = "ALTER PROFILE {0}";

		/// <summary>
		/// Profile limit clause lines: the tab prefixes indent each limit one level under LIMIT,
		/// and slot 0 is the limit value.
		/// </summary>
		public const string AlterProfileLimit = "\tLIMIT";
		public const string AlterProfileCpuPerSession = "\t\tCPU_PER_SESSION {0}";
		public const string AlterProfileCpuPerCall = "\t\tCPU_PER_CALL {0}";
		public const string AlterProfileConnectTime = "\t\tCONNECT_TIME {0}";
		public const string AlterProfileIdleTime = "\t\tIDLE_TIME {0}";
		public const string AlterProfileSessionsPerUser = "\t\tSESSIONS_PER_USER {0}";
		public const string AlterProfileLogicalReadsPerSession = "\t\tLOGICAL_READS_PER_SESSION {0}";
		public const string AlterProfileLogicalReadsPerCall = "\t\tLOGICAL_READS_PER_CALL {0}";
		public const string AlterProfilePrivateSga = "\t\tPRIVATE_SGA {0}";
		public const string AlterProfileCompositeLimit = "\t\tCOMPOSITE_LIMIT {0}";
		public const string AlterProfilePasswordLifeTime = "\t\tPASSWORD_LIFE_TIME {0}";
		public const string AlterProfilePasswordGraceTime = "\t\tPASSWORD_GRACE_TIME {0}";
		public const string AlterProfilePasswordReuseMax = "\t\tPASSWORD_REUSE_MAX {0}";
		public const string AlterProfilePasswordReuseTime = "\t\tPASSWORD_REUSE_TIME {0}";
		public const string AlterProfilePasswordVerifyFunction = "\t\tPASSWORD_VERIFY_FUNCTION {0}";
		public const string AlterProfileFailedLoginAttempts = "\t\tFAILED_LOGIN_ATTEMPTS {0}";
		public const string AlterProfilePasswordLockTime = "\t\tPASSWORD_LOCK_TIME {0}";

		/// <summary>
		/// Lists sessions that have a user name, with sid and serial#, which identify a session for
		/// KillSession and DisconnectSession.
		/// </summary>
		public const string Sessions = "SELECT username, sid, serial#, status, osuser, machine, \r\nprogram, schemaname, sql_address, sql_hash_value, logon_time \r\nFROM v$session \r\nWHERE username IS NOT NULL";
		public const string SessionsFull = "SELECT * FROM v$session";

		/// <summary>
		/// For the sid in slot 0, each session's current statement is tagged CURRENT, or, when
		/// sql_hash_value is 0, the previous one is tagged LAST; open cursors follow tagged CURSOR.
		/// order_column 0 versus 1 puts session statements before cursors, RTRIM strips trailing
		/// NUL characters from cursor text, and EXISTS keeps only hashes still present in v$sql.
		/// </summary>
		public const string SessionSqlStatements = "SELECT statement_type, hash_value, sql_text FROM (\r\nSELECT distinct s.hash_value, s.statement_type, SUBSTR(q.sql_text, 1, 60) AS sql_text, sid, 0 AS order_column FROM \r\n(SELECT sid, DECODE(sql_hash_value, 0, prev_hash_value, sql_hash_value) AS hash_value, DECODE(sql_hash_value, 0, 'LAST', 'CURRENT') AS statement_type FROM v$session \r\nWHERE sql_hash_value <> 0 OR prev_hash_value <> 0) s, \r\nv$sql q \r\nWHERE s.hash_value=q.hash_value \r\nUNION ALL \r\nSELECT distinct hash_value AS hash_value, 'CURSOR' AS statement_type, RTRIM(sql_text, '\0') AS sql_text, sid, 1 AS order_column FROM v$open_cursor\r\n) statements WHERE sid={0} AND EXISTS (SELECT hash_value FROM v$sql \r\nWHERE hash_value=statements.hash_value) ORDER by order_column";

		/// <summary>
		/// Returns text pieces for the hash values listed in slot 0, ordered by hash then piece so
		/// concatenation rebuilds each statement; the 7 form also groups to fold duplicate rows.
		/// </summary>
		public const string SessionSqlPieces = "SELECT hash_value, sql_text AS piece_sql_text, piece FROM \r\nv$sqltext_with_newlines \r\nWHERE hash_value IN ({0}) \r\nORDER BY hash_value, piece";
        public const string SessionSqlPieces7 = "SELECT hash_value, sql_text AS piece_sql_text, piece FROM \r\nv$sqltext_with_newlines \r\nWHERE hash_value IN ({0}) \r\nGROUP BY hash_value, sql_text, piece ORDER BY hash_value, piece";

		/// <summary>
		/// Each bit of class adds a label with a trailing comma and space, and RTRIM with ', '
		/// strips the last one. Example: class 9 is 1 plus 8, giving 'User, Cache, ' and then
		/// 'User, Cache'. Slot 0 is the sid.
		/// </summary>
		public const string SessionStatistics = "SELECT RTRIM(\r\nCONCAT(DECODE(BITAND(names.class, 1), 1, 'User, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 2), 2, 'Redo, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 4), 4, 'Enqueue, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 8), 8, 'Cache, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 16), 16, 'OS, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 32), 32, 'Real Application Clusters, ', ''),\r\nCONCAT(DECODE(BITAND(names.class, 64), 64, 'SQL, ', ''),\r\nDECODE(BITAND(names.class, 128), 128, 'Debug, ', '')))))))), ', ') AS class_name,\r\nnames.name AS stat_name, stats.value \r\nFROM v$sesstat stats, v$statname names \r\nWHERE stats.sid = {0} \r\nAND names.statistic# = stats.statistic# \r\nORDER BY stats.statistic#";

		/// <summary>
		/// Slots 0 and 1 are the sid and serial# of the session, placed inside one quoted string as
		/// the statement requires.
		/// </summary>
		public const string KillSession = "ALTER SYSTEM KILL SESSION '{0}, {1}'";
		public const string DisconnectSession = "ALTER SYSTEM DISCONNECT SESSION '{0}, {1}' POST_TRANSACTION";
		/// <summary>
		/// All three arguments are unquoted; slot 0 and slot 1 identify the session and slot 2 is a
		/// boolean expression.
		/// </summary>
		public const string SetSqlTraceSession = "BEGIN SYS.DBMS_SYSTEM.SET_SQL_TRACE_IN_SESSION({0}, {1}, {2}); END;";

		/// <summary>
		/// Slot 0 is a complete condition for all_objects, with rows ordered by owner, type, then
		/// name.
		/// </summary>
		public const string GetMainObjects = "SELECT owner, object_name, object_type FROM sys.all_objects \r\nWHERE {0} Order by 1, 3, 2";
		/// <summary>
		/// Slot 0 is inserted before typecode = 'OBJECT', so any condition placed there must end
		/// with a connective such as AND.
		/// </summary>
		public const string GetObjectTypes = "SELECT owner, type_name, typecode FROM sys.all_types \r\nWHERE {0} typecode = 'OBJECT' Order by 1, 3, 2";
		/// <summary>
		/// The template has no WHERE of its own, so slot 0 carries any WHERE clause; DECODE renames
		/// TABLE collections to TABLE TYPE.
		/// </summary>
		public const string GetTableAndArrayTypes = "SELECT owner, type_name, DECODE(coll_type, 'TABLE', 'TABLE TYPE', coll_type) as table_item\r\nFROM sys.all_coll_types {0} Order by 1, 3, 2";
		/// <summary>
		/// Lists package members and then MINUS removes those having a null argument_name at
		/// position 0, the function return row, so what remains are procedures; slot 0 filters
		/// packages, slot 1 argument rows, and slot 2 follows position = 0, so it must start with
		/// AND.
		/// </summary>
		public const string GetPackageProceduresFind = "SELECT a.owner, a.package_name, a.object_name, 'PACKAGE PROCEDURE' as object_type \r\nFROM sys.all_arguments a, \r\n(SELECT object_name FROM sys.all_objects \r\nWHERE {0} object_type = 'PACKAGE') b \r\nWHERE {1} a.package_name = b.object_name \r\nMINUS SELECT a.owner, a.package_name, a.object_name, 'PACKAGE PROCEDURE' as object_type \r\nFROM sys.all_arguments a \r\nWHERE argument_name IS NULL AND position = 0 {2} \r\nOrder by 1, 2, 3";
		/// <summary>
		/// Keeps only members having that return row, so these are functions; slot 0 appears twice,
		/// so its condition must be valid both in the all_objects subquery and in the outer query.
		/// </summary>
		public const string GetPackageFunctionsFind = "SELECT DISTINCT a.owner, a.package_name, a.object_name, 'PACKAGE FUNCTION' as object_type \r\nFROM sys.all_arguments a, \r\n(SELECT object_name FROM sys.all_objects \r\n WHERE {0} object_type = 'PACKAGE') b \r\nWHERE {0} a.package_name = b.object_name AND (argument_name IS NULL AND position = 0) \r\nOrder by 1, 2, 3";
		/// <summary>
		/// Slot 0 is the source view name and slot 1 its WHERE clause; the 8 form below reads
		/// all_snapshots and takes only the clause.
		/// </summary>
		public const string GetMViewLogFind = "SELECT log_owner, log_table, 'MATERIALIZED VIEW LOG' FROM {0} {1} \r\nOrder by 1, 2";
		public const string GetMViewFind8 = "SELECT owner, name, 'MATERIALIZED VIEW' FROM sys.all_snapshots {0} \r\nOrder by 1, 2";
		public const string GetIndexFind = "SELECT owner, table_name, index_name, 'INDEX' FROM sys.all_indexes {0} \r\nOrder by 1, 2, 3";
		/// <summary>
		/// Drops O and V constraints; slot 0 follows the WHERE tests, so it must start with AND.
		/// </summary>
		public const string GetConstraintFind = "SELECT owner, table_name, constraint_name, constraint_type FROM sys.all_constraints \r\nWHERE constraint_type not IN ('O', 'V') {0} Order by 1, 4, 2, 3";
		public const string GetColumnFind = "SELECT owner, table_name, column_name, 'column' FROM sys.all_tab_columns \r\n{0} ORDER BY 1, 2, 3";

		/// <summary>
		/// Pairs source lines with type names and their collection kinds from the slot 0 subquery,
		/// leaving slot 1 to supply the whole outer WHERE, including whatever ties s and t
		/// together; the GROUP BY on the source columns and coll_type folds repeated rows.
		/// </summary>
		public const string FindInSourcesFind = "SELECT s.*, t.coll_type FROM \r\nsys.all_source s, \r\n(SELECT a.type_name, c.coll_type \r\n FROM sys.all_types a, sys.all_coll_types  c \r\n WHERE {0} c.type_name = a.type_name) t \r\n WHERE {1} \r\n GROUP BY s.owner, s.type, t.coll_type, s.name, s.line, s.text";

		/// <summary>
		/// Returns the object_id for name 0, owner 1 and type 2.
		/// </summary>
		public const string GetObjectId = "SELECT object_id FROM all_objects WHERE object_name = '{0}' AND owner = '{1}' AND object_type = '{2}'";

		/// <summary>
		/// Lists the objects that object slot 0 refers to. The ORDER BY drops the owner prefix when
		/// owner plus a dot equals slot 1: with APP. in slot 1, APP.ORDERS sorts as ORDERS while
		/// OTHER.X keeps its prefix.
		/// </summary>
		public const string GetDependencies = "SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT * FROM public_dependency WHERE object_id = {0}) pd, \r\n     all_objects ao WHERE pd.referenced_object_id = ao.object_id ORDER BY \r\nCONCAT(decode(concat(ao.owner,'.'), '{1}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";

		public const string ResolveTypes = "SELECT coll_type, owner, type_name FROM all_coll_types WHERE CONCAT(owner, CONCAT('.',type_name)) IN ({0})";

		/// <summary>
		/// Lists objects that refer to object slot 0, which is quoted here though GetDependencies
		/// leaves it bare; slot 1 is the same owner-and-dot sort prefix.
		/// </summary>
		public const string GetDependents = "SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT * FROM public_dependency WHERE referenced_object_id = '{0}') pd, \r\n     all_objects ao WHERE pd.object_id = ao.object_id ORDER BY \r\nCONCAT(DECODE(CONCAT(ao.owner,'.'), '{1}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";

		/// <summary>
		/// Returns the tables stored in cluster slot 0 of owner slot 1, with slot 2 as the
		/// owner-and-dot sort prefix; the 7 form has no cluster_owner test and shifts the prefix to
		/// slot 1.
		/// </summary>
		public const string ClusterDependents = "SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT owner, table_name \r\n      FROM all_tables \r\n      WHERE cluster_owner = '{1}' AND cluster_name = '{0}') t, \r\n     all_objects ao \r\nWHERE ao.owner = t.owner AND ao.object_name = t.table_name \r\nORDER BY CONCAT(DECODE(CONCAT(ao.owner,'.'), '{2}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";
		public const string ClusterDependents7 = "SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT owner, table_name \r\n      FROM all_tables \r\n      WHERE cluster_name = '{0}') t, \r\n     all_objects ao \r\nWHERE ao.owner = t.owner AND ao.object_name = t.table_name \r\nORDER BY CONCAT(DECODE(CONCAT(ao.owner,'.'), '{1}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";

		/// <summary>
		/// UNION of tables whose foreign keys reference constraints on table 0 of owner 1 and
		/// objects depending on object id 2; slot 3 is the sort prefix. UNION removes rows found by
		/// both routes.
		/// </summary>
		public const string GetTableDependents = "SELECT * FROM (\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT constraint_name, owner FROM all_cons_columns WHERE table_name = '{0}' AND owner = '{1}') cc,\r\n    all_constraints ac, all_objects ao \r\n  WHERE ac.r_constraint_name = cc.constraint_name AND ac.r_owner = cc.owner AND\r\n      ao.object_name = ac.table_name AND ao.owner(+) = ac.owner\r\nUNION\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT * FROM public_dependency WHERE referenced_object_id = {2}) pd,\r\n       all_objects ao \r\n  WHERE pd.object_id = ao.object_id\r\n)\r\nORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)";

		/// <summary>
		/// UNION of three sources for table 0 of owner 1: parent tables of its R constraints,
		/// objects that object id 2 depends on, and its cluster as a synthetic row with object_id
		/// -1, null dates and status N/A. Slot 3 is the sort prefix.
		/// </summary>
		public const string TableDependencies = "SELECT * FROM (\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT owner, constraint_name, r_owner, r_constraint_name \r\n        FROM all_constraints \r\n        WHERE Owner = '{1}' AND table_name = '{0}' AND constraint_type = 'R') ac,\r\n       all_objects ao, all_cons_columns rc \r\n  WHERE rc.constraint_name = ac.r_constraint_name AND rc.owner = ac.r_owner\r\n    AND object_name = rc.table_name AND ao.owner = rc.owner\r\n  UNION\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT * FROM public_dependency WHERE object_id = {2}) pd,\r\n       all_objects ao \r\n  WHERE pd.referenced_object_id = ao.object_id\r\n  UNION\r\n  SELECT cluster_owner as owner, cluster_name as object_name, -1 as object_id, 'CLUSTER' as object_type, TO_DATE(NULL) as created, TO_DATE(NULL) as last_ddl_time, 'N/A' as status \r\n  FROM all_tables \r\n  WHERE table_name = '{0}' AND owner = '{1}' AND cluster_name IS NOT NULL\r\n)\r\nORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)";
		/// <summary>
		/// Same as TableDependencies except that the cluster row's owner is slot 1, the table's
		/// owner, rather than cluster_owner.
		/// </summary>
		public const string TableDependencies7 = "SELECT * FROM (\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT owner, constraint_name, r_owner, r_constraint_name \r\n        FROM all_constraints \r\n        WHERE Owner = '{1}' AND table_name = '{0}' AND constraint_type = 'R') ac,\r\n       all_objects ao, all_cons_columns rc \r\n  WHERE rc.constraint_name = ac.r_constraint_name AND rc.owner = ac.r_owner\r\n    AND object_name = rc.table_name AND ao.owner = rc.owner\r\n  UNION\r\n  SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\n  FROM (SELECT * FROM public_dependency WHERE object_id = {2}) pd,\r\n       all_objects ao \r\n  WHERE pd.referenced_object_id = ao.object_id\r\n  UNION\r\n  SELECT '{1}' as owner, cluster_name as object_name, -1 as object_id, 'CLUSTER' as object_type, TO_DATE(NULL) as created, TO_DATE(NULL) as last_ddl_time, 'N/A' as status \r\n  FROM all_tables \r\n  WHERE table_name = '{0}' AND owner = '{1}' AND cluster_name IS NOT NULL\r\n)\r\nORDER BY CONCAT(DECODE(CONCAT(owner,'.'), '{3}', NULL, CONCAT(owner,'.')), object_name)";

		/// <summary>
		/// Walks public_dependency downward from object id slot 0 and compiles each dependent with
		/// EXECUTE IMMEDIATE in ascending level, nearest first; slot 1 adds owner tests such as
		/// DependenciesCompilationFilter. A package body becomes ALTER PACKAGE "APP"."PKG" compile
		/// BODY. The error bound to security_error stores ids downward from :ids(9999), other
		/// errors upward from :ids(1), and the final binds report both counts and the total
		/// attempted. Valid TYPE objects and DUAL are skipped.
		/// </summary>
		public const string CompileDependents = "DECLARE \r\n  n int := 0; \r\n  no_privs int := 0; \r\n  objects_count int := 0; \r\n  security_error EXCEPTION; \r\n  pub_syn boolean := false; \r\n  PRAGMA EXCEPTION_INIT(security_error, -01031); \r\nBEGIN \r\n  FOR r IN \r\n    (SELECT c.lvl, B.OBJECT_ID, b.owner, b.object_type, b.object_name, b.status, \r\n            replace(b.object_type,' ','_') type_link \r\n     FROM sys.all_objects b, \r\n       (SELECT DISTINCT level lvl, object_id \r\n        FROM public_dependency \r\n        START WITH referenced_object_id = {0} \r\n        CONNECT BY PRIOR object_id = referenced_object_id) c \r\n        WHERE b.object_id = c.object_id AND b.object_name <> 'DUAL' {1} \r\n          AND b.object_type IN ('PACKAGE','PACKAGE BODY','PROCEDURE','FUNCTION', \r\n                                'TYPE','TYPE BODY','VIEW','MATERIALIZED VIEW', \r\n                                'SYNONYM','TRIGGER') \r\n          AND NOT (b.object_type = 'TYPE' AND b.status = 'VALID') \r\n        ORDER BY lvl) \r\n  LOOP \r\n  BEGIN \r\n  objects_count := objects_count + 1; \r\n  :error_count := 0; \r\n  pub_syn := r.object_type = 'SYNONYM' AND r.owner = 'PUBLIC'; \r\n  EXECUTE IMMEDIATE 'alter '|| \r\n    CASE \r\n      WHEN r.object_type='PACKAGE BODY' THEN 'PACKAGE' \r\n      WHEN r.object_type='TYPE BODY' THEN 'TYPE' \r\n      WHEN pub_syn THEN 'PUBLIC SYNONYM' \r\n      else r.object_type \r\n    END \r\n    || CASE WHEN not pub_syn THEN ' \"' || r.owner ||'\".' \r\n       ELSE NULL \r\n       END \r\n    || '\"'||r.object_name||'\" compile ' \r\n    || CASE WHEN r.object_type='PACKAGE BODY' OR r.object_type='TYPE BODY' THEN 'BODY' \r\n         ELSE NULL \r\n       END; \r\n    EXCEPTION \r\n      WHEN security_error THEN \r\n        no_privs := no_privs + 1; \r\n        :ids(10000 - no_privs) := r.object_id; \r\n      WHEN OTHERS THEN \r\n        n := n+1; \r\n        :ids(n) := r.object_id; \r\n    END; \r\n  END LOOP; \r\n  :error_count := n; \r\n  :security_errors := no_privs; \r\n  :object_count := objects_count; \r\nEND; \r\n";
		/// <summary>
		/// Mirrors CompileDependents but walks upward to the objects slot 0 depends on and compiles
		/// them in descending level, deepest first, so referenced objects compile before those that
		/// use them.
		/// </summary>
		public const string CompileDependencies = "DECLARE \r\n  n int := 0; \r\n  no_privs int := 0; \r\n  objects_count int := 0; \r\n  security_error EXCEPTION; \r\n  pub_syn boolean := false; \r\n  PRAGMA EXCEPTION_INIT(security_error, -01031); \r\nBEGIN \r\n  FOR r IN \r\n    (SELECT c.lvl, B.OBJECT_ID, b.owner, b.object_type, b.object_name, b.status, \r\n            replace(b.object_type,' ','_') type_link \r\n     FROM sys.all_objects b, \r\n       (SELECT DISTINCT level lvl, referenced_object_id \r\n        FROM public_dependency \r\n        START WITH object_id = {0} \r\n        CONNECT BY PRIOR referenced_object_id = object_id) c \r\n        WHERE b.object_id = c.referenced_object_id AND b.object_name <> 'DUAL' {1} \r\n          AND b.object_type IN ('PACKAGE','PACKAGE BODY','PROCEDURE','FUNCTION', \r\n                                'TYPE','TYPE BODY','VIEW','MATERIALIZED VIEW', \r\n                                'SYNONYM','TRIGGER') \r\n          AND NOT (b.object_type = 'TYPE' AND b.status = 'VALID') \r\n        ORDER BY lvl DESC) \r\n  LOOP \r\n  BEGIN \r\n  objects_count := objects_count + 1; \r\n  :error_count := 0; \r\n  pub_syn := r.object_type = 'SYNONYM' AND r.owner = 'PUBLIC'; \r\n  EXECUTE IMMEDIATE 'alter '|| \r\n    CASE \r\n      WHEN r.object_type='PACKAGE BODY' THEN 'PACKAGE' \r\n      WHEN r.object_type='TYPE BODY' THEN 'TYPE' \r\n      WHEN pub_syn THEN 'PUBLIC SYNONYM' \r\n      else r.object_type \r\n    END \r\n    || CASE WHEN not pub_syn THEN ' \"' || r.owner ||'\".' \r\n       ELSE NULL \r\n       END \r\n    || '\"' || r.object_name || '\" compile ' \r\n    || CASE WHEN r.object_type='PACKAGE BODY' OR r.object_type='TYPE BODY' THEN 'BODY' \r\n         ELSE NULL \r\n       END; \r\n    EXCEPTION \r\n      WHEN security_error THEN \r\n        no_privs := no_privs + 1; \r\n        :ids(10000 - no_privs) := r.object_id; \r\n      WHEN OTHERS THEN \r\n        n := n+1; \r\n        :ids(n) := r.object_id; \r\n    END; \r\n  END LOOP; \r\n  :error_count := n; \r\n  :security_errors := no_privs; \r\n  :object_count := objects_count; \r\nEND; \r\n";
		/// <summary>
		/// Appended as slot 1 of the compile blocks to leave SYS and SYSTEM objects out.
		/// </summary>
		public const string DependenciesCompilationFilter = "AND b.owner NOT IN ('SYS', 'SYSTEM')";

		/// <summary>
		/// Slot 0 is a comma-separated list of object ids.
		/// </summary>
		public const string GetDependencyIds = "SELECT * FROM public_dependency WHERE object_id IN ({0})";
		public const string GetObjectsById = "SELECT owner, object_name, object_type FROM all_objects WHERE object_id IN ({0})";
		/// <summary>
		/// Matches all_errors to the listed objects through a built TYPE:OWNER.NAME key, for
		/// example PACKAGE BODY:APP.PKG.
		/// </summary>
		public const string GetErrorsById = "SELECT * FROM all_errors WHERE CONCAT(CONCAT(CONCAT(type, ':'), CONCAT(owner, '.')),name) IN \r\n(SELECT CONCAT(CONCAT(CONCAT(object_type, ':'), CONCAT(owner, '.')),object_name) \r\nFROM all_objects WHERE object_id IN ({0}))";
		
		/// <summary>
		/// Slot 0 is OWNER.NAME, compared with owner and object_name joined by a dot, for the
		/// listed types only.
		/// </summary>
		public const string GetObjectTypeByFullName = "SELECT owner, object_name, object_type FROM sys.all_objects WHERE \r\nowner || '.' || object_name = '{0}' AND \r\nobject_type IN ('PROCEDURE', 'FUNCTION', 'PACKAGE BODY', 'TRIGGER', 'SYNONYM')";
		
		/// <summary>
		/// Wraps literal text slot 0 in TRANSLATE ... USING NCHAR_CS so it is converted to the
		/// national character set.
		/// </summary>
		public const string TranslateNchar = "TRANSLATE('{0}' USING NCHAR_CS)";
		public const string SetSessionParameter = "ALTER SESSION SET {0} = '{1}'";
		/// <summary>
		/// Ends with a space so a table name can be appended directly.
		/// </summary>
		public const string SelectCount = "SELECT COUNT(*) FROM ";
		/// <summary>
		/// Doubles single quotes in expression slot 0 using national-character literals; the next
		/// template does the same with plain literals.
		/// </summary>
		public const string PrepareNchar8 = "REPLACE({0}, TRANSLATE('''' USING NCHAR_CS), TRANSLATE('''''' USING NCHAR_CS))";
		/// <summary>
		/// In the SQL text '''' is one quote and '''''' two, so each quote in slot 0 is doubled:
		/// it's becomes it''s.
		/// </summary>
		public const string ReplaceCharQuate = "REPLACE({0}, '''', '''''')";
		/// <summary>
		/// Backslashes are doubled before ASCIISTR turns non-ASCII characters into backslash
		/// escapes, so an original backslash stays distinguishable from those escapes. Example: a\b
		/// becomes a\\b, and é becomes \00E9.
		/// </summary>
		public const string EscapeNchar = "ASCIISTR(REPLACE({0}, '\\', '\\\\'))";

		public const string Commit = "COMMIT";
		/// <summary>
		/// Slot 0 is the table and slot 1 the complete values list, inserted as given.
		/// </summary>
		public const string InsertInto = "INSERT INTO {0} VALUES ({1})";
		public static readonly string RenameObject = "RENAME {0} TO {1};";

		/// <summary>
		/// Below 92000 returns the 8 forms, which also accept UNDEFINED objects, else the newest;
		/// AllObjects and CurrentUser are mapped and any other value gets the Custom form. Example:
		/// (91000, AllObjects) returns MViewsAll8.
		/// </summary>
		public static string GetMViews(int serverVersionNumber, SchemaType schemaType)
		{
			if (serverVersionNumber < 92000)
			{
				if (schemaType == SchemaType.AllObjects)
					return MViewsAll8;
				if (schemaType == SchemaType.CurrentUser)
					return MViewsUser8;
				return MViewsCustom8;
			}
			if (schemaType == SchemaType.AllObjects)
				return MViewsAll;
			if (schemaType == SchemaType.CurrentUser)
				return MViewsUser;
			return MViewsCustom;
		}
		/// <summary>
		/// Below 92000 returns the forms over snapshot logs. Unlike GetMViews, the switch maps
		/// AllObjects and CustomUser and sends every other value, CurrentUser included, to the User
		/// form. Example: (92000, CustomUser) returns MViewLogCustomUser.
		/// </summary>
		public static string GetMViewLogs(int serverVersionNumber, SchemaType schemaType)
		{
			if (serverVersionNumber < 92000)
			{
				switch (schemaType)
				{
					case SchemaType.AllObjects: return MViewLogAll8;
					case SchemaType.CustomUser: return MViewLogCustomUser8;
					default: return MViewLogUser8;
				}
			}
			switch (schemaType)
			{
				case SchemaType.AllObjects: return MViewLogAll;
				case SchemaType.CustomUser: return MViewLogCustomUser;
				default: return MViewLogUser;
			}
		}
		/// <summary>
		/// Below 92000 the check reads all_snapshot_logs, otherwise all_mview_logs; both take owner
		/// then name.
		/// </summary>
		public static string CheckUniqueMViewLog(int serverVersionNumber)
		{
			if (serverVersionNumber < 92000)
				return CheckUniqueMaterializedViewLog8;
			return CheckUniqueMaterializedViewLog;
		}
		/// <summary>
		/// CurrentUser is handled first, so support is not consulted for it. For the other kinds
		/// any non-default connect mode selects the dba_ forms, and a null support selects the all_
		/// forms; AllObjects gets the All texts, every other value the Custom texts.
		/// </summary>
		public static string GetClusters(IDataConnectionSupport support, SchemaType schemaType)
		{
			if (schemaType == SchemaType.CurrentUser)
				return ClustersUser;

			// The cast unboxes the object returned by GetProperty, so that value must be a boxed
			// OracleConnectMode; only the enum's default value counts as not dba.
			bool isDba = support != null && (JallaRel.Oracle.OracleConnectMode)support.GetProperty("ConnectMode") != default(JallaRel.Oracle.OracleConnectMode);
			
			if (schemaType == SchemaType.AllObjects)
			{
				if (isDba) return ClustersDbaAll;
				return ClustersAll;
			}
			if (isDba) return ClustersDbaCustom;
			return ClustersCustom;
		}
    }
}
