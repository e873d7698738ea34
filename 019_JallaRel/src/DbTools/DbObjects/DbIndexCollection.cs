using System;

using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Collection of a table's indexes that keeps every inserted index attached to the owning
	/// table.
	/// </summary>
	public class DbIndexCollection : DbObjectCollection
	{
		#region IIndexCollection Members

		private DbTable table;

		/// <summary>
		/// Initializes a new instance of the <see cref="DbIndexCollection">DbIndexCollection</see> class with the specified owner table and method for creating database objects.
		/// </summary>
		/// <param name="table">The owner table.</param>
		/// <param name="createObjects">Delegate for creating database objects.</param>
		public DbIndexCollection(DbTable table, CreateObjectsDelegate createObjects)
			: base(GlossaryRes.Indexes, createObjects)
		{
			this.table = table;
			DbObjectTypeName = "Index";
		}

		/// <summary>
		/// Gets a <see cref="DbIndex"/> at the specified index.
		/// </summary>
		public DbIndex this[int index]
		{
			get { return (DbIndex)InnerList[index]; }
		}

		/// <summary>
		/// Gets a <see cref="DbIndex"/> with the specified name.
		/// </summary>
		public DbIndex this[string indexName]
		{
			get
			{
				// Returns null rather than throwing when no index has the given name.
				int i = IndexOf(indexName);
				if (i == -1)
					return null;
				else
					return (DbIndex)InnerList[i];
			}
		}


		/// <summary>
		/// Gets the <see cref="DbTable"/> object representing owner table.
		/// </summary>
		public DbTable Table
		{
			get { return table; }
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			((DbIndex)value).OwnerObject = table;
		}


		#endregion
	}
}
