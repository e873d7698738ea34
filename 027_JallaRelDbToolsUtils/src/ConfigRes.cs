/*
 * Holds the fixed names, numbers and identifier strings that the rest of the tools program shares,
 * so every caller spells a setting name, command name, window id or menu position the same way.
 * Nothing here runs logic. Members are either compile-time constants or static fields that the
 * type's static initializer sets once. Apart from the const alias FileNewBarPosition, the only
 * members built from other members are the two provider Guid fields, parsed from their id strings,
 * and the two wizard names copied from fields declared before them. Many members in different
 * regions share one string value, so code that looks a member up by its value cannot tell which
 * member was meant.
 */
using System;
using System.Collections.Generic;

namespace JallaRel.DbTools.Utils
{
  /// <summary>
  /// Every member is const or static and is reached through the type name. Members declared const
  /// are copied into each referencing assembly when it is compiled, so changing one of their values
  /// means every consumer must be rebuilt. Members declared static readonly are read at run time
  /// and take a new value without a rebuild. Only const members can appear in switch case labels
  /// and attribute arguments, so turning a const into static readonly breaks any such use.
  /// </summary>
  public class ConfigRes
  {
    #region PredefinedProviderIds

    /// <summary>
    /// The provider ids are const strings in braceless GUID form, so they can be used wherever a
    /// compile-time constant is required. The two Guid fields below are parsed from them.
    /// </summary>
    public const string OracleProviderId = "CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB";
    public const string MySqlProviderId = "59F90733-4D68-4fdf-82A7-F0FCBF5460AA";

    /// <summary>
    /// Guid is a struct, not a type that C# allows as const, so the parsed value lives in a static
    /// field that the type initializer sets. The Guid(string) constructor accepts this hyphenated
    /// 32-hex-digit form, and the case of the hex digits does not change the result. A malformed
    /// string would throw FormatException here. That would surface as a TypeInitializationException
    /// on the first access to any static field of the class; const members are inlined and do not
    /// trigger it.
    /// </summary>
    public static Guid OracleProviderGuid = new Guid(OracleProviderId);
    public static Guid MySqlProviderGuid = new Guid(MySqlProviderId);

    #endregion
    #region Help

    public const int TopicNotFoundId = 117;
    /// <summary>
    /// UInt64.MaxValue is 18446744073709551615, the largest value a 64-bit unsigned id can hold,
    /// and it serves as the not-found marker for help topics. Adding one to it wraps to 0 in
    /// unchecked code and throws OverflowException in a checked context, so it should be compared
    /// for equality, not used in arithmetic.
    /// </summary>
    public const UInt64 HelpNotFoundTopicId = UInt64.MaxValue;

    #endregion
    #region Language Service

    /// <summary>
    /// This display name is paired with LanguageServiceGuid just below. That GUID is kept as a
    /// braceless const string, like the provider ids, not as a parsed Guid value.
    /// </summary>
    public const string LanguageServiceName = "SQL (JallaRel)";
    public const string LanguageServiceGuid = "BB06776F-62A1-44a6-A969-F2C8E1B84207";

    #endregion
    #region Main Folders

    /// <summary>
    /// The root key ends with a backslash, so a folder key can be appended directly. For example,
    /// ToolsProductRootKey + FolderKeyWindows gives @"Software\JallaRel\Database Developer
    /// Tools\Windows\".
    /// </summary>
    public static readonly string ToolsProductRootKey = @"Software\JallaRel\Database Developer Tools\";
    /// <summary>
    /// Unlike the root key above, this value has no trailing backslash, so appending a folder key
    /// to it would not give a path of the form shown in the summary above.
    /// </summary>
    public static readonly string ToolsProductName = "Devart Database Developer Tools";

    /// <summary>
    /// Each folder key ends in exactly one backslash. This one writes it as an escaped \\ in a
    /// regular literal and the ones below use verbatim @ literals, but both forms hold the same
    /// single character. Keys can therefore be chained: ToolsProductRootKey + FolderKeyToolWindows
    /// + FolderKeyEventMonitor gives the root path followed by Tool Windows\Event Monitor\, with no
    /// doubled or missing separator.
    /// </summary>
    public const string FolderKeyWindows = "Windows\\";
    public const string FolderKeyDialog = "Dialogs\\";
    public const string FolderKeyMRULists = "MRU Lists\\";
    public const string FolderKeyFolders = @"Folders\";
    public const string FolderKeyToolWindows = @"Tool Windows\";
    public const string FolderKeyEventMonitor = @"Event Monitor\";
    public const string FolderKeySessionManager = @"Session Manager\";
    public const string FolderKeySecurityManager = @"Security Manager\";
    public const string FolderKeyPrinting = @"Printing\";

    #endregion
    #region OleDbProvider Keys

    /// <summary>
    /// Like the folder keys, this ends in a backslash, so appending an id string directly gives
    /// CLSID\ followed by that id with no extra separator.
    /// </summary>
    public const string ClsId = @"CLSID\";
    /// <summary>
    /// This is a value name, not a folder, so it has no trailing backslash and must not be used as
    /// a path prefix the way ClsId is.
    /// </summary>
    public const string Assembly = "Assembly";

    #endregion
    #region EY Keys

    public const string ObjectViewSearches = "Object View Search";

    #endregion
    #region Predefined Option Keys

    //Key Names
    public const string ClassName = "ClassName";
    /// <summary>
    /// The names in this region are plain setting names with no trailing backslash, unlike the
    /// FolderKey* members. Several of them contain spaces, so they must be used exactly as written.
    /// </summary>
    public const string Connections = "Connections";
    public const string CodeTemplates = "CodeTemplates";
    public const string Output = "Output";


    public const string Database = "Database";
    /// <summary>
    /// Here the stored string differs from the member name: DataExportFolder is ExportFolder,
    /// DocumentsFolder is Documents, ErrorNotification is ErrorNotify, and LastActiveConnection
    /// below is ActiveConnection. A value saved under the member's own spelling would not be found
    /// by code that reads through the constant.
    /// </summary>
    public const string DataExportFolder = "ExportFolder";
    public const string DbExportFolder = "DbExportFolder";
    public const string DbImportFolder = "DbImportFolder";
    public const string DisplayName = "DisplayName";
    public const string DocumentsFolder = "Documents";
    public const string ErrorNotification = @"ErrorNotify";
    public const string ErrorList = "Error List";

    /// <summary>
    /// Height, Left, Top and Width are generic names, so each one only identifies a saved value
    /// once it is combined with the window or folder it belongs to.
    /// </summary>
    public const string Height = "Height";
    public const string HelpFile = "HelpFile";
    public const string HelpPopup = "HelpPopup";

    public const string InitialDirectory = "InitialDirectory";

    public const string LastActiveConnection = "ActiveConnection";
    public const string LastHost = "Last Host";
    public const string Left = "Left";

    public const string MainForm = "MainForm";
    /// <summary>
    /// The MRU list names are words separated by spaces, for example Recent Hosts for MruHost, so
    /// they too differ from their member names.
    /// </summary>
    public const string MruHost = "Recent Hosts";
    public const string MruEventNames = "Recent Event Names";
    public const string MruEventMessages = "Recent Event Messages";
    public const string RecentFiles = "Recent Files";    
    public const string RecentProjects = "Recent Projects";
    public const string Name = "Name";
    public const string Options = "Options";

    public const string PopupHeight = "PopupHeight";

    public const string SavePassword = "SavePassword";
    public const string SecurityObjectsWidth= "SecurityObjectsWidth";

    public const string Top = "Top";
    /// <summary>
    /// This is a bare file name with no extension, unlike the entries in the Extensions region, so
    /// any extension has to be added by the caller.
    /// </summary>
    public const string TrialKeyFileName = "data";
    public const string Width = "Width";
    public const string WizardForms = "Wizards";
    #endregion
    #region Predefined Folder Key Names

    /// <summary>
    /// The folder names in this region have no trailing backslash, unlike the FolderKey* members.
    /// Appending one of them to a path therefore needs its own separator, and appending something
    /// after it needs one as well.
    /// </summary>
    public const string FindAndReplace = "Find And Replace";
    public const string FindObject = "Find Object";
    public const string NewItemTemplates = "NewItemTemplates";
    public const string ProjectsFolder = "Projects";

    #endregion
    #region Find and Replace MRU Lists

    /// <summary>
    /// MruFindWhat holds Find What, with a space. MruObjectFindWhat below holds ObjectFindWhat,
    /// with no space. The two are distinct strings, so the text search and the object search do not
    /// share a list name.
    /// </summary>
    public const string MruFindWhat = "Find What";
    public const string MruReplaceWith = "Replace With";

    #endregion
    #region Predefined Find Object MRU Lists

    public const string MruObjectName = "ObjectName";
    public const string MruObjectFindWhat = "ObjectFindWhat";
    /// <summary>
    /// MatchCase through SmallIcons share this region with the two MRU list names but are single
    /// CamelCase words. ProjectLocations, at the end, is the only one spelled with a space.
    /// </summary>
    public const string MatchCase = "MatchCase";
    public const string MatchWholeWord = "MatchWholeWord";
    public const string UseWildCards = "UseWildCards";
    public const string OutputAsText = "OutputAsText";
    public const string GroupObjects = "GroupObjects";
    public const string ShowAllObjects = "ShowAllObjects";
    public const string SmallIcons = "SmallIcons";
    public const string ProjectLocations = "Project Locations";

