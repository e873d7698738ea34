// The fields of TSshConnectionParameter, declared nowhere in the part: written from their uses in the class (types from
// the properties and accessors that read them).
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	public partial class TSshConnectionParameter
	{
		protected internal bool Disposed_;
		internal TScAfterChannelDisconnect _AfterChannelDisconnect;
		internal TScClientEvent _AfterClientConnect;
		internal TScClientEvent _AfterClientDisconnect;
		internal TNotifyEvent _AfterDisconnect;
		internal TScAfterShellDisconnect _AfterShellDisconnect;
		internal int _AliveCountMax;
		internal int _AliveInterval;
		internal AuthenticationType _AuthType;
		internal string _Banner;
		internal TScBeforeChannelConnect _BeforeChannelConnect;
		internal TScBeforeShellConnect _BeforeShellConnect;
		internal string _BindHost;
		internal bool _CheckMACError;
		internal TScKey _ClientKey;
		internal string _ClientVersion;
		internal TScSSHClientInfo _ConnectionInfo;
		internal int _Height;
		internal TScKey[] _HostKeys;
		internal string _HostkeyAlgorithms;
		internal int _MaxPacketSize;
		internal int _MsgIgnoreRate;
		internal TScBannerEvent _OnBanner;
		internal TScChannelError _OnChannelError;
		internal TScClientError _OnClientError;
		internal TScData _OnDataFromClient;
		internal TScData _OnDataToClient;
		internal TScServerKeyValidate _OnServerKeyValidate;
		internal string _Password;
		internal int _PixelHeight;
		internal int _PixelWidth;
		internal SSHProtocol _Protocol;
		internal TScRandom _Random;
		internal long _RekeyLimitSize;
		internal TScSSHServer _SSHServer;
		internal TScSSHAuthentications _ServerAuthType;
		internal TScSSHCiphers _ServerCiphers;
		internal string _Ssh1VersionEOL;
		internal bool _TCPKeepAlive;
		internal string _TerminalName;
		internal int _TimeoutMSec;
		internal string _UserName;
		internal int _Width;
		internal int _WindowSize;
		internal TScKey _serverKey;
	
		public partial class SshConnectionParameterClass { public static SshConnectionParameterClass ClassRef; }
	}
}
