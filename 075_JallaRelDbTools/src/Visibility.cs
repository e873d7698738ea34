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
		// States of a bar of the shell: shown, docked in its place, or hidden by the user.
		Visible,
		Docked,
		Hidden,
	}
}
