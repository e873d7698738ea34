/*
 * Builds the standard command set at startup and supplies the static handlers behind it.
 * RegisterStandardCommands creates the output panes, command groups and shortcut contexts. It then
 * calls RegisterMenus, which adds the commands to the command service and to the menu bars, and
 * after that fills a toolbar by looking those same commands up again, so the menus must be
 * registered first. Most commands are wired to an execute delegate and often an update delegate
 * through ICommandTarget.RegisterCommandHandlers. Update delegates set Enabled, Visible, Checked,
 * Text or the ref status, and execute delegates act on whatever window, document, editor or
 * project ServiceManager reports as active at call time. The class has no fields, so each call
 * reads its context afresh.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using DevExpress.XtraGrid;
using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

internal class CommandSetup
{
	/// <summary>
	/// Returns the provider that the connection adapter's f method yields. UpdateOpenFile enables
	/// Open only when this is non-null, and OpenFile passes its Guid for each file it opens.
	/// </summary>
	public static IDatabaseProvider GetCurrentProvider()
	{
		// The cast requires ServiceManager.Connections to be a ConnectionAdapter at run time; any
		// other implementation makes this line throw InvalidCastException.
		return ((ConnectionAdapter) ServiceManager.Connections).f();
	}

	public static void RegisterStandardCommands(ICommandTarget target)
	{
		// Output panes are added before any command, each keyed by the literal name shown and
		// given a resource string, an image number and a flag that is true for two of the three
		// panes.
		ServiceManager.Output.AddPane("General", ResourceStrings.la(), 144, true);
		ServiceManager.Output.AddPane("Text Result", ResourceStrings.k8(), 438, false);
		ServiceManager.Output.AddPane("SQL Log", ResourceStrings.k9(), 145, true);
		ICommandService commands = ServiceManager.Commands;
		// Both groups are registered before any AddCommand or FindCommand call that passes
		// GroupStandard, because each command is looked up by its name together with its group.
		commands.RegisterCommandGroup(ConfigRes.GroupStandard, Guid.Empty);
		commands.RegisterCommandGroup(ConfigRes.GroupDocument, Guid.Empty);
		// These shortcut contexts are added by fixed string keys with localized display names from
		// the resource classes.
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("CodeTemplates", ResourceStrings.adn());
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("DatabaseExplorer", ResourceStrings.adm());
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("ObjectView", ResourceStrings.adh());
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("ProjectManager", ResourceStrings.adg());
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("SecurityManager", GlossaryRes.SecurityManager);
		ServiceManager.CommandBars.ShortcutManager.Contexts.Add("SessionManager", ResourceStrings.gr());
		// RegisterMenus must run before the toolbar block below. That block only calls
		// FindCommand, and those commands exist only after RegisterMenus has added them.
		CommandSetup.RegisterMenus(target);
		ICommand command;
		// The standard toolbar is created visible. Every button on it is an existing command found
		// by name and group, so the toolbar and the menus share the same ICommand objects and the
		// same handlers.
		ICommandBar commandBar = ServiceManager.CommandBars.Add(CommandBarType.ToolStrip, ConfigRes.Standard, ResourceStrings.fi());
		commandBar.Visible = true;
		// FindCommand here returns the command that RegisterMenus created. The bool passed to
		// AddControl alternates across the buttons and is passed through as given.
		command = commands.FindCommand(ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard);
		commandBar.AddControl(command, false);
		command = commands.FindCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
		commandBar.AddControl(command, true);
		command = commands.FindCommand(ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard);
		commandBar.AddControl(command, false);
		command = commands.FindCommand(ConfigRes.CmdNewObject, ConfigRes.GroupStandard);
		commandBar.AddControl(command, false);
		command = commands.FindCommand(ConfigRes.CmdFileNewFile, ConfigRes.GroupStandard);
		commandBar.AddControl(command, false);
		command = commands.FindCommand(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard);
		commandBar.AddControl(command, true);
		command = commands.FindCommand(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard);
		commandBar.AddControl(command, false);
		command = commands.FindCommand(ConfigRes.CmdToolsOptions, ConfigRes.GroupStandard);
		commandBar.AddControl(command, true);
		// The four document-navigation commands are added here with empty texts and no menu or
		// toolbar control. They are reached only through the handlers registered at the end of
		// this method.
		command = commands.AddCommand(ConfigRes.CmdNextDocView, ConfigRes.GroupStandard, ConfigRes.CategoryWindow, string.Empty, string.Empty, -1, false, true);
		command = commands.AddCommand(ConfigRes.CmdPrevDocView, ConfigRes.GroupStandard, ConfigRes.CategoryWindow, string.Empty, string.Empty, -1, false, true);
		command = commands.AddCommand(ConfigRes.CmdNextDocument, ConfigRes.GroupStandard, ConfigRes.CategoryWindow, string.Empty, string.Empty, -1, false, true);
		command = commands.AddCommand(ConfigRes.CmdPrevDocument, ConfigRes.GroupStandard, ConfigRes.CategoryWindow, string.Empty, string.Empty, -1, false, true);
		// Refresh, StopRefresh and Rename get a category, texts and an image number here, but this
		// method registers no handlers for them.
		command = commands.AddCommand(ConfigRes.CmdRefresh, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.io(), ResourceStrings.@in(), 207);
		command = commands.AddCommand(ConfigRes.CmdStopRefresh, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.du(), ResourceStrings.dt(), 208);
		command = commands.AddCommand(ConfigRes.CmdRename, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.ic(), ResourceStrings.ib(), -1);
		// Next and previous view share SwitchDocumentView, which reads command.Name to choose the
		// direction. The null second argument means no update delegate is registered.
		target.RegisterCommandHandlers(ConfigRes.CmdNextDocView, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SwitchDocumentView), null);
		target.RegisterCommandHandlers(ConfigRes.CmdPrevDocView, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SwitchDocumentView), null);
		// Both directions share NextDocument, which does not look at command.Name, so the two
		// commands behave alike.
		target.RegisterCommandHandlers(ConfigRes.CmdNextDocument, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NextDocument), null);
		target.RegisterCommandHandlers(ConfigRes.CmdPrevDocument, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NextDocument), null);
	}

	/// <summary>
	/// Adds every file, edit, find, view, project and tools command to the command service, places
	/// most of them on menu bars with a position number, and then binds each to its execute and
	/// update delegates on the target.
	/// </summary>
	private static void RegisterMenus(ICommandTarget target)
	{
		ICommandService commands = ServiceManager.Commands;
		// One main-menu bar is created under the tools menu bar id. The File and New aliases below
		// both point to it, so the file commands land on this same bar.
		ICommandBar toolsMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, BdsConfigRes.BdsToolsMenuBar, ConfigRes.MainMenuBar, "Devart Developer Tools", 0);
		ICommandBar fileMenu = toolsMenu;
		ICommandBar newMenu = toolsMenu;
		// This AddCommand overload takes two trailing bools. The New File command is then placed
		// on the bar as a text control at position 110.
		ICommand command = commands.AddCommand(ConfigRes.CmdFileNewFile, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.oh(), ResourceStrings.og(), 135, true, true);
		newMenu.AddControl(command, CommandBarControlType.Text, 110);
		// New SQL editor, new query builder and new object are created here but not put on any
		// menu. RegisterStandardCommands later finds them and puts them on the toolbar.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.np(), ResourceStrings.nn(), 200, true, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.nv(), ResourceStrings.nt(), 201, true, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdNewObject, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.n4(), ResourceStrings.n3(), 202, true, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.l4(), ResourceStrings.l3(), 100);
		// Text controls on the shared bar are ordered by these position numbers, 120 up to 230 for
		// the file commands in this block.
		fileMenu.AddControl(command, CommandBarControlType.Text, 120);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFileProjectOpen, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.s0(), ResourceStrings.sz(), 133, true, true);
		fileMenu.AddControl(command, CommandBarControlType.Text, 130);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFileCloseProject, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.tb(), ResourceStrings.ta(), -1);
		fileMenu.AddControl(command, CommandBarControlType.Text, 140);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.g9(), string.Empty, 101);
		fileMenu.AddControl(command, CommandBarControlType.Text, 210);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFileSaveAs, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.sw(), ResourceStrings.sv(), -1);
		fileMenu.AddControl(command, CommandBarControlType.Text, 220);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdSaveAll, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.hf(), ResourceStrings.he(), 102);
		fileMenu.AddControl(command, CommandBarControlType.Text, 230);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFilePrint, ConfigRes.GroupStandard, ConfigRes.CategoryFile, ResourceStrings.s4(), ResourceStrings.s3(), 103);
		// Print uses the AddControl overload that takes only a bool and gives no position number.
		fileMenu.AddControl(command, false);
		// The edit menu is created with a null parent and hidden. Its commands still get handlers,
		// so they can run without the menu being shown.
		ICommandBar editMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, null, ConfigRes.EditMenuBar, ResourceStrings.xj(), 20);
		editMenu.Visible = false;
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdUndo, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.b1(), ResourceStrings.b0(), 104);
		editMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdRedo, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.@is(), ResourceStrings.ir(), 105);
		editMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdCut, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.ac5(), ResourceStrings.ac4(), 106);
		editMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdCopy, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.adc(), ResourceStrings.adb(), 107);
		editMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdPaste, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.kr(), ResourceStrings.kq(), 108);
		editMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdDelete, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.w5(), ResourceStrings.w4(), 209);
		editMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.gy(), ResourceStrings.gx(), -1);
		editMenu.AddControl(command, true);
		// The find and replace menu is also created hidden, with its four search commands under
		// it.
		ICommandBar findMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, null, ConfigRes.EditFindReplaceMenuBar, ResourceStrings.vy(), 30);
		findMenu.Visible = false;
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditFind, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.w3(), ResourceStrings.w2(), 1900, true, true);
		findMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditReplace, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.wu(), ResourceStrings.wt(), 1901, true, true);
		findMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdFindInFiles, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.w1(), ResourceStrings.w0(), 1902, true, true);
		findMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdReplaceInFiles, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.v2(), ResourceStrings.v1(), 1903, true, true);
		findMenu.AddControl(command, false);
		// Goto is placed on the hidden edit menu rather than on the find menu created just above.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditGoto, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.ws(), ResourceStrings.wr(), -1);
		editMenu.AddControl(command, false);
		// Passing ConfigRes.EditMenuBar as the parent nests the advanced submenu under the edit
		// menu, at position 2510.
		ICommandBar advancedMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, ConfigRes.EditMenuBar, ConfigRes.EditAdvancedMenuBar, ResourceStrings.xk(), 2510);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditMakeUpper, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.wd(), ResourceStrings.wc(), -1);
		advancedMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditMakeLower, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.wf(), ResourceStrings.we(), -1);
		advancedMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditViewSpaces, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vl(), ResourceStrings.vk(), 1922);
		advancedMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditWordWrap, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vj(), ResourceStrings.vi(), 1921);
		advancedMenu.AddControl(command, false);
		// The outlining submenu is nested under the edit menu in the same way, at position 2530.
		// Its four commands share the UpdateOutlining delegate.
		ICommandBar outliningMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, ConfigRes.EditMenuBar, ConfigRes.EditOutliningMenuBar, ResourceStrings.v9(), 2530);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditToggleExpansion, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vp(), ResourceStrings.vo(), -1);
		outliningMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditToggleAllOutlining, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vt(), ResourceStrings.vs(), -1);
		outliningMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditStopOutlining, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vv(), ResourceStrings.vu(), -1);
		outliningMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdEditStartOutlining, ConfigRes.GroupStandard, ConfigRes.CategoryEdit, ResourceStrings.vx(), ResourceStrings.vw(), -1);
		outliningMenu.AddControl(command, false);
		// The view menu bar is created under a literal parent id, and its commands are each
		// enabled explicitly as they are added.
		ICommandBar viewMenu = ServiceManager.CommandBars.Add(CommandBarType.MainMenu, "ViewsMenu", ConfigRes.ViewMenuBar, "Devart Developer Tools", 60);
		// The explorer command is placed twice: on the view menu at 1010 and on the tools bar at
		// position 0.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.a8(), ResourceStrings.a7(), 109);
		command.Enabled = true;
		viewMenu.AddControl(command, CommandBarControlType.Text, 1010);
		toolsMenu.AddControl(command, CommandBarControlType.Text, 0);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewProjectManager, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.aq(), ResourceStrings.ap(), 136);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewDataWindow, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.bf(), ResourceStrings.be(), 110);
		command.Enabled = true;
		viewMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewObjectView, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.ay(), ResourceStrings.ax(), 137);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewDocOutline, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.bd(), ResourceStrings.bc(), 1713);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewCodeTemplates, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.bj(), ResourceStrings.bi(), 138);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		// Output and properties are created and enabled but get no menu control here. They are
		// still reachable through their handlers and any shortcut bound to them.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewOutput, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.at(), ResourceStrings.@as(), 112);
		command.Enabled = true;
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewErrorList, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.ba(), ResourceStrings.a9(), 114);
		command.Enabled = true;
		viewMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewProperties, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.ao(), ResourceStrings.an(), 113);
		command.Enabled = true;
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewLobViewer, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.a0(), ResourceStrings.az(), 111);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewFindTextResults, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.a2(), ResourceStrings.a1(), 1904);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdViewFindObjectResults, ConfigRes.GroupStandard, ConfigRes.CategoryView, ResourceStrings.a6(), ResourceStrings.a5(), 304);
		command.Enabled = true;
		viewMenu.AddControl(command, false);
		// New Connection gets no control here. Find Database Object is added with the local
		// commands reference and placed on the view menu at 2035.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdNewConnection, ConfigRes.GroupStandard, ConfigRes.CategoryDatabase, ResourceStrings.ok(), ResourceStrings.oj(), 206, true, true);
		command = commands.AddCommand(ConfigRes.CmdDatabaseFind, ConfigRes.GroupStandard, ConfigRes.CategoryDatabase, ResourceStrings.acv(), ResourceStrings.acu(), 303, true, true);
		viewMenu.AddControl(command, CommandBarControlType.Text, 2035);
		// This command only backs the project menu. Its update delegate, UpdateProjectBar, shows
		// the menu only while a project is open.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectBar, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jt(), null, -1);
		command.Enabled = true;
		// The project menu is built from the command above, so hiding that command hides the whole
		// menu.
		ICommandBar projectMenu = ServiceManager.CommandBars.Add(command, CommandBarType.MainMenu, ConfigRes.MainMenuBar, 550);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jp(), ResourceStrings.jo(), -1);
		projectMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jn(), ResourceStrings.jm(), -1);
		projectMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.j1(), ResourceStrings.j0(), 206);
		projectMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jv(), ResourceStrings.ju(), 135);
		projectMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jz(), ResourceStrings.jy(), 100);
		projectMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jx(), ResourceStrings.jw(), 128);
		projectMenu.AddControl(command, false);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.jl(), ResourceStrings.jk(), -1);
		projectMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.ji(), ResourceStrings.jh(), -1);
		// Export to Script is enabled once here and gets no update delegate below, so it keeps
		// this state.
		command.Enabled = true;
		projectMenu.AddControl(command, true);
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard, ConfigRes.CategoryProject, ResourceStrings.js(), ResourceStrings.jr(), -1);
		projectMenu.AddControl(command, true);
		// Options goes on the same tools bar that holds the file commands.
		command = ServiceManager.Commands.AddCommand(ConfigRes.CmdToolsOptions, ConfigRes.GroupStandard, ConfigRes.CategoryTools, ResourceStrings.aw(), ResourceStrings.av(), 119);
		command.Enabled = true;
		toolsMenu.AddControl(command, true);
		// From here on each command is bound to an execute delegate and an update delegate. A null
		// in either place registers none for that role.
		target.RegisterCommandHandlers(ConfigRes.CmdNewObject, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NewObject), new CommandHandler(CommandSetup.UpdateNewObject));
		target.RegisterCommandHandlers(ConfigRes.CmdFileNewFile, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NewFile), null);
		target.RegisterCommandHandlers(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NewSqlEditor), null);
		target.RegisterCommandHandlers(ConfigRes.CmdNewQueryBuilder, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NewQueryBuilder), null);
		target.RegisterCommandHandlers(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.OpenFile), new CommandHandler(CommandSetup.UpdateOpenFile));
		target.RegisterCommandHandlers(ConfigRes.CmdSaveAll, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SaveAll), new CommandHandler(CommandSetup.UpdateSaveAll));
		target.RegisterCommandHandlers(ConfigRes.CmdFileProjectOpen, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.OpenProject), null);
		target.RegisterCommandHandlers(ConfigRes.CmdFileCloseProject, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.CloseProject), new CommandHandler(CommandSetup.UpdateCloseProject));
		target.RegisterCommandHandlers(ConfigRes.CmdFileSaveAs, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SaveAs), new CommandHandler(CommandSetup.UpdateSaveAs));
		// Move To Project gets only an update delegate. That delegate sets its visibility and
		// text, but no execute delegate is bound in this method.
		target.RegisterCommandHandlers(ConfigRes.CmdFileMoveToProject, ConfigRes.GroupStandard, null, new CommandHandler(CommandSetup.UpdateMoveToProject));
		target.RegisterCommandHandlers(ConfigRes.CmdDelete, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Delete), new CommandHandler(CommandSetup.UpdateDelete));
		target.RegisterCommandHandlers(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SelectAll), new CommandHandler(CommandSetup.UpdateSelectAll));
		target.RegisterCommandHandlers(ConfigRes.CmdEditFind, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Find), new CommandHandler(CommandSetup.UpdateFind));
		target.RegisterCommandHandlers(ConfigRes.CmdEditReplace, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Replace), new CommandHandler(CommandSetup.UpdateReplace));
		target.RegisterCommandHandlers(ConfigRes.CmdFindInFiles, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.FindInFiles), new CommandHandler(CommandSetup.UpdateFindInFiles));
		target.RegisterCommandHandlers(ConfigRes.CmdReplaceInFiles, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ReplaceInFiles), new CommandHandler(CommandSetup.UpdateReplaceInFiles));
		target.RegisterCommandHandlers(ConfigRes.CmdEditGoto, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.GotoLine), new CommandHandler(CommandSetup.UpdateGoto));
		// Upper and lower case share UpdateChangeCase, which requires a focused, writable text
		// editor.
		target.RegisterCommandHandlers(ConfigRes.CmdEditMakeUpper, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.MakeUpper), new CommandHandler(CommandSetup.UpdateChangeCase));
		target.RegisterCommandHandlers(ConfigRes.CmdEditMakeLower, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.MakeLower), new CommandHandler(CommandSetup.UpdateChangeCase));
		target.RegisterCommandHandlers(ConfigRes.CmdEditViewSpaces, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ToggleViewSpaces), new CommandHandler(CommandSetup.UpdateViewSpaces));
		target.RegisterCommandHandlers(ConfigRes.CmdEditWordWrap, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ToggleWordWrap), new CommandHandler(CommandSetup.UpdateWordWrap));
		// All four outlining commands share UpdateOutlining, which needs a focused editor with a
		// non-null Parser.
		target.RegisterCommandHandlers(ConfigRes.CmdEditToggleExpansion, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ToggleExpansion), new CommandHandler(CommandSetup.UpdateOutlining));
		target.RegisterCommandHandlers(ConfigRes.CmdEditToggleAllOutlining, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ToggleAllOutlining), new CommandHandler(CommandSetup.UpdateOutlining));
		target.RegisterCommandHandlers(ConfigRes.CmdEditStopOutlining, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.StopOutlining), new CommandHandler(CommandSetup.UpdateOutlining));
		target.RegisterCommandHandlers(ConfigRes.CmdEditStartOutlining, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.StartOutlining), new CommandHandler(CommandSetup.UpdateOutlining));
		target.RegisterCommandHandlers(ConfigRes.CmdViewProjectManager, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowProjectManager), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewObjectView, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowObjectView), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewDocOutline, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowDocOutline), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewOutput, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowOutput), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewErrorList, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowErrorList), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewFindTextResults, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowFindResults), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewProperties, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowProperties), null);
		target.RegisterCommandHandlers(ConfigRes.CmdToolsOptions, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.EditOptions), null);
		target.RegisterCommandHandlers(ConfigRes.CmdProjectBar, ConfigRes.GroupStandard, null, new CommandHandler(CommandSetup.UpdateProjectBar));
		// Every project command is forwarded to the current project through ExecuteProjectCommand
		// and UpdateProjectCommand. The project itself decides what each command name does.
		target.RegisterCommandHandlers(ConfigRes.CmdProjectDeploy, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectDeployOrder, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectAddConnection, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectAddNewFile, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectAddExFile, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectAddFolder, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectExclude, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdProjectExportToScript, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), null);
		target.RegisterCommandHandlers(ConfigRes.CmdProjectCancelDeploy, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteProjectCommand), new CommandHandler(CommandSetup.UpdateProjectCommand));
		target.RegisterCommandHandlers(ConfigRes.CmdSaveFile, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.SaveFile), new CommandHandler(CommandSetup.UpdateSaveFile));
		target.RegisterCommandHandlers(ConfigRes.CmdUndo, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Undo), new CommandHandler(CommandSetup.UpdateUndo));
		target.RegisterCommandHandlers(ConfigRes.CmdRedo, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Redo), new CommandHandler(CommandSetup.UpdateRedo));
		// Cut, Copy and Paste share one pair of delegates, which pick the operation by comparing
		// command.Name.
		target.RegisterCommandHandlers(ConfigRes.CmdCut, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteClipboard), new CommandHandler(CommandSetup.UpdateClipboard));
		target.RegisterCommandHandlers(ConfigRes.CmdCopy, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteClipboard), new CommandHandler(CommandSetup.UpdateClipboard));
		target.RegisterCommandHandlers(ConfigRes.CmdPaste, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ExecuteClipboard), new CommandHandler(CommandSetup.UpdateClipboard));
		target.RegisterCommandHandlers(ConfigRes.CmdFilePrint, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.Print), new CommandHandler(CommandSetup.UpdatePrint));
		target.RegisterCommandHandlers(ConfigRes.CmdViewExplorer, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowExplorer), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewDataWindow, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowDataWindow), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewCodeTemplates, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowCodeTemplates), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewLobViewer, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowLobViewer), null);
		target.RegisterCommandHandlers(ConfigRes.CmdViewFindObjectResults, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.ShowFindObjectResults), null);
		target.RegisterCommandHandlers(ConfigRes.CmdNewConnection, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.NewConnection), null);
		target.RegisterCommandHandlers(ConfigRes.CmdDatabaseFind, ConfigRes.GroupStandard, new CommandHandler(CommandSetup.FindDatabaseObject), null);
	}

	/// <summary>
	/// Brings the explorer tool window forward. It always succeeds from the command's point of
	/// view, because status is left unchanged.
	/// </summary>
	private static void ShowExplorer(ICommand command, ref CommandStatus status)
	{
		ServiceManager.Explorer.Window.Activate();
	}

	/// <summary>
	/// Activates the data view tool window held by the DataView service.
	/// </summary>
	private static void ShowDataWindow(ICommand command, ref CommandStatus status)
	{
		ServiceManager.DataView.Window.Activate();
	}

	/// <summary>
	/// Looks up the code templates tool window by its id and activates it. The as-cast yields null
	/// if the found object is not an IWindow.
	/// </summary>
	private static void ShowCodeTemplates(ICommand command, ref CommandStatus status)
	{
		(ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId) as IWindow).Activate();
	}

	/// <summary>
	/// Activates the LOB viewer tool window found by its configured id.
	/// </summary>
	private static void ShowLobViewer(ICommand command, ref CommandStatus status)
	{
		(ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId) as IWindow).Activate();
	}

	/// <summary>
	/// Activates the tool window that lists object search results.
	/// </summary>
	private static void ShowFindObjectResults(ICommand command, ref CommandStatus status)
	{
		(ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId) as IWindow).Activate();
	}

	/// <summary>
	/// Delegates entirely to the connection service, which prompts for and adds a new connection.
	/// </summary>
	private static void NewConnection(ICommand command, ref CommandStatus status)
	{
		ServiceManager.Connections.PromptAndAddConnection();
	}

	/// <summary>
	/// Opens the find-object tool window. When a connection is current, it first hands that
	/// connection's support and database to the hosted control, so the search starts against it.
	/// </summary>
	private static void FindDatabaseObject(ICommand command, ref CommandStatus status)
	{
		IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
		// The hosted control is cast directly, so the tool window's control must implement
		// IFindObjectControl and also IConnectable.
		IFindObjectControl findObjectControl = (IFindObjectControl) toolWindow.HostedControl;
		((IConnectable) findObjectControl).ConnectOnActivate = true;
		// Setting ConnectOnActivate before the window is shown lets the control connect when it
		// becomes active.
		IDataConnectionSupport connectionSupport = null;
		try
		{
			// With no current connection, the control keeps whatever connection support it already
			// had, and only the window is activated.
			if (ServiceManager.Connections.CurrentConnection != null)
			{
				connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				((IConnectable) findObjectControl).ConnectionSupport = connectionSupport;
				// InitialDatabase is taken from the same connection support just assigned, so both
				// values describe one connection.
				findObjectControl.InitialDatabase = connectionSupport.Database;
			}
		}
		finally
		{
			((IWindow) toolWindow).Activate();
		}
	}

	/// <summary>
	/// Saves the active document, or the current project when no document is active or the project
	/// manager window has focus.
	/// </summary>
	private static void SaveFile(ICommand command, ref CommandStatus status)
	{
		IDocumentService documents = ServiceManager.Documents;
		IDocument activeDocument = documents.ActiveDocument;
		// The project branch wins whenever the project manager window is active, even if a
		// document is also open. This matches the test in UpdateSaveFile.
		if (activeDocument == null || ServiceManager.Windows.ActiveWindow == ServiceManager.ProjectManager.Window)
		{
			if (ServiceManager.ProjectManager.CurrentProject != null)
			{
				IProject currentProject = ServiceManager.ProjectManager.CurrentProject;
				// The project is saved in ProjectSaveMode.Save, and the method returns before
				// touching any document.
				ServiceManager.ProjectManager.SaveProject(currentProject, ProjectSaveMode.Save);
				return;
			}
		}
		// The second argument is true only for a new document that has not been modified; any
		// other document passes false.
		documents.SaveDocument(activeDocument, activeDocument.IsNew && !activeDocument.Modified, null);
	}

	/// <summary>
	/// Sets both the enabled state and the caption of Save. The caption is the resource text plus a
	/// shortened name of the project or document that SaveFile would act on.
	/// </summary>
	private static void UpdateSaveFile(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		bool enabled = false;
		string text = "";
		// This test is the same as in SaveFile, so the caption always names the target that
		// SaveFile will choose.
		if (activeDocument == null || ServiceManager.Windows.ActiveWindow == ServiceManager.ProjectManager.Window)
		{
			// In project mode, Save is enabled only when a project is open, and its name is
			// shortened with a limit of 40.
			enabled = (ServiceManager.ProjectManager.CurrentProject != null);
			if (enabled)
			{
				text = FileUtils.GetShortPath(ServiceManager.ProjectManager.CurrentProject.Name, 40);
			}
		}
		else
		{
			// A document is saveable when it is modified, or when it is new and not an
			// IDbObjectDocument. For example, an unmodified new SQL script enables Save, while an
			// unmodified new database object document does not.
			enabled = (activeDocument.Modified || (activeDocument.IsNew && !(activeDocument is IDbObjectDocument)));
			// New documents show their Name, because they have no file yet. Saved ones show their
			// FileName.
			text = FileUtils.GetShortPath(activeDocument.IsNew ? activeDocument.Name : activeDocument.FileName, 40);
		}
		// If the chosen text came out empty, for instance when there is no project and a document
		// is present, the document's Name is used instead.
		if (activeDocument != null && MiscUtils.IsEmpty(text))
		{
			text = FileUtils.GetShortPath(activeDocument.Name, 40);
		}
		// The caption is rebuilt on every update, with a space between the resource text and the
		// shortened path.
		command.Text = ResourceStrings.g9() + " " + text;
		command.Enabled = enabled;
	}

	/// <summary>
	/// Decides whether Cut, Copy or Paste is available. It first prefers a focused text editor,
	/// then the control of the active document view, then the hosted control of the active tool
	/// window.
	/// </summary>
	private static void UpdateClipboard(ICommand command, ref CommandStatus status)
	{
		bool editorFocused = false;
		IClipboardUser clipboardUser = null;
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		// The cast to Control assumes the editor object is also a WinForms control. Only direct
		// focus counts at this step.
		if (activeEditor != null && ((Control) activeEditor).Focused)
		{
			clipboardUser = activeEditor;
			editorFocused = true;
		}
		else
		{
			IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
			if (activeWindow is IDocumentWindow)
			{
				clipboardUser = (((IDocumentWindow) activeWindow).ActiveView.Control as IClipboardUser);
			}
			else if (activeWindow is IToolWindow)
			{
				clipboardUser = (((IToolWindow) activeWindow).HostedControl as IClipboardUser);
			}
		}
		bool enabled = false;
		// A non-editor candidate is used only when its control contains focus. Without this check,
		// a document window's view could enable clipboard commands while focus sits elsewhere in
		// that window.
		if (clipboardUser != null && (editorFocused || (clipboardUser as Control).ContainsFocus))
		{
			string name = command.Name;
			// The command name decides which capability flag is read. A name that is none of the
			// three leaves enabled false.
			if (name == ConfigRes.CmdPaste)
			{
				enabled = clipboardUser.CanPaste;
			}
			else if (name == ConfigRes.CmdCopy)
			{
				enabled = clipboardUser.CanCopy;
			}
			else if (name == ConfigRes.CmdCut)
			{
				enabled = clipboardUser.CanCut;
			}
			// Visible and Enabled are set only inside this branch. When no candidate has focus,
			// they keep their previous values and only status reports Disabled.
			command.Visible = true;
			command.Enabled = enabled;
		}
		// Status is None exactly when one of the capability checks returned true. Otherwise it is
		// Disabled.
		status = (enabled ? CommandStatus.None : CommandStatus.Disabled);
	}

	/// <summary>
	/// Runs the clipboard operation named by the command on the same candidate that UpdateClipboard
	/// picks, except that here the focus of a non-editor candidate is not checked.
	/// </summary>
	private static void ExecuteClipboard(ICommand command, ref CommandStatus status)
	{
		IClipboardUser clipboardUser = null;
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		if (activeEditor != null && ((Control) activeEditor).Focused)
		{
			clipboardUser = activeEditor;
		}
		else
		{
			IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
			if (activeWindow is IDocumentWindow)
			{
				clipboardUser = (((IDocumentWindow) activeWindow).ActiveView.Control as IClipboardUser);
			}
			else if (activeWindow is IToolWindow)
			{
				clipboardUser = (((IToolWindow) activeWindow).HostedControl as IClipboardUser);
			}
		}
		string name = command.Name;
		// Status starts as None. It turns Disabled only when no candidate exists, not when the
		// name matches none of the three operations.
		status = CommandStatus.None;
		if (clipboardUser != null)
		{
			if (name == ConfigRes.CmdPaste)
			{
				clipboardUser.Paste();
				return;
			}
			if (name == ConfigRes.CmdCopy)
			{
				clipboardUser.Copy();
				return;
			}
			if (name == ConfigRes.CmdCut)
			{
				clipboardUser.Cut();
				return;
			}
		}
		else
		{
			status = CommandStatus.Disabled;
		}
	}

	/// <summary>
	/// Walks up the Parent chain from control. It returns true if parent is the control itself or
	/// any ancestor. A null control returns false right away.
	/// </summary>
	private static bool IsChildOf(Control parent, Control control)
	{
		while (control != null)
		{
			if (control == parent)
			{
				return true;
			}
			control = control.Parent;
		}
		return false;
	}

	/// <summary>
	/// Returns the active text editor only if it is visible and sits inside the hosted control of
	/// the active tool window; otherwise it returns null. The document argument does not take part
	/// in the decision.
	/// </summary>
	private static ITextEditor GetToolWindowEditor(IDocument document)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		if (activeEditor == null || !((Control) activeEditor).Visible)
		{
			return null;
		}
		// The IsChildOf test keeps an editor that belongs to a document window from being treated
		// as a tool window editor, so Undo and Redo fall back to the document in that case.
		if (ServiceManager.Windows.ActiveWindow is IToolWindow && CommandSetup.IsChildOf(((IToolWindow) ServiceManager.Windows.ActiveWindow).HostedControl, activeEditor as Control))
		{
			return activeEditor;
		}
		return null;
	}

	/// <summary>
	/// Undo first goes to an editor inside the active tool window. Otherwise it undoes the active
	/// document only when that document's window is the active window. With neither, status becomes
	/// Disabled.
	/// </summary>
	private static void Undo(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = CommandSetup.GetToolWindowEditor(activeDocument);
		if (editor != null)
		{
			editor.Undo();
			return;
		}
		if (activeDocument != null && activeDocument.Window == ServiceManager.Windows.ActiveWindow)
		{
			activeDocument.Undo();
			return;
		}
		status = CommandStatus.Disabled;
	}

	/// <summary>
	/// Mirrors the choice made in Undo. With neither target, only status is set to Disabled. With a
	/// target, Enabled follows the CanUndo of whichever one Undo would use.
	/// </summary>
	private static void UpdateUndo(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = CommandSetup.GetToolWindowEditor(activeDocument);
		// The tool window editor takes priority. For example, with a document open but focus in a
		// tool window editor, the editor's CanUndo decides.
		if ((activeDocument == null || activeDocument.Window != ServiceManager.Windows.ActiveWindow) && editor == null)
		{
			status = CommandStatus.Disabled;
			return;
		}
		if (editor != null)
		{
			command.Enabled = editor.CanUndo;
			return;
		}
		command.Enabled = (activeDocument != null && activeDocument.CanUndo);
	}

	/// <summary>
	/// Same order as Undo: first the tool window editor, then the active document whose window is
	/// active, otherwise Disabled.
	/// </summary>
	private static void Redo(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = CommandSetup.GetToolWindowEditor(activeDocument);
		if (editor != null)
		{
			editor.Redo();
			return;
		}
		if (activeDocument != null && activeDocument.Window == ServiceManager.Windows.ActiveWindow)
		{
			activeDocument.Redo();
			return;
		}
		status = CommandStatus.Disabled;
	}

	/// <summary>
	/// Mirrors UpdateUndo but reads CanRedo, so Redo and its update stay in step.
	/// </summary>
	private static void UpdateRedo(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		ITextEditor editor = CommandSetup.GetToolWindowEditor(activeDocument);
		if ((activeDocument == null || activeDocument.Window != ServiceManager.Windows.ActiveWindow) && editor == null)
		{
			status = CommandStatus.Disabled;
			return;
		}
		if (editor != null)
		{
			command.Enabled = editor.CanRedo;
			return;
		}
		command.Enabled = (activeDocument != null && activeDocument.CanRedo);
	}

	/// <summary>
	/// Print is enabled when the active document's own window is active and its view shows a text
	/// editor or a grid host, or when the active tool window hosts a grid host.
	/// </summary>
	private static void UpdatePrint(ICommand command, ref CommandStatus status)
	{
		bool enabled = false;
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
		enabled = (activeDocument != null && activeDocument.Window != null && activeDocument.Window == ServiceManager.Windows.ActiveWindow && activeDocument.Window.ActiveView != null && (activeDocument.Window.ActiveView.Control is ITextEditor || activeDocument.Window.ActiveView.Control is GridHostControl));
		// The or-assignment adds the tool window case without undoing a true result from the
		// document check above.
		enabled |= (toolWindow != null && toolWindow.HostedControl is GridHostControl);
		command.Enabled = enabled;
	}

	/// <summary>
	/// Prints from the active tool window's grid, or else from the active document's view. Text
	/// editors print themselves directly; grids open a print preview.
	/// </summary>
	private static void Print(ICommand command, ref CommandStatus status)
	{
		IWindowService windows = ServiceManager.Windows;
		GridControl gridControl = null;
		IToolWindow toolWindow = (windows.ActiveWindow != null && windows.ActiveWindow is IToolWindow) ? ((IToolWindow) windows.ActiveWindow) : null;
		// When the active window is a tool window with a hosted control, the document branch is
		// skipped entirely. A tool window without a grid host therefore prints nothing, even if a
		// printable document is open.
		if (toolWindow != null && toolWindow.HostedControl != null)
		{
			if (toolWindow.HostedControl is GridHostControl)
			{
				GridHostControl gridHost = (GridHostControl) toolWindow.HostedControl;
				// al() on the grid host supplies the grid control whose print preview is shown
				// below.
				gridControl = gridHost.al();
			}
		}
		else if (ServiceManager.Documents.ActiveDocument != null)
		{
			// This line reads Window.ActiveView without null checks, so it relies on an active
			// document having a window with an active view.
			ITextEditor textEditor = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as ITextEditor;
			if (textEditor != null)
			{
				textEditor.Print();
			}
			else
			{
				GridHostControl documentGridHost = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as GridHostControl;
				if (documentGridHost != null)
				{
					gridControl = documentGridHost.al();
				}
			}
		}
		// Shared exit for both grid cases: the preview is shown once, whichever branch found the
		// grid.
		if (gridControl != null)
		{
			gridControl.ShowPrintPreview();
		}
	}

	/// <summary>
	/// Moves the document window to its next or previous visible view, wrapping around. For
	/// example, with three views and view 2 active, Next tries 0 and then 1 until it finds one that
	/// is Visible.
	/// </summary>
	private static void SwitchDocumentView(ICommand command, ref CommandStatus status)
	{
		IDocumentWindow documentWindow = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
		if (documentWindow == null)
		{
			// Without an active document window there is nothing to switch, so status reports
			// Disabled.
			status = CommandStatus.Disabled;
			return;
		}
		IDocumentViewCollection views = documentWindow.Document.Views;
		int count = ((ICollection) views).Count;
		int index = -1;
		// Finds the position of the current view. If it is not found, index stays -1, and Next
		// then starts at 0 while Previous wraps from -2 to count-2.
		for (int i = 0; i < count; i++)
		{
			if (documentWindow.ActiveView == views[i])
			{
				index = i;
				break;
			}
		}
		// Only CmdNextDocView moves forward. Every other command name, including the previous-view
		// command, steps backward.
		int step = (command.Name == ConfigRes.CmdNextDocView) ? 1 : -1;
		// At most count-1 candidates are tried, so the current view is never chosen again unless
		// there is only one view. If no candidate is visible, the last one tried is used.
		for (int j = 1; j < count; j++)
		{
			index += step;
			if (index >= count)
			{
				index = 0;
			}
			else if (index < 0)
			{
				// Adding count brings a step below zero back into range. For example, index 0
				// stepping back with count 3 becomes -1 + 3 = 2.
				index += count;
			}
			if (views[index].Visible)
			{
				break;
			}
		}
		documentWindow.ActiveView = views[index];
	}

	/// <summary>
	/// Asks for a provider and, unless the dialog yields null, creates a text document for that
	/// provider's Guid and opens a document window for it.
	/// </summary>
	private static void NewSqlEditor(ICommand command, ref CommandStatus status)
	{
		IDatabaseProvider provider = ProviderSelectionDialog.GetProvider();
		if (provider != null)
		{
			// b.ajf builds the name from an empty string and the document type. The trailing true
			// and the two nulls are passed to CreateDocument unchanged.
			IDocument document = ServiceManager.Documents.CreateDocument(global::b.ajf(string.Empty, ConfigRes.Text), provider.Guid, ConfigRes.Text, true, null, null);
			ServiceManager.Windows.CreateDocumentWindow(document);
		}
	}

	/// <summary>
	/// Same flow as NewSqlEditor, but with the Design document type, so a query builder document is
	/// created instead.
	/// </summary>
	private static void NewQueryBuilder(ICommand command, ref CommandStatus status)
	{
		IDatabaseProvider provider = ProviderSelectionDialog.GetProvider();
		if (provider != null)
		{
			IDocument document = ServiceManager.Documents.CreateDocument(global::b.ajf(string.Empty, ConfigRes.Design), provider.Guid, ConfigRes.Design, true, null, null);
			ServiceManager.Windows.CreateDocumentWindow(document);
		}
	}

	/// <summary>
	/// Delete is enabled only while the active text editor holds focus. When it is not enabled,
	/// status is also set to Disabled.
	/// </summary>
	private static void UpdateDelete(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && ((Control) activeEditor).Focused);
		if (!command.Enabled)
		{
			status = CommandStatus.Disabled;
		}
	}

	/// <summary>
	/// Re-checks the same focus condition before deleting, so a stale enabled state cannot delete
	/// in an editor that has lost focus.
	/// </summary>
	private static void Delete(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		if (activeEditor == null || !((Control) activeEditor).Focused)
		{
			status = CommandStatus.Disabled;
			return;
		}
		activeEditor.Delete();
	}

	/// <summary>
	/// Find and Replace hand off to FindReplaceHelper with the matching SearchMode. Their update
	/// delegates require a focused text editor.
	/// </summary>
	private static void Find(ICommand command, ref CommandStatus status)
	{
		FindReplaceHelper.StartSearch(SearchMode.Find);
	}

	private static void UpdateFind(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && ((Control) activeEditor).Focused);
	}

	private static void Replace(ICommand command, ref CommandStatus status)
	{
		FindReplaceHelper.StartSearch(SearchMode.Replace);
	}

	private static void UpdateReplace(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && ((Control) activeEditor).Focused);
	}

	private static void FindInFiles(ICommand command, ref CommandStatus status)
	{
		FindReplaceHelper.StartSearch(SearchMode.FindInFiles);
	}

	/// <summary>
	/// Find in Files is always enabled, because searching files does not depend on an active
	/// editor.
	/// </summary>
	private static void UpdateFindInFiles(ICommand command, ref CommandStatus status)
	{
		command.Enabled = true;
	}

	private static void ReplaceInFiles(ICommand command, ref CommandStatus status)
	{
		FindReplaceHelper.StartSearch(SearchMode.ReplaceInFiles);
	}

	/// <summary>
	/// Replace in Files is likewise always enabled.
	/// </summary>
	private static void UpdateReplaceInFiles(ICommand command, ref CommandStatus status)
	{
		command.Enabled = true;
	}

	/// <summary>
	/// Goto Line is enabled only for a focused active editor. GotoLine relies on this and calls the
	/// editor without a null check.
	/// </summary>
	private static void UpdateGoto(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && (activeEditor as Control).Focused);
	}

	private static void GotoLine(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.GoToLine();
	}

	/// <summary>
	/// Case changes need a focused editor that is not ReadOnly, so read-only text keeps the
	/// commands disabled.
	/// </summary>
	private static void UpdateChangeCase(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && (activeEditor as Control).Focused && !activeEditor.ReadOnly);
	}

	/// <summary>
	/// ChangeCase(true) gives upper case and ChangeCase(false) lower case. Both act on the current
	/// active editor.
	/// </summary>
	private static void MakeUpper(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.ChangeCase(true);
	}

	private static void MakeLower(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.ChangeCase(false);
	}

	/// <summary>
	/// View Spaces is enabled only when a focused editor sits in a document window. It shows as
	/// checked only when enabled and the ShowWhiteSpaces option is true.
	/// </summary>
	private static void UpdateViewSpaces(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && (activeEditor as Control).Focused && ServiceManager.Windows.ActiveWindow is IDocumentWindow);
		// The option value is unboxed with a bool cast, so the ShowWhiteSpaces entry must hold a
		// bool.
		command.Checked = (command.Enabled && (bool) ServiceManager.Options.GetValue("ShowWhiteSpaces"));
	}

	/// <summary>
	/// Flips the global ShowWhiteSpaces option and then raises OnOptionsChanged. Without that
	/// event, open editors would not pick up the new value until some other options change.
	/// </summary>
	private static void ToggleViewSpaces(ICommand command, ref CommandStatus status)
	{
		bool showWhiteSpaces = (bool) ServiceManager.Options.GetValue("ShowWhiteSpaces");
		ServiceManager.Options.SetValue("ShowWhiteSpaces", !showWhiteSpaces);
		ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Same pattern as UpdateViewSpaces for the WordWrap option, but without the document-window
	/// requirement, so tool window editors also enable it.
	/// </summary>
	private static void UpdateWordWrap(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && (activeEditor as Control).Focused);
		command.Checked = (command.Enabled && (bool) ServiceManager.Options.GetValue("WordWrap"));
	}

	/// <summary>
	/// Toggles the shared WordWrap option for all editors and raises the options-changed event so
	/// they reapply it.
	/// </summary>
	private static void ToggleWordWrap(ICommand command, ref CommandStatus status)
	{
		bool wordWrap = (bool) ServiceManager.Options.GetValue("WordWrap");
		ServiceManager.Options.SetValue("WordWrap", !wordWrap);
		ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Outlining commands need a focused editor that has a Parser, since the editor's outlining
	/// works from the parsed text.
	/// </summary>
	private static void UpdateOutlining(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		command.Enabled = (activeEditor != null && (activeEditor as Control).Focused && activeEditor.Parser != null);
	}

	/// <summary>
	/// ToggleOutlining(false) toggles at the current position and ToggleOutlining(true) toggles all
	/// regions. Both go through the active editor.
	/// </summary>
	private static void ToggleExpansion(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.ToggleOutlining(false);
	}

	private static void ToggleAllOutlining(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.ToggleOutlining(true);
	}

	/// <summary>
	/// Stop and Start set the editor's OutliningMode property to 0 and 1 respectively.
	/// </summary>
	private static void StopOutlining(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.SetProperty(TextEditorProperty.OutliningMode, 0);
	}

	private static void StartOutlining(ICommand command, ref CommandStatus status)
	{
		ServiceManager.TextEditors.ActiveEditor.SetProperty(TextEditorProperty.OutliningMode, 1);
	}

	/// <summary>
	/// Activates the project manager tool window found by its id.
	/// </summary>
	private static void ShowProjectManager(ICommand command, ref CommandStatus status)
	{
		(ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId) as IWindow).Activate();
	}

	/// <summary>
	/// Unlike the other Show handlers, this one checks the lookup for null and does nothing if the
	/// outline window is not found.
	/// </summary>
	private static void ShowDocOutline(ICommand command, ref CommandStatus status)
	{
		IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId);
		if (toolWindow != null)
		{
			((IWindow) toolWindow).Activate();
		}
	}

	/// <summary>
	/// Activates the object view tool window found by its id.
	/// </summary>
	private static void ShowObjectView(ICommand command, ref CommandStatus status)
	{
		(ServiceManager.Windows.FindToolWindow(ConfigRes.ObjectViewWindowId) as IWindow).Activate();
	}

	/// <summary>
	/// Output, error list and properties are reached through their services' Window properties
	/// rather than through a lookup by id.
	/// </summary>
	private static void ShowOutput(ICommand command, ref CommandStatus status)
	{
		ServiceManager.Output.Window.Activate();
	}

	private static void ShowErrorList(ICommand command, ref CommandStatus status)
	{
		ServiceManager.ErrorList.Window.Activate();
	}

	private static void ShowProperties(ICommand command, ref CommandStatus status)
	{
		ServiceManager.PropertyBrowser.Window.Activate();
	}

	/// <summary>
	/// Prompts to open a project. isNew is true only when the command's name equals
	/// CmdFileProjectNew, and it is forwarded to OpenProjectWithPrompt.
	/// </summary>
	private static void OpenProject(ICommand command, ref CommandStatus status)
	{
		bool isNew = command.Name == ConfigRes.CmdFileProjectNew;
		((ProjectManager2) ServiceManager.ProjectManager).OpenProjectWithPrompt(isNew);
	}

	/// <summary>
	/// Close Project is enabled only while a project is open.
	/// </summary>
	private static void UpdateCloseProject(ICommand command, ref CommandStatus status)
	{
		command.Enabled = (ServiceManager.ProjectManager.CurrentProject != null);
	}

	/// <summary>
	/// The cast requires the project manager service to be a ProjectManager2, which provides
	/// CloseProject.
	/// </summary>
	private static void CloseProject(ICommand command, ref CommandStatus status)
	{
		((ProjectManager2) ServiceManager.ProjectManager).CloseProject();
	}

	/// <summary>
	/// The project menu bar is built from this command, so this visibility rule shows or hides the
	/// whole project menu.
	/// </summary>
	private static void UpdateProjectBar(ICommand command, ref CommandStatus status)
	{
		command.Visible = (ServiceManager.ProjectManager.CurrentProject != null);
	}

	/// <summary>
	/// Lets the current project decide a project command's status when it implements
	/// ICommandTarget. Otherwise the command is disabled and status is left unchanged.
	/// </summary>
	private static void UpdateProjectCommand(ICommand command, ref CommandStatus status)
	{
		ICommandTarget commandTarget = ServiceManager.ProjectManager.CurrentProject as ICommandTarget;
		if (commandTarget != null)
		{
			status = commandTarget.UpdateCommand(command);
			return;
		}
		command.Enabled = false;
	}

	/// <summary>
	/// Forwards execution to the current project and copies its returned status. With no project,
	/// or one that is not a command target, nothing happens.
	/// </summary>
	private static void ExecuteProjectCommand(ICommand command, ref CommandStatus status)
	{
		ICommandTarget commandTarget = ServiceManager.ProjectManager.CurrentProject as ICommandTarget;
		if (commandTarget != null)
		{
			status = commandTarget.InvokeCommand(command);
		}
	}

	/// <summary>
	/// Shows and enables Move To Project only when there is an active document and an open project,
	/// and that project has no file for the document's moniker.
	/// </summary>
	private static void UpdateMoveToProject(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		IProject currentProject = ServiceManager.ProjectManager.CurrentProject;
		// The false passed to GetFileByMoniker is forwarded as given. A null result means the
		// project does not yet hold the document.
		command.Visible = (activeDocument != null && currentProject != null && currentProject.GetFileByMoniker(activeDocument.Moniker, false) == null);
		command.Enabled = command.Visible;
		if (command.Visible)
		{
			// The caption is a resource format string filled with the document name shortened with
			// a limit of 40.
			command.Text = string.Format(ResourceStrings.ou(), FileUtils.GetShortPath(activeDocument.Name, 40));
		}
	}

	/// <summary>
	/// Shows the find results, passing a null Hashtable explicitly typed so the call binds to the
	/// Hashtable overload.
	/// </summary>
	private static void ShowFindResults(ICommand command, ref CommandStatus status)
	{
		FindReplaceHelper.ShowResults((Hashtable) null);
	}

	/// <summary>
	/// Asks for a provider and, if one is chosen, passes its Guid to bg.a. A null from the dialog
	/// ends the handler quietly.
	/// </summary>
	private static void NewFile(ICommand command, ref CommandStatus status)
	{
		IDatabaseProvider provider = ProviderSelectionDialog.GetProvider();
		if (provider != null)
		{
			global::bg.a(provider.Guid);
		}
	}

	/// <summary>
	/// Shows a multi-select open dialog whose start folder comes from the registry, records the
	/// folder it was left in, and opens each chosen file with the current provider. Any exception
	/// is reported through the message service.
	/// </summary>
	private static void OpenFile(ICommand command, ref CommandStatus status)
	{
		try
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			// Six filter entries are joined with pipes, and FilterIndex 1 preselects the first of
			// them.
			openFileDialog.Filter = ResourceStrings.ag3() + "|" + ResourceStrings.fk() + "|" + ResourceStrings.iv() + "|" + ResourceStrings.ci() + "|" + ResourceStrings.e() + "|" + GlossaryRes.AnyFileFilter;
			openFileDialog.FilterIndex = 1;
			openFileDialog.Multiselect = true;
			openFileDialog.RestoreDirectory = true;
			// The product key from Globals is used as the registry path prefix for both lookups
			// below, so it is expected to end in a path separator.
			string str = (string) ServiceManager.Globals[ConfigRes.ProductKey];
			string text = null;
			// First choice is the InitialDirectory value saved by an earlier run. A missing key or
			// a folder that no longer exists falls through to the next choice.
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(str + "Options");
			if (registryKey != null)
			{
				text = Convert.ToString(registryKey.GetValue("InitialDirectory"));
				if (!Directory.Exists(text))
				{
					text = null;
				}
			}
			if (text == null)
			{
				// Second choice is the Documents value under the Folders subkey, again accepted
				// only if the folder exists.
				registryKey = Registry.CurrentUser.OpenSubKey(str + "Folders\\");
				if (registryKey != null)
				{
					text = Convert.ToString(registryKey.GetValue("Documents"));
					if (!Directory.Exists(text))
					{
						text = null;
					}
				}
			}
			if (text == null)
			{
				// Last resort is the user's personal folder, so InitialDirectory is always given a
				// value.
				text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			openFileDialog.InitialDirectory = text;
			if (openFileDialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
			{
				// DoEvents lets pending window messages run after the dialog closes and before the
				// files are opened.
				Application.DoEvents();
				// CreateSubKey makes the Options key if it is missing. The directory of FileName,
				// the first selected file, is stored as the start folder for the next run.
				registryKey = Registry.CurrentUser.CreateSubKey(str + "Options");
				text = "";
				if (registryKey != null)
				{
					registryKey.SetValue("InitialDirectory", Path.GetDirectoryName(openFileDialog.FileName));
					registryKey.Close();
				}
				foreach (string fileName in openFileDialog.FileNames)
				{
					// Every selected file is opened with the provider current at that moment.
					// GetCurrentProvider is called again for each file.
					global::b.a(fileName, CommandSetup.GetCurrentProvider().Guid, true, null, null);
				}
			}
		}
		catch (Exception e)
		{
			ServiceManager.Messages.ShowError(null, e);
		}
	}

	/// <summary>
	/// Open is enabled only when GetCurrentProvider returns a provider, which OpenFile needs for
	/// each file's Guid.
	/// </summary>
	private static void UpdateOpenFile(ICommand command, ref CommandStatus status)
	{
		command.Enabled = (CommandSetup.GetCurrentProvider() != null);
	}

	/// <summary>
	/// Opens the options editor through the options service.
	/// </summary>
	private static void EditOptions(ICommand command, ref CommandStatus status)
	{
		ServiceManager.Options.EditOptions();
	}

	/// <summary>
	/// Selects all text in a focused active editor. Otherwise it reports Disabled and does nothing.
	/// </summary>
	private static void SelectAll(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		if (activeEditor != null && (activeEditor as Control).Focused)
		{
			activeEditor.SelectAll();
			return;
		}
		status = CommandStatus.Disabled;
	}

	/// <summary>
	/// Enabled is set to true only when a focused editor exists. Otherwise only status becomes
	/// Disabled and Enabled keeps its last value.
	/// </summary>
	private static void UpdateSelectAll(ICommand command, ref CommandStatus status)
	{
		ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
		if (activeEditor != null && ((Control) activeEditor).Focused)
		{
			command.Enabled = true;
			return;
		}
		status = CommandStatus.Disabled;
	}

	/// <summary>
	/// Finds a native window to post a message to. It starts from the top-level control of the
	/// active document's view, or from the focused window when there is no document window.
	/// </summary>
	private static void NextDocument(ICommand command, ref CommandStatus status)
	{
		IntPtr handle = IntPtr.Zero;
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		if (activeDocument != null && activeDocument.Window != null)
		{
			// The empty for loop climbs Parent until reaching the control that has no parent, and
			// that control's handle becomes the starting point.
			Control control = activeDocument.Window.ActiveView.Control;
			for (; control.Parent != null; control = control.Parent)
			{
			}
			handle = control.Handle;
		}
		else
		{
			handle = JallaRel.Common.UnsafeNativeMethods.GetFocus();
		}
		IntPtr parent = JallaRel.Common.UnsafeNativeMethods.GetParent(handle);
		// The loop climbs native parents. At each level it searches the parent's direct children
		// for a window of class TEditControl and stops at the first match. If none is found,
		// handle ends as the topmost ancestor.
		while (parent != IntPtr.Zero)
		{
			handle = JallaRel.Common.UnsafeNativeMethods.FindWindowEx(parent, IntPtr.Zero, "TEditControl", null);
			if (handle != IntPtr.Zero)
			{
				break;
			}
			handle = parent;
			parent = JallaRel.Common.UnsafeNativeMethods.GetParent(handle);
		}
		// The message is posted, not sent, so it is queued to the chosen window and this handler
		// returns at once.
		JallaRel.Common.UnsafeNativeMethods.PostMessage(handle, 256, 9, 0);
	}

	/// <summary>
	/// Asks ProjectManager2 to prompt for saving the current project's documents. If the prompt
	/// returns false the handler exits; if it returns true, status is set to Disabled.
	/// </summary>
	private static void SaveAll(ICommand command, ref CommandStatus status)
	{
		if (!(ServiceManager.ProjectManager as ProjectManager2).PromptSaveDocuments(ServiceManager.ProjectManager.CurrentProject, false, false))
		{
			return;
		}
		status = CommandStatus.Disabled;
	}

	/// <summary>
	/// Save All is enabled while any document is open or a project is open. The cast to ICollection
	/// supplies the document count.
	/// </summary>
	private static void UpdateSaveAll(ICommand command, ref CommandStatus status)
	{
		command.Enabled = (((ICollection) ServiceManager.Documents).Count > 0 || ServiceManager.ProjectManager.CurrentProject != null);
	}

	/// <summary>
	/// Enables Save As for an active document whose moniker passes b.a, or for the project when the
	/// project manager window is active and a project is open. The caption is built from the
	/// resulting name.
	/// </summary>
	private static void UpdateSaveAs(ICommand command, ref CommandStatus status)
	{
		IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
		bool projectActive = ServiceManager.Windows.ActiveWindow == ServiceManager.ProjectManager.Window && ServiceManager.ProjectManager.CurrentProject != null;
		// The project case is computed first but used as a fallback. A qualifying document enables
		// the command even while the project window is active.
		command.Enabled = ((activeDocument != null && global::b.a(activeDocument.Moniker)) || projectActive);
		string text = "";
		if (command.Enabled)
		{
			// When both conditions hold, the caption still names the project, matching SaveAs,
			// which also saves the project in that situation.
			if (projectActive)
			{
				text = ServiceManager.ProjectManager.CurrentProject.Name;
			}
			else
			{
				text = FileUtils.GetShortPath(activeDocument.FileName);
			}
		}
		else
		{
			// When disabled, a fixed resource string replaces the name, so the caption never needs
			// a document.
			text = ResourceStrings.gw();
		}
		// Every branch ends up shortened with a limit of 40 before being placed into the format
		// string.
		text = FileUtils.GetShortPath(text, 40);
		command.Text = string.Format(ResourceStrings.hc(), text);
	}

	/// <summary>
	/// Chooses the target the same way as SaveFile, but saves the project in ProjectSaveMode.SaveAs
	/// or passes true as the document's second argument.
	/// </summary>
	private static void SaveAs(ICommand command, ref CommandStatus status)
	{
		IDocumentService documents = ServiceManager.Documents;
		IDocument activeDocument = documents.ActiveDocument;
		if (activeDocument == null || ServiceManager.Windows.ActiveWindow == ServiceManager.ProjectManager.Window)
		{
			if (ServiceManager.ProjectManager.CurrentProject != null)
			{
				ServiceManager.ProjectManager.SaveProject(ServiceManager.ProjectManager.CurrentProject, ProjectSaveMode.SaveAs);
				return;
			}
		}
		documents.SaveDocument(activeDocument, true, null);
	}

	/// <summary>
	/// Creates a database object through the current connection's support and then sets status to
	/// None. It relies on UpdateNewObject having enabled the command only for a valid connection.
	/// </summary>
	private static void NewObject(ICommand command, ref CommandStatus status)
	{
		ServiceManager.Connections.CurrentConnection.ConnectionSupport.CreateDatabaseObject();
		status = CommandStatus.None;
	}

	/// <summary>
	/// New Object always stays visible, but it is enabled only when a current connection exists and
	/// reports IsValid.
	/// </summary>
	private static void UpdateNewObject(ICommand command, ref CommandStatus status)
	{
		IDataConnection currentConnection = ServiceManager.Connections.CurrentConnection;
		command.Visible = true;
		command.Enabled = (currentConnection != null && currentConnection.IsValid);
		status = CommandStatus.None;
	}
}
