/*
 * Models a database table as collections of columns, indexes, constraints and triggers, each
 * created on first access. Each collection is filled through a delegate, and subclasses supply the
 * SQL and the row parsing. Describing happens in parts (General, Indexes, Constraints); each part
 * is guarded by filled flags and wrapped in the wait indicator and the describing counter. CopyTo
 * and PartialCopyTo clone a table into another instance part by part, rebinding index and
 * constraint columns to the target's columns. When a column is removed, ColumnRemoving strips it
 * from indexes, the primary key and key constraints, and deletes any of them left empty.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Text;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Represents a database table.
	/// </summary>
	public abstract class DbTable : DbObject, IDbTable, IContainerObject
	{
		protected abstract string GetColumnsSql(SchemaType schemaType, object[] criteria);

		protected abstract string GetConstraintsSql(SchemaType schemaType, object[] criteria);

		protected abstract string GetIndexesSql(SchemaType schemaType, object[] criteria);

		protected abstract string GetTriggersSql(SchemaType schemaType, object[] criteria);

		protected abstract void InternalCreateColumns(IDataReader reader,
			IList list, IAsyncOperation asyncOperation);

		protected abstract void InternalCreateConstraints(IDataReader reader,
			IList list, IAsyncOperation asyncOperation);

		protected abstract void InternalCreateIndexes(IDataReader reader,
			IList list, IAsyncOperation asyncOperation);

		protected abstract void InternalCreateTriggers(IDataReader reader,
			IList list, IAsyncOperation asyncOperation);

		protected abstract DbIndex CreateIndex(string indexName);

		protected abstract DbObject CreateConstraint(string type, string constraintName);

		protected abstract void CreateConstraints(IList list, IDbCommandWrapper command,
			SchemaType schemaType, IAsyncOperation asyncOperation);

		protected abstract void CreateIndexes(IList list, IDbCommandWrapper command,
			SchemaType schemaType, IAsyncOperation asyncOperation);

		protected abstract void CreateTriggers(IList list, IDbCommandWrapper command,
			SchemaType schemaType, IAsyncOperation asyncOperation);

		public abstract DbColumn CreateColumn();

		public abstract DbIndex CreateIndex();

		public abstract DbObject CreateConstraint(string type);

		protected abstract void GetOptions();

		/// <summary>
		/// The properties create these collections on first access; UpdateIndexColumns reads the
		/// fields directly so that it does not create them.
		/// </summary>
		private DbColumnCollection columns;
		private DbIndexCollection indexes;
		private DbObjectCollection constraints;
		private DbObjectCollection triggers;
		/// <summary>
		/// The primary key may or may not also be listed in Constraints; ColumnRemoving and
		/// DeletePrimaryKey handle both cases.
		/// </summary>
		private DbUniqueKey primaryKey;
		private string status = "VALID";
		/// <summary>
		/// True once DescribeGeneral has read the options and columns; CopyToGeneral copies it and
		/// DescribeAs checks it.
		/// </summary>
		protected bool generalFilled;
		/// <summary>
		/// Counts the describe calls in progress: each Describe method increments it and decrements
		/// it in finally.
		/// </summary>
		protected int describing;
		protected bool editable = true;
		protected bool commentsSupported = true;

		private string comment;

		/// <summary>
		/// True once column comments have been loaded; it is cleared when general data or columns
		/// are not yet filled.
		/// </summary>
		protected bool columnCommentsFilled;

		public DbTable(string tableName, string owner, IDataConnectionSupport connectionSupport)
			: base(tableName, owner, connectionSupport)
		{
			ObjectType = "Table";
		}

		#region Columns getters ans setters

		[Browsable(false)]
		public DbColumnCollection Columns
		{
			get
			{
				// Creating the collection also subscribes ColumnRemoving, so removals that raise
				// ItemRemoving clean up indexes and keys.
				if (columns == null)
				{
					columns = new DbColumnCollection(this,
						new CreateObjectsDelegate(CreateColumns));
					columns.ItemRemoving +=
						new CollectionChangeEventHandler(ColumnRemoving);
				}
				return columns;
			}
		}

		#endregion

		#region Constraints getters and setters

		[Browsable(false)]
		public virtual DbObjectCollection Constraints
		{
			get
			{
				if (constraints == null)
				{
					constraints = new DbObjectCollection(GlossaryRes.Constraints,
						new CreateObjectsDelegate(CreateConstraints));
					constraints.DbObjectTypeName = "Constraint";
				}

				return constraints;
			}
		}

		#endregion

		#region Indexes getters and setters

		[Browsable(false)]
		public DbIndexCollection Indexes
		{
			get
			{
				if (indexes == null)
				{
					indexes = new DbIndexCollection(this, new CreateObjectsDelegate(CreateIndexes));
				}

				return indexes;
			}
		}

		#endregion

		#region Triggers getters and setters

		[Browsable(false)]
		public DbObjectCollection Triggers
		{
			get
			{
				if (triggers == null)
				{
					triggers = new DbObjectCollection(GlossaryRes.Triggers,
						new CreateObjectsDelegate(CreateTriggers), null, true);
					triggers.DbObjectTypeName = "Trigger";
				}
				return triggers;
			}
		}

		#endregion


		[Browsable(false)]
		public override bool IsNotCreated
		{
			// Only an actual change is propagated to every column, index and constraint; reading
			// those properties also creates collections that were still null.
			set
			{
				if (IsNotCreated != value)
				{
					base.IsNotCreated = value;
					foreach (DbColumn col in Columns)
						col.IsNotCreated = value;
					foreach (DbIndex index in Indexes)
						index.IsNotCreated = value;
					foreach (DbObject constr in Constraints)
						constr.IsNotCreated = value;
				}
			}
		}

		[Browsable(false)]
		public DbUniqueKey PrimaryKey
		{
			get { return this.primaryKey; }
			set { primaryKey = value; }
		}

		[Browsable(false)]
		public bool Editable
		{
			get { return editable; }
		}

		[Browsable(false)]
		public virtual string Status
		{
			get { return status; }
			set { status = value; }
		}

		[Browsable(false)]
		public virtual string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		#region IDbObject members

		public override string GetPath(SchemaType schemaType)
		{
			string name;
			// Only FullNotValidated builds the name from owner and name through the converter;
			// other schema types use the bare name. The segments are joined with U+0001: owner O
			// gives O, U+0001, the Tables label, U+0001, name.
			if (schemaType == SchemaType.FullNotValidated)
			{
				SchemaObjectNameConverter tmpConverter = (SchemaObjectNameConverter)
					this.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
				name = tmpConverter.Build(this.Owner, this.Name);
			}
			else
				name = this.Name;
			return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.Tables, name);
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return string.Empty;
		}


		public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder(256);

			// A null options group means the schema prefix is used.
			bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			SchemaObjectNameConverter tmpConverter = (SchemaObjectNameConverter)this.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			sb.AppendFormat("CREATE TABLE {0} (", useSchemaPrefix ? this.FullName : tmpConverter.Validate(this.Name,
				ValidateOptions.RemoveQuotes | ValidateOptions.ApplyBrackets));

			for (int i = 0; i < this.Columns.Count; i++)
			{
				// Puts a comma before every column except the first, giving, say, "CREATE TABLE t
				// (\n  a ...,\n  b ...);".
				if (i > 0)
					sb.Append(',');
				sb.Append(Environment.NewLine + "  ");
				sb.Append(this.Columns[i].GetDdlText(options));
			}
			// Only column definitions are written inside the parentheses; no table-level
			// constraints are added here.
			return sb.Append(");").ToString();
		}

		#endregion

		public override void CopyTo(DbObject o)
		{
			// General data runs before indexes and constraints because it replaces the target's
			// columns, and those later copies look columns up in the target table by name.
			base.CopyTo(o);
			DbTable table = o as DbTable;
			CopyToGeneral(table);
			CopyToIndexes(table);
			CopyToConstraints(table);
		}

		public override void PartialCopyTo(DbObject dbObject, params string[] data)
		{
			// Parts are applied in the order given and unknown part names are ignored; pass
			// "General" before "Indexes" or "Constraints" when the target's columns must match.
			DbTable table = dbObject as DbTable;
			foreach (string str in data)
			{
				switch (str)
				{
					case "General":
						CopyToGeneral(table);
						break;

					case "Indexes":
						CopyToIndexes(table);
						break;

					case "Constraints":
						CopyToConstraints(table);
						break;
				}
			}
		}

		public override void DescribeAs(IDbObject dbObject)
		{
			// Re-describes this table, forced, for each part the other table has already filled,
			// and leaves the other parts alone.
			DbTable table = (DbTable)dbObject;
			if (table.generalFilled)
				DescribeGeneral(true);
			if (table.Indexes.Filled)
				DescribeIndexes(true);
			if (table.Constraints.Filled)
				DescribeConstraints(true);
		}

		public virtual void CreatePrimaryKey(DbColumn column)
		{
			// In this version the column argument is ignored and the key reference is only
			// cleared.
			primaryKey = null;
		}

		public void UpdateColumnsUnique(bool clearIsPrimary)
		{
			bool isUnique, isPrimary;
			DbColumn column;
			int j;
			// A column counts as unique when some unique index in Indexes covers it, and as
			// primary when a primary DbUniqueKey in Constraints covers it. IsUnique is only
			// cleared here, never set. For example, a column in a primary key but in no unique
			// index keeps its IsUnique value and gets IsPrimary true.
			foreach (object obj in this.Columns)
			{
				column = (DbColumn)obj;
				isUnique = false;
				isPrimary = false;
				foreach (DbIndex index in this.Indexes)
				{
					if (index.Unique && index.ContainsColumn(column.Name))
					{
						isUnique = true;
						break;
					}
				}
				if (clearIsPrimary)
					column.IsPrimary = false;
				else
				{
					for (j = 0; j < this.Constraints.Count; j++)
					{
						if (this.Constraints[j] is DbUniqueKey &&
							(this.Constraints[j] as DbUniqueKey).IsPrimary
							&& (this.Constraints[j] as DbUniqueKey).ContainsColumn(column.Name))
						{
							isPrimary = true;
							break;
						}
					}
					column.IsPrimary = isPrimary;
				}
				if (!isUnique && !isPrimary)
					column.IsUnique = false;
			}
		}

		public virtual void DeletePrimaryKey()
		{
			// Columns are updated before the key is removed: every column loses IsPrimary and
			// keeps IsUnique only if a unique index covers it.
			UpdateColumnsUnique(true);
			if (Constraints.IndexOf(primaryKey) > -1)
				Constraints.Remove(primaryKey);
			primaryKey = null;
		}

		public void DeleteIndex(string indexName)
		{
			// Looks the index up by name; a name that is not found is ignored.
			int index = Indexes.IndexOf(indexName);
			if (index > -1)
				Indexes.RemoveAt(index);
		}


		public virtual void DeleteConstraint(DbObject constraint)
		{
			Constraints.Remove(constraint);
		}

		protected virtual void CopyToGeneral(DbObject o)
		{
			DbTable table = (DbTable)o;
			table.Name = this.Name;
			table.Owner = this.Owner;
			table.status = this.status;
			table.ConnectionSupport = this.ConnectionSupport;

			// Columns are copied through Clone, so the target gets its own column objects, whereas
			// the triggers are added as the same objects.
			table.Columns.Clear();
			foreach (DbColumn col in Columns)
				table.Columns.Add((DbColumn)col.Clone());

			table.Triggers.Clear();
			foreach (DbTrigger trigger in Triggers)
				table.Triggers.Add(trigger);

			table.generalFilled = this.generalFilled;
			table.Comment = this.comment;
			table.columnCommentsFilled = this.columnCommentsFilled;
		}

		/// <summary>
		/// Maps a group name to the matching subclass SQL; unknown groups give null.
		/// </summary>
		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{
				case "Column":
					return GetColumnsSql(schemaType, criteria);
				case "Constraint":
					return GetConstraintsSql(schemaType, criteria);
				case "Index":
					return GetIndexesSql(schemaType, criteria);
				case "Trigger":
					return GetTriggersSql(schemaType, criteria);
				default:
					return null;
			}
		}

		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			// doc is set only when refreshing, and "Comment" never sets it, so comments are parsed
			// without replacing any collection; a set collection is cleared and refilled from list
			// after parsing.
			DbObjectCollection doc = null;
			switch (groupName)
			{
				case "Column":
					if (refreshObjectCollection)
						doc = Columns;
					InternalCreateColumns(reader, list, asyncOperation);
					break;
				case "Constraint":
					if (refreshObjectCollection)
						doc = Constraints;
					InternalCreateConstraints(reader, list, asyncOperation);
					break;
				case "Index":
					if (refreshObjectCollection)
						doc = Indexes;
					InternalCreateIndexes(reader, list, asyncOperation);
					break;
				case "Trigger":
					if (refreshObjectCollection)
						doc = Triggers;
					InternalCreateTriggers(reader, list, asyncOperation);
					break;
				case "Comment":
					InternalCreateComments(reader, list, asyncOperation);
					break;
				default:
					throw new NotImplementedException();
			}
			if (doc != null)
			{
				doc.Clear(true);
				doc.AddRange(list);
			}
		}

		public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
		{
			// After the base handling, each constraint that is an index also loads its columns
			// without forcing.
			base.CreateSchemaObjects(reader, groupName, list);
			if (groupName == "Constraint")
			{
				foreach (DbObject constraint in list)
				{
					if (constraint is DbIndex)
						((DbIndex)constraint).Columns.CreateChildren(null, null, false,
							constraint.SchemaType, null);
				}
			}
		}

		public virtual void ResetDescribe()
		{
			// Clears the filled flags and the comment, so the next describe reloads the general
			// data, columns, constraints and indexes.
			generalFilled = false;
			Columns.Filled = false;
			Constraints.Filled = false;
			Indexes.Filled = false;
			columnCommentsFilled = false;
			comment = null;
		}


		protected virtual void InternalCreateComments(IDataReader reader,
			IList list, IAsyncOperation asyncOperation)
		{ }

		protected virtual void GetComments()
		{}

		protected virtual void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// This version loads nothing; it only relinks index and constraint columns to the
			// current column objects.
			UpdateIndexColumns();
		}

		protected void UpdateIndexColumns()
		{
			// Each index or key column is replaced by the table column of the same name; a name
			// not found keeps its old object.
			if (indexes != null)
			{
				// Indexes
				int i;
				foreach (DbIndex index in Indexes)
				{
					for (i = 0; i < index.Columns.Count; i++)
					{
						int j = Columns.IndexOf(index.Columns[i].Name);
						if (j > -1)
							index.Columns[i] = Columns[j];
					}
				}
			}
			if (constraints != null)
			{
				// Constraints
				foreach (DbObject constraint in Constraints)
				{
					if (constraint is DbIndex)
					{
						DbIndex index = constraint as DbIndex;
						for (int i = 0; i < index.Columns.Count; i++)
						{
							int j = Columns.IndexOf(index.Columns[i].Name);
							if (j > -1)
								index.Columns[i] = Columns[j];
						}
					}
				}
			}
		}

		protected override void DoPartialDescribe(bool force, params string[] data)
		{
			foreach (string str in data)
			{
				switch (str)
				{
					case "General":
						DescribeGeneral(force);
						break;
					case "Indexes":
						DescribeIndexes(force);
						break;
					case "Constraints":
						DescribeConstraints(force);
						break;
				}
			}
		}


		protected void DescribeGeneral(bool force)
		{
			// An unforced call with general data and columns already filled returns early unless
			// comments are still needed. If either is missing, the comment flag is cleared so that
			// comments reload together with the columns.
			if (!force && generalFilled && Columns.Filled)
			{
				if (columnCommentsFilled || !commentsSupported)
					return;
			}
			else
			{
				if (!force)
				{
					if (!generalFilled || !Columns.Filled)
						columnCommentsFilled = false;
				}
			}

			ServiceManager.Wait.Start();
			describing++;
			try
			{
				// A forced describe resets all flags first, so the options, columns and comments
				// are all read again.
				if (force)
					ResetDescribe();
				if (!generalFilled)
					GetOptions();
				Columns.CreateChildren(null, null, force,
					SchemaType, null);
				if (commentsSupported && !columnCommentsFilled)
				{
					GetComments();
					columnCommentsFilled = true;
				}
				// Set only after every step succeeds, so an exception leaves generalFilled false.
				generalFilled = true;
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		protected virtual void DescribeIndexes(bool force)
		{
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				Indexes.CreateChildren(null, null, force, SchemaType, null);
				foreach (DbIndex index in Indexes)
				{
					// Indexes not yet created in the database are not described.
					if (!index.IsNotCreated)
						index.Describe(force);
				}
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		protected virtual void DescribeConstraints(bool force)
		{
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				Constraints.CreateChildren(null, null, force, SchemaType, null);
				foreach (DbObject constraint in Constraints)
				{
					if (constraint is DbIndex)
					{
						((DbIndex)constraint).Columns.CreateChildren(null, null, force,
							SchemaType, null);
					}
				}
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		private void CopyToConstraints(DbTable table)
		{
			table.Constraints.Clear();
			table.PrimaryKey = null;
			DbObject constraint;
			string type;
			foreach (DbObject sourceConstraint in Constraints)
			{
				// The kind is chosen by type: check constraint, then foreign key, and anything
				// else is cast to DbUniqueKey and split by IsPrimary. The target table's factory
				// builds the new constraint, so it has the target's subclass type.
				if (sourceConstraint is DbCheckConstraint)
					type = "CheckConstraint";
				else if (sourceConstraint is DbForeignKey)
					type = "ForeignKey";
				else if (((DbUniqueKey)sourceConstraint).IsPrimary)
					type = "Primary";
				else
					type = "UniqueKey";
				constraint = table.CreateConstraint(type, sourceConstraint.Name);
				if (type == "Primary")
					table.PrimaryKey = (DbUniqueKey)constraint;
				// Keys go through DbIndex.CopyTo, which relinks their columns to the target;
				// everything else is copied through the DbCheckConstraint cast.
				if (sourceConstraint is DbIndex)
					((DbIndex)sourceConstraint).CopyTo(constraint, table);
				else
					((DbCheckConstraint)sourceConstraint).CopyTo(constraint, table);
				table.Constraints.Add(constraint);
			}
			// Copies the filled state, so a filled source gives a filled target.
			table.Constraints.Filled = Constraints.Filled;
		}

		protected void CopyToIndexes(DbTable table)
		{
			table.Indexes.Clear();
			DbIndex index;
			foreach (DbIndex tmpIndex in Indexes)
			{
				// Each index is built by the target's factory and copied against the target, whose
				// columns must already be in place.
				index = table.CreateIndex(tmpIndex.Name);
				tmpIndex.CopyTo(index, table);
				table.Indexes.Add(index);
			}
			table.Indexes.Filled = Indexes.Filled;
		}

		/// <summary>
		/// Removes the first index column whose name matches case-insensitively and returns true,
		/// or returns false when none matches.
		/// </summary>
		private bool RefreshIndex(DbIndex index, DbColumn column)
		{
			for (int j = 0; j < index.Columns.Count; j++)
			{
				if (String.Compare(index[j], column.Name, true) == 0)
				{
					index.Columns.RemoveAt(j);
					return true;
				}
			}
			return false;
		}

		private void ColumnRemoving(object sender,
			CollectionChangeEventArgs e)
		{
			DbColumn tmpColumn = (DbColumn)e.Value;
			int i;

			for (i = 0; i < Indexes.Count; i++)
			{
				// Indexes left with no columns are removed, and i steps back so the next index,
				// now at the same position, is not skipped.
				if (RefreshIndex(Indexes[i], tmpColumn) && Indexes[i].Columns.Count == 0)
				{
					Indexes.RemoveAt(i);
					i--;
				}
			}

			// Handles a primary key that is not in Constraints. It is deleted only once it has
			// lost its last column.
			if (PrimaryKey != null && Constraints.IndexOf(PrimaryKey) == -1)
			{
				if (RefreshIndex(PrimaryKey, tmpColumn) && PrimaryKey.Columns.Count == 0)
					DeletePrimaryKey();
			}

			for (i = 0; i < Constraints.Count; i++)
			{
				if (Constraints[i] is DbIndex)
				{
					DbIndex ind = (DbIndex)Constraints[i];
					if (RefreshIndex(ind, tmpColumn) && ind.Columns.Count == 0)
					{
						// An emptied primary key found in Constraints goes through
						// DeletePrimaryKey, which also removes it from Constraints, so i steps
						// back in both branches.
						if (ind != PrimaryKey)
						{
							Constraints.RemoveAt(i);
							i--;
						}
						else
						{
							DeletePrimaryKey();
							i--;
						}
					}
				}
			}
		}

		#region IDbTable Members

		IDbColumnCollection IDbTable.Columns
		{
			get { return Columns; }
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force,
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Adds the three collections themselves, not their items, to the list; triggers are
			// not added.
			list.Add(Columns);
			list.Add(Constraints);
			list.Add(Indexes);
		}

		public void ClearChildren()
		{ }
		#endregion
	}
}
