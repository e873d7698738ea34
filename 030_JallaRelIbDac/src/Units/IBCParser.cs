/*
 * Holds the parser's lexeme tables: byte codes for SQL keywords, and two string lists that map
 * symbol and keyword text to their codes. The static constructor forces the static constructors of
 * its dependencies, passes Finalization as a _FinalizeHandler, and then calls Initialization,
 * which builds and sorts both lists. Finalization frees the lists. Code that reads IBCSymbolLexems
 * or IBCKeywordLexems relies on that static constructor having run. Each lx constant must equal
 * the number stored with the same word in IBCKeywordLexems.
 */
namespace JallaRel.IbDac.Units {
public sealed class IBCParser {
  /// <summary>
  /// Symbol text paired with codes 1 to 7, with no entry for 6; Initialization fills and sorts it.
  /// </summary>
  public static Borland.Vcl.TStringList IBCSymbolLexems;
  /// <summary>
  /// Upper-case keyword text paired with codes 8 to 61, each code matching the lx constant of the
  /// same name.
  /// </summary>
  public static Borland.Vcl.TStringList IBCKeywordLexems;
  /// <summary>
  /// Codes follow alphabetical order from ALTER (8) to WITH (60), except REVOKE. REVOKE sits
  /// between RETURNING_VALUES and ROLLBACK but takes 61, so the numbers are not a dense
  /// alphabetical index.
  /// </summary>
  public const byte lxALTER = 8;
  public const byte lxAND = 9;
  public const byte lxAS = 10;
  public const byte lxAUTODDL = 11;
  public const byte lxBEGIN = 12;
  public const byte lxBY = 13;
  public const byte lxCOMMIT = 14;
  public const byte lxCONNECT = 15;
  public const byte lxCREATE = 16;
  public const byte lxDATABASE = 17;
  public const byte lxDECLARE = 18;
  public const byte lxDELETE = 19;
  public const byte lxDIALECT = 20;
  public const byte lxDROP = 21;
  public const byte lxEND = 22;
  public const byte lxEXECUTE = 23;
  public const byte lxFOR = 24;
  public const byte lxFROM = 25;
  public const byte lxFUNCTION = 26;
  public const byte lxGENERATOR = 27;
  public const byte lxGRANT = 28;
  public const byte lxGROUP = 29;
  public const byte lxHAVING = 30;
  public const byte lxINSERT = 31;
  public const byte lxINTERSECT = 32;
  public const byte lxINTO = 33;
  public const byte lxIS = 34;
  public const byte lxNAMES = 35;
  public const byte lxOR = 36;
  public const byte lxORDER = 37;
  public const byte lxPLAN = 38;
  public const byte lxPROCEDURE = 39;
  public const byte lxRECONNECT = 40;
  public const byte lxRELEASE = 41;
  public const byte lxRETAIN = 42;
  public const byte lxRETURNING = 43;
  public const byte lxRETURNING_VALUES = 44;
  public const byte lxREVOKE = 61;
  public const byte lxROLLBACK = 45;
  public const byte lxROWS = 46;
  public const byte lxSAVEPOINT = 47;
  public const byte lxSCHEMA = 48;
  public const byte lxSELECT = 49;
  public const byte lxSET = 50;
  public const byte lxSQL = 51;
  public const byte lxTERM = 52;
  public const byte lxTO = 53;
  public const byte lxTRANSACTION = 54;
  public const byte lxTRIGGER = 55;
  public const byte lxTYPE = 56;
  public const byte lxUNION = 57;
  public const byte lxUPDATE = 58;
  public const byte lxWHERE = 59;
  public const byte lxWITH = 60;

