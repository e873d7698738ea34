/*
 * Defines the help keywords the Oracle tools pass to the help service. For example, the export
 * query dialog sets ExportAdditionalQuery as its SQL editor's HelpKeyword and hands the same
 * keyword to ShowHelpFromF1Keyword when F1 is pressed. Each keyword is a dotted string built once,
 * at type initialization, by appending a segment to the Oracle prefix. The DB Explorer keyword for
 * databases is used as written, without the prefix. Because the fields are static readonly rather
 * than const, other assemblies read the values at run time instead of copying them in at compile
 * time.
 */
namespace JallaRel.DbTools
{
  /// <summary>
  /// Derives from CommonHelpKeywords, so callers can also reach inherited static members through
  /// this type's name. The prefix is protected, which lets further subclasses build keywords under
  /// the same root.
  /// </summary>
  class HelpKeywords : CommonHelpKeywords
  {
    // keyword prefix
    protected const string OraclePrefix = "JallaRel.DbTools.Oracle.";

    // Database Wizard
    public static readonly string ColumnEditor = OraclePrefix + "ColumnEditor";
    /// <summary>
    /// A single-page dialog gets one segment after the prefix, with no dot inside it. For example,
    /// ColumnEditorCluster yields "JallaRel.DbTools.Oracle.ColumnEditorCluster".
    /// </summary>
    public static readonly string ColumnEditorCluster = OraclePrefix + "ColumnEditorCluster";
    public static readonly string ConnectionEditor = OraclePrefix + "ConnectionEditor";
    public static readonly string ConnectionPrompt = OraclePrefix + "ConnectionPrompt";
    public static readonly string ConnectionDirectPrompt = OraclePrefix + "ConnectionDirectPrompt";
    /// <summary>
    /// Editors split into pages join editor and page with a dot, so this field yields
    /// "JallaRel.DbTools.Oracle.ForeignKeyEditor.General".
    /// </summary>
    public static readonly string ForeignKeyEditorGeneral = OraclePrefix + "ForeignKeyEditor.General";
    public static readonly string ForeignKeyEditorAdvanced = OraclePrefix + "ForeignKeyEditor.Advanced";
    public static readonly string IndexEditorGeneral = OraclePrefix + "IndexEditor.General";
    public static readonly string IndexEditorStorage = OraclePrefix + "IndexEditor.Storage";

