/*
 * Collects in one internal class the fixed text, numbers and one character that other code reads:
 * registry paths, setting and property keys, window, context and menu identifiers, toolbar and
 * menu names, command names, menu positions and editor element names. The class has no methods and
 * no instance state, so callers read its fields directly. The static readonly fields are set once,
 * when the type is initialized, in the order they are written. The const fields are copied into
 * each caller at compile time, so a changed const reaches another assembly only once that assembly
 * is rebuilt. Many groups reuse the same text, so a value on its own does not show which group it
 * came from.
 */
namespace JallaRel.DbTools
{

    /// <summary>
    /// Класс содержит все строковые ресурсы которые могут быть использованы для получения и записи настроек приложения для конкретного пакета.
    /// </summary>
    internal class ConfigRes
    {
        /// <summary>
        /// Root registry path for this product's settings, written as a verbatim string. The
        /// trailing backslash lets a folder key be appended without a separator. For example,
        /// ProductRootKey + FolderKeyWindows gives "Software\JallaRel\Database Developer
        /// Tools\Windows\".
        /// </summary>
        public static readonly string ProductRootKey = @"Software\JallaRel\Database Developer Tools\";

        // Constants
        public static readonly string ProductName = "JallaRel Database Developer Tools";
        /// <summary>
        /// Ends with a slash, so a page path can be appended directly. It is a static readonly
        /// field, so callers read it from this class at run time. The const DefaultSearchPage
        /// further down is instead copied into each caller.
        /// </summary>
        public static readonly string CompanySite = "http://www.vendor.example/";
        /// <summary>
        /// The three IDE type values are uppercase. An ordinal comparison is case-sensitive, so a
        /// value read back as "vs" or "Studio" would not equal IdeTypeVs or IdeTypeStudio.
        /// </summary>
        public static readonly string IdeTypeStudio = "STUDIO";
        public static readonly string IdeTypeVs = "VS";
        public static readonly string IdeTypeBds = "BDS";

        /// <summary>
        /// ConfigFolderSuffix is ConfigFolder with "Suffix" appended. A StartsWith(ConfigFolder)
        /// test therefore accepts both keys, while an equality check tells them apart.
        /// </summary>
        public static readonly string ConfigFolder = "ConfigFolder";
        public static readonly string ConfigFolderSuffix = "ConfigFolderSuffix";
        /// <summary>
        /// Each key in this group is its own field name as text. Renaming the field leaves the key
        /// unchanged, but editing the value changes what any lookup by that text finds.
        /// </summary>
        public static readonly string ProductKey = "ProductKey";
        public static readonly string ProductHomePage = "ProductHomePage";

        // Services keys      
        public static readonly string BarManager = "BarManager";
        /// <summary>
        /// BarManager and MarshalControl are plain strings, so any lookup that uses them compares
        /// text. Neither value appears among the const service keys further down, so they do not
        /// collide with those.
        /// </summary>
        public static readonly string MarshalControl = "MarshalControl";

        // Other
        public static readonly string FindObjectOperationName = "FindObject";

        /// <summary>
        /// FindObjectOperationName above is "FindObject" with no space, while the const FindObject
        /// among the property keys is "Find Object" with one. They are different keys and cannot be
        /// swapped.
        /// </summary>
        public static readonly string SearchMode = "SearchMode";
        public static readonly string LastSearchedObject = "LastSearchedObject";
        public static readonly string LastSearchedData = "LastSearchedData";
        public static readonly string HelpNamespace = "HelpNamespace";

        public static readonly string IdeType = "IdeType";
        /// <summary>
        /// The trailing space is part of the prefix. A name built from it reads "JallaRel " followed
        /// directly by the rest.
        /// </summary>
        public static readonly string BdsDocumentPrefix = "JallaRel ";

        #region Window ids
        /// <summary>
        /// Window ids are GUID text in braces, the layout that Guid.ToString("B") produces.
        /// Guid.Parse ignores letter case, but a plain string comparison does not, and this list
        /// mixes all-uppercase, all-lowercase and mixed-case ids.
        /// </summary>
        public static readonly string StartPageWindowId = "{22FAD0BA-CC6D-49ee-9C0C-0A12BA977E93}";
        public static readonly string ObjectViewWindowId = "{DFD6BC29-2E50-478b-ACF3-FB2CECECD8B0}";
        public static readonly string DataWindowId = "{6B4050CF-886B-47b7-8980-890EA0061F4B}";
        public static readonly string ExplorerWindowId = "{FCED07FC-A915-41fc-921C-1CF036D5098E}";
        public static readonly string FindObjectWindowId = "{DAF1E166-7DC0-453a-B77C-511B92EB5704}";
        public static readonly string FindObjectResultsWindowId = "{CCC0BF73-1F10-4d00-8406-F3172A75A6E0}";
        /// <summary>
        /// This id is all uppercase, so under an ordinal comparison it would not equal the
        /// lowercase text that new Guid(...).ToString("B") returns. OutlineWindowId on the next
        /// line is already all lowercase and would equal it.
        /// </summary>
        public static readonly string OutputWindowId = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}";
        public static readonly string OutlineWindowId = "{25f7e850-ffa1-11d0-b63f-00a0c922e851}";
        public static readonly string PropertyBrowserWindowId = "{EEFA5220-E298-11D0-8F78-00A0C9110057}";
        public static readonly string ErrorListWindowId = "{D78612C7-9962-4B83-95D9-268046DAD23A}";
        public static readonly string TaskListWindowId = "{4A9B7E51-AA16-11D0-A8C5-00A0C921A4D2}";
        public static readonly string CodeTemplatesWindowId = "{5A187EF9-D2FB-4b56-863A-C23A24D086AA}";
        public static readonly string ProjectManagerWindowId = "{86363180-53D8-4b99-950A-9663080F358E}";
        public static readonly string CallStackWindowId = "{0504FF91-9D61-11D0-A794-00A0C9110051}";
        public static readonly string BreakpointsWindowId = "{1274EDA1-BEF5-4a3a-AC87-F018350E3CDE}";
        public static readonly string WatchesWindowId = "{7C52F745-814E-474d-AC62-55448C2145FA}";
        public static readonly string WebBrowserWindowId = "{FB9DF662-4FB4-4596-A929-2DE2201106A1}";
        public static readonly string HelpContentsWindowId = "{10F71095-FCE4-4d58-B81A-F6C1EF1BEA50}";
        public static readonly string HelpIndexResultsWindowId = "{9878DD7A-4FEB-419c-A84F-901953D153C4}";
        public static readonly string HelpIndexWindowId = "{6C5DCEA8-6EC3-4e7d-8D9E-BFC4FFFB5F86}";
        public static readonly string HelpSearchResultsWindowId = "{092553EE-C82B-40ae-BA54-1C645C53733E}";
        public static readonly string HelpSearchWindowId = "{39BD2169-0892-4682-8C4F-93B53906FB74}";
        public static readonly string LobWindowId = "{66042C70-062A-4297-A321-E86F94885B00}";
        public static readonly string FindReplaceWindowId = "{6B756468-B215-4468-8EEC-53A50F1E4FED}";
        public static readonly string FindResultsWindowId = "{EE938E4B-A05F-41ce-AA85-35B9636AD8C5}";
        /// <summary>
        /// Every window id from StartPageWindowId to here has the same 38-character braced form: 32
        /// hex digits, four hyphens and two braces. Guid.ParseExact with format "B" accepts each
        /// one, and an id edited to lose a brace or hyphen would fail that parse.
        /// </summary>
        public static readonly string DynamicHelpWindowId = "{EDB2F463-F3FA-41f1-A9BF-0B58F27F61B8}";
        #endregion

