/*
 * Builds two static lookup tables that pair Oracle SQL and script tokens with byte lexeme codes:
 * one for punctuation symbols and one for keywords. The static constructor fills both lists once,
 * before the class is first used. Finalization releases them afterwards. Symbol codes run from 1
 * to 7 and keyword codes from 8 to 60. Each keyword code matches the lx constant of the same name,
 * so a code read from a list can be compared directly against those constants.
 */
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;

namespace JallaRel.Odac.Units
{
  public sealed class OraParser
  {
    /// <summary>
    /// Keyword codes start at 8 so they don't overlap the symbol codes 1–7, and both kinds share
    /// one byte range; for example, "AND" is stored with 8, which equals lxAND.
    /// </summary>
    public const byte lxAND = 8;
    public const byte lxAS = 9;
    public const byte lxBEGIN = 10;
    public const byte lxBODY = 11;
    public const byte lxBY = 12;
    public const byte lxCONNECT = 13;
    public const byte lxCREATE = 14;
    public const byte lxDECLARE = 15;
    public const byte lxDEFINE = 16;
    public const byte lxDELETE = 17;
    public const byte lxDISCONNECT = 18;
    public const byte lxEND = 19;
    public const byte lxEXECUTE = 20;
    public const byte lxEXIT = 21;
    public const byte lxEXPLAIN = 22;
    public const byte lxFOR = 23;
    public const byte lxFROM = 24;
    public const byte lxFULL = 25;
    public const byte lxFUNCTION = 26;
    public const byte lxGROUP = 27;
    public const byte lxHAVING = 28;
    public const byte lxINNER = 29;
    public const byte lxINSERT = 30;
    public const byte lxINTERSECT = 31;
    public const byte lxINTO = 32;
    public const byte lxIS = 33;
    public const byte lxJOIN = 34;
    public const byte lxLEFT = 35;
    public const byte lxMINUS = 36;
    public const byte lxOR = 37;
    public const byte lxORDER = 38;
    public const byte lxOUTER = 39;
    public const byte lxPACKAGE = 40;
    public const byte lxPAUSE = 41;
    public const byte lxPROCEDURE = 42;
    public const byte lxPROMPT = 43;
    public const byte lxQUIT = 44;
    public const byte lxREM = 45;
    public const byte lxREMARK = 46;
    public const byte lxREPLACE = 47;
    public const byte lxRETURNING = 48;
    public const byte lxRIGHT = 49;
    public const byte lxSELECT = 50;
    public const byte lxSET = 51;
    public const byte lxSTART = 52;
    public const byte lxTRIGGER = 53;
    public const byte lxTYPE = 54;
    public const byte lxUNDEFINE = 55;
    public const byte lxUNION = 56;
    public const byte lxUPDATE = 57;
    public const byte lxWHERE = 58;
    public const byte lxWITH = 59;
    public const byte lxWRAPPED = 60;

    /// <summary>
    /// Each entry's string is the symbol text and its associated object is the lexeme code; the
    /// list is re-sorted once filled, so an entry's index does not equal its code.
    /// </summary>
    public static TStringList OraSymbolLexems;

    /// <summary>
    /// Same layout as the symbol list, holding the 53 keywords with codes 8 to 60.
    /// </summary>
    public static TStringList OraKeywordLexems;

    /// <summary>
    /// Runs once per type, before the first access to any static member, so both tables exist
    /// whenever a lookup happens.
    /// </summary>
    static OraParser()
    {
      InitLexems();
    }

    /// <summary>
    /// Frees both lists but leaves the fields pointing at them, so no lookup may run after this
    /// call.
    /// </summary>
    public static void Finalization()
    {
      OraSymbolLexems.Free();
      OraKeywordLexems.Free();
    }

