using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Borland.Delphi;
using Borland.Delphi.Units;
namespace Borland.Vcl.Units
{
  internal sealed class Windows
  {
    [DllImport("kernel32.dll", EntryPoint = "GlobalAddAtom", CharSet = CharSet.Auto, SetLastError = true),
      SuppressUnmanagedCodeSecurity]
      internal static extern ushort GlobalAddAtom(string lpString);
    
    /// <summary>
    /// Deleting an atom takes only a numeric handle, so the character set has no effect on this
    /// call.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GlobalDeleteAtom", CharSet = CharSet.Ansi, SetLastError = true),
      SuppressUnmanagedCodeSecurity]
      internal static extern ushort GlobalDeleteAtom(ushort nAtom);
    
    [DllImport("kernel32.dll", EntryPoint = "GlobalFindAtom", CharSet = CharSet.Auto, SetLastError = true),
      SuppressUnmanagedCodeSecurity]
      internal static extern ushort GlobalFindAtom(string lpString);
    
    /// <summary>
    /// Forces the class constructors of this unit's dependencies to run before _init_, so their
    /// state exists first.
    /// </summary>
    static Windows()
    {
      RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
      _init_();
    }
    internal static void _init_() {
    }
  }
}
