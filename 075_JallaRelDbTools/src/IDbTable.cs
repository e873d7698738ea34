namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented by
	/// an object implementing basic behavior and properties for accessing
	/// database tables.
	/// </summary>
	public interface IDbTable : IDbObject, System.ICloneable
	{
		/// <summary>Gets a reference to the IDbColumnCollection object in which this table's columns are contained.</summary>
		IDbColumnCollection Columns { get; }

		/// <summary>Gets or sets a plain-text comment providing information about this table.</summary>
		string Comment { get; set; }
	}
}
