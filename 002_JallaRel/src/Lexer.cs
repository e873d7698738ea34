using System;
using System.Collections;
using JallaRel.MySql;

namespace JallaRel.Common
{
	/// <summary>
	/// How the metadata factory's parsers (ServerMetaDataFactory) read SQL text: Basic skips
	/// blanks and comments and upper-cases unquoted words; QuestionMark reads '?' as a symbol.
	/// </summary>
	[Flags]
	internal enum LexerBehavior
	{
		Basic = ParseOptions.SkipWhitespace | ParseOptions.SkipComments | ParseOptions.UpperCase,
		QuestionMark = 0x10000,
	}

	/// <summary>
	/// The kinds of Token.Type: the tokenizer's identifiers are words, its keywords statements
	/// (keywords of the lexer's statement table) and its symbols user-defined (MySqlToken ids).
	/// </summary>
	internal enum TokenType
	{
		EOF = TokenKind.EndOfText,
		Word = TokenKind.Identifier,
		Statement = TokenKind.Keyword,
		UserDefined = TokenKind.Symbol,
	}

	/// <summary>
	/// The metadata factory's lexer: 002's Tokenizer over a statement table (upper-case word to
	/// MySqlToken id) and the punctuation of MySqlToken. Reserved words are read as words.
	/// </summary>
	internal class Lexer
	{
		private static readonly Hashtable symbols = new Hashtable();
		private static readonly Hashtable symbolsWithQuestionMark;
		private readonly Tokenizer tokenizer;

		static Lexer()
		{
			symbols.Add(".", (int)MySqlToken.DOT);
			symbols.Add(",", (int)MySqlToken.COMMA);
			symbols.Add("(", (int)MySqlToken.OPEN_PARENTHESIS);
			symbols.Add(")", (int)MySqlToken.CLOSE_PARENTHESIS);
			symbolsWithQuestionMark = (Hashtable)symbols.Clone();
			symbolsWithQuestionMark.Add("?", (int)MySqlToken.QUESTION_MARK);
		}

		public Lexer(string text, Hashtable statements, Hashtable reservedWords, LexerBehavior behavior)
		{
			tokenizer = new Tokenizer(text, statements, (behavior & LexerBehavior.QuestionMark) != 0 ? symbolsWithQuestionMark : symbols,
				(ParseOptions)(behavior & ~LexerBehavior.QuestionMark));
		}

		/// <summary>The decimal separator of numbers; null reads digits only.</summary>
		public string DecimalSeparator
		{
			set { tokenizer.SetDecimalSeparator(value); }
		}

		public Token GetNextToken()
		{
			return tokenizer.Next();
		}

		public Token PeekNextToken()
		{
			return tokenizer.PeekToken();
		}
	}

	/// <summary>The words of column types the factory parses are all read as words.</summary>
	internal static class CommonKeywords
	{
		public static readonly Hashtable dataTypes = new Hashtable();
		public static readonly Hashtable keywords = DialectSettings.ReservedWords;
	}
}

namespace JallaRel.MySql
{
	/// <summary>Ids of the statement words and the symbols the metadata factory's parsers compare.</summary>
	internal enum MySqlToken
	{
		CONSTRAINT = 1,
		FOREIGN,
		KEY,
		REFERENCES,
		ON,
		INDEX,
		DOT,
		COMMA,
		OPEN_PARENTHESIS,
		CLOSE_PARENTHESIS,
		QUESTION_MARK,
	}

	/// <summary>
	/// The statement words of a table's CREATE text (to MySqlToken ids) and the server's reserved
	/// words (the ReservedWords collection).
	/// </summary>
	internal static class MySqlKeywords
	{
		public static readonly Hashtable statements = new Hashtable();
		public static readonly Hashtable reservedWords = DialectSettings.ReservedWords;

		static MySqlKeywords()
		{
			foreach (MySqlToken id in new MySqlToken[] { MySqlToken.CONSTRAINT, MySqlToken.FOREIGN, MySqlToken.KEY, MySqlToken.REFERENCES, MySqlToken.ON, MySqlToken.INDEX })
				statements.Add(id.ToString(), (int)id);
		}
	}
}
