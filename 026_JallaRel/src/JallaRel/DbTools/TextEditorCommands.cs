/*
 * Registers execute and update handler pairs for text editor commands under the text editor group,
 * and implements them against the active editor. The update handlers set Enabled from combinations
 * of four checks: an editor exists, it has focus, it is not read-only, and it has a parser. Most
 * execute handlers call ActiveTextEditor with no null check, so they expect an active TextEditor;
 * quick info checks first. The insert-template update handler also sets Visible, so it hides its
 * command where the other handlers only disable theirs.
 */
using System.Windows.Forms;

using JallaRel.Common;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Scripting;

namespace JallaRel.DbTools
{
	internal sealed class TextEditorCommands
	{
		/// <summary>
		/// Each registration pairs a command id with its execute handler and an update handler that
		/// decides Enabled. The update handler sets the rule, so find-next needs only a focused
		/// editor while find-previous needs the full SQL-editing rule.
		/// </summary>
		public static void RegisterCommands(ICommandTarget commandTarget)
		{
			// -- find-next

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditFindNext, 
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditFindNext),
				new CommandHandler(OnTextCommandEnabled));

			// -- incremental search
			
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditIncSearch, 
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditIncSearch), 
				new CommandHandler(OnTextCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditReverseIncSearch, 
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditReverseIncSearch),
				new CommandHandler(OnTextCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditIncSearchFromBegin, 
                ConfigRes.GroupTextEditor, new CommandHandler(OnEditIncSearchFromBegin),
				new CommandHandler(OnTextCommandEnabled));
			
			// -- find-previous

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditFindPrevious, 
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditFindPrevious),
				new CommandHandler(OnSqlCommandEnabled));

			// -- list-members

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditListMembers,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditListMembers),
				new CommandHandler(OnSqlCommandEnabled));

			// -- parameter-info

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditParameterInfo,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditParameterInfo), 
				new CommandHandler(OnSqlCommandEnabled));

			// -- quick-info

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditQuickInfo,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditQuickInfo), 
				new CommandHandler(OnSqlCommandEnabled));

			// -- word-completion

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditCompleteWord,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditCompleteWord), 
				new CommandHandler(OnSqlCommandEnabled));

			// -- indent, un-indent

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditDecIndent,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditDecIndent), 
				new CommandHandler(OnEditCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditIncIndent,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditIncIndent), 
				new CommandHandler(OnEditCommandEnabled));

			// -- comment, un-comment

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditCommentCode,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditCommentCode), 
				new CommandHandler(OnSqlCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditUncommentCode,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditUncommentCode), 
				new CommandHandler(OnSqlCommandEnabled));

			// -- bookmark management

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditToggleBookmark,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditToggleBookmark), 
				new CommandHandler(OnEditToggleBookmarkEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditPrevBookmark,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditPrevBookmark), 
				new CommandHandler(OnBookmarkCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditNextBookmark,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditNextBookmark), 
				new CommandHandler(OnBookmarkCommandEnabled));

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditClearBookmarks,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditClearBookmarks), 
				new CommandHandler(OnBookmarkCommandEnabled));

			// -- code snippets

			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditInsertTemplate,
				ConfigRes.GroupTextEditor, new CommandHandler(OnEditInsertTemplate), 
                new CommandHandler(Update_Edit_Command));
		}

		/// <summary>
		/// Yields null both when no editor is active and when the active one is not a TextEditor,
		/// because the cast uses as.
		/// </summary>
		private static TextEditor ActiveTextEditor
		{
			get
			{
				return ServiceManager.TextEditors.ActiveEditor as TextEditor;
			}
		}

		/// <summary>
		/// The four predicates combine the same checks: existence alone, existence plus a parser,
		/// and, for the two edit rules, focus and a writable editor as well.
		/// </summary>
		public static bool ViewTextCommandsEnabled(ITextEditor editor)
		{
			return (editor != null);
		}

		public static bool ViewSqlCommandsEnabled(ITextEditor editor)
		{
			return (editor != null && editor.Parser != null);
		}

		/// <summary>
		/// The null test guards the Focused read. The cast expects every ITextEditor passed here to
		/// be a Control, or it throws InvalidCastException.
		/// </summary>
		public static bool EditTextCommandsEnabled(ITextEditor editor)
		{
			return (editor != null && ((Control)editor).Focused && !editor.ReadOnly);
		}

		public static bool EditSqlCommandsEnabled(ITextEditor editor)
		{
			return (editor != null && ((Control)editor).Focused && !editor.ReadOnly && editor.Parser != null);
		}

		#region text-command-enabled

		/// <summary>
		/// Needs only an active, focused editor, not a writable one or a parser, so the search
		/// commands stay enabled in read-only editors.
		/// </summary>
		private static void OnTextCommandEnabled (
			ICommand command, ref CommandStatus status)
		{
			command.Enabled =
				ActiveTextEditor != null && ((Control)ActiveTextEditor).Focused;
		}

		#endregion

		#region on-incremental-search

		/// <summary>
		/// The three incremental-search handlers differ only in their flags: reverse search sets
		/// the first and search-from-begin sets the second. They pass the editor the service
		/// returns, without the TextEditor cast.
		/// </summary>
		private static void OnEditIncSearch(ICommand command, ref CommandStatus status)
		{
			FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, false);
		}

		private static void OnEditReverseIncSearch(ICommand command, ref CommandStatus status)
		{
			FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, true, false);
		}

		private static void OnEditIncSearchFromBegin(ICommand command, ref CommandStatus status)
		{
			FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, true);
		}

		#endregion

		#region edit find

		private static void OnEditFindNext (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.FindNext();
		}

		private static void OnEditFindPrevious (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.FindPrevious();
		}

		#endregion

		#region on-list-members

		private static void OnEditListMembers (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.ListMembers();
		}

		/// <summary>
		/// Gates find-previous, list members, parameter info, quick info, word completion, comment
		/// and uncomment. The editor must be focused, writable and have a parser.
		/// </summary>
		private static void OnSqlCommandEnabled (ICommand command, ref CommandStatus status)
		{
			command.Enabled = EditSqlCommandsEnabled(ActiveTextEditor);
		}

		#endregion

		#region on-parameter-info

		private static void OnEditParameterInfo (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.ParameterInfo();
		}

		#endregion

        /// <summary>
        /// Unlike most other execute handlers, this one tests for a missing editor, so with no
        /// active TextEditor it does nothing.
        /// </summary>
        internal static void OnEditQuickInfo(ICommand command, ref CommandStatus status)
        {
            if (ActiveTextEditor != null)
            {
                ActiveTextEditor.QuickInfo();
            }
        }

		#region on-word-completion

		private static void OnEditCompleteWord (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.CompleteWord();
		}

		#endregion

		#region indent, un-indent

		/// <summary>
		/// Indent and unindent act on the current selection and are gated by OnEditCommandEnabled,
		/// which does not require a parser.
		/// </summary>
		private static void OnEditDecIndent (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.Selection.UnIndent();
		}

		private static void OnEditIncIndent (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.SyntaxEdit.Selection.Indent();
		}

		private static void OnEditCommandEnabled (ICommand command, ref CommandStatus status)
		{
			command.Enabled = EditTextCommandsEnabled(ActiveTextEditor);
		}

		#endregion

		#region comment, un-comment

		/// <summary>
		/// Commenting needs a parser, through OnSqlCommandEnabled, whereas indenting does not.
		/// </summary>
		private static void OnEditCommentCode (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.CommentSelection();
		}

		private static void OnEditUncommentCode (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.UncommentSelection();
		}

		#endregion

		#region toggle-bookmark

		private static void OnEditToggleBookmark (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.ToggleBookmark();
		}

		/// <summary>
		/// IsWindowEnabled on the main window's handle adds one more condition: toggling is off
		/// while that window is disabled, as it is while a modal dialog it owns is open.
		/// </summary>
		private static void OnEditToggleBookmarkEnabled (ICommand command, ref CommandStatus status)
		{
			command.Enabled = EditTextCommandsEnabled(ActiveTextEditor) && 
				JallaRel.Common.UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle);
		}

		private static void OnEditPrevBookmark (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.PrevBookmark();
		}

		/// <summary>
		/// Shared by previous, next and clear bookmark, and enabled only when at least one bookmark
		/// exists. The &amp;&amp; stops before BookMarks is read whenever there is no focused,
		/// writable editor, so a null ActiveTextEditor never reaches the Count.
		/// </summary>
		private static void OnBookmarkCommandEnabled (ICommand command, ref CommandStatus status)
		{
			command.Enabled = EditTextCommandsEnabled(ActiveTextEditor) && 
				ActiveTextEditor.SyntaxEdit.Source.BookMarks.Count > 0;
		}

		private static void OnEditNextBookmark (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.NextBookmark();
		}

		private static void OnEditClearBookmarks (ICommand command, ref CommandStatus status)
		{
			ActiveTextEditor.ClearBookmarks();
		}

		#endregion

		#region on-insert-template

		private static void OnEditInsertTemplate (ICommand command, ref CommandStatus status)
		{
			ITextEditor editor = ActiveTextEditor;
			editor.InsertCodeSnippet(null);
		}

        /// <summary>
        /// Sets Visible and then copies it to Enabled, so without a focused, writable editor that
        /// has a parser the command is hidden, not just greyed out. The ReadOnly and Parser tests
        /// run only after EditTextCommandsEnabled passes, so ActiveTextEditor is non-null there.
        /// </summary>
        private static void Update_Edit_Command(ICommand command, ref CommandStatus status)
        {
            command.Visible = EditTextCommandsEnabled(ActiveTextEditor) && !ActiveTextEditor.ReadOnly &&
                ActiveTextEditor.Parser != null;
            command.Enabled = command.Visible;
        }
		#endregion
	}
}