        #region Context ids
        /// <summary>
        /// Context ids use the same braced GUID form as the window ids. They pair with the names in
        /// the Contexts region by field name only. Sql, Plan, Data, Query, Table, Debug and
        /// StoredCode appear in both groups, SqlEditor has only an id, and Text and Web have only a
        /// name.
        /// </summary>
        public static readonly string SqlContextId = "{140332AC-184E-4e86-886A-2ED9F781FBC4}";
        public static readonly string PlanContextId = "{F9AE8807-DBEF-43d0-B37B-529B0755A07E}";
        public static readonly string DataContextId = "{EC8D7C31-CC69-40d8-B86A-B00448D02C21}";
        public static readonly string QueryContextId = "{9339E672-35F0-4c1a-BAC8-15BDC5A577DE}";
        public static readonly string TableContextId = "{7D715AA7-FB3E-4e04-A730-69FDF4DCB712}";
        public static readonly string DebugContextId = "{0C8DED90-C623-49fe-A90F-E68677F263AE}";
        public static readonly string SqlEditorContextId = "{96814F51-67CC-492b-937C-94AC9802C979}";
        public static readonly string StoredCodeContextId = "{B3DB8493-A924-43d4-9CB4-13B14A0ED590}";
        #endregion

        #region Menu ids
        /// <summary>
        /// Menu ids have no braces, unlike the window and context ids. Guid.Parse accepts both
        /// forms, but a string comparison between a menu id and braced GUID text never succeeds.
        /// new Guid(TableColumnsMenuId).ToString() gives the unbraced lowercase form.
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

        #region Connection properties
        /// <summary>
        /// These property names are matched as text. ConnectMode contains a space between its two
        /// words, so code that builds or splits these names must keep that space exactly.
        /// </summary>
        public static readonly string Pooling = "Pooling";
        public static readonly string Password = "Password";
        public static readonly string ConnectMode = "Connect Mode";
        #endregion

        #region Views
        /// <summary>
        /// Data and Plan are the same text as DataContext, PlanContext, DataToolBar and
        /// PlanToolBar. Design equals CmdDesignSql, and Text equals TextContext, TextBar and
        /// TextElement_Separator. The value alone never says which of these was meant.
        /// </summary>
        public static readonly string Design = "Design";
        public static readonly string Text = "Text";
        public static readonly string Data = "Data";
        public static readonly string Plan = "Plan";
        #endregion

        #region Contexts
        /// <summary>
        /// DebugContext ("Debug") repeats the Debug toolbar, module, category, pane and command
        /// values. WebContext ("Web") repeats the Web toolbar, module and category values, and
        /// TableContext equals the object type Table. A single dictionary keyed by these strings
        /// would hold one entry for each shared text.
        /// </summary>
        public static readonly string DataContext = "Data";
        public static readonly string DebugContext = "Debug";
        public static readonly string PlanContext = "Plan";
        public static readonly string QueryContext = "Query";
        /// <summary>
        /// SqlContext is "Sql", which equals CategorySql, while SqlToolBar is "SQL". They differ
        /// under ordinal comparison but collide under StringComparer.OrdinalIgnoreCase.
        /// </summary>
        public static readonly string SqlContext = "Sql";
        public static readonly string StoredCodeContext = "StoredCode";
        public static readonly string TableContext = "Table";
        public static readonly string TextContext = "Text";
        public static readonly string WebContext = "Web";
        #endregion

        #region Toolbars
        /// <summary>
        /// Standard equals GroupStandard, and DataToolBar and PlanToolBar equal the Data and Plan
        /// view names. StoredCode is "Code", not "StoredCode", so it does not equal
        /// StoredCodeContext.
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
        #endregion

        #region Popup menus
        /// <summary>
        /// These three popups share their leading words with TableColumnsMenuId, TableIndexesMenuId
        /// and TableConstraintsMenuId. The link is by field name only: the ids are GUID text and
        /// the popups are plain words.
        /// </summary>
        public static readonly string TableColumnsPopup = "TableColumnsPopup";
        public static readonly string TableIndexesPopup = "TableIndexesPopup";
        public static readonly string TableConstraintsPopup = "TableConstraintsPopup";
        /// <summary>
        /// PlanPopupMenu is the only popup name here that ends in "Menu" rather than "Popup". A
        /// suffix test for "Popup" therefore misses it.
        /// </summary>
        public static readonly string PlanPopupMenu = "PlanPopupMenu";
        public static readonly string RelationPopup = "RelationPopup";
        public static readonly string TableControlPopup = "TableControlPopup";
        public static readonly string TitlePopup = "TitlePopup";
        #endregion

        #region Menu bars
        /// <summary>
        /// Every menu bar name starts with "CR", and most end in "Menu". FileNewMenuBar is
        /// "CRFileNew", and the find-and-replace and two recent-item bars drop their parent menu
        /// word. None of these names can be rebuilt from the field name by one rule.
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
        public static readonly string TableMenuBar = "CRTableMenu";
        public static readonly string PlanMenuBar = "CRPlanMenu";
        public static readonly string SqlMenuBar = "CRSqlMenu";
        public static readonly string QueryMenuBar = "CRQueryMenu";
        #endregion

