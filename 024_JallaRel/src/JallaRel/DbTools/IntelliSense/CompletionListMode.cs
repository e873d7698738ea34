namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// NoAuto sits between Enabled and Disabled; from the names, the list is available but not
	/// opened by itself.
	/// </summary>
	public enum CompletionListMode
	{
		Enabled = 0,
		NoAuto = 1,
		Disabled = 2,
	}

#if UPDATECACHE_024
	// Left out where the MySQL part builds this file: its DbCompletionProvider.cs holds the same delegate.
	/// <summary>
	/// Takes no arguments; whatever cache it refreshes comes from the object the delegate is bound
	/// to.
	/// </summary>
	public delegate void UpdateCacheDelegate();
#endif
}
