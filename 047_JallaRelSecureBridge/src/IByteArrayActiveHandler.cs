/*
 * Adds StartProcessing to the byte-array handler contract, so an object that takes data, close and
 * error callbacks can also be told to begin.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScSSH2PacketHandler")]
    [Guid("BEBF9C04-25C2-4C7C-9158-17CA98B1822F")]
    public interface IByteArrayActiveHandler : IByteArrayHandler, IHandlerBase
    {
        void StartProcessing();
    }
}
