using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// Shares the TCRColFrame base with the macros frame.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DAParamsFrame")]
  public partial class TDAParamsFrame : TCRColFrame 
  {
  }
}
