using System;

namespace JallaRel.DbTools
{
	#region CacheItemState Enum

	/// <summary>
	/// Defines the state of a cached item.
	/// </summary>
	public enum CacheItemState
	{
		/// <summary>
		/// Unknown is 0, so it is the default for an uninitialized field.
		/// </summary>
		Unknown,
		Current,
		New,
		Changed,
		/// <summary>Same as Unknown: no state kept (the item is gone).</summary>
		None = Unknown,
		/// <summary>Same as Current.</summary>
		Unchanged = Current,
		/// <summary>Names the MySQL model (020) gives the same states: loaded, described, out of date.</summary>
		Loaded = Current,
		Cached = Current,
		Described = Current,
		Complete = Current,
		OutOfDate = Changed,
		/// <summary>Names the Oracle model (021) gives them: described, or refreshed from a list and to be described again.</summary>
		Lazyload = Current,
		Filled = Current,
		ValidWithChildren = Current,
		Describing = Current,
		NotInCollection = Changed,
		NoneOrModified = Changed,
		Update = Changed,
		/// <summary>The MySQL provider's (023) name: listed by the server, to be described.</summary>
		Checked = Changed
	}
	#endregion
}
