/*
 * Handler contract that receives data as whole strings through OnString, plus the inherited close
 * and error callbacks.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [Guid("E526CB34-E17D-4903-9F32-28E95EE6A681")]
    [TUnitName("JallaRel.SecureBridge.ScSSH2PacketHandler")]
    public interface IStringHandler : IHandlerBase
    {
        void OnString([In] string Data);
    }
}
