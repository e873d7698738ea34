/*
 * Rewrites a MySQL command text so that each SELECT statement returns one page of rows, then turns
 * the text into a zero-terminated byte buffer with every parameter marker replaced by a literal or
 * by "?". The paging constructor runs ParseQuery once. ParseQuery tracks quotes and comments, and
 * it either inserts "limit page,pageSize" or rewrites the values of a LIMIT the statement already
 * has, using GetUserPagingValue and GetUserTopValue. Callers run ResetState before serializing.
 * Each SerializeCommand call resumes at the stored position, so with MultiExecution off the calls
 * walk the semicolon-separated statements one by one. Parameters copied in ResetState are struck
 * off as markers consume them, and Cleanup throws for any parameter still left when the text runs
 * out.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Data;
using System.Globalization;
using JallaRel.Common;
using JallaRel.MySql;

namespace JallaRel.MySql
{
    /// <summary>
    /// Holds the rewritten query text plus the cursor and parameter bookkeeping shared by
    /// ParseQuery, SerializeCommand and Cleanup; one instance is tied to one MySqlCommand.
    /// </summary>
    internal class PagingStatement
    {
        public const int NoOffset = -1;

        private const int UnknownTokenId = -1;
        /// <summary>
        /// Ids stamped on the tokens built in ParseQuery; the separator token's id tells the "limit
        /// a,b" form (comma) apart from the "limit b offset a" form (keyword).
        /// </summary>
        private const int CommaTokenId = 1004;
        private const int OffsetTokenId = 225;

        private MySqlCommand command;
        /// <summary>
        /// Copy of the command's parameters made in ResetState; SerializeCommand removes each one a
        /// marker uses, and Cleanup treats any leftovers as missing or duplicated parameters.
        /// </summary>
        private ArrayList listOfUsedParams;

        /// <summary>
        /// Index in query where the next SerializeCommand call starts scanning; it advances past
        /// each statement that is serialized.
        /// </summary>
        private int position;
        /// <summary>
        /// Counts the markers accepted in the current pass; it names "?" markers Param1, Param2 and
        /// so on, and it picks positional parameters by index.
        /// </summary>
        private int namedParamNo;
        /// <summary>
        /// Despite its name, holds the page size, which is used as the row count in the generated
        /// limit; page holds the row to start from.
        /// </summary>
        private int offset;
        private int page;
        /// <summary>
        /// True only for instances built by the paging constructor; it selects between building a
        /// byte buffer and merely collecting the parameters the text uses.
        /// </summary>
        private bool commandMulti;
        /// <summary>
        /// When true, markers are written as "?" and their parameters are handed back through
        /// outParams instead of being inlined as literals.
        /// </summary>
        private bool commandPaging;
        private string query;
        /// <summary>
        /// Set once CREATE or ALTER is followed by DEFINER, PROCEDURE, FUNCTION, TRIGGER or EVENT;
        /// the whole text is then sent unchanged and later calls return null.
        /// </summary>
        private bool userDefinied;
        /// <summary>
        /// Parameter name captured from a limit value in parameter mode, with a leading ':'
        /// removed; Cleanup skips its checks when the command holds a parameter with this name.
        /// </summary>
        private string paramName;
        /// <summary>
        /// Keeps the text as given. Because commandMulti stays false, SerializeCommand only gathers
        /// the parameters the text refers to and passes them to CloneParameters, producing no
        /// bytes.
        /// </summary>
        public PagingStatement(MySqlCommand command, string query)
        {
            this.command = command;
            this.query = query;
        }
        /// <summary>
        /// A pageSize of 0 leaves the text as it is. A pageSize of -1 selects parameter mode, which
        /// zeroes the page fields and makes limit values "0". Any other value pages the text with
        /// the given size and start row.
        /// </summary>
        public PagingStatement(MySqlCommand command, bool commandPaging, int pageSize, int page)
        {
            this.command = command;
            this.commandPaging = commandPaging;
            this.offset = pageSize;
            this.page = page;
            // Works on the command's new text rather than the text passed to the other
            // constructor; ParseQuery stores its result back into this field.
            this.query = command.NewCommandText();
            if (pageSize != 0)
            {
                if (pageSize == -1)
                {
                    this.offset = 0;
                    this.page = 0;
                }
                ParseQuery(pageSize == -1);
            }
            commandMulti = true;
        }

        /// <summary>
        /// Computes the offset part of an existing limit: an integer token is shifted by the page
        /// start, and a parameter or other identifier is kept as it is. Example: "limit 5,100" with
        /// page 20 gives 25. In parameter mode the result is always "0".
        /// </summary>
        string GetUserPagingValue(Token token, bool parameterMode)
        {
            if (parameterMode)
                return "0";
            
            if( token.Type == TokenType.Integer)
            {
                int offsetValue = int.Parse(token.Value.ToString()) + this.page;
                return offsetValue.ToString();
            }
            else
            {
                return token.Value.ToString();
            }
        }

        /// <summary>
        /// Computes the row count of an existing limit as the rows left after skipping page, capped
        /// at the page size and floored at zero. With page size 10 and page 5: a user value of 12
        /// gives 7, 3 gives 0, and 100 gives 10. In parameter mode it records the parameter name
        /// and returns "0".
        /// </summary>
        string GetUserTopValue(Token token, bool parameterMode)
        {
            if (parameterMode)
            {
                if (token.Type == TokenType.Identifier)
                {
                    paramName = (string)token.Value;
                    // Removes a single leading colon so the name matches how parameters are looked
                    // up in Cleanup.
                    if (paramName[0] == ':')
                        paramName = paramName.Remove(0, 1);
                }
                return "0";
            }
            if (token.Type == TokenType.Integer)
            {
                decimal topValue = decimal.Parse(token.Value.ToString(), CultureInfo.InvariantCulture);
                // Takes the user's count minus the skipped rows only when that is smaller than the
                // page size; otherwise the page size wins.
                if (offset > topValue - this.page)
                {
                    topValue -= this.page;
                    if (topValue < 0)
                        topValue = 0;
                }
                else
                    topValue = offset;
               
                return topValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return token.Value.ToString();
            }
        }

        /// <summary>
        /// Single left-to-right pass that edits the local copy of the text in place, keeping pos
        /// and queryLength in step after every insert or replace. startQuote holds the lexical
        /// state: '\0' for plain text, a quote or backtick inside a string or identifier, '-'
        /// inside a line comment, '*' inside a block comment, and '\\' for one escaped character.
        /// </summary>
        private void ParseQuery(bool parameterMode)
        {
            string query = this.query;
            char startQuote = '\0';
            char previousStartQuote = startQuote;
            // A null text is treated as empty, so the loop makes only the final end-of-text pass.
            int queryLength = query?.Length ?? 0;
            int startQueryPosition = -1;
            bool readToken = false;
            // Stays true while every character of the current token is a digit; it decides whether
            // a token becomes an Integer or an Identifier.
            bool expectingDigit = true;
            bool tokenChar = false;
            // True after whitespace, control characters or a line break; keywords are matched only
            // while it is set, so they must start a word.
            bool expectBegin = true;
            // Stays true until the first visible character of a statement outside comments, so
            // SELECT is recognised only as a statement's first word.
            bool multiParseEnabled = true;
            bool statementEnd;

            // Per-statement flags: paging marks a SELECT that may be paged, topEnabled asks for a
            // limit to be appended at the statement end, offsetEnabled asks for one before a FOR
            // or LOCK clause, and limitSeen marks an existing LIMIT.
            bool paging = false;
            bool topEnabled = false;
            bool offsetEnabled = false;
            bool limitSeen = false;

            // addToken holds the first value after LIMIT; offsetToken holds the comma or OFFSET
            // keyword that separates it from a second value.
            Object addToken = null, offsetToken = null;
            Char currChar = '\0';

            int pos = 0;
            // Runs one step past the last character, with pos equal to queryLength, so the final
            // statement is closed; on that step currChar still holds the last real character.
            while (pos <= queryLength)
            {
                // handle escapes and end of string.
                if (pos < queryLength)
                {
                    currChar = query[pos];
                    // Letters, digits and the marker characters ? : @ count as part of a token, so
                    // ":p1" or "?" can be read as one limit value.
                    tokenChar = Char.IsLetterOrDigit(currChar)
                                || currChar == '?' 
                                || currChar == ':' 
                                || currChar == '@';

                    // The character after a backslash is taken literally, and the state that was
                    // in force before the backslash is restored.
                    if (startQuote == '\\')
                    {
                        startQuote = previousStartQuote;
                    }
                    else switch (currChar)
                    {
                        // A line break ends a line comment and lets the next word start a keyword.
                        case '\n':
                        case '\r':
                            expectBegin = true;
                            if (startQuote == '-')
                                startQuote = '\0';
                            break;

                        case '-':
                            if (startQuote == 0 && pos + 1 < queryLength && query[pos + 1] == '-')
                                startQuote = '-';
                            break;

                        case '#':
                            if (startQuote == 0)
                                startQuote = '-';
                            break;

                        case '/':
                            if (startQuote == 0 && pos + 1 < queryLength && query[pos + 1] == '*')
                                startQuote = '*';
                            break;

                        // A string closes only on its own quote character, so a single quote
                        // inside a double-quoted string is ignored.
                        case '\"':
                        case '\'':
                            if (startQuote == 0)
                                startQuote = currChar;
                            else if (startQuote == currChar)
                                startQuote = '\0';
                            break;

                        case '*':
                            if (startQuote == '*' && pos + 1 < queryLength && query[pos + 1] == '/')
                                startQuote = '\0';
                            break;

                        case '`':
                            if (startQuote == '`')
                                startQuote = '\0';
                            else if( startQuote == 0 )
                                startQuote = '`';
                            break;

                        case '\\':
                            previousStartQuote = startQuote;
                            startQuote = '\\';
                            break;
                        
                        case 'L':
                        case 'l':
                            //select * from employees limit offset_number,top_number;
                            if (expectBegin && startQueryPosition == -1 && startQuote == 0 && pos + 5 < queryLength && pos > 0)
                            {
                                if (query[pos + 1] == 'i' || query[pos + 1] == 'I')
                                    if (query[pos + 2] == 'm' || query[pos + 2] == 'M')
                                        if (query[pos + 3] == 'i' || query[pos + 3] == 'I')
                                            if (query[pos + 4] == 't' || query[pos + 4] == 'T')
                                            {
                                                Char afterLimitChar = query[pos + 5];
                                                Char beforeLimitChar = query[pos - 1];
                                                if (!(Char.IsDigit(afterLimitChar) || Char.IsLetter(afterLimitChar) || afterLimitChar == '_' ||
                                                    Char.IsDigit(beforeLimitChar) || Char.IsLetter(beforeLimitChar) || beforeLimitChar == '_'))
                                                {
                                                    // Jumps to the final 't' so the loop's increment
                                                    // lands after the keyword; startQueryPosition opens
                                                    // the region where the limit values are read as
                                                    // tokens.
                                                    pos = pos + 4;
                                                    startQueryPosition = pos;
                                                    tokenChar = false;
                                                    topEnabled = false;
                                                    limitSeen = true;
                                                    expectBegin = false;
                                                }
                                                // Leaves the switch whether or not the word boundary
                                                // test passed, so the LOCK check below is not tried
                                                // for this 'l'.
                                                break;
                                            }
                            }

                            // A LOCK clause in a SELECT with no LIMIT makes the limit go before it
                            // rather than at the statement end.
                            if (expectBegin && startQuote == 0 && pos + 4 < queryLength &&
                                (query[pos + 1] == 'o' || query[pos + 1] == 'O') &&
                                (query[pos + 2] == 'c' || query[pos + 2] == 'C') &&
                                (query[pos + 3] == 'k' || query[pos + 3] == 'K') &&
                                (!Char.IsLetterOrDigit(query[pos + 4]) && query[pos + 4] != '_' && paging && !limitSeen))
                            {
                                offsetEnabled = true;
                                expectBegin = false;
                            }
                            break;

                        case 'F':
                        case 'f':
                            // Same as LOCK for a FOR clause: in "select * from t for update" the
                            // limit is placed in front of "for".
                            if (expectBegin && startQuote == 0 && pos + 3 < queryLength &&
                                (query[pos + 1] == 'o' || query[pos + 1] == 'O') &&
                                (query[pos + 2] == 'r' || query[pos + 2] == 'R') &&
                                (!Char.IsLetterOrDigit(query[pos + 3]) && query[pos + 3] != '_' && paging && !limitSeen))
                            {
                                offsetEnabled = true;
                                expectBegin = false;
                            }
                            break;

                        default:
                            // Letters not handled above clear expectBegin, so a keyword glued to a
                            // previous word is not matched.
                            expectBegin = Char.IsWhiteSpace(currChar) || Char.IsControl(currChar);
                            // The first visible character outside a comment ends the window in
                            // which SELECT can open the statement.
                            if (multiParseEnabled && (!Char.IsWhiteSpace(currChar) && !Char.IsControl(currChar) && startQuote != '-' && startQuote != '*'))
                                multiParseEnabled = false;
                            break;

                        case 'S':
                        case 's':
                            // Only a SELECT that opens the statement enables paging and asks for a
                            // limit at the end; pos skips to the keyword's last letter.
                            if (expectBegin &&
                                multiParseEnabled &&
                                startQuote == 0 &&
                                pos + 5 < queryLength &&
                                (query[pos + 1] == 'e' || query[pos + 1] == 'E') &&
                                (query[pos + 2] == 'l' || query[pos + 2] == 'L') &&
                                (query[pos + 3] == 'e' || query[pos + 3] == 'E') &&
                                (query[pos + 4] == 'c' || query[pos + 4] == 'C') &&
                                (query[pos + 5] == 't' || query[pos + 5] == 'T'))
                            {
                                paging = true;
                                topEnabled = true;
                                expectBegin = false;
                                pos = pos + 5;
                            }
                            break;
                        
                        case 'P':
                        case 'p':
                            // A PROCEDURE clause after SELECT turns paging off for that statement,
                            // so no limit is appended; the non-negative startQueryPosition also
                            // keeps the check below from re-enabling topEnabled.
                            if (expectBegin &&
                                startQuote == 0 &&
                                pos + 9 < queryLength &&
                                (query[pos + 1] == 'r' || query[pos + 1] == 'R') &&
                                (query[pos + 2] == 'o' || query[pos + 2] == 'O') &&
                                (query[pos + 3] == 'c' || query[pos + 3] == 'C') &&
                                (query[pos + 4] == 'e' || query[pos + 4] == 'E') &&
                                (query[pos + 5] == 'd' || query[pos + 5] == 'D') &&
                                (query[pos + 6] == 'u' || query[pos + 6] == 'U') &&
                                (query[pos + 7] == 'r' || query[pos + 7] == 'R') &&
                                (query[pos + 8] == 'e' || query[pos + 8] == 'E') &&
                                (!Char.IsLetterOrDigit(query[pos + 9]) && query[pos + 9] != '_' && paging))
                            {
                                startQueryPosition = pos + 1;
                                paging = false;
                                topEnabled = false;
                                expectBegin = false;
                            }
                            break;
                    }
                }

                // A statement ends at the end of the text or at a semicolon outside quotes and
                // comments.
                statementEnd = pos == queryLength || (currChar == ';' && startQuote == 0);

                // In a statement that did not open with SELECT, the first visible character sets
                // topEnabled while paging stays false, which triggers the SELECT-only rule at the
                // statement end.
                if (!statementEnd && !topEnabled && !limitSeen && startQueryPosition == -1 &&
                    startQuote != '-' && startQuote != '*' &&
                    !Char.IsWhiteSpace(currChar) && !Char.IsControl(currChar))
                    topEnabled = true;

                // Inserts the limit at the start of the FOR or LOCK keyword. With page 20 and page
                // size 10, "select * from t for update" becomes "select * from t  limit 20,10 for
                // update". continue skips the token and end-of-statement steps for this character.
                if (offsetEnabled)
                {
                    if (pos != 0)
                    {
                        string limitParse = " limit " + page + "," + offset + " ";
                        startQueryPosition = pos + 1;
                        query = query.Insert(pos, limitParse);
                        queryLength = query.Length;
                        // Moves past the inserted text and the keyword's first letter, because
                        // continue bypasses the loop's increment.
                        pos = pos + limitParse.Length + 1;
                    }

                    paging = false;
                    topEnabled = false;
                    offsetEnabled = false;
                    continue;
                }

                // reverse stack, needed to support ( limit :value1,:value2 ) OR ( limit :value1, 12 ) 
                if ((paging && startQuote == 0 && startQueryPosition != -1) || readToken || statementEnd)
                {
                    // A comma after the first value marks the "limit offset,count" form. The value
                    // before it is stored in addToken as an Integer when all its characters are
                    // digits, and as an Identifier otherwise.
                    if (currChar == ',' && !statementEnd)
                    {
                        if (addToken == null)
                        {
                            Object content = query.Substring(startQueryPosition, pos - startQueryPosition);
                            if (expectingDigit)
                                addToken = new Token(TokenType.Integer, Convert.ToInt32((String)content), UnknownTokenId, startQueryPosition, pos, -1, -1);
                            else
                                addToken = new Token(TokenType.Identifier, (String)content, UnknownTokenId, startQueryPosition, pos, -1, -1);
                            startQueryPosition = -1;
                            readToken = false;
                            expectingDigit = true;
                        }

                        offsetToken = new Token(TokenType.Symbol, ',', CommaTokenId, -1, -1, -1, -1); // commaToken
                        // The next value's region starts at the comma; the branches below move it
                        // to the value's first character.
                        startQueryPosition = pos;
                    }

                    else if (tokenChar == false || statementEnd)
                    {
                        // No token is in progress, so the region start simply moves along the
                        // blanks.
                        if (!readToken)
                        {
                            startQueryPosition = pos;
                        }
                        else if (addToken == null)
                        {
                            Object content = query.Substring(startQueryPosition, pos - startQueryPosition);
                            if (expectingDigit)
                                addToken = new Token(TokenType.Integer, Convert.ToDecimal((String)content, CultureInfo.InvariantCulture), UnknownTokenId, startQueryPosition, pos, -1, -1);
                            else 
                                addToken = new Token(TokenType.Identifier, (String)content, UnknownTokenId, startQueryPosition, pos, -1, -1);

                            // "limit n" at the statement end becomes "limit page,count". With page
                            // 20 and page size 10, "limit 50" becomes "limit 20,10".
                            if (statementEnd)
                            {
                                Token removeToken = (Token)addToken;
                                String replaceString = this.page.ToString() + "," + GetUserTopValue(removeToken, parameterMode);
                                query = query.Remove(removeToken.StartPosition, removeToken.EndPosition - removeToken.StartPosition);
                                query = query.Insert(removeToken.StartPosition, replaceString);
                                addToken = null;
                                // Shifts pos by the change in text length so the scan continues at
                                // the same character of the edited text.
                                pos = pos + query.Length - queryLength;
                                queryLength = query.Length;
                                startQueryPosition = -1;
                                topEnabled = false;
                            }

                            readToken = false;
                            expectingDigit = true;
                        }

                        // reverse stack ( reading for right to left) inorder to support limit offset,top
                        else if (offsetToken == null)
                        {
                            Object content = query.Substring(startQueryPosition, pos - startQueryPosition);
                            if (!Utils.CompareInvariant((String)content, "offset", true))
                            {
                                Token removeToken = (Token)addToken;
                                String replaceString = this.page.ToString() + "," + GetUserTopValue(removeToken, parameterMode);
                                query = query.Remove(removeToken.StartPosition, removeToken.EndPosition - removeToken.StartPosition);
                                query = query.Insert(removeToken.StartPosition, replaceString);

                                pos = pos + query.Length - queryLength;
                                queryLength = query.Length;
                                startQueryPosition = -1;
                                topEnabled = false;
                                readToken = false;
                                addToken = null;
                                expectingDigit = true;
                            }
                            else
                            {
                                offsetToken = new Token(TokenType.Keyword, content, OffsetTokenId, startQueryPosition, pos, -1, -1);
                                readToken = false;
                                expectingDigit = true;
                            }
                        }
                        else
                        {
                            Object content = query.Substring(startQueryPosition, pos - startQueryPosition);
                            Token userValueToken = null;
                            if (expectingDigit)
                                userValueToken = new Token(TokenType.Integer, Convert.ToDecimal((String)content, CultureInfo.InvariantCulture), UnknownTokenId, startQueryPosition, pos, -1, -1);
                            else
                                userValueToken = new Token(TokenType.Identifier, content, UnknownTokenId, startQueryPosition, pos, -1, -1);

                            Boolean switchValue = !(((Token)offsetToken).Id == CommaTokenId);
                            Token offsetValueToken = (Token)(switchValue ? userValueToken : addToken);
                            Token topValueToken = (Token)(switchValue ? addToken : userValueToken);

                            userValueToken = null;
                            offsetToken = null;
                            addToken = null;

                            String offsetUserValue = GetUserPagingValue(offsetValueToken, parameterMode);
                            String topUserValue = GetUserTopValue(topValueToken, parameterMode);

                            // Replaces the token that lies later in the text first, so the stored
                            // positions of the earlier token stay valid. With page 20 and page
                            // size 10, "limit 5,100" becomes "limit 25,10" and "limit 100 offset
                            // 5" becomes "limit 10 offset 25".
                            if (switchValue)
                            {
                                query = query.Remove(offsetValueToken.StartPosition, offsetValueToken.EndPosition - offsetValueToken.StartPosition);
                                query = query.Insert(offsetValueToken.StartPosition, offsetUserValue);

                                query = query.Remove(topValueToken.StartPosition, topValueToken.EndPosition - topValueToken.StartPosition);
                                query = query.Insert(topValueToken.StartPosition, topUserValue);
                            }
                            else 
                            {
                                query = query.Remove(topValueToken.StartPosition, topValueToken.EndPosition - topValueToken.StartPosition);
                                query = query.Insert(topValueToken.StartPosition, topUserValue);

                                query = query.Remove(offsetValueToken.StartPosition, offsetValueToken.EndPosition - offsetValueToken.StartPosition);
                                query = query.Insert(offsetValueToken.StartPosition, offsetUserValue);
                            }

                            startQueryPosition = -1;
                            readToken = false;
                            expectingDigit = true;
                            pos = pos + query.Length - queryLength;
                            queryLength = query.Length;
                            topEnabled = false;
                        }
                    }
                    else
                    {
                        // Starts or continues a token; a single non-digit anywhere in it makes the
                        // token an Identifier.
                        if (!readToken)
                            startQueryPosition = pos;
                        readToken = true;
                        expectingDigit = expectingDigit && Char.IsDigit(currChar);
                    }
                }

                // Finish and output pagging parse
                if (statementEnd)
                {
                    // A statement that did not open with SELECT cannot be paged. In parameter mode
                    // the method returns before this.query is written, so the text stays
                    // unchanged.
                    if (!paging && topEnabled)
                        if (parameterMode)
                            return;
                        else
                            throw new InvalidOperationException("Paging execute allowed only for select statements.");

                    // Appends the limit at the semicolon or at the end of the text. After a
                    // trailing line comment it starts on a new line so the comment does not
                    // swallow it. With page 20 and page size 10, "select * from t" becomes "select
                    // * from t limit 20,10".
                    if (topEnabled && pos != 0)
                    {
                        string topParse = (startQuote == '-' ? "\r\n" : " ") + "limit " + page + "," + offset;
                        query = query.Insert(pos, topParse);
                        queryLength = query.Length;
                        pos = pos + topParse.Length - 1;
                    }

                    // Resets the per-statement flags so the next statement is judged afresh,
                    // including whether it opens with SELECT.
                    multiParseEnabled = true;
                    paging = false;
                    topEnabled = false;
                    startQueryPosition = -1;
                    offsetEnabled = false;
                    limitSeen = false;
                }

                pos++;
            }

            // A first value still pending when the scan ends is rewritten to page,count the same
            // way.
            if (addToken != null)
            {
                Token removeToken = (Token)addToken;
                String replaceString = this.page.ToString() + "," + GetUserTopValue(removeToken, parameterMode);
                query = query.Remove(removeToken.StartPosition, removeToken.EndPosition - removeToken.StartPosition);
                query = query.Insert(removeToken.StartPosition, replaceString);
            }

            this.query = query;
        }

        /// <summary>
        /// Must run before the first SerializeCommand call. It rewinds the cursor and marker count
        /// and clears the user-defined flag. In paging mode with parameters, it copies the
        /// command's parameters so the ones consumed can be struck off.
        /// </summary>
        public void ResetState()
        {
            userDefinied = false;
            position = 0;
            namedParamNo = 0;
            
            if( commandMulti && command.ShouldSerializeParameters() )
            {
                listOfUsedParams = new ArrayList( command.Parameters );
            
            }
            else 
                listOfUsedParams = null;        
        }


        /// <summary>
        /// Runs one serialization pass and discards its output, which moves position past the next
        /// statement and still updates the parameter bookkeeping.
        /// </summary>
        public void SkipSerialization()
        {
            int len;
            ArrayList outParams;
            SerializeCommand(out len, out outParams);
        }

        /// <summary>
        /// Scans from position to the end of the text, or to the first unquoted semicolon when
        /// MultiExecution is off. It writes the text in the command's encoding and replaces each
        /// marker. It returns the stream's buffer with a terminating zero byte, and len counts the
        /// bytes up to and including that zero. It returns null at the end of the text, for a blank
        /// remainder, for the collecting mode, and for an empty user-defined pass.
        /// </summary>
        public byte[] SerializeCommand(out int len, out ArrayList outParams)
        {
            // After a user-defined statement has been sent whole, further calls produce nothing.
            if( userDefinied)
            {
                len = 0;
                outParams = null;
                return null;
            }
            
            len = 0;
            outParams = null;

            int current = position;
            int start = current;

            char startQuote = '\0';
            char previousStartQuote = startQuote;

            int queryLength = query?.Length ?? 0;
            // Nothing is left to send, so leftover parameters are checked and the caller receives
            // null.
            if (start >= queryLength)
            {
                Cleanup();
                return null;
            }
            bool multiExecution = command.MultiExecution;
            bool serializeParameters = command.ShouldSerializeParameters();
            MySqlParameterCollection usedParams = null;

            // value to return
            MemoryStream ms;
            if (commandMulti)
            {
                ms = new MemoryStream();
                outParams = new ArrayList();
            }
            else
                ms = null;

            // Stays true only while every character scanned is whitespace or a control character;
            // a blank remainder returns null without writing anything.
            bool enableMulti = true;
            char lastChar = '\0';
            bool expectBegin = true;
            // Set right after CREATE or ALTER so that DEFINER, PROCEDURE, FUNCTION, TRIGGER or
            // EVENT can mark the text as user-defined.
            bool expectCallOnly = false;
            // Records the first marker style seen. '@' and ':' are both stored as ':', so they may
            // be mixed with each other but not with '?'.
            char expectingParameterChar = '\0';

            Encoding encoding = commandMulti ? command.Encoding : null;
            while (current < queryLength)
            {
                lastChar = query[current];

                // Consumes the separator and stops, so the next call starts at the following
                // statement.
                if (!multiExecution && lastChar == ';' && commandMulti && startQuote == 0 )
                {
                    current++;
                    break;
                }

                bool isWhiteSpace = Char.IsWhiteSpace(lastChar) || Char.IsControl(lastChar);

                enableMulti = enableMulti ? isWhiteSpace : false;

                char tmpChar;

                // handle escapes and end of string.
                if (startQuote == '\\')
                {
                    startQuote = previousStartQuote;
                }
                else switch (lastChar)
                {
                    case '\n':
                    case '\r':
                        if (startQuote == '-') startQuote = '\0';
                        break;

                    case '-':
                        if (startQuote == 0 &&
                            current + 1 < queryLength &&
                            query[current + 1] == '-')
                            startQuote = '-';
                        break;

                    case '#':
                        if (startQuote == 0)
                            startQuote = '-';
                        break;

                    case '/':
                        if (startQuote == 0 &&
                            current + 1 < queryLength &&
                            query[current + 1] == '*')
                            startQuote = '*';
                        break;

                    case '\"':
                    case '\'':
                        if (startQuote == 0)
                            startQuote = lastChar;
                        else if (startQuote == lastChar)
                            startQuote = '\0';
                        break;

                    case '*':
                        if (startQuote == '*' &&
                            current + 1 < queryLength &&
                            query[current + 1] == '/')
                            startQuote = '\0';
                        break;

                    case '`':
                        if (startQuote == '`')
                            startQuote = '\0';
                        else if (startQuote == 0)
                            startQuote = '`';
                        break;

                    case '\\':
                        previousStartQuote = startQuote;
                        startQuote = '\\';
                        break;

                    // Markers inside strings, identifiers or comments are plain text, and '@' is
                    // plain text when parameters are not serialized.
                    case '?':
                    case ':':
                    case '@':
                        if (startQuote == 0)
                        {
                            expectBegin = false;
                        }

                        if (startQuote != 0 || (lastChar == '@' && !serializeParameters))
                            break;

                        // start2 is the index just past the marker character; for a named marker,
                        // current then moves over the name.
                        int start2 = ++current;

                        // Named markers take the following letters, digits and underscores as
                        // their name; '?' takes no name.
                        if (lastChar != '?')
                        {
                            while (current < queryLength)
                            {
                                tmpChar = Utils.ToUpperInvariant(query[current]);
                                if (('0' <= tmpChar && tmpChar <= '9') ||
                                    ('A' <= tmpChar && tmpChar <= 'Z') ||
                                    tmpChar == '_'
                                    )
                                    current++;
                                else
                                    break;
                            }
                        }

                        // A ':' or '@' with no name after it is left in the text, and scanning
                        // resumes at the next character.
                        if (current <= start2 && lastChar != '?')
                            continue;

                        if (expectingParameterChar != 0)
                        {
                            if ((lastChar == '?') != (expectingParameterChar == '?'))
                                throw new InvalidOperationException(ErrorMessages.GetString("NamedUnnamedParameters"));
                        }
                        else
                        {
                            expectingParameterChar = lastChar == '?' ? lastChar : ':';
                        }

                        namedParamNo++;

                        // Example names: the third '?' becomes "Param3", ":id" becomes "id", and
                        // "@id" keeps its '@' as "@id".
                        string paramName = ((lastChar == '?')
                            ? "Param" + namedParamNo
                            : (lastChar == ':') ?
                                query.Substring(start2, current - start2) :
                                (lastChar == '@') ?
                                    query.Substring(start2 - 1, current - start2 + 1) :
                                    throw new InvalidOperationException("Invalid parameter mark.")
                        );

                        // Collecting mode: each parameter the text uses is cloned into usedParams
                        // once per name (every time for '?'). An unknown '@' name is skipped, and
                        // other unknown names get an empty parameter.
                        if (!commandMulti)
                        {
                            int index = command.Parameters.IndexOf(paramName);
                            if (index == -1 && lastChar == '@')
                                continue;

                            int indexClone;
                            if (usedParams == null)
                                usedParams = new MySqlParameterCollection(null);

                            indexClone = usedParams.IndexOf(paramName);
                            if (indexClone != -1 && lastChar != '?')
                                continue;

                            MySqlParameter newparam;
                            if (index == -1)
                            {
                                newparam = new MySqlParameter();
                                newparam.ParameterName = paramName;
                            }
                            else
                            {
                                newparam = (MySqlParameter)command.Parameters[index].Clone();
                            }

                            usedParams.Add(newparam);
                            continue;
                        }

                        // Without parameter serialization the marker text is copied later as part
                        // of the surrounding text.
                        if (!serializeParameters)
                            continue;

                        MySqlParameterCollection parameters = command.Parameters;
                        MySqlConnection conn = command.Session;
                        MySqlParameter p;

                        switch (lastChar)
                        {
                            case '?':
                                // Positional markers map to the parameters in order, so a text
                                // with more '?' markers than parameters throws.
                                if (namedParamNo - 1 < parameters.Count)
                                   p = parameters[namedParamNo - 1];

                                   else
                                      throw new InvalidOperationException(String.Format(ErrorMessages.GetString("ParamIndexMissing"), namedParamNo - 1));
                                break;
                            case ':':
                                    p = parameters[paramName];
                                    break;
                            case '@':

                                // An '@' name with no matching parameter stays in the text as
                                // written.
                                int indp = parameters.IndexOf(paramName);
                                if (indp == -1)
                                    continue;

                                p = parameters[indp];
                                break;

                            default:
                                throw new InvalidOperationException("Invalid parameter mark.");
                        }

                        // Strikes the parameter off so Cleanup does not report it as missing.
                        if (listOfUsedParams != null)
                            listOfUsedParams.Remove(p);

                        object val = p.SerializeValue();
                        byte[] buffer = null;
                        int bufferLen = 0;
                        string valToInsert;
                        // In paging execution the value travels separately, so only a "?" goes
                        // into the text and the parameter is returned through outParams.
                        if (commandPaging)
                        {
                            valToInsert = "?";
                            outParams.Add(p);
                        }
                        else if (val == null || Convert.IsDBNull(val))
                        {
                            valToInsert = "NULL";
                        }
                        else
                        {
                            MySqlConnection c = this.command.Connection;
                            switch (p.MySqlType)
                            {
                                // Text values become bytes through TypeMapper.ToByteString, and
                                // valToInsert supplies only the opening quote. The bytes and the
                                // closing quote are written after the text.
                                case MySqlType.Char:
                                case MySqlType.Text:
                                case MySqlType.VarChar:

                                    if (val is MySqlText)
                                    {
                                        MySqlText t = (MySqlText)val;
                                        if (t.IsNull)
                                        {
                                            valToInsert = "NULL";
                                            buffer = null;
                                            break;
                                        }

                                        t.Unicode = c.Unicode;
                                        buffer = TypeMapper.ToByteString(t.GetBuffer(), (int)t.Length);

                                        // When ToByteString hands back the same array, only the
                                        // first t.Length bytes are valid; otherwise the whole
                                        // returned array is used.
                                        if (buffer == t.GetBuffer())
                                            bufferLen = (int)t.Length;
                                        else
                                            bufferLen = buffer.Length;

                                    }
                                    else if (val is char[])
                                    {
                                        // On a Unicode connection the characters are first encoded
                                        // as UTF-8 before the conversion.
                                        if (c.Unicode)
                                        {
                                            byte[] tmpbuffer = Encoding.UTF8.GetBytes((char[])val);
                                            buffer = TypeMapper.ToByteString(tmpbuffer, tmpbuffer.Length);
                                        }
                                        else
                                            buffer = TypeMapper.ToByteString((char[])val);

                                        bufferLen = buffer.Length;
                                    }
                                    else if (val is byte[])
                                    {
                                        byte[] valBytes = (byte[])val;
                                        bufferLen = valBytes.Length;
                                        buffer = TypeMapper.ToByteString(valBytes, bufferLen);

                                        if (buffer != valBytes)
                                            bufferLen = buffer.Length;
                                    }
                                    else
                                    {
                                        if (c.Unicode)
                                        {
                                            byte[] tmpbuffer = Encoding.UTF8.GetBytes(val.ToString());
                                            buffer = TypeMapper.ToByteString(tmpbuffer, tmpbuffer.Length);
                                        }
                                        else
                                            buffer = TypeMapper.ToByteString(val.ToString());

                                        bufferLen = buffer.Length;
                                    }

                                    valToInsert = "'";
                                    break;


                                case MySqlType.Binary:
                                case MySqlType.VarBinary:
                                    if (val is MySqlBinaryString)
                                    {
                                        if (((INullable)val).IsNull)
                                        {
                                            valToInsert = "NULL";
                                            buffer = null;
                                            break;
                                        }

                                        byte[] binaryBytes = ((MySqlBinaryString)val).Buffer;
                                        bufferLen = binaryBytes.Length;
                                        buffer = TypeMapper.ToByteString(binaryBytes, bufferLen);

                                        if (buffer != binaryBytes)
                                            bufferLen = buffer.Length;
                                    }
                                    else if (val is byte[])
                                    {
                                        buffer = (byte[])val;
                                        buffer = TypeMapper.ToByteString(buffer, buffer.Length);
                                        bufferLen = buffer.Length;
                                    }
                                    else
                                    {
                                        if (c.Unicode)
                                        {
                                            byte[] tmpbuffer = Encoding.UTF8.GetBytes(val.ToString());
                                            buffer = TypeMapper.ToByteString(tmpbuffer, tmpbuffer.Length);
                                        }
                                        else
                                            buffer = TypeMapper.ToByteString(val.ToString());

                                        bufferLen = buffer.Length;
                                    }

                                    valToInsert = "'";
                                    break;

                                // A value that is not a MySqlBlob must be a byte array here.
                                case MySqlType.Blob:
                                    byte[] buf = null;

                                    if (val is MySqlBlob)
                                    {
                                        if (((INullable)val).IsNull)
                                        {
                                            valToInsert = "NULL";
                                            buffer = null;
                                            break;
                                        }

                                        MySqlBlob b = (MySqlBlob)val;

                                        buf = b.GetBuffer();
                                        bufferLen = (int)b.Length;
                                    }

                                    else
                                    {
                                        buf = (byte[])val;
                                        bufferLen = buf.Length;
                                    }

                                    buffer = TypeMapper.ToByteString(buf, bufferLen);
                                    if (buffer != buf)
                                        bufferLen = buffer.Length;

                                    valToInsert = "'";
                                    break;

                                // Invariant formatting keeps '.' as the decimal separator whatever
                                // the current culture is.
                                case MySqlType.Float:
                                    valToInsert = Convert.ToSingle(val).ToString(NumberFormatInfo.InvariantInfo);
                                    break;
                                case MySqlType.Double:
                                    valToInsert = Convert.ToDouble(val).ToString(NumberFormatInfo.InvariantInfo);
                                    break;
                                case MySqlType.Decimal:
                                    if (val is MySqlDecimal)
                                    {
                                        if (((INullable)val).IsNull)
                                        {
                                            valToInsert = "NULL";
                                            break;
                                        }

                                        valToInsert = ((MySqlDecimal)val).ToString();
                                    }
                                    else
                                        valToInsert = Convert.ToDecimal(val).ToString("", NumberFormatInfo.InvariantInfo);
                                    break;
                                case MySqlType.Date:
                                    valToInsert = '\'' + ((DateTime)val).ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) + '\'';
                                    break;

                                case MySqlType.DateTime:
                                    valToInsert = '\'' + ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + '\'';
                                    break;
                                case MySqlType.Time:
                                    // Written as days and time, each as two digits: 1 day 2 hours
                                    // 3 minutes 4 seconds becomes '01 02:03:04'.
                                    TimeSpan ts = (TimeSpan)val;
                                    string format = "'{0} {1}:{2}:{3}'";
                                    valToInsert = String.Format(format, ts.Days.ToString("d2"),
                                        ts.Hours.ToString("d2"),
                                        ts.Minutes.ToString("d2"),
                                        ts.Seconds.ToString("d2"));

                                    break;
                                case MySqlType.TimeStamp:
                                    valToInsert = '\'' + ((DateTime)val).ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo) + '\'';
                                    break;
                                case MySqlType.Bit:
                                    // Goes through Int64 and is then reinterpreted as unsigned, so
                                    // -1 is written as 18446744073709551615.
                                    valToInsert = ((UInt64)Convert.ToInt64(val)).ToString(NumberFormatInfo.InvariantInfo);
                                    break;
                                default:
                                    valToInsert = val.ToString();
                                    break;
                            }
                        }

                        // Reserves room for the text before the marker and the value at the
                        // encoding's maximum bytes per char, plus the escaped buffer and its closing quote. The exact
                        // length is set by ms.Position, not SetLength.
                        int newLen = (int)ms.Position + encoding.GetMaxByteCount(start2 - start - 1) + encoding.GetMaxByteCount(valToInsert.Length);

                        if (buffer != null)
                            newLen += bufferLen + 1;

                        // 16777216 is 16 MiB; above that size the capacity is set to the exact
                        // need. Below it, SetLength grows the stream.
                        if (newLen > 16777216 && newLen > ms.Capacity)
                            ms.Capacity = newLen;

                        // SetLength makes the array from GetBuffer long enough for the direct
                        // encoder writes that follow.
                        ms.SetLength(newLen);

                        byte[] streamBuffer = ms.GetBuffer();
                        int streamPosition = (int)ms.Position;
                        
                        // Copies the text from start up to, but not including, the marker
                        // character. For "select ?" with start 0 and start2 8, that is 7
                        // characters, followed by the value.
                        streamPosition += encoding.GetBytes(query, start, start2 - start - 1, streamBuffer, streamPosition);
                        streamPosition += encoding.GetBytes(valToInsert, 0, valToInsert.Length, streamBuffer, streamPosition);
                        ms.Position = streamPosition;

                        // The next copy resumes after the marker and its name, so the marker text
                        // never reaches the output.
                        start = current;

                        if (buffer != null)
                        {
                            ms.Write(buffer, 0, bufferLen);
                            ms.WriteByte((byte)'\'');
                        }

                        // current already points past the marker, so the loop's increment is
                        // skipped.
                        continue;

                    case 'C':
                    case 'c':
                        // CREATE or ALTER must open the statement; the scan jumps over the keyword
                        // and starts looking for a user-defined object word.
                        if (expectBegin &&
                            startQuote == 0 &&
                            current + 6 < queryLength &&
                            (query[current + 1] == 'r' || query[current + 1] == 'R') &&
                            (query[current + 2] == 'e' || query[current + 2] == 'E') &&
                            (query[current + 3] == 'a' || query[current + 3] == 'A') &&
                            (query[current + 4] == 't' || query[current + 4] == 'T') &&
                            (query[current + 5] == 'e' || query[current + 5] == 'E'))
                        {
                            current = current + 6;
                            expectCallOnly = true;
                        }
                        break;
                    
                    case 'A':
                    case 'a':
                        if (expectBegin &&
                            startQuote == 0 &&
                            current + 5 < queryLength && 
                            (query[current + 1] == 'l' || query[current + 1] == 'L') && 
                            (query[current + 2] == 't' || query[current + 2] == 'T') && 
                            (query[current + 3] == 'e' || query[current + 3] == 'E') &&
                            (query[current + 4] == 'r' || query[current + 4] == 'R'))
                        {
                            current = current + 5;
                            expectCallOnly = true;
                        }
                        break;
                    
                    case 'D':
                    case 'd':
                        // Each object word requires at least one character after it, and is
                        // matched without regard to case.
                        if (startQuote == 0 && 
                            expectCallOnly && 
                            current + 7 < queryLength && 
                            String.Compare(query, current, "definer", 0, 7, true, CultureInfo.InvariantCulture) == 0)
                            userDefinied = true;
                        break;
                    
                    case 'P':
                    case 'p':
                        if (startQuote == 0 &&
                            expectCallOnly &&
                            current + 9 < queryLength &&
                            String.Compare(query, current, "procedure", 0, 9, true, CultureInfo.InvariantCulture) == 0)
                            userDefinied = true;
                        break;
                    
                    case 'F':
                    case 'f':
                        if (startQuote == 0 &&
                            expectCallOnly &&
                            current + 8 < queryLength &&
							String.Compare(query, current, "function", 0, 8, true, CultureInfo.InvariantCulture) == 0)
                            userDefinied = true;
                        break;
                    
                    case 'T':
                    case 't':
                        if (startQuote == 0 &&
                            expectCallOnly &&
                            current + 7 < queryLength &&
                            String.Compare(query, current, "trigger", 0, 7, true, CultureInfo.InvariantCulture) == 0)
                            userDefinied = true;
                        break;
            
                    case 'E':
                    case 'e':
                        if (startQuote == 0 &&
                            expectCallOnly &&
                            current + 5 < queryLength && 
                            String.Compare(query, current, "event", 0, 5, true, CultureInfo.InvariantCulture) == 0)
                            userDefinied = true;
                        break;
            
                    default:
                        if (!isWhiteSpace && startQuote == 0)
                        { 
                            expectCallOnly = false;
                            expectBegin = false;
                        }
                        break;
                }

                // A user-defined statement is encoded whole, ignoring the cursor and any bytes
                // already written. The array has one extra element that stays zero, and len
                // includes it. Without an encoding (collecting mode) nothing is returned.
                if (userDefinied)
                {
                    if (encoding == null)
                        return null;

                    byte[] bytes;

                    // On a non-Unicode connection the array is sized by character count.
                    if (command.Connection.Unicode)
                        bytes = new byte[encoding.GetByteCount(query) + 1];
                    else
                        bytes = new byte[query.Length + 1];

                    len = encoding.GetBytes(query, 0, query.Length, bytes, 0) + 1;
                    return bytes;
                }

                current++;
            } // while 

            // Saves where this pass stopped, past the consumed semicolon if there was one.
            position = current;

            // Collecting mode ends by giving the gathered parameters to the command.
            if (!commandMulti)
            {
                command.CloneParameters(usedParams);
                return null;
            }
            if (enableMulti)
            {
                Cleanup();
                return null;
            }

            if (start < query.Length)
            {
                // When the last character scanned is a semicolon it is left out of the output,
                // while position still points past it.
                if (lastChar == ';')
                    current--;

                int newLen = (int)ms.Position + encoding.GetMaxByteCount(current - start);

                if (newLen > 16777216 && newLen > ms.Capacity)
                    ms.Capacity = newLen;

                ms.SetLength(newLen);
                int streamPosition = encoding.GetBytes(query, start, current - start, ms.GetBuffer(), (int)ms.Position);
                // Advances the stream by the number of bytes just encoded; GetBytes returns a
                // count here, not a position.
                ms.Seek(streamPosition, SeekOrigin.Current);
            }

            ms.WriteByte(0);

            // The returned array can be longer than len; only the first len bytes belong to the
            // statement.
            len = (int)ms.Position;
            return ms.GetBuffer();
        }

        /// <summary>
        /// Runs when the text is exhausted. Any parameter still in listOfUsedParams was never
        /// matched by a marker, and only the first leftover is examined. The check is skipped when
        /// a command parameter has the name captured from a limit value, or when that name is "?".
        /// It is also skipped when the leftover is an output or return-value parameter.
        /// </summary>
        private void Cleanup()
        {
            if (commandMulti && listOfUsedParams != null && listOfUsedParams.Count > 0)
            {
                int foundInSecondPos = 0;
                string firstDuplicateParam = ((MySqlParameter)listOfUsedParams[0]).ParameterName;

                foreach (MySqlParameter prm in command.Parameters)
                {
                    if (prm.ParameterName == paramName || paramName == "?")
                        return;

                    if (prm.ParameterName == firstDuplicateParam)
                    {
                        if (prm.Direction == ParameterDirection.Output) return;
                        if (prm.Direction == ParameterDirection.ReturnValue) return;
                        foundInSecondPos++;
                    }
                }

                // More than one command parameter with the leftover's name is reported as a
                // duplicate; otherwise the parameter is reported as missing.
                if (foundInSecondPos > 1)
                {
                    throw new InvalidOperationException(String.Format(ErrorMessages.GetString("ParamDuplicated"), firstDuplicateParam));
                }
                else
                {
                    throw new InvalidOperationException(String.Format(ErrorMessages.GetString("ParamMissing"), firstDuplicateParam));
                }
            }
        }

        /// <summary>
        /// Index in the text where the next SerializeCommand call will start.
        /// </summary>
        public int GetPosition()
        {
            return position;
        }

        public Encoding GetEncoding()
        {
            return command.Encoding;
        }

		/// <summary>
		/// Returns the text after any paging rewrite by ParseQuery.
		/// </summary>
		public string GetCommandText()
		{
			return this.query;
		}
    }
}
