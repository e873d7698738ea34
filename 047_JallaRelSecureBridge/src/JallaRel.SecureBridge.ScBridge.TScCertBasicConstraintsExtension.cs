/*
 * Exposes a certificate's basic-constraints extension as three read-only values: whether the
 * subject is a certificate authority, whether a path length limit is present, and that limit. The
 * constructor does all the work, reading the decoded structure at DecodedData with one of two
 * layouts chosen by the OID. The raw encoded bytes go to the base class unchanged. The properties
 * only return the fields set here.
 */
using System;

namespace JallaRel.SecureBridge
{
    public class TScCertBasicConstraintsExtension : TScCertExtension
    {
        internal bool FCertificateAuthority = false;
        internal bool FHasPathLengthConstraint = false;
        internal int FPathLengthConstraint = 0;

        public TScCertBasicConstraintsExtension(string Oid, bool Critical, byte[] EncodedData, IntPtr DecodedData)
            : base(Oid, Critical, EncodedData)
        {
            CERT_BASIC_CONSTRAINTS_INFO Info1;
            CERT_BASIC_CONSTRAINTS2_INFO Info2;
            if (string.CompareOrdinal(Oid, "2.5.29.10") == 0)
            {
                Info1 = (CERT_BASIC_CONSTRAINTS_INFO)( System.Runtime.InteropServices.Marshal.PtrToStructure(DecodedData, typeof(CERT_BASIC_CONSTRAINTS_INFO)) );
                if (Info1.SubjectType.pbData != IntPtr.Zero)
                {
                    // Only the high bit (128) of the first SubjectType byte is tested. A first
                    // byte of 0xC0 gives true and 0x40 gives false; a null data pointer gives
                    // false.
                    FCertificateAuthority = (System.Runtime.InteropServices.Marshal.ReadByte(Info1.SubjectType.pbData) & 128) != 0;
                }
                else
                {
                    FCertificateAuthority = false;
                }
                // The decoded flag is a Win32 BOOL, so any nonzero value means true. Without this
                // flag, the path length value is not meaningful.
                FHasPathLengthConstraint = (uint)(int)Info1.fPathLenConstraint != 0;
                FPathLengthConstraint = (int)Info1.dwPathLenConstraint;
            }
            else
            {
                Info2 = (CERT_BASIC_CONSTRAINTS2_INFO)( System.Runtime.InteropServices.Marshal.PtrToStructure(DecodedData, typeof(CERT_BASIC_CONSTRAINTS2_INFO)) );
                // The newer layout stores the CA flag as a plain BOOL, so no bit blob needs to be
                // read.
                FCertificateAuthority = (uint)(int)Info2.fCA != 0;
                FHasPathLengthConstraint = (uint)(int)Info2.fPathLenConstraint != 0;
                FPathLengthConstraint = (int)Info2.dwPathLenConstraint;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool CertificateAuthority
        {
            get
            {
                return FCertificateAuthority;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool HasPathLengthConstraint
        {
            get
            {
                return FHasPathLengthConstraint;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int PathLengthConstraint
        {
            get
            {
                return FPathLengthConstraint;
            }
        }
    }
}
