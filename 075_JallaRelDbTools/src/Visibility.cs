namespace JallaRel.DbTools
{
	/// <summary>
	/// Auto is zero, so it is the default value.
	/// </summary>
	public enum Visibility
	{
		Auto,
		Always,
		Never,
	}
}
