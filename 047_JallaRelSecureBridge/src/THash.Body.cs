// The hash bodies the part's hash classes stand on (the part declares only their class references): MD5, SHA-1 and
// RIPEMD-160 hand their compression to System.Security.Cryptography; THMAC is HMAC (RFC 2104) over any of them.
using System;
using SSC = System.Security.Cryptography;

namespace JallaRel.SecureBridge
{
	public abstract partial class THash_MD4
	{
		internal SSC.HashAlgorithm FCore;
		internal uint[] FDigest;
		internal byte[] FDigestBytes;

		/// <summary>The system algorithm doing the compression; MD4 and SHA-0 have none, only their subclasses are made.</summary>
		protected internal virtual SSC.HashAlgorithm CreateCore()
		{
			throw new NotSupportedException(GetType().Name);
		}

		internal SSC.HashAlgorithm Core
		{
			get
			{
				if (FCore == null)
					FCore = CreateCore();
				return FCore;
			}
		}

		public override void Init()
		{
			Core.Initialize();
			base.Init();
		}

		public override void Calc(byte[] Data, int Offset, int DataSize)
		{
			if (DataSize > 0)
				Core.TransformBlock(Data, Offset, DataSize, null, 0);
		}

		public override void Done()
		{
			Core.TransformFinalBlock(new byte[0], 0, 0);
			FDigestBytes = Core.Hash;
			FDigest = new uint[(FDigestBytes.Length + 3) >> 2];
			Buffer.BlockCopy(FDigestBytes, 0, FDigest, 0, FDigestBytes.Length);
			base.Done();
			Buffer.BlockCopy(FDigest, 0, FDigestBytes, 0, FDigestBytes.Length);
		}

		public override uint[] DigestKey()
		{
			if (FDigest == null)
				FDigest = new uint[(Core.HashSize + 31) >> 5];
			return FDigest;
		}

		protected internal override void HashCore(byte[] hArray, int ibStart, int cbSize)
		{
			Calc(hArray, ibStart, cbSize);
		}

		protected internal override byte[] HashFinal()
		{
			Done();
			byte[] result = FDigestBytes;
			Core.Initialize();
			return result;
		}

		public override void Initialize()
		{
			Init();
		}

		public override void Dispose()
		{
			if (FCore != null)
				((IDisposable)FCore).Dispose();
			FCore = null;
			base.Dispose();
		}
	}

	public abstract partial class THash_MD5
	{
		protected internal override SSC.HashAlgorithm CreateCore() { return SSC.MD5.Create(); }
	}

	public abstract partial class THash_RipeMD160
	{
		protected internal override SSC.HashAlgorithm CreateCore() { return new SSC.RIPEMD160Managed(); }
	}

	public abstract partial class THash_SHA1
	{
		protected internal override SSC.HashAlgorithm CreateCore() { return SSC.SHA1.Create(); }
	}

	public partial class THMAC
	{
		internal THashAlgorithm FHash;
		internal byte[] FInnerPad;
		internal byte[] FOuterPad;
		internal TScRandom FRandom;

		/// <summary>A key longer than the 64-byte block is hashed first; both pads are made from it.</summary>
		public THMAC(THashAlgorithm hash, byte[] rgbKey, TScRandom rand)
		{
			const int BlockSize = 64;
			FHash = hash;
			FRandom = rand;
			byte[] key = rgbKey ?? new byte[0];
			if (key.Length > BlockSize)
				key = FHash.ComputeHash(key);
			FInnerPad = new byte[BlockSize];
			FOuterPad = new byte[BlockSize];
			for (int i = 0; i < BlockSize; i++)
			{
				byte k = i < key.Length ? key[i] : (byte)0;
				FInnerPad[i] = (byte)(k ^ 0x36);
				FOuterPad[i] = (byte)(k ^ 0x5C);
			}
			Initialize();
		}

		public override void Initialize()
		{
			FHash.Initialize();
			FHash.HashCore(FInnerPad, 0, FInnerPad.Length);
		}

		protected internal override void HashCore(byte[] hArray, int ibStart, int cbSize)
		{
			FHash.HashCore(hArray, ibStart, cbSize);
		}

		protected internal override byte[] HashFinal()
		{
			byte[] inner = FHash.HashFinal();
			FHash.Initialize();
			FHash.HashCore(FOuterPad, 0, FOuterPad.Length);
			FHash.HashCore(inner, 0, inner.Length);
			byte[] result = FHash.HashFinal();
			Initialize();
			return result;
		}

		protected internal override int GetHashSize()
		{
			return FHash.HashSize;
		}

		public override uint[] DigestKey()
		{
			return FHash.DigestKey();
		}
	}
}
