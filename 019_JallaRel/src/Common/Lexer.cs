using System;
using System.Collections;

namespace JallaRel.Common
{
	/// <summary>
	/// Kinds of tokens the Lexer returns; UnknownType marks the end of the text.
	/// </summary>
	public enum TokenType
	{
		UnknownType,
		Identifier,
		Keyword,
		Symbol,
		Number,
		String,
		// Names the MySQL model (020) gives the same kinds.
		Ident = Identifier,
		EOF = UnknownType,
		EoF = UnknownType,
		EndOfStream = UnknownType,
		// Names of the LL(1) parser and its grammar (025): Eof ends the text, Preserved marks "no
		// token read yet", Char a single character of no other kind.
		Eof = UnknownType,
		Preserved = 6,
		Char = 7
	}

	/// <summary>
	/// How the Lexer treats the text.
	/// </summary>
	[Flags]
	public enum LexerBehavior
	{
		None = 0,
		/// <summary>Recognises "--" and "/* */" comments and skips them.</summary>
		UseComments = 1,
		/// <summary>Identifiers keep their text; this lexer never resolves aliases either way.</summary>
		NoUseAlias = 2,
		/// <summary>Identifiers keep their case instead of being upper-cased.</summary>
		DoNotChangeUpCase = 4,
		// Flags of the MySQL model (020): its lexer skips comments and keeps identifiers as written.
		SkipComments = UseComments,
		Comments = UseComments,
		Defaults = DoNotChangeUpCase,
		CaseInsensitive = DoNotChangeUpCase,
		StringsSingleQuoted = DoNotChangeUpCase,
		AddKeywords = DoNotChangeUpCase,
		SpecialVarNames = DoNotChangeUpCase,
		AllowDecimalsStartingWithDot = DoNotChangeUpCase,
		/// <summary>The MySQL dynamic help's text: it runs over many lines (blanks always skipped) and keeps its words' case.</summary>
		MultiLine = DoNotChangeUpCase,
		// Flags of the MySQL module's reading of the embedded server's parameters (023): words keep their case, the
		// given inline comments are recognised (and skipped: this lexer gives no comment tokens).
		MySqlSyntax = DoNotChangeUpCase,
		RecognizeInlineComments = UseComments,
		EmitComments = None,
		/// <summary>Identifiers keep their case and quoted strings give their text without quotes
		/// (how 025's Grammar reads its rules).</summary>
		ExtractKeyword = 8 | DoNotChangeUpCase,
		// Flags of 025's LL(1) parser: blanks are always skipped, strings are returned as scanned.
		SkipWhitespaces = None,
		ReturnStringTokensAsScanned = None,
		UseCommentBlock = UseComments,
		UseLineComments = UseComments,
		CaseSensitive = DoNotChangeUpCase,
		// Flags of the Oracle model (021): comments skipped, blanks always skipped, strings and symbols as scanned.
		IgnoreComments = UseComments,
		All = UseComments,
		IgnoreSpace = None,
		AllowNegativeNumbers = None,
		Strings = None,
		DbSymbols = None,
		Case1 = None
	}

	/// <summary>
	/// A token: its kind, its text and where it stands in the lexed text (EndPosition is the
	/// index just after it).
	/// </summary>
	public partial class Token
	{
		private TokenType type;
		private string text;
		private int startPosition;
		private int endPosition;

		public Token(TokenType type, string text, int startPosition, int endPosition)
		{
			this.type = type;
			this.text = text;
			this.startPosition = startPosition;
			this.endPosition = endPosition;
		}

		public TokenType Type { get { return type; } }
		public int StartPosition { get { return startPosition; } }
		public int EndPosition { get { return endPosition; } }

		/// <summary>The code the symbols or keywords table gives the token; 0 when it has none.</summary>
		public int Id { get { return id; } }
		internal int id;