    /// <summary>
    /// This keyword nests a third level, giving
    /// "JallaRel.DbTools.Oracle.IndexEditor.Cluster.General" rather than an "IndexEditorCluster"
    /// segment.
    /// </summary>
    public static readonly string IndexEditorClusterGeneral = OraclePrefix + "IndexEditor.Cluster.General";
    public static readonly string IndexEditorPartitioning = OraclePrefix + "IndexEditor.Partitioning";
    public static readonly string NewObject = OraclePrefix + "NewObject";
    /// <summary>
    /// Every table editor keyword shares the "TableEditor." segment. The Ot and Xml variants keep
    /// their suffix exactly as spelled, so TableEditorGeneralOt maps to "TableEditor.GeneralOt".
    /// </summary>
    public static readonly string TableEditorGeneral = OraclePrefix + "TableEditor.General";
    public static readonly string TableEditorGeneralOt = OraclePrefix + "TableEditor.GeneralOt";
    public static readonly string TableEditorGeneralXml = OraclePrefix + "TableEditor.GeneralXml";
    public static readonly string TableEditorConstraints = OraclePrefix + "TableEditor.Constraints";
    public static readonly string TableEditorIndexes = OraclePrefix + "TableEditor.Indexes";
    public static readonly string TableEditorStorage = OraclePrefix + "TableEditor.Storage";
    public static readonly string TableEditorIotProperties = OraclePrefix + "TableEditor.IotProperties";
    public static readonly string TableEditorCluster = OraclePrefix + "TableEditor.Cluster";
    public static readonly string TableEditorPartitions = OraclePrefix + "TableEditor.Partitions";
    public static readonly string TableEditorPartitionStore = OraclePrefix + "TableEditor.PartitionStore";
    public static readonly string XmlSchemaEditorGeneral = OraclePrefix + "XmlSchemaEditor.General";
    public static readonly string XmlSchemaEditorAdvanced = OraclePrefix + "XmlSchemaEditor.Advanced";
    public static readonly string SnapshotEditorGeneral = OraclePrefix + "SnapshotEditor.General";
    /// <summary>
    /// The field name and the string differ here: the keyword ends in
    /// "SnapshotEditor.SnapshotSettings", not "SnapshotEditor.Settings".
    /// </summary>
    public static readonly string SnapshotEditorSettings = OraclePrefix + "SnapshotEditor.SnapshotSettings";
    public static readonly string ClusterEditorGeneral = OraclePrefix + "ClusterEditor.General";
    public static readonly string ClusterEditorAdvanced = OraclePrefix + "ClusterEditor.Advanced";
    public static readonly string ParametersEditor = OraclePrefix + "ParametersEditor";
    public static readonly string UniqueKeyEditor = OraclePrefix + "UniqueKeyEditor";
    public static readonly string ViewEditorGeneral = OraclePrefix + "ViewEditor.General";
    public static readonly string ViewEditorColumns = OraclePrefix + "ViewEditor.Columns";
    public static readonly string ViewEditorAdvanced = OraclePrefix + "ViewEditor.Advanced";
    public static readonly string TriggerEditorGeneral = OraclePrefix + "TriggerEditor.General";
    public static readonly string TriggerEditorTableEvent = OraclePrefix + "TriggerEditor.TableEvent";
    public static readonly string TriggerEditorSchemaEvent = OraclePrefix + "TriggerEditor.SchemaEvent";
    public static readonly string TriggerEditorAdvanced = OraclePrefix + "TriggerEditor.Advanced";
    public static readonly string CollectionTypeEditor = OraclePrefix + "CollectionTypeEditor";
    public static readonly string SequenceEditor = OraclePrefix + "SequenceEditor";
    public static readonly string SynonymEditor = OraclePrefix + "SynonymEditor";
    public static readonly string DbLinkEditor = OraclePrefix + "DbLinkEditor";
    public static readonly string CheckConstraintEditor = OraclePrefix + "CheckConstraintEditor";
    public static readonly string MViewLogEditor = OraclePrefix + "MViewLogEditor";
    public static readonly string AssignPlanTable = OraclePrefix + "AssignPlanTable";

    /// <summary>
    /// Export and import keywords come in Exp/Imp pairs under one "Export." segment. The string,
    /// not the field name, is the keyword, so ExportExpStart yields
    /// "JallaRel.DbTools.Oracle.Export.ExportStart".
    /// </summary>
    public static readonly string ExportExpStart = OraclePrefix + "Export.ExportStart";
    public static readonly string ExportImpStart = OraclePrefix + "Export.ImportStart";
    public static readonly string ExportExpUsers = OraclePrefix + "Export.ExportUsers";
    /// <summary>
    /// ExportImpUsers maps to "Export.ImportSelectUsers", while ExportImpUser further down maps to
    /// "Export.ImportUsers". These are two distinct keywords despite the near-identical field
    /// names.
    /// </summary>
    public static readonly string ExportImpUsers = OraclePrefix + "Export.ImportSelectUsers";
    public static readonly string ExportExpOptions = OraclePrefix + "Export.ExportOptions";
    public static readonly string ExportImpOptions = OraclePrefix + "Export.ImportOptions";
    public static readonly string ExportImpFull = OraclePrefix + "Export.ImportFull";
    public static readonly string ExportExpTablespaces = OraclePrefix + "Export.ExportTablespaces";
    public static readonly string ExportExpTable = OraclePrefix + "Export.ExportTable";
    public static readonly string ExportImpTablespaces = OraclePrefix + "Export.ImportTablespaces";
    public static readonly string ExportExpFinish = OraclePrefix + "Export.ExportFinish";
    public static readonly string ExportImpFinish = OraclePrefix + "Export.ImportFinish";
    public static readonly string ExportImpTablespaceSelect = OraclePrefix + "Export.ImportTablespaceSelect";
    public static readonly string ExportExpUseFile = OraclePrefix + "Export.ExportUseFile";
    public static readonly string ExportImpUseFile = OraclePrefix + "Export.ImportUseFile";
    /// <summary>
    /// ExportImpTable gives the plural "Export.ImportTables", unlike ExportExpTable's singular
    /// "Export.ExportTable".
    /// </summary>
    public static readonly string ExportImpTable = OraclePrefix + "Export.ImportTables";
    public static readonly string ExportImpTableSelect = OraclePrefix + "Export.ImportTableSelect";
    public static readonly string ExportImpUser = OraclePrefix + "Export.ImportUsers";
    public static readonly string ExportExpProcess = OraclePrefix + "Export.ExportProcess";
    public static readonly string ExportImpProcess = OraclePrefix + "Export.ImportProcess";
    /// <summary>
    /// ExportQueryForm uses this keyword both as its SQL editor's HelpKeyword and for F1 on the
    /// dialog itself.
    /// </summary>
    public static readonly string ExportAdditionalQuery = OraclePrefix + "Export.AdditionalQuery";

