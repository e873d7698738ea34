/*
 * Connects the text editor's commands to static handler pairs. RegisterEditorCommands gives each
 * command an execute handler and an update handler in the text editor group. The update handler
 * sets the command's Enabled flag (and Visible, for templates) from the active editor's state,
 * using the IsFocused* helpers. The execute handler then acts on that editor or on its active
 * edit.
 */
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal sealed class EditorCommandBinder
{
	public static void RegisterEditorCommands(ICommandTarget target)
	{
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditFindNext, ConfigRes.GroupTextEditor, new CommandHandler(FindNextHandler), new CommandHandler(UpdateHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditIncSearch, ConfigRes.GroupTextEditor, new CommandHandler(IncSearchHandler), new CommandHandler(UpdateHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditReverseIncSearch, ConfigRes.GroupTextEditor, new CommandHandler(ReverseIncSearchHandler), new CommandHandler(UpdateHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditIncSearchFromBegin, ConfigRes.GroupTextEditor, new CommandHandler(IncSearchFromBeginHandler), new CommandHandler(UpdateHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditFindPrevious, ConfigRes.GroupTextEditor, new CommandHandler(FindPreviousHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditListMembers, ConfigRes.GroupTextEditor, new CommandHandler(ListMembersHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditParameterInfo, ConfigRes.GroupTextEditor, new CommandHandler(ParameterInfoHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditQuickInfo, ConfigRes.GroupTextEditor, new CommandHandler(ShowQuickInfo), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditCompleteWord, ConfigRes.GroupTextEditor, new CommandHandler(CompleteWordHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditDecIndent, ConfigRes.GroupTextEditor, new CommandHandler(DecIndentHandler), new CommandHandler(UpdateCanFindHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditIncIndent, ConfigRes.GroupTextEditor, new CommandHandler(IncIndentHandler), new CommandHandler(UpdateCanFindHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditCommentCode, ConfigRes.GroupTextEditor, new CommandHandler(CommentCodeHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditUncommentCode, ConfigRes.GroupTextEditor, new CommandHandler(UncommentCodeHandler), new CommandHandler(UpdateHasParserHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditToggleBookmark, ConfigRes.GroupTextEditor, new CommandHandler(ToggleBookmarkHandler), new CommandHandler(UpdateHasParserHandler2)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditPrevBookmark, ConfigRes.GroupTextEditor, new CommandHandler(PrevBookmarkHandler), new CommandHandler(UpdateHasBooksHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditNextBookmark, ConfigRes.GroupTextEditor, new CommandHandler(NextBookmarkHandler), new CommandHandler(UpdateHasBooksHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditClearBookmarks, ConfigRes.GroupTextEditor, new CommandHandler(ClearBookmarksHandler), new CommandHandler(UpdateHasBooksHandler)
			);
		target.RegisterCommandHandlers(
			ConfigRes.CmdEditInsertTemplate, ConfigRes.GroupTextEditor, new CommandHandler(InsertTemplateHandler), new CommandHandler(UpdateCanInsertTemplateHandler)
			);
	}

	/// <summary>
	/// Null when no editor is active or the active one is not a TextEditorControl; the incremental
	/// search handlers skip this cast and pass the service's editor as it is.
	/// </summary>
	private static TextEditorControl ActiveEditor 
	{
		get { return ServiceManager.TextEditors.ActiveEditor as TextEditorControl; }
	}

	public static bool IsEditorPresent(ITextEditor target)
	{
		return target != null;
	}

	public static bool HasParser(ITextEditor target)
	{
		return target != null && target.Parser != null;
	}

	public static bool IsFocusedEditable(ITextEditor target)
	{
		// The cast to Control throws InvalidCastException for an ITextEditor that is not a
		// WinForms control; the null test before it short-circuits, so a missing editor yields
		// false instead.
		return target != null && ((System.Windows.Forms.Control)target).Focused && !target.ReadOnly;
	}

	public static bool IsFocusedEditableWithParser(ITextEditor target)
	{
		return target != null && ((System.Windows.Forms.Control)target).Focused && !target.ReadOnly && target.Parser !=null;
	}

	private static void UpdateHandler(ICommand cmd, ref CommandStatus status)
	{
		// Only focus is checked, not ReadOnly, so find-next and the incremental searches stay
		// enabled in a read-only editor.
		cmd.Enabled = ActiveEditor != null && ((System.Windows.Forms.Control)ActiveEditor).Focused;
	}

	private static void IncSearchHandler(ICommand cmd, ref CommandStatus status)
	{
		// The three incremental search handlers differ only in the two flags: the reverse one sets
		// the first and the from-begin one sets the second.
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, false);
	}
	private static void ReverseIncSearchHandler(ICommand cmd, ref CommandStatus status)
	{
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, true, false);
	}
	private static void IncSearchFromBeginHandler(ICommand cmd, ref CommandStatus status)
	{
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, true);
	}

	private static void FindNextHandler(ICommand cmd, ref CommandStatus status)
	{
		// Find next is enabled by focus alone, while find previous is gated by
		// UpdateHasParserHandler and so also needs a writable editor with a parser.
		ActiveEditor.GetActiveEdit().FindNext();
	}
	private static void FindPreviousHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GetActiveEdit().FindPrevious();
	}
	private static void ListMembersHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GetActiveEdit().ListMembers();
	}
	private static void UpdateHasParserHandler(ICommand cmd, ref CommandStatus status)
	{
		cmd.Enabled = IsFocusedEditableWithParser(ActiveEditor);
	}
	private static void ParameterInfoHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GetActiveEdit().ParameterInfo();
	}
	internal static void ShowQuickInfo(ICommand cmd, ref CommandStatus status)
	{
		// Unlike the other execute handlers this one tests for an active editor first, so with
		// none it does nothing; being internal, other code in the assembly can call it directly.
		if(ActiveEditor != null)
			ActiveEditor.QuickInfo();
	}
	private static void CompleteWordHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GetActiveEdit().CompleteWord();
	}

	private static void DecIndentHandler(ICommand cmd, ref CommandStatus status)
	{
		// Indent and unindent are gated by UpdateCanFindHandler, which checks only focus and
		// writability, so they need no parser.
		ActiveEditor.GetActiveEdit().Selection.UnIndent();
	}
	private static void IncIndentHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GetActiveEdit().Selection.Indent();
	}

	private static void UpdateCanFindHandler(ICommand cmd, ref CommandStatus status)
	{
		cmd.Enabled = IsFocusedEditable(ActiveEditor);
	}
	private static void CommentCodeHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.CommentSelection();
	}
	private static void UncommentCodeHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.UncommentSelection();
	}

	private static void ToggleBookmarkHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.ToggleBookmark();
	}
	private static void UpdateHasParserHandler2(ICommand cmd, ref CommandStatus status)
	{
		// Needs a focused, writable editor plus an enabled main window, checked through its
		// handle; unlike the other parser-named handler, no parser is required.
		cmd.Enabled = IsFocusedEditable(ActiveEditor) && UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle);
	}
	private static void PrevBookmarkHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GoToPreviousBookmark();
	}
	private static void UpdateHasBooksHandler(ICommand cmd, ref CommandStatus status)
	{
		// The && chain short-circuits, so GetActiveEdit is reached only after IsFocusedEditable
		// has confirmed ActiveEditor is non-null; with zero bookmarks, previous, next and clear
		// are all disabled.
		cmd.Enabled = IsFocusedEditable(ActiveEditor) && ActiveEditor.GetActiveEdit().Source.BookMarks.Count > 0;
	}
	private static void NextBookmarkHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.GoToNextBookmark();
	}

	private static void ClearBookmarksHandler(ICommand cmd, ref CommandStatus status)
	{
		ActiveEditor.ClearBookmarks();
	}
	private static void UpdateCanInsertTemplateHandler(ICommand cmd, ref CommandStatus status)
	{
		// Sets Visible as well as Enabled, so the template command is hidden, not just greyed,
		// unless the focused editor is writable and has a parser, the same test as
		// IsFocusedEditableWithParser.
		cmd.Visible = IsFocusedEditable(ActiveEditor) && !ActiveEditor.ReadOnly && ActiveEditor.Parser != null;
		cmd.Enabled = cmd.Visible;
	}
	private static void InsertTemplateHandler(ICommand cmd, ref CommandStatus status)
	{
		ITextEditor target = ActiveEditor;
		target.InsertCodeSnippet(null);
	}
}
