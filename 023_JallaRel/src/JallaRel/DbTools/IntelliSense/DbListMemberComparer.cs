/*
 * Orders CodeCompletion items by display text, then parent, then type, and returns 0 when either
 * item is not a CodeCompletion. Two flags decide whether the text comparisons ignore case.
 */
using System;

using System.Collections.Generic;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
  internal sealed class DbListMemberComparer : IStringComparer
  {
    private bool m_Sorted = true;
    private bool m_SortParent = true;
    #region IComparer Members
    public int Compare(object x, object y)
    {
      CodeCompletion xItem = x as CodeCompletion;
      CodeCompletion yItem = y as CodeCompletion;
      int res = 0;
      if(xItem != null && yItem != null)
      {
        res = string.Compare(xItem.DisplayText, yItem.DisplayText, m_Sorted);
        if(res == 0)
        {
          res = string.Compare(xItem.Parent, yItem.Parent, m_SortParent);
        }
        if(res == 0)
        {
          long delta = xItem.Type - yItem.Type;
          if(delta > 0)
            res = 1;
          else if(delta == 0)
            res = 0;
          else if(delta < 0)
            res = -1;
        }
      }
      return res;
    }
    /// <summary>
    /// Inverted view of m_Sorted: true means the display text comparison is case-sensitive.
    /// </summary>
    public bool SortMode
    {
      get
      {
        return !m_Sorted;
      }
      set
      {
        m_Sorted = !value;
      }
    }
    /// <summary>
    /// Makes the name or parent comparison case-sensitive when that part of the source starts with
    /// the identifier quote, so quoted names keep exact case. ResetCompareOptions restores ignoring
    /// case.
    /// </summary>
    public void SetCompareOptions(ICodeCompletion source)
    {
      CodeCompletion xItem = source as CodeCompletion;
      m_SortParent = string.IsNullOrEmpty(xItem.Parent) || xItem.Parent[0] != SqlSyntaxScheme.Instance.IdentifierQuote;
      m_Sorted = xItem.Name == string.Empty || xItem.Name[0] != SqlSyntaxScheme.Instance.IdentifierQuote;
    }
    public void ResetCompareOptions()
    {
      m_SortParent = true;
      m_Sorted = true;
    }
    #endregion
  }
}