    #endregion
    #region Predefined Service Key Names

    public const string State = "State";
    /// <summary>
    /// The stored string is PrintManager, not the member's PrintBarManager. BarManager in the
    /// miscellaneous keys is a separate value.
    /// </summary>
    public const string PrintBarManager="PrintManager";

    #endregion
    #region Predefined Wizard Form Key Names

    //Project Wizard Form
    public const string CreateProjectDirectory = "Create Project Directory";
    /// <summary>
    /// FileName holds File Name, with a space. ProjectFolder holds Project Folder, which is not the
    /// same string as ProjectFolderItem's ProjectFolder.
    /// </summary>
    public const string FileName = "File Name";
    public const string ProjectFolder = "Project Folder";

    #endregion

    #region Predefined Collection Folder Key Names

    public const string DiskFolder = "Disk Folder";
    /// <summary>
    /// The stored string is Services, which shares nothing with the member name. ModulesPath is
    /// likewise stored as Modules.
    /// </summary>
    public const string MruServiceServers = "Services";
    public const string ModulesPath = "Modules";
    public const string FolderShortcutSchemes = "ShortcutSchemes";

    public const string PopupTextEditor = "PopupTextEditor";
    public const string PopupSqlEditor = "PopupSqlEditor";

    #endregion
    #region Menu Bar Positions

    //Main Menu
    public const int FileBarPosition = 510;
    /// <summary>
    /// This is defined from FileBarPosition, so it is 510 and follows any change to that constant.
    /// Because both are const, the value is fixed into each consumer when that consumer is built.
    /// </summary>
    public const int FileNewBarPosition = FileBarPosition;
    /// <summary>
    /// Sub-menu positions are numbered on their own scale, so the same number can recur elsewhere.
    /// 2510 is used here and again by EditAdvancedBarPosition and ViewOtherWindowsBarPosition, and
    /// 510 begins several menus.
    /// </summary>
    public const int FileRecentFilesBarPosition = 2510;
    public const int FileRecentProjectsBarPosition = 2520;
    public const int FileMoveToProjectBarPosition = 3010;

    /// <summary>
    /// The top-level menus take 510 to 590 in steps of ten. In ascending order they read File 510,
    /// Edit 520, View 530, Database 540, Project 550, Debug 560, Tools 570, Window 580 and Help
    /// 590, which leaves nine free values between any two neighbours.
    /// </summary>
    public const int EditBarPosition = 520;

    public const int EditFindReplaceBarPosition = 2010;

    public const int EditAdvancedBarPosition = 2510;
    /// <summary>
    /// These four are spaced ten apart, in the order comment, uncomment, increase indent, decrease
    /// indent, and run from 550 to 580.
    /// </summary>
    public const int EditAdvancedCommentPosition = 550;
    public const int EditAdvancedUnCommentPosition = 560;
    public const int EditAdvancedIncIndentPosition = 570;
    public const int EditAdvancedDecIndentPosition = 580;

    public const int EditBookmarksBarPosition = 2520;
    public const int EditOutliningBarPosition = 2530;
    public const int EditCodeCompletionBarPosition = 2540;
    public const int EditInsertTemplatePosition = 3010;

    public const int ViewBarPosition = 530;
    public const int ViewPinDocumentPosition = 510;
    public const int ViewExplorerBarPosition = 1010;
    public const int ViewOtherWindowsBarPosition = 2510;
    public const int ViewWebBrowserPosition = 510;
    public const int ViewToolbarsBarPosition = 3010;
    /// <summary>
    /// At 505, ViewStartPagePosition is lower than the 510 shared by ViewPinDocumentPosition and
    /// ViewWebBrowserPosition, so in ascending order it comes before both.
    /// </summary>
    public const int ViewStartPagePosition = 505;

    public const int DatabaseBarPosition = 540;
    /// <summary>
    /// The Database menu values fall into blocks that start 500 apart: 510 and 520, then 1010 to
    /// 1030, then 1510 and 1520, then 2010, then 2510 and 2520, then 3010. Entries inside a block
    /// are ten apart.
    /// </summary>
    public const int DatabaseNewConnectionPosition = 510;
    public const int DatabaseNewObjectPosition = 520;
    public const int DatabaseBeginTransactionPosition = 1010;
    public const int DatabaseCommitTransactionPosition = 1020;
    public const int DatabaseRollBackTransactionPosition = 1030;
    public const int DatabaseSecurityPosition = 1510;
    public const int DatabaseSessionsPosition = 1520;
    public const int DatabaseFindPosition = 2010;
    public const int DatabaseSchemaExportPosition = 2510;
    public const int DatabaseSchemaImportPosition = 2520;
    public const int DatabaseDdlPosition = 3010;
    public const int ProjectBarPosition = 550;

    public const int DebugBarPosition = 560;
    public const int DebugWindowsBarPosition = 510;

    public const int ToolsBarPosition = 570;
    public const int WindowBarPosition = 580;
    public const int WindowWindowsPosition = 1599;

    public const int HelpBarPosition = 590;
    /// <summary>
    /// The Help menu follows the same block pattern: 510 to 530, 1010 and 1020, 1510 to 1530, and
    /// 2010 to 2030.
    /// </summary>
    public const int HelpContentsPosition = 510;
    public const int HelpIndexPosition = 520;
    public const int HelpSearchPosition = 530;
    public const int HelpIndexResultsPosition = 1010;
    public const int HelpSearchResultsPosition = 1020;
    public const int HelpPrevTopicPosition = 1510;
    public const int HelpNextTopicPosition = 1520;
    public const int HelpSyncContentsPosition = 1530;
    public const int HelpIdeHelpPosition = 2010;
    public const int HelpFeedbackPosition = 2020;
    public const int HelpAboutPosition = 2030;

    // DynamicBar
    public const int DynamicBarPosition = 560;

    #endregion
    #region Miscellaneous Defines

    public const int FileShortNameMaxLength = 40;
    /// <summary>
    /// The value counts seconds, so a caller that needs milliseconds must convert it: 60 s is 60000
    /// ms, or TimeSpan.FromSeconds(60).
    /// </summary>
    public const int ConnectionTimeoutValue = 60; //sec

    #endregion
    #region Predefined Context Names

    /// <summary>
    /// The context names are plain words, separate from the GUID strings in the ContextIds region.
    /// Some values repeat elsewhere: ContextCodeTemplates equals CodeTemplates, and
    /// ContextTextEditor equals TextEditor, ModuleTextEditor and GroupTextEditor.
    /// </summary>
    public const string ContextGlobal = "Global";
    public const string ContextCodeTemplates = "CodeTemplates";
    public const string ContextDataView = "DataView";
    public const string ContextDataWindow = "DataWindow";
    public const string ContextDatabaseExplorer = "DatabaseExplorer";
    public const string ContextObjectView = "ObjectView";
    public const string ContextProjectManager = "ProjectManager";
    public const string ContextTextEditor = "TextEditor";
    public const string ContextWebBrowser = "WebBrowser";
    public const string ContextSecurityManager = "SecurityManager";
    public const string ContextSessionManager = "SessionManager";

    #endregion
    #region Schema Object Types

    /// <summary>
    /// U+0001 is a non-printing control character, so it cannot clash with dots, spaces or slashes
    /// inside the parts it joins. string.Split(PathSeparator) takes apart a path that was joined
    /// with it, and any part that itself contained U+0001 would be split in the wrong place.
    /// </summary>
    public const char PathSeparator = '\u0001';
    public const string Folder = "Folder";
    public const string Constraint = "Constraint";
    public const string CheckConstraint = "CheckConstraint";
    public const string Column = "Column";
    public const string ForeignKey = "ForeignKey";
    public const string Function = "Function";
    public const string Index = "Index";
    public const string Parameter = "Parameter";
    /// <summary>
    /// The stored string is Primary, not PrimaryKey, so a match against text built from the member
    /// name would miss.
    /// </summary>
    public const string PrimaryKey = "Primary";
    public const string Procedure = "Procedure";
    public const string Table = "Table";
    /// <summary>
    /// Several type names contain spaces, such as Table Data, Array Type and Database Link. Some do
    /// not follow their member names: DbLink is Database Link, ObjectTypeBody is Type Body, and
    /// XmlTable is Xml Table while XmlSchema has no space.
    /// </summary>
    public const string TableData = "Table Data";
    public const string Trigger = "Trigger";
    public const string Udf = "Udf";
    public const string UniqueKey = "UniqueKey";
    public const string View = "View";
    public const string User = "User";
    public const string Role = "Role";
    public const string Profile = "Profile";
    public const string ArrayType = "Array Type";
    public const string Cluster = "Cluster";
    public const string Dependency = "Dependency";
    public const string Library = "Library";
    public const string Context = "Context";
    public const string EvaluationContext = "Evaluation Context";
    public const string Rule = "Rule";
    public const string RuleSet = "Rule Set";
    public const string Unknown = "Unknown";
    public const string TableType = "Table Type";
    public const string ObjectType = "Object Type";
    public const string ObjectTypeBody = "Type Body";
    public const string Package = "Package";
    public const string PackageBody = "Package Body";
    public const string Partition = "Partition";
    public const string Sequence = "Sequence";
    public const string Schema = "Schema";
    public const string Synonym = "Synonym";
    public const string DbLink = "Database Link";
    public const string Tablespace = "Tablespace";
    public const string XmlSchema = "XmlSchema";
    public const string ObjectTable = "Object Table";
    public const string Operator = "Operator";
    public const string XmlTable = "Xml Table";
    public const string MaterializedView = "Materialized View";
    public const string MaterializedViewLog = "Materialized View Log";
    public const string Job = "Job";
    public const string Event = "Event";

