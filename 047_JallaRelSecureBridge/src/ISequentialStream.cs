/*
 * COM interface imported by GUID and bound through IUnknown only, so calls go straight through its
 * vtable using raw memory pointers.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
    [ComImport]
    [TUnitName("JallaRel.SecureBridge.ScSSHChannel")]
    [Guid("0c733a30-2a1c-11ce-ade5-00aa0044773d")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISequentialStream
    {
        /// <summary>
        /// Vtable slots follow declaration order, so Read must stay before Write; PreserveSig hands
        /// the HRESULT back as an int instead of turning failures into exceptions.
        /// </summary>
        [PreserveSig]
        [return: HRESULT]
        int Read(IntPtr pv, int cb, IntPtr pcbRead);

        [PreserveSig]
        [return: HRESULT]
        int Write(IntPtr pv, int cb, IntPtr pcbWritten);
    }
}
