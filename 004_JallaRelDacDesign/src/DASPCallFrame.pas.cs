/*
 * Declares a byte-sized enumeration of four modes. As a plain enum, its members take the values 0
 * through 3 in declaration order.
 */
namespace JallaRel.Dac.Design
{
  using Borland.Delphi;
  using Borland;
  using JallaRel.Dac;
  using JallaRel.Dac.Units;
  using Borland.Vcl;
  using MemDS = JallaRel.Dac.Units.MemDS;
  using VirtualTable = JallaRel.Dac.Units.VirtualTable;
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DASPCallFrame")]
  public enum TDASPCallFrameMode : byte {
    
    spSQL,
    
    spQuery,
    
    spSQLSP,
    
    spQuerySP,
  }
}
