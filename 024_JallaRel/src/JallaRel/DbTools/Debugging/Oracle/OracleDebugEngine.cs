using System;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using JallaRel.Oracle.Debug;
using JallaRel.Oracle.DynamicQueries;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JallaRel.DbTools.Debugging.Oracle
{
	/// <summary>
	/// Debug engine for stored code; it keeps at most one active program and one profiled program,
	/// and UI-facing events are raised on the thread of the shared marshal control.
	/// </summary>
	[Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F")]
	public class OracleDebugEngine : IDebugEngine
	{
		/// <summary>
		/// Program the debugger drives; cleared when it terminates or when it becomes the profiled
		/// program.
		/// </summary>
		OracleDebugProgram programActive;
		OracleDebugProgram programProfiled;
		// there may not be a profiled program, but if there is, it is the program executing
		// when the engine is created. The debugger will continue to profile this programand 
		//also may call the generic Go method which will attempt execution of the active program too.
		// To prevent concurrent execution of the same program (can't believe this works though i.e. in 
		// a question passed to the DBE) we keep trackof whether or not the profile support has been 
		// switch off - if so we do not attempt to continue execution of the active program.
		// therefore we maintain an activeProgram flag
		bool activeProgram = false;
		private DelegateOperation engineInit = new DelegateOperation();
		private DelegateOperation syncPoint = new DelegateOperation();
		/// <summary>
		/// Last command whose parameter dialog was accepted; static, so it is shared by every
		/// engine instance and reused when the same command text is run again.
		/// </summary>
		private static IDbCommand lastCmd;

		public OracleDebugEngine()
		{
		}

		public string Name
		{
			get { return OracleRes.OracleDebugEngineName; }
		}

		public IDebugProgram Program
		{
			get { return programActive; }
		}

		public static object Invoke(Delegate function)
		{
			// Runs the delegate synchronously on the UI thread of the marshal control, so a caller
			// on a worker thread blocks until the handlers return.
			return ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).Invoke(function);
		}

		public static object Invoke(Delegate function, object[] parameters)
		{
			return ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).Invoke(function, parameters);
		}

		public void LaunchSuspended(DebugTarget target)
		{
			if (programProfiled != null && programActive != null)
				// Again. I don't think this ever happens but i suppose we are being cautious in case it deos
				throw new Exception(OracleRes.OracleDebugEngineMultipleInstances);
			// Fresh operations per launch, so completion state left over from an earlier session
			// does not satisfy Synchronize or rerun its work.
			engineInit = new DelegateOperation();
			syncPoint = new DelegateOperation();
			programActive = new OracleDebugProgram(this, target);
			activeProgram = true;
			// Initialization runs through engineInit; OnProgramLoaded reports when the program has
			// reached its first line.
			engineInit.Run(new RefreshHandler(programActive.InitDebugProcess));
		}

		/// <summary>
		/// Signal that execution may continue having ended the synchronize point
		/// </summary>
		public void ContinueFromSynchronizePoint()
		{
			// Without an active program there is nothing to continue, so syncPoint stays in its
			// current state.
			if (programActive != null)
				syncPoint.Run(new RefreshHandler(programActive.Continue));
		}

		/// <summary>
		/// Create breakpoint on specified position
		/// </summary>
		/// <param name="request">Breakpoint request describing the request. This breakpoint must be bound.</param>
		/// <returns>The new oracle breakpoint</returns>
		public IBreakpoint CreateBreakpoint(BreakpointRequest request)
		{
			OracleBreakpoint breakpoint = new OracleBreakpoint(request, this);
			return breakpoint;
		}

		public void Synchronize()
		{
			// Polls every 500 ms with no timeout; if Continue is never run on this syncPoint, the
			// caller blocks indefinitely.
			while (!syncPoint.IsDone)
				Thread.Sleep(500);
		}

		/// <summary>
		/// Destroy debug program
		/// </summary>
		/// <param name="program">Program for debugging</param>
		public void DestroyProgram(IDebugProgram program)
		{
			// A call after OnProgramTerminated has cleared programActive is treated as already
			// terminated.
			if (programActive == null || programActive.Terminated)
			{
				// alread terminated - do nothing
			}
			else
			if (programActive.CanTerminate)
				programActive.Terminate();
			else
			{
				// otherwise we can only stop profiling - the program terminates with Target.DebugProfileOff()
				// we then fire the ProgramTerminated event for the profiled program
				if (programProfiled == null)
				{
					// The program keeps executing but is now treated as profiled, so its later
					// load and break callbacks terminate it instead of reaching the UI.
					programProfiled = programActive;
					programActive = null;
					//  our code to handle program terminated should not switch off the profiler service but everything
					// else will be the same
					Invoke(ProgramTerminated, new object[] {this, new DebugProgramEventArgs(programProfiled, BreakReasons.Exit)});

				}
				else
				{
					// the debugger thinks it has just terminated the profileprogram but it has the wrong program so set the flag irrespectively
					// and call our program terminate with the wrong instance of TDbToolsOracleProgram class
					activeProgram = false;
					// Clearing activeProgram first stops OnProgramTerminated and the error
					// callbacks from raising events a second time for this session.
					Invoke(ProgramTerminated, new object[] {this, new DebugProgramEventArgs(programActive, BreakReasons.Exit)});
				}
			}
		}

		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			// Binds only when the document moniker splits into a schema object name or the
			// debugger already reports the document as debugging.
			if (programActive != null && (DocumentHelper.SplitMoniker(breakpoint.BreakpointRequest.Document, ((SchemaObjectNameConverter)OracleNameConverter.Instance).IdentQuote) != null || ServiceManager.Debugger.IsDocumentDebugging(breakpoint.BreakpointRequest.Document)))
				programActive.BindBreakpoint(breakpoint);
		}

		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			if (programActive != null)
				programActive.UnbindBreakpoint(breakpoint);
		}

		#region TDbToolsOracleProgram callbacks

		/// <summary>
		/// The specified DebugProgram has loaded it's file and run to the first line.
		/// </summary>
		/// <param name="debugProgram">Program which has initialized</param>
		public void OnProgramLoaded(OracleDebugProgram debugProgram)
		{
			// Events from the profiled program never reach the UI; the program is terminated
			// instead.
			if (debugProgram == programProfiled)
			{
				// until i figure out what we should do we never profile so the debugprogramsession should
				// not generate the event (bug in debugprogramsession implementation?)
				debugProgram.Terminate();
				return;
			}
			Invoke(ProgramLaunched, new object[] {this, new DebugProgramEventArgs(debugProgram, BreakReasons.Exit)});
		}

		public void OnProgramBreak(OracleDebugProgram debugProgram, BreakReasons breakReason, string message)
		{
			if (debugProgram == programProfiled)
			{
				// until i figure out what we should do we never profile so the debugprogramsession should
				// not generate the event (bug in debugprogramsession implementation?)
				debugProgram.Terminate();
				return;
			}
			Control c = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			// Asynchronous, so the worker thread raising the break does not wait for the UI to
			// handle it.
			c.BeginInvoke(ProgramBreak, new object[] {this, new DebugProgramEventArgs(debugProgram, breakReason, message)});
		}

		/// <summary>
		/// Engine is terminating
		/// </summary>
		/// <param name="debugProgram"></param>
		public void OnProgramTerminated(OracleDebugProgram debugProgram)
		{
			if (debugProgram == programProfiled)
			{
				// Only the profiled slot is cleared; the active program and its events are left
				// untouched.
				programProfiled = null;
				return;
			}
			programActive = null;
			// False after DestroyProgram has already raised ProgramTerminated, which keeps it from
			// being raised twice.
			if (activeProgram)
			{
				Control c = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
				c.BeginInvoke(ProgramTerminated, new object[] {this, new DebugProgramEventArgs(debugProgram, BreakReasons.Exit)});
			}
		}

		public void OnInterpreterError(OracleDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if (debugProgram != programProfiled && activeProgram)
				Invoke(InterpreterError, new object[] {this, new DebugErrorEventArgs(exception, debugDocument)});
		}

		public void OnEngineError(OracleDebugProgram debugProgram, Exception exception)
		{
			if (debugProgram != programProfiled && activeProgram)
				Invoke(EngineError, new object[] {this, new DebugErrorEventArgs(exception)});
		}

		public void OnException(OracleDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
		{
			if (debugProgram != programProfiled && activeProgram)
				Invoke(UnhandledException, new object[] {this, new DebugErrorEventArgs(exception)});
		}

		#endregion

		/// <summary>
		/// Parameter setting used by the debugger OCI handling.
		/// </summary>
		/// <param name="command"></param>
		public static bool SetParameters(JallaRel.Oracle.OracleCommand command)
		{
			// try to find the last command used for the variables, use clones for safety
			// if cloned now, the output values were cleared by the cloning operation
			if (lastCmd != null && lastCmd.CommandText.Equals(command.CommandText))
			{
				// Parameters from the previous accepted run replace the current ones only when the
				// command text matches exactly.
				command.Parameters.Clear();
				for (int i = 0; i < lastCmd.Parameters.Count; i++)
				{
					command.Parameters.Add(((ICloneable)lastCmd.Parameters[i]).Clone());
					// Output and return values are cleared so stale results do not show in the
					// dialog; Size is saved and restored around the Value assignment so the buffer
					// size survives.
					if (command.Parameters[i].Direction == ParameterDirection.Output ||
                        command.Parameters[i].Direction == ParameterDirection.ReturnValue)
					{
						int size = command.Parameters[i].Size;
						command.Parameters[i].Value = null;
						command.Parameters[i].Size = size;
					}
				}
			}
			ParameterEditor ctrl = (ParameterEditor)ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");
			ctrl.SetConnection(command.Connection);
			ParametersDialog dialog = new ParametersDialog(command.Parameters, ctrl);
			bool res = dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
			// Stored only on OK, so a cancelled dialog leaves the previous values available.
			if (res)
				lastCmd = (IDbCommand)command.Clone();
			return res;
		}


		#region Events

		/// <summary>
		/// Called when the program breaks after program startup
		/// </summary>
		public event DebugProgramEventHandler ProgramBreak;

		/// <summary>
		/// Called after the program is loaded and ready to start debugging
		/// </summary>
		public event DebugProgramEventHandler ProgramLaunched;

		/// <summary>
		/// Called when debugging of program is stopped
		/// </summary>
		public event DebugProgramEventHandler ProgramTerminated;

		/// <summary>
		/// Called on exception in the engine.
		/// </summary>
		public event DebugErrorEventHandler EngineError;

		/// <summary>
		/// Called on unhandled exception in the interpreter.
		/// In Oracle there are no interpreters !
		/// </summary>
		public event DebugErrorEventHandler InterpreterError;

		/// <summary>
		/// Called on unhandled exception in the target code.
		/// </summary>
		public event DebugErrorEventHandler UnhandledException;

		#endregion
	}

	public class TargetEventArgs
	{
		Exception exception;
		private OracleCommand executedCommand;
		private bool needStopDebug;

		public TargetEventArgs(Exception exception, OracleCommand executedCommand, bool needStopDebug)
		{
			this.exception = exception;
			this.executedCommand = executedCommand;
			this.needStopDebug = needStopDebug;
		}

		public Exception Exception
		{
			get { return exception; }
		}

		public OracleCommand ExecutedCommand
		{
			get { return executedCommand; }
		}

		public bool NeedStopDebug
		{
			get { return needStopDebug; }
		}
	}
}
