using System.Globalization;
using System.Resources;

[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal class DebuggerUiStrings
{
	private static ResourceManager resourceManager;
	private static CultureInfo culture;

	static DebuggerUiStrings()
	{
		culture = JallaRel.DbTools.ServiceManager.CultureInfo;
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager manager = new ResourceManager(typeof(DebuggerUiStrings));
			resourceManager = manager;
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return culture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		culture = value;
	}

	#region -- CodeChangesForm --
	internal static string CodeChangesFormBtCancelText									{ get { return GetResourceManager().GetString("CodeChangesForm_btCancelText", culture); } }
	internal static string CodeChangesFormBtContinueText									{ get { return GetResourceManager().GetString("CodeChangesForm_btContinueText", culture); } }
	internal static string CodeChangesFormBtHelpText									{ get { return GetResourceManager().GetString("CodeChangesForm_btHelpText", culture); } }
	internal static string CodeChangesFormBtRestartText									{ get { return GetResourceManager().GetString("CodeChangesForm_btRestartText", culture); } }
	internal static string CodeChangesFormCbAlwaysContinueText									{ get { return GetResourceManager().GetString("CodeChangesForm_cbAlwaysContinueText", culture); } }
	internal static string CodeChangesFormCbAlwaysRestartText									{ get { return GetResourceManager().GetString("CodeChangesForm_cbAlwaysRestartText", culture); } }
	internal static string CodeChangesFormLbInfoText															{ get { return GetResourceManager().GetString("CodeChangesForm_lbInfoText", culture); } }
	internal static string CodeChangesFormText												{ get { return GetResourceManager().GetString("CodeChangesForm_Text", culture); } }
	#endregion

	#region -- DataViewControl --
	internal static string DataViewControlMiCardViewDescription									{ get { return GetResourceManager().GetString("DataViewControl_miCardViewDescription", culture); } }
	internal static string DataViewControlMiPrintDescription									{ get { return GetResourceManager().GetString("DataViewControl_miPrintDescription", culture); } }
	internal static string DataViewControlToolControlText									{ get { return GetResourceManager().GetString("DataViewControl_toolControlText", culture); } }
	#endregion

	#region -- LobEditorForm --
	internal static string LobEditorFormBtAcceptText									{ get { return GetResourceManager().GetString("LobEditorForm_btAcceptText", culture); } }
	internal static string LobEditorFormBtCancelText									{ get { return GetResourceManager().GetString("LobEditorForm_btCancelText", culture); } }
	internal static string LobEditorFormBtHelpText									{ get { return GetResourceManager().GetString("LobEditorForm_btHelpText", culture); } }
	internal static string LobEditorFormText									{ get { return GetResourceManager().GetString("LobEditorForm_Text", culture); } }
	#endregion

	#region -- LobViewControl --
	internal static string LobViewControlBtClearCaption												{ get { return GetResourceManager().GetString("LobViewControl_btClearCaption", culture); } }
	internal static string LobViewControlBtClearHint												{ get { return GetResourceManager().GetString("LobViewControl_btClearHint", culture); } }
	internal static string LobViewControlBtHexCaption												{ get { return GetResourceManager().GetString("LobViewControl_btHexCaption", culture); } }
	internal static string LobViewControlBtHexHint												{ get { return GetResourceManager().GetString("LobViewControl_btHexHint", culture); } }
	internal static string LobViewControlBtImageCaption												{ get { return GetResourceManager().GetString("LobViewControl_btImageCaption", culture); } }
	internal static string LobViewControlBtImageHint												{ get { return GetResourceManager().GetString("LobViewControl_btImageHint", culture); } }
	internal static string LobViewControlBtLoadCaption											{ get { return GetResourceManager().GetString("LobViewControl_btLoadCaption", culture); } }
	internal static string LobViewControlBtLoadHint												{ get { return GetResourceManager().GetString("LobViewControl_btLoadHint", culture); } }
	internal static string LobViewControlBtRtfCaption													{ get { return GetResourceManager().GetString("LobViewControl_btRtfCaption", culture); } }
	internal static string LobViewControlBtRtfHint													{ get { return GetResourceManager().GetString("LobViewControl_btRtfHint", culture); } }
	internal static string LobViewControlBtSaveCaption												{ get { return GetResourceManager().GetString("LobViewControl_btSaveCaption", culture); } }
	internal static string LobViewControlBtSaveHint												{ get { return GetResourceManager().GetString("LobViewControl_btSaveHint", culture); } }
	internal static string LobViewControlBtTextCaption												{ get { return GetResourceManager().GetString("LobViewControl_btTextCaption", culture); } }
	internal static string LobViewControlBtTextHint												{ get { return GetResourceManager().GetString("LobViewControl_btTextHint", culture); } }
	internal static string LobViewControlMiCopyCaption											{ get { return GetResourceManager().GetString("LobViewControl_miCopyCaption", culture); } }
	internal static string LobViewControlMiCutCaption												{ get { return GetResourceManager().GetString("LobViewControl_miCutCaption", culture); } }
	internal static string LobViewControlMiPasteCaption											{ get { return GetResourceManager().GetString("LobViewControl_miPasteCaption", culture); } }
	internal static string LobViewControlStatusBarText												{ get { return GetResourceManager().GetString("LobViewControl_statusBarText", culture); } }
	internal static string LobViewControlToolBarText												{ get { return GetResourceManager().GetString("LobViewControl_toolBarText", culture); } }
	#endregion

	#region -- ExplorerControl --
	internal static string ExplorerControlBtAddConnectionHint									{ get { return GetResourceManager().GetString("ExplorerControl_btAddConnectionHint", culture); } }
	internal static string ExplorerControlBtBackCaption									{ get { return GetResourceManager().GetString("ExplorerControl_btBackCaption", culture); } }
	internal static string ExplorerControlBtBackHint									{ get { return GetResourceManager().GetString("ExplorerControl_btBackHint", culture); } }
	internal static string ExplorerControlBtCancelCaption									{ get { return GetResourceManager().GetString("ExplorerControl_btCancelCaption", culture); } }
	internal static string ExplorerControlBtCancelHint									{ get { return GetResourceManager().GetString("ExplorerControl_btCancelHint", culture); } }
	internal static string ExplorerControlBtFilterCaption									{ get { return GetResourceManager().GetString("ExplorerControl_btFilterCaption", culture); } }
	internal static string ExplorerControlBtFilterHint									{ get { return GetResourceManager().GetString("ExplorerControl_btFilterHint", culture); } }
	internal static string ExplorerControlBtForwardCaption									{ get { return GetResourceManager().GetString("ExplorerControl_btForwardCaption", culture); } }
	internal static string ExplorerControlBtForwardHint									{ get { return GetResourceManager().GetString("ExplorerControl_btForwardHint", culture); } }
	internal static string ExplorerControlBtRefreshCaption									{ get { return GetResourceManager().GetString("ExplorerControl_btRefreshCaption", culture); } }
	internal static string ExplorerControlBtRefreshHint									{ get { return GetResourceManager().GetString("ExplorerControl_btRefreshHint", culture); } }
	internal static string ExplorerControlToolBarText													{ get { return GetResourceManager().GetString("ExplorerControl_toolBarText", culture); } }
	#endregion

	#region -- BreakpointsControl --
	internal static string BreakpointsControlColLanguageCaption													{ get { return GetResourceManager().GetString("BreakpointsControl_colLanguageCaption", culture); } }
	internal static string BreakpointsControlColLocationCaption													{ get { return GetResourceManager().GetString("BreakpointsControl_colLocationCaption", culture); } }
	internal static string BreakpointsControlMiDeleteAllBreakpointsHint									{ get { return GetResourceManager().GetString("BreakpointsControl_miDeleteAllBreakpointsHint", culture); } }
	internal static string BreakpointsControlMiDeleteBreakpointCaption											{ get { return GetResourceManager().GetString("BreakpointsControl_miDeleteBreakpointCaption", culture); } }
	internal static string BreakpointsControlMiDeleteBreakpointHint										{ get { return GetResourceManager().GetString("BreakpointsControl_miDeleteBreakpointHint", culture); } }
	internal static string BreakpointsControlMiGotoSourceCaption										{ get { return GetResourceManager().GetString("BreakpointsControl_miGotoSourceCaption", culture); } }
	internal static string BreakpointsControlMiGotoSourceHint													{ get { return GetResourceManager().GetString("BreakpointsControl_miGotoSourceHint", culture); } }
	#endregion

	#region -- CallStackControl --
	internal static string CallStackControlColLanguageCaption												{ get { return GetResourceManager().GetString("CallStackControl_colLanguageCaption", culture); } }
	internal static string CallStackControlColNameCaption												{ get { return GetResourceManager().GetString("CallStackControl_colNameCaption", culture); } }
	internal static string CallStackControlMiCopyCaption												{ get { return GetResourceManager().GetString("CallStackControl_miCopyCaption", culture); } }
	internal static string CallStackControlMiGotoSourceCaption												{ get { return GetResourceManager().GetString("CallStackControl_miGotoSourceCaption", culture); } }
	#endregion

	#region -- WatchesControl --
	internal static string WatchesControlColExprCaption													{ get { return GetResourceManager().GetString("WatchesControl_colExprCaption", culture); } }
	internal static string WatchesControlColValueCaption													{ get { return GetResourceManager().GetString("WatchesControl_colValueCaption", culture); } }
	internal static string WatchesControlMiAddCaption															{ get { return GetResourceManager().GetString("WatchesControl_miAddCaption", culture); } }
	internal static string WatchesControlMiClearCaption												{ get { return GetResourceManager().GetString("WatchesControl_miClearCaption", culture); } }
	internal static string WatchesControlMiCopyCaption															{ get { return GetResourceManager().GetString("WatchesControl_miCopyCaption", culture); } }
	internal static string WatchesControlMiDeleteCaption														{ get { return GetResourceManager().GetString("WatchesControl_miDeleteCaption", culture); } }
	internal static string WatchesControlMiEditCaption														{ get { return GetResourceManager().GetString("WatchesControl_miEditCaption", culture); } }
	internal static string WatchesControlMiPasteCaption														{ get { return GetResourceManager().GetString("WatchesControl_miPasteCaption", culture); } }
	internal static string WatchesControlMiSelectAllCaption													{ get { return GetResourceManager().GetString("WatchesControl_miSelectAllCaption", culture); } }
	#endregion

	#region -- ErrorListControl --
	internal static string ErrorListControlColCategoryColumnName											{ get { return GetResourceManager().GetString("ErrorListControl_colCategoryColumnName", culture); } }
	internal static string ErrorListControlColColumnColumnName												{ get { return GetResourceManager().GetString("ErrorListControl_colColumnColumnName", culture); } }
	internal static string ErrorListControlColDescriptionColumnName										{ get { return GetResourceManager().GetString("ErrorListControl_colDescriptionColumnName", culture); } }
	internal static string ErrorListControlColLineColumnName													{ get { return GetResourceManager().GetString("ErrorListControl_colLineColumnName", culture); } }
	internal static string ErrorListControlColLocationColumnName												{ get { return GetResourceManager().GetString("ErrorListControl_colLocationColumnName", culture); } }
	internal static string ErrorListControlMiClearCaption												{ get { return GetResourceManager().GetString("ErrorListControl_miClearCaption", culture); } }
	internal static string ErrorListControlMiCopyCaption															{ get { return GetResourceManager().GetString("ErrorListControl_miCopyCaption", culture); } }
	internal static string ErrorListControlMiGotoErrorCaption												{ get { return GetResourceManager().GetString("ErrorListControl_miGotoErrorCaption", culture); } }
	internal static string ErrorListControlMiWordWrapCaption												{ get { return GetResourceManager().GetString("ErrorListControl_miWordWrapCaption", culture); } }
	#endregion
}
