using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// Derives from the update SQL frame, not straight from the SQL frame, so it also inherits
  /// everything added there.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DASPCallFrame")]
  public partial class TDASPCallFrame : TDAUpdateSQLFrame 
  {
  }
}
