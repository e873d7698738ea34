// Written from their callers (the option pages, the database explorer, the message window and the provider
// list): each text is read from OptionTexts.resx by its name. Names the code hides (ResourceStrings.a0 ...,
// OptionLabelTexts.bb ..., DialogTexts of the LOB dialog) are not here: the files or lines that read them stay out.
internal static class OptionTexts
{
	private static readonly System.Resources.ResourceManager resources =
		new System.Resources.ResourceManager("OptionTexts", typeof(OptionTexts).Assembly);

	internal static string Get(string name)
	{
		return resources.GetString(name, JallaRel.DbTools.ServiceManager.CultureInfo);
	}
}

internal static class ResourceStrings
{
	public static string ErrorListWindow { get { return OptionTexts.Get(nameof(ErrorListWindow)); } }
	public static string CodeTemplatesWindowCaption() { return OptionTexts.Get(nameof(CodeTemplatesWindowCaption)); }
	public static string FolderBrowserDescription() { return OptionTexts.Get(nameof(FolderBrowserDescription)); }
	public static string NoDatabaseProviderFound() { return OptionTexts.Get(nameof(NoDatabaseProviderFound)); }
	public static string PlainText() { return OptionTexts.Get(nameof(PlainText)); }
	public static string ResetConfirmation() { return OptionTexts.Get(nameof(ResetConfirmation)); }
	public static string TabSizeOutOfRange() { return OptionTexts.Get(nameof(TabSizeOutOfRange)); }
}

internal static class DialogTexts
{
	public static string AddConnectionHint { get { return OptionTexts.Get(nameof(AddConnectionHint)); } }
	public static string CancelCaption { get { return OptionTexts.Get(nameof(CancelCaption)); } }
	public static string CancelHint { get { return OptionTexts.Get(nameof(CancelHint)); } }
	public static string FilterCaption { get { return OptionTexts.Get(nameof(FilterCaption)); } }
	public static string FilterHint { get { return OptionTexts.Get(nameof(FilterHint)); } }
	public static string NavigateBackCaption { get { return OptionTexts.Get(nameof(NavigateBackCaption)); } }
	public static string NavigateBackHint { get { return OptionTexts.Get(nameof(NavigateBackHint)); } }
	public static string NavigateForwardCaption { get { return OptionTexts.Get(nameof(NavigateForwardCaption)); } }
	public static string NavigateForwardHint { get { return OptionTexts.Get(nameof(NavigateForwardHint)); } }
	public static string RefreshCaption { get { return OptionTexts.Get(nameof(RefreshCaption)); } }
	public static string RefreshHint { get { return OptionTexts.Get(nameof(RefreshHint)); } }
	public static string ToolbarCaption { get { return OptionTexts.Get(nameof(ToolbarCaption)); } }
}

