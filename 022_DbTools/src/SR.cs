namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// The texts DebuggerUI (009's, built here) reads: the Debug menu's, toolbar's and windows' captions and the
	/// output pane's, kept in SR.resx beside this file (written from the names; the originals are not in the tree).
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

		internal static string OutputControlPaneDebug { get { return ResourceManager.GetString("OutputControlPaneDebug"); } }
		internal static string DebugBar_DisplayName { get { return ResourceManager.GetString("DebugBar_DisplayName"); } }
		internal static string DebugWindowsBar_DisplayName { get { return ResourceManager.GetString("DebugWindowsBar_DisplayName"); } }
		internal static string DebugBreakCmdText { get { return ResourceManager.GetString("DebugBreakCmdText"); } }
		internal static string DebugBreakCmdToolTip { get { return ResourceManager.GetString("DebugBreakCmdToolTip"); } }
		internal static string DebugStopCmdText { get { return ResourceManager.GetString("DebugStopCmdText"); } }
		internal static string DebugStopCmdToolTip { get { return ResourceManager.GetString("DebugStopCmdToolTip"); } }
		internal static string DebugRestartCmd { get { return ResourceManager.GetString("DebugRestartCmd"); } }
		internal static string DebugRestartCmdToolTip { get { return ResourceManager.GetString("DebugRestartCmdToolTip"); } }
		internal static string DebugStepIntoCmdText { get { return ResourceManager.GetString("DebugStepIntoCmdText"); } }
		internal static string DebugStepIntoCmdToolTip { get { return ResourceManager.GetString("DebugStepIntoCmdToolTip"); } }
		internal static string DebugStepOverCmdText { get { return ResourceManager.GetString("DebugStepOverCmdText"); } }
		internal static string DebugStepOverCmdToolTip { get { return ResourceManager.GetString("DebugStepOverCmdToolTip"); } }
		internal static string DebugStepOutCmdText { get { return ResourceManager.GetString("DebugStepOutCmdText"); } }
		internal static string DebugStepOutCmdToolTip { get { return ResourceManager.GetString("DebugStepOutCmdToolTip"); } }
		internal static string DebugCallStackCmdText { get { return ResourceManager.GetString("DebugCallStackCmdText"); } }
		internal static string DebugCallStackCmdToolTip { get { return ResourceManager.GetString("DebugCallStackCmdToolTip"); } }
		internal static string DebugBreakpointsCmdText { get { return ResourceManager.GetString("DebugBreakpointsCmdText"); } }
		internal static string DebugBreakpointsCmdToolTip { get { return ResourceManager.GetString("DebugBreakpointsCmdToolTip"); } }
		internal static string DebugWatchesCmdText { get { return ResourceManager.GetString("DebugWatchesCmdText"); } }
		internal static string DebugWatchesCmdToolTip { get { return ResourceManager.GetString("DebugWatchesCmdToolTip"); } }
		internal static string DebugToggleBreakpointCmdText { get { return ResourceManager.GetString("DebugToggleBreakpointCmdText"); } }
		internal static string DebugToggleBreakpointCmdToolTip { get { return ResourceManager.GetString("DebugToggleBreakpointCmdToolTip"); } }
		internal static string DebugDeleteBreakpointsCmdText { get { return ResourceManager.GetString("DebugDeleteBreakpointsCmdText"); } }
		internal static string DebugDeleteBreakpointsCmdTooltip { get { return ResourceManager.GetString("DebugDeleteBreakpointsCmdTooltip"); } }
		internal static string AddWatchCmdText { get { return ResourceManager.GetString("AddWatchCmdText"); } }
		internal static string AddWatchCmdToolTip { get { return ResourceManager.GetString("AddWatchCmdToolTip"); } }
		internal static string RunToCursorCmdText { get { return ResourceManager.GetString("RunToCursorCmdText"); } }
		internal static string RunToCursorCmdToolTip { get { return ResourceManager.GetString("RunToCursorCmdToolTip"); } }
		internal static string CallStackCaption { get { return ResourceManager.GetString("CallStackCaption"); } }
		internal static string BreakpointsCaption { get { return ResourceManager.GetString("BreakpointsCaption"); } }
		internal static string WatchesCaption { get { return ResourceManager.GetString("WatchesCaption"); } }
	}
}
