/*
 * Describes the debugger module and sets up its user interface through ServiceManager. The static
 * constructor fills one ModuleInfo, which callers read through the ModuleInfo property. SetupUI
 * adds a Debug output pane, a docking toolbar, a Debug submenu under the main menu bar and a
 * Windows submenu under that Debug menu. It then registers the debugger commands and places each
 * one on those bars. Three commands are registered here but placed nowhere; TextEditorUI.SetupUI
 * looks them up by name and group for the SQL editor popup, so this SetupUI has to run before that
 * one.
 */
using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging
{
  internal class DebuggerUI
  {
    /// <summary>
    /// The static constructor builds this once. The property returns this same instance to every
    /// caller, so anything set through it is seen by all readers.
    /// </summary>
    private static ModuleInfo moduleInfo;
    public static ModuleInfo ModuleInfo { get { return moduleInfo; } }

    /// <summary>
    /// Runs once, before the type is first used, so ModuleInfo is filled before anyone reads it.
    /// The id, name, group and description come from resources. Only the assembly file, the class
    /// name and the load behaviour value are written as literals here.
    /// </summary>
    static DebuggerUI()
    {
      moduleInfo = new ModuleInfo();
      moduleInfo.AssemblyFile = "JallaRel.DbTools.Debugger";
      moduleInfo.ClassName = "JallaRel.DbTools.Debugging.DebuggerModule";
      moduleInfo.CommandGroup = ConfigRes.GroupDebugger;
      moduleInfo.Description = GlossaryRes.Debug;
      moduleInfo.Id = new Guid(ConfigRes.ModuleDebugId);
      moduleInfo.Name = ConfigRes.ModuleDebug;
      moduleInfo.LoadBehaviour = 1;
    }

    public static void SetupUI()
    {
      ServiceManager.Output.AddPane(
        "Debug",                                  // Pane name 
        SR.OutputControlPaneDebug,                // Pane title  
        147,                                      // Icon index
        true
                                  );
      ICommandBar tbDebug =
              ServiceManager.CommandBars.Add(
                CommandBarType.Docking,
                ConfigRes.Debug,
                GlossaryRes.Debug);

      // The Debug submenu is created under the main menu bar. The Windows submenu below is created
      // under the Debug menu's key, so this call has to come first.
      ICommandBar mnuDebug = ServiceManager.CommandBars.Add(
        CommandBarType.SubMenu,
        ConfigRes.MainMenuBar,
        ConfigRes.DebugMenuBar,
        SR.DebugBar_DisplayName,
        560
      );

      ICommandBar mnuWindows = ServiceManager.CommandBars.Add(
        CommandBarType.SubMenu,
        ConfigRes.DebugMenuBar,
        ConfigRes.DebugWindowsMenuBar,
        SR.DebugWindowsBar_DisplayName,
        510);

      // The debug context is fetched by key from the existing contexts rather than created with
      // Contexts.Add, as the text editor setup does, so it has to be reachable under this key. Its
      // Id is then set, and only the toolbar, not the menus, is attached to it.
      ICommandBarContext ctxDebug = ServiceManager.Commands.Contexts[ConfigRes.DebugContext];
      ctxDebug.Id = ConfigRes.DebugContextId;

      ctxDebug.CommandBars.Add(tbDebug);
      ctxDebug.ToolsBarsLayout.Add(tbDebug);

      // Debug ToolBar and menu
      ICommand cmd;
      // Each run-control command is placed twice, on the toolbar and on the Debug menu. The single
      // cmd variable is reused, so both placements must be made before cmd is assigned the next
      // command.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugRun,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        StringsRes.DebugRunCmdText,
        StringsRes.DebugRunCmdToolTip,
        1515,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugBreak,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugBreakCmdText,
        SR.DebugBreakCmdToolTip,
        1503,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugStop,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugStopCmdText,
        SR.DebugStopCmdToolTip,
        405,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugRestart,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugRestartCmd,
        SR.DebugRestartCmdToolTip,
        1520,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugStepInto,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugStepIntoCmdText,
        SR.DebugStepIntoCmdToolTip,
        1506,
        false,
        false);
      // Step Into is placed with true on both bars, where the commands before it pass false.
      tbDebug.AddControl(cmd, true);
      mnuDebug.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugStepOver,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugStepOverCmdText,
        SR.DebugStepOverCmdToolTip,
        1507,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugStepOut,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugStepOutCmdText,
        SR.DebugStepOutCmdToolTip,
        1508,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuDebug.AddControl(cmd, false);

      // Call Stack, Breakpoints and Watches go on the toolbar and in the Windows submenu, not in
      // the Debug menu itself.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugCallStack,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugCallStackCmdText,
        SR.DebugCallStackCmdToolTip,
        1500,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuWindows.AddControl(cmd, true);

      // Breakpoints is the only debugger command registered with true for both trailing flags.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugBreakpoints,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugBreakpointsCmdText,
        SR.DebugBreakpointsCmdToolTip,
        1502,
        true,
        true);
      tbDebug.AddControl(cmd, false);
      mnuWindows.AddControl(cmd, false);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugWatches,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugWatchesCmdText,
        SR.DebugWatchesCmdToolTip,
        1501,
        false,
        false);
      tbDebug.AddControl(cmd, false);
      mnuWindows.AddControl(cmd, false);

      // Toggle Breakpoint and Delete Breakpoints use the shorter AddCommand overload. They are
      // placed only on the Debug menu and never on the toolbar.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugToggleBreakpoint,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugToggleBreakpointCmdText,
        SR.DebugToggleBreakpointCmdToolTip,
        -1);
      mnuDebug.AddControl(cmd, true);

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdDebugDeleteBreakpoints,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.DebugDeleteBreakpointsCmdText,
        SR.DebugDeleteBreakpointsCmdTooltip,
        1516
      );

      mnuDebug.AddControl(cmd, false);

      // Add Watch, Insert Breakpoint and Run To Cursor get no placement in this method.
      // TextEditorUI.SetupUI finds them with FindCommand under GroupDebugger and adds them to the
      // SQL editor popup, so their names and group must stay matched with those lookups.
      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdAddWatch,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.AddWatchCmdText,
        SR.AddWatchCmdToolTip,
        1501,
        false,
        false
      );

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdInsertBreakpoint,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        StringsRes.InsertBreakpointCmdText,
        StringsRes.InsertBreakpointCmdToolTip,
        1521,
        false,
        false
      );

      cmd = ServiceManager.Commands.AddCommand(
        ConfigRes.CmdRunToCursor,
        ConfigRes.GroupDebugger,
        ConfigRes.CategoryDebug,
        SR.RunToCursorCmdText,
        SR.RunToCursorCmdToolTip,
        434,
        false,
        false
      );
    }
  }
}
