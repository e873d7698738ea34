using System;
using System.Collections;

namespace JallaRel.UniDirect
{
	/// <summary>Helpers of the universal provider's design-time code.</summary>
	internal static class UniUtils
	{
		/// <summary>A hashtable whose string keys match without regard to case when ignoreCase is set.</summary>
		public static Hashtable CreateHashtable(bool ignoreCase)
		{
			return ignoreCase ? new Hashtable(StringComparer.OrdinalIgnoreCase) : new Hashtable();
		}
	}
}
