/*
 * Builds two shared lookup tables for a SQL tokenizer, one of single punctuation characters and
 * one of SQL keywords, each entry carrying a positive integer code. The static constructor hands
 * Finalization, wrapped as a _FinalizeHandler, to a Borland.Delphi System routine, then calls
 * Unit__Init, which fills both lists and sorts them ordinally. Finalization frees them. The
 * lexem-kind constants are zero or negative, so they never coincide with the table codes 1 to 40.
 */
using Borland.Vcl;

namespace JallaRel.Dac.Units
{
    /// <summary>
    /// Every member here is static or const, apart from the private nested ClauseInfo, so the
    /// tables are shared by all users of the class.
    /// </summary>
    public sealed class CRParser
    {
        // Constants' declaration.
        /// BackusNaurForm
        /// Lexem          = <LexemBlank> | <LexemComment> |
        ///                  <LexemIdent> | <LexemLexem> |
        ///                  <LexemNumber> | <LexemString> |
        ///                  <LexemSymbol> | <LexemEnd>
        ///
        /// Constant indicates End of script
        public const byte lcEnd = 0;

        /// Constant indicates one of SQL keywords (i.e. SELECT, WHERE)
        public const sbyte lcLexem = -100;

        /// Constant indicates character (i.e. !, @, #, $, etc.)
        public const sbyte lcSymbol = -102;

        /// Constant indicates identifier (like field name or alias)
        public const sbyte lcIdent = -103;

        /// Constant indicates Integer number
        public const sbyte lcNumber = -105;

        /// Constant indicates string
        /// Strings must start and end with Apostrophes '
        /// Apostrophe should be doubled in string for proper processing
        public const sbyte lcString = -106;

        /// Constant indicates empty space (#13,#10,#9,#32)
        public const sbyte lcBlank = -107;

        /// Constant indicates commentaries (- text commentaries / *block commentaries* /)
        public const sbyte lcComment = -108;

        /// Constant indicates buffer size for parsing
        public const uint BlockSize = 65536;

        /// <summary>
        /// Holds 28 single-character strings, each with a code from 1 to 28, kept in ordinal order
        /// once Unit__Init has run.
        /// </summary>
        internal static TStringList CommonSymbolLexems;
        /// <summary>
        /// Holds 12 uppercase SQL words with codes from 29 to 40, kept in ordinal order once
        /// Unit__Init has run.
        /// </summary>
        internal static TStringList CommonKeywordLexems;

        /// <summary>
        /// Returns negative, zero or positive by comparing raw character codes, so it is
        /// case-sensitive and ignores culture: "OR" sorts before "ORDER", and "UNION" before
        /// "WHERE".
        /// </summary>
        public static int CRCmpStrings(TStringList List, int Index1, int Index2)
        {
            return string.CompareOrdinal(List.get_Strings(Index1), List.get_Strings(Index2));
        }

        static CRParser()
        {
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            // C# inlines constants, so reading lcIdent or BlockSize does not run this constructor;
            // touching either list field or calling a static method does.
            Unit__Init();
        }

        public static void Finalization()
        {
            // The fields still refer to the freed lists afterwards, because nothing resets them to
            // null.
            CommonSymbolLexems.Free();
            CommonKeywordLexems.Free();
        }

        /// <summary>
        /// Nothing guards a second call, which replaces both fields with new lists and does not
        /// free the earlier ones.
        /// </summary>
        public static void Unit__Init()
        {
            CommonSymbolLexems = new TStringList();
            CommonKeywordLexems = new TStringList();

            // The characters are added in ascending code order, from "!" (33) to "`" (96), so the
            // sort below leaves their indexes and codes 1 to 28 in step.
            CommonSymbolLexems.AddObject("!", 1);
            CommonSymbolLexems.AddObject("\"", 2);
            CommonSymbolLexems.AddObject("#", 3);
            CommonSymbolLexems.AddObject("$", 4);
            CommonSymbolLexems.AddObject("%", 5);
            CommonSymbolLexems.AddObject("&", 6);
            CommonSymbolLexems.AddObject("'", 7);
            CommonSymbolLexems.AddObject("(", 8);
            CommonSymbolLexems.AddObject(")", 9);
            CommonSymbolLexems.AddObject("*", 10);
            CommonSymbolLexems.AddObject("+", 11);
            CommonSymbolLexems.AddObject(",", 12);
            CommonSymbolLexems.AddObject("-", 13);
            CommonSymbolLexems.AddObject(".", 14);
            CommonSymbolLexems.AddObject("/", 15);
            CommonSymbolLexems.AddObject(":", 16);
            CommonSymbolLexems.AddObject(";", 17);
            CommonSymbolLexems.AddObject("<", 18);
            CommonSymbolLexems.AddObject("=", 19);
            CommonSymbolLexems.AddObject(">", 20);
            CommonSymbolLexems.AddObject("?", 21);
            CommonSymbolLexems.AddObject("@", 22);
            CommonSymbolLexems.AddObject("[", 23);
            CommonSymbolLexems.AddObject("\\", 24);
            CommonSymbolLexems.AddObject("]", 25);
            CommonSymbolLexems.AddObject("^", 26);
            CommonSymbolLexems.AddObject("_", 27);
            CommonSymbolLexems.AddObject("`", 28);

            CommonSymbolLexems.CustomSort(CRCmpStrings);

            // Keyword codes continue from 29, so no keyword shares a code with a symbol.
            CommonKeywordLexems.AddObject("AND", 29);
            CommonKeywordLexems.AddObject("BY", 30);
            CommonKeywordLexems.AddObject("GROUP", 31);
            CommonKeywordLexems.AddObject("HAVING", 32);
            CommonKeywordLexems.AddObject("INTERSECT", 33);
            CommonKeywordLexems.AddObject("MINUS", 34);
            CommonKeywordLexems.AddObject("NOT", 35);
            CommonKeywordLexems.AddObject("OR", 36);
            CommonKeywordLexems.AddObject("ORDER", 37);
            CommonKeywordLexems.AddObject("SELECT", 38);
            CommonKeywordLexems.AddObject("WHERE", 39);
            CommonKeywordLexems.AddObject("UNION", 40);

            // Sorting moves each string together with its object, so the codes survive the
            // reorder: "UNION" (40) moves to index 10 and "WHERE" (39) to index 11, while "OR"
            // (36) stays ahead of "ORDER" (37).
            CommonKeywordLexems.CustomSort(CRCmpStrings);
        }

        /// <summary>
        /// Private to CRParser; it holds an integer array and a TParser reference.
        /// </summary>
        private sealed class ClauseInfo
        {
            private int[] TClausesArr;
            private TParser TParser;
        }
    }
}
