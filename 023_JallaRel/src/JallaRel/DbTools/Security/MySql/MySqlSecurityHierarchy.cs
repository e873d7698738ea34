namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// The MySQL security tree: the server's accounts (MySqlSecurity) at the root; the object privileges page of the
	/// user editor browses the server's objects through MySqlObjectPrivilegesHierarchy.
	/// </summary>
	internal class MySqlSecurityHierarchy : SecurityHierarchy
	{
		public MySqlSecurityHierarchy(IDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			securityObject = new MySqlSecurity(connectionSupport);
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "DbObjectPrivilegesHierarchy")
				return new MySqlObjectPrivilegesHierarchy(ConnectionSupport);
			return base.GetProperty(propertyName);
		}
	}
}
