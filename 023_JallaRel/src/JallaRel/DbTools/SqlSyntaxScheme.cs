/*
 * Holds one shared SQL syntax description, read from the embedded "Sql.xml" resource when the type
 * is first used. From it, a 128-entry character table is built in which each ASCII character
 * carries bit flags: the low byte holds a delimiter tag, and higher bits mark identifier-start,
 * identifier-rest, extra identifier, quote and delimiter characters. The static helpers classify
 * characters and tokens with that table and fall back to Char methods above ASCII. They also split
 * qualified names on the member-access character while respecting quoted parts. Load must finish
 * before the table is built, because the table uses the loaded quote and allowed-character
 * settings.
 */
#region Using directives

using System;
using System.Collections;
using VelneNo.Syntax;
using System.Xml;
using System.Drawing;
using System.IO;

#endregion

namespace JallaRel.DbTools
{
  public class SqlSyntaxScheme
  {
    private static SqlSyntaxScheme instance = null;
    /// <summary>
    /// Indexed by character code 0 to 127; characters from 128 up are never looked up here.
    /// </summary>
    private static ushort[] charMap;

    private const ushort idFirstMask = 0x100;
    private const ushort idRestMask = 0x200;
    private const ushort idRestExtraMask = 0x400;
    private const ushort idQuoteMask = 0x800;
    private const ushort delimMask = 0x1000;
    /// <summary>
    /// 0x100 | 0x800 = 0x900: a first identifier character is either a letter-class character or
    /// the identifier quote.
    /// </summary>
    private const ushort idFirstRest1Mask = (ushort) (idFirstMask | 0x800);
    /// <summary>
    /// 0x200 | 0x700 = 0x700, which covers the 0x100, 0x200 and 0x400 bits: a later identifier
    /// character may be a letter, a digit or an extra allowed character.
    /// </summary>
    private const ushort idRest2Mask = (ushort) (idRestMask | 0x700);

    private string name;
    private SortedList tokenStyles;
    private string[] lineComments;
    private string lineSeparator;
    private string blockCommentStart;
    private string blockCommentEnd;
    private string programLabelStart;
    private string programLabelEnd;
    private string idAllows;
    private string idAllowsFirst;
    private string regionStart;
    private string regionEnd;
    private string stringQuotes;
    private char stringEscape;
    private char identifierQuote;
    private char parameterStart;
    private int statementDelimiter;
    private int programDelimiter;
    private int remoteDbPrefix;

    static SqlSyntaxScheme()
    {
      instance = new SqlSyntaxScheme();
      // Must run before the map is filled below, which reads identifierQuote, idAllows and
      // idAllowsFirst from the loaded instance.
      instance.Load();
    
      charMap = new ushort[128];

      //identifier character map
      for(ushort ch = 'A'; ch <= 'Z'; ch++)
        charMap[ch] = idFirstMask;

      for(ushort ch = 'a'; ch <= 'z'; ch++)
        charMap[ch] = idFirstMask;

      for(ushort ch = '0'; ch <= '9'; ch++)
        charMap[ch] = idRestMask;

      // Each delimiter key and the configured quote and allowed characters must be below 128, or
      // indexing charMap throws.
      foreach ( char ch in SqlKeywords.Delimiters.Keys ) 
      { 
        ushort chi = (ushort) ch;
        // in order to differentiate from idFirstMask & idRestMask
        int tag = (int)SqlKeywords.Delimiters[ch];
        // Only the low byte of the tag is kept, and GetDelimiterInfo reads it back with & 0xFF;
        // for example, tag 20 gives 0x1014 once delimMask is added.
        charMap[chi] |= (byte) tag;
        charMap[chi] |= delimMask;
      }

      // If the resource has no Identifier element, identifierQuote stays '\0' and idAllows stays
      // null, so the following loop would throw.
      charMap[(int)instance.identifierQuote] |= idQuoteMask;

      for(int i = 0; i < instance.idAllows.Length; i++)
        charMap[(int)instance.idAllows[i]] |= idRestExtraMask;

      for(int i = 0; i < instance.idAllowsFirst.Length; i++)
        charMap[(int)instance.idAllowsFirst[i]] |= idFirstMask;
    }

    public static SqlSyntaxScheme Instance
    {
      get { return instance; }
    }
    
    #region Static methods

    public static bool IsIdentifier(int token) 
    {
      return IsIdentifier(token, false);
    }

