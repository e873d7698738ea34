/*
 * Loads SQL dialect settings from the embedded Sql.xml resource into a single shared instance, and
 * classifies characters and token codes for a tokenizer. The static constructor creates that
 * instance and calls Load first, because the 128-entry ASCII table it then fills depends on the
 * loaded identifier quote and allowed-character lists. Each table entry keeps property flags in
 * its high byte and a delimiter's token code in its low byte. Character tests read the flags,
 * while GetDelimiterInfo reads the code. Static helpers split dotted object names into schema and
 * name, and the instance answers keyword, nested statement, style and outline queries.
 */
namespace JallaRel.DbTools
{
	/// <summary>
	/// Sql.xml file reader.
	/// </summary>
	public class SqlSyntaxScheme
	{
		#region Internal char properties

		/// <summary>
		/// c_class marks letters and also the characters listed in allowsFirst, so IsLetter accepts
		/// those extra start characters as well.
		/// </summary>
		private const ushort c_class = 0x0100;
		private const ushort c_digit = 0x0200;
		private const ushort c_allowed = 0x0400;
		private const ushort c_quote = 0x0800;
		private const ushort c_delimiter = 0x1000;

		/// <summary>
		/// A first character needs a letter-class or quote bit, so the identifier quote character
		/// itself may open an identifier. Later characters accept digits and the allows list
		/// instead, and do not accept the quote unless it is listed there.
		/// </summary>
		private const ushort c_identifierFirstChar = c_class | c_quote;
		private const ushort c_identifierChar = c_class | c_digit | c_allowed;

		private static SqlSyntaxScheme instance = null;
		/// <summary>
		/// Indexed by character code. Characters 128 and above are never looked up here; they fall
		/// back to char.IsLetter or char.IsLetterOrDigit.
		/// </summary>
		private static ushort[] syntaxTable = new ushort[128];

		#endregion Internal char properties

		#region Initialize table of char properties

		static SqlSyntaxScheme()
		{
			instance = new SqlSyntaxScheme();
			instance.Load();

			for (ushort chInfo = (ushort)'A'; chInfo <= 'Z'; chInfo++)
				syntaxTable[chInfo] = c_class;

			for (ushort chInfo = (ushort)'a'; chInfo <= 'z'; chInfo++)
				syntaxTable[chInfo] = c_class;

			for (ushort chInfo = (ushort)'0'; chInfo <= '9'; chInfo++)
				syntaxTable[chInfo] = c_digit;

			foreach (char del in SqlKeywords.Delimiters.Keys)
			{
				ushort chInfo = (ushort)del;

				object delTag = SqlKeywords.Delimiters[del];

				// The cast keeps only the low eight bits of the delimiter's token code, and
				// GetDelimiterInfo masks with 0xFF to read them back. ORing rather than assigning
				// keeps any class or digit bit already set for that character.
				syntaxTable[chInfo] |= (byte)((int)delTag);
				syntaxTable[chInfo] |= c_delimiter;
			}

			// Quote and allows marks are ORed in after the delimiter pass, so one character can be
			// both a delimiter and an identifier character.
			syntaxTable[instance.identifierQuote] |= c_quote;

			for (ushort chInfo = 0; chInfo < instance.identifierAllows.Length; chInfo++)
				syntaxTable[instance.identifierAllows[chInfo]] |= c_allowed;

			// Characters from allowsFirst receive the letter-class bit rather than a separate
			// flag. This lets them start an identifier and makes IsLetter return true for them.
			for (ushort chInfo = 0; chInfo < instance.identifierAllowsFirst.Length; chInfo++)
				syntaxTable[instance.identifierAllowsFirst[chInfo]] |= c_class;
		}

		#endregion Initialize table of char properties

		#region System attributes and methods

		public static SqlSyntaxScheme Instance
		{
			get { return instance; }
		}

		public static bool IsIdentifier(int token)
		{
			return IsIdentifier(token, false);
		}

