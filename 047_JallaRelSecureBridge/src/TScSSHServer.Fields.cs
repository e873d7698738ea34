// The fields of the SSH server component, its options and the channel handler records, declared nowhere in the part:
// written from their uses (types from the properties, accessors and assignments that use them).
using System.Threading;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	public partial class TCustomStreamEventHandler
	{
		internal ManualResetEvent FevReady;
		protected internal bool Disposed_;
		internal bool FDisconnected;
		internal bool FReady;
	}

	public partial class TPortForwardingCheckResult
	{
		/// <summary>Whether the forwarding request is granted; when not, Reason_Code/Reason_Message go back to the peer.</summary>
		public bool Allowed;
		public TCustomStreamEventHandler Channel;
		public TScSSHChannelInfo ChannelInfo;
		public int Reason_Code;
		public string Reason_Message;

		public partial class PortForwardingCheckResultClass { public static PortForwardingCheckResultClass Instance2; }
	}

	public partial class TScSSHServerOptions
	{
		internal bool FAllowEmptyPassword;
		internal bool FTCPKeepAlive;
		internal int FClientAliveCountMax;
		internal int FClientAliveInterval;
		internal int FMaxStartups;
		internal string FBanner;
		internal string FListenAddress;
		internal string FRekeyLimit;

		public partial class ServerOptionsClass { public static ServerOptionsClass Instance2; }
	}

	public partial class TScSSHServer
	{
		internal TSSHThreadWrapper FThListen;
		internal TScAfterChannelDisconnect FAfterChannelDisconnect;
		internal TScAfterShellDisconnect FAfterShellDisconnect;
		internal TScAsymmetricAlgorithms FHostKeyAlgorithms;
		internal TScBeforeChannelConnect FBeforeChannelConnect;
		internal TScBeforeShellConnect FBeforeShellConnect;
		internal TScChannelError FOnChannelError;
		internal TScClientError FOnClientError;
		internal TScClientEvent FAfterClientConnect;
		internal TScClientEvent FAfterClientDisconnect;
		internal TScData FOnDataFromClient;
		internal TScData FOnDataToClient;
		internal TScError FOnError;
		internal TScSSHAuthentications FAuthentications;
		internal TScSSHServerOptions FOptions;
		internal TScStorage FStorage;
		internal TScSymmetricAlgorithms FCiphers;
		protected internal bool Disposed_;
		internal bool FStreamedActive;
		internal int FPort;
		internal int FTimeout;
		internal string FKeyNameDSA;
		internal string FKeyNameRSA;
	}
}
