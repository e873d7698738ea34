namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// State of a node's object as a hierarchy refresh sees it. The values match CacheItemState,
	/// so a cache state can be cast to a node state and back.
	/// </summary>
	public enum NodeObjectState
	{
		/// <summary>Not known: the refresh compares the new object with the old one.</summary>
		Unknown,
		Current,
		New,
		Changed
	}
}
