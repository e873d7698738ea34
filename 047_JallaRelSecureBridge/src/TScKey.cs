/*
 * Holds one RSA or DSA key pair as byte arrays in FRSAData or FDSAData. FAlgorithm chooses which
 * set is live, and FReady marks the arrays as usable. Keys arrive through Generate, ImportFrom,
 * LoadFromBytes, SetSSHKeyData or Assign, which fill the arrays through a decoder or generator and
 * then set FReady. Every one of these except LoadFromBytes then calls SaveToStorageIfPossible, so
 * the key list's storage and any registered users and certificates learn of the change. ExportTo,
 * SaveToBytes, GetSSHKeyData and GetFingerprint run the matching encoders, and Sign, VerifySign,
 * Encrypt and Decrypt start with CheckAvailable, which can load a key that is not yet ready.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	/// <summary>
	///  Represents a container for a pair of related assymmetric keys.
	/// </summary>
	public partial class TScKey : MarshalByRefObject, IDisposable, IPersistent
	{
		#region Implementation

		#region Property storing routines

		#region ErrorKey

		/// <summary>
		/// Always throws, so importers use it as the terminal failure path after a decoder returns
		/// false; nothing after a call to it runs.
		/// </summary>
		internal void ErrorKey()
		{
			throw new EScError(JallaRel.SecureBridge.Units.ScConsts.SKeyBroken);
		}

		#endregion
		#region FindRandomGenerator

		/// <summary>
		/// Looks for a value g with 1 &lt; g &lt; Modulo and g^Order mod Modulo = 1, built as
		/// h^((Modulo-1)/Order) from random h. Example with Modulo 23 and Order 11: V is 22 and 22
		/// mod 11 is 0, so U becomes 2. A random 5 gives 25 mod 23 = 2, and 2^11 mod 23 = 2048 mod
		/// 23 = 1, so 2 is returned.
		/// </summary>
		internal RBigInteger FindRandomGenerator(RBigInteger Order, RBigInteger Modulo, TScRandom Rand)
		{
			// result starts as a freshly created big integer and is returned as is when Order does
			// not divide Modulo-1 or the final power check fails, so callers get that value rather
			// than an exception.
			RBigInteger result = default(RBigInteger), P = default(RBigInteger), One = default(RBigInteger), U, V;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref result);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref One, 1UL);
			V = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, Modulo, One);
			V.CloneData();
			U = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, Order);
			U.CloneData();
			// Only a zero remainder makes (Modulo-1)/Order an exact cofactor, and testing the
			// remainder's LongValue against zero is enough to see that.
			if (TBigInteger.LongValue(TBigInteger.BigIntegerFactory.ReadOnlyMode, U) == 0UL)
			{
				U = TBigInteger.Div_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, Order);
				U.CloneData();
				// Repeats until the cofactor power exceeds 1, so candidates of 0 or 1 are drawn
				// again.
				do
				{
					// P is recreated each pass so GenRandomBits fills a fresh value of Modulo's
					// bit length, which Mod_bi brings below Modulo before the cofactor power is
					// taken.
					TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P);
					TBigInteger.GenRandomBits(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Modulo), Rand);
					P = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, P, Modulo);
					P.CloneData();
					P = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, P, U, Modulo);
					P.CloneData();
				}
				while (!TBigInteger.Greater(TBigInteger.BigIntegerFactory.ReadOnlyMode, P, One));
				// NotEqual being false means the power is exactly one, the only case in which the
				// candidate replaces the default result.
				V = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, P, Order, Modulo);
				V.CloneData();
				if (!TBigInteger.NotEqual(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, One))
				{
					result = P;
					result.CloneData();
				}
			}
			return result;
		}

		#endregion
		#region GenerateDSA

		/// <summary>
		/// Builds DSA domain parameters and a key pair. FindRandomStrongPrime fills P and Q, with
		/// BitCount and 160 passed as the sizes, and FindRandomGenerator derives G from them. A
		/// private x is then drawn with Q's bit length until 1 &lt; x &lt; Q-1, and Y = G^x mod P.
		/// All five values are stored as byte arrays and FAlgorithm switches to DSA; setting FReady
		/// is left to the caller.
		/// </summary>
		internal void GenerateDSA(int BitCount, TScRandom aRandom)
		{
			TScRandom vLocalRandom;
			RBigInteger x = default(RBigInteger), One = default(RBigInteger), Q = default(RBigInteger), P = default(RBigInteger), G, MaxX, Y;
			// A caller-supplied generator takes priority; otherwise the shared ScBridge.Random is
			// used. The null test below only raises a debug assertion and does not stop execution.
			if (aRandom != null)
			{
				vLocalRandom = aRandom;
			}
			else
			{
				vLocalRandom = ScBridge.Random;
			}
			if (vLocalRandom == null)
			{
				System.Diagnostics.Debug.Assert(vLocalRandom != null);
			}
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref One, 1UL);
			FindRandomStrongPrime((uint)BitCount, 160, vLocalRandom, ref P, ref Q);
			G = FindRandomGenerator(Q, P, vLocalRandom);
			G.CloneData();
			MaxX = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q, One);
			MaxX.CloneData();
			// Rejection sampling: any draw outside the open range (1, Q-1) is repeated, so x is
			// never 0, 1, Q-1 or Q and above.
			do
			{
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref x);
				TBigInteger.GenRandomBits(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref x, TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q), vLocalRandom);
			}
			while (!TBigInteger.Greater(TBigInteger.BigIntegerFactory.ReadOnlyMode, x, One) || !TBigInteger.Less(TBigInteger.BigIntegerFactory.ReadOnlyMode, x, MaxX));
			// PrivateKey receives x, so GetIsPrivate reports true once these arrays are stored.
			Y = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, x, P);
			Y.CloneData();
			FDSAData.Prime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, P);
			FDSAData.Generator = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, G);
			FDSAData.SubPrime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q);
			FDSAData.PublicKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Y);
			FDSAData.PrivateKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, x);
			FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
		}

		#endregion
		#region GenerateRSA

		/// <summary>
		/// Draws two primes of BitCount&gt;&gt;1 and BitCount-(BitCount&gt;&gt;1) bits, swaps them
		/// so the larger is stored as Prime1, and keeps drawing until the two are coprime. The
		/// public exponent is the first odd number above 31 that is coprime to
		/// (Prime1-1)(Prime2-1). The private exponent is its inverse modulo that product, and
		/// InverseQ is Prime2's inverse modulo Prime1. For BitCount 1024 both primes get 512 bits.
		/// </summary>
		internal void GenerateRSA(int BitCount, TScRandom aRandom)
		{
			RBigInteger e = default(RBigInteger), T1 = default(RBigInteger), T2 = default(RBigInteger), Zero = default(RBigInteger);
			RBigInteger n, p, Q, U, TMP = default(RBigInteger), Step, Modulus = default(RBigInteger), D = default(RBigInteger), GCD2 = default(RBigInteger);
			TScRandom vLocalRandom;
			bool ready;
			if (aRandom != null)
			{
				vLocalRandom = aRandom;
			}
			else
			{
				vLocalRandom = ScBridge.Random;
			}
			if (vLocalRandom == null)
			{
				System.Diagnostics.Debug.Assert(vLocalRandom != null);
			}
			// T2 holds the constant one throughout. Zero is used both to reject a zero first prime
			// and to force the exponent search loop to run at least once.
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref T2, 1UL);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Zero, 0UL);
			ready = false;
			while (!ready)
			{
				n = TBigInteger.GenPseudoPrime(TBigInteger.BigIntegerFactory.ReadOnlyMode, BitCount >> 1, 64, vLocalRandom);
				n.CloneData();
				p = TBigInteger.GenPseudoPrime(TBigInteger.BigIntegerFactory.ReadOnlyMode, BitCount - (BitCount >> 1), 64, vLocalRandom);
				p.CloneData();
				// A zero first prime skips this pass, and the outer loop draws two new primes.
				if (!TBigInteger.Equal(TBigInteger.BigIntegerFactory.ReadOnlyMode, n, Zero))
				{
					// The swap makes n the larger prime, so Prime1 > Prime2 and GCD2 below is the
					// inverse of the smaller prime modulo the larger one.
					if (TBigInteger.Less(TBigInteger.BigIntegerFactory.ReadOnlyMode, n, p))
					{
						T1 = p;
						T1.CloneData();
						p = n;
						p.CloneData();
						n = T1;
						n.CloneData();
					}
					T1 = TBigInteger.gcd(TBigInteger.BigIntegerFactory.ReadOnlyMode, n, p);
					T1.CloneData();
					// NotEqual being false means gcd(n, p) is exactly one. Two equal primes give a
					// larger gcd, so the outer loop draws again.
					if (!TBigInteger.NotEqual(TBigInteger.BigIntegerFactory.ReadOnlyMode, T1, T2))
					{
						Q = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, n, T2);
						Q.CloneData();
						U = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, p, T2);
						U.CloneData();
						TMP = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q, U);
						TMP.CloneData();
						// e starts at (1 << 5) - 1 = 31 and Step is 2, and the loop adds before
						// testing. The first candidate is therefore 33, then 35, 37 and so on, all
						// odd, until gcd(e, (n-1)(p-1)) equals one. T1 is reset to zero first so
						// the loop body runs at least once.
						e = TBigInteger.shl_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, T2, 5);
						e.CloneData();
						e = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, e, T2);
						e.CloneData();
						Step = TBigInteger.Add(TBigInteger.BigIntegerFactory.ReadOnlyMode, T2, T2);
						Step.CloneData();
						T1 = Zero;
						T1.CloneData();
						while (TBigInteger.NotEqual(TBigInteger.BigIntegerFactory.ReadOnlyMode, T1, T2))
						{
							e = TBigInteger.Add(TBigInteger.BigIntegerFactory.ReadOnlyMode, e, Step);
							e.CloneData();
							T1 = TBigInteger.gcd(TBigInteger.BigIntegerFactory.ReadOnlyMode, e, TMP);
							T1.CloneData();
						}
						// Modulus is n·p, and D is e's inverse modulo TMP = (n-1)(p-1), so e·D ≡ 1
						// there. GCD2 is the modular inverse of p modulo n and is stored as
						// InverseQ.
						Modulus = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, n, p);
						Modulus.CloneData();
						D = TBigInteger.ModInverse(TBigInteger.BigIntegerFactory.ReadOnlyMode, e, TMP);
						D.CloneData();
						GCD2 = TBigInteger.ModInverse(TBigInteger.BigIntegerFactory.ReadOnlyMode, p, n);
						GCD2.CloneData();
						FRSAData.Prime1 = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, n);
						FRSAData.Prime2 = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, p);
						ready = true;
					}
				}
			}
			// Written after the loop, so e, Modulus, D and GCD2 all come from the one pass that
			// set ready.
			FRSAData.PublicExponent = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, e);
			FRSAData.PublicModulus = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Modulus);
			FRSAData.PrivateExponent = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, D);
			FRSAData.InverseQ = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, GCD2);
			FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
		}

		#endregion
		#region PasswordToKey

		/// <summary>
		/// Derives Len key bytes from the password and optional salt by chaining MD5 digests. Each
		/// round hashes password||salt combined with the previous digest, which goes before it
		/// unless PasswordFirst is true. The round rehashes Iterations times and appends up to one
		/// digest's worth of bytes. Example with Len 24 and one iteration: round one copies all 16
		/// bytes of D1 = MD5(password||salt). Round two hashes D1||password||salt and copies only
		/// its first 8 bytes, since Len - i is 8.
		/// </summary>
		internal byte[] PasswordToKey(byte[] Salt, string Password, int Len, int Iterations, bool PasswordFirst = false)
		{
			byte[] result, Block, Tmp = new byte[0], PasswordBytes = null;
			int Hash, Hash_Size, Copy, vLen, i, j;
			System.IO.MemoryStream MStream = null;
			TMD5CryptoServiceProvider MD5;
			MD5 = new TMD5CryptoServiceProvider();
			try
			{
				PasswordBytes = System.Text.Encoding.UTF8.GetBytes(Password);
				// A null salt counts as length zero, so Block is then just the UTF-8 password.
				vLen = Salt != null ? Salt.Length : 0;
				Hash = PasswordBytes != null ? PasswordBytes.Length : 0;
				Block = new byte[Hash + vLen];
				System.Buffer.BlockCopy(PasswordBytes, 0, Block, 0, Hash);
				if (Salt != null)
					System.Buffer.BlockCopy(Salt, 0, Block, Hash, vLen);
				// HashSize is given in bits; shifting by 3 turns MD5's 128 into 16 bytes.
				Hash_Size = MD5.HashSize >> 3;
				// A negative Len yields an empty result and the loop never runs.
				result = new byte[Len < 0 ? 0 : Len];
				i = 0;
				MStream = new System.IO.MemoryStream(Block.Length);
				while (i < Len)
				{
					// The stream is rewound rather than recreated. Every round writes at least as
					// many bytes as the one before, so ToArray returns exactly this round's input.
					MStream.Position = 0;
					if (PasswordFirst)
					{
						MStream.Write(Block, 0, Block.Length);
					}
					// The previous digest is chained in only from the second round on; before that
					// Tmp is empty.
					if (i > 0)
					{
						MStream.Write(Tmp, 0, Hash_Size);
					}
					if (!PasswordFirst)
					{
						MStream.Write(Block, 0, Block.Length);
					}
					Tmp = MStream.ToArray();
					// Each pass rehashes the digest itself, and Initialize resets the provider for
					// the next ComputeHash. Every caller in this class passes 1.
					for (j = 0; j < Iterations; j++)
					{
						Tmp = MD5.ComputeHash(Tmp);
						MD5.Initialize();
					}
					// Copy trims the last round, so the result never overruns Len even when Len is
					// not a multiple of 16.
					Copy = System.Math.Min(Len - i, Hash_Size);
					System.Buffer.BlockCopy(Tmp, 0, result, i, Copy);
					i = i + Hash_Size;
				}
			}
			finally
			{
				MD5.Free();
				if (MStream != null)
					MStream.Dispose();
			}
			// After the providers are released, the last digest and the password bytes are wiped.
			// The derived key is returned to the caller.
			ScDECUtil.ArrayClear(ref Tmp, 0, Tmp != null ? Tmp.Length : 0);
			ScDECUtil.ArrayClear(ref PasswordBytes, 0, PasswordBytes != null ? PasswordBytes.Length : 0);
			return result;
		}

		#endregion
		#region PBKDF2DeriveBytes

		/// <summary>
		/// PBKDF2 with the HMACSHA1 MAC keyed by the UTF-8 password. For block index 1, 2 and so on
		/// it computes U1 = MAC(salt||index), then XORs U2 = MAC(U1) and further values, up to
		/// Iterations of them, into the output block. Each block takes at most one MAC length.
		/// Example with a 20-byte MAC and Keylen 24: block 1 fills bytes 0-19, and block 2 fills
		/// bytes 20-23 from its first four bytes.
		/// </summary>
		internal byte[] PBKDF2DeriveBytes(string Password, byte[] Salt, int Iterations, int Keylen)
		{
			byte[] result, pwd_bytes, saltAndBlockIndex, InLoop;
			int SaltLength, offset, k, j, Count;
			uint blockIndex;
			HashTransform hmac;
			pwd_bytes = System.Text.Encoding.UTF8.GetBytes(Password);
			SaltLength = Salt != null ? Salt.Length : 0;
			// Four extra bytes after the salt hold the block index. The salt part is copied once
			// and reused for every block.
			saltAndBlockIndex = new byte[SaltLength + 4];
			System.Buffer.BlockCopy(Salt, 0, saltAndBlockIndex, 0, SaltLength);
			result = new byte[Keylen < 0 ? 0 : Keylen];
			offset = 0;
			// The MAC object is keyed once with the password and reused for every Calc call below.
			hmac = MACFactory.CreateMAC(MACFactory.MacFactoryActivator.Instance, MACAlgorithm.HMACSHA1, pwd_bytes, ScBridge.Random);
			blockIndex = 1;
			while (Keylen > 0)
			{
				if (Keylen > MACFactory.GetSize(MACFactory.MacFactoryActivator.Instance, MACAlgorithm.HMACSHA1))
				{
					Count = MACFactory.GetSize(MACFactory.MacFactoryActivator.Instance, MACAlgorithm.HMACSHA1);
				}
				else
				{
					Count = Keylen;
				}
				// The index is written most significant byte first, so block 1 appends the bytes
				// 00 00 00 01.
				saltAndBlockIndex[SaltLength] = (byte)(blockIndex >> 24);
				saltAndBlockIndex[SaltLength + 1] = (byte)(blockIndex >> 16);
				saltAndBlockIndex[SaltLength + 2] = (byte)(blockIndex >> 8);
				saltAndBlockIndex[SaltLength + 3] = (byte)blockIndex;
				InLoop = hmac.Calc(saltAndBlockIndex);
				System.Buffer.BlockCopy(InLoop, 0, result, offset, Count);
				// With Iterations of one or less only U1 is kept. Each further pass feeds the
				// previous MAC output back in and XORs it over just the Count bytes in use.
				for (j = 1; j < Iterations; j++)
				{
					InLoop = hmac.Calc(InLoop);
					for (k = 0; k < Count; k++)
					{
						result[offset + k] = (byte)(result[offset + k] ^ InLoop[k]);
					}
				}
				Keylen = Keylen - Count;
				offset = offset + Count;
				blockIndex = blockIndex + 1;
			}
			return result;
		}

		#endregion
		#region DecodePrivateKey

		/// <summary>
		/// Parses the DER body of a traditional RSA or DSA private key, or the inner key of a
		/// PKCS#8 structure, into FRSAData or FDSAData in the order the encoders write it.
		/// FAlgorithm and FKeyFormat must already be set, because they decide whether a version
		/// field is present and which fields follow. Malformed headers return false instead of
		/// throwing, which lets DecodeBinaryKey try the next format.
		/// </summary>
		internal bool DecodePrivateKey(TSSH2DataReader Reader)
		{
			int len = 0;
			ushort Head;
			Head = Reader.ReadInt16();
			// The sequence header spans two or three bytes depending on how its length is encoded.
			// The length is skipped and never checked against the data.
			if (Head == 12417 /* TAG_SEQUENCE2 */)
				Reader.ReadByte();
			else if (Head == 12418 /* TAG_SEQUENCE3 */)
				Reader.ReadInt16();
			else
				return false;
			// A version INTEGER, which must be zero, is present for RSA and for the default DSA
			// layout. The PKCS#8 DSA layout written by EncodePrivateKey omits it.
			if (FKeyFormat == TScKeyFormat.kfDefault || FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				Head = Reader.ReadInt16();
				if (Head != 513 /* TAG_INTEGER */ || Reader.ReadByte() != 0)
					return false;
			}
			// RSA fields arrive as n, e, d, p, q, dp, dq, qinv. dp and dq are read and dropped,
			// because Calc_DP_DQ recomputes them whenever they are written out.
			if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.PublicModulus = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.PublicExponent = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.PrivateExponent = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.Prime1 = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.Prime2 = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FRSAData.InverseQ = Reader.Read(len);
			}
			else
			{
				// DSA fields arrive as p, q, g, y, x. In the PKCS#8 layout the slot for y is an
				// OCTET STRING header, which ReadIntegerHeader accepts with size zero, so
				// PublicKey comes back empty.
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FDSAData.Prime = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FDSAData.SubPrime = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FDSAData.Generator = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FDSAData.PublicKey = Reader.Read(len);
				if (!ReadIntegerHeader(Reader, ref len))
					return false;
				FDSAData.PrivateKey = Reader.Read(len);
				// An empty public value means only x was stored, so CalcDSAPublicKey rebuilds y =
				// g^x mod p.
				if ((FDSAData.PublicKey != null ? FDSAData.PublicKey.Length : 0) == 0)
					CalcDSAPublicKey(this);
			}
			return true;
		}

		#endregion
		#region DecodePrivateKeyInfo

		/// <summary>
		/// Parses an unencrypted PKCS#8 PrivateKeyInfo: outer sequence, version, algorithm
		/// identifier, then the key, which DecodePrivateKey reads in the non-default layout. The
		/// identifier is compared byte for byte with ScBridge.SeqOID_RSA or SeqOID_DSA, and
		/// FAlgorithm is set from it before the key is decoded. Any mismatch returns false.
		/// </summary>
		internal bool DecodePrivateKeyInfo(TSSH2DataReader Reader)
		{
			bool result;
			byte[] b;
			byte Head;
			ushort NHead;
			result = false;
			NHead = Reader.ReadInt16();
			if (NHead == 12417 /* TAG_SEQUENCE2 */)
				Reader.ReadByte();
			else if (NHead == 12418 /* TAG_SEQUENCE3 */)
				Reader.ReadInt16();
			else
				return result;
			Head = Reader.ReadByte();
			if (Head == 2 /* TAG_INTEGER */)
			{
				NHead = Reader.ReadInt16();
				// The two bytes after the INTEGER tag must equal this exact version encoding;
				// anything else makes the method return false.
				if (NHead == 256)
				{
					// The RSA identifier is 15 bytes and the DSA one 11. The first 11 bytes decide
					// which one matches, and for RSA the next 4 must also equal bytes 11-14 of
					// SeqOID_RSA.
					b = Reader.Read(11);
					if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, b, 0, ScBridge.SeqOID_RSA, 0, 11) == 0)
					{
						b = Reader.Read(4);
						if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, b, 0, ScBridge.SeqOID_RSA, 11, 4) == 0)
						{
							FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
						}
						else
						{
							return result;
						}
					}
					else if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, b, 0, ScBridge.SeqOID_DSA, 0, 11) == 0)
					{
						FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
					}
					else
					{
						return result;
					}
					Head = Reader.ReadByte();
					// After the OCTET STRING tag, 129 or 130 announce a one- or two-byte length
					// that is skipped. A plain 1 is accepted only for DSA, matching the 1025
					// marker EncodePrivateKeyInfo writes before the DSA key.
					if (Head == 4 /* TAG_OCTETSTR */)
					{
						Head = Reader.ReadByte();
						if (Head == 129)
						{
							Reader.ReadByte();
						}
						else if (Head == 130)
						{
							Reader.ReadInt16();
						}
						else if (Head != 1 || FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
						{
							return result;
						}
						result = DecodePrivateKey(Reader);
					}
				}
			}
			return result;
		}

		#endregion
		#region DecodePrivateEncKeyInfo

		/// <summary>
		/// Parses a PKCS#8 EncryptedPrivateKeyInfo built with PBES2, PBKDF2 and the OIDdesEDE3CBC
		/// scheme, checking each tag and identifier in the exact order EncodePrivateEncKeyInfo
		/// writes them. It collects salt, iteration count, IV and ciphertext, derives the key with
		/// PBKDF2DeriveBytes and decrypts in place. The plaintext then goes to
		/// DecodePrivateKeyInfo, so a wrong password only shows when the decrypted bytes fail to
		/// parse.
		/// </summary>
		internal bool DecodePrivateEncKeyInfo(TSSH2DataReader Reader, string Password)
		{
			bool result;
			TScSymmetricAlgorithm Ciph;
			TSymmetricAlgorithm Dec;
			byte[] Data, iv, Key, Salt;
			int Iterations;
			byte Len;
			ushort Head, NHead, IntLen;
			TSSH2DataReader Tmp;
			Ssh2ReaderState State = default(Ssh2ReaderState);
			State.Reader = Reader;
			result = false;
			Head = State.Reader.ReadInt16();
			if (Head == 12417 /* TAG_SEQUENCE2 */)
				State.Reader.ReadByte();
			else if (Head == 12418 /* TAG_SEQUENCE3 */)
				State.Reader.ReadInt16();
			else
				return result;
			// ReadTagLength returns 0 for a wrong tag, so each == 0 test means the expected
			// SEQUENCE was missing. The lengths themselves are not used.
			if (ReadTagLength(ref State, 48) == 0)
				return result;
			// Object identifiers are checked in two pieces: an 8-byte prefix shared through
			// ScBridge.OID, then a 3-byte suffix that tells PBES2 from PBKDF2.
			Data = State.Reader.Read(8);
			if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Data, 0, ScBridge.OID, 0, 8) != 0)
				return result;
			Data = State.Reader.Read(3);
			// After the PBES2 identifier come two nested SEQUENCE headers: the PBES2 parameters,
			// then the key-derivation algorithm identifier.
			if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Data, 0, ScBridge.OIDpkcs5PBES2, 0, 3) != 0
				|| ReadTagLength(ref State, 48) == 0 || ReadTagLength(ref State, 48) == 0)
				return result;
			Data = State.Reader.Read(8);
			if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Data, 0, ScBridge.OID, 0, 8) != 0)
				return result;
			Data = State.Reader.Read(3);
			if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Data, 0, ScBridge.OIDpkcs5PBKDF2, 0, 3) != 0
				|| ReadTagLength(ref State, 48) == 0)
				return result;
			// The salt length is cast to a byte, so a salt longer than 255 bytes is read with a
			// wrong length.
			Len = (byte)ReadTagLength(ref State, 4 /* TAG_OCTETSTR */);
			if (Len == 0)
				return result;
			Salt = State.Reader.Read(Len);
			NHead = (ushort)ReadTagLength(ref State, 2 /* TAG_INTEGER */);
			// The iteration count may be a one- or two-byte INTEGER; the encoder always writes two
			// bytes. Longer counts make the import return false.
			if (NHead == 1)
			{
				Iterations = State.Reader.ReadByte();
			}
			else if (NHead == 2)
			{
				Iterations = State.Reader.ReadInt16();
			}
			else
				return result;
			if (ReadTagLength(ref State, 48) == 0)
				return result;
			// The encryption scheme must be the 10-byte OIDdesEDE3CBC identifier, and the OCTET
			// STRING after it carries the IV.
			Data = State.Reader.Read(10);
			if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Data, 0, ScBridge.OIDdesEDE3CBC, 0, 10) != 0)
				return result;
			IntLen = (ushort)ReadTagLength(ref State, 4);
			if (IntLen == 0)
				return result;
			iv = State.Reader.Read(IntLen);
			IntLen = (ushort)ReadTagLength(ref State, 4);
			if (IntLen == 0)
				return result;
			Data = State.Reader.Read(IntLen);
			// The cipher comes from the KEY_CIPHER_NAME resource, and its key size decides how
			// many PBKDF2 bytes are derived.
			Ciph = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.KEY_CIPHER_NAME));
			Key = PBKDF2DeriveBytes(Password, Salt, Iterations, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph));
			Dec = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, Key, iv);
			// Decryption writes back into Data, replacing the ciphertext. Tmp reads the plaintext
			// and is freed even if parsing throws.
			Dec.CreateDecryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
			Tmp = new TSSH2DataReader(Data);
			try
			{
				result = DecodePrivateKeyInfo(Tmp);
			}
			finally
			{
				Tmp.Free();
			}
			return result;
		}

		#endregion
		#region DecodePrivateKeyInIETFStyle

		/// <summary>
		/// Reads the IETF-style private container that EncodePrivateKeyInIETFStyle writes: magic
		/// number, total length, key type string and cipher name string. A length-prefixed body of
		/// big integers follows, encrypted when the cipher name is the STripleDES one. An unknown
		/// magic, key type or cipher name returns false.
		/// </summary>
		internal bool DecodePrivateKeyInIETFStyle(TSSH2DataReader Reader, string Password)
		{
			bool result;
			string Str;
			byte[] Data, IV = null, KeyData;
			TSymmetricAlgorithm Dec;
			TSSH2DataReader KeyReader;
			TScSymmetricAlgorithm Ciph;
			RBigInteger v;
			result = false;
			if (Reader.ReadInt32() == /* MAGIC */ 1064303083)
			{
				// The total length field is read and ignored.
				Reader.ReadInt32();
				Data = Reader.ReadString();
				Str = System.Text.Encoding.ASCII.GetString(Data);
				// Only these two exact key type strings are accepted. They set FAlgorithm and with
				// it the body layout read below.
				if (0 == String.CompareOrdinal(Str, "if-modn{sign{rsa-pkcs1-sha1},encrypt{rsa-pkcs1v2-oaep}}"))
				{
					FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
				}
				else if (0 == String.CompareOrdinal(Str, "dl-modp{sign{dsa-nist-sha1},dh{plain}}"))
				{
					FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
				}
				else
					return result;
				Data = Reader.ReadString();
				Str = System.Text.Encoding.ASCII.GetString(Data);
				// Ciph is looked up before the name check because both the IV size and the key
				// size are taken from it.
				Ciph = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.STripleDES));
				if (0 == String.CompareOrdinal(Str, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SNone)))
				{
					Dec = null;
				}
				else if (0 == String.CompareOrdinal(Str, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.STripleDES)))
				{
					// The IV is all zero bytes, and the key comes from PasswordToKey with no salt,
					// one iteration and the password first, the same recipe the encoder uses.
					IV = new byte[CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph)];
					ScDECUtil.ArrayClear(ref IV, 0, IV != null ? IV.Length : 0);
					KeyData = PasswordToKey(null, Password, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph), 1, true);
					Dec = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, KeyData, IV);
				}
				else
					return result;
				Data = Reader.ReadString();
				// For an SNone container Dec stays null and the body is read as stored.
				if (Dec != null)
				{
					Dec.CreateDecryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
				}
				KeyReader = new TSSH2DataReader(Data);
				{
					var _with12 = KeyReader;
					try
					{
						// The body's own length field is skipped, and any padding after the last
						// integer is left unread.
						_with12.ReadInt32(/* body length */);
						if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
						{
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.PublicExponent = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.PrivateExponent = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.PublicModulus = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.InverseQ = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.Prime1 = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FRSAData.Prime2 = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
						}
						else
						{
							// DSA bodies carry one extra 32-bit field before p, g, q, y, x,
							// matching the second zero the encoder writes. Here g comes before q,
							// unlike the public layout.
							_with12.ReadInt32();
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FDSAData.Prime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FDSAData.Generator = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FDSAData.SubPrime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FDSAData.PublicKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
							v = _with12.ReadBigIntWithBits();
							v.CloneData();
							FDSAData.PrivateKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
						}
					}
					finally
					{
						_with12.Free();
					}
				}
				result = true;
			}
			return result;
		}

		#endregion
		#region DecodePublicKeyInIETFStyle

		/// <summary>
		/// Reads an SSH-named public key. The algorithm name string decides FAlgorithm; RSA then
		/// reads e and n, and DSA reads p, q, g and y, all as multiple-precision integers. Any name
		/// that does not map to RSA falls into the DSA branch. Private fields become empty arrays
		/// so GetIsPrivate reports false, and the method always returns true.
		/// </summary>
		internal bool DecodePublicKeyInIETFStyle(TSSH2DataReader Reader)
		{
			bool result;
			byte[] Data;
			RBigInteger v;
			Data = Reader.ReadString();
			FAlgorithm = CipherFactory.SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Instance, System.Text.Encoding.ASCII.GetString(Data));
			if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				v = Reader.ReadMPInt();
				v.CloneData();
				FRSAData.PublicExponent = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				v = Reader.ReadMPInt();
				v.CloneData();
				FRSAData.PublicModulus = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				FRSAData.PrivateExponent = new byte[0];
				FRSAData.InverseQ = new byte[0];
				FRSAData.Prime1 = new byte[0];
				FRSAData.Prime2 = new byte[0];
			}
			else
			{
				v = Reader.ReadMPInt();
				v.CloneData();
				FDSAData.Prime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				v = Reader.ReadMPInt();
				v.CloneData();
				FDSAData.SubPrime = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				v = Reader.ReadMPInt();
				v.CloneData();
				FDSAData.Generator = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				v = Reader.ReadMPInt();
				v.CloneData();
				FDSAData.PublicKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, v);
				FDSAData.PrivateKey = new byte[0];
			}
			result = true;
			return result;
		}

		#endregion

		#region WriteKeyParam

		/// <summary>
		/// Writes one DER element: Head, a length, an optional 0x00 byte, then Data. A zero byte is
		/// inserted and counted in the length when Data's first byte is 128 or more and notAddNul
		/// is false. Lengths up to 127 take one byte, up to 255 take 129 plus one byte, and larger
		/// ones take 130 plus 16 bits. Example: 200 bytes starting 0x90 become length 201, written
		/// as 129, 201, 0, then the data. Data needs at least one byte because Data[0] is read.
		/// </summary>
		internal void WriteKeyParam(TSSH2DataStream Stream, byte[] Data, byte Head, bool notAddNul = false)
		{
			int Len;
			Len = Data != null ? Data.Length : 0;
			Stream.Write(Head);
			// write first 00 byte
			if ((Data[0] >= 128) && !notAddNul)
				Len++;
			if (Len > 255)
			{
				Stream.Write((byte)/* TAG_FITSLENGTH2 */ 130);
				Stream.Write16((ushort)Len);
			}
			else if (Len > 127)
			{
				Stream.Write((byte)/* TAG_FITSLENGTH1 */ 129);
				Stream.Write((byte)Len);
			}
			else
			{
				Stream.Write((byte)Len);
			}
			// write first 00 byte
			if ((Data[0] >= 128) && !notAddNul)
				Stream.Write((byte)0);
			Stream.Write(Data);
		}

		#endregion
		#region EncodePrivateKey

		/// <summary>
		/// Writes the DER private key into Writer as one SEQUENCE. RSA always gets version 0 and n,
		/// e, d, p, q, dp, dq, qinv. Default-format DSA gets version 0 and p, q, g, y, x; any other
		/// FKeyFormat puts only p, q, g in the SEQUENCE and appends x as an INTEGER inside a
		/// separate OCTET STRING. FKeyFormat must be set before the call.
		/// </summary>
		internal void EncodePrivateKey(TSSH2DataStream Writer)
		{
			TSSH2DataStream KeyParams, DSAParams;
			byte[] DP = null, DQ = null;
			// In debug builds this stops when the key is not ready.
			if (FReady != true)
			{
				System.Diagnostics.Debug.Assert(FReady == true);
			}
			KeyParams = new TSSH2DataStream();
			DSAParams = new TSSH2DataStream();
			{
				var _with13 = KeyParams;
				try
				{
					if (FKeyFormat == TScKeyFormat.kfDefault || FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						_with13.Write16(513 /* TAG_INTEGER */);
						_with13.Write((byte)/* Zero */ 0);
					}
					if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						// dp and dq are not kept in FRSAData, so they are recomputed from Prime1,
						// Prime2 and PrivateExponent just for this output.
						Calc_DP_DQ(ref DP, ref DQ);
						WriteKeyParam(_with13, FRSAData.PublicModulus, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FRSAData.PublicExponent, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FRSAData.PrivateExponent, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FRSAData.Prime1, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FRSAData.Prime2, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, DP, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, DQ, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FRSAData.InverseQ, /* TAG_INTEGER */ 2, false);
					}
					else
					{
						WriteKeyParam(_with13, FDSAData.Prime, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FDSAData.SubPrime, /* TAG_INTEGER */ 2, false);
						WriteKeyParam(_with13, FDSAData.Generator, /* TAG_INTEGER */ 2, false);
						if (FKeyFormat == TScKeyFormat.kfDefault)
						{
							WriteKeyParam(_with13, FDSAData.PublicKey, /* TAG_INTEGER */ 2, false);
							WriteKeyParam(_with13, FDSAData.PrivateKey, /* TAG_INTEGER */ 2, false);
						}
						else
						{
							// DSAParams holds x apart from the parameter SEQUENCE so it can be
							// written after it inside its own OCTET STRING.
							WriteKeyParam(DSAParams, FDSAData.PrivateKey, /* TAG_INTEGER */ 2, false);
						}
					}
					// KeyParams becomes the body of the outer SEQUENCE, and both temporary streams
					// are freed in the finally block even if a write throws.
					WriteKeyParam(Writer, _with13.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					if (FKeyFormat != TScKeyFormat.kfDefault && FAlgorithm == TScAsymmetricAlgorithm.aaDSA)
						WriteKeyParam(Writer, DSAParams.ToByteArray(), /* TAG_OCTETSTR */ 4, false);
				}
				finally
				{
					KeyParams.Free();
					DSAParams.Free();
				}
			}
		}

		#endregion
		#region EncodePrivateKeyInfo

		/// <summary>
		/// Wraps the key in a PKCS#8 PrivateKeyInfo. EncodePrivateKey first writes into Writer;
		/// that output is copied out, Writer is cleared, and the final SEQUENCE of version,
		/// algorithm identifier and key is written back into it. Writer must be empty on entry,
		/// because anything already in it is taken as key bytes.
		/// </summary>
		internal void EncodePrivateKeyInfo(TSSH2DataStream Writer)
		{
			TSSH2DataStream Tmp;
			Tmp = new TSSH2DataStream();
			{
				var _with14 = Tmp;
				try
				{
					_with14.Write16(513 /* TAG_INTEGER */);
					_with14.Write((byte)/* Zero */ 0);
					EncodePrivateKey(Writer);
					if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						// RSA: the 15-byte identifier from SeqOID_RSA, then the key inside an
						// OCTET STRING with its real length.
						_with14.Write(ScBridge.SeqOID_RSA, 0, 15);
						WriteKeyParam(_with14, Writer.ToByteArray(), /* TAG_OCTETSTR */ 4, false);
					}
					else
					{
						// DSA: 11 identifier bytes, then the 1025 marker and the raw key bytes
						// without an OCTET STRING length, the layout DecodePrivateKeyInfo accepts
						// for DSA.
						_with14.Write(ScBridge.SeqOID_DSA, 0, 11);
						_with14.Write16(1025 /* TAG_IS_SEQUENCE_MULTYBYTE */);
						_with14.Write(Writer.ToByteArray());
					}
					Writer.Clear();
					WriteKeyParam(Writer, _with14.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
				}
				finally
				{
					Tmp.Free();
				}
			}
		}

		#endregion
		#region EncodePrivateEncKeyInfo

		/// <summary>
		/// Builds a PKCS#8 EncryptedPrivateKeyInfo from the inside out. The PrivateKeyInfo is
		/// padded to the cipher block size and encrypted in place with a random IV and a PBKDF2 key
		/// from a random salt and 2048 iterations. Writer and Tmp are then cleared and refilled in
		/// turn, wrapping the KDF parameters, the PBKDF2 identifier, the cipher identifier with its
		/// IV, the PBES2 identifier and finally the ciphertext. DecodePrivateEncKeyInfo reads this
		/// nesting in the opposite direction.
		/// </summary>
		internal void EncodePrivateEncKeyInfo(TSSH2DataStream Writer, string Password)
		{
			TSSH2DataStream Tmp;
			byte[] Data, Salt, Key, iv;
			TScSymmetricAlgorithm Ciph;
			ushort Iterations;
			TSymmetricAlgorithm Enc;
			Tmp = new TSSH2DataStream();
			{
				var _with15 = Tmp;
				try
				{
					EncodePrivateKeyInfo(Writer);
					Ciph = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.KEY_CIPHER_NAME));
					// Padding comes before ToByteArray so the encrypted length is a whole number
					// of cipher blocks.
					WriteEndPaddingBlock(Writer, Ciph);
					Data = Writer.ToByteArray();
					Iterations = 2048;
					// Salt and IV are each one cipher block long and drawn from ScBridge.Random.
					Salt = new byte[CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph)];
					ScBridge.Random.Random(ref Salt, 0, Salt != null ? Salt.Length : 0);
					iv = new byte[CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph)];
					ScBridge.Random.Random(ref iv, 0, iv != null ? iv.Length : 0);
					Key = PBKDF2DeriveBytes(Password, Salt, Iterations, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph));
					Enc = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, Key, iv);
					Enc.CreateEncryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
					Writer.Clear();
					// Writer now holds the PBKDF2 parameters: the salt as an OCTET STRING, then
					// the iteration count as a two-byte INTEGER. 2048 has a top byte below 128, so
					// no sign byte is needed.
					WriteKeyParam(Writer, Salt, /* TAG_OCTETSTR */ 4, true);
					Writer.Write((byte)/* TAG_INTEGER */ 2);
					Writer.Write((byte)/* length */ 2);
					Writer.Write16(Iterations);
					// Tmp gets the PBKDF2 identifier plus the parameter SEQUENCE, and Writer is
					// rebuilt as the key-derivation algorithm identifier.
					_with15.Write(ScBridge.OID, 0, 8);
					_with15.Write(ScBridge.OIDpkcs5PBKDF2, 0, 3);
					WriteKeyParam(_with15, Writer.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					Writer.Clear();
					WriteKeyParam(Writer, _with15.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					_with15.Clear();
					// The cipher identifier with its IV is appended to Writer, and both
					// identifiers are then wrapped into the PBES2 parameter SEQUENCE held in Tmp.
					_with15.Write(ScBridge.OIDdesEDE3CBC, 0, 10);
					WriteKeyParam(_with15, iv, /* TAG_OCTETSTR */ 4, true);
					WriteKeyParam(Writer, _with15.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					_with15.Clear();
					WriteKeyParam(_with15, Writer.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					Writer.Clear();
					// Writer becomes the PBES2 identifier plus its parameters. Tmp becomes the
					// encryption algorithm SEQUENCE followed by the ciphertext OCTET STRING, and
					// the last step wraps Tmp into Writer.
					Writer.Write(ScBridge.OID, 0, 8);
					Writer.Write(ScBridge.OIDpkcs5PBES2, 0, 3);
					Writer.Write(_with15.ToByteArray());
					_with15.Clear();
					WriteKeyParam(_with15, Writer.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
					WriteKeyParam(_with15, Data, /* TAG_OCTETSTR */ 4, true);
					Writer.Clear();
					WriteKeyParam(Writer, _with15.ToByteArray(), /* TAG_SEQUENCE */ 48, false);
				}
				finally
				{
					Tmp.Free();
				}
			}
		}

		#endregion
		#region EncodePrivateKeyInIETFStyle

		/// <summary>
		/// Writes the IETF-style private container. A body of a length field plus big integers,
		/// padded and triple-DES encrypted when a password is given, follows a header of magic
		/// number, total length, key type string and cipher name. Both length fields are first
		/// written as zero and patched once the final byte counts are known. An empty Password
		/// selects the SNone cipher name and leaves the body unencrypted.
		/// </summary>
		internal void EncodePrivateKeyInIETFStyle(TSSH2DataStream Writer, string Password)
		{
			TSSH2DataStream Body;
			TScSymmetricAlgorithm Ciph;
			int PL;
			byte[] Data, IV, Key, KeyData;
			string Str;
			TSymmetricAlgorithm Enc;
			RBigInteger v = default(RBigInteger);
			Body = new TSSH2DataStream();
			{
				var _with16 = Body;
				try
				{
					// Placeholder for the body length, overwritten at offset 0 once padding is
					// known.
					_with16.Write(0 /* no special options */);
					if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.PublicExponent);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.PrivateExponent);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.PublicModulus);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.InverseQ);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.Prime1);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.Prime2);
						_with16.WriteBigIntWithBits1(v);
					}
					else
					{
						// This extra zero in DSA bodies is what DecodePrivateKeyInIETFStyle skips
						// with its second ReadInt32.
						_with16.Write(0 /* no special options */);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.Prime);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.Generator);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.SubPrime);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.PublicKey);
						_with16.WriteBigIntWithBits1(v);
						TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.PrivateKey);
						_with16.WriteBigIntWithBits1(v);
					}
					Ciph = TScSymmetricAlgorithm.saTripleDES;
					PL = 0;
					// PL records how many padding bytes WriteEndPaddingBlock will add, so the
					// stored body length can leave them out. With an 8-byte block and a 45-byte
					// body, 45 mod 8 is 5 and PL becomes 3. The stored length is then 48 - 3 - 4 =
					// 41: the bytes after the length field, without padding.
					if (!string.IsNullOrEmpty(Password))
					{
						PL = _with16.DataLength % CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph);
						if (PL > 0)
						{
							PL = CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph) - PL;
						}
						WriteEndPaddingBlock(_with16, Ciph);
					}
					Data = _with16.ToByteArray();
					// The body length is patched before encryption, so it is encrypted along with
					// the integers.
					TSshUtil.Int2ByteArray(TSshUtil.SshUtilFactory.Instance, ref Data, 0, (Data != null ? Data.Length : 0) - PL - 4);
					if (!string.IsNullOrEmpty(Password))
					{
						// Same key recipe as the decoder: a zero IV and PasswordToKey with no
						// salt, one iteration and the password first.
						IV = new byte[CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph)];
						ScDECUtil.ArrayClear(ref IV, 0, IV != null ? IV.Length : 0);
						Key = PasswordToKey(null, Password, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph), 1, true);
						Enc = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, Key, IV);
						Enc.CreateEncryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
					}
					_with16.Clear();
					_with16.Write(1064303083 /* MAGIC */);
					// Total length placeholder, patched at offset 4 once the whole container is
					// written.
					_with16.Write(0 /* total length, filled in below */);
					if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						Str = "if-modn{sign{rsa-pkcs1-sha1},encrypt{rsa-pkcs1v2-oaep}}";
					}
					else
					{
						Str = "dl-modp{sign{dsa-nist-sha1},dh{plain}}";
					}
					_with16.Write(Str);
					if (string.IsNullOrEmpty(Password))
					{
						Str = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SNone);
					}
					else
					{
						Str = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.STripleDES);
					}
					_with16.Write(Str);
					_with16.WriteAsString(Data);
					KeyData = _with16.ToByteArray();
					// KeyData.Length covers everything written to Body since Clear, so the patched
					// value includes the magic and the length field itself.
					TSshUtil.Int2ByteArray(TSshUtil.SshUtilFactory.Instance, ref KeyData, 4, KeyData != null ? KeyData.Length : 0);
					Writer.Write(KeyData);
				}
				finally
				{
					Body.Free();
				}
			}
		}

		#endregion
		#region EncodePublicKeyInIETFStyle

		/// <summary>
		/// Writes the SSH algorithm name followed by the public integers, RSA as e then n and DSA
		/// as p, q, g then y. DecodePublicKeyInIETFStyle reads them back in this order.
		/// </summary>
		internal void EncodePublicKeyInIETFStyle(TSSH2DataStream Writer)
		{
			RBigInteger v = default(RBigInteger);
			Writer.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, FAlgorithm));
			if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.PublicExponent);
				Writer.Write(v);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FRSAData.PublicModulus);
				Writer.Write(v);
			}
			else
			{
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.Prime);
				Writer.Write(v);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.SubPrime);
				Writer.Write(v);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.Generator);
				Writer.Write(v);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref v, FDSAData.PublicKey);
				Writer.Write(v);
			}
		}

		#endregion
		#region PublicKeyToStreamInDefaultStyle

		/// <summary>
		/// Writes a one-line public key: the type header, a space, Base64 of an SSH wire blob that
		/// starts with the same header, a space, Comment and a newline. WriteBuffer gets string
		/// lengths as byte counts, which match because ASCII gives one byte per character.
		/// DecodePublicKeyInDefaultStyle splits such a line at its first two spaces.
		/// </summary>
		internal void PublicKeyToStreamInDefaultStyle(TStream Stream, string Comment)
		{
			TSSH2DataStream Writer;
			string Str;
			byte[] Data;
			if (FReady != true)
			{
				System.Diagnostics.Debug.Assert(FReady == true);
			}
			Writer = new TSSH2DataStream();
			{
				var _with17 = Writer;
				try
				{
					if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
					{
						Str = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.RSA_TYPE_HEADER);
						_with17.Write(Str);
						_with17.WriteAsBigInteger(FRSAData.PublicExponent);
						_with17.WriteAsBigInteger(FRSAData.PublicModulus);
					}
					else
					{
						Str = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.DSA_TYPE_HEADER);
						_with17.Write(Str);
						_with17.WriteAsBigInteger(FDSAData.Prime);
						_with17.WriteAsBigInteger(FDSAData.SubPrime);
						_with17.WriteAsBigInteger(FDSAData.Generator);
						_with17.WriteAsBigInteger(FDSAData.PublicKey);
					}
					Str = Str + " ";
					Stream.WriteBuffer(System.Text.Encoding.ASCII.GetBytes(Str), Str?.Length ?? 0);
					Data = TBase64.Encode(TBase64.Base64Factory.Mime, _with17.ToByteArray());
					Stream.WriteBuffer(Data, Data != null ? Data.Length : 0);
					Str = " " + Comment + "\n";
					Stream.WriteBuffer(System.Text.Encoding.ASCII.GetBytes(Str), Str?.Length ?? 0);
				}
				finally
				{
					Writer.Free();
				}
			}
		}

		#endregion
		#region Calc_DP_DQ

		/// <summary>
		/// Computes the CRT exponents dp = d mod (Prime1-1) and dq = d mod (Prime2-1) from the
		/// stored RSA values. Example: Prime1 11, Prime2 13 and d 103 give 103 mod 10 = 3 and 103
		/// mod 12 = 7.
		/// </summary>
		internal void Calc_DP_DQ(ref byte[] DP, ref byte[] DQ)
		{
			RBigInteger One = default(RBigInteger), P = default(RBigInteger), Q = default(RBigInteger), D = default(RBigInteger), P1, Q1, Calc;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref One, 1UL);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, FRSAData.Prime1);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Q, FRSAData.Prime2);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref D, FRSAData.PrivateExponent);
			P1 = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, P, One);
			P1.CloneData();
			Q1 = TBigInteger.Minus(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q, One);
			Q1.CloneData();
			Calc = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, D, P1);
			Calc.CloneData();
			DP = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Calc);
			Calc = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, D, Q1);
			Calc.CloneData();
			DQ = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Calc);
		}

		#endregion
		#region WriteEndPaddingBlock

		/// <summary>
		/// Pads Writer to a multiple of the cipher block size with bytes whose value is the pad
		/// count. Example with an 8-byte block: 45 bytes get three bytes of value 3, reaching 48.
		/// Data that is already aligned gets no padding at all.
		/// </summary>
		internal void WriteEndPaddingBlock(TSSH2DataStream Writer, TScSymmetricAlgorithm Algo)
		{
			int PaddingCount, i;
			byte[] PaddingValue;
			PaddingCount = Writer.DataLength % CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Algo);
			if (PaddingCount > 0)
			{
				PaddingCount = CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Algo) - PaddingCount;
				PaddingValue = new byte[PaddingCount];
				for (i = 0; i < PaddingCount; i++)
				{
					PaddingValue[i] = (byte)PaddingCount;
				}
				Writer.Write(PaddingValue);
			}
		}

		#endregion

		#region CompareDSAData

		/// <summary>
		/// Keys match when generator, prime, subprime and public value are equal byte for byte. The
		/// private value is compared as well only when PublicKeyOnly is false.
		/// </summary>
		internal bool CompareDSAData(TScDSAData d1, TScDSAData d2, bool PublicKeyOnly = true)
		{
			bool result;
			result = !(0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.Generator, d2.Generator)
				|| 0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.Prime, d2.Prime)
				|| 0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.SubPrime, d2.SubPrime)
				|| 0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.PublicKey, d2.PublicKey));
			if (!PublicKeyOnly)
			{
				result = result && 0 == ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.PrivateKey, d2.PrivateKey);
			}
			return result;
		}

		#endregion
		#region CompareRSAData

		/// <summary>
		/// RSA counterpart: exponent and modulus are always compared, and private exponent,
		/// InverseQ and both primes are added when PublicKeyOnly is false. dp and dq are not
		/// stored, so they never take part.
		/// </summary>
		internal bool CompareRSAData(TScRSAData d1, TScRSAData d2, bool PublicKeyOnly = true)
		{
			bool result;
			result = !(0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.PublicExponent, d2.PublicExponent)
				|| 0 != ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.PublicModulus, d2.PublicModulus));
			if (!PublicKeyOnly)
			{
				result = result
					&& 0 == ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.PrivateExponent, d2.PrivateExponent)
					&& 0 == ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.InverseQ, d2.InverseQ)
					&& 0 == ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.Prime1, d2.Prime1)
					&& 0 == ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, d1.Prime2, d2.Prime2);
			}
			return result;
		}

		#endregion

		#region GetBitCount

		/// <summary>
		/// Counts the stored bytes of the DSA prime or RSA modulus times eight, so a 128-byte
		/// modulus reports 1024 whatever its top bits are. A missing array reports 0.
		/// </summary>
		internal int GetBitCount()
		{
			int result;
			if (FAlgorithm == TScAsymmetricAlgorithm.aaDSA)
			{
				result = (FDSAData.Prime != null ? FDSAData.Prime.Length : 0) << 3;
			}
			else
			{
				result = (FRSAData.PublicModulus != null ? FRSAData.PublicModulus.Length : 0) << 3;
			}
			return result;
		}

		#endregion
		#region GetIsPrivate

		/// <summary>
		/// A key is private exactly when its private exponent or DSA private value is non-empty.
		/// This is why every public-only decoder sets those arrays to new byte[0].
		/// </summary>
		internal bool GetIsPrivate()
		{
			bool result;
			if (FAlgorithm == TScAsymmetricAlgorithm.aaDSA)
			{
				result = (FDSAData.PrivateKey != null ? FDSAData.PrivateKey.Length : 0) > 0;
			}
			else
			{
				result = (FRSAData.PrivateExponent != null ? FRSAData.PrivateExponent.Length : 0) > 0;
			}
			return result;
		}

		#endregion

		#region SetReady

		/// <summary>
		/// Setting true on a key that is not ready asks the key list's storage to load it, and
		/// throws when the key has no list; this method never sets FReady to true itself. Setting
		/// false only clears the flag and leaves the data alone. Setting the current value does
		/// nothing.
		/// </summary>
		internal void SetReady(bool Value)
		{
			if (FReady != Value)
			{
				if (Value)
				{
					if (KeyList == null)
					{
						throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SKeyNotReady) + " - " + Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SNotStorage));
					}
					KeyList.Storage.Load(this);
				}
				else
				{
					FReady = false;
				}
			}
		}

		#endregion
		#region SetKeyName

		/// <summary>
		/// The key list is told about the rename before FKeyName changes, so during RenameKey the
		/// key still carries its old name.
		/// </summary>
		internal void SetKeyName(string Value)
		{
			if (0 != String.CompareOrdinal(FKeyName, Value))
			{
				if (KeyList != null)
				{
					KeyList.RenameKey(this, Value);
				}
				FKeyName = Value;
			}
		}

		#endregion
		#region SetKeyList

		/// <summary>
		/// Moving a key between lists is refused while any registered client is a certificate.
		/// Otherwise the key's slot in the old list keeps its entry but loses its object, and
		/// FKeyList is cleared. The key joins the new list only through Value.Add, and a null Value
		/// leaves it detached.
		/// </summary>
		internal void SetKeyList(TScKeyList Value)
		{
			int Index, i;
			if (FKeyList != Value)
			{
				for (i = 0; i < FList.Count; i++)
				{
					if (ScUtils.IsClass(FList.get_Items(i), TScCertificate.CertificateClass.CertificateClassRef))
					{
						throw new EScError(ScConsts.SCertKeyStorageCannotBeChanged);
					}
				}
				if (FKeyList != null)
				{
					Index = FKeyList.IndexOf(this);
					if (Index > -1)
					{
						FKeyList.FList.set_Objects(Index, null);
					}
				}
				FKeyList = null;
				if (Value != null)
				{
					Value.Add(this);
				}
			}
		}

		#endregion
		#region GetSSHKeyData

		/// <summary>
		/// Serialises the public key as SSH wire data: the algorithm name from
		/// PublicKeyAlgorithmToSSH2Name, then e and n for RSA or p, q, g and y for DSA, each
		/// written by WriteAsBigInteger. CheckAvailable runs first and may load the key from
		/// storage.
		/// </summary>
		internal byte[] GetSSHKeyData()
		{
			byte[] result;
			TSSH2DataStream Stream;
			CheckAvailable();
			Stream = new TSSH2DataStream();
			try
			{
				Stream.Write(CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Instance, Algorithm));
				if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					Stream.WriteAsBigInteger(FRSAData.PublicExponent);
					Stream.WriteAsBigInteger(FRSAData.PublicModulus);
				}
				else
				{
					Stream.WriteAsBigInteger(FDSAData.Prime);
					Stream.WriteAsBigInteger(FDSAData.SubPrime);
					Stream.WriteAsBigInteger(FDSAData.Generator);
					Stream.WriteAsBigInteger(FDSAData.PublicKey);
				}
				result = Stream.ToByteArray();
			}
			finally
			{
				Stream.Free();
			}
			return result;
		}

		#endregion
		#region SetSSHKeyData

		/// <summary>
		/// Inverse of GetSSHKeyData: reads the algorithm name and the public integers, and empties
		/// the private fields so the key reports itself public. The key is then marked ready and
		/// saved.
		/// </summary>
		internal void SetSSHKeyData(byte[] Value)
		{
			TSSH2DataReader Reader;
			string Str;
			// Assigning false only clears the flag, so the key counts as unusable while its arrays
			// are rewritten.
			Ready = false;
			Reader = new TSSH2DataReader(Value);
			try
			{
				Str = System.Text.Encoding.ASCII.GetString(Reader.ReadString());
				FAlgorithm = CipherFactory.SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Str);
				if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					FRSAData.PublicExponent = Reader.ReadAsBigInteger();
					FRSAData.PublicModulus = Reader.ReadAsBigInteger();
					FRSAData.PrivateExponent = new byte[0];
					FRSAData.InverseQ = new byte[0];
					FRSAData.Prime1 = new byte[0];
					FRSAData.Prime2 = new byte[0];
				}
				else
				{
					FDSAData.Prime = Reader.ReadAsBigInteger();
					FDSAData.SubPrime = Reader.ReadAsBigInteger();
					FDSAData.Generator = Reader.ReadAsBigInteger();
					FDSAData.PublicKey = Reader.ReadAsBigInteger();
					FDSAData.PrivateKey = new byte[0];
				}
				// Leftover bytes only raise a debug assertion.
				if (Reader.Rest != 0)
				{
					System.Diagnostics.Debug.Assert(Reader.Rest == 0);
				}
				FReady = true;
				SaveToStorageIfPossible();
			}
			finally
			{
				Reader.Free();
			}
		}

		#endregion
		#region SetSizeAndPositionPVKBlobRSA

		/// <summary>
		/// Computes field sizes and offsets of a CryptoAPI RSA blob from the modulus bit length.
		/// The layout is an 8-byte header, then 12 bytes of magic, bit length and 4-byte exponent,
		/// the modulus, five half-size values, and the full-size private exponent. For BitLen 1024:
		/// modulusPos 20, prime1Pos 148, prime2Pos 212, exponent1Pos 276, exponent2Pos 340,
		/// coefficientPos 404, privateExponentPos 468, pubByteLen 148, privByteLen 596.
		/// </summary>
		internal SizeAndPosBlobRSA SetSizeAndPositionPVKBlobRSA(uint BitLen)
		{
			SizeAndPosBlobRSA result;
			uint Tmp1, Tmp2;
			Tmp1 = 8;
			Tmp2 = 12;
			result = new SizeAndPosBlobRSA();
			result.exponentLen = 4;
			result.modulusLen = BitLen >> 3;
			result.prime1Len = BitLen >> 4;
			result.prime2Len = BitLen >> 4;
			result.exponent1Len = BitLen >> 4;
			result.exponent2Len = BitLen >> 4;
			result.coefficientLen = BitLen >> 4;
			result.privateExponentLen = BitLen >> 3;
			result.privByteLen = Tmp1 + Tmp2 + result.modulusLen + result.prime1Len + result.prime2Len + result.exponent1Len + result.exponent2Len + result.coefficientLen + result.privateExponentLen;
			result.pubByteLen = Tmp1 + Tmp2 + result.modulusLen;
			// The exponent sits after the 8-byte header and the 8 bytes of magic and bit length,
			// so at offset 16.
			result.exponentPos = Tmp1 + 8 /* skip magic and bit length */;
			result.modulusPos = Tmp1 + Tmp2;
			result.prime1Pos = result.modulusPos + result.modulusLen;
			result.prime2Pos = result.prime1Pos + result.prime1Len;
			result.exponent1Pos = result.prime2Pos + result.prime2Len;
			result.exponent2Pos = result.exponent1Pos + result.exponent1Len;
			result.coefficientPos = result.exponent2Pos + result.exponent2Len;
			result.privateExponentPos = result.coefficientPos + result.coefficientLen;
			return result;
		}

		#endregion
		#region SetSizeAndPositionPVKBlobDSA

		/// <summary>
		/// DSA blob layout: 16 bytes of header, magic and bit length, then p, a 20-byte q and g.
		/// Next comes a 20-byte x for a private blob or a full-size y for a public one, followed by
		/// a 4-byte counter and a 20-byte seed. The tail moves with that choice, hence the separate
		/// x and y offsets. For BitLen 1024: pPos 16, qPos 144, gPos 164, xyPos 292,
		/// xPgenCounterPos 312, xSeedPos 316, yPgenCounterPos 420, ySeedPos 424, privByteLen 336,
		/// pubByteLen 444.
		/// </summary>
		internal SizeAndPosBlobDSA SetSizeAndPositionPVKBlobDSA(uint BitLen)
		{
			SizeAndPosBlobDSA result;
			uint Tmp1, Tmp2;
			Tmp1 = 8;
			Tmp2 = 8;
			result = new SizeAndPosBlobDSA();
			result.pLen = BitLen >> 3;
			result.qLen = 20;
			result.gLen = BitLen >> 3;
			result.xLen = 20;
			result.yLen = BitLen >> 3;
			result.pgenCounterLen = 4;
			result.seedLen = 20;
			result.privByteLen = Tmp1 + Tmp2 + result.pLen + result.qLen + result.gLen + result.xLen + result.pgenCounterLen + result.seedLen;
			result.pubByteLen = Tmp1 + Tmp2 + result.pLen + result.qLen + result.gLen + result.yLen + result.pgenCounterLen + result.seedLen;
			result.pPos = Tmp1 + Tmp2;
			result.qPos = result.pPos + result.pLen;
			result.gPos = result.qPos + result.qLen;
			result.xyPos = result.gPos + result.gLen;
			result.xPgenCounterPos = result.xyPos + result.xLen;
			result.yPgenCounterPos = result.xyPos + result.yLen;
			result.xSeedPos = result.xPgenCounterPos + result.pgenCounterLen;
			result.ySeedPos = result.yPgenCounterPos + result.pgenCounterLen;
			return result;
		}

		#endregion
		#region DecodePVKBlob

		/// <summary>
		/// Parses a CryptoAPI key blob header and hands the data to the RSA or DSA field reader.
		/// bType 6 marks a public blob and 7 a private one, the values the two encoders write. The
		/// four bytes at offset 8, where those encoders put their magic, must equal the constant
		/// paired with the blob type. The bit length at offset 12 sizes every field, and any other
		/// header throws.
		/// </summary>
		internal void DecodePVKBlob(byte[] Data)
		{
			DataChunk Chunk = default(DataChunk);
			Chunk.Data = Data;
			uint ResultSize, BitLen;
			PUBLICKEYSTRUC PubKey = default(PUBLICKEYSTRUC);
			// Sixteen bytes cover every header field read below.
			if ((Chunk.Data != null ? Chunk.Data.Length : 0) < 16)
			{
				throw new EScError(ScConsts.SWrongDataFormat);
			}
			PubKey.bType = Chunk.Data[0];
			PubKey.bVersion = Chunk.Data[1];
			PubKey.reserved = (ushort)System.BitConverter.ToInt16(Chunk.Data, 2);
			PubKey.aiKeyAlg = (uint)System.BitConverter.ToInt32(Chunk.Data, 4);
			if (PubKey.bType != 6 && PubKey.bType != 7)
			{
				throw new EScError(ScConsts.SUnsupportedBlob);
			}
			ResultSize = System.BitConverter.ToUInt32(Chunk.Data, 8);
			BitLen = System.BitConverter.ToUInt32(Chunk.Data, 12);
			// 41984 is the RSA value EncodeRSA2PVKBlob writes, 9216 is accepted for RSA as well,
			// and 8704 is the DSA value EncodeDSA2PVKBlob writes.
			if (PubKey.aiKeyAlg == 9216 || PubKey.aiKeyAlg == 41984)
			{
				if (PubKey.bType == 6 && ResultSize == 826364754 || PubKey.bType == 7 && ResultSize == 843141970)
				{
					FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
				}
				else
				{
					throw new EScError(ScConsts.SWrongDataFormat);
				}
			}
			else if (PubKey.aiKeyAlg == 8704)
			{
				if (PubKey.bType == 6 && ResultSize == 827544388 || PubKey.bType == 7 && ResultSize == 844321604)
				{
					FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
				}
				else
				{
					throw new EScError(ScConsts.SWrongDataFormat);
				}
			}
			else
			{
				throw new EScError(ScConsts.SWrongDataFormat);
			}
			if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				DecodeRSAPVKBlob(ref Chunk, this, (int)BitLen, PubKey.bType == 7);
			}
			else
			{
				DecodeDSAPVKBlob(ref Chunk, this, (int)BitLen, PubKey.bType == 7);
			}
		}

		#endregion
		#region EncodeRSA2PVKBlob

		/// <summary>
		/// Builds a CryptoAPI RSA blob: the 8-byte header with bType, version 2 and algorithm id,
		/// then magic and bit length, then each value written by TKeyBlobWriter.SetBytes at the
		/// offsets from SetSizeAndPositionPVKBlobRSA. A public blob stops after the modulus. A
		/// private blob adds the primes, dp, dq, InverseQ and private exponent. Example: a 128-byte
		/// modulus gives BitLen 1024 and a private blob of 20 + 9·64 = 596 bytes.
		/// </summary>
		internal byte[] EncodeRSA2PVKBlob()
		{
			byte[] result, PrimeDP = null, PrimeDQ = null, TmpMagic;
			// Reading Ready never loads from storage, so a key that is not ready is rejected here.
			if (!Ready)
			{
				throw new EScError(ScConsts.SKeyNotReady);
			}
			uint BitLen;
			int Size;
			byte b;
			SizeAndPosBlobRSA SizeAndPos;
			BitLen = (uint)((FRSAData.PublicModulus != null ? FRSAData.PublicModulus.Length : 0) << 3);
			SizeAndPos = SetSizeAndPositionPVKBlobRSA(BitLen);
			if (IsPrivate)
			{
				b = 7;
				Size = 20 + 9 * ((int)BitLen >> 4);
				TmpMagic = System.Text.Encoding.ASCII.GetBytes("RSA2");
			}
			else
			{
				b = 6;
				Size = 20 + ((int)BitLen >> 3);
				TmpMagic = System.Text.Encoding.ASCII.GetBytes("RSA1");
			}
			result = new byte[Size < 0 ? 0 : Size];
			result[0] = b; /* bType */
			result[1] = 2; /* bVersion CUR_BLOB_VERSION */
			result[2] = 0; /* reserved */
			result[3] = 0;
			ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, 41984 /* aiKeyAlg = CALG_RSA_KEYX */, ref result, 4);
			System.Buffer.BlockCopy(TmpMagic, 0, result, 8, 4);
			ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, BitLen, ref result, 12);
			// The blob reserves exactly 4 bytes for the public exponent, so a longer exponent is
			// refused.
			if ((FRSAData.PublicExponent != null ? FRSAData.PublicExponent.Length : 0) > 4)
			{
				throw new EScError(ScConsts.SLargeExpLength);
			}
			TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.modulusPos, (int)SizeAndPos.modulusLen, FRSAData.PublicModulus, true);
			TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.exponentPos, (int)SizeAndPos.exponentLen, FRSAData.PublicExponent, true);
			if (IsPrivate)
			{
				Calc_DP_DQ(ref PrimeDP, ref PrimeDQ);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.prime1Pos, (int)SizeAndPos.prime1Len, FRSAData.Prime1, true);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.prime2Pos, (int)SizeAndPos.prime2Len, FRSAData.Prime2, true);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.exponent1Pos, (int)SizeAndPos.exponent1Len, PrimeDP, true);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.exponent2Pos, (int)SizeAndPos.exponent2Len, PrimeDQ, true);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.coefficientPos, (int)SizeAndPos.coefficientLen, FRSAData.InverseQ, true);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.privateExponentPos, (int)SizeAndPos.privateExponentLen, FRSAData.PrivateExponent, true);
			}
			return result;
		}

		#endregion
		#region EncodeDSA2PVKBlob

		/// <summary>
		/// DSA counterpart: p, q and g are always written. A private blob then holds x and a public
		/// blob y, each followed by a counter of 0xFFFFFFFF and a 20-byte seed of zeros, at the
		/// offsets SetSizeAndPositionPVKBlobDSA gives for that case.
		/// </summary>
		internal byte[] EncodeDSA2PVKBlob()
		{
			byte[] result, TmpZero, TmpMagic;
			if (!Ready)
			{
				throw new EScError(ScConsts.SKeyNotReady);
			}
			uint BitLen;
			int Size;
			byte b;
			SizeAndPosBlobDSA SizeAndPos;
			BitLen = (uint)((FDSAData.Prime != null ? FDSAData.Prime.Length : 0) << 3);
			SizeAndPos = SetSizeAndPositionPVKBlobDSA(BitLen);
			if (IsPrivate)
			{
				b = 7;
				Size = (int)SizeAndPos.privByteLen;
				TmpMagic = System.Text.Encoding.ASCII.GetBytes("DSS2");
			}
			else
			{
				b = 6;
				Size = (int)SizeAndPos.pubByteLen;
				TmpMagic = System.Text.Encoding.ASCII.GetBytes("DSS1");
			}
			result = new byte[Size < 0 ? 0 : Size];
			result[0] = b; /* bType */
			result[1] = 2; /* bVersion CUR_BLOB_VERSION */
			result[2] = 0; /* reserved */
			result[3] = 0;
			ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, 8704 /* aiKeyAlg = CALG_DSS_SIGN */, ref result, 4);
			System.Buffer.BlockCopy(TmpMagic, 0, result, 8, 4);
			ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, BitLen, ref result, 12);
			TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.pPos, (int)SizeAndPos.pLen, FDSAData.Prime, true);
			TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.qPos, (int)SizeAndPos.qLen, FDSAData.SubPrime, true);
			TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.gPos, (int)SizeAndPos.gLen, FDSAData.Generator, true);
			// The seed is always written as zero bytes.
			TmpZero = new byte[(int)SizeAndPos.seedLen];
			ScDECUtil.ArrayClear(ref TmpZero, 0, (int)SizeAndPos.seedLen);
			if (IsPrivate)
			{
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.xyPos, (int)SizeAndPos.xLen, FDSAData.PrivateKey, true);
				ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, 0xFFFFFFFF /* pgenCounter = 0xFFFFFFFF */, ref result, (int)SizeAndPos.xPgenCounterPos);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.xSeedPos, (int)SizeAndPos.seedLen, TmpZero, true);
			}
			else
			{
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.xyPos, (int)SizeAndPos.yLen, FDSAData.PublicKey, true);
				ArrayUtil.PutIntLE(ArrayUtil.ArrayUtilFactory.Instance, 0xFFFFFFFF /* pgenCounter = 0xFFFFFFFF */, ref result, (int)SizeAndPos.yPgenCounterPos);
				TKeyBlobWriter.SetBytes(TKeyBlobWriter.TKeyBlobWriterClass.Instance, ref result, (int)SizeAndPos.ySeedPos, (int)SizeAndPos.seedLen, TmpZero, true);
			}
			return result;
		}

		#endregion

		#region CheckAvailable

		/// <summary>
		/// Assigning true goes through SetReady. A key that is already ready is left alone; one
		/// that is not is loaded from its list's storage, or an error is thrown when it has no
		/// list. The check afterwards throws SKeyNotReady if loading still left the key unready.
		/// </summary>
		protected internal virtual void CheckAvailable()
		{
			Ready = true;
			if (!Ready)
			{
				throw new EScError(ScConsts.SKeyNotReady);
			}
		}

		#endregion

		#region RegisterClient

		/// <summary>
		/// Only users and certificates are recorded, and other objects are ignored.
		/// SaveToStorageIfPossible notifies the recorded clients on every change, and SetKeyList
		/// refuses to move a key that has a certificate among them.
		/// </summary>
		protected internal void RegisterClient(object Client)
		{
			if (Client is TScUser || Client is TScCertificate)
			{
				FList.Add(Client);
			}
		}

		#endregion
		#region UnRegisterClient

		/// <summary>
		/// Pairs with RegisterClient so a released user or certificate stops getting change
		/// notifications.
		/// </summary>
		protected internal void UnRegisterClient(object Client)
		{
			FList.Remove(Client);
		}

		#endregion
		#region LoadFromBytes

		/// <summary>
		/// Loads key data from the format SaveToBytes produces or from a CryptoAPI blob, then marks
		/// the key ready. Unlike ImportFrom and Generate, it does not call SaveToStorageIfPossible.
		/// </summary>
		protected internal void LoadFromBytes(byte[] Data, TScSavingFormat Format = TScSavingFormat.sfSecureBridge)
		{
			DataBlock Block = default(DataBlock);
			Block.Data = Data;
			// Assigning false only clears the flag. If a decoder below throws, FReady is never set
			// and the key stays unready.
			Ready = false;
			if (Format == TScSavingFormat.sfSecureBridge)
			{
				LoadFromStoredBytes(this, ref Block);
			}
			else if (Format == TScSavingFormat.sfCryptoAPI)
			{
				DecodePVKBlob(Block.Data);
			}
			else
			{
				System.Diagnostics.Debug.Assert(false);
			}
			FReady = true;
		}

		#endregion
		#region SaveToBytes

		/// <summary>
		/// Produces either a CryptoAPI blob or the library's own format. The own format is a key
		/// count byte of 1 and a boolean for IsPrivate, followed by the IETF-style private
		/// container with an empty password, which stays unencrypted, or by the IETF-style public
		/// key. LoadFromStoredBytes reads the same layout back.
		/// </summary>
		protected internal byte[] SaveToBytes(TScSavingFormat Format = TScSavingFormat.sfSecureBridge)
		{
			byte[] result;
			TSSH2DataStream Stream;
			if (!Ready)
			{
				throw new EScError(ScConsts.SKeyNotReady);
			}
			result = new byte[0];
			if (Format == TScSavingFormat.sfCryptoAPI)
			{
				if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					result = EncodeRSA2PVKBlob();
				}
				else
				{
					result = EncodeDSA2PVKBlob();
				}
			}
			else if (Format == TScSavingFormat.sfSecureBridge)
			{
				Stream = new TSSH2DataStream();
				try
				{
					{
						var _with20 = Stream;
						_with20.Write((byte)/* number of keys */ 1);
						_with20.Write(IsPrivate);
					}
					if (IsPrivate)
					{
						EncodePrivateKeyInIETFStyle(Stream, "");
					}
					else
					{
						EncodePublicKeyInIETFStyle(Stream);
					}
					result = Stream.ToByteArray();
				}
				finally
				{
					Stream.Free();
				}
			}
			else
			{
				System.Diagnostics.Debug.Assert(false);
			}
			return result;
		}

		#endregion
		#region GetType

		/// <summary>
		/// Returns the fixed type word for keys.
		/// </summary>
		[TMethodAttribute(4u)]
		protected internal static string GetType(TScKey.KeyMetaclass Self)
		{
			return "key";
		}

		#endregion

		#region SaveToStorageIfPossible

		/// <summary>
		/// Saves the key through the key list's storage only when it is ready, belongs to a list
		/// and has a name. Every registered user then gets Changed and every certificate
		/// KeyChanged, whether or not anything was saved.
		/// </summary>
		protected internal void SaveToStorageIfPossible()
		{
			object U;
			int i;
			if (Ready && KeyList != null && !string.IsNullOrEmpty(KeyName))
			{
				KeyList.Storage.Save(this);
			}
			for (i = 0; i < FList.Count; i++)
			{
				U = FList.get_Items(i);
				if (ScUtils.IsClass(U, TScUser.SecureUserClass.Prototype))
				{
					(U as TScUser).Changed();
				}
				else if (ScUtils.IsClass(U, TScCertificate.CertificateClass.CertificateClassRef))
				{
					(U as TScCertificate).KeyChanged();
				}
			}
		}

		#endregion
		#region SSHKeyData

		/// <summary>
		/// Property view of the SSH wire encoding. Reading may load the key through CheckAvailable,
		/// and writing replaces the key and saves it.
		/// </summary>
		protected internal byte[] SSHKeyData
		{
			get
			{
				return GetSSHKeyData();
			}
			set
			{
				SetSSHKeyData(value);
			}
		}

		#endregion

		#region Constructor and destruction

		/// <summary>
		/// AKeyList is stored directly rather than through SetKeyList, so the list is not notified
		/// here. New keys default to RSA and are not ready.
		/// </summary>
		public TScKey(TScKeyList AKeyList = null)
		{
			TPersistentHelper.Create(this);
			FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
			FReady = false;
			FList = new TList();
			FKeyList = AKeyList;
		}

		/// <summary>
		/// Assigning null through SetKeyList detaches the key from its list before the client list
		/// is freed. Disposed_ stops a second call from doing either again.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				KeyList = null;
				FList.Free();
				Disposed_ = true;
			}
		}

		#endregion
		#region Assign

		/// <summary>
		/// Copying from another key clears Ready, deep-copies the arrays of the source's algorithm
		/// with Clone so no buffers are shared, takes over the source's ready flag and saves. Only
		/// that algorithm's arrays are copied; the other set keeps its old contents. Any other
		/// source goes to the generic persistent helper.
		/// </summary>
		public virtual void Assign(MarshalByRefObject Source)
		{
			if (ScUtils.IsClass(Source, TScKey.KeyMetaclass.Default2))
			{
				TScKey SourceKey = Source as TScKey;
				Ready = false;
				FAlgorithm = SourceKey.FAlgorithm;
				if (FAlgorithm == TScAsymmetricAlgorithm.aaDSA)
				{
					AssignDSAData(this, SourceKey.FDSAData);
				}
				else
				{
					AssignRSAData(this, SourceKey.FRSAData);
				}
				FReady = SourceKey.FReady;
				SaveToStorageIfPossible();
			}
			else
			{
				TPersistentHelper.Assign(this, Source);
			}
		}

		#endregion
		#region ImportFrom

		/// <summary>
		/// Opens the file read-only and delegates to the stream overload. The file stream is freed
		/// even when the import throws.
		/// </summary>
		public void ImportFrom(string FileName, string Password, out string Comment)
		{
			TFileStream FileStream = new TFileStream(FileName, 0 /* fmOpenRead */);
			try
			{
				ImportFrom(FileStream, Password, out Comment);
			}
			finally
			{
				FileStream.Free();
			}
		}

		/// <summary>
		/// Convenience overload that discards the comment.
		/// </summary>
		public void ImportFrom(string FileName, string Password = "")
		{
			string Comment;
			ImportFrom(FileName, Password, out Comment);
		}

		/// <summary>
		/// Detects the key format from the first trimmed line, reads any PEM encryption or comment
		/// headers, collects and decodes the Base64 body, decrypts it if needed and passes it to
		/// that format's decoder. When the first line matches no known header, the stream from its
		/// starting position is tried as binary DER. Any decoder failure raises ErrorKey; on
		/// success the key is marked ready and saved.
		/// </summary>
		public void ImportFrom(TStream Stream, string Password, out string Comment)
		{
			StreamPositionState State = default(StreamPositionState);
			bool IsPrivateKey, Res;
			TSSH2DataReader Reader;
			int StreamPos, i;
			string Line, SaltStr;
			byte[] Data, Key, Salt = null;
			TSymmetricAlgorithm Dec;
			TScSymmetricAlgorithm Ciph;

			State.Stream = Stream;
			// Clearing Ready only resets the flag, so a throw anywhere below leaves the key
			// unready.
			Ready = false;
			Comment = "";
			IsPrivateKey = true;
			// The starting position is kept so the binary fallback can reread from the very
			// beginning.
			State.BeginStreamPosition = (int)State.Stream.Position;
			Line = Borland.Vcl.Units.SysUtils.Trim(TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream));
			// One-line public keys start with an algorithm type header and are matched by prefix.
			// PEM and IETF headers must match the whole trimmed line.
			if (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.RSA_TYPE_HEADER)?.Length ?? 0), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.RSA_TYPE_HEADER)))
			{
				FKeyFormat = TScKeyFormat.kfDefault;
				IsPrivateKey = false;
				FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
			}
			else if (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.DSA_TYPE_HEADER)?.Length ?? 0), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.DSA_TYPE_HEADER)))
			{
				FKeyFormat = TScKeyFormat.kfDefault;
				IsPrivateKey = false;
				FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_rsa_privheader)))
			{
				FKeyFormat = TScKeyFormat.kfDefault;
				FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_dsa_privheader)))
			{
				FKeyFormat = TScKeyFormat.kfDefault;
				FAlgorithm = TScAsymmetricAlgorithm.aaDSA;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8header)))
			{
				FKeyFormat = TScKeyFormat.kfPKCS8;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8encheader)))
			{
				FKeyFormat = TScKeyFormat.kfPKCS8enc;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshheader)))
			{
				FKeyFormat = TScKeyFormat.kfIETF;
			}
			else if (0 == String.CompareOrdinal(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshpubheader)))
			{
				FKeyFormat = TScKeyFormat.kfIETF;
				IsPrivateKey = false;
			}
			else
			{
				// Fallback for unarmoured data: DecodeBinaryKey rereads from BeginStreamPosition
				// and tries the traditional layout, then PKCS#8.
				if (!DecodeBinaryKey(this, ref State))
				{
					ErrorKey();
				}
				FReady = true;
				SaveToStorageIfPossible();
				return;
			}

			Key = new byte[0];
			Dec = null;
			// Only a traditional private PEM can carry encryption headers. When the next line is
			// not the PROC_TYPE line, the stream is rewound so that line is read as part of the
			// body.
			if (FKeyFormat == TScKeyFormat.kfDefault && IsPrivateKey)
			{
				StreamPos = (int)State.Stream.Position;
				Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
				if (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.PROC_TYPE)?.Length ?? 0), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.PROC_TYPE)))
				{
					Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
					if (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SALT_LINE)?.Length ?? 0), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SALT_LINE)))
					{
						// The salt is the hex text after the first comma, two characters per byte.
						// The '$' prefix makes StrToInt read hex, so "0A1B" becomes bytes 0x0A and
						// 0x1B, and an odd trailing character is dropped.
						SaltStr = Borland.Vcl.Units.StrUtils.MidStr(Line, Borland.Delphi.Units.System.Pos(",", Line) + 1, Line?.Length ?? 0);
						SaltStr = Borland.Vcl.Units.SysUtils.Trim(SaltStr);
						Salt = new byte[(SaltStr?.Length ?? 0) / 2];
						for (i = 0; i < Salt.Length; i++)
						{
							Salt[i] = (byte)Borland.Vcl.Units.SysUtils.StrToInt("$" + SaltStr[i << 1] + SaltStr[(i << 1) + 1]);
						}
						// The line after the salt line is read and discarded before the body
						// starts.
						Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
					}
					Ciph = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.KEY_CIPHER_NAME));
					// The salt also serves as the cipher IV, and the key comes from PasswordToKey
					// with one iteration and the salt after the password, the same pairing
					// EncryptPEMBody uses.
					Key = PasswordToKey(Salt, Password, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph), 1, false);
					Dec = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, Key, Salt);
				}
				else
				{
					State.Stream.Position = StreamPos;
				}
			}
			// IETF files may start with a COMMENT_LINE header, whose text after the label is
			// returned as Comment; otherwise the stream is rewound.
			if (FKeyFormat == TScKeyFormat.kfIETF)
			{
				StreamPos = (int)State.Stream.Position;
				Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
				if (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.COMMENT_LINE)?.Length ?? 0), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.COMMENT_LINE)))
				{
					Comment = Borland.Vcl.Units.SysUtils.Trim(Borland.Vcl.Units.StrUtils.MidStr(Line, (Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.COMMENT_LINE)?.Length ?? 0) + 1, Line?.Length ?? 0));
				}
				else
				{
					State.Stream.Position = StreamPos;
				}
			}
			// A default-style public key lives entirely on the first line, already held in Line,
			// so no body is read and the reader gets an empty array.
			if (FKeyFormat == TScKeyFormat.kfDefault && !IsPrivateKey)
			{
				Data = new byte[0];
			}
			else
			{
				Data = ReadPEMBody(ref State, this);
				if (Dec != null)
				{
					// Decryption happens in place before parsing, so a wrong password shows up
					// only as a decoder failure.
					Dec.CreateDecryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
				}
			}
			Reader = new TSSH2DataReader(Data);
			try
			{
				// FKeyFormat and IsPrivateKey, both set from the header, pick the decoder.
				// DecodePublicKeyInDefaultStyle parses Line rather than the reader.
				switch (FKeyFormat)
				{
					case TScKeyFormat.kfDefault:
						if (IsPrivateKey)
						{
							Res = DecodePrivateKey(Reader);
						}
						else
						{
							DecodePublicKeyInDefaultStyle(this, ref Comment, Line);
							Res = true;
						}
						break;
					case TScKeyFormat.kfPKCS8:
						Res = DecodePrivateKeyInfo(Reader);
						break;
					case TScKeyFormat.kfPKCS8enc:
						Res = DecodePrivateEncKeyInfo(Reader, Password);
						break;
					case TScKeyFormat.kfIETF:
						if (IsPrivateKey)
						{
							Res = DecodePrivateKeyInIETFStyle(Reader, Password);
						}
						else
						{
							Res = DecodePublicKeyInIETFStyle(Reader);
						}
						break;
					default:
						Res = false;
						break;
				}
				if (!Res)
				{
					ErrorKey();
				}
			}
			finally
			{
				Reader.Free();
			}
			FReady = true;
			SaveToStorageIfPossible();
		}

		/// <summary>
		/// Stream overload that discards the comment.
		/// </summary>
		public void ImportFrom(TStream Stream, string Password = "")
		{
			string Comment;
			ImportFrom(Stream, Password, out Comment);
		}

		#endregion
		#region ExportTo

		/// <summary>
		/// Creates or truncates the file, delegates to the stream overload and frees the file
		/// stream afterwards.
		/// </summary>
		public void ExportTo(string FileName, bool PublicKeyOnly, string Password, TScSymmetricAlgorithm Cipher = TScSymmetricAlgorithm.saTripleDES, TScKeyFormat KeyFormat = TScKeyFormat.kfDefault, string Comment = "")
		{
			TFileStream FileStream = new TFileStream(FileName, 65535 /* fmCreate */);
			try
			{
				ExportTo(FileStream, PublicKeyOnly, Password, Cipher, KeyFormat, Comment);
			}
			finally
			{
				FileStream.Free();
			}
		}

		/// <summary>
		/// Checks the combination of options, encodes the key for KeyFormat into a buffer, then
		/// writes it either raw for kfDER or as PEM text. The PEM text is header, optional comment,
		/// wrapped Base64 and footer. FKeyFormat is updated on the way because the encoders read
		/// it. Only the default private format with a password writes encryption headers and
		/// encrypts through EncryptPEMBody.
		/// </summary>
		public void ExportTo(TStream Stream, bool PublicKeyOnly, string Password, TScSymmetricAlgorithm Cipher = TScSymmetricAlgorithm.saTripleDES, TScKeyFormat KeyFormat = TScKeyFormat.kfDefault, string Comment = "")
		{
			PasswordStreamArgs Args = default(PasswordStreamArgs);
			TSSH2DataStream Writer;
			int StartPos, LineLength;
			string Header, Footer;
			byte[] Data;
			Args.Password = Password;
			Args.Stream = Stream;
			if (!Ready)
			{
				throw new EScError(ScConsts.SKeyNotReady);
			}
			StartPos = (int)Args.Stream.Position;
			// Public-only export allows no password and only the default one-line or the IETF
			// format. The default format is written at once and returns.
			if (PublicKeyOnly)
			{
				if (!string.IsNullOrEmpty(Args.Password))
				{
					throw new EScError(ScConsts.SNotCompatibleParams);
				}
				if (KeyFormat == TScKeyFormat.kfDefault)
				{
					PublicKeyToStreamInDefaultStyle(Args.Stream, Comment);
					return;
				}
				if (KeyFormat != TScKeyFormat.kfIETF)
				{
					throw new EScError(ScConsts.SNotCompatibleParams);
				}
			}
			else if (!IsPrivate)
			{
				throw new EScError(ScConsts.SKeyNotPrivate);
			}
			// Only saTripleDES passes this check.
			if (Cipher != TScSymmetricAlgorithm.saTripleDES)
			{
				throw new EScError(ScConsts.SCipherNotSupported);
			}
			// DER and plain PKCS#8 have no place for a password, so one is rejected with them.
			// Comments are allowed only in the IETF format.
			if (!string.IsNullOrEmpty(Args.Password))
			{
				if (KeyFormat == TScKeyFormat.kfDER || KeyFormat == TScKeyFormat.kfPKCS8)
				{
					throw new EScError(ScConsts.SNotCompatibleParams);
				}
			}
			if (!string.IsNullOrEmpty(Comment) && KeyFormat != TScKeyFormat.kfIETF)
			{
				throw new EScError(ScConsts.SNotCompatibleParams);
			}
			// kfDER shares the PKCS#8 encoder; only the final write differs.
			if (KeyFormat != TScKeyFormat.kfDER)
			{
				FKeyFormat = KeyFormat;
			}
			else
			{
				FKeyFormat = TScKeyFormat.kfPKCS8;
			}
			Writer = new TSSH2DataStream();
			try
			{
				switch (FKeyFormat)
				{
					case TScKeyFormat.kfDefault:
						if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
						{
							Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_rsa_privheader);
							Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_rsa_privfooter);
						}
						else
						{
							Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_dsa_privheader);
							Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pem_dsa_privfooter);
						}
						EncodePrivateKey(Writer);
						break;
					case TScKeyFormat.kfPKCS8:
						Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8header);
						Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8footer);
						EncodePrivateKeyInfo(Writer);
						break;
					case TScKeyFormat.kfPKCS8enc:
						Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8encheader);
						Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.pemp8encfooter);
						EncodePrivateEncKeyInfo(Writer, Args.Password);
						break;
					case TScKeyFormat.kfIETF:
						if (PublicKeyOnly)
						{
							Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshpubheader);
							Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshpubfooter);
						}
						else
						{
							Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshheader);
							Footer = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.secshfooter);
						}
						if (PublicKeyOnly)
						{
							EncodePublicKeyInIETFStyle(Writer);
						}
						else
						{
							EncodePrivateKeyInIETFStyle(Writer, Args.Password);
						}
						break;
					default:
						throw new EScError(ScConsts.SWrongKeyFormat);
				}
				// Encrypted traditional PEM writes its header and encryption lines at once. That
				// moves the stream past StartPos, so the header is not written again below.
				if (FKeyFormat == TScKeyFormat.kfDefault && !string.IsNullOrEmpty(Args.Password))
				{
					TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, Header);
					Data = EncryptPEMBody(this, ref Args, Writer);
				}
				else
				{
					Data = Writer.ToByteArray();
				}
			}
			finally
			{
				Writer.Free();
			}
			if (KeyFormat == TScKeyFormat.kfDER)
			{
				Args.Stream.WriteBuffer(Data, Data != null ? Data.Length : 0);
			}
			else
			{
				// A position still at StartPos means nothing has been written yet, so the header
				// goes first.
				if (Args.Stream.Position == StartPos)
				{
					TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, Header);
				}
				// IETF private files use 70-character lines; all other PEM output uses 64.
				if (FKeyFormat == TScKeyFormat.kfIETF && !PublicKeyOnly)
				{
					LineLength = 70;
				}
				else
				{
					LineLength = 64;
				}
				if (!string.IsNullOrEmpty(Comment))
				{
					ScBridge.WriteBlockInPEMStyle(Args.Stream, "Comment: " + Comment, LineLength, true);
				}
				ScBridge.WriteBlockInPEMStyle(Args.Stream, System.Text.Encoding.ASCII.GetString(TBase64.Encode(TBase64.Base64Factory.Mime, Data)), LineLength, false);
				TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, Footer);
			}
		}

		#endregion
		#region Generate

		/// <summary>
		/// Accepts only positive bit counts divisible by 128: 1024 passes as 8·128, while 1000 is
		/// rejected. The key is unready during generation, then marked ready and saved.
		/// </summary>
		public void Generate(TScAsymmetricAlgorithm Algorithm, int BitCount, TScRandom Random = null)
		{
			if (BitCount <= 0 || BitCount % 128 != 0)
			{
				throw new EScError(ScConsts.SBitsCountMultiple);
			}
			Ready = false;
			if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				GenerateRSA(BitCount, Random);
			}
			else
			{
				GenerateDSA(BitCount, Random);
			}
			FReady = true;
			SaveToStorageIfPossible();
		}

		#endregion
		#region GetFingerprint

		/// <summary>
		/// Hashes an SSH wire encoding of the public key with the chosen algorithm: the type header
		/// string, then e and n, or p, q, g and y. A copy of the digest is returned, and the stream
		/// and hash objects are freed in finally.
		/// </summary>
		public void GetFingerprint(TScHashAlgorithm HashAlg, out byte[] Fingerprint)
		{
			TSSH2DataStream Stream;
			THashAlgorithm Hash = null;
			CheckAvailable();
			Stream = new TSSH2DataStream();
			try
			{
				if (FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					Stream.WriteAsString(System.Text.Encoding.ASCII.GetBytes(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.RSA_TYPE_HEADER)));
					Stream.WriteAsBigInteger(FRSAData.PublicExponent);
					Stream.WriteAsBigInteger(FRSAData.PublicModulus);
				}
				else
				{
					Stream.WriteAsString(System.Text.Encoding.ASCII.GetBytes(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.DSA_TYPE_HEADER)));
					Stream.WriteAsBigInteger(FDSAData.Prime);
					Stream.WriteAsBigInteger(FDSAData.SubPrime);
					Stream.WriteAsBigInteger(FDSAData.Generator);
					Stream.WriteAsBigInteger(FDSAData.PublicKey);
				}
				Hash = CipherFactory.CreateHash(CipherFactory.CipherFactoryActivator.Instance, HashAlg);
				// ComputeHash fills Hash.Hash, which is copied so the result outlives Hash.Free.
				Hash.ComputeHash(Stream.ToByteArray());
				Fingerprint = new byte[Hash.Hash != null ? Hash.Hash.Length : 0];
				System.Buffer.BlockCopy(Hash.Hash, 0, Fingerprint, 0, Hash.Hash != null ? Hash.Hash.Length : 0);
			}
			finally
			{
				Stream.Free();
				Hash.Free();
			}
		}

		/// <summary>
		/// Formats the digest as hex with ':' between bytes.
		/// </summary>
		public void GetFingerprint(TScHashAlgorithm HashAlg, out string Fingerprint)
		{
			byte[] Data;
			GetFingerprint(HashAlg, out Data);
			Fingerprint = ScUtils.BytesToHexStr(Data, ":");
		}

		#endregion
		#region Equals

		/// <summary>
		/// Keys are equal when their algorithms and public values match. Private values are
		/// compared too only when both keys are private, so a public key equals the private key it
		/// came from. Both keys go through CheckAvailable, which can load them from storage.
		/// </summary>
		public bool Equals(TScKey Key)
		{
			bool result, BothPrivate;
			CheckAvailable();
			Key.CheckAvailable();
			BothPrivate = IsPrivate && Key.IsPrivate;
			result = Algorithm == Key.Algorithm;
			if (result)
			{
				if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					result = CompareRSAData(FRSAData, Key.FRSAData, !BothPrivate);
				}
				else
				{
					result = CompareDSAData(FDSAData, Key.FDSAData, !BothPrivate);
				}
			}
			return result;
		}

		#endregion
		#region Sign and verify

		/// <summary>
		/// Hashes Data with SHA-1 and signs the 20-byte digest: RSA through a padded block and a
		/// blinded private operation, DSA as a fixed-length r||s pair. Public-only keys throw.
		/// </summary>
		public byte[] Sign(byte[] Data)
		{
			HashResult State = default(HashResult);
			TSHA1CryptoServiceProvider SHA1;
			CheckAvailable();
			if (!IsPrivate)
			{
				throw new EScError(ScConsts.SCannotSignData);
			}
			SHA1 = new TSHA1CryptoServiceProvider();
			try
			{
				// The provider is freed right after hashing; only the digest is kept in State.
				State.Hash = SHA1.ComputeHash(Data);
			}
			finally
			{
				SHA1.Free();
			}
			if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				return SignRSA(ref State, this);
			}
			else
			{
				return SignDSA(ref State, this);
			}
		}

		/// <summary>
		/// Result starts as true and the algorithm-specific check sets it to false on a mismatch.
		/// The signature is checked against the SHA-1 digest of Data, so public-only keys can
		/// verify.
		/// </summary>
		public bool VerifySign(byte[] Data, byte[] Sign)
		{
			SignatureVerification State = default(SignatureVerification);
			TSHA1CryptoServiceProvider SHA1;
			State.Sign = Sign;
			CheckAvailable();
			State.Result = true;
			SHA1 = new TSHA1CryptoServiceProvider();
			try
			{
				State.Hash = SHA1.ComputeHash(Data);
			}
			finally
			{
				SHA1.Free();
			}
			if (Algorithm == TScAsymmetricAlgorithm.aaRSA)
			{
				VerifyRSA(ref State, this);
			}
			else
			{
				VerifyDSA(ref State, this);
			}
			return State.Result;
		}

		#endregion
		#region Encrypt and decrypt

		/// <summary>
		/// Encryption is delegated to ScBridge.BaseStorage with the key in CryptoAPI blob form, and
		/// the blob is rebuilt on every call.
		/// </summary>
		public byte[] Encrypt(byte[] buf)
		{
			CheckAvailable();
			return ScBridge.BaseStorage.Encrypt(SaveToBytes(TScSavingFormat.sfCryptoAPI), buf);
		}

		/// <summary>
		/// Decryption needs the private blob, so public-only keys are rejected first.
		/// </summary>
		public byte[] Decrypt(byte[] buf)
		{
			CheckAvailable();
			if (!IsPrivate)
			{
				throw new EScError(ScConsts.SCannotDecryptData);
			}
			return ScBridge.BaseStorage.Decrypt(SaveToBytes(TScSavingFormat.sfCryptoAPI), buf);
		}

		#endregion

		#region Private helpers

		/// <summary>
		/// Null source arrays become empty arrays, so the copy never holds nulls; AssignRSAData
		/// below does the same for RSA.
		/// </summary>
		private static void AssignDSAData(TScKey Self, TScDSAData Value)
		{
			Self.FDSAData.Generator = Value.Generator != null ? (byte[])Value.Generator.Clone() : new byte[0];
			Self.FDSAData.Prime = Value.Prime != null ? (byte[])Value.Prime.Clone() : new byte[0];
			Self.FDSAData.SubPrime = Value.SubPrime != null ? (byte[])Value.SubPrime.Clone() : new byte[0];
			Self.FDSAData.PublicKey = Value.PublicKey != null ? (byte[])Value.PublicKey.Clone() : new byte[0];
			Self.FDSAData.PrivateKey = Value.PrivateKey != null ? (byte[])Value.PrivateKey.Clone() : new byte[0];
		}

		private static void AssignRSAData(TScKey Self, TScRSAData Value)
		{
			Self.FRSAData.PublicExponent = Value.PublicExponent != null ? (byte[])Value.PublicExponent.Clone() : new byte[0];
			Self.FRSAData.PublicModulus = Value.PublicModulus != null ? (byte[])Value.PublicModulus.Clone() : new byte[0];
			Self.FRSAData.PrivateExponent = Value.PrivateExponent != null ? (byte[])Value.PrivateExponent.Clone() : new byte[0];
			Self.FRSAData.InverseQ = Value.InverseQ != null ? (byte[])Value.InverseQ.Clone() : new byte[0];
			Self.FRSAData.Prime1 = Value.Prime1 != null ? (byte[])Value.Prime1.Clone() : new byte[0];
			Self.FRSAData.Prime2 = Value.Prime2 != null ? (byte[])Value.Prime2.Clone() : new byte[0];
		}

		/// <summary>
		/// Treats the stream's bytes as raw DER. It first tries a traditional private key in the
		/// default layout, then rewinds the reader and tries PKCS#8. FKeyFormat is left at
		/// whichever format was tried last.
		/// </summary>
		private static bool DecodeBinaryKey(TScKey Self, ref StreamPositionState State)
		{
			byte[] Data;
			TSSH2DataReader Reader;
			bool result;
			State.Stream.Position = State.BeginStreamPosition;
			int Size = (int)State.Stream.Size;
			Data = new byte[Size < 0 ? 0 : Size];
			State.Stream.Read(ref Data, (int)State.Stream.Size);
			Reader = new TSSH2DataReader(Data);
			try
			{
				Self.FKeyFormat = TScKeyFormat.kfDefault;
				result = Self.DecodePrivateKey(Reader);
				if (!result)
				{
					Reader.Reset();
					Self.FKeyFormat = TScKeyFormat.kfPKCS8;
					result = Self.DecodePrivateKeyInfo(Reader);
				}
			}
			finally
			{
				Reader.Free();
			}
			return result;
		}

		/// <summary>
		/// Splits a header, Base64, optional-comment line at its first two spaces, using 1-based
		/// positions. For "type AAAA my key", FirstSpace is 5 and SecondSpace 10, so Comment
		/// becomes "my key" and the Base64 part is MidStr(Key, 6, 4) = "AAAA". Without a second
		/// space, SecondSpace is set one past the end, so the Base64 runs to the end of the line
		/// and Comment is empty.
		/// </summary>
		private static void DecodePublicKeyInDefaultStyle(TScKey Self, ref string Comment, string Key)
		{
			TSSH2DataReader Reader;
			int FirstSpace, SecondSpace;
			string Header;
			byte[] Data;
			FirstSpace = Borland.Delphi.Units.System.Pos(" ", Key);
			SecondSpace = Borland.Vcl.Units.StrUtils.PosEx(" ", Key, FirstSpace + 1);
			if (SecondSpace == 0)
			{
				Comment = "";
				SecondSpace = (Key?.Length ?? 0) + 1;
			}
			else
			{
				Comment = Borland.Vcl.Units.StrUtils.MidStr(Key, SecondSpace + 1, Key?.Length ?? 0);
			}
			Key = Borland.Vcl.Units.StrUtils.MidStr(Key, FirstSpace + 1, SecondSpace - FirstSpace - 1);
			Data = TBase64.Decode(TBase64.Base64Factory.Mime, System.Text.Encoding.ASCII.GetBytes(Key));
			Reader = new TSSH2DataReader(Data);
			try
			{
				if (Self.FAlgorithm == TScAsymmetricAlgorithm.aaDSA)
				{
					Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.DSA_TYPE_HEADER);
				}
				else
				{
					Header = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.RSA_TYPE_HEADER);
				}
				// The type string inside the Base64 blob must agree with the header on the line;
				// otherwise SWrongKeyFormat is thrown.
				if (0 != String.CompareOrdinal(System.Text.Encoding.ASCII.GetString(Reader.ReadString()), Header))
				{
					throw new EScError(ScConsts.SWrongKeyFormat);
				}
				if (Self.FAlgorithm == TScAsymmetricAlgorithm.aaRSA)
				{
					Self.FRSAData.PublicExponent = Reader.ReadAsBigInteger();
					Self.FRSAData.PublicModulus = Reader.ReadAsBigInteger();
					Self.FRSAData.PrivateExponent = new byte[0];
					Self.FRSAData.InverseQ = new byte[0];
					Self.FRSAData.Prime1 = new byte[0];
					Self.FRSAData.Prime2 = new byte[0];
				}
				else
				{
					Self.FDSAData.Prime = Reader.ReadAsBigInteger();
					Self.FDSAData.SubPrime = Reader.ReadAsBigInteger();
					Self.FDSAData.Generator = Reader.ReadAsBigInteger();
					Self.FDSAData.PublicKey = Reader.ReadAsBigInteger();
					Self.FDSAData.PrivateKey = new byte[0];
				}
			}
			finally
			{
				Reader.Free();
			}
		}

		/// <summary>
		/// Collects the Base64 lines between the current position and the end marker, "---- END"
		/// for IETF files and "-----END" otherwise, and decodes them as one block.
		/// </summary>
		private static byte[] ReadPEMBody(ref StreamPositionState State, TScKey Self)
		{
			string Line, EndMark;
			System.Text.StringBuilder Body;
			if (Self.FKeyFormat == TScKeyFormat.kfIETF)
			{
				EndMark = "---- END";
			}
			else
			{
				EndMark = "-----END";
			}
			Body = new System.Text.StringBuilder();
			Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
			// Lines containing ':' are headers and are skipped, together with any lines that
			// follow while the header ends in a backslash. All other lines are joined without
			// separators.
			while (0 != String.CompareOrdinal(Borland.Vcl.Units.StrUtils.LeftStr(Line, EndMark.Length), EndMark))
			{
				if (Borland.Delphi.Units.System.Pos(":", Line) == 0)
				{
					Body.Append(Line);
				}
				else
				{
					while (0 == String.CompareOrdinal(Borland.Vcl.Units.StrUtils.RightStr(Borland.Vcl.Units.SysUtils.Trim(Line), 1), "\\"))
					{
						Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
					}
				}
				Line = TStreamUtils.ReadLine(TStreamUtils.StreamUtilsFactory.PemIndent, State.Stream);
				// An empty line before the end marker, including the end of the stream, raises
				// ErrorKey.
				if (string.IsNullOrEmpty(Line))
				{
					Self.ErrorKey();
				}
			}
			return TBase64.Decode(TBase64.Base64Factory.Mime, System.Text.Encoding.ASCII.GetBytes(Body.ToString()));
		}

		/// <summary>
		/// Rebuilds y = g^x mod p from the stored DSA prime, generator and private value.
		/// </summary>
		private static void CalcDSAPublicKey(TScKey Self)
		{
			RBigInteger P = default(RBigInteger), G = default(RBigInteger), X = default(RBigInteger), Y;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, Self.FDSAData.Prime);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref G, Self.FDSAData.Generator);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref X, Self.FDSAData.PrivateKey);
			Y = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, X, P);
			Y.CloneData();
			Self.FDSAData.PublicKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Y);
		}

		/// <summary>
		/// Reads a DER INTEGER header and leaves Size as the value length after its leading zero
		/// bytes. 129 and 130 announce one- and two-byte lengths, as in WriteKeyParam. Example: 02
		/// 81 81 00 C3 gives Size 129, then one 0x00 is consumed, leaving 128. An OCTET STRING tag
		/// consumes its length byte and returns true with Size 0; any other tag returns false.
		/// </summary>
		private static bool ReadIntegerHeader(TSSH2DataReader Reader, ref int Size)
		{
			byte Tag;
			bool result = true;
			Tag = Reader.ReadByte();
			if (Tag != 2 /* TAG_INTEGER */)
			{
				if (Tag == 4 /* TAG_OCTETSTR */)
				{
					Reader.ReadByte();
				}
				else
				{
					result = false;
				}
				Size = 0;
			}
			else
			{
				Tag = Reader.ReadByte();
				if (Tag == 129)
				{
					Size = Reader.ReadByte();
				}
				else if (Tag == 130)
				{
					Size = Reader.ReadInt16();
				}
				else
				{
					Size = Tag;
				}
				// Every zero byte at the front is consumed, not only a single sign byte.
				while (Reader.PeekByte() == 0)
				{
					Reader.ReadByte();
					Size = Size - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the length after Head, in short form or the 129/130 long forms, or 0 when the
		/// tag differs. An empty element therefore looks the same as a wrong tag, and callers treat
		/// 0 as failure.
		/// </summary>
		private static int ReadTagLength(ref Ssh2ReaderState State, int Head)
		{
			byte Tag = State.Reader.ReadByte();
			int result;
			if (Tag != Head)
			{
				result = 0;
			}
			else
			{
				Tag = State.Reader.ReadByte();
				if (Tag == 129)
				{
					result = State.Reader.ReadByte();
				}
				else if (Tag == 130)
				{
					result = State.Reader.ReadInt16();
				}
				else
				{
					result = Tag;
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the PROC_TYPE line, the SALT_LINE prefix without a line break, the random salt as
		/// hex ending the line, and an empty line. It then pads and encrypts the DER body. The salt
		/// doubles as IV and as PasswordToKey salt, the pairing ImportFrom uses to decrypt, and the
		/// ciphertext is returned for Base64 encoding.
		/// </summary>
		private static byte[] EncryptPEMBody(TScKey Self, ref PasswordStreamArgs Args, TSSH2DataStream Writer)
		{
			TScSymmetricAlgorithm Ciph;
			TSymmetricAlgorithm Enc;
			byte[] Data, Key, Salt;
			TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.PROC_TYPE));
			Args.Stream.WriteBuffer(System.Text.Encoding.ASCII.GetBytes(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SALT_LINE)), Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.SALT_LINE)?.Length ?? 0);
			Ciph = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Instance, Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), ScConsts.KEY_CIPHER_NAME));
			Self.WriteEndPaddingBlock(Writer, Ciph);
			Data = Writer.ToByteArray();
			Salt = new byte[CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Ciph)];
			ScBridge.Random.Random(ref Salt, 0, Salt != null ? Salt.Length : 0);
			TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, ScUtils.BytesToHexStr(Salt, ""));
			TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Args.Stream, "");
			Key = Self.PasswordToKey(Salt, Args.Password, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Ciph), 1, false);
			Enc = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.sshUnknown, Ciph, Key, Salt);
			Enc.CreateEncryptor().TransformBlock(Data, 0, Data != null ? Data.Length : 0, ref Data, 0);
			return Data;
		}

		/// <summary>
		/// Builds a padded block holding SHA1_ASN_ID and the hash, then signs it through
		/// RSAPrivateTransform. BlockLen is (bits - 1) &gt;&gt; 3, which keeps the block below the
		/// modulus. For a 1024-bit modulus BlockLen is 127. Byte 0 is 1, bytes 1-90 are 0xFF, byte
		/// 91 is 0, bytes 92-106 hold the 15-byte identifier, and bytes 107-126 hold the hash.
		/// </summary>
		private static byte[] SignRSA(ref HashResult State, TScKey Self)
		{
			int i, BlockLen, HashLen, IdLen;
			byte[] Block;
			RBigInteger Modulus = default(RBigInteger);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Modulus, Self.FRSAData.PublicModulus);
			BlockLen = (TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Modulus) - 1) >> 3;
			HashLen = State.Hash != null ? State.Hash.Length : 0;
			IdLen = 15;
			Block = new byte[BlockLen < 0 ? 0 : BlockLen];
			Block[0] = 1;
			for (i = 1; i <= BlockLen - HashLen - IdLen - 2; i++)
			{
				Block[i] = 255;
			}
			Block[BlockLen - HashLen - IdLen - 1] = 0;
			System.Buffer.BlockCopy(ScBridge.SHA1_ASN_ID, 0, Block, BlockLen - HashLen - IdLen, IdLen);
			System.Buffer.BlockCopy(State.Hash, 0, Block, BlockLen - HashLen, HashLen);
			return RSAPrivateTransform(Self, Block);
		}

		/// <summary>
		/// Computes Data^d mod n with blinding. A random r with 1 &lt; r &lt; n and gcd(r, n) = 1
		/// is drawn, the message is multiplied by r^e, raised to d, then multiplied by r^-1. Since
		/// (m·r^e)^d = m^d·r^(ed) = m^d·r mod n, unblinding leaves m^d, while the value raised to d
		/// is randomised.
		/// </summary>
		private static byte[] RSAPrivateTransform(TScKey Self, byte[] Data)
		{
			RBigInteger R = default(RBigInteger), E = default(RBigInteger), N = default(RBigInteger), D = default(RBigInteger);
			RBigInteger M = default(RBigInteger), One = default(RBigInteger), S, Blind, Unblind, G;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref E, Self.FRSAData.PublicExponent);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref N, Self.FRSAData.PublicModulus);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref D, Self.FRSAData.PrivateExponent);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref One, 1UL);
			do
			{
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref R);
				// R takes N's bit length and is reduced mod N. It is drawn again while it is 0 or
				// 1 or shares a factor with N, because only then does R have an inverse mod N.
				TBigInteger.GenRandomBits(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref R, TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, N), ScBridge.Random);
				R = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, N);
				R.CloneData();
				G = TBigInteger.gcd(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, N);
				G.CloneData();
			}
			while (!TBigInteger.Greater(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, One) || TBigInteger.NotEqual(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, One));
			Blind = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, E, N);
			Blind.CloneData();
			Unblind = TBigInteger.ModInverse(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, N);
			Unblind.CloneData();
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref M, Data);
			S = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, M, Blind);
			S.CloneData();
			S = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, N);
			S.CloneData();
			S = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, D, N);
			S.CloneData();
			S = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, Unblind);
			S.CloneData();
			S = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, N);
			S.CloneData();
			return TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, S);
		}

		/// <summary>
		/// DSA signing: a random k with 1 &lt; k &lt; q, r = (g^k mod p) mod q and s = k^-1·(H +
		/// x·r) mod q. r and s are right-aligned into two halves of HashLen bytes each, 40 bytes in
		/// all for SHA-1. A 19-byte r lands at offset 1 with a zero at offset 0.
		/// </summary>
		private static byte[] SignDSA(ref HashResult State, TScKey Self)
		{
			byte[] result, RBytes, SBytes;
			int HashLen;
			RBigInteger G = default(RBigInteger), P = default(RBigInteger), Q = default(RBigInteger), X = default(RBigInteger);
			RBigInteger H = default(RBigInteger), K = default(RBigInteger), One = default(RBigInteger), R, S, Sum;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref G, Self.FDSAData.Generator);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, Self.FDSAData.Prime);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Q, Self.FDSAData.SubPrime);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref X, Self.FDSAData.PrivateKey);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref One, 1UL);
			do
			{
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref K);
				TBigInteger.GenRandomBits(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref K, TBigInteger.BitCount(TBigInteger.BigIntegerFactory.ReadOnlyMode, Q), ScBridge.Random);
			}
			while (!TBigInteger.Greater(TBigInteger.BigIntegerFactory.ReadOnlyMode, K, One) || !TBigInteger.Less(TBigInteger.BigIntegerFactory.ReadOnlyMode, K, Q));
			R = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, K, P);
			R.CloneData();
			R = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, Q);
			R.CloneData();
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref H, State.Hash);
			Sum = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, X, R);
			Sum.CloneData();
			Sum = TBigInteger.Add(TBigInteger.BigIntegerFactory.ReadOnlyMode, H, Sum);
			Sum.CloneData();
			S = TBigInteger.ModInverse(TBigInteger.BigIntegerFactory.ReadOnlyMode, K, Q);
			S.CloneData();
			S = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, Sum);
			S.CloneData();
			S = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, Q);
			S.CloneData();
			RBytes = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, R);
			SBytes = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, S);
			HashLen = State.Hash != null ? State.Hash.Length : 0;
			result = new byte[HashLen << 1];
			System.Buffer.BlockCopy(RBytes, 0, result, HashLen - (RBytes != null ? RBytes.Length : 0), RBytes != null ? RBytes.Length : 0);
			System.Buffer.BlockCopy(SBytes, 0, result, (HashLen << 1) - (SBytes != null ? SBytes.Length : 0), SBytes != null ? SBytes.Length : 0);
			return result;
		}

		/// <summary>
		/// Raises the signature to e mod n and passes the result through StripPKCS1Pad. The
		/// returned bytes must equal the 15-byte SHA1_ASN_ID followed by the hash, 35 bytes for
		/// SHA-1. Any exception from StripPKCS1Pad counts as a failed check.
		/// </summary>
		private static void VerifyRSA(ref SignatureVerification State, TScKey Self)
		{
			RBigInteger E = default(RBigInteger), N = default(RBigInteger), S = default(RBigInteger), M;
			byte[] Decoded, Expected;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref E, Self.FRSAData.PublicExponent);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref N, Self.FRSAData.PublicModulus);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref S, State.Sign);
			M = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, E, N);
			M.CloneData();
			try
			{
				Decoded = DefaultHelper.StripPKCS1Pad(DefaultHelper.DefaultHelperFactory.Instance, M, 1);
			}
			catch (Exception)
			{
				State.Result = false;
				return;
			}
			if ((Decoded != null ? Decoded.Length : 0) != 15 + (State.Hash != null ? State.Hash.Length : 0))
			{
				State.Result = false;
			}
			else
			{
				Expected = new byte[Decoded.Length];
				System.Buffer.BlockCopy(ScBridge.SHA1_ASN_ID, 0, Expected, 0, 15);
				System.Buffer.BlockCopy(State.Hash, 0, Expected, 15, State.Hash != null ? State.Hash.Length : 0);
				if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Expected, Decoded) != 0)
				{
					State.Result = false;
				}
			}
		}

		/// <summary>
		/// Splits the signature into equal r and s halves, ignoring a final odd byte. It then
		/// computes w = s^-1 mod q, u1 = H·w mod q, u2 = r·w mod q and v = (g^u1·y^u2 mod p) mod q.
		/// The signature holds only when v equals r.
		/// </summary>
		private static void VerifyDSA(ref SignatureVerification State, TScKey Self)
		{
			RBigInteger G = default(RBigInteger), P = default(RBigInteger), Q = default(RBigInteger), Y = default(RBigInteger);
			RBigInteger R = default(RBigInteger), S = default(RBigInteger), U1 = default(RBigInteger), W, U2, V;
			byte[] RBytes, SBytes;
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref G, Self.FDSAData.Generator);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, Self.FDSAData.Prime);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Q, Self.FDSAData.SubPrime);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref Y, Self.FDSAData.PublicKey);
			RBytes = new byte[(State.Sign != null ? State.Sign.Length : 0) / 2];
			SBytes = new byte[(State.Sign != null ? State.Sign.Length : 0) / 2];
			System.Buffer.BlockCopy(State.Sign, 0, RBytes, 0, RBytes.Length);
			System.Buffer.BlockCopy(State.Sign, RBytes.Length, SBytes, 0, SBytes.Length);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref R, RBytes);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref S, SBytes);
			W = TBigInteger.ModInverse(TBigInteger.BigIntegerFactory.ReadOnlyMode, S, Q);
			W.CloneData();
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref U1, State.Hash);
			U1 = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, U1, W);
			U1.CloneData();
			U1 = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, U1, Q);
			U1.CloneData();
			U2 = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, R, W);
			U2.CloneData();
			U2 = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, U2, Q);
			U2.CloneData();
			U1 = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, U1, P);
			U1.CloneData();
			U2 = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, Y, U2, P);
			U2.CloneData();
			V = TBigInteger.Mul(TBigInteger.BigIntegerFactory.ReadOnlyMode, U1, U2);
			V.CloneData();
			V = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, P);
			V.CloneData();
			V = TBigInteger.Mod_bi(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, Q);
			V.CloneData();
			if (TBigInteger.NotEqual(TBigInteger.BigIntegerFactory.ReadOnlyMode, V, R))
			{
				State.Result = false;
			}
		}

		/// <summary>
		/// Reads SaveToBytes' own format. The first byte must be 1, and a boolean then selects the
		/// unencrypted IETF private decoder with an empty password or the IETF public decoder. A
		/// false result from either raises ErrorKey.
		/// </summary>
		private static void LoadFromStoredBytes(TScKey Self, ref DataBlock Block)
		{
			TSSH2DataReader Reader = new TSSH2DataReader(Block.Data);
			try
			{
				bool Res;
				if (Reader.ReadByte() != 1)
				{
					throw new EScError(ScConsts.SWrongDataFormat);
				}
				if (Reader.ReadBool())
				{
					Res = Self.DecodePrivateKeyInIETFStyle(Reader, "");
				}
				else
				{
					Res = Self.DecodePublicKeyInIETFStyle(Reader);
				}
				if (!Res)
				{
					Self.ErrorKey();
				}
			}
			finally
			{
				Reader.Free();
			}
		}

		/// <summary>
		/// Reads RSA fields at the offsets SetSizeAndPositionPVKBlobRSA computes for BitLen. dp and
		/// dq, at exponent1Pos and exponent2Pos, are not read, since Calc_DP_DQ recomputes them. A
		/// public blob leaves every private field as an empty array.
		/// </summary>
		private static void DecodeRSAPVKBlob(ref DataChunk Chunk, TScKey Self, int BitLen, bool IsPrivate)
		{
			SizeAndPosBlobRSA SizeAndPos = Self.SetSizeAndPositionPVKBlobRSA((uint)BitLen);
			Self.FRSAData.PublicModulus = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.modulusPos, (int)SizeAndPos.modulusLen);
			Self.FRSAData.PublicExponent = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.exponentPos, (int)SizeAndPos.exponentLen);
			if (IsPrivate)
			{
				Self.FRSAData.Prime1 = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.prime1Pos, (int)SizeAndPos.prime1Len);
				Self.FRSAData.Prime2 = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.prime2Pos, (int)SizeAndPos.prime2Len);
				Self.FRSAData.InverseQ = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.coefficientPos, (int)SizeAndPos.coefficientLen);
				Self.FRSAData.PrivateExponent = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.privateExponentPos, (int)SizeAndPos.privateExponentLen);
			}
			else
			{
				Self.FRSAData.Prime1 = new byte[0];
				Self.FRSAData.Prime2 = new byte[0];
				Self.FRSAData.InverseQ = new byte[0];
				Self.FRSAData.PrivateExponent = new byte[0];
			}
		}

		/// <summary>
		/// Reads p, q and g, then at xyPos either the 20-byte x of a private blob or the full-size
		/// y of a public blob. For a private blob y = g^x mod p is recomputed, because it is not
		/// read from the blob. The counter and seed are not read.
		/// </summary>
		private static void DecodeDSAPVKBlob(ref DataChunk Chunk, TScKey Self, int BitLen, bool IsPrivate)
		{
			SizeAndPosBlobDSA SizeAndPos;
			RBigInteger P = default(RBigInteger), G = default(RBigInteger), X = default(RBigInteger), Y;
			SizeAndPos = Self.SetSizeAndPositionPVKBlobDSA((uint)BitLen);
			Self.FDSAData.Prime = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.pPos, (int)SizeAndPos.pLen);
			Self.FDSAData.SubPrime = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.qPos, (int)SizeAndPos.qLen);
			Self.FDSAData.Generator = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.gPos, (int)SizeAndPos.gLen);
			if (IsPrivate)
			{
				Self.FDSAData.PrivateKey = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.xyPos, (int)SizeAndPos.xLen);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref G, Self.FDSAData.Generator);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref X, Self.FDSAData.PrivateKey);
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref P, Self.FDSAData.Prime);
				Y = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, G, X, P);
				Y.CloneData();
				Self.FDSAData.PublicKey = TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Y);
			}
			else
			{
				Self.FDSAData.PublicKey = TBigInteger.GetBigIntegerLE(TBigInteger.BigIntegerFactory.ReadOnlyMode, Chunk.Data, (int)SizeAndPos.xyPos, (int)SizeAndPos.yLen);
				Self.FDSAData.PrivateKey = new byte[0];
			}
		}

		#endregion

		#endregion

		#endregion
		#region Declaration

		#region Ready

		/// <summary>
		///  Returns true if the key has been correctly initialized.
		/// </summary>
		[Browsable(false)]
		public bool Ready
		{
			// Plain read of the flag; unlike CheckAvailable it never triggers a load.
			get
			{
				return FReady;
			}
			// Setting true may load the key from its list's storage or throw; see SetReady.
			set
			{
				SetReady(value);
			}
		}

		#endregion
		#region Algorithm

		/// <summary>
		///  Identifies the asymmetric algorithm its used. You cannot change this value.
		/// </summary>
		[Browsable(false)]
		public TScAsymmetricAlgorithm Algorithm
		{
			// There is no setter; FAlgorithm changes as a side effect of decoding, generating or
			// assigning.
			get
			{
				return FAlgorithm;
			}
		}

		#endregion
		#region BitCount

		/// <summary>
		///  Returns the count of Bits of defined key
		/// </summary>
		[Browsable(false)]
		public int BitCount
		{
			// Recomputed on every read from the stored byte lengths; see GetBitCount.
			get
			{
				return GetBitCount();
			}
		}

		#endregion
		#region IsPrivate

		/// <summary>
		///  Returns true if the key contains public as also private key data.
		/// </summary>
		[Browsable(false)]
		public bool IsPrivate
		{
			// Recomputed on every read from whether the private arrays are empty.
			get
			{
				return GetIsPrivate();
			}
		}

		#endregion
		#region KeyName

		/// <summary>
		///  Returns or sets the name of the key.
		/// </summary>
		[Browsable(false)]
		public string KeyName
		{
			get
			{
				return FKeyName;
			}
			set
			{
				// Renames the key in its list before storing the new name.
				SetKeyName(value);
			}
		}

		#endregion
		#region KeyList

		/// <summary>
		///  Returns a key container enumerator or assigns the key to the specified enumerator.
		/// </summary>
		[Browsable(false)]
		public TScKeyList KeyList
		{
			get
			{
				return FKeyList;
			}
			set
			{
				// Goes through SetKeyList, which refuses the move while a certificate uses this
				// key.
				SetKeyList(value);
			}
		}

		#endregion

		#region Persistent support

		/// <summary>
		/// These virtual members forward to TPersistentHelper. The explicit IPersistent
		/// implementations route interface calls through them, so overrides in subclasses still
		/// apply.
		/// </summary>
		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		void IPersistent.AssignTo(MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
		}

		void IPersistent.DefineProperties(TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TPersistentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistent.GetOwner()
		{
			return this.GetOwner();
		}

		public virtual string GetNamePath()
		{
			return TPersistentHelper.GetNamePath(this);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		#endregion

		#region Class TScKey.KeyMetaclass

		[System.Runtime.InteropServices.ComVisible(false)]
		[CLSCompliant(false)]
		public partial class KeyMetaclass : ClassReference
		{

			#region Implementation

			/// <summary>
			/// Default2 is the metaclass instance Assign passes to ScUtils.IsClass to recognise key
			/// sources.
			/// </summary>
			static KeyMetaclass()
			{
				Default2 = new KeyMetaclass();
			}

			/// <summary>
			/// Ties this class reference to the TScKey runtime type.
			/// </summary>
			public KeyMetaclass()
			{
				FInstanceTypeHandle = typeof(TScKey).TypeHandle;
			}

			#endregion
			/// <summary>
			/// Factory used through the metaclass. The new key gets AKeyList the same way the
			/// constructor stores it, without notifying the list.
			/// </summary>
			public virtual object CreateKey(TScKeyList AKeyList = null)
			{
				return new TScKey(AKeyList);
			}
		}

		#endregion
		#region RTTI & Others

		/// <summary>
		/// Free and the class-information members below all delegate to TObjectHelper, passing this
		/// instance or the given metaclass.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethodAttribute(4u)]
		public static string ClassName(TScKey.KeyMetaclass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs(TScKey.KeyMetaclass Self, string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethodAttribute(4u)]
		public static ClassReference ClassParent(TScKey.KeyMetaclass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo(TScKey.KeyMetaclass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom(TScKey.KeyMetaclass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethodAttribute(4u)]
		public static System.Reflection.MemberInfo MethodAddress(TScKey.KeyMetaclass Self, String AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethodAttribute(4u)]
		public static String MethodName(TScKey.KeyMetaclass Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress(String AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		#endregion

		#endregion Declaration
	}
}
