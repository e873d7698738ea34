/*
 * Turns a decoded key-usage bit blob into TScKeyUsageFlags. Up to four bytes are copied into a
 * zeroed buffer and read as one integer. Each known bit is then mapped to its flag.
 */
using System;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    public class TScCertKeyUsageExtension : TScCertExtension
    {
        internal TScKeyUsageFlags FKeyUsages = 0;

        public TScCertKeyUsageExtension(string Oid, bool Critical, byte[] EncodedData, IntPtr DecodedData)
            : base(Oid, Critical, EncodedData)
        {
            uint UsageValue;
            CRYPT_BIT_BLOB Blob;
            Blob = (CRYPT_BIT_BLOB)( System.Runtime.InteropServices.Marshal.PtrToStructure(DecodedData, typeof(CRYPT_BIT_BLOB)) );
            // Caps the copy at the four-byte buffer, so any extra blob bytes are ignored rather
            // than overflowing Temp1.
            if (Blob.cbData > 4)
            {
                Blob.cbData = 4;
            }
            byte[] Temp1 = new byte[4];
            // The buffer is cleared first, so a short blob or a null pointer leaves the missing
            // bytes as zero.
            ScDECUtil.ArrayClear(ref Temp1, 0, 4);
            if (Blob.pbData != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.Copy(Blob.pbData, Temp1, 0, (int)Blob.cbData);
            }
            // BitConverter uses machine byte order. On a little-endian machine, the first blob
            // byte becomes the low eight bits and the second byte becomes bits 8 to 15.
            UsageValue = BitConverter.ToUInt32(Temp1, 0);
            FKeyUsages = 0;
            // The masks test bits of the first byte, where 128 is the byte's leading bit. For
            // example, a first byte of 0xA0 (128 + 32) gives kfDigitalSignature plus
            // kfKeyEncipherment.
            if ((UsageValue & 2) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfCrlSign;
            }
            if ((UsageValue & 4) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfKeyCertSign;
            }
            if ((UsageValue & 8) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfKeyAgreement;
            }
            if ((UsageValue & 16) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfDataEncipherment;
            }
            if ((UsageValue & 32) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfKeyEncipherment;
            }
            if ((UsageValue & 64) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfNonRepudiation;
            }
            if ((UsageValue & 128) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfDigitalSignature;
            }
            // 32768 is the leading bit of the second byte. It is the only bit tested beyond the
            // first byte.
            if ((UsageValue & 32768) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfDecipherOnly;
            }
            if ((UsageValue & 1) > 0)
            {
                FKeyUsages |= TScKeyUsageFlags.kfEncipherOnly;
            }
            // If no known bit matched, the result is the explicit kfNone value instead of zero.
            // This covers an empty blob, a null blob and an all-zero blob.
            if (FKeyUsages == 0)
            {
                FKeyUsages = TScKeyUsageFlags.kfNone;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public TScKeyUsageFlags KeyUsages
        {
            get
            {
                return FKeyUsages;
            }
        }
    }
}
