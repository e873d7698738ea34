/*
 * Declares the "Project" command group of the host shell: the commands, where their buttons sit on
 * menus and toolbars, two UI contexts that drive toolbar visibility, and handlers for the two
 * commands that open tool windows. RegisterProjectCommands does the declaring through the shared
 * ServiceManager command and command-bar services. RegisterCommandHandlers separately binds
 * handlers on a given command target. The class keeps no state of its own. The recent-project
 * entries and the File menu Open/Close buttons are added only when the shell reports the "STUDIO"
 * IDE type.
 */
using Devart.SytaTor;
using JallaRel.DbTools.Utils;
using System;
using System.Globalization;

internal sealed class ProjectCommands
{
  /// <summary>
  /// Only ProjectExplorer and ObjectView get handlers here, each passing null as the last argument.
  /// Every other command declared below gets no handler from this class.
  /// </summary>
  internal static void RegisterCommandHandlers(ICommandTarget target)
  {
    target.RegisterCommandHandlers("ProjectExplorer", "Project", new CommandHandler(ProjectCommands.ActivateProjectExplorer), null);
    target.RegisterCommandHandlers("ObjectView", "Project", new CommandHandler(ProjectCommands.ActivateObjectView), null);
  }

  /// <summary>
  /// Each AddCommand call uses "Project" as the second argument, and each AddBarControl call names
  /// its command with the same group. A bar control added for a command therefore matches it by
  /// both command name and group.
  /// </summary>
  internal static void RegisterProjectCommands()
  {
    ICommandService commands = ServiceManager.Commands;
    ICommandBarService commandBars = ServiceManager.CommandBars;
    // The third argument puts each command in "File", "View" or "Project", except the
    // MoveToProject ones, which pass an empty string. Several commands pass -1 in place of a
    // number.
    commands.AddCommand("OpenProject", "Project", "File", ProjectsSR.FileProjectOpenCmdText, ProjectsSR.FileProjectOpenCmdTooltip, 133, CommandFlags.None);
    commands.AddCommand("CloseProject", "Project", "File", ProjectsSR.FileCloseProjectCmdText, ProjectsSR.FileCloseProjectCmdTooltip, -1, CommandFlags.RequiredProject);
    commands.AddCommand("ProjectExplorer", "Project", "View", ProjectsSR.ViewProjectManagerCmdText, ProjectsSR.ViewProjectManagerCmdToolTip, 136, CommandFlags.None);
    commands.AddCommand("ObjectView", "Project", "View", ProjectsSR.ViewObjectViewCmdText, ProjectsSR.ViewObjectViewCmdToolTip, 2404, CommandFlags.None);
    commands.AddCommand("ProjectCfgCombo", "Project", "Project", ProjectsSR.ProjectConfigurationCmdText, ProjectsSR.ProjectConfigurationCmdToolTip, -1, CommandFlags.RequiredProject);
    // Formatting with string.Empty fills any {0} placeholder in the resource text with nothing.
    // For example, a text "Build {0}" becomes "Build ". A text with no placeholder is returned
    // unchanged.
    commands.AddCommand("BuildProject", "Project", "Project", string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdText, string.Empty), string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdTooltip, string.Empty), 2601, CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    commands.AddCommand("CancelBuild", "Project", "Project", ProjectsSR.ProjectCancelBuildCmdText, ProjectsSR.ProjectCancelBuildCmdTooltip, 2602, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    commands.AddCommand("Deploy", "Project", "Project", string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdText, string.Empty), string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdTooltip, string.Empty), 2603, CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    commands.AddCommand("CancelDeploy", "Project", "Project", ProjectsSR.ProjectCancelDeployCmdText, ProjectsSR.ProjectCancelDeployCmdTooltip, 2604, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    commands.AddCommand("BuildOrder", "Project", "Project", ProjectsSR.ProjectBuildOrderCmdText, ProjectsSR.ProjectBuildOrderCmdTooltip, -1, CommandFlags.None);
    commands.AddCommand("ConfigurationManager", "Project", "Project", ProjectsSR.ProjectCfgManagerCmdText, ProjectsSR.ProjectCfgManagerCmdTooltip, -1, CommandFlags.None);
    commands.AddCommand("ProjectItemOpen", "Project", "Project", StringsRes.OpenCmdText, StringsRes.OpenCmdTooltip, -1, CommandFlags.None);
    commands.AddCommand("AddConnection", "Project", "Project", ProjectsSR.ProjectAddConnectionCmdText, ProjectsSR.ProjectAddConnectionCmdTooltip, 206, CommandFlags.RequiredProject);
    commands.AddCommand("AddNewFile", "Project", "Project", ProjectsSR.ProjectAddNewFileCmdText, ProjectsSR.ProjectAddNewFileCmdTooltip, 135, CommandFlags.MultipleEnvironments | CommandFlags.RequiredProject);
    commands.AddCommand("AddExFile", "Project", "Project", ProjectsSR.ProjectAddExFileCmdText, ProjectsSR.ProjectAddExFileCmdTooltip, 100, CommandFlags.RequiredProject);
    commands.AddCommand("AddFolder", "Project", "Project", ProjectsSR.AddFolderCmdText, ProjectsSR.AddFolderCmdTooltip, 128, CommandFlags.RequiredProject);
    commands.AddCommand("Exclude", "Project", "Project", ProjectsSR.ProjectExcludeCmdText, ProjectsSR.ProjectExcludeCmdTooltip, -1, CommandFlags.RequiredProject);
    // No project in the tree gives this command a text, so it carries the hierarchies' Properties caption.
    commands.AddCommand("ProjectProperties", "Project", "Project", StringsRes.PropertiesCaption, StringsRes.PropertiesCaption, 2600, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    commands.AddCommand("SortAlphabetically", "Project", "Project", ProjectsSR.SortAlphabetically_CmdText, ProjectsSR.SortAlphabetically_CmdToolTip, -1, CommandFlags.None);
    commands.AddCommand("SortByObjectType", "Project", "Project", ProjectsSR.SortByObjectType_CmdText, ProjectsSR.SortByObjectType_CmdToolTip, -1, CommandFlags.None);
    commands.AddCommand("GroupByObjectType", "Project", "Project", ProjectsSR.GroupByObjectType_CmdText, ProjectsSR.GroupByObjectType_CmdToolTip, -1, CommandFlags.None);
    commands.AddCommand("ViewFileInProjectExplorer", "Project", "Project", ProjectsSR.ViewInProjectExplorerCmdText, ProjectsSR.ViewInProjectExplorerCmdText, -1, CommandFlags.None);
    // This command has no category and no tooltip. It is linked by name to the CRMoveToProjectMenu
    // popup created further down.
    commands.AddCommand("MoveToProjectMenu", "Project", string.Empty, ProjectsSR.MoveToProject, string.Empty, -1, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
    // Declares six slot commands, MoveToProjectItem0 through MoveToProjectItem5. Index 3, for
    // example, gives "MoveToProjectItem3". Each is declared with empty text.
    for (int index = 0; index < 6; ++index)
    {
      commands.AddCommand("MoveToProjectItem" + index, "Project", string.Empty, string.Empty, string.Empty, -1, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
      // Places each slot on the CRMoveToProjectMenu bar, using the loop index as the position, so
      // the slots keep their numeric order. The bar is named here before the AddCommandBar call
      // that creates it.
      commandBars.AddBarControl(CommandBarControlType.Button, "MoveToProjectItem" + index, "Project", "CRMoveToProjectMenu", index, null);
    }
    // These two context names are registered before any bar refers to them. The next two calls tie
    // the "Project" and "CRProject" bars to the "ProjectExists" context.
    commandBars.RegisterUIContext("ProjectExists", ConfigRes.UIContextIdProjectExists);
    commandBars.RegisterUIContext("NoProject", ConfigRes.UIContextIdNoProject);
    commandBars.SetCommandBarAutoVisibility("Project", "ProjectExists");
    commandBars.SetCommandBarAutoVisibility("CRProject", "ProjectExists");
    // The last number in each AddCommandBar call is its position on the parent bar. For example,
    // CRProject goes under CRMainMenu at 550, and the MoveToProject popup goes under CRFileMenu at
    // 2810.
    commandBars.AddCommandBar(CommandBarType.MenuBar, "Project", GlossaryRes.Project, null, 20, false, null, null, Guid.Empty);
    commandBars.AddCommandBar(CommandBarType.Popup, "CRProject", ProjectsSR.ProjectBar_DisplayName, "CRMainMenu", 550, false, null, null, Guid.Empty);
    // This popup is tied to the MoveToProjectMenu command in the "Project" group, which is why
    // that command was declared above.
    commandBars.AddCommandBar(CommandBarType.Popup, "CRMoveToProjectMenu", ProjectsSR.MoveToProject, "CRFileMenu", 2810, false, "MoveToProjectMenu", "Project", Guid.Empty);
    // Puts the configuration combo box on the "Project" bar at 520, before the Build and Deploy
    // buttons at 610 and 620.
    commandBars.AddBarComboBox(CommandBarControlType.ComboBox, "ProjectCfgCombo", "Project", "Project", 520, 100, true);
    commandBars.AddBarControl(CommandBarControlType.Button, "BuildProject", "Project", "Project", 610, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "Deploy", "Project", "Project", 620, null);
    // ProjectExplorer and ObjectView buttons go into the View menu, and their clicks reach the
    // handlers bound in RegisterCommandHandlers.
    commandBars.AddBarControl(CommandBarControlType.Button, "ProjectExplorer", "Project", "CRViewMenu", 1020, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "ObjectView", "Project", "CRViewMenu", 1520, null);
    // BuildProject and Deploy are placed a second time, on the CRProject popup. Its positions form
    // bands: 5xx for build items, 15xx for adding items, 2010 for Exclude, 30xx for cancelling,
    // and 4010 for Properties.
    commandBars.AddBarControl(CommandBarControlType.Button, "BuildProject", "Project", "CRProject", 510, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "Deploy", "Project", "CRProject", 520, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "BuildOrder", "Project", "CRProject", 550, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "ConfigurationManager", "Project", "CRProject", 560, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "AddConnection", "Project", "CRProject", 1510, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "AddNewFile", "Project", "CRProject", 1520, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "AddExFile", "Project", "CRProject", 1530, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "AddFolder", "Project", "CRProject", 1540, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "Exclude", "Project", "CRProject", 2010, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "CancelBuild", "Project", "CRProject", 3010, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "CancelDeploy", "Project", "CRProject", 3020, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "ProjectProperties", "Project", "CRProject", 4010, null);
    // For any other IDE type, the method stops here. OpenProject and CloseProject stay declared
    // but get no File menu button, and no recent-project commands exist.
    if (ServiceManager.Shell.IdeType != "STUDIO")
      return;
    // Declares 30 RecentProject commands, RecentProject0 through RecentProject29, with empty
    // texts. Each is placed in both CRRecentProjectsMenu and PopupRecentFiles at the same index
    // position.
    for (int index = 0; index < 30; ++index)
    {
      commands.AddCommand("RecentProject" + index, "Project", "", "", "", -1, CommandFlags.NotRequiredDefaultEnv | CommandFlags.RequiredProject | CommandFlags.MultipleEnvironments);
      commandBars.AddBarControl(CommandBarControlType.Button, "RecentProject" + index, "Project", "CRRecentProjectsMenu", index, null);
      commandBars.AddBarControl(CommandBarControlType.Button, "RecentProject" + index, "Project", "PopupRecentFiles", index, null);
    }
    // Declared before its popup below, which names it in the same way MoveToProjectMenu is named.
    commands.AddCommand("RecentProjectsMenu", "Project", "", "", "", -1, CommandFlags.None);
    // Unlike the other AddCommandBar calls, this one passes true as its sixth argument.
    commandBars.AddCommandBar(CommandBarType.Popup, "CRRecentProjectsMenu", ProjectsSR.FileRecentProjectsBar_DisplayName, "CRFileMenu", 2520, true, "RecentProjectsMenu", "Project", Guid.Empty);
    // Open and Close sit in the File menu at 1010 and 1020, ahead of the recent-projects popup at
    // 2520.
    commandBars.AddBarControl(CommandBarControlType.Button, "OpenProject", "Project", "CRFileMenu", 1010, null);
    commandBars.AddBarControl(CommandBarControlType.Button, "CloseProject", "Project", "CRFileMenu", 1020, null);
  }

  /// <summary>
  /// This activates the Object View tool window by its configured id. The result of FindToolWindow
  /// is used without a null check.
  /// </summary>
  private static void ActivateObjectView(ICommand command, ref CommandStatus status, object parameter)
  {
    // The command, status and parameter arguments are not read. The method's signature only has to
    // match CommandHandler.
    ServiceManager.Windows.FindToolWindow(ConfigRes.ObjectViewWindowId).Activate();
  }

  /// <summary>
  /// This activates the Project Explorer tool window by ConfigRes.ProjectManagerWindowId. The
  /// lookup result is activated directly.
  /// </summary>
  private static void ActivateProjectExplorer(ICommand command, ref CommandStatus status, object parameter)
  {
    // The command, status and parameter arguments are ignored here as well.
    ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId).Activate();
  }
}
