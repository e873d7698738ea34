/*
 * Builds two static lookup tables that turn SQL text into small byte codes: MySymbolLexems maps
 * seven punctuation symbols to codes 1 to 7, and MyKeywordLexems maps keyword spellings to the lx
 * constants, codes 8 to 52. The static constructor first forces the class constructors of the
 * units it relies on, then registers Finalization and fills both lists through InitializeUnit.
 * Finalization later frees them. Each list is sorted once with CRParser.CRCmpStrings after all of
 * its entries are in.
 */
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
namespace JallaRel.MyDac.Units{
    public sealed class MyParser {
        /// <summary>
        /// Keyword codes start at 8 because the symbols use 1 to 7. Each constant from 8 to 52 has
        /// exactly one keyword entry with the same number, so a new keyword needs both a constant
        /// here and a matching AddObject call.
        /// </summary>
        public const byte lxAND = 8;
        public const byte lxAS = 9;
        public const byte lxBY = 10;
        public const byte lxCHARSET = 11;
        public const byte lxCOLUMNS = 12;
        public const byte lxCREATE = 13;
        public const byte lxCROSS = 14;
        public const byte lxDELETE = 15;
        public const byte lxDELIMITER = 16;
        public const byte lxDESC = 17;
        public const byte lxDESCRIBE = 18;
        public const byte lxEXPLAIN = 19;
        public const byte lxFOR = 20;
        public const byte lxFORCE = 21;
        public const byte lxFROM = 22;
        public const byte lxFUNCTION = 23;
        public const byte lxGROUP = 24;
        public const byte lxHAVING = 25;
        public const byte lxIGNORE = 26;
        public const byte lxINNER = 27;
        public const byte lxINSERT = 28;
        public const byte lxINTO = 29;
        public const byte lxIS = 30;
        public const byte lxJOIN = 31;
        public const byte lxLEFT = 32;
        public const byte lxLIMIT = 33;
        public const byte lxLOCK = 34;
        public const byte lxNATURAL = 35;
        public const byte lxOR = 36;
        public const byte lxORDER = 37;
        public const byte lxPRIVILEGES = 38;
        public const byte lxPROCEDURE = 39;
        public const byte lxREPLACE = 40;
        public const byte lxRIGHT = 41;
        public const byte lxSELECT = 42;
        public const byte lxSHOW = 43;
        public const byte lxSLAVE = 44;
        public const byte lxSTATUS = 45;
        public const byte lxSTRAIGHT_JOIN = 46;
        public const byte lxTRIGGER = 47;
        public const byte lxUPDATE = 48;
        public const byte lxUSE = 49;
        public const byte lxWHERE = 50;
        public const byte lxHANDLER = 51;
        public const byte lxSET = 52;
        /// <summary>
        /// Maps symbol text to its code, which is stored as the object of each string entry.
        /// </summary>
        internal static TStringList MySymbolLexems;
        /// <summary>
        /// Maps keyword text to its code in the same form; for example, "SELECT" carries 42, which
        /// equals lxSELECT.
        /// </summary>
        internal static TStringList MyKeywordLexems;
        static MyParser(){
            // RunClassConstructor runs each listed type's static constructor if it has not run
            // yet. CRParser must be ready before the lists are built because its CRCmpStrings
            // sorts them.
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRParser).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            // Finalization is passed, wrapped in a _FinalizeHandler, to
            // System.__na72c6c8fc57917a5275fac75 before the lists exist.
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            InitializeUnit();
        }
        public static void Finalization(){
            // Each list is set to null after Free, so the fields do not keep referring to freed
            // lists.
            MySymbolLexems.Free();
            MySymbolLexems = null;
            MyKeywordLexems.Free();
            MyKeywordLexems = null;
        }
        public static void InitializeUnit(){
            MySymbolLexems = new TStringList();
            MyKeywordLexems = new TStringList();
            // AddObject stores the int as the entry's object, so reading a code back means
            // unboxing it; "*" gives 1 and ";" gives 7.
            MySymbolLexems.AddObject("*", 1);
            MySymbolLexems.AddObject("=", 2);
            MySymbolLexems.AddObject(":", 3);
            MySymbolLexems.AddObject(",", 4);
            MySymbolLexems.AddObject(".", 5);
            MySymbolLexems.AddObject("/", 6);
            MySymbolLexems.AddObject(";", 7);
            // The stored order comes from CRCmpStrings, not from the order of the AddObject calls.
            // An entry added after this line would not be placed by that comparer.
            MySymbolLexems.CustomSort(new TStringListSortCompare(CRParser.CRCmpStrings));
            // Keywords go in unordered and are sorted below. "DESC" and the longer "DESCRIBE" are
            // separate entries, with codes 17 and 18.
            MyKeywordLexems.AddObject("SELECT", 42);
            MyKeywordLexems.AddObject("SHOW", 43);
            MyKeywordLexems.AddObject("SLAVE", 44);
            MyKeywordLexems.AddObject("STATUS", 45);
            MyKeywordLexems.AddObject("FROM", 22);
            MyKeywordLexems.AddObject("WHERE", 50);
            MyKeywordLexems.AddObject("ORDER", 37);
            MyKeywordLexems.AddObject("BY", 10);
            MyKeywordLexems.AddObject("CHARSET", 11);
            MyKeywordLexems.AddObject("COLUMNS", 12);
            MyKeywordLexems.AddObject("GROUP", 24);
            MyKeywordLexems.AddObject("PRIVILEGES", 38);
            MyKeywordLexems.AddObject("PROCEDURE", 39);
            MyKeywordLexems.AddObject("FUNCTION", 23);
            MyKeywordLexems.AddObject("IS", 30);
            MyKeywordLexems.AddObject("AS", 9);
            MyKeywordLexems.AddObject("AND", 8);
            MyKeywordLexems.AddObject("OR", 36);
            MyKeywordLexems.AddObject("CREATE", 13);
            MyKeywordLexems.AddObject("REPLACE", 40);
            MyKeywordLexems.AddObject("INTO", 29);
            MyKeywordLexems.AddObject("UPDATE", 48);
            MyKeywordLexems.AddObject("DELETE", 15);
            MyKeywordLexems.AddObject("DELIMITER", 16);
            MyKeywordLexems.AddObject("INSERT", 28);
            MyKeywordLexems.AddObject("HAVING", 25);
            MyKeywordLexems.AddObject("LIMIT", 33);
            MyKeywordLexems.AddObject("LOCK", 34);
            MyKeywordLexems.AddObject("FOR", 20);
            MyKeywordLexems.AddObject("DESC", 17);
            MyKeywordLexems.AddObject("DESCRIBE", 18);
            MyKeywordLexems.AddObject("EXPLAIN", 19);
            MyKeywordLexems.AddObject("USE", 49);
            MyKeywordLexems.AddObject("IGNORE", 26);
            MyKeywordLexems.AddObject("FORCE", 21);
            MyKeywordLexems.AddObject("CROSS", 14);
            MyKeywordLexems.AddObject("JOIN", 31);
            MyKeywordLexems.AddObject("INNER", 27);
            MyKeywordLexems.AddObject("STRAIGHT_JOIN", 46);
            MyKeywordLexems.AddObject("TRIGGER", 47);
            MyKeywordLexems.AddObject("LEFT", 32);
            MyKeywordLexems.AddObject("NATURAL", 35);
            MyKeywordLexems.AddObject("RIGHT", 41);
            MyKeywordLexems.AddObject("HANDLER", 51);
            MyKeywordLexems.AddObject("SET", 52);
            // This is the same single sort as for the symbols, done once after all 45 keywords are
            // added.
            MyKeywordLexems.CustomSort(new TStringListSortCompare(CRParser.CRCmpStrings));
        }
    }
}
