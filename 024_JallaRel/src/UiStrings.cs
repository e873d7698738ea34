/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class UiStrings {
    
    /// <summary>
    /// Created on first use by GetResourceManager and reused by every accessor.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Passed to each GetString call; a null culture makes ResourceManager fall back to the
    /// thread's current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

	static UiStrings ()
	{
		// The culture comes from the application's service manager when the class is first used,
		// so strings follow that setting rather than the thread culture until SetCulture replaces
		// it.
		resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
	}
	
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // The manager is built lazily from this type, whose name identifies the embedded resources
        // to read.
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(UiStrings));
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }

    /// <summary>
    /// Accessors read the culture on every call and cache no strings, so a change takes effect on
    /// the next lookup.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }

    /// <summary>
    /// Each accessor below fetches one key named after a control and its member. GetString returns
    /// null when the key is missing for the culture and all of its fallbacks.
    /// </summary>
    internal static string BreakpointsLanguageCaption() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_colLanguageCaption", resourceCulture);
    }
    
    internal static string BreakpointsLocationCaption() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_colLocationCaption", resourceCulture);
    }
    
    internal static string BreakpointsDeleteAllHint() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_miDeleteAllBreakpointsHint", resourceCulture);
    }
    
    internal static string BreakpointsDeleteCaption() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_miDeleteBreakpointCaption", resourceCulture);
    }
    
    internal static string BreakpointsDeleteHint() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_miDeleteBreakpointHint", resourceCulture);
    }
    
    internal static string BreakpointsGotoSourceCaption() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_miGotoSourceCaption", resourceCulture);
    }
    
    internal static string BreakpointsGotoSourceHint() {
        return UiStrings.GetResourceManager().GetString("BreakpointsControl_miGotoSourceHint", resourceCulture);
    }
    
    /// <summary>
    /// The call stack captions follow the same pattern: one key per column or menu item, looked up
    /// anew each time.
    /// </summary>
    internal static string CallStackLanguageCaption() {
        return UiStrings.GetResourceManager().GetString("CallStackControl_colLanguageCaption", resourceCulture);
    }
    
    internal static string CallStackNameCaption() {
        return UiStrings.GetResourceManager().GetString("CallStackControl_colNameCaption", resourceCulture);
    }
    
    internal static string CallStackCopyCaption() {
        return UiStrings.GetResourceManager().GetString("CallStackControl_miCopyCaption", resourceCulture);
    }
    
    internal static string CallStackGotoSourceCaption() {
        return UiStrings.GetResourceManager().GetString("CallStackControl_miGotoSourceCaption", resourceCulture);
    }
    
    /// <summary>
    /// The code changes form texts cover its buttons, check boxes, label and title, each stored
    /// under the form's prefix.
    /// </summary>
    internal static string CodeChangesCancelText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_btCancelText", resourceCulture);
    }
    
    internal static string CodeChangesContinueText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_btContinueText", resourceCulture);
    }
    
    internal static string CodeChangesHelpText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_btHelpText", resourceCulture);
    }
    
    internal static string CodeChangesRestartText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_btRestartText", resourceCulture);
    }
    
    internal static string CodeChangesAlwaysContinueText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_cbAlwaysContinueText", resourceCulture);
    }
    
    internal static string CodeChangesAlwaysRestartText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_cbAlwaysRestartText", resourceCulture);
    }
    
    internal static string CodeChangesInfoText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_lbInfoText", resourceCulture);
    }
    
    internal static string CodeChangesText() {
        return UiStrings.GetResourceManager().GetString("CodeChangesForm_Text", resourceCulture);
    }
    
    /// <summary>
    /// The data view strings have the DataViewControl_ prefix; a missing entry yields null rather
    /// than an exception.
    /// </summary>
    internal static string DataViewCardViewDescription() {
        return UiStrings.GetResourceManager().GetString("DataViewControl_miCardViewDescription", resourceCulture);
    }
    
    internal static string DataViewPrintDescription() {
        return UiStrings.GetResourceManager().GetString("DataViewControl_miPrintDescription", resourceCulture);
    }
    
    internal static string DataViewToolControlText() {
        return UiStrings.GetResourceManager().GetString("DataViewControl_toolControlText", resourceCulture);
    }
    
    /// <summary>
    /// The error list strings cover column names and menu captions; callers receive whatever the
    /// current culture's resources hold.
    /// </summary>
    internal static string ErrorListCategoryColumnName() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_colCategoryColumnName", resourceCulture);
    }
    
    internal static string ErrorListColumnColumnName() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_colColumnColumnName", resourceCulture);
    }
    
    internal static string ErrorListDescriptionColumnName() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_colDescriptionColumnName", resourceCulture);
    }
    
    internal static string ErrorListLineColumnName() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_colLineColumnName", resourceCulture);
    }
    
    internal static string ErrorListLocationColumnName() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_colLocationColumnName", resourceCulture);
    }
    
    internal static string ErrorListClearCaption() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_miClearCaption", resourceCulture);
    }
    
    internal static string ErrorListCopyCaption() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_miCopyCaption", resourceCulture);
    }
    
    internal static string ErrorListGotoErrorCaption() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_miGotoErrorCaption", resourceCulture);
    }
    
    internal static string ErrorListWordWrapCaption() {
        return UiStrings.GetResourceManager().GetString("ErrorListControl_miWordWrapCaption", resourceCulture);
    }
    
    /// <summary>
    /// The explorer toolbar strings come in caption and hint pairs, each pair with its own key.
    /// </summary>
    internal static string ExplorerAddConnectionHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btAddConnectionHint", resourceCulture);
    }
    
    internal static string ExplorerBackCaption() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btBackCaption", resourceCulture);
    }
    
    internal static string ExplorerBackHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btBackHint", resourceCulture);
    }
    
    internal static string ExplorerCancelCaption() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btCancelCaption", resourceCulture);
    }
    
    internal static string ExplorerCancelHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btCancelHint", resourceCulture);
    }
    
    internal static string ExplorerFilterCaption() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btFilterCaption", resourceCulture);
    }
    
    internal static string ExplorerFilterHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btFilterHint", resourceCulture);
    }
    
    internal static string ExplorerForwardCaption() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btForwardCaption", resourceCulture);
    }
    
    internal static string ExplorerForwardHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btForwardHint", resourceCulture);
    }
    
    internal static string ExplorerRefreshCaption() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btRefreshCaption", resourceCulture);
    }
    
    internal static string ExplorerRefreshHint() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_btRefreshHint", resourceCulture);
    }
    
    internal static string ExplorerToolBarText() {
        return UiStrings.GetResourceManager().GetString("ExplorerControl_toolBarText", resourceCulture);
    }
    
    /// <summary>
    /// The LOB editor form texts come first, then the LOB view control's buttons, menu items and
    /// bars.
    /// </summary>
    internal static string LobEditorAcceptText() {
        return UiStrings.GetResourceManager().GetString("LobEditorForm_btAcceptText", resourceCulture);
    }
    
    internal static string LobEditorCancelText() {
        return UiStrings.GetResourceManager().GetString("LobEditorForm_btCancelText", resourceCulture);
    }
    
    internal static string LobEditorHelpText() {
        return UiStrings.GetResourceManager().GetString("LobEditorForm_btHelpText", resourceCulture);
    }
    
    internal static string LobEditorText() {
        return UiStrings.GetResourceManager().GetString("LobEditorForm_Text", resourceCulture);
    }
    
    /// <summary>
    /// As in the explorer block, each LOB view button has separate caption and hint keys.
    /// </summary>
    internal static string LobClearCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btClearCaption", resourceCulture);
    }
    
    internal static string LobClearHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btClearHint", resourceCulture);
    }
    
    internal static string LobHexCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btHexCaption", resourceCulture);
    }
    
    internal static string LobHexHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btHexHint", resourceCulture);
    }
    
    internal static string LobImageCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btImageCaption", resourceCulture);
    }
    
    internal static string LobImageHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btImageHint", resourceCulture);
    }
    
    internal static string LobLoadCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btLoadCaption", resourceCulture);
    }
    
    internal static string LobLoadHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btLoadHint", resourceCulture);
    }
    
    internal static string LobRtfCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btRtfCaption", resourceCulture);
    }
    
    internal static string LobRtfHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btRtfHint", resourceCulture);
    }
    
    internal static string LobSaveCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btSaveCaption", resourceCulture);
    }
    
    internal static string LobSaveHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btSaveHint", resourceCulture);
    }
    
    internal static string LobTextCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btTextCaption", resourceCulture);
    }
    
    internal static string LobTextHint() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_btTextHint", resourceCulture);
    }
    
    internal static string LobCopyCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_miCopyCaption", resourceCulture);
    }
    
    internal static string LobCutCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_miCutCaption", resourceCulture);
    }
    
    internal static string LobPasteCaption() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_miPasteCaption", resourceCulture);
    }
    
    /// <summary>
    /// The status bar and toolbar texts share the control prefix with its buttons.
    /// </summary>
    internal static string LobStatusBarText() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_statusBarText", resourceCulture);
    }
    
    internal static string LobToolBarText() {
        return UiStrings.GetResourceManager().GetString("LobViewControl_toolBarText", resourceCulture);
    }
    
    /// <summary>
    /// The watches strings are the last group; like all the others, each call goes back to the
    /// shared resource manager.
    /// </summary>
    internal static string WatchesExpressionCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_colExprCaption", resourceCulture);
    }
    
    internal static string WatchesValueCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_colValueCaption", resourceCulture);
    }
    
    internal static string WatchesAddCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miAddCaption", resourceCulture);
    }
    
    internal static string WatchesClearCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miClearCaption", resourceCulture);
    }
    
    internal static string WatchesCopyCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miCopyCaption", resourceCulture);
    }
    
    internal static string WatchesDeleteCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miDeleteCaption", resourceCulture);
    }
    
    internal static string WatchesEditCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miEditCaption", resourceCulture);
    }
    
    internal static string WatchesPasteCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miPasteCaption", resourceCulture);
    }
    
    internal static string WatchesSelectAllCaption() {
        return UiStrings.GetResourceManager().GetString("WatchesControl_miSelectAllCaption", resourceCulture);
    }
}