    /// <summary>
    /// Token 1 is the value GetKeywordInfo returns for words not in the keyword table, that is, a
    /// plain identifier; with includeKeywords, non-reserved keywords count as identifiers too.
    /// </summary>
    public static bool IsIdentifier(int token, bool includeKeywords)
    {
      bool isReserved = SqlKeywords.IsReserved(token);

      return 
        (token == 1) ||
        ( includeKeywords && 
            SqlKeywords.IsKeyword(token) && !isReserved);
    }

    public static bool IsIdentifierChar(char ch, bool first)
    {
      ushort chi = ch;
      if (first)
        if (chi < 128)
          return ((charMap[chi] & idFirstRest1Mask) != 0);
        else
          return (Char.IsLetter(ch));
      else
        if (chi < 128)
          return ((charMap[chi] & idRest2Mask) != 0);
        else
          return (Char.IsLetterOrDigit(ch));
    }

    public static bool IsLetter(char ch)
    {
      ushort chi = ch;
      if (chi < 128)
        return ((charMap[chi] & idFirstMask) != 0);
      else
        return (Char.IsLetter(ch));
    }


    /// <summary>
    /// 11 is also the fallback tag that GetDelimiterInfo returns for characters without a delimiter
    /// tag.
    /// </summary>
    public static bool IsDelimiter(int token) 
    {
      switch ( token ) 
      {
        case 11: 
        case 14: return true;
      }

      if ( SqlKeywords.IsDelimiter ( token ) ) 
        return true;

      return false;
    }

    public static bool IsDelimiter(char ch) 
    {
      ushort chi = ch;
      return (chi < 128) && ( (charMap[chi] & delimMask) != 0 );
    }

    /// <summary>
    /// The first part is returned only when there are at least two parts: "dbo.T" gives "dbo",
    /// "a.b.c" gives "a", and "T" gives an empty string.
    /// </summary>
    public static string GetSchema(string fullName)
    {
      object[] nameParts = GetNameParts(fullName);
      if(nameParts != null && nameParts.Length > 1)
        return nameParts[0].ToString();
      else
        return string.Empty;
    }

    /// <summary>
    /// For a null or empty name, the argument itself is returned; otherwise the last part is
    /// returned, so "a.b.c" gives "c".
    /// </summary>
    public static string GetName(string fullName)
    {
      object[] nameParts = GetNameParts(fullName);
      if(nameParts != null && nameParts.Length > 0)
        return nameParts[nameParts.Length - 1].ToString();
      else
        return fullName;
    }

    #endregion

    #region Public properties

    #region Basic Properties
    public string Name
    {
      get { return name; }
    }

    public string[] LineComments
    {
      get { return lineComments; }
    }

    public string LineSeparator
    {
      get { return lineSeparator; }
    }

    public string BlockCommentStart
    {
      get { return blockCommentStart; }
    }

    public string BlockCommentEnd
    {
      get { return blockCommentEnd; }
    }

    public string StringQuotes
    {
      get { return stringQuotes; }
    }

    public char StringEscape
    {
      get { return stringEscape; }
    }

    public char IdentifierQuote
    {
      get { return identifierQuote; }
    }

    public char ParameterStart
    {
      get { return parameterStart; }
    }

    public char MemberAccess
    {
      get { return memberAccess; }
    }

    public string ProgramLabelStart
    {
      get { return programLabelStart; }
    }

    public string ProgramLabelEnd
    {
      get { return programLabelEnd; }
    }

    public string IdentifierAllows
    {
      get { return idAllows; }
    }

    public string RegionStart
    {
      get { return regionStart; }
    }

    public string RegionEnd
    {
      get { return regionEnd; }
    }

    public int StatementDelimiter
    {
      get { return statementDelimiter; }
    }

    public int ProgramDelimiter
    {
      get { return programDelimiter; }
    }

    public int RemoteDbPrefix
    {
      get { return remoteDbPrefix; }
    }

    public SortedList TokenStyles
    {
      get { return tokenStyles; }
    }
    #endregion


    private ArrayList nestedStatements = new ArrayList();

    /// <summary>
    /// Binary search relies on the list having been sorted with the same comparer at the end of
    /// Load; null means no nested statement matches.
    /// </summary>
    public NestedStatement GetNestedStatement(object node)
    {
      int i = nestedStatements.BinarySearch(node, 
        NestedStatement.Comparer);
      if(i < 0)
        return null;

      return (NestedStatement)nestedStatements[i];
    }

    // standard object name resolution
    private char memberAccess = '.';

    /// <summary>
    /// Lookup is by the upper-cased word, so matching is case-insensitive; a null keyword throws.
    /// </summary>
    public int GetKeywordInfo(string keyword)
    {
      object tag = SqlKeywords.Keywords[keyword.ToUpperInvariant()];

      if ( tag == null ) 
        return 1;
      else
        return (int)tag; 
    }

