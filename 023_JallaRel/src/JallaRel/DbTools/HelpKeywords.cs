/*
 * Defines the help keyword strings for the database tools dialogs as public static readonly
 * fields. Every value except OptionsDatabases is the MySqlPrefix constant followed by a topic name
 * built from the field name. Dialogs with several pages add a dot and the page name. The values
 * are computed once, when the type is initialized, and callers read them through the field names.
 */
namespace JallaRel.DbTools
{
  // <summary>
  // The HelpKeywords class provides all the help keywords for every dialog.
  // </summary>
  internal class HelpKeywords : CommonHelpKeywords
  {
    /// <summary>
    /// Every MySQL-specific key below starts with this prefix, so a key reads as
    /// "JallaRel.DbTools.MySql.&lt;Topic&gt;"; changing it changes every key at once.
    /// </summary>
    protected const string MySqlPrefix = "JallaRel.DbTools.MySql.";

    // <summary>
    // General
    // </summary>
    public static readonly string BackupOptionsPage = MySqlPrefix + "BackupOptionsPage";
    /// <summary>
    /// Because MySqlPrefix is a const, its value is fixed at compile time, so these static
    /// initializers can use it wherever they sit in the class.
    /// </summary>
    public static readonly string ColumnEditor = MySqlPrefix + "ColumnEditor";
    public static readonly string ConnectionEditor = MySqlPrefix + "ConnectionEditor";
    /// <summary>
    /// This key joins the page name without a dot, giving
    /// "JallaRel.DbTools.MySql.ConnectionEditorGeneral".
    /// </summary>
    public static readonly string ConnectionEditorGeneral = MySqlPrefix + "ConnectionEditorGeneral";
    public static readonly string ConnectionPrompt = MySqlPrefix + "ConnectionPrompt";
    public static readonly string DatabaseEditor = MySqlPrefix + "DatabaseEditor";
    public static readonly string DynamicHelp = MySqlPrefix + "DynamicHelp";
    /// <summary>
    /// Dialogs with several pages use a dot before the page name, as in
    /// "JallaRel.DbTools.MySql.ForeignKeyEditor.General"; other keys join the words without a dot.
    /// </summary>
    public static readonly string ForeignKeyEditorGeneral = MySqlPrefix + "ForeignKeyEditor.General";
    /// <summary>
    /// This is the Advanced page of the same dialog, giving
    /// "JallaRel.DbTools.MySql.ForeignKeyEditor.Advanced".
    /// </summary>
    public static readonly string ForeignKeyEditorAdvanced = MySqlPrefix + "ForeignKeyEditor.Advanced";
    public static readonly string IndexEditor = MySqlPrefix + "IndexEditor";
    public static readonly string NewObject = MySqlPrefix + "NewObject";
    public static readonly string StoredProcedureEditor = MySqlPrefix + "StoredProcedureEditor";
    /// <summary>
    /// The table editor has four dotted page keys: General, Constraints, Indexes and Options.
    /// </summary>
    public static readonly string TableEditorGeneral = MySqlPrefix + "TableEditor.General";
    public static readonly string TableEditorConstraints = MySqlPrefix + "TableEditor.Constraints";
    public static readonly string TableEditorIndexes = MySqlPrefix + "TableEditor.Indexes";
    public static readonly string TableEditorOptions = MySqlPrefix + "TableEditor.Options";
    public static readonly string ParametersEditor = MySqlPrefix + "ParametersEditor";
    public static readonly string UdfEditor = MySqlPrefix + "UdfEditor";
    public static readonly string UniqueKeyEditor = MySqlPrefix + "UniqueKeyEditor";
    public static readonly string ViewEditorGeneral = MySqlPrefix + "ViewEditor.General";
    public static readonly string ViewEditorAdvanced = MySqlPrefix + "ViewEditor.Advanced";
    /// <summary>
    /// The trigger editor pages are General and Event, and the event editor below has General,
    /// Timing and Interval.
    /// </summary>
    public static readonly string TriggerEditorGeneral = MySqlPrefix + "TriggerEditor.General";
    public static readonly string TriggerEditorEvent = MySqlPrefix + "TriggerEditor.Event";
    public static readonly string EventEditorGeneral = MySqlPrefix + "EventEditor.General";
    public static readonly string EventEditorTiming = MySqlPrefix + "EventEditor.Timing";
    public static readonly string EventEditorInterval = MySqlPrefix + "EventEditor.Interval";
    public static readonly string SessionManager = MySqlPrefix + "SessionManager";
    public static readonly string SecurityManager = MySqlPrefix + "SecurityManager";
    /// <summary>
    /// The user page keys keep the word Page and use no dot, as in
    /// "JallaRel.DbTools.MySql.UserSslPage".
    /// </summary>
    public static readonly string UserGeneralPage = MySqlPrefix + "UserGeneralPage";
    public static readonly string UserSslPage = MySqlPrefix + "UserSslPage";
    public static readonly string UserSystemPrivilegesPage = MySqlPrefix + "UserSystemPrivilegesPage";
    public static readonly string UserObjectPrivilegesPage = MySqlPrefix + "UserObjectPrivilegesPage";
    /// <summary>
    /// Unlike the ViewEditor keys above, this one has no dot, giving
    /// "JallaRel.DbTools.MySql.ViewEditorColumns".
    /// </summary>
    public static readonly string ViewEditorColumns = MySqlPrefix + "ViewEditorColumns";
    /// <summary>
    /// The maintenance keys cover four pages: Check, Mode, Object and Repair.
    /// </summary>
    public static readonly string MaintenanceCheckPage = MySqlPrefix + "MaintenanceCheckPage";
    public static readonly string MaintenanceModePage = MySqlPrefix + "MaintenanceModePage";
    public static readonly string MaintenanceObjectPage = MySqlPrefix + "MaintenanceObjectPage";
    public static readonly string MaintenanceRepairPage = MySqlPrefix + "MaintenanceRepairPage";
    public static readonly string HealthSystemVariables = MySqlPrefix + "HealthSystemVariables";
    public static readonly string HealthStatusVariables = MySqlPrefix + "HealthStatusVariables";
    /// <summary>
    /// The key text is the literal "ServiceMangerTool" as written here, and any change to this
    /// string changes the key that lookups must match.
    /// </summary>
    public static readonly string ServiceMangerTool = MySqlPrefix + "ServiceMangerTool";
    public static readonly string ServiceAddDialog = MySqlPrefix + "ServiceAddDialog";
    public static readonly string ServiceAssociateDialog = MySqlPrefix + "ServiceAssociateDialog";

