/*
 * Declares a frame type that inherits TCRFrame and adds no members; TDAMacrosFrame and
 * TDAParamsFrame derive from it.
 */
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.CRColFrame")]
  public class TCRColFrame : TCRFrame 
  {
  }
}