    // Security Manager
    public static readonly string SecurityManager = OraclePrefix + "SecurityManager";
    /// <summary>
    /// From here through the session manager, each suffix equals its field name with no dotted page
    /// segment. For example, UserGeneralPage yields "JallaRel.DbTools.Oracle.UserGeneralPage".
    /// </summary>
    public static readonly string UserGeneralPage = OraclePrefix + "UserGeneralPage";
    public static readonly string RoleGeneralPage = OraclePrefix + "RoleGeneralPage";
    public static readonly string ProfileGeneralPage = OraclePrefix + "ProfileGeneralPage";
    public static readonly string ProfilePasswordLimitsPage = OraclePrefix + "ProfilePasswordLimitsPage";
    public static readonly string UserSystemPrivilegesPage = OraclePrefix + "UserSystemPrivilegesPage";
    public static readonly string UserRolePrivilegesPage = OraclePrefix + "UserRolePrivilegesPage";
    public static readonly string UserObjectPrivilegesPage = OraclePrefix + "UserObjectPrivilegesPage";
    public static readonly string RoleSystemPrivilegesPage = OraclePrefix + "RoleSystemPrivilegesPage";
    public static readonly string RoleRolePrivilegesPage = OraclePrefix + "RoleRolePrivilegesPage";
    public static readonly string RoleObjectPrivilegesPage = OraclePrefix + "RoleObjectPrivilegesPage";
    public static readonly string TablespaceQuotasPage = OraclePrefix + "TablespaceQuotasPage";
    public static readonly string UsersPage = OraclePrefix + "UsersPage";
    public static readonly string RolesPage = OraclePrefix + "RolesPage";
    public static readonly string ProfilesPage = OraclePrefix + "ProfilesPage";

    // Event monitor 
    public static readonly string EventMonitor = OraclePrefix + "EventMonitor";

    // Session Manager 
    public static readonly string SessionManager = OraclePrefix + "SessionManager";

    // DB Explorer
    public static readonly string OptionsDatabases = "Options.Databases";
    /// <summary>
    /// Unlike OptionsDatabases just above, this keyword and the next carry the Oracle prefix,
    /// giving "JallaRel.DbTools.Oracle.Options.DbExplorer.Advanced".
    /// </summary>
    public static readonly string OptionsDbExplorerAdvanced = OraclePrefix + "Options.DbExplorer.Advanced";
    /// <summary>
    /// The string ends in "Options.GenerateDdl", which is not derived from the field name
    /// OptionsDdlGenerator.
    /// </summary>
    public static readonly string OptionsDdlGenerator = OraclePrefix + "Options.GenerateDdl";

    // Start page
    public static readonly string StartPageIntroduction = OraclePrefix + "StartPageIntroduction";
    /// <summary>
    /// The start page keywords use their field names verbatim as suffixes. Because each suffix is a
    /// literal, renaming a field leaves the keyword string unchanged.
    /// </summary>
    public static readonly string StartPageWhatsNew = OraclePrefix + "StartPageWhatsNew";
    public static readonly string StartPageSqlEditorFeatures = OraclePrefix + "StartPageSqlEditorFeatures";
    public static readonly string StartPageCreatingAndExecutingSQL = OraclePrefix + "StartPageCreatingAndExecutingSQL";
    public static readonly string StartPageDebugginScriptsAndProcs = OraclePrefix + "StartPageDebugginScriptsAndProcs";
    public static readonly string StartPageWorkingWithSchemaObjects = OraclePrefix + "StartPageWorkingWithSchemaObjects";
    public static readonly string StartPageManagingDatabaseProjects = OraclePrefix + "StartPageManagingDatabaseProjects";
    public static readonly string StartPagePerformingAdminTasks = OraclePrefix + "StartPagePerformingAdminTasks";
  }
}
