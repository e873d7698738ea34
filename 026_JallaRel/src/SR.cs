// TextEditorUI (028's, built here) reads its texts as SR, the name 009's and 023's text classes have in JallaRel.DbTools,
// whose internals 028 sees beside this part's: this part's SR stands in its own namespace and TextEditorUI is given it here.
global using SR = JallaRel.DbTools.TextEditor.SR;

namespace JallaRel.DbTools.TextEditor
{
	/// <summary>
	/// The texts of the text editor's set-up (TextEditorUI): the text toolbar's, the Edit submenus' and the editor menus'
	/// commands, kept in SR.resx beside this file (written from the names; the originals are not in the tree).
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

		internal static string EditBookmarksBar_DisplayName { get { return ResourceManager.GetString("EditBookmarksBar_DisplayName"); } }
		internal static string EditCodeCompletionBar_DisplayName { get { return ResourceManager.GetString("EditCodeCompletionBar_DisplayName"); } }
		internal static string EditFindNextCmdText { get { return ResourceManager.GetString("EditFindNextCmdText"); } }
		internal static string EditFindNextCmdToolTip { get { return ResourceManager.GetString("EditFindNextCmdToolTip"); } }
		internal static string EditFindPreviousCmdText { get { return ResourceManager.GetString("EditFindPreviousCmdText"); } }
		internal static string EditFindPreviousCmdToolTip { get { return ResourceManager.GetString("EditFindPreviousCmdToolTip"); } }
		internal static string EditIncSearchCmdText { get { return ResourceManager.GetString("EditIncSearchCmdText"); } }
		internal static string EditIncSearchCmdTooltip { get { return ResourceManager.GetString("EditIncSearchCmdTooltip"); } }
		internal static string EditReverseIncSearchCmdText { get { return ResourceManager.GetString("EditReverseIncSearchCmdText"); } }
		internal static string EditReverseIncSearchCmdTooltip { get { return ResourceManager.GetString("EditReverseIncSearchCmdTooltip"); } }
		internal static string EditIncSearchFromBeginCmdText { get { return ResourceManager.GetString("EditIncSearchFromBeginCmdText"); } }
		internal static string EditIncSearchFromBeginCmdTooltip { get { return ResourceManager.GetString("EditIncSearchFromBeginCmdTooltip"); } }
		internal static string EditListMembersCmdText { get { return ResourceManager.GetString("EditListMembersCmdText"); } }
		internal static string EditListMembersCmdToolTip { get { return ResourceManager.GetString("EditListMembersCmdToolTip"); } }
		internal static string EditParameterInfoCmdText { get { return ResourceManager.GetString("EditParameterInfoCmdText"); } }
		internal static string EditParameterInfoCmdToolTip { get { return ResourceManager.GetString("EditParameterInfoCmdToolTip"); } }
		internal static string EditQuickInfoCmdText { get { return ResourceManager.GetString("EditQuickInfoCmdText"); } }
		internal static string EditQuickInfoCmdToolTip { get { return ResourceManager.GetString("EditQuickInfoCmdToolTip"); } }
		internal static string EditCompleteWordCmdText { get { return ResourceManager.GetString("EditCompleteWordCmdText"); } }
		internal static string EditCompleteWordCmdToolTip { get { return ResourceManager.GetString("EditCompleteWordCmdToolTip"); } }
		internal static string EditInsertTemplateCmdText { get { return ResourceManager.GetString("EditInsertTemplateCmdText"); } }
		internal static string EditInsertTemplateCmdTooltip { get { return ResourceManager.GetString("EditInsertTemplateCmdTooltip"); } }
		internal static string EditDecreaseIndentCmdText { get { return ResourceManager.GetString("EditDecreaseIndentCmdText"); } }
		internal static string EditDecreaseIndentCmdToolTip { get { return ResourceManager.GetString("EditDecreaseIndentCmdToolTip"); } }
		internal static string EditIncreaseIndentCmdText { get { return ResourceManager.GetString("EditIncreaseIndentCmdText"); } }
		internal static string EditIncreaseIndentCmdToolTip { get { return ResourceManager.GetString("EditIncreaseIndentCmdToolTip"); } }
		internal static string EditCommentCodeCmdText { get { return ResourceManager.GetString("EditCommentCodeCmdText"); } }
		internal static string EditCommentCodeCmdToolTip { get { return ResourceManager.GetString("EditCommentCodeCmdToolTip"); } }
		internal static string EditUncommentCodeCmdText { get { return ResourceManager.GetString("EditUncommentCodeCmdText"); } }
		internal static string EditUncommentCodeCmdToolTip { get { return ResourceManager.GetString("EditUncommentCodeCmdToolTip"); } }
		internal static string EditToggleBookmarkCmdText { get { return ResourceManager.GetString("EditToggleBookmarkCmdText"); } }
		internal static string EditToggleBookmarkCmdToolTip { get { return ResourceManager.GetString("EditToggleBookmarkCmdToolTip"); } }
		internal static string EditPrevBookmarkCmdText { get { return ResourceManager.GetString("EditPrevBookmarkCmdText"); } }
		internal static string EditPrevBookmarkCmdToolTip { get { return ResourceManager.GetString("EditPrevBookmarkCmdToolTip"); } }
		internal static string EditNextBookmarkCmdText { get { return ResourceManager.GetString("EditNextBookmarkCmdText"); } }
		internal static string EditNextBookmarkCmdToolTip { get { return ResourceManager.GetString("EditNextBookmarkCmdToolTip"); } }
		internal static string EditClearBookmarksCmdText { get { return ResourceManager.GetString("EditClearBookmarksCmdText"); } }
		internal static string EditClearBookmarksCmdToolTip { get { return ResourceManager.GetString("EditClearBookmarksCmdToolTip"); } }
		internal static string ExecuteSelectionCmdText { get { return ResourceManager.GetString("ExecuteSelectionCmdText"); } }
		internal static string ExecuteSelectionCmdToolTip { get { return ResourceManager.GetString("ExecuteSelectionCmdToolTip"); } }
		internal static string ExecuteCurrentCmdText { get { return ResourceManager.GetString("ExecuteCurrentCmdText"); } }
		internal static string ExecuteCurrentCmdToolTip { get { return ResourceManager.GetString("ExecuteCurrentCmdToolTip"); } }
		internal static string DesignSqlCmdText { get { return ResourceManager.GetString("DesignSqlCmdText"); } }
		internal static string DesignSqlCmdToolTip { get { return ResourceManager.GetString("DesignSqlCmdToolTip"); } }
		internal static string InsertSqlCmdText { get { return ResourceManager.GetString("InsertSqlCmdText"); } }
		internal static string InsertSqlCmdToolTip { get { return ResourceManager.GetString("InsertSqlCmdToolTip"); } }
		internal static string GotoDefinitionCmdText { get { return ResourceManager.GetString("GotoDefinitionCmdText"); } }
		internal static string GotoDefinitionCmdToolTip { get { return ResourceManager.GetString("GotoDefinitionCmdToolTip"); } }
		internal static string SyncDocOutlineCmdText { get { return ResourceManager.GetString("SyncDocOutlineCmdText"); } }
		internal static string SyncDocOutlineCmdToolTip { get { return ResourceManager.GetString("SyncDocOutlineCmdToolTip"); } }
	}
}