internal static class OptionLabelTexts
{
	public static string AfterFirstCharacterTyped() { return OptionTexts.Get(nameof(AfterFirstCharacterTyped)); }
	public static string AssignShortcutText() { return OptionTexts.Get(nameof(AssignShortcutText)); }
	public static string AssignedText() { return OptionTexts.Get(nameof(AssignedText)); }
	public static string AutoListMembers() { return OptionTexts.Get(nameof(AutoListMembers)); }
	public static string Background() { return OptionTexts.Get(nameof(Background)); }
	public static string BlockIndent() { return OptionTexts.Get(nameof(BlockIndent)); }
	public static string Bold() { return OptionTexts.Get(nameof(Bold)); }
	public static string BracketMatching() { return OptionTexts.Get(nameof(BracketMatching)); }
	public static string BreakLineAfterInsert() { return OptionTexts.Get(nameof(BreakLineAfterInsert)); }
	public static string CollapseOnOpen() { return OptionTexts.Get(nameof(CollapseOnOpen)); }
	public static string CollapseRegionsOnOpen() { return OptionTexts.Get(nameof(CollapseRegionsOnOpen)); }
	public static string CommandSearchText() { return OptionTexts.Get(nameof(CommandSearchText)); }
	public static string CompletionSettings() { return OptionTexts.Get(nameof(CompletionSettings)); }
	public static string ContextText() { return OptionTexts.Get(nameof(ContextText)); }
	public static string ConvertTabs() { return OptionTexts.Get(nameof(ConvertTabs)); }
	public static string DefaultAction() { return OptionTexts.Get(nameof(DefaultAction)); }
	public static string Defaults() { return OptionTexts.Get(nameof(Defaults)); }
	public static string Display() { return OptionTexts.Get(nameof(Display)); }
	public static string DisplayItems() { return OptionTexts.Get(nameof(DisplayItems)); }
	public static string ExplorerSettings() { return OptionTexts.Get(nameof(ExplorerSettings)); }
	public static string FontName() { return OptionTexts.Get(nameof(FontName)); }
	public static string FontSample() { return OptionTexts.Get(nameof(FontSample)); }
	public static string FontSize() { return OptionTexts.Get(nameof(FontSize)); }
	public static string ForeColor() { return OptionTexts.Get(nameof(ForeColor)); }
	public static string HighlightSelects() { return OptionTexts.Get(nameof(HighlightSelects)); }
	public static string HorizontalScrollBars() { return OptionTexts.Get(nameof(HorizontalScrollBars)); }
	public static string Indent() { return OptionTexts.Get(nameof(Indent)); }
	public static string IndicatorMargin() { return OptionTexts.Get(nameof(IndicatorMargin)); }
	public static string InsertOptions() { return OptionTexts.Get(nameof(InsertOptions)); }
	public static string Italic() { return OptionTexts.Get(nameof(Italic)); }
	public static string KeepTabs() { return OptionTexts.Get(nameof(KeepTabs)); }
	public static string LineNumbers() { return OptionTexts.Get(nameof(LineNumbers)); }
	public static string LoadDatabaseCompletionLists() { return OptionTexts.Get(nameof(LoadDatabaseCompletionLists)); }
	public static string LocationText() { return OptionTexts.Get(nameof(LocationText)); }
	public static string NoneIndent() { return OptionTexts.Get(nameof(NoneIndent)); }
	public static string Outlining() { return OptionTexts.Get(nameof(Outlining)); }
	public static string ParameterInformation() { return OptionTexts.Get(nameof(ParameterInformation)); }
	public static string ProcedureFunction() { return OptionTexts.Get(nameof(ProcedureFunction)); }
	public static string ProcedureFunctionExecute() { return OptionTexts.Get(nameof(ProcedureFunctionExecute)); }
	public static string ProcedureFunctionOpenObjectEditor() { return OptionTexts.Get(nameof(ProcedureFunctionOpenObjectEditor)); }
	public static string QuickInfo() { return OptionTexts.Get(nameof(QuickInfo)); }
	public static string RemoveText() { return OptionTexts.Get(nameof(RemoveText)); }
	public static string ResetAllText() { return OptionTexts.Get(nameof(ResetAllText)); }
	public static string SampleText() { return OptionTexts.Get(nameof(SampleText)); }
	public static string SchemeText() { return OptionTexts.Get(nameof(SchemeText)); }
	public static string SelectPathText() { return OptionTexts.Get(nameof(SelectPathText)); }
	public static string SettingsText() { return OptionTexts.Get(nameof(SettingsText)); }
	public static string ShortcutText() { return OptionTexts.Get(nameof(ShortcutText)); }
	public static string ShowColumnDetails() { return OptionTexts.Get(nameof(ShowColumnDetails)); }
	public static string SmartIndent() { return OptionTexts.Get(nameof(SmartIndent)); }
	public static string SortColumns() { return OptionTexts.Get(nameof(SortColumns)); }
	public static string SpaceCommit() { return OptionTexts.Get(nameof(SpaceCommit)); }
	public static string StatementCompletion() { return OptionTexts.Get(nameof(StatementCompletion)); }
	public static string Syntaxes() { return OptionTexts.Get(nameof(Syntaxes)); }
	public static string TabSize() { return OptionTexts.Get(nameof(TabSize)); }
	public static string TableView() { return OptionTexts.Get(nameof(TableView)); }
	public static string TableViewOpenObjectEditor() { return OptionTexts.Get(nameof(TableViewOpenObjectEditor)); }
	public static string TableViewRetrieveData() { return OptionTexts.Get(nameof(TableViewRetrieveData)); }
	public static string Tabs() { return OptionTexts.Get(nameof(Tabs)); }
	public static string TextSettings() { return OptionTexts.Get(nameof(TextSettings)); }
	public static string UsedByText() { return OptionTexts.Get(nameof(UsedByText)); }
	public static string VerticalScrollBars() { return OptionTexts.Get(nameof(VerticalScrollBars)); }
	public static string VirtualWhitespace() { return OptionTexts.Get(nameof(VirtualWhitespace)); }
}

