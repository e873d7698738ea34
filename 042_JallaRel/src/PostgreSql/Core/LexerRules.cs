using System.Collections;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>The keywords (Instance) and symbols (Symbols) the PostgreSQL lexer gives codes.</summary>
	internal static class LexerRules
	{
		public static readonly Hashtable Instance = new Hashtable();
		public static readonly Hashtable Symbols = new Hashtable();

		static LexerRules()
		{
			Instance["AS"] = TokenId.As;
			Instance["LIMIT"] = TokenId.Limit;
			Instance["OFFSET"] = TokenId.Offset;
			Instance["FETCH"] = TokenId.Fetch;
			Instance["FOR"] = TokenId.For;
			Symbols[","] = TokenId.Comma;
			Symbols[";"] = TokenId.Semicolon;
			Symbols["\\"] = TokenId.Backslash;
		}
	}
}