        #region Modules
        /// <summary>
        /// Help, Web and Debug repeat the group, category, toolbar and context values spelled the
        /// same way. ModuleTextEditor equals GroupTextEditor, ContextTextEditor and the TextEditor
        /// service key.
        /// </summary>
        public static readonly string ModuleHelp = "Help";
        public static readonly string ModuleWeb = "Web";
        public static readonly string ModuleDebug = "Debug";
        public static readonly string ModuleTextEditor = "TextEditor";
        /// <summary>
        /// ModuleDebugId is the only braced GUID in the module group. It sits beside ModuleDebug by
        /// name only; nothing in this class ties the two together.
        /// </summary>
        public static readonly string ModuleDebugId = "{33AF1542-2A3D-4687-BD6E-3BD5DAE9066D}";
        #endregion

        #region Groups
        /// <summary>
        /// GroupStandard equals the Standard toolbar name, and GroupDataView equals
        /// CategoryDataView and ContextDataView. GroupDebugger is "Debugger", while the category,
        /// module and context use "Debug", so the two spellings do not match.
        /// </summary>
        public static readonly string GroupStandard = "Standard";
        public static readonly string GroupDataView = "DataView";
        public static readonly string GroupDatabase = "Database";
        public static readonly string GroupDebugger = "Debugger";
        public static readonly string GroupTextEditor = "TextEditor";
        public static readonly string GroupWebBrowser = "WebBrowser";
        public static readonly string GroupHelp = "Help";
        #endregion

        #region Command categories
        /// <summary>
        /// There are eighteen categories. Most share text with a group, context, module or key of
        /// the same spelling, as CategoryDatabase does with GroupDatabase and the Database property
        /// key. CategoryDataView and CategoryDataWindow differ only in their second word.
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
           
        #region Limits
        /// <summary>
        /// A const int, so its value is copied into each caller when that caller is compiled. A
        /// change here reaches an assembly built against the old value only once that assembly is
        /// rebuilt.
        /// </summary>
        public const int TopicNotFoundId = 117;
        /// <summary>
        /// All 64 bits are set, so this equals ulong.MaxValue, 18446744073709551615. An unchecked
        /// cast to long gives -1, and a checked cast throws OverflowException, so code that stores
        /// it in a signed type gets one of those two results.
        /// </summary>
        public const ulong HelpNotFoundTopicId = 0xFFFFFFFFFFFFFFFF;
        public const string LanguageServiceName = "SQL (JallaRel)";
        #endregion

        #region Folders
        /// <summary>
        /// Each folder key is a relative subkey ending in a backslash, so keys chain by plain
        /// concatenation: ProductRootKey + FolderKeyToolWindows + "Output" yields the root followed
        /// by Tool Windows\Output. Two consts can be joined into a new const, but a join with
        /// ProductRootKey cannot, because that field is static readonly.
        /// </summary>
        public const string FolderKeyWindows = @"Windows\";
        public const string FolderKeyDialog = @"Dialogs\";
        public const string FolderKeyMRULists = @"MRU Lists\";
        public const string FolderKeyFolders = @"Folders\";
        public const string FolderKeyToolWindows = @"Tool Windows\";
        public const string FolderKeyEventMonitor = @"Event Monitor\";
        public const string FolderKeySessionManager = @"Session Manager\";
        public const string FolderKeySecurityManager = @"Security Manager\";
        public const string FolderKeyPrinting = @"Printing\";
        #endregion
                
        #region Properties keys
        /// <summary>
        /// The stored text of a property key often differs from its field name. ObjectViewSearches
        /// is "Object View Search", LastActiveConnection is "ActiveConnection", ErrorNotification
        /// is "ErrorNotify" and MruHost is "Recent Hosts". A search for the stored text must use
        /// the value, not the name.
        /// </summary>
        public const string Assembly = "Assembly";
        public const string ObjectViewSearches = "Object View Search";
        public const string ClassName = "ClassName";
        public const string Connections = "Connections";
        public const string CodeTemplates = "CodeTemplates";
        public const string Output = "Output";
        public const string Database = "Database";
        public const string DbExportFolder = "DbExportFolder";
        public const string DbImportFolder = "DbImportFolder";
        public const string DisplayName = "DisplayName";
        /// <summary>
        /// DocumentsFolder and ProjectsFolder are bare words with no trailing backslash, unlike the
        /// FolderKey constants. Joining either into a path needs a separator or Path.Combine.
        /// </summary>
        public const string DocumentsFolder = "Documents";
        public const string ErrorNotification = "ErrorNotify";
        public const string ErrorList = "Error List";
        public const string ExportFolder = "ExportFolder";
        public const string Height = "Height";
        public const string HelpFile = "HelpFile";
        public const string HelpPopup = "HelpPopup";
        public const string LastActiveConnection = "ActiveConnection";
        public const string LastHost = "Last Host";
        public const string Left = "Left";
        public const string MainForm = "MainForm";
        public const string MruHost = "Recent Hosts";
        public const string MruEventNames = "Recent Event Names";
        public const string MruEventMessages = "Recent Event Messages";
        public const string RecentFiles = "Recent Files";
        public const string RecentProjects = "Recent Projects";
        public const string Name = "Name";
        /// <summary>
        /// Options is a prefix of OptionsPage, so a StartsWith test for Options also matches
        /// OptionsPage, while equality keeps them apart. Its text also equals CmdToolsOptions
        /// further down.
        /// </summary>
        public const string Options = "Options";
        public const string OptionsPage = "OptionsPage";
        public const string PopupHeight = "PopupHeight";
        public const string SavePassword = "SavePassword";
        public const string SecurityObjectsWidth = "SecurityObjectsWidth";
        public const string Top = "Top";
        /// <summary>
        /// A file name whose extension is ".2": Path.GetExtension returns ".2" for it, and
        /// Path.GetFileNameWithoutExtension returns "TrialLicense".
        /// </summary>
        public const string TrialKeyFileName = "TrialLicense.2";
        public const string Width = "Width";
        public const string WizardForms = "Wizards";
        public const string FindAndReplace = "Find And Replace";
        public const string FindObject = "Find Object";
        public const string NewItemTemplates = "NewItemTemplates";
        public const string ProjectsFolder = "Projects";
        // ReplaceInFiles dialog only
        public const string MruFindWhat = "Find What";
        public const string MruReplaceWith = "Replace With";
        public const string MruObjectName = "ObjectName";
        public const string MruObjectFindWhat = "ObjectFindWhat";
        public const string MatchCase = "MatchCase";
        public const string MatchWholeWord = "MatchWholeWord";
        public const string UseWildCards = "UseWildCards";

