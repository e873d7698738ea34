/*
 * Sets up static state for the SSH server unit. It forces, in order, the class constructors of the
 * runtime, variant, type-info and Windows units and of the socket, channel, algorithm-support,
 * server-connection, client, SSH channel and thread types, then calls the server initializer.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScSSHServer
    {
        static ScSSHServer()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHServer).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.TypInfo).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHSocket).TypeHandle);
            // ScChannel's constructor forces ScSSH2Connection, so this call also builds DH_PRIME
            // before InitializeServer runs, unless one of them is already initializing on this
            // thread.
            RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScAlgorithmSupport).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHConnectionParameter).TypeHandle);
            // Here ScSSH2ServerConnection initializes before ScClient, ScSSHChannel and
            // ScSSHClient. Reordering these calls changes the order only for class constructors
            // that have not already run elsewhere.
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2ServerConnection).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScClient).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHChannel).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHClient).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScThread).TypeHandle);

            InitializeServer();

        }

    #region '   InitializeServer'
    public static void InitializeServer()
    {
    }
    #endregion

        private static class ServerBindings
        {
            private static TScSSHServerUtils TScSSHServerUtils;
        }
    }
}
