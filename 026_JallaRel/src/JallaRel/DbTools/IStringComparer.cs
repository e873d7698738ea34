/*
 * Comparer with a sort-mode flag, plus options set from a code-completion source and later reset.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal interface IStringComparer : IComparer
	{
		bool SortMode
		{
			get; set;
		}
		void SetCompareOptions(ICodeCompletion source);
		void ResetCompareOptions();
	}
}