  /// <summary>
  /// Dependencies are forced first, in this order, so Classes and CRParser are set up before
  /// Initialization creates TStringList objects and sorts them with CRParser.CRCmpStrings.
  /// Finalization is handed over before the lists exist.
  /// </summary>
  static IBCParser () {
    System.Type __type = typeof (IBCParser);
    System.RuntimeTypeHandle __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Delphi.Units.System);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.Classes);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (JallaRel.Dac.Units.CRParser);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    __type = typeof (Borland.Vcl.Units.SysUtils);
    __handle = __type.TypeHandle;
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (__handle);
    Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75 (new Borland.Delphi._FinalizeHandler (IBCParser.Finalization));
    IBCParser.Initialization ();
  }

  /// <summary>
  /// Frees both lists. It touches only the two fields that Initialization assigns, so it expects
  /// Initialization to have run.
  /// </summary>
  public static void Finalization () {
    IBCParser.IBCSymbolLexems.Free();
    IBCParser.IBCKeywordLexems.Free();
  }

  /// <summary>
  /// Each AddObject stores a word with its code as the attached object, so the code moves with the
  /// string when the list is sorted. The order of the AddObject calls therefore does not change the
  /// sorted result; only the comparer passed to CustomSort does.
  /// </summary>
  public static void Initialization () {
    IBCParser.IBCSymbolLexems = new Borland.Vcl.TStringList();
    IBCParser.IBCKeywordLexems = new Borland.Vcl.TStringList();
    IBCParser.IBCSymbolLexems.AddObject ("*", 1);
    IBCParser.IBCSymbolLexems.AddObject ("=", 2);
    IBCParser.IBCSymbolLexems.AddObject (":", 3);
    IBCParser.IBCSymbolLexems.AddObject (",", 4);
    IBCParser.IBCSymbolLexems.AddObject (".", 5);
    IBCParser.IBCSymbolLexems.AddObject ("/", 7);
    // The symbols are ordered by CRParser.CRCmpStrings only at this call; entries added after it
    // are not re-sorted by it.
    IBCParser.IBCSymbolLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
    IBCParser.IBCKeywordLexems.AddObject ("ALTER", 8);
    IBCParser.IBCKeywordLexems.AddObject ("AND", 9);
    IBCParser.IBCKeywordLexems.AddObject ("AS", 10);
    IBCParser.IBCKeywordLexems.AddObject ("AUTODDL", 11);
    IBCParser.IBCKeywordLexems.AddObject ("BEGIN", 12);
    IBCParser.IBCKeywordLexems.AddObject ("BY", 13);
    IBCParser.IBCKeywordLexems.AddObject ("COMMIT", 14);
    IBCParser.IBCKeywordLexems.AddObject ("CONNECT", 15);
    IBCParser.IBCKeywordLexems.AddObject ("CREATE", 16);
    IBCParser.IBCKeywordLexems.AddObject ("DATABASE", 17);
    IBCParser.IBCKeywordLexems.AddObject ("DECLARE", 18);
    IBCParser.IBCKeywordLexems.AddObject ("DELETE", 19);
    IBCParser.IBCKeywordLexems.AddObject ("DIALECT", 20);
    IBCParser.IBCKeywordLexems.AddObject ("DROP", 21);
    IBCParser.IBCKeywordLexems.AddObject ("END", 22);
    IBCParser.IBCKeywordLexems.AddObject ("EXECUTE", 23);
    IBCParser.IBCKeywordLexems.AddObject ("FOR", 24);
    IBCParser.IBCKeywordLexems.AddObject ("FROM", 25);
    IBCParser.IBCKeywordLexems.AddObject ("FUNCTION", 26);
    IBCParser.IBCKeywordLexems.AddObject ("GENERATOR", 27);
    IBCParser.IBCKeywordLexems.AddObject ("GRANT", 28);
    IBCParser.IBCKeywordLexems.AddObject ("GROUP", 29);
    IBCParser.IBCKeywordLexems.AddObject ("HAVING", 30);
    IBCParser.IBCKeywordLexems.AddObject ("INSERT", 31);
    IBCParser.IBCKeywordLexems.AddObject ("INTERSECT", 32);
    IBCParser.IBCKeywordLexems.AddObject ("INTO", 33);
    IBCParser.IBCKeywordLexems.AddObject ("IS", 34);
    IBCParser.IBCKeywordLexems.AddObject ("NAMES", 35);
    IBCParser.IBCKeywordLexems.AddObject ("OR", 36);
    IBCParser.IBCKeywordLexems.AddObject ("ORDER", 37);
    IBCParser.IBCKeywordLexems.AddObject ("PLAN", 38);
    IBCParser.IBCKeywordLexems.AddObject ("PROCEDURE", 39);
    IBCParser.IBCKeywordLexems.AddObject ("RECONNECT", 40);
    IBCParser.IBCKeywordLexems.AddObject ("RELEASE", 41);
    IBCParser.IBCKeywordLexems.AddObject ("RETAIN", 42);
    IBCParser.IBCKeywordLexems.AddObject ("RETURNING", 43);
    IBCParser.IBCKeywordLexems.AddObject ("RETURNING_VALUES", 44);
    // REVOKE is added in its alphabetical position but with code 61. The sort orders by text, so
    // the number has no effect on where the entry lands.
    IBCParser.IBCKeywordLexems.AddObject ("REVOKE", 61);
    IBCParser.IBCKeywordLexems.AddObject ("ROLLBACK", 45);
    IBCParser.IBCKeywordLexems.AddObject ("ROWS", 46);
    IBCParser.IBCKeywordLexems.AddObject ("SAVEPOINT", 47);
    IBCParser.IBCKeywordLexems.AddObject ("SCHEMA", 48);
    IBCParser.IBCKeywordLexems.AddObject ("SELECT", 49);
    IBCParser.IBCKeywordLexems.AddObject ("SET", 50);
    IBCParser.IBCKeywordLexems.AddObject ("SQL", 51);
    IBCParser.IBCKeywordLexems.AddObject ("TERM", 52);
    IBCParser.IBCKeywordLexems.AddObject ("TO", 53);
    IBCParser.IBCKeywordLexems.AddObject ("TRANSACTION", 54);
    IBCParser.IBCKeywordLexems.AddObject ("TRIGGER", 55);
    IBCParser.IBCKeywordLexems.AddObject ("TYPE", 56);
    IBCParser.IBCKeywordLexems.AddObject ("UNION", 57);
    IBCParser.IBCKeywordLexems.AddObject ("UPDATE", 58);
    IBCParser.IBCKeywordLexems.AddObject ("WHERE", 59);
    IBCParser.IBCKeywordLexems.AddObject ("WITH", 60);
    // Keywords are sorted with the same comparer as the symbols, once all 54 words have been
    // added.
    IBCParser.IBCKeywordLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
  }
}
}
