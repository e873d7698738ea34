/*
 * Runs an empty initializer from its static constructor and keeps a private nested class. Its
 * fields name the SSH protocol, algorithm, authentication, error and socket exception types.
 * Nothing here reads them.
 */
using Borland.Delphi.Classes;
using Borland.Delphi;
using Borland.Vcl.SysUtils;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScSSHUtil
{
    static ScSSHUtil()
    {
    InitSshUtil();
}

    public static void InitSshUtil()
    {
    }

     /// <summary>
     /// Several types appear twice under different field names, such as TScSymmetricAlgorithm as
     /// CipherAlgorithm and AuthenticationType as TScSSHAuthentication.
     /// </summary>
     private static class SshTypeRefs
 {
	private static SSHProtocol SSHProtocol;
	private static TScSymmetricAlgorithm TScSymmetricAlgorithm;
	private static TScSymmetricAlgorithm CipherAlgorithm;
	private static TScSymmetricAlgorithms TScSymmetricAlgorithms;
	private static AuthenticationResult AuthenticationResult;
	private static AuthenticationType AuthenticationType;
	private static AuthenticationType TScSSHAuthentication;
	private static TScSSHAuthentications TScSSHAuthentications;
	private static TScHashAlgorithm TScHashAlgorithm;
	private static TScHashAlgorithm HashAlgorithm;
	private static TScHashAlgorithms TScHashAlgorithms;
	private static MACAlgorithm MACAlgorithm;
	private static TScAsymmetricAlgorithm TScAsymmetricAlgorithm;
	private static TScAsymmetricAlgorithm PublicKeyAlgorithm;
	private static TScAsymmetricAlgorithms TScAsymmetricAlgorithms;
	private static EScError EScError;
	private static System.Net.Sockets.SocketException SocketException;
	private static TSshUtil TSshUtil;
}
}
}
