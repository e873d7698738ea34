/*
 * Declares a frame type inheriting TCRFrame with no members, tagged with its Delphi unit name.
 */
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DATableSQLFrame")]
  public class TDATableSQLFrame : TCRFrame 
  {
  }
}
