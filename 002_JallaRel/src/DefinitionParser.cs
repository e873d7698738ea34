/*
 * Maps SQL token text to integer codes: single-character symbols get codes from 1001 and
 * upper-case keywords codes from 2001. The static constructor fills both Hashtables once, before
 * the class is first used, and the named constants hold the same numbers as the table entries, so
 * a code found by lookup can be compared against a constant by name. Keys are stored in upper case
 * and Hashtable compares strings case-sensitively by default, so text such as "select" finds no
 * entry unless it is upper-cased first.
 */
using System.Collections;

internal partial class DefinitionParser
{
    /// <summary>
    /// Symbol codes lie in the 1000 range, which keeps them apart from the keyword codes in the
    /// 2000 range.
    /// </summary>
    public const int Asterisk = 1001;

    public const int Equals = 1002;

    public const int Colon = 1003;

    public const int Comma = 1004;

    public const int Dot = 1005;

    public const int Slash = 1006;

    public const int CloseParen = 1007;

    public const int OpenParen = 1008;

    public const int Semicolon = 1009;

    /// <summary>
    /// Keyword codes start at 2001; ON (2012) is added to the table after OR, but table order has
    /// no effect on lookups.
    /// </summary>
    public const int Select = 2001;

    public const int From = 2002;

    public const int Where = 2003;

    public const int Order = 2004;

    public const int By = 2005;

    public const int Group = 2006;

    public const int Union = 2007;

    public const int As = 2008;

    public const int All = 2009;

    public const int Distinct = 2010;

    public const int Unique = 2011;

    public const int On = 2012;

    public const int Inner = 2013;

    public const int Left = 2014;

    public const int Right = 2015;

    public const int Outer = 2016;

    public const int Join = 2017;

    public const int Null = 2018;

    public const int Or = 2019;

    public const int And = 2020;

    public const int Into = 2021;

    /// <summary>
    /// Keyed by the symbol's text, such as "(", with the boxed code as the value.
    /// </summary>
    public static Hashtable SymbolCodes;

    /// <summary>
    /// Keyed by the upper-case keyword text, with the boxed code as the value.
    /// </summary>
    public static Hashtable KeywordCodes;

    static DefinitionParser()
    {
        SymbolCodes = new Hashtable();
        KeywordCodes = new Hashtable();
        // Hashtable.Add throws on a duplicate key, so every symbol and keyword may appear only
        // once.
        SymbolCodes.Add("*", 1001);
        SymbolCodes.Add("=", 1002);
        SymbolCodes.Add(":", 1003);
        SymbolCodes.Add(",", 1004);
        SymbolCodes.Add(".", 1005);
        SymbolCodes.Add("/", 1006);
        SymbolCodes.Add("(", 1008);
        SymbolCodes.Add(")", 1007);
        SymbolCodes.Add(";", 1009);
        KeywordCodes.Add("SELECT", 2001);
        KeywordCodes.Add("FROM", 2002);
        KeywordCodes.Add("WHERE", 2003);
        KeywordCodes.Add("ORDER", 2004);
        KeywordCodes.Add("BY", 2005);
        KeywordCodes.Add("GROUP", 2006);
        KeywordCodes.Add("UNION", 2007);
        KeywordCodes.Add("AS", 2008);
        KeywordCodes.Add("ALL", 2009);
        KeywordCodes.Add("DISTINCT", 2010);
        KeywordCodes.Add("UNIQUE", 2011);
        KeywordCodes.Add("INNER", 2013);
        KeywordCodes.Add("LEFT", 2014);
        KeywordCodes.Add("RIGHT", 2015);
        KeywordCodes.Add("OUTER", 2016);
        KeywordCodes.Add("JOIN", 2017);
        KeywordCodes.Add("NULL", 2018);
        KeywordCodes.Add("OR", 2019);
        KeywordCodes.Add("ON", 2012);
        KeywordCodes.Add("AND", 2020);
        KeywordCodes.Add("INTO", 2021);
    }
}