		/// <summary>
		/// Token code 1 is the value GetKeywordInfo returns for words missing from the keyword
		/// table. With includeKeywords, a keyword that is not reserved also counts, so a
		/// non-reserved keyword may serve as a name.
		/// </summary>
		public static bool IsIdentifier(int token, bool includeKeywords)
		{
			bool isReserved = SqlKeywords.IsReserved(token);
			return (token == 1) ||
				(includeKeywords && SqlKeywords.IsKeyword(token) && !isReserved);
		}

		public static bool IsIdentifierChar(char ch, bool first)
		{
			ushort chInfo = (ushort)ch;

			if (first)
			{
				if (chInfo < 128)
					return (syntaxTable[chInfo] & c_identifierFirstChar) != 0;
				else
					return char.IsLetter(ch);
			}
			else
			{
				if (chInfo < 128)
					return (syntaxTable[chInfo] & c_identifierChar) != 0;
				else
					return char.IsLetterOrDigit(ch);
			}
		}

		public static bool IsLetter(char ch)
		{
			ushort chInfo = (ushort)ch;

			if (chInfo < 128)
				return (syntaxTable[chInfo] & c_class) != 0;
			else
				return char.IsLetter(ch);
		}

		/// <summary>
		/// Codes 11 and 14 count as delimiters here in addition to the codes SqlKeywords reports.
		/// Code 11 is also the value GetDelimiterInfo falls back to.
		/// </summary>
		public static bool IsDelimiter(int token)
		{
			switch (token)
			{
				case 11:
				case 14:
					return true;

				default:
					return SqlKeywords.IsDelimiter(token);
			}
		}

		/// <summary>
		/// Only ASCII characters that appear in SqlKeywords.Delimiters carry the delimiter bit, so
		/// any character at or above 128 returns false.
		/// </summary>
		public static bool IsDelimiter(char ch)
		{
			ushort chInfo = (ushort)ch;
			return (chInfo < 128) && ((syntaxTable[chInfo] & c_delimiter) != 0);
		}

		/// <summary>
		/// Returns the first component only when the name has at least two parts. For example,
		/// "dbo.tbl" gives "dbo", while "tbl" gives an empty string; null or empty input also gives
		/// an empty string.
		/// </summary>
		public static string GetSchema(string fullName)
		{
			object[] objs = _GetComponents(fullName);

			if ((objs != null) && (objs.Length > 1))
				return objs[0].ToString();
			else
				return string.Empty;
		}

		/// <summary>
		/// Returns the last component, so "srv.dbo.tbl" gives "tbl". For null or empty input, where
		/// no components exist, the input itself is returned.
		/// </summary>
		public static string GetName(string fullName)
		{
			object[] objs = _GetComponents(fullName);

			if ((objs != null) && (objs.Length > 0))
				return objs[objs.Length - 1].ToString();
			else
				return fullName;
		}

		#endregion System attributes and methods

		#region SQL syntax attributes

		private string langName;
		private string[] lineComments;
		private string lineSeparator;
		private string blockCommentStart;
		private string blockCommentEnd;
		private string stringQuotes;
		private char stringEscape;
		private char identifierQuote;
		private char parameterStart;
		/// <summary>
		/// Defaults to '.', and Load never assigns it, so name splitting uses a dot.
		/// </summary>
		private char memberAccess = '.';
		private string programLabelStart;
		private string programLabelEnd;
		private string identifierAllows;
        private string identifierAllowsFirst;
        private string regionStart;
        private string regionEnd;

		/// <summary>
		/// These three hold delimiter token codes looked up from the first character of the
		/// matching XML value. Each stays 0 when its element is missing or the character is not a
		/// known delimiter.
		/// </summary>
		private int statementDelimiter;
		private int programDelimiter;
		private int remoteDbPrefix;

		private System.Collections.SortedList tokenStyles;
        /// <summary>
        /// Kept sorted by NestedStatement.Comparer once Load finishes, which GetNestedStatement's
        /// binary search depends on.
        /// </summary>
        System.Collections.ArrayList nestedStatements = new System.Collections.ArrayList();

