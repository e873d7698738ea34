using Borland.Delphi;

namespace JallaRel.MyDac.Units
{
  /// <summary>Gives the connect dialog class to use (a form's class reference).</summary>
  public delegate TClass TConnectDialogClassProc();

  /// <summary>Unit MyAccess: the default connect dialog a design or VCL package registers. Written from its callers.</summary>
  public sealed class MyAccess
  {
    public static TConnectDialogClassProc DefConnectDialogClassProc;
  }
}
