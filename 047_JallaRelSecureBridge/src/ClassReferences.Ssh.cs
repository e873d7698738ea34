// The class references (Delphi metaclasses) that the SSH layer's classes take as the Self of their class methods,
// declared nowhere in the part: written from their callers (the class each one refers to, and the static names they read it by).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	partial class TKeyExchanger
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class KeyExchangerClass : ClassReference
		{
			public static KeyExchangerClass Instance;
			public KeyExchangerClass() { this.FInstanceTypeHandle = typeof(TKeyExchanger).TypeHandle; }
			static KeyExchangerClass() { Instance = new KeyExchangerClass(); RuntimeHelpers.RunClassConstructor(typeof(TKeyExchanger).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TForwardedPortListenCheck
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class EventGateFactory : ClassReference
		{
			public static EventGateFactory Instance;
			public EventGateFactory() { this.FInstanceTypeHandle = typeof(TForwardedPortListenCheck).TypeHandle; }
			static EventGateFactory() { Instance = new EventGateFactory(); RuntimeHelpers.RunClassConstructor(typeof(TForwardedPortListenCheck).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScSSHChannelUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class SshChannelUtilsFactory : ClassReference
		{
			public static SshChannelUtilsFactory Instance, vf;
			public SshChannelUtilsFactory() { this.FInstanceTypeHandle = typeof(TScSSHChannelUtils).TypeHandle; }
			static SshChannelUtilsFactory() { Instance = new SshChannelUtilsFactory(); vf = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScSSHChannelUtils).TypeHandle); }
		}
		// The same class reference under the name the Indy handler (049) reads it by.
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class __nf39bacc9a3874cb05ec7607a : SshChannelUtilsFactory
		{
			public static SshChannelUtilsFactory __nb235c1e93c71e7796b98d39c => Instance;
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScClientUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ClientClass : ClassReference
		{
			public static ClientClass Instance, us;
			public ClientClass() { this.FInstanceTypeHandle = typeof(TScClientUtils).TypeHandle; }
			static ClientClass() { Instance = new ClientClass(); us = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScClientUtils).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class ProcessLauncher
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ObjectRef : ClassReference
		{
			public static ObjectRef Instance;
			public ObjectRef() { this.FInstanceTypeHandle = typeof(ProcessLauncher).TypeHandle; }
			static ObjectRef() { Instance = new ObjectRef(); RuntimeHelpers.RunClassConstructor(typeof(ProcessLauncher).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsh2Packet
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class PacketClassRef : ClassReference
		{
			public static PacketClassRef Instance;
			public PacketClassRef() { this.FInstanceTypeHandle = typeof(TSsh2Packet).TypeHandle; }
			static PacketClassRef() { Instance = new PacketClassRef(); RuntimeHelpers.RunClassConstructor(typeof(TSsh2Packet).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsh2DataHandler
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class DataHandlerFactory : ClassReference
		{
			public static DataHandlerFactory Instance;
			public DataHandlerFactory() { this.FInstanceTypeHandle = typeof(TSsh2DataHandler).TypeHandle; }
			static DataHandlerFactory() { Instance = new DataHandlerFactory(); RuntimeHelpers.RunClassConstructor(typeof(TSsh2DataHandler).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TChannelEntry
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ChannelEntryFactory : ClassReference
		{
			public static ChannelEntryFactory Instance;
			public ChannelEntryFactory() { this.FInstanceTypeHandle = typeof(TChannelEntry).TypeHandle; }
			static ChannelEntryFactory() { Instance = new ChannelEntryFactory(); RuntimeHelpers.RunClassConstructor(typeof(TChannelEntry).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsh2PacketHandler
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class PacketHandlerFactory : ClassReference
		{
			public static PacketHandlerFactory Instance;
			public PacketHandlerFactory() { this.FInstanceTypeHandle = typeof(TSsh2PacketHandler).TypeHandle; }
			static PacketHandlerFactory() { Instance = new PacketHandlerFactory(); RuntimeHelpers.RunClassConstructor(typeof(TSsh2PacketHandler).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScSSHServerUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ServerUtilsContext : ClassReference
		{
			public static ServerUtilsContext Instance;
			public ServerUtilsContext() { this.FInstanceTypeHandle = typeof(TScSSHServerUtils).TypeHandle; }
			static ServerUtilsContext() { Instance = new ServerUtilsContext(); RuntimeHelpers.RunClassConstructor(typeof(TScSSHServerUtils).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsh2ServerConnection
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ServerConnectContext : TSshConnection.SshConnectionClass
		{
			public static ServerConnectContext Instance, vh;
			public ServerConnectContext() { this.FInstanceTypeHandle = typeof(TSsh2ServerConnection).TypeHandle; }
			static ServerConnectContext() { Instance = new ServerConnectContext(); vh = Instance; RuntimeHelpers.RunClassConstructor(typeof(TSsh2ServerConnection).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSshChannel
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ChannelFactory : ClassReference
		{
			public static ChannelFactory Instance;
			public ChannelFactory() { this.FInstanceTypeHandle = typeof(TSshChannel).TypeHandle; }
			static ChannelFactory() { Instance = new ChannelFactory(); RuntimeHelpers.RunClassConstructor(typeof(TSshChannel).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSshClientForwarder
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ClassPointer : ClassReference
		{
			public static ClassPointer Instance;
			public ClassPointer() { this.FInstanceTypeHandle = typeof(TSshClientForwarder).TypeHandle; }
			static ClassPointer() { Instance = new ClassPointer(); RuntimeHelpers.RunClassConstructor(typeof(TSshClientForwarder).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSshConnection
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class SshConnectionClass : ClassReference
		{
			public static SshConnectionClass Instance;
			public SshConnectionClass() { this.FInstanceTypeHandle = typeof(TSshConnection).TypeHandle; }
			static SshConnectionClass() { Instance = new SshConnectionClass(); RuntimeHelpers.RunClassConstructor(typeof(TSshConnection).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsh2Connection
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class Ssh2ConnectionFactory : TSshConnection.SshConnectionClass
		{
			public static Ssh2ConnectionFactory uf;
			public Ssh2ConnectionFactory() { this.FInstanceTypeHandle = typeof(TSsh2Connection).TypeHandle; }
			static Ssh2ConnectionFactory() { uf = new Ssh2ConnectionFactory(); RuntimeHelpers.RunClassConstructor(typeof(TSsh2Connection).TypeHandle); }
		}
	}
}
