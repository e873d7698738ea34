/*
 * Holds the help keyword strings for the tool's windows, forms, option pages and wizard pages as
 * static fields, so callers can pass a fixed key instead of a literal. Except for TopicNotFound,
 * every key is built by appending a suffix to the shared Prefix, giving "JallaRel.DbTools."
 * followed by the suffix. Each value depends only on the constant Prefix, so declaration order
 * does not change any key.
 */
namespace JallaRel.DbTools
{
	public class CommonHelpKeywords
	{
		/// <summary>
		/// Being const and protected, Prefix is folded into each concatenation and is also visible
		/// to derived classes. Changing it changes every key below except TopicNotFound.
		/// </summary>
		protected const string Prefix = "JallaRel.DbTools.";

		/// <summary>
		/// Does not use Prefix, so it stays "JallaRel.TopicNotFound" whatever the prefix is.
		/// </summary>
		public static readonly string TopicNotFound = "JallaRel.TopicNotFound";

		/// <summary>
		/// Gives "JallaRel.DbTools.Explorer"; the fields below follow the same Prefix plus suffix
		/// form.
		/// </summary>
		public static readonly string Explorer = Prefix + "Explorer";
		public static readonly string FindObjects = Prefix + "FindObjects";
		public static readonly string DataWindow = Prefix + "DataWindow";
		
		/// <summary>
		/// Option page keys follow the pattern "Options.&lt;area&gt;.&lt;page&gt;", for example
		/// Prefix + "Options.Environment" gives "JallaRel.DbTools.Options.Environment".
		/// </summary>
		public static readonly string OptionsEnvironment = Prefix + "Options.Environment";
		public static readonly string OptionsEnvironmentHelp = Prefix + "Options.Environment.Help";
		public static readonly string OptionsEnvironmentKeyboard = Prefix + "Options.Environment.Keyboard";
		/// <summary>
		/// The field name drops "Environment", but the key keeps it:
		/// "JallaRel.DbTools.Options.Environment.Projects".
		/// </summary>
		public static readonly string OptionsProjects = Prefix + "Options.Environment.Projects";
		/// <summary>
		/// The field ends in Browser but the key ends in WebBrowser, giving
		/// "JallaRel.DbTools.Options.Environment.WebBrowser".
		/// </summary>
		public static readonly string OptionsEnvironmentBrowser = Prefix + "Options.Environment.WebBrowser";
		/// <summary>
		/// Keys under the DbExplorer, Debugging, DataEditor and TextEditor areas all follow the
		/// same "Options.&lt;area&gt;.&lt;page&gt;" form.
		/// </summary>
		public static readonly string OptionsDbExplorerGeneral = Prefix + "Options.DbExplorer.General";
		public static readonly string OptionsDebuggingGeneral = Prefix + "Options.Debugging.General";		
		public static readonly string OptionsDataEditorGeneral = Prefix + "Options.DataEditor.General";
		public static readonly string OptionsDataEditorColors = Prefix + "Options.DataEditor.Colors";
		public static readonly string OptionsDataEditorPrint = Prefix + "Options.DataEditor.Print";
		public static readonly string OptionsTextEditorGeneral = Prefix + "Options.TextEditor.General";
		public static readonly string OptionsTextEditorCompletion = Prefix + "Options.TextEditor.Completion";
		public static readonly string OptionsTextEditorFontColors = Prefix + "Options.TextEditor.FontColors";
		public static readonly string OptionsTextEditorFormatting = Prefix + "Options.TextEditor.Formatting";
		public static readonly string OptionsTextEditorTabs = Prefix + "Options.TextEditor.Tabs";

