using System;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// A typed collection that stores OracleSqlStatement objects.
	/// </summary>
	public class OracleSqlStatementCollection : SqlStatementCollection
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OracleSqlStatementCollection() : base()
		{
		}

		/// <summary>
		/// Gets or sets the OracleSqlStatement at the specified index.
		/// </summary>
		public OracleSqlStatement this[int index]
		{
			// The cast throws InvalidCastException if the base list holds an element that is not
			// an OracleSqlStatement. A null element comes back as null.
			get { return (OracleSqlStatement)List[index]; }
			// Only OracleSqlStatement values can be assigned through this indexer. The base list's
			// own members are not restricted this way.
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds the specified OracleSqlStatement to the end of this SqlStatementCollection.
		/// </summary>
		public int Add(OracleSqlStatement statement)
		{
			// Returns the position the base list reports for the new element.
			return List.Add(statement);
		}

		/// <summary>
		/// Inserts the specified OracleSqlStatement into this SqlStatementCollection at the specified index.
		/// </summary>
		public void Insert(int index, OracleSqlStatement statement)
		{
			List.Insert(index, statement);
		}

		/// <summary>
		/// Returns the index of the specified OracleSqlStatement in this SqlStatementCollection, or -1 if the OracleSqlStatement is not in this SqlStatementCollection.
		/// </summary>
		public int IndexOf(OracleSqlStatement statement)
		{
			return List.IndexOf(statement);
		}

		/// <summary>
		/// Indicates whether the specified OracleSqlStatement is in this SqlStatementCollection.
		/// </summary>
		public bool Contains(OracleSqlStatement statement)
		{
			return List.Contains(statement);
		}

		/// <summary>
		/// Removes the specified OracleSqlStatement from this SqlStatementCollection.
		/// </summary>
		public void Remove(OracleSqlStatement statement)
		{
			List.Remove(statement);
		}

		/// <summary>
		/// Copies the entire OracleSqlStatementCollection to a one-dimensional array of OracleSqlStatement objects, starting at the specified index of the target array.
		/// </summary>
		public void CopyTo(OracleSqlStatement[] array, int arrayIndex)
		{
			// The target array must have room from arrayIndex onward, otherwise the base list's
			// CopyTo throws.
			List.CopyTo(array, arrayIndex);
		}
	}
}
