/*
 * Turns a query string into Symbols one at a time. Next and Peek call Read, which starts scanning
 * where the given symbol ended, and the line count and line start are carried from symbol to
 * symbol. Read first loops over whitespace and comments, returning them as symbols unless the
 * flags say to skip them. It then tries, in order, quoted strings, delimited identifiers, numbers,
 * words checked against the keyword table, and the longest matching operator, and falls back to a
 * one-character Unknown symbol. current, previous and the peek cache hold the reading position,
 * and setting Query resets them. Read uses the quote, delimiter, comment and decimal settings
 * directly, so they need values before the first read.
 */
using System;
using System.Collections;

namespace JallaRel.Common
{
    /// <summary>
    /// 词法分析器
    /// </summary>
    internal partial class Lexer
    {
        /// <summary>
        /// The text being scanned; when it is null, Read returns an End symbol at once.
        /// </summary>
        private string query;
        /// <summary>
        /// Operator table whose keys are a string or a string[] of spellings, each mapped to an int
        /// code; any other key type makes Read throw.
        /// </summary>
        private Hashtable symbols;
        /// <summary>
        /// Keyword table keyed by the text a word is looked up with, mapped to an int code; Read
        /// looks up unquoted words in upper case.
        /// </summary>
        private Hashtable keywords;
        /// <summary>
        /// Bit flags that decide whether whitespace and comments are returned or skipped, whether
        /// backslash escapes count in strings, whether quotes are kept, and whether words are
        /// upper-cased.
        /// </summary>
        private FetchFlag flags;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Lexer(string query, FetchFlag flags)
            : this(query, SqlKeywords.Symbols, SqlKeywords.Keywords, flags)
        {
        }

        /// <summary>
        /// Each character in this string opens a string literal, which the same character closes.
        /// </summary>
        private string quotedName;
        /// <summary>
        /// A mark that both opens and closes a delimited identifier; identifierOpen and
        /// identifierClose are the paired alternative.
        /// </summary>
        private string identifierQuote;
        private string identifierOpen;
        private string identifierClose;
        /// <summary>
        /// Every marker here starts a comment that runs to the next line break.
        /// </summary>
        private string[] singleLineComments;
        private string multiLineCommentStart;
        private string multiLineCommentEnd;

        /// <summary>
        /// current is the last symbol returned by Next, previous is the one before it, and peeked
        /// is a lookahead that is valid only while hasPeeked is true.
        /// </summary>
        private Symbol current;
        private Symbol previous;
        private Symbol peeked;
        private bool hasPeeked;

        /// <summary>
        /// The text matched right after a number's integer digits to start its fractional part.
        /// </summary>
        private string decimalDigit;

        /// <summary>
        /// 回到查询的开始
        /// </summary>
        public void Reset()
        {
            // Next then reads from the position Symbol.Empty holds. Dropping the peek flag keeps a
            // lookahead taken before the reset from being returned.
            previous = current = Symbol.Empty;
            hasPeeked = false;
        }

        /// <summary>
        /// 上一个词
        /// </summary>
        public Symbol Previous()
        {
            // Peek does not change this, so after a Peek it still refers to the symbol before
            // Current.
            return previous;
        }

        /// <summary>
        /// 前进到下一个词
        /// </summary>
        public Symbol Next()
        {
            // previous is shifted before the read so that it always trails current by one symbol.
            previous = current;
            // A symbol already read by Peek is reused, so the same text is not scanned twice and
            // positions stay the same.
            if (hasPeeked)
            {
                hasPeeked = false;
                return current = peeked;
            }
            else
            {
                return current = Read(current);
            }
        }

        /// <summary>
        /// Counts a line break at index: a lone '\r', a lone '\n', or a "\r\n" pair counted once at
        /// its '\r'. In "a\r\nb", index 1 adds a line and index 2 adds none.
        /// </summary>
        private void CountLine(ref int line, int index)
        {
            if (query[index] == '\r' || (query[index] == '\n' && (index == 0 || query[index - 1] != '\r'))) line++;
        }

