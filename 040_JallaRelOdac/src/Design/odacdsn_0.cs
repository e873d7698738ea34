/*
 * Declares the COM interfaces through which the designer drives tool windows: a base tool contract
 * and four tools built on it. Each interface derives from IUnknown and every method is marked
 * PreserveSig. Each method therefore returns its HRESULT as an int rather than throwing, and
 * callers must check that value. Interop lays out a ComImport interface's vtable from that
 * interface's own declarations. For that reason each derived interface first repeats all of its
 * base's methods, in the same order, and then adds its own. IOraDebugger extends IOraDesigner;
 * IOraDesigner, IOraExplorer and IOraBuilder extend IOraTool.
 */
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.Runtime.InteropServices;
namespace JallaRel.Odac.Design
{
  /// <summary>
  /// These seven methods, in this order, form the start of every derived interface below;
  /// reordering or inserting a method here shifts the slots of all of them.
  /// </summary>
  [ComImport, Guid("2BEB3208-CD0A-11D5-9781-00C0262D009B"), TUnitName("JallaRel.Odac.Design.OraToolsIntf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOraTool
  {
    /// <summary>
    /// Takes a native window handle.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetParent([THandle] IntPtr Window);
    /// <summary>
    /// Top comes before Left, so arguments written in Left, Top order swap the coordinates without
    /// any error.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetBounds(int Top, int Left, int Width, int Height);
    [PreserveSig]
    [return: HRESULT]
    int SetConnection(TConnection Connection);
    [PreserveSig]
    [return: HRESULT]
    int RemoveConnection();
    [PreserveSig]
    [return: HRESULT]
    int Show();
    /// <summary>
    /// The dialog result comes back through the out parameter, and the int return value is only the
    /// HRESULT.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int ShowModal(out Int32 ModalResult);
    /// <summary>
    /// The modified state comes back through the out parameter as an Int32 rather than a bool.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int GetModified(out Int32 Modified);
  }

  [ComImport, Guid("2BEB3209-CD0A-11D5-9781-00C0262D009B"), TUnitName("JallaRel.Odac.Design.OraToolsIntf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOraDesigner : IOraTool
  {
    /// <summary>
    /// Repeats IOraTool's seven methods in the same order, so they keep the seven slots after
    /// IUnknown's three; the designer-specific methods follow them.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetParent([THandle] IntPtr Window);
    [PreserveSig]
    [return: HRESULT]
    int SetBounds(int Top, int Left, int Width, int Height);
    [PreserveSig]
    [return: HRESULT]
    int SetConnection(TConnection Connection);
    [PreserveSig]
    [return: HRESULT]
    int RemoveConnection();
    [PreserveSig]
    [return: HRESULT]
    int Show();
    [PreserveSig]
    [return: HRESULT]
    int ShowModal(out Int32 ModalResult);
    [PreserveSig]
    [return: HRESULT]
    int GetModified(out Int32 Modified);
    /// <summary>
    /// The SQL text is marshalled as a null-terminated ANSI string, so characters outside the
    /// current code page may be altered in transit.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetSQL([MarshalAs(UnmanagedType.LPStr), In] string SQL);
    [PreserveSig]
    [return: HRESULT]
    int GetSQL([MarshalAs(UnmanagedType.LPStr)] out string SQL);
    [PreserveSig]
    [return: HRESULT]
    int SetParameter(TParameter Parameter);
    /// <summary>
    /// Index selects which parameter is returned through the out argument.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int GetParameter(Int32 Index, out TParameter Parameter);
  }

  [ComImport, Guid("2BEB320A-CD0A-11D5-9781-00C0262D009B"), TUnitName("JallaRel.Odac.Design.OraToolsIntf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOraExplorer : IOraTool
  {
    [PreserveSig]
    [return: HRESULT]
    int SetParent([THandle] IntPtr Window);
    [PreserveSig]
    [return: HRESULT]
    int SetBounds(int Top, int Left, int Width, int Height);
    [PreserveSig]
    [return: HRESULT]
    int SetConnection(TConnection Connection);
    [PreserveSig]
    [return: HRESULT]
    int RemoveConnection();
    [PreserveSig]
    [return: HRESULT]
    int Show();
    [PreserveSig]
    [return: HRESULT]
    int ShowModal(out Int32 ModalResult);
    [PreserveSig]
    [return: HRESULT]
    int GetModified(out Int32 Modified);
    /// <summary>
    /// The one method IOraExplorer adds after the shared seven; it takes an object name as an ANSI
    /// string.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetActiveObjectName([MarshalAs(UnmanagedType.LPStr), In] string Name);
  }

  [ComImport, Guid("09BE60F3-C8EA-430D-97D4-8BBACB06CE1E"), TUnitName("JallaRel.Odac.Design.OraToolsIntf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOraDebugger : IOraDesigner
  {
    /// <summary>
    /// Because this interface extends IOraDesigner, it lists all eleven IOraDesigner methods first
    /// and then adds one of its own.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetParent([THandle] IntPtr Window);
    [PreserveSig]
    [return: HRESULT]
    int SetBounds(int Top, int Left, int Width, int Height);
    [PreserveSig]
    [return: HRESULT]
    int SetConnection(TConnection Connection);
    [PreserveSig]
    [return: HRESULT]
    int RemoveConnection();
    [PreserveSig]
    [return: HRESULT]
    int Show();
    [PreserveSig]
    [return: HRESULT]
    int ShowModal(out Int32 ModalResult);
    [PreserveSig]
    [return: HRESULT]
    int GetModified(out Int32 Modified);
    [PreserveSig]
    [return: HRESULT]
    int SetSQL([MarshalAs(UnmanagedType.LPStr), In] string SQL);
    [PreserveSig]
    [return: HRESULT]
    int GetSQL([MarshalAs(UnmanagedType.LPStr)] out string SQL);
    [PreserveSig]
    [return: HRESULT]
    int SetParameter(TParameter Parameter);
    [PreserveSig]
    [return: HRESULT]
    int GetParameter(Int32 Index, out TParameter Parameter);
    /// <summary>
    /// The starting debug action is passed as a plain Int32 rather than an enum.
    /// </summary>
    [PreserveSig]
    [return: HRESULT]
    int SetInitialDebugAction(Int32 Action);
  }

  /// <summary>
  /// Extends IOraTool directly, so its SetSQL and GetSQL come right after the base seven as they do
  /// in IOraDesigner. It has no parameter methods, so the layout ends there.
  /// </summary>
  [ComImport, Guid("DA27C02C-3A3E-4B39-AE6A-91BB9C9D4178"), TUnitName("JallaRel.Odac.Design.OraToolsIntf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOraBuilder : IOraTool
  {
    [PreserveSig]
    [return: HRESULT]
    int SetParent([THandle] IntPtr Window);
    [PreserveSig]
    [return: HRESULT]
    int SetBounds(int Top, int Left, int Width, int Height);
    [PreserveSig]
    [return: HRESULT]
    int SetConnection(TConnection Connection);
    [PreserveSig]
    [return: HRESULT]
    int RemoveConnection();
    [PreserveSig]
    [return: HRESULT]
    int Show();
    [PreserveSig]
    [return: HRESULT]
    int ShowModal(out Int32 ModalResult);
    [PreserveSig]
    [return: HRESULT]
    int GetModified(out Int32 Modified);
    [PreserveSig]
    [return: HRESULT]
    int SetSQL([MarshalAs(UnmanagedType.LPStr), In] string SQL);
    [PreserveSig]
    [return: HRESULT]
    int GetSQL([MarshalAs(UnmanagedType.LPStr)] out string SQL);
  }
}