		/// <summary>
		/// Keys for editors, views and tool windows, each simply Prefix plus the field name, for
		/// example "JallaRel.DbTools.SqlEditor".
		/// </summary>
		public static readonly string SavePrompt = Prefix + "SavePrompt";
		public static readonly string DataView = Prefix + "DataView";
		public static readonly string StringsEditor = Prefix + "StringsEditor";
		public static readonly string SqlHistory = Prefix + "SqlHistory";
		public static readonly string SqlEditor = Prefix + "SqlEditor";
		public static readonly string TextEditor = Prefix + "TextEditor";
		public static readonly string XmlEditor = Prefix + "XmlEditor";
		public static readonly string QueryDiagram = Prefix + "QueryDiagram";
		/// <summary>
		/// Each query editor tab has its own key, so each tab can map to a separate topic.
		/// </summary>
		public static readonly string QueryEditorSelectionTab = Prefix + "QueryEditorSelectionTab";
		public static readonly string QueryEditorJoinsTab = Prefix + "QueryEditorJoinsTab";
		public static readonly string QueryEditorWhereTab = Prefix + "QueryEditorWhereTab";
		public static readonly string QueryEditorGroupByTab = Prefix + "QueryEditorGroupByTab";
		public static readonly string QueryEditorHavingTab = Prefix + "QueryEditorHavingTab";
		public static readonly string QueryEditorOrderByTab = Prefix + "QueryEditorOrderByTab";
		public static readonly string ErrorList = Prefix + "ErrorList";
		public static readonly string Output = Prefix + "Output";
		public static readonly string Properties = Prefix + "Properties";
		public static readonly string WindowList = Prefix + "WindowList";
		public static readonly string PlanTool = Prefix + "PlanTool";
		
		/// <summary>
		/// Export wizard page keys, continued below after the formatting wizard pages.
		/// </summary>
		public static readonly string ExportFileFormatPage = Prefix + "ExportFileFormatPage";
		public static readonly string ExportColumnsPage = Prefix + "ExportColumnsPage";		
		public static readonly string ExportColumnsFormatStringsPage = Prefix + "ExportColumnsFormatStringsPage";
		/// <summary>
		/// SQL formatting wizard pages.
		/// </summary>
		public static readonly string ChooseSourcePage = Prefix + "ChooseSourcePage";
		public static readonly string ChooseFilesPage = Prefix + "ChooseFilesPage";
		public static readonly string ChooseDirectoriesPage = Prefix + "ChooseDirectoriesPage";
		public static readonly string FormatterProgressPage = Prefix + "FormatterProgressPage";
		/// <summary>
		/// More export wizard page keys, one per output format options page, for example
		/// "JallaRel.DbTools.ExportXlsOptionsPage".
		/// </summary>
		public static readonly string ExportDataFormatPage = Prefix + "ExportDataFormatPage";
		public static readonly string ExportHtmlOptionsPage = Prefix + "ExportHtmlOptionsPage";		
		public static readonly string ExportXmlOptionsPage = Prefix + "ExportXmlOptionsPage";		
		public static readonly string ExportTxtOptionsPage = Prefix + "ExportTxtOptionsPage";		
		public static readonly string ExportXlsOptionsPage = Prefix + "ExportXlsOptionsPage";
		public static readonly string ExportRangePage = Prefix + "ExportRangePage";
		public static readonly string ExportProgressPage = Prefix + "ExportProgressPage";
		public static readonly string ExportFinishPage = Prefix + "ExportFinishPage";

		/// <summary>
		/// DDL generation wizard pages, ending in a progress page as the other wizards do.
		/// </summary>
		public static readonly string DdlDocumentPage = Prefix + "DdlDocumentPage";
		public static readonly string DdlObjectPage = Prefix + "DdlObjectPage";
		public static readonly string DdlProgressPage = Prefix + "DdlProgressPage";

		/// <summary>
		/// Schema export (backup) and import (restore) wizard pages.
		/// </summary>
		public static readonly string BackupConnectionPage = Prefix + "BackupConnectionPage";
		public static readonly string BackupModePage = Prefix + "BackupModePage";
		public static readonly string BackupObjectPage = Prefix + "BackupObjectPage";
		public static readonly string BackupDataPage = Prefix + "BackupDataPage";
		public static readonly string BackupProgressPage = Prefix + "BackupProgressPage";
		public static readonly string BackupFinishPage = Prefix + "BackupFinishPage";
		public static readonly string RestoreFilePage = Prefix + "RestoreFilePage";
		public static readonly string RestoreProgressPage = Prefix + "RestoreProgressPage";
		public static readonly string RestoreFinishPage = Prefix + "RestoreFinishPage";

