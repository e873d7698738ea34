/*
 * Holds help keyword strings, one for each editor page, wizard step, security page, option page
 * and start page topic. Almost every key is a shared prefix followed by a page path, such as the
 * prefix plus "TableEditor.Storage". The keys are static readonly fields. They are built once,
 * when the type is first used, and can be read without creating an instance.
 */
using JallaRel.DbTools.Utils;

internal class OracleKeywords : CommonHelpKeywords
{
	/// <summary>
	/// Every key below except DatabasesOptions starts with this text followed by a page path.
	/// Because it is const, its value is compiled into each place that reads it, including derived
	/// classes.
	/// </summary>
	protected const string SytaTorPrefix = "Devart.SytaTor.Oracle.";

	/// <summary>
	/// Does nothing; every key is static, so an instance carries no state.
	/// </summary>
	public OracleKeywords()
	{
	}

	/// <summary>
	/// Object editors with several tabs get one key per tab, written as EditorName.Tab, for example
	/// "IndexEditor.Partitioning". Editors with one page get a key with no tab part, for example
	/// "SequenceEditor" or "SynonymEditor".
	/// </summary>
	public static readonly string ColumnEditor = SytaTorPrefix + "ColumnEditor";
	public static readonly string ColumnEditorCluster = SytaTorPrefix + "ColumnEditorCluster";
	public static readonly string ConnectionEditor = SytaTorPrefix + "ConnectionEditor";
	public static readonly string ConnectionPrompt = SytaTorPrefix + "ConnectionPrompt";
	public static readonly string ConnectionDirectPrompt = SytaTorPrefix + "ConnectionDirectPrompt";
	public static readonly string ForeignKeyEditorGeneral = SytaTorPrefix + "ForeignKeyEditor.General";
	public static readonly string ForeignKeyEditorAdvanced = SytaTorPrefix + "ForeignKeyEditor.Advanced";
	public static readonly string IndexEditorGeneral = SytaTorPrefix + "IndexEditor.General";
	public static readonly string IndexEditorStorage = SytaTorPrefix + "IndexEditor.Storage";
	/// <summary>
	/// This key adds a level: "IndexEditor.Cluster.General" sits under the index editor path, while
	/// ColumnEditorCluster uses a flat name with no dot.
	/// </summary>
	public static readonly string IndexEditorClusterGeneral = SytaTorPrefix + "IndexEditor.Cluster.General";
	public static readonly string IndexEditorPartitioning = SytaTorPrefix + "IndexEditor.Partitioning";
	public static readonly string NewObject = SytaTorPrefix + "NewObject";
	public static readonly string TableEditorGeneral = SytaTorPrefix + "TableEditor.General";
	/// <summary>
	/// GeneralOt and GeneralXml are separate keys for variants of the general page, under the same
	/// TableEditor path as TableEditorGeneral.
	/// </summary>
	public static readonly string TableEditorGeneralOt = SytaTorPrefix + "TableEditor.GeneralOt";
	public static readonly string TableEditorGeneralXml = SytaTorPrefix + "TableEditor.GeneralXml";
	public static readonly string TableEditorConstraints = SytaTorPrefix + "TableEditor.Constraints";
	public static readonly string TableEditorIndexes = SytaTorPrefix + "TableEditor.Indexes";
	public static readonly string TableEditorStorage = SytaTorPrefix + "TableEditor.Storage";
	public static readonly string TableEditorIotProperties = SytaTorPrefix + "TableEditor.IotProperties";
	public static readonly string TableEditorCluster = SytaTorPrefix + "TableEditor.Cluster";
	public static readonly string TableEditorPartitions = SytaTorPrefix + "TableEditor.Partitions";
	public static readonly string TableEditorPartitionStore = SytaTorPrefix + "TableEditor.PartitionStore";
	public static readonly string XmlSchemaEditorGeneral = SytaTorPrefix + "XmlSchemaEditor.General";
	public static readonly string XmlSchemaEditorAdvanced = SytaTorPrefix + "XmlSchemaEditor.Advanced";
	/// <summary>
	/// The two snapshot keys share the SnapshotEditor path and differ only in the last segment.
	/// </summary>
	public static readonly string SnapshotEditorGeneral = SytaTorPrefix + "SnapshotEditor.General";
	public static readonly string SnapshotEditorSnapshotSettings = SytaTorPrefix + "SnapshotEditor.SnapshotSettings";
	public static readonly string ClusterEditorGeneral = SytaTorPrefix + "ClusterEditor.General";
	public static readonly string ClusterEditorAdvanced = SytaTorPrefix + "ClusterEditor.Advanced";
	public static readonly string ParametersEditor = SytaTorPrefix + "ParametersEditor";
	public static readonly string UniqueKeyEditor = SytaTorPrefix + "UniqueKeyEditor";
	public static readonly string ViewEditorGeneral = SytaTorPrefix + "ViewEditor.General";
	public static readonly string ViewEditorColumns = SytaTorPrefix + "ViewEditor.Columns";
	public static readonly string ViewEditorAdvanced = SytaTorPrefix + "ViewEditor.Advanced";
	public static readonly string TriggerEditorGeneral = SytaTorPrefix + "TriggerEditor.General";
	public static readonly string TriggerEditorTableEvent = SytaTorPrefix + "TriggerEditor.TableEvent";
	public static readonly string TriggerEditorSchemaEvent = SytaTorPrefix + "TriggerEditor.SchemaEvent";
	public static readonly string TriggerEditorAdvanced = SytaTorPrefix + "TriggerEditor.Advanced";
	/// <summary>
	/// From here to MViewLogEditor, each editor has a single key with no tab segment.
	/// </summary>
	public static readonly string CollectionTypeEditor = SytaTorPrefix + "CollectionTypeEditor";
	public static readonly string SequenceEditor = SytaTorPrefix + "SequenceEditor";
	public static readonly string SynonymEditor = SytaTorPrefix + "SynonymEditor";
	public static readonly string DbLinkEditor = SytaTorPrefix + "DbLinkEditor";
	public static readonly string CheckConstraintEditor = SytaTorPrefix + "CheckConstraintEditor";
	public static readonly string MViewLogEditor = SytaTorPrefix + "MViewLogEditor";
	public static readonly string AssignPlanTable = SytaTorPrefix + "AssignPlanTable";
	/// <summary>
	/// The export and import wizard steps all sit under an "Export." segment, import steps
	/// included. ImportFull, for example, becomes the prefix plus "Export.ImportFull".
	/// </summary>
	public static readonly string ExportStart = SytaTorPrefix + "Export.ExportStart";
	public static readonly string ImportStart = SytaTorPrefix + "Export.ImportStart";
	public static readonly string ExportUsers = SytaTorPrefix + "Export.ExportUsers";
	public static readonly string ImportSelectUsers = SytaTorPrefix + "Export.ImportSelectUsers";
	public static readonly string ExportOptions = SytaTorPrefix + "Export.ExportOptions";
	public static readonly string ImportOptions = SytaTorPrefix + "Export.ImportOptions";
	public static readonly string ImportFull = SytaTorPrefix + "Export.ImportFull";
	public static readonly string ExportTablespaces = SytaTorPrefix + "Export.ExportTablespaces";
	public static readonly string ExportTable = SytaTorPrefix + "Export.ExportTable";
	public static readonly string ImportTablespaces = SytaTorPrefix + "Export.ImportTablespaces";
	/// <summary>
	/// Export and import each have separate finish, process, file and selection keys, so each
	/// direction has its own key at every stage.
	/// </summary>
	public static readonly string ExportFinish = SytaTorPrefix + "Export.ExportFinish";
	public static readonly string ImportFinish = SytaTorPrefix + "Export.ImportFinish";
	public static readonly string ImportTablespaceSelect = SytaTorPrefix + "Export.ImportTablespaceSelect";
	public static readonly string ExportUseFile = SytaTorPrefix + "Export.ExportUseFile";
	public static readonly string ImportUseFile = SytaTorPrefix + "Export.ImportUseFile";
	public static readonly string ImportTables = SytaTorPrefix + "Export.ImportTables";
	public static readonly string ImportTableSelect = SytaTorPrefix + "Export.ImportTableSelect";
	public static readonly string ImportUsers = SytaTorPrefix + "Export.ImportUsers";
	public static readonly string ExportProcess = SytaTorPrefix + "Export.ExportProcess";
	public static readonly string ImportProcess = SytaTorPrefix + "Export.ImportProcess";
	/// <summary>
	/// AdditionalQuery also sits under the Export segment, although its name has neither Export nor
	/// Import in it.
	/// </summary>
	public static readonly string AdditionalQuery = SytaTorPrefix + "Export.AdditionalQuery";
	/// <summary>
	/// Security keys are flat names with no dotted segment: the manager, general pages for users,
	/// roles and profiles, privilege pages split by system, role and object privileges, and the
	/// quota and list pages.
	/// </summary>
	public static readonly string SecurityManager = SytaTorPrefix + "SecurityManager";
	public static readonly string UserGeneralPage = SytaTorPrefix + "UserGeneralPage";
	public static readonly string RoleGeneralPage = SytaTorPrefix + "RoleGeneralPage";
	public static readonly string ProfileGeneralPage = SytaTorPrefix + "ProfileGeneralPage";
	public static readonly string ProfilePasswordLimitsPage = SytaTorPrefix + "ProfilePasswordLimitsPage";
	public static readonly string UserSystemPrivilegesPage = SytaTorPrefix + "UserSystemPrivilegesPage";
	public static readonly string UserRolePrivilegesPage = SytaTorPrefix + "UserRolePrivilegesPage";
	public static readonly string UserObjectPrivilegesPage = SytaTorPrefix + "UserObjectPrivilegesPage";
	public static readonly string RoleSystemPrivilegesPage = SytaTorPrefix + "RoleSystemPrivilegesPage";
	public static readonly string RoleRolePrivilegesPage = SytaTorPrefix + "RoleRolePrivilegesPage";
	public static readonly string RoleObjectPrivilegesPage = SytaTorPrefix + "RoleObjectPrivilegesPage";
	public static readonly string TablespaceQuotasPage = SytaTorPrefix + "TablespaceQuotasPage";
	public static readonly string UsersPage = SytaTorPrefix + "UsersPage";
	public static readonly string RolesPage = SytaTorPrefix + "RolesPage";
	public static readonly string ProfilesPage = SytaTorPrefix + "ProfilesPage";
	/// <summary>
	/// The monitor and session keys are flat names as well.
	/// </summary>
	public static readonly string EventMonitor = SytaTorPrefix + "EventMonitor";
	public static readonly string SessionManager = SytaTorPrefix + "SessionManager";
	/// <summary>
	/// The only key not built from the prefix. Its value is exactly "Options.Databases", while the
	/// two option keys below put the prefix before "Options.".
	/// </summary>
	public static readonly string DatabasesOptions = "Options.Databases";
	public static readonly string DbExplorerAdvancedOptions = SytaTorPrefix + "Options.DbExplorer.Advanced";
	public static readonly string GenerateDdlOptions = SytaTorPrefix + "Options.GenerateDdl";
	/// <summary>
	/// Start page topics use flat names that begin with StartPage.
	/// </summary>
	public static readonly string StartPageIntroduction = SytaTorPrefix + "StartPageIntroduction";
	public static readonly string StartPageWhatsNew = SytaTorPrefix + "StartPageWhatsNew";
	public static readonly string StartPageSqlEditorFeatures = SytaTorPrefix + "StartPageSqlEditorFeatures";
	/// <summary>
	/// The value spells "SQL" in capitals, unlike the field name, so the key text ends in
	/// "CreatingAndExecutingSQL".
	/// </summary>
	public static readonly string StartPageCreatingAndExecutingSql = SytaTorPrefix + "StartPageCreatingAndExecutingSQL";
	/// <summary>
	/// The value reads "StartPageDebugginScriptsAndProcs", which is not the same text as the field
	/// name. Anything matching this key has to use the string as written.
	/// </summary>
	public static readonly string StartPageDebuggingScriptsAndProcs = SytaTorPrefix + "StartPageDebugginScriptsAndProcs";
	public static readonly string StartPageWorkingWithSchemaObjects = SytaTorPrefix + "StartPageWorkingWithSchemaObjects";
	public static readonly string StartPageManagingDatabaseProjects = SytaTorPrefix + "StartPageManagingDatabaseProjects";
	public static readonly string StartPagePerformingAdminTasks = SytaTorPrefix + "StartPagePerformingAdminTasks";
}
