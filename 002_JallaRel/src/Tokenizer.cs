/*
 * Splits source text into tokens: whitespace, comments, quoted strings, delimited and prefixed
 * identifiers, numbers, words looked up as keywords, and symbols matched longest-first from a
 * table. Input is either a whole string or a TextReader read through an 8192-char window; the
 * peek, read and skip helpers refill that window when the read point reaches the end of a full
 * buffer, and carry partly read token and marked text across the refill in StringBuilders. Next
 * and PeekToken both call ReadToken with the current token, which seeds line tracking from it and,
 * for string input, resumes at its Limit. ParseOptions flags choose what is skipped, kept or
 * case-folded.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Text;
using System.IO;

internal sealed partial class Tokenizer
{
	/// <summary>
	/// Window size for reader input; a window holding exactly this many chars means the reader may
	/// have more, so the helpers refill only when bufferLength equals it.
	/// </summary>
	private const int BufferSize = 8192;
	/// <summary>
	/// Returned by the helpers past the end; because the text may itself contain U+FFFF, callers
	/// confirm with IsEndOfText.
	/// </summary>
	private const char EndChar = '\uFFFF';
	/// <summary>
	/// ReadToken tries symbols of 3, then 2, then 1 characters.
	/// </summary>
	private const int MaxSymbolLength = 3;
	private string buffer;
	/// <summary>
	/// Characters consumed since the start of the source; a refill resets bufferIndex but leaves
	/// this alone.
	/// </summary>
	private int position;
	private TextReader reader;
	/// <summary>
	/// Valid chars in buffer; for reader input the buffer string is always BufferSize long and
	/// padded past this point.
	/// </summary>
	private int bufferLength;
	private int bufferIndex;
	/// <summary>
	/// Buffer index where the current token's text begins; moved forward past skipped whitespace,
	/// comments and dropped quotes.
	/// </summary>
	private int tokenStart;
	/// <summary>
	/// Characters TokenText cuts from the end, 1 when a closing quote is dropped.
	/// </summary>
	private int trimEnd;
	/// <summary>
	/// Buffer index set by MarkStart; TakeMarked sets it to -1, and FillBuffer preserves marked
	/// text only while it is 0 or more.
	/// </summary>
	private int markIndex;
	/// <summary>
	/// Holds token text once it has crossed a refill; null while the text still lies within buffer.
	/// </summary>
	private StringBuilder tokenBuilder;
	private StringBuilder markBuilder;
	private ParseOptions options;
	private Hashtable symbols;
	private Hashtable keywords;
	private char[] quoteChars;
	private char openChar;
	private char closeChar;
	private char altCloseChar;
	private char prefixChar;
	private string[] lineComments;
	private string blockCommentStart;
	private string blockCommentEnd;
	private string decimalSeparator;
	private Token current;
	private Token previous;
	private Token peeked;
	/// <summary>
	/// Captured once when the type initializes; TryConsume and LookingAt compare with this
	/// culture's rules, not ordinally.
	/// </summary>
	private static CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
	
	public Tokenizer(string text, ParseOptions parseOptions) : this(text, TokenizerTables.Keywords, TokenizerTables.Symbols, parseOptions)
	{
	}
	
	public Tokenizer(string text, Hashtable keywordTable, Hashtable symbolTable, ParseOptions parseOptions) : this(keywordTable, symbolTable, parseOptions)
	{
		buffer = text;
		Reset();
	}
	
	public Tokenizer(TextReader textReader, ParseOptions parseOptions) : this(textReader, TokenizerTables.Keywords, TokenizerTables.Symbols, parseOptions)
	{
	}
	
	public Tokenizer(TextReader textReader, Hashtable keywordTable, Hashtable symbolTable, ParseOptions parseOptions) : this(keywordTable, symbolTable, parseOptions)
	{
		reader = textReader;
		Reset();
	}
	
	public void Reset()
	{
		// Token.Empty has Limit 0, so the next ReadToken starts at the beginning.
		previous = current = Token.Empty;
		peeked = null;
		bufferIndex = 0;
		position = 0;
		tokenStart = 0;
		tokenBuilder = null;
		// Reader input loads its first window only when buffer is null, which SetSourceReader
		// ensures; string input takes its length, or 0 for null.
		if (reader != null)
		{
			if (buffer == null)
			{
				bufferLength = 0;
				FillBuffer();
				return;
			}
		}
		else
		{
			bufferLength = ((buffer == null) ? (0) : (buffer.Length));
		}
	}
	
	public Token Previous()
	{
		return previous;
	}
	
	/// <summary>
	/// Uses the token cached by PeekToken when there is one, so a peek is never read twice;
	/// otherwise reads on from current.
	/// </summary>
	public Token Next()
	{
		previous = current;
		if (peeked != null)
		{
			current = peeked;
			peeked = null;
		}
		else
		{
			current = ReadToken(current);
		}
		return current;
	}
	
	/// <summary>
	/// Slides the unread tail of the window to the front and fills the rest from the reader; before
	/// the consumed part is dropped, text of a token or mark still in progress is copied into
	/// tokenBuilder or markBuilder so TokenText and TakeMarked can still return it whole.
	/// </summary>
	private void FillBuffer()
	{
		if (reader == null)
		{
			return;
		}
		// Consumed chars are kept only when a builder exists or the token began before
		// bufferIndex; under NoTokenText no new builder is made.
		if (tokenBuilder != null)
		{
			tokenBuilder.Append(buffer, 0, bufferIndex);
		}
		else if (tokenStart < bufferIndex && (options & ParseOptions.NoTokenText) == 0)
		{
			tokenBuilder = new StringBuilder(buffer.Substring(tokenStart, bufferIndex - tokenStart));
		}
		else
		{
			tokenStart = 0;
		}
		if (markIndex >= 0)
		{
			if (markBuilder != null)
			{
				markBuilder.Append(buffer, 0, bufferIndex);
			}
			else if (markIndex < bufferIndex)
			{
				markBuilder = new StringBuilder(buffer.Substring(markIndex, bufferIndex - markIndex));
			}
			else
			{
				markIndex = 0;
			}
		}
		char[] chars = new char[BufferSize];
		// With unread chars, bufferIndex 0 means the window holds only unread text and nothing can
		// be freed, so it throws; otherwise, e.g. bufferIndex 8000 with bufferLength 8192 moves
		// the last 192 chars to the front.
		if (bufferIndex < bufferLength)
		{
			if (bufferIndex == 0)
			{
				throw new ArgumentException("'CharBufferCapacity' to small.");
			}
			bufferLength -= bufferIndex;
			buffer.CopyTo(bufferIndex, chars, 0, bufferLength);
		}
		else
		{
			bufferLength = 0;
		}
		int read;
		// Reads until the window is full or the reader returns 0; a short fill marks end of input,
		// since later refills need bufferLength to equal BufferSize.
		while (bufferLength < BufferSize && (read = reader.Read(chars, bufferLength, BufferSize - bufferLength)) > 0)
		{
			bufferLength += read;
		}
		buffer = new string(chars);
		bufferIndex = 0;
	}
	/// <summary>
	/// Looks at the next char without consuming it, refilling once when a full window is used up.
	/// </summary>
	private char PeekChar()
	{
		if (bufferIndex < bufferLength)
		{
			return buffer[bufferIndex];
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
			if (bufferIndex < bufferLength)
			{
				return buffer[bufferIndex];
			}
		}
		return EndChar;
	}
	/// <summary>
	/// After a refill the tail sits at index 0 and bufferIndex is 0, so the offset is rebased on
	/// it: offset 2 from index 8191 reads index 2 of the new window, the same character.
	/// </summary>
	private char PeekChar(int offset)
	{
		int index = bufferIndex + offset;
		if (index < bufferLength)
		{
			return buffer[index];
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
			offset += bufferIndex;
			if (offset < bufferLength)
			{
				return buffer[offset];
			}
		}
		return EndChar;
	}
	/// <summary>
	/// Returns up to count chars from the read point, fewer near the end of input, without
	/// consuming any.
	/// </summary>
	private string PeekString(int count)
	{
		if (bufferIndex + count <= bufferLength)
		{
			return buffer.Substring(bufferIndex, count);
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
		}
		int available = bufferLength - bufferIndex;
		if (count <= available)
		{
			return buffer.Substring(bufferIndex, count);
		}
		return buffer.Substring(bufferIndex, available);
	}
	/// <summary>
	/// Consumes one char, advancing both bufferIndex and the absolute position.
	/// </summary>
	private char ReadChar()
	{
		if (bufferIndex < bufferLength)
		{
			position++;
			return buffer[bufferIndex++];
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
			if (bufferIndex < bufferLength)
			{
				position++;
				return buffer[bufferIndex++];
			}
		}
		return EndChar;
	}
	private void SkipChar()
	{
		if (bufferIndex < bufferLength)
		{
			position++;
			bufferIndex++;
			return;
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
			position++;
			bufferIndex++;
		}
	}
	/// <summary>
	/// Tells a real U+FFFF apart from the sentinel: true only when no unread char remains after
	/// trying a refill.
	/// </summary>
	private bool IsEndOfText()
	{
		if (bufferIndex < bufferLength)
		{
			return false;
		}
		if (bufferLength == BufferSize)
		{
			FillBuffer();
			return bufferIndex >= bufferLength;
		}
		return true;
	}
	/// <summary>
	/// Consumes value only if the input continues with it; value must be non-empty since value[0]
	/// is read, and the first-char test rejects quickly before the culture compare.
	/// </summary>
	private bool TryConsume(string value)
	{
		int length = value.Length;
		if (bufferLength - bufferIndex < length && bufferLength == BufferSize)
		{
			FillBuffer();
		}
		if (bufferLength - bufferIndex < length || buffer[bufferIndex] != value[0])
		{
			return false;
		}
		if (compareInfo.Compare(buffer, bufferIndex, length, value, 0, length, CompareOptions.None) == 0)
		{
			position += length;
			bufferIndex += length;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same test as TryConsume but leaves the read point where it was.
	/// </summary>
	private bool LookingAt(string value)
	{
		int length = value.Length;
		if (bufferLength - bufferIndex < length && bufferLength == BufferSize)
		{
			FillBuffer();
		}
		if (bufferLength - bufferIndex < length || buffer[bufferIndex] != value[0])
		{
			return false;
		}
		return compareInfo.Compare(buffer, bufferIndex, length, value, 0, length, CompareOptions.None) == 0;
	}
	/// <summary>
	/// Consumes count chars, or fewer if input ends first.
	/// </summary>
	private void Skip(int count)
	{
		if (bufferLength - bufferIndex < count && bufferLength == BufferSize)
		{
			FillBuffer();
		}
		int skipped = Math.Min(bufferLength - bufferIndex, count);
		position += skipped;
		bufferIndex += skipped;
	}
	/// <summary>
	/// Text from tokenStart to the read point minus trimEnd, or the builder content once the token
	/// crossed a refill; null under NoTokenText unless a builder exists.
	/// </summary>
	private string TokenText()
	{
		if (tokenBuilder == null)
		{
			if ((options & ParseOptions.NoTokenText) != 0)
			{
				return null;
			}
			return buffer.Substring(tokenStart, bufferIndex - tokenStart - trimEnd);
		}
		return tokenBuilder.ToString(0, tokenBuilder.Length);
	}
	public void MarkStart()
	{
		markIndex = bufferIndex;
	}
	/// <summary>
	/// Returns text from the mark to the read point with trim chars cut from the end, then clears
	/// the mark; a mark that crossed a refill is rebuilt from markBuilder plus the current window's
	/// consumed prefix.
	/// </summary>
	public string TakeMarked(int trim)
	{
		string result;
		if (markBuilder == null)
		{
			result = buffer.Substring(markIndex, bufferIndex - markIndex - trim);
		}
		else
		{
			if (bufferIndex != 0)
			{
				markBuilder.Append(buffer.Substring(0, bufferIndex));
			}
			result = markBuilder.ToString(0, markBuilder.Length - trim);
			markBuilder = null;
		}
		markIndex = -1;
		return result;
	}
	/// <summary>
	/// The trim is position minus token.End, so characters read past the position stored in
	/// token.End are cut from the marked text.
	/// </summary>
	public string TextSince(Token token)
	{
		return TakeMarked(position - token.End);
	}
	/// <summary>
	/// Line state starts from token.StartIndex() and LineNumber(); nextLine and nextLineStart
	/// advance as newlines are consumed and are copied into line and lineStart only after a skipped
	/// section, so a returned token carries the line state at its own start.
	/// </summary>
	private Token ReadToken(Token token)
	{
		if (buffer == null)
		{
			return Token.Null;
		}
		int lineStart = token.StartIndex();
		int line = token.LineNumber();
		int nextLineStart = lineStart;
		int nextLine = line;
		if (reader == null)
		{
			// String input resumes at the given token's Limit, which lets PeekToken and Next both
			// read on from current; reader input continues where it stopped.
			bufferIndex = position = token.Limit;
		}
		int start = position;
		tokenStart = bufferIndex;
		trimEnd = 0;
		tokenBuilder = null;
		// When the mark sits at the token start, skipped whitespace moves the mark too, so marked
		// text does not begin with it.
		bool markAtStart = markBuilder == null && markIndex == bufferIndex;
		char c = PeekChar();
		bool skipped;
		// Repeats while whitespace or comments were skipped, so spaces, a line comment and a block
		// comment in a row are all passed over before the token itself.
		do
		{
			skipped = false;
			// End of input closes the reader and returns an EndOfText token with empty text at the
			// current position.
			if (c == '\uffff' && IsEndOfText())
			{
				if (reader != null)
				{
					reader.Close();
				}
				return new Token(TokenKind.EndOfText, "", 0, start, start, lineStart, line);
			}
			// Every char up to ' ', control chars included, counts as whitespace.
			if (c <= ' ')
			{
				bool skipWhitespace = (options & ParseOptions.SkipWhitespace) != 0;
				while (true)
				{
					SkipChar();
					// '\n' starts a new line and '\r' only moves the line start, so "\r\n" counts
					// as one line that starts after the '\n'.
					if (c == '\n')
					{
						nextLine++;
						nextLineStart = position;
					}
					else if (c == '\r')
					{
						nextLineStart = position;
					}
					// Moving tokenStart along keeps the skipped chars out of the token text.
					if (skipWhitespace)
					{
						tokenStart = bufferIndex;
						if (markAtStart)
						{
							markIndex = bufferIndex;
						}
					}
					else if (tokenBuilder != null)
					{
						tokenBuilder.Append(c);
					}
					c = PeekChar();
					if (c == '\uffff' && IsEndOfText())
					{
						break;
					}
					if (c > ' ')
					{
						break;
					}
				}
			}
			if (position > start)
			{
				if ((options & ParseOptions.SkipWhitespace) == 0)
				{
					// Without SkipWhitespace the run is its own token, a LocatedToken so the line
					// state after it reaches the next ReadToken.
					return new LocatedToken(TokenKind.Whitespace, TokenText(), 0, start, position, lineStart, line, nextLineStart, nextLine);
				}
				skipped = true;
				start = position;
			}
			// Only the first matching marker is taken per pass; the outer loop handles any comment
			// that follows.
			for (int l = 0; l < lineComments.Length; l++)
			{
				string text = lineComments[l];
				if (TryConsume(text))
				{
					bool skipComment = (options & ParseOptions.SkipComments) != 0;
					skipped = true;
					if (skipComment)
					{
						tokenStart = bufferIndex;
					}
					else if (tokenBuilder != null)
					{
						tokenBuilder.Append(text);
					}
					c = PeekChar();
					// Each pass tests the char obtained by the step before, then reads the next;
					// the loop ends at a newline or at end of input.
					while (true)
					{
						if (c == '\n')
						{
							nextLine++;
							nextLineStart = position;
							c = PeekChar();
							break;
						}
						if (c == '\r')
						{
							nextLineStart = position;
						}
						c = ReadChar();
						if (c == '\uffff' && IsEndOfText())
						{
							break;
						}
						if (skipComment)
						{
							tokenStart = bufferIndex;
						}
						else if (tokenBuilder != null)
						{
							tokenBuilder.Append(c);
						}
					}
					if (skipComment)
					{
						start = position;
					}
					else
					{
						// A kept line comment is a plain Token carrying the line state from before
						// the comment.
						return new Token(TokenKind.Comment, TokenText(), 0, start, position, lineStart, line);
					}
					break;
				}
			}
			if (TryConsume(blockCommentStart))
			{
				// A block comment whose body begins with '!' is returned as a token even under
				// SkipComments.
				bool skipBlock = (options & ParseOptions.SkipComments) != 0 && PeekChar() != '!';
				skipped = true;
				if (skipBlock)
				{
					tokenStart = bufferIndex;
				}
				else if (tokenBuilder != null)
				{
					tokenBuilder.Append(blockCommentStart);
				}
				// Runs until blockCommentEnd is consumed or input ends, so an unclosed comment
				// takes the rest of the text.
				while (true)
				{
					if (TryConsume(blockCommentEnd))
					{
						c = PeekChar();
						if (skipBlock)
						{
							tokenStart = bufferIndex;
							break;
						}
						if (tokenBuilder != null)
						{
							tokenBuilder.Append(blockCommentEnd);
							break;
						}
						break;
					}
					else
					{
						c = ReadChar();
						if (c == '\n')
						{
							nextLine++;
							nextLineStart = position;
						}
						else if (c == '\r')
						{
							nextLineStart = position;
						}
						else if (c == '\uffff' && IsEndOfText())
						{
							break;
						}
						if (skipBlock)
						{
							tokenStart = bufferIndex;
						}
						else if (tokenBuilder != null)
						{
							tokenBuilder.Append(c);
						}
					}
				}
				if (skipBlock)
				{
					start = position;
				}
				else
				{
					return new LocatedToken(TokenKind.Comment, TokenText(), 0, start, position, lineStart, line, nextLineStart, nextLine);
				}
			}
			// Line state advances only here, after something was skipped, so the token that
			// follows records the line it starts on.
			line = nextLine;
			lineStart = nextLineStart;
		}
		while (skipped);
		// A string ends only at the quote char that opened it; other quote chars inside are plain
		// text.
		for (int m = 0; m < quoteChars.Length; m++)
		{
			char quote = quoteChars[m];
			if (c == quote)
			{
				SkipChar();
				// Without KeepStringQuotes the text starts after the opening quote, and trimEnd
				// drops the closing one.
				if ((options & ParseOptions.KeepStringQuotes) == 0)
				{
					tokenStart = bufferIndex;
				}
				while (true)
				{
					c = ReadChar();
					if (c == '\n')
					{
						nextLine++;
						nextLineStart = position;
					}
					else if (c == '\r')
					{
						nextLineStart = position;
					}
					else if (c == '\\' && (options & ParseOptions.BackslashEscapes) != 0)
					{
						if (tokenBuilder != null)
						{
							tokenBuilder.Append(c);
						}
						c = ReadChar();
					}
					else
					{
						if (c == quote)
						{
							if ((options & ParseOptions.KeepStringQuotes) != 0)
							{
								if (tokenBuilder != null)
								{
									tokenBuilder.Append(c);
								}
							}
							else
							{
								trimEnd = 1;
							}
							break;
						}
						// An unclosed string runs to the end of input.
						if (c == '\uffff' && IsEndOfText())
						{
							break;
						}
					}
					if (tokenBuilder != null)
					{
						tokenBuilder.Append(c);
					}
				}
				return new LocatedToken(TokenKind.String, TokenText(), 0, start, position, lineStart, line, nextLineStart, nextLine);
			}
		}
		// A name opened with openChar ends at the next openChar, one opened with closeChar ends at
		// altCloseChar; e.g. if closeChar were '[' and altCloseChar ']', [my col] would give
		// Identifier text my col.
		if (c == openChar || c == closeChar)
		{
			char closing = (c == openChar) ? (openChar) : (altCloseChar);
			SkipChar();
			bool keepQuotes = (options & ParseOptions.KeepIdentifierQuotes) != 0;
			if (!keepQuotes)
			{
				tokenStart = bufferIndex;
			}
			while (true)
			{
				c = ReadChar();
				if (c == closing)
				{
					if (keepQuotes)
					{
						if (tokenBuilder != null)
						{
							tokenBuilder.Append(c);
						}
					}
					else
					{
						trimEnd = 1;
					}
					break;
				}
				if (c == '\n')
				{
					nextLine++;
					nextLineStart = position;
				}
				else if (c == '\r')
				{
					nextLineStart = position;
				}
				else if (c == '\uffff' && IsEndOfText())
				{
					break;
				}
				if (tokenBuilder != null)
				{
					tokenBuilder.Append(c);
				}
			}
			return new LocatedToken(TokenKind.Identifier, TokenText(), 0, start, position, lineStart, line, nextLineStart, nextLine);
		}
		// The prefix stays in the text only with KeepIdentifierQuotes; a prefix with no name chars
		// after it yields an Identifier with empty text.
		if (c == prefixChar)
		{
			SkipChar();
			if ((options & ParseOptions.KeepIdentifierQuotes) == 0)
			{
				tokenStart = bufferIndex;
			}
			c = PeekChar();
			if (char.IsLetterOrDigit(c) || c == '_' || c == '$')
			{
				do
				{
					SkipChar();
					if (tokenBuilder != null)
					{
						tokenBuilder.Append(c);
					}
					c = PeekChar();
				}
				while (char.IsLetterOrDigit(c) || c == '_' || c == '$');
			}
			string name = TokenText();
			// UpperCase wins over LowerCase; both fold with the current culture here, while the
			// word path upper-cases with the invariant culture.
			if ((options & ParseOptions.UpperCase) != 0 && name != null)
			{
				name = name.ToUpper();
			}
			else if ((options & ParseOptions.LowerCase) != 0 && name != null)
			{
				name = name.ToLower();
			}
			return new Token(TokenKind.Identifier, name, 0, start, position, lineStart, line);
		}
		if (c >= '0' && c <= '9')
		{
			do
			{
				SkipChar();
				if (tokenBuilder != null)
				{
					tokenBuilder.Append(c);
				}
				c = PeekChar();
			}
			while (c >= '0' && c <= '9');
			// The separator counts only when a digit follows it: with ".", "3.14" is one number,
			// but "3.x" stops at 3.
			if (decimalSeparator != null && LookingAt(decimalSeparator))
			{
				int length = decimalSeparator.Length;
				char next = PeekChar(length);
				if (next >= '0' && next <= '9')
				{
					if (tokenBuilder != null)
					{
						tokenBuilder.Append(decimalSeparator);
					}
					Skip(length);
					c = next;
					do
					{
						SkipChar();
						if (tokenBuilder != null)
						{
							tokenBuilder.Append(c);
						}
						c = PeekChar();
					}
					while (c >= '0' && c <= '9');
				}
			}
			// A letter right after the digits makes a NumericWord that runs over letters, digits,
			// '+' and '-', e.g. 1e+5 or 12px.
			if (char.IsLetter(c))
			{
				while (true)
				{
					SkipChar();
					if (tokenBuilder != null)
					{
						tokenBuilder.Append(c);
					}
					c = PeekChar();
					if (c < '0' || c > '9')
					{
						if (c != '-' && c != '+' && !char.IsLetter(c))
						{
							break;
						}
					}
				}
				return new Token(TokenKind.NumericWord, TokenText(), 0, start, position, lineStart, line);
			}
			// Parsed as decimal with invariant rules and decimalSeparator as the point; if parsing
			// throws, e.g. on overflow, the value stays the text, and under NoTokenText it is
			// null.
			object number = TokenText();
			try
			{
				if (number != null)
				{
					NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
					if (!string.IsNullOrEmpty(decimalSeparator))
						format.NumberDecimalSeparator = decimalSeparator;
					number = decimal.Parse((string)number, NumberStyles.AllowDecimalPoint, format);
				}
			}
			catch
			{
			}
			return new Token(TokenKind.Number, number, 0, start, position, lineStart, line);
		}
		if (char.IsLetter(c) || c == '_' || c == '$')
		{
			string word;
			// Options are cleared while scanning so TokenText, and any refill, keep the word text
			// even under NoTokenText; the keyword lookup below needs it.
			ParseOptions savedOptions = options;
			options = default(ParseOptions);
			try
			{
				do
				{
					SkipChar();
					if (tokenBuilder != null)
					{
						tokenBuilder.Append(c);
					}
					c = PeekChar();
				}
				while (char.IsLetterOrDigit(c) || c == '_' || c == '$');
				word = TokenText();
			}
			finally
			{
				options = savedOptions;
			}
			// Lookup uses the invariant upper-case word, so keywords match in any case, and table
			// values must be boxed ints for the cast below; e.g. if Keywords mapped "SELECT" to 5,
			// select becomes a Keyword with 5 and keeps its spelling unless a case option is set.
			object keyword;
			if ((options & ParseOptions.UpperCase) != 0)
			{
				word = word.ToUpperInvariant();
				keyword = keywords[word];
			}
			else
			{
				keyword = keywords[word.ToUpperInvariant()];
				if ((options & ParseOptions.LowerCase) != 0)
				{
					word = word.ToLower();
				}
			}
			// Words not found become Identifiers with 0.
			TokenKind kind = TokenKind.Keyword;
			if (keyword == null)
			{
				keyword = 0;
				kind = TokenKind.Identifier;
			}
			return new Token(kind, word, (int)keyword, start, position, lineStart, line);
		}
		// Longest match first: with "<" and "<=" in the table, "<=x" misses on "<=x" and then
		// takes "<=".
		string symbol = PeekString(MaxSymbolLength);
		int symbolLength = symbol.Length;
		while (symbolLength > 0)
		{
			object symbolId = symbols[symbol];
			if (symbolId != null)
			{
				Skip(symbolLength);
				return new Token(TokenKind.Symbol, symbol, (int)symbolId, start, position, lineStart, line);
			}
			symbolLength--;
			symbol = symbol.Substring(0, symbolLength);
		}
		// Anything else is a one-char Other token whose value is the char itself.
		return new Token(TokenKind.Other, ReadChar(), 0, start, position, lineStart, line);
	}
	/// <summary>
	/// Reads ahead once and caches the result for Next; for reader input a second read would move
	/// past the token, so the cache is needed.
	/// </summary>
	public Token PeekToken()
	{
		if (peeked == null)
		{
			peeked = ReadToken(current);
		}
		return peeked;
	}
	
	public Token CurrentToken()
	{
		return current;
	}
	/// <summary>
	/// True while buffer is null, as with a null string source; Reset loads a buffer for reader
	/// input.
	/// </summary>
	public bool IsEmpty()
	{
		return buffer == null;
	}
	
	/// <summary>
	/// Reader input only ever holds a window, so no full text is returned for it.
	/// </summary>
	public string SourceText()
	{
		if (reader != null)
		{
			return "";
		}
		return buffer;
	}
	
	public void SetSourceText(string text)
	{
		buffer = text;
		reader = null;
		Reset();
	}
	
	public TextReader SourceReader()
	{
		return reader;
	}
	
	/// <summary>
	/// buffer is cleared first so Reset loads the first window from the new reader.
	/// </summary>
	public void SetSourceReader(TextReader textReader)
	{
		reader = textReader;
		buffer = null;
		Reset();
	}
	
	public string QuoteChars()
	{
		return new string(quoteChars);
	}
	
	/// <summary>
	/// Each char of value becomes a quote char; value must be non-null.
	/// </summary>
	public void SetQuoteChars(string value)
	{
		quoteChars = value.ToCharArray();
	}
	
	public string OpenChar()
	{
		return openChar.ToString();
	}
	
	public void SetOpenChar(string value)
	{
		if (value == null || value == string.Empty)
		{
			openChar = '\uffff';
			return;
		}
		openChar = value[0];
	}
	
	public string CloseChar()
	{
		return closeChar.ToString();
	}
	
	public void SetCloseChar(string value)
	{
		if (value == null || value == string.Empty)
		{
			closeChar = '\uffff';
			return;
		}
		closeChar = value[0];
	}
	
	public string AltCloseChar()
	{
		return altCloseChar.ToString();
	}
	
	public void SetAltCloseChar(string value)
	{
		if (value == null || value == string.Empty)
		{
			altCloseChar = '\uffff';
			return;
		}
		altCloseChar = value[0];
	}
	
	public string[] LineComments()
	{
		return lineComments;
	}
	
	/// <summary>
	/// Entries must be non-null and non-empty, since TryConsume reads value[0].
	/// </summary>
	public void SetLineComments(string[] value)
	{
		lineComments = value;
	}
	
	public string BlockCommentStart()
	{
		return blockCommentStart;
	}
	
	/// <summary>
	/// Must be non-null and non-empty before any token is read, since every ReadToken passes it to
	/// TryConsume.
	/// </summary>
	public void SetBlockCommentStart(string value)
	{
		blockCommentStart = value;
	}
	
	public string BlockCommentEnd()
	{
		return blockCommentEnd;
	}
	
	public void SetBlockCommentEnd(string value)
	{
		blockCommentEnd = value;
	}
	
	public string DecimalSeparator()
	{
		return decimalSeparator;
	}
	
	/// <summary>
	/// Null turns decimal parts off, so a number stops at the separator.
	/// </summary>
	public void SetDecimalSeparator(string value)
	{
		decimalSeparator = value;
	}
}