    /// <summary>
    /// Udfs holds UDFs in capitals, while Udf holds Udf, so a case-sensitive comparison treats the
    /// singular and plural forms as unrelated strings.
    /// </summary>
    public const string Tables = "Tables";
    public const string Views = "Views";
    public const string Constraints = "Constraints";
    public const string Columns = "Columns";
    public const string Indexes = "Indexes";
    public const string Procedures = "Procedures";
    public const string Functions = "Functions";
    public const string Udfs = "UDFs";
    public const string Triggers = "Triggers";
    public const string Users = "Users";
    public const string Roles = "Roles";
    public const string Profiles = "Profiles";

    /// <summary>
    /// Comment shares its value with TextElement_Comment, and Columns, Constraints and Indexes
    /// above share theirs with the PageColumns, PageConstraints and PageIndexes members.
    /// </summary>
    public const string SubType = "SubType";
    public const string Security = "Security";
    public const string PartitionInfo = "PartitionInfo";
    public const string PartitionColumn = "PartitionColumn";
    public const string SubPartitionColumn = "SubPartitionColumn";
    public const string Template = "Template";
    public const string IndexOrganizationInfo = "IndexOrganizationInfo";
    public const string IndexOrganizationStorage = "IndexOrganizationStorage";
    public const string ViewOptions = "ViewOptions";
    public const string Comment = "Comment";

    #endregion
    #region Output Panes

    /// <summary>
    /// PaneGeneral holds the same General string as PageGeneral and DdlCategoryGeneral. PaneDBMS
    /// contains an underscore and upper-case letters that the other pane names do not.
    /// </summary>
    public const string PaneGeneral = "General";
    public const string PaneSQLLog = "SQL Log";
    public const string PaneDebug = "Debug";
    public const string PaneDBMS = "DBMS_OUTPUT";
    public const string PaneTextResult = "Text Result";

    #endregion
    #region Web Browser

    /// <summary>
    /// This is a fixed absolute address ending in a slash. OptionSearchPage and
    /// OptionUseDefaultSearchPage below are setting names, not addresses.
    /// </summary>
    public const string DefaultSearchPage = "http://www.google.com/";

    #endregion
    #region Case

    /// <summary>
    /// These are the two case words. They are mixed case, unlike the upper-case SQL keywords in the
    /// Sql Prefixes region.
    /// </summary>
    public const string Upper = "Upper";
    public const string Lower = "Lower";

    #endregion
    #region Services

    /// <summary>
    /// Several service names equal values used in other regions: ExecutionPlan equals CmdExecPlan,
    /// and TextEditor equals ContextTextEditor. A dictionary keyed by these strings would merge
    /// such entries into one.
    /// </summary>
    public const string AboutForm = "AboutForm";
    public const string AdoNetProviderSupport = "AdoNetProviderSupport";
    public const string ComponentBuilder = "ComponentBuilder";
    public const string ConnectionString = "ConnectionString";
    public const string DataConnectionEditor = "DataConnectionEditor";
    public const string DataConnectionPromptDialog = "DataConnectionPromptDialog";
    public const string DataConnectionSupport = "DataConnectionSupport";
    public const string DbToolsService = "DbToolsService";
    public const string DirectSupport = "DirectSupport";
    public const string ExecutionPlan = "ExecutionPlan";
    public const string Factory = "Factory";
    public const string DdlGenerator = "DdlGenerator";
    public const string DdlWizard = "DdlWizard";
    public const string ObjectEditorFactory = "ObjectEditorFactory";
    public const string ObjectFindProvider = "ObjectFindProvider";
    public const string ParametersEditor = "ParametersEditor";
    public const string ProductInfo = "ProductInfo";
    public const string ProjectWizard = "ProjectWizard";
    public const string SchemaObjectNameConverter = "SchemaObjectNameConverter";
    public const string SelectParser = "SelectParser";
    public const string SqlExecutor = "SqlExecutor";
    public const string SqlGenerator = "SqlGenerator";
    public const string SyntaxParser = "SyntaxParser";
    public const string DynamicHelpService = "DynamicHelpService";
    public const string DbObjectPrivilegesHierarchy = "DbObjectPrivilegesHierarchy";
    public const string SchemaExportWizard = "SchemaExportWizard";
    public const string SchemaImportWizard = "SchemaImportWizard";
    public const string XmlEditor = "XmlEditor";
    public const string SqlEditor = "SqlEditor";
    public const string TextEditor = "TextEditor";
    public const string InplaceXmlEditor = "InplaceXmlEditor";
    public const string InplaceSqlEditor = "InplaceSqlEditor";
    public const string InplaceTextEditor = "InplaceTextEditor";
    public const string HexEditor = "HexEditor";

    #endregion
    #region Object Editor Pages

    public const string PageGeneral = "General";
    public const string PageColumns = "Columns";
    public const string PageConstraints = "Constraints";
    public const string PageIndexes = "Indexes";
    public const string PageObjectPrivileges = "ObjectPrivileges";

    #endregion
    #region Option Names

