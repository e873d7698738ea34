// The Blowfish tables of the ScCipher unit, which the part declares but never fills. Blowfish defines them as the
// fractional hexadecimal digits of pi: the 18 subkeys take the first 18 words, the four S-boxes the next 1024.
// The digits are computed here (Machin's formula) rather than written out.
using System.Numerics;

namespace JallaRel.SecureBridge.Units
{
    public sealed partial class ScCipher
    {
        static ScCipher()
        {
            SZ_Blowfish_Key = 18;
            SZ_Blowfish_Data = 1024;
            uint[] words = PiFractionWords(SZ_Blowfish_Key + SZ_Blowfish_Data);
            Blowfish_Key = new uint[SZ_Blowfish_Key];
            System.Array.Copy(words, Blowfish_Key, SZ_Blowfish_Key);
            Blowfish_Data = new uint[4, 256];
            System.Buffer.BlockCopy(words, SZ_Blowfish_Key * 4, Blowfish_Data, 0, SZ_Blowfish_Data * 4);
        }

        /// <summary>The first Count 32-bit words of pi's fraction, most significant first.</summary>
        internal static uint[] PiFractionWords(int Count)
        {
            int bits = Count * 32 + 64;
            BigInteger one = BigInteger.One << bits;
            BigInteger pi = 16 * ArcTanInverse(5, one) - 4 * ArcTanInverse(239, one);
            BigInteger fraction = pi - ((pi >> bits) << bits);
            uint[] result = new uint[Count];
            for (int i = 0; i < Count; i++)
                result[i] = (uint)((fraction >> (bits - 32 * (i + 1))) & uint.MaxValue);
            return result;
        }

        /// <summary>arctan(1/X) scaled by One.</summary>
        static BigInteger ArcTanInverse(int X, BigInteger One)
        {
            BigInteger power = One / X, sum = power;
            int x2 = X * X;
            for (int k = 1; !power.IsZero; k++)
            {
                power /= x2;
                BigInteger term = power / (2 * k + 1);
                sum = (k & 1) == 1 ? sum - term : sum + term;
            }
            return sum;
        }
    }
}
