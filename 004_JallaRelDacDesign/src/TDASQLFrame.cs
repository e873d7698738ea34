/*
 * Declares a member-less frame type on TCRFrame, which TDAUpdateSQLFrame and, through it,
 * TDASPCallFrame extend.
 */
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DASQLFrame")]
  public class TDASQLFrame : TCRFrame 
  {
  }
}
