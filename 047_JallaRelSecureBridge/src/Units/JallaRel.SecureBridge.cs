/*
 * Holds cipher tables and key arrays as internal static fields of a partial class, shared by every
 * instance and the whole assembly; arrays start null and integers zero until assigned.
 */
namespace JallaRel.SecureBridge.Units
{
    public sealed partial class ScCipher
    {
        internal static uint[,] Blowfish_Data;
        internal static uint[] Blowfish_Key;
        internal static byte[,] Rijndael_S;
        internal static uint[,] Rijndael_T;
        internal static uint[] Rijndael_Key;
        internal static byte[] DES_PC1;
        internal static byte[] DES_PC2;
        internal static uint[,] DES_Data;
        internal static uint[,] Cast128_Data;
        internal static uint[,] Cast128_Key;
        internal static int SZ_Blowfish_Data;
        internal static int SZ_Blowfish_Key;
    }
}
