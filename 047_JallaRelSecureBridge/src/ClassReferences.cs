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
	partial class TKeyBlobWriter
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class TKeyBlobWriterClass : ClassReference
		{
			public static TKeyBlobWriterClass Instance;
			public TKeyBlobWriterClass() { this.FInstanceTypeHandle = typeof(TKeyBlobWriter).TypeHandle; }
			static TKeyBlobWriterClass() { Instance = new TKeyBlobWriterClass(); RuntimeHelpers.RunClassConstructor(typeof(TKeyBlobWriter).TypeHandle); }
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