        // ExportWizard, ImportWizard        
        public const string OutputAsText = "OutputAsText";

        // Find objects
        public const string GroupObjects = "GroupObjects";
        /// <summary>
        /// ShowAll has a space and ShowAllObjects does not. "Show All" is therefore not a prefix of
        /// "ShowAllObjects", so these keys cannot collide even under a StartsWith test.
        /// </summary>
        public const string ShowAll = "Show All";
        public const string ShowAllObjects = "ShowAllObjects";
        public const string SmallIcons = "SmallIcons";
        public const string ProjectLocations = "Project Locations";

        /// <summary>
        /// PrintBarManager's text is "PrintManager", without "Bar". It is unrelated to the
        /// BarManager service key near the top, whose text is "BarManager".
        /// </summary>
        public const string State = "State";
        public const string PrintBarManager = "PrintManager";
        
        // NewProjectForm
        public const string CreateProjectDirectory = "Create Project Directory";
        /// <summary>
        /// These NewProjectForm keys contain spaces. ProjectFolder ("Project Folder") and
        /// DiskFolder ("Disk Folder") are distinct from ProjectsFolder ("Projects") above.
        /// </summary>
        public const string FileName = "File Name";
        public const string ProjectFolder = "Project Folder";
        public const string DiskFolder = "Disk Folder";

        // Connection Dialog
        public const string MruServiceServers = "Services";
        #endregion

        #region Paths
        /// <summary>
        /// No trailing separator, unlike the FolderKey constants. Path.Combine(baseDir,
        /// ModulesPath) inserts one, while plain concatenation would not.
        /// </summary>
        public const string ModulesPath = "Modules";
        #endregion

        #region Folder keys
        /// <summary>
        /// Grouped with the folder keys, but unlike the FolderKey constants it does not end in a
        /// backslash, so appending a subkey to it needs an explicit separator.
        /// </summary>
        public const string FolderShortcutSchemes = "ShortcutSchemes";
        #endregion

        #region Popup editors
        /// <summary>
        /// PopupTextEditor ends with the TextEditor service key text and PopupSqlEditor ends with
        /// SqlEditor, as do the Inplace keys. A suffix test cannot tell a popup, inplace or plain
        /// editor key apart.
        /// </summary>
        public const string PopupTextEditor = "PopupTextEditor";
        public const string PopupSqlEditor = "PopupSqlEditor";
        #endregion

        #region Bar positions
        /// <summary>
        /// FileBarPosition and FileNewBarPosition are both 510. The top-level positions run 510,
        /// 520, 530, 540, 550, 560, 570, 580 and 590 for File, Edit, View, Database, Project,
        /// Debug, Tools, Window and Help. Equal numbers, as here, set no order between their items.
        /// </summary>
        public const int FileBarPosition = 510;
        public const int FileNewBarPosition = 510;
        /// <summary>
        /// These two values are ten apart, the step most neighbours use. 2510 is also the value of
        /// EditAdvancedBarPosition and ViewOtherWindowsBarPosition.
        /// </summary>
        public const int FileRecentFilesBarPosition = 2510;
        public const int FileRecentProjectsBarPosition = 2520;
        /// <summary>
        /// 3010 is shared with EditInsertTemplatePosition and ViewToolbarsBarPosition.
        /// </summary>
        public const int FileMoveToProjectBarPosition = 3010;
        public const int EditBarPosition = 520;
        public const int EditFindReplaceBarPosition = 2010;
        public const int EditAdvancedBarPosition = 2510;
        /// <summary>
        /// The four advanced item positions run from 550 to 580 in steps of ten, all below
        /// EditAdvancedBarPosition (2510) and the other Edit sub-bars.
        /// </summary>
        public const int EditAdvancedCommentPosition = 550;
        public const int EditAdvancedUnCommentPosition = 560;
        public const int EditAdvancedIncIndentPosition = 570;
        public const int EditAdvancedDecIndentPosition = 580;
        /// <summary>
        /// The Edit sub-bars rise by ten from 2510: advanced 2510, bookmarks 2520, outlining 2530,
        /// code completion 2540, in the order they are declared.
        /// </summary>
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
        /// 505 is five below ViewPinDocumentPosition and ViewWebBrowserPosition, both 510. In any
        /// ascending sort it comes before both, while the other entries keep their steps of ten.
        /// </summary>
        public const int ViewStartPagePosition = 505;
        /// <summary>
        /// The Database items form runs 510 to 520, 1010 to 1020, 1510, and 2010 to 2030. Each run
        /// steps by ten, and each new run starts at a higher hundreds value.
        /// </summary>
        public const int DatabaseBarPosition = 540;
        public const int DatabaseNewConnectionPosition = 510;
        public const int DatabaseNewObjectPosition = 520;
        public const int DatabaseSecurityPosition = 1010;
        public const int DatabaseSessionsPosition = 1020;
        public const int DatabaseFindPosition = 1510;
        public const int DatabaseExportPosition = 2010;
        public const int DatabaseImportPosition = 2020;
        public const int DatabaseDdlPosition = 2030;
        public const int ProjectBarPosition = 550;
        public const int DebugBarPosition = 560;
        public const int DebugWindowsBarPosition = 510;
        public const int ToolsBarPosition = 570;
        public const int WindowBarPosition = 580;
        /// <summary>
        /// 1599 is the only position in this region that ends in neither 0 nor 5.
        /// </summary>
        public const int WindowWindowsPosition = 1599;
        public const int HelpBarPosition = 590;
        /// <summary>
        /// The Help items run 510 to 530, 1010 to 1020, 1510 to 1530, and 2010 to 2030, stepping by
        /// ten within each run.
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
        /// <summary>
        /// 560, the same as DebugBarPosition.
        /// </summary>
        public const int DynamicBarPosition = 560;
        #endregion

        #region Shortcut contexts
        /// <summary>
        /// ContextCodeTemplates matches CodeTemplates and CmdViewCodeTemplates, ContextObjectView
        /// matches CmdViewObjectView, and ContextProjectManager matches CmdViewProjectManager.
        /// ContextSecurityManager and ContextSessionManager have no space, unlike
        /// FolderKeySecurityManager and FolderKeySessionManager.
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

        public const char PathSeparator = '\u0001';

