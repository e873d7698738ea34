/*
 * Declares three COM interfaces for the Visual Studio library manager as managed interop types.
 * SVsLibMgr registers and lists library managers, IVsLibMgr exposes a manager's libraries and
 * check states, and IVsLibrary3 exposes one library's lists, state and browse containers. All are
 * ComImport and IUnknown-based, so the runtime supplies the calls. With PreserveSig every method
 * returns its HRESULT as an int instead of throwing. ComAliasName only records native type names.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
  /// <summary>
  /// For a ComImport interface the declaration order fixes the vtable slots, so members must not be
  /// reordered, inserted or removed.
  /// </summary>
  [ComImport, Guid("01E95D2E-2D20-4662-9DE7-4C1C35524260"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface SVsLibMgr
  {
    /// <summary>
    /// Check the returned int before using pdwCookie, since a failure comes back as a negative
    /// HRESULT rather than an exception; UnregisterLibMgr takes this cookie.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [PreserveSig]
    int RegisterLibMgr([In, ComAliasName("Microsoft.VisualStudio.OLE.Interop.REFGUID")] ref Guid rguidLibMgr, [In, MarshalAs(UnmanagedType.Interface)] IVsLibMgr pLibMgr, [ComAliasName("Microsoft.VisualStudio.Shell.Interop.VSCOOKIE"), Out] out uint pdwCookie);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [PreserveSig]
    int UnregisterLibMgr([ComAliasName("Microsoft.VisualStudio.Shell.Interop.VSCOOKIE"), In] uint dwCookie);
    /// <summary>
    /// The caller allocates rgpLibMgrs, and the count comes back separately in pCount.
    /// </summary>
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int EnumLibMgrs([ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG"), Out] out uint pCount, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface), Out] IVsLibMgr[] rgpLibMgrs);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int RefreshLists();
    /// <summary>
    /// pobSrch is marshaled as a pointer to its first element, so a one-element array passes one
    /// search criteria struct and null passes a null pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetList([In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_LISTTYPE")] uint ListType, [ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_LISTFLAGS"), In] uint flags, [In, MarshalAs(UnmanagedType.Interface)] IVsLibMgr pLibMgr, [MarshalAs(UnmanagedType.LPArray), In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.VSOBSEARCHCRITERIA")] VSOBSEARCHCRITERIA[] pobSrch, [MarshalAs(UnmanagedType.Interface), Out] out IVsObjectList pplist);
  }

  /// <summary>
  /// Follows the same vtable-order rule. ComConversionLoss marks that information was lost in
  /// conversion, seen here in the raw IntPtr name buffer.
  /// </summary>
  [ComImport, ComConversionLoss, Guid("DC1B976F-4DC7-4B3D-9EC7-A0DE9D39BC13"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IVsLibMgr
  {
    /// <summary>
    /// pnCount is only meaningful when the returned HRESULT signals success.
    /// </summary>
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetCount([ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG"), Out] out uint pnCount);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetLibraryAt([ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG"), In] uint nLibIndex, [Out, MarshalAs(UnmanagedType.Interface)] out IVsLibrary3 ppLibrary);
    /// <summary>
    /// pszName is a raw pointer, so the caller owns the buffer and its size.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetNameAt([In, ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG")] uint nLibIndex, [ComAliasName("Microsoft.VisualStudio.OLE.Interop.WCHAR"), In] IntPtr pszName);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int ToggleCheckAt([In, ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG")] uint nLibIndex);
    /// <summary>
    /// pstate is filled through an array pointer, so pass an array with at least one element.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetCheckAt([In, ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG")] uint nLibIndex, [Out, MarshalAs(UnmanagedType.LPArray), ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_CHECKSTATE")] LIB_CHECKSTATE[] pstate);
    /// <summary>
    /// fEnable is a BOOL carried as int: 0 is false and any other value is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int SetLibraryGroupEnabled([ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_PERSISTTYPE"), In] LIB_PERSISTTYPE lpt, [ComAliasName("Microsoft.VisualStudio.OLE.Interop.BOOL"), In] int fEnable);
  }

  /// <summary>
  /// Follows the same vtable-order and PreserveSig rules as the interfaces above.
  /// </summary>
  [ComConversionLoss, Guid("E86128E4-3B1B-4BE9-BEB6-D30E5BF40850"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IVsLibrary3
  {
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetSupportedCategoryFields([In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_CATEGORY")] LIB_CATEGORY Category, [ComAliasName("Microsoft.VisualStudio.OLE.Interop.DWORD"), Out] out uint pCatField);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetList([ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_LISTTYPE"), In] uint ListType, [ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_LISTFLAGS"), In] uint flags, [MarshalAs(UnmanagedType.LPArray), In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.VSOBSEARCHCRITERIA")] VSOBSEARCHCRITERIA[] pobSrch, [MarshalAs(UnmanagedType.Interface), Out] out IVsObjectList pplist);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetLibList([In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_PERSISTTYPE")] LIB_PERSISTTYPE lptType, [MarshalAs(UnmanagedType.Interface), Out] out IVsLiteTreeList pplist);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetLibFlags([ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_FLAGS"), Out] out uint pfFlags);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int UpdateCounter([ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG"), Out] out uint pCurUpdate);
    /// <summary>
    /// ppguidLib is an untyped pointer that the caller must supply and read back itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetGuid(IntPtr ppguidLib);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int GetSeparatorString([ComAliasName("Microsoft.VisualStudio.OLE.Interop.LPCWSTR"), MarshalAs(UnmanagedType.LPArray)] string[] pszSeparator);
    /// <summary>
    /// LoadState and SaveState take the IStream from Microsoft.VisualStudio.OLE.Interop, not the
    /// ComTypes one.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int LoadState([In, MarshalAs(UnmanagedType.Interface)] IStream pIStream, [ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_PERSISTTYPE"), In] LIB_PERSISTTYPE lptType);
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int SaveState([In, MarshalAs(UnmanagedType.Interface)] IStream pIStream, [In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_PERSISTTYPE")] LIB_PERSISTTYPE lptType);
    /// <summary>
    /// SizeParamIndex = 1 makes celt the marshaled length of rgBrowseContainers, so the array must
    /// hold at least celt elements.
    /// </summary>
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int GetBrowseContainersForHierarchy([In, MarshalAs(UnmanagedType.Interface)] IVsHierarchy pHierarchy, [In, ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG")] uint celt, [Out, ComAliasName("Microsoft.VisualStudio.Shell.Interop.VSBROWSECONTAINER"), MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] VSBROWSECONTAINER[] rgBrowseContainers, [Out, ComAliasName("Microsoft.VisualStudio.OLE.Interop.ULONG"), MarshalAs(UnmanagedType.LPArray)] uint[] pcActual);
    /// <summary>
    /// pgrfOptions is passed by reference, so its value goes in and comes back; the component name
    /// returns as a BSTR converted to a managed string.
    /// </summary>
    [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    int AddBrowseContainer([ComAliasName("Microsoft.VisualStudio.Shell.Interop.PVSCOMPONENTSELECTORDATA"), MarshalAs(UnmanagedType.LPArray), In] VSCOMPONENTSELECTORDATA[] pcdComponent, [In, ComAliasName("Microsoft.VisualStudio.Shell.Interop.LIB_ADDREMOVEOPTIONS"), Out] ref uint pgrfOptions, [MarshalAs(UnmanagedType.BStr), Out] out string pbstrComponentAdded);
    /// <summary>
    /// pszLibName is marshaled as a null-terminated UTF-16 string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
    int RemoveBrowseContainer([ComAliasName("Microsoft.VisualStudio.OLE.Interop.DWORD"), In] uint dwReserved, [ComAliasName("Microsoft.VisualStudio.OLE.Interop.LPCWSTR"), In, MarshalAs(UnmanagedType.LPWStr)] string pszLibName);
  } 
}