// The captions of 028's option pages (Environment, Data Editor, Code Formatting, Generate DDL), which 009 builds.
internal static class FormattingLabels
{
	public static string DateFormatSettings() { return OptionTexts.Get(nameof(DateFormatSettings)); }
	public static string EditFormat() { return OptionTexts.Get(nameof(EditFormat)); }
	public static string EnvGeneralOptions_chkPinDocumentsByDefault() { return OptionTexts.Get(nameof(EnvGeneralOptions_chkPinDocumentsByDefault)); }
	public static string EnvGeneralOptions_chkPinDocumentsDbSourceObject() { return OptionTexts.Get(nameof(EnvGeneralOptions_chkPinDocumentsDbSourceObject)); }
	public static string EnvGeneralOptions_chkStopOnError() { return OptionTexts.Get(nameof(EnvGeneralOptions_chkStopOnError)); }
	public static string EnvGeneralOptions_label6() { return OptionTexts.Get(nameof(EnvGeneralOptions_label6)); }
	public static string GeneralSettings() { return OptionTexts.Get(nameof(GeneralSettings)); }
	public static string IdentifierCaseText() { return OptionTexts.Get(nameof(IdentifierCaseText)); }
	public static string KeywordCaseText() { return OptionTexts.Get(nameof(KeywordCaseText)); }
	public static string PredefinedFormats() { return OptionTexts.Get(nameof(PredefinedFormats)); }
	public static string PrintAutoWidth() { return OptionTexts.Get(nameof(PrintAutoWidth)); }
	public static string PrintCardCaptions() { return OptionTexts.Get(nameof(PrintCardCaptions)); }
	public static string PrintCardsSection() { return OptionTexts.Get(nameof(PrintCardsSection)); }
	public static string PrintEmptyFields() { return OptionTexts.Get(nameof(PrintEmptyFields)); }
	public static string PrintFooter() { return OptionTexts.Get(nameof(PrintFooter)); }
	public static string PrintGridSection() { return OptionTexts.Get(nameof(PrintGridSection)); }
	public static string PrintHeader() { return OptionTexts.Get(nameof(PrintHeader)); }
	public static string PrintHorizontalLines() { return OptionTexts.Get(nameof(PrintHorizontalLines)); }
	public static string PrintLinesSection() { return OptionTexts.Get(nameof(PrintLinesSection)); }
	public static string PrintSelectedCards() { return OptionTexts.Get(nameof(PrintSelectedCards)); }
	public static string PrintVerticalLines() { return OptionTexts.Get(nameof(PrintVerticalLines)); }
	public static string SettingsText() { return OptionTexts.Get(nameof(SettingsText)); }
	public static string SmartFormattingText() { return OptionTexts.Get(nameof(SmartFormattingText)); }
	public static string SmartIdentifiersText() { return OptionTexts.Get(nameof(SmartIdentifiersText)); }
	public static string SmartKeywordsText() { return OptionTexts.Get(nameof(SmartKeywordsText)); }
	public static string TestInput() { return OptionTexts.Get(nameof(TestInput)); }
	public static string ButtonCancel() { return OptionTexts.Get(nameof(ButtonCancel)); }
	public static string ButtonOk() { return OptionTexts.Get(nameof(ButtonOk)); }
	public static string SetNewValueCaption() { return OptionTexts.Get(nameof(SetNewValueCaption)); }
}

