using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// Derives from TForm, not TCRFrame, so it shares nothing with the frames.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADumpProgress")]
  public partial class TDADumpProgressForm : TForm 
  {
  }
}