    /// <summary>
    /// This is the only key without MySqlPrefix, so its value is exactly "Options.Databases".
    /// </summary>
    public static readonly string OptionsDatabases = "Options.Databases";

    // Getting started

    public static readonly string StartPageIntroduction = MySqlPrefix + "StartPageIntroduction";
    /// <summary>
    /// The start page keys follow the same undotted pattern, for example
    /// "JallaRel.DbTools.MySql.StartPageWhatsNew".
    /// </summary>
    public static readonly string StartPageWhatsNew = MySqlPrefix + "StartPageWhatsNew";
    public static readonly string StartPageSqlEditorFeatures = MySqlPrefix + "StartPageSqlEditorFeatures";
    public static readonly string StartPageCreatingAndExecutingSQL = MySqlPrefix + "StartPageCreatingAndExecutingSQL";
    public static readonly string StartPageDebugginScriptsAndProcs = MySqlPrefix + "StartPageDebugginScriptsAndProcs";
    public static readonly string StartPageWorkingWithSchemaObjects = MySqlPrefix + "StartPageWorkingWithSchemaObjects";
    public static readonly string StartPageManagingDatabaseProjects = MySqlPrefix + "StartPageManagingDatabaseProjects";
    public static readonly string StartPagePerformingAdminTasks = MySqlPrefix + "StartPagePerformingAdminTasks";

    /// <summary>
    /// Also built on the MySQL prefix, giving "JallaRel.DbTools.MySql.FlushDialog".
    /// </summary>
    public static readonly string FlushDialog = MySqlPrefix + "FlushDialog";
  }
}
