#region Using Directives
using System;

#endregion

namespace JallaRel.DbTools
{
	/// <summary>
	/// Tags the property as being Persistent (gets loaded and saved).
	/// </summary>
	public class PersistentAttribute : Attribute
	{
		/// <summary>
		/// A marker attribute with no data; its presence is the whole meaning.
		/// </summary>
		public PersistentAttribute()
		{
		}
	}
}
