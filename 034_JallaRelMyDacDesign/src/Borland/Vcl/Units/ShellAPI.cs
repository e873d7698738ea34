/*
 * Declares the shell32 ShellExecute entry point and, on first use, runs the static initialization
 * of the System, Windows and Types units before its empty _init_.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Borland.Delphi;
using Borland.Delphi.Units;
namespace Borland.Vcl.Units
{
  internal sealed class ShellAPI
  {
    /// <summary>
    /// CharSet.Auto marshals the strings as Unicode or ANSI to match the platform, and SetLastError
    /// keeps the Win32 error code for Marshal.GetLastWin32Error after a failed call.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Auto, SetLastError = true),
     SuppressUnmanagedCodeSecurity]
    [return: Borland.Vcl.THandle]
    internal static extern IntPtr ShellExecute([Borland.Vcl.THandle] IntPtr hWnd, string Operation, string FileName, string Parameters, string Directory, int ShowCmd);
    static ShellAPI()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ShellAPI).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
      _init_();
    }
    internal static void _init_() {
    }
  }
}