internal static class ButtonCaptions
{
	public static string ShortDateFormat() { return OptionTexts.Get(nameof(ShortDateFormat)); }
	public static string StartDebugMessageFormat() { return OptionTexts.Get(nameof(StartDebugMessageFormat)); }
	public static string DebugPaneText() { return OptionTexts.Get(nameof(DebugPaneText)); }
	public static string LongDateFormat() { return OptionTexts.Get(nameof(LongDateFormat)); }
	public static string ShortTimeFormat() { return OptionTexts.Get(nameof(ShortTimeFormat)); }
	public static string LongTimeFormat() { return OptionTexts.Get(nameof(LongTimeFormat)); }
	public static string FullDateShortTimeFormat() { return OptionTexts.Get(nameof(FullDateShortTimeFormat)); }
	public static string FullDateLongTimeFormat() { return OptionTexts.Get(nameof(FullDateLongTimeFormat)); }
	public static string GeneralDateShortTimeFormat() { return OptionTexts.Get(nameof(GeneralDateShortTimeFormat)); }
	public static string GeneralDateLongTimeFormat() { return OptionTexts.Get(nameof(GeneralDateLongTimeFormat)); }
	public static string MonthDayFormat() { return OptionTexts.Get(nameof(MonthDayFormat)); }
	public static string Rfc1123Format() { return OptionTexts.Get(nameof(Rfc1123Format)); }
	public static string SortableFormat() { return OptionTexts.Get(nameof(SortableFormat)); }
	public static string UniversalSortableFormat() { return OptionTexts.Get(nameof(UniversalSortableFormat)); }
	public static string YearMonthFormat() { return OptionTexts.Get(nameof(YearMonthFormat)); }
	public static string General() { return OptionTexts.Get(nameof(General)); }
	public static string TablesViews() { return OptionTexts.Get(nameof(TablesViews)); }
	public static string Partitioning() { return OptionTexts.Get(nameof(Partitioning)); }
	public static string Users() { return OptionTexts.Get(nameof(Users)); }
	public static string Global() { return OptionTexts.Get(nameof(Global)); }
	public static string Data() { return OptionTexts.Get(nameof(Data)); }
	// The Visual Studio package's connection service (028's ConnectionManager): no text of these stands in the tree,
	// they are written from their names.
	public static string CnnBar_TitleConnection { get { return OptionTexts.Get(nameof(CnnBar_TitleConnection)); } }
	public static string Cmd_PinToSchema { get { return OptionTexts.Get(nameof(Cmd_PinToSchema)); } }
	public static string Cmd_UnpinSchema { get { return OptionTexts.Get(nameof(Cmd_UnpinSchema)); } }
	public static string Cmd_BeginTransaction_Label { get { return OptionTexts.Get(nameof(Cmd_BeginTransaction_Label)); } }
	public static string Cmd_BeginTransaction_ToolTip { get { return OptionTexts.Get(nameof(Cmd_BeginTransaction_ToolTip)); } }
	public static string Cmd_CommitTransaction_Label { get { return OptionTexts.Get(nameof(Cmd_CommitTransaction_Label)); } }
	public static string Cmd_CommitTransaction_ToolTip { get { return OptionTexts.Get(nameof(Cmd_CommitTransaction_ToolTip)); } }
	public static string Cmd_RollbackTransaction_Label { get { return OptionTexts.Get(nameof(Cmd_RollbackTransaction_Label)); } }
	public static string Cmd_RollbackTransaction_ToolTip { get { return OptionTexts.Get(nameof(Cmd_RollbackTransaction_ToolTip)); } }
	public static string Cnn_AddConnectionMenu { get { return OptionTexts.Get(nameof(Cnn_AddConnectionMenu)); } }
	public static string Cnn_TransactionStarted { get { return OptionTexts.Get(nameof(Cnn_TransactionStarted)); } }
	public static string Cnn_TransactionCommitted { get { return OptionTexts.Get(nameof(Cnn_TransactionCommitted)); } }
	public static string Cnn_TransactionRolledBack { get { return OptionTexts.Get(nameof(Cnn_TransactionRolledBack)); } }
	public static string Cnn_TransactionOnClose { get { return OptionTexts.Get(nameof(Cnn_TransactionOnClose)); } }
	public static string Cnn_NoInstalledProviders { get { return OptionTexts.Get(nameof(Cnn_NoInstalledProviders)); } }
	public static string Cnn_MustInstallProvider { get { return OptionTexts.Get(nameof(Cnn_MustInstallProvider)); } }
	public static string Cnn_ConnectionCreated { get { return OptionTexts.Get(nameof(Cnn_ConnectionCreated)); } }
	public static string Cnn_ConnectionNameChanged { get { return OptionTexts.Get(nameof(Cnn_ConnectionNameChanged)); } }
	public static string Cnn_ConnectionModified { get { return OptionTexts.Get(nameof(Cnn_ConnectionModified)); } }
	public static string Cnn_ConnectionRemoved { get { return OptionTexts.Get(nameof(Cnn_ConnectionRemoved)); } }
	// The find-object window and its results (028); the search modes' texts are those of the MySQL module's SR.
	public static string Start() { return OptionTexts.Get(nameof(Start)); }
	public static string Stop() { return OptionTexts.Get(nameof(Stop)); }
	public static string FindOptions() { return OptionTexts.Get(nameof(FindOptions)); }
	public static string LookOptions() { return OptionTexts.Get(nameof(LookOptions)); }
	public static string InvalidWildcards() { return OptionTexts.Get(nameof(InvalidWildcards)); }
	public static string SelectSchema() { return OptionTexts.Get(nameof(SelectSchema)); }
	public static string SelectObject() { return OptionTexts.Get(nameof(SelectObject)); }
	public static string FindInData() { return OptionTexts.Get(nameof(FindInData)); }
	public static string FindInText() { return OptionTexts.Get(nameof(FindInText)); }
	public static string FindByName() { return OptionTexts.Get(nameof(FindByName)); }
	public static string FindObjectResults { get { return OptionTexts.Get(nameof(FindObjectResults)); } }
	public static string DdlObject { get { return OptionTexts.Get(nameof(DdlObject)); } }
	public static string FindObjectResultsObjectMask { get { return OptionTexts.Get(nameof(FindObjectResultsObjectMask)); } }
	public static string DdlContains { get { return OptionTexts.Get(nameof(DdlContains)); } }
	public static string FindObjectResultsDataMask { get { return OptionTexts.Get(nameof(FindObjectResultsDataMask)); } }
	public static string DdlData { get { return OptionTexts.Get(nameof(DdlData)); } }
	public static string FindObjectResultsData { get { return OptionTexts.Get(nameof(FindObjectResultsData)); } }
	public static string FindObjectResultsCount { get { return OptionTexts.Get(nameof(FindObjectResultsCount)); } }
	public static string FindObjectResultsMatchingCount { get { return OptionTexts.Get(nameof(FindObjectResultsMatchingCount)); } }
	public static string FindObjectResultsCanceled { get { return OptionTexts.Get(nameof(FindObjectResultsCanceled)); } }
	public static string FindObjectResultsFullCaption { get { return OptionTexts.Get(nameof(FindObjectResultsFullCaption)); } }
	// The Visual Studio package's command set-up (028's ShellCommandSetup, StoredCodeCommandBar, CommandRegistrar): no text
	// of these stands in the tree, they are written from their names.
	public static string AddConnDesc { get { return OptionTexts.Get(nameof(AddConnDesc)); } }
	public static string AddConnText { get { return OptionTexts.Get(nameof(AddConnText)); } }
	public static string AddExistingFileDesc { get { return OptionTexts.Get(nameof(AddExistingFileDesc)); } }
	public static string AddExistingFileText { get { return OptionTexts.Get(nameof(AddExistingFileText)); } }
	public static string AddFolderDesc { get { return OptionTexts.Get(nameof(AddFolderDesc)); } }
	public static string AddFolderText { get { return OptionTexts.Get(nameof(AddFolderText)); } }
	public static string AddNewFileDesc { get { return OptionTexts.Get(nameof(AddNewFileDesc)); } }
	public static string AddNewFileText { get { return OptionTexts.Get(nameof(AddNewFileText)); } }
	public static string BuilderToolbar() { return OptionTexts.Get(nameof(BuilderToolbar)); }
	public static string CancelDesc { get { return OptionTexts.Get(nameof(CancelDesc)); } }
	public static string CancelText { get { return OptionTexts.Get(nameof(CancelText)); } }
	public static string CodeMenuCaption() { return OptionTexts.Get(nameof(CodeMenuCaption)); }
	public static string CodeTemplatesDesc { get { return OptionTexts.Get(nameof(CodeTemplatesDesc)); } }
	public static string CodeTemplatesText { get { return OptionTexts.Get(nameof(CodeTemplatesText)); } }
	public static string CompileObjectCommandText() { return OptionTexts.Get(nameof(CompileObjectCommandText)); }
	public static string CompileObjectCommandTooltip() { return OptionTexts.Get(nameof(CompileObjectCommandTooltip)); }
	public static string CompileObjectDebugCommandText() { return OptionTexts.Get(nameof(CompileObjectDebugCommandText)); }
	public static string CompileObjectDebugCommandTooltip() { return OptionTexts.Get(nameof(CompileObjectDebugCommandTooltip)); }
	public static string CopyDesc { get { return OptionTexts.Get(nameof(CopyDesc)); } }
	public static string CopyText { get { return OptionTexts.Get(nameof(CopyText)); } }
	public static string CutDesc { get { return OptionTexts.Get(nameof(CutDesc)); } }
	public static string CutText { get { return OptionTexts.Get(nameof(CutText)); } }
	public static string DataViewDesc { get { return OptionTexts.Get(nameof(DataViewDesc)); } }
	public static string DataViewText { get { return OptionTexts.Get(nameof(DataViewText)); } }
	public static string DeleteDesc { get { return OptionTexts.Get(nameof(DeleteDesc)); } }
	public static string DeleteText { get { return OptionTexts.Get(nameof(DeleteText)); } }
	public static string DeployDesc { get { return OptionTexts.Get(nameof(DeployDesc)); } }
	public static string DeployOrderDesc { get { return OptionTexts.Get(nameof(DeployOrderDesc)); } }
	public static string DeployOrderText { get { return OptionTexts.Get(nameof(DeployOrderText)); } }
	public static string DeployText { get { return OptionTexts.Get(nameof(DeployText)); } }
	public static string Edit { get { return OptionTexts.Get(nameof(Edit)); } }
	public static string ExcludeDesc { get { return OptionTexts.Get(nameof(ExcludeDesc)); } }
	public static string ExcludeText { get { return OptionTexts.Get(nameof(ExcludeText)); } }
	public static string ExitDesc { get { return OptionTexts.Get(nameof(ExitDesc)); } }
	public static string ExitText { get { return OptionTexts.Get(nameof(ExitText)); } }
	public static string ExplorerDesc { get { return OptionTexts.Get(nameof(ExplorerDesc)); } }
	public static string ExplorerText { get { return OptionTexts.Get(nameof(ExplorerText)); } }
	public static string ExportDesc { get { return OptionTexts.Get(nameof(ExportDesc)); } }
	public static string ExportText { get { return OptionTexts.Get(nameof(ExportText)); } }
	public static string File { get { return OptionTexts.Get(nameof(File)); } }
	public static string FileNew { get { return OptionTexts.Get(nameof(FileNew)); } }
	public static string FileReopenFiles { get { return OptionTexts.Get(nameof(FileReopenFiles)); } }
	public static string FileReopenProjects { get { return OptionTexts.Get(nameof(FileReopenProjects)); } }
	public static string FindObjectDesc { get { return OptionTexts.Get(nameof(FindObjectDesc)); } }
	public static string FindObjectResultsDesc { get { return OptionTexts.Get(nameof(FindObjectResultsDesc)); } }
	public static string FindObjectResultsText { get { return OptionTexts.Get(nameof(FindObjectResultsText)); } }
	public static string FindObjectsText { get { return OptionTexts.Get(nameof(FindObjectsText)); } }
	public static string GetFindObject() { return OptionTexts.Get(nameof(GetFindObject)); }
	public static string GetFindObjectResults() { return OptionTexts.Get(nameof(FindObjectResults)); }
	public static string LobDesc { get { return OptionTexts.Get(nameof(LobDesc)); } }
	public static string LobText { get { return OptionTexts.Get(nameof(LobText)); } }
	public static string MainMenu { get { return OptionTexts.Get(nameof(MainMenu)); } }
	public static string MoveToProjectText { get { return OptionTexts.Get(nameof(MoveToProjectText)); } }
	public static string NewConnDesc { get { return OptionTexts.Get(nameof(NewConnDesc)); } }
	public static string NewConnText { get { return OptionTexts.Get(nameof(NewConnText)); } }
	public static string NewObjectDesc { get { return OptionTexts.Get(nameof(NewObjectDesc)); } }
	public static string NewObjectText { get { return OptionTexts.Get(nameof(NewObjectText)); } }
	public static string NewQueryDesc { get { return OptionTexts.Get(nameof(NewQueryDesc)); } }
	public static string NewQueryText { get { return OptionTexts.Get(nameof(NewQueryText)); } }
	public static string NewSqlDesc { get { return OptionTexts.Get(nameof(NewSqlDesc)); } }
	public static string NewSqlText { get { return OptionTexts.Get(nameof(NewSqlText)); } }
	public static string OpenDesc { get { return OptionTexts.Get(nameof(OpenDesc)); } }
	public static string OpenText { get { return OptionTexts.Get(nameof(OpenText)); } }
	public static string Output { get { return OptionTexts.Get(nameof(Output)); } }
	public static string PasteDesc { get { return OptionTexts.Get(nameof(PasteDesc)); } }
	public static string PasteText { get { return OptionTexts.Get(nameof(PasteText)); } }
	public static string PrintDesc { get { return OptionTexts.Get(nameof(PrintDesc)); } }
	public static string PrintText { get { return OptionTexts.Get(nameof(PrintText)); } }
	public static string ProjectToolbarText { get { return OptionTexts.Get(nameof(ProjectToolbarText)); } }
	public static string RedoDesc { get { return OptionTexts.Get(nameof(RedoDesc)); } }
	public static string RedoText { get { return OptionTexts.Get(nameof(RedoText)); } }
	public static string RefreshDesc { get { return OptionTexts.Get(nameof(RefreshDesc)); } }
	public static string RefreshText { get { return OptionTexts.Get(nameof(RefreshText)); } }
	public static string RenameDesc { get { return OptionTexts.Get(nameof(RenameDesc)); } }
	public static string RenameText { get { return OptionTexts.Get(nameof(RenameText)); } }
	public static string SaveAllDesc { get { return OptionTexts.Get(nameof(SaveAllDesc)); } }
	public static string SaveAllText { get { return OptionTexts.Get(nameof(SaveAllText)); } }
	public static string SaveAsDesc { get { return OptionTexts.Get(nameof(SaveAsDesc)); } }
	public static string SaveAsText { get { return OptionTexts.Get(nameof(SaveAsText)); } }
	public static string SaveText { get { return OptionTexts.Get(nameof(SaveText)); } }
	public static string SelectAllDesc { get { return OptionTexts.Get(nameof(SelectAllDesc)); } }
	public static string SelectAllText { get { return OptionTexts.Get(nameof(SelectAllText)); } }
	public static string SqlLog { get { return OptionTexts.Get(nameof(SqlLog)); } }
	public static string Standard { get { return OptionTexts.Get(nameof(Standard)); } }
	public static string StopRefreshDesc { get { return OptionTexts.Get(nameof(StopRefreshDesc)); } }
	public static string StopRefreshText { get { return OptionTexts.Get(nameof(StopRefreshText)); } }
	public static string TextResult { get { return OptionTexts.Get(nameof(TextResult)); } }
	public static string UndoDesc { get { return OptionTexts.Get(nameof(UndoDesc)); } }
	public static string UndoText { get { return OptionTexts.Get(nameof(UndoText)); } }
	public static string View { get { return OptionTexts.Get(nameof(View)); } }
	public static string ViewDesign() { return OptionTexts.Get(nameof(ViewDesign)); }
	public static string ViewPlan() { return OptionTexts.Get(nameof(ViewPlan)); }
}

