/*
 * Models an index on a table as a list of column references, with the index's uniqueness driving
 * its tree icon. It compares and copies indexes by name, uniqueness and ordered column names, and
 * reloads its columns on demand. On delete it runs the statement from the virtual GetDropIndexSql,
 * then refreshes the table's column key flags. Subclasses such as DbForeignKey override the icon,
 * the drop text and the copy steps.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	internal abstract partial class DbIndex : DbObject
	{
		#region Design-Time
        [Browsable(false)]
		public string this[int index]
		{
			get
			{
				// Each entry of fColumns is expected to be a DbColumnReference; the indexer gives
				// its name.
				return ((DbColumnReference)fColumns.a(index)).Name;
			}
		}
		[Browsable(false)]
		public DbObjectCollection Columns
		{
			get { return fColumns; }
		}
		public override string Owner
		{
			get { return fTable.Name; }
		}
		[Browsable(false), ReadOnly(true)]
		public virtual bool Unique
		{
			get
			{
				return fUnique;
			}
			set
			{
				// Every assignment re-runs UpdateIndexType, so the icon follows the flag.
				fUnique = value;
				UpdateIndexType();
			}
		}
		[Browsable(false)]
		public DbTable Table
		{
			get
			{
				return fTable;
			}
			set
			{
                fTable = value;
			}
		}
		#endregion
		#region DbObject Methods
		public override void CopyTo2(DbObject o)
		{
			// Copies against this index's own table, so the copy refers to the same table.
			CopyIndexTo(o, Table);
		}
		public virtual void CopyIndexTo(DbObject o, DbTable table)
		{
			base.CopyTo2(o);
			DbIndex index = (DbIndex)o;
			// Table is set before the loop because each reference is rebuilt from what
			// index.Table.Columns.b returns for its name, not reused from this index.
			index.Table = table;
			index.Unique = Unique;
			index.Columns.Clear();
			foreach (DbColumnReference colRef in fColumns)
				index.Columns.AddObject(new DbColumnReference(index.Table.Columns.b(colRef.Name)));
		}
		#endregion
		#region Design-Time
		public virtual bool CanIndexColumn(DbColumn column)
		{
			return true;
		}
		#endregion
		#region External Methods
		public bool ContainsColumn(DbColumn column)
		{
			// Matches by object identity, while ContainsColumnNamed matches by name.
			return IndexOfColumn(column) > -1;
		}
		public bool ContainsColumnNamed(string colName)
		{
			return Columns.IndexOf(colName) > -1;
		}
        #endregion
        #region Internal Methods
		public override void Describe()
		{
			ServiceManager.Wait.Start();
			try
			{
				// The list is cleared before loading so no stale references remain; the changed
				// and children-invalidated events follow, and the wait indicator stops even on
				// failure.
				fColumns.Clear();
				fColumns.LoadObjects();
				ServiceManager.DbObjectEvents.OnDbObjectChanged (this);
				ServiceManager.DbObjectEvents.OnChildrenInvalidated (this);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		public override bool IsEquivalent(object o)
		{
			bool result = false;
			if (o is DbIndex)
			{
				DbIndex dbIndex = (DbIndex)o;
				// Requires equal names, the same Unique flag and the same column names in the same
				// order, all compared case-sensitively.
				result = dbIndex.Name == Name && dbIndex.Unique == Unique && Columns.Count == dbIndex.Columns.Count;
				if (result)
				{
					for (int i=0; i < Columns.Count; i++)
					{
						if (Columns.a(i).Name != dbIndex.Columns.a(i).Name)
							return false;
					}
				}
			}
			return result;
		}
		public override int ComputeHash()
		{
			return base.GetHashCode();
		}
		public int IndexOfColumn(DbColumn column)
		{
			for (int i=0; i < fColumns.Count; i++)
				if (((DbColumnReference)fColumns.a(i)).Column == column)
					return i;
			return -1;
		}
		/// <summary>
		/// Returns the first table column whose name matches exactly, or null when none does.
		/// </summary>
		protected DbColumn FindColumnByName(string columnName)
		{
			DbColumn column = null;
			foreach (DbColumn col in fTable.Columns)
			{
				if (col.Name == columnName)
				{
					column = col;
					break;
				}
			}
			return column;
		}
		protected virtual void UpdateIndexType()
		{
			if (this.Unique)
				fImageIndex = 7;
			else
				fImageIndex = 8;
		}
		protected virtual string GetDropIndexSql()
		{
			// DbForeignKey overrides this to drop a constraint instead.
			IdentifierQuoter2 adapterService = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.fo);
			return "ALTER TABLE " + fTable.FullName + " DROP INDEX " + adapterService.c(Name);
		}
		protected void OnDescribeClicked(object sender, System.EventArgs e)
		{
			try
			{
				// Failures are shown through ShowError rather than thrown; output is written only
				// when ConstraintInserter.a returns true.
				EnsureCreated();
				if (Table.Columns.Count == 0)
					Table.Columns.CreateChildren();
				if (Table.Columns.Count == 0)
					Table.Columns.CreateChildren();
				Describe();
				if (ConstraintInserter.a(this, Table))
					ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), Table.FullName));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}
		#endregion
		#region INode Members
		#region ContextMenu
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] items = new ContextMenuItem[1];
			items[0] = new ContextMenuItem (ResourceStrings.nd(), new EventHandler(OnDescribeClicked));
			items[0].Enabled = !fTable.IsNotCreated;
			return items;
		}
		#endregion
		public override void OnDoubleClick()
		{
			OnDescribeClicked (this, new EventArgs());
		}
		public override bool IsLeafNode()
		{
			return false;
		}
		public override INode[] GetChildNodes()
		{
			return fColumns.CreateChildren();
		}
		public override bool CanDeleteNode()
		{
			return true;
		}
		public override void OnDelete()
		{
			ServiceManager.Wait.Start();
			try
			{
				// The drop statement runs first; if it throws, the node is kept and nothing below
				// runs.
				Table.ConnectionSupport.ExecuteNonQuery (GetDropIndexSql());
				base.OnDelete();
				// Only a unique index affects column flags; passing false recomputes IsPrimary
				// from the constraints instead of clearing it.
				if (Unique)
					Table.UpdateColumnKeyFlags(false);
				ServiceManager.DbObjectEvents.OnDbObjectChanged(Table);
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), Table.FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion
	}
}
