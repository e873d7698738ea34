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
	}
}
