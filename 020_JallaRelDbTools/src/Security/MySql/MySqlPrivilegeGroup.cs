using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// The privilege sets of a MySQL account (MySQL has no roles: each user holds its own group).
	/// </summary>
	public class MySqlPrivilegeGroup : DbPrivilegeGroup
	{
		public MySqlPrivilegeGroup(string name, IDataConnectionSupport connectionSupport)
			: base(name, connectionSupport)
		{
		}

		public override object Clone()
		{
			MySqlPrivilegeGroup result = new MySqlPrivilegeGroup(Name, ConnectionSupport);
			CopyTo(result);
			return result;
		}
	}
}