        public string Name { get { return langName; } }

        public string[] LineComments { get { return lineComments; } }
        public string LineSeparator { get { return lineSeparator; } }

        /// <summary>
        /// Block comment start delimiter.
        /// </summary>
		public string BlockCommentStart { get { return blockCommentStart; } }

        /// <summary>
        /// Block comment end delimiter.
        /// </summary>
		public string BlockCommentEnd { get { return blockCommentEnd; } }

        public string StringQuotes { get { return stringQuotes; } }
        public char StringEscape { get { return stringEscape; } }
        public char IdentifierQuote { get { return identifierQuote; } }
        public char ParameterStart { get { return parameterStart; } }

        /// <summary>
        /// Object/schema dividing char.
        /// </summary>
		public char MemberAccess { get { return memberAccess; } }

        /// <summary>
        /// Program label start char.
        /// </summary>
		public string ProgramLabelStart { get { return programLabelStart; } }

        /// <summary>
        /// Program label end char.
        /// </summary>
		public string ProgramLabelEnd { get { return programLabelEnd; } }

        /// <summary>
        /// Allows chars.
        /// </summary>
		public string IdentifierAllows { get { return identifierAllows; } }

        /// <summary>
        /// Region start marker.
        /// </summary>
        public string RegionStart { get { return regionStart; } }

        /// <summary>
        /// Region end marker.
        /// </summary>
        public string RegionEnd { get { return regionEnd; } }

        /// <summary>
        /// SQL statement delimiter token
        /// </summary>
        public int StatementDelimiter { get { return statementDelimiter; } }

        /// <summary>
        /// Program delimiter token
        /// </summary>
        public int ProgramDelimiter { get { return programDelimiter; } }

        /// <summary>
        /// Remote database prefix token
        /// </summary>
        public int RemoteDbPrefix { get { return remoteDbPrefix; } }

        /// <summary>
        /// Streams styles.
        /// </summary>
        /// <seealso cref="VelneNo.Syntax.ILexStyle"/>
        public System.Collections.SortedList TokenStyles { get { return tokenStyles; } }

        public NestedStatement GetNestedStatement(object node)
        {
            // BinarySearch returns a negative number when no entry matches, so only a non-negative
            // index yields a statement; any other result gives null.
            int index = nestedStatements.BinarySearch(node, NestedStatement.Comparer);
            if (index > -1)
                return nestedStatements[index] as NestedStatement;
            else
                return null;
        }

        public int GetKeywordInfo(string keyword)
        {
            // Lookup is made case-insensitive by upper-casing the word first. Words that are not
            // keywords get code 1, which IsIdentifier treats as an identifier.
            object res = SqlKeywords.Keywords[keyword.ToUpper()];

            if (res == null)
                return 1;
            else
                return (int)res;
        }

        public int GetDelimiterInfo(char delimiter)
        {
            int result = 0;
            ushort chInfo = (ushort)delimiter;

            // The low byte holds the delimiter token code written by the static constructor.
            // Non-ASCII characters and ASCII characters without a code both end up with the
            // fallback 11; for example, a letter whose entry is only the class flag 0x0100 masks
            // to 0.
            if (chInfo < 128)
                result = syntaxTable[chInfo] & 0xFF;

            if (result == 0)
                result = 11;
            return result;
        }

        #endregion SQL syntax attributes

        #region Loading

        private SqlSyntaxScheme()
        {
        }

        /// <summary>
        /// Splits at each MemberAccess character outside a pair of identifier quotes, keeping the
        /// quotes inside the parts. For "dbo.tbl", the dot at index 3 sets i to 4 and adds a
        /// substring of length 4-0-1=3, "dbo"; the final character then adds the remaining 7-4=3
        /// characters, "tbl". For "\"a.b\".c", the first quote turns delimited on, so the inner dot
        /// does not split, and the result is "\"a.b\"" and "c".
        /// </summary>
        private static object[] _GetComponents(string fullName)
        {
            if (fullName == null || fullName == string.Empty)
                return null;

