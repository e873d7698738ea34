/*
 * Forces the class constructors of this unit's dependencies to run in a fixed order before the
 * channel initializer is called. Those dependencies are the Delphi runtime units and the SSH
 * socket, packet, receive buffer, data handler and connection types. The class also publishes two
 * size constants. ScSSH2Connection's class constructor forces this type in turn, so the two form
 * an initialization cycle, and the runtime resolves it by skipping a class constructor that is
 * already running on the same thread.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScChannel
    {
        /// <summary>
        /// Typed as byte with value 0x14, which is 20. Because it is a const, callers compile the
        /// value into their own code, so changing it requires rebuilding them.
        /// </summary>
        public const byte CHANNEL_HASH_INITSIZE = 0x14;
        /// <summary>
        /// 0x10000 is 65536, held as uint.
        /// </summary>
        public const uint RECV_CHUNK_SIZE = 0x10000;

        static ScChannel()
        {
            // Asking for this type's own class constructor from inside it returns at once, because
            // the runtime already marks the type as initializing on this thread.
            RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SyncObjs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransformIntf).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHConnectionParameter).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHSocket).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Packet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScReceiveBuffer).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2DataHandler).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Connection).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);

            // Runs last, so every unit listed above has finished its static setup before the
            // channel initializer starts, except a unit caught in a cycle that is still
            // initializing.
            InitializeChannel();

        }

    #region '   InitializeChannel'
    public static void InitializeChannel()
    {
    }
    #endregion

        /// <summary>
        /// Each private field takes the name of its own type, which C# permits. The name means the
        /// field where a value is expected and the type where a type is expected.
        /// </summary>
        private static class ChannelBindings
        {
            private static ChannelType ChannelType;
            private static ConnectionSide ConnectionSide;
            private static TForwardedPort TForwardedPort;
            private static ISSHChannelEventReceiver ISSHChannelEventReceiver;
            private static ISSHConnectionEventReceiver ISSHConnectionEventReceiver;
            private static TSshChannel TSshChannel;
            private static TChannelEntry TChannelEntry;
            private static TSshConnectionInfo TSshConnectionInfo;
            private static TSshConnection TSshConnection;
        }
    }
}
