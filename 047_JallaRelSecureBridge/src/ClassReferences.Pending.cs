// The class references (Delphi metaclasses) that the part's classes take as the Self of their class methods, declared
// nowhere in the part, for classes whose files are still out of the build (kept out with them): written from their callers (the class each one refers to, and the static names they read it by).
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
	partial class DelphiBaseObject
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class EventGateFactory : ClassReference
		{
			public static EventGateFactory Instance;
			public EventGateFactory() { this.FInstanceTypeHandle = typeof(DelphiBaseObject).TypeHandle; }
			static EventGateFactory() { Instance = new EventGateFactory(); RuntimeHelpers.RunClassConstructor(typeof(DelphiBaseObject).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TCipherSuite
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ik : ClassReference
		{
			public static ik Instance;
			public ik() { this.FInstanceTypeHandle = typeof(TCipherSuite).TypeHandle; }
			static ik() { Instance = new ik(); RuntimeHelpers.RunClassConstructor(typeof(TCipherSuite).TypeHandle); }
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
	partial class TAsyncResult
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class AsyncResultClassRef : ClassReference
		{
			public static AsyncResultClassRef Instance;
			public AsyncResultClassRef() { this.FInstanceTypeHandle = typeof(TAsyncResult).TypeHandle; }
			static AsyncResultClassRef() { Instance = new AsyncResultClassRef(); RuntimeHelpers.RunClassConstructor(typeof(TAsyncResult).TypeHandle); }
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
	partial class TSsl3CipherSuites
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ObjectInstance : ClassReference
		{
			public static ObjectInstance Instance, wi;
			public ObjectInstance() { this.FInstanceTypeHandle = typeof(TSsl3CipherSuites).TypeHandle; }
			static ObjectInstance() { Instance = new ObjectInstance(); wi = Instance; RuntimeHelpers.RunClassConstructor(typeof(TSsl3CipherSuites).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TRecordMessage
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class RecordMessageSelf : ClassReference
		{
			public static RecordMessageSelf Instance;
			public RecordMessageSelf() { this.FInstanceTypeHandle = typeof(TRecordMessage).TypeHandle; }
			static RecordMessageSelf() { Instance = new RecordMessageSelf(); RuntimeHelpers.RunClassConstructor(typeof(TRecordMessage).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class THandshakeMessage
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class HandshakeMessageSelf : ClassReference
		{
			public static HandshakeMessageSelf Instance;
			public HandshakeMessageSelf() { this.FInstanceTypeHandle = typeof(THandshakeMessage).TypeHandle; }
			static HandshakeMessageSelf() { Instance = new HandshakeMessageSelf(); RuntimeHelpers.RunClassConstructor(typeof(THandshakeMessage).TypeHandle); }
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
		public partial class ServerConnectContext : ClassReference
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

namespace JallaRel.SecureBridge.Units
{
	partial class ScCryptoAPIStorage
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class CryptoServiceContext : ClassReference
		{
			public static CryptoServiceContext Instance;
			public CryptoServiceContext() { this.FInstanceTypeHandle = typeof(ScCryptoAPIStorage).TypeHandle; }
			static CryptoServiceContext() { Instance = new CryptoServiceContext(); RuntimeHelpers.RunClassConstructor(typeof(ScCryptoAPIStorage).TypeHandle); }
		}
	}
}

