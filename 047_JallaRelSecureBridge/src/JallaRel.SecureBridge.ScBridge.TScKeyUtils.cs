/*
 * Static helpers marked TMethod(4). Each one takes a KeyUtilsFactory Self that it never uses and
 * forwards to a TScKey member or field. They give outside callers a way to get and set SSH key
 * bytes, RSA data and the saved forms of a key.
 */
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    public partial class TScKeyUtils
    {
        [TMethod(4)]
        public static void SetSSHKeyData(KeyUtilsFactory Self, TScKey Key, byte[] SSHKeyData)
        {
            Key.SSHKeyData = SSHKeyData;
        }

        [TMethod(4)]
        public static byte[] GetSSHKeyData(KeyUtilsFactory Self, TScKey Key)
        {
            return Key.SSHKeyData;
        }

        /// <summary>
        /// Writes three key fields in one step: the RSA data, the algorithm set to aaRSA, and
        /// FReady set to true. Setting FRSAData alone would leave the algorithm and the ready flag
        /// as they were.
        /// </summary>
        [TMethod(4)]
        public static void SetRSAData(KeyUtilsFactory Self, TScKey Key, TScRSAData RSAData)
        {
            Key.FRSAData = RSAData;
            Key.FAlgorithm = TScAsymmetricAlgorithm.aaRSA;
            Key.FReady = true;
        }

        [TMethod(4)]
        public static string GetType(KeyUtilsFactory Self)
        {
            return TScKey.GetType(TScKey.KeyMetaclass.Default2);
        }

        [TMethod(4)]
        public static void LoadFromBytes(KeyUtilsFactory Self, TScKey Key, byte[] Data, TScSavingFormat Format)
        {
            Key.LoadFromBytes(Data, Format);
        }

        [TMethod(4)]
        public static byte[] SaveToBytes(KeyUtilsFactory Self, TScKey Key, TScSavingFormat Format)
        {
            return Key.SaveToBytes(Format);
        }
    }
}
