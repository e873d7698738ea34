// The fields of the SSH client, its options, shell and channels, the transport threads and the class references
// their metaclasses keep, declared nowhere in the part: written from their uses (types from the properties,
// accessors and assignments that use them).
using System.Net.Sockets;
using System.Threading;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	public partial class TScSSHClientOptions
	{
		internal TScSSHClient FClient;
		internal bool FTCPKeepAlive;
		internal int FMsgIgnoreRate;
		internal int FServerAliveCountMax;
		internal int FServerAliveInterval;
		internal string FBindAddress;
		internal string FClientVersion;
		internal string FRekeyLimit;
		public partial class ClientOptionsMeta { public static ClientOptionsMeta ur; }
	}

	public partial class TScSSHShell
	{
		internal TScTerminalInfo FTerminalInfo;
		internal TStrings FEnvironment;
		internal bool FExecutingCommand;
		public partial class ShellMeta { public static ShellMeta vm; }
	}

	public partial class TScSSHClient
	{
		internal AuthenticationType FAuthentication;
		internal TList FClients;
		internal TList FConnectEvents;
		internal TNotifyEvent FAfterConnect;
		internal TNotifyEvent FAfterDisconnect;
		internal TNotifyEvent FBeforeConnect;
		internal TNotifyEvent FBeforeDisconnect;
		internal TScBannerEvent FOnBanner;
		internal TScSSHCiphers FCiphersClient;
		internal TScSSHCiphers FCiphersServer;
		internal TScSSHClientInfo FClientInfo;
		internal TScSSHClientOptions FOptions;
		internal TScSSHHostKeyAlgorithms FHostKeyAlgorithms;
		internal TScServerKeyValidate FOnServerKeyValidate;
		internal TScStorage FKeyStorage;
		internal TSshClientForwarder FSshClient;
		protected internal bool Disposed_;
		internal bool FServerPublicKeyChanged;
		internal bool FStreamedConnected;
		internal int FPort;
		internal int FTimeout;
		internal string FHostKeyName;
		internal string FHostName;
		internal string FPassword;
		internal string FPrivateKeyName;
		internal string FUser;
		public partial class ClientClassRef { public static ClientClassRef Instance; }
	}

	public partial class TScSSHCustomChannel
	{
		internal TScSSHClient FClient;
		internal TCriticalSection FLockStream;
		internal TNotifyEvent FOnConnect;
		internal TNotifyEvent FOnDisconnect;
		internal TReceiveBuffer FAsyncWriteBuffer;
		internal TSSHThreadWrapper FReader;
		internal TSSHThreadWrapper FWriter;
		internal TScAsyncError FOnAsyncError;
		internal TScAsyncReceive FOnAsyncReceive;
		internal TSshChannel FStream;
		protected internal bool Disposed_;
		internal bool FNonBlocking;
		internal bool FStreamedConnected;
		internal int FTimeout;
		public partial class ChannelClass { public static ChannelClass Instance; public static ChannelClass up { get { return Instance; } } }
	}

	public partial class TScSSHChannel
	{
		internal TScChannelError FOnChannelError;
		internal bool FDirect;
		internal bool FGatewayPorts;
		internal bool FRemote;
		internal int FDestPort;
		internal int FSourcePort;
		internal string FDestHost;
		internal TSSHThreadWrapper FListenThread;
		internal TScError FOnError;
		internal TScSSHStream FSSHStream;
		internal TScSocketEvent FOnSocketConnect;
		internal TScSocketEvent FOnSocketDisconnect;
		internal bool FRemoteConnected;
	}

	public partial class TScSSHStream
	{
		internal TScSSHChannel FChannel;
	}

	public partial class TSsh2Channel
	{
		internal TScTerminalInfo FTerminalInfo;
	}

	internal partial class WrapperThread
	{
		internal TSshConnectionParameter FConnParam;
	}

	internal partial class ConnEventHandlerImpl
	{
		internal TListRWFlows FListFlows;
		internal Socket FNewSocket;
	}

	internal partial class PollingThread { internal TScSSHCustomChannel FChannel; }
	internal partial class ReceiveThread { internal TScSSHChannel FChannel; }
	internal partial class SenderThread { internal TScSSHChannel FChannel; }
	internal partial class ReaderThread { internal TScSSHChannel FChannel; internal TSSHThreadWrapper FReadSessionChannelFlow; }
	internal partial class DerivedWorkerThread { internal TScSSHChannel FChannel; internal TSSHThreadWrapper FWriteFlow; }
	internal partial class MonitorThread { internal TScSSHChannel FChannel; }
	internal partial class ChildWorkerThread { internal TScSSHChannel FChannel; }

	public partial class TCustomStreamEventHandler
	{
		public partial class CustomStreamEventHandlerClass { public static CustomStreamEventHandlerClass Instance2; }
	}
	public partial class TTunnelStreamEventHandler
	{
		public partial class TunnelStreamEventHandlerMeta { public static TunnelStreamEventHandlerMeta vn; }
	}
	public partial class TRC4Encryptor { public partial class RC4EncryptorMeta { public static RC4EncryptorMeta vq; } }
	public partial class TRC4Decryptor { public partial class RC4DecryptorMeta { public static RC4DecryptorMeta vs; } }
	public partial class TRC4CBCEncryptor { public partial class RC4CBCEncryptorMeta { public static RC4CBCEncryptorMeta vt; } }
	public partial class TRC4CBCDecryptor { public partial class RC4CBCDecryptorMeta { public static RC4CBCDecryptorMeta vu; } }
	public partial class TDESEncryptor { public partial class DESEncryptorMeta { public static DESEncryptorMeta vv; } }
	public partial class TDESDecryptor { public partial class DESDecryptorMeta { public static DESDecryptorMeta vx; } }
	public partial class TDESCBCEncryptor { public partial class DESCBCEncryptorMeta { public static DESCBCEncryptorMeta vy; } }
	public partial class TDESCBCDecryptor { public partial class DecryptorClass { public static DecryptorClass vz; } }
	public partial class TScSSHServer { public partial class ServerMetaclass { public static ServerMetaclass SharedInstance; } }
}