    public static void InitLexems()
    {
      // Fresh lists are created on every call, so calling InitLexems again replaces both fields
      // with newly built tables.
      OraSymbolLexems = new TStringList();
      OraKeywordLexems = new TStringList();

      // The code is stored as the associated object rather than taken from the position, because
      // the sort below reorders the entries; ":=" gets its own code, 6, separate from ":" with 3.
      OraSymbolLexems.AddObject("*", 1);
      OraSymbolLexems.AddObject("=", 2);
      OraSymbolLexems.AddObject(":", 3);
      OraSymbolLexems.AddObject(",", 4);
      OraSymbolLexems.AddObject(".", 5);
      OraSymbolLexems.AddObject(":=", 6);
      OraSymbolLexems.AddObject("/", 7);
      // Sorting happens after all entries are added; the order comes from CRParser.CRCmpStrings,
      // so any search over these lists must assume that same ordering.
      OraSymbolLexems.CustomSort(new TStringListSortCompare(CRParser.CRCmpStrings));

      // Keywords are added in alphabetical order with consecutive codes; a new keyword needs a
      // matching lx constant and must be added before the sort.
      OraKeywordLexems.AddObject("AND", 8);
      OraKeywordLexems.AddObject("AS", 9);
      OraKeywordLexems.AddObject("BEGIN", 10);
      OraKeywordLexems.AddObject("BODY", 11);
      OraKeywordLexems.AddObject("BY", 12);
      OraKeywordLexems.AddObject("CONNECT", 13);
      OraKeywordLexems.AddObject("CREATE", 14);
      OraKeywordLexems.AddObject("DECLARE", 15);
      OraKeywordLexems.AddObject("DEFINE", 16);
      OraKeywordLexems.AddObject("DELETE", 17);
      OraKeywordLexems.AddObject("DISCONNECT", 18);
      OraKeywordLexems.AddObject("END", 19);
      OraKeywordLexems.AddObject("EXECUTE", 20);
      OraKeywordLexems.AddObject("EXIT", 21);
      OraKeywordLexems.AddObject("EXPLAIN", 22);
      OraKeywordLexems.AddObject("FOR", 23);
      OraKeywordLexems.AddObject("FROM", 24);
      OraKeywordLexems.AddObject("FULL", 25);
      OraKeywordLexems.AddObject("FUNCTION", 26);
      OraKeywordLexems.AddObject("GROUP", 27);
      OraKeywordLexems.AddObject("HAVING", 28);
      OraKeywordLexems.AddObject("INNER", 29);
      OraKeywordLexems.AddObject("INSERT", 30);
      OraKeywordLexems.AddObject("INTERSECT", 31);
      OraKeywordLexems.AddObject("INTO", 32);
      OraKeywordLexems.AddObject("IS", 33);
      OraKeywordLexems.AddObject("JOIN", 34);
      OraKeywordLexems.AddObject("LEFT", 35);
      OraKeywordLexems.AddObject("MINUS", 36);
      OraKeywordLexems.AddObject("OR", 37);
      OraKeywordLexems.AddObject("ORDER", 38);
      OraKeywordLexems.AddObject("OUTER", 39);
      OraKeywordLexems.AddObject("PACKAGE", 40);
      OraKeywordLexems.AddObject("PAUSE", 41);
      OraKeywordLexems.AddObject("PROCEDURE", 42);
      OraKeywordLexems.AddObject("PROMPT", 43);
      OraKeywordLexems.AddObject("QUIT", 44);
      OraKeywordLexems.AddObject("REM", 45);
      OraKeywordLexems.AddObject("REMARK", 46);
      OraKeywordLexems.AddObject("REPLACE", 47);
      OraKeywordLexems.AddObject("RETURNING", 48);
      OraKeywordLexems.AddObject("RIGHT", 49);
      OraKeywordLexems.AddObject("SELECT", 50);
      OraKeywordLexems.AddObject("SET", 51);
      OraKeywordLexems.AddObject("START", 52);
      OraKeywordLexems.AddObject("TRIGGER", 53);
      OraKeywordLexems.AddObject("TYPE", 54);
      OraKeywordLexems.AddObject("UNDEFINE", 55);
      OraKeywordLexems.AddObject("UNION", 56);
      OraKeywordLexems.AddObject("UPDATE", 57);
      OraKeywordLexems.AddObject("WHERE", 58);
      OraKeywordLexems.AddObject("WITH", 59);
      OraKeywordLexems.AddObject("WRAPPED", 60);
      // Sorting with the same comparer as the symbol list keeps both tables consistent with one
      // another for lookups.
      OraKeywordLexems.CustomSort(new TStringListSortCompare(CRParser.CRCmpStrings));
    }

    private class ParserHolder
    {
      private TOraParser TOraParser;

      public ParserHolder()
      {
      }
    }
  }
}
