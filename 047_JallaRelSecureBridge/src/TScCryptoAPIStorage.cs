// TScCryptoAPIStorage, the certificate back end that the ScCryptoAPIStorage unit sets as ScBridge.BaseStorage and that
// no file of the part declares; written from its callers. Its class methods build, duplicate and free the CryptoAPI
// certificate contexts TScCertificate reads (CERT_CONTEXT with its encoded bytes and CERT_INFO), decoding the
// certificate with System.Security.Cryptography.X509Certificates. The store kind, store and provider names are what the
// design package's editors read. The Windows store side (loading, saving and listing the storage's keys, held in a
// provider's key containers, and certificates) is not written: the key containers can't be had off Windows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScCryptoAPIStorage")]
	public partial class TScCryptoAPIStorage : TScStorage
	{
		public TScCryptoAPIStorage(Component AOwner) : base(AOwner)
		{
		}

		TScCertProviderType FCertProviderType = TScCertProviderType.cptCurrentUserStore;
		string FCertStoreName = "MY", FProviderName = "";

		/// <summary>Which certificate store the storage opens: the current user's or the local system's.</summary>
		public TScCertProviderType CertProviderType { get { return FCertProviderType; } set { FCertProviderType = value; Invalidate(); } }
		/// <summary>The store's name (MY, Root, Trust, CA: ScCryptoAPIStorage.ListSystemStoreNames).</summary>
		public string CertStoreName { get { return FCertStoreName; } set { FCertStoreName = value; Invalidate(); } }
		/// <summary>The cryptographic service provider that holds the keys.</summary>
		public string ProviderName { get { return FProviderName; } set { FProviderName = value; Invalidate(); } }

		/// <summary>
		/// Lists the cryptographic service providers installed on the system, from the registry key CryptoAPI
		/// enumerates them from (none where no provider is registered).
		/// </summary>
		public void GetProviderNames(TStrings List)
		{
			List.Clear();
			using (Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography\Defaults\Provider"))
				if (Key != null)
					foreach (string Name in Key.GetSubKeyNames())
						List.Add(Name);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class Meta : TScStorage.StorageClass
		{
			public static readonly Meta Instance = new Meta();
			/// <summary>Each context's reference count and the native blocks it owns.</summary>
			private static readonly Dictionary<IntPtr, KeyValuePair<int[], List<IntPtr>>> Contexts = new Dictionary<IntPtr, KeyValuePair<int[], List<IntPtr>>>();

			public Meta()
			{
				FInstanceTypeHandle = typeof(TScCryptoAPIStorage).TypeHandle;
				FClassParent = TScStorage.StorageClass.rz;
			}

			private static IntPtr Alloc(List<IntPtr> Blocks, byte[] Data)
			{
				IntPtr P = Marshal.AllocHGlobal(Math.Max(Data.Length, 1));
				Marshal.Copy(Data, 0, P, Data.Length);
				Blocks.Add(P);
				return P;
			}

			private static IntPtr Alloc(List<IntPtr> Blocks, object Structure)
			{
				IntPtr P = Marshal.AllocHGlobal(Marshal.SizeOf(Structure));
				Marshal.StructureToPtr(Structure, P, false);
				Blocks.Add(P);
				return P;
			}

			private static CRYPTOAPI_BLOB Blob(List<IntPtr> Blocks, byte[] Data)
			{
				CRYPTOAPI_BLOB Result = new CRYPTOAPI_BLOB();
				Result.cbData = (uint)Data.Length;
				Result.pbData = Alloc(Blocks, Data);
				return Result;
			}

			private static IntPtr OId(List<IntPtr> Blocks, string Value)
			{
				return Alloc(Blocks, Encoding.ASCII.GetBytes(Value + "\0"));
			}

			private static _FILETIME FileTime(DateTime Time)
			{
				long Value = Time.ToUniversalTime().ToFileTimeUtc();
				_FILETIME Result = new _FILETIME();
				Result.dwLowDateTime = (uint)Value;
				Result.dwHighDateTime = (uint)(Value >> 32);
				return Result;
			}

			protected internal override IntPtr CreateCertContext([In] byte[] Data, [In] int Offset, [In] int Count)
			{
				byte[] Encoded = new byte[Count];
				Array.Copy(Data, Offset, Encoded, 0, Count);
				X509Certificate2 Cert;
				try
				{
					Cert = new X509Certificate2(Encoded);
				}
				catch (System.Security.Cryptography.CryptographicException E)
				{
					throw new EScError(E.Message);
				}
				List<IntPtr> Blocks = new List<IntPtr>();
				CERT_INFO Info = new CERT_INFO();
				Info.dwVersion = (uint)(Cert.Version - 1);
				Info.SerialNumber = Blob(Blocks, Cert.GetSerialNumber());
				Info.SignatureAlgorithm.pszObjId = OId(Blocks, Cert.SignatureAlgorithm.Value);
				Info.Issuer = Blob(Blocks, Cert.IssuerName.RawData);
				Info.NotBefore = FileTime(Cert.NotBefore);
				Info.NotAfter = FileTime(Cert.NotAfter);
				Info.Subject = Blob(Blocks, Cert.SubjectName.RawData);
				Info.SubjectPublicKeyInfo.Algorithm.pszObjId = OId(Blocks, Cert.PublicKey.Oid.Value);
				Info.SubjectPublicKeyInfo.Algorithm.Parameters = Blob(Blocks, Cert.PublicKey.EncodedParameters.RawData);
				CRYPTOAPI_BLOB Key = Blob(Blocks, Cert.PublicKey.EncodedKeyValue.RawData);
				Info.SubjectPublicKeyInfo.PublicKey.cbData = Key.cbData;
				Info.SubjectPublicKeyInfo.PublicKey.pbData = Key.pbData;
				Info.cExtension = (uint)Cert.Extensions.Count;
				int ExtensionSize = Marshal.SizeOf(typeof(CERT_EXTENSION));
				Info.rgExtension = Alloc(Blocks, new byte[ExtensionSize * Cert.Extensions.Count]);
				for (int i = 0; i < Cert.Extensions.Count; i++)
				{
					CERT_EXTENSION Extension = new CERT_EXTENSION();
					Extension.pszObjId = OId(Blocks, Cert.Extensions[i].Oid.Value);
					Extension.fCritical = Cert.Extensions[i].Critical ? 1 : 0;
					Extension.Value = Blob(Blocks, Cert.Extensions[i].RawData);
					Marshal.StructureToPtr(Extension, Info.rgExtension + i * ExtensionSize, false);
				}
				CERT_CONTEXT Context = new CERT_CONTEXT();
				Context.dwCertEncodingType = 1; // X509_ASN_ENCODING
				Context.pbCertEncoded = Alloc(Blocks, Encoded);
				Context.cbCertEncoded = (uint)Count;
				Context.pCertInfo = Alloc(Blocks, Info);
				IntPtr Result = Alloc(Blocks, Context);
				lock (Contexts)
					Contexts[Result] = new KeyValuePair<int[], List<IntPtr>>(new int[] { 1 }, Blocks);
				return Result;
			}

			protected internal override IntPtr DuplicateCertContext(IntPtr CertHandle)
			{
				lock (Contexts)
					Contexts[CertHandle].Key[0]++;
				return CertHandle;
			}

			protected internal override void FreeCertContext(ref IntPtr CertHandle)
			{
				lock (Contexts)
				{
					KeyValuePair<int[], List<IntPtr>> Entry;
					if (Contexts.TryGetValue(CertHandle, out Entry) && --Entry.Key[0] == 0)
					{
						Contexts.Remove(CertHandle);
						foreach (IntPtr P in Entry.Value)
							Marshal.FreeHGlobal(P);
					}
				}
				CertHandle = IntPtr.Zero;
			}
		}
	}
}
