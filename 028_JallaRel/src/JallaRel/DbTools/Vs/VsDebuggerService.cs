namespace JallaRel.DbTools.Vs
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using DbTools;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.Debugger.Interop;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels.Tcp;
	using System.Runtime.Remoting.Channels;
	using Data;
	using Debugging;
	using Debugging.Sql;
	using Utils;

	#region Class VsDebuggerService

	/// <summary>
	/// VS.Net implementation of the IDebugger service.
	/// </summary>
	internal sealed class VsDebuggerService : 
		IDebuggerService, IVsDebuggerEvents, IDebugEventCallback2
	{
		#region Private Fields & Constants

        /// <summary>
        /// The constructor applies channelIdentifier as the remoting application name, and
        /// ListenAndExecute registers the proxy under uriIdentifier. The helper executable is
        /// looked up next to this assembly.
        /// </summary>
        private static string channelIdentifier = "ServiceApplication";
        private static string uriIdentifier = "MyURI";
        private static string exeFileName = "ValneVan.exe";

        /// <summary>
        /// Saves last document moniker for filtering purposes.
        /// </summary>
        /// <param name="moniker">Document moniker to save.</param>
        /// <returns>Specified document moniker.</returns>
        public static string SaveLastMoniker(string moniker)
        {
            // Stored in shared Globals so other components can read it. The constructor resets it
            // to an empty string.
            ServiceManager.Globals[VsConfigRes.LastDebugDocumentMoniker] = moniker;
            return moniker;
        }

        /// <summary>
        /// Returns saved last moniker provided as function arguement.
        /// </summary>
        /// <param name="moniker">Filtered moniker.</param>
        /// <returns>Saved moniker, Specified one if some problems.</returns>
        public static string FilterMoniker(string moniker)
        {
            string lastMoniker = ServiceManager.Globals[
                VsConfigRes.LastDebugDocumentMoniker] as string;
            // The comparison ignores case. On a match the saved spelling is returned, so
            // "Proc.SQL" becomes a saved "proc.sql" and later exact comparisons agree.
            if (lastMoniker != null && string.Compare(lastMoniker, moniker, true) == 0)
                moniker = lastMoniker;

            return moniker;
        }

		#endregion

		/// <summary>
		/// Setups UI
		/// </summary>
		public void SetupUI()
		{
			// Assigns the numeric id to the debug command context before the commands below are
			// registered.
			ICommandBarContext context = ServiceManager.Commands.Contexts[
				ConfigRes.DebugContext];
			context.Id = ConfigRes.DebugContextId;

			ICommandBar commandbar = ServiceManager.Commands;
			// All five debug commands share one Exec and one QueryStatus handler, which branch on
			// command.Name.
			CommandTargetHelper.RegisterHandlers(ConfigRes.CmdDebugRun, 
				ConfigRes.GroupDebugger, new CommandHandler(Command_Exec),
				new CommandHandler(Command_QueryStatus));
			CommandTargetHelper.RegisterHandlers(ConfigRes.CmdDebugStepInto, 
				ConfigRes.GroupDebugger, new CommandHandler(Command_Exec),
				new CommandHandler(Command_QueryStatus));
			CommandTargetHelper.RegisterHandlers(ConfigRes.CmdDebugStepOver, 
				ConfigRes.GroupDebugger, new CommandHandler(Command_Exec),
				new CommandHandler(Command_QueryStatus));
			CommandTargetHelper.RegisterHandlers(ConfigRes.CmdDebugStepOut, 
				ConfigRes.GroupDebugger, new CommandHandler(Command_Exec),
				new CommandHandler(Command_QueryStatus));
			CommandTargetHelper.RegisterHandlers(ConfigRes.CmdDebugRestart, 
				ConfigRes.GroupDebugger, new CommandHandler(Command_Exec),
				new CommandHandler(Command_QueryStatus));

			// Every later output call writes to this pane by the name "Debug".
			ServiceManager.Output.AddPane("Debug", SR.OutputControlPaneDebug, -1, false);
		}

		#region Fields

		private bool hasDebugSession;
		private bool programLaunched;
		/// <summary>
		/// Starts true, and Terminate sets it back to true, so an idle service reports break mode.
		/// </summary>
		private bool breakMode = true;
		private Hashtable debugEngines = new Hashtable();
		private ArrayList debugPrograms = new ArrayList();
		/// <summary>
		/// An empty string means there is no target document. Terminate restores this value.
		/// </summary>
		private string targetDocument = string.Empty;

		/// <summary>
		/// Set when a session starts with a RunToPoint. It is consumed once, in RunToCursor, after
		/// the program launches.
		/// </summary>
		private bool runToCursor;
		/// <summary>
		/// Set by RestartSession before terminating. Terminate then keeps currentTarget, and
		/// Timer_Process relaunches with it.
		/// </summary>
		private bool restart;
		/// <summary>
		/// Set by the first relevant document change during a session. Debug commands then ask
		/// about restarting.
		/// </summary>
		private bool restartStarted;
		/// <summary>
		/// True only when the user chose to save and restart. Timer_Process then saves the recorded
		/// documents before relaunching.
		/// </summary>
		private bool questionShown;
		/// <summary>
		/// Set by interpreter errors tied to a document. The error list is activated on the next
		/// timer pass.
		/// </summary>
		private bool showErrorList;
		private DebugTarget currentTarget;
		private StepKind lastStep;
		private Point cursorPosition;
		/// <summary>
		/// The temporary run-to-cursor breakpoint. It is deleted on the next break or terminate.
		/// </summary>
		private IBreakpoint bp;
		private IDataConnectionSupport targetPDC;

		/// <summary>
		/// Monikers of documents changed during the session, saved before a restart.
		/// </summary>
		private ArrayList savedDocumentNames = new ArrayList();
		/// <summary>
		/// Defers restart and error-list work until the environment has returned to design mode and
		/// no modal dialog is open.
		/// </summary>
		private Timer timer;

		private IVsDebugger debugger;
		/// <summary>
		/// Cookie returned by AdviseDebuggerEvents.
		/// </summary>
		private uint debuggerEventsCookie;
		private TcpChannel channel;
		private VsDebugProgram debugProgram;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		public VsDebuggerService(DbToolsPackage package)
		{ 
            // Adding debug engine that depends on VS.
            ServiceManager.AddService(typeof(SqlDebugEngine), 
                new ServiceCreatorCallback(ServiceCreator));

            // Starts every add-in session with no remembered moniker.
            ServiceManager.Globals[VsConfigRes.LastDebugDocumentMoniker] = string.Empty;

			debugger = package.GetVsService(
				typeof(SVsShellDebugger), typeof(IVsDebugger)) as IVsDebugger;
			// Registers this object for both mode changes (OnModeChange) and debug events (Event).
			debugger.AdviseDebuggerEvents(this, out debuggerEventsCookie);
			debugger.AdviseDebugEventCallback(this);

			// Reset application name.
			RemotingConfiguration.ApplicationName = channelIdentifier;

            // Subscribe for VsDebugProgram creation.
            VsDebugProgramProxy.OnProgramCreate += new EventHandler(ProgramProxy_Create);

			// Subscribe for events.
			ServiceManager.Documents.DocumentChanged += new DocumentEventHandler(
				Documents_DocumentChanged);
			ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(
				Documents_DocumentClosing);
			ServiceManager.Connections.NodeDeleted += new NodeEventHandler(
				Connections_NodeDeleted);

			// Setting up timer.
			timer = new Timer();
			// The delay is in milliseconds. Timer_Process re-arms the timer every 50 ms while a
			// dialog is open.
			timer.Interval = 50;
			timer.Tick += new EventHandler(Timer_Tick);
		}

		/// <summary>
		/// Service creator callback implementation.
		/// </summary>
		/// <param name="serviceType">Type of the requested service.</param>
		/// <returns>Service Object.</returns>
		private object ServiceCreator (Guid serviceType) 
		{
			// Check if specified service is debug engine.
            if (serviceType == typeof(SqlDebugEngine).GUID) 
				return new SqlDebugEngine();
			// Other service ids are not served by this callback.
			return null;
		}

		#endregion

		#region Public Properties & Methods

		/// <summary>
		/// Sets the debug program, used internaly, not for the external use!
		/// </summary>
		public VsDebugProgram DebugProgram
		{
			get { return debugProgram; }
			set { debugProgram = value; }
		}

		/// <summary>
		/// Gets the current DebugTarget.
		/// </summary>
		public DebugTarget DebugTarget
		{
			get { return currentTarget; }
		}

		/// <summary>
		/// Gets last step kind.
		/// </summary>
		public StepKind LastStepKind
		{
			get { return lastStep; }
			set { lastStep = value; }
		}

		/// <summary>
		/// Handles event when new program is created.
		/// </summary>
		/// <param name="sender">Program proxy object.</param>
		/// <param name="args">No infirmation.</param>
		private void ProgramProxy_Create (object sender, EventArgs args)
		{
			// The proxy is the remoting singleton. One VsDebugProgram fills all four of its roles.
			VsDebugProgramProxy proxy = sender as VsDebugProgramProxy;
			debugProgram = new VsDebugProgram (proxy);
			proxy.Program = debugProgram;
			proxy.ProgramNode = debugProgram;
			proxy.ProgramNodeAttach = debugProgram;
			proxy.Thread = debugProgram;
		}

		/// <summary>
		/// Starts remote service and creates debug engine
		/// </summary>
		private void ListenAndExecute()
		{
			// Stop current service.
			StopCurrentService();

			// Start remote service.
			for(int port = 5017; port < 6000; port++)
			{
				// Tries ports 5017 to 5999 on the loopback address and keeps the first one that
				// binds. A failed bind is traced and the next port is tried.
				try
				{
					IDictionary properties = new Hashtable();
					properties["port"] = port;
					properties["bindTo"] = "127.0.0.1";
					properties["rejectRemoteRequests"] = true;
					channel = new TcpChannel(properties, null, null);
				}
				catch(Exception exception)
				{
					Tracer.WriteException(exception);
					continue;
				}

				break;
			}

			// StopCurrentService nulls the channel first, so null here means no port in the range
			// could be bound.
			if (channel == null)
				throw new Exception("Could not find free port!");

			// Registered without channel security. The channel accepts only local connections
			// because of bindTo and rejectRemoteRequests.
			ChannelServices.RegisterChannel (channel, false);
			RemotingConfiguration.RegisterWellKnownServiceType(
				typeof(VsDebugProgramProxy), uriIdentifier,
				WellKnownObjectMode.Singleton);
		}

		/// <summary>
		/// Stops debugger service.
		/// </summary>
		private void StopCurrentService()
		{
            // The program is only dropped here. Terminate disposes it before calling this method.
            debugProgram = null;
			if (channel != null)
			{
				ChannelServices.UnregisterChannel(channel);
				channel = null;
			}
		}

		/// <summary>
		/// Stops debugger engine.
		/// </summary>
		private void Terminate()
		{
			// Dispose the program before the channel is unregistered.
			if (debugProgram != null) 
			{
				debugProgram.Dispose();
				debugProgram = null;
			}

			StopCurrentService();

			// The "finished" line is written only once per session, because the flag is cleared
			// here.
			if (hasDebugSession)
			{
				hasDebugSession = false;
				ServiceManager.Output.OutputString(
					"Debug", string.Format(
					StringsRes.DebugFinishedOutput, DateTime.Now),
					false);
			}

			programLaunched = false;
			breakMode = true;
			debugPrograms.Clear();

			// During a restart the target is kept so Timer_Process can launch it again.
			if (!restart)
			{
				currentTarget.DebugEngineId = System.Guid.Empty;
				currentTarget.TargetData = null;
			}

			lastStep = StepKind.None;
			restartStarted = false;
			targetDocument = string.Empty;
			targetPDC = null;
		}

		/// <summary>
		/// Processes timed events.
		/// </summary>
		/// <param name="sender">Timer object.</param>
		/// <param name="e">No information.</param>
		private void Timer_Tick(object sender, EventArgs e)
		{
			// Stopped first, so each tick is handled once. Timer_Process restarts the timer when
			// it has to wait.
			timer.Stop();
			Timer_Process(null, EventArgs.Empty);
		}

		/// <summary>
		/// Processes timed events.
		/// </summary>
		private void Timer_Process(object sender, EventArgs e)
		{
			// A dialog owner other than the main window means a modal dialog is open, so all
			// deferred work is postponed.
			if (ServiceManager.Windows.DialogOwner.Handle != 
				ServiceManager.MainWindow.Handle)
			{
				timer.Start();
				return;
			}

			try
			{
				if (showErrorList)
				{
					showErrorList = false;
					ServiceManager.ErrorList.Window.Activate();
				}

				if (restart)
				{
					restart = false;

					// Documents are saved only when the user agreed to save and restart. Otherwise
					// the restart proceeds without saving.
					if (questionShown)
					{
						// Recreate debugger.
						for (int i=0; i<savedDocumentNames.Count; i++)
						{
							IDocument document = ServiceManager.
								Documents.FindDocument(
								(string)savedDocumentNames[i]);
							if (document != null)
								ServiceManager.Documents.SaveDocument(
									document, false, string.Empty);
						}
					}
					
					// The target was kept by Terminate because restart was still set when it ran.
					StartDebugSession(DebugTarget);
				}
			}
			finally
			{
				// Cleared even when saving or relaunching throws, so a later restart never reuses
				// a stale list.
				questionShown = false;
				savedDocumentNames.Clear();
			}
		}

		/// <summary>
		/// Called when debugger mode changes.
		/// </summary>
		/// <param name="dbgmodeNew">New mode.</param>
		public int OnModeChange(DBGMODE dbgmodeNew)
		{
			// Returning to design mode is the point where the session has ended. The cleanup runs
			// here, and the timer then handles any pending restart.
			if (dbgmodeNew == DBGMODE.DBGMODE_Design)
			{
				Terminate();
				timer.Start();
			}

			return VSConstants.S_OK;
		}

		/// <summary>
		/// Handles Ds.Net Events.
		/// </summary>
		public int Event(
			IDebugEngine2 pEngine, IDebugProcess2 pProcess, 
			IDebugProgram2 pProgram, IDebugThread2 pThread, 
			IDebugEvent2 pEvent, ref System.Guid riidEvent, uint dwAttrib)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Gets a value indicating if there is debug session currently.
		/// </summary>
		public bool HasDebugSession
		{ 
			get { return hasDebugSession; } 
			set { hasDebugSession = value; } 
		}

		/// <summary>
		/// Gets or sets a value indicating if the debugger is in break mode.
		/// </summary>
		public bool BreakMode
		{ 
			get { return breakMode; } 
			set { breakMode = value; }
		}

		/// <summary>
		/// Gets the breakpoint collection of the debugger.
		/// </summary>
		public IBreakpointCollection Breakpoints 
		{ 
			get 
			{
				// Always throws; this service does not expose breakpoints.
				throw new Exception("This information is not provided in VS.");
			}
		}

		/// <summary>
		/// Gets the watch collection of the debugger.
		/// </summary>
		public IWatchCollection Watches 
		{ 
			get 
			{
				// Always throws; this service does not expose watches.
				throw new Exception("This information is not provided in VS.");
			} 
		}

		/// <summary>
		/// Gets a value indicating if a program was launched already.
		/// </summary>
		public bool ProgramLaunched
		{
			get { return programLaunched; } 
			set { programLaunched = value; }
		}

		/// <summary>
		/// Determines if a debug session is in progress for specified document.
		/// </summary>
		/// <param name="document">Positional document of document name to check.</param>
		/// <returns>True if a debug session is in progress for the specified document.</returns>
		public bool IsDocumentDebugging(string document) 
		{
			// Prefers the program behind the remoting proxy, then the first launched engine
			// program. With neither, nothing is being debugged.
			IDebugProgram program = null; 
			if (debugProgram != null && debugProgram.debugProgram != null)
				program = debugProgram.debugProgram;
			else if (debugPrograms.Count > 0 && debugPrograms[0] != null)
				program = debugPrograms[0] as IDebugProgram; 
			if (program == null) return false;

			IList stackFrames = program.CallStack;
			foreach (IStackFrame stackFrame in stackFrames)
				if (DocumentUtils.AreMonikersEqual(
					stackFrame.DocumentContext.Document, document))
					return true;

			return false;
		}

		/// <summary>
		/// Determines the provider Guid of the provider that is running a debug session.
		/// </summary>
		/// <param name="document">Positional document of document name to check.</param>
		/// <returns>A Guid of the Provider that runs a debug session, Guid.Null if no debugging 
		/// in progress or provider is not deptermined.</returns>
		public System.Guid GetDocumentProviderId(string document) 
		{
			// Returns Guid.Empty immediately when no session exists, even if a program is still
			// referenced.
			if (!HasDebugSession) return Guid.Empty;
            IDebugProgram program = null;
            if (debugProgram != null && debugProgram.debugProgram != null)
                program = debugProgram.debugProgram;
            else if (debugPrograms.Count > 0 && debugPrograms[0] != null)
                program = debugPrograms[0] as IDebugProgram;
            if (program == null) return Guid.Empty;
			IList stackFrames = program.CallStack;
			foreach (IStackFrame stackFrame in stackFrames)
				if (DocumentUtils.AreMonikersEqual(
					stackFrame.DocumentContext.Document, document)) 
					return stackFrame.DocumentContext.Provider;

			return Guid.Empty;
		}

		/// <summary>
		/// Returns debug engine by specified debug engine guid.
		/// </summary>
		/// <param name="debugEngineId">Guid of the debug engine.</param>
		/// <returns>Debug engine object.</returns>
		public IDebugEngine GetDebugEngine (System.Guid debugEngineId)
		{
			// Engines are cached by guid, so event handlers are attached only once per engine.
			IDebugEngine result = debugEngines[debugEngineId] as IDebugEngine;
			if (result == null) 
			{
				result = ServiceManager.GetService(debugEngineId) as IDebugEngine;
				debugEngines[debugEngineId] = result;
				result.ProgramBreak += new DebugProgramEventHandler (DebugProcess_Break);
				result.ProgramLaunched += new DebugProgramEventHandler (DebugProcess_Launch);
				result.ProgramTerminated += new DebugProgramEventHandler (DebugProcess_Terminate);
				result.EngineError += new DebugErrorEventHandler (DebugProcess_EngineError);
				result.InterpreterError += new DebugErrorEventHandler (DebugProcess_InterpreterError);
				result.UnhandledException += new DebugErrorEventHandler (DebugProcess_UnhandledException);
			}
			return result;
		}

		/// <summary>
		/// Executes the target until it reaches the specified source position or 
		/// already in progress.
		/// </summary>
		/// <param name="document">DebugDocument to execute on top of.</param>
		/// <param name="position">Position in the source code.</param>
		public void RunToCursor (IDebugDocument document, Point position)
		{
			if (document == null) return;
			// Cleared first, so the launch handler's call does not trigger another run to cursor.
			runToCursor = false;

			if (hasDebugSession)
			{
				if (BreakMode)
				{
					// Uses the first launched program; the breakpoint goes to that program's
					// engine.
					IDebugProgram prg = ((IDebugProgram)debugPrograms[0]);
					bp = prg.DebugEngine.CreateBreakpoint(
						new BreakpointRequest (
						prg.DebugEngine.GetType().GUID,
						document.Moniker, document.
						Provider, position));
					if (bp != null) 
					{
						try 
						{
							// If binding fails, the error is shown and no step kind is recorded.
							bp.Bind();
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
							ServiceManager.Messages.ShowError(null, ex);
							bp = null;
							return;
						}
					}
					// The temporary breakpoint is removed by DebugProcess_Break or
					// DebugProcess_Terminate.
					LastStepKind = StepKind.Execute;
				}
				else
					ServiceManager.Messages.ShowError(null, 
						"Unable perform this action in run mode!");
			}
		}

		/// <summary>
		/// Removes Breakpoint object.
		/// </summary>
		private void RemoveBreakpoint()
		{
			if (bp != null) 
			{
				bp.Delete();
				bp = null;
			}
		}

		/// <summary>
		/// Starts debug session for the specified debug target.
		/// </summary>
		/// <param name="target">The debug target.</param>
		public void StartDebugSession(DebugTarget target)
		{
			// Cannot launch debug window if already hosted
			if (HasDebugSession) 
				throw new DbToolsException(ErrorsRes.DebugSessionExists);

			// Listen remote service and execute program.
			ListenAndExecute();

			// Get GUID
			string url = channel.GetUrlsForUri(uriIdentifier)[0];
			// The channel URL is passed as the helper's command-line argument.
			IntPtr ptr1 = Marshal.StringToBSTR(url);
			System.Guid clsidPort = typeof(VsDebugEngine).GUID;

			// Create info.
			VsDebugTargetInfo info = new VsDebugTargetInfo();
			string root = Path.GetDirectoryName(Assembly.
				GetExecutingAssembly().Location);
			string debuggerExe = Path.Combine(root, exeFileName);
			// The size is taken from the managed struct, whose field order mirrors the native
			// layout.
			info.cbSize = (uint) Marshal.SizeOf(info); 
			info.clsidCustom = System.Guid.Empty;
			info.dlo = DEBUG_LAUNCH_OPERATION.DLO_CreateProcess;
			info.bstrExe = Marshal.StringToBSTR (debuggerExe); 
			info.bstrArg = ptr1;
			info.bstrCurDir = System.IntPtr.Zero;
			info.bstrEnv = System.IntPtr.Zero;
			info.bstrMdmRegisteredName = System.IntPtr.Zero;
			info.bstrOptions = System.IntPtr.Zero;
			info.bstrRemoteMachine = System.IntPtr.Zero;
			info.bstrPortName = System.IntPtr.Zero;
			info.clsidPortSupplier = System.Guid.Empty;
			info.fSendStdoutToOutputWindow = 1;
			info.grfLaunch = 0;
			info.hStdError = System.IntPtr.Zero;
			info.hStdInput = System.IntPtr.Zero;
			info.hStdOutput = System.IntPtr.Zero;
			// One port clsid, the VsDebugEngine guid, takes 16 bytes.
			info.dwClsidCount = 1;			
			info.pClsidList = Marshal.AllocHGlobal(16);// Sizeof(System.Guid) = 16.
			
			// Set Guid to struct.
			Marshal.StructureToPtr(clsidPort, info.pClsidList, true);
			
			// Create info pointer and launch debugger.
			IntPtr ptr2 = Marshal.AllocHGlobal((int)info.cbSize);
			Marshal.StructureToPtr(info, ptr2, true);

			// Set before launching, so engine events raised during launch see an active session.
			// Terminate clears it if the launch fails.
			hasDebugSession = true;
			currentTarget =  target;

			// Clean third party errors.
			foreach (IDocument document in ServiceManager.Documents)
				ServiceManager.ErrorList.RemoveErrors(document.Moniker);

			if (target.TargetData is IDebugDocument)
			{
				targetDocument = ((IDebugDocument)target.TargetData).Moniker;
				targetPDC = ((IDebugDocument)target.TargetData).ConnectionSupport;
			}
			else if (target.TargetData is IDbObject)
			{
				targetDocument = DocumentUtils.GenerateObjectMoniker (
					target.TargetData as IDbObject);
				targetPDC = ((IDbObject)target.TargetData).ConnectionSupport;
			}

			lastStep = target.InitialStepKind;
			cursorPosition = target.RunToPoint;
			// Point.Empty means the session starts without running to a cursor position.
			runToCursor = cursorPosition != Point.Empty;
			restartStarted = false;

			// Edits recorded in an earlier session must not be saved on this session's restart.
			savedDocumentNames.Clear();
			int hr = debugger.LaunchDebugTargets(1, ptr2);

			try 
			{
				// Check result.
				Marshal.ThrowExceptionForHR (hr);
			}

			// Catch exceptions.
			catch (Exception ex) 
			{
				Tracer.WriteException (ex);
				Terminate();
				throw ex;
			}
		}

		/// <summary>
		/// Requests the debugger to terminate the current debug session.
		/// </summary>
		/// <param name="prompt">True if debugger need user confirmation.</param>
		/// <returns>True is terminated, False - cancelled.</returns>
		public bool TerminateDebugSession(bool prompt) 
		{
			// Ask about terminatiion.
			if (prompt && !ServiceManager.Messages.AskQuestion(
				null, StringsRes.TerminateDebug))
				return false;

			// Check if we able to break correctly.
			if (debugProgram != null)
				((IDebugProgram2)debugProgram).Terminate();
			else
				Terminate();
			
			// Return that terminating in progress.
			return true;
		}

		/// <summary>
		/// Causes debugging restart, if debugger is active.
		/// </summary>
		public void RestartSession()
		{
			// Check for debug session.
			if (!hasDebugSession) 
				return;

			// Restart debugging session.
			restart = true;
			// restart is set before terminating, so Terminate keeps currentTarget and
			// Timer_Process relaunches.
			TerminateDebugSession(false);
		}

		/// <summary>
		/// Called when a debug program breaks execution.
		/// </summary>
		void DebugProcess_Break (object sender, DebugProgramEventArgs args)
		{
			// The engine is synchronized before any break state or call stack is read.
			args.DebugProgram.DebugEngine.Synchronize();
			breakMode = true;
			RemoveBreakpoint();

			// Report possible exceptions.
			if (args.BreakReason == BreakReasons.Exception && 
				args.DebugProgram.CallStack != null)
				ServiceManager.Messages.ShowError(null, SR.Exception, 
					((IStackFrame)args.DebugProgram.CallStack[0]).
					DocumentContext.Document);
		}

		/// <summary>
		/// Called when a debug program launches.
		/// </summary>
		void DebugProcess_Launch (object sender, DebugProgramEventArgs args)
		{
			ServiceManager.Output.OutputString ("Debug", string.Format(
				StringsRes.DebugStartedOutput, DateTime.Now));
            breakMode = true;
			programLaunched = true;
			// The program is added before RunToCursor runs, because RunToCursor reads
			// debugPrograms[0].
			debugPrograms.Add (args.DebugProgram);
			if (runToCursor)
				RunToCursor (currentTarget.TargetData as IDebugDocument, cursorPosition);
		}

		/// <summary>
		/// Called when a debug program terminates.
		/// </summary>
		void DebugProcess_Terminate (object sender, DebugProgramEventArgs args)
		{
			RemoveBreakpoint();
			debugPrograms.Remove (args.DebugProgram);
			// Only the last program to terminate ends the session.
			if (debugPrograms.Count == 0)
				Terminate();
		}

		/// <summary>
		/// Called when engine error was occured.
		/// </summary>
		void DebugProcess_EngineError (object sender, DebugErrorEventArgs args)
		{
			ServiceManager.Messages.ShowError (null, args.Exception);
		}

		/// <summary>
		/// Called when interpreter error was occured.
		/// </summary>
		void DebugProcess_InterpreterError (object sender, DebugErrorEventArgs args)
		{
			if (args.Exception == null)
				return;

			// Check for positional document error.
			if (args.DebugDocument != null)
			{
				// Remove previous errors.
				ServiceManager.ErrorList.RemoveErrors(
					args.DebugDocument.Moniker);

				// Show error at error list.
				IError error = args.DebugDocument.AddError(
					ErrorCategory.Error,
					args.Exception.Message, 
					args.DebugDocument.Moniker, -1, 0, 0);

				// Report to the output.
				ServiceManager.Output.OutputErrorString("Debug", 
					args.Exception.Message, error);
				// Switches the output window to the Debug pane. The error list comes forward
				// later, from Timer_Process.
				ServiceManager.Output.ActivePane = "Debug";

				// Set flag to show output after an amount of work.
				showErrorList = true;
			}

			// Report error at message box.
			else
			{
				// Report to the message box.
				ServiceManager.Messages.ShowError (
					null, args.Exception);
			}
		}

		/// <summary>
		/// Called when engine error was occured.
		/// </summary>
		void DebugProcess_UnhandledException (object sender, DebugErrorEventArgs args)
		{
			DebugProcess_InterpreterError (sender, args);
		}

		/// <summary>
		/// Handles document hanging events.
		/// </summary>
		void Documents_DocumentChanged (object sender, DocumentEventArgs e)
		{
			IDocument document = e.Document;
			string documentName = document.Moniker;
			if (hasDebugSession)
			{
				// Every relevant change is recorded once per document, so all of them are saved
				// before a restart.
				if (documentName == targetDocument ||
					((document is IDebugDocument &&
					((IDebugDocument)document).Debuggable)))
				{
					restartStarted = true;
					if (!savedDocumentNames.Contains(documentName))
						savedDocumentNames.Add(documentName);
				}
			}
		}

		/// <summary>
		/// Handles document closing events.
		/// </summary>
		void Documents_DocumentClosing(object sender, DocumentEventArgs e)
		{
			// Check if we have debugging session and we attemting to close closet debugger
			if (hasDebugSession && e.Document.Moniker == targetDocument && e.Document.IsNew)
				if (ServiceManager.Messages.AskQuestion(null, StringsRes.TerminateDebug))
				{
					// The target document is new and has not been saved yet, so closing it ends
					// the session. Declining cancels the close.
					TerminateDebugSession(false);
				}
				else
					((CancelDocumentEventArgs)e).Cancel = true;
		}

		/// <summary>
		/// Hadles connections node deleted events.
		/// </summary>
		void Connections_NodeDeleted(object sender, NodeEventArgs e)
		{
			// Don't allow to delete connection that is currently debugged.
			if (hasDebugSession && targetPDC != null && 
				targetPDC.DataConnection == (IDataConnection)e.Node)
				TerminateDebugSession(false);
		}

		/// <summary>
		/// Handles debugger commands updates.
		/// </summary>
		private void Command_QueryStatus(ICommand command, ref CommandStatus result)
		{
			// Custom marks the command as handled. Any path that falls through reports
			// Unsupported, which leaves the command to the environment.
			result = CommandStatus.Custom;
			if (command.Name == ConfigRes.CmdDebugRun ||
				command.Name == ConfigRes.CmdDebugStepInto ||
				command.Name == ConfigRes.CmdDebugStepOver)
			{
				if (hasDebugSession)
				{
					if (restart)
					{
						command.Visible = true;
						command.Enabled = false;
						return;
					}
				}
				else
				{
					IDebugDocument document = 
						ServiceManager.Documents.ActiveDocument as IDebugDocument;
					if (document != null)
					{
						command.Visible = true;
						command.Enabled = document.CanLaunchDebug;
						return;
					}
				}
			}
			else if (command.Name == ConfigRes.CmdDebugRestart)
			{
				if (hasDebugSession)
				{
					command.Visible = true;
					// Restart is enabled only after the program has launched and while no restart
					// is pending.
					command.Enabled = programLaunched && !restart;
					return;
				}
			}

			result = CommandStatus.Unsupported;
		}

		/// <summary>
		/// Handles debugger commands.
		/// </summary>
		private void Command_Exec(ICommand command, ref CommandStatus result)
		{
			result = CommandStatus.Unsupported;

			if (hasDebugSession)
			{
				if (command.Name == ConfigRes.CmdDebugRestart)
				{
					result = CommandStatus.Custom;
					RestartSession();
					return;
				}
				else if (command.Name == ConfigRes.CmdDebugRun ||
					command.Name == ConfigRes.CmdDebugStepInto || 
					command.Name == ConfigRes.CmdDebugStepOut ||
					command.Name == ConfigRes.CmdDebugStepOver)
				{
					// Check for changes
					if (restartStarted)
					{
						OptionService options = (OptionService)ServiceManager.Options;
						bool result1 = false;
						// Saving and restarting takes precedence over continuing without saving.
						// The dialog appears only when neither option is set.
						if (options.DebugSaveAndRestart)
                            result1 = true;
						else if (!options.DebugContinueWithoutSaving)
						{
							// Create dialog and assing its save state.
							CodeChangesForm dialog = new CodeChangesForm();
							DialogResult dr = dialog.ShowDialog(
								ServiceManager.Windows.DialogOwner);
							// Cancel leaves restartStarted set and the result Unsupported, so the
							// command proceeds as usual and the question returns next time.
							if (dr == DialogResult.Cancel)
								return;
							result1 = dr == DialogResult.Yes;
						}

						// Save code if required.
						if (result1)
						{
							result = CommandStatus.Custom;
							questionShown = true;
							RestartSession();
							return;
						}

						// The user chose to continue without saving. Clearing the flag stops the
						// question until the next change.
						restartStarted = false;
					}
				}
			}
		}
		
		#endregion

		#region VsDebugTargetInfo Structure

		//Copied from msdbg.h
		private struct VsDebugTargetInfo 
		{
			/// <summary>
			/// Field order and types must match the native VsDebugTargetInfo, because the struct is
			/// marshalled to unmanaged memory as-is.
			/// </summary>
			public uint cbSize;
			public DEBUG_LAUNCH_OPERATION dlo;
			public __VSDBGLAUNCHFLAGS grfLaunch;
			public IntPtr bstrRemoteMachine;
			public IntPtr bstrMdmRegisteredName;
			public IntPtr bstrExe;
			public IntPtr bstrArg;
			public IntPtr bstrCurDir;
			public IntPtr bstrEnv;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;
			public Guid clsidCustom;
			public uint dwClsidCount;
			public IntPtr pClsidList;
			public IntPtr bstrOptions;
			public Guid clsidPortSupplier;
			public IntPtr bstrPortName;
			public int fSendStdoutToOutputWindow;
		}

		#endregion
	}

	#endregion
}
