using System;
using System.Threading;
using System.Collections;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using JallaRel.Common;
using System.Drawing;


#if BDS
using Borland.Studio.ToolsAPI;
#else
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Debugging;

using Borland.Delphi.ClassHelpers;

using Debugger = Borland.Studio.ToolsAPI.Debugger;
using EventReceiver = Borland.Studio.ToolsAPI.EventReceiver;
using IOleUndoContext = Borland.Studio.ToolsAPI.Undo.IOleUndoContext;
using ActionType = Borland.Studio.ToolsAPI.SourceEditor.ActionType;
using BreakpointRequest = Borland.Studio.ToolsAPI.SourceEditor.BreakpointRequest;
using IBreakpoint = Borland.Studio.ToolsAPI.SourceEditor.IBreakpoint;
using EditorSelectionType = Borland.Studio.ToolsAPI.SourceEditor.EditorSelectionType;
using IEditPosition = Borland.Studio.ToolsAPI.SourceEditor.IEditPosition;
using MarkerType = Borland.Studio.ToolsAPI.SourceEditor.MarkerType;
using ProgramLoadEventData = Borland.Studio.ToolsAPI.Debugger.ProgramLoadEventData;
using TextGridPointType = Borland.Studio.ToolsAPI.SourceEditor.TextGridPointType;
using IStackFrame = Borland.Studio.ToolsAPI.Debugger.IStackFrame;
using IThread = Borland.Studio.ToolsAPI.Debugger.IThread;
using IProgram = Borland.Studio.ToolsAPI.Debugger.IProgram;
using BreakReasons = Borland.Studio.ToolsAPI.Debugger.BreakReasons;
using BreakpointLocationType = Borland.Studio.ToolsAPI.Debugger.BreakpointLocationType;
using ErrorsRes = JallaRel.DbTools.Debugging.Errors;
using StringsRes = JallaRel.DbTools.Debugging.Strings;
using SOConstants = JallaRel.DbTools.Controls.SqlObjectTypeConstants;
#endif

namespace JallaRel.DbTools.Debugging.Sql {
  /// <summary>
  /// This class implements a <see cref="IDebugEngine">IDE</see> debug execution engine for sql related tasks. 
  /// An instance of this class can be created using create method of the related class <see cref="SqlDebugEngine"/>.
  /// </summary>
  public class SqlDebugProgram : IDebugProgram {
    #region Enums

    private enum CancelReason {
      cancelNothing,
      cancelScroll,
      cancelTreeSelection
    }

    #endregion

    #region Members

    private SqlDebugEngine _debugEngine;
    private DebugTarget _target;
    private ArrayList _callStack = new ArrayList();
    private ArrayList _bindedBreakpoints = new ArrayList();
    private SqlStackFrame _currentStackFrame;
    private IDebugDocument _debugDocument;
    private IAsyncSqlOperation _executor;
    private volatile bool _pauseSent;
    private StepKind _step;
    private volatile bool _terminated;
    private bool _connected;
    private bool _inMonitor;
    private readonly object _pause = new object();
    private AsyncOperationEventHandler _done;
    private AsyncExceptionEventHandler _failed;
    private StatementExecuteEventHandler _execing;
    private EventHandler _onStateChanged;
    #endregion

    /// <summary>
    /// Class constructor.
    /// </summary>
    public SqlDebugProgram(IDebugEngine debugEngine, DebugTarget target) {
      _debugEngine = (SqlDebugEngine)debugEngine;
      _target = target;
      _onStateChanged = new EventHandler(this.AsyncOperation_ConnectionStateChanged);
    }
    #region IDebugProgram Members
    /// <summary>
    /// Gets stack frame list.
    /// </summary>
    public IList CallStack {
      get { return _callStack; }
    }

    /// <summary>
    /// Gets indication if current debug program can be terminated. 
    /// </summary>
    public bool CanTerminate {
      get { return true; }
    }

    /// <summary>
    /// Gets indication if current debug program can be paused. 
    /// </summary>
    public bool CanBreak {
      get { return true; }
    }

    /// <summary>
    /// Gets <see cref="IDebugEngine">IDE</see> which created current debug program. 
    /// </summary>
    public IDebugEngine DebugEngine {
      get { return _debugEngine; }
    }

    /// <summary>
    /// Gets indication whether debug program has been terminated. 
    /// </summary>
    public bool Terminated {
      get { return _terminated; }
    }

