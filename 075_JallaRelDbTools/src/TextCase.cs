namespace JallaRel.DbTools
{
	/// <summary>
	/// None is last, so it is not the default; Upper is zero.
	/// </summary>
	public enum TextCase
	{
		Upper,
		Lower,
		Pascal,
		None,
		UpperCase = Upper,
		LowerCase = Lower,
		// Names the SQL parser (023) and its completion list give.
		UpCase = Upper,
		DownCase = Lower,
		Mixed = Pascal,
		ToUpper = Upper,
		ToLower = Lower,
		NoChange = None,
	}
}
