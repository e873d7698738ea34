namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in SR.resx beside this file.
    /// </summary>
    internal class SR
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(SR));
                return resourceMan;
            }
        }

        internal static string AddFolderCmdText
        {
            get { return ResourceManager.GetString("AddFolderCmdText"); }
        }

        internal static string AddFolderCmdTooltip
        {
            get { return ResourceManager.GetString("AddFolderCmdTooltip"); }
        }

        internal static string ApplyChangesCmdText
        {
            get { return ResourceManager.GetString("ApplyChangesCmdText"); }
        }

        internal static string ApplyChangesCmdToolTip
        {
            get { return ResourceManager.GetString("ApplyChangesCmdToolTip"); }
        }

        internal static string AutoSearchModeCmdText
        {
            get { return ResourceManager.GetString("AutoSearchModeCmdText"); }
        }

        internal static string AutoSearchModeCmdToolTip
        {
            get { return ResourceManager.GetString("AutoSearchModeCmdToolTip"); }
        }

        internal static string BrowseForComparerToolTip
        {
            get { return ResourceManager.GetString("BrowseForComparerToolTip"); }
        }

        internal static string CachedUpdatesModeCmdText
        {
            get { return ResourceManager.GetString("CachedUpdatesModeCmdText"); }
        }

        internal static string CachedUpdatesModeCmdToolTip
        {
            get { return ResourceManager.GetString("CachedUpdatesModeCmdToolTip"); }
        }

        internal static string CancelChangesCmdText
        {
            get { return ResourceManager.GetString("CancelChangesCmdText"); }
        }

        internal static string CancelChangesCmdToolTip
        {
            get { return ResourceManager.GetString("CancelChangesCmdToolTip"); }
        }

        internal static string CaptionReadOnly
        {
            get { return ResourceManager.GetString("CaptionReadOnly"); }
        }

        internal static string CaretPosition
        {
            get { return ResourceManager.GetString("CaretPosition"); }
        }

        internal static string ClearAllCmdText
        {
            get { return ResourceManager.GetString("ClearAllCmdText"); }
        }

        internal static string ClearAllCmdToolTip
        {
            get { return ResourceManager.GetString("ClearAllCmdToolTip"); }
        }

        internal static string ClearCmdText
        {
            get { return ResourceManager.GetString("ClearCmdText"); }
        }

        internal static string ClearCmdToolTip
        {
            get { return ResourceManager.GetString("ClearCmdToolTip"); }
        }

        internal static string Connected
        {
            get { return ResourceManager.GetString("Connected"); }
        }

        internal static string ConnectionEditorForm_EmptyConnectionString
        {
            get { return ResourceManager.GetString("ConnectionEditorForm_EmptyConnectionString"); }
        }

        internal static string ConnectionModifiedRename
        {
            get { return ResourceManager.GetString("ConnectionModifiedRename"); }
        }

        internal static string ConnectionNameExists
        {
            get { return ResourceManager.GetString("ConnectionNameExists"); }
        }

        internal static string ConnectionRequired
        {
            get { return ResourceManager.GetString("ConnectionRequired"); }
        }

        internal static string CopyCmdText
        {
            get { return ResourceManager.GetString("CopyCmdText"); }
        }

        internal static string CopyCmdToolTip
        {
            get { return ResourceManager.GetString("CopyCmdToolTip"); }
        }

        internal static string CutCmdText
        {
            get { return ResourceManager.GetString("CutCmdText"); }
        }

        internal static string CutCmdToolTip
        {
            get { return ResourceManager.GetString("CutCmdToolTip"); }
        }

        internal static string DataConnection_ConfirmRemove
        {
            get { return ResourceManager.GetString("DataConnection_ConfirmRemove"); }
        }

        internal static string DataConnection_ConfirmRemoveNote
        {
            get { return ResourceManager.GetString("DataConnection_ConfirmRemoveNote"); }
        }

        internal static string DataEditorColorsOptions_EvenRows
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_EvenRows"); }
        }

        internal static string DataEditorColorsOptions_FocusedCell
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_FocusedCell"); }
        }

        internal static string DataEditorColorsOptions_FocusedRow
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_FocusedRow"); }
        }

        internal static string DataEditorColorsOptions_InactiveSelectedRow
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_InactiveSelectedRow"); }
        }

        internal static string DataEditorColorsOptions_OddRows
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_OddRows"); }
        }

        internal static string DataEditorColorsOptions_SelectedRow
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_SelectedRow"); }
        }

        internal static string DataMenu
        {
            get { return ResourceManager.GetString("DataMenu"); }
        }

        internal static string DataViewControl_InvalidPageLength
        {
            get { return ResourceManager.GetString("DataViewControl_InvalidPageLength"); }
        }

        internal static string DelRowCmdText
        {
            get { return ResourceManager.GetString("DelRowCmdText"); }
        }

        internal static string DelRowCmdToolTip
        {
            get { return ResourceManager.GetString("DelRowCmdToolTip"); }
        }

        internal static string DeleteColumnCmdText
        {
            get { return ResourceManager.GetString("DeleteColumnCmdText"); }
        }

        internal static string DeleteColumnCmdToolTip
        {
            get { return ResourceManager.GetString("DeleteColumnCmdToolTip"); }
        }

        internal static string DeleteConstraintCmdText
        {
            get { return ResourceManager.GetString("DeleteConstraintCmdText"); }
        }

        internal static string DeleteConstraintCmdToolTip
        {
            get { return ResourceManager.GetString("DeleteConstraintCmdToolTip"); }
        }

        internal static string DeleteIndexCmdText
        {
            get { return ResourceManager.GetString("DeleteIndexCmdText"); }
        }

        internal static string DeleteIndexCmdToolTip
        {
            get { return ResourceManager.GetString("DeleteIndexCmdToolTip"); }
        }

        internal static string DeleteToolBar
        {
            get { return ResourceManager.GetString("DeleteToolBar"); }
        }

        internal static string Disconnected
        {
            get { return ResourceManager.GetString("Disconnected"); }
        }

        internal static string Document_LoadNotSupported
        {
            get { return ResourceManager.GetString("Document_LoadNotSupported"); }
        }

        internal static string EditColumnCmdText
        {
            get { return ResourceManager.GetString("EditColumnCmdText"); }
        }

        internal static string EditConstraintCmdText
        {
            get { return ResourceManager.GetString("EditConstraintCmdText"); }
        }

        internal static string EditDeleteCmdText
        {
            get { return ResourceManager.GetString("EditDeleteCmdText"); }
        }

        internal static string EditDeleteCmdToolTip
        {
            get { return ResourceManager.GetString("EditDeleteCmdToolTip"); }
        }

        internal static string EditFindNextCmdText
        {
            get { return ResourceManager.GetString("EditFindNextCmdText"); }
        }

        internal static string EditFindNextCmdToolTip
        {
            get { return ResourceManager.GetString("EditFindNextCmdToolTip"); }
        }

        internal static string EditIndexCmdText
        {
            get { return ResourceManager.GetString("EditIndexCmdText"); }
        }

        internal static string EmptyCellCmdText
        {
            get { return ResourceManager.GetString("EmptyCellCmdText"); }
        }

        internal static string EmptyCellCmdToolTip
        {
            get { return ResourceManager.GetString("EmptyCellCmdToolTip"); }
        }

        internal static string ErrorNavigationFailed
        {
            get { return ResourceManager.GetString("ErrorNavigationFailed"); }
        }

        internal static string ExitCmdText
        {
            get { return ResourceManager.GetString("ExitCmdText"); }
        }

        internal static string ExitCmdTooltip
        {
            get { return ResourceManager.GetString("ExitCmdTooltip"); }
        }

        internal static string FileCloseCmdText
        {
            get { return ResourceManager.GetString("FileCloseCmdText"); }
        }

        internal static string FileCloseCmdTooltip
        {
            get { return ResourceManager.GetString("FileCloseCmdTooltip"); }
        }

        internal static string FilePageSetupCmdText
        {
            get { return ResourceManager.GetString("FilePageSetupCmdText"); }
        }

        internal static string FilePageSetupCmdTooltip
        {
            get { return ResourceManager.GetString("FilePageSetupCmdTooltip"); }
        }

        internal static string FilePrintCmdText
        {
            get { return ResourceManager.GetString("FilePrintCmdText"); }
        }

        internal static string FilePrintCmdTooltip
        {
            get { return ResourceManager.GetString("FilePrintCmdTooltip"); }
        }

        internal static string FileSaveAsCmdText
        {
            get { return ResourceManager.GetString("FileSaveAsCmdText"); }
        }

        internal static string FileSaveAsCmdTooltip
        {
            get { return ResourceManager.GetString("FileSaveAsCmdTooltip"); }
        }

        internal static string FileSizeTooLarge
        {
            get { return ResourceManager.GetString("FileSizeTooLarge"); }
        }

        internal static string FirstPageCmdText
        {
            get { return ResourceManager.GetString("FirstPageCmdText"); }
        }

        internal static string FirstPageCmdToolTip
        {
            get { return ResourceManager.GetString("FirstPageCmdToolTip"); }
        }

        internal static string FullDateTimeLongTime
        {
            get { return ResourceManager.GetString("FullDateTimeLongTime"); }
        }

        internal static string FullDatetimeShortTime
        {
            get { return ResourceManager.GetString("FullDatetimeShortTime"); }
        }

        internal static string GeneralDateTimeLongTime
        {
            get { return ResourceManager.GetString("GeneralDateTimeLongTime"); }
        }

        internal static string GeneralDateTimeShortTime
        {
            get { return ResourceManager.GetString("GeneralDateTimeShortTime"); }
        }

        internal static string GoToErrorCmdText
        {
            get { return ResourceManager.GetString("GoToErrorCmdText"); }
        }

        internal static string GoToErrorCmdToolTip
        {
            get { return ResourceManager.GetString("GoToErrorCmdToolTip"); }
        }

        internal static string HelpCmdText
        {
            get { return ResourceManager.GetString("HelpCmdText"); }
        }

        internal static string HelpCmdTooltip
        {
            get { return ResourceManager.GetString("HelpCmdTooltip"); }
        }

        internal static string HideDetails
        {
            get { return ResourceManager.GetString("HideDetails"); }
        }

        internal static string InsertColumnCmdText
        {
            get { return ResourceManager.GetString("InsertColumnCmdText"); }
        }

        internal static string InvalidMruCount
        {
            get { return ResourceManager.GetString("InvalidMruCount"); }
        }

        internal static string InvalidPageSize
        {
            get { return ResourceManager.GetString("InvalidPageSize"); }
        }

        internal static string LastPageCmdText
        {
            get { return ResourceManager.GetString("LastPageCmdText"); }
        }

        internal static string LastPageCmdToolTip
        {
            get { return ResourceManager.GetString("LastPageCmdToolTip"); }
        }

        internal static string LongDate
        {
            get { return ResourceManager.GetString("LongDate"); }
        }

        internal static string LongTime
        {
            get { return ResourceManager.GetString("LongTime"); }
        }

        internal static string ModuleDisableQuestion
        {
            get { return ResourceManager.GetString("ModuleDisableQuestion"); }
        }

        internal static string ModuleLoadFailed
        {
            get { return ResourceManager.GetString("ModuleLoadFailed"); }
        }

        internal static string ModuleResetNote
        {
            get { return ResourceManager.GetString("ModuleResetNote"); }
        }

        internal static string MounthDay
        {
            get { return ResourceManager.GetString("MounthDay"); }
        }

        internal static string MoveDownColumnCmdText
        {
            get { return ResourceManager.GetString("MoveDownColumnCmdText"); }
        }

        internal static string MoveUpColumnCmdText
        {
            get { return ResourceManager.GetString("MoveUpColumnCmdText"); }
        }

        internal static string NewColumnCmdToolTip
        {
            get { return ResourceManager.GetString("NewColumnCmdToolTip"); }
        }

        internal static string NewConnectionCmdText
        {
            get { return ResourceManager.GetString("NewConnectionCmdText"); }
        }

        internal static string NewConnectionCmdToolTip
        {
            get { return ResourceManager.GetString("NewConnectionCmdToolTip"); }
        }

        internal static string NewFileCmdText
        {
            get { return ResourceManager.GetString("NewFileCmdText"); }
        }

        internal static string NewFileCmdToolTip
        {
            get { return ResourceManager.GetString("NewFileCmdToolTip"); }
        }

        internal static string NewForeignKeyCmdToolTip
        {
            get { return ResourceManager.GetString("NewForeignKeyCmdToolTip"); }
        }

        internal static string NewIndexCmdToolTip
        {
            get { return ResourceManager.GetString("NewIndexCmdToolTip"); }
        }

        internal static string NewObjectCmdText
        {
            get { return ResourceManager.GetString("NewObjectCmdText"); }
        }

        internal static string NewObjectCmdToolTip
        {
            get { return ResourceManager.GetString("NewObjectCmdToolTip"); }
        }

        internal static string NewPrimaryKeyCmdToolTip
        {
            get { return ResourceManager.GetString("NewPrimaryKeyCmdToolTip"); }
        }

        internal static string NewRowCmdText
        {
            get { return ResourceManager.GetString("NewRowCmdText"); }
        }

        internal static string NewRowCmdToolTip
        {
            get { return ResourceManager.GetString("NewRowCmdToolTip"); }
        }

        internal static string NewSqlEditorCmdText
        {
            get { return ResourceManager.GetString("NewSqlEditorCmdText"); }
        }

        internal static string NewSqlEditorCmdToolTip
        {
            get { return ResourceManager.GetString("NewSqlEditorCmdToolTip"); }
        }

        internal static string NextPageCmdText
        {
            get { return ResourceManager.GetString("NextPageCmdText"); }
        }

        internal static string NextPageCmdToolTip
        {
            get { return ResourceManager.GetString("NextPageCmdToolTip"); }
        }

        internal static string NoCommandsCmdText
        {
            get { return ResourceManager.GetString("NoCommandsCmdText"); }
        }

        internal static string OpenFileCmdText
        {
            get { return ResourceManager.GetString("OpenFileCmdText"); }
        }

        internal static string OpenFileCmdToolTip
        {
            get { return ResourceManager.GetString("OpenFileCmdToolTip"); }
        }

        internal static string PageLength
        {
            get { return ResourceManager.GetString("PageLength"); }
        }

        internal static string PageLengthCmdToolTip
        {
            get { return ResourceManager.GetString("PageLengthCmdToolTip"); }
        }

        internal static string PaginalModeCmdText
        {
            get { return ResourceManager.GetString("PaginalModeCmdText"); }
        }

        internal static string PaginalModeCmdToolTip
        {
            get { return ResourceManager.GetString("PaginalModeCmdToolTip"); }
        }

        internal static string PasteCmdText
        {
            get { return ResourceManager.GetString("PasteCmdText"); }
        }

        internal static string PasteCmdToolTip
        {
            get { return ResourceManager.GetString("PasteCmdToolTip"); }
        }

        internal static string Points
        {
            get { return ResourceManager.GetString("Points"); }
        }

        internal static string PrevPageCmdText
        {
            get { return ResourceManager.GetString("PrevPageCmdText"); }
        }

        internal static string PrevPageCmdToolTip
        {
            get { return ResourceManager.GetString("PrevPageCmdToolTip"); }
        }

        internal static string PropertiesCmdText
        {
            get { return ResourceManager.GetString("PropertiesCmdText"); }
        }

        internal static string PropertiesCmdTooltip
        {
            get { return ResourceManager.GetString("PropertiesCmdTooltip"); }
        }

        internal static string RFC1123
        {
            get { return ResourceManager.GetString("RFC1123"); }
        }

        internal static string RedoCmdText
        {
            get { return ResourceManager.GetString("RedoCmdText"); }
        }

        internal static string RedoCmdToolTip
        {
            get { return ResourceManager.GetString("RedoCmdToolTip"); }
        }

        internal static string RefreshCmdText
        {
            get { return ResourceManager.GetString("RefreshCmdText"); }
        }

        internal static string RefreshCmdToolTip
        {
            get { return ResourceManager.GetString("RefreshCmdToolTip"); }
        }

        internal static string RefreshDataCmdText
        {
            get { return ResourceManager.GetString("RefreshDataCmdText"); }
        }

        internal static string RefreshDataCmdToolTip
        {
            get { return ResourceManager.GetString("RefreshDataCmdToolTip"); }
        }

        internal static string RenameCmdText
        {
            get { return ResourceManager.GetString("RenameCmdText"); }
        }

        internal static string RenameCmdToolTip
        {
            get { return ResourceManager.GetString("RenameCmdToolTip"); }
        }

        internal static string SaveAllCmdText
        {
            get { return ResourceManager.GetString("SaveAllCmdText"); }
        }

        internal static string SaveAllCmdToolTip
        {
            get { return ResourceManager.GetString("SaveAllCmdToolTip"); }
        }

        internal static string SaveAsCmdText
        {
            get { return ResourceManager.GetString("SaveAsCmdText"); }
        }

        internal static string SaveFileCmdText
        {
            get { return ResourceManager.GetString("SaveFileCmdText"); }
        }

        internal static string SchemaComparerInvalidCommandLineArgs
        {
            get { return ResourceManager.GetString("SchemaComparerInvalidCommandLineArgs"); }
        }

        internal static string SchemaComparerInvalidComparerLocation
        {
            get { return ResourceManager.GetString("SchemaComparerInvalidComparerLocation"); }
        }

        internal static string SelectAllCmdText
        {
            get { return ResourceManager.GetString("SelectAllCmdText"); }
        }

        internal static string SelectAllCmdToolTip
        {
            get { return ResourceManager.GetString("SelectAllCmdToolTip"); }
        }

        internal static string SelectedItem
        {
            get { return ResourceManager.GetString("SelectedItem"); }
        }

        internal static string ShortDate
        {
            get { return ResourceManager.GetString("ShortDate"); }
        }

        internal static string ShortTime
        {
            get { return ResourceManager.GetString("ShortTime"); }
        }

        internal static string ShowDetails
        {
            get { return ResourceManager.GetString("ShowDetails"); }
        }

        internal static string SortableDateTime
        {
            get { return ResourceManager.GetString("SortableDateTime"); }
        }

        internal static string SqlDocument_AskLoadLongStrings
        {
            get { return ResourceManager.GetString("SqlDocument_AskLoadLongStrings"); }
        }

        internal static string Standard
        {
            get { return ResourceManager.GetString("Standard"); }
        }

        internal static string StartPageResource_Devart
        {
            get { return ResourceManager.GetString("StartPageResource_Devart"); }
        }

        internal static string StartPageResource_Forum
        {
            get { return ResourceManager.GetString("StartPageResource_Forum"); }
        }

        internal static string StartPageResource_ProductHome
        {
            get { return ResourceManager.GetString("StartPageResource_ProductHome"); }
        }

        internal static string StartPageResource_Support
        {
            get { return ResourceManager.GetString("StartPageResource_Support"); }
        }

        internal static string StartUp_CreateQuery
        {
            get { return ResourceManager.GetString("StartUp_CreateQuery"); }
        }

        internal static string StartUp_CreateSql
        {
            get { return ResourceManager.GetString("StartUp_CreateSql"); }
        }

        internal static string StartUp_ShowEmpty
        {
            get { return ResourceManager.GetString("StartUp_ShowEmpty"); }
        }

        internal static string StartUp_ShowStartPage
        {
            get { return ResourceManager.GetString("StartUp_ShowStartPage"); }
        }

        internal static string StopRefreshCmdText
        {
            get { return ResourceManager.GetString("StopRefreshCmdText"); }
        }

        internal static string StopRefreshCmdToolTip
        {
            get { return ResourceManager.GetString("StopRefreshCmdToolTip"); }
        }

        internal static string StopRefreshDataCmdText
        {
            get { return ResourceManager.GetString("StopRefreshDataCmdText"); }
        }

        internal static string StopRefreshDataCmdToolTip
        {
            get { return ResourceManager.GetString("StopRefreshDataCmdToolTip"); }
        }

        internal static string SuccessfullyConnected
        {
            get { return ResourceManager.GetString("SuccessfullyConnected"); }
        }

        internal static string SwitchToCardViewCmdText
        {
            get { return ResourceManager.GetString("SwitchToCardViewCmdText"); }
        }

        internal static string SwitchToCardViewCmdToolTip
        {
            get { return ResourceManager.GetString("SwitchToCardViewCmdToolTip"); }
        }

        internal static string SwitchToGridViewCmdText
        {
            get { return ResourceManager.GetString("SwitchToGridViewCmdText"); }
        }

        internal static string SwitchToGridViewCmdToolTip
        {
            get { return ResourceManager.GetString("SwitchToGridViewCmdToolTip"); }
        }

        internal static string SyncDocOutlineCmdText
        {
            get { return ResourceManager.GetString("SyncDocOutlineCmdText"); }
        }

        internal static string SyncDocOutlineCmdToolTip
        {
            get { return ResourceManager.GetString("SyncDocOutlineCmdToolTip"); }
        }

        internal static string UndoCmdText
        {
            get { return ResourceManager.GetString("UndoCmdText"); }
        }

        internal static string UndoCmdToolTip
        {
            get { return ResourceManager.GetString("UndoCmdToolTip"); }
        }

        internal static string UniversalSortableDateTime
        {
            get { return ResourceManager.GetString("UniversalSortableDateTime"); }
        }

        internal static string UnknownProviderName
        {
            get { return ResourceManager.GetString("UnknownProviderName"); }
        }

        internal static string ViewDataWindowCmdText
        {
            get { return ResourceManager.GetString("ViewDataWindowCmdText"); }
        }

        internal static string ViewDataWindowCmdToolTip
        {
            get { return ResourceManager.GetString("ViewDataWindowCmdToolTip"); }
        }

        internal static string ViewDocOutlineCmdText
        {
            get { return ResourceManager.GetString("ViewDocOutlineCmdText"); }
        }

        internal static string ViewDocOutlineCmdToolTip
        {
            get { return ResourceManager.GetString("ViewDocOutlineCmdToolTip"); }
        }

        internal static string ViewErrorListCmdText
        {
            get { return ResourceManager.GetString("ViewErrorListCmdText"); }
        }

        internal static string ViewErrorListCmdToolTip
        {
            get { return ResourceManager.GetString("ViewErrorListCmdToolTip"); }
        }

        internal static string ViewExplorerCmdText
        {
            get { return ResourceManager.GetString("ViewExplorerCmdText"); }
        }

        internal static string ViewExplorerCmdToolTip
        {
            get { return ResourceManager.GetString("ViewExplorerCmdToolTip"); }
        }

        internal static string ViewLobViewerCmdText
        {
            get { return ResourceManager.GetString("ViewLobViewerCmdText"); }
        }

        internal static string ViewLobViewerCmdToolTip
        {
            get { return ResourceManager.GetString("ViewLobViewerCmdToolTip"); }
        }

        internal static string ViewOptionsCmdText
        {
            get { return ResourceManager.GetString("ViewOptionsCmdText"); }
        }

        internal static string ViewOptionsCmdToolTip
        {
            get { return ResourceManager.GetString("ViewOptionsCmdToolTip"); }
        }

        internal static string ViewOutputCmdText
        {
            get { return ResourceManager.GetString("ViewOutputCmdText"); }
        }

        internal static string ViewOutputCmdTooltip
        {
            get { return ResourceManager.GetString("ViewOutputCmdTooltip"); }
        }

        internal static string ViewSummaryCmdText
        {
            get { return ResourceManager.GetString("ViewSummaryCmdText"); }
        }

        internal static string ViewSummaryCmdToolTip
        {
            get { return ResourceManager.GetString("ViewSummaryCmdToolTip"); }
        }

        internal static string WorkspaceControl_ManageSecurity
        {
            get { return ResourceManager.GetString("WorkspaceControl_ManageSecurity"); }
        }

        internal static string WorkspaceControl_NewConnection
        {
            get { return ResourceManager.GetString("WorkspaceControl_NewConnection"); }
        }

        internal static string WorkspaceControl_NewSqlDocument
        {
            get { return ResourceManager.GetString("WorkspaceControl_NewSqlDocument"); }
        }

        internal static string YearMounth
        {
            get { return ResourceManager.GetString("YearMounth"); }
        }
    }
}
