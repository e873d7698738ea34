/*
 * Declares a hash transform contract with a fixed interop GUID. Initialize resets it, Calc hashes
 * a whole array or a slice, and Size reports a size.
 */
using System.Security.Cryptography;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
    [System.Runtime.InteropServices.Guid("2FA7F01B-FBAF-4357-A302-596DA966CD45")]
    public interface HashTransform
    {
        void Initialize();

        byte[] Calc([System.Runtime.InteropServices.In] byte[] Data);
        /// <summary>
        /// Hashes only the Count bytes of Data that start at Offset; the In attribute marshals Data
        /// toward the callee only.
        /// </summary>
        byte[] Calc([System.Runtime.InteropServices.In] byte[] Data, int Offset, int Count);

        [System.ComponentModel.Browsable(false)]
        int Size
        {
            get; 
        }
    }
}