    /// <summary>
    /// Each value is its member name without the Option prefix, with a few exceptions:
    /// OptionKeywordCase is FormatKeywordCase, OptionIdentifierCase is FormatIdentifierCase, and
    /// OptionTextElements is FontColorsOptions.
    /// </summary>
    public const string OptionActiveShortcutScheme = "ActiveShortcutScheme";
    public const string OptionShowLineNumbers = "ShowLineNumbers";
    public const string OptionShowWhiteSpaces = "ShowWhiteSpaces";
    public const string OptionWordWrap = "WordWrap";
    public const string OptionShowIndicatorMargin = "ShowIndicatorMargin";
    public const string OptionShowVScroll = "ShowVScroll";
    public const string OptionShowHScroll = "ShowHScroll";
    public const string OptionShowDataView = "ShowDataView";
    public const string OptionShowTableDataView = "ShowTableDataView";
    public const string OptionRedirectToDataWindow = "RedirectToDataWindow";
    public const string OptionActivateDataWindow = "ActivateDataWindow";
    public const string OptionBestFitColumns = "BestFitColumns";
    public const string OptionDefaultAutoSearchMode = "DefaultAutoSearchMode";
    public const string OptionDefaultPageLength = "DefaultPageLength";
    public const string OptionDefaultPaginalMode = "DefaultPaginalMode";
    public const string OptionDefaultCachedUpdates = "DefaultCachedUpdates";
    public const string OptionDefaultCardViewMode = "DefaultCardViewMode";
    /// <summary>
    /// The colour names come in Back and Fore pairs for odd, even, focused, selected and inactive
    /// rows, plus one pair for the focused cell.
    /// </summary>
    public const string OptionOddRowBackColor = "OddRowBackColor";
    public const string OptionOddRowForeColor = "OddRowForeColor";
    public const string OptionEvenRowBackColor = "EvenRowBackColor";
    public const string OptionEvenRowForeColor = "EvenRowForeColor";
    public const string OptionFocusedRowBackColor = "FocusedRowBackColor";
    public const string OptionFocusedRowForeColor = "FocusedRowForeColor";
    public const string OptionFocusedCellBackColor = "FocusedCellBackColor";
    public const string OptionFocusedCellForeColor = "FocusedCellForeColor";
    public const string OptionSelectedRowBackColor = "SelectedRowBackColor";
    public const string OptionSelectedRowForeColor = "SelectedRowForeColor";
    public const string OptionInactiveRowBackColor = "InactiveRowBackColor";
    public const string OptionInactiveRowForeColor = "InactiveRowForeColor";
    public const string OptionIndentStyle = "IndentStyle";
    public const string OptionTabSize = "TabSize";
    public const string OptionVirtualWhitespace = "VirtualWhitespace";
    public const string OptionBracketMatching = "BracketMatching";
    public const string OptionKeepTabs = "KeepTabs";
    public const string OptionAutoListMembers = "AutoListMembers";
    public const string OptionShowAfterFirstCharTyped = "ShowAfterFirstCharTyped";
    public const string OptionLoadDbCompletions = "LoadDbCompletions";
    public const string OptionSortColumns = "SortColumns";
    public const string OptionBreakAfterCommit = "BreakAfterCommit";
    public const string OptionKeywordCase = "FormatKeywordCase";
    public const string OptionIdentifierCase = "FormatIdentifierCase";
    public const string OptionSmartKeywordCase = "SmartKeywordCase";
    public const string OptionSmartIdentifierCase = "SmartIdentifierCase";
    public const string OptionCommittedBySpace = "CommittedBySpace";
    public const string OptionShowQuickInfo = "ShowQuickInfo";
    public const string OptionDynamicHelpEnabled = "DynamicHelpEnabled";
    public const string OptionShowParameterInfo = "ShowParameterInfo";
    public const string OptionCollapseRegions = "CollapseRegions";
    public const string OptionOutliningOnFileOpen = "OutliningOnFileOpen";
    public const string OptionPinDocumentByDefault = "PinDocumentByDefault";
    public const string OptionPinDocumentDbSourceObject = "PinDocumentDbSourceObject";
    public const string OptionShowEventTime = "ShowEventTime";
    public const string OptionShowStatusBar = "ShowStatusBar";
    public const string OptionShowSplash = "ShowSplash";
    public const string OptionShowColumnDetails = "ShowColumnDetails";
    public const string OptionMruItemsCount = "MruItemsCount";
    public const string OptionWindowMenuItemsCount = "WindowMenuItemsCount";
    public const string OptionTextDataViewMode = "TextDataViewMode";
    public const string OptionHighlightSelects = "HighlightSelects";
    public const string OptionTableViewDefaultAction = "TableViewDefaultAction";
    public const string OptionProcedureFunctionDefaultAction = "ProcedureFunctionDefaultAction";
    public const string OptionAutoSearchMode = "AutoSearchMode";
    /// <summary>
    /// OptionCachedUpdatesMode, OptionObserverMode, OptionPaginalMode, OptionPageLength and
    /// OptionCardViewMode hold the same strings as the matching Cmd* members. OptionAutoSearchMode
    /// differs from CmdAutoSearchMode, whose value is GridAutoSearchMode.
    /// </summary>
    public const string OptionCachedUpdatesMode = "CachedUpdatesMode";
    public const string OptionObserverMode = "ObserverMode";
    public const string OptionPaginalMode = "PaginalMode";
    public const string OptionPageLength = "PageLength";
    public const string OptionCardViewMode = "CardViewMode";
    public const string OptionStopOnError = "StopOnError";
    public const string OptionPrintFooter = "PrintFooter";
    public const string OptionPrintHeader = "PrintHeader";
    public const string OptionPrintVerticalLines = "PrintVerticalLines";
    public const string OptionPrintHorizontalLines = "PrintHorizontalLines";
    public const string OptionPrintCardCaptions = "PrintCardCaptions";
    public const string OptionPrintEmptyFields = "PrintEmptyFields";
    public const string OptionPrintSelectedCards = "PrintSelectedCards";
    public const string OptionAutoWidth = "AutoWidth";
    public const string OptionStartupAction = "StartupAction";
    public const string OptionDebugContinueWithoutSaving = "DebugContinueWithoutSaving";
    public const string OptionDebugSaveAndRestart = "DebugSaveAndRestart";
    public const string OptionHomePage = "HomePage";
    public const string OptionUseDefaultHomePage = "UseDefaultHomePage";
    public const string OptionSearchPage = "SearchPage";
    public const string OptionUseDefaultSearchPage = "UseDefaultSearchPage";
    public const string OptionTextElements = "FontColorsOptions";
    public const string OptionShowTemplatePreview = "ShowTemplatePreview";
    public const string OptionAppendDdlToActiveDocument = "AppendDdlToActiveDocument";
    public const string OptionDisableConstraints = "DisableConstraints";
    public const string OptionExcludeColumnDefaultValues = "ExcludeColumnDefaultValues";
    public const string OptionGenerateComments = "GenerateComments";
    public const string OptionIncludeCascadeConstraints = "IncludeCascadeConstraints";
    public const string OptionIncludeComments = "IncludeComments";
    public const string OptionIncludeConstraints = "IncludeConstraints";
    public const string OptionIncludeDrop = "IncludeDrop";
    public const string OptionIncludeEncryptedPassword = "IncludeEncryptedPassword";
    public const string OptionIncludeGrants = "IncludeGrants";
    public const string OptionIncludeIndexes = "IncludeIndexes";
    public const string OptionIncludeObjectGrants = "IncludeObjectGrants";
    public const string OptionIncludePurge = "IncludePurge";
    public const string OptionIncludeTriggers = "IncludeTriggers";
    public const string OptionShowDdlOptions = "ShowDdlOptions";
    public const string OptionUseCreateOrReplace = "UseCreateOrReplace";
    public const string OptionUseSchemaNamePrefix = "UseSchemaNamePrefix";
    public const string OptionDateEditFormat = "DateEditFormat";
    public const string OptionSqlLogSchemaObjectEditor = "SqlLogSchemaObjectEditor";
    public const string OptionSqlLogSqlDocument = "SqlLogSqlDocument";
    public const string OptionSqlLogInternalOperation = "SqlLogInternalOperation";
    public const string OptionIncludeConnectCommand = "IncludeConnectCommand";
    public const string OptionIncludeUserInfo = "IncludeUserInfo";
    public const string OptionPlaceDataJustAfterTableDefinition = "PlaceDataJustAfterTableDefinition";

    #endregion
    #region Node Actions

    /// <summary>
    /// The values carry no OptNodeAction_ prefix. OptNodeAction_Execute equals CmdExecute, and
    /// OptNodeAction_PackageBody is PackageBody with no space, unlike the Package Body schema type
    /// name.
    /// </summary>
    public const string OptNodeAction_OpenObjectEditor = "OpenObjectEditor";
    public const string OptNodeAction_RetrieveData = "RetrieveData";
    public const string OptNodeAction_Execute = "Execute";
    public const string OptNodeAction_PackageDeclaration = "PackageDeclaration";
    public const string OptNodeAction_PackageBody = "PackageBody";

    #endregion
    #region Sql Prefixes

    /// <summary>
    /// These are the upper-case SQL keywords. Table and View in the schema type names are mixed
    /// case, so an ordinal comparison does not match the two forms.
    /// </summary>
    public const string TablePrefix = "TABLE";
    public const string ViewPrefix = "VIEW";
    public const string ProcedurePrefix = "PROCEDURE";
    public const string FunctionPrefix = "FUNCTION";
    public const string TriggerPrefix = "TRIGGER";
    /// <summary>
    /// StatusInvalid contains VALID as a substring, so a Contains or EndsWith test for Valid is
    /// also true for INVALID. Only an equality test separates the two.
    /// </summary>
    public const string Valid = "VALID";
    public const string StatusInvalid = "INVALID";

    #endregion
    #region Text Elements

    /// <summary>
    /// Several stored strings differ from the member names: TextElement_BreakpointError is
    /// BreakpointInvalid, TextElement_BuiltinDataType is DataType, TextElement_ProgramBlockLabel is
    /// ProgramLabel, and TextElement_SelectMarker contains a space.
    /// </summary>
    public const string TextElement_Breakpoint = "Breakpoint";
    public const string TextElement_BreakpointDisabled = "BreakpointDisabled";
    public const string TextElement_BreakpointError = "BreakpointInvalid";
    public const string TextElement_BuiltinDataType = "DataType";
    /// <summary>
    /// The value Function is the same string as the Function schema type, just as
    /// TextElement_Comment below equals Comment.
    /// </summary>
    public const string TextElement_BuiltinFunction = "Function";
    public const string TextElement_CallReturn = "CallReturn";
    public const string TextElement_Comment = "Comment";
    public const string TextElement_CurrentStatement = "CurrentStatement";
    public const string TextElement_Identifier = "Identifier";
    public const string TextElement_Keyword = "Keyword";
    public const string TextElement_Number = "Number";
    public const string TextElement_ProgramBlockLabel = "ProgramLabel";
    public const string TextElement_Region = "Region";
    public const string TextElement_SelectedLine = "SelectedLine";
    public const string TextElement_SelectMarker = "Select Marker";
    public const string TextElement_String = "String";
    public const string TextElement_Separator = "Text";
    public const string TextElement_Whitespace = "Whitespace";
    public const string TextElement_PlainText = "Plain Text";
    /// <summary>
    /// The XML element names are all lower case, while the SQL element names above are mixed case,
    /// so case-sensitive lookups must use them exactly.
    /// </summary>
    public const string TextElement_XmlIdents = "idents";
    public const string TextElement_XmlNumbers = "numbers";
    public const string TextElement_XmlReswords = "reswords";
    public const string TextElement_XmlComments = "comments";
    public const string TextElement_XmlStrings = "strings";
    public const string TextElement_XmlSpecialReswords = "specialreswords";
    public const string TextElement_XmlTagnames = "tagnames";

    #endregion
    #region Provider Features

    public const string GroupByObjectsSupported = "GroupByObjectsSupported";
    public const string CanShowCurrentSchema = "CanShowCurrentSchema";
    public const string FullName = "FullName";

    #endregion
    #region Project Items