// The find-object window's labels (028's FindObjectForm).
internal static class FindObjectLabels
{
	public static string Start() { return OptionTexts.Get(nameof(Start)); }
	public static string FindOptions() { return OptionTexts.Get(nameof(FindOptions)); }
	public static string TextSearch() { return OptionTexts.Get(nameof(TextSearch)); }
	public static string DataSearch() { return OptionTexts.Get(nameof(DataSearch)); }
	public static string FullTextSearch() { return OptionTexts.Get(nameof(FullTextSearch)); }
	public static string FindWhat() { return OptionTexts.Get(nameof(FindWhat)); }
	public static string LookIn() { return OptionTexts.Get(nameof(LookIn)); }
	public static string Owner() { return OptionTexts.Get(nameof(Owner)); }
	public static string AllDatabases() { return OptionTexts.Get(nameof(AllDatabases)); }
	public static string ObjectName() { return OptionTexts.Get(nameof(ObjectName)); }
	public static string ObjectType() { return OptionTexts.Get(nameof(ObjectType)); }
	public static string SelectAll() { return OptionTexts.Get(nameof(SelectAll)); }
	public static string SourceObjects() { return OptionTexts.Get(nameof(SourceObjects)); }
	public static string MatchCase() { return OptionTexts.Get(nameof(MatchCase)); }
	public static string MatchWholeWord() { return OptionTexts.Get(nameof(MatchWholeWord)); }
	public static string UseWildCards() { return OptionTexts.Get(nameof(UseWildCards)); }
	public static string OutputAsText() { return OptionTexts.Get(nameof(OutputAsText)); }
	public static string Title() { return OptionTexts.Get(nameof(Title)); }
}

