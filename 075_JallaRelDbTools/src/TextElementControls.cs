namespace JallaRel.DbTools
{
	using System;

	/// <summary>
	/// Bit flags that combine with bitwise OR; All equals 7, the three single bits together.
	/// </summary>
	[Flags]
	public enum TextElementControls
	{
		ForeColor = (1 << 0),
		BackColor = (1 << 1),
		Styles = (1 << 2),
		All = (ForeColor | BackColor | Styles),
		// The names 009's option service gives the same bits; BaseOnVsOption: the colours may follow the IDE's.
		ForegroundCheckBox = ForeColor,
		BackgroundCheckBox = BackColor,
		BaseOnVsOption = (1 << 3),
	}
}
