// The fields of the key, certificate, user, storage and terminal classes, which their methods and properties use
// but no file of the part declares; each typed as the property that hands it out (or the code that sets it) spells it.
using System;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
	public partial class TScKey
	{
		internal TScAsymmetricAlgorithm FAlgorithm;
		internal TScRSAData FRSAData;
		internal TScDSAData FDSAData;
		internal bool FReady;
		internal TScKeyFormat FKeyFormat;
		internal string FKeyName;
		internal TScKeyList FKeyList;
		/// <summary>The objects (users, certificates) registered as clients of this key.</summary>
		internal TList FList = new TList();
		protected internal bool Disposed_;
	}

	public partial class TScCertificate
	{
		internal IntPtr FPCertContext;
		internal CERT_CONTEXT FCertContext;
		internal CERT_INFO FCertInfo;
		internal TScDistinguishedName FIssuerRDN;
		internal TScDistinguishedName FSubjectRDN;
		internal TScOid FSignatureAlgorithm;
		internal TScExtensionsList FExtensions;
		internal TScKey FKey;
		internal bool FReady;
		internal TScCertificateList FCertificateList;
		internal string FCertName;
		protected internal bool Disposed_;
	}

	public partial class TScUser
	{
		internal string FUserName;
		internal string FPassword;
		internal TScUserAuthentications FAuthentications;
		internal TScKey FKey;
		internal TScUserList FUserList;
		internal bool FLoading;
		internal int FUpdateCount;
		protected internal bool Disposed_;
	}

	public abstract partial class TScStorage
	{
		internal TSHA1CryptoServiceProvider FSHA1csp = new TSHA1CryptoServiceProvider();
		internal bool FReadOnly;
		internal TScSymmetricAlgorithm FAlgorithm;
		internal string FPassword;
		internal TScKeyList FKeys;
		internal TScUserList FUsers;
		internal TScCertificateList FCertificates;
		internal TScCheckUserPass FOnCheckUserPass;
		internal TScCheckUserKey FOnCheckUserKey;
		protected internal bool Disposed_;
	}

	public partial class TScFileStorage
	{
		internal string FPath;
	}

	public partial class TScRegStorage
	{
		internal string FKeyPath;
		internal TRegistry FRegistry;
	}

	public abstract partial class TScObjList
	{
		internal TScStorage FStorage;
	}

	public partial class TScCollection
	{
		internal TNotifyEvent FOnChanged;
	}

	public partial class TScSSHConnectionInfo
	{
		internal TScSSHCiphers FCiphersClient;
		internal TScSSHCiphers FCiphersServer;
	}

	public partial class TScTerminalInfo
	{
		internal int FCols;
		internal int FRows;
		internal int FWidth;
		internal int FHeight;
		internal string FTerminalType;
	}
}