        #region Object types
        /// <summary>
        /// Most object type values match their field names, but PrimaryKey is "Primary",
        /// ExecutionPlanItem is "Operation", and Udfs is "UDFs" while Udf is "Udf". Several values
        /// contain spaces, such as "Table Data" and "Package Body".
        /// </summary>
        public const string CheckConstraint = "CheckConstraint";
        public const string Column = "Column";
        public const string ForeignKey = "ForeignKey";
        public const string Function = "Function";
        public const string Index = "Index";
        public const string Parameter = "Parameter";
        public const string PrimaryKey = "Primary";
        public const string Procedure = "Procedure";
        public const string Table = "Table";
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
        public const string TableType = "Table Type";
        public const string ObjectType = "Object Type";
        /// <summary>
        /// ObjectType is a prefix of ObjectTypeBody, as Package is of PackageBody and
        /// MaterializedView is of MaterializedViewLog. Only an exact comparison separates each
        /// pair.
        /// </summary>
        public const string ObjectTypeBody = "Object Type Body";
        public const string Package = "Package";
        public const string PackageBody = "Package Body";
        public const string Partition = "Partition";
        public const string Sequence = "Sequence";
        public const string Schema = "Schema";
        public const string Synonym = "Synonym";
        public const string ExecutionPlanItem = "Operation";
        public const string Tablespace = "Tablespace";
        public const string XmlSchema = "XmlSchema";
        public const string ObjectTable = "Object Table";
        public const string XmlTable = "Xml Table";
        public const string MaterializedView = "Materialized View";
        public const string MaterializedViewLog = "Materialized View Log";
        public const string Job = "Job";
        /// <summary>
        /// The plural names from Tables to Profiles are separate constants, not built from the
        /// singular ones by any code here. Columns, Constraints and Indexes equal PageColumns,
        /// PageConstraints and PageIndexes.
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
        public const string SubType = "SubType";
        /// <summary>
        /// Security equals CmdDatabaseSecurity.
        /// </summary>
        public const string Security = "Security";
        #endregion

        #region Output panes
        /// <summary>
        /// PaneGeneral equals PageGeneral, and PaneDebug equals the other "Debug" values.
        /// PaneSQLLog and PaneTextResult contain spaces and PaneDBMS contains an underscore, so all
        /// five must be matched as whole strings.
        /// </summary>
        public const string PaneGeneral = "General";
        public const string PaneSQLLog = "SQL Log";
        public const string PaneDebug = "Debug";
        public const string PaneDBMS = "DBMS_OUTPUT";
        public const string PaneTextResult = "Text Result";
        #endregion

        /// <summary>
        /// Upper and Lower are capitalised words. An ordinal equality test against "UPPER" fails,
        /// while string.Equals with StringComparison.OrdinalIgnoreCase succeeds.
        /// </summary>
        public const string Upper = "Upper";
        public const string Lower = "Lower";

        #region Service keys
        /// <summary>
        /// Service keys are plain words, mostly equal to their field names. ExecutionPlan equals
        /// CmdExecPlan, and TextEditor equals ModuleTextEditor, GroupTextEditor and
        /// ContextTextEditor, so a key on its own does not say which lookup it belongs to.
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
        public const string XmlEditor = "XmlEditor";
        public const string SqlEditor = "SqlEditor";
        public const string TextEditor = "TextEditor";
        public const string InplaceXmlEditor = "InplaceXmlEditor";
        public const string InplaceSqlEditor = "InplaceSqlEditor";
        public const string InplaceTextEditor = "InplaceTextEditor";
        public const string HexEditor = "HexEditor";
        #endregion

        #region Editor pages
        /// <summary>
        /// PageObjectPrivileges is the only page name here with no equal value elsewhere in this
        /// class. The other four equal PaneGeneral or the Columns, Constraints and Indexes object
        /// names.
        /// </summary>
        public const string PageGeneral = "General";
        public const string PageColumns = "Columns";
        public const string PageConstraints = "Constraints";
        public const string PageIndexes = "Indexes";
        public const string PageObjectPrivileges = "ObjectPrivileges";
        #endregion

        #region Options
        /// <summary>
        /// Each Option key is its field name without the "Option" prefix; for example,
        /// OptionTabSize is "TabSize". OptionTextElements is the one exception among the Option
        /// fields: its text is "FontColorsOptions".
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
        /// <summary>
        /// The Default keys and the plain keys are separate. OptionDefaultPageLength is
        /// "DefaultPageLength" while OptionPageLength is "PageLength". OptionDefaultCachedUpdates
        /// is "DefaultCachedUpdates" but OptionCachedUpdatesMode is "CachedUpdatesMode", so the
        /// pairs do not follow one naming rule.
        /// </summary>
        public const string OptionDefaultAutoSearchMode = "DefaultAutoSearchMode";
        public const string OptionDefaultPageLength = "DefaultPageLength";
        public const string OptionDefaultPaginalMode = "DefaultPaginalMode";
        public const string OptionDefaultCachedUpdates = "DefaultCachedUpdates";
        public const string OptionDefaultCardViewMode = "DefaultCardViewMode";
        /// <summary>
        /// Colours come as back and fore pairs for odd, even, focused, selected and inactive rows
        /// and for the focused cell, twelve keys in all.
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
        public const string OptionKeywordCase = "KeywordCase";
        public const string OptionIdentifierCase = "IdentifierCase";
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
        public const string OptionMruItemsCount = "MruItemsCount";
        public const string OptionWindowMenuItemsCount = "WindowMenuItemsCount";
        public const string OptionTextDataViewMode = "TextDataViewMode";
        public const string OptionHighlightSelects = "HighlightSelects";
        public const string OptionTableViewDefaultAction = "TableViewDefaultAction";
        public const string OptionProcedureFunctionDefaultAction = "ProcedureFunctionDefaultAction";
        /// <summary>
        /// OptionCachedUpdatesMode, OptionObserverMode, OptionPaginalMode, OptionPageLength and
        /// OptionCardViewMode hold the same text as the matching DataView commands.
        /// CmdAutoSearchMode is "GridAutoSearchMode", so it differs from OptionAutoSearchMode.
        /// </summary>
        public const string OptionAutoSearchMode = "AutoSearchMode";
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
        /// <summary>
        /// The node action values use the OptNodeAction_ prefix rather than Option.
        /// OptNodeAction_Execute is "Execute", the same text as CmdExecute.
        /// </summary>
        public const string OptNodeAction_OpenObjectEditor = "OpenObjectEditor";
        public const string OptNodeAction_RetrieveData = "RetrieveData";
        public const string OptNodeAction_Execute = "Execute";
        #endregion

