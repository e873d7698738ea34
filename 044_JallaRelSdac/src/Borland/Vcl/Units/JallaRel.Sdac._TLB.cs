/*
 * Declares the native Windows and COM entry points used by the connection code. The Windows class
 * imports kernel32 and user32 functions for locale, module path, OS version, handle waits, default
 * window processing and timers, and ActiveX imports COM apartment setup, teardown and object
 * creation. Both classes carry SuppressUnmanagedCodeSecurity, so their calls skip the runtime's
 * per-call unmanaged-code permission stack walk.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac;
using sysutls = Borland.Vcl.Units.SysUtils;
using winutls = Borland.Vcl.Units.Windows;
using msgutls = Borland.Vcl.Units.Messages;
using monitor = System.Threading.Monitor;

namespace Borland.Vcl.Units
{
  [SuppressUnmanagedCodeSecurity]
  internal sealed class Windows
  {
    /// <summary>
    /// With CharSet.Auto and ExactSpelling=false, the runtime binds the wide-character export on
    /// NT-based Windows; cchData gives how many characters the function may write into lpLCData.
    /// </summary>
    [DllImport("KERNEL32.DLL", CharSet=CharSet.Auto, SetLastError=true, ExactSpelling=false, EntryPoint="GetLocaleInfo")]
    internal static extern int GetLocaleInfo(uint Locale, uint LCType, StringBuilder lpLCData, int cchData);

    [DllImport("KERNEL32.DLL", CharSet=CharSet.Auto, SetLastError=true, ExactSpelling=false, EntryPoint="GetModuleFileName")]
    internal static extern uint GetModuleFileName([THandle] System.IntPtr hModule, StringBuilder lpFilename, uint nSize);

    [DllImport("KERNEL32.DLL", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=false, EntryPoint="GetThreadLocale")]
    internal static extern uint GetThreadLocale();

    /// <summary>
    /// The caller fills in the record's size field before the call, and the function writes the
    /// remaining fields in place through the ref parameter.
    /// </summary>
    [DllImport("KERNEL32.DLL", CharSet=CharSet.Auto, SetLastError=true, ExactSpelling=false, EntryPoint="GetVersionEx")]
    internal static extern LongBool GetVersionEx(ref _OSVERSIONINFO lpVersionInformation);

    /// <summary>
    /// This is not a native import; the lookup is answered by the managed GlobalAtoms.Find.
    /// </summary>
    internal static ushort GlobalFindAtom(string lpString) => global::Borland.Vcl.GlobalAtoms.Find(lpString);

    [DllImport("KERNEL32.DLL", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=false, EntryPoint="WaitForSingleObject")]
    internal static extern uint WaitForSingleObject([THandle] System.IntPtr hHandle, uint dwMilliseconds);

    [DllImport("USER32.DLL", CharSet=CharSet.Auto, SetLastError=true, ExactSpelling=false, EntryPoint="DefWindowProc")]
    [return: THandle]
    internal static extern System.IntPtr DefWindowProc([THandle] System.IntPtr hWnd, uint Msg, [THandle] System.IntPtr wParam, [THandle] System.IntPtr lParam);

    [DllImport("USER32.DLL", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=false, EntryPoint="KillTimer")]
    internal static extern LongBool KillTimer([THandle] System.IntPtr hWnd, [THandle] System.IntPtr uIDEvent);

    /// <summary>
    /// The native side keeps only a function pointer to lpTimerFunc, so the delegate must stay
    /// referenced for as long as the timer runs.
    /// </summary>
    [DllImport("USER32.DLL", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=false, EntryPoint="SetTimer")]
    [return: THandle]
    internal static extern System.IntPtr SetTimer([THandle] System.IntPtr hWnd, [THandle] System.IntPtr nIDEvent, uint uElapse, TFNTimerProc lpTimerFunc);
  }

}

namespace Borland.Vcl.Units
{
  [SuppressUnmanagedCodeSecurity]
  internal sealed class ActiveX
  {
    /// <summary>
    /// Passed as coInit to request a multithreaded apartment.
    /// </summary>
    internal const int COINIT_MULTITHREADED = 0;
    /// <summary>
    /// PreserveSig is left at its default, so a failure comes back as the returned HRESULT value
    /// rather than as an exception, and the caller must check it.
    /// </summary>
    [DllImport("OLE32.DLL", CharSet=CharSet.Unicode, SetLastError=false, ExactSpelling=false, EntryPoint="CoInitializeEx")]
    [return: HRESULT]
    internal static extern int CoInitializeEx(System.IntPtr pvReserved, int coInit);

    [DllImport("OLE32.DLL", CharSet=CharSet.Unicode, SetLastError=false, ExactSpelling=false, EntryPoint="CoUninitialize")]
    internal static extern void CoUninitialize();

    /// <summary>
    /// Marshalling each Guid as LPStruct passes a pointer to the GUID, and the created object is
    /// returned through pv as a COM interface.
    /// </summary>
    [DllImport("OLE32.DLL", CharSet=CharSet.Unicode, SetLastError=false, ExactSpelling=false, EntryPoint="CoCreateInstance")]
    [return: HRESULT]
    internal static extern int CoCreateInstance([MarshalAs(UnmanagedType.LPStruct)] System.Guid clsid, [MarshalAs(UnmanagedType.IUnknown)] System.Object unkOuter, int dwClsContext, [MarshalAs(UnmanagedType.LPStruct)] System.Guid iid, [MarshalAs(UnmanagedType.Interface)] out System.Object pv);
  }

}
