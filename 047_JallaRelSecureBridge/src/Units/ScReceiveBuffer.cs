/*
 * Declares an empty sealed class that has no members here.
 */
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge.Units
{
    public sealed class ScReceiveBuffer
    {
    }
}
