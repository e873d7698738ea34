/*
 * Describes a debugger plug-in module and builds its user interface in the IDE. The static
 * constructor fills one ModuleInfo with the assembly, class, command group, id and load behaviour
 * the IDE uses to instantiate the module. SetupUI then uses that module id to register
 * IDebuggerService and to create the call stack, breakpoints and watches tool windows. Between
 * those steps it adds a Debug output pane, a docking toolbar and two menu bars, then creates the
 * debug commands and places each one on those bars. Because the static constructor runs before the
 * first static member is used, moduleInfo is filled before SetupUI reads it.
 */
using System;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging
{
	class DebuggerUI
	{
		static DebuggerUI()
		{
			// ModuleInfo
        	moduleInfo = new ModuleInfo();
			moduleInfo.AssemblyFile = "JallaRel.DbTools.Debugger";
			moduleInfo.ClassName = "JallaRel.DbTools.Debugging.DebuggerModule";
			moduleInfo.CommandGroup = ConfigRes.GroupDebugger;
			moduleInfo.Description = GlossaryRes.Debug;
			// The Guid constructor throws if ConfigRes.ModuleDebugId is not a valid GUID string,
			// and a throw here makes the whole type fail to initialize.
			moduleInfo.Id = new Guid(ConfigRes.ModuleDebugId);
			moduleInfo.Name = ConfigRes.ModuleDebug;
			moduleInfo.LoadBehaviour = ModuleLoadBehaviour.Projects;
		}

		/// <summary>
		/// Assigned once, in the static constructor, and afterwards only read.
		/// </summary>
		private static ModuleInfo moduleInfo;
		
		/// <summary>
		/// Gets the module information
		/// </summary>
		/// <value>
		/// The module's information.
		/// </value>
		/// <remarks>
		/// Gets the module's information, when the plug-in is loaded by the IDE, 
		/// so that it know how to instantiate the plug-in.
		/// </remarks>
		public static ModuleInfo ModuleInfo
		{
			get { return moduleInfo; }
		}

		// Initialize the debugger UI
		public static void SetupUI()
		{	
			//define the service right here so that external modules will be able to query for it
			ServiceManager.RegisterService(typeof(IDebuggerService), moduleInfo.Id);

			// Debug pane of the output window			
			ServiceManager.Output.AddPane("Debug", SR.OutputControlPaneDebug, 147, true);
			
			// Commands
			ICommandBar debugToolBar = ServiceManager.CommandBars.Add(CommandBarType.DockingWindow, ConfigRes.Debug, GlossaryRes.Debug);
			ICommandBar debugMenuBar = ServiceManager.CommandBars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.DebugMenuBar, SR.DebugBar_DisplayName, 560);
			// This bar refers to ConfigRes.DebugMenuBar, the id given to the bar created just
			// above, in the slot where that bar names ConfigRes.MainMenuBar, so the two calls must
			// stay in this order.
			ICommandBar debuggerMenuBar = ServiceManager.CommandBars.Add( CommandBarType.MenuBar, ConfigRes.DebugMenuBar, ConfigRes.DebugWindowsMenuBar, SR.DebugWindowsBar_DisplayName, 510);
			
			ICommandBarContext context = ServiceManager.Commands.Contexts[ConfigRes.DebugContext];
		    // The context is fetched by name from the Contexts indexer and then given its id. The
		    // debug toolbar is added to both the context's CommandBars and its ToolsBarsLayout.
		    context.Id = ConfigRes.DebugContextId;
							
			context.CommandBars.Add(debugToolBar);
			context.ToolsBarsLayout.Add(debugToolBar);
			
			// One variable is reused for every command: each AddCommand result is placed on its
			// bars before the next command replaces it. The second AddControl argument is true
			// only for Step Into, Call Stack and Toggle Breakpoint.
			ICommand cmd;
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugRun, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				StringsRes.DebugRunCmdText, StringsRes.DebugRunCmdToolTip, 1515, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugBreak, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugBreakCmdText, SR.DebugBreakCmdToolTip, 1503, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStop, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugStopCmdText, SR.DebugStopCmdToolTip, 405, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugRestart, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugRestartCmd, SR.DebugRestartCmdToolTip, 1520, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugStepIntoCmdText, SR.DebugStepIntoCmdToolTip, 1506, false, false);
			debugToolBar.AddControl(cmd, true);
			debugMenuBar.AddControl(cmd, true);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepOver, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugStepOverCmdText, SR.DebugStepOverCmdToolTip, 1507, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepOut, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugStepOutCmdText, SR.DebugStepOutCmdToolTip, 1508, false, false);
			debugToolBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);
	
			// From Call Stack onward, commands go to debugToolBar and to debuggerMenuBar instead
			// of debugMenuBar.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugCallStack, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugCallStackCmdText, SR.DebugCallStackCmdToolTip, 1500, false, false);
			debugToolBar.AddControl(cmd, false);
			debuggerMenuBar.AddControl(cmd, true);
			
			// This is the only command here created with both trailing flags set to true.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugBreakpoints, ConfigRes.GroupDebugger, 
				ConfigRes.CategoryDebug, SR.DebugBreakpointsCmdText, SR.DebugBreakpointsCmdToolTip, 1502, true, true );

			debugToolBar.AddControl(cmd, false);
			debuggerMenuBar.AddControl(cmd, false);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugWatches, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugWatchesCmdText, SR.DebugWatchesCmdToolTip, 1501, false, false);
			debugToolBar.AddControl(cmd, false);
			debuggerMenuBar.AddControl(cmd, false);

			// Toggle Breakpoint and Delete Breakpoints use the shorter AddCommand overload and
			// appear only on debugMenuBar, not on the toolbar.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugToggleBreakpoint, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugToggleBreakpointCmdText, SR.DebugToggleBreakpointCmdToolTip, -1);
			debugMenuBar.AddControl(cmd, true);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugDeleteBreakpoints, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.DebugDeleteBreakpointsCmdText, SR.DebugDeleteBreakpointsCmdTooltip, 1516);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdAddWatch, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.AddWatchCmdText, SR.AddWatchCmdToolTip, 1501, false, false);
				
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdInsertBreakpoint, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				StringsRes.InsertBreakpointCmdText, StringsRes.InsertBreakpointCmdToolTip, 1521, false, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdRunToCursor, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug,
				SR.RunToCursorCmdText, SR.RunToCursorCmdToolTip, 434, false, false);

			// Each window is created with the module id rather than a control creator callback.
			// The image indices 1500, 1502 and 1501 match those given to the Call Stack,
			// Breakpoints and Watches commands.
			ServiceManager.Windows.CreateToolWindow(moduleInfo.Id, SR.CallStackCaption, ServiceManager.ImageRepository.GetImage(1500), ConfigRes.CallStackWindowId);
			ServiceManager.Windows.CreateToolWindow(moduleInfo.Id, SR.BreakpointsCaption, ServiceManager.ImageRepository.GetImage(1502), ConfigRes.BreakpointsWindowId);
			ServiceManager.Windows.CreateToolWindow(moduleInfo.Id, SR.WatchesCaption, ServiceManager.ImageRepository.GetImage(1501), ConfigRes.WatchesWindowId);
		}	
	}
}