        /// <summary>
        /// 读入下一个词
        /// </summary>
        public Symbol Read(Symbol symbol)
        {
            if (query == null)
                return new Symbol(TextType.End, null, 0, 0, 0, 0, 0);

            // Scanning resumes at the end of the given symbol, and line and lineStart carry on
            // from that symbol.
            int start = symbol.EndIndex;
            int pos = start;
            int lineStart = symbol.LineStart;
            int line = symbol.Line;

            // A returned symbol records the line where it starts, so the breaks inside its own
            // text are counted here before going on.
            for (int v = symbol.StartIndex; v < start; v++)
            {
                CountLine(ref line, v);
            }

            //跳过空白字符
            bool skipped;
            // This repeats while anything was skipped, so runs of whitespace and comments mixed in
            // any order are all consumed before a real symbol is read.
            do
            {
                skipped = false;

                // Reaching the end of the text gives an End symbol with empty text.
                if (start == query.Length)
                {
                    return new Symbol(TextType.End, "", 0, start, start, lineStart, line);
                }

                // The whitespace symbol reports the line it starts on, not the line after its
                // breaks.
                int whitespaceLine = line;
                // A space or any control character, tabs and line breaks included, counts as
                // whitespace.
                while (pos < query.Length && (query[pos] == ' ' || char.IsControl(query[pos])))
                {
                    if (query[pos] == '\r' || query[pos] == '\n')
                    {
                        lineStart = pos + 1;
                    }
                    CountLine(ref line, pos);
                    pos++;
                }

                //如果有空白字符，则将其保留
                if (pos > start)
                {
                    skipped = true;

                    // Without SkipWhitespace, the whole run is returned as one Whitespace symbol.
                    if ((flags & FetchFlag.SkipWhitespace) == 0)
                        return new Symbol(TextType.Whitespace, query.Substring(start, pos - start), 0, start, pos, lineStart, whitespaceLine);
                    else
                        start = pos;
                }

                //跳过单行注释
                for (int u = 0; u < singleLineComments.Length; u++)
                {
                    string single = singleLineComments[u];

                    // The length test keeps IndexOf inside the string. Giving IndexOf a count
                    // equal to the marker's length only matches the marker at pos itself.
                    if (query.Length > pos + single.Length - 1 && query.IndexOf(single, pos, single.Length) == pos)
                    {
                        skipped = true;
                        int commentLine = line;

                        // A comment runs to the first '\r' or '\n'. Without one, it runs to the
                        // end of the text.
                        pos = query.IndexOfAny(new char[] { '\n', '\r' }, pos);	//目前只换行符能结束注释

                        if (pos < 0)
                            pos = query.Length;
                        else
                        {
                            // The break is counted and stepped over. A second break character
                            // right after it is counted next and, if it is '\n', stepped over too.
                            // For "--x\r\ny", the '\r' adds one line, the '\n' adds none, and pos
                            // ends at 'y'.
                            CountLine(ref line, pos);

                            pos++;

                            if (pos < query.Length)
                            {
                                if (query[pos] == '\r' || query[pos] == '\n')
                                {
                                    lineStart = pos + 1;
                                }
                            }
                        }

                        if (pos < query.Length)
                        {
                            CountLine(ref line, pos);
                        }

                        if (pos < query.Length)
                        {
                            if (query[pos] == '\n')
                            {
                                pos++;
                            }
                        }

                        // Without SkipComments, the comment is returned with its trailing break
                        // included in the text.
                        if ((flags & FetchFlag.SkipComments) == 0)
                            return new Symbol(TextType.Comment, query.Substring(start, pos - start), 0, start, pos, lineStart, commentLine);
                        else
                        {
                            start = pos;
                            // Leaving the marker loop lets the outer loop start again, so
                            // whitespace after the comment is handled.
                            break;
                        }
                    }
                }

                //跳过多行注释
                if (query.Length > pos + multiLineCommentStart.Length - 1 && query.IndexOf(multiLineCommentStart, pos, multiLineCommentStart.Length) == pos)
                {
                    skipped = true;
                    int commentLine = line;

                    // The search for the end marker starts at the start marker's own position.
                    // Without an end marker, the comment runs to the end of the text.
                    pos = query.IndexOf(multiLineCommentEnd, pos);
                    if (pos < 0)
                    {
                        pos = query.Length;
                    }
                    else
                    {
                        pos += multiLineCommentEnd.Length;

                        // Line breaks inside the comment are counted so that later symbols carry
                        // the right line.
                        for (int x = start; x < pos; x++)
                        {
                            CountLine(ref line, x);
                        }
                    }
                    if ((flags & FetchFlag.SkipComments) == 0)
                        return new Symbol(TextType.Comment, query.Substring(start, pos - start), 0, start, pos, lineStart, commentLine);
                    else
                        start = pos;
                }
            } while (skipped);

            //读入字符串
            for (int y = 0; y < quotedName.Length; y++)
            {
                //q 为一个quote的标识符
                char q = quotedName[y];

                // pos is inside the text here, because the skip loop returns End when nothing is
                // left.
                if (query[pos] == q)
                {
                    pos++;
                    int closed = 0;
                    for (; pos < query.Length; pos++)
                    {
                        // With BackslashEscape, the character after a backslash is passed over, so
                        // it cannot close the string.
                        if (query[pos] == '\\' && (flags & FetchFlag.BackslashEscape) != 0)
                        {
                            pos++;
                            if (pos < query.Length)
                                continue;
                            else
                                break;
                        }
                        // A doubled quote stands for one quote inside the string, as in 'it''s'.
                        if (query[pos] == q && pos + 1 < query.Length && query[pos + 1] == q)
                        {
                            pos++;
                            continue;
                        }
                        // A single quote that is not doubled closes the string. If none is found,
                        // the literal runs to the end of the text and closed stays 0.
                        if (query[pos] == q)
                        {
                            pos++;
                            closed = 1;
                            break;
                        }
                    }

                    // Without KeepQuotes, start moves past the opening quote and closed removes
                    // the closing one. With KeepQuotes, both quotes stay. Example: 'it''s' ends
                    // with pos 7, start 1 and closed 1, so Substring(1, 5) is it''s, and Replace
                    // turns it into it's.
                    if ((flags & FetchFlag.KeepQuotes) == 0)
                        start++;
                    else
                        closed = 0;

                    string text = query.Substring(start, pos - start - closed);
                    if ((flags & FetchFlag.KeepQuotes) == 0)
                        text = text.Replace(new string(q, 2), q.ToString());
                    return new Symbol(TextType.QuotedString, text, 0, start, pos, lineStart, line);
                }
            }

            //读入表名或者列名
            bool startsWithQuote = query.IndexOf(identifierQuote, pos, identifierQuote.Length) == pos;

            if (startsWithQuote || query.IndexOf(identifierOpen, pos, identifierQuote.Length) == pos)
            {
                string endMark;
                int startLength;
                if (startsWithQuote)
                {
                    endMark = identifierQuote;
                    startLength = identifierQuote.Length;
                }
                else
                {
                    endMark = identifierClose;
                    startLength = identifierOpen.Length;
                }

                // The end mark is searched for from the character after the opening mark.
                pos = query.IndexOf(endMark, pos + 1);

                int endLength = endMark.Length;

                // Without an end mark, the identifier runs to the end of the text and nothing is
                // trimmed from its tail.
                if (pos < 0)
                {
                    pos = query.Length;
                    endLength = 0;
                }
                else
                {
                    pos += endLength;
                }

                //标识符名
                string s = query.Substring(start + startLength, pos - start - startLength - endLength);
                object keywordCode;
                // The delimited name is looked up exactly as written, without upper-casing, so
                // only a name that matches a keyword key exactly becomes a Keyword.
                keywordCode = keywords[s];

                // With KeepIdentifierQuotes, the text and start index keep the marks. Otherwise
                // start moves past the opening mark.
                if ((flags & FetchFlag.KeepIdentifierQuotes) == 0)
                    start += startLength;
                else
                {
                    endLength = 0;
                    s = query.Substring(start, pos - start);
                }

                TextType stype = TextType.Keyword;

                if (keywordCode == null)
                {
                    keywordCode = 0;
                    stype = TextType.Identifier;
                }

                return new Symbol(stype, s, (int)keywordCode, start, pos, lineStart, line);
            }

            // Numbers are digits with an optional fractional part.
            if (char.IsDigit(query[start]))
            {
                // 是数
                pos++;
                for (; pos < query.Length && char.IsDigit(query[pos]); pos++) ;
                // The decimal mark is taken only when a digit follows it. Otherwise pos-- steps
                // back, so in "1." the mark is left for the next symbol.
                if (pos < query.Length && query.IndexOf(decimalDigit, pos, decimalDigit.Length) == pos)
                {
                    pos++;
                    if (pos < query.Length && char.IsDigit(query[pos]))
                    {
                        do
                        {
                            ++pos;
                            if (pos >= query.Length)
                                break;
                        } while (char.IsDigit(query[pos]));
                    }
                    else
                        pos--;
                }
                // A letter right after the digits turns the symbol into Mixed, which runs to the
                // next space or control character, as in 2nd.
                if (pos < query.Length && char.IsLetter(query[pos]))
                {
                    for (; pos < query.Length && query[pos] != ' ' && !char.IsControl(query[pos]); pos++) ;
                    return new Symbol(TextType.Mixed, query.Substring(start, pos - start), 0, start, pos, lineStart, line);
                }
                else
                {
                    object converted;
                    try
                    {
                        // The text is parsed with the invariant culture. If that fails, for
                        // example for a value outside decimal's range, the text itself becomes the
                        // value.
                        converted = Convert.ToDecimal(query.Substring(start, pos - start), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        converted = query.Substring(start, pos - start);
                    }
                    return new Symbol(TextType.Number, converted, 0, start, pos, lineStart, line);
                }
            }

            // Words start with a letter or underscore and go on with letters, digits or
            // underscores.
            if (char.IsLetter(query[start]) || query[start] == '_')
            {
                // 是标号或Keyword
                pos++;
                // 可以为字母 下划线 数字
                for (; pos < query.Length && (char.IsLetterOrDigit(query[pos]) || query[pos] == '_'); pos++) ;
                string s = query.Substring(start, pos - start);

                object keywordCode;
                // With UpperCaseIdentifiers, the returned text is upper-cased as well. Otherwise
                // the text keeps its case, but the lookup is still upper-case, so select and
                // SELECT both give the Select code.
                if ((flags & FetchFlag.UpperCaseIdentifiers) != 0)
                {
                    //标识符转换成大写  2004-7-24
                    s = s.ToUpperInvariant();
                    keywordCode = keywords[s];
                }
                else
                {
                    keywordCode = keywords[s.ToUpperInvariant()];
                }
                TextType stype = TextType.Keyword;
                // A word not found in the table becomes an Identifier with code 0.
                if (keywordCode == null)
                {
                    keywordCode = 0;
                    stype = TextType.Identifier;
                }
                return new Symbol(stype, s, (int)keywordCode, start, pos, lineStart, line);
            }

            // Hashtable order is not fixed, so every entry is tried and the longest matching
            // operator wins. A string[] key gives several spellings the same code.
            string bestMark = null;
            int bestValue = 0;
            foreach (DictionaryEntry entry in symbols)
            {
                // Example: if both < and <= were keys, the text <= would match <= because it is
                // longer.
                Type ktype = entry.Key.GetType();
                if (ktype == typeof(string))
                {
                    string mark = (string)entry.Key;
                    if (query.Length > pos + mark.Length - 1 && query.IndexOf(mark, pos, mark.Length) == pos
                        && (bestMark == null || mark.Length > bestMark.Length))
                    {
                        bestMark = mark;
                        bestValue = (int)entry.Value;
                    }
                    continue;
                }
                else if (ktype == typeof(string[]))
                {
                    foreach (string mark in (string[])entry.Key)
                    {
                        if (query.Length > pos + mark.Length - 1 && query.IndexOf(mark, pos, mark.Length) == pos
                            && (bestMark == null || mark.Length > bestMark.Length))
                        {
                            bestMark = mark;
                            bestValue = (int)entry.Value;
                        }
                    }
                    continue;
                }
                else
                {
                    // A key that is neither string nor string[] stops the read with this
                    // exception.
                    throw new System.InvalidCastException("Unknown key type.");
                }
            }
            // The operator symbol covers exactly the matched text.
            if (bestMark != null)
                return new Symbol(TextType.Operator, bestMark, bestValue, start, start + bestMark.Length, lineStart, line);

            // A character that matches nothing is returned alone as Unknown, with the char as its
            // value.
            return new Symbol(TextType.Unknown, query[start], 0, start, start + 1, lineStart, line);
        }

        /// <summary>
        /// 预读下一个词
        /// </summary>
        public Symbol Peek()
        {
            // Reads from current without moving, and caches the result until the next Next or
            // Reset.
            if (!hasPeeked)
            {
                peeked = Read(current);
                hasPeeked = true;
            }
            return peeked;
        }

        #region Token

        /// <summary>
        /// 当前的Token
        /// </summary>
        public Symbol Current
        {
            get { return current; }
        }

        #endregion

        #region Query

        /// <summary>
        /// 传入的Query
        /// </summary>
        public string Query
        {
            get { return query; }
            set
            {
                // A new text restarts reading from the beginning.
                query = value;
                this.Reset();
            }
        }

        #endregion 

        #region QuotedName

        public string QuotedName
        {
            get { return quotedName; }
            set { quotedName = value; }
        }

        #endregion

        #region IdentifierQuote

        public string IdentifierQuote
        {
            get { return identifierQuote; }
            set { identifierQuote = value; }
        }

        #endregion

        #region IdentifierOpen

        public string IdentifierOpen
        {
            get { return identifierOpen; }
            set { identifierOpen = value; }
        }

        #endregion

        #region IdentifierClose

        public string IdentifierClose
        {
            get { return identifierClose; }
            set { identifierClose = value; }
        }

        #endregion

        #region SingleLineComment

        /// <summary>
        /// Every marker in the array is tried in order at each position.
        /// </summary>
        public string[] SingleLineComment
        {
            get { return singleLineComments; }
            set { singleLineComments = value; }
        }

        #endregion

        #region MultiLineCommentStart

        /// <summary>
        /// 多行注释的开始
        /// </summary>
        public string MultiLineCommentStart
        {
            get { return multiLineCommentStart; }
            set { multiLineCommentStart = value; }
        }

        #endregion

        #region MultiLineCommentEnd

        /// <summary>
        /// 多行注释的结束
        /// </summary>
        public string MultiLineCommentEnd
        {
            get { return multiLineCommentEnd; }
            set { multiLineCommentEnd = value; }
        }

        #endregion

        #region DecimalDigit

        public string DecimalDigit
        {
            get { return decimalDigit; }
            set { decimalDigit = value; }
        }

        #endregion

    }
}
