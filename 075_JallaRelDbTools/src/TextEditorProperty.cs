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
		// The text's format, set by the ADO.NET designer support's inplace SQL editor (023).
		TextFormat,
		// Set off by the design-time tools service's inplace editor (023); an editor without it ignores it.
		epHighlightActiveLine,
		// Names other callers use for the values above.
		AllowCollapsing = AllowOutlining,
		BackgroundColor = BackColor,
		TotalLines = LinesCount,
		GetLines = LinesCount,
		LeftGutterVisible = GutterVisible,
		// The design-time tools service's (023) name for the back color it gives a read-only editor.
		epReadOnlyBackColor = BackColor,
	}
}