    /// <summary>
    /// Characters at or above 128, and ASCII characters with no delimiter tag, both map to 11.
    /// </summary>
    public int GetDelimiterInfo(char delimiter)
    {
      int tag = 0;

      ushort del = delimiter;
      if ( del < 128 ) 
        tag = charMap[del] & 0xFF;

      if ( tag == 0 ) 
        tag = 11;

      return tag; 
    }
    #endregion

		#region Auto Outline
    int[] excludedOutlines;

    /// <summary>
    /// With no Outline exclusions loaded, every token may be outlined; the binary search relies on
    /// GetTokens having sorted the array.
    /// </summary>
    public bool AllowOutline(int token)
    {
      if(excludedOutlines == null)
        return true;

      return Array.BinarySearch(excludedOutlines, token) < 0;
    }
		#endregion
		#region Private Methods

    // Split name to elements
    private static object[] GetNameParts(string name)
    {
      if(name == null || name == string.Empty)
        return null;

      ArrayList elements = new ArrayList();
      bool inQuotedID = false;
      int len = 0;
      int head = 0;
      
      foreach(char c in name)
      {
        len++;
        bool isTail = len == name.Length;

        // The tail test comes first, so the last character always ends a part and is included in
        // it. For "dbo.T", the '.' at len 4 adds Substring(0, 3) = "dbo", and 'T' at len 5 adds
        // Substring(4, 1) = "T"; a trailing separator stays in the final part, so "a." yields
        // "a.".
        if(isTail || !inQuotedID && c == Instance.MemberAccess)
        {
          elements.Add(name.Substring(head, isTail ? len - head : len - head - 1));
          head = len;
        }
        else if(c == Instance.IdentifierQuote)
        {
          // Member-access characters between identifier quotes do not split; the quote characters
          // themselves remain in the returned part.
          inQuotedID = !inQuotedID;
        }
      }

      return elements.ToArray();
    }

    //construct /////////////////////////////////////////////////////////

    private SqlSyntaxScheme()
    {

    }
    #endregion
    

    public void Load()
    {
      // The resource is looked up in the assembly that defines SqlSyntaxParser.
      Stream syntaxFileStream0 = 
        typeof(SqlSyntaxParser).Assembly.GetManifestResourceStream(
        "Sql.xml");

      XmlTextReader syntaxReader = new XmlTextReader(syntaxFileStream0);
      syntaxReader.MoveToContent();

      name = syntaxReader.GetAttribute("name");
      lineSeparator = syntaxReader.GetAttribute("crlf");

      while (syntaxReader.Read()) 
      {
        if (syntaxReader.NodeType == XmlNodeType.Element) 
        {
          // Elements at any depth are matched by local name, not only direct children of the root.
          if (syntaxReader.LocalName == "Styles")
            LoadTokenStyles(syntaxReader);
          else if (syntaxReader.LocalName == "TokenSigns") 
            LoadTokenSigns(syntaxReader);
          else if (syntaxReader.LocalName == "Statement") 
            nestedStatements.Add(new NestedStatement(syntaxReader));
          else if(syntaxReader.LocalName == "Outline")
          {
            // Reading stops here, so any element placed after Outline in the resource is ignored.
            LoadOutlineExclusions(syntaxReader);
            //Because Outline is the last element
            break;
          }
        }
      }

      syntaxReader.Close();
      
      // Sorting makes GetNestedStatement's binary search valid.
      nestedStatements.Sort(NestedStatement.Comparer);
    }

    private void LoadTokenStyles(XmlTextReader reader) 
    {
      tokenStyles = new SortedList();

      reader.MoveToContent();

      while (reader.Read()) 
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
            reader.LocalName == "Styles") //Exit when end element is encountered
          break;