		/// <summary>The text, without its quotes for a quoted name; a keyword in upper case.</summary>
		public object Value
		{
			get
			{
				if (type == TokenType.Keyword)
					return text.ToUpperInvariant();
				if ((type == TokenType.Identifier || unquote && type == TokenType.String) && text.Length > 1 && "\"`['".IndexOf(text[0]) >= 0)
					return text.Substring(1, text.Length - 2);
				return text;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>
	/// Splits SQL text into tokens one at a time. Symbols are the keys of the symbols table
	/// (longest match first); words found in the keywords table (upper-cased) are keywords,
	/// other words and quoted names are identifiers.
	/// </summary>
	public partial class Lexer
	{
		private string text;
		private Hashtable symbols;
		private Hashtable keywords;
		private LexerBehavior behavior;
		private int position;

		public Lexer(string text, Hashtable symbols, Hashtable keywords, LexerBehavior behavior)
		{
			this.text = text == null ? string.Empty : text;
			this.symbols = symbols == null ? new Hashtable() : symbols;
			this.keywords = keywords == null ? new Hashtable() : keywords;
			this.behavior = behavior;
		}

		/// <summary>The quote of names (kept for callers that set it; the lexer knows ", ` and [).</summary>
		public string IdentQuote;

		public Token GetNextToken()
		{
			Token token = current = NextToken();
			token.unquote = (behavior & LexerBehavior.ExtractKeyword) == LexerBehavior.ExtractKeyword;
			string key = token.Type == TokenType.Keyword ? token.ToString().ToUpperInvariant() : token.ToString();
			Hashtable table = token.Type == TokenType.Keyword ? keywords : token.Type == TokenType.Symbol ? symbols : null;
			if (table != null && table[key] is int)
				token.id = (int)table[key];
			return token;
		}

		private Token NextToken()
		{
			SkipBlanks();
			int start = position;
			if (position >= text.Length)
				return new Token(TokenType.UnknownType, string.Empty, start, start);

			char c = text[position];
			if (StringQuote != null && StringQuote.IndexOf(c) >= 0)
				return Quoted(TokenType.String, c);
			if (c == '\'')
				return Quoted(TokenType.String, '\'');
			if (c == '"' || c == '`')
				return Quoted(TokenType.Identifier, c);
			if (c == '[')
				return Quoted(TokenType.Identifier, ']');
			if (char.IsDigit(c))
			{
				while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'))
					position++;
				return new Token(TokenType.Number, text.Substring(start, position - start), start, position);
			}
			if (char.IsLetter(c) || c == '_' || c == '$' || c == '#' || c == '@')
			{
				while (position < text.Length && (char.IsLetterOrDigit(text[position]) || "_$#@".IndexOf(text[position]) >= 0))
					position++;
				string word = text.Substring(start, position - start);
				if (keywords.ContainsKey(word.ToUpperInvariant()))
					return new Token(TokenType.Keyword, word, start, position);
				if ((behavior & LexerBehavior.DoNotChangeUpCase) == 0)
					word = word.ToUpperInvariant();
				return new Token(TokenType.Identifier, word, start, position);
			}
			for (int length = Math.Min(3, text.Length - position); length > 1; length--)
			{
				if (symbols.ContainsKey(text.Substring(position, length)))
				{
					position += length;
					return new Token(TokenType.Symbol, text.Substring(start, length), start, position);
				}
			}
			position++;
			return new Token(TokenType.Symbol, c.ToString(), start, position);
		}

		// A quoted string or name runs to its closing quote; a doubled quote stands for one.
		private Token Quoted(TokenType type, char closing)
		{
			int start = position++;
			while (position < text.Length)
			{
				if (text[position++] == closing)
				{
					if (position < text.Length && text[position] == closing && closing != ']')
						position++;
					else
						break;
				}
			}
			return new Token(type, text.Substring(start, position - start), start, position);
		}

		private void SkipBlanks()
		{
			bool comments = (behavior & LexerBehavior.UseComments) != 0;
			while (position < text.Length)
			{
				if (char.IsWhiteSpace(text[position]))
					position++;
				else if (comments && IsLineComment())
				{
					int end = text.IndexOf('\n', position);
					position = end < 0 ? text.Length : end + 1;
				}
				else if (comments && string.CompareOrdinal(text, position, CommentBegin, 0, CommentBegin.Length) == 0)
				{
					int end = text.IndexOf(CommentEnd, position + CommentBegin.Length);
					position = end < 0 ? text.Length : end + CommentEnd.Length;
				}
				else
					break;
			}
		}
	}
}
