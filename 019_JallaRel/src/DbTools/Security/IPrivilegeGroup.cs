/*
 * Defines a named grantee that has a password and exposes separate collections of system and
 * object privileges.
 */
namespace JallaRel.DbTools.Security
{
	public interface IPrivilegeGroup
	{
		string Name
		{
			get; set;
		}

		string Password
		{
			get;set;
		}

		PrivilegeCollection SystemPrivileges
		{
			get;
		}

		PrivilegeCollection ObjectPrivileges
		{
			get;
		}
	}
}
