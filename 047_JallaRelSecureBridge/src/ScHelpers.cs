// Members the key, storage and certificate code calls on the part's helper classes and class references, but that
// no file of the part declares: byte compares and integer packing, text lines of PEM files, SSH1-style numbers
// (bit count, then the bytes) and the shared static names of class references. Written from the callers.
using System;
using System.Text;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
	public partial class ArrayUtil
	{
		/// <summary>0 when Count bytes of A from AOffset equal those of B from BOffset; else the first difference.</summary>
		public static int memcmp(ArrayUtilFactory Self, byte[] A, int AOffset, byte[] B, int BOffset, int Count)
		{
			for (int i = 0; i < Count; i++)
			{
				int d = A[AOffset + i] - B[BOffset + i];
				if (d != 0)
					return d;
			}
			return 0;
		}

		/// <summary>0 when both arrays hold the same bytes.</summary>
		public static int memcmp(ArrayUtilFactory Self, byte[] A, byte[] B)
		{
			int la = A == null ? 0 : A.Length, lb = B == null ? 0 : B.Length;
			return la != lb ? la - lb : memcmp(Self, A, 0, B, 0, la);
		}

		/// <summary>Value as 4 little-endian bytes at Offset.</summary>
		public static void PutIntLE(ArrayUtilFactory Self, uint Value, ref byte[] Data, int Offset)
		{
			for (int i = 0; i < 4; i++)
				Data[Offset + i] = (byte)(Value >> (8 * i));
		}
	}

	public partial class TBaseTransform
	{
		/// <summary>The block sizes the transform reports: the cipher's, unless a transform (RC4) overrides them.</summary>
		protected internal virtual int Get_InputBlockSize() { return FCipher.BlockSize; }
		protected internal virtual int Get_OutputBlockSize() { return FCipher.BlockSize; }
	}

	public partial class TSshUtil
	{
		/// <summary>Value as 4 big-endian bytes at Offset.</summary>
		public static void Int2ByteArray(SshUtilFactory Self, ref byte[] Data, int Offset, int Value)
		{
			Data[Offset] = (byte)(Value >> 24);
			Data[Offset + 1] = (byte)(Value >> 16);
			Data[Offset + 2] = (byte)(Value >> 8);
			Data[Offset + 3] = (byte)Value;
		}

		/// <summary>Whether List holds S (exact, case-sensitive match).</summary>
		public static bool ContainsString(SshUtilFactory Self, TStrings List, string S)
		{
			for (int i = 0; i < List.Count; i++)
				if (string.CompareOrdinal(List.Get(i), S) == 0)
					return true;
			return false;
		}

		/// <summary>The identification line this side sends ("SSH-protoversion-softwareversion", RFC 4253 4.2).</summary>
		public static string ClientVersionString(SshUtilFactory Self, SSHProtocol Protocol)
		{
			return (Protocol == SSHProtocol.pSSH1 ? "SSH-1.5-" : "SSH-2.0-") + typeof(TSshUtil).Assembly.GetName().Name;
		}

		public static string ServerVersionString(SshUtilFactory Self, SSHProtocol Protocol)
		{
			return ClientVersionString(Self, Protocol);
		}

		/// <summary>The 4 big-endian bytes at Offset as an integer.</summary>
		public static int ReadInt32(SshUtilFactory Self, byte[] Data, int Offset)
		{
			return (Data[Offset] << 24) | (Data[Offset + 1] << 16) | (Data[Offset + 2] << 8) | Data[Offset + 3];
		}
	}

	public partial class TStreamUtils
	{
		/// <summary>The next line without its CR/LF; empty at the end of the stream.</summary>
		public static string ReadLine(StreamUtilsFactory Self, TStream Stream)
		{
			StringBuilder sb = new StringBuilder();
			byte[] b = new byte[1];
			while (Stream.Read(b, 0, 1) == 1)
			{
				if (b[0] == 10)
					break;
				if (b[0] != 13)
					sb.Append((char)b[0]);
			}
			return sb.ToString();
		}

		public static void WriteLine(StreamUtilsFactory Self, TStream Stream, string Line)
		{
			byte[] b = Encoding.ASCII.GetBytes(Line + "\r\n");
			Stream.Write(b, 0, b.Length);
		}
	}

	public partial class TSSH2DataStream
	{
		public void WriteBigIntWithBits1(RBigInteger Value)
		{
			Write(TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Value));
			Write(TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Value));
		}
	}

	public partial class TSSH2DataReader
	{
		public RBigInteger ReadBigIntWithBits()
		{
			RBigInteger result = default(RBigInteger);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref result, Read((ReadInt32() + 7) / 8));
			return result;
		}
	}

	public partial class TScKey
	{
		public partial class KeyMetaclass { public static KeyMetaclass Default2; }

		/// <summary>DSA domain primes: Q of QBits bits, and P of Bits bits with Q dividing P - 1 (FIPS 186).</summary>
		internal void FindRandomStrongPrime(uint Bits, int QBits, TScRandom Rand, ref RBigInteger P, ref RBigInteger Q)
		{
			Q = TBigInteger.GenPseudoPrime(TBigInteger.BigIntegerFactory.ReadOnlyMode, QBits, 64, Rand);
			System.Numerics.BigInteger q2 = TBigInteger.ToBig(Q) * 2;
			while (true)
			{
				System.Numerics.BigInteger x = TBigInteger.RandomBits((int)Bits, Rand);
				System.Numerics.BigInteger p = x - System.Numerics.BigInteger.Remainder(x, q2) + 1;
				if (p > (System.Numerics.BigInteger.One << ((int)Bits - 1)) && TBigInteger.IsProbablePrime(p, 64, Rand))
				{
					P = TBigInteger.FromBig(p);
					return;
				}
			}
		}
	}

	/// <summary>Resource texts by the key the unit consts name.</summary>
	public static class RTTI
	{
		public static string GetResString(Type UnitClass, string Key)
		{
			return Borland.Delphi.Units.System.LoadResString(UnitClass, Key);
		}
	}

	public partial class CipherFactory
	{
		public partial class CipherFactoryActivator
		{
			public static CipherFactoryActivator Prototype { get { return Instance; } }
			public static CipherFactoryActivator Default { get { return Instance; } }
			public static CipherFactoryActivator ClassRef { get { return Instance; } }
			public static CipherFactoryActivator rj { get { return Instance; } }
			public static CipherFactoryActivator SharedInstance { get { return Instance; } }
		}
	}

	public partial class TScRegStorage
	{
		internal void SetRootKey(uint Value)
		{
			FRegistry.RootKey = (IntPtr)(int)Value;
		}
	}

	public partial class TScCertificate
	{
		public partial class CertificateClass { public static CertificateClass CertificateClassRef; }
	}

	public abstract partial class TScStorage
	{
		public partial class StorageClass
		{
			public static StorageClass StorageClassRef;
			public static StorageClass rz { get { return StorageClassRef; } }
		}
	}

	public partial class TScFileStorage
	{
		public partial class FileStorageFactory { public static FileStorageFactory FileStorageInstance; }
	}

	public partial class TScRegStorage
	{
		public partial class RegStorageFactory { public static RegStorageFactory RegStorageInstance; }
	}

	public partial class TScKeyList
	{
		public partial class KeyListFactory { public static KeyListFactory sa; }
	}

	public partial class TScSSHCipherItem
	{
		public class CipherItemTypeInfo : TCollectionItem.CollectionItemClass
		{
			public static CipherItemTypeInfo Default = new CipherItemTypeInfo();
			public static CipherItemTypeInfo st = Default, Instance = Default, ClassRef = Default;
			public CipherItemTypeInfo() : base(typeof(TScSSHCipherItem)) { }
		}
	}

	public partial class TScSSHHostKeyAlgorithmItem
	{
		public class HostKeyItemTypeInfo : TCollectionItem.CollectionItemClass
		{
			public static HostKeyItemTypeInfo Default = new HostKeyItemTypeInfo();
			public static HostKeyItemTypeInfo st = Default, Instance = Default, ClassRef = Default;
			public HostKeyItemTypeInfo() : base(typeof(TScSSHHostKeyAlgorithmItem)) { }
		}
	}

	public abstract partial class TCipher_Cast128
	{
		public TCipher_Cast128([System.Runtime.InteropServices.DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			LegalBlockSizes[0] = new TKeySizes(BlockSize << 3, BlockSize << 3, 0);
			LegalKeySizes[0] = new TKeySizes(40, 128, 8);
		}

		// One block at a time CAST-128 (RFC 2144) hands on to BouncyCastle's CAST5 engine, which pads a key shorter than
		// 128 bits with zeros and takes 12 rounds for keys of 80 bits or less; TSymmetricAlgorithm keeps the chaining.
		private Org.BouncyCastle.Crypto.Engines.Cast5Engine FEncoder, FDecoder;

		protected internal override void Init(byte[] Key, int Size, uint[] IVector)
		{
			InitBegin(ref Size);
			byte[] key = new byte[Size];
			Buffer.BlockCopy(Key, 0, key, 0, Size);
			FEncoder = new Org.BouncyCastle.Crypto.Engines.Cast5Engine();
			FEncoder.Init(true, new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key));
			FDecoder = new Org.BouncyCastle.Crypto.Engines.Cast5Engine();
			FDecoder.Init(false, new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key));
			InitEnd(IVector);
		}

		private void Code(Org.BouncyCastle.Crypto.Engines.Cast5Engine Engine, uint[] Data, int Offset)
		{
			byte[] block = new byte[8];
			Buffer.BlockCopy(Data, Offset * 4, block, 0, 8);
			Engine.ProcessBlock(block, 0, block, 0);
			Buffer.BlockCopy(block, 0, Data, Offset * 4, 8);
		}

		protected internal override void Encode(uint[] Data, int Offset, [System.Runtime.InteropServices.DefaultParameterValue(0)] int DataSize)
		{
			Code(FEncoder, Data, Offset);
		}

		protected internal override void Decode(uint[] Data, int Offset, [System.Runtime.InteropServices.DefaultParameterValue(0)] int DataSize)
		{
			Code(FDecoder, Data, Offset);
		}
	}

	public abstract partial class TCipher_RC4
	{
		public TCipher_RC4([System.Runtime.InteropServices.DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			LegalBlockSizes[0] = new TKeySizes(BlockSize << 3, BlockSize << 3, 0);
			LegalKeySizes[0] = new TKeySizes(8, 2048, 8);
		}
	}
}

