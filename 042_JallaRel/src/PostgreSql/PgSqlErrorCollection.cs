/*
 * Holds the PgSqlError objects reported for one operation in an ArrayList, filled only through the
 * internal AddError and read through the ICollection members, the typed indexer and the
 * enumerator.
 */
#region Using Directives

using System;
using System.Collections;

using JallaRel.Common;

#endregion

namespace JallaRel.PostgreSql
{
	[Serializable]
	public sealed partial class PgSqlErrorCollection : ICollection
	{
		private ArrayList m_errors;

		internal PgSqlErrorCollection()
		{
			m_errors = new ArrayList();
		}

		internal void AddError(PgSqlError err)
		{
			m_errors.Add(err);
		}

		public void CopyTo(Array array, int i)
		{
			m_errors.CopyTo(array, i);
		}

		public void CopyTo(PgSqlError[] array, int i)
		{
			m_errors.CopyTo(array, i);
		}

		public IEnumerator GetEnumerator()
		{
			return m_errors.GetEnumerator();
		}

		public int Count
		{
			get { return m_errors.Count; }
		}

		public PgSqlError this[int i]
		{
			// Items are stored untyped, so the cast restores the element type; an index outside 0
			// to Count-1 throws from the ArrayList.
			get { return (PgSqlError)m_errors[i]; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			// The collection itself is the lock object, and IsSynchronized reports that it does no
			// locking of its own.
			get { return this; }
		}
	}
}
