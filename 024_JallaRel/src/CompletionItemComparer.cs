/*
 * Orders completion items by display text, then parent, then type, with case sensitivity set per
 * source item. SetCompareOptions makes names or parents that begin with the identifier quote
 * compare case-sensitively, and ResetCompareOptions restores case-insensitive defaults. If either
 * argument is not a CompletionItem, the two compare equal.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal sealed class CompletionItemComparer : IStringComparer
{
	private bool ignoreCase = true;
	private bool ignoreParentCase = true;
	public int Compare(object x, object y)
	{
		CompletionItem first = x as CompletionItem;
		CompletionItem second = y as CompletionItem;
		int result = 0;
		if (first != null && second != null)
		{
			result = string.Compare(first.DisplayText, second.DisplayText, this.ignoreCase);
			if (result == 0)
			{
				result = string.Compare(first.Parent, second.Parent, this.ignoreParentCase);
			}
			if (result == 0)
			{
				// The sign of the difference is mapped to -1, 0 or 1; for example, types 3 and 5
				// give -2, so the result is -1.
				long num = first.Type - second.Type;
				if (num > 0L)
				{
					result = 1;
				}
				else
				{
					if (num == 0L)
					{
						result = 0;
					}
					else
					{
						if (num < 0L)
						{
							result = -1;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// True means display text compares case-sensitively; parent case is left unchanged.
	/// </summary>
	public bool SortMode
	{
		get
		{
			return !this.ignoreCase;
		}
		set
		{
			this.ignoreCase = !value;
		}
	}
	public void SetCompareOptions(ICodeCompletion source)
	{
		CompletionItem item = source as CompletionItem;
		// Expects source to be a CompletionItem; an empty parent keeps the case-insensitive
		// comparison.
		this.ignoreParentCase = (string.IsNullOrEmpty(item.Parent) || item.Parent[0] != SqlSyntaxScheme.Instance.IdentifierQuote);
		this.ignoreCase = (item.Name == string.Empty || item.Name[0] != SqlSyntaxScheme.Instance.IdentifierQuote);
	}
	public void ResetCompareOptions()
	{
		this.ignoreParentCase = true;
		this.ignoreCase = true;
	}
}
