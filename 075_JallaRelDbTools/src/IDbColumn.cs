namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties of a database table column.
	/// </summary>
	public interface IDbColumn : IDbObject, System.ICloneable
	{
		/// <summary>Gets a string containing the data type of the column.</summary>
		string DataType { get; }
	}
}
