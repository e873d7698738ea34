/*
 * Represents one Oracle schema as a node in the object tree. The constructor builds twelve folder
 * collections, each bound to a loader method that reads the Oracle data dictionary when the folder
 * is filled. For the dictionary queries, the effective SchemaType picks one of three sources: the
 * sys.user_* views, sys.all_* filtered by this schema's name, or sys.all_* across every owner.
 * Find methods search these collections by name and load them first when they are empty. Create
 * methods open an editor on a new, not-yet-created object, the OnRun handlers pass a template to
 * ObjectActionRunner, and OnDelete drops the whole user with CASCADE.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleSchema : DbObject
	{
		/// <summary>
		/// Every folder below is built in the constructor with a loader delegate. Only the types
		/// folder holds the three type folders instead of database rows.
		/// </summary>
		private DbObjectCollection tables;
		private DbObjectCollection views;
		private DbObjectCollection synonyms;
		private DbObjectCollection sequences;
		private DbObjectCollection procedures;
		private DbObjectCollection functions;
		private DbObjectCollection packages;
		private DbObjectCollection types;
		private DbObjectCollection varyingArrayTypes;
		private DbObjectCollection objectTypes;
		private DbObjectCollection nestedTableTypes;
		private DbObjectCollection triggers;

		/// <summary>
		/// The path is the display text of the connection's tree node, which ServiceManager looks
		/// up from this schema's connection support.
		/// </summary>
		public override string Path
		{
			get
			{
				return ((INode)ServiceManager.Connections.GetConnection(ConnectionSupport)).Text;
			}
		}

		/// <summary>
		/// Browsable(false) hides this from a property grid. The getter and setter only pass
		/// through to the base class.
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
		/// Only the tables folder is exposed as a property. The other folders are reached through
		/// GetChildNodes.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Tables
		{
			get
			{
				return this.tables;
			}
		}

		/// <summary>
		/// The effective mode is worked out on each read from the Oracle connection support. If the
		/// connection is in CurrentUser mode but its Database differs from this schema's Name, the
		/// result becomes CustomUser. For example, with Database "HR" and a schema node "SCOTT",
		/// the loaders read sys.all_* filtered on owner 'SCOTT' instead of the user_* views. Any
		/// other combination returns the connection's mode unchanged.
		/// </summary>
		[Browsable(false)]
		public SchemaType SchemaType
		{
			get
			{
				JallaRel.DbTools.Oracle.OracleDataConnectionSupport oracleDataConnectionSupport = (JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.ConnectionSupport;
				if (oracleDataConnectionSupport.SchemaType == SchemaType.CurrentUser && oracleDataConnectionSupport.Database != this.Name)
				{
					return SchemaType.CustomUser;
				}
				return oracleDataConnectionSupport.SchemaType;
			}
		}

		/// <summary>
		/// The owner passed to the base is empty. Every folder except types shares one
		/// NameComparer2 instance, and the types folder is given no comparer. The loader methods
		/// are only stored as delegates here and are not called, so constructing a schema runs no
		/// queries.
		/// </summary>
		public OracleSchema(string name, IDataConnectionSupport dataConnectionSupport) : base(name, "", dataConnectionSupport)
		{
			base.ObjectType = "Schema";
			base.ObjectImageIndex = 1;
			IComparer comparer = new NameComparer2();
			this.tables = new DbObjectCollection(ResourceStrings.Tables(), new ListLoader(this.LoadTables), comparer);
			this.views = new DbObjectCollection(ResourceStrings.Views(), new ListLoader(this.LoadViews), comparer);
			this.synonyms = new DbObjectCollection(UiStrings.Synonyms(), new ListLoader(this.LoadSynonyms), comparer);
			this.sequences = new DbObjectCollection(UiStrings.Sequences(), new ListLoader(this.LoadSequences), comparer);
			this.procedures = new DbObjectCollection(ResourceStrings.Procedures(), new ListLoader(this.LoadProcedures), comparer);
			this.functions = new DbObjectCollection(ResourceStrings.Functions(), new ListLoader(this.LoadFunctions), comparer);
			this.packages = new DbObjectCollection(UiStrings.Packages(), new ListLoader(this.LoadPackages), comparer);
			this.types = new DbObjectCollection(UiStrings.Types(), new ListLoader(this.LoadTypeFolders));
			this.varyingArrayTypes = new DbObjectCollection(UiStrings.VaryingArrayTypes(), new ListLoader(this.LoadVaryingArrayTypes), comparer);
			this.objectTypes = new DbObjectCollection(UiStrings.ObjectTypes(), new ListLoader(this.LoadObjectTypes), comparer);
			this.nestedTableTypes = new DbObjectCollection(UiStrings.NestedTableTypes(), new ListLoader(this.LoadNestedTableTypes), comparer);
			this.triggers = new DbObjectCollection(ResourceStrings.Triggers(), new ListLoader(this.LoadTriggers), comparer);
			// Each folder gets a context menu whose handler runs the template named in that
			// handler's body. For example, the synonym item calls OnRunProcedureAction, which runs
			// SynonymTemplate. Check the handler body, not its name, before rewiring an item.
			this.tables.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(ResourceStrings.NewTable(), new EventHandler(this.OnRunTableAction))
			});
			this.views.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(ResourceStrings.NewView(), new EventHandler(this.OnRunViewAction))
			});
			this.synonyms.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewSynonym(), new EventHandler(this.OnRunProcedureAction))
			});
			this.sequences.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewSequence(), new EventHandler(this.OnRunPackageAction))
			});
			this.procedures.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(ResourceStrings.NewProcedure(), new EventHandler(this.OnRunSynonymAction))
			});
			this.functions.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(ResourceStrings.NewFunction(), new EventHandler(this.OnRunSequenceAction))
			});
			this.packages.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewPackage(), new EventHandler(this.OnRunTriggerAction))
			});
			// The types parent folder offers all three "new type" items, using the same handlers
			// as the three type subfolders below.
			this.types.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewVaryingArrayType(), new EventHandler(this.OnRunTypeAction)),
				new ContextMenuItem(UiStrings.NewObjectType(), new EventHandler(this.OnRunObjectAction)),
				new ContextMenuItem(UiStrings.NewNestedTableType(), new EventHandler(this.OnRunFunctionAction))
			});
			this.varyingArrayTypes.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewVaryingArrayType(), new EventHandler(this.OnRunTypeAction))
			});
			this.objectTypes.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewObjectType(), new EventHandler(this.OnRunObjectAction))
			});
			this.nestedTableTypes.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewNestedTableType(), new EventHandler(this.OnRunFunctionAction))
			});
			// The trigger item calls OnRunSourceAction, which runs TriggerTemplate.
			this.triggers.SetMenuItems(new ContextMenuItem[]
			{
				new ContextMenuItem(UiStrings.NewTrigger(), new EventHandler(this.OnRunSourceAction))
			});
		}

		/// <summary>
		/// This doubles each single quote so the value can sit inside a single-quoted SQL literal
		/// built by string.Format. For example, O'NEIL becomes O''NEIL. A null input returns null.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// The tables folder is searched first and the views folder second, and the first name
		/// accepted by IdentifierQuoter.AreEqual wins. The method returns null when neither folder
		/// matches. A folder is loaded only when its count is zero, so a folder that loads no rows
		/// is queried again on the next call.
		/// </summary>
		public IMetaDataTable FindTable(string name)
		{
			if (this.tables.Count == 0)
			{
				this.tables.LoadObjects();
			}
			foreach (IMetaDataTable metaDataTable in this.tables)
			{
				if (IdentifierQuoter.GetInstance().AreEqual(name, ((IMetaDataObject)metaDataTable).Name))
				{
					return metaDataTable;
				}
			}
			// Views are loaded and searched only after no table matched. Their entries are cast to
			// IMetaDataTable just like the tables.
			if (this.views.Count == 0)
			{
				this.views.LoadObjects();
			}
			foreach (IMetaDataTable metaDataTable2 in this.views)
			{
				if (IdentifierQuoter.GetInstance().AreEqual(name, ((IMetaDataObject)metaDataTable2).Name))
				{
					return metaDataTable2;
				}
			}
			return null;
		}

		/// <summary>
		/// Only the procedures folder is searched. Functions live in their own folder and are found
		/// through FindFunction, although both return OracleProcedure.
		/// </summary>
		public OracleProcedure FindProcedure(string name)
		{
			if (this.procedures.Count == 0)
			{
				this.procedures.LoadObjects();
			}
			foreach (OracleProcedure oracleProcedure in this.procedures)
			{
				if (IdentifierQuoter.GetInstance().AreEqual(name, oracleProcedure.Name))
				{
					return oracleProcedure;
				}
			}
			return null;
		}

		/// <summary>
		/// This mirrors FindProcedure over the functions folder, which LoadFunctions fills with
		/// OracleProcedure objects flagged as functions.
		/// </summary>
		public OracleProcedure FindFunction(string name)
		{
			if (this.functions.Count == 0)
			{
				this.functions.LoadObjects();
			}
			foreach (OracleProcedure oracleProcedure in this.functions)
			{
				if (IdentifierQuoter.GetInstance().AreEqual(name, oracleProcedure.Name))
				{
					return oracleProcedure;
				}
			}
			return null;
		}

		/// <summary>
		/// This lazily loads the packages folder, then returns the first package whose name
		/// IdentifierQuoter accepts, or null.
		/// </summary>
		public OraclePackage FindPackage(string name)
		{
			if (this.packages.Count == 0)
			{
				this.packages.LoadObjects();
			}
			foreach (OraclePackage oraclePackage in this.packages)
			{
				if (IdentifierQuoter.GetInstance().AreEqual(name, oraclePackage.Name))
				{
					return oraclePackage;
				}
			}
			return null;
		}

		/// <summary>
		/// SchemaQueryBuilder supplies the query text for the server version and effective mode.
		/// Each row becomes an OracleTable built from the open reader.
		/// </summary>
		private void LoadTables(IList list)
		{
			string tableCommand = SchemaQueryBuilder.GetTablesQuery(((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.ConnectionSupport).ServerVersionNumber, this.SchemaType);
			// Only in CustomUser mode is the query formatted, with the escaped schema name as
			// argument {0]. The other modes use the builder's text as returned.
			if (this.SchemaType == SchemaType.CustomUser)
			{
				tableCommand = string.Format(tableCommand, EscapeLiteral(this.Name));
			}
			IDataReader dataReader = null;
			try
			{
				dataReader = this.ConnectionSupport.ExecuteReader(tableCommand);
				while (dataReader.Read())
				{
					OracleTable oracleTable = new OracleTable(dataReader, this.ConnectionSupport);
					list.Add(oracleTable);
				}
			}
            finally
            {
                // The finally block closes the reader even when a row constructor throws. It is
                // skipped when ExecuteReader failed, because the reader is still null then, and
                // when the reader is already closed.
                if (dataReader != null)
                {
                    if (((IDataReader)dataReader).IsClosed == false)
                    {
                        dataReader.Close();
                    }
                }
            }
		}

		/// <summary>
		/// The query source follows the effective mode. CustomUser joins all_objects to all_views
		/// on this schema's name, AllObjects joins them on matching owner across every schema, and
		/// CurrentUser uses user_objects and user_views. Each row is handed whole to the OracleView
		/// constructor.
		/// </summary>
		private void LoadViews(IList list)
		{
			IDataReader dataReader = null;
			// There is no default case. For any other SchemaType value the reader stays null and
			// the list is left untouched.
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT o.object_name, o.owner, o.status, o.created, o.last_ddl_time, v.* FROM sys.all_objects o, sys.all_views v WHERE o.object_type = 'VIEW' AND o.owner = '{0}' AND v.owner = '{0}' AND o.object_name = v.view_name", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT o.object_name, o.owner, o.status, o.created, o.last_ddl_time, v.* FROM sys.all_objects o, sys.all_views v WHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND o.owner = v.owner");
				break;
			case SchemaType.CurrentUser:
				// Here the USER pseudo-column stands in the owner position, because the user_*
				// views have no owner column.
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT o.object_name, user, o.status, o.created, o.last_ddl_time, v.* FROM sys.user_objects o, sys.user_views v WHERE o.object_type = 'VIEW' AND o.object_name = v.view_name");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleView oracleView = new OracleView(dataReader, this.ConnectionSupport);
					list.Add(oracleView);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// The three-way mode split is the same as in LoadViews. CustomUser filters both
		/// all_objects and all_synonyms on the escaped schema name, and CurrentUser puts USER in
		/// the last column, where the other queries put o.owner.
		/// </summary>
		private void LoadSynonyms(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT s.synonym_name, o.status, o.created, o.last_ddl_time,s.table_owner, s.table_name, s.db_link, o.owner FROM sys.all_objects o, sys.all_synonyms s WHERE o.object_type = 'SYNONYM' AND o.owner = '{0}' AND s.owner = '{0}' AND o.object_name = s.synonym_name ", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT s.synonym_name, o.status, o.created, o.last_ddl_time, s.table_owner, s.table_name, s.db_link, o.owner FROM sys.all_objects o, sys.all_synonyms s WHERE o.object_type = 'SYNONYM' AND o.object_name = s.synonym_name AND o.owner = s.owner ");
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT s.synonym_name, o.status, o.created, o.last_ddl_time,s.table_owner, s.table_name, s.db_link, user FROM sys.user_objects o, sys.user_synonyms s WHERE o.object_type = 'SYNONYM' AND o.object_name = s.synonym_name");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleSynonym oracleSynonym = new OracleSynonym(dataReader, this.ConnectionSupport);
					list.Add(oracleSynonym);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// The mode split is the same as in the other loaders, but all_sequences names its owner
		/// column sequence_owner. The CustomUser filter and the AllObjects join therefore use that
		/// column instead of owner.
		/// </summary>
		private void LoadSequences(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT s.sequence_name, o.status, o.created, o.last_ddl_time,s.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, o.owner FROM sys.all_objects o, sys.all_sequences s WHERE o.object_type = 'SEQUENCE' AND o.owner = '{0}' AND s.sequence_owner = '{0}' AND o.object_name = s.sequence_name ", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT s.sequence_name, o.status, o.created, o.last_ddl_time, s.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, o.owner FROM sys.all_objects o, sys.all_sequences s WHERE o.object_type = 'SEQUENCE' AND o.object_name = s.sequence_name AND o.owner = s.sequence_owner ");
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT s.sequence_name, o.status, o.created, o.last_ddl_time,s.min_value, s.max_value, s.increment_by, s.cycle_flag, s.order_flag, s.cache_size, s.last_number, user FROM sys.user_objects o, sys.user_sequences s WHERE o.object_type = 'SEQUENCE' AND o.object_name = s.sequence_name");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleSequence oracleSequence = new OracleSequence(dataReader, this.ConnectionSupport);
					list.Add(oracleSequence);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// Procedures are read from all_objects or user_objects alone, with object_type
		/// 'PROCEDURE'; no source text is fetched here. Each row becomes an OracleProcedure with
		/// this schema as parent.
		/// </summary>
		private void LoadProcedures(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT o.object_name, o.status, o.created, o.last_ddl_time, o.object_id, o.owner FROM sys.all_objects o WHERE o.object_type = 'PROCEDURE' AND o.owner = '{0}'", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT object_name, status, created, last_ddl_time, object_id, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE'");
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT object_name, status, created, last_ddl_time, object_id, user FROM sys.user_objects WHERE object_type = 'PROCEDURE'");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					// The false argument marks the object as a procedure. LoadFunctions passes
					// true for the same constructor.
					OracleProcedure oracleProcedure = new OracleProcedure(dataReader, this, false, this.ConnectionSupport);
					list.Add(oracleProcedure);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// This is the same as LoadProcedures except for object_type 'FUNCTION' and the true flag
		/// passed to the OracleProcedure constructor.
		/// </summary>
		private void LoadFunctions(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT o.object_name, o.status, o.created, o.last_ddl_time, o.object_id, o.owner FROM sys.all_objects o WHERE o.object_type = 'FUNCTION' AND o.owner = '{0}'", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT object_name, status, created, last_ddl_time, object_id, owner FROM sys.all_objects WHERE object_type = 'FUNCTION'");
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT object_name, status, created, last_ddl_time, object_id, user FROM sys.user_objects WHERE object_type = 'FUNCTION'");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleProcedure oracleProcedure = new OracleProcedure(dataReader, this, true, this.ConnectionSupport);
					list.Add(oracleProcedure);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// Each package spec is outer-joined with (+) to its PACKAGE BODY row. A spec without a
		/// body still appears, with BODY and BODYSTATUS null, so the OraclePackage constructor can
		/// tell whether a body exists.
		/// </summary>
		private void LoadPackages(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT o.object_name, o.status, o.created, o.last_ddl_time, b.object_name AS BODY, b.status AS BODYSTATUS, o.owner FROM sys.all_objects o, (SELECT object_name, status FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' AND owner = '{0}') b WHERE o.object_type = 'PACKAGE' AND owner = '{0}' AND o.object_name = b.object_name (+)", EscapeLiteral(this.Name)));
				break;
			case SchemaType.AllObjects:
				// Bodies are joined by name and owner, so packages with the same name in
				// different schemas keep their own body.
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT p.object_name, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, b.status AS BODYSTATUS, p.owner FROM sys.all_objects p, (SELECT object_name, status, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY') b WHERE p.object_type = 'PACKAGE' AND p.object_name = b.object_name (+) AND p.owner = b.owner (+)");
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader("SELECT p.object_name, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, b.status AS BODYSTATUS, user FROM sys.user_objects p,  (SELECT object_name, status FROM sys.user_objects WHERE object_type = 'PACKAGE BODY') b WHERE p.object_type = 'PACKAGE' AND p.object_name = b.object_name (+)");
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OraclePackage oraclePackage = new OraclePackage(dataReader, this, this.ConnectionSupport);
					list.Add(oraclePackage);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// This adds the three type folders themselves rather than database rows, in the order
		/// varying array, object, nested table.
		/// </summary>
		private void LoadTypeFolders(IList list)
		{
			list.Add(this.varyingArrayTypes);
			list.Add(this.objectTypes);
			list.Add(this.nestedTableTypes);
		}

		/// <summary>
		/// Collection types are read from all_coll_types or user_coll_types joined to their TYPE
		/// objects. Only rows whose coll_type equals the uppercased value are kept.
		/// </summary>
		private void LoadVaryingArrayTypes(IList list)
		{
			IDataReader dataReader = null;
			// The SQL wraps this value in UPPER, so it is compared as 'VARYING ARRAY'.
			// CreateVaryingArrayType assigns the same text to CollectionType.
			string value = "VARYING ARRAY";
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner FROM (SELECT object_name, owner, status, created, last_ddl_time FROM sys.all_objects WHERE object_type = 'TYPE') o, sys.all_coll_types t WHERE o.owner = '{0}' AND o.object_name = t.type_name and t.coll_type = UPPER('{1}')", EscapeLiteral(this.Name), value));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner FROM (SELECT object_name, owner, status, created, last_ddl_time FROM sys.all_objects WHERE object_type = 'TYPE') o, sys.all_coll_types t WHERE o.owner = t.owner AND o.object_name = t.type_name and t.coll_type = UPPER('{0}')", value));
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, user FROM sys.user_objects o, sys.user_coll_types t WHERE o.object_name = t.type_name AND o.object_type = 'TYPE' and t.coll_type = UPPER('{0}')", value));
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleCollectionType oracleCollectionType = new OracleCollectionType(dataReader, this.ConnectionSupport);
					list.Add(oracleCollectionType);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// This uses the same queries as LoadVaryingArrayTypes. Only the collection kind differs,
		/// and the rows become OracleCollectionType objects as well.
		/// </summary>
		private void LoadNestedTableTypes(IList list)
		{
			IDataReader dataReader = null;
			// This is compared through UPPER('Table'), so coll_type must be 'TABLE'. That is the
			// value CreateNestedTableType sets.
			string value = "Table";
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner FROM (SELECT object_name, owner, status, created, last_ddl_time FROM sys.all_objects WHERE object_type = 'TYPE') o, sys.all_coll_types t WHERE o.owner = '{0}' AND o.object_name = t.type_name and t.coll_type = UPPER('{1}')", EscapeLiteral(this.Name), value));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, t.owner FROM (SELECT object_name, owner, status, created, last_ddl_time FROM sys.all_objects WHERE object_type = 'TYPE') o, sys.all_coll_types t WHERE o.owner = t.owner AND o.object_name = t.type_name and t.coll_type = UPPER('{0}')", value));
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.type_name, o.status, o.created, o.last_ddl_time, t.coll_type, t.upper_bound, t.elem_type_mod, t.elem_type_owner, t.elem_type_name, t.length, t.precision, user FROM sys.user_objects o, sys.user_coll_types t WHERE o.object_name = t.type_name AND o.object_type = 'TYPE' and t.coll_type = UPPER('{0}')", value));
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleCollectionType oracleCollectionType = new OracleCollectionType(dataReader, this.ConnectionSupport);
					list.Add(oracleCollectionType);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// Each result row joins three subqueries: all_types or user_types rows with typecode
		/// 'OBJECT', their TYPE rows from the objects view, and an outer-joined TYPE BODY row.
		/// Types without a body keep null body and bodystatus. In AllObjects mode, every join also
		/// matches on owner.
		/// </summary>
		private void LoadObjectTypes(IList list)
		{
			IDataReader dataReader = null;
			string value = "Object";
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("select t.type_name, o.status, o.created, o.last_ddl_time, t.typecode, b.body, b.bodystatus, t.owner from (select type_name, typecode, owner from sys.all_types where owner = '{0}' and typecode = 'OBJECT') t, (select status, created, last_ddl_time, object_name from sys.all_objects where owner = '{0}' and object_type = 'TYPE') o, (select object_name as body, status as bodystatus from sys.all_objects where owner = '{0}' and object_type = 'TYPE BODY') b where t.type_name = o.object_name and t.type_name = b.body (+)", EscapeLiteral(this.Name), value));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("select t.type_name, o.status, o.created, o.last_ddl_time, t.typecode, b.body, b.bodystatus, t.owner from (select type_name, typecode, owner from sys.all_types where typecode = 'OBJECT') t, (select status, created, last_ddl_time, object_name, owner from sys.all_objects where object_type = 'TYPE') o, (select object_name as body, status as bodystatus, owner from sys.all_objects where object_type = 'TYPE BODY') b where t.type_name = o.object_name and t.type_name = b.body (+) and t.owner = o.owner and t.owner = b.owner (+)", value));
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("select t.type_name, o.status, o.created, o.last_ddl_time, t.typecode, b.body, b.bodystatus, user from (select type_name, typecode from sys.user_types where typecode = 'OBJECT') t, (select status, created, last_ddl_time, object_name from sys.user_objects where object_type = 'TYPE') o, (select object_name as body, status as bodystatus from sys.user_objects where object_type = 'TYPE BODY') b where t.type_name = o.object_name and t.type_name = b.body (+)", value));
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleObjectType oracleObjectType = new OracleObjectType(dataReader, this, this.ConnectionSupport);
					list.Add(oracleObjectType);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// Triggers come from all_triggers or user_triggers joined to their TRIGGER rows, with the
		/// object status renamed to valid. The CurrentUser query selects USER before t.*, so its
		/// trigger columns sit one position later than in the other two queries.
		/// </summary>
		private void LoadTriggers(IList list)
		{
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.all_objects o, sys.all_triggers t WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name = '{1}') AND o.object_name = t.trigger_name", EscapeLiteral(this.Name), string.Empty));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.all_objects o, sys.all_triggers t WHERE o.object_type = 'TRIGGER' AND o.owner = t.owner AND ('{0}' IS NULL OR o.owner ='{0}')AND ('{1}' IS NULL OR t.table_name = '{1}') AND o.object_name = t.trigger_name", string.Empty, string.Empty));
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT user, t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.user_objects o, sys.user_triggers t WHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.table_name = '{0}') AND o.object_name = t.trigger_name", string.Empty));
				break;
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					OracleTrigger oracleTrigger = new OracleTrigger(dataReader, this.ConnectionSupport);
					list.Add(oracleTrigger);
				}
				dataReader.Close();
			}
		}

		/// <summary>
		/// Joins the source lines in line order into one string, with non-printable characters
		/// removed. Returns an empty string when no rows match. In the all-objects view the owner
		/// picks the object among those of the same name in other schemas.
		/// </summary>
		public string GetSourceText(string type, string name, string owner)
		{
			// In CustomUser mode the type is matched with LIKE, so % and _ in the type argument
			// act as wildcards. The owner comes from this schema's Name, and the owner parameter
			// is ignored. CurrentUser mode also ignores the owner parameter.
			IDataReader dataReader = null;
			switch (this.SchemaType)
			{
			case SchemaType.CustomUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT owner, name, type, line, text FROM sys.all_source WHERE type LIKE '{0}' AND owner = '{1}' AND name = '{2}' ORDER BY line", EscapeLiteral(type), EscapeLiteral(this.Name), EscapeLiteral(name)));
				break;
			case SchemaType.AllObjects:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT owner, name, type, line, text FROM sys.all_source WHERE type = '{0}' AND owner = '{1}' AND name = '{2}' ORDER BY line", EscapeLiteral(type), EscapeLiteral(owner), EscapeLiteral(name)));
				break;
			case SchemaType.CurrentUser:
				dataReader = this.ConnectionSupport.ExecuteReader(string.Format("SELECT user, name, type, line, text FROM sys.user_source WHERE type = '{0}' AND name = '{1}' ORDER BY line", EscapeLiteral(type), EscapeLiteral(name)));
				break;
			}
			StringBuilder stringBuilder = new StringBuilder(256);
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					// Column index 4 is the text column in all three queries. Each line is
					// appended without a separator, in the ORDER BY line order.
					stringBuilder.Append(DbScriptHelper.RemoveNonPrintable(dataReader.GetString(4)));
				}
				dataReader.Close();
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The isFunction flag picks between a procedure and a function, and the new object takes
		/// this schema as its parent. It is marked as not yet created before the document opens, so
		/// the opened document sees it as a new object.
		/// </summary>
		public void CreateProcedure(string name, bool isFunction)
		{
			OracleProcedure oracleProcedure = new OracleProcedure(name, this, isFunction, this.ConnectionSupport);
			oracleProcedure.IsNotCreated = true;
			((DbObject)oracleProcedure).OpenDocument();
		}

		/// <summary>
		/// A new view is given this schema's Name as owner, flagged as not created, and then opened
		/// in a document.
		/// </summary>
		public void CreateView(string name)
		{
			OracleView oracleView = new OracleView(name, this.Name, this.ConnectionSupport);
			oracleView.IsNotCreated = true;
			oracleView.OpenDocument();
		}

		/// <summary>
		/// A new table follows the same pattern as CreateView: owner is this schema's Name, the
		/// IsNotCreated flag is set first, then the document opens.
		/// </summary>
		public void CreateTable(string name)
		{
			OracleTable oracleTable = new OracleTable(name, this.Name, this.ConnectionSupport);
			oracleTable.IsNotCreated = true;
			oracleTable.OpenDocument();
		}

		/// <summary>
		/// A new synonym is given this schema's Name as owner, flagged as not created, and then
		/// opened.
		/// </summary>
		public void CreateSynonym(string name)
		{
			OracleSynonym oracleSynonym = new OracleSynonym(name, this.Name, this.ConnectionSupport);
			oracleSynonym.IsNotCreated = true;
			oracleSynonym.OpenDocument();
		}

		/// <summary>
		/// A new sequence is given this schema's Name as owner, flagged as not created, and then
		/// opened.
		/// </summary>
		public void CreateSequence(string name)
		{
			OracleSequence oracleSequence = new OracleSequence(name, this.Name, this.ConnectionSupport);
			oracleSequence.IsNotCreated = true;
			oracleSequence.OpenDocument();
		}

		/// <summary>
		/// Like a procedure, a new package takes the schema object itself as parent rather than
		/// just its name.
		/// </summary>
		public void CreatePackage(string name)
		{
			OraclePackage oraclePackage = new OraclePackage(name, this, this.ConnectionSupport);
			oraclePackage.IsNotCreated = true;
			oraclePackage.OpenDocument();
		}

		public void CreateVaryingArrayType(string name)
		{
			OracleCollectionType oracleCollectionType = new OracleCollectionType(name, this.Name, this.ConnectionSupport);
			// "VARYING ARRAY" is the same coll_type value that LoadVaryingArrayTypes matches.
			oracleCollectionType.CollectionType = "VARYING ARRAY";
			oracleCollectionType.IsNotCreated = true;
			oracleCollectionType.OpenDocument();
		}

		public void CreateNestedTableType(string name)
		{
			OracleCollectionType oracleCollectionType = new OracleCollectionType(name, this.Name, this.ConnectionSupport);
			// "TABLE" is the value that UPPER('Table') produces in LoadNestedTableTypes.
			oracleCollectionType.CollectionType = "TABLE";
			oracleCollectionType.IsNotCreated = true;
			oracleCollectionType.OpenDocument();
		}

		/// <summary>
		/// A new object type takes this schema object as parent, the same way LoadObjectTypes
		/// builds its rows.
		/// </summary>
		public void CreateObjectType(string name)
		{
			OracleObjectType oracleObjectType = new OracleObjectType(name, this, this.ConnectionSupport);
			oracleObjectType.IsNotCreated = true;
			oracleObjectType.OpenDocument();
		}

		/// <summary>
		/// A new trigger is given this schema's Name as owner, flagged as not created, and then
		/// opened.
		/// </summary>
		public void CreateTrigger(string name)
		{
			OracleTrigger oracleTrigger = new OracleTrigger(name, this.Name, this.ConnectionSupport);
			oracleTrigger.IsNotCreated = true;
			oracleTrigger.OpenDocument();
		}

		/// <summary>
		/// This runs ObjectActionRunner with an empty template and this schema's name.
		/// </summary>
		public void OnCreateObject(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, "", this.Name);
		}

		/// <summary>
		/// This calls ObjectRefresher with the connection support and this schema's name. The
		/// context menu wires it to the ScriptOptions item.
		/// </summary>
		public void OnRefreshSchema(object sender, EventArgs e)
		{
			ObjectRefresher.Refresh(this.ConnectionSupport, this.Name);
		}

		/// <summary>
		/// Each OnRun handler passes one template string and this schema's name to
		/// ObjectActionRunner. The folder menus in the constructor decide which handler each item
		/// calls.
		/// </summary>
		public void OnRunTableAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, ResourceStrings.TableTemplate(), this.Name);
		}

		public void OnRunViewAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, ResourceStrings.ViewTemplate(), this.Name);
		}

		/// <summary>
		/// This runs the synonym template and is wired to the synonyms folder's menu item.
		/// </summary>
		public void OnRunProcedureAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.SynonymTemplate(), this.Name);
		}

		public void OnRunPackageAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.SequenceTemplate(), this.Name);
		}

		/// <summary>
		/// This runs the procedure template and is wired to the procedures folder's menu item.
		/// </summary>
		public void OnRunSynonymAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, ResourceStrings.ProcedureTemplate(), this.Name);
		}

		public void OnRunSequenceAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, ResourceStrings.FunctionTemplate(), this.Name);
		}

		/// <summary>
		/// This runs the package template and is wired to the packages folder's menu item.
		/// </summary>
		public void OnRunTriggerAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.PackageTemplate(), this.Name);
		}

		public void OnRunTypeAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.VaryingArrayTemplate(), this.Name);
		}

		public void OnRunFunctionAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.NestedTableTemplate(), this.Name);
		}

		public void OnRunObjectAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, UiStrings.ObjectTypeTemplate(), this.Name);
		}

		public void OnRunSourceAction(object sender, EventArgs e)
		{
			ObjectActionRunner.Run(this.ConnectionSupport, ResourceStrings.TriggerTemplate(), this.Name);
		}

		/// <summary>
		/// The references submenu item shows a ProcedureDialog through ShowObjectInformation(true).
		/// </summary>
		private void OnReferencesInformation(object sender, EventArgs e)
		{
			this.ShowObjectInformation(true);
		}

		/// <summary>
		/// The SQL compare submenu item shows a SchemaEditDialog through
		/// ShowObjectInformation(false).
		/// </summary>
		private void OnSqlCompareInformation(object sender, EventArgs e)
		{
			this.ShowObjectInformation(false);
		}

		/// <summary>
		/// The flag picks the dialog type, and TaskRunner runs it. Any exception from building or
		/// running the dialog is caught and shown through ServiceManager.Messages with a null first
		/// argument, so it never leaves the menu handler.
		/// </summary>
		private void ShowObjectInformation(bool references)
		{
			try
			{
				DialogBase dialog;
				if (references)
				{
					dialog = new ProcedureDialog(this.ConnectionSupport, this);
				}
				else
				{
					dialog = new SchemaEditDialog(this.ConnectionSupport, this);
				}
				TaskRunner.Run(dialog);
			}
			catch (Exception exception)
			{
                ServiceManager.Messages.ShowError(null,exception);
			}
		}

		/// <summary>
		/// The " (current user)" suffix appears only when the effective SchemaType is CurrentUser.
		/// That is the case only when the connection is in that mode and its Database equals this
		/// schema's Name.
		/// </summary>
		public override string GetDisplayName()
		{
			if (this.SchemaType == SchemaType.CurrentUser)
			{
				return base.Text + " (current user)";
			}
			return base.Text;
		}

		/// <summary>
		/// This returns the result of DataConnectionSupport.SelectObjectScope for this schema,
		/// given the show-owned and show-all captions.
		/// </summary>
		public override bool HasDependencies()
		{
			return DataConnectionSupport.SelectObjectScope(this, UiStrings.ShowOwnedObjects(), UiStrings.ShowAllObjects());
		}

		/// <summary>
		/// The server version number comes from the Oracle connection support on each call, and it
		/// decides whether the types folder is shown.
		/// </summary>
		public override INode[] GetChildNodes()
		{
			int serverVersionNumber = ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)this.ConnectionSupport).ServerVersionNumber;
			// At 80000 or above, the types folder is added as the last child. Below that, the same
			// eight folders are returned without it.
			if (serverVersionNumber >= 80000)
			{
				return new INode[]
				{
					this.tables,
					this.views,
					this.synonyms,
					this.sequences,
					this.packages,
					this.procedures,
					this.functions,
					this.triggers,
					this.types
				};
			}
			return new INode[]
			{
				this.tables,
				this.views,
				this.synonyms,
				this.sequences,
				this.packages,
				this.procedures,
				this.functions,
				this.triggers
			};
		}

		/// <summary>
		/// The menu has three entries: a new-script item, an object-information submenu holding the
		/// references and SQL compare items, and a script-options item that calls OnRefreshSchema.
		/// </summary>
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] array = new ContextMenuItem[3];
			array[0] = new ContextMenuItem(ResourceStrings.NewScript(), new EventHandler(this.OnCreateObject));
			array[1] = new ContextMenuItem(UiStrings.ObjectInformation());
			array[1].MenuItems.Add(new ContextMenuItem(UiStrings.ReferencesInformation(), IconProvider.GetImage(305), new EventHandler(this.OnReferencesInformation)));
			array[1].MenuItems.Add(new ContextMenuItem(UiStrings.SqlCompareInformation(), IconProvider.GetImage(304), new EventHandler(this.OnSqlCompareInformation)));
			array[2] = new ContextMenuItem(ResourceStrings.ScriptOptions(), IconProvider.GetImage(301), new EventHandler(this.OnRefreshSchema));
			return array;
		}

		/// <summary>
		/// Schemas are never edited in a document. Only their child objects are opened through the
		/// Create methods.
		/// </summary>
		public override bool CanEdit()
		{
			return false;
		}

		/// <summary>
		/// This drops the database user with CASCADE. The wait indicator starts before the try and
		/// stops in the finally block, even when the DROP fails. If ExecuteNonQuery throws, the
		/// base delete, the change event and the output message are all skipped.
		/// </summary>
		public override void OnDelete()
		{
			ServiceManager.Wait.Start();
			try
			{
				// FullName is concatenated into the statement unquoted and unescaped, unlike the
				// EscapeLiteral calls in the query methods.
				this.ConnectionSupport.ExecuteNonQuery("DROP USER " + this.FullName + " CASCADE");
				base.OnDelete();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.SchemaDeleted(), this.FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}
}
