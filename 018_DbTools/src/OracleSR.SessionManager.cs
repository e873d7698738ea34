namespace JallaRel.DbTools
{
	// The Oracle session manager's (024) column captions and questions; OracleSR.resx holds texts made from the
	// key names (the originals are not in the tree).
	internal static partial class OracleSR
	{
		internal static string UserName { get { return GetString("UserName"); } }
		internal static string Sid { get { return GetString("Sid"); } }
		internal static string Serial { get { return GetString("Serial"); } }
		internal static string OSUser { get { return GetString("OSUser"); } }
		internal static string Machine { get { return GetString("Machine"); } }
		internal static string SchemaName { get { return GetString("SchemaName"); } }
		internal static string SqlAddress { get { return GetString("SqlAddress"); } }
		internal static string SqlHashValue { get { return GetString("SqlHashValue"); } }
		internal static string LogonTime { get { return GetString("LogonTime"); } }
		internal static string Name { get { return GetString("Name"); } }
		internal static string ClassName { get { return GetString("ClassName"); } }
		internal static string NoPrivilegesToManageSesessions { get { return GetString("NoPrivilegesToManageSesessions"); } }
		internal static string SessionManagerDisconnectSession { get { return GetString("SessionManagerDisconnectSession"); } }
		internal static string SessionManagerTraceEnable { get { return GetString("SessionManagerTraceEnable"); } }
		internal static string SessionManagerTraceDisable { get { return GetString("SessionManagerTraceDisable"); } }
	}
}
