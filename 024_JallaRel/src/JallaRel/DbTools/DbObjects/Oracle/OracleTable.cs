/*
 * Models one Oracle table for the database tree and turns that model into DDL. It fills its
 * columns, constraints, indexes and triggers from the Oracle data dictionary, picking user_* or
 * all_* views by the connection's SchemaType. Owner and name reach that SQL text through
 * EscapeLiteral. GenerateCreateScript writes a full CREATE TABLE script, while GetQualifiedPrefix
 * compares this table with an older OracleTable and emits the ALTER statements that lead from the
 * old one to this one. Menu handlers create new triggers and constraints, and Rename and OnDelete
 * run their DDL on the connection at once.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTable : DbTable
	{
		private string myStatus;
		/// <summary>
		/// Cluster key columns in cluster key order. LoadColumns fills it and GenerateCreateScript
		/// lists it in the CLUSTER clause.
		/// </summary>
		private DbColumnCollection cluColumnCollection;
		private DbObjectCollection myTriggers;
		private DateTime created;
		private DateTime modified;
		private string backedUp;
		private string clusterName;
		private string myTableType;
		/// <summary>
		/// Storage options, read by LoadFromReader and scripted into both the create and the alter
		/// DDL.
		/// </summary>
		private IndexStorage storage;

		public OracleTable(string name, string owner, IDataConnectionSupport connectionSupport) : 
			base(name, owner, connectionSupport)
		{
			// A new table starts as VALID until LoadFromReader reads its real status.
			myStatus = "VALID";
			cluColumnCollection = new DbColumnCollection(this, null);
			// The trigger collection gets ReadTriggers as its loader, so it is filled from the
			// dictionary rather than here.
			myTriggers = new DbObjectCollection(ResourceStrings.TriggersNodeName(), new ListLoader(ReadTriggers));
			storage = new IndexStorage(this, false);

			Triggers.SetMenuItems(new ContextMenuItem[] {new ContextMenuItem(UiStrings.NewTriggerMenuText(), new EventHandler(NewTrigger_Click))});
			// All four constraint menu items share one handler, and NewConstraint_Click tells them
			// apart by their menu text.
			Constraints.SetMenuItems(new ContextMenuItem[] {new ContextMenuItem(UiStrings.NewCheckConstraintMenuText(), new EventHandler(NewConstraint_Click)),
				new ContextMenuItem(ResourceStrings.NewForeignKeyMenuText(), new EventHandler(NewConstraint_Click)),
				new ContextMenuItem(ResourceStrings.NewPrimaryKeyMenuText(), new EventHandler(NewConstraint_Click)),
				new ContextMenuItem(UiStrings.NewUniqueKeyMenuText(), new EventHandler(NewConstraint_Click))});
		}

		/// <summary>
		/// Chains with empty name and owner, then LoadFromReader overwrites both from the current
		/// row.
		/// </summary>
		public OracleTable(IDataReader reader, IDataConnectionSupport connection) : this(String.Empty, String.Empty, connection)
		{
			LoadFromReader(reader);
		}

		[Browsable(false)]
		public DbColumnCollection CluColumns
		{
			get {return cluColumnCollection;}
		}

		[Browsable(false)]
		public DbObjectCollection Triggers
		{
			get {return myTriggers;}
		}

		[ReadOnly(true)]
		public DateTime Created
		{
			get {return created;}
			set {created = value;}
		}

		[Browsable(false)]
		public SchemaType SchemaType
		{
			// The cast requires the connection support to be an OracleDataConnectionSupport; any
			// other type throws InvalidCastException.
			get {return ((OracleDataConnectionSupport)ConnectionSupport).SchemaType;}
		}

		[ReadOnly(true)]
		public string Status
		{
			get {return myStatus;}
			set {myStatus = value;}
		}

		[ReadOnly(true)]
		public string BackedUp
		{
			get {return backedUp;}
			set {backedUp = value;}
		}

		[ReadOnly(true)]
		public string ClusterName
		{
			get {return clusterName;}
			set {clusterName = value;}
		}

		[Browsable(false)]
		public IndexStorage StorageOptions
		{
			get {return storage;}
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get 
			{
				// When the last change time equals the creation time, the table counts as never
				// changed and MinValue is shown. For example, created and modified both at 10:00
				// gives MinValue, while 10:00 and 11:30 gives 11:30.
				if (DateTime.Compare(modified, created) == 0) 
					return DateTime.MinValue;
				else
					return modified;
			}
			set {modified = value;}
		}

		[ReadOnly(true)]
		public string TableType
		{
			get {return myTableType;}
			set 
			{
				myTableType = value;
				// isIot follows the type: it becomes true exactly when the type is null or empty.
				isIot = myTableType == null || myTableType == String.Empty;
			}
		}

		public override object Clone()
		{
			// Only name, owner and connection are passed here; CopyTo2 carries the rest of the
			// state over.
			OracleTable copy = new OracleTable(Name, Owner, ConnectionSupport);
			CopyTo2(copy);
			return copy;
		}

		public override void CopyTableTo(DbObject other)
		{
			base.CopyTableTo(other);
			OracleTable dest = (OracleTable)other;
			dest.BackedUp = backedUp;
			// The private fields are written directly, so the Modified getter's MinValue
			// substitution does not alter the copied value.
			dest.myStatus = myStatus;
			dest.created = created;
			dest.modified = modified;
			dest.ClusterName = clusterName;
			dest.TableType = TableType;
			storage.CopyTo2(dest.StorageOptions);

			dest.Indexes.Clear();
			foreach (OracleIndex index in Indexes)
			{
				// Indexes are rebuilt as new OracleIndex objects owned by dest, so later edits to
				// the copy's indexes do not touch this table's list.
				OracleIndex desti = new OracleIndex(index.Name, dest);
				index.CopyIndexTo(desti, dest);
				dest.Indexes.AddObject(desti);
			}

			dest.Triggers.Clear();
			// Unlike indexes and constraints, triggers are passed to AddObject as they are,
			// without building new objects for dest.
			foreach (OracleTrigger trigg in Triggers)
			{
				dest.Triggers.AddObject(trigg);
			}
			
			dest.Constraints.Clear();
			// PrimaryKey is cleared first and set again only if a primary unique key shows up in
			// the loop below.
			dest.PrimaryKey = null;
			foreach (IOracleConstraint cnstr in Constraints)
			{
				IOracleConstraint destc;
				// Any constraint that is neither a check nor a foreign key is treated as a unique
				// key, and its IsPrimary flag decides whether it becomes dest's PrimaryKey.
				if (cnstr is OracleCheckConstraint)
					destc = new OracleCheckConstraint(cnstr.Name, dest);
				else if (cnstr is OracleForeignKey)
					destc = new OracleForeignKey(cnstr.Name, dest);
				else
				{
					destc = new OracleUniqueKey(cnstr.Name, ((DbUniqueKey)cnstr).IsPrimary, dest);
					if (((OracleUniqueKey)destc).IsPrimary)
					{
						dest.PrimaryKey = (OracleUniqueKey)destc;
					}
				}
					
				cnstr.CopyToTable((DbObject)destc, dest);
				dest.Constraints.AddObject((DbObject)destc);
			}

			dest.CluColumns.Clear();
			foreach (OracleColumn clucol in CluColumns)
			{
				dest.CluColumns.AddObject(clucol);
			}
		}

		public override DbObject CloneWithName(string destOwner, string destName)
		{
			OracleTable table = (OracleTable)base.CloneWithName(destOwner, destName);

			IdentifierQuoter gen = IdentifierQuoter.GetInstance();
			
			// Indexes named after a unique or primary key constraint are dropped from the copy;
			// the others get a _COPY suffix. For example, index IX_A becomes IX_A_COPY, quoted
			// again. Decrementing i after a removal keeps the next index from being skipped.
			for (int i = 0; i < table.Indexes.Count; i++)
			{
				DbIndex index = (DbIndex)table.Indexes[i];
				if (IsConstraintName(index.Name))
				{
					table.Indexes.RemoveObject(index);
					i--;
				}
				else
				{
					index.Name = gen.Quote(gen.Unquote(index.Name) + "_COPY");
				}
			}

			for (int i = 0; i < table.Constraints.Count; i++)
			{
				DbObject cnstr = (DbObject)table.Constraints[i];
				// Every constraint keeps its name with a _COPY suffix added, unquoted first so the
				// suffix lands inside the quotes.
				cnstr.Name = gen.Quote(gen.Unquote(cnstr.Name) + "_COPY");
			}

			// The copy carries no triggers.
			table.Triggers.Clear();

			return table;
		}

		protected override SqlDocument CreateProvider()
		{
			return new OracleDataConnection(ConnectionSupport.Factory, ObjectTypes.OracleTableData);
		}

		public override ChildFactory CreateScriptPage()
		{
			return new DefaultObjectTemplate();
		}

		/// <summary>
		/// Create a new column in the table.
		/// </summary>
		/// <returns>A column object belonging to this table</returns> 
		public override DbColumn CreateColumn()
		{
			// New columns default to VARCHAR2 with length 20, named uniquely from the COLUMN stem
			// within Columns.
			OracleColumn column = new OracleColumn(GetUniqueName(Columns, "COLUMN"), this);
			column.DataType = OracleColumnType.FromTypeName("VARCHAR2");		//NOXLATE
			column.Length = 20;
			return column;
		}

		public override DbIndex CreateIndex()
		{
			// For a table named emp the stem is INDEX_EMP, made unique within Indexes.
			return new OracleIndex(GetUniqueName(Indexes, "INDEX_" + Name.ToUpper()), this);	//NOXLATE!!!
		}

		private OracleTrigger NewTrigger()
		{
			OracleTrigger trigger = new OracleTrigger(GetUniqueName(Triggers, "TRIGGER"), Owner, ConnectionSupport);
			trigger.SetTableName(Name);
			return trigger;
		}

		/// <summary>
		/// Maps a constraint kind to a name prefix and adds the table name. For example, ForeignKey
		/// on table emp gives FK_emp, uppercased to FK_EMP, then made unique among Constraints.
		/// Kinds not in the switch keep their own text, so CheckConstraint gives
		/// CHECKCONSTRAINT_EMP.
		/// </summary>
		public string GetConstraintName(string ctype)
		{
			string name = ctype;
			
			switch (ctype)
			{
				case "ForeignKey":						//NOXLATE
					name = "FK";
					break;
				case "Primary":							//NOXLATE
					name = "PK";
					break;
				case "UniqueKey":						//NOXLATE
					name = "KEY";
					break;
			}

			name += "_" + Name;

			return GetUniqueName(Constraints, name.ToUpper());	//NOXLATE
		}

		public override DbObject CreateConstraint(string ctype)
		{
			// Primary and UniqueKey share one class and differ only in the IsPrimary flag. Every
			// other ctype, including CheckConstraint, yields a check constraint.
			switch (ctype)
			{
				case "ForeignKey":						//NOXLATE
					return new OracleForeignKey(GetConstraintName(ctype), this);
				case "Primary":							//NOXLATE
				case "UniqueKey":						//NOXLATE
					return new OracleUniqueKey(GetConstraintName(ctype), ctype == "Primary", this);	//NOXLATE
				default:
					return new OracleCheckConstraint(GetConstraintName(ctype), this);
			}
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal. For example,
		/// O'Neil becomes O''Neil. Null is returned unchanged.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			if (value == null)
				return null;
			return value.Replace("'", "''");
		}

		protected override void LoadColumns(IList nodes)
		{
			IDataReader reader = null;

			try
			{
				// The CustomUser and AllObjects cases run the same owner-filtered query, while
				// CurrentUser filters by table name only. Each left-joins the cluster columns so
				// column 0 holds the cluster name and column 1 its position in the cluster key.
				switch (SchemaType)
				{
					case SchemaType.CustomUser:
						reader = ConnectionSupport.ExecuteReader(
							String.Format(@"SELECT c.Cluster_name, c.row_num, t.* FROM sys.all_tab_columns t, (select clu.*, rownum row_num from user_clu_columns clu where table_name = '{1}') c WHERE t.owner = '{0}' and t.table_name = '{1}' and t.column_name = c.tab_column_name (+) order by column_id", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
					case SchemaType.CurrentUser:
						reader = ConnectionSupport.ExecuteReader(
							String.Format(@"SELECT c.Cluster_name, c.row_num, t.* FROM sys.user_tab_columns t, (select clu.*, rownum row_num from user_clu_columns clu where table_name = '{0}') c WHERE t.table_name = '{0}' and t.column_name = c.tab_column_name (+) order by column_id", EscapeLiteral(Name)));
						break;
					case SchemaType.AllObjects:
						reader = ConnectionSupport.ExecuteReader(
							String.Format(@"SELECT c.Cluster_name, c.row_num, t.* FROM sys.all_tab_columns t, (select clu.*, rownum row_num from user_clu_columns clu where table_name = '{1}') c WHERE t.owner = '{0}' and t.table_name = '{1}' and t.column_name = c.tab_column_name (+) order by column_id", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
				}
				if (reader != null)
				{
					// Maps cluster key position to the column's zero-based index (column_id minus
					// one). SortedList keeps the entries ordered by cluster position whatever
					// order the rows arrive in.
					SortedList nodestocluster = new SortedList();

					while (reader.Read())
					{
						OracleColumn column = new OracleColumn(reader, this);
						nodes.Add(column);
						if (!StringUtil.IsEmpty(reader.GetString(0)))
						{
							nodestocluster.Add(reader.GetInt32(1), reader.GetInt32(reader.GetOrdinal("column_id")) - 1);

						}
					}
					if (nodestocluster.Count != 0)
					{
						// Cluster columns are added in cluster key order, looked up by index in
						// Columns.
						for (int i = 0; i < nodestocluster.Count; i++) /*NOX*/
						{
							cluColumnCollection.AddObject(Columns[(int)nodestocluster.GetByIndex(i)]);
						}
					}
					reader.Close();

				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}


		protected override void RefreshIndexes(IList nodes)
		{
			// The constraint rows are built against this table's columns, so the columns are
			// loaded first when the list is empty.
			if (Columns.Count == 0)			// Needs the columns to fetch the constraints
				Columns.CreateChildren();

			// Cleared so that a primary key dropped in the database does not survive a reload; it
			// is set again when a P row is read.
			PrimaryKey = null;

			IDataReader reader = null;
			try
			{
				switch (SchemaType)
				{
					case SchemaType.CustomUser:
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT a.*, b.table_name as r_table FROM sys.all_constraints a, sys.all_constraints b WHERE a.owner = '{0}' AND a.table_name = '{1}' AND a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+) ORDER BY a.constraint_name", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
					case SchemaType.CurrentUser:
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT a.*, b.table_name as r_table FROM sys.user_constraints a, sys.user_constraints b WHERE a.table_name = '{0}' AND a.r_constraint_name = b.constraint_name (+) ORDER BY a.constraint_name", EscapeLiteral(Name)));
						break;
					case SchemaType.AllObjects:
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT a.*, b.table_name as r_table FROM sys.all_constraints a, sys.all_constraints b WHERE a.owner = '{0}' AND a.table_name = '{1}' AND a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+) ORDER BY a.constraint_name", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
				}

				if (reader != null)
				{
					while (reader.Read())
					{
						IOracleConstraint cnstr;

						// Dictionary constraint types: C is a check and R a foreign key. Every
						// other type becomes a unique key, and P also marks it as the primary key.
						char type = reader.GetChar(reader.GetOrdinal("constraint_type"));

						switch (type)
						{
							case 'C':
								cnstr = new OracleCheckConstraint(reader, this);
								break;
							case 'R':
								cnstr = new OracleForeignKey(reader, this);
								break;
							default:
								cnstr = new OracleUniqueKey(reader, type == 'P', this);
								if (type == 'P')
									PrimaryKey = (OracleUniqueKey)cnstr;
								break;
						}

						nodes.Add(cnstr);
					}

					reader.Close();
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private void ReadTriggers(IList nodes)
		{
			IDataReader reader = null;
			try
			{
				// Triggers are matched to this table through table_name and joined to all_objects
				// or user_objects for status, creation time and last DDL time.
				switch (SchemaType)
				{
					case SchemaType.CustomUser:
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.all_objects o, sys.all_triggers t WHERE o.object_type = 'TRIGGER' AND o.owner = '{0}' AND t.owner = '{0}' AND ('{1}' IS NULL OR t.table_name = '{1}') AND o.object_name = t.trigger_name", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
					case SchemaType.CurrentUser:
						// user_triggers has no owner column, so the session user is selected first
						// in its place.
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT user, t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.user_objects o, sys.user_triggers t WHERE o.object_type = 'TRIGGER' AND ('{0}' IS NULL OR t.table_name = '{0}') AND o.object_name = t.trigger_name", EscapeLiteral(Name)));
						break;
					case SchemaType.AllObjects:
						reader = ConnectionSupport.ExecuteReader(
							String.Format("SELECT t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.all_objects o, sys.all_triggers t WHERE o.object_type = 'TRIGGER' AND o.owner = t.owner AND ('{0}' IS NULL OR o.owner ='{0}')AND ('{1}' IS NULL OR t.table_name = '{1}') AND o.object_name = t.trigger_name", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;
				}

				if (reader != null)
				{
					while (reader.Read())
					{
						OracleTrigger trigger = new OracleTrigger(reader, ConnectionSupport);
						nodes.Add(trigger);
					}
					reader.Close();
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		/// <summary>
		/// Read child indexes into the list.
		/// </summary>
		/// <param name="nodes">Children will be read into this list.</param>
		protected override void LoadIndexes(IList nodes)
		{
			// Indexes are built against the table's columns, so the columns are loaded when none
			// are present.
			if (Columns.Count == 0)			// Needs the columns to fetch the indexes
				Columns.LoadObjects();

			IDataReader reader = null;
			try
			{
				// Only CurrentUser uses user_indexes; the other schema modes filter all_indexes by
				// owner.
				if (SchemaType == SchemaType.CurrentUser)
				{
					reader = ConnectionSupport.ExecuteReader(
						String.Format("SELECT i.* FROM sys.user_indexes i WHERE table_name = '{0}'", EscapeLiteral(Name)));
				}
				else
				{
					reader = ConnectionSupport.ExecuteReader(
						String.Format("SELECT i.* FROM sys.all_indexes i WHERE table_name = '{1}' AND owner = '{0}'", EscapeLiteral(Owner), EscapeLiteral(Name)));
				}
				

				if (reader != null)
				{
					while (reader.Read())
					{
						OracleIndex index = new OracleIndex(reader, this);
						nodes.Add(index);
					}
					reader.Close();
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		public override void ResetPrimaryKey(DbColumn column)
		{
			// The new key is named PK_ plus the table name, quoted, and covers only the given
			// column.
			string pkname = IdentifierQuoter.GetInstance().Quote("PK_" + Name);
			
			PrimaryKey = new OracleUniqueKey(pkname, true, this);
			PrimaryKey.Columns.AddObject(new DbColumnReference(column));
			
			// Inserted at position 0 so the primary key comes first among the constraints.
			Constraints.InsertObject(0, PrimaryKey);
		}

		public override void RemovePrimaryKey()
		{
			// PrimaryKey must be set here, since its name is read before the base removal runs.
			RemoveIndexNamed(PrimaryKey.Name);
			base.RemovePrimaryKey();
		}

		public override void Describe()
		{
			// The wait indicator is started before the try, and the finally stops it on every
			// exit, including a rethrown error.
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					DescribeTableExtra();

					// Loads each child list and then the column lists of indexes and of index-type
					// constraints, so the whole table is in memory before the change events are
					// raised.
					Columns.LoadObjects();
					Indexes.LoadObjects();
					foreach (DbIndex index in Indexes)
					{
						index.Columns.LoadObjects();
					}
					Constraints.LoadObjects();
					foreach (IOracleConstraint constraint in Constraints)
					{
						if (constraint is DbIndex)
						{
							((DbIndex)constraint).Columns.LoadObjects();
						}
					}
					Triggers.LoadObjects();
					ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
					ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
				}
				catch (FatalDbException ex)
				{
					// A fatal error closes the connection if it is still open, and the exception
					// is always rethrown to the caller.
					if (ConnectionSupport.IsFatalError(ex) && ConnectionSupport.IsOpen)
					{
						ConnectionSupport.Close();
					}
					throw;
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public override bool CanCreate()
		{
			IDataReader reader = null;
			bool exists = false;

			try
			{
				// Looks for a TABLE with this owner whose lowercased name equals the lowercased
				// table name, so the match ignores case.
				reader = ConnectionSupport.ExecuteReader(
					String.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", EscapeLiteral(Owner), "TABLE", EscapeLiteral(Name.ToLower())));

				while (reader.Read())
				{
					// Any row at all sets the result, so true means a table with this name already
					// exists for the owner.
					exists = true;
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}

			return exists;
		}

		private void DescribeTableExtra()
		{
		}

		/// <summary>
		/// The first five columns are read by position: name, owner, status, creation time and last
		/// change time. The rest are read by column name.
		/// </summary>
		protected override void LoadFromReader(IDataReader reader)
		{
			// name
			Name = reader.GetString(0);			//NOXLATE

			// owner
			Owner = reader.GetString(1);		//NOXLATE

			// status
			Status = reader.GetString(2);
			// An INVALID status sets an overlay on the tree icon; any other status clears it with
			// -1.
			if (Status == "INVALID")
				OverlayIndex = 130;
			else
				OverlayIndex = -1;

			// creation date
			object val;
			val = reader.GetValue(3);
			Created = (DateTime)val;
			
			// modified
			val = reader.GetValue(4);
			Modified = (DateTime)val;

			BackedUp = reader.GetString(reader.GetOrdinal("backed_up"));		//NOXLATE

			ClusterName = reader.GetString(reader.GetOrdinal("cluster_name"));		//NOXLATE

			// table_type is read only when the server version number is at least 80000; otherwise
			// TableType keeps its previous value.
			if (((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
			{
				TableType = reader.GetString(reader.GetOrdinal("table_type"));		//NOXLATE
			}
			// Storage options are read from the same row, so the reader must still be positioned
			// on it.
			storage.ReadStorage(reader);
		}

		/// <summary>
		/// Starts one ALTER TABLE statement. Every statement after the first is preceded by a
		/// semicolon and a blank line, so opcount must count the statements already written.
		/// </summary>
		private void StartAlter(StringBuilder sql, DbTable otable, int opcount)
		{
			if (opcount > 0)
				sql.Append(";\r\n\r\n");
			sql.Append("ALTER TABLE ");		//NOXLATE
			sql.Append(otable.FullName + " ");
		}

		/// <summary>
		/// Compares this edited table with the old one and returns the ALTER script between them,
		/// or an empty string when nothing changed. The steps run in a fixed order: rename,
		/// storage, added and modified columns, dropped constraints, new and changed constraints,
		/// indexes, then dropped columns.
		/// </summary>
		public override string GetQualifiedPrefix(DbObject old)
		{
			OracleTable oTable = (OracleTable)old;
			StringBuilder sql = new StringBuilder(1024);
			IdentifierQuoter2 quoter = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.IdentifierQuoter); 

			int operacountsql = 0;

			// Rename
			if (!IdentifierQuoter.GetInstance().AreEqual(Name, oTable.Name))
			{
				// The rename targets the old table's name because the table still has that name
				// when this statement runs. Every later statement uses this table's new name.
				StartAlter(sql, oTable, operacountsql);
				sql.Append("\r\n  RENAME TO "); /*NOX*/
				sql.Append(IdentifierQuoter.GetInstance().Quote(Name)); 
				operacountsql++;
			}


			// Storage
			String storageSql = storage.GetScript(oTable.StorageOptions);
			if (storageSql != "")
			{
				StartAlter(sql, this, operacountsql);
				sql.Append(storageSql);
				operacountsql++;
			}

			// New and modified columns
			int idx;
			string add = "";	//NOXLATE
			string modified = ""; //NOXLATE
			for (int i = 0; i < Columns.Count; i++)
			{
				// Columns are matched by Id rather than name, so a renamed column is treated as
				// modified, not as dropped and added.
				idx = oTable.Columns.FindIndexById(Columns[i].Id);

				if (idx == -1)
				{
					if (add != "")
						add += ", "; //NOXLATE
					add += Columns[i].GetDdl();
				}
				else if (!Columns[i].Equals(oTable.Columns[idx]))
				{
					// A name change writes its own RENAME COLUMN statement, and the column is also
					// added to the MODIFY list below.
					if (Columns[i].Name != oTable.Columns[idx].Name)
					{
						StartAlter(sql, this, operacountsql);
						sql.Append("\r\n  RENAME COLUMN " + IdentifierQuoter.GetInstance().Quote(oTable.Columns[idx].Name)); //NOXLATE
						sql.Append(" TO " + IdentifierQuoter.GetInstance().Quote(Columns[i].Name)); //NOXLATE
						operacountsql++;
					}
					if (modified != "")
						modified += ", "; //NOXLATE
					modified += Columns[i].GetScript(oTable.Columns[idx]);
				}
			}
			
			// All new columns go into one ADD (...) list and all changed ones into one MODIFY
			// (...) list, one statement each.
			if (add != "") /*NOX*/
			{
				StartAlter(sql, this, operacountsql);
				sql.Append("\r\n ADD (" + add + ")"); //NOXLATE
				operacountsql++;
			}

			if (modified != "") /*NOX*/
			{
				StartAlter(sql, this, operacountsql);
				sql.Append("\r\n MODIFY (" + modified + ")"); //NOXLATE
				operacountsql++;
			}

			// Remove old constraints
			for (int i = 0; i < oTable.Constraints.Count; i++)
			{
				IOracleConstraint oConstr = (IOracleConstraint)oTable.Constraints[i];
				// Constraints are matched by name, so an old constraint whose name no longer
				// exists here is dropped.
				if (Constraints.IndexOf(oConstr.Name) == -1)
				{
					if (oConstr is OracleUniqueKey &&
						((OracleUniqueKey)oConstr).Columns.Count > 0)
					{
						DbColumnReference oColRef = (DbColumnReference)((OracleUniqueKey)oConstr).Columns[0];
						if (((OracleColumn)oColRef.Column).DataTypeOwner != "")  /*NOX*/
							continue;  // Remove e.g. primery key on type column.
					}

					StartAlter(sql, this, operacountsql);
					sql.Append("\r\n DROP ");						//NOXLATE
					// A non-primary unique key is dropped by its column list, for example DROP
					// UNIQUE (A, B). A primary key is dropped as PRIMARY KEY, and other
					// constraints by name.
					if (oConstr is OracleUniqueKey)
					{
						if (((OracleUniqueKey)oConstr).IsPrimary == false)
						{
							sql.Append("UNIQUE (");
							string unique = String.Empty;
							foreach(DbColumnReference colRef in ((OracleUniqueKey)oConstr).Columns)
							{
								if (unique != "") /*NOX*/
									unique += ", "; //NOXLATE
								unique += colRef.Name;
							}
							sql.Append(unique + ")");
						}
						else
						{
							sql.Append("PRIMARY KEY "); //NOXLATE
						}
					}
					else
					{
						sql.Append("CONSTRAINT ");
						sql.Append(oTable.Constraints[i].Name);
					}

					operacountsql++;
				}
			}

			// New and modified constraints
			for (int i = 0; i < Constraints.Count; i++)
			{
				idx = oTable.Constraints.IndexOf(Constraints[i].Name);

				if (idx == -1)
				{
					StartAlter(sql, this, operacountsql);
					sql.Append("\r\n  ADD "); //NOXLATE
					sql.Append(Constraints[i].GetDdl());
					operacountsql++;
				}
				else
				{
					IOracleConstraint oConstr = (IOracleConstraint)oTable.Constraints[idx];
					// A constraint found in both tables is passed on to GenerateConstraintChange,
					// which returns an empty string when there is nothing to change.
					string constr = GenerateConstraintChange((IOracleConstraint)Constraints[i], oConstr, operacountsql);
					if (constr != "")
					{
						sql.Append(constr);
						operacountsql++;
					}
				}
			}

			// Run indexsql after constraints because indexes may also be a constraint
			String indexsql = String.Empty;

			// Remove old indexes
			for (int i = 0; i < oTable.Indexes.Count; i++)
			{
				// Index statements collect into one string with their separators already built in,
				// and the whole string counts as a single operation.
				DbIndex oIndex = oTable.Indexes[i];

				// there may be two objects with the same name, a constraint of some kind
				// and the index that strictly supports it.
				if (Indexes.IndexOf(oIndex.Name) == -1 && !oTable.IsConstraintName(oIndex.Name))
					indexsql += ";\r\n\r\n DROP INDEX " + oIndex.FullName; //NOXLATE
			}

			// New and modified indexes
			for (int i = 0; i < Indexes.Count; i++)
			{
				idx = oTable.Indexes.IndexOf(Indexes[i].Name);

				if (idx == -1)
					indexsql += ";\r\n\r\n" + Indexes[i].GetDdl(); //NOXLATE
				else
				{
					DbIndex oind = oTable.Indexes[idx];
					// An existing index gets a script only when IsEquivalent reports a difference
					// from the old one.
					if (!Indexes[i].IsEquivalent(oind))
						indexsql += ";\r\n\r\n" + ((OracleIndex)Indexes[i]).GetScript((OracleIndex)oind); //NOXLATE
				}
			}

			if (indexsql != "")
			{
				sql.Append(indexsql);
				operacountsql++;
			}

			// Remove old columns
			for (int i = 0; i < oTable.Columns.Count; i++)
			{
				// Columns gone from this table are dropped last, after the constraint and index
				// statements.
				if (Columns.FindIndexById(oTable.Columns[i].Id) == -1)
				{
					StartAlter(sql, this, operacountsql);
					sql.Append("\r\n  DROP COLUMN "); /*NOX*/
					sql.Append(quoter.Quote(oTable.Columns[i].Name));
					operacountsql++;
				}
			}
			
			if (operacountsql == 0)
				return String.Empty;
			return sql.ToString();
		}

		/// <summary>
		/// Builds the statements for one constraint. A null old constraint gives an ADD, equal
		/// constraints give an empty string, and otherwise a rename and a MODIFY CONSTRAINT are
		/// emitted as needed. operacount is raised after the rename so the MODIFY statement gets
		/// its separator.
		/// </summary>
		public string GenerateConstraintChange(IOracleConstraint constraint, IOracleConstraint oConstraint, int operacount)
		{
			StringBuilder sqlobj = new StringBuilder();

			if (oConstraint == null)
			{
				StartAlter(sqlobj, this, operacount);
				sqlobj.Append("\r\n  ADD " + ((DbObject)constraint).GetDdl()); //NOXLATE
			}
			else if (!constraint.Equals(oConstraint))
			{
				//rename
				if (constraint.Name != oConstraint.Name)
				{
					StartAlter(sqlobj, this, operacount);
					sqlobj.Append("\r\n RENAME CONSTRAINT " + IdentifierQuoter.GetInstance().Quote(oConstraint.Name)); //NOXLATE
					sqlobj.Append(" TO " + IdentifierQuoter.GetInstance().Quote(constraint.Name)); //NOXLATE
					operacount++;
				}

				String modifysql = String.Empty;
				// Deferrable and Deferred are written out as their own text, while the three flags
				// below map to keyword pairs such as ENABLE and DISABLE.
				if (constraint.Deferrable != oConstraint.Deferrable)
					modifysql += "\r\n " + constraint.Deferrable; //NOXLATE

				if (constraint.Deferred != oConstraint.Deferred)
					modifysql += "\r\n INITIALLY " + constraint.Deferred; /*NOX*/

				if (constraint.Enabled    != oConstraint.Enabled)
				{
					if (constraint.Enabled)
						modifysql += "\r\n ENABLE"; //NOXLATE
					else
						modifysql += "\r\n DISABLE"; //NOXLATE
				}

				if (constraint.Validated  != oConstraint.Validated)
				{
					if (constraint.Validated)
						modifysql += "\r\n VALIDATE";  //NOXLATE
					else
						modifysql += "\r\n NOVALIDATE"; //NOXLATE
				}
				
				if (constraint.Rely != oConstraint.Rely)
				{
					if (constraint.Rely)
						modifysql += "\r\n RELY"; //NOXLATE
					else
						modifysql += "\r\n NORELY";  //NOXLATE
				}

				// One MODIFY CONSTRAINT statement carries every changed attribute, each on its own
				// line.
				if (modifysql != "")
				{
					StartAlter(sqlobj, this, operacount);
					sqlobj.Append("\r\n  MODIFY ");
					sqlobj.Append("CONSTRAINT ");
					sqlobj.Append(IdentifierQuoter.GetInstance().Quote(constraint.Name));
					sqlobj.Append(modifysql);
				}
			}

			return sqlobj.ToString();
		}

		public override string GenerateCreateScript()
		{
			StringBuilder sqlobjtext = new StringBuilder(256);
			// Writes columns, then constraints, then the closing parenthesis, the cluster or
			// storage clause, indexes and triggers. For columns A and B with no constraints, the
			// first part reads CREATE TABLE name ( A..., B... ) across several lines.
			sqlobjtext.AppendFormat("CREATE TABLE {0} ({1}  ", FullName, Environment.NewLine);

			for (int c = 0; c < Columns.Count; c++)
			{
				if (c > 0)
					sqlobjtext.AppendFormat(",{0}  ", Environment.NewLine);
				sqlobjtext.Append(Columns[c].GetDdl());
			}

			for (int c = 0; c < Constraints.Count; c++)
			{
				IOracleConstraint constraint = (IOracleConstraint)Constraints[c];
				// Check constraints that IsNotNullColumn reports are left out of the list.
				if (!IsGeneratedCheck(constraint))
				{
					sqlobjtext.AppendFormat(",{0}  ", Environment.NewLine);
					sqlobjtext.Append(((DbObject)constraint).GetDdl());
				}
			}
			// A primary key that is not in Constraints is still written, so it appears once either
			// way.
			if (PrimaryKey != null && Constraints.IndexOfObject(PrimaryKey) == -1)
			{
				sqlobjtext.AppendFormat(",{0}  ", Environment.NewLine);
				sqlobjtext.Append(PrimaryKey.GetDdl());
			}

			sqlobjtext.AppendFormat("{0})", Environment.NewLine);

			// A table without a cluster gets its storage clause; a clustered table gets CLUSTER
			// name (col, ...) listing its cluster columns in key order instead.
			if (StringUtil.IsEmpty(ClusterName))
			{
				sqlobjtext.AppendFormat("{0}{1}", Environment.NewLine, storage.GetDdl());
			}
			else
			{

				sqlobjtext.AppendFormat("{0}CLUSTER {1} (", Environment.NewLine, IdentifierQuoter.GetInstance().Quote(ClusterName));	/*NOX*/
				bool first = true;
				foreach (OracleColumn clucol in CluColumns)
				{
					if (first)
						first = false;
					else
						sqlobjtext.Append(',');
					sqlobjtext.AppendFormat("{0}  {1}", Environment.NewLine, IdentifierQuoter.GetInstance().Quote(clucol.Name));
				}
				sqlobjtext.AppendFormat("{0})", Environment.NewLine);
			}

			foreach (OracleIndex index in Indexes)
			{
				// Indexes named after a unique or primary key constraint are not written, so they
				// are not created twice.
				if (!IsConstraintName(index.Name))
					sqlobjtext.AppendFormat(";{0}{0}{1}", Environment.NewLine, index.GetDdl());
			}

			int i;
			for (i = 0; i < Triggers.Count; i++)
			{
				// A single semicolon ends the CREATE TABLE before the first trigger. Each
				// trigger's DDL then follows after a blank line.
				if (i == 0)
					sqlobjtext.Append(';');
				sqlobjtext.AppendFormat("{0}{0}{1}", Environment.NewLine, Triggers[i].GetDdl());
			}

			return sqlobjtext.ToString();
		}

		/// <summary>
		/// The first constraint with exactly this name decides the answer: true only if it is a
		/// unique key, primary or not. No match gives false.
		/// </summary>
		private bool IsConstraintName(string name)
		{
			foreach (IOracleConstraint cn in Constraints)
			{
				if (cn.Name == name)
				{
					return cn is OracleUniqueKey;
				}
			}
			return false;
		}

		public bool IsGeneratedCheck(IOracleConstraint constraint)
		{
			// True only for a check constraint whose IsNotNullColumn returns true.
			// GenerateCreateScript uses it to leave those out.
			return constraint is OracleCheckConstraint &&
				((OracleCheckConstraint)constraint).IsNotNullColumn();
		}

		private void NewTrigger_Click(object sender, EventArgs e)
		{
			// The trigger is marked as not yet created and opened in an editor, not run against
			// the database here.
			OracleTrigger trigger = NewTrigger();
			trigger.IsNotCreated = true;
			trigger.OpenDocument();
		}

		private void NewConstraint_Click(object sender, EventArgs e)
		{
			string ctype;
			// The clicked item's text is matched against the same resource strings used to build
			// the menu. Any unmatched text becomes UniqueKey.
			string menutext = ((MenuItem)sender).Text;
			if (menutext == UiStrings.NewCheckConstraintMenuText())
				ctype = "CheckConstraint"; //NOXLATE
			else if (menutext == ResourceStrings.NewForeignKeyMenuText())
				ctype = "ForeignKey"; //NOXLATE
			else if (menutext == ResourceStrings.NewPrimaryKeyMenuText())
				ctype = "Primary"; //NOXLATE
			else
				ctype = "UniqueKey"; //NOXLATE

			DbObject constraint = CreateConstraint(ctype);
			if (constraint != null)
			{
				constraint.IsNotCreated = true;
				// The constraint becomes PrimaryKey and the output message is written only when
				// ConstraintInserter.Insert reports success.
				if (ConstraintInserter.Insert(constraint, this, Constraints))
				{
					if (constraint is DbUniqueKey && ((DbUniqueKey)constraint).IsPrimary)
						PrimaryKey = (DbUniqueKey)constraint;
					ServiceManager.Output.OutputString(String.Format(ResourceStrings.ConstraintAddedFormat(), FullName));
				}
			}
		}

		public override void Rename(string value)
		{
			if (Name != value)
			{
				// The ALTER runs first. Name changes only after it returns, so a failing statement
				// leaves the model's name unchanged.
				String sql = String.Format("ALTER TABLE {0} RENAME TO {1}", FullName, IdentifierQuoter.GetInstance().Quote(value));  //NOXLATE
				ConnectionSupport.ExecuteNonQuery(sql);
				Name = value;
			}
		}

		public override string GetQualifiedName()
		{
			// Owner prefixes the name only in AllObjects mode, where tables of several owners
			// share one tree; HasVisibleOwner below follows the same rule.
			if (SchemaType == SchemaType.AllObjects)
				return Owner + "." + base.Name;  //NOXLATE
			return base.Name;
		}

		public override bool HasVisibleOwner()
		{
			return SchemaType != SchemaType.AllObjects;
		}

		public override INode[] GetChildNodes()
		{
			// A table not yet created in the database shows no child nodes.
			if (this.IsNotCreated)
				return new INode[0];

			return new INode[] {Columns, Constraints, Indexes, myTriggers};
		}

		public override void OnDelete()
		{
			ServiceManager.Wait.Start();
			try
			{
				// DROP TABLE table_name CASCADE CONSTRAINTS 
				ConnectionSupport.ExecuteNonQuery("DROP TABLE " + FullName + " CASCADE CONSTRAINTS");				//NOXLATE
				base.OnDelete();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
				ServiceManager.Output.OutputString(String.Format(ResourceStrings.TableDeletedFormat(), FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}
}
