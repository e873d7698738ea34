namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the object that is used to edit ownership and security
	/// settings for database objects. Security editors are responsible
	/// for generating CREATE or ALTER statements that control privilege
	/// assignment.
	/// </summary>
	public interface IDbSecurityEditor : IDbObjectEditor
	{
		/// <summary>
		/// Unloads the security manager, removing leftover objects
		/// in case the user decides to undo changes.
		/// </summary>
		void Unload();

		/// <summary>
		/// Shows privilege information related to the specified database
		/// object.
		/// </summary>
		/// <param name="dbObject">Database object whose grants must be shown.</param>
		void ShowPrivileges(IDbObject dbObject);
	}
}