        if (reader.NodeType == XmlNodeType.Element &&
          reader.LocalName == "Style")
          LoadTokenStyle(reader);
      }
    }

    private void LoadTokenStyle(XmlTextReader reader) 
    {
      int tokenInfo = -1;
      string name = String.Empty;
      Color color = Color.Empty;
      bool plain = false;

      // When a style has more than one name attribute, tokenInfo comes from the last one and the
      // display name from the first.
      while (reader.MoveToNextAttribute()) 
      {
        string aname = reader.LocalName;
        string avalue = reader.Value;

        if (aname == "name") 
        {
          tokenInfo = TokenInfo.Parse(avalue);
          if (name == String.Empty) 
            name = avalue;
        }
        else if (aname == "color")
          color = Color.FromName(avalue);
        else if (aname == "plain")
          plain = true;
        
      }

      // Styles without a color attribute are dropped; a later style with the same token info
      // replaces an earlier one in the list.
      if ( !color.IsEmpty ) 
      {
        ILexStyle style = new LexStyle();
        style.Name = name;
        style.ForeColor = color;
        style.PlainText = plain;
        
        tokenStyles[tokenInfo] = style;
      }
    }

    private void LoadTokenSigns(XmlTextReader reader) 
    {
      ArrayList commentStarts = new ArrayList();
      object tag;

      reader.MoveToContent();

      while (reader.Read()) 
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.LocalName == "TokenSigns") //Exit when end element is encountered
          break;
        
        if (reader.NodeType == XmlNodeType.Element) 
        {
          if (reader.LocalName == "LineComment" ) 
          {
            // Every LineComment element adds one start marker; if there are none, lineComments
            // stays null.
            commentStarts.Add(reader.GetAttribute("start"));
          }
          else if (reader.LocalName == "BlockComment" ) 
          {
            blockCommentStart = reader.GetAttribute("start");
            blockCommentEnd = reader.GetAttribute("end");
          }
          else if (reader.LocalName == "Identifier" ) 
          {
            // The quote attribute must be present and non-empty, or indexing its first character
            // throws.
            identifierQuote = reader.GetAttribute("quote")[0];
            idAllows = reader.GetAttribute("allows");
            idAllowsFirst = reader.GetAttribute("allowsFirst"); 
          }
          else if (reader.LocalName == "StringQuote" ) 
          {
            stringQuotes = reader.GetAttribute("value");
            tag = reader.GetAttribute("escape");
            // The escape attribute is optional; without it stringEscape stays '\0'.
            if ( tag != null ) 
              stringEscape = tag.ToString()[0];
          }
          else if (reader.LocalName == "ParameterStart" ) 
          {
            parameterStart = reader.GetAttribute("value")[0];
          }
          else if (reader.LocalName == "StatementDelimiter" ) 
          {
            string value = reader.GetAttribute("value");
            // Only the first character of the value is mapped through the delimiter table; an
            // unknown character leaves the field at 0. The same applies to ProgramDelimiter and
            // RemoteDbPrefix.
            tag = SqlKeywords.Delimiters[value[0]];
            if ( tag != null ) 
              statementDelimiter = (int)tag;
          }
          else if (reader.LocalName == "ProgramDelimiter" ) 
          {
            string value = reader.GetAttribute("value");
            tag = SqlKeywords.Delimiters[value[0]];
            if ( tag != null ) 
              programDelimiter = (int)tag;
          }
          else if (reader.LocalName == "RemoteDbPrefix" ) 
          {
            string value = reader.GetAttribute("value");
            tag = SqlKeywords.Delimiters[value[0]];
            if ( tag != null ) 
              remoteDbPrefix = (int)tag;
          }
          else if (reader.LocalName == "ProgramLabel" ) 
          {
            programLabelStart = reader.GetAttribute("start");
            programLabelEnd = reader.GetAttribute("end");
          }
          else if (reader.LocalName == "Region" ) 
          {
            regionStart = reader.GetAttribute("start");
            regionEnd = reader.GetAttribute("end");
          }
        }
      }

      // The markers keep their document order in the array.
      if (commentStarts.Count > 0) 
      {
        lineComments = new string[commentStarts.Count];
        commentStarts.CopyTo(lineComments);
      }
    }

    private void LoadOutlineExclusions(XmlTextReader reader)
    {
      reader.MoveToContent();

      while (reader.Read()) 
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.LocalName == "Outline") 
          return;
        if(reader.NodeType == XmlNodeType.Element && 
          reader.LocalName == "Exclude")
        {
          // Moves to the element's text node, whose value is a comma-separated keyword list; a
          // later Exclude element replaces the array.
          reader.Read();
          excludedOutlines = GetTokens(reader.Value);
        }
      }
    }

    private int[] GetTokens(string keywords) 
    {
      int[] output;
      string[] keys;
      keys = keywords.Split(new Char[]{','});
      output = new int[keys.Length];
      // Words are trimmed but not upper-cased, so each must match a keyword table key exactly; a
      // missing word yields null and the int cast throws.
      for (int e = 0; e < keys.Length; e++) 
        output[e] = (int)SqlKeywords.Keywords[keys[e].Trim()];
      // Sorted so that AllowOutline can binary-search the array.
      Array.Sort(output);
      return output;
    }
  }
}
