/*
 * Supplies atom functions and a show-window constant under their Win32 names; all three atom calls
 * go to the managed GlobalAtoms class, not to kernel32.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Borland.Delphi;
using Borland.Delphi.Units;
namespace Borland.Vcl.Units
{
  internal sealed class Windows
  {
    /// <summary>
    /// Atom numbers come from GlobalAtoms, so Delete and Find work on the numbers that class handed
    /// out.
    /// </summary>
    internal static ushort GlobalAddAtom(string lpString) => global::Borland.Vcl.GlobalAtoms.Add(lpString);
    
    internal static ushort GlobalDeleteAtom(ushort nAtom) => global::Borland.Vcl.GlobalAtoms.Delete(nAtom);
    
    internal static ushort GlobalFindAtom(string lpString) => global::Borland.Vcl.GlobalAtoms.Find(lpString);
    /// <summary>ShowWindow's "show" command, as the menu hands it to ShellExecute.</summary>
    internal const int SW_SHOW = 5;
    
    /// <summary>
    /// Initializes the System and Types units before calling the empty _init_.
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
