namespace JallaRel.IbDac.Units {
/// <summary>
/// Keyword and symbol tables for the InterBase statement parser. Each lx constant equals the code
/// stored as the object of its keyword in IBCKeywordLexems, so a change to one must be made in the
/// other.
/// </summary>
public sealed class IBCParser {
  /// <summary>
  /// Symbol codes run from 1 to 7 and keyword codes from 8 upward, so a code alone tells which list
  /// it came from.
  /// </summary>
  public static Borland.Vcl.TStringList IBCSymbolLexems;
  public static Borland.Vcl.TStringList IBCKeywordLexems;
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
  /// Forces the static constructors of the units this one uses to run before Initialization, so the
  /// runtime, Classes and CRParser state exists when the lists are built and sorted. Finalization
  /// is handed over as a _FinalizeHandler before the lists are created.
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
  /// Frees both lists built by Initialization. The fields are not checked for null, so
  /// Initialization must have run first.
  /// </summary>
  public static void Finalization () {
    IBCParser.IBCSymbolLexems.Free();
    IBCParser.IBCKeywordLexems.Free();
  }

  public static void Initialization () {
    IBCParser.IBCSymbolLexems = new Borland.Vcl.TStringList();
    IBCParser.IBCKeywordLexems = new Borland.Vcl.TStringList();
    // Each symbol carries its token code as the list object, boxed as an int.
    IBCParser.IBCSymbolLexems.AddObject ((string) "*", (object) 1);
    IBCParser.IBCSymbolLexems.AddObject ((string) "=", (object) 2);
    IBCParser.IBCSymbolLexems.AddObject ((string) ":", (object) 3);
    IBCParser.IBCSymbolLexems.AddObject ((string) ",", (object) 4);
    IBCParser.IBCSymbolLexems.AddObject ((string) ".", (object) 5);
    IBCParser.IBCSymbolLexems.AddObject ("/", (object) 7);
    // The CRCmpStrings sort must come after the last AddObject. An entry added after it would sit
    // out of order.
    IBCParser.IBCSymbolLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
    // Keywords are registered in upper case, each with its own code. The list is sorted below, so
    // the order of these calls does not matter.
    IBCParser.IBCKeywordLexems.AddObject ((string) "ALTER", (object) 8);
    IBCParser.IBCKeywordLexems.AddObject ((string) "AND", (object) 9);
    IBCParser.IBCKeywordLexems.AddObject ((string) "AS", (object) 10);
    IBCParser.IBCKeywordLexems.AddObject ((string) "AUTODDL", (object) 11);
    IBCParser.IBCKeywordLexems.AddObject ((string) "BEGIN", (object) 12);
    IBCParser.IBCKeywordLexems.AddObject ((string) "BY", (object) 13);
    IBCParser.IBCKeywordLexems.AddObject ((string) "COMMIT", (object) 14);
    IBCParser.IBCKeywordLexems.AddObject ((string) "CONNECT", (object) 15);
    IBCParser.IBCKeywordLexems.AddObject ((string) "CREATE", (object) 16);
    IBCParser.IBCKeywordLexems.AddObject ((string) "DATABASE", (object) 17);
    IBCParser.IBCKeywordLexems.AddObject ((string) "DECLARE", (object) 18);
    IBCParser.IBCKeywordLexems.AddObject ((string) "DELETE", (object) 19);
    IBCParser.IBCKeywordLexems.AddObject ((string) "DIALECT", (object) 20);
    IBCParser.IBCKeywordLexems.AddObject ((string) "DROP", (object) 21);
    IBCParser.IBCKeywordLexems.AddObject ((string) "END", (object) 22);
    IBCParser.IBCKeywordLexems.AddObject ((string) "EXECUTE", (object) 23);
    IBCParser.IBCKeywordLexems.AddObject ((string) "FOR", (object) 24);
    IBCParser.IBCKeywordLexems.AddObject ((string) "FROM", (object) 25);
    IBCParser.IBCKeywordLexems.AddObject ((string) "FUNCTION", (object) 26);
    IBCParser.IBCKeywordLexems.AddObject ((string) "GENERATOR", (object) 27);
    IBCParser.IBCKeywordLexems.AddObject ((string) "GRANT", (object) 28);
    IBCParser.IBCKeywordLexems.AddObject ((string) "GROUP", (object) 29);
    IBCParser.IBCKeywordLexems.AddObject ((string) "HAVING", (object) 30);
    IBCParser.IBCKeywordLexems.AddObject ((string) "INSERT", (object) 31);
    IBCParser.IBCKeywordLexems.AddObject ((string) "INTERSECT", (object) 32);
    IBCParser.IBCKeywordLexems.AddObject ((string) "INTO", (object) 33);
    IBCParser.IBCKeywordLexems.AddObject ((string) "IS", (object) 34);
    IBCParser.IBCKeywordLexems.AddObject ((string) "NAMES", (object) 35);
    IBCParser.IBCKeywordLexems.AddObject ((string) "OR", (object) 36);
    IBCParser.IBCKeywordLexems.AddObject ((string) "ORDER", (object) 37);
    IBCParser.IBCKeywordLexems.AddObject ((string) "PLAN", (object) 38);
    IBCParser.IBCKeywordLexems.AddObject ((string) "PROCEDURE", (object) 39);
    IBCParser.IBCKeywordLexems.AddObject ((string) "RECONNECT", (object) 40);
    IBCParser.IBCKeywordLexems.AddObject ((string) "RELEASE", (object) 41);
    IBCParser.IBCKeywordLexems.AddObject ((string) "RETAIN", (object) 42);
    IBCParser.IBCKeywordLexems.AddObject ((string) "RETURNING", (object) 43);
    IBCParser.IBCKeywordLexems.AddObject ((string) "RETURNING_VALUES", (object) 44);
    IBCParser.IBCKeywordLexems.AddObject ((string) "REVOKE", (object) 61);
    IBCParser.IBCKeywordLexems.AddObject ((string) "ROLLBACK", (object) 45);
    IBCParser.IBCKeywordLexems.AddObject ((string) "ROWS", (object) 46);
    IBCParser.IBCKeywordLexems.AddObject ((string) "SAVEPOINT", (object) 47);
    IBCParser.IBCKeywordLexems.AddObject ((string) "SCHEMA", (object) 48);
    IBCParser.IBCKeywordLexems.AddObject ((string) "SELECT", (object) 49);
    IBCParser.IBCKeywordLexems.AddObject ((string) "SET", (object) 50);
    IBCParser.IBCKeywordLexems.AddObject ((string) "SQL", (object) 51);
    IBCParser.IBCKeywordLexems.AddObject ((string) "TERM", (object) 52);
    IBCParser.IBCKeywordLexems.AddObject ((string) "TO", (object) 53);
    IBCParser.IBCKeywordLexems.AddObject ((string) "TRANSACTION", (object) 54);
    IBCParser.IBCKeywordLexems.AddObject ((string) "TRIGGER", (object) 55);
    IBCParser.IBCKeywordLexems.AddObject ((string) "TYPE", (object) 56);
    IBCParser.IBCKeywordLexems.AddObject ((string) "UNION", (object) 57);
    IBCParser.IBCKeywordLexems.AddObject ((string) "UPDATE", (object) 58);
    IBCParser.IBCKeywordLexems.AddObject ((string) "WHERE", (object) 59);
    IBCParser.IBCKeywordLexems.AddObject ((string) "WITH", (object) 60);
    // The same ordering rule applies as for the symbol list: sort only once every keyword is in.
    IBCParser.IBCKeywordLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(JallaRel.Dac.Units.CRParser.CRCmpStrings));
  }
}
}
