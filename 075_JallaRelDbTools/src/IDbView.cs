namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods offered by an object
	/// imeplementing support for views within IOsUDB.
	/// </summary>
	public interface IDbView : IDbTable
	{
		/// <summary>Gets a string containing the view's defining SQL statement.</summary>
		string Sql { get; }

		/// <summary>Returns the View's constraint status.</summary>
		string Status { get; }
	}
}
