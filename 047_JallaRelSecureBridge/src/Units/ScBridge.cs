// The ScBridge unit class, which the key, certificate and storage code reads its shared objects and constants from
// and which no file of the part declares: the random generator, the certificate back end (the CryptoAPI storage
// sets itself here when its unit loads), the DER encodings of the published object identifiers the key formats
// use, and the writer of PEM-style line blocks. Written from the callers.
using System;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge.Units
{
	public sealed class ScBridge
	{
		public static TScRandom Random = new TScRandom_LFSR();
		public static TScStorage.StorageClass BaseStorage = TScStorage.StorageClass.rz;
		/// <summary>The IDE's project output folder at design time; at run time the current folder.</summary>
		public static string CurrentProjectOutputDir = Environment.CurrentDirectory;
		/// <summary>The rekey limits the object inspector offers (none, or the data after which keys are renewed).</summary>
		public static readonly string[] ListReKeyLimit = { "", "100M", "1G", "4G" };

		/// <summary>The ScCryptoAPIStorage unit initializes with ScBridge and sets itself as BaseStorage.</summary>
		static ScBridge()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScCryptoAPIStorage).TypeHandle);
		}

		/// <summary>DigestInfo prefix of a SHA-1 hash (PKCS #1).</summary>
		public static readonly byte[] SHA1_ASN_ID = { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };
		/// <summary>AlgorithmIdentifier rsaEncryption (1.2.840.113549.1.1.1) with NULL parameters.</summary>
		public static readonly byte[] SeqOID_RSA = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
		/// <summary>AlgorithmIdentifier id-dsa (1.2.840.10040.4.1).</summary>
		public static readonly byte[] SeqOID_DSA = { 0x30, 0x09, 0x06, 0x07, 0x2A, 0x86, 0x48, 0xCE, 0x38, 0x04, 0x01 };
		/// <summary>Tag, length and the 1.2.840.113549 (RSADSI) prefix of a PKCS #5 object identifier.</summary>
		public static readonly byte[] OID = { 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D };
		/// <summary>The tails .1.5.13 (PBES2) and .1.5.12 (PBKDF2) after OID.</summary>
		public static readonly byte[] OIDpkcs5PBES2 = { 0x01, 0x05, 0x0D };
		public static readonly byte[] OIDpkcs5PBKDF2 = { 0x01, 0x05, 0x0C };
		/// <summary>des-ede3-cbc (1.2.840.113549.3.7).</summary>
		public static readonly byte[] OIDdesEDE3CBC = { 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x03, 0x07 };

		/// <summary>
		/// Writes Text in lines of at most LineLength characters, each ended by CRLF. With Continued, every line but
		/// the last ends with a backslash, as header lines of SSH2 public key files do (RFC 4716).
		/// </summary>
		public static void WriteBlockInPEMStyle(TStream Stream, string Text, int LineLength, bool Continued)
		{
			int width = Continued ? LineLength - 1 : LineLength;
			int pos = 0;
			do
			{
				int n = Math.Min(width, Text.Length - pos);
				string line = Text.Substring(pos, n);
				pos += n;
				if (Continued && pos < Text.Length)
					line += "\\";
				byte[] b = Encoding.ASCII.GetBytes(line + "\r\n");
				Stream.Write(b, 0, b.Length);
			}
			while (pos < Text.Length);
		}
	}
}
