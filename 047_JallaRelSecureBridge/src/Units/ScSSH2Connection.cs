/*
 * Builds the shared Diffie-Hellman prime for SSH2 connections during static initialization, after
 * forcing the class constructors of the runtime, Windows, hashing, cipher, big-integer, channel,
 * socket, packet and server-connection units. The constructor's last step,
 * InitializeDiffieHellman, gets the prime from Set_DH_PRIME, which parses hex text, and stores it
 * in the public static DH_PRIME. Code that reads DH_PRIME after touching this type therefore sees
 * the parsed value. The type also forms an initialization cycle with ScChannel.
 */
namespace JallaRel.SecureBridge.Units
{
    using System.Text;
    using System.Runtime.CompilerServices;
    using Borland.Delphi;

    public sealed class ScSSH2Connection
    {
        /// <summary>
        /// Unset until InitializeDiffieHellman runs. Because the field is public and writable, any
        /// later call to that method replaces it with a freshly parsed instance.
        /// </summary>
        public static RBigInteger DH_PRIME;

        public const string STrialMsg = "SecureBridge Trial Edition requires the Delphi IDE";

        static ScSSH2Connection()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Connection).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHConnectionParameter).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHashTransform).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScCryptoTransformIntf).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSymmetricAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBigInteger).TypeHandle);
            // ScChannel forces this type back. If this constructor started first, that inner
            // request returns at once, and ScChannel finishes while DH_PRIME is still unassigned.
            RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHSocket).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Packet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2DataHandler).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSHUtil).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScBase64).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSHA1).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScAlgorithmSupport).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2Channel).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScSSH2ServerConnection).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScClient).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScHashAlgorithm).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ScDECUtil).TypeHandle);

            InitializeDiffieHellman();

        }

            #region '   Set_DH_PRIME'
    /// <summary>
    /// The hex pieces join into one string of 5 × 48 + 16 = 256 hex digits, which is 1024 bits. The
    /// string is parsed with radix 16 in read-only mode.
    /// </summary>
    internal static RBigInteger Set_DH_PRIME()
    {
            StringBuilder Result;
            // Passed by ref, so the method returns whatever TBigInteger.Create leaves in __result.
            RBigInteger __result = new RBigInteger();

        Result = new StringBuilder();
        try
        {
            Result.Append("FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD1");
            Result.Append("29024E088A67CC74020BBEA63B139B22514A08798E3404DD");
            Result.Append("EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245");
            Result.Append("E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED");
            Result.Append("EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381");
            Result.Append("FFFFFFFFFFFFFFFF");
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref __result, 
                Result.ToString(), 16);
        }
        finally
        {
            // Placed in finally so the builder is released even when parsing throws.
            TObjectHelper.Free(Result);

        }
        return __result;
    }
    #endregion
    #region '   InitializeDiffieHellman'
    public static void InitializeDiffieHellman()
    {
        // The prime is stored first and CloneData is then called on the stored field itself.
        DH_PRIME = Set_DH_PRIME();
        DH_PRIME.CloneData();
    }
    #endregion

        private static class ConnectionState
        {
            private static TCallbackSsh2PacketHandler TCallbackSsh2PacketHandler;
            private static TSsh2Connection TSsh2Connection;
            private static Status Status;
            private static TKeyExchanger TKeyExchanger;
        }
    }
}
