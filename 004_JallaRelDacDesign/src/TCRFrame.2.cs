/*
 * Declares a frame type on the VCL TFrame, with no members, which TCRColFrame, TDASQLFrame and
 * other frames extend.
 */
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.CRFrame")]
  public class TCRFrame : TFrame 
  {
  }
}