            System.Collections.ArrayList list = new System.Collections.ArrayList();

            bool delimited = false;
            int i = 0;
            int start = 0;

            for (int n = 0; n < fullName.Length; ++n)
            {
                char ch = fullName[n];
                // i runs one ahead of n, so start = i points just past the separator, and the
                // final character always lands in the last part.
                bool last = (++i) == fullName.Length;

                if (last || (!delimited && ch == Instance.MemberAccess))
                {
                    list.Add(fullName.Substring(start, last ? i - start : i - start - 1));
                    start = i;
                }
                else if (ch == Instance.IdentifierQuote)
                    delimited = !delimited;
            }
            return list.ToArray();
        }

        public void Load()
        {
            // The resource is looked up by name in this class's own assembly. The root element's
            // name and crlf attributes are read before the loop walks its children.
            System.IO.Stream sqlStream = typeof(SqlSyntaxScheme).Assembly.GetManifestResourceStream("Sql.xml");
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(sqlStream);

            textReader.MoveToContent();

            langName = textReader.GetAttribute("name");
            lineSeparator = textReader.GetAttribute("crlf");

            // Sections are dispatched by element name. Reading stops right after the Outline
            // section, so elements placed after it in the file are never read.
            while (textReader.Read())
            {
                if (textReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (textReader.LocalName == "Styles")
                        ReadStreamStyles(textReader);
                    else if (textReader.LocalName == "TokenSigns")
                        ReadTokenSigns(textReader);
                    else if (textReader.LocalName == "Statement")
                        nestedStatements.Add(new NestedStatement(textReader));
                    else if (textReader.LocalName == "Outline")
                    {
                        ReadOutline(textReader);
                        break;
                    }
                }
            }

            textReader.Close();
            // Sorting after all Statement elements are read prepares the list for
            // GetNestedStatement's binary search.
            nestedStatements.Sort(NestedStatement.Comparer);
        }

        private void ReadStreamStyles(System.Xml.XmlTextReader reader)
        {
            // Each Styles section replaces the whole style list.
            tokenStyles = new System.Collections.SortedList();

            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement &&
                    reader.LocalName == "Styles")
                    break;

