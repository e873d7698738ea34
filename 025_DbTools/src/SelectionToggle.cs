/// <summary>
/// Two-state switch for selection, Off or On; Off is the default.
/// </summary>
internal enum SelectionToggle
{
	Off,
	On
}
