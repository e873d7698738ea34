using System;

using Borland.Studio.ToolsAPI;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace JallaRel.DbTools.Debugging.Sql
{
	/// <summary>
	/// This class represents debug engine for <see cref="ILanguageDebugTransport"/> sql documents.
	/// </summary>
  [Guid("E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7")]
  public class SqlDebugEngine:IDebugEngine {

    private SqlDebugProgram _program;
    private DebugProgramEventHandler _programBreak;
    private DebugProgramEventHandler _programLaunched;
    /// <summary>
    /// Raised both when the executor finishes and when initialization fails, so handlers can see it
    /// without a preceding launch event.
    /// </summary>
    private DebugProgramEventHandler _programTerminat;
    private DebugErrorEventHandler _engineErr;
    private DebugErrorEventHandler _interpreterErr;
    private DebugErrorEventHandler _unhandleErr;

    /// <summary>
    /// Class constructor.
    /// </summary>
    public SqlDebugEngine() {
    }

    #region IDebugEngine Members

    /// <summary>
    /// Gets name of current debug engine. 
    /// </summary>
    public string Name
    {
      get { return StringsRes.SqlDE; }
    }

    /// <summary>
    /// Gets current instance of debug program by stored reference to <see cref="Program"/>. 
    /// </summary>
    public IDebugProgram Program {
      get { return _program; }
    }

    /// <summary>
    /// Creates and launches debug program for the specified target.
    /// </summary>
    /// <param name="target">Target for creating debug program.</param>
    /// <remarks> 
    /// <para>
    /// This implementation of the method performs the following actions: 
    /// <list type="numbered">
    /// <item>
    /// Creates <see cref="SqlDebugProgram"/> instance (but doesn't launch it).
    /// </item>
    /// <item>
    /// Store reference to new program at the <see cref="Program"/> property.
    /// </item>  
    /// <item>
    /// Call method <see cref="SqlDebugProgram.InitDebugProcess"/> to launch new process.
    /// </item>
    /// </list>
    /// </para> 
    /// </remarks>
    public void LaunchSuspended(DebugTarget target) {
      // The previous program reference is overwritten without being terminated, so only one
      // session is tracked at a time.
      _program = new SqlDebugProgram(this, target);
      // If initialization throws inside its own guarded block, the program stays stored here even
      // though the terminated event has already fired.
      _program.InitDebugProcess();
    }

    /// <summary>
    /// Continues debug process if it is suspended. It is used in situation when debug engine should be
    /// synchronized with IDE.
    /// </summary>
    /// <remarks> 
    /// Just invokes <see cref="SqlDebugProgram.Continue"/> method.
    /// </remarks>
    public void ContinueFromSynchronizePoint() {
      // The first call after launch starts execution on the document; later calls release the
      // executor monitor held since the last break.
      _program.Continue();
    }

    /// <summary>
    /// Synchronizes debug engine with IDE.
    /// </summary>
    /// <remarks> 
    ///<para>
    ///<b>Now does nothing!</b>
    ///</para>
    ///</remarks>
    public void Synchronize() { 
    
    }

    /// <summary>
    /// Creates breakpoints for current debug engine from the specified breakpoint request.
    /// </summary>
    /// <param name="request">Breakpoint store all information about breakpoint like position, state and etc.</param>
    /// <returns>IBreakpoint</returns>
    /// <remarks> 
    ///<para>
    ///Now method returns instance of <see cref="SqlBreakpoint"/>.
    ///</para>
    /// </remarks>
    public IBreakpoint CreateBreakpoint(BreakpointRequest request) {
      // A new wrapper is created on every request, so two requests for one position give two
      // distinct breakpoints.
      SqlBreakpoint breakpoint = new SqlBreakpoint(request, this);
      return breakpoint;
    }

    /// <summary>
    /// Destroys the specified program. 
    /// </summary>
    /// <param name="program">Instance of program for destroying.</param>
    /// <remarks>
    /// <para>This implementation of method checks if the program can be terminated using <see cref="SqlDebugProgram.CanTerminate"/>
    /// method. If so calls <see cref="SqlDebugProgram.Terminate"/>, otherwise <see cref="SqlDebugProgram.Destroy"/>.</para>
    /// </remarks>
    public void DestroyProgram(IDebugProgram program) {
      // Acts on the stored program regardless of the argument passed in. CanTerminate always
      // returns true, so Terminate is the path taken.
      if (_program.CanTerminate)
        _program.Terminate();
      else
        _program.Destroy();

    }

    

    /// <summary>
    /// Binds the specified breakpoint to current debug program.
    /// </summary>
    /// <param name="breakpoint">Instance of breakpoint to bind.</param>
    /// <remarks>
    /// <para>This implementation tries to bind breakpoint only if instance of SqlDebugProgram has been already created, otherwise! 
    /// This means that any breakpoint will be <b>IGNORED</b>.</para>
    /// </remarks>
    public void BindBreakpoint(IBreakpoint breakpoint) {
      // Breakpoints set before the first launch are dropped here rather than queued, so they do
      // not take effect until rebound.
      if (_program != null)
        _program.BindBreakpoint(breakpoint);
    }

    /// <summary>
    /// Unbinds the specified breakpoint from current debug program.
    /// </summary>
    /// <param name="breakpoint">Instance of breakpoint to unbind.</param>
    /// <remarks>
    /// <para>This implementation of method tries to unbind breakpoint only if instance of SqlDebugProgram has been already created, otherwise! 
    /// This means that any breakpoint will be <b>IGNORED</b>.</para>
    /// </remarks>
    public void UnbindBreakpoint(IBreakpoint breakpoint) {
      // Before any launch there is no list to remove from, so the call does nothing.
      if (_program != null)
        _program.UnbindBreakpoint(breakpoint);
    }

    #endregion

    #region Fire events

    /// <summary>
    /// Fires <see cref="ProgramLaunched"/> event to notify that new <see cref="SqlDebugProgram"/> has been launched.
    /// </summary>
    /// <param name="debugProgram"></param>
    public void OnProgramLoaded(SqlDebugProgram debugProgram) {
      if (_programLaunched != null)
        _programLaunched(this, new DebugProgramEventArgs(debugProgram, BreakReasons.ProgramLoaded));
    }

    /// <summary>
    /// Fires <see cref="ProgramBreak"/> event to notify that program is broken with <see cref="BreakReasons"/>.
    /// </summary>
    /// <param name="debugProgram"></param>
    /// <param name="breakReason"></param>
    public void OnProgramBreak(SqlDebugProgram debugProgram, BreakReasons breakReason) {
      // This runs on the executor's thread while the executor monitor is held, so a handler that
      // waits for the session to resume would block execution.
      if (_programBreak != null)
        _programBreak(this, new DebugProgramEventArgs(debugProgram, breakReason));
    }

    /// <summary>
    /// Fires <see cref="ProgramTerminated"/> event when program was terminated. 
    /// </summary>
    /// <param name="debugProgram"></param>
    public void OnProgramTerminated(SqlDebugProgram debugProgram) {
      // There is no dedicated reason for termination, so ProgramLoaded is passed and handlers must
      // not rely on the reason here.
      if (_programTerminat != null)
        _programTerminat(this, new DebugProgramEventArgs(debugProgram, BreakReasons.ProgramLoaded));
    }

    /// <summary>
    /// Fires <see cref="InterpreterError"/> event when internal execution context reports about an error.
    /// </summary>
    /// <param name="debugProgram"></param>
    /// <param name="exception">Exception occurs during execution context work.</param>
    /// <param name="debugDocument"><see cref="IDebugDocument"/> interface for documen where exception was occurred.</param>
    public void OnInterpreterError(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument) { 
      // The program currently passes null for both the exception and the document, so handlers
      // must accept nulls.
      if (_interpreterErr!=null)
        _interpreterErr(this, new DebugErrorEventArgs(exception, debugDocument));
    }

    /// <summary>
    /// Fires <see cref="EngineError"/> event when error is occurred inside current debug engine.
    /// </summary>
    /// <param name="debugProgram"></param>
    /// <param name="exception">Exception which is occurred.</param>
    public void OnEngineError(SqlDebugProgram debugProgram, Exception exception) {
      if (_engineErr!= null) 
        _engineErr(this, new DebugErrorEventArgs(exception));
    }

    /// <summary>
    /// Fires handled exception <see cref="UnhandledException"/> event.
    /// </summary>
    /// <param name="debugProgram"></param>
    /// <param name="exception"></param>
    /// <param name="debugDocument"></param>
    public void OnException(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument) {
      if (_unhandleErr != null)
        _unhandleErr(this, new DebugErrorEventArgs(exception, debugDocument));
    }

    #endregion

    #region Events
    /// <summary>
    /// Represents the method that handles program breakage.
    /// </summary>
    public event DebugProgramEventHandler ProgramBreak {
      add {
        // The accessors wrap plain delegate fields without locking, so subscriptions are expected
        // from a single thread.
        _programBreak += value;
      }
      remove {
        _programBreak -= value;
      }
    }
    /// <summary>
    /// Represents the method that handles program execution starting.
    /// </summary>
    public event DebugProgramEventHandler ProgramLaunched {
      add {
        _programLaunched += value;
      }
      remove {
        _programLaunched -= value;
      }
    }
    /// <summary>
    /// Represents the method that handles the end of program execution.
    /// </summary>
    public event DebugProgramEventHandler ProgramTerminated {
      add {
        _programTerminat += value;
      }
      remove {
        _programTerminat -= value;
      }
    }
    /// <summary>
    ///  Represents the method that handles internal engine error.
    /// </summary>
    public event DebugErrorEventHandler EngineError {
      add {
        _engineErr += value;
      }
      remove {
        _engineErr -= value;
      }
    }
    /// <summary>
    ///  Represents the method that handles internal interpreter error.
    /// </summary>
    public event DebugErrorEventHandler InterpreterError {
      add {
        _interpreterErr += value;
      }
      remove {
        _interpreterErr -= value;
      }
    }
    /// <summary>
    ///  Represents the method that handles unhandled exception error.
    /// </summary>
    public event DebugErrorEventHandler UnhandledException {
      add {
        _unhandleErr += value;
      }
      remove {
        _unhandleErr -= value;
      }
    }
    #endregion
  }
}
