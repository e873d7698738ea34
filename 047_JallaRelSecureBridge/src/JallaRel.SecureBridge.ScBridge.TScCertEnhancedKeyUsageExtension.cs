/*
 * Builds a list of enhanced key usage OIDs from a CTL_USAGE structure decoded by CryptoAPI. It
 * walks the native array of ANSI string pointers and wraps each string in a TScOid. The list is
 * created in the constructor and released in Dispose.
 */
using System;

namespace JallaRel.SecureBridge
{
    public class TScCertEnhancedKeyUsageExtension : TScCertExtension
    {
        internal TScOIdsList FEnhancedKeyUsages;

        public TScCertEnhancedKeyUsageExtension(string Oid, bool Critical, byte[] EncodedData, IntPtr DecodedData)
            : base(Oid, Critical, EncodedData)
        {
            CTL_USAGE Usage;
            int J;
            TScOid OidObject;
            Usage = (CTL_USAGE)( System.Runtime.InteropServices.Marshal.PtrToStructure(DecodedData, typeof(CTL_USAGE)) );
            FEnhancedKeyUsages = new TScOIdsList();
            // J only counts the iterations, and the pointer is advanced separately. A count of
            // zero leaves the list empty.
            for (J = 1; J <= (int)Usage.cUsageIdentifier; J++)
            {
                OidObject = new TScOid( System.Runtime.InteropServices.Marshal.PtrToStringAnsi(System.Runtime.InteropServices.Marshal.ReadIntPtr(Usage.rgpszUsageIdentifier)) );
                FEnhancedKeyUsages.Add(OidObject);
                // Steps to the next string pointer by one pointer size. Usage is a managed copy,
                // so the native decoded memory is not modified.
                Usage.rgpszUsageIdentifier = new IntPtr(Usage.rgpszUsageIdentifier.ToInt64() + IntPtr.Size);
            }
        }

        /// <summary>
        /// Frees the list before calling the base Dispose. The Disposed_ check makes a second call
        /// do nothing.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                FEnhancedKeyUsages.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public TScOIdsList EnhancedKeyUsages
        {
            get
            {
                return FEnhancedKeyUsages;
            }
        }
    }
}
