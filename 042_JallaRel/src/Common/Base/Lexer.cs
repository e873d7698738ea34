using System;
using System.Collections;
using System.IO;
using System.Text;

namespace JallaRel.Common
{
	/// <summary>The codes the lexer gives symbols and keywords (Token.Id); 0 for other tokens.</summary>
	internal static class TokenId
	{
		public const int None = 0;
		public const int Comma = 1004;
		public const int Backslash = 1007;
		public const int Semicolon = 1010;
		public const int As = 2026;
		public const int Limit = 2101;
		public const int Offset = 2102;
		public const int Fetch = 2103;
		public const int For = 2104;
		public const int DollarQuote = 3001;
		public const int DollarTagQuote = 3002;
	}

	/// <summary>
	/// A token: its kind, code, text and place (EndPosition is the index just after it; LineBegin
	/// the index where its line starts; LineNumber counts from 1, LinePosition from 0).
	/// </summary>
	internal sealed class Token
	{
		public TokenType Type;
		public int Id;
		public string Text;
		public int StartPosition;
		public int EndPosition;
		public int LineNumber;
		public int LineBegin;

		public int LinePosition
		{
			get { return StartPosition - LineBegin; }
		}

		public object Value
		{
			get { return Text; }
		}

		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// Splits SQL text (or the text of a reader) into tokens: blanks, comments (-- and /* */),
	/// strings ('...', E'...'), quoted names ("..."), dollar-quoted bodies ($$...$$, $tag$...$tag$),
	/// numbers, words (keywords carry the code the keyword table gives them) and symbols.
	/// </summary>
	internal sealed class Lexer
	{
		private string text;
		private readonly Hashtable keywords;
		private readonly Hashtable symbols;
		private readonly LexerBehavior behavior;
		private readonly TextReader reader;
		private int position;
		private int line = 1;
		private int lineBegin;
		private Token current;
		private Token previous;
		private Token peeked;
		private int blockStart;

		public Lexer(string text, Hashtable keywords, Hashtable symbols, LexerBehavior behavior)
		{
			this.keywords = keywords ?? new Hashtable();
			this.symbols = symbols ?? new Hashtable();
			this.behavior = behavior;
			Text = text;
		}

		public Lexer(TextReader reader, Hashtable keywords, Hashtable symbols, LexerBehavior behavior)
			: this(reader.ReadToEnd(), keywords, symbols, behavior)
		{
			this.reader = reader;
		}

		/// <summary>The text read; setting it starts again at its beginning.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? string.Empty;
				position = lineBegin = blockStart = 0;
				line = 1;
				current = previous = peeked = null;
			}
		}

		/// <summary>The reader the text came from, or null for text given as a string.</summary>
		public TextReader TextReader
		{
			get { return reader; }
		}

		/// <summary>The token GetNextToken returned last.</summary>
		public Token Current
		{
			get { return current; }
		}

		public Token GetNextToken()
		{
			Token token = PeekNextToken();
			peeked = null;
			if (current == null || current.Type != TokenType.Space)
				previous = current;
			current = token;
			return token;
		}

		public Token PeekNextToken()
		{
			if (peeked == null)
				peeked = Read();
			return peeked;
		}

		/// <summary>The token read before the current one (blanks passed over).</summary>
		public Token PeekPreviousToken()
		{
			return previous ?? current;
		}

		/// <summary>Starts a block of text at the next token (see EndBlock).</summary>
		public void BeginBlock()
		{
			blockStart = peeked != null ? peeked.StartPosition : position;
		}

		/// <summary>The text from BeginBlock up to the start of token.</summary>
		public string EndBlock(Token token)
		{
			return text.Substring(blockStart, Math.Max(0, token.StartPosition - blockStart));
		}

		private Token Make(TokenType type, int id, int start)
		{
			Token token = new Token();
			token.Type = type;
			token.Id = id;
			token.StartPosition = start;
			token.EndPosition = position;
			token.Text = text.Substring(start, position - start);
			token.LineNumber = line;
			token.LineBegin = lineBegin;
			for (int i = start; i < position; i++)
			{
				if (text[i] == '\n')
				{
					line++;
					lineBegin = i + 1;
				}
			}
			return token;
		}

