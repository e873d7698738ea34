using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// Base for the stored procedure call frame, so changes here also reach that frame.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DAUpdateSQLFrame")]
  public partial class TDAUpdateSQLFrame : TDASQLFrame 
  {
  }
}
