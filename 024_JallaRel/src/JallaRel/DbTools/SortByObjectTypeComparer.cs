/*
 * Orders completion entries by a fixed rank for each type, then by name ignoring case.
 */
using JallaRel.DbTools.IntelliSense;
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class SortByObjectTypeComparer : IComparer
	{
		/// <summary>
		/// Known types get ranks 0 to 13; any other type ranks 14 plus its own value, so it follows
		/// all known types in raw type order. Example: 128 ranks 0, 4096 ranks 2, 1024 ranks 4 and
		/// 16384 ranks 16398.
		/// </summary>
		private static long RemapObjectType(CodeCompletion item)
		{
			long type = item.Type;
			if (type <= 8192L)
			{
				if (type <= 512L)
				{
					if (type == 128L)
					{
						return 0L;
					}
					if (type == 256L)
					{
						return 1L;
					}
					if (type == 512L)
					{
						return 11L;
					}
				}
				else
				{
					if (type == 1024L)
					{
						return 4L;
					}
					if (type == 2048L)
					{
						return 3L;
					}
					if (type == 4096L)
					{
						return 2L;
					}
					if (type == 8192L)
					{
						return 10L;
					}
				}
			}
			else
			{
				if (type <= 131072L)
				{
					if (type == 32768L)
					{
						return 13L;
					}
					if (type == 65536L)
					{
						return 6L;
					}
					if (type == 131072L)
					{
						return 7L;
					}
				}
				else
				{
					if (type == 262144L)
					{
						return 8L;
					}
					if (type == 524288L)
					{
						return 9L;
					}
					if (type == 2097152L)
					{
						return 5L;
					}
					if (type == 17592186044416L)
					{
						return 12L;
					}
				}
			}
			return 14L + item.Type;
		}

		int IComparer.Compare(object x, object y)
		{
			CodeCompletion left = (CodeCompletion)x;
			CodeCompletion right = (CodeCompletion)y;
			int result = 0;
			// If either side is null, the items compare as equal.
			if (left != null && right != null)
			{
				long difference = SortByObjectTypeComparer.RemapObjectType(left) - SortByObjectTypeComparer.RemapObjectType(right);
				// The rank difference is a long, so it is reduced to its sign rather than returned
				// as an int.
				if (difference > 0L)
				{
					result = 1;
				}
				else
				{
					if (difference == 0L)
					{
						return string.Compare(left.Name, right.Name, true);
					}
					if (difference < 0L)
					{
						result = -1;
					}
				}
			}
			return result;
		}
	}
}
