namespace JallaRel.DbTools
{
	/// <summary>
	/// Invisible is zero and so the default marker type.
	/// </summary>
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
	}
}
