/*
 * Builds the shell's output panes, command groups, menus, standard toolbar and navigation
 * commands, and supplies the static handlers those commands run. RegisterStandardCommands is the
 * entry point: it adds three output panes, registers four command groups, calls
 * RegisterCommandsInMenus to create the menu bars and most commands, and then fills the toolbar by
 * looking up commands that step has already added. Handlers come in pairs bound through
 * ICommandTarget: an exec delegate that acts, and a query or status delegate that sets the
 * command's Enabled, Visible or Text or reports CommandStatus. The class keeps no state of its
 * own; every handler reads windows, documents and connections from ServiceManager at the moment it
 * runs.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class ShellCommandSetup
{
	/// <summary>
	/// Reads the active provider by casting the connections service to ConnectionManager; if that
	/// service is some other implementation, the direct cast throws InvalidCastException.
	/// </summary>
	public static IDatabaseProvider DatabaseProvider
	{
		get
		{
			return ((ConnectionManager)ServiceManager.Connections).ActiveProvider;
		}
	}
	
	/// <summary>
	/// Order matters here: the toolbar lookups below use FindCommand on commands that
	/// RegisterCommandsInMenus creates, so the menu step must run first.
	/// </summary>
	public static void RegisterStandardCommands(ICommandTarget commandTarget)
	{
		// Register outputs
		ServiceManager.Output.AddPane("General", ButtonCaptions.Output, 144, true);
		// The panes differ in caption, number and final flag; only the Text Result pane passes
		// false as that flag.
		ServiceManager.Output.AddPane("Text Result", ButtonCaptions.TextResult, 438, false);
		ServiceManager.Output.AddPane("SQL Log", ButtonCaptions.SqlLog, 145, true);

		//
		// Register command groups
		//
		
		ICommandService commands = ServiceManager.Commands;
		
		// All four groups are registered with Guid.Empty, and every command added in this class
		// goes into GroupStandard.
		commands.RegisterCommandGroup(ConfigRes.GroupStandard, Guid.Empty);
		commands.RegisterCommandGroup(ConfigRes.GroupDocument, Guid.Empty);
		commands.RegisterCommandGroup(ConfigRes.GroupDebugger, Guid.Empty);
		commands.RegisterCommandGroup(ConfigRes.GroupTextEditor, Guid.Empty);
		
		//
		// Add menu commands
		//
		
		RegisterCommandsInMenus(commandTarget);

		//
		// Add toolbars
		//
		
		ICommand cmd;

		// The toolbar is made visible right after creation, before any buttons are added; the
		// buttons then appear in call order.
		ICommandBar toolBar =
			ServiceManager.CommandBars.Add(CommandBarType.ToolBar, ConfigRes.Standard, ButtonCaptions.Standard);
			toolBar.Visible = true;
		
		// The AddControl flag is true only for New SQL Editor and Open File, splitting the buttons
		// into two runs.
		cmd = commands.FindCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, true);
		cmd = commands.FindCommand(ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, false);
		cmd = commands.FindCommand(ConfigRes.CmdNewObject, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, false);
		cmd = commands.FindCommand(ConfigRes.CmdFileNewFile, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, false);
		cmd = commands.FindCommand(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, true);
		cmd = commands.FindCommand(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard);
		toolBar.AddControl(cmd, false);

		//
		// Add accelerators
		//
		
		cmd = commands.AddCommand(
			ConfigRes.CmdNextDocView, ConfigRes.GroupStandard, 
			ConfigRes.CategoryWindow, String.Empty, String.Empty, -1, false, true);
		
		// These navigation commands get empty text and description and -1 as their number, and are
		// not placed on any bar here.
		cmd = commands.AddCommand(
			ConfigRes.CmdPrevDocView, ConfigRes.GroupStandard, 
			ConfigRes.CategoryWindow, String.Empty, String.Empty, -1, false, true);
		
		cmd = commands.AddCommand(
			ConfigRes.CmdNextDocument, ConfigRes.GroupStandard, 
			ConfigRes.CategoryWindow, String.Empty, String.Empty, -1, false, true);
		
		cmd = commands.AddCommand(
			ConfigRes.CmdPrevDocument, ConfigRes.GroupStandard, 
			ConfigRes.CategoryWindow, String.Empty, String.Empty, -1, false, true);
		
		//
		// Add keyboard shortcuts
		//
		cmd = commands.AddCommand(
			ConfigRes.CmdRefresh, ConfigRes.GroupStandard,
			ConfigRes.CategoryView, ButtonCaptions.RefreshText, ButtonCaptions.RefreshDesc, 207);
		
		// Refresh, Stop Refresh and Rename are created under the View category but not added to a
		// bar in this method.
		cmd = commands.AddCommand(
			ConfigRes.CmdStopRefresh, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.StopRefreshText, ButtonCaptions.StopRefreshDesc, 208);

		cmd = commands.AddCommand(
			ConfigRes.CmdRename, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.RenameDesc, ButtonCaptions.RenameText, -1);

		//
		// Command handlers
		//
		
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdNextDocView, ConfigRes.GroupStandard, new CommandHandler(CmdNextDocView), null);

		// Next and Previous view share CmdNextDocView, which reads sender.Name to pick a
		// direction; neither has a query delegate.
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdPrevDocView, ConfigRes.GroupStandard, new CommandHandler(CmdNextDocView), null);
	}
	
	/// <summary>
	/// Creates the main menu bar and its File, Edit, View and Project submenus, adds the commands,
	/// puts some of them on those menus, and binds their handlers. Items appear on a menu in the
	/// order they are added.
	/// </summary>
	private static void RegisterCommandsInMenus(ICommandTarget commandTarget)
	{
		ICommand cmd;
		// This local is the same service as ServiceManager.Commands; both forms are used below and
		// behave the same.
		ICommandService commands = ServiceManager.Commands;
		
		// The root bar is created first with an empty parent, because every submenu below names
		// ConfigRes.MainMenuBar as its parent.
		ServiceManager.CommandBars.Add(CommandBarType.MenuBar, "", ConfigRes.MainMenuBar, ButtonCaptions.MainMenu, 0);
		
		//
		// File commands
		//
		
		ICommandBar fileMenuBar = ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.FileMenuBar, ButtonCaptions.File, 510);

		// A nested bar under the File menu, found by the File bar's id rather than the returned
		// object.
		ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.FileMenuBar, ConfigRes.FileNewMenuBar, ButtonCaptions.FileNew, 510);
		
		// The three "new" commands pass two extra flags; New Object differs from the others by
		// passing false as the last one.
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard,
			ConfigRes.CategoryFile, ButtonCaptions.NewSqlText, ButtonCaptions.NewSqlDesc, 200, true, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard,
			ConfigRes.CategoryFile, ButtonCaptions.NewQueryText, ButtonCaptions.NewQueryDesc, 201, true, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdNewObject, ConfigRes.GroupStandard,
			ConfigRes.CategoryFile, ButtonCaptions.NewObjectText, ButtonCaptions.NewObjectDesc, 202, true, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdOpenFile, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.OpenText, ButtonCaptions.OpenDesc, 100);
		// Open, Save, Save As, Save All and Print go onto the File menu in this order; the true
		// flags start new runs at Save and Print.
		fileMenuBar.AddControl(cmd, false);
			
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.SaveText, String.Empty, 101);
		fileMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdFileSaveAs, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.SaveAsText, ButtonCaptions.SaveAsDesc, -1);
		fileMenuBar.AddControl(cmd, false);
	
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdSaveAll, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.SaveAllText, ButtonCaptions.SaveAllDesc, 102);
		fileMenuBar.AddControl(cmd, false);
	
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdFilePrint, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.PrintText, ButtonCaptions.PrintDesc, 103);
		fileMenuBar.AddControl(cmd, true);

		// Reopen submenus for recent files and projects, also parented by the File bar's id.
		ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.FileMenuBar, ConfigRes.FileRecentFilesMenuBar, ButtonCaptions.FileReopenFiles, 2510);

		ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.FileMenuBar, ConfigRes.FileRecentProjectsMenuBar, ButtonCaptions.FileReopenProjects, 2520);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdFileMoveToProject, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.MoveToProjectText, String.Empty, -1, false, false);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdExit, ConfigRes.GroupStandard, 
			ConfigRes.CategoryFile, ButtonCaptions.ExitText, ButtonCaptions.ExitDesc, -1);
			// Exit is forced on at creation; it gets no query handler in this method.
			cmd.Enabled = true;
			
		//
		// Edit commands
		//

		ICommandBar editMenuBar = ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.EditMenuBar, ButtonCaptions.Edit, 520);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdUndo, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.UndoText, ButtonCaptions.UndoDesc, 104);
		// Undo, Redo, Cut, Copy and Paste make up the Edit menu; the true flags start runs at Undo
		// and at Cut.
		editMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdRedo, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.RedoText, ButtonCaptions.RedoDesc, 105);
		editMenuBar.AddControl(cmd, false);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdCut, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.CutText, ButtonCaptions.CutDesc, 106);
		editMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdCopy, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.CopyText, ButtonCaptions.CopyDesc, 107);
		editMenuBar.AddControl(cmd, false);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdPaste, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.PasteText, ButtonCaptions.PasteDesc, 108);
		editMenuBar.AddControl(cmd, false);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdDelete, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.DeleteText, ButtonCaptions.DeleteDesc, 209);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdSelectAll, ConfigRes.GroupStandard, 
			ConfigRes.CategoryEdit, ButtonCaptions.SelectAllText, ButtonCaptions.SelectAllDesc, -1);

		//
		// View commands
		//

		ICommandBar viewMenuBar = ServiceManager.CommandBars.Add(
			CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.ViewMenuBar, ButtonCaptions.View, 530);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.ExplorerText, ButtonCaptions.ExplorerDesc, 109);
		cmd.Enabled = true;
		// The Explorer item uses the overload that takes a control type and a number instead of
		// the boolean flag.
		viewMenuBar.AddControl(cmd, CommandBarControlType.Separator, 1010);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdViewDataWindow, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.DataViewText, ButtonCaptions.DataViewDesc, 110);
		// Each View item is enabled at creation and activates its window through a handler that
		// has no query delegate.
		cmd.Enabled = true;
		viewMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdViewCodeTemplates, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.CodeTemplatesText, ButtonCaptions.CodeTemplatesDesc, 138);
		cmd.Enabled = true;
		viewMenuBar.AddControl(cmd, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdViewLobViewer, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.LobText, ButtonCaptions.LobDesc, 111);
		cmd.Enabled = true;
		viewMenuBar.AddControl(cmd, false);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdViewFindObjectResults, ConfigRes.GroupStandard, 
			ConfigRes.CategoryView, ButtonCaptions.FindObjectResultsText, ButtonCaptions.FindObjectResultsDesc, 304);
		cmd.Enabled = true;
		viewMenuBar.AddControl(cmd, false);

		//
		// Database commands
		//

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdNewConnection, ConfigRes.GroupStandard, 
			ConfigRes.CategoryDatabase, ButtonCaptions.NewConnText, ButtonCaptions.NewConnDesc, 206, true, true);
	
	    // Added through the local commands variable; it is the same service used on the
	    // surrounding lines.
	    cmd = commands.AddCommand(
			ConfigRes.CmdDatabaseFind, ConfigRes.GroupStandard, 
			ConfigRes.CategoryDatabase, ButtonCaptions.FindObjectsText, ButtonCaptions.FindObjectDesc, 303, true, true);

		//
		// View - Project commands
		//

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectBar, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.ProjectToolbarText, null, -1);
		cmd.Enabled = true;
			
		// This overload builds the Project menu from the CmdProjectBar command instead of a
		// caption id, under the main menu.
		ICommandBar projectMenuBar = 
			ServiceManager.CommandBars.Add(cmd, CommandBarType.MenuBar, ConfigRes.MainMenuBar, 550);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.DeployText, ButtonCaptions.DeployDesc, -1);
		projectMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.DeployOrderText, ButtonCaptions.DeployOrderDesc, -1);
		projectMenuBar.AddControl(cmd, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.AddConnText, ButtonCaptions.AddConnDesc, 206);
		// Add Connection passes the same number, 206, as New Connection; Add Existing File shares
		// 100 with Open.
		projectMenuBar.AddControl(cmd, true);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.AddNewFileText, ButtonCaptions.AddNewFileDesc, 135);
		projectMenuBar.AddControl(cmd, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.AddExistingFileText, ButtonCaptions.AddExistingFileDesc, 100);
		projectMenuBar.AddControl(cmd, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.AddFolderText, ButtonCaptions.AddFolderDesc, 128);
		projectMenuBar.AddControl(cmd, false);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.ExcludeText, ButtonCaptions.ExcludeDesc, -1);
		projectMenuBar.AddControl(cmd, true);
		
		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.ExportText, ButtonCaptions.ExportDesc, -1);
		// Export to Script is the only Project item forced on at creation.
		cmd.Enabled = true;
		projectMenuBar.AddControl(cmd, true);

		cmd = ServiceManager.Commands.AddCommand(
			ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard, 
			ConfigRes.CategoryProject, ButtonCaptions.CancelText, ButtonCaptions.CancelDesc, -1);
		projectMenuBar.AddControl(cmd, true);

		//
		// Command handlers
		//

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdNewObject, ConfigRes.GroupStandard, 
			new CommandHandler(CmdNewObjectExec), new CommandHandler(CmdNewObjectQuery));

		// Save reports NotSupported from its exec delegate; its query delegate sets the menu text
		// and enabled state.
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, 
			new CommandHandler(CmdSaveFileExec), new CommandHandler(CmdSaveFileQuery));

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdUndo, ConfigRes.GroupStandard, 
			new CommandHandler(CmdUndoExec), new CommandHandler(CmdUndoQuery));
		
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdRedo, ConfigRes.GroupStandard, 
			new CommandHandler(CmdRedoExec), new CommandHandler(CmdRedoQuery));

		// Cut, Copy and Paste share one exec and one status delegate, and both branch on
		// sender.Name to choose the clipboard action.
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdCut, ConfigRes.GroupStandard, 
			new CommandHandler(CmdCutCopyPasteExec), new CommandHandler(CmdCutCopyPasteStatus));

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdCopy, ConfigRes.GroupStandard, 
			new CommandHandler(CmdCutCopyPasteExec), new CommandHandler(CmdCutCopyPasteStatus));

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdPaste, ConfigRes.GroupStandard, 
			new CommandHandler(CmdCutCopyPasteExec), new CommandHandler(CmdCutCopyPasteStatus));

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdFilePrint, ConfigRes.GroupStandard, 
			new CommandHandler(CmdPrintExec), new CommandHandler(CmdPrintStatus));

		// Command handlers to window
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard, new CommandHandler(CmdExplorerExec), null);
		
		// Window commands pass null as the query delegate, so nothing here updates their state
		// after creation.
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdViewDataWindow, ConfigRes.GroupStandard, new CommandHandler(CmdDataViewExec), null);
			
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdViewCodeTemplates, ConfigRes.GroupStandard, new CommandHandler(CmdCodeTemplates), null);
			
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdViewLobViewer, ConfigRes.GroupStandard, new CommandHandler(CmdLob), null);

		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdViewFindObjectResults, ConfigRes.GroupStandard, new CommandHandler(CmdFindObjectResults), null);
		
		// Command handlers - database
		
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdNewConnection, ConfigRes.GroupStandard, new CommandHandler(CmdNewConnection), null);
		
		commandTarget.RegisterCommandHandlers(
			ConfigRes.CmdDatabaseFind, ConfigRes.GroupStandard, new CommandHandler(CmdFindObjects), null);
	}

	#region Command handlers

	#region Command Handlers to Other Windows
		
	/// <summary>
	/// Only activates the explorer window; status is left as the caller passed it.
	/// </summary>
	private static void
	CmdExplorerExec(ICommand sender, ref CommandStatus status)
	{
		ServiceManager.Explorer.Window.Activate();
	}

	private static void
	CmdDataViewExec(ICommand sender, ref CommandStatus status)
	{
		ServiceManager.DataView.Window.Activate();
	}

	/// <summary>
	/// Looks the tool window up by id and activates it, so the window must already be registered
	/// under that id.
	/// </summary>
	private static void
	CmdCodeTemplates(ICommand sender, ref CommandStatus status)
	{
		IWindow win = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
		win.Activate();
	}

	private static void
	CmdLob(ICommand sender, ref CommandStatus status)
	{
		IWindow win = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId);
		win.Activate();
	}

	private static void
	CmdFindObjectResults(ICommand sender, ref CommandStatus status)
	{
		IWindow win = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId);
		win.Activate();
	}

	/// <summary>
	/// Prompting for a connection and adding it are left entirely to the connections service.
	/// </summary>
	private static void CmdNewConnection(ICommand sender, ref CommandStatus status)
	{
		ServiceManager.Connections.PromptAndAddConnection();
	}

	/// <summary>
	/// Opens the find-objects tool window already bound to the current connection, when there is
	/// one. ConnectOnActivate is set before activation so the control can connect when it is shown.
	/// </summary>
	private static void CmdFindObjects(ICommand sender, ref CommandStatus status)
	{
		IToolWindow win = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
		IFindObjectControl ctrl = (IFindObjectControl)win.HostedControl;
		((IConnectable)ctrl).ConnectOnActivate = true;
		IDataConnectionSupport connSupport = null;

		// Setup initial dataconnection
		try
		{
			// With no current connection the control keeps whatever connection support and
			// database it already held.
			if (ServiceManager.Connections.CurrentConnection != null)
			{
				connSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				((IConnectable)ctrl).ConnectionSupport = connSupport; 
				// The control starts its search in the connection's current database.
				ctrl.InitialDatabase = connSupport.Database;
			}
		}
		finally
		{
			((IWindow)win).Activate();
		}
	}

	#endregion

	// Menu File

	private static void CmdSaveFileExec(ICommand sender, ref CommandStatus status)
	{
		// Reports NotSupported on every call and saves nothing here.
		status = CommandStatus.NotSupported;
	}

	/// <summary>
	/// Sets the Save item's caption to "Save" plus a shortened path, and enables it when there is
	/// something to save. With no active document window it reports NotSupported and leaves the
	/// caption as it was.
	/// </summary>
	private static void CmdSaveFileQuery(ICommand sender, ref CommandStatus status)
	{
		IDocumentWindow docWin = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
		if (docWin == null) { status = CommandStatus.NotSupported; return; }
		IDocument document = docWin.Document;

		bool enabled = false;
		string shortPath = "";
		
		// With no document, or when the project manager window is active, Save targets the current
		// project and is enabled only if a project is open.
		if (document == null || ServiceManager.Windows.ActiveWindow == ServiceManager.ProjectManager.Window)
		{
			enabled = ServiceManager.ProjectManager.CurrentProject != null;
			if (enabled)
				// Command is used to save current project
				shortPath = FileUtils.GetShortPath(ServiceManager.ProjectManager.CurrentProject.Name, 40);
		}
		else
		{
			// A modified document is always savable; an unchanged one only if it is new and is not
			// a database-object document. A new unsaved SQL document is enabled at once, while a
			// new database-object document waits until it is modified.
			enabled = document.Modified || (document.IsNew && !(document is IDbObjectDocument));
			// A new document has no file yet, so its Name is shown; otherwise the file path is
			// shortened with a limit argument of 40.
			shortPath = FileUtils.GetShortPath(document.IsNew ? document.Name : document.FileName, 40);
		}
		// If the path came out empty, the document name is the fallback, and "Selected Items" is
		// the last resort.
		if (document != null && MiscUtils.IsEmpty(shortPath)) shortPath = FileUtils.GetShortPath(document.Name, 40);
		if (MiscUtils.IsEmpty(shortPath)) shortPath = "Selected Items";

		// For example, with ButtonCaptions.SaveText "Save" and short path "query1.sql", the item
		// reads "Save query1.sql".
		sender.Text = ButtonCaptions.SaveText + " " + shortPath;
		sender.Enabled = enabled;
	}

	/// <summary>
	/// Decides whether Cut, Copy or Paste applies to the focused control. The clipboard user is the
	/// active view's control in a document window, or the hosted control in a tool window.
	/// </summary>
	private static void CmdCutCopyPasteStatus(ICommand sender, ref CommandStatus status)
	{
		bool result = false;
		IClipboardUser clipUser = null;
		IWindow window = ServiceManager.Windows.ActiveWindow;

		if (window is IDocumentWindow)
			clipUser = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
		else if (window is IToolWindow)
			clipUser = ((IToolWindow)window).HostedControl as IClipboardUser;

		// With this flag false, only a clipboard user whose control contains keyboard focus is
		// asked about its abilities.
		bool simulateFocus = false;
			
		if (clipUser != null)
		{
			// The cast requires every IClipboardUser reached here to be a Control; any other type
			// would throw InvalidCastException.
			if (simulateFocus || ((Control)clipUser).ContainsFocus)
			{
				string cmdName = sender.Name;
				if (cmdName == ConfigRes.CmdPaste)
					result = clipUser.CanPaste;
				else if (cmdName == ConfigRes.CmdCopy)
					result = clipUser.CanCopy;
				else if (cmdName == ConfigRes.CmdCut)
					result = clipUser.CanCut;
					
				// The item is made visible and its enabled state follows the matching CanPaste,
				// CanCopy or CanCut.
				sender.Visible = true;
				sender.Enabled = result;
			}
		}
		
		// Reports Supported only when the specific action is possible; without focus, Visible and
		// Enabled are left untouched.
		status = result ? CommandStatus.Supported : CommandStatus.NotSupported;
	}

	/// <summary>
	/// Performs the clipboard action named by sender.Name on the same control the status handler
	/// finds, but without checking focus.
	/// </summary>
	private static void CmdCutCopyPasteExec(ICommand sender, ref CommandStatus status)
	{
		IClipboardUser clipUser = null;
		IWindow window = ServiceManager.Windows.ActiveWindow;

		if (window is IDocumentWindow)
			clipUser = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
		else if (window is IToolWindow)
			clipUser = ((IToolWindow)window).HostedControl as IClipboardUser;

		string cmdName = sender.Name;
		// Supported is kept whenever a clipboard user is found, even if the command name matches
		// none of the three actions.
		status = CommandStatus.Supported;

		if (clipUser != null)
		{
			if (cmdName == ConfigRes.CmdPaste)
				clipUser.Paste();
			else if (cmdName == ConfigRes.CmdCopy)
				clipUser.Copy();
			else if (cmdName == ConfigRes.CmdCut)
				clipUser.Cut();
		}
		else
		{
			status = CommandStatus.NotSupported;
		}
	}

	/// <summary>
	/// Walks up the Parent chain from c, so c itself counts as a child of parent when they are
	/// equal. A null c, or reaching the top without a match, returns false.
	/// </summary>
	private static bool IsControlChildOf(Control c, Control parent)
	{
		while (c != null)
		{
			if (c == parent) return true;
			c = c.Parent;
		}
		return false;
	}

	/// <summary>
	/// Returns the active text editor only when it is visible and sits inside the hosted control of
	/// the active tool window. When a document window is active this returns null, so the undo and
	/// redo handlers fall back to the document.
	/// </summary>
	private static ITextEditor FindDocTextEditor(IDocument doc)
	{
		ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;
		if (editor == null || !((Control)editor).Visible) return null;

		if (ServiceManager.Windows.ActiveWindow is IToolWindow &&
		    IsControlChildOf(editor as Control, ((IToolWindow)ServiceManager.Windows.ActiveWindow).HostedControl))
			return editor;
		
		return null;
	}

	/// <summary>
	/// An editor inside a tool window takes priority; otherwise the active document undoes only if
	/// its own window is the active one, and any other case reports NotSupported.
	/// </summary>
	private static void CmdUndoExec(ICommand sender, ref CommandStatus status)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = FindDocTextEditor(doc);
		
		if (editor != null) { editor.Undo(); return; }
		if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
			{ doc.Undo(); return; }
		
		status = CommandStatus.NotSupported;
	}

	/// <summary>
	/// Reports NotSupported when neither an editor nor a document in the active window applies;
	/// otherwise only Enabled changes, following CanUndo.
	/// </summary>
	private static void CmdUndoQuery(ICommand sender, ref CommandStatus status)
	{
		// Check if nothing to do
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = FindDocTextEditor(doc);
		if ((doc == null || doc.Window != ServiceManager.Windows.ActiveWindow) &&
		    editor == null)
		    { status = CommandStatus.NotSupported; return; }

		if (editor != null) sender.Enabled = editor.CanUndo;
		else sender.Enabled = doc != null && doc.CanUndo;
	}

	/// <summary>
	/// Mirrors CmdUndoExec, calling Redo with the same editor-first priority.
	/// </summary>
	private static void CmdRedoExec(ICommand sender, ref CommandStatus status)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = FindDocTextEditor(doc);

		if (editor != null) { editor.Redo(); return; }
		if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
			{ doc.Redo(); return; }

		status = CommandStatus.NotSupported;
	}

	/// <summary>
	/// Mirrors CmdUndoQuery, with Enabled following CanRedo.
	/// </summary>
	private static void CmdRedoQuery(ICommand sender, ref CommandStatus status)
	{
		// Check if nothing to do
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = FindDocTextEditor(doc);
		if ((doc == null || doc.Window != ServiceManager.Windows.ActiveWindow) &&
		    editor == null)
		    { status = CommandStatus.NotSupported; return; }

		if (editor != null) sender.Enabled = editor.CanRedo;
		else sender.Enabled = doc != null && doc.CanRedo;
	}

	/// <summary>
	/// Enables Print whenever any window is active, without checking whether it can print, so the
	/// exec handler may still report NotSupported.
	/// </summary>
	private static void CmdPrintStatus(ICommand sender, ref CommandStatus status)
	{
		if (ServiceManager.Windows.ActiveWindow != null)
		{
			sender.Visible = true;
			sender.Enabled = true;
			status = CommandStatus.Supported;
		}
		else
		{
			status = CommandStatus.NotSupported;
		}
	}

	/// <summary>
	/// Picks a print target by priority: a grid in the active tool window first, then the active
	/// document's text editor or grid. Text editors print directly, and grids open a print preview.
	/// </summary>
	private static void CmdPrintExec(ICommand sender, ref CommandStatus status)
	{
		IWindowService windows = ServiceManager.Windows;
		DevExpress.XtraGrid.GridControl grid = null;

		IToolWindow toolWin = 
			windows.ActiveWindow != null && windows.ActiveWindow is IToolWindow
			? ((IToolWindow)windows.ActiveWindow) : null;

		// An active tool window with a hosted control blocks the document branch, even when that
		// control is not a DataViewControl.
		if (toolWin != null && toolWin.HostedControl != null)
		{
			// First priority - toolwindows

			if (toolWin.HostedControl is DataViewControl)
			{
				DataViewControl gridCtrl = (DataViewControl)toolWin.HostedControl;
				grid = gridCtrl.GridControl;
			}
		}
		else if (ServiceManager.Documents.ActiveDocument != null)
		{
			// Next priority - active document

			ITextEditor textEditor = 
				ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as ITextEditor;
			// The document's active view decides the target: a text editor prints itself, and
			// otherwise its grid is used when the control is a DataViewControl.
			if (textEditor != null)
			{
				textEditor.Print();
			}
			else
			{
				DataViewControl gridCtrl = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as DataViewControl;
				if (gridCtrl != null) grid = gridCtrl.GridControl;
			}
		}

		// Print preview is shown only for a grid found in one of the two branches above.
		if (grid != null)
		{
			grid.ShowPrintPreview();
		}
		else
		{
			status = CommandStatus.NotSupported;
		}
	}
	
	/// <summary>
	/// Moves the active document window to the next or previous visible view, wrapping around both
	/// ends. For example, with three views and index 2 active, Next goes to 3, wraps to 0, and
	/// skips on to 1 if view 0 is hidden.
	/// </summary>
	private static void CmdNextDocView(ICommand sender, ref CommandStatus status)
	{
		IDocumentWindow docWin = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
		if (docWin == null) { status = CommandStatus.NotSupported; return; }
			
		IDocumentViewCollection views = docWin.Document.Views;
		// The count is read through the non-generic ICollection interface of the view collection.
		int viewCount = ((System.Collections.ICollection)views).Count;

		// Stays -1 if the active view is not in the collection, so Next then starts at index 0.
		int currView = -1;
		for (int i = 0; i < viewCount; i++)
			if (docWin.ActiveView == views[i])
			{
				currView = i;
				break;
			}

		// What is "previous" and what is "next"
		int shift = sender.Name == ConfigRes.CmdNextDocView ? 1 : -1;

		// At most viewCount - 1 steps are taken, so the search never comes back round to the
		// starting view; with a single view the loop does not run and the view is unchanged.
		for (int i = 1; i < viewCount; i++)
		{
			currView += shift;

			// Wrap in both directions
			if (currView >= viewCount)
				currView = 0;
			else if (currView < 0)
				currView += viewCount;

			if (!views[currView].Visible) continue;
			
			break;
		}
		
		// Show view
		docWin.ActiveView = views[currView];
	}
	#endregion

	/// <summary>
	/// Dereferences CurrentConnection directly, relying on CmdNewObjectQuery to enable the command
	/// only when a valid connection exists.
	/// </summary>
	private static void CmdNewObjectExec(ICommand sender, ref CommandStatus status) 
	{
		ServiceManager.Connections.CurrentConnection.ConnectionSupport.CreateDatabaseObject();
		status = CommandStatus.Supported;
	}

	/// <summary>
	/// The item stays visible but is enabled only when there is a current connection and it reports
	/// IsValid.
	/// </summary>
	private static void CmdNewObjectQuery(ICommand sender, ref CommandStatus status) 
	{
		IDataConnection currConnection = ServiceManager.Connections.CurrentConnection;
		sender.Visible = true;
		sender.Enabled = currConnection != null && currConnection.IsValid;
		status = CommandStatus.Supported;
	}
}
