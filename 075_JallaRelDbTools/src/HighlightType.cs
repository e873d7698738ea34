namespace JallaRel.DbTools
{
	#region HighlightType enum

	/// <summary>
	/// Defines various types of Highlights			
	/// </summary>
	public enum HighlightType
	{
		/// <summary>
		/// Current is 0, so it is the default for an uninitialized field.
		/// </summary>
		Current,	// Current execution point highlight
		Error,		// Error execution point highlight
		CallStack	// One of the call stack execution point highlights
	}
	#endregion
}
