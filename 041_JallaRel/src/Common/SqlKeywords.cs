/*
 * Maps operator text and keyword text to int codes that the lexer puts in each Symbol's Code, so
 * the parser can test tokens by comparing constants. Operators use codes from 1001 and keywords
 * codes from 2001, and the static constructor fills both tables before either is first used. Code
 * 0 is left for identifiers and other symbols that have no entry.
 */
using System.Collections;

namespace JallaRel.Common
{
    /// <summary>
    /// 查询语句的符号与关键字
    /// </summary>
    internal class SqlKeywords
    {
        public const int Star = 1001;
        public const int Equal = 1002;
        public const int Colon = 1003;
        public const int Comma = 1004;
        public const int Dot = 1005;
        public const int Slash = 1006;
        public const int RightParen = 1007;
        public const int LeftParen = 1008;
        public const int Semicolon = 1009;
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
        /// Every key here is a one-character string. The lexer also accepts string[] keys, but none
        /// are added here.
        /// </summary>
        public static Hashtable Symbols;
        /// <summary>
        /// Keys are upper case because the lexer looks up unquoted words after upper-casing them.
        /// </summary>
        public static Hashtable Keywords;

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so each spelling can appear only once.
        /// </summary>
        static SqlKeywords()
        {
            Symbols = new Hashtable();
            Keywords = new Hashtable();
            Symbols.Add("*", Star);
            Symbols.Add("=", Equal);
            Symbols.Add(":", Colon);
            Symbols.Add(",", Comma);
            Symbols.Add(".", Dot);
            Symbols.Add("/", Slash);
            Symbols.Add("(", LeftParen);
            Symbols.Add(")", RightParen);
            Symbols.Add(";", Semicolon);
            Keywords.Add("SELECT", Select);
            Keywords.Add("FROM", From);
            Keywords.Add("WHERE", Where);
            Keywords.Add("ORDER", Order);
            Keywords.Add("BY", By);
            Keywords.Add("GROUP", Group);
            Keywords.Add("UNION", Union);
            Keywords.Add("AS", As);
            Keywords.Add("ALL", All);
            Keywords.Add("DISTINCT", Distinct);
            Keywords.Add("UNIQUE", Unique);
            Keywords.Add("INNER", Inner);
            Keywords.Add("LEFT", Left);
            Keywords.Add("RIGHT", Right);
            Keywords.Add("OUTER", Outer);
            Keywords.Add("JOIN", Join);
            Keywords.Add("NULL", Null);
            Keywords.Add("OR", Or);
            Keywords.Add("ON", On);
            Keywords.Add("AND", And);
            Keywords.Add("INTO", Into);
        }
    }
}
