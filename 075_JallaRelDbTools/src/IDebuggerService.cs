using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods and properties exposed
	/// by a debugging service.
	/// </summary>
	[System.Runtime.InteropServices.Guid("B2942589-7D0B-41ED-B245-BFD7B0447940")]
	public interface IDebuggerService
	{
		/// <summary>Gets a boolean value indicating if there is a debug session active in the environment.</summary>
		bool HasDebugSession { get; }

		/// <summary>Gets a boolean value indicating if the debugger is running in break mode.</summary>
		bool BreakMode { get; }

		/// <summary>Gets a reference to the collection containing the active breakpoints.</summary>
		IBreakpointCollection Breakpoints { get; }

		/// <summary>Gets a reference to the collection containing all active watches.</summary>
		IWatchCollection Watches { get; }

		/// <summary>Gets a reference to the debug engine identified by the unique identifier passed as parameter.</summary>
		/// <param name="debugEngineId">GUID identifying the debugger engine to be returned.</param>
		/// <returns>IDebugEngine object implementing a debug engine.</returns>
		IDebugEngine GetDebugEngine(Guid debugEngineId);

		/// <summary>Starts a new debug session within the IOsUDB environment.</summary>
		/// <param name="target">DebugTarget object containing information for launching the debug session.</param>
		void StartDebugSession(DebugTarget target);

		/// <summary>Terminates a debug session, if any.</summary>
		/// <param name="prompt">Prompts the user for confirmation before stopping the debug session.</param>
		/// <returns>True if the debug session was successfully closed; otherwise, returns false.</returns>
		bool TerminateDebugSession(bool prompt);

		/// <summary>Checks whether a document is being debugged.</summary>
		/// <param name="document">String containing the name of the document to query.</param>
		/// <returns>True if the document being debugged; otherwise, false.</returns>
		bool IsDocumentDebugging(string document);

		/// <summary>Runs until the specified position.</summary>
		/// <param name="document">The document containing the position we wish to reach.</param>
		/// <param name="cursorPosition">The cursor's position to move to.</param>
		void RunToCursor(IDebugDocument document, System.Drawing.Point cursorPosition);
	}
}
