namespace JallaRel.DbTools
{
	#region DataViewDisplayMode Enumeration

	/// <summary>
	/// Defines the output mode of data view pane
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// GridView is 0, so it is the default for an uninitialized field.
		/// </summary>
		GridView,
		TextView
	}
	#endregion
}
