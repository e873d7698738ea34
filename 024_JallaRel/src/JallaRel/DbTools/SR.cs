using System.Resources;

// The Oracle package's own menu texts under the name its explorer nodes give them (SR); the texts are
// not in the tree, so Resources/SR.resx holds short texts made from the key names. Being this
// assembly's own class, it is meant here over 023's internal SR (the MySQL package's texts) that 023 shows it.
namespace JallaRel.DbTools
{
	internal static class SR
	{
		private static readonly ResourceManager resources =
			new ResourceManager("JallaRel.DbTools.SR", typeof(SR).Assembly);

		private static string GetString(string key)
		{
			return resources.GetString(key, ServiceManager.CultureInfo) ?? key;
		}

		internal static string DbObject_CompileDebugMenu { get { return GetString("DbObject_CompileDebugMenu"); } }
		internal static string DbObject_CompileMenu { get { return GetString("DbObject_CompileMenu"); } }
		internal static string DbTable_Edit { get { return GetString("DbTable_Edit"); } }
		internal static string DbTable_RetrieveData { get { return GetString("DbTable_RetrieveData"); } }
		internal static string DbTable_Truncate { get { return GetString("DbTable_Truncate"); } }
		internal static string DbView_Edit { get { return GetString("DbView_Edit"); } }
		internal static string DebugStepIntoCmdText { get { return GetString("DebugStepIntoCmdText"); } }
		internal static string Duplicate { get { return GetString("Duplicate"); } }
		internal static string DuplicateQuickly { get { return GetString("DuplicateQuickly"); } }
		internal static string NewForeignKeyCmdText { get { return GetString("NewForeignKeyCmdText"); } }
		internal static string NewIndexCmdText { get { return GetString("NewIndexCmdText"); } }
		internal static string NewPrimaryKeyCmdText { get { return GetString("NewPrimaryKeyCmdText"); } }
		internal static string NewProfile { get { return GetString("NewProfile"); } }
		internal static string NewRole { get { return GetString("NewRole"); } }
		internal static string NewUser { get { return GetString("NewUser"); } }
		internal static string Privileges { get { return GetString("Privileges"); } }
		internal static string CreateNewUser { get { return GetString("CreateNewUser"); } }
		internal static string CreateNewRole { get { return GetString("CreateNewRole"); } }
		internal static string CreateNewProfile { get { return GetString("CreateNewProfile"); } }
		internal static string ConnectionEditorForm_EmptyConnectionString { get { return GetString("ConnectionEditorForm_EmptyConnectionString"); } }
		internal static string SessionManager { get { return GetString("SessionManager"); } }
		internal static string SessionManagerKillSession { get { return GetString("SessionManagerKillSession"); } }
		internal static string SessionManagerKillUser { get { return GetString("SessionManagerKillUser"); } }
	}
}
