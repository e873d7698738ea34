/*
 * Base callback contract for the handlers: OnClosed reports closing and OnError delivers an
 * exception with a text message.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [Guid("4014C078-C080-4E0D-B109-C54193304410")]
    [TUnitName("JallaRel.SecureBridge.ScSSH2PacketHandler")]
    public interface IHandlerBase
    {
        void OnClosed();
        void OnError(Exception Error, [In] string msg);
    }
}
