namespace JallaRel.DbTools
{
	/// <summary>
	/// How the search text is matched: regular expression, wildcard or plain text.
	/// </summary>
	internal enum SearchPattern
	{
		Regex,
		Wildcard,
		Simple,
		// The names the Find and Replace window uses.
		RegularExpressions = Regex,
		Wildcards = Wildcard,
		None = Simple
	}
}
