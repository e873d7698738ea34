/*
 * Byte enumeration of connection stages whose values 0 to 4 follow declaration order.
 */
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScSSH2Connection")]
    public enum Status : byte
    {
        sINITIAL,
        sWAIT_KEXINIT,
        sWAIT_KEXDH_REPLY,
        sWAIT_NEWKEYS,
        sFINISHED
    }
}