// The find-object results window's texts (028's FindObjectResultsControl).
internal static class ShellRes
{
	public static string FindObjectResults_MenuEdit { get { return OptionTexts.Get(nameof(FindObjectResults_MenuEdit)); } }
	public static string FindObjectResults_MenuGoToObject { get { return OptionTexts.Get(nameof(FindObjectResults_MenuGoToObject)); } }
	public static string FindObjectResults_MenuDrop { get { return OptionTexts.Get(nameof(FindObjectResults_MenuDrop)); } }
	public static string FindObjectResults_ColumnOwner { get { return OptionTexts.Get(nameof(FindObjectResults_ColumnOwner)); } }
	public static string FindObjectResults_ColumnName { get { return OptionTexts.Get(nameof(FindObjectResults_ColumnName)); } }
	public static string FindObjectResults_ColumnText { get { return OptionTexts.Get(nameof(FindObjectResults_ColumnText)); } }
	public static string FindObjectResults_BdDrop { get { return OptionTexts.Get(nameof(FindObjectResults_BdDrop)); } }
	public static string FindObjectResults_BtGotoObject { get { return OptionTexts.Get(nameof(FindObjectResults_BtGotoObject)); } }
	public static string FindObjectResults_BtEdit { get { return OptionTexts.Get(nameof(FindObjectResults_BtEdit)); } }
	public static string FindObjectResults_BtClearAll { get { return OptionTexts.Get(nameof(FindObjectResults_BtClearAll)); } }
	public static string FindObjectResults_BtSearchCancel { get { return OptionTexts.Get(nameof(FindObjectResults_BtSearchCancel)); } }
	public static string FindObjectResults_MenuClearAll { get { return OptionTexts.Get(nameof(FindObjectResults_MenuClearAll)); } }
}
