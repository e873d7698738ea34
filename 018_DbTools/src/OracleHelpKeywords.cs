/*
 * Builds the help keywords for Oracle dialogs, editor pages and wizard steps as static read-only
 * strings. Nearly all of them put OraclePrefix in front of a dotted suffix. The fields are grouped
 * by region: object editors, the export and import wizard, security manager pages, event and
 * session monitors, options pages and start-page topics. The class adds these fields to
 * CommonHelpKeywords and holds no instance state. Each string is built once, when the type is
 * first initialized.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class OracleHelpKeywords: CommonHelpKeywords
{

	/// <summary>
	/// This is a const, so it is a compile-time value and is ready before any static field
	/// initializer below runs. It ends in a dot, so each suffix appended to it starts a new dotted
	/// segment.
	/// </summary>
	protected const string OraclePrefix = "Devart.SytaTor.Oracle.";
	#region Editors

	/// <summary>
	/// string.Format replaces {0} with OraclePrefix, so this field equals OraclePrefix followed by
	/// "ColumnEditor", and the keywords below are built the same way. They are static readonly
	/// rather than const, so they cannot serve as switch case labels or attribute arguments.
	/// </summary>
	public static readonly string ColumnEditorKeyword = string.Format("{0}ColumnEditor", OraclePrefix);
	public static readonly string ColumnEditorClusterKeyword = string.Format("{0}ColumnEditorCluster", OraclePrefix);
	public static readonly string ConnectionEditorKeyword = string.Format("{0}ConnectionEditor", OraclePrefix);
	public static readonly string ConnectionPromptKeyword = string.Format("{0}ConnectionPrompt", OraclePrefix);
	public static readonly string ConnectionDirectPromptKeyword = string.Format("{0}ConnectionDirectPrompt", OraclePrefix);

	/// <summary>
	/// An editor with several pages uses one segment for the editor and adds the page after a dot,
	/// as in OraclePrefix + "ForeignKeyEditor.General" and OraclePrefix +
	/// "ForeignKeyEditor.Advanced".
	/// </summary>
	public static readonly string ForeignKeyGeneralKeyword = string.Format("{0}ForeignKeyEditor.General", OraclePrefix);
	public static readonly string ForeignKeyAdvancedKeyword = string.Format("{0}ForeignKeyEditor.Advanced", OraclePrefix);

	public static readonly string IndexGeneralKeyword = string.Format("{0}IndexEditor.General", OraclePrefix);
	public static readonly string IndexStorageKeyword = string.Format("{0}IndexEditor.Storage", OraclePrefix);
	/// <summary>
	/// This one goes three segments deep: the cluster variant of the index general page sits under
	/// "IndexEditor.Cluster".
	/// </summary>
	public static readonly string IndexClusterGeneralKeyword = string.Format("{0}IndexEditor.Cluster.General", OraclePrefix);
	public static readonly string IndexPartitioningKeyword = string.Format("{0}IndexEditor.Partitioning", OraclePrefix);

	public static readonly string NewObjectKeyword = string.Format("{0}NewObject", OraclePrefix);

	/// <summary>
	/// GeneralOt and GeneralXml are strings distinct from General, so a lookup by one of these
	/// table general keywords never matches the other two.
	/// </summary>
	public static readonly string TableGeneralKeyword = string.Format("{0}TableEditor.General", OraclePrefix);
	public static readonly string TableGeneralOtKeyword = string.Format("{0}TableEditor.GeneralOt", OraclePrefix);
	public static readonly string TableGeneralXmlKeyword = string.Format("{0}TableEditor.GeneralXml", OraclePrefix);
	public static readonly string TableConstraintsKeyword = string.Format("{0}TableEditor.Constraints", OraclePrefix);
	public static readonly string TableIndexesKeyword = string.Format("{0}TableEditor.Indexes", OraclePrefix);
	public static readonly string TableStorageKeyword = string.Format("{0}TableEditor.Storage", OraclePrefix);
	public static readonly string TableIotPropertiesKeyword = string.Format("{0}TableEditor.IotProperties", OraclePrefix);
	public static readonly string TableClusterKeyword = string.Format("{0}TableEditor.Cluster", OraclePrefix);
	public static readonly string TablePartitionsKeyword = string.Format("{0}TableEditor.Partitions", OraclePrefix);
	public static readonly string TablePartitionStoreKeyword = string.Format("{0}TableEditor.PartitionStore", OraclePrefix);

	public static readonly string XmlSchemaGeneralKeyword = string.Format("{0}XmlSchemaEditor.General", OraclePrefix);
	public static readonly string XmlSchemaAdvancedKeyword = string.Format("{0}XmlSchemaEditor.Advanced", OraclePrefix);

	/// <summary>
	/// The snapshot editor keys follow the same editor-then-page pattern, with "SnapshotSettings"
	/// as the second page segment.
	/// </summary>
	public static readonly string SnapshotGeneralKeyword = string.Format("{0}SnapshotEditor.General", OraclePrefix);
	public static readonly string SnapshotSettingsKeyword = string.Format("{0}SnapshotEditor.SnapshotSettings", OraclePrefix);

	public static readonly string ClusterGeneralKeyword = string.Format("{0}ClusterEditor.General", OraclePrefix);
	public static readonly string ClusterAdvancedKeyword = string.Format("{0}ClusterEditor.Advanced", OraclePrefix);

	public static readonly string ParametersEditorKeyword = string.Format("{0}ParametersEditor", OraclePrefix);
	public static readonly string UniqueKeyEditorKeyword = string.Format("{0}UniqueKeyEditor", OraclePrefix);
	
	public static readonly string ViewGeneralKeyword = string.Format("{0}ViewEditor.General", OraclePrefix);
	public static readonly string ViewColumnsKeyword = string.Format("{0}ViewEditor.Columns", OraclePrefix);
	public static readonly string ViewAdvancedKeyword = string.Format("{0}ViewEditor.Advanced", OraclePrefix);

	/// <summary>
	/// Table-event and schema-event triggers get separate page keywords under "TriggerEditor",
	/// beside the General and Advanced pages.
	/// </summary>
	public static readonly string TriggerGeneralKeyword = string.Format("{0}TriggerEditor.General", OraclePrefix);
	public static readonly string TriggerTableEventKeyword = string.Format("{0}TriggerEditor.TableEvent", OraclePrefix);
	public static readonly string TriggerSchemaEventKeyword = string.Format("{0}TriggerEditor.SchemaEvent", OraclePrefix);
	public static readonly string TriggerAdvancedKeyword = string.Format("{0}TriggerEditor.Advanced", OraclePrefix);
	
	/// <summary>
	/// From here to the end of the region, each editor is a single dialog with no page segment, so
	/// the suffix is just the editor name after the prefix.
	/// </summary>
	public static readonly string CollectionTypeEditorKeyword = string.Format("{0}CollectionTypeEditor", OraclePrefix);

	public static readonly string SequenceEditorKeyword = string.Format("{0}SequenceEditor", OraclePrefix);

	public static readonly string SynonymEditorKeyword = string.Format("{0}SynonymEditor", OraclePrefix);

	public static readonly string DbLinkEditorKeyword = string.Format("{0}DbLinkEditor", OraclePrefix);

	public static readonly string CheckConstraintEditorKeyword = string.Format("{0}CheckConstraintEditor", OraclePrefix);

	public static readonly string MViewLogEditorKeyword = string.Format("{0}MViewLogEditor", OraclePrefix);

	public static readonly string AssignPlanTableKeyword = string.Format("{0}AssignPlanTable", OraclePrefix);
	#endregion Editors
	
	#region Export
	/// <summary>
	/// Every export and import wizard key adds an "Export." segment after the prefix, import steps
	/// included, as in OraclePrefix + "Export.ImportStart". Steps come as Export/Import pairs where
	/// both exist.
	/// </summary>
	public static readonly string ExportStartKeyword = string.Format("{0}Export.ExportStart", OraclePrefix);
	public static readonly string ImportStartKeyword = string.Format("{0}Export.ImportStart", OraclePrefix);
	
	public static readonly string ExportUsersKeyword = string.Format("{0}Export.ExportUsers", OraclePrefix);
	public static readonly string ImportSelectUsersKeyword = string.Format("{0}Export.ImportSelectUsers", OraclePrefix); 

	public static readonly string ExportOptionsKeyword = string.Format("{0}Export.ExportOptions", OraclePrefix);
	public static readonly string ImportOptionsKeyword = string.Format("{0}Export.ImportOptions", OraclePrefix);

	/// <summary>
	/// ImportFull has no export counterpart and still sits under the "Export." segment.
	/// </summary>
	public static readonly string ImportFullKeyword = string.Format("{0}Export.ImportFull", OraclePrefix);

	public static readonly string ExportTablespacesKeyword = string.Format("{0}Export.ExportTablespaces", OraclePrefix);
	public static readonly string ExportTableKeyword = string.Format("{0}Export.ExportTable", OraclePrefix);
	public static readonly string ImportTablespacesKeyword = string.Format("{0}Export.ImportTablespaces", OraclePrefix);
	
	public static readonly string ExportFinishKeyword = string.Format("{0}Export.ExportFinish", OraclePrefix);
	public static readonly string ImportFinishKeyword = string.Format("{0}Export.ImportFinish", OraclePrefix);


	/// <summary>
	/// This is a separate string from ImportTablespaces above; the two differ only by the trailing
	/// "Select".
	/// </summary>
	public static readonly string ImportTablespaceSelectKeyword = string.Format("{0}Export.ImportTablespaceSelect", OraclePrefix);
	
	public static readonly string ExportUseFileKeyword = string.Format("{0}Export.ExportUseFile", OraclePrefix);
	public static readonly string ImportUseFileKeyword = string.Format("{0}Export.ImportUseFile", OraclePrefix);
	public static readonly string ImportTablesKeyword = string.Format("{0}Export.ImportTables", OraclePrefix);
	public static readonly string ImportTableSelectKeyword = string.Format("{0}Export.ImportTableSelect", OraclePrefix);
	public static readonly string ImportUsersKeyword = string.Format("{0}Export.ImportUsers", OraclePrefix);
	
	public static readonly string ExportProcessKeyword = string.Format("{0}Export.ExportProcess", OraclePrefix);
	public static readonly string ImportProcessKeyword = string.Format("{0}Export.ImportProcess", OraclePrefix);
	/// <summary>
	/// AdditionalQuery is unpaired but still sits under the "Export." segment.
	/// </summary>
	public static readonly string AdditionalQueryKeyword = string.Format("{0}Export.AdditionalQuery", OraclePrefix);
	#endregion Export

	#region Security Manager
	/// <summary>
	/// Security manager keys have no group segment, so the page name follows the prefix directly,
	/// as in OraclePrefix + "UserGeneralPage".
	/// </summary>
	public static readonly string SecurityManagerKeyword = string.Format("{0}SecurityManager", OraclePrefix);
	public static readonly string UserGeneralPageKeyword = string.Format("{0}UserGeneralPage", OraclePrefix);
	public static readonly string RoleGeneralPageKeyword = string.Format("{0}RoleGeneralPage", OraclePrefix);
	public static readonly string ProfileGeneralPageKeyword = string.Format("{0}ProfileGeneralPage", OraclePrefix);
	public static readonly string ProfilePasswordLimitsPageKeyword = string.Format("{0}ProfilePasswordLimitsPage", OraclePrefix);

	/// <summary>
	/// Users and roles each get System, Role and Object privilege pages, six keywords in all, told
	/// apart by their User or Role start.
	/// </summary>
	public static readonly string UserSystemPrivilegesPageKeyword = string.Format("{0}UserSystemPrivilegesPage", OraclePrefix);
	public static readonly string UserRolePrivilegesPageKeyword = string.Format("{0}UserRolePrivilegesPage", OraclePrefix);
	public static readonly string UserObjectPrivilegesPageKeyword = string.Format("{0}UserObjectPrivilegesPage", OraclePrefix);
	public static readonly string RoleSystemPrivilegesPageKeyword = string.Format("{0}RoleSystemPrivilegesPage", OraclePrefix);
	public static readonly string RoleRolePrivilegesPageKeyword = string.Format("{0}RoleRolePrivilegesPage", OraclePrefix);
	public static readonly string RoleObjectPrivilegesPageKeyword = string.Format("{0}RoleObjectPrivilegesPage", OraclePrefix);
	/// <summary>
	/// The list pages below (tablespace quotas, users, roles, profiles) also attach straight to the
	/// prefix.
	/// </summary>
	public static readonly string TablespaceQuotasPageKeyword = string.Format("{0}TablespaceQuotasPage", OraclePrefix);
	public static readonly string UsersPageKeyword = string.Format("{0}UsersPage", OraclePrefix);
	public static readonly string RolesPageKeyword = string.Format("{0}RolesPage", OraclePrefix);
	public static readonly string ProfilesPageKeyword = string.Format("{0}ProfilesPage", OraclePrefix);
	#endregion Security Manager

	#region Event Monitor
	/// <summary>
	/// The event monitor and session manager regions each hold one keyword directly under the
	/// prefix.
	/// </summary>
	public static readonly string EventMonitorKeyword = string.Format("{0}EventMonitor", OraclePrefix);
	#endregion Event Monitor

	#region Session Manager
	public static readonly string SessionManagerKeyword = string.Format("{0}SessionManager", OraclePrefix);
	#endregion Session Manager

	#region Options
    /// <summary>
    /// This is the only keyword in the class built without OraclePrefix: it is the literal
    /// "Options.Databases". The two options keywords after it do carry the prefix.
    /// </summary>
    public static readonly string DatabasesOptionsKeyword = "Options.Databases";
    public static readonly string DbExplorerAdvancedOptionsKeyword = string.Format("{0}Options.DbExplorer.Advanced", OraclePrefix);
    public static readonly string GenerateDdlOptionsKeyword = string.Format("{0}Options.GenerateDdl", OraclePrefix);
	#endregion Options

	#region Start Page
	/// <summary>
	/// Start-page topics, like the security pages, have no group segment; the topic name follows
	/// the prefix directly.
	/// </summary>
	public static readonly string StartPageIntroductionKeyword = string.Format("{0}StartPageIntroduction", OraclePrefix);
	public static readonly string StartPageWhatsNewKeyword = string.Format("{0}StartPageWhatsNew", OraclePrefix);

	public static readonly string StartPageSqlEditorFeaturesKeyword = string.Format("{0}StartPageSqlEditorFeatures", OraclePrefix);
	public static readonly string StartPageCreatingAndExecutingSqlKeyword = string.Format("{0}StartPageCreatingAndExecutingSQL", OraclePrefix);
	public static readonly string StartPageDebuggingScriptsAndProcsKeyword = string.Format("{0}StartPageDebugginScriptsAndProcs", OraclePrefix);

	public static readonly string StartPageWorkingWithSchemaObjectsKeyword = string.Format("{0}StartPageWorkingWithSchemaObjects", OraclePrefix);
	public static readonly string StartPageManagingDatabaseProjectsKeyword = string.Format("{0}StartPageManagingDatabaseProjects", OraclePrefix);

	public static readonly string StartPagePerformingAdminTasksKeyword = string.Format("{0}StartPagePerformingAdminTasks", OraclePrefix);
	#endregion Start Page
}