        /// <summary>
        /// GUID text without braces, like the menu ids and unlike ModuleDebugId. Guid.Parse accepts
        /// it, and new Guid(SqlDebugEngine).ToString("B") gives the braced lowercase form.
        /// </summary>
        public const string SqlDebugEngine = "E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7";

        #region Object prefixes and statuses
        /// <summary>
        /// All prefixes and statuses are uppercase. Valid ("VALID") is a substring of StatusInvalid
        /// ("INVALID"), so a Contains or EndsWith test for Valid also matches an invalid status;
        /// only equality keeps them apart.
        /// </summary>
        public const string TablePrefix = "TABLE";
        public const string ViewPrefix = "VIEW";
        public const string ProcedurePrefix = "PROCEDURE";
        public const string FunctionPrefix = "FUNCTION";
        public const string TriggerPrefix = "TRIGGER";
        public const string Valid = "VALID";
        public const string StatusInvalid = "INVALID";
        #endregion

        #region Text elements
        /// <summary>
        /// Some text element values differ from their field names: TextElement_BreakpointError is
        /// "BreakpointInvalid", TextElement_BuiltinDataType is "DataType",
        /// TextElement_ProgramBlockLabel is "ProgramLabel" and TextElement_Separator is "Text".
        /// TextElement_BuiltinFunction equals the object type Function.
        /// </summary>
        public const string TextElement_Breakpoint = "Breakpoint";
        public const string TextElement_BreakpointDisabled = "BreakpointDisabled";
        public const string TextElement_BreakpointError = "BreakpointInvalid";
        public const string TextElement_BuiltinDataType = "DataType";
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
        public const string TextElement_PlainText = "Plain Text";
        /// <summary>
        /// The seven Xml element names are lowercase, unlike the capitalised names above, so an
        /// ordinal lookup must use them in lowercase. "reswords" is a substring of
        /// "specialreswords", so only an exact comparison separates those two.
        /// </summary>
        public const string TextElement_XmlIdents = "idents";
        public const string TextElement_XmlNumbers = "numbers";
        public const string TextElement_XmlReswords = "reswords";
        public const string TextElement_XmlComments = "comments";
        public const string TextElement_XmlStrings = "strings";
        public const string TextElement_XmlSpecialReswords = "specialreswords";
        public const string TextElement_XmlTagnames = "tagnames";
        #endregion

        public const string GroupByObjectsSupported = "GroupByObjectsSupported";
        public const string CanShowCurrentSchema = "CanShowCurrentSchema";
        /// <summary>
        /// A const, so each caller keeps its own copy from compile time, unlike the static readonly
        /// CompanySite near the top. Like CompanySite, it ends in a slash.
        /// </summary>
        public const string DefaultSearchPage = "http://www.google.com/";

        #region Target commands

        // Main Menu
        public static readonly string CmdHelp = "Help";

        // Standard Window
        public static readonly string CmdCompileObject = "Compile";
        /// <summary>
        /// "Compile" is a prefix of "CompileDebug". Both differ from the project-level
        /// "ProjectCompile" and "ProjectCompileDebug" further down.
        /// </summary>
        public static readonly string CmdCompileObjectDebug = "CompileDebug";
        public static readonly string CmdBeginTrans = "BeginTransaction";
        public static readonly string CmdCommitTrans = "Commit";
        public static readonly string CmdConnectionsCombo = "ConnectionList";
        public static readonly string CmdRollbackTrans = "Rollback";

        public static readonly string CmdNextDocument = "NextDocument";
        public static readonly string CmdNextDocView = "NextDocView";
        public static readonly string CmdPrevDocument = "PrevDocument";
        public static readonly string CmdPrevDocView = "PrevDocView";
        /// <summary>
        /// "Refresh" is a prefix of "RefreshPlan", "RefreshData" and "RefreshBrowser", so only an
        /// exact match picks out this command.
        /// </summary>
        public static readonly string CmdRefresh = "Refresh";
        public static readonly string CmdRename = "Rename";
        public static readonly string CmdStopRefresh = "StopRefresh";

        // Plan
        public static readonly string CmdDescription = "Description";
        /// <summary>
        /// CmdExecPlan equals the ExecutionPlan service key. CmdExecute equals
        /// OptNodeAction_Execute and is a prefix of "ExecuteCurrent" and "ExecuteSelection".
        /// CmdProperties, below, is "PlanProperties", not "Properties".
        /// </summary>
        public static readonly string CmdExecPlan = "ExecutionPlan";
        public static readonly string CmdExecute = "Execute";
        public static readonly string CmdFirstStep = "FirstStep";
        public static readonly string CmdHistory = "History";
        public static readonly string CmdNext = "Next";
        public static readonly string CmdNextStep = "NextStep";
        public static readonly string CmdParameters = "Parameters";
        /// <summary>
        /// CmdPrev and CmdPreviousStep spell "Previous" out, as CmdPrevPage ("PreviousPage") does,
        /// while CmdPrevDocument and CmdPrevDocView use "Prev". A search must use the stored
        /// spelling.
        /// </summary>
        public static readonly string CmdPrev = "Previous";
        public static readonly string CmdPreviousStep = "PreviousStep";
        public static readonly string CmdProperties = "PlanProperties";
        public static readonly string CmdRefreshPlan = "RefreshPlan";
        public static readonly string CmdStopExecution = "StopExecution";

        // Query
        public static readonly string CmdTextViewMode = "TextViewMode";
        public static readonly string CmdAddToOutput = "AddToOutput";
        public static readonly string CmdGroupBy = "GroupBy";
        public static readonly string CmdLeftJoin = "LeftJoin";
        public static readonly string CmdRightJoin = "RightJoin";
        public static readonly string CmdShowTabbedEditor = "ShowTabbedEditor";
        public static readonly string CmdSortAsc = "SortAsc";
        public static readonly string CmdSortDesc = "SortDesc";

        // DataView
        public static readonly string CmdApplyChanges = "ApplyChanges";
        public static readonly string CmdCachedUpdatesMode = "CachedUpdatesMode";
        public static readonly string CmdCancelChanges = "CancelChanges";
        public static readonly string CmdCardViewMode = "CardViewMode";
        public static readonly string CmdClear = "ClearResults";
        public static readonly string CmdDelRow = "DeleteRow";
        public static readonly string CmdEmptyCell = "EmptyCell";
        /// <summary>
        /// "Export" is also the text of CmdDatabaseExport, so these two commands share one value.
        /// </summary>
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

