/*
 * Models an index or key owned by a DbTable, whose columns sit in a DbObjectCollection. Subclasses
 * supply the SQL and the reader parsing. CreateColumns runs GetColumnsSql with this index as
 * criterion and hands the reader on under the "Column" group, which CreateSchemaObjects handles by
 * calling InternalCreateColumns. DoDescribe reads the index's own row once through
 * GetSqlTextByName, or again when forced, then fills the columns and the advanced options. CopyTo
 * rebinds the columns to same-named columns of a destination table, and Delete drops the index and
 * has the owner recompute column flags.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Represents index or unique key.
	/// </summary>
	public abstract class DbIndex : DbObject, IContainerObject
	{
		private bool unique = true;
		/// <summary>
		/// Set once DoDescribe has read the index row, so later unforced describes skip that query;
		/// CopyTo carries it over to the copy.
		/// </summary>
		private bool optionsFilled;

		protected DbObjectCollection columns;

		/// <summary>
		/// Initializes a new instance of the DbIndex class with the specified name and owner table.
		/// <param name="name">The name of the index.</param>
		/// <param name="table">DbTable object representing the owner table.</param>
		/// </summary>
		public DbIndex(string name, DbTable table)
			: base(name, table.Name, table.ConnectionSupport)
		{
			OwnerObject = table;
			ObjectType = "Index";
			columns = new DbObjectCollection(GlossaryRes.Columns, new CreateObjectsDelegate(CreateColumns));
			columns.StoreReferences = true;
		}

		#region Implementation of DbIndex classes

		protected abstract string GetColumnsSql(SchemaType schemaType, object[] criteria);

		protected abstract void InternalCreateColumns(IDataReader reader,
			IList list, IAsyncOperation asyncOperation);

		#endregion

		protected abstract string GetSqlTextByName();

		/// <summary>
		/// Specifies indexer for accessing column name in this DbIndex with the specified index.
		/// </summary>
		[Browsable(false)]
		public string this[int index]
		{
			// Returns the name of the column at that position, in index column order.
			get { return columns[index].Name; }
		}

		[Browsable(false)]
		public DbObjectCollection Columns
		{
			get { return columns; }
		}

		public override string Owner
		{
			get { return OwnerObject.Name; }
		}
		/// <summary>
		/// Specifies whether the database will enforce the uniqueness of the values in the index column or columns.
		/// </summary>
		[ReadOnly(true), Browsable(false)]
		public virtual bool Unique
		{
			get { return unique; }
			set { unique = value; }
		}

		public override void CopyTo(DbObject o)
		{
			CopyTo(o, OwnerObject as DbTable);
		}


		public virtual void CopyTo(DbObject o, DbTable destTable)
		{
			base.CopyTo(o);
			DbIndex tmpIndex = (DbIndex)o;
			tmpIndex.Owner = destTable.Name;
			tmpIndex.OwnerObject = destTable;
			tmpIndex.unique = Unique;
			tmpIndex.optionsFilled = this.optionsFilled;

			// The target's columns are cleared before refilling, so copying into an index that
			// already has columns does not duplicate them.
			tmpIndex.Columns.Clear();

			DbColumn column;
			foreach (DbColumn col in columns)
			{
				// Virtual columns are shared as they are, while real columns are looked up by name
				// in destTable. A name missing there is dropped, so the copy can end up with fewer
				// columns than the source.
				if (col.IsVirtual)
					column = col;
				else
					column = destTable.Columns[col.Name];
				if (column != null)
					tmpIndex.Columns.Add(column);
			}

		}

		#region DbObject Members

		public override string GetPath(SchemaType schemaType)
		{
			return string.Format("{1}{0}{2}{0}{3}", '\u0001',
				OwnerObject.GetPath(schemaType), GlossaryRes.Indexes, Name);
		}

		public override bool Equals(object obj)
		{
			bool ret = base.Equals(obj);
			if (ret)
			{
				DbIndex index = obj as DbIndex;
				// After base equality, two indexes also need the same Unique flag.
				ret = index.Unique == Unique;
			}
			return ret;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region IContainerObject Members

		public virtual bool CanContainColumn(DbColumn column)
		{
			return true;
		}

		#endregion

		public bool ContainsColumn(string columnName)
		{
			// Looks the column up by name through the collection's IndexOf.
			return Columns.IndexOf(columnName) > -1;
		}

		public int IndexOfColumn(DbColumn column)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				// Compares by reference, so a same-named column held as a different object, such
				// as one from another table, is not matched and -1 is returned.
				if ((DbColumn)columns[i] == column)
					return i;
			}
			return -1;
		}

		#region IDbObject members

		public override void Delete()
		{
			// Only an index that exists in the database is dropped, using drop text built with
			// default options. For a unique index the owner table then recomputes column flags,
			// and the index is marked not created before the base Delete runs.
			if (!IsNotCreated)
			{
				OwnerObject.ConnectionSupport.ExecuteNonQuery(GetDropText(null));
				if (Unique)
					((DbTable)OwnerObject).UpdateColumnsUnique(false);
				IsNotCreated = true;
			}
			base.Delete();
		}

		#region Get Text

		public override string GetDropText(IOptionGroup options)
		{
			SchemaObjectNameConverter tmpConverter = (SchemaObjectNameConverter)
				this.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			string ownerName;
			if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
				ownerName = OwnerObject.FullName;
			else
				ownerName = tmpConverter.Validate(OwnerObject.Name, ValidateOptions.RemoveQuotes | ValidateOptions.ApplyBrackets);

			return "ALTER TABLE " + ownerName + " DROP INDEX " +
				tmpConverter.Validate(this.Name, ValidateOptions.RemoveQuotes |
				ValidateOptions.ApplyBrackets) + ";";
		}

		#endregion

		#endregion

		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			switch (groupName)
			{
				case "Column":
					return GetColumnsSql(schemaType, criteria);
				default:
					return null;
			}
		}

		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			switch (groupName)
			{
				case "Column":
					// When refreshing, the existing columns are cleared first and the newly parsed
					// list is added afterwards; otherwise the list is only filled for the caller.
					if (refreshObjectCollection)
						Columns.Clear(true);
					InternalCreateColumns(reader, list, asyncOperation);
					if (refreshObjectCollection)
						Columns.AddRange(list);
					break;
				default:
					// An index knows only the "Column" group, so any other group throws.
					throw new NotImplementedException();
			}
		}

		protected void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			SchemaType newSchemaType = schemaType;
			// The index itself is passed as the criteria, so the subclass SQL can select the
			// columns of this index.
			IDataReader reader = GetSchemaInfo(GetColumnsSql(newSchemaType, new object[]{this}), command, asyncOperation);

			InternalCreateSchemaObjects("Column", reader, list, asyncOperation, false);
		}

		protected virtual bool IsEquals(object obj)
		{
			return ((DbIndex)obj).Unique == Unique;
		}

		protected DbColumn GetColumnByName(string colName)
		{
			foreach (DbColumn col in (OwnerObject as DbTable).Columns)
			{
				if (col.Name == colName)
					return col;
			}
			return null;
		}

		protected virtual void DescribeAdvancedOptions(bool force)
		{ }

		protected override void DoDescribe(bool force)
		{
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				// The index row is queried only when forced or not yet read. A missing row throws
				// NotExistedException with the index name before optionsFilled is set, so the next
				// describe tries again.
				if (force || !optionsFilled)
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, GetSqlTextByName());
					if (reader != null && reader.Read())
						InitializeFromReader(reader);
					else
						throw new NotExistedException(Name);
					optionsFilled = true;
				}
				// Columns and advanced options are refreshed on every call, not only when the row
				// was read.
				columns.CreateChildren(null, null, force,
					this.SchemaType, null);
				DescribeAdvancedOptions(force);
			}
			finally
			{
				// The reader is closed and the wait indicator stopped even when the query or the
				// parsing throws, which keeps Start and Stop paired.
				if (reader != null && !reader.IsClosed)
					reader.Close();
				ServiceManager.Wait.Stop();
			}
		}

		#region IContainerObject Members

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force,
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			Columns.CreateChildren(list, command, force, schemaType, asyncOperation);
		}

		public virtual void ClearChildren()
		{
			Columns.ClearChildren();
		}

		#endregion

		}
}
