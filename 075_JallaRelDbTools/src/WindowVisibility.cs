namespace JallaRel.DbTools
{
	/// <summary>
	/// Always is zero here, unlike Visibility where the first member is Auto.
	/// </summary>
	public enum WindowVisibility
	{
		Always,
		Layout,
		Never,
		/// <summary>Shown and activated (009's message window of the Borland IDE).</summary>
		Active,
	}
}
