// The class references (Delphi metaclasses) that the part's classes take as the Self of their class methods, declared
// nowhere in the part: written from their callers (the class each one refers to, and the static names they read it by).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	partial class DefaultHelper
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class DefaultHelperFactory : ClassReference
		{
			public static DefaultHelperFactory Instance;
			public DefaultHelperFactory() { this.FInstanceTypeHandle = typeof(DefaultHelper).TypeHandle; }
			static DefaultHelperFactory() { Instance = new DefaultHelperFactory(); RuntimeHelpers.RunClassConstructor(typeof(DefaultHelper).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScCertExtension
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class CertExtensionFactory : ClassReference
		{
			public static CertExtensionFactory Instance;
			public CertExtensionFactory() { this.FInstanceTypeHandle = typeof(TScCertExtension).TypeHandle; }
			static CertExtensionFactory() { Instance = new CertExtensionFactory(); RuntimeHelpers.RunClassConstructor(typeof(TScCertExtension).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScObjList
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ObjListFactory : ClassReference
		{
			public static ObjListFactory Instance, sb;
			public ObjListFactory() { this.FInstanceTypeHandle = typeof(TScObjList).TypeHandle; }
			static ObjListFactory() { Instance = new ObjListFactory(); sb = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScObjList).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScDistinguishedName
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class DistinguishedNameFactory : ClassReference
		{
			public static DistinguishedNameFactory Instance;
			public DistinguishedNameFactory() { this.FInstanceTypeHandle = typeof(TScDistinguishedName).TypeHandle; }
			static DistinguishedNameFactory() { Instance = new DistinguishedNameFactory(); RuntimeHelpers.RunClassConstructor(typeof(TScDistinguishedName).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class NameValuePair
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class NameValueVmt : ClassReference
		{
			public static NameValueVmt Instance;
			public NameValueVmt() { this.FInstanceTypeHandle = typeof(NameValuePair).TypeHandle; }
			static NameValueVmt() { Instance = new NameValueVmt(); RuntimeHelpers.RunClassConstructor(typeof(NameValuePair).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class ObjectBase
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ObjectHandle : ClassReference
		{
			public static ObjectHandle Instance;
			public ObjectHandle() { this.FInstanceTypeHandle = typeof(ObjectBase).TypeHandle; }
			static ObjectHandle() { Instance = new ObjectHandle(); RuntimeHelpers.RunClassConstructor(typeof(ObjectBase).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScSSHConnectionInfo
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ConnectionInfoHandle : ClassReference
		{
			public static ConnectionInfoHandle Instance;
			public ConnectionInfoHandle() { this.FInstanceTypeHandle = typeof(TScSSHConnectionInfo).TypeHandle; }
			static ConnectionInfoHandle() { Instance = new ConnectionInfoHandle(); RuntimeHelpers.RunClassConstructor(typeof(TScSSHConnectionInfo).TypeHandle); }
		}
	}
}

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
	partial class TScKeyUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class KeyUtilsFactory : ClassReference
		{
			public static KeyUtilsFactory Instance, th;
			public KeyUtilsFactory() { this.FInstanceTypeHandle = typeof(TScKeyUtils).TypeHandle; }
			static KeyUtilsFactory() { Instance = new KeyUtilsFactory(); th = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScKeyUtils).TypeHandle); }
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
	partial class ObjectIdentifier
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class OidFactory : ClassReference
		{
			public static OidFactory Instance;
			public OidFactory() { this.FInstanceTypeHandle = typeof(ObjectIdentifier).TypeHandle; }
			static OidFactory() { Instance = new OidFactory(); RuntimeHelpers.RunClassConstructor(typeof(ObjectIdentifier).TypeHandle); }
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
	partial class TScSSHConnectionInfoUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ConnectionInfoRef : ClassReference
		{
			public static ConnectionInfoRef Instance, ti;
			public ConnectionInfoRef() { this.FInstanceTypeHandle = typeof(TScSSHConnectionInfoUtils).TypeHandle; }
			static ConnectionInfoRef() { Instance = new ConnectionInfoRef(); ti = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScSSHConnectionInfoUtils).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScSSHChannelInfoUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ChannelInfoRef : ClassReference
		{
			public static ChannelInfoRef Instance, SharedInstance, tj;
			public ChannelInfoRef() { this.FInstanceTypeHandle = typeof(TScSSHChannelInfoUtils).TypeHandle; }
			static ChannelInfoRef() { Instance = new ChannelInfoRef(); SharedInstance = Instance; tj = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScSSHChannelInfoUtils).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScStorageUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class StorageRef : ClassReference
		{
			public static StorageRef Instance, SharedInstance;
			public StorageRef() { this.FInstanceTypeHandle = typeof(TScStorageUtils).TypeHandle; }
			static StorageRef() { Instance = new StorageRef(); SharedInstance = Instance; RuntimeHelpers.RunClassConstructor(typeof(TScStorageUtils).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TScCertificateUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class CertificateRef : ClassReference
		{
			public static CertificateRef Instance;
			public CertificateRef() { this.FInstanceTypeHandle = typeof(TScCertificateUtils).TypeHandle; }
			static CertificateRef() { Instance = new CertificateRef(); RuntimeHelpers.RunClassConstructor(typeof(TScCertificateUtils).TypeHandle); }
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
	partial class TBaseCBCDecryptor
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class BaseCBCDecryptorFactory : ClassReference
		{
			public static BaseCBCDecryptorFactory Instance, qb;
			public BaseCBCDecryptorFactory() { this.FInstanceTypeHandle = typeof(TBaseCBCDecryptor).TypeHandle; }
			static BaseCBCDecryptorFactory() { Instance = new BaseCBCDecryptorFactory(); qb = Instance; RuntimeHelpers.RunClassConstructor(typeof(TBaseCBCDecryptor).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TBaseCBCEncryptor
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class BaseCBCEncryptorFactory : ClassReference
		{
			public static BaseCBCEncryptorFactory Instance, qa;
			public BaseCBCEncryptorFactory() { this.FInstanceTypeHandle = typeof(TBaseCBCEncryptor).TypeHandle; }
			static BaseCBCEncryptorFactory() { Instance = new BaseCBCEncryptorFactory(); qa = Instance; RuntimeHelpers.RunClassConstructor(typeof(TBaseCBCEncryptor).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TBaseDecryptor
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class BaseDecryptorFactory : ClassReference
		{
			public static BaseDecryptorFactory Instance, pz;
			public BaseDecryptorFactory() { this.FInstanceTypeHandle = typeof(TBaseDecryptor).TypeHandle; }
			static BaseDecryptorFactory() { Instance = new BaseDecryptorFactory(); pz = Instance; RuntimeHelpers.RunClassConstructor(typeof(TBaseDecryptor).TypeHandle); }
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
	partial class TAbstractSSHSocket
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class AbstractSocketFactory : ClassReference
		{
			public static AbstractSocketFactory Instance;
			public AbstractSocketFactory() { this.FInstanceTypeHandle = typeof(TAbstractSSHSocket).TypeHandle; }
			static AbstractSocketFactory() { Instance = new AbstractSocketFactory(); RuntimeHelpers.RunClassConstructor(typeof(TAbstractSSHSocket).TypeHandle); }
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

