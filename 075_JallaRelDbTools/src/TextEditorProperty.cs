namespace JallaRel.DbTools
{
	/// <summary>
	/// Members are numbered from zero in order, so adding one in the middle changes later values.
	/// </summary>
	public enum TextEditorProperty
	{
		AllowOutlining,
		AllowUndo,
		BackColor,
		BorderStyle,
		GutterVisible,
		LinesCount,
		NavigateOptions,
		SelectionOptions,
		WordWrap,
		ShowLineNumbers,
		AutoSynchronizeSchema,
		RightGutterVisible,
		// Names other callers use for the values above.
		AllowCollapsing = AllowOutlining,
		BackgroundColor = BackColor,
		TotalLines = LinesCount,
		GetLines = LinesCount,
		LeftGutterVisible = GutterVisible,
	}
}
