/*
 * Runs SQL debug sessions inside the Visual Studio IDE. StartDebugSession opens a local TCP
 * remoting channel and asks IVsDebugger to launch a helper process with the channel URL. The
 * proxy's OnProgramCreate then creates the VsDebugProgram, and debug engine events track launched
 * programs and break state. When the debugger returns to design mode, OnDebugFinished resets the
 * session flags and a timer runs OnCheckState, which relaunches the kept target if a restart was
 * requested. Command handlers, engine events and document events all share the same private flags,
 * so the order of setting and clearing them matters.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Debugger.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Debugging.Sql;

/////////////////////////////////////////////////////////////////////////
#region VsDebugSessionManager
/////////////////////////////////////////////////////////////////////////
internal sealed class VsDebugSessionManager : IDebuggerService, IVsDebuggerEvents, IDebugEventCallback2
{
    #region Constructor notifications ...............................................

    /// <summary>
    /// All five commands share one dispatch handler and one status handler, which branch on
    /// command.Name; the "Debug" pane added here is the one the other methods write to by name.
    /// </summary>
    public void RegisterDebugCommands()
    {
        ICommandBarContext context = ServiceManager.Commands.Contexts[ConfigRes.DebugContext];
        context.Id = ConfigRes.DebugContextId;

        CommandTargetHelper.RegisterHandlers(
            ConfigRes.CmdDebugRun, ConfigRes.GroupDebugger,
            new CommandHandler(DispatchCommand),
            new CommandHandler(QueryCommandStatus));
        CommandTargetHelper.RegisterHandlers(
            ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger,
            new CommandHandler(DispatchCommand),
            new CommandHandler(QueryCommandStatus));
        CommandTargetHelper.RegisterHandlers(
            ConfigRes.CmdDebugStepOver, ConfigRes.GroupDebugger,
            new CommandHandler(DispatchCommand),
            new CommandHandler(QueryCommandStatus));
        CommandTargetHelper.RegisterHandlers(
            ConfigRes.CmdDebugStepOut, ConfigRes.GroupDebugger,
            new CommandHandler(DispatchCommand),
            new CommandHandler(QueryCommandStatus));
        CommandTargetHelper.RegisterHandlers(
            ConfigRes.CmdDebugRestart, ConfigRes.GroupDebugger,
            new CommandHandler(DispatchCommand),
            new CommandHandler(QueryCommandStatus));

        ((VsOutputService)ServiceManager.Output).AddPane("Debug", ButtonCaptions.DebugPaneText(), -1, false);
    }

    /// <summary>
    /// The timer is created but not started; OnModeChange starts it and OnCheckState restarts it
    /// while a dialog is open.
    /// </summary>
    public VsDebugSessionManager(DbToolsPackage package)
    {
        ServiceManager.AddService(typeof(SqlDebugEngine), 
            new ServiceCreatorCallback(CreateService));
        // Seeded with an empty string so the key exists before any GetName call stores a moniker.
        ServiceManager.Globals[VsConfigRes.LastDebugDocumentMoniker] = string.Empty;

        m_VsDebugger = package.GetVsService(typeof(SVsShellDebugger),
            typeof(IVsDebugger)) as IVsDebugger;
        // m_hDbgEvents keeps the cookie that AdviseDebuggerEvents returns.
        m_VsDebugger.AdviseDebuggerEvents(this, out m_hDbgEvents);
        m_VsDebugger.AdviseDebugEventCallback(this);

        // The remoting application name is set only when nothing has set it yet.
        if (RemotingConfiguration.ApplicationName == null)
        {
            RemotingConfiguration.ApplicationName = DebugAppName;
        }

        VsDebugProgramProxy.OnProgramCreate += new EventHandler(OnDebugProgramEvent);

        ServiceManager.Documents.DocumentChanged += new DocumentEventHandler(OnDocumentChanged);
        ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(OnDocumentClosing);

        IHierarchy ihy = (IHierarchy)ServiceManager.Connections;
        ihy.NodeDeleted += new NodeEventHandler(OnNodeDeleted);

        m_Timer = new Timer();
        m_Timer.Interval = 50;
        m_Timer.Tick += new EventHandler(OnTimerTick);
    }

    /// <summary>
    /// Service factory for ServiceManager: it builds a new SqlDebugEngine only for that type's GUID
    /// and returns null for any other GUID.
    /// </summary>
    private object CreateService(Guid serviceType)
    {
        if (serviceType == typeof(SqlDebugEngine).GUID)
        {
            return new SqlDebugEngine();
        }
        return null;
    }

    #endregion
    #region Public members ..........................................................

    /// <summary>
    /// Returns its argument so that GetName can record and return the moniker in one call.
    /// </summary>
    public static string StoreLastDebugDocument(string moniker)
    {
        ServiceManager.Globals[VsConfigRes.LastDebugDocumentMoniker] = moniker;
        return moniker;
    }

    /// <summary>
    /// Returns the stored spelling when it equals the argument ignoring case, otherwise the
    /// argument itself; stored "Proc.SQL" and argument "proc.sql" give "Proc.SQL".
    /// </summary>
    public static string ResolveLastDebugDocument(string moniker)
    {
        string lastDebugDocument = ServiceManager.Globals[VsConfigRes.LastDebugDocumentMoniker] as string;
        if (lastDebugDocument != null
            && string.Compare(lastDebugDocument, moniker, true) == 0)
        {
            moniker = lastDebugDocument;
        }
        return moniker;
    }

    public VsDebugProgram GetVsDebugProgram()
    {
        return m_debugProgram;
    }

    public void SetVsDebugProgram(VsDebugProgram value)
    {
        m_debugProgram = value;
    }

    public DebugTarget GetDebugTarget()
    {
        return m_debugTarget;
    }

    public StepKind GetStepKind()
    {
        return m_StepKind;
    }

    public void SetStepKind(StepKind value)
    {
        m_StepKind = value;
    }

    #endregion
    #region Private members .........................................................

    /// <summary>
    /// The sender is taken to be the remoting proxy. The one new VsDebugProgram then serves it as
    /// program, program node, attach target and thread.
    /// </summary>
    private void OnDebugProgramEvent(object sender, EventArgs e)
    {
        VsDebugProgramProxy proxy = sender as VsDebugProgramProxy;
        m_debugProgram = new VsDebugProgram(proxy);
        proxy.Program = m_debugProgram;
        proxy.ProgramNode = m_debugProgram;
        proxy.ProgramNodeAttach = m_debugProgram;
        proxy.Thread = m_debugProgram;
    }

    private void RegisterRemotingService()
    {
        // The old channel is cleared first, so the null check after the loop reflects only this
        // search.
        UnregisterRemotingService();
        // Ports 5017 through 5999 are tried in order. If creating the channel throws, for example
        // because the port is busy, the error is traced and the next port is tried; the first
        // success ends the loop.
        for (int port = 5017; port < 6000; port++)
        {
            try
            {
                IDictionary channelProperties = new Hashtable();
                channelProperties["port"] = port;
                // rejectRemoteRequests limits the channel to connections from the local machine.
                channelProperties["rejectRemoteRequests"] = true;
                m_channel = new TcpChannel(channelProperties, null, null);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
                continue;
            }
            break;
        }
        if (m_channel == null)
        {
            throw new Exception("Could not find free port!");
        }
        ChannelServices.RegisterChannel(m_channel, false);
        // Singleton mode sends every client call at DebugUri to one proxy instance.
        RemotingConfiguration.RegisterWellKnownServiceType(
            typeof(VsDebugProgramProxy), DebugUri, WellKnownObjectMode.Singleton);
    }

    private void UnregisterRemotingService()
    {
        // The program created through the proxy is forgotten together with the channel.
        m_debugProgram = null;
        if (m_channel != null)
        {
            ChannelServices.UnregisterChannel(m_channel);
            m_channel = null;
        }
    }

    /// <summary>
    /// Resets all session state. It can be reached from ProgramFinished, TerminateDebugSession, a
    /// launch failure and OnModeChange.
    /// </summary>
    private void OnDebugFinished()
    {
        if (m_debugProgram != null)
        {
            m_debugProgram.Dispose();
            m_debugProgram = null;
        }
        UnregisterRemotingService();
        // Clearing the flag here means the finished message is written once, even if cleanup runs
        // twice for one session.
        if (m_HasDebugSession)
        {
            m_HasDebugSession = false;
            string timeText = string.Format(StringsRes.DebugFinishedOutput, DateTime.Now);
            ServiceManager.Output.OutputString("Debug", timeText, false);
        }
        m_DebugProgrammExists = false;
        // Break mode goes back to true, the same value as the field's initial value.
        m_BreakMode = true;
        m_debugPrograms.Clear();
        // During a restart the target is kept so that OnCheckState can launch it again.
        if (!m_Restart)
        {
            m_debugTarget.DebugEngineId = Guid.Empty;
            m_debugTarget.TargetData = null;
        }
        m_StepKind = StepKind.Run;
        m_IsDebuggableDocCustomized = false;
        m_DocumentMonikerToDebug = string.Empty;
        m_DataConnectionSupport = null;
    }

    /// <summary>
    /// One-shot timer: it stops itself before checking, and OnCheckState starts it again when it
    /// must wait.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        m_Timer.Stop();
        OnCheckState(null, EventArgs.Empty);
    }

    private void OnCheckState(object sender, EventArgs e)
    {
        // While a modal dialog owns the windows, the check is retried on the next 50 ms tick.
        if (ServiceManager.Windows.DialogOwner.Handle
            != ServiceManager.MainWindow.Handle)
        {
            m_Timer.Start();
            return;
        }
        try
        {
            // Error list activation is deferred to this point from debugEngine_InterpreterError.
            if (m_ActivateErrorListOnUnhandled)
            {
                m_ActivateErrorListOnUnhandled = false;
                ServiceManager.ErrorList.Window.Activate();
            }
            if (!m_Restart)
            {
                return;
            }
            // The flag is cleared before relaunching. The finally block clears the save flag and
            // the unsaved list even if StartDebugSession throws.
            m_Restart = false;
            if (m_SaveBeforeRestart)
            {
                for (int i = 0; i < m_UnsavedDocuments.Count; i++)
                {
                    string moniker = (string)m_UnsavedDocuments[i];
                    IDocument document = ServiceManager.Documents.FindDocument(moniker);
                    // Documents that FindDocument no longer returns are skipped.
                    if (document != null)
                    {
                        ServiceManager.Documents.SaveDocument(document, false, string.Empty);
                    }
                }
            }
            DebugTarget devTarget = GetDebugTarget();
            StartDebugSession(devTarget);
        }
        finally
        {
            m_SaveBeforeRestart = false;
            m_UnsavedDocuments.Clear();
        }
    }

    #endregion
    #region IVsDebuggerEvents members ...............................................

    /// <summary>
    /// Only the switch to design mode is handled. Cleanup runs at once, and the restart check waits
    /// for a timer tick.
    /// </summary>
    public int OnModeChange(DBGMODE dbgmodeNew)
    {
        if (dbgmodeNew == DBGMODE.DBGMODE_Design)
        {
            OnDebugFinished();
            m_Timer.Start();
        }
        return VSConstants.S_OK;
    }

    #endregion
    #region IDebugEventCallback2 members ............................................

    /// <summary>
    /// Every debug event is accepted and ignored.
    /// </summary>
    public int Event(
        IDebugEngine2 pEngine, 
        IDebugProcess2 pProcess, IDebugProgram2 pProgram, 
        IDebugThread2 pThread, IDebugEvent2 pEvent, 
        ref Guid riidEvent, uint dwAttrib)
    {
        return VSConstants.S_OK;
    }

    #endregion
    #region IDebugService members ...................................................

    public bool HasDebugSession
    {
        get { return m_HasDebugSession; }
    }

    public void SetDebugSessionActive(bool value)
    {
        m_HasDebugSession = value;
    }

    public bool BreakMode
    {
        get { return m_BreakMode; }
    }

    public void SetBreakModeActive(bool value)
    {
        m_BreakMode = value;
    }

    public IBreakpointCollection Breakpoints
    {
        // Every read throws, so callers must not use this property in this host; the same holds
        // for Watches.
        get { throw new Exception("This information is not provided in VS."); }
    }

    public IWatchCollection Watches
    {
        get { throw new Exception("This information is not provided in VS."); }
    }

    public bool GetProgramRunning()
    {
        return m_DebugProgrammExists;
    }

    public void SetProgramRunning(bool value)
    {
        m_DebugProgrammExists = value;
    }

    /// <summary>
    /// The inner program of the proxy-created VsDebugProgram is used first, otherwise the first
    /// launched program. The result is true when any call stack frame's document matches according
    /// to AreMonikersEqual.
    /// </summary>
    public bool IsDocumentDebugging(string document)
    {
        IDebugProgram program = null;
        if (m_debugProgram != null && m_debugProgram.debugProgram != null)
        {
            program = m_debugProgram.debugProgram;
        }
        else if (m_debugPrograms.Count > 0 
            && m_debugPrograms[0] != null)
        {
            program = m_debugPrograms[0] as IDebugProgram;
        }
        if (program == null)
        {
            return false;
        }
        foreach (IStackFrame frame in program.CallStack)
        {
            if (JallaRel.DbTools.DocumentUtils.AreMonikersEqual(frame.DocumentContext.Document, document))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The program is chosen as in IsDocumentDebugging. It returns the provider of the first
    /// matching frame, or Guid.Empty when there is no session, no program or no match.
    /// </summary>
    public Guid GetDocumentProvider(string document)
    {
        if (!HasDebugSession)
        {
            return Guid.Empty;
        }
        IDebugProgram program = null;
        if (m_debugProgram != null && m_debugProgram.debugProgram != null)
        {
            program = m_debugProgram.debugProgram;
        }
        else if (m_debugPrograms.Count > 0 
            && m_debugPrograms[0] != null)
        {
            program = m_debugPrograms[0] as IDebugProgram;
        }
        if (program == null)
        {
            return Guid.Empty;
        }
        foreach (IStackFrame frame in program.CallStack)
        {
            if (JallaRel.DbTools.DocumentUtils.AreMonikersEqual(frame.DocumentContext.Document, document))
            {
                return frame.DocumentContext.Provider;
            }
        }
        return Guid.Empty;
    }

    public IDebugEngine GetDebugEngine(Guid debugEngineId)
    {
        // The engines are cached by GUID, and a missing key reads as null from the Hashtable. The
        // first request resolves the engine from ServiceManager and subscribes its six events, so
        // later calls return the same engine without subscribing again.
        IDebugEngine debugEngine = m_debugEngines[debugEngineId] as IDebugEngine;
        if (debugEngine == null)
        {
            debugEngine = ServiceManager.GetService(debugEngineId) as IDebugEngine;
            m_debugEngines[debugEngineId] = debugEngine;
            debugEngine.ProgramBreak +=
                new DebugProgramEventHandler(
                debugEngine_ProgramBreak);
            debugEngine.ProgramLaunched +=
                new DebugProgramEventHandler(
                debugEngine_ProgramLaunched);
            debugEngine.ProgramTerminated +=
                new DebugProgramEventHandler(
                debugEngine_ProgramFinished);
            debugEngine.EngineError +=
                new DebugErrorEventHandler(
                debugEngine_EngineError);
            debugEngine.InterpreterError +=
                new DebugErrorEventHandler(
                debugEngine_InterpreterError);
            debugEngine.UnhandledException +=
                new DebugErrorEventHandler(
                debugEngine_UnhandledException);
        }
        return debugEngine;
    }

    /// <summary>
    /// Creates and binds a temporary breakpoint at the given position, then continues in Run step
    /// mode until that breakpoint stops it. This only works in break mode with at least one
    /// launched program.
    /// </summary>
    public void RunToCursor(IDebugDocument document, Point position)
    {
        if (document == null)
        {
            return;
        }
        // Cleared so the automatic call from ProgramLaunched fires only once per launch.
        m_RunToCursorFromDesign = false;
        if (m_HasDebugSession)
        {
            if (BreakMode)
            {
                // The temporary breakpoint is always made on the engine of the first launched
                // program.
                IDebugProgram dp = (IDebugProgram)m_debugPrograms[0];
                m_RunToBreakpoint = dp.DebugEngine.CreateBreakpoint(
                    new BreakpointRequest(
                    dp.DebugEngine.GetType().GUID,
                    document.Moniker, document.Provider, position
                ));
                // If the engine returns no breakpoint, the step kind is still set to Run without
                // one.
                if (m_RunToBreakpoint != null)
                {
                    try
                    {
                        m_RunToBreakpoint.Bind();
                    }
                    catch (Exception ex)
                    {
                        // If binding fails, the error is shown, the breakpoint is dropped and the
                        // step kind stays unchanged.
                        Tracer.WriteException(ex);
                        ServiceManager.Messages.ShowError(null, ex);
                        m_RunToBreakpoint = null;
                        return;
                    }
                }
                SetStepKind(StepKind.Run);
            }
            else
            {
                ServiceManager.Messages.ShowError(null,
                    "Unable perform this action in run mode!");
            }
        }
    }

    /// <summary>
    /// Called on every break and every program finish, so the temporary breakpoint lives only until
    /// the first stop.
    /// </summary>
    private void RemoveRunToBreakpoint()
    {
        if (m_RunToBreakpoint != null)
        {
            m_RunToBreakpoint.Delete();
            m_RunToBreakpoint = null;
        }
    }

    private static string DebugEngineFileName = "ValneVan.exe";
    private static string DebugAppName = "ServiceApplication";
    /// <summary>
    /// The same URI names the well-known singleton and is passed to GetUrlsForUri, so the helper's
    /// argument points at the proxy.
    /// </summary>
    private static string DebugUri = "MyURI";

    /// <summary>
    /// Registers the local channel, passes the channel URL to the engine process as its argument,
    /// and asks the IDE debugger to launch it as an already-running target
    /// with this package's engine.
    /// </summary>
    public void StartDebugSession(DebugTarget target)
    {
        // Only one session may exist at a time.
        if (HasDebugSession)
        {
            throw new DbToolsException(ErrorsRes.DebugSessionExists);
        }
        // The channel must be registered before its URL can be read on the next line.
        RegisterRemotingService();
        string clientUrl = m_channel.GetUrlsForUri(DebugUri)[0];
        string args = null;
        // The helper (ValneVan.exe) takes the URL as its only argument.
        args = clientUrl;
        IntPtr bstrArgument = Marshal.StringToBSTR(args);
        // The engine GUID is copied into a 16-byte unmanaged block, the size of a Guid, and
        // EngineGuidPointer refers to that block.
        Guid debugEngineId = typeof(VsDebugEngine).GUID;
        VsDebugLaunchInfo struc = new VsDebugLaunchInfo();

        string assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string debugEngine = Path.Combine(assemblyDir, DebugEngineFileName);

        // StructSize is the marshalled size of the struct and is also the size of the buffer
        // allocated for it below.
        struc.StructSize = (uint)Marshal.SizeOf(struc);
        struc.LaunchDebugEngineGuid = Guid.Empty;
        // DLO_AlreadyRunning asks the debugger to treat the target as an already started process
        // and not to create one itself.
        struc.LaunchOperation = DEBUG_LAUNCH_OPERATION.DLO_AlreadyRunning;
        struc.ExecutablePath = Marshal.StringToBSTR(debugEngine);
        struc.Arguments = bstrArgument;
        struc.Reserved3 = IntPtr.Zero;
        struc.Reserved4 = IntPtr.Zero;
        struc.Reserved2 = IntPtr.Zero;
        struc.Reserved6 = IntPtr.Zero;
        struc.Reserved1 = IntPtr.Zero;
        struc.Reserved5 = IntPtr.Zero;
        struc.PortSupplierGuid = Guid.Empty;
        struc.Reserved10 = 1;
        struc.LaunchFlags = 0;
        struc.Reserved9 = IntPtr.Zero;
        struc.Reserved7 = IntPtr.Zero;
        struc.Reserved8 = IntPtr.Zero;
        // TargetCount and the count passed to LaunchDebugTargets are both 1, matching the single
        // struct copied into ipArrayDebugEngineId.
        struc.TargetCount = 1U;
        struc.EngineGuidPointer = Marshal.AllocHGlobal(16);
        Marshal.StructureToPtr(debugEngineId, struc.EngineGuidPointer, true);
        IntPtr ipArrayDebugEngineId = Marshal.AllocHGlobal((int)struc.StructSize);
        Marshal.StructureToPtr(struc, ipArrayDebugEngineId, true);
        // The session flag and target are set before launching, because launch-time engine events
        // such as ProgramLaunched read them.
        m_HasDebugSession = true;
        m_debugTarget = target;
        foreach (IDocument doc in ServiceManager.Documents)
        {
            ServiceManager.ErrorList.RemoveErrors(doc.Moniker);
        }
        // The moniker and connection support saved here are what OnDocumentChanged,
        // OnDocumentClosing and OnNodeDeleted compare against.
        if (target.TargetData is IDebugDocument)
        {
            m_DocumentMonikerToDebug = ((IDebugDocument)target.TargetData).Moniker;
            m_DataConnectionSupport = ((IDebugDocument)target.TargetData).ConnectionSupport;
        }
        else if (target.TargetData is IDbObject)
        {
            m_DocumentMonikerToDebug 
                = JallaRel.DbTools.DocumentUtils.GenerateObjectMoniker((IDbObject)target.TargetData);
            m_DataConnectionSupport = ((IDbObject)target.TargetData).ConnectionSupport;
        }
        SetStepKind(target.InitialStepKind);
        m_RunToCursor = target.RunToPoint;
        // Point.Empty means no run-to-cursor was requested at launch.
        m_RunToCursorFromDesign = m_RunToCursor != Point.Empty;
        m_IsDebuggableDocCustomized = false;
        m_UnsavedDocuments.Clear();
        int result = m_VsDebugger.LaunchDebugTargets(1U, ipArrayDebugEngineId);
        try
        {
            // A failing HRESULT becomes an exception. Cleanup then resets the half-started session
            // before rethrowing, and the BSTR argument is freed in every case.
            Marshal.ThrowExceptionForHR(result);
        }
        catch (Exception ex)
        {
            Tracer.WriteException(ex);
            OnDebugFinished();
            throw ex;
        }
        finally
        {
            Marshal.FreeBSTR(bstrArgument);
        }
    }

    /// <summary>
    /// It returns false only when the user declines the prompt. With a proxy program, cleanup waits
    /// for the debugger's own notifications; otherwise it runs at once.
    /// </summary>
    public bool TerminateDebugSession(bool prompt)
    {
        if (prompt && !ServiceManager.Messages.AskQuestion(null,
            StringsRes.TerminateDebug))
        {
            return false;
        }
        if (m_debugProgram != null)
        {
            ((IDebugProgram2)m_debugProgram).Terminate();
        }
        else
        {
            OnDebugFinished();
        }
        return true;
    }

    public void RestartDebugSession()
    {
        if (!HasDebugSession)
        {
            return;
        }
        // The flag is set before terminating, so OnDebugFinished keeps the target and OnCheckState
        // launches it again.
        m_Restart = true;
        TerminateDebugSession(false);
    }

    #endregion
    #region Event handlers ...........................................................

    private void debugEngine_ProgramBreak(object sender, DebugProgramEventArgs e)
    {
        // The engine is synchronized before any state changes. A break caused by Enter reports the
        // document of the top stack frame.
        e.DebugProgram.DebugEngine.Synchronize();
        m_BreakMode = true;
        RemoveRunToBreakpoint();
        if (e.BreakReason == BreakReasons.Enter && e.DebugProgram.CallStack != null)
        {
            ServiceManager.Messages.ShowError(null,
                ButtonCaptions.StartDebugMessageFormat(),
                ((IStackFrame)e.DebugProgram.CallStack[0]).DocumentContext.Document);
        }
    }

    /// <summary>
    /// A new program starts in break mode. If run-to-cursor was requested at launch, its breakpoint
    /// is placed now, because RunToCursor needs m_debugPrograms[0].
    /// </summary>
    private void debugEngine_ProgramLaunched(object sender, DebugProgramEventArgs e)
    {
        string timeText = string.Format(StringsRes.DebugStartedOutput, DateTime.Now);
        ServiceManager.Output.OutputString("Debug", timeText);
        m_BreakMode = true;
        m_DebugProgrammExists = true;
        m_debugPrograms.Add(e.DebugProgram);
        if (m_RunToCursorFromDesign)
        {
            RunToCursor(m_debugTarget.TargetData as IDebugDocument, m_RunToCursor);
        }
    }

    private void debugEngine_ProgramFinished(object sender, DebugProgramEventArgs e)
    {
        RemoveRunToBreakpoint();
        m_debugPrograms.Remove(e.DebugProgram);
        // The session ends only when the last launched program has finished.
        if (m_debugPrograms.Count == 0)
        {
            OnDebugFinished();
        }
    }

    private void debugEngine_EngineError(object sender, DebugErrorEventArgs e)
    {
        ServiceManager.Messages.ShowError(null, e.Exception);
    }

    private void debugEngine_InterpreterError(object sender, DebugErrorEventArgs e)
    {
        // Errors without an exception are ignored.
        if (e.Exception == null)
        {
            return;
        }
        if (e.DebugDocument != null)
        {
            // The document's earlier errors are replaced by this one, with line -1. The error is
            // echoed to the Debug pane linked to the error entry, and the error list is activated
            // on the next OnCheckState.
            ServiceManager.ErrorList.RemoveErrors(e.DebugDocument.Moniker);
            IError error = ((IErrorProvider)e.DebugDocument).AddError(
                ErrorCategory.Error,
                e.Exception.Message,
                e.DebugDocument.Moniker,
                -1, 0, 0
            );
            ServiceManager.Output.OutputErrorString(
                "Debug", e.Exception.Message, error);
            ServiceManager.Output.ActivePane = "Debug";
            m_ActivateErrorListOnUnhandled = true;
        }
        else
        {
            ServiceManager.Messages.ShowError(null, e.Exception);
        }
    }

    private void debugEngine_UnhandledException(object sender, DebugErrorEventArgs e)
    {
        // Unhandled exceptions are reported exactly like interpreter errors.
        debugEngine_InterpreterError(sender, e);
    }

    /// <summary>
    /// Records each edit to the debugged document, or to any debuggable document, during a
    /// session so that the next run or step command can offer save and restart.
    /// </summary>
    private void OnDocumentChanged(object sender, DocumentEventArgs e)
    {
        IDocument doc = e.Document;
        string moniker = doc.Moniker;
        // collect all files associated with debug session
        if (m_HasDebugSession)
        {
            // The debugged moniker is matched with ordinal ==. Each moniker is stored once,
            // however often it changes.
            if (moniker == m_DocumentMonikerToDebug
                || doc is IDebugDocument && ((IDebugDocument)doc).Debuggable)
            {
                m_IsDebuggableDocCustomized = true;
                if (!m_UnsavedDocuments.Contains(moniker))
                {
                    m_UnsavedDocuments.Add(moniker);
                }
            }
        }
    }

    private void OnDocumentClosing(object sender, DocumentEventArgs e)
    {
        // stop if main document closing
        if (m_HasDebugSession && e.Document.Moniker == m_DocumentMonikerToDebug
            && e.Document.IsNew)
        {
            if (ServiceManager.Messages.AskQuestion(null, StringsRes.TerminateDebug))
            {
                TerminateDebugSession(false);
            }
            else
            {
                ((CancelDocumentEventArgs)e).Cancel = true;
            }
        }
    }

    private void OnNodeDeleted(object sender, NodeEventArgs e)
    {
        // The connection is compared by reference with the deleted node, and the session ends
        // without a prompt.
        if (m_HasDebugSession 
            && m_DataConnectionSupport != null
            && m_DataConnectionSupport.DataConnection == e.Node)
        {
            this.TerminateDebugSession(false);
        }
    }

    #endregion
    #region Command handling ........................................................

    /// <summary>
    /// The status starts as Handled. Any case that does not return early ends as NotSupported, so
    /// StepOut and inactive cases are left to other handlers.
    /// </summary>
    private void QueryCommandStatus(ICommand command, ref CommandStatus status)
    {
        status = CommandStatus.Handled;
        if (command.Name == ConfigRes.CmdDebugRun
            || command.Name == ConfigRes.CmdDebugStepInto
            || command.Name == ConfigRes.CmdDebugStepOver)
        {
            if (m_HasDebugSession)
            {
                // A pending restart shows run and step commands disabled until the relaunch.
                if (m_Restart)
                {
                    command.Visible = true;
                    command.Enabled = false;
                    return;
                }
            }
            else
            {
                IDebugDocument document
                    = ServiceManager.Documents.ActiveDocument as IDebugDocument;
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
            if (m_HasDebugSession)
            {
                command.Visible = true;
                // Restart is enabled only while a program exists and no restart is pending.
                command.Enabled = m_DebugProgrammExists
                    && !m_Restart;
                return;
            }
        }
        status = CommandStatus.NotSupported;
    }

    private void DispatchCommand(ICommand command, ref CommandStatus status)
    {
        // NotSupported by default lets run and step commands go on to the normal debugger. Only
        // restart and save-and-restart are marked Handled.
        status = CommandStatus.NotSupported;
        if (m_HasDebugSession)
        {
            if (command.Name == ConfigRes.CmdDebugRestart)
            {
                status = CommandStatus.Handled;
                RestartDebugSession();
            }
            else if (command.Name == ConfigRes.CmdDebugRun
                || command.Name == ConfigRes.CmdDebugStepInto
                || command.Name == ConfigRes.CmdDebugStepOut
                || command.Name == ConfigRes.CmdDebugStepOver)
            {
                if (m_IsDebuggableDocCustomized)
                {
                    OptionService options 
                        = (OptionService)ServiceManager.Options;
                    bool saveAndRestart = false;
                    // The save-and-restart option wins. The continue-without-saving option skips
                    // the dialog; otherwise Yes restarts, No continues and Cancel returns with the
                    // edit flag still set.
                    if (options.DebugSaveAndRestart)
                    {
                        saveAndRestart = true;
                    }
                    else if (!options.DebugContinueWithoutSaving)
                    {
                        CodeChangesForm promptDlg = new CodeChangesForm();
                        DialogResult result = promptDlg.ShowDialog(
                            ServiceManager.Windows.DialogOwner);
                        if (result == DialogResult.Cancel)
                        {
                            return;
                        }
                        saveAndRestart = result == DialogResult.Yes;
                    }
                    // Handled status stops the command from going on to the normal handler, because
                    // the session is being replaced.
                    if (saveAndRestart)
                    {
                        status = CommandStatus.Handled;
                        m_SaveBeforeRestart = true;
                        RestartDebugSession();
                    }
                    else
                    {
                        // Continuing without saving clears the flag, so no prompt appears until
                        // the next edit.
                        m_IsDebuggableDocCustomized = false;
                    }
                }
            }
        }
    }

    #endregion
    #region Private fields ..........................................................

    /// <summary>
    /// Set by StartDebugSession and cleared only by OnDebugFinished.
    /// </summary>
    private bool m_HasDebugSession;
    private bool m_DebugProgrammExists;
    private bool m_RunToCursorFromDesign;
    /// <summary>
    /// Marks a pending relaunch from the end of the current session until OnCheckState consumes it.
    /// </summary>
    private bool m_Restart;
    private bool m_ActivateErrorListOnUnhandled;
    private bool m_BreakMode = true;
    private Hashtable m_debugEngines = new Hashtable();
    /// <summary>
    /// Launched programs in launch order; index 0 is the one used for temporary breakpoints and as
    /// a fallback program.
    /// </summary>
    private ArrayList m_debugPrograms = new ArrayList();
    private DebugTarget m_debugTarget;
    private StepKind m_StepKind;
    private Point m_RunToCursor;
    private IBreakpoint m_RunToBreakpoint;
    private IDataConnectionSupport m_DataConnectionSupport;
    private string m_DocumentMonikerToDebug = string.Empty;
    private bool m_IsDebuggableDocCustomized;
    private bool m_SaveBeforeRestart;
    /// <summary>
    /// Monikers of edited documents; OnCheckState saves them before a restart when
    /// m_SaveBeforeRestart is set.
    /// </summary>
    private ArrayList m_UnsavedDocuments = new ArrayList();
    private Timer m_Timer;
    private IVsDebugger m_VsDebugger;
    private uint m_hDbgEvents;
    private TcpChannel m_channel;
    private VsDebugProgram m_debugProgram;

    #endregion
    #region Launch info .............................................................

    /// <summary>
    /// Field order and types define the unmanaged layout that Marshal.StructureToPtr writes in
    /// StartDebugSession, so fields must not be reordered or retyped.
    /// </summary>
    private struct VsDebugLaunchInfo
    {
        public uint StructSize;
        public IntPtr Reserved1;
        public DEBUG_LAUNCH_OPERATION LaunchOperation;
        public IntPtr Reserved2;
        public Guid LaunchDebugEngineGuid;
        public IntPtr ExecutablePath;
        public IntPtr Arguments;
        public IntPtr Reserved3;
        public IntPtr Reserved4;
        public Guid PortSupplierGuid;
        public IntPtr Reserved5;
        public IntPtr Reserved6;
        public __VSDBGLAUNCHFLAGS LaunchFlags;
        public IntPtr Reserved7;
        public IntPtr Reserved8;
        public IntPtr Reserved9;
        public uint TargetCount;
        public IntPtr EngineGuidPointer;
        public int Reserved10;
    }

    #endregion
}
#endregion
