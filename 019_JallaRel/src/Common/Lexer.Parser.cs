using System;
using System.Collections;

namespace JallaRel.Common
{
	// The members 025's LL(1) parser and its grammar reader call on the token and the lexer.
	public partial class Token
	{
		/// <summary>No token: a terminal node's token until the parser gives it one.</summary>
		public static Token Empty = new Token(TokenType.UnknownType, string.Empty, 0, 0);

		internal bool unquote;

		public Token(TokenType type, int id, int startPosition, int endPosition, int line, int column, int length)
			: this(type, string.Empty, startPosition, endPosition)
		{
			this.id = id;
		}
	}

	public partial class Lexer
	{
		private Token current = Token.Empty;

		public Lexer(string text, LexerBehavior behavior)
			: this(text, null, null, behavior)
		{
		}

		/// <summary>The text to read; setting it starts over at its beginning.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value == null ? string.Empty : value;
				position = 0;
				current = Token.Empty;
			}
		}

		/// <summary>The token GetNextToken returned last.</summary>
		public Token Current
		{
			get { return current; }
		}

		/// <summary>Quote characters of strings; null: only the single quote.</summary>
		public string StringQuote;
		public string CommentBegin = "/*";
		public string CommentEnd = "*/";
		/// <summary>Starts of comments that run to the end of the line; null: "--".</summary>
		public string[] InlineComments;
		public string DecimalSeparator = ".";

		private bool IsLineComment()
		{
			string[] starts = InlineComments == null ? new string[] { "--" } : InlineComments;
			foreach (string start in starts)
				if (string.CompareOrdinal(text, position, start, 0, start.Length) == 0)
					return true;
			return false;
		}
	}
}
