/*
 * Describes the text editor module and sets up its user interface through ServiceManager. The
 * static constructor fills one ModuleInfo, which is exposed through a read-only property. SetupUI
 * creates a text context and a SQL context, a docking text toolbar, two popup menus, and Bookmarks
 * and Code Completion submenus under the Edit menu. It then registers the editor commands and
 * places them on those bars. It also reuses commands registered elsewhere: it looks up the
 * clipboard commands in the standard group and three debugger commands in the debugger group.
 * Those commands must therefore exist before this method runs.
 */
using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Contains the user interface initialization of TextEditor
  /// </summary>
  internal class TextEditorUI
  {
    /// <summary>
    /// The static constructor builds this once, and every reader of ModuleInfo gets the same
    /// instance.
    /// </summary>
    private static ModuleInfo moduleInfo;
    public static ModuleInfo ModuleInfo { get { return moduleInfo; } }

    /// <summary>
    /// Runs once, before the type is first used. Unlike the debugger module, the description and id
    /// here are literals in the code rather than resource values.
    /// </summary>
    static TextEditorUI()
    {
      moduleInfo = new ModuleInfo();
      moduleInfo.AssemblyFile = "JallaRel.DbTools.TextEditor";
      moduleInfo.ClassName = "JallaRel.DbTools.TextEditorModule";
      moduleInfo.CommandGroup = ConfigRes.GroupTextEditor;
      moduleInfo.Description = "Text Editor Service";
      moduleInfo.Id = new Guid("{A400785A-ABFC-4e69-AC95-047527AEF76A}");
      moduleInfo.Name = ConfigRes.ModuleTextEditor;
      moduleInfo.LoadBehaviour = 1;
    }

    public static void SetupUI()
    {
      // Both contexts are created here with Contexts.Add. The text context later receives the
      // docking toolbar, and the SQL context receives the SQL editor popup.
      ICommandBarContext ctxText = ServiceManager.Commands.Contexts.Add(ConfigRes.TextContext);
      ICommandBarContext ctxSql = ServiceManager.Commands.Contexts.Add(ConfigRes.SqlContext);

      ICommandBar tbText = ServiceManager.CommandBars.Add(
        CommandBarType.Docking,
      ConfigRes.TextBar,
      GlossaryRes.Text);

      // The two popups are given empty display names and are addressed by these literal keys. In
      // the end the text popup holds Insert Template, Toggle Bookmark and the three clipboard
      // commands. The SQL popup holds Insert Template, the SQL commands, the three debugger
      // commands, the clipboard commands and Sync Doc Outline.
      ICommandBar mnuTextEditor = ServiceManager.CommandBars.Add(
      CommandBarType.Popup,
      "PopupTextEditor",
      String.Empty);

      ICommandBar mnuSqlEditor = ServiceManager.CommandBars.Add(
      CommandBarType.Popup,
      "PopupSqlEditor",
      String.Empty);

      ICommandBar mnuEditAdvanced = ServiceManager.CommandBars[ConfigRes.EditAdvancedMenuBar];

      // The positions 2520 and 2540 order the Bookmarks and Code Completion submenus inside the
      // Edit menu; they hold the bookmark and code completion commands.
      ICommandBar mnuEditBookmarks = ServiceManager.CommandBars.Add(
        CommandBarType.SubMenu,
        ConfigRes.EditMenuBar,
        ConfigRes.EditBookmarksMenuBar,
        SR.EditBookmarksBar_DisplayName,
        2520
      );

      ICommandBar mnuEditCodeCompletion = ServiceManager.CommandBars.Add(
        CommandBarType.SubMenu,
        ConfigRes.EditMenuBar,
        ConfigRes.EditCodeCompletionMenuBar,
        SR.EditCodeCompletionBar_DisplayName,
        2540
      );

      // The toolbar is attached to the text context, and the SQL popup to the SQL context. The
      // text popup is not attached to either context in this method.
      ctxText.CommandBars.Add(tbText);
      ctxText.ToolsBarsLayout.Add(tbText);
      ctxSql.CommandBars.Add(mnuSqlEditor);

      // Both ids come from resources. They are assigned after the popup has been attached to the
      // SQL context.
      ctxSql.Id = ConfigRes.SqlEditorContextId;
      mnuSqlEditor.Id = ConfigRes.SqlEditorMenuId; 

      ICommand cmd;
      // The five find and incremental search commands pass -1 and are not placed on any bar in
      // this method. They are only registered under the text editor group.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditFindNext,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditFindNextCmdText,
        SR.EditFindNextCmdToolTip,
        -1);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditFindPrevious,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditFindPreviousCmdText,
        SR.EditFindPreviousCmdToolTip,
        -1);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditIncSearch,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditIncSearchCmdText,
        SR.EditIncSearchCmdTooltip,
        -1);
      
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditReverseIncSearch,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditReverseIncSearchCmdText,
        SR.EditReverseIncSearchCmdTooltip,
        -1);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditIncSearchFromBegin,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditIncSearchFromBeginCmdText,
        SR.EditIncSearchFromBeginCmdTooltip,
        -1);

      // Each of the four code completion commands goes on the text toolbar and in the Code
      // Completion submenu. Each placement is made before cmd is reassigned.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditListMembers,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditListMembersCmdText,
        SR.EditListMembersCmdToolTip,
        1909);

      tbText.AddControl(cmd, false);
      mnuEditCodeCompletion.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditParameterInfo,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditParameterInfoCmdText,
        SR.EditParameterInfoCmdToolTip,
        1910);

      tbText.AddControl(cmd, false);
      mnuEditCodeCompletion.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditQuickInfo,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditQuickInfoCmdText,
        SR.EditQuickInfoCmdToolTip,
        1911);

      tbText.AddControl(cmd, false);
      mnuEditCodeCompletion.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditCompleteWord,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditCompleteWordCmdText,
        SR.EditCompleteWordCmdToolTip,
        1912);

      tbText.AddControl(cmd, false);
      mnuEditCodeCompletion.AddControl(cmd, false);

      // Insert Template is in the text editor group but the SQL category. Unlike its neighbours,
      // it uses the longer overload with two false flags, and it goes only on the two popup menus.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditInsertTemplate,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategorySql,
        SR.EditInsertTemplateCmdText,
        SR.EditInsertTemplateCmdTooltip,
        429,
        false,
        false);
      mnuTextEditor.AddControl(cmd, false);
      mnuSqlEditor.AddControl(cmd, false);

      // The indent and comment commands appear only on the text toolbar. Decrease Indent and
      // Comment Code are placed with true, while Increase Indent and Uncomment Code are placed
      // with false.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditDecIndent,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditDecreaseIndentCmdText,
        SR.EditDecreaseIndentCmdToolTip,
        1913);

      tbText.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditIncIndent,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditIncreaseIndentCmdText,
        SR.EditIncreaseIndentCmdToolTip,
        1914);

      tbText.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditCommentCode,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditCommentCodeCmdText,
        SR.EditCommentCodeCmdToolTip,
        1915);

      tbText.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditUncommentCode,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditUncommentCodeCmdText,
        SR.EditUncommentCodeCmdToolTip,
        1916);

      tbText.AddControl(cmd, false);

      // All four bookmark commands go on the toolbar and in the Bookmarks submenu. Toggle Bookmark
      // is the only one also added to the text popup, and the only one placed on the toolbar with
      // true.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditToggleBookmark,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditToggleBookmarkCmdText,
        SR.EditToggleBookmarkCmdToolTip,
        1905);

      tbText.AddControl(cmd, true);
      mnuEditBookmarks.AddControl(cmd, false);
      mnuTextEditor.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditPrevBookmark,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditPrevBookmarkCmdText,
        SR.EditPrevBookmarkCmdToolTip,
        1906);

      tbText.AddControl(cmd, false);
      mnuEditBookmarks.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditNextBookmark,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditNextBookmarkCmdText,
        SR.EditNextBookmarkCmdToolTip,
        1907);

      tbText.AddControl(cmd, false);
      mnuEditBookmarks.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdEditClearBookmarks,
        ConfigRes.GroupTextEditor,
        ConfigRes.CategoryEdit,
        SR.EditClearBookmarksCmdText,
        SR.EditClearBookmarksCmdToolTip,
        1908);

      tbText.AddControl(cmd, false);
      mnuEditBookmarks.AddControl(cmd, false);

      // SQL Editor commands
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdExecuteSelection,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.ExecuteSelectionCmdText,
        SR.ExecuteSelectionCmdToolTip,
        -1,
        false,
        false);
      // The SQL commands are registered in the document group, not the text editor group. They are
      // placed only on the SQL popup, with true for Execute Selection and Design SQL and false for
      // the others.
      mnuSqlEditor.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdExecuteCurrent,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.ExecuteCurrentCmdText,
        SR.ExecuteCurrentCmdToolTip,
        -1,
        false,
        false);
      mnuSqlEditor.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDesignSql,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.DesignSqlCmdText,
        SR.DesignSqlCmdToolTip,
        -1,
        false,
        false);
      mnuSqlEditor.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdInsertSql,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.InsertSqlCmdText,
        SR.InsertSqlCmdToolTip,
        -1,
        false,
        false);
      mnuSqlEditor.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdGotoDefinition,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.GotoDefinitionCmdText,
        SR.GotoDefinitionCmdToolTip,
        430,
        false,
        false);

      // Go To Definition is placed with true and is followed by the three debugger commands.
      mnuSqlEditor.AddControl(cmd, true);
      // These lookups depend on DebuggerUI.SetupUI having already registered Add Watch, Insert
      // Breakpoint and Run To Cursor under GroupDebugger. Calling this method first breaks that
      // order, and the lookups do not find those commands.
      mnuSqlEditor.AddControl(ServiceManager.Commands.FindCommand(ConfigRes.CmdAddWatch,
          ConfigRes.GroupDebugger), true);
      mnuSqlEditor.AddControl(ServiceManager.Commands.FindCommand(ConfigRes.CmdInsertBreakpoint,
          ConfigRes.GroupDebugger), true);
      mnuSqlEditor.AddControl(ServiceManager.Commands.FindCommand(ConfigRes.CmdRunToCursor,
          ConfigRes.GroupDebugger), false);

      // Cut, Copy and Paste are not created here. They are looked up in the standard group, so
      // those commands must already be registered. Each one is added to both popups, and Cut gets
      // true on both.
      cmd = ServiceManager.Commands.FindCommand(ConfigRes.CmdCut, ConfigRes.GroupStandard);
      mnuTextEditor.AddControl(cmd, true);
      mnuSqlEditor.AddControl(cmd, true);

      cmd = ServiceManager.Commands.FindCommand(ConfigRes.CmdCopy, ConfigRes.GroupStandard);
      mnuTextEditor.AddControl(cmd, false);
      mnuSqlEditor.AddControl(cmd, false);

      cmd = ServiceManager.Commands.FindCommand(ConfigRes.CmdPaste, ConfigRes.GroupStandard);
      mnuTextEditor.AddControl(cmd, false);
      mnuSqlEditor.AddControl(cmd, false);

      // Sync Doc Outline is registered last. It is placed only on the SQL popup, with true, after
      // the clipboard commands.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdSyncDocOutline,
        ConfigRes.GroupDocument,
        ConfigRes.CategorySql,
        SR.SyncDocOutlineCmdText,
        SR.SyncDocOutlineCmdToolTip,
        -1,
        false,
        false);
      mnuSqlEditor.AddControl(cmd, true);
    }
  }
}
