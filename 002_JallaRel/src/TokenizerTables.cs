/*
 * Shared static keyword and symbol tables, created empty by the static constructor and used by the
 * Tokenizer constructors that take no tables, plus integer kind constants from 10001.
 */
using System.Collections;

internal class TokenizerTables
{
	public const int WordKind = 10001;
	public const int NumberKind = 10002;
	public const int StringKind = 10003;
	public const int CharKind = 10004;
	public const int SymbolKind = 10005;
	public const int CommentKind = 10006;
	public const int WhitespaceKind = 10007;
	public const int NewlineKind = 10008;
	
	static TokenizerTables()
	{
		Keywords = new Hashtable();
		Symbols = new Hashtable();
	}
	
	public static Hashtable Keywords;
	public static Hashtable Symbols;
}