    /// <summary>
    /// ProjectFolderItem holds ProjectFolder with no space, which differs from the ProjectFolder
    /// member's Project Folder. ProjectConnectionItem drops the Project prefix that the other two
    /// values keep.
    /// </summary>
    public const string ProjectFileItem = "ProjectFile";
    public const string ProjectFolderItem = "ProjectFolder";
    public const string ProjectConnectionItem = "ConnectionItem";

    #endregion
    #region ContextIds

    /// <summary>
    /// These ids are strings in braced GUID form. The MenuIds and provider ids have no braces, and
    /// hex digit case varies between entries. Guid's string constructor parses braced and braceless
    /// text to equal values, but a plain string comparison between a braced and a braceless id of
    /// the same GUID returns false.
    /// </summary>
    public static readonly string StartPageWindowId = "{22FAD0BA-CC6D-49ee-9C0C-0A12BA977E93}";
    public static readonly string ObjectViewWindowId = "{C9C0AE26-AA77-11d2-B3F0-0000F87570EE}";
    public static readonly string DataWindowId = "{6B4050CF-886B-47b7-8980-890EA0061F4B}";
    public static readonly string ExplorerWindowId = "{FCED07FC-A915-41fc-921C-1CF036D5098E}";
    public static readonly string FindObjectWindowId = "{DAF1E166-7DC0-453a-B77C-511B92EB5704}";
    public static readonly string FindObjectResultsWindowId = "{CCC0BF73-1F10-4d00-8406-F3172A75A6E0}";
    public static readonly string OutputWindowId = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}";
    public static readonly string OutlineWindowId = "{25f7e850-ffa1-11d0-b63f-00a0c922e851}";
    public static readonly string PropertyBrowserWindowId = "{EEFA5220-E298-11D0-8F78-00A0C9110057}";
    public static readonly string ErrorListWindowId = "{D78612C7-9962-4B83-95D9-268046DAD23A}";
    public static readonly string TaskListWindowId = "{4A9B7E51-AA16-11D0-A8C5-00A0C921A4D2}";

    public static readonly string CodeTemplatesWindowId = "{5A187EF9-D2FB-4b56-863A-C23A24D086AA}";

