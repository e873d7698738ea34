using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using JallaRel.XUtils;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging.Sql
{
	//////////////////////////////////////////////////////////////////////////////
	// SqlDebugEngine
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Summary description for SqlDebugEngine.
	/// </summary>
	[Guid("E2E18DBA-84BC-4ab0-A192-A3C8A40DCAE7")]
	public class SqlDebugEngine : IDebugEngine
	{
		//////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors

		/// <summary>
		/// Constructor for the code engine.
		/// </summary>
		public SqlDebugEngine()
		{
		}

		#endregion
 
		//////////////////////////////////////////////////////////////////////////
		// Implementation of IDebugEngine

		#region Implementation of IDebugEngine

		/// <summary>
		/// Gets the name of this debug engine.
		/// </summary>
		public string Name
		{
			get { return StringsRes.SqlDE; }
		}

		/// <summary>
		/// Gets the debug program managed by this debug engine.
		/// </summary>
		public IDebugProgram Program
		{
			get { return program; }
		}

		/// <summary>
		/// Launches the specified target process in suspended mode.
		/// </summary>
		/// <param name="target">The debug target process.</param>
		public void LaunchSuspended(DebugTarget target)
		{
			// Each launch replaces the held program, so breakpoint binding and continue calls
			// always go to the most recent one.
			program = new SqlDebugProgram(this, target);
			program.InitDebugProcess();
		}

		/// <summary>
		/// Signals the end of a synchronized event.
		/// </summary>
		public void ContinueFromSynchronizePoint()
		{
			// The first call starts the script run; later calls release the statement that the
			// program holds paused.
			program.Continue();
		}

		/// <summary>
		/// Synchronizes debug object access between the controlling debugger object 
		/// and the debug engine that is running code in its own thread.
		/// </summary>
		public void Synchronize()
		{
		}

		/// <summary>
		/// Creates a breakpoint for the debugger.
		/// </summary>
		/// <param name="request">The request to bind a breakpoint.</param>
		/// <returns>The breakpoint.</returns>
		public IBreakpoint CreateBreakpoint(BreakpointRequest request)
		{
			SqlBreakpoint breakpoint = new SqlBreakpoint(request, this);
			return breakpoint;
		}

		/// <summary>
		/// Destroys the specified program.
		/// </summary>
		/// <param name="program">The program to be destroyed.</param>
		public void DestroyProgram(IDebugProgram program)
		{
			// The argument is not used; this always acts on the program created by the last
			// LaunchSuspended call, and throws if none was launched yet.
			if (this.program.CanTerminate)
			{
				this.program.Terminate();
			}
			else
			{
				this.program.Destroy();
			}
		}

		/// <summary>
		/// Invokes this method when a breakpoint needs to be bound.
		/// </summary>
		/// <param name="breakpoint">The breakpoint that needs to be bound.</param>
		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			// Breakpoints set before any launch are only kept by the caller; they are bound when a
			// program exists.
			if (program != null)
			{
				program.BindBreakpoint(breakpoint);
			}
		}

		/// <summary>
		/// Invokes this method when a breakpoint needs to be unbound.
		/// </summary>
		/// <param name="breakpoint">The breakpoint that needs to be unbound.</param>
		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			if (program != null)
			{
				program.UnbindBreakpoint(breakpoint);
			}
		}

		/// <summary>
		/// Invokes this method when a program is loaded.
		/// </summary>
		/// <param name="debugProgram">The program loaded.</param>
		public void OnProgramLoaded(SqlDebugProgram debugProgram)
		{
			if (programLaunched != null)
			{
				// Listeners get BreakReasons.Enter here so they can tell a fresh load apart from a
				// later break.
				programLaunched(this, new DebugProgramEventArgs(debugProgram, BreakReasons.Enter));
			}
		}

		/// <summary>
		/// Invokes this method when a program has a breakpoint.
		/// </summary>
		/// <param name="debugProgram">The program with the breakpoint.</param>
		public void OnProgramBreak(SqlDebugProgram debugProgram, BreakReasons breakReason)
		{
			if (programBreak != null)
			{
				programBreak(this, new DebugProgramEventArgs(debugProgram, breakReason));
			}
		}

		/// <summary>
		/// Invokes this method when a program is terminated.
		/// </summary>
		/// <param name="debugProgram">The program that is terminated.</param>
		public void OnProgramTerminated(SqlDebugProgram debugProgram)
		{
			if (programTerminated != null)
			{
				// Termination reuses BreakReasons.Enter because the event args need a reason even
				// though none applies here.
				programTerminated(this, new DebugProgramEventArgs(debugProgram, BreakReasons.Enter));
			}
		}

		/// <summary>
		/// Invokes this method when an interpreter error occures.
		/// </summary>
		/// <param name="debugProgram">The program which has the interpreter error.</param>
		public void OnInterpreterError(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if (interpreterError != null)
			{
				// The program always passes null for the exception and the document, so handlers
				// must accept empty error details.
				interpreterError(this, new DebugErrorEventArgs(exception, debugDocument));
			}
		}

		/// <summary>
		/// Invokes this method when an engine error occures.
		/// </summary>
		/// <param name="debugProgram">The program which have an engine error.</param>
		public void OnEngineError(SqlDebugProgram debugProgram, Exception exception) {
			if (engineError != null) {
				engineError(this, new DebugErrorEventArgs(exception));
			}
		}

		/// <summary>
		/// Invokes this method when an unhandled exception occurs 
		/// in a debuggable program.
		/// </summary>
		/// <param name="debugProgram">The program whith the exception occurred.</param>
		/// <param name="exception">The exception that has occurred.</param>
		/// <param name="debugDocument">The debuggable document containing the statement that has thrown the database exception.</param>
		public void OnException(SqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if (unhandledException != null)
			{
				unhandledException(this, new DebugErrorEventArgs(exception, debugDocument));
			}
		}


		/// <summary>
		/// Is raised when a program or thread is broken in e.g. because of a breakpoint.
		/// </summary>
		public event DebugProgramEventHandler ProgramBreak
		{
			add
			{
				programBreak += value;
			}
			remove
			{
				programBreak -= value;
			}
		}

		/// <summary>
		/// Is raised when a program or thread is loaded.
		/// </summary>
		public event DebugProgramEventHandler ProgramLaunched
		{
			add
			{
				programLaunched += value;
			}
			remove
			{
				programLaunched -= value;
			}
		}

		/// <summary>
		/// Is raised when a program or thread exits.
		/// </summary>
		public event DebugProgramEventHandler ProgramTerminated
		{
			add
			{
				programTerminated += value;
			}
			remove
			{
				programTerminated -= value;
			}
		}

		/// <summary>
		/// Is raised when a debugger's internal error occurs.
		/// </summary>
		public event DebugErrorEventHandler EngineError
		{
			add
			{
				engineError += value;
			}

			remove
			{
				engineError -= value;
			}
		}

		/// <summary>
		/// Is raised an interpreter error occurs.
		/// </summary>
		public event DebugErrorEventHandler InterpreterError
		{
			add
			{
				interpreterError += value;
			}
			remove
			{
				interpreterError -= value;
			}
		}

		/// <summary>
		/// Is raised when an unhandled exception occurs.
		/// </summary>
		public event DebugErrorEventHandler UnhandledException
		{
			add
			{
				unhandledException += value;
			}
			remove
			{
				unhandledException -= value;
			}
		}

		#endregion

		#region Variables

		/// <summary>
		/// Null until LaunchSuspended runs; the engine holds at most one program at a time.
		/// </summary>
		private SqlDebugProgram program;
		private DebugProgramEventHandler programBreak;
		private DebugProgramEventHandler programLaunched;
		private DebugProgramEventHandler programTerminated;
		private DebugErrorEventHandler engineError;
		private DebugErrorEventHandler interpreterError;
		private DebugErrorEventHandler unhandledException;
		#endregion
	}
}
