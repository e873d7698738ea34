namespace JallaRel.DbTools
{
	/// <summary>
	/// Looks up the tools' texts, kept in SR.resx beside this file.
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

		internal static string ApplyChangesCmdText
		{
			get { return ResourceManager.GetString("ApplyChangesCmdText"); }
		}

		internal static string ApplyChangesCmdToolTip
		{
			get { return ResourceManager.GetString("ApplyChangesCmdToolTip"); }
		}

		/// <summary>Put before the name of a toolbar in the host's list of toolbars.</summary>
		internal static string CommandBarPrefix
		{
			get { return ResourceManager.GetString("CommandBarPrefix"); }
		}

		/// <summary>Put before the caption of a pane the tools add to the host's output window (the same text as CommandBarPrefix; the original is not in the tree).</summary>
		internal static string OutputPaneNamePrefix
		{
			get { return ResourceManager.GetString("OutputPaneNamePrefix"); }
		}

		/// <summary>The View menu item that shows an output pane: {0} is the pane's caption.</summary>
		internal static string OutputPaneMenuItemFormat
		{
			get { return ResourceManager.GetString("OutputPaneMenuItemFormat"); }
		}

		internal static string AskFileOverwrite
		{
			get { return ResourceManager.GetString("AskFileOverwrite"); }
		}

		internal static string AskRowsDelete
		{
			get { return ResourceManager.GetString("AskRowsDelete"); }
		}

		internal static string AutoSearchModeCmdText
		{
			get { return ResourceManager.GetString("AutoSearchModeCmdText"); }
		}

		internal static string AutoSearchModeCmdToolTip
		{
			get { return ResourceManager.GetString("AutoSearchModeCmdToolTip"); }
		}

		internal static string AvoidSaveDuringDeploy
		{
			get { return ResourceManager.GetString("AvoidSaveDuringDeploy"); }
		}

		internal static string CachedUpdatesModeCmdText
		{
			get { return ResourceManager.GetString("CachedUpdatesModeCmdText"); }
		}

		internal static string CachedUpdatesModeCmdToolTip
		{
			get { return ResourceManager.GetString("CachedUpdatesModeCmdToolTip"); }
		}

		internal static string CancelButton
		{
			get { return ResourceManager.GetString("CancelButton"); }
		}

		internal static string CancelChangesCmdText
		{
			get { return ResourceManager.GetString("CancelChangesCmdText"); }
		}

		internal static string CancelChangesCmdToolTip
		{
			get { return ResourceManager.GetString("CancelChangesCmdToolTip"); }
		}

		internal static string CannotChangeConnection
		{
			get { return ResourceManager.GetString("CannotChangeConnection"); }
		}

		internal static string CannotCloseDocument
		{
			get { return ResourceManager.GetString("CannotCloseDocument"); }
		}

		internal static string CannotDeleteConnection
		{
			get { return ResourceManager.GetString("CannotDeleteConnection"); }
		}

		internal static string CannotSaveReadOnlyFile
		{
			get { return ResourceManager.GetString("CannotSaveReadOnlyFile"); }
		}

		internal static string ClearCmdText
		{
			get { return ResourceManager.GetString("ClearCmdText"); }
		}

		internal static string ClearCmdToolTip
		{
			get { return ResourceManager.GetString("ClearCmdToolTip"); }
		}

		internal static string DataViewCaption
		{
			get { return ResourceManager.GetString("DataViewCaption"); }
		}

		internal static string DataViewControl_CannotNavigate
		{
			get { return ResourceManager.GetString("DataViewControl_CannotNavigate"); }
		}

		internal static string DataViewControl_InvalidPageLength
		{
			get { return ResourceManager.GetString("DataViewControl_InvalidPageLength"); }
		}

		internal static string DataViewControl_SaveCachedChanges
		{
			get { return ResourceManager.GetString("DataViewControl_SaveCachedChanges"); }
		}

		internal static string DataWindow
		{
			get { return ResourceManager.GetString("DataWindow"); }
		}

		internal static string DelRowCmdText
		{
			get { return ResourceManager.GetString("DelRowCmdText"); }
		}

		internal static string DelRowCmdToolTip
		{
			get { return ResourceManager.GetString("DelRowCmdToolTip"); }
		}

		internal static string DeleteCommandFailed
		{
			get { return ResourceManager.GetString("DeleteCommandFailed"); }
		}

		internal static string DeleteCommandFailedNoKeyInfo
		{
			get { return ResourceManager.GetString("DeleteCommandFailedNoKeyInfo"); }
		}

		internal static string Document_LoadNotSupported
		{
			get { return ResourceManager.GetString("Document_LoadNotSupported"); }
		}

		internal static string Document_ReadOnly
		{
			get { return ResourceManager.GetString("Document_ReadOnly"); }
		}

		internal static string Document_SaveasOverwrite
		{
			get { return ResourceManager.GetString("Document_SaveasOverwrite"); }
		}

		internal static string ExportDataCmdText
		{
			get { return ResourceManager.GetString("ExportDataCmdText"); }
		}

		internal static string ExportDataCmdToolTip
		{
			get { return ResourceManager.GetString("ExportDataCmdToolTip"); }
		}

		internal static string FileInUse
		{
			get { return ResourceManager.GetString("FileInUse"); }
		}

		internal static string EmptyViewOutline
		{
			get { return ResourceManager.GetString("EmptyViewOutline"); }
		}

		internal static string FirstPageCmdToolTip
		{
			get { return ResourceManager.GetString("FirstPageCmdToolTip"); }
		}

		internal static string HideCmdText
		{
			get { return ResourceManager.GetString("HideCmdText"); }
		}

		internal static string LastPageCmdToolTip
		{
			get { return ResourceManager.GetString("LastPageCmdToolTip"); }
		}

		internal static string LobViewCaption
		{
			get { return ResourceManager.GetString("LobViewCaption"); }
		}

		internal static string NewRowCmdText
		{
			get { return ResourceManager.GetString("NewRowCmdText"); }
		}

		internal static string NewRowCmdToolTip
		{
			get { return ResourceManager.GetString("NewRowCmdToolTip"); }
		}

		internal static string NextPageCmdToolTip
		{
			get { return ResourceManager.GetString("NextPageCmdToolTip"); }
		}

		internal static string NoConnection
		{
			get { return ResourceManager.GetString("NoConnection"); }
		}

		internal static string NoToAllButton
		{
			get { return ResourceManager.GetString("NoToAllButton"); }
		}

		internal static string ObserverCmdText
		{
			get { return ResourceManager.GetString("ObserverCmdText"); }
		}

		internal static string ObserverCmdToolTip
		{
			get { return ResourceManager.GetString("ObserverCmdToolTip"); }
		}

		internal static string OptionsForm_Formatting
		{
			get { return ResourceManager.GetString("OptionsForm_Formatting"); }
		}

		internal static string OptionsForm_General
		{
			get { return ResourceManager.GetString("OptionsForm_General"); }
		}

		internal static string OutputCaption
		{
			get { return ResourceManager.GetString("OutputCaption"); }
		}

		internal static string OutsideEditorFileModification
		{
			get { return ResourceManager.GetString("OutsideEditorFileModification"); }
		}

		internal static string OverwriteButton
		{
			get { return ResourceManager.GetString("OverwriteButton"); }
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

		internal static string PrevPageCmdToolTip
		{
			get { return ResourceManager.GetString("PrevPageCmdToolTip"); }
		}

		internal static string PrintCmdText
		{
			get { return ResourceManager.GetString("PrintCmdText"); }
		}

		internal static string PrintWarning
		{
			get { return ResourceManager.GetString("PrintWarning"); }
		}

		internal static string QueryFileFilter
		{
			get { return ResourceManager.GetString("QueryFileFilter"); }
		}

		internal static string RefreshDataCmdText
		{
			get { return ResourceManager.GetString("RefreshDataCmdText"); }
		}

		internal static string RefreshDataCmdToolTip
		{
			get { return ResourceManager.GetString("RefreshDataCmdToolTip"); }
		}

		internal static string ReloadQuestion
		{
			get { return ResourceManager.GetString("ReloadQuestion"); }
		}

		internal static string SelectProviderCaption
		{
			get { return ResourceManager.GetString("SelectProviderCaption"); }
		}

		internal static string SaveAsButton
		{
			get { return ResourceManager.GetString("SaveAsButton"); }
		}

		internal static string SaveReadOnlyFile
		{
			get { return ResourceManager.GetString("SaveReadOnlyFile"); }
		}

		internal static string ShowAllViews
		{
			get { return ResourceManager.GetString("ShowAllViews"); }
		}

		internal static string SqlDocument_AskLoadLongStrings
		{
			get { return ResourceManager.GetString("SqlDocument_AskLoadLongStrings"); }
		}

		internal static string SqlDocument_WrongFileFormat
		{
			get { return ResourceManager.GetString("SqlDocument_WrongFileFormat"); }
		}

		internal static string SqlFileFilter
		{
			get { return ResourceManager.GetString("SqlFileFilter"); }
		}

		internal static string StopRefreshDataCmdText
		{
			get { return ResourceManager.GetString("StopRefreshDataCmdText"); }
		}

		internal static string StopRefreshDataCmdToolTip
		{
			get { return ResourceManager.GetString("StopRefreshDataCmdToolTip"); }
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

		internal static string TerminateDebugForSave
		{
			get { return ResourceManager.GetString("TerminateDebugForSave"); }
		}

		internal static string TextEditorOption_Breakpoint
		{
			get { return ResourceManager.GetString("TextEditorOption_Breakpoint"); }
		}

		internal static string TextEditorOption_BreakpointDisabled
		{
			get { return ResourceManager.GetString("TextEditorOption_BreakpointDisabled"); }
		}

		internal static string TextEditorOption_BreakpointError
		{
			get { return ResourceManager.GetString("TextEditorOption_BreakpointError"); }
		}

		internal static string TextEditorOption_BuiltinDataType
		{
			get { return ResourceManager.GetString("TextEditorOption_BuiltinDataType"); }
		}

		internal static string TextEditorOption_BuiltinFunction
		{
			get { return ResourceManager.GetString("TextEditorOption_BuiltinFunction"); }
		}

		internal static string TextEditorOption_CallReturn
		{
			get { return ResourceManager.GetString("TextEditorOption_CallReturn"); }
		}

		internal static string TextEditorOption_Comment
		{
			get { return ResourceManager.GetString("TextEditorOption_Comment"); }
		}

		internal static string TextEditorOption_CurrentStatement
		{
			get { return ResourceManager.GetString("TextEditorOption_CurrentStatement"); }
		}

		internal static string TextEditorOption_Identifier
		{
			get { return ResourceManager.GetString("TextEditorOption_Identifier"); }
		}

		internal static string TextEditorOption_Keyword
		{
			get { return ResourceManager.GetString("TextEditorOption_Keyword"); }
		}

		internal static string TextEditorOption_Number
		{
			get { return ResourceManager.GetString("TextEditorOption_Number"); }
		}

		internal static string TextEditorOption_PlainText
		{
			get { return ResourceManager.GetString("TextEditorOption_PlainText"); }
		}

		internal static string TextEditorOption_ProgramBlockLabel
		{
			get { return ResourceManager.GetString("TextEditorOption_ProgramBlockLabel"); }
		}

		internal static string TextEditorOption_Region
		{
			get { return ResourceManager.GetString("TextEditorOption_Region"); }
		}

		internal static string TextEditorOption_SelectMarker
		{
			get { return ResourceManager.GetString("TextEditorOption_SelectMarker"); }
		}

		internal static string TextEditorOption_SelectedLine
		{
			get { return ResourceManager.GetString("TextEditorOption_SelectedLine"); }
		}

		internal static string TextEditorOption_Separator
		{
			get { return ResourceManager.GetString("TextEditorOption_Separator"); }
		}

		internal static string TextEditorOption_String
		{
			get { return ResourceManager.GetString("TextEditorOption_String"); }
		}

		internal static string TextEditorOption_Whitespace
		{
			get { return ResourceManager.GetString("TextEditorOption_Whitespace"); }
		}

		internal static string TextEditorOption_XmlComments
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlComments"); }
		}

		internal static string TextEditorOption_XmlIdents
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlIdents"); }
		}

		internal static string TextEditorOption_XmlNumbers
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlNumbers"); }
		}

		internal static string TextEditorOption_XmlReswords
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlReswords"); }
		}

		internal static string TextEditorOption_XmlSpecialReswords
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlSpecialReswords"); }
		}

		internal static string TextEditorOption_XmlStrings
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlStrings"); }
		}

		internal static string TextEditorOption_XmlTagnames
		{
			get { return ResourceManager.GetString("TextEditorOption_XmlTagnames"); }
		}

		internal static string TextFileFilter
		{
			get { return ResourceManager.GetString("TextFileFilter"); }
		}

		internal static string UnknownProvider
		{
			get { return ResourceManager.GetString("UnknownProvider"); }
		}

		internal static string XmlFileFilter
		{
			get { return ResourceManager.GetString("XmlFileFilter"); }
		}

		internal static string YesToAllButton
		{
			get { return ResourceManager.GetString("YesToAllButton"); }
		}
	

		internal static string BinaryFileFilter
		{
			get { return ResourceManager.GetString("BinaryFileFilter"); }
		}

		internal static string BitmapFileFilter
		{
			get { return ResourceManager.GetString("BitmapFileFilter"); }
		}

		internal static string ClobImage
		{
			get { return ResourceManager.GetString("ClobImage"); }
		}

		internal static string ImageFileFilter
		{
			get { return ResourceManager.GetString("ImageFileFilter"); }
		}

		internal static string LobViewControl_SizeEmpty
		{
			get { return ResourceManager.GetString("LobViewControl_SizeEmpty"); }
		}

		internal static string LobViewControl_SizeFormat
		{
			get { return ResourceManager.GetString("LobViewControl_SizeFormat"); }
		}

		internal static string PlainTextFileFilter
		{
			get { return ResourceManager.GetString("PlainTextFileFilter"); }
		}

		internal static string RichTextFileFilter
		{
			get { return ResourceManager.GetString("RichTextFileFilter"); }
		}
	

		internal static string LobEditorAccept
		{
			get { return ResourceManager.GetString("LobEditorAccept"); }
		}

		internal static string LobEditorHelp
		{
			get { return ResourceManager.GetString("LobEditorHelp"); }
		}

		internal static string LobEditorTitle
		{
			get { return ResourceManager.GetString("LobEditorTitle"); }
		}
	

		internal static string EmptyCellCmdText
		{
			get { return ResourceManager.GetString("EmptyCellCmdText"); }
		}

		internal static string EmptyCellCmdToolTip
		{
			get { return ResourceManager.GetString("EmptyCellCmdToolTip"); }
		}

		internal static string FirstPageCmdText
		{
			get { return ResourceManager.GetString("FirstPageCmdText"); }
		}

		internal static string LastPageCmdText
		{
			get { return ResourceManager.GetString("LastPageCmdText"); }
		}

		internal static string NextPageCmdText
		{
			get { return ResourceManager.GetString("NextPageCmdText"); }
		}

		internal static string PrevPageCmdText
		{
			get { return ResourceManager.GetString("PrevPageCmdText"); }
		}
	

		internal static string ErrorListCaption
		{
			get { return ResourceManager.GetString("ErrorListCaption"); }
		}

		internal static string ErrorNavigationFailed
		{
			get { return ResourceManager.GetString("ErrorNavigationFailed"); }
		}
	

		internal static string ExportProgressPage_Status
		{
			get { return ResourceManager.GetString("ExportProgressPage_Status"); }
		}

		internal static string ExportProgressPage_StatusText
		{
			get { return ResourceManager.GetString("ExportProgressPage_StatusText"); }
		}

		internal static string CodeTemplates_Target_Invalid
		{
			get { return ResourceManager.GetString("CodeTemplates_Target_Invalid"); }
		}

		internal static string CodeTemplates_Draging_Not_Exists
		{
			get { return ResourceManager.GetString("CodeTemplates_Draging_Not_Exists"); }
		}

		internal static string CodeTemplates_Target_Folder_Not_Exists
		{
			get { return ResourceManager.GetString("CodeTemplates_Target_Folder_Not_Exists"); }
		}
	}
}
