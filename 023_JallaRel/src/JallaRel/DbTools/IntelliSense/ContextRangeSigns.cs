/*
 * Builds and queries sorted lists of token sequences ("signs"). Add turns slash-separated sign
 * text and comma-separated group names into int[] sequences of ids from GetTokenId, collects
 * keyword completions, and sorts with SignComparer. CheckSign is then called once per token,
 * carrying the matched sign and position in its ref arguments until a whole sequence is seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using VelneNo.Syntax;

using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools.IntelliSense
{
  public class ParamInfo
  {
    public string Method;
    public int ParamIndex;
    public int Brackets;

    public System.Drawing.Point Start;
    public System.Drawing.Point End = new System.Drawing.Point(-1, -1);

    public System.Drawing.Point Display;
    public ICodeCompletionCollection Methods;

    public ParamInfo(string method, int paramIndex, int brackets, System.Drawing.Point start, System.Drawing.Point display)
    {
      Method = method;
      ParamIndex = paramIndex;
      Brackets = brackets;
      Start = start;
      Display = display;
    }
  }
  public class CompletionListSource
  {
    public const int Repository = 0;
    public const int Statement = 1;
    public const int Completion = 2;
  }
  internal class ContextRangeSigns : ArrayList
  {
    private const int IdentifierToken = 1;
    /// <summary>
    /// Covers the low 16 bits of a token id. An id whose low bits are all zero, such as
    /// BuiltInTypeToken, acts as a class token in SignComparer.
    /// </summary>
    private const int TokenIdMask = 0xFFFF;
    private const long KeywordCompletionType = 64;
    private const int BuiltInTypeToken = 0x20000;

    /// <summary>
    /// Add's sort and CheckSign's binary search must share this one ordering.
    /// </summary>
    private static IComparer s_comparer = new SignComparer();

    #region class SignComparer
    class SignComparer : IComparer
    {
      #region IComparer Members
      /// <summary>
      /// x is always cast to int[], while y may be an int[] or a boxed int key. Two identifiers
      /// compare equal, and a class token x equals any y containing its bits: 0x20005 &amp; 0x20000
      /// = 0x20000 gives 0. Otherwise ids order by their difference.
      /// </summary>
      public int Compare(object x, object y)
      {
        int tokenX = (x as int[])[0];
        int tokenY = (y is int[]) ? (y as int[])[0] : (int)y;
        if((tokenX == IdentifierToken && tokenY == IdentifierToken)
          || ((tokenX & TokenIdMask) == 0 && (tokenY & tokenX) == tokenX))
          return 0;

        return tokenX - tokenY;
      }
      #endregion
    }
    #endregion

    /// <summary>
    /// Token that is used first in tokens set.
    /// </summary>
    private int m_FirstToken;

    private DbListMemberCollection m_Keywords;

    public int FirstToken
    {
      get
      {
        return m_FirstToken;
      }
    }
    public DbListMemberCollection Keywords
    {
      get
      {
        return m_Keywords;
      }
    }

    private bool m_useParentSigns;
    private bool m_useParentKeywords;
    private bool m_isStart;

    public bool UseParentKeywords
    {
      get
      {
        return m_useParentKeywords;
      }
    }
    public bool UseParentSigns
    {
      get
      {
        return m_useParentSigns;
      }
      set
      {
        m_useParentSigns = value;
      }
    }
    public ContextRangeSigns(bool start)
    {
      m_isStart = start;
    }
    /// <summary>
    /// Maps "Identifier" to 1, a single delimiter character to its delimiter id, and any other text
    /// to its keyword id; the catch rethrows unchanged.
    /// </summary>
    public static int GetTokenId(string token)
    {
      try
      {
        if(token == "Identifier")
          return IdentifierToken;

        if(token.Length == 1 && SqlKeywords.Delimiters.Contains(token[0]))
          return (int)SqlKeywords.Delimiters[token[0]];

        return (int)SqlKeywords.Keywords[token];
      }
      catch(NullReferenceException)
      {
        throw;
      }
    }
    /// <summary>
    /// Each '/'-separated alternative becomes one int[] sign. For a non-start list whose tokens are
    /// all keywords, the sign text is also stored as a keyword completion. Groups either set the
    /// parent flags or load completions. Each completion's first name word becomes a one-token
    /// sign, except for BuiltInTypes, which adds the single class token. The list is re-sorted on
    /// every call.
    /// </summary>
    public void Add(string signs, string groups)
    {
      string[] tokenIds;
      int[] tokens;
      bool collectKeywords;
      int ind;
      int tokenId;
      if(signs != null)
      {
        foreach(string s in signs.Split('/'))
        {
          tokenIds = splitTokenSequence(s);
          tokens = new int[tokenIds.Length];

          collectKeywords = !m_isStart;
          for(ind = 0; ind < tokens.Length; ind ++)
          {
            tokenId = GetTokenId(tokenIds[ind]);
            tokens[ind] = tokenId;
            collectKeywords = collectKeywords && SqlKeywords.IsKeyword(tokenId);
          }
          Add(tokens);

          if(collectKeywords)
          {
            if(m_Keywords == null)
              m_Keywords = new DbListMemberCollection(false, false);
            m_Keywords.Add(new CodeCompletion(null, s.TrimStart('[').TrimEnd(']'), KeywordCompletionType, null));
          }
        }
      }

      if(groups != null)
      {
        foreach(string iter in groups.Split(','))
        {
          DbListMemberCollection completions = null;

          if(iter == "ParentSigns")
            m_useParentSigns = true;
          else if(iter == "ParentKeywords")
            m_useParentKeywords = true;
          else
            completions = CompletionContext.GetCodeCompletions(iter);

          if(completions != null)
          {
            if(m_Keywords == null)
              m_Keywords = new DbListMemberCollection(false, false);
            m_Keywords.AddRange(completions);

            if(iter == "BuiltInTypes")
              Add(new int[] { BuiltInTypeToken });
            else
            {
              foreach(CodeCompletion item in completions)
              {
                Add(new int[] { GetTokenId(item.Name.Split(' ')[0]) });
              }
            }
          }
        }
      }
      Sort(s_comparer);
      if(Count > 0)
        m_FirstToken = (this[0] as int[])[0];
    }
    private string[] splitTokenSequence(string col)
    {
      // Bracketed or start text keeps every space-separated token, otherwise only the first word,
      // so "ORDER BY" yields ["ORDER"] while "[ORDER BY]" yields ["ORDER", "BY"].
      bool quoted = col.StartsWith("[") && col.EndsWith("]");
      if(quoted)
        col = col.TrimStart('[').TrimEnd(']');

      if(m_isStart || quoted)
        return col.Split(' ');
      else
        return (new string[] { col.Split(" ".ToCharArray(), 2)[0] });
    }
    /// <summary>
    /// Runs one fresh step and returns the sign whose first token matches, complete or not, or
    /// null.
    /// </summary>
    public int[] CheckSign(int token)
    {
      int sign = -1;
      int start = 0;
      CheckSign(token, ref sign, ref start);
      if(sign > -1)
        return this[sign] as int[];
      return null;
    }
    /// <summary>
    /// Pass sign = -1 to start. Each later call checks the next token of the same sign by exact
    /// equality and returns true on its last token. For [ORDER, BY], ORDER moves start to 1, then
    /// BY matches index 1 and returns true. Any mismatch resets sign to -1.
    /// </summary>
    public bool CheckSign(int token, ref int sign, ref int start)
    {
      if(Count == 0)
        return false;

      if(sign < 0)
      {
        start = 0;
        sign = BinarySearch(token, s_comparer);
        // With no match, an identifier-like token falls back to sign 0 when the first sorted sign
        // starts with an identifier.
        if(sign < 0 && m_FirstToken == IdentifierToken 
          && SqlSyntaxScheme.IsIdentifier(token, true))
          sign = 0;
      }
      else
      {
        if((this[sign] as int[])[start] != token)
          sign = -1;
      }

      if(sign >= 0)
      {
        if((this[sign] as int[]).Length == start + 1) // End flow
          return true;
        else
          start ++;
      }
      return false;
    }

    #region member: Clone
    public override object Clone()
    {
      ContextRangeSigns list;

      // The constructor flag is overwritten below, and the int[] signs are added by reference in
      // their already sorted order.
      list = new ContextRangeSigns(m_Keywords == null);
      list.m_FirstToken = m_FirstToken;
      list.m_useParentSigns = m_useParentSigns;
      list.m_useParentKeywords = m_useParentKeywords;
      list.m_isStart = m_isStart;

      foreach(int[] item in this)
      {
        list.Add(item);
      }
      if(m_Keywords != null)
      {
        list.m_Keywords = new DbListMemberCollection(false, false);
        list.m_Keywords.AddRange(m_Keywords);
      }

      return list;
    }
    #endregion
  }
}
