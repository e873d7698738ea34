namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines a collection of database table columns.
	/// </summary>
	public interface IDbColumnCollection : IDbObjectCollection
	{
		IDbColumn this[int index] { get; }

		/// <summary>
		/// Looks a column up by name; IndexOf takes the same name and returns a position for the
		/// int indexer.
		/// </summary>
		IDbColumn this[string columnName] { get; }

		/// <summary>Returns the index of the column with the specified name.</summary>
		/// <param name="columnName">Name of the column to look for.</param>
		int IndexOf(string columnName);
	}
}
