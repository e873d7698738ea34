/*
 * Models one Oracle schema, treated as a database user, as a container of collections with one
 * collection per kind of object, and builds, runs and parses the catalog queries that fill them.
 * The constructor ties each DbObjectCollection to a private InternalCreateX method. That method
 * builds SQL with the matching GetXObjectsQuery, runs it through GetSchemaInfo, and passes the
 * reader to InternalCreateSchemaObjects under a group name such as Table. CreateSchemaObjects maps
 * the same group name to a CreateXFromReader loop, which turns each row into the instance cached
 * by the connection's DbObjectManager and appends it to the caller's list. Each query builder
 * picks its text from the SchemaType (current user, another user or all objects) and, for some
 * kinds, the connect mode. The schema named PUBLIC shows only synonyms and database links.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools;
using JallaRel.Oracle;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// The collections are built once in the constructor and returned unchanged by the properties,
	/// so every caller shares the same instances. Which of them is shown depends on CreateChildren
	/// and GetSchemaInfoGroups, both keyed on the name PUBLIC and on server version or features.
	/// </summary>
	public class OracleSchema : DbObject, IContainerObject
	{
		/// <summary>
		/// Passes an empty string as the second base argument, the slot the NewX factories below
		/// fill with this schema's Name, and sets ObjectType before any collection is built.
		/// </summary>
		public OracleSchema(string name, IDataConnectionSupport connectionSupport)
			: base(name, "", connectionSupport)
		{
			ObjectType = "Schema";

            // One comparer instance is shared by every collection that gets one. The user-types
            // collection is given null instead, and its delegate fills it with other collections
            // rather than database objects.
            IComparer comparer = new DbObjectFullNameComparer();
            // Each collection pairs a GlossaryRes title with the InternalCreateX method that fills
            // it. DbObjectTypeName is set to the same string that GetObjectsQuery and
            // CreateSchemaObjects use as a case label.
            lx = new DbObjectCollection(
				GlossaryRes.Tables, 
                new CreateObjectsDelegate(InternalCreateTables),
                comparer, true);
			lx.DbObjectTypeName = "Table";
			ly = new DbObjectCollection(
                GlossaryRes.Views, 
                new CreateObjectsDelegate(InternalCreateViews), 
				comparer, true);
			ly.DbObjectTypeName = "View";
			lz = new DbObjectCollection(
                GlossaryRes.Synonyms, 
                new CreateObjectsDelegate(InternalCreateSynonyms), 
				comparer, true);
			lz.DbObjectTypeName = "Synonym";
			ma = new DbObjectCollection(
                GlossaryRes.Sequences, 
                new CreateObjectsDelegate(InternalCreateSequences),
                comparer, true);
			ma.DbObjectTypeName = "Sequence";
			mb = new DbObjectCollection(
                GlossaryRes.Procedures, 
                new CreateObjectsDelegate(InternalCreateProcs),
                comparer, true);
			mb.DbObjectTypeName = "Procedure";
			mc = new DbObjectCollection(
                GlossaryRes.Functions, 
                new CreateObjectsDelegate(InternalCreateFunctions),
                comparer, true);
			mc.DbObjectTypeName = "Function";
			md = new DbObjectCollection(
                GlossaryRes.Packages, 
                new CreateObjectsDelegate(InternalCreatePackages),
                comparer, true);
			md.DbObjectTypeName = "Package";
			// me gets no DbObjectTypeName, and its delegate InternalCreateUserTypes runs no query.
			// It adds mf, mg and mh, so array, object and table types appear nested under it.
			me = new DbObjectCollection(
                GlossaryRes.UserTypes, 
                new CreateObjectsDelegate(InternalCreateUserTypes),
                null, true);
			mf = new DbObjectCollection(
                GlossaryRes.ArrayTypes, 
                new CreateObjectsDelegate(InternalCreateArrayTypes),
                comparer, true);
			mf.DbObjectTypeName = "Array Type";
			mg = new DbObjectCollection(
                GlossaryRes.ObjectTypes, 
                new CreateObjectsDelegate(InternalCreateObjectTypes),
                comparer, true);
			mg.DbObjectTypeName = "Object Type";
			mh = new DbObjectCollection(
                GlossaryRes.TableTypes,
                new CreateObjectsDelegate(InternalCreateTableTypes),
                comparer, true);
			mh.DbObjectTypeName = "Table Type";
			mi = new DbObjectCollection(
                GlossaryRes.Triggers, 
                new CreateObjectsDelegate(InternalCreateTriggers),
                comparer, true);
			mi.DbObjectTypeName = "Trigger";
			// mj is the only collection with CanGenerateDdl turned off. Its type name XmlSchema is
			// absent from lw, so GetSchemaInfoGroups never lists it, although GetObjectsQuery and
			// CreateSchemaObjects both handle it.
			mj = new DbObjectCollection(
				GlossaryRes.XmlSchemas, 
				new CreateObjectsDelegate(InternalCreateXmlSchemas),
				comparer, false);
			mj.CanGenerateDdl = false;
			mj.DbObjectTypeName = "XmlSchema";
			mk = new DbObjectCollection(
                GlossaryRes.MaterializedViews,
                new CreateObjectsDelegate(InternalCreateMViews),
                comparer, false);
			mk.DbObjectTypeName = "Materialized View";
			ml = new DbObjectCollection(
                GlossaryRes.MaterializedViewLogs,
                new CreateObjectsDelegate(InternalCreateMViewLogs),
                comparer, false);
			ml.DbObjectTypeName = "Materialized View Log";
			mm = new DbObjectCollection(
                GlossaryRes.Clusters,
                new CreateObjectsDelegate(InternalCreateClusters),
                comparer, true);
			mm.DbObjectTypeName = "Cluster";
			// r holds database links; together with lz it is all that a PUBLIC schema shows in
			// CreateChildren.
			r = new DbObjectCollection(
				GlossaryRes.DbLinks, 
				new CreateObjectsDelegate(InternalCreateDbLinks),
                comparer, true);
			r.DbObjectTypeName = "Database Link";
		}

		/// <summary>
		/// Backing fields for the collection properties; each is assigned once in the constructor
		/// and never replaced in this class.
		/// </summary>
		private DbObjectCollection lx;
		private DbObjectCollection ly;
		private DbObjectCollection lz;
		private DbObjectCollection ma;
		private DbObjectCollection mb;
		private DbObjectCollection mc;
		private DbObjectCollection md;
		private DbObjectCollection me;
		private DbObjectCollection mf;
		private DbObjectCollection mg;
		private DbObjectCollection mh;
		private DbObjectCollection mi;
		private DbObjectCollection mj;
		private DbObjectCollection mk;
		private DbObjectCollection ml;
		private DbObjectCollection mm;
		private DbObjectCollection r;

        /// <summary>
        /// Group names returned by GetSchemaInfoGroups, in this order. It has fifteen entries, each
        /// matching a case label in GetObjectsQuery. The array is static and shared by all
        /// instances, so GetSchemaInfoGroups copies it into an ArrayList before removing entries.
        /// </summary>
        private static string[] lw = new string[] {
            "Table", "View", "Synonym", "Sequence", 
            "Procedure", "Function", "Package",
            "Array Type", "Object Type", "Table Type", 
            "Trigger", 
            "Materialized View", "Materialized View Log",
            "Cluster", "Database Link"
        };

		#region Public Properties

		/// <summary>
		/// Browsable(false) only hides the property from property grids; both accessors defer to
		/// the base, so the behaviour is that of DbObject.
		/// </summary>
		[Browsable(false)]
		public override string Owner
		{
			get
			{
				return base.Owner;
			}
			set
			{
				base.Owner = value;
			}
		}

		/// <summary>
		/// Every collection property returns the instance built in the constructor and is hidden
		/// from property grids; callers change the same object that CreateChildren lists.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Tables
		{
			get
			{
				return lx;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Views
		{
			get
			{
				return ly;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Synonyms
		{
			get
			{
				return lz;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Sequences
		{
			get
			{
				return ma;
			}
		}

		[Browsable(false)]
		public DbObjectCollection DbLinks
		{
			get
			{
				return r;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Procedures
		{
			get
			{
				return mb;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Functions
		{
			get
			{
				return mc;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Packages
		{
			get
			{
				return md;
			}
		}

		/// <summary>
		/// Returns the folder collection whose entries are the ArrayTypes, ObjectTypes and
		/// TableTypes collections themselves, not single type objects.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection UserTypes
		{
			get
			{
				return me;
			}
		}

		[Browsable(false)]
		public DbObjectCollection ArrayTypes
		{
			get
			{
				return mf;
			}
		}

		[Browsable(false)]
		public DbObjectCollection ObjectTypes
		{
			get
			{
				return mg;
			}
		}

		[Browsable(false)]
		public DbObjectCollection TableTypes
		{
			get
			{
				return mh;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Triggers
		{
			get
			{
				return mi;
			}
		}

		/// <summary>
		/// Available even when the server lacks XML schema support; CreateChildren lists it only
		/// when SupportsXmlSchemas is reported.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection XmlSchemas
		{
			get
			{
				return mj;
			}
		}

		[Browsable(false)]
		public DbObjectCollection MaterializedViews
		{
			get
			{
				return mk;
			}
		}

		[Browsable(false)]
		public DbObjectCollection MaterializedViewLogs
		{
			get
			{
				return ml;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Clusters
		{
			get
			{
				return mm;
			}
		}

		#endregion

		#region Members of DbObject

		/// <summary>
		/// Narrows the connection-wide setting. If the connection is set to CurrentUser but this
		/// schema's Name differs from ConnectionSupport.Database, the result is CustomUser. For
		/// example, Database A with Name B gives CustomUser, while Database A with Name A stays
		/// CurrentUser; AllObjects and CustomUser pass through unchanged.
		/// </summary>
		[Browsable(false)]
		public override SchemaType SchemaType
		{
			get
			{
				SchemaType schemaType = ConnectionSupport.SchemaType;
				if (schemaType == SchemaType.CurrentUser &&
					ConnectionSupport.Database != Name)
				{
					return SchemaType.CustomUser;
				}

				return schemaType;
			}
		}

		/// <summary>
		/// Drops the whole user together with its objects through CASCADE; options is ignored and
		/// FullName is inserted as is.
		/// </summary>
		public override string GetDropText(IOptionGroup options)
		{
			return String.Format(
				"DROP USER {0} CASCADE;", FullName);
		}

		/// <summary>
		/// Worked counts: a non-PUBLIC schema on a server whose ServerVersionNumber is 80000 or
		/// more gets all fifteen lw names. Below 80000, five are removed, leaving ten. PUBLIC
		/// always gets just Synonym and Database Link.
		/// </summary>
		public override string[] GetSchemaInfoGroups()
		{
			if (Name != "PUBLIC")
			{
				ArrayList groups = new ArrayList(lw.Length);
                groups.AddRange(lw);
				
				// Servers reporting a version number below 80000 lose the three type groups and
				// both materialized view groups; ArrayList.Remove deletes the first match and does
				// nothing when the name is absent.
				if (ConnectionSupport.ServerVersionNumber < 80000)
				{
					groups.Remove("Array Type");
					groups.Remove("Object Type");
					groups.Remove("Table Type");

					groups.Remove("Materialized View");
					groups.Remove("Materialized View Log");
				}

				// CopyTo keeps the lw order minus the removed names.
				string[] infoGroups = new string[groups.Count];
				groups.CopyTo(infoGroups);

				return infoGroups;
			}

			return new string[] {"Synonym", "Database Link"};
		}

        /// <summary>
        /// Dispatches on the group-name strings used in the constructor and lw, passing schemaType
        /// and criteria straight through. An unknown name returns null, whereas the builders that
        /// have their own switch throw NotImplementedException for an unlisted SchemaType.
        /// </summary>
        protected override string GetObjectsQuery(
            string groupName,
            SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{
				case "Table":
					return GetTableObjectsQuery(
						schemaType, criteria);
				case "View":
					return GetViewObjectsQuery(
						schemaType, criteria);
				case "Synonym":
					return GetSynonymObjectsQuery(
						schemaType, criteria);
				case "Sequence":
					return GetSequenceObjectsQuery(
						schemaType, criteria);
				case "Procedure":
					return GetProcedureObjectsQuery(
						schemaType, criteria);
				case "Function":
					return GetFunctionObjectsQuery(
						schemaType, criteria);
				case "Package":
					return GetPackageObjectsQuery(
						schemaType, criteria);
				case "Array Type":
					return GetArrayTypeObjectsQuery(
						schemaType, criteria);
				case "Object Type":
					return GetObjectTypeObjectsQuery(
						schemaType, criteria);
				case "Table Type":
					return GetTableTypeObjectsQuery(
						schemaType, criteria);
				case "Trigger":
					return GetTriggerObjectsQuery(
						schemaType, criteria);
				case "XmlSchema":
					return GetXmlSchemaObjectsQuery(
						schemaType, criteria);
				case "Materialized View":
					return GetMViewObjectsQuery(
						schemaType, criteria);
				case "Materialized View Log":
					return GetMViewLogObjectsQuery(
						schemaType, criteria);
				case "Cluster":
					return GetClusterObjectsQuery(
						schemaType, criteria);
				case "Database Link":
					return GetDbLinkObjectsQuery(
						schemaType, criteria);
				default:
					// Esto no deberia pasar
					return null;
			}
		}

		/// <summary>
		/// The template comes from OracleMetaDataSql and depends on server version and schemaType.
		/// Only the CustomUser template takes the quoted schema name first, which shifts both
		/// filters one slot right. The local names are swapped compared with the other builders,
		/// yet String.Format still gets AnalyzeCriteria's return value before its out value, as
		/// everywhere else.
		/// </summary>
		private string GetTableObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string items = OracleMetaDataSql.GetTablesSqlText(
				ConnectionSupport.ServerVersionNumber, schemaType);

			string objectFilter;
			string itemsFilter = AnalyzeCriteria(criteria, out objectFilter, OracleNameConverter.Instance);

			if (schemaType == SchemaType.CustomUser)
			{
				return String.Format(items, 
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					itemsFilter, objectFilter);
			}

			return String.Format(items, itemsFilter, objectFilter);
		}

		/// <summary>
		/// Each branch joins the object catalog (id, status, created, last DDL time) to the view
		/// catalog on the view name. CustomUser tests the owner on both tables; AllObjects joins
		/// them on owner instead.
		/// </summary>
		private string GetViewObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				// The quoted objectFilter works as a switch: when '{1}' IS NULL holds, the IN test
				// is skipped. The IN list is inserted unquoted, so the out value of
				// AnalyzeCriteria must already be valid SQL for that position. String.Format lets
				// {0} appear twice.
				case SchemaType.CustomUser:
					return String.Format(
						"SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* " +
						"FROM sys.all_objects o, sys.all_views v " +
						"WHERE o.object_type = 'VIEW' AND o.owner = '{0}' AND v.owner = '{0}' " +
						"AND ('{1}' IS NULL OR view_name IN ({2})) AND o.object_name = v.view_name " +
						"ORDER BY o.object_name",
						OracleNameConverter.Instance.DoubleStringQuote(Name), objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						"SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* " +
						"FROM sys.all_objects o, sys.all_views v " +
						"WHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND o.owner = v.owner " +
						"AND ('{0}' IS NULL OR v.view_name IN ({1})) ORDER BY o.object_name",
						objectFilter, itemsFilter);
				// Selects the user pseudo-column where the other branches select o.owner, so every
				// branch still starts with an owner value.
				case SchemaType.CurrentUser:
					return String.Format(
						"SELECT user, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.* " +
						"FROM sys.user_objects o, sys.user_views v " +
						"WHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND ('{0}' IS NULL OR v.view_name IN ({1})) " +
						"ORDER BY o.object_name",
					objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// This builder and those through GetObjectTypeObjectsQuery share one shape. The CustomUser
		/// template takes the quoted schema name, then objectFilter, then itemsFilter; the
		/// AllObjects and CurrentUser templates take only the two filters; any other SchemaType
		/// throws.
		/// </summary>
		private string GetSynonymObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetSynonymsCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetSynonymsAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetSynonymsCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetSequenceObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetSequencesCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetSequencesAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetSequencesCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetProcedureObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetProceduresCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetProceduresAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetProceduresCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetFunctionObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetFunctionsCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetFunctionsAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetFunctionsCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetPackageObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetPackagesCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetPackagesAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetPackagesCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Array and table types share the GetCollectionTypes templates. typeCode (VARYING ARRAY
		/// here, Table in GetTableTypeObjectsQuery) sits between the schema name and the filters,
		/// and is the only difference between the two builders.
		/// </summary>
		private string GetArrayTypeObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			string typeCode = "VARYING ARRAY";

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						typeCode, objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesAllObjects,
						typeCode, objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesCurrentUser,
						typeCode, objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetObjectTypeObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetObjectTypesCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetObjectTypesAllObjects,
						objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetObjectTypesCurrentUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetTableTypeObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			string typeCode = "Table";

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name), 
						typeCode, objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesAllObjects,
						typeCode, objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetCollectionTypesCurrentUser,
						typeCode, objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetTriggerObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			// Any connect mode other than Normal counts as DBA here and selects sys.dba_triggers;
			// a null ConnectionSupport is treated as Normal. The property value is cast straight
			// to OracleConnectMode, so a value of another type makes the cast throw.
			bool isDba = ConnectionSupport == null ? 
				false : 
				(OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal;

			switch (schemaType)
			{
				// The current-user branch ignores isDba and always reads user_triggers, with user
				// as its first column; the other branches get the owner from t.*.
				case SchemaType.CurrentUser:
					return String.Format(
						"SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time " + 
						"FROM sys.user_objects o, sys.user_triggers t " +
						"WHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.trigger_name IN ({1})) " +
						"AND o.object_name = t.trigger_name " + 
						"ORDER BY t.trigger_name",
						objectFilter, itemsFilter);
				// The two texts differ only in reading dba_triggers or all_triggers; the schema
				// name fills both owner tests through the repeated {0}.
				case SchemaType.CustomUser:
					return String.Format(
						isDba ? 
							"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time " +
							"FROM sys.all_objects o, sys.dba_triggers t " +
							"WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' " + 
							"AND ('{1}' IS NULL OR t.trigger_name IN ({2})) AND o.object_name = t.trigger_name " + 
							"ORDER BY t.trigger_name" :
							"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time " +
							"FROM sys.all_objects o, sys.all_triggers t " +
							"WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' " + 
							"AND ('{1}' IS NULL OR t.trigger_name IN ({2})) AND o.object_name = t.trigger_name " + 
							"ORDER BY t.trigger_name",
							OracleNameConverter.Instance.DoubleStringQuote(Name), objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					return String.Format(
						isDba ?
							"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time " +
							"FROM sys.all_objects o, sys.dba_triggers t " +
							"WHERE o.object_type = 'TRIGGER' AND o.owner = t.owner " + 
							"AND ('{0}' IS NULL OR t.trigger_name IN ({1})) AND o.object_name = t.trigger_name " + 
							"ORDER BY t.trigger_name" :
							"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time " +
							"FROM sys.all_objects o, sys.all_triggers t " +
							"WHERE o.object_type = 'TRIGGER' AND o.owner = t.owner " + 
							"AND ('{0}' IS NULL OR t.trigger_name IN ({1})) AND o.object_name = t.trigger_name " + 
							"ORDER BY t.trigger_name",
							objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetXmlSchemaObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			// ConnectionSupport must be non-null here, since its property is read directly. Any
			// mode other than Normal picks the Dba templates for CustomUser and AllObjects;
			// CurrentUser has a single template.
			bool isNotNormalMode = 
				(OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal;

			string items = String.Empty;

			switch (schemaType)
			{
				case SchemaType.CustomUser:
					items = isNotNormalMode ? 
						OracleMetaDataSql.XmlSchemasCustomDba : 
						OracleMetaDataSql.XmlSchemasCustom;
					return String.Format(items,
						OracleNameConverter.Instance.DoubleStringQuote(Name), objectFilter, itemsFilter);
				case SchemaType.AllObjects:
					items = isNotNormalMode ? 
						OracleMetaDataSql.XmlSchemasAllDba : 
						OracleMetaDataSql.XmlSchemasAll;
					return String.Format(items, objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.XmlSchemasUser,
						objectFilter, itemsFilter);
				default:
					throw new NotImplementedException();
			}
		}

		private string GetMViewObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			// OracleMetaDataSql picks the template from server version and schemaType, so this
			// method has no switch and never throws NotImplementedException itself; only
			// CustomUser prepends the quoted schema name.
			string items = OracleMetaDataSql.GetMViews(ConnectionSupport.ServerVersionNumber, schemaType);

			if (schemaType == SchemaType.CustomUser)
			{
				return String.Format(items,
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					objectFilter, itemsFilter);
			}

			return String.Format(items, objectFilter, itemsFilter);
		}

		private string GetMViewLogObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			// Same pattern as GetMViewObjectsQuery, using the materialized view log templates.
			string items = OracleMetaDataSql.GetMViewLogs(ConnectionSupport.ServerVersionNumber, schemaType);

			if (schemaType == SchemaType.CustomUser)
			{
				return String.Format(items,
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					objectFilter, itemsFilter);
			}

			return String.Format(items, objectFilter, itemsFilter);
		}

		private string GetClusterObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

            // The template choice receives the whole ConnectionSupport object rather than just its
            // version number; argument order then follows the MView pattern.
            string items = OracleMetaDataSql.GetClusters(
				ConnectionSupport, schemaType);

			if (schemaType == SchemaType.CustomUser)
			{
				return String.Format(items,
					OracleNameConverter.Instance.DoubleStringQuote(Name),
					objectFilter, itemsFilter);
			}

			return String.Format(items, objectFilter, itemsFilter);
		}

		private string GetDbLinkObjectsQuery(
			SchemaType schemaType, object[] criteria)
		{
			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			// Only Sysdba counts as DBA here. The trigger, XML schema and source builders treat
			// every mode other than Normal as DBA.
			bool isDba = (OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") == OracleConnectMode.Sysdba;

			if (schemaType == SchemaType.CurrentUser)
			{
				// On a Sysdba connection the current-user case uses the custom-user DBA template
				// with this schema's name, the same text the CustomUser branch produces; only
				// other modes get the current-user template.
				if (isDba)
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksCustomUserDba, 
						OracleNameConverter.Instance.DoubleStringQuote(Name),
						objectFilter, itemsFilter);
				}
				else
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksCurrentUser, 
						objectFilter, itemsFilter);
				}
			}
			else if (schemaType == SchemaType.CustomUser)
			{
				if (isDba)
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksCustomUserDba, 
						OracleNameConverter.Instance.DoubleStringQuote(Name),
						objectFilter, itemsFilter);
				}
				else
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksCustomUser, 
						OracleNameConverter.Instance.DoubleStringQuote(Name),
						objectFilter, itemsFilter);
				}
			}
			else if (schemaType == SchemaType.AllObjects)
			{
				if (isDba)
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksAllObjectsDba, 
						objectFilter, itemsFilter);
				}
				else
				{
					return String.Format(
						OracleMetaDataSql.GetDbLinksAllObjects, 
						objectFilter, itemsFilter);
				}
			}

			// Reached for any SchemaType other than the three handled above.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Maps a group name to its row parser. isReaderComplex reaches only the view and
		/// materialized view parsers, which forward it to GetObject and InitializeFromReader.
		/// Unknown names throw here, unlike GetObjectsQuery, which returns null.
		/// </summary>
		protected override void CreateSchemaObjects(
			string groupName, IDataReader reader, IList list, 
			IAsyncOperation asyncOperation, bool isReaderComplex,
            bool refreshObjectCollection)
		{
			switch (groupName)
			{
				case "Table":
					CreateTablesFromReader(reader, list, asyncOperation);
					break;
				case "View":
					CreateViewsFromReader(
						reader, list, asyncOperation, isReaderComplex);
					break;
				case "Synonym":
					CreateSynonymsFromReader(reader, list, asyncOperation);
					break;
				case "Sequence":
					CreateSequencesFromReader(reader, list, asyncOperation);
					break;
				case "Procedure":
					CreateProceduresFromReader(
						reader, list, asyncOperation);
					break;
				case "Function":
					CreateFunctionsFromReader(
						reader, list, asyncOperation);
					break;
				case "Package":
					CreatePackagesFromReader(
						reader, list, asyncOperation);
					break;
				case "Array Type":
					CreateArrayTypesFromReader(
						reader, list, asyncOperation);
					break;
				case "Object Type":
					CreateObjectTypesFromReader(
						reader, list, asyncOperation);
					break;
				case "Table Type":
					CreateTableTypesFromReader(
						reader, list, asyncOperation);
					break;
				case "Trigger":
					CreateTriggersFromReader(
						reader, list, asyncOperation);
					break;
				case "XmlSchema":
					CreateXmlSchemasFromReader(
						reader, list, asyncOperation);
					break;
				case "Materialized View":
					CreateMViewsFromReader(
						reader, list, asyncOperation, isReaderComplex);
					break;
				case "Materialized View Log":
					CreateMViewLogsFromReader(
						reader, list, asyncOperation);
					break;
				case "Cluster":
					CreateClustersFromReader(reader, list, asyncOperation);
					break;
				case "Database Link":
					CreateDbLinksFromReader(reader, list, asyncOperation);
					break;
				default:
					throw new NotImplementedException();
			}
		}

        /// <summary>
        /// Builds the table query with no criteria, runs it on the given command, and passes the
        /// reader on under Table, the label that selects CreateTablesFromReader in
        /// CreateSchemaObjects.
        /// </summary>
        private void InternalCreateTables(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader tables = GetSchemaInfo(
                GetTableObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Table", tables, list, asyncOperation, false);
        }

		/// <summary>
		/// The reader must already be positioned on a row, because the do-while handles the current
		/// row before calling Read and stops once Read returns false. One scratch object per table
		/// kind is reused for every row, only to compute FullName and compare against the cached
		/// instance. The cached instance, never the scratch object, goes into the list.
		/// </summary>
		private void CreateTablesFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			OracleTable table = new OracleTable(
				"", "", ConnectionSupport);

			OracleObjectTable objectTable = 
				new OracleObjectTable("", "", ConnectionSupport);

			OracleXmlTable xmlTable =
				new OracleXmlTable("", "", ConnectionSupport);

			// Set each pass to whatever the manager returns for that row's name and class.
			OracleTable objectCached = null;
			
			Type objectType;
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			do
			{
				// Cancellation is checked before each row, so an abort leaves the list holding the
				// objects from earlier rows and raises OperationAbortedException to the caller.
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				OracleTable newTable = null;

				string tableType = String.Empty;

				// TABLE_TYPE is read only on servers reporting 80000 or above; older servers leave
				// tableType empty, so every row becomes a plain OracleTable.
				if (ConnectionSupport.ServerVersionNumber >= 80000)
				{
					tableType = reader.GetString(
						reader.GetOrdinal("TABLE_TYPE"));
				}

				// Example: an empty TABLE_TYPE gives OracleTable. XMLTYPE gives OracleXmlTable
				// when SupportsXmlSchemas is reported. XMLTYPE without that support, or any other
				// non-empty value, gives OracleObjectTable.
				if (MiscUtils.IsEmpty(tableType))
				{
					objectType = typeof(OracleTable);
					newTable = table;
				}
				else if (tableType == "XMLTYPE" && 
					ConnectionSupport.IsSupported("SupportsXmlSchemas"))
				{
					objectType = typeof(OracleXmlTable);
					newTable = xmlTable;
				}
				else
				{
					objectType = typeof(OracleObjectTable);
					newTable = objectTable;
				}

				// Loading the scratch object first supplies FullName for the lookup, and
				// objectType tells the manager which class to return.
				newTable.InitializeFromReader(reader);

                objectCached = (OracleTable)manager.GetObject(
					newTable.FullName, objectType, 
					reader, ConnectionSupport);

                // When the cached object does not equal the freshly read one, it is reloaded from
                // this row. Its columns, indexes, triggers and constraints are emptied so none
                // from before the reload remain. NotInCollection records that state in the
                // manager.
                if (!newTable.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);
					objectCached.Columns.Clear();
					objectCached.Indexes.Clear();
					objectCached.Triggers.Clear();
					objectCached.Constraints.Clear();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);					
				}

				// Added whether or not it was refreshed, so the list gets one entry per row in
				// reader order.
				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches all views with no criteria and hands the reader on under the View label.
        /// </summary>
        private void InternalCreateViews(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader views = GetSchemaInfo(GetViewObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "View", views, list, asyncOperation, false);
        }

		/// <summary>
		/// Same pattern as the table parser with a single OracleView scratch object.
		/// isReaderComplex is forwarded to both the lookup and the reload, and a refreshed view
		/// loses its columns through ClearColumns.
		/// </summary>
		private void CreateViewsFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation,
			bool isReaderComplex)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;	

			OracleView view = new OracleView("", "", ConnectionSupport);
			OracleView objectCached = null;
			
			do
			{
				// Checked before each row, as in the table parser.
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				
				view.InitializeFromReader(reader);

                objectCached = (OracleView)manager.GetObject(
					view.FullName, view.GetType(), reader, 
					ConnectionSupport, isReaderComplex);

				if (!view.Equals(objectCached))
				{
					objectCached.InitializeFromReader(
						reader, isReaderComplex);
					objectCached.ClearColumns();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches synonyms and passes them on under the Synonym label.
        /// </summary>
        private void InternalCreateSynonyms(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader synonyms = GetSchemaInfo(
                GetSynonymObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Synonym", synonyms, list, asyncOperation, false);
        }

		/// <summary>
		/// Follows the table pattern with no child lists to clear: fill the scratch object, look up
		/// by FullName, reload and mark NotInCollection on mismatch, then append.
		/// </summary>
		private void CreateSynonymsFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleSynonym synonym = new OracleSynonym(
				"", "", ConnectionSupport); 
			OracleSynonym objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				synonym.InitializeFromReader(reader);

                objectCached = (OracleSynonym)manager.GetObject(
					synonym.FullName, synonym.GetType(), 
					reader, ConnectionSupport);

                if (!synonym.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches sequences and passes them on under the Sequence label.
        /// </summary>
        private void InternalCreateSequences(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader sequences = GetSchemaInfo(GetSequenceObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Sequence", sequences, list, asyncOperation, false);
        }

		/// <summary>
		/// Same per-row pattern as synonyms, using one reused OracleSequence for the comparison.
		/// </summary>
		private void CreateSequencesFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleSequence sequence = new OracleSequence(
				"", "", ConnectionSupport); 
			OracleSequence objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				sequence.InitializeFromReader(reader);

                objectCached = (OracleSequence)manager.GetObject(
					sequence.FullName, sequence.GetType(),
					reader, ConnectionSupport);

                if (!sequence.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}		

        /// <summary>
        /// Fetches procedures; the Procedure label selects the parser that builds them with the
        /// procedure flag.
        /// </summary>
        private void InternalCreateProcs(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader procs = GetSchemaInfo(GetProcedureObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Procedure", procs, list, asyncOperation, false);
        }

		/// <summary>
		/// Procedures and functions share OracleProcedure. The false passed to both the constructor
		/// and GetObject marks these rows as procedures; CreateFunctionsFromReader passes true.
		/// </summary>
		private void CreateProceduresFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleProcedure procedure = new OracleProcedure(
				"", "", false, ConnectionSupport);
			OracleProcedure objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				procedure.InitializeFromReader(reader);

                objectCached = (OracleProcedure)manager.GetObject(
					procedure.FullName, procedure.GetType(), 
					reader, false, ConnectionSupport);
 
				if (!procedure.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}		

        private void InternalCreateFunctions(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader functions = GetSchemaInfo(
                GetFunctionObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Function", functions, list, asyncOperation, false);
        }

		/// <summary>
		/// Identical to CreateProceduresFromReader except that true is passed, so cached entries
		/// are built as functions.
		/// </summary>
		private void CreateFunctionsFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleProcedure function = new OracleProcedure(
				"", "", true, ConnectionSupport);
            OracleProcedure objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				function.InitializeFromReader(reader);

                objectCached = (OracleProcedure)manager.GetObject(
					function.FullName, function.GetType(),
					reader, true, ConnectionSupport);

				if (!function.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches packages and passes them on under the Package label.
        /// </summary>
        private void InternalCreatePackages(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader packages = GetSchemaInfo(
                GetPackageObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Package", packages, list, asyncOperation, false);
        }

		/// <summary>
		/// Same per-row pattern; a refreshed package also loses its procedure and function list.
		/// </summary>
		private void CreatePackagesFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OraclePackage package = new OraclePackage(
				"", "", ConnectionSupport);
			OraclePackage objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				package.InitializeFromReader(reader);

                objectCached = (OraclePackage)manager.GetObject(
					package.FullName, package.GetType(),
					reader, ConnectionSupport);

				if (!package.Equals(objectCached))
				{
					// Clearing ProcAndFunc after the reload means members read before the refresh
					// do not remain on the cached package.
					objectCached.InitializeFromReader(reader);
					objectCached.ProcAndFunc.Clear();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Runs no query; it adds the three type collections themselves, so expanding UserTypes
		/// shows them as sub-folders that each load their own rows.
		/// </summary>
		private void InternalCreateUserTypes(IList list, 
			IDbCommandWrapper command, 
			SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			list.Add(mf);
			list.Add(mg);
			list.Add(mh);
		}

        /// <summary>
        /// Fetches VARYING ARRAY collection types and passes them on under the Array Type label.
        /// </summary>
        private void InternalCreateArrayTypes(IList list,
            IDbCommandWrapper command,
            SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader arrayTypes = GetSchemaInfo(
                GetArrayTypeObjectsQuery(schemaType, null), command, asyncOperation);

            InternalCreateSchemaObjects(
                "Array Type", arrayTypes, list, asyncOperation, false);
        }

		/// <summary>
		/// Scratch and cached objects are OracleCollectionType, the class also used for table
		/// types; only the query decided which kind the rows are.
		/// </summary>
		private void CreateArrayTypesFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleCollectionType type = new OracleCollectionType(
				"", "", ConnectionSupport);
			OracleCollectionType objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				type.InitializeFromReader(reader);

                objectCached = (OracleCollectionType)manager.GetObject(
					type.FullName, type.GetType(), 
					reader, ConnectionSupport);

				if (!type.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches collection types with typeCode Table and passes them on under the Table Type
        /// label.
        /// </summary>
        private void InternalCreateTableTypes(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader tableTypes = GetSchemaInfo(
                GetTableTypeObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Table Type", tableTypes, list, asyncOperation, false);
        }

		/// <summary>
		/// Same body as CreateArrayTypesFromReader; the rows differ only by the typeCode the query
		/// used.
		/// </summary>
		private void CreateTableTypesFromReader(IDataReader reader, 
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager =
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleCollectionType type = new OracleCollectionType(
				"", "", ConnectionSupport);
            OracleCollectionType objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				type.InitializeFromReader(reader);

                objectCached = (OracleCollectionType)manager.GetObject(
					type.FullName, type.GetType(),
					reader, ConnectionSupport);

				if (!type.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches object types and passes them on under the Object Type label.
        /// </summary>
        private void InternalCreateObjectTypes(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader ObjectTypes = GetSchemaInfo(
                GetObjectTypeObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Object Type", ObjectTypes, list, asyncOperation, false);
        }
        
		/// <summary>
		/// Same per-row pattern with OracleObjectType, with no child lists to clear.
		/// </summary>
		private void CreateObjectTypesFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
        {
            DbObjectManager manager =
                (DbObjectManager)ConnectionSupport.DbObjectManager;

            OracleObjectType type = new OracleObjectType(
				"", "", ConnectionSupport);

            OracleObjectType objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				type.InitializeFromReader(reader);

                objectCached = (OracleObjectType)manager.GetObject(
					type.FullName, type.GetType(),
					reader, ConnectionSupport);

				if (!type.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
        }

        /// <summary>
        /// Fetches triggers, whose query text depends on connect mode, and passes them on under the
        /// Trigger label.
        /// </summary>
        private void InternalCreateTriggers(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader triggers = GetSchemaInfo(
                GetTriggerObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Trigger", triggers, list, asyncOperation, false);
        }
        
		/// <summary>
		/// Same per-row pattern with one reused OracleTrigger.
		/// </summary>
		private void CreateTriggersFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleTrigger trigger = new OracleTrigger(
				"", "", ConnectionSupport); 
			OracleTrigger objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				trigger.InitializeFromReader(reader);

                objectCached = (OracleTrigger)manager.GetObject(
					trigger.FullName, trigger.GetType(),
					reader, ConnectionSupport);

				if (!trigger.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches XML schemas and passes them on under the XmlSchema label, which is not among the
        /// lw names.
        /// </summary>
        private void InternalCreateXmlSchemas(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader xmlSchemas = GetSchemaInfo(
                GetXmlSchemaObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "XmlSchema", xmlSchemas, list, asyncOperation, false);
        }

		/// <summary>
		/// Same per-row pattern with one reused OracleXmlSchema.
		/// </summary>
		private void CreateXmlSchemasFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleXmlSchema xmlSchema = new OracleXmlSchema(
				"", "", ConnectionSupport);
			OracleXmlSchema objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				xmlSchema.InitializeFromReader(reader);

                objectCached = (OracleXmlSchema)manager.GetObject(
					xmlSchema.FullName, xmlSchema.GetType(),
					reader, ConnectionSupport);

				if (!xmlSchema.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches materialized views and passes them on under the Materialized View label.
        /// </summary>
        private void InternalCreateMViews(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader mviews = GetSchemaInfo(
                GetMViewObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Materialized View", mviews, list, asyncOperation, false);
        }

		/// <summary>
		/// As with tables, a refreshed materialized view clears columns, indexes, triggers and
		/// constraints; isReaderComplex is forwarded as it is for views.
		/// </summary>
		private void CreateMViewsFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation, bool isReaderComplex)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleMaterializedView mview = new OracleMaterializedView(
				"", "", ConnectionSupport);

			OracleMaterializedView objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				mview.InitializeFromReader(reader);

                objectCached = (OracleMaterializedView)manager.GetObject(
					mview.FullName, mview.GetType(), reader, 
					ConnectionSupport, isReaderComplex);

				if (!mview.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader, isReaderComplex);

					objectCached.Columns.Clear();
					objectCached.Indexes.Clear();
					objectCached.Triggers.Clear();
					objectCached.Constraints.Clear();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches materialized view logs and passes them on under the Materialized View Log label.
        /// </summary>
        private void InternalCreateMViewLogs(IList list, 
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader mviewLogs = GetSchemaInfo(
                GetMViewLogObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Materialized View Log", mviewLogs, list, asyncOperation, false);
        }
        
		/// <summary>
		/// Same per-row pattern; only the column list is cleared on refresh.
		/// </summary>
		private void CreateMViewLogsFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleMaterializedViewLog mviewLog = new OracleMaterializedViewLog(
				"", "", ConnectionSupport);

			OracleMaterializedViewLog objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				mviewLog.InitializeFromReader(reader);

                objectCached = (OracleMaterializedViewLog)manager.GetObject(
					mviewLog.FullName, mviewLog.GetType(), reader, 
					ConnectionSupport);

				if (!mviewLog.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);
					objectCached.Columns.Clear();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches clusters with a connection-dependent query and passes them on under the Cluster
        /// label.
        /// </summary>
        private void InternalCreateClusters(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader clusters = GetSchemaInfo(
                GetClusterObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Cluster", clusters, list, asyncOperation, false);
        }
        
		/// <summary>
		/// The cluster parser has a second path decided per row by column 4.
		/// </summary>
		private void CreateClustersFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleCluster cluster = new OracleCluster(
				"", "", ConnectionSupport);

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Reset each row so a value left over from an earlier row is never reused.
				OracleCluster objectCached = null;

				// DBNull.Value is a single shared instance, so the reference comparison is enough
				// to detect a null column 4.
				bool hashIndex = reader.GetValue(4) == DBNull.Value;
				if (hashIndex)
				{
					// Only name and owner are taken, by position from columns 0 and 1, and the
					// manager is asked by name and owner instead of by reader; other scratch
					// properties keep whatever an earlier row set.
					cluster.Name = reader.GetString(0);
					cluster.Owner = reader.GetString(1);

                    objectCached = (OracleCluster)manager.GetObject(
						cluster.FullName, typeof(OracleCluster),
						cluster.Name, cluster.Owner, 
						ConnectionSupport);
				}
				else
				{
					cluster.InitializeFromReader(reader);

                    objectCached = (OracleCluster)manager.GetObject(
						cluster.FullName, typeof(OracleCluster),
						reader, ConnectionSupport);
				}

				// hashIndex rows are always refreshed without the Equals test. Every refresh
				// reloads from the reader and clears columns and indexes.
				if (hashIndex || !cluster.Equals(objectCached))
                {
                    objectCached.InitializeFromReader(reader);

					objectCached.Columns.Clear();
					objectCached.Indexes.Clear();

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
                }

				list.Add(objectCached);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same per-row pattern as synonyms with one reused OracleDbLink; InternalCreateDbLinks
		/// reaches it through the Database Link label.
		/// </summary>
		private void CreateDbLinksFromReader(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager manager = 
				(DbObjectManager)ConnectionSupport.DbObjectManager;

			OracleDbLink link = new OracleDbLink(
				"", "", ConnectionSupport); 
			OracleDbLink objectCached = null;

			do
			{
				if (asyncOperation != null && 
					asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				link.InitializeFromReader(reader);

                objectCached = (OracleDbLink)manager.GetObject(
					link.FullName, link.GetType(),
					reader, ConnectionSupport);

				if (!link.Equals(objectCached))
				{
					objectCached.InitializeFromReader(reader);

					manager.SetObjectCacheState(
						objectCached, CacheItemState.NotInCollection);
				}

				list.Add(objectCached);
			}
			while (reader.Read());
		}

        /// <summary>
        /// Fetches database links, with the text chosen by connect mode, and passes them on under
        /// the Database Link label.
        /// </summary>
        private void InternalCreateDbLinks(IList list,
            IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            IDataReader links = GetSchemaInfo(GetDbLinkObjectsQuery(schemaType, null), command, asyncOperation);
            InternalCreateSchemaObjects(
                "Database Link", links, list, asyncOperation, false);
        }

		/// <summary>
		/// Builds the query for stored source text of one object type. AllObjects and CustomUser
		/// fall through to the same custom-user template, so both need schemaName. Arguments go in
		/// the order typeObject, schemaName, objectFilter, itemsFilter; CurrentUser drops
		/// schemaName. Any other SchemaType returns null.
		/// </summary>
		public static string GetSourceSql(IDataConnectionSupport connectionSupport,
			SchemaType schemaType, string typeObject, 
			string schemaName, object[] criteria)
		{
			// Any mode other than Normal selects the Dba variant of the custom-user template; the
			// cast throws if the property is not an OracleConnectMode.
			bool isDba = (OracleConnectMode)connectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal;

			string itemsFilter;
			string objectFilter = AnalyzeCriteria(criteria, out itemsFilter, OracleNameConverter.Instance);

			switch (schemaType)
			{
				case SchemaType.AllObjects:
				case SchemaType.CustomUser:
					string items = isDba ? 
						OracleMetaDataSql.GetCustomUserSourcesDba :
						OracleMetaDataSql.GetCustomUserSources;

					return String.Format(items,
						typeObject, schemaName, objectFilter, itemsFilter);
				case SchemaType.CurrentUser:
					return String.Format(
						OracleMetaDataSql.GetCurrentUserSources, 
						typeObject, objectFilter, itemsFilter);
			}

			return null;
		}

		/// <summary>
		/// Concatenates the text column of consecutive rows whose name equals nameObject, starting
		/// from the row the reader is already on. Example: rows (P, a), (P, b), (Q, c) with
		/// nameObject P give NormalizeSources(a) followed by NormalizeSources(b), and the reader
		/// stays on the Q row, unconsumed, for the next object.
		/// </summary>
		public static string GetSources(IDataReader reader, string nameObject)
        {
			StringBuilder sources = null;

			// The name ordinal is looked up once; the text ordinal is looked up on every row.
			int nameIndex = reader.GetOrdinal("name");

			do
			{
				// String inequality in C# is ordinal, so the name match is exact and
				// case-sensitive.
				if (reader.GetString(nameIndex) != nameObject)
					break;
                
				// Created only on the first matching row, so no matching rows can be told apart
				// from matching rows with empty text.
				if (sources == null)
					sources = new StringBuilder(256);

				sources.Append(OracleSourceObject.NormalizeSources(
					reader.GetString(reader.GetOrdinal("text"))));
			}
			while (reader.Read());

			// Throws only when at least one row matched but the normalized texts are all empty;
			// when no row matched, the method returns an empty string.
			if (sources != null && sources.Length == 0)
			{
				throw new DbToolsException(String.Format(
					Strings.NoSourcesFound, nameObject));
			}
            
			return sources == null ? "" : sources.ToString();
		}

		#endregion

		#region NewObject

		/// <summary>
		/// The factories below build an object owned by this schema's Name and flag it
		/// IsNotCreated; the methods themselves add it to no collection. isFunction chooses between
		/// procedure and function in the shared OracleProcedure class.
		/// </summary>
		public OracleProcedure NewProcedure(string procName, bool isFunction)
		{
			OracleProcedure procedure = new OracleProcedure(
				procName, Name, isFunction, ConnectionSupport);
            procedure.IsNotCreated = true;

			return procedure;
		}

		/// <summary>
		/// Same factory pattern as NewProcedure, for a view.
		/// </summary>
		public OracleView NewView(string viewName)
		{
			OracleView view = new OracleView(
				viewName, Name, ConnectionSupport);
			view.IsNotCreated = true;

			return view;
		}

		public OracleTable NewTable(string tableName)
		{
			OracleTable table = new OracleTable(
				tableName, Name, ConnectionSupport);
			table.IsNotCreated = true;

			return table;
		}

		/// <summary>
		/// Object tables and XML tables get their own classes, matching the three table kinds the
		/// table parser picks between.
		/// </summary>
		public OracleObjectTable NewObjectTable(string objectTableName)
		{
			OracleObjectTable table = new OracleObjectTable(
				objectTableName, Name, ConnectionSupport);
			table.IsNotCreated = true;

			return table;
		}

		public OracleXmlTable NewXmlTable(string xmlTableName)
		{
			OracleXmlTable table = new OracleXmlTable(
				xmlTableName, Name, ConnectionSupport);
			table.IsNotCreated = true;

			return table;
		}

		public OracleSynonym NewSynonym(string synonymName)
		{
			OracleSynonym synonym = new OracleSynonym(
				synonymName, Name, ConnectionSupport);
			synonym.IsNotCreated = true;

			return synonym;
		}

		public OracleSequence NewSequence(string sequenceName)
		{
			OracleSequence sequence = new OracleSequence(
				sequenceName, Name, ConnectionSupport);
			sequence.IsNotCreated = true;

			return sequence;
		}

		/// <summary>
		/// Same factory pattern, for a database link owned by this schema.
		/// </summary>
		public OracleDbLink NewDbLink(string DbLinkName)
		{
			OracleDbLink databaseLink = new OracleDbLink(
				DbLinkName, Name, ConnectionSupport);
			databaseLink.IsNotCreated = true;

			return databaseLink;
		}

		public OraclePackage NewPackage(string packageName)
		{
			OraclePackage package = new OraclePackage(
				packageName, Name, ConnectionSupport);
			package.IsNotCreated = true;

			return package;
		}

		/// <summary>
		/// Array and table types are both OracleCollectionType, so ObjectType is set to tell them
		/// apart; these strings match the collections' DbObjectTypeName values.
		/// </summary>
		public OracleCollectionType NewArrayType(string typeName)
		{
			OracleCollectionType arrayType = new OracleCollectionType(
				typeName, Name, ConnectionSupport);

			arrayType.ObjectType = "Array Type";
			arrayType.IsNotCreated = true;

			return arrayType;
		}

		/// <summary>
		/// Same as NewArrayType but tagged Table Type.
		/// </summary>
		public OracleCollectionType NewTableType(string typeName)
		{
			OracleCollectionType tableType = new OracleCollectionType(
				typeName, Name, ConnectionSupport);

			tableType.ObjectType = "Table Type";
			tableType.IsNotCreated = true;

			return tableType;
		}

		public OracleObjectType NewObjectType(string typeName)
		{
			OracleObjectType objectType = new OracleObjectType(
				typeName, Name, ConnectionSupport);
			objectType.IsNotCreated = true;

			return objectType;
		}

		public OracleTrigger NewTrigger(string triggerName)
		{
			OracleTrigger trigger = new OracleTrigger(
				triggerName, Name, ConnectionSupport);
			trigger.IsNotCreated = true;

			return trigger;
		}

		public OracleXmlSchema NewXmlSchema(string schemaName)
		{
			OracleXmlSchema xmlSchema = new OracleXmlSchema(
				schemaName, Name, ConnectionSupport);
			xmlSchema.IsNotCreated = true;

			return xmlSchema;
		}

		public OracleCluster NewCluster(string clusterName)
		{
			OracleCluster cluster = new OracleCluster(
				clusterName, Name, ConnectionSupport);
			cluster.IsNotCreated = true;

			return cluster;
		}

		/// <summary>
		/// Same factory pattern, for a materialized view; NewMaterializedViewLog below does the
		/// same for a log.
		/// </summary>
		public OracleMaterializedView NewMaterializedView(
			string mviewName)
		{
			OracleMaterializedView mview = new OracleMaterializedView(
				mviewName, Name, ConnectionSupport);

			mview.IsNotCreated = true;
			return mview;
		}

		public OracleMaterializedViewLog NewMaterializedViewLog(
			string mviewLogName)
		{
			OracleMaterializedViewLog mviewLog = new OracleMaterializedViewLog(
				mviewLogName, Name, ConnectionSupport);

			mviewLog.IsNotCreated = true;
			return mviewLog;
		}

		#endregion
        
		#region IContainerObject Members

		/// <summary>
		/// Adds the collections themselves, not their contents, in an order that differs from lw. A
		/// non-PUBLIC schema always gets tables, views, packages, procedures, functions, triggers,
		/// sequences, synonyms, clusters and links. User types, materialized views with their logs,
		/// and XML schemas are added only when SupportsObjects, SupportsMViews and
		/// SupportsXmlSchemas are reported.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, 
			bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			if (Name != "PUBLIC")
			{
                list.Add(lx);
				list.Add(ly);
                list.Add(md);
                list.Add(mb);
                list.Add(mc);
				list.Add(mi);
            
				// The array, object and table type collections reach this list only through me,
				// which InternalCreateUserTypes fills with them.
				if (ConnectionSupport.IsSupported("SupportsObjects"))
					list.Add(me);

                list.Add(ma);

				if (ConnectionSupport.IsSupported("SupportsMViews"))
				{
					list.Add(mk);
					list.Add(ml);
				}

                list.Add(lz);

				list.Add(mm);
                list.Add(r);

                if (ConnectionSupport.IsSupported("SupportsXmlSchemas"))
                    list.Add(mj);
            }
			else
			{
				// PUBLIC lists only synonyms and database links, the same two groups
				// GetSchemaInfoGroups returns for it.
				list.Add(lz);
				list.Add(r);
			}
		}

		public void ClearChildren()
		{

		}
		#endregion
    }
}