namespace JallaRel.SecureBridge
{
	public partial class TCRThread
	{
		protected internal bool Disposed_;
	}

	public partial class TBaseTransform
	{
		internal TSymmetricAlgorithm FCipher;
		protected internal bool Disposed_;
	}

	public partial class TScKey
	{
		/// <summary>The header of a CryptoAPI key blob (wincrypt.h).</summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal struct PUBLICKEYSTRUC { public byte bType; public byte bVersion; public ushort reserved; public uint aiKeyAlg; }
	}

	public partial class TSshUtil
	{
		public partial class SshUtilFactory
		{
			public static SshUtilFactory pg { get { return Instance; } }
			public static SshUtilFactory SharedInstance { get { return Instance; } }
		}
	}

	public partial class MACFactory
	{
		public partial class MacFactoryActivator { public static MacFactoryActivator rk { get { return Instance; } } }
	}

	public partial class TBaseEncryptor
	{
		public partial class EncryptorMetaclass { public static EncryptorMetaclass py { get { return Instance; } } }
	}

	public partial class TMyString
	{
		public partial class MyStringFactory { public static MyStringFactory ph { get { return Instance; } } }

		/// <summary>The parts of Text between the Separator's, in order (empty parts kept).</summary>
		public static TStringList Split(MyStringFactory Self, string Separator, string Text)
		{
			TStringList Result = new TStringList();
			foreach (string Part in (Text ?? "").Split(new string[] { Separator }, StringSplitOptions.None))
				Result.Add(Part);
			return Result;
		}
	}
}
