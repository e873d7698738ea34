/*
 * Block transform contract: callers read the block sizes and capability flags, pass input ranges
 * to TransformBlock, and finish with TransformFinalBlock, which returns an array. TransformBlock
 * writes at OutputOffset into an output buffer passed by reference, so an implementation may
 * replace that array; TBaseTransform implements the contract.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    [Guid("AE5FFE08-1D09-4452-91C8-122B05513FEB")]
    [TUnitName("JallaRel.SecureBridge.ScCryptoTransformIntf")]
    public interface ICryptoTransform
    {
        /// <summary>
        /// Browsable(false) keeps these read-only properties out of designer property lists.
        /// </summary>
        [Browsable(false)]
        bool CanReuseTransform { get; }
        
        [Browsable(false)]
        bool CanTransformMultipleBlocks { get; }
        
        [Browsable(false)]
        int InputBlockSize { get; }
        
        [Browsable(false)]
        int OutputBlockSize { get; }
        
        int TransformBlock([In] byte[] InputBuffer, int InputOffset, int InputCount, ref byte[] OutputBuffer,
            int OutputOffset);
        
        byte[] TransformFinalBlock([In] byte[] InputBuffer, int InputOffset, int InputCount);
    }
}