    public static readonly string ProjectManagerWindowId = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}";
    public static readonly string CallStackWindowId = "{0504FF91-9D61-11D0-A794-00A0C9110051}";
    public static readonly string BreakpointsWindowId = "{1274EDA1-BEF5-4a3a-AC87-F018350E3CDE}";
    public static readonly string WatchesWindowId = "{7C52F745-814E-474d-AC62-55448C2145FA}";

    public static readonly string WebBrowserWindowId = "{FB9DF662-4FB4-4596-A929-2DE2201106A1}";

    public static readonly string HelpContentsWindowId = "{10F71095-FCE4-4d58-B81A-F6C1EF1BEA50}";
    public static readonly string SummaryWindowId = "{5D963D9A-83E3-4889-9FB2-AD32395BFB7A}";

    // Ids of the shell's UI contexts (states that show or hide command bars).
    public static readonly string UIContextIdProjectExists = "{4249DF37-2770-4780-B28C-942D8DFCE381}";
    public static readonly string UIContextIdNoProject = "{B3C44A9C-58BF-4463-BAB7-48750AC53D2E}";
    public static readonly string UIContextIdTable = "{8B569A83-45C0-4B05-8443-D6491FDA5051}";
    public static readonly string UIContextIdData = "{8A364B66-4D6A-418F-84B4-678CC6AC5EAC}";
    public static readonly string HelpIndexResultsWindowId = "{9878DD7A-4FEB-419c-A84F-901953D153C4}";
    public static readonly string HelpIndexWindowId = "{6C5DCEA8-6EC3-4e7d-8D9E-BFC4FFFB5F86}";
    public static readonly string HelpSearchResultsWindowId = "{092553EE-C82B-40ae-BA54-1C645C53733E}";
    public static readonly string HelpSearchWindowId = "{39BD2169-0892-4682-8C4F-93B53906FB74}";

    public static readonly string LobWindowId = "{66042C70-062A-4297-A321-E86F94885B00}";
    public static readonly string FindReplaceWindowId = "{6B756468-B215-4468-8EEC-53A50F1E4FED}";
    public static readonly string FindResultsWindowId = "{EE938E4B-A05F-41ce-AA85-35B9636AD8C5}";
    public static readonly string DynamicHelpWindowId = "{EDB2F463-F3FA-41f1-A9BF-0B58F27F61B8}";

    /// <summary>
    /// Unlike its static readonly neighbours, this id is a const with no braces. Comparing it with
    /// a braced id string needs the braces added or both sides parsed as Guid.
    /// </summary>
    public const string SqlDebugEngine = "E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7";

    public static readonly string SqlContextId = "{140332AC-184E-4e86-886A-2ED9F781FBC4}";
    public static readonly string PlanContextId = "{F9AE8807-DBEF-43d0-B37B-529B0755A07E}";
    public static readonly string DataContextId = "{EC8D7C31-CC69-40d8-B86A-B00448D02C21}";
    public static readonly string QueryContextId = "{9339E672-35F0-4c1a-BAC8-15BDC5A577DE}";
    public static readonly string TableContextId = "{7D715AA7-FB3E-4e04-A730-69FDF4DCB712}";
    public static readonly string DebugContextId = "{0C8DED90-C623-49fe-A90F-E68677F263AE}";
    public static readonly string SqlEditorContextId = "{96814F51-67CC-492b-937C-94AC9802C979}";
    public static readonly string CodeContextId = "{B3DB8493-A924-43d4-9CB4-13B14A0ED590}";
    #endregion
    #region MenuIds

    /// <summary>
    /// The menu ids have no braces, unlike the window and context ids above. Only the string form
    /// differs; parsed as Guid they compare by value.
    /// </summary>
    public static readonly string TableColumnsMenuId = "01612EA1-7F51-4c46-8487-C31FC0108CA3";
    public static readonly string TableIndexesMenuId = "557AC822-14C8-4f38-A042-911C93CB8397";
    public static readonly string TableConstraintsMenuId = "685F9814-4B09-4007-984E-5455B9CBF521";
    public static readonly string SqlPlanMenuId = "DD44105C-6DB3-4d81-97AF-72CA5B3A3DCE";
    public static readonly string QueryRelationMenuId = "511BB5EF-2F18-4083-84BD-424B630001D3";
    public static readonly string QueryTableMenuId = "4A108081-57B8-4b95-BAF8-343EAAE2B984";
    public static readonly string QueryTableTitleMenuId = "B4E5E890-DCFC-42bb-BCEF-968C3D33EE7A";
    public static readonly string SqlEditorMenuId = "84F96DFF-6A15-4a59-89E5-4C5A184479FE";
    public static readonly string XmlEditorMenuId = "28FA5BC3-03B5-4a74-91D8-F5F6218EC19B";

    #endregion
    #region Miscellaneous Keys

    /// <summary>
    /// The @ prefix on these literals changes nothing because they contain no backslashes:
    /// @"ConfigFolder" and "ConfigFolder" are the same string.
    /// </summary>
    public static readonly string ConfigFolder = @"ConfigFolder";
    public static readonly string ProductKey = @"ProductKey";
    public static readonly string ProvidersKey = @"ProvidersKey";
    public static readonly string ProductHomePage = @"ProductHomePage";
    public static readonly string BarManager = "BarManager";
    public static readonly string MarshalControl = @"MarshalControl";
    public static readonly string FindObjectOperationName = "FindObject";
    public static readonly string SearchMode = "SearchMode";

    public static readonly string LastSearchedObject = "LastSearchedObject";
    public static readonly string LastSearchedData = "LastSearchedData";

    public static readonly string Pooling = "Pooling";
    public static readonly string Password = "Password";
    /// <summary>
    /// ConnectMode and ConnectionTimeout hold names with spaces, Connect Mode and Connection
    /// Timeout. ConnectionTimeoutValue above is a separate integer.
    /// </summary>
    public static readonly string ConnectMode = "Connect Mode";
    public static readonly string ConnectionTimeout = "Connection Timeout";
    public static readonly string Unicode = "Unicode";
    public static readonly string HelpNamespace = @"HelpNamespace";
    public static readonly string Design = "Design";
    public static readonly string Text = "Text";
    public static readonly string Data = "Data";
    public static readonly string Plan = "Plan";
    /// <summary>
    /// The *Context names repeat other values. DataContext and Data are both Data, PlanContext and
    /// Plan are both Plan, and TextContext and Text are both Text, so each pair is interchangeable
    /// by value.
    /// </summary>
    public static readonly string DataContext = "Data";
    public static readonly string DebugContext = "Debug";
    public static readonly string PlanContext = "Plan";
    public static readonly string QueryContext = "Query";
    public static readonly string SqlContext = "Sql";
    public static readonly string CodeContext = "Code";
    public static readonly string TableContext = "Table";
    public static readonly string TextContext = "Text";
    public static readonly string CodeObjectContext = "CodeObject";
    public static readonly string WebContext = "Web";

    public static readonly string IdeTypeStudio = "STUDIO";
    public static readonly string IdeTypeVs = "VS";
    public static readonly string IdeTypeBds = "BDS";

    /// <summary>
    /// IdeType holds the name IdeType itself, while IdeTypeStudio, IdeTypeVs and IdeTypeBds above
    /// hold STUDIO, VS and BDS.
    /// </summary>
    public static readonly string IdeType = "IdeType";
    public static readonly string IdeName = @"IdeName";
    public static readonly string IdeVersion = @"IdeVersion";

    #endregion
    #region Window Element

    /// <summary>
    /// SqlToolBar is SQL in capitals, while SqlContext is Sql, so the two are different strings.
    /// DataToolBar, Debug and PlanToolBar repeat the Data, Debug and Plan values found elsewhere.
    /// </summary>
    public static readonly string Standard = "Standard";
    public static readonly string Connection = "Connection";
    public static readonly string Web = "Web";
    public static readonly string DataToolBar = "Data";
    public static readonly string DataMenu = "DataMenu";
    public static readonly string Debug = "Debug";
    public static readonly string PlanToolBar = "Plan";
    public static readonly string QueryToolBar = "Query";
    public static readonly string SqlToolBar = "SQL";
    public static readonly string StoredCode = "Code";
    public static readonly string TextBar = "Text";

    public static readonly string ToolTestBar = "ToolTest";

    public static readonly string TableColumnsPopup = "TableColumnsPopup";
    public static readonly string TableIndexesPopup = "TableIndexesPopup";
    public static readonly string TableConstraintsPopup = "TableConstraintsPopup";
    public static readonly string PlanPopupMenu = "PlanPopupMenu";
    public static readonly string RelationPopup = "RelationPopup";
    public static readonly string TableControlPopup = "TableControlPopup";
    public static readonly string TitlePopup = "TitlePopup";

    /// <summary>
    /// Every menu bar name starts with the same CR prefix, and all but FileNewMenuBar, which is
    /// CRFileNew, end in Menu.
    /// </summary>
    public static readonly string MainMenuBar = "CRMainMenu";
    public static readonly string FileMenuBar = "CRFileMenu";
    public static readonly string FileNewMenuBar = "CRFileNew";
    public static readonly string FileRecentFilesMenuBar = "CRRecentFilesMenu";
    public static readonly string FileRecentProjectsMenuBar = "CRRecentProjectsMenu";

    public static readonly string EditMenuBar = "CREditMenu";
    public static readonly string EditFindReplaceMenuBar = "CRFindReplaceMenu";
    public static readonly string EditAdvancedMenuBar = "CREditAdvancedMenu";
    public static readonly string EditBookmarksMenuBar = "CREditBookmarksMenu";
    public static readonly string EditOutliningMenuBar = "CREditOutliningMenu";
    public static readonly string EditCodeCompletionMenuBar = "CREditCodeCompletionMenu";

    public static readonly string ViewMenuBar = "CRViewMenu";
    public static readonly string ViewOtherWindowsMenuBar = "CRViewOtherWindowsMenu";
    public static readonly string ViewToolbarsMenuBar = "CRViewToolbarsMenu";

    public static readonly string DatabaseMenuBar = "CRDatabaseMenu";
    public static readonly string DebugMenuBar = "CRDebugMenu";
    public static readonly string DebugWindowsMenuBar = "CRDebugWindowsMenu";
    public static readonly string ToolsMenuBar = "CRToolsMenu";
    public static readonly string WindowMenuBar = "CRWindowMenu";
    public static readonly string HelpMenuBar = "CRHelpMenu";
    public static readonly string PlanMenuBar = "CRPlanMenu";
    public static readonly string SqlMenuBar = "CRSqlMenu";
    public static readonly string QueryMenuBar = "CRQueryMenu";

    #endregion
    #region Global Manager

    public static readonly string ModuleHelp = "Help";
    public static readonly string ModuleWeb = "Web";
    public static readonly string ModuleDebug = "Debug";
    public static readonly string ModuleTextEditor = "TextEditor";
    /// <summary>
    /// This is the only braced GUID string among the plain module and group names in this region.
    /// </summary>
    public static readonly string ModuleDebugId = "{33AF1542-2A3D-4687-BD6E-3BD5DAE9066D}";
    public static readonly string GroupStandard = "Standard";
    public static readonly string GroupDataView = "DataView";
    public static readonly string GroupDatabase = "Database";
    public static readonly string GroupDebugger = "Debugger";
    public static readonly string GroupDocument = "Document";
    public static readonly string GroupHelp = "Help";
    public static readonly string GroupTextEditor = "TextEditor";
    public static readonly string GroupWebBrowser = "WebBrowser";

    #endregion
    #region Global Category Ids

    /// <summary>
    /// Each category value is its member name without the Category prefix, and many repeat module,
    /// group or context values, such as Debug, Help and DataView.
    /// </summary>
    public static readonly string CategoryDataView = "DataView";
    public static readonly string CategoryDataWindow = "DataWindow";
    public static readonly string CategoryDatabase = "Database";
    public static readonly string CategoryDebug = "Debug";
    public static readonly string CategoryDocument = "Document";
    public static readonly string CategoryEdit = "Edit";
    public static readonly string CategoryFile = "File";
    public static readonly string CategoryHelp = "Help";
    public static readonly string CategoryProject = "Project";
    public static readonly string CategoryPlan = "Plan";
    public static readonly string CategoryQuery = "Query";
    public static readonly string CategorySql = "Sql";
    public static readonly string CategoryTableEditor = "TableEditor";
    public static readonly string CategoryTest = "Test";
    public static readonly string CategoryTools = "Tools";
    public static readonly string CategoryView = "View";
    public static readonly string CategoryWeb = "Web";
    public static readonly string CategoryWindow = "Window";

    #endregion
    #region Commands

    public static readonly string CmdCopyFullPath = "CopyFullPath";
    public static readonly string CmdBrowseToFile = "BrowseToFile";
    public static readonly string CmdF1Help = "F1Help";
    /// <summary>
    /// CmdEditSurroundWith and CmdSurroundWith, in the SQL editor group below, hold the same
    /// string, so code that compares command names by value cannot tell them apart.
    /// </summary>
    public static readonly string CmdEditSurroundWith = "SurroundWith";

    public static readonly string CmdHelp = "Help";

    public static readonly string CmdCompileObject = "Compile";
    public static readonly string CmdCompileObjectDebug = "CompileDebug";
    /// <summary>
    /// The transaction commands do not follow their member names: CmdBeginTrans is
    /// BeginTransaction, CmdCommitTrans is Commit and CmdRollbackTrans is Rollback.
    /// </summary>
    public static readonly string CmdBeginTrans = "BeginTransaction";
    public static readonly string CmdCommitTrans = "Commit";
    public static readonly string CmdConnectionsCombo = "ConnectionList";
    public static readonly string CmdRollbackTrans = "Rollback";

    public static readonly string CmdNextDocument = "NextDocument";
    public static readonly string CmdNextDocView = "NextDocView";
    public static readonly string CmdPrevDocument = "PrevDocument";
    public static readonly string CmdPrevDocView = "PrevDocView";
    public static readonly string CmdRefresh = "Refresh";
    public static readonly string CmdRename = "Rename";
    public static readonly string CmdStopRefresh = "StopRefresh";

    public static readonly string CmdDescription = "Description";
    public static readonly string CmdExecPlan = "ExecutionPlan";
    public static readonly string CmdExecute = "Execute";
    public static readonly string CmdFirstStep = "FirstStep";
    public static readonly string CmdHistory = "History";
    public static readonly string CmdNext = "Next";
    public static readonly string CmdNextStep = "NextStep";
    public static readonly string CmdParameters = "Parameters";
    public static readonly string CmdPrev = "Previous";
    public static readonly string CmdPreviousStep = "PreviousStep";
    /// <summary>
    /// CmdProperties holds PlanProperties, while CmdViewProperties further down holds Properties.
    /// The two commands do not share a string.
    /// </summary>
    public static readonly string CmdProperties = "PlanProperties";
    public static readonly string CmdRedirectDataToOutput = "RedirectDataToOutput";
    public static readonly string CmdRefreshPlan = "RefreshPlan";
    public static readonly string CmdStopExecution = "StopExecution";

    public static readonly string CmdAddToOutput = "AddToOutput";
    public static readonly string CmdGroupBy = "GroupBy";
    public static readonly string CmdLeftJoin = "LeftJoin";
    public static readonly string CmdRightJoin = "RightJoin";
    public static readonly string CmdShowTabbedEditor = "ShowTabbedEditor";
    public static readonly string CmdSortAsc = "SortAsc";
    public static readonly string CmdSortDesc = "SortDesc";

    public static readonly string CmdApplyChanges = "ApplyChanges";
    public static readonly string CmdCachedUpdatesMode = "CachedUpdatesMode";
    public static readonly string CmdCancelChanges = "CancelChanges";
    public static readonly string CmdCardViewMode = "CardViewMode";
    /// <summary>
    /// CmdClear is ClearResults and CmdExportData is Export. Both values differ from their member
    /// names.
    /// </summary>
    public static readonly string CmdClear = "ClearResults";
    public static readonly string CmdDelRow = "DeleteRow";
    public static readonly string CmdEmptyCell = "EmptyCell";
    public static readonly string CmdExportData = "Export";
    public static readonly string CmdFirstPage = "FirstPage";
    public static readonly string CmdGridViewMode = "GridViewMode";
    public static readonly string CmdAutoSearchMode = "GridAutoSearchMode";
    public static readonly string CmdLastPage = "LastPage";
    public static readonly string CmdNewRow = "NewRow";
    public static readonly string CmdNextPage = "NextPage";
    public static readonly string CmdPageLengthCombo = "PageLength";
    public static readonly string CmdPaginalMode = "PaginalMode";
    public static readonly string CmdPrevPage = "PreviousPage";
    public static readonly string CmdRefreshData = "RefreshData";
    public static readonly string CmdStopRefreshData = "StopRefreshData";
    public static readonly string CmdObserverMode = "ObserverMode";

    public static readonly string CmdDeleteColumn = "DeleteColumn";
    public static readonly string CmdDeleteConstraint = "DeleteConstraint";
    public static readonly string CmdDeleteIndex = "DeleteIndex";
    public static readonly string CmdEditColumn = "EditColumn";
    public static readonly string CmdEditConstraint = "EditConstraint";
    public static readonly string CmdEditIndex = "EditIndex";
    public static readonly string CmdInsertColumn = "InsertColumn";
    public static readonly string CmdMoveDownColumn = "MoveDownColumn";
    public static readonly string CmdMoveUpColumn = "MoveUpColumn";
    public static readonly string CmdNewColumn = "NewColumn";
    public static readonly string CmdNewForeignKey = "NewForeignKey";
    public static readonly string CmdNewIndex = "NewIndex";
    public static readonly string CmdNewPrimaryKey = "NewPrimaryKey";
    public static readonly string CmdRemoveRelation = "RemoveRelation";
    public static readonly string CmdRemoveTable = "RemoveTable";
    public static readonly string CmdSelectAllColumns = "SelectAllColumns";
    public static readonly string CmdUnSelectAllColumns = "UnselectAllColumns";

    public static readonly string CmdTableBar = "TableMenuCmd";

    /// <summary>
    /// CmdDebug holds Debug, the same string as PaneDebug, DebugContext, ModuleDebug, CategoryDebug
    /// and the Debug toolbar name.
    /// </summary>
    public static readonly string CmdDebug = "Debug";
    public static readonly string CmdDebugRun = "Run";
    public static readonly string CmdDebugStop = "Stop";
    public static readonly string CmdDebugBreak = "Break";
    public static readonly string CmdDebugStepInto = "StepInto";
    public static readonly string CmdDebugStepOver = "StepOver";
    public static readonly string CmdDebugStepOut = "StepOut";
    public static readonly string CmdDebugCallStack = "CallStack";
    public static readonly string CmdDebugWatches = "Watches";
    public static readonly string CmdDebugBreakpoints = "Breakpoints";
    public static readonly string CmdDebugDeleteBreakpoints = "DeleteBreakpoints";
    public static readonly string CmdDebugRestart = "Restart";

    public static readonly string CmdRunToCursor = "RunToCursor";
    public static readonly string CmdDebugToggleBreakpoint = "ToggleBreakpoint";
    public static readonly string CmdInsertBreakpoint = "InsertBreakpoint";
    public static readonly string CmdAddWatch = "AddWatch";

    /// <summary>
    /// CmdDesignSql holds Design, the same value as the Design key in the miscellaneous keys.
    /// </summary>
    public static readonly string CmdDesignSql = "Design";
    public static readonly string CmdExecuteCurrent = "ExecuteCurrent";
    public static readonly string CmdExecuteSelection = "ExecuteSelection";
    public static readonly string CmdGotoDefinition = "GotoDefinition";
    public static readonly string CmdInsertSql = "InsertSql";
    public static readonly string CmdSurroundWith = "SurroundWith";
    public static readonly string CmdSyncDocOutline = "SyncDocOutline";

    public static readonly string CmdFontSize = "FontSize";
    public static readonly string CmdHome = "Home";
    public static readonly string CmdNavigateBack = "NavigateBack";
    public static readonly string CmdNavigateForward = "NavigateForward";
    public static readonly string CmdNewWindow = "NewWindow";
    public static readonly string CmdRefreshBrowser = "RefreshBrowser";
    public static readonly string CmdShowWebBrowser = "ShowWebBrower";
    public static readonly string CmdStopBrowser = "StopBrowser";
    public static readonly string CmdUrl = "Url";
    public static readonly string CmdWebSearch = "WebSearch";

    /// <summary>
    /// Several file commands are bare verbs, such as New, Open, Close and Save, so they carry no
    /// File prefix to tell them apart from other command names.
    /// </summary>
    public static readonly string CmdFileNewFile = "New";
    public static readonly string CmdFileProjectNew = "NewProject";
    public static readonly string CmdFileBlankProject = "BlankProject";
    public static readonly string CmdNewSqlEditor = "NewSql";
    public static readonly string CmdNewQueryBuilder = "NewQuery";
    public static readonly string CmdOpenFile = "Open";
    public static readonly string CmdFileClose = "Close";
    public static readonly string CmdFileProjectOpen = "OpenProject";
    public static readonly string CmdFileCloseProject = "CloseProject";
    public static readonly string CmdSaveFile = "Save";
    public static readonly string CmdFileSaveAs = "SaveAs";
    public static readonly string CmdSaveAll = "SaveAll";
    public static readonly string CmdFilePrint = "Print";
    public static readonly string CmdFileMoveToProject = "MoveToProject";
    public static readonly string CmdExit = "Exit";

    public static readonly string CmdCut = "Cut";
    public static readonly string CmdCopy = "Copy";
    public static readonly string CmdPaste = "Paste";
    public static readonly string CmdDelete = "Delete";
    public static readonly string CmdUndo = "Undo";
    public static readonly string CmdRedo = "Redo";
    public static readonly string CmdSelectAll = "SelectAll";

    public static readonly string CmdEditFind = "Find";
    public static readonly string CmdEditFindNext = "FindNext";
    public static readonly string CmdEditFindPrevious = "FindPrevious";
    public static readonly string CmdEditIncSearch = "IncSearch";
    public static readonly string CmdEditIncSearchFromBegin = "IncSearchFromBegin";
    public static readonly string CmdEditReverseIncSearch = "IncSearchReverse";
    public static readonly string CmdEditReplace = "Replace";
    public static readonly string CmdFindInFiles = "FindInFiles";
    public static readonly string CmdReplaceInFiles = "ReplaceInFiles";
    public static readonly string CmdEditGoto = "Goto";
    public static readonly string CmdEditMakeUpper = "MakeUpper";
    public static readonly string CmdEditMakeLower = "MakeLower";
    public static readonly string CmdEditViewSpaces = "ViewSpaces";
    public static readonly string CmdEditWordWrap = "WordWrap";
    public static readonly string CmdEditCommentCode = "CommentCode";
    public static readonly string CmdEditUncommentCode = "UncommentCode";
    public static readonly string CmdEditDecIndent = "DecreaseIndent";
    public static readonly string CmdEditIncIndent = "IncreaseIndent";
    public static readonly string CmdEditToggleBookmark = "ToggleBookmark";
    public static readonly string CmdEditPrevBookmark = "PrevBookmark";
    public static readonly string CmdEditNextBookmark = "NextBookmark";
    public static readonly string CmdEditClearBookmarks = "ClearBookmarks";
    public static readonly string CmdEditToggleExpansion = "ToggleExpansion";
    public static readonly string CmdEditToggleAllOutlining = "ToggleAllOutlining";
    public static readonly string CmdEditStopOutlining = "StopOutlining";
    public static readonly string CmdEditStartOutlining = "StartOutlining";

    public static readonly string CmdEditInsertTemplate = "InsertTemplate";
    public static readonly string CmdEditListMembers = "ListMembers";
    public static readonly string CmdEditParameterInfo = "ParameterInfo";
    public static readonly string CmdEditQuickInfo = "QuickInfo";
    public static readonly string CmdEditCompleteWord = "CompleteWord";
    public static readonly string CmdEditMoveToNavigationBar = "MoveToNavigationBar";

    /// <summary>
    /// The value is PinDocument, which matches the ViewPinDocumentPosition naming rather than the
    /// member name.
    /// </summary>
    public static readonly string CmdFreezeView = "PinDocument";
    public static readonly string CmdViewStartPage = "StartPage";
    public static readonly string CmdViewExplorer = "Explorer";
    public static readonly string CmdViewDataWindow = "DataWindow";
    public static readonly string CmdViewLobViewer = "LobViewer";
    public static readonly string CmdViewErrorList = "ErrorList";
    public static readonly string CmdViewDocOutline = "DocOutline";
    public static readonly string CmdViewCodeTemplates = "CodeTemplates";
    public static readonly string CmdViewObjectView = "ObjectView";
    public static readonly string CmdViewProjectManager = "ProjectManager";
    public static readonly string CmdViewOutput = "Output";
    public static readonly string CmdViewProperties = "Properties";
    public static readonly string CmdViewFindTextResults = "FindTextResults";
    public static readonly string CmdViewFindObjectResults = "FindObjectResults";
    public static readonly string CmdViewCustomize = "Customize";

    public static readonly string CmdNewConnection = "NewConnection";
    public static readonly string CmdNewObject = "NewObject";
    public static readonly string CmdDatabaseSecurity = "Security";
    public static readonly string CmdDatabaseSessions = "Sessions";
    public static readonly string CmdSchemaExport = "SchemaExport";
    public static readonly string CmdSchemaImport = "SchemaImport";
    /// <summary>
    /// CmdDatabaseDdl holds GenerateDDL, the same string as OptionId_DdlFolder. GenerateDdl in the
    /// predefined strings is Generate Ddl, with a space and different case, and so is a different
    /// string.
    /// </summary>
    public static readonly string CmdDatabaseDdl = "GenerateDDL";
    public static readonly string CmdDatabaseFind = "FindObjects";

    public static readonly string CmdProjectBar = "ProjectMenuCmd";
    public static readonly string CmdProjectDeploy = "Deploy";
    public static readonly string CmdProjectDeployOrder = "DeployOrder";
    public static readonly string CmdProjectAddConnection = "AddConnection";
    public static readonly string CmdProjectAddNewFile = "AddNewFile";
    public static readonly string CmdProjectAddExFile = "AddExFile";
    public static readonly string CmdProjectAddFolder = "AddFolder";
    public static readonly string CmdProjectExclude = "Exclude";
    public static readonly string CmdProjectCancelDeploy = "CancelDeploy";
    public static readonly string CmdProjectExportToScript = "ExportToScript";

    public static readonly string CmdToolsResetToolbars = "ResetToolbars";
    /// <summary>
    /// CmdToolsOptions holds Options, equal to the Options key name in the predefined option keys.
    /// </summary>
    public static readonly string CmdToolsOptions = "Options";

    public static readonly string CmdWindowCloseDocumentWindow = "CloseDocumentWindow";
    public static readonly string CmdWindowHide = "Hide";
    public static readonly string CmdWindowDockable = "Dockable";
    public static readonly string CmdWindowTabbed = "Tabbed";
    public static readonly string CmdWindowAutoHide = "AutoHide";
    public static readonly string CmdWindowAutoHideAll = "AutoHideAll";
    public static readonly string CmdWindowNewHorizontalGroup = "NewHorizontalGroup";
    public static readonly string CmdWindowNewVerticalGroup = "NewVerticalGroup";
    public static readonly string CmdWindowNextGroup = "NextGroup";
    public static readonly string CmdWindowPreviousGroup = "PreviousGroup";
    public static readonly string CmdWindowCloseAll = "CloseAll";
    public static readonly string CmdWindowResetLayout = "ResetLayout";
    public static readonly string CmdWindowWindows = "Windows";

    public static readonly string CmdHelpShowContents = "ShowContents";
    public static readonly string CmdHelpShowIndex = "ShowIndex";
    public static readonly string CmdHelpShowSearch = "ShowSearch";
    public static readonly string CmdHelpShowIndexResults = "ShowIndexResults";
    public static readonly string CmdHelpShowSearchResults = "ShowSearchResults";
    public static readonly string CmdHelpPrevTopic = "PrevTopic";
    public static readonly string CmdHelpNextTopic = "NextTopic";
    public static readonly string CmdHelpSyncContents = "SyncContents";
    public static readonly string CmdHelpFeedback = "Feedback";
    public static readonly string CmdHelpAbout = "About";
    /// <summary>
    /// The value DynamicHelp is also the value of OptionPageDynamicHelp.
    /// </summary>
    public static readonly string CmdHelpDymanicHelp = "DynamicHelp";

    #endregion
    #region Predefined Strings

    /// <summary>
    /// about:blank is the browser's built-in address for an empty page.
    /// </summary>
    public static readonly string BlankTopic = "about:blank";
    public static readonly string FakeNodeName = "FakeNode";
    public static readonly string SecurityObject = "SecurityObject";
    public static readonly string SchemaType = "SchemaType";

    public static readonly string BackupWizard_NameText = "Database Export Wizard";
    public static readonly string RestoreWizard_NameText = "Database Import Wizard";
    /// <summary>
    /// Static field initializers run in the order they are declared. This line reads
    /// BackupWizard_NameText after that field has been set, so both names hold the same text. If
    /// this line were moved above the field it copies, it would read null instead.
    /// </summary>
    public static readonly string ExportWizard_NameText = ConfigRes.BackupWizard_NameText;
    public static readonly string ImportWizard_NameText = ConfigRes.RestoreWizard_NameText;
    public static readonly string Restore = "Restore";
    public static readonly string DataBackup = "Data Backup";
    public static readonly string GenerateDdl = "Generate Ddl";
    #endregion
    #region Clipboards

    /// <summary>
    /// Clipboard formats are matched by name, so the code that stores data and the code that reads
    /// it back must use the same constant.
    /// </summary>
    public static readonly string MetaDataObjectFormat = "CF_META_DATA_OBJECT";
    public static readonly string MetaDataTableFormat = "CF_META_DATA_TABLE";
    public static readonly string DataConnectionFormat = "CF_META_DATA_CONNECTION";
    public static readonly string CodeTemplateFormat = "CF_CODE_TEMPLATE";
    public static readonly string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";
    public static readonly string ObjectItemFormat = "CF_OBJECTI_TEM";
    public static readonly string ProjectItemsFormat = "CF_PROJECT_ITEM";

    #endregion 
    #region Extensions

    /// <summary>
    /// Each extension includes its leading dot, which is the form Path.GetExtension returns, for
    /// example .sql for a file named query.sql. string.Equals is case-sensitive by default, so .SQL
    /// would not match.
    /// </summary>
    public const string TextFileExtension = ".txt";
    public const string XmlFileExtension = ".xml";
    public const string SqlFileExtension = ".sql";
    public const string QueryFileExtension = ".qry";

    #endregion
    #region Sql comments

    /// <summary>
    /// These are names of script comments, not comment text. They are CamelCase words sharing the
    /// ScriptComment prefix.
    /// </summary>
    public const string ScriptCommentGeneral = "ScriptCommentGeneral";
    public const string ScriptCommentCreateObject = "ScriptCommentCreateObject";
    public const string ScriptCommentDropping = "ScriptCommentDropping";

    #endregion
    #region Defaults

    /// <summary>
    /// This is a composite format string. string.Format(DefaultAlias, 3) gives Expr3.
    /// </summary>
    public static readonly string DefaultAlias = "Expr{0}";
    /// <summary>
    /// The {0} placeholder receives the object name exactly as given. string.Format(SelectAllFrom,
    /// "EMP") gives SELECT * FROM EMP, so any quoting or schema prefix must already be part of the
    /// argument.
    /// </summary>
    public static readonly string SelectAllFrom = "SELECT * FROM {0}";
    /// <summary>
    /// Six asterisks of fixed length, so the masked text gives no hint of the real password's
    /// length.
    /// </summary>
    public static readonly string UnknownPassword = "******";

    #endregion
    #region Ddl Options

    public const string DdlCategoryGeneral = "General";
    /// <summary>
    /// Tables/Views contains a slash, and Users, Data and General repeat values found in other
    /// regions.
    /// </summary>
    public const string DdlCategoryTables = "Tables/Views";
    public const string DdlCategoryPartitions = "Partitioning";
    public const string DdlCategoryUsers = "Users";
    public const string DdlCategoryGlobal = "Global";
    public const string DdlCategoryData = "Data";

    #endregion
    #region Option Pages Strings

    /// <summary>
    /// OptionGroupDdlGlobal and OptionPageDdlGlobal are different strings, GenerateDdlGlobal and
    /// DdlGlobal. OptionPageOutput repeats the Output key name.
    /// </summary>
    public static readonly string OptionGroupDdlGlobal = "GenerateDdlGlobal";
    public static readonly string OptionPageDdlGlobal = "DdlGlobal";
    public static readonly string OptionPageDataEditorFormat = "DataEditorFormat";
    public static readonly string OptionPageDynamicHelp = "DynamicHelp";
    public static readonly string OptionPageOutput = "Output";

    #endregion
    #region Option Tab Control Ids

    /// <summary>
    /// These tab ids are mostly single CamelCase words. OptionId_DdlFolder is GenerateDDL, with DDL
    /// in capitals.
    /// </summary>
    public static readonly string OptionId_EnvironmentFolder = "Environment";
    public static readonly string OptionId_DdlFolder = "GenerateDDL";
    public static readonly string OptionId_DbExplorerFolder = "DatabaseExplorer";
    public static readonly string OptionId_Databases = "Databases";
    public static readonly string OptionId_DataEditorFolder = "DataEditor";

    #endregion
    #region Object Module Options

    /// <summary>
    /// These are the names of the two SqlExecutor options, each prefixed in the member name by the
    /// SqlExecutor service it belongs to.
    /// </summary>
    public static readonly string SqlExecutor_PutSqlToOutput = "PutSqlToOutput";
    public static readonly string SqlExecutor_SqlType = "SqlType";

    #endregion
  }
}
