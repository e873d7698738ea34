/*
 * Builds Oracle lexeme tables by copying the shared SQL symbol and keyword tables and adding
 * Oracle words with codes from 3001 up. The static constructor fills both tables once, before the
 * class is first used.
 */
namespace JallaRel.Oracle
{
    using System;
    using System.Collections;
    using JallaRel.Common;

    internal class OracleLexem
    {
        // строковые константы, которые не содержатся в SqlLexem
        public const int SysDate = 3001;
        public const int User = 3002;
        public const int SysTimeStamp = 3003;
        public const int Uid = 3004;

        // ключевые слова
        public const int Start = 3005;
        public const int Connect = 3006;
        public const int Begin = 3007;
        public const int End = 3008;
        public const int Declare = 3009;
        public const int Procedure = 3010;
        public const int Function = 3011;
        public const int Package = 3012;
        public const int Trigger = 3013;
        public const int Replace = 3015;

        public const int Body = 3016;
        public const int Type = 3017;
        public const int TimeStamp = 3019;

        /// <summary>
        /// Holds a separate copy of the shared symbol table, so later changes here leave the shared
        /// table unchanged.
        /// </summary>
        public static Hashtable symbols;
        public static Hashtable keywords;

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so none of these names may already be in the
        /// shared keyword table, or type initialization fails.
        /// </summary>
        static OracleLexem()
        {
            //add symbols
            symbols = new Hashtable(JallaRel.DbTools.Utils.SqlLexem.Symbols);

            //add keywords
            keywords = new Hashtable(JallaRel.DbTools.Utils.SqlLexem.Keywords);
            // The copied table uses the default case-sensitive comparer, so lookups must pass
            // uppercase words: "SYSDATE" gives 3001, "sysdate" finds nothing.
            keywords.Add("SYSDATE", SysDate);
            keywords.Add("USER", User);
            keywords.Add("SYSTIMESTAMP", SysTimeStamp);
            keywords.Add("UID", Uid);
            keywords.Add("START", Start);
            keywords.Add("CONNECT", Connect);
            keywords.Add("BEGIN", Begin);
            keywords.Add("END", End);
            keywords.Add("DECLARE", Declare);
            keywords.Add("PROCEDURE", Procedure);
            keywords.Add("FUNCTION", Function);
            keywords.Add("PACKAGE", Package);
            keywords.Add("TRIGGER", Trigger);
            keywords.Add("REPLACE", Replace);
            keywords.Add("BODY", Body);
            keywords.Add("TYPE", Type);
            keywords.Add("TIMESTAMP", TimeStamp);
        }
    }
}
