// TBigInteger, the big-number arithmetic the key, key-exchange and certificate code calls on RBigInteger values
// (declared nowhere in the part): each function hands on to System.Numerics.BigInteger, which does the same work.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using NBig = System.Numerics.BigInteger;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScBigInteger")]
	public partial class TBigInteger
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class BigIntegerFactory : ClassReference
		{
			public static BigIntegerFactory ReadOnlyMode;
			public BigIntegerFactory() { this.FInstanceTypeHandle = typeof(TBigInteger).TypeHandle; }
			static BigIntegerFactory() { ReadOnlyMode = new BigIntegerFactory(); RuntimeHelpers.RunClassConstructor(typeof(TBigInteger).TypeHandle); }
		}

		/// <summary>The value of the little-endian words Data[0 .. DataLength-1].</summary>
		internal static NBig ToBig(RBigInteger v)
		{
			if (v.Data == null || v.DataLength <= 0)
				return NBig.Zero;
			byte[] b = new byte[v.DataLength * 4 + 1];
			Buffer.BlockCopy(v.Data, 0, b, 0, v.DataLength * 4);
			return new NBig(b);
		}

		internal static RBigInteger FromBig(NBig n)
		{
			RBigInteger result = default(RBigInteger);
			result.__Initialize__();
			if (n.Sign < 0)
				throw new ArgumentOutOfRangeException("n");
			byte[] b = n.ToByteArray();
			int words = (b.Length + 3) >> 2;
			if (words > result.Data.Length)
				result.Data = new uint[words];
			Buffer.BlockCopy(b, 0, result.Data, 0, b.Length);
			result.DataLength = 1;
			for (int i = words - 1; i > 0; i--)
				if (result.Data[i] != 0) { result.DataLength = i + 1; break; }
			return result;
		}

		internal static NBig FromBigEndian(byte[] Data, int Offset, int Count)
		{
			byte[] b = new byte[Count + 1];
			for (int i = 0; i < Count; i++)
				b[i] = Data[Offset + Count - 1 - i];
			return new NBig(b);
		}

		public static void Create(BigIntegerFactory Self, ref RBigInteger Value)
		{
			Value = FromBig(NBig.Zero);
		}

		/// <summary>Data holds an unsigned big-endian number.</summary>
		public static void Create(BigIntegerFactory Self, ref RBigInteger Value, byte[] Data)
		{
			Value = FromBig(Data == null ? NBig.Zero : FromBigEndian(Data, 0, Data.Length));
		}

		public static void Create(BigIntegerFactory Self, ref RBigInteger Value, ulong Data)
		{
			Value = FromBig(new NBig(Data));
		}

		/// <summary>Text holds a non-negative number written in Radix (2 to 16) digits.</summary>
		public static void Create(BigIntegerFactory Self, ref RBigInteger Value, string Text, int Radix)
		{
			NBig n = NBig.Zero;
			foreach (char c in Text)
			{
				int d = Convert.ToInt32(c.ToString(), 16);
				if (d >= Radix) throw new FormatException(Text);
				n = n * Radix + d;
			}
			Value = FromBig(n);
		}

		/// <summary>Count little-endian bytes of Data from Offset (as stored in CryptoAPI key blobs), as unsigned big-endian bytes.</summary>
		public static byte[] GetBigIntegerLE(BigIntegerFactory Self, byte[] Data, int Offset, int Count)
		{
			byte[] b = new byte[Count + 1];
			Buffer.BlockCopy(Data, Offset, b, 0, Count);
			return GetBytes(Self, FromBig(new NBig(b)));
		}

		/// <summary>Unsigned big-endian bytes, without leading zeros.</summary>
		public static byte[] GetBytes(BigIntegerFactory Self, RBigInteger Value)
		{
			byte[] b = ToBig(Value).ToByteArray();
			int n = b.Length;
			while (n > 1 && b[n - 1] == 0)
				n--;
			byte[] result = new byte[n];
			for (int i = 0; i < n; i++)
				result[i] = b[n - 1 - i];
			return result;
		}

		public static RBigInteger Add(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(ToBig(A) + ToBig(B)); }
		public static RBigInteger Minus(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(ToBig(A) - ToBig(B)); }
		public static RBigInteger Mul(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(ToBig(A) * ToBig(B)); }
		public static RBigInteger Div_bi(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(NBig.Divide(ToBig(A), ToBig(B))); }
		public static RBigInteger Mod_bi(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(NBig.Remainder(ToBig(A), ToBig(B))); }
		public static RBigInteger Or_bi(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(ToBig(A) | ToBig(B)); }
		public static RBigInteger shl_bi(BigIntegerFactory Self, RBigInteger A, int Shift) { return FromBig(ToBig(A) << Shift); }
		public static RBigInteger ModPow(BigIntegerFactory Self, RBigInteger A, RBigInteger Exp, RBigInteger Modulus) { return FromBig(NBig.ModPow(ToBig(A), ToBig(Exp), ToBig(Modulus))); }
		public static RBigInteger gcd(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return FromBig(NBig.GreatestCommonDivisor(ToBig(A), ToBig(B))); }
		public static bool Greater(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return ToBig(A) > ToBig(B); }
		public static bool Less(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return ToBig(A) < ToBig(B); }
		public static bool Equal(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return ToBig(A) == ToBig(B); }
		public static bool NotEqual(BigIntegerFactory Self, RBigInteger A, RBigInteger B) { return ToBig(A) != ToBig(B); }
		public static ulong LongValue(BigIntegerFactory Self, RBigInteger A) { return (ulong)(ToBig(A) & ulong.MaxValue); }
		public static string ToString(BigIntegerFactory Self, RBigInteger A) { return ToBig(A).ToString(); }

		public static int BitCount(BigIntegerFactory Self, RBigInteger A)
		{
			NBig n = ToBig(A);
			int bits = 0;
			while (n > 0) { n >>= 1; bits++; }
			return bits;
		}

		/// <summary>The inverse of A modulo M (extended Euclid); fails when they share a factor.</summary>
		public static RBigInteger ModInverse(BigIntegerFactory Self, RBigInteger A, RBigInteger M)
		{
			NBig m = ToBig(M), r0 = m, r1 = NBig.Remainder(ToBig(A), m), t0 = 0, t1 = 1;
			while (r1 != 0)
			{
				NBig q = NBig.Divide(r0, r1), t;
				t = r0 - q * r1; r0 = r1; r1 = t;
				t = t0 - q * t1; t0 = t1; t1 = t;
			}
			if (r0 != 1)
				throw new ArithmeticException("No inverse");
			return FromBig(t0 < 0 ? t0 + m : t0);
		}

		/// <summary>A random number of exactly Bits bits (the top bit set).</summary>
		public static void GenRandomBits(BigIntegerFactory Self, ref RBigInteger Value, int Bits, TScRandom Rand)
		{
			Value = FromBig(RandomBits(Bits, Rand));
		}

		internal static NBig RandomBits(int Bits, TScRandom Rand)
		{
			byte[] b = new byte[(Bits + 7) / 8 + 1];
			Rand.Random(ref b, 0, b.Length - 1);
			NBig n = new NBig(b) & ((NBig.One << Bits) - 1);
			return n | (NBig.One << (Bits - 1));
		}

		/// <summary>A random odd number of Bits bits that passes Confidence Miller-Rabin rounds. Its top two bits are set, so
		/// that the product of two such primes has the full bit count of the two.</summary>
		public static RBigInteger GenPseudoPrime(BigIntegerFactory Self, int Bits, int Confidence, TScRandom Rand)
		{
			while (true)
			{
				NBig n = RandomBits(Bits, Rand) | (NBig.One << (Bits - 2)) | 1;
				if (IsProbablePrime(n, Confidence, Rand))
					return FromBig(n);
			}
		}

		internal static bool IsProbablePrime(NBig n, int Rounds, TScRandom Rand)
		{
			if (n < 4)
				return n == 2 || n == 3;
			if (n.IsEven)
				return false;
			NBig d = n - 1;
			int s = 0;
			while (d.IsEven) { d >>= 1; s++; }
			int bits = BitCount(null, FromBig(n));
			for (int i = 0; i < Rounds; i++)
			{
				NBig a = NBig.Remainder(RandomBits(bits, Rand), n - 3) + 2;
				NBig x = NBig.ModPow(a, d, n);
				if (x == 1 || x == n - 1)
					continue;
				bool composite = true;
				for (int r = 1; r < s && composite; r++)
				{
					x = NBig.ModPow(x, 2, n);
					if (x == n - 1)
						composite = false;
				}
				if (composite)
					return false;
			}
			return true;
		}
	}

	public partial class TSSH2DataStream
	{
		/// <summary>An mpint.</summary>
		public void Write(RBigInteger Value)
		{
			WriteAsBigInteger(TBigInteger.GetBytes(TBigInteger.BigIntegerFactory.ReadOnlyMode, Value));
		}
	}

	public partial class TSSH2DataReader
	{
		/// <summary>An mpint read as an RBigInteger.</summary>
		public RBigInteger ReadMPInt()
		{
			RBigInteger result = default(RBigInteger);
			TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref result, ReadString());
			return result;
		}
	}
}
