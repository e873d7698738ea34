namespace JallaRel.DbTools.Security.Oracle
{
	using System.Collections;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Oracle;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.Oracle;

	/// <summary>
	/// Root hierarchy of the security view; it also supplies the object privileges hierarchy by
	/// property name.
	/// </summary>
	internal class OracleSecurityHierarchy : SecurityHierarchy
	{
		#region Constructor
		public OracleSecurityHierarchy(IDataConnectionSupport connectionSupport) : base (connectionSupport)
		{
			securityObject = new OracleSecurity(connectionSupport);
		}
		#endregion

		#region Methods
		public override object GetProperty(string propertyName)
		{
			if (propertyName == "DbObjectPrivilegesHierarchy")
				return new OracleObjectPrivilegesHierarchy(ConnectionSupport);

			return base.GetProperty (propertyName);
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			try
			{
				return base.CreateChildren (nodeObject, force, asyncOperation);
			}
			catch (OracleException ex)
			{
				// Error 942 (table or view does not exist) here means the account cannot read the
				// security dictionary; hasPrivileges is cleared and a readable error is thrown.
				// Other Oracle errors are rethrown unchanged.
				if (ex.Code == 942)
				{
#if PROVIDER_PARTS // the flag belongs to the other generation's SecurityHierarchy; 023's has none
					hasPrivileges = false;			// ORA-00942: table or view does not exist
#endif
					throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
				}

				throw;
			}
		}
		#endregion
	}

}