    /// <summary>
    /// Initializes debug program by creation of one <see cref="SqlStackFrame"/> instane and registration of event handlers
    /// for execution context. At the end fire event <see cref="SqlDebugEngine.OnProgramLoaded"/> to notify
    /// debug engine that current debug program is prepared.
    /// </summary>
    public void InitDebugProcess() {
      switch (_target.TargetType) {
        case DebugTargetType.ProjectGroup:
          break;

        case DebugTargetType.Project:
          break;

        case DebugTargetType.Document:
          _debugDocument = (IDebugDocument)_target.TargetData;
          break;
      }

      _executor = ((ISqlDocument)_debugDocument).AsyncSqlOperation;
      _done = new AsyncOperationEventHandler(Executor_Done);
      _executor.Done += _done;

      _execing = new StatementExecuteEventHandler(Executor_StatementExecuting);
      _executor.StatementExecuting += _execing;

      _failed = new AsyncExceptionEventHandler(Executor_Failed);
      _executor.Failed += _failed;

      _debugDocument.ConnectionSupport.StateChange += _onStateChanged;

      try {
        _currentStackFrame = new SqlStackFrame(new SqlDocumentContext(_debugDocument.Moniker, _debugDocument.ConnectionSupport.Provider), this, _executor);
        _callStack.Add(_currentStackFrame);
        _debugEngine.OnProgramLoaded(this);
      }
      catch (Exception e) {
        Show(CancelReason.cancelNothing, e);
        _debugEngine.OnProgramTerminated(this);
      }
    }
    /// <summary>
    /// Unpauses currect debug process. Before that execution process must be activated. 
    /// </summary>
    public void Continue() {
      _pauseSent = false;
      if (!_connected) {
        _connected = true;
        ((ISqlDocument)_debugDocument).StartExecution();
        return;
      }
      Unmonitor(_currentStackFrame.Executor);
    }

    /// <summary>
    /// Resumes execution until the next break point is reached.
    /// </summary>
    /// <param name="stepKind"></param>
    public void Continue(StepKind stepKind) {
      _step = stepKind;
    }

    /// <summary>
    /// Pauses current debug process.
    /// </summary>
    public void CauseBreak() {
      _pauseSent = true;
    }

    /// <summary>
    /// Destroys current debug program. 
    /// </summary>
    public void Destroy() {
      Terminate();
    }

    /// <summary>
    /// Tries to terminate current debug process.
    /// </summary>
    public void Terminate() {
      _executor.StatementExecuting -= _execing;

      foreach (SqlStackFrame stackFrame in _callStack) {
        if (ServiceManager.Documents.FindDocument(stackFrame.DocumentContext.Document)==null) {
          stackFrame.Executor.Moniker = String.Empty;
        }
      }

      if (!_currentStackFrame.Executor.CancelRequested
        && !_currentStackFrame.Executor.IsDone) {
        _currentStackFrame.Executor.Cancel();
      }
      Unmonitor(_currentStackFrame.Executor);
    }

    /// <summary>
    /// Binds specified breakpoint to current debug program.
    /// </summary>
    /// <param name="breakpoint">Breakpoint to bind. Position and size of breakpoint are related to Window
    /// which associated with <see cref="IDebugDocument"/> used for debugging.</param>
    /// <exception cref="DebugException">Thrown when breakpoint is in illegal position. </exception>
    public void BindBreakpoint(IBreakpoint breakpoint) {
      if (IsValidBreakpointPosition(breakpoint)) {
        _bindedBreakpoints.Add(breakpoint);
      }
      else {
        throw new DebugException(ErrorsRes.BreakpointIllegalPosition);
      }
    }

    /// <summary>
    /// Unbinds specified breakpoint from current debug program.
    /// </summary>
    /// <param name="breakpoint">Breakpoint to unbind.</param>
    public void UnbindBreakpoint(IBreakpoint breakpoint) {
      _bindedBreakpoints.Remove(breakpoint);
    }
    #endregion

    #region Private methods

    private bool IsValidBreakpointPosition(IBreakpoint breakpoint) {
      return true;
    }

    private void AsyncOperation_ConnectionStateChanged(object sender, EventArgs e) {
      if (!_debugDocument.ConnectionSupport.IsOpen)
        this.Terminate();
    }

    private void Show(CancelReason type, Exception exception) {
    }

    private void Monitor(IAsyncSqlOperation executor) {
      lock (_pause) {
        // The statement's thread waits until Unmonitor clears the flag, which any thread may do.
        _inMonitor = true;
      }
    }

