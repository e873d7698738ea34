using System.Collections;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The symbols and keywords of MySQL's DDL that the model's lexers tell apart, with their
	/// codes (MySqlTable reads CONSTRAINT, KEY, REFERENCES, ON, DELETE, UPDATE by these codes;
	/// MySqlColumn reads a type's UNSIGNED, ZEROFILL and BINARY as keywords).
	/// </summary>
	public class MySqlLexem
	{
		public static readonly Hashtable symbols = new Hashtable();
		public static readonly Hashtable keywords = new Hashtable();

		static MySqlLexem()
		{
			foreach (DictionaryEntry entry in SqlLexem.Symbols)
				symbols[entry.Key] = entry.Value;
			symbols["("] = 87;
			symbols[")"] = 88;

			string[] names = { "CONSTRAINT", "FOREIGN", "KEY", "REFERENCES", "ON", "DELETE", "UPDATE",
				"CASCADE", "RESTRICT", "SET", "NO", "ACTION", "PRIMARY", "UNIQUE", "INDEX", "NULL", "DEFAULT",
				"UNSIGNED", "ZEROFILL", "BINARY" };
			int[] codes = { 28, 61, 62, 131, SqlLexem.On, 43, 171, 20, 135, 147, 112, 2, 125, 169, 76, SqlLexem.Null, 40,
				172, 182, 13 };
			for (int i = 0; i < names.Length; i++)
				keywords[names[i]] = codes[i];
		}
	}
}

namespace JallaRel.Common
{
	/// <summary>The codes the lexer gives "(" and ")" under the common SQL symbol table (SqlLexem).</summary>
	public enum LexFlowDelimitersConstants
	{
		fdlOPAREN = JallaRel.DbTools.Utils.SqlLexem.LeftParenthesis,
		fdlCPAREN = JallaRel.DbTools.Utils.SqlLexem.RightParenthesis
	}
}
