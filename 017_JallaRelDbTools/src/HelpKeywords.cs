/*
 * Holds the help keywords used to open help topics for MySQL dialogs, editor pages and start-page
 * topics. Each key is a string built by putting a shared prefix in front of a page name, and
 * editors with several pages add a dotted page part, such as "TableEditor.General". The fields are
 * static and read-only, so they are fixed when the type is first used. The class derives from
 * CommonHelpKeywords, so callers can reach these keys and the base class's keys through one type.
 */
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class HelpKeywords : CommonHelpKeywords
	{
		/// <summary>
		/// Editing this prefix changes every key below except OptionsDatabases. It is protected so
		/// subclasses can build keys the same way.
		/// </summary>
		protected const string MySqlPrefix = "JallaRel.DbTools.MySql.";

		/// <summary>
		/// Example: this key is "JallaRel.DbTools.MySql.BackupOptionsPage".
		/// </summary>
		public static readonly string BackupOptionsPage = MySqlPrefix + "BackupOptionsPage";
		public static readonly string ColumnEditor = MySqlPrefix + "ColumnEditor";
		public static readonly string ConnectionEditor = MySqlPrefix + "ConnectionEditor";
		public static readonly string ConnectionEditorGeneral = MySqlPrefix + "ConnectionEditorGeneral";
		public static readonly string ConnectionPrompt = MySqlPrefix + "ConnectionPrompt";
		public static readonly string DatabaseEditor = MySqlPrefix + "DatabaseEditor";
		public static readonly string DynamicHelp = MySqlPrefix + "DynamicHelp";
		/// <summary>
		/// Pages of one editor share a stem and differ after the dot, so this is
		/// "JallaRel.DbTools.MySql.ForeignKeyEditor.General".
		/// </summary>
		public static readonly string ForeignKeyEditorGeneral = MySqlPrefix + "ForeignKeyEditor.General";
		public static readonly string ForeignKeyEditorAdvanced = MySqlPrefix + "ForeignKeyEditor.Advanced";
		public static readonly string IndexEditor = MySqlPrefix + "IndexEditor";
		public static readonly string NewObject = MySqlPrefix + "NewObject";
		public static readonly string StoredProcedureEditor = MySqlPrefix + "StoredProcedureEditor";
		public static readonly string TableEditorGeneral = MySqlPrefix + "TableEditor.General";
		public static readonly string TableEditorConstraints = MySqlPrefix + "TableEditor.Constraints";
		public static readonly string TableEditorIndexes = MySqlPrefix + "TableEditor.Indexes";
		public static readonly string TableEditorOptions = MySqlPrefix + "TableEditor.Options";
		public static readonly string ParametersEditor = MySqlPrefix + "ParametersEditor";
		public static readonly string UdfEditor = MySqlPrefix + "UdfEditor";
		public static readonly string UniqueKeyEditor = MySqlPrefix + "UniqueKeyEditor";
		public static readonly string ViewEditorGeneral = MySqlPrefix + "ViewEditor.General";
		public static readonly string ViewEditorAdvanced = MySqlPrefix + "ViewEditor.Advanced";
		public static readonly string TriggerEditorGeneral = MySqlPrefix + "TriggerEditor.General";
		public static readonly string TriggerEditorEvent = MySqlPrefix + "TriggerEditor.Event";
		/// <summary>
		/// The three event editor pages. EventEditor.Interval is the one for the interval page.
		/// </summary>
		public static readonly string EventEditorGeneral = MySqlPrefix + "EventEditor.General";
		public static readonly string EventEditorTiming = MySqlPrefix + "EventEditor.Timing";
		public static readonly string EventEditorInterval = MySqlPrefix + "EventEditor.Interval";
		public static readonly string SessionManager = MySqlPrefix + "SessionManager";
		public static readonly string SecurityManager = MySqlPrefix + "SecurityManager";
		/// <summary>
		/// The user keys join name and page without a dot, unlike the editor keys above.
		/// </summary>
		public static readonly string UserGeneralPage = MySqlPrefix + "UserGeneralPage";
		public static readonly string UserSslPage = MySqlPrefix + "UserSslPage";
		public static readonly string UserSystemPrivilegesPage = MySqlPrefix + "UserSystemPrivilegesPage";
		public static readonly string UserObjectPrivilegesPage = MySqlPrefix + "UserObjectPrivilegesPage";
		/// <summary>
		/// Built without a dot, so this key is "JallaRel.DbTools.MySql.ViewEditorColumns" and does
		/// not follow the "ViewEditor." pattern of the two view keys above.
		/// </summary>
		public static readonly string ViewEditorColumns = MySqlPrefix + "ViewEditorColumns";
		public static readonly string MaintenanceCheckPage = MySqlPrefix + "MaintenanceCheckPage";
		public static readonly string MaintenanceModePage = MySqlPrefix + "MaintenanceModePage";
		public static readonly string MaintenanceObjectPage = MySqlPrefix + "MaintenanceObjectPage";
		public static readonly string MaintenanceRepairPage = MySqlPrefix + "MaintenanceRepairPage";
		public static readonly string HealthSystemVariables = MySqlPrefix + "HealthSystemVariables";
		public static readonly string HealthStatusVariables = MySqlPrefix + "HealthStatusVariables";
		/// <summary>
		/// The key is the string value, spelled as written here; renaming the field would not
		/// change it.
		/// </summary>
		public static readonly string ServiceMangerTool = MySqlPrefix + "ServiceMangerTool";
		public static readonly string ServiceAddDialog = MySqlPrefix + "ServiceAddDialog";
		public static readonly string ServiceAssociateDialog = MySqlPrefix + "ServiceAssociateDialog";
		/// <summary>
		/// This key has no MySqlPrefix, so it does not begin with "JallaRel.DbTools.MySql.".
		/// </summary>
		public static readonly string OptionsDatabases = "Options.Databases";
		/// <summary>
		/// Keys for the start-page topics, each built with the same prefix.
		/// </summary>
		public static readonly string StartPageIntroduction = MySqlPrefix + "StartPageIntroduction";
		public static readonly string StartPageWhatsNew = MySqlPrefix + "StartPageWhatsNew";
		public static readonly string StartPageSqlEditorFeatures = MySqlPrefix + "StartPageSqlEditorFeatures";
		public static readonly string StartPageCreatingAndExecutingSQL = MySqlPrefix + "StartPageCreatingAndExecutingSQL";
		public static readonly string StartPageDebugginScriptsAndProcs = MySqlPrefix + "StartPageDebugginScriptsAndProcs";
		public static readonly string StartPageWorkingWithSchemaObjects = MySqlPrefix + "StartPageWorkingWithSchemaObjects";
		public static readonly string StartPageManagingDatabaseProjects = MySqlPrefix + "StartPageManagingDatabaseProjects";
		public static readonly string StartPagePerformingAdminTasks = MySqlPrefix + "StartPagePerformingAdminTasks";
		/// <summary>
		/// Example: this key is "JallaRel.DbTools.MySql.FlushDialog".
		/// </summary>
		public static readonly string FlushDialog = MySqlPrefix + "FlushDialog";
	}
}
