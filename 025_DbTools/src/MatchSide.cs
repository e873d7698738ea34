/// <summary>
/// Picks one of two sides, Left or Right; Left is the default.
/// </summary>
internal enum MatchSide
{
	Left,
	Right
}
