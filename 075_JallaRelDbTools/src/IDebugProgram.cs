using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and behavior expected by debugging sessions
	/// for active debugging engines.
	/// </summary>
	public interface IDebugProgram
	{
		/// <summary>Gets a full call stack for the suspended right at the time of the query.</summary>
		IList CallStack { get; }

		/// <summary>Returns a boolean indicating whether the debug program can being terminated at the point of the query.</summary>
		bool CanTerminate { get; }

		/// <summary>Gets a boolean indicating whether it is possible to force a break upon a running program by the time of the query.</summary>
		bool CanBreak { get; }

		/// <summary>Gets a reference to the IDebugEngine object hosting this program.</summary>
		IDebugEngine DebugEngine { get; }

		/// <summary>Continues program flow until a breakpoint or runtime exception occurs or the target application terminates.</summary>
		/// <param name="stepKind">StepKind value indicating the kind of step to perform.</param>
		void Continue(StepKind stepKind);
		
		/// <summary>Causes the program to suspend its execution immediately.</summary>
		void CauseBreak();

		/// <summary>Terminates engine execution for the engine object at once.</summary>
		void Terminate();
	}
}