		private Token Read()
		{
			while (true)
			{
				int start = position;
				if (position >= text.Length)
					return Make(TokenType.EOF, TokenId.None, start);
				char c = text[position];
				if (char.IsWhiteSpace(c))
				{
					while (position < text.Length && char.IsWhiteSpace(text[position]))
						position++;
					Token blank = Make(TokenType.Space, TokenId.None, start);
					if ((behavior & LexerBehavior.SkipWhiteSpace) == 0)
						return blank;
					continue;
				}
				if (At("--") || At("/*"))
				{
					int end = At("--") ? text.IndexOf('\n', position) : text.IndexOf("*/", position + 2);
					position = end < 0 ? text.Length : At("--") ? end : end + 2;
					Token comment = Make(TokenType.Comment, TokenId.None, start);
					if ((behavior & LexerBehavior.SkipComments) == 0)
						return comment;
					continue;
				}
				if (c == '\'' || ((c == 'E' || c == 'e') && position + 1 < text.Length && text[position + 1] == '\''))
				{
					position += c == '\'' ? 0 : 1;
					Quoted('\'', true);
					return Make(TokenType.String, TokenId.None, start);
				}
				if (c == '"')
				{
					Quoted('"', false);
					return Make(TokenType.Identifier, TokenId.None, start);
				}
				if (c == '$')
				{
					int close = text.IndexOf('$', position + 1);
					string tag = close < 0 ? null : text.Substring(position, close - position + 1);
					if (tag != null && (tag.Length == 2 || IsWord(tag.Substring(1, tag.Length - 2))))
					{
						int end = text.IndexOf(tag, close + 1, StringComparison.Ordinal);
						position = end < 0 ? text.Length : end + tag.Length;
						return Make(TokenType.String, tag.Length == 2 ? TokenId.DollarQuote : TokenId.DollarTagQuote, start);
					}
				}
				if (char.IsDigit(c))
				{
					while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'))
						position++;
					return Make(TokenType.Digit, TokenId.None, start);
				}
				if (char.IsLetter(c) || c == '_')
				{
					while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_' || text[position] == '$'))
						position++;
					object id = keywords[text.Substring(start, position - start).ToUpperInvariant()];
					return Make(TokenType.Identifier, id is int ? (int)id : TokenId.None, start);
				}
				for (int length = Math.Min(2, text.Length - position); length > 0; length--)
				{
					object id = symbols[text.Substring(position, length)];
					if (id is int)
					{
						position += length;
						int code = (int)id;
						return Make(code == TokenId.Comma || code == TokenId.Semicolon ? TokenType.Delimiter : TokenType.Symbol, code, start);
					}
				}
				position++;
				return Make("@?$".IndexOf(c) >= 0 ? TokenType.Special : TokenType.Symbol, TokenId.None, start);
			}
		}

		private bool At(string value)
		{
			return string.CompareOrdinal(text, position, value, 0, value.Length) == 0;
		}

		private static bool IsWord(string value)
		{
			foreach (char c in value)
				if (!char.IsLetterOrDigit(c) && c != '_')
					return false;
			return value.Length > 0 && !char.IsDigit(value[0]);
		}

		// A quoted string or name runs to its closing quote; a doubled quote (or a backslash in an
		// escape string) stands for one character.
		private void Quoted(char quote, bool backslash)
		{
			bool escapes = backslash && position > 0 && (text[position - 1] == 'E' || text[position - 1] == 'e');
			position++;
			while (position < text.Length)
			{
				char c = text[position++];
				if (escapes && c == '\\')
					position++;
				else if (c == quote)
				{
					if (position < text.Length && text[position] == quote)
						position++;
					else
						return;
				}
			}
			position = Math.Min(position, text.Length);
		}
	}
}
