/*
 * Runs a SQL document under a debugger. SqlDebugEngine holds one SqlDebugProgram per launch. That
 * program hooks the document's asynchronous executor and connection events, and reports launch,
 * break, termination and errors back through the engine's events. On each StatementExecuting
 * callback the program picks a frame and decides from the step mode, the bound breakpoints and the
 * pending break flag whether to pause. When it pauses, it records the statement's range in that
 * frame's SqlDocumentContext and blocks the callback thread on a monitor until Continue or
 * Terminate clears the lock. The order is LaunchSuspended, then a first Continue that starts
 * execution; later Continue calls resume a pause, and Continue(StepKind) only sets the mode that
 * the next callback reads.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Debugging.Sql
{
	/// <summary>
	/// Debug session for one SQL document. Statement callbacks decide whether to pause, and a pause
	/// holds the statement's thread until Continue or Terminate, from any thread, releases it.
	/// </summary>
	public class SqlDebugProgram : IDebugProgram
	{
		#region Var
		SqlDebugEngine engine;
		DebugTarget target;

		/// <summary>
		/// Launch frame first; a pause on an unknown executor inserts its frame at index 0. Frames
		/// remove themselves when their executor raises Done.
		/// </summary>
		ArrayList callStack = new ArrayList();
		/// <summary>
		/// Breakpoints given to BindBreakpoint, tested against each statement's line only while
		/// stepKind is BREAKPOINT. ArrayList.Add keeps duplicates and Remove drops one occurrence,
		/// so bind and unbind calls must pair up.
		/// </summary>
		ArrayList breakpointRequests = new ArrayList();
		/// <summary>
		/// Frame of the current pause. A pause replaces it with the frame of the executor that
		/// raised the statement, and later Continue and Terminate calls act on that frame's
		/// executor.
		/// </summary>
		SqlStackFrame sqlStackFrame;
		/// <summary>
		/// The launched document, cast to ISqlDocument to get its executor and start execution, and
		/// to IConnectable to watch its connection.
		/// </summary>
		IDebugDocument mast;
		IAsyncSqlOperation executor;

		/// <summary>
		/// Pause request read by every statement callback. Only Continue() clears it, so once
		/// CauseBreak or a step rule sets it, every following statement pauses until Continue()
		/// runs.
		/// </summary>
		private volatile bool stopAtBreakpoint = false;
		private StepKind stepKind;
		/// <summary>
		/// Set only by OnExecuteDone, after the executor reports Done.
		/// </summary>
		private volatile bool terminated;
		/// <summary>
		/// Makes the first Continue start execution and every later one release a paused statement.
		/// </summary>
		private bool started;
		/// <summary>
		/// Read and written only under the pause monitor; true while a paused statement callback
		/// must keep waiting.
		/// </summary>
		private bool locked;
		private readonly object pause = new object();

		/// <summary>
		/// Delegates are kept so the same instances can be detached from the executor and
		/// connection later.
		/// </summary>
		AsyncOperationEventHandler doneOperationHandler = null;
		AsyncExceptionEventHandler doneExceptionHandler = null;
		StatementExecuteEventHandler statementExecuteHandler = null;
		EventHandler stateChangeHandler = null;
		#endregion

		#region Constructor
		public SqlDebugProgram(IDebugEngine debugEngine, DebugTarget target)
		{
			// The cast throws InvalidCastException for any engine that is not a SqlDebugEngine.
			this.engine = (SqlDebugEngine)debugEngine;
			this.target = target;
			this.stateChangeHandler = new EventHandler(this.OnStateChange);
			
		}
		#endregion

		#region Properties
		#region CallStack
		public IList CallStack
		{
			get
			{
				return this.callStack;
			}
		}
		#endregion

		#region CanTerminate
		public bool CanTerminate
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region CanBreak
		public bool CanBreak
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region DebugEngine
		public IDebugEngine DebugEngine
		{
			get
			{
				return this.engine;
			}
		}
		#endregion

		#region Terminated
		public bool Terminated
		{
			get
			{
				return this.terminated;
			}
		} 
		#endregion
		#endregion

		#region Methods
		#region InitDebugProcess
		/// <summary>
		/// Only Doc targets are supported. File and TargetObject throw NotSupportedException before
		/// any handler is attached.
		/// </summary>
		public void InitDebugProcess()
		{
			string documentMoniker = string.Empty;
			switch (this.target.TargetType) {
				case DebugTargetType.File:
					throw new NotSupportedException();
				case DebugTargetType.TargetObject:
					throw new NotSupportedException();
				case DebugTargetType.Doc:
					this.mast = (IDebugDocument)this.target.TargetData;
					break;
			}

			this.executor = ((ISqlDocument)this.mast).AsyncSqlOperation;
			
			// The handlers are attached before ProgramLaunched is raised, and execution starts
			// only at the first Continue, so no statement can run without them.
			this.doneOperationHandler = new AsyncOperationEventHandler(this.OnExecuteDone);
			this.executor.Done += this.doneOperationHandler;
			this.statementExecuteHandler = new StatementExecuteEventHandler(this.OnStatementExecute);
			this.executor.StatementExecuting += this.statementExecuteHandler;
			this.doneExceptionHandler = new AsyncExceptionEventHandler(this.OnExecuteException);
			this.executor.Failed += this.doneExceptionHandler;
			((IConnectable)this.mast).ConnectionSupport.StateChange += this.stateChangeHandler;
			
			#region Load Code
			// A failure while building the first frame, or inside a ProgramLaunched handler, is
			// turned into a termination instead of propagating. The executor handlers stay
			// attached.
			try {
				sqlStackFrame = new SqlStackFrame(new SqlDocumentContext(this.mast.Moniker, ((IConnectable)this.mast).ConnectionSupport.Provider), this, this.executor);
				this.callStack.Add(this.sqlStackFrame);

				this.engine.OnProgramLoaded(this);
			}
				#region catch(Exception)
			catch (System.Exception ex) {
				// Error has an empty body, so listeners learn of the failure only through
				// ProgramTerminated, without the exception.
				this.Error(LaunchStage.Initialize, ex);
				this.engine.OnProgramTerminated(this);
			}
			#endregion

			#endregion

		}
		#endregion

		#region Continue
		public void Continue()
		{
			// Cleared before resuming, so the released statement's successors pause only if the
			// step rules or a breakpoint set the flag again.
			this.stopAtBreakpoint = false;
			if (!this.started) {
				this.started = true;
				((ISqlDocument)this.mast).StartExecution();
			} else
				this.UnlockExecutor(this.sqlStackFrame.Executor);
		}
		#endregion

		#region Continue From Search Point
		/// <summary>
		/// Only stores the mode that OnStatementExecute reads for each statement. Nothing resumes
		/// until Continue() is called.
		/// </summary>
		public void Continue(StepKind stepKind)
		{
			this.stepKind = stepKind;			
		}
		#endregion

		#region CauseBreak
		/// <summary>
		/// Takes effect at the next statement callback, whatever the step mode. The break reason
		/// stays NONE unless that mode's own rule sets one.
		/// </summary>
		public void CauseBreak()
		{
			this.stopAtBreakpoint = true;
		}
		#endregion

		#region Destroy
		public void Destroy()
		{
			this.Terminate();
		}
		#endregion

		#region Terminate
		/// <summary>
		/// Works while a statement is paused. It detaches the statement callback, cancels the
		/// current frame's executor unless a cancel is pending or it is done, and then releases the
		/// lock so the blocked callback returns.
		/// </summary>
		public void Terminate()
		{
			executor.StatementExecuting -= statementExecuteHandler;
			
			// For frames whose document is no longer open, the executor's moniker is blanked.
			foreach (SqlStackFrame frame in callStack)
				if (ServiceManager.Documents.FindDocument(frame.DocumentContext.Document) == null)
					frame.Executor.Moniker = string.Empty;

			if (!sqlStackFrame.Executor.CancelRequested && !sqlStackFrame.Executor.IsDone)
				sqlStackFrame.Executor.Cancel();
			UnlockExecutor(sqlStackFrame.Executor);
		}
		#endregion

		#region BindBreakpoint
		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			// VerifyBreakpointPosition returns true, so every breakpoint is added.
			// SqlBreakpoint.Bind recognises the exception by this resource message.
			if(this.VerifyBreakpointPosition(breakpoint))
				this.breakpointRequests.Add(breakpoint);
			else
				throw new DebugException(ErrorsRes.BreakpointIllegalPosition);
		}
		#endregion

		#region UnbindBreakpoint
		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			this.breakpointRequests.Remove(breakpoint);
		}
		#endregion
		#endregion

		#region Methods
		#region Helper
		private bool VerifyBreakpointPosition(IBreakpoint breakpoint)
		{
			return true;
		}
		private void Error(LaunchStage stage, Exception ex)
		{
		}

		/// <summary>
		/// The statement's thread waits while the locked flag is set; UnlockExecutor clears it and
		/// wakes that thread, from whatever thread it is called.
		/// </summary>
		private void LockExecutor(IAsyncSqlOperation executor)
		{
			lock (this.pause) {
				this.locked = true;
			}
		}

		private void UnlockExecutor(IAsyncSqlOperation executor)
		{
			lock (this.pause) {
				this.locked = false;
				// PulseAll wakes every waiter; each one rechecks locked in its wait loop, so a
				// wake-up with the flag still set keeps it waiting.
				Monitor.PulseAll(this.pause);
			}
		}

		/// <summary>
		/// Linear search by moniker that returns the first matching frame, or null when no frame
		/// has that document.
		/// </summary>
		private SqlStackFrame GetStackFrame(string document)
		{
			for (int i = 0; i < this.callStack.Count; i++) {
				SqlStackFrame frame = (SqlStackFrame)this.callStack[i];
				if (frame.DocumentContext.Document == document)
					return frame;
			}
			return null;
		}

		/// <summary>
		/// Counts newlines before to_offset as the height, and characters after the last newline,
		/// minus charOffset, as the width. Example: text "SELECT 1\nFROM t", to_offset 15,
		/// charOffset 0 gives h 1 and w 6 for "FROM t", so Size(6, 1).
		/// </summary>
		private Size GetLineOffset(string text, int to_offset, int charOffset)
		{
			int w = 0;
			int h = 0;
			// Clamped so an offset past the end reads the whole text instead of indexing out of
			// range. A negative offset runs no loop and gives Size(|charOffset|, 0).
			if(to_offset > text.Length)
				to_offset = text.Length;
			for(int i = 0; i < to_offset; i++) {
				if(text[i] == '\n') {
					h++;
					w = 0;
				} else
					w++;
			}

			// Math.Abs keeps the width non-negative when the statement's last line is shorter than
			// its start column.
			return new Size(Math.Abs(w- charOffset), h);
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Detaches everything InitDebugProcess attached, then raises ProgramTerminated once
		/// execution ends.
		/// </summary>
		private void OnExecuteDone(object sender, AsyncOperationEventArgs e)
		{
			this.terminated = true;
			this.executor.Done -= doneOperationHandler;
			this.executor.Failed -= this.doneExceptionHandler;
			this.executor.StatementExecuting -= this.statementExecuteHandler;
			((IConnectable)this.mast).ConnectionSupport.StateChange -= this.stateChangeHandler;
			this.engine.OnProgramTerminated(this);
		}

		/// <summary>
		/// Runs once per statement. A pause waits here, keeping the executor on this statement, until
		/// the lock is released. Falling through to UnlockExecutor lets it go on.
		/// </summary>
		private void OnStatementExecute(object sender, object e)
		{
			IAsyncSqlOperation opener = (IAsyncSqlOperation)sender;
			// Null when the argument is not a SqlStatement.
			SqlStatement ss = e as SqlStatement;
			BreakReasons breakReason = BreakReasons.NONE;

			SqlStackFrame frame = null;

			// A statement from another document uses that document's existing frame, if any.
			// Otherwise frame stays null and a pause will create one.
			if (opener.Moniker != this.sqlStackFrame.DocumentContext.Document) {
				frame = this.GetStackFrame(opener.Moniker);
			} else {
				frame = this.sqlStackFrame;
			}

			switch (this.stepKind) {
				// Pauses on every statement in any document, with reason STEP.
				case StepKind.INSTR:					
					this.stopAtBreakpoint = true;
					breakReason = BreakReasons.STEP;
					break;
				// In the launch frame's document it pauses with reason STEP. In another document
				// it pauses only if a frame for it already exists, and the reason stays NONE.
				case StepKind.STEPOVER:
					if (opener.Moniker != this.sqlStackFrame.DocumentContext.Document) {
						if (frame != null) {
							this.stopAtBreakpoint = true;
						}
					} else {
						breakReason = BreakReasons.STEP;
						this.stopAtBreakpoint = true;
					}
					break;
				// Pauses only on a statement from another document that already has a frame; the
				// reason stays NONE.
				case StepKind.STEPINTO:
					if ((opener.Moniker != this.sqlStackFrame.DocumentContext.Document) && frame != null) {
						this.stopAtBreakpoint = true;
					}
					break;
				// Pauses when any enabled breakpoint's Position.Y equals the statement's
				// LineNumber. Disabled breakpoints in the list are skipped.
				case StepKind.BREAKPOINT:
					foreach (IBreakpoint breakpoint in this.breakpointRequests) {
						if (breakpoint.Enabled) {
							if (breakpoint.BreakpointRequest.Position.Y == ss.LineNumber) {
								breakReason = BreakReasons.BREAKPOINT;
								this.stopAtBreakpoint = true;
							}
						}
					} 
					break;
			}

			if (this.stopAtBreakpoint) {
				// The pausing executor's frame becomes current. An unknown one gets a new frame at
				// the top of the call stack, and that frame removes itself on Done.
				if (frame != null)
					this.sqlStackFrame = frame;
				else {
					this.sqlStackFrame = new SqlStackFrame(new SqlDocumentContext(opener.Moniker, opener.ConnectionSupport.Provider), this, opener);
					this.callStack.Insert(0, this.sqlStackFrame);
				}

				// The range's location is the statement's start column and line; its size comes
				// from GetLineOffset, with the column difference as width and the lines spanned as
				// height.
				Size stLength = this.GetLineOffset(ss.Text, ss.Offset + ss.Length, ss.LinePosition);
				((SqlDocumentContext)this.sqlStackFrame.DocumentContext).StatementRange = new Rectangle(new Point(ss.LinePosition, ss.LineNumber), stLength);
				// The callback's thread waits after the break is reported, until Continue or
				// Terminate, on any thread, releases it.
				LockExecutor(opener);
				// The lock is set before the break is raised, so a ProgramBreak handler that calls
				// Continue at once clears the flag and the wait below ends immediately.
				this.engine.OnProgramBreak(this, breakReason);
				lock (this.pause) {
					// The loop, not a single Wait, ends the pause only once the flag is cleared.
					while (this.locked)
						Monitor.Wait(this.pause);
				}
				// Returns without unlocking; the releasing call has already cleared the flag.
				return;
			}

			// No thread is waiting here; this only leaves the flag cleared.
			UnlockExecutor(opener);
		}

		private void OnExecuteException(object sender, AsyncExceptionEventArgs e)
		{
			// Aborted operations are not reported. Any other failure raises InterpreterError with
			// no exception or document attached.
			if (!(e.Exception is OperationAbortedException))
				this.engine.OnInterpreterError(this, null, null);
		}

		private void OnStateChange(object sender, System.EventArgs e)
		{
			// Losing the document's connection ends the session through Terminate.
			if (!((IConnectable)this.mast).ConnectionSupport.IsOpen)
				Terminate();
		}
		#endregion
		#endregion

		private enum LaunchStage
		{
			Initialize = 0,
			Run = 1,
			Stop = 2
		}
	}

	/// <summary>
	/// Holds one program at a time. LaunchSuspended replaces it, and the other members forward to
	/// whichever program is held.
	/// </summary>
	[Guid("E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7")]
	public class SqlDebugEngine : IDebugEngine
	{
		private SqlDebugProgram debugProgram;
		#region Events

		public event DebugProgramEventHandler ProgramBreak;
		public event DebugProgramEventHandler ProgramLaunched;
		public event DebugProgramEventHandler ProgramTerminated;

		public event DebugErrorEventHandler EngineError;
		public event DebugErrorEventHandler InterpreterError;
		public event DebugErrorEventHandler UnhandledException;

		#region OnProgramLoaded
		/// <summary>
		/// Each raiser checks for subscribers first, because raising an event with none would
		/// throw.
		/// </summary>
		public void OnProgramLoaded(SqlDebugProgram debugProgram)
		{
			if (this.ProgramLaunched != null)
				this.ProgramLaunched(this, new DebugProgramEventArgs(debugProgram, BreakReasons.NONE));
		}
		#endregion
		#region OnProgramBreak
		public void OnProgramBreak(SqlDebugProgram debugProgram, BreakReasons breakReason)
		{
			if (this.ProgramBreak != null)
				this.ProgramBreak(this, new DebugProgramEventArgs(debugProgram, breakReason));
		}
		#endregion
		#region OnProgramTerminated
		public void OnProgramTerminated(SqlDebugProgram debugProgram)
		{
			if (this.ProgramTerminated != null)
				this.ProgramTerminated(this, new DebugProgramEventArgs(debugProgram, BreakReasons.NONE));
		}
		#endregion

		#region OnInterpreterError
		public void OnInterpreterError(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if (this.InterpreterError != null)
				this.InterpreterError(this, new DebugErrorEventArgs(exception, debugDocument));
		}
		#endregion

		#region OnEngineError
		public void OnEngineError(SqlDebugProgram debugProgram, Exception exception)
		{
			if(this.EngineError != null)
				this.EngineError(this, new DebugErrorEventArgs(exception));
		}
		#endregion

		#region OnException
		public void OnException(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if(this.UnhandledException != null)
				this.UnhandledException(this, new DebugErrorEventArgs(exception, debugDocument));
		}
		#endregion
		#endregion

		#region Constructor
		public SqlDebugEngine()
		{
		}
		#endregion

		#region Methods
		#region LaunchSuspended
		public void LaunchSuspended(DebugTarget target)
		{
			// The engine keeps no earlier program; the new one replaces it before it is
			// initialised.
			this.debugProgram = new SqlDebugProgram(this, target);
			this.debugProgram.InitDebugProcess();
		}
		#endregion
        
		#region ContinueFromSynchronizePoint
		/// <remarks>
		/// This function is used to continue running the program after a syncronize
		///	operation
		/// </remarks>
		public void ContinueFromSynchronizePoint()
		{
			this.debugProgram.Continue();
		}
		#endregion

		#region Synchronize
		/// <remarks>
		///	This function is used to syncronize source code with the debug engine
		/// </remarks>
		public void Synchronize()
		{
		}
		#endregion

		#region CreateBreakpoint
		/// <remarks>
		/// This function supports creation of breakpoints for a DE
		/// </remarks>
		public IBreakpoint CreateBreakpoint(BreakpointRequest request)
		{
			SqlBreakpoint breakpoint = new SqlBreakpoint(request, this);
			return breakpoint;
		}
		#endregion

		#region DestroyProgram
		/// <remarks>
		/// This function is used to Destroy a program
		/// </remarks>
		public void DestroyProgram(IDebugProgram program)
		{
			// Acts on the engine's own program rather than the argument. CanTerminate always
			// returns true, so Terminate runs.
			if (debugProgram.CanTerminate)
				debugProgram.Terminate();
			else
				debugProgram.Destroy();
		}
		#endregion

		#region BindBreakpoint
		/// <remarks>
		/// This function is used to bind a breakpoint, opennly saying that if the DE is loaded and ready to call a breakpoint then its time to obide by it
		/// </remarks>
		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			// With no program the call does nothing and does not throw, so SqlBreakpoint.Bind
			// still marks the breakpoint BOUND.
			if (this.debugProgram != null)
				this.debugProgram.BindBreakpoint(breakpoint);
		}
		#endregion

		#region UnbindBreakpoint
		/// <remarks>
		/// This function is used to unbind a breakpoint, opennly saying that if there is a breakpoint remove it from your pendancies
		/// </remarks>
		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			if (this.debugProgram != null)
				this.debugProgram.UnbindBreakpoint(breakpoint);
		}
		#endregion
		#endregion


		#region Properties
		#region Name
		public string Name
		{
			get
			{
				return StringsRes.SqlDE;
			}
		}
		#endregion

		#region Program
		public IDebugProgram Program
		{
			get
			{
				return this.debugProgram;
			}
		}
		#endregion
		#endregion
	}


	#region Stack Frame
	/// <summary>
	/// One frame per pausing executor. Its depth is always 1, and it evaluates and sets variables
	/// through that executor.
	/// </summary>
	public class SqlStackFrame : IStackFrame
	{
		private SqlDebugProgram debugProgram;
		/// <remarks>
		/// This holds specific information about the document controled by this stack frame (moniker, line, column, data only)
		/// </remarks>
		private SqlDocumentContext documentContext;
		private IAsyncSqlOperation executor;
		/// <remarks>
		/// The event handler for when a execution finishes it is set here for removal upon dispose
		/// </remarks>
		private AsyncOperationEventHandler doneEventHandler;


		#region Constructor
		/// <remarks>
		/// Constructs with a document context and a program
		/// that was launched this document
		/// </remarks>
		public SqlStackFrame(SqlDocumentContext documentContext, SqlDebugProgram program, IAsyncSqlOperation executor)
		{
			this.documentContext = documentContext;
			this.debugProgram = program;
			this.executor = executor;
			this.doneEventHandler = new AsyncOperationEventHandler(this.OnExecutionDone);
			// Removes itself from the program's call stack when its executor reports Done.
			executor.Done += this.doneEventHandler;
		}
		#endregion

		#region Methods
		#region EvaluateExpression
		public bool EvaluateExpression(string expression, out string value)
		{
			value = null;
			try {
				object val = this.executor.GetValue(expression);
				// A null value is shown as the text NULL. A DbToolsException returns false, and
				// its message is passed back through value.
				if (val != null)
					value = val.ToString();
				else
					value = "NULL";
			} catch (DbToolsException e) {
				value = e.Message;
				return false;
			}
			return true;
		}
		#endregion

		#region ModifyVariable
		public bool ModifyVariable(string variable, string expression)
		{
			try {
				// Returns false only for DbToolsException; other exceptions propagate.
				this.executor.SetValue(variable, expression);
			} catch (DbToolsException) {
				return false;
			}
			return true;
		}
		#endregion
		#endregion

		#region Properties
		#region DocumentContext
		public IDocumentContext DocumentContext
		{
			get
			{
				return this.documentContext;
			}
		}
		#endregion

		#region StackDepth
		public int StackDepth
		{
			get
			{
				// Always 1, and assignments are ignored.
				return 1;
			}
			set
			{
			}
		}
		#endregion

		#region Executor
		public IAsyncSqlOperation Executor
		{
			get
			{
				return this.executor;
			}
		}
		#endregion

		#region DebugProgram
		public IDebugProgram DebugProgram
		{
			get
			{
				return this.debugProgram;
			}
		}
		#endregion

		#region Name
		public string Name
		{
			get
			{
				return string.Format("{0} Line {1}", documentContext.Document, documentContext.StatementRange.Location.Y + 1);
			}
		}
		#endregion
		#endregion

		#region Event Handlers
			#region OnExecutionDone
		/// <remarks>
		/// This event handler is called when the debugee finished executing
		/// </remarks>
		private void OnExecutionDone(object sender, AsyncOperationEventArgs e)
		{
			this.debugProgram.CallStack.Remove(this);
			executor.Done -= doneEventHandler;
		}
			#endregion
		#endregion
	}
	#endregion
	#region Document Context
	public class SqlDocumentContext : IDocumentContext
	{
		private string document;
		/// <summary>
		/// Stays Guid.Empty when the one-argument constructor is used.
		/// </summary>
		Guid provider = Guid.Empty;
		/// <remarks>
		/// Represents the area of code which was dispatched to the debugee, including the part already executed
		/// </remarks>
		private Rectangle sourceRange = Rectangle.Empty;
		/// <remarks>
		/// Represents the part of the source that was interpreted and not yet finished
		/// </remarks>
		private Rectangle statementRange = Rectangle.Empty;

		public SqlDocumentContext(string document, Guid provider)
		{
			this.document = document;
			this.provider = provider;
			// The handler keeps Document in step when the file is saved under a new moniker.
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnDocumentSaved);
		}
		public SqlDocumentContext(string document)
		{
			this.document = document;
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnDocumentSaved);
		}
		#region Document
		public string Document
		{
			get
			{
				return this.document;
			}
		}
		#endregion
		#region Source Range
		#region SourceRange
		public Rectangle SourceRange
		{
			get
			{
				return this.sourceRange;
			}
		}
		#endregion
		#region StatementRange
		public Rectangle StatementRange
		{
			get
			{
				return this.statementRange;
			}
			set
			{
				this.statementRange = value;
			}
		}
		#endregion
		#endregion
		#region Provider
		public Guid Provider
		{
			get
			{
				return this.provider;
			}
		}
		#endregion

		#region Event Handlers
			#region OnDocumentSaved
		private void OnDocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			// Only a save of this exact moniker renames it; other saves leave it unchanged.
			if (this.document == e.OldMoniker)
				this.document = e.NewMoniker;
		}
			#endregion
		#endregion
	}
	#endregion

	#region Breakpoint
	public class SqlBreakpoint : IBreakpoint
	{
		private SqlDebugEngine debugEngine;
		/// <summary>
		/// UNBOUND until Bind succeeds; Delete always returns it here.
		/// </summary>
		private BreakpointStatus status = BreakpointStatus.UNBOUND;
		private BreakpointRequest request;
		private bool enabled = true;

		#region Constructor
		public SqlBreakpoint(BreakpointRequest request, SqlDebugEngine engine)
		{
			this.request = request;
			this.debugEngine = engine;
		}
		#endregion

		#region Position
		public Point Position
		{
			get
			{
				return this.request.Position;
			}
		}
		#endregion

		#region Status
		public BreakpointStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				status = value;
			}
		}
		#endregion

		#region Enabled
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				// Only a real change acts, and only on a BOUND breakpoint. Disabling unbinds it
				// but keeps status BOUND, so re-enabling binds it again.
				if (this.enabled != value) {
					this.enabled = value;
					if (this.status == BreakpointStatus.BOUND) {
						if (this.enabled)
							this.Bind();
						else
							this.debugEngine.UnbindBreakpoint(this);
					}
				}
			}
		}
		#endregion

		#region BreakpointRequest
		public BreakpointRequest BreakpointRequest
		{
			get
			{
				return request;
			}
		}
		#endregion
		#region Bind
		public void Bind()
		{
			try {
				// Status becomes BOUND whenever the engine call does not throw.
				this.debugEngine.BindBreakpoint(this);
				this.status = BreakpointStatus.BOUND;
			} catch (Exception e) {
				// Only the illegal-position message is absorbed as ILLEGAL_POSITION; every other
				// exception is rethrown.
				if (e.Message.Equals(ErrorsRes.BreakpointIllegalPosition)) {
					status = BreakpointStatus.ILLEGAL_POSITION;
				} else {
					throw;
				}
			}
		}
		#endregion

		#region Delete
		public void Delete()
		{
			try {
				// Disabled breakpoints were already unbound by the Enabled setter, so only
				// enabled, bound ones are unbound here. Failures are traced, and status ends
				// UNBOUND anyway.
				if (this.status != BreakpointStatus.UNBOUND && this.enabled && this.status != BreakpointStatus.ILLEGAL_POSITION)
					this.debugEngine.UnbindBreakpoint(this);
			} catch (Exception e) {
				Tracer.WriteLine(e.Message);
			} finally {
				status = BreakpointStatus.UNBOUND;
			}
		}
		#endregion

		public override string ToString()
		{
			return string.Format("{0}, {1} {2}", this.request.Document, StringsRes.Line, Position.Y + 1);
		}
	}
	#endregion
}
