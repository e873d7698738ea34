/*
 * Holds the parts of a private key, meaning the modulus, the exponents, the two primes and a
 * stored inverse, and applies that key by working separately modulo each prime and combining the
 * two results. It also reads raw key bytes from a stream and turns a password into a 32-byte
 * value.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class KeyHelper
{
	private BigNumber Modulus;
	private BigNumber Exponent;
	private BigNumber D;
	private BigNumber P;
	private BigNumber Q;
	private BigNumber InverseP;

	public BigNumber FirstKey()
	{
		return Modulus;
	}

	public BigNumber SecondKey()
	{
		return Exponent;
	}

	// Applies the private key to a value using the prime factors
	public BigNumber ComputeValue(BigNumber message)
	{
		// Exponents are reduced modulo P-1 and Q-1 so each power works on smaller numbers, e.g.
		// D=17 and P=5 give DP=17 mod 4=1.
		BigNumber DP = Kmath(D, P);
		BigNumber DQ = Kmath(D, Q);
		BigNumber XP = BigNumber.Mod(message, P);
		XP = XP.ModPow(DP, P);
		BigNumber XQ = BigNumber.Mod(message, Q);
		XQ = XQ.ModPow(DQ, Q);
		// If both partial results are equal, XP already satisfies both congruences, since it is
		// below P and equals XQ, which is below Q.
		if (BigNumber.AreEqual(XP, XQ))
			return XP;
		// This recombination needs InverseP to be the inverse of P modulo Q. Example: P=3, Q=5,
		// XP=2, XQ=4, InverseP=2 gives (4-2)·2 mod 5 = 4, then 4·3+2 = 14, which is 2 mod 3 and 4
		// mod 5.
		BigNumber XTemp = BigNumber.Mod(BigNumber.Subtract(XQ, XP), Q);
		if (XTemp.IsNegative())
			XTemp = BigNumber.Add(XTemp, Q);
		XTemp = BigNumber.Multiply(XTemp, InverseP);
		XTemp = BigNumber.Mod(XTemp, Q);
		BigNumber bi = BigNumber.Multiply(XTemp, P);
		bi = BigNumber.Add(bi, XP);
		return bi;
	}

	// returns num modulo (mod - 1)
	private static BigNumber Kmath(BigNumber num, BigNumber mod)
	{
		// Computes num mod (mod-1).
		BigNumber mod1 = BigNumber.Subtract(mod, new BigNumber(1L));
		return BigNumber.Mod(num, mod1);
	}

	private static byte[] ReadKey(Stream reader)
	{
		byte[] buffer = new byte[4096];
		int len       = reader.Read(buffer, 0, 4096);
		// A read that fills all 4096 bytes is treated as oversized.
		if (len == buffer.Length)
			throw new IOException("Key file is too big");
		return buffer;
	}

	private static byte[] GenerateKeyHash(string password)
	{
		byte[] tmp1 = Encoding.ASCII.GetBytes(password);
		byte[] tmp2 = new MD5CryptoServiceProvider().ComputeHash(tmp1);
		byte[] res = new byte[tmp2.Length * 2];
		// The 16-byte digest is written twice, giving 32 bytes.
		Buffer.BlockCopy(tmp2, 0, res, 0, 16);
		Buffer.BlockCopy(tmp2, 0, res, 16, 16);
		return res;
	}
}
