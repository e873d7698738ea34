using System;
using System.Collections;

// The pieces the lexer (Lexer.cs) and the select-list parser (SqlParser.cs) are written against and
// that stand nowhere in the tree: the symbol they pass around, its kinds, the lexer's flags, its
// constructor with the Oracle/SQL quoting defaults, and the column/table records the parser fills.
namespace JallaRel.Common
{
	/// <summary>Kind of a symbol read by the Lexer.</summary>
	internal enum TextType
	{
		Unknown,
		End,
		Whitespace,
		Comment,
		QuotedString,
		Identifier,
		Keyword,
		Number,
		Mixed,
		Operator
	}

	/// <summary>What the Lexer skips or keeps.</summary>
	[Flags]
	internal enum FetchFlag
	{
		None = 0,
		SkipWhitespace = 1,
		SkipComments = 2,
		BackslashEscape = 4,
		KeepQuotes = 8,
		KeepIdentifierQuotes = 16,
		UpperCaseIdentifiers = 32
	}

	/// <summary>One symbol of the text: its kind, value, keyword/operator code and place.</summary>
	internal struct Symbol
	{
		public readonly TextType Type;
		public readonly object Value;
		public readonly int Code;
		public readonly int StartIndex;
		public readonly int EndIndex;
		public readonly int LineStart;
		public readonly int Line;
		public static Symbol Empty;

		public Symbol(TextType type, object value, int code, int startIndex, int endIndex, int lineStart, int line)
		{
			Type = type;
			Value = value;
			Code = code;
			StartIndex = startIndex;
			EndIndex = endIndex;
			LineStart = lineStart;
			Line = line;
		}

		public override string ToString()
		{
			return Value == null ? "" : Value.ToString();
		}
	}

	internal partial class Lexer
	{
		public Lexer(string query, Hashtable symbols, Hashtable keywords, FetchFlag flags)
		{
			this.symbols = symbols;
			this.keywords = keywords;
			this.flags = flags;
			quotedName = "'";
			identifierQuote = "\"";
			identifierOpen = "\"";
			identifierClose = "\"";
			singleLineComments = new string[] { "--" };
			multiLineCommentStart = "/*";
			multiLineCommentEnd = "*/";
			decimalDigit = ".";
			Query = query;
		}
	}

	/// <summary>The statement a SqlParser reads.</summary>
	internal class QueryInfo
	{
	}

	/// <summary>One item of a select list, with its place in the text.</summary>
	internal class ColumnInfo
	{
		public readonly string Schema, Table, Column, Alias;
		public readonly bool IsExpression;
		public readonly int StartIndex, EndIndex;

		public ColumnInfo(string schema, string table, string column, string alias, bool isExpression, int startIndex, int endIndex)
		{
			Schema = schema; Table = table; Column = column; Alias = alias;
			IsExpression = isExpression; StartIndex = startIndex; EndIndex = endIndex;
		}
	}

	/// <summary>One entry of a FROM clause.</summary>
	internal class TableInfo
	{
		public readonly string Schema, Name, Alias;
		public readonly bool IsSubquery;

		public TableInfo(string schema, string name, string alias, bool isSubquery)
		{
			Schema = schema; Name = name; Alias = alias; IsSubquery = isSubquery;
		}
	}

	internal partial class SqlParser
	{
		public SqlParser(string sql)
		{
			this.sql = sql;
			pendingSymbols = new ArrayList();
			tables = new ArrayList();
		}
	}
}