                if (reader.NodeType == System.Xml.XmlNodeType.Element &&
                    reader.LocalName == "Style")
                    ReadStreamStyle(reader);
            }
        }

        /// <summary>
        /// Only styles with a color are stored, keyed by the token code parsed from the name
        /// attribute; a style without a name is keyed -1. The plain attribute sets PlainText by its
        /// presence alone, whatever its value.
        /// </summary>
        private void ReadStreamStyle(System.Xml.XmlTextReader reader)
        {
            int tokenInfo = -1;
            string name = string.Empty;
            System.Drawing.Color foreColor = System.Drawing.Color.Empty;
            bool plainText = false;

            while (reader.MoveToNextAttribute())
            {
                string attrName = reader.LocalName;
                string attrVal = reader.Value;

                if (attrName == "name")
                {
                    tokenInfo = TokenInfo.Parse(attrVal);
                    if (name == string.Empty) name = attrVal;
                }
                else if (attrName == "color")
                {
                    foreColor = System.Drawing.Color.FromName(attrVal);
                }
                else if (attrName == "plain")
                    plainText = true;
            }

            if (!foreColor.IsEmpty)
            {
                VelneNo.Syntax.ILexStyle style = new VelneNo.Syntax.LexStyle();
                style.Name = name;
                style.ForeColor = foreColor;
                style.PlainText = plainText;

                tokenStyles[tokenInfo] = style;
            }
        }

        /// <summary>
        /// lineComments is assigned only when at least one LineComment element exists, and stays
        /// null otherwise.
        /// </summary>
        private void ReadTokenSigns(System.Xml.XmlTextReader reader)
        {
            System.Collections.ArrayList line_comments = new System.Collections.ArrayList();

            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement &&
                    reader.LocalName == "TokenSigns")
                    break;

                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.LocalName == "LineComment")
                        line_comments.Add(reader.GetAttribute("start"));
                    else if (reader.LocalName == "BlockComment")
                    {
                        blockCommentStart = reader.GetAttribute("start");
                        blockCommentEnd = reader.GetAttribute("end");
                    }
                    else if (reader.LocalName == "Identifier")
                    {
                        // Only the first character of the quote value is kept, as with the escape
                        // and parameter values below.
                        identifierQuote = reader.GetAttribute("quote")[0];
                        identifierAllows = reader.GetAttribute("allows");
                        identifierAllowsFirst = reader.GetAttribute("allowsFirst");
                    }
                    else if (reader.LocalName == "StringQuote")
                    {
                        stringQuotes = reader.GetAttribute("value");
                        object escape = reader.GetAttribute("escape");
                        if (escape != null)
                            stringEscape = escape.ToString()[0];
                    }
                    else if (reader.LocalName == "ParameterStart")
                        parameterStart = reader.GetAttribute("value")[0];
                    else if (reader.LocalName == "StatementDelimiter")
                    {
                        string value = reader.GetAttribute("value");
                        // The first character of the value selects the delimiter token code. A
                        // character not found in Delimiters leaves the previous value in place.
                        object delimiter = SqlKeywords.Delimiters[value[0]];
                        if (delimiter != null)
                            statementDelimiter = (int)delimiter;
                    }
                    else if (reader.LocalName == "ProgramDelimiter")
                    {
                        string value = reader.GetAttribute("value");
                        object delimiter = SqlKeywords.Delimiters[value[0]];
                        if (delimiter != null)
                            programDelimiter = (int)delimiter;
                    }
                    else if (reader.LocalName == "RemoteDbPrefix")
                    {
                        string value = reader.GetAttribute("value");
                        object delimiter = SqlKeywords.Delimiters[value[0]];
                        if (delimiter != null)
                            remoteDbPrefix = (int)delimiter;
                    }
                    else if (reader.LocalName == "ProgramLabel")
                    {
                        programLabelStart = reader.GetAttribute("start");
                        programLabelEnd = reader.GetAttribute("end");
                    }
                    else if (reader.LocalName == "Region")
                    {
                        regionStart = reader.GetAttribute("start");
                        regionEnd = reader.GetAttribute("end");
                    }
                }
            }

            if (line_comments.Count > 0)
            {
                lineComments = new string[line_comments.Count];
                line_comments.CopyTo(lineComments);
            }
        }

        private void ReadOutline(System.Xml.XmlTextReader reader)
        {
            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement &&
                    reader.LocalName == "Outline")
                    break;

                if (reader.NodeType == System.Xml.XmlNodeType.Element &&
                    reader.LocalName == "Exclude")
                {
                    // Moves from the Exclude start tag to its text node, whose value is the
                    // comma-separated keyword list. A later Exclude element replaces an earlier
                    // list.
                    reader.Read();
                    lexemeOutlineExcluders = ParseTokenInfo(reader.Value);
                }
            }
        }

        /// <summary>
        /// Each trimmed item is looked up in SqlKeywords.Keywords exactly as written, without
        /// upper-casing. The resulting codes are sorted ascending so that AllowOutline can binary
        /// search them.
        /// </summary>
        private int[] ParseTokenInfo(string value)
        {
            string[] tokens = value.Split(',');
            int[] res = new int[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
                res[i] = (int)SqlKeywords.Keywords[tokens[i].Trim()];

            System.Array.Sort(res);
            return res;
        }

		private int[] lexemeOutlineExcluders;

        #endregion Loading

        #region Permissions

        /// <summary>
        /// With no Exclude list loaded, every token is allowed; otherwise a token is allowed only
        /// when it is absent from the sorted excluded codes.
        /// </summary>
        public bool AllowOutline(int token)
        {
            return lexemeOutlineExcluders == null ||
                System.Array.BinarySearch(lexemeOutlineExcluders, token) < 0;
		}

		#endregion Permissions
    }
}
