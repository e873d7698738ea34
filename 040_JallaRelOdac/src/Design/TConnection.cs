/*
 * Describes connection settings as a fixed unmanaged layout for passing to native code, and makes
 * the owning unit class initialize alongside it.
 */
using System;
using System.Runtime.InteropServices;

using Borland.Delphi;

namespace JallaRel.Odac.Design
{
  /// <summary>
  /// Pack = 1 leaves no padding, and field order is the native order, so reordering fields breaks
  /// the layout.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
  [TUnitName("JallaRel.Odac.Design.OraToolsIntf")]
  public struct TConnection
  {
    /// <summary>
    /// LPStr makes each string a pointer to a single-byte text string, whatever CharSet says.
    /// </summary>
    [MarshalAs(UnmanagedType.LPStr)]
    public string Username;
    [MarshalAs(UnmanagedType.LPStr)]
    public string Password;
    [MarshalAs(UnmanagedType.LPStr)]
    public string Server;
    [MarshalAs(UnmanagedType.LPStr)]
    public string HomeName;
    [MarshalAs(UnmanagedType.LPStr)]
    public string Charset;
    public int HandleType;
    public IntPtr Handle;

    static TConnection()
    {
      // Runs the unit class's static initialization when this struct's own static constructor
      // runs.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraToolsIntf).TypeHandle);
    }
  }
}