		/// <summary>
		/// Two separate keys for the LOB viewer, one for the tool window and one for the form.
		/// </summary>
		public static readonly string LobViewToolWindow = Prefix + "LobViewToolWindow";
		public static readonly string LobViewForm = Prefix + "LobViewForm";
		public static readonly string FindReplaceForm = Prefix + "FindReplaceForm";
		public static readonly string FindTextResults = Prefix + "FindTextResults";
		public static readonly string FindObjectResults = Prefix + "FindObjectResults";

		/// <summary>
		/// Keys for the duplicate object and duplicate DDL forms.
		/// </summary>
		public static readonly string DuplicateObjectForm = Prefix + "DuplicateObjectForm";
		public static readonly string DuplicateDdlForm = Prefix + "DuplicateDdlForm";

		/// <summary>
		/// Field names end in ToolWindow, but the keys do not, for example
		/// "JallaRel.DbTools.CallStack".
		/// </summary>
		public static readonly string CallStackToolWindow = Prefix + "CallStack";
		/// <summary>
		/// Like CallStackToolWindow, this gives "JallaRel.DbTools.Breakpoints" without the
		/// ToolWindow suffix.
		/// </summary>
		public static readonly string BreakpointsToolWindow = Prefix + "Breakpoints";
		public static readonly string WatchesToolWindow = Prefix + "Watches";
		/// <summary>
		/// This field name has no ToolWindow suffix, so its key matches the name:
		/// "JallaRel.DbTools.SaveReadOnly".
		/// </summary>
		public static readonly string SaveReadOnly = Prefix + "SaveReadOnly";

		/// <summary>
		/// Keys for project handling windows and forms, each Prefix plus the field name.
		/// </summary>
		public static readonly string ProjectExplorer = Prefix + "ProjectExplorer";
		public static readonly string ObjectView = Prefix + "ObjectView";

		public static readonly string DeployOrderForm = Prefix + "DeployOrderForm";
		public static readonly string ProjectConnectionForm = Prefix + "ProjectConnectionForm";
		public static readonly string DocumentOutline = Prefix + "DocumentOutline";
		public static readonly string CodeTemplates = Prefix + "CodeTemplates";

		public static readonly string AddNewFileForm = Prefix + "AddNewFileForm";
		public static readonly string SaveNewProjectForm = Prefix + "SaveNewProjectForm";
		public static readonly string EditDebug = Prefix + "EditDebug";

		/// <summary>
		/// Project creation wizard pages, ending in an objects page after the progress page.
		/// </summary>
		public static readonly string ProjectImportPage = Prefix + "ProjectImportPage";
		public static readonly string ProjectNamePage = Prefix + "ProjectNamePage";
		public static readonly string ProjectOptionsPage = Prefix + "ProjectOptionsPage";
		public static readonly string ProjectProgressPage = Prefix + "ProjectProgressPage";
		public static readonly string ProjectObjectsPage = Prefix + "ProjectObjectsPage";
		/// <summary>
		/// Configuration forms whose keys match their field names.
		/// </summary>
		public static readonly string ProjectNewConfigurationForm = Prefix + "ProjectNewConfigurationForm";
		public static readonly string ProjectConfigurationManager = Prefix + "ProjectConfigurationManager";
		public static readonly string SummaryWindow = Prefix + "SummaryWindow";
		/// <summary>
		/// Option page keys declared after the others, in the same
		/// "Options.&lt;area&gt;.&lt;page&gt;" form, for example
		/// "JallaRel.DbTools.Options.Environment.Output".
		/// </summary>
		public static readonly string OptionsEnvironmentOutput = Prefix + "Options.Environment.Output";
		public static readonly string OptionsTextEditorAdvanced = Prefix + "Options.TextEditor.Advanced";
		public static readonly string OptionsDataEditorFormat = Prefix + "Options.DataEditor.Format";
		/// <summary>
		/// Like OptionsEnvironment, this key has an area but no page part:
		/// "JallaRel.DbTools.Options.SchemaComparer".
		/// </summary>
		public static readonly string OptionsSchemaComparer = Prefix + "Options.SchemaComparer";
	}
}
