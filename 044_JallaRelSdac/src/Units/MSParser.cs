using Borland.Vcl;

namespace JallaRel.Sdac.Units
{
	/// <summary>
	/// Unit MSParser: the symbols (codes 1-7, ';' is 7) and keywords (from 8) of SQL Server's dialect. The codes are the
	/// ones the callers test: TMSParser's clauses (WHERE, GROUP, HAVING, ORDER, COMPUTE, FOR, OPTION), SELECT/FROM in the
	/// record count, GO, BEGIN/DECLARE and CREATE/ALTER FUNCTION/PROCEDURE/TRIGGER in the script.
	/// </summary>
	public sealed partial class MSParser
	{
		public static TStringList MSSymbolLexems;
		public static TStringList MSKeywordLexems;

		static MSParser()
		{
			MSSymbolLexems = new TStringList();
			MSKeywordLexems = new TStringList();
			string[] Symbols = { "*", "=", ":", ",", ".", "/", ";" };
			for (int i = 0; i < Symbols.Length; i++)
				MSSymbolLexems.AddObject(Symbols[i], i + 1);
			MSSymbolLexems.CustomSort(new TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
			// Codes in alphabetical order from 8; a synonym shares its word's code (EXEC/EXECUTE, PROC/PROCEDURE).
			string[] Keywords = { "ALTER", "AND", "BEGIN", "BY", "COMPUTE", "CREATE", "CURSOR", "DECLARE", "DELETE", "END", "EXEC",
				"EXECUTE", "FOR", "FROM", "FULL", "FUNCTION", "GO", "GROUP", "HAVING", "INSERT", "INTO", "IS", "JOIN", "NOT", "ON",
				"OPTION", "OR", "ORDER", "OUTER", "PROC", "PROCEDURE", "RETURN", "ROLLBACK", "SAVE", "SELECT", "SET", "TRIGGER",
				"UNION", "UPDATE", "VALUES", "WHERE", "WITH" };
			int[] Codes = { 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32,
				33, 34, 35, 36, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47 };
			for (int i = 0; i < Keywords.Length; i++)
				MSKeywordLexems.AddObject(Keywords[i], Codes[i]);
			MSKeywordLexems.CustomSort(new TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
		}
	}
}
