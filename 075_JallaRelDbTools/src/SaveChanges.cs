namespace JallaRel.DbTools
{
	/// <summary>
	/// Yes is zero and so the default; reordering members shifts any stored numeric values.
	/// </summary>
	public enum SaveChanges
	{
		Yes,
		No,
		Prompt,
	}
}
