/*
 * Marker kinds with implicit values counting from zero in declaration order, so Invisible is the
 * default; inserting a member shifts every later stored number.
 */
namespace JallaRel.DbTools
{
	public enum TextMarkerType
	{
		Invisible,
		CallReturn,
		CompileError,
		CurrentStatement,
		Bookmark,
		Breakpoint,
		BreakpointDisabled,
		BreakpointInvalid,
		BreakpointBinding,
		SyntaxError,
		Warning,
		SelectedLine,
		// Kinds the text editor's markers and line styles name.
		Error,
		BookmarkDisabled,
		DisabledBreakpoint,
		InvalidBreakpoint,
		LongBreakpoint,
		LongBookmark,
		ExecutionPointer,
		BreakpointExecutionPointer,
		WaveErrorLine,
		WaveWarningLine,
		WaveInformationLine,
		IPC,
		ActiveLine,
		Break,
	}
}
