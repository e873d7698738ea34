/*
 * Reads a decoded key identifier blob and stores its bytes as a colon-separated hex string. An
 * empty blob gives the string built from an empty array.
 */
using JallaRel.SecureBridge.Units;
using System;

namespace JallaRel.SecureBridge
{
    public class TScCertSubjectKeyIdExtension : TScCertExtension
    {
        internal string FSubjectKeyIdentifier;

        public TScCertSubjectKeyIdExtension(string Oid, bool Critical, byte[] EncodedData, IntPtr DecodedData)
            : base(Oid, Critical, EncodedData)
        {
            CRYPTOAPI_BLOB Blob;
            byte[] Buf;
            Blob = (CRYPTOAPI_BLOB)( System.Runtime.InteropServices.Marshal.PtrToStructure(DecodedData, typeof(CRYPTOAPI_BLOB)) );
            // Math.Max keeps the array length from going negative after the cast. When the length
            // is zero the copy is skipped, so a zero-length blob never reads through pbData.
            Buf = new byte[Math.Max(0, (int)Blob.cbData)];
            if (Blob.cbData > 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(Blob.pbData, Buf, 0, Buf.Length);
            }
            FSubjectKeyIdentifier = ScUtils.BytesToHexStr(Buf, ":");
        }

        [System.ComponentModel.Browsable(false)]
        public string SubjectKeyIdentifier
        {
            get
            {
                return FSubjectKeyIdentifier;
            }
        }
    }
}
