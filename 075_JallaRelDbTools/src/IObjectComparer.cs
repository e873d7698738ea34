using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A comparer of database objects that handles only some object types; callers fall back to
	/// their own ordering for a type it cannot compare.
	/// </summary>
	public interface IObjectComparer : IComparer
	{
		bool CanCompare(Type objectType);
	}
}