        // TableEditor
        public static readonly string CmdDeleteColumn = "DeleteColumn";
        public static readonly string CmdDeleteConstraint = "DeleteConstraint";
        public static readonly string CmdDeleteIndex = "DeleteIndex";
        public static readonly string CmdEditColumn = "EditColumn";
        public static readonly string CmdEditConstraint = "EditConstraint";
        public static readonly string CmdEditIndex = "EditIndex";
        public static readonly string CmdInsertColumn = "InsertColumn";
        public static readonly string CmdMoveDownColumn = "MoveDownColumn";
        public static readonly string CmdMoveUpColumn = "MoveUpColumn";
        public static readonly string CmdNewCheckConstraint = "NewCheckConstraint";
        public static readonly string CmdNewColumn = "NewColumn";
        public static readonly string CmdNewForeignKey = "NewForeignKey";
        public static readonly string CmdNewIndex = "NewIndex";
        public static readonly string CmdNewPrimaryKey = "NewPrimaryKey";
        public static readonly string CmdNewUniqueKey = "NewUniqueKey";
        public static readonly string CmdRemoveRelation = "RemoveRelation";
        public static readonly string CmdRemoveTable = "RemoveTable";
        public static readonly string CmdSelectAllColumns = "SelectAllColumns";
        /// <summary>
        /// The stored text is "UnselectAllColumns" with a lowercase s. A case-sensitive lookup
        /// built from the field name would not find it.
        /// </summary>
        public static readonly string CmdUnSelectAllColumns = "UnselectAllColumns";

        // Debug
        public static readonly string CmdDebug = "Debug";
        /// <summary>
        /// Debug command values drop the field names' "Debug" prefix: CmdDebugRun is "Run",
        /// CmdDebugStop is "Stop" and CmdDebugCallStack is "CallStack". CmdRunToCursor and
        /// CmdAddWatch never had the prefix.
        /// </summary>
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

        // SQL Editor
        public static readonly string CmdDesignSql = "Design";
        public static readonly string CmdExecuteCurrent = "ExecuteCurrent";
        public static readonly string CmdExecuteSelection = "ExecuteSelection";
        public static readonly string CmdGotoDeclaration = "GotoDeclaration";
        public static readonly string CmdGotoDefinition = "GotoDefinition";
        public static readonly string CmdInsertSql = "InsertSql";
        public static readonly string CmdSurroundWith = "SurroundWith";
        public static readonly string CmdSyncDocOutline = "SyncDocOutline";
        public static readonly string CmdToggleDefinition = "ToggleDefinition";

        // StoredCode Editor
        public static readonly string CmdFontSize = "FontSize";
        public static readonly string CmdHome = "Home";
        public static readonly string CmdNavigateBack = "NavigateBack";
        public static readonly string CmdNavigateForward = "NavigateForward";
        public static readonly string CmdNewWindow = "NewWindow";
        public static readonly string CmdRefreshBrowser = "RefreshBrowser";
        /// <summary>
        /// The stored text is "ShowWebBrower", exactly as written here. Any lookup of this command
        /// must use that text, which differs from the field name.
        /// </summary>
        public static readonly string CmdShowWebBrowser = "ShowWebBrower";
        public static readonly string CmdStopBrowser = "StopBrowser";
        public static readonly string CmdUrl = "Url";
        public static readonly string CmdWebSearch = "WebSearch";

        // File menu
        public static readonly string CmdFileNewFile = "New";
        /// <summary>
        /// The file commands drop the word "File": CmdFileNewFile is "New", CmdOpenFile is "Open"
        /// and CmdSaveFile is "Save". "Save" is a prefix of "SaveAs" and "SaveAll".
        /// </summary>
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

        // Edit menu
        public static readonly string CmdCut = "Cut";
        public static readonly string CmdCopy = "Copy";
        public static readonly string CmdPaste = "Paste";
        /// <summary>
        /// "Delete" is a prefix of "DeleteRow", "DeleteColumn", "DeleteIndex" and other values in
        /// this class, so only an exact match selects it.
        /// </summary>
        public static readonly string CmdDelete = "Delete";
        public static readonly string CmdUndo = "Undo";
        public static readonly string CmdRedo = "Redo";
        public static readonly string CmdSelectAll = "SelectAll";

        // Edit/Find and Replace menu
        public static readonly string CmdEditFind = "Find";
        public static readonly string CmdEditFindNext = "FindNext";
        public static readonly string CmdEditFindPrevious = "FindPrevious";
        public static readonly string CmdEditIncSearch = "IncSearch";
        public static readonly string CmdEditIncSearchFromBegin = "IncSearchFromBegin";
        /// <summary>
        /// The words are in the opposite order to the field name. All three incremental-search
        /// values share the prefix "IncSearch".
        /// </summary>
        public static readonly string CmdEditReverseIncSearch = "IncSearchReverse";
        public static readonly string CmdEditReplace = "Replace";
        public static readonly string CmdFindInFiles = "FindInFiles";
        public static readonly string CmdReplaceInFiles = "ReplaceInFiles";

        // Edit/Advanced menu
        public static readonly string CmdEditGoto = "Goto";
        public static readonly string CmdEditMakeUpper = "MakeUpper";
        public static readonly string CmdEditMakeLower = "MakeLower";
        public static readonly string CmdEditViewSpaces = "ViewSpaces";
        public static readonly string CmdEditWordWrap = "WordWrap";
        public static readonly string CmdEditCommentCode = "CommentCode";
        public static readonly string CmdEditUncommentCode = "UncommentCode";
        /// <summary>
        /// The values spell the words out as "DecreaseIndent" and "IncreaseIndent".
        /// CmdEditWordWrap, above, equals OptionWordWrap.
        /// </summary>
        public static readonly string CmdEditDecIndent = "DecreaseIndent";
        public static readonly string CmdEditIncIndent = "IncreaseIndent";

        // Edit/Bookmarks menu
        public static readonly string CmdEditToggleBookmark = "ToggleBookmark";
        public static readonly string CmdEditPrevBookmark = "PrevBookmark";
        public static readonly string CmdEditNextBookmark = "NextBookmark";
        public static readonly string CmdEditClearBookmarks = "ClearBookmarks";

        // Edit/Outlining menu
        public static readonly string CmdEditToggleExpansion = "ToggleExpansion";
        public static readonly string CmdEditToggleAllOutlining = "ToggleAllOutlining";
        public static readonly string CmdEditStopOutlining = "StopOutlining";
        public static readonly string CmdEditStartOutlining = "StartOutlining";

