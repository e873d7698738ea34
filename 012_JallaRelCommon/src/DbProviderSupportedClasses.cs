using System;

namespace JallaRel.Common
{

    /// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses"]/*' />
	[Flags]
	public enum DbProviderSupportedClasses
	{
		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.None"]/*' />
		None = 0x0,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbConnection"]/*' />
		DbConnection = 0x1,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbCommand"]/*' />
		DbCommand = 0x2,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbParameter"]/*' />
		DbParameter = 0x4,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbConnectionStringBuilder"]/*' />
		DbConnectionStringBuilder = 0x8,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbCommandBuilder"]/*' />
		DbCommandBuilder = 0x10,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbDataAdapter"]/*' />
		DbDataAdapter = 0x20,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbDataSourceEnumerator"]/*' />
		DbDataSourceEnumerator = 0x40,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.CodeAccessPermission"]/*' />
		CodeAccessPermission = 0x80,

		/// <include file='docs/DbProviderSupportedClasses.xml' path='docs/Enum/Member[@name="DbProviderSupportedClasses.DbCommandSet"]/*' />
		DbCommandSet = 0x100,
	}
}
