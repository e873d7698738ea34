/*
 * Defines byte-sized enums for channel kind and connection side. The ct-prefixed members are
 * aliases that share values with Session, ForwardedLocalToRemote and ForwardedRemoteToLocal.
 */
using System.Security.Cryptography;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge
{
    public enum ChannelType : byte
    {
        Session,
        Shell,
        ForwardedLocalToRemote,
        ForwardedRemoteToLocal,
        /// <summary>
        /// Shell has no alias, and ctSecsh equals Session, which is 0.
        /// </summary>
        ctSecsh = Session,
        ctPortForwarding = ForwardedLocalToRemote,
        ctForwardedRemoteToLocal = ForwardedRemoteToLocal
    }

    public enum ConnectionSide : byte
    {
        csClient,
        csServer
    }    
}
