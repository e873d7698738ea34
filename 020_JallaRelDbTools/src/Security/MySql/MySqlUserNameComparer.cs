using System;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// Implementation of <see cref="IObjectComparer"/>
	/// </summary>
	public class MySqlUserNameComparer : IObjectComparer
	{
		/// <summary>
		/// Determines whether this instance can compare the specified object type.
		/// </summary>
		/// <param name="objectType">Type of the object.</param>
		/// <returns>
		/// <c>true</c> if this instance can compare the specified object type; otherwise, <c>false</c>.
		/// </returns>
		public bool CanCompare(Type objectType)
		{
			return objectType == typeof(MySqlUser);
		}

		/// <summary>
		/// Compares the specified x.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns></returns>
		public int Compare(object x, object y)
		{
			MySqlUser o1 = x as MySqlUser;
			MySqlUser o2 = y as MySqlUser;
			// Both arguments are expected to be MySqlUser; any other type gives null and the call
			// throws.
			return o1.CompareTo(o2);
		}
	}
}
