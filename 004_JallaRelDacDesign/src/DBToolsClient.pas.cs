/*
 * Declares a comparison mode, nine tool verbs numbered 0 to 8, and a flags set of those verbs.
 * Each flag's value is 1 shifted left by the matching verb's ordinal, so dbtEditSql is 1 and
 * dbtCompileDebug is 256. The two enums therefore stay in step only by position.
 */
namespace JallaRel.Dac.Design
{
  using Borland.Delphi;
  using Borland;
  using Borland.Vcl;
  using System;
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
  public enum TCompareFlag : byte {
    
    cfNormal,
    
    cfCaseSensitive,
    
    cfNone,
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
  public enum TDBToolsVerb : byte {
    
    dbtEditSql,
    
    dbtQueryBuilder,
    
    dbtFindInDatabaseExplorer,
    
    dbtEditDatabaseObject,
    
    dbtExecuteSql,
    
    dbtDebugSql,
    
    dbtRetrieveData,
    
    dbtCompile,
    
    dbtCompileDebug,
  }
  
  /// <summary>
  /// Members combine with bitwise OR; for example, dbtEditSql | dbtCompile gives 129.
  /// </summary>
  [Borland.Delphi.TSetElementTypeAttribute(typeof(JallaRel.Dac.Design.TDBToolsVerb))]
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
  [Flags()]
  [Serializable()]
  public enum TDBToolsVerbs : ushort {
    
    dbtEditSql = 1,
    
    dbtQueryBuilder = 2,
    
    dbtFindInDatabaseExplorer = 4,
    
    dbtEditDatabaseObject = 8,
    
    dbtExecuteSql = 16,
    
    dbtDebugSql = 32,
    
    dbtRetrieveData = 64,
    
    dbtCompile = 128,
    
    dbtCompileDebug = 256,

    // The debugger verb under the name the product component editors spell.
    dbtDebugger = dbtDebugSql,
    // The query builder's verb under the name the MyDAC query editor spells.
    dbtDesignQuery = dbtQueryBuilder,
  }
}