    private void Unmonitor(IAsyncSqlOperation executor) {
      lock (_pause) {
        _inMonitor = false;
        System.Threading.Monitor.PulseAll(_pause);
      }
    }
    /// <summary>
    /// Finds SqlStackFrame by document moniker. If frame isn't found, can return null.
    /// </summary>
    /// <param name="documentMoniker"></param>
    /// <returns>Can return null.</returns>
    private SqlStackFrame FindStackFrameByDocumentMoniker(string documentMoniker) {
      for (int i = 0; i < _callStack.Count; i++) {
        SqlStackFrame frame = (SqlStackFrame)_callStack[i];
        if (frame.DocumentContext.Document == documentMoniker)
          return frame;
      }
      return null;
    }

    private static Size CalcSizeOfText(string text, int offset, int indent) {
      int yIndex = 0;
      int xIndex = 0;

      if (offset > text.Length)
        offset = text.Length;

      for (int i = 0; i < offset; i++) {
        if (text[i] == '\n') {
          yIndex++;
          xIndex = 0;
        }
        else {
          xIndex++;
        }
      }
      return new Size(Math.Abs(xIndex - indent), yIndex);
    }

    #endregion

    #region Execution events handlers

    private void Executor_Done(object sender, AsyncOperationEventArgs e) {
      _terminated = true;
      _executor.Done -= _done;
      _executor.Failed -= _failed;

      _executor.StatementExecuting -= _execing;

      _debugDocument.ConnectionSupport.StateChange -= _onStateChanged;
      _debugEngine.OnProgramTerminated(this);
    }

    private void Executor_StatementExecuting(object sender, object insertObject) {
      IAsyncSqlOperation executor = (IAsyncSqlOperation)sender;
      JallaRel.Common.SqlStatement statement = insertObject as JallaRel.Common.SqlStatement;
      BreakReasons reasonToBreak = BreakReasons.ProgramLoaded;
      SqlStackFrame possibleStackFrame=null;
      if (executor.Moniker != _currentStackFrame.DocumentContext.Document) {
        possibleStackFrame = FindStackFrameByDocumentMoniker(executor.Moniker);
      } else {
        possibleStackFrame = _currentStackFrame;
      }

      switch (_step) {
        // this is a first step after a launch
        case StepKind.skNone:
          _pauseSent = true;
          reasonToBreak = BreakReasons.Step;
          break;
        case StepKind.skStepIn:
          if (executor.Moniker != _currentStackFrame.DocumentContext.Document) {
            reasonToBreak = BreakReasons.Step;
            _pauseSent = true;
          }
          else {
            reasonToBreak = BreakReasons.Step;
            _pauseSent = true;
          }
          break;
        case StepKind.skStepOut:
          if (executor.Moniker != _currentStackFrame.DocumentContext.Document) {
            if (possibleStackFrame != null) {
              _pauseSent = true;
            }
          }

          break;
        case StepKind.skStepToCursor:
          foreach (IBreakpoint breakpoint in _bindedBreakpoints) {
            if (breakpoint.Enabled) {
              if (breakpoint.BreakpointRequest.Position.Y==statement.LineNumber) {
                reasonToBreak = BreakReasons.Breakpoint;
                _pauseSent = true;
              }
            }
          }
          break;
      }

      if (_pauseSent) {
        if (possibleStackFrame != null) {
          _currentStackFrame=possibleStackFrame;
        }
        else {
          _currentStackFrame = new SqlStackFrame(new SqlDocumentContext(executor.Moniker, executor.ConnectionSupport.Provider), this, executor);
          _callStack.Insert(0, _currentStackFrame);
        }

        ((SqlDocumentContext)_currentStackFrame.DocumentContext).StatementRange = new Rectangle(new Point(statement.LinePosition, statement.LineNumber), CalcSizeOfText(statement.Text, statement.Offset + statement.Length, statement.LinePosition));
        Monitor(executor);

        _debugEngine.OnProgramBreak(this, reasonToBreak);
        lock (_pause) {
          while (_inMonitor)
            System.Threading.Monitor.Wait(_pause);
        }
      }
      else {
        Unmonitor(executor);
      }
    }

    private void Executor_Failed(object sender, AsyncExceptionEventArgs e) {
      if (!(e.Exception is OperationAbortedException))
        _debugEngine.OnInterpreterError(this, null, null);
    }
    #endregion
  }
}
