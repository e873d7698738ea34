/// <summary>
/// Three join kinds; Inner is zero, so it is the default value.
/// </summary>
internal enum JoinKind
{
	Inner,
	LeftOuter,
	RightOuter
}
