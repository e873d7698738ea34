/*
 * Tests a completion item's display text against search text as a case-insensitive prefix, keeping
 * the longest prefix length seen across calls in m_MatchCount. Compare takes a CodeCompletion as x
 * and uses y.ToString() as the search text. The properties then report the outcome of the latest
 * call, and StrongMatch must be set before calling.
 */
#define PROFILE

using System;
using VelneNo.Editor;
using VelneNo.LanguageService;
using VelneNo.Syntax;
using System.Windows.Forms;

using JallaRel.XBars;
using JallaRel.XEditors;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.IntelliSense
{
  public class CompletionSearchComparer
  {
    public int MatchCount
    {
      get
      {
        return m_MatchCount;
      }
    }
    public bool FullMatch
    {
      get
      {
        return m_FullMatch;
      }
    }
    public bool MaxMatch
    {
      get
      {
        return m_MaxMatch;
      }
    }
    public bool StrongMatch
    {
      get
      {
        return m_StrongMatch;
      }
      set
      {
        m_StrongMatch = value;
      }
    }
    public bool IsNextMatch
    {
      get
      {
        return m_CurMatchCount == m_MatchCount && m_MatchCount > 0;
      }
    }
    public int Compare(object x, object y)
    {
      string displayText = (x as CodeCompletion).DisplayText;
      string searchText = y.ToString();
      long type = (x as CodeCompletion).Type;

      m_CurMatchCount = 0;
      m_MaxMatch = false;
      m_FullMatch = false;

      int result = 0;
      int minLength = displayText.Length < searchText.Length ? displayText.Length : searchText.Length;
      for(int i = 0; i < minLength; i++)
      {
        result = string.Compare(displayText, i, searchText, i, 1, true);
        if(result != 0)
          break;

        m_CurMatchCount ++;
        m_MaxMatch = m_CurMatchCount == searchText.Length;
        m_FullMatch = m_CurMatchCount == displayText.Length && m_MaxMatch;

        // Stops with 0 once all of the search text has matched, or, with StrongMatch, once the
        // count reaches the stored best.
        if(m_MaxMatch || m_StrongMatch && m_MatchCount == m_CurMatchCount)
        {
          m_MatchCount = m_CurMatchCount;
          break;
        }

        result = -1;
      }

      // A mismatch still returns 0 when it beats the stored best: with a best of 0, "SET" against
      // "sel" matches 2 characters, stores 2 and returns 0.
      if(result != 0 && m_MatchCount < m_CurMatchCount)
      {
        m_MatchCount = m_CurMatchCount;
        result = 0;
      }

      return result;
    }
    private int m_CurMatchCount;
    private int m_MatchCount;
    private bool m_FullMatch;
    private bool m_MaxMatch;
    private bool m_StrongMatch;
  }
}
