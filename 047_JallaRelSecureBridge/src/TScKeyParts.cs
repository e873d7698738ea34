// Declarations the key, storage and certificate code names but the part does not hold: the storage's overridable
// load/save members (the file and registry storages override them), the object-list reference's CreateInstance
// (the key list's reference overrides it), the OID object, the user-key check event, the nested-routine state
// records of TScKey (their fields as TScKey's routines read them) and the CryptoAPI certificate records
// (wincrypt.h layouts, read with Marshal.PtrToStructure). Written from their callers.
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	public abstract partial class TScStorage
	{
		protected internal virtual void Load(object Obj) { throw new EScError(ScConsts.SNotOverriddenMethod); }
		protected internal virtual void Save(object Obj) { throw new EScError(ScConsts.SNotOverriddenMethod); }
		protected internal virtual void Delete(object Obj) { throw new EScError(ScConsts.SNotOverriddenMethod); }
		protected internal virtual void Rename(object Obj, [In] string NewName) { throw new EScError(ScConsts.SNotOverriddenMethod); }
		protected internal virtual void GetNames([In] string ObjType, TStrings List) { throw new EScError(ScConsts.SNotOverriddenMethod); }
		public virtual void DeleteStorage() { throw new EScError(ScConsts.SNotOverriddenMethod); }
	}

	partial class TScObjList
	{
		public partial class ObjListFactory
		{
			public virtual object CreateInstance(TScStorage AStorage)
			{
				return null;
			}
		}
	}

	/// <summary>An object identifier, e.g. "1.2.840.113549.1.1.5".</summary>
	[TUnitName("JallaRel.SecureBridge.ScBridge")]
	public partial class TScOid
	{
		internal string FValue;

		public TScOid(string Value)
		{
			FValue = Value;
		}

		public string Value { get { return FValue; } }

		public string FriendlyName { get { return new System.Security.Cryptography.Oid(FValue).FriendlyName; } }

		public override string ToString() { return FValue; }

		public void Free() { }
	}

	[TUnitName("JallaRel.SecureBridge.ScSSHServer")]
	public delegate void TScCheckUserKey(object Sender, TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept);

	public partial class TScKey
	{
		internal struct StreamPositionState { public TStream Stream; public int BeginStreamPosition; }
		internal struct Ssh2ReaderState { public TSSH2DataReader Reader; }
		internal struct HashResult { public byte[] Hash; }
		internal struct SignatureVerification { public byte[] Hash; public byte[] Sign; public bool Result; }
		internal struct PasswordStreamArgs { public string Password; public TStream Stream; }
		internal struct DataChunk { public byte[] Data; }
		internal struct DataBlock { public byte[] Data; }
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CRYPTOAPI_BLOB { public uint cbData; public IntPtr pbData; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CRYPT_ALGORITHM_IDENTIFIER { public IntPtr pszObjId; public CRYPTOAPI_BLOB Parameters; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_PUBLIC_KEY_INFO { public CRYPT_ALGORITHM_IDENTIFIER Algorithm; public CRYPT_BIT_BLOB PublicKey; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_CONTEXT
	{
		public uint dwCertEncodingType;
		public IntPtr pbCertEncoded;
		public uint cbCertEncoded;
		public IntPtr pCertInfo;
		public IntPtr hCertStore;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_INFO
	{
		public uint dwVersion;
		public CRYPTOAPI_BLOB SerialNumber;
		public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
		public CRYPTOAPI_BLOB Issuer;
		public Borland.Vcl._FILETIME NotBefore;
		public Borland.Vcl._FILETIME NotAfter;
		public CRYPTOAPI_BLOB Subject;
		public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
		public CRYPT_BIT_BLOB IssuerUniqueId;
		public CRYPT_BIT_BLOB SubjectUniqueId;
		public uint cExtension;
		public IntPtr rgExtension;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CRYPT_BIT_BLOB { public uint cbData; public IntPtr pbData; public uint cUnusedBits; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_RDN_ATTR { public IntPtr pszObjId; public uint dwValueType; public CRYPTOAPI_BLOB Value; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_RDN { public uint cRDNAttr; public IntPtr rgRDNAttr; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_NAME_INFO { public uint cRDN; public IntPtr rgRDN; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_BASIC_CONSTRAINTS_INFO { public CRYPT_BIT_BLOB SubjectType; public int fPathLenConstraint; public uint dwPathLenConstraint; public uint cSubtreesConstraint; public IntPtr rgSubtreesConstraint; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_BASIC_CONSTRAINTS2_INFO { public int fCA; public int fPathLenConstraint; public uint dwPathLenConstraint; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CTL_USAGE { public uint cUsageIdentifier; public IntPtr rgpszUsageIdentifier; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_EXTENSION { public IntPtr pszObjId; public int fCritical; public CRYPTOAPI_BLOB Value; }
}

namespace JallaRel.SecureBridge.Units
{
	/// <summary>The ScBigInteger unit; it has no initialization of its own.</summary>
	public sealed class ScBigInteger
	{
	}
}
