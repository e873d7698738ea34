using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// Shares the TCRColFrame base with the parameters frame.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DAMacrosFrame")]
  public partial class TDAMacrosFrame : TCRColFrame 
  {
  }
}
