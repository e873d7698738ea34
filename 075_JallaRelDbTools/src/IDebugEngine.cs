namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented by a debugging engine.
	/// </summary>
	public interface IDebugEngine
	{
		/// <summary>
		/// Breakpoints are created per engine. ICodeSyntaxParser.IsBreakpointValid takes an engine
		/// id, so a position that is valid for one engine may not be valid for another, and a
		/// request must go to the engine it was checked against.
		/// </summary>
		IBreakpoint CreateBreakpoint(BreakpointRequest request);

		/// <summary>
		/// Each IDebugProgram reports its hosting engine through DebugEngine, so pass this method
		/// only programs whose DebugEngine is this engine.
		/// </summary>
		void DestroyProgram(IDebugProgram program);

		/// <summary>
		/// Name that identifies the debugger in the integrated environment.
		/// </summary>
		string Name { get; }

		/// <summary>Launches the specified target using this debugger.</summary>
		/// <param name="target">A DebugTarget object containing all required information for launching the target with this engine.</param>
		void LaunchSuspended(DebugTarget target);

		/// <summary>
		/// Notifies the debug engine that its synchronization point can be released to continue the communication with the
		/// debuggee at the endpoint of the synchronization tunnel.
		/// </summary>
		void ContinueFromSynchronizePoint();

		/// <summary>
		/// Notifies the debug engine that it can synchronize the debuggee with a local breakpoint.
		/// </summary>
		void Synchronize();

		/// <summary>
		/// Occurs when the target application is first launched
		/// by the debugger.
		/// </summary>
		event DebugProgramEventHandler ProgramLaunched;

		/// <summary>
		/// Occurs when the target application's normal flow has
		/// been interrupted by different means.
		/// </summary>
		event DebugProgramEventHandler ProgramBreak;

		/// <summary>
		/// Occurs when the debug engine detects that the target
		/// application has terminated normally.
		/// </summary>
		event DebugProgramEventHandler ProgramTerminated;

		/// <summary>Occurs when the debugger host process encounters a problem during target application execution.</summary>
		event DebugErrorEventHandler EngineError;

		/// <summary>Occurs when the debugger host process encounters a problem in the target application during debugging.</summary>
		event DebugErrorEventHandler InterpreterError;

		/// <summary>Occurs when a previously unhandled exception is encountered by the debug engine.</summary>
		event DebugErrorEventHandler UnhandledException;
	}
}