        // Edit/CodeCompletion menu
        public static readonly string CmdEditInsertTemplate = "InsertTemplate";
        public static readonly string CmdEditListMembers = "ListMembers";
        public static readonly string CmdEditParameterInfo = "ParameterInfo";
        public static readonly string CmdEditQuickInfo = "QuickInfo";
        public static readonly string CmdEditCompleteWord = "CompleteWord";

        // View menu
        public static readonly string CmdFreezeView = "PinDocument";
        /// <summary>
        /// Most View commands drop "View": CmdViewStartPage is "StartPage", CmdViewOutput is
        /// "Output" (equal to the Output key) and CmdViewCodeTemplates is "CodeTemplates" (equal to
        /// CodeTemplates and ContextCodeTemplates). CmdFreezeView is "PinDocument".
        /// </summary>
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

        // Database menu
        public static readonly string CmdNewConnection = "NewConnection";
        /// <summary>
        /// CmdDatabaseFind, below, is "FindObjects", which FindObjectOperationName ("FindObject")
        /// is a prefix of. CmdDatabaseDdl is "GenerateDDL".
        /// </summary>
        public static readonly string CmdNewObject = "NewObject";
        public static readonly string CmdDatabaseSecurity = "Security";
        public static readonly string CmdDatabaseSessions = "Sessions";
        public static readonly string CmdDatabaseExport = "Export";
        public static readonly string CmdDatabaseImport = "Import";
        public static readonly string CmdDatabaseDdl = "GenerateDDL";
        public static readonly string CmdDatabaseFind = "FindObjects";

        // Project menu
        public static readonly string CmdProjectBar = "ProjectMenuCmd";
        /// <summary>
        /// "Deploy" is a prefix of "DeployOrder". The cancel commands put "Cancel" first
        /// ("CancelDeploy", "CancelCompile").
        /// </summary>
        public static readonly string CmdProjectDeploy = "Deploy";
        public static readonly string CmdProjectDeployOrder = "DeployOrder";
        public static readonly string CmdProjectCompile = "ProjectCompile";
        public static readonly string CmdProjectCompileDebug = "ProjectCompileDebug";
        public static readonly string CmdProjectAddConnection = "AddConnection";
        public static readonly string CmdProjectAddNewFile = "AddNewFile";
        public static readonly string CmdProjectAddExFile = "AddExFile";
        public static readonly string CmdProjectAddFolder = "AddFolder";
        public static readonly string CmdProjectExclude = "Exclude";
        public static readonly string CmdProjectCancelDeploy = "CancelDeploy";
        public static readonly string CmdProjectCancelCompile = "CancelCompile";
        public static readonly string CmdProjectExportToScript = "ExportToScript";

        // Tools menu
        public static readonly string CmdToolsResetToolbars = "ResetToolbars";
        public static readonly string CmdToolsOptions = "Options";

        // Window menu
        public static readonly string CmdWindowCloseDocumentWindow = "CloseDocumentWindow";
        /// <summary>
        /// "AutoHide" is a prefix of "AutoHideAll". CmdWindowWindows is "Windows", which differs
        /// from FolderKeyWindows only by that key's trailing backslash.
        /// </summary>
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

        // Help menu
        public static readonly string CmdHelpShowContents = "ShowContents";
        /// <summary>
        /// The Help command values drop "Help", apart from CmdHelpDymanicHelp, whose text is
        /// "DynamicHelp". The field name and the value must each be used exactly as written.
        /// </summary>
        public static readonly string CmdHelpShowIndex = "ShowIndex";
        public static readonly string CmdHelpShowSearch = "ShowSearch";
        public static readonly string CmdHelpShowIndexResults = "ShowIndexResults";
        public static readonly string CmdHelpShowSearchResults = "ShowSearchResults";
        public static readonly string CmdHelpPrevTopic = "PrevTopic";
        public static readonly string CmdHelpNextTopic = "NextTopic";
        public static readonly string CmdHelpSyncContents = "SyncContents";
        public static readonly string CmdHelpFeedback = "Feedback";
        public static readonly string CmdHelpAbout = "About";
        public static readonly string CmdHelpDymanicHelp = "DynamicHelp";
        #endregion
               
        #region Command words
        /// <summary>
        /// The standard empty-page URI, which a browser control shows without loading anything.
        /// </summary>
        public static readonly string BlankTopic = "about:blank";
        public static readonly string FakeNodeName = "FakeNode";
        public static readonly string BackupWizard_NameText = "Database Export Wizard";
        public static readonly string RestoreWizard_NameText = "Database Import Wizard";
        /// <summary>
        /// Static field initializers run in the order they are written, so BackupWizard_NameText is
        /// already set when this line runs. If this field were moved above it, it would read null.
        /// </summary>
        public static readonly string ExportWizard_NameText = ConfigRes.BackupWizard_NameText;
        public static readonly string ImportWizard_NameText = ConfigRes.RestoreWizard_NameText;
        #endregion

        #region DataFormats
        /// <summary>
        /// Custom data format names. A reader finds data only under the exact name it was stored
        /// under, so each value must be the same on both sides. ObjectItemFormat's text is
        /// "CF_OBJECTI_TEM", exactly as written.
        /// </summary>
        public static readonly string MetaDataObjectFormat = "CF_META_DATA_OBJECT";
        public static readonly string DataConnectionFormat = "CF_META_DATA_CONNECTION";
        public static readonly string CodeTemplateFormat = "CF_CODE_TEMPLATE";
        public static readonly string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";
        public static readonly string ObjectItemFormat = "CF_OBJECTI_TEM";
        #endregion

        #region Smart SQLs
        /// <summary>
        /// A composite format string: string.Format(DefaultAlias, 3) gives "Expr3", and a null
        /// argument gives "Expr". Calling string.Format with no argument throws FormatException,
        /// because {0} has nothing to fill it.
        /// </summary>
        public static readonly string DefaultAlias = "Expr{0}";
        /// <summary>
        /// string.Format(SelectAllFrom, "DEPT") gives "SELECT * FROM DEPT". The argument is
        /// inserted as it is, so any quoting or schema prefix must already be in it: "HR.DEPT"
        /// gives "SELECT * FROM HR.DEPT".
        /// </summary>
        public static readonly string SelectAllFrom = "SELECT * FROM {0}";
        #endregion
    }
}
