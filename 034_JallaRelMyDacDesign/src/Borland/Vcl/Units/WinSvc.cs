/*
 * Holds no members of its own; its static constructor makes sure the System and Windows units are
 * initialized before its empty _init_ runs.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
namespace Borland.Vcl.Units
{
  internal sealed class WinSvc
  {
    static WinSvc()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(WinSvc).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      _init_();
    }
    internal static void _init_() {
    }
  }
}
