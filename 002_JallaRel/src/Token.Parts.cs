using System;
using System.Collections;

internal partial class Token
{
	/// <summary>
	/// A token of kind with its value and keyword/symbol id (Column). End is where the token's
	/// text starts and Limit where it stops (the next read starts there); Start is where its line
	/// starts, Line the line number.
	/// </summary>
	public Token(TokenKind kind, object value, int column, int end, int limit, int start, int line)
	{
		Kind = kind;
		Value = value;
		Column = column;
		End = end;
		Limit = limit;
		Start = start;
		Line = line;
	}

	/// <summary>The kind and id as the metadata factory's lexer names them.</summary>
	public JallaRel.Common.TokenType Type
	{
		get { return (JallaRel.Common.TokenType)Kind; }
	}

	public int Id
	{
		get { return Column; }
	}
}

/// <summary>
/// Options of the tokenizer: what it skips, how it reads quotes and how it cases words.
/// </summary>
[Flags]
internal enum ParseOptions
{
	None = 0,
	SkipWhitespace = 1,
	SkipComments = 2,
	BackslashEscapes = 4,
	KeepStringQuotes = 8,
	KeepIdentifierQuotes = 16,
	QuotedIdentifiers = 32,
	BackquotedIdentifiers = 64,
	NoTokenText = 128,
	UpperCase = 256,
	LowerCase = 512,
	// The script reader's names for the first, second and seventh option.
	ᜀ = SkipWhitespace,
	ᜁ = SkipComments,
	ᜆ = BackquotedIdentifiers,
}

internal sealed partial class Tokenizer
{
	/// <summary>
	/// A tokenizer of MySQL text: strings in single or double quotes, identifiers in backticks,
	/// "--" and "#" line comments, "/* */" block comments, and '.' as the decimal separator.
	/// </summary>
	private Tokenizer(Hashtable keywordTable, Hashtable symbolTable, ParseOptions parseOptions)
	{
		keywords = keywordTable ?? new Hashtable();
		symbols = symbolTable ?? new Hashtable();
		options = parseOptions;
		quoteChars = new char[] { '\'', '"' };
		openChar = '`';
		closeChar = '`';
		altCloseChar = '`';
		prefixChar = '\0';
		lineComments = new string[] { "--", "#" };
		blockCommentStart = "/*";
		blockCommentEnd = "*/";
		decimalSeparator = ".";
	}
}
