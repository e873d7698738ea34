/*
 * Runs a debug session for database scripts and objects inside the IDE. StartDebugSession hands a
 * target to a debug engine, and the engine's launch, break, terminate and error events then drive
 * the session. Stepping, editor highlights, breakpoint binding, watches and the call stack are
 * kept in step with those events. Almost all state is static, so the static command handlers
 * registered by RegisterCommands share it with the service instance, which they reach through
 * ServiceManager.Debugger. If a debugged document is edited mid-session, Continue turns that into
 * a save-and-restart choice, and a timer then restarts the session after termination.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Timers;
using JallaRel.Common;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Design;
using JallaRel.DbTools.Provider;
using JallaRel.DbTools.Tools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    [Guid("10114D45-0B39-4c3c-BBB4-8DA6A1BEDADD")]
    public class DebuggerService : IDebuggerService, IService
    {
        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="DebugStarted"]/*'/>
        public event EventHandler DebugStarted;
        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="DebugLaunched"]/*'/>
        public event EventHandler DebugStopped;

        // ============================ STATIC =============================

        public static void RegisterCommands(ICommandTarget commandTarget)
        {
            // debugContext is static and assigned only here, so RegisterCommands must run before
            // any program launches or terminates, because those handlers set
            // debugContext.IsActive.
            debugContext = ServiceManager.Commands.Contexts[ConfigRes.DebugContext];

            // Each registration pairs an execute handler with an update handler. The update
            // handler sets Enabled, and usually Visible too, from the shared session flags.
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugBreak,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdBreak),
                new CommandHandler(OnDebugCmdBreakUpdate));
            // Run, StepInto and StepOver share one execute handler. That handler tells them apart
            // by cmd.Name to choose the step kind for the next Continue.
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugRun,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdContinue),
                new CommandHandler(OnDebugCmdContinueUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugStepInto,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdContinue),
                new CommandHandler(OnDebugCmdContinueUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugStepOver,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdContinue),
                new CommandHandler(OnDebugCmdContinueUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugStepOut,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdStepOut),
                new CommandHandler(OnDebugCmdStepOutUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugStop,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdStop),
                new CommandHandler(OnDebugCmdStopUpdate));
            // Restart reuses the Stop update handler, so both commands are enabled under the same
            // condition: a launched program that has not been stopped.
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugRestart,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdRestart),
                new CommandHandler(OnDebugCmdStopUpdate));
            // Call stack and Watches share the locals update handler and are therefore available
            // only while a program is live.
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugCallStack,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdCallStack),
                new CommandHandler(OnDebugCmdLocalsUpdate));
            // The Breakpoints window command has no update handler, so its state is never changed
            // by this service.
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugBreakpoints,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdBreakpoints),
                null);
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugWatches,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdWatches),
                new CommandHandler(OnDebugCmdLocalsUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdDebugDeleteBreakpoints,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdDeleteBreakpoints),
                new CommandHandler(OnDebugCmdDeleteBreakpointsUpdate));
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdAddWatch,
                ConfigRes.GroupDebugger,
                new CommandHandler(OnDebugCmdAddWatch),
                new CommandHandler(OnDebugCmdAddWatchUpdate));
        }

        // ========================== INSTANCE ==============================

        public DebuggerService()
        {
            // breakpointManager is a static field, so each constructed instance replaces the
            // manager that every instance and the static handlers see.
            breakpointManager = new BreakpointManager(this);

            // watchManager is created by the static field initializer, so it already exists when
            // these subscriptions are made.
            watchManager.WatchValueChanged += new WatchEventHandler(OnWatchValueChanged);
            watchManager.WatchExpressionChanged += new WatchEventHandler(OnWatchExpressionChanged);
            // Switching a window to its Text view registers that editor and its document with the
            // breakpoint manager.
            ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(OnWindowActiveViewChanged);
            ServiceManager.Documents.DocumentClosing += new DocumentEventHandler(OnDocumentClosing);
            ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
            ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnDocumentActivated);
            ServiceManager.Documents.DocumentChanged += new DocumentEventHandler(OnDocumentChanged);
            ((IHierarchy)ServiceManager.Connections).NodeDeleted += new NodeEventHandler(OnConnectionsNodeDeleted);

            // With SynchronizingObject set, the System.Timers.Timer raises Elapsed on that
            // control's thread, so a restart calls StartDebugSession on the UI thread. The global
            // must hold a Control for this cast to succeed.
            restartTimer.SynchronizingObject = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            restartTimer.Elapsed += new ElapsedEventHandler(OnRestartTimerElapsed);
            // The restart delay is 200 ms. It is counted from OnDebugEngineProgramTerminated
            // starting the timer.
            restartTimer.Interval = 200;

            // Marker lists are created up front for debuggable documents that are already open.
            // Documents opened later get their list in OnDocumentActivated. HighlightDocument
            // needs this entry to exist.
            for (int i = 0; i < ServiceManager.Documents.Count; i++)
            {
                IDebugDocument document = ServiceManager.Documents[i] as IDebugDocument;
                if (document != null)
                    textMarkers.Add(document, new ArrayList());
            }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="Breakpoints"]/*'/>
        public IBreakpointCollection Breakpoints
        {
            get { return breakpointManager; }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="Watches"]/*'/>
        public IWatchCollection Watches
        {
            get { return watchManager; }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="BreakMode"]/*'/>
        public bool BreakMode
        {
            get { return breakMode; }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="CallStack"]/*'/>
        public IList CallStack
        {
            get { return callStack; }
        }

        public BreakpointManager BreakpointManager
        {
            get { return breakpointManager; }
        }

        public WatchManager WatchManager
        {
            get { return watchManager; }
        }

        /// <summary>
        /// This stays true in the gap between a terminated session and its restart, when
        /// sessionStart is false but restartSessionStart is still set.
        /// </summary>
        public bool HasDebugSession
        {
            get { return sessionStart || restartSessionStart; }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="GetDebugEngine(System.Guid)"]/*'/>
        public IDebugEngine GetDebugEngine(Guid debugEngineId)
        {
            // Engines are cached by id in a static Hashtable. A missing key yields null, so the
            // first request resolves the engine as a service, caches it and subscribes to its
            // events once.
            IDebugEngine debugEngine = debugEngines[debugEngineId] as IDebugEngine;

            if (debugEngine == null)
            {
                // The id must name a loaded service that implements IDebugEngine, because the
                // event subscriptions below dereference the result.
                debugEngine = ServiceManager.GetService(debugEngineId) as IDebugEngine;
                debugEngines[debugEngineId] = debugEngine;
                debugEngine.ProgramBreak += new DebugProgramEventHandler(OnDebugEngineProgramBreak);
                debugEngine.ProgramLaunched += new DebugProgramEventHandler(OnDebugEngineProgramLaunched);
                debugEngine.ProgramTerminated += new DebugProgramEventHandler(OnDebugEngineProgramTerminated);
                debugEngine.EngineError += new DebugErrorEventHandler(OnDebugEngineEngineError);
                debugEngine.InterpreterError += new DebugErrorEventHandler(OnDebugEngineInterpreterError);
                // Unhandled exceptions are reported through the same handler as interpreter
                // errors, so they land in the error list in the same way.
                debugEngine.UnhandledException += new DebugErrorEventHandler(OnDebugEngineInterpreterError);
            }

            return debugEngine;
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="IsDocumentDebugging(System.String)"]/*'/>
        public bool IsDocumentDebugging(string document)
        {
            // This is true only during a session, and only when some frame's document moniker
            // equals the argument by ordinal, case-sensitive string comparison.
            if (sessionStart && callStack != null)
            {
                foreach (IStackFrame frame in callStack)
                    if (document == frame.DocumentContext.Document)
                        return true;
            }
            return false;
        }
        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="StartDebugSession(JallaRel.DbTools.DebugTarget)"]/*'/>
        public void StartDebugSession(DebugTarget target)
        {
            // Only one session can exist at a time. A second start shows an error and changes
            // nothing.
            if (sessionStart)
            {
                ServiceManager.Messages.ShowError(null, new Exception(ErrorsRes.DebugSessionExists));
                return;
            }

            // A target needs both data and a non-empty engine id, otherwise the launch is refused.
            if (target.TargetData == null || target.DebugEngineId == Guid.Empty)
            {
                ServiceManager.Messages.ShowError(null, new Exception(ErrorsRes.InvalidDebugTarget));
                return;
            }
            
            // Per-session state is reset here. The restart timer also re-enters this method with
            // the saved target.
            currentDebuggedError = null;
            documentHasChanged = false;
            // The target is kept in a static field so OnRestartTimerElapsed can launch the same
            // target again.
            DebuggerService.target = target;
            stepKind = target.InitialStepKind;
            // Existing error list entries for every open document are removed, so errors from an
            // earlier run do not linger.
            foreach (IDocument document in ServiceManager.Documents)
                ServiceManager.ErrorList.RemoveErrors(document.Moniker);
            ((IToolWindow)ServiceManager.ErrorList.Window).HostedControl.Update();
            // sessionStart is set before the launch so that engine events raised during
            // LaunchSuspended see an active session. It is reset if the launch throws.
            sessionStart = true;

            // targetDocument is the moniker that OnDocumentClosing and OnDocumentChanged use to
            // recognise the target. A file-backed target is opened read-only with FileShare.Read
            // for the length of the session.
            if (target.TargetData is IDebugDocument)
            {
                targetDocument = ((IDebugDocument)target.TargetData).Moniker;
                targetConnectable = ((IDebugDocument)target.TargetData).ConnectionSupport;
                if (File.Exists(targetDocument))
                    Lock();
            }
            else
                if (target.TargetData is IDbObject)
                {
                    // Database object targets get a moniker from the helper and are not
                    // file-locked.
                    targetDocument = DocumentPathHelper.GetDbObjectMoniker((IDbObject)target.TargetData);
                    targetConnectable = ((IDbObject)target.TargetData).ConnectionSupport;
                }
                else
                    targetDocument = string.Empty;

            // The rest of the flow continues in the engine's ProgramLaunched, ProgramBreak and
            // ProgramTerminated events.
            IDebugEngine debugEngine = GetDebugEngine(target.DebugEngineId);
            try
            {
                debugEngine.LaunchSuspended(target);
            }
            catch (Exception e)
            {
                // On a failed launch, the session flag is rolled back and the file lock released
                // before the error is shown.
                sessionStart = false;
                Unlock();
                ServiceManager.Messages.ShowError(null, e);
                return;
            }
        }

        /// <summary>
        /// A temporary breakpoint is placed at the given position through the first program's
        /// engine, and the program is then run. VerifyBreakpoints deletes that breakpoint at the
        /// next break.
        /// </summary>
        public void RunToCursor(IDebugDocument document, Point position)
        {
            if (document == null)
                return;

            if (sessionStart)
            {
                // Only the first launched program is driven by this and by every debug command.
                IDebugProgram debugProgram = (IDebugProgram)debugPrograms[0];

                // The engine id in the request is the GUID of the engine object's runtime type.
                runToCursorBreakpoint = debugProgram.DebugEngine.CreateBreakpoint(
                    new BreakpointRequest(debugProgram.DebugEngine.GetType().GUID,
                    document.Moniker, document.Provider, position));
                // If the engine returns no breakpoint, the program still runs, just without the
                // stop.
                if (runToCursorBreakpoint != null)
                    runToCursorBreakpoint.Bind();
                // Run is chosen so the program continues until it hits the temporary or another
                // breakpoint.
                stepKind = StepKind.Run;
                Continue(debugProgram);
            }
        }

        /// <include file='Comments/BaseInclude.xml' path='Comments/Members[@name="TerminateDebugSession(System.Boolean)"]/*'/>
        public bool TerminateDebugSession(bool prompt)
        {
            // The target file lock is released first, whether or not a session exists or the
            // prompt is then declined.
            Unlock();

            if (sessionStart && !terminating)
            {
                // The prompt is suppressed when the IDE type global equals the Bds type.
                prompt &= (string)ServiceManager.Globals[ConfigRes.IdeType] != ConfigRes.IdeTypeBds;
                if (prompt &&
                    !ServiceManager.Messages.AskQuestion(null, StringsRes.TerminateDebug))
                    return false;

                // In break mode, the program is asked to terminate, and its removal happens later
                // in OnDebugEngineProgramTerminated. Otherwise the program is removed from the
                // list and destroyed directly.
                for (int i = debugPrograms.Count - 1; i >= 0; i--)
                {
                    IDebugProgram debugProgram = (IDebugProgram)debugPrograms[0];
                    if (breakMode)
                    {
                        // terminating blocks another termination pass until
                        // OnDebugEngineProgramTerminated clears it.
                        terminating = true;
                        debugProgram.Terminate();
                    }
                    else
                    {
                        debugPrograms.RemoveAt(i);
                        debugProgram.DebugEngine.DestroyProgram(debugProgram);
                    }
                }
            }
            // False is returned only when the user declines the prompt. OnDocumentClosing uses
            // that result to cancel the close.
            return true;
        }

        public void Unload()
        {
        }

        /// <summary>
        /// An IPC marker replaces both the IPC and ActiveLine markers in the document, while an
        /// ActiveLine marker replaces only an earlier ActiveLine. The document needs a Text view
        /// and a marker list in textMarkers.
        /// </summary>
        public void HighlightDocument(TextMarkerType type, IDebugDocument document, Rectangle range)
        {
            if (type == TextMarkerType.IPC)
                RemoveHightlights(document, TextMarkerType.IPC, TextMarkerType.ActiveLine);
            else
                RemoveHightlights(document, TextMarkerType.ActiveLine);

            // If the editor creates no marker, the caret is not moved and nothing is recorded.
            ITextMarker textMarker = ((ITextEditor)document.Views[ConfigRes.Text].Control).CreateTextMarker(type, range);
            if (textMarker == null)
                return;

            ((ITextEditor)document.Views[ConfigRes.Text].Control).CaretPosition = range.Location;
            ((ArrayList)textMarkers[document]).Add(textMarker);
        }

        /// <summary>
        /// Each creator keeps its control in a static field so other code can reach it. The field
        /// stays null until the tool window is first created.
        /// </summary>
        public static Control CallStackControlCreator()
        {
            callStackControl = new CallStackControl();
            // Selecting a frame in the call stack window changes the frame that watches evaluate
            // against and that watch edits write into.
            callStackControl.CurrentFrameChanged += new StackFrameEventHandler(OnCallStackControlSelect);
            return callStackControl;
        }

        public static Control BreakpointsControlCreator()
        {
            breakpointsControl = new BreakpointsToolWindow2();
            return breakpointsControl;
        }

        public static Control WatchesControlCreator()
        {
            // OnWatchValueChanged compares its sender with watchesControl to recognise edits made
            // by the user in this window.
            watchesControl = new WatchToolWindow();
            return watchesControl;
        }

        /// <summary>
        /// Only markers of the given types are deleted. The list is walked from the end so RemoveAt
        /// never shifts an unvisited item. For example, with [IPC, another type, ActiveLine] and
        /// types IPC and ActiveLine, index 2 and then index 0 are removed, leaving just the other
        /// marker.
        /// </summary>
        private void RemoveHightlights(IDebugDocument document, params TextMarkerType[] types)
        {
            // Documents without a marker list are ignored.
            if (textMarkers.Contains(document))
            {
                ArrayList markers = (ArrayList)textMarkers[document];

                for (int i = markers.Count - 1; i >= 0; i--)
                {
                    foreach (TextMarkerType type in types)
                        if (type == ((ITextMarker)markers[i]).MarkerType)
                        {
                            ((ITextMarker)markers[i]).Delete();
                            markers.RemoveAt(i);
                            // A marker has a single type, so the inner loop stops after the first
                            // match.
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// If debugged code has changed, the method first decides between restarting, continuing
        /// without saving and cancelling. Otherwise it resumes the program with the current step
        /// kind, leaves break mode and clears highlights from the documents of the frames being
        /// left.
        /// </summary>
        private void Continue(IDebugProgram debugProgram)
        {
            if (documentHasChanged)
            {
                IOptionService options = ServiceManager.Options;
                
                bool ret = false;
                // DebugSaveAndRestart takes priority over DebugContinueWithoutSaving. If neither
                // is set, the dialog decides: Cancel leaves the program stopped, Yes restarts, and
                // any other answer continues. Both option values must be stored as bools for these
                // casts.
                if ((bool)options.GetValue("DebugSaveAndRestart"))
                    ret = true;
                else
                    if (!(bool)options.GetValue("DebugContinueWithoutSaving"))
                    {
                        CodeChangesForm form = new CodeChangesForm();
                        DialogResult res = form.ShowDialog(ServiceManager.MainWindow);
                        if (res == DialogResult.Cancel)
                            return;
                        ret = (res == DialogResult.Yes);
                    }

                if (ret)
                {
                    // restart makes OnDebugEngineProgramTerminated save and compile the modified
                    // documents. restartSessionStart makes it start the restart timer and makes
                    // the next launch skip the layout switch.
                    restart = true;
                    restartSessionStart = true;
                    TerminateDebugSession(false);
                    return;
                }
                else
                    documentHasChanged = false;
            }

            // The program is resumed and its highlights are removed between Synchronize and
            // ContinueFromSynchronizePoint. A failure at that final call is shown to the user
            // rather than thrown.
            debugProgram.DebugEngine.Synchronize();
            debugProgram.Continue(stepKind);
            breakMode = false;
            // These are the frames of the stop being left. FindDocument yields null for documents
            // that are not open, and those are skipped.
            foreach (IStackFrame frame in ((IDebugProgram)debugPrograms[0]).CallStack)
            {
                IDebugDocument debugDocument = (IDebugDocument)ServiceManager.Documents.FindDocument(frame.DocumentContext.Document);
                if (debugDocument != null)
                    RemoveHightlights(debugDocument, TextMarkerType.IPC, TextMarkerType.ActiveLine);
            }
            try
            {
                debugProgram.DebugEngine.ContinueFromSynchronizePoint();
            }
            catch (Exception e)
            {
                ServiceManager.Messages.ShowError(null, e);
            }
        }

        /// <summary>
        /// Called at launch and at each break, this binds the breakpoints and then discards the
        /// temporary run-to-cursor breakpoint.
        /// </summary>
        private void VerifyBreakpoints()
        {
            if (debugPrograms.Count == 0)
                return;

            IDebugProgram debugProgram = (IDebugProgram)debugPrograms[0];
            foreach (IBreakpoint breakpoint in breakpointManager)
            {
                // Only breakpoints that belong to the engine of the running program and are
                // not invalid are bound. Breakpoints at invalid positions are left alone.
                if (breakpoint.Status != BreakpointStatus.Invalid &&
                    debugProgram.DebugEngine == GetDebugEngine(breakpoint.BreakpointRequest.DebugEngineId))
                {
                    breakpoint.Bind();
                    // Listeners are notified after each bind so breakpoint views can show the new
                    // status.
                    breakpointManager.OnBreakpointStatusChanged(this, new BreakpointEventArgs(breakpoint));
                }
            }

            // OnDebugEngineProgramLaunched calls this before RunToCursor, so a run-to-cursor
            // breakpoint survives until the next break and is deleted there.
            if (runToCursorBreakpoint != null)
            {
                runToCursorBreakpoint.Delete();
                runToCursorBreakpoint = null;
            }
        }

        /// <summary>
        /// The target opens read-only with FileShare.Read, so other handles may read it but not
        /// write. An IOException is only traced, and the session then runs without a lock.
        /// </summary>
        private void Lock()
        {
            try
            {
                lockFile = File.Open(targetDocument, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException e)
            {
                Tracer.WriteException(e);
            }
        }

        /// <summary>
        /// Does nothing when no lock is held, so every session exit path can call it.
        /// </summary>
        private void Unlock()
        {
            if (lockFile != null)
            {
                try
                {
                    lockFile.Close();
                }
                catch (IOException e)
                {
                    Tracer.WriteException(e);
                }
                lockFile.Close();
                lockFile = null;
            }
        }

        /// <summary>
        /// On a break, the method enters break mode, takes the program's call stack, and opens and
        /// highlights the top frame's document. It then reports exception breaks, rebinds
        /// breakpoints and re-evaluates watches in the top frame.
        /// </summary>
        private void OnDebugEngineProgramBreak(object sender, DebugProgramEventArgs e)
        {
            e.DebugProgram.DebugEngine.Synchronize();
            breakMode = true;
            callStack = e.DebugProgram.CallStack;
            
            if (callStackControl != null)
                callStackControl.UpdateCallStack();
            
            // Frame 0 is the current execution point, so the call stack must hold at least one
            // frame here.
            currentStackFrame = (IStackFrame)callStack[0];
            string document = currentStackFrame.DocumentContext.Document;
            IDebugDocument debugDocument = null;
            // Non-database monikers, and monikers ending in .sql or .qry after lowercasing, are
            // opened by moniker. For example, "Proc.SQL" becomes "proc.sql" and takes this branch.
            // Other database monikers reuse an open document or load their source into a new
            // document named "debug.sql".
            if (!DocumentPathHelper.IsDbMoniker(document) ||
                (document.ToLower().EndsWith(".sql")) || (document.ToLower().EndsWith(".qry")))
                debugDocument = (IDebugDocument)ServiceManager.Documents.CreateDocument(document,
                    currentStackFrame.DocumentContext.Provider, ConfigRes.Text, false, null, null);
            else
            {
                debugDocument = ServiceManager.Documents.FindDocument(document) as IDebugDocument;
                if (debugDocument == null)
                {
                    debugDocument = (IDebugDocument)ServiceManager.Documents.CreateDocument("debug.sql",
                        currentStackFrame.DocumentContext.Provider, ConfigRes.Text, true, null, null);
                    debugDocument.Load(document);
                }
            }

            if (debugDocument != null)
            {
                // A document opened from a frame may have no window yet. One is created before
                // Activate is called below.
                if (debugDocument.Window == null)
                    ServiceManager.Windows.CreateDocumentWindow(debugDocument);
                // Highlighting needs a marker list. Documents without one are highlighted later in
                // OnDocumentActivated.
                if (textMarkers.Contains(debugDocument))
                    HighlightDocument(TextMarkerType.IPC, debugDocument, currentStackFrame.DocumentContext.StatementRange);
                debugDocument.Window.Activate();

                // Exception breaks show the message tied to the document's moniker and also write
                // it to the Debug output pane.
                if (e.BreakReason == BreakReasons.Exception)
                {
                    ServiceManager.Messages.ShowError(ServiceManager.MainWindow, e.Message, debugDocument.Moniker);
                    ServiceManager.Output.OutputString("Debug", e.Message, true);
                }
            }
            VerifyBreakpoints();
            // Watches are re-evaluated in the top frame whenever a break occurs.
            watchManager.UpdateWatches(currentStackFrame);
        }

        /// <summary>
        /// At launch, the method raises DebugStarted and switches to the debug layout and context
        /// unless a restart is under way. It then records the program, binds breakpoints, and
        /// either runs to the target's point or continues with the target's initial step kind.
        /// </summary>
        private void OnDebugEngineProgramLaunched(object sender, DebugProgramEventArgs e)
        {
            OnDebugStarted();

            // On a restart, the debug layout and context are still active because the termination
            // skipped resetting them. The flag is cleared so the next termination ends the session
            // normally.
            if (!restartSessionStart)
            {
                ServiceManager.Windows.Layout = WindowsLayout.Debug;
                debugContext.IsActive = true;
            }
            else
                restartSessionStart = false;
            breakMode = true;
            callStack = e.DebugProgram.CallStack;
            debugPrograms.Add(e.DebugProgram);
            VerifyBreakpoints();
            // startingDisabled is the flag that enables Stop, Restart, StepOut, Break, Call stack
            // and Watches. It stays true until the program terminates, is stopped or restarted, or
            // an engine error occurs.
            startingDisabled = true;

            // Only document targets with a non-empty RunToPoint run to a position. All other
            // targets continue with the step kind set in StartDebugSession.
            if (target.TargetData is IDebugDocument && target.RunToPoint != Point.Empty)
                RunToCursor(target.TargetData as IDebugDocument, target.RunToPoint);
            else
                Continue(e.DebugProgram);

            ServiceManager.Output.OutputString("Debug", string.Format(StringsRes.DebugStartedOutput, DateTime.Now));

            ServiceManager.Windows.Layout = WindowsLayout.Debug;
        }

        /// <summary>
        /// On termination, the method raises DebugStopped, clears the session flags and removes the
        /// program. It saves and compiles changed documents when a restart was requested, clears
        /// the call stack, highlights and non-pending breakpoints, and then either schedules the
        /// restart or restores the default layout.
        /// </summary>
        private void OnDebugEngineProgramTerminated(object sender, DebugProgramEventArgs e)
        {
            OnDebugStopped();

            startingDisabled = false;
            sessionStart = false;
            breakMode = false;
            terminating = false;

            debugPrograms.Remove(e.DebugProgram);
            if (restart)
            {
                // The frames from the last break are still present here, which is why the call
                // stack is cleared only after this loop. Every open document whose moniker matches
                // a frame must implement IDebugDocument for the Modified check.
                foreach (IStackFrame frame in callStack)
                {
                    foreach (IDocument document in ServiceManager.Documents)
                        if (document.Moniker == frame.DocumentContext.Document && ((IDebugDocument)document).Modified)
                        {
                            ServiceManager.Documents.SaveDocument(document, false, null);
                            IDbObjectDocument dbDocument = document as IDbObjectDocument;
                            // Database object documents are compiled after saving, so the
                            // restarted session runs the edited code.
                            if (dbDocument != null)
                                dbDocument.Compile(true, false);
                        }
                }
                restart = false;
            }

            // The list is cleared in place, so it stays non-null for IsDocumentDebugging and the
            // call stack window.
            callStack.Clear();
            stepKind = StepKind.StepInto;
            if (callStackControl != null)
                callStackControl.UpdateCallStack();

            // Breakpoints that are not pending at the end of a session are deleted (unbound), and
            // listeners are told about each status change.
            foreach (IBreakpoint breakpoint in breakpointManager)
            {
                if (breakpoint.Status != BreakpointStatus.Pending)
                {
                    breakpoint.Delete();
                    breakpointManager.OnBreakpointStatusChanged(this, new BreakpointEventArgs(breakpoint));
                }
            }

            foreach (IDocument document in ServiceManager.Documents)
            {
                if (document is IDebugDocument)
                    RemoveHightlights((IDebugDocument)document, TextMarkerType.IPC, TextMarkerType.ActiveLine);
            }

            ServiceManager.Output.OutputString("Debug", string.Format(StringsRes.DebugFinishedOutput, DateTime.Now));
            // restartSessionStart is set by Continue or the Restart command. sessionStart is
            // already false at this point, so the timer's StartDebugSession call is accepted.
            if (restartSessionStart)
            {
                stepKind = StepKind.StepInto;
                restartTimer.Start();
            }
            else
            {
                debugContext.IsActive = false;
                ServiceManager.Windows.Layout = WindowsLayout.Default;
                // After a normal end, the error recorded by the interpreter error handler, if any,
                // is selected in the error list.
                if (currentDebuggedError != null)
                    ServiceManager.ErrorList.SelectError(currentDebuggedError);
            }

            Unlock();
        }

        private void OnDebugEngineEngineError(object sender, DebugErrorEventArgs e)
        {
            // Clearing the flag disables Stop, Restart, Break and the other live-program commands.
            startingDisabled = false;
            ServiceManager.Messages.ShowError(null, e.Exception);
            ServiceManager.Output.OutputString(ConfigRes.Debug, e.Exception.Message, true);
        }

        /// <summary>
        /// With an exception and a document, the document's errors are replaced by one new entry,
        /// which becomes the error selected at session end. With an exception but no document, a
        /// message is shown. With only a document, the first existing error for that moniker
        /// becomes the current one.
        /// </summary>
        private void OnDebugEngineInterpreterError(object sender, DebugErrorEventArgs e)
        {
            if (e.Exception != null)
            {
                if (e.DebugDocument != null)
                {
                    IError error = null;

                    ServiceManager.ErrorList.RemoveErrors(e.DebugDocument.Moniker);
                    IErrorProvider errorProvider = ServiceManager.Documents.FindDocument(e.DebugDocument.Moniker) as IErrorProvider;
                    // An open document that is an error provider creates the entry itself.
                    // Otherwise a standalone error carrying the document's connection provider is
                    // added to the list.
                    if (errorProvider != null)
                        error = errorProvider.AddError(ErrorCategory.Error, e.Exception.Message,
                            e.DebugDocument.Moniker, -1, 0, 0);
                    else
                    {
                        error = new Error(null, ErrorCategory.Error, e.Exception.Message, e.DebugDocument.Moniker, -1, 0, 0);
                        error.Provider = e.DebugDocument.ConnectionSupport.Provider;
                        ServiceManager.ErrorList.Add(error);
                    }
                    
                    ((IToolWindow)ServiceManager.ErrorList.Window).HostedControl.Update();
                    ServiceManager.ErrorList.Window.Activate();
                    ServiceManager.Output.OutputErrorString("Debug", e.Exception.Message, error);
                    ServiceManager.Output.ActivePane = "Debug";
                    currentDebuggedError = error;
                }
                else
                    ServiceManager.Messages.ShowError(null, e.Exception);
            }
            else if (e.DebugDocument != null)
                    for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
                    {
                        IError error = ServiceManager.ErrorList[i];
                        if (e.DebugDocument.Moniker == error.Moniker)
                        {
                            currentDebuggedError = error;
                            break;
                        }
                    }
        }

        /// <summary>
        /// During a session, an edited expression is evaluated in the current frame. The value is
        /// replaced, and a change raised, only when the new text differs, which avoids redundant
        /// notifications.
        /// </summary>
        private void OnWatchExpressionChanged(object sender, WatchEventArgs e)
        {
            if (sessionStart)
            {
                string newValue = string.Empty;
                e.Watch.IsCorrect = currentStackFrame.EvaluateExpression(e.Watch.Expression, out newValue);
                if (e.Watch.Value != newValue)
                {
                    e.Watch.Value = newValue;
                    watchManager.OnWatchValueChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Only edits made in the watches window are written into the program. A refused or invalid
        /// edit cancels the change. Matching watches are then synced, and because their change
        /// events carry this service as sender, they return at the check below instead of looping.
        /// </summary>
        private void OnWatchValueChanged(object sender, WatchEventArgs e)
        {
            if (sessionStart)
            {
                if (sender != watchesControl)
                    return;

                if (!e.Watch.IsCorrect ||
                    !currentStackFrame.ModifyVariable(e.Watch.Expression, e.Watch.Value))
                {
                    e.Cancel = true;
                    return;
                }

                // For example, with watches "x"=1 and "X"=1, editing x to 5 sets X to 5 as well.
                // Expressions match case-insensitively, while values are compared
                // case-sensitively.
                foreach (Watch watch in watchManager)
                    if (string.Compare(e.Watch.Expression, watch.Expression, true) == 0 &&
                        string.Compare(e.Watch.Value, watch.Value) != 0)
                    {
                        watch.Value = e.Watch.Value;
                        watchManager.OnWatchValueChanged(this, new WatchEventArgs(watch));
                    }
            }
        }

        private static void OnCallStackControlSelect(object sender, StackFrameEventArgs e)
        {
            currentStackFrame = e.Frame;
            watchManager.UpdateWatches(currentStackFrame);
        }

        private void OnWindowActiveViewChanged(IDocumentWindow win, IDocumentView newView, IDocumentView oldView)
        {
            if (newView.Name == ConfigRes.Text)
                breakpointManager.RegisterTextEditor(newView.Control as ITextEditor, win.Document);
        }

        /// <summary>
        /// Closing the target document during a session, when the document reports IsNew, asks
        /// whether to terminate. Declining cancels the close. Closing events must carry
        /// CancelDocumentEventArgs for this cast.
        /// </summary>
        private void OnDocumentClosing(object sender, DocumentEventArgs e)
        {
            if (sessionStart && e.Document.Moniker == targetDocument && e.Document.IsNew)
                if (!TerminateDebugSession(true))
                    ((CancelDocumentEventArgs)e).Cancel = true;
        }

        /// <summary>
        /// The marker list is dropped so a closed document is not kept, and a reopened one gets a
        /// fresh list on activation.
        /// </summary>
        private void OnDocumentClosed(object sender, DocumentEventArgs e)
        {
            IDebugDocument debugDocument = e.Document as IDebugDocument;
            if (debugDocument == null)
                return;

            if (textMarkers.Contains(debugDocument))
                textMarkers.Remove(debugDocument);
        }

        /// <summary>
        /// On first activation of a debuggable document with a Text view, a marker list is created.
        /// In break mode, the document's frames are highlighted: with a call stack window only the
        /// selected frame, otherwise only the top frame.
        /// </summary>
        private void OnDocumentActivated(object sender, DocumentEventArgs e)
        {
            IDebugDocument debugDocument = e.Document as IDebugDocument;
            if (debugDocument == null)
                return;

            if (debugDocument.Views[ConfigRes.Text] != null &&
                !textMarkers.Contains(debugDocument))
            {
                ITextEditor editor = (ITextEditor)debugDocument.Views[ConfigRes.Text].Control;

                textMarkers.Add(debugDocument, new ArrayList());

                if (sessionStart && breakMode)
                    for (int i = 0; i < callStack.Count; i++)
                    {
                        IStackFrame stackFrame = (IStackFrame)callStack[i];
                        if (stackFrame.DocumentContext.Document == e.Document.Moniker)
                        {
                            if (callStackControl != null &&
                                (callStackControl.SelectedItem == stackFrame))
                            {
                                // Frame 0 gets the IPC marker and any deeper frame gets
                                // ActiveLine. For example, selecting the frame at index 2 marks
                                // its statement as ActiveLine.
                                if (i == 0)
                                    HighlightDocument(TextMarkerType.IPC,
                                        debugDocument, stackFrame.DocumentContext.StatementRange);
                                else
                                    HighlightDocument(TextMarkerType.ActiveLine,
                                        debugDocument, stackFrame.DocumentContext.StatementRange);
                            }
                            else
                                if ((callStackControl == null) && (i == 0))
                                    HighlightDocument(TextMarkerType.IPC,
                                        debugDocument, stackFrame.DocumentContext.StatementRange);
                        }
                    }
            }
        }

        /// <summary>
        /// The first edit during a session to the target, or to a debuggable document that is not
        /// new, sets the flag. Continue acts on it at the next step.
        /// </summary>
        private void OnDocumentChanged(object sender, DocumentEventArgs e)
        {
            if (sessionStart && !documentHasChanged)
                if (e.Document.Moniker == targetDocument ||
                    (e.Document is IDebugDocument && ((IDebugDocument)e.Document).Debuggable &&
                    !e.Document.IsNew))
                    documentHasChanged = true;
        }

        private void OnRestartTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first because System.Timers.Timer repeats by default. Without
            // this, a new session would be attempted every 200 ms.
            restartTimer.Stop();

            StartDebugSession(target);
        }

        /// <summary>
        /// Deleting the connection node that the target uses ends the session without a prompt.
        /// </summary>
        private void OnConnectionsNodeDeleted(object sender, NodeEventArgs e)
        {
            if (sessionStart && targetConnectable != null &&
                targetConnectable.DataConnection == (IDataConnection)e.Node)
                TerminateDebugSession(false);
        }

        /// <summary>
        /// The method walks up the window parents from the editor's handle to the first window with
        /// a system menu. It returns true when that window is not the main window, and false when
        /// no such window is found.
        /// </summary>
        private static bool CodeEditorOnHostWindow(ITextEditor codeEditor)
        {
            for (IntPtr wmParent = ((Control)codeEditor).Handle;
                 wmParent != IntPtr.Zero; wmParent = UnsafeNativeMethods.GetParent(wmParent))
            {
                int dwStyle = UnsafeNativeMethods.GetWindowLong(wmParent, GWL_STYLE);
                if ((dwStyle & WS_SYSMENU) != 0)
                    return (wmParent != ServiceManager.MainWindow.Handle);
            }
            return false;
        }

        /// <summary>
        /// The restart only happens while a program is live. restartSessionStart makes the
        /// termination start a new session through the timer.
        /// </summary>
        private static void OnDebugCmdRestart(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            if (startingDisabled)
            {
                startingDisabled = false;
                restartSessionStart = true;
                dbgr.TerminateDebugSession(false);
            }
        }

        /// <summary>
        /// The service may not be loaded, leaving dbgr null, but the &amp;&amp; short-circuits
        /// whenever enab is false. Because Visible follows Enabled, these commands are hidden
        /// outside break mode.
        /// </summary>
        private static void OnDebugCmdContinueUpdate(ICommand cmd, ref CommandStatus status)
        {
            bool enab = false;
            IDebuggerService dbgr = null;
            if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
            {
                dbgr = ServiceManager.Debugger;
                enab = dbgr.HasDebugSession;
            }

            cmd.Enabled = enab && dbgr.BreakMode;
            cmd.Visible = cmd.Enabled;
            if (cmd.Name == ConfigRes.CmdDebugRun)
            {
                // The Run command reads as Continue during a session and as Run otherwise.
                cmd.Text = (enab) ? StringsRes.DebugContinueCmdText : StringsRes.DebugRunCmdText;
                cmd.ToolTip = (enab) ? StringsRes.DebugContinueCmdToolTip : StringsRes.DebugRunCmdToolTip;
            }
        }

        private static void OnDebugCmdContinue(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            // Run maps to Run and StepInto maps to StepInto. Every other command sharing this
            // handler steps over.
            if (cmd.Name == ConfigRes.CmdDebugRun)
                stepKind = StepKind.Run;
            else
                if (cmd.Name == ConfigRes.CmdDebugStepInto)
                    stepKind = StepKind.StepInto;
                else
                    stepKind = StepKind.StepOver;

            if (debugPrograms.Count > 0)
                dbgr.Continue((IDebugProgram)debugPrograms[0]);
        }

        private static void OnDebugCmdStepOutUpdate(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            // Step out needs a live program that is stopped in break mode.
            cmd.Enabled = startingDisabled && dbgr.BreakMode;
            cmd.Visible = cmd.Enabled;
        }

        private static void OnDebugCmdStepOut(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            stepKind = StepKind.StepOut;
            if (sessionStart && debugPrograms.Count > 0)
                dbgr.Continue((IDebugProgram)debugPrograms[0]);
        }

        private static void OnDebugCmdStopUpdate(ICommand cmd, ref CommandStatus status)
        {
            cmd.Enabled = startingDisabled;
            cmd.Visible = cmd.Enabled;
        }

        private static void OnDebugCmdStop(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            if (startingDisabled)
            {
                startingDisabled = false;
                dbgr.TerminateDebugSession(false);
            }
        }

        private static void OnDebugCmdBreakUpdate(ICommand cmd, ref CommandStatus status)
        {
            DebuggerService dbgr = (DebuggerService)ServiceManager.Debugger;

            // Break is offered only while a live program is running, not stopped, and only if the
            // first program reports CanBreak. The resulting stop arrives through
            // OnDebugEngineProgramBreak.
            cmd.Enabled = startingDisabled && !dbgr.BreakMode && debugPrograms.Count > 0 &&
                ((IDebugProgram)debugPrograms[0]).CanBreak;
            cmd.Visible = cmd.Enabled;
        }

        private static void OnDebugCmdBreak(ICommand cmd, ref CommandStatus status)
        {
            if (debugPrograms.Count > 0)
                ((IDebugProgram)debugPrograms[0]).CauseBreak();
        }

        private static void OnDebugCmdDeleteBreakpointsUpdate(ICommand cmd, ref CommandStatus status)
        {
            // The command stays visible and is only disabled when no breakpoints exist.
            cmd.Enabled = (((DebuggerService)ServiceManager.Debugger).Breakpoints.Count > 0);
        }

        private static void OnDebugCmdDeleteBreakpoints(ICommand cmd, ref CommandStatus status)
        {
            // Breakpoints are cleared only when the dialog call returns 0.
            if (ServiceManager.Messages.ShowCustomMessage(ServiceManager.MainWindow,
                StringsRes.DeleteAllBreakpointsQuestion,
                Application.SafeTopLevelCaptionFormat, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton },
                0, 1, MessageBoxIcon.Exclamation) == 0)
                ((DebuggerService)ServiceManager.Debugger).Breakpoints.Clear();
        }

        private static void OnDebugCmdLocalsUpdate(ICommand cmd, ref CommandStatus status)
        {
            cmd.Enabled = startingDisabled;
            cmd.Visible = cmd.Enabled;
        }

        private static void OnDebugCmdCallStack(ICommand cmd, ref CommandStatus status)
        {
            ((IWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.CallStackWindowId)).Activate();
        }

        private static void OnDebugCmdWatches(ICommand cmd, ref CommandStatus status)
        {
            ((IWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.WatchesWindowId)).Activate();
        }

        private static void OnDebugCmdBreakpoints(ICommand cmd, ref CommandStatus status)
        {
            ((IWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.BreakpointsWindowId)).Activate();
        }

        private static void OnDebugCmdAddWatchUpdate(ICommand cmd, ref CommandStatus status)
        {
            ITextEditor textEditor = ServiceManager.TextEditors.ActiveEditor;

            // Add watch is shown only during a session, and only for an editor whose document is
            // being debugged, has a parser, and does not sit in a separate top-level window.
            cmd.Visible = sessionStart &&
                (textEditor.Document != null) &&
                ServiceManager.Debugger.IsDocumentDebugging(textEditor.Document.Moniker) &&
                (textEditor.Parser != null) &&
                !CodeEditorOnHostWindow(textEditor);
            cmd.Enabled = cmd.Visible;
        }

        private static void OnDebugCmdAddWatch(ICommand cmd, ref CommandStatus status)
        {
            ITextEditor textEditor = ServiceManager.TextEditors.ActiveEditor;

            string word = string.Empty;
            // The selection is used if there is one, otherwise the word at the caret. For example,
            // an empty selection with the caret on "total" adds "total". Whitespace-only text adds
            // nothing.
            if (textEditor.SelectedText == string.Empty)
                word = textEditor.GetCurrentWord();
            else
                word = textEditor.SelectedText;

            if (word.Trim() == string.Empty)
                return;

            ServiceManager.Debugger.Watches.Add(word);
            ((IWindow)ServiceManager.Windows.FindToolWindow(ConfigRes.WatchesWindowId)).Activate();
        }

        private void OnDebugStarted()
        {
            if (DebugStarted != null)
                DebugStarted(this, null);
        }

        private void OnDebugStopped()
        {
            if (DebugStopped != null)
                DebugStopped(this, null);
        }

#region Fields
        // ========================== STATIC FIELDS ==============================

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// This maps engine GUIDs to engines and is filled lazily by GetDebugEngine.
        /// </summary>
        private static Hashtable debugEngines = new Hashtable();
        /// <summary>
        /// Launched programs are kept here. Commands and Continue drive only the one at index 0.
        /// </summary>
        private static ArrayList debugPrograms = new ArrayList();

        /// <summary>
        /// This is the step kind the next Continue passes to the program. Commands,
        /// StartDebugSession and termination set it.
        /// </summary>
        private static StepKind stepKind = StepKind.StepInto;
        /// <summary>
        /// This holds the frames from the last launch or break, as the program returned them.
        /// </summary>
        private static IList callStack = new ArrayList();
        private static WatchManager watchManager = new WatchManager();

        /// <summary>
        /// The frame that watches evaluate against. It is set on each break and by selection in the
        /// call stack window.
        /// </summary>
        private static volatile IStackFrame currentStackFrame;

        private static CallStackControl callStackControl;
        private static BreakpointsToolWindow2 breakpointsControl;
        private static WatchToolWindow watchesControl;

        private static BreakpointManager breakpointManager;
        /// <summary>
        /// This is the temporary breakpoint from RunToCursor, deleted by VerifyBreakpoints.
        /// </summary>
        private static IBreakpoint runToCursorBreakpoint;

        private static ICommandBarContext debugContext;
        private static DebugTarget target;

        /// <summary>
        /// This error is selected in the error list when a session ends normally.
        /// </summary>
        private IError currentDebuggedError;

        /** Debugged document changed and need to be restarted. */
        private static bool restart = false;
        /// <summary>
        /// Set by Continue and the Restart command. It keeps HasDebugSession true until the
        /// relaunched program clears it.
        /// </summary>
        private static bool restartSessionStart = false;

        /// <summary>
        /// This maps each debug document to an ArrayList of its ITextMarker objects.
        /// </summary>
        private static Hashtable textMarkers = new Hashtable();

        private static bool breakMode = false;
        private static bool sessionStart = false;
        private static bool startingDisabled = false;
        private static bool terminating = false;

        /// <summary>
        /// This is the read-only stream that holds the target file locked during a session.
        /// </summary>
        private static FileStream lockFile;

        private static bool documentHasChanged = false;

        private static IDataConnectionSupport targetConnectable = null;
        private static string targetDocument;
        /// <summary>
        /// This one-shot timer relaunches the saved target after a restart-triggering termination.
        /// </summary>
        private static System.Timers.Timer restartTimer = new System.Timers.Timer();
#endregion
    }
}
