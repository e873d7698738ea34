/*
 * Registers the application's standard commands, places some of them on a Standard menu bar and a
 * plain-text-editor popup menu, and binds static execute and update handlers to them. AddCommands
 * registers each command by name and command set first, then creates the bars and bar controls
 * that refer to those same names. BindHandlers attaches the handlers to a given ICommandTarget,
 * again by name and the Standard set. Every handler has the (command, ref status, arg) signature
 * and reads its state from ServiceManager at call time, such as the active document, active window
 * or current connection. Update handlers set Enabled, Visible or Text, several handlers serve more
 * than one command by branching on command.Name, and handlers may report CommandStatus.Unsupported
 * when they find no target.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using DocumentUtils = JallaRel.DbTools.Utils.DocumentUtils;

using DevExpress.XtraGrid;

/// <summary>
/// Holds no instance state; everything is read through ServiceManager when a method runs.
/// </summary>
internal class CommandSetup
{
  /// <summary>
  /// The explicit cast throws InvalidCastException if ServiceManager.Connections is any
  /// implementation other than DataConnectionService.
  /// </summary>
  public static IDatabaseProvider GetCurrentProvider()
  {
    return ((DataConnectionService)ServiceManager.Connections).CurrentProvider;
  }

  /// <summary>
  /// Each AddCommand call passes the command name, its command set, a category, display text,
  /// tooltip, a number and CommandFlags, combined with | where more than one applies; the bar
  /// controls later in this method name these commands again by the same name and set.
  /// </summary>
  public static void AddCommands()
  {
    ICommandService cmdService = ServiceManager.Commands;
    ICommandBarService cmdBarService = ServiceManager.CommandBars;

    cmdService.AddCommand("NoCommands", "Standard", "", SR.NoCommandsCmdText, SR.NoCommandsCmdText, -1, CommandFlags.CmdSetDefined);

    // These name strings are also the keys used in BindHandlers and in the string checks inside
    // shared handlers, so renaming one needs the same change in all of those places.
    cmdService.AddCommand("New", "Standard", "File", SR.NewFileCmdText, SR.NewFileCmdToolTip, 135, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("Open", "Standard", "File", SR.OpenFileCmdText, SR.OpenFileCmdToolTip, 100, CommandFlags.Visible);
    cmdService.AddCommand("Close", "Standard", "File", SR.FileCloseCmdText, SR.FileCloseCmdTooltip, -1, CommandFlags.CmdSetDefined);
    // Save has no tooltip, and its text is rebuilt on every update by UpdateSave.
    cmdService.AddCommand("Save", "Standard", "File", SR.SaveFileCmdText, null, 101, CommandFlags.CmdSetDefined | CommandFlags.Visible);
    // The registered text is replaced at update time by UpdateSaveAs, which formats the target
    // name into SR.SaveAsCmdText.
    cmdService.AddCommand("SaveAs", "Standard", "File", SR.FileSaveAsCmdText, SR.FileSaveAsCmdTooltip, -1, CommandFlags.CmdSetDefined | CommandFlags.Visible);
    cmdService.AddCommand("SaveAll", "Standard", "File", SR.SaveAllCmdText, SR.SaveAllCmdToolTip, 102, CommandFlags.CmdSetDefined);

    cmdService.AddCommand("PageSetup", "Standard", "File", SR.FilePageSetupCmdText, SR.FilePageSetupCmdTooltip, 151, CommandFlags.CmdSetDefined | CommandFlags.DefaultDisabled);
    cmdService.AddCommand("Print", "Standard", "File", SR.FilePrintCmdText, SR.FilePrintCmdTooltip, 103, CommandFlags.CmdSetDefined);

    cmdService.AddCommand("Exit", "Standard", "File", SR.ExitCmdText, SR.ExitCmdTooltip, -1, CommandFlags.DefaultInvisible);

    cmdService.AddCommand("Cut", "Standard", "Edit", SR.CutCmdText, SR.CutCmdToolTip, 106, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Copy", "Standard", "Edit", SR.CopyCmdText, SR.CopyCmdToolTip, 107, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Paste", "Standard", "Edit", SR.PasteCmdText, SR.PasteCmdToolTip, 108, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Delete", "Standard", "Edit", SR.EditDeleteCmdText, SR.EditDeleteCmdToolTip, 209, CommandFlags.CmdSetDefined);

    cmdService.AddCommand("SelectAll", "Standard", "Edit", SR.SelectAllCmdText, SR.SelectAllCmdToolTip, -1, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("ClearAll", "Standard", "Edit", SR.ClearAllCmdText, SR.ClearAllCmdToolTip, -1, CommandFlags.CmdSetDefined | CommandFlags.DefaultDisabled);
    cmdService.AddCommand("GoToError", "Standard", "Edit", SR.GoToErrorCmdText, SR.GoToErrorCmdToolTip, -1, CommandFlags.CmdSetDefined | CommandFlags.DefaultDisabled);
    cmdService.AddCommand("Undo", "Standard", "Edit", SR.UndoCmdText, SR.UndoCmdToolTip, 104, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Redo", "Standard", "Edit", SR.RedoCmdText, SR.RedoCmdToolTip, 105, CommandFlags.CmdSetDefined);

    cmdService.AddCommand("NewSql", "Standard", "File", SR.NewSqlEditorCmdText, SR.NewSqlEditorCmdToolTip, 200, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("NewObject", "Standard", "File", SR.NewObjectCmdText, SR.NewObjectCmdToolTip, 202, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("AddFolder", "Standard", "Edit", SR.AddFolderCmdText, SR.AddFolderCmdTooltip, 128, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Refresh", "Standard", "View", SR.RefreshCmdText, SR.RefreshCmdToolTip, 207, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("StopRefresh", "Standard", "View", SR.StopRefreshCmdText, SR.StopRefreshCmdToolTip, 208, CommandFlags.CmdSetDefined);
    cmdService.AddCommand("Rename", "Standard", "Edit", SR.RenameCmdText, SR.RenameCmdToolTip, -1, CommandFlags.CmdSetDefined | CommandFlags.DefaultDisabled);
    cmdService.AddCommand("SyncDocOutline", "Standard", "Sql", SR.SyncDocOutlineCmdText, SR.SyncDocOutlineCmdToolTip, -1, CommandFlags.CmdSetDefined | CommandFlags.DefaultDisabled);

    cmdService.AddCommand("NewConnection", "Standard", "Database", SR.NewConnectionCmdText, SR.NewConnectionCmdToolTip, 206, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("Explorer", "Standard", "View", SR.ViewExplorerCmdText, SR.ViewExplorerCmdToolTip, 109, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("DataWindow", "Standard", "View", SR.ViewDataWindowCmdText, SR.ViewDataWindowCmdToolTip, 110, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("DocOutline", "Standard", "View", SR.ViewDocOutlineCmdText, SR.ViewDocOutlineCmdToolTip, 1713, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("Output", "Standard", "View", SR.ViewOutputCmdText, SR.ViewOutputCmdTooltip, 112, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("ErrorList", "Standard", "View", SR.ViewErrorListCmdText, SR.ViewErrorListCmdToolTip, 114, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("Properties", "Standard", "View", SR.PropertiesCmdText, SR.PropertiesCmdTooltip, 113, CommandFlags.Visible);
    cmdService.AddCommand("LobViewer", "Standard", "View", SR.ViewLobViewerCmdText, SR.ViewLobViewerCmdToolTip, 111, CommandFlags.DefaultInvisible);

    cmdService.AddCommand("Options", "Standard", "Tools", SR.ViewOptionsCmdText, SR.ViewOptionsCmdToolTip, 119, CommandFlags.DefaultInvisible);
    cmdService.AddCommand("F1Help", "Standard", "Help", SR.HelpCmdText, SR.HelpCmdTooltip, 810, CommandFlags.DefaultInvisible);
    // These four window commands have no text, tooltip or number; BindHandlers gives NextDocView
    // and PrevDocView the shared SwitchDocView handler and binds nothing to NextDocument or
    // PrevDocument.
    cmdService.AddCommand("NextDocView", "Standard", "Window", null, null, -1, CommandFlags.DefaultDisabled);
    cmdService.AddCommand("PrevDocView", "Standard", "Window", null, null, -1, CommandFlags.DefaultDisabled);
    cmdService.AddCommand("NextDocument", "Standard", "Window", null, null, -1, CommandFlags.DefaultDisabled);
    cmdService.AddCommand("PrevDocument", "Standard", "Window", null, null, -1, CommandFlags.DefaultDisabled);
    cmdService.AddCommand("FindNext", "Standard", "Edit", SR.EditFindNextCmdText, SR.EditFindNextCmdToolTip, -1, CommandFlags.CmdSetDefined);
    // Runs the active SQL document's text; its provider module handles it.
    cmdService.AddCommand("Execute", "Document", "Sql", null, null, -1, CommandFlags.CmdSetDefined);
    // Lists the statements the active SQL document ran, to take one back (its provider module handles it).
    cmdService.AddCommand("History", "Document", "Sql", null, null, -1, CommandFlags.CmdSetDefined);
    // Edits the parameters of the active SQL document's text (its provider module handles it too).
    cmdService.AddCommand("Parameters", "Document", "Sql", null, null, -1, CommandFlags.CmdSetDefined);
    // Shows the plan of the active SQL document's statement in its Plan view, made anew (its provider module handles both).
    cmdService.AddCommand("ExecutionPlan", "Document", "Sql", null, null, -1, CommandFlags.CmdSetDefined);
    // RefreshPlan is in the Document command set like the four commands above, and BindHandlers
    // registers no handler for any Document-set command.
    cmdService.AddCommand("RefreshPlan", "Document", "Sql", null, null, -1, CommandFlags.CmdSetDefined);

    // Creates the menu bar named Standard with the SR.Standard caption, before any controls are
    // added.
    cmdBarService.AddCommandBar(CommandBarType.MenuBar, "Standard", SR.Standard, null, 10, true, null, null, Guid.Empty);

    // menu items
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Undo", "Standard", "CREditMenu", 510,
                                null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Redo", "Standard", "CREditMenu", 520,
                                null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Cut", "Standard", "CREditMenu", 1010,
                                null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Copy", "Standard", "CREditMenu", 1020,
                                null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Paste", "Standard", "CREditMenu",
                                1030, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Delete", "Standard", "CREditMenu",
                                1040, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "SelectAll", "Standard", "CREditMenu",
                                1510, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Explorer", "Standard", "CRViewMenu",
                                1010, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "DataWindow", "Standard", "CRViewMenu", 1510,
                                null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "DocOutline", "Standard", "CRViewMenu",
                                1530, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "ErrorList", "Standard", "CRViewMenu",
                                2020, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Output", "Standard", "CRViewMenu",
                                2010, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Properties", "Standard", "CRViewMenu",
                                2030, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "NewConnection", "Standard",
                                "CRMenuDatabaseNew", 510, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "BeginTransaction", "Standard",
                                "CRDatabaseMenu", 1010, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Commit", "Standard", "CRDatabaseMenu",
                                1020, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Rollback", "Standard",
                                "CRDatabaseMenu", 1030, null);

    // Summary is registered and placed on CRViewMenu in one step, after the other View items;
    // ActivateSummaryWindow is bound to it.
    cmdService.AddCommand("Summary", "Standard", "View", SR.ViewSummaryCmdText, SR.ViewSummaryCmdToolTip, 2403, CommandFlags.DefaultInvisible);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Summary", "Standard", "CRViewMenu", 2040, null);

    // popup menu of the plain text editor
    cmdBarService.AddCommandBar(CommandBarType.PopupMenu, "PopupPlainTextEditor", null, null, -1, false, null, null, Guid.Empty);

    // The popup reuses the Standard-set commands registered above, so Cut, Copy and Paste here are
    // the same commands as on the Edit menu and share the UpdateClipboard and ExecuteClipboard
    // handlers.
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Cut", "Standard", "PopupPlainTextEditor", 510, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Copy", "Standard", "PopupPlainTextEditor", 520, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "Paste", "Standard", "PopupPlainTextEditor", 530, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "SelectAll", "Standard", "PopupPlainTextEditor", 710, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "ClearAll", "Standard", "PopupPlainTextEditor", 720, null);
    cmdBarService.AddBarControl(CommandBarControlType.MenuItem, "GoToError", "Standard", "PopupPlainTextEditor", 810, null);
  }

  /// <summary>
  /// Binds each command, by name in the Standard set, to an execute handler and an update handler;
  /// null leaves the command without an update handler. Shared handlers such as ExecuteClipboard,
  /// SwitchDocView and ExecuteUndoRedoList compare command.Name against fixed strings, so the names
  /// bound here must match those checks.
  /// </summary>
  public static void BindHandlers(ICommandTarget cmdTarget)
  {
    cmdTarget.RegisterCommandHandlers("NewObject", "Standard", CreateObject, UpdateCreateObject);
    cmdTarget.RegisterCommandHandlers("New", "Standard", NewItem, null);
    cmdTarget.RegisterCommandHandlers("NewSql", "Standard", NewSqlDocument, null);
    cmdTarget.RegisterCommandHandlers("Open", "Standard", OpenFile, null);
    cmdTarget.RegisterCommandHandlers("Close", "Standard", CloseActiveDocument, null);
    cmdTarget.RegisterCommandHandlers("Exit", "Standard", Exit, null);

    cmdTarget.RegisterCommandHandlers("SaveAll", "Standard", SaveAll, UpdateSaveAll);
    cmdTarget.RegisterCommandHandlers("SaveAs", "Standard", SaveAs, UpdateSaveAs);

    cmdTarget.RegisterCommandHandlers("DocOutline", "Standard", ActivateDocOutline, null);
    cmdTarget.RegisterCommandHandlers("Output", "Standard", ActivateOutput, null);
    cmdTarget.RegisterCommandHandlers("ErrorList", "Standard", ActivateErrorList, null);
    cmdTarget.RegisterCommandHandlers("Properties", "Standard", ActivateProperties, null);

    cmdTarget.RegisterCommandHandlers("Options", "Standard", EditOptions, null);

    // Both directions share SwitchDocView, which steps +1 for NextDocView and -1 for anything
    // else.
    cmdTarget.RegisterCommandHandlers("NextDocView", "Standard", SwitchDocView, null);
    cmdTarget.RegisterCommandHandlers("PrevDocView", "Standard", SwitchDocView, null);

    cmdTarget.RegisterCommandHandlers("Save", "Standard", SaveActiveDocument, UpdateSave);

    cmdTarget.RegisterCommandHandlers("Undo", "Standard", ExecuteUndo, UpdateUndo);

    cmdTarget.RegisterCommandHandlers("Redo", "Standard", ExecuteRedo, UpdateRedo);

    // Both list popups share one pair of handlers, which choose undo or redo by checking for the
    // name UndoListPopup.
    cmdTarget.RegisterCommandHandlers("UndoListPopup", "Standard", ExecuteUndoRedoList, UpdateUndoRedoList);
    cmdTarget.RegisterCommandHandlers("RedoListPopup", "Standard", ExecuteUndoRedoList, UpdateUndoRedoList);

    // Cut, Copy and Paste share one pair of handlers that pick the operation from command.Name.
    cmdTarget.RegisterCommandHandlers("Cut", "Standard", ExecuteClipboard, UpdateClipboard);
    cmdTarget.RegisterCommandHandlers("Copy", "Standard", ExecuteClipboard, UpdateClipboard);
    cmdTarget.RegisterCommandHandlers("Paste", "Standard", ExecuteClipboard, UpdateClipboard);

    cmdTarget.RegisterCommandHandlers("Print", "Standard", ExecutePrint, UpdatePrint);

    cmdTarget.RegisterCommandHandlers("Explorer", "Standard", ActivateExplorer, null);
    cmdTarget.RegisterCommandHandlers("DataWindow", "Standard", ActivateDataWindow, null);
    cmdTarget.RegisterCommandHandlers("LobViewer", "Standard", ActivateLobViewer, null);

    cmdTarget.RegisterCommandHandlers("NewConnection", "Standard", AddConnection, null);

    cmdTarget.RegisterCommandHandlers("Summary", "Standard", ActivateSummaryWindow, null);
  }

  /// <summary>
  /// This handler and the other plain Activate handlers ignore their arguments and leave cmdStatus
  /// as it is.
  /// </summary>
  private static void ActivateExplorer(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Explorer.Window.Activate();
  }

  private static void ActivateDataWindow(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.DataView.Window.Activate();
  }

  private static void ActivateLobViewer(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId).Activate();
  }

  private static void AddConnection(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Connections.PromptAndAddConnection(Guid.Empty);
  }

  /// <summary>
  /// Opens the chosen file in the text editor.
  /// </summary>
  private static void OpenFile(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // The using block disposes the dialog on every path, including the early return when the user
    // cancels.
    using (OpenFileDialog dialog = new OpenFileDialog())
    {
      // OpenFileDialog separates the parts of Filter with '|', so joining the two resources this
      // way only works if each one is a complete description|pattern pair.
      dialog.Filter = GlossaryRes.TextFileFilter + "|" + GlossaryRes.AnyFileFilter;
      // The dialog is modal to the main window; any result other than OK opens nothing.
      if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
        return;
      // The file is opened with the Text editor whatever its extension.
      ServiceManager.UIShell.OpenEditor(dialog.FileName, "Text", Guid.Empty, null, null);
    }
  }

  /// <summary>
  /// Closes the active document, asking first whether to save it when it is modified.
  /// </summary>
  private static void CloseActiveDocument(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // Nothing happens when no document is active.
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    if (doc != null)
      ServiceManager.Documents.CloseDocument(doc, SaveChanges.Prompt);
  }

  /// <summary>
  /// Closing the main form starts the normal Form closing sequence, so its FormClosing handlers
  /// still run; the cast throws if MainWindow is not a Form.
  /// </summary>
  private static void Exit(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ((Form)ServiceManager.MainWindow).Close();
  }

  private static void SaveActiveDocument(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // Saves with default options; nothing happens without an active document.
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    if (doc != null)
      ServiceManager.Documents.SaveDocument(doc, SaveOptions.Default, null);
  }

  /// <summary>
  /// Enables Save only when the active document has something to save, and puts the document's
  /// short name into the command text.
  /// </summary>
  private static void UpdateSave(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;

    bool bIsModified = false;
    bool bIsVisible = true;
    string sName = "";

    if (doc != null)
    {
      // A document needs saving when it is modified, or when it is new and not an
      // IDbObjectDocument, so a new database-object document keeps Save disabled until it is
      // changed.
      bIsModified = doc != null && (doc.Modified || (doc.IsNew && !(doc is IDbObjectDocument)));

      if (bIsModified)
      {
        // A new document shows its Name and a saved one its Moniker, passed to
        // FileUtils.GetShortPath with 40; if that returns null or empty, the short form of Name is
        // used instead.
        sName = FileUtils.GetShortPath((doc.IsNew ? doc.Name : doc.Moniker), 40);

        if (doc != null && string.IsNullOrEmpty(sName))
          sName = FileUtils.GetShortPath(doc.Name, 40);
      }
    }

    // With no document or nothing to save, sName stays empty and the text ends in a trailing
    // space; Visible is set to true in every case.
    command.Text = SR.SaveFileCmdText + " " + sName;
    command.Enabled = bIsModified;
    command.Visible = bIsVisible;
  }

  /// <summary>
  /// Decides whether Cut, Copy or Paste applies to the control that currently has focus.
  /// </summary>
  private static void UpdateClipboard(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    bool bFocused = false;

    IClipboardUser clipUser = null;
    ITextEditor editor = null;
    // TextEditors is read only when the text editor service is already loaded.
    if (ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
      editor = ServiceManager.TextEditors.ActiveEditor;

    // A focused active text editor takes priority over whatever window is active.
    if (editor != null && ((Control)editor).Focused)
    {
      clipUser = editor;
      bFocused = true;
    }
    else
    {
      // Otherwise the target is the active document window's current view control, or the active
      // tool window's hosted control, when that control implements IClipboardUser.
      IWindow window = ServiceManager.Windows.ActiveWindow;
      if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
        clipUser = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
      else if (window is IToolWindow)
        clipUser = ((IToolWindow)window).HostedControl as IClipboardUser;
    }

    bool bEnabled = false;
    // Without a directly focused editor, the target counts only when focus is inside it, so a
    // clipboard-capable control in a window without focus leaves the commands unsupported.
    if (clipUser != null && (bFocused ||
                             (clipUser as Control).ContainsFocus))
    {
      string cmd = command.Name;
      // Each command maps to its own capability flag; any other name routed here stays disabled
      // while still being reported as Supported.
      if (cmd == "Paste")
        bEnabled = clipUser.CanPaste;
      else if (cmd == "Copy")
        bEnabled = clipUser.CanCopy;
      else if (cmd == "Cut")
        bEnabled = clipUser.CanCut;

      command.Visible = true;
      command.Enabled = bEnabled;
      cmdStatus = CommandStatus.Supported;
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Resolves the target in the same order as UpdateClipboard, but reads TextEditors without
  /// checking that the service is loaded and does not require focus inside the fallback control.
  /// </summary>
  private static void ExecuteClipboard(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IClipboardUser clipUser = null;
    ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;
    if (editor != null && ((Control)editor).Focused)
      clipUser = editor;
    else
    {
      IWindow window = ServiceManager.Windows.ActiveWindow;
      if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
        clipUser = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
      else if (window is IToolWindow)
        clipUser = ((IToolWindow)window).HostedControl as IClipboardUser;
    }

    string cmd = command.Name;
    // Supported is set first and is replaced by Unsupported only when no clipboard target was
    // found.
    cmdStatus = CommandStatus.Supported;
    if (clipUser != null)
    {
      if (cmd == "Paste")
        clipUser.Paste();
      else if (cmd == "Copy")
        clipUser.Copy();
      else if (cmd == "Cut")
        clipUser.Cut();
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Works only when the active document's window is also the active window, so Undo is reported
  /// Unsupported while a tool window is active. A document with no UndoManager undoes itself;
  /// otherwise the manager's UndoTo is called with null.
  /// </summary>
  private static void ExecuteUndo(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;

    if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
    {
      UndoManager uman = (UndoManager)doc.UndoManager;
      if (uman == null)
        doc.Undo();
      else
        uman.UndoTo(null);
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Uses the same active-window test as ExecuteUndo. With an UndoManager, Enabled is true only
  /// when GetLastUndoDescription returns 0, the COM-style success code; the description itself is
  /// discarded.
  /// </summary>
  private static void UpdateUndo(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
    {
      UndoManager uman = doc.UndoManager as UndoManager;
      if (uman == null)
        command.Enabled = doc.CanUndo;
      else
      {
        string descr;
        command.Enabled = (uman.GetLastUndoDescription(out descr) == 0);
      }
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Mirrors ExecuteUndo: the document's own Redo without an UndoManager, otherwise RedoTo with
  /// null.
  /// </summary>
  private static void ExecuteRedo(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;

    if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
    {
      UndoManager uman = (UndoManager)doc.UndoManager;
      if (uman == null)
        doc.Redo();
      else
      {
        uman.RedoTo(null);
      }
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Mirrors UpdateUndo, using CanRedo or a zero result from GetLastRedoDescription.
  /// </summary>
  private static void UpdateRedo(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
    {
      UndoManager uman = doc.UndoManager as UndoManager;
      if (uman == null)
        command.Enabled = doc.CanRedo;
      else
      {
        string descr;
        command.Enabled = (uman.GetLastRedoDescription(out descr) == 0);
      }
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Fills the undo or redo list popup with the descriptions of the available units, and shows the
  /// popup only when there is at least one.
  /// </summary>
  private static void UpdateUndoRedoList(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
    {
      bool bAvailable = false;
      UndoManager uman = doc.UndoManager as UndoManager;
      if (uman != null)
      {
        IListCommand listCommand = command as IListCommand;
        if (listCommand != null)
        {
          // The items are cleared first, so each update rebuilds the list from the manager's
          // current state instead of adding to the previous list.
          listCommand.Items.Clear();
          string descr;
          UndoUnit[] txns;
          UndoUnitEnumerator enm;
          int nFetched;
          // The command name selects the undo or redo enumeration; a nonzero result skips the
          // filling and leaves the list empty.
          int hres = (command.Name == "UndoListPopup")
                             ? uman.EnumUndoable(out enm)
                             : uman.EnumRedoable(out enm);
          if (hres == 0)
          {
            txns = new UndoUnit[1];
            // Units are fetched one at a time into a one-element array until Next returns nonzero
            // or fetches nothing; a unit whose description cannot be read is not added.
            while (enm.Next(1, txns, out nFetched) == 0 && nFetched > 0)
            {
              if (txns[0].GetDescription(out descr) == 0)
                listCommand.Items.Add(descr);
            }
          }

          // With an empty list, no UndoManager, or a command that is not an IListCommand, the
          // popup ends up both disabled and hidden.
          bAvailable = (listCommand.Items.Count > 0);
        }
      }
      command.Enabled = bAvailable;
      command.Visible = bAvailable;
    }
    else
      cmdStatus = CommandStatus.Unsupported;
  }

  /// <summary>
  /// Undoes or redoes as far as the list entry the user picked.
  /// </summary>
  private static void ExecuteUndoRedoList(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    UndoManager uman = doc.UndoManager as UndoManager;

    if (uman != null)
    {
      IListCommand listCommand = command as IListCommand;
      bool bUndo = (command.Name == "UndoListPopup");

      UndoUnit[] txns;
      UndoUnitEnumerator enm;
      // nFetched first holds the result code of the enumeration call, 0 on success, and is later
      // reused for the count that Next returns.
      int nFetched = (bUndo) ? uman.EnumUndoable(out enm) : uman.EnumRedoable(out enm);
      if (nFetched == 0)
      {
        // SelectedIndex k requests k+1 units in one Next call, and the last slot is the target.
        // For example, picking the third entry (index 2) allocates three slots, fetches three
        // units and passes txns[2] to UndoTo or RedoTo.
        txns = new UndoUnit[listCommand.SelectedIndex + 1];
        if (enm.Next(txns.Length, txns, out nFetched) == 0 && nFetched > 0)
        {
          if (bUndo)
            uman.UndoTo(txns[txns.Length - 1]);
          else
            uman.RedoTo(txns[txns.Length - 1]);
        }
      }
    }
  }

  /// <summary>
  /// Enables Print for text and grid content in the active document view, or for grid content in
  /// the active tool window.
  /// </summary>
  private static void UpdatePrint(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    bool bEnabled = false;
    IWindow window = ServiceManager.Windows.ActiveWindow;
    IToolWindow toolWindow = window as IToolWindow;

    IDocument doc = ServiceManager.Documents.ActiveDocument;
    // The document case applies only while the document's window is the active window and its
    // active view holds an ITextEditor or a DataViewControl.
    bEnabled = ((doc != null) && (doc.Window != null) && (doc.Window == ServiceManager.Windows.ActiveWindow) &&
                 (doc.Window.ActiveView != null) && (doc.Window.ActiveView.Control is ITextEditor || doc.Window.ActiveView.Control is DataViewControl));

    // Each tool-window condition is ORed in, so any one of the three cases is enough to enable the
    // command.
    bEnabled |= ((toolWindow != null) && (toolWindow.HostedControl is DataViewControl));
    bEnabled |= ((toolWindow != null) && (toolWindow.HostedControl is DataGridHost));

    command.Enabled = bEnabled;
  }

  /// <summary>
  /// Finds a grid in the active tool window or the active document view and shows its print
  /// preview.
  /// </summary>
  private static void ExecutePrint(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IWindowService windows = ServiceManager.Windows;

    GridControl gridControl = null;
    // An active tool window with a hosted control is checked first; the document branch runs only
    // when the active window is not such a tool window.
    IToolWindow toolWindow = (windows.ActiveWindow != null) ? windows.ActiveWindow as IToolWindow : null;
    if (toolWindow != null && toolWindow.HostedControl != null)
    {
      if (toolWindow.HostedControl is DataViewControl)
      {
        DataViewControl gridView = (DataViewControl)toolWindow.HostedControl;
        gridControl = gridView.GridControl;
      }
    }
    else if (ServiceManager.Documents.ActiveDocument != null && ServiceManager.Documents.ActiveDocument.Window.ActiveView != null)
    {
      DataViewControl gridView = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as DataViewControl;
      if (gridView != null)
      {
        gridControl = gridView.GridControl;
      }
    }

    // A print preview is shown only when a DataViewControl supplied the GridControl; for any other
    // active control nothing happens.
    if (gridControl != null)
      gridControl.ShowPrintPreview();
  }

  /// <summary>
  /// Moves the active document window to the next or previous visible view, wrapping around at
  /// either end.
  /// </summary>
  private static void SwitchDocView(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
    if (window == null)
    {
      cmdStatus = CommandStatus.Unsupported;
      return;
    }

    IDocumentViewCollection views = window.Document.Views;
    // The count comes from the ICollection interface of the view collection.
    int viewCount = ((System.Collections.ICollection)views).Count;
    int nActiveView = -1;

    // Finds the index of the active view; it stays -1 if the active view is not in the collection.
    for (int i = 0; i < viewCount; i++)
    {
      if (window.ActiveView == views[i])
      {
        nActiveView = i;
        break;
      }
    }

    int nDir = command.Name == "NextDocView" ? 1 : -1;
    int j = 1;

    // The loop tries at most viewCount-1 other views and stops at the first visible one. For
    // example, with 3 views, view 2 active and Next chosen, the index wraps from 3 to 0; if view 0
    // is hidden, it moves on to 1.
    while (j < viewCount)
    {
      nActiveView += nDir;
      if (nActiveView >= viewCount)
        nActiveView = 0;
      else if (nActiveView < 0)
        nActiveView += viewCount;
      if (views[nActiveView].Visible)
        break;
      j++;
    }

    // With a single view the loop never runs, and the active view is simply assigned again.
    window.ActiveView = views[nActiveView];
  }

  private static void NewSqlDocument(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // The document is created first and its window second; its moniker is generated from an empty
    // name and the Text editor kind.
    IDocument doc = ServiceManager.Documents.CreateDocument(
        DocumentUtils.GenerateSqlMoniker(string.Empty, "Text"),
        "Text",
        Guid.Empty, // no active package
        true,       // isNew,
        null,     // no hierarchy node
        null);    // no project item

    ServiceManager.Windows.CreateDocumentWindow(doc);
  }

  private static void ActivateDocOutline(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // The outline window is activated only if it was found.
    IToolWindow wnd = ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId);
    if ((wnd != null))
      wnd.Activate();
  }

  private static void ActivateOutput(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Output.Window.Activate();
  }

  private static void ActivateErrorList(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.ErrorList.Window.Activate();
  }

  private static void ActivateProperties(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.PropertyBrowser.Window.Activate();
  }

  private static void NewItem(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.UIShell.ShowNewItemDialog(null, null, null);
  }

  private static void EditOptions(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Options.EditOptions();
  }

  private static void SaveAll(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    // Passes null as the project to the shell's SaveProject with default options.
    ServiceManager.UIShell.SaveProject(null, SaveOptions.Default);
  }

  /// <summary>
  /// Enabled when any document is open, or when the project service is loaded and has a current
  /// project; the IsServiceLoaded check comes first, so Projects is not read when the service is
  /// absent.
  /// </summary>
  private static void UpdateSaveAll(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    command.Enabled =
      ((System.Collections.ICollection)ServiceManager.Documents).Count > 0 ||
      (ServiceManager.IsServiceLoaded(typeof(IProjectService)) && ServiceManager.Projects.CurrentProject != null);
  }

  /// <summary>
  /// Enables Save As for an active document that implements IPersistFileFormat, or for the current
  /// project while the project window is active, and names the target in the command text.
  /// </summary>
  private static void UpdateSaveAs(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDocument doc = ServiceManager.Documents.ActiveDocument;
    // The project case requires the project service to be loaded, the project window to be active
    // and a current project to exist; the && chain stops at the first false condition.
    bool prj = ServiceManager.IsServiceLoaded(typeof(IProjectService)) &&
                ServiceManager.Windows.ActiveWindow == ServiceManager.Projects.Window &&
                ServiceManager.Projects.CurrentProject != null;

    command.Enabled = (doc != null && doc is IPersistFileFormat) || prj;

    string msg = "";
    // A project takes precedence over the document, and the document moniker is shortened once
    // here and again with 40 below; when disabled, SR.SelectedItem is shown instead.
    if (command.Enabled)
    {
      if (prj)
        msg = ServiceManager.Projects.CurrentProject.Name;
      else
        msg = FileUtils.GetShortPath(doc.Moniker);
    }
    else
      msg = SR.SelectedItem;

    msg = FileUtils.GetShortPath(msg, 40);
    command.Text = string.Format(SR.SaveAsCmdText, msg);
  }

  /// <summary>
  /// Saves the current project when the project window is active or no document is open; otherwise
  /// saves the active document with Force and SaveAs.
  /// </summary>
  private static void SaveAs(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IProjectService prj = null;
    if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
      prj = ServiceManager.Projects;
    IDocumentService docMan = ServiceManager.Documents;
    IDocument doc = docMan.ActiveDocument;

    // With a project loaded but no active document, the project is saved even when its window is
    // not active.
    if (prj != null && (doc == null || ServiceManager.Windows.ActiveWindow == prj.Window) && prj.CurrentProject != null)
    {
      ServiceManager.UIShell.SaveProject(ServiceManager.Projects.CurrentProject, SaveOptions.Default | SaveOptions.SaveAs);
    }
    else
    {
      if (doc != null)
        docMan.SaveDocument(doc, SaveOptions.Force | SaveOptions.SaveAs, null);
    }
  }

  /// <summary>
  /// Always visible and Supported; enabled only while the connection service is loaded and its
  /// current connection exists and reports IsValid.
  /// </summary>
  private static void UpdateCreateObject(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    IDataConnection connection = (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService))
                                   ? ServiceManager.Connections.CurrentConnection
                                   : null);
    command.Visible = true;
    command.Enabled = connection != null && connection.IsValid;
    cmdStatus = CommandStatus.Supported;
  }

  /// <summary>
  /// Hands creation of the new object to the current connection's ConnectionSupport and reports
  /// Supported.
  /// </summary>
  private static void CreateObject(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Connections.CurrentConnection.ConnectionSupport.CreateDatabaseObject();
    cmdStatus = CommandStatus.Supported;
  }

  /// <summary>
  /// Finds the summary tool window by its configured id and activates it.
  /// </summary>
  private static void ActivateSummaryWindow(ICommand command, ref CommandStatus cmdStatus, object arg)
  {
    ServiceManager.Windows.FindToolWindow(ConfigRes.SummaryWindowId).Activate();
  }
}
