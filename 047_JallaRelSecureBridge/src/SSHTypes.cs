// Delegate types and members of the SSH layer that the part's files use but declare nowhere, written from their callers.
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
    /// <summary>Asks whether a server key not yet known may be trusted; Accept carries the answer.</summary>
    public delegate void TScServerKeyValidate([In] object Sender, [In] TScKey NewServerKey, ref bool Accept);

    public abstract partial class TCustomStreamEventHandler
    {
        /// <summary>Channel data; each handler (tunnel, stream) takes it its own way.</summary>
        public abstract void OnData([In] byte[] Data, int Offset, int Length);
    }

    public partial class TProtocolNegotiationHandler
    {
        /// <summary>The handler's own copy of the connection settings (made in the constructor, freed in Dispose).</summary>
        internal TSshConnectionParameter FParam;
    }

    public abstract partial class TSshConnection
    {
        /// <summary>The connection's own copy of the settings it was opened with.</summary>
        internal TSshConnectionParameter FParam;
    }

    /// <summary>The SSH2 connection-protocol message numbers the channels dispatch on (RFC 4254).</summary>
    public enum SSHPacketType : byte
    {
        SSH2_MSG_CHANNEL_OPEN_CONFIRMATION = 91,
        SSH2_MSG_CHANNEL_OPEN_FAILURE = 92,
        SSH2_MSG_CHANNEL_WINDOW_ADJUST = 93,
        SSH2_MSG_CHANNEL_DATA = 94,
        SSH2_MSG_CHANNEL_EXTENDED_DATA = 95,
        SSH2_MSG_CHANNEL_EOF = 96,
        SSH2_MSG_CHANNEL_CLOSE = 97,
        SSH2_MSG_CHANNEL_REQUEST = 98,
        SSH2_MSG_CHANNEL_SUCCESS = 99,
        SSH2_MSG_CHANNEL_FAILURE = 100
    }
}
