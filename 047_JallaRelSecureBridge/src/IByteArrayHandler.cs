/*
 * Handler contract that receives byte data as an array with an offset and a length, plus the close
 * and error callbacks it inherits.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [Guid("7EB28BFE-C1B2-4FE2-8932-8FF8BD9D2008")]
    [TUnitName("JallaRel.SecureBridge.ScSSH2PacketHandler")]
    public interface IByteArrayHandler : IHandlerBase
    {
        int OnData([In] byte[] Data, int Offset, int Length);
    }
}
